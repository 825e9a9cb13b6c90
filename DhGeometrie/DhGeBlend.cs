using System.Collections.Generic;
using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
  // <summary>
  // Een blendobject voor uitwendige profielblenden in DhGeometrie.
  // </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGeBlend : DhGeRDFEngineConcept
  {
    /// <summary>
    ///Positieve hoogte van blend.
    /// </summary>
    private double mHoogte;

    /// <summary>
    ///RDFEngine instantie waarbinnen we het eerste profiel opslaan.
    /// </summary>
    private long mEerstePolygoonHandle = 0;

    /// <summary>
    ///RDFEngine instantie waarbinnen we het tweede profiel opslaan.
    /// </summary>
    private long mTweedePolygoonHandle = 0;

    /// <summary>
    ///RDFEngine intantie waarbinnen wej het matrix object opslaan dat het tweede profiel transformeert.
    /// </summary>
    long mTrans2ePolHandle = 0;

    /// <summary>
    ///RDFEngine intantie waarbinnen we de matrix opslaan die gebruikt wordt om het tweede profiel te transformeren.
    /// </summary>
    long mMatrix2ePolHandle = 0;

    /// <summary>
    /// Het polygooneigenschapinstantieobject van het eerste profiel kan in deze lijst opgeslagen worden.
    /// </summary>
    private List<DhGeRDFEngineConcept> mLinepartsEerste = new List<DhGeRDFEngineConcept>();

    /// <summary>
    /// Het polygooneigenschapinstantieobject van het tweede profiel kan in deze lijst opgeslagen worden.
    /// </summary>
    private List<DhGeRDFEngineConcept> mLinepartsTweede = new List<DhGeRDFEngineConcept>();

    /// <summary>
    ///Het eerste profiel.
    /// </summary>
    private DhGePolygoon mEerstePolygoon;

    /// <summary>
    ///Het tweede profiel.
    /// </summary>
    private DhGePolygoon mTweedePolygoon;

    /// <summary>
    ///De transformatie die het tweede profiel naast het eerste brengt
    /// </summary>
    private DhGeTransformatie mTransTweedePolygoon = new DhGeTransformatie();

    /// <summary>
    /// De positie waarin het eerste profiel wordt getekend.
    /// </summary>
    private DhGeTransformatie mSketchPlane = new DhGeTransformatie();

    /// <summary>
    /// Of het object gespiegeld is.
    /// </summary>
    private bool mGespiegeldInBCB = false;

    /// <summary>
    /// Constructor.
    /// </summary>
    public DhGeBlend()
    {
      // Both profiles start out empty, not null, so Count checks and Read work on a new blend.
      mEerstePolygoon = new DhGePolygoon();
      mTweedePolygoon = new DhGePolygoon();
    }

    /// <summary>
    /// Kopieerconstructor.
    /// </summary>
    public DhGeBlend(DhGeBlend Object) : base(Object)
    {
      Hoogte = Object.Hoogte;
      // All parts are deep copies, so the copy and the original never share a profile or a
      // transformation. Engine handles are not copied, so the copy creates its own instances.
      mSketchPlane = Object.SketchPlane.Copy() as DhGeTransformatie;
      mGespiegeldInBCB = Object.GespiegeldInBCB;
      mTransTweedePolygoon = Object.mTransTweedePolygoon.Copy() as DhGeTransformatie;
      EerstePolygoon = Object.EerstePolygoon.Copy() as DhGePolygoon;
      TweedePolygoon = Object.TweedePolygoon.Copy() as DhGePolygoon;
    }

    /// <summary>
    /// Constructor die de kopie leegmaakt als er gespecificeerd wordt dat er geen kopie nodig is van de profielen.
    /// </summary>
    public DhGeBlend(DhGeBlend Object, bool ZonderProfielen)
    {
      // This constructor does not call the copy constructor of the base, so the base state starts
      // out at its defaults.
      Hoogte = Object.Hoogte;
      mSketchPlane = Object.SketchPlane.Copy() as DhGeTransformatie;
      mGespiegeldInBCB = Object.GespiegeldInBCB;
      // With ZonderProfielen set, both profiles stay null and the second-profile transformation
      // stays at its default; the caller must assign them before use.
      if (!ZonderProfielen)
      {
        mTransTweedePolygoon = Object.mTransTweedePolygoon.Copy() as DhGeTransformatie;
        EerstePolygoon = Object.EerstePolygoon.Copy() as DhGePolygoon;
        TweedePolygoon = Object.TweedePolygoon.Copy() as DhGePolygoon;
      }
    }

    /// <summary>
    /// Constructor die het eerste en tweede profiel en de hoogte toekent.
    /// </summary>
    public DhGeBlend(DhGePolygoon eerstePolygoon, DhGePolygoon tweedePolygoon, double hoogte)
    {
      // The profiles are stored by reference, not copied.
      Hoogte = hoogte;
      EerstePolygoon = eerstePolygoon;
      TweedePolygoon = tweedePolygoon;

      // Both profiles need at least one point. Only the plan position of the first start point is
      // used to place the blend.
      DhGePunt Start1 = eerstePolygoon.PolylijnPunten[0].Copy() as DhGePunt;
      Start1.z = 0;
      // The second profile is placed relative to the first start point, in the plan. For example,
      // starts (2,3,5) and (5,7,1) move the blend by (2,3,0) and give the second profile an offset
      // of (3,4,0).
      DhGePunt Start2 = tweedePolygoon.PolylijnPunten[0] - Start1;
      Start2.z = 0;

      Transformatie.Verplaats(Start1);

      // The second-profile transformation has unit axes, so it only translates.
      mTransTweedePolygoon = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(), Start2);
    }

    /// <summary>
    /// Constructor die het eerste en tweede profiel en de hoogte toekent.
    /// </summary>
    public DhGeBlend(DhGePolygoon eerstePolygoon,
                     DhGePolygoon tweedePolygoon,
                     double hoogte,
                     DhGeTransformatie transformatie,
                     DhGeTransformatie transTweedePolygoon,
                     DhGeTransformatie sketchPlane)
    {
      // All arguments are kept by reference, so later changes made by the caller also show up
      // here.
      mTransTweedePolygoon = transTweedePolygoon;
      Hoogte = hoogte;
      EerstePolygoon = eerstePolygoon;
      TweedePolygoon = tweedePolygoon;
      this.Transformatie = transformatie;
      this.mSketchPlane = sketchPlane;
    }

    public double Hoogte
    {
      set { mHoogte = value; }
      get { return mHoogte; }
    }

    /// <summary>
    ///Het polygoon eerste profiel.
    /// </summary>
    public DhGePolygoon EerstePolygoon
    {
      get { return mEerstePolygoon; }
      set { mEerstePolygoon = value; }
    }

    /// <summary>
    ///Het polygoon tweede profiel.
    /// </summary>
    public DhGePolygoon TweedePolygoon
    {
      get { return mTweedePolygoon; }
      set { mTweedePolygoon = value; }
    }

    /// <summary>
    /// De type beschrijving van het object.
    /// </summary>
    public override string TypeNaam
    {
      get { return "Blend"; }
    }

    /// <summary>
    /// Hiermee kan opgevraagd worden hoe het eerste profiel van de blend is georienteerd ten opzichte van het globale coordinatenstelsel.
    /// </summary>
    public DhGeTransformatie SketchPlane
    {
      get { return mSketchPlane; }
      set { mSketchPlane = value; }
    }

    /// <summary>
    ///Of het object gespiegeld is.
    /// </summary>
    public bool GespiegeldInBCB
    {
      // This has no setter; it only changes through VerwerkTransformatie and Read.
      get { return mGespiegeldInBCB; }
    }

    /// <summary>
    /// Vergelijk dit DhGeBlend object met een ander DhGeObject.
    /// ==> Vergelijkt alle velden.
    /// </summary>
    public override bool GeometrieEquals(
      DhGeObject GeometrieObject,
      DhResultaten Verschillen)
    {
      if (!(GeometrieObject is DhGeRDFEngineConcept))
      {
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      }
      DhGeRDFEngineConcept OtherConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
      if (!(OtherConcept is DhGeBlend)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
      {
        return false;
      }
      DhGeBlend otherBlend = OtherConcept as DhGeBlend;
      if (otherBlend == null)
      {
        return base.GeometrieEquals(GeometrieObject, Verschillen);
      }

      // The height is a length but is compared with the angle tolerance.
      if (System.Math.Abs(mHoogte - otherBlend.mHoogte) > DhGeRichting.HoekTolerantie
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Hoogte", this), Verschillen))
      {
        return false;
      }
      // Each sub-comparison also writes its own differences into Verschillen before this summary
      // entry is added.
      if (!mTransTweedePolygoon.GeometrieEquals(otherBlend.mTransTweedePolygoon, Verschillen)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Transformatie tweede polygoon", this), Verschillen))
      {
        return false;
      }
      if (!mEerstePolygoon.GeometrieEquals(otherBlend.mEerstePolygoon, Verschillen)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Eerste polygoon", this), Verschillen))
      {
        return false;
      }
      if (!mTweedePolygoon.GeometrieEquals(otherBlend.mTweedePolygoon, Verschillen)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Tweede polygoon", this), Verschillen))
      {
        return false;
      }
      if (!mSketchPlane.GeometrieEquals(otherBlend.mSketchPlane, Verschillen)
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Sketch plane", this), Verschillen))
      {
        return false;
      }
      if (mGespiegeldInBCB != otherBlend.mGespiegeldInBCB
       && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Gespiegeld in BCB", this), Verschillen))
      {
        return false;
      }

      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    /// <summary>
    /// Lees alle data van het object uit een binair bestand.
    /// De inverse hiervan is de Write-methode.
    /// </summary>
    public override void Read(System.IO.BinaryReader Bestand)
    {
      // Lees het versienummer
      const int versienummer = 3;
      int versie = Bestand.ReadInt32();
      // Versions 1 to 3 are read. Files from older versions keep the default sketch plane and an
      // unmirrored state.
      if (versie < 1 || versie > versienummer)
      {
        throw new DhException("Versienummer bij lezen van DhGeBlend onjuist");
      }

      // Welke versie is het?
      if (versie >= 1)
      {
        // The order must match Write: height, second transformation, both profiles, sketch plane,
        // mirror flag, then the base data.
        Hoogte = Bestand.ReadDouble();
        mTransTweedePolygoon.Read(Bestand);
        mEerstePolygoon.Read(Bestand);
        mTweedePolygoon.Read(Bestand);
      }
      if (versie >= 2) // In versie 2 is de SketchPlane toegevoegd.
      {
        mSketchPlane.Read(Bestand);
      }
      if (versie >= 3) // In versie 3 is de gespiegeld velden toegevoegd.
      {
        mGespiegeldInBCB = Bestand.ReadBoolean();
      }

      base.Read(Bestand);
    }

    /// <summary>
    /// Schrijf het object naar een bestand (binary file).
    /// De inverse hiervan is de Read-methode.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand)
    {
      // Writing always uses the newest version, 3, so every field is written.
      int versie = 3;
      Bestand.Write(versie);

      Bestand.Write(mHoogte);
      mTransTweedePolygoon.Write(Bestand);
      mEerstePolygoon.Write(Bestand);
      mTweedePolygoon.Write(Bestand);
      mSketchPlane.Write(Bestand);
      Bestand.Write(mGespiegeldInBCB);

      base.Write(Bestand);
    }

    /// <summary>
    /// Maak een kopie van dit blend object.
    /// </summary>
    public override object Copy()
    {
      return new DhGeBlend(this);
    }

    /// <summary>
    /// Schrijf alle relevante informatie naar het console scherm.
    /// </summary>
    public override void Dump()
    {
      System.Console.WriteLine("Object: DhGeBlend");

      base.Dump();
    }

    /// <summary>
    /// Verwijder alle instanties in de RDFEngine die bij dit object horen.
    /// </summary>
    public override void Dispose(bool callParent)
    {
      // The base is cleaned up first; then the engine instances this blend created itself are
      // removed.
      base.Dispose(callParent);

      if (mTrans2ePolHandle != 0)
      {
        EngineWrapper.RemoveInstance(mTrans2ePolHandle);
        // Each handle is reset to 0 so a repeated Dispose skips it and a later Instantieer creates
        // a new instance.
        mTrans2ePolHandle = 0;
      }
      if (mMatrix2ePolHandle != 0)
      {
        EngineWrapper.RemoveInstance(mMatrix2ePolHandle);
        mMatrix2ePolHandle = 0;
      }
      if (mEerstePolygoonHandle != 0)
      {
        EngineWrapper.RemoveInstance(mEerstePolygoonHandle);
        mEerstePolygoonHandle = 0;
      }
      if (mTweedePolygoonHandle != 0)
      {
        EngineWrapper.RemoveInstance(mTweedePolygoonHandle);
        mTweedePolygoonHandle = 0;
      }
      // The line parts are engine concepts owned by this blend and are cleaned up along with it.
      foreach (DhGeRDFEngineConcept c in mLinepartsEerste)
      {
        c.Dispose();
      }
      mLinepartsEerste.Clear();
      foreach (DhGeRDFEngineConcept c in mLinepartsTweede)
      {
        c.Dispose();
      }
      mLinepartsTweede.Clear();
    }

    /// <summary>
    /// Informatie over het object voor de boomviewer.
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder Info = new StringBuilder();
        Info.AppendLine("Hoogte: " + Hoogte.ToString());
        Info.Append("Eerste polygoon: "); Info.Append(mEerstePolygoon.BoomViewerInfo); Info.AppendLine();
        Info.Append("Tweede polygoon: "); Info.Append(mTweedePolygoon.BoomViewerInfo); Info.AppendLine();
        Info.Append("Transformatie tweede polygoon: "); Info.Append(mTransTweedePolygoon.BoomViewerInfo); Info.AppendLine();
        Info.Append("Sketch plane: "); Info.Append(mSketchPlane.BoomViewerInfo); Info.AppendLine();
        Info.Append(base.BoomViewerInfo);

        return Info.ToString();
      }
    }

    /// <summary>
    /// Parametriseer het object.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
    {
      // The profiles of the copy are filled in below with their parametrised versions.
      DhGeBlend kopie = new DhGeBlend(this, true); // Kopieer zonder profielen.

      // The placement is shifted by the first start point, rotated into global axes. The profiles
      // are therefore handled relative to that start point.
      DhGeTransformatie plaatsInRuimte = GeefTransformatieNaarGlobaal();
      DhGePunten x = plaatsInRuimte.GeefKolommen();
      DhGeTransformatie rotatie = new DhGeTransformatie(x[0], x[1], x[2], new DhGePunt());
      DhGePunt offset0 = -(mEerstePolygoon.PolylijnPunten[0].Copy() as DhGePunt);
      rotatie.Transformeer(offset0); // Roteer het startpunt mee, om het te gebruiken als offset.
      plaatsInRuimte.Verplaats(offset0);

      DhGePolygoon eerstePolygoon = mEerstePolygoon.Copy() as DhGePolygoon;
      DhGePolygoon tweedePolygoon = mTweedePolygoon.Copy() as DhGePolygoon;

      // The second profile is lifted to the top of the blend before parametrising, and flattened
      // again further on.
      for (int i = 0; i < tweedePolygoon.PolylijnPunten.Count; ++i)
      {
        tweedePolygoon.PolylijnPunten[i].z = mHoogte;
      }

      eerstePolygoon.Transformeer(plaatsInRuimte);
      tweedePolygoon.Transformeer(plaatsInRuimte);
      // The setting is turned off temporarily and then restored to its earlier value.
      bool parameterOpschonen = Motor.PolylijnenOpschonen;
      // Voorkom Dispose van het MarkupObject, omdat we de instantie terugkrijgen.
      Motor.PolylijnenOpschonen = false;
      eerstePolygoon = eerstePolygoon.Parametriseer(Motor);
      tweedePolygoon = tweedePolygoon.Parametriseer(Motor);
      Motor.PolylijnenOpschonen = parameterOpschonen;
      // After parametrising, the profiles are brought back into the blend's own coordinates.
      eerstePolygoon.Transformeer(plaatsInRuimte.Inverteer());
      tweedePolygoon.Transformeer(plaatsInRuimte.Inverteer());

      // Bekijk 'delta' op het origineel.
      DhGePunt offset1 = eerstePolygoon.PolylijnPunten[0] - mEerstePolygoon.PolylijnPunten[0];
      DhGePunt offset2 = new DhGePunt(tweedePolygoon.PolylijnPunten[0].x, tweedePolygoon.PolylijnPunten[0].y, 0) -
                            mTweedePolygoon.PolylijnPunten[0];

      // Both profiles are stored flat at z = 0; the height is kept separately.
      for (int i = 0; i < eerstePolygoon.PolylijnPunten.Count; ++i)
      {
        eerstePolygoon.PolylijnPunten[i].z = 0;
      }
      for (int i = 0; i < tweedePolygoon.PolylijnPunten.Count; ++i)
      {
        tweedePolygoon.PolylijnPunten[i].z = 0;
      }
      // Bepaal echte hoogte.
      DhGePolylijn pl = new DhGePolylijn() { PolylijnPunten = { new DhGePunt(0, 0, 0), new DhGePunt(0, 0, kopie.Hoogte) } };
      pl.Transformeer(plaatsInRuimte);
      DhGePolylijn nogEenHoogte = pl.Parametriseer(Motor);
      nogEenHoogte.Transformeer(plaatsInRuimte.Inverteer());
      pl.Transformeer(plaatsInRuimte.Inverteer());

      double parametrischeHoogte = nogEenHoogte.PolylijnPunten[1].z - nogEenHoogte.PolylijnPunten[0].z;

      // The second profile is placed relative to the first. Its own offset therefore only gets the
      // movement that goes beyond that of the first profile, and only in the plan.
      offset2 -= offset1;
      offset2.z = 0;
      DhGeTransformatie pastegeneerdeTrans2ePolygoon = mTransTweedePolygoon.Copy() as DhGeTransformatie;
      pastegeneerdeTrans2ePolygoon.Verplaats(offset2);

      // De nieuwe 'sketchPlane' wordt net zo ten opzichte van de gegenereerde blend geplaatst als de originele sketchplane.
      x = Transformatie.GeefKolommen();
      rotatie = new DhGeTransformatie(x[0], x[1], x[2], new DhGePunt());
      // offset1 is rotated in place into the axes of the blend placement, and only then used to
      // move both the placement and the sketch plane.
      rotatie.Transformeer(offset1);
      DhGeTransformatie pastegeneerdeTransformatie = Transformatie.Copy() as DhGeTransformatie;
      DhGeTransformatie pastegeneerdeSketchPlane = mSketchPlane.Copy() as DhGeTransformatie;
      pastegeneerdeTransformatie.Verplaats(offset1);
      pastegeneerdeSketchPlane.Verplaats(offset1);

      // The copy gets new profiles, height and transformations; this object itself is not changed.
      kopie.Transformatie = pastegeneerdeTransformatie;
      kopie.Hoogte = parametrischeHoogte;
      kopie.EerstePolygoon = eerstePolygoon;
      kopie.mTransTweedePolygoon = pastegeneerdeTrans2ePolygoon;
      kopie.TweedePolygoon = tweedePolygoon;
      kopie.mSketchPlane = pastegeneerdeSketchPlane;

      return kopie;
    }

    /// <summary>
    /// Parametriseer het object.
    /// </summary>
    public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
    {
      // This is the same procedure as the other overload, except that the polyline cleanup setting
      // is left untouched.
      DhGeBlend kopie = new DhGeBlend(this, true); // Kopieer zonder profielen.

      DhGeTransformatie plaatsInRuimte = GeefTransformatieNaarGlobaal();
      DhGePunten x = plaatsInRuimte.GeefKolommen();
      DhGeTransformatie rotatie = new DhGeTransformatie(x[0], x[1], x[2], new DhGePunt());
      DhGePunt offset0 = -(mEerstePolygoon.PolylijnPunten[0].Copy() as DhGePunt);
      rotatie.Transformeer(offset0); // Roteer het startpunt mee, om het te gebruiken als offset.
      plaatsInRuimte.Verplaats(offset0);

      DhGePolygoon eerstePolygoon = mEerstePolygoon.Copy() as DhGePolygoon;
      DhGePolygoon tweedePolygoon = mTweedePolygoon.Copy() as DhGePolygoon;

      for (int i = 0; i < tweedePolygoon.PolylijnPunten.Count; ++i)
      {
        tweedePolygoon.PolylijnPunten[i].z = mHoogte;
      }

      eerstePolygoon.Transformeer(plaatsInRuimte);
      tweedePolygoon.Transformeer(plaatsInRuimte);
      eerstePolygoon = eerstePolygoon.Parametriseer(Motor);
      tweedePolygoon = tweedePolygoon.Parametriseer(Motor);
      eerstePolygoon.Transformeer(plaatsInRuimte.Inverteer());
      tweedePolygoon.Transformeer(plaatsInRuimte.Inverteer());

      // Bekijk 'delta' op het origineel.
      DhGePunt offset1 = eerstePolygoon.PolylijnPunten[0] - mEerstePolygoon.PolylijnPunten[0];
      DhGePunt offset2 = new DhGePunt(tweedePolygoon.PolylijnPunten[0].x, tweedePolygoon.PolylijnPunten[0].y, 0) -
                          mTweedePolygoon.PolylijnPunten[0];

      for (int i = 0; i < eerstePolygoon.PolylijnPunten.Count; ++i)
      {
        eerstePolygoon.PolylijnPunten[i].z = 0;
      }
      for (int i = 0; i < tweedePolygoon.PolylijnPunten.Count; ++i)
      {
        tweedePolygoon.PolylijnPunten[i].z = 0;
      }
      // Bepaal echte hoogte.
      DhGePolylijn pl = new DhGePolylijn() { PolylijnPunten = { new DhGePunt(0, 0, 0), new DhGePunt(0, 0, kopie.Hoogte) } };
      pl.Transformeer(plaatsInRuimte);
      DhGePolylijn nogEenHoogte = pl.Parametriseer(Motor);
      nogEenHoogte.Transformeer(plaatsInRuimte.Inverteer());
      pl.Transformeer(plaatsInRuimte.Inverteer());

      double parametrischeHoogte = nogEenHoogte.PolylijnPunten[1].z - nogEenHoogte.PolylijnPunten[0].z;

      offset2 -= offset1;
      offset2.z = 0;
      DhGeTransformatie pastegeneerdeTrans2ePolygoon = mTransTweedePolygoon.Copy() as DhGeTransformatie;
      pastegeneerdeTrans2ePolygoon.Verplaats(offset2);

      // De nieuwe 'sketchPlane' wordt net zo ten opzichte van de gegenereerde blend geplaatst als de originele sketchplane.
      x = Transformatie.GeefKolommen();
      rotatie = new DhGeTransformatie(x[0], x[1], x[2], new DhGePunt());
      rotatie.Transformeer(offset1);
      DhGeTransformatie pastegeneerdeTransformatie = Transformatie.Copy() as DhGeTransformatie;
      DhGeTransformatie pastegeneerdeSketchPlane = mSketchPlane.Copy() as DhGeTransformatie;
      pastegeneerdeTransformatie.Verplaats(offset1);
      pastegeneerdeSketchPlane.Verplaats(offset1);

      kopie.Transformatie = pastegeneerdeTransformatie;
      kopie.Hoogte = parametrischeHoogte;
      kopie.EerstePolygoon = eerstePolygoon;
      kopie.mTransTweedePolygoon = pastegeneerdeTrans2ePolygoon;
      kopie.TweedePolygoon = tweedePolygoon;
      kopie.mSketchPlane = pastegeneerdeSketchPlane;

      return kopie;
    }

    /// <summary>
    /// Wordt gebruikt om het object op te leveren naar de RDFEngine.
    /// </summary>
    public override void Instantieer()
    {
      // The blend instance must exist before the profiles are attached to it.
      mInstanceId = EngineInstanceFactory.GetBlend(mModelId);
      EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetHeightProperty(mModelId), mHoogte, 1);
      UpdateRDFEngineEersteProfiel();
      UpdateRDFEngineTweedeProfiel();
      UpdateTransformatieInRDFEngine();
    }

    /// <summary>
    /// Verwerk de transformatie in de sketch plane en houd bij of het object gespiegeld is.
    /// </summary>
    public override void VerwerkTransformatie(DhGeTransformatie Trans)
    {
      // Transformations pile up in the sketch plane.
      mSketchPlane *= Trans;
      // Each mirroring flips the flag, so two mirrorings cancel each other out.
      if (Trans.IsSpiegeling())
      {
        mGespiegeldInBCB = !mGespiegeldInBCB;
      }
    }

    /// <summary>
    ///Voor het eerste (inwendige) profiel wordt een polygoon op de RDFEngine geinstantieerd, mits het profiel bestaat.
    /// </summary>
    private void UpdateRDFEngineEersteProfiel()
    {
      // An empty profile sends nothing to the engine; an existing polygon handle is kept.
      if (mEerstePolygoon.Count > 0)
      {
        mLinepartsEerste.Clear();
        if (mEerstePolygoonHandle == 0)
        {
          // The polygon instance is created once and reused on later calls.
          mEerstePolygoonHandle = EngineInstanceFactory.GetPolygon2D(mModelId);
        }
        // One engine segment per profile segment, in the same order.
        long[] linepartsArray = new long[mEerstePolygoon.Count];
        for (int i = 0; i < mEerstePolygoon.Count; ++i)
        {
          DhGeSegment segment = mEerstePolygoon[i];
          DhGeRDFEngineConcept lineParts = null;
          // Line, arc and ellipse segments each become their own engine concept.
          if (segment is DhGeLijnSegment)
          {
            DhGeLijnSegment lijnSegment = segment as DhGeLijnSegment;
            lineParts = new DhGeLine3D(lijnSegment.BeginPunt, lijnSegment.EindPunt);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          else if (segment is DhGeBoogSegment)
          {
            lineParts = new DhGeArc3D(segment as DhGeBoogSegment);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          else if (segment is DhGeEllipsSegment)
          {
            lineParts = new DhGeEllipse(segment as DhGeEllipsSegment);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          // The parts are kept in a list so that Dispose can remove them along with the blend.
          lineParts.Parent = this;
          mLinepartsEerste.Add(lineParts);
        }
        // Setting this property replaces the polygon's whole list of line parts.
        EngineWrapper.SetObjectTypeProperty(mEerstePolygoonHandle, EngineProperty.GetLinePartsProperty(mModelId), linepartsArray, linepartsArray.Length);
        EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetFirstPolygonProperty(mModelId), mEerstePolygoonHandle, 1);
      }
    }

    /// <summary>
    ///Voor het tweede (buitenwendige/omhulsel) profiel wordt een polygoon op de RDFEngine geinstantieerd, mits het profiel bestaat.
    /// </summary>
    private void UpdateRDFEngineTweedeProfiel()
    {
      if (mTweedePolygoon.Count > 0)
      {
        mLinepartsTweede.Clear();
        if (mTweedePolygoonHandle == 0)
        {
          mTweedePolygoonHandle = EngineInstanceFactory.GetPolygon2D(mModelId);
        }
        long[] linepartsArray = new long[mTweedePolygoon.Count];
        for (int i = 0; i < mTweedePolygoon.Count; ++i)
        {
          DhGeSegment segment = mTweedePolygoon[i];
          DhGeRDFEngineConcept lineParts = null;
          if (segment is DhGeLijnSegment)
          {
            DhGeLijnSegment lijnSegment = segment as DhGeLijnSegment;
            lineParts = new DhGeLine3D(lijnSegment.BeginPunt, lijnSegment.EindPunt);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          else if (segment is DhGeBoogSegment)
          {
            lineParts = new DhGeArc3D(segment as DhGeBoogSegment);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          else if (segment is DhGeEllipsSegment)
          {
            lineParts = new DhGeEllipse(segment as DhGeEllipsSegment);
            lineParts.Instantieer();
            linepartsArray[i] = lineParts.InstanceId;
          }
          lineParts.Parent = this;
          mLinepartsTweede.Add(lineParts);
        }
        EngineWrapper.SetObjectTypeProperty(mTweedePolygoonHandle, EngineProperty.GetLinePartsProperty(mModelId), linepartsArray, linepartsArray.Length);
        // The transformation and its matrix are created only once.
        if (mTrans2ePolHandle == 0)
        {
          mTrans2ePolHandle = EngineInstanceFactory.GetTransformation(mModelId);
        }
        if (mMatrix2ePolHandle == 0)
        {
          mMatrix2ePolHandle = EngineInstanceFactory.GetMatrix(mModelId);
          // The matrix is linked only when it is created; after that only its values are updated.
          EngineWrapper.SetObjectTypeProperty(mTrans2ePolHandle, EngineProperty.GetMatrixProperty(mModelId), mMatrix2ePolHandle, 1);
        }
        EngineWrapper.SetObjectTypeProperty(mTrans2ePolHandle, EngineProperty.GetObjectProperty(mModelId), mTweedePolygoonHandle, 1);
        // Engine entry rc takes GeefVeld(c-1, r-1). The index pairs are therefore swapped relative
        // to the engine names, and the fourth engine row takes the fourth set, which holds the
        // translation.
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get11Property(mModelId), mTransTweedePolygoon.GeefVeld(0, 0), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get12Property(mModelId), mTransTweedePolygoon.GeefVeld(1, 0), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get13Property(mModelId), mTransTweedePolygoon.GeefVeld(2, 0), 1);

        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get21Property(mModelId), mTransTweedePolygoon.GeefVeld(0, 1), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get22Property(mModelId), mTransTweedePolygoon.GeefVeld(1, 1), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get23Property(mModelId), mTransTweedePolygoon.GeefVeld(2, 1), 1);

        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get31Property(mModelId), mTransTweedePolygoon.GeefVeld(0, 2), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get32Property(mModelId), mTransTweedePolygoon.GeefVeld(1, 2), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get33Property(mModelId), mTransTweedePolygoon.GeefVeld(2, 2), 1);

        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get41Property(mModelId), mTransTweedePolygoon.GeefVeld(0, 3), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get42Property(mModelId), mTransTweedePolygoon.GeefVeld(1, 3), 1);
        EngineWrapper.SetDataTypeProperty(mMatrix2ePolHandle, EngineProperty.Get43Property(mModelId), mTransTweedePolygoon.GeefVeld(2, 3), 1);


        // The second polygon property points to the transformation that wraps the polygon, not to
        // the polygon itself. The engine therefore places the second profile with
        // mTransTweedePolygoon.
        EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetSecondPolygonProperty(mModelId), mTrans2ePolHandle, 1);
      }
    }
  }
}

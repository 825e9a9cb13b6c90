/*
 * Wraps a swept-area solid set for the RDFEngine: a path polyline, placed by its own
 * transformation, along which one or more profile polygons, each with its own transformation, are
 * swept. Instantieer creates the engine instance and then pushes the path, the profiles and the
 * base transformation into it. It records the engine handles and segment concepts it creates so
 * Dispose can release them. Write and Read persist the same data in a fixed order. Parametriseer
 * builds a new copy whose path is reshaped by a parameter engine and whose local transformation is
 * moved by how far the path's first point shifted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGeSweepSet : DhGeRDFEngineConcept
  {
    #region RDFEngine members
    // Polygoon van het pad
    private long mPadHandle = 0;
    // Richtingsvector van het pad, specifieke formaat van RDFEngine.
    private long mPadTransHandle = 0;
    // Matrix die aangeeft hoe het pad in oorsprong ten op opzichte van de x-as is liggend.
    private long mPadMatrixHandle = 0;
    #endregion

    /// <summary>
    /// Each profile polygon is a key and its placement transformation the value; Dictionary.Add
    /// throws when an equal key is already present, so two profiles that compare equal cannot both
    /// be stored.
    /// </summary>
    private Dictionary<DhGePolygoon, DhGeTransformatie> mProfielenEnTransformaties = new Dictionary<DhGePolygoon, DhGeTransformatie>();
    /// <summary>
    /// The path the profiles are swept along, in the coordinate system that mPadTransformatie maps
    /// from; Parametriseer and UpdateRDFEnginePad both rely on that pairing.
    /// </summary>
    private DhGePolylijn mPad = new DhGePolylijn();

    // De lijnsegmenten al instanties, nodig voor de RDFEngine
    private List<DhGeRDFEngineConcept> mPadSegmenten = new List<DhGeRDFEngineConcept>();

    /// <summary>
    /// Has no public setter, so only the constructors, Read and Parametriseer change it;
    /// UpdateRDFEnginePad writes its fields into the path matrix handle.
    /// </summary>
    private DhGeTransformatie mPadTransformatie = new DhGeTransformatie();

    // Als de profielen elk andere segmenten hebben
    private List<Tuple<long, long, List<DhGeRDFEngineConcept>>> mProfielSegmenten = new List<Tuple<long, long, List<DhGeRDFEngineConcept>>>();
    /// <summary>
    /// Leaves the path and profile collections empty and the engine handles zero; a later
    /// Instantieer then pushes no path or profiles, because both update methods skip an empty
    /// source.
    /// </summary>
    public
    DhGeSweepSet()
    { }
    public
    DhGeSweepSet(DhGeSweepSet Object)
      : base(Object)
    {
      // Deep copy: the path, its transformation and every profile with its transformation go
      // through Copy, so editing the copy leaves the source geometry untouched; this class's own
      // engine handles and segment lists start empty, so the copy needs its own Instantieer.
      mPadTransformatie = Object.PadTransformatie.Copy() as DhGeTransformatie;
      Pad = Object.Pad.Copy() as DhGePolylijn;
      foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> aProfielEnTrans in Object.ProfielenEnTransformaties)
      {
        DhGePolygoon KopieProfiel = aProfielEnTrans.Key.Copy() as DhGePolygoon;
        DhGeTransformatie KopieTrans = aProfielEnTrans.Value.Copy() as DhGeTransformatie;
        mProfielenEnTransformaties.Add(KopieProfiel, KopieTrans);
      }
    }
    public
    DhGeSweepSet(DhGeSweepSet Object, bool ZonderPofielenEnPad)
      : base(Object)
    {
      // Parametriseer passes true to get a shell holding only what the base constructor copies,
      // and fills the path, profiles and transformations itself.
      if (!ZonderPofielenEnPad)
      {
        mPadTransformatie = Object.PadTransformatie.Copy() as DhGeTransformatie;
        Pad = Object.Pad.Copy() as DhGePolylijn;
        foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> aProfielEnTrans in Object.ProfielenEnTransformaties)
        {
          DhGePolygoon KopieProfiel = aProfielEnTrans.Key.Copy() as DhGePolygoon;
          DhGeTransformatie KopieTrans = aProfielEnTrans.Value.Copy() as DhGeTransformatie;
          mProfielenEnTransformaties.Add(KopieProfiel, KopieTrans);
        }
      }
    }
    public
    DhGeSweepSet(Dictionary<DhGePolygoon, DhGeTransformatie> profielenEnTransformaties, DhGePolylijn pad, DhGeTransformatie transformatie, DhGeTransformatie padTransformatie)
    {
      // Stores the passed objects as they are, without copying, so later changes the caller makes
      // to the dictionary, path or transformations show up in this sweep set.
      Transformatie = transformatie;
      mPadTransformatie = padTransformatie;
      ProfielenEnTransformaties = profielenEnTransformaties;
      Pad = pad;
    }
    public Dictionary<DhGePolygoon, DhGeTransformatie> ProfielenEnTransformaties
    {
      get { return mProfielenEnTransformaties; }
      set { mProfielenEnTransformaties = value; }
    }
    public DhGePolylijn Pad
    {
      get { return mPad; }
      set { mPad = value; }
    }
    public DhGeTransformatie PadTransformatie
    {
      get { return mPadTransformatie; }
    }
    public override string
    TypeNaam
    {
      get { return "Sweep set"; }
    }
    public override bool
    GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      throw new DhException("Karel is het absoluut niet eens met deze wijze van implementeren, dus voordat je de GeometrieEquals methode maakt, graag eerst herschrijven");
    }

    public override void
    Read(BinaryReader Bestand)
    {
      // Only version 1 is accepted, and the fields must be read in exactly the order Write emits
      // them: path, path transformation, profile count, each profile followed by its
      // transformation, then the base data.
      Int32 Versie = Bestand.ReadInt32();
      if (Versie != 1)
      {
        throw new DhException("Versienummer bij lezen van DhGeSweepSet onjuist.");
      }
      mPad.Read(Bestand);
      mPadTransformatie.Read(Bestand);
      Int32 AantalProfielenTrans = Bestand.ReadInt32();
      for (Int32 Index = 0; Index < AantalProfielenTrans; ++Index)
      {
        DhGePolygoon Profiel = new DhGePolygoon();
        Profiel.Read(Bestand);
        DhGeTransformatie Trans = new DhGeTransformatie();
        Trans.Read(Bestand);
        mProfielenEnTransformaties.Add(Profiel, Trans);
      }
      // Base data comes last, mirroring Write.
      base.Read(Bestand);
    }

    public override void
    Write(BinaryWriter Bestand)
    {
      // Read rejects any value other than 1, so this number and Read's check must change together
      // whenever the layout changes.
      int Versie = 1;
      Bestand.Write(Versie);
      mPad.Write(Bestand);
      mPadTransformatie.Write(Bestand);
      // The count is written before the pairs so Read knows how many profile and transformation
      // pairs to read back.
      int AantalProfielenTrans = mProfielenEnTransformaties.Count;
      Bestand.Write(AantalProfielenTrans);
      foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> aProfielEnTrans in mProfielenEnTransformaties)
      {
        aProfielEnTrans.Key.Write(Bestand);
        aProfielEnTrans.Value.Write(Bestand);
      }
      base.Write(Bestand);
    }

    public override object
    Copy()
    {
      // Goes through the deep-copy constructor, so the result shares no path, profile or
      // transformation objects with this instance.
      return new DhGeSweepSet(this);
    }

    public override void
    Dump()
    {
      System.Console.WriteLine("Object: DhGeSweepSet");
      System.Console.WriteLine("Profielen: ");
      // Only the profile polygons are printed; their transformations are left out of the dump.
      foreach (KeyValuePair<DhGePolygoon, DhGeTransformatie> aProfielEnTrans in mProfielenEnTransformaties)
      {
        aProfielEnTrans.Key.Dump();
      }

      System.Console.WriteLine("Pad: ");
      mPad.Dump();
      base.Dump();
    }
    #region RDFEngine related
    public override void
    Dispose(bool callParent)
    {
      // Base cleanup runs first; each of this class's own handles is then removed once and reset
      // to zero, so a second Dispose skips it.
      base.Dispose(callParent);
      if (mPadMatrixHandle != 0)
      {
        EngineWrapper.RemoveInstance(mPadMatrixHandle);
        mPadMatrixHandle = 0;
      }

      if (mPadTransHandle != 0)
      {
        EngineWrapper.RemoveInstance(mPadTransHandle);
        mPadTransHandle = 0;
      }

      if (mPadHandle != 0)
      {
        EngineWrapper.RemoveInstance(mPadHandle);
        mPadHandle = 0;
      }

      // Path segment concepts are disposed one by one because UpdateRDFEnginePad instantiated each
      // of them in the engine.
      foreach (var aConcept in mPadSegmenten)
      {
        aConcept.Dispose();
      }

      mPadSegmenten.Clear();

      // Item1 is a profile's transformation handle, Item2 its polygon handle and Item3 its segment
      // concepts, as built by UpdateRDFEngineProfielen; the list is cleared afterwards, so a
      // repeat call finds nothing to remove.
      foreach (var aProfielSegs in mProfielSegmenten)
      {
        EngineWrapper.RemoveInstance(aProfielSegs.Item1);
        EngineWrapper.RemoveInstance(aProfielSegs.Item2);
        foreach (var aConcept in aProfielSegs.Item3)
        {
          aConcept.Dispose();
        }
      }

      mProfielSegmenten.Clear();
    }
    public override string
      BoomViewerInfo
    {
      get
      {
        // Yields "Profielen: " with every profile's info run together, a line break, "Pad: " and
        // the path info, another line break and the base info.
        StringBuilder ret = new StringBuilder();
        ret.Append("Profielen: ");
        foreach (var aProfiel in mProfielenEnTransformaties)
        {
          ret.Append(aProfiel.Key.BoomViewerInfo);
        }
        ret.AppendLine();

        ret.Append("Pad: ");
        ret.Append(mPad.BoomViewerInfo);

        ret.AppendLine();
        ret.Append(base.BoomViewerInfo);

        return ret.ToString();
      }
    }
    public override void
    Instantieer()
    {
      // The sweep instance must exist first because both update methods set properties on
      // mInstanceId; the path goes in before the profiles, and the base transformation is applied
      // last.
      mInstanceId = EngineInstanceFactory.GetSweptAreaSolidSet(mModelId);
      UpdateRDFEnginePad();
      UpdateRDFEngineProfielen();
      UpdateTransformatieInRDFEngine();
    }

    /// <summary>
    /// Returns a new sweep set and leaves this one untouched. The path is moved into global
    /// coordinates, shifted so its start point lines up with the first profile's origin,
    /// parameterised by Motor and mapped back; the movement of its first point is then added to a
    /// copy of the local transformation. The profiles are copied unchanged, and an empty profile
    /// dictionary makes Enumerable.First throw InvalidOperationException.
    /// </summary>
    public override DhGeRDFEngineConcept
    Parametriseer(DhGeParameterMotor Motor)
    {
      // An empty shell; the path, the transformations and the profiles are filled in below.
      DhGeSweepSet Result = new DhGeSweepSet(this, true);

      // Transformatie van dit ding naar globaal
      DhGeTransformatie TransfNaarGlobaal = GeefTransformatieNaarGlobaal();
      // Reduceer deze matrix tot een matrix die alleen de oriëntatie bevat.
      // Dus de translatie eruit laten.
      DhGePunten Kol = TransfNaarGlobaal.GeefKolommen();
      // A rotation-only copy of the global transformation: the first three columns are kept and
      // the fourth is a zero point, so points mapped through it are turned but not moved.
      var MatrixProfFamNaarGlobaal = new DhGeTransformatie(Kol[0], Kol[1], Kol[2], new DhGePunt());

      // Idem voor de lokale transformatie
      Kol = Transformatie.GeefKolommen();
      // The same rotation-only reduction of the local transformation; it is used on DeltaPad
      // further down.
      var SurveyInLokaal = new DhGeTransformatie(Kol[0], Kol[1], Kol[2], new DhGePunt());

      // Een kopie van het pad en de padtransformatie maken om mee te kunnen manipuleren.
      DhGePolylijn KopiePad = mPad.Copy() as DhGePolylijn;
      // These are working copies, so mPad and mPadTransformatie keep their values for the delta
      // computed below.
      DhGeTransformatie KopiePadTransGlobal = mPadTransformatie.Copy() as DhGeTransformatie;

      // Neem de transformatie van het eerste profiel
      var aProfGenLijst = System.Linq.Enumerable.First(mProfielenEnTransformaties).Value;

      // De oorsprong van de profieltransformatie
      DhGePunt ProfGenTransPunt = aProfGenLijst.GeefKolommen()[3];
      // The origin of the first profile's transformation is turned into global orientation and
      // added to the shift; the turned path start is subtracted next. With identity rotations, a
      // profile origin (1,0,0) and a path start (3,0,0) give a net extra shift of (1,0,0) −
      // (3,0,0) = (−2,0,0).
      MatrixProfFamNaarGlobaal.Transformeer(ProfGenTransPunt);
      TransfNaarGlobaal.Verplaats(ProfGenTransPunt);

      // Pad is in het pad assenstelsel.
      KopiePad.Transformeer(KopiePadTransGlobal);
      // The start point is taken after the pad transformation, so it lies in the same system as
      // the path points being moved, and it is copied so the rotation below does not change the
      // path itself.
      DhGePunt PadEersteStartPunt = KopiePad.GeefStartPunt().Copy() as DhGePunt;
      MatrixProfFamNaarGlobaal.Transformeer(PadEersteStartPunt);
      TransfNaarGlobaal.Verplaats(-PadEersteStartPunt);
      // Zet het pad naar het globale assenstelsel
      KopiePad.Transformeer(TransfNaarGlobaal);
      // Motor works on the path while it is in global coordinates; the result replaces the working
      // copy.
      KopiePad = KopiePad.Parametriseer(Motor) as DhGePolylijn;

      // The inverses are applied in reverse order of the forward steps, first TransfNaarGlobaal
      // and then the pad transformation, so KopiePad ends in the same system as mPad.
      KopiePad.Transformeer(TransfNaarGlobaal.Inverteer());
      KopiePad.Transformeer(KopiePadTransGlobal.Inverteer());

      // Bepaal de verplaatsing van het geparametriseerde pad.
      var DeltaPad = KopiePad.PolylijnPunten[0] - mPad.PolylijnPunten[0];
      // DeltaPad compares the first points in the path's own system: a first point that moved from
      // (3,0,0) to (5,0,0) gives (2,0,0). That offset is then mapped through the pad
      // transformation and the local orientation. Both need at least one path point.
      KopiePadTransGlobal.Transformeer(DeltaPad);
      SurveyInLokaal.Transformeer(DeltaPad);

      // En voer de verplaatsing in in de lokale transformatie.
      var NieuweLokaleTrans = Transformatie.Copy() as DhGeTransformatie;
      // The copy is moved rather than Transformatie, so this sweep set keeps its own placement.
      NieuweLokaleTrans.Verplaats(DeltaPad);
      Result.Transformatie = NieuweLokaleTrans;

      // The result takes the working pad transformation and the parameterised path; its profiles
      // follow as fresh copies.
      Result.mPadTransformatie = KopiePadTransGlobal;
      Result.Pad = KopiePad;

      foreach (var aProfielEnTrans in mProfielenEnTransformaties)
      {
        DhGePolygoon KopieProfiel = aProfielEnTrans.Key.Copy() as DhGePolygoon;
        DhGeTransformatie KopieTrans = aProfielEnTrans.Value.Copy() as DhGeTransformatie;
        Result.ProfielenEnTransformaties.Add(KopieProfiel, KopieTrans);
      }

      return Result;
    }

    /// <summary>
    /// Same steps as the overload above, for the Oblero parameter engine. Changes to one overload
    /// must also be made in the other.
    /// </summary>
    public override DhGeRDFEngineConcept
    Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGeSweepSet Result = new DhGeSweepSet(this, true);

      // Transformatie van dit ding naar globaal
      DhGeTransformatie TransfNaarGlobaal = GeefTransformatieNaarGlobaal();
      // Reduceer deze matrix tot een matrix die alleen de oriëntatie bevat.
      // Dus de translatie eruit laten.
      DhGePunten Kol = TransfNaarGlobaal.GeefKolommen();
      var MatrixProfFamNaarGlobaal = new DhGeTransformatie(Kol[0], Kol[1], Kol[2], new DhGePunt());

      // Idem voor de lokale transformatie
      Kol = Transformatie.GeefKolommen();
      var SurveyInLokaal = new DhGeTransformatie(Kol[0], Kol[1], Kol[2], new DhGePunt());

      // Een kopie van het pad en de padtransformatie maken om mee te kunnen manipuleren.
      DhGePolylijn KopiePad = mPad.Copy() as DhGePolylijn;
      DhGeTransformatie KopiePadTransGlobal = mPadTransformatie.Copy() as DhGeTransformatie;

      // Neem de transformatie van het eerste profiel
      var aProfGenLijst = System.Linq.Enumerable.First(mProfielenEnTransformaties).Value;

      // De oorsprong van de profieltransformatie
      DhGePunt ProfGenTransPunt = aProfGenLijst.GeefKolommen()[3];
      MatrixProfFamNaarGlobaal.Transformeer(ProfGenTransPunt);
      TransfNaarGlobaal.Verplaats(ProfGenTransPunt);

      // Pad is in het pad assenstelsel.
      KopiePad.Transformeer(KopiePadTransGlobal);
      DhGePunt PadEersteStartPunt = KopiePad.GeefStartPunt().Copy() as DhGePunt;
      MatrixProfFamNaarGlobaal.Transformeer(PadEersteStartPunt);
      TransfNaarGlobaal.Verplaats(-PadEersteStartPunt);
      // Zet het pad naar het globale assenstelsel
      KopiePad.Transformeer(TransfNaarGlobaal);
      // This is the only call that differs from the other overload; it resolves to the path's
      // Oblero overload.
      KopiePad = KopiePad.Parametriseer(Motor) as DhGePolylijn;

      KopiePad.Transformeer(TransfNaarGlobaal.Inverteer());
      KopiePad.Transformeer(KopiePadTransGlobal.Inverteer());

      // Bepaal de verplaatsing van het geparametriseerde pad.
      var DeltaPad = KopiePad.PolylijnPunten[0] - mPad.PolylijnPunten[0];
      KopiePadTransGlobal.Transformeer(DeltaPad);
      SurveyInLokaal.Transformeer(DeltaPad);

      // En voer de verplaatsing in in de lokale transformatie.
      var NieuweLokaleTrans = Transformatie.Copy() as DhGeTransformatie;
      NieuweLokaleTrans.Verplaats(DeltaPad);
      Result.Transformatie = NieuweLokaleTrans;

      Result.mPadTransformatie = KopiePadTransGlobal;
      Result.Pad = KopiePad;

      foreach (var aProfielEnTrans in mProfielenEnTransformaties)
      {
        DhGePolygoon KopieProfiel = aProfielEnTrans.Key.Copy() as DhGePolygoon;
        DhGeTransformatie KopieTrans = aProfielEnTrans.Value.Copy() as DhGeTransformatie;
        Result.ProfielenEnTransformaties.Add(KopieProfiel, KopieTrans);
      }

      return Result;
    }
    public override void
    VerwerkTransformatie(DhGeTransformatie Trans)
    {
    }
    /// <summary>
    /// Builds or refreshes the engine path. The path becomes a 3D polygon whose line parts are
    /// newly instantiated segment concepts, wrapped in a transformation whose matrix carries
    /// mPadTransformatie, and set as the sweep's direction. An empty path changes nothing, so any
    /// earlier engine path stays attached.
    /// </summary>
    private void UpdateRDFEnginePad()
    {
      if (mPad.Count > 0)
      {
        // The polygon handle is created once and reused on later calls; only its line parts are
        // replaced.
        if (mPadHandle == 0)
        {
          mPadHandle = EngineInstanceFactory.GetPolygon3D(mModelId);
        }

        // Earlier segment concepts are detached from this sweep and removed from the list before
        // the new ones are made.
        foreach (var aSeg in mPadSegmenten)
        {
          aSeg.Parent = null;
        }
        mPadSegmenten.Clear();

        long[] LineParts = new long[mPad.Count];
        for (int i = 0; i < Pad.Count; ++i)
        {
          var Segment = Pad[i];
          DhGeRDFEngineConcept RdfeLightWeightLine = null;
          // Line, arc and ellipse segments each become their own engine concept; any other segment
          // type throws.
          if (Segment is DhGeLijnSegment)
          {
            DhGeLijnSegment Lijn = Segment as DhGeLijnSegment;
            RdfeLightWeightLine = new DhGeLine3D(Lijn.BeginPunt, Lijn.EindPunt);
            RdfeLightWeightLine.Instantieer();
          }
          else if (Segment is DhGeBoogSegment)
          {
            RdfeLightWeightLine = new DhGeArc3D(Segment as DhGeBoogSegment);
            RdfeLightWeightLine.Instantieer();
          }
          else if (Segment is DhGeEllipsSegment)
          {
            RdfeLightWeightLine = new DhGeEllipse(Segment as DhGeEllipsSegment);
            RdfeLightWeightLine.Instantieer();
          }

          if (RdfeLightWeightLine == null)
          {
            throw new Exception("Illegaal lijntype in sweepset pad.");
          }

          // Each instance id is stored at its segment's index, so the engine polygon keeps the
          // path's segment order.
          LineParts[i] = RdfeLightWeightLine.InstanceId;
          RdfeLightWeightLine.Parent = this;
          mPadSegmenten.Add(RdfeLightWeightLine);
        }

        EngineWrapper.SetObjectTypeProperty(mPadHandle, EngineProperty.GetLinePartsProperty(mModelId),
          LineParts, LineParts.Length);

        // Initialiseer het transformatie handle.
        if (mPadTransHandle == 0)
        {
          mPadTransHandle = EngineInstanceFactory.GetTransformation(mModelId);
        }
        // Initialiseer het handle voor de matrix
        if (mPadMatrixHandle == 0)
        {
          mPadMatrixHandle = EngineInstanceFactory.GetMatrix(mModelId);
          // The matrix is linked to the transformation only when it is first created, because
          // later calls reuse both handles.
          EngineWrapper.SetObjectTypeProperty(mPadTransHandle, EngineProperty.GetMatrixProperty(mModelId), mPadMatrixHandle, 1);
        }
        // Zet het te transformeren polygon in de transformatie.
        EngineWrapper.SetObjectTypeProperty(mPadTransHandle, EngineProperty.GetObjectProperty(mModelId), mPadHandle, 1);

        // Zet de te gebruiken transmatrix
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get11Property(mModelId), mPadTransformatie.GeefVeld(0, 0), 1);
        // In this block, engine property ij receives GeefVeld(j−1, i−1), so property 12 gets
        // GeefVeld(1, 0) and properties 41 to 43 get GeefVeld(0, 3) to GeefVeld(2, 3).
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get12Property(mModelId), mPadTransformatie.GeefVeld(1, 0), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get13Property(mModelId), mPadTransformatie.GeefVeld(2, 0), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get21Property(mModelId), mPadTransformatie.GeefVeld(0, 1), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get22Property(mModelId), mPadTransformatie.GeefVeld(1, 1), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get23Property(mModelId), mPadTransformatie.GeefVeld(2, 1), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get31Property(mModelId), mPadTransformatie.GeefVeld(0, 2), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get32Property(mModelId), mPadTransformatie.GeefVeld(1, 2), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get33Property(mModelId), mPadTransformatie.GeefVeld(2, 2), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get41Property(mModelId), mPadTransformatie.GeefVeld(0, 3), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get42Property(mModelId), mPadTransformatie.GeefVeld(1, 3), 1);
        EngineWrapper.SetDataTypeProperty(mPadMatrixHandle, EngineProperty.Get43Property(mModelId), mPadTransformatie.GeefVeld(2, 3), 1);


        // The direction is the transformation handle that wraps the path polygon, so the engine
        // sweeps along the transformed polygon.
        EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetDirectionProperty(mModelId), mPadTransHandle, 1);
      }
    }

    /// <summary>
    /// Rebuilds all profiles from scratch on each call. The old transformation and polygon handles
    /// are removed; then each profile gets a new 2D polygon, transformation and matrix. The
    /// transformation handles together become the sweep's swept-area set, and an empty dictionary
    /// changes nothing.
    /// </summary>
    private void UpdateRDFEngineProfielen()
    {
      if (mProfielenEnTransformaties.Count > 0)
      {
        foreach (var aProfSegs in mProfielSegmenten)
        {
          foreach (var aConcept in aProfSegs.Item3)
          {
            aConcept.Parent = null;
          }
          EngineWrapper.RemoveInstance(aProfSegs.Item1);
          EngineWrapper.RemoveInstance(aProfSegs.Item2);
        }
        mProfielSegmenten.Clear();

        var ProfielenTrans = new List<long>();
        foreach (var aProfielEnTrans in mProfielenEnTransformaties)
        {
          // There are three handles per profile; the tuple records the transformation and the
          // polygon for later removal, while the matrix is reached only through its link to the
          // transformation.
          long ProfielTrans = EngineInstanceFactory.GetPolygon2D(mModelId);
          long Trans = EngineInstanceFactory.GetTransformation(mModelId);
          long TransElem = EngineInstanceFactory.GetMatrix(mModelId);

          var aTuple = Tuple.Create(Trans, ProfielTrans, new List<DhGeRDFEngineConcept>());

          // Transformation handles are collected in the dictionary's enumeration order, which
          // becomes the order of the swept-area set.
          ProfielenTrans.Add(Trans);

          var Profiel = aProfielEnTrans.Key;
          List<long> ProfielSegmenten = new List<long>();
          for (int i = 0; i < Profiel.Count; ++i)
          {
            var Segment = Profiel[i];
            DhGeRDFEngineConcept RdfeLightWeightLine = null;
            if (Segment is DhGeLijnSegment)
            {
              DhGeLijnSegment Lijn = Segment as DhGeLijnSegment;
              // Profile segments use the same mapping as the path segments, with straight segments
              // also built as 3D lines.
              RdfeLightWeightLine = new DhGeLine3D(Lijn.BeginPunt, Lijn.EindPunt);
              RdfeLightWeightLine.Instantieer();
            }
            else if (Segment is DhGeBoogSegment)
            {
              RdfeLightWeightLine = new DhGeArc3D(Segment as DhGeBoogSegment);
              RdfeLightWeightLine.Instantieer();
            }
            else if (Segment is DhGeEllipsSegment)
            {
              RdfeLightWeightLine = new DhGeEllipse(Segment as DhGeEllipsSegment);
              RdfeLightWeightLine.Instantieer();
            }

            if (RdfeLightWeightLine == null)
            {
              throw new Exception("Illegaal lijntype in sweepset profiel.");
            }

            ProfielSegmenten.Add(RdfeLightWeightLine.InstanceId);
            RdfeLightWeightLine.Parent = this;

            aTuple.Item3.Add(RdfeLightWeightLine);
          }
          // Tuple voegen we toe na populatie
          mProfielSegmenten.Add(aTuple);

          EngineWrapper.SetObjectTypeProperty(ProfielTrans, EngineProperty.GetLinePartsProperty(mModelId),
            ProfielSegmenten.ToArray(), ProfielSegmenten.Count);

          // The transformation gets the matrix and then the profile polygon, so the engine places
          // each polygon with its own profile transformation.
          EngineWrapper.SetObjectTypeProperty(Trans, EngineProperty.GetMatrixProperty(mModelId),
            TransElem, 1);
          EngineWrapper.SetObjectTypeProperty(Trans, EngineProperty.GetObjectProperty(mModelId),
            ProfielTrans, 1);

          // Zet de te gebruiken transmatrix
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get11Property(mModelId), aProfielEnTrans.Value.GeefVeld(0, 0), 1);
          // This block uses the same field mapping as the path matrix: engine property ij takes
          // GeefVeld(j−1, i−1) of this profile's transformation.
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get12Property(mModelId), aProfielEnTrans.Value.GeefVeld(1, 0), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get13Property(mModelId), aProfielEnTrans.Value.GeefVeld(2, 0), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get21Property(mModelId), aProfielEnTrans.Value.GeefVeld(0, 1), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get22Property(mModelId), aProfielEnTrans.Value.GeefVeld(1, 1), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get23Property(mModelId), aProfielEnTrans.Value.GeefVeld(2, 1), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get31Property(mModelId), aProfielEnTrans.Value.GeefVeld(0, 2), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get32Property(mModelId), aProfielEnTrans.Value.GeefVeld(1, 2), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get33Property(mModelId), aProfielEnTrans.Value.GeefVeld(2, 2), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get41Property(mModelId), aProfielEnTrans.Value.GeefVeld(0, 3), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get42Property(mModelId), aProfielEnTrans.Value.GeefVeld(1, 3), 1);
          EngineWrapper.SetDataTypeProperty(TransElem, EngineProperty.Get43Property(mModelId), aProfielEnTrans.Value.GeefVeld(2, 3), 1);
        }

        // Sets the sweep's swept-area set to one transformation handle per profile, replacing
        // whatever list the engine held before.
        EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetSweptAreaSetProperty(mModelId),
          ProfielenTrans.ToArray(), ProfielenTrans.Count);
      }
    }

    #endregion
  }
}

/*
 * Holds a 2D model definition whose shape is stretched through control points kept among its own
 * elements, plus three flags: corner solution, shortenable and suppressed ends. Placements are
 * DhGe2DObleroParametrischePlaatsing objects that carry copies of those control points. BewerkVorm
 * initialises a DhGeObleroParameterMotor from this definition and such a placement, then lets the
 * element reshape itself with it. FixeerRichtingen turns fixed stretch directions into a new
 * definition, either a fixed-shape one or a reduced copy of this one. Write stores the flags after
 * a version number and before the base data, and Read expects that same order.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

#nullable disable
namespace DhGeometrie
{
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("B96BA302-F59C-4AB0-A7DD-0213FFDE83D2")]
  public class DhGe2DObleroParametrischeDefinitie : DhGe2DModelDefinitie, IDhGe2DObleroParametrischeDefinitie, IDhGe2DModelDefinitie, IDhGe2DModel, IDhGeElementen, IDhGeObjecten, IDhGeObject, IDhGeModelDefinitie, IDhGeBoomViewer
  {
    /// <summary>
    /// The three flags start as false in every constructor except the copy constructor. All three
    /// are compared in GeometrieEquals, and Write stores them in this order.
    /// </summary>
    private bool mHeeftHoekoplossing;
    private bool mInkortbaar;
    private bool mUiteindenOnderdrukken;

    public DhGe2DObleroParametrischeDefinitie()
    {
      this.mHeeftHoekoplossing = false;
      this.mInkortbaar = false;
      this.mUiteindenOnderdrukken = false;
    }

    /// <summary>
    /// Copy relies on this constructor. CopyElementloos instead builds a new object from the base
    /// values, so the elements are left out.
    /// </summary>
    public DhGe2DObleroParametrischeDefinitie(DhGe2DObleroParametrischeDefinitie Object)
      : base((DhGe2DModelDefinitie) Object)
    {
      this.mHeeftHoekoplossing = Object.mHeeftHoekoplossing;
      this.mInkortbaar = Object.mInkortbaar;
      this.mUiteindenOnderdrukken = Object.mUiteindenOnderdrukken;
    }

    public DhGe2DObleroParametrischeDefinitie(string Code)
      : base(Code)
    {
      this.mHeeftHoekoplossing = false;
      this.mInkortbaar = false;
      this.mUiteindenOnderdrukken = false;
    }

    public DhGe2DObleroParametrischeDefinitie(
      DhStringMappings Information,
      DhGeBasisVlakPlat Snede,
      string Code,
      DhGeLaag Laag,
      DhGeAfbeeldInfo AfbeeldInfo)
      : base(Information, Snede, Code, Laag, AfbeeldInfo)
    {
      this.mHeeftHoekoplossing = false;
      this.mInkortbaar = false;
      this.mUiteindenOnderdrukken = false;
    }

    /// <summary>
    /// Only the Info of the 3D model is used. The section plane is a new default plane, the code is
    /// empty and the layer is null.
    /// </summary>
    public DhGe2DObleroParametrischeDefinitie(DhGe3DModel Model3D)
      : base(Model3D.Info, new DhGeBasisVlakPlat(), "", (DhGeLaag) null, new DhGeAfbeeldInfo(true))
    {
      this.mHeeftHoekoplossing = false;
      this.mInkortbaar = false;
      this.mUiteindenOnderdrukken = false;
    }

    public override string TypeNaam => "2D Oblero-parametrische definitie";

    /// <summary>
    /// The list is rebuilt on every read from the DhGeControlePunt elements, in element order, and
    /// all other element kinds are skipped. With no control points it is empty, so loops should
    /// read it once, as GeefVrijheidsRichtingen does.
    /// </summary>
    public DhGePunten ControlePunten
    {
      get
      {
        DhGePunten controlePunten = new DhGePunten();
        for (int Index = 0; Index < this.Count; ++Index)
        {
          if (this[Index] is DhGeControlePunt controlePunt)
            controlePunten.Add(controlePunt.Punt);
        }
        return controlePunten;
      }
    }

    public bool HeeftHoekoplossingen
    {
      get => this.mHeeftHoekoplossing;
      set => this.mHeeftHoekoplossing = value;
    }

    public bool Inkortbaar
    {
      get => this.mInkortbaar;
      set => this.mInkortbaar = value;
    }

    public bool UiteindenOnderdrukken
    {
      get => this.mUiteindenOnderdrukken;
      set => this.mUiteindenOnderdrukken = value;
    }

    public bool LijktOpHorizontaalLijnSegment
    {
      get
      {
        DhGePunten controlePunten = this.ControlePunten;
        // True only for exactly one control point that lies on the local x-axis away from the
        // origin. For example, (5, 0) gives true, while (0, 0), (0, 5) or any two points give
        // false.
        return controlePunten.Count == 1 && Math.Abs(controlePunten[0].y) <= DhGePunt.PuntTolerantie && Math.Abs(controlePunten[0].x) > DhGePunt.PuntTolerantie;
      }
    }

    public override object Copy()
    {
      return (object) new DhGe2DObleroParametrischeDefinitie(this);
    }

    public override object CopyElementloos()
    {
      // Only the section plane is copied here. Info, layer and display info go straight to the
      // constructor, and the three flags are set afterwards.
      return (object) new DhGe2DObleroParametrischeDefinitie(this.Info, this.SnedeVlak.Copy() as DhGeBasisVlakPlat, this.Code, this.PlaatsLaag, this.PlaatsAfbeeldInfo)
      {
        mHeeftHoekoplossing = this.mHeeftHoekoplossing,
        mInkortbaar = this.mInkortbaar,
        mUiteindenOnderdrukken = this.mUiteindenOnderdrukken
      };
    }

    public override bool GeometrieEquals(
      DhGe2DModelDefinitie GeometrieObject,
      DhResultaten Verschillen)
    {
      // A different definition type counts as a difference straight away, and the result is
      // whatever DoVerschilGevondenFunctie returns.
      if (!(GeometrieObject is DhGe2DObleroParametrischeDefinitie))
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Modeldefinitietype", (object) this), Verschillen);
      DhGe2DObleroParametrischeDefinitie parametrischeDefinitie = GeometrieObject as DhGe2DObleroParametrischeDefinitie;
      // Each differing flag is reported in turn. The method returns false as soon as
      // DoVerschilGevondenFunctie returns false; otherwise it goes on to the next flag and finally
      // to the base comparison.
      if (this.mHeeftHoekoplossing != parametrischeDefinitie.mHeeftHoekoplossing && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Heeft hoekoplossing", (object) this), Verschillen) || this.mInkortbaar != parametrischeDefinitie.mInkortbaar && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Inkortbaar", (object) this), Verschillen) || this.mUiteindenOnderdrukken != parametrischeDefinitie.mUiteindenOnderdrukken && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Uiteinden onderdrukken", (object) this), Verschillen))
        return false;
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Version 3 layout: the version number, HeeftHoekoplossing, Inkortbaar,
      // UiteindenOnderdrukken, then the base data. Raising this number needs a matching branch in
      // Read.
      int num = 3;
      Bestand.Write(num);
      Bestand.Write(this.mHeeftHoekoplossing);
      Bestand.Write(this.mInkortbaar);
      Bestand.Write(this.mUiteindenOnderdrukken);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int num = Bestand.ReadInt32();
      // Versions 1 to 3 are accepted. Version 1 has no flags, version 2 adds the first two and
      // version 3 the third; any flag the stored version lacks becomes false.
      if (num < 1 || num > 3)
        throw new DhException("Versienummer bij lezen van DhGe2DObleroParametrischeDefinitie onjuist");
      if (num >= 2)
      {
        this.mHeeftHoekoplossing = Bestand.ReadBoolean();
        this.mInkortbaar = Bestand.ReadBoolean();
      }
      else
      {
        this.mHeeftHoekoplossing = false;
        this.mInkortbaar = false;
      }
      if (num >= 3)
        this.mUiteindenOnderdrukken = Bestand.ReadBoolean();
      else
        this.mUiteindenOnderdrukken = false;
      if (num < 1)
        return;
      base.Read(Bestand);
    }

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGe2DObleroParametrischeDefinitie");
      Console.Write("Heeft hoekoplossing: ");
      Console.WriteLine(this.mHeeftHoekoplossing.ToString());
      Console.Write("Inkortbaar: ");
      Console.WriteLine(this.mInkortbaar.ToString());
      Console.Write("Uiteinden onderdrukken: ");
      Console.WriteLine(this.mUiteindenOnderdrukken.ToString());
      base.Dump();
    }

    public override string BoomViewerInfo
    {
      get
      {
        // Writes one line per flag, then the base text. StringBuilder.Append(bool) writes the
        // values as True or False.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("Heeft hoekoplossing: ");
        stringBuilder.Append(this.mHeeftHoekoplossing);
        stringBuilder.AppendLine();
        stringBuilder.Append("Inkortbaar: ");
        stringBuilder.Append(this.mInkortbaar);
        stringBuilder.AppendLine();
        stringBuilder.Append("Uiteinden onderdrukken: ");
        stringBuilder.Append(this.mUiteindenOnderdrukken);
        stringBuilder.AppendLine();
        stringBuilder.Append(base.BoomViewerInfo);
        return stringBuilder.ToString();
      }
    }

    public void VoegControlePuntToe(DhGePunt Punt)
    {
      // Each point becomes a new DhGeControlePunt with its own DhGeSchaalSet(true). It is appended
      // after the existing elements, so it appears last in ControlePunten.
      this.Add((DhGe0DElement) new DhGeControlePunt(Punt, new DhGeSchaalSet(true)));
    }

    /// <summary>
    /// Only Oblero-parametric placements fit, because BewerkVorm casts the placement to that type.
    /// </summary>
    public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing) => Plaatsing is DhGe2DObleroParametrischePlaatsing;

    public override DhGeElementen BewerkVorm(
      DhGeModelPlaatsing Plaatsing,
      DhGeElement Element,
      bool Voor2D)
    {
      // Returns an empty collection when the motor cannot be initialised from this definition and
      // the placement, or when Parametriseer returns null. Otherwise the collection holds the
      // single reshaped element.
      DhGeElementen dhGeElementen = new DhGeElementen();
      DhGeObleroParameterMotor Motor = new DhGeObleroParameterMotor();
      if (!Motor.Initaliseer((DhGe2DObleroParametrischeDefinitie) this, (Plaatsing as DhGe2DObleroParametrischePlaatsing)))
        return dhGeElementen;
      DhGeElement dhGeElement = Element.Parametriseer(Motor);
      if (dhGeElement != null)
        dhGeElementen.Add(dhGeElement);
      return dhGeElementen;
    }

    public override DhGeModelPlaatsing MaakPlaatsing(
      double XRekking,
      double YRekking,
      double ZRekking)
    {
      DhGeTransformatie PlaatsingTransformatie = new DhGeTransformatie();
      DhGePunt dhGePunt = new DhGePunt();
      // Takes the definition's control points and replaces only the first one with a new DhGePunt
      // plus (XRekking, YRekking, 0). For example, points (10,0) and (0,4) with stretch 3 and 2
      // become (3,2) and (0,4). Without control points the x and y stretch has no effect.
      DhGePunten ControlePunten = this.ControlePunten.Copy() as DhGePunten;
      if (ControlePunten.Count > 0)
        ControlePunten[0] = dhGePunt + new DhGePunt(XRekking, YRekking, 0.0);
      DhGe2DObleroParametrischePlaatsing parametrischePlaatsing = new DhGe2DObleroParametrischePlaatsing(this.Code, PlaatsingTransformatie, ControlePunten, new DhGeSchaalSet(true));
      // The z stretch becomes a DhGeHoogteInfo built from 0 and ZRekking rather than a control
      // point. It is applied only when it exceeds the point tolerance.
      if (Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
      {
        DhGeHoogteInfo dhGeHoogteInfo = new DhGeHoogteInfo(0.0, ZRekking);
        parametrischePlaatsing.HoogteInfo = dhGeHoogteInfo;
      }
      return (DhGeModelPlaatsing) parametrischePlaatsing;
    }

    public override DhGeModelPlaatsing MaakPlaatsing()
    {
      DhGeTransformatie PlaatsingTransformatie = new DhGeTransformatie();
      DhGePunten ControlePunten = this.ControlePunten.Copy() as DhGePunten;
      // Placement without stretch: a new transformation and an unchanged copy of the control
      // points.
      return (DhGeModelPlaatsing) new DhGe2DObleroParametrischePlaatsing(this.Code, PlaatsingTransformatie, ControlePunten, new DhGeSchaalSet(true));
    }

    public override DhGeElementen PlaatsAlsLijn(
      DhGeGeometrie Container,
      DhGePolylijn Polylijn)
    {
      // When the CadCode info is set, it names the definition used in the container; otherwise the
      // definition's own code is used.
      string Code1 = this.GeefInfo("CadCode");
      if (string.IsNullOrEmpty(Code1))
        Code1 = this.Code;
      DhGe2DModel dhGe2DModel;
      // A copy under that code is added to the container only when the container has none yet, so
      // repeated calls reuse the first copy.
      if (Container.ModelDefinities[Code1] == null)
      {
        DhGe2DObleroParametrischeDefinitie geModelDefinitie1 = this.Copy() as DhGe2DObleroParametrischeDefinitie;
        geModelDefinitie1.Code = Code1;
        Container.ModelDefinities.Add((IDhGeModelDefinitie) geModelDefinitie1);
      }
      DhGeTransformatie Transformatie = new DhGeTransformatie();
      // The placement starts at the start point of the polyline.
      Transformatie.Verplaats(Polylijn.GeefStartPunt());
      DhGePunten ControlePunten = this.ControlePunten.Copy() as DhGePunten;
      // Every control point is moved onto the polyline end point. Like all placement control
      // points they include the transformation; the motor takes it off again in Initaliseer.
      foreach (DhGePunt dhGePunt in ControlePunten)
      {
        DhGePunt dhGePunt2 = Polylijn.GeefEindPunt();
        dhGePunt.x = dhGePunt2.x;
        dhGePunt.y = dhGePunt2.y;
        dhGePunt.z = dhGePunt2.z;
      }
      DhGe2DObleroParametrischePlaatsing element = new DhGe2DObleroParametrischePlaatsing()
      {
        Code = Code1,
        Transformatie = Transformatie,
        ControlePunten = ControlePunten,
        SchaalSet = new DhGeSchaalSet(true)
      };
      // The returned model is built from this definition's Info and a copy of its section plane.
      dhGe2DModel = new DhGe2DModel(this.Info, this.SnedeVlak.Copy() as DhGeBasisVlakPlat);
      dhGe2DModel.Add((DhGe0DElement) element);
      // When the code is empty, the placement is split after setting the container's Snedes as
      // parent. The model keeps the split elements in place of the placement, and the container
      // entry under that code is removed again.
      if (string.IsNullOrEmpty(Code1))
      {
        dhGe2DModel.Parent = Container.Snedes;
        DhGeElementen dhGeElementen = element.Splits() as DhGe2DModel;
        dhGe2DModel.Clear();
        dhGe2DModel.AddRange(dhGeElementen);
        Container.ModelDefinities.Remove(Code1);
      }
      return dhGe2DModel;
    }

    public override DhGeRichtingen GeefVrijheidsRichtingen()
    {
      DhGeRichtingen vrijheidsRichtingen = new DhGeRichtingen();
      DhGePunten controlePunten = this.ControlePunten;
      // flag1 and flag2 mark a free x and y. flag3 and flag4 stay true only while the first
      // non-zero x or y found is negative.
      bool flag1 = false;
      bool flag2 = false;
      bool flag3 = true;
      bool flag4 = true;
      for (int index = 0; index < controlePunten.Count; ++index)
      {
        if (!flag1 && Math.Abs(controlePunten[index].x) > DhGePunt.PuntTolerantie)
        {
          flag1 = true;
          if (flag3 && controlePunten[index].x > DhGePunt.PuntTolerantie)
            flag3 = false;
        }
        if (!flag2 && Math.Abs(controlePunten[index].y) > DhGePunt.PuntTolerantie)
        {
          flag2 = true;
          if (flag4 && controlePunten[index].y > DhGePunt.PuntTolerantie)
            flag4 = false;
        }
      }
      // A negative first coordinate gives the reversed axis. For example, points (0,3) then (-2,5)
      // give -XAs and +YAs. The normal is added when any element has a variable height.
      if (flag1)
        vrijheidsRichtingen.Add(flag3 ? -this.SnedeVlak.XAs : this.SnedeVlak.XAs);
      if (flag2)
        vrijheidsRichtingen.Add(flag4 ? -this.SnedeVlak.YAs : this.SnedeVlak.YAs);
      if (this.GeefElementenMetVariabeleHoogte().Count > 0)
        vrijheidsRichtingen.Add(this.SnedeVlak.Normaal);
      return vrijheidsRichtingen;
    }

    public override DhGeElementen FixeerRichtingen(
      bool[] Fixeren,
      DhGePunt FixeerWaarden)
    {
      // 2D overload: wherever a fixed-shape definition is needed, it is a
      // DhGe2DVormvasteDefinitie.
      return this.FixeerRichtingen(Fixeren, FixeerWaarden, false);
    }

    public DhGeElementen FixeerRichtingen(
      bool[] Fixeren,
      DhGePunt FixeerWaarden,
      bool Is3D)
    {
      DhGeElementen dhGeElementen = (DhGeElementen) null;
      // An axis is fixed only when requested and its value exceeds HoekTolerantie, so fixing an
      // axis at 0 leaves it untouched.
      bool flag1 = Fixeren[0] && Math.Abs(FixeerWaarden.x) > DhGeRichting.HoekTolerantie;
      bool flag2 = Fixeren[1] && Math.Abs(FixeerWaarden.y) > DhGeRichting.HoekTolerantie;
      DhGeControlePunt dhGeControlePunt1 = (DhGeControlePunt) null;
      DhGeControlePunt dhGeControlePunt2 = (DhGeControlePunt) null;
      // Keeps the control point with the largest |x| and the one with the largest |y|. On ties the
      // first one stays. With no control points at all these stay null and x and y are not free.
      for (int Index = 0; Index < this.Count; ++Index)
      {
        if (this[Index] is DhGeControlePunt)
        {
          DhGeControlePunt dhGeControlePunt3 = this[Index] as DhGeControlePunt;
          if (dhGeControlePunt1 == null)
            dhGeControlePunt1 = dhGeControlePunt3;
          else if (Math.Abs(dhGeControlePunt1.Punt.x) < Math.Abs(dhGeControlePunt3.Punt.x))
            dhGeControlePunt1 = dhGeControlePunt3;
          if (dhGeControlePunt2 == null)
            dhGeControlePunt2 = dhGeControlePunt3;
          else if (Math.Abs(dhGeControlePunt2.Punt.y) < Math.Abs(dhGeControlePunt3.Punt.y))
            dhGeControlePunt2 = dhGeControlePunt3;
        }
      }
      // flag3 and flag4 tell whether the control points stretch in x or y at all.
      bool flag3 = dhGeControlePunt1 != null && Math.Abs(dhGeControlePunt1.Punt.x) > DhGeRichting.HoekTolerantie;
      bool flag4 = dhGeControlePunt2 != null && Math.Abs(dhGeControlePunt2.Punt.y) > DhGeRichting.HoekTolerantie;
      // Without any effective x or y fixing this block is skipped. The result then stays null
      // unless z is fixed below.
      if (flag1 && flag3 || flag2 && flag4)
      {
        DhGe2DObleroParametrischePlaatsing parametrischePlaatsing = new DhGe2DObleroParametrischePlaatsing();
        parametrischePlaatsing.SchaalSet = new DhGeSchaalSet(true);
        for (int index = 0; index < this.Count; ++index)
        {
          if (this[index] is DhGeControlePunt)
          {
            DhGePunt Punt = (this[index] as DhGeControlePunt).Punt.Copy() as DhGePunt;
            // Points at the extreme x or y, within tolerance, move to the fixed value. For
            // example, with points (4,0), (4,2), (0,2) and x fixed at 6, the first two become
            // (6,0) and (6,2).
            if (flag1 && flag3 && Math.Abs(Punt.x - dhGeControlePunt1.Punt.x) < DhGeRichting.HoekTolerantie)
              Punt.x = FixeerWaarden.x;
            if (flag2 && flag4 && Math.Abs(Punt.y - dhGeControlePunt2.Punt.y) < DhGeRichting.HoekTolerantie)
              Punt.y = FixeerWaarden.y;
            parametrischePlaatsing.ControlePunten.Add(Punt);
          }
        }
        bool Plein = false;
        // Fixing both free axes, or the only free axis, leaves nothing to stretch and yields an
        // emptied fixed-shape definition. When the other axis stays free, an element-less copy of
        // this definition is made instead.
        if (flag1 && flag3 && flag2 && flag4)
        {
          dhGeElementen = Is3D ? (DhGeElementen) new DhGe3DVormvasteDefinitie((DhGe2DModelDefinitie) this) : (DhGeElementen) new DhGe2DVormvasteDefinitie((DhGe2DModelDefinitie) this);
          dhGeElementen.Clear();
        }
        else if (flag1 && flag3)
        {
          if (flag4)
          {
            dhGeElementen = this.CopyElementloos() as DhGe2DObleroParametrischeDefinitie;
            // Plein makes the 3D case place the dependent elements in a separate 3D model first
            // and append them afterwards.
            Plein = Is3D;
          }
          else
          {
            dhGeElementen = Is3D ? (DhGeElementen) new DhGe3DVormvasteDefinitie((DhGe2DModelDefinitie) this) : (DhGeElementen) new DhGe2DVormvasteDefinitie((DhGe2DModelDefinitie) this);
            dhGeElementen.Clear();
          }
        }
        else if (flag3)
        {
          dhGeElementen = this.CopyElementloos() as DhGe2DObleroParametrischeDefinitie;
          Plein = Is3D;
        }
        else
        {
          dhGeElementen = Is3D ? (DhGeElementen) new DhGe3DVormvasteDefinitie((DhGe2DModelDefinitie) this) : (DhGeElementen) new DhGe2DVormvasteDefinitie((DhGe2DModelDefinitie) this);
          dhGeElementen.Clear();
        }
        DhGeElementen Splitbaar = dhGeElementen;
        if (Plein)
          Splitbaar = (DhGeElementen) new DhGe3DModel();
        // The elements are produced from this definition through the placement that holds the
        // moved control points.
        this.PlaatsAfhankelijkeElementen((DhGeModelPlaatsing) parametrischePlaatsing, Splitbaar, new DhGeObjectId(Guid.Empty), true);
        if (Plein)
          dhGeElementen.AddRange((IEnumerable<DhGeElement>) Splitbaar);
        // Walks the result's control points in step with the placement's points and drops each one
        // whose fixed coordinate now equals the fixed value. index2 is stepped back after a
        // removal so the next element is not skipped.
        int index1 = 0;
        int index2 = 0;
        while (index1 < parametrischePlaatsing.ControlePunten.Count)
        {
          if (dhGeElementen[index2] is DhGeControlePunt)
          {
            DhGePunt controlePunt = parametrischePlaatsing.ControlePunten[index1];
            if (flag1 && Math.Abs(controlePunt.x - FixeerWaarden.x) < DhGeRichting.HoekTolerantie || flag2 && Math.Abs(controlePunt.y - FixeerWaarden.y) < DhGeRichting.HoekTolerantie)
            {
              dhGeElementen.RemoveAt(index2);
              --index2;
            }
            ++index1;
          }
          ++index2;
        }
        // A remaining parametric definition gets one control point for the axis that is still
        // free. If x was fixed, the largest-y point is used with x set to 0; otherwise the
        // largest-x point is used with y set to 0.
        if (dhGeElementen is DhGe2DObleroParametrischeDefinitie)
        {
          if (flag1 && flag3)
          {
            DhGeControlePunt dhGeControlePunt4 = dhGeControlePunt2.Copy() as DhGeControlePunt;
            dhGeControlePunt4.Punt.x = 0.0;
            dhGeElementen.Add((DhGeElement) dhGeControlePunt4);
          }
          else
          {
            DhGeControlePunt dhGeControlePunt5 = dhGeControlePunt1.Copy() as DhGeControlePunt;
            dhGeControlePunt5.Punt.y = 0.0;
            dhGeElementen.Add((DhGeElement) dhGeControlePunt5);
          }
        }
      }
      // Height is fixed separately. When x and y produced no result, a full copy of this
      // definition takes the fixed height.
      if (Fixeren[2] && Math.Abs(FixeerWaarden.z) > DhGeRichting.HoekTolerantie)
      {
        if (dhGeElementen == null)
          dhGeElementen = this.Copy() as DhGeElementen;
        dhGeElementen.FixeerVariabeleHoogte(FixeerWaarden.z);
      }
      return dhGeElementen;
    }
  }
}

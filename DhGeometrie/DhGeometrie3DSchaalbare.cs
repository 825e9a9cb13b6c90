/*
 * Defines a 3D placement that scales its model through a transformation, together with the
 * matching 3D definition. The placement keeps that transformation and a local system derived from
 * it, and setting Transformatie rebuilds the system and the base point. The definition's
 * BewerkVorm scales each element by the axis lengths of the placement's transformation.
 * GeefLokatieTransformatie divides those lengths back out. Write puts a version number and the
 * transformation before the base data, and Read expects that order.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

#nullable disable
namespace DhGeometrie
{
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("389C5588-4A89-4448-838D-1781AF37564C")]
  public class DhGe3DSchaalbarePlaatsing : DhGeModelPlaatsing, IDhGe3DSchaalbarePlaatsing, IDhGeModelPlaatsing
  {
    /// <summary>
    /// The copy constructor copies this transformation. The other constructors and the setter keep
    /// the object that was passed in.
    /// </summary>
    private DhGeTransformatie mTransformatie;

    public DhGe3DSchaalbarePlaatsing() => this.mTransformatie = new DhGeTransformatie();

    public DhGe3DSchaalbarePlaatsing(DhGe3DSchaalbarePlaatsing Object)
      : base((DhGeModelPlaatsing) Object)
    {
      this.mTransformatie = Object.mTransformatie.Copy() as DhGeTransformatie;
    }

    public DhGe3DSchaalbarePlaatsing(string ModelCode, DhGeTransformatie Trans)
      : base(ModelCode)
    {
      // Trans is applied to the base point and the local system. Breedte and Hoogte are
      // placeholders of 1 for the by-ref overload, and their results are discarded.
      Trans.Transformeer(this.Punt);
      this.mTransformatie = Trans;
      double Breedte = 1.0;
      double Hoogte = 1.0;
      this.LokaalStelsel.Transformeer(Trans, ref Breedte, ref Hoogte);
    }

    public DhGe3DSchaalbarePlaatsing(
      string ModelCode,
      DhGeTransformatie Trans,
      DhGeSchaalSet ISchaalSet)
      : base(ModelCode, ISchaalSet)
    {
      Trans.Transformeer(this.Punt);
      this.mTransformatie = Trans;
      double Breedte = 1.0;
      double Hoogte = 1.0;
      this.LokaalStelsel.Transformeer(Trans, ref Breedte, ref Hoogte);
    }

    public override string TypeNaam => "3D Schaalbare plaatsing";

    public DhGeTransformatie Transformatie
    {
      get => this.mTransformatie;
      set
      {
        // Unlike the constructors, the setter starts from a new default plane and sets the base
        // point to the transformed origin, so the earlier local system has no influence.
        this.mTransformatie = value;
        base.Punt = this.mTransformatie * new DhGePunt();
        this.LokaalStelsel = new DhGeBasisVlakPlat();
        double Breedte = 1.0;
        double Hoogte = 1.0;
        this.LokaalStelsel.Transformeer(this.mTransformatie, ref Breedte, ref Hoogte);
      }
    }

    /// <summary>
    /// A mirroring transformation inverts the mirrored state that the base reports.
    /// </summary>
    public override bool PlaatsingIsGespiegeld => base.PlaatsingIsGespiegeld ^ this.mTransformatie.IsSpiegeling();

    /// <summary>
    /// The reported point is the base point taken from the local system to global coordinates.
    /// </summary>
    public override DhGePunt Punt => this.LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

    public override object Copy() => (object) new DhGe3DSchaalbarePlaatsing(this);

    public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      if (!(GeometrieObject is DhGe3DSchaalbarePlaatsing))
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", (object) this), Verschillen);
      DhGe3DSchaalbarePlaatsing schaalbarePlaatsing = GeometrieObject as DhGe3DSchaalbarePlaatsing;
      // A differing transformation is reported. The method returns false when
      // DoVerschilGevondenFunctie returns false; otherwise the base comparison decides.
      return (this.mTransformatie.GeometrieEquals(schaalbarePlaatsing.mTransformatie, Verschillen) || DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Transformatie", (object) this), Verschillen)) && base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Version 1 layout: the version number, the transformation, then the base data.
      int num = 1;
      Bestand.Write(num);
      this.mTransformatie.Write(Bestand);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int num = Bestand.ReadInt32();
      // Only version 1 is accepted. The transformation is read into the existing object before the
      // base data.
      if (num < 1 || num > 1)
        throw new DhException("Versienummer bij lezen van DhGe3DSchaalbarePlaatsing onjuist");
      if (num < 1)
        return;
      this.mTransformatie.Read(Bestand);
      base.Read(Bestand);
    }

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGe3DSchaalbarePlaatsing");
      Console.Write("Transformatie: ");
      this.mTransformatie.Dump();
      base.Dump();
    }

    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("Transformatie: ");
        stringBuilder.Append(this.mTransformatie.BoomViewerInfo);
        stringBuilder.AppendLine();
        stringBuilder.Append(base.BoomViewerInfo);
        return stringBuilder.ToString();
      }
    }

    public override void Transformeer(DhGeTransformatie Trans)
    {
      // Only the local system changes; the stored transformation is left as it is. The system is
      // transformed, then its origin is moved by the difference between Trans applied to the old
      // global point, expressed in the new system, and the base point.
      double Lengte = 1.0;
      double Breedte = 1.0;
      DhGePunt Punt = this.LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
      this.LokaalStelsel.Transformeer(Trans, ref Lengte, ref Breedte);
      DhGePunt dhGePunt1 = Trans * Punt;
      DhGePunt dhGePunt2 = this.LokaalStelsel.TransformeerNaarLokaal(dhGePunt1);
      this.LokaalStelsel.Oorsprong = this.LokaalStelsel.Oorsprong + dhGePunt2 - base.Punt;
      this.ClearCurrency();
    }

    public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
    {
      // Works on a copy. num1 and num2 hold the reference height before and after the height info
      // is parametrised. The local system is shifted by the motor's stretch of the transformed
      // point, minus the new and plus the old reference height along the normals.
      DhGe3DSchaalbarePlaatsing schaalbarePlaatsing = new DhGe3DSchaalbarePlaatsing(this);
      double num1 = 0.0;
      if (this.HoogteInfo != null)
        num1 = this.HoogteInfo.ReferentieHoogte;
      DhGeTransformatie NieuweTransformatie;
      DhGeTransformatie Transformatie;
      schaalbarePlaatsing.ParametriseerHoogteInfo(Motor, out NieuweTransformatie, out Transformatie);
      double num2 = 0.0;
      if (this.HoogteInfo != null)
        num2 = schaalbarePlaatsing.HoogteInfo.ReferentieHoogte;
      DhGeBoundingBox LokaleBound = new DhGeBoundingBox(base.Punt);
      DhGePunt Punt = base.Punt.Copy() as DhGePunt;
      NieuweTransformatie.Transformeer(Punt);
      DhGePunt dhGePunt = this.LokaalStelsel.TransformeerNaarGlobaal(Punt);
      DhGeBasisVlakPlat element = this.LokaalStelsel.Parametriseer(Motor, LokaleBound) as DhGeBasisVlakPlat;
      DhGePunt p = Motor.RekPunt(dhGePunt);
      element.Oorsprong = element.Oorsprong + p - dhGePunt - (DhGePunt) (num2 * element.Normaal) + (DhGePunt) (num1 * this.LokaalStelsel.Normaal);
      schaalbarePlaatsing.LokaalStelsel = element;
      return (DhGeElement) schaalbarePlaatsing;
    }

    public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
    {
      // Oblero variant with no height handling. The local system is shifted only by the motor's
      // stretch of the global base point.
      DhGe3DSchaalbarePlaatsing schaalbarePlaatsing = new DhGe3DSchaalbarePlaatsing(this);
      DhGeBoundingBox LokaleBound = new DhGeBoundingBox(base.Punt);
      DhGePunt p = this.LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
      DhGeBasisVlakPlat element = this.LokaalStelsel.Parametriseer(Motor, LokaleBound) as DhGeBasisVlakPlat;
      DhGePunt dhGePunt = Motor.RekPunt(p);
      element.Oorsprong = element.Oorsprong + dhGePunt - p;
      schaalbarePlaatsing.LokaalStelsel = element;
      return (DhGeElement) schaalbarePlaatsing;
    }

    public override DhGeTransformatie GeefLokatieTransformatie()
    {
      // Transforms the unit axes and uses their lengths as scale factors, then combines their
      // inverses with the placement transformation. For example, an x-scale of 2 gives a factor of
      // 0.5 in x.
      DhGeRichting XAs = DhGeRichting.XAs();
      this.mTransformatie.Transformeer(XAs);
      DhGeRichting YAs = DhGeRichting.YAs();
      this.mTransformatie.Transformeer(YAs);
      DhGeRichting ZAs = DhGeRichting.ZAs();
      this.mTransformatie.Transformeer(ZAs);
      DhGeTransformatie dhGeTransformatie1 = new DhGeTransformatie();
      dhGeTransformatie1.SchaalX(1.0 / XAs.Lengte());
      dhGeTransformatie1.SchaalY(1.0 / YAs.Lengte());
      dhGeTransformatie1.SchaalZ(1.0 / ZAs.Lengte());
      DhGeTransformatie dhGeTransformatie2 = dhGeTransformatie1;
      return dhGeTransformatie2 * this.mTransformatie;
    }
  }

  [ClassInterface(ClassInterfaceType.None)]
  [Guid("A68082B4-9585-4839-B93C-B5C76DC716F8")]
  public class DhGe3DSchaalbareDefinitie : DhGe3DModelDefinitie, IDhGe3DSchaalbareDefinitie, IDhGeModelDefinitie, IDhGeBoomViewer
  {
    public DhGe3DSchaalbareDefinitie()
    {
    }

    public DhGe3DSchaalbareDefinitie(DhGe3DSchaalbareDefinitie Object)
      : base((DhGe3DModelDefinitie) Object)
    {
    }

    public DhGe3DSchaalbareDefinitie(string Code)
      : base(Code)
    {
    }

    public DhGe3DSchaalbareDefinitie(
      DhStringMappings Information,
      string Code,
      DhGeLaag Laag,
      DhGeAfbeeldInfo AfbeeldInfo)
      : base(Information, Code, Laag, AfbeeldInfo)
    {
    }

    public override string TypeNaam => "3D Schaalbare definitie";

    public override object Copy() => (object) new DhGe3DSchaalbareDefinitie(this);

    public override object CopyElementloos()
    {
      // The definition has no fields of its own, so rebuilding it from the base values is all that
      // is needed.
      return (object) new DhGe3DSchaalbareDefinitie(this.Info, this.Code, this.PlaatsLaag, this.PlaatsAfbeeldInfo);
    }

    public override void Write(BinaryWriter Bestand)
    {
      int num = 1;
      Bestand.Write(num);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int num = Bestand.ReadInt32();
      if (num < 1 || num > 1)
        throw new DhException("Versienummer bij lezen van DhGe3DSchaalbareDefinitie onjuist");
      if (num < 1)
        return;
      base.Read(Bestand);
    }

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGe3DSchaalbareDefinitie");
      base.Dump();
    }

    public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing) => Plaatsing is DhGe3DSchaalbarePlaatsing;

    public override DhGeElementen BewerkVorm(
      DhGeModelPlaatsing Plaatsing,
      DhGeElement Element,
      bool Voor2D)
    {
      DhGeElementen dhGeElementen = new DhGeElementen();
      // Scales by the lengths of the transformed axes, so rotation does not affect the factors.
      // For example, scales of 2, 3 and 1 scale the element by 2, 3 and 1. The passed element
      // itself is transformed and returned.
      DhGeTransformatie geTransformatie = (Plaatsing as DhGe3DSchaalbarePlaatsing).Transformatie;
      DhGeRichting XAs1 = DhGeRichting.XAs();
      geTransformatie.Transformeer(XAs1);
      DhGeRichting YAs1 = DhGeRichting.YAs();
      geTransformatie.Transformeer(YAs1);
      DhGeRichting ZAs1 = DhGeRichting.ZAs();
      geTransformatie.Transformeer(ZAs1);
      DhGeTransformatie Transformatie = new DhGeTransformatie();
      Transformatie.SchaalX(XAs1.Lengte());
      Transformatie.SchaalY(YAs1.Lengte());
      Transformatie.SchaalZ(ZAs1.Lengte());
      Element.Transformeer(Transformatie);
      dhGeElementen.Add(Element);
      return dhGeElementen;
    }

    public override DhGeModelPlaatsing MaakPlaatsing(
      double XRekking,
      double YRekking,
      double ZRekking)
    {
      // Only stretches beyond the point tolerance become scale factors, so a near-zero value
      // leaves that axis unscaled.
      DhGeTransformatie PlaatsingTransformatie = new DhGeTransformatie();
      if (Math.Abs(XRekking) > DhGePunt.PuntTolerantie)
        PlaatsingTransformatie.SchaalX(XRekking);
      if (Math.Abs(YRekking) > DhGePunt.PuntTolerantie)
        PlaatsingTransformatie.SchaalY(YRekking);
      if (Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
        PlaatsingTransformatie.SchaalZ(ZRekking);
      return (DhGeModelPlaatsing) new DhGe3DSchaalbarePlaatsing(this.Code, PlaatsingTransformatie, new DhGeSchaalSet(true));
    }

    public override DhGeModelPlaatsing MaakPlaatsing()
    {
      DhGeTransformatie PlaatsingTransformatie = new DhGeTransformatie();
      return (DhGeModelPlaatsing) new DhGe3DSchaalbarePlaatsing(this.Code, PlaatsingTransformatie, new DhGeSchaalSet(true));
    }

    private DhGeControlePunt ZoekControlePunt()
    {
      // Returns the first control point among the elements, or null when there is none.
      for (int index = 0; index < this.Count; ++index)
      {
        if (this[index] is DhGeControlePunt)
          return this[index] as DhGeControlePunt;
      }
      return (DhGeControlePunt) null;
    }

    private void VoegControlePuntToe(DhGePunt Punt)
    {
      // Appends a new control point with its own DhGeSchaalSet(true).
      DhGeControlePunt dhGeControlePunt = new DhGeControlePunt(Punt, new DhGeSchaalSet(true));
      this.Add((DhGe0DElement) dhGeControlePunt);
    }
  }
}

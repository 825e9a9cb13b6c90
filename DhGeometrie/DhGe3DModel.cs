/*
 * Holds a geometric model of 0D to 3D elements on top of DhGeElementen, tagged with a model type
 * that is either full 3D or 2D5. The type is written in binary and XML ahead of the base element
 * data and read back in the same order. The model can be parametrised into a corrected copy, and
 * it can be turned into a 2D5 model in which each outer surface of a volume becomes its own 2D
 * face, optionally recognising pyramid-shaped faces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Driedimensionaal model (of 2D-met-hoogte model): verzameling 0D- t/m 3D-elementen</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("8D2F4A61-9E3B-4C7D-A5F1-6B8C2E4D9A37")]
  public class DhGe3DModel : DhGeElementen, IDhGeometrie.IDhGe3DModel
  {
    private const string mKlasseNaam = "DhGeometrie.DhGe3DModel";
    private DhGe3DModelType mModelType;
    private DhGeParameters mParameters;

    /// <summary>
    /// Only the parameterless constructor, the element-list constructor and the info constructors
    /// default to ModelType3D; the copy constructor takes the source's type.
    /// </summary>
    public DhGe3DModel() : base() { mModelType = DhGe3DModelType.ModelType3D; }
    public DhGe3DModel(DhGe3DModelType ModelType) : base() { mModelType = ModelType; }
    public DhGe3DModel(DhGe3DModel Object) : base(Object) { mModelType = Object.mModelType; }
    /// <summary>Model met kopieën van de elementen.</summary>
    public DhGe3DModel(DhGeElementen Elementen) : base(Elementen) { mModelType = DhGe3DModelType.ModelType3D; }
    public DhGe3DModel(DhStringMappings Information) : this(Information, DhGe3DModelType.ModelType3D) { }
    public DhGe3DModel(DhStringMappings Information, DhGe3DModelType ModelType) : base(Information) { mModelType = ModelType; }

    /// <summary>
    /// Only ModelType2D5 reads as "2D5 model"; every other type value reads as "3D model".
    /// </summary>
    public override string TypeNaam { get { return mModelType == DhGe3DModelType.ModelType2D5 ? "2D5 model" : "3D model"; } }
    public DhGe3DModelType ModelType { get { return mModelType; } set { mModelType = value; } }
    /// <summary>De parameters waarmee het model het laatst geparametriseerd is.</summary>
    public DhGeParameters Parameters { get { return mParameters; } }

    public override object Copy() { return new DhGe3DModel(this); }
    /// <summary>
    /// Keeps Info and model type but no elements; Parametriseer uses it as the empty target that
    /// receives the corrected elements.
    /// </summary>
    public override object CopyElementloos() { return new DhGe3DModel(Info, mModelType); }

    public void Add(DhGe3DElement Element) { base.Add(Element); }
    public void Add(DhGe2DElement Element) { base.Add(Element); }
    public void Add(DhGeMaatElement Element) { base.Add(Element); }
    public void Add(DhGeTekstElement Element) { base.Add(Element); }
    public void Add(DhGe0DElement Element) { base.Add(Element); }
    public void Add(DhGe1DElement Element) { base.Add(Element); }
    public void AddRange(DhGeElementen Elementen)
    {
      // ToList takes a snapshot first, so AddRange(this) does not enumerate a collection it is
      // growing.
      foreach (DhGeElement Element in Elementen.ToList()) Add(Element);
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Layout is version 1, then the model type as an int, then the base data; Read must consume
      // them in this order and rejects any other version.
      Bestand.Write(1);
      Bestand.Write((int)mModelType);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGe3DModel onjuist");
      mModelType = (DhGe3DModelType)Bestand.ReadInt32();
      base.Read(Bestand);
    }
    public override void XmlWrite(XmlNode ParentNode)
    {
      // The element is named by mKlasseNaam and carries the version and the ModelType attribute;
      // the base data is written inside it.
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      DhXml.XmlWriteAttribute(Element, "ModelType", (int)mModelType);
      base.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      // If the version read is below 1, nothing is read, and the model type and elements stay as
      // they were.
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
      {
        mModelType = (DhGe3DModelType)DhXml.XmlReadInt(Element, "ModelType", mKlasseNaam);
        base.XmlRead(Element.FirstChild);
      }
    }

    /// <summary>Een model met door de parameters gecorrigeerde elementen (zonder parameterpunten: een kopie).</summary>
    public DhGe3DModel Parametriseer(DhGeParameters Parameters, DhResultaat Resultaat)
    {
      // Dependent elements are removed from this model itself before anything is checked, and
      // Resultaat is set true up front. For a model without parameter points that true result
      // comes with a plain copy.
      VerwijderAfhankelijkeElementen();
      Resultaat.Resultaat = true;
      if (GeefParameterPunten().Length == 0) return (DhGe3DModel)Copy();
      return Parametriseer((DhGe3DModel)CopyElementloos(), Parameters, Resultaat) as DhGe3DModel;
    }
    public void ZetParameters(DhGeParameters Parameters)
    {
      // Stores a new DhGeParameters built from the argument rather than the caller's instance;
      // null clears the parameters.
      mParameters = Parameters == null ? null : new DhGeParameters(Parameters);
    }
    /// <summary>Of het model geen parameterpunten meer bevat.</summary>
    public bool IsGeparametriseerd() { return GeefParameterPunten().Length == 0; }

    /// <summary>Zet de vlakken van de 3D-elementen om naar een 2D5-model met 2D-piramides waar mogelijk.</summary>
    public DhGe3DModel Model3DNaar2D5Piramides() { return Model3DNaar2D5Piramides(this); }
    /// <summary>
    /// Passes false, so elements other than volumes are kept alongside the new faces.
    /// </summary>
    public DhGe3DModel Model3DNaar2D5Polygonen() { return Model3DNaar2D5Polygonen(this, false); }

    public static DhGe3DModel Model3DNaar2D5Piramides(DhGe3DModel Model)
    {
      // Starts from the full 2D5 conversion, then replaces in place each plain 2D face whose
      // surface passes Is2DPiramide. Faces that are already pyramids and all other elements stay
      // as they are.
      DhGe3DModel Res = Model3DNaar2D5Polygonen(Model, false);
      for (int i = 0; i < Res.Count; i++)
      {
        DhGe2DElement Vlak = Res[i] as DhGe2DElement;
        if (Vlak != null && !(Vlak is DhGe2DPiramide) && DhGe2DPiramide.Is2DPiramide(Vlak.Oppervlak))
          Res[i] = new DhGe2DPiramide(Vlak);
      }
      return Res;
    }
    /// <summary>
    /// 2D5-model: de vlakken van 3D-elementen worden losse 2D-elementen, de andere elementen
    /// worden gekopieerd. AlleenVlakken laat de andere elementen weg.
    /// </summary>
    public static DhGe3DModel Model3DNaar2D5Polygonen(DhGe3DModel Model, bool AlleenVlakken)
    {
      // The result keeps the source's Info and Parent but switches to 2D5; the source model is not
      // changed.
      DhGe3DModel Res = new DhGe3DModel(Model.Info, DhGe3DModelType.ModelType2D5);
      Res.Parent = Model.Parent;
      // A non-volume element is copied; with AlleenVlakken set, only the 2D elements among them
      // are kept.
      foreach (DhGeElement Element in Model)
      {
        DhGe3DElement Volume = Element as DhGe3DElement;
        if (Volume != null)
        {
          // Each outer surface becomes a separate 2D element that carries the volume's display
          // info and a copy of the surface, so a volume with six outer faces yields six elements.
          foreach (DhGeOppervlak Oppervlak in Volume.Buitenkant.Oppervlakken)
          {
            DhGe2DElement Vlak = new DhGe2DElement(Element, Element.AfbeeldInfo);
            Vlak.Oppervlak = new DhGeOppervlak(Oppervlak);
            Res.Add(Vlak);
          }
        }
        else if (!AlleenVlakken || Element is DhGe2DElement) Res.Add((DhGeElement)Element.Copy());
      }
      return Res;
    }
  }
}

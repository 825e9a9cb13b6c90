/*
 * Defines a named, typed value that serves as a geometry parameter, and a list of such parameters.
 * Values are kept as invariant-culture text in both the binary and the XML form, and Equals and
 * ToString go through that same text. Two values therefore count as equal when they format the
 * same. The list compares parameters position by position, passes the numeric values to a
 * parameter engine as variables, and gives a text summary for a tree viewer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Parameter van een geometrie: naam, waardetype en waarde</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("C4A81E37-2B6D-4F9C-8E53-1D7B9A2C6E48")]
  public class DhGeParameter : DhBasisVariabele, IDhGeometrie.IDhGeParameter
  {
    /// <summary>
    /// Used as the XML element name and passed along to the version and string readers.
    /// </summary>
    private static string mKlasseNaam = "DhGeometrie.DhGeParameter";
    public const string MateriaalIdParameterNaam = "MateriaalId";
    public const string MateriaalCodeParameterNaam = "MateriaalCode";

    public DhGeParameter() : base() { }
    public DhGeParameter(string Naam) : base() { this.Naam = Naam; }
    public DhGeParameter(string Naam, eItemWaardeType WaardeType, object Waarde) : base()
    {
      this.Naam = Naam;
      this.WaardeType = WaardeType;
      this.Waarde = Waarde;
    }
    /// <summary>Kopie, met een kopie van de waarde als die zich laat kopiëren.</summary>
    public DhGeParameter(DhGeParameter Object) : base(Object)
    {
      // A value implementing IDhWaarde gets its own copy, so the two parameters don't share that
      // object. Any other value is taken over as it is.
      Waarde = Object.Waarde is IDhWaarde ? ((IDhWaarde)Object.Waarde).WaardeCopy() : Object.Waarde;
    }
    public override IDhBasisObject Copy() { return new DhGeParameter(this); }

    /// <summary>De waarde als tekst (invariant), leeg zonder waarde.</summary>
    private string WaardeAlsTekst()
    {
      // A null value becomes the empty string. WaardeUitTekst reads any empty text back as null,
      // so a value whose text is empty is stored as no value.
      return Waarde == null ? "" : DhWaarde.WaardeToString(WaardeType, Waarde, CultureInfo.InvariantCulture);
    }
    private void WaardeUitTekst(string Tekst)
    {
      // The text is parsed with the current WaardeType, so the type must already be in place. Read
      // and XmlRead call this only after the base part has been read.
      Waarde = Tekst.Length == 0 ? null : DhWaarde.WaardeFromString(WaardeType, Tekst, CultureInfo.InvariantCulture);
    }

    public override void Write(BinaryWriter Bestand)
    {
      base.Write(Bestand);
      // The value text follows the base data in the stream, and Read takes them in the same order.
      Bestand.Write(WaardeAlsTekst());
    }
    public override void Read(BinaryReader Bestand)
    {
      base.Read(Bestand);
      WaardeUitTekst(Bestand.ReadString());
    }
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      // The value goes in an attribute, and the base part is written inside this element. That is
      // why XmlRead passes Element.FirstChild to the base.
      DhXml.XmlWriteAttribute(Element, "Waarde", WaardeAlsTekst());
      base.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      // An element whose version reads below 1 is skipped, which leaves the parameter unchanged.
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
      {
        base.XmlRead(Element.FirstChild);
        WaardeUitTekst(DhXml.XmlReadString(Element, "Waarde", mKlasseNaam));
      }
    }
    public override bool Equals(IDhBasisObject obj)
    {
      DhGeParameter Ander = obj as DhGeParameter;
      // Equal only when the other object is also a parameter, the base parts are equal and both
      // values format to the same invariant text.
      return Ander != null && base.Equals(obj) && WaardeAlsTekst() == Ander.WaardeAlsTekst();
    }
    public override string ToString() { return Naam + " = " + WaardeAlsTekst(); }
  }

  /// <summary>Lijst van parameters van een geometrie</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("5F3C9B82-7A1E-4D6B-9C24-8E1F3A5D7B96")]
  public class DhGeParameters : DhBasisVariabelen, IDhGeometrie.IDhGeParameters, IDhGeBoomViewer
  {
    public DhGeParameters() : base() { }
    public DhGeParameters(DhGeParameters Objecten) : base(Objecten) { }
    public override IDhBasisObject Copy() { return new DhGeParameters(this); }

    public new DhGeParameter this[int Index]
    {
      get { return (DhGeParameter)base[Index]; }
      // Replaces the entry through RemoveAt and Insert rather than a base setter, so Index must
      // already be a valid position.
      set { RemoveAt(Index); Insert(Index, value); }
    }
    /// <summary>
    /// Looks the parameter up by name through the base list.
    /// </summary>
    public new DhGeParameter this[string Naam] { get { return (DhGeParameter)base[Naam]; } }
    public int Add(DhGeParameter Parameter) { return base.Add(Parameter); }

    /// <summary>Vergelijkt de parameters op naam, type en waarde, in volgorde.</summary>
    public bool GeometrieEquals(DhGeParameters Andere, DhResultaten Verschillen)
    {
      // A different count is reported as a single difference, and the elements are then not
      // compared.
      if (Andere.Count != Count)
        return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Aantal parameters", this), Verschillen);
      // Every position that differs is reported. The method returns false only when
      // DoVerschilGevondenFunctie returns false. Otherwise the loop goes on, and the method
      // returns true even after differences, leaving them in Verschillen.
      for (int i = 0; i < Count; i++)
        if (!this[i].Equals((IDhBasisObject)Andere[i])
            && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Parameter " + this[i].Naam, this), Verschillen))
          return false;
      return true;
    }

    /// <summary>Geeft de getalwaarden van de parameters als variabelen aan de parametermotor.</summary>
    public void ZetDefinitie(DhGeParameterMotor Motor, DhResultaat Resultaat)
    {
      for (int i = 0; i < Count; i++)
      {
        // Doubles and ints are passed on as numbers. A string is passed only when it parses as an
        // invariant float: for example "2.5" gives 2.5, but "2,5" fails because NumberStyles.Float
        // has no thousands separator. Null and any other type are skipped.
        object Waarde = this[i].Waarde;
        double Getal;
        if (Waarde is double) Getal = (double)Waarde;
        else if (Waarde is int) Getal = (int)Waarde;
        else if (!(Waarde is string) || !double.TryParse((string)Waarde, NumberStyles.Float, CultureInfo.InvariantCulture, out Getal)) continue;
        Motor.ZetWaardeVoorVariabele(this[i].Naam, Getal);
      }
    }

    public string BoomViewerNaam { get { return "Parameters"; } }
    public string BoomViewerInfo
    {
      get
      {
        StringBuilder s = new StringBuilder();
        // The first line holds the count, then one line per parameter in the "Naam = waarde" form
        // of ToString. For example: "2 parameters", "A = 1", "B = x".
        s.Append(Count).Append(" parameters");
        for (int i = 0; i < Count; i++) s.AppendLine().Append(this[i]);
        return s.ToString();
      }
    }
    /// <summary>
    /// A new empty list on each call, so the tree shows no branches below the parameters.
    /// </summary>
    public List<IDhGeBoomViewer> BoomViewerTakken { get { return new List<IDhGeBoomViewer>(); } }
  }
}

namespace FenteNia
{
  using System;
  using System.IO;
  using System.Xml;

  using DhAlfaGeometrie;
  using LorsaLin;
  using DhGeometrie;
  using DhGeometrieBewerkingen;


  /// <summary>
  /// Interval van een instance van een herhaling.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReInterval : DhBasisObject
  {
    /// <summary>
    /// Klassenaam voor wegschrijven naar xml.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReInterval";

    /// <summary>
    /// min van bereik.
    /// </summary>
    private double mMin;

    /// <summary>
    /// max van bereik.
    /// </summary>
    private double mMax;


    /// <summary>
    /// Constructor.
    /// </summary>
    public DhReInterval()
    {
      mMin = 0;
      // Max -1 means that there is no upper limit.
      mMax = -1;
    } // DhReInterval


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Object"> Se te kopieren object. </param>
    public DhReInterval(DhReInterval Object) :
      base(Object)
    {
      mMin = Object.mMin;
      mMax = Object.mMax;
    } // DhReInterval


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Minimum"> Onderwaarde van het interval. </param>
    /// <param name="Maximum"> Bovenwaarde van het interval. </param>
    public DhReInterval(double Minimum, double Maximum)
    {
      mMin = Minimum;
      mMax = Maximum;
    } // DhReInterval


    /// <summary>
    /// Het minimum van het herhalings-interval.
    /// </summary>
    public double Min
    {
      get { return (mMin); }
      set { mMin = value; }
    } // Min


    /// <summary>
    /// Het maximum van het herhalings-interval.
    /// </summary>
    public double Max
    {
      get { return (mMax); }
      set { mMax = value; }
    } // Max


    /// <summary>
    /// Checkt of twee DhReInterval objecten gelijk zijn, identiek of niet.
    /// </summary>
    /// <param name="obj"> Het DhReInterval object waarmee men zichzelf vergelijkt.</param>
    /// <returns> True als ze gelijk zijn. </returns>
    public override bool Equals(IDhBasisObject obj)
    {
      if (obj is DhReInterval)
      {
        DhReInterval Ob = obj as DhReInterval;
        if (Ob.mMin != mMin)
          return (false);
        if (Ob.mMax != mMax)
          return (false);
        return (true);
      } // if

      return (base.Equals(obj));
    } // Equals


    /// <summary>
    /// Maakt een kopie van het DhReInterval object.
    /// </summary>
    /// <returns> Een kopie van het DhReInterval object. </returns>
    public override IDhBasisObject Copy()
    {
      return (new DhReInterval(this));
    } // Copy


    /// <summary>
    /// Schrijven van het opbject naar een binair bestand.
    /// </summary>
    /// <param name="Bestand"> update bestand waarnaar geschreven wordt. </param>
    public override void Write(BinaryWriter Bestand)
    {
      int Versie = 1;

      Bestand.Write(Versie);
      // The order is version, Min, Max, then the base data; Read must read in the same order.
      Bestand.Write(mMin);
      Bestand.Write(mMax);

      base.Write(Bestand);
    } // Write


    /// <summary>
    /// De gegevens van het object lezen uit een binair bestand.
    /// </summary>
    /// <param name="Bestand"> bestand uit het gelezen moet worden. </param>
    /// <exception cref="DhBasis.DhException">
    /// Fout tijdens het lezen of basis data niet correct.
    /// </exception>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();

      if (Versie < 1 || Versie > 1)
        throw new DhException("Illegaal versienummer bij lezen van DhReInterval");

      if (Versie >= 1)
      {
        mMin = Bestand.ReadDouble();
        mMax = Bestand.ReadDouble();
      } // if

      // The base data comes after Min and Max, matching Write.
      base.Read(Bestand);
    } // Read


    /// <summary>
    /// Deze methode dient om de inhoud van een class te schrijven in een xml-bestand.
    /// </summary>
    /// <param name="ParentNode"> De parent node van dit object. </param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Koppel = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Koppel, 1);

      base.XmlWrite(Koppel);

      // Min and Max are attributes on the element, while the base data is written as a child node.
      DhXml.XmlWriteAttribute(Koppel, "Min", mMin);
      DhXml.XmlWriteAttribute(Koppel, "Max", mMax);
    } // XmlWrite


    /// <summary>
    /// Deze methode dient om de inhoud van de class in te lezen uit een xml-node.
    /// </summary>
    /// <param name="Node"> De node waaruit de gegevens gelezen moeten worden. </param>
    /// <exception cref="DhBasis.DhException">
    /// Fout tijdens het lezen of basis data niet correct.
    /// </exception>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Koppel = DhXml.XmlGetElement(Node);
      int Versie = DhXml.XmlReadVersion(Koppel, 1, mKlasseNaam);

      if (Versie >= 1)
      {
        // The base data is read from the first child, then Min and Max from the attributes.
        base.XmlRead(Koppel.ChildNodes[0]);

        mMin = DhXml.XmlReadDouble(Koppel, "Min", mKlasseNaam);
        mMax = DhXml.XmlReadDouble(Koppel, "Max", mKlasseNaam);
      } // if
    } // XmlRead


    /// <summary>
    /// Dump van het object naar de standard output.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReInterval");

      Console.Write("Minimum: ");
      Console.WriteLine(mMin);

      Console.Write("Maximum: ");
      Console.WriteLine(mMax);

      base.Dump();
    } // Dump


    // Interval //
    #region Interval

    /// <summary>
    /// Optellen van het huidige interval met dat van een ander.
    /// </summary>
    /// <param name="Interval"> Wat er op te tellen is. </param>
    public void TelOp(DhReInterval Interval) {
      // Minimums are always added up.
      mMin += Interval.Min; 
      // An unlimited Max (below 0) makes the sum unlimited. For example, [1,3] plus [2,-1] gives
      // [3,-1], and [1,3] plus [2,4] gives [3,7].
      if (Interval.Max < 0)
        mMax = -1;
      // Once this interval's Max is -1, it stays unlimited.
      if (mMax >= 0)
        mMax += Interval.Max;
    } // TelOp

    #endregion
  } // class
}

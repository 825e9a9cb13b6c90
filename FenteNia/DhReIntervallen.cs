namespace FenteNia
{
  using System;
  using System.IO;
  using System.Xml;

  using DhAlfaGeometrie;
  using DhGeometrie;

  using LorsaLin;


  /// <summary>
  /// Een collectie van DhReInterval objecten.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReIntervallen : DhBasisObjectenLijst
  {
    /// <summary>
    /// Lijsten voor wegschrijven naar xml.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReIntervallen";


    /// <summary>
    /// Default constructor.
    /// </summary>
    public DhReIntervallen() { }
    

    /// <summary>
    /// De copy constructor.
    /// </summary>
    /// <param name="Objecten"> De objecten die gekopieerd moeten worden. </param>
    public DhReIntervallen(DhReIntervallen Objecten) :
      base(Objecten) { }


    /// <summary>
    /// De constructor met een aantal referenties door slechts 1 blok te reserveren.
    /// </summary>
    /// <param name="Aantal"> Aantal elementen die men wenst te reserveren. </param>
    public DhReIntervallen(int Aantal) :
      base(Aantal) { }


    // Indexer/Properties //
    #region Indexer/properties

    /// <summary>
    /// Indexer voor het ophalen of assigneren van elementen op een gegeven positie.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Index is kleiner dan nul of Index is groter dan Aantal.
    /// </exception>
    /// <exception cref="DhBasis.DhWrongTypeException">
    /// Een verkeerd type element om te assigneren.
    /// </exception>
    public new DhReInterval this[int Index]
    {
      // Only the cast is added on top of the base indexer; an element of another type throws when
      // read here.
      get { return ((DhReInterval)base[Index]); }
      set { base[Index] = value; }
    } // this[int Index]


    /// <summary>
    /// Indexer voor ophalen van assigneren van elementen. 
    /// Hierbij wordt de unieke identificatie gebruikt om het element te bepalen.
    /// </summary>
    /// <exception cref="DhBasis.DhException">
    /// Er zijn meerdere objecten met hetzelfde id.
    /// </exception>
    /// <exception cref="System.NullReferenceException">
    /// Er staat een null object in de lijst.
    /// </exception>
    /// <exception cref="DhBasis.DhWrongTypeException">
    /// Een verkeerd type element om te assigneren.
    /// </exception>
    public new DhReInterval this[Guid ObjectId]
    {
      get { return ((DhReInterval)base[ObjectId]); }
      set { base[ObjectId] = value; }
    } // this[Guid ObjectId]


    /// <summary>
    /// De laatste referentie in de lijst.
    /// </summary>
    public new DhReInterval Last
    {
      get
      { // get
        return ((DhReInterval)base.Last);
      } // get

      set
      { // set
        base.Last = value;
      } // set
    } // Last

    #endregion


    // Toevoegen/invoegen/verwijderen //
    #region Toevoegen/invoegen/verwijderen

    /// <summary>
    /// Het toekopppelen van een referentie aan het einde van de lijst.
    /// Er worden geen feitelijke kopien gemaakt van de referenties.
    /// </summary>
    /// <param name="Object"> Het toe te kopellen object. </param>
    /// <returns> De index waar het nieuwe element werd toegevoegd. </returns>
    public int Add(DhReInterval Object)
    {
      // Only the reference is stored; no copy of the interval is made.
      return (base.Add(Object));
    } // Add


    /// <summary>
    /// Het toekopppelen van een verzameling referenties aan het einde van de lijst.
    /// Er worden geen feitelijke kopien gemaakt van de referenties.
    /// </summary>
    /// <param name="Objecten"> De toe te kopellen objecten. </param>
    public new void AddRange(DhReIntervallen Objecten)
    {
      base.AddRange(Objecten);
    } // AddRange


    /// <summary>
    /// Het toekopppelen van een verzameling referenties aan het einde van de lijst.
    /// Er worden geen feitelijke kopien gemaakt van de referenties.
    /// </summary>
    /// <param name="Objecten"> De toe te kopellen objecten. </param>
    /// <param name="StartIndex"> De index in de te kopieren overeenkomst. </param>
    /// <param name="Aantal"> Aantal uit de te kopieren overeenkomst. </param>
    public new void AddRange(DhReIntervallen Objecten, int StartIndex, int Aantal)
    {
      base.AddRange(Objecten, StartIndex, Aantal);
    } // AddRange


    /// <summary>
    /// Het invoegen van een referentie in de lijst.
    /// Er worden geen feitelijke kopien gemaakt van de referenties.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Index voor invoeging is onjuist.
    /// </exception>
    /// <param name="Index"> De positie in de lijst. </param>
    /// <param name="Object"> Het in te voegen object. </param>
    public new void Insert(int Index, DhReInterval Object)
    {
      base.Insert(Index, Object);
    } // Insert


    /// <summary>
    /// Het invoegen van een verzmaeling referenties in de lijst.
    /// Er worden geen feitelijke kopien gemaakt van de referenties.
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// Index voor invoeging is onjuist.
    /// </exception>
    /// <param name="Index"> De positie in de lijst. </param>
    /// <param name="Objecten"> De toe te voegen objecten. </param>
    /// <param name="StartIndex"> De index waar mee begonnen wordt. </param>
    /// <param name="Aantal"> Het aantal elementen dat gekopieerd wordt. </param>
    public new void InsertRange(int Index, DhReIntervallen Objecten, int StartIndex, int Aantal)
    {
      base.InsertRange(Index, Objecten, StartIndex, Aantal);
    } // InsertRange
    
    #endregion


    /// <summary>
    /// Copy van het object.
    /// </summary>
    /// <returns> De kopie van het object. </returns>
    public override IDhBasisObject Copy() 
    {
      // Whether the elements are copied as well depends on the base copy constructor.
      return (new DhReIntervallen(this));
    } // Copy


    /// <summary>
    /// Schrijven van het opbject naar een binair bestand.
    /// </summary>
    /// <param name="Bestand"> update bestand waarnaar geschreven wordt. </param>
    public override void Write(BinaryWriter Bestand)
    {
      int Versie = 1;

      Bestand.Write(Versie);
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

      // Only version 1 is accepted; Write always writes 1.
      if (Versie < 1 || Versie > 1)
        throw new DhException("Versienummer bij lezen van DhReIntervallen onjuist");

      if (Versie >= 1)
        base.Read(Bestand);
    } // Read


    /// <summary>
    /// Deze methode dient om de inhoud van een class te schrijven in een xml-bestand.
    /// </summary>
    /// <param name="ParentNode"> De parent node van dit object. </param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Lijst = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Lijst, 1);

      base.XmlWrite(Lijst);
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
      XmlElement Lijst = DhXml.XmlGetElement(Node);
      int Versie = DhXml.XmlReadVersion(Lijst, 1, mKlasseNaam);

      if (Versie >= 1)
        base.XmlRead(Lijst.ChildNodes[0]);
    } // XmlRead


    /// <summary>
    /// Dump van het object naar de standard output.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReIntervallen");

      Console.Write("Intervallen: ");
      base.Dump();
    } // Dump
  }
}

namespace FenteNia
{
  using System;
  using System.IO;
  using System.Xml;

  using LorsaLin;
  using DhDocument;


  /// <summary>
  /// Het recept-document bevat de gegevens van een recept.
  /// </summary>
  public class FenteNiaDocument : DhBasisDocument
  {
    /// <summary>
    /// De naam van de klasse om weg te schrijven.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.FenteNiaDocument";

    /// <summary>
    /// Het prefix-deel voor de bestandsnamen van alle recepten.
    /// </summary>
    private const string mPrefix = "FenteNiaPlugin";

    /// <summary>
    /// Shared by every instance, so only one document at a time can be in Lezen on any thread.
    /// </summary>
    private static object ms_DocumentLezenLock = new object();


    /// <summary>
    /// Constructor.
    /// </summary>
    public FenteNiaDocument()
    {
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Doc"> In het document geïntegreerde recept object. </param>
    public FenteNiaDocument(FenteNiaDocument Doc) :
      base(Doc)
    {
    }


    /// <summary>
    /// Private constructor.
    /// </summary>
    /// <param name="Doc"> In het document geïntegreerd basis document object. </param>
    private FenteNiaDocument(DhBasisDocument Doc)
    {
      // Keeps the identity of the copied base document so the new wrapper stands for the same
      // object.
      ObjectId = Doc.ObjectId;
      ContextReplace(Doc);
    }


    /// <summary>
    /// Maakt een kopie van het recept document waar alle velden ook gekopieerd worden,
    /// maar alle assoctiaties behouden blijven.
    /// Deze methode wordt gebruikt bij het opslaan van veranderingen.
    /// </summary>
    /// <returns> Een kopie van het recept document. </returns>
    public override IDhBasisObject Copy()
    {
      // Copy keeps the associations as they are; ContextCopy below also copies them.
      return (new FenteNiaDocument(this));
    } // Copy


    /// <summary>
    /// Maakt een kopie van het recept document waar alle velden ook gekopieerd worden
    /// en ook alle assoctiaties kopieën zijn.
    /// </summary>
    /// <returns> Een kopie van het recept document. </returns>
    public override IDhBasisObject ContextCopy()
    {
      // Wraps the deep copy made by the base class in a new recipe document with the same
      // ObjectId.
      return (new FenteNiaDocument(base.ContextCopy() as DhBasisDocument));
    } // ContextCopy


    /// <summary>
    /// Schrijven van het opbject naar een binair bestand.
    /// </summary>
    /// <param name="Bestand"> update bestand waarnaar geschreven wordt. </param>
    public override void Write(BinaryWriter Bestand)
    {
      // Binary format version; Read only accepts 1, so raising this means extending Read first.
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
      // The version is read first because Write puts it ahead of the base data.
      int Versie = Bestand.ReadInt32();

      // Any version other than 1 is refused before any base data is read.
      if (Versie < 1 || Versie > 1)
        throw new DhException("Illegaal versienummer bij lezen van FenteNiaDocument");

      if (Versie >= 1)
        base.Read(Bestand);
    } // Read


    /// <summary>
    /// Deze methode dient om de inhoud van een class te schrijven in een xml-bestand.
    /// </summary>
    /// <param name="ParentNode"> De parent node van dit object. </param>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement ReceptNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      // The version is written as part of the element, and XmlRead reads it back with 1 as the
      // expected value.
      DhXml.XmlWriteVersion(ReceptNode, 1);

      base.XmlWrite(ReceptNode);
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
      XmlElement ReceptNode = DhXml.XmlGetElement(Node);
      int Versie = DhXml.XmlReadVersion(ReceptNode, 1, mKlasseNaam);
      if (Versie >= 1)
        base.XmlRead(ReceptNode.ChildNodes[0]);
    } // XmlRead


    /// <summary>
    /// Opslaan van het document in binaire vorm.
    /// </summary>
    /// <returns> Het resultaat van de bewerking. </returns>
    public override DhResultaat Opslaan() {
      DhResultaat Result = null;
      try
      {
        // Creates the target folder first so that writing a new recipe does not fail on a missing
        // directory.
        string Pad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);

        string Directory = Path.GetDirectoryName(Pad);

        if (!DhBestandsSysteem.DirectoryBestaat(Directory))
          DhBestandsSysteem.MaakDirectory(Directory);

        // The extension decides the format: ".xml" in any case goes through the base XML save,
        // anything else is written as binary.
        if (Path.GetExtension(Pad).ToLower() == ".xml")
          Result = base.Opslaan();
        else {
          DhReRecept Recept = Inhoud as DhReRecept;
          // The watcher is paused around the write so the program's own write is not reported as
          // an outside change; if the write throws, HervatWachter is not reached.
          OnderbreekWachter();
          DhBestandsSysteem.SchrijfBinair(Recept, Pad);
          HervatWachter();
          // The document only counts as unchanged after a binary write that did not throw.
          WijzigStatus = eWijzigStatus.DhOnbepaald;
          Result = new DhResultaat();
        } // else
      } // try
      catch (System.Exception Fout)
      {
        // Any exception becomes a failed result carrying the message, so callers only have to
        // check the result.
        Result = new DhResultaat(Fout.Message);
      } // catch

      return(Result);
    } // Opslaan


    // Lezen //
    #region Lezen

    /// <summary>
    /// Read document.
    /// </summary>
    /// <returns> Error message. </returns>
    public override DhResultaat Lezen()
    {
      // Tijdens inlezen moet gezorgt worden dat er geen andere thread goed-focus kan zetten.
      lock (ms_DocumentLezenLock)
      {
        DhResultaat Result = new DhResultaat();
        // Content that document management already holds is used as is; the file is only read when
        // this is null.
        DhBasisObject Recept = DhDocumentBeheer.GeefInhoud(BestandsNaam);

        string Pad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
        string Ext = Path.GetExtension(Pad).ToLower();

        // The empty-path check comes after Ext has already been worked out from the same path.
        if (Pad == "")
        {
          Result.Resultaat = false;
          Result.Melding = "Volledig pad is leeg";
          return(Result);
        } // if

        // With content already present, nothing is read and a successful result is returned.
        if (Recept == null)
        {
          if (!DhBestandsSysteem.BestandBestaat(Pad))
          {
            Result.Resultaat = false;
            Result.Melding = "Bestand " + BestandsNaam + " bestaat niet in de syvenex, buro of project map";
            return(Result);
          } // if

          if (Ext == ".xml") 
            // Laden uit de XML files.
            return(base.Lezen());

          // Recipes stored as a DLL are refused with a message instead of being loaded.
          if (Ext == ".dll")
          { // Old DLL recept
            Result.Resultaat = false;
            Result.Melding = "Recept DLL " + BestandsNaam + " wordt niet meer ondersteund";
            return(Result);
          } // if

          // Every other extension is read as a binary recipe.
          DhReRecept Config = new DhReRecept();
          DhBestandsSysteem.LeesBinair(Config, Pad);
          WijzigStatus = eWijzigStatus.DhOnbepaald;
          Inhoud = Config;
        } // if

        return(Result);
      }
    } // Read

    #endregion


    // XML //
    #region XML

    /// <summary>
    /// Deze methode dient om het opslaan van document-data in een XML bestand te bewerkstelligen.
    /// </summary>
    /// <param name="ParentNode"> Ouder node waar het xml-element aan moet toegevoegd worden. </param>
    public override void XmlOpslaan(XmlNode ParentNode)
    {
      XmlElement Recept = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      // The wrapper element and version here mirror XmlLezen, which expects its base data in the
      // first child.
      DhXml.XmlWriteVersion(Recept, 1);

      base.XmlOpslaan(Recept);
    } // XmlOpslaan


    /// <summary>
    /// Deze methode dient om het lezen van document-data vanuit een XML bestand te bewerkstelligen.
    /// </summary>
    /// <param name="Node"> XML node waaruit ingelezen moet worden. </param>
    public override void XmlLezen(XmlNode Node)
    {
      XmlElement ReceptNode = DhXml.XmlGetElement(Node);

      int Versie = DhXml.XmlReadVersion(ReceptNode, 1, mKlasseNaam);
      if (Versie >= 1)
        base.XmlLezen(ReceptNode.ChildNodes[0]);
    } // XmlLezen

    #endregion


    // IE/XP Export/Import //
    #region IE/XP Export/Import

    // Ontwerp kan geëxporteerd worden naar het bestand met de gekoppelde naam.
    /// <summary>
    /// Schrijven van de specificaties in XML formaat naar de interne bestandsnaam.
    /// </summary>
    public override void Exporteren() {
      // Export writes a text form, not XML, to the path of the document's own file name and
      // creates the folder if needed.
      string Pad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);

      string Directory = Path.GetDirectoryName(Pad);

      if (!DhBestandsSysteem.DirectoryBestaat(Directory))
        DhBestandsSysteem.MaakDirectory(Directory);

      // Assumes the content is a DhReRecept; any other content makes Recept null.
      DhReRecept Recept = Inhoud as DhReRecept;
      Recept.WriteText(Pad);
    } // Exporteren


    /// <summary>
    /// Importeren van een recept op het huidige object.
    /// </summary>
    /// <returns> Resultaat. </returns>
    public override DhResultaat Importeren()
    {
      string Pad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
      if (!DhBestandsSysteem.BestandBestaat(Pad))
      {
        DhResultaat Niet = new DhResultaat();
        Niet.Resultaat = false;
        Niet.Melding = "Bestand " + BestandsNaam + " bestaat niet";
        return(Niet);
      } // if

      DhReRecept Recept = new DhReRecept();

      // The content is only replaced when the text read succeeds, so a failed import leaves the
      // current recipe as it was.
      DhResultaat Result = Recept.ReadText(Pad);
      if (Result.Resultaat)
        Inhoud = Recept;
      return(Result);
    } // Importeren

    #endregion
  }
}

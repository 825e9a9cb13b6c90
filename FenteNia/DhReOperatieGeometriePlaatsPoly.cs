/*
 * Reads a polyline outline with optional holes from recipe variables and places it in geometry
 * held by another variable, either as a placement of a surface-type or line-type definition or as
 * extruded profiles on solid elements. The operation carries seven strings: variable names and
 * expressions that are resolved only in VoerUit. VoerUit resolves the source, an optional cut of
 * it, the points, segment types, code and target, then builds the shape with MaakPoly and hands it
 * per model to PlaatsOfVervangGeometrie, which uses MaakDefinitie to find or create the
 * definition. The other members copy, compare, persist, validate and rename these strings and pass
 * the shared operation state on to DhReOperatie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

using LorsaLin;
using DhGeometrie;
using DhAlfaGeometrie;


namespace FenteNia
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieGeometriePlaatsPoly : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name by XmlWrite and as the context name in XmlRead's error
    /// messages, so changing it makes stored XML unreadable.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieGeometriePlaatsPoly";

    /// <summary>
    /// Name of the variable holding the source geometry; it is required at run time and checked by
    /// Controleer.
    /// </summary>
    private string mGeometrieVan;
    /// <summary>
    /// Expression choosing one cut of the source by position or by name; empty means the whole
    /// source value is used.
    /// </summary>
    private string mSnedeExpressieVan;
    /// <summary>
    /// Name of the target geometry variable; when empty VoerUit uses the selected source itself as
    /// the target, so the source gets replaced.
    /// </summary>
    private string mGeometrieNaar;
    /// <summary>
    /// Expression choosing a cut of the target; if that cut does not exist VoerUit creates a new
    /// one instead of failing.
    /// </summary>
    private string mSnedeExpressieNaar;
    /// <summary>
    /// Name of the variable whose collection holds the DhGePunt points of the outline and its
    /// holes, in order.
    /// </summary>
    private string mPuntenVar;
    /// <summary>
    /// Name of an optional collection of segment type strings; empty means all points are joined by
    /// straight segments.
    /// </summary>
    private string mSegmentTypesVar;
    /// <summary>
    /// Expression that must evaluate to a string code; empty means the placement is split into
    /// loose elements afterwards.
    /// </summary>
    private string mCodeExpressie;


    /// <summary>
    /// All seven strings start empty rather than null, because the text writer, Equals and VoerUit
    /// compare them with "" and call methods on them.
    /// </summary>
    public DhReOperatieGeometriePlaatsPoly()
    {
      mGeometrieVan = "";
      mSnedeExpressieVan = "";
      mGeometrieNaar = "";
      mSnedeExpressieNaar = "";
      mPuntenVar = "";
      mSegmentTypesVar = "";
      mCodeExpressie = "";
    }

    public DhReOperatieGeometriePlaatsPoly(Guid ObjectId)
      : base(ObjectId)
    {
      mGeometrieVan = "";
      mSnedeExpressieVan = "";
      mGeometrieNaar = "";
      mSnedeExpressieNaar = "";
      mPuntenVar = "";
      mSegmentTypesVar = "";
      mCodeExpressie = "";
    }

    /// <summary>
    /// Copy constructor used by Copy; the base constructor copies the shared operation state and
    /// the seven strings are copied here.
    /// </summary>
    public DhReOperatieGeometriePlaatsPoly(DhReOperatieGeometriePlaatsPoly Object) : base(Object) 
    {
      mGeometrieVan = Object.mGeometrieVan;
      mSnedeExpressieVan = Object.mSnedeExpressieVan;
      mGeometrieNaar = Object.mGeometrieNaar;
      mSnedeExpressieNaar = Object.mSnedeExpressieNaar;
      mPuntenVar = Object.mPuntenVar;
      mSegmentTypesVar = Object.mSegmentTypesVar;
      mCodeExpressie = Object.mCodeExpressie;
    }

    /// <summary>
    /// Used only by ContextCopy: takes the ObjectId and the context from an operation built by the
    /// base ContextCopy, with empty strings that the caller's object initializer then fills.
    /// </summary>
    private DhReOperatieGeometriePlaatsPoly(DhReOperatie Operatie)
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mGeometrieVan = "";
      mSnedeExpressieVan = "";
      mGeometrieNaar = "";
      mSnedeExpressieNaar = "";
      mPuntenVar = "";
      mSegmentTypesVar = "";
      mCodeExpressie = "";
    }

    /// <summary>
    /// Leest een DhReOperatieGeometriePlaatsPoly in een recept in text formaat
    /// </summary>
    /// <param name="Lezer"></param>
    /// <param name="VoorCommentaar"></param>
    public DhReOperatieGeometriePlaatsPoly(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
    {
      mGeometrieVan = "";
      mSnedeExpressieVan = "";
      mGeometrieNaar = "";
      mSnedeExpressieNaar = "";
      mPuntenVar = "";
      mSegmentTypesVar = "";
      mCodeExpressie = "";

      // Removes the first 26 characters, which is the length of the "Geometrie plaats poly van "
      // prefix that Write(TextWriter) puts in front of the source name.
      VoorCommentaar[0] = VoorCommentaar[0].Substring(26);
      // The first "; " separates the van/naar part from the Punten, SegmentTypes and Code parts;
      // without it the line is rejected and every field stays empty.
      int LegePosInt = Lezer.ZoekKeyword(VoorCommentaar, "; ");

      if (LegePosInt < 0)
      {
        Lezer.MaakFoutmelding("Illegale geometrie plaats poly operatie");
        return;
      }

      List<string> Commentaar = new List<string>();
      List<string> Operatie = new List<string>();
      // Operatie receives the text before the separator and Commentaar the rest, which is split
      // further below.
      Lezer.SplitsOpKeyword(VoorCommentaar, LegePosInt, "; ", Operatie, Commentaar);

      // " naar " is always written by Write(TextWriter), even with an empty target, so its absence
      // means the line was not produced by this operation.
      int NaarPosInt = Lezer.ZoekKeyword(Operatie, " naar ");
      if (NaarPosInt < 0)
      {
        Lezer.MaakFoutmelding("Illegale geometrie plaats poly operatie");
        return;
      }

      List<string> VanLijst = new List<string>();
      List<string> NaarLijst = new List<string>();
      Lezer.SplitsOpKeyword(Operatie, NaarPosInt, " naar ", VanLijst, NaarLijst);

      string Geometrie;
      string SnedeExpressie;

      // Each side may carry a " snede " clause; LeesGeometrieEnSnede splits it into the variable
      // name and the cut expression, giving an empty expression when there is none.
      Lezer.LeesGeometrieEnSnede(VanLijst, out Geometrie, out SnedeExpressie);
      mGeometrieVan = Geometrie;
      mSnedeExpressieVan = SnedeExpressie;

      Lezer.LeesGeometrieEnSnede(NaarLijst, out Geometrie, out SnedeExpressie);
      mGeometrieNaar = Geometrie;
      mSnedeExpressieNaar = SnedeExpressie;

      List<string> CommentaarLijst = new List<string>();
      // Exactly three parts must remain, in the fixed order Punten, SegmentTypes, Code; on an
      // error the fields read so far keep their values.
      Lezer.SplitsStringLijst(Commentaar, "; ", CommentaarLijst);

      if (CommentaarLijst.Count != 3)
      {
        Lezer.MaakFoutmelding("Illegale geometrie plaats poly operatie");
        return;
      }

      // The prefix "Punten: " is 8 characters long, so Substring(8) keeps only the variable name;
      // the 14 and 6 below are the lengths of their own prefixes.
      if (CommentaarLijst[0].StartsWith("Punten: "))
        mPuntenVar = CommentaarLijst[0].Substring(8);
      else
      {
        Lezer.MaakFoutmelding("Geen punten bij geometrie plaats poly operatie");
        return;
      }

      if (CommentaarLijst[1].StartsWith("SegmentTypes: "))
        mSegmentTypesVar = CommentaarLijst[1].Substring(14);
      else
      {
        Lezer.MaakFoutmelding("Geen segmenttypes bij geometrie plaats poly operatie");
        return;
      }

      if (CommentaarLijst[2].StartsWith("Code: "))
        mCodeExpressie = CommentaarLijst[2].Substring(6);
      else
      {
        Lezer.MaakFoutmelding("Geen Code bij geometrie plaats poly operatie");
        return;
      }
    }


    /// <summary>
    /// The name is fixed and is also passed to DhStackTrace by VoerUit, so the setter always
    /// throws.
    /// </summary>
    public override string Naam
    {
      get
      {
        return "Geometrie plaats poly";
      }
      set
      {
        throw new DhException("Operatie naam kun je niet veranderen");
      }
    }

    public override string HelpTekst
    {
      get
      {
        return "Plaatst lijnvormige of vlakvormige geometrie in andere geometrie.\r\nDe vorm wordt gerepresenteerd door een verzameling punten en segmenttypes (lijn, boog, ellipsboog, gat). Als geen doelgeometrie wordt opgegeven wordt definitie zelf vervangen.\r\nAls een code wordt meegegeven dan wordt een definitie met die code aangemaakt, anders worden de elementen van de definitie geplaatst.";
      }
    }

    public string GeometrieVan
    {
      get { return mGeometrieVan; }
      set { mGeometrieVan = value; }
    }

    public string SnedeExpressieVan
    {
      get { return mSnedeExpressieVan; }
      set { mSnedeExpressieVan = value; }
    }

    public string GeometrieNaar
    {
      get { return mGeometrieNaar; }
      set { mGeometrieNaar = value; }
    }

    public string SnedeExpressieNaar
    {
      get { return mSnedeExpressieNaar; }
      set { mSnedeExpressieNaar = value; }
    }

    public string PuntenVar
    {
      get { return mPuntenVar; }
      set { mPuntenVar = value; }
    }

    public string SegmentTypesVar
    {
      get { return mSegmentTypesVar; }
      set { mSegmentTypesVar = value; }
    }

    public string CodeExpressie
    {
      get { return mCodeExpressie; }
      set { mCodeExpressie = value; }
    }


    /// <summary>
    /// Only when obj is of this type are the seven strings compared; any other type goes straight
    /// to base.Equals, which decides on the shared state.
    /// </summary>
    public override bool Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieGeometriePlaatsPoly) {
        DhReOperatieGeometriePlaatsPoly Object = obj as DhReOperatieGeometriePlaatsPoly;
        if (!Object.mGeometrieVan.Equals(mGeometrieVan))
          return false;
        if (!Object.mSnedeExpressieVan.Equals(mSnedeExpressieVan))
          return false;
        if (!Object.mGeometrieNaar.Equals(mGeometrieNaar))
          return false;
        if (!Object.mSnedeExpressieNaar.Equals(mSnedeExpressieNaar))
          return false;
        if (Object.mPuntenVar != mPuntenVar)
          return false;
        if (Object.mSegmentTypesVar != mSegmentTypesVar)
          return false;
        if (Object.mCodeExpressie != mCodeExpressie)
          return false;
      }
      return base.Equals(obj);
    }

    public override IDhBasisObject Copy()
    {
      return new DhReOperatieGeometriePlaatsPoly(this);
    }

    /// <summary>
    /// Compares the same seven strings as Equals, but a call with any other type is treated as a
    /// programming error and throws instead of returning false.
    /// </summary>
    public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieGeometriePlaatsPoly)
      {
        DhReOperatieGeometriePlaatsPoly Operatie = Obj as DhReOperatieGeometriePlaatsPoly;
        if (!Operatie.mGeometrieVan.Equals(mGeometrieVan))
          return false;
        if (!Operatie.mSnedeExpressieVan.Equals(mSnedeExpressieVan))
          return false;
        if (!Operatie.mGeometrieNaar.Equals(mGeometrieNaar))
          return false;
        if (!Operatie.mSnedeExpressieNaar.Equals(mSnedeExpressieNaar))
          return false;
        if (Operatie.mPuntenVar != mPuntenVar)
          return false;
        if (Operatie.mSegmentTypesVar != mSegmentTypesVar)
          return false;
        if (Operatie.mCodeExpressie != mCodeExpressie)
          return false;
        return base.ContextEquals(Obj);
      }
      else
        throw new DhException("Illegale aanroep van DhReOperatieGeometriePlaatsPoly.ContextEquals");
    }

    public override LorsaLin.IDhBasisObject ContextCopy()
    {
      // The private constructor takes the base's context copy, and the object initializer runs
      // after it, so the strings set here are not overwritten by its empty defaults.
      return new DhReOperatieGeometriePlaatsPoly(base.ContextCopy() as DhReOperatie)
      {
        mGeometrieVan = mGeometrieVan,
        mSnedeExpressieVan = mSnedeExpressieVan,
        mGeometrieNaar = mGeometrieNaar,
        mSnedeExpressieNaar = mSnedeExpressieNaar,
        mPuntenVar = mPuntenVar,
        mSegmentTypesVar = mSegmentTypesVar,
        mCodeExpressie = mCodeExpressie
      };
    }

    /// <summary>
    /// Takes over all seven strings before the base context, and throws for another type, just like
    /// ContextEquals.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieGeometriePlaatsPoly)
      {
        DhReOperatieGeometriePlaatsPoly GeometriePlaatsPolyOperatie = Obj as DhReOperatieGeometriePlaatsPoly;
        mGeometrieVan = GeometriePlaatsPolyOperatie.mGeometrieVan;
        mSnedeExpressieVan = GeometriePlaatsPolyOperatie.mSnedeExpressieVan;
        mGeometrieNaar = GeometriePlaatsPolyOperatie.mGeometrieNaar;
        mSnedeExpressieNaar = GeometriePlaatsPolyOperatie.mSnedeExpressieNaar;
        mPuntenVar = GeometriePlaatsPolyOperatie.mPuntenVar;
        mSegmentTypesVar = GeometriePlaatsPolyOperatie.mSegmentTypesVar;
        mCodeExpressie = GeometriePlaatsPolyOperatie.mCodeExpressie;
        base.ContextReplace(Obj);
      }
      else
        throw new DhException("Illegale aanroep van DhReOperatieGeometriePlaatsPoly.ContextReplace");
    }

    #region Read / Write
    /// <summary>
    /// Read expects exactly this order: version number, the seven strings, then the base data;
    /// adding a field means raising the version and reading it in the same place.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int VersieNummer = 1;
      Bestand.Write(VersieNummer);
      Bestand.Write(mGeometrieVan);
      Bestand.Write(mSnedeExpressieVan);
      Bestand.Write(mGeometrieNaar);
      Bestand.Write(mSnedeExpressieNaar);
      Bestand.Write(mPuntenVar);
      Bestand.Write(mSegmentTypesVar);
      Bestand.Write(mCodeExpressie);

      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int VersieNummer = Bestand.ReadInt32();
      // Only version 1 is accepted, so the check below is always true once this line is passed.
      if (VersieNummer < 1 || VersieNummer > 1)
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeometriePlaatsPoly");

      if (VersieNummer >= 1) {
        mGeometrieVan = Bestand.ReadString();
        mSnedeExpressieVan = Bestand.ReadString();
        mGeometrieNaar = Bestand.ReadString();
        mSnedeExpressieNaar = Bestand.ReadString();
        mPuntenVar = Bestand.ReadString();
        mSegmentTypesVar = Bestand.ReadString();
        mCodeExpressie = Bestand.ReadString();

        base.Read(Bestand);
      }
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      // The base operation is written as the first child of this element and the seven strings as
      // attributes, which XmlRead relies on when it reads ChildNodes[0] as the base.
      XmlElement ReOperatieGeometriePlaatsPolyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(ReOperatieGeometriePlaatsPolyNode, 1);

      base.XmlWrite(ReOperatieGeometriePlaatsPolyNode);

      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "GeometrieVan", mGeometrieVan);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "SnedeExpressieVan", mSnedeExpressieVan);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "GeometrieNaar", mGeometrieNaar);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "SnedeExpressieNaar", mSnedeExpressieNaar);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "PuntenVar", mPuntenVar);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "SegmentTypesVar", mSegmentTypesVar);
      DhXml.XmlWriteAttribute(ReOperatieGeometriePlaatsPolyNode, "CodeExpressie", mCodeExpressie);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement ReOperatieGeometriePlaatsPolyNode = DhXml.XmlGetElement(Node);

      // The base data and the attributes are read only for version 1 and higher; for lower
      // versions the fields keep the values they had.
      int Versie = DhXml.XmlReadVersion(ReOperatieGeometriePlaatsPolyNode, 2, mKlasseNaam);
      if (Versie >= 1) {
        //Lees de ancestor klasse
        base.XmlRead(ReOperatieGeometriePlaatsPolyNode.ChildNodes[0]);

        mGeometrieVan = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "GeometrieVan", mKlasseNaam);
        mSnedeExpressieVan = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "SnedeExpressieVan", mKlasseNaam);
        mGeometrieNaar = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "GeometrieNaar", mKlasseNaam);
        mSnedeExpressieNaar = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "SnedeExpressieNaar", mKlasseNaam);
        mPuntenVar = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "PuntenVar", mKlasseNaam);
        mSegmentTypesVar = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "SegmentTypesVar", mKlasseNaam);
        mCodeExpressie = DhXml.XmlReadString(ReOperatieGeometriePlaatsPolyNode, "CodeExpressie", mKlasseNaam);
      }
    } 
    #endregion

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieGeometriePlaatsPoly");
      Console.Write("Geometrie van: ");
      Console.WriteLine(mGeometrieVan);
      Console.Write("Snede Expressie van: ");
      Console.WriteLine(mSnedeExpressieVan);
      Console.Write("Geometrie naar: ");
      Console.WriteLine(mGeometrieNaar);
      Console.Write("Snede Expressie naar: ");
      Console.WriteLine(mSnedeExpressieNaar);
      Console.Write("Punten variabele: ");
      Console.WriteLine(mPuntenVar);
      Console.Write("Segmenttypes variabele: ");
      Console.WriteLine(mSegmentTypesVar);
      Console.Write("Code Expressie: ");
      Console.WriteLine(mCodeExpressie);

      base.Dump();
    }

    /// <summary>
    /// Produces the single line that the text reader constructor parses: prefix, source, optional "
    /// snede ", " naar " with target, optional " snede ", then the three "; "-separated parts.
    /// </summary>
    public override void Write(TextWriter Schrijver, int Nivo)
    {
      WriteBegin(Schrijver);

      Schrijver.WriteTabs(Nivo);

      Schrijver.Write("Geometrie plaats poly van ");
      Schrijver.Write(mGeometrieVan);
      if (mSnedeExpressieVan != "")
        Schrijver.Write(" snede " + mSnedeExpressieVan);
      // " naar " is written even when the target is empty, which keeps the reader's " naar " split
      // working for operations that replace their own source.
      Schrijver.Write(" naar " + mGeometrieNaar);
      if (mSnedeExpressieNaar != "")
        Schrijver.Write(" snede " + mSnedeExpressieNaar);
      Schrijver.Write("; Punten: " + mPuntenVar);
      Schrijver.Write("; SegmentTypes: " + mSegmentTypesVar);
      Schrijver.Write("; Code: " + mCodeExpressie);

      WriteEnd(Schrijver);
    }

    /// <summary>
    /// Geeft het object informatief als string
    /// </summary>
    /// <returns>Naam</returns>
    public override string ToString()
    {
      // Used as the result message in ZoekenVervangen, so every match shows the source and, when
      // set, the target.
      string retval = "Geometrie plaats poly van " + mGeometrieVan;
      if (mGeometrieNaar != "")
          retval = retval + " naar " + mGeometrieNaar;
      return retval;
    }

    /// <summary>
    /// Controleer operatie op haalbaarheid binnen de verstrekte runtime data.
    /// Bij succes is het resultaat true en wordt de operatie daadwerkelijke
    /// uitgevoerd.
    /// </summary>
    /// <param name="RuntimeData">Contextrecord met runtime initialisaties.
    /// </param>
    /// <returns>Retourneert of de operatie succesvol is uitgevoerd</returns>
    public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
    {
      // Every exit of VoerUit below first fills RuntimeData.Resultaat and then pops this entry, so
      // a new return path must call DhStackTrace.Pop too.
      DhStackTrace.Push(DhStackTrace.LogFilter.Geometrie, Naam, GeometrieVan);

      // Checks that the source variable exists before GeefWaarde is called, and then that its
      // value is geometry; each failure fills its own message.
      if (RuntimeData.Variabelen[mGeometrieVan] == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele bestaat niet bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      object OrigineleGeometrie = RuntimeData.Variabelen.GeefWaarde(mGeometrieVan);
      if (!DhReVariabele.IsGeometrieWaarde(OrigineleGeometrie)) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }

      // One evaluator is reused for the source cut, the code and the target cut; each use sets
      // Expressie and Variabelen again before VoerUit.
      DhReEval Eval = new DhReEval();
      if (mSnedeExpressieVan != "") {
        Eval.Expressie = mSnedeExpressieVan;
        Eval.Variabelen = RuntimeData.Variabelen;
        if (!Eval.VoerUit()) {
          RuntimeData.Resultaat = Eval.Resultaat;
          RuntimeData.Resultaat.Melding += " bij snede expressie in Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        if (!DhReVerzameling.IsVerzameling(OrigineleGeometrie)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        DhReVerzameling Verzameling = new DhReVerzameling(OrigineleGeometrie);
        object Element = null;

        bool OkInt;
        // An outcome that converts to an integer selects the cut by position and a string selects
        // it by reference; for example an outcome 2 uses Verzameling[2], and "abc" uses
        // Verzameling["abc"].
        int ElementPos = LorsaLin.DhWaarde.ObjectToInt(Eval.Uitkomst, out OkInt);
        if (OkInt)
          Element = Verzameling[ElementPos];
        else if (Eval.Uitkomst is string) {
          string ElementRef = (string)Eval.Uitkomst;
          Element = Verzameling[ElementRef];
        }
        else {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Snede krijgt een niet-compatibele waarde";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        // A missing source cut is an error, unlike a missing target cut below, which becomes a new
        // cut.
        if (Element == null) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieVan + " snede bestaat niet bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        // From here on the selected cut takes the place of the whole source value.
        OrigineleGeometrie = Element;
      }
      // The points variable is required; a value that is not a collection is rejected here, and
      // elements that are not points are rejected later by MaakPoly.
      if (RuntimeData.Variabelen[mPuntenVar] == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mPuntenVar + " variabele bestaat niet bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      object Verzameling1 = RuntimeData.Variabelen.GeefWaarde(mPuntenVar);
      if (!DhReVerzameling.IsVerzameling(Verzameling1)) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mPuntenVar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      DhReVerzameling PuntenLijst = new DhReVerzameling(Verzameling1);
      DhReVerzameling SegmentTypesLijst = null;

      // Segment types are optional; SegmentTypesLijst stays null without them, and MaakPoly then
      // joins all points with straight segments.
      if (mSegmentTypesVar != "") {
        if (RuntimeData.Variabelen[mSegmentTypesVar] == null) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mSegmentTypesVar + " variabele bestaat niet bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        object SegmentTypes = RuntimeData.Variabelen.GeefWaarde(mSegmentTypesVar);
        if (!DhReVerzameling.IsVerzameling(SegmentTypes)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mSegmentTypesVar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        SegmentTypesLijst = new DhReVerzameling(SegmentTypes);
      }
      string Code = "";
      // The code must evaluate to a string; when mCodeExpressie is empty Code stays "" and
      // PlaatsOfVervangGeometrie later splits the placement into separate elements.
      if (mCodeExpressie != "") {
        Eval.Expressie = mCodeExpressie;
        Eval.Variabelen = RuntimeData.Variabelen;
        if (!Eval.VoerUit()) {
          RuntimeData.Resultaat = Eval.Resultaat;
          RuntimeData.Resultaat.Melding += " bij code expressie in Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        if (!(Eval.Uitkomst is string)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mCodeExpressie + "  van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        Code = (string)Eval.Uitkomst;
      }
      // Without a target variable the target is the source as selected above, including its cut,
      // which leads to the replace path in PlaatsOfVervangGeometrie.
      object DoelContainerObject = OrigineleGeometrie;

      if (mGeometrieNaar != "") {
        if (RuntimeData.Variabelen[mGeometrieNaar] == null) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele bestaat niet bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        DoelContainerObject = RuntimeData.Variabelen.GeefWaarde(mGeometrieNaar);
        if (!DhReVariabele.IsGeometrieWaarde(DoelContainerObject)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
      }
      // A single element cannot receive placements; only models, cuts or whole geometry containers
      // can be targets.
      if (DoelContainerObject is DhGeElement) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      // Records that the target cut expression named a cut that does not yet exist, so the
      // elements branch creates a fresh cut instead of looking one up.
      bool NieuweSnede = false;

      if (mSnedeExpressieNaar != "") {
        Eval.Expressie = mSnedeExpressieNaar;
        Eval.Variabelen = RuntimeData.Variabelen;
        if (!Eval.VoerUit()) {
          RuntimeData.Resultaat = Eval.Resultaat;
          RuntimeData.Resultaat.Melding += " bij snede expressie in Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        if (!DhReVerzameling.IsVerzameling(DoelContainerObject)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        DhReVerzameling Verzameling = new DhReVerzameling(DoelContainerObject);
        object Element = null;

        bool OkInt;
        int ElementPos = LorsaLin.DhWaarde.ObjectToInt(Eval.Uitkomst, out OkInt);
        if (OkInt)
          Element = Verzameling[ElementPos];
        else if (Eval.Uitkomst is string) {
          string ElementRef = (string)Eval.Uitkomst;
          Element = Verzameling[ElementRef];
        }
        else {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Snede krijgt een niet-compatibele waarde";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        // A missing target cut is not an error: DoelContainerObject stays the container and
        // NieuweSnede marks that a new cut has to be made.
        if (Element == null)
          NieuweSnede = true;
        else
          DoelContainerObject = Element;
      }
      // Checked again after the source cut was selected, because a cut expression can yield a
      // single element.
      if (OrigineleGeometrie is DhGeElement) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaats poly operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      // Lees de punten en segmenttypes in
      DhGePolylijn Polylijn = new DhGePolylijn();
      // MaakPoly fills Polylijn with the outer outline and Gaten with one closed polygon per "gat"
      // segment type; both are shared by every model placed below.
      DhGePolygonen Gaten = new DhGePolygonen();
      RuntimeData.Resultaat = MaakPoly(PuntenLijst, SegmentTypesLijst, Polylijn, Gaten);
      if (!RuntimeData.Resultaat.Resultaat) {
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }
      // The source is one model or one cut: a single target model is chosen for it and a single
      // placement is done.
      if (OrigineleGeometrie is DhGeometrie.DhGeElementen) {
        DhGeElementen OrigineleElementen = OrigineleGeometrie as DhGeElementen;
        DhGeGeometrie ContainerVanBron = OrigineleElementen.NaarContainer();
        DhGeElementen DoelElementen = null;

        if (DoelContainerObject is DhGeElementen)
          DoelElementen = DoelContainerObject as DhGeElementen;
        else {
          DhGeGeometrie DoelContainer = DoelContainerObject as DhGeGeometrie;
          // A 3D model source goes to the same slot in the target container: Model3D if the source
          // is its container's Model3D, otherwise Model2D5.
          if (OrigineleElementen is DhGe3DModel) {
            if (ContainerVanBron.Model3D == OrigineleElementen)
              DoelElementen = DoelContainer.Model3D;
            else
              DoelElementen = DoelContainer.Model2D5;
          }
          else {
            DhGe2DModel OrigineleSnede = OrigineleElementen as DhGe2DModel;

            // An existing target cut is looked up by the source cut's cut type, unless a new cut
            // was requested, in which case DoelElementen stays null.
            if (!NieuweSnede) {
              SnedeType OrigineleSnedeType = DhGe2DModel.BasisVlakNaarSnede(OrigineleSnede.SnedeVlak);
              DoelElementen = DoelContainer.Snedes[OrigineleSnedeType];
            }
            // The new cut copies the source cut's settings, but its elements are cleared and its
            // CadCode is emptied before it is added to the target container.
            if (DoelElementen == null) {
              DoelElementen = new DhGe2DModel(OrigineleSnede);
              DoelElementen.Clear();
              DoelElementen.ZetInfo("CadCode", "");
              DoelContainer.Snedes.Add(DoelElementen as DhGe2DModel);
            }
          }
        }
        // The source container's definitions are merged into the target first, so that a
        // definition named by the code can be found in the target container.
        DoelElementen.NaarContainer().MergeDefinities(ContainerVanBron);

        // This result is passed on as it is; whether it succeeded is not checked before the final
        // Pop and return true.
        RuntimeData.Resultaat = PlaatsOfVervangGeometrie(OrigineleElementen, Polylijn, Gaten, Code, DoelElementen);
      }
      else if (OrigineleGeometrie is DhGeometrie.DhGeGeometrie) {
        // The source is a whole container: the shape is placed once per model and once per cut,
        // each into the matching model or cut of the target.
        DhGeGeometrie OrigineleGeometrieContainer = OrigineleGeometrie as DhGeGeometrie;
        DhGeGeometrie DoelGeometrieContainer = DoelContainerObject as DhGeGeometrie;
        if (DoelGeometrieContainer == null) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaats poly operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }

        // The copy holds only the models' and cuts' settings, without elements; it carries the
        // CadCode per model, which is read back below for each placement.
        DhGeGeometrie BronGeometrieContainerKopie = new DhGeGeometrie();
        BronGeometrieContainerKopie.Model2D5 = OrigineleGeometrieContainer.Model2D5.CopyElementloos() as DhGe3DModel;
        BronGeometrieContainerKopie.Model3D = OrigineleGeometrieContainer.Model3D.CopyElementloos() as DhGe3DModel;
        for (int i = 0; i < OrigineleGeometrieContainer.Snedes.Count; i++) {
          BronGeometrieContainerKopie.Snedes.Add(OrigineleGeometrieContainer.Snedes[i].CopyElementloos() as DhGe2DModel);
        }

        if (Code != "") {
          // Codes longer than 7 characters are set on every model. At most one model or cut of
          // the source may hold elements; empty ones are not counted. Shorter codes go through
          // ZetProjectieVormTypeCodes.
          if (Code.Length > 7) {
            //Onderstaande telling controleert dat hooguit 1 model de code krijgt
            int CodeLengte = 0;
            // CodeLengte counts the source models and cuts that hold elements, while the code is
            // set on every one of them; for example elements in Model2D5 and one cut give 2 and
            // the operation fails.
            if (OrigineleGeometrieContainer.Model2D5.Count > 0)
              CodeLengte++;
            BronGeometrieContainerKopie.Model2D5.ZetInfo("CadCode", Code);
            if (OrigineleGeometrieContainer.Model3D.Count > 0)
              CodeLengte++;
            BronGeometrieContainerKopie.Model3D.ZetInfo("CadCode", Code);
            for (int i = 0; i < BronGeometrieContainerKopie.Snedes.Count; i++) {
              BronGeometrieContainerKopie.Snedes[i].ZetInfo("CadCode", Code);
              if (OrigineleGeometrieContainer.Snedes[i].Count > 0)
                CodeLengte++;
            }
            if (CodeLengte > 1) {
              RuntimeData.Resultaat = new DhResultaat("Kees kan niet tellen, hij had ons hooguit 1 modelletje beloofd, maar het zijn er " + CodeLengte, this);
              DhStackTrace.Pop(RuntimeData.Resultaat, null);
              return false;
            }
          }
          else
            BronGeometrieContainerKopie.ZetProjectieVormTypeCodes(Code);
        }
        // Definitions are merged before any placement so that MaakDefinitie can find the source's
        // definitions in the target container.
        DoelGeometrieContainer.MergeDefinities(OrigineleGeometrieContainer);

        // Each placement gets the CadCode from the element-less copy, so the code set above
        // reaches PlaatsOfVervangGeometrie per model.
        string Info = BronGeometrieContainerKopie.Model2D5.GeefInfo("CadCode");

        RuntimeData.Resultaat = PlaatsOfVervangGeometrie(OrigineleGeometrieContainer.Model2D5, Polylijn, Gaten, Info, DoelGeometrieContainer.Model2D5);
        if (!RuntimeData.Resultaat.Resultaat) {
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
        Info = BronGeometrieContainerKopie.Model3D.GeefInfo("CadCode");
        RuntimeData.Resultaat = PlaatsOfVervangGeometrie(OrigineleGeometrieContainer.Model3D, Polylijn, Gaten, Info, DoelGeometrieContainer.Model3D);
        if (!RuntimeData.Resultaat.Resultaat) {
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
          
        // Cuts are matched by cut type; the index i is also valid for the copy because it received
        // one element-less cut per source cut, in the same order.
        for (int i = 0; i < OrigineleGeometrieContainer.Snedes.Count; i++) {
          DhGe2DModel BronSnede = OrigineleGeometrieContainer.Snedes[i];
          SnedeType SnedeType = DhGe2DModel.BasisVlakNaarSnede(BronSnede.SnedeVlak);
          DhGe2DModel DoelSnede = DoelGeometrieContainer.Snedes[SnedeType];
          // A missing target cut is created empty: as a shape-bound definition with the same code
          // and placement settings when the source cut is a model definition, otherwise as a plain
          // 2D model with an empty CadCode.
          if (DoelSnede == null) {
            if (BronSnede is IDhGeModelDefinitie) {
              IDhGeModelDefinitie Definitie = BronSnede as IDhGeModelDefinitie;
              DoelSnede = new DhGe2DVormvasteDefinitie(BronSnede.Info, BronSnede.SnedeVlak, Definitie.Code, Definitie.PlaatsLaag, Definitie.PlaatsAfbeeldInfo);
            }
            else {
              DoelSnede = new DhGe2DModel(BronSnede.Info, BronSnede.SnedeVlak);
              DoelSnede.ZetInfo("CadCode", "");
            }
            DoelGeometrieContainer.Snedes.Add(DoelSnede);
          }
          Info = BronGeometrieContainerKopie.Snedes[i].GeefInfo("CadCode");
          RuntimeData.Resultaat = PlaatsOfVervangGeometrie(BronSnede, Polylijn, Gaten, Info, DoelSnede);
          if (!RuntimeData.Resultaat.Resultaat) {
            DhStackTrace.Pop(RuntimeData.Resultaat, null);
            return false;
          }
        }
      }
      else if (OrigineleGeometrie is DhAlfaGeometrieContainer) {
        // Voor nu eruit gekeild
        throw new DhException("Operatie niet beschikbaar voor Alfa geometrie");
      }
      // Reached after a successful placement, and also when the source is neither elements nor a
      // container; RuntimeData.Resultaat then holds whatever it had been set to last.
      DhStackTrace.Pop(RuntimeData.Resultaat, null);
      return true;
    }

    /// <summary>
    /// Controleer of operatie haalbaar is onder de aangegeven condities.
    /// </summary>
    /// <param name="Resultaten">Resultaten voor gevonden fouten</param>
    /// <param name="Variabelen">Bekende variabelen met types waaronder
    /// mag worden gevalideerd.</param>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      // Collects all problems found in Resultaten instead of stopping at the first; the source and
      // points variables are always checked, the other fields only when they are not empty.
      if (!Variabelen.Controleer(mGeometrieVan)) {
        DhResultaat Resultaat = new DhResultaat(
          "Variabele " + mGeometrieVan + 
          " van Geometrie plaats poly operatie bestaat niet", this);
        Resultaten.Add(Resultaat);
      }

      DhReEval Eval = new DhReEval();
      if (mSnedeExpressieVan != "") {
        Eval.Expressie = mSnedeExpressieVan;
        Eval.Variabelen = Variabelen;
        if (!Eval.Controleer()) {
          DhResultaat Resultaat = Eval.Resultaat;
          Resultaat.Melding +=
            " in snede-expressie-van van Geometrie plaats poly operatie";
          Resultaat.Object = this;
          Resultaten.Add(Resultaat);
        }
      }
      // The target is optional, so only a non-empty name is checked for existence.
      if (mGeometrieNaar != "" && !Variabelen.Controleer(mGeometrieNaar)) {
        DhResultaat Resultaat = new DhResultaat(
          "Variabele " + mGeometrieNaar + 
          " van Geometrie plaats poly operatie bestaat niet", this);
        Resultaten.Add(Resultaat);
      }
      if (mSnedeExpressieNaar != "") {
        Eval.Expressie = mSnedeExpressieNaar;
        Eval.Variabelen = Variabelen;
        if (!Eval.Controleer()) {
          DhResultaat Resultaat = Eval.Resultaat;
          Resultaat.Melding +=
            " in snede-naar-expressie van Geometrie plaats poly operatie";
          Resultaat.Object = this;
          Resultaten.Add(Resultaat);
        }
      }
      // Unlike the segment types, the points variable is checked even when its name is empty,
      // which then reports a missing variable.
      if (!Variabelen.Controleer(mPuntenVar)) {
        DhResultaat Resultaat = new DhResultaat(
          "Variabele " + mPuntenVar + 
          " van Geometrie plaats poly operatie bestaat niet", this);
        Resultaten.Add(Resultaat);
      }

      if (mSegmentTypesVar != "" && !Variabelen.Controleer(mSegmentTypesVar)) {
        DhResultaat Resultaat = new DhResultaat(
          "Variabele " + mSegmentTypesVar +
          " van Geometrie plaats poly operatie bestaat niet", this);
        Resultaten.Add(Resultaat);
      }
      if (mCodeExpressie != "") {
        Eval.Expressie = mCodeExpressie;
        Eval.Variabelen = Variabelen;
        if (!Eval.Controleer()) {
          DhResultaat Resultaat = Eval.Resultaat;
          Resultaat.Melding +=
            " in code van Geometrie plaats poly operatie";
          Resultaat.Object = this;
          Resultaten.Add(Resultaat);
        }
      }
    }

    /// <summary>
    /// Zoek en/of vervang een bepaald zoekobject
    /// </summary>
    /// <param name="ZoekenVervangenInfo">
    /// Bevat aktie, zoek-object en info bij vervanging.
    /// </param>
    /// <param name="Resultaten">Zoek resultaten of vervang foutmeldingen
    /// </param>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      // Searching stops at the first field that matches, so an operation is reported once even
      // when several fields use the searched variable.
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele) {
        string Zoekobject = (string)ZoekenVervangenInfo.ZoekObject;
        DhReEval Eval = new DhReEval();
        // The plain name fields are compared with DhBasisVariabelen.Compare, while the expressions
        // are searched through DhReEval, which finds the variable anywhere inside them.
        bool GevondenObject = DhBasisVariabelen.Compare(Zoekobject, mGeometrieVan) == 0;
        if (!GevondenObject)
          GevondenObject = DhBasisVariabelen.Compare(Zoekobject, mGeometrieNaar) == 0;
        if (!GevondenObject) 
          GevondenObject = DhBasisVariabelen.Compare(Zoekobject, mPuntenVar) == 0;
        if (!GevondenObject)
          GevondenObject = DhBasisVariabelen.Compare(Zoekobject, mSegmentTypesVar) == 0;
        if (!GevondenObject) {
          Eval.Expressie = mSnedeExpressieVan;
          GevondenObject = Eval.ZoekVariabele(Zoekobject);
        }
        if (!GevondenObject) {
          Eval.Expressie = mSnedeExpressieNaar;
          GevondenObject = Eval.ZoekVariabele(Zoekobject);
        }
        if (!GevondenObject) {
          Eval.Expressie = mCodeExpressie;
          GevondenObject = Eval.ZoekVariabele(Zoekobject);
        }

        // The result's message is ToString, so it shows the source and, when set, the target after
        // any search.
        if (GevondenObject) {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }
      //Aktie is Vervang, zoek- en vervangobject zijn allebei van type string
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele) {
        string Zoekobject = (string)ZoekenVervangenInfo.ZoekObject;
        string Vervangobject = (string)ZoekenVervangenInfo.VervangObject;
        bool Gevonden = false;

        // Replacing does not stop at a match: every field that uses the variable is changed, and
        // one result is added if any field changed.
        if (DhBasisVariabelen.Compare(Zoekobject, mGeometrieVan) == 0) {
          mGeometrieVan = Vervangobject;
          Gevonden = true;
        }
        if (DhBasisVariabelen.Compare(Zoekobject, mGeometrieNaar) == 0) {
          mGeometrieNaar = Vervangobject;
          Gevonden = true;
        }
        if (DhBasisVariabelen.Compare(Zoekobject, mPuntenVar) == 0) {
          mPuntenVar = Vervangobject;
          Gevonden = true;
        }
        if (DhBasisVariabelen.Compare(Zoekobject, mSegmentTypesVar) == 0) {
          mSegmentTypesVar = Vervangobject;
          Gevonden = true;
        }
        // Each expression is rewritten only when VervangVariabele reports a change, and the new
        // text is then taken from Eval.Expressie.
        DhReEval Eval = new DhReEval();
        Eval.Expressie = mSnedeExpressieVan;
        if (Eval.VervangVariabele(Zoekobject, Vervangobject)) {
          mSnedeExpressieVan = Eval.Expressie;
          Gevonden = true;
        }
        Eval.Expressie = mSnedeExpressieNaar;
        if (Eval.VervangVariabele(Zoekobject, Vervangobject)) {
          mSnedeExpressieNaar = Eval.Expressie;
          Gevonden = true;
        }
        Eval.Expressie = mCodeExpressie;
        if (Eval.VervangVariabele(Zoekobject, Vervangobject)) {
          mCodeExpressie = Eval.Expressie;
          Gevonden = true;
        }

        if (Gevonden) {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }
      // Called for both the search and the replace action, so the base operation's own data is
      // searched and replaced as well.
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }

    #region PlaatsPoly

    /// <summary>
    /// Builds the outer outline in Polylijn and adds each hole to Gaten; returns a failed result
    /// with a message when the points or types are invalid, otherwise an empty DhResultaat.
    /// </summary>
    private DhResultaat MaakPoly(DhReVerzameling PuntenLijst, DhReVerzameling SegmentTypesLijst, DhGePolylijn Polylijn, DhGePolygonen Gaten)
    {
      DhGePunten PuntLijst = new DhGePunten(PuntenLijst.Count);
      // Both input collections are indexed from 1 to Count, while PuntLijst and the indexes Begin
      // and Einde below count from 0.
      for (int i = 1; i <= PuntenLijst.Count; i++) {
        DhGePunt Punt = PuntenLijst[i] as DhGePunt;
        if (Punt == null)
          return new DhResultaat("Illegaal punt op plaats " + i + " in Geometrie plaats poly operatie", this);
        PuntLijst.Add(Punt);
      }

      // Without segment types every point becomes a vertex of one polyline and no holes are made.
      if (SegmentTypesLijst == null || SegmentTypesLijst.Count == 0) {
        Polylijn.Add(PuntLijst);
        return new DhResultaat();
      }

      // PolyOpDatMoment is the shape being filled: first the outer Polylijn, and after each "gat"
      // a new hole polygon.
      DhGePolylijn PolyOpDatMoment = Polylijn;
      int Begin = 0;
      int Einde = 0;
      List<int> Types = new List<int>();

      for (int i = 1; i <= SegmentTypesLijst.Count; i++) {
        string Type = "";
        if (SegmentTypesLijst[i] is string)
          Type = (string)SegmentTypesLijst[i];
        else
          return new DhResultaat("SegmentType op plaats " + i + " is geen tekst in Geometrie plaats poly operatie", this);

        // Types stores, for each segment, the offset of its first point from Begin; Einde is the
        // index of the last point used so far, and each segment type moves it on by the number of
        // points it needs after its start point.
        Types.Add(Einde - Begin);
        // Type names are compared exactly, so "Lijn" or "boog " is rejected as an illegal segment
        // type.
        if (Type == "lijn") {
          ++Einde;
        }
        else if (Type == "boog") {
          Einde += 2;
        }
        else if (Type == "ellipsboog") {
          Einde += 3;
        }
        else if (Type == "gat") {
          // "gat" ends the current shape at point Einde, with a final offset for its end point,
          // and starts the next hole at Einde + 1.
          PolyOpDatMoment.ZetPuntenEnTypes(PuntLijst, Begin, Einde, Types);
          if (PolyOpDatMoment is DhGePolygoon)
            PolyOpDatMoment.Sluit();
          
          Types = new List<int>();
          // For example seven points with types lijn, lijn, lijn, gat, lijn, lijn: the outline
          // uses points 0 to 3 with offsets 0,1,2,3, and the hole starts at Begin = Einde = 4 and
          // ends at point 6.
          Begin = Einde + 1;
          Einde = Begin;
          PolyOpDatMoment = new DhGePolygoon();
          Gaten.Add(PolyOpDatMoment as DhGePolygoon);
        }
        else
          return new DhResultaat("Illegaal segmenttype " + SegmentTypesLijst[i] + " in Geometrie plaats poly operatie", this);
      }
      // All points must be used: the last shape has to end on the last point, index Count - 1; for
      // five points with lijn, boog, lijn, Einde moves 0, 1, 3, 4 and equals 5 - 1.
      if (Einde != PuntLijst.Count - 1)
        return new DhResultaat("Illegale polydefinitie in Geometrie plaats poly operatie", this);

      // The last offset is the end point; for the five-point example Types becomes 0,1,3,4 over
      // points 0 to 4.
      Types.Add(Einde - Begin);
      PolyOpDatMoment.ZetPuntenEnTypes(PuntLijst, Begin, Einde, Types);
      // Only holes are closed here; Polylijn was created as a plain DhGePolylijn and is closed
      // later, on a DhGePolygoon copy, in PlaatsOfVervangGeometrie.
      if (PolyOpDatMoment is DhGePolygoon)
        PolyOpDatMoment.Sluit();
      return new DhResultaat();
    }

    /// <summary>
    /// Places the shape from MaakPoly into DoelModel, either on the solid elements of a 3D model or
    /// as a placement of the definition that MaakDefinitie returns.
    /// </summary>
    private DhResultaat PlaatsOfVervangGeometrie(DhGeElementen BronModel, DhGePolylijn Polylijn, DhGePolygonen Gaten, string Code, DhGeElementen DoelModel)
    {
      // An empty source model or cut is skipped with success, which lets a whole container be
      // processed even when some of its models or cuts are empty.
      if (BronModel.Count == 0)
        return new DhResultaat();
      // The outline is closed on a copy so that its plane can be taken; Polylijn itself stays open
      // and is used as it is for line-type placements.
      DhGePolygoon Polygoon = new DhGePolygoon(Polylijn);
      Polygoon.Sluit();
      DhGeBasisVlakPlat Vlak = Polygoon.GeefBasisVlak();
      DhGePolygoon KopiePoly = Polygoon.Copy() as DhGePolygoon;
      KopiePoly.Transformeer(Vlak.NaarLokaal);
      // The winding is measured in the plane's own coordinates; when it is positive the plane's Y
      // axis is negated, keeping the handedness flag, so that the profile's winding in that plane
      // is reversed.
      if (KopiePoly.Tekenrichting() > 0) {
        bool Rechtsom = Vlak.IsRechtsDraaiend;
        Vlak = new DhGeBasisVlakPlat(Vlak.XAs, -Vlak.YAs, Vlak.Oorsprong);
        Vlak.IsRechtsDraaiend = Rechtsom;
      }
      DhGeGeometrie DoelContainer = DoelModel.NaarContainer();

      // For a 3D model of type ModelType3D the outline replaces the profile of every extrusion in
      // its solid elements instead of becoming a placement.
      if (BronModel is DhGe3DModel && (BronModel as DhGe3DModel).ModelType == DhGe3DModelType.ModelType3D) {
        foreach (var ele in ((BronModel.GeefAfbeeldModel()) as DhGe3DModel).Where((DhGeElement ele) => ele is DhGeMassiefElement)) {
          List<DhGeExtrudedPolygon> extrusies = new List<DhGeExtrudedPolygon>();
          DhGeMassiefElement massiefElement = ele as DhGeMassiefElement;
          // A stored original shape is put back first, so that extrusions are collected from that
          // shape rather than from the current one.
          if (massiefElement.OrigineleVorm == null)
            DhGeMassiefElement.VerzamelExtrusies(massiefElement.Vorm, ref extrusies);
          else {
            massiefElement.Vorm = massiefElement.OrigineleVorm;
            DhGeMassiefElement.VerzamelExtrusies(massiefElement.Vorm, ref extrusies);
          }
          // The shape's own transformation is reset, because the extrusions get the plane's global
          // transformation instead, either directly or through the difference operation.
          massiefElement.Vorm.Transformatie = new DhGeTransformatie();
          foreach (var extrusie in extrusies) {
            DhGePolygoon profiel = new DhGePolygoon(Polylijn);
            DhGeBasisVlakPlat profielVlak = Vlak;
            // Each extrusion gets the outline in the plane's local coordinates, so every extrusion
            // of an element receives the same profile.
            extrusie.Profiel = profielVlak.TransformeerNaarLokaal(profiel);
            // With holes the extrusion is replaced in its parent by a difference with one
            // extrusion per hole, each having the same extrusion length; the parent's kind decides
            // which reference is swapped.
            if (Gaten.Count > 0) {
              DhGeRDFEngineConcept extrusieParent = extrusie.Parent as DhGeRDFEngineConcept;
              DhGePrimitivesCollection gatenCollection = new DhGePrimitivesCollection();
              foreach (DhGePolygoon gat in Gaten) {
                DhGeExtrudedPolygon gatExtrusie = new DhGeExtrudedPolygon();
                gatExtrusie.Profiel = profielVlak.TransformeerNaarLokaal(gat);
                gatExtrusie.ExtrusionLength = extrusie.ExtrusionLength;
                gatenCollection.Add(gatExtrusie, false);
              }
              DhGeBooleanOperation DifferenceOperation = new DhGeBooleanOperation(extrusie, gatenCollection, DhGeBooleanOperationType.difference, profielVlak.NaarGlobaal);
              if (extrusieParent is DhGePrimitivesCollection) {
                //Wissel extrusie uit met DhGeBooleanOperation() van extrusie en gat
                (extrusieParent as DhGePrimitivesCollection).Remove(extrusie);
                (extrusieParent as DhGePrimitivesCollection).Add(DifferenceOperation, false);
              }
              else if (extrusieParent is DhGeBooleanOperation) {
                if ((extrusieParent as DhGeBooleanOperation).EersteElement == extrusie)
                  (extrusieParent as DhGeBooleanOperation).EersteElement = DifferenceOperation;
                else
                  (extrusieParent as DhGeBooleanOperation).TweedeElement = DifferenceOperation;
              }
              else if (extrusieParent is DhGeClippingOperation)
                (extrusieParent as DhGeClippingOperation).Solid = DifferenceOperation;
              else if (extrusieParent is DhGeLinearRepetition)
                (extrusieParent as DhGeLinearRepetition).Element = DifferenceOperation;
            }
            else {
              extrusie.Transformatie = profielVlak.NaarGlobaal;
              extrusie.SketchPlane = profielVlak.NaarGlobaal;
            }
          }
          DhGeElement element = ele;
          // The element is added to the target with an empty placement id.
          element.ModelPlaatsingId.Id = Guid.Empty;
          DoelModel.Add(element);
        }
      }
      else {
        // A null result means the code names a definition of another kind, or no definition exists
        // and the source itself is not a surface-type or line-type definition.
        IDhGeModelDefinitie Bron = MaakDefinitie(BronModel, Code, DoelContainer);
        if (Bron == null)
          return new DhResultaat("Bron is geen vlakvormige of lijnvormige definitie in Geometrie plaats poly operatie", this);
        // When source and target are the same model or cut the existing content is replaced: a 3D
        // model is cleared, while a cut is swapped for an empty cut of the same kind at the same
        // index in the container.
        if (BronModel == DoelModel) {
          if (BronModel is DhGe3DModel)
            BronModel.Clear();
          else {
            DhGe2DModel OudeSnede = BronModel as DhGe2DModel;
            if (BronModel is IDhGeModelDefinitie) {
              IDhGeModelDefinitie Definitie = BronModel as IDhGeModelDefinitie;
              DoelModel = new DhGe2DVormvasteDefinitie(BronModel.Info, OudeSnede.SnedeVlak, Definitie.Code, Definitie.PlaatsLaag, Definitie.PlaatsAfbeeldInfo);
            }
            else
              DoelModel = new DhGe2DModel(BronModel.Info, OudeSnede.SnedeVlak);

            // Insertion at the old index keeps the order of the container's cuts, so cuts matched
            // by index elsewhere keep their positions.
            int Snedetel = DoelContainer.Snedes.IndexOf(OudeSnede);
            DoelContainer.Snedes.RemoveAt(Snedetel);
            DoelContainer.Snedes.Insert(Snedetel, DoelModel as DhGe2DModel);
          }
        }
        DhGeModelPlaatsing TeMaken = null;
        // A surface-type definition gets a surface in the plane's local coordinates with the
        // closed outline as its outside and the holes inside it; a line-type definition gets the
        // open polyline.
        if (Bron is DhGe2DVlakvormigeDefinitie) {
          DhGeOppervlak Opp = new DhGeOppervlak(Vlak);
          Opp.Buitenkant = Vlak.TransformeerNaarLokaal(Polygoon);
          Opp.Gaten = Vlak.TransformeerNaarLokaal(Gaten);
          TeMaken = new DhGe2DVlakvormigePlaatsing(Bron.Code, Opp, new DhGeSchaalSet(true));
        }
        else if (Bron is DhGe2DLijnvormigeDefinitie) {
          // A line-type placement has no holes, so any "gat" in the segment types makes the
          // operation fail here.
          if (Gaten.Count > 0)
            return new DhResultaat("Er kunnen geen gaten zitten in een 2D lijnvormige plaatsing in Geometrie plaats poly operatie", this);
          TeMaken = new DhGe2DLijnvormigePlaatsing(Bron.Code, Polylijn, new DhGeSchaalSet(true));
        }
        else
          throw new DhException("Henk kan niet programmeren in Geometrie plaats poly operatie");
        DoelModel.Add(TeMaken);
        // Without a code the placement is only temporary: it is split into its elements, which
        // replace it in the target, and the definition is then removed from the target container.
        if (Code == "") {
          DhGeElementen Afgekapt = TeMaken.Splits();
          // RemoveLast removes the placement just added by DoelModel.Add, so nothing may be added
          // to DoelModel between these two calls.
          DoelModel.RemoveLast();

          for (int i = 0; i < Afgekapt.Count; i++)
            DoelModel.Add(Afgekapt[i]);
          DoelContainer.ModelDefinities.Remove(Bron);
        }
        else if (String.Compare(DoelModel.GeefInfo("CadCode"), TeMaken.Code, true) == 0)
          DoelModel.ZetInfo("CadCode", "");
      }
      return new DhResultaat();
    }

    /// <summary>
    /// Returns the definition for Code from the target container, making one from the source model
    /// when none exists; returns null when the existing one or the source is not a surface-type or
    /// line-type definition.
    /// </summary>
    private IDhGeModelDefinitie MaakDefinitie(DhGeElementen BronModel, string Code, DhGeGeometrie DoelContainer)
    {
      // Dependent elements are removed from the source model first, also when null is returned
      // afterwards.
      BronModel.VerwijderAfhankelijkeElementen();
      IDhGeModelDefinitie Bron = DoelContainer.ModelDefinities[Code];
      // A definition found under Code is reused only when it is surface-type or line-type; another
      // kind of definition under that code gives null rather than being replaced.
      if (Bron == null || (!(Bron is DhGe2DVlakvormigeDefinitie) && !(Bron is DhGe2DLijnvormigeDefinitie))) {
        if (Bron == null) {
          // A new definition is a copy of the source model with the given code, so it keeps the
          // source's kind, surface-type or line-type.
          if ((BronModel is DhGe2DVlakvormigeDefinitie) || (BronModel is DhGe2DLijnvormigeDefinitie)) {
            Bron = BronModel.Copy() as IDhGeModelDefinitie;
            Bron.Code = Code;
          }
          else
            return null;
          // The new definition is added to the target container, which is where
          // PlaatsOfVervangGeometrie later removes it again when the code is empty.
          DoelContainer.ModelDefinities.Add(Bron);
        }
        else
          return null;
      }
      return Bron;
    }
    #endregion
  }
}

/*
 * Looks up one element of a collection variable and binds it to a result variable, using an index
 * expression that evaluates to either an integer position or a string key. The three string fields
 * are the operation's only state of its own. Copying, comparing, context replacement, binary and
 * XML serialization all handle them first or last around the base-class call. VoerUit resolves the
 * collection, evaluates the index, fetches the element and assigns it, pushing a stack-trace entry
 * first and popping it before each return. Controleer and ZoekenVervangen work on the same three
 * fields without executing anything.
 */
using LorsaLin;
using DhDocument;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
namespace FenteNia {
  //*****************************************************************************
  //******         Class DhReOperatieIndex : An implementation         **********
  //*****************************************************************************
  /// <summary> Operatie die uitkomst haalt van element uit verzameling. </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieIndex : DhReOperatie {
    /// <summary>Naam van de klasse DhReOperatieIndex</summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieIndex";
    /// <summary>
    /// Name of the variable that must hold the collection at run time.
    /// </summary>
    private string mVerzameling;
    /// <summary>
    /// Expression text that is evaluated to pick the element, either as an integer position or as a
    /// string key.
    /// </summary>
    private string mIndexExpressie;
    /// <summary>
    /// Name of the existing variable that receives the looked-up element.
    /// </summary>
    private string mVarResultaat;

    /// <summary>Construeert een DhReOperatieIndex</summary>
    public DhReOperatieIndex() {
      // Fields start as empty strings, not null, because Write passes them straight to
      // BinaryWriter.Write(string), which does not accept null.
      mVerzameling = "";
      mIndexExpressie = "";
      mVarResultaat = "";
    }

    /// <summary>Construeert een DhReOperatieIndex met een gegeven ObjectId</summary>
    /// <param name="ObjectId">De gegeven ObjectId</param>
    public DhReOperatieIndex(Guid ObjectId): base(ObjectId) {
      mVerzameling = "";
      mIndexExpressie = "";
      mVarResultaat = "";
    }

    /// <summary>Copy constructor van een DhReOperatieIndex</summary>
    public DhReOperatieIndex(DhReOperatieIndex Object): base(Object) {
      // string.Copy gives the copy its own string instances with the same contents.
      mVerzameling            = string.Copy(Object.mVerzameling);
      mIndexExpressie         = string.Copy(Object.mIndexExpressie);
      mVarResultaat           = string.Copy(Object.mVarResultaat);
    }

    /// <summary>
    /// Used only by ContextCopy: it takes the ObjectId and the context of an operation already
    /// copied by the base class, and the caller's object initializer then fills in the three
    /// fields.
    /// </summary>
    private DhReOperatieIndex(DhReOperatie Operatie) {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mVerzameling = "";
      mIndexExpressie = "";
      mVarResultaat = "";
    }

    /// <summary>
    /// Builds the operation from recipe text: the lines are split at the " plaats " keyword into a
    /// collection part and an index part. This is the same layout that ToString produces, so text
    /// written by ToString reads back into the same fields.
    /// </summary>
    public DhReOperatieIndex(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar) {
      mVarResultaat = VarNaam;
      int OpdrachtSplitsPos = Lezer.ZoekKeyword(VoorCommentaar, " plaats ");

      List<string> IndexRegels = new List<string>();
      List<string> VerzamelingRegels = new List<string>();
      Lezer.SplitsOpKeyword(VoorCommentaar, OpdrachtSplitsPos, " plaats ", VerzamelingRegels, IndexRegels);
      mIndexExpressie = Lezer.MaakVolledigeString(IndexRegels);
      mVerzameling = Lezer.MaakVolledigeString(VerzamelingRegels);
    }

    public override string Naam {
      get { return "Element van verzameling"; }
      // The display name is fixed for this operation type, so setting it is always an error.
      set { throw new DhException("Operatie naam kun je niet veranderen"); }
    } 

    public override string HelpTekst {
      get { return "Maakt een verwijzing naar een element van een verzameling.\r\n" +
        "Deze is vervolgens als variabele aan te roepen. Wijzigingen in het element worden dus " +
        "verwerkt in de verzameling."; }
    }

    public string Verzameling { get => mVerzameling; set => mVerzameling = value; }
    public string IndexExpressie { get => mIndexExpressie; set => mIndexExpressie = value; }
    public string VarResultaat { get => mVarResultaat; set => mVarResultaat = value; }

    /// <summary>
    /// For another DhReOperatieIndex, the own fields are compared through ContextEquals before
    /// base.Equals. Any other type goes to base.Equals alone, which keeps ContextEquals from
    /// throwing.
    /// </summary>
    public override bool Equals(IDhBasisObject obj) {
      if (obj is DhReOperatieIndex) {
        DhReOperatieIndex Index = obj as DhReOperatieIndex;

        if (!ContextEquals(Index)) {
          return false;
        }

        if (!base.Equals(obj)) {
          return false;
        }

        return true;
      }
      return base.Equals(obj);
    }

    public override IDhBasisObject Copy() {
      return new DhReOperatieIndex(this);
    }

    /// <summary>
    /// Throws for any other type, so callers must check the type first, as Equals does.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj) {
      if (Obj is DhReOperatieIndex) {
        DhReOperatieIndex keep = Obj as DhReOperatieIndex;

        if (this.mIndexExpressie != keep.mIndexExpressie) {
          return false;
        }

        if (this.mVarResultaat != keep.mVarResultaat) {
          return false;
        }

        if (this.mVerzameling != keep.mVerzameling) {
          return false;
        }
        return base.ContextEquals(Obj);
      } else {
        throw new DhException("Illegale aanroep van DhReOperatieIndex.ContextEquals");
      }
    }

    /// <summary>
    /// The base class copies the shared context, the private constructor adopts it, and the
    /// initializer adds this operation's three fields.
    /// </summary>
    public override IDhBasisObject ContextCopy() {
      return new DhReOperatieIndex(base.ContextCopy() as DhReOperatie) { 
        mIndexExpressie = this.mIndexExpressie, 
        mVarResultaat = this.mVarResultaat,
        mVerzameling = this.mVerzameling
      };
    }

    /// <summary>
    /// Overwrites the own fields before the base part, and throws on a different type instead of
    /// ignoring it.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj) {
      if (Obj is DhReOperatieIndex) {
        DhReOperatieIndex Keep = Obj as DhReOperatieIndex;

        this.mIndexExpressie = Keep.mIndexExpressie;
        this.mVarResultaat = Keep.mVarResultaat;
        this.mVerzameling = Keep.mVerzameling;
        base.ContextReplace(Obj);
      } else {
        throw new DhException("Illegale aanroep van DhReOperatieIndex.ContextReplace");
      }
    }

    /// <summary>
    /// Binary layout is the version number 1, then collection, index expression and result
    /// variable, then the base data. Read must consume these in exactly this order.
    /// </summary>
    public override void Write(BinaryWriter Bestand) {
      int VersieNummer = 1;
      Bestand.Write(VersieNummer);
      Bestand.Write(mVerzameling);
      Bestand.Write(mIndexExpressie);
      Bestand.Write(mVarResultaat);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand) {
      int VersieNummer = Bestand.ReadInt32();
      // Only version 1 exists, so any other number means the stream is not positioned on this
      // object's data.
      if (VersieNummer < 1 || VersieNummer > 1) {
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieIndex");
      }

      if (VersieNummer >= 1) {
        mVerzameling            = Bestand.ReadString();
        mIndexExpressie         = Bestand.ReadString();
        mVarResultaat           = Bestand.ReadString();
      }
      base.Read(Bestand);
    }

    /// <summary>
    /// The base data goes in as a child of this element, while the own fields become attributes.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode) {
      XmlElement ObjectNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(ObjectNode, 1);
      base.XmlWrite(ObjectNode);
      DhXml.XmlWriteAttribute(ObjectNode, "Verzameling",      mVerzameling);
      DhXml.XmlWriteAttribute(ObjectNode, "IndexExpressie",   mIndexExpressie);
      DhXml.XmlWriteAttribute(ObjectNode, "VarResultaat",     mVarResultaat);
    }

    public override void XmlRead(XmlNode Node) {
      XmlElement ObjectNode = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(ObjectNode, 1, mKlasseNaam) >= 1) {
        // The base data is taken from the first child node, which relies on base.XmlWrite being
        // the only writer of child nodes under this element.
        base.XmlRead(ObjectNode.ChildNodes[0]);
        mVerzameling              = DhXml.XmlReadString(ObjectNode, "Verzameling", mKlasseNaam);
        mIndexExpressie           = DhXml.XmlReadString(ObjectNode, "IndexExpressie", mKlasseNaam);
        mVarResultaat             = DhXml.XmlReadString(ObjectNode, "VarResultaat", mKlasseNaam);
      }
    }

    public override void Dump() {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieIndex");
      Console.Write("Verzameling: ");
      Console.WriteLine(mVerzameling);
      Console.Write("Index expressie: ");
      Console.WriteLine(mIndexExpressie);
      Console.Write("Naam van resultaat variabele: ");
      Console.WriteLine(mVarResultaat);
      base.Dump();
    }

    /// <summary>
    /// Produces the same "result := collection plaats index" text that the text constructor parses,
    /// and is also used as the message in search results.
    /// </summary>
    public override string ToString() {
      return mVarResultaat + " := " + mVerzameling + " plaats " + mIndexExpressie;
    }

    /// <summary>
    /// Each failure path builds a DhResultaat with Resultaat false and this operation as Object,
    /// pops the stack trace and returns false. Later steps therefore only run once earlier ones
    /// have succeeded.
    /// </summary>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData) {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mIndexExpressie, null);

      // A missing or unset collection variable shows up here as null.
      object VerzamelingObject = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
      if (VerzamelingObject == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVerzameling + " variabele zonder waarde " + 
          "bij element uit verzameling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);

        return false;
      }

      // The value must be a kind of object that DhReVerzameling can wrap. Otherwise indexing below
      // could not work.
      if (!DhReVerzameling.IsVerzameling(VerzamelingObject)) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type " + 
          "bij element uit verzameling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }

      DhReVerzameling Verzameling = new DhReVerzameling(VerzamelingObject);

      // The index is evaluated against the live runtime variables, so it can refer to loop
      // counters and similar values.
      DhReEval IndexExpressie = new DhReEval();
      IndexExpressie.Expressie = mIndexExpressie;
      IndexExpressie.Variabelen = RuntimeData.Variabelen;

      if (!IndexExpressie.VoerUit()) {
        // The evaluator's own result is reused, with context appended, so the original error text
        // is kept.
        RuntimeData.Resultaat = IndexExpressie.Resultaat;
        RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + 
          " bij element uit verzameling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }

      object ElemenObject = null;
      bool Valide;
      // Integer conversion is tried first. Only when that fails and the value is a string is it
      // used as a key. For example, a result of 3 selects position 3, "naam" selects the element
      // keyed "naam", and any other type is rejected.
      int Index = DhWaarde.ObjectToInt(IndexExpressie.Uitkomst, out Valide);
      if (Valide) {
        ElemenObject = Verzameling[Index];
      } else {
        if (IndexExpressie.Uitkomst is string) {
          string IndexString = IndexExpressie.Uitkomst as string;
          ElemenObject = Verzameling[IndexString];
        } else {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mIndexExpressie + " " + 
            "heeft illegaal waardetype bij element uit verzameling";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat, null);
          return false;
        }
      }

      // The result variable must already exist. This operation does not create it.
      if (RuntimeData.Variabelen[mVarResultaat] == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVarResultaat + " " +
          "variabele bestaat niet bij element uit verzameling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);
        return false;
      }

      // ControleerEnZetWaarde both checks type compatibility and assigns. A false result means the
      // element was not stored.
      if (!RuntimeData.Variabelen[mVarResultaat].ControleerEnZetWaarde(ElemenObject)) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = "Variabele " + mVarResultaat + " " +
          "krijgt een niet-compatibele waarde";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat, null);   
        return false;
      }

      // On success the stack trace is popped with whatever Resultaat the runtime already holds,
      // because this method leaves it unchanged.
      DhStackTrace.Pop(RuntimeData.Resultaat, null);
      return true;
    }

    /// <summary>
    /// Static check without running anything. The three checks are independent, so every problem
    /// found is added to Resultaten rather than stopping at the first.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen) {
      if (!Variabelen.Controleer(mVerzameling)) {
        DhResultaat Resultaat1 = new DhResultaat();
        Resultaat1.Resultaat = false;
        Resultaat1.Melding = mVerzameling + " " +
          "variabele van element uit verzameling bestaat niet";
        Resultaat1.Object = this;
        Resultaten.Add(Resultaat1);
      }

      if (!Variabelen.Controleer(mVarResultaat)) {
        DhResultaat Resultaat1 = new DhResultaat();
        Resultaat1.Resultaat = false;
        Resultaat1.Melding = mVarResultaat + " " +
          "variabele van element uit verzameling bestaat niet";
        Resultaat1.Object = this;
        Resultaten.Add(Resultaat1);
      }

      DhReEval IndexExpressie = new DhReEval();
      IndexExpressie.Expressie = mIndexExpressie;
      IndexExpressie.Variabelen = Variabelen;

      // Controleer only validates the expression against declared variables. Whether it yields an
      // integer or a string is known only at run time.
      if (!IndexExpressie.Controleer()) {
        DhResultaat Resultaat1 = IndexExpressie.Resultaat;
        Resultaat1.Melding = Resultaat1.Melding + " " +
          "in element uit verzameling operatie";
        Resultaat1.Object = this;
        Resultaten.Add(Resultaat1);
      }
    }

    /// <summary>
    /// Search compares both variable names with DhBasisVariabelen.Compare and then scans the index
    /// expression. The expression is only scanned if neither name matched, and at most one result
    /// is added per operation.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten) {
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele) {
        string Zoek = (string)ZoekenVervangenInfo.ZoekObject;
        DhReEval IndexEval = new DhReEval();
        bool Gevonden = DhBasisVariabelen.Compare(Zoek, mVarResultaat) == 0;
        if (!Gevonden) {
          Gevonden = DhBasisVariabelen.Compare(Zoek, mVerzameling) == 0;
        }

        if (!Gevonden) {
          IndexEval.Expressie = mIndexExpressie;
          Gevonden = IndexEval.ZoekVariabele(Zoek);
        }

        if (Gevonden) {
          DhResultaat ZoekResultaat = new DhResultaat();
          ZoekResultaat.Object = this;
          ZoekResultaat.Melding = ToString();
          Resultaten.Add(ZoekResultaat);
        }
      }

      // Replace changes every match across all three fields, not just the first. A single result
      // is added if anything changed.
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele) {
        string Zoek = (string)ZoekenVervangenInfo.ZoekObject;
        string Vervang = (string)ZoekenVervangenInfo.VervangObject;
        bool Gewijzigd = false;
        if (DhBasisVariabelen.Compare(Zoek, mVarResultaat) == 0) {
          mVarResultaat = Vervang;
          Gewijzigd = true;
        }

        if (DhBasisVariabelen.Compare(Zoek, mVerzameling) == 0) {
          mVerzameling = Vervang;
          Gewijzigd = true;
        }

        DhReEval IndexEval = new DhReEval();
        IndexEval.Expressie = mIndexExpressie;
        // The rewritten expression text is taken back from the evaluator only when it reports a
        // replacement.
        if (IndexEval.VervangVariabele(Zoek, Vervang)) {
          mIndexExpressie = IndexEval.Expressie;
          Gewijzigd = true;
        }

        if (Gewijzigd) {
          DhResultaat ZoekResultaat = new DhResultaat();
          ZoekResultaat.Object = this;
          ZoekResultaat.Melding = ToString();
          Resultaten.Add(ZoekResultaat);
        }
      }

      // The base class gets the same search or replace request for its own data after this
      // operation's fields are handled.
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
  }
}

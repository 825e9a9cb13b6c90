using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;
using DhEval;
using DhAlfaGeometrie;

namespace FenteNia
{
  /// <summary>
  /// Remove operation of a recipe. It holds the name of a collection variable plus optional start
  /// and end index expressions, and removes that range of elements when executed. Every state field
  /// is a string, and an empty string stands for "not given" throughout the class.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieVerwijderen : DhReOperatie
  {
    /// <summary>
    /// Used both as the XML element name and as the class name passed to the XML readers, so
    /// changing it makes stored XML unreadable by this class.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieVerwijderen";

    /// <summary>
    /// Name of the variable that holds the collection to remove from.
    /// </summary>
    private string mVanVerzameling;
    /// <summary>
    /// Expression for the first index to remove; empty means the collection's start index is used.
    /// </summary>
    private string mIndexVanExpressie;
    /// <summary>
    /// Expression for the last index to remove; empty means the collection's end index is used.
    /// </summary>
    private string mIndexTotExpressie;

    /// <summary>
    /// All three fields start as empty strings, which ToString, VoerUit and Controleer treat as
    /// "not given".
    /// </summary>
    public DhReOperatieVerwijderen()
      : base()
    {
      mVanVerzameling = "";
      mIndexVanExpressie = "";
      mIndexTotExpressie = "";
    }

    public DhReOperatieVerwijderen(Guid ObjectId)
      : base(ObjectId)
    {
      mVanVerzameling = "";
      mIndexVanExpressie = "";
      mIndexTotExpressie = "";
    }

    /// <summary>
    /// Copy constructor: the base part goes through the base copy constructor and the own strings
    /// are duplicated.
    /// </summary>
    public DhReOperatieVerwijderen(DhReOperatieVerwijderen Object)
      : base(Object)
    {
      mVanVerzameling = string.Copy(Object.mVanVerzameling);
      mIndexVanExpressie = string.Copy(Object.mIndexVanExpressie);
      mIndexTotExpressie = string.Copy(Object.mIndexTotExpressie);
    }

    /// <summary>
    /// Used only by ContextCopy. It adopts the ObjectId and base context of an operation produced
    /// by the base ContextCopy and leaves the own fields for the caller to fill.
    /// </summary>
    private DhReOperatieVerwijderen(DhReOperatie Operatie)
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mVanVerzameling = "";
      mIndexVanExpressie = "";
      mIndexTotExpressie = "";
    }

    /// <summary>
    /// Parses the text form produced by ToString, such as "Verwijder elementen vanaf 2 tot 5 uit
    /// Lijst". Errors are reported to the reader through MaakFoutmelding, and the fields keep
    /// whatever was filled in before the error.
    /// </summary>
    public DhReOperatieVerwijderen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
    {
      mVanVerzameling = "";
      mIndexVanExpressie = "";
      mIndexTotExpressie = "";
      // Cutting exactly 19 characters keeps the space in front of the next keyword, so " vanaf ",
      // " tot " or " uit " still match with their leading space. For example, "Verwijder elementen
      // uit Lijst" becomes " uit Lijst".
      VoorCommentaar[0] = VoorCommentaar[0].Substring(19); // verwijder "Verwijder elementen"

      int index;
      index = Lezer.ZoekKeyword(VoorCommentaar, " uit ");
      if (index < 0)
      {
        Lezer.MaakFoutmelding("Verwijder operatie zonder verzameling");
        return;
      }

      List<string> links = new List<string>();
      List<string> rechts = new List<string>();

      // The fourth argument receives the text before the keyword and the fifth the text after it.
      // Here rechts gets the index part and links gets the collection name.
      Lezer.SplitsOpKeyword(VoorCommentaar, index, " uit ", rechts, links);

      mVanVerzameling = Lezer.MaakVolledigeString(links);

      const string keywordTot = " tot ";
      // Searched only in the part before " uit ", so a " tot " inside the collection name is not
      // taken as the end index.
      index = Lezer.ZoekKeyword(rechts, keywordTot);
      if (index >= 0)
      {
        List<string> tot = new List<string>();
        List<string> rest = new List<string>();
        // The text before " tot " stays in rechts for the " vanaf " check, and the text after it
        // becomes the end expression. For " vanaf 2 tot 5" that gives rechts " vanaf 2" and end
        // expression "5".
        Lezer.SplitsOpKeyword(rechts, index, keywordTot, tot, rest);
        rechts = tot;
        mIndexTotExpressie = Lezer.MaakVolledigeString(rest);
      }

      const string keywordVanaf = " vanaf ";

      // Only the start of the first line is tested. Without a leading " vanaf ", the start
      // expression stays empty and execution uses the collection's start index.
      if (rechts[0].StartsWith(keywordVanaf))
      {
        rechts[0] = rechts[0].Substring(keywordVanaf.Length);

        string deel;

        deel = Lezer.MaakVolledigeString(rechts);

        // Trimmed so spaces left in front of " tot " don't end up in the stored start expression.
        mIndexVanExpressie = deel.Trim();
      }
    }

    // Properties
    public override string Naam
    {
      // The name is fixed, and it is also what VoerUit pushes on the stack trace.
      get { return "Elementen uit verzameling verwijderen"; }
      set { throw new DhException("Operatie naam kun je niet veranderen"); }
    }

    public override string HelpTekst
    {
      get { return "Verwijdert elementen uit een verzameling. Er kan aangegeven vanaf welke index tot welke index elementen verwijderd kunnen worden. Als een index wordt leeg gelaten wordt het begin respectievelijk het einde genomen "; }
    }

    /// <summary>
    /// Set directly without validation; Controleer is where an unknown variable name gets reported.
    /// </summary>
    public string VanVerzameling
    {
      get { return mVanVerzameling; }
      set { mVanVerzameling = value; }
    }

    public string IndexVanExpressie
    {
      get { return mIndexVanExpressie; }
      set { mIndexVanExpressie = value; }
    }

    public string IndexTotExpressie
    {
      get { return mIndexTotExpressie; }
      set { mIndexTotExpressie = value; }
    }

    /// <summary>
    /// An object of the same type must match on the own fields and base context through
    /// ContextEquals, and also on base.Equals. Any other object is left to the base comparison.
    /// </summary>
    public override Boolean Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieVerwijderen)
      {
        DhReOperatieVerwijderen Ander = obj as DhReOperatieVerwijderen;

        if (!ContextEquals(Ander))
          return false;

        if (!base.Equals(obj))
          return false;

        return true;
      }

      return base.Equals(obj);
    }

    /// <summary>
    /// Returns a new instance through the copy constructor, so the base part is copied as well.
    /// </summary>
    public override IDhBasisObject Copy()
    {
      DhReOperatieVerwijderen Object = this;
      Object = new DhReOperatieVerwijderen(this);

      return Object;
    }

    /// <summary>
    /// Compares the three own strings with string equality before the base context. Passing an
    /// object of another type throws instead of returning false.
    /// </summary>
    public override Boolean ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVerwijderen)
      {
        DhReOperatieVerwijderen Ander = Obj as DhReOperatieVerwijderen;

        if (mIndexVanExpressie != Ander.mIndexVanExpressie) return false;
        if (mIndexTotExpressie != Ander.mIndexTotExpressie) return false;
        if (mVanVerzameling != Ander.mVanVerzameling) return false;

        return base.ContextEquals(Obj);
      }

      throw new DhException("Illegale aanroep van DhReOperatieVerwijderen.ContextEquals");
    }

    /// <summary>
    /// Builds the copy from the base context copy through the private constructor, then copies the
    /// own strings.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieVerwijderen Object = new DhReOperatieVerwijderen(base.ContextCopy() as DhReOperatie);

      Object.mIndexVanExpressie = mIndexVanExpressie;
      Object.mIndexTotExpressie = mIndexTotExpressie;
      Object.mVanVerzameling = mVanVerzameling;

      return Object;
    }

    /// <summary>
    /// Takes over the own fields and base context of another remove operation; any other type
    /// throws.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVerwijderen)
      {
        DhReOperatieVerwijderen Ander = Obj as DhReOperatieVerwijderen;
        mIndexVanExpressie = Ander.mIndexVanExpressie;
        mIndexTotExpressie = Ander.mIndexTotExpressie;
        mVanVerzameling = Ander.mVanVerzameling;
        base.ContextReplace(Obj);
        return;
      }

      throw new DhException("Illegale aanroep van DhReOperatieVerwijderen.ContextReplace");
    }

    /// <summary>
    /// Layout: version 1, collection name, start expression, end expression, then the base data.
    /// Read depends on exactly this order.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      const int Versie = 1;

      Bestand.Write(Versie);

      Bestand.Write(mVanVerzameling);
      Bestand.Write(mIndexVanExpressie);
      Bestand.Write(mIndexTotExpressie);

      base.Write(Bestand);
    }
    /// <summary>
    /// Only version 1 is accepted; any other version throws before any field is read.
    /// </summary>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();

      if (Versie < 1 || Versie > 1)
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieVerwijderen");

      if (Versie >= 1)
      {
        mVanVerzameling = Bestand.ReadString();
        mIndexVanExpressie = Bestand.ReadString();
        mIndexTotExpressie = Bestand.ReadString();
      }

      base.Read(Bestand);
    }

    /// <summary>
    /// The base part is written first, so it becomes the first child of this element, which XmlRead
    /// relies on. The own fields are attributes of the element itself.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      const int Versie = 1;
      DhXml.XmlWriteVersion(Node, Versie);

      base.XmlWrite(Node);
      DhXml.XmlWriteAttribute(Node, "VanVerzameling", mVanVerzameling);
      DhXml.XmlWriteAttribute(Node, "IndexVanExpressie", mIndexVanExpressie);
      DhXml.XmlWriteAttribute(Node, "IndexTotExpressie", mIndexTotExpressie);

    }
    /// <summary>
    /// Base data is read from the first child node, matching the order used in XmlWrite.
    /// </summary>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Root = DhXml.XmlGetElement(Node);

      int Versie = DhXml.XmlReadVersion(Root, 1, mKlasseNaam);

      if (Versie >= 1)
      {
        base.XmlRead(Root.ChildNodes[0]);
        mVanVerzameling = DhXml.XmlReadString(Root, "VanVerzameling", mKlasseNaam);
        mIndexVanExpressie = DhXml.XmlReadString(Root, "IndexVanExpressie", mKlasseNaam);
        mIndexTotExpressie = DhXml.XmlReadString(Root, "IndexTotExpressie", mKlasseNaam);
      }

    }
    /// <summary>
    /// Prints the own fields to the console, then the base part.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieVerwijderen");
      Console.Write("Van verzameling: ");
      Console.WriteLine(mVanVerzameling);
      Console.Write("Index van expressie: ");
      Console.WriteLine(mIndexVanExpressie);
      Console.Write("Index tot expressie: ");
      Console.WriteLine(mIndexTotExpressie);

      base.Dump();
    }

    /// <summary>
    /// Produces the text that the parsing constructor reads back, leaving out empty index
    /// expressions. For example: "Verwijder elementen tot 3 uit Lijst".
    /// </summary>
    public override string ToString()
    {
      string ret = "Verwijder elementen";
      if (mIndexVanExpressie != "") ret = ret + " vanaf " + mIndexVanExpressie;
      if (mIndexTotExpressie != "") ret = ret + " tot " + mIndexTotExpressie;
      ret = ret + " uit " + mVanVerzameling;
      return ret;
    }

    /// <summary>
    /// Resolves the collection, works out the start and end index and removes that range. Every
    /// failure sets RuntimeData.Resultaat, pops the stack trace and returns false. Every exit pops
    /// once, matching the Push at the start.
    /// </summary>
    public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
    {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, VanVerzameling);

      object Waarde;
      Waarde = RuntimeData.Variabelen.GeefWaarde(mVanVerzameling);
      // A variable without a value is handled as an empty ArrayList rather than as an error.
      if (Waarde == null)
        Waarde = new ArrayList();
      if (!DhReVerzameling.IsVerzameling(Waarde))
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVanVerzameling + " variabele van verkeerd type bij elementen verwijderen uit verzameling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }

      // Wrapped so that index bounds, element lookup and removal all go through DhReVerzameling,
      // whatever the underlying collection type is.
      DhReVerzameling LijstIntern = new DhReVerzameling(Waarde);

      // One evaluator is reused for both expressions; its expression and variables are set again
      // before each run.
      DhReEval Eval = new DhReEval();

      int VanIndex;

      VanIndex = LijstIntern.StartIndex;
      string VanIndexInterneVariabele = "";

      if (mIndexVanExpressie != "")
      {
        Eval.Expressie = mIndexVanExpressie;
        Eval.Variabelen = RuntimeData.Variabelen;

        if (!Eval.VoerUit())
        {
          RuntimeData.Resultaat = Eval.Resultaat;
          RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij elementen verwijderen uit verzameling";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }

        bool Boolean;
        // A result that converts to an int is the index itself. A string that does not convert is
        // kept as an element to look up after both expressions have been evaluated. Any other type
        // fails the operation.
        VanIndex = DhWaarde.ObjectToInt(Eval.Uitkomst, out Boolean);
        if (!Boolean)
        {
          if (Eval.Uitkomst is string)
          {
            VanIndexInterneVariabele = Convert.ToString(Eval.Uitkomst);
          }
          else
          {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = "Illegale waarde bij elementen verwijderen uit verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
          }
        }
      }

      int TotIndex;
      // Default end index when no end expression is given.
      TotIndex = LijstIntern.EindIndex;

      string TotIndexInterneVariabele = "";


      if (mIndexTotExpressie != "")
      {
        Eval.Expressie = mIndexTotExpressie;
        Eval.Variabelen = RuntimeData.Variabelen;

        if (!Eval.VoerUit())
        {
          RuntimeData.Resultaat = Eval.Resultaat;
          RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij elementen verwijderen uit verzameling";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }

        bool Boolean;
        TotIndex = DhWaarde.ObjectToInt(Eval.Uitkomst, out Boolean);
        if (!Boolean)
        {
          if (Eval.Uitkomst is string)
          {
            TotIndexInterneVariabele = Convert.ToString(Eval.Uitkomst);
          }
          else
          {
            RuntimeData.Resultaat = new DhResultaat();
            RuntimeData.Resultaat.Resultaat = false;
            RuntimeData.Resultaat.Melding = "Illegale waarde bij elementen verwijderen uit verzameling";
            RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return false;
          }
        }
      }

      // The lookups run only after both expressions were evaluated successfully. An error in the
      // end expression is therefore reported even when the start element would not be found.
      if (VanIndexInterneVariabele != "")
      {
        VanIndex = LijstIntern.IndexOf(VanIndexInterneVariabele);
        // A lookup result of 0 ends the operation as a success without removing anything, and the
        // stack trace is popped with RuntimeData.Resultaat as it stands.
        if (VanIndex == 0)
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return true;
        }
      }

      if (TotIndexInterneVariabele != "")
      {
        TotIndex = LijstIntern.IndexOf(TotIndexInterneVariabele);
        if (TotIndex == 0)
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return true;
        }
      }

      // Both bounds are passed as they were found: defaults, integer results or lookup positions.
      // For example, "vanaf 2" with no end expression passes 2 and LijstIntern.EindIndex.
      LijstIntern.RemoveRange(VanIndex, TotIndex);
      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true;
    }

    /// <summary>
    /// Static check that reports every problem instead of stopping at the first. It adds one result
    /// for a missing collection variable and one for each invalid index expression. Empty
    /// expressions are not checked, because they mean start or end.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      if (!Variabelen.Controleer(mVanVerzameling))
      {
        LorsaLin.DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mVanVerzameling + " variabele van elementen verwijderen uit verzameling bestaat niet";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }

      if (mIndexVanExpressie != "")
      {
        DhReEval Eval = new DhReEval();
        Eval.Expressie = mIndexVanExpressie;
        Eval.Variabelen = Variabelen;

        if (!Eval.Controleer())
        {
          DhResultaat Resultaat = Eval.Resultaat;
          Resultaat.Melding = Resultaat.Melding + " in elementen verwijderen uit verzameling operatie";
          Resultaat.Object = this;
          Resultaten.Add(Resultaat);
        }
      }

      if (mIndexTotExpressie != "")
      {
        DhReEval Eval = new DhReEval();
        Eval.Expressie = mIndexTotExpressie;
        Eval.Variabelen = Variabelen;

        if (!Eval.Controleer())
        {
          DhResultaat Resultaat = Eval.Resultaat;
          Resultaat.Melding = Resultaat.Melding + " in elementen verwijderen uit verzameling operatie";
          Resultaat.Object = this;
          Resultaten.Add(Resultaat);
        }
      }
    }

    /// <summary>
    /// In search mode, the operation is reported once when the name matches the collection variable
    /// or occurs in either index expression, and the search stops at the first hit. In replace mode
    /// all three places are tried so every occurrence is renamed, still adding at most one result.
    /// The base handling runs afterwards in every case.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string ZoekTekst = (string)ZoekenVervangenInfo.ZoekObject;
        // A result of 0 from DhBasisVariabelen.Compare counts as the same name.
        bool Gevonden = DhBasisVariabelen.Compare(ZoekTekst, mVanVerzameling) == 0;

        DhReEval Eval = new DhReEval();

        if (!Gevonden)
        {
          Eval.Expressie = mIndexVanExpressie;
          Gevonden = Eval.ZoekVariabele(ZoekTekst);
        }

        if (!Gevonden)
        {
          Eval.Expressie = mIndexTotExpressie;
          Gevonden = Eval.ZoekVariabele(ZoekTekst);
        }

        if (Gevonden)
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        string ZoekTekst = (string)ZoekenVervangenInfo.ZoekObject;
        string VervangTekst = (string)ZoekenVervangenInfo.VervangObject;

        bool Gevonden = false;
        if (DhBasisVariabelen.Compare(ZoekTekst, mVanVerzameling) == 0)
        {
          mVanVerzameling = VervangTekst;
          Gevonden = true;
        }

        DhReEval Eval = new DhReEval();
        Eval.Expressie = mIndexVanExpressie;
        // The expression is only overwritten when the evaluator reports a replacement, so an
        // unchanged expression keeps its exact text.
        if (Eval.VervangVariabele(ZoekTekst, VervangTekst))
        {
          mIndexVanExpressie = Eval.Expressie;
          Gevonden = true;
        }

        Eval.Expressie = mIndexTotExpressie;
        if (Eval.VervangVariabele(ZoekTekst, VervangTekst))
        {
          mIndexTotExpressie = Eval.Expressie;
          Gevonden = true;
        }

        if (Gevonden)
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }

      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
  };

  /// <summary>
  /// Copy operation. It copies the value of the source variable (Bron) into an existing target
  /// variable (Kopie), storing a copy made by DhReVerzameling.Copy or DhWaarde.Copy.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieKopieren : DhReOperatie
  {
    private const string mKlasseNaam = "FenteNia.DhReOperatieKopieren";

    /// <summary>
    /// Name of the target variable.
    /// </summary>
    private string mKopie;
    /// <summary>
    /// Name of the source variable.
    /// </summary>
    private string mBron;

    public DhReOperatieKopieren()
      : base()
    {
      mBron = "";
      mKopie = "";
    }

    public DhReOperatieKopieren(Guid ObjectId)
      : base(ObjectId)
    {
      mBron = "";
      mKopie = "";
    }

    public DhReOperatieKopieren(DhReOperatieKopieren Object)
      : base(Object)
    {
      mBron = string.Copy(Object.mBron);
      mKopie = string.Copy(Object.mKopie);
    }

    /// <summary>
    /// Used by ContextCopy to adopt the ObjectId and base context of the base copy; the names are
    /// filled in by the caller.
    /// </summary>
    private DhReOperatieKopieren(DhReOperatie Operatie)
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mBron = "";
      mKopie = "";
    }

    /// <summary>
    /// Parses "Kopieer Bron naar Kopie" as written by ToString. Without " naar ", an error is
    /// reported and both names stay empty.
    /// </summary>
    public DhReOperatieKopieren(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
    {
      mBron = "";
      mKopie = "";
      // 8 characters is "Kopieer" plus the space after it, so "Kopieer a naar b" becomes "a naar
      // b".
      VoorCommentaar[0] = VoorCommentaar[0].Substring(8); // verwijder kopieer
      int index;
      index = Lezer.ZoekKeyword(VoorCommentaar, " naar ");
      if (index < 0)
      {
        Lezer.MaakFoutmelding("Kopieer operatie zonder doel");
        return;
      }

      List<string> links = new List<string>();
      List<string> rechts = new List<string>();

      // The text before " naar " is the source and the text after it is the target.
      Lezer.SplitsOpKeyword(VoorCommentaar, index, " naar ", links, rechts);

      mKopie = Lezer.MaakVolledigeString(rechts);

      mBron = Lezer.MaakVolledigeString(links);
    }


    // Properties
    public override string Naam
    {
      get { return "Kopiëren"; }
      set { throw new DhException("Operatie naam kun je niet veranderen"); }
    }

    public override string HelpTekst
    {
      get { return "Kopiëert een variabele"; }
    }

    public string Kopie
    {
      get { return mKopie; }
      set { mKopie = value; }
    }

    public string Bron
    {
      get { return mBron; }
      set { mBron = value; }
    }

    /// <summary>
    /// Base equality is checked first, then both names; other types are left to the base
    /// comparison.
    /// </summary>
    public override Boolean Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieKopieren)
      {
        if (!base.Equals(obj))
          return false;

        DhReOperatieKopieren Ander = obj as DhReOperatieKopieren;

        if (Ander.mBron != mBron) return false;
        if (Ander.mKopie != mKopie) return false;

        return true;
      }

      return base.Equals(obj);
    }

    public override IDhBasisObject Copy()
    {
      DhReOperatieKopieren Object = this;
      Object = new DhReOperatieKopieren(this);

      return Object;
    }

    public override Boolean ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieKopieren)
      {
        DhReOperatieKopieren Ander = Obj as DhReOperatieKopieren;
        if (mBron != Ander.mBron) return false;
        if (mKopie != Ander.mKopie) return false;

        return base.ContextEquals(Obj);
      }

      throw new DhException("Illegale aanroep van DhReOperatieKopieren.ContextEquals");
    }

    /// <summary>
    /// Base context copy through the private constructor, then both names.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieKopieren Object = new DhReOperatieKopieren(base.ContextCopy() as DhReOperatie);

      Object.mBron = mBron;
      Object.mKopie = mKopie;

      return Object;
    }

    /// <summary>
    /// Takes over both names and the base context; any other type throws.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieKopieren)
      {
        DhReOperatieKopieren Ander = Obj as DhReOperatieKopieren;
        mBron = Ander.mBron;
        mKopie = Ander.mKopie;
        base.ContextReplace(Obj);
        return;
      }

      throw new DhException("Illegale aanroep van DhReOperatieKopieren.ContextReplace");
    }

    /// <summary>
    /// Layout: version 1, target name, source name, then the base data. The target is written
    /// before the source, and Read must keep that order.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      const int Versie = 1;

      Bestand.Write(Versie);

      Bestand.Write(mKopie);
      Bestand.Write(mBron);

      base.Write(Bestand);
    }
    /// <summary>
    /// Only version 1 is accepted; anything else throws before a field is read.
    /// </summary>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();

      if (Versie < 1 || Versie > 1)
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieKopieren");

      if (Versie >= 1)
      {
        mKopie = Bestand.ReadString();
        mBron = Bestand.ReadString();
      }

      base.Read(Bestand);
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      const int Versie = 1;
      DhXml.XmlWriteVersion(Node, Versie);

      // The base part is written first so XmlRead finds it as the first child node.
      base.XmlWrite(Node);
      DhXml.XmlWriteAttribute(Node, "Bron", mBron);
      DhXml.XmlWriteAttribute(Node, "Kopie", mKopie);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Root = DhXml.XmlGetElement(Node);

      int Versie = DhXml.XmlReadVersion(Root, 1, mKlasseNaam);

      if (Versie >= 1)
      {
        base.XmlRead(Root.ChildNodes[0]);
        mBron = DhXml.XmlReadString(Root, "Bron", mKlasseNaam);
        mKopie = DhXml.XmlReadString(Root, "Kopie", mKlasseNaam);
      }
    }
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieKopieren");
      Console.Write("Naam van kopie variabele");
      Console.WriteLine(mKopie);
      Console.Write("Naam van bron variabele");
      Console.WriteLine(mBron);
      base.Dump();
    }

    /// <summary>
    /// Text form that the parsing constructor reads back.
    /// </summary>
    public override string ToString()
    {
      return "Kopieer " + mBron + " naar " + mKopie;
    }

    /// <summary>
    /// Both variables must already exist, and the stack trace is pushed with the target name. A
    /// collection source is copied through DhReVerzameling and assigned to the target directly. Any
    /// other value goes through ControleerEnZetWaarde, which can reject an incompatible value, and
    /// is then replaced by a copy made for the target's WaardeType.
    /// </summary>
    public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
    {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Kopie);

      DhReVariabele VanVariabele = RuntimeData.Variabelen[mBron];
      if (VanVariabele == null)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mBron + " variabele bestaat niet bij kopiëren";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }

      DhReVariabele KopieVariabele = RuntimeData.Variabelen[mKopie];
      if (KopieVariabele == null)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mKopie + " variabele bestaat niet bij kopiëren";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }

      // Collections skip the compatibility check that the other branch applies.
      if (DhReVerzameling.IsVerzameling(VanVariabele.Waarde))
      {
        DhReVerzameling LijstIntern = new DhReVerzameling(VanVariabele.Waarde);
        KopieVariabele.Waarde = LijstIntern.Copy();
      }
      else
      {
        if (!KopieVariabele.ControleerEnZetWaarde(VanVariabele.Waarde))
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = "Variabele " + KopieVariabele.Naam + " krijgt een niet-compatibele waarde";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        // The copy is made after the value passed the check, using the target's WaardeType.
        KopieVariabele.Waarde = DhWaarde.Copy(KopieVariabele.WaardeType, KopieVariabele.Waarde);
      }

      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true;
    }

    /// <summary>
    /// Reports one result for each name that is not a known variable; both names are checked even
    /// when the first fails.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      if (!Variabelen.Controleer(mBron))
      {
        LorsaLin.DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mBron + " variabele bij kopiëren bestaat niet";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }

      if (!Variabelen.Controleer(mKopie))
      {
        LorsaLin.DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mKopie + " variabele bij kopiëren bestaat niet";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
    }

    /// <summary>
    /// Search stops at the first matching name. Replace renames both names when both match:
    /// "Kopieer a naar a", renamed from a to b, becomes "Kopieer b naar b". Each call adds at most
    /// one result, and the base handling always follows.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string ZoekTekst = (string)ZoekenVervangenInfo.ZoekObject;

        bool Gevonden = DhBasisVariabelen.Compare(ZoekTekst, mKopie) == 0;
        if (!Gevonden)
        {
          Gevonden = DhBasisVariabelen.Compare(ZoekTekst, mBron) == 0;
        }

        if (Gevonden)
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        string ZoekTekst = (string)ZoekenVervangenInfo.ZoekObject;
        string VervangTekst = (string)ZoekenVervangenInfo.VervangObject;

        bool Gevonden = false;
        if (DhBasisVariabelen.Compare(ZoekTekst, mBron) == 0)
        {
          mBron = VervangTekst;
          Gevonden = true;
        }

        if (DhBasisVariabelen.Compare(ZoekTekst, mKopie) == 0)
        {
          mKopie = VervangTekst;
          Gevonden = true;
        }

        if (Gevonden)
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = ToString();
          Resultaten.Add(Resultaat);
        }
      }

      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
  };
}

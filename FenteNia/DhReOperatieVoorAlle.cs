/*
 * Repeats a nested list of recipe operations once for each element of a collection variable,
 * storing each element in turn in an indexer variable before the nested operations run. The
 * indexer and collection names form the operation's context, which is compared, copied and
 * replaced apart from the nested operations. The operation can be built from parsed text or
 * copied, and it is saved in binary and XML form. VoerUit runs the whole loop at once, while
 * Ontkever steps through it for the debugger. Ontkever keeps its position in a runtime object on
 * the runtime operation stack, so a paused loop can go on at the same element.
 */
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieVoorAlle : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name and passed to the XML read helpers for their error messages.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieVoorAlle";
    private string mVerzameling;
    private string mIndexer;
    private DhReOperaties mOperaties;

    public DhReOperatieVoorAlle()
    {
      mVerzameling = "";
      mIndexer = "";
      mOperaties = new DhReOperaties();
    }

    public DhReOperatieVoorAlle(System.Guid ObjectId)
      : base(ObjectId)
    {
      mVerzameling = "";
      mIndexer = "";
      mOperaties = new DhReOperaties();
    }

    public DhReOperatieVoorAlle(DhReOperatieVoorAlle Object)
      : base(Object)
    {
      mVerzameling = string.Copy(Object.mVerzameling);
      mIndexer = string.Copy(Object.mIndexer);
      mOperaties = new DhReOperaties(Object.mOperaties);
    }

    /// <summary>
    /// Used only by ContextCopy: takes over the ObjectId and the base context of the given
    /// operation, and starts with empty names and no nested operations.
    /// </summary>
    private DhReOperatieVoorAlle(DhReOperatie Operatie)
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mVerzameling = "";
      mIndexer = "";
      mOperaties = new DhReOperaties();
    }

    /// <summary>
    /// Drops the first nine characters of the first text line, which is the length of the "Voor elk
    /// " prefix that ToString writes. It then splits the text at " in ": the part before goes to
    /// the indexer and the part after to the collection. If " in " is missing, an error is reported
    /// and both names stay empty. A first line shorter than nine characters makes Substring throw.
    /// </summary>
    public DhReOperatieVoorAlle(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
    {
      mVerzameling = "";
      mIndexer = "";
      mOperaties = new DhReOperaties();
      VoorCommentaar[0] = VoorCommentaar[0].Substring(9);
      int keywordindex = Lezer.ZoekKeyword(VoorCommentaar, " in ");
      if (keywordindex < 0)
      {
        Lezer.MaakFoutmelding("Voor elk operatie zonder verzameling");
        return;
      }
      List<string> lioper = new List<string>();
      List<string> likeyw = new List<string>();
      Lezer.SplitsOpKeyword(VoorCommentaar, keywordindex, " in ", likeyw, lioper);
      mIndexer = Lezer.MaakVolledigeString(likeyw);
      mVerzameling = Lezer.MaakVolledigeString(lioper);
    }

    /// <summary>
    /// The name is fixed, and setting it always throws.
    /// </summary>
    public override string Naam
    {
      get
      {
        return "Herhaling";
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
        return "Voert herhalende operaties uit voor elk element uit een verzameling";
      }
    }

    public override DhReOperaties Operaties
    {
      get { return mOperaties; }
      set { mOperaties = value; }
    }

    public string Verzameling
    {
      get { return mVerzameling; }
      set { mVerzameling = value; }
    }

    public string Indexer
    {
      get { return mIndexer; }
      set { mIndexer = value; }
    }

    //
    // overridden virtual functions
    //
    public override bool Equals(IDhBasisObject obj)
    {
      // Two loops are equal only if their names are equal, the base parts are equal and their
      // nested operations are equal. Any other type is left to the base comparison.
      if (obj is DhReOperatieVoorAlle)
      {
        DhReOperatieVoorAlle other = obj as DhReOperatieVoorAlle;
        if (!ContextEquals(other))
        {
          return false;
        }
        if (!base.Equals(obj))
        {
          return false;
        }
        return other.Operaties.Equals(mOperaties);
      }
      return base.Equals(obj);
    }
    public override IDhBasisObject Copy()
    {
      return new DhReOperatieVoorAlle(this);
    }

    /// <summary>
    /// Compares only the indexer, the collection and the base context, not the nested operations.
    /// Calling it with any other type throws.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVoorAlle)
      {
        DhReOperatieVoorAlle obj = Obj as DhReOperatieVoorAlle;
        if (mIndexer != obj.mIndexer)
        {
          return false;
        }
        if (mVerzameling != obj.mVerzameling)
        {
          return false;
        }
        return base.ContextEquals(Obj);
      }
      throw new DhException("Illegale aanroep van DhReOperatieVoorAlle.ContextEquals");
    }
    /// <summary>
    /// Gives a new loop with the same context and an empty list of nested operations.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieVoorAlle result = new DhReOperatieVoorAlle(base.ContextCopy() as DhReOperatie);
      result.mIndexer = mIndexer;
      result.mVerzameling = mVerzameling;
      return result;
    }
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVoorAlle)
      {
        DhReOperatieVoorAlle obj = Obj as DhReOperatieVoorAlle;
        mIndexer = obj.mIndexer;
        mVerzameling = obj.mVerzameling;
        base.ContextReplace(Obj);
        return;
      }
      throw new DhException("Illegale aanroep van DhReOperatieVoorAlle.ContextReplace");
    }

    /// <summary>
    /// Writes version 1, then the collection, the indexer, the nested operations and last the base
    /// part. Read takes them back in exactly this order.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int versie = 1;
      Bestand.Write(versie);
      Bestand.Write(mVerzameling);
      Bestand.Write(mIndexer);
      mOperaties.Write(Bestand);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      int version = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number throws before anything is read.
      if ((version < 1) || (version > 1))
      {
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieVoorAlle");
      }
      if (version >= 1)
      {
        mVerzameling = Bestand.ReadString();
        mIndexer = Bestand.ReadString();
        mOperaties.Read(Bestand);
      }
      base.Read(Bestand);
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      // The base part is written first into this element, so XmlRead expects it as child 0 and the
      // "Operaties" element as child 1.
      XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(node, 1);
      base.XmlWrite(node);
      DhXml.XmlWriteAttribute(node, "Verzameling", mVerzameling);
      DhXml.XmlWriteAttribute(node, "Indexer", mIndexer);
      XmlElement node1 = DhXml.XmlCreateElement(node, "Operaties");
      mOperaties.XmlWrite(node1);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement el = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(el, 1, mKlasseNaam) >= 1)
      {
        base.XmlRead(el.ChildNodes[0]);
        mVerzameling = DhXml.XmlReadString(el, "Verzameling", mKlasseNaam);
        mIndexer = DhXml.XmlReadString(el, "Indexer", mKlasseNaam);
        XmlElement node1 = DhXml.XmlGetElement(el, 1, "Operaties", mKlasseNaam);
        mOperaties.XmlRead(node1.ChildNodes[0]);
      }
    }

    public override void Dump()
    {
      System.Console.Write("Object: ");
      System.Console.WriteLine("DhReOperatieVoorAlle");
      System.Console.Write("Verzameling: ");
      System.Console.WriteLine(mVerzameling);
      System.Console.Write("Indexer: ");
      System.Console.WriteLine(mIndexer);
      System.Console.Write("Current index: ");
      mOperaties.Dump();
      base.Dump();
    }
    public override string ToString()
    {
      return "Voor elk " + mIndexer + " in " + mVerzameling;
    }
    /// <summary>
    /// Every return path pops the stack trace entry pushed here. A missing collection value or a
    /// value that is not a collection gives a failed result and returns false. Otherwise the
    /// elements from StartIndex through EindIndex, both included, are handled in turn; with
    /// StartIndex 1 and EindIndex 3 the body runs three times, and with EindIndex below StartIndex
    /// it does not run at all.
    /// </summary>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Verzameling);
      object obj = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
      if (obj == null)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVerzameling + " variabele zonder waarde bij herhaling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      if (!DhReVerzameling.IsVerzameling(obj))
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij herhaling";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      DhReVerzameling verzameling = new DhReVerzameling(obj);
      // Called before StartIndex, EindIndex and the elements are read.
      verzameling.MaakLijstIndienNodig();
      int index;
      for (index = verzameling.StartIndex; index <= verzameling.EindIndex; ++index)
      {
        // The indexer variable must exist; Controleer reports the case where it does not.
        RuntimeData.Variabelen[mIndexer].Waarde = verzameling[index];
        // If a nested operation fails, false is returned with the result that the nested
        // operations left behind. If the recipe has ended, the loop stops early and returns true.
        if (!mOperaties.VoerUit(RuntimeData))
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        if (RuntimeData.ReceptEinde)
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return true;
        }
      }
      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true;
    }
    /// <summary>
    /// Adds one failed result for each missing variable and goes on checking the nested operations,
    /// so all the problems are gathered in one pass.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      if (!Variabelen.Controleer(mVerzameling))
      {
        DhResultaat re = new DhResultaat();
        re.Resultaat = false;
        re.Melding = mVerzameling + " variabele van herhaling bestaat niet";
        re.Object = this;
        Resultaten.Add(re);
      }
      if (!Variabelen.Controleer(mIndexer))
      {
        DhResultaat re = new DhResultaat();
        re.Resultaat = false;
        re.Melding = mIndexer + " variabele van herhaling bestaat niet";
        re.Object = this;
        Resultaten.Add(re);
      }
      mOperaties.Controleer(Resultaten, Variabelen);
    }

    /// <summary>
    /// The debugger variant of VoerUit. Until the debugger has found its begin point,
    /// RunTimeOperatie stays null and the body runs once without setting the indexer, so the nested
    /// operations can search for that point. Once the point is found, the loop's state comes from
    /// the runtime operation stack.
    /// </summary>
    public override bool Ontkever(DhReDebug DebugInfo)
    {
      DhReRuntimeRecept RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
      DhReRuntimeOperatieVoorAlle RunTimeOperatie = null;

      object obj = RuntimeData.Variabelen.GeefWaarde(mVerzameling);
      if (DebugInfo.BeginGevonden)
      {
        DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, "vooralle", "");
        if (obj == null)
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mVerzameling + " variabele zonder waarde bij herhaling";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        if (!DhReVerzameling.IsVerzameling(obj))
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mVerzameling + " variabele van verkeerd type bij herhaling";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }

        // If this loop is already on top of the runtime stack, a paused run goes on from its
        // stored index. Otherwise a fresh state starting at StartIndex is pushed.
        if (RuntimeData.TopOperatie() == this)
        {
          RunTimeOperatie = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieVoorAlle;
        }
        else
        {
          RunTimeOperatie = new DhReRuntimeOperatieVoorAlle(this);
          RunTimeOperatie.Collectie = new DhReVerzameling(obj);
          RunTimeOperatie.Collectie.MaakLijstIndienNodig();
          RunTimeOperatie.CurrentIndex = RunTimeOperatie.Collectie.StartIndex;
          RuntimeData.PushOperatie(RunTimeOperatie);
        }
        DhStackTrace.Pop(RuntimeData.Resultaat);
      }
      // A null state lets the body run once for the begin-point search.
      while (RunTimeOperatie == null || RunTimeOperatie.CurrentIndex <= RunTimeOperatie.Collectie.EindIndex)
      {
        if (RunTimeOperatie != null)
        {
          RuntimeData.Variabelen[mIndexer].Waarde = RunTimeOperatie.Collectie[RunTimeOperatie.CurrentIndex];
        }
        if (!mOperaties.Ontkever(DebugInfo))
        {
          return false;
        }
        // The begin point is still not found, so true is returned and the caller's search goes on.
        if (!DebugInfo.BeginGevonden)
        {
          return true;
        }
        // The debugger has stopped here, so the runtime state stays on the stack and the next call
        // goes on at the same index.
        if (DebugInfo.EindeGevonden)
        {
          return true;
        }
        // Read again, because the nested operations may have changed the call stack. After that,
        // this loop must be on top of the runtime stack, or the method throws.
        RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
        if (RuntimeData.ReceptEinde)
        {
          return true;
        }
        if (RuntimeData.TopOperatie() == this)
        {
          RunTimeOperatie = RuntimeData.TopRuntimeOperatie() as DhReRuntimeOperatieVoorAlle;
        }
        else
        {
          throw new DhException("Er klopt geen bal meer van de debug runtime stack");
        }
        ++RunTimeOperatie.CurrentIndex;
      }
      // The state is popped only when one was used, so a call that found no begin point leaves the
      // stack unchanged.
      if (RunTimeOperatie != null)
      {
        RuntimeData.PopOperatie();
      }
      return true;
    }
    /// <summary>
    /// For a variable search, one result is added if the name matches either the indexer or the
    /// collection. For a rename, each name that matches is replaced and one result is added, whose
    /// message shows the names after the rename. In both cases the base handling runs afterwards.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string zoekobject = (string)ZoekenVervangenInfo.ZoekObject;
        bool doeat = (DhBasisVariabelen.Compare(zoekobject, mIndexer) == 0);
        if (!doeat)
        {
          doeat = (DhBasisVariabelen.Compare(zoekobject, mVerzameling) == 0);
        }
        if (doeat)
        {
          DhResultaat result = new DhResultaat();
          result.Object = this;
          result.Melding = ToString();
          Resultaten.Add(result);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        string vervang = (string)ZoekenVervangenInfo.ZoekObject;
        string sluit = (string)ZoekenVervangenInfo.VervangObject;
        bool doeat = false;
        if (DhBasisVariabelen.Compare(vervang, mVerzameling) == 0)
        {
          mVerzameling = sluit;
          doeat = true;
        }
        if (DhBasisVariabelen.Compare(vervang, mIndexer) == 0)
        {
          mIndexer = sluit;
          doeat = true;
        }
        if (doeat)
        {
          DhResultaat result = new DhResultaat();
          result.Object = this;
          result.Melding = ToString();
          Resultaten.Add(result);
        }
      }
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
  }
}

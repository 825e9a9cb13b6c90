/*
 * Runs another recipe as one operation of the current recipe, using a document reference to the
 * called recipe and a variable mapping between caller and callee. VoerUit resolves the referenced
 * recipe through GeefRecept and gives it a fresh runtime that shares the caller's object model. It
 * then copies mapped inputs in through VerwerkInvoer, executes the recipe, and copies mapped
 * outputs back through VerwerkUitvoer. Ontkever follows the same path step by step under the
 * debugger, pushing and popping frames on the debug call stack. The operation persists itself as
 * binary (version 5), XML (version 4) and the text line "Voer recept <name> uit", and it still
 * reads older versions.
 */
using LorsaLin;
using DhDocument;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace FenteNia
{
  /// <summary>
  /// Operation type that executes a referenced recipe. Equality, context copying and persistence
  /// cover both the recipe reference and the variable mapping.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReOperatieVoerUit : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name and as the class name in XmlRead's version and element checks.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieVoerUit";
    private const string mPrefix = "FenteNiaPlugin";
    /// <summary>
    /// Reference to the called recipe's document. Its Document may be null, in which case
    /// GeefRecept reports "Kan recept niet vinden" and the file-related methods do nothing.
    /// </summary>
    DhBasisDocumentReferentie mReceptReferentie;
    /// <summary>
    /// Indexed by a called-recipe variable name, it yields the caller-side string: an expression
    /// evaluated for inputs, or a caller variable name for outputs. Entries expose Bron (the callee
    /// variable) and Doel (the caller side).
    /// </summary>
    DhReVariabelenMapping mVarMapping;

    public DhReOperatieVoerUit()
    {
      mReceptReferentie = new DhBasisDocumentReferentie();
      mVarMapping = new DhReVariabelenMapping();
    }
    public DhReOperatieVoerUit(Guid ObjectId)
      : base(ObjectId)
    {
      mReceptReferentie = new DhBasisDocumentReferentie();
      mVarMapping = new DhReVariabelenMapping();
    }

    /// <summary>
    /// Copy constructor; builds a new reference and a new mapping from the source's through their
    /// own copy constructors.
    /// </summary>
    public DhReOperatieVoerUit(DhReOperatieVoerUit Object) : base(Object)
    {
      mReceptReferentie = new DhBasisDocumentReferentie(Object.mReceptReferentie);
      mVarMapping = new DhReVariabelenMapping(Object.mVarMapping);
    }

    /// <summary>
    /// Used only by ContextCopy: takes the identity and context of a base-class copy and starts
    /// with an empty reference and mapping.
    /// </summary>
    private DhReOperatieVoerUit(DhReOperatie Operatie)
    {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);

      mReceptReferentie = new DhBasisDocumentReferentie();
      mVarMapping = new DhReVariabelenMapping();
    }

    /// <summary>
    /// Parses the text form written by Write(TextWriter). VoorCommentaar holds the operation's text
    /// lines and is modified in place. Its first line must begin with "Voer recept ".
    /// </summary>
    public DhReOperatieVoerUit(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
    {
      mReceptReferentie = new DhBasisDocumentReferentie();
      mVarMapping = new DhReVariabelenMapping();
      
      // Example: "Voer recept a.rcp uit" becomes "a.rcp uit".
      VoorCommentaar[0] = VoorCommentaar[0].Substring("Voer recept ".Length);

      int liReceptIndex = Lezer.ZoekKeyword(VoorCommentaar, " uit uit ");
      List<string> receptNaam = new List<string>();
      // Without the " uit uit " keyword, the name is all lines minus the trailing " uit" on the
      // last line. That line must be at least 4 characters long, or Substring throws.
      if(liReceptIndex < 0)
      {
        int liIndex = VoorCommentaar.Count - 1;
        int liNieuweLengte = VoorCommentaar[liIndex].Length - 4;
        // Continuing the example, "a.rcp uit" loses its last 4 characters and becomes "a.rcp".
        VoorCommentaar[liIndex] = VoorCommentaar[liIndex].Substring(0, liNieuweLengte);
        receptNaam = VoorCommentaar;
      }
      else
      {
        List<string> resterend = new List<string>();
        // Only the part before the keyword becomes the name; the rest collected in resterend is
        // not used.
        Lezer.SplitsOpKeyword(VoorCommentaar, liReceptIndex, " uit uit ", receptNaam, resterend);

      }
      // The reference gets a new document that carries only the parsed file name; the recipe
      // content is resolved later through GeefRecept.
      FenteNiaDocument doc = new FenteNiaDocument();
      doc.BestandsNaam = Lezer.MaakVolledigeString(receptNaam);
      mReceptReferentie.Document = doc;
    }

    public override string Naam
    {
      get { return "Voer Uit"; }
    }

    public override string HelpTekst
    {
      get { return "Voert een ander recept uit"; }
    }

    public DhBasisDocumentReferentie ReceptReferentie
    {
      get { return mReceptReferentie; }
      set { mReceptReferentie = value; }
    }

    public override DhReVariabelenMapping VarMapping
    {
      get { return mVarMapping; }
      set { mVarMapping = value; }
    }

    /// <summary>
    /// Two operations of this type are equal only when the base part, the reference and the mapping
    /// all match. Other types fall back to the base comparison.
    /// </summary>
    public override bool Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieVoerUit)
      {
        if (!base.Equals(obj))
          return false;

        DhReOperatieVoerUit leReOperatieVoerUit = obj as DhReOperatieVoerUit;
        if (!leReOperatieVoerUit.mReceptReferentie.Equals(mReceptReferentie))
          return false;

        return (leReOperatieVoerUit.VarMapping.Equals(mVarMapping));
      }
      return base.Equals(obj);
    }
    public override IDhBasisObject Copy()
    {
      return new DhReOperatieVoerUit(this);
    }
    /// <summary>
    /// Compares the recipe reference's context and then the base context; the mapping is not
    /// compared here (ReceptEquals adds it). Throws for any other type.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVoerUit)
      {
        if (!(Obj as DhReOperatieVoerUit).mReceptReferentie.ContextEquals(mReceptReferentie))
          return false;

        return base.ContextEquals(Obj);
      }
      throw new DhException("Illegale aanroep van DhReOperatieVoerUit.ContextEquals");
    }

    /// <summary>
    /// The copy takes its base context from base.ContextCopy and the reference's context copy; its
    /// mapping is the empty one from the private constructor.
    /// </summary>
    public override IDhBasisObject ContextCopy()
    {
      DhReOperatieVoerUit operatie = new DhReOperatieVoerUit(base.ContextCopy() as DhReOperatie);
      operatie.mReceptReferentie = mReceptReferentie.ContextCopy() as DhBasisDocumentReferentie;
      return operatie;
     
    }

    /// <summary>
    /// Replaces the reference's context before the base context; throws for any other type.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieVoerUit)
      {
        DhReOperatieVoerUit operatie = Obj as DhReOperatieVoerUit;
        mReceptReferentie.ContextReplace(operatie.mReceptReferentie);
        base.ContextReplace(Obj);
      }
      else
        throw new DhException("Illegale aanroep van DhReOperatieVoerUit.ContextReplace");
    }

    /// <summary>
    /// Field order here must match Read: version, reference, mapping, base.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int versie = 5;
      Bestand.Write(versie);
      
      mReceptReferentie.Write(Bestand);
      mVarMapping.Write(Bestand);
      
      base.Write(Bestand);
    }

    /// <summary>
    /// Accepts versions 1 to 5 and skips fields that older versions stored but that are no longer
    /// kept.
    /// </summary>
    public override void Read(BinaryReader Bestand)
    {
      // Lees de versie
      int versie = Bestand.ReadInt32();
      if (versie < 1 || versie > 5)
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieVoerUit");

      // Versions 3 and 4 store an extra string before the reference; it is read and discarded.
      if (versie >= 3 && versie <= 4)
        Bestand.ReadString();

      // Version 1 stores a string instead of the reference. It is thrown away and the existing
      // reference is kept.
      if (versie >= 2)
      {
        mReceptReferentie.Read(Bestand);
      }
      else
        Bestand.ReadString();//wegwerp

      // Always true after the range check, so every accepted version reads the mapping.
      if (versie >= 1)
      {
        mVarMapping.Read(Bestand);
      }

      base.Read(Bestand);
    }

    /// <summary>
    /// Child order matters to XmlRead: base node at index 0, "Recept" at index 1, "VarMapping" at
    /// index 2.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement xmlExterneOperatie = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(xmlExterneOperatie, 4);

      base.XmlWrite(xmlExterneOperatie);

      XmlElement xmlRecept = DhXml.XmlCreateElement(xmlExterneOperatie, "Recept");
      mReceptReferentie.XmlWrite(xmlRecept);

      XmlElement xmlVarmapping = DhXml.XmlCreateElement(xmlExterneOperatie, "VarMapping");
      mVarMapping.XmlWrite(xmlVarmapping);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement xmlExterneOperatie = DhXml.XmlGetElement(Node);
      int versie = DhXml.XmlReadVersion(xmlExterneOperatie, 4, mKlasseNaam);

      // Index 0 holds the base node. For version 2 and up, Recept is at 1 and VarMapping at 2; for
      // version 1, VarMapping is at 1.
      int liIndex = 1;
      if (versie >= 2)
      {
        XmlElement xmlRecept = DhXml.XmlGetElement(xmlExterneOperatie, liIndex++, "Recept",
          mKlasseNaam);
        // The reference is stored as the first child of the "Recept" element; the mapping is
        // stored the same way under "VarMapping".
        mReceptReferentie.XmlRead(xmlRecept.ChildNodes[0]);
      }
      else
        mReceptReferentie = new DhBasisDocumentReferentie();

      if (versie >= 1)
      {
        base.XmlRead(xmlExterneOperatie.ChildNodes[0]);

        XmlElement xmlVarmapping = DhXml.XmlGetElement(xmlExterneOperatie, liIndex,
          "VarMapping", mKlasseNaam);
        mVarMapping.XmlRead(xmlVarmapping.ChildNodes[0]);
      }

      // Version 3 also stored a "NameSpaceClass" string; it is read and ignored.
      if (versie == 3)
        DhXml.XmlReadString(xmlExterneOperatie, "NameSpaceClass", mKlasseNaam);
    }

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieVoerUit");
      
      Console.Write("Recept:");
      mReceptReferentie.Dump();
      Console.Write("Parameter mapping: ");
      mVarMapping.Dump();

      base.Dump();
    }

    /// <summary>
    /// Writes the header line with the full stored file name (empty without a document), followed
    /// by the mapping lines one level deeper. ReadText and the parsing constructor read this back.
    /// </summary>
    public override void Write(TextWriter Schrijver, int Nivo)
    {
      string receptNaam = "";
      if (mReceptReferentie.Document != null)
      {
        receptNaam = mReceptReferentie.Document.BestandsNaam;
      }
      WriteBegin(Schrijver);
      Schrijver.WriteTabs(Nivo);
      Schrijver.Write("Voer recept " + receptNaam + " uit");
      this.WriteEnd(Schrijver);
      mVarMapping.Write(Schrijver, Nivo + 1);
    }

    /// <summary>
    /// The header has already been parsed by the constructor; only the mapping lines remain and are
    /// read into this operation.
    /// </summary>
    public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
    {
      DhResultaat resultaat = Lezer.LeesVarMappingRegel(this);
      return resultaat;
    }

    /// <summary>
    /// Shows only the file name without directory or extension, e.g. "sub/a.rcp" gives "Voer recept
    /// a uit".
    /// </summary>
    public override string ToString()
    {
      string receptNaam = "";
      if (mReceptReferentie.Document != null)
      {
        receptNaam = mReceptReferentie.Document.BestandsNaam;
        receptNaam = Path.GetFileNameWithoutExtension(receptNaam);
      }
      return "Voer recept " + receptNaam + " uit";
    }

    /// <summary>
    /// ContextEquals throws for any other type, so the cast below is non-null. Mappings must match
    /// entry by entry in the same order.
    /// </summary>
    public override bool ReceptEquals(DhReOperatie Operatie)
    {
      if (!ContextEquals(Operatie))
        return false;
      DhReOperatieVoerUit operatie = Operatie as DhReOperatieVoerUit;
      if (mVarMapping.Count != operatie.mVarMapping.Count)
        return false;

      for (int i = 0; i < mVarMapping.Count; i++)
      {
        if (!mVarMapping[i].ContextEquals(operatie.mVarMapping[i]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Resolves and runs the called recipe. On failure the caller's Resultaat describes the error
    /// and false is returned.
    /// </summary>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
      string receptNaam = "";
      DhResultaten resultaten = new DhResultaten();

      DhReRecept recept = GeefRecept(ref receptNaam, resultaten);

      if (DhStackTrace.Filter.HasFlag(DhStackTrace.LogFilter.Recepten))
      {
        DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, receptNaam);
      }

      if (recept == null)
      {
        // GeefRecept adds exactly one result whenever it returns null, so index 0 exists.
        RuntimeData.Resultaat = resultaten[0];
        return false;
      }

      // The callee gets its own variables but shares the caller's object model and used
      // references.
      DhReRuntimeRecept runtimeRecept = new DhReRuntimeRecept(recept);
      runtimeRecept.InitialiseerObjectModel(RuntimeData.ObjectenModel, RuntimeData.GebruikteReferenties);

      bool result = VerwerkInvoer(RuntimeData, runtimeRecept, receptNaam);
      if (!result)
        return false;

      result = recept.VoerUit(runtimeRecept);

      // The callee's failure is reported as the caller's, attributed to this operation, with the
      // recipe name appended.
      if (!result)
      {
        RuntimeData.Resultaat = runtimeRecept.Resultaat;
        RuntimeData.Resultaat.Object = this;
        RuntimeData.Resultaat.Melding += " in recept " + receptNaam;
        if (DhStackTrace.Filter.HasFlag(DhStackTrace.LogFilter.Recepten))
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
        }
        
        return false;
      }
      // Outputs are copied back only after the called recipe has run successfully.
      result = VerwerkUitvoer(RuntimeData, runtimeRecept, receptNaam);
      if(!result)
      {
        if (DhStackTrace.Filter.HasFlag(DhStackTrace.LogFilter.Recepten))
        {
          DhStackTrace.Pop(RuntimeData.Resultaat);
        }
        return false;
      }
      if (DhStackTrace.Filter.HasFlag(DhStackTrace.LogFilter.Recepten))
      {
        DhStackTrace.Pop(RuntimeData.Resultaat);
      }
      return result;
    }

    /// <summary>
    /// Reports problems without running anything: an unresolvable recipe, mapped callee variables
    /// the recipe lacks, and caller expressions that fail to check.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      string receptNaam = "";
      DhReRecept recept = GeefRecept(ref receptNaam, Resultaten);
      
      for (int i = 0; i < mVarMapping.Count; i++)
      {
        // Callee names can be checked only when the recipe resolved, but every Doel expression is
        // still checked against the caller's variables.
        if (recept != null)
        {
          if (!recept.Variabelen.Controleer(mVarMapping[i].Bron))
          {
            DhResultaat resultaat = new DhResultaat();
            resultaat.Resultaat = false;
            resultaat.Melding = mVarMapping[i].Bron + " variabele van Voer " + receptNaam + " uit operatie bestaat niet";
            resultaat.Object = this;
            Resultaten.Add(resultaat);
          }
        }
        string expres = mVarMapping[i].Doel;
        DhReEval eval = new DhReEval();
        eval.Expressie = expres;
        eval.Variabelen = Variabelen;
        if (!eval.Controleer())
        {
          DhResultaat resultaat = eval.Resultaat;
          resultaat.Melding += " in Voer uit operatie";
          resultaat.Object = this;
          Resultaten.Add(resultaat);
        }
      }
      if (mReceptReferentie.Document == null)
        return;
      // The file name is reported as not relative when GeefRelatiefPad returns its full path
      // unchanged.
      string volledigPad = DhBestandsSysteem.GeefVolledigPad(mReceptReferentie.Document.BestandsNaam);
      if (volledigPad == DhBestandsSysteem.GeefRelatiefPad(volledigPad))
      {
        DhResultaat resultaat = new DhResultaat();
        resultaat.Resultaat = false;
        resultaat.Melding = mReceptReferentie.Document.BestandsNaam + " is geen relatief pad!";
        resultaat.Object = this;
        Resultaten.Add(resultaat);
      }
      
    }

    /// <summary>
    /// Debugger counterpart of VoerUit, with three cases. If the begin marker was already found, it
    /// steps into the called recipe. If this is the operation being searched for, it resumes inside
    /// the called recipe. Otherwise it does nothing and returns true.
    /// </summary>
    public override bool Ontkever(DhReDebug DebugInfo)
    {
      DhResultaten resultaten = new DhResultaten();
      if (DebugInfo.BeginGevonden)
      {
        #region Zoek operatie gemarkeerd met beginmarker
        string receptNaam = "";
        // The caller's runtime is the top frame of the debug call stack.
        DhReRuntimeRecept runtimeData1 = DebugInfo.CallStack.Last.RuntimeData;

        DhReRecept receptTeUitvoeren = GeefRecept(ref receptNaam, resultaten);

        DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam,receptNaam);

        if (receptTeUitvoeren == null)
        {
          runtimeData1.Resultaat = resultaten[0];
          DhStackTrace.Pop(runtimeData1.Resultaat);
          return false;
        }

        // The callee's variables are initialised before its runtime is built; the runtime's
        // variables are initialised again after the inputs are copied.
        receptTeUitvoeren.Variabelen.InitialiseerWaarden();
        DhReRuntimeRecept runtimeData2 = new DhReRuntimeRecept(receptTeUitvoeren);
        runtimeData2.InitialiseerObjectModel(runtimeData1.ObjectenModel, runtimeData1.GebruikteReferenties);
        if(!VerwerkInvoer(runtimeData1,runtimeData2,receptNaam))
        {
          DhStackTrace.Pop(runtimeData1.Resultaat);
          return false;
        }
        // Pushes the called recipe with this operation as the caller, so the nested operations are
        // debugged inside their own frame.
        DebugInfo.Push(receptTeUitvoeren, runtimeData2, this);
        runtimeData2.Variabelen.InitialiseerWaarden();

        if (!receptTeUitvoeren.Operaties.Ontkever(DebugInfo))
        {
          runtimeData1.Resultaat = runtimeData2.Resultaat;
          runtimeData1.Resultaat.Melding += " in recept " + receptNaam;
          DhStackTrace.Pop(runtimeData1.Resultaat);
          return false;
        }

        // When the end marker lies inside the called recipe, this returns with the callee's frame
        // still on the debug stack and its outputs not yet copied back.
        if(DebugInfo.EindeGevonden)
        {
          DhStackTrace.Pop(runtimeData1.Resultaat);
          return true;
        }
        else
        {
          // A step-in must stop inside the called recipe; reaching here without an end is treated
          // as an error.
          if(DebugInfo.StepType == DhReDebugStepType.StepIn)
          {
            throw new DhException("Instappen levert geen einde op bij debuggen");
          }
        }
        // The callee has finished. Its frame is popped, and a step-over at the begin level becomes
        // a step-in so that debugging stops at the next operation.
        DebugInfo.Pop();
        runtimeData1 = DebugInfo.CallStack.Last.RuntimeData;
        if(DebugInfo.StepType == DhReDebugStepType.StepOver && DebugInfo.IsBeginNivo)
        {
          DebugInfo.StepType = DhReDebugStepType.StepIn;
        }


        if(!VerwerkUitvoer(runtimeData1,runtimeData2,receptNaam))
        {
          DhStackTrace.Pop(runtimeData1.Resultaat);
          return false;
        }

        DhStackTrace.Pop(runtimeData1.Resultaat);
        #endregion
      }
      else if (DebugInfo.ZoekOperatie.ObjectId == ObjectId)
      {
        #region Zoek operatie gemarkeerd met einde marker
        DhReRuntimeRecept runtimeData;
        // Resumes the called recipe from the frame that was kept on the debug stack.
        DhReRecept teDebuggenRecept = DebugInfo.StepIn(out runtimeData);
        if (!teDebuggenRecept.Operaties.Ontkever(DebugInfo))
          return false;
        if (!DebugInfo.BeginGevonden)
          throw new DhException("Het begin van te debuggen operatie kan niet meer gevonden worden");
        // Without an end inside the callee it ran to completion. Its frame is popped and its
        // outputs go to the frame above. GeefRecept is called only to get the name; its results
        // are ignored.
        if(!DebugInfo.EindeGevonden)
        {
          DebugInfo.Pop();
          DhReRuntimeRecept erBoven = DebugInfo.CallStack.Last.RuntimeData;
          string receptNaam = "";
          
          GeefRecept(ref receptNaam, resultaten);
          if(!VerwerkUitvoer(erBoven,runtimeData,receptNaam))
          {
            return false;
          }
          if(DebugInfo.StepType == DhReDebugStepType.StepOut && DebugInfo.IsBovenBeginNivo)
          {
            DebugInfo.StepType = DhReDebugStepType.StepIn;
          }
        }
        #endregion
      }
      else
      {
        return true;
      }
      return true;
    }

    /// <summary>
    /// Unresolvable recipes are skipped silently; their results are discarded.
    /// </summary>
    public override void GeefGebruikteRecepten(DhReRecepten Recepten)
    {
      string receptNaam = "";
      DhResultaten resultaten = new DhResultaten();

      DhReRecept recept = GeefRecept(ref receptNaam, resultaten);
      if (recept != null)
        recept.GeefGebruikteRecepten(Recepten);
    }

    public override void GeefGebruikteBestanden(List<string> Bestanden, DhReVariabelen Variabelen, bool FilterDubbele)
    {
      // The name is lower-cased so duplicate filtering ignores case; without a document nothing
      // is added.
      if (mReceptReferentie.Document == null)
        return;
      string bestandsNaam = mReceptReferentie.Document.BestandsNaam.ToLower();
      if (FilterDubbele)
      {
        if (Bestanden.IndexOf(bestandsNaam) >= 0)
          return;
      }
      Bestanden.Add(bestandsNaam);

    }

    /// <summary>
    /// Searching stops at the first mapping whose Doel mentions the variable, giving at most one
    /// result. Replacing rewrites every matching Doel and also adds one result. The base class then
    /// handles its own part for every action.
    /// </summary>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      // Voor het recept wordt de reguliere referentie gebruikt voor vervangen, zoeken niet

      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string zoekNaam = (string)ZoekenVervangenInfo.ZoekObject;
        DhReEval eval = new DhReEval();
        bool gevonden = false;
        for (int i = 0; i < mVarMapping.Count && !gevonden; i++)
        {
          DhReVariabeleMapping varMapping = mVarMapping[i];
          eval.Expressie = varMapping.Doel;
          gevonden = eval.ZoekVariabele(zoekNaam);
        }

        if (gevonden)
        {
          DhResultaat resultaat = new DhResultaat();
          resultaat.Object = this;
          resultaat.Melding = ToString();
          Resultaten.Add(resultaat);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        string zoekObject = (string)ZoekenVervangenInfo.ZoekObject;
        string vervangObject = (string)ZoekenVervangenInfo.VervangObject;
        bool gevonden = false;
        DhReEval eval = new DhReEval();

        for (int i = 0; i < mVarMapping.Count; i++)
        {
          DhReVariabeleMapping varMapping = mVarMapping[i];
          eval.Expressie = varMapping.Doel;
          if (eval.VervangVariabele(zoekObject, vervangObject))
          {
            // VervangVariabele changes the evaluator's expression; it must be written back into
            // the mapping entry to take effect.
            varMapping.Doel = eval.Expressie;
            gevonden = true;
          }
        }

        if (gevonden)
        {
          DhResultaat resultaat = new DhResultaat();
          resultaat.Object = this;
          resultaat.Melding = ToString();
          Resultaten.Add(resultaat);
        }
      }

      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }

    /// <summary>
    /// Evaluates the caller-side expression mapped to VarNaam in the caller's variables. It returns
    /// null both when nothing is mapped and when evaluation fails; only the failure also sets
    /// RuntimeData.Resultaat.
    /// </summary>
    private object GeefVariabeleWaarde(string VarNaam, DhReRuntimeRecept RuntimeData)
    {
      string expr = mVarMapping[VarNaam];
      if (string.IsNullOrEmpty(expr))
      {
        return null;
      }
      DhReEval eval = new DhReEval();
      eval.Expressie = expr;
      eval.Variabelen = RuntimeData.Variabelen;

      if (!eval.VoerUit())
      {
        RuntimeData.Resultaat = eval.Resultaat;
        RuntimeData.Resultaat.Melding += " bij aanroep recept";
        RuntimeData.Resultaat.Object = this;
        return null;
      }
      return eval.Uitkomst;
    }
    /// <summary>
    /// ReceptNaam is set only when a document exists. Each null return adds exactly one result; the
    /// second kind names the full path.
    /// </summary>
    private DhReRecept GeefRecept(ref string ReceptNaam, DhResultaten Resultaten)
    {
      if (mReceptReferentie.Document == null)
      {
        DhResultaat res = new DhResultaat();
        res.Resultaat = false;
        res.Melding = "Kan recept niet vinden";
        res.Object = this;
        Resultaten.Add(res);
        return null;
      }
      ReceptNaam = mReceptReferentie.Document.BestandsNaam;
      // Loads the referenced content by document type and recipe type names; anything that is not
      // a DhReRecept counts as not found.
      DhReRecept recept = mReceptReferentie.GeefInhoud("FenteNia.FenteNiaDocument", "FenteNia.DhReRecept") as DhReRecept;

      if (recept == null)
      {
        DhResultaat res = new DhResultaat();
        res.Resultaat = false;
        res.Melding = "Kan recept " + DhBestandsSysteem.GeefVolledigPad(ReceptNaam) + " niet vinden";
        res.Object = this;
        Resultaten.Add(res);
      }
      return recept;
    }
    /// <summary>
    /// For each input variable of the callee, sets its value from the caller's mapped expression,
    /// checking that the types are compatible.
    /// </summary>
    private bool VerwerkInvoer(DhReRuntimeRecept BovenRuntimeData, DhReRuntimeRecept OnderRuntimeData, string ReceptNaam)
    {
      for (int i = 0; i < OnderRuntimeData.Variabelen.Count; i++)
      {
        // Evaluated for every callee variable, although only input variables use the value.
        object waarde = GeefVariabeleWaarde(OnderRuntimeData.Variabelen[i].Naam, BovenRuntimeData);

        if (OnderRuntimeData.Variabelen[i].IsInvoer)
        {
          // An undetermined type is inferred first from the value. If still undetermined, for
          // example with a null value, the mapping string is looked up as a caller variable name
          // and that variable's type is used.
          if (OnderRuntimeData.Variabelen[i].WaardeType == eItemWaardeType.DhOnbepaald)
          {
            OnderRuntimeData.Variabelen[i].WaardeType = DhWaarde.WaardeToType(waarde);
          }
          if (OnderRuntimeData.Variabelen[i].WaardeType == eItemWaardeType.DhOnbepaald)
          {
            // Kijk naar runtimedata geheel
            string mapping = mVarMapping[OnderRuntimeData.Variabelen[i].Naam];
            if (mapping != null)
            {
              DhReVariabele variabele = BovenRuntimeData.Variabelen[mapping];
              if (variabele != null)
                OnderRuntimeData.Variabelen[i].WaardeType = variabele.WaardeType;
            }
          }

          // A failed compatibility check stops the transfer; inputs already set stay set.
          if (!OnderRuntimeData.Variabelen[i].ControleerEnZetWaarde(waarde))
          {
            BovenRuntimeData.Resultaat = new DhResultaat();
            BovenRuntimeData.Resultaat.Resultaat = false;
            BovenRuntimeData.Resultaat.Melding = "Variabele " + OnderRuntimeData.Variabelen[i].Naam + " in " + ReceptNaam + " krijgt een niet-compatibele waarde";
            BovenRuntimeData.Resultaat.Object = this;
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Copies each mapped output of the callee into the caller variable named by its mapping.
    /// Unmapped outputs are ignored. A missing caller variable or an incompatible value sets the
    /// caller's result and returns false.
    /// </summary>
    public bool VerwerkUitvoer(DhReRuntimeRecept BovenRuntimeData, DhReRuntimeRecept OnderRuntimeData, string ReceptNaam)
    {
      for (int i = 0; i < OnderRuntimeData.Variabelen.Count; i++)
      {
        if (OnderRuntimeData.Variabelen[i].IsUitvoer)
        {
          string mapping = mVarMapping[OnderRuntimeData.Variabelen[i].Naam];
          if (mapping != null)
          {
            int index = BovenRuntimeData.Variabelen.IndexOf(mapping);
            if (index < 0)
            {
              BovenRuntimeData.Resultaat = new DhResultaat();
              BovenRuntimeData.Resultaat.Resultaat = false;
              BovenRuntimeData.Resultaat.Melding = mapping + " variabele bestaat niet bij aanroepen van recept " + ReceptNaam;
              BovenRuntimeData.Resultaat.Object = this;
              return false;
            }
            if (!BovenRuntimeData.Variabelen[index].ControleerEnZetWaarde(OnderRuntimeData.Variabelen[i].Waarde))
            {
              BovenRuntimeData.Resultaat = new DhResultaat();
              BovenRuntimeData.Resultaat.Resultaat = false;
              BovenRuntimeData.Resultaat.Melding = "Variabele " + BovenRuntimeData.Variabelen[index].Naam + " krijgt een niet-compatibele waarde";
              BovenRuntimeData.Resultaat.Object = this;
              return false;
            }
          }
        }
      }

      return true;
    }

  }
}

/*
 * Removes the solid volume of one geometry variable from another and stores the result in a third
 * variable, optionally adding a 2.5D polygon model. The text constructor parses the recipe line
 * into four strings: output, cutter, input and a boolean 2D5 expression, and the text Write builds
 * the same layout again. VoerUit resolves the two input variables, evaluates the expression, and
 * passes both geometries to SchuinAf for the boolean difference before assigning the output
 * variable. Controleer validates the same four strings without running anything, and
 * ZoekenVervangen searches or renames variables in them. Binary and XML persistence store the four
 * strings under version 1, followed by or nested around the base operation's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using FenteNia;
using System.Runtime.InteropServices;
using System.Xml;
using TorleVel;




namespace FenteNia {
  /// <summary>
  /// With ClassInterfaceType.None, COM gets no automatically generated class interface for this
  /// type.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReOperatieKnip : DhReOperatie {
    #region private

    /// <summary>
    /// Used as the XML element name in XmlWrite and as the context name in XmlRead error reporting.
    /// </summary>
    private const String mKlasseNaam = "FenteNia.DhReOperatieKnip";

    /// <summary>
    /// Name of the variable holding the geometry that is cut; VoerUit looks it up directly in the
    /// runtime variables.
    /// </summary>
    private String mDhgIn;
    /// <summary>
    /// Name of the variable whose solids are subtracted from the input geometry.
    /// </summary>
    private String mDhgKnip;
    /// <summary>
    /// Boolean expression text deciding whether a 2.5D model is generated; an empty string makes
    /// VoerUit use false without evaluating anything.
    /// </summary>
    private String mGenereer2D5Model;
    /// <summary>
    /// Name of the variable that receives the cut geometry.
    /// </summary>
    private String mDhgUit;

    #endregion

    #region public

    public DhReOperatieKnip() : base() {
      mDhgIn = "";
      mDhgKnip = "";
      mGenereer2D5Model = "";
      mDhgUit = "";
    }

    public DhReOperatieKnip(Guid ObjectId)
      : base(ObjectId) {
      mDhgIn = "";
      mDhgKnip = "";
      // Goes through the property setter, which only assigns mGenereer2D5Model, so the result is
      // the same as in the other constructors.
      Genereer2D5Model = "";
      mDhgUit = "";
    }

    public DhReOperatieKnip(DhReOperatieKnip Object)
      : base(Object) {
      mDhgIn = Object.mDhgIn;
      mDhgKnip = Object.mDhgKnip;
      mGenereer2D5Model = Object.mGenereer2D5Model;
      mDhgUit = Object.mDhgUit;
    }

    /// <summary>
    /// Used only by ContextCopy: it takes the ObjectId and base context from an already copied base
    /// operation and leaves the four strings empty for the caller to fill.
    /// </summary>
    private DhReOperatieKnip(DhReOperatie Operatie) {
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      mDhgIn = "";
      mDhgKnip = "";
      mGenereer2D5Model = "";
      mDhgUit = "";
    }

    /// <summary>
    /// Parses the recipe text. For example, if the first line reads "Schaar af van Plaat; 2D5:
    /// Vlag" after trimming, the split on " af van " gives mDhgKnip "Schaar". The remainder "Plaat;
    /// 2D5: Vlag" then splits on "; 2D5: " into mDhgIn "Plaat" and mGenereer2D5Model "Vlag". The
    /// output name comes from VarNaam, not from the text.
    /// </summary>
    public DhReOperatieKnip(DhReTekstOperatieLezer Lezer, String VarNaam, List<String> VoorCommentaar) {
      mDhgIn = "";
      mDhgKnip = "";
      mGenereer2D5Model = "";
      mDhgUit = VarNaam;
      // Modifies the caller's list in place by dropping the first five characters of the first
      // line. An empty list or a first line shorter than five characters makes this statement
      // throw instead of reporting through Lezer.
      VoorCommentaar[0] = VoorCommentaar[0].Substring(5);
      Int32 Pos = Lezer.ZoekKeyword(VoorCommentaar, " af van ");
      // On a missing cutter keyword the error goes to Lezer and construction stops, leaving only
      // mDhgUit filled.
      if (Pos < 0) {
        Lezer.MaakFoutmelding("Knip operatie zonder schaar");
        return;
      }
      List<String> Temp2 = new List<String>();
      List<String> Temp3 = new List<String>();
      Lezer.SplitsOpKeyword(VoorCommentaar, Pos, " af van ", Temp3, Temp2);
      mDhgKnip = Lezer.MaakVolledigeString(Temp3);
      Int32 Pos2 = Lezer.ZoekKeyword(Temp2, "; 2D5: ");
      // Here mDhgKnip is already set, but mDhgIn and the 2D5 expression stay empty.
      if (Pos2 < 0) {
        Lezer.MaakFoutmelding("Knip operatie zonder 2D5 specificatie");
        return;
      }
      List<String> Temp4 = new List<String>();
      List<String> Temp5 = new List<String>();
      Lezer.SplitsOpKeyword(Temp2, Pos2, "; 2D5: ", Temp4, Temp5);
      mDhgIn = Lezer.MaakVolledigeString(Temp4);
      mGenereer2D5Model = Lezer.MaakVolledigeString(Temp5);
    }
    #region Eigenschappen

    public override String Naam {
      get { return "Knip"; }
      // The operation name is fixed; any attempt to assign it throws.
      set { throw new DhException("Operatie naam kun je niet veranderen"); }
    }

    public override String HelpTekst {
      get { return "DhReOperatieKnip kan stukken van geometrie halen."; }
    }

    public String DhgIn {
      get { return mDhgIn; }
      set { mDhgIn = value; }
    }

    public String DhgKnip {
      get { return mDhgKnip; }
      set { mDhgKnip = value; }
    }

    public String Genereer2D5Model {
      get { return mGenereer2D5Model; }
      set { mGenereer2D5Model = value; }
    }

    public String DhgUit {
      get { return mDhgUit; }
      set { mDhgUit = value; }
    }
    #endregion

    /// <summary>
    /// Against another Knip operation, equality needs the base fields plus all four strings to
    /// match exactly (ordinal, case-sensitive). For any other object the base comparison decides.
    /// </summary>
    public override Boolean Equals(IDhBasisObject obj) {
      if (obj is DhReOperatieKnip) {
        if (!base.Equals(obj)) {
          return false;
        }
        DhReOperatieKnip Object = obj as DhReOperatieKnip;
        if (Object.mDhgIn != mDhgIn) {
          return false;
        }
        if (Object.mDhgKnip != mDhgKnip) {
          return false;
        }
        if (Object.mGenereer2D5Model != mGenereer2D5Model) {
          return false;
        }
        if (Object.mDhgUit != mDhgUit) {
          return false;
        }
        return true;
      }
      else {
        return base.Equals(obj);
      }
    }

    public override IDhBasisObject Copy() {
      return new DhReOperatieKnip(this);
    }

    /// <summary>
    /// Compares the four strings before deferring to the base context comparison; passing any
    /// object that is not a Knip operation throws rather than returning false.
    /// </summary>
    public override Boolean ContextEquals(IDhBasisObject Obj) {
      if (Obj is DhReOperatieKnip) {
        DhReOperatieKnip Object = Obj as DhReOperatieKnip;
        if (Object.mDhgIn != mDhgIn) {
          return false;
        }
        if (Object.mDhgKnip != mDhgKnip) {
          return false;
        }
        if (Object.mGenereer2D5Model != mGenereer2D5Model) {
          return false;
        }
        if (Object.mDhgUit != mDhgUit) {
          return false;
        }
        return base.ContextEquals(Obj);
      }
      throw new DhException("Illegale aanroep van DhReOperatieKnip.ContextEquals");
    }

    /// <summary>
    /// The base part is copied first through the private constructor, and then the four strings of
    /// this class are copied over.
    /// </summary>
    public override IDhBasisObject ContextCopy() {
      DhReOperatieKnip result = new DhReOperatieKnip(base.ContextCopy() as DhReOperatie);
      result.mDhgIn = mDhgIn;
      result.mDhgKnip = mDhgKnip;
      result.mGenereer2D5Model = mGenereer2D5Model;
      result.mDhgUit = mDhgUit;
      return result;
    }

    /// <summary>
    /// Only a Knip operation is accepted as a source; anything else throws and leaves this object
    /// unchanged.
    /// </summary>
    public override void ContextReplace(IDhBasisObject Obj) {
      if (Obj is DhReOperatieKnip) {
        DhReOperatieKnip Object = Obj as DhReOperatieKnip;
        mDhgIn = Object.mDhgIn;
        mDhgKnip = Object.mDhgKnip;
        mGenereer2D5Model = Object.mGenereer2D5Model;
        mDhgUit = Object.mDhgUit;
        base.ContextReplace(Object);
        return;
      }
      throw new DhException("Illegale aanroep van DhReOperatieKnip.ContextReplace");
    }

    /// <summary>
    /// The field order here must match Read exactly: version, input, cutter, 2D5 expression,
    /// output, and then the base data.
    /// </summary>
    public override void Write(System.IO.BinaryWriter Bestand) {
      Int32 Versie = 1;
      Bestand.Write(Versie);
      Bestand.Write(mDhgIn);
      Bestand.Write(mDhgKnip);
      Bestand.Write(mGenereer2D5Model);
      Bestand.Write(mDhgUit);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand) {
      Int32 Versie = Bestand.ReadInt32();
      // Only version 1 passes this check, so the following block always runs for a stream that
      // gets past it.
      if (Versie < 1 || Versie > 1) {
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieKnip");
      }
      if (Versie >= 1) {
        mDhgIn = Bestand.ReadString();
        mDhgKnip = Bestand.ReadString();
        mGenereer2D5Model = Bestand.ReadString();
        mDhgUit = Bestand.ReadString();
      }
      // Base data is read last, mirroring Write, where it is written after this class's strings.
      base.Read(Bestand);
    }

    /// <summary>
    /// The base operation is written as the first child of this element, and the four strings
    /// become attributes of the element itself.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode) {
      XmlElement thisNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(thisNode, 1);
      base.XmlWrite(thisNode);
      DhXml.XmlWriteAttribute(thisNode, "DhgIn", mDhgIn);
      DhXml.XmlWriteAttribute(thisNode, "DhgKnip", mDhgKnip);
      DhXml.XmlWriteAttribute(thisNode, "Genereer2D5Model", mGenereer2D5Model);
      DhXml.XmlWriteAttribute(thisNode, "DhgUit", mDhgUit);
    }

    public override void XmlRead(XmlNode Node) {
      XmlElement thisNode = DhXml.XmlGetElement(Node);
      Int32 Versie = DhXml.XmlReadVersion(thisNode, 1, mKlasseNaam);
      if (Versie >= 1) {
        // Relies on XmlWrite having placed the base data as the first child node; adding any child
        // before it would make this read the wrong node.
        base.XmlRead(thisNode.ChildNodes[0]);
        this.mDhgIn = DhXml.XmlReadString(thisNode, "DhgIn", mKlasseNaam);
        this.mDhgKnip = DhXml.XmlReadString(thisNode, "DhgKnip", mKlasseNaam);
        this.mGenereer2D5Model = DhXml.XmlReadString(thisNode, "Genereer2D5Model", mKlasseNaam);
        this.mDhgUit = DhXml.XmlReadString(thisNode, "DhgUit", mKlasseNaam);
      }
    }

    #region Dump
    /// <summary>
    /// Prints the four strings to the console and then the base operation's dump.
    /// </summary>
    public override void Dump() {
      Console.Write("Object: ");
      Console.WriteLine("DhReOperatieKnip");
      Console.Write("DhgIn: ");
      Console.WriteLine(mDhgIn);
      Console.Write("DhgKnip: ");
      Console.WriteLine(mDhgKnip);
      Console.Write("Genereer2D5Model");
      Console.WriteLine(mGenereer2D5Model);
      Console.Write("DhgUit: ");
      Console.WriteLine(mDhgUit);
      base.Dump();
    }
    #endregion
    #region DhTekst

    /// <summary>
    /// Writes the line as ToString plus "; 2D5: " and the expression, which is the keyword layout
    /// the parsing constructor splits on.
    /// </summary>
    public override void Write(TextWriter Schrijver, int Nivo) {
      WriteBegin(Schrijver);
      Schrijver.WriteTabs(Nivo);
      Schrijver.Write(ToString());
      Schrijver.Write("; 2D5: " + mGenereer2D5Model);
      WriteEnd(Schrijver);
    }

    public override string ToString() {
      return mDhgUit + " := Knip " + mDhgKnip + " af van " + mDhgIn;
    }
    #endregion


    #region DhRuntime
    /// <summary>
    /// Every failure path fills RuntimeData.Resultaat, pops the stack-trace entry pushed at the
    /// start, and returns false, so Push and Pop stay balanced on each exit.
    /// </summary>
    public override Boolean VoerUit(DhReRuntimeRecept RuntimeData) {
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mDhgIn, null);
      // controleer of DhgIn bestaat
      if (RuntimeData.Variabelen[mDhgIn] == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mDhgIn + " variabele bestaat niet bij Knip operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      DhGeGeometrie DhgIn = RuntimeData.Variabelen.GeefWaarde(mDhgIn) as DhGeGeometrie;
      if (DhgIn == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mDhgIn + " variabele van verkeerd type bij Knip operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      // controleer of DhgKnip bestaat
      if (RuntimeData.Variabelen[mDhgKnip] == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mDhgKnip + " variabele bestaat niet bij Knip operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      DhGeGeometrie DhgKnip = RuntimeData.Variabelen.GeefWaarde(mDhgKnip) as DhGeGeometrie;
      if (DhgKnip == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mDhgKnip + " variabele van verkeerd type bij Knip operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      // haal de waarde van een 2D5 genereer expressie op
      Boolean Genereer2D5Model = false;
      // An empty expression skips evaluation, so no 2D5 model is made.
      if (mGenereer2D5Model != "") {
        DhReEval GenereerExpr = new DhReEval();
        GenereerExpr.Expressie = mGenereer2D5Model;
        GenereerExpr.Variabelen = RuntimeData.Variabelen;
        // When evaluation fails, the evaluator's own result object is reused, with this
        // operation's context appended to its message.
        if (!GenereerExpr.VoerUit()) {
          RuntimeData.Resultaat = GenereerExpr.Resultaat;
          RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij 2D5 model genereren in Knip operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        // Any non-Boolean outcome, such as a number, is rejected rather than converted.
        if (!(GenereerExpr.Uitkomst is Boolean)) {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mGenereer2D5Model + " expressie van verkeerd type bij Knip operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        Genereer2D5Model = (Boolean)GenereerExpr.Uitkomst;
      }
      // The cut geometry is computed before the output variable is checked, so a missing output
      // variable is only reported after the geometry work has been done.
      DhGeGeometrie DhgUit = SchuinAf(DhgIn, DhgKnip, Genereer2D5Model);
      // controleer of DhgUit bestaat
      DhReVariabele DhgUitVar = RuntimeData.Variabelen[mDhgUit];
      if (DhgUitVar == null) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mDhgUit + " variabele bestaat niet bij Knip operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      // A false return means the variable refused the value as incompatible with its type.
      if (!DhgUitVar.ControleerEnZetWaarde(DhgUit)) {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = "Variabele " + DhgUitVar.Naam + " krijgt een niet-compatibele waarde";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      // On success RuntimeData.Resultaat is left as it was on entry, and that object is passed to
      // Pop.
      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true;
    }
    #endregion
    #region DhReeksOperatie

    /// <summary>
    /// Collects every problem into Resultaten instead of stopping at the first one, so a single
    /// call can report several missing variables plus an expression error.
    /// </summary>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen) {
      DhReEval EvalExpr = new DhReEval();
      //controleer of DhgIn bestaat
      if (!Variabelen.Controleer(mDhgIn)) {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mDhgIn + " variabele bestaat niet bij Knip operatie";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
      // controleer of DhgKnip bestaat
      if (!Variabelen.Controleer(mDhgKnip)) {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mDhgKnip + " variabele bestaat niet bij Knip operatie";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
      // controleer de expressie voor het 2D5 model
      EvalExpr.Expressie = mGenereer2D5Model;
      EvalExpr.Variabelen = Variabelen;
      if (!EvalExpr.Controleer()) {
        DhResultaat Resultaat = EvalExpr.Resultaat;
        Resultaat.Melding = Resultaat.Melding + " in element uit Knip operatie";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
      // Unlike VoerUit, this checks the output variable regardless of whether the inputs were
      // found.
      if (!Variabelen.Controleer(mDhgUit)) {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mDhgUit + " variabele bestaat niet bij Knip operatie";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
    }

    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten) {
      switch (ZoekenVervangenInfo.Aktie) {
        case eZoekenVervangenAktie.ZoekenVariabele: {// Zoek naar een variabele
            String Naam = (String)ZoekenVervangenInfo.ZoekObject;
            DhReEval EvalExpr = new DhReEval();
            // The output name is compared as a plain variable name, while the other three strings
            // are searched as expressions by the evaluator. At most one result is added, whichever
            // field matches.
            Boolean Gevonden = DhBasisVariabelen.Compare(Naam, mDhgUit) == 0;
            if (!Gevonden) {
              EvalExpr.Expressie = mDhgIn;
              Gevonden = EvalExpr.ZoekVariabele(Naam);
            }
            if (!Gevonden) {
              EvalExpr.Expressie = mDhgKnip;
              Gevonden = EvalExpr.ZoekVariabele(Naam);
            }
            if (!Gevonden) {
              EvalExpr.Expressie = mGenereer2D5Model;
              Gevonden = EvalExpr.ZoekVariabele(Naam);
            }
            if (Gevonden) {
              DhResultaat Resultaat = new DhResultaat();
              Resultaat.Object = this;
              Resultaat.Melding = ToString();
              Resultaten.Add(Resultaat);
            }
          }
          break;
        case eZoekenVervangenAktie.VervangenVariabele: {// Vervang een variabele
            String OrgNaam = (String)ZoekenVervangenInfo.ZoekObject;
            String NieuwNaam = (String)ZoekenVervangenInfo.VervangObject;
            Boolean Gewijzigd = false;
            // All four fields are processed without short-circuiting, so a name used in several
            // fields is renamed in each, yet only one result is reported.
            if (DhBasisVariabelen.Compare(OrgNaam, mDhgUit) == 0) {
              mDhgUit = NieuwNaam;
              Gewijzigd = true;
            }
            DhReEval EvalExpr = new DhReEval();
            EvalExpr.Expressie = mDhgIn;
            if (EvalExpr.VervangVariabele(OrgNaam, NieuwNaam)) {
              mDhgIn = EvalExpr.Expressie;
              Gewijzigd = true;
            }
            EvalExpr.Expressie = mDhgKnip;
            if (EvalExpr.VervangVariabele(OrgNaam, NieuwNaam)) {
              mDhgKnip = EvalExpr.Expressie;
              Gewijzigd = true;
            }
            EvalExpr.Expressie = mGenereer2D5Model;
            if (EvalExpr.VervangVariabele(OrgNaam, NieuwNaam)) {
              mGenereer2D5Model = EvalExpr.Expressie;
              Gewijzigd = true;
            }
            if (Gewijzigd) {
              DhResultaat Resultaat = new DhResultaat();
              Resultaat.Object = this;
              Resultaat.Melding = ToString();
              Resultaten.Add(Resultaat);
            }
          }
          break;
      }
      // The base operation always gets the same search or replace request after this class's
      // fields, whatever the action.
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
    #endregion
    #endregion
    #region private
    #region DhGeoBew
    /// <summary>
    /// Builds a new geometry that keeps the input's display and model definitions but has every
    /// solid cut by all cutter solids at once.
    /// </summary>
    private DhGeGeometrie SchuinAf(DhGeGeometrie geometrie, DhGeGeometrie verstek, Boolean Maak2D5Model) {
      DhGeGeometrie result = new DhGeGeometrie();
      result.AfbeeldDefinities.AddRange(geometrie.AfbeeldDefinities);
      result.ModelDefinities.AddRange(geometrie.ModelDefinities);
      DhGe3DModel DhgIn = geometrie.Model3D;
      // Models containing placements or extrusions are first turned into a display model with
      // independent elements so that their solids can be read directly. Otherwise the input's own
      // model object is used as is.
      if (geometrie.Model3D.OfType<DhGeModelPlaatsing>().Any() || geometrie.Model3D.OfType<DhGe3DExtrusie>().Any()) {
        DhgIn = DhGe3DModelBewerkingen.GeefAfbeeldModel(geometrie.Model3D, true, true, true) as DhGe3DModel;
        DhgIn.MaakElementenOnafhankelijk();
      }
      // With no cutter or an empty cutter model, the result shares the (possibly expanded) input
      // model object itself rather than a copy.
      if (verstek == null || verstek.Model3D.Count == 0) {
        result.Model3D = DhgIn;
        return result;
      }
      DhGe3DModel Knipmodel = verstek.Model3D;
      if (verstek.Model3D.OfType<DhGeModelPlaatsing>().Any() || verstek.Model3D.OfType<DhGe3DExtrusie>().Any()) {
        Knipmodel = DhGe3DModelBewerkingen.GeefAfbeeldModel(verstek.Model3D, true, true, true) as DhGe3DModel;
        Knipmodel.MaakElementenOnafhankelijk();
      }
      // Only solid elements of the cutter contribute; their shapes are gathered into one
      // collection that serves as the single subtrahend.
      DhGePrimitivesCollection Knip = new DhGePrimitivesCollection();
      foreach (var item in Knipmodel.OfType<DhGeMassiefElement>()) {
        Knip.Add(item.Vorm, true);
      }

      DhGe3DModel dgm = new DhGe3DModel(DhGe3DModelType.ModelType3D);
      // Only solid elements of the input are carried over, so any other element kinds are absent
      // from the result. For example, an input with two solids and one other element, cut by three
      // cutter solids, yields two elements. Each of those has the shape difference(original shape,
      // collection of three).
      foreach (DhGeMassiefElement item in DhgIn.OfType<DhGeMassiefElement>()) {
        DhGeMassiefElement nieuw = new DhGeMassiefElement(item, item.AfbeeldInfo);
        // The copy's height info is cleared and its shape replaced by the boolean difference, so
        // no part of the original shape remains on the new element.
        nieuw.HoogteInfo = null;
        nieuw.Vorm = new DhGePrimitivesCollection();
        (nieuw.Vorm as DhGePrimitivesCollection).Add(new DhGeBooleanOperation(item.Vorm, Knip, DhGeBooleanOperationType.difference), true);
        dgm.Add(nieuw);
      }
      result.Model3D = dgm;
      // The 2.5D polygons are derived from the cut model, not from the original input.
      if (Maak2D5Model) {
        result.Model2D5 = DhGe3DModel.Model3DNaar2D5Polygonen(dgm, true);
      }
      return result;
    }
    #endregion
    #endregion
  }
}

/*
 * Builds a 3D point from three coordinate expressions and stores it in a named recipe variable. X,
 * Y and Z hold expression text, and Punt holds the target variable name. The text constructor
 * parses them from an operation line. VoerUit evaluates each expression against the runtime
 * variables with DhReEval. Controleer and ZoekenVervangen reuse the same evaluator to check
 * expressions and to find or rename variables. Copying, equality, binary and XML persistence
 * always handle these four strings next to the base operation state. Read and XmlRead expect the
 * same field order that Write and XmlWrite produce.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;      // ondersteuning voor xml-wegschrijven
using LorsaLin;
using DhGeometrie;

namespace FenteNia
{
  /// <summary>
  /// ClassInterfaceType.None means COM clients reach this class only through the interfaces it
  /// implements, not through a generated class interface.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]

  /// <summary>
  /// Operatie die een punt maakt op basis van X-, Y- en Z-coordinaat
  /// </summary>
  public class DhReOperatieMaakPunt : DhReOperatie
  {
    /// <summary>
    /// Used as the XML element name and as the context name when XML attributes are read back.
    /// </summary>
    private const string mKlasseNaam = "FenteNia.DhReOperatieMaakPunt";

    /// <summary>
    /// Expression text for the x coordinate; an empty string means 0.0 at run time.
    /// </summary>
    private string mX;
    private string mY;
    private string mZ;
    /// <summary>
    /// Name of the variable that receives the point; it is looked up in the variable collection at
    /// run time.
    /// </summary>
    private string mPunt;


    /// <summary>
    /// Constructor
    /// </summary>
    public DhReOperatieMaakPunt() : base()
    {
      X = "";
      Y = "";
      Z = "";
      Punt = "";
    }
    /// <summary>
    /// Constructor 
    /// </summary>
    public DhReOperatieMaakPunt(Guid ObjectId) : base(ObjectId)
    {
      X = "";
      Y = "";
      Z = "";
      Punt = "";
    }
    /// <summary>
    /// Copy constructor
    /// </summary>
    public DhReOperatieMaakPunt(DhReOperatieMaakPunt Object)
        : base(Object)
    {
      X = Object.X;
      Y = Object.Y;
      Z = Object.Z;
      Punt = Object.Punt;
    }
    /// <summary>
    /// Private constructor
    /// </summary>
    private DhReOperatieMaakPunt(DhReOperatie Operatie)
    {
      // Takes the identity and the context state from the operation passed in; ContextCopy relies
      // on this to clone the base part.
      ObjectId = Operatie.ObjectId;
      base.ContextReplace(Operatie);
      X = "";
      Y = "";
      Z = "";
      Punt = "";
    }
    /// <summary>
    /// Constructor die een operatie maakt op basis van een tekst_operatie
    /// </summary>
    /// <param name="Lezer">De lezer die aanroept</param>
    /// <param name="VarNaam">Naam van de variabele waar het document in moet</param>
    /// <param name="VoorCommentaar">De string hierna</param>
    public DhReOperatieMaakPunt(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
    {
      X = "";
      Y = "";
      Z = "";
      Punt = VarNaam;

      // Drops the first six characters of the first fragment so parsing starts at the x
      // expression; the ToString form "Punt (" is exactly six characters long. The first fragment
      // must be at least six characters, or Substring throws.
      VoorCommentaar[0] = VoorCommentaar[0].Substring(6);

		  // Splits the arguments in order: text up to the first comma is X, text up to the next
		  // comma is Y, and text up to the closing parenthesis is Z. For example, "1, a+2, 3)"
		  // gives "1", "a+2" and "3".
		  int commaPos = Lezer.ZoekKeyword(VoorCommentaar, ",");
		  if (commaPos < 0)
		  {
			  // On a parse error the constructor reports through the reader and returns, so
			  // coordinates not yet parsed stay as empty strings.
			  Lezer.MaakFoutmelding("Illegale MaakPunt operatie");
			  return;
		  }
      List<string> xStrings = new List<string>();
      List<string> restStrings = new List<string>();
      Lezer.SplitsOpKeyword(VoorCommentaar, commaPos, ",", xStrings, restStrings);
      mX = Lezer.MaakVolledigeString(xStrings).Trim();
      int commaPos2 = Lezer.ZoekKeyword(restStrings, ",");
		  if (commaPos2 < 0)
		  {
			  Lezer.MaakFoutmelding("Illegale MaakPunt operatie");
			  return;
		  }
      List<string> yStrings = new List<string>();
      List<string> restStrings2 = new List<string>();
      Lezer.SplitsOpKeyword(restStrings, commaPos2, ",", yStrings, restStrings2);
      mY = Lezer.MaakVolledigeString(yStrings).Trim();
      int closePos = Lezer.ZoekKeyword(restStrings2, ")");
		  if (closePos < 0)
		  {
			  Lezer.MaakFoutmelding("Illegale MaakPunt operatie");
			  return;
		  }
      List<string> zStrings = new List<string>();
      List<string> restStrings3 = new List<string>();
      Lezer.SplitsOpKeyword(restStrings2, closePos, ")", zStrings, restStrings3);
      mZ = Lezer.MaakVolledigeString(zStrings).Trim();
    }


    /// <summary>
    /// Operatie Naam
    /// </summary>
    public override string Naam
    {
      get { return "Maak Punt"; }
      // The name is fixed by the type, so any attempt to set it throws.
      set { throw new DhException("Operatie naam kun je niet veranderen"); }
    }

    /// <summary>
    /// X-coordinaat
    /// </summary>
    public string X
    {
      get { return mX; }
      set { mX = value; }
    }
    /// <summary>
    /// Y-coordinaat
    /// </summary>
    public string Y
    {
      get { return mY; }
      set { mY = value; }
    }
    /// <summary>
    /// Z-coordinaat
    /// </summary>
    public string Z
    {
      get { return mZ; }
      set { mZ = value; }
    }
    /// <summary>
    /// Punt waar we het resultaat inzetten
    /// </summary>
    public string Punt
    {
      get { return mPunt; }
      set { mPunt = value; }
    }
    /// <summary>
    /// Help tekst, zodat je zelf in hulpmenutjes nuttige
    /// informatie mee kunt geven.
    /// </summary>
    public override string HelpTekst
    {
      get { return "Maakt een nieuw punt op basis van de X-, Y- en Z-coordinaat."; }
    }

    /// <summary>
    /// Against another MaakPunt, the base state and all four strings must match; against any other
    /// type, the result comes from the base comparison alone.
    /// </summary>
    public override bool Equals(IDhBasisObject obj)
    {
      if (obj is DhReOperatieMaakPunt)
      {
        if (!base.Equals(obj))
          return false;

        DhReOperatieMaakPunt maakpuntpuntOp = obj as DhReOperatieMaakPunt;

        if (maakpuntpuntOp.mX != this.mX)
          return false;

        if (maakpuntpuntOp.mY != this.mY)
          return false;

        if (maakpuntpuntOp.mZ != this.mZ)
          return false;

        if (maakpuntpuntOp.mPunt != this.mPunt)
          return false;

        return true;
      }
      return base.Equals(obj);
    }

    public override IDhBasisObject Copy()
    {
      return new DhReOperatieMaakPunt(this);
    }

    /// <summary>
    /// Unlike Equals, this compares the fields before the base context and throws for any other
    /// type instead of returning false.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieMaakPunt)
      {
        DhReOperatieMaakPunt MP = Obj as DhReOperatieMaakPunt;
        if (MP.mX != this.mX)
          return false;
        if (MP.mY != this.mY)
          return false;
        if (MP.mZ != this.mZ)
          return false;
        if (MP.mPunt != this.mPunt)
          return false;
        return base.ContextEquals(Obj);
      }
      else
      {
        throw new DhException("Illegale aanroep van DhReOperatieMaakPunt.ContextEquals");
      }
    }

    public override IDhBasisObject ContextCopy()
    {
      // The base context is copied first and wrapped through the private constructor; the four
      // strings are then copied directly.
      DhReOperatieMaakPunt Obj = new DhReOperatieMaakPunt(base.ContextCopy() as DhReOperatie);
      Obj.mX = mX;
      Obj.mY = mY;
      Obj.mZ = mZ;
      Obj.mPunt = mPunt;
      return Obj;
    }

    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReOperatieMaakPunt)
      {
        DhReOperatieMaakPunt MP = Obj as DhReOperatieMaakPunt;
        mX = MP.mX;
        mY = MP.mY;
        mZ = MP.mZ;
        mPunt = MP.mPunt;
        base.ContextReplace(Obj);
      }
      else
      {
        throw new DhException("Illegale aanroep van DhReOperatieMaakPunt.ContextReplace");
      }
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Version 1 fields are written before the base data, and Read consumes them in the same
      // order.
      int version = 1;
      Bestand.Write(version);
      Bestand.Write(mX);
      Bestand.Write(mY);
      Bestand.Write(mZ);
      Bestand.Write(mPunt);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int version = Bestand.ReadInt32();
      // Only version 1 is accepted, so the version check that follows always holds once this line
      // passes.
      if (version > 1 || version < 1)
        throw new DhException("Illegaal versienummer bij lezen van DhReOperatieMaakPunt");
      if (version >= 1)
      {
        mX = Bestand.ReadString();
        mY = Bestand.ReadString();
        mZ = Bestand.ReadString();
        mPunt = Bestand.ReadString();
      }
      base.Read(Bestand);
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement elmnt = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(elmnt, 1);
      // The base data is written into this element before the attributes, and XmlRead takes it
      // back from the element's first child node.
      base.XmlWrite(elmnt);
      DhXml.XmlWriteAttribute(elmnt, "X", mX);
      DhXml.XmlWriteAttribute(elmnt, "Y", mY);
      DhXml.XmlWriteAttribute(elmnt, "Z", mZ);
      DhXml.XmlWriteAttribute(elmnt, "Punt", mPunt);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement elmnt = DhXml.XmlGetElement(Node);
      int version = DhXml.XmlReadVersion(elmnt, 1, mKlasseNaam);
      if (version >= 1)
      {
        base.XmlRead(elmnt.ChildNodes[0]);
        mX = DhXml.XmlReadString(elmnt, "X", mKlasseNaam);
        mY = DhXml.XmlReadString(elmnt, "Y", mKlasseNaam);
        mZ = DhXml.XmlReadString(elmnt, "Z", mKlasseNaam);
        mPunt = DhXml.XmlReadString(elmnt, "Punt", mKlasseNaam);
      }
    }

    /// <summary>
    /// Dump-informatie
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhReOperatieMaakPunt");
      Console.Write("X: "); Console.WriteLine(mX);
      Console.Write("Y: "); Console.WriteLine(mY);
      Console.Write("Z: "); Console.WriteLine(mZ);
      Console.Write("Punt: "); Console.WriteLine(mPunt);
      base.Dump();
    }

    public override string ToString()
    {
      // Produces the text form "target := Punt (x, y, z)". For example, Punt "p" with coordinates
      // "1", "2" and "3" gives "p := Punt (1, 2, 3)".
      return String.Format("{3} := Punt ({0}, {1}, {2})", X, Y, Z, Punt);
    }

    /// <summary>
    /// Voer deze operatie uit.
    /// </summary>
    /// <remarks>RuntimeData.Resultaat bevat resultaat van het uitvoeren</remarks>
    /// <param name="RuntimeData">De runtime variabelen</param>
    public override bool VoerUit(DhReRuntimeRecept RuntimeData)
    {
      // Every return path below pops this stack-trace entry with the current result, so pushes and
      // pops stay balanced.
      DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mX);

      double x = 0.0;
      bool convertie;
      // An empty expression is not evaluated and leaves the coordinate at 0.0.
      if (mX != "")
      {
        DhReEval eval_X = new DhReEval();
        eval_X.Expressie = mX;
        eval_X.Variabelen = RuntimeData.Variabelen;

        if (!eval_X.VoerUit())
        {
          // Reuses the evaluator's own failure result and appends which coordinate failed.
          RuntimeData.Resultaat = eval_X.Resultaat;
          RuntimeData.Resultaat.Melding += " bij bepalen x-coordinaat in MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        // Only int or double results are accepted, and both are converted to double. Any other
        // result type, such as a string, fails the operation.
        if (!(eval_X.Uitkomst is double) && !(eval_X.Uitkomst is int))
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mX + " expressie van verkeerd type bij MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        x = DhWaarde.ObjectToDouble(eval_X.Uitkomst, out convertie);
      }
      double y = 0.0;
      if (mY != "")
      {
        DhReEval eval_Y = new DhReEval();
        eval_Y.Expressie = mY;
        eval_Y.Variabelen = RuntimeData.Variabelen;

        if (!eval_Y.VoerUit())
        {
          RuntimeData.Resultaat = eval_Y.Resultaat;
          RuntimeData.Resultaat.Melding += " bij bepalen y-coordinaat in MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        if (!(eval_Y.Uitkomst is double) && !(eval_Y.Uitkomst is int))
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mY + " expressie van verkeerd type bij MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        y = DhWaarde.ObjectToDouble(eval_Y.Uitkomst, out convertie);
      }
      double z = 0.0;
      if (mZ != "")
      {
        DhReEval eval_Z = new DhReEval();
        eval_Z.Expressie = mZ;
        eval_Z.Variabelen = RuntimeData.Variabelen;

        if (!eval_Z.VoerUit())
        {
          RuntimeData.Resultaat = eval_Z.Resultaat;
          RuntimeData.Resultaat.Melding += " bij bepalen z-coordinaat in MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        if (!(eval_Z.Uitkomst is double) && !(eval_Z.Uitkomst is int))
        {
          RuntimeData.Resultaat = new DhResultaat();
          RuntimeData.Resultaat.Resultaat = false;
          RuntimeData.Resultaat.Melding = mZ + " expressie van verkeerd type bij MaakPunt operatie";
          RuntimeData.Resultaat.Object = this;
          DhStackTrace.Pop(RuntimeData.Resultaat);
          return false;
        }
        z = DhWaarde.ObjectToDouble(eval_Z.Uitkomst, out convertie);
      }
      DhGePunt Punt = new DhGePunt(x, y, z);
      // The indexer result is checked for null, so a missing variable becomes a failure result
      // instead of an exception.
      DhReVariabele PuntVar = RuntimeData.Variabelen[mPunt];
      if (PuntVar == null)
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = mPunt + " variabele bestaat niet bij MaakPunt operatie";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
      // The variable decides whether it can hold a point; a refusal becomes a failure result
      // naming the variable.
      if (!PuntVar.ControleerEnZetWaarde(Punt))
      {
        RuntimeData.Resultaat = new DhResultaat();
        RuntimeData.Resultaat.Resultaat = false;
        RuntimeData.Resultaat.Melding = "Variabele " + PuntVar.Naam + " krijgt een niet-compatibele waarde";
        RuntimeData.Resultaat.Object = this;
        DhStackTrace.Pop(RuntimeData.Resultaat);
        return false;
      }
    
      // On success RuntimeData.Resultaat is passed on unchanged.
      DhStackTrace.Pop(RuntimeData.Resultaat);
      return true; 
    }

    /// <summary>
    /// Controleer de huidige element op problemen.
    /// </summary>
    /// <remarks>Resultaten worden opgehoogd in de 2e argument</remarks>
    /// <param name="Resultaten">Resultaten worden hier aan toegevoegd</param>
    /// <param name="Variabelen">Huidige lokale variabelen voor expressie controles.</param>
    public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
    {
      // One evaluator is reused for all three expressions. Unlike VoerUit, empty expressions are
      // checked as well. Each failing check adds its own result, so one element can report up to
      // four problems.
      DhReEval eval_X = new DhReEval();
      eval_X.Expressie = mX;
      eval_X.Variabelen = Variabelen;
      if (!eval_X.Controleer())
      {
        DhResultaat ReRes = eval_X.Resultaat;
        ReRes.Melding += " in element uit MaakPunt operatie";
        ReRes.Object = this;
        Resultaten.Add(ReRes);
      }
      eval_X.Expressie = mY;
      eval_X.Variabelen = Variabelen;
      if (!eval_X.Controleer())
      {
        DhResultaat ReRes = eval_X.Resultaat;
        ReRes.Melding += " in element uit MaakPunt operatie";
        ReRes.Object = this;
        Resultaten.Add(ReRes);
      }
      eval_X.Expressie = mZ;
      eval_X.Variabelen = Variabelen;
      if (!eval_X.Controleer())
      {
        DhResultaat ReRes = eval_X.Resultaat;
        ReRes.Melding += " in element uit MaakPunt operatie";
        ReRes.Object = this;
        Resultaten.Add(ReRes);
      }

      // The target name is checked separately, because it is a variable name and not an
      // expression.
      if (!Variabelen.Controleer(mPunt))
      {
        DhResultaat Resultaat = new DhResultaat();
        Resultaat.Resultaat = false;
        Resultaat.Melding = mPunt + " variabele bestaat niet bij MaakPunt operatie";
        Resultaat.Object = this;
        Resultaten.Add(Resultaat);
      }
    }

    /// <summary>
    /// Vervang/zoek in het huidige element alle opgegeven strings.
    /// </summary>
    /// <param name="ZoekenVervangenInfo">ZoekenVervangen informatie.</param>
    /// <param name="Resultaten">Resultaten worden hier aan toegevoegd</param>
    public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      // Searching stops at the first field that uses the name, so at most one result is added for
      // this element.
      if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
      {
        string zoek = (string)ZoekenVervangenInfo.ZoekObject;
        DhReEval eval_X = new DhReEval();
        eval_X.Expressie = mX;
        bool found = (eval_X.ZoekVariabele(zoek));
        if (!found)
        {
          eval_X.Expressie = mY;
          found = eval_X.ZoekVariabele(zoek);
        }
        if (!found)
        {
          eval_X.Expressie = mZ;
          found = (eval_X.ZoekVariabele(zoek));
          
        }
      if ( !found)
      {
        // The target name is matched with DhBasisVariabelen.Compare rather than plain string
        // equality.
        found = (DhBasisVariabelen.Compare(zoek ,mPunt) == 0);
      }
        if (found)
        {
          // Hier is iets gevonden, vul het zoekresultaat in
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = this.ToString();
          Resultaten.Add(Resultaat);
        }
      }
      else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
      {
        string zoek = (string)ZoekenVervangenInfo.ZoekObject;
        string vervang = (string)ZoekenVervangenInfo.VervangObject;
        bool replaced = false;

        // Replacing goes through every field, so several fields can change in one call, but still
        // only one result is added.
        DhReEval eval_X = new DhReEval();
        eval_X.Expressie = mX;
        if (eval_X.VervangVariabele(zoek, vervang))
        {
          // The evaluator rewrites its expression in place, so the new text is read back from it.
          mX = eval_X.Expressie;
          replaced = true;
        }
        eval_X.Expressie = mY;
        if (eval_X.VervangVariabele(zoek, vervang))
        {
          mY = eval_X.Expressie;
          replaced = true;
        }
        eval_X.Expressie = mZ;
        if (eval_X.VervangVariabele(zoek, vervang))
        {
          mZ = eval_X.Expressie;
          replaced = true;
        }
        if (DhBasisVariabelen.Compare(zoek, mPunt) == 0)
        {
          mPunt = vervang;
          replaced = true;
        }
        if (replaced)
        {
          DhResultaat Resultaat = new DhResultaat();
          Resultaat.Object = this;
          Resultaat.Melding = this.ToString();
          Resultaten.Add(Resultaat);
        }
      }

      // En nu naar de bases zoeken zodat verborgen gebruik ook gezien wordt
      base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
  }
}

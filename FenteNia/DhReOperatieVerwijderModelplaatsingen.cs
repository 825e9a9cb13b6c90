/*
 * Defines a recipe operation that takes the geometry held in a named variable, optionally narrows
 * it to one slice of a collection, and passes an evaluated code string, plus an optional label
 * name and value, to that geometry's VerwijderModelPlaatsingen method. Its five string fields hold
 * the variable name and four expression texts, and every copy, compare, context, binary, XML and
 * text method carries all five along with the base class state. An instance is built empty, as a
 * copy, or by parsing the text form that ToString produces. VoerUit evaluates the expressions
 * against runtime variables and stops at the first failure, while Controleer only checks the
 * expressions and collects every problem it finds. ZoekenVervangen finds or renames a variable
 * across the name and all four expressions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using DhGeometrie;

namespace FenteNia {
/// <summary>
/// With ClassInterfaceType.None, COM generates no class interface, so COM clients reach the object
/// only through the interfaces it implements.
/// </summary>
[ClassInterface(ClassInterfaceType.None)]
public class DhReOperatieVerwijderModelplaatsingen : DhReOperatie
	{
	/// <summary>
	/// Used as the XML element name and passed to the XML readers to identify the class in their
	/// error reports.
	/// </summary>
	private const string mKlasseNaam = "FenteNia.DhReOperatieVerwijderModelplaatsingen";
	/// <summary>
	/// Holds a plain variable name looked up directly in the runtime variables, not an expression,
	/// which is why search and replace compares it as a whole.
	/// </summary>
	private string mDhg;
	/// <summary>
	/// An empty string means no slice is taken and the whole variable value is used.
	/// </summary>
	private string mSnedeExpressie;
	/// <summary>
	/// At run time this expression must evaluate to a string, or the operation fails.
	/// </summary>
	private string mCodeExpressie;
	/// <summary>
	/// ToString writes the label clause only when this is non-empty.
	/// </summary>
	private string mLabelNaamExpressie;
	private string mLabelWaardeExpressie;

	/// <summary>
	/// All fields start as empty strings because the rest of the class compares against "" and
	/// BinaryWriter.Write rejects a null string.
	/// </summary>
	public DhReOperatieVerwijderModelplaatsingen() : base()
		{
		Dhg = "";
		SnedeExpressie = "";
		CodeExpressie = "";
		LabelNaamExpressie = "";
		LabelWaardeExpressie = "";
		}
	
	public DhReOperatieVerwijderModelplaatsingen(Guid ObjectId) : base(ObjectId)
		{
		Dhg = "";
		SnedeExpressie = "";
		CodeExpressie = "";
		LabelNaamExpressie = "";
		LabelWaardeExpressie = "";
		}

	/// <summary>
	/// Copies the base state and then the five strings. Copy relies on this constructor.
	/// </summary>
	public DhReOperatieVerwijderModelplaatsingen(DhReOperatieVerwijderModelplaatsingen Object) : base(Object)
		{
		Dhg = Object.Dhg;
		SnedeExpressie = Object.SnedeExpressie;
		CodeExpressie = Object.CodeExpressie;
		LabelNaamExpressie = Object.LabelNaamExpressie;
		LabelWaardeExpressie = Object.LabelWaardeExpressie;
		}

    /// <summary>
    /// Used only by ContextCopy. It calls the base ContextReplace directly, which skips this
    /// class's override, since that override throws for any object not of this type. The object
    /// initializer in ContextCopy then fills the fields.
    /// </summary>
    private DhReOperatieVerwijderModelplaatsingen(DhReOperatie Operatie) : base()
		{
    	ObjectId = Operatie.ObjectId;
		base.ContextReplace(Operatie);
		Dhg = "";
		SnedeExpressie = "";
		CodeExpressie = "";
		LabelNaamExpressie = "";
		LabelWaardeExpressie = "";
		}

	/// <summary>
	/// Parses the text form from ToString. On a syntax error it reports through the reader and
	/// returns early, leaving the fields not yet parsed empty.
	/// </summary>
	public DhReOperatieVerwijderModelplaatsingen(DhReTekstOperatieLezer Lezer,List<string> VoorCommentaar) : base()
		{
		mDhg = "";
		mSnedeExpressie = "";
		mCodeExpressie = "";
		mLabelNaamExpressie = "";
		mLabelWaardeExpressie = "";
		// Drops the first 31 characters of the first line, which is exactly the length of the
		// prefix "Verwijder modelplaatsingen uit " that ToString writes (9 + 1 + 16 + 1 + 3 + 1 =
		// 31).
		VoorCommentaar[0] = VoorCommentaar[0].Substring(31);

		// The " met Code = " keyword is required because it separates the geometry part from the
		// code and label part.
		int keywordPositie = Lezer.ZoekKeyword(VoorCommentaar," met Code = ");
		if(keywordPositie < 0) {
			Lezer.MaakFoutmelding("Illegale Verwijder modelplaatsingen operatie");
			return;
			}

		List<string> deel1 = new List<string>();
		List<string> deel2 = new List<string>();
		List<string> deelCode = new List<string>();
		// deel1 receives the text before the keyword, with the variable and an optional slice.
		// deel2 receives the text after it, with the code and an optional label.
		Lezer.SplitsOpKeyword(VoorCommentaar,keywordPositie," met Code = ",deel1,deel2);
		
		Lezer.LeesGeometrieEnSnede(deel1,out mDhg,out mSnedeExpressie);

		// If " en " is missing, all of deel2 is the code expression and both label fields stay
		// empty.
		int keywordPositieLabel = Lezer.ZoekKeyword(deel2," en ");
		if(keywordPositieLabel < 0) {
			// Geen label
			deelCode = deel2;
			}
		else {
			// Wel label
			List<string> deelLabel = new List<string>();
			// Splits deel2 into the code text before " en " and the label text after it.
			Lezer.SplitsOpKeyword(deel2,keywordPositieLabel," en ",deelCode,deelLabel);
			
			int keywordPositiewaarde = Lezer.ZoekKeyword(deelLabel," = ");
			if(keywordPositiewaarde < 0) {
				Lezer.MaakFoutmelding("Illegale Verwijder modelplaatsingen operatie");
				return;
				}
			List<string> deelLabelNaam = new List<string>();
			List<string> deelLabelWaarde = new List<string>();
			Lezer.SplitsOpKeyword(deelLabel,keywordPositiewaarde," = ",deelLabelNaam,deelLabelWaarde);
			
			mLabelNaamExpressie = Lezer.MaakVolledigeString(deelLabelNaam);
			mLabelWaardeExpressie = Lezer.MaakVolledigeString(deelLabelWaarde);
			}
		mCodeExpressie = Lezer.MaakVolledigeString(deelCode);
		}

	/// <summary>
	/// The name is fixed, and trying to set it throws.
	/// </summary>
	public override string Naam
		{
		get { return "Verwijder modelplaatsingen"; }
		set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

	public string Dhg
		{
	    get { return mDhg; }
	    set { mDhg = value; }
		}

	public string SnedeExpressie
		{
	    get { return mSnedeExpressie; }
	    set { mSnedeExpressie = value; }
		}
		
	public string CodeExpressie
		{
	    get { return mCodeExpressie; }
	    set { mCodeExpressie = value; }
		}
		
	public string LabelNaamExpressie
		{
	    get { return mLabelNaamExpressie; }
	    set { mLabelNaamExpressie = value; }
		}
		
	public string LabelWaardeExpressie
		{
	    get { return mLabelWaardeExpressie; }
	    set { mLabelWaardeExpressie = value; }
		}
		
	public override string HelpTekst
		{
		get { return "De VerwijderModelplaatsingen operatie verwijdert elementen uit modellen die voldoen aan een bepaalde code en/of labelwaarde"; }
		}
		
	/// <summary>
	/// For another object of this type, both the base equality and all five strings must match. Any
	/// other object is left to the base comparison.
	/// </summary>
	public override bool Equals(IDhBasisObject obj) 
		{
		if(obj is DhReOperatieVerwijderModelplaatsingen) {
			if(!base.Equals(obj)) return false;
	    	DhReOperatieVerwijderModelplaatsingen check = obj as DhReOperatieVerwijderModelplaatsingen;
			if(check.mDhg != mDhg) return false;
			if(check.mSnedeExpressie != mSnedeExpressie) return false;
			if(check.mCodeExpressie != mCodeExpressie) return false;
			if(check.mLabelNaamExpressie != mLabelNaamExpressie) return false;
			if(check.mLabelWaardeExpressie != mLabelWaardeExpressie) return false;
			return true;
			}
		return base.Equals(obj); 
		}

	public override IDhBasisObject Copy()
		{
		return(new DhReOperatieVerwijderModelplaatsingen(this));
		}
		
	/// <summary>
	/// Compares the five strings first and then the base context. Calling this with any other type
	/// throws instead of returning false.
	/// </summary>
	public override bool ContextEquals(IDhBasisObject Obj) 
		{
		if(Obj is DhReOperatieVerwijderModelplaatsingen) {
	    	DhReOperatieVerwijderModelplaatsingen check = Obj as DhReOperatieVerwijderModelplaatsingen;
			if(check.mDhg != mDhg) return false;
			if(check.mSnedeExpressie != mSnedeExpressie) return false;
			if(check.mCodeExpressie != mCodeExpressie) return false;
			if(check.mLabelNaamExpressie != mLabelNaamExpressie) return false;
			if(check.mLabelWaardeExpressie != mLabelWaardeExpressie) return false;
			return base.ContextEquals(Obj);
			}
		throw new DhException("Illegale aanroep van DhReOperatieVerwijderModelplaatsingen.ContextEquals"); 
		}

	/// <summary>
	/// Builds the copy from the base ContextCopy through the private constructor, then sets the
	/// fields directly in the object initializer.
	/// </summary>
	public override IDhBasisObject ContextCopy()
		{
		return(new DhReOperatieVerwijderModelplaatsingen(base.ContextCopy() as DhReOperatie) { 
			mDhg = mDhg,
			mSnedeExpressie = mSnedeExpressie,
			mCodeExpressie = mCodeExpressie,
			mLabelNaamExpressie = mLabelNaamExpressie,
			mLabelWaardeExpressie = mLabelWaardeExpressie});
		}

	/// <summary>
	/// Accepts only this type and otherwise throws. The fields are copied before the base context
	/// is replaced.
	/// </summary>
	public override void ContextReplace(IDhBasisObject Obj)
		{
		if(Obj is DhReOperatieVerwijderModelplaatsingen) {
		   	DhReOperatieVerwijderModelplaatsingen VerwijderModelplaatsingen = Obj as DhReOperatieVerwijderModelplaatsingen;
			mDhg = VerwijderModelplaatsingen.mDhg;
			mSnedeExpressie = VerwijderModelplaatsingen.mSnedeExpressie;
			mCodeExpressie = VerwijderModelplaatsingen.mCodeExpressie;
			mLabelNaamExpressie = VerwijderModelplaatsingen.mLabelNaamExpressie;
			mLabelWaardeExpressie = VerwijderModelplaatsingen.mLabelWaardeExpressie;
			base.ContextReplace(Obj);
			return;
			}
		throw new DhException("Illegale aanroep van DhReOperatieVerwijderModelplaatsingen.ContextReplace"); 
		}
				
	/// <summary>
	/// Writes format version 1, then the five strings in a fixed order, then the base state. Read
	/// must consume them in the same order.
	/// </summary>
	public override void Write(BinaryWriter Bestand)
		{
		int Version = 1;
		Bestand.Write(Version);
		Bestand.Write(mDhg);
		Bestand.Write(mSnedeExpressie);
		Bestand.Write(mCodeExpressie);
		Bestand.Write(mLabelNaamExpressie);
		Bestand.Write(mLabelWaardeExpressie);
		base.Write(Bestand);
		}
		
	/// <summary>
	/// Any version other than 1 throws, so the version check below always passes once reached.
	/// </summary>
	public override void Read(BinaryReader Bestand)
		{
		int Version = Bestand.ReadInt32();
		if(Version < 1 || Version > 1) throw new DhException("Illegaal versienummer bij lezen van DhReOperatieVerwijderModelplaatsingen");
		if(Version >= 1) {
			mDhg = Bestand.ReadString();
			mSnedeExpressie = Bestand.ReadString();
			mCodeExpressie = Bestand.ReadString();
			mLabelNaamExpressie = Bestand.ReadString();
			mLabelWaardeExpressie = Bestand.ReadString();
			}
		base.Read(Bestand);
		}
		
	/// <summary>
	/// The base state is written as a child of PrimNode before the attributes are added. XmlRead
	/// depends on this, because it reads the base from the first child node.
	/// </summary>
	public override void XmlWrite(XmlNode ParentNode)
		{
		XmlElement PrimNode = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
		DhXml.XmlWriteVersion(PrimNode,1);
		base.XmlWrite(PrimNode);
		DhXml.XmlWriteAttribute(PrimNode,"Dhg",mDhg);
		DhXml.XmlWriteAttribute(PrimNode,"SnedeExpressie",mSnedeExpressie);
		DhXml.XmlWriteAttribute(PrimNode,"CodeExpressie",mCodeExpressie);
		DhXml.XmlWriteAttribute(PrimNode,"LabelNaamExpressie",mLabelNaamExpressie);
		DhXml.XmlWriteAttribute(PrimNode,"LabelWaardeExpressie",mLabelWaardeExpressie);
		}
				
	public override void XmlRead(XmlNode Node)
		{
		XmlElement PrimNode = LorsaLin.DhXml.XmlGetElement(Node);
		int Version = DhXml.XmlReadVersion(PrimNode,1,mKlasseNaam);
		if(Version >= 1) {
			// Assumes the base element is the first child of PrimNode, as XmlWrite places it.
			base.XmlRead(PrimNode.ChildNodes[0]);
			mDhg = LorsaLin.DhXml.XmlReadString(PrimNode,"Dhg",mKlasseNaam);
			mSnedeExpressie = LorsaLin.DhXml.XmlReadString(PrimNode,"SnedeExpressie",mKlasseNaam);
			mCodeExpressie = LorsaLin.DhXml.XmlReadString(PrimNode,"CodeExpressie",mKlasseNaam);
			mLabelNaamExpressie = LorsaLin.DhXml.XmlReadString(PrimNode,"LabelNaamExpressie",mKlasseNaam);
			mLabelWaardeExpressie = LorsaLin.DhXml.XmlReadString(PrimNode,"LabelWaardeExpressie",mKlasseNaam);
			}
		}
		
	/// <summary>
	/// Prints the fields to the console, followed by the base state.
	/// </summary>
	public override void Dump()
		{
		Console.Write("Object: ");
		Console.WriteLine("DhReOperatieVerwijderModelplaatsingen");
		Console.Write("Dhg: ");
		Console.WriteLine(mDhg);
		Console.Write("SnedeExpressie: ");
		Console.WriteLine(mSnedeExpressie);
		Console.Write("CodeExpressie: ");
		Console.WriteLine(mCodeExpressie);
		Console.Write("LabelNaamExpressie: ");
		Console.WriteLine(mLabelNaamExpressie);
		Console.Write("LabelWaardeExpressie: ");
		Console.WriteLine(mLabelWaardeExpressie);
		base.Dump();
		}

	/// <summary>
	/// Produces the text the parsing constructor reads. The slice is written only when non-empty,
	/// and the label name and value only when the label name is non-empty. Example: variable G,
	/// slice 2, code C, no label gives "Verwijder modelplaatsingen uit G snede 2 met Code = C".
	/// </summary>
	public override string ToString()
		{
		StringBuilder SB = new StringBuilder();
		SB.Append("Verwijder modelplaatsingen uit ") ;
		SB.Append(mDhg);
		if(SnedeExpressie != "") {
			SB.Append(" snede ");
			SB.Append(mSnedeExpressie);
			}
		SB.Append(" met Code = ");
		SB.Append(mCodeExpressie);
		if(mLabelNaamExpressie != "") {
			SB.Append(" en ");
			SB.Append(mLabelNaamExpressie);
			SB.Append(" = ");
			SB.Append(mLabelWaardeExpressie);
			}
		return SB.ToString();
		}

	/// <summary>
	/// Runs the operation and returns false on the first failure, after setting
	/// RuntimeData.Resultaat with this operation as the object and popping the trace entry pushed
	/// below.
	/// </summary>
	public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
        DhStackTrace.Push(DhStackTrace.LogFilter.Recepten,Naam,mDhg);

		// The variable must exist before its value is fetched.
		if(RuntimeData.Variabelen[mDhg] == null) {
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mDhg + " variabele bestaat niet bij Verwijder modelplaatsingen operatie";
			RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return(false);
			}
		
		object VariabeleWaarde = RuntimeData.Variabelen.GeefWaarde(mDhg);
		// Only geometry values are accepted. Only DhGeGeometrie and DhGeElementen are acted on
		// further below.
		if(!DhReVariabele.IsGeometrieWaarde(VariabeleWaarde)) {
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mDhg + " variabele van verkeerd type bij Verwijder modelplaatsingen operatie";
			RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return(false);
			}
			
		DhReEval Eval = new DhReEval(); 
		
		// When a slice is given, the value must be a collection. The slice result is used as an
		// index if it converts to an int, as an element name if it is a string, and is rejected
		// otherwise.
		if(mSnedeExpressie != "") {
			Eval.Expressie = mSnedeExpressie;
			Eval.Variabelen = RuntimeData.Variabelen;
			if(!Eval.VoerUit()) {
				RuntimeData.Resultaat = Eval.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij snede expressie in Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			// This type check comes after the slice expression is evaluated, so an error in the
			// expression is reported ahead of a wrong variable type.
			if(!DhReVerzameling.IsVerzameling(VariabeleWaarde)) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhg + " variabele van verkeerd type bij Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}

			DhReVerzameling Verzameling = new DhReVerzameling(VariabeleWaarde); 
 			object SnedeWaarde = null;
               bool int_conv;
			int SnedeIndex = DhWaarde.ObjectToInt(Eval.Uitkomst, out int_conv);
			if(int_conv) {
				SnedeWaarde = Verzameling[SnedeIndex];
				}
			else if(Eval.Uitkomst is string) {
				string snede_naam = Eval.Uitkomst as string;
				SnedeWaarde = Verzameling[snede_naam];
				}
			else {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Snede krijgt een niet-compatibele waarde bij Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			// From here on, the selected element replaces the whole collection as the target of
			// the removal.
			VariabeleWaarde = SnedeWaarde;
			}
			
		// The code expression is evaluated even when it is empty, and its result must be a string.
		string CodeString = "";
		Eval.Expressie = mCodeExpressie;
		Eval.Variabelen = RuntimeData.Variabelen;
		if(!Eval.VoerUit()) {
			RuntimeData.Resultaat = Eval.Resultaat;
			RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij code expressie in Verwijder modelplaatsingen operatie";
			RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return(false);
			}
		if(!(Eval.Uitkomst is string)) {
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = mCodeExpressie + "  van verkeerd type bij Verwijder modelplaatsingen operatie";
			RuntimeData.Resultaat.Object = this;
            DhStackTrace.Pop(RuntimeData.Resultaat);
			return(false);
			}
		CodeString = (string)Eval.Uitkomst;
			
		// The label name and label value are each optional and are evaluated separately. Either
		// one left empty is passed on as "".
		string LabelNaam = "";
		if(mLabelNaamExpressie != "") {
			Eval.Expressie = mLabelNaamExpressie;
			Eval.Variabelen = RuntimeData.Variabelen;
			if(!Eval.VoerUit()) {
				RuntimeData.Resultaat = Eval.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij labelnaam expressie in Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			if(!(Eval.Uitkomst is string)) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mLabelNaamExpressie + "  van verkeerd type bij Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			LabelNaam = (string)Eval.Uitkomst;
			}

		string LabelWaarde = "";
		if(mLabelWaardeExpressie != "") {
			Eval.Expressie = mLabelWaardeExpressie;
			Eval.Variabelen = RuntimeData.Variabelen;
			if(!Eval.VoerUit()) {
				RuntimeData.Resultaat = Eval.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij labelwarde expressie in Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			if(!(Eval.Uitkomst is string)) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mLabelWaardeExpressie + "  van verkeerd type bij Verwijder modelplaatsingen operatie";
				RuntimeData.Resultaat.Object = this;
                DhStackTrace.Pop(RuntimeData.Resultaat);
				return(false);
				}
			LabelWaarde = (string)Eval.Uitkomst;
			}

		// A value of any other type that passed the geometry check is left unchanged, and the
		// method still returns true.
		if(VariabeleWaarde is DhGeometrie.DhGeGeometrie) {
			(VariabeleWaarde as DhGeometrie.DhGeGeometrie).VerwijderModelPlaatsingen(CodeString,LabelNaam,LabelWaarde);
			}
		else if(VariabeleWaarde is DhGeometrie.DhGeElementen) {
			DhGeometrie.DhGeElementen Elementen = VariabeleWaarde as DhGeometrie.DhGeElementen;
			// For an element set with a non-empty code, if the container geometry has no model
			// definition under that code, the method returns true without removing anything.
			if(CodeString != "") {
				DhGeGeometrie geom = Elementen.NaarContainer();
				if(geom != null) {
					if(geom.ModelDefinities[CodeString] == null) return(true);
					}
				}
			Elementen.VerwijderModelPlaatsingen(CodeString,LabelNaam,LabelWaarde);
			}

        // Pops with whatever RuntimeData.Resultaat currently holds, since no new result is built
        // on success.
        DhStackTrace.Pop(RuntimeData.Resultaat);
		return(true);
		}
		
	/// <summary>
	/// Adds one result per problem to Resultaten and continues checking. Unlike VoerUit, an empty
	/// code expression is skipped here.
	/// </summary>
	public override void Controleer(DhResultaten Resultaten,DhReVariabelen Variabelen)
		{
		DhReEval test = new DhReEval();
		if(!Variabelen.Controleer(mDhg)) {
			DhResultaat Result = new DhResultaat();
			Result.Resultaat = false;
			Result.Melding = mDhg + " variabele bestaat niet bij VerwijderModelplaatsingen operatie";
			Result.Object = this;
			Resultaten.Add(Result);
			}
		
		if(mSnedeExpressie != "") {
			test.Expressie = mSnedeExpressie;
			test.Variabelen = Variabelen;
			if(!test.Controleer()) {
				DhResultaat Resultaat = test.Resultaat;
				Resultaat.Melding += " in snede uit VerwijderModelplaatsingen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
				}
			}

		if(mCodeExpressie != "") {
			test.Expressie = mCodeExpressie;
			test.Variabelen = Variabelen;
			if(!test.Controleer()) {
				DhResultaat Resultaat = test.Resultaat;
				Resultaat.Melding += " in Code uit VerwijderModelplaatsingen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
				}
			}
		if(mLabelNaamExpressie != "") {
			test.Expressie = mLabelNaamExpressie;
			test.Variabelen = Variabelen;
			if(!test.Controleer()) {
				DhResultaat Resultaat = test.Resultaat;
				Resultaat.Melding += " in LabelNaam uit VerwijderModelplaatsingen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
				}
			}
		if(mLabelWaardeExpressie != "") {
			test.Expressie = mLabelWaardeExpressie;
			test.Variabelen = Variabelen;
			if(!test.Controleer()) {
				DhResultaat Resultaat = test.Resultaat;
				Resultaat.Melding += " in LabelWaarde uit VerwijderModelplaatsingen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
				}
			}
		}

	/// <summary>
	/// Searching tries the name and then each expression, stopping at the first match. Replacing
	/// applies to the name and all four expressions. Either action adds one result carrying
	/// ToString() when something matched, and the base class then runs its own search or replace.
	/// </summary>
	public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo,DhResultaten Resultaten)
		{
		if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele) {
			string Variabele = (string)ZoekenVervangenInfo.ZoekObject;
			DhReEval test = new DhReEval();
			// The name is compared by DhBasisVariabelen.Compare, while the expressions are
			// searched by DhReEval, which looks for the variable inside the expression text.
			bool Gevonden = DhBasisVariabelen.Compare(Variabele,mDhg) == 0;
			if(!Gevonden) {
				test.Expressie = mSnedeExpressie;
				Gevonden = test.ZoekVariabele(Variabele);
				}
			if(!Gevonden) {
				test.Expressie = mCodeExpressie;
				Gevonden = test.ZoekVariabele(Variabele);
				}
			if(!Gevonden) {
				test.Expressie = mLabelNaamExpressie;
				Gevonden = test.ZoekVariabele(Variabele);
				}
			if(!Gevonden) {
				test.Expressie = mLabelWaardeExpressie;
				Gevonden = test.ZoekVariabele(Variabele);
				}
			
			if(Gevonden) {
				DhResultaat Result = new DhResultaat();
				Result.Object = this;
				Result.Melding = ToString();
				Resultaten.Add(Result);
				}
			}
		else if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele) {
			string Variabele = (string)ZoekenVervangenInfo.ZoekObject;
			string Vervang = (string)ZoekenVervangenInfo.VervangObject;
			bool Gewijzigd = false;
			DhReEval test = new DhReEval();
			// Because mDhg is a bare name, a match replaces the whole string with the new name.
			if(DhBasisVariabelen.Compare(Variabele,mDhg) == 0) {
				mDhg = Vervang;
				Gewijzigd = true;
				}
			test.Expressie = mSnedeExpressie;
			if(test.VervangVariabele(Variabele,Vervang)) {
				mSnedeExpressie = test.Expressie;
				Gewijzigd = true;
				}
			test.Expressie = mCodeExpressie;
			if(test.VervangVariabele(Variabele,Vervang)) {
				mCodeExpressie = test.Expressie;
				Gewijzigd = true;
				}
			test.Expressie = mLabelNaamExpressie;
			if(test.VervangVariabele(Variabele,Vervang)) {
				mLabelNaamExpressie = test.Expressie;
				Gewijzigd = true;
				}
			test.Expressie = mLabelWaardeExpressie;
			if(test.VervangVariabele(Variabele,Vervang)) {
				mLabelWaardeExpressie = test.Expressie;
				Gewijzigd = true;
				}

			if(Gewijzigd) {
				DhResultaat Result = new DhResultaat();
				Result.Object = this;
				Result.Melding = ToString();
				Resultaten.Add(Result);
				}
			}
		// Runs for every action, including ones this class does not handle itself.
		base.ZoekenVervangen(ZoekenVervangenInfo,Resultaten);
		}
	
	}

}

/*
 * Implements a conditional recipe step. It evaluates the condition text with DhReEval against the
 * runtime variables and runs its nested steps only when the result is the boolean true. After
 * deciding, it looks past comment-only steps at the step that follows; if that step is an else or
 * else-if, it pushes a runtime marker that records whether this branch ran, and that later step
 * pops the marker and reads it. Binary, XML and text forms store the condition and the nested
 * steps next to the base step state, with the base section always written last in the binary
 * stream.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhDocument;
using DhEval;
using TorleVel;
using BelroRia;
using System.Runtime.InteropServices;

// --------------------------------------------------------------------------
namespace FenteNia
{
	// --------------------------------------------------------------------------
	/// <summary>
	/// Object dat gebruikt wordt in DhReOperaties.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieAls : DhReOperatie
	{	private const string   mKlasseNaam = "FenteNia.DhReOperatieAls";
		/// <summary>
		/// Expression text for DhReEval; it is empty by default and must evaluate to a bool at
		/// runtime.
		/// </summary>
		private string         mConditie;
		/// <summary>
		/// Owned list of nested steps. Because Operaties exposes it instead of the base null, base
		/// methods such as Write(TextWriter), ReceptEquals, GeefGebruikteRecepten and
		/// ZoekenVervangen recurse into it.
		/// </summary>
		private DhReOperaties  mOperaties;
	
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatieConditie are created using this constructor.
		/// </summary>
		public DhReOperatieAls()
		{	mConditie   = "";
			// Every public constructor creates a list, so the serialisation and execution code can
			// use mOperaties without checking it first.
			mOperaties  = new DhReOperaties();
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatieConditie are created using this constructor.
		/// </summary>
		/// <param name="ObjectId">
		/// GUID as a unique identifier for this object.
		/// </param>
		public DhReOperatieAls(Guid ObjectId)
			: base(ObjectId)
		{	mConditie  = "";
			mOperaties = new DhReOperaties();
		}
		// --------------------------------------------------------------------------
		/// <summary>
		/// Instances of the class IReOperatieConditie are created using this constructor.
		/// </summary>
		/// <param name="Object">
		/// Object to copy.
		/// </param>
		public DhReOperatieAls(DhReOperatieAls   Object)
			: base(Object)
		{	mConditie  = String.Copy(Object.mConditie);
			// The nested steps are copied into a new list, so the copy does not share them with
			// the original.
			mOperaties = new DhReOperaties(Object.mOperaties);
		}
		// --------------------------------------------------------------------------
		private DhReOperatieAls(DhReOperatie   Operatie)
		{	ObjectId   = Operatie.ObjectId;
			// Used only by ContextCopy. It takes the identity and the comment and active state
			// from a base-only copy; the caller fills in the condition afterwards, and the nested
			// list starts empty.
			base.ContextReplace(Operatie);
			mConditie  = "";
			mOperaties = new DhReOperaties();
		}

		// --------------------------------------------------------------------------
		public DhReOperatieAls(DhReTekstOperatieLezer Lezer,
	                           List<String>               VoorCommentaar)
			: this()
		{	VoorCommentaar[0] = VoorCommentaar[0].Substring(4);
			mConditie		  = Lezer.MaakVolledigeString(VoorCommentaar);
		}


		#region Properties


		// --------------------------------------------------------------------------
		public override String Naam
		{	get { return "Conditie"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}
		// --------------------------------------------------------------------------
		public override string HelpTekst
		{	get { return "Voert operaties uit als aan de conditie voldaan wordt"; }
		}
		// --------------------------------------------------------------------------
		public override DhReOperaties
			Operaties
		{	
            // Returns the owned list itself, not a copy.
            get { return mOperaties; }
			// Converteer on other step types uses this setter to hand over their list by
			// reference.
			set { mOperaties = value;}
		}
		// --------------------------------------------------------------------------
		public String Conditie
		{	get { return mConditie; }
			set { mConditie = value; }
		}

		#endregion

		#region IDhBasisObject
		// --------------------------------------------------------------------------
		public override bool Equals(IDhBasisObject   obj)
		{	if (obj is DhReOperatieAls)
			{	DhReOperatieAls Operatie = obj as DhReOperatieAls;
				// A different condition rules out equality before the base state and the nested
				// steps are compared.
				if (Operatie.Conditie			!= mConditie)		return false;
				if (!base.Equals(obj))							return false;
				// Compares condition and base state first, then the nested step lists.
				return Operatie.Operaties.Equals(mOperaties);
			}
			// Another step type is compared by the base rules only.
			return base.Equals(obj);
		}
		// --------------------------------------------------------------------------
		public override IDhBasisObject Copy()
		{	return new DhReOperatieAls(this);}


		#endregion
		#region IDhBasisContextObject
		// --------------------------------------------------------------------------
		public override bool ContextEquals(IDhBasisObject    Obj)
		{	if (Obj is DhReOperatieAls)
			{	DhReOperatieAls Operatie = Obj as DhReOperatieAls;
				// Context equality covers the condition and the base comment and active state;
				// nested steps are left out, and ReceptEquals compares those separately.
				if (mConditie != Operatie.mConditie)	return false;
				return base.ContextEquals(Obj);
			}
			throw new DhException("Illegale aanroep van DhReOperatieAls.ContextEquals");
		}
		// --------------------------------------------------------------------------
		public override IDhBasisObject
			ContextCopy()
		{	DhReOperatieAls Operatie = new DhReOperatieAls(base.ContextCopy() as DhReOperatie);
			 Operatie.mConditie     = mConditie;
		  return Operatie;
		}
		// --------------------------------------------------------------------------
		public override void
			ContextReplace(IDhBasisObject   Obj)
		{	if (Obj is DhReOperatieAls)
			{	DhReOperatieAls Operatie = Obj as DhReOperatieAls;
				// The condition is set before the base state; both parts come from the same
				// object.
				mConditie = Operatie.mConditie;
				base.ContextReplace(Obj);
				return;
			}
			throw new DhException("Illegale aanroep van DhReOperatieAls.ContextReplace");
		}


		#endregion
		#region Serialisatie
		// --------------------------------------------------------------------------
		public override void Write(BinaryWriter   Bestand)
		{	int    Versie = 1;
			// Binary version 1 is the only layout of this class.
			Bestand.Write(Versie);
			// Stream layout is version, condition, nested steps, then the base section last; Read
			// follows the same order.
			Bestand.Write(mConditie);
			// The nested steps are written inside this step's section, before the base data.
			mOperaties.Write(Bestand);
			// base altijd achteraan
			base.Write(Bestand);

		}
		// --------------------------------------------------------------------------
		public override void Read(BinaryReader   Bestand)
		{	int Versie = Bestand.ReadInt32();
			// Any version other than 1 is rejected before anything else is read.
			if (Versie < 1 || Versie > 1)
			{	throw new DhException("Illegaal versienummer bij lezen van DhReOperatieAls");}
			// Lees eigen gegevens
			if (Versie >= 1)
			{	mConditie = Bestand.ReadString();
				// Reads into the existing list, so it relies on a constructor having created
				// mOperaties.
				mOperaties.Read(Bestand);
			}
			// base altijd achteraan
			base.Read(Bestand);
		}
		// --------------------------------------------------------------------------
		public override void XmlWrite(XmlNode ParentNode)
		{	XmlElement XmlThis     = DhXml.XmlCreateElement  (ParentNode, mKlasseNaam);
			// XML version 1; the base element is created first, so XmlRead finds it as child node
			// 0.
			DhXml.XmlWriteVersion (XmlThis, 1);
			base.XmlWrite(XmlThis);
			DhXml.XmlWriteAttribute(XmlThis, "Conditie", mConditie);
			// The nested steps go into their own "Operaties" child element, created after the base
			// element, which is where XmlRead looks for it.
			XmlElement  XmlOperaties = DhXml.XmlCreateElement(XmlThis, "Operaties");
			mOperaties.XmlWrite(XmlOperaties);
		}
		// --------------------------------------------------------------------------
		public override void XmlRead(XmlNode Node)
		{	XmlElement XmlThis = DhXml.XmlGetElement   (Node);
			int Versie         = DhXml.XmlReadVersion  (XmlThis, 1, mKlasseNaam);
			if (Versie >= 1)
			{	base.XmlRead(XmlThis.ChildNodes[0]);
				mConditie = DhXml.XmlReadString(XmlThis, "Conditie", mKlasseNaam);
				// Operaties.
				XmlElement Operaties = DhXml.XmlGetElement  (XmlThis, 1, "Operaties", mKlasseNaam);
				// The list reads from the first child of the "Operaties" element.
				mOperaties.XmlRead(Operaties.ChildNodes[0]);
			}
		}

		// --------------------------------------------------------------------------
		/// <summary>
		/// Dump the content of the object.
		/// This method is used for debugging purposes only.
		/// </summary>
		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReOperatieAls");
			System.Console.Write("Conditie: ");
			System.Console.WriteLine(mConditie);
			System.Console.Write("Operaties: ");
			// The nested list prints its own content before the base fields are printed.
			mOperaties.Dump();
			base.Dump();
		}


		#endregion
		#region Text Serialisatie
		// --------------------------------------------------------------------------
		public override String ToString()
		{	return "Als "+mConditie; }
        #endregion Text Serialisatie	
		
        // --------------------------------------------------------------------------
		public override bool
			VoerUit(DhReRuntimeRecept    RuntimeData)
		{	
            #pragma warning disable CS0618
            // Every return path below pops this entry with the current runtime result.
            DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, this.Naam, this.Conditie);
		
			// Stays false when evaluation fails, so no branch is treated as having run.
			bool	  UitTeVoeren = false;
			// An evaluation error or a non-boolean result stops the recipe with the result already
			// set.
			if (!VoerOperatieUit(RuntimeData, out UitTeVoeren))
			{	DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// True runs the nested steps; false skips them. A failure inside them ends this step
			// with their result.
			if (UitTeVoeren)  // voer volgende operaties uit
			{	if (!mOperaties.VoerUit(RuntimeData)) 
				{	DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			// Registered even when the nested steps were not run, so a following else can see
			// whether this branch ran.
			ZetOpRuntimeStack(RuntimeData, UitTeVoeren);
			// The pop comes after the marker push, so a condition that is false still returns
			// true.
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}
		// --------------------------------------------------------------------------
		public override void
			Controleer(DhResultaten    Resultaten,
				       DhReVariabelen   Variabelen)
		{	DhReEval Eval       = new DhReEval();
			Eval.Expressie      = mConditie;
			Eval.Variabelen     = Variabelen;
			if (!Eval.Controleer())
			{	DhResultaat Resultaat = Eval.Resultaat;
				Resultaat.Melding = Resultaat.Melding+" in conditie";
				Resultaat.Object  = this;
				Resultaten.Add(Resultaat);
			}
			// The nested steps are checked even when the condition has errors, so all problems are
			// reported in one pass.
			mOperaties.Controleer(Resultaten, Variabelen);
		}
		// --------------------------------------------------------------------------
		public override bool
			Ontkever(DhReDebug  DebugInfo)
		{	if (DebugInfo.BeginGevonden)
			{	
                #pragma warning disable CS0618
                // This mirrors VoerUit, but the marker is pushed before the nested steps are
                // walked instead of after.
                DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, this.Naam, this.Conditie);
				
				DhReRuntimeRecept   RuntimeData = DebugInfo.CallStack.Last.RuntimeData;
				bool	  UitTeVoeren = false;
				if (!VoerOperatieUit(RuntimeData, out UitTeVoeren))
				{	DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// Zet op RuntimeStack
				ZetOpRuntimeStack(RuntimeData, UitTeVoeren);
				// A false condition ends here with success, and the nested steps are not entered.
				if (!UitTeVoeren)
				{	DhStackTrace.Pop(RuntimeData.Resultaat);
					return true;
				}
				DhStackTrace.Pop(RuntimeData.Resultaat);
			}
			// Before the start point, nested steps are still walked so the start can be found
			// inside them.
			return mOperaties.Ontkever(DebugInfo);
		}
		// --------------------------------------------------------------------------
		public override bool
			KanConverteren(DhReOperatie    Doel)
		{	if (Doel is DhReOperatieAndersAls)	return true;
			if (Doel is DhReOperatieAnders)		return true;
			return false;
		}
		// --------------------------------------------------------------------------
		public override void
			Converteer(DhReOperatie    Doel)
		{	if (Doel is DhReOperatieAndersAls)
			{	(Doel as DhReOperatieAndersAls).ObjectId	= ObjectId;
				(Doel as DhReOperatieAndersAls).Conditie   	= Conditie;
				(Doel as DhReOperatieAndersAls).Operaties	= Operaties;
				return;
			}
			if (Doel is DhReOperatieAnders)
			{	(Doel as DhReOperatieAnders).ObjectId	= ObjectId;
				(Doel as DhReOperatieAnders).Operaties = Operaties;
			}
		}
		// --------------------------------------------------------------------------
		public override void
			ZoekenVervangen(DhReZoekenVervangen  ZoekenVervangenInfo,
				    DhResultaten         Resultaten)
		{	switch (ZoekenVervangenInfo.Aktie)
			{	case eZoekenVervangenAktie.ZoekenVariabele:
				{	String Zoek = (String) ZoekenVervangenInfo.ZoekObject;
					// A fresh evaluator parses the condition so it can be searched for a variable
					// name.
					DhReEval Eval = new DhReEval();
					Eval.Expressie = Conditie;
					if (Eval.ZoekVariabele(Zoek))
					{	DhResultaat Result = new DhResultaat();
						Result.Object = this;
						Result.Melding = ToString(); 
						Resultaten.Add(Result);
					}
					break;
				}
				case eZoekenVervangenAktie.VervangenVariabele:
				{	String Zoek      = (String) ZoekenVervangenInfo.ZoekObject;
					String Vervang   = (String) ZoekenVervangenInfo.VervangObject;
					bool   VarVerv   = false;
					DhReEval Eval    = new DhReEval();
					Eval.Expressie   = this.Conditie;
					// The condition is rewritten only when the evaluator reports a replacement;
					// otherwise it stays unchanged.
					if (Eval.VervangVariabele(Zoek, Vervang))
					{	this.Conditie = Eval.Expressie;
						VarVerv = true;
					}
					if (VarVerv)
					{	DhResultaat Result =  new DhResultaat();
						Result.Object	    = this;
						Result.Melding	    = ToString(); 
						Resultaten.Add(Result);
					}
					break;
				}
			}
			// The base then handles the operation-type search and comment search, and always
			// recurses into the nested steps.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
		// --------------------------------------------------------------------------
		private bool
			VoerOperatieUit(DhReRuntimeRecept   RuntimeData, out bool UitTeVoeren)
		{	UitTeVoeren = false;
			// A new evaluator on each run reads the current runtime variables, so values set by
			// earlier steps are seen.
			DhReEval Eval       = new DhReEval();
			Eval.Expressie      = mConditie;
			Eval.Variabelen     = RuntimeData.Variabelen;
			if (!Eval.VoerUit())
			{	RuntimeData.Resultaat			= Eval.Resultaat;
				RuntimeData.Resultaat.Melding	= RuntimeData.Resultaat.Melding+" bij conditie";
				RuntimeData.Resultaat.Object	= this;
				return false;
			}
			// Only a boolean outcome is accepted; for example, a condition that evaluates to 3
			// fails with a type error.
			if (!(Eval.Uitkomst is bool))
			{	RuntimeData.Resultaat           = new DhResultaat();
				RuntimeData.Resultaat.Resultaat	= false;
				RuntimeData.Resultaat.Melding	= "Conditie van verkeerd type";
				RuntimeData.Resultaat.Object	= this;
				return false;
			}
			// evalueer uitkomst operatie
			UitTeVoeren = (bool) Eval.Uitkomst;
			return true;
		}
		// --------------------------------------------------------------------------
		protected void
			ZetOpRuntimeStack(DhReRuntimeRecept   RuntimeData, bool UitTeVoeren)
		{	DhReOperatie  Operatie = VolgendeOperatie;
			// Skips steps that are comment only, so an else separated by commented-out lines still
			// pairs with this condition.
			while (Operatie != null  && Operatie.IsAlleenCommentaar)
				Operatie = Operatie.VolgendeOperatie ;
			// Only an else or else-if directly after this step gets a stack marker recording
			// whether this branch ran.
			if (Operatie is DhReOperatieAnders || Operatie is DhReOperatieAndersAls)
			{	DhReRuntimeOperatieAndersAls  RuntimeOperatie = new DhReRuntimeOperatieAndersAls(Operatie);
				// The else or else-if step checks that this marker is on top of the stack and
				// decides from VorigeUitgevoerd whether to run.
				RuntimeOperatie.VorigeUitgevoerd = UitTeVoeren;
				RuntimeData.PushOperatie(RuntimeOperatie);
			}
		}


	}  // class DhReOperatieAls
}  // namespace FenteNia

// --------------------------------------------------------------------------

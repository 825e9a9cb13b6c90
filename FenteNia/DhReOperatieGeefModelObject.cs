/*
 * Defines the recipe operation that evaluates a text expression to a Guid, looks up that object in
 * the runtime objects model and stores it in a named recipe variable. The strings GuidExpressie
 * and ModelObject are its only state. Equality, context copy and replace, binary and XML storage,
 * dump and search/replace all carry both strings along with the base operation data. VoerUit runs
 * its steps in order; at the first failure it records a DhResultaat that points at this operation,
 * pops the stack trace and returns false.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;
using DhObject;

namespace FenteNia
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieGeefModelObject : DhReOperatie
	{
		const string mKlasseNaam = "FenteNia.DhReOperatieGeefModelObject";
		/// <summary>
		/// Expression text that must evaluate to a string holding a Guid.
		/// </summary>
		string mGuidExpressie;
		/// <summary>
		/// Name of the recipe variable that receives the found object; at run time it must be of
		/// type DhBouwkundigObject.
		/// </summary>
		string mModelObject;   

		public DhReOperatieGeefModelObject()
		{
			GuidExpressie = "";
			ModelObject = "";
		}

		public DhReOperatieGeefModelObject(Guid ObjectId) : base(ObjectId)
		{
			GuidExpressie = "";
			ModelObject = "";
		}

		public DhReOperatieGeefModelObject(DhReOperatieGeefModelObject Object) : base(Object)
		{
			GuidExpressie = Object.GuidExpressie;
			ModelObject = Object.ModelObject;
		}

		DhReOperatieGeefModelObject(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);

			GuidExpressie = "";
			ModelObject = "";
		}

		/// <summary>
		/// Builds the operation from the text form of a recipe. VarNaam becomes the target
		/// variable. The first 24 characters of the first comment line are cut off, and the reader
		/// joins the remaining lines into the Guid expression. If that first line is shorter than
		/// 24 characters, Substring throws.
		/// </summary>
		public DhReOperatieGeefModelObject(DhReTekstOperatieLezer Lezer, string VarNaam, System.Collections.Generic.List<string> VoorCommentaar)
		{
			GuidExpressie = "";
			ModelObject = VarNaam;					   
			VoorCommentaar[0] = VoorCommentaar[0].Substring(24); // verwijderd /* GeefModelObject 
			GuidExpressie = Lezer.MaakVolledigeString(VoorCommentaar);
		}

		public override string Naam
		{
			get
			{
				return "GeefModelObject";
			}
			set
			{
				throw new DhException("Operatie naam kun je niet veranderen");
			}
		}

		public string GuidExpressie
		{
			get
			{
				return mGuidExpressie;
			}
			set
			{
				mGuidExpressie = value;
			}
		}

		public string ModelObject
		{
			get
			{
				return mModelObject;
			}
			set
			{
				mModelObject = value;
			}
		}

		public override string HelpTekst
		{
			get
			{
				return "GeefModelObject geeft een deelobject terug uit het objectenmodel op basis van een GuidExpressie. Als het deelobject niet gevonden kan worden dan heeft het model object geen waarde";
			}
		}

		public override bool Equals(IDhBasisObject obj)
		{
			if(obj is DhReOperatieGeefModelObject)
			{
				if (!base.Equals(obj))
					return false;

				DhReOperatieGeefModelObject Object = obj as DhReOperatieGeefModelObject;

				if(Object.mGuidExpressie != mGuidExpressie)
					return false;
				if (Object.mModelObject != mModelObject)
					return false;

				return true;
			}

			return base.Equals(obj);
		}

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieGeefModelObject(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieGeefModelObject)
			{
				DhReOperatieGeefModelObject Object = Obj as DhReOperatieGeefModelObject;

				if(Object.mGuidExpressie != mGuidExpressie)
					return false;
				if (Object.mModelObject != mModelObject)
					return false;

				return base.ContextEquals(Obj);
			}

			throw new DhException("Illegale aanroep van DhReOperatieGeefModelObject.ContextEquals");
		}

		public override IDhBasisObject ContextCopy()
		{
			// The private constructor resets both strings to empty, so they are copied over after
			// the base context copy is wrapped.
			DhReOperatieGeefModelObject Nieuw = new DhReOperatieGeefModelObject(base.ContextCopy() as DhReOperatie);
			Nieuw.mGuidExpressie = mGuidExpressie;
			Nieuw.mModelObject = mModelObject;
			return Nieuw;
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if(Obj is DhReOperatieGeefModelObject)
			{
				DhReOperatieGeefModelObject Object = Obj as DhReOperatieGeefModelObject;
				
				mGuidExpressie = Object.mGuidExpressie;
				mModelObject = Object.mModelObject;

				base.ContextReplace(Obj);
				return;
			}

			throw new DhException("Illegale aanroep van DhReOperatieGeefModelObject.ContextReplace");
		}

		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);

			// Field order must match Read: version, Guid expression, variable name, then the base
			// data.
			Bestand.Write(mGuidExpressie);
			Bestand.Write(mModelObject);

			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeefModelObject");
		
			if (Versie >= 1)
			{
				mGuidExpressie = Bestand.ReadString();
				mModelObject = Bestand.ReadString();
			}

			base.Read(Bestand);
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
		   XmlNode ObjectNode = (XmlNode) DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(ObjectNode, 1);

			// The base writes its data inside this element first; the two attributes are then
			// added to the same element, where XmlRead finds them.
			base.XmlWrite(ObjectNode);

			DhXml.XmlWriteAttribute(ObjectNode, "GuidExpressie", mGuidExpressie);
			DhXml.XmlWriteAttribute(ObjectNode, "ModelObject", mModelObject);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement ObjectNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(ObjectNode, 1, mKlasseNaam) >= 1)
			{
				// The base data comes from the first child element, and the two strings come from
				// attributes of this element.
				base.XmlRead(ObjectNode.ChildNodes[0]);

				mGuidExpressie = DhXml.XmlReadString(ObjectNode, "GuidExpressie", mKlasseNaam);
				mModelObject = DhXml.XmlReadString(ObjectNode, "ModelObject", mKlasseNaam);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieGeefModelObject");
			Console.Write("GuidExpressie: ");
			Console.WriteLine(mGuidExpressie);
			Console.Write("ModelObject: ");
			Console.WriteLine(mModelObject);

			base.Dump();
		}

		public override string ToString()
		{
			// For example, GuidExpressie "GuidVar" and ModelObject "Deur" give "Deur := Geef
			// Modelobject met Id GuidVar".
			return string.Format("{1} := Geef Modelobject met Id {0}", (GuidExpressie), (ModelObject));
		}

		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			// Each return path below pops the stack trace exactly once, so the Push stays
			// balanced.
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mGuidExpressie);

			Guid ObjectId = Guid.Empty;

			DhReEval Eval = new DhReEval();
			Eval.Expressie = mGuidExpressie;
			Eval.Variabelen = RuntimeData.Variabelen;

			// The evaluator's own result is kept and extended with where the failure happened.
			if (!Eval.VoerUit())
			{
				RuntimeData.Resultaat = Eval.Resultaat;
				RuntimeData.Resultaat.Melding += " bij Guid expressie in Geef Modelobject operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				
				return false;
			}

			// Only a string result is parsed; any other type is rejected before the Guid
			// constructor is tried.
			if (!(Eval.Uitkomst is string))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGuidExpressie + " van verkeerd type bij Geef Modelobject operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;					
			}

			string GuidString = (string) Eval.Uitkomst;

			// The Guid constructor throws on text that is not in a Guid format; the catch turns
			// that into a failed result instead of letting the exception escape.
			try 
			{
				ObjectId = new Guid(GuidString);
			}
			catch
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGuidExpressie + " representeert geen Guid bij Geef Modelobject operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;	
			}
				
			DhReVariabele Var = RuntimeData.Variabelen[mModelObject];
			if (Var == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mModelObject + " variabele bestaat niet bij Geef Modelobject query";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			// The target must hold building objects; a variable of any other type is refused
			// before the model is consulted.
			if (Var.WaardeType != eItemWaardeType.DhBouwkundigObject)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mModelObject + " variabele van verkeerd type bij Geef Modelobject query";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			DhDbObject Obj = null;

			// Without an objects model, Obj stays null and that null is what the variable is
			// offered.
			if(RuntimeData.ObjectenModel != null)
				Obj = RuntimeData.ObjectenModel[ObjectId];

			// The variable decides whether the value fits; a refusal becomes a failed result
			// naming the variable.
			if (!Var.ControleerEnZetWaarde(Obj))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Variabele " + Var.Naam + " krijgt een niet-compatibele waarde";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}

		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			DhReEval Eval = new DhReEval();
			Eval.Expressie = mGuidExpressie;
			Eval.Variabelen = Variabelen;

			// Unlike VoerUit, checking does not stop at the first problem: each one is added to
			// Resultaten and the next check still runs.
			if (!Eval.Controleer())
			{
				DhResultaat NieuwResultaat = Eval.Resultaat;
				NieuwResultaat.Melding += " in GuidExpressie uit GeefModelObject operatie";
				NieuwResultaat.Object = this;
				Resultaten.Add(NieuwResultaat);
			}

			if(!Variabelen.Controleer(mModelObject))
			{
				DhResultaat NieuwResultaat = new DhResultaat();
				NieuwResultaat.Resultaat = false;
				NieuwResultaat.Melding = mModelObject + " variabele bestaat niet bij GeefModelObject operatie";
				NieuwResultaat.Object = this;
				Resultaten.Add(NieuwResultaat);
			}
		}

		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// Matches when the searched name occurs in the Guid expression or equals the target
			// variable by DhBasisVariabelen.Compare; at most one result is added for this
			// operation.
			if(ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				string Zoek = (string) ZoekenVervangenInfo.ZoekObject;

				DhReEval Eval = new DhReEval();
				Eval.Expressie = mGuidExpressie;
				bool Gevonden = Eval.ZoekVariabele(Zoek);

				if(Gevonden == false)
					Gevonden = DhBasisVariabelen.Compare(Zoek, mModelObject) == 0;

				if(Gevonden)
				{
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				string Zoek = (string) ZoekenVervangenInfo.ZoekObject;
				string Vervang = (string) ZoekenVervangenInfo.VervangObject;

				bool Vervangen = false;

				DhReEval Eval = new DhReEval();
				Eval.Expressie = mGuidExpressie;

				// The expression and the target name are replaced independently, and a single
				// result is reported if either changed.
				if(Eval.VervangVariabele(Zoek, Vervang))
				{
					mGuidExpressie = Eval.Expressie;
					Vervangen = true;
				}

				if(DhBasisVariabelen.Compare(Zoek, mModelObject) == 0)
				{
					mModelObject = Vervang;
					Vervangen = true;
				}

				if(Vervangen)
				{
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			}

			// The base operation is always searched as well, whatever the action.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}

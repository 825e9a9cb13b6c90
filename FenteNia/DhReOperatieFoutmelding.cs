/*
 * A recipe operation that evaluates its expression and then stops the recipe with a failing result
 * whose message is that evaluated value. The rest of the class carries the expression through the
 * shared operation protocol: copy and context copy, equality, binary and XML persistence, a check
 * pass that needs no run, and variable find and replace. Each of these handles mExpressie itself
 * and then hands the rest to DhReOperatie.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhAlfaGeometrie;

namespace FenteNia
	{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieFoutmelding : DhReOperatie
		{
		/// <summary>
		/// Used as the XML element name and as the class name in XML read errors.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReOperatieFoutmelding";
		/// <summary>
		/// Expression text that VoerUit evaluates to build the message; starts empty in every
		/// constructor except the copy constructor.
		/// </summary>
		private string mExpressie;

		public DhReOperatieFoutmelding()
			{
			mExpressie = "";
			}

		public DhReOperatieFoutmelding(Guid ObjectId)
			: base(ObjectId)
			{
			mExpressie = "";
			}

		public DhReOperatieFoutmelding(DhReOperatieFoutmelding Object)
			: base(Object)
			{
			mExpressie = String.Copy(Object.mExpressie);
			}

		/// <summary>
		/// Used only by ContextCopy: it takes the id and context of a base copy, and the object
		/// initializer there then sets the expression.
		/// </summary>
		private DhReOperatieFoutmelding(DhReOperatie Operatie)
			{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			mExpressie = "";
			}

		public DhReOperatieFoutmelding(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
			{
			// Drops the first 13 characters of the first line and joins what is left of all lines
			// into the expression. The caller's list is changed in place, and a first line shorter
			// than 13 characters makes Substring throw.
			VoorCommentaar[0] = VoorCommentaar[0].Substring(13);
			mExpressie = Lezer.MaakVolledigeString(VoorCommentaar);
			}

		public override string Naam
			{
			get { return "Foutmelding"; }
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
			}

		public override string HelpTekst
			{
			get { return "Geeft een foutmelding, waarna het recept gestopt wordt"; }
			}

		public string Expressie
			{
			get{return mExpressie;}
			set{mExpressie = value;}
			}

		/// <summary>
		/// For two objects of this type, both the base state and the expression must match; any
		/// other object is judged by the base class alone.
		/// </summary>
		public override Boolean Equals(IDhBasisObject Obj)
			{
			if (Obj is DhReOperatieFoutmelding)
				{
				if (!base.Equals(Obj))
					return false;
				return (Obj as DhReOperatieFoutmelding).Expressie == mExpressie;
				}
			return base.Equals(Obj);
			}

		public override IDhBasisObject Copy()
			{
			return new DhReOperatieFoutmelding(this);
			}

		/// <summary>
		/// Only the expression and the base context are compared, and being called with another
		/// type is treated as a programming error.
		/// </summary>
		public override Boolean ContextEquals(IDhBasisObject Obj)
			{
			if (Obj is DhReOperatieFoutmelding)
				{
				DhReOperatieFoutmelding ar = Obj as DhReOperatieFoutmelding;
				if (mExpressie != ar.mExpressie)
					return false;
				return base.ContextEquals(Obj);
				}
			else
				throw new DhException("Illegale aanroep van DhReOperatieFoutmelding.ContextEquals");
			}

		public override IDhBasisObject ContextCopy()
			{
			return new DhReOperatieFoutmelding(base.ContextCopy() as DhReOperatie) 
				{mExpressie = mExpressie};
			}

		public override void ContextReplace(IDhBasisObject Obj)
			{
			if (Obj is DhReOperatieFoutmelding)
				{
				DhReOperatieFoutmelding Op = Obj as DhReOperatieFoutmelding;
				mExpressie = Op.mExpressie;
				base.ContextReplace(Obj);
				}
			else
				throw new DhException("Illegale aanroep van DhReOperatieFoutmelding.ContextReplace");
			}
		
		/// <summary>
		/// The order is version, expression, then base data, and Read must consume them in exactly
		/// that order.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
			{
			int Versie = 1;
			Bestand.Write(Versie);
			Bestand.Write(mExpressie);
			base.Write(Bestand);
			}

		public override void Read(BinaryReader Bestand)
			{
			int Versie = Bestand.ReadInt32();
			// Only version 1 is accepted, so the check at the next step always passes once this
			// one does.
			if ((Versie < 1) || (Versie > 1))
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieFoutmelding");
			if (Versie >= 1)
				{
				mExpressie = Bestand.ReadString();
				}
			base.Read(Bestand);
			}

		public override void XmlWrite(XmlNode ParentNode)
			{
			// The base data is written as the first child of this element, which is why XmlRead
			// passes ChildNodes[0] to base.XmlRead.
			XmlElement El = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(El, 1);
			base.XmlWrite(El);
			DhXml.XmlWriteAttribute(El, "Expressie", mExpressie);
			}

		public override void XmlRead(XmlNode Node)
			{
			XmlElement El = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(El, 1, mKlasseNaam) >= 1)
				{
				base.XmlRead(El.ChildNodes[0]);
				mExpressie = DhXml.XmlReadString(El, "Expressie", mKlasseNaam);
				}
			}

		public override void Dump()
			{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieFoutmelding");
			Console.Write("Expressie");
			Console.WriteLine(mExpressie);
			base.Dump();
			}

		public override string ToString()
			{
			return "Foutmelding: "+mExpressie;
			}

		/// <summary>
		/// Always returns false, so the recipe stops. If evaluation fails, the evaluator's own
		/// error is passed on with " bij foutmelding" appended. Otherwise a new failing result
		/// carries Uitkomst.ToString() as its message, so an outcome of 42 gives the message "42".
		/// Push and Pop are paired on both paths.
		/// </summary>
		public override Boolean VoerUit(DhReRuntimeRecept RuntimeData)
			{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, Expressie);
			DhReEval Evaluator = new DhReEval();
			Evaluator.Expressie = mExpressie;
			Evaluator.Variabelen = RuntimeData.Variabelen;
			if (Evaluator.VoerUit() == false)
				{
				RuntimeData.Resultaat = Evaluator.Resultaat;
				RuntimeData.Resultaat.Melding += " bij foutmelding";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
				}
			RuntimeData.Resultaat = new DhResultaat();
			RuntimeData.Resultaat.Resultaat = false;
			RuntimeData.Resultaat.Melding = Evaluator.Uitkomst.ToString();
			RuntimeData.Resultaat.Object = this;
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
			}

		/// <summary>
		/// A result is added only when the expression does not pass the evaluator's check.
		/// </summary>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
			{
			DhReEval Evaluator = new DhReEval();
			Evaluator.Expressie = mExpressie;
			Evaluator.Variabelen = Variabelen;
			if (Evaluator.Controleer() == false)
				{
				DhResultaat Res = Evaluator.Resultaat;
				Res.Melding += " bij foutmelding";
				Res.Object = this;
				Resultaten.Add(Res);
				}
			}

		/// <summary>
		/// A search adds one result when the expression mentions the variable. A replace writes the
		/// rewritten expression back and reports it. The base class is called in every case.
		/// </summary>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
			{
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
				{
				String ZoekVariabele = (String)ZoekenVervangenInfo.ZoekObject;
				DhReEval Evaluator = new DhReEval();

				// Waar starts false, so the expression is always searched.
				Boolean Waar = false;
				if (!Waar)
					{
					Evaluator.Expressie = mExpressie;
					Waar = Evaluator.ZoekVariabele(ZoekVariabele);
					}

				if (Waar)
					{
					DhResultaat Res = new DhResultaat();
					Res.Object = this;
					Res.Melding = ToString();
					Resultaten.Add(Res);
					}
				}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
				{
				String ZoekVariabele = (String)ZoekenVervangenInfo.ZoekObject;
				String VervangVariabele = (String)ZoekenVervangenInfo.VervangObject;
				Boolean ObjectIsVeranderd = false;
				DhReEval Evaluator = new DhReEval();
				Evaluator.Expressie = mExpressie;
				if (Evaluator.VervangVariabele(ZoekVariabele, VervangVariabele))
					{
					mExpressie = Evaluator.Expressie;
					ObjectIsVeranderd = true;
					}

				if (ObjectIsVeranderd)
					{
					DhResultaat Res = new DhResultaat();
					Res.Object = this;
					Res.Melding = ToString();
					Resultaten.Add(Res);
					}
				}
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
			}

		}
	}

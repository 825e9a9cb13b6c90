/*
 * Computes a cross-section of a geometry variable inside a recipe, given a point the cut plane
 * passes through and a viewing direction, and stores the result in an output variable. The
 * operation holds six strings: four variable names (input, origin, direction, output) and two
 * expressions (whether to include the view behind the cut, and which scale levels to show). The
 * text form produced by ToString and Write(TextWriter) is the exact format the parsing constructor
 * reads back, keyword by keyword. VoerUit resolves the names and evaluates the expressions at run
 * time, then calls DhGeSnede.Doorsnede. The class also provides versioned binary and XML storage,
 * copying and comparison, and variable search-and-replace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhDocument;
using TorleVel;

namespace FenteNia
{
	/// <summary>
	/// Voor de geometrische doorsnede-operatie.
	/// </summary>

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhReOperatieDoorsnede : DhReOperatie
	{
		/// <summary>
		/// Used as the XML element name and passed to the XML read helpers with every attribute
		/// read.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReOperatieDoorsnede";

		/// <summary>
		/// Naam van de te snijden DhGeometrie.DhGeGeometrie variabele.
		/// </summary>
		
		private string mDhgIn;
		
		/// <summary>
		/// Naam van de DhGeometrie.DhGePunt variabele die het snijpunt aangeeft.
		/// </summary>
		
		private string mOorsprong;

		/// <summary>
		/// Naam van de DhGeometrie.DhGePunt variabele die de kijkrichting aangeeft.
		/// </summary>
		
		private string mKijkrichting;

		/// <summary>
		/// Expressie die aangeeft of de resulterende lijngeometrie ook de achterliggende geometrie moet bevatten.
		/// </summary>
		
		private string mMetAanzicht;

		/// <summary>
		/// Expressie die aangeeft welke schaalniveaus van de achterliggende geometrie in het aanzicht worden getoond.
		/// </summary>
		
		private string mSchaalniveaus;

		/// <summary>
		/// Naam van de resulterende variabele.
		/// </summary>
		
		private string mDhgUit;


		/// <summary>
		/// Empty strings are the neutral state: VoerUit treats an empty MetAanzicht as false and
		/// passes an empty Schaalniveaus on as an empty string.
		/// </summary>
		public DhReOperatieDoorsnede()
		{
			mDhgIn = "";
			mOorsprong = "";
			mKijkrichting = "";
			mMetAanzicht = "";
			mSchaalniveaus = "";
			mDhgUit = "";
		} // DhReOperatieDoorsnede


		/// <summary>
		/// Same empty field state as the default constructor, but with the object identity supplied
		/// by the caller through the base constructor.
		/// </summary>
		public DhReOperatieDoorsnede (Guid ObjectId) :
			base (ObjectId)
		{
			mDhgIn = "";
			mOorsprong = "";
			mKijkrichting = "";
			mMetAanzicht = "";
			mSchaalniveaus = "";
			mDhgUit = "";
		} // DhReOperatieDoorsnede


		/// <summary>
		/// Full copy, base part included, used by Copy; the strings are shared, which is harmless
		/// because strings are immutable.
		/// </summary>
		public DhReOperatieDoorsnede (DhReOperatieDoorsnede Object) :
			base ((DhReOperatie) Object)
		{
			mDhgIn = Object.mDhgIn;
			mOorsprong = Object.mOorsprong;
			mKijkrichting = Object.mKijkrichting;
			mMetAanzicht = Object.mMetAanzicht;
			mSchaalniveaus = Object.mSchaalniveaus;
			mDhgUit = Object.mDhgUit;
		} // DhReOperatieDoorsnede


		/// <summary>
		/// Only used by ContextCopy: it takes the identity and base context of the copied base
		/// part, and the object initializer there then fills the six fields.
		/// </summary>
		private DhReOperatieDoorsnede (DhReOperatie Operatie)
		{
			this.ObjectId = Operatie.ObjectId;
			base.ContextReplace (Operatie);
			mDhgIn = "";
			mOorsprong = "";
			mKijkrichting = "";
			mMetAanzicht = "";
			mSchaalniveaus = "";
			mDhgUit = "";
		} // DhReOperatieDoorsnede


		/// <summary>
		/// Parses the text form written by Write(TextWriter); VarNaam becomes the output variable,
		/// and VoorCommentaar must start with the five characters of "Snij " that ToString writes.
		/// On a malformed line an error is reported through the reader and the constructor returns
		/// early, so fields not yet reached stay empty.
		/// </summary>
		public DhReOperatieDoorsnede (DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
		{
			mDhgIn = "";
			mOorsprong = "";
			mKijkrichting = "";
			mMetAanzicht = "";
			mSchaalniveaus = "";
			mDhgUit = VarNaam;

			// Strip Snij weg
			VoorCommentaar[0] = VoorCommentaar[0].Substring(5);

			// Each split gives the text before the keyword as the field value and keeps the rest
			// for the next search. For example, "G door op P met als kijkrichting R; MetAanzicht:
			// true; Schaalniveaus: "11"" yields DhgIn "G", Oorsprong "P", Kijkrichting "R",
			// MetAanzicht "true" and Schaalniveaus "11" in quotes.
			int n = Lezer.ZoekKeyword (VoorCommentaar, " door op ");
			if (n < 0)
			{
				Lezer.MaakFoutmelding ("Illegale Doorsnede operatie");
				return;
			} // if

			List<string> cSplits = new List<string>();
			List<string> cVoor = new List<string>();
			Lezer.SplitsOpKeyword (VoorCommentaar, n, " door op ", cSplits, cVoor);
			mDhgIn = Lezer.MaakVolledigeString (cSplits);

			int m = Lezer.ZoekKeyword (cVoor, " met als kijkrichting ");
			if (m < 0)
			{
				Lezer.MaakFoutmelding ("Illegale Doorsnede operatie");
				return;
			} // if

			List<string> bSplits = new List<string>();
			List<string> bVoor = new List<string>();
			Lezer.SplitsOpKeyword (cVoor, m, " met als kijkrichting ", bSplits, bVoor);
			mOorsprong = Lezer.MaakVolledigeString (bSplits);
			
			// The MetAanzicht part is required, so a line with only the ToString part is rejected
			// here.
			int a = Lezer.ZoekKeyword (bVoor, "; MetAanzicht: ");
			if (a < 0)
			{
				Lezer.MaakFoutmelding ("Illegale Doorsnede operatie");
				return;
			} // if

			List<string> aSplits = new List<string>();
			List<string> aVoor = new List<string>();
			Lezer.SplitsOpKeyword (bVoor, a, "; MetAanzicht: ", aSplits, aVoor);
			mKijkrichting = Lezer.MaakVolledigeString (aSplits);
			
			// The Schaalniveaus part is optional: without it, everything after MetAanzicht is the
			// MetAanzicht expression.
			int k = Lezer.ZoekKeyword (aVoor, "; Schaalniveaus: ");
			if (k < 0)
			{
				mMetAanzicht = Lezer.MaakVolledigeString (aVoor);
				// Same default that Read and XmlRead use for versions without this field; the
				// quote characters are part of the stored expression text.
				mSchaalniveaus = "\"111111111111111\"";
				return;
			} // if

			List<string> kSplits = new List<string>();
			List<string> kVoor = new List<string>();
			Lezer.SplitsOpKeyword (aVoor, k, "; Schaalniveaus: ", kSplits, kVoor);
			mMetAanzicht = Lezer.MaakVolledigeString (kSplits);
			mSchaalniveaus = Lezer.MaakVolledigeString (kVoor);
		} // DhReOperatieDoorsnede


		/// <summary>
		/// The operation name is fixed; it also appears as the label pushed on the stack trace in
		/// VoerUit.
		/// </summary>
		public override string Naam
		{
			get
			{
				return "Doorsnede";
			}
			
			set
			{
				throw new DhException ("Operatie naam kun je niet veranderen");
			} // set
		} // Naam


		public override string HelpTekst
		{
			get
			{
				return "DhReOperatieDoorsnede maakt een doorsnede van een geometrie.\r\n\r\nOorsprong is van het type DhGePunt en geeft een punt aan waar het snedevlak doorheen loopt.\r\n\r\nKijkrichting is van het type DhGePunt. Moet orthogonaal staan en lengte 1 hebben, bijv. bij kijkrichting (0; 0; -1) kijk je naar beneden.\r\n\r\nMetAanzicht geeft aan of de resulterende geometrie uitsluitend het snedevlak bevat of ook de achterliggende geometrie.";
			} // get
		} // HelpTekst


		/// <summary>
		/// Naam van de te snijden DhGeometrie.DhGeGeometrie variabele.
		/// </summary>
		
		public string DhgIn
		{
			get
			{
				return mDhgIn;
			} // get
			set
			{
				mDhgIn = value;
			} // set
		} // DhgIn


		/// <summary>
		/// Naam van de DhGeometrie.DhGePunt variabele die het snijpunt aangeeft.
		/// </summary>
		
		public string Oorsprong
		{
			get
			{
				return mOorsprong;
			} // get
			set
			{
				mOorsprong = value;
			} // set
		} // Oorsprong


		/// <summary>
		/// Naam van de DhGeometrie.DhGePunt variabele die de kijkrichting aangeeft.
		/// </summary>
		
		public string Kijkrichting
		{
			get
			{
				return mKijkrichting;
			} // get
			set
			{
				mKijkrichting = value;
			} // set
		} // Kijkrichting


		/// <summary>
		/// Expressie die aangeeft of de resulterende lijngeometrie ook de achterliggende geometrie moet bevatten.
		/// </summary>
		
		public string MetAanzicht
		{
			get
			{
				return mMetAanzicht;
			} // get
			set
			{
				mMetAanzicht = value;
			} // set
		} // MetAanzicht


		/// <summary>
		/// Expressie die aangeeft welke schaalniveaus van de achterliggende geometrie in het aanzicht worden getoond.
		/// </summary>
		
		public string Schaalniveaus
		{
			get
			{
				return mSchaalniveaus;
			} // get
			set
			{
				mSchaalniveaus = value;
			} // set
		} // Schaalniveaus


		/// <summary>
		/// Naam van de resulterende variabele.
		/// </summary>
		
		public string DhgUit
		{
			get
			{
				return mDhgUit;
			} // get
			
			set
			{
				mDhgUit = value;

			} // set
		} // DhgUit


		/// <summary>
		/// Two operations of this type are equal only if the base parts are equal and all six
		/// strings match exactly, case included. Any other type is passed to the base comparison.
		/// </summary>
		public override bool Equals (IDhBasisObject obj)
		{
			if (obj is DhReOperatieDoorsnede)
			{			
				if (!base.Equals (obj))
					return false;

				DhReOperatieDoorsnede other = obj as DhReOperatieDoorsnede;

				if (other.mDhgIn != this.mDhgIn)
					return false;

				if (other.mOorsprong != this.mOorsprong)
					return false;

				if (other.mKijkrichting != this.mKijkrichting)
					return false;

				if (other.mMetAanzicht != this.mMetAanzicht)
					return false;

				if (other.mSchaalniveaus != this.mSchaalniveaus)
					return false;

				if (other.mDhgUit != this.mDhgUit)
					return false;

				return true;
			} // if

			return base.Equals (obj);
		} // Equals


		/// <summary>
		/// Returns a full copy, including the object identity, through the copy constructor.
		/// </summary>
		public override IDhBasisObject Copy ()
		{
			return new DhReOperatieDoorsnede (this);
		} // Copy


		/// <summary>
		/// Compares the six fields, then the base context. Unlike Equals, another type is an error
		/// here.
		/// </summary>
		public override bool ContextEquals (IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieDoorsnede)
			{
				DhReOperatieDoorsnede other = Obj as DhReOperatieDoorsnede;

				if (other.mDhgIn != this.mDhgIn)
					return false;

				if (other.mOorsprong != this.mOorsprong)
					return false;

				if (other.mKijkrichting != this.mKijkrichting)
					return false;

				if (other.mMetAanzicht != this.mMetAanzicht)
					return false;

				if (other.mSchaalniveaus != this.mSchaalniveaus)
					return false;

				if (other.mDhgUit != this.mDhgUit)
					return false;

				return base.ContextEquals (Obj);
			} // if
			
			throw new DhException ("Illegale aanroep van DhReOperatieDoorsnede.ContextEquals");
		} // ContextEquals


		/// <summary>
		/// The base part of the copy comes from base.ContextCopy, and the private constructor
		/// adopts its identity and context before the fields are set.
		/// </summary>
		public override IDhBasisObject ContextCopy ()
		{
			return new DhReOperatieDoorsnede (base.ContextCopy() as DhReOperatie)
			{
				mDhgIn = this.mDhgIn,
				mOorsprong = this.mOorsprong,
				mKijkrichting = this.mKijkrichting,
				mMetAanzicht = this.mMetAanzicht,
				mSchaalniveaus = this.mSchaalniveaus,
				mDhgUit = this.mDhgUit
			};
		} // ContextCopy


		/// <summary>
		/// Overwrites the six fields and then the base context from another operation of this type;
		/// any other type throws before anything is changed.
		/// </summary>
		public override void ContextReplace (IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieDoorsnede)
			{			
				DhReOperatieDoorsnede other = Obj as DhReOperatieDoorsnede;
				
				this.mDhgIn = other.mDhgIn;
				this.mOorsprong = other.mOorsprong;
				this.mKijkrichting = other.mKijkrichting;
				this.mMetAanzicht = other.mMetAanzicht;
				this.mSchaalniveaus = other.mSchaalniveaus;
				this.mDhgUit = other.mDhgUit;

				base.ContextReplace (Obj);
				return;
			} // if

			throw new DhException ("Illegale aanroep van DhReOperatieDoorsnede.ContextReplace");
		} // ContextReplace


		/// <summary>
		/// Binary layout: version number, the six strings in field order, then the base part. Read
		/// must consume exactly this order.
		/// </summary>
		public override void Write (BinaryWriter Bestand)
		{
			int versie = 2;
			Bestand.Write (versie);
		
			Bestand.Write (mDhgIn);
			Bestand.Write (mOorsprong);
			Bestand.Write (mKijkrichting);
			Bestand.Write (mMetAanzicht);
			Bestand.Write (mSchaalniveaus);
			Bestand.Write (mDhgUit);

			base.Write (Bestand);
		} // Write


		/// <summary>
		/// Versions 1 to 3 are accepted. Version 1 has no Schaalniveaus string and gets the
		/// default; versions 2 and 3 are read the same way.
		/// </summary>
		public override void Read (BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			
			if ((versie < 1) || (versie > 3))
				throw new DhException ("Illegaal versienummer bij lezen van DhReOperatieDoorsnede");

			if (versie >= 1)
			{			
				mDhgIn = Bestand.ReadString();
				mOorsprong = Bestand.ReadString();
				mKijkrichting = Bestand.ReadString();
				mMetAanzicht = Bestand.ReadString();
				if (versie >= 2)
				{
					mSchaalniveaus = Bestand.ReadString();
				} // if
				else
				{
					mSchaalniveaus = "\"111111111111111\"";
				} // else
				mDhgUit = Bestand.ReadString();
			} // if
		
			base.Read (Bestand);

		} // Read


		/// <summary>
		/// The base part is written as a child element before the attributes, and XmlRead finds it
		/// as the first child node, so it must stay the first child written.
		/// </summary>
		public override void XmlWrite (XmlNode ParentNode)
		{
			XmlElement element = DhXml.XmlCreateElement (ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion (element, 3);
			base.XmlWrite (element);
			DhXml.XmlWriteAttribute (element, "DhgIn", mDhgIn);
			DhXml.XmlWriteAttribute (element, "Oorsprong", mOorsprong);
			DhXml.XmlWriteAttribute (element, "Kijkrichting", mKijkrichting);
			DhXml.XmlWriteAttribute (element, "MetAanzicht", mMetAanzicht);
			DhXml.XmlWriteAttribute (element, "Schaalniveaus", mSchaalniveaus);
			DhXml.XmlWriteAttribute (element, "DhgUit", mDhgUit);
		} // XmlWrite


		/// <summary>
		/// XmlReadVersion is given 3 as the highest version this code knows about.
		/// </summary>
		public override void XmlRead (XmlNode Node)
		{
			XmlElement element = DhXml.XmlGetElement (Node);
			int versie = DhXml.XmlReadVersion (element, 3, mKlasseNaam);
			
			if (versie >= 1)
			{
				base.XmlRead (element.ChildNodes[0]);
				mDhgIn = DhXml.XmlReadString (element, "DhgIn", mKlasseNaam);
				mOorsprong = DhXml.XmlReadString (element, "Oorsprong", mKlasseNaam);
				// Files below version 3 stored the viewing direction under the attribute name
				// "Normaal".
				if (versie < 3)
				{
					mKijkrichting = DhXml.XmlReadString (element, "Normaal", mKlasseNaam);
				} // if
				else
				{
					mKijkrichting = DhXml.XmlReadString (element, "Kijkrichting", mKlasseNaam);
				} // else
				mMetAanzicht =  DhXml.XmlReadString (element, "MetAanzicht", mKlasseNaam);
				// Version 1 files have no Schaalniveaus attribute, so they get the same default as
				// the parsing constructor and Read.
				if (versie >= 2)
				{
					mSchaalniveaus = DhXml.XmlReadString (element, "Schaalniveaus", mKlasseNaam);
				} // if
				else
				{
					mSchaalniveaus = "\"111111111111111\"";
				} // else
				mDhgUit = DhXml.XmlReadString (element, "DhgUit", mKlasseNaam);
			} // if
		} // XmlRead


		/// <summary>
		/// Prints the fields to the console for debugging, followed by the base part.
		/// </summary>
		public override void Dump ()
		{
			Console.Write ("Object: ");
			Console.WriteLine ("DhReOperatieDoorsnede");
			Console.Write ("DhgIn: ");
			Console.WriteLine (mDhgIn);
			Console.Write ("Oorsprong: ");
			Console.WriteLine (mOorsprong);
			Console.Write ("Kijkrichting");
			Console.WriteLine (mKijkrichting);
			Console.Write ("MetAanzicht");
			Console.WriteLine (mMetAanzicht);
			Console.Write ("Schaalniveaus");
			Console.WriteLine (mSchaalniveaus);
			Console.Write ("DhgUit: ");
			Console.WriteLine (mDhgUit);

			base.Dump();
		} // Dump


		/// <summary>
		/// The line written here is ToString followed by the MetAanzicht and Schaalniveaus parts.
		/// The keywords must match those the parsing constructor searches for, or saved text can no
		/// longer be read back.
		/// </summary>
		public override void Write (TextWriter Schrijver, int Nivo)
		{
			WriteBegin (Schrijver);
			Schrijver.WriteTabs (Nivo);
			Schrijver.Write (ToString());
			Schrijver.Write ("; MetAanzicht: " + mMetAanzicht);
			Schrijver.Write ("; Schaalniveaus: " + mSchaalniveaus);
			WriteEnd (Schrijver);
		} // Write


		/// <summary>
		/// For example, output "U", input "G", origin "P" and direction "R" give "U := Snij G door
		/// op P met als kijkrichting R". This text is also the message shown for search results.
		/// </summary>
		public override String ToString ()
		{
			return mDhgUit + " := Snij " + mDhgIn + " door op " + mOorsprong + " met als kijkrichting " + mKijkrichting;
		} // ToString


		/// <summary>
		/// Voert doorsnede operatie uit.
		/// </summary>
		
		public override bool VoerUit (DhReRuntimeRecept RuntimeData)
		{
			// Every exit path below pops the stack trace with the current result, so the push and
			// the pops stay paired.
			DhStackTrace.Push (DhStackTrace.LogFilter.Recepten, Naam, mDhgIn);
			
			// Each input is checked in two steps: first that the variable exists, then that its
			// value has the expected type. This happens in the order input, origin, direction, and
			// the first failure stops the operation.
			if (RuntimeData.Variabelen[mDhgIn] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgIn + " variabele bestaat niet bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if
			DhGeGeometrie gegIn = RuntimeData.Variabelen.GeefWaarde (mDhgIn) as DhGeGeometrie;
			if (gegIn == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgIn + " variabele van verkeerd type bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if

			if (RuntimeData.Variabelen[mOorsprong] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mOorsprong + " variabele bestaat niet bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if
			DhGePunt gepOorsprong = RuntimeData.Variabelen.GeefWaarde (mOorsprong) as DhGePunt;
			if (gepOorsprong == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mOorsprong + " variabele van verkeerd type bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if

			if (RuntimeData.Variabelen[mKijkrichting] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mKijkrichting + " variabele bestaat niet bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if
			DhGePunt gepKijkrichting = RuntimeData.Variabelen.GeefWaarde (mKijkrichting) as DhGePunt;
			if (gepKijkrichting == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mKijkrichting + " variabele van verkeerd type bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if

			// Bepalen met aanzicht

			bool metAanzicht = false;
			// An empty expression means no view without evaluating anything. Otherwise the
			// expression must evaluate to a bool.
			if (mMetAanzicht != "")
			{
				DhReEval eval = new DhReEval();
				eval.Expressie = mMetAanzicht;
				eval.Variabelen = RuntimeData.Variabelen;

				if (!eval.VoerUit())
				{
					// The evaluator's own failure result is reused, with the operation context
					// added to its message.
					RuntimeData.Resultaat = eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij aanzetten snede in Doorsnede operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop (RuntimeData.Resultaat);
					return false;
				} // if

				if (!(eval.Uitkomst is bool))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mMetAanzicht + " expressie van verkeerd type bij Doorsnede operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop (RuntimeData.Resultaat);
					return false;
				} // if
				
				metAanzicht = (bool) eval.Uitkomst;
			} // if

			// Bepalen Schaalniveaus

			string schaalniveaus = "";
			// An empty expression passes an empty string on to the cut. Otherwise the expression
			// must evaluate to a string.
			if (mSchaalniveaus != "")
			{
				DhReEval eval = new DhReEval();
				eval.Expressie = mSchaalniveaus;
				eval.Variabelen = RuntimeData.Variabelen;

				if (!eval.VoerUit())
				{
					RuntimeData.Resultaat = eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij instellen schaalniveaus in Doorsnede operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop (RuntimeData.Resultaat);
					return false;
				} // if

				if (!(eval.Uitkomst is string))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mSchaalniveaus + " expressie van verkeerd type bij Doorsnede operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop (RuntimeData.Resultaat);
					return false;
				} // if
				
				schaalniveaus = (string) eval.Uitkomst;
			} // if

			// Snede berekenen

			DhGeGeometrie result = DhGeSnede.Doorsnede (gegIn, gepOorsprong, new DhGeRichting (gepKijkrichting), metAanzicht, schaalniveaus);
				
			// Geef resulterende waarde aan resulterende variabele

			DhReVariabele uit = RuntimeData.Variabelen[mDhgUit];
			// The output variable is looked up only after the cut has been computed, so a missing
			// output is reported after that work.
			if (uit == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgUit + " variabele bestaat niet bij Doorsnede operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if
			// Type-checks the result against the output variable and assigns it; a false return
			// leaves an incompatible-value error.
			if (!uit.ControleerEnZetWaarde (result))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Variabele " + uit.Naam + " krijgt een niet-compatibele waarde";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop (RuntimeData.Resultaat);
				return false;
			} // if

			// On success the result is not replaced here; whatever RuntimeData.Resultaat already
			// holds is popped.
			DhStackTrace.Pop (RuntimeData.Resultaat);
		return true;
		} // VoerUit


		/// <summary>
		/// A static check without running anything: every problem is added to Resultaten instead of
		/// stopping at the first one. The variable names are checked only for existence, not for
		/// type.
		/// </summary>
		public override void Controleer (DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			DhReEval eval = new DhReEval();
				
			if (!Variabelen.Controleer (mDhgIn))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = mDhgIn + " variabele bestaat niet bij Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

			if (!Variabelen.Controleer (mOorsprong))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = mOorsprong + " variabele bestaat niet bij Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

			if (!Variabelen.Controleer (mKijkrichting))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = mKijkrichting + " variabele bestaat niet bij Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

			// One evaluator is reused for both expressions, with its expression and variables
			// reset before each check.
			eval.Expressie = mMetAanzicht;
			eval.Variabelen = Variabelen;

			if (!eval.Controleer())
			{
				DhResultaat resultaat = eval.Resultaat;
				resultaat.Melding = resultaat.Melding + " in element uit Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

			eval.Expressie = mSchaalniveaus;
			eval.Variabelen = Variabelen;

			if (!eval.Controleer())
			{
				DhResultaat resultaat = eval.Resultaat;
				resultaat.Melding = resultaat.Melding + " in element uit Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

			if (!Variabelen.Controleer (mDhgUit))
			{
				DhResultaat resultaat = new DhResultaat();
				resultaat.Resultaat = false;
				resultaat.Melding = mDhgUit + " variabele bestaat niet bij Doorsnede operatie";
				resultaat.Object = this;
				Resultaten.Add (resultaat);
			} // if

		return;
		} // Controleer

			
		/// <summary>
		/// Zoek of vervang een variabele naam.
		/// </summary>
		
		public override void ZoekenVervangen (DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// For a search, the output name is compared directly as a name, while the other five
			// fields go through the evaluator as expressions. The checks stop at the first hit,
			// and the operation gives at most one result.
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				string varNaam = (string) ZoekenVervangenInfo.ZoekObject;

				DhReEval eval = new DhReEval();
				bool zoekResultaat = DhBasisVariabelen.Compare (varNaam, mDhgUit) == 0;

				if (!zoekResultaat)
				{
					eval.Expressie = mDhgIn;
					zoekResultaat = eval.ZoekVariabele (varNaam);
				} // if

				if (!zoekResultaat)
				{
					eval.Expressie = mOorsprong;
					zoekResultaat = eval.ZoekVariabele (varNaam);
				} // if

				if (!zoekResultaat)
				{
					eval.Expressie = mKijkrichting;
					zoekResultaat = eval.ZoekVariabele (varNaam);
				} // if

				if (!zoekResultaat)
				{
					eval.Expressie = mMetAanzicht;
					zoekResultaat = eval.ZoekVariabele (varNaam);
				} // if

				if (!zoekResultaat)
				{
					eval.Expressie = mSchaalniveaus;
					zoekResultaat = eval.ZoekVariabele (varNaam);
				} // if

				if (zoekResultaat)
				{
					DhResultaat resultaat = new DhResultaat();
					resultaat.Object = this;
					resultaat.Melding = this.ToString();
					Resultaten.Add (resultaat);
				} // if
			} // if

			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				// For a replace, every field is processed even after an earlier match, so all
				// occurrences are renamed in one pass.
				string oudeVarNaam = (string) ZoekenVervangenInfo.ZoekObject;
				string nieuweVarNaam = (string) ZoekenVervangenInfo.VervangObject;

				bool isGewijzigd = false;

				if (DhBasisVariabelen.Compare (oudeVarNaam, mDhgUit) == 0)
				{
					mDhgUit = nieuweVarNaam;
					isGewijzigd = true;
				} // if

				DhReEval eval = new DhReEval();

				eval.Expressie = mDhgIn;
				// The evaluator reports whether it renamed something, and only then is its
				// rewritten expression copied back into the field.
				if (eval.VervangVariabele (oudeVarNaam, nieuweVarNaam))
				{
					mDhgIn = eval.Expressie;
					isGewijzigd = true;
				} // if

				eval.Expressie = mOorsprong;
				if (eval.VervangVariabele (oudeVarNaam, nieuweVarNaam))
				{
					mOorsprong = eval.Expressie;
					isGewijzigd = true;
				} // if

				eval.Expressie = mKijkrichting;
				if (eval.VervangVariabele (oudeVarNaam, nieuweVarNaam))
				{
					mKijkrichting = eval.Expressie;
					isGewijzigd = true;
				} // if

				eval.Expressie = mMetAanzicht;
				if (eval.VervangVariabele (oudeVarNaam, nieuweVarNaam))
				{
					mMetAanzicht = eval.Expressie;
					isGewijzigd = true;
				} // if

				eval.Expressie = mSchaalniveaus;
				if (eval.VervangVariabele (oudeVarNaam, nieuweVarNaam))
				{
					mSchaalniveaus = eval.Expressie;
					isGewijzigd = true;
				} // if

				// At most one result per operation, showing the text after the renaming.
				if (isGewijzigd)
				{
					DhResultaat resultaat = new DhResultaat();
					resultaat.Object = this;
					resultaat.Melding = this.ToString();
					Resultaten.Add (resultaat);
				} // if
			} // if

			// Called for every action, including actions not handled above, so the base part is
			// searched or renamed as well.
			base.ZoekenVervangen (ZoekenVervangenInfo, Resultaten);

		} // ZoekenVervangen
	
	} // class DhReOperatieDoorsnede

} // namespace FenteNia

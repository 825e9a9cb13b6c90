/*
 * Implements a recipe operation that places a geometry, or one selected section of it, into
 * another geometry variable. When no target is named, it places it back into the source itself.
 * The parsing constructor builds the operation from a text line and Write(TextWriter) writes it
 * back. The binary and XML forms keep a field order and version number that must stay in step with
 * their read methods. At run time VoerUit reads the variables, evaluates the section, length,
 * width, depth and code expressions, then hands each model or section to
 * DhGePlaatsOfVervangGeometrie; Controleer and ZoekenVervangen check and rename the same fields.
 */
using System;
using System.IO;
using System.Xml;

namespace FenteNia
{
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using LorsaLin;
	using DhGeometrie;
	using DhGeometrieBewerkingen;
	using DhAlfaGeometrie;

	/// <summary> Plaats geometrie in een bestaande geometrie. </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieGeometriePlaatsen : DhReOperatie
	{
		/// <summary>
		/// Used as the XML element name and as the class label passed to the XML version and
		/// attribute readers, so changing it stops existing XML from being read.
		/// </summary>
		const string mKlasseNaam = "FenteNia.DhReOperatieGeometriePlaatsen";
		//
		//	Private member variabelen
		//
		private string mGeometrieVan;
		/// <summary>
		/// All eight fields hold raw text, either a variable name or expression source, and are
		/// only evaluated in VoerUit. An empty string means the part was not given, which every
		/// later step tests with != "".
		/// </summary>
		private string mSnedeExpressieVan;
		/// <summary>
		/// When this is empty, VoerUit uses the source geometry itself as the target, so the
		/// definition is replaced in place.
		/// </summary>
		private string mGeometrieNaar;
		private string mSnedeExpressieNaar;
		/// <summary>
		/// An empty length, width or depth makes VoerUit use 0.0 for that offset instead of
		/// failing.
		/// </summary>
		private string mLengteExpressie;
		private string mBreedteExpressie;
		private string mDiepteExpressie;
		/// <summary>
		/// Evaluated to a string in VoerUit. Codes of at most 7 characters set projection form type
		/// codes; longer codes become CadCode info on the definitions.
		/// </summary>
		private string mCodeExpressie;

		/// <summary> Constructor. </summary>
		public DhReOperatieGeometriePlaatsen()
		{
			// The constructors set every field to "" so that the != "" tests, Equals and both
			// Write methods never meet a null string.
			this.mGeometrieVan = "";
			this.mSnedeExpressieVan = "";
			this.mGeometrieNaar = "";
			this.mSnedeExpressieNaar = "";
			this.mLengteExpressie = "";
			this.mBreedteExpressie = "";
			this.mDiepteExpressie = "";
			this.mCodeExpressie = "";
		}

		/// <summary> Constructor. </summary>
		public DhReOperatieGeometriePlaatsen(Guid ObjectId) : base(ObjectId)
		{
			this.mGeometrieVan = "";
			this.mSnedeExpressieVan = "";
			this.mGeometrieNaar = "";
			this.mSnedeExpressieNaar = "";
			this.mLengteExpressie = "";
			this.mBreedteExpressie = "";
			this.mDiepteExpressie = "";
			this.mCodeExpressie = "";
		}

		/// <summary> Copy constructor </summary>
		public DhReOperatieGeometriePlaatsen(DhReOperatieGeometriePlaatsen Object) : base(Object)
		{
			// The base part is copied by base(Object); sharing the string references is enough
			// because strings are immutable.
			this.mGeometrieVan = Object.mGeometrieVan;
			this.mSnedeExpressieVan = Object.mSnedeExpressieVan;
			this.mGeometrieNaar = Object.mGeometrieNaar;
			this.mSnedeExpressieNaar = Object.mSnedeExpressieNaar;
			this.mLengteExpressie = Object.mLengteExpressie;
			this.mBreedteExpressie = Object.mBreedteExpressie;
			this.mDiepteExpressie = Object.mDiepteExpressie;
			this.mCodeExpressie = Object.mCodeExpressie;
		}

		/// <summary> Constructor, used by ContextCopy(). </summary>
		private DhReOperatieGeometriePlaatsen(DhReOperatie Operatie)
		{
			// Only ContextCopy calls this: it takes the ObjectId and base context from the copied
			// base object, and ContextCopy then overwrites the emptied fields.
			this.ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			this.mGeometrieVan = "";
			this.mSnedeExpressieVan = "";
			this.mGeometrieNaar = "";
			this.mSnedeExpressieNaar = "";
			this.mLengteExpressie = "";
			this.mBreedteExpressie = "";
			this.mDiepteExpressie = "";
			this.mCodeExpressie = "";
		}

		/// <summary>
		/// Parse een geometrie plaatsen regel uit de operatie lijst.
		/// </summary>
		/// <param name="Lezer"> De lezer. </param>
		/// <param name="VoorCommentaar"> De tekst-regel, een deel leeg door composiet operaties. </param>
		public DhReOperatieGeometriePlaatsen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
		{
			//
			//Init
			//
			this.mGeometrieVan = "";
			// Fields start empty so that a parse aborted by MaakFoutmelding leaves every field it
			// did not reach as "".
			this.mSnedeExpressieVan = "";
			this.mGeometrieNaar = "";
			this.mSnedeExpressieNaar = "";
			this.mLengteExpressie = "";
			this.mBreedteExpressie = "";
			this.mDiepteExpressie = "";
			this.mCodeExpressie = "";
			//
			//	Haal Geometrie plaatsen operatie weg
			//
			VoorCommentaar[0] = VoorCommentaar[0].Substring(23);
			// The first 23 characters just removed are the "Geometrie plaatsen van " prefix that
			// Write(TextWriter) emits. The first "; " then separates the source/target part from
			// the option list; a line without it is rejected with all fields still empty.
			int VoorIndex = Lezer.ZoekKeyword(VoorCommentaar, "; ");
			if (VoorIndex < 0) {
				Lezer.MaakFoutmelding("Illegale geometrie plaatsen operatie");
				return;
			}
			List<string> Achter = new List<string>();
			List<string> Voor = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, VoorIndex, "; ", Voor, Achter);
			//
			//	Hetgeen voor het commentaar-teken komt interpreteren.
			//
			int NaarIndex = Lezer.ZoekKeyword(Voor, " naar ");
			if (NaarIndex < 0) {
				Lezer.MaakFoutmelding("Illegale geometrie plaatsen operatie");
				return;
			}
			List<string> VanVoor = new List<string>();
			List<string> VanAchter = new List<string>();
			Lezer.SplitsOpKeyword(Voor, NaarIndex, " naar ", VanVoor, VanAchter);
			string Geometrie;
			string Snede;
			// LeesGeometrieEnSnede splits each side into a variable name and a section expression,
			// matching the optional " snede " part that Write(TextWriter) adds only when a section
			// expression is present.
			Lezer.LeesGeometrieEnSnede(VanVoor, out Geometrie, out Snede);
			this.mGeometrieVan = Geometrie;
			this.mSnedeExpressieVan = Snede;
			Lezer.LeesGeometrieEnSnede(VanAchter, out Geometrie, out Snede);
			this.mGeometrieNaar = Geometrie;
			this.mSnedeExpressieNaar = Snede;
			//
			//	Resterend deel opdelen
			//
			List<string> Lijst = new List<string>();
			// The text after the first "; " must split into exactly four parts, in the fixed order
			// Lengte, Breedte, Diepte, Code, as Write(TextWriter) always emits them. For example
			// "Lengte: 10; Breedte: 20; Diepte: h; Code: c" yields "10", "20", "h" and "c".
			Lezer.SplitsStringLijst(Achter, "; ", Lijst);
			if (Lijst.Count != 4) {
				Lezer.MaakFoutmelding("Illegale geometrie plaatsen operatie");
				return;
			}
			// Each Substring length equals its label length: 8 for "Lengte: ", 9 for "Breedte: ",
			// 8 for "Diepte: " and 6 for "Code: ". A wrong label stops parsing and leaves the
			// later fields empty.
			if (Lijst[0].StartsWith("Lengte: "))
				this.mLengteExpressie = Lijst[0].Substring(8);
			else {
				Lezer.MaakFoutmelding("Geen Lengte bij geometrie plaatsen operatie");
				return;
			}
			if (Lijst[1].StartsWith("Breedte: "))
				this.mBreedteExpressie = Lijst[1].Substring(9);
			else {
				Lezer.MaakFoutmelding("Geen Breedte bij geometrie plaatsen operatie");
				return;
			}
			if (Lijst[2].StartsWith("Diepte: "))
				this.mDiepteExpressie = Lijst[2].Substring(8);
			else {
				Lezer.MaakFoutmelding("Geen Diepte bij geometrie plaatsen operatie");
				return;
			}
			if (Lijst[3].StartsWith("Code: "))
				this.mCodeExpressie = Lijst[3].Substring(6);
			else {
				Lezer.MaakFoutmelding("Geen Code bij geometrie plaatsen operatie");
				return;
			}
		}

		/// <summary> Operatie naam. </summary>
		public override string Naam
		{
			get { return "Geometrie plaatsen"; }
			// The name is fixed per class; assigning it throws a DhException.
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		/// <summary> De helptekst. </summary>
		public override string HelpTekst
		{
			get { return "Plaatst geometrie in andere geometrie met inachtneming van de types van " + "de modeldefinities in de snede.\r\n" + "Voor lijnvormige-, schaalbare- en Oblero parametrische definities kan een lengte worden " + "opgegeven, voor vlakvormige- en Oblero parametrische definities kan ook nog een breedte worden " + "opgegeven, voor alle objecten die een variabele hoogte hebben kan de hoogte worden opgegeven. " + "Als geen doelgeometrie wordt opgegeven wordt definitie zelf vervangen.\r\n" + "Als een code wordt meegegeven dan wordt een DhGe2DVormVasteDefinitie met die code aangemaakt, " + "anders worden de elementen van de definitie geplaatst."; }
		}

		/// <summary> De geometrie die geplaatst moet worden. </summary>
		public string GeometrieVan
		{
			get { return this.mGeometrieVan; }
			set { this.mGeometrieVan = value; }
		}

		/// <summary> De de-te-plaatsen-snede (in de vorm van een string). </summary>
		public string SnedeExpressieVan
		{
			get { return this.mSnedeExpressieVan; }
			set { this.mSnedeExpressieVan = value; }
		}

		/// <summary> De geometrie waarin geplaatst wordt. </summary>
		public string GeometrieNaar
		{
			get { return this.mGeometrieNaar; }
			set { this.mGeometrieNaar = value; }
		}

		/// <summary> De doelsnede (in de vorm van een string). </summary>
		public string SnedeExpressieNaar
		{
			get { return this.mSnedeExpressieNaar; }
			set { this.mSnedeExpressieNaar = value; }
		}

		/// <summary> De te gebruiken lengte (eval). </summary>
		public string LengteExpressie
		{
			get { return this.mLengteExpressie; }
			set { this.mLengteExpressie = value; }
		}

		/// <summary> De te gebruiken breedte (eval). </summary>
		public string BreedteExpressie
		{
			get { return this.mBreedteExpressie; }
			set { this.mBreedteExpressie = value; }
		}

		/// <summary> De te gebruiken diepte (eval). </summary>
		public string DiepteExpressie
		{
			get { return this.mDiepteExpressie; }
			set { this.mDiepteExpressie = value; }
		}

		/// <summary> De eventuele code (eval). </summary>
		public string CodeExpressie
		{
			get { return this.mCodeExpressie; }
			set { this.mCodeExpressie = value; }
		}

		/// <summary>
		/// Vergelijken of een object gelijk is aan deze operatie.
		/// </summary>
		/// <param name="obj"> Het te vergelijken object. </param>
		/// <returns> .True. als het object gelijk is. </returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// All eight fields are compared by content; string Equals and != both compare values,
			// not references. An object of another type is judged by the base comparison alone.
			if (obj is DhReOperatieGeometriePlaatsen) {
				DhReOperatieGeometriePlaatsen Container = obj as DhReOperatieGeometriePlaatsen;
				//
				if (!Container.mGeometrieVan.Equals(this.mGeometrieVan))
					return false;
				if (!Container.mSnedeExpressieVan.Equals(this.mSnedeExpressieVan))
					return false;
				if (!Container.mGeometrieNaar.Equals(this.mGeometrieNaar))
					return false;
				if (!Container.mSnedeExpressieNaar.Equals(this.mSnedeExpressieNaar))
					return false;
				if (Container.mLengteExpressie != this.mLengteExpressie)
					return false;
				if (Container.mBreedteExpressie != this.mBreedteExpressie)
					return false;
				if (Container.mDiepteExpressie != this.mDiepteExpressie)
					return false;
				if (Container.mCodeExpressie != this.mCodeExpressie)
					return false;
			}
			return base.Equals(obj);
		}


		/// <summary> Zet een kopie van het object op de heap. </summary>
		/// <returns> Het nieuwe object. </returns>
		public override IDhBasisObject Copy()
		{
			// Goes through the copy constructor, so base(Object) copies the base part as well.
			DhReOperatieGeometriePlaatsen Nieuw = new DhReOperatieGeometriePlaatsen(this);
			return Nieuw;
		}


		/// <summary>
		/// Object context vergelijking.
		/// </summary>
		///<param name="Obj"> Het object waarmee wordt vergeleken. </param>
		///<return> .True. als beide objecten gelijk zijn. </return>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Unlike Equals, a different type throws here instead of returning false, so callers
			// may only compare operations of this class.
			if (Obj is DhReOperatieGeometriePlaatsen) {
				DhReOperatieGeometriePlaatsen Container = Obj as DhReOperatieGeometriePlaatsen;
				//
				if (!Container.mGeometrieVan.Equals(this.mGeometrieVan))
					return false;
				if (!Container.mSnedeExpressieVan.Equals(this.mSnedeExpressieVan))
					return false;
				if (!Container.mGeometrieNaar.Equals(this.mGeometrieNaar))
					return false;
				if (!Container.mSnedeExpressieNaar.Equals(this.mSnedeExpressieNaar))
					return false;
				if (Container.mLengteExpressie != this.mLengteExpressie)
					return false;
				if (Container.mBreedteExpressie != this.mBreedteExpressie)
					return false;
				if (Container.mDiepteExpressie != this.mDiepteExpressie)
					return false;
				if (Container.mCodeExpressie != this.mCodeExpressie)
					return false;
				return base.ContextEquals(Obj);
			} else {
				throw new DhException("Illegale aanroep van DhReOperatieGeometriePlaatsen.ContextEquals");
			}
		}


		/// <summary> Geeft een kopie van het(de) outputobject(en). </summary>
		/// <returns> Het nieuwe object. </returns>
		public override IDhBasisObject ContextCopy()
		{
			// base.ContextCopy supplies the base context, which the private constructor adopts;
			// the fields it leaves empty are then filled from this object.
			DhReOperatieGeometriePlaatsen Nieuw = new DhReOperatieGeometriePlaatsen(base.ContextCopy() as DhReOperatie);
			Nieuw.mGeometrieVan = this.mGeometrieVan;
			Nieuw.mSnedeExpressieVan = this.mSnedeExpressieVan;
			Nieuw.mGeometrieNaar = this.mGeometrieNaar;
			Nieuw.mSnedeExpressieNaar = this.mSnedeExpressieNaar;
			Nieuw.mLengteExpressie = this.mLengteExpressie;
			Nieuw.mBreedteExpressie = this.mBreedteExpressie;
			Nieuw.mDiepteExpressie = this.mDiepteExpressie;
			Nieuw.mCodeExpressie = this.mCodeExpressie;
			return Nieuw;
		}


		/// <summary>
		/// Object context onderhoud vervangen.
		/// </summary>
		///<param name="Obj"> Het object waarmee deze wordt vervangen. </param>
		///
		public override void ContextReplace(IDhBasisObject Obj)
		{
			// Copies this class's fields first and then lets the base replace its part; an object
			// of another type throws before anything is changed.
			if (Obj is DhReOperatieGeometriePlaatsen) {
				DhReOperatieGeometriePlaatsen Container = Obj as DhReOperatieGeometriePlaatsen;
				//
				this.mGeometrieVan = Container.mGeometrieVan;
				this.mSnedeExpressieVan = Container.mSnedeExpressieVan;
				this.mGeometrieNaar = Container.mGeometrieNaar;
				this.mSnedeExpressieNaar = Container.mSnedeExpressieNaar;
				this.mLengteExpressie = Container.mLengteExpressie;
				this.mBreedteExpressie = Container.mBreedteExpressie;
				this.mDiepteExpressie = Container.mDiepteExpressie;
				this.mCodeExpressie = Container.mCodeExpressie;
				base.ContextReplace(Obj);
			} else
				throw new DhException("Illegale aanroep van DhReOperatieGeometriePlaatsen.ContextReplace");
		}

		/// <summary> Binair wegschrijven van object. </summary>
		/// <param name="Bestand"> De BinaryWriter. </param>
		/// <remarks>
		/// 2023/09/27 versie 2, Diepte toegevoegd
		/// </remarks>
		public override void Write(BinaryWriter Bestand)
		{
			// Binary layout: version, the eight strings in exactly this order, then the base part.
			// Read consumes them in the same order, so a new field needs a higher version here and
			// a matching branch in Read.
			int Versie = 2;
			Bestand.Write(Versie);
			Bestand.Write(this.mGeometrieVan);
			Bestand.Write(this.mSnedeExpressieVan);
			Bestand.Write(this.mGeometrieNaar);
			Bestand.Write(this.mSnedeExpressieNaar);
			Bestand.Write(this.mLengteExpressie);
			Bestand.Write(this.mBreedteExpressie);
			Bestand.Write(this.mDiepteExpressie);
			Bestand.Write(this.mCodeExpressie);
			base.Write(Bestand);
		}

		/// <summary> Binair lezen van object. </summary>
		/// <param name="Bestand"> De BinaryReader. </param>
		/// <remarks>
		/// Er wordt rekening gehouden met oudere versies.
		///
		/// 2023/09/27 versie 2, Diepte toegevoegd
		/// </remarks>
		public override void Read(BinaryReader Bestand)
		{
			// Only versions 1 and 2 are accepted, so the Versie >= 1 test below always holds for
			// data that gets past this check.
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 2)
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeometriePlaatsen");
			if (Versie >= 1) {
				this.mGeometrieVan = Bestand.ReadString();
				this.mSnedeExpressieVan = Bestand.ReadString();
				this.mGeometrieNaar = Bestand.ReadString();
				this.mSnedeExpressieNaar = Bestand.ReadString();
				this.mLengteExpressie = Bestand.ReadString();
				this.mBreedteExpressie = Bestand.ReadString();
				// Version 1 data has no depth string between width and code. Reading it
				// unconditionally would take the code as depth and shift the base part, so depth
				// becomes "" instead, which VoerUit treats as 0.0.
				if (Versie >= 2)
					this.mDiepteExpressie = Bestand.ReadString();
				else
					this.mDiepteExpressie = "";
				this.mCodeExpressie = Bestand.ReadString();
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Object opslag in xml.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			//
			int Versie = 2;
			//
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, DhReOperatieGeometriePlaatsen.mKlasseNaam);
			// The base part is written into this element before the attributes, and XmlRead reads
			// it back from the element's first child node.
			DhXml.XmlWriteVersion(Element, Versie);
			base.XmlWrite(Element);
			DhXml.XmlWriteAttribute(Element, "GeometrieVan", this.mGeometrieVan);
			DhXml.XmlWriteAttribute(Element, "SnedeExpressieVan", this.mSnedeExpressieVan);
			DhXml.XmlWriteAttribute(Element, "GeometrieNaar", this.mGeometrieNaar);
			DhXml.XmlWriteAttribute(Element, "SnedeExpressieNaar", this.mSnedeExpressieNaar);
			DhXml.XmlWriteAttribute(Element, "LengteExpressie", this.mLengteExpressie);
			DhXml.XmlWriteAttribute(Element, "BreedteExpressie", this.mBreedteExpressie);
			DhXml.XmlWriteAttribute(Element, "DiepteExpressie", this.mDiepteExpressie);
			DhXml.XmlWriteAttribute(Element, "CodeExpressie", this.mCodeExpressie);
		}

		/// <summary>
		/// Object lezen uit xml.
		/// </summary>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			// 2 matches the version that XmlWrite records, so both methods must be raised together
			// when a field is added.
			int Versie = DhXml.XmlReadVersion(Element, 2, DhReOperatieGeometriePlaatsen.mKlasseNaam);
			if (Versie >= 1) {
				base.XmlRead(Element.ChildNodes[0]);
				this.mGeometrieVan = DhXml.XmlReadString(Element, "GeometrieVan", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mSnedeExpressieVan = DhXml.XmlReadString(Element, "SnedeExpressieVan", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mGeometrieNaar = DhXml.XmlReadString(Element, "GeometrieNaar", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mSnedeExpressieNaar = DhXml.XmlReadString(Element, "SnedeExpressieNaar", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mLengteExpressie = DhXml.XmlReadString(Element, "LengteExpressie", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mBreedteExpressie = DhXml.XmlReadString(Element, "BreedteExpressie", DhReOperatieGeometriePlaatsen.mKlasseNaam);
				this.mCodeExpressie = DhXml.XmlReadString(Element, "CodeExpressie", DhReOperatieGeometriePlaatsen.mKlasseNaam);
			}
			// The DiepteExpressie attribute exists only from version 2; older XML gets an empty
			// depth.
			if (Versie >= 2)
				this.mDiepteExpressie = DhXml.XmlReadString(Element, "DiepteExpressie", DhReOperatieGeometriePlaatsen.mKlasseNaam);
			else
				this.mDiepteExpressie = "";
		}

		/// <summary> Alle members van de klasse netjes weergeven op de stdout. </summary>
		public override void Dump()
		{
			// Prints each field with a label on the console, then lets the base print its members.
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieGeometriePlaatsen");
			Console.Write("Geometrie van: ");
			Console.WriteLine(this.mGeometrieVan);
			Console.Write("Snede Expressie van: ");
			Console.WriteLine(this.mSnedeExpressieVan);
			Console.Write("Geometrie naar: ");
			Console.WriteLine(this.mGeometrieNaar);
			Console.Write("Snede Expressie naar: ");
			Console.WriteLine(this.mSnedeExpressieNaar);
			Console.Write("Lengte Expressie: ");
			Console.WriteLine(this.mLengteExpressie);
			Console.Write("Breedte Expressie: ");
			Console.WriteLine(this.mBreedteExpressie);
			Console.Write("Diepte Expressie: ");
			Console.WriteLine(this.mDiepteExpressie);
			Console.Write("Code Expressie: ");
			Console.WriteLine(this.mCodeExpressie);
			base.Dump();
		}

		/// <summary>
		/// Schrijf de operatie als standaard tekst.
		/// </summary>
		///<param name="Schrijver"> De stream schrijver. </param>
		///
		///<param name="Nivo"> Het schrijfnivo. </param>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			// Starts with the same 23-character prefix the parsing constructor strips. The four ";
			// Label: " parts are written even when empty, because the parser demands exactly four
			// of them; section parts appear only when set.
			WriteBegin(Schrijver);
			Schrijver.WriteTabs(Nivo, false);
			Schrijver.Write("Geometrie plaatsen van ");
			Schrijver.Write(this.mGeometrieVan);
			if (this.mSnedeExpressieVan != "")
				Schrijver.Write(" snede " + this.mSnedeExpressieVan);
			Schrijver.Write(" naar " + this.mGeometrieNaar);
			if (this.mSnedeExpressieNaar != "")
				Schrijver.Write(" snede " + this.mSnedeExpressieNaar);
			Schrijver.Write("; Lengte: " + this.mLengteExpressie);
			Schrijver.Write("; Breedte: " + this.mBreedteExpressie);
			Schrijver.Write("; Diepte: " + this.mDiepteExpressie);
			Schrijver.Write("; Code: " + this.mCodeExpressie);
			WriteEnd(Schrijver);
		}

		/// <summary> Tekstvoorstelling. </summary>
		/// <returns> Tekst. </returns>
		public override string ToString()
		{
			// This short text is used as the message of the results that ZoekenVervangen reports;
			// the target is left out when none is named.
			string s = "Geometrie plaatsen van " + this.mGeometrieVan;
			if (this.mGeometrieNaar != "")
				s = s + " naar " + this.mGeometrieNaar;
			return s;
		}

		/// <summary> De geometrie plaatsen. Voer de operatie uit. </summary>
		/// <param name="RuntimeData"> De runtimedata die de operaties moeten gebruiken/uitvoeren. </param>
		/// <returns> Resultaat, bij succes.True. . Bij falen .False. . </returns>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			// Failure paths below set RuntimeData.Resultaat with a message and this operation as
			// object, pop the trace entry pushed here, and return false.
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, GeometrieVan);
			// The source variable must exist and hold a geometry value before any expression is
			// evaluated.
			if (RuntimeData.Variabelen[mGeometrieVan] == null) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele bestaat niet bij Geometrie plaatsen operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			object InGeometrie = RuntimeData.Variabelen.GeefWaarde(mGeometrieVan);
			if (!DhReVariabele.IsGeometrieWaarde(InGeometrie)) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaatsen operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// One evaluator is reused for every expression. Each use sets Expressie and Variabelen
			// first, so Uitkomst is only valid until the next expression is evaluated.
			DhReEval Eval = new DhReEval();
			// SnedeExpressie evalueren
			if (mSnedeExpressieVan != "") {
				Eval.Expressie = mSnedeExpressieVan;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij snede expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// A section expression needs a collection as source. If ObjectToInt reports an
				// integer, the result is used as an index, as in Verzameling[2]. Otherwise a
				// string result is used as a section name, and any other result fails.
				if (!DhReVerzameling.IsVerzameling(InGeometrie)) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				DhReVerzameling Verzameling = new DhReVerzameling(InGeometrie);
				object Geometrie = null;
				bool OpIndexBasis;
				int Index = DhWaarde.ObjectToInt(Eval.Uitkomst, out OpIndexBasis);
				if (OpIndexBasis) {
					Geometrie = Verzameling[Index];
				} else if (Eval.Uitkomst is string) {
					string Snede = Eval.Uitkomst as string;
					Geometrie = Verzameling[Snede];
				} else {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Snede krijgt een niet-compatibele waarde";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// A missing source section is an error. On the target side a missing section is
				// not an error and marks a new section instead.
				if (Geometrie == null) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mSnedeExpressieVan + " snede bestaat niet bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// From here on the selected member replaces the source geometry.
				InGeometrie = Geometrie;
			}
			//
			// LengteExpressie evalueren
			//
			double Lengte = 0.0;
			// Length, width and depth must each give a value that ObjectToDouble accepts;
			// GetalBasis false means the result had the wrong type.
			if (mLengteExpressie != "") {
				Eval.Expressie = mLengteExpressie;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij lengte expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool GetalBasis;
				Lengte = DhWaarde.ObjectToDouble(Eval.Uitkomst, out GetalBasis);
				if (!GetalBasis) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mLengteExpressie + " van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			//
			// BreedteExpressie evalueren
			//
			double Breedte = 0.0;
			if (mBreedteExpressie != "") {
				Eval.Expressie = mBreedteExpressie;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij breedte expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool GetalBasis;
				Breedte = DhWaarde.ObjectToDouble(Eval.Uitkomst, out GetalBasis);
				if (!GetalBasis) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mBreedteExpressie + " van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			//
			// DiepteExpressie evalueren
			//
			double Diepte = 0.0;
			if (mDiepteExpressie != "") {
				Eval.Expressie = mDiepteExpressie;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij Diepte expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool GetalBasis;
				Diepte = DhWaarde.ObjectToDouble(Eval.Uitkomst, out GetalBasis);
				if (!GetalBasis) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mDiepteExpressie + " van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			//
			// CodeExpressie evalueren
			//
			string Code = "";
			if (mCodeExpressie != "") {
				Eval.Expressie = mCodeExpressie;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij code expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// The code result must already be a string; numbers are rejected rather than
				// converted.
				if (!(Eval.Uitkomst is string)) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mCodeExpressie + "  van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				Code = (string)Eval.Uitkomst;
			}
			//
			// OutGeometrie passend maken
			//
			object OutGeometrie = InGeometrie;
			// By default the target is InGeometrie, which after a source section selection is the
			// selected member rather than the whole variable.
			if (mGeometrieNaar != "") {
				if (RuntimeData.Variabelen[mGeometrieNaar] == null) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele bestaat niet bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				OutGeometrie = RuntimeData.Variabelen.GeefWaarde(mGeometrieNaar);
				if (!DhReVariabele.IsGeometrieWaarde(OutGeometrie)) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			// A single element cannot receive placed geometry; this is checked before any target
			// section is looked up.
			if (OutGeometrie is DhGeElement) {
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaatsen operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			//
			// SnedeExpressieNaar evalueren
			//
			bool Nieuw = false;
			// Nieuw is set when the target section expression finds no member; OutGeometrie then
			// stays the whole target container. Only the element-container branch below reads
			// Nieuw.
			if (mSnedeExpressieNaar != "") {
				Eval.Expressie = mSnedeExpressieNaar;
				Eval.Variabelen = RuntimeData.Variabelen;
				if (!Eval.VoerUit()) {
					RuntimeData.Resultaat = Eval.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij snede expressie in Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (!DhReVerzameling.IsVerzameling(OutGeometrie)) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				DhReVerzameling Verzameling = new DhReVerzameling(OutGeometrie);
				object Geometrie = null;
				bool Basis;
				int Index = DhWaarde.ObjectToInt(Eval.Uitkomst, out Basis);
				if (Basis) {
					Geometrie = Verzameling[Index];
				} else if (Eval.Uitkomst is string) {
					string Snede = Eval.Uitkomst as string;
					Geometrie = Verzameling[Snede];
				} else {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Snede krijgt een niet-compatibele waarde";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (Geometrie == null)
					Nieuw = true;
				else
					OutGeometrie = Geometrie;
			}
			//
			// Nu de geometrie plaatsen
			//
			if (InGeometrie is DhGeElement) {
				// A lone element is rejected as source; only element containers and whole
				// geometries can be placed.
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mGeometrieVan + " variabele van verkeerd type bij Geometrie plaatsen operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// An element container, either a model or one section, goes into the matching
			// container of the target. X, Y and Z start as length, width and depth and are only
			// changed for a section source.
			if (InGeometrie is DhGeElementen) {
				DhGeElementen InContainer = InGeometrie as DhGeElementen;
				DhGeGeometrie In = InContainer.NaarContainer();
				DhGeElementen OutContainer = null;
				double X = Lengte;
				double Y = Breedte;
				double Z = Diepte;
				if (OutGeometrie is DhGeElementen) {
					OutContainer = OutGeometrie as DhGeElementen;
				} else {
					// OutGeometrie is een Container, meerdere mogelijkheden
					DhGeGeometrie GeOutGeometrie = OutGeometrie as DhGeGeometrie;
					// A 3D model source is matched by identity. If it is its own geometry's
					// Model3D, the target's Model3D receives it; otherwise the target's Model2D5
					// does.
					if (InContainer is DhGe3DModel) {
						// InContainer could be complete Model3d or Model2d5
						if (In.Model3D == InContainer)
							OutContainer = GeOutGeometrie.Model3D;
						else
							OutContainer = GeOutGeometrie.Model2D5;
					} else {
						// InContainer is een DhGe2DModel
						DhGe2DModel InSnedeContainer = InContainer as DhGe2DModel;
						DhGePunt Loc = new DhGePunt(Lengte, Breedte, Diepte);
						// For a section source, the offsets are re-expressed in the section plane
						// as InProduct of the point (Lengte, Breedte, Diepte) with the plane's
						// XAs, YAs and Normaal.
						X = InSnedeContainer.SnedeVlak.XAs.InProduct(Loc);
						Y = InSnedeContainer.SnedeVlak.YAs.InProduct(Loc);
						Z = InSnedeContainer.SnedeVlak.Normaal.InProduct(Loc);
						if (!Nieuw) {
							// The target section is the one with the same SnedeType as the source
							// plane; when Nieuw is set no lookup is done, so a new section is
							// always made.
							SnedeType Snede = DhGe2DModel.BasisVlakNaarSnede(InSnedeContainer.SnedeVlak);
							OutContainer = GeOutGeometrie.Snedes[Snede];
						}
						// If there is no matching section, an element-less copy of the source
						// section is made using X and Y. Its CadCode is cleared and it is added to
						// the target. A null copy means the offsets and source cannot be combined.
						if (OutContainer == null) {
							OutContainer = InContainer.CopyElementloos(X, Y) as DhGe2DModel;
							if (OutContainer == null) {
								RuntimeData.Resultaat = new DhResultaat();
								RuntimeData.Resultaat.Resultaat = false;
								RuntimeData.Resultaat.Melding = "Illegale combinatie van lengte, breedte, diepte en brongeometrie";
								RuntimeData.Resultaat.Object = this;
								DhStackTrace.Pop(RuntimeData.Resultaat);
								return false;
							}
							OutContainer.ZetInfo("CadCode", "");
							GeOutGeometrie.Snedes.Add(OutContainer as DhGe2DModel);
						}
					}
				}
				// The source geometry's definitions are merged into the target container's
				// geometry before the elements are placed.
				OutContainer.NaarContainer().MergeDefinities(In);
				DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(InContainer, X, Y, Z, Code, OutContainer, "");
			} else if (InGeometrie is DhGeGeometrie) {
				// A whole geometry source needs a whole geometry target; a model or section
				// selected on the target side is rejected here.
				DhGeGeometrie InGeom = InGeometrie as DhGeGeometrie;
				DhGeGeometrie OutGeom = OutGeometrie as DhGeGeometrie;
				if (OutGeom == null) {
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mGeometrieNaar + " variabele van verkeerd type bij Geometrie plaatsen operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				// CodeGeom is an element-less copy of the source's models and sections that only
				// carries the CadCode label for each of them. Its Snedes index i matches
				// InGeom.Snedes index i, which the placement loop relies on.
				DhGeGeometrie CodeGeom = new DhGeGeometrie();
				CodeGeom.Model2D5 = InGeom.Model2D5.CopyElementloos() as DhGe3DModel;
				CodeGeom.Model3D = InGeom.Model3D.CopyElementloos() as DhGe3DModel;
				for (int i = 0; i < InGeom.Snedes.Count; i++) {
					CodeGeom.Snedes.Add(InGeom.Snedes[i].CopyElementloos() as DhGe2DModel);
				}
				// Kale ProjectieVormType van de Code overnemen, wordt dubbel opgegeven
				if (Code != "") {
					// A code of up to 7 characters sets projection form type codes. A longer code
					// is put as CadCode on every model and section, but only if at most one of the
					// source's models and sections holds objects.
					if (Code.Length <= 7) {
						CodeGeom.ZetProjectieVormTypeCodes(Code);
					} else {
						// Er is Info die op alle definities wordt geplakt
						// Dan mag er dus hooguit 1 object met dat CadCode zijn
						// CodeGeom holds no elements, so the source itself is counted.
						int Nr = 0;
						// CodeGeom holds no elements, so the source models are counted. For
						// example, a Model2D5 with 3 objects, an empty Model3D and one non-empty
						// section give Nr 2, and the operation fails.
						if (InGeom.Model2D5.Count > 0)
							Nr++;
						// alle definities krijgen code in Model2D5
						CodeGeom.Model2D5.ZetInfo("CadCode", Code);
						if (InGeom.Model3D.Count > 0)
							Nr++;
						// alle definities krijgen code in Model3D
						CodeGeom.Model3D.ZetInfo("CadCode", Code);
						for (int i = 0; i < CodeGeom.Snedes.Count; i++) {
							// alle definities krijgen code in elke snede
							CodeGeom.Snedes[i].ZetInfo("CadCode", Code);
							// Only a section that holds objects counts, as for the models.
							if (InGeom.Snedes[i].Count > 0)
								Nr++;
						}
						if (Nr > 1) {
							RuntimeData.Resultaat = new DhResultaat("Jan kan niet tellen, hij had ons hooguit 1 modelletje beloofd, maar het zijn er " + Nr.ToString(), this);
							DhStackTrace.Pop(RuntimeData.Resultaat);
							return false;
						}
					}
				}
				//
				// Nu pas het plaatsen
				//
				double X = Lengte;
				double Y = Breedte;
				double Z = Diepte;
				// Definitions are merged first; then Model2D5 and Model3D are placed with the
				// unprojected length, width and depth offsets.
				OutGeom.MergeDefinities(InGeom);
				string Label = CodeGeom.Model2D5.GeefInfo("CadCode");
				DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(InGeom.Model2D5, X, Y, Z, Label, OutGeom.Model2D5, "");
				Label = CodeGeom.Model3D.GeefInfo("CadCode");
				DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(InGeom.Model3D, X, Y, Z, Label, OutGeom.Model3D, "");
				//
				//	Snedes nu.
				//
				for (int i = 0; i < InGeom.Snedes.Count; i++) {
					// Sections are paired by the SnedeType of their plane. A missing target
					// section is created: as a shape-fixed definition when the source section is a
					// model definition, otherwise as a plain section with an empty CadCode.
					DhGe2DModel InSnede = InGeom.Snedes[i];
					SnedeType Snede = DhGe2DModel.BasisVlakNaarSnede(InSnede.SnedeVlak);
					DhGe2DModel OutSnede = OutGeom.Snedes[Snede];
					if (OutSnede == null) {
						if (InSnede is IDhGeModelDefinitie) {
							IDhGeModelDefinitie Definitie = InSnede as IDhGeModelDefinitie;
							OutSnede = new DhGe2DVormvasteDefinitie(InSnede.Info, InSnede.SnedeVlak, Definitie.Code, Definitie.PlaatsLaag, Definitie.PlaatsAfbeeldInfo);
						} else {
							OutSnede = new DhGe2DModel(InSnede.Info, InSnede.SnedeVlak);
							OutSnede.ZetInfo("CadCode", "");
						}
						OutGeom.Snedes.Add(OutSnede);
					}
					// As in the single-section branch, the offsets are projected onto each
					// section's own plane. X, Y and Z are overwritten per section, which is safe
					// because the models were placed before this loop.
					DhGePunt Loc = new DhGePunt(Lengte, Breedte, Diepte);
					X = InSnede.SnedeVlak.XAs.InProduct(Loc);
					Y = InSnede.SnedeVlak.YAs.InProduct(Loc);
					Z = InSnede.SnedeVlak.Normaal.InProduct(Loc);
					Label = CodeGeom.Snedes[i].GeefInfo("CadCode");
					DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(InSnede, X, Y, Z, Label, OutSnede, "");
				}
			} else if (InGeometrie is DhAlfaGeometrieContainer) {
				// Alfa geometry throws instead of returning false, so no Resultaat is set for this
				// case.
				throw new DhException("Operatie niet beschikbaar voor Alfa geometrie");
			}
			//
			DhStackTrace.Pop(RuntimeData.Resultaat);
			// On success RuntimeData.Resultaat is not replaced; the value popped is whatever the
			// runtime data already held.
			return true;
		}

		/// <summary>
		/// Controleer operatie.
		/// </summary>
		///<param name="Resultaten"> Toegevoegd met controle resultaten. </param>
		///
		///<param name="Variabelen"> De variabelen. </param>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			//
			//	Zit de geometrie waaruit we plaatsen wel in de variabelenlijst ??
			//
			if (!Variabelen.Controleer(mGeometrieVan)) {
				// Problems are collected in Resultaten without stopping, so one call reports every
				// faulty part of the operation.
				DhResultaat Resultaat = new DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Variabele " + mGeometrieVan + " van Geometrie plaatsen operatie bestaat niet";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
			}
			//
			//	SnedeExpressies controleren
			//
			DhReEval Eval = new DhReEval();
			// Expressions are only syntax-checked here with Eval.Controleer, not evaluated. Empty
			// expressions are skipped, just as VoerUit skips them.
			if (mSnedeExpressieVan != "") {
				Eval.Expressie = mSnedeExpressieVan;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in snede-expressie-van van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			// The target variable is checked only when one is named; an empty target means placing
			// back into the source.
			if (mGeometrieNaar != "") {
				if (!Variabelen.Controleer(mGeometrieNaar)) {
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Resultaat = false;
					Resultaat.Melding = "Variabele " + mGeometrieNaar + " van Geometrie plaatsen operatie bestaat niet";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (mSnedeExpressieNaar != "") {
				Eval.Expressie = mSnedeExpressieNaar;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in snede-naar-expressie van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (mLengteExpressie != "") {
				Eval.Expressie = mLengteExpressie;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in lengte van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (mBreedteExpressie != "") {
				Eval.Expressie = mBreedteExpressie;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in breedte van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (mDiepteExpressie != "") {
				Eval.Expressie = mDiepteExpressie;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in diepte van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (mCodeExpressie != "") {
				Eval.Expressie = mCodeExpressie;
				Eval.Variabelen = Variabelen;
				if (!Eval.Controleer()) {
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding = Resultaat.Melding + " in code van Geometrie plaatsen operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
		}

		/// <summary> Zoek/vervang operatie. </summary>
		/// <remarks>
		/// Als het object is gewijzigd, dan moet het object een kloon zijn van het originele object.
		/// </remarks>
		/// <param name="ZoekenVervangenInfo"> Zoek/vervang informatie. </param>
		/// <param name="Resultaten"> Output van acties, objecten die gewijzigd zijn. </param>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// The search stops at the first hit, in this order: the two variable names compared
			// with DhBasisVariabelen.Compare, then the six expressions through Eval.ZoekVariabele.
			// At most one result is added for this operation.
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele) {
				string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
				//
				//	Lokaal
				//
				DhReEval Eval = new DhReEval();
				bool Gevonden = (DhBasisVariabelen.Compare(ZoekVariabele, this.mGeometrieVan) == 0);
				if (!Gevonden)
					Gevonden = (DhBasisVariabelen.Compare(ZoekVariabele, this.mGeometrieNaar) == 0);
				if (!Gevonden) {
					//
					//	Expressies testen
					//
					Eval.Expressie = this.mSnedeExpressieVan;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (!Gevonden) {
					Eval.Expressie = this.mSnedeExpressieNaar;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (!Gevonden) {
					Eval.Expressie = this.mLengteExpressie;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (!Gevonden) {
					Eval.Expressie = this.mBreedteExpressie;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (!Gevonden) {
					Eval.Expressie = this.mDiepteExpressie;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (!Gevonden) {
					Eval.Expressie = this.mCodeExpressie;
					Gevonden = Eval.ZoekVariabele(ZoekVariabele);
				}
				if (Gevonden) {
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			} else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele) {
				string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
				string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;
				//
				bool Gewijzigd = false;
				// Replacement visits every field and may change several of them. A single result
				// is added when anything changed.
				if (DhBasisVariabelen.Compare(ZoekVariabele, this.mGeometrieVan) == 0) {
					this.mGeometrieVan = VervangVariabele;
					Gewijzigd = true;
				}
				if (DhBasisVariabelen.Compare(ZoekVariabele, this.mGeometrieNaar) == 0) {
					this.mGeometrieNaar = VervangVariabele;
					Gewijzigd = true;
				}
				// Each expression is loaded into the evaluator, and the rewritten Eval.Expressie
				// is kept only when VervangVariabele reports a change.
				DhReEval Eval = new DhReEval();
				Eval.Expressie = this.mSnedeExpressieVan;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mSnedeExpressieVan = Eval.Expressie;
					Gewijzigd = true;
				}
				Eval.Expressie = this.mSnedeExpressieNaar;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mSnedeExpressieNaar = Eval.Expressie;
					Gewijzigd = true;
				}
				Eval.Expressie = this.mLengteExpressie;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mLengteExpressie = Eval.Expressie;
					Gewijzigd = true;
				}
				Eval.Expressie = this.mDiepteExpressie;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mDiepteExpressie = Eval.Expressie;
					Gewijzigd = true;
				}
				Eval.Expressie = this.mBreedteExpressie;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mBreedteExpressie = Eval.Expressie;
					Gewijzigd = true;
				}
				Eval.Expressie = this.mCodeExpressie;
				if (Eval.VervangVariabele(ZoekVariabele, VervangVariabele)) {
					this.mCodeExpressie = Eval.Expressie;
					Gewijzigd = true;
				}
				if (Gewijzigd) {
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			}
			// The base is called for both actions, and for any other action value, so it can
			// search or replace its own members.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}

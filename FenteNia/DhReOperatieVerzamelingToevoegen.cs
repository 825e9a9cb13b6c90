using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieVerzamelingToevoegen : DhReOperatie
	{
		
		#region declaraties

		//naam van deze klasse
		private const string mKlasseNaam = "FenteNia.DhReOperatieVerzamelingToevoegen";

		//aan _verzamelings_ variabele wordt verzameling toegevoegd (worden eventueel weggenomen)
		private string mNaarVerzameling;

		//index_expressie in de _entiteits_ variabele waar de verzameling wordt toegevoegd. Als leeg wordt aan het eind toegevoegd
		private string mIndexNaarExpressie;

		//uit _verzamelings_ variabele waarvan de toe te voegen verzameling gehaald wordt
		private string mVanVerzameling;

		//indexexpressie waarvan wordt begonnen te kopieren
		private string mIndexVanExpressie;

		//index_expressie waar gestopt wordt te kopieren
		private string mIndexTotExpressie;
		#endregion

		#region constructors/destructors

		//default constructor
		public DhReOperatieVerzamelingToevoegen()
		{
			mNaarVerzameling = "";
			mIndexNaarExpressie = "";
			mVanVerzameling = "";
			mIndexVanExpressie = "";
			mIndexTotExpressie = "";
		}

		//constructor met object id als parameter
		public DhReOperatieVerzamelingToevoegen(Guid ObjectId) : base (ObjectId)
		{
			mNaarVerzameling = "";
			mIndexNaarExpressie = "";
			mVanVerzameling = "";
			mIndexVanExpressie = "";
			mIndexTotExpressie = "";
		}

		//copy constructor
		public DhReOperatieVerzamelingToevoegen(DhReOperatieVerzamelingToevoegen Object) : base ((DhReOperatie)Object)
		{
			mNaarVerzameling = string.Copy(Object.mNaarVerzameling);
			mIndexNaarExpressie = string.Copy(Object.mIndexNaarExpressie);
			mVanVerzameling = string.Copy(Object.mVanVerzameling);
			mIndexVanExpressie = string.Copy(Object.mIndexVanExpressie);
			mIndexTotExpressie = string.Copy(Object.mIndexTotExpressie);
		}

		//constructor die van een gewone operatie naar deze operatie gaat
		private DhReOperatieVerzamelingToevoegen(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			mNaarVerzameling = "";
			mIndexNaarExpressie = "";
			mVanVerzameling = "";
			mIndexVanExpressie = "";
			mIndexTotExpressie = "";
		}

		//constructor om de lezer het zwaarste werk te besparen
		public DhReOperatieVerzamelingToevoegen(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
		{
			mNaarVerzameling = "";
			mIndexNaarExpressie = "";
			mVanVerzameling = "";
			mIndexVanExpressie = "";
			mIndexTotExpressie = "";

			//eerste keyword " voeg elementen toe" verwijderen
			VoorCommentaar[0] = VoorCommentaar[0].Substring(14);

			// The leading " voeg elementen toe" text was already cut off above, so the first
			// keyword still present is " toe aan"; everything before it describes the source,
			// everything after it describes the target.
			int n = Lezer.ZoekKeyword(VoorCommentaar, " toe aan ");
			if (n < 0)
			{
				// A failed parse leaves every field at the empty string set above; the reader only
				// records the error.
				Lezer.MaakFoutmelding("Verzameling toevoegen operatie zonder doelverzameling");
				return;
			}
			List<string> ln1 = new List<string>();
			List<string> ln2 = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, n, " toe aan ", ln1, ln2);

			n = Lezer.ZoekKeyword(ln1, " uit ");
			if (n < 0)
			{
				Lezer.MaakFoutmelding("Verzameling toevoegen operatie zonder bronverzameling");
				return;
			}
			List<string> ln3 = new List<string>();
			List<string> ln4 = new List<string>();
			// Text before " uit " holds the optional range ("vanaf ... tot ..."), text after it is
			// the source variable; for example "Voeg elementen vanaf 2 tot 5 uit a toe aan b"
			// gives range " vanaf 2 tot 5" and source "a".
			Lezer.SplitsOpKeyword(ln1, n, " uit ", ln4, ln3);
			mVanVerzameling = Lezer.MaakVolledigeString(ln3);

			// " tot " is split off before " vanaf " is handled, so the start expression never
			// contains the end expression.
			int ln5 = Lezer.ZoekKeyword(ln4, " tot ");
			if (ln5 >= 0)
			{
				List<string> ln6 = new List<string>();
				List<string> ln7 = new List<string>();
				Lezer.SplitsOpKeyword(ln4, ln5, " tot ", ln6, ln7);
				ln4 = ln6;
				mIndexTotExpressie = Lezer.MaakVolledigeString(ln7);
			}

			//evt index van operand verwijderen
			if (ln4[0].StartsWith(" vanaf "))
			{
				//verwijder vanaf keyword
				ln4[0] = ln4[0].Substring(7);
				string ln8 = Lezer.MaakVolledigeString(ln4);
				mIndexVanExpressie = ln8.Trim();
			}

			// Without " voor plaats " the whole remainder is the target and the insert position
			// stays empty, which means appending at the end.
			n = Lezer.ZoekKeyword(ln2, " voor plaats ");
			if (n < 0)
			{
				mNaarVerzameling = Lezer.MaakVolledigeString(ln2);
			}
			else
			{
				ln3 = new List<string>();
				List<string> ln9 = new List<string>();
				Lezer.SplitsOpKeyword(ln2, n, " voor plaats ", ln3, ln9);
				mNaarVerzameling = Lezer.MaakVolledigeString(ln3);
				mIndexNaarExpressie = Lezer.MaakVolledigeString(ln9);
			}
		}
		#endregion

		#region public properties
		/// <summary>
		/// De naam van de operatie
		/// </summary>
		public override string Naam
		{
			get
			{
				return "Verzameling aan verzameling toevoegen";
			}
			set
			{
				throw new DhException("Operatie naam kun je niet veranderen");
			}
		}

		/// <summary>
		/// Een beschrijving van de operatie
		/// </summary>
		public override string HelpTekst
		{
			get
			{
				return "Voegt een verzameling toe aan een verzameling. Een lege plaats betekent dat achteraan wordt toegevoegd. Eventueel kan slechts een deel van de verzameling toegevoegd worden";
			}
		}

		/// <summary>
		/// aan _verzamelings_ variabele wordt verzameling toegevoegd (worden eventueel weggenomen)
		/// </summary>
		public string NaarVerzameling
		{
			get
			{
				return mNaarVerzameling;
			}
			set
			{
				mNaarVerzameling = value;
			}
		}

		/// <summary>
		/// index_expressie in de _entiteits_ variabele waar de verzameling wordt toegevoegd. Als leeg wordt aan het eind toegevoegd
		/// </summary>
		public string IndexNaarExpressie
		{
			get
			{
				return mIndexNaarExpressie;
			}
			set
			{
				mIndexNaarExpressie = value;
			}
		}

		/// <summary>
		/// uit _verzamelings_ variabele waarvan de toe te voegen verzameling gehaald wordt
		/// </summary>
		public string VanVerzameling
		{
			get
			{
				return mVanVerzameling;
			}
			set
			{
				mVanVerzameling = value;
			}
		}

		/// <summary>
		/// indexexpressie waarvan wordt begonnen te kopieren
		/// </summary>
		public string IndexVanExpressie
		{
			get
			{
				return mIndexVanExpressie;
			}
			set
			{
				mIndexVanExpressie = value;
			}
		}

		/// <summary>
		/// index_expressie waar gestopt wordt te kopieren
		/// </summary>
		public string IndexTotExpressie
		{
			get
			{
				return mIndexTotExpressie;
			}
			set
			{
				mIndexTotExpressie = value;
			}
		}
		#endregion

		#region public methodes
		/// <summary>
		/// test op gelijkheid op inhoudelijk niveau
		/// </summary>
		public override bool Equals(IDhBasisObject obj)
		{
			if (obj is DhReOperatieVerzamelingToevoegen)
			{
				DhReOperatieVerzamelingToevoegen o = obj as DhReOperatieVerzamelingToevoegen;
				// Only the step-specific fields are compared here; the remaining state is compared
				// by the base class.
				if (!ContextEquals(o))
				{
					return false;
				}
				return base.Equals(obj);
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// maak een copie van het object
		/// </summary>
		public override IDhBasisObject Copy()
		{
			return new DhReOperatieVerzamelingToevoegen(this);
		}
		
		/// <summary>
		/// Test of bewerking objectspecifiek hetzelfde is, referenties mogen hierin ook anders zijn
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieVerzamelingToevoegen)
			{
				DhReOperatieVerzamelingToevoegen oo = Obj as DhReOperatieVerzamelingToevoegen;
				if (mNaarVerzameling != oo.mNaarVerzameling)
				{
					return false;
				}
				if (mIndexNaarExpressie != oo.mIndexNaarExpressie)
				{
					return false;
				}
				if (mIndexVanExpressie != oo.mIndexVanExpressie)
				{
					return false;
				}
				if (mIndexTotExpressie != oo.mIndexTotExpressie)
				{
					return false;
				}
				if (mVanVerzameling != oo.mVanVerzameling)
				{
					return false;
				}
				return base.ContextEquals(Obj);
			}
			// Callers must pass an object of this same type; any other type is treated as a
			// programming error rather than as unequal.
			throw new DhException("Illegale aanroep van DhReOperatieVerzamelingToevoegen.ContextEquals");
		}
		
		/// <summary>
		/// Copieer de bewerking objectspecifiek. Referenties mogen ook opnieuw worden leggen
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			// Fields are copied after the base copy, so the new object carries this step's text
			// fields on top of the base copy's context.
			return new DhReOperatieVerzamelingToevoegen(base.ContextCopy() as DhReOperatie)
			{
				mIndexNaarExpressie = mIndexNaarExpressie,
				mNaarVerzameling = mNaarVerzameling,
				mIndexVanExpressie = mIndexVanExpressie,
				mIndexTotExpressie = mIndexTotExpressie,
				mVanVerzameling = mVanVerzameling
			};
		}
		
		/// <summary>
		/// Vervang de bewerking objectspecifiek. Referenties mogen ook opnieuw worden leggen
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieVerzamelingToevoegen)
			{
				DhReOperatieVerzamelingToevoegen oo = Obj as DhReOperatieVerzamelingToevoegen;
				mIndexNaarExpressie = oo.mIndexNaarExpressie;
				mNaarVerzameling = oo.mNaarVerzameling;
				mIndexVanExpressie = oo.mIndexVanExpressie;
				mIndexTotExpressie = oo.mIndexTotExpressie;
				mVanVerzameling = oo.mVanVerzameling;
				// Own fields are replaced first and base state last, matching the order used in
				// ContextCopy.
				base.ContextReplace(Obj);
			}
			else
			{
				throw new DhException("Illegale aanroep van DhReOperatieVerzamelingToevoegen.ContextReplace");
			}
		}
		
		/// <summary>
		/// Schrijf de bewerking naar een binaire stream
		/// </summary>
		public override void Write(BinaryWriter Bestand)
		{
			// Format version 1; Read rejects every other value, so a format change needs a new
			// number and a matching branch in Read.
			int i = 1;
			Bestand.Write(i);
			Bestand.Write(mNaarVerzameling);
			Bestand.Write(mIndexNaarExpressie);
			Bestand.Write(mVanVerzameling);
			Bestand.Write(mIndexVanExpressie);
			Bestand.Write(mIndexTotExpressie);
			// Field order here must match the order in Read, and the base data always comes after
			// this step's own fields.
			base.Write(Bestand);
		}
		
		/// <summary>
		/// Lees de bewerking van een binaire stream
		/// </summary>
		public override void Read(BinaryReader Bestand)
		{
			int i = Bestand.ReadInt32();
			// Only version 1 is accepted; any other number stops the read before fields are
			// changed.
			if ((i < 1) || (i > 1))
			{
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieVerzamelingToevoegen");
			}
			if (i >= 1)
			{
				mNaarVerzameling = Bestand.ReadString();
				mIndexNaarExpressie = Bestand.ReadString();
				mVanVerzameling = Bestand.ReadString();
				mIndexVanExpressie = Bestand.ReadString();
				mIndexTotExpressie = Bestand.ReadString();
			}
			base.Read(Bestand);
		}

		/// <summary>
		/// Wegschrijven naar XML
		/// </summary>
		/// <param name="ParentNode">bestaat</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement xmlKlasse = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(xmlKlasse, 1);
			// Base data is written as the first child element, which XmlRead expects at
			// ChildNodes[0].
			base.XmlWrite(xmlKlasse);
			DhXml.XmlWriteAttribute(xmlKlasse, "NaarVerzameling", mNaarVerzameling);
			DhXml.XmlWriteAttribute(xmlKlasse, "IndexNaarExpressie", mIndexNaarExpressie);
			DhXml.XmlWriteAttribute(xmlKlasse, "VanVerzameling", mVanVerzameling);
			DhXml.XmlWriteAttribute(xmlKlasse, "IndexVanExpressie", mIndexVanExpressie);
			DhXml.XmlWriteAttribute(xmlKlasse, "IndexTotExpressie", mIndexTotExpressie);
		}

		/// <summary>
		/// Inlezen van XML
		/// </summary>
		/// <param name="Node">bestaat</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement xmlKlasse = DhXml.XmlGetElement(Node);
			int i = DhXml.XmlReadVersion(xmlKlasse, 1, mKlasseNaam);
			if (i >= 1)
			{
				// Assumes the base element is the first child, as XmlWrite places it.
				base.XmlRead(xmlKlasse.ChildNodes[0]);
				mNaarVerzameling = DhXml.XmlReadString(xmlKlasse, "NaarVerzameling", mKlasseNaam);
				mIndexNaarExpressie = DhXml.XmlReadString(xmlKlasse, "IndexNaarExpressie", mKlasseNaam);
				mVanVerzameling = DhXml.XmlReadString(xmlKlasse, "VanVerzameling", mKlasseNaam);
				mIndexVanExpressie = DhXml.XmlReadString(xmlKlasse, "IndexVanExpressie", mKlasseNaam);
				mIndexTotExpressie = DhXml.XmlReadString(xmlKlasse, "IndexTotExpressie", mKlasseNaam);
			}
		}

		/// <summary>
		/// Dump datastructuur
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieVerzamelingToevoegen");
			Console.Write("Naar verzameling: ");
			Console.WriteLine(mNaarVerzameling);
			Console.Write("Index naar expressie: ");
			Console.WriteLine(mIndexNaarExpressie);
			Console.Write("Van verzameling: ");
			Console.WriteLine(mVanVerzameling);
			Console.Write("Index van expressie: ");
			Console.WriteLine(mIndexVanExpressie);
			Console.Write("Index tot expressie: ");
			Console.WriteLine(mIndexTotExpressie);
			base.Dump();
		}

		/// <summary>
		/// Produces the same keyword sentence the text constructor parses, so optional parts are
		/// left out when empty to round-trip cleanly.
		/// </summary>
		public override string ToString()
		{
			//Voeg elementen vanaf .3. tot .4. uit .1. toe aan .2. voor plaats .5
			string s = "Voeg elementen";
			if (mIndexVanExpressie != "")
			{
				s = s + " vanaf " + mIndexVanExpressie;
			}
			if (mIndexTotExpressie != "")
			{
				s = s + " tot " + mIndexTotExpressie;
			}
			s = s + " uit " + mVanVerzameling;
			s = s + " toe aan " + mNaarVerzameling;
			if (mIndexNaarExpressie != "")
			{
				s = s + " voor plaats " + mIndexNaarExpressie;
			}
			return s;
		}

	
		// return true als het goed verlopen is. RuntimeData bevat informatie over de beindpositie van de volgende operatie
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			// push de data op de stack
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, "van: " + VanVerzameling + ", naar: " + NaarVerzameling, null);
			// haal de waarde op van de verzameling waar een object aan wordt toegevoegd of gecreeerd
			object verzameling = RuntimeData.Variabelen.GeefWaarde(mNaarVerzameling);
			// An unset target variable gets a new empty list of its declared type, so appending to
			// a new variable works without a separate create step.
			if (verzameling == null)
			{
				DhReVariabele variabele = RuntimeData.Variabelen[mNaarVerzameling];
				variabele.Waarde = DhReVerzameling.MaakVerzameling(variabele.WaardeType);
				verzameling = variabele.Waarde;
			}
			// stop een melding op de stack wanneer de variabele waarde geen verzameling is
			if (!DhReVerzameling.IsVerzameling(verzameling))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mNaarVerzameling + " variabele van verkeerd type bij verzameling toevoegen aan verzameling";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// maak een hulp verzameling aan
			DhReVerzameling v1 = new DhReVerzameling(verzameling);

			// haal de waarde op van de verzameling die wordt toegevoegd of geconverteerd en toegevoegd
			verzameling = RuntimeData.Variabelen.GeefWaarde(mVanVerzameling);
			// An unset source counts as an empty list, so nothing is added instead of failing.
			if (verzameling == null)
			{
				verzameling = new ArrayList();
			}
			// stop een melding op de stack wanneer de variabele waarde geen verzameling is
			if (!DhReVerzameling.IsVerzameling(verzameling))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mVanVerzameling + " variabele van verkeerd type bij verzameling toevoegen aan verzameling";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			// maak een hulp verzameling aan van de verzameling
			DhReVerzameling v2 = new DhReVerzameling(verzameling);

			//toevoegen acties, toe te voegen verzameling en verzameling moeten van hetzelfde type zijn
			if (!v1.IsGeldigeVerzameling(v2))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mVanVerzameling + " variabele van verkeerd type bij verzameling toevoegen aan verzameling";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			DhReEval ev = new DhReEval();

			// The insert position is evaluated here only to stop on an expression error before any
			// change; its result is kept in obj, and the expression is evaluated again just before
			// inserting.
			if (mIndexNaarExpressie != "")
			{
				ev.Expressie = mIndexNaarExpressie;
				ev.Variabelen = RuntimeData.Variabelen;
				if (!ev.VoerUit())
				{
					RuntimeData.Resultaat = ev.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij verzameling toevoegen aan verzameling";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			// Holds the first evaluation of the insert position; below it decides whether a
			// non-numeric position is treated as a string key.
			object obj = ev.Uitkomst;

			// haal de indexes van de verzameling waar weggehaald moet worden op
			int min2 = v2.StartIndex;
			if (mIndexVanExpressie != "")
			{
				ev.Expressie = mIndexVanExpressie;
				ev.Variabelen = RuntimeData.Variabelen;
				if (!ev.VoerUit())
				{
					RuntimeData.Resultaat = ev.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij verzameling toevoegen aan verzameling";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool valid;
				// A numeric result is used as the index directly; otherwise a string result is
				// looked up by IndexOf in the source list.
				min2 = DhWaarde.ObjectToInt(ev.Uitkomst, out valid);
				if (!valid)
				{
					if (ev.Uitkomst is string)
					{
						string s = ev.Uitkomst as string;
						min2 = v2.IndexOf(s);
						// A lookup result of zero or less counts as not found, so positions are
						// taken as starting above zero.
						if (min2 <= 0)
						{
							RuntimeData.Resultaat = new DhResultaat();
							RuntimeData.Resultaat.Resultaat = false;
							RuntimeData.Resultaat.Melding = "index van niet gevonden bij verzameling toevoegen aan verzameling";
							RuntimeData.Resultaat.Object = this;
							DhStackTrace.Pop(RuntimeData.Resultaat);
							return false;
						}
					}
					else
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Illegale waarde bij verzameling toevoegen aan verzameling";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop(RuntimeData.Resultaat);
						return false;
					}
				}
			}
			// Without an end expression copying runs to the last index of the source.
			int max2 = v2.EindIndex;
			if (mIndexTotExpressie != "")
			{
				ev.Expressie = mIndexTotExpressie;
				ev.Variabelen = RuntimeData.Variabelen;
				if (!ev.VoerUit())
				{
					RuntimeData.Resultaat = ev.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij verzameling toevoegen aan verzameling";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool valid;
				max2 = DhWaarde.ObjectToInt(ev.Uitkomst, out valid);
				if (!valid)
				{
					if (ev.Uitkomst is string)
					{
						string s = ev.Uitkomst as string;
						max2 = v2.IndexOf(s);
						if (max2 <= 0)
						{
							RuntimeData.Resultaat = new DhResultaat();
							RuntimeData.Resultaat.Resultaat = false;
							RuntimeData.Resultaat.Melding = "index tot niet gevonden bij verzameling toevoegen aan verzameling";
							RuntimeData.Resultaat.Object = this;
							DhStackTrace.Pop(RuntimeData.Resultaat);
							return false;
						}
					}
					else
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = "Illegale waarde bij verzameling toevoegen aan verzameling";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop(RuntimeData.Resultaat);
						return false;
					}
				}
			}

			// voeg de elementen toe met range adding
			if (mIndexNaarExpressie == "")
			{
				// Without an insert position the range from min2 to max2 of the source is appended
				// to the end of the target.
				v1.AddRange(v2, min2, max2);
			}
			else
			{
				ev.Expressie = mIndexNaarExpressie;
				ev.Variabelen = RuntimeData.Variabelen;
				if (!ev.VoerUit())
				{
					RuntimeData.Resultaat = ev.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij verzameling toevoegen aan verzameling";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool valid;
				int index2 = DhWaarde.ObjectToInt(ev.Uitkomst, out valid);
				if (valid)
				{
					// A numeric position inserts before that index of the target.
					v1.InsertRange(index2, v2, min2, max2);
				}
				else if (obj is string)
				{
					string s = ev.Uitkomst as string;
					v1.InsertRange(s, v2, min2, max2);
				}
			}
			// Success path: the stack entry pushed at the start is popped on every return path,
			// here with the current result.
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}

		/// <summary>
		/// Collects all problems instead of stopping at the first, so one check reports every
		/// missing variable and bad expression.
		/// </summary>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			if (!Variabelen.Controleer(mNaarVerzameling))
			{
				DhResultaat r = new DhResultaat();
				r.Resultaat = false;
				r.Melding = mNaarVerzameling + " variabele van verzameling toevoegen aan verzameling bestaat niet";
				r.Object = this;
				Resultaten.Add(r);
			}
			if (!Variabelen.Controleer(mVanVerzameling))
			{
				DhResultaat r = new DhResultaat();
				r.Resultaat = false;
				r.Melding = mVanVerzameling + " variabele van verzameling toevoegen aan verzameling bestaat niet";
				r.Object = this;
				Resultaten.Add(r);
			}
			// Empty expressions are optional parts and are not checked.
			if (mIndexNaarExpressie != "")
			{
				DhReEval ev = new DhReEval();
				ev.Expressie = mIndexNaarExpressie;
				ev.Variabelen = Variabelen;
				if (!ev.Controleer())
				{
					DhResultaat r = ev.Resultaat;
					r.Melding = r.Melding + " in verzameling toevoegen aan verzameling operatie";
					r.Object = this;
					Resultaten.Add(r);
				}
			}
			if (mIndexVanExpressie != "")
			{
				DhReEval ev = new DhReEval();
				ev.Expressie = mIndexVanExpressie;
				ev.Variabelen = Variabelen;
				if (!ev.Controleer())
				{
					DhResultaat r = ev.Resultaat;
					r.Melding = r.Melding + " in verzameling toevoegen aan verzameling operatie";
					r.Object = this;
					Resultaten.Add(r);
				}
			}
			if (mIndexTotExpressie != "")
			{
				DhReEval ev = new DhReEval();
				ev.Expressie = mIndexTotExpressie;
				ev.Variabelen = Variabelen;
				if (!ev.Controleer())
				{
					DhResultaat r = ev.Resultaat;
					r.Melding = r.Melding + " in verzameling toevoegen aan verzameling operatie";
					r.Object = this;
					Resultaten.Add(r);
				}
			}
		}

		/// <summary>
		/// Searches or renames across both variable names and all three index expressions.
		/// </summary>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// stop een resultaat in de verzameling wanneer gezocht wordt
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				// de te zoeken object is een naam van een variabele (string)
				string v = (string)ZoekenVervangenInfo.ZoekObject;
				DhReEval ev = new DhReEval();

				// test de variabele
				bool gevonden = DhBasisVariabelen.Compare(v, mNaarVerzameling) == 0;
				if (!gevonden)
				{
					gevonden = DhBasisVariabelen.Compare(v, mVanVerzameling) == 0;
				}
				if (!gevonden)
				{
					ev.Expressie = mIndexVanExpressie;
					gevonden = ev.ZoekVariabele(v);
				}
				if (!gevonden)
				{
					ev.Expressie = mIndexNaarExpressie;
					gevonden = ev.ZoekVariabele(v);
				}
				if (!gevonden)
				{
					ev.Expressie = mIndexTotExpressie;
					gevonden = ev.ZoekVariabele(v);
				}
				if (gevonden)
				{
					DhResultaat r = new DhResultaat();
					r.Object = this;
					r.Melding = ToString();
					Resultaten.Add(r);
				}
			} 
			// vervang de variabele naam door de nieuwe
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				string zzk = (string)ZoekenVervangenInfo.ZoekObject;
				string zzv = (string)ZoekenVervangenInfo.VervangObject;
				DhReEval ev = new DhReEval();

				// verwisseld eventuele oude met nieuwe variabele naam
				bool gevonden = false;
				if (DhBasisVariabelen.Compare(zzk, mNaarVerzameling) == 0)
				{
					mNaarVerzameling = zzv;
					gevonden = true;
				}
				if (DhBasisVariabelen.Compare(zzk, mVanVerzameling) == 0)
				{
					mVanVerzameling = zzv;
					gevonden = true;
				}
				ev.Expressie = mIndexVanExpressie;
				if (ev.VervangVariabele(zzk, zzv))
				{
					mIndexVanExpressie = ev.Expressie;
					gevonden = true;
				}
				ev.Expressie = mIndexNaarExpressie;
				if (ev.VervangVariabele(zzk, zzv))
				{
					mIndexNaarExpressie = ev.Expressie;
					gevonden = true;
				}
				ev.Expressie = mIndexTotExpressie;
				if (ev.VervangVariabele(zzk, zzv))
				{
					mIndexTotExpressie = ev.Expressie;
					gevonden = true;
				}

				if (gevonden)
				{
					DhResultaat r = new DhResultaat();
					r.Object = this;
					r.Melding = ToString();
					Resultaten.Add(r);
				}
			}
			// Base data is searched or renamed as well, after this step's own fields.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
		#endregion
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhAlfaGeometrie;
using LorsaLin;
using BelroRia;
using DhDocument;
using DhGeometrie;

namespace FenteNia
{
	/// <summary>
	/// Beslissingstabel operatie.
	/// 
	/// De Naam-property (HelpTekst-property) levert een kort (lang) overzicht op van het doel van de operatie.
	/// De overige properties geven een overzicht van de gegevens van de operatie.
	/// De Equals-functie vergelijkt properties van dit object met de overeenkomstige properties van het
	/// DhBasis.meegegeven object, waarbij rekening wordt gehouden dat toplevel object zijn wel/niet gelijk zijn.
	/// De Copy-functie maakt een kopie van dit object en zet ObjectId etc. ook goed bij een toplevel object.
	/// De Datacontext-functies behandelen het object met z'n ObjectId en ContextId in forms en Evaluatie.
	/// De persistentie-functies kunnen het object naar/van een bestand/database/pakket wegschrijven/lezen.
	/// De Dump-functie dumpt de gegevens van dit object naar het scherm, handig voor soepele debug sessies.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieBeslissingsTabel : DhReOperatie
	{
		private const string mKlasseNaam = "FenteNia.DhReOperatieBeslissingsTabel";

		/// <summary>
		/// Te zetten variabelen.
		/// </summary>
		List<string> mTeZettenVariabelen;

		/// <summary>
		/// De beslissingsregels in de tabel
		/// </summary>
		DhReBeslissingsRegels mRegels;

		// constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DhReOperatieBeslissingsTabel()
		{
			// Every constructor creates both collections, so the other members never check them
			// for null.
			mRegels = new DhReBeslissingsRegels();
			mTeZettenVariabelen = new List<string>();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ObjectId"></param>
		public DhReOperatieBeslissingsTabel(Guid ObjectId)
			: base(ObjectId)
		{
			mRegels = new DhReBeslissingsRegels();
			mTeZettenVariabelen = new List<string>();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="Object"></param>
		public DhReOperatieBeslissingsTabel(DhReOperatieBeslissingsTabel Object)
			: base(Object)
		{
			mRegels = new DhReBeslissingsRegels(Object.mRegels);
			mTeZettenVariabelen = new List<string>(Object.mTeZettenVariabelen);
		}

		/// <summary>
		/// Used only by ContextCopy. It takes the ObjectId and context from the base copy and
		/// starts with empty collections, which ContextCopy then replaces.
		/// </summary>
		private DhReOperatieBeslissingsTabel(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			mRegels = new DhReBeslissingsRegels();
			mTeZettenVariabelen = new List<string>();
		}

		/// <summary>
		/// Constructor voor het inlezen van een PIR-recept
		/// </summary>
		/// <param name="Lezer">De lezer die al bij de te lezen string staat</param>
		/// <param name="VoorCommentaar">De eerste regel(s) van de operatie</param>
		public DhReOperatieBeslissingsTabel(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
		{
			mRegels = new DhReBeslissingsRegels();
			mTeZettenVariabelen = new List<string>();

			// sla "BeslissingsTabel voor " over
			VoorCommentaar[0] = VoorCommentaar[0].Substring(22);
			List<string> Variabelen = new List<string>();
			// ToString ends every name with "; ", so splitting leaves an empty trailing piece.
			// That piece is dropped below, and any other empty names go with it.
			Lezer.SplitsStringLijst(VoorCommentaar, "; ", Variabelen);
			for (int i = 0; i < Variabelen.Count; i++)
			{
				if (Variabelen[i].Length > 0)
				{
					mTeZettenVariabelen.Add(Variabelen[i]);
				}
			}
		}

		// operator overloads
		// properties

		/// <value>De naam van de operatie.</value>
		public override string Naam
		{
			get
			{
				return "Beslissingstabel";
			}
			set
			{
				throw new DhException("Operatie naam kun je niet veranderen");
			}
		}

		/// <value>De helptekst van de operatie.</value>
		public override string HelpTekst
		{
			get
			{
				return "Op basis van condities in een tabel worden waarden van variabelen gezet. " +
					"De condities worden van boven naar onderen doorlopen en de eerste die voldoet wordt genomen.";
			}
		}

		/// <summary>
		/// De beslissingsregels in de tabel
		/// </summary>
		public DhReBeslissingsRegels BeslissingsRegels
		{
			get
			{
				return mRegels;
			}
			set
			{
				mRegels = value;
			}
		}

		/// <value>De te zetten variabelen.</value>
		public List<string> TeZettenVariabelen
		{
			get
			{
				return mTeZettenVariabelen;
			}
		}

		// methods

		/// <summary>
		/// Vergelijkt het meegegeven object met dit object op attribuut niveau.
		/// </summary>
		/// <param name="obj">Vergelijkt met dit object.</param>
		/// <returns>True indien gelijk.</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			if (obj is DhReOperatieBeslissingsTabel)
			{
				DhReOperatieBeslissingsTabel Object = (DhReOperatieBeslissingsTabel) obj;
				// The rows and variables are only compared when obj is also a decision table. For
				// any other type the result is left entirely to base.Equals.
				if (!Object.mRegels.Equals(mRegels))
				{
					return false;
				}
				if (mTeZettenVariabelen.Count != Object.mTeZettenVariabelen.Count)
				{
					return false;
				}
				for (int i = 0; i < mTeZettenVariabelen.Count; i++)
				{
					if (mTeZettenVariabelen[i] != Object.mTeZettenVariabelen[i])
					{
						return false;
					}
				}
			}
			return base.Equals(obj);
		}

		/// <summary>
		/// Maakt een kopie van dit object.
		/// </summary>
		/// <returns>Een kopie van dit object.</returns>
		public override IDhBasisObject Copy()
		{
			return new DhReOperatieBeslissingsTabel(this);
		}

		/// <summary>
		/// Check of het meegegeven operatie object en dit object wat context betreft gelijk zijn.
		/// </summary>
		/// <param name="Obj">Vergelijk het met dit.</param>
		/// <returns>True als de objecten gelijk zijn.</returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieBeslissingsTabel)
			{
				// controleer operatie gegevens
				if (!base.ContextEquals(Obj))
				{
					return false;
				}
				return true;
			}
			throw new DhException("Illegale aanroep van DhReOperatieBeslissingsTabel.ContextEqualsTabel");
		}

		/// <summary>
		/// Deze methode maakt een kopie van dit object, waarbij ctx gegevens ongewijzigd bljven.
		/// </summary>
		/// <returns>Het nieuw gemaakte object.</returns>
		public override IDhBasisObject ContextCopy()
		{
			DhReOperatieBeslissingsTabel nw = new DhReOperatieBeslissingsTabel(base.ContextCopy() as DhReOperatie);
			// The new object shares the rules list and the variable list with this one, so a
			// change made through either object shows up in both.
			nw.mRegels = mRegels;
			nw.mTeZettenVariabelen = mTeZettenVariabelen;
			return nw;
		}

		/// <summary>
		/// Vervangt de context gegevens van dit object door die van het meegegeven object.
		/// </summary>
		/// <param name="Obj">Het object dat gebruikt wordt voor vervangen.</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieBeslissingsTabel)
			{
				// vervang tabel
				DhReOperatieBeslissingsTabel Tabel = (DhReOperatieBeslissingsTabel)Obj;
				// This also shares the collections instead of copying them: afterwards both tables
				// point to the same lists.
				mRegels = Tabel.mRegels;
				mTeZettenVariabelen = Tabel.mTeZettenVariabelen;
				// vervang operatie
				base.ContextReplace(Obj);
				return;
			}
			throw new DhException("Illegale aanroep van DhReOperatieBeslissingsTabel.ContextReplace");
		}

		/// <summary>
		/// Schrijft dit object naar een file.
		/// </summary>
		/// <param name="Bestand">Het file object waarnaar wordt geschreven.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// versie
			int Versie = 1;
			// The binary order is version, rules, variable count, variable names, then the base
			// data. Read must follow exactly the same order.
			Bestand.Write(Versie);
			// objecten
			mRegels.Write(Bestand);
			// lijst
			Bestand.Write(mTeZettenVariabelen.Count);
			for (int i = 0; i < mTeZettenVariabelen.Count; i++)
			{
				Bestand.Write(mTeZettenVariabelen[i]);
			}
			// basis
			base.Write(Bestand);
		}

		/// <summary>
		/// Leest dit object uit een file.
		/// </summary>
		/// <param name="Bestand">Het file object waaruit wordt gelezen.</param>
		public override void Read(BinaryReader Bestand)
		{
			// versie
			int Versie = Bestand.ReadInt32();
			// Only version 1 exists. Any other number is rejected before anything is read.
			if (Versie < 1 || Versie > 1)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieBeslissingsTabel");
			}
			if (Versie >= 1)
			{
				// objecten
				mRegels = new DhReBeslissingsRegels();
				// The rules are read into a new list, because DhReBeslissingsRegels.Read removes
				// empty rows afterwards.
				mRegels.Read(Bestand);
				// lijst
				int count = Bestand.ReadInt32();
				mTeZettenVariabelen = new List<string>(count);
				for (int i = 0; i < count; i++)
				{
					string s = Bestand.ReadString();
					mTeZettenVariabelen.Add(s);
				}
				// basis
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Schrijft dit object naar een node in het meegegeven xml node.
		/// </summary>
		/// <param name="ParentNode">XmlNode waarin dit object node wordt weggeschreven als element.</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			// The XML layout is fixed by position: child 0 holds the base data, child 1 "Regels",
			// child 2 "Variabelen". XmlRead finds them by these indexes.
			XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 1);
			base.XmlWrite(node);
			XmlElement regelsnode = DhXml.XmlCreateElement(node, "Regels");
			mRegels.XmlWrite(regelsnode);
			XmlElement varnode = DhXml.XmlCreateElement(node, "Variabelen");
			DhXml.XmlWriteAttribute(varnode, "Aantal", mTeZettenVariabelen.Count);
			for (int i = 0; i < mTeZettenVariabelen.Count; i++)
			{
				// Each name is stored as an attribute "Variabele0", "Variabele1", ... For example,
				// two variables give Aantal="2", Variabele0 and Variabele1.
				DhXml.XmlWriteAttribute(varnode, "Variabele" + i, mTeZettenVariabelen[i]);
			}
		}

		/// <summary>
		/// Leest dit object uit een node in het meegegeven xml node.
		/// </summary>
		/// <param name="Node">XmlNode vanwaar dit object node wordt uitgelezen als element.</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement node = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(node, 1, mKlasseNaam);
			if (Versie >= 1)
			{
				// XmlRead expects the base data at ChildNodes[0], which is where XmlWrite puts it.
				// Changing the order in either method breaks files in the other direction.
				base.XmlRead(node.ChildNodes[0]);
				XmlElement regelsnode = DhXml.XmlGetElement(node, 1, "Regels", mKlasseNaam);
				mRegels.XmlRead(regelsnode.ChildNodes[0]);
				XmlElement varnode = DhXml.XmlGetElement(node, 2, "Variabelen", mKlasseNaam);
				int count = DhXml.XmlReadInt(varnode, "Aantal", mKlasseNaam);
				// Unlike the binary path, the existing mRegels object is reused here and not
				// replaced.
				mTeZettenVariabelen = new List<string>(count);
				for (int i = 0; i < count; i++)
				{
					string s = DhXml.XmlReadString(varnode, "Variabele" + i, mKlasseNaam);
					mTeZettenVariabelen.Add(s);
				}
			}
		}

		/// <summary>
		/// Schrijft dit object voor debug-doeleinden naar het scherm.
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieBeslissingsTabel");
			Console.Write("Beslissings Regels: ");
			mRegels.Dump();
			Console.Write("Te Zetten Variabelen: ");
			Console.Write("Aantal: ");
			Console.WriteLine(mTeZettenVariabelen.Count);
			for (int i = 0; i < mTeZettenVariabelen.Count; i++)
			{
				Console.Write(i);
				Console.Write(" :");
				Console.WriteLine(mTeZettenVariabelen[i]);
			}
			base.Dump();
		}

		/// <summary>
		/// Schrijft dit object naar bestand.
		/// </summary>
		/// <param name="Schrijver">Bestand naar waaruit wordt geschreven.</param>
		/// <param name="Nivo">Aantal TAB's waarmee naar beneden wordt verschoven bij het schrijven.</param>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			WriteBegin(Schrijver);

			Schrijver.WriteTabs(Nivo, false);
			// The header line uses ToString. The text constructor strips this prefix again when
			// reading, so the two have to stay in step.
			Schrijver.Write(ToString());

			WriteEnd(Schrijver);

			// schrijf beslissings regels
			mRegels.Write(Schrijver, Nivo + 1);
		}

		/// <summary>
		/// Leest dit object vanuit een pakket string.
		/// </summary>
		/// <param name="Lezer">Het string pakket.</param>
		public override DhResultaat ReadText(DhReTekstOperatieLezer Lezer)
		{
			DhResultaat Resultaat = new DhResultaat();

			List<string> l1 = new List<string>(); // linkse deel van regel gesplitst aan de hand van :<spatie>
			List<string> l2 = new List<string>(); // rechtse deel van regel gesplitst aan de hand van :<spatie>
			// Each text row looks like "condition: value1; value2; ...; ". Everything before ": "
			// is the condition and everything after it is the values.
			Lezer.SplitsRegel(l1, l2, ": "); // nu staan in de l-lijsten alle condities meteen gesplitst
			DhReBeslissingsRegel BeslissingsRegel = new DhReBeslissingsRegel();
			BeslissingsRegel.ConditieExpressie = Lezer.MaakVolledigeString(l1);
			List<string> Expressies = new List<string>();
			Lezer.SplitsStringLijst(l2, "; ", Expressies);
			// Every value ends with "; ", so splitting gives one more piece than there are values.
			// With 2 variables, "a; b; " splits into 3 pieces: "a", "b" and "".
			if (Expressies.Count - 1 != mTeZettenVariabelen.Count) // laatste Expressie is tot einde regel, dat gaat hier niet
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Aantal variabelen in beslissingsregel komt niet overeen met het aantal variabelen";
				return Resultaat;
			}
			for (int i = 0; i < Expressies.Count - 1; i++)
			{
				BeslissingsRegel.WaardeExpressies.Add(Expressies[i]);
			}
			// A row is only added once its value count matches the columns. A rejected row leaves
			// mRegels unchanged.
			mRegels.Add(BeslissingsRegel);
			return Resultaat;
		}

		/// <summary>
		/// Geeft operatie terug in tekst formaat ten einde te kunnen debuggen.
		/// </summary>
		/// <returns>De operatie in tekst formaat.</returns>
		public override string ToString()
		{
			string s = "BeslissingsTabel voor ";
			for (int i = 0; i < mTeZettenVariabelen.Count; i++)
			{
				s += mTeZettenVariabelen[i] + "; ";
			}
			return s;
		}

		/// <summary>
		/// Vergelijkt dit object met het gegeven recept operatie object
		/// </summary>
		/// <param name="Operatie">Het te vergelijken operatie object</param>
		/// <returns>Retourneert true indien de objecten wat betreft het recept overeenstemmen</returns>
		public override bool ReceptEquals(DhReOperatie Operatie)
		{
			// controleer basisgegevens
			if (!ContextEquals(Operatie))
			{
				return false;
			}
			// basisgegevens komen overeen, nu attibuut gegevens controleren
			DhReOperatieBeslissingsTabel OBeslissingstabel = Operatie as DhReOperatieBeslissingsTabel;
			if (this.mTeZettenVariabelen.Count != OBeslissingstabel.mTeZettenVariabelen.Count)
			{
				return false;
			}
			for (int i = 0; i < this.mTeZettenVariabelen.Count; i++)
			{
				if (this.mTeZettenVariabelen[i] != OBeslissingstabel.mTeZettenVariabelen[i])
				{
					return false;
				}
			}
			if (this.mRegels.Count != OBeslissingstabel.BeslissingsRegels.Count)
			{
				return false;
			}
			for (int i = 0; i < this.mRegels.Count; i++)
			{
				// Rows are compared in order, because the order decides which row wins at run
				// time.
				if (!this.mRegels[i].Equals(OBeslissingstabel.BeslissingsRegels[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Voert operatie uit.
		/// </summary>
		/// <param name="RuntimeData">Runtime gegevens van het recept.</param>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, "");

			// de goede regel opzoeken
			DhReEval Eval = new DhReEval();
			// Rows are tried from the top down. The first matching row is applied and the method
			// returns, so later rows never run.
			for (int i = 0; i < mRegels.Count; i++)
			{
				// An empty condition always matches. This makes such a row a catch-all for the
				// rows below it.
				if (mRegels[i].ConditieExpressie != "")
				{
					Eval.Expressie = mRegels[i].ConditieExpressie;
					Eval.Variabelen = RuntimeData.Variabelen;
					if (!Eval.VoerUit())
					{
						RuntimeData.Resultaat = Eval.Resultaat;
						RuntimeData.Resultaat.Melding += " bij beslissingstabel";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop(RuntimeData.Resultaat, null);
						return false;
					}
					// A condition that does not produce a bool stops execution with an error
					// instead of being treated as false.
					if (!(Eval.Uitkomst is bool))
					{
						RuntimeData.Resultaat = new DhResultaat {Resultaat = false, Melding = "Conditie van verkeerd type",Object = this};
						DhStackTrace.Pop(RuntimeData.Resultaat, null);
						return false;
					}
				}

				// When the condition is empty, Eval.Uitkomst is not read, so a result left over
				// from an earlier row cannot influence this one.
				if ((mRegels[i].ConditieExpressie == "") || (bool) Eval.Uitkomst)
				{
					// This indexes WaardeExpressies by column, which depends on every row holding
					// one entry per variable. VoegBeslissingsRegelToe, VoegVariabeleToe and
					// VerwijderVariabele keep that true.
					for (int j = 0; j < mTeZettenVariabelen.Count; j++)
					{
						// An empty value expression leaves that variable unchanged.
						if (mRegels[i].WaardeExpressies[j] != "")
						{
							Eval.Expressie = mRegels[i].WaardeExpressies[j];
							Eval.Variabelen = RuntimeData.Variabelen;
							if (!Eval.VoerUit())
							{
								RuntimeData.Resultaat = Eval.Resultaat;
								RuntimeData.Resultaat.Melding += " bij expressie";
								RuntimeData.Resultaat.Object = this;
								DhStackTrace.Pop(RuntimeData.Resultaat, null);
								return false;
							}
							// A variable that does not exist is only found now, after its
							// expression has already been evaluated.
							if (RuntimeData.Variabelen[mTeZettenVariabelen[j]] == null)
							{
								RuntimeData.Resultaat = new DhResultaat {Resultaat = false, Melding = mTeZettenVariabelen[j] + " variabele bestaat niet bij expressie",Object = this};
								DhStackTrace.Pop(RuntimeData.Resultaat, null);
								return false;
							}
							DhReVariabele Variabele = RuntimeData.Variabelen[mTeZettenVariabelen[j]];
							if (!Variabele.ControleerEnZetWaarde(Eval.Uitkomst))
							{
								RuntimeData.Resultaat = new DhResultaat {Resultaat = false, Melding = "Variabele " + Variabele.Naam + " krijgt een niet-compatibele waarde",Object = this};
								DhStackTrace.Pop(RuntimeData.Resultaat, null);
								return false;
							}
							// doe een copy van de value, dwz geen pointer, omdat eval eval variabele weer toekent aan berekend
							if (DhReVariabele.IsGeometrieWaarde(Eval.Uitkomst))
							{
								if (Eval.Uitkomst is DhGeObject)
								{
									DhGeObject Geometrie = Eval.Uitkomst as DhGeObject;
									RuntimeData.Variabelen[mTeZettenVariabelen[j]].Waarde = Geometrie.Copy();
								}
								else if (Eval.Uitkomst is DhAlfaGeometrieContainer)
								{
									DhAlfaGeometrieContainer AlfaGeometrie = Eval.Uitkomst as DhAlfaGeometrieContainer;
									RuntimeData.Variabelen[mTeZettenVariabelen[j]].Waarde = AlfaGeometrie.Copy();
								}
							}
							else if (Eval.Uitkomst is DhBestekRegels)
							{
								DhBestekRegels DhBestekRegels = Eval.Uitkomst as DhBestekRegels;
								RuntimeData.Variabelen[mTeZettenVariabelen[j]].Waarde = DhBestekRegels.Copy();
							}
						}
					}
					DhStackTrace.Pop(RuntimeData.Resultaat, null);
					return true;
				}
			}

			// If no row matches, the step still succeeds and no variable changes.
			DhStackTrace.Pop(RuntimeData.Resultaat, null);
			return true;
		}

		/// <summary>
		/// Controleert zinvol zijn van operatie.
		/// </summary>
		/// <param name="Resultaten">Alle resultaten van Controleer worden hieraan toegevoegd.</param>
		/// <param name="Variabelen">Lijst van variabelen.</param>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			// controleer alle condities/expressies
			for (int i = 0; i < mRegels.Count; i++)
			{
				if (mRegels[i].ConditieExpressie != "")
				{
					// A new Eval is made for each check, so results and messages from different
					// expressions stay separate.
					DhReEval Eval = new DhReEval {Expressie = mRegels[i].ConditieExpressie, Variabelen = Variabelen};
					if (!Eval.Controleer())
					{
						DhResultaat Resultaat = Eval.Resultaat;
						Resultaat.Melding += " in beslissingstabel";
						Resultaat.Object = this;
						Resultaten.Add(Resultaat);
					}
				}
				// The existence of each variable is checked once for every row. With several rows,
				// one missing variable is reported several times.
				for (int j = 0; j < mTeZettenVariabelen.Count; j++)
				{
					if (!Variabelen.Controleer(mTeZettenVariabelen[j]))
					{
						DhResultaat Resultaat = new DhResultaat {Resultaat = false, Melding = "Variabele " + mTeZettenVariabelen[j] + " van beslissingstabel bestaat niet", Object = this};
						Resultaten.Add(Resultaat);
					}
					if (mRegels[i].WaardeExpressies[j] != "")
					{
						DhReEval Eval = new DhReEval {Expressie = mRegels[i].WaardeExpressies[j], Variabelen = Variabelen};
						if (!Eval.Controleer())
						{
							DhResultaat Resultaat = Eval.Resultaat;
							Resultaat.Melding += " in beslissingstabel";
							Resultaat.Object = this;
							Resultaten.Add(Resultaat);
						}
					}
				}
			}
		}

		/// <summary>
		/// Voegt de gegeven beslissingsregel toe aan de lijst beslissingsregels
		/// </summary>
		/// <param name="Regel">De toe te voegen beslissingsregel</param>
		public void VoegBeslissingsRegelToe(DhReBeslissingsRegel Regel)
		{
			// Short rows are filled with "" up to the number of columns. Extra values are kept as
			// they are.
			mRegels.Add(Regel);
			if (Regel.WaardeExpressies.Count < mTeZettenVariabelen.Count)
			{
				// controleer dat er op deze regel even veel WaardeExpressies zijn als er variabelen zijn
				for (int i = Regel.WaardeExpressies.Count; i < mTeZettenVariabelen.Count; i++)
				{
					Regel.WaardeExpressies.Add("");
				}
			}
		}

		/// <summary>
		/// Voegt de gegeven variabele toe aan de lijst te zetten variabelen
		/// </summary>
		/// <param name="Naam">De naam van de toe te voegen variabele</param>
		public void VoegVariabeleToe(string Naam)
		{
			// Every existing row gets an empty expression in the new column, so the rows keep one
			// entry per variable.
			mTeZettenVariabelen.Add(Naam);
			// om nu te zorgen dat de datastructuur klopt worden aan alle beslissingsregels op die positie lege strings toegevoegd
			for (int i = 0; i < mRegels.Count; i++)
			{
				mRegels[i].WaardeExpressies.Add("");
			}
		}

		/// <summary>
		/// Verwijdert de variabele met de gegeven naam uit de lijst met te zetten variabelen.
		/// In de andere objecten worden (expressie) stringrepresentaties op de overeenkomstige plek verwijderd
		/// </summary>
		/// <param name="Naam">De te verwijderen variabele</param>
		public void VerwijderVariabele(string Naam)
		{
			// vind plek van variabele in het lijstje te zetten variabelen
			int TeZettenplek = mTeZettenVariabelen.IndexOf(Naam);
			// Only the first column with this name is removed.
			if (TeZettenplek < 0)
			{
				throw new DhException("Variabele bestaat niet in beslissingstabel");
			}
			// verwijder uit lijstje te zetten variabelen
			mTeZettenVariabelen.RemoveAt(TeZettenplek);
			// nu wegwerken uit de beslissingsregels
			for (int i = 0; i < mRegels.Count; i++)
			{
				mRegels[i].WaardeExpressies.RemoveAt(TeZettenplek);
			}
		}

		/// <summary>
		/// Verwisselt te beslissingsregels op de gegeven plekken
		/// </summary>
		/// <param name="RegelNr1">Regel met dit regelnummer wordt verwisseld met regel 2</param>
		/// <param name="RegelNr2">Regel met dit regelnummer wordt verwisseld met regel 1</param>
		public void VerwisselBeslissingsRegels(int RegelNr1, int RegelNr2)
		{
			DhReBeslissingsRegel TmpRegel = mRegels[RegelNr1];
			mRegels[RegelNr1] = mRegels[RegelNr2];
			mRegels[RegelNr2] = TmpRegel;
		}

		/// <summary>
		/// Verwisselt te zetten variabelen op de gegeven plekken
		/// </summary>
		/// <param name="KolomNr1">Variabele met kolom-nummer KolomNr1 wordt verwisseld met variabele KolomNr2 (let op KolomNr1 en KolomNr2 zijn in dit geval getal dat groter dan 0)</param>
		/// <param name="KolomNr2">Variabele met kolom-nummer KolomNr2 wordt verwisseld met variabele KolomNr1 (let op KolomNr1 en KolomNr2 zijn in dit geval getal dat groter dan 0)</param>
		public void VerwisselVariabelen(int KolomNr1, int KolomNr2)
		{
			// Both indexes are zero-based positions in the list. An index out of range throws
			// before anything has been changed.
			string TmpString = mTeZettenVariabelen[KolomNr1];
			mTeZettenVariabelen[KolomNr1] = mTeZettenVariabelen[KolomNr2];
			mTeZettenVariabelen[KolomNr2] = TmpString;
			for (int i = 0; i < mRegels.Count; i++)
			{
				string TmpExpressie = mRegels[i].WaardeExpressies[KolomNr1];
				mRegels[i].WaardeExpressies[KolomNr1] = mRegels[i].WaardeExpressies[KolomNr2];
				mRegels[i].WaardeExpressies[KolomNr2] = TmpExpressie;
			}
		}

		/// <summary>
		/// Zoek en vervang operatie.
		/// </summary>
		/// <param name="ZoekenVervangenInfo">Gegevens over search en replace.</param>
		/// <param name="Resultaten">Resultaten en paden van ZoekenVervangen komen aan deze lijst.</param>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				string ZoekString = (string)ZoekenVervangenInfo.ZoekObject;
				int StappenCount = 0;
				bool Gevonden = false;
				// Stops at the first variable name that matches. If one is found, the row loop
				// below is skipped entirely.
				while ((StappenCount < mTeZettenVariabelen.Count) && !Gevonden)
				{
					Gevonden = DhBasisVariabelen.Compare(ZoekString, mTeZettenVariabelen[StappenCount]) == 0;
					StappenCount++;
				}
				StappenCount = 0;
				DhReEval EvalInfo = new DhReEval();
				// This search continues in the conditions and then the values of each row, and
				// stops as soon as one expression contains the name.
				for (; StappenCount < mRegels.Count && !Gevonden; StappenCount++)
				{
					DhReBeslissingsRegel BeslissingsRegel = mRegels[StappenCount];
					EvalInfo.Expressie = BeslissingsRegel.ConditieExpressie;
					Gevonden = EvalInfo.ZoekVariabele(ZoekString);
					for (int j = 0; j < BeslissingsRegel.WaardeExpressies.Count && !Gevonden; j++)
					{
						EvalInfo.Expressie = BeslissingsRegel.WaardeExpressies[j];
						Gevonden = EvalInfo.ZoekVariabele(ZoekString);
					}
				}
				if (Gevonden)
				{
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				// left side
				string ZoekString = (string)ZoekenVervangenInfo.ZoekObject;
				string VervangString = (string)ZoekenVervangenInfo.VervangObject;
				bool Vervangen = false;
				// Every matching column is renamed, not only the first one.
				for (int i = 0; i < mTeZettenVariabelen.Count; i++)
				{
					if (DhBasisVariabelen.Compare(ZoekString, mTeZettenVariabelen[i]) == 0)
					{
						mTeZettenVariabelen[i] = VervangString;
						Vervangen = true;
					}
				}
				// right side
				DhReEval EvalInfo = new DhReEval();
				for (int i = 0; i < mRegels.Count; i++)
				{
					DhReBeslissingsRegel BeslissingsRegel = mRegels[i];
					EvalInfo.Expressie = BeslissingsRegel.ConditieExpressie;
					if (EvalInfo.VervangVariabele(ZoekString, VervangString))
					{
						BeslissingsRegel.ConditieExpressie = EvalInfo.Expressie;
						Vervangen = true;
					}
					for (int j = 0; j < BeslissingsRegel.WaardeExpressies.Count; j++)
					{
						EvalInfo.Expressie = BeslissingsRegel.WaardeExpressies[j];
						if (EvalInfo.VervangVariabele(ZoekString, VervangString))
						{
							BeslissingsRegel.WaardeExpressies[j] = EvalInfo.Expressie;
							Vervangen = true;
						}
					}
				}
				if (Vervangen)
				{
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Object = this;
					Resultaat.Melding = ToString();
					Resultaten.Add(Resultaat);
				}
			}

			// The base operation always runs its own search or replace as well, whatever the
			// result here.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}

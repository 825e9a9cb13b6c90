/*
 * Holds the ordered list of recipe variables and gives typed, name-based access to it on top of
 * DhBasisObjectenLijst. Binary and XML storage wrap the base list data with a version tag, and the
 * text form encloses each variable between fixed start and end lines. A usage check runs in three
 * steps: StartGebruikOnderzoek clears every IsGebruikt flag, Controleer marks names as they are
 * met, and RapporteerGebruikOnderzoek turns quotes, duplicates and unmarked variables into
 * results. InitialiseerWaarden prepares each Waarde before use, clearing non-inputs, turning
 * document references into working objects and creating empty outputs.
 */
using System;
using System.IO;
using System.Xml;
using LorsaLin;

namespace FenteNia
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhReVariabelen : DhBasisObjectenLijst, IFenteNia.IDhReVariabelen
	{
		/// <summary>
		/// Passed to the XML helpers both when creating and when reading the element, so a change
		/// here affects both directions.
		/// </summary>
		const string mKlasseNaam = "FenteNia.DhReVariabelen";

		/// <summary>
		/// Exact text of the lines that open and close the variable block in the text form; the
		/// static Is checks compare against these, so changing them stops previously written text
		/// from being recognised.
		/// </summary>
		const string mTekstVariabelenStart = "<Variabelen>";
		const string mTekstVariabelenEinde = "</Variabelen>";

		// Constructies
		// ============
		public DhReVariabelen()
            : base()
        {
        }

        public DhReVariabelen(DhReVariabelen Objecten)
			: base(Objecten)
		{
		}

		public DhReVariabelen(int Aantal)
            : base(Aantal)
        {
        }

		public override IDhBasisObject Copy()
        {
            return new DhReVariabelen(this);
        }

		// Serialize en Deserialize methodes
		// =================================
		public override void Write(BinaryWriter Bestand)
		{
			// Schrijf eerst het versienummer
			// ------------------------------
			Int32 Versie = 1;
			// The version number comes before the base list data, and Read expects exactly this
			// layout.
			Bestand.Write(Versie);

			// Schrijf nu de gegevens weg
			// --------------------------
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			// Lees eerst het versienummer
			// ---------------------------
			Int32 Versie = Bestand.ReadInt32();

			// Controleer het versienummer
			// ---------------------------
			if (Versie < 1 || Versie > 1)
			{
				// Only version 1 exists, so any other value stops reading with a DhException
				// before the base data is touched.
				throw new LorsaLin.DhException("Versienummer bij lezen van DhReVariabelen onjuist");
			}

			// Lees nu het bestand in
			// ----------------------
			if (Versie >= 1) base.Read(Bestand);
		}

		// Xml serialize en deserialize methodes
		// =====================================
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, 1);

			// The base list is written inside the new element, which is why XmlRead hands that
			// element's first child to the base reader.
			base.XmlWrite(Element);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

			// The base list data is expected as the first child node of this element, mirroring
			// XmlWrite.
			if (Versie >= 1) base.XmlRead(Element.ChildNodes[0]);
		}

		// Dump
		// ====
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReVariabelen");
			Console.Write("Variabelen: ");

			base.Dump();
		}

		/// <summary>
		/// Writes the start line at level Nivo, then each variable through its own Write one level
		/// deeper, then the end line at level Nivo again.
		/// </summary>
		public void Write(TextWriter Schrijver, int Nivo)
		{
			Schrijver.WriteTabs(Nivo);
			Schrijver.WriteLine(mTekstVariabelenStart);

			for (int Teller1 = 0; Teller1 < this.Count; Teller1++)
			{
				this[Teller1].Write(Schrijver, Nivo + 1);
			}

			Schrijver.WriteTabs(Nivo);
			Schrijver.WriteLine(mTekstVariabelenEinde);
		}

		// Object methodes
		// ===============
		public DhReVariabele this[int Index]
		{
			// Casts the base entry, so an element that is not a DhReVariabele raises
			// InvalidCastException.
			get => (DhReVariabele)base[Index];
			set => base[Index] = value;
		}

		public DhReVariabele this[Guid ObjectId]
		{
			get => (DhReVariabele)base[ObjectId];
			set => base[ObjectId] = value;
		}

		// Eigenschap VariabeleNaam
		// ========================
		public DhReVariabele this[string Naam]
		{
			get
			{
				// Returns the first variable whose name matches under DhBasisVariabelen.Compare,
				// or null when none does, so callers must check for null.
				int Idx = this.IndexOf(Naam);

				if (Idx < 0) return null;
				return (DhReVariabele)base[Idx];
			}
		}

		// Vergelijken
		// ===========
		public bool ReceptEquals(DhReVariabelen Vars)
		{
			// Comparison is by position: counts must be equal and variable V is compared only with
			// variable V of the other list, so the same variables in another order are not equal.
			if (this.Count != Vars.Count) return false;

			for (int V = 0; V < this.Count; V++)
			{
				if (!this[V].ReceptEquals(Vars[V])) return false;
			}
			return true;
		}

		// Collection methodes
		// ===================
		public DhReVariabele Last
		{
			get => (DhReVariabele)base.Last;
			set => base.Last = value;
		}

		int IFenteNia.IDhReVariabelen.Count
		{
			get { return base.Count; }
		}

		/// <summary>
		/// Hides the base IndexOf(string) so that name lookups use the recipe-specific comparison
		/// below.
		/// </summary>
		public new int IndexOf(string Naam)
		{
			return IndexOf(Naam, 0);
		}

		public int IndexOf(string Naam, int Vanaf)
		{
			// Zoek het object met de opgegeven naam
			// -------------------------------------
			for (int Teller1 = Vanaf; Teller1 < base.Count; Teller1++)
			{
				// Linear scan from Vanaf to the end that returns the first match;
				// RapporteerGebruikOnderzoek uses Vanaf to look only past the current variable.
				if (DhBasisVariabelen.Compare(this[Teller1].Naam, Naam) == 0)
				{
					return Teller1;
				}
			}

			// Object niet gevonden
			// --------------------
			return -1;
		}

		public int Add(DhReVariabele Object)
        {
            return base.Add(Object);
        }

		public void AddRange(DhReVariabelen Objecten)
        {
            base.AddRange(Objecten);
        }

		public void AddRange(DhReVariabelen Objecten, int StartIndex, int Aantal)
		{
			base.AddRange(Objecten, StartIndex, Aantal);
		}

		public void Insert(int Index, DhReVariabele Object)
		{
			base.Insert(Index, Object);
		}

		public void InsertRange(int Index, DhReVariabelen Objecten, int StartIndex, int Aantal)
		{
			base.InsertRange(Index, Objecten, StartIndex, Aantal);
		}

		// Overige methodes
		// ================

		// GeefWaarde: Geeft de waarde uit een invoervariabele
		public object GeefWaarde(String VarNaam)
		{
			// Zoek nu de waarde
			// -----------------
			DhReVariabele InvoerVar = this[VarNaam];

			// Controleer de uitkomst
			// ----------------------
			if (InvoerVar == null) return null;
			// A missing variable and a variable whose value is null both give null, so the result
			// alone cannot tell them apart.
			return InvoerVar.Waarde;
		}

		// Routines voor het controleren van het gebruik
		// =============================================
		public void StartGebruikOnderzoek()
		{
			// Must run before the Controleer calls of a usage check, otherwise flags left from an
			// earlier check are reported as still in use.
			for (Int32 Teller1 = 0; Teller1 < this.Count; Teller1++)
			{
				this[Teller1].IsGebruikt = false;
			}
		}

		public void RapporteerGebruikOnderzoek(DhResultaten Resultaten)
		{
			// Each variable can add up to three results, one per check below, and Resultaten only
			// grows.
			for (Int32 Teller1 = 0; Teller1 < this.Count; Teller1++)
			{
				// Controleer of de variabele een " bevat
				// --------------------------------------
				if (this[Teller1].Naam.Contains("\""))
				{
					// A name containing a double quote is reported whatever the outcome of the
					// other two checks.
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Resultaat = false;
					Resultaat.Melding += this[Teller1].Naam + " variabele bevat een \" wat niet is toegestaan.";
					Resultaat.Object = this[Teller1];
					Resultaten.Add(Resultaat);
				}

				// Controleer of de variabele dubbel is
				// ------------------------------------
				if (this.IndexOf(this[Teller1].Naam, Teller1 + 1) >= 0)
				{
					// The search starts after the current index, so only earlier occurrences
					// report: for names A, B, A the variable at 0 is reported and the one at 2 is
					// not; with three equal names the first two report.
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Resultaat = false;
					Resultaat.Melding += this[Teller1].Naam + " variabele komt dubbel voor.";
					Resultaat.Object = this[Teller1];
					Resultaten.Add(Resultaat);
				}

				// Controleer of de variabele wordt gebruikt
				// -----------------------------------------
				if (!this[Teller1].IsGebruikt)
				{
					// Controleer marks only the first variable with a given name, so a later
					// duplicate is also reported as unused even when the name is in use.
					DhResultaat Resultaat = new DhResultaat();
					Resultaat.Resultaat = false;
					Resultaat.Melding += this[Teller1].Naam + " variabele wordt niet gebruikt.";
					Resultaat.Object = this[Teller1];
					Resultaten.Add(Resultaat);
				}
			}
		}

		/// <summary>
		/// Builds a new list of the variables marked IsGebruikt, in their original order;
		/// meaningful only after a usage check has set the flags.
		/// </summary>
		public DhReVariabelen GeefGebruikteVariabelen()
		{
			DhReVariabelen Vars = new DhReVariabelen();

			for (int V = 0; V < this.Count; V++)
			{
				if (this[V].IsGebruikt) Vars.Add(this[V]);
			}

			return Vars;
		}

		public bool Controleer(string VariabeleNaam)
		{
			// Zoek de variabele en markeer deze als gebruikt
			// ----------------------------------------------
			int VariabeleIndex = this.IndexOf(VariabeleNaam);

			// An unknown name returns false without changing any flag; for a known name only the
			// first match is marked.
			if (VariabeleIndex < 0) return false;
			this[VariabeleIndex].IsGebruikt = true;

			return true;
		}

		// InitialiseerWaarde: Model initialiseren door alle uitvoervariabelen leeg te maken
		//                     alle rekeneninvoerwaarden overeenkomstig de mapping
		public void InitialiseerWaarden()
		{
			// Each Waarde is rebuilt: an input keeps its value after the per-type conversion
			// below, a non-input is cleared, and an output that is not an input may then get a
			// fresh empty object.
			for (Int32 Teller1 = 0; Teller1 < this.Count; Teller1++)
			{
				object Waarde = this[Teller1].Waarde;

				if (this[Teller1].IsInvoer)
				{
					// A null input value skips conversion and stays null; types without a case
					// below keep their value unchanged.
					if (Waarde != null)
					{
						switch (this[Teller1].WaardeType)
						{
							case eItemWaardeType.DhGeometrie:
								{
									// Controleer of er getransformeerd moet worden
									// -------------------------------------------
									if (Waarde is DhDocument.DhBasisDocumentReferentie)
									{
										// Transformeer de waarde naar een referentie naar de actieve geometrie
										// --------------------------------------------------------------------
										if ((Waarde as DhDocument.DhBasisDocumentReferentie).Document is DhGeometrie.DhGeDocument)
										{
											// Only a reference to a geometry document with
											// DhGeInhoud content is replaced, by a new
											// DhGeGeometrie on that content's container; any other
											// reference stays as it is.
											DhGeometrie.DhGeInhoud Inhoud = (((Waarde as DhDocument.DhBasisDocumentReferentie).Document as DhGeometrie.DhGeDocument).Inhoud as DhGeometrie.DhGeInhoud);

											if (Inhoud != null)
											{
												Waarde = new DhGeometrie.DhGeGeometrie(Inhoud.Container);
											}
										}
									}
									else
									{
										// De referentie wordt gekopieerd
										// ------------------------------
										if (Waarde is DhGeometrie.DhGeGeometrie)
										{
											// A direct geometry value is replaced by a new
											// DhGeGeometrie constructed from it, a different
											// object from the one supplied.
											Waarde = new DhGeometrie.DhGeGeometrie(Waarde as DhGeometrie.DhGeGeometrie);
										}
									}
									break;
								}
							case eItemWaardeType.DhAfbeeldStijl:
								{
									// Controleer of deze getransformeerd moeten worden
									// ------------------------------------------------
									if (Waarde is DhDocument.DhBasisDocumentReferentie)
									{
										// Maak van de afbeeldstijl document een afbeeldstijldefinitie in geometrie gedrag
										// -------------------------------------------------------------------------------
										if ((Waarde as DhDocument.DhBasisDocumentReferentie).Document is DhAfbeeldstijl.DhAfbeeldstijlDocument)
										{
											DhAfbeeldstijl.DhAfbeeldstijlDocument AfbeelDoc = ((Waarde as DhDocument.DhBasisDocumentReferentie).Document as DhAfbeeldstijl.DhAfbeeldstijlDocument);
											DhGeometrie.DhGeInhoud Inhoud = AfbeelDoc.Inhoud as DhGeometrie.DhGeInhoud;

											if (Inhoud != null)
											{
												// Built from the style document's file name and the
												// afbeeldstijl definitions of its geometry
												// container; nothing changes when the content is not
												// DhGeInhoud.
												Waarde = new DhGeometrie.DhGeAfbeeldstijlDefinitie(AfbeelDoc.BestandsNaam, Inhoud.Container.AfbeeldDefinities);
											}
										}
									}
									else
									{
										// Maak van de geometrie een afbeeldstijldefinitie in geometrie gedrag
										// -------------------------------------------------------------------
										if (Waarde is DhGeometrie.DhGeGeometrie)
											Waarde = new DhGeometrie.DhGeAfbeeldstijlDefinitie("", (Waarde as DhGeometrie.DhGeGeometrie).AfbeeldDefinities);
										else
										{
											// De referentie wordt gekopieerd
											// ------------------------------
											if (Waarde is DhGeometrie.DhGeAfbeeldstijlDefinitie)
											{
												// An existing definition is rebuilt from itself,
												// while a plain geometry above yields a definition
												// with an empty name holding that geometry's
												// AfbeeldDefinities.
												Waarde = new DhGeometrie.DhGeAfbeeldstijlDefinitie(Waarde as DhGeometrie.DhGeAfbeeldstijlDefinitie);
											}
										}
									}
									break;
								}
							case eItemWaardeType.DhBestek:
								{
									// Controleer of deze getransformeerd moeten worden
									// ------------------------------------------------
									if (Waarde is DhDocument.DhBasisDocumentReferentie)
									{
										// Transformeer de waarde naar een referentie naar bestek regels in het bestek
										// --------------------------------------------------------------------------
										if ((Waarde as DhDocument.DhBasisDocumentReferentie).Document is BelroRia.BelroRiaDocument)
										{
											BelroRia.DhBestekRegels BekRegels = ((Waarde as DhDocument.DhBasisDocumentReferentie).Document as BelroRia.BelroRiaDocument).Inhoud as BelroRia.DhBestekRegels;

											if (BekRegels != null)
											{
												// Only a reference to a BelroRia document whose
												// content is DhBestekRegels becomes a new
												// DhBestekRegels built from those rules.
												Waarde = new BelroRia.DhBestekRegels(BekRegels);
											}
										}
									}
									else
									{
										// De referentie wordt gekopieerd
										// ------------------------------
										if (Waarde is BelroRia.DhBestekRegels)
										{
											Waarde = new BelroRia.DhBestekRegels(Waarde as BelroRia.DhBestekRegels);
										}
									}
									break;
								}
							// Dates are replaced by their string form from
							// DhWaarde.WaardeToString, so after initialisation a date input holds
							// a string rather than the original value.
							case eItemWaardeType.DhDatum:
								{
									// Kopieer de waarde naar een string om de datum correct te laten meereizen
									// ------------------------------------------------------------------------
									Waarde = DhWaarde.WaardeToString(eItemWaardeType.DhDatum, Waarde);
									break;
								}
							case eItemWaardeType.DhOnbepaald:
								{
									// Controleer of deze getransformeerd moeten worden
									// ------------------------------------------------
									if (DhReVerzameling.IsVerzameling(Waarde))
									{
										// Kopieer de verzameling
										// ----------------------
										DhReVerzameling Verzameling = new DhReVerzameling(Waarde);
										// Only a value that DhReVerzameling.IsVerzameling accepts
										// is replaced, by a Copy of a DhReVerzameling wrapped
										// around it; other undetermined values are kept.
										Waarde = Verzameling.Copy();
									}
									break;
								}
						}
					}
				}
				else
				{
					// Every non-input starts from null, whatever it held before.
					Waarde = null;
				}

				// Controleer voor uitvoervariabelen die geen invoer zijn of het object aangemaakt moet worden
				// ------------------------------------------------------------------------------------------
				if (!this[Teller1].IsInvoer && this[Teller1].IsUitvoer)
				{
					// Only geometry and bestek outputs get an empty object to fill; other
					// output-only types stay null, and a variable that is both input and output
					// skips this and keeps its input value.
					switch (this[Teller1].WaardeType)
					{
						case eItemWaardeType.DhGeometrie:
							{
								// Maak een leeg geometriedocument
								// -------------------------------
								Waarde = new DhGeometrie.DhGeGeometrie();
								break;
							}
						case eItemWaardeType.DhBestek:
							{
								// Maak een leeg bestekdocument
								// ----------------------------
								Waarde = new BelroRia.DhBestekRegels();
								break;
							}
					}
				}
				// Written back even when unchanged, so a non-input always ends with null or a
				// fresh empty object.
				this[Teller1].Waarde = Waarde;
			}
		}

		// Routines om de regels van receptvariabele te hernummeren
		// ========================================================
		public void Hernummer()
		{
			for (Int32 Teller1 = 0; Teller1 < this.Count; Teller1++)
			{
				// Sets each Index to its position, e.g. after removing B from A, B, C the variable
				// C gets Index 1; needed after any insert or removal to keep Index matching the
				// list order.
				this[Teller1].Index = Teller1;
			}
		}

		// Statische routines
		// ==================
		public static bool IsTekstVariabelenStart(int Versie, String Regel)
		{
			// Versie is not used and the match is exact, so the line must be passed without the
			// leading indentation that Write puts before the tag.
			return Regel == mTekstVariabelenStart;
		}

		public static bool IsTekstVariabelenEinde(int Versie, String Regel)
		{
			return Regel == mTekstVariabelenEinde;
		}
	}
}

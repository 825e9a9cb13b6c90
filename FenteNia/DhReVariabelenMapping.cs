/*
 * Keeps a list of DhReVariabeleMapping entries, each pairing a recipe variable name (Bron) with a
 * target name (Doel), and looks entries up by Bron ignoring case and surrounding square brackets.
 * Binary reading accepts three layouts: versions 1 and 2 hold explicit Bron/Doel string pairs,
 * while version 3, the one written, defers to the base list. MergeVariabelen brings the list in
 * line with a recipe document, dropping mappings for variables that are gone or neither input nor
 * output and adding empty-target mappings for new ones.
 */
using System;
using System.IO;
using System.Xml;
using LorsaLin;

namespace FenteNia
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhReVariabelenMapping : DhBasisObjectenLijst, IFenteNia.IDhReVariabelenMapping
	{
		const string mKlasseNaam = "FenteNia.DhReVariabelenMapping";

		// Constructies
		// ============
		public DhReVariabelenMapping()
            : base()
        {
        }

        public DhReVariabelenMapping(DhReVariabelenMapping Objecten)
			: base(Objecten)
		{
		}

		public DhReVariabelenMapping(int Aantal)
            : base(Aantal)
        {
        }

		public override IDhBasisObject Copy()
		{
            return new DhReVariabelenMapping(this);
        }

		// Serialize en Deserialize methodes
		// =================================
		public override void Write(BinaryWriter Bestand)
		{
			// Schrijf eerst het versienummer
			// ------------------------------
			Int32 Versie = 3;
			// Writing always uses version 3, so the older pair layouts are only ever read.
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
			if (Versie < 1 || Versie > 3)
			{
				throw new LorsaLin.DhException("Versienummer bij lezen van DhReVariabelenMapping onjuist");
			}

			// Lees nu het bestand in
			// ----------------------
			if (Versie >= 1 && Versie <= 2)
			{
				this.Clear();

				// Older layouts hold a count, then for each entry the Bron and Doel strings, which
				// are read into the list cleared just above.
				Int32 Aantal = Bestand.ReadInt32();

				for (Int32 Teller1 = 0; Teller1 < Aantal; Teller1++)
				{
					// Objecten inlezen
					// ----------------
					String Bron = Bestand.ReadString();
					String Doel = Bestand.ReadString();

					// Object opslaan
					// --------------
					DhReVariabeleMapping Mapping = new DhReVariabeleMapping();
					Mapping.Bron = Bron;
					Mapping.Doel = Doel;
					this.Add(Mapping);

					// Bij versie 2 de DhBasisObject lezen
					// -----------------------------------
					if (Versie == 2)
					{
						// Version 2 stores a base-object record after each pair, which has to be
						// read here to keep the stream positioned on the next pair.
						DhBasisObject BasisObj = new DhBasisObject();
						BasisObj.Read(Bestand);
						ObjectId = BasisObj.ObjectId;
					}
					else
					{
						ObjectId = Guid.NewGuid();
					}
				}
			}

			// Lees nu het bestand in
			// ----------------------
			if (Versie >= 3) base.Read(Bestand);
		}

		// Xml serialize en deserialize methodes
		// =====================================
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// The XML version is 1, independent of the binary version 3.
			DhXml.XmlWriteVersion(Element, 1);

			base.XmlWrite(Element);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

			if (Versie >= 1) base.XmlRead(Element.ChildNodes[0]);
		}

		// Dump
		// ====
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReVariabelenMapping");
			Console.Write("Variabele Mappings: ");

			base.Dump();
		}

		/// <summary>
		/// Writes each mapping at the same level Nivo, with no enclosing start and end lines,
		/// unlike the variable list.
		/// </summary>
		public void Write(TextWriter Schrijver, int Nivo)
		{
			for (int i = 0; i < this.Count; i++)
			{
				this[i].Write(Schrijver, Nivo);
			}
		}

		// Object methodes
		// ===============
		public DhReVariabeleMapping this[int Index]
		{
			get => (DhReVariabeleMapping)base[Index];
			set => base[Index] = value;
		}

		
		// Eigenschap VariabeleNaam
		// ========================
		public string this[string Bron]
		{
			get
			{
				// The getter returns the Doel of the first match, or null if no Bron matches; the
				// setter throws instead of adding, so new entries need Add.
				int Idx = IndexOf(Bron);

				if (Idx < 0) return null;
				return this[Idx].Doel;
			}
			set
			{
				int Idx = IndexOf(Bron);

				if (Idx < 0) throw new DhException("Index bestaat niet in DhReVariabelenMapping");
				this[Idx].Doel = value;
			}
		}

		// Collection methodes
		// ===================
		public int IndexOf(string Bron)
		{
			char[] CharsToTrim = new char[2] { '[', ']' };
			string BronTrim = Bron.Trim(CharsToTrim);
			
			for (int i = 0; i < this.Count; i++)
			{
				// Brackets are stripped only at the ends and case is ignored, so "[Lengte]",
				// "Lengte]" and "lengte" all find the same entry.
				if (string.Compare(this[i].Bron.Trim(CharsToTrim), BronTrim, true) == 0) return i;
			}
			return -1;
		}

		public void MergeVariabelen(FenteNiaDocument ReceptDocument)
		{
			DhReRecept Recept = ReceptDocument.Inhoud as DhReRecept;

			// Nothing happens when the document's content is not a DhReRecept.
			if (Recept == null) return;

			// Eerst oude variabelen en die niet meer zijn gedefinieerd of van het verkeerde type zijn verwijderen
			// ---------------------------------------------------------------------------------------------------
			for (int i = this.Count - 1; i >= 0; i--)
			{
				// Walks backwards so RemoveAt does not shift entries still to be visited.
				DhReVariabeleMapping Uit = this[i];

				// Zoek variable op naam
				// ---------------------
				DhReVariabele ReVar = Recept.Variabelen[Uit.Bron];

				// Als type niet juist is dit dan ook delete
				// -----------------------------------------
				if (ReVar != null && !ReVar.IsInvoer && !ReVar.IsUitvoer)
				{
					// A variable that is neither input nor output counts as missing, so its
					// mapping is removed.
					ReVar = null;
				}

				// De verkeerde verwijderen
				// ------------------------
				if (ReVar == null) this.RemoveAt(i);
			}
			
			// Nieuwe toevoegen
			// ----------------
			for (int Teller1 = 0; Teller1 < Recept.Variabelen.Count; Teller1++)
			{
				DhReVariabele ReVar = Recept.Variabelen[Teller1];

				if (ReVar.IsInvoer || ReVar.IsUitvoer)
				{ 
					// Controleer of de variabele bestaat
					// ----------------------------------
					if (this[ReVar.Naam] == null)
					{
						// Only input and output variables without a mapping are added, with an
						// empty Doel, after the existing entries.
						Add(ReVar.Naam, "");
					}
				}
			}
		}

		// Toevoegen en verwijderen van deze variabele mappings
		// ======================================================
		public void Add(string Bron, string Doel)
		{
			// The duplicate check goes through IndexOf, so a Bron that differs only in case or
			// brackets also counts as existing and throws.
			if (this.IndexOf(Bron) >= 0)
				throw new DhException("Bron bestaat al in DhReVariabelenMapping");

			DhReVariabeleMapping Var = new DhReVariabeleMapping();
			Var.Bron = Bron;
			Var.Doel = Doel;
			Add(Var);
		}

		public void Add(DhReVariabeleMapping VarMap)
		{
			// Adds without any duplicate check, unlike Add(string, string).
			base.Add(VarMap);
		}

		public void RemoveAt(string Bron)
		{
			int Idx = IndexOf(Bron);
			// An unknown Bron throws rather than being ignored.
			if (Idx < 0)
				throw new DhException("Bron bestaat niet in DhReVariabelenMapping");

			base.RemoveAt(Idx);
		}
	}
}

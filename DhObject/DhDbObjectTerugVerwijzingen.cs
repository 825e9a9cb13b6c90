using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using LorsaLin;

namespace DhObject
{
	/// <summary><para>
	/// De klasse DhDbObjectTerugVerwijzingen is een object dat een aantal DhTerugverwijzingen kan opnemen,
	/// als lijst.</para></summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhDbObjectTerugVerwijzingen : DhBasisObjectenLijst
	{
		private static string mKlasseNaam = "DhObject.DhDbObjectTerugVerwijzingen";
		private bool mIsCompleet;

		/// <summary>
		/// Constructor van de klasse waarbij geen DhReferentie object hoeft te worden opgegeven
		/// </summary>
		///
		public DhDbObjectTerugVerwijzingen() : base()
		{
			// A new list starts incomplete, so indexing and adding throw until the model or this
			// list is complete.
			mIsCompleet = false;
		}

		/// <summary>
		/// Copy Constructor van de klasse
		/// </summary>
		///
		/// <param name="Object">
		/// De te kopieeren DhDbObjectTerugVerwijzingen
		/// </param>
		///
		/// <remarks>
		/// De kopieerfunctie kopieert niet de bestandsreferenties, alleen de geladen gegevens.
		/// </remarks>
		///
		public DhDbObjectTerugVerwijzingen(DhDbObjectTerugVerwijzingen Object) : base(Object)
		{
			ObjectId	= Object.ObjectId;
			// The completeness flag is carried over so a copy of a loaded list stays usable.
			mIsCompleet	= Object.mIsCompleet;
		}

		/// <summary>
		/// Constructor van de klasse waarbij de te alloceren lengte van de lijst met DhDbObjectTerugverwijzingen wordt opgegeven
		/// </summary>
		///
		/// <param name="Aantal">
		/// Het aantal te alloceren DhDbObjectTerugverwijzingen
		/// </param>
		public DhDbObjectTerugVerwijzingen(int Aantal) : base(Aantal)
		{
			mIsCompleet = false;
		}

		/// <summary>
		/// Constructor van de klasse waarbij het Guid van de object waarnaar wordt verwezen is
		/// opgegeven.
		/// </summary>
		///
		/// <param name="ObjectGuid">
		/// De ObjectGuid van het DhDbObject waarnaar verwezen wordt
		/// </param>
		public DhDbObjectTerugVerwijzingen(Guid ObjectGuid)
		{
			// This constructor takes no base(...) call, so the parameterless base constructor
			// runs.
			ObjectId	= ObjectGuid;
			mIsCompleet = false;
		}

		/// <summary>
		/// Constructor van de klasse waarbij het Guid van de object waarnaar wordt verwezen is
		/// opgegeven.
		/// </summary>
		///
		/// <param name="ObjectGuid">
		/// De ObjectGuid van het DhDbObject waarnaar verwezen wordt
		/// </param>
		/// <param name="TerugVerwijzingen">
		/// Lijst met terugverwijzingen waarmee de lijst wordt aangevuld
		/// </param>
		public DhDbObjectTerugVerwijzingen(Guid ObjectGuid, DhTerugVerwijzingenLijst TerugVerwijzingen) : this(ObjectGuid)
		{
			int Index;

			for(Index = 0; Index < TerugVerwijzingen.Count; Index++)
			{
				// Items are added through the typed Add below, so each one must point to
				// ObjectGuid and the model must be complete at this point, since mIsCompleet is
				// still false.
				Add((DhBasisObject)(TerugVerwijzingen[Index]));
			}
			// Set only after all items are added, because the list now holds the full given set.
			mIsCompleet = true;
		}

		/// <summary>
		/// Geeft de ouder in de boomstructuur; deze implementatie retourneert altijd een lege Guid.
		/// </summary>
		public Guid BoomOuder
		{
			get
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Geeft de naam; deze implementatie retourneert altijd een lege string.
		/// </summary>
		public string Naam
		{
			get
			{
				return "";
			}
		}

		/// <summary>
		/// Geeft true als de terugverwijzingen compleet zijn geladen en false als
		/// ze nog incompleet zijn. Onder incompleet wordt bedoeld dat het model,
		/// waartoe deze terugverwijzingen behoren, ook incompleet is.
		/// </summary>
		public bool IsCompleet
		{
			get
			{
				return mIsCompleet;
			}
		}

		/// <summary>
		/// Geeft het DhModel waartoe dit DhDbObjectTerugVerwijzingen behoort
		/// </summary>
		public DhModel Model
		{
			get
			{
				// The list is assumed to sit two levels under the model; if Ouder is null this
				// throws, and if the grandparent is not a DhModel, Model is null and the
				// completeness checks throw.
				return Ouder.Ouder as DhModel;
			}
		}

		/// <summary>
		/// Geeft door indexeren de terugverwijzing behorend bij het opgegeven index
		/// </summary>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		new public DhTerugVerwijzingen this[int Index]
		{
			get
			{
				DhTerugVerwijzingen	Waarde;

				Waarde = base[Index] as DhTerugVerwijzingen;

				// Access is allowed when either the list or the whole model is complete; a partly
				// loaded list would otherwise give a misleading view.
				if((IsCompleet == false) && (Model.IsCompleet == false))
				{
					throw new DhException("Door terugverwijzingen lopen mag alleen als ze compleet zijn");
				}

				return Waarde;
			}

			set
			{
				if((IsCompleet == false) && (Model.IsCompleet == false))
				{
					throw new DhException("Door terugverwijzingen lopen mag alleen als ze compleet zijn");
				}

				base[Index] = value;
			}
		}

		/// <summary>
		/// Last
		/// </summary>
		///
		/// <remarks>
		/// De index hiervan is de index van het laatste teruggelezen DhDbObjectTerugVerwijzingen
		/// </remarks>
		public new DhTerugVerwijzingen Last
		{
			get
			{
				// On an empty list Count - 1 is -1, which goes to the indexer with an invalid
				// index.
				return this[Count - 1];
			}
			set
			{
				this[Count - 1] = value;
			}
		}

		/// <summary>
		/// Legt een DhDbObjectTerugVerwijzingen achter aan de lijst
		/// </summary>
		/// <param name="Object">Een te legen DhDbObjectTerugVerwijzingen</param>
		/// <returns>De positie waarin geschreven is, altijd het laatste element</returns>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		///
		/// <remarks>
		/// De ingelegde DhDbObjectTerugVerwijzingen wordt geheel gekopieerd naar deze lijst.
		/// Na terugkeer kan de in te leggen DhDbObjectTerugVerwijzingen worden vrijgegegven.
		/// </remarks>
		public virtual int Add(DhTerugVerwijzingen Object)
		{
			// Every back-reference in this list must point at the same object as the list itself.
			if(Object.Referentie.ObjectId != ObjectId)
			{
				throw new DhException("Terugverwijzingen van object moeten hetzelfde referentie object id hebben");
			}

			if((Model.IsCompleet == false) && (IsCompleet == false))
			{
				throw new DhException("Aan terugverwijzingen toevoegen mag alleen als ze compleet zijn");
			}

			return base.Add(Object);
		}

		/// <summary>
		/// Inlegen van een bereik DhDbObjectTerugVerwijzingen
		/// </summary>
		/// <param name="Objecten">De in te leggen DhDbObjectTerugVerwijzingen</param>
		///
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		///
		/// <remarks>
		/// De ingelegde DhDbObjectTerugVerwijzingen worden gekopieerd naar deze lijst.
		/// Na terugkeer kunnen de in te leggen DhDbObjectTerugVerwijzingen worden
		/// vrijgegegven.
		/// </remarks>
		public virtual void AddRange(DhDbObjectTerugVerwijzingen Objecten)
		{
			// All items are checked before any is added, so a mismatch leaves this list unchanged.
			for(int Index = 0; Index < Objecten.Count; Index++)
			{
				if(Objecten[Index].Referentie.ObjectId != ObjectId)
				{
					throw new DhException("Terugverwijzingen van object moeten hetzelfde referentie object id hebben");
				}

				if((Model.IsCompleet == false) && (IsCompleet == false))
				{
					throw new DhException("Aan terugverwijzingen toevoegen mag alleen als ze compleet zijn");
				}
			}

			base.AddRange(Objecten);
		}

		/// <summary>
		/// Inlegen van een bereik uit een andere DhDbObjectTerugVerwijzingen
		/// </summary>
		/// <param name="Objecten">De in te leggen DhDbObjectTerugVerwijzingen</param>
		/// <param name="StartIndex">Index in Objecten vanaf waar moet worden ingelegd</param>
		/// <param name="Aantal">Aantal in te leggen waarden</param>
		///
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		///
		/// <remarks>
		/// De ingelegde DhDbObjectTerugVerwijzingen worden gekopieerd naar deze lijst.
		/// Na terugkeer kunnen de in te leggen DhDbObjectTerugVerwijzingen worden vrijgegegven.
		/// </remarks>
		public virtual void AddRange(DhDbObjectTerugVerwijzingen Objecten, int StartIndex, int Aantal)
		{
			// The check covers all of Objecten, not just the range StartIndex to StartIndex +
			// Aantal - 1 that is copied.
			for(int Index = 0; Index < Objecten.Count; Index++)
			{
				if(Objecten[Index].Referentie.ObjectId != ObjectId)
				{
					throw new DhException("Terugverwijzingen van object moeten hetzelfde referentie object id hebben");
				}

				if((Model.IsCompleet == false) && (IsCompleet == false))
				{
					throw new DhException("Aan terugverwijzingen toevoegen mag alleen als ze compleet zijn");
				}
			}

			for(int Index = 0; Index < Aantal; Index++)
			{
				// base.Add is used so the per-item checks are not repeated after the loop above.
				base.Add(Objecten[StartIndex + Index]);
			}
		}

		/// <summary>
		/// Legt een DhDbObjectTerugVerwijzingen in op een opgegeven index
		/// </summary>
		/// <param name="Index">De positie waarin de nieuwe te plaatsen DhDbObjectTerugVerwijzingen komt</param>
		/// <param name="Object">De in te leggen DhDbObjectTerugVerwijzingen</param>
		///
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		///
		/// <remarks>
		/// De ingelegde DhDbObjectTerugVerwijzingen wordt gekopieerd naar deze lijst.
		/// Na terugkeer kan de in te leggen DhDbObjectTerugVerwijzingen worden
		/// vrijgegegven.
		/// </remarks>
		public virtual void Insert(int Index, DhTerugVerwijzingen Object)
		{
			if(Object.Referentie.ObjectId != ObjectId)
			{
				throw new DhException("Terugverwijzingen van object moeten hetzelfde referentie object id hebben");
			}

			if((Model.IsCompleet == false) && (IsCompleet == false))
			{
				throw new DhException("Aan terugverwijzingen toevoegen mag alleen als ze compleet zijn");
			}

			base.Insert(Index, Object);
		}

		/// <summary>
		/// Legt een bereik uit een andere DhDbObjectTerugVerwijzingen in vanaf de opgegeven index
		/// </summary>
		/// <param name="Index">De positie waarin eerste nieuwe te plaatsen terugverwijzing komt</param>
		/// <param name="Objecten">De in te leggen DhDbObjectTerugVerwijzingen</param>
		/// <param name="StartIndex">Index in Objecten vanaf waar moet worden ingelegd</param>
		/// <param name="Aantal">Aantal in te leggen waarden</param>
		///
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij ongeldige aanroepen
		/// </exception>
		///
		/// <remarks>
		/// De ingelegde DhDbObjectTerugVerwijzingen wordt gekopieerd naar deze lijst.
		/// Na terugkeer kan de in te leggen DhDbObjectTerugVerwijzingen worden
		/// vrijgegegven.
		/// </remarks>
		public void InsertRange(int Index, DhDbObjectTerugVerwijzingen Objecten, int StartIndex, int Aantal)
		{
			for(int Index2 = 0; Index2 < Aantal; Index2++)
			{
				// Items go in one by one at increasing positions, so they keep their order; e.g.
				// Index 2, StartIndex 5, Aantal 3 puts Objecten[5..7] at positions 2..4.
				Insert(Index + Index2, Objecten[StartIndex + Index2]);
			}
		}

		/// <summary>
		/// Kopie van het object maken
		/// </summary>
		///
		/// <returns>
		/// De kopie die is gemaakt
		/// </returns>
		///
		/// <remarks>
		/// De kopieerfunctie kopieert <u>niet</u> de bestandsreferenties, alleen de geladen gegevens.
		/// </remarks>
		public override IDhBasisObject Copy()
		{
			return (new DhDbObjectTerugVerwijzingen(this));
		}

		/// <summary>
		/// Stelt vast of twee objecten qua inhoud, maar niet qua referenties,
		/// gelijk zijn.
		/// </summary>
		///
		/// <param name="Obj">
		/// Het te vergelijken object
		/// </param>
		///
		/// <returns>
		/// true als de objecten gelijk zijn, anders false
		/// </returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			DhDbObjectTerugVerwijzingen			DhTerugverwijzingen;

			DhTerugverwijzingen = Obj as DhDbObjectTerugVerwijzingen;

			if(DhTerugverwijzingen == null)
			{
				throw new DhException("Illegale aanroep van DhDbObjectTerugVerwijzingen.ContextEquals");
			}

			// Lists of different length are unequal; otherwise items are compared pairwise in
			// order.
			if(DhTerugverwijzingen.Count != Count)
			{
				return (false);
			}

			for(int Index = 0; Index < DhTerugverwijzingen.Count; Index++)
			{
				if(this[Index].ContextEquals(DhTerugverwijzingen[Index]) == false)
				{
					return (false);
				}
			}

			return (true);
		}

		/// <summary>
		/// Maak een kopie van dit object, maar pas de drawing context waarden toe
		/// </summary>
		///
		/// <returns>
		/// Kopie object
		/// </returns>
		public override IDhBasisObject ContextCopy()
		{
			DhDbObjectTerugVerwijzingen Kopie;

			// The copy gets no ObjectId and starts incomplete, so its Add checks apply to each
			// item.
			Kopie = new DhDbObjectTerugVerwijzingen(Count);

			for(int Index = 0; Index < Count; Index++)
			{
				Kopie.Add(this[Index].ContextCopy() as DhDbObject);
			}

			return (Kopie);
		}

		/// <summary>
		/// Vervang context specifieke gegevens in dit object met de overeenkomstige gegevens
		/// uit het opgegeven object
		/// </summary>
		///
		/// <param name="Obj">
		/// Het object waarvan de gegevens gebruikt moeten worden
		/// </param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			DhDbObjectTerugVerwijzingen Object;

			Object = Obj as DhDbObjectTerugVerwijzingen;

			if(Object == null)
			{
				throw new DhException("Illegale aanroep van DhDbObjectTerugVerwijzingen.ContextReplace");
			}

			// Items are matched by position; Obj must have at least as many items as this list.
			for(int Index = 0; Index < Count; Index++)
			{
				this[Index].ContextReplace(Object[Index]);
			}
		}

		/// <summary>
		/// Schrijf dit object naar een binair bestand als versie 1 data block
		/// </summary>
		///
		/// <param name="Bestand">BinaryWriter door wie opgeroepen om weg te schrijven</param>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij onjuiste aanroepen
		/// </exception>
		public override void Write(BinaryWriter Bestand)
		{
			int	Versie;

			Versie = 1;
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees dit object uit een binair bestand van een versie 1 data block
		/// </summary>
		///
		/// <param name="Bestand">BinaryReader door wie opgeroepen om van te lezen</param>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij onjuiste aanroepen
		/// </exception>
		public override void Read(BinaryReader Bestand)
		{
			int	Versie;

			Versie = Bestand.ReadInt32();
			if((Versie < 1) || (Versie > 1))
			{
				throw new DhException("Illegaal versienummer bij lezen van DhDbObjectTerugVerwijzingen");
			}

			if(Versie >= 1)
			{
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Schrijf dit object naar een XML file als een versie 1 XML element.
		/// </summary>
		///
		/// <param name="ParentNode">De XmlNode waaronder het Xml element wordt geschreven</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement ThisElement;

			ThisElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(ThisElement, 1);
			base.XmlWrite(ThisElement);
		}

		/// <summary>
		/// Lees het DhDbObjectTerugVerwijzingen object uit een XML file van een versie 1 XML element.
		/// </summary>
		///
		/// <param name="Node">De XmlNode waaruit de data moet worden gelezen</param>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij onjuiste aanroepen
		/// </exception>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			XmlElement ThisElement;

			// Set before base.XmlRead so that items added during reading pass the completeness
			// checks.
			mIsCompleet	= true;		// Als we vanuit XML laden dan is het hele model inclusief de terugverwijzingen in het geheugen gezet

			ThisElement = DhXml.XmlGetElement(Node);

			if(DhXml.XmlReadVersion(ThisElement, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(ThisElement.ChildNodes[0]);
			}
		}

		/// <summary>
		/// Hierdoor kunnen restanten worden ingelezen van opgesplitste gegevens. Lees het restant
		/// uit het bestand (alle referenties doorlopen) en hang die achter aan de nog teruglezen
		/// terugverwijzingen door de functie Add aan te roepen, inclusief voor elk element de check
		/// of er geen referenties aan worden toegevoegd.
		/// </summary>
		///
		/// <param name="Object">
		/// DhTerugverwijzingen met restant te lezen terugverwijzingen
		/// </param>
		public void LeesRestant(DhDbObjectTerugVerwijzingen Object)
		{
			// Set first so the Add calls below pass the completeness check even while the model is
			// incomplete.
			mIsCompleet = true;		// Als we vanuit andere bron laden dan is het hele model inclusief de terugverwijzingen in het geheugen gezet

			if(Object != null)
			{
				for(int Index = 0; Index < Object.Count; Index++)
				{
					DhTerugVerwijzingen	DhTerugverwijzing;

					DhTerugverwijzing = Object[Index];

					// Items are only appended while the model is incomplete; for a complete model
					// the remainder is skipped.
					if(Model.IsCompleet == false)
					{
						Add(DhTerugverwijzing);
					}
				}
			}
		}

		/// <summary>
		/// Geeft het object met een opgegeven Referentie en verwijzingstype uit de lijst met terugverwijzingen
		/// </summary>
		///
		/// <param name="Type">Verwijzingstype</param>
		/// <param name="Referentie">Referentie</param>
		///
		/// <returns>
		/// DhTerugverwijzingen met opgegeven Referentie en verwijzingstype, null als wordt niet gevonden
		/// </returns>
		public DhTerugVerwijzingen GeefTerugVerwijzingen(DhReferentie Referentie, eVerwijzingsType Type)
		{
			if((Model.IsCompleet == false) && (IsCompleet == false))
			{
				throw new DhException("Terugverwijzingen opvragen mag alleen als ze compleet zijn");
			}

			for(int Index = 0; Index < Count; Index++)
			{
				DhTerugVerwijzingen	TerugVerwijzing;

				TerugVerwijzing = this[Index];
				// The first match on both reference and type is returned; later duplicates are
				// never reached.
				if((TerugVerwijzing.Referentie.Equals(Referentie)) && (TerugVerwijzing.VerwijzingsType == Type))
				{
					return TerugVerwijzing;
				}
			}

			return null;
		}
	}
}

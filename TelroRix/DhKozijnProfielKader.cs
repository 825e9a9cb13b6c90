/*
 * Turns one catalogue instance into a list of frame profiles that carry a rebate B fit next to the
 * rebate A and Gat fits they use through the base class. Maak is the entry point. With variable
 * fits it builds a profile for every pairing of rebate A and rebate B build-up options whose
 * ranges stay valid. Otherwise it lets SplitsSponningen split each fit of type Binnen|Buiten into
 * two profiles. The rebate B fit lives in mPasvormSponningB: the instance constructor makes it,
 * the copy constructor carries it, and Omkeren, VerwijderOmkeerbaar, Equals and HeeftPasvormen all
 * act on it. Several properties read flags and sizes straight from instance items looked up by
 * fixed Guid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using CYMELIA;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
	/// <summary>
	/// Frame profile with rebate B added to the rebate A and Gat fits; the debugger shows it by
	/// Naam.
	/// </summary>
	[DebuggerDisplay("{Naam}")]
	public class DhKozijnProfielKader : DhKozijnProfielFrame
	{
		#region Variabelen
		/// <summary>
		/// Element name that XmlWrite creates for this class; XmlRead does not check it.
		/// </summary>
		private const string mKlasseNaam = "TelroRix.DhKozijnProfielKader";
		/// <summary>
		/// Version that XmlWrite writes on the element; XmlRead does not read it back here.
		/// </summary>
		private const int mKlasseVersie = 1;
		/// <summary>
		/// Rebate B fit, or null when none was made or copied, so the uses in this class test for
		/// null or go through HeeftPasvormSponningB first.
		/// </summary>
		private DhKozijnPasvorm mPasvormSponningB;
		#endregion Variabelen

		#region Constructors
		/// <summary>
		/// Restores a profile from XML; see XmlRead for which node is actually read.
		/// </summary>
		public DhKozijnProfielKader(XmlNode ParentNode)
		{
			XmlRead(ParentNode);
		}
		/// <summary>
		/// De constructor wordt tevens gebruikt voor het converteren van een instantie principe<br/>
		/// naar een DhKozijnProfielKader.
		/// </summary>
		/// <param name="instantie"></param>
		private DhKozijnProfielKader(DhInstantie instantie)
			: base(instantie)
		{
			//pasvorm sponning B.
			mPasvormSponningB = DhKozijnPasvorm.Maak(instantie, new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"), new Guid("50072723-b093-442f-8252-3efb8bad40fb"), new Guid("1697ca24-491b-415b-b84e-704beee93993"), new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"), new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"), DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningB, this);
			//extra opgeteld bij basisclass vanwege val-boven en val-beneden las.
			if (mPasvormSponningB != null && mPasvormSponningB.Type != DhKozijnPasvormTypeEnum.Geen)
				mPasvormSponningB.VoegGlaszettingToe(new Guid("629fbe8c-5a3d-4481-bf34-1ef6d787bdf0"));
		}
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="bron"></param>
		/// <param name="tijdelijk"></param>
		private DhKozijnProfielKader(DhKozijnProfielKader bron, bool tijdelijk)
			: base(bron, tijdelijk)
		{
			// A source without rebate B gives a copy without rebate B.
			mPasvormSponningB = bron.mPasvormSponningB?.Copy(this);
		}

		/// <summary>
		/// Bare constructor for MaakDummy, which assigns rebate A and the Gat itself afterwards.
		/// </summary>
		private DhKozijnProfielKader()
		{
		}
		#endregion Constructors

		#region Eigenschappen
		public override DhGeGeometrie AlternatieveZaagGeometrie
		{
			// Passes this profile to DhKozijnGeometrieCache and returns its result unchanged.
			get { return DhKozijnGeometrieCache.GeefZaagAlternatieveGeometrie(this); }
		}
		public override bool HeeftAfwijkendeUitvoering
		{
			get
			{ 
				// True when the execution text is non-empty or any of the hidden drain or
				// reinforcement options is set; for example VerstevigingIntern 3 gives true even
				// when the base text is empty.
				return !string.IsNullOrEmpty(Uitvoering) || VerborgenWaterafvoer || 
							VerstevigingIntern > 0 || VerstevigingExtern > 0;
			}
		}
		/// <summary>
		/// De property dat aangeeft dat de profiel sponning B heeft.
		/// </summary>
		public bool HeeftPasvormSponningB
		{
			get
			{
				bool resultaat = false;
				// Rebate B counts only when the fit exists, its Type is not Geen and it has a
				// name; a fit of Type Geen, or one with an empty Naam, gives false.
				if (PasvormSponningB != null
						&& PasvormSponningB.Type != DhKozijnPasvormTypeEnum.Geen 
						 && !string.IsNullOrEmpty(PasvormSponningB.Naam))
					resultaat = true;
				return resultaat;
			}
		}
		/// <summary>
		/// De property dat aangeeft dat of de glaslat sponning B heeft.
		/// </summary>
		public Boolean HeeftGlaslatSponningB
		{
			get
			{
				Boolean waarde = false;
				// The item value is parsed from its text; bool.TryParse accepts only "true" or
				// "false" in any letter case, so "1", "ja" or a missing item all give false.
				DhItem item = Instantie.Items[new Guid("0525d53b-fe3c-4bf4-8eb0-0900af9df3ac")] as DhItem;
				if (item != null && item.Waarde != null)
				{
					Boolean bwaarde = false;
					if (Boolean.TryParse(item.Waarde.ToString(), out bwaarde))
						waarde = bwaarde;
				}
				
				return waarde;
			}
		}

		/// <summary>
		/// De property dat aangeeft dat of de glaslat sponning B een glazetting profiel heeft.
		/// </summary>
		public Boolean HeeftGlaslatGlaszettingProfielSponningB
		{
			get
			{
				Boolean waarde = false;
				// The second item is read only when the glazing bead has rebate B; otherwise the
				// result is false whatever that item holds.
				if (HeeftGlaslatSponningB)
				{
					DhItem item = Instantie.Items[new Guid("5d2db407-c8f9-402c-896b-48be8240eb1c")] as DhItem;
					if (item != null && item.Waarde != null)
					{
						Boolean bwaarde = false;
						if (Boolean.TryParse(item.Waarde.ToString(), out bwaarde))
							waarde = bwaarde;
					}
				}
				return waarde;
			}
		}


		/// <summary>
		/// De property dat aangeeft dat de profiel sponning B een glazetting profiel zoals val-boven en val-beneden las heeft.
		/// </summary>
		public bool HeeftGlaszettingProfielSponningB
		{
			get
			{
				bool resultaat = false;
				// Parsed the same way as HeeftGlaslatSponningB but from another item, and
				// independent of whether the rebate B fit exists.
				DhItem item = Instantie.Items[new Guid("2708e833-adb5-4a59-9d50-c495d699bd5b")] as DhItem;
				if (item != null && item.Waarde != null)
				{
					bool b = false;
					if (bool.TryParse(item.Waarde.ToString(), out b)) resultaat = b;
				}
				return resultaat;
			}
		}
		/// <summary>
		/// De property PasvormSponningB.
		/// </summary>
		public DhKozijnPasvorm PasvormSponningB
		{
			get { return this.mPasvormSponningB; }
			// SplitsSponningen uses this setter to give each copy its half of a split rebate B;
			// there is no check, so assigning null removes rebate B.
			set { this.mPasvormSponningB = value; }
		}
		/// <summary>
		/// Klasse eigenschap dat de uitvoering van een kozijnprofiel korte naam, dient als waarde voor de regel in de opbouw markering 
		/// tbv de stuklijst en profielpas.
		/// </summary>
		internal override string Uitvoering
		{
			get
			{
				// Parts are joined with single spaces, starting from the base text. With base text
				// "X", hidden drain on and VerstevigingIntern 5 the result is "X verborgen
				// waterafvoer binnen 5mm verstevigd". An empty base text still takes a slot, so
				// the joined text then begins with a space.
				List<string> delen = new List<string>();
				delen.Add(base.Uitvoering);
				if (this.VerborgenWaterafvoer)
					delen.Add("verborgen waterafvoer");
				// Only positive sizes are listed; zero, negatives and text that did not parse
				// (read as 0) are left out.
				if (this.VerstevigingIntern > 0)
					delen.Add(string.Format("binnen {0}mm verstevigd", this.VerstevigingIntern));
				if (this.VerstevigingExtern > 0)
					delen.Add(string.Format("buiten {0}mm verstevigd", this.VerstevigingExtern));

				return string.Join(" ", delen.ToArray());
			}
		}
		/// <summary>
		/// Opzoeken van de waarde uitvoering verborgen waterafvoer.
		/// </summary>
		public bool VerborgenWaterafvoer
		{
			get
			{
				bool waarde = false;
				DhItem item = Instantie.Items[new Guid("af242f5e-fbf2-4d5d-bbea-c362fbab63c2")] as DhItem;
				// bool.TryParse writes false into waarde on failure, so text that does not parse
				// reads as no hidden drain.
				if (item != null && item.Waarde != null)
					bool.TryParse(item.Waarde.ToString(), out waarde);
				return waarde;
			}
		}
		/// <summary>
		/// Opzoeken van de waarde uitvoering verstevigd buitenzijde.
		/// </summary>
		public double VerstevigingExtern
		{
			get
			{
				double waarde = 0;
				DhItem item = Instantie.Items[new Guid("044f9384-4a0b-4334-83c9-73e24c7b817f")] as DhItem;
				// double.TryParse uses the current culture and sets waarde to 0 on failure, so a
				// missing item or text that does not parse reads as no reinforcement.
				if (item != null && item.Waarde != null)
					double.TryParse(item.Waarde.ToString(), out waarde);
				return waarde;
			}
		}
		/// <summary>
		/// Opzoeken van de waarde uitvoering verstevigd binnenzijde.
		/// </summary>
		public double VerstevigingIntern
		{
			get
			{
				double waarde = 0;
				DhItem item = Instantie.Items[new Guid("5119467d-1eea-4c3a-a1a7-18f15f4e2b1b")] as DhItem;
				if (item != null && item.Waarde != null)
					double.TryParse(item.Waarde.ToString(), out waarde);
				return waarde;
			}
		}
		#endregion Eigenschappen

		#region Methoden
		/// <summary>
		/// Both Copy overloads go through the copy constructor, which also copies rebate B; this
		/// one passes tijdelijk false, the other passes the caller's flag.
		/// </summary>
		public override DhKozijnBasisObject Copy()
		{
			return new DhKozijnProfielKader(this, false);
		}
		public override DhKozijnBasisObject Copy(bool tijdelijk)
		{
			return new DhKozijnProfielKader(this, tijdelijk);
		}
		public override bool Equals(Object obj)
		{
			// Rebate B is compared only when this profile has one. With PasvormSponningB null, any
			// other DhKozijnProfielKader whose base parts are equal counts as equal, whatever its
			// rebate B. An object of another type gives false before any fit is read.
			return obj is DhKozijnProfielKader && (PasvormSponningB == null || PasvormSponningB.EqualsVolledig((obj as DhKozijnProfielKader).PasvormSponningB)) && (base.Equals(obj));
		}
		public override bool EqualsStructuur(DhInstantie instantie)
		{
			// The material checks below run only when the base structure already matches and the
			// profile has variable fits; otherwise the base result is returned as it is.
			bool resultaat = base.EqualsStructuur(instantie);
			if (resultaat && HeeftVariabelePasvormen)
			{
				try
				{
					// Both instances' build-up items are compared under the same three item ids,
					// each checked in the same pattern.
					DhItemLijst lstInstantieA = this.Instantie.GeefOpbouwItems();
					DhItemLijst lstInstantieB = instantie.GeefOpbouwItems();

					//controle sponning A
					DhItemOpbouw opbouwSponningA = lstInstantieA[new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d")] as DhItemOpbouw;
					DhItemOpbouw opbouwSponningB = lstInstantieB[new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d")] as DhItemOpbouw;
					// When this side has the item, the other side must have it too. The materials
					// behind each item's first relation are then compared by structure, and on a
					// structure mismatch a case-insensitive name match is accepted instead. A name
					// match returns true at once, so the later ids are not compared. A mismatch on
					// both returns false. An item missing on this side skips its check, even when
					// the other side has it.
					if (opbouwSponningA != null)
					{
						if (opbouwSponningB == null)
							return false;
						DhInstantie instantieMateriaalA = (opbouwSponningA.Model[opbouwSponningA.Relatie[0]] as DhInstantie);
						DhInstantie instantieMateriaalB = (opbouwSponningB.Model[opbouwSponningB.Relatie[0]] as DhInstantie);

						resultaat = instantieMateriaalA.EqualsStructuurMateriaal(instantieMateriaalB);
						if (!resultaat)
						{
							resultaat = instantieMateriaalA.Naam.Equals(instantieMateriaalB.Naam, StringComparison.InvariantCultureIgnoreCase);
							if (resultaat)
								return true;
						}
						if (!resultaat)
							return false;
					}
					//controle sponning B
					DhItemOpbouw opbouwSponningC = lstInstantieA[new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758")] as DhItemOpbouw;
					DhItemOpbouw opbouwSponningD = lstInstantieB[new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758")] as DhItemOpbouw;
					if (opbouwSponningC != null)
					{
						if (opbouwSponningD == null)
							return false;
						DhInstantie instantieMateriaalC = (opbouwSponningC.Model[opbouwSponningC.Relatie[0]] as DhInstantie);
						DhInstantie instantieMateriaalD = (opbouwSponningD.Model[opbouwSponningD.Relatie[0]] as DhInstantie);

						resultaat = instantieMateriaalC.EqualsStructuurMateriaal(instantieMateriaalD);
						if (!resultaat)
						{
							resultaat = instantieMateriaalC.Naam.Equals(instantieMateriaalD.Naam, StringComparison.InvariantCultureIgnoreCase);
							if (resultaat)
								return true;
						}
						if (!resultaat)
							return false;

					}
					//controle gat
					DhItemOpbouw opbouwGat = lstInstantieA[new Guid("a953b825-6169-44e9-8291-384d1bb0abfa")] as DhItemOpbouw;
					DhItemOpbouw opbouwGat2 = lstInstantieB[new Guid("a953b825-6169-44e9-8291-384d1bb0abfa")] as DhItemOpbouw;
					if (opbouwGat != null)
					{
						if (opbouwGat2 == null)
							return false;
						DhInstantie instantieMateriaal = (opbouwGat.Model[opbouwGat.Relatie[0]] as DhInstantie);
						DhInstantie instantieMateriaal2 = (opbouwGat2.Model[opbouwGat2.Relatie[0]] as DhInstantie);

						resultaat = instantieMateriaal.EqualsStructuurMateriaal(instantieMateriaal2);
						if (!resultaat)
						{
							resultaat = instantieMateriaal.Naam.Equals(instantieMateriaal2.Naam, StringComparison.InvariantCultureIgnoreCase);
							if (resultaat)
								return true;
						}
						if (!resultaat)
							return false;
					}
				}
				catch
				{
					// Any exception raised while reading relations or materials makes the
					// structures count as different instead of propagating.
					return false;
				}
			}
			return resultaat;
		}

		public override int GetHashCode()
		{
			// Equals only adds conditions on top of base.Equals, so profiles equal here are also
			// equal for the base, and the base hash stays consistent with this Equals.
			return base.GetHashCode();
		}
		/// <summary>
		/// Controle op welke richting het kozijnprofiel kan voldoen volgens de gevraagde configuratie.
		/// </summary>
		/// <param name="pasvormA"></param>
		/// <param name="pasvormB"></param>
		/// <returns>een waarde true als een richting(pasvorm) van het kozijnprofiel <br/>
		/// voldoet aan de gevraagde configuratie.</returns>
		internal bool HeeftPasvormen(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
		{
			// Starts unmirrored, so the private overload may still retry once with the two fits
			// swapped.
			return this.HeeftPasvormen(pasvormA, pasvormB, false);
		}
		/// <summary>
		/// Omkeerbare profielen met ongelijke pasvormen aan beide kanten.<br/>
		/// Sponning A in midden instantie is nultoestand bij IsOmkeerbaarGat = true.
		/// </summary>
		/// <returns></returns>
		internal bool IsOmkeerbaar(bool AlsTussenProfiel)
		{
			// As an intermediate profile the other side is rebate B: when it is present and not
			// Geen, both rebate B and rebate A must carry the Omkeerbaar flag. Otherwise the Gat
			// plays that role in the same way. Without that second fit, rebate A alone decides.
			// With AlsTussenProfiel true and no rebate B, the Gat is not consulted.
			if (AlsTussenProfiel)
			{
				if (mPasvormSponningB != null && mPasvormSponningB.Type != DhKozijnPasvormTypeEnum.Geen)
					return (mPasvormSponningB.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar) &&
						PasvormSponningA.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar));
			}
			else if (PasvormGat != null && PasvormGat.Type != DhKozijnPasvormTypeEnum.Geen)
				return (PasvormGat.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar) &&
					PasvormSponningA.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar));
			
			return (PasvormSponningA.Type.HasFlag(DhKozijnPasvormTypeEnum.Omkeerbaar));
		}
		public override void Omkeren(bool blijvend)
		{
			// Each fit that is present is reversed in place; absent fits are skipped.
			if (PasvormGat != null)
				PasvormGat.Omkeren();

			if (PasvormSponningA != null)
				PasvormSponningA.Omkeren();

			if (PasvormSponningB != null)
				PasvormSponningB.Omkeren();

			// With blijvend, VerwijderOmkeerbaar runs after the reversal, so it acts on the
			// reversed fits. SpiegelX is toggled in both cases, so two calls restore it.
			if (blijvend)
				this.VerwijderOmkeerbaar();
			
			//spiegelen om x as is ow.
			this.SpiegelX = !this.SpiegelX;
		}
		internal override bool OntbrekendePasvormen(out List<string> ontbreken)
		{
			// Counts the fits that fill the two sides, rebate A and either rebate B or the Gat,
			// and returns true when the count is not 2. Trace: A present, B absent, Gat present
			// gives ontbreken ["Gat"] and aantal 2, so false. A, B and Gat all absent gives both
			// names and true.
			int aantal = 0;
			ontbreken = new List<string>();
			if (!HeeftPasvormSponningA)
				ontbreken.Add("Sponning A");
			else
				aantal++;

			if (HeeftPasvormSponningB)
				aantal++;
			else if (!HeeftPasvormGat)
				ontbreken.Add("Sponning B / Gat");
			else
			{
				ontbreken.Add("Gat");
				aantal++;
			}

			return (aantal != 2);

		}
		/// <summary>
		/// Omkeerbaar geometrie naar niet omkeerbaar geometrie omzetten.
		/// </summary>
		internal override void VerwijderOmkeerbaar()
		{
			// Acts on the same fits as Omkeren, turning each one that is present non-reversible in
			// place.
			if (PasvormGat != null)
				PasvormGat.VerwijderOmkeerbaar();

			if (PasvormSponningA != null)
				PasvormSponningA.VerwijderOmkeerbaar();

			if (PasvormSponningB != null)
				PasvormSponningB.VerwijderOmkeerbaar();
		}

		internal override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// Creates the class element with its version under ParentNode and lets the base write
			// its data inside that element.
			System.Xml.XmlElement xmlThis = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(xmlThis, mKlasseVersie);
			base.XmlWrite(xmlThis);
		}
		internal override void XmlRead(System.Xml.XmlNode ParentNode)
		{
			// Reads the first child of ParentNode, so the caller must pass the parent whose first
			// child is the element XmlWrite created; the version is not checked.
			base.XmlRead(ParentNode.FirstChild);
		}

		/// <summary>
		/// Deze functie splitst een kozijnprofiel kader in meerdere profielen indien de pasvormen omkeerbaar zijn.
		/// </summary>
		/// <returns></returns>
		protected override List<DhKozijnBasisObject> SplitsSponningen()
		{
			// Runs three passes, Gat then rebate A then rebate B, each taking the previous pass's
			// output through the old list. In each pass a fit whose Type is exactly Binnen|Buiten
			// is split by SplitsType into two copies, each given one half. Other profiles, and
			// those whose split fails, pass through unchanged. When all three fits split, 1
			// profile becomes 2, then 4, then 8.
			List<DhKozijnBasisObject> lstResultNaTransformatie = new List<DhKozijnBasisObject>();
			List<DhKozijnBasisObject> lstResultNaTransformatieOud = new List<DhKozijnBasisObject>();

			//eerste instantie aan resultaat lijst toevoegen.
			lstResultNaTransformatie.Add(this as DhKozijnBasisObject);

			//omkeerbaar gat splitsen
			lstResultNaTransformatieOud.AddRange(lstResultNaTransformatie);
			lstResultNaTransformatie.Clear();

			foreach (DhKozijnBasisObject basis in lstResultNaTransformatieOud)
			{
				// The casts hold because only this and results of Copy, which returns a new
				// DhKozijnProfielKader, ever enter the list.
				if ((basis as DhKozijnProfielKader).HeeftPasvormGat)
				{
					// Compared by equality, not HasFlag, so a Type carrying Omkeerbaar or any
					// other flag besides Binnen and Buiten is not split.
					if ((basis as DhKozijnProfielKader).PasvormGat.Type == (DhKozijnPasvormTypeEnum.Binnen | DhKozijnPasvormTypeEnum.Buiten))
					{
						// Both copies exist before SplitsType receives them; if the split fails
						// they are dropped and the original is kept.
						DhKozijnBasisObject basisEerste = basis.Copy();
						DhKozijnBasisObject basisTweede = basis.Copy();
						DhKozijnPasvorm pasvormEerste;
						DhKozijnPasvorm pasvormTweede;
						if ((basis as DhKozijnProfielKader).PasvormGat.SplitsType(basisEerste, basisTweede, out pasvormEerste, out pasvormTweede))
						{
							(basisEerste as DhKozijnProfielKader).PasvormGat = pasvormEerste;
							lstResultNaTransformatie.Add(basisEerste);
							(basisTweede as DhKozijnProfielKader).PasvormGat = pasvormTweede;
							lstResultNaTransformatie.Add(basisTweede);
							//nieuwe profielkaders(2 stuks)
						}
						else
							lstResultNaTransformatie.Add(basis);
					}
					else
						lstResultNaTransformatie.Add(basis);
				}
				else
					lstResultNaTransformatie.Add(basis);
			}
			// The output of the Gat pass becomes the input of the rebate A pass.
			lstResultNaTransformatieOud.Clear();
			lstResultNaTransformatieOud.AddRange(lstResultNaTransformatie);
			lstResultNaTransformatie.Clear();

			//omkeerbaar sponning A splitsen
			foreach (DhKozijnBasisObject basis in lstResultNaTransformatieOud)
			{
				if ((basis as DhKozijnProfielKader).HeeftPasvormSponningA)
				{
					if ((basis as DhKozijnProfielKader).PasvormSponningA.Type == (DhKozijnPasvormTypeEnum.Binnen | DhKozijnPasvormTypeEnum.Buiten))
					{
						DhKozijnBasisObject basisEerste = basis.Copy();
						DhKozijnBasisObject basisTweede = basis.Copy();
						DhKozijnPasvorm pasvormEerste;
						DhKozijnPasvorm pasvormTweede;
						if ((basis as DhKozijnProfielKader).PasvormSponningA.SplitsType(basisEerste, basisTweede, out pasvormEerste, out pasvormTweede))
						{
							(basisEerste as DhKozijnProfielKader).PasvormSponningA = pasvormEerste;
							lstResultNaTransformatie.Add(basisEerste);
							(basisTweede as DhKozijnProfielKader).PasvormSponningA = pasvormTweede;
							lstResultNaTransformatie.Add(basisTweede);
							//nieuwe profielkaders(2 stuks)
						}
						else
							lstResultNaTransformatie.Add(basis);
					}
					else
						lstResultNaTransformatie.Add(basis);
				}
				else
					lstResultNaTransformatie.Add(basis);
			}
			// The output of the rebate A pass becomes the input of the rebate B pass.
			lstResultNaTransformatieOud.Clear();
			lstResultNaTransformatieOud.AddRange(lstResultNaTransformatie);
			lstResultNaTransformatie.Clear();

			//omkeerbaar sponning B splitsen
			foreach (DhKozijnBasisObject basis in lstResultNaTransformatieOud)
			{
				if ((basis as DhKozijnProfielKader).HeeftPasvormSponningB)
				{
					if ((basis as DhKozijnProfielKader).PasvormSponningB.Type == (DhKozijnPasvormTypeEnum.Binnen | DhKozijnPasvormTypeEnum.Buiten))
					{
						DhKozijnBasisObject basisEerste = basis.Copy();
						DhKozijnBasisObject basisTweede = basis.Copy();
						DhKozijnPasvorm pasvormEerste;
						DhKozijnPasvorm pasvormTweede;
						if ((basis as DhKozijnProfielKader).PasvormSponningB.SplitsType(basisEerste, basisTweede, out pasvormEerste, out pasvormTweede))
						{
							(basisEerste as DhKozijnProfielKader).PasvormSponningB = pasvormEerste;
							lstResultNaTransformatie.Add(basisEerste);
							(basisTweede as DhKozijnProfielKader).PasvormSponningB = pasvormTweede;
							lstResultNaTransformatie.Add(basisTweede);
							//nieuwe profielkaders(2 stuks)
						}
						else
							lstResultNaTransformatie.Add(basis);
					}
					else
						lstResultNaTransformatie.Add(basis);
				}
				else
					lstResultNaTransformatie.Add(basis);
			}
			// Profiles that were not split are returned as the same objects, this included.
			return lstResultNaTransformatie;
		}

		private bool HeeftPasvormen(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB, bool gespiegeldY)
		{
			// resultaat starts true, so a null pasvormA or pasvormB places no demand on its side;
			// with both null the result is true.
			bool resultaat = true;
			bool omkeerbaar = false;
			bool pasvormBOmkeerbaar = false;
			// Reversibility matters only when both fits are asked for. pasvormBOmkeerbaar allows
			// the swapped retry unless pasvormB is a Gat, and IsOmkeerbaar is asked as an
			// intermediate profile only when neither fit is a Gat.
			if (pasvormA != null && pasvormB != null)
			{
				pasvormBOmkeerbaar = pasvormB.Soort != DhKozijnPasvormSoortEnum.Gat;
				omkeerbaar = IsOmkeerbaar(pasvormA != null && pasvormA.Soort != DhKozijnPasvormSoortEnum.Gat && pasvormB != null && pasvormB.Soort != DhKozijnPasvormSoortEnum.Gat);
			}
			// On side A only a contra request can succeed: a Contra must be satisfied by rebate A,
			// taking reversibility into account, while a Sponning or Gat request always fails. Any
			// other value throws.
			switch (pasvormA?.Soort)
			{
				case DhKozijnPasvormSoortEnum.Contra:
					if (PasvormSponningA == null || !PasvormSponningA.VoldoetVoor(pasvormA, omkeerbaar))
						resultaat = false;
					break;
				case DhKozijnPasvormSoortEnum.Sponning:
					resultaat = false;
					break;
				case DhKozijnPasvormSoortEnum.Gat:
					resultaat = false;
					break;
				case null:
					break;
				default:
					throw new CYMELIAException("Ongeldige pasvormA bij kaderprofiel gevraagd.");
			}
			// On side B a Contra must be satisfied by rebate B and a Gat by the Gat fit; a
			// Sponning request fails.
			switch (pasvormB?.Soort)
			{
				case DhKozijnPasvormSoortEnum.Contra:
					if (PasvormSponningB == null || !PasvormSponningB.VoldoetVoor(pasvormB))
						resultaat = false;
					break;
				case DhKozijnPasvormSoortEnum.Sponning:
					resultaat = false;
					break;
				case DhKozijnPasvormSoortEnum.Gat:
					if (PasvormGat == null || !PasvormGat.VoldoetVoor(pasvormB))
						resultaat = false;
					break;
				case null:
					break;
				default:
					throw new CYMELIAException("Ongeldige pasvormB bij kaderprofiel gevraagd.");
			}
			// On failure the pair is tried once more with A and B swapped, and gespiegeldY true
			// stops any further recursion. Example: asked for (Contra x, Contra y), rebate A
			// satisfies only y and rebate B only x; the first round fails and the swapped round
			// (y, x) succeeds. There is no retry when either fit is null.
			if (!resultaat && pasvormBOmkeerbaar && !gespiegeldY)
				return this.HeeftPasvormen(pasvormB, pasvormA, true);
			else
				return resultaat;
		}
		#region Static Methoden
		/// <summary>
		/// Read functie, om een profielKader instance aan te maken, in het geval van dynamische dynamische afmetingen kunnen er meer profielkaders worden aangemaakt.
		/// </summary>
		/// <param name="instantie"></param>
		/// <returns></returns>
		public static List<DhKozijnProfielKader> Maak(DhInstantie instantie)
		{
			// Collects every profile built here; one instance may yield none, one or many.
			List<DhKozijnProfielKader> lstResultNaTransformatie = new List<DhKozijnProfielKader>();
			// With variable fits this first profile only decides the route and serves as the
			// subject of error entries; it is not added to the result.
			DhKozijnProfielKader profielKader = new DhKozijnProfielKader(instantie);
			if (profielKader.HeeftVariabelePasvormen)
			{
				#region profielKlein met dynamische afmetingen
				bool sponningB = false;

				Guid iidOPB_SPONNINGA = new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d");
				Guid iidOPB_SPONNINGB = new Guid("a953b825-6169-44e9-8291-384d1bb0abfa");

				Guid iidOPB_GAT = new Guid("f9fef330-d859-492f-8d33-2455ff9024e9");

				// This item chooses the second build-up id. When it is absent, the fallback id is
				// used and the sponningB flag is set. The flag later decides whether the range is
				// mirrored, where rebate B goes in BepaalMinimaleProfielAfmetingen, and which
				// target items receive the rebate B values.
				if (instantie.Items[new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758")] != null)
				{
					iidOPB_SPONNINGB = new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758");
				}
				else
				{
					iidOPB_SPONNINGB = new Guid("a953b825-6169-44e9-8291-384d1bb0abfa");
					sponningB = true;
				}

				//maak opbouwlijsten van alle combinaties
				List<DhKozijnFlexHelftBoDoInfo> lDobjectIds_SponningA = DhKozijnBasisObject.GeefOpbouwDoIds(instantie, iidOPB_SPONNINGA);
				// Each list holds the build-up options for one role; rebate A and rebate B options
				// are paired every-with-every, while only the first Gat option is ever used.
				List<DhKozijnFlexHelftBoDoInfo> lDobjectIds_SponningB = DhKozijnBasisObject.GeefOpbouwDoIds(instantie, iidOPB_SPONNINGB);
				List<DhKozijnFlexHelftBoDoInfo> lDobjectIds_GAT = DhKozijnBasisObject.GeefOpbouwDoIds(instantie, iidOPB_GAT);

				// An empty rebate A list is reported but not fatal: the loops then run zero times
				// and the result stays empty.
				if (lDobjectIds_SponningA.Count == 0)
					DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Data", string.Format("Profiel {0} heeft opbouwitem sponning maar geen opbouwitems", instantie.Naam), "LeesProfielen", "DhKozijnProfielKader", profielKader));

				// With 2 rebate A options and 3 rebate B options, six combinations are tried; an
				// empty rebate B list adds its error once for each rebate A option.
				for (int iSponningA = 0; iSponningA < lDobjectIds_SponningA.Count; iSponningA++)
				{
					//sponningb
					if (lDobjectIds_SponningB.Count == 0)
						DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Data", string.Format("Profiel {0} heeft opbouwitem {1} maar geen opbouwitems", instantie.Naam, sponningB ? "sponningB" : "kader"), "LeesProfielen", "DhKozijnProfielKader", profielKader));
					
					for (int iSponningB = 0; iSponningB < lDobjectIds_SponningB.Count; iSponningB++)
					{
						bool valide = true;

						// Each combination gets a fresh tree copy from KopieerInstantieBoom; the
						// build-up items of that copy are the ones rewired further on.
						DhInstantie instantieCopie = DhKozijnSessieFactory.Huidig().KozijnModel.KopieerInstantieBoom(instantie);
						DhBereik profielBouwkundigeAfmetingen = null;
						//instantie SponningA
						Guid matBoIdA = DhKozijnProfiel.BepaalBronOpbouwDO(instantie, iidOPB_SPONNINGA);
						// Fresh instances are made for the current options, and the same item id
						// is read from both to combine their building ranges.
						DhInstantie instantieSponningA = InstantieManager.MaakInstantie(Zoektocht.Model, lDobjectIds_SponningA[iSponningA].BoId, lDobjectIds_SponningA[iSponningA].DoIds, Guid.Empty, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, matBoIdA, iidOPB_SPONNINGA);
						DhItem sponninga = instantieSponningA.Items[new Guid("f51cf47f-942b-4c80-bb1d-e0a0b1528128")];
						//instantie SponningB
						Guid matBoIdB = DhKozijnProfiel.BepaalBronOpbouwDO(instantie, iidOPB_SPONNINGB);
						DhInstantie instantieSponningB = InstantieManager.MaakInstantie(Zoektocht.Model, lDobjectIds_SponningB[iSponningB].BoId, lDobjectIds_SponningB[iSponningB].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, matBoIdB, iidOPB_SPONNINGB);
						DhItem sponningb = instantieSponningB.Items[new Guid("f51cf47f-942b-4c80-bb1d-e0a0b1528128")];
						//evt gecombineerde bouwkundige afmeting bepalen.
						if (sponninga != null && sponningb != null)
						{
							// When both carry a building range, rebate A's range is used, mirrored
							// by SpiegelBereik when the sponningB flag is set and copied
							// otherwise. CorrigeerMinMax corrects it and it is intersected with
							// rebate B's range; an invalid intersection rejects the combination.
							// With only one range, a copy of it is used. With neither, or when
							// either item is missing, the value stays null.
							if (sponninga.BouwkundigBereik != null && sponningb.BouwkundigBereik != null)
							{
								DhBereik bouwkundigeAfmetingen = (sponninga.BouwkundigBereik.Copy() as DhBereik);
								if (sponningB)
									bouwkundigeAfmetingen = DhKozijnBasisObject.SpiegelBereik(sponninga.BouwkundigBereik);

								DhKozijnExtensions.CorrigeerMinMax(bouwkundigeAfmetingen);
								profielBouwkundigeAfmetingen = bouwkundigeAfmetingen.BepaalDoorsnede(sponningb.BouwkundigBereik);
								if (!DhKozijnExtensions.IsGeldig(profielBouwkundigeAfmetingen))
									valide = false;
							}
							else if (sponninga.BouwkundigBereik != null)
							{
								profielBouwkundigeAfmetingen = (sponninga.BouwkundigBereik.Copy() as DhBereik);
							}
							else if (sponningb.BouwkundigBereik != null)
							{
								profielBouwkundigeAfmetingen = (sponningb.BouwkundigBereik.Copy() as DhBereik);
							}
						}

						//instantie Gat
						DhInstantie instantieGAT = null;

						// Without any Gat option every combination is rejected, since the Gat
						// instance is needed for the clamping below.
						if (lDobjectIds_GAT.Count == 0)
							valide = false;
						else
						{
							Guid matBoIdC = DhKozijnProfiel.BepaalBronOpbouwDO(instantie, iidOPB_GAT);
							instantieGAT = (InstantieManager.MaakInstantie(Zoektocht.Model, lDobjectIds_GAT[0].BoId, lDobjectIds_GAT[0].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, matBoIdC, iidOPB_GAT)) as DhInstantie;
						}

						if (valide)
						{
							DhKozijnSessieFactory.Huidig().Errors.TraceTijdStart();
							//Bepaal afmetingen
							double? profielminB;
							double? profielminH;
							// Rebate B goes in as the second argument when the flag is set and as
							// the third otherwise; the minimal width and height that come back may
							// be null.
							if (sponningB)
								DhKozijnProfiel.BepaalMinimaleProfielAfmetingen(instantieSponningA, instantieSponningB, null, out profielminB, out profielminH);
							else
								DhKozijnProfiel.BepaalMinimaleProfielAfmetingen(instantieSponningA, null, instantieSponningB, out profielminB, out profielminH);

							// The copy's build-up items are pointed at the new instances by
							// replacing each relation with a single object id.
							DhItemOpbouw opbouwSPONNINGAKopie = (instantieCopie.Items[iidOPB_SPONNINGA] as DhItemOpbouw);
							DhItemOpbouw opbouwSPONNINGBKopie = (instantieCopie.Items[iidOPB_SPONNINGB] as DhItemOpbouw);
							DhItemOpbouw opbouwGatKopie = (instantieCopie.Items[iidOPB_GAT] as DhItemOpbouw);

							DhRelatie rela_SponningA = new DhRelatie();
							rela_SponningA.Add(instantieSponningA.ObjectId);
							opbouwSPONNINGAKopie.Relatie = rela_SponningA;
							DhRelatie rela_SponningB = new DhRelatie();
							rela_SponningB.Add(instantieSponningB.ObjectId);
							opbouwSPONNINGBKopie.Relatie = rela_SponningB;

							double gatBreedte = double.MinValue;
							double gatHoogte = double.MinValue;

							DhItem gatBreedteItem = instantieGAT.Items[new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2")];
							if (gatBreedteItem != null && gatBreedteItem.BouwkundigBereik != null)
							{
								// The Gat width range is narrowed by Knijp against the minimal
								// profile width. The default is then parsed, becoming 0 if it does
								// not parse, passed with both ranges to BepaalDefault, and written
								// back as the item's default.
								gatBreedteItem.BouwkundigBereik = DhKozijnExtensions.Knijp(gatBreedteItem.BouwkundigBereik, profielminB);
								double.TryParse(gatBreedteItem.DefaultWaarde.ToString(), out gatBreedte);
								gatBreedte = DhKozijnProfiel.BepaalDefault(gatBreedte, gatBreedteItem.BouwkundigBereik, gatBreedteItem.CourantBereik);
								gatBreedteItem.DefaultWaarde = gatBreedte;
							}

							DhItem gatHoogteItem = instantieGAT.Items[new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1")];
							if (gatHoogteItem != null && gatHoogteItem.BouwkundigBereik != null)
							{
								// Same steps for the Gat height, narrowed against the minimal
								// profile height.
								gatHoogteItem.BouwkundigBereik = DhKozijnExtensions.Knijp(gatHoogteItem.BouwkundigBereik, profielminH);
								double.TryParse(gatHoogteItem.DefaultWaarde.ToString(), out gatHoogte);
								gatHoogte = DhKozijnProfiel.BepaalDefault(gatHoogte, gatHoogteItem.BouwkundigBereik, gatHoogteItem.CourantBereik);
								gatHoogteItem.DefaultWaarde = gatHoogte;
							}

							DhRelatie relaGAT = new DhRelatie();
							relaGAT.Add(instantieGAT.ObjectId);
							opbouwGatKopie.Relatie = relaGAT;

							DhKozijnSessieFactory.Huidig().Errors.TraceTijdStart();

							// A clamped Gat range that is no longer valid rejects the combination
							// even though the copy's relations are already rewired; that copy is
							// then simply not used.
							if ((gatHoogteItem != null && !DhKozijnExtensions.IsGeldig(gatHoogteItem.BouwkundigBereik)) ||
								(gatBreedteItem != null && !DhKozijnExtensions.IsGeldig(gatBreedteItem.BouwkundigBereik)))
								valide = false;
						}

						if (valide)
						{
							// The new profile goes through the instance constructor from the
							// rewired copy, so its rebate B is made from that copy too.
							DhKozijnProfielKader profielKaderNieuw = new DhKozijnProfielKader(instantieCopie);

							//Nieuwe maatvoering toevoegen, val inboor etc.
							DhItem item = profielKaderNieuw.Instantie.Items[new Guid("ed7e57dd-925a-425e-af3d-79d8d8dc9fb3")];
							// The combined building range replaces that item's range only when one
							// was derived.
							if (profielBouwkundigeAfmetingen != null)
								item.BouwkundigBereik = profielBouwkundigeAfmetingen;

							// Ranges and values are copied from the sub-instances into the new
							// profile's items. The rebate A pair always goes to the same targets,
							// the rebate B pair to one of two target sets chosen by the flag, and
							// the Gat width and height to their own items.
							DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningA, profielKaderNieuw.Instantie, "d9e2a05a-1682-45f3-92b1-5f1acbccc5f5", "a9b884fb-13dc-404e-bb89-e02b426e1f13");
							DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningA, profielKaderNieuw.Instantie, "22f351e5-72f1-443c-9688-098b1ae438b9", "a1732679-042c-4396-8d27-2a7e83421083");
							if (sponningB)
							{
								DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningB, profielKaderNieuw.Instantie, "d9e2a05a-1682-45f3-92b1-5f1acbccc5f5", "1697ca24-491b-415b-b84e-704beee93993");
								DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningB, profielKaderNieuw.Instantie, "22f351e5-72f1-443c-9688-098b1ae438b9", "f9b28039-d23a-46b3-90d5-91ef56f9d4b8");
							}
							else
							{
								DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningB, profielKaderNieuw.Instantie, "14c02e8a-88fc-4d07-aab1-04fa23c8aa41", "4043a03b-be6f-4446-907e-8e41a075af01");
								DhKozijnProfiel.BereikEnWaardeOvernemen(instantieSponningB, profielKaderNieuw.Instantie, "7dac83ba-981d-4569-889f-71c46673fdbf", "a941c14a-0701-4ac2-89c3-07403dbd2d1b");
							}
							DhKozijnProfiel.BereikEnWaardeOvernemen(instantieGAT, profielKaderNieuw.Instantie, "932dcb4c-d92e-4646-bb11-ded909a3c4e2", "cab72e60-2f18-4622-8e7e-85728c15a306");
							DhKozijnProfiel.BereikEnWaardeOvernemen(instantieGAT, profielKaderNieuw.Instantie, "2a8371f5-6450-4fa0-a208-feb20c55fec1", "75bbde95-1bf2-4408-95f9-32b73c27471b");

							// Marked new first, then WaardeDoorgeven and
							// BepaalNaamVariabeleAfmetingen run in that order.
							profielKaderNieuw.Instantie.WijzigStatus = eWijzigStatus.DhNieuw;
							profielKaderNieuw.Instantie.WaardeDoorgeven();
							profielKaderNieuw.BepaalNaamVariabeleAfmetingen();

							lstResultNaTransformatie.Add(profielKaderNieuw);
						}
					}
				}
				#endregion
			}
			else
			{
				//splits toevoegen
				lstResultNaTransformatie.AddRange(((List<DhKozijnBasisObject>)profielKader.SplitsSponningen()).Cast<DhKozijnProfielKader>().ToList());
			}
			// Without variable fits the result is the split list; all its entries are
			// DhKozijnProfielKader, so the Cast succeeds.
			return lstResultNaTransformatie;
		}

		public static DhKozijnProfielKader MaakDummy(DhKozijnPasvorm contra)
		{
			// Builds through the bare constructor: rebate A is a Sponning copy of the given contra
			// fit, the Gat is DhKozijnPasvorm.DefaultGat, and rebate B stays null.
			DhKozijnProfielKader resultaat = new DhKozijnProfielKader();
			DhKozijnPasvorm pasvorm = contra.Copy(DhKozijnPasvormSoortEnum.Sponning);
			resultaat.PasvormSponningA = pasvorm;
			resultaat.PasvormGat = DhKozijnPasvorm.DefaultGat;
			return resultaat;
		}
		public static int SorteerOpKaderaansluiting(DhKozijnProfielKader x, DhKozijnProfielKader y)
		{
			// Orders by Gat name using String.Compare, then profiles without a deviating execution
			// first, then by Breedte, then by Diepte, all ascending. A null x sorts before any y,
			// and a null y sorts after a non-null x.
			if (x != null && y != null)
			{
				if (x.PasvormGat.Naam != y.PasvormGat.Naam)
					return String.Compare(x.PasvormGat.Naam, y.PasvormGat.Naam);
				else if (!x.HeeftAfwijkendeUitvoering & y.HeeftAfwijkendeUitvoering)
					return -1;
				else if (x.HeeftAfwijkendeUitvoering & !y.HeeftAfwijkendeUitvoering)
					return 1;
				else if (x.Breedte < y.Breedte)
					return -1;
				else if (x.Breedte > y.Breedte)
					return 1;
				else if (x.Diepte < y.Diepte)
					return -1;
				else if (x.Diepte > y.Diepte)
					return 1;
				else
					return 0;
			}
			else if (x != null)
				return 1;
			else
				return -1;
		}
		#endregion Static Methoden
		#endregion
	}
}

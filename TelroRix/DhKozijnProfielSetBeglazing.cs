/*
 * Holds a glazing set built around one glazing profile, either a glazing bead, a glazing setting
 * profile or a glazing bar, added to Profielen through that profile's Copy(). The fit-shape
 * properties and KanOmkeren read from BasisProfiel and branch on its concrete type, and Omkeren
 * walks Profielen the same way. XmlWrite nests the base set data under an element named after the
 * class. XmlRead reverses this: it identifies the profile type from the first element under
 * Profielen, finds a structurally equal profile in the current session's active series, copies it
 * and applies the stored mirror flags.
 */
using System;
using LorsaLin;

namespace TelroRix
{
	/// <summary>
	/// Set van een glaslat* beglazing, glasroede* of glaszettingsprofiel* (*evt spiegelbeeld).
	/// </summary>
	public class DhKozijnProfielSetBeglazing : DhKozijnProfielSet
	{
		#region Constanten

		/// <summary>
		/// Written as the XML element name by XmlWrite and passed to the base XmlRead, so it must
		/// stay equal to the name already used in saved files.
		/// </summary>
		private const string mKlasseNaam = "TelroRix.DhKozijnProfielSetBeglazing";
		/// <summary>
		/// Version number written next to the class element in XmlWrite.
		/// </summary>
		private const int mKlasseVersie = 1;

		#endregion Constanten

		#region Constructor

		/// <summary>
		/// Constructor. Aanmaken glaslat.
		/// </summary>
		/// <param name="glaslat"></param>
		public DhKozijnProfielSetBeglazing(DhKozijnProfielGlaslat glaslat)
			: base()
		{
			// The set keeps the result of Copy(), not the caller's object.
			Profielen.Add(glaslat.Copy() as DhKozijnBasisProfiel);
		}

		/// <summary>
		/// Constructor. Aanmaken glaszettingsprofiel.
		/// </summary>
		/// <param name="glaszettingsprofiel"></param>
		public DhKozijnProfielSetBeglazing(DhKozijnProfielGlaszetting glaszettingsprofiel)
			: base()
		{
			Profielen.Add(glaszettingsprofiel.Copy() as DhKozijnBasisProfiel);
		}

		/// <summary>
		/// Constructor. Aanmaken glasroede.
		/// </summary>
		/// <param name="glasroede"></param>
		public DhKozijnProfielSetBeglazing(DhKozijnProfielGlasroede glasroede)
			: base()
		{
			Profielen.Add(glasroede.Copy() as DhKozijnBasisProfiel);
		}

		/// <summary>
		/// Used only by Copy; all copying of this set goes through base(bron, false).
		/// </summary>
		private DhKozijnProfielSetBeglazing(DhKozijnProfielSetBeglazing bron)
			: base(bron, false) { }

		#endregion Constructor

		#region Eigenschappen

		/// <summary>
		/// Aangeven, of beglazings set omkeerbaar is.
		/// </summary>
		internal override bool KanOmkeren
		{
			// A glazing bead needs both of its fit-shape types to have an odd underlying value
			// (value & 1 == 1), and a glazing setting profile needs only its contra A type to be
			// odd. A glazing bar or any other profile always returns false. For example, type
			// values 3 and 5 allow reversal, but 3 and 4 do not.
			get
			{
				// Glaslatkozijn met symmetrische pasvormen
				if (BasisProfiel is DhKozijnProfielGlaslat)
				{
					if (1 != ((int)((DhKozijnProfielGlaslat)(BasisProfiel)).PasvormSponningA.Type & 1))
						return false;
					if (1 != ((int)((DhKozijnProfielGlaslat)(BasisProfiel)).PasvormContraB.Type & 1))
						return false;

					return true;
				}
				if (BasisProfiel is DhKozijnProfielGlaszetting)
				{
					if (1 != ((int)((DhKozijnProfielGlaszetting)(BasisProfiel)).PasvormContraA.Type & 1))
						return false;

					return true;
				}

				return false;
			}
		}
		/// <summary>
		/// Pasvorm voor kant A.
		/// </summary>
		public override DhKozijnPasvorm PasvormA
		{
			// Each profile type names its side-A fit shape differently, so the matching property
			// is chosen by type.
			get
			{
				if (BasisProfiel is DhKozijnProfielGlaslat)
					return ((DhKozijnProfielGlaslat)(BasisProfiel)).PasvormSponningA;

				if (BasisProfiel is DhKozijnProfielGlaszetting)
					return ((DhKozijnProfielGlaszetting)(BasisProfiel)).PasvormContraA;

				if (BasisProfiel is DhKozijnProfielGlasroede)
					return ((DhKozijnProfielGlasroede)(BasisProfiel)).PasvormSponningA;

				// Any profile other than the three glazing types is rejected here.
				throw new DhKozijnException("Ongeldige profielplaatsing in beglazingplaatsing voor bepaling pasvorm A.");
			}
		}
		/// <summary>
		/// Pasvorm voor kant B.
		/// </summary>
		public override DhKozijnPasvorm PasvormB
		{
			// A glazing setting profile has no side-B fit shape. For it, and for any unknown type,
			// the getter returns null instead of throwing as PasvormA does.
			get
			{
				if (BasisProfiel is DhKozijnProfielGlaslat)
					return ((DhKozijnProfielGlaslat)(BasisProfiel)).PasvormContraB;

				if (BasisProfiel is DhKozijnProfielGlasroede)
					return ((DhKozijnProfielGlasroede)(BasisProfiel)).PasvormSponningB;

				return null;
			}
		}

		#endregion Eigenschappen

		#region Methoden

		#region Een hele serie met profielplaatsingen kopieren

		/// <summary>
		/// Kopieren van een heel plaatsingsserie.
		/// </summary>
		/// <param name="tijdelijk">Alleen de XmlData kopieren.</param>
		/// <returns>Heel plaatsingsserie.</returns>
		internal override DhKozijnProfielSet Copy(bool tijdelijk = false)
		{
			// The tijdelijk argument is not used; every call builds a copy through the private
			// constructor.
			return new DhKozijnProfielSetBeglazing(this);
		}

		#endregion Een hele serie met profielplaatsingen kopieren

		#region Omkeren

		/// <summary>
		/// Het gehele profielenbeglazingsserie omkeren.
		/// </summary>
		public override void Omkeren()
		{
			// Covers the whole list, because eind is exclusive.
			Omkeren(0, Profielen.Count);
		}

		/// <summary>
		/// Het gedeelte van profielbeglazingsserie omkeren.
		/// </summary>
		public override void Omkeren(int start, int eind)
		{
			// The range is clamped rather than rejected. For example, Omkeren(-2, 10) on a
			// one-profile set only visits index 0. If start is not below eind, nothing happens.
			if (start < 0)
				start = 0;
			if (eind > Profielen.Count)
				eind = Profielen.Count;

			for (int i = start; i < eind; i++)
			{
				// Each type has its own Omkeren, so a cast is needed. Profiles of any other type
				// are skipped silently.
				if (Profielen[i] is DhKozijnProfielGlaslat)
					((DhKozijnProfielGlaslat)(Profielen[i])).Omkeren();
				else
				if (Profielen[i] is DhKozijnProfielGlaszetting)
					((DhKozijnProfielGlaszetting)(Profielen[i])).Omkeren();
				else
				if (Profielen[i] is DhKozijnProfielGlasroede)
					((DhKozijnProfielGlasroede)(Profielen[i])).Omkeren();
			}
		}
		#endregion Omkeren

		#region Xml-bestanden

		/// <summary>
		/// Beglazingset wegschrijven in Xml-formaat.
		/// </summary>
		/// <param name="ParentNode">Xml-node.</param>
		internal override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// The class-named element wraps all base data, and XmlRead expects that wrapper as
			// ParentNode's first child.
			System.Xml.XmlElement root = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(root, mKlasseVersie);

			base.XmlWrite(root);
		}

		/// <summary>
		/// Routine om beglazingset uit een xml bestand te lezen.
		/// </summary>
		/// <param name="ParentNode">XML node.</param>
		/// <returns>Beglazingset.</returns>
		internal static DhKozijnProfielSetBeglazing XmlRead(System.Xml.XmlNode ParentNode)
		{
			// node is that class element. The switch below reads from the same node through
			// ParentNode.FirstChild.
			System.Xml.XmlNode node = ParentNode.FirstChild;

			DhKozijnPasvormSoortEnum pasvormSoortEnum;
			DhKozijnPasvormSoortEnum richting;
			int invoerKant;
			DhKozijnPasvorm pasVormA = null;
			DhKozijnPasvorm pasVormB = null;
			// The base reader checks the element against mKlasseNaam and returns the set's
			// fit-shape values. The profile itself is rebuilt below.
			DhKozijnProfielSet.XmlRead(ParentNode, mKlasseNaam, out pasvormSoortEnum, out richting, out invoerKant, out pasVormA, out pasVormB);

			DhKozijnBasisObject profiel = null;
			DhKozijnProfielSetBeglazing serie1 = null;

			// The element name of the first stored profile selects the branch. It matches the full
			// type name, so an unknown name leaves serie1 null.
			switch (ParentNode.FirstChild.SelectSingleNode("Profielen").FirstChild.Name)
			{
				case "TelroRix.DhKozijnProfielGlaslat":
					profiel = new DhKozijnProfielGlaslat(node.SelectSingleNode("Profielen").FirstChild);
					// The profile read from XML serves only as a search key: the first
					// active-series glazing bead that matches it through EqualsStructuur becomes
					// the source.
					DhKozijnProfielGlaslat glaslatProfiel = DhKozijnSessieFactory.Huidig().ActieveSerie.Glaslatten.Find(c =>
					{
						return c.EqualsStructuur(profiel);
					});
					// The mirror flags are written onto a copy of the series entry before it goes
					// to the constructor, which stores the result of Copy().
					glaslatProfiel = glaslatProfiel.Copy(true) as DhKozijnProfielGlaslat;
					glaslatProfiel.SpiegelX = profiel.SpiegelX;
					glaslatProfiel.SpiegelY = profiel.SpiegelY;
					serie1 = new DhKozijnProfielSetBeglazing(glaslatProfiel as DhKozijnProfielGlaslat);
					break;

				case "TelroRix.DhKozijnProfielGlaszetting":
					profiel = new DhKozijnProfielGlaszetting(node.SelectSingleNode("Profielen").FirstChild);
					DhKozijnProfielGlaszetting glaszetProfiel = DhKozijnSessieFactory.Huidig().ActieveSerie.Glaszettingsprofielen.Find(c =>
					{
						return c.EqualsStructuur(profiel);
					});
					// Same lookup-copy-mirror sequence as for the glazing bead, but against the
					// series' glazing setting profiles.
					glaszetProfiel = glaszetProfiel.Copy(true) as DhKozijnProfielGlaszetting;
					glaszetProfiel.SpiegelX = profiel.SpiegelX;
					glaszetProfiel.SpiegelY = profiel.SpiegelY;
					serie1 = new DhKozijnProfielSetBeglazing(glaszetProfiel as DhKozijnProfielGlaszetting);
					break;

				case "TelroRix.DhKozijnProfielGlasroede":
					profiel = new DhKozijnProfielGlasroede(node.SelectSingleNode("Profielen").FirstChild);
					DhKozijnProfielGlasroede glasroedeProfiel = DhKozijnSessieFactory.Huidig().ActieveSerie.Glasroeden.Find(c =>
					{
						return c.EqualsStructuur(profiel);
					});
					// Same sequence again, against the series' glazing bars.
					glasroedeProfiel = glasroedeProfiel.Copy(true) as DhKozijnProfielGlasroede;
					glasroedeProfiel.SpiegelX = profiel.SpiegelX;
					glasroedeProfiel.SpiegelY = profiel.SpiegelY;
					serie1 = new DhKozijnProfielSetBeglazing(glasroedeProfiel as DhKozijnProfielGlasroede);
					break;
			}

			// Null when the profile element name matched none of the three cases.
			return serie1;
		}
		#endregion Xml-bestanden

		#endregion Methoden
	}
}

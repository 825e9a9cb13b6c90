/*
 * Drives the wizard that creates a new building object. Maak creates the object at once and adds
 * the type and part-object pages. It also adds a company page and a merk/serie page, each only
 * when the building-object type supports it. A cancelled wizard deletes the object on close. A
 * confirmed one gets its popularity, group feature, company link and feature from the pages'
 * state, and then its name is recomputed. BouwObjectToegevoegd is raised in both cases, with null
 * after a cancel.
 */
#region

using System;
using System.Collections.Generic;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Main;
using GalaSoft.MvvmLight.Command;

#endregion

namespace JalviRix.ViewModel.Dialogen
{
	public class NieuwBouwObjectDialoogViewModel : WizardData
	{
		public event Action<BouwObject> BouwObjectToegevoegd;

		public BouwObject BouwObject { get; private set; }

		private NieuwBouwObjectDialoogViewModel_Type m_Type;

		private NieuwBouwObjectDialoogViewModel_DeelObjectenSelector m_Selector;

		private NieuwBouwObjectDialoogViewModel_MerkSerie m_MerkSerie;

		private NieuwBouwObjectDialoogViewModel_Bedrijf m_Bedrijf;

		public override string KlaarTekst()
		{
			return BouwObject.BouwObjectType.Naam + " toevoegen";
		}

		public override void OnClose()
		{
			base.OnClose();
			// Without OK, the object made in Maak is removed again, so nothing half-built stays
			// behind.
			if (!DialogOk)
			{
				BouwObjectDiensten.VerwijderBouwObject(BouwObject);
				BouwObject = null;
			}
			else
			{
				BouwObject.Ververs();
				// Normaal leaves Populariteit as it was set at creation; the other three types map
				// to 91, 92 and 93.
				if (m_Type.Type == NieuwBouwObjectDialoogViewModel_Type.NieuwBouwObjectDialoogViewModel_TypeEnum.SubMetCad)
				{
					BouwObject.Populariteit = 91;
				}
				else if (m_Type.Type == NieuwBouwObjectDialoogViewModel_Type.NieuwBouwObjectDialoogViewModel_TypeEnum.SubZonderCad)
				{
					BouwObject.Populariteit = 92;
				}
				else if (m_Type.Type == NieuwBouwObjectDialoogViewModel_Type.NieuwBouwObjectDialoogViewModel_TypeEnum.Raamkraam)
				{
					BouwObject.Populariteit = 93;
				}
				if (m_MerkSerie != null)
				{
					DeelObject dO = DeelObjectDiensten.GeefOfMaakMerkSerie(BouwObject, m_MerkSerie.Merk, m_MerkSerie.Serie);
					// The && chain reaches Enum.Parse only when there is a conflict and the
					// properties can be moved to features; OplossingType must then hold an enum
					// name such as "Kenmerken".
					if (m_MerkSerie.HeeftItemConflict && m_MerkSerie.KanNaarKenmerkenKopieren && (NieuwBouwObjectDialoogViewModel_MerkSerie.GroepskenmerkConflictOplossing)Enum.Parse(typeof(NieuwBouwObjectDialoogViewModel_MerkSerie.GroepskenmerkConflictOplossing), m_MerkSerie.OplossingType) == NieuwBouwObjectDialoogViewModel_MerkSerie.GroepskenmerkConflictOplossing.Kenmerken)
					{
						DeelObjectDiensten.VerplaatsNietGefiatteerdeEigenschappen(BouwObject, dO, new List<string> { "serie" });
					}
					DeelObject dO2;
					// dO is reassigned here: the merk/serie group feature is looked up on the
					// type, created if the lookup fails, and that result is what gets linked.
					if (!DeelObjectDiensten.GeefMerkSerie(BouwObject.BouwObjectType, m_MerkSerie.Merk, m_MerkSerie.Serie, out dO2, out dO))
					{
						dO = DeelObjectDiensten.MaakMerkSerie(BouwObject.BouwObjectType, m_MerkSerie.Merk, m_MerkSerie.Serie);
					}
					BouwObjectDiensten.KoppelGroepskenmerkAan(BouwObject, BouwObject.BouwObjectType, dO);
				}
				bool isAbstract = false;
				string verkorteNaam = "";
				if (m_Bedrijf != null && m_Bedrijf.GekozenBedrijf != null)
				{
					// A company with exactly this name marks the object abstract and uses an empty
					// short name; any other company supplies its short name, with null turned into
					// "".
					if (m_Bedrijf.GekozenBedrijf.Naam == "Fabrikant Abstract")
					{
						verkorteNaam = "";
						isAbstract = true;
					}
					else
					{
						verkorteNaam = GeefVerkorteNaam();
						if (verkorteNaam == null)
						{
							verkorteNaam = "";
						}
					}
					OpbouwDiensten.KoppelBedrijf(m_Bedrijf.GekozenBedrijf, BouwObject, DienstenBasis.KoppelEnum.KoppelAan, true);
				}
				if (BouwObject.BouwObjectType.KenmerkType != null)
				{
					DeelObject dO3 = DeelObjectDiensten.GeefOfMaakSubKenmerk(BouwObject.BouwObjectType, isAbstract ? "Abstract" : "MERKEN", verkorteNaam);
					DeelObjectDiensten.VoegKenmerkToe(BouwObject, dO3 as Kenmerk);
				}
				BouwObject.HerberekenNaam();
			}
			if (this.BouwObjectToegevoegd != null)
			{
				this.BouwObjectToegevoegd(BouwObject);
			}
		}

		public static NieuwBouwObjectDialoogViewModel Maak(BouwObjectType bot)
		{
			NieuwBouwObjectDialoogViewModel nieuwBouwObjectDialoogViewModel = new NieuwBouwObjectDialoogViewModel();
			nieuwBouwObjectDialoogViewModel.BouwObject = BouwObjectDiensten.MaakNieuwBouwObject(bot, false, 96);
			nieuwBouwObjectDialoogViewModel.VoegWizardPaginaToe(nieuwBouwObjectDialoogViewModel.m_Type = new NieuwBouwObjectDialoogViewModel_Type(nieuwBouwObjectDialoogViewModel));
			nieuwBouwObjectDialoogViewModel.VoegWizardPaginaToe(nieuwBouwObjectDialoogViewModel.m_Selector = new NieuwBouwObjectDialoogViewModel_DeelObjectenSelector(nieuwBouwObjectDialoogViewModel));
			if (BouwObjectDiensten.KanBedrijfOpbouwenNaarBot(nieuwBouwObjectDialoogViewModel.BouwObject.BouwObjectType))
			{
				nieuwBouwObjectDialoogViewModel.VoegWizardPaginaToe(nieuwBouwObjectDialoogViewModel.m_Bedrijf = new NieuwBouwObjectDialoogViewModel_Bedrijf(nieuwBouwObjectDialoogViewModel));
			}
			if (nieuwBouwObjectDialoogViewModel.BouwObject.BouwObjectType.GroepsKenmerkType != null)
			{
				nieuwBouwObjectDialoogViewModel.VoegWizardPaginaToe(nieuwBouwObjectDialoogViewModel.m_MerkSerie = new NieuwBouwObjectDialoogViewModel_MerkSerie(nieuwBouwObjectDialoogViewModel));
			}
			return nieuwBouwObjectDialoogViewModel;
		}

		protected override void OnVolgende()
		{
			// When the current page is the merk/serie page and a company page exists, Merk is
			// prefilled with the company's short name and the tree is rebuilt, so the tree's
			// filter matches that merk.
			if (HuidigePagina == m_MerkSerie && m_Bedrijf != null)
			{
				string merk = GeefVerkorteNaam();
				m_MerkSerie.Merk = merk;
				m_MerkSerie.LaadBoom();
			}
		}

		/// <summary>
		/// Requires m_Bedrijf and its chosen company to be set. Items are set before the lookup by
		/// name, and null is returned when the short-name item has no value.
		/// </summary>
		public string GeefVerkorteNaam()
		{
			ItemDiensten.ZetItems(m_Bedrijf.GekozenBedrijf, false);
			Item item = m_Bedrijf.GekozenBedrijf.GeefItemViaNaam("verkorte naam");
			if (item.DhItem.Waarde != null)
			{
				return ItemDiensten.GeefDhItemWaarde(item.DhItem, "NieuwBouwobject bedrijfsnaam").ToString();
			}
			return null;
		}
	}
}

using System;
using System.IO;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhBasisUI;
using BelroRia;

namespace BelroRiaUI
{
	/// <summary>
	/// Onderwerp van de bestekdefinitie: de vensters (opbouw, tekst, voorwaarden en de viewers), de
	/// commando's onder Invoegen > Besteksdefinitie en kopieren, knippen, plakken en verwijderen, die
	/// naar het contextmenu van de opbouw gaan, en
	/// de voorbereiding van de bestekakties. Een aktie wijzigt de regels van het geopende
	/// BelroRiaDocument ("DhBestekRegels") rond de huidige regel ("DhHuidigeBestekRegel") met de
	/// functies van Bestek en bewaart de regels voor en na, zodat hij ongedaan en herhaald kan worden.
	/// </summary>
	public class BelroRiaOnderwerp : EldaRioOnderwerp
	{
		public override void Opstarten()
		{
			DhDll.Opstarten();
			DhRegistratie.RegistreerOnderwerp(this, DhDll.GeefAssembly());
		}

		public override void Afsluiten()
		{
			DhDll.Afsluiten();
		}

		public override void InitialiseerDialoog(DhWinForm WinDialoog)
		{
			HoofdDialoog = WinDialoog;
			if (HoofdMenu["Invoegen"] == null)
			{
				HoofdMenu.Add(DhStandaardCommandos.Invoegen());
				HoofdMenu["Invoegen"].Add(this, null, null);
			}
			DhCommando Besteksdefinitie = BelroRiaCommandos.Besteksdefinitie();
			HoofdMenu.Add(Besteksdefinitie);
			Besteksdefinitie.Add(this, null, null);
			DhCommando[] Commandos = new DhCommando[] {
				BelroRiaCommandos.ToevoegenGroep(), BelroRiaCommandos.InvoegenGroep(), BelroRiaCommandos.TussenvoegenGroep(),
				BelroRiaCommandos.InvoegenBestekspost(), BelroRiaCommandos.InvoegenSpecificatie(), BelroRiaCommandos.InvoegenBouwdeel(),
				BelroRiaCommandos.InvoegenRubriek(), BelroRiaCommandos.InvoegenNotitie(), BelroRiaCommandos.StandaardMaken(), BelroRiaCommandos.GaNaar() };
			foreach (DhCommando Commando in Commandos)
			{
				HoofdMenu.Add(Commando);
				Commando.Add(this, new DhClickHandler(this.NaarOpbouw), new DhUpdateHandler(this.NaarOpbouwBijwerken));
			}
			foreach (string Id in new string[] { "Kopieren", "Knippen", "Plakken", "Verwijderen" })
				HoofdMenu[Id].Add(this, new DhClickHandler(this.NaarOpbouw), new DhUpdateHandler(this.NaarOpbouwBijwerken));
			Dialoog.AddControl("BelroRiaUI.BestekOpbouw", "Bestekdefinitie", "Bestekdefinitie", this, null);
			Dialoog.AddControl("BelroRiaUI.Bestekstekst", "Bestekstekst", "Bestekstekst", this, null);
			Dialoog.AddControl("BelroRiaUI.Voorwaarden", "Voorwaarden", "Voorwaarden", this, null);
			Dialoog.AddControl("BelroRiaUI.BestekViewer", "Bestekviewer", "Bestekviewer", this, null);
			Dialoog.AddControl("BelroRiaUI.BestekOpbouwViewer", "Bestekdefinitieviewer", "Bestekdefinitieviewer", this, null);
		}

		/// <summary>
		/// De commando's van het hoofdmenu worden door de opbouw uitgevoerd en bijgewerkt, zoals zijn
		/// contextmenu dat doet.
		/// </summary>
		private void NaarOpbouw(DhCommando Commando)
		{
			DhWinControl Opbouw = Dialoog.GetControl("Bestekdefinitie") as DhWinControl;
			if (Opbouw != null)
				Opbouw.DoClickHandler(Commando);
		}

		private void NaarOpbouwBijwerken(DhCommando Commando)
		{
			DhWinControl Opbouw = Dialoog.GetControl("Bestekdefinitie") as DhWinControl;
			if (Opbouw != null)
				Opbouw.DoUpdateHandler(Commando, this);
			else
				Commando.Onderwerpen[this].Enabled = false;
		}

		/// <summary>
		/// Een geopend bestek zet zijn regels in het dialoog; een nieuw bestek krijgt lege regels.
		/// Een bestekaktie wordt hier uitgevoerd; alleen een aktie die de regels wijzigt krijgt een
		/// do- en undo-functie.
		/// </summary>
		public override void BereidAktieVoor(DhAktieObject Aktie)
		{
			DhAktieOpenen Openen = Aktie as DhAktieOpenen;
			if (Openen != null)
			{
				BelroRiaDocument Document = Openen.TeOpenen as BelroRiaDocument;
				if (Document != null)
				{
					if (Document.Inhoud == null)
						Document.Inhoud = new DhBestekRegels();
					Dialoog.ZetHuidig("DhBestekRegels", Document.Inhoud);
				}
				// Dh.dll heeft één onderwerp in DhRegistratie: een geometriedocument of recept dat het documentonderwerp
				// opent, wordt hier de huidige geometrie (de 2D viewer) of het huidige recept.
				if (Openen.TeOpenen is DhGeometrie.DhGeDocument Ge && Ge.Inhoud is DhGeometrie.DhGeInhoud GeInhoud)
					Dialoog.ZetHuidig("DhGeGeometrie", GeInhoud.Container);
				if (Openen.TeOpenen is FenteNia.FenteNiaDocument Recept && Recept.Inhoud != null)
					Dialoog.ZetHuidig("DhReRecept", Recept.Inhoud);
				return;
			}

			DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
			if (Regels == null)
				return;
			DhBestekRegels Voor = Kopie(Regels);
			if (!Wijzig(Aktie, Regels, Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel))
				return;
			Aktie.VoorAktie = Voor;
			Aktie.NaAktie = Kopie(Regels);
			Aktie.DoAktieFunctie = new DoAktieDelegate(this.Herhaal);
			Aktie.UndoAktieFunctie = new UndoAktieDelegate(this.MaakOngedaan);
		}

		/// <summary>
		/// Na elke aktie wordt de bestekstekst opnieuw gemaakt voor de bestekviewer.
		/// </summary>
		public override void Toon(DhAktieObject Aktie)
		{
			DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
			DhBestekRegels Tekst = null;
			if (Regels != null)
			{
				Tekst = new DhBestekRegels();
				Tekst.GenereerBestekstekst(Regels);
			}
			Dialoog.ZetHuidig("DhBestekViewRegels", Tekst);
			Dialoog.Toon("DhBestekViewRegels");
		}

		private void Herhaal(DhAktieObject Aktie)
		{
			ZetRegels(Aktie.NaAktie as DhBestekRegels, Aktie);
		}

		private void MaakOngedaan(DhAktieObject Aktie)
		{
			ZetRegels(Aktie.VoorAktie as DhBestekRegels, Aktie);
		}

		/// <summary>
		/// Zet een kopie van de bewaarde regels in de lijst van het document, zodat de vensters die
		/// lijst blijven tonen.
		/// </summary>
		private void ZetRegels(DhBestekRegels Bewaard, DhAktieObject Aktie)
		{
			DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
			if (Regels == null || Bewaard == null)
				return;
			Regels.Clear();
			foreach (DhBestekRegel Regel in Kopie(Bewaard))
				Regels.Add(Regel);
			Dialoog.ZetHuidig("DhHuidigeBestekRegel", null);
			Dialoog.Toon("DhBestekRegels");
			Toon(Aktie);
		}

		private static DhBestekRegels Kopie(DhBestekRegels Regels)
		{
			DhBestekRegels Nieuw = new DhBestekRegels();
			foreach (DhBestekRegel Regel in Regels)
				Nieuw.Add(new DhBestekRegel(Regel));
			return Nieuw;
		}

		/// <summary>
		/// Voert de aktie uit op de regels; false als er niets gewijzigd is.
		/// </summary>
		private bool Wijzig(DhAktieObject Aktie, DhBestekRegels Regels, DhBestekRegel Gekozen)
		{
			DhBestekRegels Nieuw = new DhBestekRegels();
			int Index = Gekozen == null ? -1 : ZoekRegel(Regels, Gekozen);

			if (Aktie is DhAktieGroepInvoegen || (Aktie is DhAktieGroepTussenvoegen && Index < 0))
			{
				Bestek.GroepToevoegen(Regels, null, Nieuw);
				return Voegin(Regels, Regels.Count, Nieuw);
			}
			if (Aktie is DhAktieGroepTussenvoegen)
			{
				// De nieuwe groep krijgt het nummer van de gekozen groep en komt ervoor; die groep en
				// de volgende schuiven een nummer op.
				Bestek.GroepToevoegen(Regels, Gekozen, Nieuw);
				int Begin = 0;
				while (Regels[Begin].Groep < Gekozen.Groep)
					Begin++;
				for (int i = Begin; i < Regels.Count; i++)
					Regels[i].Groep++;
				return Voegin(Regels, Begin, Nieuw);
			}
			if (Aktie is DhAktieBestekspostInvoegen)
			{
				frmCatalogus Catalogus = Kies(F => F.Kortteksten());
				if (Catalogus.RetValue.Length == 0)
					return false;
				Bestek.PostToevoegen(Catalogus.RetValue, Catalogus.RetValue2, Catalogus.RetValue3, Gekozen, Regels, Nieuw);
				return Voegin(Regels, EindeGroep(Regels, Gekozen), Nieuw);
			}
			if (Aktie is DhAktieSpecificatieInvoegen)
			{
				frmCatalogus Catalogus = Kies(F => F.Specificaties());
				if (Catalogus.RetValue.Length == 0)
					return false;
				Bestek.SpecificatieToevoegen(Catalogus.RetValue, Catalogus.RetValue2, Gekozen, Regels, Nieuw);
				return Voegin(Regels, EindeGroep(Regels, Gekozen), Nieuw);
			}
			if (Aktie is DhAktieBestekregelTekstBewerken)
			{
				DhAktieBestekregelTekstBewerken Bewerken = Aktie as DhAktieBestekregelTekstBewerken;
				Bewerken.HuidigeRegel.Tekst = Bewerken.Tekst;
				return true;
			}
			if (Aktie is DhAktieBestekregelVoorwaardeBewerken)
			{
				DhAktieBestekregelVoorwaardeBewerken Bewerken = Aktie as DhAktieBestekregelVoorwaardeBewerken;
				Bewerken.HuidigeRegel.Voorwaarde = Bewerken.Voorwaarde;
				return true;
			}
			if (Index < 0)
				return false;

			if (Aktie is DhAktieVariantInvoegen)
			{
				BelroRiaDocument Document = Dialoog.GeefHuidig("BelroRiaDocument") as BelroRiaDocument;
				frmCatalogus Catalogus = Kies(F => F.Varianten(Gekozen.Variant, Document == null ? "" : Document.BestandsNaam));
				if (Catalogus.RetValue.Length == 0)
					return false;
				Bestek.VariantToevoegen(Catalogus.RetValue, Catalogus.RetValue2, Gekozen, Regels, Nieuw);
				return Voegin(Regels, EindeBlok(Regels, Index), Nieuw);
			}
			if (Aktie is DhAktieBouwdeelInvoegen)
			{
				frmCatalogus Catalogus = Kies(F => F.Bouwdelen(Gekozen.Post));
				if (Catalogus.RetValue.Length == 0)
					return false;
				Bestek.BouwdeelToevoegen(Catalogus.RetValue, Gekozen, Regels, Nieuw);
				return Voegin(Regels, EindeBlok(Regels, Index), Nieuw);
			}
			if (Aktie is DhAktieVrijeRubriekInvoegen)
			{
				// Het nieuwe onderdeel komt aan het einde van de rubriek van de post.
				Bestek.VrijeRubriekToevoegen(Gekozen, Regels, Nieuw);
				int Post = Index;
				while (Post > 0 && Regels[Post].Level > 1)
					Post--;
				return Voegin(Regels, EindeBlok(Regels, Post), Nieuw);
			}
			if (Aktie is DhAktieNotitieInvoegen)
			{
				Bestek.NotitieToevoegen(Regels, Gekozen, Nieuw);
				return Voegin(Regels, EindeBlok(Regels, Index), Nieuw);
			}
			if (Aktie is DhAktieSchraptekstInvoegen)
			{
				Bestek.SchraptekstSelecteren(Gekozen, Regels, Nieuw, "", "");
				return Voegin(Regels, Index + 1, Nieuw);
			}
			if (Aktie is DhAktieBestekregelsKopieren || Aktie is DhAktieBestekregelsKnippen)
			{
				Bestek.Kopieren(Gekozen, Regels, Nieuw);
				if (Nieuw.Count == 0)
					return false;
				DhBasisKlembord.ClipboardWrite(Nieuw, Aktie is DhAktieBestekregelsKnippen ? eClipboardAktie.DhKnippen : eClipboardAktie.DhKopieren);
				if (Aktie is DhAktieBestekregelsKopieren)
					return false;
			}
			if (Aktie is DhAktieBestekregelsKnippen || Aktie is DhAktieBestekregelsVerwijderen)
			{
				DhBestekRegels Weg = new DhBestekRegels();
				Bestek.Wissen(Gekozen, Regels, Weg);
				for (int i = 0; i < Weg.Count; i++)
					Regels.RemoveAt(Index);
				Dialoog.ZetHuidig("DhHuidigeBestekRegel", Index < Regels.Count ? Regels[Index] : null);
				return Weg.Count > 0;
			}
			if (Aktie is DhAktieBestekregelsPlakken)
			{
				DhBestekRegels Klembord = DhBasisKlembord.ClipboardRead() as DhBestekRegels;
				if (Klembord == null)
					return false;
				Nieuw = Kopie(Klembord);
				Bestek.Plakken(Regels, Nieuw);
				return Voegin(Regels, Nieuw.Count > 0 && Nieuw[0].Soort == "GR" ? Regels.Count : EindeBlok(Regels, Index), Nieuw);
			}
			if (Aktie is DhAktieBestekregelGlobaleVoorwaarde)
			{
				Gekozen.GlobaleVoorwaarde = !Gekozen.GlobaleVoorwaarde;
				return true;
			}
			if (Aktie is DhAktieStandaardMaken)
			{
				// De variant wordt bij het opslaan van het bestek als template naast het bestek
				// geschreven.
				SaveFileDialog Opslaan = new SaveFileDialog();
				Opslaan.Filter = "Template (*.xmlstd)|*.xmlstd";
				if (Opslaan.ShowDialog() != DialogResult.OK)
					return false;
				Gekozen.Standaard = Path.GetFileName(Opslaan.FileName);
				return true;
			}
			if (Aktie is DhAktieGaNaar)
			{
				GaNaar Venster = new GaNaar(Regels);
				ToonModaal(Venster);
				if (Venster.Bestekregel != null)
					Dialoog.ZetHuidig("DhHuidigeBestekRegel", Venster.Bestekregel);
			}
			return false;
		}

		/// <summary>
		/// Toont de catalogus in de gevraagde vorm; de keuze staat daarna in RetValue.
		/// </summary>
		private frmCatalogus Kies(Action<frmCatalogus> Vorm)
		{
			frmCatalogus Catalogus = new frmCatalogus();
			Vorm(Catalogus);
			ToonModaal(Catalogus);
			return Catalogus;
		}

		/// <summary>
		/// Deze vensters verbergen of ruimen zichzelf op in plaats van te sluiten; Mono schakelt het
		/// hoofdvenster dan niet meer in, dus dat gebeurt hier.
		/// </summary>
		private void ToonModaal(Form Venster)
		{
			Venster.ShowDialog();
			HoofdDialoog.Enabled = true;
		}

		private bool Voegin(DhBestekRegels Regels, int Index, DhBestekRegels Nieuw)
		{
			for (int i = 0; i < Nieuw.Count; i++)
				Regels.Insert(Index + i, Nieuw[i]);
			if (Nieuw.Count > 0)
				Dialoog.ZetHuidig("DhHuidigeBestekRegel", Nieuw[0]);
			return Nieuw.Count > 0;
		}

		private static int ZoekRegel(DhBestekRegels Regels, DhBestekRegel Regel)
		{
			for (int i = 0; i < Regels.Count; i++)
				if (Regels[i] == Regel)
					return i;
			for (int i = 0; i < Regels.Count; i++)
				if (Regels[i].ContextEquals(Regel))
					return i;
			return -1;
		}

		/// <summary>
		/// Achter de regel en de diepere regels die erop volgen.
		/// </summary>
		private static int EindeBlok(DhBestekRegels Regels, int Index)
		{
			int Einde = Index + 1;
			while (Einde < Regels.Count && Regels[Einde].Level > Regels[Index].Level)
				Einde++;
			return Einde;
		}

		/// <summary>
		/// Achter de laatste regel van de groep van de gekozen regel (zonder keuze groep 1).
		/// </summary>
		private static int EindeGroep(DhBestekRegels Regels, DhBestekRegel Gekozen)
		{
			int Groep = Gekozen == null ? 1 : Gekozen.Groep;
			int Einde = Regels.Count;
			while (Einde > 0 && Regels[Einde - 1].Groep > Groep)
				Einde--;
			return Einde;
		}
	}
}

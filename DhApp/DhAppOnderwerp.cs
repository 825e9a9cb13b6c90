using System;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhObject;
using DhDocument;
using BelroRia;
using DhAfbeeldstijl;
using CYMELIA;

namespace DhApp
{
	/// <summary>
	/// Onderwerp van de documentvensters: de tekst- en webviewer en het openen van een tekstbestand,
	/// een bestek (BelroRiaDocument), een afbeeldstijldocument of een geometriedocument daarin.
	/// </summary>
	public class DhAppOnderwerp : EldaRioOnderwerp
	{
		const string cTekstbestanden = "Alle ondersteunde bestanden (*.rtf; *.txt; *.asc; *.utxt; *.htm; *.html; *.xml; *.svg)|*.rtf;*.txt;*.asc;*.utxt;*.htm;*.html;*.xml;*.svg|Alle bestanden (*.*)|*.*";

		/// <summary>
		/// Het onderwerp hoort bij de bibliotheek waarin de documenten en viewers staan.
		/// </summary>
		public override void Opstarten()
		{
			DhRegistratie.RegistreerOnderwerp(this, typeof(DhTekstbestandDocument).Assembly);
		}

		public override void InitialiseerDialoog(DhWinForm WinDialoog)
		{
			HoofdDialoog = WinDialoog;
			// Bestand > Nieuw, Openen en Opslaan zijn van het documentonderwerp (DhDocumentUI); Openen opent hier
			// een tekstbestand alleen als een venster van dit onderwerp de focus heeft.
			HoofdMenu["Openen"].Add(this, new DhClickHandler(this.BestandOpenen), null);
			HoofdMenu["Openen"].Onderwerpen[this].MenuVisible = false;
			HoofdMenu["Openen"].Onderwerpen[this].ToolbarVisible = false;
			Dialoog.AddControl("DhDocViewerUI.RichTextViewer", "TekstViewer", "Tekst viewer", this, null);
			Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "Web viewer", this, null);
			// De wizards die DhWzBundel in de programmamap vindt (DhWz*.dll), elk een commando onder Wizards, met de gebouwcontroller van het programma.
			if (DhConfiguratie.GeefAlgemeenProgrammaPad() == "")
				DhConfiguratie.ZetAlgemeenProgrammaPad(Application.StartupPath);
			DhWzBundel.Default = DhWzBundel.Create();
			if (DhWzBundel.Default == null)
				return;
			DhWzBundel.Default.GebouwController = new CYMELIA.Gebouw.DhGebouwController(new Version());
			// De kozijnsessie van de wizards krijgt de standaardinstellingen van de gebruiker, zoals het testprogramma ze zet.
			TelroRix.DhKozijnSessieFactory.Huidig().ZetUserInstellingenValidatie();
			HoofdMenu.Add(new DhCommando { Id = "Wizards", Tekst = "Wizards" });
			HoofdMenu["Wizards"].Add(this);
			foreach (IDhWzLader Lader in DhWzBundel.Default.WizardLaders)
			{
				DhCommando Commando = new DhCommando { Id = "Wizard " + Lader.Naam, Tekst = Lader.Naam, ParentMenu = "Wizards" };
				HoofdMenu.Add(Commando);
				Commando.Add(this, C => Lader.Execute(), null);
			}
		}

		/// <summary>
		/// Open het gekozen bestand als DhTekstbestandDocument, met het bestekfilter als
		/// BelroRiaDocument, met het afbeeldstijlfilter als DhAfbeeldstijlDocument of met het geometriefilter
		/// als DhGeDocument; de viewers tonen het.
		/// </summary>
		private void BestandOpenen(DhCommando Commando)
		{
			OpenFileDialog OF = new OpenFileDialog();
			OF.Filter = cTekstbestanden + "|" + DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhBestek)
				+ "|" + DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhAfbeeldStijl) + "|" + DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhGeometrie);
			if (OF.ShowDialog() != DialogResult.OK)
				return;
			if (OF.FilterIndex == 3)
			{
				BestekOpenen(OF.FileName, false);
				return;
			}
			if (OF.FilterIndex == 4)
			{
				AfbeeldstijlOpenen(OF.FileName);
				return;
			}
			if (OF.FilterIndex == 5)
			{
				GeometrieOpenen(OF.FileName);
				return;
			}
			DhTekstbestandDocument Document = new DhTekstbestandDocument();
			Document.BestandsNaam = OF.FileName;
			DhAktieOpenen Openen = new DhAktieOpenen();
			Openen.TeOpenen = Document;
			HoofdDialoog.VoerAktieUit(Openen);
		}

		private void BestekOpenen(string Bestand, bool Nieuw)
		{
			BelroRiaDocument Document = new BelroRiaDocument();
			Document.ForceerBestandsNaam(Bestand);
			Document.VerwijderCache();
			if (Nieuw && DhBestandsSysteem.BestandBestaat(Bestand))
				DhBestandsSysteem.VerwijderBestand(Bestand);
			else if (!Nieuw)
			{
				DhResultaat Resultaat = Document.Lezen();
				if (!Resultaat.Resultaat)
					MessageBox.Show(Resultaat.Melding);
			}
			DhAktieOpenen Openen = new DhAktieOpenen();
			Openen.TeOpenen = Document;
			HoofdDialoog.VoerAktieUit(Openen);
		}

		private void AfbeeldstijlOpenen(string Bestand)
		{
			DocumentOpenen(new DhAfbeeldstijlDocument(), Bestand);
		}

		/// <summary>
		/// Een geometriebestand als DhGeDocument; zijn geometrie wordt de huidige DhGeGeometrie, die de
		/// 2D-viewer van DhGeometrieUI toont.
		/// </summary>
		private void GeometrieOpenen(string Bestand)
		{
			DocumentOpenen(new DhGeometrie.DhGeDocument(), Bestand);
		}

		private void DocumentOpenen(DhBasisDocument Document, string Bestand)
		{
			Document.ForceerBestandsNaam(Bestand);
			DhResultaat Resultaat = Document.Lezen();
			if (!Resultaat.Resultaat)
			{
				MessageBox.Show(Resultaat.Melding);
				return;
			}
			if (Document is DhGeometrie.DhGeDocument)
				Dialoog.ZetHuidig("DhGeGeometrie", (Document.Inhoud as DhGeometrie.DhGeInhoud)?.Container);
			DhAktieOpenen Openen = new DhAktieOpenen();
			Openen.TeOpenen = Document;
			HoofdDialoog.VoerAktieUit(Openen);
		}
	}
}

using System;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhObject;
using DhDocument;
using BelroRia;
using DhAfbeeldstijl;

namespace DhApp
{
	/// <summary>
	/// Onderwerp van de documentvensters: de tekst- en webviewer, het openen van een
	/// tekstbestand, een nieuw, geopend of opgeslagen bestek (BelroRiaDocument), een geopend of
	/// opgeslagen afbeeldstijldocument, een geopend geometriedocument en het laden en opslaan van een opstelling (.dho).
	/// </summary>
	public class DhAppOnderwerp : EldaRioOnderwerp
	{
		const string cTekstbestanden = "Alle ondersteunde bestanden (*.rtf; *.txt; *.asc; *.utxt; *.htm; *.html; *.xml; *.svg)|*.rtf;*.txt;*.asc;*.utxt;*.htm;*.html;*.xml;*.svg|Alle bestanden (*.*)|*.*";
		const string cOpstellingen = "Opstellingen (*.dho)|*.dho";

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
			HoofdMenu["Nieuw"].Add(this, new DhClickHandler(this.BestekNieuw), null);
			HoofdMenu["Openen"].Add(this, new DhClickHandler(this.BestandOpenen), null);
			HoofdMenu["Opslaan"].Add(this, new DhClickHandler(this.BestandOpslaan), new DhUpdateHandler(this.BestekOpslaanBijwerken));
			HoofdMenu["Opstelling laden"].Add(this, new DhClickHandler(this.OpstellingLaden), null);
			HoofdMenu["Opstelling laden"].Onderwerpen[this].ToolbarVisible = false;
			HoofdMenu["Opstelling opslaan"].Add(this, new DhClickHandler(this.OpstellingOpslaan), null);
			HoofdMenu["Opstelling opslaan"].Onderwerpen[this].ToolbarVisible = false;
			Dialoog.AddControl("DhDocViewerUI.RichTextViewer", "TekstViewer", "Tekst viewer", this, null);
			Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "Web viewer", this, null);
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

		/// <summary>
		/// Een nieuw bestek onder de gekozen naam; een bestaand bestand met die naam vervalt.
		/// </summary>
		private void BestekNieuw(DhCommando Commando)
		{
			SaveFileDialog SF = new SaveFileDialog();
			SF.Filter = DhBasisDocument.GeefBestandenFilter(eItemWaardeType.DhBestek);
			if (SF.ShowDialog() == DialogResult.OK)
				BestekOpenen(SF.FileName, true);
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

		/// <summary>
		/// Legt eerst de wijzigingen in het venster met de focus vast; slaat dan het geopende bestek
		/// en het geopende afbeeldstijldocument op.
		/// </summary>
		private void BestandOpslaan(DhCommando Commando)
		{
			if (!Dialoog.MaakOpname())
				return;
			if (Dialoog.GeefHuidig("BelroRiaDocument") is BelroRiaDocument)
				BestekOpslaan(Commando);
			DhAfbeeldstijlDocument Stijl = Dialoog.GeefHuidig("DhAfbeeldstijlDocument") as DhAfbeeldstijlDocument;
			if (Stijl == null)
				return;
			DhResultaat Resultaat = Stijl.Opslaan();
			if (!Resultaat.Resultaat)
				MessageBox.Show(Resultaat.Melding);
		}

		private void BestekOpslaan(DhCommando Commando)
		{
			BelroRiaDocument Document = Dialoog.GeefHuidig("BelroRiaDocument") as BelroRiaDocument;
			DhResultaat Resultaat = Document.Opslaan();
			Document.MoederBestandOpslaan();
			if (!Resultaat.Resultaat)
				MessageBox.Show(Resultaat.Melding);
		}

		private void BestekOpslaanBijwerken(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Enabled = Dialoog.GeefHuidig("BelroRiaDocument") is BelroRiaDocument
				|| Dialoog.GeefHuidig("DhAfbeeldstijlDocument") is DhAfbeeldstijlDocument;
		}

		private void OpstellingLaden(DhCommando Commando)
		{
			OpenFileDialog OF = new OpenFileDialog();
			OF.Filter = cOpstellingen;
			if (OF.ShowDialog() == DialogResult.OK)
				Dialoog.Layout.Inlezen(OF.FileName);
		}

		private void OpstellingOpslaan(DhCommando Commando)
		{
			SaveFileDialog SF = new SaveFileDialog();
			SF.Filter = cOpstellingen;
			if (SF.ShowDialog() == DialogResult.OK)
				Dialoog.Layout.Opslaan(SF.FileName);
		}
	}
}

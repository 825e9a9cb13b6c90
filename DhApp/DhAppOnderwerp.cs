using System;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhObject;

namespace DhApp
{
	/// <summary>
	/// Onderwerp van de documentvensters: de tekst- en webviewer, het openen van een
	/// tekstbestand en het laden en opslaan van een opstelling (.dho).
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
			HoofdMenu["Openen"].Add(this, new DhClickHandler(this.BestandOpenen), null);
			HoofdMenu["Opstelling laden"].Add(this, new DhClickHandler(this.OpstellingLaden), null);
			HoofdMenu["Opstelling laden"].Onderwerpen[this].ToolbarVisible = false;
			HoofdMenu["Opstelling opslaan"].Add(this, new DhClickHandler(this.OpstellingOpslaan), null);
			HoofdMenu["Opstelling opslaan"].Onderwerpen[this].ToolbarVisible = false;
			Dialoog.AddControl("DhDocViewerUI.RichTextViewer", "TekstViewer", "Tekst viewer", this, null);
			Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "Web viewer", this, null);
		}

		/// <summary>
		/// Open het gekozen bestand als DhTekstbestandDocument; de viewers tonen het.
		/// </summary>
		private void BestandOpenen(DhCommando Commando)
		{
			OpenFileDialog OF = new OpenFileDialog();
			OF.Filter = cTekstbestanden;
			if (OF.ShowDialog() != DialogResult.OK)
				return;
			DhTekstbestandDocument Document = new DhTekstbestandDocument();
			Document.BestandsNaam = OF.FileName;
			DhAktieOpenen Openen = new DhAktieOpenen();
			Openen.TeOpenen = Document;
			HoofdDialoog.VoerAktieUit(Openen);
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

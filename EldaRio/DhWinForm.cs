using System;
using System.Windows.Forms;

using LorsaLin;

namespace EldaRio
{
	/// <summary>
	/// Hoofddialoog: het venster waarin EldaRio zijn controls, menu en statusbalk zet. Het
	/// venster is zelf onderwerp van de standaardcommando's die het venster betreffen (afsluiten,
	/// ongedaan maken, herhalen, werkbalk, statusbalk, opstelling op slot, info) en voert de
	/// akties van het dialoog uit.
	/// </summary>
	public class DhWinForm : Form
	{
		/// <summary>
		/// Het dialoog; het bestaat al voor het menu, dat het bij zijn constructie opvraagt.
		/// </summary>
		private EldaRio mDialoog;

		public DhWinForm()
		{
			mDialoog = new EldaRio();
			mDialoog.Aktie += new AktieEventHandler(this.OnAktie);
		}

		public EldaRio Dialoog
		{
			get { return mDialoog; }
		}

		public DhHoofdMenu HoofdMenu
		{
			get { return mDialoog.HoofdMenu; }
		}

		/// <summary>
		/// Voeg de standaardcommando's toe aan het hoofdmenu en koppel die van het venster.
		/// Help komt eerst: het eerste hoofdmenu blijft achteraan staan.
		/// </summary>
		public void MaakStandaardMenu()
		{
			DhCommando[] Commandos = new DhCommando[] {
				DhStandaardCommandos.Help(), DhStandaardCommandos.Bestand(), DhStandaardCommandos.Bewerken(), DhStandaardCommandos.Beeld(),
				DhStandaardCommandos.Nieuw(), DhStandaardCommandos.Openen(), DhStandaardCommandos.Opslaan(), DhStandaardCommandos.OpslaanAls(),
				DhStandaardCommandos.Importeren(), DhStandaardCommandos.Exporteren(), DhStandaardCommandos.Afsluiten(),
				DhStandaardCommandos.OngedaanMaken(), DhStandaardCommandos.Herhalen(), DhStandaardCommandos.Kopieren(),
				DhStandaardCommandos.Knippen(), DhStandaardCommandos.Plakken(), DhStandaardCommandos.Verwijderen(),
				DhStandaardCommandos.Werkbalk(), DhStandaardCommandos.Statusbalk(), DhStandaardCommandos.OpstellingNieuw(),
				DhStandaardCommandos.OpstellingLaden(), DhStandaardCommandos.OpstellingOpslaan(), DhStandaardCommandos.OpstellingOpslaanAls(),
				DhStandaardCommandos.OpstellingOpSlot(), DhStandaardCommandos.Info() };
			for (int i = 0; i < Commandos.Length; i++)
			{
				HoofdMenu.Add(Commandos[i]);
			}
			HoofdMenu.StatusMenuPanel = mDialoog.StatusMenuPanel;

			HoofdMenu["Help"].Add(this, null, null);
			HoofdMenu["Bestand"].Add(this, null, null);
			HoofdMenu["Bewerken"].Add(this, null, null);
			HoofdMenu["Beeld"].Add(this, null, null);
			HoofdMenu["Afsluiten"].Add(this, new DhClickHandler(this.AfsluitenClick), null);
			HoofdMenu["Ongedaan maken"].Add(this, new DhClickHandler(this.OngedaanMakenClick), new DhUpdateHandler(this.OngedaanMakenUpdate));
			HoofdMenu["Herhalen"].Add(this, new DhClickHandler(this.HerhalenClick), new DhUpdateHandler(this.HerhalenUpdate));
			HoofdMenu["Werkbalk"].Add(this, new DhClickHandler(this.WerkbalkClick), new DhUpdateHandler(this.WerkbalkUpdate));
			HoofdMenu["Statusbalk"].Add(this, new DhClickHandler(this.StatusbalkClick), new DhUpdateHandler(this.StatusbalkUpdate));
			HoofdMenu["Opstelling op slot"].Add(this, new DhClickHandler(this.OpSlotClick), new DhUpdateHandler(this.OpSlotUpdate));
			HoofdMenu["Info"].Add(this, new DhClickHandler(this.InfoClick), null);
			HoofdMenu["Werkbalk"].Onderwerpen[this].ToolbarVisible = false;
			HoofdMenu["Statusbalk"].Onderwerpen[this].ToolbarVisible = false;
			HoofdMenu["Opstelling op slot"].Onderwerpen[this].ToolbarVisible = false;
			HoofdMenu["Info"].Onderwerpen[this].ToolbarVisible = false;
		}

		/// <summary>
		/// Voer een aktie uit via het dialoog, zoals de controls dat doen; geeft het resultaat.
		/// </summary>
		public bool VoerAktieUit(DhAktieObject Aktie)
		{
			DhAktieEventArgs Args = new DhAktieEventArgs(Aktie);
			mDialoog.OnAktie(this, Args);
			return Args.AktieResultaat;
		}

		/// <summary>
		/// Meld een aktie aan alle geregistreerde onderwerpen.
		/// </summary>
		public void NotificeerAktie(DhAktieObject Aktie)
		{
			foreach (object Onderwerp in DhRegistratie.GeefOnderwerpen())
			{
				if (Onderwerp is EldaRioOnderwerp)
					(Onderwerp as EldaRioOnderwerp).NotificeerAktie(Aktie);
			}
		}

		/// <summary>
		/// Het onderwerp bereidt de aktie voor, de controls voeren hem uit; een geslaagde aktie wordt
		/// gemeld, getoond en met een do- en undo-functie in het aktiebeheer opgenomen. Openen zet
		/// het document in de context onder de naam van zijn klasse; een opname met wijzigingen
		/// kan via de context voor en na worden teruggedraaid.
		/// </summary>
		private void OnAktie(object sender, DhAktieEventArgs Args)
		{
			DhAktieObject Aktie = Args.Aktie;
			EldaRioOnderwerp Onderwerp = mDialoog.GeefOnderwerp(Aktie);
			if (Onderwerp != null)
				Onderwerp.BereidAktieVoor(Aktie);
			if (Aktie is DhAktieOpenen)
			{
				Aktie.VoorAktie = mDialoog.GeefHuidig((Aktie as DhAktieOpenen).TeOpenen.GetType().Name);
				Aktie.NaAktie = (Aktie as DhAktieOpenen).TeOpenen;
				Aktie.DoAktieFunctie = new DoAktieDelegate(this.OpenenUitvoeren);
				Aktie.UndoAktieFunctie = new UndoAktieDelegate(this.OpenenTerugdraaien);
			}
			Args.AktieResultaat = mDialoog.VoerAktieUit(Aktie);
			if (!Args.AktieResultaat)
				return;
			if (Aktie is DhAktieOpenen)
				OpenenUitvoeren(Aktie);
			// Pas na het uitvoeren hebben de controls hun wijzigingen in de objecten gezet.
			if (Aktie is DhAktieOpnemen && Aktie.IsWijziging)
			{
				Aktie.DoAktieFunctie = new DoAktieDelegate(this.OpnameUitvoeren);
				Aktie.UndoAktieFunctie = new UndoAktieDelegate(this.OpnameTerugdraaien);
			}
			mDialoog.AktieBeheer.Add(Aktie);
			mDialoog.VerwerkAktieVisueel(Aktie);
			NotificeerAktie(Aktie);
			if (Onderwerp != null)
				Onderwerp.Toon(Aktie);
			if (HoofdMenu != null)
				HoofdMenu.UpdateToolbar();
		}

		private void OpenenUitvoeren(DhAktieObject Aktie)
		{
			ZetDocument(Aktie, Aktie.NaAktie);
		}

		private void OpenenTerugdraaien(DhAktieObject Aktie)
		{
			ZetDocument(Aktie, Aktie.VoorAktie);
		}

		private void ZetDocument(DhAktieObject Aktie, IDhBasisObject Document)
		{
			string Naam = (Aktie as DhAktieOpenen).TeOpenen.GetType().Name;
			mDialoog.ZetHuidig(Naam, Document);
			mDialoog.Toon(Naam);
		}

		private void OpnameUitvoeren(DhAktieObject Aktie)
		{
			ZetContext(Aktie.NaAktie as DhContext);
		}

		private void OpnameTerugdraaien(DhAktieObject Aktie)
		{
			ZetContext(Aktie.VoorAktie as DhContext);
		}

		/// <summary>
		/// Alleen de opgenomen objecten worden teruggezet; de andere huidige objecten (zoals het
		/// geopende document) blijven staan.
		/// </summary>
		private void ZetContext(DhContext Context)
		{
			for (int i = 0; i < Context.Count; i++)
			{
				IDhBasisObject Huidig = mDialoog.GeefHuidig(Context.GeefObjectNaam(i));
				if (Huidig == null || Context[i] == null)
					mDialoog.ZetHuidig(Context.GeefObjectNaam(i), Context[i]);
				else
					Huidig.ContextReplace(Context[i]);
			}
			for (int i = 0; i < Context.Count; i++)
			{
				mDialoog.Toon(Context.GeefObjectNaam(i));
			}
		}

		// Click- en updatehandlers van de standaardcommando's van het venster

		private void AfsluitenClick(DhCommando Commando)
		{
			Close();
		}

		private void OngedaanMakenClick(DhCommando Commando)
		{
			mDialoog.AktieBeheer.Undo();
			HoofdMenu.UpdateToolbar();
		}

		private void OngedaanMakenUpdate(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Enabled = mDialoog.AktieBeheer.IsUndoable;
		}

		private void HerhalenClick(DhCommando Commando)
		{
			mDialoog.AktieBeheer.Redo();
			HoofdMenu.UpdateToolbar();
		}

		private void HerhalenUpdate(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Enabled = mDialoog.AktieBeheer.IsRedoable;
		}

		private void WerkbalkClick(DhCommando Commando)
		{
			HoofdMenu.ToolControl.Visible = !HoofdMenu.ToolControl.Visible;
		}

		private void WerkbalkUpdate(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Checked = HoofdMenu.ToolControl.Visible;
		}

		private void StatusbalkClick(DhCommando Commando)
		{
			mDialoog.StatusBar.Visible = !mDialoog.StatusBar.Visible;
		}

		private void StatusbalkUpdate(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Checked = mDialoog.StatusBar.Visible;
		}

		private void OpSlotClick(DhCommando Commando)
		{
			if (mDialoog.IsOpstellingOpSlot())
				mDialoog.ZetOpstellingVanSlot();
			else
				mDialoog.ZetOpstellingOpSlot();
		}

		private void OpSlotUpdate(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Checked = mDialoog.IsOpstellingOpSlot();
		}

		private void InfoClick(DhCommando Commando)
		{
			MessageBox.Show(this, Text + "\n" + Application.ProductName + " " + Application.ProductVersion, Commando.Tekst);
		}
	}
}

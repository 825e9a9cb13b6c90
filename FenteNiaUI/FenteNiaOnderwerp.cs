using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Onderwerp van de recepten: een recept uit tekst openen, het huidige recept controleren,
	/// uitvoeren of stap voor stap uitvoeren (met de aanroepen in het call-stack venster), en de
	/// vensters van de meldingen, het zoeken en de aanroepen. De operatievensters tonen de huidige
	/// operatie van een receptbewerker en worden niet zonder operatie geopend.
	/// </summary>
	public class FenteNiaOnderwerp : EldaRioOnderwerp
	{
		private DhReDebug mDebug;

		public override void Opstarten()
		{
			DhDll.Opstarten();
			DhRegistratie.RegistreerOnderwerp(this, DhDll.GeefAssembly());
		}

		public override void InitialiseerDialoog(DhWinForm WinDialoog)
		{
			HoofdDialoog = WinDialoog;
			HoofdMenu.Add(FenteNiaCommandos.UitvoerenHoofd());
			HoofdMenu["UitvoerenHoofd"].Add(this, null, null);
			HoofdMenu["Importeren"].Add(this, null, null);
			VoegToe(FenteNiaCommandos.TekstNaarRecept(), TekstNaarRecept, null);
			VoegToe(FenteNiaCommandos.Controleren(), Controleren, MetRecept);
			VoegToe(FenteNiaCommandos.Uitvoeren(), Uitvoeren, MetRecept);
			VoegToe(FenteNiaCommandos.VolgendeUitvoeren(), VolgendeUitvoeren, MetRecept);
			VoegToe(FenteNiaCommandos.Stoppen(), Stoppen, Commando => Commando.Onderwerpen[this].Enabled = mDebug != null);
			Dialoog.AddControl("FenteNiaUI.ResultatenControl", "Resultaten", "Meldingen", this, null);
			Dialoog.AddControl("FenteNiaUI.ZoekControl", "Zoeken", "Zoeken en vervangen", this, null);
			Dialoog.AddControl("FenteNiaUI.CallStackControl", "CallStack", "Recept aanroepen", this, null);
		}

		private void VoegToe(DhCommando Commando, DhClickHandler Klik, DhUpdateHandler Bijwerken)
		{
			HoofdMenu.Add(Commando);
			Commando.Add(this, Klik, Bijwerken);
		}

		/// <summary>Het huidige recept, of null.</summary>
		public DhReRecept Recept
		{
			get { return Dialoog.GeefHuidig("DhReRecept") as DhReRecept; }
		}

		private void MetRecept(DhCommando Commando)
		{
			Commando.Onderwerpen[this].Enabled = Recept != null;
		}

		/// <summary>Opent het recept uit het gekozen tekstbestand als huidig document.</summary>
		private void TekstNaarRecept(DhCommando Commando)
		{
			OpenFileDialog OF = new OpenFileDialog();
			OF.Filter = "Recepten als tekst (*.txt)|*.txt|Alle bestanden (*.*)|*.*";
			if (OF.ShowDialog() == DialogResult.OK)
				OpenTekst(OF.FileName);
		}

		public DhResultaat OpenTekst(string Bestand)
		{
			FenteNiaDocument Document = new FenteNiaDocument();
			Document.BestandsNaam = Bestand;
			DhResultaat Resultaat = Document.Importeren();
			if (Resultaat.Resultaat)
			{
				HoofdDialoog.VoerAktieUit(new DhAktieOpenen { TeOpenen = Document });
				Dialoog.ZetHuidig("DhReRecept", Document.Inhoud);
				Dialoog.Toon("DhReRecept");
			}
			else
				ToonResultaten(Resultaat);
			return Resultaat;
		}

		private void ToonResultaten(params DhResultaat[] Lijst)
		{
			DhResultaten Resultaten = new DhResultaten();
			foreach (DhResultaat Resultaat in Lijst) Resultaten.Add(Resultaat);
			Dialoog.ZetHuidig("DhResultaten", Resultaten);
			Dialoog.Toon("DhResultaten");
		}

		private void Controleren(DhCommando Commando)
		{
			DhResultaten Resultaten = new DhResultaten();
			Recept.Controleer(Resultaten);
			Dialoog.ZetHuidig("DhResultaten", Resultaten);
			Dialoog.Toon("DhResultaten");
		}

		/// <summary>Voert het recept uit met de waarden van zijn variabelen en toont de melding en de variabelen erna.</summary>
		private void Uitvoeren(DhCommando Commando)
		{
			DhReRecept Recept = this.Recept;
			DhReRuntimeRecept RuntimeData = (DhReRuntimeRecept)Recept.MaakRuntimeData();
			bool Gelukt = Recept.VoerUit(RuntimeData);
			ToonVariabelen(Gelukt, RuntimeData);
		}

		private void ToonVariabelen(bool Gelukt, DhReRuntimeRecept RuntimeData)
		{
			DhResultaten Resultaten = new DhResultaten();
			if (!Gelukt) Resultaten.Add(RuntimeData.Resultaat);
			for (int i = 0; i < RuntimeData.Variabelen.Count; i++)
			{
				DhReVariabele Var = RuntimeData.Variabelen[i];
				Resultaten.Add(new DhResultaat { Melding = Var.Naam + " = " + Var.Waarde, Object = Var });
			}
			Dialoog.ZetHuidig("DhResultaten", Resultaten);
			Dialoog.Toon("DhResultaten");
		}

		/// <summary>
		/// Voert de volgende operatie van het recept uit; de eerste keer begint het stap voor stap
		/// uitvoeren. Na de laatste operatie stopt het.
		/// </summary>
		private void VolgendeUitvoeren(DhCommando Commando)
		{
			DhReRecept Recept = this.Recept;
			DhReRuntimeRecept RuntimeData;
			if (mDebug == null)
			{
				RuntimeData = (DhReRuntimeRecept)Recept.MaakRuntimeData();
				RuntimeData.Variabelen.InitialiseerWaarden();
				mDebug = new DhReDebug();
				mDebug.Initialiseer(Recept, RuntimeData);
			}
			else
				RuntimeData = mDebug.CallStack[0].RuntimeData;
			mDebug.StepType = DhReDebugStepType.StepIn;
			mDebug.BeginGevonden = false;
			bool Gelukt = mDebug.StamRecept.Ontkever(mDebug);
			ToonVariabelen(Gelukt, RuntimeData);
			if (!Gelukt || !mDebug.EindeGevonden || RuntimeData.ReceptEinde)
			{
				Stoppen(Commando);
				return;
			}
			mDebug.ZetBeginOperatie(mDebug.StamRecept, mDebug.EindOperatie);
			Dialoog.ZetHuidig("DhReCallStack", mDebug.CallStack);
			Dialoog.Toon("DhReCallStack");
		}

		private void Stoppen(DhCommando Commando)
		{
			mDebug = null;
			Dialoog.ZetHuidig("DhReCallStack", null);
			Dialoog.Toon("DhReCallStack");
		}
	}
}

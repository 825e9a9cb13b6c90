using System;
using System.IO;
using System.Windows.Forms;
using CYMELIA;
using EldaRio;
using LorsaLin;

namespace DhApp
{
	/// <summary>
	/// Start van het programma: het hoofdvenster met menu en EldaRio-dialoog, de standaardcommando's
	/// en de onderwerpen met hun vensters.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			// Zoals .NET het standaard doet: een fout in een handler wordt gemeld en het programma loopt door.
			Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "Fout");
			DhWinForm Hoofd = new DhWinForm();
			Hoofd.Text = "Dh";
			DhHoofdMenu Menu = new DhHoofdMenu(Hoofd);
			Hoofd.Dialoog.Attach(Hoofd, Menu);
			// Na Attach, zodat de opstelling de maat van het venster kent.
			Hoofd.Size = new System.Drawing.Size(900, 650);
			Hoofd.MaakStandaardMenu();
			// Zoals het venster dat voor Bestand, Bewerken en Beeld doet, vóór de onderwerpen: de menu's van meer onderwerpen blijven open.
			Menu["Importeren"].Add(Hoofd);
			Menu["Exporteren"].Add(Hoofd);

			// De instellingen van de gebruiker (onder meer de map van de STABU-catalogus).
			LorsaLin.DhGebruikersInstellingen.LeesInstellingen();
			// De catalogus (het magazijn) in de modellenmap van DigiHuis, waarin de wizards zoeken; zonder magazijn start het programma zonder.
			string Magazijn = Path.Combine(DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.DigiHuis), "Magazijn");
			if (Directory.Exists(Magazijn))
				Zoektocht.Initieer(Magazijn, DhDbData.DhDbDataManager.DhDbApplicatieType.WoonConnect);
			// Dh.dll heeft één onderwerp in DhRegistratie, het laatst geregistreerde: dat van het bestek, dat akties voorbereidt.
			// Het documentonderwerp (Bestand > Nieuw, Openen, Opslaan, Opslaan als) komt daarom ervoor, en vóór dat van de geometrie, dat in zijn menu Instellingen komt.
			EldaRioOnderwerp[] Onderwerpen = new EldaRioOnderwerp[] { new DhAppOnderwerp(), new DhDocumentUI.DhDocumentOnderwerp(), new DhGeometrieUI.DhGeOnderwerp(), new DhAfbeeldstijlUI.DhAfbeeldstijlOnderwerp(), new FenteNiaUI.FenteNiaOnderwerp(), new BelroRiaUI.BelroRiaOnderwerp() };
			foreach (EldaRioOnderwerp Onderwerp in Onderwerpen)
			{
				Onderwerp.Opstarten();
				Onderwerp.InitialiseerDialoog(Hoofd);
			}
			Hoofd.Dialoog.ShowAllControls();
			Application.Run(Hoofd);
			foreach (EldaRioOnderwerp Onderwerp in Onderwerpen)
			{
				Onderwerp.Afsluiten();
			}
			Zoektocht.Sluit();
		}
	}
}

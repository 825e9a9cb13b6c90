using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace TelteNor
{
	/// <summary>
	/// Koppelt helpnummers aan de online helppagina's van de toetsing.
	/// </summary>
	public static class BELNELORHelpToetsing
	{
		private static Dictionary<string, string> Links;
		private const string cAppDataBedrijfMap = "Voorbeeld Softwarehuis";
		private const string cAppDataProductMap = "DBB";
		private const string cHelpLinkBestandsnaam = "HelpLinkToetsing.txt";
		private const string cHelpLinkUrl = "http://updates.example/dbb/helpdoc/HelpLinkToetsing.txt";
		private const string cStandaardLink = "https://toetshelp.example/help/";

		/// <summary>
		/// Version 1 means help numbers are never shifted.
		/// </summary>
		private static int BELNELORHelpVersie = 1;
		private static string mTaal = "NL";

		/// <summary>
		/// Haal het bestand met helplinks op van de server.
		/// Lukt dat niet, dan blijft het vorige bestand behouden.
		/// </summary>
		public static void HaalLinksVanServer()
		{
			WebClient client = new WebClient();
			string sMap = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), cAppDataBedrijfMap, cAppDataProductMap);
			if (!Directory.Exists(sMap))
			{
				Directory.CreateDirectory(sMap);
			}
			string sBestand = Path.Combine(sMap, cHelpLinkBestandsnaam);
			bool bReserveGemaakt = false;
			string sReserve = sBestand + "_1";
			try
			{
				// Bewaar het huidige bestand voor het geval het ophalen mislukt
				if (File.Exists(sBestand))
				{
					File.Copy(sBestand, sReserve);
					bReserveGemaakt = true;
				}
				client.DownloadFile(cHelpLinkUrl, sBestand);
			}
			catch (Exception)
			{
				if (bReserveGemaakt && !File.Exists(sBestand))
				{
					File.Copy(sReserve, sBestand);
				}
			}
			if (bReserveGemaakt)
			{
				File.Delete(sReserve);
			}
		}

		public static string Taal
		{
			set { mTaal = value; }
		}

		/// <summary>
		/// Geef de link bij een helpnummer, of de algemene helppagina als die er niet is.
		/// </summary>
		public static string GeefLink(int HelpNr)
		{
			// Lookup rule as in BELNELORHelp, but a missing number falls back to the general help
			// page instead of an empty string.
			if (HelpNr < 1000 && BELNELORHelpVersie > 1)
			{
				HelpNr += 1000 * (BELNELORHelpVersie - 1);
			}

			if (Links == null || Links.Count == 0)
			{
				LeesBestandMetLinks();
			}

			string sSleutel = string.Format("{0:d8}", HelpNr) + "_" + mTaal;
			string sLink;
			// LeesBestandMetLinks always creates the table, so Links is non-null here.
			if (!Links.TryGetValue(sSleutel, out sLink))
			{
				sLink = cStandaardLink;
			}
			// Trimmed so stray whitespace from the file does not break the web-link check.
			return sLink.Trim();
		}

		/// <summary>
		/// Open de helppagina bij een helpnummer.
		/// </summary>
		public static void ToonHelp(int HelpNr)
		{
			string sLink = GeefLink(HelpNr);
			if (!string.IsNullOrEmpty(sLink) && IsWebLink(sLink))
			{
				Process.Start(sLink);
				return;
			}
			MessageBox.Show("Help informatie is niet benaderbaar.\nMogelijk is er geen internet verbinding?", "BELNELOR", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Geeft aan of de link een absolute http- of https-link is.
		/// </summary>
		private static bool IsWebLink(string sLink)
		{
			Uri uri;
			return Uri.TryCreate(sLink, UriKind.Absolute, out uri)
				&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Lees de links uit het lokale bestand; per regel nummer, taal en link gescheiden door tabs.
		/// </summary>
		private static void LeesBestandMetLinks()
		{
			if (Links == null)
			{
				Links = new Dictionary<string, string>();
			}
			Links.Clear();

			string sBestand = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), cAppDataBedrijfMap, cAppDataProductMap, cHelpLinkBestandsnaam);
			if (!File.Exists(sBestand))
			{
				return;
			}

			string sInhoud = null;
			try
			{
				sInhoud = File.ReadAllText(sBestand, Encoding.UTF8);
			}
			catch (Exception)
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(sInhoud))
			{
				return;
			}

			foreach (string sRegel in sInhoud.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] delen = sRegel.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Trim()).ToArray();
				if (delen.Length > 2 && !string.IsNullOrEmpty(delen[2]))
				{
					string sSleutel = delen[0] + "_" + delen[1];
					if (!Links.ContainsKey(sSleutel))
					{
						Links.Add(sSleutel, delen[2]);
					}
				}
			}
		}
	}
}

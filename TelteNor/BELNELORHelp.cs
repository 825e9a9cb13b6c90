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
	/// Koppelt helpnummers aan de online helppagina's.
	/// </summary>
	public static class BELNELORHelp
	{
		/// <summary>
		/// Filled on first use from the local file; GeefLink reloads it each time it is empty.
		/// </summary>
		private static Dictionary<string, string> Links;
		private const string cAppDataBedrijfMap = "Voorbeeld Softwarehuis";
		private const string cAppDataProductMap = "DBB";
		private const string cHelpLinkBestandsnaam = "HelpLink.txt";
		private const string cHelpLinkUrl = "http://updates.example/dbb/helpdoc/HelpLink.txt";

		/// <summary>
		/// With version 2, numbers under 1000 are shifted up by 1000, so help number 5 is looked up
		/// as 1005.
		/// </summary>
		private static int BELNELORHelpVersie = 2;
		private static string mTaal = "NL";

		/// <summary>
		/// Haal het bestand met helplinks op van de server.
		/// Lukt dat niet, dan blijft het vorige bestand behouden.
		/// </summary>
		public static void HaalLinksVanServer()
		{
			WebClient client = new WebClient();
			// Local cache in LocalApplicationData; LeesBestandMetLinks reads from this same path.
			string sMap = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), cAppDataBedrijfMap, cAppDataProductMap);
			if (!Directory.Exists(sMap))
			{
				Directory.CreateDirectory(sMap);
			}
			string sBestand = Path.Combine(sMap, cHelpLinkBestandsnaam);
			bool bReserveGemaakt = false;
			// Backup name is the cache name plus "_1". A leftover backup makes File.Copy throw,
			// and the catch then skips the download.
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
				// Restores only when the download removed the file; a partly written file that
				// still exists is kept.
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
		/// Geef de link bij een helpnummer, of een lege string als die er niet is.
		/// </summary>
		public static string GeefLink(int HelpNr)
		{
			if (HelpNr < 1000 && BELNELORHelpVersie > 1)
			{
				HelpNr += 1000 * (BELNELORHelpVersie - 1);
			}

			if (Links == null || Links.Count == 0)
			{
				LeesBestandMetLinks();
			}

			// Key is the eight-digit number plus language, e.g. 1005 in NL gives "00001005_NL",
			// matching the number and language columns of the file.
			string sSleutel = string.Format("{0:d8}", HelpNr) + "_" + mTaal;
			string sLink;
			if (Links == null || !Links.TryGetValue(sSleutel, out sLink) || sLink == null)
			{
				sLink = string.Empty;
			}
			return sLink;
		}

		/// <summary>
		/// Open de helppagina bij een helpnummer.
		/// </summary>
		public static void ToonHelp(int HelpNr)
		{
			string sLink = GeefLink(HelpNr);
			// Only absolute http or https links are opened, so a file entry that is not a web link
			// never reaches Process.Start.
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
			// Cleared first, so a missing, unreadable or empty file leaves an empty table and the
			// next lookup tries again.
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

			// Lines are split only on CRLF, so a file with bare LF endings reads as one line and
			// only its first entry can be used.
			foreach (string sRegel in sInhoud.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] delen = sRegel.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Trim()).ToArray();
				if (delen.Length > 2 && !string.IsNullOrEmpty(delen[2]))
				{
					string sSleutel = delen[0] + "_" + delen[1];
					// When a key occurs more than once, the first line wins.
					if (!Links.ContainsKey(sSleutel))
					{
						Links.Add(sSleutel, delen[2]);
					}
				}
			}
		}
	}
}

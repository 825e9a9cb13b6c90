using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ZenneZo
{
	/// <summary>
	/// helpen met url's naar helpdocumenten
	/// </summary>
	public partial class ASDVRHelp
	{
		/// <summary>
		/// Versie van de HelpLink.txt waarmee wordt gewerkt.
		/// Van versie 1 naar versie wordt er bijv. 1000 opgeteld bij de getoonde HelpNr
		/// </summary>
		private static int ASDVRHelpVersie = 2;
		/// <summary>
		/// Taal taal intern, default nederlands
		/// </summary>
		private static string mTaal = "NL";
		/// <summary>
		/// Taal taal in te stellen property
		/// </summary>
		public string Taal { set { mTaal = value; } }
		/// <summary>
		/// Dictionary van links, met genummerde key
		/// </summary>
		private static Dictionary<string, string> Links;
		/// <summary>
		/// De map van de AppData, waarin de waardentypes en help wordt bewaard.
		/// </summary>
		private const string cAppDataBedrijfMap = "Voorbeeld Software";
		private const string cAppDataProductMap = "ASDVR";
		private const string cHelpLinkBestandsnaam ="HelpLink.txt";
		private const string cHelpLinkUrl = @"http://updates.example/trevi/helpdoc/HelpLink.txt";


		/// <summary>
		/// haal de help links van de server
		/// </summary>
		public static void HaalLinksVanServer()
		{
			System.Net.WebClient wc = new System.Net.WebClient();
			string LocalLinkBestand = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
				, cAppDataBedrijfMap, cAppDataProductMap);
			if (!Directory.Exists(LocalLinkBestand)) { Directory.CreateDirectory(LocalLinkBestand); }
			LocalLinkBestand = Path.Combine(LocalLinkBestand, cHelpLinkBestandsnaam);
			bool backedUp = false;
			string LocalLinkTmpBestand = LocalLinkBestand + "_1";
			try
			{
				if (File.Exists(LocalLinkBestand))
				{
					// Copy fails if a backup from an earlier run is still there; the catch below
					// then handles it and the download is not attempted.
					File.Copy(LocalLinkBestand, LocalLinkTmpBestand);
					backedUp = true;
				}
				// The download overwrites the local file; the backup lets an older list come back
				// if the download leaves no file.
				wc.DownloadFile(Environment.GetEnvironmentVariable("DH_HELPLINK_URL") ?? cHelpLinkUrl, LocalLinkBestand);
			}
			catch (Exception ex1)
			{
				// The backup is only restored when the download left no file behind; a partial
				// file that does exist is kept.
				if (backedUp && !File.Exists(LocalLinkBestand))
				{
					File.Copy(LocalLinkTmpBestand, LocalLinkBestand);
				}
				ex1.ToString();
			}
			// Delete is outside the try, so an exception here reaches the caller.
			if (backedUp)
			{
				File.Delete(LocalLinkTmpBestand);
			}
		}

		/// <summary>
		/// Geeft omschrijvende link voor help locatie van het opgegeven Help nummer
		/// </summary>
		/// <param name="HelpNr">Help nummer</param>
		/// <returns>link</returns>
		public static string GeefLink(int HelpNr)
		{
			// Numbers below 1000 are shifted for the list version: with version 2, help number 15
			// becomes 1015.
			if (HelpNr < 1000 && ASDVRHelpVersie > 1)
			{
				HelpNr = HelpNr + (1000* (ASDVRHelpVersie-1));
			}
			string retValue = string.Empty;
			string nr = HelpNr.ToString();
			// The list is read only once; an empty list is read again on each call.
			if (Links == null || Links.Count == 0)
			{
				LeesBestandMetLinks();
			}
			// Keys are the number zero-padded to eight digits plus the language, e.g. 1015 with NL
			// gives "00001015_NL".
			nr = String.Format("{0:d8}", HelpNr);
			nr = nr + "_" + mTaal;
			if (Links.TryGetValue(nr, out retValue))
			{
				retValue = Links[nr];
			}
			else
			{
				// Fallback general help page when the number is not in the list or the list file
				// is missing.
				retValue = "https://asdvoorrevit-help.example/help/";

				//Controle en vullen  spaties
				retValue = retValue.Trim();
			}
			retValue = retValue.Trim();
			return retValue;
		}

		/// <summary>
		/// Tonen als browser window
		/// </summary>
		/// <param name="HelpNr">Help nr</param>
		public static void ToonHelp(int HelpNr)
		{
			string uri = GeefLink(HelpNr);
			// Only absolute http or https links are started, so a line in the file cannot start a
			// local program or file.
			if (!string.IsNullOrEmpty(uri) && IsWebUri(uri))
			{
				System.Diagnostics.Process.Start(uri);
				return;
			}
			MessageBox.Show("Help informatie is niet benaderbaar.\nMogelijk is er geen internet verbinding?"
				, "SOLRADEX voor Revit"
				, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Controleert of de link een absolute http- of https-adres is
		/// </summary>
		private static bool IsWebUri(string uri)
		{
			Uri parsed;
			return Uri.TryCreate(uri, UriKind.Absolute, out parsed)
				&& (parsed.Scheme == Uri.UriSchemeHttp || parsed.Scheme == Uri.UriSchemeHttps);
		}

		/// <summary>
		/// Leest de Module HelpLinks
		/// </summary>
		private static void LeesBestandMetLinks()
		{
			if (Links == null)
			{
				Links = new Dictionary<string, string>();
			}
			Links.Clear();
			string bestand = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
				, cAppDataBedrijfMap, cAppDataProductMap, cHelpLinkBestandsnaam);
			if (!File.Exists(bestand)) { return; }

			//Vanaf hier File.Exists(bestand) = true (dit wordt ook eerder gecontroleerd)
			string text = null;
			try
			{
				text = File.ReadAllText(bestand, Encoding.UTF8);
			}
			catch (Exception)
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(text)) { return; }

			//lees alle regels
			string[] regels = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string regel in regels)
			{
				// Empty fields are dropped, so a double tab shifts the columns left.
				string[] items = regel.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < items.Count(); i++)
				{ //trim
					items[i] = items[i].Trim();
				}
				int iCt = items.Count();
				// Lines with fewer than three fields are skipped; for a duplicate key the first
				// line wins.
				if (items.Count() > 2 && !string.IsNullOrEmpty(items[2]))
				{
					string key1 = items[0] + "_" + items[1];
					if (!Links.ContainsKey(key1))
					{
						Links.Add(key1, items[2]);
					}
				}
			}
		}

	}
}

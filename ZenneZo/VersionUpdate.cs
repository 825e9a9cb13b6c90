/*
 * Decides once per process whether to tell the user about a newer release, and if so shows the
 * update dialog and stores when to remind again. The published version comes from a help-link
 * lookup and is compared with a fixed own version. The dialog appears when the own version is
 * older and the stored reminder moment has passed, or when a machine-wide registry flag forces it.
 * The reminder is kept as DateTime ticks in a per-user registry value.
 */
using LorsaLin;
using DhBasis.Utils;
using ZenneZo.UI;
using Microsoft.Win32;
using System;
using System.Linq;
using System.Windows.Forms;
using ZenneZo.Helpers;

namespace ZenneZo
{
	public class VersionUpdate
	{
		private const int Def_HelpLinkIdVersie = 1098;

		private const int Def_HelpLinkIdDownloadLocatie = 1099;

		private const string Def_Title = "Update SOLRADEX / BCB";

		private const string Def_MainContentLine1 = "Op dit systeem is een verouderde versie van SOLRADEX / BCB actief.  ";

		private const string Def_DownloadLinkTekst = "Download-locatie laatste versie SOLRADEX / BCB";

		/// <summary>
		/// Mutable copies of the constant defaults; the properties change them and Reset writes the
		/// defaults back.
		/// </summary>
		private static string m_DefaultTitle = "Update SOLRADEX / BCB";

		private static string m_MainContentLine1 = "Op dit systeem is een verouderde versie van SOLRADEX / BCB actief.  ";

		private static string m_DownloadLinkTekst = "Download-locatie laatste versie SOLRADEX / BCB";

		private static int m_HelpLinkIdDownloadLocatie = 1099;

		/// <summary>
		/// Set after the first check that gets past the version comparison, so later calls in the
		/// process return None at once.
		/// </summary>
		private static bool m_DialoogIsGetoond = false;

		public static string DialogTitle
		{
			get
			{
				return m_DefaultTitle;
			}
			set
			{
				m_DefaultTitle = value;
			}
		}

		public static string MainContentLine1
		{
			get
			{
				return m_MainContentLine1;
			}
			set
			{
				m_MainContentLine1 = value;
			}
		}

		public static string DownloadLinkTekst
		{
			get
			{
				return m_DownloadLinkTekst;
			}
			set
			{
				m_DownloadLinkTekst = value;
			}
		}

		public static int HelpLinkIdDownloadLocatie
		{
			get
			{
				return m_HelpLinkIdDownloadLocatie;
			}
			set
			{
				m_HelpLinkIdDownloadLocatie = value;
			}
		}

		public static bool DialoogIsGetoond
		{
			get
			{
				return m_DialoogIsGetoond;
			}
			private set
			{
				m_DialoogIsGetoond = value;
			}
		}

		private static string GetHyperlinkText(string href, string text)
		{
			// Ampersands in the text are doubled; the href is inserted unchanged.
			return "<a href=\"" + href + "\">" + text.Replace("&", "&&") + "</a>";
		}

		private static bool ToonMeldingNieuwereVersieGeforceerd()
		{
			// OpenSubKey without a writable flag opens read-only; a missing key means the dialog
			// is not forced.
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Example Software House");
			if (registryKey == null)
			{
				return false;
			}
			if (Utils.AntwoordIsJa(registryKey.GetValue("ShowUpdateDialog")))
			{
				return true;
			}
			return false;
		}

		public static void Reset()
		{
			m_DefaultTitle = "Update SOLRADEX / BCB";
			m_MainContentLine1 = "Op dit systeem is een verouderde versie van SOLRADEX / BCB actief.  ";
			m_DownloadLinkTekst = "Download-locatie laatste versie SOLRADEX / BCB";
			m_HelpLinkIdDownloadLocatie = 1099;
		}

		public static DialogResult ControleerEnToonMeldingNieuwereVersie()
		{
			// Every early return gives None, meaning no dialog was shown, and leaves
			// DialoogIsGetoond false so a later call checks again.
			DialogResult dialogResult = DialogResult.None;
			if (DialoogIsGetoond)
			{
				return dialogResult;
			}
            string gepubliceerdeVersie = ASDVRHelp.GeefLink(1098);
			// A lookup that yields only the bare help-base string is taken as no published
			// version.
			if (gepubliceerdeVersie.Equals("https://asdvoorrevit-help.sellavel.nl/help/ "))
			{
				return dialogResult;
			}
			string[] gepubliceerdeDelen = null;
			string[] eigenDelen = null;
			try
			{
				gepubliceerdeDelen = gepubliceerdeVersie.Split('.');
				if (gepubliceerdeDelen.Count() < 2)
				{
					return dialogResult;
				}
				eigenDelen = "2024.2.0.2".Split('.');
				if (eigenDelen.Count() < 2)
				{
					return dialogResult;
				}
			}
			catch (Exception ex)
			{
				_ = ex.Message;
				return dialogResult;
			}
			// Parts after the first are zero-padded to two digits and joined: own 2024.2.0.2 gives
			// 2024020002, and a published 2024.10.0.1 gives 2024100001, which is larger. Parts of
			// three or more digits are not padded.
			string gepubliceerdVersieGetal = gepubliceerdeDelen[0];
			int count = gepubliceerdeDelen.Count();
			for (int i = 1; i < count; i++)
			{
				if (gepubliceerdeDelen[i].Length == 1)
				{
					gepubliceerdeDelen[i] = "0" + gepubliceerdeDelen[i];
				}
				gepubliceerdVersieGetal += gepubliceerdeDelen[i];
			}
			string eigenVersieGetal = eigenDelen[0];
			count = eigenDelen.Count();
			for (int j = 1; j < count; j++)
			{
				if (eigenDelen[j].Length == 1)
				{
					eigenDelen[j] = "0" + eigenDelen[j];
				}
				eigenVersieGetal += eigenDelen[j];
			}
			// A non-numeric part or a joined number above 2147483647 makes TryParse fail, and
			// nothing is shown.
			if (!int.TryParse(gepubliceerdVersieGetal, out var gepubliceerdVersie))
			{
				return dialogResult;
			}
			if (!int.TryParse(eigenVersieGetal, out var eigenVersie))
			{
				return dialogResult;
			}
			bool geforceerd = false;
			// An own version that is equal or newer shows the dialog only when the registry flag
			// forces it; forcing also skips the reminder date.
			if (eigenVersie >= gepubliceerdVersie)
			{
				geforceerd = ToonMeldingNieuwereVersieGeforceerd();
				if (!geforceerd)
				{
					return dialogResult;
				}
			}
            // With no stored value the moment defaults to today's ticks, so a first check with an
            // older version shows the dialog.
            long herinneringMoment = GeefNieuwereVersieHerinningUitstel(0L);
			if (herinneringMoment <= DateTime.Today.Ticks || geforceerd)
			{
				dialogResult = ToonDialoogNieuweVersieBeschikbaar();
			}
			// Reached whether or not the dialog appeared, so a postponed reminder is not checked
			// again in this process.
			DialoogIsGetoond = true;
			return dialogResult;
		}

		private static DialogResult ToonDialoogNieuweVersieBeschikbaar()
		{
			// Falls back from the configured link id to 1099, then to a fixed download address,
			// whenever a lookup yields only the help-base string.
			int linkId = HelpLinkIdDownloadLocatie;
			string downloadLink = ASDVRHelp.GeefLink(linkId);
			if (downloadLink.Equals("https://asdvoorrevit-help.sellavel.nl/help/ "))
			{
				if (linkId != 1099)
				{
					linkId = 1099;
					downloadLink = ASDVRHelp.GeefLink(linkId);
				}
				if (downloadLink.Equals("https://asdvoorrevit-help.sellavel.nl/help/ "))
				{
					downloadLink = "https://www.sellavel.nl/bouwkundigen/software/solradex-voor-revit/download/";
				}
			}
			_ = GetHyperlinkText(downloadLink, downloadLink);
			string title = DialogTitle;
			string mainInstruction = "Er is een nieuwere versie beschikbaar.";
			string mainContent = MainContentLine1;
			string mainContent2 = "U kunt een nieuwere versie downloaden en installeren via onderstaande link.";
			DialogResult result = DialogNieuwereVersie(title, mainInstruction, mainContent, mainContent2, DownloadLinkTekst, downloadLink, out var uitstel);
			// Closing other than with the button counts as the first option, a reminder tomorrow.
			if (result != DialogResult.OK)
			{
				uitstel = 0;
			}
			DateTime vandaag = DateTime.Today;
			DateTime volgendeHerinnering = vandaag;
			// Option index to next reminder: 0 one day, 1 seven days, 2 fourteen days, 3 two
			// months.
			switch (uitstel)
			{
			case 0:
				volgendeHerinnering = vandaag.AddDays(1.0);
				break;
			case 1:
				volgendeHerinnering = vandaag.AddDays(7.0);
				break;
			case 2:
				volgendeHerinnering = vandaag.AddDays(14.0);
				break;
			case 3:
				volgendeHerinnering = vandaag.AddMonths(2);
				break;
			}
			OpslaanNieuwereVersieHerinningUitstel(volgendeHerinnering.Ticks);
			return result;
		}
		/// <summary>
		/// Returns the stored reminder ticks, or the given value when the registry value is missing
		/// or unreadable.
		/// </summary>
		public static long GetUpdateHerinnering(long UpdateHerinnering)
		{
			long result = UpdateHerinnering;
			try
			{
				long defaultValue = UpdateHerinnering;
				result = GetSOLRADEXRegistryLong("SOLRADEXRevitUpdateHerinnering", defaultValue);
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
			return result;
		}

		public static bool SetUpdateHerinnering(long UpdateHerinnering)
		{
			bool result = false;
			try
			{
				result = SetSOLRADEXRegistryLong("SOLRADEXRevitUpdateHerinnering", UpdateHerinnering);
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
			return result;
		}

		private static void OpslaanNieuwereVersieHerinningUitstel(long uitstel)
		{
			// Clamps to no earlier than the start of today.
			if (uitstel < DateTime.Today.Ticks)
			{
				uitstel = DateTime.Today.Ticks;
			}
			SetUpdateHerinnering(uitstel);
		}

		private static long GeefNieuwereVersieHerinningUitstel(long uitstel)
		{
			// The argument is overwritten, so the fallback is always today's ticks.
			uitstel = DateTime.Today.Ticks;
			uitstel = GetUpdateHerinnering(uitstel);
			return uitstel;
		}

		public static DialogResult DialogNieuwereVersie(string title, string mainInstruction, string mainContent1, string mainContent2, string linkText, string linkAdress, out int uitstel)
		{
			uitstel = 0;
			NewVersionUpdate newVersionUpdate = new NewVersionUpdate
			{
				Title = title,
				MainInstruction = mainInstruction,
				MainContent1 = mainContent1,
				MainContent2 = mainContent2,
				LinkText = linkText,
				LinkAdress = linkAdress
			};
			DialogResult dialogResult = newVersionUpdate.ShowDialog();
			// Uitstel is read only on OK; otherwise uitstel stays 0.
			if (dialogResult == DialogResult.OK)
			{
				uitstel = newVersionUpdate.Uitstel;
				dialogResult = DialogResult.OK;
			}
			return dialogResult;
		}

		private static long GetSOLRADEXRegistryLong(string valueName, long defaultValue)
		{
			long result = defaultValue;
			try
			{
                // Registry.GetValue returns null when the key is missing and defaultValue when
                // only the named value is missing. Convert.ToInt64 parses the string form that
                // SetSOLRADEXRegistryLong writes; a non-numeric value throws and keeps the
                // default.
                object value = Registry.GetValue("HKEY_CURRENT_USER\\Software\\SelreTo\\SOLRADEX", valueName, defaultValue);
				if (value != null)
				{
					result = Convert.ToInt64(value);
				}
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
			return result;
		}

		private static bool SetSOLRADEXRegistryLong(string valueName, long Value)
		{
			bool result = false;
			try
			{
				object value = Value;
                // A long passed without a value kind is stored as a string value, not a QWORD, and
                // the key is created if absent; the result is true only when no exception occurs.
                Registry.SetValue("HKEY_CURRENT_USER\\Software\\SelreTo\\SOLRADEX", valueName, value);
				result = true;
			}
			catch (Exception ex)
			{
				_ = ex.Message;
			}
			return result;
		}
	}
}

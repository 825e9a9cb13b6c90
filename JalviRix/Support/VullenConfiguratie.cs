using System;
using System.Security.Principal;
using System.IO;
using System.Configuration;
using DhDocument;
using JalviRix.ViewModel.Events;
using JalviRix.Properties;
using JalviRix.BouwModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace JalviRix.Support
{
	public sealed class VullenConfiguratie
	{
		#region Nested types

		/// <summary>
		/// The enum member names are also the keys under which the last chosen path is stored.
		/// </summary>
		public enum PadTypen
		{
			PadGeen,
			PadGeometrie,
			PadRecept,
			PadBestek,
			PadBestand,
			PadAfbeeldingen,
			PadTekstBestanden,
			PadVoorpoortaal,
			PadProductPaginaLogos,
			PadProductPaginaRegelgeving
		}

		#endregion Nested types

		#region Velden

		private static readonly LorsaLin.DhConfiguratie.NivoType NIVO = LorsaLin.DhConfiguratie.NivoType.DigiHuis;


		#endregion Velden

		#region Eigenschappen

		/// <summary>
		/// Forceer het kiezen van een nieuw pad bij het opstarten
		/// </summary>
		public static bool Opstarten_ForceerSelecteerPad
		{
			get;
			set;
		}

		/// <summary>
		/// Start het programma zonder model, maar met het gebruik van de addin.
		/// </summary>
		public static bool Opstarten_ZonderModel { get; set; }

		/// <summary>
		/// Start de applicatie met het gespecificeerde bestand
		/// </summary>
		public static string Opstarten_ForceerOpenModel
		{
			get;
			set;
		}

		/// <summary>
		/// Opstarten met het bin bestand?
		/// </summary>
		public static bool Opstarten_BinFile
		{
			get;
			set;
		}

		/// <summary>
		/// Opstarten met het mdb bestand?
		/// </summary>
		public static bool Opstarten_MdbFile
		{
			get;
			set;
		}

		/// <summary>
		/// Mag productpagina getoond worden?
		/// </summary>
		public static bool ProductPaginaActief { get; set; }

		#endregion Eigenschappen

		#region Methoden

		public static void Initialiseer()
		{
		}

		public static string GeefFileExtensies(PadTypen padType)
		{
			string sResult = "";
			switch (padType)
			{
				case PadTypen.PadGeometrie:
					sResult = "Geometriebestanden (*.dhg; *.xml; *.dwg)|*.dhg; *.xml; *.dwg";
					break;
				case PadTypen.PadRecept:
					sResult = "Recepten (*.dhr)|*.dhr";
					break;
				case PadTypen.PadVoorpoortaal:
				case PadTypen.PadProductPaginaRegelgeving:
					sResult = "Voorportaal bestanden (*.xml)|*.xml";
					break;
				default: sResult = "Alle bestanden (*.*)|*.*"; break;
			}
			return sResult;
		}

		/// <summary>
		/// Selecteer een map voor de gekozen paden-vorm naar de view-model toe.
		/// Gebruik GeefLaatsteOrDefaultPad om een pad op te halen.
		/// </summary>
		/// <param name="padType">Locatie in het programma waar het pad wordt geselecteerd</param>
		/// <param name="action">De actie die uitgevoerd moet worden met het geselecteerde bestand</param>
		/// <param name="titel">De titel van het scherm</param>
		/// <param name="gebruikConfigFile">Gebruik de voorgaande keuze van de gebruiker? Deze wordt bijgewerkt door deze methode</param>
		/// <param name="maakDirectory">Indien true en de directory bestaat niet wordt het pad gemaakt</param>
		public static void SelecteerPad(PadTypen padType, Action<String> action, String titel=null, bool gebruikConfigFile = true, bool maakDirectory=false)
		{
			SelectFileEvent m = new SelectFileEvent();
			m.Directory = GeefLaatsteOrDefaultPad(padType,gebruikConfigFile, maakDirectory);
			m.Extensie = GeefFileExtensies(padType);
			m.Titel = titel;
			m.Callback = (s) =>
				{
					// Only a real choice is remembered; a cancelled dialog passes null, and the
					// action is still called with it.
					if ((s != null) & gebruikConfigFile)
					{
						ZetLaatstePadViaBestand(padType, s);
					}

					action(s);
				};

			Context.Messenger.Send<SelectFileEvent>(m);
		}

		/// <summary>
		/// Open een view bij het gekozen object-type.
		/// Gebruik GeefLaatsteOrDefaultPad om een pad op te halen.
		/// </summary>
		/// <param name="padType">Wat voor soort pad we nodig hebben.</param>
		/// <param name="action">De actie die uitgevoerd moet worden met het geselecteerde bestand</param>
		/// <param name="titel">De titel van het scherm</param>
		/// <param name="gebruikConfigFile">Gebruik de vorige keuze van de gebruiker?</param>
		/// <param name="maakDirectory">Indien true en de directory bestaat niet wordt het pad gemaakt</param>
		public static void SelecteerPaden(PadTypen padType, Action<List<String>> action, String titel = null, bool gebruikConfigFile = true, bool maakDirectory = false)
		{
			SelectFilesEvent m = new SelectFilesEvent();
			m.Directory = GeefLaatsteOrDefaultPad(padType, gebruikConfigFile, maakDirectory);
			m.Extensie = GeefFileExtensies(padType);
			m.Titel = titel;
			m.Callback = (s) =>
			{
				// s is used with &&, so an empty list is skipped; only the first chosen file's
				// path is stored.
				if ((s != null) & gebruikConfigFile && s.Count>0)
				{
					ZetLaatstePadViaBestand(padType, s[0]);
				}

				action(s);
			};

			Context.Messenger.Send<SelectFilesEvent>(m);
		}

		/// <summary>
		/// Geeft de laatst geopende bestand uit de verschillende gebieden.
		/// Bijvoorbeeld: laadGeometrie.
		/// </summary>
		/// <param name="padType"></param>
		/// <param name="gebruikConfigFile">Gebruik de vorige keuze van de gebruiker?</param>
		/// <param name="maakDirectory">Maak de directory aan indien niet bestaand</param>
		/// <returns></returns>
		public static String GeefLaatsteOrDefaultPad(PadTypen padType, bool gebruikConfigFile, bool maakDirectory)
		{
			String laatstePad = null;
			if (gebruikConfigFile)
			{
				// The stored value is a file path; for an existing file only its folder is used,
				// otherwise the value is used as it stands.
				laatstePad = GeefString(DataVullenSettings.Default.LaatstePad, padType.ToString());
				if (File.Exists(laatstePad))
					laatstePad = Path.GetDirectoryName(laatstePad);
			}

			// Falls back to the default folder when nothing has been stored for this path type
			// yet.
			if (laatstePad == null)
			{
				laatstePad = GeefDefaultPad(padType);
			}

			if (maakDirectory)
				if (!Directory.Exists(laatstePad))
					Directory.CreateDirectory(laatstePad);

			return laatstePad;
		}

		public static String GeefDefaultPad(PadTypen padType)
		{
			string sResult = "";
			switch (padType)
			{
				case PadTypen.PadGeometrie:
					sResult = LorsaLin.DhConfiguratie.GeefCADPad(NIVO); ;
					break;
				case PadTypen.PadRecept:
					sResult = LorsaLin.DhConfiguratie.GeefReceptenPad(NIVO);
					break;
				case PadTypen.PadBestek:
					sResult = LorsaLin.DhConfiguratie.GeefBestekPad(NIVO); 
					break;
				case PadTypen.PadBestand:
					sResult = LorsaLin.DhConfiguratie.GeefBasisPad(NIVO);
					break;
				case PadTypen.PadVoorpoortaal:
					// Only this path type has a fixed network location instead of one from
					// DhConfiguratie.
					sResult = @"\\server.example\Ontwikkeling\CAD\Voorportaal";
					break;
				case PadTypen.PadAfbeeldingen:
					sResult = LorsaLin.DhConfiguratie.GeefBasisPad(NIVO); 
					break;
				case PadTypen.PadTekstBestanden:
					sResult = LorsaLin.DhConfiguratie.GeefTekstenPad(NIVO); 
					break;
				case PadTypen.PadProductPaginaLogos:
					sResult = LorsaLin.DhConfiguratie.GeefBasisPad(NIVO);
					break;
				case PadTypen.PadProductPaginaRegelgeving:
					sResult = Path.Combine(LorsaLin.DhConfiguratie.GeefProductPaginaPad(NIVO), "Regelgeving");
					break;
			}

			// Types without a case, such as PadGeen, give an empty string before it is made into a
			// full path.
			return DhBestandsSysteem.GeefVolledigPad(sResult);
		}

		private static String GeefKeyCodering(String key)
		{
			// Entries are stored as key + "<@>" + value in one StringCollection; the marker stops
			// key "A" from matching an entry for "AB".
			return key + @"<@>";
		}

		private static int GeefKeyIndex(System.Collections.Specialized.StringCollection coll, string key)
		{
			string key2 = GeefKeyCodering(key);

			for (int i = 0; i < coll.Count; ++i)
				if (coll[i].StartsWith(key2))
					return i;
			return -1;
		}

		private static String GeefString(System.Collections.Specialized.StringCollection coll, string key)
		{
			int idx = GeefKeyIndex(coll, key);
			if (idx != -1)
			{
				string s = coll[idx];
				string k = GeefKeyCodering(key);
				return s.Substring(k.Length);
			}

			return null;
		}

		private static void ZetOfVoegtoeString(StringCollection coll, String key, String value)
		{
			int idx = GeefKeyIndex(coll, key);
			// Replacing removes the old entry and adds the new one at the end, so there is at most
			// one entry per key.
			if (idx != -1)
				coll.RemoveAt(idx);

			string s = GeefKeyCodering(key) + value;
			coll.Add(s);
		}

		internal static void ZetLaatsteEigenschappen(string BOT, string eigenschappen)
		{
			ZetOfVoegtoeString(DataVullenSettings.Default.LaatsteEigenschappen, BOT, eigenschappen);
		}

		internal static string GeefLaatsteEigenschappen(string BOT)
		{
			return GeefString(DataVullenSettings.Default.LaatsteEigenschappen, BOT);
		}

		public static List<BouwModel.ItemEigenschap> GeefVastgezetteEigenschappen(BouwModel.BouwObjectType bot)
		{
			List<ItemEigenschap> result = new List<ItemEigenschap>();

			// Stored as a comma-separated list of Guids under the object type's abbreviation.
			String s = GeefLaatsteEigenschappen(bot.DhObjectType.Afkorting);
			if (s == null)
				return null;
			s = s.Trim();
			if (s.Length == 0)
				return null;

			string[] strgs = s.Split(',');

			foreach (var str in strgs)
			{
				try
				{
					Guid guid = new Guid(str);
					ItemEigenschap p = bot.GeefItemEigenschapViaGuid(guid);

					result.Add(p);
				}
				catch (FormatException)
				{
					return null;
				}
			}

			// null, not an empty list, means nothing is pinned; callers need to check for null.
			if (result.Count == 0)
				return null;
			return result;
		}

		/// <summary>
		/// Zet de opgegeven file als nieuw pad
		/// </summary>
		/// <param name="padType"></param>
		/// <param name="s"></param>
		internal static void ZetLaatstePadViaBestand(PadTypen padType, String s)
		{
			String dirS = Path.GetDirectoryName(s);
			// The full file path is stored, not dirS; GeefLaatsteOrDefaultPad turns it into a
			// folder when read.
			ZetOfVoegtoeString(DataVullenSettings.Default.LaatstePad, padType.ToString(), s);
		}

        internal static void ZetLaatsteZoekFilter(string sleutel, string value)
        {
			ZetOfVoegtoeString(DataVullenSettings.Default.LaatsteZoekFilter, sleutel, value);
        }

		internal static string GeefLaatsteZoekFilter(string sleutel)
		{
			string s = GeefString(DataVullenSettings.Default.LaatsteZoekFilter, sleutel);
			if (s == null)
				return "";
			return s.Trim();
		}

		internal static string GeefLaatsteZoekPopulariteit(string sleutel)
		{
			string s = GeefString(DataVullenSettings.Default.LaatsteZoekPopulariteitFilter, sleutel);
			if (s == null)
				return "";
			else
				return s;
		}

		internal static void ZetLaatsteZoekPopulariteit(string sleutel, string value)
		{
			ZetOfVoegtoeString(DataVullenSettings.Default.LaatsteZoekPopulariteitFilter, sleutel, value);
		}

		public static string HaalGlobaleInstellingOp(String str)
		{
			// Reads appSettings of the exe configuration; a missing key returns null.
			var equipInst = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[str];
			return equipInst == null ? null : equipInst.Value;
		}

		internal static void Opslaan()
		{
			DataVullenSettings.Default.Save();
		}

		public static void Upgraden()
		{
			// UpgradeNodig carries over settings from the previous settings store once, then is
			// cleared so it does not happen again.
			if (DataVullenSettings.Default.UpgradeNodig)
			{
			 DataVullenSettings.Default.Upgrade();
			 DataVullenSettings.Default.UpgradeNodig = false;
			}
		}

		#endregion Methoden


	}
}

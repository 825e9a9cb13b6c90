/*
 * Builds search-request and start-kozijn-module messages through DhBerichtenService, each with
 * DhRevit as sender. The Verstuur methods call StartDBB on a fresh service instance and send at
 * once. The Maak methods build the same message on a fresh instance without StartDBB and return it
 * unsent, so the caller decides when Verstuur is called. Nothing is kept between calls.
 */
using System.Collections.Generic;
using DhBerichtenService;

namespace DhRevitDBBCommon
{
	public static class BCBBerichtenHelper
	{

		public static void VerstuurZoekOpdrachtNaarBCB(string ZoekTerm, string Wuid = "")
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			// StartDBB runs before the message is created; only the sending variants call it.
			dhBerichtenService.StartDBB();

			var bericht = dhBerichtenService.NewDhBerichtZoekOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			bericht.VoegZoektermToe(ZoekTerm);
			// A null or empty Wuid, which is the default, leaves the message without a WUID.
			if (!string.IsNullOrEmpty(Wuid))
			{
				bericht.WUIDAlsString = Wuid;
			}
			bericht.Verstuur();

		}

		public static void VerstuurZoekOpdrachtenNaarBCB(List<string> ZoekTermen)
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			dhBerichtenService.StartDBB();

			var bericht = dhBerichtenService.NewDhBerichtZoekOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			// All terms go into one message in list order; an empty list still sends a message
			// with no search term.
			foreach (var ZoekTerm in ZoekTermen)
			{
				bericht.VoegZoektermToe(ZoekTerm);
			}
			bericht.Verstuur();
		}

		public static void VerstuurStartKozijnModuleOpdrachtNaarBCB(string sjabloonAlsXml)
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			dhBerichtenService.StartDBB();

			var bericht = dhBerichtenService.newDhBerichtStartKozijnModuleOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			bericht.Sjabloon = sjabloonAlsXml;
			bericht.Verstuur();
		}

		/// <summary>
		/// The message comes back unsent, so the caller has to call Verstuur on it.
		/// </summary>
		public static DhBerichtStartKozijnModuleOpdrachtNaarDBB MaakStartKozijnModuleOpdrachtNaarBCB(string sjabloonAlsXml)
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			var bericht = dhBerichtenService.newDhBerichtStartKozijnModuleOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			bericht.Sjabloon = sjabloonAlsXml;
			return bericht;
		}

		public static DhBerichtZoekOpdrachtNaarDBB MaakZoekOpdrachtNaarBCB(string ZoekTerm, string Wuid = "")
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			var bericht = dhBerichtenService.NewDhBerichtZoekOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			bericht.VoegZoektermToe(ZoekTerm);
			if (!string.IsNullOrEmpty(Wuid))
			{
				bericht.WUIDAlsString = Wuid;
			}
			return bericht;
		}

		public static DhBerichtZoekOpdrachtNaarDBB MaakZoekOpdrachtenNaarBCB(List<string> ZoekTermen)
		{
			var dhBerichtenService = new DhBerichtenService.DhBerichtenService();
			var bericht = dhBerichtenService.NewDhBerichtZoekOpdrachtNaarDBB();
			bericht.Afzender = ePostAdres.DhRevit;
			foreach (var ZoekTerm in ZoekTermen)
			{
				bericht.VoegZoektermToe(ZoekTerm);
			}
			return bericht;
		}
	}
}

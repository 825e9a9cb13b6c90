using DorviNo;
using DhDbData.Kluis2;
using DhDbData.Opdrachten;
using System;
using System.Data.SqlServerCe;

namespace DhDbData
{
	/// <summary>
	/// Hulpmiddelen om de database te beheren, bijvoorbeeld door een database aan te
	/// maken of compact te maken.
	/// </summary>
	public static class DhDbDatabaseBeheer
	{
		/// <summary>
		/// De statische initialisator is gedefinieerd om te waarborgen dat de database
		/// omgeving correct is geïnitialiseerd voordat van de beheer methoden gebruik
		/// wordt gemaakt.
		/// </summary>

		static DhDbDatabaseBeheer()
		{
			DhDbDataManager.CheckInitialisatieIsGedaan();
		}

		/// <summary>
		/// Writes a dump of one database partition to FileNaam. The whole request runs under the
		/// shared manager lock, so it cannot interleave with other database work guarded by that
		/// lock.
		/// </summary>
		public static void GenereerDbPartitieDump(Guid ZPid, string FileNaam, bool StandaardGuidVolgorde)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				// Logged before the try, so the request is traced even when it fails.
				DhDbLog.LogTrace("DBBEHEER_MKDBPDUMP_START", DhDbLogSeverity.Major,
					"Maak DBP-dump, ZPID=" + ZPid.ToString() +
					",GuidOrder=" + DhDbTools.Bool2String(StandaardGuidVolgorde) +
					",file=[" + FileNaam + "]"
					);

				try
				{
					DhDbDBPartitie DBP = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true);
					DhDbKluis2Manager.VoerOpdrachtUitVoorDbp(
						new DhDbOpdrachtMaakDatabasePartitieDump(FileNaam, StandaardGuidVolgorde), DBP);
				}
				catch (Exception E)
				{
					// Every failure, including a missing partition, is wrapped in one exception
					// that names the file, with the original kept as inner exception.
					throw new DhDbException("DBBEHEER_MKDBPDUMP_ALGEMEEN", DhDbLogSeverity.NormalError,
						"Maken databasepartitiedump faalt: " + FileNaam, E);
				}
			}
		}
	}
}

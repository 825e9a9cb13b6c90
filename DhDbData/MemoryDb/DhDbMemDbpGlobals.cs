/*
 * Holds the working state for one in-memory database partition: a reference back to its manager,
 * the stored model-info record, a list of item ids, statistics gathered when the partition is
 * opened, and resize settings for several growable lists. The constructor gives read-only
 * partitions fixed resize settings and writable ones the growing settings declared here. The
 * static settings serve code that has no instance to use. The nested statistics struct turns its
 * counters into a report that is logged and cached once. BewaarModelInfo accepts one model-info
 * record at a time, so Reset or ResetModelInfo must clear it before another is stored.
 */
namespace DhDbData.MemoryDb
{
    using LorsaLin;
    using DorviNo;
    using static DorviNo.DhDbRelaties;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

	internal class DhDbMemDbpGlobals
	{
		internal List<Guid>				MerkEigItemIdList;
		internal DhDbAlgObjectRec		ModelInfo;
		internal DbDbDBPartitieStatistiekBijInlezen DbPartitieStatistiekBijOpenen;
		internal DhDbMemDbpManager		MemDbpManager;

		internal DhDbRResizeInfo		FilterMatchBoListResizeInfo;
		internal DhDbRResizeInfo		FilterMatchFboListResizeInfo;
		internal DhDbRResizeInfo		BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo;
		internal DhDbRResizeInfo		FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo;
		internal DhDbRResizeInfo		DeelobjectRelatieMemberSetResizeInfo;

		/// <summary>
		/// Used by the constructor for writable partitions only; read-only partitions get
		/// DhDbRResizeInfo.ResizeInfoFixed instead.
		/// </summary>
		private static DhDbRResizeInfo	FilterMatchBoListResizeInfoGroei = 
			new DhDbRResizeInfo(15, 15, 15, 15, 0, 15);						// Dubbel opgesomd in DhDbBoekhouding, CreateSchaduwDb.
		private static DhDbRResizeInfo	FilterMatchFboListResizeInfoGroei = 
			new DhDbRResizeInfo(7, 7, 7, 7, 0, 7);							// Dubbel opgesomd in DhDbBoekhouding, CreateSchaduwDb.
		private static DhDbRResizeInfo	BoListHerbruikbareEnTeEvaluerenIndexenResizeInfoGroei = 
			new DhDbRResizeInfo(15, 15, 15, 15, 0, 15);						// Dubbel opgesomd in DhDbBoekhouding, CreateSchaduwDb.
		private static DhDbRResizeInfo	FboListHerbruikbareEnTeEvaluerenIndexenResizeInfoGroei = 
			new DhDbRResizeInfo(7, 7, 7, 7, 0, 7);							// Dubbel opgesomd in DhDbBoekhouding, CreateSchaduwDb.
		/// <summary>
		/// Assigned to every instance, whether or not its partition is read-only.
		/// </summary>
		private static DhDbRResizeInfo	DeelobjectRelatieMemberSetResizeInfoGroei =
			new DhDbRResizeInfo(5, 1, 5, 1, 100, 0);
		internal static DhDbRResizeInfo	ZkEboZkFiatMemberSetResizeInfo =									// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(3, 1, 3, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkFiatOrMemberSetResizeInfo =										// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(2, 1, 2, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkDnOirZkDnOrMemberSetResizeInfo =									// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(4, 1, 4, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkKfboZkEboMemberSetResizeInfo =									// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(5, 1, 5, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkFboZkEboMemberSetResizeInfo =										// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(7, 1, 7, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkBoZkUpOrMemberSetResizeInfo =										// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(10, 1, 10, 1, 0, 0);
		internal static DhDbRResizeInfo	ZkUpOirZkEboMemberSetResizeInfo =									// Deze wordt gebruikt als Globals niet beschikbaar is.
			new DhDbRResizeInfo(10, 1, 10, 1, 0, 0);

		/// <summary>
		/// Counters filled while a partition is read at open time; any non-zero counter makes the
		/// report non-empty.
		/// </summary>
		internal struct DbDbDBPartitieStatistiekBijInlezen
		{
			internal int	AantOngebruikteEigItemsZonderIcEig;
			internal int	AantOngebruikteOpbouwItemsZonderIcOir;
			internal int	AantInstantiesDieGeenDefinitieVerwijzingHebben;
			internal int	AantInstantiesDieEenExterneDefinitieMetFoutAoTpHebben;
			internal int	AantInstantiesDieGeenEboZijn;

			/// <summary>
			/// Null until MaakRapportageString runs, then the cached report: empty when all
			/// counters are zero, otherwise prefixed with DBP_STATS.
			/// </summary>
			private string	RapportageString;

			/// <summary>
			/// Returns null instead of an empty string when every counter is zero, so callers only
			/// need to test for null.
			/// </summary>
			internal string GeefRapportageString(string DbpStr)
			{
				MaakRapportageString(DbpStr);
				return RapportageString == string.Empty ? null : RapportageString;
			}

			internal void MaakRapportageString(string DbpStr)
			{
				const string DBP_STATS = "DBP_STATS";
				string		RapportageStringPrefix;

				// Builds and logs only once; later calls, including those through
				// GeefRapportageString, reuse the cached string and log nothing, even if counters
				// changed in the meantime.
				if (RapportageString != null) return;
				RapportageString = string.Empty;
				// Each non-zero counter adds one bracketed code=value pair, in a fixed order; for
				// example aa at 3 and ae at 1 give [aa=3][ae=1], which becomes
				// DBP_STATS[aa=3][ae=1] after the prefix is added below.
				if (AantOngebruikteEigItemsZonderIcEig != 0)			RapportageString += "["	+ "aa"	+ "="	+ AantOngebruikteEigItemsZonderIcEig.ToString() +					"]";
				if (AantOngebruikteOpbouwItemsZonderIcOir != 0)			RapportageString += "["	+ "ab"	+ "="	+ AantOngebruikteOpbouwItemsZonderIcOir.ToString() +				"]";
				if (AantInstantiesDieGeenDefinitieVerwijzingHebben != 0)RapportageString += "["	+ "ac"	+ "="	+ AantInstantiesDieGeenDefinitieVerwijzingHebben.ToString() +		"]";
				if (AantInstantiesDieEenExterneDefinitieMetFoutAoTpHebben != 0)
																		RapportageString += "["	+ "ad"	+ "="	+ AantInstantiesDieEenExterneDefinitieMetFoutAoTpHebben.ToString() +"]";
				if (AantInstantiesDieGeenEboZijn != 0)					RapportageString += "["	+ "ae"	+ "="	+ AantInstantiesDieGeenEboZijn.ToString() +							"]";

				RapportageStringPrefix = DbpStr + " DBP-statistiek bij openen is ";
				// With all counters zero, a status trace ending in OK is logged and the cache
				// stays empty; otherwise a warning carrying the full report is logged.
				if (RapportageString == string.Empty)
				{
					DhDbLog.LogTrace("MDBGLOBDBSTT_MKRAPSTR_ISOK", DhDbLogSeverity.StatusTrace, RapportageStringPrefix + "OK");
				}
				else 
				{
					RapportageString = DBP_STATS + RapportageString;
					DhDbLog.LogWarning("MDBGLOBDBSTT_MKRAPSTR_ISNOK", DhDbLogSeverity.StatusOnderwacht, RapportageStringPrefix + "NOK: " + RapportageString);
				}
			}
		}

		internal const int	KLASSEN_MET_RELATIES_INTERFACE_NR_FACTOR	= 100;

		internal static readonly CultureInfo	CULTURE_INFO_STANDAARD		= DhCultureInfo.Standaard;



		internal DhDbMemDbpGlobals(DhDbMemDbpManager MemDbpManager)
		{
			this.MemDbpManager				= MemDbpManager;
			// The assert comes before the partition's MagAlleenLezen is read below.
			DhDbLog.LogAssert(MemDbpManager.DBPartitie != null, "MDBGLOB_CTR_NODB");

			DeelobjectRelatieMemberSetResizeInfo = DeelobjectRelatieMemberSetResizeInfoGroei;

			// The four filter and index lists get fixed sizing on a read-only partition and the
			// growth settings declared above on a writable one.
			if (MemDbpManager.DBPartitie.MagAlleenLezen)
			{
				FilterMatchBoListResizeInfo							= DhDbRResizeInfo.ResizeInfoFixed;
				FilterMatchFboListResizeInfo						= DhDbRResizeInfo.ResizeInfoFixed;
				BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo	= DhDbRResizeInfo.ResizeInfoFixed;
				FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo	= DhDbRResizeInfo.ResizeInfoFixed;
			}
			else
			{
				FilterMatchBoListResizeInfo							= FilterMatchBoListResizeInfoGroei;
				FilterMatchFboListResizeInfo						= FilterMatchFboListResizeInfoGroei;
				BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo	= BoListHerbruikbareEnTeEvaluerenIndexenResizeInfoGroei;
				FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo	= FboListHerbruikbareEnTeEvaluerenIndexenResizeInfoGroei;
			}
		}

		/// <summary>
		/// Clears the item-id list and the model info but keeps the manager, the statistics and the
		/// resize settings.
		/// </summary>
		internal void	Reset()
		{
			MerkEigItemIdList	= null;
			ModelInfo			= null;
		}

		internal void	BewaarModelInfo(DhDbAlgObjectRec AoRec)
		{
			// These asserts guard against storing a record of another type and against overwriting
			// a model info that was not first cleared through Reset or ResetModelInfo.
			DhDbLog.LogAssert(AoRec.AlgObjectType == DhDbAlgObjectType.ModelInfo, "MDBGLOB_BMODINF_AOTP");
			DhDbLog.LogAssert(ModelInfo == null, "MDBGLOB_BMODINF_ALSET");
			ModelInfo = AoRec;
		}

		internal void	ResetModelInfo()
		{
			ModelInfo = null;
		}
	}
}

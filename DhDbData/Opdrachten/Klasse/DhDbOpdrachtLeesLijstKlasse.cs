/*
 * Collects all classes of one class type from the in-memory class set into InfoLijst, keeping each
 * class Id only once. DHash maps Id keys to the entry already in the list. Because of it, repeated
 * runs or duplicate Ids update that entry's location instead of adding another.
 */
using System.Data.Common;
using ValleZa;
using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData.Opdrachten.Klasse
{
	internal class DhDbOpdrachtLeesLijstKlasse : AldeRenOpdrachtLeesLijst
	{
		private DhDbKlasseType klasseType;
		/// <summary>
		/// Index from record Id to the entry held in InfoLijst; both collections are filled
		/// together, and only in MergeRecordErBij.
		/// </summary>
		private System.Collections.Generic.Dictionary<DhDbHashKeyKlasse, DhDbInfoKlasse> DHash = new System.Collections.Generic.Dictionary<DhDbHashKeyKlasse, DhDbInfoKlasse>();
		internal System.Collections.Generic.List<DhDbInfoKlasse> InfoLijst = new System.Collections.Generic.List<DhDbInfoKlasse>();

		internal DhDbOpdrachtLeesLijstKlasse(DhDbKlasseType klasseType, byte niveau) : base()
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESLIJSTKLASSE_CTOR_OBSOLETE");
			#endregion // Checks

			this.klasseType = klasseType;
			mActieDbpNivo = 0;
			DhDbLog.LogTrace("OPDRLEESLIJSTKLASSE_CTOR_ALGEMEEN",
				AldeRenOpdrachtLeesLijst.TraceLevelFysDb, 
				"Maak DB-opdracht:LELY-KLAS,par=" + klasseType.ToString());
			AldeRenOpdrachtLeesLijst.TraceLevelFysDb = DhDbLogSeverity.FysDbLezen;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESLIJSTKLASSE_BEWERKDB_OBSOLETE");
			DhDbLog.LogAssert(db != null, "OPDRLEESLIJSTKLASSE_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESLIJSTKLASSE_BEWERKDB_MEMDBISNULL");
			#endregion // Checks

			System.Collections.Generic.List<DhDbInfoKlasse> InfoLijstObj = ((DhDbMemDbpManager) IMemDbpManager).KlasseSet.LeesLijstDoorUser(klasseType);
			for(int i = 0; i < InfoLijstObj.Count; i++)
			{
				MergeRecordErBij(InfoLijstObj[i]);
			}
			UpdateCurDbNivo(DhDbFunctie.LeesLijst);
		}

		/// <summary>
		/// Example: merging two infos with the same Id adds the first to InfoLijst. The second is
		/// dropped, and only the stored entry's location is updated.
		/// </summary>
		private void MergeRecordErBij(DhDbInfoKlasse InfoKlasse)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESLIJSTKLASSE_MRGRECBY_OBSOLETE");
			#endregion // Checks

			DhDbHashKeyKlasse HashKey = new DhDbHashKeyKlasse(InfoKlasse);
			DhDbInfoKlasse InfoDHash;
			// TryGetValue leaves InfoDHash null when the Id is new.
			DHash.TryGetValue(HashKey, out InfoDHash);
			if(InfoDHash == null)
			{
				DHash.Add(HashKey, InfoKlasse);
				InfoLijst.Add(InfoKlasse);
			}
			else
			{
				InfoKlasse = InfoDHash;
			}
			// The location is updated with force set to true, whatever force setting the command
			// itself has.
			InfoKlasse.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
		}
	}
}

/*
 * Looks up a single class by Id in the in-memory class set and keeps the resulting info object
 * together with its location data. A static helper turns a raw row of field values into a
 * DhDbInfoKlasse with a fresh location record.
 */
using System;
using System.Data.Common;
using ValleZa;
using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;
using static DhDbData.DhDbKluis2Manager;

namespace DhDbData.Opdrachten.Klasse
{
	internal class DhDbOpdrachtLeesKlasse : AldeRenOpdrachtLees
	{
		private Guid id;
		internal DhDbInfoKlasse Info;

		internal DhDbOpdrachtLeesKlasse(Guid id, bool forceer, byte niveau) : base()
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESKLASSE_CTOR_OBSOLETE");
			#endregion // Checks

			this.id = id;
			mForce = forceer;
			mActieDbpNivo = niveau;
			DhDbLog.LogTrace("OPDRLEESKLASSE_CTOR_ALGEMEEN",
				AldeRenOpdrachtLees.TraceLevelFysDb, 
				"Maak DB-opdracht:LEES-KLAS,id=" + id.ToString());
			AldeRenOpdrachtLees.TraceLevelFysDb = DhDbLogSeverity.FysDbLezen;
		}

		internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESKLASSE_BEWERKDB_OBSOLETE");
			DhDbLog.LogAssert(db != null, "OPDRLEESKLASSE_BEWERKDB_DBISNULL");
			DhDbLog.LogAssert(IMemDbpManager != null, "OPDRLEESKLASSE_BEWERKDB_MEMDBISNULL");
			#endregion // Checks

			bool locTest = false;
			DhDbInfoKlasse InfoObj = ((DhDbMemDbpManager) IMemDbpManager).KlasseSet.LeesDoorUser(id);
			locTest = (InfoObj != null);
			if(locTest)
			{
				// Only the first found object is kept; a later run updates the location of that
				// same object rather than replacing it.
				if(Info == null)
				{
					Info = InfoObj;
				}
				Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
			}
			// Called whether or not the class was found, with locTest telling which.
			UpdateCurDbNivo(locTest, mForce, DhDbFunctie.Lees);
		}

		internal static DhDbInfoKlasse VeldenArrayNaarInfoObject(object[] velden, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
		{
			#region Checks
			DhDbLog.LogAssert(false, "OPDRLEESKLASSE_VA2IO_OBSOLETE");
			DhDbLog.LogAssert(velden != null, "OPDRLEESKLASSE_VA2IO_VELDENISNULL");
			#endregion // Checks

			DhDbInfoKlasse InfoKlasse = new DhDbInfoKlasse();
			DhDbKlasse RecKlasse = new DhDbKlasse();
			// Only positions 0, 2 and 4 of the row are read; KlasseEnum is set to its default
			// value.
			RecKlasse.Id = DhDbDataManager.GeefGuidVeldWaarde(velden[0]);
			RecKlasse.KlasseEnum = default(DhDbKlasseEnum);
			RecKlasse.KlasseType = (DhDbKlasseType) DhDbDataManager.GeefByteVeldWaarde(velden[2], DbSoort);
			RecKlasse.BouwobjectKlasseId = DhDbDataManager.GeefGuidVeldWaarde(velden[4]);
			InfoKlasse.Record = RecKlasse;

			// A new location record, so the returned info starts without level data.
			InfoKlasse.LocatieInfo = new DhDbLocatieInfo();

			return InfoKlasse;
		}
	}
}

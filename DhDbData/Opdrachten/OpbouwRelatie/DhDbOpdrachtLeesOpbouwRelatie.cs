/*
 * Reads one opbouwrelatie, identified by its three Guids, through the in-memory set rather than by
 * SQL. When BewerkDatabase finds it, the first info found is kept in Info and its location info is
 * updated with the current level, the action level and the force flag. UpdateCurDbNivo runs
 * whether or not the lookup succeeded. The static VeldenArrayNaarInfoObject turns one database
 * row's field array into a new info with a fresh, empty LocatieInfo.
 */
using System;
using System.Data.Common;

using DorviNo;
using ValleZa;
using DhDbData.Info;
using DhDbData.MemoryDb;


namespace DhDbData.Opdrachten.OpbouwRelatie
{
  internal class DhDbOpdrachtLeesOpbouwRelatie : AldeRenOpdrachtLees
  {
    private Guid BovenObjectId;
    private Guid OpbouwItemId;
    private Guid OnderBouwobjectId;

    internal DhDbInfoOpbouwRelatie Info;

    internal DhDbOpdrachtLeesOpbouwRelatie(
      Guid BovenObjectId,Guid OpbouwItemId,Guid OnderBouwobjectId,
      bool forceer,byte niveau)
    {
      this.BovenObjectId = BovenObjectId;
      this.OpbouwItemId = OpbouwItemId;
      this.OnderBouwobjectId = OnderBouwobjectId;
      mForce = forceer;
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace("OPDRLEESOPBREL_CTOR_ALGEMEEN",TraceLevelFysDb,
        "Maak DB-opdracht:LEES-OR,id="+BovenObjectId.ToString()+"|"+OpbouwItemId.ToString()+"|"+OnderBouwobjectId.ToString()+
        ",Force="+forceer.ToString()+",Nivo="+niveau.ToString());
      // The constructor trace above still used the previous level; Detail applies only to traces
      // made after this point.
      TraceLevelFysDb = DhDbLogSeverity.Detail;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db,IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null,"OPDRLEESDOPBREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,"OPDRLEESDOPBREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager mdb = (DhDbMemDbpManager)IMemDbpManager;

      /* Datamanagement */

      DhDbInfoOpbouwRelatie info = mdb.OpbouwRelatieSet.LeesDoorUser(BovenObjectId,OpbouwItemId,OnderBouwobjectId);
      // A null result from LeesDoorUser means the relation is not in memory, so only the level
      // bookkeeping below runs.
      bool geladen = (info!=null);

      if (geladen)
      {
        /* Updaten van component-infos na ophalen vanuit DB */
        if (Info==null)
        {
          // Info is filled only on the first successful run; later runs keep that object and only
          // refresh its location info.
          Info = info;
        }
        Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo,mActieDbpNivo,mForce);
      }
      /* Time-out van oude objecten in het geheugen? */
      UpdateCurDbNivo(geladen,mForce,DhDbFunctie.Lees);
    }

    internal static DhDbInfoOpbouwRelatie VeldenArrayNaarInfoObject(object[] velden,DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
    {
      DhDbLog.LogAssert(velden!=null,"OPDRLEESOPBREL_VA2IO_VELDENISNULL");

      DhDbInfoOpbouwRelatie info = new DhDbInfoOpbouwRelatie();
  
      DhDbOpbouwRelatie rec = new DhDbOpbouwRelatie();
      rec.BovenObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[AldeRenOpbouwRelatieRec.VEIDX_BOVENOBJECTID]);
      rec.OpbouwItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[AldeRenOpbouwRelatieRec.VEIDX_OPBOUWITEMID]);
      rec.OnderBouwobjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[AldeRenOpbouwRelatieRec.VEIDX_ONDERBOUWOBJECTID]);
      rec.IsDefault = DhDbDataManager.GeefBoolVeldWaarde(velden[AldeRenOpbouwRelatieRec.VEIDX_ISDEFAULT],DbSoort);
      // The Int16 value is cast to ushort, so a negative stored value wraps, e.g. -1 becomes
      // 65535.
      rec.VolgordeNr = (ushort)DhDbDataManager.GeefInt16VeldWaarde(velden[AldeRenOpbouwRelatieRec.VEIDX_VOLGORDENR],false,0,DbSoort);
      info.Record = rec;

      info.LocatieInfo = new DhDbLocatieInfo();

      return info;
    }
  }
}

/*
 * Reads one object-opbouwitem-relatie from the MemoryDb only; no SQL is run. BewerkDatabase looks
 * up the relation with LeesDoorUser and, if found, updates its location info. It then passes
 * whether the relation was found to UpdateCurDbNivo. The static VeldenArrayNaarInfoObject turns
 * one row of field values into an info object.
 */
using System;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Info;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT LEES OPBOUWITEMRELATIE-OBJECT
  // -------------------------------------------
  // Deze databank opdracht ondersteunt het lezen van een
  // OpbouwItemRelatie-object.
  // -------------------------------------------
  internal class DhDbOpdrachtLeesOpbouwItemRelatie : AldeRenOpdrachtLees
  {
    private Guid BovenObjectId;
    private Guid OpbouwItemId;
    internal DhDbInfoOpbouwItemRelatie Info;

    internal DhDbOpdrachtLeesOpbouwItemRelatie(Guid BovenObjectId, Guid OpbouwItemId, 
      Boolean forceer, Byte niveau)
    {
      this.BovenObjectId = BovenObjectId;
      this.OpbouwItemId = OpbouwItemId;
      mForce = forceer;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRLEESOPBITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb,
        "Maak DB-opdracht:LEES-OIR,id=" + BovenObjectId.ToString() +
        "|" + OpbouwItemId.ToString() + ",Force=" + forceer.ToString() +
        ",Nivo=" + niveau.ToString());
      AldeRenOpdrachtLees.TraceLevelFysDb = DhDbLogSeverity.EV_TRACE19;
    }

    internal override void BewerkDatabase(DhDbKluisDatabase db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(db != null,
        "OPDRLEESDOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRLEESDOPBITEMREL_BEWERKDB_MEMDBISNULL");

      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      // Haal de reeds gecachete informatie op en werk de
      // Info.LocatieInfo-status bij.
      DhDbInfoOpbouwItemRelatie o =
        MemDbpManager.OpbouwItemRelatieSet.LeesDoorUser(BovenObjectId, OpbouwItemId);
      // heeft is computed even when nothing is found, so UpdateCurDbNivo is called on both
      // outcomes.
      Boolean heeft = (o != null);
      if (o != null)
      {
        // Only the first object found is kept in Info. If Info is already set, the newly found
        // object does not replace it, and only the existing Info's location info is updated.
        if (this.Info == null)
        {
          this.Info = o;
        }
        Info.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, mForce);
      }

      // Merk de status van de Nivo op.
      UpdateCurDbNivo(heeft, mForce, DhDbFunctie.Lees);
    }

    /// <summary>
    /// Reads the two ids from fields 0 and 1 and the sequence number from field 4.
    /// HaalVlaggenUitDbVelden builds the flags from the same array. The returned location info is
    /// new and empty.
    /// </summary>
    internal static DhDbInfoOpbouwItemRelatie VeldenArrayNaarInfoObject(Object[] velden,
      DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
    {
      DhDbLog.LogAssert(velden != null,
        "OPDRLEESOPBITEMREL_VA2IO_VELDENISNULL");

      DhDbInfoOpbouwItemRelatie infoOpbItRel = new DhDbInfoOpbouwItemRelatie();

      // Maak uiteindelijke OpbouwItemRelatie record
      DhDbOpbouwItemRelatie ItRelRec = new DhDbOpbouwItemRelatie();
      ItRelRec.BovenObjectId = DhDbDataManager.GeefGuidVeldWaarde(velden[0]);
      ItRelRec.OpbouwItemId = DhDbDataManager.GeefGuidVeldWaarde(velden[1]);
      ItRelRec.PresentatieVolgnummer = DhDbDataManager.GeefByteVeldWaarde(velden[4], DbSoort);
      ItRelRec.OirVlaggen = DhDbOpbouwItemRelatie.HaalVlaggenUitDbVelden(velden, DbSoort);

      infoOpbItRel.Record = ItRelRec;

      // Maak LocatieInfo-object.
      infoOpbItRel.LocatieInfo = new DhDbLocatieInfo();

      // Geef terug.
      return infoOpbItRel;
    }
  }
}

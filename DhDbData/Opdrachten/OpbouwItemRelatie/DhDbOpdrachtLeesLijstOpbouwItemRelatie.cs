using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Info;
namespace DhDbData.Opdrachten.OpbouwItemRelatie
{
  // DATABASE-OPDRACHT LEES LIJST VAN OPBOUWITEMRELATIE-OBJECTEN
  // -------------------------------------------
  // Deze databank opdracht ondersteunt het lezen van een
  // lijst van OpbouwItemRelatie-objecten.
  // Lees opdrachten voeren geen databankopvragingen uit tijdens
  // de verwerking.
  // -------------------------------------------
  internal class DhDbOpdrachtLeesLijstOpbouwItemRelatie : AldeRenOpdrachtLeesLijst
  {
    private Guid BovenObjectId;
    /// <summary>
    /// Passed unchanged to the MemoryDb lookup; its ToString is called in the constructor, so it
    /// must not be null.
    /// </summary>
    private Object ItemSpec;
    internal List<DhDbInfoOpbouwItemRelatie> InfoLijst;
    /// <summary>
    /// Keyed by relation so a relation seen on several levels appears once in the final list.
    /// </summary>
    private Dictionary<DhDbHashKeyOpbouwItemRelatie, DhDbInfoOpbouwItemRelatie> DHash =
      new Dictionary<DhDbHashKeyOpbouwItemRelatie, DhDbInfoOpbouwItemRelatie>();

    internal DhDbOpdrachtLeesLijstOpbouwItemRelatie(Guid BovenObjectId, Object ItemSpec, Byte niveau)
    {
      this.BovenObjectId = BovenObjectId;
      this.ItemSpec = ItemSpec;
      mActieDbpNivo = niveau;

      DhDbLog.LogTrace("OPDRLEESLIJSTOPBITEMREL_CTOR_ALGEMEEN", TraceLevelFysDb,
        "Maak DB-opdracht:LELY-OIR,id=" + BovenObjectId.ToString() +
        "|" + ItemSpec.ToString() + ",Nivo=" + niveau.ToString());
      // Changes the shared static trace level for all later list-read commands.
      AldeRenOpdrachtLeesLijst.TraceLevelFysDb = DhDbLogSeverity.EV_TRACE19;
    }

    /// <summary>
    /// The list order follows the dictionary enumeration and is not sorted.
    /// </summary>
    internal override void Beeindig()
    {
      // Brei 'dictionary' om tot een lijst.
      InfoLijst =
        new List<DhDbInfoOpbouwItemRelatie>(DHash.Count);
      foreach (KeyValuePair<DhDbHashKeyOpbouwItemRelatie, DhDbInfoOpbouwItemRelatie> de in DHash)
      {
        DhDbInfoOpbouwItemRelatie Info = de.Value;
        InfoLijst.Add(Info);
      }
    }

    internal override void BewerkDatabase(DhDbKluisDatabase Db, IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert(Db != null,
        "OPDRLEESLIJSTOPBITEMREL_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert(IMemDbpManager != null,
        "OPDRLEESLIJSTOPBITEMREL_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;
      List<DhDbInfoOpbouwItemRelatie> lijst =
        MemDbpManager.OpbouwItemRelatieSet.LeesLijstDoorUser(BovenObjectId,
        ItemSpec);
      for (Int32 x = 0; x < lijst.Count; x++)
      {
        MergeRecordErBij(lijst[x]);
      }
      // Merk de status van de Nivo op.
      UpdateCurDbNivo(DhDbFunctie.LeesLijst);
    }

    /// <summary>
    /// Duplicates are not added twice; the already present info object gets the location update
    /// instead of the new one.
    /// </summary>
    private void MergeRecordErBij(DhDbInfoOpbouwItemRelatie InfoOpbItRel)
    {
      DhDbHashKeyOpbouwItemRelatie dbHash =
        new DhDbHashKeyOpbouwItemRelatie(InfoOpbItRel);
      DhDbInfoOpbouwItemRelatie AlInfo;
      DHash.TryGetValue(dbHash, out AlInfo);
      if (AlInfo == null)
      {
        // Het ItemRelatie-object dat geanalyseerd wordt, is nog niet in de 'lijst' geraakt.
        // We voegen het nu toe.
        DHash.Add(dbHash, InfoOpbItRel);
      }
      else
      {
        // De voorliggende Info is al eens aanwezig in de lijst gekomen.
        // We werken dan de al aanwezige Info bij.
        InfoOpbItRel = AlInfo;
      }
      // Force is always true here, unlike the single-read command that passes mForce.
      InfoOpbItRel.LocatieInfo.UpdateLocatieInfo(mCurDbpNivo, mActieDbpNivo, true);
    }
  }
}

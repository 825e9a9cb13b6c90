/*
 * Keeps a static Guid-keyed dictionary of open search sessions and routes open, close, lookup and
 * skip-flag calls to them. Opening checks the global search switch and that the partition group is
 * not empty, builds the session (which registers itself with its group), then adds it to the
 * dictionary. Closing removes the session from its group and then from the dictionary. Lookups of
 * an unknown Guid throw, so every Guid-based method fails the same way for a closed or
 * never-opened session.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.MemoryDb;

namespace DhDbData.Kluis2
{
  // Static class met methodes die werken op de static set van DhDbZoekSessie2
  
  internal static class DhDbZoekSessie2Set
  {
    /// <summary>
    /// Shared static state keyed by each session's own Id; entries leave through CloseZoekSessie or
    /// VerwijderZoekSessie.
    /// </summary>
    internal static Dictionary<Guid, DhDbZoekSessie2> ZoekSessieHash = new Dictionary<Guid, DhDbZoekSessie2>(); //Zie DhDbZoekSessie2.wrd (DSSK), DtDbZoek.wrd (re DTDZ)

    internal static Guid OpenZoekSessie(string ZsNaam, Guid DbpGId, DhDbZoekSessie2.eDhDbSkipArchiefBos SkipArchiefBos, bool PropageerVirginInBedrijfmodusAlleenDown, bool PropageerVirginInBedrijfmodusAlleenDownSinglestep, bool EvalueerReceptenVoorVerzamelenZoekMatchWaarden, bool EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden)
    {
      if(!DhDbMemDbpZoekLib.ZOEKEN_IS_TOEGESTAAN)
      {
        throw new DhDbException("DTKLZSS_OPNZS_NOTZKN", DhDbLogSeverity.Alert, "Zoeken is niet toegestaan, mag geen zoeksessie openen");
      }

      DhDbDBPartitieGroep DatabasePartitieGroep = DhDbDBPartitieGroepSet.GeefDatabasePartitieGroep(DbpGId);
      if (DatabasePartitieGroep.AantalDbPartities == 0)
      {
        throw new DhDbException("DTKLZSS_OPNZS_DBGEMP", DhDbLogSeverity.Alert, "Databasepartitiegroep " + DatabasePartitieGroep.LogTag + " is leeg, mag geen zoeksessie openen");
      }

      // Constructor exceptions, such as an empty name or the disallowed flag pair, propagate
      // before the dictionary is touched.
      DhDbZoekSessie2 DhDbZoekSessie = new DhDbZoekSessie2(ZsNaam, DatabasePartitieGroep, SkipArchiefBos, PropageerVirginInBedrijfmodusAlleenDown, PropageerVirginInBedrijfmodusAlleenDownSinglestep, EvalueerReceptenVoorVerzamelenZoekMatchWaarden, EvalueerDynamischeBereikenVoorVerzamelenZoekMatchWaarden);
      ZoekSessieHash.Add(DhDbZoekSessie.Id, DhDbZoekSessie);
      return DhDbZoekSessie.Id;
    }

    internal static void CloseZoekSessie(Guid ZsId)
    {
      DhDbZoekSessie2 ZoekSessie = GeefZoekSessie(ZsId);
      DhDbDBPartitieGroep DatabasePartitieGroep = ZoekSessie.DatabasePartitieGroep;
      DhDbLog.LogAssert(DatabasePartitieGroep != null, "DTKLZSS_CLSZS_NULDBPG");

      DatabasePartitieGroep.VerwijderZoekSessie(ZoekSessie);
      // Dictionary.Remove on a key that is already gone returns false without throwing.
      ZoekSessieHash.Remove(ZsId);
    }

    internal static DhDbZoekSessie2 GeefZoekSessie(Guid ZsId)
    {
      DhDbZoekSessie2 ZoekSessie;
      if (!ZoekSessieHash.TryGetValue(ZsId, out ZoekSessie))
      {
        throw new DhDbException("DTKLZSS_GFZS_NOZS", DhDbLogSeverity.Alert, "ZoekSessie bestaat niet: " + ZsId.ToString());
      }
      DhDbLog.LogAssert(ZoekSessie != null, "DTKLZSS_GFZS_NULZS");
      return ZoekSessie;
    }

    /// <summary>
    /// The assert checks that removing the sessions from all partition groups also left this
    /// dictionary empty.
    /// </summary>
    internal static void VerwijderAlleZoekSessies()
    {
      DhDbLog.LogTrace("DTKLZSS_VRWAZS_TRSTRT", DhDbLogSeverity.Debug, "Verwijder alle ZS"); 
      DhDbDBPartitieGroepSet.VerwijderAlleZoekSessiesInAlleDatabasePartitieGroepen();
      DhDbLog.LogAssert(ZoekSessieHash.Count == 0, "DTKLZSS_VRWAZS_HSHLEEG");
    }

    /// <summary>
    /// Removes only the dictionary entry, after asserting that it exists; the group is used only in
    /// the trace text.
    /// </summary>
    internal static void VerwijderZoekSessie(DhDbZoekSessie2 ZoekSessie, DhDbDBPartitieGroep DatabasePartitieGroep)                           //DefBegin DTKLZSS_VRWZS_DEF
    {
      DhDbLog.LogTrace("DTKLZSS_VRWZS_TRSTRT", DhDbLogSeverity.Debug, "Verwijder ZS " + ZoekSessie.LogTag + " uit DBPG " + DatabasePartitieGroep.LogTag); 
      DhDbLog.LogAssert(ZoekSessieHash.ContainsKey(ZoekSessie.Id),"DTKLZSS_VRWZS_NTINHSH");
      ZoekSessieHash.Remove(ZoekSessie.Id);
    }                                                                                                       //DefEind 

    internal static DhDbZoekSessie2.eDhDbSkipArchiefBos GeefZoekSessieSkipArchiefBos(Guid ZsId)
    {                                                                                                       //DefBegin DTKLZSS_GFZSSKARBO_DEF
      return GeefZoekSessie(ZsId).GeefSkipArchiefBos();
    }                                                                                                       //DefEind

    /// <summary>
    /// Goes through GeefZoekSessie, so an unknown Guid throws; config entries can still override
    /// the new values.
    /// </summary>
    internal static void ZetZoekSessieSkipArchiefBos(Guid ZsId, bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
    {                                                                                                       //DefBegin DTKLZSS_ZTZSSKARBO_DEF
      GeefZoekSessie(ZsId).ZetSkipArchiefBos(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
    }                                                                                                       //DefEind
  }
}

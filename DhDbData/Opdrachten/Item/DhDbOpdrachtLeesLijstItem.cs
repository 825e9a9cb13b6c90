using System.Collections.Generic;
using DorviNo;
using DhDbData.Info;
using DhDbData.MemoryDb;

namespace DhDbData.Opdrachten.Item
{
  /// <summary>
  /// Reads the item list for the given specification from the in-memory item set and gathers the
  /// results per hash key, so each record appears once in InfoLijst after Beeindig.
  /// </summary>
  class DhDbOpdrachtLeesLijstItem: AldeRenOpdrachtLeesLijst
  {
    object ItemSpec;
    internal List<DhDbInfoItem> InfoLijst;

    /*
     * De gevonden records worden per hash-sleutel verzameld en pas bij het
     * beeindigen van de opdracht in een nieuwe lijst overgezet.
     */
    Dictionary<AldeRenHashKeyItem, DhDbInfoItem> DHash =
            new Dictionary<AldeRenHashKeyItem, DhDbInfoItem>();
    internal DhDbOpdrachtLeesLijstItem (object ItemSpec, byte niveau):
      base ()
    {
      this.ItemSpec = ItemSpec;
      // The level this command acts on, passed to each record's location update as the second
      // value.
      mActieDbpNivo = niveau;
      DhDbLog.LogTrace ("OPDRLEESLIJSTITEM_CTOR_ALGEMEEN",
          TraceLevelFysDb,
          "Maak DB-opdracht:LELY-ITEM,par=" +
              ItemSpec.ToString () + ",Nivo=" + niveau.ToString ());
      // Set after the constructor's trace call, so that call still logs at the level inherited
      // from the base class.
      TraceLevelFysDb = DhDbLogSeverity.Fys_Opdr_Lijst;
    }

    internal override void Beeindig ()
    {
      // Filled only here, from DHash; it stays null until Beeindig has run, and its order follows
      // the dictionary, not the order in which records were read.
      InfoLijst = new List<DhDbInfoItem> (DHash.Count);
      foreach (KeyValuePair<AldeRenHashKeyItem, DhDbInfoItem> pair
          in DHash)
      {
        DhDbInfoItem Info = pair.Value;
        InfoLijst.Add (Info);
      }
    }


    internal override void BewerkDatabase (DhDbKluisDatabase db,
        MemoryDb.IDhDbMemDbpManager IMemDbpManager)
    {
      DhDbLog.LogAssert (db != null,
          "OPDRLEESLIJSTITEM_BEWERKDB_DBISNULL");
      DhDbLog.LogAssert (IMemDbpManager != null,
          "OPDRLEESLIJSTITEM_BEWERKDB_MEMDBISNULL");
      DhDbMemDbpManager MemDbpManager = (DhDbMemDbpManager)IMemDbpManager;

      List<DhDbInfoItem> InfoLijst;
      // The local list hides the InfoLijst field; the field is only filled later from DHash in
      // Beeindig.
      InfoLijst = MemDbpManager.ItemSet.LeesLijstDoorUser (ItemSpec);
      for (int k = 0; k < InfoLijst.Count; k++)
      {
        MergeRecordErBij (InfoLijst[k]);
      }
      UpdateCurDbNivo (DhDbFunctie.LeesLijst);
    }



    /*
     * Voeg het gevonden record toe aan de verzameling, tenzij er al een
     * record met dezelfde sleutel in staat; in dat geval wordt dat bestaande
     * record bijgewerkt. Daarna wordt de locatie-informatie geactualiseerd.
     */
    void MergeRecordErBij (DhDbInfoItem InfoItem)
    {
      AldeRenHashKeyItem HashKey = new AldeRenHashKeyItem (InfoItem);
      DhDbInfoItem Info;
      // A lookup that finds nothing leaves Info null, which marks the key as new.
      this.DHash.TryGetValue (HashKey, out Info);
      if (Info == null)
      {
        /* Onderstaand record toevoegen */
        this.DHash.Add (HashKey, InfoItem);
      }
      else
      {
        /* Het al aanwezige record bijwerken */
        InfoItem = Info;
      }
      // Runs for both new and existing records, so a duplicate key still updates the location of
      // the record already stored.
      InfoItem.LocatieInfo.UpdateLocatieInfo (mCurDbpNivo,
          mActieDbpNivo, true);
    }



  } //...end-internal-class-DhDbOpdrachtLeesLijstItem.
} //...end-namespace-DhDbData.Opdrachten.Item.

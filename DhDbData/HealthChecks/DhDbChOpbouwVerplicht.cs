/*
 * Checks, for every Opbouw item in the in-memory database, the relations that tie it to parent
 * objects, and adds each violation found to AantError. For each item, a first pass over its
 * relations checks the item's class and the parent's object type, class and BOT. That pass also
 * collects the EBO-capable bouwobjects reached through same-class deelobject parents whose
 * relation has flag bit 1 set. A second pass runs only when the first found no item-level error.
 * It uses that collection to decide whether each relation to a parent of another class should
 * carry that flag, and reports every mismatch. When a switch is on, the matching SQL UPDATE is
 * also written to the trace log.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
  class DhDbChOpbouwVerplicht
  {
    /// <summary>
    /// Owning health check; this class reads only its MemDbpManager, to reach the item types.
    /// </summary>
    internal DhDbOpdrachtHealthCheck HC;

    internal DhDbChOpbouwVerplicht(DhDbOpdrachtHealthCheck HC)
    {
      this.HC = HC;
    }

    /// <summary>
    /// When true, each flag mismatch also logs an UPDATE statement setting the expected value. The
    /// table named in that statement is only looked up when this is true.
    /// </summary>
    static readonly bool LOG_FIX_SQL_OPDRACHTEN =
      false;

    /// <summary>
    /// When true, each flag mismatch is also logged as an error with its cause; AantError is raised
    /// in either case.
    /// </summary>
    static readonly bool LOG_ERRORS_VOOR_VERPLICHTHEID_FOUTEN =
      true;

    /// <summary>
    /// AantError is incremented once per finding and is never reset, so the caller's running count
    /// is continued. HcNaam, ExtraLogInfo and DB are not read here.
    /// </summary>
    internal void CheckOpbouwVlagVerplichtBijSamenstellen(
      string HcNaam,
      ref int AantError, // out
      ref string ExtraLogInfo,
      DhDbKluisDatabase DB)
    {
      // Keyed by the Id of each EBO-capable bouwobject found in pass one, and read in pass two to
      // decide the expected flag. It is cleared for each item, so findings never carry over
      // between items.
      Dictionary<Guid, DhDbAlgObjectRec> EboRecInBots = new Dictionary<Guid, DhDbAlgObjectRec>();
      DhDbItemTypeRec itemType = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)DhDbItemType.Opbouw];

      DhDbLog.LogAssert(
        itemType.QOmvatItems != null,
        "CHOPBVERP_CHOPBVVBS_NOITEMQH");

      DhDbTabel TabelOir = null;
      if (LOG_FIX_SQL_OPDRACHTEN)
      {
        TabelOir = DhDbDataManager.DataModel().Tabellen[(int)DhDbTabellen.OpbouwItemRelatie];
      }

      // Queues are circular with a head sentinel: iteration starts at Next and stops on returning
      // to the head, so an empty queue runs no iterations.
      for (DhDbQueueItem itemOr = itemType.QOmvatItems.Next; itemOr != itemOr.QHead; itemOr = itemOr.Next)
      {
        // Item-level failure flag: once set, the second pass for this item is skipped.
        bool foutGevonden = false;
        DhDbItemRec itemRec = (DhDbItemRec)itemOr.Data;
        DhDbKlasseRec itemKlasseRec = itemRec.HoortBijKlasse;

        DhDbLog.LogAssert(
          itemKlasseRec != null,
          "CHOPBVERP_CHOPBVVBS_NOKLAS");
        DhDbKlasseRec itemBotKlasseRec = itemRec.GeefBot();

        string opbouwItemStr = itemRec.MaakItemStr();

        // A non-container class must have deelobject type ItemContainerDeelobject. A mismatch
        // fails the whole item before any of its relations are inspected.
        bool containerKlasse = (itemKlasseRec.KlasseTypeRec.KlasseType == DhDbKlasseType.AlgObjectContainer);
        if (!containerKlasse)
        {
          DhDbDeelobjectType myDoType = itemKlasseRec.KlasseBasisRec.DeelobjectType;
          if (myDoType != DhDbDeelobjectType.ItemContainerDeelobject)
          {
            DhDbLog.LogError(
              "CHOPBVERP_CHOPBVVBS_DOTP",
              DhDbLogSeverity.Err,
              "DeelobjectType van OpbouwItem " + opbouwItemStr + " is " + myDoType.ToString() + " ipv " + DhDbDeelobjectType.ItemContainerDeelobject.ToString());
            AantError++;
            foutGevonden = true;
          }
        }

        if (!foutGevonden)
        {
          EboRecInBots.Clear();

          DhDbLog.LogAssert(
            itemRec.QOmvatObjecten != null,
            "CHOPBVERP_CHOPBVVBS_NOEIGQH");
          for (DhDbQueueItem oirtOr = itemRec.QOmvatObjecten.Next; oirtOr != oirtOr.QHead; oirtOr = oirtOr.Next)
          {
            // Relation-level failure flag: it only stops this relation from adding to
            // EboRecInBots.
            bool foutGevondenIfCe = false;
            DhDbOpbouwItemRelatieRec opbouwItemRelatieRec = (DhDbOpbouwItemRelatieRec)oirtOr.Data;

            // Bit 1 of OirVlaggen holds the stored VerplichtBijSamenstellen flag; for example,
            // OirVlaggen 3 gives true and 2 gives false.
            bool moetVerplichtBijSamenstellenZijn =
              ((opbouwItemRelatieRec.OirVlaggen & 1) != 0);

            DhDbAlgObjectRec bovenObject = (DhDbAlgObjectRec)opbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data;
            DhDbKlasseRec bovenObjectKlasseRec = bovenObject.GeefKlasseRec();
            DhDbKlasseRec bovenObjectBotKlasseRec = bovenObject.GeefBot();

            bool sameKlasse = (bovenObjectKlasseRec == itemKlasseRec);
            bool aoGebruiktOpbouwItem = (
              bovenObject.AlgObjectType == DhDbAlgObjectType.Deelobject ||
              bovenObject.AlgObjectType == DhDbAlgObjectType.InstantieDeelobject);

            bool aoKanEbosHebben = bovenObject.KanEbosHebben();
            bool gebruiktDoorAoItemContainer = (
              bovenObject.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject ||
              bovenObject.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject);
            // A parent must be a deelobject or instance deelobject, be able to have EBOs, or be an
            // item container; no other parent may carry an Opbouw.
            if (!aoGebruiktOpbouwItem && !aoKanEbosHebben && !gebruiktDoorAoItemContainer)
            {
              string bovenObjectStr = bovenObject.MaakAlgObjStrMetType();
              string bovenObjectTypeStr = bovenObject.MaakAlgObjTypeStr();

              DhDbLog.LogError(
                "CHOPBVERP_CHOPBVVBS_AOTP",
                DhDbLogSeverity.Err,
                "Opbouw mag niet aan AlgObject met type " + bovenObjectTypeStr + ": " + bovenObjectStr + opbouwItemStr);
              AantError++;
              foutGevondenIfCe = true;
            }

            // An item container must be of the item's own class. This check and the BOT check fail
            // the whole item, while the other checks fail only the relation.
            if (gebruiktDoorAoItemContainer && !sameKlasse)
            {
              string bovenObjectStr = bovenObject.MaakAlgObjStrMetType();

              DhDbLog.LogError(
                "CHOPBVERP_CHOPBVVBS_WRONGIC",
                DhDbLogSeverity.Err,
                "ItemContainer " + bovenObjectStr + " met opbouw " + opbouwItemStr +
                  " zou klasse " + itemKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + " moeten zijn");
              AantError++;
              foutGevondenIfCe = true;
              foutGevonden = true;
            }

            if (containerKlasse && aoGebruiktOpbouwItem)
            {
              string bovenObjectStr = bovenObject.MaakAlgObjStrMetType();

              DhDbLog.LogError(
                "CHOPBVERP_CHOPBVVBS_BOITAANDO",
                DhDbLogSeverity.Err,
                "BO-Opbouw " + opbouwItemStr + " mag niet gebruikt worden door een DO: " + bovenObjectStr);
              AantError++;
              foutGevondenIfCe = true;
            }

            // The BOT class of the item and of the parent must be the same object.
            if (itemBotKlasseRec != bovenObjectBotKlasseRec)
            {
              string bovenObjectStr = bovenObject.MaakAlgObjStrMetType();

              DhDbLog.LogError(
                "CHOPBVERP_CHOPBVVBS_BOTDIFF",
                DhDbLogSeverity.Err,
                "AlgObject " + bovenObjectStr + " heeft opbouw " + opbouwItemStr + " uit andere BOT");
              AantError++;
              foutGevondenIfCe = true;
              foutGevonden = true;
            }

            // Only error-free, flagged relations to same-class deelobjects contribute here. Every
            // bouwobject holding such a deelobject that can have EBOs is recorded, keyed by Id so
            // that repeats collapse into one entry.
            if (!foutGevonden && !foutGevondenIfCe && moetVerplichtBijSamenstellenZijn && sameKlasse && aoGebruiktOpbouwItem)
            {
              DhDbLog.LogAssert(
                bovenObject.QOmvatDeelobjectRelaties != null,
                "CHOPBVERP_CHOPBVVBS_NODORQH1");
              for (DhDbQueueItem doirrOr = bovenObject.QOmvatDeelobjectRelaties.Next;
                  doirrOr != doirrOr.QHead; doirrOr = doirrOr.Next)
              {
                DhDbDeelobjectItemRelatieRec doirRec = (DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)doirrOr.Data).QDeelobjectItemRelatieOwnerRef.Owner;
                DhDbAlgObjectRec boRec = doirRec.HoortBijBouwobject;

                if (boRec.KanEbosHebben())
                {
                  EboRecInBots[boRec.Id] = boRec;
                }
              }
            }
          }
        }
        // The second pass reads the same relations after EboRecInBots is complete for this item,
        // so the order of the relations does not affect the outcome.
        if (!foutGevonden)
        {
          for (DhDbQueueItem oirOr = itemRec.QOmvatObjecten.Next; oirOr != oirOr.QHead; oirOr = oirOr.Next)
          {
            DhDbOpbouwItemRelatieRec opbouwItemRelatieRec = (DhDbOpbouwItemRelatieRec)oirOr.Data;

            DhDbAlgObjectRec bovenObject = (DhDbAlgObjectRec)opbouwItemRelatieRec.QHoortBijBovenObject.QHead.Data;
            bool sameKlasse = bovenObject.GeefKlasseRec() == itemKlasseRec;
            bool aoGebruiktOpbouwItem = (
              bovenObject.AlgObjectType == DhDbAlgObjectType.Deelobject ||
              bovenObject.AlgObjectType == DhDbAlgObjectType.InstantieDeelobject);

            bool aoKanEbosHebben = bovenObject.KanEbosHebben();
            // Same-class relations feed the collection but are not judged themselves. Parents that
            // are neither deelobjects nor EBO-capable have no expected value.
            if (sameKlasse || (!aoGebruiktOpbouwItem && !aoKanEbosHebben))
            {
              continue;
            }

            bool moetVerplichtBijSamenstellenZijn =
              ((opbouwItemRelatieRec.OirVlaggen & 1) != 0);

            bool moetVerplichtBijSamenstellenZijnAccordingAlgorithm = false;
            bool aoHeeftEbos = false;
            DhDbAlgObjectRec boMetMainObjectRec = null;
            // An EBO-capable parent is expected to be flagged exactly when it was recorded in pass
            // one. A deelobject parent is expected to be flagged when any EBO-capable bouwobject
            // holding it was recorded; the first such hit is kept for the message.
            if (aoKanEbosHebben)
            {
              aoHeeftEbos = true;
              if (EboRecInBots.ContainsKey(bovenObject.Id))
              {
                moetVerplichtBijSamenstellenZijnAccordingAlgorithm = true;
                boMetMainObjectRec = bovenObject;
              }
            }
            else
            {
              DhDbLog.LogAssert(bovenObject.QOmvatDeelobjectRelaties != null, "CHOPBVERP_CHOPBVVBS_NODORQH2");
              for (DhDbQueueItem doirrOr = bovenObject.QOmvatDeelobjectRelaties.Next;
                  doirrOr != doirrOr.QHead; doirrOr = doirrOr.Next)
              {
                DhDbDeelobjectItemRelatieRec doirRec = (DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)doirrOr.Data).QDeelobjectItemRelatieOwnerRef.Owner;
                DhDbAlgObjectRec boRec = doirRec.HoortBijBouwobject;

                if (boRec.KanEbosHebben())
                {
                  aoHeeftEbos = true;
                  if (EboRecInBots.ContainsKey(boRec.Id))
                  {
                    moetVerplichtBijSamenstellenZijnAccordingAlgorithm = true;
                    boMetMainObjectRec = boRec;
                    break;
                  }
                }
              }
            }

            // Any difference counts as one error, whether the flag is set when it should be clear
            // or clear when it should be set.
            if (moetVerplichtBijSamenstellenZijn != moetVerplichtBijSamenstellenZijnAccordingAlgorithm)
            {
              AantError++;

              if (LOG_FIX_SQL_OPDRACHTEN)
              {
                LogFixSqlOpdracht(
                  opbouwItemRelatieRec, moetVerplichtBijSamenstellenZijnAccordingAlgorithm,
                  TabelOir);
              }

              if (LOG_ERRORS_VOOR_VERPLICHTHEID_FOUTEN)
              {
                string bovenObjectStr = bovenObject.MaakAlgObjStrMetType();

                // The message depends on the cause: expected set, naming the bouwobject that
                // requires it; expected clear although EBO-capable objects are involved; or
                // expected clear with none involved.
                if (moetVerplichtBijSamenstellenZijnAccordingAlgorithm)
                {
                  string boStr = boMetMainObjectRec.MaakAlgObjStrMetType();

                  DhDbLog.LogError(
                    "CHOPBVERP_CHOPBVVBS_VPBSS",
                    DhDbLogSeverity.Err,
                    "In BO-context gebruikte opbouw " + bovenObjectStr + opbouwItemStr +
                      " moet VerplichtBijSamenstellen worden wegens BO " + boStr);
                }
                else if (aoHeeftEbos)
                {
                  DhDbLog.LogError(
                    "CHOPBVERP_CHOPBVVBS_NVPBSS1",
                    DhDbLogSeverity.Err,
                    "In BO-context gebruikte opbouw " + bovenObjectStr + opbouwItemStr +
                      " moet niet-VerplichtBijSamenstellen worden");
                }
                else
                {
                  DhDbLog.LogError(
                    "CHOPBVERP_CHOPBVVBS_NVPBSS2",
                    DhDbLogSeverity.Err,
                    "Niet in BO-context gebruikte opbouw " + bovenObjectStr + opbouwItemStr +
                      " moet niet-VerplichtBijSamenstellen worden");
                }
              }
            }
          }
        }
      }
      return;
    }

    /// <summary>
    /// Only builds an UPDATE statement as text and passes it to the trace log. TabelOir must be
    /// non-null, which holds only when LOG_FIX_SQL_OPDRACHTEN caused it to be fetched. For example,
    /// a true target value yields SET VerplichtBijSamenstellen = 1.
    /// </summary>
    private void LogFixSqlOpdracht(DhDbOpbouwItemRelatieRec OirRec, bool VerplichtSollWaarde, DhDbTabel TabelOir)
    {
      int newVal = VerplichtSollWaarde ? 1 : 0;
      DhDbLog.LogTrace("CHOPBVERP_LFSQLOPD_SQLOPDR",
        DhDbLogSeverity.Note,
        "UPDATE " + TabelOir.Naam + " SET VerplichtBijSamenstellen = " + newVal +
        " WHERE (BovenObjectId = '" + OirRec.BovenObjectId.ToString() +
        "') AND (OpbouwItemId = '" + OirRec.OpbouwItemId.ToString() + "');");
    }
  }
}

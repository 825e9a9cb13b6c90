/*
 * Searches and evaluates the in-memory database partitions: for a property of an EBO it builds an
 * inheritance chain of evaluation infos (BO, DO places, item container). It scans that chain in
 * order for the first place that supplies a value or a recipe. Search and plus-filter criteria are
 * matched against that value, or else against a dynamic range from an application callback, then a
 * current and then a constructional range. InitialiseerVoorZoeken must run first to store the
 * recipe and dynamic-range callbacks; while they are null, recipes and dynamic ranges give null.
 * The chain lives in one static array that every BepaalEigenschapErfKeten call overwrites, so a
 * caller must be done with one chain before building the next. Further code counts the EBOs of a
 * BO that fall under one or two filter construction objects, keeps a BO-by-FBO filter-match matrix
 * up to date incrementally, finds approvers in a build-up and lists companies with their DOs.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;

using eDhDbPlusFilterMatchBepalend = DhDbData.MemoryDb.DhDbMemDbpZoekSessie.eDhDbPlusFilterMatchBepalend;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Zoekbibliotheek van de memory-databasepartities: de erfketen van een eigenschap bij een EBO
  /// (BO, kenmerk-DO, groepskenmerk-DO, basis-DO, ItemContainer; zie DhDbEboEvalVolgordeEnum), het evalueren
  /// van zoek- en plusfiltercriteria daarop, recepten en dynamische bereiken via de callbacks van de applicatie,
  /// de filter-match van BO's onder (knijp)filterbouwobjecten en de fiatteerders in een opbouw.
  /// </summary>
  internal static class DhDbMemDbpZoekLib
  {
    // Vaste objecten in elke database: het abstracte bedrijf (met zijn bedrijfsnaam-DO) en het
    // opbouw-item van het assortiment van een bedrijf.
    internal static readonly Guid ABSTRACT_BEDRIJF_BO_ID = new Guid("{6A1B3C2D-4E5F-4A6B-8C7D-0E1F2A3B4C5D}");
    internal static readonly Guid ABSTRACT_BEDRIJF_DO_BEDNM_ID = new Guid("{6A1B3C2D-4E5F-4A6B-8C7D-0E1F2A3B4C5E}");
    internal static readonly Guid OPBOUW_ITEM_ID_BED_2_PROD = new Guid("{6A1B3C2D-4E5F-4A6B-8C7D-0E1F2A3B4C5F}");

    internal static bool ZOEKEN_IS_TOEGESTAAN = true;

    // Resultaten van EvalueerEigenschapWaardeVoorEboErfketen die geen waarde zijn.
    internal const string AFWEZIG_WAARDE = "<afwezigwaarde>";
    /// <summary>
    /// Both markers are returned as these constant instances and EvalueerEigenschapWaardeVoorEbo
    /// recognises them with ReferenceEquals, so callers should test them the same way.
    /// </summary>
    internal const string RECEPT_WAARDE = "<receptwaarde>";

    /// <summary>
    /// Counts only calls that reach the application callback; when the callback is null,
    /// EvalueerReceptBijEbo returns early without counting.
    /// </summary>
    internal static int mAantCallsEvalueerReceptVoorEbo;
    /// <summary>
    /// Same rule as the recipe counter, for EvalueerDynBereikBijEbo.
    /// </summary>
    internal static int mAantCallsEvalueerDynBereikVoorEbo;

    /// <summary>
    /// Stored by InitialiseerVoorZoeken; null until then or when the application passes null.
    /// </summary>
    private static DhDbZoekApi.DhDbEvalueerReceptVoorEbo EvalueerReceptVoorEbo;
    private static DhDbZoekApi.DhDbEvalueerDynBereikVoorEbo EvalueerDynBereikVoorEbo;

    /// <summary>
    /// One slot per place of DhDbEboEvalVolgordeEnum below Quatano; shared by every chain
    /// evaluation in this class.
    /// </summary>
    private static readonly DhDbEigenschapEvalInfo[] ErfKetenREUSE = new DhDbEigenschapEvalInfo[(int)DhDbEboEvalVolgordeEnum.Quatano];

    /// <summary>
    /// Trace level used for this class's log lines; ResetDynamischeTracelevels puts it back to
    /// Toegelaten.
    /// </summary>
    private static DhDbLogSeverity TraceLevelZoekLib = DhDbLogSeverity.Toegelaten;

    internal static void Initialiseer()
    {
      DhDbDataManager.CheckInitialisatieIsGedaan();
      // Clears the shared chain so no evaluation infos from an earlier session stay referenced.
      Array.Clear(ErfKetenREUSE, 0, ErfKetenREUSE.Length);
    }

    internal static void ResetDynamischeTracelevels()
    {
      TraceLevelZoekLib = DhDbLogSeverity.Toegelaten;
    }

    internal static void MaakAllesSchoonNaExceptionStatic()
    {
      // After an exception a chain may be half filled; clearing it keeps those infos from being
      // reached or kept alive.
      Array.Clear(ErfKetenREUSE, 0, ErfKetenREUSE.Length);
    }

    #region Initialisatie van het zoeken
    /// <summary>
    /// Bewaart de callbacks en levert de BOT's (KlasseEnum 1..20, de volgorde van de zoekresultaten) met de start
    /// van hun DOT's in DotZoekMap; beide lijsten worden afgesloten met een leeg element.
    /// </summary>
    internal static void InitialiseerVoorZoeken(DhDbZoekApi.DhDbEvalueerReceptVoorEbo EvalueerRecept, DhDbZoekApi.DhDbEvalueerDynBereikVoorEbo EvalueerDynBereik,
                                                out List<DhDbZkBotZoekMap> BotZoekMap, out List<DhDbZkDotZoekMap> DotZoekMap)
    {
      // Either callback may be null; the recipe and dynamic-range helpers then return null.
      EvalueerReceptVoorEbo = EvalueerRecept;
      EvalueerDynBereikVoorEbo = EvalueerDynBereik;

      // One extra slot for the terminating empty BOT entry.
      BotZoekMap = new List<DhDbZkBotZoekMap>(DhDbObjectType.AantalBots + 1);
      DotZoekMap = new List<DhDbZkDotZoekMap>();
      for (DhDbKlasseEnum Bot = DhDbObjectType.EersteBotKlasseEnum; Bot <= DhDbObjectType.LaatsteBotKlasseEnum; Bot++)
      {
        // The start index is the DOT count before this BOT's DOTs are added, so a BOT's DOTs run
        // from its start to the next entry's start; e.g. a first BOT with 3 DOTs starts at 0 and
        // the next BOT starts at 3.
        BotZoekMap.Add(new DhDbZkBotZoekMap(AldeRenDictionary.ObjectType(Bot).KlasseId, Bot, DotZoekMap.Count));
        foreach (int DotIndex in AldeRenDictionary.GeefDOTsVanBOT(Bot))
        {
          // Negative DOT indices get no entry, so they do not shift the start of the following
          // BOTs.
          if (DotIndex < 0) continue;
          DhDbObjectType Dot = AldeRenDictionary.ObjectType(DotIndex);
          DotZoekMap.Add(new DhDbZkDotZoekMap(Dot.KlasseId, Dot.KlasseEnum));
        }
      }
      // The empty BOT entry's start equals the total DOT count, which closes the range of the last
      // real BOT.
      BotZoekMap.Add(new DhDbZkBotZoekMap(Guid.Empty, DhDbKlasseEnum.Onbepaald, DotZoekMap.Count));
      DotZoekMap.Add(new DhDbZkDotZoekMap(Guid.Empty, DhDbKlasseEnum.Onbepaald));

      // The reported counts leave out the two terminating entries.
      DhDbLog.LogTrace("MDBZKLIB_INITVZK_MAPS", TraceLevelZoekLib, "Zoeken geinitialiseerd: #BOT=" + (BotZoekMap.Count - 1) + ", #DOT=" + (DotZoekMap.Count - 1)
        + ", recept=" + DhDbTools.Bool2String(EvalueerRecept != null) + ", dynbereik=" + DhDbTools.Bool2String(EvalueerDynBereik != null));
    }
    #endregion

    #region Erfketen van een eigenschap
    /// <summary>
    /// Returns null for a missing item, which LogAssert flags unless ItemMagOntbreken is set. It
    /// also checks that the item is a property or requirement of BotRec.
    /// </summary>
    internal static DhDbEigenschapBasisInfo GeefEigenschapBasisInfo(DhDbItemRec ItemRec, bool ItemMagOntbreken, bool EigenschapWaardenPuur, DhDbKlasseRec BotRec)
    {
      if (ItemRec == null)
      {
        DhDbLog.LogAssert(ItemMagOntbreken, "MDBZKLIB_GFEIGBI_NOITEM");
        return null;
      }
      DhDbLog.LogAssert(ItemRec.ItemType == DhDbItemType.Eigenschap || ItemRec.ItemType == DhDbItemType.Eis, "MDBZKLIB_GFEIGBI_ITEMTP");
      DhDbLog.LogAssert(ItemRec.GeefBot() == BotRec, "MDBZKLIB_GFEIGBI_BOTNEQ");
      return new DhDbEigenschapBasisInfo(ItemRec, EigenschapWaardenPuur);
    }

    /// <summary>
    /// Vult de (hergebruikte) erfketen van ItemRec bij het EBO BoRec/EboDoRecRow, geindexeerd met
    /// DhDbEboEvalVolgordeEnum; plekken die voor het item niet bestaan krijgen de dummy-evaluatie-info.
    /// </summary>
    internal static DhDbEigenschapEvalInfo[] BepaalEigenschapErfKeten(DhDbMemDbpManager MemDbpManager, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow,
        DhDbKlasseRec BotRec, DhDbItemRec ItemRec, bool AlleenZoekbareEigs, bool CriteriumEvaluatiesBewaren,
        Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash, Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapEvalInfo> Eig2EvalInfoDHash, ref int EvalInfoDHashHitCount)
    {
      // Returns the shared static array itself, so the next call overwrites what an earlier caller
      // still holds.
      DhDbEigenschapEvalInfo[] ErfKeten = ErfKetenREUSE;
      // Resets every place so places not filled below do not keep infos from the previous call.
      for (int i = 0; i < ErfKeten.Length; i++) ErfKeten[i] = DhDbEigenschapEvalInfo.DummyEigenschapEvalInfo;

      // The BO place is filled for every item; the DO places follow only for DOT items with a DO
      // row.
      ErfKeten[(int)DhDbEboEvalVolgordeEnum.Bo] = DhDbEigenschapEvalInfo.MaakEigenschapEvalInfo(BoRec.Id, ItemRec.Id, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren,
                                                    Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
      if (!ItemRec.IsEenBotItem && EboDoRecRow != null)
      {
        DhDbKlasseRec DotRec = ItemRec.HoortBijKlasse;
        // The kenmerk-DO place comes from the BOT's kenmerk DOT, whatever DOT the item belongs to.
        ZetDoInErfKeten(ErfKeten, DhDbEboEvalVolgordeEnum.Kdo, BotRec.KenmerkDot, EboDoRecRow, ItemRec, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren, Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
        // When the item's own DOT is the group-kenmerk DOT, that DO is placed only at the basis-DO
        // place, so it does not appear twice in the chain.
        if (BotRec.GroepsKenmerkDot != DotRec)
          ZetDoInErfKeten(ErfKeten, DhDbEboEvalVolgordeEnum.Gdo, BotRec.GroepsKenmerkDot, EboDoRecRow, ItemRec, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren, Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
        ZetDoInErfKeten(ErfKeten, DhDbEboEvalVolgordeEnum.Bdo, DotRec, EboDoRecRow, ItemRec, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren, Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
      }
      // The item-container place is filled only for items with an item-container property; its
      // object is the head of that property's owner queue.
      if (ItemRec.ItemContainerEigenschap != null)
      {
        DhDbAlgObjectRec IcRec = (DhDbAlgObjectRec)ItemRec.ItemContainerEigenschap.QHoortBijAlgObject.QHead.Data;
        ErfKeten[(int)DhDbEboEvalVolgordeEnum.Ic] = DhDbEigenschapEvalInfo.MaakEigenschapEvalInfo(IcRec.Id, ItemRec.Id, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren,
                                                      Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
      }
      return ErfKeten;
    }

    private static void ZetDoInErfKeten(DhDbEigenschapEvalInfo[] ErfKeten, DhDbEboEvalVolgordeEnum Plek, DhDbKlasseRec DotRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbItemRec ItemRec,
        bool AlleenZoekbareEigs, bool CriteriumEvaluatiesBewaren, Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash,
        Dictionary<iDhDbEigenschapKeyRec, DhDbEigenschapEvalInfo> Eig2EvalInfoDHash, ref int EvalInfoDHashHitCount, DhDbMemDbpManager MemDbpManager)
    {
      if (DotRec == null) return;
      // EboDoRecRow is indexed by the DOT's sequence number among the BOT's items, so it must be
      // the DO row of this EBO.
      DhDbAlgObjectRec DoRec = EboDoRecRow[DotRec.KlasseBasisRec.DotInBotItemIdVolgNr];
      // No DO of this DOT in the EBO leaves the place at the dummy info.
      if (DoRec == null) return;
      ErfKeten[(int)Plek] = DhDbEigenschapEvalInfo.MaakEigenschapEvalInfo(DoRec.Id, ItemRec.Id, AlleenZoekbareEigs, CriteriumEvaluatiesBewaren,
                                Ao2EvalInfoDHash, Eig2EvalInfoDHash, ref EvalInfoDHashHitCount, MemDbpManager);
    }

    /// <summary>
    /// De eerste plek in de erfketen met een waarde of recept bepaalt de waarde; -1 als er geen is.
    /// </summary>
    private static int ZoekWaardeInErfKeten(DhDbEigenschapEvalInfo[] ErfKeten, int AantPlekken, bool NegeerRecepten, out bool IsRecept, out int EersteEigIndex)
    {
      IsRecept = false;
      EersteEigIndex = -1;
      // Scans places in chain order, so an earlier place overrides later ones. Example: an empty
      // property at the BO place, a recipe at the kenmerk-DO place and a value at the basis-DO
      // place give EersteEigIndex at the BO place and the kenmerk-DO place with IsRecept set; with
      // NegeerRecepten the basis-DO place is returned instead.
      for (int i = 0; i < AantPlekken; i++)
      {
        DhDbEigenschapEvalInfo EvalInfo = ErfKeten[i];
        // A place without a property record is skipped and does not count for EersteEigIndex.
        if (EvalInfo.EigRec == null) continue;
        // Remembers the first place that has the property at all, even if empty, so callers can
        // tell a missing property from an empty one.
        if (EersteEigIndex < 0) EersteEigIndex = i;
        if (EvalInfo.HeeftMethode())
        {
          // An ignored recipe does not stop the scan; a later place with a value can still supply
          // it.
          if (NegeerRecepten) continue;
          IsRecept = true;
          return i;
        }
        if (EvalInfo.HeeftWaarde) return i;
      }
      // No place has a value or usable recipe; EersteEigIndex still says whether any place has the
      // property.
      return -1;
    }

    /// <summary>
    /// De waarde van de eigenschap volgens de erfketen: AFWEZIG_WAARDE als geen plek de eigenschap heeft,
    /// RECEPT_WAARDE als een recept de waarde levert (zonder MetMarkeringen beide null), null bij een lege eigenschap.
    /// ErfKetenIndexEig is de eerste plek met de eigenschap, ErfKetenIndexWaarde de plek die de waarde levert (-1: geen).
    /// </summary>
    internal static string EvalueerEigenschapWaardeVoorEboErfketen(DhDbEigenschapEvalInfo[] ErfKeten, bool EigenschapWaardenPuur, bool MetMarkeringen,
        bool NegeerRecepten, bool NegeerIc, out int ErfKetenIndexEig, out int ErfKetenIndexWaarde)
    {
      // With NegeerIc only the places with an index below the item-container place are scanned.
      int AantPlekken = NegeerIc ? (int)DhDbEboEvalVolgordeEnum.Ic : ErfKeten.Length;
      bool IsRecept;
      ErfKetenIndexWaarde = ZoekWaardeInErfKeten(ErfKeten, AantPlekken, NegeerRecepten, out IsRecept, out ErfKetenIndexEig);
      if (ErfKetenIndexWaarde < 0)
        return (ErfKetenIndexEig < 0 && MetMarkeringen) ? AFWEZIG_WAARDE : null;
      if (IsRecept)
        return MetMarkeringen ? RECEPT_WAARDE : null;
      // The representation comes from the place that supplies the value, in pure form when
      // EigenschapWaardenPuur is set.
      return ErfKeten[ErfKetenIndexWaarde].WaardeRepresentatie(EigenschapWaardenPuur);
    }

    /// <summary>
    /// De waarde van de eigenschap bij het EBO; null als die ontbreekt of leeg is. Een receptwaarde wordt met
    /// EvalueerRecept via de applicatie berekend, anders (of zonder callback) komt RECEPT_WAARDE terug.
    /// </summary>
    internal static string EvalueerEigenschapWaardeVoorEbo(DhDbMemDbpManager MemDbpManager, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbKlasseRec BotRec,
        DhDbEigenschapBasisInfo EigBasisInfo, bool EvalueerRecept)
    {
      // No hash caches are passed, so the hit count stays local and is discarded.
      int HitCount = 0;
      DhDbEigenschapEvalInfo[] ErfKeten = BepaalEigenschapErfKeten(MemDbpManager, BoRec, EboDoRecRow, BotRec, EigBasisInfo.ItemRec, false, false, null, null, ref HitCount);
      int IndexEig, IndexWaarde;
      // Markers are requested so that an absent property and a recipe can be told apart below.
      string Waarde = EvalueerEigenschapWaardeVoorEboErfketen(ErfKeten, EigBasisInfo.EigenschapWaardenPuur, true, false, false, out IndexEig, out IndexWaarde);
      if (ReferenceEquals(Waarde, AFWEZIG_WAARDE)) return null;
      // The recipe is computed only when requested and a callback exists; otherwise the
      // RECEPT_WAARDE marker itself goes back to the caller.
      if (ReferenceEquals(Waarde, RECEPT_WAARDE) && EvalueerRecept && EvalueerReceptVoorEbo != null)
      {
        // No EBO id is known here, so Guid.Empty is passed to the application.
        object ReceptWaarde = EvalueerReceptBijEbo(Guid.Empty, BoRec, EboDoRecRow, EigBasisInfo.ItemRec);
        // The callback's object is turned back into a string by the item's value type; a null
        // result stays null.
        return ReceptWaarde == null ? null : DhWaarde.WaardeToString(EigBasisInfo.ItemRec.WaardeType, ReceptWaarde);
      }
      return Waarde;
    }
    #endregion

    #region Recepten en dynamische bereiken (callbacks)
    private static Guid[] GeefDoIds(DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow)
    {
      // The array length is the BO's number of deelobject-item relations, so EboDoRecRow must hold
      // a DO at each of those positions.
      Guid[] DoIds = new Guid[BoRec.AantalDeelobjectItemRelaties];
      for (int i = 0; i < DoIds.Length; i++) DoIds[i] = EboDoRecRow[i].Id;
      return DoIds;
    }

    private static object EvalueerReceptBijEbo(Guid EboId, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbItemRec ItemRec)
    {
      if (EvalueerReceptVoorEbo == null) return null;
      mAantCallsEvalueerReceptVoorEbo++;
      // The application receives the EBO id, the BO id, the DO ids in DOT order and the item id.
      return EvalueerReceptVoorEbo(EboId, BoRec.Id, GeefDoIds(BoRec, EboDoRecRow), ItemRec.Id);
    }

    private static DhBereik EvalueerDynBereikBijEbo(Guid EboId, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbItemRec ItemRec)
    {
      if (EvalueerDynBereikVoorEbo == null) return null;
      mAantCallsEvalueerDynBereikVoorEbo++;
      return EvalueerDynBereikVoorEbo(EboId, BoRec.Id, GeefDoIds(BoRec, EboDoRecRow), ItemRec.Id);
    }

    private static int ZoekDynBereikInErfKeten(DhDbEigenschapEvalInfo[] ErfKeten)
    {
      // Scans every place, dummies included, and returns the first with a dynamic range.
      for (int i = 0; i < ErfKeten.Length; i++)
        if (ErfKeten[i].HeeftDynBereik()) return i;
      return -1;
    }

    private static int ZoekKatInErfKeten(DhDbEigenschapEvalInfo[] ErfKeten, eBereikKategorie Kat)
    {
      for (int i = 0; i < ErfKeten.Length; i++)
        if (ErfKeten[i].EigRec != null && ErfKeten[i].HeeftKat(Kat)) return i;
      return -1;
    }
    #endregion

    #region Criteria op EBO's
    private static object MaakWaardeObject(eItemWaardeType WaardeType, string WaardeStr)
    {
      try
      {
        // Parses with the standard culture of the memory database, so string values must be stored
        // in that format.
        return DhWaarde.WaardeFromString(WaardeType, WaardeStr, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
      }
      catch (Exception Ex)
      {
        // Any parse failure becomes a critical DhDbException naming the text and the value type.
        throw new DhDbException("MDBZKLIB_MKWRDOBJ_VAL2OBJ", DhDbLogSeverity.Critical, "Kan stringwaarde [" + WaardeStr + "] van type " + WaardeType.ToString() + " niet omzetten naar object", Ex);
      }
    }

    /// <summary>
    /// Matcht een waarde (of, zonder object, de stringwaarde) op het criterium. Tekst in een lijst-criterium
    /// wordt zonder hoofdlettergevoeligheid vergeleken, met MatchAlsSubString als deeltekst.
    /// </summary>
    internal static bool EvalPFilterEigOpWaarde(DhBereikRegel BereikCriterium, object Waarde, bool MatchAlsSubString, string WaardeStr, eItemWaardeType WaardeType)
    {
      // A string is parsed only when no object was given; with both null the criterion does not
      // match.
      if (Waarde == null && WaardeStr != null) Waarde = MaakWaardeObject(WaardeType, WaardeStr);
      if (Waarde == null || BereikCriterium == null) return false;
      // Text against a list criterion is compared case-insensitively. Example: value "Beton C30"
      // and list entry "c30" match with MatchAlsSubString (the entry is contained in the value)
      // but not without it, since exact comparison needs the whole lowercased text to be equal.
      if (Waarde is string Tekst && BereikCriterium is DhBereikLijst Lijst)
      {
        Tekst = Tekst.ToLowerInvariant();
        foreach (object CritWaarde in Lijst.Waarden)
        {
          string CritTekst = Convert.ToString(CritWaarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD).ToLowerInvariant();
          if (MatchAlsSubString ? Tekst.Contains(CritTekst) : Tekst == CritTekst) return true;
        }
        return false;
      }
      // All other combinations are left to the criterion's own VoldoetWaarde.
      return BereikCriterium.VoldoetWaarde(Waarde, WaardeType);
    }

    /// <summary>
    /// Het criterium op de erfketen: de waarde (of het recept), dan een dynamisch bereik, dan het eerste courante
    /// en daarna het eerste bouwkundige bereik in de keten.
    /// </summary>
    private static bool EvalueerCriteriumOpErfKeten(DhDbEigenschapEvalInfo[] ErfKeten, Guid EboId, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbItemRec ItemRec,
        DhBereikRegel BereikCriterium, bool MatchAlsSubString, Dictionary<sDhDbKfboEigEnDoOfBoEigEvalInfo, DhDbMatchKfboEigOpDoOfBoEig> KfboEigEnDoEig2MatchDHash,
        DhDbEigenschapRec KfboEigRec, ref int AantWaardeMatches, out eDhDbPlusFilterMatchBepalend Bepalend)
    {
      bool IsRecept;
      int EersteEigIndex;
      // Recipes are not ignored and the item-container place is included, so the whole chain
      // decides.
      int WaardeIndex = ZoekWaardeInErfKeten(ErfKeten, ErfKeten.Length, false, out IsRecept, out EersteEigIndex);
      if (WaardeIndex >= 0)
      {
        // Counts EBOs decided by a value or recipe, whether or not that value then matches.
        AantWaardeMatches++;
        if (IsRecept)
        {
          Bepalend = eDhDbPlusFilterMatchBepalend.EboEigMetRecept;
          // Without a recipe callback the recipe value is null, and the criterion then fails.
          return EvalPFilterEigOpWaarde(BereikCriterium, EvalueerReceptBijEbo(EboId, BoRec, EboDoRecRow, ItemRec), MatchAlsSubString, null, ItemRec.WaardeType);
        }
        Bepalend = eDhDbPlusFilterMatchBepalend.EboEigWaarde;
        // The non-pure representation is parsed back to an object by the item's value type before
        // matching.
        return EvalPFilterEigOpWaarde(BereikCriterium, null, MatchAlsSubString, ErfKeten[WaardeIndex].WaardeRepresentatie(false), ItemRec.WaardeType);
      }
      // A dynamic range is used only when no place supplies a value or recipe.
      if (ZoekDynBereikInErfKeten(ErfKeten) >= 0)
      {
        Bepalend = eDhDbPlusFilterMatchBepalend.EboEigDynBereik;
        DhBereik DynBereik = EvalueerDynBereikBijEbo(EboId, BoRec, EboDoRecRow, ItemRec);
        // The EBO matches when its computed range partly satisfies the criterion; no range means
        // no match.
        return DynBereik != null && DynBereik.VoldoetRegelGedeeltelijk(BereikCriterium);
      }
      bool HeeftKat;
      // A current range anywhere in the chain takes precedence over any constructional range.
      int KatIndex = ZoekKatInErfKeten(ErfKeten, eBereikKategorie.DhCourant);
      if (KatIndex >= 0)
      {
        Bepalend = eDhDbPlusFilterMatchBepalend.EboCBereik;
        return ErfKeten[KatIndex].MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, eBereikKategorie.DhCourant, KfboEigEnDoEig2MatchDHash, KfboEigRec, out HeeftKat);
      }
      KatIndex = ZoekKatInErfKeten(ErfKeten, eBereikKategorie.DhBouwkundig);
      if (KatIndex >= 0)
      {
        Bepalend = eDhDbPlusFilterMatchBepalend.EboBBereik;
        return ErfKeten[KatIndex].MatchBereikCriteriumAanBereikMetKategorie(BereikCriterium, MatchAlsSubString, eBereikKategorie.DhBouwkundig, KfboEigEnDoEig2MatchDHash, KfboEigRec, out HeeftKat);
      }
      // The outcome records whether the property is missing in the whole chain or present but
      // without value or range; neither matches.
      Bepalend = EersteEigIndex < 0 ? eDhDbPlusFilterMatchBepalend.EboZonderEig : eDhDbPlusFilterMatchBepalend.EboEigLeeg;
      return false;
    }

    /// <summary>
    /// Bereik-criterium van een zoekopdracht op een EBO; met SoortDotIndex >= 0 doet alleen een EBO mee waarvan het
    /// soort-DO voor het criterium is gemarkeerd.
    /// </summary>
    internal static bool EvalueerZoekEigenschapCriteriumVoorEbo(DhDbMemDbpManager MemDbpManager, DhDbZkEboRec ZkEboRec, int SoortDotIndex, DhDbAlgObjectRec[] EboDoRecRowREUSE,
        DhDbKlasseRec BotRec, DhDbEigenschapBasisInfo EigenschapBasisInfo, DhBereikRegel BereikCriterium, bool MatchAlsSubString,
        Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash, ref int Ao2EvalInfoDHashHitCount, ref int AantWaardeMatches)
    {
      DhDbAlgObjectRec BoRec = ZkEboRec.ZkBoRec.BoRec;
      // Fills the caller's reusable DO row with the DOs of this EBO, which later steps read.
      BoRec.GeefEboBijEboNr(ZkEboRec.EboNr, EboDoRecRowREUSE);
      // With a soort-DOT given, an EBO whose DO there lacks the criterion mark fails before any
      // chain is built.
      if (SoortDotIndex >= 0 && (EboDoRecRowREUSE[SoortDotIndex].Mark & DhDbAlgObjectRec.MZ_DO_IN_BEREIK_CRITERIUM_GEBRUIKT) == 0)
        return false;
      // Only searchable properties are used, criterion evaluations are kept, and eval infos are
      // cached by object id with the hit count passed back.
      DhDbEigenschapEvalInfo[] ErfKeten = BepaalEigenschapErfKeten(MemDbpManager, BoRec, EboDoRecRowREUSE, BotRec, EigenschapBasisInfo.ItemRec, true, true,
                                             Ao2EvalInfoDHash, null, ref Ao2EvalInfoDHashHitCount);
      eDhDbPlusFilterMatchBepalend Bepalend;
      // The EBO id of the search record is passed to the callbacks; no Kfbo match cache is used
      // here.
      return EvalueerCriteriumOpErfKeten(ErfKeten, ZkEboRec.Id, BoRec, EboDoRecRowREUSE, EigenschapBasisInfo.ItemRec, BereikCriterium, MatchAlsSubString,
                                         null, null, ref AantWaardeMatches, out Bepalend);
    }

    /// <summary>
    /// Plusfilter: matcht de eigenschap EigItemRec van het EBO (OnderBoRec met EboDoRecRow) op het criterium van KfboEigRec.
    /// </summary>
    internal static bool EvalueerPlusFilterEigenschapCriteriumVoorEbo(DhDbMemDbpManager MemDbpManager, DhDbAlgObjectRec OnderBoRec, DhDbAlgObjectRec[] EboDoRecRow,
        DhDbKlasseRec OnderBotRec, DhDbItemRec EigItemRec, DhBereikRegel BereikCriterium, bool MatchAlsSubString, DhDbPlusFilterCache PlusFilterCache,
        DhDbEigenschapRec KfboEigRec, out eDhDbPlusFilterMatchBepalend PlusFilterMatchBepalend)
    {
      int HitCount = 0, AantWaardeMatches = 0;
      // Eval infos are cached per property in the plus-filter cache; hit and value-match counts
      // stay local.
      DhDbEigenschapEvalInfo[] ErfKeten = BepaalEigenschapErfKeten(MemDbpManager, OnderBoRec, EboDoRecRow, OnderBotRec, EigItemRec, false, false,
                                             null, PlusFilterCache.Eig2EvalInfoDHash, ref HitCount);
      // The plus filter passes no EBO id to recipe or range callbacks, but it does pass the Kfbo
      // match cache and KfboEigRec.
      return EvalueerCriteriumOpErfKeten(ErfKeten, Guid.Empty, OnderBoRec, EboDoRecRow, EigItemRec, BereikCriterium, MatchAlsSubString,
                                         PlusFilterCache.KfboEigEnDoEig2MatchDHash, KfboEigRec, ref AantWaardeMatches, out PlusFilterMatchBepalend);
    }

    /// <summary>
    /// Voegt de waarde of het bereik van de eigenschap bij het EBO toe aan MatchedWaarden (alleen EBO's waarvan het
    /// soort-DO voor GeefEigInfo is gemarkeerd). Recepten en dynamische bereiken tellen alleen mee als de zoeksessie dat wil.
    /// </summary>
    internal static void VerzamelZoekMatchWaardenVoorEbo(DhDbMemDbpZoekSessie MemDbpZoekSessie, DhDbZkEboRec ZkEboRec, DhDbAlgObjectRec[] EboDoRecRow, DhDbKlasseRec BotRec,
        int SoortDotIndex, DhDbEigenschapBasisInfo EigBasisInfo, Dictionary<Guid, DhDbEigenschapEvalInfo> Ao2EvalInfoDHash, DhDbVerenigdBereik MatchedWaarden,
        ref bool AbstracteEboMetLegeEigAanwezig, ref int Ao2EvalInfoDHashHitCount)
    {
      DhDbAlgObjectRec BoRec = ZkEboRec.ZkBoRec.BoRec;
      BoRec.GeefEboBijEboNr(ZkEboRec.EboNr, EboDoRecRow);
      // Unlike the criterion search, SoortDotIndex is always used here, so it must be a valid DOT
      // index; EBOs whose DO lacks the GeefEigInfo mark add nothing.
      if ((EboDoRecRow[SoortDotIndex].Mark & DhDbAlgObjectRec.MZ_DO_IN_GEEF_EIG_INFO_GEBRUIKT) == 0)
        return;
      DhDbItemRec ItemRec = EigBasisInfo.ItemRec;
      DhDbEigenschapEvalInfo[] ErfKeten = BepaalEigenschapErfKeten(MemDbpZoekSessie.MemDbpManager, BoRec, EboDoRecRow, BotRec, ItemRec, true, false,
                                             Ao2EvalInfoDHash, null, ref Ao2EvalInfoDHashHitCount);
      Kluis2.DhDbZoekSessie2 ZoekSessie = MemDbpZoekSessie.ZoekSessie;

      bool IsRecept;
      int EersteEigIndex;
      // When the session does not evaluate recipes, the scan passes over recipe places and may
      // still find a value further on.
      int WaardeIndex = ZoekWaardeInErfKeten(ErfKeten, ErfKeten.Length, !ZoekSessie.EVALUEER_RECEPTEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN, out IsRecept, out EersteEigIndex);
      object Waarde = null;
      // A recipe value comes from the callback and may be null; a stored value is parsed using the
      // pure setting of EigBasisInfo.
      if (WaardeIndex >= 0)
        Waarde = IsRecept ? EvalueerReceptBijEbo(ZkEboRec.Id, BoRec, EboDoRecRow, ItemRec)
                          : MaakWaardeObject(ItemRec.WaardeType, ErfKeten[WaardeIndex].WaardeRepresentatie(EigBasisInfo.EigenschapWaardenPuur));
      // A value, once found, is the only contribution of this EBO; ranges are not looked at.
      if (Waarde != null)
      {
        MatchedWaarden.AddWaardeVoorEbo(Waarde);
        return;
      }
      DhBereik Bereik = null;
      // Dynamic ranges are computed only when the session asks for it and some place has one.
      if (ZoekSessie.EVALUEER_DYNAMISCHE_BEREIKEN_VOOR_VERZAMELEN_ZOEKMATCHWAARDEN && ZoekDynBereikInErfKeten(ErfKeten) >= 0)
        Bereik = EvalueerDynBereikBijEbo(ZkEboRec.Id, BoRec, EboDoRecRow, ItemRec);
      if (Bereik == null)
      {
        eBereikKategorie Kat = eBereikKategorie.DhCourant;
        int KatIndex = ZoekKatInErfKeten(ErfKeten, Kat);
        // Kat follows the category actually found, current before constructional, so the right
        // part of the range is taken below.
        if (KatIndex < 0) KatIndex = ZoekKatInErfKeten(ErfKeten, Kat = eBereikKategorie.DhBouwkundig);
        if (KatIndex >= 0) Bereik = ErfKeten[KatIndex].GeefBereik(false).GeefKatBereik(Kat);
      }
      // Without value or range the EBO adds nothing and the flag is set; it is never reset here,
      // so it covers all EBOs collected with it.
      if (Bereik != null)
        MatchedWaarden.AddBereikVoorEbo(Bereik);
      else
        AbstracteEboMetLegeEigAanwezig = true;
    }
    #endregion

    #region Filter-match van BO's onder (knijp)filterbouwobjecten
    /// <summary>
    /// Het aantal DO's in een deelobject-item-relatie van het BO dat ook in de overeenkomstige relaties van de filters
    /// zit; een filter zonder relatie op die plek laat alle DO's door.
    /// </summary>
    private static int TelDosInFilters(DhDbDeelobjectItemRelatieRec BoDoirRec, int DotIndex, DhDbAlgObjectRec Xfbo1, DhDbAlgObjectRec Xfbo2)
    {
      int Aant = 0;
      // Walks every DO in the BO's relation for this DOT and counts those both filters accept.
      for (int i = 0; i < BoDoirRec.QDeelobjectRelatieMemberSet.Count; i++)
      {
        DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)BoDoirRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data;
        if (FilterLaatDoDoor(Xfbo1, DotIndex, DoRec.Id) && FilterLaatDoDoor(Xfbo2, DotIndex, DoRec.Id)) Aant++;
      }
      return Aant;
    }

    private static bool FilterLaatDoDoor(DhDbAlgObjectRec XfboRec, int DotIndex, Guid DoId)
    {
      // No filter, a filter without relations, or no relation at this DOT index means the filter
      // does not restrict this DOT.
      if (XfboRec == null || XfboRec.AantalDeelobjectItemRelaties == 0 || XfboRec.DeelobjectItemRelatieRow == null) return true;
      DhDbDeelobjectItemRelatieRec DoirRec = XfboRec.DeelobjectItemRelatieRow[DotIndex];
      if (DoirRec == null) return true;
      // Linear search of the filter's members at the same DOT index for the DO id.
      for (int i = 0; i < DoirRec.QDeelobjectRelatieMemberSet.Count; i++)
      {
        if (((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoirRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).Id == DoId) return true;
      }
      return false;
    }

    private static int TelEbosOnderFilters(DhDbKlasseRec BotRec, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec Xfbo1, DhDbAlgObjectRec Xfbo2)
    {
      int AantDots = BotRec.KlasseBasisRec.AantDeelobjectTypen;
      // A BO without a relation row, or with a different number of relations than the BOT has DOT
      // types, counts as having no EBOs under the filters.
      if (BoRec.DeelobjectItemRelatieRow == null || BoRec.AantalDeelobjectItemRelaties != AantDots) return 0;
      // An EBO takes one DO per DOT, so the count is the product of accepted DOs per DOT. Example:
      // 2 of 3 DOs accepted at DOT 0 and 1 of 4 at DOT 1 give 2 x 1 = 2 EBOs; the loop stops as
      // soon as a factor is 0.
      int AantEbos = 1;
      for (int DotIndex = 0; DotIndex < AantDots && AantEbos != 0; DotIndex++)
        AantEbos *= TelDosInFilters(BoRec.DeelobjectItemRelatieRow[DotIndex], DotIndex, Xfbo1, Xfbo2);
      return AantEbos;
    }

    /// <summary>
    /// Het aantal EBO's van het BO dat onder het (knijp)filterbouwobject valt.
    /// </summary>
    internal static int FilterMatchEvalueerEnTelEbosVoorXfboMetBo(DhDbKlasseRec BotRec, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec XfboRec)
    {
      // The second filter is null, so only this filter restricts the DOs.
      return TelEbosOnderFilters(BotRec, BoRec, XfboRec, null);
    }

    /// <summary>
    /// Het aantal EBO's van het BO dat zowel onder het knijpfilter als onder zijn filterbouwobject valt.
    /// </summary>
    internal static int FilterMatchEvalueerEnTelEbosVoorKfboMetFboMetBo(DhDbKlasseRec BotRec, DhDbAlgObjectRec BoRec, DhDbAlgObjectRec FboRec, DhDbAlgObjectRec KfboRec)
    {
      // Both filters must accept a DO for it to count.
      return TelEbosOnderFilters(BotRec, BoRec, FboRec, KfboRec);
    }

    /// <summary>
    /// Vult de filter-match van de BOT: cel (BO, FBO) staat aan als een EBO van het BO onder het FBO valt. De eerste
    /// keer worden alle paren geevalueerd, daarna alleen de BO's en FBO's waarvan de index te evalueren is; vrijgekomen
    /// indexen worden gewist.
    /// </summary>
    internal static void EvalueerFilterMatchVoorBot(DhDbKlasseRec BotRec, DhDbMemDbpManager MemDbpManager)
    {
      DhDbKlasseBotFilterMatchInfo Info = BotRec.KlasseBotFilterMatchInfo;
      uint AantBo = (uint)Info.BoList.Count, AantFbo = (uint)Info.FboList.Count;
      // A full evaluation builds a new matrix sized to the current lists and fills it BO by BO.
      if (Info.IsEersteEvaluatie || Info.FilterMatch == null)
      {
        Info.FilterMatch = new DhDbFilterMatch(AantBo, AantFbo, true);
        for (uint Bo = 0; Bo < AantBo; Bo++) EvalueerFilterMatchVoorBo(BotRec, Info, Bo);
        // Cleared only after the loop, because EvalueerFilterMatchVoorBo uses it to reset the FBO
        // flags during this first pass.
        Info.IsEersteEvaluatie = false;
        return;
      }
      DhDbFilterMatch FilterMatch = Info.FilterMatch;
      // The matrix only grows; freed indexes keep their row or column, which is wiped below.
      FilterMatch.SetDimensies(Math.Max(FilterMatch.AantBoMax, AantBo), Math.Max(FilterMatch.AantFboMax, AantFbo));
      for (int i = 0; i < Info.BoListHerbruikbareEnTeEvaluerenIndexen.Count; i++)
      {
        uint Bo = Info.BoListHerbruikbareEnTeEvaluerenIndexen.ElementRow[i];
        // Every listed BO row is wiped; entries before CountA are freed indexes and stay empty,
        // the rest are re-evaluated against all FBOs.
        FilterMatch.WisBo(Bo);
        if (i >= Info.BoListHerbruikbareEnTeEvaluerenIndexen.CountA) EvalueerFilterMatchVoorBo(BotRec, Info, Bo);
      }
      for (int i = 0; i < Info.FboListHerbruikbareEnTeEvaluerenIndexen.Count; i++)
      {
        uint Fbo = Info.FboListHerbruikbareEnTeEvaluerenIndexen.ElementRow[i];
        // The FBO columns are wiped after the BO pass, so each FBO to evaluate must have its whole
        // column rebuilt against every BO below.
        FilterMatch.WisFBo(Fbo);
        DhDbAlgObjectRec FboRec = i < Info.FboListHerbruikbareEnTeEvaluerenIndexen.CountA ? null : Info.FboList.ElementRow[Fbo];
        if (FboRec == null) continue;
        for (uint Bo = 0; Bo < AantBo; Bo++)
        {
          DhDbAlgObjectRec BoRec = Info.BoList.ElementRow[Bo];
          // Only true cells are set, which relies on the column having just been wiped.
          if (BoRec != null && FilterMatchEvalueerEnTelEbosVoorXfboMetBo(BotRec, BoRec, FboRec) != 0) FilterMatch.SetWaarde(Bo, Fbo, true);
        }
        FboRec.FilterMatchTeEvalueren = false;
      }
      // Removes the processed indexes from both lists, so GeefActueleFilterMatch does not evaluate
      // again until new indexes are queued.
      Info.BoListHerbruikbareEnTeEvaluerenIndexen.Remove1OpNAbRelatieAlles(false, true);
      Info.FboListHerbruikbareEnTeEvaluerenIndexen.Remove1OpNAbRelatieAlles(false, true);
    }

    /// <summary>
    /// De filter-match van de BOT, bijgewerkt voor de BO's en FBO's die sinds de vorige evaluatie zijn toegevoegd, gewijzigd
    /// of verwijderd (hun indexen staan in de lijsten met herbruikbare en te evalueren indexen).
    /// </summary>
    internal static DhDbFilterMatch GeefActueleFilterMatch(DhDbKlasseRec BotRec, DhDbMemDbpManager MemDbpManager)
    {
      DhDbKlasseBotFilterMatchInfo Info = BotRec.KlasseBotFilterMatchInfo;
      // Evaluates lazily: only when there is no matrix yet or indexes are waiting.
      if (Info.FilterMatch == null || Info.BoListHerbruikbareEnTeEvaluerenIndexen.Count > 0 || Info.FboListHerbruikbareEnTeEvaluerenIndexen.Count > 0)
        EvalueerFilterMatchVoorBot(BotRec, MemDbpManager);
      return Info.FilterMatch;
    }

    private static void EvalueerFilterMatchVoorBo(DhDbKlasseRec BotRec, DhDbKlasseBotFilterMatchInfo Info, uint Bo)
    {
      DhDbAlgObjectRec BoRec = Info.BoList.ElementRow[Bo];
      // A freed BO slot keeps its wiped row.
      if (BoRec == null) return;
      for (uint Fbo = 0; Fbo < Info.FboList.Count; Fbo++)
      {
        DhDbAlgObjectRec FboRec = Info.FboList.ElementRow[Fbo];
        if (FboRec == null) continue;
        // A cell is set when at least one EBO of the BO falls under the FBO; cells are never
        // cleared here.
        if (FilterMatchEvalueerEnTelEbosVoorXfboMetBo(BotRec, BoRec, FboRec) != 0) Info.FilterMatch.SetWaarde(Bo, Fbo, true);
        // During the first evaluation each FBO counts as evaluated once it has been compared with
        // a BO.
        if (Info.IsEersteEvaluatie) FboRec.FilterMatchTeEvalueren = false;
      }
      BoRec.FilterMatchTeEvalueren = false;
    }
    #endregion

    #region Bedrijven, EBO's en fiatteerders
    internal static bool BouwobjectHeeftExact1Ebo(Guid BouwobjectId, DhDbMemDbpManager MemDbpManager)
    {
      DhDbAlgObjectRec BoRec = GeefAlgObject(MemDbpManager, BouwobjectId, "MDBZKLIB_BOHE1EBO_NOBO");
      // A missing BO throws from GeefAlgObject; an object that cannot have EBOs throws here.
      if (!BoRec.KanEbosHebben())
        throw new DhDbException("MDBZKLIB_BOHE1EBO_AOTP", DhDbLogSeverity.Error, "AlgObject kan geen EBO's hebben: " + BoRec.MaakAlgObjStrMetType());
      return BoRec.GeefAantalEbo(false) == 1;
    }

    private static DhDbAlgObjectRec GeefAlgObject(DhDbMemDbpManager MemDbpManager, Guid Id, string Tag)
    {
      DhDbAlgObjectRec AoRec;
      // Lookup by id in the object hash; the caller's tag identifies where a missing object was
      // asked for.
      if (!MemDbpManager.AlgObjectSet.DHash.TryGetValue(Id, out AoRec))
        throw new DhDbException(Tag, DhDbLogSeverity.Error, "AlgObject bestaat niet: " + Id.ToString());
      return AoRec;
    }

    /// <summary>
    /// De fiatteerder is het onderobject van een opbouwrelatie: een non-default gaat voor een default.
    /// </summary>
    internal static DhDbAlgObjectRec BepaalPivotFiatRecord(DhDbAlgObjectRec DefaultFiatRec, DhDbAlgObjectRec NonDefaultFiatRec)
    {
      // A non-default approver takes precedence; both null gives null.
      return NonDefaultFiatRec ?? DefaultFiatRec;
    }

    /// <summary>
    /// Zoekt in de opbouw (BovenObject, OpbouwItem) de opbouwrelaties waarvan het onderobject het doel-EBO is of het
    /// (knijp)filterbouwobject waaronder het valt, en levert de pivot-fiatteerder (null als er geen is).
    /// </summary>
    private static DhDbAlgObjectRec ZoekFiatteerderVanEboInOpbouw(DhDbMemDbpManager MemDbpManager, Guid BovenObjectMetOpbouwId, Guid OpbouwItemId, Guid DoelEboBoId, Guid[] DoelEboDoIds)
    {
      DhDbOpbouwItemRelatieRec OirRec;
      // A build-up that does not exist for this parent object and build-up item throws instead of
      // returning null.
      if (!MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(new DhDbOpbouwItemRelatieKeyRec(BovenObjectMetOpbouwId, OpbouwItemId), out OirRec))
        throw new DhDbException("MDBZKLIB_ZKFIAT_NOOIR", DhDbLogSeverity.Error, "Opbouw bestaat niet: " + BovenObjectMetOpbouwId + "|" + OpbouwItemId);
      DhDbAlgObjectRec DefaultFiat = null, NonDefaultFiat = null;
      // Walks the circular relation queue from the first element until it is back at the head.
      for (DhDbQueueItem Qi = OirRec.QOmvatOpbouwRelaties.Next; Qi != Qi.QHead; Qi = Qi.Next)
      {
        AldeRenOpbouwRelatieRec OrRec = (AldeRenOpbouwRelatieRec)Qi.Data;
        DhDbAlgObjectRec OnderRec = (DhDbAlgObjectRec)OrRec.QHoortBijOnderBouwobject.QHead.Data;
        if (!OnderObjectOmvatEbo(OnderRec, DoelEboBoId, DoelEboDoIds)) continue;
        // Only the first default and the first non-default sub-object that cover the EBO are kept;
        // later ones are ignored.
        if (OrRec.IsDefault) { if (DefaultFiat == null) DefaultFiat = OnderRec; }
        else if (NonDefaultFiat == null) NonDefaultFiat = OnderRec;
      }
      return BepaalPivotFiatRecord(DefaultFiat, NonDefaultFiat);
    }

    private static bool OnderObjectOmvatEbo(DhDbAlgObjectRec OnderRec, Guid BoId, Guid[] DoIds)
    {
      // Filter objects decide on the EBO's DO ids only; other objects cover the EBO only when they
      // are the BO itself.
      switch (OnderRec.AlgObjectType)
      {
        case DhDbAlgObjectType.FilterBouwobject:
        case DhDbAlgObjectType.InstantieFilterBouwobject:
          return FilterLaatEboDoor(OnderRec, DoIds);
        case DhDbAlgObjectType.KnijpFilterBouwobject:
          // A pinch filter must let the EBO through itself and, if it pinches an object, that
          // object must cover the EBO too, checked recursively.
          if (!FilterLaatEboDoor(OnderRec, DoIds)) return false;
          return OnderRec.QHoortBijKnijpObject == null || OnderObjectOmvatEbo((DhDbAlgObjectRec)OnderRec.QHoortBijKnijpObject.QHead.Data, BoId, DoIds);
        default:
          return OnderRec.Id == BoId;
      }
    }

    /// <summary>
    /// Het filter laat het EBO door als elk van zijn deelobject-item-relaties een van de DO's van het EBO bevat (een DO
    /// hoort bij precies een DOT, dus de volgorde van DoIds doet er niet toe).
    /// </summary>
    private static bool FilterLaatEboDoor(DhDbAlgObjectRec XfboRec, Guid[] DoIds)
    {
      // A filter without relations lets every EBO through. Example: relations at DOT 0 with DOs A
      // and B and at DOT 2 with C pass an EBO with A, X, C and reject one with A, X, D.
      if (XfboRec.AantalDeelobjectItemRelaties == 0 || XfboRec.DeelobjectItemRelatieRow == null) return true;
      for (int DotIndex = 0; DotIndex < XfboRec.DeelobjectItemRelatieRow.Length; DotIndex++)
      {
        // A DOT index without a relation puts no condition on the EBO.
        if (XfboRec.DeelobjectItemRelatieRow[DotIndex] == null) continue;
        bool Door = false;
        foreach (Guid DoId in DoIds)
          if (FilterLaatDoDoor(XfboRec, DotIndex, DoId)) { Door = true; break; }
        if (!Door) return false;
      }
      return true;
    }

    /// <summary>
    /// Het EBO staat in deze databasepartitie: er moet een fiatteerder zijn.
    /// </summary>
    internal static Guid GeefFiatteerderVanEboInOpbouw1Bron(DhDbMemDbpManager MemDbpManager, Guid BovenObjectMetOpbouwId, Guid OpbouwItemId, Guid DoelEboBoId, Guid[] DoelEboDoIds)
    {
      // Only checks that the target BO exists here; a missing BO throws.
      GeefAlgObject(MemDbpManager, DoelEboBoId, "MDBZKLIB_GFFIAT1B_NOBO");
      DhDbAlgObjectRec FiatRec = ZoekFiatteerderVanEboInOpbouw(MemDbpManager, BovenObjectMetOpbouwId, OpbouwItemId, DoelEboBoId, DoelEboDoIds);
      // Within one source a missing approver is an error.
      if (FiatRec == null)
        throw new DhDbException("MDBZKLIB_GFFIAT1B_NOFIAT", DhDbLogSeverity.Error, "Geen fiatteerder van EBO " + DoelEboBoId + " in opbouw " + BovenObjectMetOpbouwId + "|" + OpbouwItemId);
      return FiatRec.Id;
    }

    /// <summary>
    /// Het EBO komt uit een andere bron: alleen de ids worden vergeleken en Gevonden zegt of er een fiatteerder is.
    /// </summary>
    internal static Guid GeefFiatteerderVanEboInOpbouw2Bronnen(DhDbMemDbpManager MemDbpManager, Guid BovenObjectMetOpbouwId, Guid OpbouwItemId, Guid DoelEboBoId, Guid[] DoelEboDoIds, out bool Gevonden)
    {
      // The target BO is not looked up, since it may live in another source.
      DhDbAlgObjectRec FiatRec = ZoekFiatteerderVanEboInOpbouw(MemDbpManager, BovenObjectMetOpbouwId, OpbouwItemId, DoelEboBoId, DoelEboDoIds);
      Gevonden = FiatRec != null;
      return Gevonden ? FiatRec.Id : Guid.Empty;
    }

    /// <summary>
    /// Alle complete bedrijf-BO's (ook het abstracte bedrijf) met hun DO's; DoIndex wijst naar het eerste DO van
    /// het bedrijf in DoResLst. Beide lijsten worden afgesloten met een leeg element.
    /// </summary>
    internal static void GeefInitieleBedrijvenSet(DhDbMemDbpManager MemDbpManager, out List<DhDbZkInitieleBedrijfInfo> BedBoResLst, out List<DhDbZkDoZoekResultaat> DoResLst)
    {
      BedBoResLst = new List<DhDbZkInitieleBedrijfInfo>();
      DoResLst = new List<DhDbZkDoZoekResultaat>();
      // Companies are the construction objects of the BED class; their short name item comes from
      // the special-items array.
      DhDbKlasseRec BedBotRec = MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.BED];
      DhDbItemRec VerkorteNaamItem = MemDbpManager.ItemSet.SpecialeItemsArray[(int)DhDbSpecialeItemsEnum.BED_VerkorteNaam];
      DhDbKlasseEnAoTypeRec BoKlasRec = BedBotRec.GeefKlasseEnAoTypeRec(MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Bouwobject]);
      // Without an object queue the lists hold only their terminating entries.
      if (BoKlasRec.QOmvatAlgObjecten != null)
      {
        for (DhDbQueueItem Qi = BoKlasRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
        {
          DhDbAlgObjectRec BedBoRec = (DhDbAlgObjectRec)Qi.Data;
          // Companies without any EBO are left out.
          if (BedBoRec.GeefAantalEbo(false) == 0) continue;
          string VerkorteNaam = GeefEigenschapWaardeInBoOfDos(MemDbpManager, BedBoRec, VerkorteNaamItem);
          // The DO index is the DO count before this company's DOs are added, so its DOs run up to
          // the next company's index.
          BedBoResLst.Add(new DhDbZkInitieleBedrijfInfo(BedBoRec, VerkorteNaam, DoResLst.Count));
          // Adds every DO of every relation, in relation order, with its popularity.
          foreach (DhDbDeelobjectItemRelatieRec DoirRec in BedBoRec.DeelobjectItemRelatieRow)
          {
            for (int i = 0; i < DoirRec.QDeelobjectRelatieMemberSet.Count; i++)
            {
              DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoirRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data;
              DoResLst.Add(new DhDbZkDoZoekResultaat(DoRec.Id, DoRec.Populariteit));
            }
          }
        }
      }
      // Terminating entries whose index equals the total DO count close the range of the last
      // company.
      BedBoResLst.Add(new DhDbZkInitieleBedrijfInfo(Guid.Empty, null, null, byte.MaxValue, 0, null, DoResLst.Count));
      DoResLst.Add(new DhDbZkDoZoekResultaat(Guid.Empty, byte.MaxValue));
      // Counts leave out the terminating entries.
      DhDbLog.LogTrace("MDBZKLIB_GFINIBED_STATS", TraceLevelZoekLib, "Initiele bedrijvenset: #BED=" + (BedBoResLst.Count - 1) + ", #DO=" + (DoResLst.Count - 1));
    }

    /// <summary>
    /// Returns the raw stored value without the inheritance chain or recipes; a null item gives
    /// null.
    /// </summary>
    private static string GeefEigenschapWaardeInBoOfDos(DhDbMemDbpManager MemDbpManager, DhDbAlgObjectRec BoRec, DhDbItemRec ItemRec)
    {
      if (ItemRec == null) return null;
      DhDbEigenschapRec EigRec;
      // The BO's own property wins over any DO.
      if (MemDbpManager.EigenschapSet.DHash.TryGetValue(new DhDbEigenschapKeyRec(BoRec.Id, ItemRec.Id), out EigRec)) return EigRec.Waarde;
      // Otherwise the first DO, in relation and member order, that has the property supplies the
      // value.
      foreach (DhDbDeelobjectItemRelatieRec DoirRec in BoRec.DeelobjectItemRelatieRow)
      {
        for (int i = 0; i < DoirRec.QDeelobjectRelatieMemberSet.Count; i++)
        {
          DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoirRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data;
          if (MemDbpManager.EigenschapSet.DHash.TryGetValue(new DhDbEigenschapKeyRec(DoRec.Id, ItemRec.Id), out EigRec)) return EigRec.Waarde;
        }
      }
      return null;
    }
    #endregion
  }
}

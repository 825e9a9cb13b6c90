/*
 * Runs a health check over the in-memory model's value ranges, logs each problem it finds and adds
 * it to the caller's error count. First it walks every property record that has a range. For each
 * category it checks the list and interval rules, the category placement, and whether the items
 * are disjoint. If the property is clean, it then checks that each higher category narrows the
 * absolute category. Next it walks every building-object class and enumerates each object's EBO
 * combinations through a shared cursor, rebuilds the effective range per category from the
 * inheritance chain, and runs the same narrowing check. Finally it groups property items that
 * share a name and compares their item-container ranges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.HealthChecks;

using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
  /// <summary>
  /// Holds the health-check context and runs the range checks. All its data comes from
  /// HC.MemDbpManager, and its results go out through ref parameters and the log.
  /// </summary>
  internal class DhDbChFouteBereiken
  {
    /// <summary>
    /// Context that supplies MemDbpManager. Every set the check reads (properties, classes, object
    /// types, items) is reached through this manager.
    /// </summary>
    internal DhDbOpdrachtHealthCheck HC;

    internal DhDbChFouteBereiken(DhDbOpdrachtHealthCheck HC)
    {
      this.HC = HC;
    }

    /// <summary>
    /// Adds one to AantError for each problem it logs, and overwrites ExtraLogInfo with the number
    /// of properties that had a range. It never resets AantError, so the caller's count
    /// accumulates. The only exception escapes when a range rule is neither a list nor an interval.
    /// </summary>
    internal void CheckOpFouteBereiken(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
    {
      const int AantalCategorieen = 4;
      // The per-category arrays are indexed by the category's integer value. Every per-category
      // loop in this method runs from this start index up to, but not including,
      // AantalCategorieen.
      const int StartCategorieIndex = (int)(eBereikKategorie.DhAbsoluut);

      int[] AantBereikListenPerCat = new int[AantalCategorieen];
      int[] AantBereikIntervallenPerCat = new int[AantalCategorieen];
      // These buckets are shared by every property in the loop below. They are cleared at the
      // start of each valid range, so items from one property never leak into the next.
      List<DhDbBereikItem>[] BereikItemsPerCat = DhDbBereikItem.MaakBereikItemsPerCat(null, eItemWaardeType.DhInt, StartCategorieIndex, AantalCategorieen);
      int AantBereiken = 0;

      // First pass: each property record in the hash is visited once, and records without a range
      // are skipped.
      foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> entry in HC.MemDbpManager.EigenschapSet.DHash)
      {
        DhDbEigenschapRec EigRec = entry.Value;
        DhDbBereik Ber = EigRec.GeefBereik(true);
        if (Ber == null)
        {
          continue;
        }
        bool BereikHeeftError = false;
        // Counts only properties with a non-null range. This count is what ends up in
        // ExtraLogInfo.
        AantBereiken++;

        // The owning object and the item are taken from the record stored at the head of each
        // relation queue.
        DhDbAlgObjectRec AobRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
        // Filter and squeeze-filter building objects are plus filters. For these, any category
        // other than B is reported below.
        bool IsPlusFilter = ((AobRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject) || (AobRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject));
        DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;
        string ObjectStr = AobRec.MaakAlgObjStrMetType();
        string ItemStr = ItemRec.MaakItemStr();

        bool BereikIsValide = Ber.IsValide;
        if (BereikIsValide)
        {

          // Resets the counters and buckets for this property. The counts drive the
          // one-list-per-category rule, and the bucket contents drive the disjointness and
          // narrowing checks.
          for (int Cat = StartCategorieIndex; Cat < AantalCategorieen; Cat++)
          {
            AantBereikListenPerCat[Cat] = 0;
            AantBereikIntervallenPerCat[Cat] = 0;
            BereikItemsPerCat[Cat].Clear();
          }

          // Walks the categories from absolute to current. A category with no sub-range is
          // skipped, so its bucket stays empty.
          for (eBereikKategorie Cat = eBereikKategorie.DhAbsoluut; (int)Cat <= (int)eBereikKategorie.DhCourant; Cat++)
          {
            bool BereikCategOngeldig = false;
            char BerKatLetter = DhDbBereik.GeefKatBereikLetter(Cat, true);
            DhBereik Ber1 = Ber.GeefKatBereik(Cat);
            if (Ber1 == null)
            {
              continue; // geen bereik in deze categorie
            }
            // This error does not set BereikCategOngeldig, so the remaining checks for the
            // category still run.
            if (IsPlusFilter && (Cat != eBereikKategorie.DhBouwkundig))
            {
              DhDbLog.LogError("CHFOUTBER_CHFOUTBER_PFLTRBKT", DhDbLogSeverity.High, "Plusfilter " + ObjectStr + " heeft in eigenschap " + ItemStr + " een " + BerKatLetter.ToString() + "-bereik maar alleen B-bereik is toegestaan");
              AantError += 1;
            }
            // Checks that the sub-range stored in this category's slot claims the same category. A
            // mismatch, or an empty sub-range, skips every per-rule check for the category.
            if (Ber1.Kategorie != Cat)
            {
              char BerKatLetter2 = DhDbBereik.GeefKatBereikLetter(Ber1.Kategorie, false);
              DhDbLog.LogError("CHFOUTBER_CHFOUTBER_BERKATAFWK", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " een " + BerKatLetter.ToString() + "-bereik met afwijkende categorie: " + BerKatLetter2.ToString());
              AantError += 1;
              BereikCategOngeldig = true;
            }
            else if (Ber1.Count == 0)
            {
              DhDbLog.LogError("CHFOUTBER_CHFOUTBER_NOBERREG", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " een " + BerKatLetter.ToString() + "-bereik met 0 regels");
              AantError += 1;
              BereikCategOngeldig = true;
            }
            else
            {
              eItemWaardeType EigType = ItemRec.WaardeType;
              // Each rule is either a value list or an interval. The rule index i is stored with
              // every bucket item and appears in the messages.
              for (int i = 0; i < Ber1.Count; i++)
              {
                DhBereikRegel Bereikregel = Ber1[i];
                if (Bereikregel is DhBereikLijst)
                {
                  AantBereikListenPerCat[(int)Cat]++;
                  ArrayList BerVals = (Bereikregel as DhBereikLijst).Waarden;
                  if (BerVals.Count == 0)
                  {
                    DhDbLog.LogError("CHFOUTBER_CHFOUTBER_NOVALUS", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met 0 waarden");
                    AantError += 1;
                    BereikCategOngeldig = true;
                  }
                  else
                  {
                    int AantNullVal = 0;
                    int AantTypeMismatch = 0;
                    int AantLegeStrVal = 0;
                    int AantSpaceStrVal = 0;
                    for (int j = 0; j < BerVals.Count; j++)
                    {
                      object BerVal = BerVals[j];
                      // Every value goes into the bucket, including null and mistyped ones. Later
                      // checks see the full list, but they only run when the category stays valid.
                      DhDbBereikItem I = new DhDbBereikItem(BerVal, i);
                      BereikItemsPerCat[(int)Cat].Add(I);

                      if (BerVal == null)
                      {
                        AantNullVal++;
                        continue;
                      }

                      // A mismatched value is still tested for empty or space strings, so one
                      // value can raise both kinds of error.
                      eItemWaardeType WaardeType = DhWaarde.WaardeToType(BerVal);
                      if (EigType != WaardeType)
                      {
                        AantTypeMismatch++;
                      }
                      if (WaardeType == eItemWaardeType.DhString)
                      {
                        // Only the exact empty string and the single-space string are flagged. A
                        // value of two spaces passes both tests.
                        if (DhWaarde.Compare(eItemWaardeType.DhString, BerVal, string.Empty) == 0)
                        {
                          AantLegeStrVal++;
                        }
                        else if (DhWaarde.Compare(eItemWaardeType.DhString, BerVal, " ") == 0)
                        {
                          AantSpaceStrVal++;
                        }
                      }
                    }
                    // Each counter gives at most one error per rule. For example, a list with
                    // three null values logs one NULLVALUS error, not three.
                    if (AantNullVal > 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_NULLVALUS", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met " + AantNullVal.ToString() + " null-waarden");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                    if (AantTypeMismatch > 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_TPVALUS", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met incompatibele waarden");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                    if (AantLegeStrVal > 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_LEEGSTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met lege stringwaarde(n)");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                    if (AantSpaceStrVal > 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_SPACESTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met spatie-stringwaarde(n)");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                    // Duplicates are only searched when every value is non-null and of the
                    // property's type, because the comparison uses EigType. Every pair is
                    // compared. For the list {3, 5, 3}, the pair j2=0, j1=2 compares equal and one
                    // DUBVAL error is logged.
                    if ((AantNullVal == 0) && (AantTypeMismatch == 0))
                    {
                      bool HeeftDuplicaatVals = false;
                      for (int j2 = 0; j2 < (BerVals.Count - 1); j2++)
                      {
                        object BerVal1 = BerVals[j2];
                        for (int j1 = (j2 + 1); j1 < (BerVals.Count); j1++)
                        {
                          object BerVal2 = BerVals[j1];
                          int Comp = DhWaarde.Compare(EigType, BerVal1, BerVal2);
                          if (Comp == 0)
                          {
                            HeeftDuplicaatVals = true;
                          }
                        }
                      }
                      if (HeeftDuplicaatVals)
                      {
                        DhDbLog.LogError("CHFOUTBER_CHFOUTBER_DUBVAL", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereiklijst met niet-unieke waarden");
                        AantError += 1;
                        BereikCategOngeldig = true;
                      }
                    }

                  }
                }
                else if (Bereikregel is DhBereikInterval)
                {
                  AantBereikIntervallenPerCat[(int)Cat]++;
                  DhBereikInterval BerInterv = (Bereikregel as DhBereikInterval);
                  // The types are computed even for null bounds. The checks below only use a type
                  // after a null test on the same bound.
                  eItemWaardeType MaxType = DhWaarde.WaardeToType(BerInterv.Maximum);
                  eItemWaardeType MinType = DhWaarde.WaardeToType(BerInterv.Minimum);
                  DhDbBereikItem I = new DhDbBereikItem(BerInterv, i);
                  BereikItemsPerCat[(int)Cat].Add(I);

                  if ((BerInterv.Maximum != null) && (MaxType != EigType))
                  {
                    DhDbLog.LogError("CHFOUTBER_CHFOUTBER_TPMAX", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met fout type in max");
                    AantError += 1;
                    BereikCategOngeldig = true;
                  }
                  if ((BerInterv.Minimum != null) && (MinType != EigType))
                  {
                    DhDbLog.LogError("CHFOUTBER_CHFOUTBER_TPMIN", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met fout type in min");
                    AantError += 1;
                    BereikCategOngeldig = true;
                  }
                  // Both bounds null is one error. The ordering test runs only when both bounds
                  // exist and match the property type.
                  if ((BerInterv.Maximum == null) && (BerInterv.Minimum == null))
                  {
                    DhDbLog.LogError("CHFOUTBER_CHFOUTBER_NOMINMAX", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval zonder min en max");
                    AantError += 1;
                    BereikCategOngeldig = true;
                  }
                  else if ((BerInterv.Maximum != null) && (BerInterv.Minimum != null) && (MaxType == EigType) && (MinType == EigType))
                  {
                    // The first argument is Minimum, so a positive result means min > max. With
                    // min 10 and max 5 the result is positive and MINGTMAX is logged. Equal bounds
                    // log MINEQMAX, so an interval must have a real width.
                    int CompMaxMin = DhWaarde.Compare(MaxType, BerInterv.Minimum, BerInterv.Maximum);
                    if (CompMaxMin > 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MINGTMAX", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met min > max");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                    else if (CompMaxMin == 0)
                    {
                      DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MINEQMAX", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met min == max");
                      AantError += 1;
                      BereikCategOngeldig = true;
                    }
                  }
                  // BereikCategOngeldig covers the whole category, not one rule. After any earlier
                  // failure in this category, these string-bound checks are skipped for all later
                  // intervals.
                  if (!BereikCategOngeldig)
                  {
                    if ((BerInterv.Maximum != null) && (MaxType == eItemWaardeType.DhString))
                    {
                      if (DhWaarde.Compare(eItemWaardeType.DhString, BerInterv.Maximum, string.Empty) == 0)
                      {
                        DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MAXLEEGSTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met max == legestring");
                        AantError += 1;
                        BereikCategOngeldig = true;
                      }
                      else if (DhWaarde.Compare(eItemWaardeType.DhString, BerInterv.Maximum, " ") == 0)
                      {
                        DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MAXSPACESTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met max == spatie");
                        AantError += 1;
                        BereikCategOngeldig = true;
                      }
                    }
                  }
                  if (!BereikCategOngeldig)
                  {
                    if ((BerInterv.Minimum != null) && (MinType == eItemWaardeType.DhString))
                    {
                      if (DhWaarde.Compare(eItemWaardeType.DhString, BerInterv.Minimum, string.Empty) == 0)
                      {
                        DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MINLEEGSTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met min == legestring");
                        AantError += 1;
                        BereikCategOngeldig = true;
                      }
                      else if (DhWaarde.Compare(eItemWaardeType.DhString, BerInterv.Minimum, " ") == 0)
                      {
                        DhDbLog.LogError("CHFOUTBER_CHFOUTBER_MINSPACESTR", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereikregel " + i.ToString() + " een bereikinterval met min == spatie");
                        AantError += 1;
                        BereikCategOngeldig = true;
                      }
                    }
                  }
                }
                else
                {
                  // Throwing here aborts the whole health check, including the later passes.
                  throw new DhDbException("CHFOUTBER_CHFOUTBER_BREGELTP", DhDbLogSeverity.High, "Bereikregel van onbekend type", null);
                }
              }
              // Each category may hold at most one list rule. Two lists in the same category give
              // one error that reports the count.
              if (AantBereikListenPerCat[(int)Cat] > 1)
              {
                DhDbLog.LogError("CHFOUTBER_CHFOUTBER_LREGSPERCAT", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " " + AantBereikListenPerCat[(int)Cat].ToString() + " lijstbereikregels met cat " + BerKatLetter.ToString());
                AantError += 1;
                BereikCategOngeldig = true;
              }
              // Only the absolute category has these extra rules. A property counts as borrowed
              // when its item belongs to a class other than the owning object's class.
              if ( Cat == eBereikKategorie.DhAbsoluut )
              {
                int AantBerRegs = AantBereikIntervallenPerCat[(int)Cat] + AantBereikListenPerCat[(int)Cat];
                bool EigIsLener = ( ItemRec.HoortBijKlasse != AobRec.GeefKlasseRec() );
                if ( EigIsLener && (AantBerRegs > 0) )
                {
                  DhDbLog.LogError("CHFOUTBER_CHFOUTBER_LNEIGAKAT", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in leen-eigenschap " + ItemStr + " een bereik met cat " + BerKatLetter.ToString() );
                  AantError += 1;
                  BereikCategOngeldig = true;
                }
                else if ( !EigIsLener && (AantBerRegs > 0) && (AobRec.AlgObjectType != DhDbAlgObjectType.ItemContainerBouwobject) && (AobRec.AlgObjectType != DhDbAlgObjectType.ItemContainerDeelobject))
                {
                  List<DhDbBereikItem> AobABerItems = BereikItemsPerCat[(int)Cat];
                  List<DhDbBereikItem> IcABerItems = DhDbBereikItem.MaakBereikItemsVoorCat(ItemRec.GeefIcBereik(),Cat,eItemWaardeType.DhInt);
                  if (IcABerItems.Count > 0)
                  {
                    // Both item sets must pass the value-type check for the item's type before the
                    // narrowing comparison. Otherwise ABRTPIC is logged and the category is marked
                    // invalid.
                    bool Aob_WT_check = DhDbBereikItem.CheckWaardeTypen( AobABerItems, ItemRec.WaardeType );
                    bool Ic_WT_check = DhDbBereikItem.CheckWaardeTypen( IcABerItems, ItemRec.WaardeType );
                    if (Aob_WT_check && Ic_WT_check)
                    {
                      // This call can set BereikHeeftError, but it leaves BereikCategOngeldig
                      // unchanged, so the disjointness check below still runs for A.
                      CheckOpVerkrappendeBereikKategorieen( AobABerItems, IcABerItems, "A in DO", "A in IC", "DO", ObjectStr, ItemStr, ref AantError, ref BereikHeeftError );
                    }
                    else
                    {
                      AantError += 1;
                      BereikCategOngeldig = true;
                      DhDbLog.LogError( "CHFOUTBER_CHFOUTBER_ABRTPIC", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " een A-bereik met ander datatype dan A-bereik in itemcontainer" );
                    }
                  }
                }
              }
              // Item containers may not carry a C range. The test uses the per-category counts, so
              // any rule in the current category triggers it.
              if ((Cat == eBereikKategorie.DhCourant) && ((AantBereikIntervallenPerCat[(int)Cat] + AantBereikListenPerCat[(int)Cat]) > 0))
              {
                if ((AobRec.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject) || (AobRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject))
                {
                  DhDbLog.LogError("CHFOUTBER_CHFOUTBER_CBERIC", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " is een itemcontainer maar heeft in eigenschap " + ItemStr + " toch een C-bereik");
                  AantError += 1;
                  BereikCategOngeldig = true;
                }
              }

              // Runs only when the category passed every check above. The bucket is sorted in
              // place, and the same sorted list later feeds the cross-category narrowing check.
              if (!BereikCategOngeldig)
              {
                List<DhDbBereikItem> BerItms = BereikItemsPerCat[(int)Cat];
                DhDbBereikItem.Sorteer(BerItms);
                if (!( DhDbBereikItem.CheckItemsDisjunct(BerItms)))
                {
                  DhDbLog.LogError("CHFOUTBER_CHFOUTBER_CATDISJ", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " in " + BerKatLetter.ToString() + "-bereik niet-disjuncte bereikitems");
                  AantError += 1;
                  // Disjointness failures set the property-wide flag directly, because the
                  // category checks are already finished.
                  BereikHeeftError = true;
                }
              }
            }
            if (BereikCategOngeldig)
            {
              BereikHeeftError = true;
            }
          }
        }
        else
        {
          DhDbLog.LogError("CHFOUTBER_CHFOUTBER_INVALID", DhDbLogSeverity.High, "AlgObj " + ObjectStr + " heeft in eigenschap " + ItemStr + " een invalide bereik");
          AantError += 1;
          BereikHeeftError = true;
        }
        // The cross-category narrowing check runs only when no category of this property logged an
        // error and the range was valid. The buckets then hold all items gathered above.
        if (!(BereikHeeftError))
        {
          CheckOpVerkrappendeBereikKategorieen(BereikItemsPerCat, "AlgObj", ObjectStr, ItemStr, StartCategorieIndex, AantalCategorieen, ref BereikHeeftError, ref AantError);
        }
      }

      // Shared EBO cursor and mapped part-object array. Both are sized for the largest number of
      // part-object types and reused for every object in the second pass.
      int[] dotpos = new int[DhDbKlasseSet.MaxAantDotsInBots];
      DhDbAlgObjectRec[] MappedDOTobjecten = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots];

      // Second pass: each class of the building-object class type, and each object type that can
      // have EBOs.
      DhDbKlasseTypeRec KlTpRec = HC.MemDbpManager.KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Bouwobject];
      foreach (DhDbKlasseRec KlasseRec in KlTpRec.RelatieKlasseType2KlasseRec)
      {
        // Number of part-object types for this class. Only this many leading entries of
        // MappedDOTobjecten are read for each combination.
        int AantDOTs = KlasseRec.KlasseBasisRec.AantDeelobjectTypen;
        foreach (DhDbAlgObjectType SbAobType in DhDbAlgObjectTypeSet.AlgObjectTypenDieEbosKunnenHebben)
        {
          DhDbAlgObjectTypeRec AobTypRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)SbAobType];
          DhDbKlasseEnAoTypeRec KlEnAotRec = KlasseRec.GeefKlasseEnAoTypeRec(AobTypRec);
          if (KlEnAotRec.QOmvatAlgObjecten == null)
          {
            continue;
          }
          // The queues are circular. Iteration starts after the head and stops when an item is its
          // own head.
          for (DhDbQueueItem QI1 = KlEnAotRec.QOmvatAlgObjecten.Next; !ReferenceEquals(QI1, QI1.QHead); QI1 = QI1.Next)
          {
            DhDbAlgObjectRec QEbo = (DhDbAlgObjectRec)QI1.Data;
            // Sets the cursor to the first EBO combination. False means the object has none, and
            // it is skipped.
            bool EboIsEvaluable = QEbo.GeefEersteEbo(dotpos, false);
            if (EboIsEvaluable)
            {
              // One dedup set per object, shared by all of its EBO combinations. An item combined
              // with the same supplying objects is checked only once per object.
              Dictionary<DhDbGuidsHashRecord, object> CheckedItemsCombos = new Dictionary<DhDbGuidsHashRecord, object>();
              string EboStr = QEbo.MaakAlgObjStr();
              while (EboIsEvaluable)
              {
                // Fills MappedDOTobjecten from the current cursor position. The item gathering
                // below depends on it.
                QEbo.BepaalEboDosVanuitEboCursor(dotpos, MappedDOTobjecten);
                // Collects the items of the object's own properties and of each mapped part
                // object. Keying by item Id means an item found in several places is evaluated
                // once for this combination.
                Dictionary<Guid, DhDbItemRec> ItemsDieBerekendWorden = new Dictionary<Guid, DhDbItemRec>();
                for (DhDbQueueItem QI = QEbo.QOmvatEigenschappen.Next; !ReferenceEquals(QI, QI.QHead); QI = QI.Next)
                {
                  DhDbItemRec ItemRec1 = (DhDbItemRec)((DhDbEigenschapRec)QI.Data).QHoortBijItem.QHead.Data;
                  ItemsDieBerekendWorden[ItemRec1.Id] = ItemRec1;
                }
                for (int i = 0; i < AantDOTs; i++)
                {
                  for (DhDbQueueItem QI = MappedDOTobjecten[i].QOmvatEigenschappen.Next; !ReferenceEquals(QI, QI.QHead); QI = QI.Next)
                  {
                    DhDbItemRec ItemRec1 = (DhDbItemRec)((DhDbEigenschapRec)QI.Data).QHoortBijItem.QHead.Data;
                    ItemsDieBerekendWorden[ItemRec1.Id] = ItemRec1;
                  }
                }
                foreach (KeyValuePair<Guid, DhDbItemRec> KeyValPr in ItemsDieBerekendWorden)
                {
                  DhDbItemRec ItemRec = KeyValPr.Value;
                  DhDbKlasseRec ItemBot = ItemRec.GeefBot();
                  int EvalRecIx = -1;
                  // Resolves the property inheritance chain for this item. The result is indexed
                  // by evaluation source, and a null result means nothing is checked for the item.
                  DhDbEigenschapEvalInfo[] BottomItemEvalRecs = DhDbMemDbpZoekLib.BepaalEigenschapErfKeten(HC.MemDbpManager, QEbo, MappedDOTobjecten, ItemBot, ItemRec, false, false, null, null, ref EvalRecIx);
                  if (BottomItemEvalRecs != null)
                  {
                    eItemWaardeType ItemType = ItemRec.WaardeType;
                    string ItemStr = ItemRec.MaakItemStr();
                    string FullEboStr = EboStr;
                    // One flag per evaluation source, indexed by the enum. The container and
                    // building-object sources are always used. Non-bottom items also use the K
                    // part object when a K pivot item exists, the G part object when a G pivot
                    // exists, and always the B part object.
                    bool[] WhichBereikToAdd = new bool[5];
                    for (int i = 0; i < WhichBereikToAdd.Length; i++)
                    {
                      WhichBereikToAdd[i] = false;
                    }
                    WhichBereikToAdd[(int)DhDbEboEvalVolgordeEnum.Ic] = true;
                    WhichBereikToAdd[(int)DhDbEboEvalVolgordeEnum.Bo] = true;
                    // Counts the extra part-object sources, and so fixes the key length at 1 +
                    // count. For example, a non-bottom item with a K pivot and no G pivot gives 2
                    // extra sources and a key of 3 Guids.
                    int STebaoIx = 0;
                    if (!(ItemRec.IsEenBotItem))
                    {
                      if (ItemRec.GeefPivotKDoItem() != null)
                      {
                        WhichBereikToAdd[(int)DhDbEboEvalVolgordeEnum.Kdo] = true;
                        STebaoIx++;
                      }
                      if (ItemRec.GeefPivotGDoItem(true) != null)
                      {
                        WhichBereikToAdd[(int)DhDbEboEvalVolgordeEnum.Gdo] = true;
                        STebaoIx++;
                      }
                      WhichBereikToAdd[(int)DhDbEboEvalVolgordeEnum.Bdo] = true;
                      STebaoIx++;
                    }
                    Guid[] ObjectIDs = new Guid[STebaoIx + 1];
                    ObjectIDs[0] = ItemRec.Id; // the item's own object id
                    int OidIx = 1;
                    DhDbEboEvalVolgordeEnum HoofdVarb = DhDbEboEvalVolgordeEnum.Quatano;
                    DhDbEboEvalVolgordeEnum StVarb = DhDbEboEvalVolgordeEnum.Quatano;
                    DhDbEboEvalVolgordeEnum BasVarb = DhDbEboEvalVolgordeEnum.Quatano;
                    // Sources are scanned in index order. For each of C, B and A, the first source
                    // whose record has that category wins, and Quatano means no source has been
                    // chosen yet.
                    for (int whichbereik = 0; whichbereik < WhichBereikToAdd.Length; whichbereik++)
                    {
                      if (WhichBereikToAdd[whichbereik])
                      {
                        bool ThisIsTheTebao = false;
                        // opgeslagen HoofdVarb, StVarb, BasVarb compareren met BottomItemEvalRecs[whichbereik], om te bepalen of we A, B of C gaan gebruiken
                        if ((StVarb == DhDbEboEvalVolgordeEnum.Quatano) && BottomItemEvalRecs[whichbereik].HeeftKat(eBereikKategorie.DhCourant))
                        {
                          StVarb = (DhDbEboEvalVolgordeEnum)whichbereik;
                          ThisIsTheTebao = true;
                        }
                        if ((BasVarb == DhDbEboEvalVolgordeEnum.Quatano) && BottomItemEvalRecs[whichbereik].HeeftKat(eBereikKategorie.DhBouwkundig))
                        {
                          BasVarb = (DhDbEboEvalVolgordeEnum)whichbereik;
                          ThisIsTheTebao = true;
                        }
                        if ((HoofdVarb == DhDbEboEvalVolgordeEnum.Quatano) && BottomItemEvalRecs[whichbereik].HeeftKat(eBereikKategorie.DhAbsoluut))
                        {
                          HoofdVarb = (DhDbEboEvalVolgordeEnum)whichbereik;
                          ThisIsTheTebao = true;
                        }
                        // Only the extra part-object sources take a key slot. A source that won no
                        // category gets Guid.Empty and "[]", so combinations that differ in which
                        // part object supplies a value get different keys.
                        if ((whichbereik != (int)DhDbEboEvalVolgordeEnum.Ic) && (whichbereik != (int)DhDbEboEvalVolgordeEnum.Bo))
                        {
                          if (ThisIsTheTebao)
                          {
                            DhDbAlgObjectRec ParatAob = (DhDbAlgObjectRec)BottomItemEvalRecs[(int)whichbereik].EigRec.QHoortBijAlgObject.QHead.Data;
                            ObjectIDs[OidIx] = ParatAob.Id;
                            string ParatAobStr = ParatAob.MaakAlgObjStr();
                            FullEboStr += ParatAobStr;
                          }
                          else
                          {
                            ObjectIDs[OidIx] = Guid.Empty; // deze variant levert geen waarde
                            FullEboStr += "[]";
                          }
                          OidIx++;
                        }
                      }
                    }
                    // Each extra source flagged above fills exactly one key slot, so the index
                    // must end at the key length.
                    DhDbLog.LogAssert(OidIx == ObjectIDs.Length, "CHFOUTBER_CHFOUTBER_HAKEYLN");
                    DhDbGuidsHashRecord HakeyRec = new DhDbGuidsHashRecord(ObjectIDs);
                    if (!(CheckedItemsCombos.ContainsKey(HakeyRec)))
                    {
                      CheckedItemsCombos.Add(HakeyRec, null);
                      // Starts from fresh buckets. Each category with a winning source is replaced
                      // by the items of that source's range, and the others stay as built here.
                      List<DhDbBereikItem>[] ItmCombBereikItemsPerCat = DhDbBereikItem.MaakBereikItemsPerCat(null, eItemWaardeType.DhInt, StartCategorieIndex, AantalCategorieen);
                      if (StVarb != DhDbEboEvalVolgordeEnum.Quatano)
                      {
                        eBereikKategorie Cat = eBereikKategorie.DhCourant;
                        ItmCombBereikItemsPerCat[(int)Cat] = DhDbBereikItem.MaakBereikItemsVoorCat(BottomItemEvalRecs[(int)StVarb].GeefBereik(true), Cat, ItemType);
                      }
                      if (BasVarb != DhDbEboEvalVolgordeEnum.Quatano)
                      {
                        eBereikKategorie Cat = eBereikKategorie.DhBouwkundig;
                        ItmCombBereikItemsPerCat[(int)Cat] = DhDbBereikItem.MaakBereikItemsVoorCat(BottomItemEvalRecs[(int)BasVarb].GeefBereik(true), Cat, ItemType);
                      }
                      if (HoofdVarb != DhDbEboEvalVolgordeEnum.Quatano)
                      {
                        eBereikKategorie Cat = eBereikKategorie.DhAbsoluut;
                        ItmCombBereikItemsPerCat[(int)Cat] = DhDbBereikItem.MaakBereikItemsVoorCat(BottomItemEvalRecs[(int)HoofdVarb].GeefBereik(true), Cat, ItemType);
                      }
                      bool BereikHeeftError = false;
                      // Uses a local error flag, so an EBO narrowing error only adds to AantError
                      // and the log.
                      CheckOpVerkrappendeBereikKategorieen(ItmCombBereikItemsPerCat, "EBO", FullEboStr, ItemStr, StartCategorieIndex, AantalCategorieen, ref BereikHeeftError, ref AantError);
                    }
                  }
                }
                // Advances the cursor. The loop ends when no further combination exists.
                EboIsEvaluable = QEbo.GeefVolgendeEbo(dotpos, null, -1);
              }
            }
          }
        }
      }

      // eigenschapnamen uniekheid in itemset?
      Dictionary<string, int> ItemNames = new Dictionary<string, int>();
      // Third pass: groups property items whose name occurs more than once.
      Dictionary<string , List<DhDbItemRec>> DuplItemRecs = new Dictionary<string, List<DhDbItemRec>>();
      DhDbItemTypeRec KlTpRec2 = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)DhDbItemType.Eigenschap];
      // First sweep counts how often each property-item name occurs.
      for (DhDbQueueItem QI = KlTpRec2.QOmvatItems.Next; !ReferenceEquals(QI, QI.QHead); QI = QI.Next)
      {
        string ItemNaam = ((DhDbItemRec)QI.Data).Naam;
        int NameIx;
        if ( ItemNames.TryGetValue(ItemNaam,out NameIx) )
        {
          ItemNames[ItemNaam] = NameIx + 1; 
        }
        else
        {
          ItemNames.Add(ItemNaam,1);
        }
      }
      // Second sweep collects, per name that occurs at least twice, every item with that name, in
      // queue order.
      for (DhDbQueueItem QI = KlTpRec2.QOmvatItems.Next; !ReferenceEquals(QI, QI.QHead); QI = QI.Next)
      {
        DhDbItemRec ItemRec = (DhDbItemRec)QI.Data;
        string ItemNaam = ItemRec.Naam;
        int NameIx;
        DhDbLog.LogAssert(ItemNames.TryGetValue(ItemNaam,out NameIx), "CHFOUTBER_CHFOUTBER_ITEMLOST");
        if ( NameIx > 1 )
        {
          List<DhDbItemRec> ItemRecs;
          if (!(DuplItemRecs.TryGetValue(ItemNaam, out ItemRecs)))
          {
            ItemRecs = new List<DhDbItemRec>();
            DuplItemRecs.Add(ItemNaam, ItemRecs);
          }
          ItemRecs.Add(ItemRec);
        }
      }
      ItemNames = null;
      // The logged number is the count of distinct repeated names, not of items.
      DhDbLog.LogTrace("CHFOUTBER_CHFOUTBER_ITEMNUNIQ", DhDbLogSeverity.Low, "Er bestaan " + DuplItemRecs.Count.ToString() + " niet-unieke eigenschapitemnamen");
      foreach (KeyValuePair<string, List<DhDbItemRec>> entry in DuplItemRecs)
      {
        string ItemNaam = entry.Key;
        List<DhDbItemRec> ItemRecs = entry.Value;
        DhDbLog.LogAssert(ItemRecs.Count > 1, "CHFOUTBER_CHFOUTBER_ITSTCNT");
        // The first item of each group is the reference. Each other item is compared with it, and
        // the comparison stops at the first difference, so each name logs at most one error.
        DhDbItemRec Item1 = ItemRecs[0];
        eItemWaardeType CheckType = Item1.WaardeType;
        DhDbBereik CheckBereik = Item1.GeefIcBereik();
        List<DhDbBereikItem>[] IcBereikItemsPerCat = DhDbBereikItem.MaakBereikItemsPerCat(CheckBereik, CheckType, StartCategorieIndex, AantalCategorieen);
        bool BereikItemsAreSorted = false;
        DhDbItemRec DifferingItem = null;
        string ReasonForDiffering = null;
        for (int i = 1; i < ItemRecs.Count; i++)
        {
          DhDbItemRec Item2 = ItemRecs[i];
          eItemWaardeType OtherType = Item2.WaardeType;
          DhDbBereik OtherBereik = Item2.GeefIcBereik();
          // The differences are checked in order: value type, presence of a container range,
          // validity of either range, item counts per category, and then the sorted items. Two
          // items with equal types and no container range on either side count as equal.
          if (CheckType != OtherType)
          {
            DifferingItem = Item2;
            ReasonForDiffering = "waardetype inconsistent";
            break;
          }
          else if ((CheckBereik != null) || (OtherBereik != null))
          {
            if ((CheckBereik == null) || (OtherBereik == null))
            {
              DifferingItem = Item2;
              ReasonForDiffering = "bereik aan/afwezig";
              break;
            }
            else if ((!CheckBereik.IsValide) || (!(OtherBereik.IsValide)))
            {
              DifferingItem = Item2;
              ReasonForDiffering = "bereik invalid";
              break;
            }
            List<DhDbBereikItem>[] OtherBereikItemsPerCat = DhDbBereikItem.MaakBereikItemsPerCat(OtherBereik, OtherType, StartCategorieIndex, AantalCategorieen);
            for (int cat = StartCategorieIndex; cat < AantalCategorieen; cat++)
            {
              if (IcBereikItemsPerCat[cat].Count != OtherBereikItemsPerCat[cat].Count)
              {
                DifferingItem = Item2;
                ReasonForDiffering = "aantal bereikitems bij " + ((eBereikKategorie)cat).ToString();
                // This break only leaves the category loop. The DifferingItem test below then
                // skips the item comparison, and the outer loop stops.
                break;
              }
            }
            if (DifferingItem == null)
            {
              // The reference lists are sorted once per name, on first need, and then reused for
              // every later item in the group.
              if (!BereikItemsAreSorted)
              {
                for (int cat = StartCategorieIndex; cat < AantalCategorieen; cat++)
                {
                  DhDbBereikItem.Sorteer(IcBereikItemsPerCat[cat]);
                }
                BereikItemsAreSorted = true;
              }
              for (int cat = StartCategorieIndex; cat < AantalCategorieen; cat++)
              {
                List<DhDbBereikItem> S1 = IcBereikItemsPerCat[cat];
                List<DhDbBereikItem> S2 = OtherBereikItemsPerCat[cat];
                // Both lists are sorted before the comparison, so rules listed in a different
                // order still compare equal.
                DhDbBereikItem.Sorteer(S2);
                if (!( DhDbBereikItem.IsGelijk(S1,S2) ))
                {
                  DifferingItem = Item2;
                  ReasonForDiffering = "bereikitem ongelijk bij " + ((eBereikKategorie)cat).ToString();
                  break;
                }
              }
            }
          }
          if (DifferingItem != null)
          {
            break;
          }
        }
        if (DifferingItem != null)
        {
          string Item1Str = Item1.MaakItemStr();
          string Item2Str = DifferingItem.MaakItemStr();
          DhDbLog.LogError("CHFOUTBER_CHFOUTBER_ICBERERR", DhDbLogSeverity.High, "Itemcontainer-bereiken van items met gelijke naam zijn ongelijk: " + ReasonForDiffering + " " + Item1Str + " en " + Item2Str );
          AantError++;
        }
      }
      // Overwrites whatever the caller passed in, with a count of the properties from the first
      // pass that had a range.
      ExtraLogInfo = ",#bereik=" + (AantBereiken).ToString();
    }

    /// <summary>
    /// Does nothing when the absolute category has no items. Because the start index is the
    /// absolute category and it is non-empty, nonEmptyCats[0] is always the absolute category. Each
    /// later non-empty category is checked against it. For example, with A and C filled and B
    /// empty, only C is checked against A.
    /// </summary>
    private static void CheckOpVerkrappendeBereikKategorieen(List<DhDbBereikItem>[] BereikItemsPerCat, string ObjectTypeTag, string ObjectStr, string ItemStr, int StartCategorieIndex, int AantalCategorieen, ref bool BereikHeeftError, ref int AantError)
    {
      if (BereikItemsPerCat[(int)eBereikKategorie.DhAbsoluut].Count == 0)
      {
        return;
      }
      int AantRealCategories = 0;
      eBereikKategorie[] nonEmptyCats = new eBereikKategorie[AantalCategorieen];
      for (int Cat = StartCategorieIndex; Cat < AantalCategorieen; Cat++)
      {
        if (BereikItemsPerCat[Cat].Count > 0)
        {
          nonEmptyCats[AantRealCategories] = (eBereikKategorie)Cat;
          AantRealCategories++;
        }
      }
      for (int HiIx = AantRealCategories - 1; HiIx >= 1; HiIx--)
      {
        eBereikKategorie HigherBereikKategorie = nonEmptyCats[HiIx];
        eBereikKategorie LowerBereikKategorie = nonEmptyCats[0];
        List<DhDbBereikItem> HigherBereikItems = BereikItemsPerCat[(int)HigherBereikKategorie];
        List<DhDbBereikItem> LowerBereikItems = BereikItemsPerCat[(int)LowerBereikKategorie];
        string HiCatStr = DhDbBereik.GeefKatBereikLetter(HigherBereikKategorie, true).ToString();
        string LoCatStr = DhDbBereik.GeefKatBereikLetter(LowerBereikKategorie, true).ToString();
        // The pairwise overload takes the error count and the flag in the opposite ref order from
        // this method.
        CheckOpVerkrappendeBereikKategorieen( HigherBereikItems, LowerBereikItems, HiCatStr, LoCatStr, ObjectTypeTag, ObjectStr, ItemStr, ref AantError, ref BereikHeeftError );
      }
    }

    /// <summary>
    /// Checks that every item of the higher set lies inside some item of the lower set. On the
    /// first item that does not, it logs one error, adds one to AantError, sets BereikHeeftError
    /// and returns false. The callers shown ignore the return value and rely on the ref outputs.
    /// </summary>
    private static bool CheckOpVerkrappendeBereikKategorieen( List<DhDbBereikItem> HoogBerItmSet,  List<DhDbBereikItem> LaagBerItmSet, string HoogCatStr, string LaagCatStr, string ObjectTypeTag, string ObjectStr, string ItemStr, ref int AantError, ref bool BereikHeeftError)
    {
      bool KatsAreConsistent = true;
      bool AnnoyingFlag = true;

      #region check whether all higher bereikitems lie within a lower bereikitem
      // Stops at the first higher item that has no containing lower item.
      for (int HiIx = 0; HiIx < HoogBerItmSet.Count; HiIx++)
      {
        bool FoundAsubitemThatContainsB = false;
        DhDbBereikItem HiBerItm = HoogBerItmSet[HiIx];
        for (int LoIx = 0; LoIx < LaagBerItmSet.Count; LoIx++)
        {
          DhDbBereikItem LoBerItm = LaagBerItmSet[LoIx];
          if (DhDbBereikItem.LigtBinnen(HiBerItm, LoBerItm))
          {
            FoundAsubitemThatContainsB = true;
            break;
          }
        }
        if (!FoundAsubitemThatContainsB)
        {
          AnnoyingFlag = false;
          break;
        }
      }
      #endregion
      if (!AnnoyingFlag)
      {
        bool Swept2DependOnEachother = false;
        // The diagnosis looks only at the first item of each set. At least one higher item exists
        // here, because the loop above found a failing one.
        DhDbBereikItem HB1 = HoogBerItmSet[0];
        DhDbBereikItem LB1 = LaagBerItmSet[0];
        int CompMin = DhDbBereikItem.CompareMinMin(HB1, LB1, false);
        int CompMax = DhDbBereikItem.CompareMaxMax(HB1, LB1, false);
        // A single higher interval against a lower list gets its own message. A list can contain
        // an interval only in a narrow case, so this error names the shape difference.
        if ((HoogBerItmSet.Count == 1) && (HB1.IsInterval) && (!(LB1.IsInterval)))
        {
          Swept2DependOnEachother = true;
          DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATINTOPLST", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " een interval is en cat " + LaagCatStr + " een lijst is");
        }
        else if ((HoogBerItmSet.Count == 1) && (LaagBerItmSet.Count == 1) && (HB1.IsInterval) && (LB1.IsInterval))
        {
          // Both sets are single intervals. When the higher interval is unbounded below but the
          // lower one has a minimum, and the higher maximum is not above the lower maximum, the
          // lower minimum is the cause.
          if ((HB1.Minimum == null) && (LB1.Minimum != null) && (CompMax < 1))
          {
            Swept2DependOnEachother = true;
            DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATGRENSNOTMN", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " het minimum van cat " + LaagCatStr + " niet heeft");
          }
          else if ((HB1.Maximum == null) && (LB1.Maximum != null) && (CompMin > -1))
          {
            Swept2DependOnEachother = true;
            DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATGRENSNOTMX", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " het maximum van cat " + LaagCatStr + " niet heeft");
          }
          else if ((HB1.Minimum != null) && (LB1.Minimum != null) && (CompMin == 0) && (HB1.InclusiefMinimum) && (!(LB1.InclusiefMinimum)) && (CompMax < 1))
          {
            Swept2DependOnEachother = true;
            DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATGRENSINCMN", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " het exclusief-minimum van cat " + LaagCatStr + " bevat");
          }
          else if ((HB1.Maximum != null) && (LB1.Maximum != null) && (CompMax == 0) && (HB1.InclusiefMaximum) && (!(LB1.InclusiefMaximum)) && (CompMin > -1))
          {
            Swept2DependOnEachother = true;
            DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATGRENSINCMX", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " het exclusief-maximum van cat " + LaagCatStr + " bevat");
          }
        }
        // When no specific case matched, the general "not a narrowing" message is logged. Each
        // failing call logs exactly one message in total.
        if (!Swept2DependOnEachother)
        {
          DhDbLog.LogError("CHFOUTBER_CHVKBERK_CATVERKRAP", DhDbLogSeverity.High, ObjectTypeTag + " " + ObjectStr + " heeft in eigenschap " + ItemStr + " een bereik waarvan cat " + HoogCatStr + " geen verkrapping is van cat " + LaagCatStr);
        }
        AantError++;
        BereikHeeftError = true;
        KatsAreConsistent = false;
      }
      return KatsAreConsistent;
    }
  }
}

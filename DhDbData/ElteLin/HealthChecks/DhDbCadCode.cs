/*
 * Validates and cross-checks the cad code values stored as properties on part objects, then
 * reports collisions and gaps and can assign new values. CadCodeCheckUniekheidEnFormat runs first
 * for each property: it filters the owning record, splits the value with Spec.Word2Nrs, and logs
 * format errors and warnings. It also counts long, word and cluster values and registers numbers
 * through Spec.MaakBezet. A number for which MaakBezet returns true is added to WoordBotsingHash
 * or ClusterBotsingHash with a null value. CadCodeVulBotsingHashes then fills only those existing
 * keys with an owning record, and CadCodeRapporteerBotsingen reads the filled entries to report
 * pairs of records sharing a number. CadCodeRapporteerGatenEnVulAan reports records lacking the
 * property and can write a newly assigned word to the database; every method shares Spec, whose
 * AantError grows with each logged error.
 */
using DorviNo;
using ValleZa;
using System.Collections.Generic;
using System.Web;
using System.Collections;
using System.Data.Common;
using DhDbData.MemoryDb;


namespace DhDbData.HealthChecks
{
    // ============================================================================
    // PARTIAL CLASS DhDbCadCode
    // ============================================================================

    internal partial class DhDbCadCode
    {

        // ============================================================================
        // PRIVATE INTERFACE
        // ============================================================================

        // ========================================================================
        // METHOD CadCodeCheckUniekheidEnFormat
        // Deze procedure controleert op eventuele fouten in het formaat van de opgeslagen cadcodes.
        // Ook controleert hij of er niet te veel cadcodes in de waarde staan.
        // Iets lastigs is een lege waarde toegestaan op plaatsen waar het eigenschapitem recept had.
        private static void CadCodeCheckUniekheidEnFormat(DhDbCadCode.CadCodeSpecificatie Spec, DhDbEigenschapRec EigRec, string ItemStr, DhDbKlasseEnum CurDotEnum, DhDbKlasseEnum CurKenmerkDotEnum, Hashtable WoordBotsingHash, Hashtable ClusterBotsingHash, bool HeeftKenmerkDot, string PivotMerk, string PivotMerkString, ref int AantTeLangInDb, ref int AantWoordInDb, ref int AantClusterInDb)
        {
            // The owning object is the Data of the head of QHoortBijAlgObject; the cast throws
            // InvalidCastException if that entry holds another type.
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
            // PivotMerkString is appended so every message below names the record together with
            // the pivot mark.
            string AoRecStrMetType = AoRec.MaakAlgObjStrMetType() + PivotMerkString;
            // Only Deelobject owners are checked; for any other AlgObjectType the method does
            // nothing.
            switch (AoRec.AlgObjectType)
            {
                case DhDbAlgObjectType.Deelobject:
                    DhDbKlasseRec KlasseRec = AoRec.GeefKlasseRec();
                    bool DotMatchtHuidige = CurDotEnum == KlasseRec.KlasseBasisRec.KlasseEnum;
                    bool DotMatchtKenDot = HeeftKenmerkDot && CurKenmerkDotEnum == KlasseRec.KlasseBasisRec.KlasseEnum;
                    // Read without the double negation, the check runs only when all four hold.
                    // The record's class matches CurDotEnum or, if HeeftKenmerkDot,
                    // CurKenmerkDotEnum. Populariteit is not 99. If Spec.MagAlleenInKenmerkVullen
                    // is set, the class matches the kenmerk dot. The mark matches through
                    // CadCodeMerkMatcht.
                    if (!(!(DotMatchtHuidige || DotMatchtKenDot) || AoRec.Populariteit == 99 || (Spec.MagAlleenInKenmerkVullen && !DotMatchtKenDot) || !CadCodeMerkMatcht(PivotMerk, AoRec, Spec)))
                    {
                        if (EigRec.Waarde != null)
                        {
                            int WAarde, Cluster;
                            bool WAardeHeeftEscape; bool WAardeTeLang; bool BuitenRange;
                            // Word2Nrs splits the text into a word number and a cluster number
                            // plus three flags. Below, BuitenRange is tested first, then
                            // WAardeTeLang, then a negative Cluster, and WAarde >= 0 marks a word
                            // rather than a cluster-only value.
                            Spec.Word2Nrs(EigRec.Waarde, out WAarde, out Cluster, out WAardeHeeftEscape, out WAardeTeLang, out BuitenRange);
                            // An out-of-range value is never counted or registered in the hashes;
                            // it either ends the method with an error or, when ignored, silently
                            // falls through to the end.
                            if (BuitenRange)
                            {
                                if (Spec.NegeerCadCodesBuitenRange)
                                {
                                    if (Spec.ToetsCadCodesBuitenRangeHeeftMerk)
                                    {
                                        DhDbLog.LogAssert(Spec.BuurSpec != null, "CADCODE_CADCCHUNF_NOBUURSP");
                                        // With ToetsCadCodesBuitenRangeHeeftMerk, an ignored
                                        // out-of-range value is still an error when the
                                        // neighbouring spec has no mark stored for this record's
                                        // Id; the Hashtable indexer yields null for an absent key.
                                        if ((string)Spec.BuurSpec.MerkBijDos[AoRec.Id] == null)
                                        {
                                            Spec.AantError++;
                                            DhDbLog.LogError("CADCODE_CADCCHUNF_MRKLSRNGER", DhDbLogSeverity.Error, "Merkloos " + AoRecStrMetType + " heeft in eigenschap " + ItemStr + " waarde buiten range [" + EigRec.Waarde + "]");
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    // Out-of-range values are only tolerated when
                                    // NegeerCadCodesBuitenRange is set.
                                    Spec.AantError++;
                                    DhDbLog.LogError("CADCODE_CADCCHUNF_RANGERR", DhDbLogSeverity.Error, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " waarde buiten range [" + EigRec.Waarde + "]");
                                    return;
                                }
                            }
                            else
                            {
                                string Opmerking;
                                // Long values never reach MaakBezet, so they cannot collide. The
                                // error for disallowed specials does not return, so the escape
                                // test and the AantTeLangInDb count below still run.
                                if (WAardeTeLang)
                                {
                                    if (!Spec.SpecialCadCodesToegestaan)
                                    {
                                        Spec.AantError++;
                                        DhDbLog.LogError("CADCODE_CADCCHUNF_TELANG2", DhDbLogSeverity.Error, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " een lange waarde [" + EigRec.Waarde + "]");
                                    }
                                    else if (mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES)
                                    {
                                        // The warning text depends on whether long values are the
                                        // expected form for properties with a recipe; HeeftMethode
                                        // chooses "met" or "zonder" in the message.
                                        if (Spec.AlsReceptDanLegeOfTeLangeCadCode)
                                        {
                                            Opmerking = (EigRec.HeeftMethode()) ? "met" : "zonder";
                                            DhDbLog.LogWarning("CADCODE_CADCCHUNF_TELANG0", DhDbLogSeverity.Warning, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " " + Opmerking + " recept een lange waarde [" + EigRec.Waarde + "]");
                                        }
                                        else
                                        {
                                            DhDbLog.LogWarning("CADCODE_CADCCHUNF_TELANG1", DhDbLogSeverity.Warning, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " een lange waarde [" + EigRec.Waarde + "]");
                                        }
                                    }
                                    // A long value that also carries an escape is an error on its
                                    // own, regardless of SpecialCadCodesToegestaan, and is not
                                    // counted as long.
                                    if (WAardeHeeftEscape)
                                    {
                                        Spec.AantError++;
                                        DhDbLog.LogError("CADCODE_CADCCHUNF_LANGESC", DhDbLogSeverity.Error, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " lange waarde [" + EigRec.Waarde + "] met escape");
                                    }
                                    else
                                    {
                                        AantTeLangInDb++;
                                    }
                                }
                                else if (Cluster < 0)
                                {
                                    // A negative cluster means the value could not be mapped at
                                    // all; the method stops here, so nothing is counted or
                                    // registered.
                                    Spec.AantError++;
                                    DhDbLog.LogError("CADCODE_CADCCHUNF_VALERR", DhDbLogSeverity.Error, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " niet-toegestane waarde [" + EigRec.Waarde + "]");
                                    return;
                                }
                                else
                                {
                                    bool ok = true;

                                    // When recipe properties must hold an empty or long value, a
                                    // short value on a property with a recipe is an error and is
                                    // left out of the counts and the hashes.
                                    if (Spec.AlsReceptDanLegeOfTeLangeCadCode && EigRec.HeeftMethode())
                                    {
                                        ok = false;
                                        Spec.AantError++;
                                        DhDbLog.LogError("CADCODE_CADCCHUNF_VALRCPTERR", DhDbLogSeverity.Error, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " met recept een niet-telange waarde [" + EigRec.Waarde + "]");
                                    }
                                    if (ok)
                                    {
                                        // Example: if Word2Nrs gives WAarde 12 and Cluster 3, the
                                        // value counts as a word, and both 12 and 3 are offered to
                                        // MaakBezet. With WAarde -1 and Cluster 3, only cluster 3
                                        // is offered.
                                        bool WAardeIsWoord = WAarde >= 0;

                                        if (WAardeIsWoord)
                                        {
                                            AantWoordInDb++;
                                            // AlleenKenmerk is asserted to be false here, so the
                                            // word is always registered in full-uniqueness mode.
                                            bool AlleenKenmerk = !Spec.TotaalUniek && DotMatchtKenDot;
                                            DhDbLog.LogAssert(!AlleenKenmerk, "CADCODE_CADCCHUNF_VWASKM");
                                            // Hashtable.Add throws ArgumentException for a key
                                            // already present; a true result stores the word
                                            // number with a null owner for CadCodeVulBotsingHashes
                                            // to fill.
                                            if (Spec.MaakBezet(WAarde, AlleenKenmerk, false, true))
                                            {
                                                WoordBotsingHash.Add(WAarde, null);
                                            }
                                            // Escaped words are accepted silently only when
                                            // specials are allowed and the warning flag is off.
                                            // They give a warning when specials are allowed and
                                            // the flag is on, and an error when specials are
                                            // disallowed.
                                            if (WAardeHeeftEscape && (mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES || !Spec.SpecialCadCodesToegestaan))
                                            {
                                                string BerichtStr = AoRecStrMetType + " heeft in eigenschap " + ItemStr + " een escaped waarde [" + EigRec.Waarde + "]";
                                                if (Spec.SpecialCadCodesToegestaan)
                                                {
                                                    DhDbLog.LogWarning("CADCODE_CADCCHUNF_ESCAPED2", DhDbLogSeverity.Warning, BerichtStr);
                                                }
                                                else
                                                {
                                                    Spec.AantError++;
                                                    DhDbLog.LogError("CADCODE_CADCCHUNF_ESCAPED1", DhDbLogSeverity.Error, BerichtStr);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Cluster-only values are counted and then reported
                                            // under the same rule as escaped words: a warning when
                                            // specials are allowed, an error when not, and silence
                                            // when specials are allowed and the warning flag is
                                            // off.
                                            AantClusterInDb++;
                                            if (mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES || !Spec.SpecialCadCodesToegestaan)
                                            {
                                                if (WAardeHeeftEscape)
                                                {
                                                    string BerichtStr = AoRecStrMetType + " heeft in eigenschap " + ItemStr + " een korte escaped waarde [" + EigRec.Waarde + "]";
                                                    if (Spec.SpecialCadCodesToegestaan)
                                                    {
                                                        DhDbLog.LogWarning("CADCODE_CADCCHUNF_KORTESC2", DhDbLogSeverity.Warning, BerichtStr);
                                                    }
                                                    else
                                                    {
                                                        Spec.AantError++;
                                                        DhDbLog.LogError("CADCODE_CADCCHUNF_KORTESC1", DhDbLogSeverity.Error, BerichtStr);
                                                    }
                                                }
                                                else
                                                {
                                                    string BerichtStr = AoRecStrMetType + " heeft in eigenschap " + ItemStr + " een korte waarde [" + EigRec.Waarde + "]";
                                                    if (Spec.SpecialCadCodesToegestaan)
                                                    {
                                                        DhDbLog.LogWarning("CADCODE_CADCCHUNF_KORTNESC2", DhDbLogSeverity.Warning, BerichtStr);
                                                    }
                                                    else
                                                    {
                                                        Spec.AantError++;
                                                        DhDbLog.LogError("CADCODE_CADCCHUNF_KORTNESC1", DhDbLogSeverity.Error, BerichtStr);
                                                    }
                                                }
                                            }
                                        }
                                        // The cluster is registered for words as well as for
                                        // cluster-only values, with WAardeIsWoord passed so
                                        // MaakBezet can tell the two apart.
                                        if (Spec.MaakBezet(Cluster, WAardeIsWoord, false, false))
                                        {
                                            ClusterBotsingHash.Add(Cluster, null);
                                        }
                                    }
                                }
                            }
                        }
                        else if (mGEEF_WARNING_BIJ_BIJZONDERE_CAD_CODES && Spec.AlsReceptDanLegeOfTeLangeCadCode && EigRec.HeeftMethode())
                        {
                            // A null value is otherwise accepted without any message; a warning is
                            // logged only for a recipe property under the empty-or-long rule with
                            // warnings enabled.
                            DhDbLog.LogWarning("CADCODE_CADCCHUNF_LEEGOK", DhDbLogSeverity.Warning, AoRecStrMetType + " heeft in eigenschap " + ItemStr + " met recept een toegestane lege waarde");
                        }
                    }
                    break;
            }
        }


        // ========================================================================
        // METHOD CadCodeVulBotsingHashes
        private static void CadCodeVulBotsingHashes(DhDbCadCode.CadCodeSpecificatie Spec, DhDbEigenschapRec EigRec, string PivotMerk, DhDbKlasseEnum CurDotEnum, Hashtable WoordBotsingHash, Hashtable ClusterBotsingHash, ref int AantalNullValuesInWoordBotsingHash, ref int AantalNullValuesInClusterBotsingHash)
        {
            // Runs after CadCodeCheckUniekheidEnFormat has placed keys with null values. It
            // attaches an owning record to each key and lowers the caller's null counters, so the
            // collision report can name who holds each number.
            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
            switch (AoRec.AlgObjectType)
            {
                case DhDbAlgObjectType.Deelobject:
                    DhDbKlasseRec KlasseRec = AoRec.GeefKlasseRec();
                    // Unlike the format check, this filter ignores the kenmerk dot: a record
                    // qualifies by matching CurDotEnum, or always when Spec.TotaalUniek is set.
                    if (CurDotEnum == KlasseRec.KlasseBasisRec.KlasseEnum || Spec.TotaalUniek)
                    {
                        if (AoRec.Populariteit != 99)
                        {
                            if (EigRec.Waarde != null)
                            {
                                if (CadCodeMerkMatcht(PivotMerk, AoRec, Spec))
                                {
                                    int WAarde, Cluster;
                                    bool WAardeHeeftEscape; bool WAardeTeLang; bool BuitenRange;
                                    Spec.Word2Nrs(EigRec.Waarde, out WAarde, out Cluster, out WAardeHeeftEscape, out WAardeTeLang, out BuitenRange);
                                    // Out-of-range or unmappable values give no key to fill when
                                    // Cluster is negative.
                                    if (Cluster >= 0)
                                    {
                                        // A word value updates only WoordBotsingHash;
                                        // ClusterBotsingHash is filled only from cluster-only
                                        // values, although the format check registered clusters
                                        // for both.
                                        if (WAarde >= 0)
                                        {
                                            // Only numbers already placed as keys are touched;
                                            // values that never collided are ignored.
                                            if (WoordBotsingHash.ContainsKey(WAarde))
                                            {
                                                // The first record seen fills the empty slot and
                                                // decrements the counter of remaining nulls. Later
                                                // unescaped records overwrite it, while escaped ones
                                                // keep the current holder. Example: key 17 with
                                                // counter 3, escaped A fills it (counter 2),
                                                // unescaped B replaces A, escaped C leaves B.
                                                if ((DhDbAlgObjectRec)WoordBotsingHash[WAarde] == null)
                                                {
                                                    WoordBotsingHash[WAarde] = AoRec;
                                                    AantalNullValuesInWoordBotsingHash -= 1;
                                                }
                                                else if (!WAardeHeeftEscape) // If woord & escaped, laat bestaand woord staan
                                                {
                                                    WoordBotsingHash[WAarde] = AoRec;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same filling rule as for words, applied to the
                                            // cluster number with its own null counter.
                                            if (ClusterBotsingHash.ContainsKey(Cluster))
                                            {
                                                if ((DhDbAlgObjectRec)ClusterBotsingHash[Cluster] == null)
                                                {
                                                    ClusterBotsingHash[Cluster] = AoRec;
                                                    AantalNullValuesInClusterBotsingHash -= 1;
                                                }
                                                else if (!WAardeHeeftEscape) // If cluster & escaped, laat bestaand cluster staan
                                                {
                                                    ClusterBotsingHash[Cluster] = AoRec;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    break;
            }
        }


        // ========================================================================
        // METHOD CadCodeRapporteerBotsingen 
        private void CadCodeRapporteerBotsingen(DhDbCadCode.CadCodeSpecificatie Spec, DhDbAlgObjectRec AoRec, DhDbItemRec ItemRec, string ItemStr, DhDbKlasseEnum DotEnum, bool VoorKenmerk, Hashtable WoordBotsingHash, Hashtable ClusterBotsingHash, bool ErZijnBotsingen, string PivotMerk, string PivotMerkString, ref int AantAoInDot, ref int AantAoInDotZonderEig)
        {
            // ToepBotsCheck is a fixed true, so MagFoutMelden below reduces to "not for kenmerk,
            // or the value is escaped".
            bool ToepBotsCheck = true;

            DhDbLog.LogAssert(AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "CADCODE_CADCRBOTS_AOTPDO");
            // Records with Populariteit 99 or a non-matching mark are neither counted nor checked.
            if (AoRec.Populariteit != 99 && CadCodeMerkMatcht(PivotMerk, AoRec, Spec))
            {
                // Records are counted for the dot unless this pass is for the kenmerk dot and the
                // spec does not restrict filling to kenmerk.
                if (!VoorKenmerk || Spec.MagAlleenInKenmerkVullen)
                {
                    AantAoInDot++;
                }
                DhDbEigenschapKeyRec Key = new DhDbEigenschapKeyRec(AoRec.Id, ItemRec.Id);
                DhDbEigenschapRec EigRec;
                // TryGetValue leaves EigRec null when the record has no property for this item,
                // which the branch below treats as a gap.
                HC.MemDbpManager.EigenschapSet.DHash.TryGetValue((iDhDbEigenschapKeyRec)Key, out EigRec);

                if (EigRec == null)
                {
                    if (!VoorKenmerk || Spec.MagAlleenInKenmerkVullen || Spec.TotaalUniek)
                    {
                        // A gap is counted only when the spec is not frozen and
                        // IsDoInEenBogebruikt holds for the record under Spec.MerkModus.
                        if ((!VoorKenmerk || Spec.MagAlleenInKenmerkVullen) && !Spec.SpecIsbevroren && IsDoInEenBogebruikt(AoRec, Spec.MerkModus))
                        {
                            AantAoInDotZonderEig++;
                        }
                    }
                }
                else
                {
                    // Collision checking is skipped entirely when the caller reports no
                    // collisions, when the value is null, or in a kenmerk pass restricted to
                    // kenmerk without TotaalUniek.
                    if (ErZijnBotsingen && (!VoorKenmerk || !Spec.MagAlleenInKenmerkVullen || Spec.TotaalUniek) && EigRec.Waarde != null)
                    {
                        int WAarde, Cluster;
                        bool WAardeHeeftEscape; bool WAardeTeLang; bool BuitenRange;
                        Spec.Word2Nrs(EigRec.Waarde, out WAarde, out Cluster, out WAardeHeeftEscape, out WAardeTeLang, out BuitenRange);

                        // Example: in a kenmerk pass an unescaped value gives MagFoutMelden false,
                        // so word and cluster-to-cluster clashes are not reported. An escaped
                        // value in the same pass is still reported.
                        bool MagFoutMelden = !(ToepBotsCheck && VoorKenmerk && !WAardeHeeftEscape);

                        if (Cluster >= 0)
                        {
                            bool WAardeIsWoord = WAarde >= 0;
                            if (WAardeIsWoord)
                            {
                                // The Hashtable indexer returns null for a number that never
                                // collided, and a slot holding this same record is no clash.
                                DhDbAlgObjectRec TestRec = (DhDbAlgObjectRec)WoordBotsingHash[WAarde];
                                if (TestRec != null && AoRec.Id != TestRec.Id)
                                {
                                    // The other holder's value is fetched again so that an escaped
                                    // value there suppresses the error.
                                    string BEigWaarde = HC.MemDbpManager.EigenschapSet.GeefWaarde(TestRec, ItemRec, true);
                                    if (!DhDbCadCode.CadCodeSpecificatie.WordHeeftEscape(BEigWaarde) && MagFoutMelden)
                                    {
                                        Spec.AantError++;
                                        string AAoRecT = AoRec.MaakAlgObjStrMetType() + PivotMerkString;
                                        string BAoRecT = TestRec.MaakAlgObjStrMetType();
                                        // Identical texts get the "same value" message; different
                                        // texts that map to the same number get the "collide on"
                                        // message listing both.
                                        if (EigRec.Waarde == BEigWaarde)
                                        {
                                            DhDbLog.LogError("CADCODE_CADCRBOTS_WWBOTS0", DhDbLogSeverity.Error, AAoRecT + " en " + BAoRecT + " hebben dezelfde " + ItemStr + ": [" + EigRec.Waarde + "]");
                                        }
                                        else
                                        {
                                            DhDbLog.LogError("CADCODE_CADCRBOTS_WWBOTS1", DhDbLogSeverity.Error, AAoRecT + " en " + BAoRecT + " botsen op " + ItemStr + ": [" + EigRec.Waarde + "] en [" + BEigWaarde + "]");
                                        }
                                    }
                                }
                            }

                            // The cluster check runs for word and cluster-only values alike,
                            // against whichever cluster-only record filled that slot.
                            DhDbAlgObjectRec ClusterRec = (DhDbAlgObjectRec)ClusterBotsingHash[Cluster];
                            if (ClusterRec != null && AoRec.Id != ClusterRec.Id)
                            {
                                // A word whose cluster is held by a different cluster-only record
                                // is always an error, without the escape or MagFoutMelden tests.
                                if (WAardeIsWoord)
                                {
                                    Spec.AantError++;
                                    string AAoRecT = AoRec.MaakAlgObjStrMetType() + PivotMerkString;
                                    string BAoRecT = ClusterRec.MaakAlgObjStrMetType();
                                    string BEigWaarde = HC.MemDbpManager.EigenschapSet.GeefWaarde(ClusterRec, ItemRec, true);
                                    DhDbLog.LogError("CADCODE_CADCRBOTS_CWBOTS", DhDbLogSeverity.Error, AAoRecT + " en " + BAoRecT + " botsen op " + ItemStr + ": [" + EigRec.Waarde + "] en [" + BEigWaarde + "]");
                                }
                                else
                                {
                                    // Two cluster-only values follow the same escape and
                                    // MagFoutMelden rule as two words.
                                    string BEigWaarde = HC.MemDbpManager.EigenschapSet.GeefWaarde(ClusterRec, ItemRec, true);
                                    if (!DhDbCadCode.CadCodeSpecificatie.WordHeeftEscape(BEigWaarde) && MagFoutMelden)
                                    {
                                        Spec.AantError++;
                                        string AAoRecT = AoRec.MaakAlgObjStrMetType() + PivotMerkString;
                                        string BAoRecT = ClusterRec.MaakAlgObjStrMetType();
                                        if (EigRec.Waarde == BEigWaarde)
                                        {
                                            DhDbLog.LogError("CADCODE_CADCRBOTS_CCBOTS0", DhDbLogSeverity.Error, AAoRecT + " en " + BAoRecT + " hebben dezelfde " + ItemStr + ": [" + EigRec.Waarde + "]");
                                        }
                                        else
                                        {
                                            DhDbLog.LogError("CADCODE_CADCRBOTS_CCBOTS1", DhDbLogSeverity.Error, AAoRecT + " en " + BAoRecT + " botsen op " + ItemStr + ": [" + EigRec.Waarde + "] en [" + BEigWaarde + "]");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // ========================================================================
        // METHOD CadCodeRapporteerGatenEnVulAan
        private void CadCodeRapporteerGatenEnVulAan(DhDbCadCode.CadCodeSpecificatie Spec, DhDbAlgObjectRec AoRec, DhDbItemRec ItemRec, string ItemStr, DhDbEigenschapRec IcEigRec, string PivotMerk, string PivotMerkString, List<DhDbVeld> EigenschapVelden, bool RapporteerOntbrekendeEigs, bool VulEigsAan, bool RapporteerAanvullingen, bool GEEF_ERRORS_VOOR_GATEN, ref string EersteWoordToegekend, ref string LaatsteWoordToegekend, ref int AantAoPerDotGevonden, ref int AantAoZonderEigPerDotGevonden, ref int AantAoMetNieuweEigTotaal, string FLEXDATA_HEAD, string FLEXDATA_TAIL, DhDbKluisDatabase DB, DbCommand Command)
        {
            // Each qualifying record is inspected once per item. It is counted when it is in use,
            // its gap is reported, and a free word may be assigned and written.
            DhDbLog.LogAssert(AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "CADCODE_CADCRPVLN_AOTPDO");
            // Records with Populariteit 99 or a non-matching mark are skipped before any counting.
            if (AoRec.Populariteit == 99 || !CadCodeMerkMatcht(PivotMerk, AoRec, Spec)) {
                return;
            }

            DhDbEigenschapKeyRec Key = new DhDbEigenschapKeyRec(AoRec.Id, ItemRec.Id);
            DhDbEigenschapRec EigRec;
            // A missing property leaves EigRec null, which marks the record as a gap below.
            HC.MemDbpManager.EigenschapSet.DHash.TryGetValue((iDhDbEigenschapKeyRec)Key, out EigRec);

            string Voorzet = AoRec.MaakAlgObjStrMetType() + PivotMerkString;

            // Only records for which IsDoInEenBogebruikt holds are expected to carry the property;
            // others are merely checked for having one anyway.
            if (IsDoInEenBogebruikt(AoRec, Spec.MerkModus))
            {
                AantAoPerDotGevonden++;
                if (EigRec == null)
                {
                    AantAoZonderEigPerDotGevonden++;
                    string NoEig = " zou eigenschap " + ItemStr + " moeten hebben";
                    // GEEF_ERRORS_VOOR_GATEN raises gaps to errors; otherwise they appear as trace
                    // lines only when RapporteerOntbrekendeEigs is set. AantError is not increased
                    // in either case.
                    if (GEEF_ERRORS_VOOR_GATEN)
                    {
                        DhDbLog.LogError("CADCODE_CADCRPVLN_RAPGAT1", DhDbLogSeverity.Error, Voorzet + NoEig);
                    }
                    else
                    {
                        if (RapporteerOntbrekendeEigs)
                        {
                            DhDbLog.LogTrace("CADCODE_CADCRPVLN_RAPGAT2", DhDbLogSeverity.Trace, Voorzet + NoEig);
                        }
                    }

                    if (VulEigsAan)
                    {
                        AantAoMetNieuweEigTotaal++;
                        // GeefVrijNr supplies the number, which Nr2Word turns into the stored
                        // text. AantAoMetNieuweEigTotaal is counted even when the database write
                        // below is switched off.
                        int GevonWoordNr = Spec.GeefVrijNr(true, false, true);
                        string Woord = Spec.Nr2Word(GevonWoordNr);

                        if (RapporteerAanvullingen)
                        {
                            DhDbLog.LogTrace("CADCODE_CADCRPVLN_RAPAANV", DhDbLogSeverity.Trace, Voorzet + " krijgt eigenschap " + ItemStr + " met waarde [" + Woord + "]");
                        }

                        // The database write only happens when CADCODES_KAN_ECHT_AANVULLEN_IN_DB
                        // is set; Command must then be non-null, which is only asserted.
                        if (CADCODES_KAN_ECHT_AANVULLEN_IN_DB)
                        {
                            DhDbLog.LogAssert(Command != null, "CADCODE_CADCRPVLN_NOCOMM");
                            // The word is HTML-encoded before being wrapped in the flexdata head
                            // and tail, so a character such as & is stored as &amp; inside that
                            // envelope.
                            string EscapedWaarde = System.Web.HttpUtility.HtmlEncode(Woord);
                            string EscapedVhWaarde = FLEXDATA_HEAD + EscapedWaarde + FLEXDATA_TAIL;
                            // Classificaties and EigVlaggen are copied from IcEigRec, so the new
                            // property takes its flags from that record rather than from defaults.
                            DhDbEigenschap Eig = new DhDbEigenschap(AoRec.Id, ItemRec.Id, Woord, IcEigRec.Classificaties, IcEigRec.EigVlaggen, null, null, EscapedVhWaarde, null);
                            // The same Command is reparameterised for each new property and
                            // executed immediately, one insert per record.
                            DhDbData.Opdrachten.Eigenschap.AldeRenOpdrachtVoegToeEigenschap.ParameteriseerDbCommando(Eig, Eig.AlgObjectId, Eig.EigenschapItemId, EigenschapVelden, Command);
                            DhDbData.Opdrachten.Eigenschap.AldeRenOpdrachtVoegToeEigenschap.VoerDbCommandoUit(DB, Command);
                        }
                        // EersteWoordToegekend is set only while null, so a caller that starts it
                        // at null across calls captures the first assigned word, while
                        // LaatsteWoordToegekend ends as the latest.
                        if (EersteWoordToegekend == null)
                            EersteWoordToegekend = Woord;
                        LaatsteWoordToegekend = Woord;

                    }
                }
            }
            else
            {
                // A record that is not in use but still has the property only earns a warning; it
                // is neither counted nor removed.
                if (EigRec != null)
                {
                    // The message distinguishes a property with a null value from one that carries
                    // text, quoting the text when present.
                    string WaardeStr = (EigRec.Waarde == null) ? " (zonder waarde)" : " (met waarde [" + EigRec.Waarde + "])";
                    DhDbLog.LogWarning("CADCODE_CADCRPVLN_NOBOWRD", DhDbLogSeverity.Warning, Voorzet + " (niet-merkgebonden) zit in geen BO's maar heeft toch eigenschap " + ItemStr + WaardeStr);
                }
            }
            
        }
        // ============================================================================


    } // End DhDbCadCode

} // End namespace

/*
 * Checks, and can complete, the CAD-code properties on objects held in the in-memory database. The
 * CCA database is used to reserve codes and can be updated at the end. First it takes an inventory
 * of brand usage, builds the list of code specifications, and builds a table from
 * "class|extension" keys to property items. Then, for every specification, and in brand mode for
 * every existing brand, phase 1 runs. It checks preconditions, uniqueness and format, collects the
 * words and clusters to protect from assignment, and counts objects that lack the property. Phase
 * 2 then decides whether to fill, marks reserved and clustered words as occupied, and fills or
 * reports each gap. Per-specification counters, running totals and the error count passed by
 * reference carry results from step to step. At the end the totals are logged and checked, and the
 * archive update is either carried out or cancelled.
 */
namespace DhDbData.HealthChecks
{
    internal partial class DhDbCadCode
    {
        /// <summary>
        /// AantError is a running total: this method only adds to it, both directly and through the
        /// helpers it calls. AantGatenOver stays -1 unless CCA_UPDATEN is set; in that case it
        /// becomes the phase-1 gap count minus the number of gaps filled. ForceerCrash is set to
        /// true when the parameterised insert command is first built. HdhCommand must be non-null
        /// whenever properties are really filled, as the assert in phase 2 expects.
        /// </summary>
        private void CheckUniekeCadCodesMetCca(string TestNaam, ref int AantError, out int AantGatenOver,
        DhDbData.DhDbKluisDatabase DB, System.Data.Common.DbCommand HdhCommand,
        DhDbData.DhDbDatabaser CcaDb, System.Data.Common.DbCommand CcaCommand,
        bool CCA_GEBRUIKEN_BIJ_ANALYSE, bool CCA_RAPPORTEREN,
        bool CCA_TOON_POTENTIELE_HERBRUIKBAARHEID, bool CCA_UPDATEN, string CCA_NEW_TIJD_STR,
        bool GEEF_ERRORS_VOOR_GATEN,
        ref bool ForceerCrash)
        {
            // Built lazily, at most once, by the first specification and brand pass that fills
            // properties. It is then reused by every later pass and by the special treatment at
            // the end.
            System.Collections.Generic.List<ValleZa.DhDbVeld> pVeldNaUitTeDelenCadCode = null;
            // Tijdelijke variaabelen.
            DhDbData.MemoryDb.DhDbAlgObjectTypeRec pAlgObjTypeEig = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DorviNo.DhDbAlgObjectTypeEnum.Eigenschap];

            // Output.
            AantGatenOver = -1;

            // Lokale variabelen.
            var TOTAAL_NOB_GATEN = 0;
            // Passed by reference to CadCodeRapporteerGatenEnVulAan, which increments it. The
            // closing log calls it the filled part of TOTAAL_NOB_GATEN, and the difference between
            // the two becomes AantGatenOver.
            var TOTAAL_NOB_GATEN_OUD_EN_NIEUW = 0;
            // AANTALEIGS_AAN_OBJECTEN and AANTALEIGS_AAN are the phase-2 counterparts of
            // pTotAantAoZonderEigAutovullen and pTotAantAoZonderEigHandmatig. The asserts after
            // the main loop require each pair to be equal.
            int AANTALEIGS_AAN_OBJECTEN = 0;
            int AANTALEIGS_AAN = 0;
            // Passed by reference to VerwerkCcaReserveringenInBezettingen, which increments it. A
            // non-zero value produces a warning, after all specifications, that the CCA holds
            // faulty tags.
            int TOTAAL_RANDVOORWAARDE_ERRORS = 0;

            System.Collections.Hashtable pKlasseEnumMrkHt;
            System.Collections.Hashtable pKlasseEnumMrkNaamHt;
            System.Collections.Generic.List<string> pBestaandeMerkenLexVast;
            bool BestaandeMerkenAreAbstract;
            int HtFouten;
            // Both class sets are cast straight from integers and handed to the brand inventory
            // below. Their values are used only there.
            DorviNo.DhDbKlasseEnum[] NonFaseVerbindendeSpecifieerbareKlassen = new DorviNo.DhDbKlasseEnum[] { (DorviNo.DhDbKlasseEnum)66, (DorviNo.DhDbKlasseEnum)74, (DorviNo.DhDbKlasseEnum)35 };
            DorviNo.DhDbKlasseEnum[] VerbindendeSpecifieerbareKlassen = new DorviNo.DhDbKlasseEnum[] { (DorviNo.DhDbKlasseEnum)68, (DorviNo.DhDbKlasseEnum)76, (DorviNo.DhDbKlasseEnum)37 };
            // Produces five results. The first is a class-to-brand table, later narrowed per class
            // by InventariseerMerkGebruikBijDos. The second is a class-to-number table, whose
            // value for a class is added to that specification's error count. The third is the
            // list of existing brands; each brand-mode pass takes one of these by index. The last
            // two are whether those brands are abstract and the number of inventory errors.
            InventariseerMerkGebruikDoorBos(NonFaseVerbindendeSpecifieerbareKlassen, VerbindendeSpecifieerbareKlassen, out pKlasseEnumMrkHt, out pKlasseEnumMrkNaamHt, out pBestaandeMerkenLexVast, out BestaandeMerkenAreAbstract, out HtFouten);
            AantError = AantError + HtFouten;

            // Phase 4 picks a specification from the list only when this index is zero or more;
            // otherwise the special treatment is skipped.
            int WkSpecIndex = -1;
            // A snapshot of the specification's error count taken before its precondition checks.
            // Subtracting it afterwards leaves just the precondition errors.
            int pEigenCadCodeSpecMogelijkLegeTags;
            // ReferentieSpecIndex values index into this list, so its order must stay as
            // CadCodeVulSpecificaties builds it.
            var UitTeDeelSubsetVolgensArchief = new System.Collections.Generic.List<DhDbCadCode.CadCodeSpecificatie>();
            CadCodeVulSpecificaties(UitTeDeelSubsetVolgensArchief, BestaandeMerkenAreAbstract);
            // Keys have the form DotIndex.ToString() + "|" + HashTagExtensie.ToString(), and every
            // lookup below rebuilds exactly that string. Changing the format on either side makes
            // each lookup return null, which is treated as "no item".
            var pDotEigItemHt = new System.Collections.Hashtable();
            CadCodeLegRelatieDotEigItem(pDotEigItemHt);

            // This branch only logs. The flag itself takes effect through GeautomatiseerdTeVullen
            // and VulEigsAan further down.
            if (!mVUL_ONTBREKENDE_CAD_CODES_AAN)
            {
                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOCHANGREQ1", DorviNo.DhDbLogSeverity.Noise, "Zal in database helemaal GEEN eigenschappen toevoegen want is niet opgedragen");
            }

            // FASE 1 : Diagnosticeren
            var pTotAantAoZonderEigAutovullen = 0;
            var pTotAantAoZonderEigHandmatig = 0;
            // Tracks the lowest free-word count over all non-frozen specifications, together with
            // the tags of the specification and brand it belongs to. Both are reported after the
            // loop.
            int VulRapporteerSpecIndexByHMin = int.MaxValue;
            string VulRapporteerSpecIndexByH = null;
            foreach (CadCodeSpecificatie pCadCodeSpecLus in UitTeDeelSubsetVolgensArchief)
            {
                string eFoutAnalyse = ": foutanalyse";
                pCadCodeSpecLus.MaakTags(CAD_CODE_NAAM_STAM);
                // The &= means a specification can only lose automatic filling here, never gain
                // it. A frozen specification, or a run without the global fill flag, is therefore
                // never filled automatically.
                pCadCodeSpecLus.GeautomatiseerdTeVullen &= !pCadCodeSpecLus.SpecIsbevroren && mVUL_ONTBREKENDE_CAD_CODES_AAN;
                // Per-specification statistics across brand passes: the lowest free-word count,
                // the brand tags that reach it, and how many tags are held. Also kept is the
                // number of objects filled across all brands.
                var ThsHMin = int.MaxValue;
                string ThsH = null;
                int ThsHAantal = 0;
                int ThsAantalGevuld = 0;
                int NaExemplaarLus;
                int AantExemplaren = 0;
                // Decides how many brand passes run. A non-abstract brand-mode specification with
                // n > 1 existing brands gets passes 0..n-1; for example, 4 brands give
                // AantExemplaren 3 and four passes. Every other case gets exactly one pass.
                if (pCadCodeSpecLus.MerkModus & !pCadCodeSpecLus.MerkIsAbstract)
                {
                    if (pBestaandeMerkenLexVast.Count > 1)
                    {
                        AantExemplaren = pBestaandeMerkenLexVast.Count - 1;
                    }
                }
                for (NaExemplaarLus = 0; NaExemplaarLus <= AantExemplaren; NaExemplaarLus++)
                {
                    string MerkNaam;
                    string MerkTag;
                    if (pCadCodeSpecLus.MerkModus)
                    {
                        // An abstract specification uses MERK_ABSTRACT only when the inventoried
                        // brands are abstract too. A non-abstract one takes the brand at the pass
                        // index. Any other brand-mode case has no brand name, which ends the pass
                        // early further down.
                        if (pCadCodeSpecLus.MerkIsAbstract & BestaandeMerkenAreAbstract)
                        {
                            MerkNaam = MERK_ABSTRACT;
                            MerkTag = MerkNaam;
                        }
                        else if (!pCadCodeSpecLus.MerkIsAbstract && NaExemplaarLus < pBestaandeMerkenLexVast.Count)
                        {
                            MerkNaam = pBestaandeMerkenLexVast[NaExemplaarLus];
                            MerkTag = MerkNaam;
                        }
                        else
                        {
                            MerkNaam = null;
                            MerkTag = "<GEEN>";
                        }
                    }
                    else
                    {
                        MerkNaam = null;
                        MerkTag = "<ALLES>";
                    }
                    // Bracketed for logging, e.g. "[<ALLES>]" outside brand mode or "[<GEEN>]"
                    // when no brand applies.
                    MerkTag = "[" + MerkTag + "]";
                    DorviNo.DhDbLogSeverity NoisLevel;
                    DorviNo.DhDbLogSeverity ObjectLevel;
                    // Only non-abstract brand-mode passes raise their logging: progress goes out
                    // at Debug and object-level decisions at Error. All other passes log both at
                    // Noise.
                    if (pCadCodeSpecLus.MerkModus && !pCadCodeSpecLus.MerkIsAbstract)
                    {
                        NoisLevel = DorviNo.DhDbLogSeverity.Debug;
                        ObjectLevel = DorviNo.DhDbLogSeverity.Error;
                    }
                    else
                    {
                        NoisLevel = DorviNo.DhDbLogSeverity.Noise;
                        ObjectLevel = DorviNo.DhDbLogSeverity.Noise;
                    }

                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_STARTF1", NoisLevel, "Start fase 1 test " + TestNaam + eFoutAnalyse + " voor " + pCadCodeSpecLus.Tag + MerkTag);
                    // Called at the start of every pass, before any word or cluster counting or
                    // precondition bookkeeping for this brand.
                    pCadCodeSpecLus.Clear();
                    // Filled by CadCodeCheckUniekheidEnFormat with the words and clusters found.
                    // Their sizes are then taken as a baseline, and CadCodeVulBotsingHashes uses
                    // the tables to decide which values are protected from assignment.
                    var htGevraagdeWoorden = new System.Collections.Hashtable();
                    var htGevraagdeClstrs = new System.Collections.Hashtable();

                    // Randvoorwaarden cntroleren of al gecontroleerd.
                    if (pCadCodeSpecLus.AantRandvoorwaardenErrors < 0)
                    {
                        // A negative AantRandvoorwaardenErrors means the preconditions have not
                        // been checked yet. They are checked here only when the neighbouring
                        // specification has not been checked either; otherwise its result is
                        // copied.
                        if (pCadCodeSpecLus.BuurSpec == null || pCadCodeSpecLus.BuurSpec.AantRandvoorwaardenErrors < 0)
                        {
                            pEigenCadCodeSpecMogelijkLegeTags = pCadCodeSpecLus.AantError;

                            // Houdt merk(en) bij die bij DOt gebruikt zijn.
                            if (pCadCodeSpecLus.MerkModus)
                            {
                                // Brand mode expects the specification to cover a single object
                                // class, since only DotRow[0] or KenmerkDotRow[0] is inspected.
                                DorviNo.DhDbLog.LogAssert(pCadCodeSpecLus.DotRow.Length == 1, "CADCODE_CHUNKCADMC_DOTROWLEN");
                                DorviNo.DhDbKlasseEnum DotIndex;
                                if (pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                                {
                                    // Neem aan dat dit de BO soort is waarbij het kenmerk hoort.
                                    DotIndex = pCadCodeSpecLus.KenmerkDotRow[0];
                                }
                                else
                                {
                                    DotIndex = pCadCodeSpecLus.DotRow[0];
                                }
                                // Writes the brand-per-object result straight into the
                                // specification field. Neighbouring specifications and later
                                // passes reuse it without recomputing.
                                InventariseerMerkGebruikBijDos(DotIndex, pKlasseEnumMrkHt, pCadCodeSpecLus.MerkBijDoMoetEenduidigZijn, out pCadCodeSpecLus.MerkBijDos, out HtFouten);
                                pCadCodeSpecLus.AantError += HtFouten;
                                AantError = AantError + HtFouten;
                                var pObjKlasseRecLus1 = HC.MemDbpManager.KlasseSet.Verzameling[(int)DotIndex].BouwobjectKlasse;
                                // Looks up the number stored for this class in the inventory
                                // table. If present, it counts as that many errors for the
                                // specification, but is not added to AantError here.
                                var pExemplaar = pKlasseEnumMrkNaamHt[pObjKlasseRecLus1.KlasseBasisRec.KlasseEnum];
                                if (pExemplaar != null)
                                {
                                    pCadCodeSpecLus.AantError += (int)pExemplaar;
                                }
                            }
                            // DotRow and KenmerkDotRow are read at the same index. A feature-class
                            // value of 0 means the class has no feature class, which a
                            // feature-only specification must not meet.
                            for (int DotIndexLus = 0; DotIndexLus < pCadCodeSpecLus.DotRow.Length; DotIndexLus++)
                            {
                                DorviNo.DhDbKlasseEnum DotIndex = pCadCodeSpecLus.DotRow[DotIndexLus];
                                DorviNo.DhDbKlasseEnum pKenmerkDotIndex = pCadCodeSpecLus.KenmerkDotRow[DotIndexLus];
                                bool DotHeeftKenmerk = (int)pKenmerkDotIndex != 0;
                                if (pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                                {
                                    DorviNo.DhDbLog.LogAssert(DotHeeftKenmerk, "CADCODE_CHUNKCADMC_KMNOKMDOT");
                                }
                                // zoek eerst naar het eigenschap-item.
                                var HashTag = DotIndex.ToString() + "|" + pCadCodeSpecLus.HashTagExtensie.ToString();
                                // A missing item is only traced and is not counted as an error.
                                DhDbData.MemoryDb.DhDbItemRec pIceLus = (DhDbData.MemoryDb.DhDbItemRec)pDotEigItemHt[HashTag];
                                if (pIceLus == null)
                                {
                                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOITEM", DorviNo.DhDbLogSeverity.Noise, "DOT " + DotIndex.ToString() + " heeft geen eigenschap-item [CadCode_" + pCadCodeSpecLus.CadCodeExtensie + "]");
                                }
                                else
                                {
                                    var pItemStr = pIceLus.MaakItemStr();
                                    int FoundInICs = 0;
                                    // Constateer of item bij DOT past.
                                    for (var ObjQd1 = pIceLus.QOmvatObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                                    {
                                        var pEigRecLus = (DhDbData.MemoryDb.DhDbEigenschapRec)ObjQd1.Data;
                                        var BotsingElimineren = pCadCodeSpecLus.MerkModus && pCadCodeSpecLus.MerkBijDoMoetEenduidigZijn;
                                        // CadCodeCheckRandvoorwaarden raises FoundInICs by
                                        // reference while it walks the item's property records.
                                        // The item must end up in exactly one item container.
                                        CadCodeCheckRandvoorwaarden(pEigRecLus, pItemStr, DotIndex, pKenmerkDotIndex, DotHeeftKenmerk, pCadCodeSpecLus.MagAlleenInKenmerkVullen, pCadCodeSpecLus.AlsReceptDanLegeOfTeLangeCadCode, BotsingElimineren, pCadCodeSpecLus.MerkBijDos, ref FoundInICs, out HtFouten);
                                        pCadCodeSpecLus.AantError += HtFouten;
                                        AantError = AantError + HtFouten;
                                    }
                                    // Zero containers and two or more containers each count as a
                                    // single error, both on the specification and in the running
                                    // total.
                                    if (FoundInICs != 1)
                                    {
                                        pCadCodeSpecLus.AantError += 1;
                                        AantError = AantError + 1;
                                        DorviNo.DhDbLog.LogError("CADCODE_CHUNKCADMC_AANTIC", DorviNo.DhDbLogSeverity.Warning, pItemStr + " zit in " + FoundInICs.ToString() + " ItemContainers");
                                    }
                                }
                            }
                            // Precondition errors are the growth of the specification's error
                            // count since the snapshot. Because the stored value is no longer
                            // negative, later passes and neighbouring specifications skip the
                            // check.
                            pCadCodeSpecLus.AantRandvoorwaardenErrors = pCadCodeSpecLus.AantError - pEigenCadCodeSpecMogelijkLegeTags;
                        }
                        else
                        {
                            // Copies the neighbour's count and adds it to this specification's own
                            // errors. In brand mode it also shares the neighbour's
                            // brand-per-object table by reference.
                            pCadCodeSpecLus.AantRandvoorwaardenErrors = pCadCodeSpecLus.BuurSpec.AantRandvoorwaardenErrors;
                            pCadCodeSpecLus.AantError += pCadCodeSpecLus.AantRandvoorwaardenErrors;
                            if (pCadCodeSpecLus.MerkModus)
                            {
                                pCadCodeSpecLus.MerkBijDos = pCadCodeSpecLus.BuurSpec.MerkBijDos;
                            }
                        }
                    }
                    else
                    {
                        // Randvoorwaarden zijn al een keer gecontroleerd.
                        pCadCodeSpecLus.AantError += pCadCodeSpecLus.AantRandvoorwaardenErrors;
                        // A specification checked earlier in brand mode must already have its
                        // brand-per-object table.
                        if (pCadCodeSpecLus.MerkModus)
                        {
                            DorviNo.DhDbLog.LogAssert(pCadCodeSpecLus.MerkBijDos != null, "CADCODE_CHUNKCADMC_MRKBYDOS");
                        }
                    }

                    // Zonder merknaam is er in merkmodus niets meer te diagnosticeren.
                    if (pCadCodeSpecLus.MerkModus && MerkNaam == null)
                    {
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_FINISHF1V", DorviNo.DhDbLogSeverity.Noise, "Versneld einde fase 1 test " + TestNaam + eFoutAnalyse + " voor " + pCadCodeSpecLus.Tag);
                        break;
                    }

                    // Bepaal van alle OTTs van de DOT groep de tag en de hoeveelheid OTTs met die tag.
                    int pAantalTelangs = 0;
                    // These count words and clusters as found in the database. The log then sets
                    // them against the unique counts that the word and cluster administration
                    // recorded.
                    int AantalWoordenGevondenNormaal = 0;
                    int AantalClustersGevondenNormaal = 0;
                    // Step 1: every property record of the item runs through the uniqueness and
                    // format check. That check fills the requested-word and requested-cluster
                    // tables and the too-long counter.
                    for (int DotIndexLus = 0; DotIndexLus < pCadCodeSpecLus.DotRow.Length; DotIndexLus++)
                    {
                        DorviNo.DhDbKlasseEnum DotIndex = pCadCodeSpecLus.DotRow[DotIndexLus];
                        DorviNo.DhDbKlasseEnum pKenmerkDotIndex = pCadCodeSpecLus.KenmerkDotRow[DotIndexLus];
                        bool DotHeeftKenmerk = (int)pKenmerkDotIndex != 0;
                        var HashTag = DotIndex.ToString() + "|" + pCadCodeSpecLus.HashTagExtensie.ToString();
                        DhDbData.MemoryDb.DhDbItemRec pIceLus1 = (DhDbData.MemoryDb.DhDbItemRec)pDotEigItemHt[HashTag];
                        if (pIceLus1 != null)
                        {
                            string HashItem = pIceLus1.MaakItemStr();
                            for (DhDbData.MemoryDb.DhDbQueueItem ObjQd1 = pIceLus1.QOmvatObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                            {
                                var pEigRecLus = (DhDbData.MemoryDb.DhDbEigenschapRec)ObjQd1.Data;
                                CadCodeCheckUniekheidEnFormat(pCadCodeSpecLus, pEigRecLus, HashItem, DotIndex, pKenmerkDotIndex, htGevraagdeWoorden, htGevraagdeClstrs, DotHeeftKenmerk, MerkNaam, MerkTag, ref pAantalTelangs, ref AantalWoordenGevondenNormaal, ref AantalClustersGevondenNormaal);
                            }
                        }
                    }

                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_STATDB", NoisLevel, "In DB: " + pCadCodeSpecLus.DotGroepTag + MerkTag + " #woord=" + AantalWoordenGevondenNormaal.ToString() + " (uniek=" + pCadCodeSpecLus.WoordenAdmin.AantalBezetteWoordenNormaal.ToString() + ") #cluster=" + AantalClustersGevondenNormaal.ToString() + " (uniek=" + pCadCodeSpecLus.ClusterAdmin.AantalBezetteWoordenNormaal.ToString() + ") #telang=" + pAantalTelangs.ToString());
                    // Baselines for step 2. The asserts after it expect CadCodeVulBotsingHashes to
                    // bring both counts down to zero by reference.
                    int AantalWoordenVerwijderd = htGevraagdeWoorden.Count;
                    int AantalClustersVerwijderd = htGevraagdeClstrs.Count;

                    // Stap 2: Bepaal welke woorden en clusters beschermd moeten worden tegen toekenning.
                    // De waardes worden bewaard in de twee hashtables die hierboven als ByRef meegegeven zijn.
                    // Die gaan later bij het daadwerkelijk vullen gebruikt worden.
                    if (!pCadCodeSpecLus.MagAlleenInKenmerkVullen || pCadCodeSpecLus.TotaalUniek)
                    {
                        // Runs only when the specification may fill outside the feature class, or
                        // must be unique overall.
                        for (int DotIndexLus = 0; DotIndexLus < pCadCodeSpecLus.DotRow.Length; DotIndexLus++)
                        {
                            DorviNo.DhDbKlasseEnum DotIndex = pCadCodeSpecLus.DotRow[DotIndexLus];
                            var HashTag = DotIndex.ToString() + "|" + pCadCodeSpecLus.HashTagExtensie.ToString();
                            DhDbData.MemoryDb.DhDbItemRec pIceLus = (DhDbData.MemoryDb.DhDbItemRec)pDotEigItemHt[HashTag];
                            if (pIceLus != null)
                            {
                                for (var ObjQd1 = pIceLus.QOmvatObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                                {
                                    var pEigRecLus = (DhDbData.MemoryDb.DhDbEigenschapRec)ObjQd1.Data;
                                    // Records the collisions of each property record in the two
                                    // tables, for the current brand and class.
                                    CadCodeVulBotsingHashes(pCadCodeSpecLus, pEigRecLus, MerkNaam, DotIndex, htGevraagdeWoorden, htGevraagdeClstrs, ref AantalWoordenVerwijderd, ref AantalClustersVerwijderd);
                                }
                            }
                        }
                    }

                    DorviNo.DhDbLog.LogAssert(AantalWoordenVerwijderd == 0, "CADCODE_CHUNKCADMC_N0VALSWRD");
                    DorviNo.DhDbLog.LogAssert(AantalClustersVerwijderd == 0, "CADCODE_CHUNKCADMC_N0VALSCLS");

                    // Collisions may only be dropped while reporting if step 1 requested at least
                    // one word or cluster.
                    bool pBotsMogenVerwijderdWordenBijRapporteren = (htGevraagdeWoorden.Count > 0 || htGevraagdeClstrs.Count > 0);

                    // Begin Stap 3 : Diagnosticeren of er per object ontbrekende eigenschappen zijn.
                    for (int DotIndexLus = 0; DotIndexLus < pCadCodeSpecLus.DotRow.Length; DotIndexLus++)
                    {
                        var DotIndex = pCadCodeSpecLus.DotRow[DotIndexLus];
                        var HashTag = DotIndex.ToString() + "|" + pCadCodeSpecLus.HashTagExtensie.ToString();
                        DhDbData.MemoryDb.DhDbItemRec pIceLus = (DhDbData.MemoryDb.DhDbItemRec)pDotEigItemHt[HashTag];
                        if (pIceLus != null)
                        {
                            int AantalObjOverslaanZonderEig = 0;
                            int AantalObjTotaal = 0;
                            string HashItem = pIceLus.MaakItemStr();
                            var pEigKlasseLus = pIceLus.HoortBijKlasse;
                            var pKenmerkDotIndex = pCadCodeSpecLus.KenmerkDotRow[DotIndexLus];
                            var DotHeeftKenmerk = (int)pKenmerkDotIndex != 0;
                            // The objects of the item's own class are inspected only when filling
                            // is not limited to the feature class.
                            if (!pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                            {
                                // Constateer alle DOT-objecten die nog geen of verkeerde versie van eigenschap hebben.
                                // Zij krijgen straks nieuw aan te vullen eigenschap
                                var pXXXXAoTypLus1 = pEigKlasseLus.GeefKlasseEnAoTypeRec(pAlgObjTypeEig);
                                if (pXXXXAoTypLus1.QOmvatAlgObjecten != null)
                                {
                                    for (var ObjQd1 = pXXXXAoTypLus1.QOmvatAlgObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                                    {
                                        var pXXXXAoLus4 = (DhDbData.MemoryDb.DhDbAlgObjectRec)ObjQd1.Data;
                                        // Passes false because these objects belong to the normal
                                        // class. The callee raises the object total and the count
                                        // of objects still missing the property.
                                        CadCodeRapporteerBotsingen(pCadCodeSpecLus, pXXXXAoLus4, pIceLus, HashItem, DotIndex, false, htGevraagdeWoorden, htGevraagdeClstrs, pBotsMogenVerwijderdWordenBijRapporteren, MerkNaam, MerkTag, ref AantalObjTotaal, ref AantalObjOverslaanZonderEig);
                                    }
                                }
                            }
                            // The feature class is inspected when filling is limited to it, or
                            // when the class has one and collisions may be dropped. Both object
                            // walks add to the same two counters.
                            if (pCadCodeSpecLus.MagAlleenInKenmerkVullen || (DotHeeftKenmerk & pBotsMogenVerwijderdWordenBijRapporteren))
                            {
                                // The item's feature class must exist and must equal the feature
                                // class listed in the specification at this index.
                                DhDbData.MemoryDb.DhDbKlasseRec pObjKlasseRec = pEigKlasseLus.BouwobjectKlasse.KenmerkDot;
                                DorviNo.DhDbLog.LogAssert(pObjKlasseRec != null, "CADCODE_CHUNKCADMC_NOKMDOT1");
                                DorviNo.DhDbLog.LogAssert(pObjKlasseRec.KlasseBasisRec.KlasseEnum == pKenmerkDotIndex, "CADCODE_CHUNKCADMC_KMKLENM");
                                var pXXXXAoTypLus1 = pObjKlasseRec.GeefKlasseEnAoTypeRec(pAlgObjTypeEig);
                                if (pXXXXAoTypLus1.QOmvatAlgObjecten != null)
                                {
                                    for (var ObjQd1 = pXXXXAoTypLus1.QOmvatAlgObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                                    {
                                        var pXXXXAoLus4 = (DhDbData.MemoryDb.DhDbAlgObjectRec)ObjQd1.Data;
                                        CadCodeRapporteerBotsingen(pCadCodeSpecLus, pXXXXAoLus4, pIceLus, HashItem, pKenmerkDotIndex, true, htGevraagdeWoorden, htGevraagdeClstrs, pBotsMogenVerwijderdWordenBijRapporteren, MerkNaam, MerkTag, ref AantalObjTotaal, ref AantalObjOverslaanZonderEig);
                                    }
                                }
                            }
                            // Phase-1 gaps build up across all passes and specifications. This is
                            // the total from which the filled gaps are later subtracted.
                            TOTAAL_NOB_GATEN += AantalObjOverslaanZonderEig;
                            // Rapporteer over het aantal DOT-objecten dat we willen aanvullen of niet aanvullen.
                            string vCompDotGroepTag;
                            if (pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                            {
                                vCompDotGroepTag = pKenmerkDotIndex.ToString();
                            }
                            else
                            {
                                vCompDotGroepTag = DotIndex.ToString();
                            }
                            var pActieVoorAantalAoZonderEigMsg = "DOT " + vCompDotGroepTag + MerkTag + " heeft " + AantalObjOverslaanZonderEig.ToString() + " (van de " + AantalObjTotaal.ToString() + ") DeelObjecten zonder eigenschap " + HashItem;
                            // Each gap counts either as automatic or as manual, depending on
                            // whether the specification may fill automatically.
                            if (pCadCodeSpecLus.GeautomatiseerdTeVullen)
                            {
                                pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen += AantalObjOverslaanZonderEig;
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NZONDERYS", NoisLevel, pActieVoorAantalAoZonderEigMsg + ", wil aanvullen");
                            }
                            else
                            {
                                pCadCodeSpecLus.AantAoZonderEigTotaalHandmatigAanTeVullen += AantalObjOverslaanZonderEig;
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NZONDERNO", NoisLevel, pActieVoorAantalAoZonderEigMsg + ", zal niet aanvullen");
                            }
                        }
                    }
                    // Diagnose voor CadCode is voltooid.
                    pTotAantAoZonderEigAutovullen += pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen;
                    pTotAantAoZonderEigHandmatig += pCadCodeSpecLus.AantAoZonderEigTotaalHandmatigAanTeVullen;
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_FINISHF1", NoisLevel, "Einde fase 1 test " + TestNaam + eFoutAnalyse + " voor " + pCadCodeSpecLus.Tag + MerkTag);
                    // FASE 2: van benodigde eigenschappen de tags (=mask-value-pair) opzetten.
                    string eVulTestWaarschuwingen = ": aanvullen/rapporteren gaten";
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_STARTF2", NoisLevel, "Start fase 2 test " + TestNaam + eVulTestWaarschuwingen + " voor " + pCadCodeSpecLus.Tag + MerkTag);

                    // Bepaal eerst of er nog informatie ontbreekt waardoor geen tags gebouwd kunnen worden uit de einige spec.
                    var TotaalErrors = pCadCodeSpecLus.AantError;
                    if (pCadCodeSpecLus.ReferentieSpecIndex != -1)
                    {
                        DorviNo.DhDbLog.LogAssert(false, "CADCODE_CHUNKCADMC_REFERRS");
                        TotaalErrors += UitTeDeelSubsetVolgensArchief[pCadCodeSpecLus.ReferentieSpecIndex].AantError;
                    }
                    var pGeneraalErrorsGevonden = TotaalErrors > 0;

                    var vPreventieVerdere = "";
                    // This chain only chooses a log message; the actual decision is made in
                    // VulEigsAan below.
                    if (pCadCodeSpecLus.GeautomatiseerdTeVullen)
                    {
                        if (pGeneraalErrorsGevonden)
                        {
                            if (pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen > 0)
                            {
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOCHANGERR", ObjectLevel, pCadCodeSpecLus.Tag + MerkTag + " Zal in database NIET " + pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen.ToString() + " eigenschappen toevoegen wegens " + TotaalErrors.ToString() + " fouten");
                            }
                            else
                            {
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOCHANG0ERR", ObjectLevel, pCadCodeSpecLus.Tag + MerkTag + " Zal in database geen eigenschappen toevoegen want is al compleet, er zijn " + TotaalErrors.ToString() + " fouten");
                            }
                        }
                        else
                        {
                            if (TotaalErrors > 0)
                            {
                                vPreventieVerdere = ", negeer fouten #" + TotaalErrors.ToString();
                            }
                            if (pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen > 0)
                            {
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_CHANGES", ObjectLevel, pCadCodeSpecLus.Tag + MerkTag + " Zal in database " + pCadCodeSpecLus.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen.ToString() + " eigenschappen toevoegen" + vPreventieVerdere);
                            }
                            else
                            {
                                DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOCHANG0", ObjectLevel, pCadCodeSpecLus.Tag + MerkTag + " Zal in database geen eigenschappen toevoegen want is al compleet" + vPreventieVerdere);
                            }
                        }
                    }
                    else if (mVUL_ONTBREKENDE_CAD_CODES_AAN || TotaalErrors > 0)
                    {
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOCHANGREQ2", NoisLevel, pCadCodeSpecLus.Tag + MerkTag + " Zal in database geen eigenschappen toevoegen want is niet opgedragen, er zijn " + TotaalErrors.ToString() + " fouten");
                    }

                    // Filling requires four things: the global fill flag, no errors for this
                    // specification or its reference, a positive running total of automatic gaps
                    // so far, and automatic filling allowed for the specification.
                    pCadCodeSpecLus.VulEigsAan = (mVUL_ONTBREKENDE_CAD_CODES_AAN && !pGeneraalErrorsGevonden && pTotAantAoZonderEigAutovullen > 0 && pCadCodeSpecLus.GeautomatiseerdTeVullen);

                    pCadCodeSpecLus.RapporteerAanvullingen = pCadCodeSpecLus.VulEigsAan && mRAPPORTEER_CAD_CODES;

                    // Missing properties are reported only when additions are not being reported,
                    // reporting was requested for the specification, and the specification is not
                    // frozen. The two reports therefore never both apply.
                    pCadCodeSpecLus.RapporteerOntbrekendeEigs = mRAPPORTEER_CAD_CODES && !pCadCodeSpecLus.RapporteerAanvullingen && pCadCodeSpecLus.RapporteerOntbrekendeCadCodes && !pCadCodeSpecLus.SpecIsbevroren;

                    // Filling and both kinds of reporting happen only when VulEnRapporteerFase is
                    // 2. In any other phase all three local flags are false, and phase 3 only
                    // counts.
                    bool RapporteerCadCodeSpecAanvullingenFase = (pCadCodeSpecLus.VulEnRapporteerFase == 2);
                    bool pVulEigsAan = (pCadCodeSpecLus.VulEigsAan & RapporteerCadCodeSpecAanvullingenFase);
                    var pRapporteerAanvullingen = (pCadCodeSpecLus.RapporteerAanvullingen & RapporteerCadCodeSpecAanvullingenFase);
                    bool pRapporteerOntbrekendeCadCodes = (pCadCodeSpecLus.RapporteerOntbrekendeEigs & RapporteerCadCodeSpecAanvullingenFase);

                    // Whenever real database filling is possible, filling must not be attempted
                    // without a database command.
                    DorviNo.DhDbLog.LogAssert(!((HdhCommand == null) & pVulEigsAan) || !CADCODES_KAN_ECHT_AANVULLEN_IN_DB, "CADCODE_CADCSPEC_NOCOMM");

                    // Codes that must not be issued are marked as occupied before any value is
                    // picked.
                    if (pCadCodeSpecLus.NietUitTeDelenCodes != null)
                    {
                        VerwerkNietUitTeDelenCodesInBezettingen(pCadCodeSpecLus);
                    }

                    string TextKeuze;
                    // CCA reservations are read when the analysis uses the CCA, when filling, or
                    // when showing reusability. TextKeuze then turns the final log text into
                    // "incl." or "excl." CCA.
                    if (CCA_GEBRUIKEN_BIJ_ANALYSE || pVulEigsAan || CCA_TOON_POTENTIELE_HERBRUIKBAARHEID)
                    {
                        TextKeuze = "in";
                        VerwerkCcaReserveringenInBezettingen(pCadCodeSpecLus, MerkNaam, CcaDb, CcaCommand, ref TOTAAL_RANDVOORWAARDE_ERRORS, out System.Collections.Hashtable pWoordenHt, out System.Collections.Hashtable pClstrHt);
                        if (CCA_TOON_POTENTIELE_HERBRUIKBAARHEID)
                        {
                            ToonHerbruikbaarheidCca(pCadCodeSpecLus, MerkNaam, CcaDb, CcaCommand, pWoordenHt, pClstrHt);
                        }
                    }
                    else
                    {
                        TextKeuze = "ex";
                    }

                    var VoorAantalWoordenBezet = pCadCodeSpecLus.WoordenAdmin.AantalBezetteWoordenNormaal;
                    // Marks words as occupied through the occupied clusters. For example, 10 words
                    // occupied before, with 3 new words and 2 already occupied, gives 13. The
                    // assert after the log checks exactly that sum.
                    pCadCodeSpecLus.MaakWoordenBezetUitClusters(out int pClsToWrdAantOngebruikte, out int pClsToWrdAantAlBezet);
                    if (pClsToWrdAantOngebruikte > 0 || pClsToWrdAantAlBezet > 0)
                    {
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_CLS2WRD", NoisLevel, pCadCodeSpecLus.Tag + MerkTag + " Extra woorden bezet door " + pCadCodeSpecLus.ClusterAdmin.AantalBezetteWoordenNormaal.ToString() + " clusters: " + VoorAantalWoordenBezet.ToString() + "+" + pClsToWrdAantOngebruikte.ToString() + "=" + pCadCodeSpecLus.WoordenAdmin.AantalBezetteWoordenNormaal.ToString() + " #WasAlBezet=" + pClsToWrdAantAlBezet.ToString());
                    }
                    DorviNo.DhDbLog.LogAssert(VoorAantalWoordenBezet + pClsToWrdAantOngebruikte == pCadCodeSpecLus.WoordenAdmin.AantalBezetteWoordenNormaal, "CADCODE_CHUNKCADMC_C2WERR");

                    // Kluis: voor alle te vullen waardes eerst parameterobject ophalen eer start fase 3
                    if (pVulEigsAan)
                    {
                        // The command is built only for the first filling pass, and only when
                        // filling can really reach the database.
                        if (pVeldNaUitTeDelenCadCode == null && CADCODES_KAN_ECHT_AANVULLEN_IN_DB)
                        {
                            pVeldNaUitTeDelenCadCode = DhDbData.Opdrachten.Eigenschap.AldeRenOpdrachtVoegToeEigenschap.MaakGeparameteriseerdeDbCommando(HdhCommand, HC.MemDbpManager.IsMultiPartitieDb);
                            ForceerCrash = true;
                        }
                    }

                    // Filled by reference with the first and last assigned values, logged after
                    // phase 3 when anything was assigned.
                    string EersteCadCodeEigenschap = null;   // debug
                    string LaatsteCadCodeEigenschap = null;  // debug

                    // A frozen specification skips phase 3, so none of its gaps are counted or
                    // filled here.
                    if (!pCadCodeSpecLus.SpecIsbevroren)
                    {
                        for (int dObjSoortNumLus = 0; dObjSoortNumLus < pCadCodeSpecLus.DotRow.Length; dObjSoortNumLus++)
                        {
                            var DotIndex = pCadCodeSpecLus.DotRow[dObjSoortNumLus];
                            var HashTag = DotIndex.ToString() + "|" + pCadCodeSpecLus.HashTagExtensie.ToString();
                            DhDbData.MemoryDb.DhDbItemRec pIceLus = (DhDbData.MemoryDb.DhDbItemRec)pDotEigItemHt[HashTag];
                            var pKenmerkDotIndex = pCadCodeSpecLus.KenmerkDotRow[dObjSoortNumLus];
                            if (pIceLus != null)
                            {
                                int AantalObjOverslaanZonderEig = 0;
                                int AantalObjTotaal = 0;
                                string HashItem = pIceLus.MaakItemStr();
                                var pEigEig = pIceLus.ItemContainerEigenschap;
                                DorviNo.DhDbLog.LogAssert(pEigEig != null, "CADCODE_CHUNKCADMC_NOICEIG");
                                DhDbData.MemoryDb.DhDbKlasseRec pAoKlasseRec;
                                // A feature-only specification takes its objects from the feature
                                // class; any other takes them from the class the item belongs to.
                                if (pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                                {
                                    DorviNo.DhDbLog.LogAssert((int)pKenmerkDotIndex != 0, "CADCODE_CHUNKCADMC_NOKMDOT2");
                                    pAoKlasseRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)pKenmerkDotIndex];
                                }
                                else
                                {
                                    pAoKlasseRec = pIceLus.HoortBijKlasse;
                                }

                                // Constateer alle DOT-objecten die nog geen of verkeerde versie van eigenschap hebben.
                                var pXXXXAoTypLus2 = pAoKlasseRec.GeefKlasseEnAoTypeRec(pAlgObjTypeEig);
                                if (pXXXXAoTypLus2.QOmvatAlgObjecten != null)
                                {
                                    // The SQL builder is switched to the target database's kind
                                    // only around the fill loop, and set back to Access directly
                                    // after it.
                                    DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);
                                    for (var ObjQd1 = pXXXXAoTypLus2.QOmvatAlgObjecten.Next; ObjQd1 != ObjQd1.QHead; ObjQd1 = ObjQd1.Next)
                                    {
                                        var pXXXXAoLus4 = (DhDbData.MemoryDb.DhDbAlgObjectRec)ObjQd1.Data;
                                        // The value is written between the two strings, giving a
                                        // version-4 string property element. The callee raises
                                        // AantalObjOverslaanZonderEig,
                                        // TOTAAL_NOB_GATEN_OUD_EN_NIEUW and the first/last values
                                        // by reference.
                                        CadCodeRapporteerGatenEnVulAan(pCadCodeSpecLus, pXXXXAoLus4, pIceLus, HashItem, pEigEig, MerkNaam, MerkTag, pVeldNaUitTeDelenCadCode, pRapporteerOntbrekendeCadCodes, pVulEigsAan, pRapporteerAanvullingen, GEEF_ERRORS_VOOR_GATEN, ref EersteCadCodeEigenschap, ref LaatsteCadCodeEigenschap, ref AantalObjTotaal, ref AantalObjOverslaanZonderEig, ref TOTAAL_NOB_GATEN_OUD_EN_NIEUW, "<DhObject.DhItemEigenschap Versie=\"4\" WaardeType=\"System.String\" Waarde=\"", "\" />", DB, HdhCommand);
                                    }
                                    DhDbDataManager.ZetDbSoortInSqlBouwer(DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
                                }
                                DorviNo.DhDbKlasseEnum vCompDotGroepTag;
                                if (pCadCodeSpecLus.MagAlleenInKenmerkVullen)
                                {
                                    vCompDotGroepTag = pKenmerkDotIndex;
                                }
                                else
                                {
                                    vCompDotGroepTag = DotIndex;
                                }
                                // The number filled for the brand summary grows only when filling
                                // was active in this pass.
                                if (pVulEigsAan)
                                {
                                    ThsAantalGevuld += AantalObjOverslaanZonderEig;
                                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NAANVUL", ObjectLevel, "DOT " + vCompDotGroepTag.ToString() + MerkTag + " voor " + AantalObjOverslaanZonderEig.ToString() + " DeelObjecten aangevuld met eigenschap " + HashItem);
                                }
                                else
                                {
                                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NGATEN", NoisLevel, "DOT " + vCompDotGroepTag.ToString() + MerkTag + " heeft " + AantalObjOverslaanZonderEig.ToString() + " DeelObjecten (van de " + AantalObjTotaal.ToString() + ") zonder eigenschap " + HashItem);
                                }

                                // Split the same way as in phase 1, so that the closing asserts
                                // can compare both totals.
                                if (pCadCodeSpecLus.GeautomatiseerdTeVullen)
                                {
                                    AANTALEIGS_AAN_OBJECTEN += AantalObjOverslaanZonderEig;
                                }
                                else
                                {
                                    AANTALEIGS_AAN += AantalObjOverslaanZonderEig;
                                }
                            }
                        }
                    }

                    // Statistiek
                    if (pCadCodeSpecLus.WoordenAdmin.AantalOngebruikteWoorden < ThsHMin)
                    {
                        // Example: free counts 5, 3, 3, 3, 3 for brands A to E give "[A]", then
                        // "[B]", "[B][C]", "[B][C][D]" and finally "[B][C][D][...]". Setting the
                        // count to int.MaxValue stops any further ties from being appended.
                        ThsHMin = pCadCodeSpecLus.WoordenAdmin.AantalOngebruikteWoorden;
                        ThsH = MerkTag;
                        ThsHAantal = 1;
                    }
                    else if (pCadCodeSpecLus.WoordenAdmin.AantalOngebruikteWoorden == ThsHMin)
                    {
                        if (ThsHAantal < 3)
                        {
                            ThsH += MerkTag;
                            ThsHAantal += 1;
                        }
                        else if (ThsHAantal == 3)
                        {
                            ThsH += "[...]";
                            ThsHAantal = int.MaxValue;
                        }
                    }
                    if (EersteCadCodeEigenschap != null)
                    {
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_RANGEWRDS", ObjectLevel, pCadCodeSpecLus.Tag + MerkTag + " toegekend: eerste=[" + EersteCadCodeEigenschap + "] laatste=[" + LaatsteCadCodeEigenschap + "]");
                    }
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_WRDUSESTT", NoisLevel, "Aantal tags (" + TextKeuze + "cl. CCA) voor " + pCadCodeSpecLus.Tag + MerkTag + ": #vrij=" + pCadCodeSpecLus.WoordenAdmin.AantalOngebruikteWoorden + " #gebruikt=" + pCadCodeSpecLus.WoordenAdmin.AantalBezetteWoorden + " #totaal=" + pCadCodeSpecLus.WoordenAdmin.AantalMogelijkeWoorden);

                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_FINISHF2", NoisLevel, "Einde fase 2 test " + TestNaam + eVulTestWaarschuwingen + " voor " + pCadCodeSpecLus.Tag + MerkTag);

                    // Precondition errors of a first check were added to AantError where they were
                    // found. Only the rest of this specification's errors are added here, so the
                    // precondition count is not added a second time.
                    AantError = AantError + (pCadCodeSpecLus.AantError - pCadCodeSpecLus.AantRandvoorwaardenErrors);
                }
                // Merk modus
                if (pCadCodeSpecLus.MerkModus && !pCadCodeSpecLus.MerkIsAbstract)
                {
                    // Non-zero as soon as any brand pass has reached the statistics step.
                    if (ThsHAantal > 0)
                    {
                        var pIndiceOBS = "";
                        if (pCadCodeSpecLus.SpecIsbevroren)
                        {
                            pIndiceOBS = "(bevroren) ";
                        }
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_MINNVRIJ", DorviNo.DhDbLogSeverity.Noise, "Minimum #vrijetags=" + ThsHMin.ToString() + " bij " + pCadCodeSpecLus.Tag + "[non-abstract] " + pIndiceOBS + "voor merk " + ThsH);
                    }
                    if (ThsAantalGevuld > 0)
                    {
                        DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_TOTVUL", DorviNo.DhDbLogSeverity.Noise, "Totaal #gevuld=" + ThsAantalGevuld.ToString() + " bij " + pCadCodeSpecLus.Tag + "[non-abstract]");
                    }
                }
                // ThsHMin stays int.MaxValue when no pass reached the statistics step, so such a
                // specification never becomes the reported minimum.
                if (ThsHMin < VulRapporteerSpecIndexByHMin && !pCadCodeSpecLus.SpecIsbevroren)
                {
                    VulRapporteerSpecIndexByHMin = ThsHMin;
                    VulRapporteerSpecIndexByH = pCadCodeSpecLus.Tag + ThsH;
                }
            }
            // Gaps counted in phase 1 against those filled in phase 3, over all specifications.
            DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_TOTNERRGAT", DorviNo.DhDbLogSeverity.Noise, "#Fouten=" + AantError.ToString() + ",#Gaten=" + TOTAAL_NOB_GATEN.ToString() + " waarvan gevuld " + TOTAAL_NOB_GATEN_OUD_EN_NIEUW.ToString());
            DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_TOTMINNVRIJ", DorviNo.DhDbLogSeverity.Noise, "Minimum #vrijetags=" + VulRapporteerSpecIndexByHMin.ToString() + " (niet-bevroren) bij " + VulRapporteerSpecIndexByH);

            if (TOTAAL_RANDVOORWAARDE_ERRORS > 0)
            {
                DorviNo.DhDbLog.LogWarning("CADCODE_CHUNKCADMC_NCCATGER", DorviNo.DhDbLogSeverity.Important, "CCA bevat " + TOTAAL_RANDVOORWAARDE_ERRORS.ToString() + " foute tags");
            }

            // The phase-1 totals must match the phase-2 tallies, both for automatic and for manual
            // filling.
            DorviNo.DhDbLog.LogAssert(pTotAantAoZonderEigAutovullen == AANTALEIGS_AAN_OBJECTEN, "CADCODE_CHUNKCADMC_NAANVAUTO");
            DorviNo.DhDbLog.LogAssert(pTotAantAoZonderEigHandmatig == AANTALEIGS_AAN, "CADCODE_CHUNKCADMC_NAANVHAND");

            // FASE 4
            CadCodeSpecificatie pCadCodeWk;
            // Phase 4: a special treatment for one specification, run only when it fills or
            // reports missing properties. The database kind is switched around the call in the
            // same way as in phase 3.
            if (WkSpecIndex < 0)
            {
                pCadCodeWk = null;
            }
            else
            {
                pCadCodeWk = UitTeDeelSubsetVolgensArchief[WkSpecIndex];
            }
            if (pCadCodeWk != null)
            {
                if (pCadCodeWk.VulEigsAan || pCadCodeWk.RapporteerOntbrekendeEigs)
                {
                    DhDbDataManager.ZetDbSoortInSqlBouwer(DB.DbSoort);
                    CadCodeSpecialeBehandeling(pCadCodeWk, pDotEigItemHt, pVeldNaUitTeDelenCadCode, ref AantError, false, "<DhObject.DhItemEigenschap Versie=\"4\" WaardeType=\"System.String\" Waarde=\"", "\" />", TestNaam, DB, HdhCommand, ref ForceerCrash);
                    DhDbDataManager.ZetDbSoortInSqlBouwer(DhDbKluis2Manager.eDhDbDatabaseSoort.Access);
                }
            }

            var pUpdateCadCodeArchief = CCA_UPDATEN;

            if (CCA_UPDATEN)
            {
                // Example: 12 gaps of which 12 are filled leaves 0, so the archive is updated when
                // there are also no errors; 12 gaps with 10 filled leaves 2, which blocks the
                // update.
                AantGatenOver = TOTAAL_NOB_GATEN - TOTAAL_NOB_GATEN_OUD_EN_NIEUW;
                if (AantError == 0 && AantGatenOver == 0)
                {
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_UPDCCADB", DorviNo.DhDbLogSeverity.Noise, "Zal CadCodeArchief updaten want er zijn geen fouten of gaten");
                }
                else if (CHECKUNIEKECADCODESMETCCA_CADCODEARCHIEF_UPDATEN_OOK_BIJ_FOUTEN_EN_GATEN)
                {
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_FRCUPDCCADB", DorviNo.DhDbLogSeverity.Noise, "Testing: Zal CadCodeArchief toch updaten ondanks " + AantError.ToString() + " fouten en " + AantGatenOver.ToString() + " gaten");
                }
                else
                {
                    DorviNo.DhDbLog.LogTrace("CADCODE_CHUNKCADMC_NOUPDCCADB", DorviNo.DhDbLogSeverity.Noise, "Zal CadCodeArchief niet updaten wegens " + AantError.ToString() + " fouten en " + AantGatenOver.ToString() + " gaten");
                    // A cancelled update also tells the CCA database not to make a durable copy.
                    pUpdateCadCodeArchief = false;
                    CcaDb.TochGeenDuurzameKopieDatabaseMaken = true;
                }
            }
            // With neither update nor reporting, the CCA database likewise skips its durable copy,
            // provided it exists.
            if (pUpdateCadCodeArchief | CCA_RAPPORTEREN)
            {
                UpdateEnOfRapporteerCadCodeArchief(pUpdateCadCodeArchief, CCA_RAPPORTEREN, UitTeDeelSubsetVolgensArchief, pDotEigItemHt, CCA_NEW_TIJD_STR, CcaDb, CcaCommand);
            }
            else
            {
                if (CcaDb != null) CcaDb.TochGeenDuurzameKopieDatabaseMaken = true;
            }
        }
    }
}

/*
 * Writes a tab-separated report, per building-object class (BOT), of every EBO of every building
 * object, and logs where the searchable-only and the full property evaluations disagree.
 * RapporteerAlleEbos walks the in-memory database. For each BOT it gathers and sorts its BOs,
 * collects the property and build-up items of each BO and its child DOs, then steps an EBO cursor
 * over each BO. For each EBO and property item it calls EvalueerEigDataVoorEbo twice, once limited
 * to searchable properties (Z) and once with all of them (N), and merges both results into one
 * cell. Reports go to one file per listed class name, and every other class shares the XXX file;
 * per-BOT counters feed the warnings logged after that BOT's file is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using LorsaLin;

using DorviNo;

using ValleZa;

using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Content:  
    ///   DhDbAlleEbos
    /// </summary>
    /// <summary> Rapporteert per BOT alle EBO's met hun eigenschapwaarden en opbouwrelaties in een rapportbestand,
    /// en logt de verschillen tussen zoekbare en gewone eigenschappen.
    /// </summary>
    internal class DhDbAlleEbos
    {
        /// <summary>
        /// Set at the start of every RapporteerAlleEbos call. When false, EvalueerEigDataVoorEbo
        /// returns an empty status string, so status parts stay empty and no status difference is
        /// ever counted.
        /// </summary>
        private bool PRINT_OOK_WAARDESTATUS; // heel af en toe zetten om te kijken; deze passen niet in ons csv-formaat
        /// <summary>
        /// When set, a "merk" item whose value is [Abstract] or &lt;NULL&gt; is treated by
        /// EvalueerEigDataVoorEbo as not printed, so it leaves no cell and adds to no difference
        /// count.
        /// </summary>
        private bool SKIP_MERK_ABSTRACT_OF_NULL;

        /// <summary>
        /// Health-check command whose MemDbpManager gives access to the in-memory object, class and
        /// relation sets read by both methods.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        /// <summary>
        /// Only stores the command; all work happens in RapporteerAlleEbos.
        /// </summary>
        internal DhDbAlleEbos(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary> Rapporteer alle EBO's die er zijn </summary>
        internal void RapporteerAlleEbos(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // The switches are fixed here on each call. The fields keep the two that
            // EvalueerEigDataVoorEbo reads, and the locals are only read in this method.
            PRINT_OOK_WAARDESTATUS = false;
            bool DO_WE_CHECK_OP_WERKELIJKE_FAMILIE = true;
            bool SKIP_KENMERK_ITEMS = false;
            SKIP_MERK_ABSTRACT_OF_NULL = true;
            // DO_RONDHANDIGE_KNIP narrows the report to the CadCode_Kenmerk and
            // CadCodeDoornummeren items and keeps an EBO line only when both are found. It resets
            // the other switches first, so it also turns family checking off.
            bool DO_RONDHANDIGE_KNIP = false;
            if (DO_RONDHANDIGE_KNIP)
            {
                PRINT_OOK_WAARDESTATUS = false;
                DO_WE_CHECK_OP_WERKELIJKE_FAMILIE = false;
                SKIP_KENMERK_ITEMS = false;
                SKIP_MERK_ABSTRACT_OF_NULL = false;
            }

            // Per-EBO flags, reset for each EBO and only set while DO_RONDHANDIGE_KNIP is on.
            bool Gevondenkenmerk, Gevondendoornummeren;

            // Only the keys matter here: they are the class names that get their own report file,
            // and they drive both ContainsKey and the deletion of old reports.
            Hashtable GoodBoHash = new Hashtable();
            // Stays true until the first BOT without its own file is reached. That BOT overwrites
            // the XXX report, and every later such BOT appends to it.
            bool IsErEenXXXCompanion = true;
            GoodBoHash.Add("MAT", null);
            GoodBoHash.Add("OD", null);
            GoodBoHash.Add("BD", null);
            GoodBoHash.Add("XXX", null);

            // The output path is the log dir, then ALLE_EBOS, then the SUBDIR config value; it is
            // created when absent.
            string HetOutPutDir = DhDbFiler.GeefLogDirPad();
            string aExtraLogInfo = DhDbGlobals.GetConfigParameter("SUBDIR", false, false);
            HetOutPutDir = DhDbFiler.PathCombine(HetOutPutDir, "ALLE_EBOS");
            HetOutPutDir = DhDbFiler.PathCombine(HetOutPutDir, aExtraLogInfo);
            DhDbFiler.MaakZonodigDir(HetOutPutDir);

            // Removes previous reports for all four names, so a name that gets no BOT in this run
            // leaves no stale file behind.
            foreach (DictionaryEntry dee in GoodBoHash)
            {
                string TypeNaam = (string)dee.Key;
                string FileName = "RAPPORT_ALLE_EBOS_" + TypeNaam + ".xls";
                DhDbFiler.DeleteFile(DhDbFiler.PathCombine(HetOutPutDir, FileName), "oud rapport", "RPALLEBO_RALLEBO_OLDRAP");
            }

            // Cursor and DO buffers are sized for the largest BOT and reused for every BO and EBO.
            // GeefEersteEbo and GeefVolgendeEbo advance the cursor, and
            // BepaalEboDosVanuitEboCursor fills the records from it. Only the first AantEboDot
            // entries belong to the current EBO.
            int[] EboDoIntCursorRowREUSE = new int[DhDbKlasseSet.MaxAantDotsInBots];
            DhDbAlgObjectRec[] EboDoRecRowREUSE = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots];

            // Type records for the building-object kind: the object type selects which objects of
            // a class are queued, and the class type lists all BOTs.
            DhDbAlgObjectTypeRec BoAlgObjType = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Bouwobject];
            DhDbKlasseTypeRec BotKlasseType = HC.MemDbpManager.KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Bouwobject];

            //******* hier gaan we!!! *******

            for (int BotNr = 0; BotNr < BotKlasseType.RelatieKlasseType2KlasseRec.Length; BotNr++)
            {
                DhDbKlasseRec BotRec = BotKlasseType.RelatieKlasseType2KlasseRec[BotNr];
                // Number of DO types of this BOT; it bounds every loop over the current EBO's DO
                // records.
                int AantEboDot = BotRec.KlasseBasisRec.AantDeelobjectTypen;
                int AantEbo = 0;
                // Both counters go up for every queued BO, so they always end equal in the trace
                // message.
                int AantBoGelezen = 0, AantBoGevonden = 0;
                // Item-level counts add one per differing part, while the EBO-level counts below
                // add at most one per EBO and kind; both appear in the warnings after the BOT.
                int AantEigMetPureWaardeVerschil = 0;
                int AantPureWaardeVerschil = 0;
                int AantEigIsOpOnzinkenVerschil = 0;
                int AantNoeNozeVerschil = 0;
                int AantEigMetPureWaardestatusVerschil = 0;
                int AantPureWaardestatusVerschil = 0;

                List<DhDbAlgObjectRec> BoRecList = new List<DhDbAlgObjectRec>();

                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = BotRec.GeefKlasseEnAoTypeRec(BoAlgObjType);
                if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                {
                    // The queue is circular with a head item. Iteration starts after the head and
                    // stops on returning to it, so an empty queue yields no BOs.
                    for (DhDbQueueItem Qi = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                    {
                        DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)Qi.Data;
                        AantBoGelezen++;
                        BoRecList.Add(BoRec);
                        AantBoGevonden++;
                    }
                }
 

                // Sorting by id keeps the order of BOs in the report the same between runs.
                BoRecList.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpId);

                string ScHoort = BotRec.KlasseBasisRec.KlasseEnum.ToString();
                bool ZetAppendMode = false;
                // Example: a BOT whose enum name is MAT writes RAPPORT_ALLE_EBOS_MAT.xls with
                // append off. A BOT with an unlisted name writes RAPPORT_ALLE_EBOS_XXX.xls,
                // overwriting it only if it is the first such BOT.
                if (!GoodBoHash.ContainsKey(ScHoort))
                {
                    ScHoort = "XXX";
                    if (IsErEenXXXCompanion)
                        IsErEenXXXCompanion = false;
                    else
                        ZetAppendMode = true;
                }
                string FileName = "RAPPORT_ALLE_EBOS_" + ScHoort + ".xls";
                // Opened with the system default encoding. The writer stays open across all BOs of
                // this BOT and is closed after them. Lines are tab-separated text despite the .xls
                // extension.
                System.IO.StreamWriter SW = new System.IO.StreamWriter(DhDbFiler.PathCombine(HetOutPutDir, FileName), ZetAppendMode, System.Text.Encoding.Default);

                // Cache of property basis info per item id, shared by all BOs of this BOT, so
                // GeefEigenschapBasisInfo runs once per item per BOT.
                Hashtable AEvalInfoHash = new Hashtable();

                for (int BoNr = 0; BoNr < BoRecList.Count; BoNr++)
                {
                    DhDbAlgObjectRec BoRec = BoRecList[BoNr];
                    List<string> StrList = new List<string>();

                    List<DhDbItemRec> ClassItemRecList;
                    List<DhDbItemRec> OpbouwItemRecList;

                    // Keyed by item id, these tables hold each item once per BO and merge the BO's
                    // own items with those of its child DOs.
                    Hashtable ClassItemHash = new Hashtable();
                    Hashtable OpbouwItemHash = new Hashtable();


                    for (DhDbQueueItem Qi = BoRec.QOmvatEigenschappen.Next; Qi != Qi.QHead; Qi = Qi.Next)
                    {
                        DhDbEigenschapRec EigRec = (DhDbEigenschapRec)Qi.Data;

                        DhDbItemRec ItemRec = (DhDbItemRec)(EigRec.QHoortBijItem.QHead.Data);
                        // Hashtable.Add throws on a repeated key, so each of the BO's own
                        // properties must belong to a different item; the same holds for its own
                        // build-up relations below.
                        ClassItemHash.Add(ItemRec.Id, ItemRec);
                    }
                    if (BoRec.QOmvatOpbouwItemRelaties != null)
                    {
                        for (DhDbQueueItem Qi = BoRec.QOmvatOpbouwItemRelaties.Next; Qi != Qi.QHead; Qi = Qi.Next)
                        {
                            DhDbOpbouwItemRelatieRec OpbRec = (DhDbOpbouwItemRelatieRec)(Qi.Data);
                            DhDbItemRec ItemRec = (DhDbItemRec)(OpbRec.QHoortBijItem.QHead.Data);
                            OpbouwItemHash.Add(ItemRec.Id, ItemRec);
                        }
                    }

                    // nu de eigenschappen van de kinderen
                    for (int i=0; i < BoRec.DeelobjectItemRelatieRow.Length; i++)
                    {
                        DhDbDeelobjectItemRelatieRec DotRec = BoRec.DeelobjectItemRelatieRow[i];
                        // Empty DO slots of the BO are skipped.
                        if (DotRec != null)
                        {
                            for (int j=0; j < DotRec.QDeelobjectRelatieMemberSet.Count; j++)
                            {
                                DhDbDeelobjectRelatieRec DorRec = DotRec.QDeelobjectRelatieMemberSet.MemberRow[j] as DhDbDeelobjectRelatieRec;
                                DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)(DorRec.QHoortBijDeelobject.QHead.Data);

                                for (DhDbQueueItem Qi = DoRec.QOmvatEigenschappen.Next; Qi != Qi.QHead; Qi = Qi.Next)
                                {
                                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)Qi.Data;

                                    DhDbItemRec ItemRec = (DhDbItemRec)(EigRec.QHoortBijItem.QHead.Data);
                                    // Indexer assignment, not Add: an item already met on the BO
                                    // or on another DO is replaced, not rejected.
                                    ClassItemHash[ItemRec.Id] = ItemRec;
                                }
                                if (DoRec.QOmvatOpbouwItemRelaties != null)
                                {
                                    for (DhDbQueueItem Qi = DoRec.QOmvatOpbouwItemRelaties.Next; Qi != Qi.QHead; Qi = Qi.Next)
                                    {
                                        DhDbOpbouwItemRelatieRec OpbRec = (DhDbOpbouwItemRelatieRec)(Qi.Data);
                                        DhDbItemRec ItemRec = (DhDbItemRec)(OpbRec.QHoortBijItem.QHead.Data);
                                        OpbouwItemHash[ItemRec.Id] = ItemRec;
                                    }
                                }
                            }
                        }
                    }

                    // lijsten van maken
                    ClassItemRecList = new List<DhDbItemRec>(ClassItemHash.Count);
                    {
                        // dit is de aanmaak; hier kijken we ook straks naar het bereik en de waarde 
                        foreach (DictionaryEntry dee in ClassItemHash)
                        {
                            DhDbItemRec ItemRec = (DhDbItemRec)dee.Value;

                            // The item filters apply only to the property list; build-up items are
                            // never filtered.
                            if (SKIP_KENMERK_ITEMS)
                            {
                                if (ItemRec.Naam == "CadCode_Kenmerk")
                                {
                                    continue;
                                }
                            }
                            if (DO_RONDHANDIGE_KNIP)
                            {
                                if ((ItemRec.Naam != "CadCode_Kenmerk")
                                    && (ItemRec.Naam != "CadCodeDoornummeren")
                                    )
                                {
                                    continue;
                                }
                            }

                            ClassItemRecList.Add(ItemRec);

                            // Basis info is built with this BOT as context and reused for later
                            // BOs that share the item.
                            if (!AEvalInfoHash.ContainsKey(ItemRec.Id))
                            {
                                DhDbEigenschapBasisInfo EigBasisInfo = DhDbMemDbpZoekLib.GeefEigenschapBasisInfo(ItemRec, false, true, BotRec);
                                AEvalInfoHash.Add(ItemRec.Id, EigBasisInfo);
                            }
                        }
                    }

                    // lijsten van maken
                    OpbouwItemRecList = new List<DhDbItemRec>(OpbouwItemHash.Count);
                    {
                        // dit is de aanmaak; hier kijken we ook straks naar het bereik
                        foreach (DictionaryEntry dee in OpbouwItemHash)
                        {
                            DhDbItemRec ItemRec = (DhDbItemRec)dee.Value;
                            OpbouwItemRecList.Add(ItemRec);
                        }
                    }

                    // Sorting by id fixes the order of the property cells and build-up entries
                    // within each EBO line.
                    ClassItemRecList.Sort(DhDbItemRec.CompareItemsOpId);
                    OpbouwItemRecList.Sort(DhDbItemRec.CompareItemsOpId);


                    bool CanWeGetFirstEbo;

                    // A BO without a first EBO is logged as incomplete and produces no lines,
                    // because the loop below does not run.
                    CanWeGetFirstEbo = BoRec.GeefEersteEbo(EboDoIntCursorRowREUSE, false);
                    if (!CanWeGetFirstEbo)
                    {
                        string BoStr = BoRec.MaakAlgObjStrMetType();
                        DhDbLog.LogWarning("CCPEREBO_RALLEBO_INCMPLBO", DhDbLogSeverity.Moderate, "Incomplete BO: " + BoStr);
                    }

                    // GeefVolgendeEbo advances the same cursor and returns false after the last
                    // EBO.
                    for (; CanWeGetFirstEbo; CanWeGetFirstEbo = BoRec.GeefVolgendeEbo(EboDoIntCursorRowREUSE, null, -1))
                    {
                        Gevondenkenmerk = false;
                        Gevondendoornummeren = false;

                        AantEbo++;

                        // haal records op
                        BoRec.BepaalEboDosVanuitEboCursor(EboDoIntCursorRowREUSE, EboDoRecRowREUSE);

                        // Three parts of one line are built here: strIn holds the DO identities,
                        // strInAlg the build-up relations and strInZ the property cells. They are
                        // joined in that order below.
                        string strIn = String.Empty; // eerst DO's basis
                        string strInZ = String.Empty;
                        string strInAlg = String.Empty;
                        // Per-EBO flags, so each EBO counts at most once in each EBO-level total.
                        bool HasPWV = false;
                        bool HasNoNzeV = false;
                        bool HasPWSV = false;

                        // nu de normale dingen
                        for (int k = 0; k < AantEboDot; k++)
                        {
                            DhDbAlgObjectRec DoRec = EboDoRecRowREUSE[k];
                            DhDbKlasseRec KRec = DoRec.GeefKlasseRec();
                            // Kenmerk DOs and fitting-piece DOs are left out of the DO identity
                            // part.
                            if (KRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kenmerkdeelobject)
                            {
                                continue;
                            }
                            if (KRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.PassendStuk)
                            {
                                continue;
                            }
                            string strDo = DoRec.MaakAlgObjStr();
                            strIn += '\t' + strDo;
                        }

                        for (int k = 0; k < ClassItemRecList.Count; k++)
                        {
                            DhDbItemRec ItemRec = ClassItemRecList[k];
                            DhDbEigenschapBasisInfo EigRecBasisInfo = (DhDbEigenschapBasisInfo)AEvalInfoHash[ItemRec.Id];

                            bool WordtDitGeprint, geprintZ, geprintN;
                            // geef de waarde bij ebo
                            string PWV0, PWSV0, BBereikStr0, CBereikStr0;
                            // The first call limits the inheritance chain to searchable properties
                            // (Z) and the second uses all properties (N). A false result means
                            // nothing is printed for that side, and its outputs stay null.
                            geprintZ = EvalueerEigDataVoorEbo(BoRec, EboDoRecRowREUSE, BotRec, EigRecBasisInfo, true, out PWV0, out PWSV0, out BBereikStr0, out CBereikStr0);

                            string PWVn, PWSVn, BBereikStrn, CBereikStrn;
                            geprintN=EvalueerEigDataVoorEbo(BoRec, EboDoRecRowREUSE, BotRec, EigRecBasisInfo, false, out PWVn, out PWSVn, out BBereikStrn, out CBereikStrn);
                            WordtDitGeprint = geprintZ || geprintN;

                            if (DO_RONDHANDIGE_KNIP)
                            {
                                if (WordtDitGeprint)
                                {
                                    if (!Gevondenkenmerk)
                                    {
                                        Gevondenkenmerk = ItemRec.Naam == "CadCode_Kenmerk";
                                    }
                                    if (!Gevondendoornummeren)
                                    {
                                        // Doornummeren only counts when either side's value is
                                        // exactly [0].
                                        Gevondendoornummeren = ItemRec.Naam == "CadCodeDoornummeren" && (PWV0 == "[0]" || PWVn == "[0]");
                                    }
                                }
                            }

                            // When both sides print, the cell is status, then value, then b-range,
                            // then c-range. Example: values [3] and [3] give s[3], while [3] and
                            // [4] give Z[3]N[4] and count a value difference.
                            if (geprintZ && geprintN)
                            {
                                string szB;
                                string szC;
                                if (PWV0 == PWVn)
                                    szB = "s" + PWV0;
                                else
                                {
                                    szB = "Z" + PWV0 + "N" + PWVn;
                                    AantEigMetPureWaardeVerschil++;
                                    HasPWV = true;
                                }
                                if (PWSV0 == PWSVn)
                                    szC = PWSV0;
                                else
                                {
                                    szC = PWSV0 + PWSVn;
                                    AantEigMetPureWaardestatusVerschil++;
                                    HasPWSV = true;
                                }

                                string szD;
                                // If a range shows in only one chain: searchable-only is marked z
                                // and counted as a searchable-only difference, full-only is marked
                                // n and not counted. Missing on both sides leaves szD null, which
                                // concatenates as empty text.
                                if (BBereikStr0 != null && BBereikStrn != null)
                                {
                                    if (BBereikStr0 == BBereikStrn)
                                        szD = "s[" + BBereikStr0 + "]";
                                    else
                                    {
                                        szD = "Z[" + BBereikStr0 + "]N[" + BBereikStrn + "]";
                                        AantEigMetPureWaardeVerschil++;
                                        HasPWV = true;
                                    }
                                }
                                else if (BBereikStr0 != null)
                                {
                                    szD = "z[" + BBereikStr0 + "]";
                                    AantEigIsOpOnzinkenVerschil++;
                                    HasNoNzeV = true;
                                }
                                else if (BBereikStrn != null)
                                {
                                    szD = "n[" + BBereikStrn + "]";
                                }
                                else
                                {
                                    szD = null;
                                }

                                // The c-range follows the same rules as the b-range above.
                                string szE;
                                if (CBereikStr0 != null && CBereikStrn != null)
                                {
                                    if (CBereikStr0 == CBereikStrn)
                                        szE = "s[" + CBereikStr0 + "]";
                                    else
                                    {
                                        szE = "Z[" + CBereikStr0 + "]N[" + CBereikStrn + "]";
                                        AantEigMetPureWaardeVerschil++;
                                        HasPWV = true;
                                    }
                                }
                                else if (CBereikStr0 != null)
                                {
                                    szE = "z[" + CBereikStr0 + "]";
                                    AantEigIsOpOnzinkenVerschil++;
                                    HasNoNzeV = true;
                                }
                                else if (CBereikStrn != null)
                                {
                                    szE = "n[" + CBereikStrn + "]";
                                }
                                else
                                {
                                    szE = null;
                                }

                                // Each property adds a tab, the item name in brackets, a tab and
                                // the cell.
                                strInZ += '\t' + "[" + ItemRec.Naam + "]" + '\t' + szC + szB + szD + szE;
                            }

                            else if (geprintZ)
                            {
                                // Printed only in the searchable evaluation: the item counts once,
                                // plus once more for each range it has, so one item can add up to
                                // three to AantEigIsOpOnzinkenVerschil.
                                if (BBereikStr0 != null)
                                {
                                    BBereikStr0 = "z[" + BBereikStr0 + "]";
                                    AantEigIsOpOnzinkenVerschil++;
                                    HasNoNzeV = true;
                                }
                                if (CBereikStr0 != null)
                                {
                                    CBereikStr0 = "z[" + CBereikStr0 + "]";
                                    AantEigIsOpOnzinkenVerschil++;
                                    HasNoNzeV = true;
                                }
                                strInZ += '\t' + "[" + ItemRec.Naam + "]" + '\t' + PWSV0 + "z" + PWV0 + BBereikStr0 + CBereikStr0;
                                AantEigIsOpOnzinkenVerschil++;
                                HasNoNzeV = true;
                            }
                            else if (geprintN)
                            {
                                // Printed only in the full evaluation: the value and ranges are
                                // marked n and no difference is counted.
                                if (BBereikStrn != null)
                                {
                                    BBereikStrn = "n[" + BBereikStrn + "]";
                                }
                                if (CBereikStrn != null)
                                {
                                    CBereikStrn = "n[" + CBereikStrn + "]";
                                }
                                strInZ += '\t' + "[" + ItemRec.Naam + "]" + '\t' + PWSVn + "n" + PWVn + BBereikStrn + CBereikStrn;
                            }
                        }

                        // For each build-up item this finds the most specific relation within this
                        // EBO and lists the objects it points to.
                        if (DO_WE_CHECK_OP_WERKELIJKE_FAMILIE)
                        {
                            for (int k = 0; k < OpbouwItemRecList.Count; k++)
                            {
                                DhDbItemRec ItemRec = OpbouwItemRecList[k];

                                DhDbKlasseRec ItemRecKlasseRec = ItemRec.HoortBijKlasse;
                                // Build-up items are expected to belong to a DO class that is
                                // neither a BOT nor a kenmerk DO.
                                DhDbLog.LogAssert(ItemRecKlasseRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Bouwobject, "CCPEREBO_RALLEBO_BOTMTOPB");
                                DhDbLog.LogAssert(ItemRecKlasseRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Kenmerkdeelobject, "CCPEREBO_RALLEBO_KDOTMTOPB");

                                DhDbKlasseRec KenmerkDPRec = ItemRecKlasseRec.KenmerkDot;
                                DhDbKlasseRec GroepKenmerkDPRec;
                                // A fitting piece is never matched against a group kenmerk DO.
                                if (ItemRecKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.PassendStuk)
                                    GroepKenmerkDPRec = null;
                                else
                                    GroepKenmerkDPRec = ItemRecKlasseRec.GroepsKenmerkDot;

                                // Quatano is the starting value: any found relation with a lower enum,
                                // meaning more specific, replaces it.
                                DhDbEboEvalVolgordeEnum MinstSpec = DhDbEboEvalVolgordeEnum.Quatano;
                                DhDbOpbouwItemRelatieRec OpbItemRec = null;
                                bool FoundBovenBot = false;

                                // stap 1: meest specifiek=laagste enum
                                {
                                    // The relation on the BO itself, looked up by (object id, item
                                    // id).
                                    DhDbOpbouwItemRelatieKeyRec DHashKeyBovenBoBW = new DhDbOpbouwItemRelatieKeyRec(BoRec.Id, ItemRec.Id);
                                    DhDbOpbouwItemRelatieRec OpbRecIS;
                                    HC.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(DHashKeyBovenBoBW, out OpbRecIS);
                                    if (OpbRecIS != null)
                                    {
                                        MinstSpec = DhDbEboEvalVolgordeEnum.Bo;
                                        OpbItemRec = OpbRecIS;
                                    }
                                }
                                // Any DO of the EBO may also carry the relation. Its class sets
                                // the rank: the item's own class (Bdo), its kenmerk DO (Kdo) or
                                // its group kenmerk DO (Gdo). A strictly lower rank replaces the
                                // current choice, so on equal ranks the first one found stays.
                                for (int j = 0; j < AantEboDot; j++)
                                {
                                    DhDbAlgObjectRec DoRec = EboDoRecRowREUSE[j];

                                    DhDbOpbouwItemRelatieKeyRec DHashKeyBW = new DhDbOpbouwItemRelatieKeyRec(DoRec.Id, ItemRec.Id);
                                    DhDbOpbouwItemRelatieRec OpbRecIS;
                                    HC.MemDbpManager.OpbouwItemRelatieSet.DHash.TryGetValue(DHashKeyBW, out OpbRecIS);
                                    if (OpbRecIS != null)
                                    {
                                        DhDbKlasseRec DoRecKlasseRec = DoRec.GeefKlasseRec();
                                        DhDbEboEvalVolgordeEnum Test;

                                        if (DoRecKlasseRec == ItemRecKlasseRec)
                                        {
                                            Test = DhDbEboEvalVolgordeEnum.Bdo;
                                            // Marks that a DO of the item's own class is part of
                                            // this EBO; only then is the item written.
                                            FoundBovenBot = true;
                                        }
                                        else if (DoRecKlasseRec == KenmerkDPRec)
                                        {
                                            Test = DhDbEboEvalVolgordeEnum.Kdo;
                                        }
                                        else if (DoRecKlasseRec == GroepKenmerkDPRec)
                                        {
                                            Test = DhDbEboEvalVolgordeEnum.Gdo;
                                        }
                                        else
                                        {
                                            DhDbLog.LogAssert(false, "CCPEREBO_RALLEBO_OPBDOTX");
                                            Test = DhDbEboEvalVolgordeEnum.Quatano;
                                        }
                                        if (Test < MinstSpec)
                                        {
                                            MinstSpec = Test;
                                            OpbItemRec = OpbRecIS;
                                        }
                                    }
                                }

                                if (FoundBovenBot)
                                {
                                    // Maps each target object id to a string of type letters: B
                                    // for a building object, F for a filter BO, and K for a
                                    // pinch-filter BO, which is replaced by its pinch object.
                                    // Example: an id reached once directly and once through a
                                    // pinch filter yields BK.
                                    Hashtable HetBoBoolHash = new Hashtable();
                                    string OpbStr;
                                    if (OpbItemRec.QOmvatOpbouwRelaties != null)
                                    {
                                        for (DhDbQueueItem Qi = OpbItemRec.QOmvatOpbouwRelaties.Next; Qi != Qi.QHead; Qi = Qi.Next)
                                        {
                                            DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)(((AldeRenOpbouwRelatieRec)Qi.Data).QHoortBijOnderBouwobject.QHead.Data);
                                            Guid Id;
                                            string cEnk;
                                            switch (AoRec.AlgObjectType)
                                            {
                                                case DhDbAlgObjectType.Bouwobject:
                                                    Id = AoRec.Id; cEnk = "B"; break;
                                                case DhDbAlgObjectType.FilterBouwobject:
                                                    Id = AoRec.Id; cEnk = "F"; break;
                                                case DhDbAlgObjectType.KnijpFilterBouwobject:
                                                    Id = ((DhDbAlgObjectRec)AoRec.QHoortBijKnijpObject.QHead.Data).Id; cEnk = "K"; break;
                                                default:
                                                    DhDbLog.LogAssert(false, "CCPEREBO_RALLEBO_OPBAOTP");
                                                    Id = Guid.Empty; cEnk = "X"; break;
                                            }
                                            if (HetBoBoolHash.ContainsKey(Id))
                                            {
                                                string str = (string)HetBoBoolHash[Id];
                                                HetBoBoolHash[Id] = str + cEnk;
                                            }
                                            else
                                            {
                                                HetBoBoolHash.Add(Id, cEnk);
                                            }
                                        }
                                    }
                                    if (HetBoBoolHash.Count > 0)
                                    {
                                        OpbStr = String.Empty;
                                        // Ids are sorted so the text does not depend on hashtable
                                        // order. Each entry is its letters followed by the Guid
                                        // inside braces.
                                        List<Guid> GuidList = new List<Guid>(HetBoBoolHash.Count);
                                        foreach (DictionaryEntry dee in HetBoBoolHash)
                                        {
                                            GuidList.Add((Guid)dee.Key);
                                        }
                                        GuidList.Sort();
                                        for (int m = 0; m < GuidList.Count; m++)
                                        {
                                            Guid AoRecId = GuidList[m];
                                            string TypFlags = (string)HetBoBoolHash[AoRecId];
                                            OpbStr += TypFlags + '{' + AoRecId + '}';
                                        }
                                    }
                                    else
                                    {
                                        // <NOP> marks a chosen relation that has no target
                                        // objects.
                                        OpbStr = "<NOP>";
                                    }

                                    // Build-up items show as [name] and free-relation items as
                                    // [<name>], followed by a tab and the relation text.
                                    if (ItemRec.ItemType == DhDbItemType.Opbouw)
                                    {
                                        strInAlg += '\t' + "[" + ItemRec.Naam + "]";
                                    }
                                    else
                                    {
                                        DhDbLog.LogAssert(ItemRec.ItemType == DhDbItemType.VrijeRelatie, "CCPEREBO_RALLEBO_ITEMTP");
                                        strInAlg += '\t' + "[<" + ItemRec.Naam + ">]";
                                    }
                                    strInAlg += '\t' + OpbStr;
                                }
                            }
                        } // als we willen checken op werkelijke familie

                        // Without the narrowing switch every EBO line is kept; with it, only EBOs
                        // in which both CadCode items were found.
                        if (!DO_RONDHANDIGE_KNIP ||
                            (Gevondenkenmerk && Gevondendoornummeren))
                        {
                            string strIo = strIn + strInAlg + strInZ;
                            StrList.Add(strIo);
                        }

                        // These totals count EBOs, even when DO_RONDHANDIGE_KNIP drops their line.
                        if (HasPWV) AantPureWaardeVerschil++;
                        if (HasNoNzeV) AantNoeNozeVerschil++;
                        if (HasPWSV) AantPureWaardestatusVerschil++;
                    }

                    // The EBO lines of one BO are sorted as text, so their order does not follow
                    // cursor order.
                    StrList.Sort();

                    // Each line starts with the class name, BO id and popularity, separated by
                    // tabs; the EBO text already begins with a tab.
                    string strIo0 = BotRec.KlasseBasisRec.KlasseEnum.ToString() + '\t' + BoRec.Id + '\t' + BoRec.Populariteit;
                    for (int i = 0; i < StrList.Count; i++)
                    {
                        string strIo = strIo0 + StrList[i];
                        SW.WriteLine(strIo);
                    }

                }
                if (SW != null) SW.Close();

                // Logged once per BOT, after its file is closed; AantEbo sums over all BOs of the
                // BOT.
                DhDbLog.LogTrace("CCPEREBO_RALLEBO_NEBOS", DhDbLogSeverity.Info, "BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " heeft " + AantBoGevonden.ToString()
                    + " BOs verwerkt (van " + AantBoGelezen.ToString() + ") en " + AantEbo.ToString() + " EBOs");

                // Each warning gives the item-level total and then the number of EBOs affected.
                if (AantEigMetPureWaardeVerschil > 0)
                {
                    DhDbLog.LogWarning("CCPEREBO_RALLEBO_SPEC01", DhDbLogSeverity.Moderate, "BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString()
                    + " heeft " + AantEigMetPureWaardeVerschil.ToString() + " verschillen tussen zoekbare en gewone EIG-elementen in " + AantPureWaardeVerschil.ToString() + " EBOs");
                }
                if (AantEigIsOpOnzinkenVerschil > 0)
                {
                    DhDbLog.LogWarning("CCPEREBO_RALLEBO_SPEC02", DhDbLogSeverity.Moderate, "BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString()
                    + " heeft " + AantEigIsOpOnzinkenVerschil.ToString() + " puur zoekbare EIG-elementen in " + AantNoeNozeVerschil.ToString() + " EBOs, dit is eigenlijk onmogelijk");
                }
                if (AantEigMetPureWaardestatusVerschil > 0)
                {
                    DhDbLog.LogWarning("CCPEREBO_RALLEBO_SPEC03", DhDbLogSeverity.Moderate, "BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString()
                    + " heeft " + AantEigMetPureWaardestatusVerschil.ToString() + " verschillen in waardestatus tussen zoekbare en gewone EIG-elementen in " + AantPureWaardestatusVerschil.ToString() + " EBOs");
                }
            }
        }


        /// <summary>
        /// Bepaalt voor een item de waarde, de waardestatus en de bereiken bij de huidige EBO
        /// </summary>
        private bool EvalueerEigDataVoorEbo(DhDbAlgObjectRec BoRec, DhDbAlgObjectRec[] EboDoRecRowREUSE, DhDbKlasseRec BotRec, DhDbEigenschapBasisInfo EigBasisInfo,
                                            bool AlleenZoekbareEigs,
                                            out string WaardeStr, out string WaardeStatusStr, out string BBereikStr, out string CBereikStr)
        {
            // All outputs start null, so on a false return they stay null and the caller's
            // concatenations treat them as empty.
            WaardeStr = null;
            WaardeStatusStr = null;
            BBereikStr = null;
            CBereikStr = null;

            int HisErfkLenPlus = 0;
            // Builds the item's inheritance chain for this EBO, limited to searchable properties
            // when AlleenZoekbareEigs is set. The value, status and ranges below are all read from
            // this array.
            DhDbEigenschapEvalInfo[] EigEvalInfoRowREUSE = DhDbMemDbpZoekLib.BepaalEigenschapErfKeten(HC.MemDbpManager, BoRec, EboDoRecRowREUSE, BotRec, EigBasisInfo.ItemRec,
                                                                    AlleenZoekbareEigs, false, null, null, ref HisErfkLenPlus);

            int Volgn0dia, Volgn0dib;
            // Volgn0dib is the chain index used for the status; a negative value means no such
            // entry.
            string WaardeEigWaardestatusStr = DhDbMemDbpZoekLib.EvalueerEigenschapWaardeVoorEboErfketen(EigEvalInfoRowREUSE, EigBasisInfo.EigenschapWaardenPuur, true, false, false, out Volgn0dia, out Volgn0dib);
            // ReferenceEquals compares identity, so only the returned sentinel instance itself
            // counts as an absent value, and then nothing is printed.
            bool mayprint = !object.ReferenceEquals(WaardeEigWaardestatusStr, "<afwezigwaarde>");
            if (mayprint)
            {
                // Null becomes <NULL>, the recipe sentinel (also compared by identity) becomes
                // <METH>, and any other value becomes its text in brackets, e.g. 12 gives [12].
                if (WaardeEigWaardestatusStr == null)
                    WaardeStr = "<NULL>";
                else if (object.ReferenceEquals(WaardeEigWaardestatusStr, "<receptwaarde>"))
                    WaardeStr = "<METH>";
                else
                    WaardeStr = "[" + WaardeEigWaardestatusStr + "]";

                // The check runs on the already formatted value, so it must use the bracketed and
                // <NULL> forms.
                bool skip = SKIP_MERK_ABSTRACT_OF_NULL && EigBasisInfo.ItemRec.Naam == "merk"
                    && (WaardeStr == "[Abstract]" || WaardeStr == "<NULL>");

                if (skip)
                {
                    mayprint = false;
                    WaardeStatusStr = null;
                }
                else
                {
                    if (PRINT_OOK_WAARDESTATUS)
                    {
                        // The status is the numeric enum value of the chain entry at Volgn0dib, or
                        // "-" when there is none.
                        if (Volgn0dib >= 0)
                            WaardeStatusStr = ((int)(EigEvalInfoRowREUSE[Volgn0dib].EigRec.Waardestatus())).ToString();
                        else
                            WaardeStatusStr = "-";
                    }
                    else
                    {
                        WaardeStatusStr = String.Empty;
                    }

                    // zoek in de erfketen het eerste b- en c-bereik
                    for (int i = 0; i < EigEvalInfoRowREUSE.Length; i++)
                    {
                        DhDbBereik EigBereik = EigEvalInfoRowREUSE[i].GeefBereik(false);
                        if (EigBereik != null)
                        {
                            if (BBereikStr == null)
                            {
                                DhBereik AandachtsBereik = EigBereik.GeefKatBereik(eBereikKategorie.DhBouwkundig);
                                if (AandachtsBereik != null)
                                {
                                    BBereikStr = DhDbBereik.BereikToString(AandachtsBereik, "b");
                                    if (CBereikStr != null) break;
                                }
                            }

                            if (CBereikStr == null)
                            {
                                DhBereik AandachtsBereik = EigBereik.GeefKatBereik(eBereikKategorie.DhCourant);
                                if (AandachtsBereik != null)
                                {
                                    CBereikStr = DhDbBereik.BereikToString(AandachtsBereik, "c");
                                    if (BBereikStr != null) break;
                                }
                            }
                        }
                    }
                }
            }

            // True means the caller writes a cell for this side; false leaves all outputs except
            // possibly WaardeStr null.
            return mayprint;
        }


    }
}

/*
 * Builds a per-class report of the objects whose brand matches a configured brand, one
 * tab-separated file per class in the log directory. RapporteerEbosVanMerk takes the property
 * items named "merk" and pairs each with the class GeefBot returns for it, by list position. It
 * deletes every old report for those classes before any new one is written.
 * RapporteerEbosVanMerkInBot then screens the L3DZ1 objects of one class. Objects with no brand or
 * more than one brand are logged as errors and counted in the shared ref counter. For matching
 * objects, it gathers the property and build items of the object and its parts into a title line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValleZa;
using DhDbData.MemoryDb;
using LorsaLin;
using DorviNo;

namespace DhDbData.HealthChecks
{
    internal class DhDbRpEbosVMerk
    {

        const string FILENAAM_RAPPORT_PREFIX  = "RAPPORT_EBOS_VAN_MERK_";
        const string FILENAAM_RAPPORT_POSTFIX = ".xls";

        internal Opdrachten.DhDbOpdrachtHealthCheck HC;
        internal DhDbRpEbosVMerk(Opdrachten.DhDbOpdrachtHealthCheck HC) { this.HC = HC; }

        internal void RapporteerEbosVanMerk(ref int AantError)
        {
            // The report reads the in-memory sets directly, so it refuses to run while
            // MemoryDatabase search mode is active.
            if (HC.MemDbpManager.ZOEKMODUS) throw new DhDbException("RPEBOSVMRK_RPEBOSVMRK_MEMDBZKMOD", DhDbLogSeverity.Fatal, "Functie mag niet als MemoryDatabase-zoekmodus actief is voor DB");

            string MerkStr = null;
            // A null or empty brand string stops the report with a fatal exception.
            if (String.IsNullOrEmpty(MerkStr)) throw new DhDbException("RPEBOSVMRK_RPEBOSVMRK_MISMERK", DhDbLogSeverity.Fatal, "Geen merk opgegeven in configfile");
            // Brand values read from objects are lowercased before they are compared, so this
            // lowercased copy makes the match case-insensitive.
            string MerkWerkStr = MerkStr.ToLower();
            DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRK_PARAM", DhDbLogSeverity.Debug, "Merk:[" + MerkStr + "]->[" + MerkWerkStr + "]");

            // Each returned item is a brand property item; its Id is the property key used for
            // every lookup in the per-class screen.
            List<DhDbItemRec> MerkItems = HC.MemDbpManager.ItemSet.GeefEigItemsMetZekereNaam("merk");

            int AantBot = MerkItems.Count;
            int AantBotGescreend = 0;

            // DotBotKlasses[i] belongs to MerkItems[i]; both loops below rely on the two lists
            // keeping the same order and length.
            List<DhDbKlasseRec> DotBotKlasses = new List<DhDbKlasseRec>(MerkItems.Count);
            int LnMerkItems = AantBot;
            for (int i = 0; i < LnMerkItems; i++)
            {
                DotBotKlasses.Add(MerkItems[i].GeefBot());
            }

            DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRK_EXPORT1", DhDbLogSeverity.Debug, "Ga rapporten genereren met maximaal #BOT=" + AantBot.ToString());
            string LogDirPad = DhDbFiler.GeefLogDirPad();
            // All old report files are removed first, because a class with no qualifying objects
            // writes no file and would otherwise leave an outdated one behind.
            for (int i = 0; i < AantBot; i++)
            {
                string BestandsNaam = FILENAAM_RAPPORT_PREFIX + DotBotKlasses[i].KlasseBasisRec.KlasseEnum.ToString() + FILENAAM_RAPPORT_POSTFIX;
                DhDbFiler.DeleteFile(DhDbFiler.PathCombine(LogDirPad, BestandsNaam), "oud rapport", "RPEBOSVMRK_RPEBOSVMRK_OLDRAP");
            }
            for (int i = 0; i < AantBot; i++)
            {
                // The result is true only when at least one object of the class passed the screen
                // and a file was written.
                bool IsGescreend = RapporteerEbosVanMerkInBot(DotBotKlasses[i], MerkItems[i], MerkWerkStr, ref AantError);
                if (IsGescreend) AantBotGescreend++;
            }
            DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRK_EXPORT2", DhDbLogSeverity.Debug, "Rapporten gegenereerd met #BOT=" + AantBotGescreend.ToString());
        }

        /// <summary>
        /// Returns true when a report file was written for this class. Every error found while
        /// screening objects adds one to AantError. The two maps are shared by all matching objects
        /// of the class, so each item appears once in the title line, keyed by its Guid.
        /// </summary>
        private bool RapporteerEbosVanMerkInBot(DhDbKlasseRec BotRec, DhDbItemRec MerkItemRec, string MerkWerkStr, ref int AantError)
        {
            bool ResultHodler = false;

            DhDbAlgObjectTypeRec AlgObjectTypeL3DZ1 = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DorviNo.DhDbAlgObjectTypeEnum.L3DZ1];
            // Only objects of object type L3DZ1 within this class are screened.
            DhDbKlasseEnAoTypeRec BotAoRec = BotRec.GeefKlasseEnAoTypeRec(AlgObjectTypeL3DZ1);

            Dictionary<Guid, DhDbItemRec> Eig_onder_tot_en_met_bdd_map = new Dictionary<Guid, DhDbItemRec>();
            Dictionary<Guid, DhDbItemRec> Beforfaitering_map = new Dictionary<Guid, DhDbItemRec>();

            List<DhDbAlgObjectRec> GescreendeBos = new List<DhDbAlgObjectRec>();
            if (BotAoRec.QOmvatAlgObjecten == null) { DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRKIB_BOTEMP", DhDbLogSeverity.Debug, "In BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " komen geen BO's voor"); }
            else
            {
                // The queue is circular with a head item: the walk starts at the head's Next and
                // stops when it comes back to the item that is its own QHead.
                for (DhDbQueueItem Q = BotAoRec.QOmvatAlgObjecten.Next; Q != Q.QHead; Q = Q.Next)
                {
                    DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)Q.Data;
                    bool Geschikt = true;
                    string BoStr = BoRec.MaakAlgObjStrMetType();

                    // Used as a set of lowercased brand values; the values are always null.
                    // Example: object "Abc" and a part "abc" give one key, "abc", so the count is
                    // 1.
                    Dictionary<String, Object> BoMerkenMap = new Dictionary<string, object>();

                    DhDbEigenschapKeyRec EIK = new DhDbEigenschapKeyRec(BoRec.Id, MerkItemRec.Id);
                    HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EIK, out DhDbEigenschapRec EigRec);
                    if (EigRec != null && EigRec.Waarde != null)
                    {
                        // Add cannot collide here, because the map is still empty at this point.
                        BoMerkenMap.Add(EigRec.Waarde.ToLower(), null);
                    }

                    for (int i = 0; i < BoRec.DeelobjectItemRelatieRow.Length; i++)
                    {
                        DhDbDeelobjectItemRelatieRec DoItemRel = BoRec.DeelobjectItemRelatieRow[i];
                        if (DoItemRel == null) // 20110117. Deze situatie kwam wel degelijk voor ;-)
                        {
                            // An unwired part relation makes the object unsuitable, but its brands
                            // are still collected, so brand errors are reported for it anyway.
                            Geschikt = false;
                        }
                        else
                        {
                            for (int j = 0; j < DoItemRel.QDeelobjectRelatieMemberSet.Count; j++)
                            {
                                // The part object is reached through the member's
                                // QHoortBijDeelobject head; its own brand property is looked up
                                // with the same brand item Id.
                                DhDbEigenschapKeyRec EIK3 = new DhDbEigenschapKeyRec(((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoItemRel.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data).Id, MerkItemRec.Id);
                                HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EIK3, out DhDbEigenschapRec EigRec3);
                                if (EigRec3 != null && EigRec3.Waarde != null)
                                {
                                    // The indexer is used instead of Add because a part may repeat
                                    // a brand that is already in the set.
                                    BoMerkenMap[EigRec3.Waarde.ToLower()] = null;
                                }
                            }
                        }
                    }
                    // No brand on the object or any of its parts counts as one error.
                    if (BoMerkenMap.Count == 0)
                    {
                        DhDbLog.LogError("RPEBOSVMRK_RPEBOSVMRKIB_NOMERK", DhDbLogSeverity.Error, BoStr + " heeft geen merk, pop=" + BoRec.Populariteit.ToString());
                        AantError++;
                    }
                    else if (BoMerkenMap.Count > 1)
                    {
                        // Lists the conflicting brands as "|a|b|" in the error text.
                        string MerkListeStr = "|";
                        foreach (KeyValuePair<String, Object> KVPair in BoMerkenMap)
                        {
                            MerkListeStr += KVPair.Key + "|";
                        }
                        DhDbLog.LogError("RPEBOSVMRK_RPEBOSVMRKIB_MULTMERK", DhDbLogSeverity.Error, BoStr + " heeft meerdere merken " + MerkListeStr + " pop=" + BoRec.Populariteit.ToString());
                        AantError++;
                    }
                    else // correct
                    {
                        // There is exactly one key here, so the loop simply takes it.
                        string MerkStr = null;
                        foreach (KeyValuePair<String, Object> KVPair in BoMerkenMap)
                        {
                            MerkStr = KVPair.Key;
                        }
                        bool Interessant = true;
                        if (MerkWerkStr != MerkStr)
                        {
                            Interessant = false;
                        }
                        // An object is kept only when its single brand equals the requested one
                        // and all of its part relations were present.
                        if (Interessant && (Geschikt))
                        {
                            GescreendeBos.Add(BoRec);

                            if (BoRec.QOmvatEigenschappen != null)
                            {
                                for (DhDbQueueItem QE2 = BoRec.QOmvatEigenschappen.Next; QE2 != QE2.QHead; QE2 = QE2.Next)
                                {
                                    DhDbItemRec EigItemRec2 = (DhDbItemRec)((DhDbEigenschapRec)QE2.Data).QHoortBijItem.QHead.Data;
                                    // The indexer is used because the map is shared by all objects
                                    // of this category. Properties from the
                                    // parts below use the indexer, because they may repeat items
                                    // already collected.
                                    Eig_onder_tot_en_met_bdd_map[EigItemRec2.Id] = EigItemRec2;
                                }
                            }
                            if (BoRec.QOmvatOpbouwItemRelaties != null)
                            {
                                for (DhDbQueueItem QE2 = BoRec.QOmvatOpbouwItemRelaties.Next; QE2 != QE2.QHead; QE2 = QE2.Next)
                                {
                                    DhDbItemRec OpbItemRec = (DhDbItemRec)((DhDbOpbouwItemRelatieRec)QE2.Data).QHoortBijItem.QHead.Data;
                                    // Only build relations whose item is of type Opbouw are
                                    // collected from the object itself; for parts the same type is
                                    // asserted instead.
                                    if (OpbItemRec.ItemType == DhDbItemType.Opbouw)
                                    {
                                        Beforfaitering_map[OpbItemRec.Id] = OpbItemRec;
                                    }
                                }
                            }

                            for (int i = 0; i < BoRec.DeelobjectItemRelatieRow.Length; i++)
                            {
                                DhDbDeelobjectItemRelatieRec DoItemRel = BoRec.DeelobjectItemRelatieRow[i];
                                if (DoItemRel != null) // elk relatie is behoorlijk bedraad, anders was hij al afgekeurd
                                {
                                    for (int j = 0; j < DoItemRel.QDeelobjectRelatieMemberSet.Count; j++)
                                    {
                                        DhDbAlgObjectRec BoRec3 = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoItemRel.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data;
                                        if (BoRec3.QOmvatEigenschappen != null)
                                        {
                                            for (DhDbQueueItem QE3 = BoRec3.QOmvatEigenschappen.Next; QE3 != QE3.QHead; QE3 = QE3.Next)
                                            {
                                                DhDbItemRec EigItemRec3 = (DhDbItemRec)((DhDbEigenschapRec)QE3.Data).QHoortBijItem.QHead.Data;
                                                Eig_onder_tot_en_met_bdd_map[EigItemRec3.Id] = EigItemRec3;
                                            }
                                        }
                                        if (BoRec3.QOmvatOpbouwItemRelaties != null)
                                        {
                                            for (DhDbQueueItem QE3 = BoRec3.QOmvatOpbouwItemRelaties.Next; QE3 != QE3.QHead; QE3 = QE3.Next)
                                            {
                                                DhDbItemRec OpbItemRec2 = (DhDbItemRec)((DhDbOpbouwItemRelatieRec)QE3.Data).QHoortBijItem.QHead.Data;
                                                DhDbLog.LogAssert(OpbItemRec2.ItemType == DhDbItemType.Opbouw, "RPEBOSVMRK_RPEBOSVMRKIB_OPBVRYREL");
                                                Beforfaitering_map[OpbItemRec2.Id] = OpbItemRec2;
                                            }
                                        }
                                    }
                                } // if DoItemRel != null
                            } // for i
                        } // if interessant
                    } // merk after checks
                } // for BosSet
                if (GescreendeBos.Count == 0)
                {
                    DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRKIB_NOBOS", DhDbLogSeverity.Debug, "In BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " komen geen BO's in aanmerking");
                }
                else
                {
                    ResultHodler = true; // Dat BOT is behandeld.
                    // Items are sorted by name so the column order does not depend on dictionary
                    // order.
                    List<DhDbItemRec> Eig_onder_tot_en_met_bdd_lijst = Eig_onder_tot_en_met_bdd_map.Values.ToList();
                    Eig_onder_tot_en_met_bdd_lijst.Sort(DhDbItemRec.CompareItemsOpNaam);

                    List<DhDbItemRec> Beforfaitering_lijst = Beforfaitering_map.Values.ToList();
                    Beforfaitering_lijst.Sort(DhDbItemRec.CompareItemsOpNaam);

                    // The counts logged are of distinct items after merging over all matching
                    // objects.
                    DhDbLog.LogTrace("RPEBOSVMRK_RPEBOSVMRKIB_STAT1", DhDbLogSeverity.Debug, "In BOT " + BotRec.KlasseBasisRec.KlasseEnum.ToString() + " komen #BO=" + GescreendeBos.Count.ToString() + " eventueel in aanmerking met #" + Eig_onder_tot_en_met_bdd_lijst.Count.ToString() + " EIGs en #" + Beforfaitering_map.Count.ToString() + " opbouw");

                    string LogDirPad = DhDbFiler.GeefLogDirPad();
                    string BestandsNaam = FILENAAM_RAPPORT_PREFIX + BotRec.KlasseBasisRec.KlasseEnum.ToString() + FILENAAM_RAPPORT_POSTFIX;
                    // The file is overwritten, not appended, and written in the system default
                    // encoding; despite the .xls suffix, the content is tab-separated text.
                    StreamWriter SWriter = new StreamWriter(DhDbFiler.PathCombine(LogDirPad, BestandsNaam), false, System.Text.Encoding.Default);
                    // Appending to a null string works in C#, so the first += produces just the
                    // first class name.
                    string TitelStr = null;

                    // Aanmaken titelregel
                    for (int i = 0; i < BotRec.OmvatDeelobjectKlassen.Length; i++)
                    {
                        DhDbKlasseRec DotRec = BotRec.OmvatDeelobjectKlassen[i];
                        // A tab goes before every class name except the first, so the line does
                        // not start with a separator.
                        if (i != 0)
                        {
                            TitelStr += "\t";
                        }
                        TitelStr += DotRec.KlasseBasisRec.KlasseEnum.ToString();
                    }

                    for (int i = 0; i < Eig_onder_tot_en_met_bdd_lijst.Count; i++)
                    {
                        DhDbItemRec Ei = Eig_onder_tot_en_met_bdd_lijst[i];
                        TitelStr += "\t" + Ei.Naam;
                    }
                    // The map and the list hold the same items, so their counts match.
                    for (int i = 0; i < Beforfaitering_map.Count; i++)
                    {
                        DhDbItemRec Op = Beforfaitering_lijst[i];
                        TitelStr += "\t" + Op.Naam;
                    }
                    SWriter.WriteLine(TitelStr);
                    if (SWriter != null) SWriter.Close();
                } // if # bos > 0
            }
            return ResultHodler;
        }              
    } // class
} // namespace

/*
 * Helper routines and types for a search session over a memory-database partition. They propagate
 * work-list EBOs up to the Bedrijf bot, derive EBO nesting levels, and move a bot's EBOs between
 * candidate and source status. They also choose the check for an upward transition and support
 * search dumps and plus-filter statistics. The marking routines share session state: the bot row,
 * the active-bot row and its count, and TotaalAantalNietBronEbos, which they raise or lower as
 * EBOs leave or enter a bot's source list. VulEboNestingHash works in two passes over a bot's main
 * EBO list, so top and bottom marks exist before any nesting walk starts.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using ValleZa;
using DhDbData.Kluis2;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        #region PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN
        /// <summary>
        /// Propagates up toward the Bedrijf bot from the EBOs in the propagation work list. It then
        /// calls MarkeerProductBedrijfRelaties(true) in every case, including when the work list
        /// was empty.
        /// </summary>
        private void PropageerUpNaarBedrijvenVoorOndiepOpbouwZoekenUp(DhDbPlusFilterCache PlusFilterCache)
        {
            // Shortage fixes the work-list size at entry; the loop below propagates only that many
            // entries, counted by position.
            int Shortage = PropagZkEboWorkList.Count;
            if (Shortage != 0)
            {
                // If the bot at position 3 of the bot row has status Leeg, or the
                // PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN switch is off, the whole work list
                // goes to WerkHelePropagatieWorkListWeg instead of being propagated.
                if (MemDbpZoekSessieBotRow[3].BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg
                 || !PROPAGEER_UP_NAAR_BEDRIJVEN_BIJ_OPBOUW_ZOEKEN)
                {
                    WerkHelePropagatieWorkListWeg();
                }
                else
                {
                    // These hold the class of the previous entry and what was looked up for it.
                    // The bot record, up mode and ZkUpOirRec are refreshed only when the class
                    // changes between consecutive entries. Because ZkBoKlasseEnum starts at
                    // Onbekend, the first entry of any other class triggers a lookup.
                    DhDbZkUpOirRec              ZkUpOirRec = null;
                    DhDbKlasseEnum              ZkBoKlasseEnum = DhDbKlasseEnum.Onbekend;
                    DhDbKlasseRec               BotKlasseRec = null;
                    DhDbPropagatieUpModus       PropagatieUpModus = DhDbPropagatieUpModus.Geen;
                    DhDbPropagatieWorkListCursor Cursor;
                    DhDbZkEboRec                ZkEboRec;
                    int                         i = 0;

                    for (ZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out Cursor); ZkEboRec != null; ZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(Cursor))
                    {
                        // Entries past the first Shortage are still walked by the cursor but not
                        // propagated; i is counted for every entry.
                        if (i < Shortage)
                        {
                            DhDbKlasseEnum EboBotKlasseEnum = ZkEboRec.ZkBoRec.KlasseEnum;
                            if (ZkBoKlasseEnum != EboBotKlasseEnum)
                            {
                                ZkBoKlasseEnum = EboBotKlasseEnum;
                                // The bot row is indexed by class value minus one.
                                BotKlasseRec = MemDbpZoekSessieBotRow[(int)ZkBoKlasseEnum - 1].BotRec;
                                PropagatieUpModus = MemDbpManager.KlasseSet.IsZoekOvergangToegestaanUpNaarBotBed(ZkBoKlasseEnum);
                                // Called once per class change with the new up mode. ZkUpOirRec is
                                // passed by ref, so the call may replace the record that the
                                // following entries share.
                                MaakZonodigZkUpOirRecVanAbstractBedrijf(true, PropagatieUpModus, ref ZkUpOirRec);
                            }

                            // A Geen mode means the step up to the Bedrijf bot is not allowed for
                            // this class, so the entry is skipped.
                            if (PropagatieUpModus != DhDbPropagatieUpModus.Geen) PropageerVirginUpVoorOnderEboUP(ZkEboRec, ZkUpOirRec, BotKlasseRec, DhDbPropagatieModus.UpNaarBotBed, PropagatieUpModus, null, PlusFilterCache);
                        }
                        i++;
                    }
                }
            }
            MarkeerProductBedrijfRelaties(true);
        }

        #endregion

        #region VulEboNestingHash
        /// <summary>
        /// Builds a DhDbEboNestingInfo for each EBO in the bot's main list, keyed by EBO Id. On an
        /// empty list it returns at once and leaves EboNestingHash as passed in. On an exception
        /// during the nesting walks it sets EboNestingHash to null, so callers must handle both
        /// outcomes.
        /// </summary>
        private static void VulEboNestingHash(DhDbMemDbpZoekSessieBot MemDbZoekSessieBot, ref Dictionary<System.Guid, DhDbEboNestingInfo> EboNestingHash)
        {
            int Shortage;

            Shortage = MemDbZoekSessieBot.MainZkEboRecList.Count;
            if (Shortage == 0) return;

            // The capacity is the EBO count because the first pass adds exactly one entry per EBO.
            EboNestingHash = new Dictionary<System.Guid, DhDbEboNestingInfo>(Shortage);
            const DhDbKlasseEnum BedrijfKlasseEnum = DhDbKlasseEnum.Bedrijf;

            {
                DhDbZkEboRec ZkEboRec;
                bool         HeeftGeenAancODirectAbstractBedrijfAlsOwner;
                bool         HeeftGeenAfhODirectAbstractBedrijfAlsOwner;

                for (DhDbZkEboRec MemDbZoekSessieBotEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; MemDbZoekSessieBotEboRec != null; MemDbZoekSessieBotEboRec = MemDbZoekSessieBotEboRec.Next as DhDbZkEboRec)
                {
                    DhDbEboNestingInfo DbEboNestingInfo = new DhDbEboNestingInfo();

                    // An EBO is marked top when none of its upper fiats has an owning EBO of class
                    // Bedrijf; fiats whose owner is null do not count.
                    HeeftGeenAancODirectAbstractBedrijfAlsOwner = true;
                    for (int i = 0; i < MemDbZoekSessieBotEboRec.BovenFiatSet.Count; i++)
                    {
                        AldeRenZkFiatRec BovenZkFiatRec = (AldeRenZkFiatRec)MemDbZoekSessieBotEboRec.BovenFiatSet.MemberRow[i];
                        ZkEboRec = (DhDbZkEboRec)BovenZkFiatRec.OwnerBovenEbo.Owner;
                        if (ZkEboRec != null)
                        {
                            if (ZkEboRec.ZkBoRec.KlasseEnum == BedrijfKlasseEnum)
                            {
                                HeeftGeenAancODirectAbstractBedrijfAlsOwner = false;
                                break;
                            }
                        }
                    }
                    if (HeeftGeenAancODirectAbstractBedrijfAlsOwner) DbEboNestingInfo.Markeer(DhDbEboNestingInfo.M_TOP_EBO);

                    // The same check on the lower fiats decides the bottom mark.
                    HeeftGeenAfhODirectAbstractBedrijfAlsOwner = true;
                    for (int i = 0; i < MemDbZoekSessieBotEboRec.OnderFiatSet.Count; i++)
                    {
                        AldeRenZkFiatRec OnderZkFiatRec = (AldeRenZkFiatRec)MemDbZoekSessieBotEboRec.OnderFiatSet.MemberRow[i];
                        ZkEboRec = (DhDbZkEboRec)OnderZkFiatRec.OwnerOnderEbo.Owner;
                        if (ZkEboRec != null)
                        {
                            if (ZkEboRec.ZkBoRec.KlasseEnum == BedrijfKlasseEnum)
                            {
                                HeeftGeenAfhODirectAbstractBedrijfAlsOwner = false;
                                break;
                            }
                        }
                    }
                    if (HeeftGeenAfhODirectAbstractBedrijfAlsOwner) DbEboNestingInfo.Markeer(DhDbEboNestingInfo.M_BOTTOM_EBO);

                    // Dictionary.Add throws on a duplicate Id, and this call is outside the try
                    // below, so such an exception leaves the method.
                    EboNestingHash.Add(MemDbZoekSessieBotEboRec.Id, DbEboNestingInfo);
                }
            }

            // These are the deepest levels reached by the downward and the upward walks; they are
            // compared after the walks.
            sbyte UpBotStapMax = 0;
            sbyte DownBotStapMax = 0;
            try
            {
                for (DhDbZkEboRec MemDbZoekSessieBotEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; MemDbZoekSessieBotEboRec != null; MemDbZoekSessieBotEboRec = MemDbZoekSessieBotEboRec.Next as DhDbZkEboRec)
                {
                    DhDbEboNestingInfo DbEboNestingInfo = EboNestingHash[MemDbZoekSessieBotEboRec.Id];
                    // Only the top and bottom bits choose the case; any other bits in Mark are
                    // masked off.
                    byte Mark = (byte)(DbEboNestingInfo.Mark & DhDbEboNestingInfo.M_TOP_AND_BOTTOM_EBO);
                    switch (Mark)
                    {
                        // An EBO that is both top and bottom has no nesting, so both its levels
                        // are 0.
                        case DhDbEboNestingInfo.M_TOP_AND_BOTTOM_EBO:
                            DbEboNestingInfo.DownNivo = 0;
                            DbEboNestingInfo.UpNivo = 0;
                            break;
                        // With neither mark, no walk is started from this EBO.
                        case 0:
                            break;
                        default:
                            // With only the top mark, a downward walk starts at level 0 and raises
                            // DownBotStapMax. With only the bottom mark, an upward walk starts at
                            // level 0 and raises UpBotStapMax.
                            if ((Mark & DhDbEboNestingInfo.M_TOP_EBO) != 0)
                            {
                                MemDbZoekSessieBotEboRec.BepaalNestingInBotStapDown(0, ref DownBotStapMax, EboNestingHash);
                            }
                            else
                            {
                                MemDbZoekSessieBotEboRec.BepaalNestingInBotStapUp(0, ref UpBotStapMax, EboNestingHash);
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Any exception during the walks is reported as a circular relation among EBOs,
                // and the whole hash is dropped so no partial levels are used.
                DhDbLog.LogWarning("MEMDBZS_VLEBNSTH_CIRKEL", DhDbLogSeverity.Assert, "Nesting-info van EBO\'s niet gerealiseerd wegens circulair verband van EBOs");
                EboNestingHash = null;
            }
            if (EboNestingHash != null)
            {
                // This runs only when the walks finished; a mismatch between the two maxima is
                // logged as an assertion, not thrown.
                DhDbLog.LogAssert(DownBotStapMax == UpBotStapMax, "MEMDBZS_VLEBNSTH_MAXNIVOS");
                DhDbLog.LogTrace("MEMDBZS_VLEBNSTH_MAXNIVO", DhDbLogSeverity.Timing, "Max EBO-nesting-nivo=" + DownBotStapMax.ToString());
            }
        }
        #endregion

        #region Markeer-routines

        /// <summary>
        /// Returns a bot's EBOs from source status to candidate status by clearing the active and
        /// source marks. When distances are recomputed after virgin propagation, it also sets both
        /// distances to byte.MaxValue.
        /// </summary>
        private void MaakEbosInBotKandidaat(bool DoeAlleenBronZkEboList, DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
        {
            DhDbZkEboRec LastZkEboRec;
            // With DoeAlleenBronZkEboList, the walk over the main list stops at the record reached
            // through BronZkEboRecList.Prev.Next, which is itself excluded. An empty source list
            // then makes the method a no-op, skipping the counter update and the Clear. Without
            // the flag LastZkEboRec is null and the whole main list is walked.
            if (DoeAlleenBronZkEboList)
            {
                if (MemDbZoekSessieBot.BronZkEboRecList.Count == 0) return;
                LastZkEboRec = MemDbZoekSessieBot.BronZkEboRecList.Prev.Next as DhDbZkEboRec;
            }
            else
            {
                LastZkEboRec = null;             
            }

            DhDbZkEboRec MemDbZoekSessieBotEboRec;
            for (MemDbZoekSessieBotEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; MemDbZoekSessieBotEboRec != LastZkEboRec; MemDbZoekSessieBotEboRec = MemDbZoekSessieBotEboRec.Next as DhDbZkEboRec)
            {
                MemDbZoekSessieBotEboRec.OnMarkeer(DhDbZkEboRec.M_DOWN_OR_UP_ACTIEF_OR_IS_BRON);
                if (ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
                {
                    MemDbZoekSessieBotEboRec.AfstandDown = byte.MaxValue;
                    MemDbZoekSessieBotEboRec.AfstandUp = byte.MaxValue;
                }
            }
            // The source count is added before Clear, so those EBOs count as non-source again; for
            // example, 4 source EBOs raise TotaalAantalNietBronEbos by 4 and leave an empty source
            // list.
            TotaalAantalNietBronEbos += MemDbZoekSessieBot.BronZkEboRecList.Count;
            MemDbZoekSessieBot.BronZkEboRecList.Clear();
        }

        /// <summary>
        /// Makes every EBO in the bot's main list a source EBO, with both distances set to 0 when
        /// distances are recomputed, and then copies the main list into the source list.
        /// </summary>
        private void MaakEbosInBotBron(DhDbMemDbpZoekSessieBot MemDbZoekSessieBot)
        {
            for (DhDbZkEboRec MemDbZoekSessieBotEboRec = MemDbZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; MemDbZoekSessieBotEboRec != null; MemDbZoekSessieBotEboRec = MemDbZoekSessieBotEboRec.Next as DhDbZkEboRec)
            {
                MemDbZoekSessieBotEboRec.OnMarkeer(DhDbZkEboRec.M_DOWN_OR_UP_ACTIEF_OR_IS_BRON);
                MemDbZoekSessieBotEboRec.Markeer(DhDbZkEboRec.M_IS_BRON);
                if (ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie)
                {
                    MemDbZoekSessieBotEboRec.AfstandDown = 0;
                    MemDbZoekSessieBotEboRec.AfstandUp = 0;
                }
            }
            // Only EBOs not yet in the source list stop counting as non-source. This uses the
            // source count from before the copy below: 10 main and 4 source EBOs lower the total
            // by 6.
            TotaalAantalNietBronEbos -= MemDbZoekSessieBot.MainZkEboRecList.Count - MemDbZoekSessieBot.BronZkEboRecList.Count;
            MemDbZoekSessieBot.MainZkEboRecList.CopyNaarOpenList(MemDbZoekSessieBot.BronZkEboRecList);
        }

        /// <summary>
        /// Needs exactly one active bot, of class AbstractBedrijf and holding EBOs, as the asserts
        /// check. Every other bot in the bot row that holds EBOs and is not AbstractBedrijf is
        /// appended to the active-bot row, and its EBOs become source EBOs. Returns true if at
        /// least one bot was added.
        /// </summary>
        private bool MaakEbosInBotsBronVoorBedrijfModus()
        {
            DhDbLog.LogAssert(this.AantActieveBot == 1, "MEMDBZS_MEIBBVBM_NACTBOT");
            DhDbLog.LogAssert(this.ActieveBotRow[0].BotRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.AbstractBedrijf, "MEMDBZS_MEIBBVBM_NQBOTBED");
            DhDbLog.LogAssert(this.ActieveBotRow[0].MainZkEboRecList.Count != 0, "MEMDBZS_MEIBBVBM_NBOTEBO");

            bool Result = false;
            for (int i = 0; i < this.MemDbpZoekSessieBotRow.Length; i++)
            {
                DhDbMemDbpZoekSessieBot MemDbpZoekSessieBot = this.MemDbpZoekSessieBotRow[i];
                DhDbZkEboRec MemDbZoekSessieBotEboRec;
                if (MemDbpZoekSessieBot.MainZkEboRecList.Count != 0 && MemDbpZoekSessieBot.BotRec.KlasseBasisRec.KlasseEnum != DhDbKlasseEnum.AbstractBedrijf)
                {
                    Result = true;
                    // New bots go after the existing active bots; with one active bot, the first
                    // one added lands at index 1.
                    this.ActieveBotRow[this.AantActieveBot] = MemDbpZoekSessieBot;
                    ++this.AantActieveBot;
                    for (MemDbZoekSessieBotEboRec = MemDbpZoekSessieBot.MainZkEboRecList.Next as DhDbZkEboRec; MemDbZoekSessieBotEboRec != null; MemDbZoekSessieBotEboRec = MemDbZoekSessieBotEboRec.Next as DhDbZkEboRec)
                    {
                        MemDbZoekSessieBotEboRec.OnMarkeer(DhDbZkEboRec.M_DOWN_OR_UP_ACTIEF_OR_IS_BRON);
                        MemDbZoekSessieBotEboRec.Markeer(DhDbZkEboRec.M_IS_BRON);
                        MemDbZoekSessieBotEboRec.AfstandUp = MemDbZoekSessieBotEboRec.AfstandDown;     //afstanden uit DOWN-propagatie zijn niet verdedigbaar voor UP, zet dus maar gelijk
                    }
                    MemDbpZoekSessieBot.MainZkEboRecList.CopyNaarOpenList(MemDbpZoekSessieBot.BronZkEboRecList);
                }
            }
            return Result;
        }
        #endregion


        #region ZoekOvergangToegestaanUp
        /// <summary>
        /// Flag set for the propagation direction; the Up values can be combined, and
        /// IsZoekOvergangToegestaanUp reads UpNaarBotBed and UpNaarProductBots together.
        /// </summary>
        [System.Flags]
        private enum DhDbPropagatieModus : byte
        {
            Geen                                     = 0,
            Down                                     = 1,
            UpNaarBotBed                             = 2,
            UpNaarProductBots                        = 4,
            SkipOnverplichteOirsBijUpNaarProductBots = 8,
        }

        /// <summary>
        /// Result of the transition checks; Geen means the upward step is not allowed.
        /// </summary>
        [System.Flags]
        internal enum DhDbPropagatieUpModus : byte
        {
            Geen                                 = 0,
            UpViaOpbouw                          = 1,
            UpNaarAbstractBedrijf                = 0x02,
        }

        /// <summary>
        /// Chooses the transition check for an upward step from a bot of the given class, and
        /// AbstractBedrijf never goes further up. Without UpNaarProductBots the Bedrijf-bot check
        /// is used, whatever else is set. With only UpNaarProductBots the product-bot check is
        /// used, and with both the combined check; for example, UpNaarBotBed|UpNaarProductBots
        /// (value 6) takes the last branch.
        /// </summary>
        private DhDbPropagatieUpModus IsZoekOvergangToegestaanUp(DhDbKlasseEnum OnderBotKlasseEnum, DhDbPropagatieModus PropagatieModus)
        {
            if (OnderBotKlasseEnum == DhDbKlasseEnum.AbstractBedrijf) return DhDbPropagatieUpModus.Geen;
            if ((PropagatieModus & DhDbPropagatieModus.UpNaarProductBots) == 0)
            {
                return MemDbpManager.KlasseSet.IsZoekOvergangToegestaanUpNaarBotBed(OnderBotKlasseEnum);
            }
            else if ((PropagatieModus & DhDbPropagatieModus.UpNaarBotBed) == 0)
            {
                return DhDbKlasseSet.IsZoekOvergangToegestaanUpNaarProductBot(OnderBotKlasseEnum);
            }
            else
            {
                return MemDbpManager.KlasseSet.IsZoekOvergangMogelijkUpNaarBedrijvenEnOfProducten(OnderBotKlasseEnum);
            }
        }
        #endregion


        #region MaakDbpStr
        /// <summary>
        /// Builds a message suffix from the partition index and the partition tag; index 2 gives "
        /// in DBP=2=" followed by KluisObjectNrTagDbZoek.
        /// </summary>
        private string MaakDbpStr(int DbPartitieIndex)
        {
            return " in DBP=" + DbPartitieIndex.ToString() + "=" + MemDbpManager.DBPartitie.KluisObjectNrTagDbZoek;
        }
        #endregion

        private struct sDhDbInputEigDieEboEigOverruled   //bij EigenschapType verschillend varieert de waarde
        {
            internal DhDbItemRec EigItemRec;
            internal object      Waarde;

            internal sDhDbInputEigDieEboEigOverruled(DhDbItemRec EigItemRec, object Waarde)
            {
                this.EigItemRec	= EigItemRec;
                this.Waarde		= Waarde;
            }
        }

        #region *******************************Info-dump********************************
        /// <summary>
        /// Holds the writers for one search dump. The EBO and relation files are always opened,
        /// node and branch files only on request, and hot variants only when there are hot EBOs.
        /// Writers that were not opened stay null, and every write and close in this class checks
        /// for that.
        /// </summary>
        internal class DhDbZoekDumpStreamWriters
        {
            internal System.IO.StreamWriter SwEbos;
            internal System.IO.StreamWriter SwRelaties;
            internal System.IO.StreamWriter SwKnopen;
            internal System.IO.StreamWriter SwTakken;

            internal System.IO.StreamWriter SwHotEbos;
            internal System.IO.StreamWriter SwHotRelaties;
            internal System.IO.StreamWriter SwHotKnopen;
            internal System.IO.StreamWriter SwHotTakken;

            /// <summary>
            /// Each file name is FilepadRapport plus a fixed tag plus RAPPORT_EXTENSIE. Files are
            /// overwritten, not appended, and use the system default encoding. The hot node and
            /// branch files need both flags.
            /// </summary>
            internal DhDbZoekDumpStreamWriters(string FilepadRapport, string RAPPORT_EXTENSIE, bool ErZijnHotEbos, bool MaakOokKnoopEnTakFilesBijZoekDump)
            {
                this.SwEbos = new System.IO.StreamWriter(FilepadRapport + "_EBO" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                this.SwRelaties = new System.IO.StreamWriter(FilepadRapport + "_REL" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                if(ErZijnHotEbos)
                {
                    this.SwHotEbos = new System.IO.StreamWriter(FilepadRapport + "_HEBO" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                    this.SwHotRelaties = new System.IO.StreamWriter(FilepadRapport + "_HREL" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                }

                if(MaakOokKnoopEnTakFilesBijZoekDump)
                {
                    this.SwKnopen = new System.IO.StreamWriter(FilepadRapport + "_KNP" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                    this.SwTakken = new System.IO.StreamWriter(FilepadRapport + "_TAK" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                }
                if(ErZijnHotEbos & MaakOokKnoopEnTakFilesBijZoekDump)
                {
                    this.SwHotKnopen = new System.IO.StreamWriter(FilepadRapport + "_HKNP" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                    this.SwHotTakken = new System.IO.StreamWriter(FilepadRapport + "_HTAK" + RAPPORT_EXTENSIE, false, System.Text.Encoding.Default);
                }
            }

            internal void Close()
            {
                CloseSw(this.SwEbos);
                CloseSw(this.SwRelaties);
                CloseSw(this.SwKnopen);
                CloseSw(this.SwTakken);
                CloseSw(this.SwHotEbos);
                CloseSw(this.SwHotRelaties);
                CloseSw(this.SwHotKnopen);
                CloseSw(this.SwHotTakken);
            }

            /// <summary>
            /// Writes a shared section line to the EBO and relation files and their hot versions,
            /// but not to the node or branch files.
            /// </summary>
            internal void Sectie1WriteLine(string OutStr)
            {
                this.SwEbos.WriteLine(OutStr);
                this.SwRelaties.WriteLine(OutStr);
                if (this.SwHotEbos != null) this.SwHotEbos.WriteLine(OutStr);
                if (this.SwHotRelaties != null) this.SwHotRelaties.WriteLine(OutStr);
            }

            /// <summary>
            /// Sw1 gets the line whenever it is open; Sw2 gets it only when ConditieSw2 holds and
            /// Sw2 is open.
            /// </summary>
            internal void Writeline(string OutStr, System.IO.StreamWriter Sw1, bool ConditieSw2, System.IO.StreamWriter Sw2)
            {
                if (Sw1 != null) Sw1.WriteLine(OutStr);
                if (ConditieSw2)
                {
                    if (Sw2 != null) Sw2.WriteLine(OutStr);
                }
            }

            private void CloseSw(System.IO.StreamWriter Sw)
            {
                if (Sw != null) Sw.Close();
            }
        }
        #endregion

        #region **************************xFilterCache***************************

        //++++++++++++++++++++++++++++++++++++++++++++++++xFilterStatistieken++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        internal enum eDhDbPlusFilterMatchBepalend : int
        {
            Onbepaald,
            KfboEigInvalid,
            EboZonderEig,
            EboEigMetRecept,
            EboEigWaarde,
            EboEigDynBereik,
            EboCBereik,
            EboBBereik,
            EboEigLeeg,
            InputEigWaarde,
        }

        /// <summary>
        /// Counts plus-filter match results for one KFBO, per direction, per EBO and per property,
        /// plus per-property no-match counts for downward matching.
        /// </summary>
        internal class DhDbPlusFilterStatistieken
        {
            internal Guid KfboId;
            internal bool ViaFbo;

            internal int  AantFilterendeKfboEigs;

            internal int AantMatchEboDown;
            internal int AantNoMatchEboDown;
            internal int AantMatchEigDown;
            internal int AantNoMatchEigDown;
            internal int AantMatchEboUp;
            internal int AantNoMatchEboUp;
            internal int AantMatchEigUp;
            internal int AantNoMatchEigUp;
            internal int AantEigOpDisk;

            internal List<DhDbTellerPerKfboEig> AantNoMatchEigDownPerEig;

            internal class DhDbTellerPerKfboEig
            {
                internal DhDbEigenschapRec KfboEigRec;
                internal int			   Teller;

                internal DhDbTellerPerKfboEig(DhDbEigenschapRec KfboEigRec)
                {
                    this.KfboEigRec = KfboEigRec;
                }
            }

            internal DhDbPlusFilterStatistieken(Guid KfboId, bool ViaFbo)
            {
                this.KfboId = KfboId;
                this.ViaFbo = ViaFbo;
            }

            /// <summary>
            /// Downward calls must number the filtering properties in order. A number equal to the
            /// list length appends a new counter, a smaller one reuses an existing counter, and a
            /// larger one fails the assertion. Numbers 0, 1, 0 give two counters, the first one
            /// used twice. Properties on disk are counted in both directions.
            /// </summary>
            internal void UpdateVoor1EigMatching(bool Match, bool PropageerUp, bool EigOpDisk, int FilterendeEigInKfboVolgNr, DhDbEigenschapRec KfboEigRec)
            {
                if (PropageerUp)
                {
                    if (Match) this.AantMatchEigUp++; else this.AantNoMatchEigUp++;
                }
                else
                {
                    if (this.AantNoMatchEigDownPerEig == null) this.AantNoMatchEigDownPerEig = new List<DhDbTellerPerKfboEig>();
                    DorviNo.DhDbLog.LogAssert(FilterendeEigInKfboVolgNr <= this.AantNoMatchEigDownPerEig.Count, "MEMDBZSPFS_UPDV1EIGM_LISTLEN");
                    if (FilterendeEigInKfboVolgNr == this.AantNoMatchEigDownPerEig.Count) this.AantNoMatchEigDownPerEig.Add(new DhDbTellerPerKfboEig(KfboEigRec));
                    if (Match) this.AantMatchEigDown++; else { this.AantNoMatchEigDown++; AantNoMatchEigDownPerEig[FilterendeEigInKfboVolgNr].Teller++; }
                }
                if (EigOpDisk) this.AantEigOpDisk++;
            }

            /// <summary>
            /// AantFilterendeKfboEigs is set exactly when every filtering property was processed; a
            /// partial run can only raise it. With 3 stored, a partial run of 2 keeps 3 and a full
            /// run of 4 sets 4.
            /// </summary>
            internal void UpdateVoorHeleKfboOpEboMatching(bool Match, bool PropageerUp, int AantVerwerkteFilterendeKfboEigs, bool AlleFilterendeKfboEigsZijnVerwerkt)
            {
                if (PropageerUp)
                {
                    if (Match) this.AantMatchEboUp++; else this.AantNoMatchEboUp++;
                }
                else
                {
                    if (Match) this.AantMatchEboDown++; else this.AantNoMatchEboDown++;
                }
                if (AlleFilterendeKfboEigsZijnVerwerkt)
                {
                    this.AantFilterendeKfboEigs = AantVerwerkteFilterendeKfboEigs;
                }
                else
                {
                    if (AantVerwerkteFilterendeKfboEigs > this.AantFilterendeKfboEigs) this.AantFilterendeKfboEigs = AantVerwerkteFilterendeKfboEigs;
                }
            }

            /// <summary>
            /// Checks the counts only for directions in which some EBO was processed. Downward,
            /// with DOE_ALLE_KFBO_EIGS set, every EBO evaluates every filtering property, so 3
            /// properties over 5 EBOs must give 15 property results. No property match implies no
            /// EBO match, and EBO and property no-matches must be both zero or both nonzero.
            /// Upward, only the last two checks apply.
            /// </summary>
            internal void ControleerConsistentie()
            {
                int AantVerwerkteEbosDown = this.AantMatchEboDown + this.AantNoMatchEboDown;
                int AantVerwerkteEbosUp = AantMatchEboUp + AantNoMatchEboUp;

                bool SubSetIsDownPropagatie = (AantVerwerkteEbosDown != 0);
                bool SubSetIsUpPropagatie = AantVerwerkteEbosUp != 0;

                if (SubSetIsDownPropagatie)
                {
                    if (DOE_ALLE_KFBO_EIGS) DorviNo.DhDbLog.LogAssert(this.AantFilterendeKfboEigs*AantVerwerkteEbosDown == this.AantMatchEigDown + this.AantNoMatchEigDown, "MEMDBZSPFS_CONCON_DNALLCHECK");
                    if (this.AantMatchEigDown == 0) DorviNo.DhDbLog.LogAssert(this.AantMatchEboDown == 0, "MEMDBZSPFS_CONCON_DN0EIGMNEBOM");
                    DorviNo.DhDbLog.LogAssert((this.AantNoMatchEboDown == 0) == (this.AantNoMatchEigDown == 0), "MEMDBZSPFS_CONCON_DN0EIGNMNEBONM");
                }
                if (SubSetIsUpPropagatie)
                {
                    if (this.AantMatchEigUp == 0) DorviNo.DhDbLog.LogAssert(this.AantMatchEboUp == 0, "MEMDBZSPFS_CONCON_UP0EIGMNEBOM");
                    DorviNo.DhDbLog.LogAssert((this.AantNoMatchEboUp == 0) == (this.AantNoMatchEigUp == 0), "MEMDBZSPFS_CONCON_UP0EIGNMNEBONM");
                }

            }

            /// <summary>
            /// Returns compact one-line text. It always holds the KFBO id, ViaFBO and the property
            /// count. Down counters follow, with per-property no-match counts written as item
            /// id:count pairs between bars. Up counters include properties on disk.
            /// </summary>
            internal string ToStringKort(bool DownInfo, bool UpInfo)
            {
                string Result = "KFBO=" + this.KfboId.ToString() + ",ViaFBO=" + DhDbTools.Bool2String(this.ViaFbo) + ",#FE=" + this.AantFilterendeKfboEigs.ToString();
                if (DownInfo)
                {
                    Result += ",#MEBD=" + this.AantMatchEboDown.ToString() + ",#NMEBD=" + this.AantNoMatchEboDown.ToString() + ",#MEGD=" + this.AantMatchEigDown.ToString() + ",#NMEGD=" + this.AantNoMatchEigDown.ToString();
                    Result += ",#NMEGD/EG=|";
                    if (this.AantNoMatchEigDownPerEig != null)
                    {
                        foreach (DhDbTellerPerKfboEig TellerPerEig in this.AantNoMatchEigDownPerEig) Result += ((DhDbItemRec)TellerPerEig.KfboEigRec.QHoortBijItem.QHead.Data).Id.ToString() + ":" + TellerPerEig.Teller.ToString() + "|";
                    }
                    else
                    {
                        // Fixed placeholder written when no downward per-property counter list was
                        // created.
                        Result += "quatano|";
                    }
                }
                if (UpInfo)
                {
                    Result += ",#MEBU=" + this.AantMatchEboUp.ToString() + ",#NMEBU=" + this.AantNoMatchEboUp.ToString() + ",#MEGU=" + this.AantMatchEigUp.ToString() + ",#NMEGU=" + this.AantNoMatchEigUp.ToString() + ",#EOD=" + this.AantEigOpDisk.ToString();
                }
                return Result;
            }

        }
        #endregion
    }
}

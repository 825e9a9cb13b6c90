/*
 * Turns the state of an in-memory database search session into result lists and keeps that
 * session's working structures in order. Per EBO it emits deelobject results, optional
 * fiatteerders and marks on items and parent objects, then closes each result list with Guid.Empty
 * sentinel entries. A static propagation work list of ZkEbo records is consumed through a cursor
 * that regroups the consumed records, per class, into each bot's MainZkEboRecList. Search records
 * live in static reuse lists, and an object's Mark holds its 1-based position in such a list. Bot
 * statuses and the ActieveBotRow/AantActieveBot pair are recomputed after propagation and when
 * criteria are applied.
 */
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using DhDbData.Kluis2;
using System;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        /// <summary>
        /// Adds AantDeelobjectTypen entries to DoZoekRes, one per deelobject type and in type-index
        /// order, incrementing AantDo for each. It can also mark deelobjects with their parents and
        /// mark searchable items. When FiatteerdersRes is given and the EBO has Mark bit 16, it
        /// adds at most one fiatteerder and increments AantFiats.
        /// </summary>
        private void LeverEboZoekResultaatOp(
          DhDbKlasseRec BotRec,
          DhDbZkEboRec ZkEboRec,
          byte BoPopulariteit,
          List<DhDbZkDoZoekResultaat> DoZoekRes,
          List<Guid> FiatteerdersRes,
          ref int AantDo,
          ref int AantFiats,
          bool MarkeerOuderDos,
          List<DhDbAlgObjectRec> MarkedAoList,
          int[] OuderDoRootIndexRow,
          bool MarkeerZoekbareItems,
          List<DhDbItemRec> MarkedItemList,
          string DbpStr)
        {
            // Narrows the item-marking request by popularity. After build-up searching has
            // started, an EBO with Mark bit 16 passes up to 92 except 90; otherwise only up to 89
            // passes. For example, 91 passes only in the first case, and 90 never passes.
            if (MarkeerZoekbareItems)
                MarkeerZoekbareItems &= ZoekSessie.BegonnenMetOpbouwZoeken && (ZkEboRec.Mark & 16) != 0 ? BoPopulariteit <= 92 && BoPopulariteit != 90 : BoPopulariteit <= 89;
            DhDbAlgObjectRec boRec = ZkEboRec.ZkBoRec.BoRec;
            // Bit 8192 on the object records that its items were already marked, so each object is
            // processed once. Only classes with a nonzero AantalEigenschapEisItems have items
            // worth marking.
            if (MarkeerZoekbareItems && BotRec.AantalEigenschapEisItems != 0U && (boRec.Mark & 8192U) == 0U)
            {
                DhDbMemDbpZoekSessie.MarkeerZoekbareItemsVoorAlgObject(boRec, BotRec, MarkedItemList);
                boRec.Markeer(8192, MarkedAoList);
            }
            DhDbKlasseBasisRec klasseBasisRec = BotRec.KlasseBasisRec;
            // Slot 3 of the shared scratch row is reused: after GeefEboBijEboNr, EboDoRecRow holds
            // the deelobject record for each type index of this EBO, and the loop below reads it
            // straight away.
            DhDbEboHandlingKladblok reuseKladblok = DhDbMemDbpZoekSessie.EboHandlingReuseKladblokRow[3];
            boRec.GeefEboBijEboNr(ZkEboRec.EboNr, reuseKladblok.EboDoRecRow);
            for (int index = 0; index < klasseBasisRec.AantDeelobjectTypen; ++index)
            {
                DhDbKlasseRec deelobjectKlasRec = BotRec.OmvatDeelobjectKlassen[index];
                DhDbAlgObjectRec dbAlgObjectRec = reuseKladblok.EboDoRecRow[index];
                DhDbZkDoZoekResultaat zkDoZoekResultaat = new DhDbZkDoZoekResultaat(dbAlgObjectRec.Id, dbAlgObjectRec.Populariteit);
                DoZoekRes.Add(zkDoZoekResultaat);
                ++AantDo;
                // Updates the parent-search marks for this deelobject, using the per-type-index
                // entry in OuderDoRootIndexRow.
                if (MarkeerOuderDos)
                    DhDbMemDbpZoekSessie.MarkeerDoEnOudersVoorOuderZoeken(dbAlgObjectRec, index, MarkedAoList, OuderDoRootIndexRow);
                // Uses the same once-per-object rule as the BO record above, but checks the
                // deelobject's own class for property-requirement items.
                if (MarkeerZoekbareItems && deelobjectKlasRec.AantalEigenschapEisItems != 0U && (dbAlgObjectRec.Mark & 8192U) == 0U)
                {
                    DhDbMemDbpZoekSessie.MarkeerZoekbareItemsVoorAlgObject(dbAlgObjectRec, deelobjectKlasRec, MarkedItemList);
                    dbAlgObjectRec.Markeer(8192, 9728, MarkedAoList);
                }
            }
            // Fiatteerders are only gathered when the caller passed a result list and the EBO
            // carries Mark bit 16.
            if (FiatteerdersRes == null || (ZkEboRec.Mark & 16) == 0)
                return;
            DhDbLog.LogAssert(ZkEboRec.BovenFiatSet.Count != 0, "MEMDBZS_LBOZRES_BOVFIAT");
            DhDbLog.LogAssert(ZkEboRec.ZkBoRec.KlasseEnum != DhDbKlasseEnum.BedrijfHistorie, "MEMDBZS_LBOZRES_BOTISBED");
            DhDbAlgObjectRec boZkFiatRec1 = (DhDbAlgObjectRec) null;
            DhDbAlgObjectRec boZkFiatRec2 = (DhDbAlgObjectRec) null;
            // Only fiat records whose OwnerBovenEbo has no owner are considered. Across their
            // OrSet entries, the first default relation supplies candidate 1 and the first
            // non-default relation supplies candidate 2. Any further candidate of either kind is
            // only traced and does not affect the result.
            for (int index = 0; index < ZkEboRec.BovenFiatSet.Count; ++index)
            {
                AldeRenZkFiatRec bovenFiatSet = (AldeRenZkFiatRec) ZkEboRec.BovenFiatSet.MemberRow[index];
                if (bovenFiatSet.OwnerBovenEbo.Owner == null)
                {
                    for (int elementIndex = 0; elementIndex < bovenFiatSet.OrSet.Count; ++elementIndex)
                    {
                        AldeRenOpbouwRelatieRec element = bovenFiatSet.OrSet.ElementRow[elementIndex];
                        // OrSet rows can hold null slots, which are skipped.
                        if (element != null)
                        {
                            // The candidate object is the head record of the relation's
                            // QHoortBijOnderBouwobject queue.
                            DhDbAlgObjectRec data = (DhDbAlgObjectRec) element.QHoortBijOnderBouwobject.QHead.Data;
                            string str1;
                            if (element.IsDefault)
                            {
                                if (boZkFiatRec1 == null)
                                {
                                    boZkFiatRec1 = data;
                                    // Storing the first default candidate skips the trace below;
                                    // the trace is only reached for a second default.
                                    continue;
                                }
                                string str2 = data.MaakAlgObjStrMetType();
                                string str3 = boZkFiatRec1.MaakAlgObjStrMetType();
                                str1 = boRec.MaakAlgObjStrMetType();
                                DhDbLog.LogTrace("MEMDBZS_LBOZRES_MLTDFFIAT", DhDbLogSeverity.Trace, "In zoekresultaat zijn " + str2 + " en " + str3 + " beide default-fiatteerders voor een EBO van " + str1 + DbpStr);
                            }
                            else if (boZkFiatRec2 == null)
                            {
                                boZkFiatRec2 = data;
                            }
                            else
                            {
                                string str4 = data.MaakAlgObjStrMetType();
                                string str5 = boZkFiatRec2.MaakAlgObjStrMetType();
                                str1 = boRec.MaakAlgObjStrMetType();
                                DhDbLog.LogTrace("MEMDBZS_LBOZRES_MLTNDFFIAT", DhDbLogSeverity.Trace, "In zoekresultaat zijn " + str4 + " en " + str5 + " beide non-default-fiatteerders voor een EBO van " + str1 + DbpStr);
                            }
                        }
                    }
                }
            }
            // BepaalPivotFiatRecord chooses between the two candidates, either of which may be
            // null. A null result adds nothing and leaves AantFiats unchanged.
            DhDbAlgObjectRec fiatRec = DhDbMemDbpZoekLib.BepaalPivotFiatRecord(boZkFiatRec1, boZkFiatRec2);
            if (fiatRec == null)
                return;
            FiatteerdersRes.Add(fiatRec.Id);
            ++AantFiats;
        }

        /// <summary>
        /// Walks the object's property queue and gives Mark bit 2 to each item reached through a
        /// property with EigVlaggen bit 1. Items already holding bit 2, or belonging to another
        /// class than AoKlasRec, are skipped. Marked items are collected in MarkedItemList.
        /// </summary>
        private static void MarkeerZoekbareItemsVoorAlgObject(
          DhDbAlgObjectRec AoRec,
          DhDbKlasseRec AoKlasRec,
          List<DhDbItemRec> MarkedItemList)
        {
            // The queue is circular: the walk starts at the head's Next and stops on reaching an
            // element that is its own queue head.
            for (DhDbQueueItem next = AoRec.QOmvatEigenschappen.Next; next != next.QHead; next = next.Next)
            {
                DhDbEigenschapRec data = (DhDbEigenschapRec) next.Data;
                if ((data.EigVlaggen & 1) != 0)
                {
                    DhDbItemRec data1 = (DhDbItemRec) data.QHoortBijItem.QHead.Data;
                    if ((data1.Mark & 2) == 0 && data1.HoortBijKlasse == AoKlasRec)
                        data1.Markeer((ushort) 2, MarkedItemList);
                }
            }
        }

        /// <summary>
        /// Marks a deelobject with bit 512 and climbs its QHoortBijBoomouder chain, giving unmarked
        /// ancestors bit 1024. It keeps, per type index, the MarkedDoList position of the highest
        /// newly marked ancestor, or -2. Example: with the entry at -1 and chain DO → P1 → P2, P1
        /// takes position k and P2 takes k+1, so the entry becomes k+1.
        /// </summary>
        private static void MarkeerDoEnOudersVoorOuderZoeken(
          DhDbAlgObjectRec DoRec,
          int DotIndex,
          List<DhDbAlgObjectRec> MarkedDoList,
          int[] OuderDoRootIndexRow)
        {
            // The entry can be -1, -2 or a position in MarkedDoList; only -1 lets a new position
            // be stored.
            int num1 = OuderDoRootIndexRow[DotIndex];
            // 1536 is 512|1024: the object has not been marked yet, either as a deelobject itself
            // or as an ancestor.
            if ((DoRec.Mark & 1536U) == 0U)
            {
                // -2 stays if the object has no parent at all, and the entry is then set to -2.
                int num2 = -2;
                DoRec.Markeer(512U, MarkedDoList);
                for (DhDbQueueItem qhoortBijBoomouder = DoRec.QHoortBijBoomouder; qhoortBijBoomouder != null; qhoortBijBoomouder = ((DhDbAlgObjectRec) qhoortBijBoomouder.QHead.Data).QHoortBijBoomouder)
                {
                    DhDbAlgObjectRec data = (DhDbAlgObjectRec) qhoortBijBoomouder.QHead.Data;
                    if ((data.Mark & 1536U) == 0U)
                    {
                        // Count is read before Markeer, so it gives the list position the parent
                        // is about to take.
                        num2 = MarkedDoList.Count;
                        data.Markeer(1024U, MarkedDoList);
                    }
                    else
                    {
                        // The climb stops at the first ancestor that is already marked; -1 leaves
                        // the entry as it is.
                        num2 = -1;
                        // 3584 is 512|1024|2048. Bit 2048 is added only when the type already has
                        // a stored position and this ancestor has bit 1024 alone. In the earlier
                        // example, a second DO under P1 would give P1 bit 2048.
                        if (num1 < 0 || (data.Mark & 3584U) != 1024U)
                            break;
                        data.Markeer(2048U);
                        break;
                    }
                }
                // A completed climb records the top ancestor's position only when the entry was
                // -1. A completed climb with any other entry sets it to -2, and so does a climb
                // with no parents.
                if (num2 >= 0 && num1 == -1)
                    OuderDoRootIndexRow[DotIndex] = num2;
                else if (num2 != -1)
                    OuderDoRootIndexRow[DotIndex] = -2;
            }
            else
            {
                // The object already carries bit 512 as a deelobject, so nothing changes.
                if ((DoRec.Mark & 512U) != 0U)
                    return;
                DoRec.Markeer(512U);
                DoRec.OnMarkeer(3072U);
                // The object was marked earlier only as an ancestor. If it is exactly the record
                // stored as this type's root position, the entry is set to -2.
                if (num1 < 0 || !object.ReferenceEquals((object) MarkedDoList[num1], (object) DoRec))
                    return;
                OuderDoRootIndexRow[DotIndex] = -2;
            }
        }

        /// <summary>
        /// Closes a result block. It first appends a Bot entry counting BoZoekRes, OuderDos and
        /// ZoekbareItems, then a Bo entry counting DoZoekRes, plus FiatteerdersRes when that list
        /// exists. Finally it appends Guid.Empty sentinels to each list that exists.
        /// </summary>
        private static void ZoekResultaatNetjesAfsluiten(
          DhDbDatabaseZoekResultaat DatabaseZoekResultaat)
        {
            // OuderDos and ZoekbareItems are optional; a missing list counts as 0 and gets no
            // sentinel.
            int num1 = DatabaseZoekResultaat.OuderDos != null ? DatabaseZoekResultaat.OuderDos.Count : 0;
            int num2 = DatabaseZoekResultaat.ZoekbareItems != null ? DatabaseZoekResultaat.ZoekbareItems.Count : 0;
            // All counts are taken before any sentinel is added, so they exclude the entries
            // appended below.
            DhDbZkBotZoekResultaat botZoekResultaat = new DhDbZkBotZoekResultaat(DatabaseZoekResultaat.BoZoekRes.Count, num1, num2);
            DatabaseZoekResultaat.BotZoekRes.Add(botZoekResultaat);
            if (DatabaseZoekResultaat.FiatteerdersRes == null)
            {
                DhDbZkBoZoekResultaat boZoekResultaat = new DhDbZkBoZoekResultaat(DatabaseZoekResultaat.DoZoekRes.Count);
                DatabaseZoekResultaat.BoZoekRes.Add(boZoekResultaat);
            }
            else
            {
                DhDbZkBoMetFiatZoekResultaat metFiatZoekResultaat = new DhDbZkBoMetFiatZoekResultaat(DatabaseZoekResultaat.DoZoekRes.Count, DatabaseZoekResultaat.FiatteerdersRes.Count);
                DatabaseZoekResultaat.BoZoekRes.Add((DhDbZkBoZoekResultaat) metFiatZoekResultaat);
                DatabaseZoekResultaat.FiatteerdersRes.Add(Guid.Empty);
            }
            // One sentinel instance, with Guid.Empty and popularity 255, is shared by DoZoekRes
            // and OuderDos.
            DhDbZkDoZoekResultaat zkDoZoekResultaat2 = new DhDbZkDoZoekResultaat(Guid.Empty, byte.MaxValue);
            DatabaseZoekResultaat.DoZoekRes.Add(zkDoZoekResultaat2);
            if (DatabaseZoekResultaat.OuderDos != null)
                DatabaseZoekResultaat.OuderDos.Add(zkDoZoekResultaat2);
            if (DatabaseZoekResultaat.ZoekbareItems == null)
                return;
            DhDbZkItemZoekResultaat itemZoekResultaat = new DhDbZkItemZoekResultaat(Guid.Empty);
            DatabaseZoekResultaat.ZoekbareItems.Add(itemZoekResultaat);
        }

        /// <summary>
        /// Closes a soort-do set with an Abstract-class Bot entry that holds the DoSoortDoRes
        /// count. It then appends a Guid.Empty sentinel whose two byte fields are 255.
        /// </summary>
        private static void SoortDoSetVoorEigItemResultaatNetjesAfsluiten(
          DhDbDatabaseSoortDoSet DatabaseSoortDoSet)
        {
            DhDbBotSoortDoSetInZoekResultaat soortDoSetInZoekResultaat = new DhDbBotSoortDoSetInZoekResultaat(DhDbKlasseEnum.Abstract, DatabaseSoortDoSet.DoSoortDoRes.Count);
            DatabaseSoortDoSet.BotSoortDoRes.Add(soortDoSetInZoekResultaat);
            DhDbSoortDoInZoekResultaat soortDoInZoekResultaat = new DhDbSoortDoInZoekResultaat(Guid.Empty, byte.MaxValue, byte.MaxValue);
            DatabaseSoortDoSet.DoSoortDoRes.Add(soortDoInZoekResultaat);
        }

        private void DoeVirginSpeciaalCriterium()
        {
            for (int index = 0; index < MemDbpZoekSessieBotRow.Length; ++index)
            {
                DhDbMemDbpZoekSessieBot botZoekSessie = MemDbpZoekSessieBotRow[index];
                // Only bots still in Virgin change. They become VirginMetCriteria when
                // AlleDeelobjectTypenDoorDoirsGebruikt holds, and Leeg otherwise.
                if (botZoekSessie.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
                    botZoekSessie.BotZoekStatus = !botZoekSessie.BotRec.AlleDeelobjectTypenDoorDoirsGebruikt ? DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg : DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria;
            }
        }

        /// <summary>
        /// Gets or creates the EBO through VoegToeEbo and flags it once per direction: bit 2 for
        /// Down, bit 4 for both up modes. On first flagging it sets a distance from ParentEbo and
        /// queues the EBO on the static work list, unless bit 1 is set.
        /// </summary>
        private DhDbZkEboRec MarkeerEboEnZetEboInVirginPropagatieWorkList(
          DhDbZkBoRec ZkBoRec,
          ushort EboNr,
          DhDbMemDbpZoekSessie.DhDbPropagatieModus PropagatieModus,
          DhDbZkEboRec ParentEbo)
        {
            bool flag1 = PropagatieModus == DhDbMemDbpZoekSessie.DhDbPropagatieModus.Down;
            bool flag2 = PropagatieModus == DhDbMemDbpZoekSessie.DhDbPropagatieModus.UpNaarBotBed;
            bool IsNew;
            DhDbZkEboRec ebo = ZkBoRec.VoegToeEbo(EboNr, true, out IsNew);
            ushort Flag;
            if (flag1)
                Flag = (ushort) 2;
            else
                Flag = (ushort) 4;
            if ((ebo.Mark & Flag) == (ushort) 0)
            {
                ebo.Markeer(Flag);
                // With Mark bit 1 set, the EBO gets the direction flag but no distance and no
                // place in the work list.
                if ((ebo.Mark & 1) == (ushort) 0)
                {
                    if (flag1)
                    {
                        // Down propagation expects an EBO that already existed before this call.
                        DhDbLog.LogAssert(!IsNew, "MEMDBZS_MEZEIPWL_DNEXIST");
                        ebo.AfstandDown = (byte) ((uint) ParentEbo.AfstandDown + 1U);
                    }
                    else
                    {
                        // An EBO created during up propagation is taken out of
                        // ZkEboFamilieDownListREUSE.
                        if (IsNew)
                            ebo.VerwijderUitList(DhDbZkEboRec.ZkEboFamilieDownListREUSE);
                        // UpNaarBotBed measures from the parent's down distance; the other up mode
                        // measures from the parent's up distance. Either way the value is one
                        // more.
                        if (flag2)
                            ebo.AfstandUp = (byte) ((uint) ParentEbo.AfstandDown + 1U);
                        else
                            ebo.AfstandUp = (byte) ((uint) ParentEbo.AfstandUp + 1U);
                    }
                    DhDbMemDbpZoekSessie.PropagZkEboWorkList.Add2Tail((AldeRenElementRec) ebo);
                }
            }
            else if (flag2)
            {
                byte num = (byte) ((uint) ParentEbo.AfstandDown + 1U);
                if ((int) ebo.AfstandUp > (int) num)
                    ebo.AfstandUp = num;
            }
            return ebo;
        }

        /// <summary>
        /// Debug check only: the relation must appear in none of the OrSet slots.
        /// </summary>
        private static void ControleerOrRecZitNietInFiatRec(
          AldeRenOpbouwRelatieRec OrRec,
          AldeRenZkFiatRec ZkFiatRec)
        {
            for (int index = 0; index < ZkFiatRec.OrSet.Count; ++index)
                DhDbLog.LogAssert(!object.ReferenceEquals((object) ZkFiatRec.OrSet.ElementRow[index], (object) OrRec), "MEMDBZS_CORZNIFR_ORINFIAT");
        }

        /// <summary>
        /// Debug check only: the relation must appear in at least one OrSet slot.
        /// </summary>
        private static void ControleerOrRecZitWelInFiatRec(
          AldeRenOpbouwRelatieRec OrRec,
          AldeRenZkFiatRec ZkFiatRec)
        {
            bool flag = false;
            for (int index = 0; index < ZkFiatRec.OrSet.Count; ++index)
            {
                AldeRenOpbouwRelatieRec orRec2 = ZkFiatRec.OrSet.ElementRow[index];
                if (object.ReferenceEquals((object) OrRec, (object) orRec2))
                {
                    flag = true;
                    break;
                }
            }
            DhDbLog.LogAssert(flag, "MEMDBZS_CORZWIFR_ORINFIAT");
        }

        /// <summary>
        /// Creates one fiat record and registers it in both the upper EBO's OnderFiatSet and the
        /// lower EBO's BovenFiatSet. These calls fill its OwnerBovenEbo and OwnerOnderEbo links.
        /// </summary>
        private static AldeRenZkFiatRec MaakNewFiatRecTussenEboRecs(
          DhDbZkEboRec BovenZkEboRec,
          DhDbZkEboRec OnderZkEboRec)
        {
            AldeRenZkFiatRec zkFiatRec = new AldeRenZkFiatRec();
            BovenZkEboRec.OnderFiatSet.Add1OpNOp1Relatie(ref zkFiatRec.OwnerBovenEbo, (DhDbRelaties.iDhDbR1N1Owner) BovenZkEboRec, (DhDbRelaties.iDhDbR1N1Member) zkFiatRec, DhDbMemDbpGlobals.ZkEboZkFiatMemberSetResizeInfo);
            OnderZkEboRec.BovenFiatSet.Add1OpNOp1Relatie(ref zkFiatRec.OwnerOnderEbo, (DhDbRelaties.iDhDbR1N1Owner) OnderZkEboRec, (DhDbRelaties.iDhDbR1N1Member) zkFiatRec, DhDbMemDbpGlobals.ZkEboZkFiatMemberSetResizeInfo);
            return zkFiatRec;
        }

        /// <summary>
        /// Finds the fiat record linking the two EBOs. It scans whichever of the two sets is
        /// smaller, using the upper EBO's OnderFiatSet on a tie, and returns the first match. It
        /// returns null when none is found; with MoetBestaan set, it also raises an assertion
        /// first.
        /// </summary>
        private static AldeRenZkFiatRec VindFiatRecTussenEboRecs(
          DhDbZkEboRec BovenZkEboRec,
          DhDbZkEboRec OnderZkEboRec,
          bool MoetBestaan)
        {
            AldeRenZkFiatRec element = (AldeRenZkFiatRec) null;
            if (BovenZkEboRec.OnderFiatSet.Count <= OnderZkEboRec.BovenFiatSet.Count)
            {
                for (int index = 0; index < BovenZkEboRec.OnderFiatSet.Count; ++index)
                {
                    AldeRenZkFiatRec zkFiatRec = (AldeRenZkFiatRec) BovenZkEboRec.OnderFiatSet.MemberRow[index];
                    if (object.ReferenceEquals((object) zkFiatRec.OwnerOnderEbo.Owner, (object) OnderZkEboRec))
                    {
                        element = zkFiatRec;
                        break;
                    }
                }
            }
            else
            {
                for (int index = 0; index < OnderZkEboRec.BovenFiatSet.Count; ++index)
                {
                    AldeRenZkFiatRec zkFiatRec = (AldeRenZkFiatRec) OnderZkEboRec.BovenFiatSet.MemberRow[index];
                    if (object.ReferenceEquals((object) zkFiatRec.OwnerBovenEbo.Owner, (object) BovenZkEboRec))
                    {
                        element = zkFiatRec;
                        break;
                    }
                }
            }
            if (MoetBestaan)
                DhDbLog.LogAssert(element != null, "MEMDBZS_VFRTEBOR_NOFIAT");
            return element;
        }

        /// <summary>
        /// Returns true when every non-null deelobject-item relation slot i of the filter object
        /// lists EboDoRecRow[i] among its member deelobjects. A filter object without relations
        /// matches every EBO. Example: slot 0 lists A and B, so an EBO whose type-0 deelobject is C
        /// fails.
        /// </summary>
        private static bool MatchXfboEnEbo(
          DhDbAlgObjectRec XfboRec,
          DhDbZkEboRec ZkEboRec,
          DhDbAlgObjectRec[] EboDoRecRow)
        {
            if (XfboRec.AantalDeelobjectItemRelaties == 0)
                return true;
            for (int index1 = 0; index1 < XfboRec.DeelobjectItemRelatieRow.Length; ++index1)
            {
                DhDbDeelobjectItemRelatieRec itemRelatieRec = XfboRec.DeelobjectItemRelatieRow[index1];
                if (itemRelatieRec != null)
                {
                    bool flag = false;
                    for (int index2 = 0; index2 < itemRelatieRec.QDeelobjectRelatieMemberSet.Count; ++index2)
                    {
                        if (object.ReferenceEquals((object) (DhDbAlgObjectRec) ((DhDbDeelobjectRelatieRec) itemRelatieRec.QDeelobjectRelatieMemberSet.MemberRow[index2]).QHoortBijDeelobject.QHead.Data, (object) EboDoRecRow[index1]))
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Starts consuming the static work list and asserts that it is not empty. The first
        /// element stays linked and becomes the start of the cursor's current class run.
        /// </summary>
        private DhDbZkEboRec GeefEersteZkEboUitPropagatieWorkList(
          out DhDbPropagatieWorkListCursor PropagatieWorkListCursor)
        {
            DhDbLog.LogAssert(DhDbMemDbpZoekSessie.PropagZkEboWorkList.Count > 0, "MEMDBZS_GEEBOUPRPWL_NOEBOS");
            DhDbZkEboRec next = (DhDbZkEboRec) DhDbMemDbpZoekSessie.PropagZkEboWorkList.Next;
            PropagatieWorkListCursor = new DhDbPropagatieWorkListCursor(next);
            return next;
        }

        /// <summary>
        /// Advances past the current element by moving the list's Next and decreasing Count; the
        /// removed element keeps its links. Consumed elements that are chained together form the
        /// cursor's run for one class. When the class changes, the run is cut off and appended to
        /// that class's bot. Elements added to the tail while consuming are still reached.
        /// </summary>
        private DhDbZkEboRec GeefVolgendeZkEboUitPropagatieWorkList(
          DhDbPropagatieWorkListCursor PropagatieWorkListCursor)
        {
            DhDbMemDbpZoekSessie.PropagZkEboWorkList.Next = DhDbMemDbpZoekSessie.PropagZkEboWorkList.Next.Next;
            --DhDbMemDbpZoekSessie.PropagZkEboWorkList.Count;
            if (DhDbMemDbpZoekSessie.PropagZkEboWorkList.Count == 0)
            {
                // Bot rows are indexed by class enum value minus one. When the list runs dry, the
                // last run is flushed before null is returned, and Prev is cleared so the list
                // reads as empty.
                MemDbpZoekSessieBotRow[(uint) PropagatieWorkListCursor.CurBotEnum - 1U].MainZkEboRecList.AddList2Tail(PropagatieWorkListCursor.BotZkEboList, true);
                DhDbMemDbpZoekSessie.PropagZkEboWorkList.Prev = (AldeRenElementRec) null;
                return (DhDbZkEboRec) null;
            }
            DhDbZkEboRec next = (DhDbZkEboRec) DhDbMemDbpZoekSessie.PropagZkEboWorkList.Next;
            DhDbKlasseEnum klasseEnum = next.ZkBoRec.KlasseEnum;
            if (PropagatieWorkListCursor.CurBotEnum == klasseEnum)
            {
                // Same class: the run's tail simply extends to the next element.
                PropagatieWorkListCursor.BotZkEboList.Prev = (AldeRenElementRec) next;
                ++PropagatieWorkListCursor.BotZkEboList.Count;
            }
            else
            {
                DhDbMemDbpZoekSessieBot botZoekSessie = MemDbpZoekSessieBotRow[(uint) PropagatieWorkListCursor.CurBotEnum - 1U];
                // Breaking the link before next keeps the finished run from carrying the new
                // class's elements into the bot's list.
                next.Prev.Next = (AldeRenElementRec) null;
                next.Prev = (AldeRenElementRec) null;
                botZoekSessie.MainZkEboRecList.AddList2Tail(PropagatieWorkListCursor.BotZkEboList, true);
                PropagatieWorkListCursor.BotZkEboList.Next = (AldeRenElementRec) next;
                PropagatieWorkListCursor.BotZkEboList.Prev = (AldeRenElementRec) next;
                PropagatieWorkListCursor.BotZkEboList.Count = 1;
                PropagatieWorkListCursor.CurBotEnum = klasseEnum;
            }
            return next;
        }

        /// <summary>
        /// Drains the whole work list, so every queued EBO ends up in its bot's MainZkEboRecList.
        /// </summary>
        private void WerkHelePropagatieWorkListWeg()
        {
            DhDbPropagatieWorkListCursor propagatieWorkListCursor;
            DhDbZkEboRec nextRecord = this.GeefEersteZkEboUitPropagatieWorkList(out propagatieWorkListCursor);
            while (nextRecord != null)
                nextRecord = this.GeefVolgendeZkEboUitPropagatieWorkList(propagatieWorkListCursor);
        }

        /// <summary>
        /// Uses a do-while because the element under the cursor counts as already handled; each
        /// call advances before returning.
        /// </summary>
        private void WerkRestVanPropagatieWorkListWeg(
          DhDbPropagatieWorkListCursor PropagatieWorkListCursor)
        {
            DhDbZkEboRec nextRecord;
            do
            {
                nextRecord = this.GeefVolgendeZkEboUitPropagatieWorkList(PropagatieWorkListCursor);
            }
            while (nextRecord != null);
        }

        /// <summary>
        /// Empties every bot that is not yet Leeg and sets it to Leeg. It then clears the
        /// active-bot row and resets both EBO totals to zero.
        /// </summary>
        private void MaakAlleBotsLeeg(DhDbMemDbpZoekSessieBot[] BotRow, int AantalBot)
        {
            for (int index = 0; index < AantalBot; ++index)
            {
                DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = BotRow[index];
                if (memDbpZoekSessieBot.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
                {
                    memDbpZoekSessieBot.MaakLeeg();
                    memDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                }
            }
            Array.Clear((Array) this.ActieveBotRow, 0, this.AantActieveBot);
            this.AantActieveBot = 0;
            this.TotaalAantalEbos = 0;
            this.TotaalAantalNietBronEbos = 0;
        }

        /// <summary>
        /// After propagation, sets a bot with no EBOs to Leeg and a bot with EBOs to Gepropageerd.
        /// Each Gepropageerd bot is added to ActieveBotRow, and the EBO totals are recomputed.
        /// Example: bots with 5 and 3 EBOs, of which 2 and 0 are bron, give totals 8 and 6.
        /// </summary>
        private void BepaalBotStatussenEnZoNaPropageren(
          bool AlleenActieveBots,
          DhDbMemDbpZoekSessieBot[] BotRow,
          int AantalBot)
        {
            this.TotaalAantalEbos = 0;
            int num = 0;
            if (!AlleenActieveBots)
                Array.Clear((Array) this.ActieveBotRow, 0, this.AantActieveBot);
            this.AantActieveBot = 0;
            for (int index = 0; index < AantalBot; ++index)
            {
                DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = BotRow[index];
                // Each slot is cleared only after its bot has been read, and writes go to
                // AantActieveBot, which is at most index. The row can therefore be compacted in
                // place when BotRow is ActieveBotRow itself.
                if (AlleenActieveBots)
                    this.ActieveBotRow[index] = (DhDbMemDbpZoekSessieBot) null;
                bool flag = memDbpZoekSessieBot.MainZkEboRecList.Count == 0;
                if (memDbpZoekSessieBot.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg)
                {
                    // A bot already Leeg must hold no EBOs and is not allowed when only active
                    // bots are rescanned.
                    DhDbLog.LogAssert(flag, "MEMDBZS_BBTSZNPR_EBOSINLGBT");
                    DhDbLog.LogAssert(!AlleenActieveBots, "MEMDBZS_BBTSZNPR_LBIACTBR");
                }
                else if (flag)
                {
                    memDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                }
                else
                {
                    memDbpZoekSessieBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;
                    this.ActieveBotRow[this.AantActieveBot] = memDbpZoekSessieBot;
                    ++this.AantActieveBot;
                    this.TotaalAantalEbos += memDbpZoekSessieBot.MainZkEboRecList.Count;
                    num += memDbpZoekSessieBot.BronZkEboRecList.Count;
                }
            }
            this.TotaalAantalNietBronEbos = this.TotaalAantalEbos - num;
        }

        /// <summary>
        /// For each company EBO in bot row 3, rebuilds VerbondenProductBots from the lower EBOs in
        /// its OnderFiatSet. It can also give those lower EBOs Mark bit 32. The loop stops at the
        /// first list element that is not a DhDbZkBedEboRec.
        /// </summary>
        private void MarkeerProductBedrijfRelaties(bool MarkeerProductEbosVanFabrikant)
        {
            bool begonnenMetOpbouwZoeken = this.ZoekSessie.BegonnenMetOpbouwZoeken;
            for (DhDbZkBedEboRec nextRecord = this.MemDbpZoekSessieBotRow[3].MainZkEboRecList.Next as DhDbZkBedEboRec; nextRecord != null; nextRecord = nextRecord.Next as DhDbZkBedEboRec)
            {
                nextRecord.VerbondenProductBots.MaakLeeg();
                bool flag = MarkeerProductEbosVanFabrikant && nextRecord.ZkBoRec.BoRec.Id != DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID;
                for (int index = 0; index < nextRecord.OnderFiatSet.Count; ++index)
                {
                    DhDbZkEboRec owner = (DhDbZkEboRec) ((AldeRenZkFiatRec) nextRecord.OnderFiatSet.MemberRow[index]).OwnerOnderEbo.Owner;
                    // After build-up searching has started, a lower EBO with Mark bit 16 always
                    // counts. Otherwise its BO popularity must not be 91 or 92.
                    if (begonnenMetOpbouwZoeken && (int) (owner.Mark & (ushort) 16) != 0)
                    {
                        nextRecord.VerbondenProductBots.SetBot(owner.ZkBoRec.KlasseEnum);
                    }
                    else
                    {
                        byte populariteit = owner.ZkBoRec.BoRec.Populariteit;
                        if ((int) populariteit <= 90 || (int) populariteit >= 93)
                            nextRecord.VerbondenProductBots.SetBot(owner.ZkBoRec.KlasseEnum);
                    }
                    // Bit 32 is set only when requested and when the company is not the abstract
                    // company BO.
                    if (flag)
                        owner.Markeer((ushort) 32);
                }
            }
        }

        /// <summary>
        /// Mark 0 means no search record exists yet. The new record is appended to the static reuse
        /// list, its 1-based position goes into Mark, and it is added to the head of its bot's
        /// ZkBoRecList. Example: the first record gives Count 1, so Mark becomes 1 and later
        /// lookups use index 0.
        /// </summary>
        private DhDbZkBoRec PakOfMaakZkBoRec(
          DhDbAlgObjectRec BoRec,
          DhDbKlasseEnum BotKlasseEnum)
        {
            DhDbZkBoRec zkBoRec;
            if ((int) BoRec.Mark == 0)
            {
                zkBoRec = new DhDbZkBoRec(BoRec, BotKlasseEnum);
                DhDbMemDbpZoekSessie.VirginZkBoLijstREUSE.Lijst.Add(zkBoRec);
                BoRec.MarkeerAlsGetal((uint) DhDbMemDbpZoekSessie.VirginZkBoLijstREUSE.Lijst.Count);
                this.MemDbpZoekSessieBotRow[(uint) BotKlasseEnum - 1U].ZkBoRecList.Add2Head((AldeRenElementRec) zkBoRec);
            }
            else
                zkBoRec = DhDbMemDbpZoekSessie.VirginZkBoLijstREUSE.Lijst[(int) BoRec.Mark - 1];
            return zkBoRec;
        }

        /// <summary>
        /// Uses the same Mark-as-position scheme as PakOfMaakZkBoRec. The record type follows
        /// AlgObjectType: KnijpFilterBouwobject or FilterBouwobject. Any other type asserts and
        /// stores null, and that null still takes a slot, so later lookups return it.
        /// </summary>
        private iDhDbZkXFBoRec PakOfMaakZkXfboRecDN(DhDbAlgObjectRec XfboRec, out bool BestondAl)
        {
            BestondAl = (int) XfboRec.Mark != 0;
            iDhDbZkXFBoRec aldeRenZkXfboRecDn;
            if (BestondAl)
            {
                aldeRenZkXfboRecDn = DhDbMemDbpZoekSessie.VirginZkDnXFBoLijstREUSE.Lijst[(int) XfboRec.Mark - 1];
            }
            else
            {
                if (XfboRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                    aldeRenZkXfboRecDn = (iDhDbZkXFBoRec) new DhDbZkKfboRec(XfboRec);
                else if (XfboRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                {
                    aldeRenZkXfboRecDn = (iDhDbZkXFBoRec) new DhDbZkFboRec(XfboRec);
                }
                else
                {
                    DhDbLog.LogAssert(false, "MEMDBZS_POMZXFBOD_AOTP");
                    aldeRenZkXfboRecDn = (iDhDbZkXFBoRec) null;
                }
                DhDbMemDbpZoekSessie.VirginZkDnXFBoLijstREUSE.Lijst.Add(aldeRenZkXfboRecDn);
                XfboRec.MarkeerAlsGetal((uint) DhDbMemDbpZoekSessie.VirginZkDnXFBoLijstREUSE.Lijst.Count);
            }
            return aldeRenZkXfboRecDn;
        }

        /// <summary>
        /// Uses the same Mark-as-position scheme. The first call decides between a Dn and an Up
        /// record, and later calls return that record whatever DownPropagatie says.
        /// </summary>
        private iDhDbZkOirRec PakOfMaakZkOirRec(
          bool DownPropagatie,
          DhDbOpbouwItemRelatieRec OirRec,
          out bool BestondAl)
        {
            BestondAl = (int) OirRec.Mark != 0;
            iDhDbZkOirRec aldeRenZkOirRec;
            if (BestondAl)
            {
                aldeRenZkOirRec = DhDbMemDbpZoekSessie.VirginZkOirLijstREUSE.Lijst[(int) OirRec.Mark - 1];
            }
            else
            {
                aldeRenZkOirRec = !DownPropagatie ? (iDhDbZkOirRec) new DhDbZkUpOirRec(OirRec) : (iDhDbZkOirRec) new DhDbZkDnOirRec(OirRec);
                DhDbMemDbpZoekSessie.VirginZkOirLijstREUSE.Lijst.Add(aldeRenZkOirRec);
                OirRec.MarkeerAlsGetal((ushort) DhDbMemDbpZoekSessie.VirginZkOirLijstREUSE.Lijst.Count);
            }
            return aldeRenZkOirRec;
        }

        /// <summary>
        /// Brings each active bot up to the session's criteria status. A bot that is neither Leeg
        /// nor already at that status must be Gepropageerd. Its EBOs are made candidates before the
        /// status changes.
        /// </summary>
        private void DoeNonVirginSpeciaalCriterium()
        {
            DhDbLog.LogAssert(this.ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief || this.ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief, "MEMDBZS_DNVRGSPCR_ZKSSSTTS");
            for (int index = 0; index < this.AantActieveBot; ++index)
            {
                DhDbMemDbpZoekSessieBot actieveBot = this.ActieveBotRow[index];
                if (actieveBot.BotZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg && actieveBot.BotZoekStatus != this.ZoekSessie.SessieZoekStatus)
                {
                    DhDbLog.LogAssert(actieveBot.BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd, "MEMDBZS_DNVRGSPCR_BOTSTTS");
                    this.MaakEbosInBotKandidaat(false, actieveBot);
                    actieveBot.BotZoekStatus = this.ZoekSessie.SessieZoekStatus;
                }
            }
        }

        /// <summary>
        /// For each active bot: one with no EBOs becomes Leeg, and a BedrijfHistorie bot has all
        /// its EBOs made candidates. Any other bot is filtered through
        /// VerwerkEboCriteriumNaPropagatie with the given discriminator.
        /// </summary>
        private void DoeBladerenCriteriumVoorNegCritActief_OLD(
          iDhDbEboDiscriminatorRec EboDiscriminatorRec)
        {
            for (int index = 0; index < this.AantActieveBot; ++index)
            {
                DhDbMemDbpZoekSessieBot actieveBot = this.ActieveBotRow[index];
                if (actieveBot.MainZkEboRecList.Count == 0)
                    actieveBot.BotZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;
                else if (actieveBot.BotRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.BedrijfHistorie)
                    this.MaakEbosInBotKandidaat(false, actieveBot);
                else
                    this.VerwerkEboCriteriumNaPropagatie(actieveBot, EboDiscriminatorRec);
            }
        }
    }
}

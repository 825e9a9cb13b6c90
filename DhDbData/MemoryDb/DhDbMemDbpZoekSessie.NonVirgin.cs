/*
 * Evaluates search OIR records upward to find which EBOs of a building object an item reaches. It
 * filters the DOs of a BOT with mark bit 32 and a reusable cursor and DOT-status scratchpad, then
 * records the chosen EBOs on the search OIR and in the propagation worklist. Further methods
 * propagate non-virgin EBOs down and up along the fiat links between upper and lower EBOs, seeding
 * the shared PropagZkEboWorkList from the main and bron lists of the active BOTs. A negative pass
 * walks that worklist top-down, destroys EBOs and queues neighbours that lose their support, using
 * mark bit 8192. Static reuse lists tie the passes together: after a down pass the up pass seeds
 * ZkEboFamilieDownListREUSE instead of ZkEboKandidaatListREUSE, and
 * PropageerNonVirginUpNaarBedrijvenUP with NaDownEnUpPropagatie reads that family list back.
 */
using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.Kluis2;
using ValleZa;
using static DorviNo.DhDbLog;
using static DorviNo.DhDbLogSeverity;
using static DorviNo.DhDbKlasseEnum;
using static DorviNo.DhDbKlasseType;
using static DhDbData.MemoryDb.DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum;
using static DhDbData.MemoryDb.DhDbMemDbpZoekSessie.DhDbZkEboStaticDubbelLinkedListsInGebruik;

namespace DhDbData.MemoryDb
{
    internal partial class DhDbMemDbpZoekSessie
    {
        /// <summary>
        /// Which branch runs depends on whether the OIR's upper object is a DO or an object that
        /// can act as BO. The scratch arrays come from slot 4 of EboHandlingReuseKladblokRow and
        /// are overwritten for every candidate BO, so any other user of slot 4 during this call
        /// would overwrite them.
        /// </summary>
        private void EvalZkUpOirRecUP(DhDbZkUpOirRec ZkUpOirRec, DhDbZkEboRec OnderZkEboRec, DhDbMemDbpZoekSessie.DhDbPropagatieModus PropagatieModus)
        {
            //Voeg eventuele bouwobjecten toe, zolang er relevante nog niet zijn toegevoegd
            if ((ZkUpOirRec.Mark & 1) != 0) { return; }

            DhDbEboHandlingKladblok reuseKB = EboHandlingReuseKladblokRow[4];
            int[] eboCursor = reuseKB.EboCursor;
            DhDbDotStatusVanBoOnderXfbo[] dotStatusVanBoOnderXfboRow = reuseKB.DotStatusVanBoOnderXfboRow;

            ZkUpOirRec.Markeer(1);
            DhDbOpbouwItemRelatieRec OirRec = ZkUpOirRec.OirRec;
            // The head entries of the two queues give the OIR's top item and the upper object the
            // OIR belongs to.
            DhDbItemRec OirTopperItemRec = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
            DhDbAlgObjectRec OirBoRec = (DhDbAlgObjectRec)OirRec.QHoortBijBovenObject.QHead.Data;

            // When the OIR hangs on a DO, the candidate BOs are the bouwobjecten that own this DO
            // through their DO-item relations, and each of them is evaluated separately below.
            if (OirBoRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
            {
                DhDbAlgObjectRec DoRec = OirBoRec;
                DhDbKlasseRec topperDotRec = OirTopperItemRec.HoortBijKlasse;
                DhDbLog.LogAssert(topperDotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Deelobject, "MEMDBZS_EZUOIRUP_OITMKLTP");

                //Eventueel kan een DO bij meerdere BONen horen,
                //en de zoekorirs kunnen bij meerdere of zelfs alle 
                //hoortbijde DOTen meelezen.
                if (DoRec.QOmvatDeelobjectRelaties != null)
                {
                    // Walks the circular queue of the DO's relations from the first element until
                    // it comes back to the head.
                    for (DhDbQueueItem Element1 = DoRec.QOmvatDeelobjectRelaties.Next; !ReferenceEquals(Element1, Element1.QHead); Element1 = Element1.Next)
                    {
                        DhDbDeelobjectItemRelatieRec hoortBijOv2vDeelobjectItemRelatieRec = (DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)Element1.Data).QDeelobjectItemRelatieOwnerRef.Owner;
                        DhDbAlgObjectRec BotRec = hoortBijOv2vDeelobjectItemRelatieRec.HoortBijBouwobject;

                        // A BO is skipped when it cannot act as BO in a search, is excluded by the
                        // archive popularity setting, has an incomplete DO-item relation row, or
                        // already carries its own OIR for the same top item.
                        if (BotRec.KanAlsBoOptredenBijHetZoeken() && ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(BotRec.Populariteit) && BotRec.DeelobjectItemRelatieRow != null && BotRec.AantalDeelobjectItemRelaties == BotRec.DeelobjectItemRelatieRow.Length && BotRec.GeefOirRecMetGegevenItem(OirTopperItemRec) == null)
                        {
                            //Bouw kladblok op van EboCursor en DotStatusVanBoOnderXfboRow voor de BOT (XFBO-virgin-bouwobject)
                            BotRec.GeefEersteEboNietGefilterd(eboCursor, dotStatusVanBoOnderXfboRow);

                            // Each filter below narrows the candidate DOs; once one finds no
                            // matching DO, BoIsNogKandidaat turns false and the later filters and
                            // the processing step are skipped. aantGefilterdMetDo sums the DOs
                            // that were marked with bit 32, so the marks can be cleared at the
                            // end.
                            bool BoIsNogKandidaat = true;
                            int aantGefilterdMetDo = 0;

                            DhDbKlasseRec BasisDot;
                            BasisDot = DoRec.GeefKlasseRec();
                            // When the top item's DOT is the DO's own DOT, no filter runs here
                            // because that DOT is pinned to this DO further down. Otherwise the
                            // BO's DOs in the top item's DOT that carry an OIR with this item are
                            // marked.
                            if (ReferenceEquals(topperDotRec, BasisDot))
                            { }
                            else
                            {
                                int aantNieuwGeMarkeerdeEbos = MarkeerDosInDotVanBoUP(BotRec, topperDotRec, OirTopperItemRec, true, eboCursor, dotStatusVanBoOnderXfboRow);
                                BoIsNogKandidaat = aantNieuwGeMarkeerdeEbos != 0;
                                aantGefilterdMetDo += aantNieuwGeMarkeerdeEbos;
                            }

                            if (BoIsNogKandidaat)
                            {
                                DhDbKlasseRec GroepsKenmerkDot;
                                GroepsKenmerkDot = BasisDot.GroepsKenmerkDot;
                                // The group-feature DOT filter applies only when the top item
                                // belongs to the DO's own DOT. It keeps the DOs that do not carry
                                // an OIR with the item (MarkeerDosMetOir false).
                                if (GroepsKenmerkDot != null && ReferenceEquals(BasisDot, topperDotRec))
                                {
                                    int aantNieuwGeMarkeerdeEbos = MarkeerDosInDotVanBoUP(BotRec, GroepsKenmerkDot, OirTopperItemRec, false, eboCursor, dotStatusVanBoOnderXfboRow);
                                    BoIsNogKandidaat = aantNieuwGeMarkeerdeEbos != 0;
                                    aantGefilterdMetDo += aantNieuwGeMarkeerdeEbos;
                                }
                            }

                            if (BoIsNogKandidaat)
                            {
                                DhDbKlasseRec KenmerkDot;
                                KenmerkDot = BasisDot.KenmerkDot;
                                // The feature DOT filter is skipped when the feature DOT is the
                                // DO's own DOT; like the group filter it keeps DOs without an OIR
                                // for the item.
                                if (KenmerkDot != null && !ReferenceEquals(BasisDot, KenmerkDot))
                                {
                                    int aantNieuwGeMarkeerdeEbos = MarkeerDosInDotVanBoUP(BotRec, KenmerkDot, OirTopperItemRec, false, eboCursor, dotStatusVanBoOnderXfboRow);
                                    BoIsNogKandidaat = aantNieuwGeMarkeerdeEbos != 0;
                                    aantGefilterdMetDo += aantNieuwGeMarkeerdeEbos;
                                }
                            }

                            if (BoIsNogKandidaat)
                            {
                                // Slot of the DO's own DOT (BasisDot) in the scratch arrays.
                                int topperBotDotVolgNr = BasisDot.KlasseBasisRec.DotInBotItemIdVolgNr;

                                // The DO itself carries mark 32 only while its EBOs are processed,
                                // and loses it right after, before the bulk clearing below.
                                DoRec.Markeer(32u);

                                //Zet in het kladblok de velden voor dit Do
                                {
                                    // Pins the DO's own DOT to this single DO: status
                                    // GefilterdSingleDo, and the cursor set to the DO's position
                                    // in the BO's member set for that DOT, found by reference
                                    // comparison. If the DO is not found, the cursor keeps its
                                    // earlier value.
                                    dotStatusVanBoOnderXfboRow[topperBotDotVolgNr] = DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo;
                                    for (int i = 0; i < hoortBijOv2vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.Count; i++)
                                    {
                                        if (ReferenceEquals((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)hoortBijOv2vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data, DoRec))
                                        {
                                            eboCursor[topperBotDotVolgNr] = i;
                                            break;
                                        }
                                    }
                                }

                                //Verwerk de gefilterde Ebos vanuit die BOT
                                VerwerkGefilterdeEbosVoorZkUpOirRecUp(BotRec, BasisDot, ZkUpOirRec, OnderZkEboRec, PropagatieModus, eboCursor, dotStatusVanBoOnderXfboRow);

                                //Gereedmaken voor hergebruik
                                DoRec.OnMarkeer(32u);
                                // Only the DO's own DOT status is reset here. Statuses written by
                                // MarkeerDosInDotVanBoUP for other DOTs stay in the row and drive
                                // the clearing loop below.
                                dotStatusVanBoOnderXfboRow[topperBotDotVolgNr] = DhDbDotStatusVanBoOnderXfbo.NietGefilterd;
                            }

                            //Haal de markering weg van de Dos in de gefilterde DOTen
                            if (aantGefilterdMetDo != 0)
                            {
                                // Clears mark 32 from every DO of each DOT whose status is
                                // non-zero and not LeegGefilterd; a LeegGefilterd DOT had no
                                // matching DO, so nothing was marked in it. This runs whether or
                                // not the BO stayed a candidate.
                                for (int dotVolgNr = 0; dotVolgNr < BotRec.DeelobjectItemRelatieRow.Length; dotVolgNr++)
                                {
                                    if (dotStatusVanBoOnderXfboRow[dotVolgNr] != 0 && dotStatusVanBoOnderXfboRow[dotVolgNr] != DhDbDotStatusVanBoOnderXfbo.LeegGefilterd)
                                    {
                                        DhDbDeelobjectItemRelatieRec hoortBijOv2vDeelobjectItemRelatieRec2;
                                        hoortBijOv2vDeelobjectItemRelatieRec2 = BotRec.DeelobjectItemRelatieRow[dotVolgNr];
                                        for (int i = 0; i < hoortBijOv2vDeelobjectItemRelatieRec2.QDeelobjectRelatieMemberSet.Count; i++)
                                        {
                                            ((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)hoortBijOv2vDeelobjectItemRelatieRec2.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).OnMarkeer(32u);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (OirBoRec.KanAlsBoOptredenBijHetZoeken())
            {
                // Here the OIR's upper object is itself the BO.
                DhDbAlgObjectRec botBoRec = OirBoRec;

                if (ZoekSessie.BoPopIsOkMbtSkipArchiefBosSetting(botBoRec.Populariteit) && botBoRec.DeelobjectItemRelatieRow != null && botBoRec.AantalDeelobjectItemRelaties == botBoRec.DeelobjectItemRelatieRow.Length)
                {
                    //BotBo is een BOT
                    DhDbKlasseRec DotRec = OirTopperItemRec.HoortBijKlasse;
                    // When the top item's class is a bouwobject class, no DO filter applies: every
                    // EBO of the BO, counted by GeefAantalEbo(false), is marked, queued for virgin
                    // propagation and linked to the search OIR.
                    if (DotRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject)
                    {
                        DhDbZkBoRec ZkBoRec = PakOfMaakZkBoRec(botBoRec, DotRec.KlasseBasisRec.KlasseEnum);
                        int aantalEbosInEboLszBo = botBoRec.GeefAantalEbo(false);
                        for (ushort eboNr = 0; eboNr < aantalEbosInEboLszBo; eboNr++)
                        {
                            DhDbZkEboRec zkEboRec;
                            zkEboRec = MarkeerEboEnZetEboInVirginPropagatieWorkList(ZkBoRec, eboNr, PropagatieModus, OnderZkEboRec);
                            ZkUpOirRec.ZkEboSet.Add1OpNRelatie(zkEboRec, DhDbMemDbpGlobals.ZkUpOirZkEboMemberSetResizeInfo);
                        }
                    }
                    else
                    { //Bouw kladblok op van EboCursor en DotStatusVanBoOnderXfboRow voor de BOT (XFBO-virgin-bouwobject)
                        // For a DOT item, only the EBOs built from DOs that carry an OIR with the
                        // item are processed. If no DO matches, nothing is added and no mark 32
                        // was set.
                        botBoRec.GeefEersteEboNietGefilterd(eboCursor, dotStatusVanBoOnderXfboRow);

                        int aantNieuwGeMarkeerdeEbos = MarkeerDosInDotVanBoUP(botBoRec, DotRec, OirTopperItemRec, true, eboCursor, dotStatusVanBoOnderXfboRow);
                        if (aantNieuwGeMarkeerdeEbos != 0)
                        {
                            VerwerkGefilterdeEbosVoorZkUpOirRecUp(botBoRec, DotRec, ZkUpOirRec, OnderZkEboRec, PropagatieModus, eboCursor, dotStatusVanBoOnderXfboRow);
                            // Afterwards mark 32 is cleared from all DOs of that one DOT, the only
                            // DOT this branch filters.
                            int topperBotDotVolgNr = DotRec.KlasseBasisRec.DotInBotItemIdVolgNr;
                            DhDbDeelobjectItemRelatieRec hoortBijEr3vDeelobjectItemRelatieRec;
                            hoortBijEr3vDeelobjectItemRelatieRec = botBoRec.DeelobjectItemRelatieRow[topperBotDotVolgNr];
                            for (int i = 0; i < hoortBijEr3vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.Count; i++)
                            {
                                ((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)hoortBijEr3vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).OnMarkeer(32u);
                            }
                        }
                    }
                }
            }
            else
            {
                // An upper object that is neither a DO nor able to act as BO is treated as an
                // assertion failure.
                DhDbLog.LogAssert(false, "MEMDBZS_EZUOIRUP_AOTP");
            }
        }


        /// <summary>
        /// Marks with bit 32 each DO in the BO's relation for DotRec whose answer to "has an OIR
        /// with OpbItemRec" equals MarkeerDosMetOir. It then writes the DOT's slot in both scratch
        /// arrays and returns the number of matching DOs. The walk runs from the last member to the
        /// first, so the cursor ends on the lowest matching index: with five members and matches at
        /// 1 and 3 it returns 2, sets the cursor to 1 and the status to GefilterdMultiDo.
        /// </summary>
        private static int MarkeerDosInDotVanBoUP(DhDbAlgObjectRec BoRec, DhDbKlasseRec DotRec, DhDbItemRec OpbItemRec, bool MarkeerDosMetOir, int[] EboCursorREUSE, DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderXfboRowREUSE)
        {
            //Markeert de dosen die wel of geen OIR bevatten met dit OpbItem. Meerdere per Dot kan.

            int aantNieuwGeMarkeerdeEbos = 0;
            int DotVolgNr = DotRec.KlasseBasisRec.DotInBotItemIdVolgNr;
            // The DOT slot number indexes the BO's relation row directly; the callers in this file
            // first check that AantalDeelobjectItemRelaties equals the row length.
            DhDbDeelobjectItemRelatieRec hoortBijOv2vDeelobjectItemRelatieRec = BoRec.DeelobjectItemRelatieRow[DotVolgNr];
            int laatsteMarkiteratieDotDoIndexNr = -1;
            for (int i = hoortBijOv2vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.Count - 1; i >= 0; i--)
            {
                DhDbAlgObjectRec DoRec;
                DoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)hoortBijOv2vDeelobjectItemRelatieRec.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data;
                if ((DoRec.GeefOirRecMetGegevenItem(OpbItemRec) != null) == MarkeerDosMetOir)
                {
                //(DO voldoet)
                DoRec.Markeer(32u);
                    aantNieuwGeMarkeerdeEbos++;
                    laatsteMarkiteratieDotDoIndexNr = i;
                }
            }

            // Zero matches make the DOT LeegGefilterd and leave the cursor untouched; callers read
            // the zero return as "BO no longer a candidate".
            if (aantNieuwGeMarkeerdeEbos == 0)
            {
                DotStatusVanBoOnderXfboRowREUSE[DotVolgNr] = DhDbDotStatusVanBoOnderXfbo.LeegGefilterd;
            }
            else
            {
                EboCursorREUSE[DotVolgNr] = laatsteMarkiteratieDotDoIndexNr;
                if (aantNieuwGeMarkeerdeEbos == 1)
                { DotStatusVanBoOnderXfboRowREUSE[DotVolgNr] = DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo; }
                else
                { DotStatusVanBoOnderXfboRowREUSE[DotVolgNr] = DhDbDotStatusVanBoOnderXfbo.GefilterdMultiDo; }
            }
            return aantNieuwGeMarkeerdeEbos;
        }


        private void VerwerkGefilterdeEbosVoorZkUpOirRecUp(DhDbAlgObjectRec BoRec, DhDbKlasseRec BasisDotRec, DhDbZkUpOirRec ZkUpOirRec, DhDbZkEboRec OnderZkEboRec, DhDbMemDbpZoekSessie.DhDbPropagatieModus PropagatieModus, int[] EboCursorREUSE, DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderXfboRowREUSE)
        {
            // The search BO record is keyed on the class of the bouwobject that owns BasisDotRec,
            // not on the DOT itself.
            DhDbZkBoRec ZkBoRec = PakOfMaakZkBoRec(BoRec, BasisDotRec.BouwobjectKlasse.KlasseBasisRec.KlasseEnum);
            int[] kmEerstPermut = null;
            bool rondeVoorbij;
            // The feature-first permutation of the bouwobject class is passed to the cursor only
            // when the feature DOT has more than one DO in this BO and has status 0. Otherwise
            // null is passed to GeefVolgendeEboOnderXfbo.
            if (BasisDotRec.KenmerkDot != null)
            {
                int kmDotVolgNr = BasisDotRec.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                if (BoRec.DeelobjectItemRelatieRow[kmDotVolgNr].QDeelobjectRelatieMemberSet.Count > 1 && DotStatusVanBoOnderXfboRowREUSE[kmDotVolgNr] == 0)
                {
                    kmEerstPermut = BasisDotRec.BouwobjectKlasse.KlasseBasisRec.DotPermutatieKmEerst;
                }
            }
            // The body runs at least once, so the cursor is expected to address a valid
            // combination, as set up by GeefEersteEboNietGefilterd and the filters. Each turn
            // marks the addressed EBO, queues it, links it to the search OIR and then advances;
            // the loop goes on while GeefVolgendeEboOnderXfbo returns true.
            do
            {
                ushort eerstDoNr = (ushort)BoRec.GeefEboNrBijEboCursor(EboCursorREUSE);
                DhDbZkEboRec ZkEboRec = MarkeerEboEnZetEboInVirginPropagatieWorkList(ZkBoRec, eerstDoNr, PropagatieModus, OnderZkEboRec);
                ZkUpOirRec.ZkEboSet.Add1OpNRelatie(ZkEboRec, DhDbMemDbpGlobals.ZkUpOirZkEboMemberSetResizeInfo);
                rondeVoorbij = BoRec.GeefVolgendeEboOnderXfbo(EboCursorREUSE, kmEerstPermut, DotStatusVanBoOnderXfboRowREUSE);
            } while (rondeVoorbij);
        }


        /// <summary>
        /// Links an upper and a lower EBO through a fiat record that carries OrRec. Bit 128 on the
        /// upper EBO is set once a fiat has been made or confirmed; later calls then look up the
        /// fiat between the two EBOs and add OrRec to it. The upper EBO must carry bit 4.
        /// </summary>
        private static void VerbindEbosMetOrUP(DhDbZkEboRec BovenZkEboRec, AldeRenOpbouwRelatieRec OrRec, DhDbZkEboRec OnderZkEboRec)
        {
            DhDbLog.LogAssert((BovenZkEboRec.Mark & 4) != 0, "MEMDBZS_VBEBMORUP_NOMARKUP");

            // With bit 1 or 2 set and an OrRec, the fiat must already exist and hold OrRec, so it
            // is only checked. With bit 128 the OR is checked to be absent and then added.
            // Otherwise a new fiat is created.
            if ((BovenZkEboRec.Mark & 3) != 0 && OrRec != null)
            {
                AldeRenZkFiatRec ZkFiatRec = VindFiatRecTussenEboRecs(BovenZkEboRec, OnderZkEboRec, true);
                ControleerOrRecZitWelInFiatRec(OrRec, ZkFiatRec);
                BovenZkEboRec.Markeer(128);
            }
            else if ((BovenZkEboRec.Mark & 128) != 0)
            {
                AldeRenZkFiatRec ZkFiatRec = VindFiatRecTussenEboRecs(BovenZkEboRec, OnderZkEboRec, true);
                ControleerOrRecZitNietInFiatRec(OrRec, ZkFiatRec);
                ZkFiatRec.OrSet.Add1OpNRelatie(OrRec, DhDbMemDbpGlobals.ZkFiatOrMemberSetResizeInfo);
            }
            else
            {
                AldeRenZkFiatRec NieuwFiatRec = MaakNewFiatRecTussenEboRecs(BovenZkEboRec, OnderZkEboRec);
                NieuwFiatRec.OrSet.Add1OpNRelatie(OrRec, DhDbMemDbpGlobals.ZkFiatOrMemberSetResizeInfo);
                BovenZkEboRec.Markeer(128);
            }
        }

        /// <summary>
        /// Removes from each BO's ZkUpOrRecSet the entries whose OIR item resolves, through
        /// GeefBot, to a class whose BotKlasseEnum is not BetrBot. Indices run from high to low, so
        /// a removal at j cannot move an entry that is still to be visited.
        /// </summary>
        private static void DunOirsUitInVirginZkBoLijstREUSETbvPropagerenNaarBedrijvenUP(DorviNo.AldeRenListVoorHergebruik<DhDbZkBoRec> VirginZkBoLijstR)
        {
            List<DhDbZkBoRec> lst = VirginZkBoLijstR.Lijst;
            for (int i = 0; i < lst.Count; i++)
            {
                DhDbZkBoRec ZkBoRec = lst[i];
                //door alle opbItem-klas-combies van de virgin bouwobjecten 
                //de opbItems met niet-BOT klasse verwijderen
                if (ZkBoRec.ZkUpOrRecSet.Count != 0)
                {
                    for (int j = ZkBoRec.ZkUpOrRecSet.Count - 1; j >= 0; j--)
                    {
                        if (((DhDbItemRec)ZkBoRec.ZkUpOrRecSet.ElementRow[j].ZkUpOirRec.OirRec.QHoortBijItem.QHead.Data).GeefBot().KlasseBasisRec.BotKlasseEnum != BetrBot)
                        {
                            ZkBoRec.ZkUpOrRecSet.Remove1OpNRelatie(j);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Seeds the down pass for each active BOT. Without bron EBOs, its whole main list goes to
        /// the candidate list; when every main EBO is a bron EBO, the main list goes to the
        /// worklist. Otherwise the bron EBOs are split off the main list, the rest goes to the
        /// candidate list and the bron EBOs to the worklist. Every active BOT must have at least
        /// one main EBO.
        /// </summary>
        private void PropageerNonVirginDN(string DbpStr)
        {
            //Zet eerst de kandidaatstack met steunende eboRecs samen
            DorviNo.AldeRenDubbelLinkedList.AldeRenManagerRec kandidaatStack;
            // The candidate list is static and reused, so clearing it here drops whatever an
            // earlier pass left in it.
            kandidaatStack = DhDbZkEboRec.ZkEboKandidaatListREUSE;
            kandidaatStack.Clear();

            for (int i = 0; i < this.AantActieveBot; i++)
            {
                DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = ActieveBotRow[i];
                DhDbLog.LogAssert(memDbpZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_PRPNVRGNDN_BTNOEBOS");
                if (memDbpZoekSessieBot.BronZkEboRecList.Count == 0)
                {
                    kandidaatStack.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                }
                else if (memDbpZoekSessieBot.BronZkEboRecList.Count == memDbpZoekSessieBot.MainZkEboRecList.Count)
                {
                    PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                }
                else
                {
                    memDbpZoekSessieBot.BronZkEboRecList.VerwijderUitOmvattendeList(memDbpZoekSessieBot.MainZkEboRecList);
                    kandidaatStack.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                    PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.BronZkEboRecList, false);
                }
            }

            //Traverseer naar beneden via de propagatie-worklist
            DhDbPropagatieWorkListCursor PropagEboCursor;
            {
                // Each worklist EBO hands its lower EBOs to
                // MarkeerEboEnZetEboInNonVirginPropagatieWorkList with mode Down, naming itself as
                // the source.
                for (DhDbZkEboRec ZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out PropagEboCursor); ZkEboRec != null; ZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(PropagEboCursor))
                {
                    PropageerNonVirginDownVoorBovenEboDN(ZkEboRec);
                }
            }

            // The consistency check runs only when this switch is on, and is told that
            // KandidaatList is in use.
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_DOWN)
            {
                TestConsistentieZoekGraaf(false, true, false, false, KandidaatList, "na propageer nonvirgin down", DbpStr);
            }
        }

        private void PropageerNonVirginDownVoorBovenEboDN(DhDbZkEboRec ZkEboRec)
        {
            for (int i = 0; i < ZkEboRec.OnderFiatSet.Count; i++)
            {
                DhDbZkEboRec OnderZkEboRec;
                // The lower EBO is the owner behind each fiat's OwnerOnderEbo reference.
                OnderZkEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)ZkEboRec.OnderFiatSet.MemberRow[i]).OwnerOnderEbo.Owner;
                MarkeerEboEnZetEboInNonVirginPropagatieWorkList(OnderZkEboRec, DhDbPropagatieModus.Down, ZkEboRec);
            }
        }

        /// <summary>
        /// Uses the same seeding as the down pass, but BOTs with an empty main list are skipped
        /// instead of asserted. After a down pass the seeds go to the family-down list, so the
        /// candidate list filled by PropageerNonVirginDN is not cleared here.
        /// </summary>
        private void PropageerNonVirginUP(bool NaDownPropagatie, string DbpStr)
        {
            //Zet de seed-objecten van de traversering in de stack
            DorviNo.AldeRenDubbelLinkedList.AldeRenManagerRec seedStack;
            if (NaDownPropagatie)
            { seedStack = DhDbZkEboRec.ZkEboFamilieDownListREUSE; }
            else
            { seedStack = DhDbZkEboRec.ZkEboKandidaatListREUSE; }
            seedStack.Clear();
            for (int i = 0; i < this.AantActieveBot; i++)
            {
                DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = ActieveBotRow[i];
                if (memDbpZoekSessieBot.MainZkEboRecList.Count != 0)
                {
                    if (memDbpZoekSessieBot.BronZkEboRecList.Count == 0)
                    {
                        seedStack.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                    }
                    else if (memDbpZoekSessieBot.BronZkEboRecList.Count == memDbpZoekSessieBot.MainZkEboRecList.Count)
                    {
                        PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                    }
                    else
                    {
                        memDbpZoekSessieBot.BronZkEboRecList.VerwijderUitOmvattendeList(memDbpZoekSessieBot.MainZkEboRecList);
                        seedStack.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                        PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.BronZkEboRecList, false);
                    }
                }
            }

            //Traverseer bottom-up via de propagatie-worklist
            DhDbPropagatieWorkListCursor PropagEboCursor;
            // This pass propagates with both up modes, so upper EBOs of any class are queued, not
            // only BetrBot ones.
            for (DhDbZkEboRec ZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out PropagEboCursor); ZkEboRec != null; ZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(PropagEboCursor))
            {
                PropageerNonVirginUpVoorOnderEboUP(ZkEboRec, DhDbPropagatieModus.UpNaarBotBed | DhDbPropagatieModus.UpNaarProductBots);
            }
            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_UP1)
            {
                DhDbMemDbpZoekSessie.DhDbZkEboStaticDubbelLinkedListsInGebruik DubbelLinkedLists;
                // After a down pass both static lists hold EBOs, so the check is told about both.
                if (NaDownPropagatie)
                { DubbelLinkedLists = KandidaatList | FamilieDownList; }
                else
                { DubbelLinkedLists = KandidaatList; }
                TestConsistentieZoekGraaf(false, true, false, false, DubbelLinkedLists, "na propageer nonvirgin up1", DbpStr);
            }
        }


        /// <summary>
        /// Performs one upward step with mode UpNaarBotBed only. Slot 3 of MemDbpZoekSessieBotRow
        /// is checked for status Leeg, and that result decides how the worklist is seeded.
        /// </summary>
        private void PropageerNonVirginUpNaarBedrijvenUP(bool NaDownEnUpPropagatie, string DbpStr)
        {
            // Computed once, before any seeding or propagation in this call.
            bool analyseBotIsAlNaarLeeg = this.MemDbpZoekSessieBotRow[3].BotZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Leeg;

            //Kies de te sproeien Botten af
            if (NaDownEnUpPropagatie)
            {
                // After the down and up passes, the family-down list is moved to the worklist. If
                // the slot-3 BOT is already Leeg, WerkHelePropagatieWorkListWeg is called on the
                // whole worklist at once.
                if (DhDbZkEboRec.ZkEboFamilieDownListREUSE.Count != 0)
                {
                    PropagZkEboWorkList.AddList2Tail(DhDbZkEboRec.ZkEboFamilieDownListREUSE, true);

                    if (analyseBotIsAlNaarLeeg)
                    { this.WerkHelePropagatieWorkListWeg(); }
                }
            }
            else
            {
                // Without an earlier down-and-up pass, the main lists of all active BOTs are
                // queued, but only while the slot-3 BOT is not Leeg.
                if (!analyseBotIsAlNaarLeeg)
                {
                    for (int i = 0; i < this.AantActieveBot; i++)
                    {
                        DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = ActieveBotRow[i];
                        if (memDbpZoekSessieBot.MainZkEboRecList.Count != 0)
                        {
                            PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                        }
                    }
                }
            }

            // npp fixes the worklist length before the walk. Only those first entries propagate;
            // entries appended by the propagation are still walked by the cursor but skipped,
            // because j has reached npp.
            int npp = PropagZkEboWorkList.Count;
            if (npp != 0)
            {
                //Traverseer bottom-up
                DhDbPropagatieWorkListCursor PropagEboCursor;
                DhDbZkEboRec ZkEboRec;
                {
                    ZkEboRec = GeefEersteZkEboUitPropagatieWorkList(out PropagEboCursor);
                    // The transition permission is looked up per class and reused while
                    // consecutive entries share a class: for classes A, A, B, lookups happen at j
                    // = 0 and j = 2. Starting from 0 means the first entry triggers a lookup
                    // unless its class value is 0, in which case the initial Geen is kept.
                    DorviNo.DhDbKlasseEnum vorigeKlasseEnum = 0;
                    DhDbMemDbpZoekSessie.DhDbPropagatieUpModus propUpModus = DhDbPropagatieUpModus.Geen;

                    int j = 0;
                    while (ZkEboRec != null)
                    {
                        if (j < npp)
                        {
                            DorviNo.DhDbKlasseEnum nieuwKlasseEnum = ZkEboRec.ZkBoRec.KlasseEnum;
                            if (vorigeKlasseEnum != nieuwKlasseEnum)
                            {
                                vorigeKlasseEnum = nieuwKlasseEnum;
                                propUpModus = this.MemDbpManager.KlasseSet.IsZoekOvergangToegestaanUpNaarBotBed(vorigeKlasseEnum);
                            }
                            // A non-zero permission lets the entry propagate upward; otherwise it
                            // is passed over.
                            if (propUpModus != 0)
                            {
                                PropageerNonVirginUpVoorOnderEboUP(ZkEboRec, DhDbPropagatieModus.UpNaarBotBed);
                            }
                        }
                        ZkEboRec = GeefVolgendeZkEboUitPropagatieWorkList(PropagEboCursor);
                        j++;
                    }
                }
            }

            if (TEST_CONSISTENTIE_ZOEKGRAAF_NA_PROPAGEER_NONVIRGIN_UP2)
            {
                TestConsistentieZoekGraaf(false, true, false, false, KandidaatList, "na propageer nonvirgin up2", DbpStr);
            }
        }

        private void PropageerNonVirginUpVoorOnderEboUP(DhDbZkEboRec ZkEboRec, DhDbMemDbpZoekSessie.DhDbPropagatieModus PropagatieModus)
        {
            // With UpNaarProductBots in the mode, every upper EBO is queued; otherwise only upper
            // EBOs whose BO class is BetrBot. Fiats without an upper owner are skipped.
            bool proudMidProp = (PropagatieModus & DhDbPropagatieModus.UpNaarProductBots) != 0;
            for (int i = 0; i < ZkEboRec.BovenFiatSet.Count; i++)
            {
                DhDbZkEboRec BovenZkEboRec;
                BovenZkEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)ZkEboRec.BovenFiatSet.MemberRow[i]).OwnerBovenEbo.Owner;
                if (BovenZkEboRec != null)
                {
                    if (proudMidProp || BovenZkEboRec.ZkBoRec.KlasseEnum == DorviNo.DhDbKlasseEnum.BetrBot)
                    {
                        MarkeerEboEnZetEboInNonVirginPropagatieWorkList(BovenZkEboRec, PropagatieModus, ZkEboRec);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the bron EBOs for deletion. When all main EBOs are bron EBOs, the whole main list
        /// moves to the worklist and the bron list is cleared; otherwise the bron EBOs are split
        /// off the main list and moved. BOTs without bron EBOs add nothing.
        /// </summary>
        private void PropageerNonVirginNegatief()
        {
            for (int i = 0; i < AantActieveBot; i++)
            {
                DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = ActieveBotRow[i];
                DhDbLog.LogAssert(memDbpZoekSessieBot.MainZkEboRecList.Count != 0, "MEMDBZS_PRPNVRGNNEG_BTNOEBOS");
                if (memDbpZoekSessieBot.BronZkEboRecList.Count != 0)
                {
                    if (memDbpZoekSessieBot.BronZkEboRecList.Count == memDbpZoekSessieBot.MainZkEboRecList.Count)
                    {
                        PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.MainZkEboRecList, true);
                        memDbpZoekSessieBot.BronZkEboRecList.Clear();
                    }
                    else
                    {
                        memDbpZoekSessieBot.BronZkEboRecList.VerwijderUitOmvattendeList(memDbpZoekSessieBot.MainZkEboRecList);
                        PropagZkEboWorkList.AddList2Tail(memDbpZoekSessieBot.BronZkEboRecList, true);
                    }
                }
            }

            // Scratch list for item statistics, shared by every upper-EBO evaluation in this pass;
            // 12 is only its starting capacity.
            List<DhDbItemRec> itemListREUSE = new List<DhDbItemRec>(12);

            int PropAantZkEboRec = 0;
            // Logging of deleted EBOs starts on only when the switch is set.
            // MaakLoggingVoorDeletedEbo returns whether to go on, so once it returns false no
            // further EBO is logged in this pass.
            bool foutgegaanBij001 = LOG_DELETED_EBOS_BIJ_ZOEKEN;

            // The counter stays raised for the whole walk, during which the upper-EBO evaluation
            // uses item marks as counters.
            MemDbpManager.AantalMarkeringenInGebruikInItems++;

            //Traverseer top-down
            for (DhDbZkEboRec ZkEboRec = (DhDbZkEboRec)(DorviNo.AldeRenDubbelLinkedList.AldeRenBasisRec)PropagZkEboWorkList.Next; ZkEboRec != null; ZkEboRec = (DorviNo.AldeRenDubbelLinkedList.AldeRenBasisRec)ZkEboRec.Next as DhDbZkEboRec)
            {
                if (foutgegaanBij001)
                { foutgegaanBij001 = ZkEboRec.MaakLoggingVoorDeletedEbo(ref PropAantZkEboRec); }

                // Both neighbour sets are evaluated before the pivot is destroyed.
                // ZetEboKlaarVoorVernietiging appends to the worklist tail, and the loop follows
                // Next links, so EBOs queued here are destroyed later in this same walk, cascading
                // until nothing new is queued.
                EvalueerBovenEbosVoorEvtVernietigen(ZkEboRec, itemListREUSE);
                EvalueerOnderEbosVoorEvtVernietigen(ZkEboRec);
                VernietigEbo(ZkEboRec);
            }

            // The walked entries are removed from the worklist before the counter is lowered.
            PropagZkEboWorkList.Clear();

            MemDbpManager.AantalMarkeringenInGebruikInItems--;

            // Drops the per-EBO admin built during this pass from every EBO still in a main list.
            VerwijderVerplichteOpbouwItemAdminUitEbos();
        }

        /// <summary>
        /// For each upper EBO of the pivot that is neither queued (bit 8192) nor marked with bit 1,
        /// decides whether losing the pivot removes its support. An upper EBO with only this one
        /// lower fiat is removed. A BetrBot upper EBO with more lower links is kept without further
        /// checks.
        /// </summary>
        private void EvalueerBovenEbosVoorEvtVernietigen(DhDbZkEboRec PivotEboRec, List<DhDbItemRec> ItemListREUSE)
        {
            for (int i = 0; i < PivotEboRec.BovenFiatSet.Count; i++)
            {
                AldeRenZkFiatRec ZkFiatRec = (AldeRenZkFiatRec)PivotEboRec.BovenFiatSet.MemberRow[i];
                DhDbZkEboRec BBebo = (DhDbZkEboRec)ZkFiatRec.OwnerBovenEbo.Owner;
                if (BBebo != null && (BBebo.Mark & 8193) == 0)
                {
                    bool fasWas1 = BBebo.ZkBoRec.KlasseEnum == BetrBot;
                    bool bbeboKanWeg = false;
                    if (fasWas1)
                    {
                        if (BBebo.OnderFiatSet.Count == 1)
                        {
                            bbeboKanWeg = true;
                        }
                    }
                    else if (BBebo.OnderFiatSet.Count == 1)
                    {
                        bbeboKanWeg = true;
                    }
                    else
                    {
                        // For a non-BetrBot upper EBO with several lower links, each OR on the
                        // connecting fiat whose OirVlaggen has bit 1 is counted against the upper
                        // EBO's per-item admin. The upper EBO goes once an item's count is 1 or
                        // less.
                        for (int j = 0; j < ZkFiatRec.OrSet.Count; j++)
                        {
                            DhDbOpbouwItemRelatieRec orRec = (DhDbOpbouwItemRelatieRec)ZkFiatRec.OrSet.ElementRow[j].QHoortBijOpbouwItemRelatie.QHead.Data;
                            if ((orRec.OirVlaggen & 1) != 0)
                            {
                                DhDbItemRec topItem = (DhDbItemRec)orRec.QHoortBijItem.QHead.Data;
                                // First time for this upper EBO:
                                // MaakVerplichteOpbouwItemStatistiek is called with ItemListREUSE,
                                // and each listed item's count is then read from its Mark. If item
                                // X has count 2, losing this fiat lowers it to 1 and the counts
                                // are copied into VerplichteOpbouwItemAdmin; a later pivot
                                // supplying X then finds 1 and removes the upper EBO. A count of 1
                                // or less removes it at once, and no admin is stored.
                                if (BBebo.VerplichteOpbouwItemAdmin == null)
                                {
                                    BBebo.MaakVerplichteOpbouwItemStatistiek(ItemListREUSE);
                                    if (topItem.Mark <= 1)
                                    {
                                        bbeboKanWeg = true;
                                    }
                                    else
                                    {
                                        topItem.MarkeerAlsGetalDecrement();
                                        BBebo.VerplichteOpbouwItemAdmin = new sDhDbItemRecMetAantal[ItemListREUSE.Count];
                                        for (int k = 0; k < ItemListREUSE.Count; k++)
                                        {
                                            DhDbItemRec _itemRec = ItemListREUSE[k];
                                            BBebo.VerplichteOpbouwItemAdmin[k] = new sDhDbItemRecMetAantal(_itemRec, _itemRec.Mark);
                                        }
                                    }
                                    // Item marks of every listed item are cleared whichever way
                                    // the decision went, so the next upper EBO starts from
                                    // unmarked items.
                                    DhDbItemRec.OnMarkeerItemsAlsGetal(ItemListREUSE, true);
                                }
                                else
                                {
                                    // On later visits the item is found in the stored admin by
                                    // reference, and the count is kept there instead of in item
                                    // marks.
                                    int admIdx = -1;
                                    for (int k = 0; k < BBebo.VerplichteOpbouwItemAdmin.Length; k++)
                                    {
                                        if (ReferenceEquals(BBebo.VerplichteOpbouwItemAdmin[k].ItemRec, topItem))
                                        {
                                            admIdx = k;
                                            break;
                                        }
                                    }
                                    if (BBebo.VerplichteOpbouwItemAdmin[admIdx].Aantal <= 1)
                                    {
                                        bbeboKanWeg = true;
                                    }
                                    else
                                    {
                                        BBebo.VerplichteOpbouwItemAdmin[admIdx].Aantal--;
                                    }
                                }
                            }
                        }
                    }
                    if (bbeboKanWeg)
                    {
                        ZetEboKlaarVoorVernietiging(BBebo);
                    }
                }
            }
        }

        /// <summary>
        /// For each lower EBO that is neither queued nor marked with bit 1: if the pivot is a
        /// BetrBot EBO, the lower EBO always goes. Otherwise it goes when the pivot was its only
        /// upper link, or when it has exactly two upper links and the other one belongs to a
        /// BetrBot EBO. With three or more upper links it is kept.
        /// </summary>
        private void EvalueerOnderEbosVoorEvtVernietigen(DhDbZkEboRec PivotEboRec)
        {
            bool fasWas2 = PivotEboRec.ZkBoRec.KlasseEnum == DorviNo.DhDbKlasseEnum.BetrBot;
            for (int i = 0; i < PivotEboRec.OnderFiatSet.Count; i++)
            {
                AldeRenZkFiatRec ZkFiatRec = (AldeRenZkFiatRec)PivotEboRec.OnderFiatSet.MemberRow[i];
                DhDbZkEboRec OnderZkEboRec = (DhDbZkEboRec)ZkFiatRec.OwnerOnderEbo.Owner;
                if ((OnderZkEboRec.Mark & 8193) == 0)
                {
                    bool ebocKanWeg = false;
                    if (fasWas2)
                    {
                        ebocKanWeg = true;
                    }
                    else if (OnderZkEboRec.BovenFiatSet.Count == 1)
                    {
                        ebocKanWeg = true;
                    }
                    else if (OnderZkEboRec.BovenFiatSet.Count == 2)
                    {
                        // IndexNr is taken as this fiat's position in the lower EBO's
                        // BovenFiatSet, so with two entries 1 - IndexNr picks the other one: 0
                        // gives 1 and 1 gives 0.
                        int boIdx = ZkFiatRec.OwnerOnderEbo.IndexNr;
                        int aInx = 1 - boIdx;
                        DhDbZkEboRec OtherBovenZkEboRec;
                        OtherBovenZkEboRec = (DhDbZkEboRec)((AldeRenZkFiatRec)OnderZkEboRec.BovenFiatSet.MemberRow[aInx]).OwnerBovenEbo.Owner;
                        if (OtherBovenZkEboRec != null && OtherBovenZkEboRec.ZkBoRec.KlasseEnum == DorviNo.DhDbKlasseEnum.BetrBot)
                        {
                            ebocKanWeg = true;
                        }
                    }
                    if (ebocKanWeg)
                    {
                        ZetEboKlaarVoorVernietiging(OnderZkEboRec);
                    }
                }
            }
        }


        /// <summary>
        /// Bit 8192 is what the 8193 tests in both evaluators check, so an EBO queued here is
        /// skipped by later evaluations. The EBO also leaves its BOT's main list, found at index
        /// KlasseEnum - 1, and joins the worklist tail, where the top-down walk in
        /// PropageerNonVirginNegatief reaches it.
        /// </summary>
        private void ZetEboKlaarVoorVernietiging(DhDbZkEboRec EboRec)
        {
            EboRec.Markeer(8192);
            // Any admin built for this EBO is dropped, since the EBO is about to be destroyed.
            EboRec.VerplichteOpbouwItemAdmin = null;
            DhDbMemDbpZoekSessieBot memDbpZoekSessieBot = this.MemDbpZoekSessieBotRow[(int)EboRec.ZkBoRec.KlasseEnum - 1];
            EboRec.VerwijderUitList(memDbpZoekSessieBot.MainZkEboRecList);
            PropagZkEboWorkList.Add2Tail(EboRec);
        }


        /// <summary>
        /// Walks each active BOT's main list through Next links and drops every EBO's admin, which
        /// only holds counts for one negative pass.
        /// </summary>
        private void VerwijderVerplichteOpbouwItemAdminUitEbos()
        {
            for (int j = 0; j < AantActieveBot; j++)
            {
                DhDbZkEboRec ZkEboRec = (DorviNo.AldeRenDubbelLinkedList.AldeRenBasisRec)ActieveBotRow[j].MainZkEboRecList.Next as DhDbZkEboRec;
                while (ZkEboRec != null)
                {
                    ZkEboRec.VerplichteOpbouwItemAdmin = null;
                    ZkEboRec = (DorviNo.AldeRenDubbelLinkedList.AldeRenBasisRec)ZkEboRec.Next as DhDbZkEboRec;
                }
            }
        }


        /// <summary>
        /// Looks up each DO id in the object hash and marks found DOs with bit 1, recording them in
        /// AlgObjectMarkeerLijstREUSE. ZoekPartStr grows by one entry per id: either the object
        /// string or the id with NietGevonden. Found objects are asserted to be DOs of
        /// DotKlaBasRec's class.
        /// </summary>
        private void MarkeerDosEnBoomNazaten(DhDbKlasseBasisRec DotKlaBasRec, bool IsPositiefDoCriterium, Guid[] DoIds, string DbpStr, ref string ZoekPartStr)
        {

            bool nazatenMeenemen = NAZATEN_MEENEMEN_BIJ_DO_ZOEKEN;

            //Markeer de DO's waarvan alleen de DO zelf meedoet, of de DO met Nazaten, na.
            for (int i = 0; i < DoIds.Length; i++)
            {
                Guid DoGuid = DoIds[i];
                DhDbAlgObjectRec DoRec;
                // TryGetValue leaves DoRec null when the id is absent, so the null check below
                // covers a missing id.
                this.MemDbpManager.AlgObjectSet.DHash.TryGetValue(DoGuid, out DoRec);
                if (DoRec == null)
                {
                    ZoekPartStr += ",[" + DoGuid.ToString() + "=NietGevonden]";
                    DhDbLog.LogTrace("MEMDBZS_MRKDONAZ_DONTFND", LogScherpteNiv2, "DO bestaat niet: " + DoGuid.ToString() + DbpStr);
                }
                else
                {
                    ZoekPartStr += "," + DoRec.MaakAlgObjStr();
                    DhDbLog.LogAssert(DoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "MEMDBZS_MRKDONAZ_NOTDO");
                    DhDbLog.LogAssert(DotKlaBasRec.Id == DoRec.KlasseId, "MEMDBZS_MRKDONAZ_DOTERR");

                    // MarkeerAlsNodig reports whether the DO was newly marked. Descendants are
                    // taken along only then, so an id listed twice, or a DO that already had the
                    // mark, is not expanded again.
                    bool doMarkeerdd = DoRec.MarkeerAlsNodig(1u, AlgObjectMarkeerLijstREUSE.Lijst);
                    if (nazatenMeenemen & doMarkeerdd)
                    {
                        #region NAZATEN_MEENEMEN_BIJ_DO_ZOEKEN

                        string doKlaBasStrB = DoRec.MaakAlgObjStrMetType();
                        int aantActieveNazaten = 0;
                        // aantActieveNazaten is filled by NeemBoomNazatenMee and only used for the
                        // trace line.
                        NeemBoomNazatenMee(DoRec, DotKlaBasRec, AlgObjectMarkeerLijstREUSE.Lijst, ref aantActieveNazaten);
                        DhDbLog.LogTrace("MEMDBZS_MRKDONAZ_NNAZAAT", LogScherpteNiv3, "Deelobject " + doKlaBasStrB + " neemt " + aantActieveNazaten.ToString() + " actieve nazaten mee" + DbpStr);

                        #endregion
                    }
                }
            }
        }
    }
}

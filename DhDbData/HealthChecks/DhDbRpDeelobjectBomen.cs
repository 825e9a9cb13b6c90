/*
 * Reports the deelobject trees formed by boomouder links and checks them. A first sweep over all
 * AlgObjects collects the root deelobjecten. It logs children or parents that are not
 * deelobjecten, which is fatal and stops the analysis, and class mismatches between child and
 * parent, which are not. Each root's tree, in sorted order, is then printed by a recursive walk:
 * either in full, or only selected branches after a marking pass. Deelobjecten still unmarked
 * afterwards were not reached from any root, so their boomouder chains are followed to find and
 * report cycles. Finally every deelobject's mark is checked and cleared, because the Mark bits are
 * shared state that must be zero on entry.
 */
using System;
using System.Collections.Generic;

using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    // Rapporteren van de deelobjectbomen en zoeken naar problemen in de boomouder-relaties:
    // * Er is een AlgObject met een boomouder dat geen DO is
    // * Er is een boomouder die geen DO is
    // * Kind en ouder hebben verschillende Klassen
    // * Boomoudercirkels

    // Rapportagevormen:
    // *Rap:      Rapporteer de bomen volledig - NIET-MarkerenVoorPrinten en PrintAlles
    // *RapMin:   Markeer eerst de te rapporteren takken (MarkerenVoorPrinten), rapporteer daarna alleen die takken (NIET-PrintAlles)
    internal class DhDbRpDeelobjectBomen
    {
        #region Globals ---------------------------------------------------------------------------

        /// <summary>
        /// Owning health-check run; its MemDbpManager supplies the AlgObject set and the AlgObject
        /// type records walked here.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbRpDeelobjectBomen(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }
        #endregion

        #region RapporteerDeelobjectBomen ---------------------------------------------------------
        /// <summary>
        /// AantError grows by one for every error found: non-deelobjecten in trees, class
        /// mismatches, and each deelobject in a cycle.
        /// </summary>
        internal void RapporteerDeelobjectBomen(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // Globals ---------------
            int FatalErrCnt = 0;
            // True prints every tree completely; false prints only the branches selected by the
            // marking pass.
            bool RapporteerAlles = DhDbGlobals.RAPPORTEER_DEELOBJECT_BOMEN_COMPLEET; // setting
            // Doorloop alle AlgObjectRecords --------------------------------------
            List<DhDbAlgObjectRec> TakWortelreps = new List<DhDbAlgObjectRec>();
            foreach (KeyValuePair<Guid, DhDbAlgObjectRec> MemDbSetEntry in HC.MemDbpManager.AlgObjectSet.DHash)
            {
                DhDbAlgObjectRec DhDbAlgObjectRecAsDoor = MemDbSetEntry.Value;
                // Every AlgObject must start unmarked; marks left from an earlier pass would break
                // the reached-or-not test used for cycle detection.
                DhDbLog.LogAssert(DhDbAlgObjectRecAsDoor.Mark == 0, "RPDOBOMN_RAPDOBOMS_MARKED1");
                // Only parentless deelobjecten become roots; other parentless objects are skipped
                // without error.
                if (DhDbAlgObjectRecAsDoor.QHoortBijBoomouder == null)  // Wortel van een boom
                {
                    if (DhDbAlgObjectRecAsDoor.AlgObjectType == DhDbAlgObjectType.Deelobject)
                    {
                        TakWortelreps.Add(DhDbAlgObjectRecAsDoor);
                    }
                    continue;
                }
                if (DhDbAlgObjectRecAsDoor.AlgObjectType != DhDbAlgObjectType.Deelobject)
                {
                    AantError++;
                    // Only objects in trees that are not deelobjecten count as fatal; a class
                    // mismatch is logged but the analysis goes on.
                    FatalErrCnt++;
                    string AlgObjectIdStr = DhDbAlgObjectRecAsDoor.MaakAlgObjStrMetType();
                    string AlgObjectTypeStr = DhDbAlgObjectRecAsDoor.MaakAlgObjTypeStr();
                    DhDbLog.LogError("RPDOBOMN_RAPDOBOMS_ALGOBJTP", DhDbLogSeverity.Error, "AlgObject " + AlgObjectIdStr + " van type " + AlgObjectTypeStr + " heeft toch boomouder");
                }
                DhDbAlgObjectRec AlgObjectOuderRec = (DhDbAlgObjectRec)DhDbAlgObjectRecAsDoor.QHoortBijBoomouder.QHead.Data;
                DhDbKlasseRec KlasseOud = DhDbAlgObjectRecAsDoor.GeefKlasseRec();
                DhDbKlasseRec KlasseNieuw = AlgObjectOuderRec.GeefKlasseRec();
                if (KlasseOud != KlasseNieuw)
                {
                    AantError++;
                    string AlgObjectIdStr = DhDbAlgObjectRecAsDoor.MaakAlgObjStrMetType();
                    string AlgObjectOuderIdStr = AlgObjectOuderRec.MaakAlgObjStrMetType();
                    DhDbLog.LogError("RPDOBOMN_RAPDOBOMS_AOKLAS", DhDbLogSeverity.Error, "AlgObject-kind " + AlgObjectIdStr + " en AlgObject-ouder " + AlgObjectOuderIdStr + " hebben verschillende Klassen: " + KlasseOud.KlasseBasisRec.KlasseEnum.ToString() + " en " + KlasseNieuw.KlasseBasisRec.KlasseEnum.ToString());
                }
                if (AlgObjectOuderRec.AlgObjectType != DhDbAlgObjectType.Deelobject)
                {
                    AantError++;
                    FatalErrCnt++;
                    string AlgObjectIdStr = DhDbAlgObjectRecAsDoor.MaakAlgObjStrMetType();
                    string AlgObjectOuderIdStr = AlgObjectOuderRec.MaakAlgObjStrMetType();
                    string AlgObjectOuderTypeStr = AlgObjectOuderRec.MaakAlgObjTypeStr();
                    DhDbLog.LogError("RPDOBOMN_RAPDOBOMS_AOTPODR", DhDbLogSeverity.Error, "AlgObject-kind " + AlgObjectIdStr + " heeft AlgObject-ouder " + AlgObjectOuderIdStr + " die geen deelobject is: " + AlgObjectOuderTypeStr);
                }
            }
            if (FatalErrCnt > 0)
            {
                DhDbLog.LogError("RPDOBOMN_RAPDOBOMS_STOPANAL", DhDbLogSeverity.Error, "Einde analyse wegens fatale fouten: er zitten AlgObjecten in de bomen die niet een deelobject zijn.");
                // The return comes before any marking, so no marks need clearing on this path.
                return;
            }
            // Sorting the roots makes the report order repeatable.
            TakWortelreps.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
            
            // Rapporteer de bomen vanaf de wortels ---------
            for (int TakCnt = 0; TakCnt < TakWortelreps.Count; TakCnt++)
            {
                DhDbAlgObjectRec DoRec = TakWortelreps[TakCnt];
                if (RapporteerAlles)
                {
                    // A single pass both marks each reached node with bit 1 and prints it.
                    RapporteerEnMarkeerDeelobjectBomenRecursief(DoRec, false, true, 0, string.Empty);
                }
                else
                {
                    // The first pass marks reached nodes with bit 1 and selects branches with bit
                    // 16; the second prints only the selected ones.
                    RapporteerEnMarkeerDeelobjectBomenRecursief(DoRec, true, false, 0, string.Empty);
                    RapporteerEnMarkeerDeelobjectBomenRecursief(DoRec, false, false, 0, string.Empty);
                }
            }

            // Afsluiting: zoek boomoudercirkels bij de niet bereikte deelobjecten en wis daarna alle markeringen --------
            TakWortelreps = null;
            {
                int CirkelCnt = 0;
                DhDbAlgObjectTypeRec DhDbAlgObjectTypeRecAsDo = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)(DhDbAlgObjectType.Deelobject)];
                // All deelobjecten are visited here through the deelobject type's class-and-type
                // records, one queue per record.
                for (int KlasEtypCnt = 0; KlasEtypCnt < DhDbAlgObjectTypeRecAsDo.RelatieAoType2KlasseEnAoType.Length; KlasEtypCnt++)
                {
                    DhDbKlasseEnAoTypeRec KlasEtypRec = DhDbAlgObjectTypeRecAsDo.RelatieAoType2KlasseEnAoType[KlasEtypCnt];
                    if (KlasEtypRec.QOmvatAlgObjecten != null)
                    {
                        for (DhDbQueueItem Qi = KlasEtypRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                        {                            
                            DhDbAlgObjectRec AlgObjectRec = (DhDbAlgObjectRec)Qi.Data;
                            // Mark 0 after the tree passes means no root reaches this deelobject,
                            // so it must have a boomouder; otherwise it would have been a root.
                            if (AlgObjectRec.Mark == 0)
                            {
                                AnalyseerBoomOuderCirkel(AlgObjectRec, ref CirkelCnt, ref AantError);
                            }
                        }
                    }
                }
                for (int KlasEtypCnt = 0; KlasEtypCnt < DhDbAlgObjectTypeRecAsDo.RelatieAoType2KlasseEnAoType.Length; KlasEtypCnt++)
                {
                    DhDbKlasseEnAoTypeRec KlasEtypRec = DhDbAlgObjectTypeRecAsDo.RelatieAoType2KlasseEnAoType[KlasEtypCnt];
                    if (KlasEtypRec.QOmvatAlgObjecten != null)
                    {
                        for (DhDbQueueItem Qi = KlasEtypRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                        {
                            DhDbAlgObjectRec AlgObjectRec = (DhDbAlgObjectRec)Qi.Data;
                            // After the tree and cycle passes, every deelobject carries some mark
                            // and no temporary bit 8 remains.
                            DhDbLog.LogAssert(AlgObjectRec.Mark != 0, "RPDOBOMN_RAPDOBOMS_MARKED2");
                            DhDbLog.LogAssert((AlgObjectRec.Mark & 8) == 0, "RPDOBOMN_RAPDOBOMS_MARKERR");
                            // Clears the marks, as the unmarked-on-entry assertion of the next run
                            // requires.
                            AlgObjectRec.OnMarkeer();
                        }
                    }
                }
            }
        }
        #endregion

        #region AnalyseerBoomOuderCirkel ----------------------------------------------------------
        // Volgt de boomouderketen vanaf een niet-bereikt deelobject en rapporteert een eventuele cirkel
        private void AnalyseerBoomOuderCirkel(DhDbAlgObjectRec StartDoRec, ref int CirkelNr, ref int AantError)
        {
            // Markeringen:
            // * 1  : bereikt vanuit een wortel
            // * 2  : zit in een cirkel
            // * 4  : leidt naar een cirkel
            // * 8  : tijdelijke markering tijdens het volgen van de keten
            // * 16 : te rapporteren
            DhDbLog.LogAssert(StartDoRec.Mark == 0, "RPDOBOMN_ANABOMCIR_MARKED");
            // Example: the chain A→B→C→B starts at A. A, B and C get bit 8, and the walk stops at
            // B because its mark is non-zero. B and C become cycle 1 with bit 2, and A then gets
            // bit 4.
            DhDbAlgObjectRec CurDoRec = StartDoRec;
            // Volg de boomouders tot een al gemarkeerd AlgObject
            do
            {
                // Bit 8 tags the chain of this walk; the loop ends at the first object already
                // marked, either from an earlier walk or by this one.
                CurDoRec.Markeer((uint)8);
                DhDbLog.LogAssert(CurDoRec.QHoortBijBoomouder != null, "RPDOBOMN_ANABOMCIR_NOOUDER");
                CurDoRec = (DhDbAlgObjectRec)CurDoRec.QHoortBijBoomouder.QHead.Data;
            } while (CurDoRec.Mark == 0);
            // A stop at an object with bit 2 or 4 means the chain joins a cycle already reported,
            // so only its tail is marked below.
            if ((CurDoRec.Mark & (uint)2) == 0 && (CurDoRec.Mark & (uint)4) == 0)
            {
                // A stop object carrying bit 8 belongs to this walk, so the walk has closed a new
                // cycle.
                if ((CurDoRec.Mark & (uint)8) != 0)
                {
                    // Nieuwe cirkel ontdekt
                    CirkelNr++;
                    DhDbAlgObjectRec CirkelStartRec = CurDoRec;
                    do
                    {
                        // The mark is replaced by bit 2; since bit 8 is then gone, the loop stops
                        // when it is back at the cycle's first member.
                        CurDoRec.OnMarkeer();
                        CurDoRec.Markeer((uint)2);
                        string AlgObjectStr = CurDoRec.MaakAlgObjStrMetType();
                        DhDbLog.LogError("RPDOBOMN_ANABOMCIR_BMODRLOP", DhDbLogSeverity.Error, "DO zit in boomouderloop " + CirkelNr.ToString() + ": " + AlgObjectStr);
                        AantError++;
                        CurDoRec = (DhDbAlgObjectRec)CurDoRec.QHoortBijBoomouder.QHead.Data;
                    } while ((CurDoRec.Mark & (uint)8) != 0);
                    DhDbLog.LogAssert(CurDoRec == CirkelStartRec, "RPDOBOMN_ANABOMCIR_LOOPERR");
                }
                else
                {
                    // Een gemarkeerd AlgObject buiten een cirkel zou hier niet bereikt mogen worden
                    DhDbLog.LogAssert(false, "RPDOBOMN_ANABOMCIR_MARKERR");
                }
            }
            // De rest van de keten leidt naar een cirkel
            CurDoRec = StartDoRec;
            // The remaining nodes with bit 8 form the tail; the loop stops at the first node
            // without bit 8, a cycle member or an object marked earlier.
            while ((CurDoRec.Mark & (uint)8) != 0)
            {
                CurDoRec.OnMarkeer();
                CurDoRec.Markeer((uint)4);
                CurDoRec = (DhDbAlgObjectRec)CurDoRec.QHoortBijBoomouder.QHead.Data;
            }
        }
        #endregion

        #region RapporteerEnMarkeerDeelobjectBomenRecursief ---------------------------------------
        // Recursief
        // DoOuderRec is gemarkeerd door een eerdere markeerronde, of niet gemarkeerd
        private void RapporteerEnMarkeerDeelobjectBomenRecursief(DhDbAlgObjectRec DoOuderRec, bool MarkerenVoorPrinten, bool PrintAlles, int Level, string LeadStr)
        {
            // Eerst zelf markeren en rapporteren als relevant
            DhDbAlgObjectRec AlgObjectRecAsDo = DoOuderRec;
            // The marking pass and the full print mark reached nodes with bit 1; the minimal print
            // pass relies on bit 1 set by the earlier marking pass.
            if (MarkerenVoorPrinten | PrintAlles)
            {
                AlgObjectRecAsDo.Markeer((uint)1);
            }
            if (MarkerenVoorPrinten)
            {
                // A node with Populariteit of at most 97 is selected with bit 16, together with
                // all its ancestors.
                if (AlgObjectRecAsDo.Populariteit <= 97)
                {
                    AlgObjectRecAsDo.Markeer((uint)16);
                    DhDbAlgObjectRec CurDhDbAlgObjectRec = AlgObjectRecAsDo;
                    while (CurDhDbAlgObjectRec.QHoortBijBoomouder != null)
                    {
                        CurDhDbAlgObjectRec = (DhDbAlgObjectRec)CurDhDbAlgObjectRec.QHoortBijBoomouder.QHead.Data;
                        // An ancestor that already has bit 16 had its own ancestors marked then
                        // too, so the upward walk can stop.
                        if ((CurDhDbAlgObjectRec.Mark & (uint)16) != 0)
                        {
                            break;
                        }
                        CurDhDbAlgObjectRec.Markeer((uint)16);
                    }
                }
            }
            else if (PrintAlles || ((AlgObjectRecAsDo.Mark & (uint)16) != 0))
            {
                string StringRec = AlgObjectRecAsDo.MaakAlgObjStrNaamEnSynoniemen();
                // Stap 2: Rapporteer deze record
                DhDbKlasseRec KlasseRec = AlgObjectRecAsDo.GeefKlasseRec();
                // Example at level 2: a tab, "2", a tab, the class abbreviation, a tab, then four
                // spaces of lead before the name and synonyms.
                DhDbLog.LogTrace("RPDOBOMN_RAPDOBOMSR_HIT", DhDbLogSeverity.Debug, "\t" + Level.ToString() + "\t" + KlasseRec.KlasseBasisRec.NaamAfkorting + "\t" + LeadStr + StringRec);
            }
            else
            {
                // In the minimal print pass, a node without bit 16 has no selected descendants,
                // because selection always marks every ancestor; so its whole subtree is skipped.
                return;
            }

            // Dan kinderen
            if (!DoOuderRec.QOmvatBoomkinderen.IsQHeadLeeg())
            {
                List<DhDbAlgObjectRec> DoKindRecList = new List<DhDbAlgObjectRec>();
                for (DhDbQueueItem Qi = DoOuderRec.QOmvatBoomkinderen.Next; Qi != Qi.QHead; Qi = Qi.Next)
                {
                    DhDbAlgObjectRec DoKindRec = (DhDbAlgObjectRec)Qi.Data;
                    DoKindRecList.Add(DoKindRec);
                }
                if (!MarkerenVoorPrinten)
                {
                    // Order only matters when printing, so the marking pass leaves the children in
                    // queue order.
                    DoKindRecList.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpNaam);
                }

                for (int Cnt = 0; Cnt < DoKindRecList.Count; Cnt++)
                {
                    DhDbAlgObjectRec SubDoRec = DoKindRecList[Cnt];
                    // The lead string grows by two spaces per level so the printed tree shows its
                    // depth.
                    RapporteerEnMarkeerDeelobjectBomenRecursief(SubDoRec, MarkerenVoorPrinten, PrintAlles, Level + 1, LeadStr + "  ");
                }
            }
        }
        #endregion
    }
}

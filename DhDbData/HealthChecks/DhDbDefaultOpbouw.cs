/*
 * Validates every opbouw item relation in OpbouwItemRelatieSet: its upper object, item type,
 * building-object class and DOT types must fit. Its default opbouw relations must point to
 * building objects that form a pure EBO, either directly or after a KFBO narrows a BO.
 * CheckDefaultOpbouw runs the structural checks in a fixed order, skips the later stages for a
 * relation once one stage fails, and hands each default relation to CheckDefaultOrRec. In the KFBO
 * case, CheckDefaultOrRec sets mark bit 0x01 on items and part objects and clears it again before
 * returning. Each error raises AantError and is logged; totals and a histogram go to the trace
 * log.
 */
using System;
using DorviNo;
using DhDbData.MemoryDb;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Runs the default-opbouw check over the opbouw relation set of the health-check command's
    /// MemDbpManager.
    /// </summary>
    class DhDbDefaultOpbouw
    {
		internal DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC;

		internal DhDbDefaultOpbouw(DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		/// <summary>
		/// Errors are counted into AantError and logged, not thrown. Relations whose item is of
		/// type VrijeRelatie are skipped entirely and appear in no statistic.
		/// </summary>
		internal void CheckDefaultOpbouw(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            int totAantAoItemRec = 0;
            int totAantAoItemRecMetDfltOpb = 0;
            // Histogram of how many default relations each fully checked opbouw item relation has,
            // filled by DhDbTools.VoegHitToeAanHistogram.
            int[] dfltOpbHist = new int[6];
            int totAantDfltRelatie = 0;
            int totAantDfltRelatieNaarBoEbo = 0;
            int totAantDfltRelatieViaKfboNaarBoEbo = 0;
            string dfltOpbStr;

            // The relation's item, upper object and opbouw relations are each reached through the
            // head of the matching queue.
            foreach (System.Collections.Generic.KeyValuePair<DhDbOpbouwItemRelatieKeyRec, DhDbOpbouwItemRelatieRec> keyPair in HC.MemDbpManager.OpbouwItemRelatieSet.DHash)
            {
                DhDbOpbouwItemRelatieRec oiRec = keyPair.Value;

                DhDbItemRec itemRec = (DhDbItemRec)oiRec.QHoortBijItem.QHead.Data;
                // Free relations are not counted in #OIR and get no further checks.
                if (itemRec.ItemType == DhDbItemType.VrijeRelatie) continue;
                totAantAoItemRec++;

                DhDbKlasseRec clsRecBovenObject = null;
                DhDbKlasseRec clsRecOpbouwItem = null;

                DhDbAlgObjectRec BovenAoRec = (DhDbAlgObjectRec)oiRec.QHoortBijBovenObject.QHead.Data;
                string BovenAoStr = BovenAoRec.MaakAlgObjStrMetType();
                string ItemStr = itemRec.MaakItemStr();

                // Gates the stages below: once a stage fails, later stages for this relation are
                // skipped. The two DOT-type checks can still both report.
                bool OpbouwOk = true;

                bool BovenIsIcDo = (BovenAoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject);
                bool BovenIsDo = (BovenAoRec.AlgObjectType == DhDbAlgObjectType.Deelobject);
                // The upper object must be a part object (Deelobject) or an item container part
                // object.
                if (!BovenIsIcDo && !BovenIsDo)
                {
                    AantError++; OpbouwOk = false;
                    DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_AOTP", DhDbLogSeverity.Error, BovenAoStr + " van type " + BovenAoRec.MaakAlgObjTypeStr() + " heeft opbouw " + ItemStr);
                }
                // Runs only when the upper object passed, so a relation logs at most one of these
                // first two errors.
                if (OpbouwOk && itemRec.ItemType != DhDbItemType.Opbouw)
                {
                    AantError++; OpbouwOk = false;
                    DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_ITEMTP", DhDbLogSeverity.Error, BovenAoStr + " heeft opbouw " + ItemStr + " van type " + itemRec.MaakItemTypeStr());
                }

                if (OpbouwOk)
                {
                    clsRecBovenObject = BovenAoRec.GeefKlasseRec();
                    // Both classes are expected to be Bouwobject classes, and their
                    // BouwobjectKlasse must be the same record.
                    DhDbLog.LogAssert(clsRecBovenObject.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "DEFLTOPBW_CHDFTOPB_BOVENKLS");
                    clsRecOpbouwItem = itemRec.HoortBijKlasse;
                    DhDbLog.LogAssert(clsRecOpbouwItem.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "DEFLTOPBW_CHDFTOPB_ITEMKLS");

                    DhDbKlasseRec BovenBotKlasse = clsRecBovenObject.BouwobjectKlasse;
                    DhDbKlasseRec OpbouwBotKlasse = clsRecOpbouwItem.BouwobjectKlasse;
                    if (BovenBotKlasse != OpbouwBotKlasse)
                    {
                        AantError++; OpbouwOk = false;
                        DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_DIFFBOT", DhDbLogSeverity.Error, BovenAoStr + " heeft opbouw " + ItemStr + " van andere BOT");
                    }
                }

                if (OpbouwOk)
                {
                    // The upper object's DOT type must be primary, post-primary or secondary,
                    // while the opbouw item's class may only be post-primary or secondary. Both
                    // checks run, so one relation can add two errors here.
                    if (clsRecBovenObject.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.PostPrimair
                     && clsRecBovenObject.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Secundair
                     && clsRecBovenObject.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Primair)
                    {
                        AantError++; OpbouwOk = false;
                        DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_AODOTTP", DhDbLogSeverity.Error, BovenAoStr + " met DOT-type " + clsRecBovenObject.KlasseBasisRec.DeelobjectType.ToString() + " heeft toch opbouw " + ItemStr);
                    }

                    if (clsRecOpbouwItem.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.PostPrimair
                     && clsRecOpbouwItem.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Secundair)
                    {
                        AantError++; OpbouwOk = false;
                        DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_ITEMDOTTP", DhDbLogSeverity.Error, BovenAoStr + " heeft opbouw " + ItemStr + " met DOT-type " + clsRecOpbouwItem.KlasseBasisRec.DeelobjectType.ToString());
                    }
                }

                if (OpbouwOk)
                {
                    // An item container part object may hold an opbouw item but no opbouw
                    // relations. It is never carried into the default statistics, whether or not
                    // it passed this test.
                    if (BovenIsIcDo)
                    {
                        // Treats both a null queue and an empty queue as having no relations.
                        if (!DhDbQueueItem.IsQHeadNullOfLeeg(oiRec.QOmvatOpbouwRelaties))
                        {
                            AantError++;
                            DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_ICMTORS", DhDbLogSeverity.Error, "DO-ItemContainer" + BovenAoStr + " heeft opbouw " + ItemStr + " die niet leeg is");
                        }
                        OpbouwOk = false;
                    }
                }

                // A null relation queue gets no histogram entry, whereas an empty queue records a
                // zero in the histogram.
                if (OpbouwOk && oiRec.QOmvatOpbouwRelaties != null)
                {
                    int aantDfltRelatie = 0;
                    int aantRelatieGel = 0;
                    // Counts all relations and the default ones among them; each default relation
                    // is validated as soon as it is found.
                    for (DhDbQueueItem qi = oiRec.QOmvatOpbouwRelaties.Next; qi != qi.QHead; qi = qi.Next)
                    {
                        aantRelatieGel++;
                        AldeRenOpbouwRelatieRec orRec = (AldeRenOpbouwRelatieRec)qi.Data;
                        if (orRec.IsDefault)
                        {
                            aantDfltRelatie++;
                            CheckDefaultOrRec(orRec, BovenAoStr, ItemStr, ref totAantDfltRelatieNaarBoEbo, ref totAantDfltRelatieViaKfboNaarBoEbo, ref AantError);
                        }
                    }

                    DhDbTools.VoegHitToeAanHistogram(dfltOpbHist, aantDfltRelatie);
                    if (aantDfltRelatie > 0)
                    {
                        totAantAoItemRecMetDfltOpb++;
                        totAantDfltRelatie += aantDfltRelatie;
                        // More than one default is only allowed when bit value 4 of OirVlaggen is
                        // set; the message calls a relation without it a non-MeerMag opbouw. For
                        // example, 2 defaults with OirVlaggen 0 give an error.
                        if (aantDfltRelatie > 1 && (oiRec.OirVlaggen & 4) == 0)
                        {
                            AantError++;
                            DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_MLTDFTOPBNMM", DhDbLogSeverity.Error, BovenAoStr + " heeft in een niet-MeerMag-opbouw " + ItemStr + " " + aantDfltRelatie.ToString() + " stuks default-opbouw (ipv 0 of 1)");
                        }
                    }

                    // For the two hoofdmateriaal opbouw items, a relation with two or more opbouw
                    // objects needs exactly one default, so 0 or more than 1 is an error. A
                    // relation already reported above for multiple defaults adds a second error
                    // here.
                    if (aantRelatieGel > 1 && aantDfltRelatie != 1)
                    {
                        if (itemRec.Id == OPBOUW_ITEM_HOODMATERIAAL_BDOPB || itemRec.Id == OPBOUW_ITEM_HOODMATERIAAL_ODOPB)
                        {
                            AantError++;
                            if (aantDfltRelatie == 0)
                            {
                                DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_HMNODFTOPB0", DhDbLogSeverity.Error, BovenAoStr + " heeft in hoofdmateriaal-opbouw " + ItemStr + " #" + aantRelatieGel.ToString() + " opbouwobjecten maar geen default-opbouw");
                            }
                            else
                            {
                                DhDbLog.LogError("DEFLTOPBW_CHDFTOPB_HMNODFTOPBN", DhDbLogSeverity.Error, BovenAoStr + " heeft in hoofdmateriaal-opbouw " + ItemStr + " #" + aantRelatieGel.ToString() + " opbouwobjecten en daarin teveel default-opbouwobjecten: " + aantDfltRelatie.ToString());
                            }
                        }
                    }
                }

            }

            // Totals and the histogram are logged once after all relations, whatever errors were
            // found.
            dfltOpbStr = DhDbTools.MaakHistogramString(dfltOpbHist, 1, false, -1);
            DhDbLog.LogTrace("DEFLTOPBW_CHDFTOPB_STATIST1", DhDbLogSeverity.LogBasicRun, "#OIR=" + totAantAoItemRec.ToString() +
                                                               ",#OIR met def-opb=" + totAantAoItemRecMetDfltOpb.ToString() +
                                                               ",#def-OR=" + totAantDfltRelatie.ToString() +
                                                               ",#def-OR naar BO-EBO=" + totAantDfltRelatieNaarBoEbo.ToString() +
                                                               ",#def-OR naar KFBO-BO-EBO=" + totAantDfltRelatieViaKfboNaarBoEbo.ToString());
            DhDbLog.LogTrace("DEFLTOPBW_CHDFTOPB_STATIST2", DhDbLogSeverity.LogBasicRun, "Histogram: #DefaultOpbouw in #Oir: " + dfltOpbStr);
		}

        /// <summary>
        /// Judges the target (lower building object) of one default opbouw relation. A BO or
        /// template BO must itself be a pure EBO, a KFBO must narrow a BO or template BO down to a
        /// pure EBO, and any other target type is an error. Pure means every DOT slot holds a
        /// relation with exactly one part object and no slot is empty. Success raises one of the
        /// two ref counters; failure raises AantError.
        /// </summary>
        private void CheckDefaultOrRec(AldeRenOpbouwRelatieRec DefaultOrRec, string BovenAoStr, string ItemStr, ref int TotAantDefaultOrNaarBoEbo, ref int TotAantDefaultOrViaKfboNaarBoEbo, ref int AantError)
        {
            DhDbAlgObjectRec OpbouwObject = (DhDbAlgObjectRec)DefaultOrRec.QHoortBijOnderBouwobject.QHead.Data;
            string OpbouwObjectS = OpbouwObject.MaakAlgObjStrMetType();

            if (OpbouwObject.AlgObjectType == DhDbAlgObjectType.Bouwobject || OpbouwObject.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
            {
				// Directe opbouw naar BO -> Dit moet een pure EBO zijn
				bool PureEbo = true;
				string PureEboFoutR = null;
				int WrkDotAantal = 0;
                // A BO with no DO item relations cannot be an EBO.
                if (OpbouwObject.AantalDeelobjectItemRelaties == 0)
                {
                    PureEbo = false;
					PureEboFoutR = "BO heeft geen DO's";
				}
                else
                {
                    // Scans DOT slots until the first one whose DO count is not 1. WrkDotAantal
                    // counts only the non-null slots seen, so 3 slots with one DO each leave it at
                    // 3.
                    for (int i = 0; i < OpbouwObject.DeelobjectItemRelatieRow.Length; i++)
                    {
                        DhDbDeelobjectItemRelatieRec dor = OpbouwObject.DeelobjectItemRelatieRow[i];
                        if (dor != null)
                        {
                            WrkDotAantal++;
                            uint aantDoRelInDot = (uint)dor.QDeelobjectRelatieMemberSet.Count;
                            if (aantDoRelInDot != 1)
                            {
                                PureEbo = false;
                                string DotNaam = dor.HoortBijItem.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString();
                                if (aantDoRelInDot == 0) PureEboFoutR = "BO heeft geen DO's in DOT " + DotNaam;
                                else PureEboFoutR = "BO heeft meerdere DO's in DOT " + DotNaam;
                                break;
                            }
                        }
                    }
                }
                // A null slot (fewer counted than Length) makes the BO incomplete. This test is
                // skipped once the scan has failed, because an early break also leaves
                // WrkDotAantal short.
                if (PureEbo && OpbouwObject.DeelobjectItemRelatieRow.Length != WrkDotAantal)
                {
                    PureEbo = false;
                    PureEboFoutR = "incompleet BO";
				}
                if (PureEbo)
				{
					TotAantDefaultOrNaarBoEbo++;
                    return;
                }

                AantError++;
                DhDbLog.LogError("DEFLTOPBW_CHDFTORRC_BONOTEBO", DhDbLogSeverity.Error, BovenAoStr + " heeft in opbouwitem " + ItemStr + " default-opbouw naar BO " + OpbouwObjectS + " die geen pure EBO is (" + PureEboFoutR + ")");
                return;
            }

            // A KFBO target is judged by the BO it narrows. The narrowing is the set of DOTs and
            // DOs that the KFBO itself holds relations for.
            if (OpbouwObject.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
            {   // Directe opbouw naar KFBO
                DhDbAlgObjectRec KfboAo = OpbouwObject;
                string KfboAoS = OpbouwObjectS;
                DhDbLog.LogAssert(KfboAo.QHoortBijKnijpObject != null, "DEFLTOPBW_CHDFTORRC_KNYPOBJ");
                DhDbAlgObjectRec KnijpObject = (DhDbAlgObjectRec)KfboAo.QHoortBijKnijpObject.QHead.Data; // e.g. actuele BO/SBO
                string KnyptS = KnijpObject.MaakAlgObjStrMetType();
                // This return happens before any marking, so nothing needs clearing on this path.
                if (KnijpObject.AlgObjectType != DhDbAlgObjectType.Bouwobject
                && KnijpObject.AlgObjectType != DhDbAlgObjectType.SjabloonBouwobject)
                {
                    AantError++;
                    DhDbLog.LogError("DEFLTOPBW_CHDFTORRC_KNPAOTP", DhDbLogSeverity.Error, BovenAoStr + " heeft in opbouw " + ItemStr + " default-opbouw naar KFBO " + KfboAoS
                                                                + " die knijpt op " + KnyptS + " van type " + KnijpObject.MaakAlgObjTypeStr());
                    return;
                }

                if (KfboAo.AantalDeelobjectItemRelaties != 0)
                {   // Voor nog snellere knijp-herkenning performance: markeer de DO-rel-sets volgens KFBO!
                    for (int i = 0; i < KfboAo.DeelobjectItemRelatieRow.Length; i++)
                    {
                        DhDbDeelobjectItemRelatieRec dor = KfboAo.DeelobjectItemRelatieRow[i];
                        if (dor != null)
                        {
                            // Bit 0x01 on the DOT item marks the DOT as narrowed, and bit 0x01 on
                            // each of the KFBO's DOs marks the DOs that remain. Both bits must be
                            // clear on entry, because the scan below only tests bits and cannot
                            // tell old marks from new ones.
                            dor.HoortBijItem.Markeer((ushort)0x01);
                            for (int j = 0; j < dor.QDeelobjectRelatieMemberSet.Count; j++)
                            {
                                DhDbAlgObjectRec door = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)dor.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data; // e.g. eigen/actuele DO
                                DhDbLog.LogAssert(door.AlgObjectType == DhDbAlgObjectType.Deelobject, "DEFLTOPBW_CHDFTORRC_NOTDO1");
                                door.Markeer((uint)0x01);
                            }
                        }
                    }
                }

				// Same pure-EBO test as for a direct BO, applied to the narrowed object, with
				// narrowed DOTs counted through the marks.
				bool PureEbo = true;
				string PureEboFoutR = null;
				int WrkDotAantal = 0;
                if (KnijpObject.AantalDeelobjectItemRelaties == 0)
                {
                    PureEbo = false;
					PureEboFoutR = "BO heeft geen DO's";
				}
                else
                {   // Knijp het BO en check of dat een pure EBO oplevert!
                    for (int i = 0; i < KnijpObject.DeelobjectItemRelatieRow.Length; i++)
                    {
                        DhDbDeelobjectItemRelatieRec dor = KnijpObject.DeelobjectItemRelatieRow[i];
                        if (dor != null)
                        {
                            WrkDotAantal++;
                            DhDbItemRec DotItemRec = dor.HoortBijItem;
                            // Tests the narrowed object's DOT item, so this depends on it being
                            // the same item record that the KFBO marked for that DOT.
                            if ((DotItemRec.Mark & 0x01) != 0)
                            {   // Deze DOT-rel is geknepen door KFBO
                                int aantDoRelGeknepe = 0;
                                // Counts only marked DOs and stops at two, since only one versus
                                // more than one matters. Example: a DOT with DOs d1, d2 and d3
                                // where the KFBO holds d2 has one marked DO, so it passes.
                                for (int j = 0; j < dor.QDeelobjectRelatieMemberSet.Count; j++)
                                {
                                    DhDbAlgObjectRec door = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)dor.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data;
                                    DhDbLog.LogAssert(door.AlgObjectType == DhDbAlgObjectType.Deelobject, "DEFLTOPBW_CHDFTORRC_NOTDO2");
                                    if ((door.Mark & 0x01) != 0)
                                    {
                                        aantDoRelGeknepe++;
                                        if (aantDoRelGeknepe > 1) break; // Al te veel, stop de for-loop
                                    }
                                }
                                if (aantDoRelGeknepe == 1) continue;
                                PureEbo = false;
                                string DotNaam = DotItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString();
                                if (aantDoRelGeknepe == 0) PureEboFoutR = "DOT " + DotNaam + " wordt leeggeknepen";
                                else PureEboFoutR = "meerdere DO's over in geknepen DOT " + DotNaam;
                                break; // for-loop
                            }

                            // A DOT that the KFBO does not narrow must hold exactly one DO on its
                            // own.
                            uint aantDoRelInDot = (uint)dor.QDeelobjectRelatieMemberSet.Count;
                            if (aantDoRelInDot != 1)
                            {
                                PureEbo = false;
                                string DotNaam = DotItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString();
                                if (aantDoRelInDot == 0) PureEboFoutR = "BO heeft geen DO's in ongeknepen DOT " + DotNaam;
                                else PureEboFoutR = "BO heeft meerdere DO's in ongeknepen DOT " + DotNaam;
                                break;
                            }
                        }
                    }
                }
                // Same completeness rule as for a direct BO.
                if (PureEbo && KnijpObject.DeelobjectItemRelatieRow.Length != WrkDotAantal)
                {
                    PureEbo = false;
                    PureEboFoutR = "incompleet BO";
                }
                if (PureEbo)
				{
					TotAantDefaultOrViaKfboNaarBoEbo++;
                }
                else
                {
                    AantError++;
                    DhDbLog.LogError("DEFLTOPBW_CHDFTORRC_KFBONOTEBO", DhDbLogSeverity.Error, BovenAoStr + " heeft in opbouw " + ItemStr + " default-opbouw naar KFBO " + OpbouwObjectS
                                                               + " die BO " + KnyptS + " knijpt maar geen pure EBO oplevert (" + PureEboFoutR + ")");
                }

                // Clears the marks on exactly the items and DOs marked above, also after a failed
                // check, so the next KFBO check starts with clear bits. A return placed between
                // the marking and this loop would leave the bits set.
                for (int i = 0; i < KfboAo.DeelobjectItemRelatieRow.Length; i++)
                {   // Clear de markering van de DO-rel-sets, in geval van KFBO
                    DhDbDeelobjectItemRelatieRec dor = KfboAo.DeelobjectItemRelatieRow[i];
                    if (dor != null)
                    {
                        dor.HoortBijItem.OnMarkeer((ushort)0x01);
                        for (int j = 0; j < dor.QDeelobjectRelatieMemberSet.Count; j++)
                        {
                            DhDbAlgObjectRec door = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)(object)dor.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data; // e.g. eigen/actuele DO
                            DhDbLog.LogAssert(door.AlgObjectType == DhDbAlgObjectType.Deelobject, "DEFLTOPBW_CHDFTORRC_NOTDO3");
                            door.OnMarkeer((uint)0x01);
                        }
                    }
                }

                return;
            }

            // Any other target type, part objects included, is an error.
            AantError++;
            DhDbLog.LogError("DEFLTOPBW_CHDFTORRC_ONDRAOTP", DhDbLogSeverity.Error, BovenAoStr + " heeft in opbouw " + ItemStr + " default-opbouw naar " + OpbouwObjectS + " met type " + OpbouwObject.MaakAlgObjTypeStr());
        }

        /// <summary>
        /// Ids of the two hoofdmateriaal opbouw items that need exactly one default when they have
        /// several opbouw objects.
        /// </summary>
        static readonly Guid OPBOUW_ITEM_HOODMATERIAAL_BDOPB = new Guid("E54DA5C5-3F71-4738-9DF1-5DE90CCECF0A");
        static readonly Guid OPBOUW_ITEM_HOODMATERIAAL_ODOPB = new Guid("CBE5AC94-3FD7-4BAC-B3E9-70BB34415D4C");
    }
}

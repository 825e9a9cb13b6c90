using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    internal class DhDbChTeveelKmEigsEnOpbInBos
    {
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbChTeveelKmEigsEnOpbInBos(DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary>
        /// AantError is increased once per deviation and never reset, so the caller sees a running
        /// total. The asserts in this method only log and do not count towards it. HcNaam,
        /// ExtraLogInfo and DB are not read here.
        /// </summary>
        internal void CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjecten(string HcNaam,
                                                                      ref int AantError,
                                                                      ref string ExtraLogInfo,
                                                                      DhDbKluisDatabase DB)
        {
            // DoirArray is indexed by DotInBotItemIdVolgNr and shared across every object in the
            // loop. It must be all null when each object starts, which the reset loop at the end
            // of the object body guarantees. An index of 10 or more throws
            // IndexOutOfRangeException.
            DhDbDeelobjectItemRelatieRec[] DoirArray = new DhDbDeelobjectItemRelatieRec[10];

            // loop over alle Bouwobjecten
            DhDbAlgObjectType[] ClassIdArray = { DhDbAlgObjectType.Bouwobject, DhDbAlgObjectType.SjabloonBouwobject };
            // Both regular building objects and templates go through the same checks. AantError
            // accumulates across both.
            foreach (DhDbAlgObjectType ClassId in ClassIdArray)
            {
                DhDbAlgObjectTypeRec AoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)ClassId];

                for (int KoAotNr = 0; KoAotNr < AoTypeRec.RelatieAoType2KlasseEnAoType.Length; KoAotNr++)
                {
                    DhDbKlasseEnAoTypeRec KoAotRec = AoTypeRec.RelatieAoType2KlasseEnAoType[KoAotNr];

                    // A class/type combination that has no objects has a null queue instead of an
                    // empty one, so it is skipped.
                    if (KoAotRec.QOmvatAlgObjecten != null)
                    {
                        // QOmvatAlgObjecten is circular: Next of the head is the first object. The
                        // loop stops when it comes back to the head, and an empty queue runs zero
                        // times.
                        for (DhDbQueueItem Qi = KoAotRec.QOmvatAlgObjecten.Next; Qi != Qi.QHead; Qi = Qi.Next)
                        {
                            DhDbAlgObjectRec BoAoRec = (DhDbAlgObjectRec)Qi.Data;
                            DhDbKlasseRec BoKgRec = BoAoRec.GeefKlasseRec();
                            DhDbLog.LogAssert((BoKgRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject), "CHTVKMOPBBO_COTKEOBO_NOTBOT"); // zou in check Bouwobjecttypen al afgegeven gaat worden

                            // in BoKgRec zitten alle Items van het Bouwobject, dus het aantal Kolommen, even als in de BO!
                            int AantDoirCol = BoKgRec.KlasseBasisRec.AantDeelobjectTypen;
                            // A value of -1 means no column of that sub-object type was filled.
                            // The sub-check then runs at most once per type.
                            int KGVolgNrEigVanBO = -1;
                            int KGVolgNrGeldVanBO = -1;

                            // vul DoirArray:index van KG-volgnr naar DOIR met de ingevulde DOT's van het BO
                            int AantDotIngevuld = 0;
                            for (int CompNr = 0; CompNr < BoAoRec.DeelobjectItemRelatieRow.Length; CompNr++) // loop over alle kolommen
                            {
                                DhDbDeelobjectItemRelatieRec DoirRec = BoAoRec.DeelobjectItemRelatieRow[CompNr];
                                if (DoirRec != null)
                                {
                                    AantDotIngevuld++;

                                    // item ophalen
                                    DhDbItemRec ItmRec = DoirRec.HoortBijItem;
                                    DhDbKlasseRec KgRec = ItmRec.HoortBijKlasse;
                                    int KGVolgNr = KgRec.KlasseBasisRec.DotInBotItemIdVolgNr;

                                    // vul DoirArray
                                    DhDbLog.LogAssert(DoirArray[KGVolgNr] == null, "CHTVKMOPBBO_COTKEOBO_DOIRDUBL"); // dit moet al gecontroleerd zijn in CheckOpUniekheid
                                    DoirArray[KGVolgNr] = DoirRec;

                                    if (KgRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Eigenschap)
                                    {
                                        DhDbLog.LogAssert((KGVolgNrEigVanBO == -1), "CHTVKMOPBBO_COTKEOBO_KMDOTDUBL"); // dit moet iig gecontroleerd zijn in CheckOpUniekheid
                                        KGVolgNrEigVanBO = KGVolgNr;
                                    }
                                    else if (KgRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GeldEigenschap)
                                    {
                                        DhDbLog.LogAssert((KGVolgNrGeldVanBO == -1), "CHTVKMOPBBO_COTKEOBO_GKMDOTDUBL"); // dit moet iig gecontroleerd zijn in CheckOpUniekheid
                                        KGVolgNrGeldVanBO = KGVolgNr;
                                    }

                                    // controleer verder: als een item wel is ingevuld, moet het deelobject niet leeg zijn!
                                    if (DoirRec.QDeelobjectRelatieMemberSet.Count == 0)
                                    {
                                        string AlgObjStr = BoAoRec.MaakAlgObjStrMetType();
                                        string ItmStr = ItmRec.MaakItemStr();
                                        DhDbLog.LogError("CHTVKMOPBBO_COTKEOBO_LEEGITM", DhDbLogSeverity.Fatal, "BO " + AlgObjStr + " heeft geen DO in Item/DOT " + ItmStr);
                                        AantError++;
                                    }
                                } // if (DoirRec != null)
                            } // for vul DoirArray

                            // controleer verder: aantal ingevulde items moet overeenkomen met aanntal in KG
                            if (AantDoirCol != AantDotIngevuld)
                            {
                                string BoAlgObjStr = BoAoRec.MaakAlgObjStrMetType();
                                DhDbLog.LogError("CHTVKMOPBBO_COTKEOBO_ITMAANT", DhDbLogSeverity.Error, "BO " + BoAlgObjStr + " heeft " + AantDotIngevuld.ToString() + " DOT-kolommen ipv " + AantDoirCol.ToString());
                                AantError++;
                            }

                            // kijk of eigen kenmerken en eigenschappen overeenkomen met die van de opbouw
                            if (KGVolgNrEigVanBO != -1)
                            {
                                // This must run after DoirArray is completely filled, because the
                                // sub-check looks up borrowed items in other columns of the same
                                // object.
                                CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjectenSub(KGVolgNrEigVanBO, DoirArray, BoAoRec, ref AantError);
                            }
                            if (KGVolgNrGeldVanBO != -1)
                            {
                                CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjectenSub(KGVolgNrGeldVanBO, DoirArray, BoAoRec, ref AantError);
                            }

                            // alle DoirArray[] weer op NULL, is sneller dan de hele array de nullen!
                            for (int CompNr = 0; CompNr < BoAoRec.DeelobjectItemRelatieRow.Length; CompNr++) // loop over alle kolommen
                            {
                                DhDbDeelobjectItemRelatieRec DoirRec = BoAoRec.DeelobjectItemRelatieRow[CompNr];
                                if (DoirRec != null)
                                {
                                    // item ophalen
                                    DhDbItemRec ItmRec = DoirRec.HoortBijItem;
                                    DhDbKlasseRec KgRec = ItmRec.HoortBijKlasse;
                                    int KGVolgNr = KgRec.KlasseBasisRec.DotInBotItemIdVolgNr;

                                    DoirArray[KGVolgNr] = null;
                                }
                            }
                        } // for in alle BO's in deze het bouwobjecttype
                    } // if (KoAotRec.QOmvatAlgObjecten != null)
                } // for alle klasse/aotype-combinaties van dit bouwobjecttype
            } // for loop over alle bouwobjecttypen
        } // CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjecten

        // KGVolgNr is het volgnummer van de KG, Bouwobject in KG-beschrijving moet overeenkomen.
        private void CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjectenSub(int KGVolgNr,
                                                                      DhDbDeelobjectItemRelatieRec[] DoirArray,
                                                                      DhDbAlgObjectRec BoAoRec,
                                                                      ref int AantError)
        {
            // ophalen, KG in bouwobject en DOIR kunnen niet NULL zijn! KG-ref en DOIR zijn aanwezig (controle in dlg)
            // zou niet mis moeten gaan, want check checkt dit al!
            // Dit bouwobject heeft een DOIR die overeenkomt met KG-volgnr, Dit KG mag dus ook niet NULL zijn
            DhDbDeelobjectItemRelatieRec KgObOtDoirRec = DoirArray[KGVolgNr];
            DhDbKlasseRec KgRec = KgObOtDoirRec.HoortBijItem.HoortBijKlasse;

            DhDbDeelobjectType KgObType = KgRec.KlasseBasisRec.DeelobjectType;
            // alleen eigen of geldeigenschap
            DhDbLog.LogAssert((KgObType == DhDbDeelobjectType.Eigenschap) || (KgObType == DhDbDeelobjectType.GeldEigenschap), "CHTVKMOPBBO_COTKEOBOS_NOTKGDOT"); // subcode is al gecheckt gevonden
            bool bKgIsKenmerk = (KgObType == DhDbDeelobjectType.Eigenschap);

            // Ok, nu naar de BO's waarin dit KGObs wel of niet is ingevuld
            for (int EigNr = 0; EigNr < KgObOtDoirRec.QDeelobjectRelatieMemberSet.Count; EigNr++)
            {
                // Each member of the column's set points back to one object through the head of
                // its QHoortBijDeelobject queue. That object is the one whose own properties or
                // composition are inspected.
                DhDbAlgObjectRec BoAoRecCheck = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)KgObOtDoirRec.QDeelobjectRelatieMemberSet.MemberRow[EigNr]).QHoortBijDeelobject.QHead.Data;
                DhDbLog.LogAssert((BoAoRecCheck.GeefKlasseRec() == KgRec), "CHTVKMOPBBO_COTKEOBOS_DOTERR"); // DOIR-relaties moeten wel kloppen (gecheckt in checkrelspersistrelaties)

                // bij namelijk kenmerk of eigenschap ophalen!
                bool bOpb;
                DhDbQueueItem CurQi;
                // A null composition queue means the walk starts directly on the properties. bOpb
                // records which queue CurQi is in.
                if (BoAoRecCheck.QOmvatOpbouwItemRelaties == null)
                {
                    bOpb = false;
                    CurQi = BoAoRecCheck.QOmvatEigenschappen.Next;
                }
                else
                {
                    bOpb = true;
                    CurQi = BoAoRecCheck.QOmvatOpbouwItemRelaties.Next;
                }

                // This walks two circular queues in turn. First it walks the composition
                // relations, if the object has them, then the properties. Reaching the queue head
                // of the first switches to the second, and reaching the head of the second ends
                // the walk.
                for (; ; )
                {
                    if (CurQi == CurQi.QHead)
                    {
                        if (bOpb == true)
                        {
                            bOpb = false;
                            CurQi = BoAoRecCheck.QOmvatEigenschappen.Next;
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Item ophalen
                    DhDbItemRec ItmRec;
                    string KenmEigStr;
                    if (bOpb == true)
                    {
                        ItmRec = (DhDbItemRec)((DhDbOpbouwItemRelatieRec)CurQi.Data).QHoortBijItem.QHead.Data;
                        DhDbLog.LogAssert((ItmRec.ItemType != DhDbItemType.VrijeRelatie), "CHTVKMOPBBO_COTKEOBOS_OPBVRYREL"); // dit moet al gecontroleerd zijn in opbouw
                        KenmEigStr = "opbouw ";
                    }
                    else
                    {
                        ItmRec = (DhDbItemRec)((DhDbEigenschapRec)CurQi.Data).QHoortBijItem.QHead.Data;
                        KenmEigStr = "eigenschap ";
                    }

                    // kijk of het ook bij het kenmerk/eigenschap ingevulde kenmerk/eigenschap geleend is
                    // KLASSEREC van ItmRec is al gezet bij het opzoeken in memdb!
                    DhDbKlasseRec ItmKgRec = ItmRec.HoortBijKlasse;
                    // An item is borrowed when its class differs from the class of the column
                    // being checked. Its own column number must then differ as well, which the
                    // assert at the lookup below expects.
                    bool bGeleend = !(ItmKgRec == KgRec);

                    // For a characteristic column (Eigenschap), every entry must be borrowed. A
                    // local item is counted as one error per entry. For a GeldEigenschap column,
                    // local items are not reported.
                    if (bKgIsKenmerk == true && bGeleend == false) // lokaal kenmerk/eigenschap bij eigenschap/kenmerk gebruikt
                    {
                        string BoAlgObjStr = BoAoRecCheck.MaakAlgObjStrMetType();
                        string ItmStr = ItmRec.MaakItemStr();
                        DhDbLog.LogError("CHTVKMOPBBO_COTKEOBOS_EIGNITM", DhDbLogSeverity.Error, KgObType.ToString() + " " + BoAlgObjStr + " heeft eigen (niet-geleende) " + KenmEigStr + ItmStr);
                        AantError++;
                    }

                    // item is geleend, controle ook op de opbouw (bounded member) bij het betreffende BO
                    if (bGeleend)
                    {
                        // ophalen, Kunnen niet NULL zijn! KG-ref en DOIR zijn aanwezig (controle in dlg)
                        // Zou wel goed moeten gaan, want in check is al gecontroleerd!
                        int ItmKGVolgNr = ItmKgRec.KlasseBasisRec.DotInBotItemIdVolgNr;
                        DhDbLog.LogAssert((ItmKGVolgNr != KGVolgNr), "CHTVKMOPBBO_COTKEOBOS_VOLGNRERR"); // anders is het niet geleend
                        // The borrowed item's column must be filled on the same building object. A
                        // null slot here means the object lacks that column, and this is logged
                        // once per borrowed entry.
                        DhDbDeelobjectItemRelatieRec DoObOtDoirRec = DoirArray[ItmKGVolgNr];
                        if (DoObOtDoirRec == null)
                        {
                            string BoAlgObjStr = BoAoRec.MaakAlgObjStrMetType();
                            string BoAoAlgObjStr = BoAoRecCheck.MaakAlgObjStrMetType();
                            string ItmStr = ItmRec.MaakItemStr();
                            DhDbLog.LogError("CHTVKMOPBBO_COTKEOBOS_LEEGDOT", DhDbLogSeverity.Error, "BO " + BoAlgObjStr + " heeft " + KgObType.ToString() + " " + BoAoAlgObjStr + " met " + KenmEigStr + ItmStr + " van DOT " + ItmKgRec.KlasseBasisRec.NaamAfkorting + " die niet in BO is ingevuld");
                            AantError++;
                        }
                        else
                        {
                            // kijk of het IMDoObOtDoirRec wel voorkomt in Deelobjectset van DOIR (dit had eigenlijk al gechecked moeten worden bij checkrelspers in DOIR)
                            // dit moet dan via de DOIR/DOiListSet!
                            for (int ObjNr = 0; ObjNr < DoObOtDoirRec.QDeelobjectRelatieMemberSet.Count; ObjNr++)
                            {
                                DhDbAlgObjectRec BoAoRec1 = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoObOtDoirRec.QDeelobjectRelatieMemberSet.MemberRow[ObjNr]).QHoortBijDeelobject.QHead.Data;

                                bool Gevonden;
                                if (bOpb == true)
                                {
                                    // The key is built from the sub-object's Id plus the item Id.
                                    // It is used only for a ContainsKey lookup, so no relation is
                                    // created.
                                    DhDbOpbouwItemRelatieKeyRec Okey = new DhDbOpbouwItemRelatieKeyRec(BoAoRec1.Id, ItmRec.Id);
                                    Gevonden = HC.MemDbpManager.OpbouwItemRelatieSet.DHash.ContainsKey(Okey);
                                }
                                else
                                {
                                    DhDbEigenschapKeyRec Ekey = new DhDbEigenschapKeyRec(BoAoRec1.Id, ItmRec.Id);
                                    Gevonden = HC.MemDbpManager.EigenschapSet.DHash.ContainsKey(Ekey);
                                }

                                if (!Gevonden)
                                {
                                    string BoAlgObjStr = BoAoRec.MaakAlgObjStrMetType();
                                    string BoAoAlgObjStr = BoAoRecCheck.MaakAlgObjStrMetType();
                                    string ItmStr = ItmRec.MaakItemStr();
                                    string DoAlgObjStr = BoAoRec1.MaakAlgObjStrMetType();
                                    DhDbLog.LogError("CHTVKMOPBBO_COTKEOBOS_OPBEIGMIS", DhDbLogSeverity.Error, "BO " + BoAlgObjStr + " heeft " + KgObType.ToString() + " " + BoAoAlgObjStr + " met " + KenmEigStr + ItmStr + " die niet voorkomt bij DO " + DoAlgObjStr);
                                    AantError++;
                                }
                            } // for kijk of het DOIR bij het BO is ingevuld
                        } // else DoObOtDoirRec != null
                    } // if bGeleend == true

                    // The advance happens here rather than in the for header so that the queue
                    // switch above can set CurQi and continue without skipping the first entry of
                    // the properties queue.
                    CurQi = CurQi.Next;
                } // for CurQi
            } // for loop over list van items waarvan dit DOIR gebruikt wordt (ObOtGenRec.QDeelobjectRelatieMemberSet)
        } // CheckOpTeveelKenmerkEigenschappenEnOpbouwInBouwobjectenSub
    } // DhDbChTeveelKmEigsEnOpbInBos
}

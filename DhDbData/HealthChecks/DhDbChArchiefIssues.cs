#if !LOF_ASS_CLIENT
using System;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
    {
    class DhDbChArchiefIssues
        {
        internal DhDbOpdrachtHealthCheck       HC;

        const string ArchiefDatumStr = "archiefdatum";
        const string BAR = "|";

        internal DhDbChArchiefIssues(DhDbOpdrachtHealthCheck HC)
            {
            this.HC = HC;
            }

        internal void CheckArchiefIssues(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
            {
            DhDbItemRec[] arrBotMaArchDatItemRow = new DhDbItemRec[20];
            int klasseNrReduktieOpItemArrayIndex = 1;

            DateTime jaarVoorVandaag = DateTime.Now.Date.AddYears(-1);
            int archiefPopMin = Int32.MaxValue;
            int archiefPopMax = Int32.MinValue;
            archiefPopMin = Math.Min((int)DhDbPopulariteit.ArchiefArchief  , archiefPopMin);
            archiefPopMin = Math.Min(91                                    , archiefPopMin);
            archiefPopMin = Math.Min(93                                    , archiefPopMin);
            archiefPopMin = Math.Min(94                                    , archiefPopMin);
            archiefPopMax = Math.Max((int)DhDbPopulariteit.ArchiefArchief  , archiefPopMax);
            archiefPopMax = Math.Max(92                                    , archiefPopMax);
            archiefPopMax = Math.Max(93                                    , archiefPopMax);
            archiefPopMax = Math.Max(94                                    , archiefPopMax);

            int bedPopMin = (int)DhDbPopulariteit.ArchiefArchief;
            int bedPopMax = Int32.MaxValue;
            int bedPopOpbouwExtraInRange = 10;
            int bedPopExtValMax = Int32.MinValue;

            DhDbKlasseRec BotBedRec   = HC.MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.BedrijfBO];
            DhDbLog.LogAssert(BotBedRec.KenmerkDot == null,      "CHARCHISU_CHARCHISU_BEDKDOT");
            DhDbLog.LogAssert(BotBedRec.GroepsKenmerkDot == null, "CHARCHISU_CHARCHISU_BEDGDOT");
            DhDbKlasseRec BotBedNmRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)DhDbKlasseEnum.BedrijfNMDO];
            int           BedNmDotInBotIndex = BotBedNmRec.KlasseBasisRec.DotInBotItemIdVolgNr;
            DhDbLog.LogAssert(BotBedNmRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Bednm, "CHARCHISU_CHARCHISU_BEDNMDOTDOTP");
            foreach (var DotRec in BotBedRec.OmvatDeelobjectKlassen)
                {
                if ((object)DotRec != (object)BotBedNmRec)
                    {
                    DhDbLog.LogAssert(DotRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Normaal, 
                        "CHARCHISU_CHARCHISU_BEDDOTDOTP");
                    }
                }

            DhDbItemRec bedrijfGbItm;
            HC.MemDbpManager.ItemSet.DHash.TryGetValue(DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD, out bedrijfGbItm);
            if (bedrijfGbItm == null)
                {
                throw new DhDbException("CHARCHISU_CHARCHISU_BEDASSORTOPB", DhDbLogSeverity.Fatal,
                    "Assortiment-opbouw-Item ontbreekt: " + DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD.ToString());
                }

            string botMaArchDatItemStr = BAR;
            for (DhDbQueueItem Qi4 = HC.MemDbpManager.ItemSet.ItemTypeSet.
                Verzameling[(int)DhDbItemType.Eigenschap].QOmvatItems.QHead.Next;
                Qi4 != Qi4.QHead; Qi4 = Qi4.Next)
                {
                DhDbItemRec eigItmRc = (DhDbItemRec)Qi4.Data;
                if (eigItmRc.Naam.ToLower() == ArchiefDatumStr)
                    {
                    DhDbKlasseEnum botEnum = eigItmRc.GeefBot().KlasseBasisRec.KlasseEnum;
                    int indx = (int)(botEnum) - klasseNrReduktieOpItemArrayIndex;
                    if (arrBotMaArchDatItemRow[indx] != null)
                        {
                        throw new DhDbException("CHARCHISU_CHARCHISU_ARCHITMDBL", DhDbLogSeverity.Fatal,
                            "BOT " + botEnum.ToString() + " heeft meermaals EIG-Item archiefdatum");
                        }

                    arrBotMaArchDatItemRow[indx] = eigItmRc;
                    botMaArchDatItemStr += botEnum.ToString() + BAR;
                    }
                }
            DhDbLog.LogTrace("CHARCHISU_CHARCHISU_BOTSET", DhDbLogSeverity.Debug, "BOTs met EIG archiefdatum zijn: " + botMaArchDatItemStr);
            for (int i = 0; i < arrBotMaArchDatItemRow.Length; i++)
                {
                DhDbItemRec eigItmRc = arrBotMaArchDatItemRow[i];
                if (eigItmRc != null)
                    {
                    DhDbKlasseEnum bot = eigItmRc.HoortBijKlasse.KlasseBasisRec.KlasseEnum;
                    DhDbAlgObjectType itemCO;
                    if (eigItmRc.HoortBijKlasse.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject)
                        {
                        itemCO = DhDbAlgObjectType.ItemContainerBouwobject;
                        }
                    else if (eigItmRc.HoortBijKlasse.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
                        {
                        itemCO = DhDbAlgObjectType.ItemContainerDeelobject;
                        }
                    else
                        {
                        throw new DhDbException("CHARCHISU_CHARCHISU_KLASTYP", DhDbLogSeverity.Fatal,
                            "Klasse van Item " + eigItmRc.Id.ToString() + " heeft fout type");
                        }

                    if (eigItmRc.QOmvatObjecten != null)
                        {
                        for (DhDbQueueItem Qi1 = eigItmRc.QOmvatObjecten.Next;
                            Qi1 != Qi1.QHead; Qi1 = Qi1.Next)
                            {
                            DhDbEigenschapRec eigRc = (DhDbEigenschapRec)Qi1.Data;
                            DhDbAlgObjectRec eigAoRc = (DhDbAlgObjectRec)eigRc.QHoortBijAlgObject.QHead.Data;
                            if (eigAoRc.AlgObjectType == DhDbAlgObjectType.Deelobject)
                                {
                                DhDbAlgObjectRec doRc = eigAoRc;
                                if (doRc.GeefKlasseRec().KlasseBasisRec.KlasseEnum != bot)
                                    {
                                    string doMaArchDatEigStr = doRc.MaakAlgObjStrMetType();
                                    AantError++;
                                    DhDbLog.LogError("CHARCHISU_CHARCHISU_DOLEENEIG", DhDbLogSeverity.Fatal,
                                        "DO " + doMaArchDatEigStr + " heeft leen-EIG archiefdatum");
                                    }
                                else if (eigRc.Waarde != null)
                                    {
                                    string doMaArchDatEigStr = doRc.MaakAlgObjStrMetType();
                                    AantError++;
                                    DhDbLog.LogError("CHARCHISU_CHARCHISU_DOEIGMVAL", DhDbLogSeverity.Fatal,
                                        "DO " + doMaArchDatEigStr + " heeft EIG archiefdatum met een waarde: [" + eigRc.Waarde + "]");
                                    }
                                }
                            else if (eigAoRc.AlgObjectType == itemCO)
                                {
                                if (eigRc.Waarde != null)
                                    {
                                    string doMaArchDatEigStr = eigAoRc.MaakAlgObjStrMetType();
                                    AantError++;
                                    DhDbLog.LogError("CHARCHISU_CHARCHISU_ICEIGMVAL", DhDbLogSeverity.Fatal,
                                        "ItemContainer " + doMaArchDatEigStr + " heeft EIG archiefdatum met een waarde: [" + eigRc.Waarde + "]");
                                    }
                                }
                            else if (eigAoRc.AlgObjectType != DhDbAlgObjectType.Bouwobject && 
                                eigAoRc.AlgObjectType != DhDbAlgObjectType.SjabloonBouwobject)
                                {
                                string algemeenObjStr     = eigAoRc.MaakAlgObjStrMetType();
                                string algemeenObjTypeStr = eigAoRc.MaakAlgObjTypeStr();
                                AantError++;
                                DhDbLog.LogError("CHARCHISU_CHARCHISU_AOTYPERR", DhDbLogSeverity.Fatal,
                                    "AlgObject " + algemeenObjStr + " met fout type " + algemeenObjTypeStr + " heeft EIG archiefdatum");
                                }
                            }
                        }
                    }
                }
            DhDbKlasseTypeRec SoKtRec = HC.MemDbpManager.KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Bouwobject];
            for (int i = 0; i < SoKtRec.RelatieKlasseType2KlasseRec.Length; i++)
                {
                DhDbKlasseRec SoKlRec  = SoKtRec.RelatieKlasseType2KlasseRec[i];
                TestOfZoekbaarKdoOfGkdoNietUitsluitendInArchiefBosOuderDan1Jaar(SoKlRec.KenmerkDot,      "kenmerk",     ref AantError);
                TestOfZoekbaarKdoOfGkdoNietUitsluitendInArchiefBosOuderDan1Jaar(SoKlRec.GroepsKenmerkDot, "groepskenmerk",ref AantError);
                }
            DhDbAlgObjectType[] arrBoAoType = new DhDbAlgObjectType[] { DhDbAlgObjectType.Bouwobject, DhDbAlgObjectType.SjabloonBouwobject };
            foreach (var BoAoType in arrBoAoType)
                {
                DhDbAlgObjectTypeRec BoAoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)BoAoType];
                for (int i = 0; i < SoKtRec.RelatieKlasseType2KlasseRec.Length; i++)
                    {
                    DhDbKlasseRec SoKlRec = SoKtRec.RelatieKlasseType2KlasseRec[i];
                    DhDbKlasseEnAoTypeRec kdEnBoKlAoRec = SoKlRec.GeefKlasseEnAoTypeRec(BoAoTypeRec);
                    if (kdEnBoKlAoRec.QOmvatAlgObjecten != null)
                        {
                        bool isKlasseBedrijf = SoKlRec.KlasseBasisRec.KlasseEnum == DhDbKlasseEnum.BedrijfBO;

                        DhDbItemRec maArchDatItemRec = arrBotMaArchDatItemRow[(int)(SoKlRec.KlasseBasisRec.KlasseEnum) - klasseNrReduktieOpItemArrayIndex];
                        string bo1MoetArchDatEigHebbenStr = null;
                        if (maArchDatItemRec != null)
                            {
                            bo1MoetArchDatEigHebbenStr = maArchDatItemRec.MaakItemStr();
                            }

                        for (DhDbQueueItem Qi7 = kdEnBoKlAoRec.QOmvatAlgObjecten.Next;
                            Qi7 != Qi7.QHead; Qi7 = Qi7.Next)
                            {
                            DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)Qi7.Data;
                            if (BoRec.Populariteit >= 88 && BoRec.Populariteit <= (byte)DhDbPopulariteit.ArchiefArchief)
                                {/// "Gearchiveerd" BO

                                ///////////////////////////
                                /// BO-archief-eigenschap-testen
                                if (maArchDatItemRec == null)
                                    {//BO is in een niet-archief-BOT
                                    string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                    AantError++;
                                    DhDbLog.LogError("CHARCHISU_CHARCHISU_BOTNOADITM", DhDbLogSeverity.Fatal,
                                        "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft (in BOT) niet EIG archiefdatum");
                                    }
                                else
                                    {
                                    DhDbEigenschapKeyRec eigKey = new DhDbEigenschapKeyRec(BoRec.Id, maArchDatItemRec.Id);
                                    DhDbEigenschapRec eigRec;
                                    HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigKey, out eigRec);
                                    if (eigRec == null)
                                        {
                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                        AantError++;
                                        DhDbLog.LogError("CHARCHISU_CHARCHISU_BONOADEIG", DhDbLogSeverity.Fatal,
                                            "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft niet EIG " + bo1MoetArchDatEigHebbenStr);
                                        }
                                    else
                                        {
                                        if (eigRec.Waarde == null || eigRec.Waarde.Length == 0)
                                            {
                                            string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                            AantError++;
                                            DhDbLog.LogError("CHARCHISU_CHARCHISU_BOADEIGVAL1", DhDbLogSeverity.Fatal, "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft in EIG " + bo1MoetArchDatEigHebbenStr + " geen waarde");
                                            }
                                        else
                                            {
                                            DateTime dt = DateTime.MinValue;
                                            bool eigWaardeTeParsenWasSucces = false;
                                            try
                                                {
                                                dt = (DateTime)
                                                    DhWaarde.WaardeFromString(eItemWaardeType.DhDatum, eigRec.Waarde, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
                                                eigWaardeTeParsenWasSucces = true;
                                                }
                                            catch (Exception ex)
                                                {
                                                string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                                AantError++;
                                                DhDbLog.LogError("CHARCHISU_CHARCHISU_BOADEIGVAL2", DhDbLogSeverity.Fatal, "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft in EIG " + bo1MoetArchDatEigHebbenStr + " een invalid waarde: [" + eigRec.Waarde + "][" + ex.Message + "]");
                                                }
                                            if (eigWaardeTeParsenWasSucces)
                                                {

                                                    ///////////////////////////
                                                    /// BO-archief-eigenschap-waarde-testen
                                                   
                                                if (BoRec.Populariteit == (byte)DhDbPopulariteit.ArchiefArchief) // pop == archief(90), moet TE OUD zijn
                                                    {
                                                    if (dt.Date >= jaarVoorVandaag) //BO-archief-eigenschap-waarde niet vóór 'vandaag minus 1 jaar'
                                                        {
                                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                                        DhDbLog.LogWarning("CHARCHISU_CHARCHISU_BOADEIGJONG", DhDbLogSeverity.ALL, "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft in EIG " + bo1MoetArchDatEigHebbenStr + " een datum jonger dan 1 jaar: [" + eigRec.Waarde + "], BO moet pop<>" + ((int)DhDbPopulariteit.ArchiefArchief).ToString() + " hebben");
                                                        }
                                                    }
                                                else	// pop != archief(90), moet TE JONG zijn
                                                    {
                                                    if (dt.Date < jaarVoorVandaag) //BO-archief-eigenschap-waarde vóór 'vandaag minus 1 jaar'
                                                        {
                                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                                        AantError++;
                                                        DhDbLog.LogError("CHARCHISU_CHARCHISU_BOADEIGOLD", DhDbLogSeverity.Fatal, "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft in EIG " + bo1MoetArchDatEigHebbenStr + " een datum ouder dan 1 jaar: [" + eigRec.Waarde + "], BO moet pop=" + ((int)DhDbPopulariteit.ArchiefArchief).ToString() + " hebben");
                                                        }
                                                    }
                                                }
                                            }
                                        /// testen: DOT-fiat met tenminste 1 DO
                                        ///////////////////////////
                                        if (maArchDatItemRec.HoortBijKlasse.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
                                            {
                                            int CoDotInBotIdVolgNr = maArchDatItemRec.HoortBijKlasse.KlasseBasisRec.DotInBotItemIdVolgNr;
                                            DhDbDeelobjectItemRelatieRec doItemRel0 = BoRec.DeelobjectItemRelatieRow[CoDotInBotIdVolgNr];
                                            if (doItemRel0 == null || doItemRel0.QDeelobjectRelatieMemberSet.Count == 0)
                                                {
                                                string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                                AantError++;
                                                DhDbLog.LogError("CHARCHISU_CHARCHISU_BONOFIATDOT", DhDbLogSeverity.Fatal,
                                                    "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft nul DO's in de fiatterende DOT: " + maArchDatItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString());
                                                }
                                            else
                                                {
                                                for (int doIndx = 0; doIndx < doItemRel0.QDeelobjectRelatieMemberSet.Count; doIndx++)
                                                    {
                                                    DhDbEigenschapKeyRec doEigKey = new DhDbEigenschapKeyRec(
                                                        ((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)doItemRel0.QDeelobjectRelatieMemberSet.MemberRow[doIndx]).QHoortBijDeelobject.QHead.Data).Id,
                                                        maArchDatItemRec.Id);

                                                    DhDbEigenschapRec doEigRec;
                                                    HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(doEigKey, out doEigRec);
                                                    if (doEigRec == null)
                                                        {
                                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                                        AantError++;
                                                        DhDbLog.LogError("CHARCHISU_CHARCHISU_BONOFIATDO", DhDbLogSeverity.Fatal, "Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft niet in alle EBOs een fiatterende " + maArchDatItemRec.HoortBijKlasse.KlasseBasisRec.KlasseEnum.ToString() + "-DO");
                                                        break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            else if (maArchDatItemRec != null)
                                {/// BO is NON-archief
                                DhDbEigenschapKeyRec eigKey = new DhDbEigenschapKeyRec(BoRec.Id, maArchDatItemRec.Id);
                                DhDbEigenschapRec eigRec;
                                HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigKey, out eigRec);
                                if (eigRec != null)
                                    {
                                    string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                    AantError++;
                                    DhDbLog.LogError("CHARCHISU_CHARCHISU_BOADEIG", DhDbLogSeverity.Fatal,
                                            "Non-Archief-BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft op BO-nivo EIG " + bo1MoetArchDatEigHebbenStr);
                                    }
                                }

                            if (!isKlasseBedrijf)
                                {///////////////////////////
                                /// intern BO archief-bo's ?
                                bool degradatieMarkeringInProgress = (BoRec.Populariteit > (byte)DhDbPopulariteit.ArchiefArchief && BoRec.Populariteit < 93);
                                if (BoRec.Populariteit < 88 || degradatieMarkeringInProgress || 
                                    BoRec.Populariteit == 93)
                                    {
                                    DhDbAlgObjectRec ArcBoInBoOpbouwRec = ZoekArchiefBoInOpbouw(BoRec);
                                    if (ArcBoInBoOpbouwRec != null)
                                        {
                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                        string arcBoAlgDbIdMaPopStr = ArcBoInBoOpbouwRec.MaakAlgObjStr(true, false, true);
                                        AantError++;
                                        DhDbLog.LogError("CHARCHISU_CHARCHISU_ARCHBOINBO", DhDbLogSeverity.Fatal,
                                            "BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft op BO-nivo 1 of meer archief-BO in opbouw: " + arcBoAlgDbIdMaPopStr);
                                        }

                                    DhDbAlgObjectRec ArcBoInDoOpbouwRec = null;
                                    DhDbAlgObjectRec BedDoInBoOpbouwRec = null;
                                    for (int doIndx = 0; doIndx < BoRec.DeelobjectItemRelatieRow.Length; doIndx++)
                                        {
                                        DhDbDeelobjectItemRelatieRec doItemRel = BoRec.DeelobjectItemRelatieRow[doIndx];
                                        if (doItemRel != null)
                                            {
                                            for (int j = 0; j < doItemRel.QDeelobjectRelatieMemberSet.Count; j++)
                                                {
                                                BedDoInBoOpbouwRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)doItemRel.QDeelobjectRelatieMemberSet.MemberRow[j]).QHoortBijDeelobject.QHead.Data;
                                                ArcBoInDoOpbouwRec = ZoekArchiefBoInOpbouw(BedDoInBoOpbouwRec);
                                                if (ArcBoInDoOpbouwRec != null)
                                                    {
                                                    break;
                                                    }
                                                }
                                            if (ArcBoInDoOpbouwRec != null)
                                                {
                                                break;
                                                }
                                            }
                                        }
                                    if (ArcBoInDoOpbouwRec != null)
                                        {
                                        string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                                        string doAlgDbIdPopStr   = BedDoInBoOpbouwRec.MaakAlgObjStrMetType();
                                        string arcBoAlgDbIdMaPopStr = ArcBoInDoOpbouwRec.MaakAlgObjStr(true, false, true);
                                        AantError++;
                                        DhDbLog.LogError("CHARCHISU_CHARCHISU_ARCHBOINDO", DhDbLogSeverity.Fatal,
                                            "BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " met pop=" + BoRec.Populariteit + " heeft in DO " + doAlgDbIdPopStr + " 1 of meer archief-BO in opbouw: " + arcBoAlgDbIdMaPopStr);
                                        }
                                    }
                                }

                            if (isKlasseBedrijf)
                                {///////////////////////////
                                /// BEDRIJF BO's testen

                                if (!DhDbQueueItem.IsQHeadNullOfLeeg(BoRec.QOmvatOpbouwItemRelaties))
                                    {
                                    throw new DhDbException("CHARCHISU_CHARCHISU_BEDBOOIR", DhDbLogSeverity.Fatal,
                                        "BED-BO " + BoRec.Id.ToString() + " heeft OIR op BO-nivo");
                                    }
                                DhDbDeelobjectItemRelatieRec BedNmItemDoRelRec = BoRec.DeelobjectItemRelatieRow[BedNmDotInBotIndex];
                                if (BedNmItemDoRelRec != null && BedNmItemDoRelRec.QDeelobjectRelatieMemberSet.Count > 0)
                                    {
                                    if (BedNmItemDoRelRec.QDeelobjectRelatieMemberSet.Count > 1)
                                        {
                                        throw new DhDbException("CHARCHISU_CHARCHISU_NBEDNM", DhDbLogSeverity.Fatal,
                                            "BED-BO " + BoRec.Id.ToString() + " heeft meerdere BEDNM-DO's");
                                        }
                                    DhDbAlgObjectRec BedNmDoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)BedNmItemDoRelRec.QDeelobjectRelatieMemberSet.MemberRow[0]).QHoortBijDeelobject.QHead.Data;

                                    bool erZijnProducten;
                                    // Controle assortiment oude-klanten BED-BO
                                    if (!ZoekBoInOpbouwMetPopBuitenPopRange(BedNmDoRec, archiefPopMin, archiefPopMax, bedPopExtValMax, out erZijnProducten))
                                        {// BO-pop wél in range
                                        if (erZijnProducten)
                                            {
                                            TestProductenVanBedrijf(BedNmDoRec, ref AantError);
                                            }

                                        /// Controle product-archief-condities (Bedrijf-eig)
                                        for (int j = 10; j <= 15; j++)
                                            {
                                            DhDbSpecialeItemsEnum e = (DhDbSpecialeItemsEnum)((byte)j);

                                            DhDbItemRec itmBedRc = HC.MemDbpManager.ItemSet.SpecialeItemsArray[j];
                                            if (itmBedRc == null)
                                                {
                                                throw new DhDbException("CHARCHISU_CHARCHISU_NOSPECITEM", DhDbLogSeverity.Fatal,
                                                    "Kan bedrijfsvlag-item niet vinden: " + e.ToString());
                                                }

                                            if (e != DhDbSpecialeItemsEnum.BED_UitgebreidTonen)
                                                {
                                                ///////////////////////////-----------------------------
                                                /// test klant archief bedrijfsvlag-eigenschap
                                                TestBedrijfsvlagEigWaarde(BedNmDoRec, itmBedRc, "False", "oude-klanten", ref AantError);
                                                }
                                            }
                                        }

                                    // Controle assortiment normaal/archief BED-BO
                                    if (ZoekBoInOpbouwMetPopBuitenPopRange(BedNmDoRec, bedPopMin, bedPopMax, bedPopOpbouwExtraInRange, out erZijnProducten))
                                        {

                                        /// Controle product-archief-condities (Bedrijf-eig)
                                        DhDbItemRec itmBedRc;
                                        itmBedRc = HC.MemDbpManager.ItemSet.SpecialeItemsArray[(int)DhDbSpecialeItemsEnum.BED_UitgebreidTonen];
                                        DhDbLog.LogAssert(itmBedRc != null, "CHARCHISU_CHARCHISU_NOSPCITMUG");
                                        ///////////////////////////-----------------------------
                                        /// test NIET klant archief bedrijfsvlag-eigenschap
                                        TestBedrijfsvlagEigWaarde(BedNmDoRec, itmBedRc, "True", "normaal/archief", ref AantError);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        void TestBedrijfsvlagEigWaarde(DhDbAlgObjectRec BedNmDoRec, DhDbItemRec ItemRec, string SollWaarde, string BedBoTag, ref int AantError)
            {
            DhDbEigenschapKeyRec eigKeyBedFalse = new DhDbEigenschapKeyRec(BedNmDoRec.Id, ItemRec.Id);
            DhDbEigenschapRec    eigRecBedFalse;
            HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(eigKeyBedFalse, out eigRecBedFalse);
            if (eigRecBedFalse == null)
                {
                string bednmDoIstrAlgDbIdMaPopStr = BedNmDoRec.MaakAlgObjStrMetType();
                AantError++;
                DhDbLog.LogError("CHARCHISU_TBDRVLGEW_NOBEDRVLG", DhDbLogSeverity.Fatal,
                    "BEDNM-DO " + bednmDoIstrAlgDbIdMaPopStr + " in " + BedBoTag + "-BED-BO heeft niet bedrijfsvlag-EIG [" + ItemRec.Naam + "]");
                }
            else if (eigRecBedFalse.Waarde != SollWaarde)
                {
                string bednmDoIstrAlgDbIdMaPopStr = BedNmDoRec.MaakAlgObjStrMetType();
                AantError++;
                DhDbLog.LogError("CHARCHISU_TBDRVLGEW_BEDRVLGVAL", DhDbLogSeverity.Fatal,
                    "BEDNM-DO " + bednmDoIstrAlgDbIdMaPopStr + " in " + BedBoTag + "-BED-BO heeft bedrijfsvlag-EIG [" + ItemRec.Naam + "] met waarde [" + eigRecBedFalse.Waarde + "] ipv [" + SollWaarde + "]");
                }
            }

        static void TestOpZoekbaarKdoOfGkdo(DhDbAlgObjectRec BoRec, int DotIndex, string DoTypeStr, DhDbAlgObjectRec BedNmDoRec, ref int AantError)
            {
            if (DotIndex >= 0)
                {
                DhDbDeelobjectItemRelatieRec doItemRel = BoRec.DeelobjectItemRelatieRow[DotIndex];
                if (doItemRel != null && doItemRel.QDeelobjectRelatieMemberSet.Count > 0)
                    {
                    for (int i = 0; i < doItemRel.QDeelobjectRelatieMemberSet.Count; i++)
                        {
                        if (((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)doItemRel.QDeelobjectRelatieMemberSet.MemberRow[i]).QHoortBijDeelobject.QHead.Data).
                            Populariteit <= 97)
                            {//Ja gevonden: zoekbare DO
                            string boAlgDbIdMaPopStr = BoRec.MaakAlgObjStr(true, false, true);
                            AantError++;
                            string bednmDoIstrAlgDbIdMaPopStr = BedNmDoRec.MaakAlgObjStrMetType();
                            DhDbLog.LogError("CHARCHISU_TOZKBRGKDO_ZOEKBRDO2", DhDbLogSeverity.Fatal,
                                "BO " + GeefGDoString(BoRec) + boAlgDbIdMaPopStr + " heeft minstens 1 zoekbaar " + DoTypeStr + " en zit in opbouw van BEDNM " + bednmDoIstrAlgDbIdMaPopStr + " in oude-klanten-BED-BO");
                            break;
                            }
                        }
                    }
                }
            }

        static DhDbAlgObjectRec ZoekArchiefBoInOpbouw(DhDbAlgObjectRec AoRec)
            {
            DhDbAlgObjectRec ret = null;
            if (AoRec.QOmvatOpbouwItemRelaties != null)
                {
                for (DhDbQueueItem Qi2 = AoRec.QOmvatOpbouwItemRelaties.Next;
                    Qi2 != Qi2.QHead; Qi2 = Qi2.Next)
                    {
                    DhDbOpbouwItemRelatieRec opbItemRel = (DhDbOpbouwItemRelatieRec)Qi2.Data;

                    if (opbItemRel.QOmvatOpbouwRelaties != null)
                        {
                        for (DhDbQueueItem Qi3 = opbItemRel.QOmvatOpbouwRelaties.Next;
                            Qi3 != Qi3.QHead; Qi3 = Qi3.Next)
                            {
                            DhDbAlgObjectRec OntsFrmAoRec = (DhDbAlgObjectRec) ((AldeRenOpbouwRelatieRec)Qi3.Data).QHoortBijOnderBouwobject.QHead.Data;
                            DhDbAlgObjectRec BoInOpbRec = null;
                            if (OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
                                {
                                BoInOpbRec = OntsFrmAoRec;
                                }
                            else if((OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject))
                                {
                                if (OntsFrmAoRec.QHoortBijKnijpObject != null)
                                    {
                                    DhDbAlgObjectRec KnijpFrmAoRec = (DhDbAlgObjectRec)OntsFrmAoRec.QHoortBijKnijpObject.QHead.Data;
                                    if (KnijpFrmAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || KnijpFrmAoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
                                        {
                                        BoInOpbRec = KnijpFrmAoRec;
                                        }
                                    else if (KnijpFrmAoRec.AlgObjectType != DhDbAlgObjectType.FilterBouwobject)
                                        {
                                        throw new DhDbException("CHARCHISU_ZARCHBIOPB_KFBOKNPOBJ", DhDbLogSeverity.Fatal,
                                            "Knijpobject " + KnijpFrmAoRec.Id.ToString() + " van KFBO heeft fout type");
                                        }
                                    }
                                }
                            else if (OntsFrmAoRec.AlgObjectType != DhDbAlgObjectType.FilterBouwobject)
                                {
                                throw new DhDbException("CHARCHISU_ZARCHBIOPB_AOTPUNDEROR", DhDbLogSeverity.Fatal,
                                    "AlgObject " + OntsFrmAoRec.Id.ToString() + " in opbouw met fout type");
                                }

                            if (BoInOpbRec != null)
                                {
                                if (BoInOpbRec.Populariteit >= 88 && BoInOpbRec.Populariteit <= (byte)DhDbPopulariteit.ArchiefArchief)
                                    {/// Inderdaad: Gevonden
                                    ret = BoInOpbRec;
                                    break;
                                    }
                                }
                            }
                        if (ret != null)
                            {
                            break;
                            }
                        }
                    }
                }
            return ret;
            }

        static bool ZoekBoInOpbouwMetPopBuitenPopRange(DhDbAlgObjectRec AoRec, int BoPopRangeMin, int BoPopRangeMax, int BoPopExtraInRange, out bool ErZijnProducten)
            {
            bool popNietInRangeGevonden = false;
            ErZijnProducten = false;
            if (AoRec.QOmvatOpbouwItemRelaties != null)
                {
                for (DhDbQueueItem Qi6 = AoRec.QOmvatOpbouwItemRelaties.Next;
                    Qi6 != Qi6.QHead; Qi6 = Qi6.Next)
                    {
                    DhDbOpbouwItemRelatieRec opbItemRel = (DhDbOpbouwItemRelatieRec)Qi6.Data;
                    bool productOpbouw = (((DhDbItemRec)opbItemRel.QHoortBijItem.QHead.Data).Id == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD);
                    if (productOpbouw)
                        {
                        if (opbItemRel.QOmvatOpbouwRelaties == null)
                            {// Retourneert false: er zijn geen producten
                            break;
                            }

                        for (DhDbQueueItem Qi7 = opbItemRel.QOmvatOpbouwRelaties.Next;
                                Qi7 != Qi7.QHead; Qi7 = Qi7.Next)
                            {
                            DhDbAlgObjectRec OntsFrmAoRec = (DhDbAlgObjectRec)((AldeRenOpbouwRelatieRec)Qi7.Data).QHoortBijOnderBouwobject.QHead.Data;
                            DhDbAlgObjectRec BoInOpbRec = null;
                            if (OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject)
                                {
                                BoInOpbRec = OntsFrmAoRec;
                                }
                            else if (OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                                {
                                throw new DhDbException("CHARCHISU_ZKBOOPBBPR_OPBNRKFBO", DhDbLogSeverity.Fatal,
                                    "OnderObject " + OntsFrmAoRec.Id.ToString() + " in opbouw is KFBO");
                                }
                            else if (OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                                {
                                throw new DhDbException("CHARCHISU_ZKBOOPBBPR_OPBNRFBO", DhDbLogSeverity.Fatal,
                                    "OnderObject " + OntsFrmAoRec.Id.ToString() + " in opbouw is FBO");
                                }
                            else
                                {
                                throw new DhDbException("CHARCHISU_ZKBOOPBBPR_AOTPUNDEROR", DhDbLogSeverity.Fatal,
                                    "OnderObject " + OntsFrmAoRec.Id.ToString() + " in opbouw heeft fout type");
                                }

                            if (BoInOpbRec != null)
                                {
                                ErZijnProducten = true; // Is er al eens iets gevonden dan is er blijkbaar iets
                                byte boPop = BoInOpbRec.Populariteit;
                                bool binPopRange = (boPop >= BoPopRangeMin && boPop <= BoPopRangeMax);
                                if (!(binPopRange || boPop == BoPopExtraInRange))
                                    {//Ja gevonden: BO pop <> bedoelde range
                                    popNietInRangeGevonden = true;
                                    break;
                                    }
                                }
                            }
                        break;
                        }
                    }
                }

            return popNietInRangeGevonden;
            }


        void TestProductenVanBedrijf(DhDbAlgObjectRec BedNmDoRec, ref int AantError)
            {
            if (BedNmDoRec.QOmvatOpbouwItemRelaties != null)
                {
                for (DhDbQueueItem Qi7 = BedNmDoRec.QOmvatOpbouwItemRelaties.Next;
                        Qi7 != Qi7.QHead; Qi7 = Qi7.Next)
                    {
                    DhDbOpbouwItemRelatieRec opbItemRel = (DhDbOpbouwItemRelatieRec)Qi7.Data;
                    bool productOpbouw = (((DhDbItemRec)opbItemRel.QHoortBijItem.QHead.Data).Id == DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD);
                    if (productOpbouw)
                        {
                        if (opbItemRel.QOmvatOpbouwRelaties == null)
                            {
                            break;
                            }
                        for (DhDbQueueItem Qi3 = opbItemRel.QOmvatOpbouwRelaties.Next;
                            Qi3 != Qi3.QHead; Qi3 = Qi3.Next)
                            {
                            DhDbAlgObjectRec OntsFrmAoRec = (DhDbAlgObjectRec)((AldeRenOpbouwRelatieRec)Qi3.Data).QHoortBijOnderBouwobject.QHead.Data;
                            DhDbLog.LogAssert((OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject || OntsFrmAoRec.AlgObjectType == DhDbAlgObjectType.SjabloonBouwobject),
                                "CHARCHISU_TPRDVBED_AOTPUNDEROR");

                            bool isArchBosTotEnMetArchiefPop = (OntsFrmAoRec.Populariteit <= 91);
                            bool isInAssortVanOudeKlanten = (OntsFrmAoRec.Populariteit == (byte)DhDbPopulariteit.ArchiefArchief);
                            if (isArchBosTotEnMetArchiefPop && !isInAssortVanOudeKlanten)
                                {
                                string editBedMaOntSteunt = BedNmDoRec.MaakAlgObjStrMetType();
                                string ontStuntBoDbIdPopStr = OntsFrmAoRec.MaakAlgObjStr(true, false, true);
                                AantError++;
                                DhDbLog.LogError("CHARCHISU_TPRDVBED_ONDRBOPOP", DhDbLogSeverity.Fatal,
                                    "BEDNM-DO " + editBedMaOntSteunt + " in oude-klanten-BED-BO heeft opbouw naar BO " + ontStuntBoDbIdPopStr +
                                    " met pop=" + OntsFrmAoRec.Populariteit + ", BO-pop moet " + 92 + " zijn");
                                }

                            bool isArchBosMetArchiefPopVerschillend = (OntsFrmAoRec.Populariteit != (byte)DhDbPopulariteit.ArchiefArchief);
                            if (isArchBosMetArchiefPopVerschillend)
                                {
                                DhDbKlasseRec BovenOntsFrmRecBOT = OntsFrmAoRec.GeefBot(true);

                                int BoKenmerkDotInBotIndex = -1;
                                if (BovenOntsFrmRecBOT.KenmerkDot != null)
                                    {
                                    BoKenmerkDotInBotIndex = BovenOntsFrmRecBOT.KenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                                    }

                                int GkItemIndex = -1;
                                if (BovenOntsFrmRecBOT.GroepsKenmerkDot != null)
                                    {
                                    GkItemIndex = BovenOntsFrmRecBOT.GroepsKenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
                                    }
                                TestOpZoekbaarKdoOfGkdo(OntsFrmAoRec, BoKenmerkDotInBotIndex, "kenmerk", BedNmDoRec, ref AantError);
                                TestOpZoekbaarKdoOfGkdo(OntsFrmAoRec, GkItemIndex, "groepskenmerk", BedNmDoRec, ref AantError);
                                }
                            }
                        break;
                        }
                    }
                }
            }

        void TestOfZoekbaarKdoOfGkdoNietUitsluitendInArchiefBosOuderDan1Jaar(DhDbKlasseRec GKDotRec, string DoTypeStr,  ref int AantError)
            {
            if (GKDotRec != null)
                {
                DhDbAlgObjectTypeRec boAoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Bouwobject];
                DhDbKlasseEnAoTypeRec gkdKrHtBoAtr = GKDotRec.GeefKlasseEnAoTypeRec(boAoTypeRec);
                if (gkdKrHtBoAtr.QOmvatAlgObjecten != null)
                    {
                    for (DhDbQueueItem Qi5 = gkdKrHtBoAtr.QOmvatAlgObjecten.Next;
                        Qi5 != Qi5.QHead; Qi5 = Qi5.Next)
                        {
                        DhDbAlgObjectRec DmrRec = (DhDbAlgObjectRec)Qi5.Data;
                        if (DmrRec.Populariteit <= 97) //Verwijderde DO(/GK)'en doen niet ter zake
                            {                          //De DO(/GK) is evt zoekbaar
                            if (DmrRec.QOmvatDeelobjectRelaties != null)
                                {
                                bool ZitInEenArchiefBosMet1Jaarlang = false;
                                bool ZitNietUitsluitendInArchiefBosOuderDan1Jaar = false;
                                for (DhDbQueueItem Qi6 = DmrRec.QOmvatDeelobjectRelaties.Next;
                                    Qi6 != Qi6.QHead; Qi6 = Qi6.Next)
                                    {
                                    DhDbDeelobjectRelatieRec doRelatieRc = (DhDbDeelobjectRelatieRec)Qi6.Data;
                                    DhDbAlgObjectRec BoRc = ((DhDbDeelobjectItemRelatieRec)doRelatieRc.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
                                    DhDbAlgObjectType algTp = BoRc.AlgObjectType;
                                    if (algTp == DhDbAlgObjectType.Bouwobject || algTp == DhDbAlgObjectType.SjabloonBouwobject)
                                        {
                                        if (BoRc.Populariteit == (byte)DhDbPopulariteit.ArchiefArchief)
                                            {
                                            ZitInEenArchiefBosMet1Jaarlang = true;
                                            }
                                        else
                                            {
                                            // BO is geen archiefbo. test is niet toe te passen
                                            ZitNietUitsluitendInArchiefBosOuderDan1Jaar = true;
                                            break;
                                            }
                                        }
                                    }
                                if (!ZitNietUitsluitendInArchiefBosOuderDan1Jaar && ZitInEenArchiefBosMet1Jaarlang)
                                    {
                                    AantError++;
                                    string gkdaogvAlgDbIdMaPopStr = DmrRec.MaakAlgObjStr(true, false, true);
                                    DhDbLog.LogError("CHARCHISU_TZGKNUIABOD1J_FAAL", DhDbLogSeverity.Fatal,
                                        "Zoekbare " + DoTypeStr + "-DO " + gkdaogvAlgDbIdMaPopStr + " zit uitsluitend in BOs met pop=" + ((int)DhDbPopulariteit.ArchiefArchief).ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }

        static string GeefGDoString(DhDbAlgObjectRec BoRec)
            {
            DhDbKlasseRec BOT = BoRec.GeefBot(true);
            if (BOT.GroepsKenmerkDot == null)
                {
                return null;
                }

            byte gkDotInBotIndx = BOT.GroepsKenmerkDot.KlasseBasisRec.DotInBotItemIdVolgNr;
            if (gkDotInBotIndx == 255)
                {
                return null;
                }

            DhDbDeelobjectItemRelatieRec gkDoItemRel = BoRec.DeelobjectItemRelatieRow[gkDotInBotIndx];
            if (gkDoItemRel == null || gkDoItemRel.QDeelobjectRelatieMemberSet.Count == 0)
                {
                return null;
                }

            DhDbAlgObjectRec gkdoRc = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)gkDoItemRel.QDeelobjectRelatieMemberSet.MemberRow[0]).QHoortBijDeelobject.QHead.Data;
            return "(met GroepsKenmerk " + gkdoRc.Naam + ") ";
            }


        }
    }
#endif

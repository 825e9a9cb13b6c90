/*
 * Checks every EBO of the classes under one class type for effective properties whose stored value
 * (W) sits in a higher-precedence place than their winning recept (R), and logs each such conflict
 * as an error. For each EBO, the cursor from GeefEersteEbo/GeefVolgendeEbo is resolved into its
 * part objects. These are put in a precedence row that ends with the item container object, and
 * EigenschapSet.DHash is probed once per slot of that row. A second pass over all property records
 * compares their recept flags with each other. Tallies per W/R outcome go to one trace line, and
 * AantError grows by one for each logged error.
 */
using System;
using System.Collections.Generic;
using ValleZa;
using DorviNo;
using DhDbData.MemoryDb;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Runs the W/R consistency check over the in-memory sets that the health-check command's
    /// MemDbpManager supplies.
    /// </summary>
    class DhDbConflEigWrdEnRecept
    {
        /// <summary>
        /// Set once by the constructor; only its MemDbpManager is read.
        /// </summary>
        internal DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC;

        internal DhDbConflEigWrdEnRecept(DhDbData.Opdrachten.DhDbOpdrachtHealthCheck HC)
        {
            this.HC = HC;
        }

        /// <summary>
        /// Walks class type, class, AO type, object and EBO in nested loops and classifies each
        /// effective property of each EBO, then scans every property record. Errors are added to
        /// AantError and logged rather than thrown, so the caller sees the total after the run.
        /// </summary>
        internal void CheckEboConflictenEigWaardeEnRecept(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // Outcome tallies for the final trace line: aantEbos counts EBOs visited, aantWrConfl
            // counts effective properties examined, and each remaining counter counts one W/R
            // combination.
            int aantEbos = 0;
            int aantWrConfl = 0;
            int aantNoCurrent = 0;
            int aantNoRec = 0;
            int aantBothR = 0;
            int aantGoodEq = 0;
            int aantGoodR = 0;
            int aantGoodW = 0;

            // One item with this Id is exempt from the conflict error when its value is in slot 1
            // and the winning recept is not the item container slot.
            Guid TestId = new Guid("29507179-2532-46FE-BEF3-79F2F70CCDEC");
            List<DhDbItemRec> EffectieveEigenschappen = new List<DhDbItemRec>();
            // EboDos is the EBO cursor shared by GeefEersteEbo, BepaalEboDosVanuitEboCursor and
            // GeefVolgendeEbo. EboObjs receives one part object per DOT for the current EBO. Both
            // arrays are sized to the largest DOT count and reused for every EBO.
            int[] EboDos = new int[DhDbKlasseSet.MaxAantDotsInBots];
            DhDbAlgObjectRec[] EboObjs = new DhDbAlgObjectRec[DhDbKlasseSet.MaxAantDotsInBots];

            // Only classes related to the class type at index 1 of KlasseTypeSet are examined.
            DhDbKlasseTypeRec BovenKlasseType = HC.MemDbpManager.KlasseTypeSet.Verzameling[1];
            for (int bk = 0; bk < BovenKlasseType.RelatieKlasseType2KlasseRec.Length; bk++)
            {
                DhDbKlasseRec KlasseRec = BovenKlasseType.RelatieKlasseType2KlasseRec[bk];
                int AantDOT = KlasseRec.KlasseBasisRec.AantDeelobjectTypen;
                for (int ak = 0; ak < DhDbAlgObjectTypeSet.AlgObjectTypenDieEbosKunnenHebben.Length; ak++)
                {
                    DhDbAlgObjectType EboAoType = DhDbAlgObjectTypeSet.AlgObjectTypenDieEbosKunnenHebben[ak];
                    DhDbAlgObjectTypeRec EboAoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)EboAoType];
                    DhDbKlasseEnAoTypeRec KlEnAoTypeRec = KlasseRec.GeefKlasseEnAoTypeRec(EboAoTypeRec);
                    if (KlEnAoTypeRec.QOmvatAlgObjecten != null)
                    {
                        // Circular queue: iteration starts at the head's Next and stops when it is
                        // back at the head.
                        for (DhDbQueueItem qi = KlEnAoTypeRec.QOmvatAlgObjecten.Next; qi != qi.QHead; qi = qi.Next)
                        {
                            DhDbAlgObjectRec FirstAlgObjectRec = (DhDbAlgObjectRec)qi.Data;
                            // Positions the cursor on the object's first EBO and returns false
                            // when there is none, so an object without EBOs adds nothing.
                            bool Ok = FirstAlgObjectRec.GeefEersteEbo(EboDos, false);
                            while (Ok)
                            {
                                aantEbos++;

                                FirstAlgObjectRec.BepaalEboDosVanuitEboCursor(EboDos, EboObjs);

                                // Precedence row of AantDOT + 2 slots: the object itself, then its
                                // part objects, then a last slot kept for the item container
                                // object of each property. With 3 DOTs the row has 5 slots and the
                                // IC is at index 4.
                                DhDbAlgObjectRec[] EboObjsMetIc = new DhDbAlgObjectRec[KlasseRec.KlasseBasisRec.AantDeelobjectTypen + 2];

                                DhDbAlgObjectRec EboPostPrimObj = null;
                                DhDbAlgObjectRec EboPrimObj = null;
                                // Moves the primary and post-primary part objects out of EboObjs
                                // by nulling their entries. They are placed directly after the
                                // object itself and are not added again by the later pass.
                                for (int dot = 0; dot < AantDOT; dot++)
                                {
                                    DhDbAlgObjectRec Obj = EboObjs[dot];
                                    DhDbKlasseRec DotKlasseRec = Obj.GeefKlasseRec();
                                    if (DotKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Primair)
                                    {
                                        EboPrimObj = Obj;
                                        EboObjs[dot] = null;
                                    }
                                    else if (DotKlasseRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.PostPrimair)
                                    {
                                        EboPostPrimObj = Obj;
                                        EboObjs[dot] = null;
                                    }
                                }

                                EboObjsMetIc[0] = FirstAlgObjectRec;
                                int j = 1;
                                if (EboPrimObj != null)
                                {
                                    EboObjsMetIc[j] = EboPrimObj;
                                    j++;
                                }

                                if (EboPostPrimObj != null)
                                {
                                    EboObjsMetIc[j] = EboPostPrimObj;
                                    j++;
                                }

                                // The remaining part objects follow in DOT order and fill the
                                // slots up to the one kept for the IC.
                                for (int dot = 0; dot < AantDOT; dot++)
                                {
                                    if (EboObjs[dot] != null)
                                    {
                                        EboObjsMetIc[j] = EboObjs[dot];
                                        j++;
                                    }
                                }

                                // Holds only when every DOT delivered a part object: the object
                                // plus AantDOT parts leave j at Length - 1.
                                DhDbLog.LogAssert(j == EboObjsMetIc.Length - 1, "CNFLEWER_CECNFLEWER_VULERR");

                                // Built at most once per EBO, and only when an error message needs
                                // it.
                                string Hdr = null;
                                EffectieveEigenschappen.Clear();
                                // A property counts as effective only if its item belongs to the
                                // class of the object carrying it. The IC slot is left out here,
                                // and the list is cleared for each EBO.
                                for (int k = 0; k < EboObjsMetIc.Length - 1; k++)
                                {
                                    DhDbAlgObjectRec EbostukRec = EboObjsMetIc[k];
                                    DhDbKlasseRec EbostukKlasseRec = EbostukRec.GeefKlasseRec();
                                    for (DhDbQueueItem qv = EbostukRec.QOmvatEigenschappen.Next; qv != qv.QHead; qv = qv.Next)
                                    {
                                        DhDbItemRec ei = (DhDbItemRec)((DhDbEigenschapRec)qv.Data).QHoortBijItem.QHead.Data;
                                        DhDbKlasseRec EigItemKlasseRec = ei.HoortBijKlasse;
                                        if (EbostukKlasseRec == EigItemKlasseRec)
                                            EffectieveEigenschappen.Add(ei);
                                    }
                                }

                                for (int ei = 0; ei < EffectieveEigenschappen.Count; ei++)
                                {
                                    aantWrConfl++;
                                    DhDbItemRec CurrEigItemRec = EffectieveEigenschappen[ei];
                                    string ItemS = null;

                                    // The IC slot changes per property: it holds the object that
                                    // owns the item's item-container property.
                                    EboObjsMetIc[EboObjsMetIc.Length - 1] = (DhDbAlgObjectRec)CurrEigItemRec.ItemContainerEigenschap.QHoortBijAlgObject.QHead.Data;

                                    int Current = -1; // -1 if there is no effective current value
                                    int Recept = -1;  // -1 if there is no effective recept
                                    int Dbg = -1;     // -1 if there is no effective eigen dbg 

                                    // Slots are probed from 0 upward, so Current, Recept and Dbg
                                    // each keep the first (highest-precedence) slot whose record
                                    // has a value, a method, or an own method plus check XML.
                                    for (int pl = 0; pl < EboObjsMetIc.Length; pl++)
                                    {
                                        DhDbEigenschapKeyRec EffigEigenschapKeyRec = new DhDbEigenschapKeyRec(EboObjsMetIc[pl].Id, CurrEigItemRec.Id);
                                        DhDbEigenschapRec EffigEigenschapRec;
                                        HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EffigEigenschapKeyRec, out EffigEigenschapRec);

                                        if (EffigEigenschapRec != null)
                                        {
                                            if (Current < 0 && EffigEigenschapRec.Waarde != null) Current = pl;
                                            if (Recept < 0 && EffigEigenschapRec.HeeftMethode()) Recept = pl;
                                            if (Dbg < 0 && EffigEigenschapRec.HeeftEigenMethodeEnCheckXml()) Dbg = pl;
                                        }
                                    }

                                    bool AltijdRecept = false;

                                    // Dbg wins when it was found after Recept or Recept is absent,
                                    // except when Dbg is on the IC slot and a Recept exists; then
                                    // Recept wins. In every other case Recept wins. With 2 DOTs
                                    // (IC = 3): Recept 1 and Dbg 3 give 1, Recept 1 and Dbg 2 give
                                    // 2, Recept -1 and Dbg 3 give 3, Recept 2 and Dbg 0 give 2.
                                    int WinnaarRecept = (Dbg > Recept) ?
                                                        ((Dbg == EboObjsMetIc.Length - 1 && Recept >= 0) ?
                                                         Recept :       // IC - Recept is GOED
                                                         Dbg) :         // BO/EBO/KFBO - Dbg is GOED
                                                        Recept;         // IC - Recept is GOED

                                    // Only a value in a slot of higher precedence than the winning
                                    // recept (Current < WinnaarRecept) is a conflict; every other
                                    // combination is just counted. For example, Current 0 with
                                    // winner 2 conflicts, while Current 2 with winner 0 does not.
                                    if (Current >= 0 && WinnaarRecept >= 0)
                                    {
                                        if (Current < WinnaarRecept)
                                        {
                                            AltijdRecept = true;
                                            aantBothR++;    // Both present, but use W: Recept is FOUT
                                        }
                                        else if (Current > WinnaarRecept) aantGoodW++;       // Both present, but use R: W is FOUT
                                        else aantGoodEq++;          // Both present, but EQ: GOED
                                    }
                                    else if (Current < 0 && WinnaarRecept < 0) aantNoCurrent++;      // Nothing there: GOED
                                    else if (Current >= 0 && WinnaarRecept < 0) aantNoRec++;     // Only W present, no R: GOED
                                    else if (Current < 0 && WinnaarRecept >= 0) aantGoodR++;     // Only R presemt, no W: GOED

                                    if (AltijdRecept) 
                                    {
                                        int IcPlekje = EboObjsMetIc.Length - 1;

                                        // Apart from the TestId exemption, each conflicting
                                        // property adds one error and one log line.
                                        if (!(CurrEigItemRec.Id == TestId && Current == 1 && WinnaarRecept != IcPlekje))
                                        {
                                            AantError++;
                                            string CurStr = GeefPlekjeString(Current, IcPlekje);
                                            string RecStr = GeefPlekjeString(Recept, IcPlekje);
                                            string DbgStr = GeefPlekjeString(Dbg, IcPlekje);
                                            string WrgDbgStr;
                                            // Recept and Dbg are both shown when their slot
                                            // strings differ; for example, Recept in slot 2 with
                                            // no Dbg gives R=3|-.
                                            if (RecStr == DbgStr) WrgDbgStr = RecStr;
                                            else WrgDbgStr = RecStr + "|" + DbgStr;

                                            if (Hdr == null) Hdr = MaakEboStr(EboObjsMetIc);
                                            if (ItemS == null) ItemS = CurrEigItemRec.MaakItemStr();
                                            string WaardeEnReceptMsg = "-conflict: " + ItemS + ",W=" + CurStr + ",R=" + WrgDbgStr + "," + Hdr;
                                            DhDbLog.LogError("CNFLEWER_CECNFLEWER_WRCONFL", DhDbLogSeverity.Error, "Waarde/Recept" + WaardeEnReceptMsg);
                                        }
                                    }
                                }

                                // Advances the shared cursor; false ends the EBOs of this object.
                                Ok = FirstAlgObjectRec.GeefVolgendeEbo(EboDos, null, -1);
                            }
                        }
                    }
                }
            }

            // Second pass over every property record, independent of EBOs. A record with own
            // method and check XML must also report HeeftMethode. A non-IC property whose item
            // belongs to its object's class and that has no method is an error when the item's IC
            // property has own method and check XML.
            foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> keyPair in HC.MemDbpManager.EigenschapSet.DHash)
            {
                DhDbEigenschapRec er = keyPair.Value;
                DhDbAlgObjectRec aor = (DhDbAlgObjectRec)er.QHoortBijAlgObject.QHead.Data;
                DhDbItemRec ir = (DhDbItemRec)er.QHoortBijItem.QHead.Data;
                DhDbKlasseRec aoir = aor.GeefKlasseRec();
                DhDbKlasseRec eir = ir.HoortBijKlasse;
                bool SameClasses = (aoir == eir);
                bool EigenDebugCol = er.HeeftEigenMethodeEnCheckXml();
                bool MethodeCol = er.HeeftMethode();
                bool IsIcEig = (aor.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject ||
                                aor.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject);
                if (EigenDebugCol && !MethodeCol)
                {
                    AantError++;
                    string aorS = aor.MaakAlgObjStrMetType();
                    string eorS = ir.MaakItemStr();
                    DhDbLog.LogError("CNFLEWER_CECNFLEWER_RECFLXNWS", DhDbLogSeverity.Error, "Eigenschap " + aorS + eorS + " heeft recept in flexdata maar niet volgens waardestatus");
                }
                if (!IsIcEig && SameClasses && !MethodeCol && ir.ItemContainerEigenschap.HeeftEigenMethodeEnCheckXml())
                {
                    AantError++;
                    string aorS = aor.MaakAlgObjStrMetType();
                    string eorS = ir.MaakItemStr();
                    DhDbLog.LogError("CNFLEWER_CECNFLEWER_RECNWSIC1", DhDbLogSeverity.Error, "Eigenschap " + aorS + eorS + " wordt niet berekend volgens waardestatus maar heeft wel recept in IC-eigenschap flexdata");
                }
            }

            // Written once after both passes, even when no error was found.
            DhDbLog.LogTrace("CNFLEWER_CECNFLEWER_STATS", DhDbLogSeverity.LogBasicRun, "#Ebo=" + aantEbos.ToString() + ",#EboEig=" + aantWrConfl.ToString() +
                             ",--=" + aantNoCurrent.ToString() + ",W-=" + aantGoodR.ToString() +
                             ",-R=" + aantNoRec.ToString() + ",WR-EQ=" + aantGoodEq.ToString() +
                             ",WR-R=" + aantGoodW.ToString() + ",WR-W=" + aantBothR.ToString());
        }

        /// <summary>
        /// Joins the objects of one EBO row as &lt;n:&gt;text with 1-based n and leaves out the
        /// last (IC) slot; it returns null when the row has only one slot.
        /// </summary>
        private string MaakEboStr(DhDbAlgObjectRec[] AoLijst)
        {
            string HdrS = null;
            for (int i = 0; i < AoLijst.Length - 1; i++)
            {
                int Aoi = i + 1;
                DhDbAlgObjectRec AoRec = AoLijst[i];
                HdrS += "<" + Aoi.ToString() + ":>" + AoRec.MaakAlgObjStr();
            }
            return HdrS;
        }

        /// <summary>
        /// Maps a slot index to its log form: -1 (absent) gives "-", the IC slot gives "IC", and
        /// any other slot gives its 1-based number, so slot 0 prints as 1.
        /// </summary>
        private string GeefPlekjeString(int Plekje, int IcPlekje)
        {
            string Current;
            if (Plekje < 0) Current = "-";
            else if (Plekje == IcPlekje) Current = "IC";
            else Current = (Plekje + 1).ToString();
            return Current;
        }
    }
}

/*
 * Derives a brand ("merk") per building object (Bouwobject) and per sub-object (Deelobject) from
 * the in-memory database in HC.MemDbpManager, logging a warning for every object whose brand is
 * missing or ambiguous. InventariseerMerkGebruikDoorBos reads the "merk" property of the
 * sub-objects in each building object's sub-object slot and returns MerkBijBos keyed by
 * building-object id. InventariseerMerkGebruikBijDos consumes that table, so it must run
 * afterwards, and builds MerkBijDos keyed by sub-object id. CadCodeMerkMatcht tests a sub-object
 * against such a per-DO table. CadCodeLegRelatieDotEigItem fills a lookup of CAD-code property
 * items per sub-object class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    internal partial class DhDbCadCode
    {
        /// <summary>
        /// Decides whether a sub-object fits a pivot brand, using the brand recorded for it in
        /// Spec.MerkBijDos.
        /// </summary>
        private static bool CadCodeMerkMatcht(string PivotMerk, DhDbAlgObjectRec DoRec, CadCodeSpecificatie Spec)
        {
            if (DoRec.Naam == CADCODE_TE_SKIPPEN_DO_NAAM)
                return false;

            // A null pivot puts no brand restriction on the match, so any sub-object that passed
            // the name check matches.
            if (PivotMerk == null)
                return true;

            // The Hashtable indexer returns null for an absent id, so a sub-object without a
            // recorded brand does not match a non-null pivot.
            string DoRecMerk = (string)Spec.MerkBijDos[DoRec.Id];

            if (DoRecMerk == null)
                return false;

            return (DoRecMerk == PivotMerk);
        }

        /// <summary>
        /// Walks every sub-object of class DotEnum and derives its brand from the building objects
        /// that contain it, as recorded in MerkBijBos. A sub-object enters MerkBijDos only when
        /// every counted building object agrees on one brand.
        /// </summary>
        private void InventariseerMerkGebruikBijDos(DhDbKlasseEnum DotEnum, Hashtable MerkBijBos, bool MerkBijDoMoetEenduidigZijn,
                                                        out Hashtable MerkBijDos, out int AantError)
        {
            DhDbAlgObjectTypeRec DoAoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Deelobject];

            AantError = 0;

            MerkBijDos = new Hashtable();

            DhDbKlasseEnAoTypeRec EnAoRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)DotEnum].GeefKlasseEnAoTypeRec(DoAoTypeRec);

            // A null queue means the class has no sub-objects, so MerkBijDos stays empty and
            // AantError stays 0.
            if (EnAoRec.QOmvatAlgObjecten != null)
            {
                // The queues are circular lists: the walk starts after the head and stops when it
                // reaches the item's QHead again.
                for (DhDbQueueItem DoRecItem = EnAoRec.QOmvatAlgObjecten.Next; DoRecItem != DoRecItem.QHead; DoRecItem = DoRecItem.Next)
                {
                    DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)DoRecItem.Data;

                    if (DoRec.Populariteit == DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck)   // Deelobject is Niet-algemeen gebruikt
                        continue;

                    if (DoRec.Naam == CADCODE_TE_SKIPPEN_DO_NAAM)   // Deelobject heeft indicatie dat het niet voor gebruik bestemd is
                        continue;

                    // These flags track whether any counted building object lacked a brand,
                    // whether one had a brand, and whether two brands differed.
                    bool MerkNietGevondenBijEenBos = false;
                    bool MerkGevondenBijEersteBos = false;
                    bool MultipleMerkenGevonden = false;

                    string ErsteMerk = null;
                    // Holds the distinct brands as a '|'-delimited list, used only in the warning
                    // text.
                    string ErsteOfTweedeMerk = null;

                    // Each relation leads through its owning item relation to the building object
                    // the sub-object belongs to.
                    for (DhDbQueueItem DriRecItem = DoRec.QOmvatDeelobjectRelaties.Next; DriRecItem != DriRecItem.QHead; DriRecItem = DriRecItem.Next)
                    {
                        DhDbAlgObjectRec BosRec = ((DhDbDeelobjectItemRelatieRec)
                                                    ((DhDbDeelobjectRelatieRec)DriRecItem.Data).QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;

                        if (BosRec.AlgObjectType != DhDbAlgObjectType.Bouwobject)
                            continue;

                        // Building objects whose popularity lies strictly between the two
                        // thresholds have no say in the brand, so they set none of the flags.
                        if (BosRec.Populariteit > DhDbAlgObjectRec.POPULARITEIT_BO_LAAG_VOOR_MERKMATCH_MAX_VoorCadCodeHealtCheck && BosRec.Populariteit < DhDbAlgObjectRec.POPULARITEIT_BO_HOOG_VOOR_MERKMATCH_MIN_VoorCadCodeHealtCheck)   // Merkonafhankelijk Bouwobject
                            continue;

                        // A building object that got no brand in MerkBijBos, for example because
                        // it was ambiguous there, counts as "not found".
                        string MerkVanBos = (string)MerkBijBos[BosRec.Id];

                        if (MerkVanBos == null)
                        {
                            MerkNietGevondenBijEenBos = true;
                        }
                        else if (MerkGevondenBijEersteBos)
                        {
                            if (ErsteMerk != MerkVanBos)
                            {
                                if (!MultipleMerkenGevonden)
                                {
                                    MultipleMerkenGevonden = true;

                                    // For example, first brand A followed by B gives "|A|B|". A
                                    // later C is appended as "|A|B|C|", while a repeated A or B is
                                    // skipped by the Contains test.
                                    ErsteOfTweedeMerk = "|" + ErsteMerk + "|" + MerkVanBos + "|";
                                }
                                else if (!ErsteOfTweedeMerk.Contains("|" + MerkVanBos + "|"))
                                {
                                    ErsteOfTweedeMerk = ErsteOfTweedeMerk + MerkVanBos + "|";
                                }
                            }
                        }
                        else
                        {
                            MerkGevondenBijEersteBos = true;

                            ErsteMerk = MerkVanBos;
                        }
                    }

                    // Ambiguous means either two different brands, or a brand on some building
                    // objects while others have none.
                    if (MultipleMerkenGevonden || (MerkNietGevondenBijEenBos && MerkGevondenBijEersteBos))
                    {
                        // When uniqueness is not demanded, an ambiguous sub-object is left out of
                        // MerkBijDos without an error.
                        if (MerkBijDoMoetEenduidigZijn)
                        {
                            AantError++;

                            string s1 = DoRec.MaakAlgObjStrMetType();

                            // An empty trailing slot in the text marks a building object without a
                            // brand. For example, A and B plus a missing one gives "|A|B||", and A
                            // plus a missing one gives "|A||".
                            if (MultipleMerkenGevonden)
                            {
                                if (MerkNietGevondenBijEenBos)
                                    ErsteOfTweedeMerk = ErsteOfTweedeMerk + '|';
                            }
                            else
                            {
                                ErsteOfTweedeMerk = "|" + ErsteMerk + "||";
                            }

                            DhDbLog.LogError("CADCODE_IMRKDDOS_MULTMERK", DhDbLogSeverity.Warning, "Merk niet eenduidig te bepalen bij " + s1 + ": " + ErsteOfTweedeMerk);
                        }
                    }
                    else if (MerkGevondenBijEersteBos)
                    {
                        MerkBijDos.Add(DoRec.Id, ErsteMerk);
                    }
                }
            }
        }

        /// <summary>
        /// For each index i, finds the "merk" item of class DefDotRow[i], derives the brand of
        /// every building object of that item's building-object class from the sub-objects in the
        /// UseDotRow[i] slot, and reports missing or ambiguous brands. It also collects all
        /// distinct brands seen, with MERK_ABSTRACT split off into a flag.
        /// </summary>
        private void InventariseerMerkGebruikDoorBos(DhDbKlasseEnum[] DefDotRow, DhDbKlasseEnum[] UseDotRow,
                                                        out Hashtable MerkBijBos, out Hashtable AantMerkFoutBijBot,
                                                        out List<string> MerkenSet, out bool MerkAbstractGevonden, out int AantError)
        {
            // DefDotRow and UseDotRow are parallel arrays, so index i pairs a defining class with
            // the class whose sub-objects are read.
            DhDbLog.LogAssert(DefDotRow.Length == UseDotRow.Length, "CADCODE_IMRKDBOS_PARLEN");

            DhDbAlgObjectTypeRec BoAoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Bouwobject];

            AantError = 0;

            MerkBijBos = new Hashtable();

            AantMerkFoutBijBot = new Hashtable();

            MerkenSet = new List<string>();

            Hashtable MerkenHash = new Hashtable();

            for (int BotRecItIx = 0; BotRecItIx < DefDotRow.Length; BotRecItIx++)
            {
                int AantMerkFoutBijHuidigeBot = 0;              

                DhDbItemRec MerkItemRecBijDeBot = null;

                bool Gevunden = false;
                
                // Searches the items of item type 1 for the item named "merk" that belongs to
                // class DefDotRow[i].
                for (DhDbQueueItem ItemSetRecItemIt = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[1].QOmvatItems.Next;
                     ItemSetRecItemIt != ItemSetRecItemIt.QHead; ItemSetRecItemIt = ItemSetRecItemIt.Next)
                {
                    MerkItemRecBijDeBot = (DhDbItemRec)ItemSetRecItemIt.Data;

                    if (MerkItemRecBijDeBot.Naam == "merk" && MerkItemRecBijDeBot.HoortBijKlasse.KlasseBasisRec.KlasseEnum == DefDotRow[BotRecItIx])
                    {
                        Gevunden = true;

                        break;
                    }
                }

                DhDbLog.LogAssert(Gevunden, "CADCODE_IMRKDBOS_NOMRKIT");

                DhDbKlasseRec MerkKlasseRec = MerkItemRecBijDeBot.HoortBijKlasse;

                // The building-object class that owns the brand item's class; its building objects
                // are the ones checked for this index.
                DhDbKlasseRec BoKlasse = MerkKlasseRec.BouwobjectKlasse;

                DhDbKlasseRec DeLdo_BoKlasseRec = null;

                // When both classes are equal, the brand item's own class is read. Otherwise the
                // sub-object class of the same building-object class whose enum equals
                // UseDotRow[i] is used.
                if (DefDotRow[BotRecItIx] == UseDotRow[BotRecItIx])
                {
                    DeLdo_BoKlasseRec = MerkKlasseRec;
                }
                else
                { 
                    for (int OmvatDeeElIx = 0; OmvatDeeElIx < BoKlasse.OmvatDeelobjectKlassen.Length; OmvatDeeElIx++)
                    {
                        DhDbKlasseRec TestDeeKlasseRec = BoKlasse.OmvatDeelobjectKlassen[OmvatDeeElIx];

                        if (TestDeeKlasseRec.KlasseBasisRec.KlasseEnum == UseDotRow[BotRecItIx])
                        {
                            DeLdo_BoKlasseRec = TestDeeKlasseRec;

                            break;
                        }
                    }

                    DhDbLog.LogAssert(DeLdo_BoKlasseRec != null, "CADCODE_IMRKDBOS_NOUSEDOT");
                }

                DhDbItemRec MerkItemRecBijLaagDo = DeLdo_BoKlasseRec.DeelobjectItem;

                DhDbKlasseEnAoTypeRec BoKlasseEnAoTypeRec = BoKlasse.GeefKlasseEnAoTypeRec(BoAoTypeRec);

                if (BoKlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                {
                    for (DhDbQueueItem BosRecItem = BoKlasseEnAoTypeRec.QOmvatAlgObjecten.Next;
                         BosRecItem != BosRecItem.QHead; BosRecItem = BosRecItem.Next)
                    {
                        DhDbAlgObjectRec BosRec = (DhDbAlgObjectRec)BosRecItem.Data;

                        // Building objects with popularity strictly between the two thresholds are
                        // neither checked nor added to MerkBijBos.
                        if (BosRec.Populariteit > DhDbAlgObjectRec.POPULARITEIT_BO_LAAG_VOOR_MERKMATCH_MAX_VoorCadCodeHealtCheck && BosRec.Populariteit < DhDbAlgObjectRec.POPULARITEIT_BO_HOOG_VOOR_MERKMATCH_MIN_VoorCadCodeHealtCheck)   // Merkonafhankelijke Bouwobjecten vallen buiten scoop
                            continue;

                        bool MerkNietGevondenBijEenDot = false;
                        bool MerkGevondenBijEersteDot = false;
                        bool MultipleMerkenGevonden = false;

                        string ErsteMerk = null;

                        // The slot number of the read class selects which entry of the building
                        // object's DeelobjectItemRelatieRow holds its sub-objects of that class.
                        byte DotVolgNr = MerkItemRecBijLaagDo.HoortBijKlasse.KlasseBasisRec.DotInBotItemIdVolgNr;

                        DhDbDeelobjectItemRelatieRec DoRec = BosRec.DeelobjectItemRelatieRow[DotVolgNr];

                        // An empty slot leaves both "found" flags false, so the building object is
                        // reported below as having no brand.
                        if (DoRec != null)
                        {
                            for (int DriIx = 0; DriIx < DoRec.QDeelobjectRelatieMemberSet.Count; DriIx++)
                            {
                                DhDbAlgObjectRec DotRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoRec.QDeelobjectRelatieMemberSet.MemberRow[DriIx]).QHoortBijDeelobject.QHead.Data;

                                // The key pairs the sub-object's id with the brand item of the
                                // defining class, even when the sub-objects come from the
                                // UseDotRow class.
                                DhDbEigenschapKeyRec EigKeyRec = new DhDbEigenschapKeyRec(DotRec.Id, MerkItemRecBijDeBot.Id);

                                DhDbEigenschapRec EigRec; HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out EigRec);

                                // An empty string counts as a missing brand here.
                                string MerkBijDot = (EigRec != null && !string.IsNullOrEmpty(EigRec.Waarde)) ? EigRec.Waarde : null;

                                if (MerkBijDot == null)
                                {
                                    MerkNietGevondenBijEenDot = true;
                                }
                                else
                                {
                                    // Used as a set: every distinct brand seen is recorded,
                                    // including brands of building objects later reported as
                                    // ambiguous.
                                    MerkenHash[MerkBijDot] = null;

                                    if (MerkGevondenBijEersteDot)
                                    {
                                        if (!MultipleMerkenGevonden && ErsteMerk != MerkBijDot)
                                            MultipleMerkenGevonden = true;
                                    }
                                    else
                                    {
                                        MerkGevondenBijEersteDot = true;

                                        ErsteMerk = MerkBijDot;
                                    }
                                }
                            }
                        }

                        // For example, sub-objects with brands A, A and one without a brand make
                        // the brand ambiguous, while A and A alone give brand A.
                        bool MerkNietEenduidig = MultipleMerkenGevonden || (MerkNietGevondenBijEenDot && MerkGevondenBijEersteDot);

                        if (MerkNietEenduidig || !MerkGevondenBijEersteDot)
                        {
                            AantMerkFoutBijHuidigeBot++;

                            string s1 = BosRec.MaakAlgObjStrMetType();

                            if (MerkNietEenduidig)
                                DhDbLog.LogError("CADCODE_IMRKDBOS_MULTMERK", DhDbLogSeverity.Warning, "Merk niet eenduidig in " + DeLdo_BoKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "-DO's van " + s1);
                            else
                                DhDbLog.LogError("CADCODE_IMRKDBOS_GEENMERK", DhDbLogSeverity.Warning, "Geen merk gevonden in " + DeLdo_BoKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "-DO's van " + s1);
                        }
                        else
                        {
                            MerkBijBos.Add(BosRec.Id, ErsteMerk);
                        }
                    }
                }

                if (AantMerkFoutBijHuidigeBot > 0)
                {
                    // Error counts are keyed by the enum of the building-object class, and only
                    // classes that had at least one error get an entry.
                    AantMerkFoutBijBot.Add(BoKlasse.KlasseBasisRec.KlasseEnum, AantMerkFoutBijHuidigeBot);

                    AantError += AantMerkFoutBijHuidigeBot;
                }
            }

            MerkAbstractGevonden = false;

            // Hashtable enumeration order is not defined, so MerkenSet does not keep the order in
            // which brands were found.
            foreach (DictionaryEntry Entry in MerkenHash)
            {
                string s1 = (string)Entry.Key;

                if (s1 == MERK_ABSTRACT)
                    MerkAbstractGevonden = true;
                else
                    MerkenSet.Add(s1);
            }

            if (MerkAbstractGevonden)
            {
                DhDbLog.LogTrace("CADCODE_IMRKDBOS_NMERKABS", DhDbLogSeverity.Info, "Merken gevonden: " + MerkenSet.Count.ToString() + " + " + MERK_ABSTRACT);
            }
            else
            {
                DhDbLog.LogTrace("CADCODE_IMRKDBOS_NMERKNABS", DhDbLogSeverity.Info, "Merken gevonden: " + MerkenSet.Count.ToString() + " zonder " + MERK_ABSTRACT);
            }
        }

        /// <summary>
        /// Checks whether a sub-object belongs to the given brand by reading the brand of the other
        /// sub-objects in the same slot of each building object that contains it. The first value
        /// read becomes the pivot, and the first value that differs from it counts one error and
        /// returns false.
        /// </summary>
        private bool HoortMerkBijDeelobjectNOTYETUSED(string Merk, DhDbAlgObjectRec DoRec, DhDbItemRec MerkEigItemRec, DhDbItemRec MerkDoItemRec, ref int FoutTeller)
        {
            DhDbLog.LogAssert(!string.IsNullOrEmpty(Merk), "CADCODE_HMRKBDO_NOMERK");

            DhDbLog.LogAssert(DoRec.AlgObjectType == DhDbAlgObjectType.Deelobject, "CADCODE_HMRKBDO_NOTDO");

            bool OfDeAbstractErInIs = false;
            bool OfDeNietAbstractErInIs = false;

            // The pivot may itself be null when the first sub-object read has no brand.
            string PivotMerk = null;

            bool PivotMerkGezetIs = false;

            for (DhDbQueueItem QomBosRecItem = DoRec.QOmvatDeelobjectRelaties.Next; QomBosRecItem != QomBosRecItem.QHead; QomBosRecItem = QomBosRecItem.Next)
            {
                DhDbDeelobjectItemRelatieRec RelRec = (DhDbDeelobjectItemRelatieRec)((DhDbDeelobjectRelatieRec)QomBosRecItem.Data).QDeelobjectItemRelatieOwnerRef.Owner;

                DhDbAlgObjectRec BosRec = RelRec.HoortBijBouwobject;

                if (BosRec.AlgObjectType != DhDbAlgObjectType.Bouwobject)
                    continue;
                // Building objects marked with this popularity value are left out of the brand
                // comparison.
                if (BosRec.Populariteit == DhDbAlgObjectRec.POPULARITEIT_SKIP_BO_VOOR_MERKMATCH_VoorCadCodeHealtCheck_NotUsed)
                    continue;

                byte DotVolgNr = MerkDoItemRec.HoortBijKlasse.KlasseBasisRec.DotInBotItemIdVolgNr;

                DhDbDeelobjectItemRelatieRec BosDoiRec = BosRec.DeelobjectItemRelatieRow[DotVolgNr];

                if (BosDoiRec != null)
                {
                    for (int DriIx = 0; DriIx < BosDoiRec.QDeelobjectRelatieMemberSet.Count; DriIx++)
                    {
                        DhDbAlgObjectRec DotRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)BosDoiRec.QDeelobjectRelatieMemberSet.MemberRow[DriIx]).QHoortBijDeelobject.QHead.Data;

                        // Sub-objects marked with this popularity value do not take part in the
                        // comparison.
                        if (DotRec.Populariteit == DhDbAlgObjectRec.POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck)
                            continue;

                        // The brand is read through MerkEigItemRec, while the slot is chosen
                        // through the class of MerkDoItemRec.
                        DhDbEigenschapKeyRec EigKeyRec = new DhDbEigenschapKeyRec(DotRec.Id, MerkEigItemRec.Id);

                        DhDbEigenschapRec EigRec; HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out EigRec);

                        // Unlike the inventory methods, only null counts as missing here; an empty
                        // string is compared as a brand value.
                        string DotInBos_Merk = (EigRec != null && EigRec.Waarde != null) ? EigRec.Waarde : null;

                        if (!PivotMerkGezetIs)
                        {
                            if (OfDeAbstractErInIs && DotInBos_Merk == Merk)
                                return true;

                            if (OfDeNietAbstractErInIs && DotInBos_Merk != Merk)
                                return false;

                            PivotMerk = DotInBos_Merk;

                            PivotMerkGezetIs = true;
                        }
                        else if (PivotMerk != DotInBos_Merk)
                        {
                            FoutTeller++;

                            string DoRec_Str = DoRec.MaakAlgObjStrMetType();

                            DhDbLog.LogError("CADCODE_HMRKBDO_MLTMRK", DhDbLogSeverity.Warning, DoRec_Str + " relateert aan multiple merken, o.m. [" + PivotMerk + "] en [" + DotInBos_Merk + "]");

                            return false;
                        }
                    }
                }
            }

            // With no counted sub-objects the pivot stays null. Otherwise, for example, pivot A
            // and Merk A give true, and pivot A and Merk B give false.
            return (PivotMerk == Merk);
        }

        /// <summary>
        /// Registers the CAD-code property items of item type 1 in Dot2EigItemHash under a key made
        /// of the sub-object class enum, '|', and 'K' for the kenmerk extension or 'X' for any of
        /// the six others.
        /// </summary>
        private void CadCodeLegRelatieDotEigItem(Hashtable Dot2EigItemHash)
        {
            for (DhDbQueueItem IteRecItem = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[1].QOmvatItems.Next;
                 IteRecItem != IteRecItem.QHead; IteRecItem = IteRecItem.Next)
            { 
                DhDbItemRec IteRec = (DhDbItemRec)IteRecItem.Data;

                // Items whose name lacks the CAD-code stem are ignored, as are stem items with any
                // other suffix.
                if (!IteRec.Naam.StartsWith(CAD_CODE_NAAM_STAM))
                    continue;

                DhDbKlasseRec KlasseRec = IteRec.HoortBijKlasse;

                DhDbLog.LogAssert(KlasseRec != null, "CADCODE_CADCLRDEI_NOKLAS");

                DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "CADCODE_CADCLRDEI_NOTDOT");

                string Dot2EigItemHashKey = KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + '|';

                bool NaarDeHash = false;

                // Keeps only the suffix after the stem, which selects the key letter below.
                string s1 = IteRec.Naam.Remove(0, CAD_CODE_NAAM_STAM.Length);

                if (s1 == CAD_CODE_KENMERK_EXTENSIE)
                {
                    Dot2EigItemHashKey += 'K';

                    NaarDeHash = true;
                }
                else if (s1 == CAD_CODE_GRONDSTOF_EXTENSIE ||
                         s1 == CAD_CODE_VORM_EXTENSIE ||
                         s1 == CAD_CODE_NAAM_EXTENSIE ||
                         s1 == CAD_CODE_SOORT_EXTENSIE ||
                         s1 == CAD_CODE_PATROONOPBOUW_EXTENSIE ||
                         s1 == CAD_CODE_STAPELNAAM_EXTENSIE)
                {
                    // All six extensions share the letter 'X', so they map to a single key per
                    // sub-object class.
                    Dot2EigItemHashKey += 'X';

                    NaarDeHash = true;
                }

                if (NaarDeHash)
                {
                    // Hashtable.Add throws ArgumentException on a duplicate key, so each
                    // sub-object class may have at most one 'K' item and one 'X' item.
                    Dot2EigItemHash.Add(Dot2EigItemHashKey, IteRec);

                    DhDbLog.LogAssert(IteRec.ItemContainerEigenschap != null, "CADCODE_CADCLRDEI_NOIC");
                }
            }
        }
    }
}

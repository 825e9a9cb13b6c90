/*
 * Finds the DOs, BOTs and Eigs that pass popularity and classification filters, either from the
 * loaded BOTInfo tree or from flat search-result lists. DOsManager works in two modes. With no BOT
 * result list it walks BOTInfo.BOTDOTDOBoom directly. Otherwise the BOT, BO and DO result lists
 * form nested index ranges, where entry i and entry i + 1 bound the children of item i. GeefDOs
 * and GeefBOTs share these ranges and the BepaalDOs helpers, which look up each DO by ID and add
 * it once. EigsManager filters item results by BOT and by overlap with a classification set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhObject;
using LorsaLin;
using DhDbData;
using DhDbData.MemoryDb;
using Regelgeving.Rapportage;
using DhBerichtenService;
using DorviNo;


namespace CYMELIA
{
    /// <summary>
    /// DOsManager is een proxy die ervoor zorgt hoe de data opgehaald wordt.
    /// Door gebruik te maken van meta-bronnen, is het niet meer nodig om de
    /// hele database in het geheugen te laden.
    /// </summary>
    class DOsManager
    {
        /// <summary>
        /// Flat BOT results, indexed by each BOT's position in BOTInfo.BOTDOTDOBoom; the BoIndex
        /// and OuderDoIndex of entry i and entry i + 1 bound that BOT's BOs and parent DOs.
        /// </summary>
        protected List<DhDbZkBotZoekResultaat> mBOTZoekres;
        /// <summary>
        /// BO results; the DoIndex of entry j and entry j + 1 bound the DOs of BO j in mDOZoekres,
        /// so entry j + 1 must exist for every BO that is read.
        /// </summary>
        protected List<DhDbZkBoZoekResultaat> mBOZoekres;
        protected List<DhDbZkDoZoekResultaat> mDOZoekres;
        /// <summary>
        /// DO results reached through the OuderDoIndex ranges of mBOTZoekres rather than through a
        /// BO.
        /// </summary>
        protected List<DhDbZkDoZoekResultaat> mDOOuderZoekres;

        /// <summary>
        /// Leaves every list null, so IsSingulier is true and all queries use the in-memory tree.
        /// </summary>
        public DOsManager()
        {

        }

        public DOsManager(List<DhDbZkBotZoekResultaat> BOTZoekres, List<DhDbZkBoZoekResultaat> BOZoekres, List<DhDbZkDoZoekResultaat> DOZoekres, List<DhDbZkDoZoekResultaat> DOOuderZoekres)
        {
            mBOTZoekres = BOTZoekres;
            mBOZoekres = BOZoekres;
            mDOZoekres = DOZoekres;
            mDOOuderZoekres = DOOuderZoekres;
        }

        /// <summary>
        /// Only mBOTZoekres is tested, so a manager with a BOT list takes the indexed path whatever
        /// the other lists hold.
        /// </summary>
        public Boolean IsSingulier()
        {
            return (mBOTZoekres == null);
        }

        /// <summary>
        /// Concatenates the per-BOT results in the order of BOTIDs. Each GeefDOsIntern call fills
        /// its own list, so a DO found under two BOTs is not deduplicated across them.
        /// </summary>
        public List<DOInfo> GeefDOs(List<Guid> BOTIDs, Int32 BOMinPop, Int32 DOMinPop)
        {
            if (BOTIDs == null)
            {
                throw new ArgumentNullException("Geen BOT-ID's aangeleverd.");
            }

            List<DOInfo> CombinedList = new List<DOInfo>();

            foreach (Guid BOTID in BOTIDs)
            {
                CombinedList.AddRange(this.GeefDOsIntern(BOTID, BOMinPop, DOMinPop));
            }

            return CombinedList;
        }

        /// <summary>
        /// A DO passes when its Populariteit is at most DOMinPop and, on the indexed path, its BO's
        /// Populariteit is at most BOMinPop. For DOMinPop 3, a DO of popularity 2 is kept and one
        /// of 4 is dropped. The singular path ignores BOMinPop.
        /// </summary>
        private List<DOInfo> GeefDOsIntern(Guid BOTID, Int32 BOMinPop, Int32 DOMinPop)
        {
            List<DOInfo> DOs = new List<DOInfo>();

            // The lookup result is cast with as, so a value that is not a BOTInfo ends in the
            // exception below.
            BOTInfo BOT = BOTInfo.BOTBijBOTID[BOTID] as BOTInfo;
            if (BOT == null)
            {
                throw new Exception("BOT bij ID niet gevonden");
            }

            if (IsSingulier())
            {
                foreach (DOTInfo DOT in BOT.DOTs)
                {
                    foreach (DOInfo DO in DOT.DOs)
                    {
                        if (DO.Populariteit <= DOMinPop)
                        {
                            DOs.Add(DO);
                        }
                    }
                }
            }
            else
            {
                #region Noodverbetering BM124, probleem BO's die niet gevonden worden
                // Dit is een noodverbetering, er wordt niet naar de oorzaak gekeken.
                // De oorzaak is mogelijk dat een BOT niet wordt verwerkt in de factory.

                if (mBOTZoekres.Count == 0)
                {
                    return DOs;
                }

                #endregion

                // The BOT's position in BOTInfo.BOTDOTDOBoom is used as its position in
                // mBOTZoekres.
                Int32 index = BOTInfo.BOTDOTDOBoom.IndexOf(BOT);

                //
                //  Safety check
                //
                if (index < 0 || index >= mBOTZoekres.Count - 1)
                {
                    throw new IndexOutOfRangeException("BOT index buiten bereik");
                }

                // Example: a BoIndex of 5 here and 8 in the next entry gives BOs 5, 6 and 7.
                Int32 BoBegin = mBOTZoekres[index].BoIndex;
                Int32 BoEind = mBOTZoekres[index + 1].BoIndex;

                for (Int32 BoIndex = BoBegin; BoIndex < BoEind; BoIndex++)
                {
                    // A BO above BOMinPop is skipped together with all its DOs.
                    if (mBOZoekres[BoIndex].Populariteit <= BOMinPop)
                    {
                        Int32 DoBegin = mBOZoekres[BoIndex].DoIndex;
                        Int32 DoEind = mBOZoekres[BoIndex + 1].DoIndex;

                        for (Int32 DoIndex = DoBegin; DoIndex < DoEind; DoIndex++)
                        {
                            BepaalDOs(mDOZoekres[DoIndex], DOMinPop, DOs);
                        }
                    }
                }

                // Parent DOs are added regardless of any BO's popularity and are filtered on
                // DOMinPop only.
                Int32 OuderDoBegin = mBOTZoekres[index].OuderDoIndex;
                Int32 OuderDoEind = mBOTZoekres[index + 1].OuderDoIndex;

                for (Int32 DoIndex = OuderDoBegin; DoIndex < OuderDoEind; DoIndex++)
                {
                    BepaalDOs(mDOOuderZoekres[DoIndex], DOMinPop, DOs);
                }
            }

            return DOs;
        }

        /// <summary>
        /// Uses the same two paths as GeefDOsIntern, restricted to one DOT. Each passing BO
        /// contributes only the DO at the DOT's position, and parent DOs are kept only when their
        /// DOT ID matches.
        /// </summary>
        public List<DOInfo> GeefDOs(Guid DOTID, Int32 BOMinPop, Int32 DOMinPop)
        {
            List<DOInfo> DOs = new List<DOInfo>();

            DOTInfo DOT = DOTInfo.DOTBijDOTID[DOTID] as DOTInfo;
            if (DOT == null)
            {
                throw new Exception("DOT bij ID niet gevonden");
            }

            if (IsSingulier())
            {
                foreach (DOInfo DO in DOT.DOs)
                {
                    if (DO.Populariteit <= DOMinPop)
                    {
                        DOs.Add(DO);
                    }
                }
            }
            else
            {
                if (mBOTZoekres.Count == 0)
                {
                    return DOs;
                }

                // The DOT's position within its BOT is the offset into each BO's DO range. This
                // holds when every BO lists one DO per DOT in BOT.DOTs order. Example: the third
                // DOT gives 2, so a BO with DoIndex 10 yields mDOZoekres[12].
                Int32 ZoektermIndex = DOT.BOT.DOTs.IndexOf(DOT);
                if (ZoektermIndex < 0)
                {
                    throw new Exception("DOT nummer niet gevonden");
                }

                Int32 zoek = BOTInfo.BOTDOTDOBoom.IndexOf(DOT.BOT);

                //
                //  Safety check
                //
                if (zoek < 0 || zoek >= mBOTZoekres.Count - 1)
                {
                    throw new IndexOutOfRangeException("BOT index buiten bereik");
                }

                Int32 BoBegin = mBOTZoekres[zoek].BoIndex;
                Int32 BoEind = mBOTZoekres[zoek + 1].BoIndex;

                for (Int32 BoIndex = BoBegin; BoIndex < BoEind; BoIndex++)
                {
                    if (mBOZoekres[BoIndex].Populariteit <= BOMinPop)
                    {
                        Int32 DoIndex = mBOZoekres[BoIndex].DoIndex + ZoektermIndex;

                        BepaalDOs(mDOZoekres[DoIndex], DOMinPop, DOs); // Geen loop
                    }
                }

                Int32 OuderDoBegin = mBOTZoekres[zoek].OuderDoIndex;
                Int32 OuderDoEind = mBOTZoekres[zoek + 1].OuderDoIndex;

                for (Int32 DoIndex = OuderDoBegin; DoIndex < OuderDoEind; DoIndex++)
                {
                    // Parent DO ranges are per BOT, not per DOT, so this overload drops DOs of
                    // other DOTs.
                    BepaalDOs(mDOOuderZoekres[DoIndex], DOMinPop, DOTID, DOs);
                }
            }

            return DOs;
        }

        /// <summary>
        /// Skips results above DOMinPop, then resolves the ID to a DOInfo and adds it once. The
        /// Contains check stops DOs reached through several ranges from appearing twice.
        /// </summary>
        private void BepaalDOs(DhDbZkDoZoekResultaat EenDORes, Int32 DOMinPop, List<DOInfo> DOLijst)
        {
            if (EenDORes.Populariteit <= DOMinPop)
            {
                DOInfo Info = DOInfo.DOBijDOID[EenDORes.DoId] as DOInfo;

                if (Info == null)
                {
                    throw new Exception("DO bij ID niet gevonden");
                }

                if (!DOLijst.Contains(Info))
                    DOLijst.Add(Info);
            }
        }

        /// <summary>
        /// Works like the other overload, with the extra requirement that the DO belongs to DOTID.
        /// </summary>
        private void BepaalDOs(DhDbZkDoZoekResultaat EenDORes, Int32 DOMinPop, System.Guid DOTID, List<DOInfo> DOLijst)
        {
            if (EenDORes.Populariteit <= DOMinPop)
            {
                DOInfo Info = DOInfo.DOBijDOID[EenDORes.DoId] as DOInfo;

                if (Info == null)
                {
                    throw new Exception("DO bij ID niet gevonden");
                }

                if (Info.DOT.ID == DOTID && !DOLijst.Contains(Info))
                {
                    DOLijst.Add(Info);
                }
            }
        }

        /// <summary>
        /// Returns each BOT from BOTInfo.BOTDOTDOBoom, in tree order and at most once, that has at
        /// least one DO within DOMinPop; the search for a BOT stops at its first such DO.
        /// </summary>
        public List<BOTInfo> GeefBOTs(Int32 BOMinPop, Int32 DOMinPop)
        {
            List<BOTInfo> BOTs = new List<BOTInfo>();

            if (IsSingulier())
            {
                // The singular path checks only DO popularity, with no BO filter.
                foreach (BOTInfo BOT in BOTInfo.BOTDOTDOBoom)
                {
                    foreach (DOTInfo DOT in BOT.DOTs)
                    {
                        if (DOT.DOs.Exists(delegate(DOInfo DO) { return DO.Populariteit <= DOMinPop; }))
                        {
                            BOTs.Add(BOT);

                            break;
                        }
                    }
                }
            }
            else
            {
                if (mBOTZoekres.Count == 0)
                {
                    return BOTs;
                }

                BOTInfo BOT;

                // Index + 1 is read for every BOT, so mBOTZoekres needs one entry more than
                // BOTDOTDOBoom.
                for (Int32 Index = 0; Index < BOTInfo.BOTDOTDOBoom.Count; Index++)
                {
                    BOT = BOTInfo.BOTDOTDOBoom[Index];
                    Boolean Gevonden = false;
                    Int32 BoBegin = mBOTZoekres[Index].BoIndex;
                    Int32 BoEind = mBOTZoekres[Index + 1].BoIndex;

                    for (Int32 BoIndex = BoBegin; BoIndex < BoEind; BoIndex++)
                    {
                        if (mBOZoekres[BoIndex].Populariteit <= BOMinPop)
                        {
                            Int32 DoBegin = mBOZoekres[BoIndex].DoIndex;
                            Int32 DoEind = mBOZoekres[BoIndex + 1].DoIndex;

                            for (Int32 DoIndex = DoBegin; DoIndex < DoEind; DoIndex++)
                            {
                                if (mDOZoekres[DoIndex].Populariteit <= DOMinPop)
                                {
                                    BOTs.Add(BOT);
                                    Gevonden = true;

                                    break;
                                }
                            }

                            // Leaves the BO loop once the inner loop has added the BOT.
                            if (Gevonden)
                            {
                                break;
                            }
                        }
                    }

                    // Parent DOs are checked only when no BO-owned DO qualified, so the BOT is
                    // still added at most once.
                    if (!Gevonden)
                    {
                        Int32 OuderDoBegin = mBOTZoekres[Index].OuderDoIndex;
                        Int32 OuderDoEind = mBOTZoekres[Index + 1].OuderDoIndex;

                        for (Int32 DoIndex = OuderDoBegin; DoIndex < OuderDoEind; DoIndex++)
                        {
                            if (mDOOuderZoekres[DoIndex].Populariteit <= DOMinPop)
                            {
                                BOTs.Add(BOT);

                                break;
                            }
                        }
                    }
                }
            }

            return BOTs;
        }
    }

    /// <summary>
    /// Holds item search results from which GeefEigs selects EigInfo entries.
    /// </summary>
    class EigsManager
    {
        protected List<DhDbZkItemZoekResultaat> mItmZoekres;

        public EigsManager()
        {

        }

        public EigsManager(List<DhDbZkItemZoekResultaat> ItmZoekres)
        {
            mItmZoekres = ItmZoekres;
        }

        public Boolean IsSingulier()
        {
            return (mItmZoekres == null);
        }

        /// <summary>
        /// Only the indexed path fills the list, so a singular manager, such as one from the
        /// parameterless constructor, returns an empty list. An item is kept when its ID resolves
        /// to an EigInfo, its BOT is in BOTIDs and its classification overlaps Classificatie.
        /// </summary>
        public List<EigInfo> GeefEigs(List<Guid> BOTIDs, Int32 BOMinPop, DhItemClassificatie Classificatie)
        {
            List<EigInfo> Eigs = new List<EigInfo>();

            if (!IsSingulier())
            {
                if (mItmZoekres.Count == 0)
                {
                    return Eigs;
                }

                foreach (DhDbZkItemZoekResultaat ItemRes in mItmZoekres)
                {
                    // IDs that do not resolve to an EigInfo are skipped silently, unlike the DO
                    // lookups in DOsManager, which throw.
                    EigInfo Info = EigInfo.EigBijEigID[ItemRes.ItemId] as EigInfo;

                    if (Info != null)
                    {
                        if (BOTIDs.Contains(Info.BOT.ID))
                        {
                            // And changes the set it is called on, so it works on a copy and
                            // leaves Info.Classificatie unchanged. An empty intersection means the
                            // item shares no class with the filter, and it is dropped.
                            DhBasisSet CopyClassificatie = Info.Classificatie.Copy() as DhBasisSet;
                            CopyClassificatie.And(Classificatie); // Groepsfilter geen lege set GN, TA of GA

                            if (!CopyClassificatie.IsGeheelOnwaar())
                            {
                                Eigs.Add(Info);
                            }
                        }
                    }
                }
            }

            return Eigs;
        }
    }
}

/*
 * Turns range definitions into flat lists of bound items for filter matching, and compares those
 * items by their bounds. A list entry becomes a closed single-value item, and an interval entry
 * keeps its own bounds and inclusiveness; every item also records the index of the range line it
 * came from. MaakBereikItemsVoorCat and MaakBereikItemsPerCat build such lists per category and
 * can drop items of another value type. Sorteer orders a list by lower bound, after which
 * CheckItemsDisjunct tests neighbouring items for overlap, while LigtBinnen and IsGelijk test
 * containment and equality. DhDbBereikExtreem renders a single bound as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    //
    // Gebruikt bij het ontleden van bereiken bij het matchen van filters.
    // 
    internal class DhDbBereikItem
    {
        internal bool IsInterval;
        internal object Minimum;
        internal object Maximum;
        internal bool InclusiefMinimum;
        internal bool InclusiefMaximum;
        //
        // 'WaardeType' en 'WaardeType2' zijn het basis-datatype van respectievelijk 'Minimum' en 'Maximum'.
        //
        internal LorsaLin.eItemWaardeType WaardeType;
        internal LorsaLin.eItemWaardeType WaardeType2;
        /// <summary>
        /// This is the position j of the source line within its category range. All values taken
        /// from one list line share the same index.
        /// </summary>
        internal int BereikRegelIndex;


        /// <summary>
        /// Stores a single list value as the closed interval [v, v], so the same comparers handle
        /// list values and intervals alike.
        /// </summary>
        internal DhDbBereikItem(object LijstItemWaarde, int BereikRegelIndex)
        {
            this.IsInterval = false;

            this.Minimum = LijstItemWaarde;            
            this.Maximum = LijstItemWaarde;
            this.InclusiefMinimum = true;
            this.InclusiefMaximum = true;

            this.WaardeType = LorsaLin.DhWaarde.WaardeToType(LijstItemWaarde);
            this.WaardeType2 = this.WaardeType;

            this.BereikRegelIndex = BereikRegelIndex;
        }


        /// <summary>
        /// Copies the interval's bounds and inclusiveness unchanged. How each value type is derived
        /// depends on which bounds are null.
        /// </summary>
        internal DhDbBereikItem(LorsaLin.DhBereikInterval BereikInterval, int BereikRegelIndex)
        {
            this.IsInterval = true;

            this.Minimum = BereikInterval.Minimum;
            this.Maximum = BereikInterval.Maximum;
            this.InclusiefMinimum = BereikInterval.InclusiefMinimum;
            this.InclusiefMaximum = BereikInterval.InclusiefMaximum;

            this.BereikRegelIndex = BereikRegelIndex;

            //
            // Opgelet! Hier wordt ook aan subtiliteiten gehouden (zie commentaar for 'WaardeType' en
            // 'WaardeType2') daarboven).
            //
            if (this.Minimum == null)
            {
                // A null bound is open on that side, so both type fields take the type of the
                // other bound. For example, an interval with no minimum and a maximum of 10 gets
                // the type of 10 in both fields.
                this.WaardeType = LorsaLin.DhWaarde.WaardeToType(this.Maximum);
                this.WaardeType2 = this.WaardeType;
            }
            else if (this.Maximum == null)
            {
                this.WaardeType = LorsaLin.DhWaarde.WaardeToType(this.Minimum);
                this.WaardeType2 = this.WaardeType;
            }
            else
            {
                // With both bounds present the two types may differ. MaakBereikItemsVoorCatSub
                // drops such an item when a specific type is requested and either bound's type
                // does not match it.
                this.WaardeType = LorsaLin.DhWaarde.WaardeToType(this.Minimum);
                this.WaardeType2 = LorsaLin.DhWaarde.WaardeToType(this.Maximum);
            }
        }


        /// <summary>
        /// Returns true for a null or empty list. Otherwise it checks only the first type field of
        /// each item, so an interval whose maximum has a different type still passes.
        /// </summary>
        internal static bool CheckWaardeTypen(List<DhDbBereikItem> BereikItems, LorsaLin.eItemWaardeType WaardeType)
        {
            if (BereikItems == null || BereikItems.Count == 0)
            {
                return true;
            }


            for (int i = 0; i < BereikItems.Count; i++)
            {
                if (BereikItems[i].WaardeType != WaardeType)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// This two-argument form lets List.Sort use the comparer, with inclusiveness always taken
        /// into account.
        /// </summary>
        private static int CompareMinMin(DhDbBereikItem Item1, DhDbBereikItem Item2)
        {
            return CompareMinMin(Item1, Item2, true);
        }


        /// <summary>
        /// Compares lower bounds with DhWaarde.Compare using Item1's type, and leaves the handling
        /// of null minimums to that call. When CheckGrensInclExcl is true, the values are equal and
        /// both are non-null, the bound whose inclusiveness differs decides the order.
        /// </summary>
        internal static int CompareMinMin(DhDbBereikItem Item1, DhDbBereikItem Item2, bool CheckGrensInclExcl)
        {
            DorviNo.DhDbLog.LogAssert(
                Item1.WaardeType == Item2.WaardeType,
                "MDBBRKITM_COMPMNMN_WRDTP"
            );
            int Rtn = LorsaLin.DhWaarde.Compare(Item1.WaardeType, Item1.Minimum, Item2.Minimum);


            //
            // Opgelet.
            //
            if (CheckGrensInclExcl && Rtn == 0          &&
                Item1.Minimum != null && Item2.Minimum != null   &&
                Item1.InclusiefMinimum != Item2.InclusiefMinimum)
            {
                // The inclusive lower bound sorts first. For example, [5 comes before (5, because
                // it also admits 5 itself, so the result is -1.
                if (Item1.InclusiefMinimum)
                {
                    Rtn = -1;
                }
                else
                {
                    Rtn = 1;
                }
            }

            return Rtn;
        }


        /// <summary>
        /// A null maximum counts as unbounded and therefore the largest, and two null maximums are
        /// equal. On equal values, an inclusive maximum ranks higher: 5] is above 5), giving 1 when
        /// Item1 is the inclusive one.
        /// </summary>
        internal static int CompareMaxMax(DhDbBereikItem Item1, DhDbBereikItem Item2, bool CheckGrensInclExcl)
        {
            DorviNo.DhDbLog.LogAssert(
                Item1.WaardeType == Item2.WaardeType,
                "MDBBRKITM_COMPMXMX_WRDTP"
            );
            if (Item1.Maximum == null && Item2.Maximum == null)
            {
                return 0;
            }
            if (Item1.Maximum == null)
            {
                return 1;
            }
            if (Item2.Maximum == null)
            {
                return -1;
            }
            int Rtn = LorsaLin.DhWaarde.Compare(Item1.WaardeType, Item1.Maximum, Item2.Maximum);


            //
            // Opgelet.
            //
            if (CheckGrensInclExcl && Rtn == 0 &&
                Item1.InclusiefMaximum != Item2.InclusiefMaximum)
            {
                if (Item1.InclusiefMaximum)
                {
                    Rtn = 1;
                }
                else
                {
                    Rtn = -1;
                }
            }

            return Rtn;
        }


        /// <summary>
        /// Tests whether Item1 ends before Item2 begins, where a negative result means there is a
        /// gap between them. A null on either side gives 1. On equal values the result is -1 only
        /// when both ends are exclusive, 1 when both are inclusive, and it stays 0 when exactly one
        /// end is inclusive.
        /// </summary>
        private static int CompareMaxMin(DhDbBereikItem Item1, DhDbBereikItem Item2)
        {
            DorviNo.DhDbLog.LogAssert(
                Item1.WaardeType == Item2.WaardeType,
                "MDBBRKITM_COMPMXMN_WRDTP"
            );
            if (Item1.Maximum == null || Item2.Minimum == null)
            {
                return 1;
            }
            int Rtn = LorsaLin.DhWaarde.Compare(Item1.WaardeType, Item1.Maximum, Item2.Minimum);
            if (Rtn == 0)
            {
                if (!Item1.InclusiefMaximum && !Item2.InclusiefMinimum)
                {
                    Rtn = -1;
                }
                else if (Item1.InclusiefMaximum && Item2.InclusiefMinimum)
                {
                    Rtn = 1;
                }
            }
            return Rtn;
        }


        /// <summary>
        /// True when Item1 lies inside Item2, with inclusiveness breaking ties. For example, (2,5)
        /// lies within [2,5], but [2,5] does not lie within (2,5), because CompareMinMin then gives
        /// -1.
        /// </summary>
        internal static bool LigtBinnen(DhDbBereikItem Item1, DhDbBereikItem Item2)
        {
            if (CompareMinMin(Item1, Item2, true)     > -1 &&
                CompareMaxMax(Item1, Item2, true)     <  1)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Items are equal only when both bounds match and both inclusiveness flags match.
        /// </summary>
        internal static bool IsGelijk(DhDbBereikItem Item1, DhDbBereikItem Item2)
        {
            if (CompareMinMin(Item1, Item2, true) == 0 &&
                CompareMaxMax(Item1, Item2, true) == 0)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Compares the lists position by position, so both must be in the same order, for example
        /// after Sorteer. Both lists must be non-null.
        /// </summary>
        internal static bool IsGelijk(List<DhDbBereikItem> BereikItems1, List<DhDbBereikItem> BereikItems2)
        {
            if (BereikItems1.Count != BereikItems2.Count)
            {
                return false;
            }

            for (int i = 0; i < BereikItems1.Count; i++)
            {
                if (!IsGelijk(BereikItems1[i], BereikItems2[i]))
                {
                    return false;
                }
            }

            return true;

        }


        /// <summary>
        /// Sorts in place by lower bound, with ties broken by inclusiveness. A null list or one
        /// with fewer than two items is left as it is. List.Sort is not stable, so items with equal
        /// lower bounds may swap places.
        /// </summary>
        internal static void Sorteer(List<DhDbBereikItem> BereikItems)
        {
            if (BereikItems == null || BereikItems.Count < 2)
            {
                return;
            }
            BereikItems.Sort(CompareMinMin);
        }


        /// <summary>
        /// Expects a list already ordered by Sorteer, because it checks each item only against the
        /// item that follows it.
        /// </summary>
        internal static bool CheckItemsDisjunct(List<DhDbBereikItem> BereikItems)
        {
            if (BereikItems == null || BereikItems.Count < 2)
            {
                return true;
            }


            for (int i = 1; i < BereikItems.Count; i++)
            {
                // A pair fails at 0 as well as at 1. For example, 1..5] followed by (5..9 gives 0
                // and counts as not disjoint.
                if (CompareMaxMin(BereikItems[i - 1], BereikItems[i]) > -1)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Returns an empty list, never null, when XBereik is null or not valid. Otherwise it
        /// collects the items of the single category Kat.
        /// </summary>
        internal static List<DhDbBereikItem> MaakBereikItemsVoorCat(DhDbBereik XBereik, LorsaLin.eBereikKategorie Kat, LorsaLin.eItemWaardeType WaardeType)
        {
            List<DhDbBereikItem> BereikItemsVoorCat = new List<DhDbBereikItem>();

            if (XBereik != null && XBereik.IsValide)
            {
                LorsaLin.DhBereik Bereik;
                Bereik = XBereik.GeefKatBereik(Kat);
                MaakBereikItemsVoorCatSub(BereikItemsVoorCat, Bereik, WaardeType);
            }

            return BereikItemsVoorCat;
        }


        /// <summary>
        /// Slots below StartCategorieIndex stay null. A valid range fills the list at each
        /// category's integer value from DhAbsoluut through DhCourant. For that to work,
        /// StartCategorieIndex must not exceed DhAbsoluut's value and AantalCategorieen must be
        /// greater than DhCourant's value.
        /// </summary>
        internal static List<DhDbBereikItem>[] MaakBereikItemsPerCat(DhDbBereik XBereik, LorsaLin.eItemWaardeType WaardeType, int StartCategorieIndex, int AantalCategorieen)
        {
            List<DhDbBereikItem>[] BereikItemsPerCat = new List<DhDbBereikItem>[AantalCategorieen];

            for (int i = StartCategorieIndex; i < AantalCategorieen; i++)
            {
                BereikItemsPerCat[i] = new List<DhDbBereikItem>();
            }

            if (XBereik != null && XBereik.IsValide)
            {
                for (LorsaLin.eBereikKategorie Cat = LorsaLin.eBereikKategorie.DhAbsoluut; Cat <= LorsaLin.eBereikKategorie.DhCourant; Cat++)
                {
                    LorsaLin.DhBereik Bereik = XBereik.GeefKatBereik(Cat);
                    MaakBereikItemsVoorCatSub(BereikItemsPerCat[(int)Cat], Bereik, WaardeType);
                }
            }

            return BereikItemsPerCat;
        }


        /// <summary>
        /// Appends to the list passed in, and a null range adds nothing. If WaardeType is
        /// DhOnbepaald, no filtering happens. Any other type skips items whose type differs, and
        /// for intervals a mismatch on either bound is enough to skip.
        /// </summary>
        private static void MaakBereikItemsVoorCatSub(List<DhDbBereikItem> BereikItemsVoorCat, LorsaLin.DhBereik Bereik, LorsaLin.eItemWaardeType WaardeType)
        { 
            if (Bereik != null)
            {
                for (int j = 0; j < Bereik.Count; j++)
                {
                    LorsaLin.DhBereikRegel BereikRegel = Bereik[j];

                    if (BereikRegel is LorsaLin.DhBereikLijst)
                    {
                        ArrayList Waarden = (BereikRegel as LorsaLin.DhBereikLijst).Waarden;
                        for (int k = 0; k < Waarden.Count; k++)
                        {
                            // Each value in a list line becomes its own item, and every one of
                            // them carries the same line index j.
                            DhDbBereikItem TempBereikItem = new DhDbBereikItem(Waarden[k], j);

                            if (WaardeType != LorsaLin.eItemWaardeType.DhOnbepaald && TempBereikItem.WaardeType != WaardeType)
                            {
                                continue;
                            }

                            BereikItemsVoorCat.Add(TempBereikItem);
                        }
                    }
                    else if (BereikRegel is LorsaLin.DhBereikInterval)
                    {
                        DhDbBereikItem TempBereikItem = new DhDbBereikItem(BereikRegel as LorsaLin.DhBereikInterval, j);

                        if (WaardeType != LorsaLin.eItemWaardeType.DhOnbepaald && (TempBereikItem.WaardeType != WaardeType || TempBereikItem.WaardeType2 != WaardeType))
                        {
                            continue;
                        }

                        BereikItemsVoorCat.Add(TempBereikItem);
                    }
                    else
                    {
                        // Only list lines and interval lines are expected, so any other kind of
                        // range line trips this assert.
                        DorviNo.DhDbLog.LogAssert(
                            false,
                            "MDBBRKITM_MKBITVKS_BREGELTP"
                        );
                    }
                }
            }
        }
    }


    /// <summary>
    /// Holds one bound of a range: IsMaximum chooses the side and Inclusief says whether the value
    /// itself belongs to the range.
    /// </summary>
    internal class DhDbBereikExtreem
    {
        internal bool IsMaximum;
        internal object WaardeObj;
        internal LorsaLin.eItemWaardeType WaardeType;
        internal bool Inclusief;


        /// <summary>
        /// Builds the operator first and then the value: an inclusive maximum gives "&lt;=" in
        /// front of the value, and an exclusive minimum gives "&gt;". The value is formatted with
        /// the standard culture from DhDbMemDbpGlobals.
        /// </summary>
        internal string NaarString(bool InclOperator)
        {
            DorviNo.DhDbLog.LogAssert(
                this.WaardeObj != null,
                "MDBBRKEXTR_NAARSTR_OBJNULL"
            );

            string Res = string.Empty;

            if (InclOperator)
            {
                if (this.IsMaximum)
                {
                    Res += "<";
                }
                else
                {
                    Res += ">";
                }
                if (this.Inclusief)
                {
                    Res += "=";
                }
            }

            try
            {
                Res += LorsaLin.DhWaarde.WaardeToString(this.WaardeType, this.WaardeObj, DhDbMemDbpGlobals.CULTURE_INFO_STANDAARD);
            }
            catch (Exception e)
            {
                // Any formatting failure is rethrown as a DhDbException with severity Fout,
                // carrying the original exception as its inner exception.
                throw new DorviNo.DhDbException(
                    "MDBBRKEXTR_NAARSTR_WTOSTR",
                    DorviNo.DhDbLogSeverity.Fout,
                    "Kan bereikextreem-waarde niet als string weergeven",
                    e
                );
            }

            return Res;
        }
    }
}

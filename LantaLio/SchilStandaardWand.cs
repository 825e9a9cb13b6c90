/*
 * Supplies the option lists for a step-by-step shell wizard: a SchillenData object is fixed to one
 * WatVoorSchillen kind and answers cascading queries, first the applications, then the base types
 * for an application index, then the categories for an application and base type, then the
 * characteristics for all three indices. Each query empties the caller's dictionary and refills it
 * with labels keyed from 0, and those keys are the indices passed to the next query. Only the
 * Wanden kind has lists; the other named kinds return true with an empty dictionary, and Onbepaald
 * returns false.
 */
using System;
using System.Collections.Generic;

namespace LantaLio
{
    /// <summary>
    /// The kinds of shell the wizard can be opened for; Onbepaald is the only member for which the
    /// query methods report false.
    /// </summary>
    public enum WatVoorSchillen
    {
        Onbepaald,
        Wanden,
        Vloeren,
        Daken,
        Plafonds
    }

    /// <summary>
    /// Holds the shell kind, which only the constructor sets, plus the layer rows handed out by
    /// GeefOpbouwListViewData.
    /// </summary>
    public class SchillenData
    {
        WatVoorSchillen m_SchilSoort;
        /// <summary>
        /// Starts empty; VulListViewData appends to it and GeefOpbouwListViewData exposes this same
        /// instance.
        /// </summary>
        private List<Opbouw_ListviewData> lvData = new List<Opbouw_ListviewData>();

        public SchillenData(WatVoorSchillen SoortSchil)
        {
            m_SchilSoort = SoortSchil;
        }

        /// <summary>
        /// Returns the enum member's name, so Wanden gives "Wanden" and Onbepaald gives
        /// "Onbepaald".
        /// </summary>
        public string GeefWizardNaam()
        {
            return m_SchilSoort.ToString();
        }
        /// <summary>
        /// The returned flag says whether the kind is known, not whether anything was added, so
        /// Vloeren returns true with an empty dictionary. A null dictionary throws on Clear before
        /// the switch.
        /// </summary>
        public bool GeefAlleToepassingen(Dictionary<int, string> Toepassingen)
        {
            bool resultaat = false;
            // Clearing first means no entry from an earlier query survives, even when the switch
            // adds nothing.
            Toepassingen.Clear();

            switch (m_SchilSoort)
            {
                // Keys 0, 1 and 2 are the tpIndex values the later queries accept.
                case WatVoorSchillen.Wanden:
                    Toepassingen.Add(0, "binnenwand");
                    Toepassingen.Add(1, "buitenwand");
                    Toepassingen.Add(2, "woningscheidende wand");
                    resultaat = true;
                    break;
                case WatVoorSchillen.Vloeren:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Daken:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Plafonds:
                    resultaat = true;
                    break;
                // Onbepaald and any value outside the enum leave the dictionary empty and the
                // result false.
                case WatVoorSchillen.Onbepaald:
                    break;
                default:
                    break;
            }

            return resultaat;
        }
        /// <summary>
        /// An index other than 0, 1 or 2 leaves BasisTypes empty yet still returns true, so callers
        /// must check the count, not only the flag.
        /// </summary>
        public bool GeefBasisTypesBijToepasingenIndex(int Index, Dictionary<int, string> BasisTypes)
        {
            bool resultaat = false;
            BasisTypes.Clear();

            switch (m_SchilSoort)
            {
                case WatVoorSchillen.Wanden:
                    // Index 0 is binnenwand, 1 buitenwand and 2 woningscheidende wand, matching
                    // the keys from GeefAlleToepassingen.
                    if (Index == 0)
                    {
                        BasisTypes.Add(0, "enkele wand");
                        BasisTypes.Add(1, "HSB wand");
                        BasisTypes.Add(2, "metal studwand");
                    }
                    else if (Index == 1)
                    {
                        BasisTypes.Add(0, "enkele wand");
                        BasisTypes.Add(1, "geïsoleerde spouwmuur");
                        BasisTypes.Add(2, "met gevelisolatie");
                        BasisTypes.Add(3, "nageïsoleerde spouwmuur");
                        BasisTypes.Add(4, "ongeïsoleerde spouwmuur");
                    }
                    else if (Index == 2)
                    {
                        BasisTypes.Add(0, "ankerloze spouwmuur");
                        BasisTypes.Add(1, "enkele wand");
                        BasisTypes.Add(2, "HSB wand");
                    }
                    resultaat = true;
                    break;
                case WatVoorSchillen.Vloeren:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Daken:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Plafonds:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Onbepaald:
                    break;
                default:
                    break;
            }

            return resultaat;
        }
        /// <summary>
        /// The keys added here become ctIndex for GeefKenmerkenBijToepassingBasisTypeEnCat. For
        /// example tpIndex 1 with btIndex 2 (buitenwand, met gevelisolatie) gives five entries,
        /// baksteen to variabel. Pairs without a branch, such as tpIndex 0 with btIndex 1, or
        /// tpIndex 1 with btIndex 3 or 4, give an empty dictionary while still returning true.
        /// </summary>
        public bool GeefCategorieenBijToepassingEnBasisType(int tpIndex, int btIndex, Dictionary<int, string> Categorieen)
        {
            bool resultaat = false;
            Categorieen.Clear();

            switch (m_SchilSoort)
            {
                case WatVoorSchillen.Wanden:
                    if (tpIndex == 0)
                    {
                        if (btIndex == 0)
                        {
                            Categorieen.Add(0, "baksteen");
                            Categorieen.Add(1, "beton");
                            Categorieen.Add(2, "betonsteen");
                            Categorieen.Add(3, "cellenbeton");
                            Categorieen.Add(4, "gipssteen");
                            Categorieen.Add(5, "kalkzandsteen");
                            Categorieen.Add(6, "porisosteen");
                            Categorieen.Add(7, "variabel");
                        }
                    }
                    else if (tpIndex == 1)
                    {
                        if (btIndex == 0)
                        {
                            Categorieen.Add(0, "baksteen");
                            Categorieen.Add(1, "beton");
                            Categorieen.Add(2, "betonsteen");
                            Categorieen.Add(3, "kalkzandsteen");
                            Categorieen.Add(4, "porisosteen");
                            Categorieen.Add(5, "variabel");
                        }
                        // Not chained with else to the test above, but btIndex cannot equal both 0
                        // and 1, so at most one of these blocks adds entries and no key is added
                        // twice.
                        if (btIndex == 1)
                        {
                            Categorieen.Add(0, "variabel");
                        }
                        else if (btIndex == 2)
                        {
                            Categorieen.Add(0, "baksteen");
                            Categorieen.Add(1, "beton");
                            Categorieen.Add(2, "kalkzandsteen");
                            Categorieen.Add(3, "porisosteen");
                            Categorieen.Add(4, "variabel");
                        }
                    }
                    else if (tpIndex == 2)
                    {
                        if (btIndex == 0)
                        {
                            Categorieen.Add(0, "baksteen");
                            Categorieen.Add(1, "beton");
                            Categorieen.Add(2, "kalkzandsteen");
                            Categorieen.Add(3, "porisosteen");
                            Categorieen.Add(4, "variabel");
                        }
                        else if (btIndex == 1)
                        {
                            Categorieen.Add(0, "beton");
                            Categorieen.Add(1, "variabel");
                        }
                        else if (btIndex == 2)
                        {
                            Categorieen.Add(0, "beton");
                            Categorieen.Add(1, "variabel");
                        }
                    }
                    
                    // Set on every Wanden call, whether or not a branch matched.
                    resultaat = true;
                    break;
                case WatVoorSchillen.Vloeren:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Daken:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Plafonds:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Onbepaald:
                    break;
                default:
                    break;
            }

            return resultaat;
        }
        /// <summary>
        /// Where a range check is used, it admits only the categories listed before "variabel" by
        /// GeefCategorieenBijToepassingEnBasisType: for tpIndex 0 and btIndex 0, categories 0 to 6
        /// each get one "variabel" characteristic while category 7 ("variabel") gets none.
        /// </summary>
        public bool GeefKenmerkenBijToepassingBasisTypeEnCat(int tpIndex, int btIndex, int ctIndex, Dictionary<int, string> Kenmerken)
        {
            bool resultaat = false;
            Kenmerken.Clear();


            switch (m_SchilSoort)
            {
                case WatVoorSchillen.Wanden:
                    if (tpIndex == 0)
                    {
                        if (btIndex == 0)
                        {
                            // Bound 6 is the last named category for binnenwand with enkele wand;
                            // "variabel" at key 7 falls outside it.
                            if (ctIndex >= 0 && ctIndex <= 6)
                            {
                                Kenmerken.Add(0, "variabel");
                            }
                        }
                        else if (btIndex == 1)
                        {
                            // No category check here, so any ctIndex gets the single "variabel"
                            // entry.
                            Kenmerken.Add(0, "variabel");
                        }
                        else if (btIndex == 2)
                        {
                            Kenmerken.Add(0, "variabel");
                        }
                    }
                    else if (tpIndex == 1)
                    {
                        if (btIndex == 0)
                        {
                            // For buitenwand with enkele wand the categories run 0 to 5, so bound
                            // 4 leaves out only "variabel" at key 5.
                            if (ctIndex >= 0 && ctIndex <= 4)
                            {
                                Kenmerken.Add(0, "variabel");
                            }
                        }
                        if (btIndex == 1)
                        {
                            // Only category 0 exists for geïsoleerde spouwmuur, and it yields
                            // three fixed wall builds plus a free-entry option: tpIndex 1, btIndex
                            // 1, ctIndex 0 gives keys 0 to 3.
                            if (ctIndex == 0)
                            {
                                Kenmerken.Add(0, "350mm (100-50-100-100");
                                Kenmerken.Add(1, "360mm (100-40-120-100");
                                Kenmerken.Add(2, "400mm (100-40-160-100");
                                Kenmerken.Add(3, "vrije invoer");
                            }
                        }
                        else if (btIndex == 2)
                        {
                            // Categories here run 0 to 4, so bound 3 again leaves out "variabel"
                            // at key 4.
                            if (ctIndex >= 0 && ctIndex <= 3)
                            {
                                Kenmerken.Add(0, "variabel");
                            }
                        }
                    }
                    else if (tpIndex == 2)
                    {
                        if (btIndex == 0)
                        {
                            // Same pattern: categories 0 to 4 for woningscheidende ankerloze
                            // spouwmuur, with "variabel" at key 4 excluded.
                            if (ctIndex >= 0 && ctIndex <= 3)
                            {
                                Kenmerken.Add(0, "variabel");
                            }
                        }
                        else if (btIndex == 1)
                        {
                            // Category 0 is beton here; category 1 ("variabel") gets no
                            // characteristic.
                            if (ctIndex == 0)
                            {
                                Kenmerken.Add(0, "variabel");
                            }

                        }
                        else if (btIndex == 2)
                        {
                            // No category check, so any ctIndex, even one with no category, gets a
                            // "variabel" characteristic.
                            Kenmerken.Add(0, "variabel");
                        }
                    }
                    
                    resultaat = true;
                    break;
                case WatVoorSchillen.Vloeren:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Daken:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Plafonds:
                    resultaat = true;
                    break;
                case WatVoorSchillen.Onbepaald:
                    break;
                default:
                    break;
            }

            return resultaat;
        }
        /// <summary>
        /// Appends three fixed layer rows in the order outer finish, outer leaf, air cavity; lvData
        /// is not cleared first, so a further call appends another copy of the same three rows.
        /// </summary>
        private void VulListViewData()
        {
            
            lvData.Add(new Opbouw_ListviewData()
            {
                Tabel1 = "--",
                Categorie = "BuitenbladAfwerking",
                Materiaal = "geen",
                Lambda = "",
                RWaarde = 0,
                Dikte = 0,
                Kern = "-",
                Functie = ""
            });
            lvData.Add(new Opbouw_ListviewData()
            {
                Tabel1 = "21",
                Categorie = "Buitenblad",
                Materiaal = "wand baksteen 100mm",
                Lambda = "",
                RWaarde = 0.170,
                Dikte = 100,
                Kern = "-",
                Functie = "Structure"
            });
            lvData.Add(new Opbouw_ListviewData()
            {
                Tabel1 = "=",
                Categorie = "luchtspouw",
                Materiaal = "luchtspouw zwak geventileerd",
                Lambda = "",
                RWaarde = 0.16,
                Dikte = 50,
                Kern = "-",
                Functie = "Structure"
            });
        } 
        /// <summary>
        /// Returns the internal list itself, not a copy, so rows a caller adds or removes change
        /// what this object holds; before VulListViewData runs it is empty.
        /// </summary>
        public List<Opbouw_ListviewData> GeefOpbouwListViewData()
        {
            return lvData;
        }
    }
    

    /// <summary>
    /// One display row for a layer in the build-up list; Lambda is text while RWaarde is a double
    /// and Dikte an integer, so the R-value and thickness are set as numbers and the lambda can
    /// stay an empty string.
    /// </summary>
    public class Opbouw_ListviewData
    {
        public string Tabel1 { get; set; }
        public string Categorie { get; set; }
        public string Materiaal { get; set; }
        public string Lambda { get; set; }
        public double RWaarde { get; set; }
        public int Dikte { get; set; }
        public string Kern { get; set; }
        public string Functie { get; set; }
    }
}

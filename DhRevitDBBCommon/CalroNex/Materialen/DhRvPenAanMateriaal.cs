/*
 * Maps a main material and a drawing scale to a pen number for cut or projection display. The
 * table is read once from an embedded text resource into two dictionaries keyed by material name,
 * each holding seven pens per scale band. GeefPenNummerBijHoofdMateriaalEnSchaal loads the table
 * on first use and reduces a material class such as "bcb_beton_x" to its main material. It then
 * picks the pen for the scale, falling back to DhRvCategory.PennummerAanzicht.
 */
using DhRevitDBBCommon.Family;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhRevitDBBCommon.Materialen
{
    public static class DhRvPenAanMateriaal
    {
        public enum Kijkwijze
        {
            Aanzicht,
            Snede
        }

        /// <summary>
        /// Both dictionaries are filled together with the same keys. The seven entries run from the
        /// smallest scale band to the largest.
        /// </summary>
        private static Dictionary<string, int[]> PenDiktesSnede;
        private static Dictionary<string, int[]> PenDiktesAanzicht;

        /// <summary>
        /// Lees tabel in indien nodig
        /// </summary>
        private static void LeesTabelIndienNodig()
        {
            try
            {
                // Only the projection dictionary is checked, and a null value means the table has
                // not been read yet, so reading happens once per process.
                if (PenDiktesAanzicht == null)
                {
                    PenDiktesSnede = new Dictionary<string, int[]>();
                    PenDiktesSnede.Clear();

                    PenDiktesAanzicht = new Dictionary<string, int[]>();
                    PenDiktesAanzicht.Clear();

                    var lines = DhRevitDBBCommon.Properties.Resources.KoppelingMateriaalAanPen_txt.Split('\n');
                    var QuantityRegels = lines.Count();
                    // The first two lines, indices 0 and 1, are skipped as headers.
                    for (int Regel = 2; Regel < QuantityRegels; Regel++)
                    {
                        string dieRegel = lines[Regel];
                        // Splitting on '\n' leaves a '\r' at the end of each line with Windows
                        // line endings, so it is trimmed here.
                        dieRegel = dieRegel.Trim('\r');
                        if (!string.IsNullOrEmpty(dieRegel))
                        {
                            string Sleutel = string.Empty;
                            int[] SnedePennen = new int[7];
                            int[] AanzichtPennen = new int[7];

                            if (SplitsRegelInVelden(dieRegel, out Sleutel, out SnedePennen, out AanzichtPennen))
                            {
                                try
                                {
                                    // On a duplicate key, Add throws and the catch skips the line,
                                    // so the first occurrence of a material wins.
                                    PenDiktesSnede.Add(Sleutel, SnedePennen);
                                    PenDiktesAanzicht.Add(Sleutel, AanzichtPennen);
                                }
                                catch
                                { }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any other failure is replaced by an exception naming the resource; the original
                // exception is not attached.
                throw new Exception("Fout bij het inlezen van de KoppelingMateriaalAanPen.txt");
            }
        }
        /// <summary>
        /// Splits een rij uit de configruatietabel in onderdelen op
        /// </summary>
        /// <param name="Regel"></param>
        /// <param name="Sleutel"></param>
        /// <param name="SnedePennen"></param>
        /// <param name="AanzichtPennen"></param>
        /// <returns></returns>
        private static bool SplitsRegelInVelden(string Regel, out string Sleutel, out int[] SnedePennen, out int[] AanzichtPennen)
        {
            bool deRegelIsCorrect = false;

            Sleutel = string.Empty;
            SnedePennen = new int[7];
            AanzichtPennen = new int[7];

            // Runs of two to six tabs are collapsed to one, so extra alignment tabs do not shift
            // the fields. For example, "beton\t\t1\t2" becomes "beton\t1\t2".
            var deRegelcorrect = Regel.Trim().Trim('\t').Replace("\t\t\t\t\t\t", "\t").Replace("\t\t\t\t\t", "\t").Replace("\t\t\t\t", "\t").Replace("\t\t\t", "\t").Replace("\t\t", "\t");

            deRegelcorrect.Trim();
            var Velden = deRegelcorrect.Split('\t');

            Sleutel = Velden[0];
            Sleutel = Sleutel.Trim();
            Sleutel=Sleutel.Trim('\t');

            // Only lines with the key plus 14 numbers (15 fields) are accepted; any other count
            // rejects the line.
            if(Velden.Count() == 15)
            {
                for (int i = 1; i < 15; i++)
                {
                    var indexSnede = DhRvCategory.PennummerAanzicht;
                    var indexAanzicht = DhRvCategory.PennummerSnede;
                    // Fields 1 to 7 fill the cut pens and fields 8 to 14 the projection pens; for
                    // example, field 9 goes to AanzichtPennen[1]. A field that is not numeric
                    // leaves 0 in its slot.
                    if (Int32.TryParse(Velden[i], out indexSnede))
                    {
                        if (i <=7)
                        {
                            SnedePennen[i-1] = indexSnede;

                        }
                        else
                        {
                            AanzichtPennen[i - 8] = indexSnede;
                        }
                    }
                }
                deRegelIsCorrect = true;
            }

            return deRegelIsCorrect;

        }

        /// <summary>
        /// Geeft het hoofdmateriaal uit een groep sub-materialen uit de ingabe van een RevitMaterial.MaterialClass
        /// </summary>
        /// <param name="MatClass"></param>
        /// <returns></returns>
        public static bool GeefHoofdMateriaalUitRevitMaterialClass(string MatClass, out string HoofdMat)
        {
            // Null or empty input gives an empty main material and false.
            if(String.IsNullOrEmpty(MatClass))
            {
                HoofdMat=string.Empty;
                return false;
            }
            HoofdMat = MatClass;
            // Every "bcb_" is removed and the text up to the next underscore is kept, so
            // "bcb_beton_gewapend" gives "beton" and true. Input without "bcb_" returns false with
            // the input unchanged.
            if(HoofdMat.Contains("bcb_"))
            {
                HoofdMat = HoofdMat.Replace("bcb_", "");
                if(HoofdMat.Contains("_"))
                {
                    var iPos = HoofdMat.IndexOf('_');
                    HoofdMat=HoofdMat.Substring(0,iPos);
                }
                return true;
                
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// Geeft bij een hoofdmateriaal, schaal en wijze afleiding de penwaarde, 
        /// indien niet gevonden wordt aanzichtpenwaarde in ingevuld.
        /// </summary>
        /// <param name="HoofdMateriaal"></param>
        /// <param name="schaal"></param>
        /// <param name="wijze"></param>
        /// <param name="PenNr"></param>
        /// <returns></returns>
        public static bool GeefPenNummerBijHoofdMateriaalEnSchaal(string HoofdMateriaal, int schaal, Kijkwijze wijze, out int penNr)
        {
            bool materiaalGevonden = false;

            // Standaard aanzichtpen
            penNr = DhRvCategory.PennummerAanzicht;

            if (string.IsNullOrEmpty(HoofdMateriaal))
            {
                return false;
            }

            LeesTabelIndienNodig();


            string systeemHoofdMateriaal = string.Empty;
            // A plain material name that is not a bcb_ class is used as the key directly.
            if (!GeefHoofdMateriaalUitRevitMaterialClass(HoofdMateriaal, out systeemHoofdMateriaal))
            {
                systeemHoofdMateriaal=HoofdMateriaal;
            }

            var penDikte = new int[7];
            if (wijze == Kijkwijze.Aanzicht)
            {
                // The lookup is exact and case-sensitive, using the dictionary's default comparer.
                if (PenDiktesAanzicht.TryGetValue(systeemHoofdMateriaal, out penDikte))
                {
                    materiaalGevonden = true;
                }
            }
            else
            {
                if (PenDiktesSnede.TryGetValue(systeemHoofdMateriaal, out penDikte))
                {
                    materiaalGevonden = true;
                }
            }
            if (materiaalGevonden)
            {
                // Scales 1, 2 and 5 use slot 0, then 10, 20, 50, 100 and 200 use slots 1 to 5, and
                // 500 uses slot 6. For example, "bcb_beton_x" at scale 50 in cut view gives
                // PenDiktesSnede["beton"][3]. An unlisted scale such as 25 keeps the default pen
                // but still returns true.
                switch (schaal)
                {
                    case 1:
                    case 2:
                    case 5:
                        penNr = penDikte[0];
                        break;
                    case 10:
                        penNr = penDikte[1];
                        break;
                    case 20:
                        penNr = penDikte[2];
                        break;
                    case 50:
                        penNr = penDikte[3];
                        break;
                    case 100:
                        penNr = penDikte[4];
                        break;
                    case 200:
                        penNr = penDikte[5];
                        break;
                    case 500:
                        penNr = penDikte[6];
                        break;
                    case 1000:
                    case 2000:
                    case 5000:
                        // The arrays hold seven entries (indices 0 to 6), so scales 1000 to 5000
                        // use the last entry, the same as scale 500.
                        penNr = penDikte[6];
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // When the material is not found, the result is the default projection pen and
                // false.
                penNr = DhRvCategory.PennummerAanzicht;
                return false;
            }

            return materiaalGevonden;

        }
    }
}

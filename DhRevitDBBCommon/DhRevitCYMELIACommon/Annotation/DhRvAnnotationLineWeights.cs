/*
 * Maps pen numbers 1 to 16 to line thicknesses read from an embedded text resource, where each
 * line has the form "number;thickness", and looks pens up in either direction. Both public lookups
 * call the loader first. The loader fills one shared static dictionary. Every call re-parses the
 * whole resource, but keys already present are skipped, so the first valid entry for each pen is
 * the one kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenneZo;

namespace DhRevitDBBCommon.Annotation
{
    internal class DhRvAnnotationLineWeights
    {
        private static Dictionary<int, double> PenAanDikte;

        private static void LeesTabelIndienNodig()
        {
            try
            {
                if (PenAanDikte == null)
                {
                    PenAanDikte = new Dictionary<int, double>();
                    PenAanDikte.Clear();
                }

                // Splitting on '\n' and then trimming '\r' handles both LF and CRLF line endings.
                var txtLijnen = Properties.Resources.AnnotationLineWeigths_txt.Split('\n');
                foreach (var strLijn in txtLijnen)
                {
                    var str = strLijn.Trim('\r');
                    if (!string.IsNullOrEmpty(str))
                    {
                        var splitTab = str.Split(';');
                        int penNr = 0;
                        var toelaatbare = int.TryParse(splitTab[0], out penNr);
                        // Only lines with exactly two fields are used. A pen number that fails to
                        // parse becomes 0, and the range check below then rejects it.
                        if (splitTab.Count() == 2 && !PenAanDikte.ContainsKey(penNr))
                        {
                            if (!toelaatbare)
                                penNr = 0;
                            // If the thickness fails to parse, that one line is skipped and
                            // loading goes on.
                            try
                            {
                                if ((penNr >= 1) && (penNr <= 16))
                                {
                                    double PenDikte = ZenneZo.Utils.doubleParse(splitTab[1]);
                                    PenAanDikte.Add(penNr, PenDikte);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any other failure while reading is rethrown as one generic exception, and the
                // original error is dropped.
                throw new Exception("Fout bij het inlezen van AnnotationLineWeights.txt");
            }
        }
        /// <summary>
        /// Returns false and sets the thickness to 1 when the pen is outside 1 to 16 or has no
        /// entry in the table.
        /// </summary>
        public static bool GeefPenDikteBijPenNr(int penNr, out double PenDikte)
        {
            bool result = false;
            PenDikte = 1;
            if ((penNr < 1) || (penNr > 16))
                return false;

            LeesTabelIndienNodig();
            if (PenAanDikte.TryGetValue(penNr, out PenDikte))
            {
                result = true;
            }
            else
            {
                result = false;
                PenDikte = 1;
            }

            return result;
        }
        public static bool GeefPenNrBijPenDikte(double PenDikte, out int PenNr)
        {
            bool result = false;
            PenNr = 1;
            LeesTabelIndienNodig();
            // Checks pen numbers 1 up to the number of entries in the table and stops at the first
            // match, so the lowest matching pen wins. The match window is an open ±0.001: if pen 3
            // holds 0.25, an input of 0.2505 gives 0.251 > 0.2505 and 0.249 < 0.2505, so PenNr
            // becomes 3.
            for (int i = 1; i <= PenAanDikte.Count; i++)
            {
                double penDikteInTabel = 0;
                if ((PenAanDikte.TryGetValue(i, out penDikteInTabel)) && (penDikteInTabel + 0.001 > PenDikte) && (penDikteInTabel - 0.001 < PenDikte))
                {
                    PenNr = i;
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}

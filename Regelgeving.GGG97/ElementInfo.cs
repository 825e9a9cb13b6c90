/*
 * Value type for one element: its name, type and room, the linked source number, area and
 * orientation, and insulation as a single figure and as a per-band list.
 */
using System.Collections.Generic;

namespace Regelgeving.GGG97
{
    /// <summary>
    /// struct om de geluids gerelateerde eigenschappen te beheren
    /// </summary>
    public struct ElementInfo
    {
        public string ElementNaam;
        public string ElementType;
        public string RuimteNaam;
        public int BronNr;
        public double Oppervlakte;
        public OrientatieEnum Orientatie;
        public double IsolatieWaarde;
        public List<double> IsolatieOktaafband;
        public double Rpart;
        public double Geluidniveau;
    }


}

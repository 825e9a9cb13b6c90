/*
 * Plain value type holding one source's number, name, orientation, spectrum list and
 * Geluidbelasting.
 */
using System.Collections.Generic;

namespace Regelgeving.GGG97
{
    public struct BronInfo
    {
        public int Nummer;
        public string Naam;
        public OrientatieEnum Orientatie;
        public List<double> Lawaaispectrum;
        public double Geluidbelasting;
    }
}

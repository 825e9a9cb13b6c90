/*
 * Holds one result record as plain public fields: two strings, four doubles and two flags. The
 * constructor sets the strings to String.Empty, the doubles to zero and the flags to false.
 */
using System;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatKoudebrug
    {
        public string Naam;
        public string Bron;
        public double Lengte;
        public double Psi;
        public double PsiGr;
        public double Epsilon;
        public bool IsPerimeter;
        public bool ForfaitaireToeslag;

        public EPGResultaatKoudebrug()
        {
            Naam = String.Empty;
            Bron = String.Empty;
            Lengte = 0.0;
            Psi = 0.0;
            PsiGr = 0.0;
            Epsilon = 0.0;
            IsPerimeter = false;
            ForfaitaireToeslag = false;
        }
    }
}

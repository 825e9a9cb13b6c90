/*
 * Holds a Forfaitair flag that starts true, a per-carrier array E_L with a matching per-carrier
 * list of twelve-slot records, a scalar E_P_L and a list of system records. Each system record is
 * a flat set of strings and doubles with its own Forfaitair flag.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatVerlichting
    {
        public bool Forfaitair;
        public double[] E_L;
        public List<EPGResultaatMaandWaardes> E_L_mi;
        public double E_P_L;

        public List<EPGResultaatVerlichtingSysteem> Systemen;

        public EPGResultaatVerlichting()
        {
            Forfaitair = true;
            E_L = new double[Enumeratie.Energiedragers().Count];

            // E_L_mi gets one entry per carrier in Enumeratie.Energiedragers() order, so
            // E_L_mi[i].Energiedrager names the carrier for E_L[i].
            E_L_mi = new List<EPGResultaatMaandWaardes>();
            foreach (EnergiedragerEnum energiedrager in Enumeratie.Energiedragers())
                E_L_mi.Add(new EPGResultaatMaandWaardes() { Energiedrager = energiedrager });

            E_P_L = 0.0;

            Systemen = new List<EPGResultaatVerlichtingSysteem>();
        }
    }

    public class EPGResultaatVerlichtingSysteem
    {
        public string Naam;
        public bool Forfaitair;
        public string Regeling;
        public string Detectie;
        public string Afzuiging;
        public double Vermogen;
        public double P_n_spec;
        public double P_n;
        public double W_L;
        public double W_P;

        public EPGResultaatVerlichtingSysteem()
        {
            Naam = String.Empty;
            // Each system also starts with Forfaitair true, independent of the top-level flag;
            // nothing here keeps the two in step.
            Forfaitair = true;
            Regeling = String.Empty;
            Detectie = String.Empty;
            Afzuiging = String.Empty;
            Vermogen = 0.0;
            P_n_spec = 0.0;
            P_n = 0.0;
            W_L = 0.0;
            W_P = 0.0;
        }
    }
}

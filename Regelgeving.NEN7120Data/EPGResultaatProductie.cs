/*
 * Holds a twelve-slot array, six scalar doubles and a list of EPGResultaatPVSysteem records, all
 * starting at zero or empty.
 */
using System.Collections.Generic;

namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatProductie
    {
        public double[] E_pr_el_mi;
        public double E_EPus_el;
        public double E_pr_us_el;
        public double E_pr_us_el_nren;
        public double EP_pr_EP_el;
        public double EP_pr_nEP_el;
        public double EP_exp_el;

        public List<EPGResultaatPVSysteem> PVSystemen;

        public EPGResultaatProductie()
        {
            E_pr_el_mi = new double[12];
            E_EPus_el = 0.0;
            E_pr_us_el = 0.0;
            E_pr_us_el_nren = 0.0;
            EP_pr_EP_el = 0.0;
            EP_pr_nEP_el = 0.0;
            EP_exp_el = 0.0;

            // The list starts empty rather than null, so callers can Add systems straight away.
            PVSystemen = new List<EPGResultaatPVSysteem>();
        }
    }
}

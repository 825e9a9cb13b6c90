/*
 * Option base that adds a settable cost, starting at 0, on top of DhBranchBoundOptie.
 */
using DhOplosser;

namespace Regelgeving.EPGOptimalisatie
{
    public class SelvaToOptie : DhBranchBoundOptie
    {
        private double mKosten;

        public SelvaToOptie()
        {
            mKosten = 0;
        }

        public double Kosten
        {
            get { return mKosten; }
            set { mKosten = value; }
        }
    }
}

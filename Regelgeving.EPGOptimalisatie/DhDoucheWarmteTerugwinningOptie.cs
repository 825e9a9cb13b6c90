/*
 * Holds whether one heat-recovery component of the building model exists, how it is connected and
 * its efficiency. Initialiseer fills these from the component's properties; until then, or when
 * the id is empty, the constructor defaults (absent, Onbekend, 0) remain.
 */
using System;
using Regelgeving.NEN7120Data;


namespace Regelgeving.EPGOptimalisatie
{
    public class DhDoucheWarmteTerugwinningOptie : SelvaToOptie
    {
        private const double cTolerantie = 1E-07;

        private DWTWAansluitEnum mAansluitWijze;
        private double mRendement;
        private bool mIsAanwezig;

        public DhDoucheWarmteTerugwinningOptie()
        {
            mAansluitWijze = DWTWAansluitEnum.Onbekend;
            mRendement = 0;
            mIsAanwezig = false;
        }

        public DWTWAansluitEnum AansluitWijze
        {
            get { return this.mAansluitWijze; }
        }

        public double Rendement
        {
            get { return this.mRendement; }
        }

        public bool IsAanwezig
        {
            get
            {
                return mIsAanwezig;
            }
            set
            {
                mIsAanwezig = value;
            }
        }

        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid DWTWId)
        {
            // Guid.Empty stands for no component, so the branch is skipped and nothing is set, not
            // even Naam.
            if(DWTWId != Guid.Empty)
            {
                this.mIsAanwezig = true;
                base.Naam = GebouwModel.GeefInstantieNaam(DWTWId);
                double rendement = 0;
                string aansluitWijze = string.Empty;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DWTWId, "uitvoering", out aansluitWijze);
                RegelgevingDataExtractor.GeefRendement(GebouwModel, DWTWId, "rendement", out rendement);
                // cTolerantie is added before the downward rounding to a multiple of 0.05, so a
                // value that floating point leaves just under a step, such as 0.6499999999, is not
                // dropped to the step below.
                this.mRendement = (rendement + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
                this.mAansluitWijze = Enumeratie.VanStringNaarAansluitwijze(aansluitWijze);
            }

        }
    }

}

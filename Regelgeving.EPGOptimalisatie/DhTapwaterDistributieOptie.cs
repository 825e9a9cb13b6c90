/*
 * Gathers the values of one tap-water distribution system from the building model: the length,
 * insulation thickness and diameters of its first pipe and that pipe's first tube material,
 * whether it runs permanently, whether it is a block-heating system, the power of its first
 * circulation pump and whether it has a delivery set. Initialiseer fills everything in one pass,
 * and the properties only expose the result, except HeeftAfleverset, which can also be set. The
 * three constants hold the relation names used in the model.
 */
using System;
using LorsaLin;
using DhGebouwModel;
using DorviNo;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhTapwaterDistributieOptie : SelvaToOptie
    {
        private const string cRelatieLeiding = "leiding";
        private const string cRelatieBuis = "buis";
        private const string cRelatieCirculatiepomp = "circulatiepomp";

        private double mLeidingLengte;
        private double mIsolatieDikteLeidingen;
        private double mDiameterLeidingen;
        private double mBinnenDiameterLeidingen;
        private bool mPermanentBedrijf;
        private bool mIsBlokVerwarming;

        private double mVermogenCirculatiePomp;
        private bool mHeeftAfleverset;

        public DhTapwaterDistributieOptie()
        {
            mLeidingLengte = 0;
            mIsolatieDikteLeidingen = 0;
            mDiameterLeidingen = 0;
            mBinnenDiameterLeidingen = 0;
            mPermanentBedrijf = false;
            mIsBlokVerwarming = false;
            mVermogenCirculatiePomp = 0;
            mHeeftAfleverset = false;
        }
        public double LeidingLengte
        {
            get { return this.mLeidingLengte; }
        }

        public double IsolatieDikteLeidingen
        {
            get { return this.mIsolatieDikteLeidingen; }
        }

        public double DiameterLeidingen
        {
            get { return this.mDiameterLeidingen; }
        }

        public double BinnenDiameterLeidingen
        {
            get { return this.mBinnenDiameterLeidingen; }
        }
        public Boolean PermanentBedrijf
        {
            get { return mPermanentBedrijf; }
        }

        public bool IsBlokVerwarming
        {
            get
            {
                return mIsBlokVerwarming;
            }
        }

        public double VermogenCirculatiePomp
        {
            get { return mVermogenCirculatiePomp; }
        }

        public bool HeeftAfleverset
        {
            get
            {
                return mHeeftAfleverset;
            }
            set
            {
                mHeeftAfleverset = value;
            }
        }

        /// <summary>
        /// Pipe values, permanent operation and the block-heating flag are read only when the
        /// system has a "leiding" relation with at least one sub-part; otherwise they stay 0 or
        /// false. Pump power and the delivery-set flag are read in either case.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
        {
            base.Naam = GebouwModel.GeefInstantieNaam(DistributieId);
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, DistributieId, cRelatieLeiding))
            {

                DhBasisGuidLijst tmpLijstLeidingen = GebouwModel.GeefOnderdeelSubOnderdelen(DistributieId, cRelatieLeiding);
                // With several pipes only the first in the list is used; for example, two pipes of
                // 12 m and 8 m give LeidingLengte 12, not 20.
                if (tmpLijstLeidingen.Count >= 1)
                {
                    RegelgevingDataExtractor.GeefLengteInMeter(GebouwModel, tmpLijstLeidingen[0], out mLeidingLengte);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, tmpLijstLeidingen[0], "isolatiedikte", out mIsolatieDikteLeidingen);
                    DhBasisGuidLijst tmpLijstBuizen = GebouwModel.GeefOnderdeelMaterialen(tmpLijstLeidingen[0], cRelatieBuis);
                    // Both diameters stay 0 when the pipe has no "buis" material.
                    if (tmpLijstBuizen.Count >= 1)
                    {
                        RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, tmpLijstBuizen[0], "diameter", out mDiameterLeidingen);
                        RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, tmpLijstBuizen[0], "binnendiameter", out this.mBinnenDiameterLeidingen);
                    }

                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DistributieId, "permanent bedrijf", out mPermanentBedrijf);
                    // ModelOpbouw is built over the same model only to decide the block-heating
                    // question for this distribution id.
                    Regelgeving.NEN7120.ModelOpbouw lModelOpbouw = new Regelgeving.NEN7120.ModelOpbouw(GebouwModel);
                    mIsBlokVerwarming = lModelOpbouw.IsDistributiesysteemBlokverwarming(DistributieId);
                }

            }

            Guid tmpCircPompId = BepaalCirculatiePompTapwater(GebouwModel, DistributieId);
            // An empty id means no circulation pump was found, so VermogenCirculatiePomp keeps its
            // current value, which is 0 after construction.
            if (tmpCircPompId != Guid.Empty)
            {
                RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, tmpCircPompId, "vermogen", out mVermogenCirculatiePomp);
            }

            // Always assigned, so a value set through HeeftAfleverset before Initialiseer is
            // replaced.
            mHeeftAfleverset = RegelgevingDataExtractor.HeeftAfleverset(GebouwModel, DistributieId);
        }


        /// <summary>
        /// Returns the first "circulatiepomp" sub-part of the distribution, or Guid.Empty when
        /// there is none.
        /// </summary>
        private Guid BepaalCirculatiePompTapwater(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
        {
            Guid tmpPompId = Guid.Empty;

            DhBasisGuidLijst tmpLijstCircPompen = GebouwModel.GeefOnderdeelSubOnderdelen(DistributieId, cRelatieCirculatiepomp);
            if (tmpLijstCircPompen.Count > 0)
            {
                tmpPompId = tmpLijstCircPompen[0];
            }
            return tmpPompId;
        }

    }
}

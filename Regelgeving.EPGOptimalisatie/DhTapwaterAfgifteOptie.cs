/*
 * Collects the kitchen, bathroom and utility pipe lengths and one pipe diameter class of a
 * tap-water delivery component, which Initialiseer reads from its named properties. The public
 * setters let callers change these values afterwards.
 */
using System;
using Regelgeving.NEN7120Data;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhTapwaterAfgifteOptie : SelvaToOptie
    {
        private double mLeidingLengteKeuken;
        private double mLeidingLengteBadkamer;
        private double mLeidingLengteUtiliteit;
        private LeidingDiameterEnum mDiameterLeiding;

        public DhTapwaterAfgifteOptie()
        {
            mLeidingLengteKeuken = 0;
            mLeidingLengteBadkamer = 0;
            mLeidingLengteUtiliteit = 0;
            mDiameterLeiding = LeidingDiameterEnum.Onbekend;
        }

        public double LeidingLengteKeuken
        {
            get { return this.mLeidingLengteKeuken; }
            set{ this.mLeidingLengteKeuken = value; }
        }

        public double LeidingLengteBadkamer
        {
            get { return this.mLeidingLengteBadkamer; }
            set { this.mLeidingLengteBadkamer = value; }

        }

        public double LeidingLengteUtiliteit
        {
            get { return this.mLeidingLengteUtiliteit; }
            set { this.mLeidingLengteUtiliteit = value; }

        }

        public LeidingDiameterEnum DiameterLeiding
        {
            get { return this.mDiameterLeiding; }
            set { this.mDiameterLeiding = value; }
        }

        /// <summary>
        /// Every field is assigned through an out argument, so each call replaces all four values,
        /// including any set earlier through the properties.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid AfgifteId)
        {
            base.Naam = GebouwModel.GeefInstantieNaam(AfgifteId);

            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, AfgifteId, "leidinglengte badruimte", out mLeidingLengteBadkamer);
            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, AfgifteId, "leidinglengte aanrecht", out mLeidingLengteKeuken);
            // The utility length comes from the plain "leidinglengte" property, while the other
            // two lengths use more specific property names.
            RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, AfgifteId, "leidinglengte", out mLeidingLengteUtiliteit);
            string dl = "";
            // The diameter is taken only from the aanrecht property, and Enumeratie converts its
            // text into LeidingDiameterEnum.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, AfgifteId, "diameter leiding aanrecht", out dl);
            mDiameterLeiding = Enumeratie.VanStringNaarLeidingdiameter(dl);

        }
    }
}

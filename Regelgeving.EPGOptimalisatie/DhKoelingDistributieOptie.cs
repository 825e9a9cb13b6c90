/*
 * Describes a building's cooling distribution: whether it exists, its transport medium and a
 * loss-reduction factor. Initialiseer takes a distribution id and fills presence, name and the
 * medium, converting the model's "koeltransport" text into a TransportEnum. The factor is changed
 * only through its setter. DhKoelingDistributieOptieType registers the group as
 * KoelingDistributie.
 */
using DhGebouwModel;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using RegelgevingData;
using System;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKoelingDistributieOptie : SelvaToOptie
    {
        #region Privélden

        TransportEnum mTransportMedium;
        /// <summary>
        /// Starts at 1.0 and changes only through the setter; Initialiseer never reads it from the
        /// model.
        /// </summary>
        double mFactor;
        bool mIsAanwezig;
                      

        #endregion Privélden        

        #region Constructoren

        /// <summary>
        /// Public constructor
        /// </summary>
        public DhKoelingDistributieOptie()
            : base()
        {
            // Air is the default medium, and Initialiseer restores it when given an empty id.
            this.mTransportMedium = TransportEnum.Lucht;
            this.mFactor = 1.0;
            this.mIsAanwezig = false;            
        }

        #endregion Constructoren

        #region Properties


        /// <summary>
        /// soort koudedistributie
        /// </summary>
        public TransportEnum TransportMedium { 
            get { return this.mTransportMedium; } 
            set { this.mTransportMedium = value; }
        }

        /// <summary>
        /// Verliesreductie factor van de distributie, alleen bij zektorkoeling
        /// </summary>
        public double Factor
        {
            get { return this.mFactor; }
            set { this.mFactor = value; }
        }

        /// <summary>
        /// Indicator of de distributie aanwezig is
        /// </summary>
        public bool IsAanwezig
        {
            get { return this.mIsAanwezig; }
            set { this.mIsAanwezig = value; }
        }

        #endregion Properties

        #region Methodes

        #region Initialisatie

        /// <summary>
        /// 
        /// Bepaal de distributie
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="DistributieId"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid DistributieId)
        {
            // Only a non-empty id marks the distribution present. Its "koeltransport" text is
            // converted by Enumeratie.VanStringNaarTransport.
            if (DistributieId != Guid.Empty)
            {
                this.mIsAanwezig = true;
                string KoeltransportString;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, DistributieId, "koeltransport", out KoeltransportString, null);
                this.mTransportMedium = Enumeratie.VanStringNaarTransport(KoeltransportString);
                this.Naam = GebouwModel.GeefInstantieNaam(DistributieId);
            }
            else
            {
                // With no distribution the medium goes back to Lucht, but IsAanwezig is left as it
                // was.
                this.mTransportMedium = TransportEnum.Lucht;
            }
        }

        #endregion Initialisatie

        #endregion Methodes
    }

    public class DhKoelingDistributieOptieType : SelvaToOptieType
    {
        /// <summary>
        /// Registers the cooling distribution option group under
        /// EPGOptimalisatieOptieType.KoelingDistributie.
        /// </summary>
        public DhKoelingDistributieOptieType()
            : base(EPGOptimalisatieOptieType.KoelingDistributie)
        {
            this.Naam = "Koeling distributie";
        }
    }
}

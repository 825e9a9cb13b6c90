using LorsaLin;
using DhGebouwModel;
using Regelgeving.NEN7120;
using RegelgevingData;
using System;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// 
    /// Optie rekenzone
    /// 
    /// </summary>
    public class DhRekenZoneOptie : SelvaToOptie
    {

        #region Privélden

        double mSpecifiekeLuchtdoorlatendheid;

        #endregion Privélden

        #region Constructoren

        /// <summary>
        /// Public constructor
        /// </summary>
        public DhRekenZoneOptie() : base()
        {
            this.mSpecifiekeLuchtdoorlatendheid = 0;
        }

        #endregion Constructoren

        #region Properties


        /// <summary>
        /// 
        /// Specifieke luchtdoorlatendheid van de rekenzone
        /// </summary>
        public double SpecifiekeLuchtdoorlatendheid { get { return this.mSpecifiekeLuchtdoorlatendheid; } }



        #endregion Properties
        #region Methodes

        #region Initialisatie

        /// <summary>
        /// 
        /// Bepaal de specifieke luchtdoorlatendheid van de rekenzone
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="RekenZoneId"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenZoneId)
        {
            // The value is left as read from the model, with no default applied here. Naam is
            // taken from the same zone.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenZoneId, "specifieke luchtdoorlatendheid", out this.mSpecifiekeLuchtdoorlatendheid, null);
            this.Naam = RegelgevingDataExtractor.GeefInstantieNaam(GebouwModel, RekenZoneId);
        }

        /// <summary>
        /// 
        /// Initialiseer op basis van een waarde voor de specifieke luchtdoorlatendheid
        /// </summary>
        /// <param name="_SpecifiekeLuchtdoorlatendheid"></param>
        public void Initialiseer(double _SpecifiekeLuchtdoorlatendheid )
        {
            this.mSpecifiekeLuchtdoorlatendheid = _SpecifiekeLuchtdoorlatendheid;
        }

        #endregion Initialisatie

        #endregion Methodes
    }
}

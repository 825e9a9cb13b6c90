/*
 * Records whether a cooling emission unit exists in the building model and, if it does, its
 * instance name. The temperature level is stored here but is only set through its property.
 * DhKoelingAfgifteOptieType is the matching option type, tagged KoelingAfgifte.
 */
using DhGebouwModel;
using System;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKoelingAfgifteOptie : SelvaToOptie
    {
        #region Privélden

        /// <summary>
        /// Defaults to 0; Initialiseer never changes it.
        /// </summary>
        double mTemperatuurNivo;
        bool mIsAanwezig;

        #endregion Privélden                

        #region Constructoren

        /// <summary>
        /// Public constructor
        /// </summary>
        public DhKoelingAfgifteOptie()
            : base()
        {
            this.mTemperatuurNivo = 0;
            this.mIsAanwezig = false;
        }

        #endregion Constructoren

        #region Properties


        /// <summary>
        /// temperatuurniveau In graden Celcius
        /// </summary>
        public double TemperatuurNivo { 
            get { return this.mTemperatuurNivo; } 
            set { this.mTemperatuurNivo = value; }
        }

        /// <summary>
        /// Indicator of de afgifte aanwezig is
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
        /// Bepaal de afgifte
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="AfgifteId"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid AfgifteId)
        {
            // For an empty id, presence and name are left untouched, so a freshly constructed
            // option stays not present.
            if (AfgifteId != Guid.Empty)
            {
                this.mIsAanwezig = true;
                this.Naam = GebouwModel.GeefInstantieNaam(AfgifteId);
            }
        }

        #endregion Initialisatie

        #endregion Methodes
    }

    public class DhKoelingAfgifteOptieType : SelvaToOptieType 
    {
        /// <summary>
        /// Registers the cooling emission option group under
        /// EPGOptimalisatieOptieType.KoelingAfgifte.
        /// </summary>
        public DhKoelingAfgifteOptieType()
            : base(EPGOptimalisatieOptieType.KoelingAfgifte)
        {
            this.Naam = "Koeling afgifte";
        }
    }
}

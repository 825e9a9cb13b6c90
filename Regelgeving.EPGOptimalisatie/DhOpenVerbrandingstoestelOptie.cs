/*
 * Gathers the open combustion appliances linked to a ventilation system and turns them into
 * ventilation-loss values for heating and for cooling. The model-based Initialiseer gets the
 * appliance ids from RegelgevingDataExtractor and classifies each one with
 * Berekening.BepaalVerbrandingstoestel. It looks up per-appliance values in Tabel8 for both cases
 * and passes the collected lists to NEN8088.Formules.q_ve_verbr. A second Initialiseer overload
 * sets only the presence flag.
 */
using LorsaLin;
using DhGebouwModel;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using RegelgevingData;
using System;
using System.Collections.Generic;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// 
    ///  Optie open verbrandingstoestellen
    /// 
    /// </summary>
    public class DhOpenVerbrandingstoestelOptie : SelvaToOptie
    {
        #region Privélden

        /// <summary>
        /// These are parallel lists: index i in both describes the same appliance, with one entry
        /// for each appliance id, unrecognised ones included.
        /// </summary>
        private List<VerbrandingstoestelEnum> mToestelTypes;                
        private List<BrandstofEnum> mBrandstofTypes;
        /// <summary>
        /// Results of q_ve_verbr for the heating and cooling lists; zero until the model-based
        /// Initialiseer runs.
        /// </summary>
        private double m_q_ve_verbr_verwarming;
        private double m_q_ve_verbr_koeling;
        private bool mIsAanwezig;

        #endregion Privélden

        #region Constructoren
        
        /// <summary>
        /// Public constructor
        /// </summary>
        public DhOpenVerbrandingstoestelOptie() : base()
        {
            this.mToestelTypes = new List<VerbrandingstoestelEnum>();
            this.mBrandstofTypes = new List<BrandstofEnum>();                
            this.m_q_ve_verbr_verwarming = 0;
            this.m_q_ve_verbr_koeling = 0;
            this.mIsAanwezig = false;
        }
        

        #endregion Constructoren

        #region Properties

        /// <summary>
        /// Soort verbrandingstoestel ieder element in de lijst hoort bij hetzelfde element in de andere lijsten
        /// </summary>
        public List<VerbrandingstoestelEnum> ToestelType { get { return this.mToestelTypes; } }
        /// <summary>
        /// Soort brandstof ieder element in de lijst hoort bij hetzelfde element in de andere lijsten
        /// </summary>
        public List<BrandstofEnum> BrandstofTypes { get { return this.mBrandstofTypes; } }
        /// <summary>
        /// 
        /// Ventilatieverlies door gebruik open verbrandingstoestel in m3/hm2
        /// </summary>
        public double q_ve_verbr_verwarming { get { return this.m_q_ve_verbr_verwarming; } }
        /// <summary>
        /// 
        /// Ventilatieverlies door gebruik open verbrandingstoestel in m3/hm2
        /// </summary>
        public double q_ve_verbr_koeling { get { return this.m_q_ve_verbr_koeling; } }
        /// <summary>
        /// Indicator of er open toestellen aanwezig zijn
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
        /// Nood initialisatie
        /// </summary>
        /// <param name="_Aanwezig"></param>
        public void Initialiseer(bool _Aanwezig)
        {
            // Sets presence only; the lists and loss values stay as they are.
            this.mIsAanwezig = _Aanwezig;
        }


        /// <summary>
        /// 
        /// Bepaal de toestellen die in het gebouwmodel staan
        /// </summary>
        /// <param name="GebouwModel"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid VentilatieSysteemId)
        {
            // New lists are created on each call, so repeated initialisation does not append to
            // earlier results.
            this.mToestelTypes = new List<VerbrandingstoestelEnum>();
            this.mBrandstofTypes = new List<BrandstofEnum>();            
            DhBasisGuidLijst VerbrandingsToestellen;
            Guid VentilatieSysteemUitId;
            // Fills the appliance id list belonging to this ventilation system.
            RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(GebouwModel, VentilatieSysteemId, out VentilatieSysteemUitId, out VerbrandingsToestellen);
            if (VerbrandingsToestellen.Count > 0)
            {                
                // The option takes the name of the first appliance; with no appliances the name is
                // left unchanged.
                this.Naam = GebouwModel.GeefInstantieNaam(VerbrandingsToestellen[0]);
            }

            double q_ve_verbr_eis = 1;
            // The C lists are filled by the lookup with true and the H lists by the lookup with
            // false. Each lookup adds only when Tabel8 reports success, so a list can be shorter
            // than the appliance count.
            List<double> Lijst_t_vol_C = new List<double>();
            List<double> Lijst_q_const_C = new List<double>();
            List<double> Lijst_t_vol_H = new List<double>();
            List<double> Lijst_q_const_H = new List<double>();
            List<double> Lijst_P = new List<double>();
            List<double> Lijst_P_H = new List<double>();

            for (int i=0; i< VerbrandingsToestellen.Count; i++)
                {
                Guid Id = VerbrandingsToestellen[i];
                double P = 0;
                double t_vol = 0;
                double Q_const = 0;
                BrandstofEnum Brandstof = BrandstofEnum.GeenOpgegeven;
                VerbrandingstoestelEnum ToestelType;

                ToestelType = Berekening.BepaalVerbrandingstoestel(GebouwModel, Id, out Brandstof);

                this.mToestelTypes.Add(ToestelType);
                this.mBrandstofTypes.Add(Brandstof);

                // Only a recognised appliance type marks the option present. The flag is never set
                // back to false here, so an earlier true value survives.
                if (ToestelType != VerbrandingstoestelEnum.GeenOpgegeven)
                {
                    this.mIsAanwezig = true;
                    if (Tabel8.RekenwaardesVerbrandingstoestel(ToestelType, Brandstof, true, out P, out t_vol, out Q_const))
                    {
                        // Lijst_P receives t_vol and Lijst_t_vol_C receives P, so the cooling call
                        // below gets t_vol, Q_const and P in the same argument positions as the
                        // heating call.
                        Lijst_P.Add(t_vol);
                        Lijst_q_const_C.Add(Q_const);
                        Lijst_t_vol_C.Add(P);
                    }
                    if (Tabel8.RekenwaardesVerbrandingstoestel(ToestelType, Brandstof, false, out P, out t_vol, out Q_const))
                    {
                        Lijst_t_vol_H.Add(t_vol);
                        Lijst_q_const_H.Add(Q_const);
                        Lijst_P_H.Add(P);
                    }
                }
            }           
            
            // With no successful lookups, the formula receives empty lists for that case.
            this.m_q_ve_verbr_verwarming = NEN8088.Formules.q_ve_verbr(q_ve_verbr_eis, Lijst_t_vol_H, Lijst_q_const_H, Lijst_P_H, null);
            this.m_q_ve_verbr_koeling = NEN8088.Formules.q_ve_verbr(q_ve_verbr_eis, Lijst_P, Lijst_q_const_C, Lijst_t_vol_C, null);
            
        }

        #endregion Initialisatie

        #endregion Methodes
    }
}

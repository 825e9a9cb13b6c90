/*
 * Describes one calculation zone as a mutable data holder: geometry and occupancy inputs,
 * construction choices, envelope parts grouped by kind, lighting, usage functions, and result
 * objects that outside calculation code fills in. The constructor creates every list, the
 * dictionary, all result objects and four of the five arrays, so callers can add parts or write
 * results at once. Nothing here computes; each value is read or written through public setters,
 * which may also replace the prepared collections.
 */
using System;
using System.Collections.Generic;
using Regelgeving.CommonData;

namespace Regelgeving.NTA8800Data
{
    public class CalculationZone
    {
        public CalculationZone()
        {
            ZoneId = Guid.Empty;
            ClimateZoneId = Guid.Empty;
            Description = string.Empty;

            // A new zone counts as a domestic function by default; code building a non-residential
            // zone has to clear this flag itself.
            IsDomesticFunction = true;

            HasThermalBridges = false;

            // Each envelope kind gets its own empty list; unheated rooms and conservatories share
            // one element type but are kept in separate lists, so adding a conservatory to
            // UnheatedAdjacentRooms mixes the two groups.
            Floors = new List<NTA8800Floor>();
            Facades = new List<EnvelopePart>();
            Roofs = new List<EnvelopePart>();
            Windows = new List<NTA8800Window>();
            Doors = new List<EnvelopePart>();
            Panels = new List<EnvelopePart>();
            UnheatedAdjacentRooms = new List<UnheatedAdjacentRoom>();
            UnheatedAdjacentConservatories = new List<UnheatedAdjacentRoom>();
            VerticalConduits = new List<VerticalConduit>();

            Lighting = new LightingInOut();

            UsageFunctions = new List<UsageFunction>();

            // Heating and Cooling are two separate ResultsHeatingCooling instances, so results
            // written to one do not appear in the other.
            Transmission = new ResultsTransmission();
            Heating = new ResultsHeatingCooling();
            Cooling = new ResultsHeatingCooling();
            this.Ventilation = new ResultsVentilation();
            this.Humidification = new ResultsHumidification();

            // Twelve zero-filled slots, indexed 0 to 11; an index of 12 throws
            // IndexOutOfRangeException.
            Q_W_nd = new double[12];
            Q_W_ls_rbl = new double[12];

            q_v10 = 0;
            Q_int_dir = new double[12];
            E_us_el_int = new double[12];

            // Starts empty; reading an orientation that was never added throws
            // KeyNotFoundException, so use TryGetValue or ContainsKey.
            TO_jul = new Dictionary<OrientatieEnum, double>();
        }

        public Guid ZoneId { get; set; }
        public Guid ClimateZoneId { get; set; }
        public string Description { get; set; }

        public double A_g { get; set; }
        public double A_ls { get; set; }

        public int N_woon { get; set; }           // Aantal woningen 'N,woon' in de rekenzone   and    N_bew_hist	Bewoningshistorie	0.37188...0.38986
        public double N_woon_zi { get; set; }       // Aantal woningen per slaapkamer1) 'N,woon/zi' in de rekenzone       and    N_bew_recent	Bewoningsrecent	0.99600...1.17044
        public double N_P_woon_zi { get; set; }     // Aantal personen per slaapkamer'N,P/woon/zi' in de rekenzone
        public double[] E_us_el_int { get; set; }            //  Energie-use (electrische elektriciteit)  (Q_E_ex_served_spec = Q_E_ex_served / AO)

        /// <summary>
        /// Not set in the constructor, so a new zone reports false until assigned.
        /// </summary>
        public bool PartOfResidentialBuilding { get; set; }         //--> in iframe: CB_0109

        public ConstructionMassType ConstructionMass { get; set; }
        /// <summary>
        /// The enum choices and the two text properties below are independent; setting
        /// MassTypeFloor does not update MassTypeFloorText, so the caller keeps both in step.
        /// </summary>
        public ConstructionMethodMassType MassTypeFloor { get; set; }
        public ConstructionMethodMassType MassTypeWall { get; set; }  // probleem met choicelists de NieuwBouwBestaandeBouwEnum komt uit 2 verschillende bronnen
        public string MassTypeFloorText { get; set; }
        public string MassTypeWallText { get; set; }

        public bool LoweredCeiling { get; set; }

        //--> in iframe: CB_0208                          dit is de omschrijvende boolean voor de functie.
        public bool IsDomesticFunction { get; set; }     //--> opm ER_I-19:           deze eigenschap: IsDomesticFunction is gebruik in BuildingPartController.cs        

        public bool HasThermalBridges { get; set; }

        public List<NTA8800Floor> Floors { get; set; }
        public List<EnvelopePart> Facades { get; set; }
        public List<EnvelopePart> Roofs { get; set; }
        public List<NTA8800Window> Windows { get; set; }
        public List<EnvelopePart> Doors { get; set; }
        public List<EnvelopePart> Panels { get; set; }
        public List<UnheatedAdjacentRoom> UnheatedAdjacentRooms { get; set; }
        public List<UnheatedAdjacentRoom> UnheatedAdjacentConservatories { get; set; }
        public List<VerticalConduit> VerticalConduits { get; set; }

        public LightingInOut Lighting { get; set; }

        public List<UsageFunction> UsageFunctions { get; set; }

        //--> in iframe: NIEUW                      in gebouwdeel
        public int NumberOfFloors { get; set; }

        public double A_g_sport { get; set; }     //  Oppervlakte van een sportzaal AO,sport --> ER_I

        public double q_v10 { get; set; }         //--> in iframe : NIEUW  q_v10 nieuwbouw  -> via luchtdichtheidseisen  voor woning en utiliteit.(tabel 2.14 & 2.15)} van sectie B

        public double q_Oc { get; set; }
        public double f_T { get; set; }
        public double q_A { get; set; }
        public double q_L { get; set; }
        public double t_N { get; set; }
        public double t_D { get; set; }
        public double D_m_int_eff { get; set; }
        public double C_m_int_eff { get; set; }

        public ResultsTransmission Transmission { get; set; }
        public ResultsHeatingCooling Heating { get; set; }
        public ResultsHeatingCooling Cooling { get; set; }
        public ResultsVentilation Ventilation { get; set; }
        public ResultsHumidification Humidification { get; set; }

        public double[] Q_W_nd { get; set; }
        public double[] Q_W_ls_rbl { get; set; }
        public double W_aux_tot { get; set; }
        public double[] Q_int_dir { get; set; }

        /// <summary>
        /// Unlike the other arrays this one is not created in the constructor and stays null until
        /// assigned, so indexing it on a fresh zone throws NullReferenceException.
        /// </summary>
        public double[] Q_sol { get; set; }

        public Dictionary<OrientatieEnum, double> TO_jul { get; set; }
    }
}

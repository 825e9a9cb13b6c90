using Regelgeving.CommonData;
using System;
using System.Collections.Generic;

namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Gebouw voor de ISSO 51 berekening: de ruimten met hun schildelen en de gebouwgegevens
    /// </summary>
    public class ISSO51Building : Building
    {
        public ISSO51Building()
        {
            Rooms = new Dictionary<Guid, ISSO51Room>();
            HeatingTypes = new List<RoomHeatingType>();
            BuildingImplementationType = string.Empty;
            CertaintyClassNeighbours = string.Empty;
            DesignSetpointTemperature = Constants.T_i_default;
            T_e = Constants.T_e_0;
            CalculateAdditionLimitedOperatingTime = true;
        }

        /// <summary>
        /// Ruimten op id, ook de aangrenzende ruimten waar schildelen naar verwijzen
        /// </summary>
        public Dictionary<Guid, ISSO51Room> Rooms { get; set; }
        /// <summary>
        /// Uitvoering (bijvoorbeeld meerlaags)
        /// </summary>
        public string BuildingImplementationType { get; set; }
        public string CertaintyClassNeighbours { get; set; }
        public ThermalMassType BuildingThermalMass { get; set; }
        public FacadeInfiltrationType FacadeInfiltration { get; set; }
        public TemperatureControlType TemperatureControl { get; set; }
        public RoomVentilationSystemType VentilationSystem { get; set; }
        public bool VentilationHRU { get; set; }
        public bool HeatingSystemLT { get; set; }
        public List<RoomHeatingType> HeatingTypes { get; set; }
        public bool IndividualHeatingSystem { get; set; }
        public bool CompliesWithRegulations { get; set; }
        /// <summary>
        /// Toeslag voor bedrijfsbeperking berekenen
        /// </summary>
        public bool CalculateAdditionLimitedOperatingTime { get; set; }
        /// <summary>
        /// Toegestane temperatuurdaling bij bedrijfsbeperking [K]
        /// </summary>
        public double MaximumTemperatureDrop { get; set; }
        /// <summary>
        /// Deel van de buitenschil dat verbeterd is (0..1)
        /// </summary>
        public double PercentageRenovated { get; set; }
        public double PerimeterLength { get; set; }
        /// <summary>
        /// Laagste vloerhoogte van de verwarmde ruimten [m]
        /// </summary>
        public double FloorHeight { get; set; }
        public double q_v10_char { get; set; }
        public double U_equiv_floor { get; set; }
        public double U_equiv_wall { get; set; }
        /// <summary>
        /// Ontwerpbinnentemperatuur [°C]
        /// </summary>
        public double DesignSetpointTemperature { get; set; }
        /// <summary>
        /// Ontwerpbuitentemperatuur [°C]
        /// </summary>
        public double T_e { get; set; }
        public double Delta_Theta_v { get; set; }
        public double H_v_build { get; set; }
        public double Phi_ven { get; set; }
        /// <summary>
        /// Aansluitvermogen [W]
        /// </summary>
        public double Phi_source { get; set; }
    }
}

using System.Collections.Generic;
using Regelgeving.CommonData;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Root object of the NTA 8800 calculation: the building with its climate zones, filled by the
    /// building analysis, and the building totals written back by the calculation.
    /// </summary>
    public class NTA8800Building : Building
    {
        public NTA8800Building()
        {
            RegistrationId = string.Empty;
            ProvisionalId = string.Empty;
            ClimateZones = new List<ClimateZone>();
            HotWater = new ResultsHotWater();
            Results = new OutputBuilding();
            MonthlyOutsideTemperature = new double[12];
        }

        public string RegistrationId { get; set; }
        public string ProvisionalId { get; set; }

        public bool ExistingBuilding { get; set; }
        public bool CalculateMWA { get; set; }

        public BuildingLayerEnum BuildingLayer { get; set; }
        public BuildingPositionEnum BuildingPosition { get; set; }
        public FloorTypeEnum FloorType { get; set; }
        public RoofTypeEnum RoofType { get; set; }
        /// <summary>
        /// True when more than half of the floor area lies on the ground.
        /// </summary>
        public bool GroundFloorSoil { get; set; }

        public double A_ls { get; set; }

        /// <summary>
        /// Delivery factor and CO2 coefficient of delivered heat (dhA), taken from a heat pump
        /// generator; 0 when none gives them.
        /// </summary>
        public double f_P_del_dhA { get; set; }
        public double K_CO2_dhA { get; set; }

        public List<ClimateZone> ClimateZones { get; set; }

        public ResultsHotWater HotWater { get; set; }
        public OutputBuilding Results { get; set; }

        /// <summary>
        /// Mean outside temperature per month, index 0 for the first month.
        /// </summary>
        public double[] MonthlyOutsideTemperature { get; set; }
    }
}

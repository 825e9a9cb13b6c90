/*
 * Holds heating emission settings: a list of emitters, each with its type, position,
 * surface-heating details and fan data, plus design temperatures, room height and a per-key table
 * of temperature differences.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    public class HeatingEmitter
    {
        public HeatingEmitter()
        {
            // Only this flag is set; the enum properties take their zero value, and FanDriven and
            // FanPower start as false and 0.
            this.CombinedWithMechanicalVentilation = false;
        }

        public EmitterTypeEnum EmitterType { get; set; }
        public RadiatorPositionEnum EmitterPosition { get; set; }
        public SurfaceHeatingSystemEnum SurfaceHeatingType { get; set; }
        public SurfaceHeatingInsulationEnum SurfaceInsulationType { get; set; }
        public bool CombinedWithMechanicalVentilation { get; set; }
        public bool FanDriven { get; set; }
        public double FanPower { get; set; }
    }

    public class HeatingEmission
    {
        /// <summary>
        /// A public field, not a property, created empty so emitters can be added at once.
        /// </summary>
        public List<HeatingEmitter> Emitters;

        public HeatingEmission()
        {
            this.Description = string.Empty;
            this.Emitters = new List<HeatingEmitter>();
            this.RoomHeight = 0;
            this.DeltaThetas = new Dictionary<DeltaThetaEnum, double>();
        }

        public string Description { get; set; }
        public double DesignSupplyTemperature { get; set; }
        public double DesignReturnTemperature { get; set; }
        public double RoomHeight { get; set; }
        public Dictionary<DeltaThetaEnum, double> DeltaThetas { get; set; }
    }
}

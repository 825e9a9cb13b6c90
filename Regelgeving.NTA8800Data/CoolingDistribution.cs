/*
 * Holds the inputs that describe cooling distribution: piping lengths, insulation and pipe
 * geometry, and the circulation pump. A new instance starts with uninsulated piping, zero lengths
 * and pump figures, and the Pre_1980 insulation period.
 */
namespace Regelgeving.NTA8800Data
{
    public class CoolingDistribution
    {
        public CoolingDistribution()
        {
            this.Description = string.Empty;
            this.InsulatedPiping = false;
            this.InsulatedValves = false;
            this.UninsulatedPipingInUninsulatedEnvelope = false;
            this.PipingInUncooledSpaces = false;
            this.PipingLengthUncooledSpaces = 0;
            this.PipingLengthTotal = 0;
            this.PipingLengthMaximum = 0;
            // Nullable, so besides true and false it can be left unknown; it starts as true,
            // unlike most flags here.
            this.AuxilaryEnergyPumpIncluded = true;
            this.PumpPower = 0;
            this.PumpEEI = 0;
            this.AdditionalPumpPresent = false;
            this.InsulationYear = InstallationPeriodEnum.Pre_1980;
            this.CondensorType = CondensorSystemType.None;
            this.SilencerPresent = true;
        }

        public string Description { get; set; }
        public bool InsulatedPiping { get; set; }
        public bool InsulatedValves { get; set; }
        public bool UninsulatedPipingInUninsulatedEnvelope { get; set; }
        public bool PipingInUncooledSpaces { get; set; }
        public double PipingLengthUncooledSpaces { get; set; }
        public double PipingLengthTotal { get; set; }
        public double PipingLengthMaximum { get; set; }
        /// <summary>
        /// L_max and the pipe geometry and lambda values below are not set in the constructor and
        /// start at zero; L_max is a separate property from PipingLengthMaximum, and neither is
        /// derived from the other.
        /// </summary>
        public double L_max { get; set; }
        public double SpecificHeatLossPiping { get; set; }
        public double PipingInnerDiameter { get; set; }
        public double PipingOuterDiameter { get; set; }
        public double PipingInsulationLambda { get; set; }
        public double PipingDepthInConstruction { get; set; }
        public double PipingConstructionLambda { get; set; }
        public bool? AuxilaryEnergyPumpIncluded { get; set; }
        public double PumpPower { get; set; }
        public double PumpEEI { get; set; }
        public bool AdditionalPumpPresent { get; set; }
        public InstallationPeriodEnum InsulationYear { get; set; }
        public CondensorSystemType CondensorType { get; set; }
        public bool SilencerPresent { get; set; }
    }
}

/*
 * Holds the input description of a heating distribution network, covering pipe lengths,
 * insulation, pump data and medium. The constructor gives most values a default. The pipe
 * geometry, lambda and depth properties it skips keep the language default of 0.
 */
namespace Regelgeving.NTA8800Data
{
    public class HeatingDistribution
    {
        /// <summary>
        /// The defaults are no insulation, no piping in unheated spaces, zero lengths and zero pump
        /// data, insulation period Pre_1980 and medium DoesNotApply.
        /// </summary>
        public HeatingDistribution() {
            Description = string.Empty;
            InsulatedPiping = false;
            InsulatedValves = false;
            PipingInUnheatedSpaces = false;
            PipingLengthTotal = 0;
            PipingLengthUnheatedSpaces = 0;
            PipingLengthMaximum = 0;
            // This is nullable, so a caller may still assign null over this default of true, and
            // readers must handle three states.
            AuxilaryEnergyPumpIncluded = true;
            PumpsTotalPower = 0;
            PumpsAverageEEI = 0;
            InsulationYear = InstallationPeriodEnum.Pre_1980;
            HeatFlowMeters = 0;
            DistributionMedium = DistributionMediumEnum.DoesNotApply;
        }
        public string Description { get; set; }
        public bool InsulatedPiping { get; set; }
        public bool InsulatedValves { get; set; }
        public bool PipingInUnheatedSpaces { get; set; }
        public double PipingLengthUnheatedSpaces { get; set; }
        public double PipingLengthTotal { get; set; }
        public double PipingLengthMaximum { get; set; }
        public double SpecificHeatLossPiping { get; set; }
        public double PipingInnerDiameter { get; set; }
        public double PipingOuterDiameter { get; set; }
        public double PipingInsulationLambda { get; set; }
        public double PipingDepthInConstruction { get; set; }
        public double PipingConstructionLambda { get; set; }
        public bool? AuxilaryEnergyPumpIncluded { get; set; }
        public double PumpsTotalPower { get; set; }
        public double PumpsAverageEEI { get; set; }
        public InstallationPeriodEnum InsulationYear { get; set; }
        public int HeatFlowMeters { get; set; }
        public DistributionMediumEnum DistributionMedium { get; set; }
    }
}

/*
 * Holds the input of one storage vessel of a hot water system as settable properties. Only
 * Description gets a starting value; every other property keeps its type's default until it is
 * set.
 */
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Storage vessel of a hot water system.
    /// </summary>
    public class HotWaterStorage
    {
        public HotWaterStorage()
        {
            // Starts empty rather than null.
            Description = string.Empty;
        }

        public string Description { get; set; }
        public int NumberOfDevices { get; set; }
        public double HoldingCapacity { get; set; }
        public EnergyLabel EnergyLabel { get; set; }
        public double SpecificVesselLosses { get; set; }
        public Environment EnvironmentOfStorage { get; set; }
        public LossesDueToConnections LossesDueToConnections { get; set; }
        public bool HotOrBoilingWaterTapPresent { get; set; }
        public int ManufacturingYear { get; set; }
    }
}

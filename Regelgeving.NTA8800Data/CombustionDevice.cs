namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Open combustion device in the zone, which needs combustion air.
    /// </summary>
    public class CombustionDevice
    {
        public CombustionDeviceType DeviceType { get; set; }
        public double NominalPower { get; set; }
    }
}

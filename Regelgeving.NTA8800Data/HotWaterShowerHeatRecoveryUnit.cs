
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Shower heat recovery unit, one per set of showers. Default: no unit present and one shower.
    /// </summary>
    public class HotWaterShowerHeatRecoveryUnit
    {
        public HotWaterShowerHeatRecoveryUnit()
        {
            this.Description = string.Empty;
            this.ConnectionMethod = ShowerHeatRecoveryUnitConnectionMethod.NoDWTW;
            this.NumberOfShowers = 1;
        }

        /// <summary>
        /// De omschrijving waarderend, bijv 'Noord/zuid dak', 'Oost/west', 'Plat dak' etc.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// (DouWTW, A_g zoneName='ZoneA1' DouWTW='3' nEtaDWTW='0.9') -->
        /// </summary>
        public ShowerHeatRecoveryUnitConnectionMethod ConnectionMethod { get; set; }
        public double OrientationShowerHeatRecoveryUnit { get; set; }
        public int NumberOfShowers { get; set; }
        /// <summary>
        /// Nullable efficiency: null means no value has been entered, which is separate from 0.
        /// </summary>
        public double? eta_W_sh_rcd { get; set; }

        //<!-- DouWTW:  3 = dwtw, 1 = dwtwVent (aangesloten op eigen ventilatie, type C), 2 = dgtwKolommenTussenverdieping, 
        //4 geen DWTW  -->
    
    }
}

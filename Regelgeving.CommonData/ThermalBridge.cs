namespace Regelgeving.CommonData
{
    /// <summary>
    /// Warmtebrug
    /// </summary>
    public class ThermalBridge
    {
        /// <summary>
        /// Compliant and Penalty start as null, which is distinct from false; readers must handle
        /// three states for each.
        /// </summary>
        public ThermalBridge()
        {
            Name = string.Empty;
            // A bridge with zero length or zero Psi adds nothing when length is multiplied by Psi;
            // for example 4 m at 0.1 W/mK gives 0.4 W/K.
            Length = 0;
            Psi = 0;
            Source = string.Empty;
            Compliant = null;
            Penalty = null;
        }
        /// <summary>
        /// De naam van de warmtebrug (deze hoeft niet uniek te zijn)
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// De lengte [m]
        /// </summary>
        public double Length { get; set; }
        /// <summary>
        /// De linear waarde [W/mK]
        /// </summary>
        public double Psi { get; set; }
        /// <summary>
        /// De bron van de lineaire waarde, bijvoorbeeld bij Catalogusdetail
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Compliant met de eis voor toepassing in Bsl, met/zonder afwijknew ingaande april 2019
        /// </summary>
        public bool? Compliant { get; set; }
        /// <summary>
        /// De warmtebrug wordt toegepast met een forfaitaire bijdrage van 0,25
        /// </summary>
        public bool? Penalty { get; set; }
    }
}

namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Wie van de twee (huurder of verhuurder) heeft de huurpunten ingevuld
    /// </summary>
    public enum HuurPuntenInvullerEnum {

        /// <summary>
        /// Without explicit values Huurder is 0, so a default value of this enum means the tenant.
        /// </summary>
        Huurder,
        
        Verhuurder
    }
}

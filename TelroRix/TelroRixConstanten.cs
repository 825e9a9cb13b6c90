namespace TelroRix
{
    /// <summary>
    /// Eigenschappen van inbouwelementen die op de naam van de eigenschap worden opgezocht.
    /// </summary>
    internal static class TelroRixConstanten
    {
        /// <summary>
        /// De Rc-waarde (warmteweerstand) van een inbouwelement.
        /// </summary>
        internal const string TelroRix_InbouwElement_Rc_Guid = "Rc-waarde";
    }
}

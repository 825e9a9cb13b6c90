namespace DhOptionsLibrary
{
    /// <summary>
    /// Represents different types of WWS categories that options can be part of.
    /// </summary>
    public enum DhOptionCategory
    {
        /// <summary>
        /// No category.
        /// </summary>
        None,
        /// <summary>
        /// Work area an option belongs to; Window is used for panel replacement.
        /// </summary>
        Cooking,
        Floor,
        Facade,
        Heating,
        Heating_Release,
        Roof_Flat,
        Roof_Pitched,
        Roof_Pitched_Comfort,
        Solar_Energy,
        Ventilation,
        Window,
        Other,
    }
}

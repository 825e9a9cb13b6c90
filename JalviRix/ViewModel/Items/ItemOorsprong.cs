namespace JalviRix.ViewModel.Items
{
    /// <summary>
    /// Tells which node and screen an item value comes from, so the same item can be handled
    /// differently in each view.
    /// </summary>
    public enum ItemOorsprong
    {
        /// <summary>
        /// Waarde van de ItemContainer-node (DeelObject)
        /// </summary>
        WaardeContainer,
        /// <summary>
        /// Waarde van de node DeelObjectView
        /// </summary>
        WaardeDeelObject,
        /// <summary>
        /// Waarde van het node DeelObjectView in het deelobjecten en kenmerkendeelscherm
        /// </summary>
        WaardeDeelObjectenEnKenmerken,
        /// <summary>
        /// Waarde van het node GroepsKenmerkView in het groepskenmerkendeelscherm
        /// </summary>
        WaardeGroepsKenmerk,
        /// <summary>
        /// Waarde van het node GroepsKenmerkView in het kenmerkendeelscherm (OngebruikteKenmerken)
        /// </summary>
        WaardeKenmerkEnGroepsKenmerk,
        /// <summary>
        /// Waarde van het node DeelObjectView en KenmerkView in het kenmerkendeelscherm (OngebruikteKenmerken)
        /// </summary>
        WaardeKenmerk,
        /// <summary>
        /// Waarde van het node BouwObjectView
        /// </summary>
        WaardeBouwObject,

        /// <summary>
        /// Marks an origin that cannot be used.
        /// </summary>
        WaardeOngeldig
    }
}

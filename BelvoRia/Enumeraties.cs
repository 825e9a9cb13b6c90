using System;

namespace BelvoRia
{

    /// <summary>
    /// Bewegingsrestricties bij het wandelen met de camera.
    /// </summary>
    public enum WandelRestrictie
    {
        /// <summary>
        /// Geen beperkingen.
        /// </summary>
        Mobiel,
        /// <summary>
        /// Horizontale beweging.
        /// </summary>
        MobielHorizontaal,
        /// <summary>
        /// Verticale beweging.
        /// </summary>
        MobielVerticaal,
        /// <summary>
        /// Geen enkele beweging.
        /// </summary>
        Immobiel,
        /// <summary>
        /// Geen beperkingen.
        /// </summary>
        Standaard = Mobiel,
    }

    /// <summary>
    /// Restricties bij het opvragen of wijzigen van de helling van de camera.
    /// </summary>
    public enum HellingRestrictie
    {
        /// <summary>
        /// Geen restricties.
        /// </summary>
        Geen,
        /// <summary>
        /// Only the first value has a description; the others carry just their names.
        /// </summary>
        Horizontaal,
        Half,
        Kwart,
        KwartOmlaag,
        KwartOmhoog,
    }
}

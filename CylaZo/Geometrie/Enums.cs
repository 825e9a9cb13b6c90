using CylaZo.CustomAttributes;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Status om te bepalen of deze serializeert naar blx, wuid of beiden
    /// </summary>
    internal enum DefinitieStatus
    {
        /// <summary>
        /// Serializeert naar beiden
        /// </summary>
        [CustomAttribute("Prefix", "")]
        [CustomAttribute("XsdName", "NaarBeiden")]
        Normaal,
        /// <summary>
        /// Serializeert alleen naar wuid
        /// </summary>
        [CustomAttribute("Prefix", "@")]
        [CustomAttribute("XsdName", "AlleenNaarWuid")]
        AlleenInWuid,
        /// <summary>
        /// Dit element polygoon wordt niet gematerialiseerd, bv een afval polygoon
        /// </summary>
        [CustomAttribute("Prefix", "!")]
        [CustomAttribute("XsdName", "Prefix.Negeren")]
        NegeerBijMaterialiseren
    }

    /// <summary>
    /// Stage or purpose of a geometry set.
    /// </summary>
    public enum GeometrieType
    {
        Normaal,
        Export,
        Vervangen,
        Opgelost,
        Uittrekstaat,
        Snuffel,
        Invalshoek,
        /// <summary>
        /// Dit wordt verkregen bij het Splitsen. Deze geometrie is bedoeld om de splitsing weer ongedaan te maken. Hij lost geen overlap op.
        /// </summary>
        GesplitstVoorSelectie
    }

}

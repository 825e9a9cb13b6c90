/*
 * Declares enumerations used by block definitions: menu display modes, whose XmlName attributes
 * give their serialized names, cost maximisation kinds, building part group levels, option set
 * types, comfort complaint categories, consequence types and frame part types.
 */
using CylaZo.CustomAttributes;

namespace CylaZo.BlokDefinitie
{
    public enum WeergaveInMenu
    {
        [CustomAttribute("XmlName", "Verbergen")]
        Verbergen,
        [CustomAttribute("XmlName", "Tekst")]
        Tekst,
        [CustomAttribute("XmlName", "Icoon")]
        Icoon,
        /// <summary>
        /// Serialized as "Icoon+Tekst", which cannot be an identifier, so the member name differs
        /// from the XML name.
        /// </summary>
        [CustomAttribute("XmlName", "Icoon+Tekst")]
        IcoonMetTekst,
        [CustomAttribute("XmlName", "Popup")]
        Popup
    }

    public enum KostenMaximalisatie
    {
        Eenmalig,
        Huurverhoging
    }

    public enum GebouwdeelGroepNiveau
    {
        Onbepaald,
        Woning,
        Blok,
        Complex
    }
    public enum OptieSetType
    {
        Zorg,
    }
    public enum ComfortOnderdeel
    {
        GeluidhinderVanBuiten,
        GeluidhinderVanInstallaties,
        Vocht,
        Tocht,
        Warm,
        Koud,
        TeKlein,
        Energiekosten,
        Onderhoud,
        Stank,
        Lelijk,
        Gehorig,
        WeinigLicht,
        Lichthinder,
        Onveilig,
        DonkerBuiten,
        WeinigPrivacy,
        Muf,
        OnvoldoendeWarmWater,
        Schimmel,
        DrogeLucht,
        GeluidhinderWitgoed
    }

    public enum ConsequentieType
    {
        Energie,
        Zorg
    }

    public enum KozijnDeelType
    {
        Profielen,
        Panelen,
        Ramen,
        Deuren,
        Roosters,
        Roedes
    }
}

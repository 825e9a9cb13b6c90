/*
 * Lists heat pump kinds as one plain enum, with Onbekend (-1) for a value that was not set.
 */
namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1; the heat sources are 0 to 4.
    /// </summary>
    public enum WarmtepompTypeEnum
    {
        Onbekend = -1,
        Bodem = 0,
        Grondwater = 1,
        Buitenlucht = 2,
        Retourlucht = 3,
        Oppervlaktewater = 4,
        AardwarmtepompWater_water = 5,
        AardwarmtepompLucht_water = 6,
        StilstaandeEnTemperatuurgeregeldeKoudemachinesVoorkoelingVanGebouwen = 7,
        /// <summary>
        /// Monovalent, Bivalent and Hybride share the enum with the heat sources, so one value
        /// holds either a source or one of these three, never both.
        /// </summary>
        Monovalent = 8,
        Bivalent = 9,
        Hybride = 10
    }
}

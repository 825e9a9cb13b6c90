/*
 * Climate-system configurations as fixed ints from -1 to 29; members 0 to 15 use PascalCase names
 * and 16 to 29 use lowercase or underscore names, all in one numbering, and
 * default(KlimatiseringssysteemEnum) is Radiatorverwarming.
 */
namespace Regelgeving.NEN7120Data
{
    public enum KlimatiseringssysteemEnum
    {
        Onbekend = -1,
        Radiatorverwarming = 0,
        VentilatoreenheidOfKoelplafond = 1,
        Splitsysteem = 2,
        GeenKoelingCentaalVerwarmdeLucht = 3,
        GeenKoelingRadiatoren = 4,
        CentraleKoelingVerwarmingRadiatoren = 5,
        VierPijpsSysteem = 6,
        CentraleKoelingVerwarming = 7,
        TweePijpsSysteemWisselend = 8,
        TweePijpsSysteemNietWisselend = 9,
        WatervoerendCentraalVerwarmd = 10,
        WatervoerendCentraalVerwarmdVoorgekoeld = 11,
        WatervoerendCentraalVerwarmdVoorgekoeldRadiatoren = 12,
        VentilatoreenheidKoelingRadiatorVerwarmingNietCentraalVoorgekoeld = 13,
        SplitsysteemCentraalVerwarmdeLucht = 14,
        SplitsysteemCentraalVerwarmdeVoorgekoeldeLucht = 15,
        /// <summary>
        /// geen is the lowercase member with value 16, so unlike KoelsysteemEnum, where Geen is 0,
        /// a default-initialised value here isn't geen.
        /// </summary>
        geen = 16,
        overig = 17,
        individuele_airco = 18,
        hygienische_ventilatie = 19,
        hygienische_ventilatie_en_procesventilatie = 20,
        luchtverwarming_2 = 21,
        luchtverwarming_proc_ventilatie = 22,
        luchtverwarming_procesventilatie_binnenmilieuklasse_3 = 23,
        recirculatie_5 = 24,
        zonering_2 = 25,
        VAV_comfortventilatie = 26,
        VAV_AFO_comfortventilatie = 27,
        VAV_proc_ventilatie = 28,
        VAV_proc_ventilatie_met_afzuiging = 29
    }
}

/*
 * Six adjacent bands bounded by 30, 35, 40, 45, 50 and 55 as the names give them, numbered 0 to 5,
 * plus Onbekend at -1.
 */
namespace Regelgeving.NEN7120Data
{
    public enum OntwerpaanvoertemperatuurEnum
    {
        Onbekend = -1,
        KleinerGelijk30 = 0,
        GroterDan30KleinerGelijk35 = 1,
        GroterDan35KleinerGelijk40 = 2,
        GroterDan40KleinerGelijk45 = 3,
        GroterDan45KleinerGelijk50 = 4,
        GroterDan50KleinerGelijk55 = 5
    }
}

/*
 * Construction period codes: 0 to 6 are consecutive, while 7 and 8 are wider spans that overlap
 * them.
 */
namespace Regelgeving.EPA
{
    public enum BouwPeriodeEnum
    {
        Onbekend = -1,
        voor_1945 = 0,
        tussen_1946_1965 = 1,
        tussen_1966_1975 = 2,
        tussen_1976_1979 = 3,
        tussen_1980_1988 = 4,
        tussen_1989_2000 = 5,
        na_2000 = 6,
        voor_1966 = 7,
        tussen_1966_1988 = 8
    }
}

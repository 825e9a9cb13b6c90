/*
 * Codes for improvement measures, covering insulation, glazing, heating, ventilation, PV cells and
 * controls, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum MaatregelEnum
    {
        Onbekend = -1,
        IsolatieVloer = 0,
        IsolatieGevel = 1,
        IsolatieDak = 2,
        Glas1 = 3,
        Glas2 = 4,
        Verwarming = 5,
        Tapwater = 6,
        VentilatieToevoer = 7,
        Zonneboiler = 8,
        DoucheWTW = 9,
        Ventilatie = 10,
        Keukenventilatie = 11,
        PVCellen = 12,
        Regeltechniek = 13,
    }
}

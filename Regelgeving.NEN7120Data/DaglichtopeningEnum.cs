/*
 * Glass kinds (0 to 2) and the afwezig and aanwezig states (3 to 5) share one type with Onbekend
 * at -1; the default value is BlankEnkelGlas.
 */
namespace Regelgeving.NEN7120Data
{
    public enum DaglichtopeningEnum
    {
        Onbekend = -1,
        BlankEnkelGlas = 0,
        BlankDubbelGlasOfEnkelGlasMetVoorzetRaam = 1,
        WarmtereflecterendNietZonwerendDubbelGlas = 2,
        afwezig = 3,
        aanwezig_enkelvoudig = 4,
        aanwezig_meerlagig_of_beschermd = 5
    }
}

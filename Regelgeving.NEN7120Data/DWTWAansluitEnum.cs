/*
 * Six DWTW connection members plus Onbekend at -1; a default-initialised value is
 * MengkraanEnToestel (0).
 */
namespace Regelgeving.NEN7120Data
{
    public enum DWTWAansluitEnum
    {
        Onbekend = -1,
        MengkraanEnToestel = 0,
        Mengkraan = 1,
        Toestel = 2,
        individueel = 3,
        gecentraliseerd = 4,
        collectief = 5
    }
}

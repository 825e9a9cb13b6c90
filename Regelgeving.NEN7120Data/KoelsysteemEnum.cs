/*
 * Cooling-system kinds with fixed ints from -1 to 17; Geen is 0, so a default-initialised value of
 * this type reads as Geen rather than Onbekend.
 */
namespace Regelgeving.NEN7120Data
{
    public enum KoelsysteemEnum
    {
        Onbekend = -1,
        Geen = 0,
        CompressieElektrisch = 1,
        CompressieGas = 2,
        AbsorptieGas = 3,
        AbsorptieExterneWarmtelevering = 4,
        AbsorptieWKK = 5,
        KoudeOpslagBodemKoeling = 6,
        DauwpuntKoeling = 7,
        GeaardWarmteuitwisselaarMetBodembron = 8,
        WarmtebronOppervlakteWater = 9,
        Compressor = 10,
        Absorptie = 11,
        HybrideAbsorptie = 12,
        DampcompressorSeparaat = 13,
        DampcompressorGecombineerd = 14,
        Freecoolingcompressor = 15,
        Freecoolingabsorptie = 16,
        Veren = 17
    }
}

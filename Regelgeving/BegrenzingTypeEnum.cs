/*
 * Lists what a construction part borders on, with Onbekend at -1 and the base kinds numbered from
 * 0 up to Zolder. The later names are aliases that share a base kind's number, so Exterior and
 * BuitenLucht are the same value.
 */
namespace Regelgeving
{
    public enum BegrenzingTypeEnum
    {
        Onbekend = -1,
        Binnen, BuitenLucht, BuitenWater, BuitenGrond, Kruipruimte,
        AOR, AOS, SterkGeventileerd,
        Buren, Kelder, Garage, Zolder,
        Exterior = BuitenLucht, Buitenlucht = BuitenLucht, OutsideAir = SterkGeventileerd, OutsideSpace = BuitenGrond,
        Inside = Binnen, Ruimte = Binnen, UnheatedSurroundingRoom = AOR, Algemene_Ruimte = AOR, UnheatedExterior = AOS,
        UnheatedExteriorCrawlspace = Kruipruimte, Buiten = BuitenLucht, Scherm = SterkGeventileerd, OnverwarmdeRuimte = AOS,
        AangrenzendPand = AOR, Bodem = BuitenGrond, ToOutside = BuitenLucht, ToOutsideSub = AOR, ToInsideSub = Binnen, ToInsideNonHeat = AOR,
        Water = BuitenWater, AVR = BuitenGrond, UW = Binnen, NaarBuiten = BuitenLucht
    }
}

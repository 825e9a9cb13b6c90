namespace Regelgeving.NEN1068;

/// <summary>
/// The uses of NEN 1068 table 1, as Tabel1 looks them up.
/// </summary>
public enum GebruiksfunctieEnum
{
    gezondheidszorgfunctie,
    gezondheidszorgfunctieOverigePersonen,
    sportfunctie,
    verblijfsbijeenkomstfunctie,
    lerarenkamer,
    sportzaal,
    ontbijtruimte,
    boeken_louter_opslaan_of_bewaren,
    boeken_pasuitdeling_opslaan_of_bewaren,
    boeken_bezoekers_personeel,
    boeken_studiezaal,
    boeken_leeszaal,
    boeken_magazijn,
    boeken_tentoonstellingsruimte,
    overigeGebruiksfunctie
}

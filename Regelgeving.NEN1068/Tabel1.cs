/*
 * Maps a GebruiksfunctieEnum value to a fixed number through two switch expressions, q_vr_spec and
 * f_T, and adds two parameterless methods that return constants. Both switches give several enum
 * members one shared value. Both throw RegelgevingArgumentException with ONGELDIGE_TABEL_INDEX for
 * any member they do not list. The methods are static and keep no state, so they can be called in
 * any order.
 */
namespace Regelgeving.NEN1068;

public class Tabel1
{
    /// <summary>
    /// Example: boeken_leeszaal gives 1.92, while sportzaal and ontbijtruimte both give 0.4. Any
    /// unlisted member, including one added to the enum later, throws rather than getting a
    /// default.
    /// </summary>
    public static double q_vr_spec(GebruiksfunctieEnum functie)
    {
        return functie switch
        {
            GebruiksfunctieEnum.gezondheidszorgfunctie or
            GebruiksfunctieEnum.gezondheidszorgfunctieOverigePersonen => 0.72d,
            GebruiksfunctieEnum.sportfunctie or GebruiksfunctieEnum.verblijfsbijeenkomstfunctie => 1.04d,
            GebruiksfunctieEnum.lerarenkamer => 2.8d,
            GebruiksfunctieEnum.sportzaal or GebruiksfunctieEnum.ontbijtruimte
                or GebruiksfunctieEnum.boeken_louter_opslaan_of_bewaren
                or GebruiksfunctieEnum.boeken_pasuitdeling_opslaan_of_bewaren => 0.4d,
            GebruiksfunctieEnum.boeken_bezoekers_personeel or
            GebruiksfunctieEnum.boeken_studiezaal => 1.52d,
            GebruiksfunctieEnum.boeken_leeszaal => 1.92d,
            GebruiksfunctieEnum.boeken_magazijn or GebruiksfunctieEnum.boeken_tentoonstellingsruimte
                or GebruiksfunctieEnum.overigeGebruiksfunctie => 0.8d,
            _ => throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX)
        };
    }

    /// <summary>
    /// Parameterless, so unlike q_vr_spec it has no failing input.
    /// </summary>
    public static double q_vr_spec_gemeenschappelijke_verkeersruimte()
    {
        return 0.7d;
    }

    public static double q_vr_spec_onbenoemde_ruimte()
    {
        return 0.9d;
    }

    /// <summary>
    /// The grouping differs from q_vr_spec: lerarenkamer gives 0.3 here but 2.8 there, and
    /// boeken_magazijn gives 0.8 in both.
    /// </summary>
    public static double f_T(GebruiksfunctieEnum functie)
    {
        return functie switch
        {
            GebruiksfunctieEnum.gezondheidszorgfunctie or
            GebruiksfunctieEnum.gezondheidszorgfunctieOverigePersonen => 0.24d,
            GebruiksfunctieEnum.sportzaal or GebruiksfunctieEnum.ontbijtruimte
                or GebruiksfunctieEnum.lerarenkamer
                or GebruiksfunctieEnum.boeken_pasuitdeling_opslaan_of_bewaren
                or GebruiksfunctieEnum.sportfunctie
                or GebruiksfunctieEnum.verblijfsbijeenkomstfunctie => 0.3d,
            GebruiksfunctieEnum.boeken_tentoonstellingsruimte or GebruiksfunctieEnum.overigeGebruiksfunctie
                or GebruiksfunctieEnum.boeken_louter_opslaan_of_bewaren => 0.4d,
            GebruiksfunctieEnum.boeken_bezoekers_personeel or
            GebruiksfunctieEnum.boeken_studiezaal => 0.15d,
            GebruiksfunctieEnum.boeken_magazijn or
            GebruiksfunctieEnum.boeken_leeszaal => 0.8d,
            _ => throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX)
        };
    }
}

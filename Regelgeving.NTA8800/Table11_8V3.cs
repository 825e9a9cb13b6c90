/*
 * Looks up per-use-function constants in five parallel switch tables, each keyed on
 * GebruiksfunctieEnum and returning a double. The methods share no state and can be called in any
 * order, since each is a pure lookup. Woonfunctie and Logiesfunctie always share a value. Every
 * table throws a RegelgevingException carrying ONGELDIGE_TABEL_INDEX for any enum value it does
 * not list, so a new use function needs a case in all five methods.
 */
namespace Regelgeving.NTA8800 {
    /// <summary>
    /// https://www.uitvoeringregelgevingvoorbouwen.nl/documenten/11_forfaitaire_grootheden_v3_tabellen.pdf
    /// </summary>
   static  class Table11_8V3 {
        /// <summary>
        /// Returns q_vr_spec_BB, with values from 0 up to 4.55 (Overige_gebruiksfunctie).
        /// Zelfstandige_Eenheid, Begane_Grondlaag and Logiesgebouw share 0.57, while
        /// Utiliteitsgebouw gets its own 0.35.
        /// </summary>
        internal static double q_vr_spec_BB(GebruiksfunctieEnum Function) {
            switch (Function)  {
                case GebruiksfunctieEnum.Woonfunctie: // "Woonfunctie"
                case GebruiksfunctieEnum.Logiesfunctie: // "Logiesfunctie"
                    return 0.9;
                case GebruiksfunctieEnum.Bijeenkomstfunctie: // "Bijeenkomstfunctie"
                    return 3.48;
                case GebruiksfunctieEnum.Celfunctie: // "Celfunctie"
                    return 2.14;
                case GebruiksfunctieEnum.Gezondheidsfunctie: // "Gezondheidsfunctie"
                    return 1.05;
                case GebruiksfunctieEnum.Industriefunctie: // "Industriefunctie"
                    return 2.55;
                case GebruiksfunctieEnum.Kantoorfunctie: // "Kantoorfunctie"
                    return 1.38;
                // Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties yields 0 here, as does
                // Winkelfunctie below, so these two give a zero result rather than an exception.
                case GebruiksfunctieEnum.Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties: // "Logiesfunctie in gebouw met meerdere gebruiksfuncties"
                    return 0;
                case GebruiksfunctieEnum.Onderwijsfunctie: // "Onderwijsfunctie"
                    return 1.38;
                case GebruiksfunctieEnum.Sportfunctie: // "Sportfunctie"
                    return 1.05;
                case GebruiksfunctieEnum.Winkelfunctie: // "Winkelfunctie"
                    return 0;
                case GebruiksfunctieEnum.Overige_gebruiksfunctie: // "Overige gebruiksfunctie"
                    return 4.55;
                case GebruiksfunctieEnum.Zelfstandige_Eenheid: // "Zelfstandige Eenheid"
                case GebruiksfunctieEnum.Begane_Grondlaag: // "Begane Grondlaag"
                case GebruiksfunctieEnum.Logiesgebouw: // "Logiesgebouw"
                    // Three enum values fall through to this one return, so changing this number
                    // changes the result for all three.
                    return 0.57;
                case GebruiksfunctieEnum.Utiliteitsgebouw: // "Utiliteitsgebouw"
                    return 0.35;
                // Any other enum value, including one cast from an out-of-range integer, ends here
                // and throws instead of getting a default value.
                default:
                    throw new RegelgevingException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }  
        }

        /// <summary>
        /// Returns f_nut: 1.25 for Woonfunctie and Logiesfunctie and 1.0 for every other listed
        /// function. For example, 8 × f_nut is 10 for Woonfunctie and stays 8 for Kantoorfunctie.
        /// </summary>
        internal static double f_nut( GebruiksfunctieEnum Function) { 
            switch (Function)  {
                case GebruiksfunctieEnum.Woonfunctie: // "Woonfunctie"
                case GebruiksfunctieEnum.Logiesfunctie: // "Logiesfunctie"
                    return 1.25;
                case GebruiksfunctieEnum.Bijeenkomstfunctie: // "Bijeenkomstfunctie"
                case GebruiksfunctieEnum.Celfunctie: // "Celfunctie"
                case GebruiksfunctieEnum.Gezondheidsfunctie: // "Gezondheidsfunctie"
                case GebruiksfunctieEnum.Industriefunctie: // "Industriefunctie"
                case GebruiksfunctieEnum.Kantoorfunctie: // "Kantoorfunctie"
                // Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties is grouped with the 1.0
                // cases here, whereas q_vr_spec_BB, q_usi_spec and f_tau return 0 for it.
                case GebruiksfunctieEnum.Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties: // "Logiesfunctie in gebouw met meerdere gebruiksfuncties"
                case GebruiksfunctieEnum.Onderwijsfunctie: // "Onderwijsfunctie"
                case GebruiksfunctieEnum.Sportfunctie: // "Sportfunctie"
                case GebruiksfunctieEnum.Winkelfunctie: // "Winkelfunctie"
                case GebruiksfunctieEnum.Overige_gebruiksfunctie: // "Overige gebruiksfunctie"
                case GebruiksfunctieEnum.Zelfstandige_Eenheid: // "Zelfstandige Eenheid"
                case GebruiksfunctieEnum.Begane_Grondlaag: // "Begane Grondlaag"
                case GebruiksfunctieEnum.Logiesgebouw: // "Logiesgebouw"
                case GebruiksfunctieEnum.Utiliteitsgebouw: // "Utiliteitsgebouw"
                    return 1.0;
                // Unlisted values throw the same RegelgevingException as the other tables, so the
                // two-value shape of this table gives no catch-all result.
                default:
                    throw new RegelgevingException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Returns f_vg: 0.7 for Woonfunctie and Logiesfunctie and 0.8 for all other listed
        /// functions, using the same grouping as f_nut.
        /// </summary>
        internal static double f_vg(GebruiksfunctieEnum Function) {
            switch (Function) {
                case GebruiksfunctieEnum.Woonfunctie: // "Woonfunctie"
                case GebruiksfunctieEnum.Logiesfunctie: // "Logiesfunctie"
                    return 0.7;
                case GebruiksfunctieEnum.Bijeenkomstfunctie: // "Bijeenkomstfunctie"
                case GebruiksfunctieEnum.Celfunctie: // "Celfunctie"
                case GebruiksfunctieEnum.Gezondheidsfunctie: // "Gezondheidsfunctie"
                case GebruiksfunctieEnum.Industriefunctie: // "Industriefunctie"
                case GebruiksfunctieEnum.Kantoorfunctie: // "Kantoorfunctie"
                case GebruiksfunctieEnum.Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties: // "Logiesfunctie in gebouw met meerdere gebruiksfuncties"
                case GebruiksfunctieEnum.Onderwijsfunctie: // "Onderwijsfunctie"
                case GebruiksfunctieEnum.Sportfunctie: // "Sportfunctie"
                case GebruiksfunctieEnum.Winkelfunctie: // "Winkelfunctie"
                case GebruiksfunctieEnum.Overige_gebruiksfunctie: // "Overige gebruiksfunctie"
                case GebruiksfunctieEnum.Zelfstandige_Eenheid: // "Zelfstandige Eenheid"
                case GebruiksfunctieEnum.Begane_Grondlaag: // "Begane Grondlaag"
                case GebruiksfunctieEnum.Logiesgebouw: // "Logiesgebouw"
                case GebruiksfunctieEnum.Utiliteitsgebouw: // "Utiliteitsgebouw"
                    // This group includes Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties
                    // and Winkelfunctie, which return 0 in three of the other tables but 0.8 here.
                    return 0.8;
                default:
                    throw new RegelgevingException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Returns q_usi_spec. Its values run parallel to q_vr_spec_BB (Kantoorfunctie is 1.11 here
        /// against 1.38 there), but the grouping differs: Logiesgebouw has its own 0.92 instead of
        /// sharing a value with Zelfstandige_Eenheid and Begane_Grondlaag.
        /// </summary>
        internal static double q_usi_spec(GebruiksfunctieEnum Function) {
            switch (Function) {
                case GebruiksfunctieEnum.Woonfunctie: // "Woonfunctie"
                case GebruiksfunctieEnum.Logiesfunctie: // "Logiesfunctie"
                    return 0.5;
                case GebruiksfunctieEnum.Bijeenkomstfunctie: // "Bijeenkomstfunctie"
                    return 2.78;
                case GebruiksfunctieEnum.Celfunctie: // "Celfunctie"
                    return 1.71;
                case GebruiksfunctieEnum.Gezondheidsfunctie: // "Gezondheidsfunctie"
                    return 0.84;
                case GebruiksfunctieEnum.Industriefunctie: // "Industriefunctie"
                    return 2.04;
                case GebruiksfunctieEnum.Kantoorfunctie: // "Kantoorfunctie"
                    return 1.11;
                // This function and Winkelfunctie have the same zero entries as in q_vr_spec_BB.
                case GebruiksfunctieEnum.Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties: // "Logiesfunctie in gebouw met meerdere gebruiksfuncties"
                    return 0;
                case GebruiksfunctieEnum.Onderwijsfunctie: // "Onderwijsfunctie"
                    return 1.11;
                case GebruiksfunctieEnum.Sportfunctie: // "Sportfunctie"
                    return 0.84;
                case GebruiksfunctieEnum.Winkelfunctie: // "Winkelfunctie"
                    return 0;
                case GebruiksfunctieEnum.Overige_gebruiksfunctie: // "Overige gebruiksfunctie"
                    return 3.64;
                case GebruiksfunctieEnum.Zelfstandige_Eenheid: // "Zelfstandige Eenheid"
                case GebruiksfunctieEnum.Begane_Grondlaag: // "Begane Grondlaag"
                    return 0.46;
                case GebruiksfunctieEnum.Logiesgebouw: // "Logiesgebouw"
                    return 0.92;
                case GebruiksfunctieEnum.Utiliteitsgebouw: // "Utiliteitsgebouw"
                    return 0.28;
                default:
                    throw new RegelgevingException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Returns f_tau, between 0 and 0.8 for every listed function. The
        /// Woonfunctie/Logiesfunctie pair, Gezondheidsfunctie and Industriefunctie reach 0.8, and
        /// Celfunctie has the lowest nonzero value at 0.15.
        /// </summary>
        internal static double f_tau(GebruiksfunctieEnum Function) {
            switch (Function) {
                case GebruiksfunctieEnum.Woonfunctie: // "Woonfunctie"
                case GebruiksfunctieEnum.Logiesfunctie: // "Logiesfunctie"
                    return 0.8;
                case GebruiksfunctieEnum.Bijeenkomstfunctie: // "Bijeenkomstfunctie"
                    return 0.3;
                case GebruiksfunctieEnum.Celfunctie: // "Celfunctie"
                    return 0.15;
                case GebruiksfunctieEnum.Gezondheidsfunctie: // "Gezondheidsfunctie"
                    return 0.8;
                case GebruiksfunctieEnum.Industriefunctie: // "Industriefunctie"
                    return 0.8;
                case GebruiksfunctieEnum.Kantoorfunctie: // "Kantoorfunctie"
                    return 0.3;
                // This function and Winkelfunctie return zero again, matching their zero rows in
                // q_vr_spec_BB and q_usi_spec.
                case GebruiksfunctieEnum.Logiesfunctie_in_gebouw_met_meerdere_gebruiksfuncties: // "Logiesfunctie in gebouw met meerdere gebruiksfuncties"
                    return 0;
                case GebruiksfunctieEnum.Onderwijsfunctie: // "Onderwijsfunctie"
                    return 0.3;
                case GebruiksfunctieEnum.Sportfunctie: // "Sportfunctie"
                    return 0.4;
                case GebruiksfunctieEnum.Winkelfunctie: // "Winkelfunctie"
                    return 0;
                case GebruiksfunctieEnum.Overige_gebruiksfunctie: // "Overige gebruiksfunctie"
                    return 0.3;
                case GebruiksfunctieEnum.Zelfstandige_Eenheid: // "Zelfstandige Eenheid"
                case GebruiksfunctieEnum.Begane_Grondlaag: // "Begane Grondlaag"
                case GebruiksfunctieEnum.Logiesgebouw: // "Logiesgebouw"
                    return 0.3;
                // Utiliteitsgebouw is split off from Zelfstandige_Eenheid, Begane_Grondlaag and
                // Logiesgebouw, giving 0.4 instead of 0.3.
                case GebruiksfunctieEnum.Utiliteitsgebouw: // "Utiliteitsgebouw"
                    return 0.4;
                // Throws for unlisted values, like the other four tables.
                default:
                    throw new RegelgevingException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}

/*
 * Builds the detailed calculation report for the NEN 7120 calculation by writing tables into a
 * RegelgevingRapport, using results already stored in mResultaat, mRekenzones and the flags
 * mUitgebreid and mNEN1068_2012. Every table follows the same call order on the report:
 * NieuweTabel with a title and header list, then rows through NieuweTabelRij, then SluitTabel,
 * with MaakCelBold calls placed directly after a totals row. Monthly tables take their row labels
 * from cEPGMaand and index the result arrays 0 to 11. Each section method returns without output
 * when its result object is null or its condition is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.Rapportage;
using Regelgeving.NEN7120Data;
using DatabaseBouwInformatica.Database;
using DatabaseBouwInformatica.Document;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Writes the table of chosen calculation methods. Every row has five cells to match the
        /// five blank headers. The thermal bridge row is padded with two blanks after its two text
        /// cells, and the other rows with three blanks after one text cell.
        /// </summary>
        private void MaakTabelBerekeningen(RegelgevingRapport Rapport)
        {
            List<string> headers = new List<string>();

            // headers
            headers.Add(" ");
            headers.Add(" ");
            headers.Add(" ");
            headers.Add(" ");
            headers.Add(" ");

            Rapport.NieuweTabel("Toegepaste berekeningsmethodes", headers);

            // The thermal bridge row picks one of four text pairs from two flags: mUitgebreid
            // chooses "uitgebreid" or "forfaitair", and mNEN1068_2012 chooses which standard
            // reference follows. With mUitgebreid false and mNEN1068_2012 true the row reads
            // "Koudebruggen", "forfaitair", "formule 3 NEN 1068:2012/C1:2014".
            List<string> data = new List<string>();

            // tabel rijen

            data.Add("Koudebruggen");
            // koudebruggen
            if (mUitgebreid)
            {
                data.Add("uitgebreid");
                if (mNEN1068_2012)
                {
                    data.Add("formule 2 NEN 1068:2012/C1:2014");
                }
                else
                {
                    data.Add("H8/9 NEN 1068:2001/A4:2005");
                }
            }
            else
            {
                data.Add("forfaitair");
                if (mNEN1068_2012)
                {
                    data.Add("formule 3 NEN 1068:2012/C1:2014");
                }
                else
                {
                    data.Add("H13 NEN 1068:2001/A4:2005");
                }
            }
            data.Add(" ");
            data.Add(" ");

            // This is the only row in the file passed 3 as the second argument; every other list
            // row passes 0.
            Rapport.NieuweTabelRij(data, 3);

            // verlichting
            data = new List<string>();
            data.Add("Verlichting");
            if (mResultaat.Verlichting.Forfaitair)
            {
                data.Add("forfaitair");
            }
            else
            {
                data.Add("werkelijk vermogen");
            }
            data.Add(" ");
            data.Add(" ");
            data.Add(" ");

            Rapport.NieuweTabelRij(data, 0);

            // ventilatoren
            data = new List<string>();
            data.Add("Ventilatoren");
            if (mResultaat.Ventilatie.Forfaitair)
            {
                data.Add("forfaitair");
            }
            else
            {
                data.Add("werkelijk vermogen");
            }
            data.Add(" ");
            data.Add(" ");
            data.Add(" ");

            Rapport.NieuweTabelRij(data, 0);

            // externe warmtelevering
            data = new List<string>();
            data.Add("Externe warmtelevering");
            data.Add("forfaitair");
            data.Add(" ");
            data.Add(" ");
            data.Add(" ");

            Rapport.NieuweTabelRij(data, 0);

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes a two-column table whose body is a single row built from an empty string through
        /// the string overload of NieuweTabelRij.
        /// </summary>
        private void MaakTabelVerklaringen(RegelgevingRapport Rapport)
        {
            List<string> headers = new List<string>();

            // headers
            headers.Add("omschrijving");
            headers.Add("formule");

            Rapport.NieuweTabel("Toegepaste gelijkwaardigheidsverklaringen", headers );

            List<string> data = new List<string>();

            Rapport.NieuweTabelRij("");

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes three monthly tables for heating. All three are opened and closed even when the
        /// 12-entry check fails, so the report then holds tables with headers but no rows.
        /// </summary>
        private void MaakUitgebreidRapportVerwarming(RegelgevingRapport Rapport)
        {
            if (mResultaat.Verwarming != null)
            {
                // In each header the text before the line break is the quantity and the bracketed
                // part after it is the unit.
                List<string> headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("Q;H;nd\n[MJ]");
                headers.Add("Q;H;tr\n[MJ]");
                headers.Add("Q;H;ve\n[MJ]");
                headers.Add("Q;H;int\n[MJ]");
                headers.Add("Q;H;sol\n[MJ]");
                headers.Add("Q;sol;trans\n[MJ]");
                headers.Add("Q;sol;ntrans\n[MJ]");
                Rapport.NieuweTabel("Energiegebruik verwarming", headers);

                // Rows are written only when Q_H_nd holds exactly 12 values. The other heating
                // arrays read in the loop are indexed 0 to 11 under the same check, so they need
                // at least 12 entries as well.
                if (mResultaat.Verwarming.Q_H_nd.Count() == 12)
                {
                    // The first running total is shown in the totals row. The sum of
                    // Q_H_nd_ruimtes is kept in total_q_H_nd_r.
                    double total_q_H_nd = 0;
                    double total_q_H_nd_r = 0;
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Verwarming.Q_H_nd[i].ToString(0));
                        data.Add(mResultaat.Verwarming.Q_H_tr[i].ToString(0));
                        data.Add(mResultaat.Verwarming.Q_H_ve[i].ToString(0));
                        data.Add(mResultaat.Verwarming.Q_H_int[i].ToString(0));
                        data.Add(mResultaat.Verwarming.Q_H_sol[i].ToString(0));
                        // The two solar split columns use 1 as the ToString argument, whereas the
                        // other energy columns use 0.
                        data.Add(mResultaat.Verwarming.Q_H_sol_trans[i].ToString(1));
                        data.Add(mResultaat.Verwarming.Q_H_sol_ntrans[i].ToString(1));

                        Rapport.NieuweTabelRij(data, 0);

                        total_q_H_nd += mResultaat.Verwarming.Q_H_nd[i];
                        total_q_H_nd_r += mResultaat.Verwarming.Q_H_nd_ruimtes[i];
                    }
                    // The totals row fills only the label cell and the Q;H;nd cell; the remaining
                    // six cells are blank so the row keeps the eight-column width of the header.
                    List<string> totaal = new List<string>();
                    totaal.Add("totaal");
                    totaal.Add(total_q_H_nd.ToString(0));
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");

                    Rapport.NieuweTabelRij(totaal, 0);
                    // The bold calls follow the totals row at once, and their indices 0 and 1 are
                    // the label and total cells of that row.
                    Rapport.MaakCelBold(0);
                    Rapport.MaakCelBold(1);
                }

                Rapport.SluitTabel();

                headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("η;H;gn\n[-]");
                headers.Add("H;H;tr;adj\n[W/K]");
                headers.Add("H;H;ve;adj\n[W/K]");
                headers.Add("q;H;ve;sys\n[dm³/s]");
                headers.Add("q;H;ve;spui\n[dm³/s]");
                headers.Add("q;H;ve;verbr\n[dm³/s]");
                headers.Add("q;H;ve;inf\n[dm³/s]");
                // An empty title is passed, so this table gets no heading text of its own in
                // addition to the energy table above it.
                Rapport.NieuweTabel("", headers);

                // This table checks the length of Q_H_nd rather than n_H_gn or the adjusted
                // coefficient arrays it actually indexes.
                if (mResultaat.Verwarming.Q_H_nd.Count() == 12)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Verwarming.n_H_gn[i].ToString(3));
                        data.Add(mResultaat.Verwarming.H_H_tr_adj[i].ToString(2));
                        data.Add(mResultaat.Verwarming.H_H_ve_adj[i].ToString(2));
                        // The four airflow values are single values rather than per-month arrays,
                        // so the same number is repeated in all 12 rows.
                        data.Add(mResultaat.Verwarming.q_H_ve_sys.ToString(2));
                        data.Add(mResultaat.Verwarming.q_H_ve_spui.ToString(2));
                        data.Add(mResultaat.Verwarming.q_H_ve_verbr.ToString(2));
                        data.Add(mResultaat.Verwarming.q_H_ve_inf.ToString(2));

                        Rapport.NieuweTabelRij(data, 0);
                    }
                }

                Rapport.SluitTabel();

                headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("a;H;red;night\n[-]");
                headers.Add("a;H;red;wknd\n[-]");
                headers.Add("W;H;aux;ngen\n[MJ]");
                headers.Add("W;H;aux;gen;pref\n[MJ]");
                headers.Add("W;H;aux;gen;\nnpref1 [MJ]");
                headers.Add("W;H;aux;gen;\nnpref2 [MJ]");
                headers.Add("W;H;aux;sol\n[MJ]");
                Rapport.NieuweTabel("", headers);

                // The third heating table checks W_H_aux_ngen. The two reduction factors are
                // single values and repeat on every row, while the five auxiliary energy columns
                // are indexed by month.
                if (mResultaat.Verwarming.W_H_aux_ngen.Count() == 12)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Verwarming.a_H_red_night.ToString(3));
                        data.Add(mResultaat.Verwarming.a_H_red_wknd.ToString(3));
                        data.Add(mResultaat.Verwarming.W_H_aux_ngen[i].ToString(2));
                        data.Add(mResultaat.Verwarming.W_H_aux_gen_pref[i].ToString(2));
                        data.Add(mResultaat.Verwarming.W_H_aux_gen_npref1[i].ToString(2));
                        data.Add(mResultaat.Verwarming.W_H_aux_gen_npref2[i].ToString(2));
                        data.Add(mResultaat.Verwarming.W_H_aux_sol[i].ToString(2));

                        Rapport.NieuweTabelRij(data, 0);
                    }
                    // The totals are computed with LINQ Sum over each whole sequence, not over the
                    // 12 shown rows, so they equal the column sum only when each array has exactly
                    // 12 entries. The two reduction factor columns and the solar auxiliary column
                    // are left blank.
                    List<string> total_W_H_aux_gen_pref = new List<string>();
                    total_W_H_aux_gen_pref.Add("totaal");
                    total_W_H_aux_gen_pref.Add(" ");
                    total_W_H_aux_gen_pref.Add(" ");
                    total_W_H_aux_gen_pref.Add(mResultaat.Verwarming.W_H_aux_ngen.Sum().ToString(0));
                    total_W_H_aux_gen_pref.Add(mResultaat.Verwarming.W_H_aux_gen_pref.Sum().ToString(0));
                    total_W_H_aux_gen_pref.Add(mResultaat.Verwarming.W_H_aux_gen_npref1.Sum().ToString(0));
                    total_W_H_aux_gen_pref.Add(mResultaat.Verwarming.W_H_aux_gen_npref2.Sum().ToString(0));
                    total_W_H_aux_gen_pref.Add(" ");

                    Rapport.NieuweTabelRij(total_W_H_aux_gen_pref, 0);
                    // Bold is applied to the label cell and the four summed auxiliary columns,
                    // indices 3 to 6, matching the cells filled in the totals row.
                    Rapport.MaakCelBold(0);
                    Rapport.MaakCelBold(3);
                    Rapport.MaakCelBold(4);
                    Rapport.MaakCelBold(5);
                    Rapport.MaakCelBold(6);
                }

                Rapport.SluitTabel();

            }
        }
        
        /// <summary>
        /// Writes three monthly tables for cooling, with the same structure and the same 12-entry
        /// checks as the heating report.
        /// </summary>
        private void MaakUitgebreidRapportKoeling(RegelgevingRapport Rapport)
        {
            if (mResultaat.Koeling != null)
            {
                List<string> headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("Q;C;nd\n[MJ]");
                headers.Add("Q;C;tr\n[MJ]");
                headers.Add("Q;C;ve\n[MJ]");
                headers.Add("Q;C;sol\n[MJ]");
                headers.Add("Q;C;sol;trans\n[MJ]");
                headers.Add("Q;C;sol;ntrans\n[MJ]");
                Rapport.NieuweTabel("Energiegebruik koeling", headers);

                // Writes the rows only when Q_C_nd has exactly 12 values, and adds them up in
                // total_q_C_nd for the totals row.
                if (mResultaat.Koeling.Q_C_nd.Count() == 12)
                {
                    double total_q_C_nd = 0;
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Koeling.Q_C_nd[i].ToString(0));
                        data.Add(mResultaat.Koeling.Q_C_tr[i].ToString(0));
                        data.Add(mResultaat.Koeling.Q_C_ve[i].ToString(0));
                        data.Add(mResultaat.Koeling.Q_C_sol[i].ToString(0));
                        data.Add(mResultaat.Koeling.Q_C_sol_trans[i].ToString(1));
                        data.Add(mResultaat.Koeling.Q_C_sol_ntrans[i].ToString(1));

                        Rapport.NieuweTabelRij(data, 0);

                        total_q_C_nd += mResultaat.Koeling.Q_C_nd[i];
                    }
                    // This totals row has five cells against seven headers. Only the label and the
                    // Q;C;nd total are filled, and these are the two cells made bold.
                    List<string> totaal = new List<string>();
                    totaal.Add("totaal");
                    totaal.Add(total_q_C_nd.ToString(0));
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");
                    Rapport.NieuweTabelRij(totaal, 0);

                    Rapport.MaakCelBold(0);
                    Rapport.MaakCelBold(1);
                }

                Rapport.SluitTabel();

                headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("η;C;ls\n[-]");
                headers.Add("H;C;tr;adj\n[W/K]");
                headers.Add("H;C;ve;adj\n[W/K]");
                headers.Add("q;C;ve;sys\n[dm³/s]");
                headers.Add("q;C;ve;spui\n[dm³/s]");
                headers.Add("q;C;ve;verbr\n[dm³/s]");
                headers.Add("q;C;ve;inf\n[dm³/s]");
                Rapport.NieuweTabel("", headers);

                // Unlike heating, the cooling airflow values are per-month arrays and are indexed
                // with i, so each month can show a different flow.
                if (mResultaat.Koeling.Q_C_nd.Count() == 12)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Koeling.n_C_ls[i].ToString(3));
                        data.Add(mResultaat.Koeling.H_C_tr_adj[i].ToString(2));
                        data.Add(mResultaat.Koeling.H_C_ve_adj[i].ToString(2));
                        data.Add(mResultaat.Koeling.q_C_ve_sys[i].ToString(2));
                        data.Add(mResultaat.Koeling.q_C_ve_spui[i].ToString(2));
                        data.Add(mResultaat.Koeling.q_C_ve_verbr[i].ToString(2));
                        data.Add(mResultaat.Koeling.q_C_ve_inf[i].ToString(2));

                        Rapport.NieuweTabelRij(data, 0);
                    }
                }

                Rapport.SluitTabel();

                headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("a;C;red\n[-]");
                headers.Add("W;C;aux;ngen\n[MJ]");
                headers.Add("W;C;aux;gen;pref\n[MJ]");
                headers.Add("W;C;aux;gen;npref1\n[MJ]");
                headers.Add("W;C;aux;gen;npref2\n[MJ]");
                Rapport.NieuweTabel("", headers);

                // The reduction factor a_C_red is a single value repeated on each row. This table
                // has no totals row.
                if (mResultaat.Koeling.W_C_aux_ngen.Count() == 12)
                {
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Koeling.a_C_red.ToString(3));
                        data.Add(mResultaat.Koeling.W_C_aux_ngen[i].ToString(2));
                        data.Add(mResultaat.Koeling.W_C_aux_gen_pref[i].ToString(2));
                        data.Add(mResultaat.Koeling.W_C_aux_gen_npref1[i].ToString(2));
                        data.Add(mResultaat.Koeling.W_C_aux_gen_npref2[i].ToString(2));

                        Rapport.NieuweTabelRij(data, 0);
                    }
                }

                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Writes one monthly domestic hot water table, reading the system 1 arrays together with
        /// the renewable and recovery arrays.
        /// </summary>
        private void MaakUitgebreidRapportTapwater(RegelgevingRapport Rapport)
        {
            if (mResultaat.Tapwater != null)
            {
                List<string> headers = new List<string>();

                // headers
                headers.Add("maand\n ");
                headers.Add("Q;W;nd\n[MJ]");
                headers.Add("Q;W;dis\n[MJ]");
                headers.Add("Q;W;em\n[MJ]");
                headers.Add("Q;W;dis;nren\n[MJ]");
                headers.Add("Q;W;ren\n[MJ]");
                headers.Add("Q;W;rcd;d\n[MJ]");
                headers.Add("Q;W;rcd;u\n[MJ]");
                Rapport.NieuweTabel("Energiegebruik tapwater", headers);

                // Needs exactly 12 values in Q_W_nd_sys1 and at least 12 in every other array read
                // here. The net demand and the non-renewable distribution loss are summed in the
                // same loop that writes the rows.
                if (mResultaat.Tapwater.Q_W_nd_sys1.Count() == 12)
                {
                    double total_q_W_nd = 0;
                    double total_W_dis_nren = 0;
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        data.Add(mResultaat.Tapwater.Q_W_nd_sys1[i].ToString(0));
                        data.Add(mResultaat.Tapwater.Q_W_dis_sys1[i].ToString(0));
                        data.Add(mResultaat.Tapwater.Q_W_em_sys1[i].ToString(0));
                        data.Add(mResultaat.Tapwater.Q_W_dis_nren_sys1[i].ToString(0));
                        data.Add(mResultaat.Tapwater.Q_W_ren[i].ToString(1));
                        data.Add(mResultaat.Tapwater.Q_W_rcd_d[i].ToString(0));
                        data.Add(mResultaat.Tapwater.Q_W_rcd_u[i].ToString(0));

                        Rapport.NieuweTabelRij(data, 0);

                        total_q_W_nd += mResultaat.Tapwater.Q_W_nd_sys1[i];
                        total_W_dis_nren += mResultaat.Tapwater.Q_W_dis_nren_sys1[i];
                    }
                    // The totals row fills the label cell, the net demand total at index 1 and the
                    // non-renewable distribution total at index 4. These are the three cells made
                    // bold below, and the other five columns stay blank.
                    List<string> totaal = new List<string>();
                    totaal.Add("totaal");
                    totaal.Add(total_q_W_nd.ToString(0));
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(total_W_dis_nren.ToString(0));
                    totaal.Add(" ");
                    totaal.Add(" ");
                    totaal.Add(" ");

                    Rapport.NieuweTabelRij(totaal, 0);
                    Rapport.MaakCelBold(0);
                    Rapport.MaakCelBold(1);
                    Rapport.MaakCelBold(4);
                }

                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Writes one row of auxiliary energy per energy carrier, with columns for heating,
        /// humidification, cooling, dehumidification, hot water and their total.
        /// </summary>
        private void MaakUitgebreidRapportHulpenergie(RegelgevingRapport Rapport)
        {
            if (mResultaat.Hulpenergie != null)
            {
                List<string> headers = new List<string>();

                // headers
                headers.Add("energiedrager\n ");
                headers.Add("W;H;aux\n[MJ]");
                headers.Add("W;hum;aux\n[MJ]");
                headers.Add("W;C;aux\n[MJ]");
                headers.Add("W;dhum;aux\n[MJ]");
                headers.Add("W;W;aux\n[MJ]");
                headers.Add("W;aux;tot\n[MJ]");
                Rapport.NieuweTabel("Hulpenergie", headers);

                // The counter i pairs each carrier in Energiedrager with the value at the same
                // position in each W_..._aux array. The enumeration order of Energiedrager
                // therefore fixes which values are read, and each array needs at least as many
                // entries as there are carriers. There is no 12-entry check here, and an empty
                // carrier collection gives a table with only headers.
                int i = 0;
                foreach(var e in mResultaat.Hulpenergie.Energiedrager)
                    {
                        List<string> data = new List<string>();
                        // The carrier's Dutch name comes from ToStringNL and is lowercased for the
                        // first cell.
                        data.Add(e.ToStringNL().ToLower());
                        data.Add(mResultaat.Hulpenergie.W_H_aux[i].ToString(0));
                        data.Add(mResultaat.Hulpenergie.W_hum_aux[i].ToString(0));
                        data.Add(mResultaat.Hulpenergie.W_C_aux[i].ToString(0));
                        data.Add(mResultaat.Hulpenergie.W_dhum_aux[i].ToString(0));
                        data.Add(mResultaat.Hulpenergie.W_W_aux[i].ToString(0));
                        data.Add(mResultaat.Hulpenergie.W_aux_tot[i].ToString(0));

                        Rapport.NieuweTabelRij(data, 0);
                        i++;
                    }

                Rapport.SluitTabel();
            }
        }
        /// <summary>
        /// Writes the transmission loss tables, but only when the NEN 1068:2012 method is selected
        /// and there is at least one calculation zone. Otherwise nothing is added, not even empty
        /// tables.
        /// </summary>
        private void MaakUitgebreidRapportTransmissie(RegelgevingRapport Rapport)
        {
            if (mNEN1068_2012 && mRekenzones.Count > 0)
            {
                // The same ToString argument of 4 is used for every coefficient column in both
                // tables, so they share one format.
                int digits = 4;
                List<string> headers = new List<string>();

                // headers
                headers.Add("naam\n ");
                headers.Add("H;D\n[W/K]");
                headers.Add("H;g\n[W/K]");
                headers.Add("H;U\n[W/K]");
                headers.Add("H;A\n[W/K]");
                headers.Add("ΔU;for\n[W/m²K]");
                Rapport.NieuweTabel("Transmissieverlies", headers);

                // Each zone gets a single-string row with its usage function name, followed by 12
                // monthly rows under it in the same table.
                foreach (EPGRekenzone rk in mRekenzones.Values)
                {
                    Rapport.NieuweTabelRij(rk.Gebruiksfunctie.ToStringNL());
                    for (int i = 0; i < 12; i++)
                    {
                        List<string> data = new List<string>();
                        data.Add(cEPGMaand[i]);
                        // H_D, H_A and D_U_for are single values per zone and repeat in every
                        // monthly row. H_g and H_U are per-month arrays indexed with i, so each
                        // zone needs at least 12 entries in them.
                        data.Add(rk.H_D.ToString(digits));
                        data.Add(rk.H_g[i].ToString(digits));
                        data.Add(rk.H_U[i].ToString(digits));
                        data.Add(rk.H_A.ToString(digits));
                        data.Add(rk.D_U_for.ToString(digits));

                        Rapport.NieuweTabelRij(data, 0);
                    }
                }

                Rapport.SluitTabel();

                // The second table lists every floor of every zone. There is no per-zone heading
                // row here, so floors of different zones follow each other directly in one table.
                headers = new List<string>();

                // headers
                headers.Add("naam\n ");
                headers.Add("begrenzing\n ");
                headers.Add("A\n[m²]");
                headers.Add("Rc\n[m²K/W]");
                headers.Add("U;fl\n[W/m²K]");
                headers.Add("H;g\n[W/K]");
                headers.Add("H;pi\n[W/K]");
                headers.Add("H;pe\n[W/K]");
                Rapport.NieuweTabel("Transmissieverlies vloeren", headers);

                foreach (EPGRekenzone rk in mRekenzones.Values)
                {
                    foreach (EPGVloer vloer in rk.Vloeren)
                    {
                        // The floor name gets its own row, which is why the first cell of the data
                        // row that follows is left empty.
                        Rapport.NieuweTabelRij(vloer.Naam);
                        List<string> data = new List<string>();
                        data.Add("");
                        data.Add(vloer.Begrenzing.ToShortStringNL());
                        data.Add(vloer.Amidden.ToStringOpp());
                        data.Add(vloer.Rc.ToString(2));
                        // Two U-values share the U;fl column, written as the Uvl_gr value, then "
                        // | ", then the Umidden value.
                        data.Add(vloer.Uvl_gr.ToString(digits) + " | " + vloer.Umidden.ToString(digits));
                        data.Add(vloer.H_g.ToString(digits));
                        data.Add(vloer.H_pi.ToString(digits));
                        data.Add(vloer.H_pe.ToString(digits));
                        Rapport.NieuweTabelRij(data, 0);

                        // Only floors whose boundary is BuitenGrond get crawl space rows. A
                        // "kruipruimte" label row is always added for them, followed by up to
                        // three component rows.
                        if (vloer.Begrenzing == BegrenzingTypeEnum.BuitenGrond)
                        {
                            Rapport.NieuweTabelRij("kruipruimte");
                            // A component row is added only when its area is above zero. A floor
                            // with a zero ground-wall area, a positive air-wall area and a
                            // positive floor area gets the label row and two component rows. When
                            // all three areas are zero, the label row stands alone.
                            if (vloer.Kruipruimte_A_WandGrond > 0)
                            {
                                // Each crawl space row fills the name, boundary, area and Rc
                                // columns and pads the four coefficient columns with empty
                                // strings, so the row matches the eight headers.
                                List<string> krp = new List<string>();
                                krp.Add("- wand");
                                krp.Add("grond");
                                krp.Add(vloer.Kruipruimte_A_WandGrond.ToStringOpp());
                                krp.Add(vloer.Kruipruimte_Rc_WandGrond.ToString(2));
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");

                                Rapport.NieuweTabelRij(krp,0);
                            }
                            if (vloer.Kruipruimte_A_WandLucht > 0)
                            {
                                List<string> krp = new List<string>();
                                krp.Add("- wand");
                                krp.Add("lucht");
                                krp.Add(vloer.Kruipruimte_A_WandLucht.ToStringOpp());
                                krp.Add(vloer.Kruipruimte_Rc_WandLucht.ToString(2));
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");

                                Rapport.NieuweTabelRij(krp,0);
                            }
                            if (vloer.Kruipruimte_A_Vloer > 0)
                            {
                                List<string> krp = new List<string>();
                                krp.Add("- vloer");
                                krp.Add("grond");
                                krp.Add(vloer.Kruipruimte_A_Vloer.ToStringOpp());
                                krp.Add(vloer.Kruipruimte_Rc_Vloer.ToString(2));
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");
                                krp.Add("");

                                Rapport.NieuweTabelRij(krp,0);
                            }
                        }
                    }
                }

                // One SluitTabel closes the floor table after all zones and floors. Because of
                // this, rows from every zone end up in the same table.
                Rapport.SluitTabel();
            }

        }
    }
}

/*
 * Builds the report tables that present the NEN 7120 calculation results on a RegelgevingRapport.
 * Each MaakTabel method reads state the calculation has already filled in: mResultaat for totals,
 * labels and CO2, and mRekenzones with the zone lists for the building data. Each method opens a
 * table with NieuweTabel and a header list, adds rows with NieuweTabelRij and closes it with
 * SluitTabel, so a call must finish before the next table starts. MaakCelBold always comes right
 * after the row it marks, and most rows are given as many cells as the header has columns. Several
 * tables are skipped entirely when their data is empty or zero.
 */
using DBBCommon.Logging;
using LorsaLin;
using DhGeometrie;
using DhGeometrie.Extensions;
using DhObject.Logging;
using Regelgeving;
using Regelgeving.Common.HulpZaken;
using Regelgeving.Common.Logging;
using Regelgeving.Common.Statutes.NEN7120;
using Regelgeving.Ezie;
using Regelgeving.Ezie.Extensions;
using Regelgeving.ISSO51.Extensions;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN_EN_ISO.Extensions;
using Regelgeving.Rapportage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region Rapportage

        /// <summary>
        /// Writes the main results table in three blocks: energy use per function, energy
        /// production, and totals with the permitted use. Each block starts with a single-cell
        /// heading row whose first cell is made bold. Every amount is shown in MJ with no decimals.
        /// </summary>
        private void MaakTabelResultaat(RegelgevingRapport Rapport)
        {
            // totaal
            List<string> kopTabel = new List<string> { "energiepost\n ", "symbool\n ", "hoeveelheid\n[MJ]" };
            // Three columns: description, symbol with parts separated by semicolons, and amount in
            // MJ.
            Rapport.NieuweTabel("Resultaten", kopTabel);

            // A string argument gives a one-cell heading row. MaakCelBold(0) on the next line
            // bolds that cell.
            Rapport.NieuweTabelRij("ENERGIEGEBRUIK");
            Rapport.MaakCelBold(0);

            List<string> rij = new List<string>();
            rij.Add("Verwarming");
            rij.Add("E;H;P");
            rij.Add(mResultaat.Verwarming.E_P_H.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Warm tapwater");
            rij.Add("E;W;P");
            rij.Add(mResultaat.Tapwater.E_P_W.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Koeling");
            rij.Add("E;C;P");
            rij.Add(mResultaat.Koeling.E_P_C.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Zomercomfort");
            rij.Add("E;SC;P");
            rij.Add(mResultaat.Koeling.E_P_SC.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Bevochtiging");
            rij.Add("E;hum;P");
            rij.Add(mResultaat.Bevochtiging.E_P_hum.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Ontvochtiging");
            rij.Add("E;dhum;P");
            rij.Add(mResultaat.Ontvochtiging.E_P_dhum.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Ventilatoren");
            rij.Add("E;V;P");
            rij.Add(mResultaat.Ventilatie.E_P_V.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Verlichting");
            rij.Add("E;L;P");
            rij.Add(mResultaat.Verlichting.E_P_L.ToString(0));
            Rapport.NieuweTabelRij(rij);

            Rapport.LegeTabelRij();

            Rapport.NieuweTabelRij("ENERGIEPRODUCTIE");
            Rapport.MaakCelBold(0);

            rij = new List<string>();
            rij.Add("Export warmte en koude");
            rij.Add("EP;exp;T");
            // Both export rows are always shown with a fixed value of 0.
            rij.Add("0");
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Export elektriciteit");
            rij.Add("EP;exp;el");
            rij.Add("0");
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Elektriciteit inbegrepen in functies");
            rij.Add("EP;pr;EPus;el");
            rij.Add(mResultaat.Productie.EP_pr_EP_el.ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Elektriciteit niet inbegrepen in functies");
            rij.Add("EP;pr;nEPus;el");
            rij.Add(mResultaat.Productie.EP_pr_nEP_el.ToString(0));
            // The row for exported electricity is only added when EP_exp_el is greater than zero.
            if (mResultaat.Productie.EP_exp_el > 0)
            {
                Rapport.NieuweTabelRij(rij);

                rij = new List<string>();
                rij.Add("Geëxporteerde elektriciteit");
                rij.Add("EP;exp;el");
                rij.Add(mResultaat.Productie.EP_exp_el.ToString(0));
                Rapport.NieuweTabelRij(rij);
            }

            Rapport.LegeTabelRij();

            Rapport.NieuweTabelRij("TOTAAL");
            Rapport.MaakCelBold(0);

            // Fuel rows are written one behind: each block for a later fuel first writes the row
            // still pending in rij, then builds its own row. The write after the last block
            // flushes whichever row is still pending. So the natural gas row always appears, while
            // oil, wood, heat and cold appear only when their entry in EP_tot_ci is greater than
            // zero. Index 1 is gas, 2 oil, 3 wood, 4 heat delivery and 5 cold delivery.
            rij = new List<string>();
            rij.Add("Totaal energiegebruik aardgas");
            rij.Add("E;P;tot;aardgas");
            rij.Add(mResultaat.EP_tot_ci[1].ToString(0));
            if (mResultaat.EP_tot_ci[2] > 0)
            {
                Rapport.NieuweTabelRij(rij);

                rij = new List<string>();
                rij.Add("Stookolie");
                rij.Add("E;P;tot;olie");
                rij.Add(mResultaat.EP_tot_ci[2].ToString(0));
            }
            if (mResultaat.EP_tot_ci[3] > 0)
            {
                Rapport.NieuweTabelRij(rij);

                rij = new List<string>();
                rij.Add("Hout, biomassa");
                rij.Add("E;P;tot;hout");
                rij.Add(mResultaat.EP_tot_ci[3].ToString(0));
            }
            if (mResultaat.EP_tot_ci[4] > 0)
            {
                Rapport.NieuweTabelRij(rij);

                rij = new List<string>();
                rij.Add("Externe warmtelevering");
                rij.Add("E;P;tot;warmte");
                rij.Add(mResultaat.EP_tot_ci[4].ToString(0));
            }
            if (mResultaat.EP_tot_ci[5] > 0)
            {
                Rapport.NieuweTabelRij(rij);

                rij = new List<string>();
                rij.Add("Externe koudelevering");
                rij.Add("E;P;tot;koude");
                rij.Add(mResultaat.EP_tot_ci[5].ToString(0));
            }
            // Writes the last pending fuel row. If every later fuel is zero, this is the natural
            // gas row.
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Totaal bruto energiegebruik elektriciteit");
            rij.Add("E;P;tot;elektriciteit;bruto");
            // Gross electricity is index 0 of EP_tot_ci plus the production counted within the
            // functions. For example, 12000 and 3000 display as 15000.
            rij.Add((mResultaat.EP_tot_ci[0] + mResultaat.Productie.EP_pr_EP_el).ToString(0));
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Productie elektriciteit inbegrepen in functies");
            rij.Add("EP;pr;EPus;el");
            // Production is shown as a subtraction with a leading minus sign. Zero or a negative
            // value is shown as a plain "0" instead of a minus.
            if (mResultaat.Productie.EP_pr_EP_el > 0)
            {
                rij.Add("-" + mResultaat.Productie.EP_pr_EP_el.ToString(0));
            }
            else
            {
                rij.Add("0");
            }
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Productie elektriciteit niet inbegrepen in functies");
            rij.Add("EP;pr;nEPus;el");
            if (mResultaat.Productie.EP_pr_nEP_el > 0)
            {
                rij.Add("-" + mResultaat.Productie.EP_pr_nEP_el.ToString(0));
            }
            else
            {
                rij.Add("0");
            }
            Rapport.NieuweTabelRij(rij);

            rij = new List<string>();
            rij.Add("Totaal energiegebruik");
            rij.Add("E;P;tot");
            rij.Add(mResultaat.Totaal.ToString(0));
            Rapport.NieuweTabelRij(rij);
            // Bolds the label cell of the total energy use row.
            Rapport.MaakCelBold(0);

            // Written after the total row has been added, so it bolds the amount cell of that row,
            // not of the permitted-use row built next.
            Rapport.MaakCelBold(2);
            rij = new List<string>();
            rij.Add("Toelaatbaar energiegebruik");
            // The symbol suffix depends on mBestaandeBouw: "bb" for existing buildings, "nb"
            // otherwise.
            if (mBestaandeBouw)
            {
                rij.Add("E;P;adm;tot;bb");
            }
            else
            {
                rij.Add("E;P;adm;tot;nb");
            }
            rij.Add(mResultaat.Toelaatbar.ToString(0));
            Rapport.NieuweTabelRij(rij);

            // The energy index row exists only for existing buildings. EPC goes through
            // AfrondenNaarBovenMetTolerantie with two decimals and cTolerantie, and all three
            // cells are bold.
            if (mBestaandeBouw)
            {
                Rapport.LegeTabelRij();

                rij = new List<string>();
                rij.Add("Energie-index");
                rij.Add("EI");
                rij.Add((mResultaat.EPC).AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2));
                Rapport.NieuweTabelRij(rij);
                Rapport.MaakCelBold(0);
                Rapport.MaakCelBold(1);
                Rapport.MaakCelBold(2);
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Adds a two-column table with the CSJ code and the final label. No table is written when
        /// DefinitiefEnergielabel is null, empty or whitespace.
        /// </summary>
        private void MaakTabelDefinitiefEnergielabel(RegelgevingRapport Rapport)
        {
            if (!string.IsNullOrWhiteSpace(mResultaat.DefinitiefEnergielabel))
            {
                List<string> kopTabel = new List<string> { "CSJ-code", "label" };

                Rapport.NieuweTabel("Definitief Energielabel", kopTabel);

                List<string> rij = new List<string>();
                rij.Add(mResultaat.CSJ_Codering);
                rij.Add(mResultaat.DefinitiefEnergielabel);
                Rapport.NieuweTabelRij(rij);
                Rapport.MaakCelBold(1);

                Rapport.SluitTabel();
            }
        }


        /// <summary>
        /// Shows CO2 emission per energy carrier plus a total. BepaalCO2emissie returns the total
        /// and fills the per-carrier amounts. The table is left out when the total is zero or less.
        /// </summary>
        private void MaakTabelCO2(RegelgevingRapport Rapport)
        {
            double co2_elek, co2_aardgas, co2_warmte;
            double totaal = BepaalCO2emissie(out co2_aardgas, out co2_elek, out co2_warmte);

            if (totaal > 0)
            {
                List<string> kopTabel = new List<string> { "energiedrager\n ", "hoeveelheid\n[MJ]", "hoeveelheid\n ", "CO2-emissiecoëfficiënt\n[kg/MJ]", "CO2-uitstoot\n[kg]" };
                Rapport.NieuweTabel("CO2-emissie", kopTabel);

                // After each carrier row, rij is replaced with a fresh list so the next row starts
                // empty. The total row reuses the last fresh list.
                List<string> rij = new List<string>();
                if (co2_aardgas > 0)
                {
                    rij.Add("Aardgas");
                    rij.Add(mResultaat.EP_tot_ci[1].ToString(0));
                    // Gas volume is the MJ amount divided by 35.17 with "m³" appended, so 3517 MJ
                    // shows as "100 m³". Whether the row appears depends on co2_aardgas, not on
                    // the MJ amount.
                    rij.Add((mResultaat.EP_tot_ci[1] / 35.17).ToString(0) + " m³");
                    rij.Add(Tabel5_5.K_CO2(EnergiedragerEnum.Gas).ToString(4));
                    rij.Add(co2_aardgas.ToString(0));
                    Rapport.NieuweTabelRij(rij);
                    rij = new List<string>();
                }
                if (co2_elek > 0)
                {
                    rij.Add("Elektriciteit");
                    rij.Add(mResultaat.EP_tot_ci[0].ToString(0));
                    // The electricity quantity is the MJ amount divided by f_P_del for electricity
                    // from Tabel5_4, then by 3.6 to get kWh. For example, 7200 MJ with a factor of
                    // 2 gives 7200 / 2 / 3.6 = 1000 kWh.
                    rij.Add((mResultaat.EP_tot_ci[0] / Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit) / 3.6).ToString(0) + " kWh");
                    rij.Add(Tabel5_5.K_CO2(EnergiedragerEnum.Elektriciteit).ToString(4));
                    rij.Add(co2_elek.ToString(0));
                    Rapport.NieuweTabelRij(rij);
                    rij = new List<string>();
                }
                if (co2_warmte > 0)
                {
                    rij.Add("Externe warmtelevering");
                    rij.Add(mResultaat.EP_tot_ci[4].ToString(0));
                    // The heat delivery amount in MJ divided by 1000 is shown in GJ. The
                    // coefficient column uses four decimals.
                    rij.Add((mResultaat.EP_tot_ci[4] / 1000f).ToString(0) + " GJ");
                    rij.Add(Tabel5_5.K_CO2(EnergiedragerEnum.ExterneWarmteLevering).ToString(4));
                    rij.Add(co2_warmte.ToString(0));
                    Rapport.NieuweTabelRij(rij);
                    rij = new List<string>();
                }
                // The total row leaves the three middle columns blank and bolds the label and the
                // CO2 total.
                rij.Add(TOTAALNAAM);
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(totaal.ToString(0));
                Rapport.NieuweTabelRij(rij);
                Rapport.MaakCelBold(0);
                Rapport.MaakCelBold(4);

                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Shows the three BENG indicators, but only when mAgUtiliteit is zero or less.
        /// BepaalBengIndicatoren must also return true, otherwise no table is written. The
        /// requirement column is fixed text, not a computed value.
        /// </summary>
        private void MaakTabelBeng(RegelgevingRapport Rapport)
        {
            if (mAgUtiliteit <= 0)
            {
                double indicator1, indicator2, indicator3;
                if (BepaalBengIndicatoren(out indicator1, out indicator2, out indicator3))
                {
                    List<string> kopTabel = new List<string> { "indicator", " ", "waarde", "voorlopige eis" };
                    Rapport.NieuweTabel("BENG-indicatoren", kopTabel);

                    List<string> rij = new List<string>();
                    rij.Add("1  Energiebehoefte gebouw");
                    rij.Add(" ");
                    rij.Add(indicator1.ToString(2) + " kWh/m²");
                    rij.Add("25 kWh/m²");
                    Rapport.NieuweTabelRij(rij);
                    Rapport.MaakCelBold(0);

                    rij = new List<string>();
                    rij.Add("2  Primair energiegebruik");
                    rij.Add(" ");
                    rij.Add(indicator2.ToString(2) + " kWh/m²");
                    rij.Add("25 kWh/m²");
                    Rapport.NieuweTabelRij(rij);
                    Rapport.MaakCelBold(0);

                    rij = new List<string>();
                    rij.Add("3  Aandeel hernieuwbare energie");
                    rij.Add(" ");
                    // Indicator 3 is a percentage shown without decimals, while the first two use
                    // two decimals in kWh/m².
                    rij.Add(indicator3.ToString(0) + " %");
                    rij.Add("50 %");
                    Rapport.NieuweTabelRij(rij);
                    Rapport.MaakCelBold(0);

                    Rapport.SluitTabel();
                }
            }
        }

        /// <summary>
        /// Writes the pass/fail table: first EPC against the function requirement, then total
        /// energy use against the permitted use.
        /// </summary>
        private void MaakTabelConclusie(RegelgevingRapport Rapport)
        {
            // gegevens EP per gebouwfunctie
            List<string> kopTabel = new List<string> { "", "", "eis", "gehaald", "conclusie" };
            Rapport.NieuweTabel("Resultaten energieprestatie", kopTabel);
            List<string> rij = new List<string>();

            // When EPCfunctie is empty, a row of five blank cells is written so the table keeps
            // its layout.
            if (mResultaat.EPCfunctie != string.Empty)
            {
                rij.Add(mResultaat.EPCfunctie);
                rij.Add(" ");
                rij.Add(mResultaat.EPCeis.ToString(2));
                rij.Add((mResultaat.EPC).AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2));
                // The verdict compares the unrounded EPC with EPCeis. The shown value is rounded
                // upward through AfrondenNaarBovenMetTolerantie, so the displayed figure can
                // differ slightly from the one tested.
                if (mResultaat.EPC <= mResultaat.EPCeis)
                {
                    rij.Add("voldoet");
                }
                else
                {
                    rij.Add("voldoet niet");
                }
            }
            else
            {
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(" ");
            }
            Rapport.NieuweTabelRij(rij);
            Rapport.LegeTabelRij();

            // gegevens EP totaal
            rij = new List<string>();
            rij.Add("E;P;tot / E;P;adm;tot;nb");
            rij.Add(" ");
            rij.Add("1.00");
            // The ratio of total to permitted use is shown against the fixed requirement "1.00".
            // The verdict compares the two unrounded amounts directly, not the rounded ratio.
            rij.Add((mResultaat.Totaal / mResultaat.Toelaatbar).AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2));
            if (mResultaat.Totaal <= mResultaat.Toelaatbar)
            {
                rij.Add("voldoet");
            }
            else
            {
                rij.Add("voldoet niet");
            }
            Rapport.NieuweTabelRij(rij);
            Rapport.MaakCelBold(3);

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes a single row with the building's name, variant, years and dimensions in metres to
        /// two decimals.
        /// </summary>
        private void MaakTabelGebouwgegevens(RegelgevingRapport Rapport, EPGResultaatGebouw Gebouw)
        {
            List<string> kopTabel = new List<string> { "\nnaam\n ", "uitvoerings-\nvariant\n ", "\nbouwjaar\n " };
            // The renovation year column is added to both header and row under the same condition,
            // Renovatiejaar > 0, so cells stay aligned with the columns.
            if (Gebouw.Renovatiejaar > 0)
            {
                kopTabel.Add("\nrenovatiejaar\n ");
            }
            kopTabel.Add("\nlengte\n[m]");
            kopTabel.Add("\nbreedte\n[m]");
            kopTabel.Add("\nhoogte\n[m]");
            Rapport.NieuweTabel("Gebouwgegevens", kopTabel);

            List<string> rij = new List<string>();
            rij.Add(Gebouw.Naam);
            rij.Add(Gebouw.Uitvoering);
            // A building year of zero or less is shown as a blank cell.
            rij.Add(Gebouw.Bouwjaar > 0 ? Gebouw.Bouwjaar.ToString() : " ");
            if (Gebouw.Renovatiejaar > 0)
            {
                rij.Add(Gebouw.Renovatiejaar.ToString());
            }
            rij.Add(Gebouw.Lengte.ToString(2));
            rij.Add(Gebouw.Breedte.ToString(2));
            rij.Add(Gebouw.Hoogte.ToString(2));
            Rapport.NieuweTabelRij(rij);

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Lists climate zones sorted by name. Each zone has a heading row, then one row per
        /// installation with the first cell left blank.
        /// </summary>
        private void MaakTabelKlimatiseringszones(RegelgevingRapport Rapport, List<EPGResultaatKlimatiseringszone> Klimatiseringszones)
        {
            List<string> kopTabel = new List<string> { "naam\n ", "installatie\nsysteem", "type\n " };
            Rapport.NieuweTabel("Klimatiseringszones", kopTabel);

            foreach (EPGResultaatKlimatiseringszone zone in Klimatiseringszones.OrderBy(x => x.Naam))
            {
                Rapport.NieuweTabelRij(zone.Naam);

                foreach (EPGResultaatInstallatie inst in zone.Installaties)
                {
                    List<string> rij = new List<string>();
                    rij.Add(" ");
                    rij.Add(inst.Naam);
                    rij.Add(inst.Type);
                    Rapport.NieuweTabelRij(rij);
                }
            }

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes rekenzones grouped by climate zone, with a row per function area below each
        /// rekenzone, and sums areas for a final total row. The totals Ag, Ag_incl and Als are
        /// collected from the function rows only, not from the rekenzone rows.
        /// </summary>
        private void MaakTabelRekenzones(RegelgevingRapport Rapport, List<EPGResultaatKlimatiseringszone> Klimatiseringszones)
        {
            double Ag = 0, Ag_incl = 0, Als = 0;
            List<string> kopTabel = new List<string> { "naam\n ", "Ag\n[m²]", "Ag incl\n[m²]", "Als\n[m²]", "qv;10;spec\n[dm³/(s∙m²)]", "eigen\nwaarde", "bouwtype\n ", "D\n[kJ/(m²∙K)]", "C\n[kJ/K]" };
            Rapport.NieuweTabel("Rekenzones", kopTabel);

            foreach (EPGResultaatKlimatiseringszone zone in Klimatiseringszones.OrderBy(x => x.Naam))
            {
                Rapport.NieuweTabelRij(zone.Naam);
                Rapport.MaakCelBold(0);

                foreach (Guid id in zone.RekenzoneIds)
                {
                    // Rekenzones are looked up in mRekenzones by the ids the climate zone lists,
                    // in the order the list gives.
                    EPGRekenzone rz = mRekenzones[id];
                    List<string> rij = new List<string>();
                    rij.Add("  " + rz.Naam);
                    // When mEzie is set, the usable area is followed by the moderately heated
                    // fraction for this rekenzone from BepaalFractieMatigVerwarmd, in parentheses.
                    if (mEzie)
                    {
                        rij.Add($"{rz.Gebruiksoppervlakte.ToStringOpp()} ({BepaalFractieMatigVerwarmd(id)})");
                    }
                    else
                    {
                        rij.Add(rz.Gebruiksoppervlakte.ToStringOpp());
                    }
                    rij.Add(" ");
                    rij.Add(" ");
                    rij.Add(rz.q_v10_spec.ToString(3));
                    rij.Add(rz.q_v10_spec_eigen.ToStringNL());
                    // An unknown building type is shown as a blank cell instead of its text.
                    if (rz.Bouwtype != Bouwtype.OnbekendeBouwtype)
                    {
                        rij.Add(rz.Bouwtype.ToStringNL());
                    }
                    else
                    {
                        rij.Add(" ");
                    }
                    rij.Add(rz.D_m.ToString(0));
                    rij.Add(rz.C_m.ToString(0));
                    Rapport.NieuweTabelRij(rij);

                    foreach (EPGResultaatGebruiksfunctie func in rz.Gebruiksfuncties)
                    {
                        Ag += func.Gebruiksoppervlakte;

                        Als += func.Verliesoppervlakte;

                        Rapport.NieuweTabelRij("    " + func.Naam);
                        rij = new List<string>();

                        rij.Add(" ");
                        rij.Add(func.Gebruiksoppervlakte.ToStringOpp());
                        // A negative GebruiksoppervlakteIncl is shown as "-" and left out of
                        // Ag_incl. Only values of zero or more add to that total.
                        if (func.GebruiksoppervlakteIncl < 0)
                        {
                            rij.Add("-");
                        }
                        else
                        {
                            Ag_incl += func.GebruiksoppervlakteIncl;
                            rij.Add(func.GebruiksoppervlakteIncl.ToStringOpp());
                        }
                        rij.Add(func.Verliesoppervlakte.ToStringOpp());
                        rij.Add(" ");
                        rij.Add(" ");
                        rij.Add(" ");
                        rij.Add(" ");
                        rij.Add(" ");
                        Rapport.NieuweTabelRij(rij);
                    }
                }
            }

            // The total row appears only when both summed Ag and Als are greater than zero. It
            // fills seven of the nine columns and bolds the label and the three area sums.
            if (Ag > 0 && Als > 0)
            {
                List<string> rij = new List<string>();
                rij.Add("totaal");
                rij.Add(Ag.ToStringOpp());
                rij.Add(Ag_incl.ToStringOpp());
                rij.Add(Als.ToStringOpp());
                rij.Add(" ");
                rij.Add(" ");
                rij.Add(" ");
                Rapport.NieuweTabelRij(rij);
                Rapport.MaakCelBold(0);
                Rapport.MaakCelBold(1);
                Rapport.MaakCelBold(2);
                Rapport.MaakCelBold(3);
            }

            Rapport.SluitTabel();
        }

        /// <summary>
        /// Lists the envelope of each rekenzone: floors, constructions and daylight openings, each
        /// sorted by name. The rows come from MaakTabelRijVloer, MaakTabelRijConstructie and
        /// MaakTabelRijDaglichtopening. Per rekenzone, four summary lines give the summed areas.
        /// </summary>
        private void MaakTabelSchillen(RegelgevingRapport Rapport, List<EPGResultaatKlimatiseringszone> Klimatiseringszones)
        {
            List<string> kopTabel = new List<string> { "\nnaam\n ", "oriëntatie /\nbegrenzing\n ", "A\n(Akoz)\n[m²]", "\nRc\n[(m²∙K)/W]", "U\n(Ugl/Ufr)\n[W/(m²∙K)]", "\ng;gl\n ", "\nhelling\n[°]", "situatie\nbescha-\nduwing", "besch.\nred. fact.\nwarmte", "besch.\nred. fact.\nkoude", "\nzonwering\n " };
            Rapport.NieuweTabel("Schillen", kopTabel);

            foreach (EPGResultaatKlimatiseringszone zone in Klimatiseringszones.OrderBy(x => x.Naam))
            {
                foreach (Guid id in zone.RekenzoneIds)
                {
                    EPGRekenzone rz = mRekenzones[id];
                    Rapport.LegeTabelRij();
                    Rapport.NieuweTabelRij(rz.Naam);
                    Rapport.MaakCelBold(0);

                    // The sums are reset for every rekenzone, so each summary covers only that
                    // zone's own elements.
                    double Atanv = 0;
                    double Aconstr = 0;
                    double Akoz = 0;
                    double Aglas = 0;
                    foreach (EPGVloer vloer in rz.Vloeren.OrderBy(x => x.Naam))
                    {
                        // Floor area per floor is Amidden plus Arand. For example, 40 and 12 add
                        // 52 m² to the floor total.
                        Atanv += vloer.Amidden + vloer.Arand;
                        MaakTabelRijVloer(Rapport, vloer);
                    }
                    foreach (EPGConstructie aconstructie in rz.Constructies.OrderBy(x => x.Naam))
                    {
                        Aconstr += aconstructie.A;
                        MaakTabelRijConstructie(Rapport, aconstructie);
                    }
                    foreach (EPGDaglichtopening opening in rz.Daglichtopeningen.OrderBy(x => x.Naam))
                    {
                        Akoz += opening.A_w;
                        // Openings add A_w to the frame total and A_gl to the glass total.
                        Aglas += opening.A_gl;
                        MaakTabelRijDaglichtopening(Rapport, opening);
                    }
                    Rapport.NieuweTabelRij("  totaal vloeroppervlak = " + Atanv.ToString(2) + " m²");
                    Rapport.NieuweTabelRij("  totaal constructieoppervlak = " + Aconstr.ToString(2) + " m²");
                    Rapport.NieuweTabelRij("  totaal kozijnoppervlak = " + Akoz.ToString(2) + " m²");
                    Rapport.NieuweTabelRij("  totaal glasoppervlak = " + Aglas.ToString(2) + " m²");

                    // When the rekenzone has an AOR, its floors, constructions and openings are
                    // listed under an "Onverwarmde zone" heading. They are not included in the
                    // sums above.
                    if (rz.AOR != null)
                    {
                        Rapport.LegeTabelRij();
                        Rapport.NieuweTabelRij("Onverwarmde zone");
                        Rapport.MaakCelBold(0);
                        foreach (EPGVloer vloer in rz.AOR.Vloeren.OrderBy(x => x.Naam))
                        {
                            MaakTabelRijVloer(Rapport, vloer);
                        }
                        foreach (EPGConstructie aconstructie in rz.AOR.Constructies.OrderBy(x => x.Naam))
                        {
                            MaakTabelRijConstructie(Rapport, aconstructie);
                        }
                        foreach (EPGDaglichtopening opening in rz.AOR.Daglichtopeningen.OrderBy(x => x.Naam))
                        {
                            MaakTabelRijDaglichtopening(Rapport, opening);
                        }
                    }
                }
            }

            Rapport.SluitTabel();
        }

        #endregion
    }
}

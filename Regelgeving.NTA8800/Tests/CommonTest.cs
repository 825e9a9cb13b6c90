/*
 * Runs NTA 8800 building calculations in tests and writes their results as semicolon-separated
 * text files, plus a PDF report and an array assertion helper. WriteHeaders creates a file that
 * holds only a label column. CalculateAndAddResults calculates one building, reads that file back
 * and rewrites it with one value appended to every row. AddEmptyColumn appends an empty field to
 * every row. These three methods rely on the exact same row layout, so a row added to one must be
 * added at the same position in the others. SaveResults writes a self-contained label;value file
 * for one climate zone and one calculation zone, using the same row order as the non-MWA header
 * layout.
 */
namespace Regelgeving.NTA8800.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using DhGebouwModel;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Regelgeving.CommonData;
    using Regelgeving.NTA8800Data;
    using Regelgeving.Rapportage;
    using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;

    /// <summary>
    /// All members are static and no instance state exists. The only shared data are the base
    /// directory, the month names and the implicit row layout that the writers and readers of the
    /// CSV files must agree on.
    /// </summary>
    public class CommonTest
    {
        #region Constant and Readonly Fields
        
        /// <summary>
        /// Every generated file is placed directly in this directory by plain string concatenation,
        /// so FileName and Description must be valid file names without an extension.
        /// File.OpenWrite does not create folders, so the directory must already exist or opening
        /// throws.
        /// </summary>
        private const string cBasePath = @"C:\Temp\GALTANEXTesten\";

        /// <summary>
        /// WriteMonthHeaders writes these twelve names as the first field of the twelve rows of
        /// each monthly block. AddMonthResults fills exactly twelve rows per block from the same
        /// layout, so the count here and the count of values per block must stay equal.
        /// </summary>
        private static readonly string[] cMonths = {
            "januari", "februari", "maart", "april", "mei", "juni", "juli", "augustus", 
            "september", "oktober", "november", "december"
        };
        #endregion

        /// <summary>
        /// Compares two arrays element by element with an absolute tolerance. For example, Expected
        /// 10.0, Actual 10.04 and Delta 0.05 passes, while Actual 10.06 fails. When the lengths
        /// differ, no assertion runs at all and the method returns normally.
        /// </summary>
        internal static void CheckResults(double[] Expected, double[] Actual, double Delta)
        {
            if (Expected.Length == Actual.Length)
            {
                for (int i = 0; i < Expected.Length; i++)
                {
                    // Fails the test at the first index where the absolute difference exceeds
                    // Delta, so later elements are not checked after a failure.
                    Assert.AreEqual(Expected[i], Actual[i], Delta);
                }
            }
        }

        /// <summary>
        /// Builds a PDF report for an NTA8800Building and saves it. Version is passed unchanged to
        /// the report generator.
        /// </summary>
        internal static void SaveReport(NTA8800Building Building, int Version = 1, string FilePath = null)
        {
            if (FilePath == null)
            {
                // Without an explicit path, the building's Description becomes the file name, for
                // example Description "Woning A" gives cBasePath + "Woning A.pdf".
                FilePath = cBasePath + Building.Description + ".pdf";
            }

            var rapport = new RegelgevingRapport();
            var report = new Report();

            // The report generator fills the RegelgevingRapport from the building first, and only
            // then is that same object saved. The two steps must stay in this order.
            report.GeneratePdfReport(rapport, Building, Version);

            rapport.OpslaanAlsPdf(FilePath);
        }

        #region File results
		
		/// <summary>
		/// Writes the results of one building as label;value rows, taking zone-specific values from
		/// ClimateZones[ClimateIndex] and its CalculationZones[ZoneIndex]. Some rows still sum over
		/// all zones, such as "Q bron". When SW is null, a new file named after FileName (or the
		/// Description) is created and closed again. Otherwise the caller's writer is used and left
		/// open. The return value is the created path, or an empty string when the caller supplied
		/// SW.
		/// </summary>
		public static string SaveResults(NTA8800Building Building, int Version = 1, string FileName = null, int ClimateIndex = 0, int ZoneIndex = 0, StreamWriter SW = null)
        {
            // Both indexes are used directly, so an index outside the list throws before anything
            // is written.
            var cz = Building.ClimateZones[ClimateIndex];
            var cal_zone = cz.CalculationZones[ZoneIndex];

            string FilePath = string.Empty;
            FileStream FS = null;
            // Only in this branch does the method own the stream. FS stays null otherwise, which
            // the close logic at the end relies on to leave a caller's writer open.
            if (SW == null)
            {
                FilePath = cBasePath + (FileName != null ? FileName : Building.Description) + ".csv";
                // File.OpenWrite does not truncate an existing file. Deleting it first ensures
                // that a shorter new output cannot leave the tail of an older file behind.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }

                FS = File.OpenWrite(FilePath);
                SW = new StreamWriter(FS);
            }

            // Primary energy for the biomass carriers is each carrier's yearly sum multiplied by
            // its delivered-energy factor from Table5_2. Carriers absent from E_EPus are filtered
            // out by the where clause, so with none present the result is 0 instead of a
            // missing-key exception.
            var E_EPus_bio = (from bio in new List<EnergyCarrierEnum> { EnergyCarrierEnum.Biomass, EnergyCarrierEnum.BiomassF, EnergyCarrierEnum.BiomassM }
                              where Building.Results.E_EPus.ContainsKey(bio)
                              select Building.Results.E_EPus[bio].Sum() * Table5_2.f_P_del(bio)).Sum();
            // Same carriers and same filtering as above, but the plain yearly energy without the
            // factor. This feeds the second, unweighted block of carrier rows.
            var epus_bio = (from bio in new List<EnergyCarrierEnum> { EnergyCarrierEnum.Biomass, EnergyCarrierEnum.BiomassF, EnergyCarrierEnum.BiomassM }
                            where Building.Results.E_EPus.ContainsKey(bio)
                            select Building.Results.E_EPus[bio].Sum()).Sum();

            // External heat is weighted with the building's own factor f_P_del_dhA, while district
            // heat uses the table factor. For example, ExtHeat 1000 with f_P_del_dhA 0.8 plus
            // DistrHeat 500 with a table factor of 1.2 gives 800 + 600 = 1400.
            var E_EPus_hwarmte = (from hwarmte in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtHeat, EnergyCarrierEnum.DistrHeat }
                                  where Building.Results.E_EPus.ContainsKey(hwarmte)
                                  select Building.Results.E_EPus[hwarmte].Sum() * (hwarmte == EnergyCarrierEnum.ExtHeat ? Building.f_P_del_dhA : Table5_2.f_P_del(hwarmte))).Sum();
            var epus_hwarmte = (from hwarmte in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtHeat, EnergyCarrierEnum.DistrHeat }
                                where Building.Results.E_EPus.ContainsKey(hwarmte)
                                select Building.Results.E_EPus[hwarmte].Sum()).Sum();

            // Cold carriers follow the same pattern as biomass: table factor per carrier, with
            // carriers that are absent skipped.
            var E_EPus_kou = (from koud in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtCold, EnergyCarrierEnum.DistrCold }
                              where Building.Results.E_EPus.ContainsKey(koud)
                              select Building.Results.E_EPus[koud].Sum() * Table5_2.f_P_del(koud)).Sum();
            var epus_kou = (from koud in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtCold, EnergyCarrierEnum.DistrCold }
                            where Building.Results.E_EPus.ContainsKey(koud)
                            select Building.Results.E_EPus[koud].Sum()).Sum();

            // PV, PVT and CHP output are taken only from the first production entry of the
            // selected climate zone. Both stay 0 when that zone has no production entries.
            var e_pv = 0.0;
            var e_wkk = 0.0;
            if (cz.Production.Count > 0)
            {
                e_pv = cz.Production[0].E_el_PV_out.Sum() + cz.Production[0].E_el_PVT_out.Sum();
                e_wkk = cz.Production[0].E_el_chp_out.Sum();
            }

            #region Main results

            // These two empty rows correspond to the first two rows that WriteHeaders writes, so
            // the "datum" row sits at the same row index in both layouts.
            SW.WriteLine();
            SW.WriteLine();
            // ToShortDateString follows the current culture, so the date text differs between
            // machines with different regional settings.
            SW.WriteLine("datum;{0}", DateTime.Now.ToShortDateString());
            // Description is a string, so the F2 format specifier has no effect and the text is
            // written as is.
            SW.WriteLine("testnaam;{0:F2}", Building.Description);
            SW.WriteLine("EweHCndventsysC1;{0:F2}", Building.Results.Ewe_HC_nd_ventsysC1);
            SW.WriteLine("EwePTot;{0:F2}", Building.Results.Ewe_PTot);
            SW.WriteLine("RERPrenTot;{0:F2}", Building.Results.RER_PrenTot);
            SW.WriteLine("EPV (QHndnet);{0:F2}", Building.Results.E_H_nd);
            SW.WriteLine("EwePrenTot;{0:F2}", Building.Results.Ewe_PrenTot);
            SW.WriteLine("QHCndBeng;{0:F4}", Building.Results.Q_HC_nd_ventsysC1);
            SW.WriteLine("EPTot;{0:F4}", Building.Results.E_PTot.Sum());
            SW.WriteLine("EPrenTot;{0:F4}", Building.Results.E_Pren_Tot);
            SW.WriteLine("Ag;{0:F2}", Building.Results.A_g_tot);
            SW.WriteLine("Als;{0:F2}", Building.A_ls);
            SW.WriteLine("CO2 totaal;{0:F4}", Building.Results.CO2_Tot.Sum());
            // F0 writes Standard with no decimal places.
            SW.WriteLine("Standaard;{0:F0}", Building.Results.Standard);

            SW.WriteLine();
            // Net electricity is delivered electricity minus own PV/PVT and CHP output, then
            // weighted. For example, 5000 - (1200 + 300) = 3500, multiplied by the electricity
            // factor. The Electricity key is read without a ContainsKey check, so E_EPus must
            // contain it or a KeyNotFoundException is thrown.
            SW.WriteLine("E elek;{0:F4}", ((Building.Results.E_EPus[EnergyCarrierEnum.Electricity].Sum() - (e_pv + e_wkk)) * Table5_2.f_P_del(EnergyCarrierEnum.Electricity)));
            // Gas is optional. When it is missing, a 0 row is written so the number of rows stays
            // the same as in the header layout.
            if (Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Gas))
            {
                SW.WriteLine("E gas;{0:F4}", Building.Results.E_EPus[EnergyCarrierEnum.Gas].Sum() * Table5_2.f_P_del(EnergyCarrierEnum.Gas));
            }
            else
            {
                SW.WriteLine("E gas;{0:F4}", 0);
            }
            SW.WriteLine("E biomassa;{0:F4}", E_EPus_bio);
            SW.WriteLine("E externe warmte;{0:F4}", E_EPus_hwarmte);
            SW.WriteLine("E externe koude;{0:F4}", E_EPus_kou);

            SW.WriteLine();
            SW.WriteLine();
            // Second carrier block: the same quantities as above without the primary-energy
            // factors, in the same row order.
            SW.WriteLine("E elek;{0:F4}", (Building.Results.E_EPus[EnergyCarrierEnum.Electricity].Sum() - (e_pv + e_wkk)));
            if (Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Gas))
            {
                SW.WriteLine("E gas;{0:F4}", Building.Results.E_EPus[EnergyCarrierEnum.Gas].Sum());
            }
            else
            {
                SW.WriteLine("E gas;{0:F4}", 0);
            }
            SW.WriteLine("E biomassa;{0:F4}", epus_bio);
            SW.WriteLine("E externe warmte;{0:F4}", epus_hwarmte);
            SW.WriteLine("E externe koude;{0:F4}", epus_kou);

            SW.WriteLine();
            SW.WriteLine("TO juli");
            // An empty TO_jul writes 0 for every orientation. A non-empty one must contain all
            // eight orientation keys, because each is indexed directly.
            SW.WriteLine("N;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.N] : 0);
            SW.WriteLine("NO;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.NO] : 0);
            SW.WriteLine("O;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.O] : 0);
            SW.WriteLine("ZO;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.ZO] : 0);
            SW.WriteLine("Z;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.Z] : 0);
            SW.WriteLine("ZW;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.ZW] : 0);
            SW.WriteLine("W;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.W] : 0);
            SW.WriteLine("NW;{0:F2}", cal_zone.TO_jul.Count > 0 ? cal_zone.TO_jul[OrientatieEnum.NW] : 0);

            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine("E tot;{0:F4}", Building.Results.E_Tot.Sum());
            // The first heating generator's yearly input is multiplied by NumberOfSystems.
            // Generators[0] is indexed without a check, so the zone must have at least one heating
            // generator.
            SW.WriteLine("E H1;{0:F4}", cz.HeatingInput.Generators[0].E_gen_in.Sum() * cz.HeatingInput.NumberOfSystems);
            // A zone without a second heating generator still gets an "E H2" row with 0, keeping
            // the row count fixed.
            if (cz.HeatingInput.Generators.Count > 1)
            {
                SW.WriteLine("E H2;{0:F4}", cz.HeatingInput.Generators[1].E_gen_in.Sum() * cz.HeatingInput.NumberOfSystems);
            }
            else
            {
                SW.WriteLine("E H2;{0:F4}", 0);
            }
            // E_ci is a dictionary whose values are sequences of numbers. The result is the sum of
            // all their element sums, over every key.
            SW.WriteLine("E V;{0:F4}", cal_zone.Ventilation.E_ci.Values.Sum(x => x.Sum()));
            SW.WriteLine("E L;{0:F4}", cal_zone.Lighting.E_ci.Values.Sum(x => x.Sum()));
            // Cooling generators are optional. Each of the two rows falls back to 0, so there are
            // always exactly two cooling rows.
            if (cz.CoolingInput.Generators.Count > 0)
            {
                SW.WriteLine("E C1;{0:F4}", cz.CoolingInput.Generators[0].E_gen_in.Sum());
            }
            else
            {
                SW.WriteLine("E C1;{0:F4}", 0);
            }
            if (cz.CoolingInput.Generators.Count > 1)
            {
                SW.WriteLine("E C2;{0:F4}", cz.CoolingInput.Generators[1].E_gen_in.Sum());
            }
            else
            {
                SW.WriteLine("E C2;{0:F4}", 0);
            }
            SW.WriteLine("E W;{0:F4}", Building.HotWater.E_ci.Values.Sum(x => x.Sum()));
            SW.WriteLine("E hum;{0:F4}", cal_zone.Humidification.E_H_hum);
            SW.WriteLine("W aux;{0:F4}", Building.Results.W_aux_tot.Sum());
            // The "Q bron" row exists only from Version 3 on. WriteHeaders and
            // CalculateAndAddResults use the same cutoff, so files line up only when all of them
            // are called with matching Version values.
            if (Version >= 3)
            {
                // Unlike most rows here, this sums over every climate zone of the building, not
                // only the selected one.
                SW.WriteLine("Q bron;{0:F4}", Building.ClimateZones.Sum(z => z.HeatingInput.Generators.Sum(g => g.Q_HD_hp_in_bron.Sum())));
            }
            SW.WriteLine("E PV;{0:F4}", e_pv);
            SW.WriteLine("E WKK;{0:F4}", e_wkk);

            #endregion

            SW.WriteLine();
            SW.WriteLine();

            #region Building results

            // Sums the input of all heating generators of the selected zone without multiplying by
            // NumberOfSystems. This differs from "E H1" above.
            SW.WriteLine("QHgenin;{0:F4}", cz.HeatingInput.Generators.Sum(x => x.E_gen_in.Sum()));
            SW.WriteLine("QHnodin;{0:F4}", cal_zone.Heating.Q_nod_input.Sum());
            SW.WriteLine("QHdisin;{0:F4}", cal_zone.Heating.Q_dis_in.Sum());
            SW.WriteLine("QHemin;{0:F4}", cal_zone.Heating.Q_em_in.Sum());
            SW.WriteLine("QHnd;{0:F4}", cal_zone.Heating.Q_nd.Sum());
            SW.WriteLine("QHnd zonder QintHC;{0:F4}", cal_zone.Heating.Q_nd_net.Sum());

            SW.WriteLine();

            SW.WriteLine("QHemls;{0:F4}", cal_zone.Heating.Q_em_ls.Sum());
            SW.WriteLine("QHdisls;{0:F4}", cal_zone.Heating.Q_dis_ls.Sum());
            SW.WriteLine("QHlsrbl;{0:F4}", cal_zone.Heating.Q_ls_rbl.Sum());
            SW.WriteLine("QHAHUinreq;{0:F4}", cal_zone.Ventilation.Heating.Q_AHU_in_req.Sum());
            SW.WriteLine("QHdisauxrvd;{0:F4}", cal_zone.Heating.Q_dis_aux_rvd.Sum());

            SW.WriteLine();
            SW.WriteLine();

            SW.WriteLine("QCgenin;{0:F4}", cz.CoolingInput.Generators.Sum(x => x.E_gen_in.Sum()));
            SW.WriteLine("QCnodin;{0:F4}", cal_zone.Cooling.Q_nod_input.Sum());
            SW.WriteLine("QCdisin;{0:F4}", cal_zone.Cooling.Q_dis_in.Sum());
            SW.WriteLine("QCemin;{0:F4}", cal_zone.Cooling.Q_em_in.Sum());
            SW.WriteLine("QCnd;{0:F4}", cal_zone.Cooling.Q_nd.Sum());
            SW.WriteLine("QCnd zonder QintHC;{0:F4}", cal_zone.Cooling.Q_nd_excl_ls_rbl.Sum());

            SW.WriteLine();

            SW.WriteLine("QCemls;{0:F4}", cal_zone.Cooling.Q_em_ls.Sum());
            SW.WriteLine("QCdisls;{0:F4}", cal_zone.Cooling.Q_dis_ls.Sum());
            SW.WriteLine("QCdisrbl;{0:F4}", cal_zone.Cooling.Q_dis_ls_rbl.Sum());
            SW.WriteLine("QCAHUinreq;{0:F4}", cal_zone.Ventilation.Cooling.Q_AHU_in_req.Sum());
            SW.WriteLine("QCdisauxrvd;{0:F4}", cal_zone.Cooling.Q_dis_aux_rvd.Sum());

            SW.WriteLine();
            SW.WriteLine();

            SW.WriteLine("QWgenin;{0:F4}", Building.HotWater.Result_Q_W_gen_in);
            SW.WriteLine("QWnodin;{0:F4}", Building.HotWater.Result_Q_W_nod_in);
            SW.WriteLine("QWdisin;{0:F4}", Building.HotWater.Result_Q_W_dis_in);
            SW.WriteLine("QWemin;{0:F4}", Building.HotWater.Result_Q_W_em_in);
            SW.WriteLine("QWnd;{0:F4}", Building.HotWater.Result_Q_W_nd);

            SW.WriteLine();

            SW.WriteLine("QWrcd;{0:F4}", Building.HotWater.Result_Q_W_rcd);
            SW.WriteLine("QWemls;{0:F4}", Building.HotWater.Result_Q_W_em_ls);
            SW.WriteLine("QWstols;{0:F4}", Building.HotWater.Result_Q_W_sto_ls);
            SW.WriteLine("QWdisls;{0:F4}", Building.HotWater.Result_Q_W_dis_ls);
            SW.WriteLine("QWrenprac;{0:F4}", Building.HotWater.Result_Q_W_ren_prac);
            SW.WriteLine("QWlsrbl;{0:F4}", Building.HotWater.Result_Q_W_ls_rbl);

            SW.WriteLine();
            SW.WriteLine();

            SW.WriteLine("WHaux;{0:F4}", cal_zone.Heating.W_aux.Sum());
            SW.WriteLine("WCaux;{0:F4}", cal_zone.Cooling.W_aux.Sum());
            SW.WriteLine("WWaux;{0:F4}", Building.HotWater.W_aux.Sum());
            SW.WriteLine();

            SW.WriteLine("T stook;{0:F4}", cal_zone.Heating.Theta_stook_koel);
            SW.WriteLine("T koel;{0:F4}", cal_zone.Cooling.Theta_stook_koel);

            #endregion

            // Each call writes an empty row, the title and one row per array element. The header
            // layout uses the same titles in the same order, so the blocks line up row for row.
            WriteMonthResults(SW, "QHnd", cal_zone.Heating.Q_nd);
            WriteMonthResults(SW, "QHnd * excl lsrbl", cal_zone.Heating.Q_nd_excl_ls_rbl);
            WriteMonthResults(SW, "QHtr", cal_zone.Heating.Q_tr);
            WriteMonthResults(SW, "QHve", cal_zone.Heating.Q_ve);
            WriteMonthResults(SW, "QHint", cal_zone.Q_int_dir);
            WriteMonthResults(SW, "QHsol", cal_zone.Heating.Q_sol);
            WriteMonthResults(SW, "HHtrans", cal_zone.Transmission.H_trans);
            WriteMonthResults(SW, "HHvent", cal_zone.Heating.H_ve);
            // Temperatures go through the same writer as energies. Only CalculateAndAddResults
            // treats them differently, taking the maximum over zones instead of the sum.
            WriteMonthResults(SW, "ThetaintcalcH", cal_zone.Heating.Theta_int_calc);
            WriteMonthResults(SW, "QHemin", cal_zone.Heating.Q_em_in);
            WriteMonthResults(SW, "QHdisin", cal_zone.Heating.Q_dis_in);
            WriteMonthResults(SW, "QHnodin", cal_zone.Heating.Q_nod_input);
            // Generators[0] is again indexed directly, so a heating generator must be present.
            WriteMonthResults(SW, "QHgen1in", cz.HeatingInput.Generators[0].E_gen_in);
            if (cz.HeatingInput.Generators.Count > 1)
            {
                WriteMonthResults(SW, "QHgen2in", cz.HeatingInput.Generators[1].E_gen_in);
            }
            else
            {
                // A zero array of length 12 keeps the block at the same size as a real monthly
                // result when there is no second generator.
                WriteMonthResults(SW, "QHgen2in", new double[12]);
            }

            // These ten empty rows have counterparts in WriteHeaders and CalculateAndAddResults.
            // Changing their number here without changing it there shifts all following rows.
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();

            WriteMonthResults(SW, "QCnd", cal_zone.Cooling.Q_nd);
            WriteMonthResults(SW, "QCnd * excl lsrbl", cal_zone.Cooling.Q_nd_excl_ls_rbl);
            WriteMonthResults(SW, "QCint", cal_zone.Q_int_dir);
            WriteMonthResults(SW, "QCsol", cal_zone.Cooling.Q_sol);
            WriteMonthResults(SW, "QCtr", cal_zone.Cooling.Q_tr);
            WriteMonthResults(SW, "QCve", cal_zone.Cooling.Q_ve);
            WriteMonthResults(SW, "HCtrans", cal_zone.Transmission.H_trans);
            WriteMonthResults(SW, "HCvent", cal_zone.Cooling.H_ve);
            WriteMonthResults(SW, "ThetaintcalcC", cal_zone.Cooling.Theta_int_calc);

            SW.WriteLine();
            SW.WriteLine();

            // The heating auxiliary energy is split into emission, distribution and per-generator
            // parts. The generator part again requires Generators[0].
            SW.WriteLine("WHemaux;{0:F4}", cal_zone.Heating.W_em_aux.Sum());
            SW.WriteLine("WHdisaux;{0:F4}", cal_zone.Heating.W_dis_aux.Sum());
            SW.WriteLine("WHgenaux1;{0:F4}", cz.HeatingInput.Generators[0].W_gen_aux.Sum());
            if (cz.HeatingInput.Generators.Count > 1)
            {
                SW.WriteLine("WHgenaux2;{0:F4}", cz.HeatingInput.Generators[1].W_gen_aux.Sum());
            }
            else
            {
                // The fallback is the literal "0" without decimals, unlike the formatted 0 rows
                // elsewhere.
                SW.WriteLine("WHgenaux2;0");
            }

            SW.WriteLine();
            SW.WriteLine("WCemaux;{0:F4}", cal_zone.Cooling.W_em_aux.Sum());
            SW.WriteLine("WCdisaux;{0:F4}", cal_zone.Cooling.W_dis_aux.Sum());
            SW.WriteLine("WCgenaux;{0:F4}", cal_zone.Cooling.W_gen_aux.Sum());
            SW.WriteLine();
            // The four hot-water auxiliary rows are always written as the constant 0.
            SW.WriteLine("WWauxngen;0");
            SW.WriteLine("WWstoaux;0");
            SW.WriteLine("WWauxgen;0");
            SW.WriteLine("WWauxsol;0");
            SW.WriteLine();
            SW.WriteLine();
            
            // Annual heating and cooling need for the ventsys C1 variant, written under the plain
            // "QHnd"/"QCnd" labels.
            SW.WriteLine("QHnd;{0:F4}", cal_zone.Heating.Q_nd_ventsys_C1.Sum());
            SW.WriteLine("QCnd;{0:F4}", cal_zone.Cooling.Q_nd_ventsys_C1.Sum());

            // Eleven empty rows that match those in WriteHeaders and CalculateAndAddResults.
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();

            // q_V_eff is indexed by three AirFlowType keys. Each must be present in the zone's
            // heating ventilation data or the indexer throws.
            WriteMonthResults(SW, "qveffleain", cal_zone.Ventilation.Heating.q_V_eff[AirFlowType.fVentCool].q_V);
            WriteMonthResults(SW, "qveffventin", cal_zone.Ventilation.Heating.q_V_eff[AirFlowType.fVentVent].q_V);
            WriteMonthResults(SW, "qveffmechin", cal_zone.Ventilation.Heating.q_V_eff[AirFlowType.fVentMechanicalSupply].q_V);

            SW.WriteLine();

            // The stream is closed only when this method opened it. Closing the StreamWriter
            // flushes buffered rows and closes the FileStream as well, so the FS.Close call that
            // follows has nothing left to release.
            if (FS != null)
            {
                if (SW != null)
                {
                    SW.Close();
                }
                FS.Close();
            }

            // Empty when the caller supplied SW, otherwise the full path of the written CSV file.
            return FilePath;
        }

        /// <summary>
        /// Creates the label column that CalculateAndAddResults later extends. The name falls back
        /// from FileName to Description to "Results". For example, FileName null and Description ""
        /// give cBasePath + "Results.csv". When SW is supplied, nothing is opened or closed and an
        /// empty string is returned.
        /// </summary>
        public static string WriteHeaders(int Version, string FileName = null, StreamWriter SW = null, string Description = "", bool MWA = false)
        {
            string FilePath = string.Empty;
            FileStream FS = null;
            if (SW == null)
            {
                FilePath = cBasePath + (FileName != null ? FileName : Description != "" ? Description : "Results") + ".csv";
                // The same delete-before-OpenWrite step as in SaveResults, so the new header file
                // never keeps rows from an older, longer file.
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }

                FS = File.OpenWrite(FilePath);
                SW = new StreamWriter(FS);
            }

            #region headers

            // Two leading empty rows followed by "datum" and "testnaam" make four fixed rows,
            // which CalculateAndAddResults consumes as Lines[0] to Lines[3].
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine("datum");
            SW.WriteLine("testnaam");
			// The MWA branch writes 8 rows plus 29 empty rows, which is 37 rows. The other branch
			// also writes 37 rows: 12 labels, 1 empty, 5, 2 empty, 5, 1 empty, "TO juli", 8, 2
			// empty. "E tot" therefore always lands at row index 41 (4 + 37). The flag must match
			// whether CalculateAndAddResults later receives DataMWA.
			if (MWA)
            {
                SW.WriteLine("Elektriciteitsverbruik");
                SW.WriteLine("Gasverbruik");
                SW.WriteLine("Biomassaverbruik");
                SW.WriteLine("Externe warmtelevering");
                SW.WriteLine("Externe koudelevering");
                SW.WriteLine("Opbrengst PV");
                SW.WriteLine();
                SW.WriteLine("CO2 totaal");
                // This padding makes the MWA block as long as the regular block. Changing either
                // block requires recounting the 29.
                for (int i = 0; i < 29; i++)
                {
                    SW.WriteLine();
                }
            }
            else
            {
                SW.WriteLine("EweHCndventsysC1");
                SW.WriteLine("EwePTot");
                SW.WriteLine("RERPrenTot");
                SW.WriteLine("EPV (QHndnet)");
                SW.WriteLine("EwePrenTot");
                SW.WriteLine("QHCndBeng");
                SW.WriteLine("EPTot");
                SW.WriteLine("EPrenTot");
                SW.WriteLine("Ag");
                SW.WriteLine("Als");
                SW.WriteLine("CO2 totaal");
                SW.WriteLine("Standaard");

                SW.WriteLine();
                SW.WriteLine("E elek");
                SW.WriteLine("E gas");
                SW.WriteLine("E biomassa");
                SW.WriteLine("E externe warmte");
                SW.WriteLine("E externe koude");

                SW.WriteLine();
                SW.WriteLine();
                SW.WriteLine("E elek");
                SW.WriteLine("E gas");
                SW.WriteLine("E biomassa");
                SW.WriteLine("E externe warmte");
                SW.WriteLine("E externe koude");

                SW.WriteLine();
                SW.WriteLine("TO juli");
                SW.WriteLine("N");
                SW.WriteLine("NO");
                SW.WriteLine("O");
                SW.WriteLine("ZO");
                SW.WriteLine("Z");
                SW.WriteLine("ZW");
                SW.WriteLine("W");
                SW.WriteLine("NW");

                SW.WriteLine();
                SW.WriteLine();
            }
            // Label rows shared by both branches start here. Their order matches the value order
            // in SaveResults and CalculateAndAddResults.
            SW.WriteLine("E tot");
            SW.WriteLine("E H1");
            SW.WriteLine("E H2");
            SW.WriteLine("E V");
            SW.WriteLine("E L");
            SW.WriteLine("E C1");
            SW.WriteLine("E C2");
            SW.WriteLine("E W");
            SW.WriteLine("E hum");
            SW.WriteLine("W aux");
            // Same Version cutoff as the value writers. A mismatch shifts every later row by one.
            if (Version >= 3)
            {
                SW.WriteLine("Q bron");
            }
            SW.WriteLine("E PV");
            SW.WriteLine("E WKK");

            SW.WriteLine();
            SW.WriteLine();

			SW.WriteLine("QHgenin");
			SW.WriteLine("QHnodin");
            SW.WriteLine("QHdisin");
            SW.WriteLine("QHemin");
            SW.WriteLine("QHnd");
            SW.WriteLine("QHnd zonder QintHC");

			SW.WriteLine();

			SW.WriteLine("QHemls");
            SW.WriteLine("QHdisls");
            SW.WriteLine("QHlsrbl");
            SW.WriteLine("QHAHUinreq");
            SW.WriteLine("QHdisauxrvd");

			SW.WriteLine();
            SW.WriteLine();
			
			SW.WriteLine("QCgenin");
			SW.WriteLine("QCnodin");
            SW.WriteLine("QCdisin");
            SW.WriteLine("QCemin");
            SW.WriteLine("QCnd");
            SW.WriteLine("QCnd zonder QintHC");

			SW.WriteLine();

			SW.WriteLine("QCemls");
            SW.WriteLine("QCdisls");
            SW.WriteLine("QCdisrbl");
            SW.WriteLine("QCAHUinreq");
            SW.WriteLine("QCdisauxrvd");
            
			SW.WriteLine();
            SW.WriteLine();
			
			SW.WriteLine("QWgenin");
			SW.WriteLine("QWnodin");
            SW.WriteLine("QWdisin");
            SW.WriteLine("QWemin");
            SW.WriteLine("QWnd");

			SW.WriteLine();

			SW.WriteLine("QWrcd");
            SW.WriteLine("QWemls");
            SW.WriteLine("QWstols");
            SW.WriteLine("QWdisls");
            SW.WriteLine("QWrenprac");
            SW.WriteLine("QWlsrbl");

			SW.WriteLine();
            SW.WriteLine();

			SW.WriteLine("WHaux");
            SW.WriteLine("WCaux");
            SW.WriteLine("WWaux");
			
			SW.WriteLine();

			SW.WriteLine("T stook");
            SW.WriteLine("T koel");

			// Each monthly header block is 14 rows: an empty row, the title and twelve month
			// names.
			WriteMonthHeaders(SW, "QHnd");
			WriteMonthHeaders(SW, "QHnd * excl lsrbl");
			WriteMonthHeaders(SW, "QHtr");
            WriteMonthHeaders(SW, "QHve");
            WriteMonthHeaders(SW, "QHint");
            WriteMonthHeaders(SW, "QHsol");
            WriteMonthHeaders(SW, "HHtrans");
            WriteMonthHeaders(SW, "HHvent");
            WriteMonthHeaders(SW, "ThetaintcalcH");
            WriteMonthHeaders(SW, "QHemin");
            WriteMonthHeaders(SW, "QHdisin");
			WriteMonthHeaders(SW, "QHnodin");

            WriteMonthHeaders(SW, "QHgen1in");
            WriteMonthHeaders(SW, "QHgen2in");

            // Ten empty rows, mirrored in SaveResults and CalculateAndAddResults.
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();

            WriteMonthHeaders(SW, "QCnd");
			WriteMonthHeaders(SW, "QCnd * excl lsrbl");
			WriteMonthHeaders(SW, "QCint");
            WriteMonthHeaders(SW, "QCsol");
            WriteMonthHeaders(SW, "QCtr");
            WriteMonthHeaders(SW, "QCve");
            WriteMonthHeaders(SW, "HCtrans");
            WriteMonthHeaders(SW, "HCvent");
            WriteMonthHeaders(SW, "ThetaintcalcC");

			SW.WriteLine();
			SW.WriteLine();
			
			SW.WriteLine("WHemaux");
			SW.WriteLine("WHdisaux");
			
			SW.WriteLine("WHgenaux1");
            SW.WriteLine("WHgenaux2");

            SW.WriteLine();
            SW.WriteLine("WCemaux");
            SW.WriteLine("WCdisaux");
            SW.WriteLine("WCgenaux");

            SW.WriteLine();
            SW.WriteLine("WWauxngen");
            SW.WriteLine("WWstoaux");
            SW.WriteLine("WWauxgen");
            SW.WriteLine("WWauxsol");

            SW.WriteLine();
            SW.WriteLine();
			
            SW.WriteLine("QHnd");
			SW.WriteLine("QCnd");
            
			// Eleven empty rows before the ventilation blocks, mirrored in the two value writers.
			SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            SW.WriteLine();
            
			WriteMonthHeaders(SW, "qveffleain");
            WriteMonthHeaders(SW, "qveffventin");
            WriteMonthHeaders(SW, "qveffmechin");
			
			SW.WriteLine();

            #endregion

            // Only a file opened by this method is closed. A writer supplied by the caller stays
            // open.
            if (FS != null)
            {
                if (SW != null)
                {
                    SW.Close();
                }
                FS.Close();
            }

            return FilePath;
        }
		
		/// <summary>
		/// Calculates the building with the engine that matches Version, then rewrites the file at
		/// FilePath, appending the building's value to every labelled row of the layout created by
		/// WriteHeaders. Values here are totals over all climate zones and calculation zones, or
		/// maxima for temperatures. This differs from SaveResults, which reports a single zone. If
		/// the caller passes FS and SW for that file, both are closed first so the file can be
		/// reread.
		/// </summary>
		public static void CalculateAndAddResults(string FilePath, NTA8800Building Building, int Version = 1, DhInstantiesModel BuildingModel = null, FileStream FS = null, StreamWriter SW = null, MWAData DataMWA = null)
        {
            // A missing file ends the method before the calculation, so the building is then left
            // uncalculated as well.
            if (!File.Exists(FilePath))
            {
                return;
            }
			
            // Only Version 1, 2 and 3 select a calculation engine. Any other value skips the
            // calculation and writes whatever results the building already holds.
            if (Version == 1)
            {
                CalculationTotal.CalculateBuildingEnergy(Building, BuildingModel, mwaData: DataMWA);
            }
            else if (Version == 2)
            {
                CalculationTotalV2.CalculateBuildingEnergy(Building, BuildingModel, mwaData: DataMWA);
            }
            else if (Version == 3)
            {
                CalculationTotalV3.CalculateBuildingEnergy(Building, BuildingModel, mwaData: DataMWA);
            }

			
            // Closing releases the caller's handle on the file before it is read and reopened. If
            // only one of the two is passed, nothing is closed here and the caller must have
            // released the file.
            if (FS != null && SW != null)
            {
                SW.Close();
                FS.Close();
            }

            // The whole file is read into memory first. Every row is then written back either
            // unchanged or with ";value" appended, so the new content is never shorter than the
            // old. OpenWrite, which overwrites from the start without truncating, therefore
            // replaces all of it.
            string[] Lines = File.ReadAllLines(FilePath);

            // The FS and SW parameters are reassigned here, so the caller's own objects are no
            // longer referenced after this point.
            FS = File.OpenWrite(FilePath);
            SW = new StreamWriter(FS);

            // The carrier aggregates are computed exactly as in SaveResults. They come from
            // Building.Results, which already covers the whole building.
            var E_EPus_bio = (from bio in new List<EnergyCarrierEnum> { EnergyCarrierEnum.Biomass, EnergyCarrierEnum.BiomassF, EnergyCarrierEnum.BiomassM}
                              where Building.Results.E_EPus.ContainsKey(bio)
                              select Building.Results.E_EPus[bio].Sum() * Table5_2.f_P_del(bio)).Sum();
            var epus_bio = (from bio in new List<EnergyCarrierEnum> { EnergyCarrierEnum.Biomass, EnergyCarrierEnum.BiomassF, EnergyCarrierEnum.BiomassM}
                            where Building.Results.E_EPus.ContainsKey(bio)
                            select Building.Results.E_EPus[bio].Sum()).Sum();

            var E_EPus_hwarmte = (from hwarmte in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtHeat, EnergyCarrierEnum.DistrHeat}
                                  where Building.Results.E_EPus.ContainsKey(hwarmte)
                                  select Building.Results.E_EPus[hwarmte].Sum() * (hwarmte == EnergyCarrierEnum.ExtHeat ? Building.f_P_del_dhA : Table5_2.f_P_del(hwarmte))).Sum();
            var epus_hwarmte = (from hwarmte in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtHeat, EnergyCarrierEnum.DistrHeat}
                                where Building.Results.E_EPus.ContainsKey(hwarmte)
                                select Building.Results.E_EPus[hwarmte].Sum()).Sum();

            var E_EPus_kou = (from koud in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtCold, EnergyCarrierEnum.DistrCold}
                              where Building.Results.E_EPus.ContainsKey(koud)
                              select Building.Results.E_EPus[koud].Sum() * Table5_2.f_P_del(koud)).Sum();
            var epus_kou = (from koud in new List<EnergyCarrierEnum> { EnergyCarrierEnum.ExtCold, EnergyCarrierEnum.DistrCold}
                            where Building.Results.E_EPus.ContainsKey(koud)
                            select Building.Results.E_EPus[koud].Sum()).Sum();

            // PV, PVT and CHP output are summed over every production entry of every climate zone.
            // SaveResults instead uses only the first entry of one zone.
            var e_pv = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_PV_out.Sum() + x.E_el_PVT_out.Sum()));
            var e_wkk = Building.ClimateZones.Sum(y => y.Production.Sum(x => x.E_el_chp_out.Sum()));

            // offset is the index in Lines of the row being copied. Every write consumes one
            // header row through ++offset, so the sequence of writes must mirror WriteHeaders
            // exactly. One extra or missing write shifts every later value, and running past the
            // last row throws IndexOutOfRangeException.
            var offset = 0;
            SW.WriteLine("{0}", Lines[offset]);

            #region Main results

            SW.WriteLine("{0}", Lines[++offset]);
            // F2 again has no effect on the string Description. The date uses the current culture.
            SW.WriteLine("{0};{1}", Lines[++offset], DateTime.Now.ToShortDateString());
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Description);
            // DataMWA being present selects the 37-row MWA block, matching the MWA flag of
            // WriteHeaders.
            if (DataMWA != null)
            {
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.ElectricityTotal);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.GasTotal);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.BiomassTotal);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.ExternalHeatTotal);
                // The external-cold label row is copied without a value.
                SW.WriteLine("{0}", Lines[++offset]);
                // PV output for the MWA layout is taken from E_pr_el, not from the production sums
                // computed above.
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.E_pr_el.Sum());
                SW.WriteLine("{0}", Lines[++offset]);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.CO2_Tot.Sum());
                // Copies the 29 padding rows so the shared rows that follow stay aligned.
                for (int i = 0; i < 29; i++)
                {
                    SW.WriteLine("{0}", Lines[++offset]);
                }
            }
            else
            {
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.Ewe_HC_nd_ventsysC1);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.Ewe_PTot);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.RER_PrenTot);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.E_H_nd);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.Ewe_PrenTot);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.Q_HC_nd_ventsysC1);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.E_PTot.Sum());
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.E_Pren_Tot);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.A_g_tot);
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.A_ls);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.CO2_Tot.Sum());
                SW.WriteLine("{0};{1:F0}", Lines[++offset], Building.Results.Standard);
                // Empty row between the building indicators and the first carrier block.
                SW.WriteLine("{0}", Lines[++offset]);
                // Same net electricity as in SaveResults, but with PV and CHP from all zones. For
                // example, 8000 - (2000 + 500) = 5500 before the factor is applied.
                SW.WriteLine("{0};{1:F4}", Lines[++offset], ((Building.Results.E_EPus[EnergyCarrierEnum.Electricity].Sum() - (e_pv + e_wkk)) * Table5_2.f_P_del(EnergyCarrierEnum.Electricity)));
                if (Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Gas))
                {
                    SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.E_EPus[EnergyCarrierEnum.Gas].Sum() * Table5_2.f_P_del(EnergyCarrierEnum.Gas));
                }
                else
                {
                    SW.WriteLine("{0};{1:F4}", Lines[++offset], 0);
                }
                SW.WriteLine("{0};{1:F4}", Lines[++offset], E_EPus_bio);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], E_EPus_hwarmte);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], E_EPus_kou);
                SW.WriteLine("{0}", Lines[++offset]);
                SW.WriteLine("{0}", Lines[++offset]);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], (Building.Results.E_EPus[EnergyCarrierEnum.Electricity].Sum() - (e_pv + e_wkk)));
                if (Building.Results.E_EPus.ContainsKey(EnergyCarrierEnum.Gas))
                {
                    SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.Results.E_EPus[EnergyCarrierEnum.Gas].Sum());
                }
                else
                {
                    SW.WriteLine("{0};{1:F4}", Lines[++offset], 0);
                }
                SW.WriteLine("{0};{1:F4}", Lines[++offset], epus_bio);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], epus_hwarmte);
                SW.WriteLine("{0};{1:F4}", Lines[++offset], epus_kou);
                // An empty row followed by the "TO juli" title row, both copied without values.
                SW.WriteLine("{0}", Lines[++offset]);
                SW.WriteLine("{0}", Lines[++offset]);
                // Takes the highest value for this orientation over all calculation zones. Zones
                // with an empty TO_jul count as 0. For example, zone values 12.5 and 30.1 give
                // 30.1. Max throws on an empty sequence, so every climate zone needs at least one
                // calculation zone.
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.N] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.NO] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.O] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.ZO] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.Z] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.ZW] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.W] : 0)));
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.TO_jul.Count > 0 ? x.TO_jul[OrientatieEnum.NW] : 0)));
                SW.WriteLine("{0}", Lines[++offset]);
                SW.WriteLine("{0}", Lines[++offset]);
            }
            // The remaining totals use F2 here, while SaveResults uses F4 for the same rows.
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.E_Tot.Sum());
            // Sums the first generator's input times NumberOfSystems per climate zone. Every
            // climate zone must have at least one heating generator.
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(x => x.HeatingInput.Generators[0].E_gen_in.Sum() * x.HeatingInput.NumberOfSystems));
            // The second generator is summed only over zones that have one. For example, zone A
            // with two generators and zone B with one contribute only A's second generator.
            if (Building.ClimateZones.Where(x => x.HeatingInput.Generators.Count > 1).Count() > 0)
            {
                SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Where(x => x.HeatingInput.Generators.Count > 1).Sum(x => x.HeatingInput.Generators[1].E_gen_in.Sum() * x.HeatingInput.NumberOfSystems));
            }
            else
            {
                SW.WriteLine("{0};{1:F2}", Lines[++offset], 0);
            }
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(z => (z.Ventilation.E_ci.Values).Sum(x => x.Sum()))));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => (y.Lighting.E_ci.Values).Sum(x => x.Sum()))));
            // The row labelled "E C1" receives the total cooling E_ci over all calculation zones,
            // and the "E C2" row receives 0. SaveResults fills these rows per cooling generator
            // instead.
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => (y.Cooling.E_ci.Values).Sum(x => x.Sum()))));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], 0);
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.HotWater.E_ci.Values.Sum(x => x.Sum()));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Humidification.E_H_hum)));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.Results.W_aux_tot.Sum());
            // Same Version cutoff as WriteHeaders. The row is present only when both used Version
            // 3 or higher.
            if (Version >= 3)
            {
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.HeatingInput.Generators.Sum(g => g.Q_HD_hp_in_bron.Sum())));
            }
            SW.WriteLine("{0};{1:F2}", Lines[++offset], e_pv);
            SW.WriteLine("{0};{1:F2}", Lines[++offset], e_wkk);

            #endregion

            // Two copied empty rows separate the summary from the detailed heating rows.
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            #region Building results

            // Sums every heating generator's input over all climate zones, without
            // NumberOfSystems.
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.HeatingInput.Generators.Sum(x => x.E_gen_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_nod_input.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_dis_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_em_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_nd.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_nd_net.Sum())));

            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_em_ls.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_dis_ls.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_ls_rbl.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Ventilation.Heating.Q_AHU_in_req.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Heating.Q_dis_aux_rvd.Sum())));

            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.CoolingInput.Generators.Sum(x => x.E_gen_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_nod_input.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_dis_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_em_in.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_nd.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_nd_excl_ls_rbl.Sum())));

            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_em_ls.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_dis_ls.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_dis_ls_rbl.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Ventilation.Cooling.Q_AHU_in_req.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(z => z.CalculationZones.Sum(y => y.Cooling.Q_dis_aux_rvd.Sum())));

            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            // Hot-water results belong to the building as a whole, so they are written directly
            // without summing over zones.
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_gen_in);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_nod_in);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_dis_in);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_em_in);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_nd);

            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_rcd);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_em_ls);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_sto_ls);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_dis_ls);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_ren_prac);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.HotWater.Result_Q_W_ls_rbl);

            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.W_aux.Sum())));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Cooling.W_aux.Sum())));
            SW.WriteLine("{0};{1:F2}", Lines[++offset], Building.HotWater.W_aux.Sum());
            SW.WriteLine("{0}", Lines[++offset]);

            // The maximum over all calculation zones is used for these temperatures. Summing would
            // not give a temperature.
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.Heating.Theta_stook_koel)));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Max(y => y.CalculationZones.Max(x => x.Cooling.Theta_stook_koel)));

            #endregion

            // Each monthly block copies its empty and title rows and appends twelve per-month sums
            // over every calculation zone. The pre-increment moves offset from the last row of the
            // previous block to the empty row of this one.
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_nd)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_nd_excl_ls_rbl)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_tr)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_ve)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Q_int_dir)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_sol)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Transmission.H_trans)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.H_ve)).ToList());
            // JustMax takes the highest monthly temperature over the zones instead of their sum.
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Theta_int_calc)).ToList(), true);
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_em_in)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_dis_in)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Heating.Q_nod_input)).ToList());
            // One array per climate zone, for the first heating generator only, without
            // multiplying by NumberOfSystems.
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.Select(x => x.HeatingInput.Generators[0].E_gen_in).ToList());
            if (Building.ClimateZones.Where(x => x.HeatingInput.Generators.Count > 1).Count() > 0)
            {
                offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.Where(x => x.HeatingInput.Generators.Count > 1).Select(x => x.HeatingInput.Generators[1].E_gen_in).ToList());
            }
            else
            {
                // The double[] overload writes twelve zeros so the block keeps its size when no
                // zone has a second generator.
                offset = AddMonthResults(SW, Lines, ++offset, new double[12]);
            }

            // Copies the ten empty rows that precede the cooling monthly blocks.
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Q_nd)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Q_nd_excl_ls_rbl)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Q_int_dir)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Q_sol)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Q_tr)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Q_ve)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Transmission.H_trans)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.H_ve)).ToList());
            // Monthly cooling temperatures are combined by maximum, like the heating ones.
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Cooling.Theta_int_calc)).ToList(), true);

            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.W_em_aux.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.W_dis_aux.Sum())));
            // Generators[0] is indexed in every climate zone, so each must have a heating
            // generator.
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(x => x.HeatingInput.Generators[0].W_gen_aux.Sum()));
            if (Building.ClimateZones.Where(x => x.HeatingInput.Generators.Count > 1).Count() > 0)
            {
                SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Where(y => y.HeatingInput.Generators.Count > 1).Sum(y => y.HeatingInput.Generators[1].W_gen_aux.Sum()));
            }
            else
            {
                // The literal "0" keeps the row filled when no zone has a second heating
                // generator.
                SW.WriteLine("{0};0", Lines[++offset]);
            }

            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(x => x.CalculationZones.Sum(y => y.Cooling.W_em_aux.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(x => x.CalculationZones.Sum(y => y.Cooling.W_dis_aux.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(x => x.CalculationZones.Sum(y => y.Cooling.W_gen_aux.Sum())));
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0};0", Lines[++offset]); // WWauxngen
            SW.WriteLine("{0};0", Lines[++offset]); // WWstoaux
            SW.WriteLine("{0};0", Lines[++offset]); // WWauxgen
            SW.WriteLine("{0};0", Lines[++offset]); // WWauxsol
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            // The ventsys C1 heating and cooling needs are summed over all calculation zones.
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Heating.Q_nd_ventsys_C1.Sum())));
            SW.WriteLine("{0};{1:F4}", Lines[++offset], Building.ClimateZones.Sum(y => y.CalculationZones.Sum(x => x.Cooling.Q_nd_ventsys_C1.Sum())));

            // Copies the eleven empty rows that precede the ventilation blocks.
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);
            SW.WriteLine("{0}", Lines[++offset]);

            // Each calculation zone must contain all three AirFlowType keys, otherwise the indexer
            // throws.
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Ventilation.Heating.q_V_eff[AirFlowType.fVentCool].q_V)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Ventilation.Heating.q_V_eff[AirFlowType.fVentVent].q_V)).ToList());
            offset = AddMonthResults(SW, Lines, ++offset, Building.ClimateZones.SelectMany(y => y.CalculationZones.Select(x => x.Ventilation.Heating.q_V_eff[AirFlowType.fVentMechanicalSupply].q_V)).ToList());

            SW.WriteLine("{0}", Lines[++offset]);

            // FS was assigned above, so this branch always runs and the rewritten file is flushed
            // and closed.
            if (FS != null)
            {
                if (SW != null)
                {
                    SW.Close();
                }
                FS.Close();
            }
        }

        /// <summary>Extra column because already having calculated once.</summary>
        public static void AddEmptyColumn(string FilePath, FileStream FS = null, StreamWriter SW = null)
        {
            // Without an existing file there is nothing to extend, so the method returns without
            // writing.
            if (!File.Exists(FilePath))
            {
                return;
            }

            // As in CalculateAndAddResults, the caller's handle is released only when both objects
            // are given.
            if (FS != null && SW != null)
            {
                SW.Close();
                FS.Close();
            }

            // Reads all rows before reopening, so the same file can be rewritten in place.
            string[] Lines = File.ReadAllLines(FilePath);

            FS = File.OpenWrite(FilePath);
            SW = new StreamWriter(FS);

            // Every row, including empty ones, gains one ";". This adds an empty field and makes
            // the content one character longer per row, so the non-truncating overwrite replaces
            // the whole old file.
            foreach (var Line in Lines)
            {
                SW.WriteLine("{0};", Line);
            }

            if (FS != null)
            {
                if (SW != null)
                {
                    SW.Close();
                }
                FS.Close();
            }
        }

        /// <summary>
        /// Writes an empty row, the title and one row per value as ";value" with six decimals. The
        /// leading ";" leaves the first field empty, where the header layout has a month name. The
        /// block has Values.Length + 2 rows, which matches the 14-row header block only for twelve
        /// values.
        /// </summary>
        internal static void WriteMonthResults(StreamWriter SW, string Title, double[] Values)
        {
            SW.WriteLine();
            SW.WriteLine(Title);
            foreach (var value in Values)
            {
                SW.WriteLine(";{0:F6}", value);
            }
        }

        /// <summary>
        /// Writes the 14-row header counterpart of a monthly block: an empty row, the title and the
        /// twelve names from cMonths.
        /// </summary>
        internal static void WriteMonthHeaders(StreamWriter SW, string Title)
        {
            SW.WriteLine();
            SW.WriteLine(Title);
            foreach (var month in cMonths)
            {
                SW.WriteLine("{0}", month);
            }
        }

        /// <summary>
        /// Index must point at the empty row of a block. That row and the title are copied, then
        /// one header row per value is copied with the value appended. The return value is the
        /// index of the last row written. For example, Index 100 with twelve values writes rows 100
        /// to 113 and returns 113.
        /// </summary>
        internal static int AddMonthResults(StreamWriter SW, string[] Lines, int Index, double[] Values)
        {
            SW.WriteLine("{0}", Lines[Index]);
            SW.WriteLine("{0}", Lines[++Index]);
            foreach (var value in Values)
            {
                SW.WriteLine("{0};{1:F6}", Lines[++Index], value);
            }
            return Index;
        }

        /// <summary>
        /// Combines one monthly array per zone into a single twelve-row block, either by summing or
        /// by taking the maximum per month. Every array must hold at least twelve elements. With an
        /// empty ValuesList, the sums become 0 but Max throws. Like the other overload, it returns
        /// the index of the last row written.
        /// </summary>
        internal static int AddMonthResults(StreamWriter SW, string[] Lines, int Index, List<double[]> ValuesList, bool JustMax = false)
        {
            SW.WriteLine("{0}", Lines[Index]);
            SW.WriteLine("{0}", Lines[++Index]);
            // Always twelve entries, independent of the input arrays' lengths, so each block
            // consumes exactly twelve month rows.
            var avg_values = new double[12];
            for (var i = 0; i < 12; i++)
            {
                if (JustMax)
                {
                    // For example, monthly temperatures 18.0 and 20.5 in two zones give 20.5.
                    avg_values[i] = ValuesList.Max(x => x[i]);
                }
                else
                {
                    // The array starts at zero, so += has the same effect as assignment. For
                    // example, January values of 100 and 250 in two zones give 350.
                    avg_values[i] += ValuesList.Sum(x => x[i]);
                }
            }
            foreach (var val in avg_values)
            {
                // Each combined value is appended to the matching month row, advancing Index one
                // row at a time.
                SW.WriteLine("{0};{1:F6}", Lines[++Index], val);
            }
            return Index;
        }
        #endregion
    }
}

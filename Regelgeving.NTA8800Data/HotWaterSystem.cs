/*
 * Holds the input and the monthly results of one hot water system as a plain data object. The
 * constructor gives each of the four lists an empty instance, gives the distribution a new object,
 * and gives every per-month array twelve zeros. Code that fills them can therefore index months 0
 * to 11 without creating anything first. The setters can replace these instances, so the
 * twelve-entry length holds only while callers assign arrays of that length.
 */
using System.Collections.Generic;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Hot water system of a climate zone (NTA 8800 chapter 13): its generators, storage,
    /// distribution and tap points as input, monthly values (12, index 0 for the first month) as
    /// results. A negative kitchen or bathroom pipe length means that tap point is not there.
    /// </summary>
    public class HotWaterSystem
    {
        public HotWaterSystem()
        {
            Description = string.Empty;
            // A new system counts as an individual installation until this is set to false.
            IndividualInstallation = true;
            // Starts at 1, so a system counts once unless identical copies are declared.
            N_sys = 1;
            // Starts at 1 rather than the default 0 that A_g_si_W and the other area and factor
            // properties keep.
            f_gebouw_si_W = 1;
            GenerationSystems = new List<HotWaterGeneration>();
            StorageSystems = new List<HotWaterStorage>();
            ShowerHeatRecoveryUnits = new List<HotWaterShowerHeatRecoveryUnit>();
            SolarWaterHeaters = new List<SolarWaterHeater>();
            DistributionSystem = new HotWaterDistribution();
            Q_W_nd = new double[12];
            Q_W_em = new double[12];
            Q_W_dis = new double[12];
            Q_W_dis_ls = new double[12];
            Q_W_dis_nren = new double[12];
            Q_W_dis_rbl = new double[12];
            Q_W_dis_conv_ls = new double[12];
            Q_W_dis_aux_rbl = new double[12];
            Q_W_dis_aux_rvd = new double[12];
            Q_W_sto_ls = new double[12];
            Q_W_sto_ls_tot = new double[12];
            Q_W_bu_sto_ls = new double[12];
            Q_H_bu_sto_ls = new double[12];
            Q_W_ls_rbl = new double[12];
            Q_W_ren_prac = new double[12];
            Q_W_ren_prac_si_soli = new double[12];
            eta_W_dis = new double[12];
            eta_W_gen = new double[12];
        }

        public string Description { get; set; }
        public bool DomesticUse { get; set; }
        public bool IndividualInstallation { get; set; }
        /// <summary>
        /// Number of identical systems.
        /// </summary>
        public int N_sys { get; set; }

        /// <summary>
        /// The floor areas and factors in this group get no starting value and stay 0 until the
        /// caller sets them.
        /// </summary>
        public double A_g_si_W { get; set; }
        public double A_g_si_bathroom { get; set; }
        public double A_g_si_kitchen { get; set; }
        public double F_W_zi_si { get; set; }
        public double f_gebouw_si_W { get; set; }

        /// <summary>
        /// PipeLength, KitchenDiameter and NumberOfShowers have no marker value and start at 0.
        /// </summary>
        public double PipeLength { get; set; }
        public double KitchenLength { get; set; }
        public double KitchenDiameter { get; set; }
        public double BathroomLength { get; set; }
        public int NumberOfShowers { get; set; }

        /// <summary>
        /// Each list starts empty and never null after construction, so an empty list means no such
        /// component.
        /// </summary>
        public List<HotWaterGeneration> GenerationSystems { get; set; }
        public List<HotWaterStorage> StorageSystems { get; set; }
        public HotWaterDistribution DistributionSystem { get; set; }
        public List<HotWaterShowerHeatRecoveryUnit> ShowerHeatRecoveryUnits { get; set; }
        public List<SolarWaterHeater> SolarWaterHeaters { get; set; }

        /// <summary>
        /// A single value, unlike eta_W_dis and eta_W_gen below, which hold one value per month.
        /// </summary>
        public double eta_W_em { get; set; }
        public double[] eta_W_dis { get; set; }
        public double[] eta_W_gen { get; set; }
        /// <summary>
        /// Each array from here on is created with twelve zeros, one entry per month.
        /// </summary>
        public double[] Q_W_nd { get; set; }
        public double[] Q_W_em { get; set; }
        public double[] Q_W_dis { get; set; }
        public double[] Q_W_dis_ls { get; set; }
        public double[] Q_W_dis_nren { get; set; }
        public double[] Q_W_dis_rbl { get; set; }
        public double[] Q_W_dis_conv_ls { get; set; }
        public double[] Q_W_dis_aux_rbl { get; set; }
        public double[] Q_W_dis_aux_rvd { get; set; }
        public double[] Q_W_sto_ls { get; set; }
        public double[] Q_W_sto_ls_tot { get; set; }
        public double[] Q_W_bu_sto_ls { get; set; }
        public double[] Q_H_bu_sto_ls { get; set; }
        public double[] Q_W_ls_rbl { get; set; }
        public double[] Q_W_ren_prac { get; set; }
        public double[] Q_W_ren_prac_si_soli { get; set; }
    }
}

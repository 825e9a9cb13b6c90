/*
 * Holds the inputs and per-period results of cooling and heating generators. Each constructor
 * fills numeric defaults and allocates the result arrays, so calculation code can write into
 * E_gen_in, Q_gen_out and the other arrays without creating them. HeatingGenerator also has a copy
 * constructor that copies most inputs and duplicates every array into new storage, while leaving
 * the copy's GeneratorId empty.
 */
using System;

namespace Regelgeving.NTA8800Data
{
    public class CoolingGenerator
    {
        public CoolingGenerator()
        {
            this.Description = string.Empty;
            this.EnergyCarrier = EnergyCarrierEnum.Unknown;
            this.GeneratorType = CoolingGeneratorTypeEnum.Unknown;
            this.SystemTypeFreeCooling = FreeCoolingType.Unknown;
            this.HeatPumpSource = HeatPumpSourceEnum.Unknown;
            this.CertificateCode = string.Empty;
            this.ImprovedDesign = false; 
            // Both renewable factors start at 0; NominalLoad, InstallationYear and Beta_gen are
            // not set here and also start at 0.
            this.f_Pren_dc = 0;
            this.f_Pren_abs = 0;

            this.Eta_gen = 0d;
            this.Eta_gen_FromTable = false;
            // F_gen starts at -1, not 0, so a negative value tells a fresh generator apart from
            // one given any non-negative factor.
            this.F_gen = -1d;
            // Twelve ones, so multiplying values element by element by this array leaves them
            // unchanged until real factors are stored.
            this.F_gen_pref = new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };
            this.E_gen_in = new double[12];
            this.Q_gen_out = new double[12];
        }
        public string Description { get; set; }
        public EnergyCarrierEnum EnergyCarrier { get; set; }
        public CoolingGeneratorTypeEnum GeneratorType { get; set; }
        public FreeCoolingType SystemTypeFreeCooling { get; set; }
        public HeatPumpSourceEnum HeatPumpSource { get; set; }
        public bool ImprovedDesign { get; set; }
        public double NominalLoad { get; set; }
        public int InstallationYear { get; set; }
        public double f_Pren_dc { get; set; }
        public double f_Pren_abs { get; set; }
        public string CertificateCode { get; set; }
        public bool Eta_gen_FromTable { get; set; }
        public double Eta_gen { get; set; }
        public double F_gen { get; set; }
        public double Beta_gen { get; set; }
        public double[] F_gen_pref { get; set; }
        public double[] E_gen_in { get; set; }
        public double[] Q_gen_out { get; set; }
    }

    public class HeatingGenerator
    {
        public HeatingGenerator()
        {
            this.Description = string.Empty;
            this.GeneratorId = Guid.Empty;
            this.EnergyCarrier = EnergyCarrierEnum.Unknown;
            this.BoilerType = HeatingBoilerTypeEnum.Unknown;
            this.GeneratorType = HeatingGeneratorTypeEnum.Unknown;
            this.HeaterType = HeaterTypeEnum.Unknown;
            this.HeatPumpSource = HeatPumpSourceEnum.Unknown;
            // The source temperature defaults to SmallerThan15 rather than Unknown, so a new heat
            // pump already carries a concrete choice.
            this.HeatPumpSourceTemperature = HeatPumpSourceTemperatureEnum.SmallerThan15;
            this.HeatPumpSourcePermitPre2013 = false;
            this.InsideThermalEnvelope = false;
            this.AdditionalDevice = false;
            this.ImprovedDesign = false;
            this.ManuallyOperated = false;
            // WithPowerPlug starts true while the other device flags start false.
            this.WithPowerPlug = true;
            this.WithDrain = false;
            this.HotWaterCogeneration = false;
            this.ElectricPower = 0;

            // MinimalModulation and NumberOfDevices start at 1 rather than 0, so a fresh generator
            // counts as one device.
            this.MinimalModulation = 1d;
            this.NumberOfPilotFlames = 0;
            this.NumberOfDevices = 1;
            this.AlsoFreeCooling = false;
            this.AnnualAuxilaryEnergy = 0;
            // Nullable, so it can also be left unknown; this constructor starts it at false.
            this.AuxilaryEnergyIncluded = false;
            this.CertificateCode = string.Empty;

            // Same -1 start for F_gen as in CoolingGenerator; the copy constructor carries the
            // value over unchanged.
            this.F_gen = -1d;
            this.Eta_gen = 0d;
            this.Eta_gen_FromTable = false;

            this.Epsilon_th = 0d;
            this.Epsilon_el = 0d;
            this.Use_f_prac = false;

            this.f_P_del_dhA = 1;
            this.f_Pren_dhA = 1;
            this.K_CO2_dhA = 0;

            this.F_gen_pref = new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };
            this.E_gen_in = new double[12];
            this.Q_gen_out = new double[12];

            this.Q_HD_hp_in_bron = new double[12];

            // 27 entries, unlike the twelve of the other arrays; the copy constructor allocates
            // the same length.
            this.P_hp_pr_Ti = new double[27];

            this.W_gen_aux = new double[12];
            this.W_gen_aux_fi = new double[12];
        }

        /// <summary>
        /// Builds an independent copy of _source; a null _source throws NullReferenceException at
        /// the first property read.
        /// </summary>
        public HeatingGenerator(HeatingGenerator _source)
        {
            this.Description = _source.Description;
            // The identifier is reset to Guid.Empty instead of copied, so the copy does not share
            // the source's GeneratorId and keeps Guid.Empty until one is assigned.
            this.GeneratorId = Guid.Empty;
            this.EnergyCarrier = _source.EnergyCarrier;
            this.BoilerType = _source.BoilerType;
            this.GeneratorType = _source.GeneratorType;
            this.HeaterType = _source.HeaterType;
            this.HeatPumpSource = _source.HeatPumpSource;
            this.HeatPumpSourceTemperature = _source.HeatPumpSourceTemperature;
            this.HeatPumpSourcePermitPre2013 = _source.HeatPumpSourcePermitPre2013;
            this.InsideThermalEnvelope = _source.InsideThermalEnvelope;
            this.AdditionalDevice = _source.AdditionalDevice;
            this.ImprovedDesign = _source.ImprovedDesign;
            this.ManuallyOperated = _source.ManuallyOperated;
            this.WithPowerPlug = _source.WithPowerPlug;
            this.WithDrain = _source.WithDrain;
            this.HotWaterCogeneration = _source.HotWaterCogeneration;
            this.InstallationYear = _source.InstallationYear;
            this.ElectricPower = _source.ElectricPower;

            this.MinimalModulation = _source.MinimalModulation;
            this.NumberOfPilotFlames = _source.NumberOfPilotFlames;
            this.NumberOfDevices = _source.NumberOfDevices;
            this.AlsoFreeCooling = _source.AlsoFreeCooling;
            this.AnnualAuxilaryEnergy = _source.AnnualAuxilaryEnergy;
            this.AuxilaryEnergyIncluded = _source.AuxilaryEnergyIncluded;
            this.CertificateCode = _source.CertificateCode;

            // AnnualRenewableEnergy, DeviceConstantA to C, NominalLoad, the four _calc values,
            // qV_hp_min and Beta_gen are not copied and stay at 0 in the copy.
            this.F_gen = _source.F_gen;
            this.Eta_gen = _source.Eta_gen;
            this.Eta_gen_FromTable = _source.Eta_gen_FromTable;

            this.Epsilon_th = _source.Epsilon_th;
            this.Epsilon_el = _source.Epsilon_el;
            this.Use_f_prac = _source.Use_f_prac;

            this.f_P_del_dhA = _source.f_P_del_dhA;
            this.f_Pren_dhA = _source.f_Pren_dhA;
            this.K_CO2_dhA = _source.K_CO2_dhA;

            // Each array is allocated fresh and filled with CopyTo, so later writes to the copy's
            // arrays leave the source untouched. CopyTo throws ArgumentException if a source array
            // is longer than the new one (12 or 27 slots) and NullReferenceException if it is
            // null; a shorter source leaves the tail at its start value, 1 for F_gen_pref and 0
            // for the rest. Example: a source F_gen_pref of three values gives a copy with those
            // three followed by nine ones.
            this.F_gen_pref = new double[] { 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d, 1d };
            _source.F_gen_pref.CopyTo(this.F_gen_pref, 0);
            this.E_gen_in = new double[12];
            _source.E_gen_in.CopyTo(this.E_gen_in, 0);
            this.Q_gen_out = new double[12];
            _source.Q_gen_out.CopyTo(this.Q_gen_out, 0);

            this.Q_HD_hp_in_bron = new double[12];
            _source.Q_HD_hp_in_bron.CopyTo(this.Q_HD_hp_in_bron, 0);

            this.P_hp_pr_Ti = new double[27];
            _source.P_hp_pr_Ti.CopyTo(this.P_hp_pr_Ti, 0);

            this.W_gen_aux = new double[12];
            _source.W_gen_aux.CopyTo(this.W_gen_aux, 0);
            this.W_gen_aux_fi = new double[12];
            _source.W_gen_aux_fi.CopyTo(this.W_gen_aux_fi, 0);
        }

        public string Description { get; set; }
        public Guid GeneratorId { get; set; }
        public EnergyCarrierEnum EnergyCarrier { get; set; }
        public HeatingGeneratorTypeEnum GeneratorType { get; set; }
        public HeatingBoilerTypeEnum BoilerType { get; set; }
        public HeaterTypeEnum HeaterType { get; set; }
        public HeatPumpSourceEnum HeatPumpSource { get; set; }
        public HeatPumpSourceTemperatureEnum HeatPumpSourceTemperature { get; set; }
        public bool HeatPumpSourcePermitPre2013 { get; set; }
        public bool InsideThermalEnvelope { get; set; }
        public bool AdditionalDevice { get; set; }
        public bool ImprovedDesign { get; set; }
        public bool ManuallyOperated { get; set; }
        public bool WithPowerPlug { get; set; }
        public bool WithDrain { get; set; }
        public bool HotWaterCogeneration { get; set; }
        public int InstallationYear { get; set; }

        public string CertificateCode { get; set; }
        public double AnnualRenewableEnergy { get; set; }
        public double AnnualAuxilaryEnergy { get; set; }
        public bool? AuxilaryEnergyIncluded { get; set; }

        public double DeviceConstantA { get; set; }
        public double DeviceConstantB { get; set; }
        public double DeviceConstantC { get; set; }
        public double NominalLoad { get; set; }

        /// <summary>
        /// The _calc values are separate properties from DeviceConstantA to C and NominalLoad;
        /// nothing here links them, and both sets start at 0.
        /// </summary>
        public double DeviceConstantA_calc { get; set; }
        public double DeviceConstantB_calc { get; set; }
        public double DeviceConstantC_calc { get; set; }
        public double NominalLoad_calc { get; set; }

        public double ElectricPower { get; set; }

        public double MinimalModulation { get; set; }
        public int NumberOfPilotFlames { get; set; }
        public int NumberOfDevices { get; set; }
        public bool AlsoFreeCooling { get; set; }
        public double qV_hp_min { get; set; }

        public double f_P_del_dhA { get; set; }
        public double f_Pren_dhA { get; set; }
        public double K_CO2_dhA { get; set; }

        public bool Eta_gen_FromTable { get; set; }
        public double Eta_gen { get; set; }
        public double F_gen { get; set; }

        public double Epsilon_th { get; set; }
        public double Epsilon_el { get; set; }
        public bool Use_f_prac { get; set; }

        public double Beta_gen { get; set; }

        public double[] F_gen_pref { get; set; }
        public double[] E_gen_in { get; set; }
        public double[] Q_gen_out { get; set; }

        public double[] Q_HD_hp_in_bron { get; set; }
        public double[] P_hp_pr_Ti { get; set; }

        public double[] W_gen_aux { get; set; }
        public double[] W_gen_aux_fi { get; set; }
    }
}

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Solar water heater (solar collector with its storage vessel) of a hot water or heating
    /// system. The collector values a_1, a_2, eta_0 and K_hem start at -1, unknown, and the
    /// calculation then takes the defaults for the type of collector.
    /// </summary>
    public class SolarWaterHeater
    {
        public SolarWaterHeater()
        {
            Id = string.Empty;
            PanelId = string.Empty;
            Description = string.Empty;
            CertificateCode = string.Empty;
            a_1 = -1;
            a_2 = -1;
            eta_0 = -1;
            K_hem = -1;
            Q_W_ren = new double[12];
            Q_H_ren = new double[12];
            W_W_sol_aux = new double[12];
        }

        public string Id { get; set; }
        /// <summary>
        /// Id of the collector panel for a PVT collector, empty otherwise.
        /// </summary>
        public string PanelId { get; set; }
        public string Description { get; set; }
        public string CertificateCode { get; set; }

        public TypeOfSolarWaterHeater TypeOfSolarWaterHeater { get; set; }
        public TypeOfSolarWaterHeaterSystem TypeOfSolarWaterHeaterSystem { get; set; }
        public TypeOfCollector TypeOfCollector { get; set; }
        public PvtSystem PvtSystem { get; set; }
        public double SurfaceOfTheCollector { get; set; }
        public OrientatieEnum Orientation { get; set; }
        public int Inclination { get; set; }
        public TypeOfObstruction Obstruction { get; set; }

        public double a_1 { get; set; }
        public double a_2 { get; set; }
        public double eta_0 { get; set; }
        public double K_hem { get; set; }
        public double P_sol_pmp { get; set; }

        public EnergyLabel EnergyLabel { get; set; }
        public double H_sto_ls_tot { get; set; }
        public double V_sto_tot { get; set; }
        public double V_sto_bu { get; set; }

        public double[] Q_W_ren { get; set; }
        public double[] Q_H_ren { get; set; }
        public double[] W_W_sol_aux { get; set; }
    }
}

/*
 * Plain data holder for one PV or PVT module field: certificate and type choices, area, watt peak
 * per m², orientation, a whole-number inclination, an obstruction with b_b, h_b and h_o, plus P_pk
 * and E_el_PV_out.
 */
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// PV (or PVT) module field.
    /// </summary>
    public class PvModule
    {
        public PvModule()
        {
            // The three strings start empty, not null, so a new module can be compared or
            // concatenated without a null check.
            Id = string.Empty;
            Description = string.Empty;
            CertificateCode = string.Empty;
        }

        public string Id { get; set; }
        public string Description { get; set; }
        public string CertificateCode { get; set; }
        public TypeOfPvModule TypeOfPvModule { get; set; }
        public TypeOfCover TypeOfCover { get; set; }
        public TypeOfIntegrationAndVentilationOfSolarPanels TypeOfIntegrationAndVentilationOfSolarPanels { get; set; }
        public double Surface { get; set; }
        public double WattPeakPerM2 { get; set; }
        public OrientatieEnum Orientation { get; set; }
        public int Inclination { get; set; }
        public TypeOfObstruction TypeOfObstruction { get; set; }
        public double b_b { get; set; }
        public double h_b { get; set; }
        public double h_o { get; set; }
        public double P_pk { get; set; }
        public double E_el_PV_out { get; set; }
    }
}

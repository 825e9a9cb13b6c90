using Regelgeving.CommonData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Ruimte voor de ISSO 51 berekening met haar schildelen, temperaturen, luchtstromen en warmteverliezen
    /// </summary>
    public class ISSO51Room
    {
        public ISSO51Room()
        {
            EnvelopeParts = new List<ISSO51EnvelopePart>();
            Name = string.Empty;
        }

        public string Name { get; set; }
        public RoomType Type { get; set; }
        public bool IsInside { get; set; }
        public bool IsHeated { get; set; }
        public bool HasThermostat { get; set; }
        public bool IsFreelyVentilated { get; set; }
        public RoomHeatingType HeatingType { get; set; }
        public RoomVentilationSystemType VentilationSystemType { get; set; }
        public RoomVentilationAirType VentilationAirType { get; set; }
        public List<ISSO51EnvelopePart> EnvelopeParts { get; set; }

        /// <summary>
        /// Gebruiksoppervlakte [m²]
        /// </summary>
        public double A_g { get; set; }
        /// <summary>
        /// Verliesoppervlakte: de schildelen die aan de buitenlucht grenzen [m²]
        /// </summary>
        public double A_u { get { return EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Exterior).Sum(x => x.A); } }
        /// <summary>
        /// Oppervlakte ventilatieopeningen (kruipruimte) als deel van de vloer
        /// </summary>
        public double AirVentsSurface { get; set; }

        /// <summary>
        /// Ontwerpbinnentemperatuur [°C]
        /// </summary>
        public double T_i { get; set; }
        public double T_i_set { get; set; }
        /// <summary>
        /// Toevoertemperatuur van de ventilatielucht [°C]
        /// </summary>
        public double T_t { get; set; }
        public double DT1 { get; set; }
        public double DT2 { get; set; }
        public double DTv { get; set; }

        /// <summary>
        /// Specifieke infiltratie [m³/s per m²]
        /// </summary>
        public double q_is { get; set; }
        public double q_i_spec { get; set; }
        public double q_i { get; set; }
        /// <summary>
        /// Ventilatieluchtstroom [m³/s]
        /// </summary>
        public double q_v { get; set; }
        public double n_v { get; set; }
        public double f_type { get; set; }
        public double f_inf { get; set; }
        public double f_v_i { get; set; }
        public double f_v_v { get; set; }
        public double z { get; set; }
        public double H_i { get; set; }

        public double Phi_T { get; set; }
        public double Phi_T_ie { get; set; }
        public double Phi_T_ia { get; set; }
        public double Phi_T_iae { get; set; }
        public double Phi_T_iaBE { get; set; }
        public double Phi_T_ig { get; set; }
        public double Phi_V { get; set; }
        public double Phi_i { get; set; }
        public double Phi_vent { get; set; }
        public double Phi_op { get; set; }
        public double Phi_hu { get; set; }
        public double Phi_verlies { get; set; }
        public double Phi_vv { get; set; }
        public double Phi_leid { get; set; }
        public double Phi_add { get; set; }
        public double Phi_gain { get; set; }
        /// <summary>
        /// Warmteverlies van de ruimte [W]
        /// </summary>
        public double Phi_HL { get; set; }
    }
}

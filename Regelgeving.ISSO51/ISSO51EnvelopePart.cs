using Regelgeving.CommonData;

namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Schildeel van een ruimte voor de ISSO 51 berekening
    /// </summary>
    public class ISSO51EnvelopePart : EnvelopePart
    {
        public ISSO51EnvelopePart()
        {
            f_gw = 1;
        }

        public ISSO51EnvelopePart(EnvelopePart Source) : base(Source)
        {
            f_gw = 1;
        }

        /// <summary>
        /// Toeslag voor warmtebruggen op de U-waarde [W/(m².K)]
        /// </summary>
        public double? DU_TB { get; set; }
        /// <summary>
        /// Zekerheidsfactor voor een scheidingsconstructie met de buren
        /// </summary>
        public double? c_z { get; set; }
        /// <summary>
        /// Temperatuurcorrectiefactor
        /// </summary>
        public double f { get; set; }
        /// <summary>
        /// Correctiefactor voor het grondwater
        /// </summary>
        public double f_gw { get; set; }
        /// <summary>
        /// Specifiek warmteverlies door transmissie [W/K]
        /// </summary>
        public double H_T { get; set; }
        /// <summary>
        /// Verwarmd oppervlak (vloer- of wandverwarming)
        /// </summary>
        public bool IsHeatedSurface { get; set; }
    }
}

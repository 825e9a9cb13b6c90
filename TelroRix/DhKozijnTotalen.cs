/*
 * Holds a group of double-valued totals, named as profile lengths and as glass and panel areas.
 * Each starts at zero, and all are read and written through public properties with no validation
 * or calculation here.
 */
namespace TelroRix
{
    public class DhKozijnTotalen
    {
        public DhKozijnTotalen()
        {
            // Setting each total to 0.0 matches the C# default for double. It also makes clear
            // that callers can add to any total straight after construction.
            KozijnProfielLengte = 0.0;
            RaamProfielLengte = 0.0;
            DeurProfielLengte = 0.0;

            RoosterProfielLengte = 0.0;
            GlasroedesProfielLengte = 0.0;
            TochtprofielenProfielLengte = 0.0;
            GlaslattenProfielLengte = 0.0;
            GlaszettingProfielLengte = 0.0;

            GlasOppervlak = 0.0;
            ZichtbaarGlasOppervlak = 0.0;
            PaneelOppervlak = 0.0;
            ZichtbaarPaneelOppervlak = 0.0;

            DeurDerden = 0.0;
        }

        public double KozijnProfielLengte { get; set; }
        public double RaamProfielLengte { get; set; }
        public double DeurProfielLengte { get; set; }

        public double RoosterProfielLengte{ get; set; }
        public double GlasroedesProfielLengte { get; set; }
        public double TochtprofielenProfielLengte { get; set; }
        public double GlaslattenProfielLengte { get; set; }

        public double GlaszettingProfielLengte { get; set; }

        public double GlasOppervlak { get; set; }
        public double ZichtbaarGlasOppervlak { get; set; }
        public double PaneelOppervlak { get; set; }
        public double ZichtbaarPaneelOppervlak { get; set; }
        /// <summary>
        /// Unlike the other totals, this name does not mark it as a length or an area. It also
        /// starts at zero.
        /// </summary>
        public double DeurDerden { get; set; }
    }
}

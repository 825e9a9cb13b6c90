/*
 * Holds two settable minimum values: MinimaleProfielRestmaatSponningBreedte, which starts at 30.0,
 * and MinimaleProfielRestmaatSponningHoogte, which starts at 13.0. Nothing checks the values that
 * are set.
 */
namespace TelroRix
{
    public class DhKozijnFlexConfig
    {
        public DhKozijnFlexConfig() { }
        /// <summary>
        /// This constructor ignores bron, so an instance made through it keeps the default values.
        /// </summary>
        private DhKozijnFlexConfig(DhKozijnFlexConfig bron) { }


        private double mMinProfRestSponningBreedte = 30.0;
        public double MinimaleProfielRestmaatSponningBreedte
        {
            get { return mMinProfRestSponningBreedte; }
            set { mMinProfRestSponningBreedte = value; }
        }

        private double mMinProfRestSponningHoogte = 13.0;
        public double MinimaleProfielRestmaatSponningHoogte
        {
            get { return mMinProfRestSponningHoogte; }
            set { mMinProfRestSponningHoogte = value; }
        }
    }
}

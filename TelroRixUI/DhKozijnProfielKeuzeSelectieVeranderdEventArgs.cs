namespace TelroRix
{
    /// <summary>
    /// Args van ProfielKeuzeControl wanneer een andere profielset gekozen is.
    /// </summary>
    public class DhKozijnProfielKeuzeSelectieVeranderdEventArgs
    {
        private DhKozijnProfielSet mProfiel;

        public DhKozijnProfielKeuzeSelectieVeranderdEventArgs(DhKozijnProfielSet profiel)
        {
            mProfiel = profiel;
        }

        public DhKozijnProfielSet Profiel
        {
            get { return mProfiel; }
        }
    }
}

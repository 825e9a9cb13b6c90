namespace RDFEngine
{
    /// <summary>
    /// Beheert het actieve model van de geometrie-engine: bij het eerste gebruik wordt het met
    /// EngineWrapper.CreateModel aangemaakt (0 als de engine niet gebruikt wordt).
    /// </summary>
    public static class RDFModelManager
    {
        private static readonly object mLock = new object();
        private static long mActiefModel;

        public static long ActiefModel
        {
            get
            {
                lock (mLock)
                {
                    if (mActiefModel == 0)
                        mActiefModel = EngineWrapper.CreateModel();
                    return mActiefModel;
                }
            }
            set
            {
                lock (mLock)
                {
                    mActiefModel = value;
                }
            }
        }
    }
}

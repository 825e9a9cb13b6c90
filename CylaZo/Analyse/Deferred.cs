using System;

namespace CylaZo.Analyse
{
    /// <summary>
    /// Stelt een object voor waarvan initialisatie pas gedaan wordt bij de eerste toegang. Dit kan tenslotte tijdrovend zijn.
    /// </summary>
    public class Deferred<T>
    {
        #region Attributen

        private Func<T> mInitializer;

        /// <summary>
        /// Remembered separately from mValue, so that an initializer returning default(T) still
        /// counts as done and is not run again.
        /// </summary>
        private bool mIsInitialized;

        private T mValue;

        #endregion Attributen

        #region Constructors

        public Deferred(Func<T> initializer)
        {
            this.mInitializer = initializer;
        }

        #endregion Constructors

        #region Methoden

        public T GetValue()
        {
            // The initializer runs only on the first call; later calls return the stored value,
            // even when it is null.
            if (!this.mIsInitialized)
            {
                this.mValue = this.mInitializer();
                this.mIsInitialized = true;
            }

            return this.mValue;
        }

        #endregion Methoden
    }
}

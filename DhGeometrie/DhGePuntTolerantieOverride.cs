using System;

namespace DhGeometrie
{
    /// <summary>
    ///     Tijdelijk wijzigt de toegestane tolerantie in een punt.
    /// </summary>
    public class DhGePuntTolerantieOverride : IDisposable
    {
        /// <summary>
        ///     Constructor kan de mate van tolerantie aangeven. If this is specified than that value is being used during the
        ///     duration. When the instance is being disposed the old value will be restored.
        /// </summary>
        /// <param name="puntTolerantie">Point tolerance override</param>
        public DhGePuntTolerantieOverride(double puntTolerantie)
        {
            // The previous value is captured before it is overwritten so that Dispose can restore
            // it. When scopes are nested, dispose them in reverse order of creation, or an inner
            // value will outlive its scope.
            oldPointTolerance = DhGePunt.PuntTolerantie;
            DhGePunt.PuntTolerantie = puntTolerantie;
        }

        /// <summary>
        ///     Constructor allows both point tolerance and angle tolerance overrides.
        /// </summary>
        /// <param name="puntTolerantie">Point tolerance override</param>
        /// <param name="hoekTolerantie">Angle tolerance override in radians</param>
        public DhGePuntTolerantieOverride(double puntTolerantie,
            double hoekTolerantie)
        {
            oldPointTolerance = DhGePunt.PuntTolerantie;
            DhGePunt.PuntTolerantie = puntTolerantie;
            oldAngleTolerance = DhGeRichting.HoekTolerantie;
            DhGeRichting.HoekTolerantie = hoekTolerantie;
            // Dispose restores the angle tolerance only when this flag is set, so the point-only
            // constructor never touches it.
            angleToleranceSet = true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected overridables

        /// <summary>
        ///     The protected variant of dispose. If isDisposing = <value>true</value> dispose of the managed resources. In any
        ///     case dispose of the unmanaged resources. NOTE: If you need to dispose of unmanaged resources, then you MUST use a
        ///     Finalizer. <seealso cref="http://msdn2.microsoft.com/en-us/library/b1yfkh5e(vs.80).aspx" />
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so they cannot overwrite a value set later by
            // another scope.
            if (disposed) return;
            // When called with false, the shared tolerances are left unchanged.
            if (disposing)
            {
                DhGePunt.PuntTolerantie = oldPointTolerance;
                if (angleToleranceSet)
                    DhGeRichting.HoekTolerantie = oldAngleTolerance;
            }

            disposed = true;
        }

        #endregion

        #region Private members

        private          bool   disposed;
        private          bool   angleToleranceSet;
        private readonly double oldPointTolerance = 0.05;
        private readonly double oldAngleTolerance = 0.00001;

        #endregion
    }
}

using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Basisklasse voor een relatie tussen twee elementen.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGeElementRelatie
    {
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGeElement mElement1;
        /// <summary>
        /// Hulpvariabele
        /// </summary>
        private DhGeElement mElement2;

        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeElementRelatie()
        {
            // The elements can only be set through the constructor; both stay null with this one.
            mElement1 = null;
            mElement2 = null;
        }
        /// <summary>
        /// Hulpconstructor
        /// </summary>
        /// <param name="_Element1">Eerste element.</param>
        /// <param name="_Element2">Tweede element.</param>
        public DhGeElementRelatie(
            DhGeElement _Element1,
            DhGeElement _Element2
        )
        {
            mElement1 = _Element1;
            mElement2 = _Element2;
        }

        //Properties
        /// <summary>
        /// Eerste element
        /// </summary>
        public DhGeElement Element1
        {
            get { return mElement1; }
        }
        /// <summary>
        /// Tweede element
        /// </summary>
        public DhGeElement Element2
        {
            get { return mElement2; }
        }

        /// <summary>
        /// Verwerkt de relatie.
        /// </summary>
        /// <param name="Container">Container object.</param>
        public virtual void Verwerk(
            DhGeGeometrie Container
        )
        {
        }
    }
}

using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Class waarin bijgehouden wordt of de lijn tussen twee vertekvlakken wel of niet zichtbaar moet zijn,
    /// en welke vlakken het zijn.
    /// </summary>
    public class VerstekInfo
    {
        #region fields en properties

        /// <summary>
        /// Eerste vlak.
        /// </summary>
        public DhGeBasisVlakPlat Vlak1 { get; private set; }

        /// <summary>
        /// Tweede vlak.
        /// </summary>
        public DhGeBasisVlakPlat Vlak2 { get; private set; }

        /// <summary>
        /// Is lijn1 zichtbaar in de kijkrichting?
        /// </summary>
        public bool Lijn1Zichtbaar { get; private set; }
        /// <summary>
        /// Is lijn2 zichtbaar in de kijkrichting?
        /// </summary>
        public bool Lijn2Zichtbaar { get; private set; }

        #endregion

        #region constructors

        /// <summary>
        /// De Constructor
        /// </summary>
        public VerstekInfo(DhGeBasisVlakPlat vlak1, DhGeBasisVlakPlat vlak2, bool lijn1Zichtbaar, bool lijn2Zichtbaar)
        {
            // Only stores the values. Neither plane is checked for null, and the two visibility
            // flags are set separately for the two lines.
            Vlak1 = vlak1;
            Vlak2 = vlak2;
            Lijn1Zichtbaar = lijn1Zichtbaar;
            Lijn2Zichtbaar = lijn2Zichtbaar;
        }
        #endregion

    }
}

namespace TelroRix
{
    /// <summary>
    /// Arg voor de eigenschappen voor het serie bewerken, waarbij er nog
    /// aangepast kan worden voordat het inlezen wordt gedaan. Bij serie 
    /// inbrengen waarbij serie werd aangepast.
    /// </summary>
    public class DhKozijnSerieInlezenEventArgs
    {
        private DhKozijnSerie mSerie;

        /// <summary>
        /// The serie is passed by reference, so a handler can still change it before it is read in.
        /// </summary>
        public DhKozijnSerieInlezenEventArgs(DhKozijnSerie serie)
        {
            mSerie = serie;
        }

        public DhKozijnSerie Serie
        {
            get
            {
                return mSerie;
            }
        }
    }

    /// <summary>
    /// Args voor de GUI om de veranderde info te laten in de serie editor. Wordt
    /// gebruikt door kozijneditor om aan te geven dat serie-eigenschappen die 
    /// betrekking hebben tot de datamodel zijn veranderd (bijvoorbeeld breedte), 
    /// zodat de kozijneditor dit kan laten weten.
    /// </summary>
    public class DhKozijnSerieVeranderdEventArgs
    {
        private DhKozijnSerie mSerie;

        /// <summary>
        /// The serie itself is passed so the editor can read the changed properties straight from
        /// it.
        /// </summary>
        public DhKozijnSerieVeranderdEventArgs(DhKozijnSerie serie)
        {
            mSerie = serie;
        }

        public DhKozijnSerie Serie
        {
            get
            {
                return mSerie;
            }
        }
    }

    /// <summary>
    /// Geeft weer of de sjabloon werd geaccepteerd.
    /// </summary>
    public class DhKozijnSerieSjabloonKeuzeEventArgs
    {
        private bool mIsGeldig;

        /// <summary>
        /// Set once here; handlers can read whether the template was accepted but cannot change it.
        /// </summary>
        public DhKozijnSerieSjabloonKeuzeEventArgs(bool isGeldig)
        {
            mIsGeldig = isGeldig;
        }

        public bool IsGeldig
        {
            get
            {
                return mIsGeldig;
            }
        }
    }
}

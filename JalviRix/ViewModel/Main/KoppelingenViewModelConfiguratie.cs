/*
 * Holds the switches that steer KoppelingenViewModel and its children, with one factory per
 * context. The field defaults turn DirectWijzigen, ToonLijst and MagGroepsKenmerkKoppelen on and
 * the rest off. Each factory overrides only what differs, and after creation only ToonKenmerken
 * can be changed.
 */
namespace JalviRix.ViewModel.Main
{
    public class KoppelingenViewModelConfiguratie
    {
        /// <summary>
        /// The field initializers run before each factory's object initializer, so these defaults
        /// apply to whatever a factory leaves unset.
        /// </summary>
        private bool m_DirectWijzigen = true;
        private bool m_IsDialoog;
        private bool m_ToonLijst = true;
        private bool m_ToonVerwijderde;
        private bool m_MagGroepsKenmerkKoppelen = true;
        private bool m_MagKenmerkenKoppelen;
        private bool m_ToonKenmerken;

        private bool m_VoerOpbouwControleUit;

        public bool IsDialoog => m_IsDialoog;

        public bool DirectWijzigen => m_DirectWijzigen;

        public bool ToonVerwijderde => m_ToonVerwijderde;

        public bool MagGroepsKenmerkKoppelen => m_MagGroepsKenmerkKoppelen;

        public bool MagKenmerkenKoppelen => m_MagKenmerkenKoppelen;

        public bool ToonKenmerken { get => m_ToonKenmerken; set => m_ToonKenmerken = value; }

        public bool ToonLijst => m_ToonLijst;

        /// <summary>
        /// Exposes m_VoerOpbouwControleUit, which only the main-view factory switches on.
        /// </summary>
        internal bool ControleerOpbouw => m_VoerOpbouwControleUit;

        /// <summary>
        /// The only configuration that is not a dialog: kenmerken are shown, neither kind of
        /// kenmerk coupling is allowed, and the opbouw check is on.
        /// </summary>
        public static KoppelingenViewModelConfiguratie MaakVoorMainView()
        {
            return new KoppelingenViewModelConfiguratie
            {
                m_ToonKenmerken = true,
                // in main view om gekoppelde deelobjecten wordt gegaan.
                m_MagGroepsKenmerkKoppelen = false,
                m_MagKenmerkenKoppelen = false,
                m_VoerOpbouwControleUit = true
            };
        }

        /// <summary>
        /// MagGroepsKenmerkKoppelen keeps its true default and ToonKenmerken stays false, so the
        /// kenmerk type is left out of the children.
        /// </summary>
        public static KoppelingenViewModelConfiguratie MaakVoorNieuwBouwObjectDialoog(bool toonLijst)
        {
            return new KoppelingenViewModelConfiguratie
            {
                m_IsDialoog = true,
                m_ToonLijst = toonLijst,
                // in Dialoog buwobject niet om gekoppelde deelobjecten wordt gegaan,
                // Dit wordt gedaan nadat het nieuwe bouwobject is toegevoegd.
                m_MagKenmerkenKoppelen = false
            };
        }

        /// <summary>
        /// The only variant that turns DirectWijzigen off; MagKenmerkenKoppelen follows
        /// toonKenmerken, so kenmerken can be coupled exactly when they are shown.
        /// </summary>
        internal static KoppelingenViewModelConfiguratie MaakVoorOpbouwDialoog(bool toonVerwijderde, bool toonKenmerken)
        {
            return new KoppelingenViewModelConfiguratie
            {
                m_DirectWijzigen = false,
                m_ToonVerwijderde = toonVerwijderde,
                m_ToonKenmerken = toonKenmerken,
                // in opbouwdialoog wel of niet om gekoppelde deelobjecten wordt gegaan afhankelijk van de opties in de dialoog.
                m_MagKenmerkenKoppelen = toonKenmerken,
                m_IsDialoog = true
            };
        }
    }
}

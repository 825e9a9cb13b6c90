using DhGebouwModel;
using System;

namespace TelroRix
{
    public class DhKozijnSessieFactory
    {
        private static Func<DhKozijnSessie> m_KozijnSessieFunctie;

        /// <summary>
        /// De huidige kozijnsessie, wordt via de statische variabele "m_KozijnSessieFunctie" bepaalt
        /// </summary>
        public static DhKozijnSessie Huidig()
        {
            // The first call without a function creates one session. It then installs a function
            // returning that same session, so later calls share it until ZetKozijnSessieFunctie
            // replaces it.
            if (m_KozijnSessieFunctie == null)
            {
                var Sessie = new DhKozijnSessie();
                DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => Sessie);
                return Sessie;
            }
            return m_KozijnSessieFunctie();
        }

        /// <summary>
        /// Stelt de huidige functie in die de actieve kozijn sessie ophaalt
        /// </summary>
        /// <param name="KozijnSessieFunctie"></param>
        public static void ZetKozijnSessieFunctie(Func<DhKozijnSessie> KozijnSessieFunctie)
        {
            m_KozijnSessieFunctie = KozijnSessieFunctie;
        }

        /// <summary>
        /// Geeft de KozijnSessie van de actieve ProjectSessie
        /// </summary>
        public static DhKozijnSessie ActieveKozijnSessie
        {
            get
            {
                return m_KozijnSessieFunctie();
            }
        }
        /// <summary>
        /// Geeft aan of er een actieve kozijnsessie beschikbaar is
        /// </summary>
        public static bool isKozijnSessieActief =>  m_KozijnSessieFunctie != null;
    }
}

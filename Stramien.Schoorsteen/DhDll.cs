/*
 * Starts and stops this assembly. Opstarten registers the assembly and subscribes the chimney
 * event handler, and Afsluiten unsubscribes it. The flag mInDeLucht, which holds 0 or 1, makes
 * repeated calls neither add nor remove the handler twice.
 */
using LorsaLin;
using FenteNia;

using System.Reflection;

namespace Stramien.Schoorsteen
{
    public class DhDll
    {
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                DhReOperatieSchoorsteen.VoerUitStramienEvent += DhSchoorSteenEventHandler.VoerUitStramienEvent;
                mInDeLucht = 1;
            }
        }

        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                DhReOperatieSchoorsteen.VoerUitStramienEvent -= DhSchoorSteenEventHandler.VoerUitStramienEvent;
                mInDeLucht = 0;
            }
        }

        static DhDll()
        {
            mInDeLucht = 0;
        }

        /// <summary>
        /// Set to 1 after a successful Opstarten and back to 0 by Afsluiten; both methods test it
        /// before acting.
        /// </summary>
        private static int mInDeLucht;
    }
}

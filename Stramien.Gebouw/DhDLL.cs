/*
 * Registers this assembly and subscribes DhGebouw.VoerUitStramienEvent once on startup. mInDeLucht
 * (0 or 1) stops repeated Opstarten calls from subscribing twice and lets Afsluiten unsubscribe
 * only after a start.
 */
using System.Reflection;
using DhGeometrie;
using FenteNia;
using LorsaLin;

namespace Stramien.Gebouw
{
    public class DhDll
    {
        private static int mInDeLucht = 0;

        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());

                DhReOperatieGebouw.VoerUitStramienEvent += DhGebouw.VoerUitStramienEvent;
				mInDeLucht = 1;
			}
        }

        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                DhReOperatieGebouw.VoerUitStramienEvent -= DhGebouw.VoerUitStramienEvent;
                mInDeLucht = 0;
            }
        }

    }
}

/*
 * Registers the executing assembly once and subscribes a static handler to a static event;
 * shutdown removes that subscription, and a static flag makes repeated calls do nothing.
 */
using System.Reflection;

using DhObject;
using LorsaLin;
using TorleVel;
using DhGeometrie;
using FenteNia;
using DhGeometrieBewerkingen;

namespace Stramien.Trap
{
    public class DhDll
    {
        /// <summary>
        /// Zero means not started and one means started, so a second start cannot add a duplicate
        /// handler.
        /// </summary>
        static int mInDeLucht = 0;
        //--------------------------------- DhTraprVanStramienDll begin --------------------------------

        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());

                DhReOperatieTrap.VoerUitStramienEvent += new DhReOperatieTrap.VoerUitStramien(DhTrapEventHandler.VoerUitStramienEvent);
                mInDeLucht = 1;
            }
        }

        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                // A new delegate for the same static method compares equal to the added one, so
                // this removes it.
                DhReOperatieTrap.VoerUitStramienEvent -= new DhReOperatieTrap.VoerUitStramien(DhTrapEventHandler.VoerUitStramienEvent);

                mInDeLucht = 0;
            }
        }

       //--------------------------------- DhTraprVanStramienDll eind ---------------------------------
   }
}

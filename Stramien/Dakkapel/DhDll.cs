/*
 * Registers this assembly and hooks the dormer materialisation event to DhDakkapel. Afsluiten
 * unhooks the event, and a static 0/1 flag keeps repeated start or stop calls from acting twice.
 */
using FenteNia;
using DhDaken;

namespace Stramien.Dakkapel
{
    public class DhDll
    {
        private static int mInDeLucht = 0; 

        static DhDll()
        {
            mInDeLucht = 0;
        }

        public static System.Reflection.Assembly GeefAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            // Without this check, a second call would add the handler again and it would run twice
            // per event.
            if (mInDeLucht == 0)
            {
                LorsaLin.DhRegistratie.RegistreerAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                mInDeLucht = 1;

                DhReOperatieDakkapelMaterialisatie.VoerUitStramienEvent += new DhReOperatieDakkapelMaterialisatie.VoerUitStramien(DhDakkapel.VoerUitStramienEvent);
            }
        }

        /// <summary>
        /// Moet worden opgeroepen als de DLL niet meer wordt gebruikt
        /// </summary>
        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                // A new delegate still removes the handler because delegate equality compares
                // target and method.
                DhReOperatieDakkapelMaterialisatie.VoerUitStramienEvent -= new DhReOperatieDakkapelMaterialisatie.VoerUitStramien(DhDakkapel.VoerUitStramienEvent);

                mInDeLucht = 0;
            }
        }

    }
}

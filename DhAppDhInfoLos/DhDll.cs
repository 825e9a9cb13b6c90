/*
 * Starts and stops the library. Opstarten registers this assembly with LorsaLin.DhRegistratie and
 * then registers a DhApplicatieIFC and a DhApplicatieRevit instance, guarded by a static flag so
 * that repeated calls do nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace DhAppDhInfoLos
{
    [Guid("583D4628-9A98-4ACF-9B45-7A2B0AFDB755")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhDll
    {
        /// <summary>
        /// 0 means not started and 1 means started; Afsluiten only clears it, so a later Opstarten
        /// registers the assembly and both applications again.
        /// </summary>
        private static int mInDeLucht = 0;

        static DhDll()
        {
            mInDeLucht = 0;
        }
        public DhDll()
        {
        }

        static public System.Reflection.Assembly GeefAssembly()
        {
            return System.Reflection.Assembly.GetExecutingAssembly();
        }

        static public void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                LorsaLin.DhRegistratie.RegistreerAssembly(System.Reflection.Assembly.GetExecutingAssembly());

                mInDeLucht = 1;

                // Registreer de applicaties die deze DLL ondersteunt
                DhApplicatieRegistratie.RegistreerApplicatie(new DhApplicatieIFC());
                DhApplicatieRegistratie.RegistreerApplicatie(new DhApplicatieRevit());
            }
        }

        static public void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                mInDeLucht = 0;
            }
        }
    } // Class DhDll
}

/*
 * Starts and stops the module through a static flag. Opstarten registers this assembly with
 * LorsaLin.DhRegistratie and subscribes the frame-parametrisation callback. Afsluiten only resets
 * the flag.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using DorviNo;
using DhOplosser;
using FenteNia;

namespace TelroRix
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhDll
    {
        /// <summary>
        /// 0 means not started and 1 means started. The check in Opstarten keeps repeated calls
        /// from registering the assembly twice or adding the callback to the event a second time.
        /// </summary>
        private static int mInDeLucht = 0;

        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                mInDeLucht = 1;
                DhReOperatieParametriseerKozijn.InstantieParametriseerKozijn +=
                    DhKozijnParametriseerCallback.ParametriseerKozijn;
            }
        }

        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                mInDeLucht = 0;
            }
        }
    }
}

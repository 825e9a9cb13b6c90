/*
 * Registers the executing assembly with DhRegistratie once, guarded by a static flag that
 * Afsluiten resets; GeefAssembly returns that same assembly.
 */
using System.Reflection;
using Common.Logging;
using LorsaLin;

namespace DhOptionsLibrary
{
    public class DhDll
    {
        static int mInDeLucht = 0;

        static DhDll()
        {
        }

        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        public static void Opstarten()
        {
            // The flag keeps repeated Opstarten calls from registering twice, while a call after
            // Afsluiten registers again.
            if (mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                mInDeLucht = 1;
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

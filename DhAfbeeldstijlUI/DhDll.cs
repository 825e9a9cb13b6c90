using System;
using System.Reflection;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Static state is shared by the whole process, so start-up and shut-down act on one
    /// module-wide flag.
    /// </summary>
    public class DhDll
    {
        /// <summary>
        /// Stays 0 until Opstarten has run and returns to 0 after Afsluiten; it keeps a second
        /// Opstarten call from starting modules or registering types twice.
        /// </summary>
        private static int mInDeLucht = 0;

        // Functie Assembly om versienummer te kunnen opvragen bij het programma.
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        // Oproepen bij opstarten programma.
        public static void Opstarten()
        {
            // Repeated calls do nothing until Afsluiten has reset the flag.
            if (mInDeLucht == 0)
            {
                // Onderliggende modules opstarten.
                DhGeometrie.DhDll.Opstarten();
                // Underlying modules start before this assembly is registered, so the types it
                // registers can rely on theirs.
                DhAfbeeldstijl.DhDll.Opstarten();

                // Nieuwe moduletypes bij datatype Type registreren ("registry").
                var a = Assembly.GetExecutingAssembly();
                LorsaLin.DhRegistratie.RegistreerAssembly(a);

                // Opstartklaar!
                mInDeLucht = 1;
            }
        }

        // Oproepen bij afsluiten programma.
        public static void Afsluiten()
        {
            // Only clears the flag; the started modules are not shut down here.
            if (mInDeLucht == 1)
            {
                // Eind.
                mInDeLucht = 0;
            }
        }
    }
}

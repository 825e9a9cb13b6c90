using System.Reflection;
using LorsaLin;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Opstarten en afsluiten van deze dll
    /// </summary>
    public class DhDll
    {
        /// <exclude/>
        private static int mInDeLucht;

        static DhDll()
        {
            mInDeLucht = 0;
        }

        /// <summary>
        /// Geeft de Assembly van de dll terug
        /// </summary>
        /// <returns>De Assembly</returns>
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Functie te registreren
        /// </summary>
        public static void Opstarten()
        {
            // A counter used as a flag, so repeated calls register the assembly only once.
            if (mInDeLucht == 0)
	        {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                
		        mInDeLucht = 1;
	        }
        }

        /// <summary>
        /// Functie om los te maken uit de geheugenstructuur
        /// </summary>
        public static void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                // Only resets the flag; nothing that Opstarten registered is undone.
                mInDeLucht = 0;
            }
        }
    }
}

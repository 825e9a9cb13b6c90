using System.Reflection;
using LorsaLin;

namespace DhEval
{
    /// <summary>
    /// Functie   : Startpunt en geinitialeerde instance van een bibliotheek
    /// </summary>
    public class DhDll
    {
        /// <summary>
        /// 0 means not started, 1 means started; Opstarten registers the assembly only on the 0 to
        /// 1 step, so repeated calls register it once.
        /// </summary>
        private static int mInDeLucht = 0;

        /// <summary>
        /// Functie : Geeft de assembly terug van deze DLL
        /// </summary>
        /// <returns>Assembly</returns>
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Functie : Opstarten van een bibliotheek
        /// </summary>
        public static void Opstarten()
        {
            // Guards against registering the same assembly twice with DhRegistratie.
            if(mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                mInDeLucht = 1;
            }
        }

        /// <summary>
        /// Functie : Afsluiten van een bibliotheek
        /// </summary>
        public static void Afsluiten()
        {
            // Afsluiten only resets the flag, so a later Opstarten registers the assembly again.
            if(mInDeLucht == 1)
            {
                mInDeLucht = 0;
            }
        }
    }
}

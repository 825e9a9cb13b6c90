using System.Reflection;
using LorsaLin;

namespace DhGebouwModel.Modifications
{
    public class DhDll
    {
        static DhDll()
        {
            // Zero means the assembly is not registered, and one means it is.
            mInDeLucht = 0;
        }

        /// <summary>
        /// Returns the unique Assembly of this class
        /// </summary>
        /// <returns> The unique Assembly of this class</returns>
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }

        /// <summary>
        /// Starts the Assembly and registers its content
        /// </summary>
        public static void Opstarten()
        {
            // Registration runs only once, so repeated start-up calls do not register the assembly
            // twice; nothing here guards against concurrent calls.
            if (mInDeLucht == 0)
            {
                DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                mInDeLucht = 1;
            }
        }

        /// <summary>
        /// Ends this class, does nothing
        /// </summary>
        /// <returns></returns>
        public static bool Afsluiten()
        {
            try
            {
                // Shutdown only clears the flag; registered types stay registered, and a later
                // Opstarten registers the assembly again.
                if (mInDeLucht == 1)
                {
                    mInDeLucht = 0;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static int mInDeLucht;
    }
}

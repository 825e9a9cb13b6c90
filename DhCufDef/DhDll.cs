/*
 * Registers the executing assembly with DhRegistratie once, using mInDeLucht as a 0/1 flag.
 * Afsluiten only clears the flag, so a later Opstarten registers again.
 */
using System.Reflection;
using LorsaLin;

namespace DhCufDef
    {
    public class DhDll
        {
        static private int mInDeLucht = 0;

		static public Assembly GeefAssembly()
            {
			return Assembly.GetExecutingAssembly();
            }

        static public void Opstarten()
            {
            if (mInDeLucht == 0)
                {
                DhRegistratie.RegistreerAssembly( Assembly.GetExecutingAssembly() );
                // The flag is set only after registration has returned.
                mInDeLucht = 1;
                }
            }

        static public void Afsluiten()
            {
            if (mInDeLucht == 1)
                {
                mInDeLucht = 0;
                }
            }
        }
    }

/*
 * Registers the executing assembly with LorsaLin.DhRegistratie only once, using a counter that
 * Opstarten raises from 0 to 1 and Afsluiten lowers back to 0.
 */
using System.Reflection;

namespace DhEditorGeometry
{
    public class DhDll
    {
        static private int mInDeLucht = 0;
        public static Assembly GeefAssembly()
        {
            return Assembly.GetExecutingAssembly();
        }
        static public void Opstarten()
        {
            if (mInDeLucht == 0)
            {
                LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
                ++mInDeLucht;
            }
        }
        static public void Afsluiten()
        {
            if (mInDeLucht == 1)
            {
                --mInDeLucht;
            }
        }
    }
}

/*
 * Registers this assembly with DhRegistratie on the first Opstarten call, and hands the same
 * assembly out through GeefAssembly.
 */
using System.Reflection;

namespace DhDocumentUI
{
  public class DhDll
  {
    private static int mInDeLucht = 0;

    public static Assembly GeefAssembly()
    {
      return Assembly.GetExecutingAssembly();
    }

    public static void Opstarten()
    {
      if (mInDeLucht == 0)
      {
        // Registreer deze DLL aan DhRegistratie
        LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
        // Set only after registering, so later Opstarten calls skip the registration.
        mInDeLucht = 1;
      }
    }
  }
}

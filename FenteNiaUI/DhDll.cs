/*
 * Starts this assembly once: Opstarten starts FenteNia.DhDll, then registers this assembly, and a
 * static flag blocks repeats until Afsluiten clears it.
 */
using System.Reflection;

namespace FenteNiaUI
{
  public class DhDll
  {
    private static int mInDeLucht = 0;

    static DhDll()
    {
    }

    public static Assembly GeefAssembly()
    {
      return Assembly.GetExecutingAssembly();
    }

    public static void Opstarten()
    {
      if (mInDeLucht == 0)
      {
        FenteNia.DhDll.Opstarten();

        // Registreer deze DLL aan DhRegistratie
        LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());

        // Set last, so a throw above leaves 0 and a later call retries.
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

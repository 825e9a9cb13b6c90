/*
 * Registers this assembly with DhRegistratie once per start: Opstarten registers only while the
 * flag is 0 and then sets it to 1. Afsluiten clears the flag, so a later Opstarten registers
 * again.
 */
using System.Reflection;
using LorsaLin;

namespace DhAfbeeldstijl
{
  public class DhDll
  {
    #region Methods

    public static Assembly GeefAssembly()
    {
      return (Assembly.GetExecutingAssembly());
    }

    public static void Opstarten()
    {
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

    #endregion Methods

    #region Private

    private static int mInDeLucht = 0;

    #endregion Private
  }
}

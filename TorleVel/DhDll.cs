/*
 * Registers this assembly with DhRegistratie on the first Opstarten call and remembers that in a
 * flag, which Afsluiten resets.
 */
using System;


using System.Reflection;


namespace TorleVel
{
   public static class DhDll
   {
      private static Int32 mInDeLucht = 0;


      static DhDll()
      { }

      public static Assembly GeefAssembly()
      {
         return Assembly.GetExecutingAssembly();
      }

      public static void Opstarten()
      {
         // After Afsluiten resets the flag, a later Opstarten registers the assembly again.
         if( mInDeLucht == 0 ) {
            LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
            mInDeLucht = 1;
         }
      }

      public static void Afsluiten()
      {
         if( mInDeLucht == 1 ) {
            mInDeLucht = 0;
         }
      }
   }
}

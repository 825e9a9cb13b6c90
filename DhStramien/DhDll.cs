namespace DhStramien
{
    using System.Reflection;

   /// <summary>
   /// Registratie van de stramien DLL.
   /// </summary>
   public class DhDll
   {
      /// <summary>
      /// status flag voor DLL bezig of DLL gestopt.
      /// </summary>
      private static int mInDeLucht = 0;
      /// <summary>
      /// Geeft de assembly van de DLL.
      /// </summary>
      /// <returns>Assembly van de DLL</returns>
      public static Assembly GeefAssembly()
      {
         return Assembly.GetExecutingAssembly();
      }
      /// <summary>
      /// Kerninitialisatie
      /// </summary>
      public static void Opstarten()
      {
         // The guard makes a repeated Opstarten register the assembly only once. Afsluiten resets
         // the flag, so a later Opstarten registers it again.
         if (mInDeLucht == 0)
         {
            LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
            mInDeLucht = 1;
         }
      }
      /// <summary>
      /// Kernfinalisatie
      /// </summary>
      public static void Afsluiten()
      {
         if (mInDeLucht == 1)
         {
            mInDeLucht = 0;
         }
      }
   }
}

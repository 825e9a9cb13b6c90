using System.Reflection;
using System.Runtime.InteropServices;

namespace DhDocument {

  /// <summary>
  /// Kept out of COM, because the start and stop calls are meant to be used only from .NET.
  /// </summary>
  [ComVisible(false)]
  public class DhDll {
    // Deze module ten behoeve van opstarten DhDocument.Dll
    static DhDll() {}
    /// <summary>
    /// 0 means not started and 1 means started. The flag makes repeated calls to start or stop do
    /// nothing.
    /// </summary>
    private static int mInDeLucht = 0;


    public static Assembly GeefAssembly() {
      return Assembly.GetExecutingAssembly();
    }

    /// <summary>
    /// Opstarten van bestandssysteem-dll. Voor alle zekerheid wordt dll-opstarten meerdere
    /// malen gesignaleerd worden geen problemen verwacht, omdat de opstartprocedure geïdempotent
    /// is. Daarom heeft het ook hier geen zin een exception te werpen.
    /// </summary>
    public static void Opstarten() {
      // The check and the set are not atomic, so two threads starting at the same moment can both
      // run the start-up.
      if (mInDeLucht == 0) {
        LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
        
        DhBestandsSysteem.Opstarten();

        // The flag is set only after both steps succeed, so an exception leaves it at 0 and a
        // later call retries everything.
        mInDeLucht = 1;
      }
    }

    /// <summary>
    /// Afsluiten van bestandssysteem-dll. Voor alle zekerheid wordt dll-afsluiten meerdere
    /// malen gesignaleerd worden geen problemen verwacht, omdat de afsluitprocedure geïdempotent
    /// is. Daarom heeft het ook hier geen zin een exception te werpen.
    /// </summary>
    public static void Afsluiten() {
      // Stopping is done only after a successful start, so calling it twice or calling it first
      // does nothing.
      if (mInDeLucht == 1) {
        DhBestandsSysteem.Afsluiten();

        mInDeLucht = 0;
      }
    }
  }
}

using System;
using System.Runtime.InteropServices;

namespace DBBCommonUI
{
  /// <summary>
  /// Hulpfuncties voor de samenwerking met andere programma's.
  /// </summary>
  public static class ProgramHelpers
  {
    private const int ASFW_ANY = -1;

    [DllImport("user32.dll")]
    private static extern bool AllowSetForegroundWindow(int dwProcessId);

    /// <summary>
    /// Staat een ander programma (CAD dat op een meetverzoek antwoordt) toe zijn venster naar de
    /// voorgrond te halen. Zonder user32 (niet Windows) is er niets toe te staan.
    /// </summary>
    public static void VerleenVoorgrondToestemming()
    {
      try
      {
        AllowSetForegroundWindow(ASFW_ANY);
      }
      catch (DllNotFoundException)
      {
      }
      catch (EntryPointNotFoundException)
      {
      }
    }
  }
}

using DBBCommonUI;

namespace CYMELIACommonUI
{
  /// <summary>
  /// Icoonknop in de huisstijl van CYMELIA.
  /// </summary>
  public class CYMELIAIconButton : DBBIconButton
  {
  }
}

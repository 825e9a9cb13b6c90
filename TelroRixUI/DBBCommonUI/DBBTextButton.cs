using System.Windows.Forms;

namespace DBBCommonUI
{
  /// <summary>
  /// Knop met tekst in de huisstijl van de dialogen.
  /// </summary>
  public class DBBTextButton : Button
  {
  }
}

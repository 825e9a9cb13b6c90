using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelroRixUI.Controls
{
  /// <summary>
  /// Kopregel boven een groep velden.
  /// </summary>
  public class GroepHeader : Label
  {
    public GroepHeader()
    {
      this.Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold);
    }

    public GroepHeader(IContainer container) : this()
    {
      container?.Add(this);
    }
  }

  /// <summary>
  /// Kopregel boven een deelgroep velden.
  /// </summary>
  public class GroepSubHeader : Label
  {
    public GroepSubHeader()
    {
    }

    public GroepSubHeader(IContainer container) : this()
    {
      container?.Add(this);
    }
  }
}

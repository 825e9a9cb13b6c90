using System;
using System.Drawing;
using System.Windows.Forms;

namespace CYMELIACommonUI
{
  /// <summary>
  /// Icoonknop met een pijl aan de rechterkant: een klik op de pijl geeft DropDownClick en opent
  /// het DropDownControl onder de knop wanneer dat items heeft; elders is het een gewone klik.
  /// </summary>
  public class CYMELIAIconDropDownButton : CYMELIAIconButton
  {
    private const int PijlBreedte = 10;
    private bool mKlikOpPijl;

    public ContextMenuStrip DropDownControl { get; set; }

    public event EventHandler DropDownClick;

    protected override void OnMouseDown(MouseEventArgs mevent)
    {
      mKlikOpPijl = mevent.X >= this.Width - PijlBreedte;
      base.OnMouseDown(mevent);
    }

    protected override void OnClick(EventArgs e)
    {
      if (!mKlikOpPijl)
      {
        base.OnClick(e);
        return;
      }
      mKlikOpPijl = false;
      DropDownClick?.Invoke(this, e);
      if (DropDownControl != null && DropDownControl.Items.Count > 0)
        DropDownControl.Show(this, new Point(0, this.Height));
    }

    protected override void OnPaint(PaintEventArgs pevent)
    {
      base.OnPaint(pevent);
      int x = this.Width - PijlBreedte / 2 - 2, y = this.Height / 2;
      pevent.Graphics.FillPolygon(Brushes.Black, new[] { new Point(x - 3, y - 1), new Point(x + 3, y - 1), new Point(x, y + 2) });
    }
  }
}

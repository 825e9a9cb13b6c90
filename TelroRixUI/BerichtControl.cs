/*
 * Shows a stack of BerichtControlItem messages one at a time. Toon pushes an item and displays it,
 * and the Verberg overloads remove an item and then either redisplay whatever is now last or hide
 * the panel when none remain. The list mItems alone decides what is shown, so the newest item
 * always covers older ones. ToonBericht and Verberg set mZichtbaar, which OnPaint reads to decide
 * whether to draw a border around the panel.
 */
using TelroRix;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelroRixUI
{
  public partial class BerichtControl : UserControl
  {
    private bool mZichtbaar;
    private DhKozijnErrorEnum mStatus = DhKozijnErrorEnum.Melding;
    private List<BerichtControlItem> mItems = new List<BerichtControlItem>();

    public BerichtControl()
    {
      InitializeComponent();
      this.Verberg();
    }

    public void Verberg()
    {
      if (mItems.Count > 0)
      {
        this.Verberg(mItems.Last());
      }
    }

    /// <summary>
    /// Removes only one occurrence, so an item passed to Toon twice is still listed afterwards.
    /// When items remain, the new last one is displayed again instead of hiding the panel.
    /// </summary>
    public void Verberg(BerichtControlItem item)
    {
      if (mItems.Contains(item))
      {
        mItems.Remove(item);
      }
      if (mItems.Count > 0)
      {
        this.ToonBericht();
      }
      else
      {
        this.panel1.Visible = false;
        foreach (Control c in this.panel1.Controls)
        {
          c.Visible = false;
        }
        this.BackColor = System.Drawing.Color.Transparent;
        this.mZichtbaar = false;
      }
    }

    public void Toon(BerichtControlItem item)
    {
      mItems.Add(item);
      this.ToonBericht();
    }

    /// <summary>
    /// Reads mItems.Last(), so it needs a non-empty list; both callers reach it only after adding
    /// an item or after checking that Count is above zero. The item's Status picks the panel
    /// background as a light red, yellow or light blue tint.
    /// </summary>
    private void ToonBericht()
    {
      BerichtControlItem item = mItems.Last();
      switch (item.Status)
      {
        case DhKozijnErrorEnum.Fout:
          this.panel1.BackColor = System.Drawing.Color.FromArgb(255, 196, 196);
          break;
        case DhKozijnErrorEnum.Waarschuwing:
          this.panel1.BackColor = System.Drawing.Color.FromArgb(255, 253, 155);
          break;
        case DhKozijnErrorEnum.Melding:
          this.panel1.BackColor = System.Drawing.Color.FromArgb(196, 252, 255);
          break;
      }
      this.pictureBox1.Image = DhKozijnError.GeefIcoon32(item.Status);
      this.lbl_titel.Text = item.Titel;
      this.lbl_bericht.Text = item.Melding;
      this.panel1.Visible = true;
      foreach (Control c in this.panel1.Controls)
      {
        c.Visible = true;
      }
      this.BackColor = System.Drawing.Color.Transparent;
      this.mZichtbaar = true;
    }


    /// <summary>
    /// The border colour comes from mStatus, not from the Status of the item on display.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (mZichtbaar)
      {
        System.Drawing.Brush b = System.Drawing.Brushes.Blue;
        switch (mStatus)
        {
          case DhKozijnErrorEnum.Fout:
            b = System.Drawing.Brushes.Red;
            break;
          case DhKozijnErrorEnum.Waarschuwing:
            b = System.Drawing.Brushes.Yellow;
            break;
          case DhKozijnErrorEnum.Melding:
            b = System.Drawing.Brushes.Blue;
            break;
        }
        using (System.Drawing.Pen pen1 = new System.Drawing.Pen(b))
        {
          e.Graphics.DrawRectangle(pen1, this.panel1.ClientRectangle);
        }
      }
    }



  }
}

/*
 * Lists the messages of the current frame session in a details view with number, status, part and
 * description columns. A toolbar with a single button raises ControlVerbergen so the host can
 * collapse the list. Toon rebuilds the whole list every time it is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
  /// <summary>
  /// Lijst met de meldingen van de huidige kozijnsessie (ErrorControl toont deze als details).
  /// </summary>
  public class ErrorListControl : UserControl
  {
    public delegate void ControlHideDelegate(object sender, EventArgs e);

    public event ControlHideDelegate ControlVerbergen;

    private readonly ListView mLijst = new ListView();
    private readonly ToolStrip mBalk = new ToolStrip();

    public bool ToonDebugInformatie { get; set; }

    public bool ToonOptieInklappen
    {
      get { return mBalk.Visible; }
      set { mBalk.Visible = value; }
    }

    public bool ToonOptieOpslaan { get; set; }

    public ErrorListControl()
    {
      mLijst.Dock = DockStyle.Fill;
      mLijst.View = View.Details;
      mLijst.FullRowSelect = true;
      mLijst.Columns.Add("Nr", 40);
      mLijst.Columns.Add("Status", 90);
      mLijst.Columns.Add("Onderdeel", 150);
      mLijst.Columns.Add("Omschrijving", 360);
      mBalk.Items.Add("Inklappen", null, (s, e) => ControlVerbergen?.Invoke(this, EventArgs.Empty));
      this.Controls.Add(mLijst);
      this.Controls.Add(mBalk);
    }

    /// <summary>
    /// Vult de lijst opnieuw met de meldingen van de huidige sessie.
    /// </summary>
    public void Toon()
    {
      // Every value of DhKozijnErrorEnum is requested, so no status is left out.
      // ToonDebugInformatie is passed along with it.
      List<DhKozijnErrorEnum> statussen = new List<DhKozijnErrorEnum>((DhKozijnErrorEnum[])Enum.GetValues(typeof(DhKozijnErrorEnum)));
      // Repainting is held off while the items are cleared and added again.
      mLijst.BeginUpdate();
      mLijst.Items.Clear();
      foreach (DhKozijnError err in DhKozijnSessieFactory.Huidig().Errors.List(statussen, ToonDebugInformatie))
      {
        // The error object is kept in Tag so that a row can be traced back to its message.
        mLijst.Items.Add(new ListViewItem(new[] { err.Nummer.ToString(), err.Status.ToString(), err.Onderdeel, err.Omschrijving }) { Tag = err });
      }
      mLijst.EndUpdate();
    }
  }
}

/*
 * Shows the sizes of the current selection in one text box and lets the user edit them. Vlakken
 * chooses which grid cells are meant: the cells of the selected fillings first, else the selected
 * grid cells, else all grid cells. Without any of these, Toon falls back to the grid's column and
 * row sizes when IsGridMaten is set, or else to the whole grid's width and height. Pressing Enter
 * parses the text back, applies each valid size to its cell through the active segment, raises
 * MaatGewijzigd and redraws with Toon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI.Controls
{
  /// <summary>
  /// Toont de maten van de selectie in het ontwerp: van de gekozen vullingen, van de gekozen
  /// gridvlakken, de kolommen en rijen van het grid (IsGridMaten) of de maat van het kozijn.
  /// Met Enter bevestigde maten van vlakken (breedte x hoogte) worden op het grid toegepast en gemeld (MaatGewijzigd).
  /// </summary>
  public class KozijnVullingMaat : UserControl
  {
    private readonly TextBox mMaten = new TextBox { Dock = DockStyle.Fill };

    public KozijnVullingMaat()
    {
      this.Controls.Add(mMaten);
      mMaten.KeyDown += mMaten_KeyDown;
    }

    public event EventHandler MaatGewijzigd;

    public DhKozijnGrid Grid { get; set; }
    public List<FrameGridCell> GridVlakken { get; set; }
    public bool IsGridMaten { get; set; }
    public List<FrameGridCell> SelectedGridVlakken { get; set; }
    public List<DhKozijnVullingPlaatsing> SelectedVullingen { get; set; }

    public bool Editable
    {
      get { return !mMaten.ReadOnly; }
      set { mMaten.ReadOnly = !value; }
    }

    public string Maten
    {
      get { return mMaten.Text; }
    }

    public void Clear()
    {
      Grid = null;
      GridVlakken = null;
      SelectedGridVlakken = null;
      SelectedVullingen = null;
      mMaten.Text = string.Empty;
    }

    private List<FrameGridCell> Vlakken()
    {
      // A non-null SelectedVullingen wins even when none of its fillings has a grid cell: it gives
      // an empty list instead of falling through to the other lists.
      return SelectedVullingen?.Select(v => v.GeefGridvlak()).Where(v => v != null).ToList() ?? SelectedGridVlakken ?? GridVlakken;
    }

    public void Toon()
    {
      List<FrameGridCell> vlakken = Vlakken();
      if (vlakken != null)
        mMaten.Text = string.Join("  ", vlakken.Select(v => Maat(v.Bounds().Lengte, v.Bounds().Hoogte)));
      else if (Grid != null && IsGridMaten)
        mMaten.Text = "kolommen " + string.Join(" ", Grid.KolomDefinities.Select(k => k.Afmeting.ToString("0"))) + "  rijen " + string.Join(" ", Grid.RijDefinities.Select(r => r.Afmeting.ToString("0")));
      else if (Grid != null)
        mMaten.Text = Maat(Grid.Breedte, Grid.Hoogte);
    }

    private void mMaten_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Enter || mMaten.ReadOnly)
        return;
      DhKozijnSegment segment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;
      List<FrameGridCell> vlakken = Vlakken();
      // Parts are matched to cells by position, so part i resizes vlakken[i].
      string[] maten = mMaten.Text.Split(new[] { "  " }, StringSplitOptions.RemoveEmptyEntries);
      bool gewijzigd = false;
      for (int i = 0; i < maten.Length; i++)
      {
        string[] bh = maten[i].Split('x');
        // Splitting on 'x' leaves spaces around each number, which double.TryParse accepts. Parts
        // that are malformed, zero or negative, or beyond the number of cells are skipped without
        // any message.
        if (vlakken == null || i >= vlakken.Count || bh.Length != 2 || !double.TryParse(bh[0], out double breedte) || !double.TryParse(bh[1], out double hoogte) || breedte <= 0 || hoogte <= 0)
          continue;
        segment.VerwerkGridAanpassing(segment.Grid.VeranderMaat(vlakken[i], true, true, breedte, hoogte));
        gewijzigd = true;
      }
      if (gewijzigd)
        MaatGewijzigd?.Invoke(this, EventArgs.Empty);
      Toon();
      // Keeps the Enter key from being passed on to the text box.
      e.SuppressKeyPress = true;
    }

    private static string Maat(double breedte, double hoogte)
    {
      return breedte.ToString("0") + " x " + hoogte.ToString("0");
    }
  }
}

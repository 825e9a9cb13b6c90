/*
 * Stacks InklapbaarVak panes vertically in a scrolling panel, with each pane's content control
 * placed directly under it while the pane is expanded. When a pane is added, the panel also adds
 * its content control and subscribes to its Herschik event. Each Herschik event reflows the panes
 * from the one that raised it down to the end of the list, then scrolls an expanded pane's content
 * into view. With visual styles on, the horizontal scroll bar is hidden after each reflow.
 */
namespace BelnoNor
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;

  [ToolboxItem(true)]
  public class InklapbaarVakPaneel : InklapbaarVakContainer
  {
    /// <summary>
    /// Passed to ShowScrollBar to select the horizontal bar.
    /// </summary>
    private const int SB_HORZ = 0;

    [DllImport("user32.dll")]
    internal static extern int ShowScrollBar(System.IntPtr
      hWnd, int wBar, [MarshalAs(UnmanagedType.Bool)]bool
      bShow);

    public InklapbaarVakPaneel()
    {
      InitializeComponent();
      AutoScroll = true;
    } //constructor

    private void InitializeComponent()
    { }

    private void InklapbaarVakken_Herschik(object sender,
      InklapbaarVak.HerschikEventArgs e)
    {
      InklapbaarVak iv = sender as InklapbaarVak;
      // Events from panes that are not in the list are ignored.
      int Pos = mVakkenLijst.IndexOf(iv);
      if (Pos >= 0)
      {
        // Layout is suspended on the panel and on every pane while the positions change, so each
        // Top and Width set does not trigger its own layout pass.
        SuspendLayout();
        for (int i = 0; i < mVakkenLijst.Count; i++)
        {
          mVakkenLijst[i].SuspendLayout();
        } //for i

        // Only panes from the sender onward can move, because the panes above it keep their
        // positions.
        HerschikVakken(Pos);

        for (int i = 0; i < mVakkenLijst.Count; i++)
        {
          mVakkenLijst[i].ResumeLayout();
        } //for i
        ResumeLayout();

        if (e.Reden == InklapbaarVak.HerschikEventArgs.HerschikReden.Uitklappen)
        {
          // This calls the base version directly, because the override below returns the current
          // position. The result is used only when a pane expands; the Y value is negated because
          // the AutoScrollPosition setter takes positive offsets.
          Point p = base.ScrollToControl(iv.VakControl);
          AutoScrollPosition = new Point(p.X, -p.Y);
        } //if uitklappen

        if (Application.RenderWithVisualStyles)
          VerbergHorizontaleSchuifbalk();
      } //if Pos
    } //InklapbaarVakken_Herschik

    public void Klappen(int Index, bool MoetUitgeklapt)
    {
      // An index out of range does nothing.
      if (Index < 0 || Index >= mVakkenLijst.Count)
        return;
      mVakkenLijst[Index].IsUitgeklapt = MoetUitgeklapt;
    } //Klappen

    public void AllesKlappen(bool MoetUitgeklapt)
    {
      BeginInit();
      for (int i = 0; i < mVakkenLijst.Count; i++)
      {
        mVakkenLijst[i].IsUitgeklapt = MoetUitgeklapt;
      } //for i
      EndInit();
    } //AllesKlappen

    protected override void OnControlAdded(ControlEventArgs e)
    {
      base.OnControlAdded(e);
      // Every added control, including content controls, is anchored so that it stretches with the
      // panel's width.
      e.Control.Anchor = AnchorStyles.Top | AnchorStyles.Left
        | AnchorStyles.Right;

      if (e.Control is InklapbaarVak)
      {
        InklapbaarVak iv = (InklapbaarVak)e.Control;
        mVakkenLijst.Add(iv);
        // Adding the content control here re-enters OnControlAdded; since it is not an
        // InklapbaarVak, it is only anchored.
        if (iv.VakControl != null)
          Controls.Add(iv.VakControl);

        iv.Herschik +=
          new InklapbaarVak.HerschikEventHandler(
          InklapbaarVakken_Herschik);
        // Every pane is laid out again after an add.
        HerschikAlleVakken();
      } //if een InklapbaarVak
    } //OnControlAdded

    protected override void OnControlRemoved(ControlEventArgs e)
    {
      base.OnControlRemoved(e);
      if (e.Control is InklapbaarVak)
      {
        int Pos = mVakkenLijst.IndexOf((InklapbaarVak)e.Control);
        if (Pos >= 0)
        {
          InklapbaarVak iv = mVakkenLijst[Pos];
          iv.Herschik -=
            new InklapbaarVak.HerschikEventHandler(
            InklapbaarVakken_Herschik);

          // After removal, Pos points to the pane that followed, so the reflow starts there.
          mVakkenLijst.RemoveAt(Pos);

          int VakControlIndex = Controls.IndexOf(iv.VakControl);
          if (VakControlIndex >= 0)
            Controls.RemoveAt(VakControlIndex);

          HerschikVakken(Pos);
        } //if Pos
      } //if een InklapbaarVak
    } //OnControlRemoved

    protected override Point ScrollToControl(Control activeControl)
    {
      // Returning the current position stops the panel from jumping when a child control gets
      // focus.
      return AutoScrollPosition;
    } //ScrollToControl

    protected override void HerschikVakken(int BeginIndex)
    {
      if (mInitialiserende)
        return;
      int Top = 0;

      // The running Top starts at the previous pane's bottom, or at the bottom of that pane's
      // content control if it is expanded.
      if (BeginIndex > 0)
      {
        InklapbaarVak iv = mVakkenLijst[BeginIndex - 1];
        Top = iv.Bottom;
        Control vc = iv.VakControl;
        if (vc != null)
          if (iv.IsUitgeklapt)
            Top = vc.Bottom;
      } //if begindex!=0

      for (int i = BeginIndex; i < mVakkenLijst.Count; i++)
      {
        InklapbaarVak iv = mVakkenLijst[i];
        if (i == 0)
          iv.Top = AutoScrollPosition.Y + RandSpatiering;
        else
          iv.Top = Top + VakkenSpatiering;
        Top = iv.Bottom;
        iv.Left = RandSpatiering;
        iv.Width = Width - 2 * (RandSpatiering + BorderSpatiering);
        // When the vertical scroll bar is visible, its width is subtracted so that the panes do
        // not sit under it.
        if (VScroll)
          iv.Width -= SystemInformation.VerticalScrollBarWidth;
        Control vc = iv.VakControl;
        if (vc != null && iv.IsUitgeklapt)
        {
          vc.Show();
          vc.Top = iv.Bottom + VakSpatiering;
          Top = vc.Bottom;
          vc.Left = RandSpatiering;
          vc.Width = Width - 2 * (RandSpatiering + BorderSpatiering);
          if (VScroll)
            vc.Width -= SystemInformation.VerticalScrollBarWidth;
        } //if vc
        else if (vc != null)
          vc.Hide();
      } //for i
    } //HerschikVakken

    private void VerbergHorizontaleSchuifbalk()
    {
      ShowScrollBar(Handle, SB_HORZ, false);
    } //VerbergHorizontaleSchuifbalk
  } //class InklapbaarVakPaneel
} //namespace

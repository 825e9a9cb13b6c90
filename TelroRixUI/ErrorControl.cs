/*
 * A one-line status bar for the current session's errors that can fold out into an
 * ErrorListControl. When collapsed, panel1 shows an icon, a summary and a "more" link; when
 * expanded, errorList fills the control at the height kept in mVorigeHoogte. ShowViewMode switches
 * between the two, refreshes the text through Toon and raises ViewModeVeranderd. Load subscribes
 * to the static KozijnErrorOccurred event, which flashes each new error in the bar, and Exit
 * removes that subscription.
 */
using System.Drawing;
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
  public partial class ErrorControl : UserControl
  {
    public delegate void ViewModeVeranderdDelegate(object sender, System.EventArgs e);

    public event ViewModeVeranderdDelegate ViewModeVeranderd;

    private bool mShowDetails;

    private int mVorigeHoogte = 120;

    public int HoogteUitgeklapt
    {
      get { return this.mVorigeHoogte; }
      // Values of 44 or less (HoogteIngeklapt 24 plus 20) are ignored. For example, 40 keeps the
      // previous height, while 150 is stored and used the next time details are shown.
      set
      {
        if (value > this.HoogteIngeklapt + 20)
        {
          this.mVorigeHoogte = value;
        }
      }
    }

    public int HoogteIngeklapt
    {
      get { return 24; }
    }

    public bool ShowDetails
    {
      get { return this.mShowDetails; }
      set
      {
        this.mShowDetails = value;
        this.ShowViewMode();
      }
    }

    public ErrorListControl LijstControl
    {
      get { return errorList; }
    }

    private DhKozijnError mTip;
    public DhKozijnError Tip
    {
      get { return mTip; }
      set
      {
        mTip = value;
        this.Toon();
      }
    }

    /// <summary>
    /// The highlight colour is read once from the settings and shared by all instances.
    /// </summary>
    static ErrorControl()
    {
      HiliteColor = Properties.Settings.Default.KleurVoorLicht;
    }

    public ErrorControl()
    {
      this.InitializeComponent();
    }

    private void ErrorControl_Load(object sender, System.EventArgs e)
    {
      System.Drawing.Bitmap bmp = Properties.Resources.Collapse_large;
      bmp.MakeTransparent(Color.Magenta);
      pict_collapse.Image = bmp;
      this.errorList.ControlVerbergen += new ErrorListControl.ControlHideDelegate(this.errorList_ControlVerbergen);
      DhKozijnErrors.KozijnErrorOccurred += new DhKozijnErrors.KozijnErrorOccurredDelegate(this.DhKozijnErrors_KozijnErrorOccurred);
      this.ShowViewMode();
    }

    internal void Exit()
    {
      // A newly built delegate with the same target and method compares equal, so this removes the
      // handler added in Load. Without it, the static event would keep a reference to this
      // control.
      DhKozijnErrors.KozijnErrorOccurred -= new DhKozijnErrors.KozijnErrorOccurredDelegate(this.DhKozijnErrors_KozijnErrorOccurred);
    }

    public void Toon()
    {
      DhKozijnErrors errors = DhKozijnSessieFactory.Huidig().Errors;
      this.errorList.Toon();
      Bitmap image1 = DhKozijnError.GeefIcoon(errors.Status());
      string text = string.Empty;
      // The text is chosen in three steps, each overriding the one before: a count for the overall
      // status, then Tip if it is set, then the session's LastError if there is one.
      switch (errors.Status())
      {
        case DhKozijnErrorEnum.Fout:
          text = "Er zijn " + errors.Aantal(DhKozijnErrorEnum.Fout).ToString() + " fouten.";
          image1 = DhKozijnError.GeefIcoon(DhKozijnErrorEnum.Fout);
          break;

        case DhKozijnErrorEnum.Waarschuwing:
          text = "Er zijn " + errors.Aantal(DhKozijnErrorEnum.Waarschuwing).ToString() + " waarschuwingen.";
          image1 = DhKozijnError.GeefIcoon(DhKozijnErrorEnum.Waarschuwing);
          break;

        case DhKozijnErrorEnum.Melding:
          text = "Er zijn " + errors.Aantal(DhKozijnErrorEnum.Melding).ToString() + " mededelingen.";
          image1 = DhKozijnError.GeefIcoon(DhKozijnErrorEnum.Melding);
          break;
      }
      this.pict_errors.Image = image1;
      if (Tip != null)
      {
        this.pict_errors.Image = this.Tip.Icon;
        text = this.Tip.Omschrijving;
      }

      if (errors.LastError != null)
      {
        this.pict_errors.Image = errors.LastError.Icon;
        text = errors.LastError.Omschrijving;
      }

      this.lbl_info.Text = text;
      if (string.IsNullOrEmpty(text))
      {
        this.lbl_info.Text = "Er zijn geen mededelingen.";
      }

      this.lbl_meer.Visible = errors.Count > 0;
      // The label width leaves room for the icon and margins, and also for lbl_meer plus an 8 px
      // gap when it is visible. For example, at width 665 with a 149-wide lbl_meer, 665 - 59 - 149
      // - 8 = 449.
      int i = this.Size.Width - 59;
      if (this.lbl_meer.Visible)
      {
        i = i - this.lbl_meer.Width - 8;
      }
      this.lbl_info.Size = new System.Drawing.Size(i, this.lbl_info.Size.Height);
    }

    public void ShowViewMode()
    {
      // Exactly one of the two views is visible at a time. The collapsed height follows panel1,
      // which the designer sets to 24.
      this.panel1.Visible = (!this.mShowDetails);
      this.errorList.Visible = (this.mShowDetails);

      if (this.mShowDetails)
      {
        this.Height = this.mVorigeHoogte;
      }
      else
      {
        this.Height = this.panel1.Height;
      }
      this.Toon();
      if (ViewModeVeranderd != null)
      {
        this.ViewModeVeranderd(this, new System.EventArgs());
      }
    }

    public void Reset()
    {
      lbl_info.Text = "";
    }

    private static Color HiliteColor;

    private static object lockObject = new object();

    private void DhKozijnErrors_KozijnErrorOccurred(object sender, DhKozijnErrorOccurredEventArgs e)
    {
      if (e.Error != null)
      {
        // The event may be raised on another thread; Invoke runs this same handler again on the UI
        // thread and waits for it to finish.
        if (this.lbl_info.InvokeRequired)
        {
          DhKozijnErrors.KozijnErrorOccurredDelegate d = new DhKozijnErrors.KozijnErrorOccurredDelegate(this.DhKozijnErrors_KozijnErrorOccurred);
          this.Invoke(d, new object[] { sender, e });
        }
        else
        {
          lock (lockObject)
          {
            this.pict_errors.Image = e.Error.Icon;
            this.lbl_info.Text = e.Error.Omschrijving;
            this.panel1.BackColor = HiliteColor;
            // The tick handler stops the timer and clears the highlight, so each flash lasts about
            // 1500 ms.
            timer1.Interval = 1500;
            timer1.Start();
          }
        }
      }
    }

    private void errorList_ControlVerbergen(object sender, System.EventArgs e)
    {
      this.mShowDetails = false;
      this.ShowViewMode();
    }

    private void pict_collapse_Click(object sender, System.EventArgs e)
    {
      this.mShowDetails = !this.mShowDetails;
      this.ShowViewMode();
    }

    private void lbl_meer_Click(object sender, System.EventArgs e)
    {
      this.mShowDetails = !this.mShowDetails;
      this.ShowViewMode();
    }

    /// <summary>
    /// Stops itself, so the highlight is cleared once per flash and the timer does not keep
    /// ticking.
    /// </summary>
    private void timer1_Tick(object sender, System.EventArgs e)
    {
      timer1.Stop();
      this.panel1.BackColor = Color.Transparent;
    }
  }
}

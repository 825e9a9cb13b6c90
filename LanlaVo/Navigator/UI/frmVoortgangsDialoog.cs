using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanlaVo.Navigator.UI
{
  /// <summary>
  /// Voortgangsdialoog van een lange reeks (afdrukken, kozijnen, families): twee toelichtingsregels, een balk,
  /// twee keuzevakjes en de knop Stoppen, die ProcessVoortzetten op false zet.
  /// </summary>
  public class frmVoortgangsDialoog : Form
  {
    readonly Label mToelichting1 = new Label { Dock = DockStyle.Top, Height = 20 };
    readonly Label mToelichting2 = new Label { Dock = DockStyle.Top, Height = 20 };
    readonly ProgressBar mBalk = new ProgressBar { Dock = DockStyle.Top };
    readonly CheckBox mCheck1 = new CheckBox { Dock = DockStyle.Top };
    readonly CheckBox mCheck2 = new CheckBox { Dock = DockStyle.Top };
    readonly Button mStoppen = new Button { Text = "Stoppen", Dock = DockStyle.Bottom };

    public frmVoortgangsDialoog()
    {
      Text = "Voortgang";
      ClientSize = new Size(400, 150);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      ShowInTaskbar = false;
      Controls.AddRange(new Control[] { mCheck2, mCheck1, mBalk, mToelichting2, mToelichting1, mStoppen });
      mStoppen.Click += (s, e) => ProcessVoortzetten = false;
    }

    /// <summary> False zodra de gebruiker Stoppen heeft gekozen. </summary>
    public bool ProcessVoortzetten { get; set; } = true;

    public bool CancelEnabled { get => mStoppen.Enabled; set => mStoppen.Enabled = value; }

    public bool Check1 { get => mCheck1.Checked; set => mCheck1.Checked = value; }
    public bool Check2 { get => mCheck2.Checked; set => mCheck2.Checked = value; }
    public string Check1Text { get => mCheck1.Text; set => mCheck1.Text = value; }
    public string Check2Text { get => mCheck2.Text; set => mCheck2.Text = value; }
    public bool Check1Visible { get => mCheck1.Visible; set => mCheck1.Visible = value; }
    public bool Check2Visible { get => mCheck2.Visible; set => mCheck2.Visible = value; }

    public void SetToelichting1(string tekst) => mToelichting1.Text = tekst;

    public void SetToelichting2(string tekst) => mToelichting2.Text = tekst;

    /// <summary> Zet de balk op stap indx van Totaal en laat wachtende vensterberichten (Stoppen) door. </summary>
    public void SetProgress(int Totaal, int indx)
    {
      mBalk.Maximum = Math.Max(1, Totaal);
      mBalk.Value = Math.Max(0, Math.Min(mBalk.Maximum, indx));
      Application.DoEvents();
    }
  }
}

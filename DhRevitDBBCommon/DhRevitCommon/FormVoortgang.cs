using System;
using System.Drawing;
using System.Windows.Forms;

namespace DhRevitCommonUI
{
    /// <summary>
    /// The progress window of a long action in Revit: a bar with the percentage and what is being done, and a
    /// line with the detail (the parameter, the object) being handled. It shows itself, modeless, above the
    /// window whose handle it gets, and closes when it is disposed.
    /// </summary>
    public class FormVoortgang : Form
    {
        readonly ProgressBar mBalk = new ProgressBar { Dock = DockStyle.Top, Maximum = 100 };
        readonly Label mStap = new Label { Dock = DockStyle.Top, Height = 20 };
        readonly Label mDetail = new Label { Dock = DockStyle.Top, Height = 20 };

        public FormVoortgang(IntPtr eigenaar)
        {
            Text = "Voortgang";
            ClientSize = new Size(400, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(mDetail);
            Controls.Add(mStap);
            Controls.Add(mBalk);
            if (eigenaar == IntPtr.Zero) Show();
            else Show(new NativeWindowOwner(eigenaar));
        }

        public void ZetVoortgang(int procent, string tekst)
        {
            mBalk.Value = Math.Max(0, Math.Min(100, procent));
            mStap.Text = tekst;
            mDetail.Text = string.Empty;
            Refresh();
        }

        /// <summary> Sets the detail line; with Schrijf the window is drawn at once. </summary>
        public void AanvullingVoortgang(string tekst, bool Schrijf = false)
        {
            mDetail.Text = tekst;
            if (Schrijf) Refresh();
        }

        class NativeWindowOwner : IWin32Window
        {
            public NativeWindowOwner(IntPtr h) { Handle = h; }
            public IntPtr Handle { get; }
        }
    }
}

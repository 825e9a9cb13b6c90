/*
 * A small dialog that asks for a WUID pasted as text, with a caption line set through Info and OK
 * and Cancel buttons. The caller reads Wuid after ShowDialog returns.
 */
using System.Windows.Forms;

namespace TelroRixUI
{
    /// <summary>
    /// Vraagt een WUID als tekst, geplakt in het invoerveld.
    /// </summary>
    public class FormLeesWuid : Form
    {
        private readonly Label mInfo = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly TextBox mWuid = new TextBox { Dock = DockStyle.Fill, Multiline = true };

        public FormLeesWuid()
        {
            this.Width = 450;
            this.Height = 250;
            var knoppen = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var annuleren = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            knoppen.Controls.AddRange(new Control[] { annuleren, ok });
            // Controls added later dock first, so the button bar takes the bottom, the label takes
            // the top, and the text box fills what is left.
            this.Controls.AddRange(new Control[] { mWuid, mInfo, knoppen });
            this.AcceptButton = ok;
            this.CancelButton = annuleren;
        }

        public string Info
        {
            get { return mInfo.Text; }
            set { mInfo.Text = value; }
        }

        public string Wuid
        {
            // Trimmed, so spaces and line breaks around the pasted text are dropped, while breaks
            // inside it remain.
            get { return mWuid.Text.Trim(); }
        }
    }
}

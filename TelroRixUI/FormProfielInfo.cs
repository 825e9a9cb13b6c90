/*
 * A modal window that shows a single profile set through ProfielInfoControl.
 */
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Toont de gegevens en de doorsnede van een profielset (ProfielInfoControl).
    /// </summary>
    public class FormProfielInfo : Form
    {
        private readonly ProfielInfoControl mInfo = new ProfielInfoControl { Dock = DockStyle.Fill };

        public FormProfielInfo()
        {
            this.Text = "Profiel informatie";
            this.Width = 600;
            this.Height = 500;
            this.Controls.Add(mInfo);
        }

        /// <summary>
        /// The control is filled before ShowDialog, which blocks until the window closes. The
        /// eigenaar argument keeps the window in front of the calling window.
        /// </summary>
        public void ToonProfielSet(IWin32Window eigenaar, DhKozijnProfielSet profielSet)
        {
            mInfo.Toon(profielSet);
            this.ShowDialog(eigenaar);
        }
    }
}

using System.Windows.Forms;
using TorleVel.Kleurruimten;

namespace TorleVel.Controls
{
    /// <summary>
    /// Paneel dat dubbel gebufferd tekent om flikkeren te voorkomen.
    /// </summary>
    internal class DoubleBufferedPanel : Panel
    {
        #region ----- constructors -----
        public DoubleBufferedPanel()
        {
            // Makes the panel paint through an off-screen buffer, which prevents flicker while
            // redrawing.
            this.DoubleBuffered = true;
        }
        #endregion -------- constructors --------
    }
}

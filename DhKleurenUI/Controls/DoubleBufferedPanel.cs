/*
 * A WinForms panel that draws through an off-screen buffer, reducing flicker.
 */
using System.Windows.Forms;

namespace DhKleurenUI.Controls
{
    class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            DoubleBuffered = true;
        }
    }
}

/*
 * Carries the index of the tab being painted, together with the graphics and rectangle of a paint
 * event, so tab paint handlers know which tab they are drawing.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BelnoNor
{
    public class PaintTabEventArgs : System.Windows.Forms.PaintEventArgs
    {
        private int mTabIndex = -1;

        public int TabIndex
        {
            get { return this.mTabIndex; }
        }

        public PaintTabEventArgs(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipRect, int TabIndex)
            : base(graphics, clipRect)
        {
            this.mTabIndex = TabIndex;
        }
    }
}

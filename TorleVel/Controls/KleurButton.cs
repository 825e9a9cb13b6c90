using System.Drawing;
using System.Windows.Forms;

namespace TorleVel.Controls
{
    /// <summary>
    /// Knop die zijn RGBA-kleur als kleurvlak toont; zonder kleur het icoon "geen kleur".
    /// </summary>
    public class KleurButton : Button
    {
        private Color? mRGBA;

        public Color? RGBA
        {
            get { return mRGBA; }
            set { mRGBA = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle Vlak = ClientRectangle;
            Vlak.Inflate(-4, -4);
            DhKleurenManager.TekenKleurvlak(e.Graphics, Vlak, Enabled ? ForeColor : SystemColors.GrayText, mRGBA == null ? null : new DhKleur("-", "-", mRGBA));
        }
    }
}

/*
 * Extends the Windows Forms tab control so that tab painting is split into overridable steps, each
 * followed by a public event a handler can use to draw that part. When user painting is on,
 * OnPaint draws the page border, then each tab, then raises this class's own Paint event. Each tab
 * is painted as background, then text, then a focus rectangle for the focused selected tab. The
 * rectangle for each part is carried in the ClipRectangle of a PaintTabEventArgs. The class draws
 * tab outlines and captions itself only in design mode.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace BelnoNor
{
    [ToolboxBitmap(typeof(TabControl))]
    public class TabControl : System.Windows.Forms.TabControl
    {
        #region properties
        private bool mUserPaint = true;
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool UserPaint
        {
            get { return this.mUserPaint; }
            // Toggling ControlStyles.UserPaint decides whether the OnPaint override below draws
            // the control. Setting the same value again does nothing.
            set
            {
                if (this.mUserPaint != value)
                {
                    this.mUserPaint = value;
                    if (this.mUserPaint == true)
                    {
                        this.SetStyle(ControlStyles.UserPaint, true);
                    }
                    else
                    {
                        this.SetStyle(ControlStyles.UserPaint, false);
                    }
                }
            }

        }
        #endregion

        #region events
        #region delegates
        public delegate void PaintTabsEventHandler(object sender, System.Windows.Forms.PaintEventArgs e);
        public delegate void PaintTabPageBorderEventHandler(object sender, System.Windows.Forms.PaintEventArgs e);
        public delegate void PaintTabEventHandler(object sender, PaintTabEventArgs e);
        public delegate void PaintTabBackgroundEventHandler(object sender, PaintTabEventArgs e);
        public delegate void PaintTabTextEventHandler(object sender, PaintTabEventArgs e);
        public delegate void PaintTabFocusRectangleEventHandler(object sender, PaintTabEventArgs e);
        public delegate void PaintEventHandler(object sender, System.Windows.Forms.PaintEventArgs e);
        #endregion
        #region PaintEvent
        [Category("Appearance")]
	    public event PaintEventHandler Paint;
        #endregion
        #region PaintTabs
        [Category("Appearance")]
        public event PaintTabsEventHandler PaintTabs;
        #endregion
        #region PaintBorder
        [Category("Appearance")]
        public event PaintTabPageBorderEventHandler PaintTabPageBorder;
        #endregion
        #region PaintTab
        [Category("Appearance")]
        public event PaintTabEventHandler PaintTab;
        #endregion
        #region PaintTabBackground
        [Category("Appearance")]
        public event PaintTabBackgroundEventHandler PaintTabBackground;
        #endregion
        #region PaintTabText
        [Category("Appearance")]
        public event PaintTabTextEventHandler PaintTabText;
        #endregion
        #region PaintTabFocusRectangle
        [Category("Appearance")]
        public event PaintTabFocusRectangleEventHandler PaintTabFocusRectangle;
        #endregion
        #endregion

        #region constructors
        public TabControl()
            : base()
        {
            // mUserPaint starts true, so the style matches the property's default. Double
            // buffering limits flicker, and ResizeRedraw repaints the whole control whenever its
            // size changes.
            if (this.UserPaint == true)
            {
		        this.SetStyle(ControlStyles.UserPaint, true);
            }
	        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.ResizeRedraw = true;
        }
        #endregion

        #region methods
        /// <summary>
        /// The order matters. The border is drawn first so the tabs drawn next sit on top of it,
        /// and Paint handlers run last so they can draw over everything. base.OnPaint is not
        /// called, so all drawing comes from these steps and their handlers.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.OnPaintTabPageBorder(e);
            this.OnPaintTabs(e);
            if (this.Paint != null)
            {
                this.Paint(this, e);
            }
        }
        protected virtual void OnPaintTabPageBorder(PaintEventArgs e)
        {
            if (this.PaintTabPageBorder != null)
            {
                this.PaintTabPageBorder(this, e);
            }
        }
        protected virtual void OnPaintTabs(PaintEventArgs e)
        {
            // Each tab gets fresh args whose ClipRectangle is its GetTabRect area. The PaintTabs
            // event fires only after every tab has been painted.
            for (int i = 0; i < this.TabCount; i++)
            {
                PaintTabEventArgs PaintTabEventArgs = new PaintTabEventArgs(e.Graphics, this.GetTabRect(i), i);
                this.OnPaintTab(PaintTabEventArgs);
            }
            if (this.PaintTabs != null)
            {
                this.PaintTabs(this, e);
            }
        }
        protected virtual void OnPaintTab(PaintTabEventArgs e)
        {
            //do background and textpart cliprect is the rects ment for that
            //as opposed to cliprect
            Rectangle background = e.ClipRectangle;
            // Worked example: a tab rect of (10,2,80,20) becomes the background (10,1,80,22) after
            // it is shifted up one pixel and grown by two.
            background.Offset(0, -1);
            background.Height += 2;
            PaintTabEventArgs args = new PaintTabEventArgs(e.Graphics, background, e.TabIndex);
            this.OnPaintTabBackground(args);
            Rectangle text = background;
            // Continuing the example, the text area first grows to (10,1,81,24). Inflate(-3,-3)
            // then trims three pixels from each side, giving (13,4,75,18).
            text.Width += 1;
            text.Height += 2;
            text.Inflate(-3, -3);
            args = new PaintTabEventArgs(e.Graphics, text, e.TabIndex);
            this.OnPaintTabText(args);
            // The focus rectangle is drawn inside the text area, and only while the control has
            // focus and this is the selected tab.
            if (this.Focused && e.TabIndex == this.SelectedIndex)
            {
                //FocusRectangle
                args = new PaintTabEventArgs(e.Graphics, text, e.TabIndex);
                this.OnPaintTabFocusRectangle(args);
            }
            //PaintTab
            if (this.PaintTab != null)
            {
                // PaintTab handlers receive the original args, so their ClipRectangle is the
                // unadjusted tab rect.
                this.PaintTab(this, e);
            }
        }
        protected virtual void OnPaintTabBackground(PaintTabEventArgs e)
        {
            // In design mode only, the left, top and right edges are outlined, and the bottom is
            // left open toward the page.
            if (this.DesignMode)
            {
                Rectangle r = e.ClipRectangle;
                Point[] sides = new Point[] {
                    new Point(r.Left, r.Bottom),
                    new Point(r.Left, r.Top),
                    new Point(r.Right, r.Top),
                    new Point(r.Right, r.Bottom)};
                e.Graphics.DrawLines(SystemPens.ControlDark, sides);
            }
            if (this.PaintTabBackground != null)
            {
                this.PaintTabBackground(this, e);
            }
        }
        protected virtual void OnPaintTabText(PaintTabEventArgs e)
        {
            if (this.DesignMode)
            {
                Brush forecolour = SystemBrushes.ControlDark;
                // The selected tab's caption uses WindowText and the others use ControlDark. Text
                // is drawn from the top-left point of the text area, with no layout rectangle, so
                // it does not wrap.
                if (this.SelectedIndex == e.TabIndex)
                {
                    forecolour = SystemBrushes.WindowText;
                }
                e.Graphics.DrawString(this.TabPages[e.TabIndex].Text, this.Font, forecolour, e.ClipRectangle.Location);
            }
            if (this.PaintTabText != null)
            {
                this.PaintTabText(this, e);
            }
        }
        protected virtual void OnPaintTabFocusRectangle(PaintTabEventArgs e)
        {
            // The focus rectangle is drawn before the handler runs, so a handler can add to it but
            // cannot suppress it.
            ControlPaint.DrawFocusRectangle(e.Graphics, e.ClipRectangle);
            if (this.PaintTabFocusRectangle != null)
            {
                this.PaintTabFocusRectangle(this, e);
            }
        }
        #endregion
    }
}

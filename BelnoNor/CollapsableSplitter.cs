/*
 * Extends SplitContainer with a collapsed mode that moves the divider to the minimum size of one
 * panel and later restores the previous position. Collapsing saves the current divider distance
 * together with its ratio to the container's width or height. Resizing while collapsed keeps the
 * divider pinned and rescales the saved distance from that ratio. The collapsed distance is
 * recalculated whenever the collapse side, a panel minimum size or the control size changes. Mouse
 * and key overrides track the press position, movement and Escape, and OnPaint draws a gray
 * divider with a centred grip.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelnoNor
{
    public class CollapsableSplitter : SplitContainer
    {

        #region Types

        #region Enums

        #region CollapsePositions

        /// <summary>
        /// Panel1MinSize places the divider at Panel1MinSize, shrinking the first panel.
        /// Panel2MinSize places it so the second panel keeps only Panel2MinSize.
        /// </summary>
        public enum CollapsePositions
        {
            Panel1MinSize = 0,
            Panel2MinSize = 1,
        }

        #endregion

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// The value 0 is Panel1MinSize, matching the DefaultValue attribute on CollapsePosition.
        /// </summary>
        private CollapsePositions mCollapsePosition = 0;
        /// <summary>
        /// Set by the Collapsed setter; cleared when SplitterDistance is assigned, through this
        /// type, any value other than the collapsed distance.
        /// </summary>
        private bool mCollapsed;
        /// <summary>
        /// Divider position used when collapsed; kept current by
        /// DetermineCollapsedSplitterDistance.
        /// </summary>
        private int mCollapsedSplitterDistance;
        /// <summary>
        /// Distance to restore on expand; written through ExtendedSplitterDistance on collapse and
        /// rescaled by OnSizeChanged while collapsed.
        /// </summary>
        private int mExtendedSplitterDistance;
        /// <summary>
        /// Saved distance as a fraction of the width or height, so it can be rescaled after a
        /// resize; it stays 1.0 until the first collapse.
        /// </summary>
        private double mExtendedSplitterRatio = 1.0;
        /// <summary>
        /// Press location, compared against later moves and the release location.
        /// </summary>
        private Point mMouseDownPosition;
        private bool mMouseMoved;
        /// <summary>
        /// Set by an Escape key release and reset after every mouse release.
        /// </summary>
        private bool mClickCancelled;

        #endregion

        #region Properties

        #region CollapsePosition

        [Category("Layout")]
        [DefaultValue(CollapsePositions.Panel1MinSize)]
        public CollapsePositions CollapsePosition
        {
            get { return this.mCollapsePosition; }
            // Recomputes the collapsed target immediately but does not move a divider that is
            // already collapsed.
            set
            {
                this.mCollapsePosition = value;
                this.DetermineCollapsedSplitterDistance();
            }
        }

        #endregion

        #region Collapsed

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Collapsed
        {
            get
            {
                return this.mCollapsed;
            }
            set
            {
                // Returning on no change keeps a repeated collapse from overwriting the saved
                // distance with the collapsed one.
                if (value == this.mCollapsed)
                {
                    return;
                }
                if (this.mCollapsed == true)
                {
                    this.SplitterDistance = this.ExtendedSplitterDistance;
                }
                else
                {
                    // Saved through the property so that the ratio is recorded too.
                    this.ExtendedSplitterDistance = this.SplitterDistance;
                    this.SplitterDistance = this.mCollapsedSplitterDistance;
                }
                // Assigned last. On expand, the SplitterDistance setter may already have cleared
                // the flag, and this line sets the requested value in either case.
                this.mCollapsed = value;
            }
        }

        #endregion

        #region SplitterDistance

        /// <summary>
        /// Declared with new, so assignments made through a SplitContainer reference bypass this
        /// setter. Any value other than the collapsed distance ends collapsed mode: with a
        /// collapsed distance of 25, assigning 200 clears the flag, while assigning 25 leaves it
        /// set.
        /// </summary>
        new public int SplitterDistance
        {
            get
            {
                return base.SplitterDistance;
            }
            set
            {
                base.SplitterDistance = value;
                if (value != this.mCollapsedSplitterDistance)
                {
                    this.mCollapsed = false;
                }
            }
        }

        #endregion

        #region ExtendedSplitterDistance

        /// <summary>
        /// Horizontal divides by Height and Vertical by Width; for example, 150 in a 600-wide
        /// vertical splitter stores a ratio of 0.25.
        /// </summary>
        private int ExtendedSplitterDistance
        {
            get
            {
                return this.mExtendedSplitterDistance;
            }
            set
            {
                this.mExtendedSplitterDistance = value;
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        this.mExtendedSplitterRatio = (double)this.mExtendedSplitterDistance / (double)this.Height;
                        break;
                    case Orientation.Vertical:
                        this.mExtendedSplitterRatio = (double)this.mExtendedSplitterDistance / (double)this.Width;
                        break;
                }
            }
        }

        #endregion

        #region Panel1MinSize

        new public int Panel1MinSize
        {
            get
            {
                return base.Panel1MinSize;
            }
            set
            {
                // The base value is set first so the recalculation reads the new minimum; a
                // divider that is already collapsed is not moved.
                base.Panel1MinSize = value;
                this.DetermineCollapsedSplitterDistance();
            }
        }

        #endregion

        #region Panel2MinSize

        new public int Panel2MinSize
        {
            get
            {
                return base.Panel2MinSize;
            }
            set
            {
                // The base value is set first so the recalculation reads the new minimum.
                base.Panel2MinSize = value;
                this.DetermineCollapsedSplitterDistance();
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Public

        public CollapsableSplitter()
        {
            // Sets the initial target from the default size and minimums; later size changes
            // refresh it.
            this.DetermineCollapsedSplitterDistance();
        }

        #endregion

        #region Private

        #region DetermineCollapsedSplitterDistance

        /// <summary>
        /// Only updates the target and never moves the divider. For example, with Panel2MinSize
        /// position, a vertical splitter 600 wide and Panel2MinSize 25 give 575, while a horizontal
        /// one uses Height instead.
        /// </summary>
        private void DetermineCollapsedSplitterDistance()
        {
            switch (this.CollapsePosition)
            {
                case CollapsePositions.Panel1MinSize:
                    this.mCollapsedSplitterDistance = this.Panel1MinSize;
                    break;
                case CollapsePositions.Panel2MinSize:
                    switch (this.Orientation)
                    {
                        case Orientation.Horizontal:
                            this.mCollapsedSplitterDistance = this.Height - this.Panel2MinSize;
                            break;
                        case Orientation.Vertical:
                            this.mCollapsedSplitterDistance = this.Width - this.Panel2MinSize;
                            break;
                    }
                    break;
            }
        }

        #endregion

        #endregion

        #region Overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Recorded before the base handler runs, so later moves compare against this point.
            this.mMouseDownPosition = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only while the mouse is captured during a press; each move overwrites the flag, so
            // returning to the press point reads as not moved.
            if (this.Capture == true)
            {
                this.mMouseMoved = (e.Location != this.mMouseDownPosition);
            }

            // The split cursor is set on every move and restored by OnMouseLeave.
            this.Cursor = Cursors.VSplit;
            base.OnMouseMove(e);

        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Restores the normal cursor once the pointer leaves the control.
            this.Cursor = Cursors.Default;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if ((e.Location == this.mMouseDownPosition) && (this.mMouseMoved != true) && (this.mClickCancelled != true))
            {
                this.mMouseMoved = false;
            }
            // The cancel flag lasts only until the next release.
            this.mClickCancelled = false;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Only a bare Escape release sets the cancel flag; the base handler runs afterwards.
            if (e.KeyData == (Keys.Escape))
            {
                this.mClickCancelled = true;
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// While collapsed, the divider is pinned to the collapsed distance for the new size and the extended
        /// distance is rescaled from the saved ratio, e.g. ratio 0.25 and new width 800 gives 200.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.Collapsed == true)
            {
                // Recomputed for the new size before pinning. For example, with Panel2MinSize 25
                // and a width growing from 600 to 800, the divider moves from 575 to 775 and stays
                // collapsed, because 775 equals the collapsed distance.
                this.DetermineCollapsedSplitterDistance();
                this.SplitterDistance = this.mCollapsedSplitterDistance;
                switch (this.Orientation)
                {
                    case Orientation.Horizontal:
                        this.mExtendedSplitterDistance = System.Convert.ToInt32((double)this.Height * this.mExtendedSplitterRatio);
                        break;
                    case Orientation.Vertical:
                        this.mExtendedSplitterDistance = System.Convert.ToInt32((double)this.Width * this.mExtendedSplitterRatio);
                        break;
                }
            }
            // Recomputed here as well, so the collapsed distance follows the new size when not
            // collapsed.
            this.DetermineCollapsedSplitterDistance();
            // The base handler runs after the distances are settled.
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graph = e.Graphics;
            Rectangle rect = e.ClipRectangle;
            // Fills only the invalidated area, not necessarily the whole divider.
            graph.FillRectangle((Brush)new SolidBrush(Color.LightGray), rect);
            // The grip is 8 px wide and 115 px tall, centred vertically in the clip rectangle with
            // integer division; a clip 400 high at y 0 puts it at y 142.
            Rectangle splittergrip = new Rectangle(rect.X, rect.Y + (rect.Height - 115) / 2, 8, 115);
            bool locked = false;
            Color locked_color = Color.Red;
            if (locked == true)
            {
                graph.FillRectangle((Brush)new SolidBrush(locked_color), new Rectangle(splittergrip.X + 1, splittergrip.Y, 6, 115));
            }
            else
            {
                graph.FillRectangle((Brush)new SolidBrush(Color.LightGray), new Rectangle(splittergrip.X + 1, splittergrip.Y, 6, 115));
            }
            // Thin dark lines mark the top and bottom edges of the grip.
            graph.DrawLine(new Pen(SystemColors.ControlDark, 1f), splittergrip.X + 1, splittergrip.Y, splittergrip.X + splittergrip.Width - 2, splittergrip.Y);
            graph.DrawLine(new Pen(SystemColors.ControlDark, 1f), splittergrip.X + 1, splittergrip.Y + splittergrip.Height, splittergrip.X + splittergrip.Width - 2, splittergrip.Y + splittergrip.Height);
            // Ridges start 3 px in from the grip's left edge and 14 px below its top.
            int xpos = splittergrip.X + 3;
            int ypos = splittergrip.Y + 14;
            int type = 0;
            switch (type)
            {
                case 0:
                    // Draws 30 ridges 3 px apart, spanning 90 px. Each has a light one-pixel step,
                    // a darker step below and to its right, and a short line in BackColor at the
                    // right edge.
                    for (int i = 0; i < 30; i++)
                    {
                        graph.DrawLine(new Pen(SystemColors.ControlLightLight), xpos, ypos + (i * 3), xpos + 1, ypos + 1 + (i * 3));
                        graph.DrawLine(new Pen(SystemColors.ControlDarkDark), xpos + 1, ypos + 1 + (i * 3), xpos + 2, ypos + 2 + (i * 3));
                        if (locked == true)
                        {
                            graph.DrawLine(new Pen(locked_color), xpos + 2, ypos + 1 + (i * 3), xpos + 2, ypos + 2 + (i * 3));
                        }
                        else
                        {
                            graph.DrawLine(new Pen(this.BackColor), xpos + 2, ypos + 1 + (i * 3), xpos + 2, ypos + 2 + (i * 3));
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < 30; i++)
                    {
                        graph.DrawRectangle(new Pen(SystemColors.ControlLightLight), xpos, ypos + 1 + (i * 3), 1, 1);
                        graph.DrawRectangle(new Pen(SystemColors.ControlDark), xpos - 1, ypos + (i * 3), 1, 1);
                        i++;
                        graph.DrawRectangle(new Pen(SystemColors.ControlLightLight), xpos + 2, ypos + 1 + (i * 3), 1, 1);
                        graph.DrawRectangle(new Pen(SystemColors.ControlDark), xpos + 1, ypos + (i * 3), 1, 1);
                    }
                    break;
                case 2:
                    graph.DrawLine(new Pen(SystemColors.ControlLightLight), xpos, ypos, xpos + 2, ypos); // up
                    graph.DrawLine(new Pen(SystemColors.ControlLightLight), xpos, ypos, xpos, ypos + 90); // left
                    graph.DrawLine(new Pen(SystemColors.ControlDark), xpos + 2, ypos, xpos + 2, ypos + 90); // right
                    graph.DrawLine(new Pen(SystemColors.ControlDark), xpos, ypos + 90, xpos + 2, ypos + 90); // down
                    break;
                case 3:
                    for (int i = 0; i < 18; i++)
                    {
                        graph.DrawRectangle(new Pen(SystemColors.ControlLight), xpos, ypos + (i * 5), 2, 2); // main
                        graph.DrawRectangle(new Pen(SystemColors.ControlLightLight), xpos + 1, ypos + 1 + (i * 5), 1, 1); // right
                        graph.DrawRectangle(new Pen(SystemColors.ControlDarkDark), xpos, ypos + (i * 5), 1, 1); // left
                        graph.DrawLine(new Pen(SystemColors.ControlDark), xpos, ypos + (i * 5), xpos, ypos + (i * 5) + 1);
                        graph.DrawLine(new Pen(SystemColors.ControlDark), xpos, ypos + (i * 5), xpos + 1, ypos + (i * 5));
                    }
                    break;
                case 4:
                    for (int i = 0; i < 44; i++)
                    {
                        graph.DrawLine(new Pen(SystemColors.ControlDark), xpos, ypos + (i * 2), xpos + 2, ypos + (i * 2));
                    }
                    break;
            }
        }

        #endregion

        #endregion

    }
}

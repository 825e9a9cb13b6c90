/*
 * Extends ScopeControl with a strip of column headers above the grid of cells. The header height
 * is added to the top of the frame handed to the base class, while the Frame property keeps
 * reporting the margin without it. The header texts are held in a StringCollection that the
 * Headers setter and the column add, insert, remove and swap overrides keep in step with the base
 * column count. OnPaint lets the base class draw first, then passes each header cell through
 * OnPaintHeader. That method draws the default background and text only when no PaintHeader
 * handler is attached, always draws the border, and then raises the event.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelnoNor
{
    public class HeaderScopeControl : ScopeControl
    {

        #region "CONTROLS"

        /// <summary>
        /// Carries one header cell to paint: ClipRectangle is that cell's full rectangle and Column
        /// is its zero-based index.
        /// </summary>
        public class PaintHeaderEventArgs : PaintEventArgs
        {
            public PaintHeaderEventArgs(Graphics graphics, Rectangle clipRect, int Column) : base(graphics, clipRect)
            {
                mColumn = Column;
            }

            public int Column
            {
                get { return mColumn; }
            }
            private int mColumn = -1;
        }

        #endregion



        #region "DESIGN"

        public HeaderScopeControl() : base()
        {
            // The Frame self-assignment that follows pushes the header height into the base frame,
            // and the loop gives each existing column a one-letter text, for example column 0 "A"
            // and column 2 "C", so the Headers count matches ColumnCount.
            InitializeComponent();

            // Used to initialise the Header size.
            Frame = Frame;

            // Fill the headers with some arbitrary content.
            for (int Column = 0; Column < this.ColumnCount; Column++)
            {
                mHeaders.Add(((char)('A' + (int)Column)).ToString());
            }
        }

       private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "HeaderScopeControl";
            this.ResumeLayout(false);
        }   // InitializeComponent()



        #region "DESIGNER PROPERTIES"

        [Category("Layout"),
        DefaultValue(50), 
        Description("The height of the header in pixels.")]
        public int HeaderHeight
        {
            get { return mHeaderHeight; }
            set
            {
                // Negative heights become 0. Reassigning Frame then rebuilds the base frame, so
                // with a top margin of 5 and a height of 50 the base receives a top of 55.
                mHeaderHeight = Math.Max(0, value);
                Frame = Frame;
            }
        }
        private int mHeaderHeight = 50;

        [Category("Appearance"),
        DefaultValue(typeof(Color), "Control"),
        Description("The colour with which the header background is drawn.")]
        public Color HeaderColour
        {
            get { return mHeaderColour; }
            set { mHeaderColour = value; }
        }
        private Color mHeaderColour = SystemColors.Control;

        [Category("Layout"),
        DefaultValue(typeof(Padding), "0, 0, 0, 0"),
        Description("The frame or margin around the grid of cells.")]
        public new Padding Frame
        {
            get { return mFrameWithoutHeader; }
            set
            {
                // Each side is held to at least -1 before it is stored.
                value.Left = Math.Max(value.Left, -1);
                value.Right = Math.Max(value.Right, -1);
                value.Top = Math.Max(value.Top, -1);
                value.Bottom = Math.Max(value.Bottom, -1);
                // Padding is a struct, so the stored copy keeps the header-less top and only the
                // copy passed to base.Frame has HeaderHeight added.
                mFrameWithoutHeader = value;
                value.Top += HeaderHeight;
                base.Frame = value;
            }   // set()
        }   // Frame
        private Padding mFrameWithoutHeader = new Padding(0);

        [Category("Appearance"),
        EditorAttribute("System.Windows.Forms.Design.StringCollectionEditor, System.Design", "System.Drawing.Design.UITypeEditor, System.Drawing"),
        Description("The header texts. The count determines the column count.")]
        public StringCollection Headers
        {
            get { return mHeaders; }
            set
            {
                // A null collection counts as zero columns. The base setter is called directly
                // because this class's ColumnCount setter ignores its value.
                if ((value == null ? 0 : value.Count) != ColumnCount)
                {
                    base.ColumnCount = (value == null ? 0 : value.Count);
                }

                // Null is replaced with an empty collection so that indexing Headers while
                // painting never meets a null reference.
                mHeaders = (value == null ? new StringCollection() : value);
                this.Refresh();
            }
        }
        private StringCollection mHeaders = new StringCollection();

        #endregion



        #region "DESIGNER EVENTS"

        public delegate void PaintHeaderEventHandler(object sender, PaintHeaderEventArgs e);

        [Category("Appearance")]
        public event PaintHeaderEventHandler PaintHeader;

        #endregion

        #endregion



        #region "DEFAULT HANDLERS"

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base class will take care of the borders and the grid cells.
            base.OnPaint(e);

            // The header bar sits along the top edge of the control.
            for (int Column = 0; Column < this.ColumnCount; Column++)
            {
                // Each edge is rounded from the column's boundary and the width is the gap to the
                // next rounded boundary, so cells touch without gaps. With a mean width of 33.3,
                // column 1 starts at 33 and is 67 - 33 = 34 wide.
                int X = (int)(Math.Round(Column * MeanColumnWidth, 0));
                int Y = 0;
                int Width = (int)(Math.Round((Column + 1) * MeanColumnWidth, 0)) - X;
                int Height = HeaderHeight;
                Rectangle Rect = new Rectangle(X, Y, Width, Height);
                // Frame here is the margin without the header, so the strip sits at the top
                // margin, directly above the area the base frame leaves for the cells.
                Rect.Offset(Frame.Left, Frame.Top);
                PaintHeaderEventArgs HeaderEvent = new PaintHeaderEventArgs(e.Graphics, Rect, Column);
                OnPaintHeader(HeaderEvent);
            }   // foreach[column]
        }   // OnPaint()

        protected virtual void OnPaintHeader(PaintHeaderEventArgs e)
        {
            // Indices outside the current columns draw nothing.
            if (e.Column < 0 || e.Column >= this.ColumnCount)
            {
                return;
            }

            // A cell 2 pixels or smaller has no room left once the border is shrunk in, so nothing
            // is drawn.
            if (e.ClipRectangle.Width <= 2 || e.ClipRectangle.Height <= 2)
            {
                return;
            }

            // Use a bit of a compromise between inflating for the border pen and as much area as possible for the header content.
            Rectangle Rect = e.ClipRectangle;
            // DrawRectangle covers one pixel past Width and Height, so one is taken off each
            // before inflating. A 34x50 cell becomes 33x49, then 31x47 offset by one pixel.
            Rect.Width -= 1;
            Rect.Height -= 1;
            Rect.Inflate(-1, -1);

            // Only default drawing if there are no external interceptors.
            if (PaintHeader == null)
            {
                // Draw the background.
                using (SolidBrush Brush = new SolidBrush(HeaderColour))
                {
                    e.Graphics.FillRectangle(Brush, Rect);
                }

                // Draw the default header text.
                string Text = this.Headers[e.Column];
                PointF Middle = new PointF(Rect.X + Rect.Width / 2.0f, Rect.Y + Rect.Height / 2.0f);
                // The text runs vertically without wrapping, centred on Middle both ways.
                StringFormat SF = new StringFormat(StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap);
                SF.Alignment = StringAlignment.Center;
                SF.LineAlignment = StringAlignment.Center;

                // Rotate the text by 180 degrees to make it more readable.
                e.Graphics.TranslateTransform(Middle.X, Middle.Y);
                e.Graphics.RotateTransform(180.0f);
                e.Graphics.TranslateTransform(-Middle.X, -Middle.Y);

                // Draw the text with a clip to the paint rectangles.
                e.Graphics.SetClip(Rect);
                if (this.Enabled)
                {
                    using (Brush SolidBrush = new SolidBrush(this.ForeColor))
                    {
                        e.Graphics.DrawString(Text, this.Font, SolidBrush, Middle, SF);
                    }
                }
                else
                {
                    // Disabled text is drawn with the standard disabled style inside Rect, using
                    // BackColor.
                    ControlPaint.DrawStringDisabled(e.Graphics, Text, this.Font, this.BackColor, Rect, SF);
                }
                // The transform and clip are cleared so the border below is neither rotated nor
                // clipped.
                e.Graphics.ResetTransform();
                e.Graphics.ResetClip();
            }   // if[default drawing]

            // Draw the border.
            using (Pen Pen = new Pen((this.Enabled ? this.ForeColor : ControlPaint.LightLight(this.ForeColor))))
            {
                // The border is drawn whether or not the default content was, in a lighter colour
                // when the control is disabled.
                e.Graphics.DrawRectangle(Pen, Rect);
            }

            // Finally, the external call to paint the header image should go on top.
            if (PaintHeader != null)
            {
                // Handlers receive the same arguments, so their ClipRectangle is the full cell,
                // not the shrunk Rect.
                PaintHeader(this, e);
            }
        }   // OnPaintHeader()

        #endregion



        #region "OVERRIDES"
        /// <summary>
        /// Empty header texts are appended before the base adds the columns, so the two counts stay
        /// equal.
        /// </summary>
        public override void AddColumns(int Count)
        {
            if (Count < 0)
            {
                throw new ArgumentException("Number of columns is invalid.");
            }
            if (Count == 0)
            {
                return;
            }

            for (int ColumnOffset = 0; ColumnOffset < Count; ColumnOffset++)
            {
                mHeaders.Add(String.Empty);
            }
            base.AddColumns(Count);
        }   // AddColumns()
        public override void InsertColumns(int StartColumn, int Count)
        {
            if (Count < 0)
            {
                throw new ArgumentException("Number of columns is invalid.");
            }
            if (Count == 0)
            {
                return;
            }
            // StartColumn must name an existing column, so appending after the last column goes
            // through AddColumns instead.
            if (StartColumn < 0 || StartColumn >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Column index is out of range.");
            }

            // Inserting at consecutive indices keeps the new empty texts in order in front of the
            // former StartColumn entry.
            for (int Column = StartColumn; Column < (StartColumn + Count); Column++)
            {
                mHeaders.Insert(Column, String.Empty);
            }

            base.InsertColumns(StartColumn, Count);
        }   // InsertColumns()

        public override void RemoveColumns(int StartColumn, int Count)
        {
            if (Count < 0)
            {
                throw new ArgumentException("Number of columns is invalid.");
            }
            if (Count == 0)
            {
                return;
            }
            // Both the first and the last removed index must lie within the current columns.
            if (StartColumn < 0 || StartColumn >= ColumnCount || (StartColumn + Count - 1) < 0 || (StartColumn + Count - 1) >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Column index is out of range.");
            }

            // Each RemoveAt shifts later texts down, so removing at StartColumn repeatedly clears
            // the range. Start 2 with count 3 removes the original entries 2, 3 and 4.
            for (int Column = 0; Column < Count; Column++)
            {
                mHeaders.RemoveAt(StartColumn);
            }

            base.RemoveColumns(StartColumn, Count);
        }   // RemoveColumns()

        public override void SwapColumns(int Column, int OtherColumn)
        {
            if (Column < 0 || Column >= ColumnCount || OtherColumn < 0 || OtherColumn >= ColumnCount)
            {
                throw new IndexOutOfRangeException("Column index is out of range.");
            }
            // Swapping a column with itself changes nothing.
            if (Column == OtherColumn)
            {
                return;
            }

            // Swap the header names as well.
            string Temp = mHeaders[Column];
            mHeaders[Column] = mHeaders[OtherColumn];
            mHeaders[OtherColumn] = Temp;

            base.SwapColumns(Column, OtherColumn);
        }   // SwapColumns()

        /// <summary>
        /// Hidden from the designer and ignores assignments, so the column count changes only
        /// through Headers or the column methods, which keep the header texts in step.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public int ColumnCount { get { return base.ColumnCount; } set { } }

        #endregion

    }
}

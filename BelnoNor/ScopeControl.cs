/*
 * A clickable grid of cells that keeps its selection as one list of flags per row, with every row
 * holding mColumnCount entries. The row, column, insert, remove and swap members change all row
 * lists together so they stay the same width. Painting and hit testing both split the client area
 * inside Frame evenly into cells. Clicks toggle a cell through Select, which applies
 * ExclusiveMode. SelectionChanged is raised only for clicks, not for calls that change the
 * selection in code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelnoNor
{
    /// <summary>
    /// A grid of RowCount by ColumnCount cells inside a Frame. A click selects or clears a cell; in
    /// ExclusiveMode a column is selected in one row at most, so selecting it clears it elsewhere.
    /// </summary>
    public class ScopeControl : UserControl
    {
        /// <summary>
        /// Indexed as mSelected[row][column]; its Count is the RowCount.
        /// </summary>
        private List<List<bool>> mSelected = new List<List<bool>>();
        private int mColumnCount = 0;
        private Padding mFrame = new Padding(0);

        public ScopeControl()
        {
            this.DoubleBuffered = true;
            this.ExclusiveMode = true;
            // RowCount is set while mColumnCount is still 0, so the row starts empty and the next
            // line inserts four unselected cells into it.
            this.RowCount = 1;
            this.ColumnCount = 4;
        }

        [Category("Behavior"), DefaultValue(true)]
        public bool ExclusiveMode { get; set; }

        [Category("Layout")]
        public Padding Frame
        {
            get { return mFrame; }
            set { mFrame = value; this.Invalidate(); }
        }

        [Category("Layout")]
        public int RowCount
        {
            get { return mSelected.Count; }
            set
            {
                while (mSelected.Count > Math.Max(0, value)) mSelected.RemoveAt(mSelected.Count - 1);
                while (mSelected.Count < value) mSelected.Add(new List<bool>(new bool[mColumnCount]));
                this.Invalidate();
            }
        }

        [Category("Layout")]
        public int ColumnCount
        {
            get { return mColumnCount; }
            set
            {
                // Shrinking cuts columns from the end: going from 4 to 2 removes two columns
                // starting at index 2.
                if (value > mColumnCount) AddColumns(value - mColumnCount);
                else if (value < mColumnCount) RemoveColumns(value, mColumnCount - value);
            }
        }

        [Browsable(false)]
        public double MeanColumnWidth
        {
            // One pixel is held back because DrawRectangle draws one pixel past the cell width.
            // For example, width 101 with no frame and 4 columns gives 25 per column. With no
            // columns this returns 0, which OnMouseDown checks before dividing.
            get { return mColumnCount == 0 ? 0 : (this.ClientSize.Width - mFrame.Horizontal - 1) / (double)mColumnCount; }
        }

        [Browsable(false)]
        public double MeanRowHeight
        {
            get { return RowCount == 0 ? 0 : (this.ClientSize.Height - mFrame.Vertical - 1) / (double)RowCount; }
        }

        public event EventHandler SelectionChanged;

        public virtual void AddColumns(int Count)
        {
            InsertAt(mColumnCount, Count);
        }

        public virtual void InsertColumns(int StartColumn, int Count)
        {
            InsertAt(StartColumn, Count);
        }

        public virtual void RemoveColumns(int StartColumn, int Count)
        {
            foreach (List<bool> Row in mSelected) Row.RemoveRange(StartColumn, Count);
            mColumnCount -= Count;
            this.Invalidate();
        }

        public virtual void SwapColumns(int Column, int OtherColumn)
        {
            foreach (List<bool> Row in mSelected)
            {
                bool Temp = Row[Column];
                Row[Column] = Row[OtherColumn];
                Row[OtherColumn] = Temp;
            }
            this.Invalidate();
        }

        public void ClearSelected()
        {
            foreach (List<bool> Row in mSelected)
                for (int Column = 0; Column < Row.Count; Column++) Row[Column] = false;
            this.Invalidate();
        }

        public int[] GetSelectedColumns(int Row)
        {
            List<int> Columns = new List<int>();
            for (int Column = 0; Column < mColumnCount; Column++)
                if (mSelected[Row][Column]) Columns.Add(Column);
            return Columns.ToArray();
        }

        /// <summary>Replaces the selection of the row; columns out of range are skipped.</summary>
        public void SetSelectedColumns(int Row, int[] Columns)
        {
            // The row is cleared first; in ExclusiveMode, Select also clears each given column in
            // every other row.
            for (int Column = 0; Column < mColumnCount; Column++) mSelected[Row][Column] = false;
            foreach (int Column in Columns)
                if (Column >= 0 && Column < mColumnCount) Select(Row, Column, true);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen Pen = new Pen(this.Enabled ? this.ForeColor : SystemColors.GrayText))
            {
                for (int Row = 0; Row < RowCount; Row++)
                    for (int Column = 0; Column < mColumnCount; Column++)
                    {
                        Rectangle Cell = GetCell(Row, Column);
                        if (mSelected[Row][Column]) e.Graphics.FillRectangle(SystemBrushes.Highlight, Cell);
                        e.Graphics.DrawRectangle(Pen, Cell);
                    }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Returns here so the divisions below never divide by zero.
            if (MeanColumnWidth <= 0 || MeanRowHeight <= 0) return;
            // Floor rather than a cast, so a click in the left frame maps to -1 and is rejected
            // below. For example, X 60 with width 25 gives column 2.
            int Column = (int)Math.Floor((e.X - mFrame.Left) / MeanColumnWidth);
            int Row = (int)Math.Floor((e.Y - mFrame.Top) / MeanRowHeight);
            if (Row < 0 || Row >= RowCount || Column < 0 || Column >= mColumnCount) return;
            Select(Row, Column, !mSelected[Row][Column]);
            this.Invalidate();
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        private void Select(int Row, int Column, bool Selected)
        {
            // Selecting clears the column in every row, including this one, before setting it;
            // clearing a cell leaves other rows alone.
            if (Selected && ExclusiveMode)
                foreach (List<bool> Other in mSelected) Other[Column] = false;
            mSelected[Row][Column] = Selected;
        }

        private void InsertAt(int StartColumn, int Count)
        {
            // New columns start unselected in every row; with no rows only the count changes.
            foreach (List<bool> Row in mSelected) Row.InsertRange(StartColumn, new bool[Count]);
            mColumnCount += Count;
            this.Invalidate();
        }

        private Rectangle GetCell(int Row, int Column)
        {
            // Both edges are rounded from cumulative positions so neighbouring cells share borders
            // without gaps. For example, with width 25.4, column 1 spans 25 to 51.
            int X = (int)Math.Round(Column * MeanColumnWidth);
            int Y = (int)Math.Round(Row * MeanRowHeight);
            return new Rectangle(X + mFrame.Left, Y + mFrame.Top,
                (int)Math.Round((Column + 1) * MeanColumnWidth) - X, (int)Math.Round((Row + 1) * MeanRowHeight) - Y);
        }
    }
}

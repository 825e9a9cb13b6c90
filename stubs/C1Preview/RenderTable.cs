// Stand-in for ComponentOne C1Preview: RenderTable, a grid of cells with spans, styles, fixed or shared column widths and repeated header rows.
using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.C1Preview
{
    public class TableCell
    {
        public RenderObject RenderObject { get; set; }
        public int SpanCols { get; set; } = 1;
        public int SpanRows { get; set; } = 1;
        public Style Style { get; } = new Style();
        public Style CellStyle { get; } = new Style();
    }

    public class TableRow
    {
        public Unit Height { get; set; }
        public PageBreakBehaviorEnum PageBreakBehavior { get; set; }
        public Style Style { get; } = new Style();
    }

    public class TableCol
    {
        public Unit Width { get; set; }
        public Unit Size { get => Width; set => Width = value; }
        public Style Style { get; } = new Style();
    }

    public class TableRowGroup
    {
        internal int First, Count;
        public bool PageHeader { get; set; }
        /// <summary>
        /// PageFooter is stored but never read in this stub, so footer row groups are not repeated
        /// at the bottom of each page as C1Preview repeats them; only PageHeader groups are
        /// repeated.
        /// </summary>
        public bool PageFooter { get; set; }
    }

    /// <summary>Rows or columns; reading one past the end adds it.</summary>
    public class TableVectors<T> where T : new()
    {
        private readonly List<T> mItems = new List<T>();
        public T this[int index] { get { Grow(index); return mItems[index]; } }
        public int Count => mItems.Count;
        internal void Grow(int index) { while (mItems.Count <= index) mItems.Add(new T()); }
    }

    public class TableCells
    {
        private readonly RenderTable mTable;
        internal readonly Dictionary<(int, int), TableCell> Items = new Dictionary<(int, int), TableCell>();
        internal TableCells(RenderTable table) { mTable = table; }

        public TableCell this[int row, int col]
        {
            get
            {
                mTable.Rows.Grow(row);
                mTable.Cols.Grow(col);
                if (!Items.TryGetValue((row, col), out TableCell cell)) Items[(row, col)] = cell = new TableCell();
                return cell;
            }
        }
    }

    public class TableRowGroups
    {
        internal readonly List<TableRowGroup> Items = new List<TableRowGroup>();

        public TableRowGroup this[int first, int count]
        {
            get
            {
                TableRowGroup g = Items.Find(x => x.First == first && x.Count == count);
                if (g == null) Items.Add(g = new TableRowGroup { First = first, Count = count });
                return g;
            }
        }
    }

    public class RenderTable : RenderObject
    {
        public RenderTable() { Cells = new TableCells(this); }

        public TableCells Cells { get; }
        public TableVectors<TableRow> Rows { get; } = new TableVectors<TableRow>();
        public TableVectors<TableCol> Cols { get; } = new TableVectors<TableCol>();
        public TableRowGroups RowGroups { get; } = new TableRowGroups();
        public Style CellStyle { get; } = new Style();
        /// <summary>
        /// CanSplitVert is stored but never read in this stub, so setting it has no effect on how a
        /// table is split, unlike C1Preview, where it controls that split.
        /// </summary>
        public bool CanSplitVert { get; set; }

        private static double P(Unit? a, Unit? b, Unit? c = null) => (a ?? b ?? c ?? default).Points();

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            int rows = Rows.Count, cols = Cols.Count;
            if (rows == 0 || cols == 0) return;
            double[] cw = new double[cols];
            int auto = 0;
            for (int c = 0; c < cols; c++) { cw[c] = Cols[c].Width.Points(-1); if (cw[c] < 0) auto++; }
            double rest = Math.Max(0, w - cw.Where(v => v > 0).Sum());
            double[] cx = new double[cols + 1];
            cx[0] = x;
            for (int c = 0; c < cols; c++) { if (cw[c] < 0) cw[c] = rest / auto; cx[c + 1] = cx[c] + cw[c]; }

            // cells that a span covers are left out
            var cells = new List<Cell>();
            var covered = new HashSet<(int, int)>();
            foreach (var kv in Cells.Items.OrderBy(k => k.Key.Item1).ThenBy(k => k.Key.Item2))
            {
                if (covered.Contains(kv.Key)) continue;
                var cell = new Cell(this, kv.Key.Item1, kv.Key.Item2, kv.Value, rows, cols);
                for (int r = cell.Row; r < cell.Row + cell.Rows; r++)
                    for (int c = cell.Col; c < cell.Col + cell.Cols; c++) covered.Add((r, c));
                cell.X = cx[cell.Col];
                cell.W = cx[cell.Col + cell.Cols] - cell.X;
                cells.Add(cell);
            }
            foreach (Cell cell in cells)
            {
                var fixedRows = Enumerable.Range(cell.Row, cell.Rows).Select(r => Rows[r].Height);
                cell.Layout(l, new Inherit { Font = inh.Font, Align = inh.Align, MaxHeight = fixedRows.All(u => u.IsLength) ? fixedRows.Sum(u => u.Points()) - cell.Top - cell.Bottom : 0 });
            }

            var headerRows = new HashSet<int>(RowGroups.Items.Where(g => g.PageHeader).SelectMany(g => Enumerable.Range(g.First, g.Count)));
            var header = new List<Band>();
            int first = output.Count;
            for (int r0 = 0; r0 < rows;)
            {
                int r1 = r0;
                for (int r = r0; r <= r1; r++)
                    foreach (Cell cell in cells) if (cell.Row == r) r1 = Math.Max(r1, r + cell.Rows - 1);
                var block = cells.Where(c => c.Row >= r0 && c.Row <= r1).ToList();
                double[] rh = new double[r1 - r0 + 1];
                for (int r = r0; r <= r1; r++)
                {
                    rh[r - r0] = Rows[r].Height.Points(-1);
                    if (rh[r - r0] < 0) rh[r - r0] = block.Where(c => c.Row == r && c.Rows == 1).Select(c => c.Needed).DefaultIfEmpty(0).Max();
                }
                foreach (Cell cell in block.Where(c => c.Rows > 1))
                {
                    double have = rh.Skip(cell.Row - r0).Take(cell.Rows).Sum();
                    if (have < cell.Needed && !Rows[cell.Row + cell.Rows - 1].Height.IsLength) rh[cell.Row + cell.Rows - 1 - r0] += cell.Needed - have;
                }
                var bands = new List<Band>();
                if (r0 == r1 && !Rows[r0].Height.IsLength && rh[0] > l.ContentHeight)
                {
                    // a row taller than a page is cut between the bands of its cells' contents
                    int n = block.Max(c => c.Content.Count);
                    for (int k = 0; k < n; k++)
                    {
                        double h = block.Max(c => (k < c.Content.Count ? c.Content[k].Height : 0) + (k == 0 ? c.Top : 0) + (k == n - 1 ? c.Bottom : 0));
                        Band b = l.NewBand(h);
                        foreach (Cell cell in block) cell.Draw(b, 0, h, k < cell.Content.Count ? cell.Content.GetRange(k, 1) : new List<Band>(), k == 0, k == n - 1);
                        bands.Add(b);
                    }
                }
                else
                {
                    Band b = l.NewBand(Math.Min(rh.Sum(), l.ContentHeight));
                    foreach (Cell cell in block)
                    {
                        double y = rh.Take(cell.Row - r0).Sum();
                        cell.Draw(b, y, rh.Skip(cell.Row - r0).Take(cell.Rows).Sum(), cell.Content, true, true);
                    }
                    bands.Add(b);
                }
                foreach (Band b in bands) b.KeepWithNext = Rows[r1].PageBreakBehavior == PageBreakBehaviorEnum.KeepWithNext;
                if (headerRows.Contains(r0)) { foreach (Band b in bands) { b.KeepWithNext = true; header.Add(b); } }
                else if (header.Count > 0) foreach (Band b in bands) b.Header = header;
                output.AddRange(bands);
                r0 = r1 + 1;
            }
            if (output.Count > first) output[output.Count - 1].KeepWithNext = false;
        }

        /// <summary>A cell as laid out: its place, the styles that apply to it, and its content.</summary>
        private class Cell
        {
            public readonly int Row, Col, Rows, Cols;
            public double X, W, Top, Bottom;
            public List<Band> Content = new List<Band>();
            private readonly TableCell mCell;
            private readonly Style mS, mC, mT;
            private readonly double mSpL, mSpR, mSpT, mSpB, mPadL, mPadR, mPadT, mPadB;
            private readonly System.Drawing.Color mBack;

            public Cell(RenderTable t, int row, int col, TableCell cell, int rows, int cols)
            {
                Row = row; Col = col; mCell = cell;
                Rows = Math.Max(1, Math.Min(cell.SpanRows, rows - row));
                Cols = Math.Max(1, Math.Min(cell.SpanCols, cols - col));
                mS = cell.Style; mC = cell.CellStyle; mT = t.CellStyle;
                mSpL = P(mC.Spacing.L, mS.Spacing.L, mT.Spacing.L); mSpR = P(mC.Spacing.R, mS.Spacing.R, mT.Spacing.R);
                mSpT = P(mC.Spacing.T, mS.Spacing.T, mT.Spacing.T); mSpB = P(mC.Spacing.B, mS.Spacing.B, mT.Spacing.B);
                mPadL = P(mC.Padding.L, mS.Padding.L); mPadR = P(mC.Padding.R, mS.Padding.R);
                mPadT = P(mC.Padding.T, mS.Padding.T); mPadB = P(mC.Padding.B, mS.Padding.B);
                Top = mSpT + mPadT; Bottom = mSpB + mPadB;
                mBack = mS.Back ?? mC.Back ?? t.Rows[row].Style.Back ?? t.Cols[col].Style.Back ?? System.Drawing.Color.Empty;
            }

            public double Needed => Content.Sum(b => b.Height) + Top + Bottom;

            public void Layout(Layouter l, Inherit inh)
            {
                if (mCell.RenderObject == null) return;
                inh = inh.With(mC).With(mS);
                l.Flow(mCell.RenderObject, 0, W - mSpL - mSpR - mPadL - mPadR, inh, Content);
                Content.RemoveAll(b => b.IsControl);
            }

            /// <summary>
            /// Draws the cell into a band from y over height h; top and bottom tell whether those edges belong
            /// to this band. Borders and background take the whole cell, spacing and padding set the content in.
            /// </summary>
            public void Draw(Band b, double y, double h, List<Band> content, bool top, bool bottom)
            {
                if (!mBack.IsEmpty) b.Ops.Add(new Op { Kind = OpKind.Fill, X = X, Y = y, W = W, H = h, Color = mBack });
                if (mS.BackgroundImage != null) b.Ops.Add(Op.Image(mS.BackgroundImage, mS.BackgroundImageAlign ?? mS.ImageAlign, X, y, W, h, false));
                double cy = y + (top ? Top : 0);
                AlignVertEnum av = mS.AlignV ?? mC.AlignV ?? AlignVertEnum.Top;
                double free = h - Top - Bottom - content.Sum(c => c.Height);
                if (top && bottom && av == AlignVertEnum.Center) cy += free / 2;
                if (top && bottom && av == AlignVertEnum.Bottom) cy += free;
                foreach (Band c in content)
                {
                    b.Ops.AddRange(c.Moved(X + mSpL + mPadL, cy).Ops);
                    b.Anchors.AddRange(c.Anchors);
                    cy += c.Height;
                }
                LineDef L(LineDef s, LineDef c) => s ?? c;
                Border(b, L(mS.Borders.Left, mC.Borders.Left), X, y, X, y + h);
                Border(b, L(mS.Borders.Right, mC.Borders.Right), X + W, y, X + W, y + h);
                if (top) Border(b, L(mS.Borders.Top, mC.Borders.Top), X, y, X + W, y);
                if (bottom) Border(b, L(mS.Borders.Bottom, mC.Borders.Bottom), X, y + h, X + W, y + h);
            }

            private static void Border(Band b, LineDef line, double x1, double y1, double x2, double y2)
            {
                if (line != null && !line.IsEmpty) b.Ops.Add(Op.Line(x1, y1, x2, y2, line));
            }
        }
    }
}

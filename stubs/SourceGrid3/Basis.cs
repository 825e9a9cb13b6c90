// Stand-in for SourceGrid 3 (namespace SourceGrid3), a grid control library that no registry serves:
// positions, ranges, regions, the cell context and the event types the program uses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SourceGrid3.Cells;

namespace SourceGrid3
{
    public delegate void GridEventHandler(GridVirtual sender, EventArgs e);
    public delegate void GridMouseEventHandler(GridVirtual sender, MouseEventArgs e);
    public delegate void GridDragEventHandler(GridVirtual sender, DragEventArgs e);
    public delegate void RangeRegionCancelEventHandler(object sender, RangeRegionCancelEventArgs e);
    public delegate void ValidatingCellEventHandler(object sender, ValidatingCellEventArgs e);
    public delegate void CellContextEventHandler(object sender, CellContextEventArgs e);

    /// <summary>Values as the callers' own selection modes (cell 1, row 2, column 3).</summary>
    public enum GridSelectionMode { Cell = 1, Row = 2, Column = 3 }
    public enum SelectionBorderMode { None, FocusCell, Everywhere }
    public enum HeaderSortStyle { None, Ascending, Descending }

    [Flags]
    public enum GridSpecialKeys { None = 0, Arrows = 1, Tab = 2, PageDownUp = 4, Enter = 8, Escape = 16, Control = 32, Shift = 64, Default = 127 }

    [Flags]
    public enum EditableMode { None = 0, DoubleClick = 1, F2Key = 2, AnyKey = 4, Default = 7 }

    [Flags]
    public enum AutoSizeMode { None = 0, EnableAutoSize = 1, EnableStretch = 2, Default = 3 }

    public struct Position
    {
        public Position(int Row, int Column) { this.Row = Row; this.Column = Column; }
        public readonly int Row;
        public readonly int Column;
        public static Position Empty { get { return new Position(-1, -1); } }
        public bool IsEmpty() { return Row < 0 || Column < 0; }
        public override bool Equals(object obj) { return obj is Position && ((Position)obj).Row == Row && ((Position)obj).Column == Column; }
        public override int GetHashCode() { return Row * 1031 + Column; }
    }

    /// <summary>The cells from Start to End inclusive; an end before the start gives no cells.</summary>
    public struct Range
    {
        public Range(Position P) : this(P.Row, P.Column, P.Row, P.Column) { }
        public Range(int StartRow, int StartCol, int EndRow, int EndCol)
        {
            Start = new Position(StartRow, StartCol);
            End = new Position(EndRow, EndCol);
        }
        public readonly Position Start, End;

        public IEnumerable<Position> Posities()
        {
            for (int r = Start.Row; r <= End.Row; r++)
                for (int c = Start.Column; c <= End.Column; c++)
                    yield return new Position(r, c);
        }
    }

    public class PositionCollection : List<Position>
    {
    }

    public class RangeRegionCancelEventArgs : CancelEventArgs
    {
        public RangeRegionCancelEventArgs(RangeRegion Regio) { RangeRegion = Regio; }
        public RangeRegion RangeRegion { get; private set; }
    }

    /// <summary>A set of cells. AddingRange and RemovingRange may refuse a change.</summary>
    public class RangeRegion
    {
        private readonly HashSet<Position> mCellen = new HashSet<Position>();

        public event RangeRegionCancelEventHandler AddingRange;
        public event RangeRegionCancelEventHandler RemovingRange;

        public RangeRegion() { }
        public RangeRegion(Range R) { mCellen.UnionWith(R.Posities()); }
        public RangeRegion(RangeRegion Bron) { mCellen.UnionWith(Bron.mCellen); }

        public void Add(Position P) { Add(new Range(P)); }
        public void Add(Range R) { Add(new RangeRegion(R)); }
        public virtual void Add(RangeRegion Regio)
        {
            if (Vraag(AddingRange, Regio)) mCellen.UnionWith(Regio.mCellen);
        }

        public void Remove(Position P) { Remove(new Range(P)); }
        public void Remove(Range R) { Remove(new RangeRegion(R)); }
        public virtual void Remove(RangeRegion Regio)
        {
            if (Vraag(RemovingRange, Regio)) mCellen.ExceptWith(Regio.mCellen);
        }

        public virtual void Clear()
        {
            if (mCellen.Count > 0 && Vraag(RemovingRange, new RangeRegion(this))) mCellen.Clear();
        }

        private bool Vraag(RangeRegionCancelEventHandler Handler, RangeRegion Regio)
        {
            RangeRegionCancelEventArgs e = new RangeRegionCancelEventArgs(Regio);
            if (Handler != null) Handler(this, e);
            return !e.Cancel;
        }

        /// <summary>Without events: for the grid itself when rows or columns go.</summary>
        internal void Wis() { mCellen.Clear(); }

        public bool IsEmpty() { return mCellen.Count == 0; }
        public bool Contains(Position P) { return mCellen.Contains(P); }
        public bool Contains(RangeRegion Regio) { return mCellen.IsSupersetOf(Regio.mCellen); }
        public bool ContainsRow(int Row) { return mCellen.Any(p => p.Row == Row); }
        public bool ContainsColumn(int Column) { return mCellen.Any(p => p.Column == Column); }

        public int[] GetRowsIndex() { return mCellen.Select(p => p.Row).Distinct().OrderBy(i => i).ToArray(); }
        public int[] GetColumnsIndex() { return mCellen.Select(p => p.Column).Distinct().OrderBy(i => i).ToArray(); }

        public PositionCollection GetCellsPositions()
        {
            PositionCollection Posities = new PositionCollection();
            Posities.AddRange(mCellen.OrderBy(p => p.Row).ThenBy(p => p.Column));
            return Posities;
        }
    }

    /// <summary>A cell with its grid and position, as handed to views, editors and controllers.</summary>
    public struct CellContext
    {
        public CellContext(GridVirtual Grid, Position Position, ICell Cell)
        {
            this.Grid = Grid; this.Position = Position; this.Cell = Cell;
        }
        public readonly GridVirtual Grid;
        public readonly Position Position;
        public readonly ICell Cell;

        public bool IsEmpty() { return Grid == null || Cell == null; }

        /// <summary>Ends the edit of this cell; false when the edited value was refused.</summary>
        public bool EndEdit(bool Cancel)
        {
            return Cell == null || Cell.Editor == null || Cell.Editor.EndEdit(Cancel);
        }
    }

    public class CellContextEventArgs : EventArgs
    {
        public CellContextEventArgs(CellContext Context) { CellContext = Context; }
        public CellContext CellContext { get; private set; }
    }

    public class ValidatingCellEventArgs : CancelEventArgs
    {
        public ValidatingCellEventArgs(CellContext Context, object NewValue)
        {
            CellContext = Context; this.NewValue = NewValue;
        }
        public CellContext CellContext { get; private set; }
        public object NewValue { get; set; }
    }
}

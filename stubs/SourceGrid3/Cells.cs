// Stand-in for SourceGrid 3 (SourceGrid3.Cells and its Virtual, Models and Real namespaces): the cell
// interface, the stored cells (text, column and row headers, check box, image) and the grid's selection.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Views;

namespace SourceGrid3.Cells
{
    public interface ICell
    {
        object Value { get; set; }
        object Tag { get; set; }
        IView View { get; set; }
        EditorBase Editor { get; set; }
        ControllerContainer Controller { get; }
        void AddController(IController Controller);
        void RemoveController(IController Controller);
        Image Image { get; set; }
        string ToolTipText { get; set; }
        GridVirtual Grid { get; }
        int Row { get; }
        int Column { get; }
        int ColumnSpan { get; set; }
        string DisplayText { get; }
        bool IsEditing();
    }

    /// <summary>
    /// The selected cells of a grid, its focus and its colours. Moving the focus selects the focus
    /// cell, its row or its column (by the selection mode); Shift extends from the last single choice
    /// and Ctrl adds, when multiple selection is on. Changes go through AddingRange and RemovingRange.
    /// </summary>
    public class Selection : RangeRegion
    {
        private readonly GridVirtual mGrid;
        private Position mAnker = Position.Empty;

        internal Selection(GridVirtual Grid)
        {
            mGrid = Grid;
            SelectionMode = GridSelectionMode.Row;
            EnableMultiSelection = true;
            BackColor = Color.FromArgb(60, SystemColors.Highlight);
            FocusBackColor = Color.FromArgb(100, SystemColors.Highlight);
            BorderMode = SelectionBorderMode.FocusCell;
        }

        public GridSelectionMode SelectionMode { get; set; }
        public bool EnableMultiSelection { get; set; }
        public Color BackColor { get; set; }
        public Color FocusBackColor { get; set; }
        public SelectionBorderMode BorderMode { get; set; }

        public Position ActivePosition
        {
            get { return mGrid.FocusCell == null ? Position.Empty : new Position(mGrid.FocusCell.Row, mGrid.FocusCell.Column); }
        }

        public bool Focus(Position P) { return mGrid.SetFocusCell(mGrid.GetCell(P)); }

        public bool IsSelectedRow(int Row) { return ContainsRow(Row); }
        public bool IsSelectedColumn(int Column) { return ContainsColumn(Column); }

        public override void Add(RangeRegion Regio) { base.Add(Regio); mGrid.Invalidate(); }
        public override void Remove(RangeRegion Regio) { base.Remove(Regio); mGrid.Invalidate(); }
        public override void Clear() { base.Clear(); mGrid.Invalidate(); }

        private Range Bereik(Position Van, Position Tot)
        {
            int r1 = Math.Min(Van.Row, Tot.Row), r2 = Math.Max(Van.Row, Tot.Row);
            int c1 = Math.Min(Van.Column, Tot.Column), c2 = Math.Max(Van.Column, Tot.Column);
            if (SelectionMode == GridSelectionMode.Row) { c1 = 0; c2 = mGrid.Columns.Count - 1; }
            if (SelectionMode == GridSelectionMode.Column) { r1 = 0; r2 = mGrid.Rows.Count - 1; }
            return new Range(r1, c1, r2, c2);
        }

        internal void FocusVeranderd(Position P)
        {
            Keys Toetsen = Control.ModifierKeys;
            if ((Toetsen & Keys.Shift) != 0 && EnableMultiSelection && (mGrid.SpecialKeys & GridSpecialKeys.Shift) != 0 && !mAnker.IsEmpty())
            {
                Clear();
                Add(Bereik(mAnker, P));
                return;
            }
            if ((Toetsen & Keys.Control) == 0 || !EnableMultiSelection || (mGrid.SpecialKeys & GridSpecialKeys.Control) == 0) Clear();
            Add(Bereik(P, P));
            mAnker = P;
        }
    }
}

namespace SourceGrid3.Cells.Models
{
    /// <summary>Where a stored cell keeps its value.</summary>
    public class ValueModel
    {
        public object Value { get; set; }
    }
}

namespace SourceGrid3.Cells.Virtual
{
    /// <summary>What every cell has: view, editor, controllers, image, tooltip, place in the grid.</summary>
    public abstract class CellVirtual : ICell
    {
        private readonly ControllerContainer mController = new ControllerContainer();
        private readonly Models.ValueModel mModel = new Models.ValueModel();
        private GridVirtual mGrid;
        private RowInfo mRij;
        private ColumnInfo mKolom;
        private IView mView;
        private Image mImage;
        private int mColumnSpan = 1;

        protected CellVirtual(IView View) { mView = View; }

        internal void Koppel(GridVirtual Grid, RowInfo Rij, ColumnInfo Kolom)
        {
            if (Grid != null && mGrid != null && mGrid != Grid) throw new InvalidOperationException("Cel staat al in een ander grid");
            mGrid = Grid; mRij = Rij; mKolom = Kolom;
        }

        /// <summary>The cell's own behaviour, run after its controllers (header sort, check box toggle).</summary>
        internal IController Gedrag { get; set; }

        public virtual object Value
        {
            get { return mModel.Value; }
            set
            {
                if (Equals(mModel.Value, value)) return;
                mModel.Value = value;
                if (mGrid == null) return;
                mGrid.Stuur(this, (k, c) => k.OnValueChanged(c, EventArgs.Empty));
                mGrid.Invalidate();
            }
        }

        public object Tag { get; set; }
        public EditorBase Editor { get; set; }
        public string ToolTipText { get; set; }
        public ControllerContainer Controller { get { return mController; } }
        public void AddController(IController Controller) { mController.AddController(Controller); }
        public void RemoveController(IController Controller) { mController.RemoveController(Controller); }
        public GridVirtual Grid { get { return mGrid; } }
        public int Row { get { return mRij == null ? -1 : mRij.Index; } }
        public int Column { get { return mKolom == null ? -1 : mKolom.Index; } }

        public IView View
        {
            get { return mView; }
            set { mView = value; Ververs(); }
        }

        public Image Image
        {
            get { return mImage; }
            set { mImage = value; Ververs(); }
        }

        public int ColumnSpan
        {
            get { return mColumnSpan; }
            set { mColumnSpan = Math.Max(1, value); Ververs(); }
        }

        public string DisplayText
        {
            get { return Editor != null ? Editor.ValueToDisplayString(Value) : DevAge.ComponentModel.Converter.ValueConverter.ToText(Value); }
        }

        public bool IsEditing() { return Editor != null && Editor.IsEditing && Editor.EditCell == this; }

        private void Ververs() { if (mGrid != null) mGrid.Invalidate(); }
    }
}

namespace SourceGrid3.Cells.Real
{
    public class Cell : Virtual.CellVirtual
    {
        public Cell() : this(null) { }
        public Cell(object Value) : base(Views.Cell.Default) { base.Value = Value; }
        protected Cell(object Value, IView View) : base(View) { base.Value = Value; }
    }

    /// <summary>A column title; a click sorts the rows below the fixed rows unless the grid sorts itself.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader() : this(null) { }
        public ColumnHeader(object Value) : base(Value, Views.ColumnHeader.Default)
        {
            AutomaticSortEnabled = true;
            ResizeEnabled = true;
            SortStyle = HeaderSortStyle.None;
            Gedrag = new Sorteren();
        }

        public bool AutomaticSortEnabled { get; set; }
        public bool ResizeEnabled { get; set; }
        public IComparer SortComparer { get; set; }
        public HeaderSortStyle SortStyle { get; set; }

        public void Sort(bool Ascending)
        {
            Grid G = Grid as Grid;
            if (G == null) return;
            for (int c = 0; c < G.Columns.Count; c++)
            {
                ColumnHeader Ander = G.GetCell(new Position(Row, c)) as ColumnHeader;
                if (Ander != null) Ander.SortStyle = HeaderSortStyle.None;
            }
            G.SorteerRijen(Column, Ascending, SortComparer);
            SortStyle = Ascending ? HeaderSortStyle.Ascending : HeaderSortStyle.Descending;
        }

        private class Sorteren : ControllerBase
        {
            public override void OnClick(CellContext sender, EventArgs e)
            {
                ColumnHeader K = (ColumnHeader)sender.Cell;
                if (K.AutomaticSortEnabled && !sender.Grid.CustomSort) K.Sort(K.SortStyle != HeaderSortStyle.Ascending);
            }
        }
    }

    public class RowHeader : Cell
    {
        public RowHeader() : this(null) { }
        public RowHeader(object Value) : base(Value, Views.ColumnHeader.Default) { ResizeEnabled = true; }
        public bool ResizeEnabled { get; set; }
    }

    /// <summary>A yes/no cell; a left click or the space bar turns it over when its editor allows editing.</summary>
    public class CheckBox : Cell
    {
        public CheckBox() : this(false) { }
        public CheckBox(bool Value) : base(Value, Views.CheckBox.Default) { Gedrag = new Omslaan(); }

        private class Omslaan : ControllerBase
        {
            public override void OnMouseDown(CellContext sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left) Sla(sender);
            }

            public override void OnKeyPress(CellContext sender, KeyPressEventArgs e)
            {
                if (e.KeyChar == ' ') { Sla(sender); e.Handled = true; }
            }

            private static void Sla(CellContext C)
            {
                EditorBase Editor = C.Cell.Editor;
                if (Editor == null || !Editor.EnableEdit || !C.Grid.VraagBewerking(C)) return;
                C.Grid.Stuur(C.Cell, (k, c) => k.OnEditStarted(c, EventArgs.Empty));
                Editor.SetCellValue(C, !(C.Cell.Value is bool && (bool)C.Cell.Value));
                C.Grid.Stuur(C.Cell, (k, c) => k.OnEditEnded(c, EventArgs.Empty));
            }
        }
    }

    /// <summary>A cell that shows its value, an image; its editor starts with editing off.</summary>
    public class Image : Cell
    {
        public Image() : this(null) { }
        public Image(System.Drawing.Image Value) : base(Value, Views.Cell.Default)
        {
            Editor = new EditorBase(typeof(System.Drawing.Image)) { EnableEdit = false };
        }
    }
}

namespace SourceGrid3.Selection
{
    /// <summary>Paints the selection and the focus cell over a cell's background.</summary>
    public static class SelectionView
    {
        public static void Draw(CellContext C, Graphics G, Rectangle R)
        {
            Cells.Selection S = C.Grid.Selection;
            bool Focus = C.Grid.FocusCell == C.Cell;
            if (S.Contains(C.Position))
                using (SolidBrush B = new SolidBrush(S.BackColor)) G.FillRectangle(B, R);
            if (Focus)
                using (SolidBrush B = new SolidBrush(S.FocusBackColor)) G.FillRectangle(B, R);
            if (S.BorderMode == SelectionBorderMode.None) return;
            using (Pen P = new Pen(SystemColors.Highlight))
            {
                if (Focus) G.DrawRectangle(P, R.X, R.Y, R.Width - 1, R.Height - 1);
                if (S.BorderMode != SelectionBorderMode.Everywhere || !S.Contains(C.Position)) return;
                int r = C.Position.Row, c = C.Position.Column;
                if (!S.Contains(new Position(r - 1, c))) G.DrawLine(P, R.Left, R.Top, R.Right - 1, R.Top);
                if (!S.Contains(new Position(r + 1, c))) G.DrawLine(P, R.Left, R.Bottom - 1, R.Right - 1, R.Bottom - 1);
                if (!S.Contains(new Position(r, c - 1))) G.DrawLine(P, R.Left, R.Top, R.Left, R.Bottom - 1);
                if (!S.Contains(new Position(r, c + 1 + Math.Max(0, C.Cell.ColumnSpan - 1)))) G.DrawLine(P, R.Right - 1, R.Top, R.Right - 1, R.Bottom - 1);
            }
        }
    }
}

// Stand-in for SourceGrid 3 (SourceGrid3.Cells.Views): how a cell looks. A view paints background,
// selection, image and text, and border, and measures the cell's contents; one view serves many cells.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;

namespace SourceGrid3.Cells.Views
{
    /// <summary>
    /// Paints a grid cell in four steps (background, selection, image and text, then border) and
    /// measures it from its display text plus any image, with padding. The image is the cell's
    /// Image or else a value that is an Image, and text is drawn unless the value itself is the
    /// image. The header view adds a raised 3D edge and, when the header is sorted and at least 24
    /// pixels wide, a sort arrow in a 12-pixel strip on the right. The check box view draws a
    /// 13-pixel glyph, greyed when the cell has no editor or editing is off.
    /// </summary>
    public interface IView
    {
        Color BackColor { get; set; }
        Color ForeColor { get; set; }
        Font Font { get; set; }
        RectangleBorder Border { get; set; }
        bool WordWrap { get; set; }
        void DrawCell(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle);
        Size Measure(CellContext cellContext, Size maxLayoutArea);
    }

    public class Cell : IView
    {
        public static readonly Cell Default = new Cell();

        public Cell()
        {
            Border = RectangleBorder.Default;
            TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
            ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
        }

        public Cell(Cell Bron)
        {
            BackColor = Bron.BackColor; ForeColor = Bron.ForeColor; Font = Bron.Font; Border = Bron.Border;
            WordWrap = Bron.WordWrap; TextAlignment = Bron.TextAlignment; ImageAlignment = Bron.ImageAlignment;
            ImageStretch = Bron.ImageStretch;
        }

        /// <summary>Empty colours and a null font take the grid's own.</summary>
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public RectangleBorder Border { get; set; }
        public bool WordWrap { get; set; }
        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; }
        public DevAge.Drawing.ContentAlignment ImageAlignment { get; set; }
        public bool ImageStretch { get; set; }

        public StringFormat StringFormat { get { return Utilities.MaakFormaat(TextAlignment, WordWrap); } }

        protected Font Letter(CellContext C) { return Font ?? C.Grid.Font; }
        protected Color Voorgrond(CellContext C) { return ForeColor.IsEmpty ? C.Grid.ForeColor : ForeColor; }

        public virtual void DrawCell(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            DrawCell_Background(cellContext, e, p_ClientRectangle);
            DrawCell_Selection(cellContext, e, p_ClientRectangle);
            DrawCell_ImageAndText(cellContext, e, p_ClientRectangle);
            DrawCell_Border(cellContext, e, p_ClientRectangle);
        }

        protected virtual void DrawCell_Background(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            if (BackColor.IsEmpty) return;
            using (SolidBrush B = new SolidBrush(BackColor)) e.Graphics.FillRectangle(B, p_ClientRectangle);
        }

        protected virtual void DrawCell_Selection(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            SourceGrid3.Selection.SelectionView.Draw(cellContext, e.Graphics, p_ClientRectangle);
        }

        protected virtual void DrawCell_Border(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            Border.Draw(e.Graphics, p_ClientRectangle);
        }

        /// <summary>The cell's image (or an image value) by ImageAlignment, the text in the rest.</summary>
        protected virtual void DrawCell_ImageAndText(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            Rectangle R = Rectangle.Inflate(p_ClientRectangle, -2, -1);
            Image Beeld = cellContext.Cell.Image ?? cellContext.Cell.Value as Image;
            if (Beeld != null)
            {
                Rectangle B = ImageStretch ? R : new Rectangle(Utilities.Plaats(R, Beeld.Size, ImageAlignment), Beeld.Size);
                e.Graphics.DrawImage(Beeld, B);
                int Kolom = (int)ImageAlignment % 3;
                if (Kolom == 0) R = Rectangle.FromLTRB(B.Right + 2, R.Top, R.Right, R.Bottom);
                else if (Kolom == 2) R = Rectangle.FromLTRB(R.Left, R.Top, B.Left - 2, R.Bottom);
            }
            if (!(cellContext.Cell.Value is Image))
                Utilities.DrawString(e.Graphics, R, cellContext.Cell.DisplayText, StringFormat, Voorgrond(cellContext), Letter(cellContext));
        }

        public virtual Size Measure(CellContext cellContext, Size maxLayoutArea)
        {
            Image Beeld = cellContext.Cell.Image ?? cellContext.Cell.Value as Image;
            Size Beeldmaat = Beeld == null ? Size.Empty : Beeld.Size;
            using (Graphics G = cellContext.Grid.CreateGraphics())
            {
                SizeF Tekst = G.MeasureString(cellContext.Cell.DisplayText, Letter(cellContext), WordWrap ? Math.Max(1, maxLayoutArea.Width - Beeldmaat.Width - 6) : 100000, StringFormat);
                return new Size((int)Math.Ceiling(Tekst.Width) + Beeldmaat.Width + 8, Math.Max((int)Math.Ceiling(Tekst.Height), Beeldmaat.Height) + 4);
            }
        }
    }

    /// <summary>A header: raised button face (UseTheme) or the flat back colour, and the sort arrow.</summary>
    public class ColumnHeader : Cell
    {
        public static new readonly ColumnHeader Default = new ColumnHeader();

        public ColumnHeader()
        {
            UseTheme = true;
            BackColor = SystemColors.Control;
            Border = new RectangleBorder(new Border(SystemColors.ControlDark), new Border(SystemColors.ControlDark));
        }

        public bool UseTheme { get; set; }

        protected override void DrawCell_Background(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            base.DrawCell_Background(cellContext, e, p_ClientRectangle);
            if (UseTheme) ControlPaint.DrawBorder3D(e.Graphics, p_ClientRectangle, Border3DStyle.RaisedInner);
        }

        protected override void DrawCell_ImageAndText(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            Real.ColumnHeader Kop = cellContext.Cell as Real.ColumnHeader;
            if (Kop == null || Kop.SortStyle == HeaderSortStyle.None || p_ClientRectangle.Width < 24)
            {
                base.DrawCell_ImageAndText(cellContext, e, p_ClientRectangle);
                return;
            }
            base.DrawCell_ImageAndText(cellContext, e, Rectangle.FromLTRB(p_ClientRectangle.Left, p_ClientRectangle.Top, p_ClientRectangle.Right - 12, p_ClientRectangle.Bottom));
            int x = p_ClientRectangle.Right - 10, y = p_ClientRectangle.Top + p_ClientRectangle.Height / 2;
            Point[] Pijl = Kop.SortStyle == HeaderSortStyle.Ascending
                ? new[] { new Point(x, y + 2), new Point(x + 6, y + 2), new Point(x + 3, y - 2) }
                : new[] { new Point(x, y - 2), new Point(x + 6, y - 2), new Point(x + 3, y + 2) };
            e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, Pijl);
        }
    }

    /// <summary>A check box glyph for a bool value, greyed when the cell cannot be edited.</summary>
    public class CheckBox : Cell
    {
        public static new readonly CheckBox Default = new CheckBox();

        public CheckBox() { ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter; }
        public CheckBox(CheckBox Bron) : base(Bron) { }

        protected override void DrawCell_ImageAndText(CellContext cellContext, PaintEventArgs e, Rectangle p_ClientRectangle)
        {
            Size Maat = new Size(13, 13);
            Rectangle R = new Rectangle(Utilities.Plaats(Rectangle.Inflate(p_ClientRectangle, -2, -1), Maat, ImageAlignment), Maat);
            ButtonState Staat = cellContext.Cell.Value is bool && (bool)cellContext.Cell.Value ? ButtonState.Checked : ButtonState.Normal;
            if (cellContext.Cell.Editor == null || !cellContext.Cell.Editor.EnableEdit) Staat |= ButtonState.Inactive;
            ControlPaint.DrawCheckBox(e.Graphics, R, Staat | ButtonState.Flat);
        }

        public override Size Measure(CellContext cellContext, Size maxLayoutArea) { return new Size(17, 17); }
    }
}

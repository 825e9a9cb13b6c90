/*
 * Models a table of cells, columns and rows and turns it into a C1 RenderTable at a given width.
 * RenderElement applies settings in layers: per-cell content and style, table-wide spacing,
 * repeating header and footer row groups, column widths with left and right borders, row heights
 * with top and bottom borders, and finally the table's own outer borders on the edge cells. Header
 * and footer ranges are set and cleared through ZetHeader, ZetFooter, VerwijderHeader and
 * VerwijderFooter, with -1 meaning none. Any exception while rendering yields an error text in
 * place of the table.
 */
using System;
using C1.C1Preview;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;

namespace AlbeNia
{
    public class TabelElement : DocumentElement
    {
        /// <summary>
        /// First row and row count of the header group; -1 means no header, and RenderElement also
        /// ignores a start below 0 or a count of 0.
        /// </summary>
        Int32 mHeaderRijVan = -1;
        Int32 mHeaderRijAantal = -1;
        Int32 mFooterRijVan = -1;
        Int32 mFooterRijAantal = -1;
        TabelCellen mCellen = new TabelCellen();
        /// <summary>
        /// Every outer side starts as LijnDef.Empty, so RenderElement draws no outer edge until a
        /// side is set.
        /// </summary>
        Randen mRanden = new Randen { Alle = LijnDef.Empty};
        /// <summary>
        /// Zero millimetres by default, applied as spacing between all cells.
        /// </summary>
        Eenheid mCelSpacing = new Eenheid(0, EenheidTypeEnum.Mm);

        public TabelElement()
            : base()
        { }
        public TabelElement(Int32 rijen, Int32 kolommen)
        {
            mCellen = new TabelCellen(rijen, kolommen);
        }

        internal override String DebuggerDisplay
        {
            get
            {
                return String.Format("Cellen: {0}", Cellen.Count);
            }
        }

        public TabelCellen Cellen
        {
            get
            {
                return mCellen;
            }
            set
            {
                mCellen = value;
            }
        }
        public Eenheid CelSpacing
        {
            get
            {
                return mCelSpacing;
            }
            set
            {
                mCelSpacing = value;
            }
        }
        public Randen Randen
        {
            get
            {
                return mRanden;
            }
            set
            {
                mRanden = value;
            }
        }
        /// <summary>
        /// Both lists come from mCellen, so assigning a new Cellen also replaces the columns and
        /// rows.
        /// </summary>
        public List<TabelKolomElement> Kolommen
        {
            get
            {
                return mCellen.Kolommen;
            }
        }
        public List<TabelRijElement> Rijen
        {
            get
            {
                return mCellen.Rijen;
            }
        }

        /// <summary>
        /// Builds the table in layers, and the order decides which border wins: column and row
        /// borders are written after cell styles, and the outer table borders last, overwriting the
        /// same sides on the edge cells.
        /// </summary>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                RenderTable result = new RenderTable();
                result.Width = maxWidth;
                foreach (TabelCelElement cel in Cellen)
                {
                    // Content is rendered at the width of the Kolommen entry at list position
                    // cel.Kolom, so every column a cell refers to needs an entry there; a missing
                    // one throws and ends in the error text below.
                    result.Cells[cel.Rij, cel.Kolom].RenderObject = cel.Inhoud.RenderElement(Kolommen[cel.Kolom].Breedte.Unit);
                    result.Cells[cel.Rij, cel.Kolom].SpanCols = cel.ColSpan;
                    result.Cells[cel.Rij, cel.Kolom].SpanRows = cel.RowSpan;
                    if (cel.AchtergrondAfbeelding != null)
                    {
                        result.Cells[cel.Rij, cel.Kolom].Style.BackgroundImage = cel.AchtergrondAfbeelding.Afbeelding;
                        result.Cells[cel.Rij, cel.Kolom].Style.BackgroundImageAlign = cel.AchtergrondAfbeelding.Uitlijning.ConvertToImageAlign();
                    }
                    if (cel.Stijl != null)
                    {
                        result.Cells[cel.Rij, cel.Kolom].Style.TextAlignHorz = cel.Stijl.AlignHorz;
                        result.Cells[cel.Rij, cel.Kolom].Style.TextAlignVert = cel.Stijl.AlignVert;
                        // Padding and borders are written to CellStyle, while alignment,
                        // background image and colour go to Style.
                        if (cel.Stijl.Padding != null)
                        {
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Padding.Left = cel.Stijl.Padding.Links.Unit;
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Padding.Right = cel.Stijl.Padding.Rechts.Unit;
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Padding.Top = cel.Stijl.Padding.Boven.Unit;
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Padding.Bottom = cel.Stijl.Padding.Onder.Unit;

                        }
                        if (cel.Stijl.Randen != null)
                        {
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Borders.Left = cel.Stijl.Randen.Links.ConvertToLineDef();
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Borders.Right = cel.Stijl.Randen.Rechts.ConvertToLineDef();
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Borders.Top = cel.Stijl.Randen.Boven.ConvertToLineDef();
                            result.Cells[cel.Rij, cel.Kolom].CellStyle.Borders.Bottom = cel.Stijl.Randen.Onder.ConvertToLineDef();
                        }
                        // Color.Empty counts as not set and leaves the cell's BackColor untouched.
                        if (cel.Stijl.AchtergrondKleur != Color.Empty)
                        {
                            result.Cells[cel.Rij, cel.Kolom].Style.BackColor = cel.Stijl.AchtergrondKleur;
                        }
                    }
                }
                if (CelSpacing != null)
                {
                    result.CellStyle.Spacing.All = CelSpacing.Unit;
                }
                // Example: ZetHeader(0, 2) marks rows 0 and 1 as a page header group; after
                // VerwijderHeader both fields are -1 and this step is skipped.
                if (mHeaderRijVan >= 0 && mHeaderRijAantal > 0)
                {
                    result.RowGroups[this.mHeaderRijVan, mHeaderRijAantal].PageHeader = true;
                }
                if (mFooterRijVan >= 0 && mFooterRijAantal > 0)
                {
                    result.RowGroups[this.mFooterRijVan, mFooterRijAantal].PageFooter = true;
                }
                foreach (var kolom in Kolommen)
                {
                    // Width, colour and borders use kolom.Index, the column's own index, not its
                    // position in the Kolommen list.
                    result.Cols[kolom.Index].Width = kolom.Breedte.Unit;
                    if (kolom.AchtergrondKleur != Color.Empty)
                    {
                        result.Cols[kolom.Index].Style.BackColor = kolom.AchtergrondKleur;
                    }
                    if (!kolom.Randen.Links.IsEmpty || !kolom.Randen.Rechts.IsEmpty)
                    {
                        // Column side borders are copied into that column's cell in every row
                        // counted by result.Rows.Count at this point.
                        for (int i = 0; i < result.Rows.Count; i++)
                        {
                            if (!kolom.Randen.Links.IsEmpty)
                            {
                                result.Cells[i, kolom.Index].Style.Borders.Left = kolom.Randen.Links.ConvertToLineDef();
                            }
                            if (!kolom.Randen.Rechts.IsEmpty)
                            {
                                result.Cells[i, kolom.Index].Style.Borders.Right = kolom.Randen.Rechts.ConvertToLineDef();
                            }
                        }
                    }
                }
                foreach (var rij in Rijen)
                {
                    result.Rows[rij.Index].Height = rij.Hoogte.Unit;
                    if (rij.AchtergrondKleur != Color.Empty)
                    {
                        result.Rows[rij.Index].Style.BackColor = rij.AchtergrondKleur;
                    }
                    if (!rij.Randen.Boven.IsEmpty || !rij.Randen.Onder.IsEmpty)
                    {
                        // Row borders are copied across every column; they touch only Top and
                        // Bottom, so they never replace the column side borders set above.
                        for (int i = 0; i < result.Cols.Count; i++)
                        {
                            if (!rij.Randen.Boven.IsEmpty)
                            {
                                result.Cells[rij.Index, i].Style.Borders.Top = rij.Randen.Boven.ConvertToLineDef();
                            }
                            if (!rij.Randen.Onder.IsEmpty)
                            {
                                result.Cells[rij.Index, i].Style.Borders.Bottom = rij.Randen.Onder.ConvertToLineDef();
                            }
                        }
                    }
                }
                // Top goes on row 0 and bottom on the last row; for a table with 3 rows and 4
                // columns, Onder is written to cells [2,0] through [2,3], replacing any row border
                // on that side.
                if (!this.Randen.Boven.IsEmpty)
                {
                    for (int i = 0; i < result.Cols.Count; i++)
                    {
                        result.Cells[0, i].Style.Borders.Top = this.Randen.Boven.ConvertToLineDef();
                    }
                }
                if (!this.Randen.Onder.IsEmpty)
                {
                    for (int i = 0; i < result.Cols.Count; i++)
                    {
                        result.Cells[result.Rows.Count - 1, i].Style.Borders.Bottom = this.Randen.Onder.ConvertToLineDef();
                    }
                }
                // Left goes on column 0 and right on the last column of every row, replacing
                // column side borders there.
                if (!this.Randen.Links.IsEmpty)
                {
                    for (int i = 0; i < result.Rows.Count; i++)
                    {
                        result.Cells[i, 0].Style.Borders.Left = this.Randen.Links.ConvertToLineDef();
                    }
                }
                if (!this.Randen.Rechts.IsEmpty)
                {
                    for (int i = 0; i < result.Rows.Count; i++)
                    {
                        result.Cells[i, result.Cols.Count - 1].Style.Borders.Right = this.Randen.Rechts.ConvertToLineDef();
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // The message holds the runtime type name and the exception message, so the rest
                // of the document still renders with this text in place of the table.
                return new RenderText(String.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }

        public void VerwijderFooter()
        {
            // Back to -1, so RenderElement no longer marks a footer group.
            mFooterRijVan = -1;
            mFooterRijAantal = -1;
        }
        public void VerwijderHeader()
        {
            mHeaderRijVan = -1;
            mHeaderRijAantal = -1;
        }
        public void ZetFooter(Int32 eersteRij, Int32 aantal)
        {
            // Stored unchecked; RenderElement uses them only when eersteRij is at least 0 and
            // aantal above 0, so ZetFooter(9, 1) marks row 9 as a page footer group.
            mFooterRijVan = eersteRij;
            mFooterRijAantal = aantal;
        }
        public void ZetHeader(Int32 eersteRij, Int32 aantal)
        {
            // Stored unchecked, with the same test applied when the header group is marked.
            mHeaderRijVan = eersteRij;
            mHeaderRijAantal = aantal;
        }
    }
}

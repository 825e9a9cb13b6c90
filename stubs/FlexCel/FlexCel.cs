// Stand-in for TMS FlexCel's spreadsheet API (XlsFile, TFlxFormat and its enums), written from the
// calls in CylaZo and WoningGenerator; the workbook itself is ClosedXML's. Rows, columns and
// sheets count from 1, format 0 is the default format and AddFormat appends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace FlexCel.Core
{
    [Flags]
    public enum TFlxFontStyles { None = 0, Bold = 1, Italic = 2, StrikeOut = 4 }

    public enum THFlxAlignment { general, left, center, right }

    public enum TVFlxAlignment { top, center, bottom }

    public class TFlxFont
    {
        public TFlxFontStyles Style { get; set; }
    }

    /// <summary>
    /// Holds only font style, horizontal and vertical alignment, wrapping and number format, and
    /// PasToe copies just these. FlexCel's TFlxFormat also carries font name, size and colour,
    /// borders and fill, which this stub lacks.
    /// </summary>
    public class TFlxFormat : ICloneable
    {
        public TFlxFont Font { get; set; } = new TFlxFont();
        public THFlxAlignment HAlignment { get; set; }
        public TVFlxAlignment VAlignment { get; set; } = TVFlxAlignment.bottom;
        public bool WrapText { get; set; }
        /// <summary>The number format, e.g. "#,##0.00"; empty is General.</summary>
        public string Format { get; set; } = "";

        public object Clone()
        {
            var kopie = (TFlxFormat)MemberwiseClone();
            kopie.Font = new TFlxFont { Style = Font.Style };
            return kopie;
        }
    }

    /// <summary>The text of a cell; it reads as a plain string.</summary>
    public class TRichString
    {
        /// <summary>
        /// Keeps just the plain text. FlexCel's TRichString also holds formatting runs, which this
        /// stub has no place for.
        /// </summary>
        public TRichString(string value) { Value = value ?? ""; }
        public string Value { get; }
        public static implicit operator string(TRichString tekst) => tekst?.Value;
        public override string ToString() => Value;
    }
}

namespace FlexCel.XlsAdapter
{
    using FlexCel.Core;

    public class XlsFile
    {
        private XLWorkbook mWerkboek;
        private readonly List<TFlxFormat> mFormats = new List<TFlxFormat> { new TFlxFormat() };
        private int mActiveSheet = 1;

        /// <summary>
        /// The argument is ignored, and Save always overwrites an existing file through ClosedXML's
        /// SaveAs. FlexCel's XlsFile with allowOverwritingFiles false throws when the target file
        /// already exists.
        /// </summary>
        public XlsFile(bool allowOverwritingFiles = false)
        {
        }

        public XlsFile(string fileName) : this(false)
        {
            Open(fileName);
        }

        public void NewFile(int sheetCount)
        {
            mWerkboek = new XLWorkbook();
            for (int i = 1; i <= sheetCount; i++)
                mWerkboek.AddWorksheet("Sheet" + i);
            mActiveSheet = 1;
        }

        public void Open(string fileName)
        {
            mWerkboek = new XLWorkbook(fileName);
            mActiveSheet = 1;
        }

        public void Save(string fileName)
        {
            mWerkboek.SaveAs(fileName);
        }

        private IXLWorksheet Blad => mWerkboek.Worksheet(mActiveSheet);

        public int ActiveSheet
        {
            get => mActiveSheet;
            set
            {
                if (value < 1 || value > mWerkboek.Worksheets.Count)
                    throw new ArgumentOutOfRangeException(nameof(ActiveSheet));
                mActiveSheet = value;
            }
        }

        public string SheetName
        {
            get => Blad.Name;
            set => Blad.Name = value;
        }

        public void AddSheet()
        {
            mWerkboek.AddWorksheet("Sheet" + (mWerkboek.Worksheets.Count + 1));
        }

        public void ClearSheet()
        {
            Blad.Clear();
        }

        public int RowCount => Blad.LastRowUsed()?.RowNumber() ?? 0;

        public int FormatCount => mFormats.Count;

        public TFlxFormat GetDefaultFormat => (TFlxFormat)mFormats[0].Clone();

        public int AddFormat(TFlxFormat format)
        {
            mFormats.Add((TFlxFormat)format.Clone());
            return mFormats.Count - 1;
        }

        public void SetCellValue(int row, int col, object value)
        {
            var cel = Blad.Cell(row, col);
            switch (value)
            {
                case null: cel.Clear(XLClearOptions.Contents); break;
                case string tekst: cel.SetValue(tekst); break;
                case bool waarheid: cel.SetValue(waarheid); break;
                case DateTime datum: cel.SetValue(datum); break;
                case IConvertible getal when !(value is char):
                    cel.SetValue(Convert.ToDouble(getal, CultureInfo.InvariantCulture)); break;
                default: cel.SetValue(value.ToString()); break;
            }
        }

        public void SetCellValue(int row, int col, object value, int xf)
        {
            SetCellValue(row, col, value);
            SetCellFormat(row, col, xf);
        }

        /// <summary>
        /// A number in the current culture is stored as a number, anything else as text.
        /// </summary>
        public void SetCellFromString(int row, int col, string value)
        {
            // Only numbers are recognised here. FlexCel's SetCellFromString also turns text such
            // as dates into typed values.
            if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out var getal))
                SetCellValue(row, col, getal);
            else
                SetCellValue(row, col, value);
        }

        public object GetCellValue(int row, int col)
        {
            var cel = Blad.Cell(row, col);
            if (cel.IsEmpty())
                return null;
            var waarde = cel.Value;
            return waarde is string tekst && tekst.Length == 0 ? null : waarde;
        }

        public TRichString GetStringFromCell(int row, int col)
        {
            return new TRichString(Blad.Cell(row, col).GetFormattedString());
        }

        public void SetCellFormat(int row, int col, int xf)
        {
            PasToe(Blad.Cell(row, col).Style, mFormats[xf]);
        }

        public void SetCellFormat(int row1, int col1, int row2, int col2, int xf)
        {
            PasToe(Blad.Range(row1, col1, row2, col2).Style, mFormats[xf]);
        }

        public void SetColFormat(int col, int xf)
        {
            PasToe(Blad.Column(col).Style, mFormats[xf]);
        }

        /// <summary>The width in 1/256 of a character, as FlexCel counts it.</summary>
        public void SetColWidth(int col, int width)
        {
            Blad.Column(col).Width = width / 256.0;
        }

        private static void PasToe(IXLStyle stijl, TFlxFormat format)
        {
            stijl.Font.Bold = format.Font.Style.HasFlag(TFlxFontStyles.Bold);
            stijl.Font.Italic = format.Font.Style.HasFlag(TFlxFontStyles.Italic);
            stijl.Font.Strikethrough = format.Font.Style.HasFlag(TFlxFontStyles.StrikeOut);
            stijl.Alignment.Horizontal = format.HAlignment == THFlxAlignment.left ? XLAlignmentHorizontalValues.Left
                : format.HAlignment == THFlxAlignment.center ? XLAlignmentHorizontalValues.Center
                : format.HAlignment == THFlxAlignment.right ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.General;
            stijl.Alignment.Vertical = format.VAlignment == TVFlxAlignment.top ? XLAlignmentVerticalValues.Top
                : format.VAlignment == TVFlxAlignment.center ? XLAlignmentVerticalValues.Center : XLAlignmentVerticalValues.Bottom;
            stijl.Alignment.WrapText = format.WrapText;
            if (!string.IsNullOrEmpty(format.Format))
                stijl.NumberFormat.Format = format.Format;
        }
    }
}

// Stand-in for DevAge (the companion library of SourceGrid 3: drawing helpers, typed edit controls,
// value conversion and validation), which no registry serves. Only what SourceGrid3 and the program use.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevAge
{
    /// <summary>A text that cannot be turned into a value of the wanted type.</summary>
    public class ConversionException : Exception
    {
        public ConversionException(string Tekst, Type Type, Exception Oorzaak)
            : base("'" + Tekst + "' is geen geldige waarde voor " + Type.Name, Oorzaak) { }
    }
}

namespace DevAge.ComponentModel
{
    /// <summary>Checks and converts the values an editor hands to a cell.</summary>
    public interface IValidator
    {
        object ObjectToValue(object Waarde);
        string ValueToString(object Waarde);
    }
}

namespace DevAge.ComponentModel.Converter
{
    /// <summary>Text to value and back, through the type's TypeConverter in the current culture.</summary>
    public static class ValueConverter
    {
        public static object FromText(string Tekst, Type Type)
        {
            if (Type == typeof(string)) return Tekst;
            if (Tekst == null || Tekst.Trim().Length == 0) return null;
            try { return TypeDescriptor.GetConverter(Type).ConvertFromString(null, CultureInfo.CurrentCulture, Tekst.Trim()); }
            catch (Exception e) { throw new ConversionException(Tekst, Type, e); }
        }

        public static string ToText(object Waarde)
        {
            if (Waarde == null) return "";
            if (Waarde is DateTime) return ((DateTime)Waarde).ToString("d", CultureInfo.CurrentCulture);
            return Convert.ToString(Waarde, CultureInfo.CurrentCulture);
        }
    }
}

namespace DevAge.ComponentModel.Validator
{
    /// <summary>Accepts null and values of the type; other values are converted or refused.</summary>
    public class ValidatorTypeConverter : IValidator
    {
        private readonly Type mType;

        public ValidatorTypeConverter(Type ValueType)
        {
            mType = Nullable.GetUnderlyingType(ValueType) ?? ValueType;
        }

        public object ObjectToValue(object Waarde)
        {
            if (Waarde == null || mType.IsInstanceOfType(Waarde)) return Waarde;
            string Tekst = Waarde as string ?? Converter.ValueConverter.ToText(Waarde);
            return Converter.ValueConverter.FromText(Tekst, mType);
        }

        public string ValueToString(object Waarde) { return Converter.ValueConverter.ToText(Waarde); }
    }
}

namespace DevAge.Drawing
{
    public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>One side of a cell border; width 0 draws nothing.</summary>
    public struct Border
    {
        public Border(Color Kleur) { Color = Kleur; Width = 1; }
        public Color Color;
        public int Width;
    }

    /// <summary>The border of a cell: grid lines on the right and at the bottom.</summary>
    public struct RectangleBorder
    {
        public Border Top, Bottom, Left, Right;

        /// <summary>Vertical line (right side) first, horizontal line (bottom) second.</summary>
        public RectangleBorder(Border Rechts, Border Onder)
        {
            Right = Rechts; Bottom = Onder; Top = new Border(); Left = new Border();
        }

        public static RectangleBorder Default { get { return new RectangleBorder(new Border(Color.LightGray), new Border(Color.LightGray)); } }
        public static RectangleBorder NoBorder { get { return new RectangleBorder(); } }

        public void Draw(Graphics G, Rectangle R)
        {
            Lijn(G, Top, R.Left, R.Top, R.Right - 1, R.Top);
            Lijn(G, Left, R.Left, R.Top, R.Left, R.Bottom - 1);
            Lijn(G, Right, R.Right - 1, R.Top, R.Right - 1, R.Bottom - 1);
            Lijn(G, Bottom, R.Left, R.Bottom - 1, R.Right - 1, R.Bottom - 1);
        }

        private static void Lijn(Graphics G, Border B, int X1, int Y1, int X2, int Y2)
        {
            if (B.Width <= 0 || B.Color.IsEmpty) return;
            using (Pen P = new Pen(B.Color, B.Width)) G.DrawLine(P, X1, Y1, X2, Y2);
        }
    }

    public static class Utilities
    {
        public static void DrawString(Graphics G, Rectangle R, string Tekst, StringFormat Formaat, Color Kleur, Font Letter)
        {
            if (string.IsNullOrEmpty(Tekst) || R.Width <= 0 || R.Height <= 0) return;
            using (SolidBrush B = new SolidBrush(Kleur)) G.DrawString(Tekst, Letter, B, R, Formaat);
        }

        public static StringFormat MaakFormaat(ContentAlignment Uitlijning, bool WordWrap)
        {
            StringFormat F = new StringFormat();
            int i = (int)Uitlijning;
            F.Alignment = (StringAlignment)(i % 3);
            F.LineAlignment = (StringAlignment)(i / 3);
            F.Trimming = StringTrimming.EllipsisCharacter;
            if (!WordWrap) F.FormatFlags |= StringFormatFlags.NoWrap;
            return F;
        }

        /// <summary>The place of an item of this size in R for the alignment.</summary>
        public static Point Plaats(Rectangle R, Size S, ContentAlignment Uitlijning)
        {
            int i = (int)Uitlijning;
            return new Point(R.Left + (R.Width - S.Width) * (i % 3) / 2, R.Top + (R.Height - S.Height) * (i / 3) / 2);
        }
    }
}

namespace DevAge.Windows.Forms
{
    public class TextBoxTyped : TextBox
    {
    }

    /// <summary>A combo box whose text is read-only (pick from the list) or free.</summary>
    public class ComboBoxTyped : ComboBox
    {
        public bool ReadOnlyTextBox
        {
            get { return DropDownStyle == ComboBoxStyle.DropDownList; }
            set { DropDownStyle = value ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public int ListBoxNumberOfLines
        {
            get { return MaxDropDownItems; }
            set { MaxDropDownItems = Math.Max(1, Math.Min(value, 100)); }
        }
    }

    /// <summary>A text box with a "..." button that raises DialogOpen (sender: this control).</summary>
    public class TextBoxTypedButton : UserControl
    {
        private readonly TextBox mTekst = new TextBox();
        private readonly Button mKnop = new Button();

        public event EventHandler DialogOpen;

        public TextBoxTypedButton()
        {
            mKnop.Text = "...";
            mKnop.Width = 22;
            mKnop.Dock = DockStyle.Right;
            mKnop.Click += (s, e) => { if (DialogOpen != null) DialogOpen(this, EventArgs.Empty); };
            mTekst.Dock = DockStyle.Fill;
            Controls.Add(mTekst);
            Controls.Add(mKnop);
        }

        public TextBox TextBox { get { return mTekst; } }

        public bool ReadOnlyTextBox
        {
            get { return mTekst.ReadOnly; }
            set { mTekst.ReadOnly = value; }
        }

        public object Value
        {
            get { return mTekst.Text; }
            set { mTekst.Text = value == null ? "" : value.ToString(); }
        }
    }
}

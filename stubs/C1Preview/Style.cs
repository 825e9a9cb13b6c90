// Stand-in for ComponentOne C1Preview: styles (alignment, spacing, padding, borders, colours, fonts) and their enums.
using System.Drawing;

namespace C1.C1Preview
{
    public enum AlignHorzEnum { Left, Center, Right }
    public enum AlignVertEnum { Top, Center, Bottom }
    public enum ImageAlignHorzEnum { Left, Center, Right }
    public enum ImageAlignVertEnum { Top, Center, Bottom }
    public enum TextPositionEnum { Normal, Superscript, Subscript }
    public enum BreakEnum { None, Page }
    public enum PageBreakBehaviorEnum { Default, KeepWithNext }

    /// <summary>A line: its width and colour; Empty draws nothing.</summary>
    public class LineDef
    {
        public LineDef(Unit width, Color color)
        {
            Width = width;
            Color = color;
        }

        public Unit Width { get; }
        public Color Color { get; }
        internal bool IsEmpty => Width.Points() <= 0;

        public static LineDef Default => new LineDef(new Unit(0.5, UnitTypeEnum.Point), Color.Black);
        public static LineDef Empty => new LineDef(new Unit(0, UnitTypeEnum.Point), Color.Empty);
    }

    /// <summary>How an image sits in its box: alignment, stretching, aspect ratio, tiling.</summary>
    public class ImageAlign
    {
        /// <summary>
        /// The tileHorz and tileVert arguments are dropped in this stub, so no tiling is kept,
        /// whereas C1Preview's ImageAlign keeps them as TileHorz and TileVert.
        /// </summary>
        public ImageAlign(ImageAlignHorzEnum alignHorz, ImageAlignVertEnum alignVert, bool stretchHorz, bool stretchVert, bool keepAspectRatio, bool tileHorz, bool tileVert)
        {
            AlignHorz = alignHorz;
            AlignVert = alignVert;
            StretchHorz = stretchHorz;
            StretchVert = stretchVert;
            KeepAspectRatio = keepAspectRatio;
        }

        public ImageAlignHorzEnum AlignHorz { get; set; }
        public ImageAlignVertEnum AlignVert { get; set; }
        internal bool StretchHorz { get; }
        internal bool StretchVert { get; }
        internal bool KeepAspectRatio { get; }
    }

    /// <summary>Four sides of spacing or padding; a side that was never set counts as not given.</summary>
    public class Offsets
    {
        internal Unit? L, R, T, B;
        public Unit Left { get => L ?? default; set => L = value; }
        public Unit Right { get => R ?? default; set => R = value; }
        public Unit Top { get => T ?? default; set => T = value; }
        public Unit Bottom { get => B ?? default; set => B = value; }
        public Unit All { set { L = R = T = B = value; } }
    }

    /// <summary>Four border lines; null is not set.</summary>
    public class Borders
    {
        public LineDef Left { get; set; }
        public LineDef Right { get; set; }
        public LineDef Top { get; set; }
        public LineDef Bottom { get; set; }
        public LineDef All { set { Left = Right = Top = Bottom = value; } }
    }

    public class Style
    {
        internal AlignHorzEnum? AlignH;
        internal AlignVertEnum? AlignV;
        internal Color? Back;
        internal float? Spacing100;

        public Offsets Spacing { get; } = new Offsets();
        public Offsets Padding { get; } = new Offsets();
        public Borders Borders { get; } = new Borders();
        public Font Font { get; set; }
        public Image BackgroundImage { get; set; }
        public ImageAlign BackgroundImageAlign { get; set; }
        public ImageAlign ImageAlign { get; } = new ImageAlign(ImageAlignHorzEnum.Left, ImageAlignVertEnum.Top, false, false, true, false, false);
        public AlignHorzEnum TextAlignHorz { get => AlignH ?? AlignHorzEnum.Left; set => AlignH = value; }
        public AlignVertEnum TextAlignVert { get => AlignV ?? AlignVertEnum.Top; set => AlignV = value; }
        public Color BackColor { get => Back ?? Color.Empty; set => Back = value; }

        /// <summary>Line spacing in percent of the font's line height.</summary>
        public float LineSpacing { get => Spacing100 ?? 100; set => Spacing100 = value; }
    }
}

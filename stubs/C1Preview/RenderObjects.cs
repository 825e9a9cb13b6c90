// Stand-in for ComponentOne C1Preview: the render objects of a document (areas, text, paragraphs, images, lines, empty space, table of contents).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace C1.C1Preview
{
    public class RenderObjectCollection : Collection<RenderObject> { }

    /// <summary>
    /// An object in the document. Children flow from top to bottom; a child whose Y is a length is
    /// placed at that offset from its parent's top and takes no room in the flow.
    /// </summary>
    public abstract class RenderObject
    {
        public RenderObjectCollection Children { get; } = new RenderObjectCollection();
        public bool HasChildren => Children.Count > 0;
        public Style Style { get; } = new Style();
        public Unit X { get; set; }
        public Unit Y { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public BreakEnum BreakBefore { get; set; }
        public BreakEnum BreakAfter { get; set; }
        public LayoutChangeBase LayoutChangeBefore { get; set; }

        internal virtual void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            var floats = new List<Band>();
            int start = output.Count;
            foreach (RenderObject child in Children)
            {
                if (child.Y.IsLength)
                {
                    var list = new List<Band>();
                    l.Flow(child, x, w, inh, list);
                    floats.Add(Band.Stack(list).Moved(0, child.Y.Points()));
                }
                else
                {
                    l.Flow(child, x, w, inh, output);
                }
            }
            if (floats.Count == 0) return;
            Band first = output.Find(b => !b.IsControl && output.IndexOf(b) >= start);
            if (first == null) output.Add(first = l.NewBand(0));
            foreach (Band z in floats) first.Ops.AddRange(z.Ops);
        }
    }

    public class RenderArea : RenderObject { }

    public class RenderEmpty : RenderObject
    {
        public RenderEmpty() { }
        public RenderEmpty(Unit height) { Height = height; }
        public RenderEmpty(Unit width, Unit height) { Width = width; Height = height; }
    }

    public class RenderText : RenderObject
    {
        private readonly Color mColor = Color.Black;

        public RenderText(string text) { Text = text; }
        public RenderText(string text, Font font) : this(text) { Style.Font = font; }
        public RenderText(string text, Font font, AlignHorzEnum horzAlign) : this(text, font) { Style.TextAlignHorz = horzAlign; }
        /// <summary>
        /// The colour is kept in a field of this stub rather than set on Style, as C1Preview does
        /// with a text colour given to the constructor.
        /// </summary>
        public RenderText(string text, Font font, Color textColor, AlignHorzEnum horzAlign) : this(text, font, horzAlign) { mColor = textColor; }

        public string Text { get; set; }

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            double height = l.LineHeight(inh.Font) * Style.LineSpacing / 100;
            foreach (string line in l.Wrap(Text ?? "", inh.Font, w))
            {
                Band b = l.NewBand(height);
                b.Ops.Add(new Op { Kind = OpKind.Text, X = x, W = w, Text = line, Font = inh.Font, Color = mColor, Align = inh.Align });
                output.Add(b);
            }
        }
    }

    public abstract class ParagraphObject { }

    public class ParagraphText : ParagraphObject
    {
        public ParagraphText(string text) { Text = text; }
        public ParagraphText(string text, Font font, Color textColor, TextPositionEnum textPosition) : this(text)
        {
            Font = font;
            Color = textColor;
            Position = textPosition;
        }

        internal string Text { get; }
        internal Font Font { get; }
        internal Color Color { get; } = Color.Black;
        internal TextPositionEnum Position { get; }
    }

    /// <summary>Text in runs of their own font, colour and position, wrapped word by word.</summary>
    public class RenderParagraph : RenderObject
    {
        private readonly Color mColor;

        public RenderParagraph(Font font, Color textColor, AlignHorzEnum horzAlign)
        {
            Style.Font = font;
            Style.TextAlignHorz = horzAlign;
            mColor = textColor;
        }

        public List<ParagraphObject> Content { get; } = new List<ParagraphObject>();

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            var lines = new List<List<Op>> { new List<Op>() };
            var widths = new List<double> { 0 };
            double height = l.LineHeight(inh.Font);
            foreach (ParagraphText part in Content)
            {
                Font baseFont = part.Font ?? inh.Font;
                Font font = part.Position == TextPositionEnum.Normal ? baseFont : new Font(baseFont.FontFamily, baseFont.SizeInPoints * 0.65f, baseFont.Style, GraphicsUnit.Point);
                height = Math.Max(height, l.LineHeight(baseFont));
                string[] pieces = (part.Text ?? "").Replace("\r", "").Split('\n');
                for (int s = 0; s < pieces.Length; s++)
                {
                    if (s > 0) { lines.Add(new List<Op>()); widths.Add(0); }
                    string[] words = pieces[s].Split(' ');
                    for (int n = 0; n < words.Length; n++)
                    {
                        string text = n < words.Length - 1 ? words[n] + " " : words[n];
                        double b = l.Measure(text, font);
                        if (widths[widths.Count - 1] + b > w && lines[lines.Count - 1].Count > 0) { lines.Add(new List<Op>()); widths.Add(0); }
                        double y = part.Position == TextPositionEnum.Subscript ? height * 0.4 : 0;
                        lines[lines.Count - 1].Add(new Op { Kind = OpKind.Text, X = widths[widths.Count - 1], Y = y, W = b, Text = text, Font = font, Color = part.Font == null ? mColor : part.Color });
                        widths[widths.Count - 1] += b;
                    }
                }
            }
            for (int i = 0; i < lines.Count; i++)
            {
                double rest = w - widths[i];
                double dx = x + (inh.Align == AlignHorzEnum.Center ? rest / 2 : inh.Align == AlignHorzEnum.Right ? rest : 0);
                Band b = l.NewBand(height * Style.LineSpacing / 100);
                foreach (Op op in lines[i]) b.Ops.Add(op.Moved(dx, 0));
                output.Add(b);
            }
        }
    }

    /// <summary>An image, at its own size within the width (and fixed table row) given, or stretched into a size that was set.</summary>
    public class RenderImage : RenderObject
    {
        private readonly Image mImage;
        private readonly ImageAlign mAlign;

        public RenderImage(Image image, ImageAlign imageAlign)
        {
            mImage = image;
            mAlign = imageAlign;
        }

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            bool natural = !Width.IsLength && !Height.IsLength;
            Op op = Op.Image(mImage, mAlign, x, 0, w, Height.IsLength ? Height.Points() : natural ? inh.MaxHeight : 0, natural);
            output.Add(l.NewBand(Height.IsLength ? 0 : op.H, op));
        }
    }

    public class RenderLine : RenderObject
    {
        private readonly Unit mX1, mY1, mX2, mY2;
        private readonly LineDef mLine;

        public RenderLine(Unit x1, Unit y1, Unit x2, Unit y2, LineDef line)
        {
            mX1 = x1; mY1 = y1; mX2 = x2; mY2 = y2;
            mLine = line;
        }

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            double y1 = mY1.Points(), y2 = mY2.Points();
            output.Add(l.NewBand(Math.Max(y1, y2), Op.Line(x + mX1.Points(), y1, x + mX2.Points(), y2, mLine)));
        }
    }

    public class RenderTocItem
    {
        internal RenderTocItem(string text, RenderObject target, int level)
        {
            Text = text;
            Target = target;
            Level = level;
        }

        public Style Style { get; } = new Style();
        internal string Text { get; }
        internal RenderObject Target { get; }
        internal int Level { get; }
    }

    /// <summary>Table of contents: one line per item, indented per level, with the page number of its target on the right.</summary>
    public class RenderToc : RenderObject
    {
        private readonly List<RenderTocItem> mItems = new List<RenderTocItem>();

        public Unit LevelSpacing { get; set; }
        public char FillChar { get; set; } = ' ';

        public RenderTocItem AddItem(string text, RenderObject target, int level)
        {
            var item = new RenderTocItem(text, target, level);
            mItems.Add(item);
            return item;
        }

        internal override void LayContent(Layouter l, double x, double w, Inherit inh, List<Band> output)
        {
            foreach (RenderTocItem item in mItems)
            {
                Font font = item.Style.Font ?? inh.Font;
                double top = item.Style.Padding.Top.Points();
                double indent = Math.Max(0, item.Level - 1) * LevelSpacing.Points();
                double textWidth = l.Measure(item.Text + " ", font);
                output.Add(l.NewBand(top + l.LineHeight(font),
                    new Op { Kind = OpKind.Text, X = x + indent, Y = top, W = textWidth, Text = item.Text, Font = font, Color = Color.Black },
                    new Op { Kind = OpKind.PageNumber, X = x + indent + textWidth, Y = top, W = w - indent - textWidth, Font = font, Target = item.Target, Text = FillChar.ToString(), Color = Color.Black }));
            }
        }
    }
}

// Stand-in for ComponentOne C1Preview: lays the render objects out into horizontal bands, then the bands onto pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace C1.C1Preview
{
    internal enum OpKind { Text, Line, Fill, Image, PageNumber }

    /// <summary>One drawing step; Text and PageNumber keep [PageNo] and the target's page until they are painted.</summary>
    internal sealed class Op
    {
        public OpKind Kind;
        public double X, Y, W, H, X2, Y2, Pen;
        public string Text;
        public Font Font;
        public Color Color;
        public AlignHorzEnum Align;
        public Image Picture;
        public RenderObject Target;

        public Op Moved(double dx, double dy)
        {
            Op o = (Op)MemberwiseClone();
            o.X += dx; o.Y += dy; o.X2 += dx; o.Y2 += dy;
            return o;
        }

        public static Op Line(double x1, double y1, double x2, double y2, LineDef line) =>
            new Op { Kind = OpKind.Line, X = x1, Y = y1, X2 = x2, Y2 = y2, Pen = line.Width.Points(), Color = line.Color };

        /// <summary>An image in a box of width w (and height h when above 0): at its own size, or stretched when asked and a size is set.</summary>
        public static Op Image(Image img, ImageAlign a, double x, double y, double w, double h, bool natural)
        {
            double nw = img.Width * 72.0 / (img.HorizontalResolution > 0 ? img.HorizontalResolution : 96);
            double nh = img.Height * 72.0 / (img.VerticalResolution > 0 ? img.VerticalResolution : 96);
            double dw = nw, dh = nh;
            if (natural || !(a.StretchHorz || a.StretchVert))
            {
                if (dw > w) { dh *= w / dw; dw = w; }
                if (h > 0 && dh > h) { dw *= h / dh; dh = h; }
            }
            else if (a.KeepAspectRatio)
            {
                double s = Math.Min(w / nw, h > 0 ? h / nh : double.MaxValue);
                dw = nw * s; dh = nh * s;
            }
            else
            {
                if (a.StretchHorz) dw = w;
                if (a.StretchVert && h > 0) dh = h;
            }
            double bh = h > 0 ? h : dh;
            double dx = a.AlignHorz == ImageAlignHorzEnum.Center ? (w - dw) / 2 : a.AlignHorz == ImageAlignHorzEnum.Right ? w - dw : 0;
            double dy = a.AlignVert == ImageAlignVertEnum.Center ? (bh - dh) / 2 : a.AlignVert == ImageAlignVertEnum.Bottom ? bh - dh : 0;
            return new Op { Kind = OpKind.Image, X = x + dx, Y = y + dy, W = dw, H = dh, Picture = img };
        }
    }

    /// <summary>
    /// A strip of the page that is never split: a line of text, a table row, an image. A band without
    /// height or drawing may instead mark a page break or a new page layout.
    /// </summary>
    internal sealed class Band
    {
        public double Height;
        public List<Op> Ops = new List<Op>();
        public List<RenderObject> Anchors = new List<RenderObject>();
        public bool KeepWithNext, Break;
        public Effective Layout;
        public List<Band> Header;

        public bool IsControl => Break || Layout != null;

        public Band Moved(double dx, double dy) => new Band { Height = Height, Ops = Ops.Select(o => o.Moved(dx, dy)).ToList(), Anchors = Anchors };

        public static Band Stack(List<Band> bands)
        {
            var r = new Band();
            foreach (Band b in bands.Where(b => !b.IsControl))
            {
                r.Ops.AddRange(b.Moved(0, r.Height).Ops);
                r.Anchors.AddRange(b.Anchors);
                r.Height += b.Height;
            }
            return r;
        }
    }

    /// <summary>Font, horizontal alignment and the height of a fixed table row, handed down from parents to their content.</summary>
    internal struct Inherit
    {
        public Font Font;
        public AlignHorzEnum Align;
        public double MaxHeight;
        public Inherit With(Style s) => new Inherit { Font = s.Font ?? Font, Align = s.AlignH ?? Align, MaxHeight = MaxHeight };
    }

    /// <summary>A page layout with everything filled in, and its header and footer laid out.</summary>
    internal sealed class Effective
    {
        public C1PageSettings Settings;
        public RenderObject Header, Footer;
        public Band HeaderBox, FooterBox;
        public double W => Settings.Width.Points();
        public double H => Settings.Height.Points();
        public double L => Settings.LeftMargin.Points();
        public double ContentWidth => W - L - Settings.RightMargin.Points();
        public double ContentTop => Settings.TopMargin.Points() + HeaderBox.Height;
        public double ContentBottom => H - Settings.BottomMargin.Points() - FooterBox.Height;
    }

    internal sealed class Page
    {
        public int Index;
        public Effective Layout;
        public List<Op> Ops = new List<Op>();
    }

    internal sealed class Layouter
    {
        internal static readonly Font DefaultFont = new Font("Arial", 10);
        private List<RenderObject> mPending = new List<RenderObject>();
        private Effective mCurrent;

        public Layouter()
        {
            mCurrent = Resolve(new PageLayout(new C1PageSettings()));
        }

        public double ContentHeight => mCurrent.ContentBottom - mCurrent.ContentTop;

        public double Measure(string s, Font f) => Fonts.Measure(s, f);

        public double LineHeight(Font f) => Fonts.LineHeight(f);

        /// <summary>A new band; it becomes the first band of the objects that started since the last one.</summary>
        public Band NewBand(double height, params Op[] ops)
        {
            var b = new Band { Height = height, Anchors = mPending };
            b.Ops.AddRange(ops);
            mPending = new List<RenderObject>();
            return b;
        }

        /// <summary>Lays an object out at x over width w: layout change, breaks, offset, size, spacing and padding, then its content.</summary>
        public void Flow(RenderObject o, double x, double w, Inherit inh, List<Band> output)
        {
            if (o.LayoutChangeBefore is LayoutChangeNewPage n)
            {
                Effective old = mCurrent;
                mCurrent = Resolve(n.PageLayout ?? new PageLayout());
                output.Add(new Band { Layout = mCurrent });
                if (Math.Abs(x - old.L) < 0.01) x = mCurrent.L;
                if (Math.Abs(w - old.ContentWidth) < 0.01) w = mCurrent.ContentWidth;
            }
            if (o.BreakBefore == BreakEnum.Page) output.Add(new Band { Break = true });
            mPending.Add(o);
            double dx = o.X.Points();
            x += dx;
            w = o.Width.IsLength ? o.Width.Points() : w - dx;
            Style s = o.Style;
            double l = s.Spacing.Left.Points() + s.Padding.Left.Points(), r = s.Spacing.Right.Points() + s.Padding.Right.Points();
            double t = s.Spacing.Top.Points() + s.Padding.Top.Points(), b = s.Spacing.Bottom.Points() + s.Padding.Bottom.Points();
            int start = output.Count;
            if (t > 0) output.Add(NewBand(t));
            o.LayContent(this, x + l, Math.Max(0, w - l - r), inh.With(s), output);
            if (b > 0) output.Add(NewBand(b));
            // an object without content still has its place, and starts a page after a break
            if (output.Skip(start).All(c => c.IsControl)) output.Add(NewBand(0));
            double h = output.Skip(start).Sum(c => c.Height);
            if (o.Height.IsLength && h < o.Height.Points()) output.Add(NewBand(o.Height.Points() - h));
            if (o.BreakAfter == BreakEnum.Page) output.Add(new Band { Break = true });
        }

        /// <summary>Splits text into lines that fit the width, at spaces where it can.</summary>
        public List<string> Wrap(string text, Font f, double w)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string test = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Measure(test, f) > w)
                    {
                        lines.Add(line);
                        test = word;
                    }
                    while (test.Length > 1 && Measure(test, f) > w)
                    {
                        int n = test.Length - 1;
                        while (n > 1 && Measure(test.Substring(0, n), f) > w) n--;
                        lines.Add(test.Substring(0, n));
                        test = test.Substring(n);
                    }
                    line = test;
                }
                lines.Add(line);
            }
            return lines;
        }

        private Effective Resolve(PageLayout p)
        {
            var e = new Effective { Settings = p.PageSettings ?? mCurrent?.Settings, Header = p.PageHeader ?? mCurrent?.Header, Footer = p.PageFooter ?? mCurrent?.Footer };
            List<RenderObject> pending = mPending;
            mPending = new List<RenderObject>();
            e.HeaderBox = Box(e.Header, e);
            e.FooterBox = Box(e.Footer, e);
            mPending = pending;
            return e;
        }

        private Band Box(RenderObject o, Effective e)
        {
            if (o == null) return new Band();
            var list = new List<Band>();
            Flow(o, e.L, e.ContentWidth, new Inherit { Font = DefaultFont }, list);
            Band b = Band.Stack(list);
            if (o.Height.IsLength) b.Height = o.Height.Points();
            return b;
        }

        /// <summary>Lays out the body and puts the bands on pages; pageOf tells on which page each object starts.</summary>
        public List<Page> Generate(RenderObject body, out Dictionary<RenderObject, int> pageOf)
        {
            Effective lay = mCurrent;
            var bands = new List<Band>();
            foreach (RenderObject o in body.Children) Flow(o, mCurrent.L, mCurrent.ContentWidth, new Inherit { Font = DefaultFont }, bands);

            var pages = new List<Page>();
            pageOf = new Dictionary<RenderObject, int>();
            Page page = null;
            double y = 0;
            bool newPage = false, filled = false;
            for (int i = 0; i < bands.Count; i++)
            {
                Band b = bands[i];
                if (b.Layout != null) lay = b.Layout;
                if (b.IsControl) { newPage |= page != null; continue; }
                // a band that keeps with the next one goes to a new page with it
                double need = b.Height + (b.KeepWithNext && i + 1 < bands.Count && !bands[i + 1].IsControl ? bands[i + 1].Height : 0);
                bool full = page != null && filled && y + need > lay.ContentBottom + 0.01;
                if (page == null || newPage || full)
                {
                    pages.Add(page = new Page { Index = pages.Count, Layout = lay });
                    y = lay.ContentTop;
                    newPage = filled = false;
                    if (full && b.Header != null)
                        foreach (Band h in b.Header) { page.Ops.AddRange(h.Moved(0, y).Ops); y += h.Height; }
                }
                page.Ops.AddRange(b.Moved(0, y).Ops);
                foreach (RenderObject a in b.Anchors) if (!pageOf.ContainsKey(a)) pageOf[a] = page.Index;
                y += b.Height;
                filled = true;
            }
            return pages;
        }
    }
}

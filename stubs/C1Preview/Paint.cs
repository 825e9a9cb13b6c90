// Stand-in for ComponentOne C1Preview: paints laid-out pages to PDF (PDFsharp) or to a System.Drawing Graphics (print and preview).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace C1.C1Preview
{
    /// <summary>Fonts for measuring and for PDF, all through PDFsharp so that text is measured as it is written.</summary>
    internal static class Fonts
    {
        private static readonly Dictionary<string, XFont> sFonts = new Dictionary<string, XFont>();
        private static readonly XGraphics sMeasure;

        static Fonts()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) GlobalFontSettings.UseWindowsFontsUnderWindows = true;
                else GlobalFontSettings.FontResolver = new FileFontResolver();
            }
            sMeasure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        public static XFont X(Font f)
        {
            string key = f.Name + "|" + f.SizeInPoints + "|" + (int)f.Style;
            if (!sFonts.TryGetValue(key, out XFont x)) sFonts[key] = x = new XFont(f.Name, f.SizeInPoints, (XFontStyleEx)(int)f.Style);
            return x;
        }

        public static double Measure(string s, Font f) => string.IsNullOrEmpty(s) ? 0 : sMeasure.MeasureString(s, X(f)).Width;

        public static double LineHeight(Font f) => X(f).GetHeight();
    }

    /// <summary>
    /// Font files for PDFsharp where there is no Windows font folder: every family is drawn with the
    /// machine's Liberation Sans or DejaVu Sans, bold and italic simulated where a file is missing.
    /// </summary>
    internal sealed class FileFontResolver : IFontResolver
    {
        private static readonly string[][] sNames =
        {
            new[] { "LiberationSans-Regular.ttf", "DejaVuSans.ttf" },
            new[] { "LiberationSans-Bold.ttf", "DejaVuSans-Bold.ttf" },
            new[] { "LiberationSans-Italic.ttf", "DejaVuSans-Oblique.ttf" },
            new[] { "LiberationSans-BoldItalic.ttf", "DejaVuSans-BoldOblique.ttf" },
        };
        private readonly Dictionary<string, string> mFiles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public FileFontResolver()
        {
            string[] dirs = { "/usr/share/fonts", "/usr/local/share/fonts", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
            foreach (string dir in dirs.Where(d => d.Length > 0 && Directory.Exists(d)))
                foreach (string f in Directory.GetFiles(dir, "*.ttf", SearchOption.AllDirectories))
                    if (!mFiles.ContainsKey(Path.GetFileName(f))) mFiles[Path.GetFileName(f)] = f;
        }

        private string Find(int style) => sNames[style].Select(n => mFiles.TryGetValue(n, out string f) ? f : null).FirstOrDefault(f => f != null);

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            int style = (bold ? 1 : 0) + (italic ? 2 : 0);
            string file = Find(style);
            if (file != null) return new FontResolverInfo(file);
            if ((file = Find(style & 1)) != null) return new FontResolverInfo(file, false, italic);
            if ((file = Find(0)) != null) return new FontResolverInfo(file, bold, italic);
            throw new InvalidOperationException("No font file found (DejaVu Sans or Liberation Sans); install fonts-dejavu-core.");
        }

        public byte[] GetFont(string faceName) => File.ReadAllBytes(faceName);
    }

    internal abstract class Painter
    {
        protected abstract void Text(string s, Font f, Color c, double x, double y, double w, AlignHorzEnum a);
        protected abstract void Line(double x1, double y1, double x2, double y2, double pen, Color c);
        protected abstract void Fill(double x, double y, double w, double h, Color c);
        protected abstract void Picture(Image img, double x, double y, double w, double h);

        protected static Color Ink(Color c) => c.IsEmpty ? Color.Black : c;

        public void Paint(Page page, Dictionary<RenderObject, int> pageOf)
        {
            Effective e = page.Layout;
            foreach (Op op in e.HeaderBox.Ops) Draw(op.Moved(0, e.Settings.TopMargin.Points()), page, pageOf);
            foreach (Op op in page.Ops) Draw(op, page, pageOf);
            foreach (Op op in e.FooterBox.Ops) Draw(op.Moved(0, e.ContentBottom), page, pageOf);
        }

        private void Draw(Op op, Page page, Dictionary<RenderObject, int> pageOf)
        {
            switch (op.Kind)
            {
                case OpKind.Text:
                    // Only the [PageNo] tag is replaced in this stub, so other C1Preview tags such
                    // as [PageCount], which the library fills in, are drawn as literal text.
                    Text(op.Text.Replace("[PageNo]", (page.Index + 1).ToString()), op.Font, op.Color, op.X, op.Y, op.W, op.Align);
                    break;
                case OpKind.PageNumber:
                    string number = op.Target != null && pageOf.TryGetValue(op.Target, out int p) ? (p + 1).ToString() : "";
                    double space = op.W - Fonts.Measure(number + " ", op.Font), fill = Fonts.Measure(op.Text, op.Font);
                    if (fill > 0 && space > fill && !char.IsWhiteSpace(op.Text[0])) Text(new string(op.Text[0], (int)(space / fill)), op.Font, op.Color, op.X, op.Y, space, AlignHorzEnum.Left);
                    Text(number, op.Font, op.Color, op.X, op.Y, op.W, AlignHorzEnum.Right);
                    break;
                case OpKind.Line:
                    Line(op.X, op.Y, op.X2, op.Y2, Math.Max(op.Pen, 0.1), Ink(op.Color));
                    break;
                case OpKind.Fill:
                    Fill(op.X, op.Y, op.W, op.H, op.Color);
                    break;
                case OpKind.Image:
                    Picture(op.Picture, op.X, op.Y, op.W, op.H);
                    break;
            }
        }
    }

    internal sealed class PdfPainter : Painter
    {
        private readonly XGraphics mG;
        private readonly Dictionary<Image, XImage> mImages;

        public PdfPainter(XGraphics g, Dictionary<Image, XImage> images)
        {
            mG = g;
            mImages = images;
        }

        private static XColor X(Color c) => XColor.FromArgb(c.ToArgb());

        protected override void Text(string s, Font f, Color c, double x, double y, double w, AlignHorzEnum a)
        {
            if (s.Length == 0) return;
            var format = new XStringFormat { LineAlignment = XLineAlignment.Near, Alignment = a == AlignHorzEnum.Center ? XStringAlignment.Center : a == AlignHorzEnum.Right ? XStringAlignment.Far : XStringAlignment.Near };
            mG.DrawString(s, Fonts.X(f), new XSolidBrush(X(Ink(c))), new XRect(x, y, Math.Max(w, 1), Fonts.LineHeight(f)), format);
        }

        protected override void Line(double x1, double y1, double x2, double y2, double pen, Color c) => mG.DrawLine(new XPen(X(c), pen), x1, y1, x2, y2);

        protected override void Fill(double x, double y, double w, double h, Color c) => mG.DrawRectangle(new XSolidBrush(X(c)), x, y, w, h);

        protected override void Picture(Image img, double x, double y, double w, double h)
        {
            if (!mImages.TryGetValue(img, out XImage xi))
            {
                var ms = new MemoryStream();
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                mImages[img] = xi = XImage.FromStream(ms);
            }
            mG.DrawImage(xi, x, y, w, h);
        }
    }

    /// <summary>Paints on a Graphics in pixels whose world unit is scaled to points; fonts are sized in that unit.</summary>
    internal sealed class GdiPainter : Painter
    {
        private readonly Graphics mG;

        public GdiPainter(Graphics g) { mG = g; }

        protected override void Text(string s, Font f, Color c, double x, double y, double w, AlignHorzEnum a)
        {
            using (var font = new Font(f.FontFamily, f.SizeInPoints, f.Style, GraphicsUnit.Pixel))
            using (var brush = new SolidBrush(Ink(c)))
            using (var format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip })
            {
                format.Alignment = a == AlignHorzEnum.Center ? StringAlignment.Center : a == AlignHorzEnum.Right ? StringAlignment.Far : StringAlignment.Near;
                mG.DrawString(s, font, brush, new RectangleF((float)x, (float)y, (float)Math.Max(w, 1), (float)Fonts.LineHeight(f)), format);
            }
        }

        protected override void Line(double x1, double y1, double x2, double y2, double pen, Color c)
        {
            using (var p = new Pen(c, (float)pen)) mG.DrawLine(p, (float)x1, (float)y1, (float)x2, (float)y2);
        }

        protected override void Fill(double x, double y, double w, double h, Color c)
        {
            using (var b = new SolidBrush(c)) mG.FillRectangle(b, (float)x, (float)y, (float)w, (float)h);
        }

        protected override void Picture(Image img, double x, double y, double w, double h) => mG.DrawImage(img, (float)x, (float)y, (float)w, (float)h);
    }
}

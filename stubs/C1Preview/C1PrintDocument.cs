// Stand-in for ComponentOne C1Preview: the document (body, generated pages, PDF export through PDFsharp, printing) and a preview control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace C1.C1Preview
{
    /// <summary>
    /// Only the page count is kept here, and it is taken at the moment Pages is read, whereas the
    /// pages in ComponentOne's PageCollection can also be reached one by one by index.
    /// </summary>
    public sealed class PageCollection
    {
        internal PageCollection(int count) { Count = count; }
        public int Count { get; }
    }

    /// <summary>A document of render objects; Generate lays it out on pages, which are printed, previewed or saved as PDF.</summary>
    public class C1PrintDocument : PrintDocument
    {
        private static Graphics sGraphics;
        private List<Page> mPages = new List<Page>();
        private Dictionary<RenderObject, int> mPageOf = new Dictionary<RenderObject, int>();
        private int mPrinted;

        public RenderArea Body { get; } = new RenderArea();
        public PageCollection Pages => new PageCollection(mPages.Count);

        public Graphics CreationGraphics => sGraphics ?? (sGraphics = Graphics.FromImage(new Bitmap(1, 1)));
        public float CreationDpi => CreationGraphics.DpiX;

        public void Generate()
        {
            mPages = new Layouter().Generate(Body, out mPageOf);
        }

        /// <summary>Saves the document; the extension gives the format, of which there is one: .pdf.</summary>
        public void Export(string fileName)
        {
            // Any extension other than .pdf throws here, whereas ComponentOne's Export chooses
            // among several output formats, such as RTF and Excel, by the file extension.
            if (!string.Equals(Path.GetExtension(fileName), ".pdf", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Export: only PDF is supported (" + fileName + ").");
            Generate();
            var pdf = new PdfDocument();
            var images = new Dictionary<Image, XImage>();
            foreach (Page page in mPages)
            {
                PdfPage p = pdf.AddPage();
                p.Width = XUnit.FromPoint(page.Layout.W);
                p.Height = XUnit.FromPoint(page.Layout.H);
                using (XGraphics g = XGraphics.FromPdfPage(p))
                {
                    // PDFsharp writes the content of a page without drawing as a broken deflate stream
                    g.DrawRectangle(XBrushes.White, 0, 0, 0, 0);
                    new PdfPainter(g, images).Paint(page, mPageOf);
                }
            }
            if (pdf.PageCount == 0) pdf.AddPage();
            pdf.Save(fileName);
        }

        internal int PageCount => mPages.Count;
        internal SizeF PageSize(int index) => new SizeF((float)mPages[index].Layout.W, (float)mPages[index].Layout.H);

        /// <summary>Paints one page on a Graphics in pixels whose world unit is scaled to points.</summary>
        internal void PaintPage(int index, Graphics g) => new GdiPainter(g).Paint(mPages[index], mPageOf);

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            Generate();
            mPrinted = 0;
            e.Cancel = mPages.Count == 0;
            base.OnBeginPrint(e);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            SizeF s = PageSize(mPrinted);
            e.PageSettings.Landscape = s.Width > s.Height;
            e.PageSettings.PaperSize = new PaperSize("C1", (int)(Math.Min(s.Width, s.Height) / 72 * 100), (int)(Math.Max(s.Width, s.Height) / 72 * 100));
            base.OnQueryPageSettings(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            e.Graphics.PageUnit = GraphicsUnit.Pixel;
            e.Graphics.ScaleTransform(e.Graphics.DpiX / 72, e.Graphics.DpiY / 72);
            PaintPage(mPrinted++, e.Graphics);
            e.HasMorePages = mPrinted < mPages.Count;
            base.OnPrintPage(e);
        }
    }

    /// <summary>Shows the pages of a document one below the other, as wide as the control.</summary>
    public class C1PrintPreviewControl : ScrollableControl
    {
        private C1PrintDocument mDocument;
        private const float Gap = 10;

        public C1PrintPreviewControl()
        {
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = SystemColors.AppWorkspace;
        }

        public C1PrintDocument Document
        {
            get => mDocument;
            set
            {
                mDocument = value;
                mDocument?.Generate();
                OnResize(EventArgs.Empty);
            }
        }

        /// <summary>Pixels per point so that the widest page fills the width.</summary>
        private float PageScale
        {
            get
            {
                float widest = Enumerable.Range(0, mDocument.PageCount).Select(i => mDocument.PageSize(i).Width).DefaultIfEmpty(595).Max();
                return Math.Max(0.1f, (ClientSize.Width - 2 * Gap - SystemInformation.VerticalScrollBarWidth) / widest);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (mDocument == null) return;
            float s = PageScale, h = Gap;
            for (int i = 0; i < mDocument.PageCount; i++) h += mDocument.PageSize(i).Height * s + Gap;
            AutoScrollMinSize = new Size(0, (int)h);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mDocument == null) return;
            Graphics g = e.Graphics;
            float s = PageScale, y = Gap + AutoScrollPosition.Y;
            for (int i = 0; i < mDocument.PageCount; i++)
            {
                SizeF p = mDocument.PageSize(i);
                var rect = new RectangleF(Gap, y, p.Width * s, p.Height * s);
                if (rect.Bottom > 0 && rect.Top < ClientSize.Height)
                {
                    g.FillRectangle(Brushes.White, rect);
                    var state = g.Save();
                    g.TranslateTransform(rect.X, rect.Y);
                    g.ScaleTransform(s, s);
                    mDocument.PaintPage(i, g);
                    g.Restore(state);
                }
                y += rect.Height + Gap;
            }
        }
    }
}

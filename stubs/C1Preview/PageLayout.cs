// Stand-in for ComponentOne C1Preview: page settings (paper, orientation, margins) and page layouts with header and footer.
using System.Drawing.Printing;

namespace C1.C1Preview
{
    public class C1PageSettings
    {
        public Unit LeftMargin { get; set; } = new Unit(1, UnitTypeEnum.Inch);
        public Unit RightMargin { get; set; } = new Unit(1, UnitTypeEnum.Inch);
        public Unit TopMargin { get; set; } = new Unit(1, UnitTypeEnum.Inch);
        public Unit BottomMargin { get; set; } = new Unit(1, UnitTypeEnum.Inch);
        public bool Landscape { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.A4;

        /// <summary>The paper width in points, turned when landscape.</summary>
        public Unit Width => new Unit(Landscape ? Paper.Item2 : Paper.Item1, UnitTypeEnum.Point);
        public Unit Height => new Unit(Landscape ? Paper.Item1 : Paper.Item2, UnitTypeEnum.Point);

        private (double, double) Paper
        {
            get
            {
                switch (PaperKind)
                {
                    case PaperKind.A3: return (841.89, 1190.55);
                    case PaperKind.A5: return (419.53, 595.28);
                    case PaperKind.Letter: return (612, 792);
                    case PaperKind.Legal: return (612, 1008);
                    default: return (595.28, 841.89);
                }
            }
        }
    }

    /// <summary>What a new page looks like; what is not set is taken from the layout before it.</summary>
    public class PageLayout
    {
        public PageLayout() { }
        public PageLayout(C1PageSettings pageSettings) { PageSettings = pageSettings; }

        public C1PageSettings PageSettings { get; set; }
        public RenderObject PageHeader { get; set; }
        public RenderObject PageFooter { get; set; }
    }

    public abstract class LayoutChangeBase { }

    /// <summary>Starts a new page with the given layout before the object it belongs to.</summary>
    public class LayoutChangeNewPage : LayoutChangeBase
    {
        public PageLayout PageLayout { get; set; }
    }
}

// Stand-in for WPF's PointCollection (PresentationCore), which 073's cache metrics (VerzamelMetriek) keep as a
// histogram's points; Mono has no WPF. Only under Mono, at run time: the code is compiled against the real one.
namespace System.Windows.Media
{
    public sealed class PointCollection : Collections.ObjectModel.Collection<Point>
    {
    }
}

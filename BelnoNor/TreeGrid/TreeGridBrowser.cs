namespace BelnoNor.TreeGrid
{
    using System.Windows.Forms;

    /// <summary>
    /// The browser that shows the tree grid page.
    /// </summary>
    public class TreeGridBrowser : WebBrowser
    {
    }
}

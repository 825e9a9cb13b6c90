namespace BelnoNor.Properties
{
    using System.IO;

    /// <summary>
    /// The resources of BelnoNor: the page that the tree grid shows (treegrid.html beside this file).
    /// </summary>
    internal static class Resources
    {
        internal static string treegrid
        {
            get
            {
                using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("BelnoNor.Properties.treegrid.html"))
                using (StreamReader r = new StreamReader(s))
                {
                    return r.ReadToEnd();
                }
            }
        }
    }
}

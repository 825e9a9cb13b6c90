/*
 * Gives the text of an embedded XML resource of this assembly.
 */
using System.IO;

namespace DhGebouwModel.Properties
{
    /// <summary>
    /// De ingebedde bestanden naast dit bestand (DhGebouwModel.Properties.&lt;bestand&gt;).
    /// </summary>
    internal static class Resources
    {
        internal static string KnijpfiltersConversie_xml
        {
            get
            {
                // Each get opens and reads the stream again; if the named resource is absent, the
                // StreamReader constructor throws on the null stream.
                using (Stream Bron = typeof(Resources).Assembly.GetManifestResourceStream("DhGebouwModel.Properties.KnijpfiltersConversie.xml"))
                using (StreamReader Lezer = new StreamReader(Bron))
                    return Lezer.ReadToEnd();
            }
        }
    }
}

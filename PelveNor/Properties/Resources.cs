using System.IO;

namespace PelveNor.Properties
{
    /// <summary>
    /// De resources van PelveNor. ILC_NLSfB_RGD is de conversietabel van SOLRADEX-laag en IFC-klasse
    /// naar NL-SfB-laag, ingebed als PelveNor.Properties.ILC_NLSfB_RGD.txt.
    /// </summary>
    internal static class Resources
    {
        internal static string ILC_NLSfB_RGD
        {
            get
            {
                using (Stream bron = typeof(Resources).Assembly.GetManifestResourceStream("PelveNor.Properties.ILC_NLSfB_RGD.txt"))
                using (StreamReader lezer = new StreamReader(bron))
                    return lezer.ReadToEnd();
            }
        }
    }
}

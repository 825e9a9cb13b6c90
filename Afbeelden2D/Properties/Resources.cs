using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace EvviFen.Properties
{
    /// <summary>
    /// De scripts en navigatie-UI-thema's van de svg-conversie, ingebed als EvviFen.Properties.&lt;bestand&gt;.
    /// Een naam als "SVGNavigateUI_0_svg" wijst het bestand SVGNavigateUI.0.svg aan; een ".min.js"-naam
    /// geeft hetzelfde script als de ".js"-naam (de scripts staan er in één, leesbare vorm).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager mResourceManager = new BronManager();

        internal static ResourceManager ResourceManager { get { return mResourceManager; } }

        internal static CultureInfo Culture { get; set; }

        private class BronManager : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                string Bestand = name.Replace('_', '.').Replace(".min.js", ".js");
                using (Stream Bron = Assembly.GetExecutingAssembly().GetManifestResourceStream("EvviFen.Properties." + Bestand))
                {
                    if (Bron == null) return null;
                    using (StreamReader Lezer = new StreamReader(Bron))
                        return Lezer.ReadToEnd();
                }
            }
        }
    }
}

using System;
using System.IO;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Hulpklasse om te zoeken naar Woonconnect of VisualiserenWebRenderTool benodigde bestanden
    /// </summary>
    public static class BestandZoeker
    {
        /// <summary>
        /// Returns null when Path.Combine throws on invalid path characters; falls back to root
        /// plus file name without checking that this file exists.
        /// </summary>
        public static string GeefBestandAbsoluut(string mapRoot, string subMap, string bestandsNaam)
        {
            string absoluutPad = null;

            //Eerst combineren
            try
            {
                absoluutPad = Path.Combine(mapRoot, subMap, bestandsNaam);
            }
            catch
            {
                // Een niet-valide pad is veel te makkelijk te maken. Corrigeren als het gebeurt is te omslachtig.
                return null;
            }

            //Als die niet bestaat combineren zonder subfolder
            if (!File.Exists(absoluutPad))
                return Path.Combine(mapRoot, bestandsNaam);


            return absoluutPad;
        }

        /// <summary>
        /// Gives the path relative to mapRoot: subMap plus file when the file sits in subMap,
        /// otherwise the bare file name.
        /// </summary>
        public static string GeefBestandRelatief(string mapRoot, string subMap, string bestandsNaam)
        {
            //Controleer of bestand op root pad bestaat.
            if (File.Exists(Path.Combine(mapRoot, subMap, bestandsNaam)))
                return Path.Combine(subMap, bestandsNaam);

            return bestandsNaam;
        }

        /// <summary>
        /// Maakt van een absoluut bestandspad een relatieve maken t.o.v. van een pad.
        /// Geheel relatief pad mag enkel een bestandsnaam of subpad zijn; geen absolute paden.
        ///
        ///
        /// Voorbeeld:
        ///
        /// absoluutBestandsPad : C:\Temp\woonconnect\bouwdeel1.json
        /// tenOpzichteVanPad   : C:\Temp
        ///
        /// resultaat : woonconnect\bouwdeel1.json
        ///
        /// Voorbeeld2
        ///
        /// absoluutBestandsPad : C:\Temp\woonconnect\bouwdeel1.json
        /// tenOpzichteVanPad   : C:\woonconnect
        ///
        /// resultaat : ..\Temp\woonconnect\bouwdeel1.json
        /// </summary>
        public static string GeefRelatiefPad(string absoluutBestandsPad, string tenOpzichteVanPad)
        {
            // Both arguments must be absolute paths, since the Uri constructor throws on relative
            // input.
            var gHuidigeLocatie = new Uri(absoluutBestandsPad);
            var gHuidigePos = new Uri(tenOpzichteVanPad.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar);

            // The base always ends in a separator, so it counts as a folder and none of its
            // segments drop out of the result.
            var gUriRelatief = gHuidigePos.MakeRelativeUri(gHuidigeLocatie);

            // MakeRelativeUri returns URI form, so spaces and other special characters are
            // unescaped here.
            var gRelatiefPad = Uri.UnescapeDataString(gUriRelatief.ToString()).Replace('/', Path.DirectorySeparatorChar);

            return gRelatiefPad;
        }
    }
}

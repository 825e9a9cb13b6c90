using System;
using DhDocument;
using TelteNor.Models;

namespace TelteNor.Helpers
{
    /// <summary>
    /// The search session of the portal and the versions it reports. The web application sets the session it made
    /// for the request; outside a web request the program that made a ZoekSessie sets it.
    /// </summary>
    public static class SessieHelper
    {
        public static ZoekSessie ZoekSessie { get; set; }

        // Versie van de Dh-bibliotheek.
        public static string DhBasisVersie => typeof(DhBestandsSysteem).Assembly.GetName().Version.ToString();

        public static string AssemblyVersie => typeof(SessieHelper).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Bestandsnaam uit de stappen in de zoekboom ("kozijnen-hout"), leeg zonder sessie of stappen.
        /// </summary>
        public static string VriendelijkeBestandsnaam()
        {
            if (ZoekSessie == null) return "";
            return String.Join("-", ZoekSessie.ZoektermBreadcrumb());
        }
    }
}

using System.IO;
using System.Reflection;

namespace CYMELIA.Properties
{
    /// <summary>
    /// The data files of the part, embedded in the assembly under CYMELIA.Properties.NAME.
    /// </summary>
    internal static class Resources
    {
        private static string Lees(string Naam)
        {
            using (Stream stroom = Assembly.GetExecutingAssembly().GetManifestResourceStream("CYMELIA.Properties." + Naam))
            {
                if (stroom == null) return "";
                using (StreamReader lezer = new StreamReader(stroom))
                    return lezer.ReadToEnd();
            }
        }

        /// <summary>XSLT that turns an estimate (CUF) into the export form.</summary>
        internal static string CUFTransform_xslt { get { return Lees("CUFTransform.xslt"); } }

        /// <summary>The building types with their standard instance trees and usage functions.</summary>
        internal static string GebouwTypeStruktuur { get { return Lees("GebouwTypeStruktuur.xml"); } }

        /// <summary>The NL-SfB table: nested elements with Code, Omschr, Medium and Kort.</summary>
        internal static string NLSfB_xml { get { return Lees("NLSfB.xml"); } }
    }
}

/*
 * Reads schema files embedded in the assembly as strings for COLLADAReader. Every property is
 * expression-bodied, so each access opens the manifest stream and reads the whole file again.
 * Nothing is cached, and reading one property twice does the work twice.
 */
namespace DhGeometrieTolk.Properties
{
    using System.IO;

    /// <summary>
    /// The schemas that COLLADAReader validates against, embedded from the .xsd files beside this file.
    /// The MathML modules all take the one empty module, as the math element leaves its content unchecked.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Builds the manifest resource name by prefixing the namespace path to the file name, so
        /// an embedded file must carry exactly that name; GetManifestResourceStream returns null
        /// for an unknown name, and StreamReader then throws ArgumentNullException.
        /// </summary>
        private static string Lees(string Bestand)
        {
            // Both the stream and the reader are disposed when ReadToEnd returns or throws.
            using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream("DhGeometrieTolk.Properties." + Bestand))
            using (StreamReader r = new StreamReader(s))
            {
                return r.ReadToEnd();
            }
        }

        /// <summary>
        /// The property names follow their own pattern with double underscores; only the file names
        /// passed to Lees have to match the embedded resources.
        /// </summary>
        internal static string xml_xsd => Lees("xml.xsd");
        internal static string mathml2_xsd => Lees("mathml2.xsd");
        internal static string common__xlink_href_xsd => Lees("xlink-href.xsd");
        /// <summary>
        /// Two COLLADA schema versions are embedded side by side as separate files.
        /// </summary>
        internal static string collada_schema_1_4_1_xsd => Lees("collada_schema_1_4_1.xsd");
        internal static string collada_schema_1_5_xsd => Lees("collada_schema_1_5.xsd");
        /// <summary>
        /// From here on every property returns the same mathml2-module.xsd text, so changing that
        /// one file changes what every one of them yields.
        /// </summary>
        internal static string common__math_xsd => Lees("mathml2-module.xsd");
        internal static string common__common_attribs_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__common_types_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__common_attribs_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__characters_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__tokens_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__scripts_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__space_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__layout_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__table_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__style_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__error_xsd => Lees("mathml2-module.xsd");
        internal static string presentation__action_xsd => Lees("mathml2-module.xsd");
        internal static string content__common_attrib_xsd => Lees("mathml2-module.xsd");
        internal static string content__tokens_xsd => Lees("mathml2-module.xsd");
        internal static string content__arith_xsd => Lees("mathml2-module.xsd");
        internal static string content__functions_xsd => Lees("mathml2-module.xsd");
        internal static string content__logic_xsd => Lees("mathml2-module.xsd");
        internal static string content__constructs_xsd => Lees("mathml2-module.xsd");
        internal static string content__constants_xsd => Lees("mathml2-module.xsd");
        internal static string content__elementary_functions_xsd => Lees("mathml2-module.xsd");
        internal static string content__relations_xsd => Lees("mathml2-module.xsd");
        internal static string content__semantics_xsd => Lees("mathml2-module.xsd");
        internal static string content__sets_xsd => Lees("mathml2-module.xsd");
        internal static string content__linear_algebra_xsd => Lees("mathml2-module.xsd");
        internal static string content__calculus_xsd => Lees("mathml2-module.xsd");
        internal static string content__vector_calculus_xsd => Lees("mathml2-module.xsd");
        internal static string content__statistics_xsd => Lees("mathml2-module.xsd");
    }
}

using System.Globalization;
using System.Resources;

namespace BelvoRia.Properties
{
    /// <summary>
    /// De ingebedde bronnen van BelvoRia (Resources.resx): de shaders van de 3D-weergave en de scripts
    /// van de WebGL-viewer, onder de namen die <see cref="ConversieWebGL.SchrijfScripts"/> afleidt.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("BelvoRia.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string CodeVertexShader
        {
            get { return ResourceManager.GetString("CodeVertexShader", Culture); }
        }

        internal static string CodeFragmentShader
        {
            get { return ResourceManager.GetString("CodeFragmentShader", Culture); }
        }
    }
}

using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace DhDbData.Properties
{
    /// <summary>
    /// The definition scripts from which an empty database is made (see DhDbDataManager.GeefDbDefinitieStr).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("DhDbData.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string MpDbDefinitie_SSCE
        {
            get { return ResourceManager.GetString("MpDbDefinitie_SSCE", resourceCulture); }
        }

        internal static string SpDbDefinitie_SSCE
        {
            get { return ResourceManager.GetString("SpDbDefinitie_SSCE", resourceCulture); }
        }

        internal static string MpDbDefinitie_SS
        {
            get { return ResourceManager.GetString("MpDbDefinitie_SS", resourceCulture); }
        }

        internal static string SpDbDefinitie_SS
        {
            get { return ResourceManager.GetString("SpDbDefinitie_SS", resourceCulture); }
        }
    }
}

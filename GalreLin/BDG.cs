/*
 * Defines Guid identifiers in static readonly fields, and five of the Dakvlak fields share a
 * single value.
 */
using System;

namespace GalreLin
{
    public class BDG
    {
        public static readonly Guid CylebexBuitenkozijnMetFrame = new Guid("27933a1a-cad7-439c-91a7-ab30354c51a3");
        public static readonly Guid DakkapelMetPlatDak = new Guid("bde2c1d5-2a2c-4a8f-96e4-ad70359dd093");
        public static readonly Guid DakkapelMetSleepDak = new Guid("beff43d6-b778-41c7-80b8-71232a44b869");
        public static readonly Guid DakkapelMetZadelDak = new Guid("362229b7-9d55-4dda-b61f-ddf00fdb742b");
        /// <summary>
        /// DakvlakHellendZonderPanelen through DakvlakPlatMetPanelen are all parsed from the same
        /// string, so an equality check cannot tell them apart, unlike the separate values BDGKM
        /// holds for the same name endings.
        /// </summary>
        public static readonly Guid DakvlakHellendZonderPanelen = new Guid("00b4f6a0-5d24-4451-a67e-435a3eafb0a9");
        public static readonly Guid DakvlakHellendMetPanelen = new Guid("00b4f6a0-5d24-4451-a67e-435a3eafb0a9");
        public static readonly Guid DakvlakHellendMetInDakPanelen = new Guid("00b4f6a0-5d24-4451-a67e-435a3eafb0a9");
        public static readonly Guid DakvlakPlatZonderPanelen = new Guid("00b4f6a0-5d24-4451-a67e-435a3eafb0a9");
        public static readonly Guid DakvlakPlatMetPanelen = new Guid("00b4f6a0-5d24-4451-a67e-435a3eafb0a9");
    }
}

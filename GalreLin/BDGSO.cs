/*
 * Declares three fixed Guid identifiers as static readonly fields, each parsed once when BDGSO is
 * first accessed.
 */
using System;

namespace GalreLin
{
    public class BDGSO
    {
        public static readonly Guid KozijnCompleet = new Guid("ab789f99-1739-4b4e-a303-5dfbcb8a7450");
        public static readonly Guid Dakkapel = new Guid("22b581fa-e454-4063-af68-0c9c6eda943e");
        public static readonly Guid Dakvlak = new Guid("2dc2a048-8dc6-4b93-bbb8-c421eeffa67e");
    }
}

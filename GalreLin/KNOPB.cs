/*
 * Declares thirteen distinct Guid identifiers as static readonly fields, parsed once when the
 * class is first used.
 */
using System;

namespace GalreLin
{
    public class KNOPB
    {
        public static readonly Guid ZijkantDakStandaard = new Guid("be2ef3d9-dfd8-4419-b3e5-54612aa80b8c");
        public static readonly Guid Doorgaand = new Guid("a0abf0f0-d7a6-4873-8d49-77a202fd9886");
        public static readonly Guid MetOverstek = new Guid("f9cf4004-fbdf-4ce4-8a13-51e4615278d5");
        /// <summary>
        /// The three KozijnAansluiting fields hold their own values. These are unrelated to the
        /// kozijn fields of KN and KNST, which also differ from each other.
        /// </summary>
        public static readonly Guid KozijnAansluitingBoven = new Guid("ec109c1b-d2bf-4746-b134-4f0dea3fdac5");
        public static readonly Guid KozijnAansluitingOnder = new Guid("f7cbbcf9-24ad-4e35-aeca-693802029c9c");
        public static readonly Guid KozijnAansluitingZijkant = new Guid("2fa342e7-9d5b-45f8-9298-48d31634d807");
        /// <summary>
        /// Standaard and the fields whose names end in Standaard hold separate values, so a test
        /// against Standaard matches neither DakrandStandaard nor any other such variant.
        /// </summary>
        public static readonly Guid Standaard = new Guid("01173249-8a6b-4b71-9d20-39c959bb7d3e");
        public static readonly Guid DakrandStandaard = new Guid("b55275b5-e7e7-4023-8859-4cbe431cd047");
        public static readonly Guid DakvoetStandaard = new Guid("51b81920-3451-4524-be9c-aff695477ad2");
        public static readonly Guid NokLessenaarStandaard = new Guid("3006e7c8-caba-4807-9178-df5fde3eb57e");
        public static readonly Guid NokStandaard = new Guid("abedba8e-6fef-45ac-abf0-d8b4b51f3bdd");
        public static readonly Guid DakkapelAansluitingDak = new Guid("37015e1e-33ed-4d85-be15-df6a82e5fe20");
        public static readonly Guid NokOvergangPlatDak = new Guid("1d029019-c74f-46bf-bf35-6fd36326b355");
    }
}

/*
 * Reuses SFN's two field names, Obstruction and Overhang, with different Guid values.
 */
using System;

namespace GalreLin
{
    public class SFNSO
    {
        public static readonly Guid Obstruction = new Guid("2a1dfa69-f91a-43ae-8d4c-88b066eaea38");
        public static readonly Guid Overhang = new Guid("476a8f87-f036-499e-ad1c-c768f2914096");
    }
}

/*
 * Holds Empty-prefixed Guid values for Obstruction and Overhang, distinct from the values in SFN.
 */
using System;

namespace GalreLin
{
    public class SFNKM
    {
        public static readonly Guid EmptyObstruction = new Guid("6b498d7d-15d1-40c3-b4ad-141669a1e43c");
        public static readonly Guid EmptyOverhang = new Guid("2653ad08-9be8-4ab6-8e9e-0fdff0fac337");
    }
}

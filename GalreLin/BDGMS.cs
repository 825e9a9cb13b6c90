/*
 * Declares two Guid fields, Empty and EmptyDakkapel, that hold the same value.
 */
using System;

namespace GalreLin
{
    public class BDGMS
    {
        public static readonly Guid Empty = new Guid("af4ef91e-d731-45b3-b6da-fb435108bdb2");
        public static readonly Guid EmptyDakkapel = new Guid("af4ef91e-d731-45b3-b6da-fb435108bdb2");
    }
}

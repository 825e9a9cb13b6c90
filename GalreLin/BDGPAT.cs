/*
 * Holds two Guid fields with one shared value, which is distinct from the pair in BDGMS.
 */
using System;

namespace GalreLin
{
    public class BDGPAT
    {
        public static readonly Guid Empty = new Guid("59126ecf-e7eb-483c-af66-42658ed7ccf6");
        public static readonly Guid EmptyDakkapel = new Guid("59126ecf-e7eb-483c-af66-42658ed7ccf6");
    }
}

/*
 * Holds two Guid identifiers, read-only after parsing, whose values differ from GEBFNC's fields of
 * the same names.
 */
using System;

namespace GalreLin
{
    public class GEB
    {
        public static readonly Guid Portiekflat = new Guid("fbe9cee3-8542-478e-b970-1f4fe15d21e7");
        public static readonly Guid Eengezinswoning = new Guid("10993e7e-c4b6-4376-a8bc-7050e60bc62a");
    }
}

/*
 * Declares two fixed Guid identifiers, Obstruction and Overhang, as static readonly fields.
 */
using System;

namespace GalreLin
{
    public class SFN
    {
        public static readonly Guid Obstruction = new Guid("44707856-ef3f-4c3a-a3d8-88bf0fd8cff5");
        public static readonly Guid Overhang = new Guid("62dd46ca-234c-4bf4-81fb-2e35db00350d");
    }
}

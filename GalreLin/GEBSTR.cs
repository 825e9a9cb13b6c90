/*
 * Holds a single Guid identifier, WoningStramien, which is read-only after class initialization.
 */
using System;

namespace GalreLin
{
    public class GEBSTR
    {
        public static readonly Guid WoningStramien = new Guid("c05fbf33-7578-4bf4-83f3-563733efd34f");
    }
}

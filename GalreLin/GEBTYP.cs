/*
 * Holds a single Guid identifier, Jaren50, which is set once and never changed.
 */
using System;

namespace GalreLin
{
    public class GEBTYP
    {
        public static readonly Guid Jaren50 = new Guid("c98e0572-d7d6-43ec-872f-da2e018958b6");
    }
}

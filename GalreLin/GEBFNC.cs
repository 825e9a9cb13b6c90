/*
 * Holds three Guid identifiers; Portiekflat and Eengezinswoning here differ in value from the GEB
 * fields of the same names.
 */
using System;

namespace GalreLin
{
    public class GEBFNC
    {
        public static readonly Guid Portiekflat = new Guid("1c15667d-e150-418c-aa80-afb914cc56e5");
        public static readonly Guid Galerijflat = new Guid("eb00e527-1d89-47ce-ae68-7482fdf39d43");
        public static readonly Guid Eengezinswoning = new Guid("8d775ac8-6fc0-4a49-a53d-94a184585219");
    }
}

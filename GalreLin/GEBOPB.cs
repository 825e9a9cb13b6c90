/*
 * Declares six Guid identifiers as static readonly fields, each with its own value, set when the
 * class is first accessed.
 */
using System;

namespace GalreLin
{
    public class GEBOPB
    {
        /// <summary>
        /// All six values are parsed from strings during class initialization, so one malformed
        /// string makes every field of GEBOPB unreadable.
        /// </summary>
        public static readonly Guid Hoekdak = new Guid("e76a0fb4-41c2-4290-aa10-82ab96bdc182");
        public static readonly Guid Tussenwoning = new Guid("df8f6c97-98b4-4180-aa6d-cd4c04b0c543");
        public static readonly Guid Hoekwoning = new Guid("ef440e82-c10b-455b-9700-c8f8130c2c8d");
        public static readonly Guid Tweekapper = new Guid("4ed0fd6f-b092-48b2-84da-f4950a1ed8da");
        public static readonly Guid Vrijstaand = new Guid("150b4220-2ec4-4185-a2e8-e12cddcc5ad3");
        public static readonly Guid BovenBeneden = new Guid("bfd27059-319c-4a30-a8a4-f0478ca4123a");
    }
}

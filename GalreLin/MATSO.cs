/*
 * Holds two distinct Guid constants as static readonly fields; the public constructor sets
 * nothing, so instances carry no state.
 */
using System;
namespace GalreLin
{
    public class MATSO
    {
        public MATSO()
        {
        }

        public static readonly System.Guid Tussenpan = new System.Guid("89bbddf6-50b5-48ef-ae06-579634a25681");
        public static readonly System.Guid Badkuip = new System.Guid("6fc6ba07-75b5-4bc2-9892-8c00c5458839");
    }
}

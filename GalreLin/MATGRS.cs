/*
 * Holds one Guid constant in a static readonly field; instances carry no state.
 */
using System;
namespace GalreLin
{
    public class MATGRS
    {
        public MATGRS()
        {
        }
        public static readonly System.Guid Terracotta = new System.Guid("14269142-0d00-48de-9ddf-995b2107bf0c");
    }
}

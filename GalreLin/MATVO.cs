/*
 * Holds one Guid constant in a static readonly field; instances carry no state.
 */
using System;
namespace GalreLin
{
    public class MATVO
    {
        public MATVO()
        {
        }
        public static readonly System.Guid OVHTussenpan = new System.Guid("e427fa88-09c2-4936-889b-04548d167c2f");
    }
}

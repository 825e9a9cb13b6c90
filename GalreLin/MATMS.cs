/*
 * Holds one Guid constant in a static readonly field; instances carry no state.
 */
using System;
namespace GalreLin
{
	public class MATMS
    {
		public MATMS()
		{
        }
        public static readonly System.Guid NelskampOVHPanH13 = new System.Guid("b0caf103-a0c3-409f-9b81-78656c03ce77");
	}
}

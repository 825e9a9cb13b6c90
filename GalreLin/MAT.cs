/*
 * Holds one Guid constant in a static readonly field; instances carry no state.
 */
using System;
namespace GalreLin
{
	public class MAT
    {
		public MAT()
		{
        }
        public static readonly System.Guid KeramischeTussenPan = new System.Guid("50c7339d-9234-4e80-b4f4-77335325125c");
    }
}

/*
 * Two shared compile-time double constants, MinGAkg and c.
 */
namespace Regelgeving.GGG97
{
	public static class Constanten
	{
		public const double MinGAkg = 20.0;
		public const double c = 331.8;
	}


}

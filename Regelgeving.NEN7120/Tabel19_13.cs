/*
 * Returns the constant 0.9 and uses no inputs or state.
 */
namespace Regelgeving.NEN7120
{
	public static class Tabel19_13
	{
		static Tabel19_13()
		{
		}

		public static double f_PVT_th()
		{
			return 0.9;
		}
	}
}

/*
 * Registers the executing assembly with DhRegistratie on the first Opstarten call; mInDeLucht
 * blocks repeat registration until Afsluiten resets it, after which Opstarten registers again.
 */
using DhGeometrie;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using System.Reflection;

namespace Stramien.Ruimte
{
	public class DhDll
	{
		/// <summary>
		///  Deze methode geeft de huidige assembly terug.
		///  </summary>
		public static System.Reflection.Assembly GeefAssembly()
		{
			return System.Reflection.Assembly.GetExecutingAssembly();
		}

		static private int mInDeLucht = 0;
		public static void Opstarten()
		{
			if (mInDeLucht == 0)
			{
				DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
				mInDeLucht = 1;
			}
		}

		public static void Afsluiten()
		{
			if (mInDeLucht == 1)
			{
				mInDeLucht = 0;
			}
		}
	}
}

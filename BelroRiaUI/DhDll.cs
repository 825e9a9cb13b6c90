/*
 * Starts and stops the BelroRia layer once, using mInDeLucht as a 0/1 flag so that repeated
 * Opstarten or Afsluiten calls do nothing. Startup also registers this assembly with
 * LorsaLin.DhRegistratie.
 */
using BelroRia;
using System.Reflection;

namespace BelroRiaUI
{
	/// <summary>
	/// Summary description for DhDll.
	/// </summary>
	public class DhDll
	{
		static int mInDeLucht = 0;

		public DhDll()
		{
		}

		public static System.Reflection.Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		public static void Opstarten()
		{
			if (mInDeLucht == 0)
			{
				BelroRia.DhDll.Opstarten();
				LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());

				mInDeLucht = 1;
			}
		}

		public static void Afsluiten()
		{
			if (mInDeLucht == 1)
			{
				BelroRia.DhDll.Afsluiten();
				mInDeLucht = 0;
			}
		}

	}
}

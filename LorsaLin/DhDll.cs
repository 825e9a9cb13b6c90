using System;
using System.Reflection;

namespace LorsaLin
{
	/// <summary>
	/// Klasse voor alle Dll's. Hierin worden dll-brede zaken zoals
	/// opstarten, afsluiten en resourceassemblies bijgehouden
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhDll
	{
		private static Int32 mInDeLucht = 0;

		#region Constructie

		static DhDll()
		{
		}

		public DhDll()
		{
		}

		#endregion

		public static Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Wird beim Starten aufgerufen
		/// </summary>
		public static void Opstarten()
		{
			// The counter makes a second Opstarten call, or an Afsluiten call without a start, do
			// nothing. Calls from different threads are not synchronised.
			if (mInDeLucht == 0)
			{
				DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());

				mInDeLucht = 1;

				DhProgrammaSessies.Opstarten();

				DhThreads.RegistreerHoofdThread();
			}
		}

		/// <summary>
		/// Markeert het einde van de toepassing.
		/// </summary>
		public static void Afsluiten()
		{
			if (mInDeLucht == 1)
			{
				// The stop steps run in the reverse order of the start steps.
				DhThreads.MeldHoofdThreadAf();

				DhProgrammaSessies.Afsluiten();

				mInDeLucht = 0;
			}
		}

	}


}

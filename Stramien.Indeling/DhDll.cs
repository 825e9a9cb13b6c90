/*
 * Starts and stops this assembly. Opstarten registers it once and hooks the configurator's
 * stramien event to the construction-part creator, and Afsluiten unhooks that event. A static flag
 * makes repeated calls do nothing.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using LorsaLin;
using FenteNia;

namespace Stramien.Indeling
{
	public class DhDll
	{
		/// <summary>
		/// 0 means not started and 1 means started; both methods check it before acting.
		/// </summary>
		private static int mInDeLucht = 0;

		#region ---------------------------- Static Methods -----------------------------

		/// <summary>
		/// retourneert de Assembly van deze dll
		/// </summary>
		public static Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}
		/// <summary>
		/// Bij opstarten dll
		/// </summary>
		public static void Opstarten()
		{
			if (0 == mInDeLucht)
			{
				LorsaLin.DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
				mInDeLucht = 1;
				DhReOperatieConfiguratorIndeling.VoerUitStramienEvent += DhConstructieDeelCreator.VoerUitStramienEvent;
			}
		}
		/// <summary>
		/// Bij afsluiten dll
		/// </summary>
		public static void Afsluiten()
		{
			if (1 == mInDeLucht)
			{
				// Only the event subscription is undone; the assembly registration from Opstarten
				// remains.
				DhReOperatieConfiguratorIndeling.VoerUitStramienEvent -= DhConstructieDeelCreator.VoerUitStramienEvent;
				mInDeLucht = 0;
			}
		}
		#endregion
	}
}

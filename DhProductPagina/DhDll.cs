using System.Reflection;
using System.Runtime.InteropServices;

using LorsaLin;
using DhDocument;
using DhProductPagina;

//----------------------------------------------------------
namespace DhProductPagina
{
	/// <summary>
	/// DhDll
	/// Deze klasse tekent verantwoordelijk voor het controleren
	/// van het initialisatieproces.
	/// </summary>
	[ClassInterfaceAttribute( ClassInterfaceType.None )]
	public class DhDll
	{
		//--- Variablen ---
		static int mInDeLucht;

		// --- Static Constructor ---
		static DhDll ( )
		{
			// 0 means not started, 1 means started.
			mInDeLucht = 0;
		} // Static Contructor

		/// <summary>
		/// haal assembly informatie op
		/// </summary>
		/// <returns>Een assembly informatie object</returns>
		public static Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Opstarten van de DhProductPagina
		/// </summary>
		public static void Opstarten()
		{
			if( mInDeLucht == 0 )
			{
				LorsaLin.DhRegistratie.RegistreerAssembly( Assembly.GetExecutingAssembly() );
				mInDeLucht = 1;
			}
		} // Opstarten

		/// <summary>
		/// Afsluiten van de DhProductPagina
		/// </summary>
		public static void Afsluiten()
		{
			if( mInDeLucht == 1 )
			{
            	mInDeLucht = 0;
			}
		} // Afsluiten
	} // DhDll class
} // DhProductPagina namespace

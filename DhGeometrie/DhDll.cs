using System;
using System.Reflection;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
	// Deze class regelt enkele specifieke DLL zaken.
	[ComVisible( false )]
	public class DhDll
	{
		// Is de DLL geinitialiseerd.
		private static Int32 mInDeLucht;

		// Constructor
		static DhDll()
		{
			// 0 means not started, 1 means started.
			mInDeLucht = 0;
		}


		// Geef assembly
		public static Assembly GeefAssembly()
		{
			return( Assembly.GetExecutingAssembly() );
		}
		// Registreert de assembly eenmalig.
		public static void Opstarten()
		{
			// Registration happens only on the first call after startup or after Afsluiten.
			if ( mInDeLucht == 0 )
			{
				// Registreren DLL
				DhRegistratie.RegistreerAssembly( Assembly.GetExecutingAssembly() );

				mInDeLucht = 1;
			}
		} // Opgestart


		// Zet de DLL terug op niet opgestart.
		public static void Afsluiten()
		{
			// Only the flag is reset, nothing is unregistered. A later Opstarten registers the
			// assembly again.
			if ( mInDeLucht == 1 )
			{
				mInDeLucht = 0;
			}
		} // Afgesloten
	} // class DhDll
} // namespace DhGeometrie

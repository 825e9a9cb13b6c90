/*
 * Registers this assembly with DhRegistratie once: Opstarten registers only while the flag is 0
 * and then sets it to 1, and Afsluiten resets it so a later Opstarten registers again.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhImport
{
	[ClassInterface(ClassInterfaceType.None) ]
	[Guid("D90F1179-4F57-427F-8ACF-9F6F9AE386A7")]
	public class DhDll
	{
		private static int mInDeLucht = 0;

		public static Assembly GeefAssembly() 
		{
			return Assembly.GetExecutingAssembly();
		}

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

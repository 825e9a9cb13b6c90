/*
 * Holds process-wide start-up state for this assembly. Opstarten registers the executing assembly,
 * initialises the data layer for the chosen application type and logs the current OS user name
 * into the vault manager, doing this once. Afsluiten logs out and shuts down the dependent DLLs in
 * a fixed order. ApplicatieType must be set before Opstarten, because Opstarten reads it.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBasis;
using DorviNo;
using DhObject;
using DhDocument;
using DhGeometrie;
using IDhGeometrie;
using DhDbData;

namespace DhGebouwModel
{
	[System.Runtime.InteropServices.Guid("4410F728-4EEB-4212-85D8-8B1F7F79C386")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhDll
	{
		static DhDll()
		{
			mInDeLucht = 0;
			mApplicatieType = DhDbData.DhDbDataManager.DhDbApplicatieType.Onbepaald;
			return;
		}

		public static DhDbData.DhDbDataManager.DhDbApplicatieType ApplicatieType
		{
			get
			{
				return mApplicatieType;
			}
			set
			{
				mApplicatieType = value;
				return;
			}
		}

		public static System.Reflection.Assembly GeefAssembly()
		{
			return System.Reflection.Assembly.GetExecutingAssembly();
		}

		public static void Opstarten()
		{
			try
			{
				// mInDeLucht works as a 0/1 flag, so calls after a successful start do nothing. It
				// becomes 1 only after all three steps succeed, so a failed start is retried on
				// the next call.
				if (mInDeLucht == 0)
				{
					LorsaLin.DhRegistratie.RegistreerAssembly(System.Reflection.Assembly.GetExecutingAssembly());

					DhDbData.DhDbDataManager.ApplicatieInit(ApplicatieType);
					DhDbData.DhDbKluis2Manager.LoginUser(System.Environment.UserName);

					mInDeLucht = 1;
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		public static bool Afsluiten()
		{
			try
			{
				if (mInDeLucht == 1)
				{
					// The flag is cleared before the shutdown calls, so if one of them throws,
					// Afsluiten returns false and a later call does nothing.
					mInDeLucht = 0;

					// logt uit bij kluis2 (Core.UserID = 0)
					DhDbData.DhDbKluis2Manager.LogUitUser();

					DhObject.DhDll.Afsluiten();
					DhAfbeeldstijl.DhDll.Afsluiten();
					DhGeometrie.DhDll.Afsluiten();
					DhDocument.DhDll.Afsluiten();
					TorleVel.DhDll.Afsluiten();
					LorsaLin.DhDll.Afsluiten();
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		// private: deze worden niet getoond in addin manager
		static int mInDeLucht;

		static DhDbData.DhDbDataManager.DhDbApplicatieType mApplicatieType;
	}
}

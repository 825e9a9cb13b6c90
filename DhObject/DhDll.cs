using System;
using System.Reflection;
using LorsaLin;
using DhDbData;
using DhAppDhInfoLos;
using DhAfbeeldstijl;

namespace DhObject
{
	/// <summary>
	/// De globale dll klasse
	/// </summary>
	public class DhDll
	{
		/// <summary>
		/// 0 means not started; otherwise the number of Opstarten calls not yet balanced
		/// by Afsluiten.
		/// </summary>
		private static int	mInDeLucht	= 0;
		/// <summary>
		/// Type van de applicatie waarin DhObject runt. Deze moet bij initializatie
		/// worden gezet voordat deze library wordt gebruikt. Dit kan door ergens in
		/// de applicatie als eerste de zet functie aan te roepen
		/// </summary>
		private static DhDbDataManager.DhDbApplicatieType	mApplicatieType = DhDbDataManager.DhDbApplicatieType.Onbepaald;

		/// <summary>
		/// Zet het application type waaronder de applicatie moet runnen
		/// </summary>
		public static DhDbDataManager.DhDbApplicatieType ApplicatieType
		{
			get
			{
				return mApplicatieType;
			}
			set
			{
				mApplicatieType = value;
			}
		}

		/// <summary>
		/// Geeft de .NET assembly van DhObject
		/// </summary>
		/// <returns>.NET assembly van DhObject</returns>
		public static Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		/// <summary>
		/// Het openstellen van de deze library en het intialiseren van diverse
		/// datastructuren en assembly gegevens. Deze moet worden aangeroepen
		/// voordat er verder gebruik wordt gemaakt van de library.
		/// </summary>
		///
		/// <remarks>
		/// Opstarten en Afsluiten moet in balans zijn, dat wil zeggen dat
		/// elke aanroep van Opstarten door een resulterende aanroep van Afsluiten
		/// moet kunnen worden afgewikkeld.
		/// </remarks>
		public static void Opstarten()
		{
			// Repeated calls only raise the count, so startup runs only once until the last
			// Afsluiten.
			if(mInDeLucht == 0)
			{
				DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
				// Set before the data manager init and the dependent startup.
				mInDeLucht = 1;

				// DhDbDataManager specifieke initializatie uitvoeren
				if(mApplicatieType != DhDbDataManager.DhDbApplicatieType.Onbepaald)
				{
					DhDbDataManager.ApplicatieInit(mApplicatieType);
					DhDbKluis2Manager.LoginUser(Environment.UserName);
				}

				DhAppDhInfoLos.DhDll.Opstarten();
			}
			else
			{
				mInDeLucht++;
			}
		}

		/// <summary>
		/// Het afsluiten van de deze library en het ontkoppelen van datastructuren
		/// en assembly gegevens. De moet worden aangeroepen bij het afsluiten van de applicatie
		/// om correct resultaat te verkrijgen.
		/// </summary>
		///
		/// <remarks>
		/// Opstarten en Afsluiten moet in balans zijn, dat wil zeggen dat
		/// elke aanroep van Opstarten door een resulterende aanroep van Afsluiten
		/// moet kunnen worden afgewikkeld.
		/// </remarks>
		public static void Afsluiten()
		{
			if(mInDeLucht > 1)
			{
				mInDeLucht--;
			}
			else if(mInDeLucht == 1)
			{
				if(mApplicatieType != DhDbDataManager.DhDbApplicatieType.Onbepaald)
				{
					// Logout depends on the current ApplicatieType, so changing it between
					// Opstarten and Afsluiten can leave a login open.
					DhDbKluis2Manager.LogUitUser();
				}

				mInDeLucht = 0;

				DhAppDhInfoLos.DhDll.Afsluiten();
			}
		}
	}
}

/*
 * Wizard entry that, when started, runs a colour test on the target instance alone and reports
 * success without an instance; its availability depends on the deployable wizard names.
 */
using System;

using CYMELIA;
using LorsaLin;
using TorleVel;
using TelroRix;
using DhObject;
using FenleRex;

namespace TelroRixUI
{
	public class DhKozijnWzKleurenTest : DhKozijnWzKern, CYMELIA.IDhWzEntree
	{
		private const string mWizardNaam = "Kozijn KleurenTest";

		public static string WizardNaam { get { return mWizardNaam; } }

		public static bool IsWizardInzetbaar
		{
			get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
		}

		public string Naam
		{
			get { return mWizardNaam; }
		}

		public override DhWzResultaat Start(DhInstantie Target, DhWzCommunicatie Communicatie)
		{
			DhKozijnAPI.DoeEenKleurTest(Target);
			return DhWzResultaat.MaakGeslaagdResultaat(false, null, false);
		}
	}
}

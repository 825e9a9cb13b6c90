/*
 * Wizard entry that, when started, runs a glass test on the target instance against the building
 * model held by the communication's building controller, then reports success without returning an
 * instance.
 */
using System;
using CYMELIA;
using DhGebouwModel;
using TelroRix;
using DhObject;
using FenleRex;

namespace TelroRixUI
{
	public class DhKozijnWzGlasTest : DhKozijnWzKern, CYMELIA.IDhWzEntree
	{
		private const string mWizardNaam = "Kozijn GlasTest";

		public static string WizardNaam { get { return mWizardNaam; } }

		public static bool IsWizardInzetbaar
		{
			// True when the names from GeefNamenVanInzetbareWizards contain this wizard's name
			// constant.
			get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
		}

		public string Naam
		{
			get { return mWizardNaam; }
		}

		public override DhWzResultaat Start(DhInstantie Target, DhWzCommunicatie Communicatie)
		{
			DhKozijnAPI.DoeEenTestGlas(Target, Communicatie.GebouwController.GebouwModel);
			return DhWzResultaat.MaakGeslaagdResultaat(false, null, false);
		}
	}
}

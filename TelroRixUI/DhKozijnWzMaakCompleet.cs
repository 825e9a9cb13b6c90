/*
 * Wizard entry whose Naam yields null unless its name is among the deployable wizard names, so it
 * only identifies itself when deployable.
 */
using TelroRix;
using System;
namespace TelroRixUI
{
	public class DhKozijnWzMaakCompleet : DhKozijnWzKern, CYMELIA.IDhWzEntree
	{

		private const string mWizardNaam = "Kozijn MaakCompleet";

		public static string WizardNaam { get { return mWizardNaam; } }

		public static bool IsWizardInzetbaar
		{
			get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
		}

		public string Naam
		{
			get { return !IsWizardInzetbaar ? null : mWizardNaam; }
		}
	}
}

/*
 * Wizard entry that exposes the fixed name "Plaats Kozijn" through Naam, on top of DhKozijnWzKern.
 */
using CYMELIA;
using DhGebouwModel;
using DhGeometrie;
using TelroRix;
using DhObject;
using FenleRex;

namespace TelroRixUI
{
	public class DhKozijnWzKozijnPlaatser : DhKozijnWzKern, CYMELIA.IDhWzEntree
	{
		private const string mWizardNaam = "Plaats Kozijn";

		public string Naam
		{
			get { return mWizardNaam; }
		}
	}
}

/*
 * Puts the x component of a point variable into the result variable as a double. Any value that is
 * not a DhGePunt, null included, is reported as the wrong type.
 */
using LorsaLin;
using DhObject;
using DhGeometrie;

namespace FenteNia
{
	internal class DhReInfoTypeXCoordinaat : DhReInfoType
	{
		public DhReInfoTypeXCoordinaat()
			: base("X-Coordinaat", false, false)
		{
		}

		public override DhResultaat VoerGeefUit(
			string InfoTypeString,
			DhReVariabele InfoVar,
			DhReVariabele ResultaatVar,
			DhReVariabelen AlleReceptVariabelen,
			DhAbsoluteReferentieLijst GebruikteLijst
			)
		{
			DhResultaat Res = new DhResultaat();
			object Waarde = InfoVar.Waarde;
			double xWaarde = 0;
			if (Waarde is DhGePunt)
			{
				xWaarde = (Waarde as DhGePunt).x;
			}
			else
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
				return Res;
			}

			// The result variable decides whether a double fits. If it refuses, the step fails
			// with a message naming that variable.
			if (!ResultaatVar.ControleerEnZetWaarde(xWaarde))
			{
				Res.Resultaat = false;
				Res.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
				return Res;
			}
			return Res;
		}
	}
}

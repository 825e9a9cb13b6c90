/*
 * Reads and writes the Y scale of a scalable 2D placement. Reading copies YSchaal into the result
 * variable. Writing converts the incoming value to a double with DhWaarde.ObjectToDouble and
 * assigns it to the placement.
 */
using LorsaLin;
using DhObject;
using DhGeometrie;

namespace FenteNia
{
	internal class DhReInfoTypeYSchaal : DhReInfoType
	{
		public DhReInfoTypeYSchaal()
			: base("Y-Schaal", false, true)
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
			if (!(Waarde is DhGe2DSchaalbarePlaatsing))
			{
				Res = new DhResultaat();
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
				return Res;
			}
			double WaardeD = (Waarde as DhGe2DSchaalbarePlaatsing).YSchaal;
			if (!ResultaatVar.ControleerEnZetWaarde(WaardeD))
			{
				Res.Resultaat = false;
				Res.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
				return Res;
			}
			return Res;
		}

		public override DhResultaat VoerZetUit(
			string InfoTypeString,
			DhReVariabele InfoVar,
			object TeZettenWaarde,
			DhReVariabelen AlleReceptVariabelen,
			DhAbsoluteReferentieLijst GebruikteLijst
			)
		{
			DhResultaat Res = new DhResultaat();
			object ZetWaarde = TeZettenWaarde;
			object OrigWaarde = InfoVar.Waarde;
			// The type is checked in two stages. The variable must first hold a geometry value,
			// and further down it must be a DhGe2DSchaalbarePlaatsing. Either failure gives the
			// same message.
			if (!DhReVariabele.IsGeometrieWaarde(OrigWaarde))
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
				return Res;
			}
			bool IsGeconverteerd;
			// The out flag, not the returned number, tells whether the conversion worked. After a
			// failed conversion the returned double is not used.
			double NieuwWaarde = DhWaarde.ObjectToDouble(ZetWaarde, out IsGeconverteerd);
			if (!IsGeconverteerd)
			{
				Res.Resultaat = false;
				Res.Melding = "Waarde van verkeerd type bij Zet info operatie";
				return Res;
			}
			// The converted number is stored as it is, with no range check here, so a zero or
			// negative scale reaches the placement.
			if (OrigWaarde is DhGe2DSchaalbarePlaatsing)
			{
				(OrigWaarde as DhGe2DSchaalbarePlaatsing).YSchaal = NieuwWaarde;
			}
			else
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
				return Res;
			}
			return Res;
		}
	}
}

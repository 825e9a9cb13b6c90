/*
 * Reads one property of a building object for a recipe "Geef info" step. The property name comes
 * from the info-type string and the item's value goes into the result variable. Items that are not
 * a DhItemOpbouw are also added to the used-reference list.
 */
using System;
using LorsaLin;
using DhObject;

namespace FenteNia
{
	internal class DhReInfoTypeWaarde : DhReInfoType
	{
		public DhReInfoTypeWaarde()
			: base("Waarde[]", true, false)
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
			DhDbObject Obj = InfoVar.Waarde as DhDbObject;
			if (Obj == null)
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie.\r\n"
					+ InfoVar.Naam + " moet zijn van het type: Bouwkundig object.";
				return Res;
			}
			// Takes out the part between the brackets, so "Waarde[Hoogte]" becomes "Hoogte". If
			// the string does not match the pattern, Regex.Replace returns it unchanged and it is
			// used as the name as it stands.
			string EigenschappenNaam = System.Text.RegularExpressions.Regex.Replace(
				InfoTypeString,
				@"^Waarde\[(?<eigenschap>.+)\]$",
				"${eigenschap}"
			);

			// Stays null when no item is found, and that null is still offered to the result
			// variable.
			object Waarde = null;
			DhItem Itm = Obj.Items[EigenschappenNaam];
			if (Itm != null)
			{
				Waarde = Itm.Waarde;
				if (!(Itm is DhItemOpbouw))
				{
					if (GebruikteLijst != null)
					{
						DhAbsoluteReferentie Ref = new DhAbsoluteReferentie(Itm, 0);
						GebruikteLijst.VoegReferentieEventueelToe(Ref);
					}
				}
			}
			// A relation is stored by its string form and not as the relation object.
			if (Waarde is DhRelatie) Waarde = (Waarde as DhRelatie).WaardeToString();
			if (!ResultaatVar.ControleerEnZetWaarde(Waarde))
			{
				Res.Resultaat = false;
				Res.Melding = "Variabele " + ResultaatVar.Naam + " krijgt een niet-compatibele waarde";
				return Res;
			}
			return Res;
		}
	}
}

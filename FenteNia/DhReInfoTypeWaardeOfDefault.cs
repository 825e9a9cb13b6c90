/*
 * Looks up a property like the plain Waarde info type, but puts a default in place of a null
 * stored value. For a DhItemOpbouw every one of its defaults is gathered into a new DhRelatie. For
 * any other item its DefaultWaarde is used.
 */
using System;
using LorsaLin;
using DhObject;

namespace FenteNia
{
	internal class DhReInfoTypeWaardeOfDefault : DhReInfoType
	{
		public DhReInfoTypeWaardeOfDefault()
			: base("WaardeOfDefault[]", true, false)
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
			// The greedy ".+" keeps nested brackets, so "WaardeOfDefault[a[b]]" gives "a[b]".
			string EigenschappenNaam = System.Text.RegularExpressions.Regex.Replace(
				InfoTypeString,
				@"^WaardeOfDefault\[(?<eigenschap>.+)\]$",
				"${eigenschap}"
			);

			object Waarde = null;
			DhItem Itm = Obj.Items[EigenschappenNaam];
			if (Itm != null)
			{
				Waarde = Itm.Waarde;
				if (Waarde == null)
				{
					if (Itm is DhItemOpbouw)
					{
						DhItemOpbouw Param = Itm as DhItemOpbouw;
						DhRelatie Rel = new DhRelatie();
						// When there are zero defaults, the relation stays empty and its string
						// form is still passed on.
						for (int i = 0; i < Param.GeefAantalDefaults(); i++)
						{
							Rel.Add(Param.GeefDefault(i));
						}
						Waarde = Rel;
					}
					else
					{
						Waarde = Itm.DefaultWaarde;
					}
				}
				// The reference is recorded whether the stored value or a default was used.
				if (!(Itm is DhItemOpbouw))
				{
					if (GebruikteLijst != null)
					{
						DhAbsoluteReferentie Ref = new DhAbsoluteReferentie(Itm, 0);
						GebruikteLijst.VoegReferentieEventueelToe(Ref);
					}
				}
			}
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

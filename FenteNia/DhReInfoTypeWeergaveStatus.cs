/*
 * Reads and writes the display status of a geometry element as text. Reading gives the element's
 * WeergaveStatus as its enum member name. Writing accepts one of five names, compared without
 * regard to case, and assigns the matching status. Every failure sets Resultaat to false with a
 * message.
 */
using LorsaLin;
using DhObject;
using DhGeometrie;
using DhAlfaGeometrie;
using DhDbData;

namespace FenteNia
{
	internal class DhReInfoTypeWeergaveStatus : DhReInfoType
	{
		public DhReInfoTypeWeergaveStatus()
			: base("WeergaveStatus", false, true)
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
			if (!(Waarde is DhGeElement))
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Geef info operatie";
				return Res;
			}
			string WaardeString = "";
			// ToString gives the member name, so a value read here for any of the five accepted
			// statuses can be written back unchanged.
			WaardeString = (Waarde as DhGeElement).WeergaveStatus.ToString();
			if (!ResultaatVar.ControleerEnZetWaarde(WaardeString))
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
			// A geometry value passes this check but is still rejected below, with the same
			// message, unless it is a DhGeElement.
			if (!DhReVariabele.IsGeometrieWaarde(OrigWaarde))
			{
				Res.Resultaat = false;
				Res.Melding = InfoVar.Naam + " variabele van verkeerd type bij Zet info operatie";
				return Res;
			}
			string NieuwWaardeString = "";

			// Only a string is accepted. Any other value, a number for example, is rejected
			// without conversion.
			if (ZetWaarde is string) NieuwWaardeString = (string)ZetWaarde;
			else
			{
				Res.Resultaat = false;
				Res.Melding = "Waarde van verkeerd type bij Zet info operatie";
				return Res;
			}
			if (OrigWaarde is DhGeElement)
			{
				DhGeElement El = OrigWaarde as DhGeElement;
				// This starting value is never a fallback, because every name that matches none of
				// the five returns an error first. For example, "tekenhulp" gives Tekenhulp, while
				// "Verborgen" fails.
				WeergaveStatusType Stat = WeergaveStatusType.Verplicht;
				if (string.Compare(NieuwWaardeString, "Verplicht", true) == 0) Stat = WeergaveStatusType.Verplicht;
				else if (string.Compare(NieuwWaardeString, "Optioneel", true) == 0) Stat = WeergaveStatusType.Optioneel;
				else if (string.Compare(NieuwWaardeString, "Informatief", true) == 0) Stat = WeergaveStatusType.Informatief;
				else if (string.Compare(NieuwWaardeString, "Tekenhulp", true) == 0) Stat = WeergaveStatusType.Tekenhulp;
				else if (string.Compare(NieuwWaardeString, "Markering", true) == 0) Stat = WeergaveStatusType.Markering;
				else
				{
					Res.Resultaat = false;
					Res.Melding = "Waarde is geen geldige weergave status";
					return Res;
				}
				El.WeergaveStatus = Stat;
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

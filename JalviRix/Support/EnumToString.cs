/*
 * Turns two enums into Dutch display labels for the user interface: the public WaardeTypeToString
 * handles LorsaLin value types and the internal ClassificatieTypeToString handles DhObject
 * classification types. Both are stateless static switches that can be called in any order, and
 * any value without a case falls back to the enum's own ToString text.
 */
using DhObject;
using System;
using LorsaLin;

namespace JalviRix.Support
{
	/// <summary>
	/// Converteert een enum naar een string voor de gebruiker(DH)interface
	/// </summary>
	public class EnumToString
	{
		/// <summary>
		/// Converteert een enum naar een string voor de gebruiker(DH)interface
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static string WaardeTypeToString(LorsaLin.eItemWaardeType type)
		{
			// Each case returns a fixed label, so a member added to the enum without a case here
			// reaches the user as its raw name.
			switch (type)
			{
				case eItemWaardeType.DhString:
					return "Tekst";
				case eItemWaardeType.DhDouble:
					return "Getal";
				case LorsaLin.eItemWaardeType.DhKleur:
					return "kleur";
				case eItemWaardeType.DhGeometrie:
					return "Geometrie";
				case eItemWaardeType.DhBestek:
					return "Bestek";
				case eItemWaardeType.DhAfbeeldStijl:
					return "Afbeeldstijl";
				case eItemWaardeType.DhAfbeeldingen:
					return "Afbeeldingen";
				case eItemWaardeType.DhOpbouw:
					return "Opbouw";
				case eItemWaardeType.DhBestanden:
					return "Bestanden";
				case eItemWaardeType.DhDatum:
					return "Datum";
				// Booleans are shown as the Dutch yes/no pair rather than as a type name.
				case eItemWaardeType.DhBool:
					return "Ja/Nee";
				case eItemWaardeType.DhInt:
					return "Geheel getal";
				case eItemWaardeType.DhTekstBestanden:
					return "Tekstbestanden";
				case eItemWaardeType.DhOnbepaald:
					return "Onbepaald";
				// ToString gives the member name, or the number itself when the value matches no
				// defined member; for example, (eItemWaardeType)999 yields "999".
				default:
					return type.ToString();
			}
		}

		/// <summary>
		/// Convert a eItemClassificatieType to a string
		/// </summary>
		/// <param name="type">Classification type as enum</param>
		/// <returns>Classification type as string</returns>
		internal static string ClassificatieTypeToString(DhObject.eItemClassificatieType type)
		{
			// Same switch pattern as WaardeTypeToString, with labels grouped by prefix: Fase, App,
			// Int and Hoort bij.
			switch (type)
			{
				case DhObject.eItemClassificatieType.DhFaseOntwerp:
					return "Fase Ontwerp";
				case DhObject.eItemClassificatieType.DhFaseUitwerking:
					return "Fase uitwerking";
				case DhObject.eItemClassificatieType.DhFaseUitvoering:
					return "Fase uitvoering";
				case DhObject.eItemClassificatieType.DhAppTekenen:
					return "App tekenen";
				case DhObject.eItemClassificatieType.DhAppBegroten:
					return "App begroten";
				case DhObject.eItemClassificatieType.DhAppBestek:
					return "App bestek";
				case DhObject.eItemClassificatieType.DhAppBouwfysica:
					return "App bouwfysica";
				case DhObject.eItemClassificatieType.DhAppRegelgeving:
					return "App regelgeving";
				case DhObject.eItemClassificatieType.DhIntEsthetiek:
					return "Int esthetiek";
				case DhObject.eItemClassificatieType.DhIntBouwtechnisch:
					return "Int bouwtechnisch";
				case DhObject.eItemClassificatieType.DhIntConstructie:
					return "Int constructie";
				case DhObject.eItemClassificatieType.DhIntBouwFysica:
					return "Int bouwfysica";
				case DhObject.eItemClassificatieType.DhHoortBijStabu:
					return "Hoort bij stabu";
				case DhObject.eItemClassificatieType.DhHoortBijVrijBestek:
					return "Hoort bij vrij bestek";
				case DhObject.eItemClassificatieType.DhHoortBijNBD:
					return "Hoort bij NBD";
				case DhObject.eItemClassificatieType.DhHoortOokBijNBD:
					return "Hoort ook bij NBD";
				// Unlisted classification values also show their enum name instead of a readable
				// label.
				default:
					return type.ToString();
			}
		}
	}
}

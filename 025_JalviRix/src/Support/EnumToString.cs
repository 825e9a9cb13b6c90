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
			// Labels are shown in the interface; an enum value without a case falls back to its
			// own name, so new values still show something.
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
				case eItemWaardeType.Bestand:
					return "Bestanden";
				case eItemWaardeType.DhDatum:
					return "Datum";
				case eItemWaardeType.DhBool:
					return "Ja/Nee";
				case eItemWaardeType.DhInt:
					return "Geheel getal";
				case eItemWaardeType.Stream:
					return "Tekstbestanden";
				case eItemWaardeType.DhOnbepaald:
					return "Onbepaald";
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
			// Unlisted classification types fall back to the enum name, like WaardeTypeToString.
			switch (type)
			{
				case DhObject.eItemClassificatieType.FaseOntwerp:
					return "Fase Ontwerp";
				case DhObject.eItemClassificatieType.FaseUitwerking:
					return "Fase uitwerking";
				case DhObject.eItemClassificatieType.FaseUitvoering:
					return "Fase uitvoering";
				case DhObject.eItemClassificatieType.AppTekenen:
					return "App tekenen";
				case DhObject.eItemClassificatieType.AppBegroten:
					return "App begroten";
				case DhObject.eItemClassificatieType.AppBestek:
					return "App bestek";
				case DhObject.eItemClassificatieType.AppBouwfysica:
					return "App bouwfysica";
				case DhObject.eItemClassificatieType.AppRegelgeving:
					return "App regelgeving";
				case DhObject.eItemClassificatieType.IntEsthetiek:
					return "Int esthetiek";
				case DhObject.eItemClassificatieType.IntBouwtechnisch:
					return "Int bouwtechnisch";
				case DhObject.eItemClassificatieType.IntConstructie:
					return "Int constructie";
				case DhObject.eItemClassificatieType.IntBouwfysica:
					return "Int bouwfysica";
				case DhObject.eItemClassificatieType.BestekStabu:
					return "Hoort bij stabu";
				case DhObject.eItemClassificatieType.BestekVrbest:
					return "Hoort bij vrij bestek";
				case DhObject.eItemClassificatieType.HoortBijNBD:
					return "Hoort bij NBD";
				case DhObject.eItemClassificatieType.HoortBijNBDOok:
					return "Hoort ook bij NBD";
				default:
					return type.ToString();
			}
		}
	}
}

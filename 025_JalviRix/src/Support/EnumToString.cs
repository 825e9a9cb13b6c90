using DhObject;
using System;
using LorsaLin;
using Stramien.Gebouw;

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
				case eItemWaardeType.Tekst:
					return "Tekst";
				case eItemWaardeType.Getal:
					return "Getal";
				case LorsaLin.eItemWaardeType.Kleur:
					return "kleur";
				case eItemWaardeType.Geometrie:
					return "Geometrie";
				case eItemWaardeType.Bestek:
					return "Bestek";
				case eItemWaardeType.AfbeeldStijl:
					return "Afbeeldstijl";
				case eItemWaardeType.Afbeelding:
					return "Afbeeldingen";
				case eItemWaardeType.Opbouw:
					return "Opbouw";
				case eItemWaardeType.Bestand:
					return "Bestanden";
				case eItemWaardeType.Datum:
					return "Datum";
				case eItemWaardeType.JaNee:
					return "Ja/Nee";
				case eItemWaardeType.Integer:
					return "Geheel getal";
				case eItemWaardeType.Stream:
					return "Tekstbestanden";
				case eItemWaardeType.Onbepaald:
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

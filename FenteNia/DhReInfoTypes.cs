/*
 * Keeps a fixed, ordered registry of info-type handlers and passes get and set requests for an
 * info keyword to the first handler that recognises it. The static constructor fills the list
 * once, before any static method runs. Keywords that no listed handler recognises fall through to
 * a separate free-label handler. GeefInfoTypes lists the registered keywords, optionally only
 * those that may be set, and VoerZetUit checks the same ZettenMag flag before delegating.
 */
using System;
using System.Collections.Generic;

using LorsaLin;
using DhObject;
using DhGeometrie;
using BelroRia;
using DhAfbeeldstijl;

namespace FenteNia
{
	public class DhReInfoTypes
	{
		/// <summary>
		/// Order matters here: both dispatch methods stop at the first handler whose IsInfoType
		/// accepts the string, so an earlier entry shadows any later entry that would accept the
		/// same text.
		/// </summary>
		static List<DhReInfoType> mInfoTypes;
		/// <summary>
		/// Fallback handler used when no listed handler recognises the string; it is kept out of
		/// mInfoTypes, so it never appears in GeefInfoTypes.
		/// </summary>
		static DhReInfoType mVrijInfoType;

		static DhReInfoTypes()
		{
			mInfoTypes = new List<DhReInfoType>();
			mInfoTypes.Add(new DhReInfoTypeAantal());
			mInfoTypes.Add(new DhReInfoTypeAfbeeldenIn2D());
			mInfoTypes.Add(new DhReInfoTypeAfbeeldenIn2D5());
			mInfoTypes.Add(new DhReInfoTypeAfbeeldenIn3D());
			mInfoTypes.Add(new DhReInfoTypeAlias());
			mInfoTypes.Add(new DhReInfoTypeAlleVrijeLabels());
			mInfoTypes.Add(new DhReInfoTypeAlpha());
			mInfoTypes.Add(new DhReInfoTypeBlue());
			mInfoTypes.Add(new DhReInfoTypeCadCode());
			mInfoTypes.Add(new DhReInfoTypeDefault());
			mInfoTypes.Add(new DhReInfoTypeElementhoogte());
			mInfoTypes.Add(new DhReInfoTypeElementhoogteVariabel());
			mInfoTypes.Add(new DhReInfoTypeGamma());
			mInfoTypes.Add(new DhReInfoTypeGreen());
			mInfoTypes.Add(new DhReInfoTypeInclusiefMaximum());
			mInfoTypes.Add(new DhReInfoTypeInclusiefMinimum());
			mInfoTypes.Add(new DhReInfoTypeKijkwijze());
			mInfoTypes.Add(new DhReInfoTypeKoppelId());
			mInfoTypes.Add(new DhReInfoTypeLaag());
			mInfoTypes.Add(new DhReInfoTypeMateriaalId());
			mInfoTypes.Add(new DhReInfoTypeMaximum());
			mInfoTypes.Add(new DhReInfoTypeMinimum());
			mInfoTypes.Add(new DhReInfoTypeModeldefinities());
			mInfoTypes.Add(new DhReInfoTypeNaam());
			mInfoTypes.Add(new DhReInfoTypeParameter());
			mInfoTypes.Add(new DhReInfoTypePlaatsPunt());
			mInfoTypes.Add(new DhReInfoTypeRed());
			mInfoTypes.Add(new DhReInfoTypeReferentiehoogte());
			mInfoTypes.Add(new DhReInfoTypeRepetitieVerplaatsing1());
			mInfoTypes.Add(new DhReInfoTypeRepetitieVerplaatsing2());
			mInfoTypes.Add(new DhReInfoTypeRepetitiePositieRelatief());
			mInfoTypes.Add(new DhReInfoTypeRepetitieCorrigerenTegenRand());
			mInfoTypes.Add(new DhReInfoTypeSchaalset());
			mInfoTypes.Add(new DhReInfoTypeTekstHoogte());
			mInfoTypes.Add(new DhReInfoTypeTekstInhoud());
			mInfoTypes.Add(new DhReInfoTypeType());
			mInfoTypes.Add(new DhReInfoTypeTypeExtra());
			mInfoTypes.Add(new DhReInfoTypeWaarde());
			mInfoTypes.Add(new DhReInfoTypeWaardeOfDefault());
			mInfoTypes.Add(new DhReInfoTypeWeergaveStatus());
			mInfoTypes.Add(new DhReInfoTypeXCoordinaat());
			mInfoTypes.Add(new DhReInfoTypeYCoordinaat());
			mInfoTypes.Add(new DhReInfoTypeYSchaal());
			mInfoTypes.Add(new DhReInfoTypeZCoordinaat());

			mVrijInfoType = new DhReInfoTypeVrijLabel();
		}

		/// <summary>
		/// Returns each keyword wrapped in double quotes, in registry order. With VoorZetInfo
		/// false, all 44 registered keywords come back; with true, handlers whose ZettenMag is
		/// false are left out.
		/// </summary>
		public static List<string> GeefInfoTypes(bool VoorZetInfo)
		{
			List<string> InfoTypes = new List<string>();
			for (int Index = 0; Index < mInfoTypes.Count; Index++)
			{
				bool VoegToe = true;
				if(VoorZetInfo &&
					!mInfoTypes[Index].ZettenMag)
				{
					VoegToe = false;
				}
				if(VoegToe)
				{
					string TypeString = "\"" + mInfoTypes[Index].SleutelWoord + "\"";
					InfoTypes.Add(TypeString);
				}
			}
			return InfoTypes;

		}

		public static DhResultaat VoerGeefUit(string InfoTypeString, DhReVariabele InfoVar, DhReVariabele ResultaatVar, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
		{
			for (int Index = 0; Index < mInfoTypes.Count; Index++)
			{
				if (mInfoTypes[Index].IsInfoType(InfoTypeString))
				{
					return mInfoTypes[Index].VoerGeefUit(InfoTypeString, InfoVar, ResultaatVar, AlleReceptVariabelen, GebruikteLijst);
				}
			}
			// Reached only when no registered handler claimed the string, so any unknown keyword
			// is handled as a free label.
			return mVrijInfoType.VoerGeefUit(InfoTypeString, InfoVar, ResultaatVar, AlleReceptVariabelen, GebruikteLijst);
		}

		/// <summary>
		/// A recognised but read-only keyword yields a failed result instead of being delegated,
		/// while the free-label fallback is called without any ZettenMag check.
		/// </summary>
		public static DhResultaat VoerZetUit(string InfoTypeString, DhReVariabele InfoVar, Object TeZettenWaarde, DhReVariabelen AlleReceptVariabelen, DhAbsoluteReferentieLijst GebruikteLijst)
		{
			for (int Index = 0; Index < mInfoTypes.Count; Index++)
			{
				if (mInfoTypes[Index].IsInfoType(InfoTypeString))
				{
					if(mInfoTypes[Index].ZettenMag)
					{
						return mInfoTypes[Index].VoerZetUit(InfoTypeString, InfoVar, TeZettenWaarde, AlleReceptVariabelen, GebruikteLijst);
					}
					else
					{
						return new DhResultaat { Resultaat = false, Melding = "Infotype kan niet gewijzigd worden in Zet info operatie" };
					}
				}
			}
			return mVrijInfoType.VoerZetUit(InfoTypeString, InfoVar, TeZettenWaarde, AlleReceptVariabelen, GebruikteLijst);
		}
	}
}

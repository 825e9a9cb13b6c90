/*
 * Checks the three strings of every in-memory property (value, default value and forfait value)
 * and counts each anomaly in AantError while logging it with the property's algemeen-object and
 * item description. A string is only examined when it is not null. Empty or single-space strings
 * are flagged, and so is a value that coexists with a default or forfait value. Any forfait value
 * is flagged as well.
 */
using DorviNo;
using System.Collections.Generic;

using DhDbData;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

using DhDbQueueItem = DhDbData.MemoryDb.DhDbQueueItem;

namespace DhDbData.HealthChecks
{
	class DhDbChLegeEigWaarden
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChLegeEigWaarden(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}
		//--------------------------------------------------------------------------
		internal void CheckLegeEigenschapsWaarden(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			// Iterates the whole property hash of the memory database, so the error count grows
			// with every faulty property, not per object.
			foreach (KeyValuePair<iDhDbEigenschapKeyRec, DhDbEigenschapRec> kvp in HC.MemDbpManager.EigenschapSet.DHash)
			{
				DhDbEigenschapRec EigRec = kvp.Value;
				// The head of each back-reference queue is cast directly; a property whose queue
				// head holds another record type makes the cast throw and aborts the check.
				DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
				DhDbItemRec ItemRec = (DhDbItemRec)EigRec.QHoortBijItem.QHead.Data;

				// maak een log-omschrijvingsstring
				string EigOms = AoRec.MaakAlgObjStrMetType() + ItemRec.MaakItemStr();

				// neem de strings van de eigenschap
				string Waarde = EigRec.Waarde;
				// Default and forfait strings are read in the item's value type, so the same
				// property can yield different strings for different item types.
				string DefWrd = EigRec.GeefDefaultWaardeInFlexdata(ItemRec.WaardeType);
				string ForfWrd = EigRec.GeefForfaitaireWaardeInFlexdata(ItemRec.WaardeType);

				// de ene soort string mag NIET leeg zijn
				bool HoortHebbenWrd = Waarde != null;
				// Null means "not present" and is never an error by itself; only exactly one space
				// counts as blank, so "  " or "\t" pass.
				if (HoortHebbenWrd)
				{
					if (Waarde.Length == 0)
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_WRDLEEG", DhDbLogSeverity.Frequent, "Lege waarde in eigenschap " + EigOms);
						AantError++;
					}
					else if (Waarde == " ")
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_WRDSPAC", DhDbLogSeverity.Frequent, "Spatie als waarde in eigenschap " + EigOms);
						AantError++;
					}
				}

				// de andere soort string mag NIET leeg zijn
				bool HoortHebbenDft = DefWrd != null;
				if (HoortHebbenDft)
				{
					if (DefWrd.Length == 0)
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_DFWLEEG", DhDbLogSeverity.Frequent, "Lege default-waarde in eigenschap " + EigOms);
						AantError++;
					}
					else if (DefWrd == " ")
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_DFWSPAC", DhDbLogSeverity.Frequent, "Spatie als default-waarde in eigenschap " + EigOms);
						AantError++;
					}
				}

				// de derde soort string mag NIET leeg zijn
				bool HoortHebbenFtw = ForfWrd != null;
				if (HoortHebbenFtw)
				{
					if (ForfWrd.Length == 0)
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_FFWLEEG", DhDbLogSeverity.Frequent, "Lege forfaitaire-waarde in eigenschap " + EigOms);
						AantError++;
					}
					else if (ForfWrd == " ")
					{
						DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_FFWSPAC", DhDbLogSeverity.Frequent, "Spatie als forfaitaire-waarde in eigenschap " + EigOms);
						AantError++;
					}
				}

				// een waarde mag niet samengaan met een default- of forfaitaire-waarde
				if (HoortHebbenWrd && HoortHebbenDft)
				{
					// Messages print the raw strings in brackets so empty or space values stay
					// visible in the log.
					DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_WRDDFWRD", DhDbLogSeverity.Frequent, "Eigenschap " + EigOms + " heeft zowel waarde [" + EigRec.Waarde + "] als default-waarde [" + DefWrd + "]");
					AantError++;
				}
				if (HoortHebbenWrd && HoortHebbenFtw)
				{
					DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_WRDFFWRD", DhDbLogSeverity.Frequent, "Eigenschap " + EigOms + " heeft zowel waarde [" + EigRec.Waarde + "] als forfaitaire-waarde [" + ForfWrd + "]");
					AantError++;
				}

				// een forfaitaire-waarde wordt altijd gemeld
				if (HoortHebbenFtw)
				{
					// This counts even a well-formed forfait value, so a property with value "x"
					// and forfait "5" adds two errors here (coexistence plus this one).
					DhDbLog.LogError("CHLEGEIGW_CHLEEGEIG_FFWRD", DhDbLogSeverity.Frequent, "Eigenschap " + EigOms + " heeft forfaitaire-waarde [" + ForfWrd + "]");
					AantError++;
				}
			}
		}
	}
}

/*
 * Reports each deelobject of six fixed classes that BOs with a single merk use but no BO in the
 * abstract merk uses, logging it as having no abstract counterpart BO.
 * MemDbpManager.InventariseerBoMerken first sorts the BOs of three filter classes into merk
 * groups. Each deelobject is then traced through its relations back to the owning BOs, which are
 * tallied against those groups. Every offending deelobject adds one to AantError.
 */
using System;
using System.Collections.Generic;

using DorviNo;
using DhDbData;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
    class DhDbOntbrAbstracteBos
    {
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbOntbrAbstracteBos(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}
		
		internal void RapporteerOntbrekendeAbstracteBos(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			// Only deelobjects are examined, so the inner type loop runs once per class.
			DhDbAlgObjectType[] DoAlgoTypes = new DhDbAlgObjectType[] { DhDbAlgObjectType.Deelobject };

			List<DhDbKlasseRec> FilterBotSet = new List<DhDbKlasseRec>();
			DhDbKlasseEnum[] FilterContexten = new DhDbKlasseEnum[] { DhDbKlasseEnum._012_GebouwtypeEnBestekclausule_GBE, DhDbKlasseEnum._014_GebouwtypeEnBestekclausuleEnScope_GBE, DhDbKlasseEnum._005_BSde_PI };
			for (int BotCount = 0; BotCount < FilterContexten.Length; BotCount++)
			{
				DhDbKlasseEnum BotEnum = FilterContexten[BotCount];
				DhDbKlasseRec BotRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)BotEnum];
				FilterBotSet.Add(BotRec);
			}

			// Only BoMrkSetIdMrk and BoInAbstrMrk drive the check. The first maps a BO Id to the
			// merk text used in the message; membership in the second makes a BO the abstract user
			// of the deelobject. The other two appear only in the trace.
			Dictionary<Guid, string> BoMrkSetIdMrk; Dictionary<Guid, string> BoMrkSetMlMrk; Dictionary<Guid, object> BoZonderMrk; Dictionary<Guid, object> BoInAbstrMrk;
			// Haal BO's op zonder eigenschap Merk, met eigenschap Merk, met multi-eigenschap Merk, anders Merk
			HC.MemDbpManager.InventariseerBoMerken(FilterBotSet, true, true, true, true, out BoMrkSetIdMrk, out BoMrkSetMlMrk, out BoZonderMrk, out BoInAbstrMrk, ref AantError);
			DhDbLog.LogTrace("OABSTRBOS_RAPOABSBO_STATS", DhDbLogSeverity.Trace, "#BoMetMerk=" + BoMrkSetIdMrk.Count.ToString() + ",#BoMetMultiMrk=" + BoMrkSetMlMrk.Count.ToString() + ",#BoZonderMrk=" + BoZonderMrk.Count.ToString() + ",#BoAbstract=" + BoInAbstrMrk.Count.ToString());

			DhDbKlasseEnum[] TeTestenBotSet = new DhDbKlasseEnum[] { DhDbKlasseEnum._066__PrefabJackingpijp_J, DhDbKlasseEnum._072__PrefabPijppaal_J, DhDbKlasseEnum._036__Buispaal_PA, DhDbKlasseEnum._065__PrefabJackingkoker_J, DhDbKlasseEnum._074__PrefabVoegBuispaal_VPA, DhDbKlasseEnum._035__VoegBuispaal_VPA };
			for (int TestBotCount = 0; TestBotCount < TeTestenBotSet.Length; TestBotCount++)
			{
				DhDbKlasseEnum BotEnum = TeTestenBotSet[TestBotCount];
				DhDbKlasseRec BotRec = HC.MemDbpManager.KlasseSet.Verzameling[(int)BotEnum];
				for (int AoTypeIndex = 0; AoTypeIndex < DoAlgoTypes.Length; AoTypeIndex++)
				{
					DhDbAlgObjectType AlgoEnum = DoAlgoTypes[AoTypeIndex];
					DhDbAlgObjectTypeRec AoTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)AlgoEnum];
					DhDbKlasseEnAoTypeRec BotKlasseEnAoTypeRec = BotRec.GeefKlasseEnAoTypeRec(AoTypeRec);

					if (BotKlasseEnAoTypeRec.QOmvatAlgObjecten != null)
					{
						for (DhDbQueueItem AoItemQItem = BotKlasseEnAoTypeRec.QOmvatAlgObjecten.Next; AoItemQItem != AoItemQItem.QHead; AoItemQItem = AoItemQItem.Next)
						{
							DhDbAlgObjectRec DoRec = (DhDbAlgObjectRec)AoItemQItem.Data;
							if ((DoRec.Naam == " ") || (DoRec.Naam == ""))
								continue;

							// Zoek alle BO's en hun merken op
							int ZonderMerkCount = 0;
							int MatMbCount = 0;
							int MatUwbCount = 0;
							string MatMbMrk = "|";
							string MatUwbMrk = "|";
							// Each relation leads through the owner of its deelobject item
							// relation to a BO, and owners not of type Bouwobject are ignored.
							for (DhDbQueueItem DoBoQItem = DoRec.QOmvatDeelobjectRelaties.Next; DoBoQItem != DoBoQItem.QHead; DoBoQItem = DoBoQItem.Next)
							{
								DhDbDeelobjectRelatieRec DoBoRec = (DhDbDeelobjectRelatieRec)DoBoQItem.Data;
								DhDbAlgObjectRec BoRec = ((DhDbDeelobjectItemRelatieRec)(object)DoBoRec.QDeelobjectItemRelatieOwnerRef.Owner).HoortBijBouwobject;
								if (BoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
								{
									string BoMrk_str;

									// A BO found here is tallied by Populariteit: at most 87 goes
									// into the MatMb group and exactly 94 into the MatUwb group.
									// Any other value fails an assertion and is not counted.
									if (BoMrkSetIdMrk.TryGetValue(BoRec.Id, out BoMrk_str))
									{
										// Gevonden: heb ik 1 merk bekeken, zoja, welke

										// Is het merk voor commerciele firma
										if (BoRec.Populariteit <= 87)
										{
											MatMbCount++;
											// Merken are kept as |a|b|. Searching with both bars
											// avoids false hits, so merk ab is not found in |abc|.
											if (!MatMbMrk.Contains("|" + BoMrk_str + "|"))
												MatMbMrk = MatMbMrk + BoMrk_str + "|";
										}
										else if ((BoRec.Populariteit >= 94)
												&& (BoRec.Populariteit <= 94))
										{
											MatUwbCount++;
											if (!MatUwbMrk.Contains("|" + BoMrk_str + "|"))
												MatUwbMrk = MatUwbMrk + BoMrk_str + "|";
										}
										else DhDbLog.LogAssert(false, "OABSTRBOS_RAPOABSBO_POPULAR");
									}
									else if (BoInAbstrMrk.ContainsKey(BoRec.Id))
									{
										ZonderMerkCount++;
									}
								}
							}
							// An error needs zero abstract-merk BOs and at least one counted BO in
							// either group.
							if ((ZonderMerkCount == 0) && ((MatMbCount > 0) || (MatUwbCount > 0)))
							{
								string DoStr = DoRec.MaakAlgObjStrMetType();
                                // Substring drops the outer bars, so |a|b| becomes a|b. When only
                                // one group has counts, the other string is null, which C#
                                // concatenation turns into nothing.
                                string MatMbStr = (MatMbCount > 0) ? ("door BO van betalend bedrijf [" + (MatMbMrk.Length >= 2 ? MatMbMrk.Substring(1, MatMbMrk.Length - 2) : "") + "]") : null;
								string MatUwbStr = (MatUwbCount > 0) ? (((MatMbStr != null) ? " en " : "") + "door BO van niet-betalend bedrijf [" + (MatUwbMrk.Length >= 2 ? MatUwbMrk.Substring(1, MatUwbMrk.Length - 2) : "") + "]") : null;
								
								DhDbLog.LogError("OABSTRBOS_RAPOABSBO_DORELAT5", DhDbLogSeverity.Error, "DO " + DoStr + " wordt gebruikt " + MatMbStr + MatUwbStr + ", maar er is geen abstracte tegenhanger-BO");
								DhDbLog.LogAssert((MatMbStr != null) || (MatUwbStr != null), "OABSTRBOS_RAPOABSBO_MISERROR2");
								AantError++;
							}
						}
					}
				}
			}
		}
    }
}

/*
 * Checks every OpbouwItemRelatie that has opbouw relations. Each EBO of each onderbouwobject that
 * can have EBOs is keyed by the Ids of its deelobjecten, and the same key may not appear twice
 * within one relation. Each repeat is logged with the upper object, the item and both lower
 * objects. The count is added to AantError, and ExtraLogInfo is overwritten with it.
 */
using System.Collections.Generic;
using System.Text;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
	/// <summary>
	/// Health check: binnen één OpbouwItemRelatie mag elke EBO (combinatie van deelobjecten per kolom)
	/// maar één keer voorkomen, ook als de EBO's van verschillende onderbouwobjecten komen.
	/// </summary>
	class DhDbChEbosInOirUniek
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChEbosInOirUniek(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		internal void CheckEbosInOpbouwItemRelatieZijnUniek(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			int AantDubbel = 0;
			Dictionary<string, DhDbAlgObjectRec> EboHash = new Dictionary<string, DhDbAlgObjectRec>();
			foreach (DhDbOpbouwItemRelatieRec OirRec in HC.MemDbpManager.OpbouwItemRelatieSet.DHash.Values)
			{
				if (DhDbQueueItem.IsQHeadNullOfLeeg(OirRec.QOmvatOpbouwRelaties))
					continue;
				// Duplicates count only within one relation, so the key table starts empty for
				// each relation.
				EboHash.Clear();
				// The queue is circular: the walk follows Next from the head and stops when it
				// reaches the head again.
				for (DhDbQueueItem OrQi = OirRec.QOmvatOpbouwRelaties.Next; OrQi != OrQi.QHead; OrQi = OrQi.Next)
				{
					DhDbAlgObjectRec BoRec = (DhDbAlgObjectRec)((AldeRenOpbouwRelatieRec)OrQi.Data).QHoortBijOnderBouwobject.QHead.Data;
					if (!BoRec.KanEbosHebben())
						continue;
					int AantEbo = BoRec.GeefAantalEbo(false);
					// One slot per deelobject column. GeefEboBijEboNr refills this same array for
					// each EBO number, and that is safe only because the key is built from it at
					// once.
					DhDbAlgObjectRec[] DoRecRow = new DhDbAlgObjectRec[AantEbo == 0 ? 0 : BoRec.DeelobjectItemRelatieRow.Length];
					for (int EboNr = 0; EboNr < AantEbo; EboNr++)
					{
						BoRec.GeefEboBijEboNr(EboNr, null, DoRecRow, null);
						StringBuilder Sleutel = new StringBuilder();
						foreach (DhDbAlgObjectRec DoRec in DoRecRow)
							Sleutel.Append(DoRec.Id).Append('|');
						DhDbAlgObjectRec EerderBoRec;
						if (EboHash.TryGetValue(Sleutel.ToString(), out EerderBoRec))
						{
							DhDbAlgObjectRec BovenObject = (DhDbAlgObjectRec)OirRec.QHoortBijBovenObject.QHead.Data;
							DhDbItemRec ItemRec = (DhDbItemRec)OirRec.QHoortBijItem.QHead.Data;
							DhDbLog.LogError("CHEBOSOIRU_CHEBOSOIRU_DUBBEL", DhDbLogSeverity.Error,
								"Opbouw " + BovenObject.MaakAlgObjStrMetType() + ItemRec.MaakItemStr() + ": EBO " + EboNr +
								" van " + BoRec.MaakAlgObjStrMetType() + " zit ook in " + EerderBoRec.MaakAlgObjStrMetType());
							AantDubbel++;
						}
						else
						{
							// The first lower object that yields a key is the one named as the
							// earlier holder in every later message for that key.
							EboHash.Add(Sleutel.ToString(), BoRec);
						}
					}
				}
			}
			AantError += AantDubbel;
			ExtraLogInfo = "dubbele EBO's in opbouw: #" + AantDubbel;
		}
	}
}

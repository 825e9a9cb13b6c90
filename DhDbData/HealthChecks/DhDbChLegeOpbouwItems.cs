/*
 * Walks every item of type Opbouw and each OpbouwItemRelatie it holds. A relation is logged and
 * counted when its upper object is not an ItemContainer and it has no opbouw relations. The count
 * is added to AantError, and ExtraLogInfo is overwritten with it.
 */
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
	/// <summary>
	/// Health check: een opbouw-item dat een AlgObject (geen ItemContainer) in zijn opbouw heeft,
	/// moet door minstens één onderbouwobject gevuld zijn. Er wordt niets gewijzigd.
	/// </summary>
	class DhDbChLegeOpbouwItems
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChLegeOpbouwItems(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		internal void CheckOpLegeOpbouwItems(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			DhDbItemTypeRec ItemType = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)DhDbItemType.Opbouw];
			if (ItemType.QOmvatItems == null)
				return;
			int AantLeeg = 0;
			for (DhDbQueueItem ItQi = ItemType.QOmvatItems.Next; ItQi != ItQi.QHead; ItQi = ItQi.Next)
			{
				DhDbItemRec ItemRec = (DhDbItemRec)ItQi.Data;
				if (ItemRec.QOmvatObjecten == null)
					continue;
				// Each entry of the item's object queue is taken to be an OpbouwItemRelatie; the
				// cast throws for any other record.
				for (DhDbQueueItem OirQi = ItemRec.QOmvatObjecten.Next; OirQi != OirQi.QHead; OirQi = OirQi.Next)
				{
					DhDbOpbouwItemRelatieRec OirRec = (DhDbOpbouwItemRelatieRec)OirQi.Data;
					DhDbAlgObjectRec BovenObject = (DhDbAlgObjectRec)OirRec.QHoortBijBovenObject.QHead.Data;
					// Relations whose upper object is an ItemContainer bouwobject or deelobject
					// may stay empty and are not reported.
					if (BovenObject.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject
						|| BovenObject.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
						continue;
					if (DhDbQueueItem.IsQHeadNullOfLeeg(OirRec.QOmvatOpbouwRelaties))
					{
						DhDbLog.LogError("CHLEGOPBIT_CHLEGOPBIT_LEEG", DhDbLogSeverity.Error,
							"Lege opbouw " + ItemRec.MaakItemStr() + " in " + BovenObject.MaakAlgObjStrMetType());
						AantLeeg++;
					}
				}
			}
			AantError += AantLeeg;
			ExtraLogInfo = "lege opbouwitems: #" + AantLeeg;
		}
	}
}

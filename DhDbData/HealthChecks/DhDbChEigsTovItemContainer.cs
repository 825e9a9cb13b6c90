/*
 * For the Eigenschap and Eis item types, compares each property of an item with the item's
 * ItemContainer property on two flags: searchable and required input. A difference is logged and
 * counted unless the item's own flags make that flag overrulable, so each property adds at most
 * two errors. Both item types add to one count. That count is added to AantError, and ExtraLogInfo
 * is overwritten with it.
 */
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
	/// <summary>
	/// Health check: een eigenschap wijkt in zoekbaar en verplichte invoer alleen af van de
	/// ItemContainer-eigenschap van zijn item als het item dat overrulebaar maakt.
	/// </summary>
	class DhDbChEigsTovItemContainer
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChEigsTovItemContainer(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		internal void CheckEigenschappenTovItemContainerMain(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			int AantFout = 0;
			CheckEigenschappenTovItemContainer(DhDbItemType.Eigenschap, ref AantFout);
			CheckEigenschappenTovItemContainer(DhDbItemType.Eis, ref AantFout);
			AantError += AantFout;
			ExtraLogInfo = "eigenschappen afwijkend van IC: #" + AantFout;
		}

		private void CheckEigenschappenTovItemContainer(DhDbItemType ItemType, ref int AantFout)
		{
			// The item-type set is indexed by the numeric value of the item type.
			DhDbItemTypeRec ItemTypeRec = HC.MemDbpManager.ItemSet.ItemTypeSet.Verzameling[(int)ItemType];
			if (ItemTypeRec.QOmvatItems == null)
				return;
			for (DhDbQueueItem ItQi = ItemTypeRec.QOmvatItems.Next; ItQi != ItQi.QHead; ItQi = ItQi.Next)
			{
				DhDbItemRec ItemRec = (DhDbItemRec)ItQi.Data;
				DhDbEigenschapRec IcEigRec = ItemRec.ItemContainerEigenschap;
				// Items without an ItemContainer property or without any properties are skipped;
				// the inline remark gives where those are reported instead.
				if (IcEigRec == null || ItemRec.QOmvatObjecten == null)
					continue;      // zonder ItemContainer gemeld bij openen van de partitie
				bool ZoekbaarVrij = (ItemRec.ItemVlaggen & DhDbItem.VLAGBIT_ZOEKBAAROVERRULEBAAR) != 0;
				bool VerplichtVrij = (ItemRec.ItemVlaggen & DhDbItem.VLAGBIT_VERPLICHTOVERRULEBAAR) != 0;
				for (DhDbQueueItem EigQi = ItemRec.QOmvatObjecten.Next; EigQi != EigQi.QHead; EigQi = EigQi.Next)
				{
					DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigQi.Data;
					// The ItemContainer property sits in the same queue and is not compared with
					// itself.
					if (EigRec == IcEigRec)
						continue;
					DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
					string EigOms = AoRec.MaakAlgObjStrMetType() + ItemRec.MaakItemStr();
					// XOR keeps only the bits in which the two flag sets differ. Example:
					// searchable set on the property and clear on the ItemContainer leaves the
					// bit, which is an error unless the item makes searchability overrulable.
					if (!ZoekbaarVrij && ((EigRec.EigVlaggen ^ IcEigRec.EigVlaggen) & DhDbEigenschap.VLAGBIT_ZOEKBAAR) != 0)
					{
						DhDbLog.LogError("CHEIGTOVIC_CHEIGTIC_ZOEKB", DhDbLogSeverity.Error, "Eigenschap " + EigOms + " wijkt in zoekbaarheid af van ItemContainer, niet overrulebaar");
						AantFout++;
					}
					if (!VerplichtVrij && ((EigRec.EigVlaggen ^ IcEigRec.EigVlaggen) & DhDbEigenschap.VLAGBIT_VERPLICHTEINVOER) != 0)
					{
						DhDbLog.LogError("CHEIGTOVIC_CHEIGTIC_VERPL", DhDbLogSeverity.Error, "Eigenschap " + EigOms + " wijkt in verplichte invoer af van ItemContainer, niet overrulebaar");
						AantFout++;
					}
				}
			}
		}
	}
}

/*
 * Checks the special items at indices 10 to 15 of SpecialeItemsArray and every property that uses
 * them. A null slot aborts the whole check with a DhDbException. Wrong classes, owners, values or
 * method-derived values add to AantError and are logged. Wrong class type or Deelobject type only
 * raises a LogAssert.
 */
#region namespaces
using System.Web;
using System.Security.Cryptography;
using System.Data.SqlServerCe;
using LorsaLin;
using DorviNo;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using ValleZa;
#endregion namespaces
namespace DhDbData.HealthChecks
{/////////////////////////////////////////////////////////////////////////
// Namen met de prefix DhDb zijn database-gerelateerd
// Controleert dat bedrijfsvlaggen met DOTs werken,
// dat eigenschappen met DOTs werken,
// dat eigenschappen waarde true of false hebben.
/////////////////////////////////////////////////////////////////////////
internal class DhDbChBedrijfsVlaggen
{
	internal DhDbOpdrachtHealthCheck HC;
	internal DhDbChBedrijfsVlaggen(DhDbOpdrachtHealthCheck HC)
	{
		this.HC=HC;
	}
//*******************************************************
internal void CheckBedrijfsvlaggen(string HcNaam,ref int AantError,ref string ExtraLogInfo, DhDbKluisDatabase DB)
{
	// x runs 10 through 15 inclusive, so six items are checked; the byte cast to
	// DhDbSpecialeItemsEnum only serves the exception text.
	for(int x=10;x<=15;x++)
		{DhDbSpecialeItemsEnum Sie=(DhDbSpecialeItemsEnum)(byte)x;
		 DhDbItemRec ItemRc=HC.MemDbpManager.ItemSet.SpecialeItemsArray[x];
		 if(ItemRc==null) throw new DhDbException("CHBEDVLG_CHBEDVLAG_NOITEM",DhDbLogSeverity.Severe,
		 	"Kan bedrijfsvlag-item niet vinden: "+Sie.ToString(),null);
		 string ItemStr=ItemRc.MaakItemStr();
		 DhDbKlasseRec KlRc=ItemRc.HoortBijKlasse;
		 // A wrong class is counted, but checking of this item's properties still goes on.
		 if(KlRc.KlasseBasisRec.KlasseEnum!=DhDbKlasseEnum.EigItemSpecial)
		 	{AantError++;
			 DhDbLog.LogError("CHBEDVLG_CHBEDVLAG_KLASERR1",DhDbLogSeverity.Severe,
			 	"Item "+ItemStr+" gekoppeld aan foute klasse: "+KlRc.KlasseBasisRec.KlasseEnum.ToString());
			}
		 DhDbLog.LogAssert(KlRc.KlasseBasisRec.KlasseType==DhDbKlasseType.Deelobject,"CHBEDVLG_CHBEDVLAG_NOTDOT");
		 DhDbLog.LogAssert(KlRc.KlasseBasisRec.DeelobjectType==DhDbDeelobjectType.Bedrijfsvlag,"CHBEDVLG_CHBEDVLAG_NOTOPBDOT");
		 // QOmvatObjecten is circular with a head sentinel: the walk starts at Next and stops on
		 // wrapping back to QHead, so an empty queue gives no iterations.
		 for(DhDbQueueItem Qi=ItemRc.QOmvatObjecten.Next;Qi!=Qi.QHead;Qi=Qi.Next) 
		 	{DhDbEigenschapRec EiRc=(DhDbEigenschapRec)Qi.Data;
			 DhDbAlgObjectRec AlgRc=(DhDbAlgObjectRec)EiRc.QHoortBijAlgObject.QHead.Data;
			 string AlgStr=AlgRc.MaakAlgObjStrMetType();
			 // Classes are compared by reference, so the owner must use exactly this item's class
			 // record.
			 if(AlgRc.GeefKlasseRec()!=KlRc)
			 	{AantError++;
				 DhDbLog.LogError("CHBEDVLG_CHBEDVLAG_KLASERR2",DhDbLogSeverity.Severe,
				 	"Eigenschap "+ItemStr+" gebruikt in fout DOT/BOT: "+AlgStr);
				}
			 // Only the exact strings True and False pass; for example true or 1 is an error, and
			 // a null value is a separate error, so one property adds at most three errors.
			 if(EiRc.Waarde!=null)
			 	{if(EiRc.Waarde!="True" && EiRc.Waarde!="False")
				 	{AantError++;
				 	 DhDbLog.LogError("CHBEDVLG_CHBEDVLAG_VALUERR",DhDbLogSeverity.Severe,
				 		"Eigenschap "+AlgStr+ItemStr+" heeft foute waarde: ["+EiRc.Waarde+"]");
					}
				}
			 else
				{AantError++;
				 DhDbLog.LogError("CHBEDVLG_CHBEDVLAG_WRDLOK",DhDbLogSeverity.Severe,
				 	"Eigenschap "+AlgStr+ItemStr+" heeft geen waarde");
				} 
			 if(EiRc.HeeftMethode())
				{AantError++;
				 DhDbLog.LogError("CHBEDVLG_CHBEDVLAG_METHOD",DhDbLogSeverity.Severe,
				 	"Eigenschap "+AlgStr+ItemStr+" wordt bepaald door methode");
				}
			}
		}
}//*******************************************************
}//class DhDbChBedrijfsVlaggen
}//namespace DhDbData.HealthChecks

/*
 * Checks that every Bouwobject and SjabloonBouwobject is complete and reports counts. For each
 * object it rejects Populariteit 255. Each filled DeelobjectItemRelatieRow slot must have members,
 * and the number of filled slots must equal the class's AantDeelobjectTypen. Each failure is
 * logged and adds to AantError. Finally ExtraLogInfo is overwritten with the object count and the
 * summed member-count products.
 */
#region namespaces
using System;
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
// Controleert dat Bouwobjecten en sjabloonbouwobjecten(wissel) compleet zijn.
/////////////////////////////////////////////////////////////////////////
internal class DhDbChBosZijnCompleet
{
	internal DhDbOpdrachtHealthCheck HC;
	internal DhDbChBosZijnCompleet(DhDbOpdrachtHealthCheck HC)
	{
		this.HC=HC;
	}
//*******************************************************
internal void CheckBouwobjectenZijnCompleet(string HcNaam,ref int AantError,ref string ExtraLogInfo, DhDbKluisDatabase DB)
{
	// AantBo counts every object visited. AantEbo adds, per object whose slot count is right, the
	// product of its member counts.
	int AantEbo=0;
	int AantBo=0;
	// The two object types are reached through their records in AlgObjectTypeSet.Verzameling,
	// indexed by the enum value.
	DhDbAlgObjectType[] AotArray=new DhDbAlgObjectType[]{DhDbAlgObjectType.Bouwobject,DhDbAlgObjectType.SjabloonBouwobject};
	foreach(DhDbAlgObjectType Aot in AotArray)
		{DhDbAlgObjectTypeRec AotRec=HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)Aot];
		 for(int x=0;x<AotRec.RelatieAoType2KlasseEnAoType.Length;x++)
		 	{DhDbKlasseEnAoTypeRec KeaRec=AotRec.RelatieAoType2KlasseEnAoType[x];
			 // Entries with a null queue are skipped.
			 if(KeaRec.QOmvatAlgObjecten!=null)
			 	{for(DhDbQueueItem Qi=KeaRec.QOmvatAlgObjecten.Next;Qi!=Qi.QHead;Qi=Qi.Next)
				 	{AantBo++;
				 	 DhDbAlgObjectRec AlgRc=(DhDbAlgObjectRec)Qi.Data;
					 // A popularity of 255 is logged at Error severity and the remaining checks
					 // still run for this object.
					 if(AlgRc.Populariteit==255) 
					 	{string AlgObjStr=AlgRc.MaakAlgObjStrMetType();
					 	 DhDbLog.LogError("CHBOSCMPLT_CHBOZC_POPUL",DhDbLogSeverity.Error,
						 	"BO "+AlgObjStr+" heeft niet-toegestane populariteit "+AlgRc.Populariteit.ToString());
					 	 AantError++;
						}
					 DhDbKlasseRec KlasRec=AlgRc.GeefKlasseRec(); 
					 DhDbLog.LogAssert(KlasRec.KlasseBasisRec.KlasseType==DhDbKlasseType.Bouwobject,"CHBOSCMPLT_CHBOZC_NOTBOT");
					 // Bouwobjecttypen kunnen in systemen enkel bestaan en uitgegeven worden, 
					 // wanneer ze KOMPLEET zijn, d.w.z. 
					 // Alle gekoppelde Items zijn compleet, d.w.z.
					 // Alle in A-Type-Definitions geselecteerde Deelobjecttypen zijn gekoppeld.
					 int AantDOT=KlasRec.KlasseBasisRec.AantDeelobjectTypen;
					 // AantDoGetest starts at 1 as the neutral value of the product. Example:
					 // filled slots with 2, 3 and 1 members give 1*2*3*1=6; one empty slot makes
					 // the product 0 and is logged as well.
					 int AantDotGetest=0; int AantDoGetest=1;
					 // Null slots are skipped and do not count as filled.
					 for(int i=0;i<AlgRc.DeelobjectItemRelatieRow.Length;i++) 
					 	{DhDbDeelobjectItemRelatieRec ContItmRec=AlgRc.DeelobjectItemRelatieRow[i];
						 if(ContItmRec!=null) 
							{AantDotGetest++;
							 int AantDo=ContItmRec.QDeelobjectRelatieMemberSet.Count;
							 if(AantDo==0)
								{string BoStr=AlgRc.MaakAlgObjStrMetType();
								 string ItmStr=ContItmRec.HoortBijItem.MaakItemStr();
							 	 DhDbLog.LogError("CHBOSCMPLT_CHBOZC_LEEGITM",DhDbLogSeverity.Error,
								 	"BO "+BoStr+" heeft geen DO in Item/DOT "+ItmStr);
							 	 AantError++;
								}
							 AantDoGetest *= AantDo;
							}
						}
					 // Example: 3 filled slots against 4 expected is logged as Severe, and that
					 // object's product is not added to AantEbo.
					 if(AantDOT!=AantDotGetest)
						{string BoStr=AlgRc.MaakAlgObjStrMetType();
						 DhDbLog.LogError("CHBOSCMPLT_CHBOZC_ITMAANT",DhDbLogSeverity.Severe,
							"BO "+BoStr+" heeft "+AantDotGetest.ToString()+" DOT-kolommen ipv "+AantDOT.ToString());
						 AantError++;
						}
					 else
					 	{AantEbo+=AantDoGetest;
						}
					}
				}
			}
		}
	// This replaces any text the caller passed in.
	ExtraLogInfo=" #BO="+AantBo.ToString()+" #EBO="+AantEbo.ToString();	
}//*******************************************************
}//class DhDbChBosZijnCompleet
}//namespace DhDbData.HealthChecks

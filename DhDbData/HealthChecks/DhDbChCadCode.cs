/*
 * Cross-checks CadCode properties against Deelobject classes, the Afbeeldstijl property and
 * Populariteit. CadCodeAlfabet maps characters to positions in two base alphabets.
 * CadCodeSpecificatie ties a DOT class, a tolerated class and a property item to one alphabet per
 * character position. CheckCadCodes works through three specifications in list order. A first pass
 * over each item's properties marks the owning DOs with marker 1 and checks value length,
 * characters and uniqueness; a second pass over the class's DOs handles those left unmarked.
 */
#region namespaces
using System;
using System.Collections.Generic;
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
// Controleert dat CadCodes, Afbeeldstijlen en Populariteit met elkaar doen.
/////////////////////////////////////////////////////////////////////////
internal class DhDbChCadCode
{
	/// <summary>
	/// A DO whose name is exactly one space is treated as special: it must not carry the MatGrs
	/// CadCode and is exempt from needing one.
	/// </summary>
	private const string SPECIALE_DO_NAAM=" ";
	
	internal DhDbOpdrachtHealthCheck HC;
	
	/// <summary>
	/// Built once in the constructor and indexed by DhDbBasisAlfabetEnum.
	/// </summary>
	private CadCodeAlfabet[] BasisAlfabetRow;
	
	internal DhDbChCadCode(DhDbOpdrachtHealthCheck HC)
	{
		this.HC=HC;
		BasisAlfabetRow=CadCodeAlfabet.MaakBasisAlfabetten();
	}
	//***********************************************************
	private class CadCodeAlfabet
		{internal enum DhDbBasisAlfabetEnum:int
			{LangAlfabet=0,
			 KortAlfabet=1
			}
		 private string AlfabetStr;
		 /// <summary>
		 /// Maps each character to its zero-based position; Add throws on a repeated character, so
		 /// an alphabet must not contain duplicates.
		 /// </summary>
		 private Dictionary<char,int> Char2PosHash;
		 
		 internal CadCodeAlfabet(string AlfabetStr)
		 	{this.AlfabetStr=AlfabetStr;
			 Char2PosHash=new Dictionary<char,int>(AlfabetStr.Length);
			 for(int i=0;i<AlfabetStr.Length;i++) Char2PosHash.Add(AlfabetStr[i],i);
			}
		 internal static CadCodeAlfabet[] MaakBasisAlfabetten()
		 	{const string CIJFER_ALFABET="0123456789"; 
			 DhDbLog.LogAssert(CIJFER_ALFABET.Length==10,"CADCODCCALF_MKBSALF_CYFALFLEN");
			 const string LETTER_ALFABET="ABCDEFGHIJKLMNOPQRSTUVWXYZ"; 
			 DhDbLog.LogAssert(LETTER_ALFABET.Length==26,"CADCODCCALF_MKBSALF_LETALFLEN");
			 const string EXTRA_ALFABET="!\"$%&'()+#-./:;<=>@{|}~_"; 
			 DhDbLog.LogAssert(EXTRA_ALFABET.Length==24,"CADCODCCALF_MKBSALF_EXTALFLEN");
			 // By the asserted lengths, LANGALFABET has 10+26+24=60 characters and KORTALFABET,
			 // without digits, 26+24=50.
			 const string LANGALFABET=CIJFER_ALFABET+LETTER_ALFABET+EXTRA_ALFABET;
			 const string KORTALFABET=LETTER_ALFABET+EXTRA_ALFABET;
			 CadCodeAlfabet LA=new CadCodeAlfabet(LANGALFABET);
			 CadCodeAlfabet KA=new CadCodeAlfabet(KORTALFABET);
			 // The array size follows the enum's member count, asserted to be 2 so both slots
			 // below are filled.
			 int BasiAlfLen=Enum.GetValues(typeof(DhDbBasisAlfabetEnum)).Length;
			 DhDbLog.LogAssert(BasiAlfLen==2,"CADCODCCALF_MKBSALF_NALF");
			 CadCodeAlfabet[] Rc=new CadCodeAlfabet[BasiAlfLen];
			 Rc[(int)DhDbBasisAlfabetEnum.LangAlfabet]=LA;
			 Rc[(int)DhDbBasisAlfabetEnum.KortAlfabet]=KA;
			 // Geef terug
			 return Rc;
		 	}
		 internal int Lengte 
			{get {return AlfabetStr.Length;}
			}
		 internal int Char2Nr(char CurChar)
		 	{int Rc;
			 // Characters outside the alphabet give -1. For example, '5' gives 5 in the long
			 // alphabet and -1 in the short one.
			 if(!Char2PosHash.TryGetValue(CurChar,out Rc)) Rc=-1;
			 return Rc;
			}
		 internal char Nr2Char(int Nr)
		 	{DhDbLog.LogAssert(Nr<AlfabetStr.Length,"CADCODCCALF_NR2CH_NRBIG");
			 DhDbLog.LogAssert(Nr>=0,"CADCODCCALF_NR2CH_NRNEG");
			 char Rc=AlfabetStr[Nr];
			 return Rc;
			}
		}//private class CadCodeAlfabet
		
	//***********************************************************
	private class CadCodeSpecificatie
		{internal DhDbKlasseEnum DotKlasEnum;
		 /// <summary>
		 /// GedoogDotKlasEnum is a second class whose DOs are passed over without error in the
		 /// first pass; None means there is none.
		 /// </summary>
		 internal DhDbKlasseEnum GedoogDotKlasEnum;
		 internal Guid EigItemId;
		 internal bool IsEersteDotVoorEigItem;
		 /// <summary>
		 /// Holds one alphabet per character position, so its length is the exact value length
		 /// required.
		 /// </summary>
		 internal CadCodeAlfabet[] AlfabetRow;
		 
		 internal DhDbItemRec EigItemRec;
		 internal string EigItemStr;
		 internal CadCodeSpecificatie(DhDbKlasseEnum DotKlasEnum,DhDbKlasseEnum GedoogDotKlasEnum,Guid EigItemId,bool IsEersteDotVoorEigItem, 
		 	DhDbMemDbpManager MemDbpManager,params CadCodeAlfabet[] AlfabetRow)
		 	{this.DotKlasEnum=DotKlasEnum;
			 this.GedoogDotKlasEnum=GedoogDotKlasEnum;
			 this.EigItemId=EigItemId;
			 this.IsEersteDotVoorEigItem=IsEersteDotVoorEigItem;
			 this.AlfabetRow=AlfabetRow;
			 
			 // Vind EigItemRec
			 MemDbpManager.ItemSet.DHash.TryGetValue(this.EigItemId,out EigItemRec);
			 // Vind mijn eigen ItemStr
			 if(EigItemRec==null) throw new DhDbException("CADCODCCSP_CTR_NOITEM",DhDbLogSeverity.Warning,
			 	"CadCode-EigenschapItem "+EigItemId.ToString()+" voor verwerken DOT "+DotKlasEnum.ToString()+" bestaat niet",null);
			 EigItemStr=EigItemRec.MaakItemStr();
			 // Waardetype moet Bedrijfsvlag zijn
			 if(EigItemRec.WaardeType!=eItemWaardeType.DhBool) throw new DhDbException("CADCODCCSP_CTR_ITMWRDTP",DhDbLogSeverity.Severe,
			 	"EigItem "+EigItemStr+" heeft waardetype "+EigItemRec.WaardeType.ToString()+" ipv "+eItemWaardeType.DhBool.ToString(),null);
			} 
		}//private class CadCodeSpecificatie
	//***********************************************************
internal void CheckCadCodes(string HcNaam,ref int AantError,ref string ExtraLogInfo, DhDbKluisDatabase DB)
{
	// ATTENTIE: De dictionary kan qua inhoud wijzegen in de loop van de procedure!!!
	Guid CADCOD_AS=new Guid("28658b48-3f81-460f-afb4-95de897cd1a1");
	Guid CADCOD_BN=new Guid("a7efb69b-e1a0-4ded-bd33-6e51ba1ed957");
 	Guid CADCOD_MA=new Guid("b854f5de-004c-41a5-b0d7-66fc27818fd2");
	Guid CADCOD_IS=new Guid("f5253741-6cfb-4000-9607-f25ede4da11f");
	
	// The record at index 6 of Verzameling is passed to GeefKlasseEnAoTypeRec in the second pass
	// to pick each class's object queue.
	DhDbAlgObjectTypeRec AotRec=HC.MemDbpManager.AlgObjectTypeSet.Verzameling[6];
	
	DhDbEigenschapKeyRec Eiwk;
	
	// Maak dictionary met controlewaarden
	Dictionary<string,DhDbAlgObjectRec> ControleWaardeHash=new Dictionary<string,DhDbAlgObjectRec>(500);
	
	// Vind EigItemRec voor Afbeeldstijl
	DhDbItemRec EigMaItemRec,EigIsItemRec;
	// A missing Afbeeldstijl item aborts the check by exception before any counting.
	if(!HC.MemDbpManager.ItemSet.DHash.TryGetValue(CADCOD_MA,out EigMaItemRec))
		{	throw new DhDbException("CADCOD_CHCADCOD_NOASITEM",DhDbLogSeverity.Severe,
				"Afbeeldstijl-EigenschapItem "+CADCOD_MA+" voor DOT MATGRS bestaat niet",null);
		}
	string EigMaItemStr=EigMaItemRec.MaakItemStr();
	if(EigMaItemRec.WaardeType!=eItemWaardeType.DhString) throw new DhDbException("CADCOD_CHCADCOD_ASITMWRDTP",DhDbLogSeverity.Severe,
			"EigItem "+EigMaItemStr+" heeft waardetype "+EigMaItemRec.WaardeType.ToString()+" ipv "+eItemWaardeType.DhString.ToString(),null);
	
	// Vind EigItemRec voor HeeftCad
	if(!HC.MemDbpManager.ItemSet.DHash.TryGetValue(CADCOD_IS,out EigIsItemRec))
		{	throw new DhDbException("CADCOD_CHCADCOD_NOHCITEM",DhDbLogSeverity.Severe,
				"HeeftCad-EigenschapItem "+CADCOD_IS+" voor DOT BEDNM bestaat niet",null);
		}
	string EigIsItemStr=EigIsItemRec.MaakItemStr();
	if(EigIsItemRec.WaardeType!=eItemWaardeType.DhBool) throw new DhDbException("CADCOD_CHCADCOD_HCITMWRDTP",DhDbLogSeverity.Severe,
			"EigItem "+EigIsItemStr+" heeft waardetype "+EigIsItemRec.WaardeType.ToString()+" ipv "+eItemWaardeType.DhBool.ToString(),null);
	
	// Maak CadCode speciificatie-table inclusief ItemLinks
	List<CadCodeSpecificatie> CcsList=new List<CadCodeSpecificatie>();
		{CadCodeSpecificatie Ccs=new CadCodeSpecificatie(DhDbKlasseEnum.EigItemMatGrsCadCode,DhDbKlasseEnum.DoMatGrs,
			CADCOD_AS,true,HC.MemDbpManager,BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.KortAlfabet],
				BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.LangAlfabet]);
		 // KortAlfabet comes before LangAlfabet in each params list, so a value must have exactly
		 // two characters. The first comes from the 50 without digits and the second from all 60;
		 // for example A7 passes and 7A fails on its first character.
		 CcsList.Add(Ccs);
		}
		{CadCodeSpecificatie Ccs=new CadCodeSpecificatie(DhDbKlasseEnum.DoMatGrs,DhDbKlasseEnum.EigItemMatGrsCadCode,
			CADCOD_AS,false,HC.MemDbpManager,BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.KortAlfabet],
				BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.LangAlfabet]);
		 // This entry reuses CADCOD_AS with DoMatGrs as the DOT and IsEersteDotVoorEigItem false.
		 // The hash therefore keeps the previous entry's values, and item-container counting is
		 // skipped.
		 CcsList.Add(Ccs);
		}
		{CadCodeSpecificatie Ccs=new CadCodeSpecificatie(DhDbKlasseEnum.EigItemSpecial,DhDbKlasseEnum.None,
			CADCOD_BN,true,HC.MemDbpManager,BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.KortAlfabet],
				BasisAlfabetRow[(int)CadCodeAlfabet.DhDbBasisAlfabetEnum.LangAlfabet]);
		 // This entry uses CADCOD_BN with tolerated class None, so any DO of another class holding
		 // this property is an error.
		 CcsList.Add(Ccs);
		}
		
	// Order matters, because the hash is cleared only at an entry flagged as first for its item.
	for(int MainIx=0;MainIx<CcsList.Count;MainIx++)
		{CadCodeSpecificatie CurCcs=CcsList[MainIx];
		 if(CurCcs.IsEersteDotVoorEigItem) ControleWaardeHash.Clear();
		 int ItmCont_EigAantal=0;
		 string GedoogDotKlasEnumStr=null;
		 // Used only to extend the DOTERR message text.
		 if(CurCcs.GedoogDotKlasEnum!=DhDbKlasseEnum.None) GedoogDotKlasEnumStr=" of "+CurCcs.GedoogDotKlasEnum.ToString();
		 // Walks every property of the item; each property's owner is the Data of the head of
		 // QHoortBijAlgObject.
		 for(DhDbQueueItem Qi=CurCcs.EigItemRec.QOmvatObjecten.Next;Qi!=Qi.QHead;Qi=Qi.Next)
		 	{DhDbEigenschapRec EiRc=(DhDbEigenschapRec)Qi.Data;
			 DhDbAlgObjectRec AW=(DhDbAlgObjectRec)EiRc.QHoortBijAlgObject.QHead.Data;
			 if(AW.AlgObjectType==DhDbAlgObjectType.Deelobject)
				{DhDbKlasseRec KlRc=AW.GeefKlasseRec();
				 bool DotKlasOk=KlRc.KlasseBasisRec.KlasseEnum==CurCcs.DotKlasEnum;
				 bool GedoogDotKlasOk=KlRc.KlasseBasisRec.KlasseEnum==CurCcs.GedoogDotKlasEnum;
				 if(DotKlasOk)
				 	{// Zet Aanwezig-Marker
					 // Marks a DO that holds this property; the second pass runs its checks only
					 // on DOs for which OnmarkeerAlsNodig(1) returns false.
					 AW.Markeer(1);
					 // Valueprocessing
					 bool DoIntegerProc=true;
					 switch(CurCcs.DotKlasEnum)
						{case DhDbKlasseEnum.DoMatGrs:	Eiwk=new DhDbEigenschapKeyRec(AW.Id,CADCOD_MA);
							DhDbEigenschapRec EiWaarde;
							HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(Eiwk,out EiWaarde);
							if(EiWaarde==null)
								{AantError++;
								 DoIntegerProc=false;
								 string AlgObjStr=AW.MaakAlgObjStrMetType();
								 DhDbLog.LogError("CADCOD_CHCADCOD_MATKMAFBS",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" heeft wel CadCode-EIG "+CurCcs.EigItemStr+" maar geen Afbeeldstijl-EIG "+EigMaItemStr);
								}
						 break;
						 case DhDbKlasseEnum.EigItemMatGrsCadCode:
						 	// Popularity above 98, for example 99, may not carry this CadCode; 98
						 	// or below is allowed. The name check below can add a second error for
						 	// the same DO.
						 	if(AW.Populariteit>98) 
						 	 {AantError++;
							  DoIntegerProc=false;
							  string AlgObjStr=AW.MaakAlgObjStr(true,false,true);
							  DhDbLog.LogError("CADCOD_CHCADCOD_MATGRSPOP",DhDbLogSeverity.Severe,
								"DO "+AlgObjStr+" heeft populariteit groter dan "+98.ToString()+" maar heeft toch CadCode-EIG "+CurCcs.EigItemStr);
						  	}
						 	if(AW.Naam==SPECIALE_DO_NAAM) 
						 	 {AantError++;
							  DoIntegerProc=false;
							  string AlgObjStr=AW.MaakAlgObjStrMetType();
							  DhDbLog.LogError("CADCOD_CHCADCOD_MATGRSSPCNM",DhDbLogSeverity.Severe,
								"DO met speciale naam "+AlgObjStr+" heeft toch CadCode-EIG "+CurCcs.EigItemStr);
						 	 }
						 	break;
						 // No class-specific rule applies here; only the value checks below run.
						 case DhDbKlasseEnum.EigItemSpecial: break;
						 default:
							 DhDbLog.LogAssert(false,"CADCOD_CHCADCOD_SWITCHDOT1");
							 break;
						}
					 // Verwerk Value
					 if(DoIntegerProc)
					 	{if(EiRc.Waarde==null)
							{AantError++;
							 string AlgObjStr=AW.MaakAlgObjStrMetType();
							 DhDbLog.LogError("CADCOD_CHCADCOD_NOVALU",DhDbLogSeverity.Severe,
							 	"DO "+AlgObjStr+" heeft CadCode-EIG "+CurCcs.EigItemStr+" zonder waarde");
							}
						 else if(EiRc.Waarde.Length!=CurCcs.AlfabetRow.Length)
							{AantError++;
							 string AlgObjStr=AW.MaakAlgObjStrMetType();
							 DhDbLog.LogError("CADCOD_CHCADCOD_WRDLEN",DhDbLogSeverity.Severe,
							 	"DO "+AlgObjStr+" heeft CadCode-EIG "+CurCcs.EigItemStr+" met waarde [" +EiRc.Waarde+"] met lengte="+EiRc.Waarde.Length.ToString()+" ipv "+CurCcs.AlfabetRow.Length.ToString());
							}
						 else
						 	{bool ChkRecOnd=false;
							 // Test Char by Char of waarde in alfabet zit 
							 for(int AlfIx=0;AlfIx<EiRc.Waarde.Length;AlfIx++)
							 	{CadCodeAlfabet Alf=CurCcs.AlfabetRow[AlfIx];
								 char CurChar=EiRc.Waarde[AlfIx];
								 if(Alf.Char2Nr(CurChar)<0) 
								 	{AantError++;
									 ChkRecOnd=true;
									 string AlgObjStr=AW.MaakAlgObjStrMetType();
									 DhDbLog.LogError("CADCOD_CHCADCOD_ALFCHAR",DhDbLogSeverity.Severe,
									 	"DO "+AlgObjStr+" heeft CadCode-EIG "+CurCcs.EigItemStr+" met waarde [" +EiRc.Waarde+"] met character op plek "+(AlfIx+1).ToString()+" niet toegestaan");
									}
								}
							 // check dat ie niet voorkomt in ControleWaardeHash
							 if(!ChkRecOnd)
							 	{DhDbAlgObjectRec ItmRec;
								 // The first DO to claim a value keeps it in the hash; each later
								 // DO with the same value logs a collision and is not added.
								 if(ControleWaardeHash.TryGetValue(EiRc.Waarde,out ItmRec))
								 	{AantError++;
									 ChkRecOnd=true;
									 string AlgObjStr=AW.MaakAlgObjStrMetType();
									 string EbaStr=ItmRec.MaakAlgObjStrMetType();
									 DhDbLog.LogError("CADCOD_CHCADCOD_BOTSING",DhDbLogSeverity.Severe,
									 	"DOs "+AlgObjStr+" en "+EbaStr+" hebben CadCode-EIG "+CurCcs.EigItemStr+" met gelijke waarde ["+EiRc.Waarde+"]");
									}
								 else ControleWaardeHash.Add(EiRc.Waarde,AW);
								} // if !ChkRecOnd
							} // else
						} // if DoIntegerProc
				 	} // if DotKlasOk
				else if(!GedoogDotKlasOk) 
							{AantError++;
							 string AlgObjStr=AW.MaakAlgObjStrMetType();
							 DhDbLog.LogError("CADCOD_CHCADCOD_DOTERR",DhDbLogSeverity.Severe,
							 	"DO "+AlgObjStr+" zit niet in DOT "+CurCcs.DotKlasEnum.ToString()+GedoogDotKlasEnumStr+" maar heeft toch CadCode-EIG "+CurCcs.EigItemStr);
							}
				} //  if(AW.AlgObjectType==DhDbAlgObjectType.Deelobject)
			 else if(CurCcs.IsEersteDotVoorEigItem)
			 	{if(AW.AlgObjectType==DhDbAlgObjectType.ItemContainerDeelobject)
					{ItmCont_EigAantal++;
					 // The item-container property must stay without a value.
					 if(EiRc.Waarde!=null) 
						{AantError++;
						 string AlgObjStr=AW.MaakAlgObjStrMetType();
						 DhDbLog.LogError("CADCOD_CHCADCOD_ICVAL",DhDbLogSeverity.Severe,
						 	"Itemcontainer "+AlgObjStr+" heeft CadCode-EIG "+CurCcs.EigItemStr+" met waarde ["+EiRc.Waarde+"]");
						}
					} 
				 else
					{AantError++;
					 string AlgObjStr=AW.MaakAlgObjStrMetType();
					 string AlgObjTypeStr=AW.MaakAlgObjTypeStr();
					 DhDbLog.LogError("CADCOD_CHCADCOD_AOTP",DhDbLogSeverity.Severe,
						"AlgObject "+AlgObjStr+" met type="+AlgObjTypeStr+" heeft CadCode-EIG "+CurCcs.EigItemStr);
					}
				} // IsEersteDotVoorEigItem
			} // for alle Eigenschappen
		 // Doe alleen tellingen als dit de eerste DOT is voor dit Item
		 if(CurCcs.IsEersteDotVoorEigItem)
			{if(ItmCont_EigAantal==0) 
				{AantError++;
				 DhDbLog.LogError("CADCOD_CHCADCOD_NOICEIG",DhDbLogSeverity.Severe,
				 	"Er is geen ItemContainer-EIG voor CadCode-EigenschapItem "+CurCcs.EigItemStr);
				}
			 else if(ItmCont_EigAantal>1) 
				{AantError++;
				 DhDbLog.LogError("CADCOD_CHCADCOD_MULTICEIG",DhDbLogSeverity.Severe,
				 	"Er zijn meerdere ItemContainer-EIGs voor CadCode-EigenschapItem "+CurCcs.EigItemStr);
				}
			}
		 // Doorloop alle relaties via KlasseEnAoType
		 DhDbKlasseEnAoTypeRec KlasAoRec=HC.MemDbpManager.KlasseSet.Verzameling[(int)CurCcs.DotKlasEnum].GeefKlasseEnAoTypeRec(AotRec);
		 // The guard skips walking the queue when the class has no objects of this type.
		 if(KlasAoRec.AantalAlgObjecten>0)
		 	{for(DhDbQueueItem Qi=KlasAoRec.QOmvatAlgObjecten.Next;Qi!=Qi.QHead;Qi=Qi.Next)
				{DhDbAlgObjectRec AlgRc=(DhDbAlgObjectRec)Qi.Data;
				 // Only DOs without this property are checked below.
				 if(!AlgRc.OnmarkeerAlsNodig(1))
				 	{switch(CurCcs.DotKlasEnum)
						{case DhDbKlasseEnum.DoMatGrs: 	Eiwk=new DhDbEigenschapKeyRec(AlgRc.Id,CADCOD_MA);
							DhDbEigenschapRec EiMaRec;
							HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(Eiwk,out EiMaRec);
							if(EiMaRec!=null) 	
								{AantError++;
								 string AlgObjStr=AlgRc.MaakAlgObjStrMetType();
								 DhDbLog.LogError("CADCOD_CHCADCOD_MATKMNOEIG",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" heeft wel Afbeeldstijl-EIG "+EigMaItemStr+" maar geen CadCode-EIG "+CurCcs.EigItemStr);
								}
						 break;
						 case DhDbKlasseEnum.EigItemSpecial:
							Eiwk=new DhDbEigenschapKeyRec(AlgRc.Id,CADCOD_IS);
							DhDbEigenschapRec EiIsRec;
							HC.MemDbpManager.EigenschapSet.DHash.TryGetValue(Eiwk,out EiIsRec);
							// A DO without the HeeftCad property needs no CadCode. With it, null
							// is an error, True is an error because the CadCode is missing, False
							// passes and any other text is an error.
							if(EiIsRec==null) break;
							if(EiIsRec.Waarde==null)
								{AantError++;
								 string AlgObjStr=AlgRc.MaakAlgObjStrMetType();
								 DhDbLog.LogError("CADCOD_CHCADCOD_BEDNMNOHPWRD",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" heeft EIG "+EigIsItemStr+" zonder waarde");
								}
						 	else if(EiIsRec.Waarde=="True")
								{AantError++;
								 string AlgObjStr=AlgRc.MaakAlgObjStrMetType();
								 DhDbLog.LogError("CADCOD_CHCADCOD_BEDNMNOEIG",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" zou CadCode-EIG "+CurCcs.EigItemStr+" moeten hebben, want heeft EIG "+EigIsItemStr+" met waarde=True");
						 		}
						 	else if(EiIsRec.Waarde!="False") 
								{AantError++;
								 string AlgObjStr=AlgRc.MaakAlgObjStrMetType();
								 DhDbLog.LogError("CADCOD_CHCADCOD_BEDNMHPWRD",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" heeft EIG "+EigIsItemStr+" met foute waarde ["+EiIsRec.Waarde+"]");
								}
						 break;
						 case DhDbKlasseEnum.EigItemMatGrsCadCode:
							// Example: popularity 50 with name X must have a CadCode, while
							// popularity 99 or the one-space name need none.
							if(AlgRc.Populariteit<=98 && AlgRc.Naam!=SPECIALE_DO_NAAM)
								{AantError++;
								 string AlgObjStr=AlgRc.MaakAlgObjStr(true,false,true);
								 DhDbLog.LogError("CADCOD_CHCADCOD_MATGRSNOEIG",DhDbLogSeverity.Severe,
								 	"DO "+AlgObjStr+" zou CadCode-EIG "+CurCcs.EigItemStr+" moeten hebben, want pop="+AlgRc.Populariteit.ToString()+" en naam=["+AlgRc.Naam+"]");
								}
						 break;
						 default: 
							 DhDbLog.LogAssert(false,"CADCOD_CHCADCOD_SWITCHDOT2");
							 break;
						}
					} // if(!AlgRc.OnmarkeerAlsNodig(1))
				} // for alle DOs
			} // if(KlasAoRec.AantalAlgObjecten>0)
		} // for alle CcsList entries
} //CheckCadCodes
}//class DhDbChCadCode
}//namespace DhDbData.HealthChecks

/*
 * Runs a health check over every filter bouwobject (FBO) and knijpfilter bouwobject (KFBO) in the
 * in-memory database. Each object is sorted into problem lists: empty, has its own opbouw, unused,
 * no knijpobject, no match, redundant DOs or columns, or a duplicate DO set. Each finding adds to
 * the caller's AantError; the lists are then sorted and written to the log.
 * InitialiseerFilterMatchInfoInBots must run before the loop, because the filter-match cursors
 * read the info it prepares per klasse. Global flags can also turn on three SQL scripts in the log
 * directory, and each finding generates statements only when nothing else was flagged for that
 * object.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;

using DorviNo;
using ValleZa;
using DhDbData.Opdrachten;
using DhDbData.MemoryDb;

#endregion

namespace DhDbData.HealthChecks
{
	// XFBO = FBO (FilterBouwobject) of KFBO (KnijpFilterBouwobject)
	// HealthCheck CHECK XFILTERS in OPBOUWs MATCHEN BOuwobjecten
	// controleert of filterbouwobjecten en knijpfilterbouwobjecten op bouwobjecten matchen
	internal class DhDbChXFiltersInOpbMatchenBos
	{
		/// <summary>
		/// Set only by the constructor; the check reaches the in-memory object sets, opbouw
		/// relations and filter-match setup through its MemDbpManager.
		/// </summary>
		internal DhDbOpdrachtHealthCheck HC;

		internal DhDbChXFiltersInOpbMatchenBos(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		/// <summary>
		/// AantError is only ever incremented, never reset, so the caller's running total grows by
		/// one per finding; HcNaam is used only in the script header and footer lines.
		/// </summary>
		internal void CheckXfiltersInOpbouwMatchenBouwobjecten(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			// Totals over both object types, filled after the main loop for the third statistics
			// line.
			int opbm1, opbm2;
			// XFBO's zonder deelobjecten en zonder eigenschappen
			List<DhDbAlgObjectRec> leegLijst = new List<DhDbAlgObjectRec>();
			// XFBO's met een eigen opbouw
			List<DhDbAlgObjectRec> metOpbLijst = new List<DhDbAlgObjectRec>();
			// KFBO's zonder knijpobject
			List<DhDbAlgObjectRec> zonderKnijpObjectLijst = new List<DhDbAlgObjectRec>();
			// XFBO's die niet in een opbouw (of door een KFBO) gebruikt worden
			List<DhDbAlgObjectRec> ongebLijst = new List<DhDbAlgObjectRec>();
			// KFBO's die in meer dan een opbouw gebruikt worden
			List<DhDbAlgObjectRec> meerDanOpbLijst = new List<DhDbAlgObjectRec>();
			// XFBO's zonder match op een bouwobject
			List<DhDbAlgObjectRec> zonderMatchLijst = new List<DhDbAlgObjectRec>();
			// default opbouwrelaties naar XFBO's die op meerdere bouwobjecten matchen
			List<AldeRenOpbouwRelatieRec> opbmltfitLijst = new List<AldeRenOpbouwRelatieRec>();
			// KFBO's zonder eigenschappen die niet knijpen
			List<DhDbAlgObjectRec> zonderEigKnijptLijst = new List<DhDbAlgObjectRec>();
			// KFBO's met DO's die niet in het knijpobject zitten
			List<DhDbAlgObjectRec> overtollDodLijst = new List<DhDbAlgObjectRec>();
			// Keyed by KFBO Id so the report loop can log each object's number of redundant DOs
			// next to its name.
			Dictionary<Guid, int> numOvertolligeDosMap = new Dictionary<Guid, int>();
			// KFBO's met kolommen die gelijk zijn aan die van het knijpobject
			List<DhDbAlgObjectRec> overtollGevuldeColomLijst = new List<DhDbAlgObjectRec>();
			// Keyed by KFBO Id and holding the number of columns that equal the knijpobject's
			// column; such KFBOs are listed but do not add to AantError.
			Dictionary<Guid, int> overtollGevuldeColomMap = new Dictionary<Guid, int>();
			// FBO's met gelijke DO-verzameling
			Hashtable filterstrKnijpGds = new Hashtable();
			// FBO's die niet matchen op enig non-archief-bouwobject
			List<DhDbAlgObjectRec> zonderMatchOpNonArchiefBosLijst = new List<DhDbAlgObjectRec>();
			// Incremented once per FBO whose DO-set key is already present, so three FBOs with the
			// same set give 2.
			int opbotsingen = 0;
			// Scratch list for one column's DO ids, cleared and reused per column.
			List<Guid> xTussenKartRec = new List<Guid>();
			// Concatenation of the sorted per-column id lists of one FBO, cleared per FBO, and the
			// source of its hash key.
			List<Guid> XTheBoREash = new List<Guid>();
			// The order is relied on: index 0 is FBO and index 1 is KFBO, which selects the slot
			// in both counting arrays and in the first statistics line.
			DhDbAlgObjectType[] verierGatIter = new DhDbAlgObjectType[] { DhDbAlgObjectType.FilterBouwobject, DhDbAlgObjectType.KnijpFilterBouwobject };
			// aantal FBOs en KFBOs
			int[] aantFboKfboZonderEigImap = new int[2];
			// aantal FBOs en KFBOs met eigenschappen
			int[] aantFboKfboMetEigImap = new int[2];
			// One cursor instance is passed to every first-index call and every following
			// next-index call, so each walk continues from the state its first call set; the walks
			// never nest.
			DhDbFilterMatch.DhDbFilterMatchFboCursor fitABCommandoOptions = new DhDbFilterMatch.DhDbFilterMatchFboCursor();
			// The three flags are independent; each one opens its own script file and unlocks its
			// own kind of generated statement below.
			bool maakOokScript0 = DorviNo.DhDbGlobals.MAAK_OOK_SQL_SCRIPT_BIJ_HC[0];
			bool maakOokScript1 = DorviNo.DhDbGlobals.MAAK_OOK_SQL_SCRIPT_BIJ_HC[1];
			bool maakOokScript2 = DorviNo.DhDbGlobals.MAAK_OOK_SQL_SCRIPT_BIJ_HC[2];
			// The writers stay null unless their flag is set; the null checks at the end decide
			// which ones get a footer and are closed.
			StreamWriter huppelkeutelSw = null;
			StreamWriter swv = null;
			StreamWriter swt = null;
			DhDbTabel S6 = null;
			DhDbTabel S4 = null;
			DhDbTabel S0 = null;
			// Script 0 needs three tables for its update and two deletes, so it is the only script
			// that loads S6 and S0.
			if (maakOokScript0)
			{
				// Opened with append false, so each run overwrites the previous script;
				// Encoding.Default is the system's ANSI code page.
				huppelkeutelSw = new StreamWriter(
					DhDbFiler.GeefLogDirPad() + "ConfigScript0.sql", false, Encoding.Default);
				huppelkeutelSw.WriteLine("//" + HcNaam + " start:[script voor verwijderen niet-knijpende KFBOs zonder eigenschappen] " + DateTime.Now.ToString("G"));
				S6 = DhDbDataManager.DataModel().Tabellen[15];
				S4 = DhDbDataManager.DataModel().Tabellen[5];
				S0 = DhDbDataManager.DataModel().Tabellen[0];
			}
			if (maakOokScript1)
			{
				swv = new StreamWriter(
					DhDbFiler.GeefLogDirPad() + "ConfigScript1.sql", false, Encoding.Default);
				swv.WriteLine("//" + HcNaam + " start:[script voor verwijderen overtollige kolommen in KFBOs] " + DateTime.Now.ToString("G"));
				// S4 is assigned in each enabled block, so it is set whenever any script that
				// writes to its table is on.
				S4 = DhDbDataManager.DataModel().Tabellen[5];
			}
			if (maakOokScript2)
			{
				swt = new StreamWriter(
					DhDbFiler.GeefLogDirPad() + "ConfigScript2.sql", false, Encoding.Default);
				swt.WriteLine("//" + HcNaam + " start:[script voor toevoegen overtollige kolommen in KFBOs] " + DateTime.Now.ToString("G"));
				S4 = DhDbDataManager.DataModel().Tabellen[5];
			}

			// Must precede the loop: it prepares the per-klasse filter-match info whose
			// FilterMatch and BoList the loop reads.
			HC.MemDbpManager.InitialiseerFilterMatchInfoInBots();
			
			for (int fmit = 0; fmit < verierGatIter.Length; ++fmit)
			{
				DhDbAlgObjectType filterOfKnijpBo = verierGatIter[fmit];
				// The enum value is cast to an int and used directly as the index into the
				// object-type set.
				DhDbAlgObjectTypeRec aot = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)filterOfKnijpBo];
				int aantKlasses = aot.RelatieAoType2KlasseEnAoType.Length;
				for (int l0 = 0; l0 < aantKlasses; l0++)
				{ // for alle KlasseEnAoTypeRecs
					DhDbKlasseEnAoTypeRec kaot = aot.RelatieAoType2KlasseEnAoType[l0];
					// A null queue means this klasse has no objects of this type, and the klasse
					// is skipped.
					DhDbQueueItem hhOmvatAlgObQitem = kaot.QOmvatAlgObjecten;
					if (hhOmvatAlgObQitem != null)
					{
						DhDbKlasseRec kr = kaot.KlasRec;
						DhDbKlasseBotFilterMatchInfo kbfmi = kr.KlasseBotFilterMatchInfo;
						DhDbFilterMatch fm = kbfmi.FilterMatch;

						// The queue is circular: the walk starts at the head's Next and stops on
						// coming back to the head, so an empty queue gives zero passes.
						for (DhDbQueueItem x = hhOmvatAlgObQitem.Next; x != x.QHead; x = x.Next)
						{ // foreach AlgObject
							DhDbAlgObjectRec algObjR = (DhDbAlgObjectRec)x.Data;
							// Tracks whether this object already has a finding or script action;
							// the script steps further down act only while it is still false.
							bool logRegelVatMetGegevens = false;
							bool dezeHeeftEigenschappen = !DhDbQueueItem.IsQHeadNullOfLeeg(algObjR.QOmvatEigenschappen);
							// Counts every object of the type, with or without eigenschappen;
							// those with eigenschappen are counted again in the second array.
							aantFboKfboZonderEigImap[fmit]++;
							if (dezeHeeftEigenschappen)
							{
								aantFboKfboMetEigImap[fmit]++;
								logRegelVatMetGegevens = true;
							}
							bool dezeIsLeeg = IsXfilterLeeg(algObjR);
							// Being empty is an error only without eigenschappen, but an object
							// with eigenschappen still counts as empty for the match checks below.
							if (dezeIsLeeg)
							{
								if (!dezeHeeftEigenschappen)
								{
									AantError++;
									leegLijst.Add(algObjR);
									logRegelVatMetGegevens = true;
								}
							}
							bool dezeHeeftOpbouw = !DhDbQueueItem.IsQHeadNullOfLeeg(algObjR.QOmvatOpbouwItemRelaties);
							if (dezeHeeftOpbouw)
							{
								AantError++;
								metOpbLijst.Add(algObjR);
								logRegelVatMetGegevens = true;
							}
							// Number of opbouw relations that use this object; zero means no
							// opbouw uses it.
							uint aantalInEigRelatie = DhDbQueueItem.TelAantalQItemsInQueue(algObjR.QOmvatOpbouwRelaties);
							bool dezeIsNietMeerDanEenMaalGebruikt = aantalInEigRelatie == 0;
							bool dezeIsOnwerpzaam, filterOfKnijpO;
							// An FBO counts as unused only when no opbouw and no KFBO refer to it;
							// for an FBO filterOfKnijpO is always false, so the no-knijpobject
							// test applies only to KFBOs.
							if (filterOfKnijpBo == DhDbAlgObjectType.FilterBouwobject)
							{ // FilterBouwobject
								bool dezeHeeftGeenKnijpFilters = DhDbQueueItem.IsQHeadNullOfLeeg(algObjR.QOmvatKnijpFilters);
								dezeIsOnwerpzaam = dezeIsNietMeerDanEenMaalGebruikt & dezeHeeftGeenKnijpFilters;
								filterOfKnijpO = false;
							}
							else
							{ // KnijpFilterBouwobject
								dezeIsOnwerpzaam = dezeIsNietMeerDanEenMaalGebruikt;
								filterOfKnijpO = algObjR.QHoortBijKnijpObject == null;
								// Use in more than one opbouw is a finding only for a KFBO; an FBO
								// may be shared.
								if (aantalInEigRelatie > 1)
								{
									AantError++;
									meerDanOpbLijst.Add(algObjR);
									logRegelVatMetGegevens = true;
								}
							}
							if (dezeIsOnwerpzaam)
							{
								AantError++;
								ongebLijst.Add(algObjR);
								logRegelVatMetGegevens = true;
							}
							if (filterOfKnijpO)
							{
								AantError++;
								zonderKnijpObjectLijst.Add(algObjR);
								logRegelVatMetGegevens = true;
							}
							// Matching is skipped for empty objects and for a KFBO without a
							// knijpobject, since neither gives anything to evaluate.
							if (!dezeIsLeeg && !filterOfKnijpO)
							{
								int numMatches;
								if (filterOfKnijpBo == DhDbAlgObjectType.FilterBouwobject)
								{ // filterbouwobjecten
									int NetCtCt = 0;
									numMatches = 0;
									// Walks the indexes of the bouwobjects whose active cell
									// matches this FBO's FilterMatchVolgNr; a negative index ends
									// the walk.
									int cur = fm.GeefEersteBoIndexMetActieveCel(algObjR.FilterMatchVolgNr, fitABCommandoOptions);
									for (; cur >= 0;)
									{ // foreach BO
										DhDbAlgObjectRec boR = kbfmi.BoList.ElementRow[cur];
										int fiX = DhDbMemDbpZoekLib.FilterMatchEvalueerEnTelEbosVoorXfboMetBo(kr, boR, algObjR);
										numMatches += fiX;
										// NetCtCt counts the matched bouwobjects whose
										// Populariteit lies outside 88 to 90 inclusive; for
										// example 89 is not counted and 91 is.
										if (boR.Populariteit < 88 || boR.Populariteit > 90)
										{
											NetCtCt++;
										}
										// Stops as soon as both later tests are settled: more than
										// one match, and at least one counted bouwobject. For
										// example, two matches where the first has Populariteit 50
										// end the walk after the second.
										if (numMatches > 1 && NetCtCt > 0)
											break; 
										cur = fm.GeefVolgendeBoIndexMetActieveCel(fitABCommandoOptions);
									} // foreach BO
									// The walk only breaks after NetCtCt reached at least 1, so a
									// zero here means no counted bouwobject turned up anywhere in
									// the walk.
									if (NetCtCt == 0)
									{
										AantError++;
										zonderMatchOpNonArchiefBosLijst.Add(algObjR);
										logRegelVatMetGegevens = true;
									}
								}
								else
								{ // knijpfilterbouwobjecten
									// The knijpobject is the data at the head of the KFBO's
									// knijpobject queue; filterOfKnijpO being false guarantees
									// this queue is not null.
									DhDbAlgObjectRec fboR = (DhDbAlgObjectRec)algObjR.QHoortBijKnijpObject.QHead.Data;
									if (fboR.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
									{ // knijpobject is een FBO

										// When the knijpobject is itself an FBO, the KFBO is
										// evaluated together with that FBO on each bouwobject the
										// FBO matches, and the walk stops after two matches.
										numMatches = 0;
										int cur = fm.GeefEersteBoIndexMetActieveCel(fboR.FilterMatchVolgNr, fitABCommandoOptions);
										for (; cur >= 0;)
										{
											DhDbAlgObjectRec boR = kbfmi.BoList.ElementRow[cur];
											int fiX = DhDbMemDbpZoekLib.FilterMatchEvalueerEnTelEbosVoorKfboMetFboMetBo(kr, boR, fboR, algObjR);
											numMatches += fiX;
											if (numMatches > 1)
												break;
											cur = fm.GeefVolgendeBoIndexMetActieveCel(fitABCommandoOptions);
										}
									}
									else
									{ // knijpobject is een gewoon bouwobject
										// An ordinary bouwobject as knijpobject is a single
										// candidate, so the KFBO is evaluated against it alone.
										numMatches = DhDbMemDbpZoekLib.FilterMatchEvalueerEnTelEbosVoorXfboMetBo(kr, fboR, algObjR);
									}
								}
								// For a KFBO, zero matches means it filters its knijpobject down
								// to nothing.
								if (numMatches == 0)
								{
									AantError++;
									zonderMatchLijst.Add(algObjR);
									logRegelVatMetGegevens = true;
								}
								// An object that matches more than one bouwobject is flagged for
								// each default opbouw relation that uses it; non-default relations
								// are accepted.
								if (numMatches > 1 && aantalInEigRelatie > 0)
								{
									for (DhDbQueueItem xi = algObjR.QOmvatOpbouwRelaties.Next; xi != xi.QHead; xi = xi.Next)
									{ // foreach Relatie
										AldeRenOpbouwRelatieRec opbrel = (AldeRenOpbouwRelatieRec)xi.Data;
										// Asserts that the item behind the relation's opbouw item
										// relation has the Opbouw item type.
										DorviNo.DhDbLog.LogAssert((((DhDbItemRec)((DhDbOpbouwItemRelatieRec)opbrel.QHoortBijOpbouwItemRelatie.QHead.Data).QHoortBijItem.QHead.Data).ItemType == DhDbItemType.Opbouw), "CHXFIOMB_CHXFIOMB_NOTOPBITM");
										if (opbrel.IsDefault)
										{
											AantError++;
											opbmltfitLijst.Add(opbrel);
											logRegelVatMetGegevens = true;
										}
									} // foreach Relatie
								}
							}

							// Compares the KFBO column by column with its knijpobject to decide
							// whether it restricts anything and whether it holds DOs the
							// knijpobject lacks.
							if (algObjR.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject && !dezeIsLeeg && !filterOfKnijpO)
							{
								// controle of de KFBO nodeloos is (knijpt niet) of overtollige DO's heeft
								DhDbAlgObjectRec kfboR = algObjR;
								DhDbAlgObjectRec fboR = (DhDbAlgObjectRec)kfboR.QHoortBijKnijpObject.QHead.Data;
								int numOvertolligeDos = 0;
								int numVolledigeKoloms = 0;
								int numOnvolledigeKoloms = 0;
								// isVolledig is allocated only when script 1 is on, and it is
								// written and read only under that same flag.
								bool[] isVolledig = null;
								DhDbKlasseRec botR = null;
								if (maakOokScript1 | maakOokScript2)
								{
									if (maakOokScript1)
									{
										isVolledig = new bool[kfboR.DeelobjectItemRelatieRow.Length];
									}
									// botR is needed only to look up each column's deelobject item
									// for the script statements.
									botR = kfboR.GeefBot(true);
								}
								// Starts true when the KFBO has eigenschappen, so such a KFBO
								// never counts as not restricting and never reaches script 0.
								bool heeftTenminsteEenKolomVangeleegdeEig = dezeHeeftEigenschappen;
								// Both rows are read at the same position ppp, so the
								// knijpobject's row must line up column for column with the KFBO's
								// row.
								for (int ppp = 0; ppp < kfboR.DeelobjectItemRelatieRow.Length; ppp++)
								{ // foreach kolom
									DhDbDeelobjectItemRelatieRec kfboDovItInfo = kfboR.DeelobjectItemRelatieRow[ppp];
									DhDbDeelobjectItemRelatieRec fboDovItInfo = fboR.DeelobjectItemRelatieRow[ppp];
									// An empty KFBO column restricts nothing and counts as
									// incomplete; script 2 can later fill it from the knijpobject.
									if (kfboDovItInfo == null)
									{
										++numOnvolledigeKoloms;
										continue;
									}
									DorviNo.DhDbLog.LogAssert((kfboDovItInfo.QDeelobjectRelatieMemberSet.Count != 0), "CHXFIOMB_CHXFIOMB_LEEGDOIR1");
									// A filled KFBO column against an empty knijpobject column
									// restricts when the knijpobject is an FBO; against an
									// ordinary bouwobject, all of that column's DOs are redundant.
									if (fboDovItInfo == null)
									{
										if (fboR.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
										{
											heeftTenminsteEenKolomVangeleegdeEig = true;
										}
										else
										{
											numOvertolligeDos += kfboDovItInfo.QDeelobjectRelatieMemberSet.Count;
										}
									}
									else
									{
										DorviNo.DhDbLog.LogAssert((fboDovItInfo.QDeelobjectRelatieMemberSet.Count != 0), "CHXFIOMB_CHXFIOMB_LEEGDOIR2");
										int xTussenResLisC = 0, resLisC = 0;
										// Bit 128 is set on the knijpobject's DOs, the KFBO's DOs
										// are split into marked and unmarked, and the bit is
										// cleared again so no mark reaches the next column.
										for (int pp = 0; pp < fboDovItInfo.QDeelobjectRelatieMemberSet.Count; pp++)
										{ // markeer de DO's van het knijpobject
											DhDbAlgObjectRec tdAlgObjRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)fboDovItInfo.QDeelobjectRelatieMemberSet.MemberRow[pp]).QHoortBijDeelobject.QHead.Data;
											tdAlgObjRec.Markeer(128u);
										}
										for (int pp = 0; pp < kfboDovItInfo.QDeelobjectRelatieMemberSet.Count; pp++)
										{ // tel gemarkeerde en ongemarkeerde DO's van de KFBO
											if ((((DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)kfboDovItInfo.QDeelobjectRelatieMemberSet.MemberRow[pp]).QHoortBijDeelobject.QHead.Data).Mark & 128u) != 0)
											{
												xTussenResLisC++;
											}
											else
											{
												resLisC++;
											}
										}
										// For example, knijpobject {a,b,c} and KFBO {a,d} give 1
										// marked and 1 unmarked, so one DO is redundant and, since
										// 3 is not 1, the column restricts.
										numOvertolligeDos += resLisC;
										for (int pp = 0; pp < fboDovItInfo.QDeelobjectRelatieMemberSet.Count; pp++)
										{ // verwijder de markering weer
											DhDbAlgObjectRec tdAlgObjRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)fboDovItInfo.QDeelobjectRelatieMemberSet.MemberRow[pp]).QHoortBijDeelobject.QHead.Data;
											tdAlgObjRec.OnMarkeer(128u);
										}
										// All of the knijpobject's DOs are also in the KFBO
										// column; the column is complete only when it has no extra
										// DOs either, as with {a,b} against {a,b}.
										if (fboDovItInfo.QDeelobjectRelatieMemberSet.Count == xTussenResLisC)
										{ // kolom gelijk aan die van het knijpobject
											if (resLisC == 0)
											{
												++numVolledigeKoloms;
												if (maakOokScript1)
												{
													isVolledig[ppp] = true;
												}
											}
										}
										else
										{ // kolom knijpt
											// If the counts differ, the KFBO column must cover
											// fewer of the knijpobject's DOs than the knijpobject
											// has.
											DorviNo.DhDbLog.LogAssert((fboDovItInfo.QDeelobjectRelatieMemberSet.Count > xTussenResLisC), "CHXFIOMB_CHXFIOMB_AANTERR");
											heeftTenminsteEenKolomVangeleegdeEig = true;
										}
									}
								} // foreach kolom
								// With no eigenschappen and no restricting column, the KFBO lets
								// everything through; this finding does not set
								// logRegelVatMetGegevens, so script 0 can still act on it.
								if (!heeftTenminsteEenKolomVangeleegdeEig)
								{
									AantError++;
									zonderEigKnijptLijst.Add(kfboR);
								}
								if (numOvertolligeDos > 0)
								{
									AantError++;
									overtollDodLijst.Add(kfboR);
									numOvertolligeDosMap.Add(kfboR.Id, numOvertolligeDos);
									logRegelVatMetGegevens = true;
								}
								// Script 2 applies only to a KFBO on an ordinary bouwobject with
								// empty columns and no other finding. For each empty column it
								// inserts one row per knijpobject DO, copying that column into the
								// KFBO.
								if (maakOokScript2 && numOnvolledigeKoloms > 0 && !logRegelVatMetGegevens && fboR.AlgObjectType != DhDbAlgObjectType.FilterBouwobject)
								{
									for (int ppp = 0; ppp < kfboR.DeelobjectItemRelatieRow.Length; ppp++)
									{ // foreach kolom
										DhDbDeelobjectItemRelatieRec kfboDovItInfo = kfboR.DeelobjectItemRelatieRow[ppp];
										DhDbDeelobjectItemRelatieRec fboDovItInfo = fboR.DeelobjectItemRelatieRow[ppp];
										if (kfboDovItInfo == null && fboDovItInfo != null)
										{
											for (int pp = 0; pp < fboDovItInfo.QDeelobjectRelatieMemberSet.Count; pp++)
											{ // foreach deelobject van het knijpobject
												DhDbAlgObjectRec dao = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)fboDovItInfo.QDeelobjectRelatieMemberSet.MemberRow[pp]).QHoortBijDeelobject.QHead.Data;
												DhDbItemRec deelObjTK = botR.OmvatDeelobjectKlassen[ppp].DeelobjectItem;
												// Each Guid is written between braces inside the
												// quoted value.
												String queryStr = "insert into " + S4.Naam + " values('{" + kfboR.Id.ToString() + "}','{" + deelObjTK.Id.ToString() + "}','{" + dao.Id.ToString() + "}');";
												swt.WriteLine(queryStr);
											} // foreach deelobject van het knijpobject
										}
									} // foreach kolom

									// Marked as handled, so scripts 1 and 0 below skip this KFBO.
									logRegelVatMetGegevens = true;
								}
								// Columns equal to the knijpobject's are redundant only when some
								// other column or the eigenschappen still restrict and no DO is
								// redundant; this is reported but adds nothing to AantError.
								if (numVolledigeKoloms > 0 & heeftTenminsteEenKolomVangeleegdeEig && numOvertolligeDos == 0)
								{
									overtollGevuldeColomLijst.Add(kfboR);
									overtollGevuldeColomMap.Add(kfboR.Id, numVolledigeKoloms);

									if (maakOokScript1 && !logRegelVatMetGegevens)
									{
										// Deletes the KFBO's rows for each complete column,
										// turning those columns empty.
										for (int ppp = 0; ppp < isVolledig.Length; ppp++)
										{
											if (isVolledig[ppp])
											{
												DhDbItemRec deelObjTK = botR.OmvatDeelobjectKlassen[ppp].DeelobjectItem;
												String queryStr = "delete from " + S4.Naam + " where bouwobjectid='{" + kfboR.Id.ToString() + "}' and deelobjectitemid='{" + deelObjTK.Id.ToString() + "}';";
												swv.WriteLine(queryStr);
											}
										}
									}
									logRegelVatMetGegevens = true;
								} 
								if (maakOokScript0 && !logRegelVatMetGegevens && !heeftTenminsteEenKolomVangeleegdeEig)
								{
									// An unused KFBO already set logRegelVatMetGegevens, so
									// reaching this line means at least one opbouw relation exists
									// and Next.Data is its first.
									AldeRenOpbouwRelatieRec opbr = (AldeRenOpbouwRelatieRec)kfboR.QOmvatOpbouwRelaties.Next.Data;
									AldeRenOpbouwRelatieKeyRec opbrk = new AldeRenOpbouwRelatieKeyRec(opbr.BovenObjectId, opbr.OpbouwItemId, fboR.Id);
									// The relation is re-pointed at the knijpobject only if no
									// relation with that key exists yet; otherwise no statements
									// are written for this KFBO.
									if (!HC.MemDbpManager.OpbouwRelatieSet.DHash.ContainsKey(opbrk))
									{
										String queryStr = "update " + S6.Naam + " set onderbouwobjectid='{" + fboR.Id.ToString() + "}' where bovenobjectid='{" + opbr.BovenObjectId.ToString() + "}' and opbouwitemid='{" + opbr.OpbouwItemId.ToString() + "}' and onderbouwobjectid='{" + opbr.OnderBouwobjectId.ToString() + "}';";
										huppelkeutelSw.WriteLine(queryStr);
										// After the re-pointing, the KFBO's column rows and then
										// its own row are deleted.
										queryStr = "delete from " + S4.Naam + " where bouwobjectid='{" + kfboR.Id.ToString() + "}';";
										huppelkeutelSw.WriteLine(queryStr);
										queryStr = "delete from " + S0.Naam + " where id='{" + kfboR.Id.ToString() + "}';";
										huppelkeutelSw.WriteLine(queryStr);
									}
								}
							}
							// Builds a key from the FBO's DOs: within each non-null column the ids
							// are sorted and then appended in column order. Sorting makes the key
							// independent of member order within a column.
							if (algObjR.AlgObjectType == DhDbAlgObjectType.FilterBouwobject && !dezeIsLeeg)
							{
								// zoek FBO's met dezelfde DO-verzameling
								DhDbAlgObjectRec filArtR = algObjR;
								XTheBoREash.Clear();
								for (int cs = 0; cs < filArtR.DeelobjectItemRelatieRow.Length; cs++)
								{ // foreach kolom
									DhDbDeelobjectItemRelatieRec filArtDor = filArtR.DeelobjectItemRelatieRow[cs];
									if (filArtDor != null)
									{
										xTussenKartRec.Clear();
										for (int cc = 0; cc < filArtDor.QDeelobjectRelatieMemberSet.Count; cc++)
										{ // foreach DO
											DhDbAlgObjectRec doR = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)filArtDor.QDeelobjectRelatieMemberSet.MemberRow[cc]).QHoortBijDeelobject.QHead.Data;
											xTussenKartRec.Add(doR.Id);
										} // foreach DO
										xTussenKartRec.Sort();
										XTheBoREash.AddRange(xTussenKartRec);
									}
								} // foreach kolom
								DorviNo.DhDbGuidsHashRecord gekz = new DorviNo.DhDbGuidsHashRecord(XTheBoREash.ToArray());
								object gnk5 = filterstrKnijpGds[gekz];
								// The first FBO is stored as a single record, and a second one
								// turns the entry into a list. An FBO with eigenschappen is
								// appended; one without goes to the front, and the previous front
								// moves to the end.
								if (gnk5 == null)
								{
									filterstrKnijpGds.Add(gekz, filArtR);
								}
								else if (gnk5 is DhDbAlgObjectRec)
								{
									// For example, A with eigenschappen, then B without, then C
									// with, give [A], then [B, A], then [B, A, C].
									opbotsingen++;
									DhDbAlgObjectRec kmk5 = (DhDbAlgObjectRec)gnk5;
									List<DhDbAlgObjectRec> mutlik5 = new List<DhDbAlgObjectRec>(2);
									if (dezeHeeftEigenschappen)
									{
										mutlik5.Add(kmk5);
										mutlik5.Add(filArtR);
									}
									else
									{
										mutlik5.Add(filArtR);
										mutlik5.Add(kmk5);
									}
									filterstrKnijpGds[gekz] = mutlik5;
								}
								else if (gnk5 is List<DhDbAlgObjectRec>)
								{
									opbotsingen++;
									List<DhDbAlgObjectRec> collk6 = (List<DhDbAlgObjectRec>)gnk5;
									if (dezeHeeftEigenschappen)
									{
										collk6.Add(filArtR);
									}
									else
									{
										DhDbAlgObjectRec eersteR = collk6[0];
										collk6[0] = filArtR;
										collk6.Add(eersteR);
									}
								}
								else
								{
									// Any value other than a record or a list is unexpected.
									DorviNo.DhDbLog.LogAssert(false, "CHXFIOMB_CHXFIOMB_HASHVALTP");
								}
							}

						} // foreach AlgObject
					}
				} // for alle KlasseEnAoTypeRecs
			}

			// statistiek
			opbm1 = 0;
			opbm2 = 0;
			for (int x = 0; x < verierGatIter.Length; x++)
			{
				opbm1 += aantFboKfboZonderEigImap[x];
				opbm2 += aantFboKfboMetEigImap[x];
			}
			// Index 0 holds the FBO counts and index 1 the KFBO counts, following the order of
			// verierGatIter.
			DorviNo.DhDbLog.LogTrace("CHXFIOMB_CHXFIOMB_STAT1", DhDbLogSeverity.Major, "#FBO=" + aantFboKfboZonderEigImap[0] + " (met EIGs=" + aantFboKfboMetEigImap[0] + "),#KFBO=" + aantFboKfboZonderEigImap[1] + " (met EIGs=" + aantFboKfboMetEigImap[1] + "),total="+opbm1+" (met EIGs="+opbm2+")");
			DorviNo.DhDbLog.LogTrace("CHXFIOMB_CHXFIOMB_STAT2", DhDbLogSeverity.Major, ",#LeegZonderEigs=" + leegLijst.Count + ",#MetOpbouw=" + metOpbLijst.Count + ",#Ongebruikt=" + ongebLijst.Count + ",#KfboMultiGebruikt=" + meerDanOpbLijst.Count + ",#KfboZonderKnijpObject=" + zonderKnijpObjectLijst.Count + ",#ZonderMatch=" + zonderMatchLijst.Count + ",#FboZonderMatchOpNonArchiefBo=" + zonderMatchOpNonArchiefBosLijst.Count);
			DorviNo.DhDbLog.LogTrace("CHXFIOMB_CHXFIOMB_STAT3", DhDbLogSeverity.Major, ",#DefaultOpbouwNaarMeerdereEbos=" + opbmltfitLijst.Count + ",#KfboDieNietKnijpenZonderEigs=" + zonderEigKnijptLijst.Count + ",#KfboMetOvertolligeDos=" + overtollDodLijst.Count + ",#KfboMetOvertolligGevuldeKolommen=" + overtollGevuldeColomLijst.Count + ",#FboBotsingen (evt. met EIGs)=" + opbotsingen);
			// Sorting on type abbreviation and name gives a fixed log order, whatever order the
			// queues were walked in.
			leegLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			metOpbLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			ongebLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			meerDanOpbLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			zonderKnijpObjectLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			zonderMatchLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			opbmltfitLijst.Sort(AldeRenOpbouwRelatieRec.CompareOpbouwRelatieRecsOpKey);
			zonderEigKnijptLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			overtollDodLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			overtollGevuldeColomLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			zonderMatchOpNonArchiefBosLijst.Sort(DhDbAlgObjectRec.CompareAlgObjectsOpDotAfkoEnNaam);
			for (int t = 0; t < leegLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec lR = leegLijst[t];
				String fboAfkoNaamR = lR.MaakAlgObjStrMetType();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBOLEEG", DhDbLogSeverity.Minor, fboAfkoNaamR + " is leeg (heeft geen deelobjecten en eigenschappen)");
			}
			for (int t = 0; t < metOpbLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec moR = metOpbLijst[t];
				String fboAfkoNaamR = moR.MaakAlgObjStrMetType();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBOMTOIR", DhDbLogSeverity.Minor, fboAfkoNaamR + " heeft eigen opbouw");
			}
			for (int t = 0; t < ongebLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec ongR = ongebLijst[t];
				String fboAfkoNaamR = ongR.MaakAlgObjStrMetType();
				// The two messages differ because an FBO can also be in use through a KFBO, while
				// a KFBO can only be in use through an opbouw.
				if (ongR.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
				{
					DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBOUNUSD1", DhDbLogSeverity.Minor, fboAfkoNaamR + " is niet in gebruik in opbouw of door KFBO");
				}
				else
				{
					DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBOUNUSD2", DhDbLogSeverity.Minor, fboAfkoNaamR + " is niet in gebruik in opbouw");
				}
			}
			for (int t = 0; t < meerDanOpbLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec medR = meerDanOpbLijst[t];
				String fboAfkoNaamR = medR.MaakAlgObjStrMetType();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_KFBOMUUSD", DhDbLogSeverity.Minor, "KFBO" + fboAfkoNaamR + " is in gebruik in meerdere opbouws");
			}
			for (int t = 0; t < zonderKnijpObjectLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec zknR = zonderKnijpObjectLijst[t];
				String fboAfkoNaamR = zknR.MaakAlgObjStrMetType();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_KFBONOKNOBJ", DhDbLogSeverity.Minor, "KFBO" + fboAfkoNaamR + " heeft geen knijpobject");
			}
			for (int t = 0; t < zonderMatchLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec zmR = zonderMatchLijst[t];
				String fboAfkoNaamR = zmR.MaakAlgObjStrMetType();
				if (zmR.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
				{
					DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBONOMATCH1", DhDbLogSeverity.Minor, fboAfkoNaamR + " heeft geen match op enig bouwobject met pop<=" + 91);
				}
				else
				{
					DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_XFBONOMATCH2", DhDbLogSeverity.Minor, fboAfkoNaamR + " heeft geen match op zijn knijpobject (knijpt hem leeg)");
				}
			}
			for (int t = 0; t < opbmltfitLijst.Count; t++)
			{ // foreach DhDbOpbouwRelatieRec
				AldeRenOpbouwRelatieRec opbrR = opbmltfitLijst[t];
				// The opbouw item relation leads to both the bovenobject and the opbouw item named
				// in the message.
				DhDbOpbouwItemRelatieRec opbirR = (DhDbOpbouwItemRelatieRec)opbrR.QHoortBijOpbouwItemRelatie.QHead.Data;
				String xfboZonderTiAfNaamR = ((DhDbAlgObjectRec)opbrR.QHoortBijOnderBouwobject.QHead.Data).MaakAlgObjStrMetType();
				String boAfNaamR = ((DhDbAlgObjectRec)opbirR.QHoortBijBovenObject.QHead.Data).MaakAlgObjStrMetType();
				String ibNaamR = ((DhDbItemRec)opbirR.QHoortBijItem.QHead.Data).MaakItemStr();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_DFLTOPBMLTFIT", DhDbLogSeverity.Minor, "" + xfboZonderTiAfNaamR + " matcht op meerdere EBO's maar wordt gebruikt in default opbouw " + ibNaamR + " van " + boAfNaamR);
			}
			for (int t = 0; t < zonderEigKnijptLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec zekR = zonderEigKnijptLijst[t];
				String kfboAfNaamR = zekR.MaakAlgObjStrMetType();
				String algObjTypNaamR = ((DhDbAlgObjectRec)zekR.QHoortBijKnijpObject.QHead.Data).MaakAlgObjTypeStr();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_KFBONTKNP", DhDbLogSeverity.Minor, "KFBO" + kfboAfNaamR + " zonder eigenschappen knijpt niet op " + algObjTypNaamR);
			}
			for (int t = 0; t < overtollDodLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec zoR = overtollDodLijst[t];
				String kfboAfNaamR = zoR.MaakAlgObjStrMetType();
				String algObjTypNaamR = ((DhDbAlgObjectRec)zoR.QHoortBijKnijpObject.QHead.Data).MaakAlgObjTypeStr();
				// The count was stored under the same Id when the KFBO was added to the list.
				int numOvertolligeDos = numOvertolligeDosMap[zoR.Id];
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_KFBODOOVTLG", DhDbLogSeverity.Minor, "KFBO" + kfboAfNaamR + " heeft " + numOvertolligeDos + " overtollige DO's bij knijpen op " + algObjTypNaamR);
			}
			// Hashtable enumeration order is unspecified, so these messages can come out in a
			// different order from run to run.
			foreach (DictionaryEntry deRec in filterstrKnijpGds)
			{ // foreach DO-verzameling
				if (deRec.Value is List<DhDbAlgObjectRec>)
				{
					List<DhDbAlgObjectRec> gResolutionList = (List<DhDbAlgObjectRec>)deRec.Value;
					DhDbAlgObjectRec gAlgObjRec = gResolutionList[0];
					// Because FBOs without eigenschappen are put at the front, index 0 lacks
					// eigenschappen whenever any member of the list does.
					bool skipsHasProperty = !DhDbQueueItem.IsQHeadNullOfLeeg(gAlgObjRec.QOmvatEigenschappen);
					String gxstr = skipsHasProperty ? "met" : "zonder";
					String gAfNaamstr = gAlgObjRec.MaakAlgObjStrMetType();
					// Each other member is compared with the first one: only a pair where both
					// lack eigenschappen is an error that counts in AantError, and any other pair
					// is logged as a warning.
					for (int h5 = 1; h5 < gResolutionList.Count; h5++)
					{ // foreach botsende FBO
						DhDbAlgObjectRec gguAlgObjRec = gResolutionList[h5];
						bool hasProperty = !DhDbQueueItem.IsQHeadNullOfLeeg(gguAlgObjRec.QOmvatEigenschappen);
						String hasPropertyStr = hasProperty ? "met" : "zonder";
						String gguAfNaamstr = gguAlgObjRec.MaakAlgObjStrMetType();
						String statement = "FBO " + gxstr + " EIGs " + gAfNaamstr + " heeft dezelfde DO-verzameling als FBO " + hasPropertyStr + " EIGs " + gguAfNaamstr;
						if (hasProperty || skipsHasProperty)
						{
							DorviNo.DhDbLog.LogWarning("CHXFIOMB_CHXFIOMB_FBOBOTSWR", DhDbLogSeverity.Anomaly, statement);
						}
						else
						{
							AantError++;
							DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_FBOBOTSRR", DhDbLogSeverity.Minor, statement);
						}
					} // foreach botsende FBO
				}
			} // foreach DO-verzameling
			for (int t = 0; t < zonderMatchOpNonArchiefBosLijst.Count; t++)
			{ // foreach DhDbAlgObjectRec
				DhDbAlgObjectRec zmR = zonderMatchOpNonArchiefBosLijst[t];
				String xfboAfNaamR = zmR.MaakAlgObjStrMetType();
				DorviNo.DhDbLog.LogError("CHXFIOMB_CHXFIOMB_FBOMTCHARCH", DhDbLogSeverity.Minor, "FBO " + xfboAfNaamR + " heeft geen match op enig non-archief-bouwobject");
			}
			// Only the writers that were opened get a footer line and are closed.
			if (huppelkeutelSw != null)
			{ // einde script
				huppelkeutelSw.WriteLine("//" + HcNaam + " einde:[script voor verwijderen niet-knijpende KFBOs zonder eigenschappen] " + DateTime.Now.ToString("G"));
				huppelkeutelSw.Close();
			}
			if (swv != null)
			{ // einde script
				swv.WriteLine("//" + HcNaam + " einde:[script voor verwijderen overtollige kolommen in KFBOs] " + DateTime.Now.ToString("G"));
				swv.Close();
			}
			if (swt != null)
			{ // einde script
				swt.WriteLine("//" + HcNaam + " einde:[script voor toevoegen overtollige kolommen in KFBOs] " + DateTime.Now.ToString("G"));
				swt.Close();
			}
		}

		/// <summary>
		/// Returns true when the object has no deelobject item relations, or when every column is
		/// null or has no members; the first filled column returns false.
		/// </summary>
		private bool IsXfilterLeeg(DhDbAlgObjectRec XfboRec)
		{
			DorviNo.DhDbLog.LogAssert((XfboRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject
				|| XfboRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject), "CHXFIOMB_ISXFBOLG_NOTFBO");
			bool isLeeg;
			// A zero count answers at once without walking the row.
			if (XfboRec.AantalDeelobjectItemRelaties == 0)
			{
				isLeeg = true;
			}
			else
			{
				isLeeg = true;
				for (int k = 0; k < XfboRec.DeelobjectItemRelatieRow.Length; k++)
				{
					DhDbDeelobjectItemRelatieRec dirRec = XfboRec.DeelobjectItemRelatieRow[k];
					if (dirRec != null && dirRec.QDeelobjectRelatieMemberSet.Count != 0)
					{
						isLeeg = false;
						break;
					}
				}
			}
			return isLeeg;
		}

	} // class DhDbChXFiltersInOpbMatchenBos
} // namespace ElteLin.HealthChecks

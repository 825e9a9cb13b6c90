/*
 * Decides which evaluation cache one graph node gets: a cold cache with one entry per input-choice
 * combination (KC1), a grouped cold cache with one entry per group combination (KC2), a Warm
 * marking, or NoCache. It collects input info from the parent edges, may append a typology input,
 * sizes KC1 as combinations × MogelijkeWaardenTest bits and rounds that up to bytes, and checks
 * each cache against the GraphSettings mode flags and size limits. If allowed, an input-group
 * analysis merges choices into groups, KC2 is built over those groups, and a seeded sample test
 * checks that choices within one group give the same value. It then sets Node.EvalNodeCacheType,
 * stores the groups per input, marks the parent edges and writes a report into
 * Node.CachingInfoStr. InputGroepenInfoList and OuderNodeWaarden are scratch lists owned by the
 * caller: they must be empty on entry and are cleared at the end in most cases.
 */
using System;
using System.Collections.Generic;

using DorviNo;
using AldeRenLog = DorviNo.DhDbLog;
using AldeRenLogSeverity = DorviNo.DhDbLogSeverity;
using AldeRenTools = DorviNo.DhDbTools;
using AldeRenException = DorviNo.DhDbException;

namespace ElriTra
{
	public partial class WcGrGraph
	{
		/// <summary>
		/// Maakt een input-eval-cache van een node uit de opgegeven andere info.
		/// </summary>
		/// <param name="Node">De node waarvan de input-eval-cache vervangen moet worden.</param>
		/// <param name="ErIsOudeKoudeCache">Geeft aan of er een oude input-eval-cache is die vervangen moet worden.</param>
		/// <param name="InputGroepenInfoList">Per input-edge van de opgegeven node een info-object.</param>
		/// <param name="OuderNodeWaarden">De huidige ouder-node-waarden (dit kan gedurende de looptijd van de methode
		/// wat gemuteerd worden).</param>
		/// <param name="SollKc2Size">Opgeleverd wordt de berekende sollcachesizes2.</param>
		private void VulEvalNodeKoudCacheVanNode(
			WcGrGraphNode Node,
			bool ErIsOudeKoudeCache,
			List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
			List<WcGrNodeInputWaarde> OuderNodeWaarden,
			out ulong SollKc2Size
		)
		{
			#region Pre-conditions

			//	Bij Root is het normaal als OuderNodeWaarden==null OF leeg is,
			//	bij andere Nodes is er vaak al een ouder-node-waarden-list aangemaakt op dit moment.
			if (Node.IsRoot) {
				// Root nodes have no parent edges, so their list may be null. Other nodes must
				// pass an existing empty list, because VerzamelInfoVanOuderEdges fills it below.
				AldeRenLog.LogAssert(OuderNodeWaarden == null || OuderNodeWaarden.Count == 0, "WG_GR_G_VLEVNKCAVN_OUDWRDEMP1");
			} else {
				AldeRenLog.LogAssert(OuderNodeWaarden != null && OuderNodeWaarden.Count == 0, "WG_GR_G_VLEVNKCAVN_OUDWRDEMP2");
			}
			// Entries are appended in a fixed order, parent-edge inputs first and the typology
			// input last. Each entry's position is the input index used by CachingInfoArray,
			// AantalGroepenRow and InputGroepenInfo, so the list must start empty.
			AldeRenLog.LogAssert(InputGroepenInfoList != null && InputGroepenInfoList.Count == 0, "WG_GR_G_VLEVNKCAVN_INPGRPINFEMP");

			#endregion // Pre-conditions


			//	Deze variable levert de berekende kc2-size op (eventueel bij
			//	overflow anders het geval).
			SollKc2Size = ulong.MaxValue - 2;


			// Set to 0 in both branches below; the sample test passes it by ref to
			// ZetEvalInputWaarde when it evaluates through the application layer.
			byte Kc1_EigenDefVoorNode;
			bool IsSkipbareTypologie;
			byte MogelijkeWaardenTest;
			// MogelijkeWaardenTest is the number of bits per cache entry: KC1 bits are
			// InputCombiConfigs × MogelijkeWaardenTest, and every cache read passes it as the
			// entry width.
			VerzamelNodeInfo(Node.ApplicNode, out IsSkipbareTypologie, out MogelijkeWaardenTest);

			#region Bepaal Kc1InputOffset

			// Report fragment that is only written into the Klassiek report.
			string NodeCombiInfo = null;
			// A root node skips this step, so its input list starts empty and can only gain the
			// typology input.
			if (!Node.IsRoot)
			{
				//	Verzamel informatie over de groepen van de outer-edges.
				VerzamelInfoVanOuderEdges(Node, InputGroepenInfoList, OuderNodeWaarden, out NodeCombiInfo);
			}
			// Position of the typology input in InputGroepenInfoList, or -1 when the node has
			// none.
			int Kc1TypologieInputIndex;
			if (IsSkipbareTypologie) {
				//	Voeg een speciale input toe voor de typologie.
				InputGroepenInfoList.Add(new WcGrInputGroepenInfoVoorEval(AantalTypologieen, null,
					WcGrBuurRelatie.eWcGrBuurMan.Eigen, 0));

				Kc1_EigenDefVoorNode = 0;
				// The typology input is appended last, so with three parent-edge inputs it gets
				// index 3.
				Kc1TypologieInputIndex = InputGroepenInfoList.Count - 1;
				// A root node has no fragment from its parent edges, so it gets a complete "[T]".
				// Otherwise the fragment from VerzamelInfoVanOuderEdges is extended and closed
				// here.
				if (NodeCombiInfo == null) {
					NodeCombiInfo = "[T]";
				} else {
					NodeCombiInfo += "xT]";
				}
			}
			else
			{
				Kc1_EigenDefVoorNode = 0;
				// SorteerInputGroepenInfoList is only indexed with this value when
				// IsSkipbareTypologie holds, so -1 is never used as an index in this method.
				Kc1TypologieInputIndex = (-1);  // Deze kleine waarde mag niet gebruikt worden.

				if (NodeCombiInfo == null) {
					NodeCombiInfo = "[-]";
				} else {
					NodeCombiInfo += "]";
				}
			}

			#endregion // Bepaal Kc1InputOffset

			// Taken after the typology input was appended, so the count includes it.
			int TotaalAantalInputs = InputGroepenInfoList.Count;

			#region Bepaal aantal kc1- en kc2-caches die genereerbaar zijn

			//	Bepaal aan de hand van de modus-instelling eerst welke
			//	cache-types momenteel toegestaan zijn.
			bool MagLokaleKc1MaakInModus = ((GraphSettings.CACHING_WERK_MODUS & eWcGrCachingWerkModus.MaakKc1) != 0) || Node.IsRoot;
			// Analysis and KC2 are opt-in through the mode flags, while a root node always gets
			// KC1 permission.
			bool MagInputgroepenAnalyseInModus = (GraphSettings.CACHING_WERK_MODUS & eWcGrCachingWerkModus.DoeAnalyse) != 0;
			// KC2 is indexed by group combinations, so it also needs the analysis and at least one
			// input.
			bool MagLokaleKc2MaakInModus = ((GraphSettings.CACHING_WERK_MODUS & eWcGrCachingWerkModus.MaakKc2) != 0) && MagInputgroepenAnalyseInModus && (InputGroepenInfoList.Count > 0);

			// Set once an analysis with one or more inputs has assigned groups. It controls the
			// Gegroepeerd flag, the stored group arrays, the sample test and several report
			// fields.
			bool SplitsingInAnalyse = false;
			bool SteekproefTestGedaan = false;
			string InputCombiInfo;
			ulong InputCombiConfigs;
			ulong Kc1_BytesSizeVanNode = 0;
			bool Kc1_IsPermanent = false;
			byte BinSkipOpitieKc1SizeCorrectieFactor = 0;
			bool InputsTooBig;
			// One chosen choice per input, reused as scratch by the cache builders and the sample
			// test. It stays null when there are no inputs.
			byte[] CachingInfoArray = null;
			if (InputGroepenInfoList.Count > 0) {
				CachingInfoArray = new byte[InputGroepenInfoList.Count];
			}

			//	Verzamel info over aantal input-keuze-combis
			GeefInputCombiInfoVoorKeuzes(InputGroepenInfoList, out InputCombiInfo, out InputCombiConfigs, out InputsTooBig);
			// Too many combinations switch off the analysis and KC2. If the product itself
			// overflowed (InputsTooBig), KC1 is switched off as well and SollKc2Size gets the
			// super-overflow marker.
			if (InputsTooBig || InputCombiConfigs > GraphSettings.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE)
			{
				MagInputgroepenAnalyseInModus = false;
				MagLokaleKc2MaakInModus = false;
				if (InputsTooBig) {
					MagLokaleKc1MaakInModus = false;
					SollKc2Size = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_NOANAL1", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Doe geen inputgroepen-analyse wegens super-overflow " + InputCombiInfo);
					// A root node must never reach super-overflow, because it is expected to
					// always get KC1.
					AldeRenLog.LogAssert(!Node.IsRoot, "WG_GR_G_VLEVNKCAVN_KC1SPOFRT1");
				} else {
					SollKc2Size = KOUDCACHE_AANTBYTESNODIG_OVERFLOW;
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_NOANAL2", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Doe geen inputgroepen-analyse wegens overflow: #C=" + InputCombiConfigs.ToString("N0") + " en max=" + GraphSettings.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE.ToString("N0") + " " +InputCombiInfo);
				}
			}


			#endregion

			DateTime T3_TimeStampBeforeMaakKc1 = DateTime.MinValue;
			DateTime T4_TimeStampBeforeAnalyse = DateTime.MinValue;
			DateTime T5_TimeStampBeforeMaakKc2 = DateTime.MinValue;
			DateTime T6_TimeStampBeforeFinal = DateTime.MinValue;
			// T2 through T6 mark the phase boundaries. They are only used for the timing fields of
			// the reports.
			DateTime T2_TimeStampBeforeMaakKc1 = DateTime.UtcNow;

			//	========= { Maak lokale Kc1 }

			bool Kc1_SizeInBytes2_OverflowVanNode = false;
			string LokaleCacheStr1 = null;
			byte[] KnoopInputKc1Bits = null;

			if (MagLokaleKc1MaakInModus)
			{
				// Bit size of KC1, for example 1,000 combinations × 3 bits = 3,000 bits. The out
				// flag reports whether the ulong multiplication overflowed.
				ulong Kc1_Size1_VanNode = VermenigvuldigUlongMetByte(InputCombiConfigs, MogelijkeWaardenTest, out Kc1_SizeInBytes2_OverflowVanNode);

				if (!Kc1_SizeInBytes2_OverflowVanNode)
				{
					uint GewensteMaxKc1SizeVanNode;
					// When an analysis follows, KC1 is a temporary cache that the analysis and
					// sample test read, and it has its own size limit.
					if (MagInputgroepenAnalyseInModus) {
						GewensteMaxKc1SizeVanNode = GraphSettings.MAX_SIZE_TIJDELIJKE_KC1;
						LokaleCacheStr1 = "tijdelijke";
					}
					else {
						GewensteMaxKc1SizeVanNode = GraphSettings.MAX_SIZE_KC1;
						LokaleCacheStr1 = "permanente";
					}


					// Divides by 2^3 and rounds up to whole bytes: 3,000 bits gives 375 bytes and
					// 3,001 bits gives 376.
					Kc1_BytesSizeVanNode = DeelUlongDoorMachtVan2EnRondAfNaarBoven(Kc1_Size1_VanNode, 3);
					if (Kc1_BytesSizeVanNode > GewensteMaxKc1SizeVanNode)
					{
						// A root node keeps KC1 even above the limit and only logs a warning.
						if (Node.IsRoot) {
							AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_KC1ROOT", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
								"Root-Node " + Node.GeefNodeIdStr(true, true) + " heeft te grote " + LokaleCacheStr1 + " KC1-size: " + Kc1_BytesSizeVanNode.ToString("N0") + ", max=" + GewensteMaxKc1SizeVanNode.ToString("N0") + ", krijgt toch KC1");
						} else {
							MagLokaleKc1MaakInModus = false;

							if (LOG_DETAILS_VAN_CACHING) {
								AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC1OFLO", AldeRenLogSeverity.DoNotLog, ApplicatieGraphIdStr,
									Node.GeefNodeIdStr() + ": Maak geen " + LokaleCacheStr1 + " KC1 wegens overflow, size=" + Kc1_BytesSizeVanNode.ToString("N0") + " en max=" + GewensteMaxKc1SizeVanNode.ToString("N0"));
							}
						}
					}
				}
				else {
					// If the bit size overflows, KC1 is not built.
					MagLokaleKc1MaakInModus = false;
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC1SPOFLO", AldeRenLogSeverity.DoNotLog, ApplicatieGraphIdStr,
						Node.GeefNodeIdStr() + ": Maak geen KC1, want size-superoverflow, #C=" + InputCombiConfigs.ToString("N0"));
					AldeRenLog.LogAssert(!Node.IsRoot, "WG_GR_G_VLEVNKCAVN_KC1SPOFRT2");
				}
			}


			if (MagLokaleKc1MaakInModus)
			{
				if (LOG_DETAILS_VAN_CACHING) {
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC1OK", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak " + LokaleCacheStr1 + " KC1, size=" + Kc1_BytesSizeVanNode.ToString("N0"));
				}

				// Evaluates every input combination into a packed byte array. It also fills
				// Node.MogelijkeWaardenTotaal, which the checks below treat as a set of option
				// bits. Both casts rely on the size limits checked above.
				KnoopInputKc1Bits = VulEvalNodeKoudCacheByteArray(Node, InputGroepenInfoList, OuderNodeWaarden, CachingInfoArray, (int)Kc1_BytesSizeVanNode, (int)InputCombiConfigs, Kc1TypologieInputIndex, MogelijkeWaardenTest, out Node.MogelijkeWaardenTotaal);

				// Old cache fields are reset only once, just before the new cache is stored.
				// Clearing the flag stops the later branches from resetting again and wiping the
				// new KC1.
				if (ErIsOudeKoudeCache) {
					Node.ResetKoudeCacheVelden();
					ErIsOudeKoudeCache = false;
				}

				// The node now owns the array, and the local reference is dropped.
				Node.EvalNodeKoudCache = KnoopInputKc1Bits;
				KnoopInputKc1Bits = null;

				// Only a KC1 within MAX_SIZE_KC1, or any KC1 on a root node, stays on the node. A
				// larger one is temporary and is removed at the end.
				Kc1_IsPermanent = Kc1_BytesSizeVanNode <= GraphSettings.MAX_SIZE_KC1 || Node.IsRoot;

				//	Bepaal eventuele correctie vanwege toepassing van de skipoptie 0.
				if ((Node.MogelijkeWaardenTotaal & 1u) == 0 && GraphSettings.STA_SKIPOPTIE0_TOE) {
					// When bit 0 of the option set is clear and skip option 0 is allowed, KC2
					// stores one bit fewer per entry. For example, 4 bits per entry become 3, and
					// reads shift the value back by this factor.
					BinSkipOpitieKc1SizeCorrectieFactor = 1;
				}
			}
			//	========= } Maak lokale Kc1 }


			T3_TimeStampBeforeMaakKc1 = DateTime.UtcNow;
			// Becomes the number of KC2 entries: 1 for no inputs, the group count for one input,
			// or the reduced combination count from the full analysis.
			ulong TestTimeCritAantEvals1 = 0;
			long NodeAantalEvals2 = 0;
			int AantalInputsMetRepresentantKeuze = 0;
			string Test201Groepen = null;
			string Test202OrdKeuzesOmzetting = null;

			// A small permanent KC1 already covers every combination, so the analysis and KC2 are
			// skipped.
			if (MagInputgroepenAnalyseInModus && MagLokaleKc1MaakInModus && Kc1_IsPermanent && Kc1_BytesSizeVanNode <= GraphSettings.KLEINE_KC1_GRENS)
			{
				MagInputgroepenAnalyseInModus = false;
				MagLokaleKc2MaakInModus = false;
				if (LOG_DETAILS_VAN_CACHING) {
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC1KLN1", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak geen inputgroepen-analyse want KC1 is klein genoeg, size=" + Kc1_BytesSizeVanNode.ToString("N0"));
				}
			}

			if (MagInputgroepenAnalyseInModus)
			{
				// No inputs: a single dummy entry, no KC2, and SplitsingInAnalyse stays false.
				if (TotaalAantalInputs == 0) {
					if (LOG_DETAILS_VAN_CACHING) {
						AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_ANALOK1", AldeRenLogSeverity.DoNotLog,
							ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Doe dummy-Groepen-Analyse, #input=0, KC=" + GeefBronKoudeCacheString(Node));
					}
					TestTimeCritAantEvals1 = 1;
					NodeAantalEvals2 = 0;
					Test201Groepen = "0";
					Test202OrdKeuzesOmzetting = "quatano";
					MagLokaleKc2MaakInModus = false;
				}
				else if (TotaalAantalInputs == 1) {
					// One input: all its effective choices start in one group, and
					// Verwerk1HypervlakPunt_MT and ZetGroepenBijKeuzes work out the final
					// grouping.
					SplitsingInAnalyse = true;

					WcGrInputGroepenInfoVoorEval GroepInfo = InputGroepenInfoList[0];
					GroepInfo.AantalGroepen = 1;

					// One flag per choice, sized by AantalKeuzes rather than by the corrected
					// count.
					bool[] OpgegevenRepresentanten = new bool[GroepInfo.AantalKeuzes];

					eWcGrBronKoudeCache BronKcType = BepaalBronKoudeCache(Node);
					byte OudeSkipOpt0Corr = BepaalOudeSkipOptie0VoorKc2Correctie(Node, BronKcType);

					if (LOG_DETAILS_VAN_CACHING) {
						AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_ANALOK2", AldeRenLogSeverity.DoNotLog,
							ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Doe mini-Groepen-Analyse, #input=1, KC=" + BronKoudeCache2String[(int)BronKcType]);
					}

					Verwerk1HypervlakPunt_MT(
						Node,
						0,
						0,
						GroepInfo,
						Kc1_EigenDefVoorNode,
						Kc1TypologieInputIndex,
						MogelijkeWaardenTest,
						BronKcType,
						OudeSkipOpt0Corr,
						InputGroepenInfoList,
						OuderNodeWaarden,
						CachingInfoArray,
						OpgegevenRepresentanten,
						0,
						0,
						0,
						ref NodeAantalEvals2
					);
					// With a single effective choice, no evaluation is expected. Otherwise each
					// effective choice must have been evaluated exactly once.
					if (GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie == 1) {
						AldeRenLog.LogAssert(NodeAantalEvals2 == 0, "WG_GR_G_VLEVNKCAVN_COVR1INP1");
					} else {
						AldeRenLog.LogAssert(NodeAantalEvals2 == GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie, "WG_GR_G_VLEVNKCAVN_COVR1INP2");
					}

					ZetGroepenBijKeuzes(GroepInfo, Node, 0);

					// Read after ZetGroepenBijKeuzes, so it gives the final group count.
					TestTimeCritAantEvals1 = GroepInfo.AantalGroepen;
					Test201Groepen = "1";
					Test202OrdKeuzesOmzetting = "0";
				}
				else
				{
					if (LOG_DETAILS_VAN_CACHING) {
						AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_ANALOK3", AldeRenLogSeverity.DoNotLog,
							ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Doe Groepen-Analyse, #input=" + TotaalAantalInputs + ", KC=" + GeefBronKoudeCacheString(Node));
					}
					SplitsingInAnalyse = true;

					// Pairs each input index with its effective choice count.
					// WcGrInputGroepenSorteerInfo.Compare then fixes the order the analysis works
					// in, and the typology input is flagged for it.
					List<WcGrInputGroepenSorteerInfo> SorteerInputGroepenInfoList = new List<WcGrInputGroepenSorteerInfo>(InputGroepenInfoList.Count);
					for (int I = 0; I < InputGroepenInfoList.Count; I++) {
						SorteerInputGroepenInfoList.Add(new WcGrInputGroepenSorteerInfo(I, InputGroepenInfoList[I].AantalKeuzesMetSkipOuderKeuze0Correctie));
					}
					if (IsSkipbareTypologie) {
						SorteerInputGroepenInfoList[Kc1TypologieInputIndex].IsTypologie = true;
					}

					SorteerInputGroepenInfoList.Sort(WcGrInputGroepenSorteerInfo.Compare);


					#region Doe de groepen-analyse

					// The analysis multiplies choice counts, which is only valid when the product
					// did not overflow.
					AldeRenLog.LogAssert(!InputsTooBig, "WG_GR_G_VLEVNKCAVN_OVERFLOWZG1");

					// Starts at the full product, and the analysis lowers it to the number of
					// group combinations, which sizes KC2.
					ulong InputCombiConfigsAfterSplits = InputCombiConfigs;
					// One character per input describing its grouping and choice reordering. They
					// end up in the "[am=" and "[ord=" report fields.
					char[] GroepenInfoChars = new char[TotaalAantalInputs];
					char[] OrdKeuzesOmzettingChars = new char[TotaalAantalInputs];
					AnalyseerInputGroepen(
						Node,
						InputGroepenInfoList,
						OuderNodeWaarden,
						CachingInfoArray,
						SorteerInputGroepenInfoList,
						Kc1TypologieInputIndex,
						MogelijkeWaardenTest,
						ref InputCombiConfigsAfterSplits,
						out NodeAantalEvals2,
						out AantalInputsMetRepresentantKeuze,
						GroepenInfoChars,
						OrdKeuzesOmzettingChars
					);
					TestTimeCritAantEvals1 = InputCombiConfigsAfterSplits;
					Test201Groepen = new string(GroepenInfoChars);
					Test202OrdKeuzesOmzetting = new string(OrdKeuzesOmzettingChars);
					#endregion // Doe de groepen-analyse
				}
			}

			T4_TimeStampBeforeAnalyse = DateTime.UtcNow;

			bool LokaleCache2Gemaakt_VanNodeIsOverMax = false;
			ulong LokaleCacheSizeInBytes = 0;
			byte[] KoudeCache2Array = null;


			if (MagLokaleKc2MaakInModus)
			{
				// KC2 bits are group combinations × (bits per entry − skip correction), for
				// example 50 × (4 − 1) = 150 bits, which gives 19 bytes.
				ulong WarmeCacheSizeInBit = VermenigvuldigUlongMetByte(TestTimeCritAantEvals1, (byte)(MogelijkeWaardenTest - BinSkipOpitieKc1SizeCorrectieFactor), out LokaleCache2Gemaakt_VanNodeIsOverMax);
				if (!LokaleCache2Gemaakt_VanNodeIsOverMax)
				{
					LokaleCacheSizeInBytes = DeelUlongDoorMachtVan2EnRondAfNaarBoven(WarmeCacheSizeInBit, 3);

					// The computed size is passed out even when one of the checks below then drops
					// KC2.
					SollKc2Size = LokaleCacheSizeInBytes;

					// Only a non-root node drops KC2 for being too large.
					if (!Node.IsRoot && LokaleCacheSizeInBytes > GraphSettings.MAX_SIZE_KC2)
					{
						MagLokaleKc2MaakInModus = false;

						if (LOG_DETAILS_VAN_CACHING) {
							AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC2OFLO", AldeRenLogSeverity.DoNotLog,
								ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak geen KC2 wegens overflow, size=" + LokaleCacheSizeInBytes.ToString("N0") + " en max=" + GraphSettings.MAX_SIZE_KC2.ToString("N0"));
						}
					}
					else if (MagLokaleKc1MaakInModus && Kc1_IsPermanent && (long)Kc1_BytesSizeVanNode + GraphSettings.KC1_KC2_BALANS <= (long)LokaleCacheSizeInBytes)
					{
						// KC2 is dropped when the permanent KC1 plus KC1_KC2_BALANS is still no
						// larger than KC2. For example, KC1 1,000 + balance 200 ≤ KC2 1,500 keeps
						// KC1 only.
						MagLokaleKc2MaakInModus = false;

						if (LOG_DETAILS_VAN_CACHING) {
							AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC1KLN2", AldeRenLogSeverity.DoNotLog,
								ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak geen KC2 want KC1 is klein genoeg, KC1=" + Kc1_BytesSizeVanNode.ToString("N0") + ", KC2=" + LokaleCacheSizeInBytes.ToString("N0"));
						}
					}

					// A root node keeps an oversized KC2 and only logs a warning.
					if (MagLokaleKc2MaakInModus && Node.IsRoot && LokaleCacheSizeInBytes > GraphSettings.MAX_SIZE_KC2)
					{
						AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_KC2ROOT", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
							"Root-Node " + Node.GeefNodeIdStr(true, true) + " heeft te grote KC2-size: " + LokaleCacheSizeInBytes.ToString("N0") + ", max=" + GraphSettings.MAX_SIZE_KC2.ToString("N0") + ", krijgt toch KC2");
					}
				}
				else {
					// Overflow in the KC2 bit count disables KC2 and sets the super-overflow
					// marker.
					MagLokaleKc2MaakInModus = false;
					SollKc2Size = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;

					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC2SPOFLO", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak geen KC2 want size-superoverflow, #C=" + TestTimeCritAantEvals1.ToString("N0"));
				}
			}


			#region Maak Cache2

			if (MagLokaleKc2MaakInModus)
			{
				if (LOG_DETAILS_VAN_CACHING) {
					AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_KC2OK", AldeRenLogSeverity.DoNotLog,
						ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Maak KC2 ,size=" + LokaleCacheSizeInBytes.ToString("N0"));
				}

				// Both values are cast to int in the next call, so they must fit.
				AldeRenLog.LogAssert(LokaleCacheSizeInBytes <= 2147483647, "WG_GR_G_VLEVNKCAVN_KDCACHGBIG");
				AldeRenLog.LogAssert(TestTimeCritAantEvals1 <= 2147483647, "WG_GR_G_VLEVNKCAVN_NINPCMBGBIG");

				uint TestSteekproefNodigKeerAfwijkingPerNode2;
				// Builds KC2 by group combination and outputs the option set it found.
				KoudeCache2Array = VulEvalNodeKoudCacheByteArrayVoorGroepen(Node, InputGroepenInfoList, OuderNodeWaarden, CachingInfoArray, (int)LokaleCacheSizeInBytes, (int)TestTimeCritAantEvals1, Kc1TypologieInputIndex, MogelijkeWaardenTest, BinSkipOpitieKc1SizeCorrectieFactor, out TestSteekproefNodigKeerAfwijkingPerNode2);

				// If no KC1 was built, the option set still has its initial value and KC2 supplies
				// it. Otherwise KC1 and KC2 must agree.
				if (Node.MogelijkeWaardenTotaal == MOGELIJKE_WAARDEN_GROEP_VAN_1)
				{
					Node.MogelijkeWaardenTotaal = TestSteekproefNodigKeerAfwijkingPerNode2;
				}
				else {
					AldeRenLog.LogAssert(Node.MogelijkeWaardenTotaal == TestSteekproefNodigKeerAfwijkingPerNode2, "WG_GR_G_VLEVNKCAVN_MOGWRDTOT");
				}
			}

			#endregion // Maak Cache2


			// Only reports a node whose option set is actually known.
			if (Node.MogelijkeWaardenTotaal != MOGELIJKE_WAARDEN_GROEP_VAN_1)
			{
				// An option set equal to 1 is logged as the node never being allowed.
				if (Node.MogelijkeWaardenTotaal == 1)
				{
					AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_NOITTGSTN", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
						Node.GeefNodeIdStr(true, true) + " is nooit toegestaan");
				}
				else
				{
					byte MogelijkeWaardenVoorNodeInclDodeOpties;
					// GeefDodeOpties compares the live option set with the node's options and also
					// returns the option count used to format both strings.
					uint DodeOpties = GeefDodeOpties(Node.ApplicNode, Node.MogelijkeWaardenTotaal, out MogelijkeWaardenVoorNodeInclDodeOpties);
					if (DodeOpties > 1)
					{
						string DodeOptiesStr = GeefOptiesString(DodeOpties, false, true, MogelijkeWaardenVoorNodeInclDodeOpties);
						string LevendeOptiesStr = GeefOptiesString(Node.MogelijkeWaardenTotaal, true, true, MogelijkeWaardenVoorNodeInclDodeOpties);
						// The message depends on whether exactly one live option is left.
						if (TelOpties(Node.MogelijkeWaardenTotaal) == 1)
						{
							AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_DODEOPTS1", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
								Node.GeefNodeIdStr(true, true) + " heeft 1 levende optie, dode opties: " + DodeOptiesStr + ", levend: " + LevendeOptiesStr);
						}
						else
						{
							AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_DODEOPTS2", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
								Node.GeefNodeIdStr(true, true) + " heeft dode opties: " + DodeOptiesStr + ", levend: " + LevendeOptiesStr);
						}
					}
				}
			}


			T5_TimeStampBeforeMaakKc2 = DateTime.UtcNow;


			#region Steekproeftest na de inputgroepen-analyse

			int AantalSteekproefFouten = 0;
			// Records which caches exist, so the sample test reads KC1 when it was built and
			// otherwise evaluates through the application layer.
			bool SteekproefMetKc1 = MagLokaleKc1MaakInModus;
			bool SteekproefMetKc2 = MagLokaleKc2MaakInModus;
			// Runs only after an analysis that assigned groups, and only when the setting is not
			// the default.
			if (SplitsingInAnalyse && GraphSettings.DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE != default(eWcGrSteekproefTestNaAnalyse))
			{
				SteekproefTestGedaan = true;
				AldeRenLog.LogAssert(!InputsTooBig, "WG_GR_G_VLEVNKCAVN_OVERFLOWZG2");

				byte[] GroepenVanSteekproef = new byte[InputGroepenInfoList.Count];
				// InputCombiConfigs / 2^ratio, rounded up, then clamped to the range [MIN, MAX].
				// For example, 10,000 combinations with ratio 4 gives 625 tests before clamping.
				ulong AantalTests = DeelUlongDoorMachtVan2EnRondAfNaarBoven(InputCombiConfigs, GraphSettings.TEST_RATIO_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE);
				if (AantalTests > GraphSettings.MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE) {
					AantalTests = GraphSettings.MAX_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
				} else if (AantalTests < GraphSettings.MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE) {
					AantalTests = GraphSettings.MIN_AANTAL_TESTS_NA_INPUTGROEPEN_ANALYSE;
				}

				//	Vaste seed, zodat de steekproef reproduceerbaar is.
				Random Rnd = new Random(85562);
				// Each test picks one random combination as reference and then draws other members
				// of the same groups.
				for (int TestIndex = 0; TestIndex < (int)AantalTests; TestIndex++)
				{
					//	Kies een willekeurige keuze-combi en bepaal de referentie-waarde.
					uint ReferentieWaarde;
					for (int InputIndex = 0; InputIndex < InputGroepenInfoList.Count; InputIndex++) {
						WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[InputIndex];
						// Offsetting by SkipOuderKeuze0Correctie skips choice 0 when the
						// correction is 1. With 4 effective choices and correction 1, the draw
						// falls in 1..4.
						byte Keuze = (byte)(Rnd.Next(Info.AantalKeuzesMetSkipOuderKeuze0Correctie) + Info.SkipOuderKeuze0Correctie);
						CachingInfoArray[InputIndex] = Keuze;
						// The group of the reference choice limits the samples below and gives the
						// KC2 index.
						GroepenVanSteekproef[InputIndex] = Info.GroepPerKeuzeRow[Keuze];
						// Without KC1, each choice is written into the parent-node values so that
						// EvalueerNodeViaApplicatieLaag sees it.
						if (!SteekproefMetKc1) {
							ZetEvalInputWaarde(Keuze, Info.AantalKeuzes, OuderNodeWaarden, InputIndex, Kc1TypologieInputIndex, ref Kc1_EigenDefVoorNode);
						}
					}
					if (SteekproefMetKc1) {
						// Reads the KC1 entry at the index computed from the product of choices.
						ReferentieWaarde = HaalOpUitEvalNodeKoudCache(BerekenProductVoorLezenKoudCache(InputGroepenInfoList, CachingInfoArray), Node.EvalNodeKoudCache, MogelijkeWaardenTest);
					} else {
						ReferentieWaarde = EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Kc1_EigenDefVoorNode);
					}

					//	Vergelijk met andere keuzes uit dezelfde groepen.
					for (int SampleIndex = 0; SampleIndex < GraphSettings.AANTAL_SAMPLES_BINNEN_DE_GROEP_BIJ_TEST_NA_INPUTGROEPEN_ANALYSE; SampleIndex++) {
						// Each sample swaps inputs to other members of the reference groups, so a
						// correct grouping must give the reference value.
						uint SampleWaarde;
						for (int InputIndex = 0; InputIndex < InputGroepenInfoList.Count; InputIndex++) {
							WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[InputIndex];
							byte Groep = GroepenVanSteekproef[InputIndex];
							byte GroepAantal = Info.GroepsAantallenRow[Groep];
							// A group with one member has no alternative, so that input keeps its
							// reference choice.
							if (GroepAantal != 1) {
								byte KeuzeInGroep = (byte)Rnd.Next(GroepAantal);
								// Members of a group sit next to each other in
								// KeuzesGegroepeerdRow, starting at GroepStartIndexenRow[Groep].
								byte NieuweKeuze = Info.KeuzesGegroepeerdRow[Info.GroepStartIndexenRow[Groep] + KeuzeInGroep];
								// Only inputs whose choice actually changed are rewritten.
								if (NieuweKeuze != CachingInfoArray[InputIndex]) {
									CachingInfoArray[InputIndex] = NieuweKeuze;
									if (!SteekproefMetKc1) {
										ZetEvalInputWaarde(NieuweKeuze, Info.AantalKeuzes, OuderNodeWaarden, InputIndex, Kc1TypologieInputIndex, ref Kc1_EigenDefVoorNode);
									}
								}
							}
						}
						if (SteekproefMetKc1) {
							SampleWaarde = HaalOpUitEvalNodeKoudCache(BerekenProductVoorLezenKoudCache(InputGroepenInfoList, CachingInfoArray), Node.EvalNodeKoudCache, MogelijkeWaardenTest);
						} else {
							SampleWaarde = EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Kc1_EigenDefVoorNode);
						}
						// Any difference within a group counts as one error.
						if (ReferentieWaarde != SampleWaarde) {
							AantalSteekproefFouten++;
						}
					}

					if (SteekproefMetKc2) {
						// KC2 is read by group index at the reduced width and shifted left by the
						// correction factor to compare with the full value. For example, a stored
						// 0b101 with factor 1 becomes 0b1010.
						uint Kc2Waarde = HaalOpUitEvalNodeKoudCache(BerekenProductVoorLezenKoudCacheMetGroepen(InputGroepenInfoList, GroepenVanSteekproef), KoudeCache2Array, MogelijkeWaardenTest - BinSkipOpitieKc1SizeCorrectieFactor) << BinSkipOpitieKc1SizeCorrectieFactor;
						if (ReferentieWaarde != Kc2Waarde) {
							AantalSteekproefFouten++;
						}
					}
				}

				// Logs the test count and error count. The error handling itself happens in the
				// Klassiek report.
				AldeRenLog.LogTrace("WG_GR_G_VLEVNKCAVN_TESTRSLT", AldeRenLogSeverity.DoNotLog, ApplicatieGraphIdStr,
					string.Format("Tests na maken cache {0}: #test={1:N0}, #error={2:N0}, GebruikKC1={3}, GebruikKC2={4}", Node.GeefNodeIdStr(), AantalTests, AantalSteekproefFouten, SteekproefMetKc1, SteekproefMetKc2));
			}

			#endregion // Steekproeftest na de inputgroepen-analyse

			T6_TimeStampBeforeFinal = DateTime.UtcNow;


			#region Zet het cache-type van de node

			// KC2 takes priority and replaces any KC1 stored above. A reset is still needed if no
			// KC1 already cleared the old cache.
			if (MagLokaleKc2MaakInModus)
			{
				if (ErIsOudeKoudeCache) {
					Node.ResetKoudeCacheVelden();
					ErIsOudeKoudeCache = false;
				}
				Node.EvalNodeKoudCache = KoudeCache2Array;
				KoudeCache2Array = null;
				// The flags mark the cache as cold and indexed by groups.
				Node.EvalNodeCacheType = WcGrGraphNode.eWcGrEvalNodeCacheType.Koud | WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd;
				if (BinSkipOpitieKc1SizeCorrectieFactor == 1) {
					Node.EvalNodeCacheType |= WcGrGraphNode.eWcGrEvalNodeCacheType.SkipOptie0;
				}
			}
			else if (MagLokaleKc1MaakInModus)
			{
				// A permanent KC1 stays on the node as its cold cache.
				if (Kc1_IsPermanent) {
					Node.EvalNodeCacheType = WcGrGraphNode.eWcGrEvalNodeCacheType.Koud;
				} else {
					//	De tijdelijke KC1 was alleen nodig voor de analyse.
					Node.EvalNodeKoudCache = null;
					// A warm node is also marked Gegroepeerd when the analysis assigned groups.
					Node.EvalNodeCacheType = WcGrGraphNode.eWcGrEvalNodeCacheType.Warm;
					if (SplitsingInAnalyse) {
						Node.EvalNodeCacheType |= WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd;
					}
				}
			}
			else
			{
				// The node gets no cold cache, so any old one is reset here.
				if (ErIsOudeKoudeCache) {
					Node.ResetKoudeCacheVelden();
					ErIsOudeKoudeCache = false;
				}
				// When the combination product overflowed, the node gets no cache at all.
				if (InputsTooBig) {
					Node.EvalNodeCacheType = WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache;
				} else {
					Node.EvalNodeCacheType = WcGrGraphNode.eWcGrEvalNodeCacheType.Warm;
					if (SplitsingInAnalyse) {
						Node.EvalNodeCacheType |= WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd;
					}
				}
			}

			bool IsTooBig = false;
			bool IsBig = false;
			// IsTooBig and IsBig feed the report, while Big also becomes part of the cache type.
			if (InputsTooBig || InputCombiConfigs > GraphSettings.GRENS_N_INPUTCOMBI_VOOR_DOEN_INPUTGROEPEN_ANALYSE) {
				IsTooBig = true;
			} else if (InputCombiConfigs >= GraphSettings.GRENS_N_INPUTCOMBI_VOOR_GROTE_JONGEN) {
				IsBig = true;
				Node.EvalNodeCacheType |= WcGrGraphNode.eWcGrEvalNodeCacheType.Big;
			}

			// Group arrays are only stored on the node when an analysis assigned groups.
			if (SplitsingInAnalyse) {
				Node.AantalGroepenRow = new byte[InputGroepenInfoList.Count];
				Node.InputGroepenInfo = new byte[InputGroepenInfoList.Count][];
			}

			//	Neem de groepen over in de node en markeer de ouder-edges.
			WcGrGraphEdge VorigeEdge = null;
			for (int InputIndex = 0; InputIndex < InputGroepenInfoList.Count; InputIndex++) {
				WcGrInputGroepenInfoVoorEval Info = InputGroepenInfoList[InputIndex];
				if (SplitsingInAnalyse) {
					byte AantalGroepen = Info.AantalGroepen;
					Node.AantalGroepenRow[InputIndex] = AantalGroepen;
					// The per-choice group array is only kept for a partial grouping. When every
					// choice is its own group, or all share one group, AantalGroepenRow is enough.
					if (AantalGroepen != Info.AantalKeuzesMetSkipOuderKeuze0Correctie && AantalGroepen != 1) {
						Node.InputGroepenInfo[InputIndex] = Info.GroepPerKeuzeRow;
					}
				}
				WcGrGraphEdge OuderEdge = Info.OuderEdge;
				// Consecutive inputs from the same parent edge are marked once per run. The check
				// only compares with the previous input's edge.
				if (OuderEdge != null && !ReferenceEquals(OuderEdge, VorigeEdge)) {
					// The SkipOuderKeuze0 mark follows the correction: OnMarkeer is called when
					// the correction is 0, and Markeer when it is 1.
					if (Info.SkipOuderKeuze0Correctie == 0) {
						OuderEdge.OnMarkeer(WcGrGraphEdge.eWcGrEdgeMark.SkipOuderKeuze0);
					} else {
						OuderEdge.Markeer(WcGrGraphEdge.eWcGrEdgeMark.SkipOuderKeuze0);
					}
					VorigeEdge = OuderEdge;
				}
			}

			// Warns when a warm grouped node with more than one input and representative selection
			// enabled has inputs that the analysis gave no representative choice.
			if ((Node.EvalNodeCacheType & (WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd)) == (WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd)
				&& GraphSettings.BEPALEN_BESTE_REPRESENTANT_IN_GROEPEN_TOESTAAN && TotaalAantalInputs > 1 && AantalInputsMetRepresentantKeuze != TotaalAantalInputs)
			{
				AldeRenLog.LogWarning("WG_GR_G_VLEVNKCAVN_REPRKEUZ", AldeRenLogSeverity.Severe, ApplicatieGraphIdStr,
					Node.GeefNodeIdStr(true, true) + ": Slechts " + AantalInputsMetRepresentantKeuze.ToString() + " van de " + TotaalAantalInputs.ToString() + " Inputs hebben een berekende representant-keuze");
			}

			#endregion // Zet het cache-type van de node


			// Starts as null; C# string concatenation treats null as empty.
			string STACachingInfoStr = null;
			
			// MeetMachine fields are pipe-separated: combinations, KC2 entries and evaluations,
			// whether KC1 was kept and its time, analysis time, and KC2 time. A value of -1 marks
			// a field that does not apply.
			if ((GraphSettings.RAPPORTEER_CACHING_MODUS & eWcGrRapporteerCachingModus.MeetMachine) != 0)
			{
				STACachingInfoStr += "mm=";
				if (InputsTooBig) {
					STACachingInfoStr += "|-1|-1|-1|-1|-1|-1|-1|";
				} else {
					STACachingInfoStr += "|" + InputCombiConfigs.ToString() + "|";
					if (SplitsingInAnalyse)
					{
						STACachingInfoStr += TestTimeCritAantEvals1.ToString() + "|" + NodeAantalEvals2.ToString() + "|";
					}
					else
					{
						STACachingInfoStr += "-1|-1|";
					}

					if (MagLokaleKc1MaakInModus) {
						STACachingInfoStr += "1|" + (T3_TimeStampBeforeMaakKc1 - T2_TimeStampBeforeMaakKc1).TotalMilliseconds.ToString() + "|";
					}
					else {
						STACachingInfoStr += "0|-1|";
					}
					if (SplitsingInAnalyse) {
						STACachingInfoStr += (T4_TimeStampBeforeAnalyse - T3_TimeStampBeforeMaakKc1).TotalMilliseconds.ToString() + "|";
					}
					else {
						STACachingInfoStr += "-1|";
					}
					if (MagLokaleKc2MaakInModus) {
						STACachingInfoStr += (T5_TimeStampBeforeMaakKc2 - T4_TimeStampBeforeAnalyse).TotalMilliseconds.ToString() + "|";
					}
					else {
						STACachingInfoStr += "-1|";
					}
				}
			}
			

			// The Klassiek report adds size markers, log2 fields, combination info, cache sizes,
			// phase percentages and the grouping per input.
			if ((GraphSettings.RAPPORTEER_CACHING_MODUS & eWcGrRapporteerCachingModus.Klassiek) != 0)
			{
				STACachingInfoStr += "inf=";
				string SteekproefTestStr = null;
				if (SplitsingInAnalyse)
				{
					// Per input: "@" for a single group, "*" when every choice has its own group,
					// and otherwise a braced list of groups.
					SteekproefTestStr = "g=|";
					foreach (WcGrInputGroepenInfoVoorEval GroepInfo in InputGroepenInfoList)
					{
						if (GroepInfo.AantalGroepen == 1) {
							SteekproefTestStr += "@|";
						}
						else if (GroepInfo.AantalGroepen == GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie) {
							SteekproefTestStr += "*|";
						}
						else {
							SteekproefTestStr += "{";

							//	Maak arrays waarmee gesorteerde indexen opgevraagd kunnen worden.
							int[] GroepAantallengesorteerd = new int[GroepInfo.AantalGroepen + 1];
							// Keeps each effective choice, sorted by group, using a counting sort.
							byte[] KeuzesGesorteerd = new byte[GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie];
							// Counts each group's members at index group+1. For choices 0..3 in
							// groups [0,1,0,2], entries 1..3 become [2,1,1].
							for (int Index = GroepInfo.SkipOuderKeuze0Correctie; Index < GroepInfo.AantalKeuzes; Index++) {
								GroepAantallengesorteerd[GroepInfo.GroepPerKeuzeRow[Index] + 1]++;
							}
							
							//	Zoek grootste groep op en tel aantal singletons.
							int IndexVanGrootsteGroep0Based = -1;
							int IndexAantalGrootsteGroep = -1;
							int AantalSingletons = 0;
							// Finds the first largest group and counts singletons, while turning
							// the counts into prefix sums. [0,2,1,1] becomes [0,2,3,4], so entry g
							// is where group g starts and entry g+1 is where it ends.
							for (int Index0Based = 1; Index0Based < GroepAantallengesorteerd.Length; Index0Based++) {
								if (GroepAantallengesorteerd[Index0Based] > IndexAantalGrootsteGroep) {
									IndexVanGrootsteGroep0Based = Index0Based - 1;
									IndexAantalGrootsteGroep = GroepAantallengesorteerd[Index0Based];
								}
								if (GroepAantallengesorteerd[Index0Based] == 1) {
									AantalSingletons++;
								}
								GroepAantallengesorteerd[Index0Based] += GroepAantallengesorteerd[Index0Based - 1];
							}
							// The last prefix sum must equal the number of effective choices.
							AldeRenLog.LogAssert(GroepAantallengesorteerd[GroepAantallengesorteerd.Length - 1] == GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie, "WG_GR_G_VLEVNKCAVN_NKEUZCUM1");

							bool GroepenTonenAlsSingletonsIndienAanwezig;
							{
								// When the largest group has two members, or its size minus one is
								// no larger than the singleton count, singletons are left out.
								// Otherwise the largest group is printed as a count, for example
								// size 5 with 2 singletons gives 4 > 2, so it is written as "/#5".
								if (IndexAantalGrootsteGroep == 2) {
									GroepenTonenAlsSingletonsIndienAanwezig = true;
								}
								else if (IndexAantalGrootsteGroep - 1 > AantalSingletons) {
									GroepenTonenAlsSingletonsIndienAanwezig = false;
								}
								else {
									GroepenTonenAlsSingletonsIndienAanwezig = true;
								}
							}


							//	(De verwijzigen in GroepAantallengesorteerd staan nu op het eind van elke rij, en kan dus
							//	gebruikt worden om de keuzes gesorteerd te vullen.)
							for (int KeuzeIndex = GroepInfo.SkipOuderKeuze0Correctie; KeuzeIndex < GroepInfo.AantalKeuzes; KeuzeIndex++) {
								byte KeuzeGroep = GroepInfo.GroepPerKeuzeRow[KeuzeIndex];
								// Entry KeuzeGroep is that group's next free slot. With [0,2,3,4],
								// choices 0 and 2 go to slots 0 and 1, choice 1 to slot 2 and
								// choice 3 to slot 3.
								KeuzesGesorteerd[GroepAantallengesorteerd[KeuzeGroep]] = (byte)KeuzeIndex;
								GroepAantallengesorteerd[KeuzeGroep]++;
							}

							//	Verschuif de data weer terug naar z'n originele stand.
							for (int Index = GroepAantallengesorteerd.Length - 1; Index >= 1; Index--) {
								// After filling, the array is [2,3,4,4], and shifting right gives
								// back [0,2,3,4].
								GroepAantallengesorteerd[Index] = GroepAantallengesorteerd[Index - 1];
							}
							GroepAantallengesorteerd[0] = 0;
							AldeRenLog.LogAssert(GroepAantallengesorteerd[GroepAantallengesorteerd.Length - 1] == GroepInfo.AantalKeuzesMetSkipOuderKeuze0Correctie, "WG_GR_G_VLEVNKCAVN_NKEUZCUM2");
							for (int Index = 0; Index < GroepInfo.AantalGroepen; Index++) {
								// Group Index covers KeuzesGesorteerd from entry Index up to, but
								// not including, entry Index+1.
								int ActueelGroepAantal = GroepAantallengesorteerd[Index + 1] - GroepAantallengesorteerd[Index];
								if (GroepenTonenAlsSingletonsIndienAanwezig && ActueelGroepAantal == 1) {
									continue;
								}

								if (!GroepenTonenAlsSingletonsIndienAanwezig && Index == IndexVanGrootsteGroep0Based) {
									// The largest group is written only as "/#" plus its size.
									SteekproefTestStr += "/#" + ActueelGroepAantal.ToString();
								}
								else {

									// Other groups are listed as "/" plus their choice numbers
									// separated by commas.
									SteekproefTestStr += "/" + KeuzesGesorteerd[GroepAantallengesorteerd[Index]].ToString();
									for (int Index2 = GroepAantallengesorteerd[Index] + 1; Index2 < GroepAantallengesorteerd[Index + 1]; Index2++) {
										SteekproefTestStr += "," + KeuzesGesorteerd[Index2].ToString();
									}
								}
							}

							SteekproefTestStr += "/}|";
						}
					}
				}


				if (IsTooBig) {
					STACachingInfoStr += "{TOOBIG}";
				} else if (IsBig) {
					STACachingInfoStr += "{BIG}";
				}

				if (InputsTooBig)
				{
					STACachingInfoStr += "|S6=X|";
				}
				else
				{
					// Writes log2 of the combination count, then halves it repeatedly. For example
					// 20 gives "|S6=20|S5=10|S4=5|S3=2|S2=1|", while 0 gives a single "|S6=0".
					int Bits = 6;
					byte Log2Waarde = AldeRenTools.Log2(InputCombiConfigs, true);
					do {
						STACachingInfoStr += "|S" + Bits + "=" + Log2Waarde;
						Bits--;
						Log2Waarde >>= 1;
					} while (Log2Waarde != 0);
					STACachingInfoStr += "|";
				}

				// The node fragment from the start and the combination info are added after the
				// size fields.
				STACachingInfoStr = STACachingInfoStr + NodeCombiInfo + InputCombiInfo;


				// Percentages are relative to the T2..T5 span. The test phase runs from T5 to T6,
				// outside that span, so its share can exceed 100. A zero span is written as "x".
				TimeSpan TotaalTijdVerwerking = T5_TimeStampBeforeMaakKc2 - T2_TimeStampBeforeMaakKc1;
				double TotaalTijdVerwerking_DoublePercAlsCalcBasis = TotaalTijdVerwerking.TotalMilliseconds;
				string PercInfoExceptKc2Str = "t=|";


				if (MagLokaleKc1MaakInModus) {
					if (TotaalTijdVerwerking_DoublePercAlsCalcBasis == 0) {
						PercInfoExceptKc2Str += "x|";
					} else {
						double INP10IntermedB = (T3_TimeStampBeforeMaakKc1 - T2_TimeStampBeforeMaakKc1).TotalMilliseconds/TotaalTijdVerwerking_DoublePercAlsCalcBasis*100.0;
						PercInfoExceptKc2Str += INP10IntermedB.ToString("F2") + "|";
					}
				} else {
					PercInfoExceptKc2Str += "-|";
				}


				if (SplitsingInAnalyse) {
					if (TotaalTijdVerwerking_DoublePercAlsCalcBasis == 0) {
						PercInfoExceptKc2Str += "x|";
					} else {
						double TotaalTijdAnalysePerc = (T4_TimeStampBeforeAnalyse - T3_TimeStampBeforeMaakKc1).TotalMilliseconds / TotaalTijdVerwerking_DoublePercAlsCalcBasis * 100.0;
						PercInfoExceptKc2Str += TotaalTijdAnalysePerc.ToString("F2") + "|";
					}
				}
				else {
					PercInfoExceptKc2Str += "-|";
				}


				if (MagLokaleKc2MaakInModus) {
					if (TotaalTijdVerwerking_DoublePercAlsCalcBasis == 0) {
						PercInfoExceptKc2Str += "x|";
					} else {
						double INP10IntermedB = (T5_TimeStampBeforeMaakKc2 - T4_TimeStampBeforeAnalyse).TotalMilliseconds / TotaalTijdVerwerking_DoublePercAlsCalcBasis * 100.0;
						PercInfoExceptKc2Str += INP10IntermedB.ToString("F2") + "|";
					}
				} else {
					PercInfoExceptKc2Str += "-|";
				}


				if (SteekproefTestGedaan) {
					if (TotaalTijdVerwerking_DoublePercAlsCalcBasis == 0) {
						PercInfoExceptKc2Str += "x|";
					}
					else {
						double TapbInINP11ExplStaPerc = (T6_TimeStampBeforeFinal - T5_TimeStampBeforeMaakKc2).TotalMilliseconds / TotaalTijdVerwerking_DoublePercAlsCalcBasis * 100.0;
						PercInfoExceptKc2Str += TapbInINP11ExplStaPerc.ToString("F2") + "|";
					}
				}
				else {
					PercInfoExceptKc2Str += "-|";
				}


				if (SplitsingInAnalyse) {
					// Total milliseconds / combinations × 1000 gives microseconds per input
					// combination, which is then divided again per input.
					double InprTapStm = TotaalTijdVerwerking_DoublePercAlsCalcBasis / InputCombiConfigs * 1000.0;
					double InprTapInpSp = InprTapStm / TotaalAantalInputs;
					PercInfoExceptKc2Str += InprTapStm.ToString("F2") + "|" + InprTapInpSp.ToString("F2") + "|";
				}
				else {
					PercInfoExceptKc2Str += "-|-|";
				}


				if (SplitsingInAnalyse) {
					string InpConfigInfoStr;
					ulong INP6;
					bool INP8;
					// Only the text output is used here.
					GeefInputCombiInfoVoorGroepen(InputGroepenInfoList, InputCombiConfigs, out InpConfigInfoStr, out INP6, out INP8);
					STACachingInfoStr = STACachingInfoStr + InpConfigInfoStr + "[am=" + Test201Groepen + "]";
					if (TotaalAantalInputs > 1) {
						// Order info is only written when there is more than one input.
						STACachingInfoStr = STACachingInfoStr + "[ord=" + Test202OrdKeuzesOmzetting + "]";
					}
				}

				// The KC1 field appears when a size was computed or the bit count overflowed, and
				// +/- shows whether KC1 was kept.
				if (Kc1_BytesSizeVanNode != 0 || Kc1_SizeInBytes2_OverflowVanNode)
				{
					STACachingInfoStr += "[KC1=";
					if (Kc1_SizeInBytes2_OverflowVanNode)
					{
						STACachingInfoStr += "OVFL]";
					}
					else
					{
						STACachingInfoStr = STACachingInfoStr + Kc1_BytesSizeVanNode.ToString("N0") + AldeRenTools.Bool2PlusMinString(MagLokaleKc1MaakInModus) + "]";
					}
				}

				// The KC2 field follows the same rules as the KC1 field.
				if (LokaleCacheSizeInBytes != 0 || LokaleCache2Gemaakt_VanNodeIsOverMax)
				{
					STACachingInfoStr += "[KC2=";
					if (LokaleCache2Gemaakt_VanNodeIsOverMax)
					{
						STACachingInfoStr += "OVFL]";
					}
					else
					{
						STACachingInfoStr = STACachingInfoStr + LokaleCacheSizeInBytes.ToString("N0") + AldeRenTools.Bool2PlusMinString(MagLokaleKc2MaakInModus) + "]";
					}
				}
				if (MagInputgroepenAnalyseInModus)
				{
					// Evaluations done by the analysis as a percentage of all combinations.
					double PercInfo = (double)NodeAantalEvals2/(double)InputCombiConfigs*100.0;
					STACachingInfoStr = STACachingInfoStr + "|EvalPerc=" + PercInfo.ToString("F2") + "%|";
				}

				STACachingInfoStr += PercInfoExceptKc2Str + SteekproefTestStr;


				// Sample errors are only acted on here, so they go unnoticed when the Klassiek
				// report is off. In Streng mode the exception leaves before CachingInfoStr is set
				// and before the lists are cleared.
				if (SteekproefTestGedaan && AantalSteekproefFouten != 0) {
					STACachingInfoStr += "{#err=" + AantalSteekproefFouten + "}";
					string Mededeling = Node.GeefNodeIdStr() + ": Er zijn steekproef-errors bij maken cache: [" + STACachingInfoStr + "]";
					if (GraphSettings.DOE_STEEKPROEFTEST_NA_INPUTGROEPEN_ANALYSE == eWcGrSteekproefTestNaAnalyse.Streng) {
						throw new AldeRenException("WG_GR_G_VLEVNKCAVN_STKPRFERR1", AldeRenLogSeverity.BreakpointWaardig, ApplicatieGraphIdStr, Mededeling);
					} else {
						AldeRenLog.LogError("WG_GR_G_VLEVNKCAVN_STKPRFERR2", AldeRenLogSeverity.BreakpointWaardig, ApplicatieGraphIdStr, Mededeling);
					}
				}
			}

			// Stays null when no reporting mode is enabled.
			Node.CachingInfoStr = STACachingInfoStr;


			if (!Node.IsRoot)
			{
				// Emptied so the caller can pass the same list for the next node, which the
				// precondition requires.
				OuderNodeWaarden.Clear();
			}

			if (!Node.IsRoot | IsSkipbareTypologie)
			{
				// Cleared for non-root nodes and whenever the typology input was appended, so the
				// list meets the empty-on-entry precondition next time.
				InputGroepenInfoList.Clear();
			}
		}
	}
}

/*
 * Builds a human-readable dump of a condensed graph and returns it as a list of lines, logging
 * every line through DhDbLog.LogTrace as it is added. It writes header counts, optional session
 * and graph-instance details, then walks the topological chain from SuperRoot to list each element
 * and gather clusters. It then lists cluster contents, repeats the warm or no-cache node lines,
 * prints special sets, and derives statistics by scanning ElementList, ClusterList, EdgeList and
 * DeelGraphList. The scratch list lzuEdge is shared by the edge-string helpers and cleared after
 * each use. Six "|"-seeded strings pass by ref through MaakNodeExtraInfoStringVoorPrintGraph and
 * are printed afterwards.
 */
using DorviNo;
using System;
using System.Collections.Generic;
#pragma warning disable CA1845 // Use span-based 'string.Concat'
namespace ElriTra
{
	public partial class WcGrGraph
	{
		#region PrintGraph intern
		//
		//============================================================> PrintGraphIntern
		private List<String> PrintGraphIntern(String Tag, bool MetNodeTags, int GraphInstantieId, WcGrSessie? Sessie)
		{
			// Printing expects the condensed form; the DeelGraph statistics further down still
			// test IsGecondenseerd themselves before running.
			DhDbLog.LogAssert(IsGecondenseerd, "WG_GR_G_PRGRAPHI_CONDENS");
			int AantRingClusters = 0;
			int AantInvalid = 0;
			int AantSnOfMetKind = 0;
			// Each turf array is a tally with one counter per entry of the matching name table, so
			// a type's enum value indexes its counter directly.
			int[] EdgeTurf = new int[WcGrGraphEdge.EdgeTypeNamen.Length];
			int[] TopTurf = new int[WcGrGraphElement.TopologieTypeNamen.Length];
			int[] ClTurf = new int[WcGrGraphElement.TopologieTypeNamen.Length];
			// These eleven-slot tallies cover counts 0 through 10, and TurfToString labels them
			// with the text "rest".
			int[] ClVulTurf = new int[11];
			int[] ClExtraEdgeTurf = new int[11];
			int[] NdFanInTurf = new int[11];
			int[] NdFanOutTurf = new int[11];
			int[] ClFanInTurf = new int[11];
			int[] ClFanOutTurf = new int[11];
			int[] NdTurf = new int[WcGrGraphNode.NodeTypeAfkos.Length];
			int[] DgTurf = new int[DeelGraphInhoudTypeNamen.Length];
			int AantWarmOfNoCachedVrijeNode = 0;
			int AantWarmOfNoCachedClusterNode = 0;
			int AantKcOverflows = 0;
			int AantKc = 0;
			int AantWarmOfNoCacheBig = 0;
			ulong SomKcGrootte = 0;
			// Keeps at most the 20 largest cold-cache sizes; once it is full, index 0 always holds
			// the smallest of them so a new size needs only one comparison.
			List<uint> TopKcSizes = new List<uint>(20);
			// Size histograms with 21 buckets each, indexed by (size - 1) divided by the bucket
			// width of 20, 100, 500 or 2500.
			int[] Kc20Turf = new int[21];
			int[] Kc100Turf = new int[21];
			int[] Kc500Turf = new int[21];
			int[] Kc2500Turf = new int[21];
			// Cache sizes of warm-cached and no-cache nodes, sorted and printed largest first at
			// the end.
			List<ulong> WcKcSizes = new List<ulong>(10);
			// Fifty cumulative norms 1000, 2000, ..., 50000: slot k counts the nodes whose size is
			// at most (k + 1) * 1000 and sums their sizes.
			int[] KcStatusPerNormTurf = new int[50];
			long[] KcStatusPerNormSomTurf = new long[50];
			// Capacity covers one line per element and per cluster plus room for about two hundred
			// header and statistics lines.
			List<string> azResultaat = new List<string>(ElementList.Count + ClusterList.Count + 100 + 100);
			String RegelTxt;
			int j;
			//
			WcGrGraphInstantie? GraphInstantie;
			String Key;
			String Value;
			String? BurenTxt = null;
			//
			if (GraphInstantieId >= 0 && Sessie != null)
			{
				DhDbLog.LogAssert(GraphInstantieId >= 0, "WG_GR_G_PRGRAPHI_GIIDNEG");
				DhDbLog.LogAssert(GraphInstantieId < Sessie.GraphInstanties.Length, "WG_GR_G_PRGRAPHI_GIIDBIG");
				DhDbLog.LogAssert(Sessie.SessieSet.Graph == this, "WG_GR_G_PRGRAPHI_OTHRGRPH");
				// Instance data is only used when both a valid id and a session are given; the
				// asserts above check that the id fits the session's GraphInstanties and that the
				// session belongs to this graph.
				GraphInstantie = Sessie.GraphInstanties[GraphInstantieId];
				WcGrWijkInfo WijkInfo = Sessie.SessieSet.WijkInfo;
				byte Typol = WijkInfo.GraphInstantieDefinities[GraphInstantieId].Typologie;
				//
				Key = ApplicatieGraphIdStr + Sessie.ApplicatieSessieIdStr + GraphInstantieId.ToString();
				// Value starts with a comma because it is appended to the session-count line
				// further down.
				Value = ",SesActief=" + DhDbTools.Bool2String(Sessie.IsActief);
				Value += ",GI=" + GraphInstantieId.ToString();
				Value += ",GiTypol=" + Typol.ToString();
				Value += ",UndoBuf=";
				if (Sessie.UndoBuffer == null)
				{
					Value += "X";
				}
				else
				{
					Value += Sessie.UndoBufferLengte.ToString();
					// A length other than 20 is marked with "(d=20)", showing the deviation from
					// that length.
					if (Sessie.UndoBufferLengte != 20)
					{
						Value += "(d=20)";
					}
					Value += "|" + Sessie.UndoBuffer.Aantal.ToString();
				}
				//
				for (j = 1; j < WcGrBuurRelatie.AANTAL_BUURMAN_ITEMS; j++)
				{
					UInt16 BuurInstantieId = WijkInfo.BuurKoppelingen[j][GraphInstantieId];
					// UInt16.MaxValue marks an empty neighbour slot.
					if (BuurInstantieId != UInt16.MaxValue)
					{
						if (BurenTxt != null)
						{
							BurenTxt += ",";
						}

						// Each neighbour appears as "id=relation", separated by commas, e.g.
						// instance 7 in slot j gives "7=" followed by the enum name of j.
						BurenTxt += BuurInstantieId.ToString() + "=" + ((WcGrBuurRelatie.eWcGrBuurMan)(Byte)j).ToString();
					}
				}
				//
				if (BurenTxt == null)
				{
					// "geen" is printed when no slot held a neighbour.
					BurenTxt = "geen";
				}
			}
			else
			{
				GraphInstantie = null;
				// Sessie is cleared as well so that no session data is used later when only one of
				// id and session was valid.
				Sessie = null;
				Key = ApplicatieGraphIdStr;
				// A null Value adds nothing when concatenated onto the session line, so that line
				// then ends after the active-session count.
				Value = null;
			}
			//
			RegelTxt = "Print Graph, start, " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + " [" + Tag + "]";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_START", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			List<WcGrGraphEdge> lzuEdge = new List<WcGrGraphEdge>();
			List<WcGrGraphCluster> lzuWorkClusterList = new List<WcGrGraphCluster>(AantClusters);
			List<string> azWcKcSizes = new List<string>(20);
			// These accumulators start as "|" and get entries appended by the node helper; a
			// Length above 1 later means at least one entry was added.
			string VrijeNodesDodeTypolDep = "|";
			string ClusterNodesDodeTypolDep = "|";
			string NdTagAlwaysNietToegestaan = "|";
			string NdTagAlwaysEen1Optie = "|";
			string NdTagDodeOptiesAnders = "|";
			string NdTagDodeOptiesZelfdeAlsNiet = "|";
			//
			// Eerste regel: graph info.
			//
			RegelTxt = "Graph-info:";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADGRINF", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "#Typol=" + AantalTypologieen.ToString();
			RegelTxt += ",#Node=" + AantNodes.ToString();
			RegelTxt += ",#Cluster=" + AantClusters.ToString();
			RegelTxt += ",#Edge=" + AantEdges.ToString();
			RegelTxt += ",#KoppelEdge=" + KoppelEdgeList.Count.ToString();
			RegelTxt += ",#DeelGraph=" + AantDeelGraphs.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF1", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "#ElementGat=" + ElementFreeList.Count.ToString();
			RegelTxt += ",#ClusterGat=" + ClusterFreeList.Count.ToString();
			RegelTxt += ",#EdgeGat=" + EdgeFreeList.Count.ToString();
			RegelTxt += ",#DeelGraphGat=" + DeelGraphFreeList.Count.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF2", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "#SesSet=" + SessieSetList.Count.ToString();
			RegelTxt += ",#Ses=" + AantalSessies.ToString();
			RegelTxt += ",#ActSes=" + AantalActieveSessies.ToString();
			RegelTxt += Value;
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF3", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			if (GraphInstantie != null)
			{
				RegelTxt = "Buren van GI: " + BurenTxt;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF4", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			//
			RegelTxt = "WorstKcLen=" + EvalNodeKoudCacheWorstCaseLengte.ToString("N0");
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF5", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			if (BinFileVersie == 0)
			{
				// BinFileVersie 0 means the graph was not loaded from a binary file.
				RegelTxt = "Niet uit BinFile gelezen";
			}
			else
			{
				RegelTxt = string.Format("Uit Binfile gelezen: V={0}, id={1}, tag={2}, ", BinFileVersie, BinFileApplicatieGraphIdStr, BinFileApplicatieGraphTag);
				RegelTxt += "file=[{BinFilePad}], code=[{BinFileVingerAfdruk}]";
			}
			//
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_GRPHINF6", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			// Compares the graph's tuning settings with the hard-coded defaults; nothing from this
			// call is added to the returned list.
			GraphSettings.PrintVerschil(WcGrGraphSettings.GraphSettingsHardCoded, eWcGrTuningType.Graph, eWcGrTuningType.HardCoded);
			//
			// Volgende regels: topologisch gesorteerde graph-elementen.
			//
			RegelTxt = "Topological sort:";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADTOPSRT", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			WcGrGraphElement? Element;
			//
			for (Element = SuperRoot; Element != null; Element = Element.TopSort2Leaf)
			{
				// Clusters are collected in topological order here; the cluster section below
				// relies on this list, so this walk must run first.
				if (Element is WcGrGraphCluster)
				{
					lzuWorkClusterList.Add((WcGrGraphCluster)Element);
				}
				//
				RegelTxt = "TS" + Element.TopSortNr.ToString() + "(" + ((Element.DeelGraph == null) ? "-" : Element.DeelGraph.DeelGraphId.ToString()) + ")="
					+ Element.GeefElementIdStr(true, MetNodeTags, 0, null, null);
				//
				bool IsWarm = false;
				if (Element is WcGrGraphNode)
				{
					WcGrGraphNode Node = (WcGrGraphNode)Element;
					// Besides the extra node text, this call may append the node to the shared "|"
					// accumulators that are printed under Speciale Verzamelingen.
					RegelTxt += MaakNodeExtraInfoStringVoorPrintGraph(Node, ref VrijeNodesDodeTypolDep, ref NdTagAlwaysNietToegestaan, ref NdTagAlwaysEen1Optie,
						ref NdTagDodeOptiesAnders, ref NdTagDodeOptiesZelfdeAlsNiet);
					//
					if (GraphInstantie != null)
					{
						// ElementStatusRow is indexed by GraphElementId and adds this instance's
						// status of the node to the line.
						RegelTxt += GraphInstantie.ElementStatusRow[Node.GraphElementId].MaakString(Node, GraphInstantie, Sessie);
					}
					//
					if ((Node.EvalNodeCacheType & (WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)) != 0)
					{
						// Free nodes with Warm or NoCache set are counted separately from cluster
						// nodes, for the percentages at the end.
						IsWarm = true;
						AantWarmOfNoCachedVrijeNode++;
					}
				}
				//
				String EdgeTxt = MaakEdgeStringVoorPrintGraph(Element, Element, lzuEdge);
				RegelTxt = RegelTxt + EdgeTxt;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_MACRELM", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				if (IsWarm)
				{
					// The full line is kept so it can be repeated in the warm and no-cache
					// section.
					azWcKcSizes.Add(RegelTxt);
				}
				//
				lzuEdge.Clear();
			}
			//
			// Volgende regels: informatie over de Clusters met inliggende Nodes.
			//
			RegelTxt = "Inhoud van de Clusters:";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADCLSTR", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			foreach (WcGrGraphCluster Cluster in lzuWorkClusterList)
			{
				// The cluster prefix "TS<nr>(<deelgraph>)=" is reused for the cluster's own line
				// and for each of its nodes.
				string ClusterId = "TS" + Cluster.TopSortNr.ToString() + "(" + ((Cluster.DeelGraph == null) ? "-" : Cluster.DeelGraph.DeelGraphId.ToString()) + ")="
					+ Cluster.GeefElementIdStr();
				//
				if (Cluster.BevatNodes.Length > 2)
				{
					// Only clusters with more than two nodes get a separate line with their
					// cluster edges.
					string ce = MaakClusterEdgeStringVoorPrintGraph(Cluster, lzuEdge);
					RegelTxt = ClusterId + "=" + ce;
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_CLUSTER", DhDbLogSeverity.Info, Key, RegelTxt);
					azResultaat.Add(RegelTxt);
					lzuEdge.Clear();
				}
				//
				foreach (WcGrGraphNode Node in Cluster.BevatNodes)
				{
					// Each node line is addressed as cluster prefix, a dot and the node's
					// IndexInCluster, e.g. "TS12(3)=...".
					RegelTxt = ClusterId + "." + Node.IndexInCluster.ToString() + "="
						+ Node.GeefElementIdStr(false, MetNodeTags, 0, null, null)
						+ MaakNodeExtraInfoStringVoorPrintGraph(Node, ref ClusterNodesDodeTypolDep, ref NdTagAlwaysNietToegestaan, ref NdTagAlwaysEen1Optie, ref NdTagDodeOptiesAnders, ref NdTagDodeOptiesZelfdeAlsNiet);
					//
					if (GraphInstantie != null)
					{
						RegelTxt += GraphInstantie.ElementStatusRow[Node.GraphElementId].MaakString(Node, GraphInstantie, Sessie);
					}
					//
					string EdgeTxt = MaakEdgeStringVoorPrintGraph(Node, Cluster, lzuEdge);
					RegelTxt = RegelTxt + EdgeTxt;
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_CLUSNOD", DhDbLogSeverity.Info, Key, RegelTxt);
					azResultaat.Add(RegelTxt);
					lzuEdge.Clear();
					// Cluster nodes with Warm or NoCache are counted apart from free nodes and
					// also queued for the repeat section.
					if ((Node.EvalNodeCacheType & (WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)) != 0)
					{
						AantWarmOfNoCachedClusterNode++;
						azWcKcSizes.Add(RegelTxt);
					}
				}
			}
			//
			// Volgende regels: set met de warm-cached Nodes (om te herhalen).
			//
			if (GraphSettings.PRINTGRAPH_HERHAALT_WARM_EN_NOCACHED_NODES)
			{
				// Depending on the setting, either all collected warm and no-cache lines are
				// repeated here or only their count is printed.
				RegelTxt = "WarmCached en NoCached Nodes:";
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADWRMCACH1", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				foreach (string st in azWcKcSizes)
				{
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_WRMNOCACHLIN", DhDbLogSeverity.Info, Key, st);
					azResultaat.Add(st);
				}
			}
			else
			{
				RegelTxt = "WarmCached en NoCached Nodes: #" + azWcKcSizes.Count.ToString() + ", geen herhaling wegens setting";
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADWRMCACH2", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			//
			// Volgende regels: speciale edge-sets.
			//
			RegelTxt = "Speciale Verzamelingen:";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADSPECVRZ", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			if (KoppelEdgeList.Count != 0)
			{
				// Koppel edges are printed only when any exist.
				RegelTxt = "KoppelEdges: " + MaakEdgeListStringVoorPrintGraph(KoppelEdgeList, false);
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_KOPPLEDG", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			// A null result means there are no dead edges to report, and the line is skipped.
			RegelTxt = MaakDodeEdgeStringVoorPrintGraph();
			if (RegelTxt != null)
			{
				RegelTxt = "Dode Edges: " + RegelTxt;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_DODDEPEDG", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			// Each special set is printed only if something was appended after the initial "|".
			if (VrijeNodesDodeTypolDep.Length > 1)
			{
				RegelTxt = "Vrije Nodes met Dode Typologie Dependency: " + VrijeNodesDodeTypolDep;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_DODDEPVNT", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			if (ClusterNodesDodeTypolDep.Length > 1)
			{
				RegelTxt = "ClusterNodes met Dode Typologie Dependency: " + ClusterNodesDodeTypolDep;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_DODDEPCNT", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			if (NdTagAlwaysNietToegestaan.Length > 1)
			{
				RegelTxt = "Nodes altijd NietToegestaan: " + NdTagAlwaysNietToegestaan;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_NDANTGSTN", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			if (NdTagAlwaysEen1Optie.Length > 1)
			{
				RegelTxt = "Nodes altijd Toegestaan met 1 levende Optie: " + NdTagAlwaysEen1Optie;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_ND1LVNDOPT", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			if (NdTagDodeOptiesAnders.Length > 1)
			{
				RegelTxt = "Nodes met Dode Opties <> NietToegestaan: " + NdTagDodeOptiesAnders;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_DODOPTIES1", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			if (NdTagDodeOptiesZelfdeAlsNiet.Length > 1)
			{
				RegelTxt = "Nodes met Dode Optie == NietToegestaan: " + NdTagDodeOptiesZelfdeAlsNiet;
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_DODOPTIES2", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
			}
			//
			// Volgende regels: statistieken.
			//
			RegelTxt = "Statistieken:";
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_HEADSTATS", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			for (int i = 0; i < ElementList.Count; i++)
			{
				// Null entries in ElementList are skipped.
				Element = ElementList[i];
				if (Element != null)
				{
					// Sentinel nodes are counted under Sentinel topology and are left out of all
					// other node statistics.
					if (Element is WcGrGraphSentinelNode)
					{
						TurfIncrement(TopTurf, (int)WcGrGraphElement.eWcGrTopologieType.Sentinel);
					}
					else if (Element is WcGrGraphNode)
					{
						WcGrGraphNode n = (WcGrGraphNode)Element;
						//
						TurfIncrement(TopTurf, (int)n.TopologieType);
						//
						int AantOuder = 0;
						int AantKinder = 0;
						// Roots have no parent edges and leaves no child edges, so their queues
						// are not counted and the fan-in or fan-out stays 0.
						if (!n.IsRoot)
						{
							AantOuder = (int)DhDbQueueElement.TelAantalQItemsInQueue(n.QOmvatOuderEdges);
						}
						if (!n.IsLeaf)
						{
							AantKinder = (int)DhDbQueueElement.TelAantalQItemsInQueue(n.QOmvatKindEdges);
						}
						TurfIncrement(NdFanInTurf, AantOuder);
						TurfIncrement(NdFanOutTurf, AantKinder);
						//
						if (GraphInstantie != null
							&& GraphInstantie.ElementStatusRow[i].HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid))
						{
							// Invalid values can only be counted when a graph instance was
							// supplied.
							AantInvalid++;
						}
						//
						TurfIncrement(NdTurf, (byte)n.NodeType);
						// Counts set nodes that are not leaves, printed as #SetNodesMetKinderen.
						if (n.NodeType == WcGrGraphNode.eWcGrNodeType.SN && !n.IsLeaf)
						{
							AantSnOfMetKind++;
						}
						//
						if ((n.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Big) != 0)
						{
							AantWarmOfNoCacheBig++;
						}
						//
						ulong kcsize;
						// Cache types are tested in order Koud, Warm, then exactly NoCache; a node
						// with none of these trips the assert and is treated as size 0.
						if ((n.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Koud) != 0)
						{
							// The cold-cache size is the length of the node's cold cache and also
							// feeds the total, the mean and the top 20.
							kcsize = (ulong)n.EvalNodeKoudCache.Length;
							AantKc++;
							SomKcGrootte += kcsize;
							bool TopRefresh = false;
							// The first 20 sizes are appended; when the twentieth arrives the list
							// is scanned once so index 0 holds the minimum.
							if (TopKcSizes.Count < 20)
							{
								TopKcSizes.Add((uint)kcsize);
								if (TopKcSizes.Count == 20)
								{
									TopRefresh = true;
								}
							}
							else if (kcsize > TopKcSizes[0])
							{
								TopKcSizes[0] = (uint)kcsize;
								TopRefresh = true;
							}
							if (TopRefresh)
							{
								// Finds the smallest entry and swaps it into index 0; e.g. list
								// [9, 4, 7] with 9 at index 0 becomes [4, 9, 7].
								int imn = 0;
								for (int k = 1; k < TopKcSizes.Count; k++)
								{
									if (TopKcSizes[k] < TopKcSizes[imn])
									{
										imn = k;
									}
								}
								if (imn != 0)
								{
									uint vb = TopKcSizes[0];
									TopKcSizes[0] = TopKcSizes[imn];
									TopKcSizes[imn] = vb;
								}
							}
						}
						else if ((n.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0)
						{
							// A warm node contributes the size it would need for its cache,
							// without adding to the cold-cache totals.
							kcsize = n.NodeEvalWarmCacheB.SollKc2Size;
							WcKcSizes.Add(kcsize);
						}
						else if (n.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)
						{
							// A pure no-cache node is recorded with the super-overflow size
							// constant; sizes within 2 of ulong.MaxValue print as "?" in the size
							// list.
							kcsize = KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW;
							WcKcSizes.Add(kcsize);
						}
						else
						{
							DhDbLog.LogAssert(false, "WG_GR_G_PRGRAPHI_NODCACHTP");
							kcsize = 0;
						}
						//
						int gro;
						// The size is narrowed to int for the histograms; anything above
						// int.MaxValue is clamped, and counted as an overflow when it reaches the
						// overflow constant.
						if (kcsize > (ulong)int.MaxValue)
						{
							// Groter dan een Int32, dus afkappen.
							gro = int.MaxValue;
							if (kcsize >= KOUDCACHE_AANTBYTESNODIG_OVERFLOW)
							{
								AantKcOverflows++;
							}
						}
						else
						{
							gro = (int)kcsize;
						}
						// Bucket is (gro - 1) / width, so sizes 1..20 go to bucket 0 and 21..40 to
						// bucket 1; gro = 0 also lands in bucket 0 because integer division
						// truncates toward zero.
						TurfIncrement(Kc20Turf, (gro - 1) / 20);
						TurfIncrement(Kc100Turf, (gro - 1) / 100);
						TurfIncrement(Kc500Turf, (gro - 1) / 500);
						TurfIncrement(Kc2500Turf, (gro - 1) / 2500);
						// The norms are cumulative: a size of 2500 is counted under 3000, 4000,
						// ... 50000 but not under 1000 or 2000.
						for (int k = 0; k < 50; k++)
						{
							int KcEisNorm = (k + 1) * 1000;
							if (gro <= KcEisNorm)
							{
								KcStatusPerNormTurf[k]++;
								KcStatusPerNormSomTurf[k] += gro;
							}
						}
					}
				}
			}
			//
			for (int i = 0; i < ClusterList.Count; i++)
			{
				WcGrGraphCluster Cluster = ClusterList[i];
				if (Cluster != null)
				{
					// Clusters are tallied by topology type in a separate array from nodes.
					TurfIncrement(ClTurf, (int)Cluster.TopologieType);
					int cvAantNodes = Cluster.BevatNodes.Length;
					uint cvAantQItems = DhDbQueueElement.TelAantalQItemsInQueue(Cluster.QOmvatInterneEdges);
					TurfIncrement(ClVulTurf, cvAantNodes);
					// Extra edges are internal queue items minus node count, computed as a signed
					// long; e.g. 4 nodes with 5 internal edges gives 1.
					TurfIncrement(ClExtraEdgeTurf, (int)((long)cvAantQItems - cvAantNodes));
					int AantOuder = 0;
					int AantKinder = 0;
					if (!Cluster.IsRoot)
					{
						AantOuder = (int)DhDbQueueElement.TelAantalQItemsInQueue(Cluster.QOmvatOuderEdges);
					}
					if (!Cluster.IsLeaf)
					{
						AantKinder = (int)DhDbQueueElement.TelAantalQItemsInQueue(Cluster.QOmvatKindEdges);
					}
					TurfIncrement(ClFanInTurf, AantOuder);
					TurfIncrement(ClFanOutTurf, AantKinder);
					// Simple ring clusters are counted here; every other cluster is reported as
					// complex.
					if (Cluster.IsSimpeleRing)
					{
						AantRingClusters++;
					}
				}
			}
			//
			foreach (WcGrGraphEdge e in EdgeList)
			{
				// Null slots in EdgeList are skipped, so only existing edges are tallied by type.
				if (e != null)
				{
					TurfIncrement(EdgeTurf, (int)e.EdgeType);
				}
			}
			//
			// Volgende regels: gemiddelden berekenen en typen opnoemen.
			//
			if (IsGecondenseerd)
			{
				if (AantDeelGraphs == 0)
				{
					RegelTxt = "Er zijn geen DeelGraphs";
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_NODLGRP", DhDbLogSeverity.Info, ApplicatieGraphIdStr, RegelTxt);
					azResultaat.Add(RegelTxt);
				}
				else
				{
					// Voor elke DeelGraph de vulling afzonderlijk bepalen.
					// Doorlopen via het DeelGraph.ElmMetMaxTopSortNr totdat DeelGraph = ongelijk.
					// Daarna ook nog bepalen uit hoeveel Nodes en Clusters de DeelGraph bestaat.
					//
					// sortedlist. key= grenswaarde grootte DeelGraph (in elementen), value= aantal DeelGraphs met die grootte.
					SortedList<int, int> slzuDeelGraphGroottes = new SortedList<int, int>(10);
					// Slot 0 accumulates the nodes inside clusters of the DeelGraph; the other
					// slots count free nodes by their NodeType.
					int[] azAantNdNPerNodeType = new int[WcGrGraphNode.NodeTypeAfkos.Length];
					//
					foreach (WcGrGraph.WcGrDeelGraph DeelGraph in DeelGraphList)
					{
						if (DeelGraph != null)
						{
							// Without a highest element the DeelGraph cannot be walked, so only an
							// error line is written.
							if (DeelGraph.ElmMetMaxTopSortNr == null)
							{
								RegelTxt = "DeelGraph " + DeelGraph.DeelGraphId.ToString() + " heeft geen hoog-Element in de Toplogical Sort";
								DhDbLog.LogError("WG_GR_G_PRGRAPHI_DGRANLHI", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, RegelTxt);
								azResultaat.Add("ERROR: " + RegelTxt);
							}
							else
							{
								// Tellen van aantal Elementen, clusters en nodes per node-type in de DeelGraph
								// Start bij de grootste in de DeelGraph en loop tot aan de kleinste.
								Element = DeelGraph.ElmMetMaxTopSortNr;
								int azAantElementen = 0;
								// The per-type counts are reused across DeelGraphs and must be
								// reset for each one.
								Array.Clear(azAantNdNPerNodeType, 0, azAantNdNPerNodeType.Length);
								do
								{
									// Einde van de DeelGraph bereikt, dus stoppen.
									if (Element.DeelGraph != DeelGraph)
									{
										break;
									}
									azAantElementen++;
									if (Element is WcGrGraphCluster)
									{
										azAantNdNPerNodeType[0] += ((WcGrGraphCluster)Element).BevatNodes.Length;
									}
									else if (Element is WcGrGraphNode)
									{
										WcGrGraphNode.eWcGrNodeType NType = ((WcGrGraphNode)Element).NodeType;
										azAantNdNPerNodeType[(int)NType]++;
									}
									else
									{
										DhDbLog.LogAssert(false, "WG_GR_G_PRGRAPHI_DGELMTP");
									}
									//
									if (Element == DeelGraph.ElmMetMinTopSortNr)
									{
										break;
									}
									Element = Element.TopSort2Leaf;
								} while (Element != null);
								//
								TurfAantallenPerGrootte(slzuDeelGraphGroottes, azAantElementen);
								//
								// Tellen van vulling-types.
								if (azAantNdNPerNodeType[0] == 0)
								{
									if (azAantNdNPerNodeType[(int)WcGrGraphNode.eWcGrNodeType.SN] == 1)
									{
										TurfIncrement(DgTurf, (int)eWcGrDeelGraphInhoudType.SingleSN);
									}
									else
									{
										TurfIncrement(DgTurf, (int)eWcGrDeelGraphInhoudType.MultiSN);
									}
								}
								else if (azAantNdNPerNodeType[(int)WcGrGraphNode.eWcGrNodeType.SN] == 0)
								{
									if (azAantNdNPerNodeType[0] == 1)
									{
										TurfIncrement(DgTurf, (int)eWcGrDeelGraphInhoudType.SingleKN);
									}
									else
									{
										TurfIncrement(DgTurf, (int)eWcGrDeelGraphInhoudType.MultiKN);
									}
								}
								else
								{
									TurfIncrement(DgTurf, (int)eWcGrDeelGraphInhoudType.Mix);
								}
								//
								if (Element != DeelGraph.ElmMetMinTopSortNr)
								{
									if (Element == null)
									{
										RegelTxt = "DeelGraph " + DeelGraph.DeelGraphId.ToString() + " heeft doodlopend segment in de Toplogical Sort";
										DhDbLog.LogError("WG_GR_G_PRGRAPHI_DGRANLNLL", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, RegelTxt);
										azResultaat.Add("ERROR: " + RegelTxt);
									}
									else if (Element.DeelGraph == null)
									{
										string s = Element.GeefElementIdStr();
										RegelTxt = "DeelGraph " + DeelGraph.DeelGraphId.ToString() + " heeft Element " + s + " zonder Deelgraph-verwijzing";
										DhDbLog.LogError("WG_GR_G_PRGRAPHI_DGRANLDG0", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, RegelTxt);
										azResultaat.Add("ERROR: " + RegelTxt);
									}
									else if (Element.DeelGraph != DeelGraph)
									{
										string s = Element.GeefElementIdStr();
										RegelTxt = "DeelGraph " + DeelGraph.DeelGraphId.ToString() + " heeft Element " + s + " met foute Deelgraph-verwijzing: " + Element.DeelGraph.DeelGraphId.ToString();
										DhDbLog.LogError("WG_GR_G_PRGRAPHI_DGRANLDGX", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, RegelTxt);
										azResultaat.Add("ERROR: " + RegelTxt);
									}
									else
									{
										// The loop exits only on one of the three cases above or
										// on the lowest element, so this branch is asserted never
										// to run.
										DhDbLog.LogAssert(false, "WG_GR_G_PRGRAPHI_DGRFOUTFOUT");
									}
								}
								//
								if (DeelGraph.ElmMetMinTopSortNr == null)
								{
									RegelTxt = "DeelGraph " + DeelGraph.DeelGraphId.ToString() + " heeft geen laag-Element in de Toplogical Sort";
									DhDbLog.LogError("WG_GR_G_PRGRAPHI_DGRANLLO", DhDbLogSeverity.Critical, ApplicatieGraphIdStr, RegelTxt);
									azResultaat.Add("ERROR: " + RegelTxt);
								}
							}
						}
					}
					// Prints the size table and the content-type tally, each followed by the
					// DeelGraph count for comparison.
					RegelTxt = "DeelGraph vulling=" + AantallenPerGrootteNaarString(slzuDeelGraphGroottes) + ", #DeelGraph=" + AantDeelGraphs.ToString();
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTDGRVUL", DhDbLogSeverity.Info, ApplicatieGraphIdStr, RegelTxt);
					azResultaat.Add(RegelTxt);
					RegelTxt = "DeelGraph vullingtype=" + TurfToString(DgTurf, DeelGraphInhoudTypeNamen, null, true) + ", #DeelGraph=" + AantDeelGraphs.ToString();
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTDGRVULTP", DhDbLogSeverity.Info, ApplicatieGraphIdStr, RegelTxt);
					azResultaat.Add(RegelTxt);
				}
			}
			//
			RegelTxt = "Edge typen=" + TurfToString(EdgeTurf, WcGrGraphEdge.EdgeTypeNamen, null, IsGecondenseerd) + ", #Edge=" + AantEdges.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTEDGTP", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "Node typen=" + TurfToString(NdTurf, WcGrGraphNode.NodeTypeAfkos, null, true) + ", #Node=" + AantNodes.ToString()
				+ ", #SetNodesMetKinderen=" + AantSnOfMetKind.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTNODTP", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			int NdInCl = TopTurf[(int)WcGrGraphElement.eWcGrTopologieType.InCluster];
			int NdVrij = AantNodes - NdInCl;
			RegelTxt = "Node topologie=" + TurfToString(TopTurf, WcGrGraphElement.TopologieTypeNamen, null, false)
				+ "VrijeNode=#" + NdVrij.ToString() + "|, #Node=" + AantNodes.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTNDTOP", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "Cluster topologie=" + TurfToString(ClTurf, WcGrGraphElement.TopologieTypeNamen, null, false)
				+ ", #Cluster=" + AantClusters.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTCLTOP", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "Cluster vulling=" + TurfToString(ClVulTurf, 0, "rest", false) + ", #ClusterNode=" + NdInCl.ToString();
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTCLVUL", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			RegelTxt = "Cluster extra edges=" + TurfToString(ClExtraEdgeTurf, 0, "rest", false);
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTCLXED", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "Node FanIn=" + TurfToString(NdFanInTurf, 0, "rest", false);
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTNDFANI", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			RegelTxt = "Cluster FanIn=" + TurfToString(ClFanInTurf, 0, "rest", false);
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTCLFANI", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			RegelTxt = "Node FanOut=" + TurfToString(NdFanOutTurf, 0, "rest", false);
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTNDFANO", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			RegelTxt = "Cluster FanOut=" + TurfToString(ClFanOutTurf, 0, "rest", false);
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTCLFANO", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			RegelTxt = "#RingCluster=" + AantRingClusters.ToString();
			// Complex clusters are all clusters minus the simple rings counted above.
			RegelTxt += ",#ComplexCluster=" + (AantClusters - AantRingClusters).ToString();
			RegelTxt += ",#NodeKcOverflow=" + AantKcOverflows.ToString();
			if (GraphInstantie != null)
			{
				RegelTxt += ",#NodeMetInvalidWaarde=" + AantInvalid.ToString();
			}
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTDIVERS", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			//
			{
				// KC cache-status waardes.
				String DelingVrijeNodes;
				String DelingClusterNodes;
				// With no nodes the percentages would divide by zero, so the placeholder text is
				// printed instead.
				if (AantNodes == 0)
				{
					DelingVrijeNodes = "quatano %";
					DelingClusterNodes = "quatano %";
				}
				else
				{
					double Delingsresultaat;
					// Both shares are relative to all nodes; e.g. 3 warm free nodes out of 200
					// prints as 1.50 % under format P2.
					Delingsresultaat = (double)AantWarmOfNoCachedVrijeNode / (double)AantNodes;
					DelingVrijeNodes = Delingsresultaat.ToString("P2");
					Delingsresultaat = (double)AantWarmOfNoCachedClusterNode / (double)AantNodes;
					DelingClusterNodes = Delingsresultaat.ToString("P2");
				}
				RegelTxt = "#WarmOfNoCachedVrijeNodes=" + AantWarmOfNoCachedVrijeNode.ToString() + " (" + DelingVrijeNodes
					+ "), #WarmOfNoCachedClusterNodes=" + AantWarmOfNoCachedClusterNode.ToString() + " (" + DelingClusterNodes
					+ "), #BIG-Nodes=" + AantWarmOfNoCacheBig.ToString();
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTWRMCCH", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				if (WcKcSizes.Count != 0)
				{
					// Sorted ascending and printed from the end, so the list reads largest first;
					// near-maximum markers show as "?".
					WcKcSizes.Sort();
					RegelTxt = "WarmOfNoCache-KC2-sizes=|";
					for (int i = WcKcSizes.Count - 1; i >= 0; i--)
					{
						if (WcKcSizes[i] >= ulong.MaxValue - 2)
						{
							RegelTxt += "?|";
						}
						else
						{
							RegelTxt += WcKcSizes[i].ToString("N0") + "|";
						}
					}
					DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTWCSIZS", DhDbLogSeverity.Info, Key, RegelTxt);
					azResultaat.Add(RegelTxt);
				}
				// The kept top sizes are sorted ascending for printing and summed for SomTop20.
				TopKcSizes.Sort();
				String TopKcSizesS = "|";
				ulong SomTopSize = 0;
				foreach (uint i in TopKcSizes)
				{
					TopKcSizesS = TopKcSizesS + i.ToString("N0") + "|";
					SomTopSize += i;
				}
				if (AantKc == 0)
				{
					Value = "quatano";
				}
				else
				{
					// The mean is the total divided by the node count through LongDelingPosRound;
					// "quatano" replaces it when there are no cold caches.
					Value = DhDbTools.LongDelingPosRound((long)SomKcGrootte, AantKc).ToString("N0");
				}
				RegelTxt = "KC: #Node=" + AantKc.ToString() + ",TotaalSize=" + SomKcGrootte.ToString("N0")
					+ ",MeanSize=" + Value
					+ ",Top20=" + TopKcSizesS
					+ ",SomTop20=" + SomTopSize.ToString("N0");
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_KCTOTSIZ", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				// The start value 1 passed here differs from the 0 used for the count-indexed
				// tallies above.
				RegelTxt = "KC-histogram20=" + TurfToString(Kc20Turf, 1, "rest", true);
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTKCHIST1", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				RegelTxt = "KC-histogram100=" + TurfToString(Kc100Turf, 1, "rest", true);
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTKCHIST2", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				RegelTxt = "KC-histogram500=" + TurfToString(Kc500Turf, 1, "rest", true);
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTKCHIST3", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				RegelTxt = "KC-histogram2500=" + TurfToString(Kc2500Turf, 1, "rest", true);
				DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTKCHIST4", DhDbLogSeverity.Info, Key, RegelTxt);
				azResultaat.Add(RegelTxt);
				//
				if (AantNodes != 0)
				{
					// For each norm the entry is norm/mean size of nodes within it/nodes above
					// it/share above it; e.g. 150 of 200 nodes within 1000 gives
					// "1000/<mean>/50/25.00%|".
					RegelTxt = String.Empty;
					int teller = 0;
					for (int k = 0; k < 50; k++)
					{
						int KcEisNorm = (k + 1) * 1000;
						int AantWarm = KcStatusPerNormTurf[k];
						if (AantWarm == 0)
						{
							Value = "quatano";
						}
						else
						{
							Value = DhDbTools.LongDelingPosRound(KcStatusPerNormSomTurf[k], AantWarm).ToString();
						}
						//
						RegelTxt += KcEisNorm.ToString() + "/" + Value + "/" + (AantNodes - AantWarm).ToString()
							+ "/" + ((1.0d - (double)AantWarm / (double)AantNodes) * 100.0d).ToString("F2") + "%|";
						teller++;
						// Five norms go on each line, so the fifty norms produce ten lines; k ==
						// 49 flushes the last one.
						if (teller == 5 || k == 49)
						{
							RegelTxt = "KC-status per norm=|" + RegelTxt;
							DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_PRTKCNORM", DhDbLogSeverity.Info, Key, RegelTxt);
							azResultaat.Add(RegelTxt);
							RegelTxt = String.Empty;
							teller = 0;
						}
					}
				}
			}
			//
			// Laatste regel: graph info.
			//
			RegelTxt = "Print Graph, einde, " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + " [" + Tag + "]";
			// The closing line repeats the graph id, tag and caller's tag of the opening line so
			// both ends of the dump can be matched.
			DhDbLog.LogTrace("WG_GR_G_PRGRAPHI_END", DhDbLogSeverity.Info, Key, RegelTxt);
			azResultaat.Add(RegelTxt);
			return azResultaat;
		}
		#endregion PrintGraph intern
	}
}

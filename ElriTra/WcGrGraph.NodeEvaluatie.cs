/*
 * Evaluates single nodes of a graph instance and builds and fills their cold evaluation caches.
 * EvalueerNode picks the path for a node from the propagation mode: applying a wish value
 * directly, re-determining the value for an exclusion mutation, or evaluating through the node's
 * cache type. Cache rebuilding walks graph elements along TopSort2Leaf, either all of them or
 * starting from a set of source nodes. In that walk, a node whose option 0 comes back to life adds
 * its SkipOuderKeuze0 children as more work. Cold-cache byte arrays are filled in parts by the
 * calling thread plus helper threads that share one part counter.
 */
using System;
using System.IO.Compression;
using System.Collections.Generic;
using System.Threading;
using DorviNo;

#pragma warning disable 162

namespace ElriTra
{
	/// <summary>
	/// Ontvangt modelinfo vanuit prescreening en biedt overige functionaliteit (methodes) om evaluatie handen en voeten te geven
	/// </summary>
	public partial class WcGrGraph
	{
		/// <summary>
		/// Returns whether the node's state changed. Only the wish-value shortcut writes the status
		/// row here. The exclusion path writes it itself, and the cache evaluators are handed the
		/// node directly.
		/// </summary>
		private bool EvalueerNode(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus, bool BepaalNodeWaarde, bool LogEvalInfo)
		{
			bool gewijzigd;
			// 255 is passed on when no wish value applies, and is kept when the wish-value bit is
			// set but no WensWaardeAanwezig mark exists.
			byte wensWaarde = 255;
			// This is a bit test, so any mode that includes the WensWaarde bit enters this branch,
			// and BepaalNodeWaarde must then be true.
			if ((PropagatieModus & eWcGrPropagatieModus.WensWaarde) != 0)
			{
				DhDbLog.LogAssert(BepaalNodeWaarde, "WG_GR_G_EVALNODE_BPNODWRD");
				sWcGrGraphInstantieElementStatus nodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
				if (nodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig))
				{
					wensWaarde = nodeStatus.GetWensWaarde(Node.GraphNodeExtensie);
					// The wish value is applied directly only while no parent has changed.
					// Otherwise control falls through to full cache evaluation, with the wish
					// value read above passed along.
					if (!nodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.OuderIsGewijzigd))
					{
						gewijzigd = EvalueerNodeNietDankzijWensWaarde(Node, GraphInstantie, Sessie, wensWaarde, PropagatieModus, LogEvalInfo, ref nodeStatus);
						if (gewijzigd)
						{
							// The updated status is stored back into the row only when the
							// wish-value path reports a change.
							GraphInstantie.ElementStatusRow[Node.GraphElementId] = nodeStatus;
						}
						return gewijzigd;
					}
				}
			}
			else if (PropagatieModus == eWcGrPropagatieModus.Uitsluiting)
			{
				EvalueerNodeNietBijMuterenUitsluiting(Node, GraphInstantie, Sessie, LogEvalInfo);
				return true;
			}

			// The mask keeps the four cache-type bits. Init, or any combination of bits, is not a
			// handled case: it reaches default, which asserts and reports no change.
			switch (Node.EvalNodeCacheType & (WcGrGraphNode.eWcGrEvalNodeCacheType.Init | WcGrGraphNode.eWcGrEvalNodeCacheType.Koud | WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache))
			{
				case WcGrGraphNode.eWcGrEvalNodeCacheType.Koud:
					gewijzigd = EvalueerNodeViaEvalNodeKoudCache(Node, GraphInstantie, Sessie, wensWaarde, BepaalNodeWaarde, LogEvalInfo);
					break;
				case WcGrGraphNode.eWcGrEvalNodeCacheType.Warm:
					gewijzigd = EvalueerNodeViaEvalNodeWarmCacheB(Node, GraphInstantie, Sessie, wensWaarde, BepaalNodeWaarde, LogEvalInfo);
					break;
				case WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache:
					gewijzigd = EvalueerNodeZonderCache(Node, GraphInstantie, Sessie, wensWaarde, BepaalNodeWaarde, LogEvalInfo);
					break;
				default:
					DhDbLog.LogAssert(false, "WG_GR_G_EVALNODE_CACHETPDF");
					gewijzigd = false;
					break;
			}
			return gewijzigd;
		}

		/// <summary>
		/// Decides whether the wish value may overwrite the node's value, and applies it to
		/// NodeStatus by ref; the caller stores it. There are four outcomes. If the value is
		/// already equal, nothing changes. If allowed, the value is set and the WaardeInvalid mark
		/// is removed. If forced, the value is set and marked WaardeInvalid. If already invalid,
		/// the value is set and the mark is left as is. In every other case the wish is ignored and
		/// false is returned.
		/// </summary>
		private bool EvalueerNodeNietDankzijWensWaarde(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, byte WensWaarde, eWcGrPropagatieModus PropagatieModus, bool LogEvalInfo, ref sWcGrGraphInstantieElementStatus NodeStatus)
		{
			bool gewijzigd;
			bool toegestaan;
			// Captured before any change so that the log line can show the status before and
			// after.
			string statusVoorStr = null;
			if (LogEvalInfo)
			{
				statusVoorStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
			}
			// Read before ZetWaarde so that both the equality test and the log compare against the
			// value the node had on entry.
			byte oudeWaarde = NodeStatus.GetWaarde(Node.GraphNodeExtensie);
			if (oudeWaarde == WensWaarde)
			{
				gewijzigd = false;
				toegestaan = false;
				string nodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
				DhDbLog.LogTrace("WG_GR_G_EVNDNDWW_WWALOK", DhDbLogSeverity.TraceDetail, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), "WensWaarde " + WensWaarde.ToString() + " is al OK voor " + nodeIdStr + ", dus ongewijzigd");
			}
			else
			{
				// With exactly ZetWaarde|WensWaarde, the possible-value set is not consulted at
				// all. Any other mode checks the wish against the node's possible-value mask.
				if (PropagatieModus == (eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde))
				{
					toegestaan = true;
				}
				else
				{
					uint mogelijkeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
					// A mask of 0 would mean the node has no possible value left, which the assert
					// treats as impossible here.
					DhDbLog.LogAssert(mogelijkeWaarden != 0u, "WG_GR_G_EVNDNDWW_MOGWRD0");
					toegestaan = IsWaardeToegestaan(WensWaarde, mogelijkeWaarden, Node, false);
				}

				if (toegestaan)
				{
					NodeStatus.OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
					NodeStatus.ZetWaarde(WensWaarde, Node.GraphNodeExtensie);
					gewijzigd = true;
				}
				else if ((PropagatieModus & eWcGrPropagatieModus.Forceer) != 0)
				{
					NodeStatus.ZetWaarde(WensWaarde, Node.GraphNodeExtensie);
					gewijzigd = true;
					NodeStatus.Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
				}
				else if (NodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid))
				{
					NodeStatus.ZetWaarde(WensWaarde, Node.GraphNodeExtensie);
					gewijzigd = true;
				}
				else
				{
					gewijzigd = false;
					string nodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
					DhDbLog.LogTrace("WG_GR_G_EVNDNDWW_NEGERWWRD", DhDbLogSeverity.TraceDetail, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), "WensWaarde " + WensWaarde.ToString() + " mag niet voor " + nodeIdStr + ", dus negeer");
				}
			}

			if (LogEvalInfo)
			{
				string nodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
				string wensWaardeStr = ",ww=" + WensWaarde.ToString();
				if (oudeWaarde == WensWaarde)
				{
					string logTekst = "WensWaarde-verwerking: " + nodeIdStr + wensWaardeStr + ": " + statusVoorStr + " => ongewijzigd";
					DhDbLog.LogTrace("WG_GR_G_EVNDNDWW_EVNDNDWW1", DhDbLogSeverity.Trace, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), logTekst);
				}
				else
				{
					if (!toegestaan)
					{
						// The X marks a wish that failed the check, even when Forceer or an
						// existing WaardeInvalid mark still caused it to be stored.
						wensWaardeStr += "X";
					}
					string statusNaStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
					string logTekst = "WensWaarde-verwerking: " + nodeIdStr + wensWaardeStr + ": " + statusVoorStr + " => " + statusNaStr + WaardeIsGewijzigdStr(gewijzigd);
					DhDbLog.LogTrace("WG_GR_G_EVNDNDWW_EVNDNDWW2", DhDbLogSeverity.Trace, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), logTekst);
				}
			}
			return gewijzigd;
		}

		/// <summary>
		/// Handles an exclusion mutation by re-determining the node's value with no wish value
		/// (255), using the typology of this graph instance's definition. The new status is always
		/// written back. The assert expects that this step actually changes the value.
		/// </summary>
		private void EvalueerNodeNietBijMuterenUitsluiting(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, bool LogEvalInfo)
		{
			sWcGrGraphInstantieElementStatus nodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
			string statusVoorStr = null;
			if (LogEvalInfo)
			{
				statusVoorStr = nodeStatus.MaakString(Node, GraphInstantie, Sessie, true);
			}
			iWcGrApplicatieNode applicNode = Node.ApplicNode;
			// The instance Id is used directly as the index into the session's definition array.
			byte typologie = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[(int)GraphInstantie.Id].Typologie;
			string herbepaalInfo;
			bool gewijzigd = HerbepaalNodeWaarde(Node, typologie, 255, true, true, GraphInstantie, Sessie, ref nodeStatus, out herbepaalInfo);
			DhDbLog.LogAssert(gewijzigd, "WG_GR_G_EVNDNBMU_WRDWIJZ");
			GraphInstantie.ElementStatusRow[Node.GraphElementId] = nodeStatus;
			if (LogEvalInfo)
			{
				string nodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
				bool nodeInfoVlag;
				byte nodeInfoByte;
				VerzamelNodeInfo(applicNode, out nodeInfoVlag, out nodeInfoByte);
				string typologieStr = MaakTypologieString(typologie, nodeInfoVlag);
				string statusNaStr = nodeStatus.MaakString(Node, GraphInstantie, Sessie);
				string logTekst = "Mutatie Uitsluiting verwerking: " + nodeIdStr + typologieStr + ": " + statusVoorStr + " => " + statusNaStr + WaardeIsGewijzigdStr(gewijzigd);
				DhDbLog.LogTrace("WG_GR_G_EVNDNBMU_LOGEVAL", DhDbLogSeverity.Trace, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), logTekst);
			}
		}

		/// <summary>
		/// Rebuilds the evaluation cache of every node, visiting elements in TopSort2Leaf order
		/// from the element after SuperRoot up to SuperLeaf. The nodes of a cluster are handled
		/// together. The largest cold cache found updates the field
		/// EvalNodeKoudCacheWorstCaseLengte through ref.
		/// </summary>
		private void RegelEvalNodeCacheVanAlleNodes()
		{
			DhDbLog.LogTrace("WG_GR_G_RENDCAVAN_START", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, "Start regelen EvalNodeCache van alle Nodes");
			if (AantNodes == 0)
			{
				DhDbLog.LogTrace("WG_GR_G_RENDCAVAN_NONODES", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, "Stop regelen EvalNodeCache van alle Nodes: er zijn geen Nodes");
				return;
			}
			WcGrGraphNode worstCaseNode = null;
			// These two lists are scratch buffers reused for every node, so they are only
			// allocated once per run.
			List<WcGrInputGroepenInfoVoorEval> inputGroepenInfoList = new List<WcGrInputGroepenInfoVoorEval>(16);
			List<WcGrNodeInputWaarde> ouderNodeWaarden = new List<WcGrNodeInputWaarde>(16);
			WcGrGraphElement element = SuperRoot.TopSort2Leaf;
			// AantNodes is non-zero here, so at least one element must lie between SuperRoot and
			// SuperLeaf.
			DhDbLog.LogAssert(element != SuperLeaf, "WG_GR_G_RENDCAVAN_SUPRLEAF");
			do
			{
				if (element is WcGrGraphNode)
				{
					WcGrGraphNode node = (WcGrGraphNode)element;
					RegelEvalNodeCacheVanNodeSub(node, false, inputGroepenInfoList, ouderNodeWaarden, ref EvalNodeKoudCacheWorstCaseLengte, ref worstCaseNode);
				}
				else if (element is WcGrGraphCluster)
				{
					WcGrGraphCluster cluster = (WcGrGraphCluster)element;
					for (int i = 0; i < cluster.BevatNodes.Length; i++)
					{
						WcGrGraphNode clusterNode = cluster.BevatNodes[i];
						RegelEvalNodeCacheVanNodeSub(clusterNode, false, inputGroepenInfoList, ouderNodeWaarden, ref EvalNodeKoudCacheWorstCaseLengte, ref worstCaseNode);
						// With this setting on, nodes of the cluster that are already built carry
						// CacheKlaar while later cluster nodes are built. The mark is removed from
						// all of them once the cluster is done.
						if (GraphSettings.STA_SKIPOUDERKEUZE0_TOE)
						{
							clusterNode.Markeer(WcGrGraphElement.eWcGrElementMark.CacheKlaar);
						}
					}
					if (GraphSettings.STA_SKIPOUDERKEUZE0_TOE)
					{
						for (int i = 0; i < cluster.BevatNodes.Length; i++)
						{
							cluster.BevatNodes[i].OnMarkeer(WcGrGraphElement.eWcGrElementMark.CacheKlaar);
						}
					}
				}
				else
				{
					DhDbLog.LogAssert(false, "WG_GR_G_RENDCAVAN_ELMTYP");
				}
				element = element.TopSort2Leaf;
			} while (element != SuperLeaf);
			DhDbLog.LogTrace("WG_GR_G_RENDCAVAN_END", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, string.Format("Klaar vullen EvalNodeCache van alle Nodes, grootste EvalNodeKoudCache = {0:N0}", EvalNodeKoudCacheWorstCaseLengte) + " van Node " + worstCaseNode.GeefNodeIdStr());
		}

		/// <summary>
		/// Rebuilds caches only for the given source nodes and for whatever they pull in. Each
		/// source node is marked CacheInvalid and counted once per distinct element, either the
		/// node itself or its cluster. The walk then starts at the counted element with the highest
		/// TopSortNr and follows TopSort2Leaf until the pending count reaches 0. Children brought
		/// back in by option-0 changes raise the count during the walk.
		/// </summary>
		private void RegelEvalNodeCacheVanNodeList(List<WcGrGraphNode> NodeList, ref int EvalNodeKoudCacheWorstCaseLengte)
		{
			WcGrGraphNode worstCaseNode = null;
			// Kept so that the worst-case log line appears only when this run changed the maximum.
			int oudeWorstCaseLengte = EvalNodeKoudCacheWorstCaseLengte;
			List<WcGrInputGroepenInfoVoorEval> inputGroepenInfoList = new List<WcGrInputGroepenInfoVoorEval>(16);
			List<WcGrNodeInputWaarde> ouderNodeWaarden = new List<WcGrNodeInputWaarde>(16);
			int hoogsteTopSortNr = -1;
			WcGrGraphElement elmMetHoogsteTopSortNr = null;
			int aantalElm = 0;
			WcGrGraphElement element;
			foreach (WcGrGraphNode node in NodeList)
			{
				ZetBronNodeKlaarVoorCachen(node, ref aantalElm, ref hoogsteTopSortNr, ref elmMetHoogsteTopSortNr);
			}
			element = elmMetHoogsteTopSortNr;
			do
			{
				// Elements without either mark are passed over but still walked through, because
				// pending elements can lie further along the order.
				if (element.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet))
				{
					if (element is WcGrGraphNode)
					{
						WcGrGraphNode node = (WcGrGraphNode)element;
						MaakNodeCacheEnZetEvtKinderenKlaar(node, inputGroepenInfoList, ouderNodeWaarden, null, ref aantalElm, ref EvalNodeKoudCacheWorstCaseLengte, ref worstCaseNode);
					}
					else if (element is WcGrGraphCluster)
					{
						WcGrGraphCluster cluster = (WcGrGraphCluster)element;
						MaakCacheVoorClusterNodesEnZetEvtKinderenKlaar(cluster, inputGroepenInfoList, ouderNodeWaarden, ref aantalElm, ref EvalNodeKoudCacheWorstCaseLengte, ref worstCaseNode);
					}
					else
					{
						DhDbLog.LogAssert(false, "WG_GR_G_RENDCAVNL_ELMTYP");
					}
					// One pending element is done. Clearing its marks afterwards means it is not
					// counted again if the walk meets it later.
					aantalElm--;
					element.OnMarkeer(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet);
				}
				element = element.TopSort2Leaf;
			} while (aantalElm > 0);
			if (EvalNodeKoudCacheWorstCaseLengte != oudeWorstCaseLengte)
			{
				DhDbLog.LogTrace("WG_GR_G_RENDCAVNL_WRSTCASESZ", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, "Grootste EvalNodeKoudCache=" + EvalNodeKoudCacheWorstCaseLengte.ToString() + " van Node " + worstCaseNode.GeefNodeIdStr());
			}
		}

		/// <summary>
		/// Runs the list version on a single node, using the shared one-slot list NodeListMet1Node.
		/// Calls therefore must not overlap. The finally block empties the slot even on failure,
		/// and any exception is wrapped with the node's id.
		/// </summary>
		private void RegelEvalNodeCacheVanNode(WcGrGraphNode Node, ref int EvalNodeKoudCacheWorstCaseLengte)
		{
			try
			{
				NodeListMet1Node[0] = Node;
				RegelEvalNodeCacheVanNodeList(NodeListMet1Node, ref EvalNodeKoudCacheWorstCaseLengte);
			}
			catch (Exception ex)
			{
				throw new DhDbException("WG_GR_G_RENDCAVN_EXCEP", DhDbLogSeverity.Error, "Procedure RegelEvalNodeCacheVanNode faalt, Node=" + Node.GeefElementIdStr(), ex);
			}
			finally
			{
				NodeListMet1Node[0] = null;
			}
		}

		/// <summary>
		/// Builds the caches of the cluster's marked nodes. The list is walked by index, not with
		/// foreach, because MaakNodeCacheEnZetEvtKinderenKlaar can append C-edge children of the
		/// same cluster while the loop runs. Those children are then built in the same pass and are
		/// not added to AantalElm. At the end, all three cache marks are removed from every listed
		/// node.
		/// </summary>
		private void MaakCacheVoorClusterNodesEnZetEvtKinderenKlaar(WcGrGraphCluster Cluster, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, ref int AantalElm, ref int EvalNodeKoudCacheWorstCaseLengte, ref WcGrGraphNode EvalNodeKoudCacheWorstCaseNode)
		{
			List<WcGrGraphNode> teCachenNodes = new List<WcGrGraphNode>(Cluster.BevatNodes.Length);
			foreach (WcGrGraphNode node in Cluster.BevatNodes)
			{
				if (node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet))
				{
					teCachenNodes.Add(node);
				}
			}
			for (int i = 0; i < teCachenNodes.Count; i++)
			{
				WcGrGraphNode node = teCachenNodes[i];
				MaakNodeCacheEnZetEvtKinderenKlaar(node, InputGroepenInfoList, OuderNodeWaarden, teCachenNodes, ref AantalElm, ref EvalNodeKoudCacheWorstCaseLengte, ref EvalNodeKoudCacheWorstCaseNode);
				if (GraphSettings.STA_SKIPOUDERKEUZE0_TOE)
				{
					node.Markeer(WcGrGraphElement.eWcGrElementMark.CacheKlaar);
				}
			}
			foreach (WcGrGraphNode node in teCachenNodes)
			{
				node.OnMarkeer(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet | WcGrGraphElement.eWcGrElementMark.CacheKlaar);
			}
		}

		/// <summary>
		/// A source node only counts when MarkeerAlsNodig reports true for it. If the node sits in
		/// a cluster, the cluster is counted instead, and only when its own MarkeerAlsNodig reports
		/// true. This keeps a cluster shared by several source nodes from being counted more than
		/// once.
		/// </summary>
		private static void ZetBronNodeKlaarVoorCachen(WcGrGraphNode Node, ref int AantalElm, ref int HoogsteTopSortNr, ref WcGrGraphElement ElmMetHoogsteTopSortNr)
		{
			if (Node.MarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.CacheInvalid))
			{
				WcGrGraphElement element = null;
				WcGrGraphCluster cluster = Node.ZitInCluster;
				if (cluster == null)
				{
					element = Node;
				}
				else if (cluster.MarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.CacheInvalid))
				{
					element = cluster;
				}
				if (element != null)
				{
					AantalElm++;
					// Tracks the counted element with the highest TopSortNr; the list walk starts
					// from it.
					if (element.TopSortNr > HoogsteTopSortNr)
					{
						HoogsteTopSortNr = element.TopSortNr;
						ElmMetHoogsteTopSortNr = element;
					}
				}
			}
		}

		/// <summary>
		/// Builds one node's cache. The incompleteness flag is passed to
		/// RegelEvalNodeCacheVanNodeSub. If the rebuild turns a non-leaf node's dead option 0 into
		/// a live one, which is only checked when STA_SKIPOUDERKEUZE0_TOE is on, its children
		/// linked through SkipOuderKeuze0 edges are marked for rebuilding.
		/// </summary>
		private void MaakNodeCacheEnZetEvtKinderenKlaar(WcGrGraphNode Node, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, List<WcGrGraphNode> TeCachenNodesInCluster, ref int AantalElm, ref int EvalNodeKoudCacheWorstCaseLengte, ref WcGrGraphNode EvalNodeKoudCacheWorstCaseNode)
		{
			bool cacheIncompleet = Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.CacheIncompleet);
			// Captured before the rebuild, because RegelEvalNodeCacheVanNodeSub can change
			// Optie0IsDood.
			bool optie0WasDood = !Node.IsLeaf && Node.Optie0IsDood && GraphSettings.STA_SKIPOUDERKEUZE0_TOE;
			RegelEvalNodeCacheVanNodeSub(Node, cacheIncompleet, InputGroepenInfoList, OuderNodeWaarden, ref EvalNodeKoudCacheWorstCaseLengte, ref EvalNodeKoudCacheWorstCaseNode);
			if (optie0WasDood && !Node.Optie0IsDood)
			{
				ZetKinderenKlaarVoorCachen(Node, TeCachenNodesInCluster, ref AantalElm);
			}
		}

		private static void ZetKinderenKlaarVoorCachen(WcGrGraphNode Node, List<WcGrGraphNode> TeCachenNodesInCluster, ref int AantalElm)
		{
			// The child-edge queue is circular. The walk starts at the first element after the
			// head and stops when it comes back to the head.
			for (DhDbQueueElement queueElement = Node.QOmvatKindEdges.Next; !ReferenceEquals(queueElement, queueElement.QHead); queueElement = queueElement.Next)
			{
				WcGrGraphEdge edge = (WcGrGraphEdge)queueElement.Data;
				if (edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.SkipOuderKeuze0))
				{
					// The child node is the data of the head of the edge's child queue.
					WcGrGraphNode kindNode = (WcGrGraphNode)edge.QHoortBijKindNode.QHead.Data;
					if (kindNode.MarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet, WcGrGraphElement.eWcGrElementMark.CacheIncompleet))
					{
						// A C edge's child is added to the cluster's work list instead of the
						// pending count. Other children add one pending element, either for
						// themselves or once for their cluster.
						if (edge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
						{
							TeCachenNodesInCluster.Add(kindNode);
						}
						else
						{
							WcGrGraphCluster cluster = kindNode.ZitInCluster;
							if (cluster == null)
							{
								AantalElm++;
							}
							else if (cluster.MarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.CacheInvalid | WcGrGraphElement.eWcGrElementMark.CacheIncompleet, WcGrGraphElement.eWcGrElementMark.CacheIncompleet))
							{
								AantalElm++;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills a cold-cache byte array for one node. BepaalPartsEnThreads splits the input
		/// combinations and bytes into parts and chooses a thread count. For example, with 4
		/// threads, helper threads 0, 1 and 2 are started and the calling thread runs as thread 3.
		/// All threads share partTeller, which starts at -1. The masks of possible values that each
		/// thread reports are combined with a bitwise OR into MogelijkeWaardenTotaal.
		/// </summary>
		private byte[] VulEvalNodeKoudCacheByteArray(WcGrGraphNode Node, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte[] InputKeuzeRow, int TotaalAantBytesNodig, int AantInputCombinaties, int TypologieIndex, byte NBits, out uint MogelijkeWaardenTotaal)
		{
			int aantThreads, aantParts, aantCombiPerPart, aantBytesPerPart;
			WcGrTuningVoorVullenKoudCache tuning = GraphSettings.TUNING_VULLEN_KC1;
			BepaalPartsEnThreads(AantInputCombinaties, NBits, TotaalAantBytesNodig, tuning, out aantThreads, out aantParts, out aantCombiPerPart, out aantBytesPerPart);
			if (aantThreads > 1 || LOG_DETAILS_VAN_CACHING)
			{
				DhDbLog.LogTrace("WG_GR_G_VLEVNKCABA_THREADS", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Vul KoudCache met " + aantThreads.ToString() + " threads en in " + aantParts.ToString() + " parts: #combi=" + AantInputCombinaties.ToString("N0") + "/" + aantParts.ToString() + "=" + aantCombiPerPart.ToString("N0") + ", #byte=" + TotaalAantBytesNodig.ToString("N0") + "/" + aantParts.ToString() + "=" + aantBytesPerPart.ToString("N0") + ", #bit=" + NBits.ToString() + " ,KC=" + GeefBronKoudeCacheString(Node));
			}
			byte[] koudCache = new byte[TotaalAantBytesNodig];
			WcGrInterlockedInt partTeller = new WcGrInterlockedInt(-1);
			// The out parameter has to be assigned on every path. The worker call then overwrites
			// it with the calling thread's own mask.
			MogelijkeWaardenTotaal = 0u;
			if (aantThreads == 1)
			{
				// Single thread: one part covers all combinations and all bytes.
				VulEvalNodeKoudCacheByteArrayParts_MT(Node, 0, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, koudCache, 1, AantInputCombinaties, AantInputCombinaties, TotaalAantBytesNodig, TotaalAantBytesNodig, TypologieIndex, NBits, partTeller, tuning, out MogelijkeWaardenTotaal);
			}
			else
			{
				ParameterizedThreadStart threadStart = new ParameterizedThreadStart(VulEvalNodeKoudCacheByteArrayPart_MTS);
				Thread[] hulpThreads = new Thread[aantThreads - 1];
				// Each helper gets its own box for its mask, so threads never write the same
				// result field.
				WcGrBoxedUint[] mogelijkeWaardenPerThread = new WcGrBoxedUint[aantThreads - 1];
				for (int i = 0; i < hulpThreads.Length; i++)
				{
					mogelijkeWaardenPerThread[i] = new WcGrBoxedUint();
					WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS parameters = new WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS(Node, i, InputGroepenInfoList, OuderNodeWaarden, koudCache, aantParts, AantInputCombinaties, aantCombiPerPart, TotaalAantBytesNodig, aantBytesPerPart, TypologieIndex, NBits, partTeller, tuning, mogelijkeWaardenPerThread[i]);
					hulpThreads[i] = new Thread(threadStart);
					// Background threads do not keep the process alive.
					hulpThreads[i].IsBackground = true;
					hulpThreads[i].Start(parameters);
				}
				try
				{
					int threadNr = aantThreads - 1;
					VulEvalNodeKoudCacheByteArrayParts_MT(Node, threadNr, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, koudCache, aantParts, AantInputCombinaties, aantCombiPerPart, TotaalAantBytesNodig, aantBytesPerPart, TypologieIndex, NBits, partTeller, tuning, out MogelijkeWaardenTotaal);
				}
				catch (Exception ex)
				{
					// Setting the counter to PARTNR_BIJ_EXCEPTION lets the helpers see that the
					// run has failed. The finally block still waits for them before the exception
					// leaves this method.
					Interlocked.Exchange(ref partTeller.Getal, PARTNR_BIJ_EXCEPTION);
					string nodeIdStr = Node.GeefNodeIdStr();
					throw new DhDbException("WG_GR_G_VLEVNKCABA_MAINTHREADFL", DhDbLogSeverity.Error, ApplicatieGraphIdStr, "Mainthread faalt bij vullen KoudCache, Node=" + nodeIdStr, ex);
				}
				finally
				{
					for (int i = 0; i < hulpThreads.Length; i++)
					{
						// Each helper is joined before its mask is read, and this happens even
						// after a failure of the calling thread, so no helper is still writing
						// into koudCache once the method has returned.
						hulpThreads[i].Join();
						MogelijkeWaardenTotaal = MogelijkeWaardenTotaal | mogelijkeWaardenPerThread[i].Getal;
					}
				}
				// A CompareExchange with -2 for both arguments only swaps when the value is
				// already -2, so here it acts as an atomic read of the counter. A value at or
				// above PARTNR_BIJ_EXCEPTION means a helper failed.
				if (Interlocked.CompareExchange(ref partTeller.Getal, -2, -2) >= PARTNR_BIJ_EXCEPTION)
				{
					string nodeIdStr = Node.GeefNodeIdStr();
					throw new DhDbException("WG_GR_G_VLEVNKCABA_HULPTHREADFL", DhDbLogSeverity.Error, ApplicatieGraphIdStr, "Eén of meer hulpthreads falen bij vullen KoudCache, Node=" + nodeIdStr, null);
				}
			}
			return koudCache;
		}

		/// <summary>
		/// Same scheme for the groups cold cache. The tuning depends on whether the source cold
		/// cache is a new KC1. For part and thread planning, NBits is reduced by
		/// SkipOptie0VoorKc2Correctie; for example, 3 bits with correction 1 are planned as 2 bits.
		/// The workers still receive the full NBits and the correction.
		/// </summary>
		private byte[] VulEvalNodeKoudCacheByteArrayVoorGroepen(WcGrGraphNode Node, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte[] InputKeuzeRow, int TotaalAantBytesNodig, int AantInputCombinaties, int TypologieIndex, byte NBits, byte SkipOptie0VoorKc2Correctie, out uint MogelijkeWaardenTotaal)
		{
			int aantThreads, aantParts, aantCombiPerPart, aantBytesPerPart;
			WcGrTuningVoorVullenKoudCache tuning;
			if (BepaalBronKoudeCache(Node) == eWcGrBronKoudeCache.NieuweKC1)
			{
				tuning = GraphSettings.TUNING_VULLEN_KC2_MET_KC1;
			}
			else
			{
				tuning = GraphSettings.TUNING_VULLEN_KC2_ZONDER_KC1;
			}
			// The subtraction is cast back to byte. NBits must therefore be at least the
			// correction value for the planning to stay in range.
			BepaalPartsEnThreads(AantInputCombinaties, (byte)(NBits - SkipOptie0VoorKc2Correctie), TotaalAantBytesNodig, tuning, out aantThreads, out aantParts, out aantCombiPerPart, out aantBytesPerPart);
			if (aantThreads > 1 || LOG_DETAILS_VAN_CACHING)
			{
				DhDbLog.LogTrace("WG_GR_G_VLEVNKCABAVG_THREADS", DhDbLogSeverity.Trace, ApplicatieGraphIdStr, Node.GeefNodeIdStr() + ": Vul groepen-KoudCache met " + aantThreads.ToString() + " threads en in " + aantParts.ToString() + " parts: #combi=" + AantInputCombinaties.ToString("N0") + "/" + aantParts.ToString() + "=" + aantCombiPerPart.ToString("N0") + ", #byte=" + TotaalAantBytesNodig.ToString("N0") + "/" + aantParts.ToString() + "=" + aantBytesPerPart.ToString("N0") + ", #bit=" + NBits.ToString() + "-" + SkipOptie0VoorKc2Correctie.ToString() + ", KC=" + GeefBronKoudeCacheString(Node));
			}
			byte[] koudCache = new byte[TotaalAantBytesNodig];
			WcGrInterlockedInt partTeller = new WcGrInterlockedInt(-1);
			MogelijkeWaardenTotaal = 0u;
			if (aantThreads == 1)
			{
				VulEvalNodeKoudCacheByteArrayVoorGroepenParts_MT(Node, 0, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, koudCache, 1, AantInputCombinaties, AantInputCombinaties, TotaalAantBytesNodig, TotaalAantBytesNodig, TypologieIndex, NBits, SkipOptie0VoorKc2Correctie, partTeller, tuning, out MogelijkeWaardenTotaal);
			}
			else
			{
				ParameterizedThreadStart threadStart = new ParameterizedThreadStart(VulEvalNodeKoudCacheByteArrayVoorGroepenPart_MTS);
				Thread[] hulpThreads = new Thread[aantThreads - 1];
				WcGrBoxedUint[] mogelijkeWaardenPerThread = new WcGrBoxedUint[aantThreads - 1];
				for (int i = 0; i < hulpThreads.Length; i++)
				{
					mogelijkeWaardenPerThread[i] = new WcGrBoxedUint();
					WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS parameters = new WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS(Node, i, InputGroepenInfoList, OuderNodeWaarden, koudCache, aantParts, AantInputCombinaties, aantCombiPerPart, TotaalAantBytesNodig, aantBytesPerPart, TypologieIndex, NBits, SkipOptie0VoorKc2Correctie, partTeller, tuning, mogelijkeWaardenPerThread[i]);
					hulpThreads[i] = new Thread(threadStart);
					hulpThreads[i].IsBackground = true;
					hulpThreads[i].Start(parameters);
				}
				try
				{
					int threadNr = aantThreads - 1;
					VulEvalNodeKoudCacheByteArrayVoorGroepenParts_MT(Node, threadNr, InputGroepenInfoList, OuderNodeWaarden, InputKeuzeRow, koudCache, aantParts, AantInputCombinaties, aantCombiPerPart, TotaalAantBytesNodig, aantBytesPerPart, TypologieIndex, NBits, SkipOptie0VoorKc2Correctie, partTeller, tuning, out MogelijkeWaardenTotaal);
				}
				catch (Exception ex)
				{
					// As in the KC1 version, the calling thread's failure is published through the
					// counter before the helpers are joined in the finally block.
					Interlocked.Exchange(ref partTeller.Getal, PARTNR_BIJ_EXCEPTION);
					string nodeIdStr = Node.GeefNodeIdStr();
					throw new DhDbException("WG_GR_G_VLEVNKCABAVG_MAINTHREADFL", DhDbLogSeverity.Error, ApplicatieGraphIdStr, "Mainthread faalt bij vullen KoudCache voor groepen, Node=" + nodeIdStr, ex);
				}
				finally
				{
					for (int i = 0; i < hulpThreads.Length; i++)
					{
						hulpThreads[i].Join();
						MogelijkeWaardenTotaal = MogelijkeWaardenTotaal | mogelijkeWaardenPerThread[i].Getal;
					}
				}
				// An atomic read of the counter after all joins. This detects a failure in any
				// helper thread, which is reported without an inner exception.
				if (Interlocked.CompareExchange(ref partTeller.Getal, -2, -2) >= PARTNR_BIJ_EXCEPTION)
				{
					string nodeIdStr = Node.GeefNodeIdStr();
					throw new DhDbException("WG_GR_G_VLEVNKCABAVG_HULPTHREADFL", DhDbLogSeverity.Error, ApplicatieGraphIdStr, "Eén of meer hulpthreads falen bij vullen KoudCache voor groepen, Node=" + nodeIdStr, null);
				}
			}
			return koudCache;
		}
	}
}

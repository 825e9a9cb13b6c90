/*
 * Wraps an ElriTra WcGrGraph and keeps dictionaries that map ids to application node and edge
 * elements. MaakGraaf creates an empty graph and lets the node and edge creators write into it,
 * leaving it uncondensed until Initieer runs. LaadGraaf runs the same creators against a
 * deserializer helper, builds the graph in one step from persisted files plus the collected
 * specifications, and then lets the helper update both dictionaries; that graph counts as
 * condensed. Both entry points close any current graph first. Exceptions from the graph library
 * are logged and rethrown.
 */
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoonConnectGraph;
using CylaZo.WoonConnectGraph.EdgesCreator;
using CylaZo.WoonConnectGraph.Helpers;
using CylaZo.WoonConnectGraph.NodesCreator;
using ElriTra;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CylaZo.WoonConnectGraph
{
	/// <summary>
	/// Applicatieklasse die gebruikt wordt binnen <see cref="CylaZo.Dependencies.DependencyGraph"/>
	/// om een lookup tabel te hebben voor de code. 
	/// 
	/// Error handling:
	/// In geval van een Exceptie in de graaf wordt de exceptie gelogd en direct doorgezet.
	/// </summary>
	public class DependencyGraphNieuw : IDependencyGraph
	{
		/// <summary>
		/// Set to true after condensing or loading, so that Initieer condenses at most once per
		/// build.
		/// </summary>
		private bool mGecondenseerd;
		private WcGrGraph mGraph;

		public Dictionary<int, ApplicatieNodesListElement> ApplicatieNodeIds { get { return mApplicatieNodeIds; } }
		public Dictionary<int, ApplicatieNodesListElement> ApplicatieGebouwNodeIds
		{
			get
			{
				// Builds a new filtered dictionary on every get, without site-reference nodes, so
				// changes to the result do not reach mApplicatieNodeIds.
				return mApplicatieNodeIds.Where(kv => (kv.Value.IsSiteReferentie == false)).ToDictionary(
					   kv => kv.Key, kv => kv.Value);
			}
		}
		public Dictionary<int, ApplicatieEdgesListElement> ApplicatieEdgeIds { get { return mApplicatieEdgeIds; } }
		public Dictionary<int, ApplicatieEdgesListElement> ApplicatieGebouwEdgeIds
		{
			get
			{
				// Builds a new dictionary on every get, holding only GebouwBrokEdge edges.
				return mApplicatieEdgeIds.Where(kvp => (kvp.Value.SoortEdge == ApplicatieEdgesListElement.EdgeType.GebouwBrokEdge)).ToDictionary(
					kvp => kvp.Key, kvp => kvp.Value);
			}
		}
		public int Id { get; private set; }
		public string Tag { get; private set; }
		public WcGrGraph Graph { get { return mGraph; } }
		/// <summary>
		/// Soms kan dat later nodig zijn (BwgBox etc).
		/// </summary>
		public Woning WoningDefinitie { get; private set; }

		private Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds = new Dictionary<int, ApplicatieNodesListElement>();
		private Dictionary<int, ApplicatieEdgesListElement> mApplicatieEdgeIds = new Dictionary<int, ApplicatieEdgesListElement>();
		private Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<DependencyGraphNieuw>();

		public DependencyGraphNieuw(int id, string tag)
		{
			Id = id;
			Tag = tag;
		}

		/// <summary>
		/// Only works after MaakGraaf or LaadGraaf, because mGraph is assigned only there.
		/// </summary>
		public void SlaGraafOp(string persistanceDir, string persistanceFile, string fingerprint)
		{
			mGraph.MaakBinFile(persistanceDir, persistanceFile, fingerprint);
		}

		public IDependencyGraph LaadGraaf(Woning woningDefinitie, string fingerprint, string persistanceDir, string persistanceFile)
		{
			CloseGraph();

			WoningDefinitie = woningDefinitie;
			var deserializeHelper = new GraphDeserializerHelper();

			// Runs the creators against the helper instead of a live graph, so node and edge
			// specifications exist before the graph is constructed.
			BouwGraphOpVoorDeserialize(woningDefinitie.Gebouwbrokken, woningDefinitie.BijzondereReferenties.SiteReferenties, 
				woningDefinitie.Typologieen, deserializeHelper);

			try
			{
				var wcGrNodeSpecificaties = new List<WcGrGraph.WcGrNodeSpecificatie>();
				var wcGrEdgeSpecificaties = new List<WcGrGraph.WcGrEdgeSpecificatie>();

				foreach (var wcGrNodeSpec in deserializeHelper.GeefApplicatieNodes())
				{
					var wcGrNodeSpecificatie = new WcGrGraph.WcGrNodeSpecificatie(wcGrNodeSpec);

					wcGrNodeSpecificaties.Add(wcGrNodeSpecificatie);
				}

				foreach (var wcGrEdgeSpec in deserializeHelper.GeefEdgeNodes())
				{
					var wcGrEdgeSpecificatie = new WcGrGraph.WcGrEdgeSpecificatie(wcGrEdgeSpec.ApplicatieEdgeId,
						wcGrEdgeSpec.ParentApplicatieNodeId, wcGrEdgeSpec.ChildApplicatieNodeId, wcGrEdgeSpec.buurmanFlags);

					wcGrEdgeSpecificaties.Add(wcGrEdgeSpecificatie);
				}

				mGraph = new ElriTra.WcGrGraph(Id, Tag,
					WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul, persistanceDir, persistanceFile, fingerprint,
					wcGrNodeSpecificaties, wcGrEdgeSpecificaties);

				// Runs only after the graph constructor returns, handing the same specification
				// lists back to the helper before it updates the node and edge dictionaries.
				deserializeHelper.SetUpdatedId(wcGrNodeSpecificaties, wcGrEdgeSpecificaties);
				deserializeHelper.UpdateNode(mApplicatieNodeIds);
				deserializeHelper.UpdateEdge(mApplicatieEdgeIds);

				// A loaded graph needs no condensing, so a later Initieer skips it.
				mGecondenseerd = true;
			}
			catch(Exception e)
			{
				m_Logger.ErrorFormat("Exceptie in ElriTra (new WcGrGraph): {0} {1}", e.Message, e.StackTrace);
				throw;
			}

			return this;
		}

		public IDependencyGraph MaakGraaf(Woning woningDefinitie)
		{
			CloseGraph();

			WoningDefinitie = woningDefinitie;

			// The highest level index is one less than the number of typologies, e.g. three
			// typologies give maxLevel 2.
			byte maxLevel = (woningDefinitie.Typologieen.Count - 1).ToByte();

			try
			{
				mGraph = new ElriTra.WcGrGraph(Id, Tag, maxLevel,
					WcGrGraph.eWcGrGraphMutatieFrequentieNaCondenseren.VrijwelNul);
			}
			catch (Exception e)
			{
				m_Logger.ErrorFormat("Exceptie in ElriTra (new WcGrGraph): {0} {1}", e.Message, e.StackTrace);
				throw;
			}

			BouwGraphOp(woningDefinitie.Gebouwbrokken, woningDefinitie.BijzondereReferenties.SiteReferenties, woningDefinitie.Typologieen);

			return this;
		}

		private void BouwGraphOp(Collection<Gebouwbrok> gebouwbrokken, Collection<SiteReferentie> siteReferenties,
			Collection<Typologie> typologieen)
		{	
			// Gebouwbrok nodes come first, then site-reference nodes, and only then edges, since
			// the edge creators read the same node dictionary the node creators fill.
			var nodesCreatorGebouw = new NodesCreatorGebouw(mGraph, mApplicatieNodeIds, Tag);
			nodesCreatorGebouw.CreateNodes(gebouwbrokken, WoningDefinitie, typologieen);

			var nodesCreatorSiteReferenties = new NodesCreatorSiteReferentie(mGraph, mApplicatieNodeIds);
			nodesCreatorSiteReferenties.CreateNodes(siteReferenties);

			var edgesCreatorGebouw = new EdgesCreatorGebouw(mGraph, mApplicatieNodeIds, mApplicatieEdgeIds);
			edgesCreatorGebouw.CreateEdges(gebouwbrokken);

			var edgesCreatorReferentie = new EdgesCreatorReferentie(mGraph, mApplicatieNodeIds, mApplicatieEdgeIds);
			edgesCreatorReferentie.CreateEdges(gebouwbrokken);

			// Marks the fresh graph as uncondensed so the next Initieer condenses it.
			mGecondenseerd = false;
		}

		private void BouwGraphOpVoorDeserialize(Collection<Gebouwbrok> gebouwbrokken, Collection<SiteReferentie> siteReferenties,
			Collection<Typologie> typologieen, GraphDeserializerHelper deserializeHelper)
		{
			// Same creator order as BouwGraphOp, but everything is recorded into the helper.
			var nodesCreatorGebouw = new NodesCreatorGebouw(deserializeHelper, mApplicatieNodeIds, Tag);
			nodesCreatorGebouw.CreateNodes(gebouwbrokken, WoningDefinitie, typologieen);

			var nodesCreatorSiteReferenties = new NodesCreatorSiteReferentie(deserializeHelper, mApplicatieNodeIds);
			nodesCreatorSiteReferenties.CreateNodes(siteReferenties);

			var edgesCreatorGebouw = new EdgesCreatorGebouw(deserializeHelper, mApplicatieNodeIds, mApplicatieEdgeIds);
			edgesCreatorGebouw.CreateEdges(gebouwbrokken);

			var edgesCreatorReferentie = new EdgesCreatorReferentie(deserializeHelper, mApplicatieNodeIds, mApplicatieEdgeIds);
			edgesCreatorReferentie.CreateEdges(gebouwbrokken);

			// Set back to true by LaadGraaf once the graph has been constructed.
			mGecondenseerd = false;
		}

		public void Initieer()
		{
			if (mGecondenseerd == false)
			{
				try
				{
					mGraph.CondenseerGraph();
				}
				catch (Exception e)
				{
					m_Logger.ErrorFormat("Exceptie in ElriTra (Graph.CondenseerGraph): {0} {1}", e.Message, e.StackTrace);
					throw;
				}

				mGecondenseerd = true;
			}
		}

		public void CloseGraph()
		{
			// Does nothing when no graph has been made yet.
			if (Graph != null)
			{
				try
				{
					Graph.Close();
				}
				catch (Exception e)
				{
					m_Logger.ErrorFormat("Exceptie in ElriTra (Graph.Close): {0} {1}", e.Message, e.StackTrace);
					throw;
				}
			}
		}

		public List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			// Walks every root gebouwbrok node, listing the node and then its Descendants, and
			// keeps only entries whose Id occurs in the input. The input order is ignored. A
			// gebouwbrok reachable from two roots appears twice, and input items found in no tree
			// are dropped.
			return mApplicatieNodeIds.Values.Where(node => node.IsRoot && (node.IsSiteReferentie == false))
				.SelectMany(node => new ApplicatieNodesListElement[] { node }.Concat(node.Descendants()).Select(desc => desc.Gebouwbrok))
				.Where(gebouwbrok => gebouwbrokken.Any(g => g.Id == gebouwbrok.Id)).ToList();
		}

		public List<Gebouwbrok> SortNew(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			// Reverse, Distinct, reverse keeps the last occurrence of each duplicate: [A,B,A,C]
			// becomes [C,A,B,A], then [C,A,B], then [B,A,C]. Distinct compares Gebouwbrok objects,
			// not their Id.
			var gebouwbrokkenSorted = Sort(gebouwbrokken);
			gebouwbrokkenSorted.Reverse();
			var gebouwbrokkenUniqueReverse = gebouwbrokkenSorted.Distinct().ToList();
			gebouwbrokkenUniqueReverse.Reverse();

			return gebouwbrokkenUniqueReverse;
		}
	}
}

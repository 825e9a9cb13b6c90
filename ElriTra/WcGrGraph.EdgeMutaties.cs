/*
 * Keeps the graph's topological-sort chain and its DeelGraphs consistent when edges are added,
 * removed or changed, and condenses a whole graph once. A new edge between two DeelGraphs merges
 * them. The smaller side is relinked in the doubly linked chain (TopSort2Root toward higher
 * TopSortNr, TopSort2Leaf toward lower) and renumbered so the two sit next to each other; the
 * other DeelGraph is then destroyed. Removing or changing an edge on a condensed graph rebuilds
 * the affected cluster or DeelGraph, clears all session undo buffers and propagates from the
 * edge's child node to active sessions. Private test helpers rebuild the graph from node and edge
 * specs or a bin file and compare written bin files.
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra
{
	public partial class WcGrGraph
	{
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------

		WcGrGraphEdge VoegToeEdgeOver2DeelGraphs( int ApplicatieEdgeId, WcGrGraphNode OuderNode,
						WcGrGraphNode KindNode, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags )
		{
			// Aanname: nieuwe edge mag GEEN Cluster creëren
			WcGrGraphCluster OuderNodeCluster;
			WcGrGraphCluster KindNodeCluster;
			WcGrGraphElement OuderNodeElement;	// Dit is bvb KindNode/Cluster/.../Leaf
			WcGrGraphElement KindNodeElement;	// Idem

			// Resolves each node to the cluster and element that stands for it in the condensed
			// graph; the TopSortNr and DeelGraph checks below all work on these elements, not on
			// the raw nodes.
			OuderNode.GeefClusterEnElement(out OuderNodeCluster, out OuderNodeElement);
			KindNode.GeefClusterEnElement(out KindNodeCluster, out KindNodeElement);
			// The edge is created before any renumbering. The code below only merges the two
			// DeelGraphs and moves parts of the chain so that OuderNodeElement ends up above
			// KindNodeElement in the same DeelGraph.
			WcGrGraphEdge EdgeReturn = MaakNieuweEdgeWaarbijGeenClusterOntstaat(
								OuderNodeElement, OuderNode, KindNodeElement, KindNode,
								ApplicatieEdgeId, BuurManFlags );

			// Stelling: het is het meest efficiënt om bij de DeelGraph met de MINste aantal
			//  TopSortNrs zijn Tsn's te verhogen/verlagen, en de andere DeelGraph daarbij in te passen.
			//  Op deze manier verandert de minste hoeveelheid TopSortNrs.
			WcGrDeelGraph OuderNodeDeelGraph = OuderNodeElement.DeelGraph;
			WcGrDeelGraph KindNodeDeelGraph = KindNodeElement.DeelGraph;
			// Numbers inside a DeelGraph are contiguous, so the element just above its maximum
			// minus its minimum gives its element count, e.g. min 5, max 8, next element 9: 9-5 =
			// 4 elements.
			int OuderDeelGraphAantNodes = (OuderNodeDeelGraph.ElmMetMaxTopSortNr.TopSort2Root.TopSortNr
					- OuderNodeDeelGraph.ElmMetMinTopSortNr.TopSortNr);
			// Als beide DeelGraphs even groot zijn, dan kiezen we OuderNodeDeelGraph.
			bool NeemKindNodeDeelGraph = ( (KindNodeDeelGraph.ElmMetMaxTopSortNr.TopSort2Root.TopSortNr
					- KindNodeDeelGraph.ElmMetMinTopSortNr.TopSortNr) < OuderDeelGraphAantNodes );

			// A higher TopSortNr for the parent means the order is already right and only the
			// DeelGraphs need to become adjacent; otherwise the two must also swap places in the
			// chain.
			if( OuderNodeElement.TopSortNr > KindNodeElement.TopSortNr )
			{
				// OK, zie plaatje in Tekeningetjes.txt voor alle varianten

				if( OuderNodeDeelGraph.ElmMetMinTopSortNr.TopSort2Leaf == KindNodeDeelGraph.ElmMetMaxTopSortNr )
				{
					// VARIANT 1
					if( NeemKindNodeDeelGraph )
					{
						// Variant 1: the Kind DeelGraph lies directly below the Ouder one, so no
						// element moves (delta 0); only the DeelGraph reference of the smaller
						// side is switched to the other.
						PasTopSortNrsEnEvtDeelGraphRefAanVanDeelGraph( KindNodeDeelGraph, 0, OuderNodeDeelGraph );
					}
					else
					{
						PasTopSortNrsEnEvtDeelGraphRefAanVanDeelGraph( OuderNodeDeelGraph, 0, KindNodeDeelGraph );
					}
				}
				else
				{
					// VARIANT 3 of 4 (NIET varianten 2 of 5)
					// Gemakshalve maken we nu ALTIJD een extra DeelGraph in het midden.
					WcGrDeelGraph MiddenDeelGraph = new WcGrDeelGraph( -1,
								OuderNodeDeelGraph.ElmMetMinTopSortNr.TopSort2Leaf,
								KindNodeDeelGraph.ElmMetMaxTopSortNr.TopSort2Root );
					// MiddenDeelGraph is bounded by the element just below Ouder's lowest and the
					// element just above Kind's highest, i.e. whatever lies between the two in the
					// chain. It gets id -1 and is used only as a swap partner here.
					if( NeemKindNodeDeelGraph )
					{
						// Kind moves up past the middle block to sit directly under Ouder, and its
						// elements take Ouder as their DeelGraph.
						SwapBuurDeelGraphsInTopSort( MiddenDeelGraph, KindNodeDeelGraph, null, OuderNodeDeelGraph );
					}
					else
					{
						// Ouder moves down past the middle block to sit directly above Kind, and
						// its elements take Kind as their DeelGraph.
						SwapBuurDeelGraphsInTopSort( OuderNodeDeelGraph, MiddenDeelGraph, KindNodeDeelGraph, null );
					}
				}
			}
			else
			{
				// Variant 2: Ouder lies directly below Kind, so one swap of these two neighbours
				// restores the order and makes them adjacent.
				if( KindNodeDeelGraph.ElmMetMinTopSortNr.TopSort2Leaf == OuderNodeDeelGraph.ElmMetMaxTopSortNr )
				{
					// VARIANT 2
					if( NeemKindNodeDeelGraph )
					{
						// Kind (Hoog) and Ouder (Laag) change places; Kind's elements are
						// reassigned to Ouder. The other branch reassigns Ouder's elements to Kind
						// instead.
						SwapBuurDeelGraphsInTopSort( KindNodeDeelGraph, OuderNodeDeelGraph, OuderNodeDeelGraph, null );
					}
					else
					{
						SwapBuurDeelGraphsInTopSort( KindNodeDeelGraph, OuderNodeDeelGraph, null, KindNodeDeelGraph );
					}
				}
				else
				{
					// VARIANT 5 of 4 (NIET 1 of 3)
					// Idem aan de varianten bij Variant 3 of 4 hierboven: ook hier ontstaat een extra DeelGraph.
					if( NeemKindNodeDeelGraph )
					{
						// VARIANT 5
						WcGrDeelGraph MiddenDeelGraph = new WcGrDeelGraph( -1,
									KindNodeDeelGraph.ElmMetMinTopSortNr.TopSort2Leaf,
									OuderNodeDeelGraph.ElmMetMinTopSortNr );
						// Here the middle block runs from Ouder's lowest element up to just below
						// Kind, so it includes Ouder; moving Kind below it leaves Kind directly
						// under Ouder.
						SwapBuurDeelGraphsInTopSort( KindNodeDeelGraph, MiddenDeelGraph, OuderNodeDeelGraph, null );
					}
					else
					{
						// VARIANT 4
						WcGrDeelGraph MiddenDeelGraph = new WcGrDeelGraph( -1,
									KindNodeDeelGraph.ElmMetMaxTopSortNr,
									OuderNodeDeelGraph.ElmMetMaxTopSortNr.TopSort2Root );
						// Here the middle block runs from just above Ouder up to Kind's highest
						// element, so it includes Kind; moving Ouder above it leaves Ouder
						// directly over Kind.
						SwapBuurDeelGraphsInTopSort( MiddenDeelGraph, OuderNodeDeelGraph, null, KindNodeDeelGraph );
					}
				}
			}

			// In every variant the side chosen by NeemKindNodeDeelGraph now borders the other one
			// and already points to it. Widening the kept DeelGraph's bound by the other's end
			// bound therefore covers both, and the emptied DeelGraph can be destroyed.
			if( NeemKindNodeDeelGraph )
			{
				OuderNodeDeelGraph.ElmMetMinTopSortNr = KindNodeDeelGraph.ElmMetMinTopSortNr;
				VernietigDeelGraph( KindNodeDeelGraph );
			}
			else
			{
				KindNodeDeelGraph.ElmMetMaxTopSortNr = OuderNodeDeelGraph.ElmMetMaxTopSortNr;
				VernietigDeelGraph( OuderNodeDeelGraph );
			}

			return EdgeReturn;
		}

		/// <summary>
		/// Swaps two neighbouring blocks in the chain, Hoog directly above Laag, by relinking their
		/// ends and shifting their numbers. Exactly one of HoogNieuw/LaagNieuw is given and becomes
		/// the DeelGraph of that block's elements.
		/// </summary>
		static void SwapBuurDeelGraphsInTopSort( WcGrDeelGraph Hoog, WcGrDeelGraph Laag, WcGrDeelGraph HoogNieuw,
							WcGrDeelGraph LaagNieuw	)
		{
			// True only when exactly one of the two new references is null.
			DhDbLog.LogAssert( !((HoogNieuw == null) == (LaagNieuw == null)),
						"WG_GR_G_SWBRDGITS_NEW1NULL" );

			// The outer neighbours must be read before relinking, because lines below overwrite
			// Hoog's top Root link and Laag's bottom Leaf link.
			WcGrGraphElement HloRoot = Hoog.ElmMetMaxTopSortNr.TopSort2Root;
			WcGrGraphElement LloLeaf = Laag.ElmMetMinTopSortNr.TopSort2Leaf;

			// DeltaLaag is Laag's size and DeltaHoog is Hoog's size. Example: Laag 10..12, Hoog
			// 13..16, HloRoot 17 gives DeltaLaag 3 and DeltaHoog 4.
			int DeltaLaag = Hoog.ElmMetMinTopSortNr.TopSortNr - Laag.ElmMetMinTopSortNr.TopSortNr;
			int DeltaHoog = HloRoot.TopSortNr - Hoog.ElmMetMinTopSortNr.TopSortNr;

			// After these six assignments the chain reads LloLeaf, Hoog block, Laag block,
			// HloRoot; links inside each block are untouched.
			HloRoot.TopSort2Leaf = Laag.ElmMetMaxTopSortNr;
			Laag.ElmMetMaxTopSortNr.TopSort2Root = HloRoot;
			Laag.ElmMetMinTopSortNr.TopSort2Leaf = Hoog.ElmMetMaxTopSortNr;
			Hoog.ElmMetMaxTopSortNr.TopSort2Root = Laag.ElmMetMinTopSortNr;
			Hoog.ElmMetMinTopSortNr.TopSort2Leaf = LloLeaf;
			LloLeaf.TopSort2Root = Hoog.ElmMetMinTopSortNr;

			// Laag moves up by Hoog's size and Hoog down by Laag's size; in the example Hoog
			// becomes 10..13 and Laag 14..16, so the range stays contiguous.
			PasTopSortNrsEnEvtDeelGraphRefAanVanDeelGraph( Laag, DeltaHoog, LaagNieuw );
			PasTopSortNrsEnEvtDeelGraphRefAanVanDeelGraph( Hoog, -DeltaLaag, HoogNieuw );

			ControleerTopSortNr( Laag.ElmMetMinTopSortNr, false );
			ControleerTopSortNr( Hoog.ElmMetMinTopSortNr, false );
			ControleerTopSortNr( HloRoot, false );
		}

		/// <summary>
		/// Walks one DeelGraph from its lowest to its highest element via TopSort2Root. It adds
		/// DeltaTopSortNr to each element and, when DeelGraphRefNieuw is not null, points each
		/// element and every node inside a cluster to it.
		/// </summary>
		static void PasTopSortNrsEnEvtDeelGraphRefAanVanDeelGraph( WcGrDeelGraph DeelGraph, int DeltaTopSortNr,
						WcGrDeelGraph DeelGraphRefNieuw )
		{
			// The body runs at least once, for the lowest element; the loop ends only on reaching
			// ElmMetMaxTopSortNr, so that element must be reachable upward from the minimum.
			for( WcGrGraphElement El = DeelGraph.ElmMetMinTopSortNr; ; El = El.TopSort2Root )
			{
				El.TopSortNr += DeltaTopSortNr;
				if( DeelGraphRefNieuw != null )
				{
					El.DeelGraph = DeelGraphRefNieuw;
					// Nodes inside a cluster carry their own DeelGraph reference, so they are
					// updated along with the cluster element.
					if( El is WcGrGraphCluster Cl )
					{
						foreach( WcGrGraphNode Nd in Cl.BevatNodes )
						{
							Nd.DeelGraph = DeelGraphRefNieuw;
						}
					}
				}
				if( El == DeelGraph.ElmMetMaxTopSortNr ) break;
			}
		}

		/// <summary>
		/// Asserts that OuderNode has no child edge yet whose child is KindNode, so a duplicate
		/// parent-child edge is reported.
		/// </summary>
		static void ControleerEdgeBestaatNogNiet( WcGrGraphNode OuderNode, WcGrGraphNode KindNode )
		{
			// The child-edge queue is circular with a head element; the walk starts after the head
			// and stops when it comes back to it, so an empty queue runs no iterations.
			for( DhDbQueueElement QOuderEl = OuderNode.QOmvatKindEdges.Next; QOuderEl != QOuderEl.QHead;
							 QOuderEl = QOuderEl.Next )
			{
				WcGrGraphEdge OuderNodeKindEdge = QOuderEl.Data as WcGrGraphEdge;
				WcGrGraphElement OudNdKndEdgeKind =
							OuderNodeKindEdge.QHoortBijKindNode.QHead.Data as WcGrGraphElement;
				DhDbLog.LogAssert( KindNode != OudNdKndEdgeKind,
							"WG_GR_G_CNTEDGBNN_EDGEEXST" );
			}
		}

		/// <summary>
		/// Checks a cluster that the new edge would form from BetrokkenElementen. Every violation
		/// is logged, then one DhDbException is thrown. A new koppel edge, a member whose
		/// application node is a WcGrSetNode, or a non-Eigen edge between two members each counts
		/// as a violation.
		/// </summary>
		void CheckClusterRandvoorwaardenVoorNieuweEdge( int ApplicatieEdgeId, WcGrGraphNode OuderNode,
						WcGrGraphNode KindNode, bool IsKoppelEdge, List<WcGrGraphElement> BetrokkenElementen )
		{
			bool HeeftNodeVanIdleSetNode = false; bool HeeftKoppelEdgeInCluster=false;
			string BetrokkenElementenStr = null; string OuderKindEdgeStr = null;
			string SetNodeStr = null; string KoppelEdgeStr = null;

			// A koppel edge would itself lie inside the cluster, so this is logged before any
			// element is inspected.
			if( IsKoppelEdge )
			{
				MaakElementenStringLazy( BetrokkenElementen, ref BetrokkenElementenStr );
				MaakEdgeInWordingIdStringLazy( ApplicatieEdgeId, OuderNode, KindNode, ref OuderKindEdgeStr );
				DhDbLog.LogError( "WG_GR_G_CCRVWVNE_KPLEDINCLS1", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
						"Nieuwe Koppel-Edge " + OuderKindEdgeStr + " zou binnen nieuw Cluster " + BetrokkenElementenStr
						+ " zitten" );
			}

			// Principe:
			//  1) in de eerste for-loop de Elementen van de te vormen Cluster markeren
			//  2) KoppelEdges en IdleSetNodes binnen de te vormen Cluster opsporen en loggen
			//  3) de markering van de Elementen weer weghalen
			foreach( WcGrGraphElement CREl in BetrokkenElementen )
			{
				// All members are marked in this first loop before any edge is tested, so the
				// second loop sees every member as marked regardless of list order.
				CREl.Markeer( WcGrGraphElement.eWcGrElementMark.InTeVormenCluster );
				if( CREl is WcGrGraphNode CRNd )
				{
					if( CRNd.ApplicNode is WcGrSetNode )
					{
						HeeftNodeVanIdleSetNode = true;
						SetNodeStr = CRNd.GeefNodeIdStr();
						MaakElementenStringLazy( BetrokkenElementen, ref BetrokkenElementenStr );
						MaakEdgeInWordingIdStringLazy( ApplicatieEdgeId, OuderNode, KindNode,
													ref OuderKindEdgeStr );
						DhDbLog.LogError( "WG_GR_G_CCRVWVNE_NODTPICLS1", DhDbLogSeverity.Fatal,
								ApplicatieGraphIdStr, "Nieuwe Edge " + OuderKindEdgeStr
								+ " zou nieuw Cluster " + BetrokkenElementenStr
								+ " maken die SetNode " + SetNodeStr + " zou bevatten" );
					}
				}
			}
			// A child edge counts as a koppel edge inside the cluster when its flags differ from
			// Eigen and its macro child element carries the mark, meaning both ends are members.
			foreach( WcGrGraphElement CREl in BetrokkenElementen )
			{
				for( DhDbQueueElement QAndereEl = CREl.QOmvatKindEdges.Next; QAndereEl != QAndereEl.QHead;
								QAndereEl = QAndereEl.Next )
				{
					WcGrGraphEdge WAndereEdge = QAndereEl.Data as WcGrGraphEdge;
					if( WAndereEdge.BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen )
					{
						if( WAndereEdge.GeefKindElementMacro().HeeftMarkering(
								WcGrGraphElement.eWcGrElementMark.InTeVormenCluster) )
						{
							HeeftKoppelEdgeInCluster = true;
							KoppelEdgeStr = WAndereEdge.GeefEdgeIdStr(true);
							MaakElementenStringLazy( BetrokkenElementen, ref BetrokkenElementenStr );
							MaakEdgeInWordingIdStringLazy( ApplicatieEdgeId, OuderNode, KindNode,
								ref OuderKindEdgeStr );
							DhDbLog.LogError( "WG_GR_G_CCRVWVNE_KPLEDINCLS2", DhDbLogSeverity.Fatal,
								ApplicatieGraphIdStr, "Nieuwe Edge " + OuderKindEdgeStr
								+ " zou nieuw Cluster " + BetrokkenElementenStr
								+ " maken die Koppel-Edge " + KoppelEdgeStr + " bevat" );
						}
					}
				}
			}
			// The InTeVormenCluster mark is cleared on all members before any throw, so no element
			// stays marked after a failure.
			foreach( WcGrGraphElement CREl in BetrokkenElementen )
			{
				CREl.OnMarkeer( WcGrGraphElement.eWcGrElementMark.InTeVormenCluster );
			}

			// Hierboven wordt elke error slechts éénmaal gelogged; we gooien daarom nu een Exception
			//  waarmee de procedure die aanroept er verantwoord mee kan omgaan.
			if( IsKoppelEdge || HeeftNodeVanIdleSetNode || HeeftKoppelEdgeInCluster )
			{
				// OnMarkeer with the two Matternetje flags is applied to every member only on the
				// failure path.
				foreach( WcGrGraphElement CREl in BetrokkenElementen )
				{
					CREl.OnMarkeer(
					WcGrGraphElement.eWcGrElementMark.Koppel_Matternetje | WcGrGraphElement.eWcGrElementMark.Node_IdleSetNodeMatternetje );
				}
				// Only one exception is thrown even if several violations were logged; a
				// koppel-edge violation wins, then a set node, then a koppel edge inside the
				// cluster.
				if( IsKoppelEdge )
				{
					throw new DhDbException( "WG_GR_G_CCRVWVNE_KPLEDINCLS3", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
						"Nieuwe Koppel-Edge " + OuderKindEdgeStr + " zou binnen nieuw Cluster " + BetrokkenElementenStr
						+ " zitten", null );
				}
				else if( HeeftNodeVanIdleSetNode )
				{
					throw new DhDbException( "WG_GR_G_CCRVWVNE_NODTPICLS2", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
						"Nieuwe Edge " + OuderKindEdgeStr
						+ " zou nieuw Cluster " + BetrokkenElementenStr
						+ " maken die SetNode " + SetNodeStr + " zou bevatten", null );
				}
				else if( HeeftKoppelEdgeInCluster )
				{
					throw new DhDbException( "WG_GR_G_CCRVWVNE_KPLEDINCLS4", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
						"Nieuwe Edge " + OuderKindEdgeStr
						+ " zou nieuw Cluster " + BetrokkenElementenStr
						+ " maken die Koppel-Edge " + KoppelEdgeStr + " bevat", null );
				}
				else
				{
					// Reached only when none of the three flags is set, which the enclosing
					// condition excludes; it asserts false.
					DhDbLog.LogAssert( false, "WG_GR_G_CCRVWVNE_LOSTERROR" );
				}
			}
		}

		/// <summary>
		/// Builds the id string only if it is still null, so the several error paths share one
		/// build. Elements A and B give "|A|B|", and an empty list gives "|".
		/// </summary>
		static void MaakElementenStringLazy( List<WcGrGraphElement> Elementen, ref string ElementenStr )
		{
			if( ElementenStr == null )
			{
				ElementenStr = "|";
				foreach( WcGrGraphElement El in Elementen )
				{
					ElementenStr += El.GeefElementIdStr() + "|";
				}
			}
		}

		/// <summary>
		/// Like the element string, the edge description is built once and reused by later log and
		/// exception messages.
		/// </summary>
		static void MaakEdgeInWordingIdStringLazy( int ApplicatieEdgeId, WcGrGraphElement OuderNode,
						WcGrGraphElement KindNode, ref string EdgeStr )
		{
			if( EdgeStr == null)
			{
				EdgeStr = WcGrGraphEdge.GeefEdgeInWordingIdStr( ApplicatieEdgeId, OuderNode, KindNode );
			}
		}

		/// <summary>
		/// Same lazy "|id|id|" format as MaakElementenStringLazy, but for node ids.
		/// </summary>
		internal static void MaakNodesStringLazy( List<WcGrGraphNode> Nodes, ref string NodesStr )
		{
			if( NodesStr == null )
			{
				NodesStr = "|";
				foreach( WcGrGraphNode Nd in Nodes )
				{
					NodesStr += Nd.GeefNodeIdStr() + "|";
				}
			}
		}


		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------


		public List<WcGrSessie.WcGrSessieToestand> VerwijderEdge( int GraphEdgeId )
		{
			try
			{
				// Stays null unless the graph is condensed and has active sessions, so an
				// uncondensed graph always returns null.
				List<WcGrSessie.WcGrSessieToestand> ToestandReturn = null;
				WcGrGraphEdge VerwijderEdge = GetEdgeBijGraphEdgeId( GraphEdgeId );

				// Voor logging/debug
				string EdgeIdStr = VerwijderEdge.GeefEdgeIdStr( true, true, true );
				DhDbLog.LogTrace( "WG_GR_G_VERWEDGE_VERWEDG", DhDbLogSeverity.Detail, ApplicatieGraphIdStr,
						"Verwijder Edge " + EdgeIdStr );
				if( IsGecondenseerd )
				{
					WcGrGraphCluster InClust = null;
					bool ClusIsSimpel = false;
					// Only a C-type edge lies inside a cluster; any other edge on a condensed
					// graph is passed to VerwijderEdgeIntern as a neighbour edge between clusters
					// or nodes.
					bool WasClClEdgeInClust = (IsGecondenseerd && VerwijderEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C);
					bool WasClClEdgeBuurCluOfKn = (IsGecondenseerd && !WasClClEdgeInClust);

					// The child node is read while the edge is still linked; it is the start of
					// the DeelGraph rebuild and of propagation.
					WcGrGraphNode VstOudNode = VerwijderEdge.QHoortBijKindNode.QHead.Data as WcGrGraphNode;
					List<WcGrGraphNode> ExClusterNodes = null;
					if( WasClClEdgeInClust )
					{
						InClust = VerwijderEdge.QHoortBijClusterIntern.QHead.Data as WcGrGraphCluster;
						// Read before the edge is removed, so HerCondenseerCluster gets the ring
						// property of the cluster as it was.
						ClusIsSimpel = InClust.IsSimpeleRing;
						DhDbLog.LogTrace( "WG_GR_G_VERWEDGE_VERWCLEDG", DhDbLogSeverity.Debug,	ApplicatieGraphIdStr,
							"Verwijder Edge " + EdgeIdStr + " uit Cluster " + InClust.GeefClusterIdStr() );

						// Called before VerwijderEdgeIntern, so the cluster is prepared before its
						// internal edge disappears.
						ClusterAfkoelen( InClust );
					}

					VerwijderEdgeIntern(VerwijderEdge, true, true, WasClClEdgeBuurCluOfKn );

					if( WasClClEdgeInClust )
					{
						// The DeelGraph is widened around recondensing, because the cluster may
						// break into several elements that need new TopSortNrs. It is narrowed
						// again afterwards.
						WcGrDeelGraph InDeelGraph = InClust.DeelGraph;
						InDeelGraph.Verbreed();
						ExClusterNodes = HerCondenseerCluster( InClust, ClusIsSimpel );
						MaakDeelTopologicalSortVoorExCluster( InClust, ExClusterNodes,	false, false);
						InDeelGraph.Versmal();
					}
					else
					{
						// Removing an edge between DeelGraph members may split that DeelGraph.
						// Depending on a flag, it is rebuilt over its chain range (from just above
						// its top to just below its bottom) or split in place, keeping the order.
						WcGrDeelGraph Dgr = VstOudNode.DeelGraph;
						if( DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_EDGE )
						{
							MaakDeelGraphsEnToplogicalSortPingPongMethode( Dgr.ElmMetMaxTopSortNr.TopSort2Root,
								Dgr.ElmMetMinTopSortNr.TopSort2Leaf, true, Dgr );
						}
						else
						{
							VersnipperDeelGraphMetBehoudVanToplogicalSort( Dgr );
						}
					}

					// Ter statistiek
					RegelEvalNodeCacheVanNode( VstOudNode, ref EvalNodeKoudCacheWorstCaseLengte );

					// Undo buffers of all sessions are cleared on every condensed removal, even
					// with no active sessions.
					MaakAlleUndoBuffersInMijnSessiesLeeg();
					if( AantalActieveSessies != 0 )
					{
						// Propageer updates door de graph naar de sessies.

						if( WasClClEdgeInClust )
						{
							// After a cluster edge is removed, every node that came out of the
							// cluster is a start point for propagation; otherwise only the removed
							// edge's child node is.
							PropageerDownVanuitNodes( ExClusterNodes, out ToestandReturn );
						}
						else
						{
							PropageerDownVanuitNode( VstOudNode, out ToestandReturn );
						}
					}
				}
				else
				{
					// On an uncondensed graph there is no cluster or DeelGraph structure to
					// repair, so all three flags are false.
					VerwijderEdgeIntern(VerwijderEdge, false, false, false);
				}

				if( mNaMutatiesConsistentieControleren )
				{
					ControleerConsistentieGraph( "Na Verwijder Edge", true );
				}
				return ToestandReturn;
			}
			catch( Exception Anders )
			{
				// Every failure, including a DhDbException from the steps above, is wrapped in a
				// new DhDbException with the original as inner exception.
				throw new DhDbException( "WG_GR_G_VERWEDGE_EXCEP", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
					"Procedure VerwijderEdge faalt", Anders );
			}
		}

		public List<WcGrSessie.WcGrSessieToestand> WijzigEdge( int GraphEdgeId )
		{
			// Uses Eigen as the flags; if the edge already has Eigen, only the propagation below
			// runs.
			return WijzigEdge(GraphEdgeId, WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);
		}

		public List<WcGrSessie.WcGrSessieToestand> WijzigEdge( int GraphEdgeId,
						WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags )
		{
			try
			{
				List<WcGrSessie.WcGrSessieToestand> ToestandReturn = null;
				WcGrGraphEdge m_WijzigEdge = GetEdgeBijGraphEdgeId( GraphEdgeId );

				// Voor logging
				string Meldletter = null;
				// Meldletter stays null for Eigen, and concatenating null adds nothing to the
				// trace text.
				if( BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen )
				{
					Meldletter = ", buur=" + BuurManFlags.ToString();
				}
				DhDbLog.LogTrace( "WG_GR_G_WYZEDGE_WYZEDG", DhDbLogSeverity.Detail, ApplicatieGraphIdStr,
					"Wijzig Edge " + m_WijzigEdge.GeefEdgeIdStr(true, true, true) + Meldletter);
				if( m_WijzigEdge.BuurManFlags != BuurManFlags )
				{
					// The new flags must be nonzero and contain only bits from
					// BUURMANFLAGS_MASKER.
					DhDbLog.LogAssert( (byte)BuurManFlags != 0, "WG_GR_G_WYZEDGE_NOBURMAN" );
					DhDbLog.LogAssert( (BuurManFlags & WcGrBuurRelatie.BUURMANFLAGS_MASKER) == BuurManFlags,
								"WG_GR_G_WYZEDGE_XTRABITS" );
					bool NieuwIsKoppelEdge = !(BuurManFlags == WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);

					if( NieuwIsKoppelEdge )
					{
						// A C-type edge lies inside a cluster on a condensed graph, so turning it
						// into a koppel edge is refused before anything is changed.
						if( IsGecondenseerd && m_WijzigEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C )
						    // Een KoppelEdge mag niet binnen een Cluster liggen
						{
							throw new DhDbException( "WG_GR_G_WYZEDGE_KPLEDINCLS", DhDbLogSeverity.Fatal,
								ApplicatieGraphIdStr, "Cluster-Edge " + m_WijzigEdge.GeefEdgeIdStr(true)
								+ " wordt KoppelEdge, mag niet binnen Cluster", null );
						}
					}
					// The koppel-edge admin is updated only when the edge changes between koppel
					// and Eigen, not when it changes from one non-Eigen value to another.
					if( m_WijzigEdge.IsKoppelEdge != NieuwIsKoppelEdge )
					{
						if( NieuwIsKoppelEdge )
						{
							VoegToeKoppelEdgeAanAdmin( m_WijzigEdge );
						}
						else
						{
							VerwijderKoppelEdgeUitAdmin( m_WijzigEdge );
						}
					}

					// The flags are set after the admin call, and the head string is rebuilt so
					// that later id strings show the new flags.
					m_WijzigEdge.BuurManFlags = BuurManFlags;
					m_WijzigEdge.BepaalEdgeIdHeadStr();
				}

				// Runs even when the flags did not change, so a call with unchanged flags still
				// clears undo buffers and propagates from the child node.
				if( IsGecondenseerd )
				{
					WcGrGraphNode VstOudNode = m_WijzigEdge.QHoortBijKindNode.QHead.Data as WcGrGraphNode;

					// Ter statistiek
					RegelEvalNodeCacheVanNode( VstOudNode, ref EvalNodeKoudCacheWorstCaseLengte );

					MaakAlleUndoBuffersInMijnSessiesLeeg();
					if( AantalActieveSessies != 0 )
					{
						// Propageer updates door de graph naar de sessies.
						PropageerDownVanuitNode( VstOudNode, out ToestandReturn );
					}
				}

				if( mNaMutatiesConsistentieControleren )
				{
					ControleerConsistentieGraph( "Na Wijzig Edge", true );
				}

				return ToestandReturn;
			}
			catch( Exception Anders )
			{
				throw new DhDbException( "WG_GR_G_WYZEDGE_EXCEP", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
					"Procedure WijzigEdge faalt", Anders );
			}
		}


		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------
		// ------------------------------------------------------------------------------

		public void CondenseerGraph()
		{
			try
			{
 				// The graph must not be condensed yet; the assert catches a second call.
 				DhDbLog.LogTrace( "WG_GR_G_CONDENSG_START", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
					"Condenseer Graph " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag +
					", #Node=" + AantNodes + ", #Edge=" + AantEdges );
				DhDbLog.LogAssert( !IsGecondenseerd, "WG_GR_G_CONDENSG_ISCNDNSD" );

				// Without nodes no DeelGraphs are built. In both configurations
				// MaakCompleteTopologicalSort still runs exactly once, here or after the if.
				if( AantNodes == 0 )
				{
					DhDbLog.LogTrace( "WG_GR_G_CONDENSG_NODLGRS", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
								"Er zijn geen DeelGraphs want er zijn geen Nodes" );
					if( DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_CONDENSEER_GRAPH )
					{
						MaakCompleteTopologicalSort();
					}
				}
				else
				{
					// Condenses every element of ElementList with MaakTsk true; the two -1
					// arguments are passed as they stand.
					CondenseerDeelVanGraph( ElementList, /* MaakTsk */ true, -1, -1 );

					// De elementen in de topologicalsort-keten plakken, samen met de sentinelNodes.
					PlakElementenInToplogicalSortKeten();

					if( DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_CONDENSEER_GRAPH )
					{
						// The ping-pong method starts from SuperLeaf numbered 1 and builds the
						// DeelGraphs over the full chain between the two sentinels.
						SuperLeaf.TopSortNr = 1;
						MaakDeelGraphsEnToplogicalSortPingPongMethode( SuperRoot, SuperLeaf, false, null );
					}
					else
					{
						MaakDeelGraphsUitToplogicalSortKeten( SuperRoot, SuperLeaf, null, true, null );
					}
				}

				// With the other method the full topological sort is made only after the
				// DeelGraphs exist, and the DeelGraphs are then linked to it.
				if( !DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_CONDENSEER_GRAPH )
				{
					MaakCompleteTopologicalSort();
					KoppelDeelGraphsAanGegroepeerdeTopologicalSort();
				}

				// Set before the print, cache setup and consistency check, which run on the
				// condensed structures.
				IsGecondenseerd = true;

				PrintTopologicalSortIntern( "Na condenseren", SuperRoot, SuperLeaf, false );

				RegelEvalNodeCacheVanAlleNodes();
				// Unlike the edge mutations, this consistency check always runs after condensing.
				ControleerConsistentieGraph( "Na condenseren", true );

 				DhDbLog.LogTrace( "WG_GR_G_CONDENSG_END", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
					"Condenseer Graph klaar " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag +
					", #Node=" + AantNodes + ", #Edge=" + AantEdges + ", #Cluster=" + AantClusters );

			}
			catch( Exception Anders )
			{
				throw new DhDbException( "WG_GR_G_CONDENSG_EXCEP", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
							"Procedure CondenseerGraph faalt", Anders );
			}

			// Called after the try block, so an exception thrown from it is not wrapped as a
			// CondenseerGraph failure.
			VoerEventueleTestFunctiesUit();
		}

		private void VoerEventueleTestFunctiesUit()
		{
		}

		private void TestBulkConstructor( bool DoeCondenseer, bool DoePrintGraph, bool GraphsZoudenIdentiekMoetenZijn )
		{
			// Copies this graph through the bulk constructor from its own node and edge specs. It
			// can condense and print the copy and, when the graphs should match, checks element
			// ids and compares bin files.
			DhDbLog.LogTrace( "WG_GR_G_TSTBULKCTRS_START", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Start functie TestBulkConstructor" );

			// De bulkconstructor kan alleen gecondenseerd filen of vergelijken
			bool DoeBinStuff = (GraphsZoudenIdentiekMoetenZijn && IsGecondenseerd)
						       && DoeCondenseer && (AantNodes > 0);

			// Bin files are written and compared only when identity is expected, this graph is
			// condensed, the copy is condensed too, and there are nodes.
			List<int> m_NodeGraphElementIds;
			List<int> m_EdgeGraphElementIds;
			List<WcGrNodeSpecificatie> m_NodeSpecificaties = MaakNodeSpecs( out m_NodeGraphElementIds );
			List<WcGrEdgeSpecificatie> m_EdgeSpecificaties = MaakEdgeSpecs( out m_EdgeGraphElementIds );
			// Drops the first and last character of the tag, e.g. "xabcx" becomes "abc"; the tag
			// must be at least two characters long.
			int NewGraphId = ApplicatieGraphId; string NewGraphTag = ApplicatieGraphTag.Substring( 1, ApplicatieGraphTag.Length - 2 );
			// Without the bin comparison the copy is made different on purpose: its id is raised
			// by 1000000 and its tag gets an extra "X".
			if( !DoeBinStuff )
			{
				// Perturberen
				NewGraphId += 1000000;
				NewGraphTag += "X";
			}

			WcGrGraph NewGraph = new WcGrGraph( NewGraphId, NewGraphTag, MaxTypologie,
						GraphMutatieFrequentieNaCondenseren,
						m_NodeSpecificaties, m_EdgeSpecificaties );

			if( DoeCondenseer )
			{
				NewGraph.CondenseerGraph();
			}
			if( DoePrintGraph )
			{
				if( DoeCondenseer)
				{
					NewGraph.PrintGraph( "TestBulkGraph", true );
				}
				else
				{
					DhDbLog.LogTrace( "WG_GR_G_TSTBULKCTRS_SKPPRTGRP", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Skip PrintGraph, want bulk-Graph is niet gecondenseerd" );
				}
			}
			if( GraphsZoudenIdentiekMoetenZijn )
			{
				CheckGraphElementIdsNaMakenNieuweGraph( m_NodeSpecificaties, m_NodeGraphElementIds,
					m_EdgeSpecificaties, m_EdgeGraphElementIds);

				if( DoeBinStuff )
				{
					// Filen en vergelijken
					string BinPath = DhDbFiler.GeefLogDirPad();

					// Both graphs are written to the log directory under the same code "Code002",
					// so any byte difference comes from graph content.
					MaakBinFileIntern( BinPath, "WcBinFile1", "Code002", true );
					NewGraph.MaakBinFileIntern( BinPath, "WcBinFile2", "Code002", true );

					VergelijkBinFiles( BinPath, "WcBinFile1", "WcBinFile2" );
				}
				else
				{
					DhDbLog.LogTrace( "WG_GR_G_TSTBULKCTRS_SKPBFTST", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Skip BinFiles maken en vergelijken, want niet-gecondenseerd (1 of beide Graphen) en/of geen Nodes" );
				}
			}

			DhDbLog.LogTrace( "WG_GR_G_TSTBULKCTRS_EIND", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Einde functie TestBulkConstructor: OK" );
		}

		/// <summary>
		/// Round-trips a condensed, non-empty graph through a bin file. It writes this graph,
		/// builds a new graph from that file and the current specs, writes the new graph and
		/// compares the two files.
		/// </summary>
		private void TestBinFileFuncties()
		{
			if( !IsGecondenseerd )
			{
				DhDbLog.LogTrace( "WG_GR_G_TSTBINFLFNC_SKPCONDNS", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
							"Skip functie TestBinFileFuncties want Graph is niet gecondenseerd" );
				return;
			}
			if( AantNodes == 0 )
			{
				DhDbLog.LogTrace( "WG_GR_G_TSTBINFLFNC_SKPNONODS", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
							"Skip functie TestBinFileFuncties want Graph heeft geen Nodes" );
				return;
			}


			DhDbLog.LogTrace( "WG_GR_G_TSTBINFLFNC_START", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Start functie TestBinFileFuncties" );

			string BinPath = DhDbFiler.GeefLogDirPad();
			MaakBinFileIntern( BinPath, "WcBinFile1", "Code001", true );

			List<int> m_NodeGraphElementIds;
			List<int> m_EdgeGraphElementIds;
			List<WcGrNodeSpecificatie> m_NodeSpecificaties = MaakNodeSpecs( out m_NodeGraphElementIds );
			List<WcGrEdgeSpecificatie> m_EdgeSpecificaties = MaakEdgeSpecs( out m_EdgeGraphElementIds );
			string NewGraphTag = ApplicatieGraphTag.Substring( 1, ApplicatieGraphTag.Length - 2 );
			// This constructor reads the graph from WcBinFile1 with code "Code001", so the file
			// must be written first.
			WcGrGraph NewGraph = new WcGrGraph( ApplicatieGraphId, NewGraphTag, 0,
						BinPath, "WcBinFile1", "Code001", m_NodeSpecificaties, m_EdgeSpecificaties );
			CheckGraphElementIdsNaMakenNieuweGraph( m_NodeSpecificaties, m_NodeGraphElementIds,
				m_EdgeSpecificaties, m_EdgeGraphElementIds);
			NewGraph.MaakBinFileIntern( BinPath, "WcBinFile2", "Code001", true );

			VergelijkBinFiles( BinPath, "WcBinFile1", "WcBinFile2" );

			DhDbLog.LogTrace( "WG_GR_G_TSTBINFLFNC_EIND", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
						"Einde functie TestBinFileFuncties: OK" );
		}

		private void VergelijkBinFiles( string Dir, string FileNaam1, string FileNaam2 )
		{
			// Dir is concatenated directly to the file name, so it must end with a path separator
			// for the file to land inside it.
			string FullPath1 = Dir + FileNaam1 + ".dat";
			string FullPath2 = Dir + FileNaam2 + ".dat";
			long Diff = DhDbFiler.CompareBinFiles( FullPath1, FullPath2, 0L, 0L, 0L, 0L );
			// -1 means identical; any other value is reported in decimal and hex and causes a
			// fatal exception.
			if( Diff == -1 )
			{
				DhDbLog.LogTrace( "WG_GR_G_VRGBINFLS_OK", DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
					"BinFiles zijn identiek" );
			}
			else
			{
				string Msg = string.Format( "BinFiles zijn niet identiek, res={0:N0} (x{1:X})",
					Diff, Diff );
				throw new DhDbException( "WG_GR_G_VRGBINFLS_VERSCHIL1", DhDbLogSeverity.Fatal,
					ApplicatieGraphIdStr, Msg, null );
			}
		}

		/// <summary>
		/// Makes one spec per node in ElementList order. NodeGraphElementIds holds the list index
		/// of each node, so the two output lists run in parallel.
		/// </summary>
		List<WcGrNodeSpecificatie> MaakNodeSpecs( out List<int> NodeGraphElementIds )
		{
			List<WcGrNodeSpecificatie> NodeSpecificaties = new List<WcGrNodeSpecificatie>( AantNodes );
			NodeGraphElementIds = new List<int>( AantNodes );
			for( int i = 0; i < ElementList.Count; i++ )
			{
				// The as-cast yields null both for empty slots and for elements that are not
				// nodes, such as clusters, and these are skipped.
				WcGrGraphNode Nd = ElementList[ i ] as WcGrGraphNode;
				if( Nd != null )
				{
					WcGrNodeSpecificatie NodeSpec = new WcGrNodeSpecificatie( Nd.ApplicNode );
					NodeSpecificaties.Add( NodeSpec );
					NodeGraphElementIds.Add( i );
				}
			}
			// The count of node entries found must equal AantNodes.
			DhDbLog.LogAssert( AantNodes == NodeSpecificaties.Count, "WG_GR_G_MKNODSPCS_NNODES" );

			return NodeSpecificaties;
		}

		/// <summary>
		/// Makes one spec per non-sentinel edge in EdgeList, with the application ids of its micro
		/// parent and child nodes and its flags. EdgeGraphElementIds holds the matching EdgeList
		/// indices in parallel.
		/// </summary>
		List<WcGrEdgeSpecificatie> MaakEdgeSpecs( out List<int> EdgeGraphElementIds )
		{
			// Van alle Edges de bijbehorende EdgeSpecs maken
			List<WcGrEdgeSpecificatie> EdgeSpecificaties = new  List<WcGrEdgeSpecificatie>( AantEdges );
			EdgeGraphElementIds = new List<int>( AantEdges );
			for( int i = 0; i < EdgeList.Count; i++ )
			{
				WcGrGraphEdge Edge = EdgeList[ i ];
				if( Edge != null )
				{
					// Sentinel edges are left out, so only edges between real nodes go into the
					// specs.
					if( WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNietSentinel.BevatEdgeType( Edge.EdgeType ) )
					{
						// The micro parent and child must both be nodes, because a spec refers to
						// them by application node id.
						WcGrGraphNode OuderNd = Edge.GeefOuderElementMicro() as WcGrGraphNode;
						DhDbLog.LogAssert( OuderNd != null, "WG_GR_G_MKEDGSPCS_NOODRNOD" );
						WcGrGraphNode KindNd = Edge.GeefKindElementMicro() as WcGrGraphNode;
						DhDbLog.LogAssert( KindNd != null, "WG_GR_G_MKEDGSPCS_NOKNDNOD" );
						WcGrEdgeSpecificatie EdgeSpec = new WcGrEdgeSpecificatie( Edge.ApplicatieEdgeId,
							OuderNd.ApplicNode.ApplicatieNodeId,
							KindNd.ApplicNode.ApplicatieNodeId, Edge.BuurManFlags );
						EdgeSpecificaties.Add( EdgeSpec );
						EdgeGraphElementIds.Add( i );
					}
				}
			}
			return EdgeSpecificaties;
		}
	}
}

/*
 * Serves as the common base for graph nodes and clusters. It holds an element's id, its root and
 * leaf flags, a bit set of per-calculation marks, topological-sort data and two queue heads
 * listing the element's incoming (parent) and outgoing (child) edges. An element is either built
 * fresh from an id with empty queues, or rebuilt from a binary file record. In the second case the
 * edge queues are refilled by looking up edge ids in Graph.EdgeList, so that list must already
 * hold the edges. BinWriteElm writes the fields and both edge id sets in a fixed order.
 */
using System;
using DorviNo;

namespace ElriTra
{
    abstract class WcGrGraphElement
    {
        //
        // Types en constanten
        //
        internal enum eWcGrTopologieType : byte 
        {
            /// <summary>
            /// These are the values TopologieType returns; their declaration order fixes their
            /// numeric value, Sentinel being 0 and Midden 5.
            /// </summary>
            Sentinel, InCluster, Root, Leaf, RootLeaf, Midden
        };

        /// <summary>
        /// Names come back in declaration order, so indexing with the enum value gives its name,
        /// for example TopologieTypeNamen[(int)eWcGrTopologieType.Leaf] is "Leaf" at index 3.
        /// </summary>
        internal static string[] TopologieTypeNamen = Enum.GetNames(typeof(eWcGrTopologieType));

        //
        // Stijfe elementvelden voor alle kinderklassen
        //
        internal readonly int GraphElementId;

        internal bool IsRoot;                                               // Een Node is root als het geen ingangsedges heeft
        internal bool IsLeaf;                                               // Een Node is leaf als het geen uitgangs edges heeft
        internal DhDbQueueElement QOmvatOuderEdges;                          // Aanroep MaakQHead in constructor nodig
        internal DhDbQueueElement QOmvatKindEdges;                           // Aanroep MaakQHead in constructor nodig

        //
        // Tijdelijke velden die per berekening gewist moeten worden
        //
        [Flags]
        internal enum eWcGrElementMark : ushort
        {
            /// <summary>
            /// The highest flag is 0x08000, so every mark fits the ushort that BinWriteElm writes.
            /// </summary>
            Geen                = 0x00000,
            /// <summary>
            /// Each mark is a single bit, so an element can carry any combination at once and masks
            /// below test or clear several together.
            /// </summary>
            CondenseerFase1     = 0x00001,
            CondenseerFase2     = 0x00002,
            InLaagSet           = 0x00004,
            InHoogSet           = 0x00008,
            LusKind             = 0x00010,
            LusOuder            = 0x00020,
            BepalendeLusOuder   = 0x00040,
            ClusterExitNode     = 0x00080,
            ClusterOpwarmenInPad= 0x00100,
            ClusterOpwarmenVerwerkt = 0x00200,
            InTeVormenCluster   = 0x00400,
            CacheInvalid        = 0x00800,
            CacheIncompleet     = 0x01000,
            CacheKlaar          = 0x02000,
            Koppel_Matternetje  = 0x04000,
            Node_IdleSetNodeMatternetje = 0x08000,
        };

        internal const char SEP_IN_ID_STR = '*';

        /// <summary>
        /// CondenseerFases covers both condensing phases (value 0x0003), for use as a test mask
        /// with MarkeerAlsNodig(Mask, Mark).
        /// </summary>
        internal const eWcGrElementMark CondenseerFases     = (eWcGrElementMark.CondenseerFase1 | eWcGrElementMark.CondenseerFase2);
        internal const eWcGrElementMark NazaatGevonden      =  eWcGrElementMark.InLaagSet;
        internal const eWcGrElementMark NazaatNietGevonden  =  eWcGrElementMark.InHoogSet;
        /// <summary>
        /// NazaatEvtGevonden, InLaagEnHoogSet and ResetMaskVoorFalenNieuweEdge all have the same
        /// value 0x000C, while NazaatGevonden and NazaatNietGevonden each name one of those two
        /// bits.
        /// </summary>
        internal const eWcGrElementMark NazaatEvtGevonden   = (eWcGrElementMark.InLaagSet | eWcGrElementMark.InHoogSet);
        internal const eWcGrElementMark InLaagEnHoogSet     = (eWcGrElementMark.InLaagSet | eWcGrElementMark.InHoogSet);
        internal const eWcGrElementMark ResetMaskVoorFalenNieuweEdge = (eWcGrElementMark.InLaagSet | eWcGrElementMark.InHoogSet);

        /// <summary>
        /// Covers the four loop and exit bits 0x0010 to 0x0080, together 0x00F0.
        /// </summary>
        internal const eWcGrElementMark WarmClusterNodeMask = (
                    eWcGrElementMark.LusKind | eWcGrElementMark.LusOuder | eWcGrElementMark.BepalendeLusOuder | eWcGrElementMark.ClusterExitNode
                );

        /// <summary>
        /// TeCachenElement is 0x1800; GeCachteClusterNode adds CacheKlaar to give 0x3800, so a test
        /// against it succeeds for any cache state.
        /// </summary>
        internal const eWcGrElementMark TeCachenElement = ( eWcGrElementMark.CacheInvalid | eWcGrElementMark.CacheIncompleet
                );
        internal const eWcGrElementMark GeCachteClusterNode = ( eWcGrElementMark.CacheInvalid | eWcGrElementMark.CacheIncompleet | eWcGrElementMark.CacheKlaar
                );

        /// <summary>
        /// Private, so it changes only through the mark methods below and the binary constructor.
        /// </summary>
        private eWcGrElementMark ElementMark;                                       // Markering van het element

        internal WcGrGraph.WcGrDeelGraph DeelGraph;

        internal int TopSortNr;                                             // TopSortNr = 0 betekent niet TopSorted

        /// <summary>
        /// Has the value 0, the same value TopSortNr uses for an element that is not sorted.
        /// </summary>
        internal const int TOPSORT_NR_QUATANO = 0;
        internal const int TOPSORT_NR_VAN_SUPERLEAF = 1;
        internal WcGrGraphElement TopSort2Root;
        internal WcGrGraphElement TopSort2Leaf;



        /// <summary>
        /// Starts with empty parent and child queues, both owned by this element.
        /// </summary>
        protected WcGrGraphElement(int ElementId)
        {
            this.GraphElementId = ElementId;
            QOmvatOuderEdges = DhDbQueueElement.MaakQHead(this);
            QOmvatKindEdges = DhDbQueueElement.MaakQHead(this);
        }


        /// <summary>
        /// Copies the scalar fields from the file record, then rebuilds parent edges before child
        /// edges; DeelGraph, TopSort2Root and TopSort2Leaf are not set here.
        /// </summary>
        protected WcGrGraphElement(WcGrGraphBinFileElement BinFileElm, WcGrGraphBinFileGraph BinFileGraph, WcGrGraph Graph)
        {

            this.GraphElementId = BinFileElm.GraphElementId;
            this.IsRoot = BinFileElm.IsRoot;
            this.IsLeaf = BinFileElm.IsLeaf;
            this.ElementMark = BinFileElm.ElementMark;
            this.TopSortNr = BinFileElm.TopSortNr;

            VulOuderEdges(BinFileElm, BinFileGraph, Graph);
            VulKindEdges(BinFileElm, BinFileGraph, Graph);
        }


        private void VulOuderEdges(WcGrGraphBinFileElement BinFileElm, WcGrGraphBinFileGraph BinFileGraph, WcGrGraph Graph)
        {
            // A fresh head is made so the queue holds only the edges listed in the record.
            QOmvatOuderEdges = DhDbQueueElement.MaakQHead(this);

            // A null list means the element has no parent edges and the queue stays empty.
            if (BinFileElm.OuderEdges != null)
            {
                for (int EdgeIdx = 0; EdgeIdx < BinFileElm.OuderEdges.Length; EdgeIdx++)
                {
                    int EdgeId = BinFileElm.OuderEdges[EdgeIdx];
                    WcGrGraphEdge Edge = Graph.EdgeList[EdgeId];

                    // An edge keeps separate back-links for its cluster ends and node ends, so the
                    // element's runtime type decides which link field receives the queue element.
                    if (this is WcGrGraphCluster)
                    {
                        // A parent edge of this element must name it as its child end in the
                        // file's edge row; the assert checks that before the edge is queued.
                        DhDbLog.LogAssert(BinFileGraph.EdgeRow[EdgeId].KindClusterId == GraphElementId, "WG_GC_ELM_VLODREDG_ODREDGCLS");
                        Edge.QHoortBijKindCluster = QOmvatOuderEdges.VoegAanQToe(Edge);
                    }
                    else
                    {
                        DhDbLog.LogAssert(BinFileGraph.EdgeRow[EdgeId].KindNodeId == GraphElementId, "WG_GC_ELM_VLODREDG_ODREDGNOD");
                        Edge.QHoortBijKindNode = QOmvatOuderEdges.VoegAanQToe(Edge);
                    }
                }
            }
        }


        private void VulKindEdges(WcGrGraphBinFileElement BinFileElm, WcGrGraphBinFileGraph BinFileGraph, WcGrGraph Graph)
        {

            // As for the parent queue, a new head is made so only recorded child edges end up in
            // it.
            QOmvatKindEdges = DhDbQueueElement.MaakQHead(this);

            if (BinFileElm.KindEdges != null)
            {
                for (int EdgeIdx = 0; EdgeIdx < BinFileElm.KindEdges.Length; EdgeIdx++)
                {
                    int EdgeId = BinFileElm.KindEdges[EdgeIdx];
                    WcGrGraphEdge Edge = Graph.EdgeList[EdgeId];

                    if (this is WcGrGraphCluster)
                    {
                        // A child edge of this element must name it as its parent end in the
                        // file's edge row.
                        DhDbLog.LogAssert(BinFileGraph.EdgeRow[EdgeId].OuderClusterId == GraphElementId, "WG_GC_ELM_VLKNDEDG_KNDEDGCLS");
                        Edge.QHoortBijOuderCluster = QOmvatKindEdges.VoegAanQToe(Edge);
                    }
                    else
                    {
                        DhDbLog.LogAssert(BinFileGraph.EdgeRow[EdgeId].OuderNodeId == GraphElementId, "WG_GC_ELM_VLKNDEDG_KNDEDGNOD");
                        Edge.QHoortBijOuderNode = QOmvatKindEdges.VoegAanQToe(Edge);
                    }
                }
            }
        }


        /// <summary>
        /// The checks run in order, so a sentinel is always Sentinel and a node in a cluster is
        /// InCluster whatever its flags; for other elements, IsRoot and IsLeaf both true give
        /// RootLeaf and both false give Midden.
        /// </summary>
        internal eWcGrTopologieType TopologieType
        {
            get
            {
                if (this is WcGrGraphSentinelNode) { return eWcGrTopologieType.Sentinel; }
                else if (this is WcGrGraphNode && (((WcGrGraphNode)this).ZitInCluster != null)) { return eWcGrTopologieType.InCluster; }    // DIT MOGEN GEEN SENTINELS ZIJN
                else if (IsRoot) 
                {
                    if (IsLeaf) { return eWcGrTopologieType.RootLeaf; }
                    else { return eWcGrTopologieType.Root; }
                }
                else if (IsLeaf) { return eWcGrTopologieType.Leaf; }
                else { return eWcGrTopologieType.Midden; }
            }
        }

        internal void Markeer(eWcGrElementMark Mask)
        {
            // Sets the bits with no test; bits already set stay set.
            ElementMark |= Mask;
        }
        internal bool MarkeerAlsNodig(eWcGrElementMark Mark)
        {
            // True only when none of Mark's bits is set yet; if Mark has two bits and one is
            // already set, nothing changes and false comes back.
            bool Gemarkeerd = ((ElementMark & Mark) == 0);
            if (Gemarkeerd)
            {
                ElementMark |= Mark;
            }
            return Gemarkeerd;
        }

        internal bool MarkeerAlsNodig(eWcGrElementMark Mask, eWcGrElementMark Mark)
        {
            // Tests one set of bits but sets another; for example Mask CondenseerFases and Mark
            // CondenseerFase1 set phase 1 only when neither phase is marked.
            bool Gemarkeerd = ((ElementMark & Mask) == 0);
            if (Gemarkeerd)
            {
                ElementMark |= Mark;
            }
            return Gemarkeerd;
        }


        internal void OnMarkeer(eWcGrElementMark Mask)
        {
            // Clears only Mask's bits; with marks 0x0003 and Mask 0x0001 the result is 0x0002.
            ElementMark = (eWcGrElementMark)((ushort)ElementMark & (ushort)(~Mask)); ;
        }

        internal void OnMarkeer()
        {
            // Clears every mark at once, for example between calculations.
            ElementMark = eWcGrElementMark.Geen;
        }

        internal bool OnmarkeerAlsNodig(eWcGrElementMark Mask)
        {
            // True when any of Mask's bits is set, in which case all of Mask's bits are cleared.
            bool Gemarkeerd = ((ElementMark & Mask) != 0);
            if (Gemarkeerd)
            {
                ElementMark = (eWcGrElementMark)((ushort)ElementMark & (ushort)(~Mask)); ;
            }
            return Gemarkeerd;
        }

        internal bool HeeftMarkering(eWcGrElementMark Mask)
        {
            // True if at least one of Mask's bits is set.
            return ((ElementMark & Mask) != 0);
        }

        internal bool HeeftMarkeringGeheel(eWcGrElementMark Mask)
        {
            // True only if every bit of Mask is set.
            return ((ElementMark & Mask) == Mask);
        }

        internal bool HeeftMarkeringExact(eWcGrElementMark Mask, eWcGrElementMark RangeMask)
        {
            // Compares only the bits inside RangeMask; with RangeMask InLaagEnHoogSet and Mask
            // InLaagSet it is true only when the low bit is set and the high bit is not.
            return ((ElementMark & RangeMask) == Mask);
        }

        internal eWcGrElementMark GeefMarkering(eWcGrElementMark RangeMask)
        {
            return ElementMark & RangeMask;
        }


        internal string GeefElementIdStr()
        {
            // Defaults are: cluster info on, no node tag, no nodes of a cluster shown, and no
            // session or instance.
            return GeefElementIdStr(true, false, 0, null, null);
        }
        internal string GeefElementIdStr(WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie)
        {
            return GeefElementIdStr(true, false, 0, Sessie, GraphInstantie);
        }

        internal string GeefElementIdStr(bool MetClusterInfoBijNode, bool MetNodeTag, int ToonNodesInCluster,
            WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie)
        {
            string IdStr;
            WcGrGraphElement Elm = this;
            // Picks the formatting method by runtime type; anything else gets the INVALID_ELEMENT
            // text with its id.
            if (this is WcGrGraphNode)
            {
                IdStr = ((WcGrGraphNode)Elm).GeefNodeIdStr(MetNodeTag, MetClusterInfoBijNode, Sessie, GraphInstantie);
            }
            else if (this is WcGrGraphCluster)
            {
                IdStr = ((WcGrGraphCluster)Elm).GeefClusterIdStr(ToonNodesInCluster, false, Sessie, GraphInstantie);
            }
            else if (this is WcGrGraphSentinelNode)
            {
                IdStr = ((WcGrGraphSentinelNode)Elm).GeefSentinelNodeIdStr(Sessie, GraphInstantie);
            }
            else
            {
                IdStr = "INVALID_ELEMENT(" + GraphElementId.ToString() + ")";
            }

            return IdStr;
        }

        internal static string GeefInstantieEnSessieIdStr(WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie)
        {
            string IdStr = null;
            // Returns null unless both are given; otherwise the instance id string from the
            // instance definitions is followed directly by the session id string.
            if ((Sessie != null) && (GraphInstantie != null))
            {
                IdStr = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[(int)GraphInstantie.Id].InstantieIdStr + Sessie.SessieIdStr;
            }
            return IdStr;
        }

        internal void BinWriteElm(System.IO.BinaryWriter BinW)
        {
            // A reader must take the fields in this order: int id, two bools, ushort mark, int
            // sub-graph id, int sort number, two int element ids, then the parent and child edge
            // sets.
            BinW.Write(GraphElementId);

            BinW.Write(IsRoot);
            BinW.Write(IsLeaf);
            BinW.Write((ushort)this.ElementMark);
            // A missing reference is written as -1.
            BinW.Write(DeelGraph?.DeelGraphId ?? -1);       // Kan null zijn!
            BinW.Write(TopSortNr);
            BinW.Write(TopSort2Root?.GraphElementId ?? -1);               // Kan null zijn!
            BinW.Write(TopSort2Leaf?.GraphElementId ?? -1);               // Kan null zijn!
            BinWriteEdgeSet(this.QOmvatOuderEdges, BinW);
            BinWriteEdgeSet(this.QOmvatKindEdges, BinW);
        }

        internal static void BinWriteEdgeSet(DhDbQueueElement QHead, System.IO.BinaryWriter BinW)
        {
            // The count comes first so a reader knows how many edge ids follow; zero writes the
            // count alone.
            UInt32 NrOfEdges = DhDbQueueElement.TelAantalQItemsInQueue(QHead);
            BinW.Write(NrOfEdges);

            if (NrOfEdges != 0)
            {
                // The queue is a ring, so the walk starts after the head and stops on reaching it
                // again; each item's Data is an edge.
                for (DhDbQueueElement Q = QHead.Next; Q != Q.QHead; Q = Q.Next)
                {
                    WcGrGraphEdge Edge = (WcGrGraphEdge)Q.Data;
                    BinW.Write(Edge.GraphEdgeId);
                }
            }
        }

    }
}

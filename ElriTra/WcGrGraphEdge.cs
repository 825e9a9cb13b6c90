/*
 * Models a directed edge from a parent element to a child element and keeps it linked into the
 * edge queues of both ends. Construction appends the edge to the parent's child-edge queue and to
 * the child's parent-edge queue, and keeps the returned queue entries. The heads of those entries
 * later give back the end elements, through macro accessors that prefer clusters and micro
 * accessors that prefer nodes. Edge kinds are an enum mirrored by a bit-flag set, so a group of
 * kinds can be tested with one mask. The edge also builds readable id strings, writes itself to a
 * binary stream and carries a small set of mark flags.
 */
using System;
using System.IO;

using DorviNo;
using ElriTra;


namespace ElriTra
{
   internal class WcGrGraphEdge
   {
      /// <summary>
      /// Each value is used as a bit position in eWcGrEdgeTypeFlags, so a value of 16 or more would
      /// shift out of the ushort and give 0.
      /// </summary>
      internal enum eWcGrEdgeType : byte
      {
         N_N,
         N_C,
         C_N,
         C_C,
         C,
         SR_N,
         SR_C,
         N_SL,
         C_SL
      }

      [Flags]
      private enum eWcGrEdgeTypeFlags : ushort
      {
         Geen = 0,

         N_N = (ushort)(1 << (byte)eWcGrEdgeType.N_N),
         N_C = (ushort)(1 << (byte)eWcGrEdgeType.N_C),
         C_N = (ushort)(1 << (byte)eWcGrEdgeType.C_N),
         C_C = (ushort)(1 << (byte)eWcGrEdgeType.C_C),
         C   = (ushort)(1 << (byte)eWcGrEdgeType.C),
         SR_N = (ushort)(1 << (byte)eWcGrEdgeType.SR_N),
         SR_C = (ushort)(1 << (byte)eWcGrEdgeType.SR_C),
         N_SL = (ushort)(1 << (byte)eWcGrEdgeType.N_SL),
         C_SL = (ushort)(1 << (byte)eWcGrEdgeType.C_SL),
      };

      /// <summary>
      /// An immutable set of edge kinds whose constructor is private, so only the predefined static
      /// sets below are built; the struct's default value is the empty set.
      /// </summary>
      internal struct sWcGrEdgeTypeSet
      {
         private readonly eWcGrEdgeTypeFlags EdgeTypeFlags;

         private sWcGrEdgeTypeSet(eWcGrEdgeTypeFlags EdgeTypeFlags)
         {
            this.EdgeTypeFlags = EdgeTypeFlags;
         }

         internal bool BevatEdgeType(eWcGrEdgeType EdgeType)
         {
            // Example: for C (value 4) the mask is 1 << 4 = 16, and the result is true when that
            // bit is set in this set.
            eWcGrEdgeTypeFlags DezeEdgeTypeFlags = (eWcGrEdgeTypeFlags)(ushort)(1 << (byte)(EdgeType));

            return (EdgeTypeFlags & DezeEdgeTypeFlags) != 0;
         }

         /// <summary>
         /// Sets may overlap: C is in this set and also in the non-sentinel set and both
         /// cluster-node sets, and each single-kind variant below picks one member of its two-kind
         /// set.
         /// </summary>
         internal static readonly sWcGrEdgeTypeSet EdgeTypeClusterInternOfSentinel = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.C
           |eWcGrEdgeTypeFlags.SR_N
           |eWcGrEdgeTypeFlags.SR_C
           |eWcGrEdgeTypeFlags.N_SL
           |eWcGrEdgeTypeFlags.C_SL);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeRoot = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.SR_N
           |eWcGrEdgeTypeFlags.SR_C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeRootEnNode = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.SR_N);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeRootEnCluster = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.SR_C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeLeaf = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_SL
           |eWcGrEdgeTypeFlags.C_SL);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeLeafEnNode = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_SL);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeLeafEnCluster = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.C_SL);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeNNEnCN = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_N
           |eWcGrEdgeTypeFlags.C_N);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeNNEnNC = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_N
           |eWcGrEdgeTypeFlags.N_C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeNCEnCC = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_C
           |eWcGrEdgeTypeFlags.C_C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeCNEnCC = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.C_N
           |eWcGrEdgeTypeFlags.C_C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeNN = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_N);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeClusterNodeOuder = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_C
           |eWcGrEdgeTypeFlags.C_C
           |eWcGrEdgeTypeFlags.C);

         internal static readonly sWcGrEdgeTypeSet EdgeTypeClusterNodeKind = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.C_N
           |eWcGrEdgeTypeFlags.C_C
           |eWcGrEdgeTypeFlags.C);

         /// <summary>
         /// Together with EdgeTypeClusterInternOfSentinel this covers all nine kinds, and C is the
         /// only kind in both sets.
         /// </summary>
         internal static readonly sWcGrEdgeTypeSet EdgeTypeNietSentinel = new sWcGrEdgeTypeSet(
            eWcGrEdgeTypeFlags.N_N
           |eWcGrEdgeTypeFlags.N_C
           |eWcGrEdgeTypeFlags.C_N
           |eWcGrEdgeTypeFlags.C_C
           |eWcGrEdgeTypeFlags.C);
      }

      /// <summary>
      /// Marks combine as bit flags; Markeer, OnMarkeer and the HeeftMarkering tests accept any
      /// combination.
      /// </summary>
      [Flags]
      internal enum eWcGrEdgeMark : byte
      {
         Geen            = 0,
         SkipOuderKeuze0 = 1,
         Lus             = 2,
         BepalendeLus    = 4,
				 Negeer					 = 8
      };

      /// <summary>
      /// Enum.GetNames orders names by underlying value, so this array can be indexed with
      /// (int)EdgeType.
      /// </summary>
      internal static string[] EdgeTypeNamen = Enum.GetNames(typeof(eWcGrEdgeType));
      internal const int APPLICATIE_EDGE_ID_VOOR_SENTINEL_EDGE = Int32.MinValue;
      /// <summary>
      /// Both loop bits (2 | 4 = 6). HeeftMarkering with this mask tests for either loop mark, and
      /// HeeftMarkeringGeheel tests for both.
      /// </summary>
      internal const eWcGrEdgeMark WarmClusterEdgeMask = eWcGrEdgeMark.Lus | eWcGrEdgeMark.BepalendeLus;


      /// <summary>
      /// KoppelEdgeIndex keeps this value until an index is assigned; the binary-file constructor
      /// replaces it with the stored index.
      /// </summary>
      internal const int KOPPEL_EDGE_INDEX_ONBEPAALD = -1;

      private eWcGrEdgeMark EdgeMark = eWcGrEdgeMark.Geen;
      /// <summary>
      /// Cached prefix of every id string. It goes stale if EdgeType or BuurManFlags changes
      /// without a new call to BepaalEdgeIdHeadStr.
      /// </summary>
      private string EdgeIdHeadStr;

      internal readonly int GraphEdgeId;
      internal readonly int ApplicatieEdgeId;
      internal int KoppelEdgeIndex = KOPPEL_EDGE_INDEX_ONBEPAALD;
      internal eWcGrEdgeType EdgeType;
      internal byte GroepInfoOffset;
      internal WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags;



      /// <summary>
      /// Each field is this edge's entry in one end's queue. The head's Data of that queue is the
      /// end element, which is how the accessors and BinWrite find the ends; null means the edge is
      /// not linked there.
      /// </summary>
      internal DhDbQueueElement QHoortBijOuderNode;
      internal DhDbQueueElement QHoortBijKindNode;
      internal DhDbQueueElement QHoortBijOuderCluster;
      internal DhDbQueueElement QHoortBijKindCluster;

      /// <summary>
      /// Only edges of type C are resolved through this entry by the macro accessors; BinWrite also
      /// writes it.
      /// </summary>
      internal DhDbQueueElement QHoortBijClusterIntern;



      /// <summary>
      /// Fills exactly one parent field and one child field, chosen only by whether each element is
      /// a WcGrGraphCluster; the edge type is not checked against that choice.
      /// </summary>
      internal WcGrGraphEdge(

         WcGrGraphElement   OuderElement,
         WcGrGraphElement   KindElement,
         eWcGrEdgeType      EdgeType,
         int                GraphEdgeId,
         int                ApplicatieEdgeId,
         WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags)

         //eventuele graphen hebben niet noodzakelijk alle vier eindknopen in de graaf
      {
         this.GraphEdgeId       = GraphEdgeId;
         this.ApplicatieEdgeId  = ApplicatieEdgeId;
         this.EdgeType          = EdgeType;
         this.BuurManFlags      = BuurManFlags;

         // Runs after the id, type and flag fields are assigned, because the head string is built
         // from them.
         BepaalEdgeIdHeadStr();

         if (OuderElement is WcGrGraphCluster)
         {
            this.QHoortBijOuderCluster = OuderElement.QOmvatKindEdges.VoegAanQToe(this);
         }
         else
         {
            this.QHoortBijOuderNode = OuderElement.QOmvatKindEdges.VoegAanQToe(this);
         }

         if (KindElement is WcGrGraphCluster)
         {
            this.QHoortBijKindCluster = KindElement.QOmvatOuderEdges.VoegAanQToe(this);
         }
         else
         {
            this.QHoortBijKindNode = KindElement.QOmvatOuderEdges.VoegAanQToe(this);
         }
      }

      /// <summary>
      /// Example: with a parent cluster as OuderElement and a node inside it as OuderNode, the
      /// chained constructor links the edge into the cluster's child-edge queue and this body links
      /// it into the node's, so QHoortBijOuderCluster and QHoortBijOuderNode are both set.
      /// </summary>
      internal WcGrGraphEdge(
         WcGrGraphElement OuderElement,
         WcGrGraphNode    OuderNode,
        
         WcGrGraphElement KindElement,
         WcGrGraphNode    KindNode,
        
         eWcGrEdgeType    EdgeType,
         int              GraphEdgeId,
         int              ApplicatieEdgeId,
         WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags) 
         :
         this (OuderElement, KindElement, EdgeType, GraphEdgeId, ApplicatieEdgeId, BuurManFlags)
         //eindknopen in dezelfde graaf als de ouder of kind
      {
         // Skipped when no separate node is given or the node is the element itself, which the
         // chained constructor has already linked.
         if (OuderElement != OuderNode && OuderNode != null)
         {
            this.QHoortBijOuderNode = OuderNode.QOmvatKindEdges.VoegAanQToe(this);
         }

         if (KindElement != KindNode && KindNode != null)
         {
            this.QHoortBijKindNode = KindNode.QOmvatOuderEdges.VoegAanQToe(this);
         }
      }

      /// <summary>
      /// Restores only the stored scalar fields and the saved head string; this constructor leaves
      /// all five queue entries null.
      /// </summary>
      internal WcGrGraphEdge(
          WcGrGraphBinFileEdge BinFileEdge)
      {
         GraphEdgeId = BinFileEdge.GraphEdgeId;
         ApplicatieEdgeId = BinFileEdge.ApplicatieEdgeId;
         KoppelEdgeIndex = BinFileEdge.KoppelEdgeIndex;
         EdgeType = BinFileEdge.EdgeType;
         EdgeMark = BinFileEdge.EdgeMark;
         GroepInfoOffset = BinFileEdge.GroepInfoOffset;
         EdgeIdHeadStr = BinFileEdge.EdgeIdHeadStr;

         BuurManFlags = BinFileEdge.BuurManFlags;
      }

      /// <summary>
      /// True for any BuurManFlags value other than Eigen; BepaalEdgeIdHeadStr adds K to the head
      /// string for such edges.
      /// </summary>
      internal bool IsKoppelEdge
      {
         get
         {
            return BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen;
         }
      }

      /// <summary>
      /// Prefers the cluster end: a type C edge uses the cluster-intern entry, any other edge the
      /// parent cluster if linked, else the parent node. For a type C edge this method and
      /// GeefKindElementMacro return the same element.
      /// </summary>
      internal WcGrGraphElement GeefOuderElementMacro()
      {
         WcGrGraphElement Result;

         if (this.EdgeType == eWcGrEdgeType.C)
         {
            DhDbLog.LogAssert(this.QHoortBijClusterIntern != null, "WG_GC_E_GFOUDRELTMA_NOCLUSELT");

            Result = (WcGrGraphElement)(this.QHoortBijClusterIntern.QHead.Data);
         }
         else if (this.QHoortBijOuderCluster == null)
         {
            DhDbLog.LogAssert(this.QHoortBijOuderNode != null, "WG_GC_E_GFOUDRELTMA_NOOUDRELT");

            Result = (WcGrGraphElement)(this.QHoortBijOuderNode.QHead.Data);
         }
         else
         {
            Result = (WcGrGraphElement)(this.QHoortBijOuderCluster.QHead.Data);
         }
         return Result;
      }

      internal WcGrGraphElement GeefKindElementMacro()
      {
         WcGrGraphElement Result;

         if (this.EdgeType == eWcGrEdgeType.C)
         {
            DhDbLog.LogAssert(this.QHoortBijClusterIntern != null, "WG_GC_E_GFKINDELTMA_NOCLUSELT");

            Result = (WcGrGraphElement)(this.QHoortBijClusterIntern.QHead.Data);
         }
         else if (this.QHoortBijKindCluster == null)
         {
            DhDbLog.LogAssert(this.QHoortBijKindNode != null, "WG_GC_E_GFKINDELTMA_NOKINDELT");

            Result = (WcGrGraphElement)(this.QHoortBijKindNode.QHead.Data);
         }
         else
         {
            Result = (WcGrGraphElement)(this.QHoortBijKindCluster.QHead.Data);
         }
         return Result;
      }

      /// <summary>
      /// Prefers the node end and falls back to the parent cluster. For an edge linked to both a
      /// cluster and a node inside it, this returns the node where the macro accessor returns the
      /// cluster.
      /// </summary>
      internal WcGrGraphElement GeefOuderElementMicro()
      {
         WcGrGraphElement Result;

         if (this.QHoortBijOuderNode == null)
         {
            DhDbLog.LogAssert(this.QHoortBijOuderCluster != null, "WG_GC_E_GFOUDRELTMI_NOOUDRELT");

            Result = (WcGrGraphElement)(this.QHoortBijOuderCluster.QHead.Data);
         }
         else
         {
            Result = (WcGrGraphElement)(this.QHoortBijOuderNode.QHead.Data);
         }
         return Result;
      }

      /// <summary>
      /// Uses the same node-first rule as GeefOuderElementMicro, on the child side.
      /// </summary>
      internal WcGrGraphElement GeefKindElementMicro()
      {
         WcGrGraphElement Result;

         if (this.QHoortBijKindNode == null)
         {
            DhDbLog.LogAssert(this.QHoortBijKindCluster != null, "WG_GC_E_GFKINDELTMI_NOKINDELT");

            Result = (WcGrGraphElement)(this.QHoortBijKindCluster.QHead.Data);
         }
         else
         {
            Result = (WcGrGraphElement)(this.QHoortBijKindNode.QHead.Data);
         }
         return Result;
      }

      /// <summary>
      /// Short form: no node tags, cluster info shown at the nodes, and no instance or session
      /// suffix.
      /// </summary>
      internal string GeefEdgeIdStr(bool MetOuderEnKind)
      {
         return GeefEdgeIdStr(MetOuderEnKind, false, true, null, null);
      }


      /// <summary>
      /// Starts from the cached head string, adds the micro ends as [parent-child] when asked, then
      /// the instance and session part from WcGrGraphElement.GeefInstantieEnSessieIdStr.
      /// </summary>
      internal string GeefEdgeIdStr(bool MetOuderEnKind, bool MetNodeTags, bool MetClusterInfoBijNodes, WcGrSessie Sessie = null, WcGrGraphInstantie GraphInstantie = null)
      {
         string Result = this.EdgeIdHeadStr;

         if (MetOuderEnKind)
         {
            WcGrGraphElement OuderElm;
            WcGrGraphElement KindElm;

            OuderElm = GeefOuderElementMicro();
            KindElm = GeefKindElementMicro();

            string OuderIdStr;
            string KindIdStr;

            OuderIdStr = OuderElm.GeefElementIdStr(MetClusterInfoBijNodes, MetNodeTags, 0, null, null);
            KindIdStr = KindElm.GeefElementIdStr(MetClusterInfoBijNodes, MetNodeTags, 0, null, null);

            Result += "[" + OuderIdStr + "-" + KindIdStr + "]";
         }

         Result += WcGrGraphElement.GeefInstantieEnSessieIdStr(GraphInstantie, Sessie);

         return Result;
      }

      /// <summary>
      /// Example: a koppel edge of type N_C with application id 12 and graph id 7 gives
      /// EK(N_C)12*7, and without koppel flags it gives E(N_C)12*7.
      /// </summary>
      internal void BepaalEdgeIdHeadStr()
      {
         EdgeIdHeadStr = "E";

         if (this.IsKoppelEdge)
         {
            EdgeIdHeadStr += "K";
         }

         EdgeIdHeadStr +=
            "(" + this.EdgeType.ToString() + ")" +
            this.ApplicatieEdgeId.ToString() + "*" + this.GraphEdgeId.ToString();
      }

      internal static string GeefEdgeInWordingIdStr(int ApplicatieEdgeId, WcGrGraphElement OuderElement, WcGrGraphElement KindElement)
      {
         return GeefEdgeInWordingIdStr(ApplicatieEdgeId, OuderElement, KindElement, false);
      }

      /// <summary>
      /// Id for an edge that does not exist yet: type and graph id show as '-', e.g.
      /// E(-)12*-[parent-child], and the ends always include cluster info.
      /// </summary>
      internal static string GeefEdgeInWordingIdStr(int ApplicatieEdgeId, WcGrGraphElement OuderElement, WcGrGraphElement KindElement, bool MetNodeTags)
      {
         string OuderIdStr;
         string KindIdStr;

         OuderIdStr = OuderElement.GeefElementIdStr(true, MetNodeTags, 0, null, null);
         KindIdStr = KindElement.GeefElementIdStr(true, MetNodeTags, 0, null, null);

         return "E(-)" + ApplicatieEdgeId.ToString() + "*-[" + OuderIdStr + "-" + KindIdStr + "]";
      }

      /// <summary>
      /// Field order and widths must match what the reading side expects: three ints, three bytes,
      /// the head string or null, one byte, then the element ids of the five queue entries in this
      /// order.
      /// </summary>
      internal void BinWrite(BinaryWriter BinW)
      {
         BinW.Write(GraphEdgeId);
         BinW.Write(ApplicatieEdgeId);
         BinW.Write(KoppelEdgeIndex);
         BinW.Write((byte)EdgeType);
         BinW.Write((byte)EdgeMark);
         BinW.Write(GroepInfoOffset);
         WcGrGraphBinFileTools.WriteStringOfNull(EdgeIdHeadStr, BinW);
         BinW.Write((byte)BuurManFlags);
         BinWriteEdgeRefElmId(QHoortBijOuderNode, BinW);
         BinWriteEdgeRefElmId(QHoortBijKindNode, BinW);
         BinWriteEdgeRefElmId(QHoortBijOuderCluster, BinW);
         BinWriteEdgeRefElmId(QHoortBijKindCluster, BinW);
         BinWriteEdgeRefElmId(QHoortBijClusterIntern, BinW);
      } 

      private static void BinWriteEdgeRefElmId(DhDbQueueElement QElm, BinaryWriter BinW)
      {
         if (QElm == null)
         {
            // -1 marks an unlinked entry.
            BinW.Write(-1);
         }
         else
         {
            WcGrGraphElement Elm = (WcGrGraphElement)(QElm.QHead.Data);
            BinW.Write(Elm.GraphElementId);
         }
      }


      internal void Markeer(eWcGrEdgeMark Mask)
      {
         EdgeMark |= Mask;
      }

      /// <summary>
      /// Clears only the bits in Mask: with marks Lus | Negeer (10) and Mask Lus (2), the result is
      /// Negeer (8).
      /// </summary>
      internal void OnMarkeer(eWcGrEdgeMark Mask)
      {
         EdgeMark = (eWcGrEdgeMark)((byte)EdgeMark & ~(byte)Mask);
      }

      /// <summary>
      /// Clears every mark at once.
      /// </summary>
      internal void OnMarkeer()
      {
         EdgeMark = eWcGrEdgeMark.Geen;
      }

      /// <summary>
      /// True when any bit of Mask is set, whereas HeeftMarkeringGeheel needs all of them. For
      /// marks of Lus alone and WarmClusterEdgeMask, the first is true and the second false.
      /// </summary>
      internal bool HeeftMarkering(eWcGrEdgeMark Mask)
      {
         return (EdgeMark & Mask) != 0;
      }
      internal bool HeeftMarkeringGeheel(eWcGrEdgeMark Mask)
      {
         return (EdgeMark & Mask) == Mask;
      }
   }
}

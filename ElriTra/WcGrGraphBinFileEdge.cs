/*
 * Reads one edge record from a BinaryReader, one field at a time in a fixed order: edge ids, type
 * and mark bytes, a group offset, a head string, neighbour flags, then the node and cluster ids at
 * both ends. The read order is the record layout, so moving or removing any read shifts every
 * later field.
 */
using System;
using System.IO;

namespace ElriTra
{
    // Edge definitie voor het graphbinfile object
    // Zie WcGrGraphEdge voor details
    internal class WcGrGraphBinFileEdge
    {
        internal const int INVALID_GRAPH_ELEMENT_ID = -1;

        internal Int32 GraphEdgeId;
        internal Int32 ApplicatieEdgeId;
        internal Int32 KoppelEdgeIndex;
        internal WcGrGraphEdge.eWcGrEdgeType EdgeType;
        internal WcGrGraphEdge.eWcGrEdgeMark EdgeMark;
        internal byte GroepInfoOffset;  // Nog te reserveren entiteit
        internal string EdgeIdHeadStr;
        internal WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags;

        internal Int32 OuderNodeId;
        internal Int32 KindNodeId;
        internal Int32 OuderClusterId;
        internal Int32 KindClusterId;
        internal Int32 ClusterInternId;

        internal WcGrGraphBinFileEdge(BinaryReader BinR)
        {
            GraphEdgeId = BinR.ReadInt32();
            ApplicatieEdgeId = BinR.ReadInt32();
            KoppelEdgeIndex = BinR.ReadInt32();
            // EdgeType and EdgeMark each take one byte and are cast without a range check.
            EdgeType = (WcGrGraphEdge.eWcGrEdgeType)BinR.ReadByte();
            EdgeMark = (WcGrGraphEdge.eWcGrEdgeMark)BinR.ReadByte();

            GroepInfoOffset = BinR.ReadByte();
            EdgeIdHeadStr = WcGrGraphBinFileTools.ReadStringOfNull(BinR);
            // One byte can hold several eWcGrBuurManFlags bits at once, so BuurmanFlags2Buurman
            // only applies when exactly one bit is set.
            BuurManFlags = (WcGrBuurRelatie.eWcGrBuurManFlags)BinR.ReadByte();

            OuderNodeId = BinR.ReadInt32();
            KindNodeId = BinR.ReadInt32();
            OuderClusterId = BinR.ReadInt32();
            KindClusterId = BinR.ReadInt32();
            ClusterInternId = BinR.ReadInt32();
        }
    }
}

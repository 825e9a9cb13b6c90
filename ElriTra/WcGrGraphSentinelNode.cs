/*
 * Represents a sentinel node of a graph, built either from a bare element id or from its
 * binary-file record. Its id string comes from that element id, optionally followed by an instance
 * and session suffix, and writing goes through the base element's binary writer.
 */
using System.IO;

namespace ElriTra
{
    internal class WcGrGraphSentinelNode : WcGrGraphElement
    {
        //-----------------------------------------
        internal WcGrGraphSentinelNode(int ElementId) : base(ElementId)
        {
        }

        //-----------------------------------------
        internal WcGrGraphSentinelNode(WcGrGraphBinFileSentinelNode BinFileSentinelNode,
                           WcGrGraphBinFileGraph BinFileGraph,
                           WcGrGraph Graph) :
            base((WcGrGraphBinFileElement)BinFileSentinelNode,
                           BinFileGraph,
                           Graph)
        {
        }

        //==========================================
        internal string GeefSentinelNodeIdStr(WcGrSessie Sessie,
                                              WcGrGraphInstantie GraphInstantie)
        {
            string SentinelKnoopIdStr = GeefSentinelNodeIdStr();
            string InstantieSessieIdStr = GeefInstantieEnSessieIdStr(GraphInstantie, Sessie);
                                     
            // The sentinel code always comes first, followed by the instance and session part.
            return SentinelKnoopIdStr + InstantieSessieIdStr;
        }
        
        //--------------------------------------
        internal string GeefSentinelNodeIdStr()
        {
            string SentinelKnoopIdStr ;
            // Ids 0 and 1 map to fixed codes; any other id, for example 7, yields "XXXX(7)", so
            // the unexpected value stays visible in the string.
            switch(GraphElementId)
            {                
                case 0:
                    SentinelKnoopIdStr = "SR";
                    break;
                case 1:
                    SentinelKnoopIdStr = "SL";
                    break;
                default:
                    SentinelKnoopIdStr = "XXXX(" + GraphElementId.ToString() + ")"; 
                    break;
            }
            return SentinelKnoopIdStr;
        }

        //==========================================
        internal void BinWrite(BinaryWriter BinW)
        {
            // Only the base element data is written; the sentinel adds nothing of its own.
            BinWriteElm(BinW);          
        }       
    }
}

/*
 * WoonConnectGraphExtensions holds small conversions used around the graph: bit masks from choice
 * indices, a 32-character binary view of a mask, byte indices for typologies, and lookups from
 * application ids to graph node and edge ids.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using CylaZo.BlokDefinitie;

namespace CylaZo.WoonConnectGraph
{
    public static class WoonConnectGraphExtensions
    {
        public static uint ToBit(this byte aByte)
        {
            return ((int)aByte).ToBit();
        }   

        /// <summary>
        /// Example: 3 gives 8 (binary 1000). In C# a shift count on uint uses only its low five
        /// bits, so 32 gives 1 again.
        /// </summary>
        public static uint ToBit(this int aInt)
        {
            return 1u << aInt;
        }

        /// <summary>
        /// Keeps only the low byte in the default unchecked context, so 300 becomes 44.
        /// </summary>
        public static byte ToByte(this int aInt)
        {
            return (byte)aInt;
        }

        /// <summary>
        /// Inserting each bit at the front puts bit 31 first. For example 5 gives 29 zeros followed
        /// by "101".
        /// </summary>
        public static string ToBitString(this uint aUInt)
        {
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < 32; i++)
            {
                if ((aUInt & i.ToBit()) > 0)
                    s.Insert(0, '1');
                else
                    s.Insert(0, '0');
            }
            return s.ToString();
        }

        public static byte ToByte(this Typologie typologie, ObservableCollection<Typologie> mogelijkeTypologien)
        {
            // IndexOf gives -1 for a typology not in the collection, which the byte cast turns
            // into 255.
            return (byte)mogelijkeTypologien.IndexOf(typologie);
        }
        
        /// <summary>
        /// Uses only the first option's StatusPerTypologie to find the typology's position,
        /// assuming all options list typologies in the same order. An empty Opties gives 0.
        /// </summary>
        public static byte ToByte(this Typologie typologie, ObservableCollection<MateriaalbrokOptie> Opties)
        {
            byte index = 0;
            var optie = Opties.FirstOrDefault();
            if(optie != null)
            {
                index = (byte)optie.StatusPerTypologie.IndexOf(optie.StatusPerTypologie.FirstOrDefault(t => t.Key == typologie));
            }
            return index;
        }

        public static byte ToByte(this Typologie typologie, ObservableCollection<GebouwdeelOptie> Opties)
        {
            byte index = 0;
            var optie = Opties.FirstOrDefault();
            if (optie != null)
            {
                index = (byte)optie.StatusPerTypologie.IndexOf(optie.StatusPerTypologie.FirstOrDefault(t => t.Key == typologie));
            }
            return index;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an application id that has no
        /// graph node.
        /// </summary>
        public static int ToGraphNodeId(this int applicatieId, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
        {
            return applicatieNodeIds[applicatieId].GraphNodeId;
        }

        public static int ToGraphEdgeId(this int applicatieId, Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
        {
            return applicatieEdgeIds[applicatieId].GraphEdgeId;
        }
    }
}

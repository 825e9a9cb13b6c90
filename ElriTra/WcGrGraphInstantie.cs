/*
 * Holds the per-instance status of a condensed graph as an array of element statuses, indexed by
 * each element's position in the graph's ElementList. A new instance is filled one of two ways.
 * Without a Voorbeeld, each node gets its extension's fresh status and every other slot gets the
 * neutral status. With a Voorbeeld, that instance's array is copied. ReserveerElementPlekken later
 * grows the array and fills the added slots with the neutral status.
 */
using System;
using DorviNo;

namespace ElriTra
{
 internal class WcGrGraphInstantie		// Status van graph-instantie. Heefte eigenlijk alleen de GRAPHinstantie, de rest zit in de elementinstanties.
 {
  // Members initieren en vrijgeven
  internal WcGrGraphInstantie(WcGrGraph Graph, ushort GraphInstantieId, WcGrGraphInstantie Voorbeeld)
  {
   // The array is sized by RuimteVoorElementenInInstanties rather than ElementList.Count, so it
   // can have spare slots beyond the last element.
   DhDbLog.LogAssert(Graph.IsGecondenseerd, "WG_GI_GI_CTR_CONDENS");
   Id = GraphInstantieId;

   // The copied array holds structs, so Clone copies each status by value and the new instance can
   // change its statuses without affecting the Voorbeeld.
   if (Voorbeeld == null)
   {
    ElementStatusRow = new sWcGrGraphInstantieElementStatus[Graph.RuimteVoorElementenInInstanties];

    for (int I = 0; I < Graph.ElementList.Count; I++) 
    {
     WcGrGraphElement Element = Graph.ElementList[I];
     if (Element is WcGrGraphNode)
     {
      WcGrGraphNode elm = (WcGrGraphNode) Element;
      ElementStatusRow[I] = elm.GraphNodeExtensie.VerseNodeElementStatus;
     }
     else // Element not Node
      ElementStatusRow[I] = sWcGrGraphInstantieElementStatus.NeutraalElementStatus;
    }

    // Spare slots past the last element are set neutral, so IsNeutraal holds for them until an
    // element takes the slot.
    for (int I = Graph.ElementList.Count; I < ElementStatusRow.Length; I++) 
    {
     ElementStatusRow[I] = sWcGrGraphInstantieElementStatus.NeutraalElementStatus;
    }
   }
   else
    ElementStatusRow = (sWcGrGraphInstantieElementStatus[]) Voorbeeld.ElementStatusRow.Clone();
  }

  internal void ReserveerElementPlekken(int AantalPlekkenNodigTotaal)
  {
   int OrgAantalEntries = this.ElementStatusRow.Length;

   // Growing requires a strictly larger total. Existing entries are copied to the same positions,
   // so element indices keep their meaning after the resize.
   DhDbLog.LogAssert((OrgAantalEntries < AantalPlekkenNodigTotaal), "WG_GI_GI_RSRVELTP_LENERR");

   sWcGrGraphInstantieElementStatus[] NieuweElementStatusRow = new sWcGrGraphInstantieElementStatus[AantalPlekkenNodigTotaal];
   System.Array.Copy(this.ElementStatusRow, NieuweElementStatusRow, OrgAantalEntries); 

   for (int i = OrgAantalEntries; i < NieuweElementStatusRow.Length; i++)
    NieuweElementStatusRow[i] = sWcGrGraphInstantieElementStatus.NeutraalElementStatus;           // Initieren.
   ElementStatusRow  = NieuweElementStatusRow;
  }

  internal ushort                       Id;
  internal sWcGrGraphInstantieElementStatus[]	ElementStatusRow;

  /// <summary>
  /// Holds a node's saved old value and status, its frozen, default and wish values, the best
  /// solution's status and the combined possible values of all solutions.
  /// </summary>
  internal struct sWcGrNodeInClusterStatus		// Wordt gebruikt bij exploratief rekenen in cluster.
  {
   internal byte						OudeWaarde;
   internal sWcGrGraphInstantieElementStatus			OudeGraphInstantieNodeStatus;
   internal byte						FrozenWaarde;
   internal byte						DefaultWaarde;
   internal byte						WensWaarde;
   internal sWcGrGraphInstantieElementStatus			StatusVanBesteOplossing;
   internal uint				MogelijkeWaardenVanAlleOplossingen;
   internal bool					ExitNodeIsGewijzigd;
  };
 };
}

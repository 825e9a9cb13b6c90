/*
 * Holds the per-element status of one graph instance: a record pairs a graph element id with its
 * status, and a container keyed by instance id collects such records in a list that starts empty.
 */
using System.Collections.Generic;

namespace ElriTra
{
   internal struct sWcGrGraphInstantieElementStatusData
   {
      internal int GraphElementId;
      internal sWcGrGraphInstantieElementStatus ElementStatus;

      internal sWcGrGraphInstantieElementStatusData(int GraphElementId, sWcGrGraphInstantieElementStatus ElementStatus)
      {
         this.GraphElementId = GraphElementId;
         this.ElementStatus = ElementStatus;
      }
   }
   
   internal class WcGrGraphInstantieStatusData
   {
      internal int GraphInstantieId;
      /// <summary>
      /// Starts empty; nothing here stops two records from carrying the same element id.
      /// </summary>
      internal List<sWcGrGraphInstantieElementStatusData> GraphInstantieElementStatusDataList;

      internal WcGrGraphInstantieStatusData(int GraphInstantieId)
      {
         this.GraphInstantieId = GraphInstantieId;
         this.GraphInstantieElementStatusDataList = new List<sWcGrGraphInstantieElementStatusData>();
      }
   }
}

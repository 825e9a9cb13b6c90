/*
 * Holds a room's floor outline as an ordered ring of ground segments, in which the last segment is
 * followed by the first. The outline surface is built from the segments on first read and then
 * kept. VerwijderInwendigeBinnenwanden removes pairs of neighbouring segments that coincide, in
 * the same or the opposite direction.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Ruimte {
   public class DhRuimteGrondvlak {

      internal DhRuimteGrondvlak() {
         mSegmenten = new List<DhRuimteGrondSegment>();
         // -1 means no room has been assigned yet.
         mRuimteIndex = -1;
         mOppervlak = null;
      }

      internal DhRuimteGrondvlak(List<DhRuimteGrondSegment> _Segmenten) {
         mSegmenten = _Segmenten;
         mRuimteIndex = -1;
         mOppervlak = null;
      }

      public List<DhRuimteGrondSegment> Segmenten { get { return mSegmenten; } }
      public int RuimteIndex { get { return mRuimteIndex; } set { mRuimteIndex = value; } }
      public DhGeOppervlak Oppervlak {
         get {
            // Built once on first read from the segments as they are at that moment; later changes
            // to the segment list do not rebuild it.
            if (mOppervlak == null) {
               mOppervlak = MaakOppervlak();
            }
            return mOppervlak;
         }
      }

      /// <summary>
      /// Removes each neighbouring pair whose segments coincide, wrapping from the last segment to
      /// the first, and returns only the first segment of each removed pair. For [a, b, b', c], the
      /// pair at index 1 is removed, leaving [a, c]. Stops once one segment or none remains.
      /// </summary>
      public List<DhRuimteGrondSegment> VerwijderInwendigeBinnenwanden() {
         List<DhRuimteGrondSegment> Ret = new List<DhRuimteGrondSegment>();

         int Idx = 0;
         while (Idx < mSegmenten.Count && Idx >= 0 && mSegmenten.Count > 1) {
            int VolgendeIdx = Idx + 1;
            if (VolgendeIdx == mSegmenten.Count) {
               VolgendeIdx = 0;
            }
            if (mSegmenten[Idx].Segment.IsGelijkOfOmgedraaid(mSegmenten[VolgendeIdx].Segment)) {
               Ret.Add(mSegmenten[Idx]);
               // When the pair wraps around, the last entry is removed before index 0 so its index
               // is still valid; otherwise the later index is removed first for the same reason.
               if (VolgendeIdx == 0) {
                  mSegmenten.RemoveAt(Idx);
                  mSegmenten.RemoveAt(VolgendeIdx);
               } else {
                  mSegmenten.RemoveAt(VolgendeIdx);
                  mSegmenten.RemoveAt(Idx);
               }
               // Steps back so the segments that just became neighbours are compared. Idx does
               // not drop below 0.
               Idx = Math.Max(Idx - 1, 0);
            } else {
               Idx++;
            }
         }
         return Ret;
      }

      private DhGeOppervlak MaakOppervlak() {
         DhGePolygoon Polygoon = new DhGePolygoon();
         for (int Idx = 0; Idx < mSegmenten.Count; Idx++) {
            Polygoon.Add(mSegmenten[Idx].Segment);
         }
         return new DhGeOppervlak(Polygoon);
      }

      private List<DhRuimteGrondSegment> mSegmenten;
      private int mRuimteIndex;
      private DhGeOppervlak mOppervlak;
   }
}

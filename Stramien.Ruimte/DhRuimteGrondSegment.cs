/*
 * Models one edge of a room's floor outline and works out the ceiling above it. Each instance
 * wraps a geometric segment, an optional construction, a list of face indexes and an optional
 * partner edge. The copy constructor makes a reversed partner and links the two both ways, so each
 * edge can read the other's indexes. SnijEnSplits cuts two edges at the interior points where they
 * meet. BepaalPlafondSegmenten pushes the edge upward through each higher floor layout and then
 * each roof face, with BepaalPlafondSegment trimming away the covered parts;
 * VindBestePlafondSegment then chains the ceiling pieces from the edge's start point while height
 * jumps are recorded.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Ruimte {
   public class DhRuimteGrondSegment {

      internal DhRuimteGrondSegment() {
         mSegment = null;
         mRuimteConstructie = null;
         mVerwijzing = null;
         mRuimtevlakIndexen = new List<int>();
      }

      public DhRuimteGrondSegment(DhGeSegment _Segment) {
         mSegment = _Segment;
         mRuimteConstructie = null;
         mVerwijzing = null;
         mRuimtevlakIndexen = new List<int>();
      }

      public DhRuimteGrondSegment(DhGeSegment _Segment, DhRuimteConstructie _RuimteConstructie) {
         mSegment = _Segment;
         mRuimteConstructie = _RuimteConstructie;
         mVerwijzing = null;
         mRuimtevlakIndexen = new List<int>();
      }

      internal DhRuimteGrondSegment(DhGeSegment _Segment, int _RuimtevlakIndex) {
         mSegment = _Segment;
         mRuimteConstructie = null;
         mVerwijzing = null;
         mRuimtevlakIndexen = new List<int>();
         mRuimtevlakIndexen.Add(_RuimtevlakIndex);
      }

      internal DhRuimteGrondSegment(DhRuimteGrondSegment GrondSegment) {
         mRuimteConstructie = GrondSegment.mRuimteConstructie;
         // Works on a copy so the source edge's geometry is left untouched; the copy is then
         // reversed so the partner runs the opposite way along the same line.
         mSegment = (DhGeSegment)(GrondSegment.mSegment.Copy());
         mSegment.DraaiOm();
         // Links both edges to each other, replacing any partner the source edge already had.
         mVerwijzing = GrondSegment;
         GrondSegment.mVerwijzing = this;
         mRuimtevlakIndexen = new List<int>();
      }

      public DhGeSegment Segment { get { return this.mSegment; } set { this.mSegment = value; } }
      public DhRuimteConstructie RuimteConstructie { get { return this.mRuimteConstructie; } set { this.mRuimteConstructie = value; } }
      /// <summary>
      /// Reads the partner's index list, not this edge's own; with no partner a new empty list is
      /// returned, so adding to it changes neither edge.
      /// </summary>
      public List<int> VerwijzendeRuimtevlakIndexen { get { return ((mVerwijzing == null) ? (new List<int>()) : (mVerwijzing.mRuimtevlakIndexen)); } }
      public List<int> RuimtevlakIndexen { get { return mRuimtevlakIndexen; } }

      /// <summary>
      /// Finds where this edge meets AnderSegment and splits an edge at each meeting point that
      /// lies strictly inside it. The piece returned by Splits is wrapped with its source's
      /// construction and appended to DezeLijst or AndereLijst. A point at an endpoint of one edge
      /// splits only the other.
      /// </summary>
      public void SnijEnSplits(DhRuimteGrondSegment AnderSegment, List<DhRuimteGrondSegment> DezeLijst, List<DhRuimteGrondSegment> AndereLijst) {
         DhGeSegment Ik = this.mSegment;
         DhGeSegment Ander = AnderSegment.mSegment;
         DhGePunten SnijPunten = Ik.Snij(Ander);
         for (int Idx = 0; Idx < SnijPunten.Count; Idx++) {
            if (!Ik.BeginPunt.Equals(SnijPunten[Idx]) && !Ik.EindPunt.Equals(SnijPunten[Idx])) {
               DhRuimteGrondSegment IkSplits = new DhRuimteGrondSegment(Ik.Splits(SnijPunten[Idx]), this.mRuimteConstructie);
               DezeLijst.Add(IkSplits);
            }
            if (!Ander.BeginPunt.Equals(SnijPunten[Idx]) && !Ander.EindPunt.Equals(SnijPunten[Idx])) {
               DhRuimteGrondSegment AnderSplits = new DhRuimteGrondSegment(Ander.Splits(SnijPunten[Idx]), AnderSegment.mRuimteConstructie);
               AndereLijst.Add(AnderSplits);
            }
         }
      }

      public List<DhRuimtePlafondSegment> BepaalPlafondSegmenten(double MaxHoogte, int IndelingIndex, int GrondvlakIndex, int SegmentIndex, List<DhRuimteIndeling> Indelingen, List<DhRuimteDakvlak> Dakvlakken, List<DhRuimtePlafondSprong> PlafondSprongen) {
         // Vertical direction of height MaxHoogte from the origin; each pending piece is extruded
         // along it to form the wall face that is cut against the surfaces above.
         DhGeLijnSegment OpwaartsSegment = new DhGeLijnSegment(new DhGePunt(), new DhGePunt(0.0, 0.0, MaxHoogte));
         List<DhRuimtePlafondSegment> PlafondSegmenten = new List<DhRuimtePlafondSegment>();
         DhGeBasisVlakPlat GrondBasisvlak = Indelingen[IndelingIndex].Basisvlak;
         double GrondZNivo = Indelingen[IndelingIndex].ZNivo;
         List<DhGeSegment> NogTeBehandelenSegmenten = new List<DhGeSegment>();
         // A copy is processed so mSegment itself is never split.
         NogTeBehandelenSegmenten.Add((DhGeSegment)this.mSegment.Copy());
         // Layouts after IndelingIndex are tried in list order, and the loop stops once no piece
         // is left uncovered; pieces one layout does not cover are handed on to the next.
         for (int Idx = IndelingIndex + 1; Idx < Indelingen.Count && NogTeBehandelenSegmenten.Count > 0; Idx++) {
            // Layouts at the floor's own level, within PuntTolerantie, do not count as a ceiling
            // for it.
            if (Indelingen[Idx].ZNivo > GrondZNivo + DhGePunt.PuntTolerantie) {
               DhGeOppervlak IndelingOpp = Indelingen[Idx].RuimteConstructie.Oppervlak;
               List<DhGeSegment> BovenDeNog = new List<DhGeSegment>();
               foreach (DhGeSegment NogTeBehandelen in NogTeBehandelenSegmenten) {
                  DhGeOppervlak OpwaartsOpp = NogTeBehandelen.MaakExtrusie(OpwaartsSegment, DhGeRichting.XAs());
                  List<DhGeSegment> PlafondSegs = BepaalPlafondSegment(NogTeBehandelen, GrondBasisvlak, OpwaartsOpp, IndelingOpp, BovenDeNog);
                  foreach (DhGeSegment PlafondSeg in PlafondSegs) {
                     DhRuimtePlafondSegment MetInfo = new DhRuimtePlafondSegment(PlafondSeg, IndelingIndex, GrondvlakIndex, SegmentIndex);
                     // Records which layout supplied this ceiling piece; roof pieces set
                     // DakvlakIndex instead.
                     MetInfo.PlafondIndelingIndex = Idx;
                     PlafondSegmenten.Add(MetInfo);
                  }
               }
               NogTeBehandelenSegmenten = BovenDeNog;
            }
         }
         // Roof faces are only tried for what the layouts left uncovered, and only faces whose
         // highest point lies above the floor level.
         for (int Idx = 0; Idx < Dakvlakken.Count && NogTeBehandelenSegmenten.Count > 0; Idx++) {
            if (Dakvlakken[Idx].BoundingBox.ZMax > GrondZNivo + DhGePunt.PuntTolerantie) {
               DhGeOppervlak DakOpp = Dakvlakken[Idx].RuimteConstructie.Oppervlak;
               List<DhGeSegment> BovenDeNog = new List<DhGeSegment>();
               foreach (DhGeSegment NogTeBehandelen in NogTeBehandelenSegmenten) {
                  DhGeOppervlak OpwaartsOpp = NogTeBehandelen.MaakExtrusie(OpwaartsSegment, DhGeRichting.XAs());
                  List<DhGeSegment> PlafondSegs = BepaalPlafondSegment(NogTeBehandelen, GrondBasisvlak, OpwaartsOpp, DakOpp, BovenDeNog);
                  foreach (DhGeSegment PlafondSeg in PlafondSegs) {
                     DhRuimtePlafondSegment MetInfo = new DhRuimtePlafondSegment(PlafondSeg, IndelingIndex, GrondvlakIndex, SegmentIndex);
                     MetInfo.DakvlakIndex = Idx;
                     PlafondSegmenten.Add(MetInfo);
                  }
               }
               NogTeBehandelenSegmenten = BovenDeNog;
            }
         }
         // Any piece still uncovered means part of the edge has nothing above it, which is raised
         // as an error.
         if (NogTeBehandelenSegmenten.Count > 0) {
            throw new DhException("Ruimte heeft geen dak of plafond, dat zal wel nat worden");
         }
         List<DhRuimtePlafondSegment> Plafond = new List<DhRuimtePlafondSegment>();
         // The chain starts at the edge's own start point, so the first pick is the piece that
         // begins straight above it.
         DhGePunt BeginPunt = mSegment.BeginPunt;
         // True only for the first step, whose anchor sits at floor height and so must not count
         // as a jump.
         bool LaatsteSprong = true;
         while (PlafondSegmenten.Count > 0) {
            // Each step takes the piece that starts above the current end point; if none does, the
            // pieces do not form a chain and an error is raised.
            int Index = VindBestePlafondSegment(PlafondSegmenten, BeginPunt);
            if (Index < 0) {
               throw new DhException("Hé, de projectie van een segment op een dakvlak of indelingen is uit elkaar gespat");
            }
            DhRuimtePlafondSegment Sel = PlafondSegmenten[Index];
            // A jump is recorded when the new piece starts at a different height from where the
            // previous one ended. For example, a piece ending at z 2.6 followed by one starting at
            // z 3.0 records a jump between them.
            if (!LaatsteSprong && Math.Abs(BeginPunt.z - Sel.Segment.BeginPunt.z) > DhGePunt.PuntTolerantie) {
               // Het begin geeft aan dat de vorige PlafondIndexer niet hetzelfde is als de nieuwe
               DhRuimtePlafondSprong NieuweSprong = new DhRuimtePlafondSprong();
               NieuweSprong.PlafondSegment1 = Plafond.Last();
               NieuweSprong.PlafondSegment2 = Sel;
               PlafondSprongen.Add(NieuweSprong);
            }
            Plafond.Add(Sel);
            PlafondSegmenten.RemoveAt(Index);
            BeginPunt = Sel.Segment.EindPunt;
            LaatsteSprong = false;
         }
         return Plafond;
      }

      /// <summary>
      /// Looks among the pieces whose start lies, in plan view, within the point tolerance of
      /// AnkerPunt. It returns the one whose start is lowest relative to the anchor, or -1 when
      /// none matches. The compared value is signed: with the anchor at z 2.6 and candidates
      /// starting at 2.6 and 3.0, the values are 0.0 and 0.4, so the first wins.
      /// </summary>
      private int VindBestePlafondSegment(List<DhRuimtePlafondSegment> PlafondSegmenten, DhGePunt AnkerPunt) {
         int Ret = -1;
         double Afst = double.NaN;
         DhGePunt Anker2d = new DhGePunt(AnkerPunt.x, AnkerPunt.y, 0.0);
         for (int Idx = 0; Idx < PlafondSegmenten.Count; Idx++) {
            DhRuimtePlafondSegment Segment = PlafondSegmenten[Idx];
            DhGePunt Anker2dSeg = new DhGePunt(Segment.Segment.BeginPunt.x, Segment.Segment.BeginPunt.y, 0.0);
            // Compares squared plan distances, so the threshold is twice the squared tolerance
            // rather than a plain distance.
            if (Anker2d.Afstand2(Anker2dSeg) < (2.0 * DhGePunt.PuntTolerantie2)) {
               if (Ret == -1) {
                  Ret = Idx;
                  Afst = Segment.Segment.BeginPunt.z - AnkerPunt.z;
               } else if ((Segment.Segment.BeginPunt.z - AnkerPunt.z) < Afst) {
                  Ret = Idx;
                  Afst = Segment.Segment.BeginPunt.z - AnkerPunt.z;
               }
            }
         }
         return Ret;
      }

      /// <summary>
      /// Intersects the upper surface with the wall face rising from GrondSegment and returns the
      /// intersection pieces as ceiling parts. Delen starts as the whole ground segment. Each
      /// ceiling piece is projected onto the ground plane and the part it lies over is cut out, so
      /// only uncovered parts remain; these are appended to NogTeBehandelenSegmenten for the next
      /// surface.
      /// </summary>
      private List<DhGeSegment> BepaalPlafondSegment(DhGeSegment GrondSegment, DhGeBasisVlakPlat GrondBasisvlak, DhGeOppervlak OpwaartsOppervlak, DhGeOppervlak BovenOppervlak, List<DhGeSegment> NogTeBehandelenSegmenten) {
         List<DhGeSegment> Ret = new List<DhGeSegment>();
         DhGePolylijnen SnijLijnen = BovenOppervlak.Snij(OpwaartsOppervlak);
         List<DhGeSegment> Delen = new List<DhGeSegment>();
         Delen.Add(GrondSegment);
         foreach (DhGePolylijn SnijLijn in SnijLijnen) {
            foreach (DhGeSegment Seg in SnijLijn.Segmenten) {
               DhGePolylijn SegmentInGrond = Seg.Projecteer(GrondBasisvlak);
               for (int DeelIdx = 0; DeelIdx < Delen.Count; DeelIdx++) {
                  DhGeSegment GrondDeel = Delen[DeelIdx];
                  // An empty projection means the piece stands vertically; only its foot point is
                  // used, and a part is split there without anything being dropped.
                  if (SegmentInGrond.Count == 0) {
                     // Kijk of je een verticaal segment kunt snijden lukt, eventueel mooi splitsen
                     DhGePunt Punt = Seg.SnijOneindig(GrondBasisvlak)[0];
                     if (GrondDeel.PuntOp(Punt)) {
                        if (!(GrondDeel.BeginPunt.Equals(Punt) || GrondDeel.EindPunt.Equals(Punt))) {
                           Delen.RemoveAt(DeelIdx);
                           DhGeSegment DeelBegin = (DhGeSegment)GrondDeel.Copy();
                           DhGeSegment DeelEind = DeelBegin.Splits(Punt);
                           Delen.Insert(DeelIdx, DeelBegin);
                           // Steps past the first half so that the loop's increment lands after
                           // the second half.
                           DeelIdx++;
                           Delen.Insert(DeelIdx, DeelEind);
                        }
                     }
                  } else {
                     DhGePunt Punt1 = SegmentInGrond.GeefStartPunt();
                     DhGePunt Punt2 = SegmentInGrond.GeefEindPunt();
                     if (GrondDeel.PuntOp(Punt1)) {
                        // When the projection runs opposite to the ground part, swaps the ends and
                        // reverses Seg. Punt1 is then the end nearer the part's start, and the
                        // ceiling piece runs the same way as the floor edge.
                        if (GrondDeel.Lengte(Punt1) > (GrondDeel.Lengte(Punt2) + DhGePunt.PuntTolerantie)) {
                           Seg.DraaiOm();
                           DhGePunt Tmp = Punt1;
                           Punt1 = Punt2;
                           Punt2 = Tmp;
                        }
                        // The part is removed and only the pieces before Punt1 and after Punt2 are
                        // put back, which drops the covered stretch between them.
                        Delen.RemoveAt(DeelIdx);
                        if (!GrondDeel.BeginPunt.Equals(Punt1)) {
                           DhGeSegment DeelBegin = (DhGeSegment)GrondDeel.Copy();
                           GrondDeel = DeelBegin.Splits(Punt1);
                           Delen.Insert(DeelIdx, DeelBegin);
                           DeelIdx++;
                        }
                        if (!GrondDeel.EindPunt.Equals(Punt2)) {
                           DhGeSegment DeelEind = GrondDeel.Splits(Punt2);
                           Delen.Insert(DeelIdx, DeelEind);
                           DeelIdx++;
                        }
                        // Undoes the loop's coming increment. When both ends are interior, [A]
                        // becomes [before, after] with DeelIdx at 2; this step and the increment
                        // move the loop past both new pieces. With no pieces put back, DeelIdx
                        // becomes -1, so the part that shifted into this slot is checked next.
                        DeelIdx--;
                     }
                  }
                  Ret.Add(Seg);
               }
            }
         }
         NogTeBehandelenSegmenten.AddRange(Delen);
         return Ret;
      }



      private DhGeSegment mSegment;
      private DhRuimteConstructie mRuimteConstructie;
      /// <summary>
      /// Partner edge running the opposite way; only the copy constructor sets it, on both edges.
      /// </summary>
      private DhRuimteGrondSegment mVerwijzing;
      /// <summary>
      /// Face indexes of this edge itself; the partner's list is read through
      /// VerwijzendeRuimtevlakIndexen.
      /// </summary>
      private List<int> mRuimtevlakIndexen;
   }
}

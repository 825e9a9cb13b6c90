/*
 * Builds the floor areas of a room level at one height. Segments come from inner walls that lie on
 * that height and from outer walls and roofs cut at it. They are de-duplicated and split against
 * each other, then traced into closed loops that become DhRuimteGrondvlak entries.
 * BepaalGrondvlakken drives the run. SorteerGrondSegmenten first chains the outer segments into
 * one closed outline, using BreiSliertjesAanElkaar to bridge gaps along the room construction's
 * boundary, and loop tracing starts only if that outline succeeds. Every height test and the
 * Basisvlak plane share mZNivo, and ProjecteerPlafond later searches the filled mGrondVlakken list
 * to match a ceiling to a floor area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using Stramien.Geometrie;


namespace Stramien.Ruimte
{
    /// <summary>
    /// A room level fixed at one height, mZNivo, that holds the floor areas found there. The height
    /// comes from a flat construction surface or from an explicit value, or else stays NaN.
    /// </summary>
    public class DhRuimteIndeling : DhRuimteBovenBegrenzer
    {
        #region Velden

        /// <summary>
        /// Height of the level in global z. With NaN every tolerance comparison against it is
        /// false, so GeefGrondSegmenten returns nothing and SnijOppervlakken skips no piece.
        /// </summary>
        private double mZNivo;
        /// <summary>
        /// Floor areas found so far. BepaalGrondvlakken only appends to this list, so a second call
        /// adds its loops after the earlier ones.
        /// </summary>
        private List<DhRuimteGrondvlak> mGrondVlakken;

        #endregion

        #region Constructoren

        /// <summary>
        /// Leaves the height at NaN; mZNivo has no setter in this class, so it stays NaN for this
        /// instance.
        /// </summary>
        public DhRuimteIndeling()
        {
            this.mZNivo = double.NaN;
            this.mGrondVlakken = new List<DhRuimteGrondvlak>();
        }

        /// <summary>
        /// Takes the height from the origin z of the construction surface's base plane. A base
        /// plane that is not a DhGeBasisVlakPlat makes the constructor throw a DhException before
        /// mZNivo is set.
        /// </summary>
        public DhRuimteIndeling(DhRuimteConstructie _RuimteConstructie)
            : base(_RuimteConstructie)
        {
            DhGeBasisVlakPlat lBasisVlakPlat = _RuimteConstructie.Oppervlak.BasisVlak as DhGeBasisVlakPlat;
            if (lBasisVlakPlat == null) throw new DhException("Lastig lopen zo op een hobbelige vloer");
            this.mZNivo = lBasisVlakPlat.Oorsprong.z;
            this.mGrondVlakken = new List<DhRuimteGrondvlak>();
        }

        /// <summary>
        /// Uses the given height with the parameterless base constructor, so no construction is
        /// passed on. BreiSliertjesAanElkaar returns early when RuimteConstructie is null.
        /// </summary>
        public DhRuimteIndeling(double Hoogte)
            : base()
        {
            this.mZNivo = Hoogte;
            this.mGrondVlakken = new List<DhRuimteGrondvlak>();
        }

        #endregion

        #region Eigenschappen

        public double ZNivo => this.mZNivo;

        /// <summary>
        /// Returns the live list, not a copy, so callers see the areas BepaalGrondvlakken appends
        /// and can change them.
        /// </summary>
        public List<DhRuimteGrondvlak> GrondVlakken => this.mGrondVlakken;

        /// <summary>
        /// Builds a fresh horizontal plane on each read, with X and Y as axes and its origin at
        /// height mZNivo. Changes made to a returned plane, like the one in SnijOppervlakken, do
        /// not carry over to the next read.
        /// </summary>
        public DhGeBasisVlakPlat Basisvlak =>
                new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), new DhGePunt(0.0, 0.0, this.mZNivo));

        #endregion

        #region Methoden

        /// <summary>
        /// Collects floor segments from the given constructions and turns them into closed floor
        /// loops. An inner wall counts only when its IndelingId equals this level construction's
        /// InstantieId, and only its outer-boundary segments lying at the level are used. Outer
        /// walls and roofs are cut through SnijOppervlakken.
        /// </summary>
        public void BepaalGrondvlakken(List<DhRuimteConstructie> RuimteConstructies)
        {
            List<DhRuimteGrondSegment> lGrondSegmentenBinnen = new List<DhRuimteGrondSegment>();
            List<DhRuimteGrondSegment> lGrondSegmentenBuiten = new List<DhRuimteGrondSegment>();
            List<DhRuimteGrondSegment> lGrondSegmenten;

            foreach (DhRuimteConstructie lRuimteConstructie in RuimteConstructies)
            {
                if (lRuimteConstructie.IsBinnenwand && this.RuimteConstructie.InstantieId == lRuimteConstructie.IndelingId)
                {
                    foreach (DhGeSegment lGeSegment in this.GeefGrondSegmenten(lRuimteConstructie.Oppervlak.GlobaleBuitenkant))
                    {
                        DhRuimteGrondSegment lGrondSegment = new DhRuimteGrondSegment(lGeSegment, lRuimteConstructie);
                        lGrondSegmentenBinnen.Add(lGrondSegment);
                    }
                }
                else if (lRuimteConstructie.Type == DhRuimteConstructie.ConstructieType.Buitenwand
                    || lRuimteConstructie.Type == DhRuimteConstructie.ConstructieType.Dak)
                {
                    foreach (DhGeSegment lGeSegment in this.SnijOppervlakken(lRuimteConstructie.Oppervlak))
                    {
                        DhRuimteGrondSegment lGrondSegment = new DhRuimteGrondSegment(lGeSegment, lRuimteConstructie);
                        lGrondSegmentenBuiten.Add(lGrondSegment);
                    }
                }
            }

            // Order matters here: duplicates and overlaps among the outer segments go first, then
            // outer and inner segments are split against each other, and only after that are
            // pieces matched by their end points.
            this.ElimineerDubbeleSegmenten(lGrondSegmentenBuiten);
            this.SnijEnSplits(lGrondSegmentenBuiten, lGrondSegmentenBinnen);

            //Dit returned als er geen grondvlak te construeren is
            DhGeOppervlak lGrondVlakGlobaal;
            // SorteerGrondSegmenten empties lGrondSegmentenBuiten and refills it with the chosen
            // outline in order. A null result ends the call with no floor area added.
            if ((lGrondVlakGlobaal = this.SorteerGrondSegmenten(lGrondSegmentenBuiten)) == null)
            {
                return;
            }

            // The pool for loop tracing holds the sorted outline, the inner segments, and a second
            // DhRuimteGrondSegment built from each inner segment, so each inner piece is present
            // twice.
            lGrondSegmenten = new List<DhRuimteGrondSegment>();
            lGrondSegmenten.AddRange(lGrondSegmentenBuiten);
            lGrondSegmenten.AddRange(lGrondSegmentenBinnen);

            foreach (DhRuimteGrondSegment lGrondSegment in lGrondSegmentenBinnen)
            {
                DhRuimteGrondSegment lRuimteGrondSegment = new DhRuimteGrondSegment(lGrondSegment);
                lGrondSegmenten.Add(lRuimteGrondSegment);
            }

            DhRuimteGrondSegment lAnkerSegment;
            // Each pass removes the segments of one loop. If ZoekBesteSegmentVoorRuimte finds no
            // continuation it returns -1, and the open loop is not kept as a floor area.
            while (lGrondSegmenten.Count > 0)
            {
                DhRuimteGrondvlak lGrondVlak = new DhRuimteGrondvlak();
                // The first remaining segment anchors the loop, and its begin point is the target
                // the trace must reach again.
                lAnkerSegment = lGrondSegmenten[0];
                DhGePunt lBeginPunt = lAnkerSegment.Segment.BeginPunt;
                lGrondVlak.Segmenten.Add(lGrondSegmenten[0]);
                lGrondSegmenten.RemoveAt(0);
                DhGePunt lEindPunt = lAnkerSegment.Segment.EindPunt;
                // Each step takes a segment that starts at the current end, as chosen by
                // ZoekBesteSegmentVoorRuimte, and removes it from the pool, so no segment is used
                // by two loops.
                while (!lEindPunt.Equals(lBeginPunt))
                {
                    int lSegmentIndex = this.ZoekBesteSegmentVoorRuimte(lGrondSegmenten, lAnkerSegment.Segment);
                    if (lSegmentIndex < 0) break;
                    lAnkerSegment = lGrondSegmenten[lSegmentIndex];
                    lGrondVlak.Segmenten.Add(lAnkerSegment);
                    lGrondSegmenten.RemoveAt(lSegmentIndex);
                    lEindPunt = lAnkerSegment.Segment.EindPunt;
                }
                // Only a trace that returned to its begin point becomes a floor area. The segments
                // of an open trace were already removed from the pool and are dropped.
                if (lEindPunt.Equals(lBeginPunt))
                {
                    this.mGrondVlakken.Add(lGrondVlak);
                }
            }
        }

        /// <summary>
        /// Orders the given segments into one closed outline, writes it back into the same list,
        /// and returns the floor surface projected onto Basisvlak, or null at any failed check.
        /// Segments may be reversed in place along the way.
        /// </summary>
        public DhGeOppervlak SorteerGrondSegmenten(List<DhRuimteGrondSegment> GrondSegmenten)
        {
            List<List<DhRuimteGrondSegment>> lSliertjes = new List<List<DhRuimteGrondSegment>>();

            #region Stapel de segmenten alsof ze in een polygoon zitten

            // Greedy chaining: each chain starts from the first unused segment and grows forward
            // while some segment begins or ends at the current end point. A segment that matches
            // by its end is reversed in place, so the chain runs head to tail. The input list is
            // empty when this loop finishes.
            while (GrondSegmenten.Count > 0)
            {
                List<DhRuimteGrondSegment> lSliert = new List<DhRuimteGrondSegment>();
                lSliertjes.Add(lSliert);
                lSliert.Add(GrondSegmenten[0]);
                DhGePunt lBeginpunt = GrondSegmenten[0].Segment.EindPunt;
                GrondSegmenten.RemoveAt(0);
                bool lDoorZoeken = true;
                while (GrondSegmenten.Count > 0 & lDoorZoeken == true)
                {
                    int lVolgendSegmentIndex = 0;
                    bool lVolgendSegmentGevonden = false;
                    while (lVolgendSegmentIndex < GrondSegmenten.Count && !lVolgendSegmentGevonden)
                    {
                        if (GrondSegmenten[lVolgendSegmentIndex].Segment.BeginPunt.Equals(lBeginpunt))
                        {
                            lVolgendSegmentGevonden = true;
                        }
                        else if (GrondSegmenten[lVolgendSegmentIndex].Segment.EindPunt.Equals(lBeginpunt))
                        {
                            lVolgendSegmentGevonden = true;
                            GrondSegmenten[lVolgendSegmentIndex].Segment.DraaiOm();
                        }
                        else
                        {
                            lVolgendSegmentIndex++;
                        }
                    }
                    if (lVolgendSegmentGevonden)
                    {
                        lSliert.Add(GrondSegmenten[lVolgendSegmentIndex]);
                        lBeginpunt = GrondSegmenten[lVolgendSegmentIndex].Segment.EindPunt;
                        GrondSegmenten.RemoveAt(lVolgendSegmentIndex);
                    }
                    else
                    {
                        lDoorZoeken = false;
                    }
                }
            }

            #endregion

            // Only an empty input leaves no chains.
            if (lSliertjes.Count == 0)
            {
                return null;
            }

            #region Sluit de Sliertjes aan op elkaar

            // Joins chains whose ends touch. For chain A = [p1→p2, p2→p3] and chain B = [p1→p0]
            // the starts match, so B is reversed to [p0→p1] and put in front, giving [p0→p1,
            // p1→p2, p2→p3]. The other cases prepend B as it is, append B as it is, or append B
            // reversed when both chains end at the same point.
            if (lSliertjes.Count > 1)
            {
                for (int lSliertIndex = 0; lSliertIndex < lSliertjes.Count; lSliertIndex++)
                {
                    bool lPolMergedMetSliert = false;
                    // Candidates are scanned from the last chain downward, and at most one merge
                    // happens per pass.
                    for (int lSliert2Index = lSliertjes.Count - 1; lSliert2Index > lSliertIndex && !lPolMergedMetSliert; lSliert2Index--)
                    {
                        if (lSliertjes[lSliertIndex][0].Segment.BeginPunt.Equals(lSliertjes[lSliert2Index][0].Segment.BeginPunt))
                        {
                            lPolMergedMetSliert = true;
                            DraaiOm(lSliertjes[lSliert2Index]);
                            lSliertjes[lSliertIndex].InsertRange(0, lSliertjes[lSliert2Index]);
                            lSliertjes.RemoveAt(lSliert2Index);
                        }
                        else if (lSliertjes[lSliertIndex][0].Segment.BeginPunt.Equals(lSliertjes[lSliert2Index].Last().Segment.EindPunt))
                        {
                            lPolMergedMetSliert = true;
                            lSliertjes[lSliertIndex].InsertRange(0, lSliertjes[lSliert2Index]);
                            lSliertjes.RemoveAt(lSliert2Index);
                        }
                        else if (lSliertjes[lSliertIndex].Last().Segment.EindPunt.Equals(lSliertjes[lSliert2Index][0].Segment.BeginPunt))
                        {
                            lPolMergedMetSliert = true;
                            lSliertjes[lSliertIndex].AddRange(lSliertjes[lSliert2Index]);
                            lSliertjes.RemoveAt(lSliert2Index);
                        }
                        else if (lSliertjes[lSliertIndex].Last().Segment.EindPunt.Equals(lSliertjes[lSliert2Index].Last().Segment.EindPunt))
                        {
                            lPolMergedMetSliert = true;
                            DraaiOm(lSliertjes[lSliert2Index]);
                            lSliertjes[lSliertIndex].AddRange(lSliertjes[lSliert2Index]);
                            lSliertjes.RemoveAt(lSliert2Index);
                        }
                    }
                    if (lPolMergedMetSliert)
                    {
                        // After a merge the same chain is examined again, because its new ends may
                        // now touch another chain.
                        lSliertIndex--;
                    }
                }
            }

            #endregion

            #region Sluit slierten die niet gesloten zijn op elkaar aan

            // Chains that still do not close are bridged along the room construction's boundary.
            // That method may return without change, and the closure check below then catches it.
            if (lSliertjes.Count > 1 || lSliertjes[0][0].Segment.BeginPunt.Equals(lSliertjes[0].Last().Segment.EindPunt) == false)
            {
                this.BreiSliertjesAanElkaar(lSliertjes);
            }

            #endregion

            if (lSliertjes.Count > 1)
            {
                // Keeps only the chain with the most segments and discards every other chain.
                // OrderByDescending is stable, so on a tie the earlier chain wins.
                lSliertjes = lSliertjes.OrderByDescending<List<DhRuimteGrondSegment>, Int32>(sliert => sliert.Count).Take<List<DhRuimteGrondSegment>>(1).ToList<List<DhRuimteGrondSegment>>();
            }

            // The kept chain must end where it starts; otherwise no outline exists.
            if (lSliertjes[0][0].Segment.BeginPunt.Equals(lSliertjes[0].Last().Segment.EindPunt) == false)
            {
                return null;
            }

            // The chaining above emptied this list, so from here on it holds exactly the kept
            // outline in order, which the caller reads back.
            GrondSegmenten.AddRange(lSliertjes[0]);

            if (!this.VormtOppervlak(GrondSegmenten))
            {
                return null;
            }

            DhRuimteGrondvlak lGrondvlak = new DhRuimteGrondvlak(GrondSegmenten);
            DhGeOppervlak lGrondVlakGlobaal = lGrondvlak.Oppervlak;

            if (lGrondVlakGlobaal == null)
            {
                return null;
            }

            if (((DhGePolylijn)lGrondVlakGlobaal.Buitenkant).IsGesloten() == false)
            {
                return null;
            }

            // A negative Tekenrichting flips both the surface outline and the segment list, so the
            // outline and the segments handed back share one orientation.
            if (lGrondVlakGlobaal.Buitenkant.Tekenrichting() < 0)
            {
                ((DhGePolylijn)lGrondVlakGlobaal.Buitenkant).DraaiOm();
                DraaiOm(GrondSegmenten);
            }

            // The cast yields null if Projecteer returns something that is not a DhGeOppervlak.
            return lGrondVlakGlobaal.Projecteer(this.Basisvlak) as DhGeOppervlak;
        }

        /// <summary>
        /// Cuts a wall or roof surface at the level and returns the segments where the remaining
        /// pieces meet this level's construction surface. A surface with no piece near the level
        /// gives an empty list.
        /// </summary>
        public List<DhGeSegment> SnijOppervlakken(DhGeOppervlak Oppervlak)
        {
            List<DhGeSegment> lResultaat = new List<DhGeSegment>();
            DhGeBasisVlakPlat lXYVlakOp0 = this.Basisvlak;
            // Basisvlak gives a new plane on each read, so this orientation change stays local to
            // the cut.
            lXYVlakOp0.IsRechtsDraaiend = false;

            DhGeObjecten<DhGeOppervlak> lLosseOppervlakken = Oppervlak.KapAf(lXYVlakOp0);
            DhGeBoundingBox lBoundingBoxLosOppervlak;
            foreach (DhGeOppervlak lLosOppervlak in lLosseOppervlakken)
            {
                lBoundingBoxLosOppervlak = lLosOppervlak.BoundingBox;
                // A piece that lies wholly above or below the level, within the point tolerance,
                // is skipped, and the remaining pieces are still examined.
                if (lBoundingBoxLosOppervlak.ZMax - DhGePunt.PuntTolerantie < this.mZNivo
                    || lBoundingBoxLosOppervlak.ZMin - DhGePunt.PuntTolerantie > this.mZNivo)
                {
                    continue;
                }
                lLosOppervlak.Buitenkant.VerwijderSamenvallendeDelen();

                // The intersection is taken with this level's construction surface, not with the
                // plane itself, and every segment of every resulting polyline is kept in order.
                foreach (DhGePolylijn lPolylijn in lLosOppervlak.Snij(this.RuimteConstructie.Oppervlak))
                {
                    lResultaat.AddRange(lPolylijn.Segmenten);
                }
            }
            return lResultaat;
        }

        /// <summary>
        /// Unlike SnijOppervlakken, this cuts the surface directly with the level plane, with no
        /// clipping and no height filter.
        /// </summary>
        public List<DhGeSegment> SnijOppervlakkenOpNivo(DhGeOppervlak Oppervlak)
        {
            List<DhGeSegment> lResultaat = new List<DhGeSegment>();
            foreach (DhGePolylijn lPolylijn in Oppervlak.Snij(this.Basisvlak))
            {
                lResultaat.AddRange(lPolylijn.Segmenten);
            }
            return lResultaat;
        }

        /// <summary>
        /// Keeps segments whose begin and end both lie within PuntTolerantie of the level. At level
        /// 3.0, a segment from z 3.0 to z 3.0 is kept, while one from z 0.0 to z 3.0 is left out.
        /// </summary>
        public List<DhGeSegment> GeefGrondSegmenten(DhGePolygoon Polygoon)
        {
            List<DhGeSegment> lResultaat = new List<DhGeSegment>();
            foreach (DhGeSegment lSegment in Polygoon.Segmenten)
            {
                if (Math.Abs(lSegment.BeginPunt.z - this.mZNivo) < DhGePunt.PuntTolerantie
                    && Math.Abs(lSegment.EindPunt.z - this.mZNivo) < DhGePunt.PuntTolerantie)
                {
                    lResultaat.Add(lSegment);
                }
            }
            return lResultaat;
        }

        /// <summary>
        /// Finds the floor area a ceiling surface belongs to and returns its index in
        /// mGrondVlakken, or -1 when none fits. Each outline point is taken to global coordinates
        /// and dropped to the level height before it is tested.
        /// </summary>
        public int ProjecteerPlafond(DhGeOppervlak Oppervlak)
        {
            List<Int32> lIndexInBG = new List<int>();
            foreach (DhGePunt lPnt in ((DhGePolylijn)Oppervlak.Buitenkant).PolylijnPunten)
            {
                DhGePunt lGlobaalPunt = Oppervlak.BasisVlak.TransformeerNaarGlobaal(lPnt);
                lGlobaalPunt.z = this.mZNivo;
                for (int i = 0; i < this.mGrondVlakken.Count; i++)
                {
                    DhRuimteGrondvlak lBG = this.mGrondVlakken[i];
                    // For a point inside an area, a non-negative result from the boundary PuntOp
                    // only marks that area as a candidate. A negative result returns that area at
                    // once, so the first such point and area, in list order, decide.
                    if (lBG.Oppervlak.PuntOp(lGlobaalPunt))
                    {
                        if (((DhGePolylijn)lBG.Oppervlak.GlobaleBuitenkant).PuntOp(lGlobaalPunt) >= 0)
                        {
                            if (lIndexInBG.Contains(i) == false)
                            {
                                lIndexInBG.Add(i);
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }

            // One candidate wins outright. With several, the centroid of the ceiling's global
            // outline, dropped to the level, picks the first candidate that contains it. If no
            // candidate contains the centroid, or there are no candidates at all, the result is
            // -1.
            if (lIndexInBG.Count == 1)
            {
                return lIndexInBG[0];
            }
            else if (lIndexInBG.Count >= 2)
            {
                DhGePunt lZwaartepunt = Oppervlak.GlobaleBuitenkant.GeefZwaartePunt();
                lZwaartepunt.z = this.mZNivo;
                foreach (Int32 i in lIndexInBG)
                {
                    if (this.mGrondVlakken[i].Oppervlak.PuntOp(lZwaartepunt))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Splits outer segments against every inner segment, then each pair of inner segments
        /// once, since j starts at i + 1. Count is read again on every pass, so segments appended
        /// to either list during a call are visited too.
        /// </summary>
        private void SnijEnSplits(List<DhRuimteGrondSegment> GrondSegmentenBuiten, List<DhRuimteGrondSegment> GrondSegmentenBinnen)
        {
            for (Int32 i = 0; i < GrondSegmentenBuiten.Count; i++)
            {
                for (Int32 j = 0; j < GrondSegmentenBinnen.Count; j++)
                {
                    GrondSegmentenBuiten[i].SnijEnSplits(GrondSegmentenBinnen[j], GrondSegmentenBuiten, GrondSegmentenBinnen);
                }
            }
            for (Int32 i = 0; i < GrondSegmentenBinnen.Count; i++)
            {
                for (Int32 j = i+1; j < GrondSegmentenBinnen.Count; j++)
                {
                    GrondSegmentenBinnen[i].SnijEnSplits(GrondSegmentenBinnen[j], GrondSegmentenBinnen, GrondSegmentenBinnen);
                }
            }
        }

        /// <summary>
        /// Returns the index of the segment that starts at the anchor's end with the largest angle
        /// measured from the reversed end direction, or -1 if no segment starts there. With the
        /// anchor heading east (contra π), a candidate heading north gives 3π/2, east gives π and
        /// south gives π/2, so north wins.
        /// </summary>
        private int ZoekBesteSegmentVoorRuimte(List<DhRuimteGrondSegment> Segmenten, DhGeSegment AnkerSegment)
        {
            int lResultaat = -1;
            // Starts below zero so that a candidate scoring 0, going straight back, can still be
            // chosen. On equal angles the earlier index stays.
            double lGrootsteHoek = -1.0d;

            double lContraEindRichting = AnkerSegment.GeefEindRichting().HoekX() + Math.PI;

            for (int i = 0; i < Segmenten.Count; i++)
            {
                DhGeSegment lSegment = Segmenten[i].Segment;
                if (lSegment.BeginPunt.Equals(AnkerSegment.EindPunt))
                {
                    double lHoekNaarBinnen = DhGeRichting.NormaliseerHoek(lSegment.GeefStartRichting().HoekX() - lContraEindRichting);
                    // A value just under 2π is almost straight back, so it is set to 0 and ranks
                    // below every real turn.
                    if (lHoekNaarBinnen > (2.0d * Math.PI) - DhGeRichting.HoekTolerantie)
                    {
                        lHoekNaarBinnen = 0.0d;
                    }
                    if (lHoekNaarBinnen > lGrootsteHoek)
                    {
                        lGrootsteHoek = lHoekNaarBinnen;
                        lResultaat = i;
                    }
                }
            }
            return lResultaat;
        }

        /// <summary>
        /// Removes segments that equal another segment or its reverse. It also resolves segments on
        /// the same line that overlap: the parts outside the overlap become new entries, and of the
        /// shared middle only the piece whose construction has the higher bounding-box top is kept.
        /// </summary>
        private void ElimineerDubbeleSegmenten(List<DhRuimteGrondSegment> Segmenten)
        {
            for (Int32 i = 0; i < Segmenten.Count; i++)
            {
                for (Int32 j = i + 1; j < Segmenten.Count; j++)
                {
                    bool lIsGelijk = Segmenten[i].Segment.IsGelijkOfOmgedraaid(Segmenten[j].Segment);
                    if (lIsGelijk)
                    {
                        Segmenten.RemoveAt(j);
                        j--;
                    }
                    DhGePunten lBeginEnEindPunt;
                    // Only a same-carrier result with exactly two points is handled as an overlap.
                    if (lIsGelijk == false && Segmenten[i].Segment.ZelfdeDrager(Segmenten[j].Segment, out lBeginEnEindPunt) && lBeginEnEindPunt.Count == 2)
                    {
                        #region Splits overlappende segmenten

                        DhGeSegment lSegment1 = Segmenten[i].Segment;
                        DhGeSegment lSegment2 = Segmenten[j].Segment;
                        // The second segment gets its own copy of the two points, so each
                        // SorteerPunten call works on its own list.
                        DhGePunten lBeginEnEindPunt2 = new DhGePunten(lBeginEnEindPunt);
                        lSegment1.SorteerPunten(lBeginEnEindPunt);
                        lSegment2.SorteerPunten(lBeginEnEindPunt2);

                        DhGeSegment lVoorSegment = null;
                        DhGeSegment lNaSegment = null;
                        // As used here, the segment Splits is called on keeps the part before the
                        // point, and the returned segment is the rest. A front remnant therefore
                        // becomes lVoorSegment and the overlap continues in lSegment1, and a
                        // second split cuts off lNaSegment after the overlap's end.
                        if (lBeginEnEindPunt[0].Equals(lSegment1.BeginPunt) == false)
                        {
                            DhGeSegment lSplitSegment = lSegment1.Splits(lBeginEnEindPunt[0]);
                            lVoorSegment = lSegment1;
                            lSegment1 = lSplitSegment;
                        }
                        if (lBeginEnEindPunt[1].Equals(lSegment1.EindPunt) == false)
                        {
                            lNaSegment = lSegment1.Splits(lBeginEnEindPunt[1]);
                        }
                        // Remnants are appended with the construction that owns them. Because they
                        // go to the end of the list, the same loops compare them with the rest
                        // later.
                        if (lVoorSegment != null)
                        {
                            DhRuimteGrondSegment lNieuwRuimteGrondSegment = new DhRuimteGrondSegment(lVoorSegment, Segmenten[i].RuimteConstructie);
                            Segmenten.Add(lNieuwRuimteGrondSegment);
                        }
                        if (lNaSegment != null)
                        {
                            DhRuimteGrondSegment lNieuwRuimteGrondSegment = new DhRuimteGrondSegment(lNaSegment, Segmenten[i].RuimteConstructie);
                            Segmenten.Add(lNieuwRuimteGrondSegment);
                        }

                        lVoorSegment = null;
                        lNaSegment = null;
                        if (lBeginEnEindPunt2[0].Equals(lSegment2.BeginPunt) == false)
                        {
                            DhGeSegment lSplitSegment = lSegment2.Splits(lBeginEnEindPunt2[0]);
                            lVoorSegment = lSegment2;
                            lSegment2 = lSplitSegment;
                        }
                        if (lBeginEnEindPunt2[1].Equals(lSegment2.EindPunt) == false)
                        {
                            lNaSegment = lSegment2.Splits(lBeginEnEindPunt2[1]);
                        }

                        if (lVoorSegment != null)
                        {
                            DhRuimteGrondSegment lNieuwRuimteGrondSegment = new DhRuimteGrondSegment(lVoorSegment, Segmenten[j].RuimteConstructie);
                            Segmenten.Add(lNieuwRuimteGrondSegment);
                        }
                        if (lNaSegment != null)
                        {
                            DhRuimteGrondSegment lNieuwRuimteGrondSegment = new DhRuimteGrondSegment(lNaSegment, Segmenten[j].RuimteConstructie);
                            Segmenten.Add(lNieuwRuimteGrondSegment);
                        }

                        #endregion

                        #region Verwijder het overliggende segment

                        // The overlapping middle goes to the construction that reaches higher.
                        // With a wall topping at 3.0 and a roof at 5.0 sharing x 2 to 4, the
                        // roof's piece is kept; on equal tops the earlier entry i wins.
                        DhGeBoundingBox lBoundingBox1 = Segmenten[i].RuimteConstructie.Oppervlak.BoundingBox;
                        if (Segmenten[j].RuimteConstructie.Oppervlak.BoundingBox.ZMax <= lBoundingBox1.ZMax)
                        {
                            Segmenten.RemoveAt(j);
                            j--;
                            Segmenten[i].Segment = lSegment1;
                        }
                        else
                        {
                            Segmenten[j].Segment = lSegment2;
                            // Removing entry i shifts the list. i-- makes the outer loop revisit
                            // the same index, and setting j to Count ends the inner loop, since
                            // entry i is gone.
                            Segmenten.RemoveAt(i);
                            i--;
                            j = Segmenten.Count;
                        }

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Rejects sets that cannot bound an area: no segments, a single straight segment, or two
        /// straight segments whose start directions are parallel within HoekTolerantie2, tested on
        /// the squared length of their cross product. One or two segments pass if any is an arc,
        /// and any set of three or more passes.
        /// </summary>
        private bool VormtOppervlak(List<DhRuimteGrondSegment> GrondSegmenten)
        {
            if (GrondSegmenten.Count == 0)
            {
                return false;
            }
            if (GrondSegmenten.Count == 1)
            {
                return GrondSegmenten[0].Segment is DhGeBoogSegment;
            }
            if (GrondSegmenten.Count == 2)
            {
                if (GrondSegmenten[0].Segment is DhGeBoogSegment)
                {
                    return true;
                }
                if (GrondSegmenten[1].Segment is DhGeBoogSegment)
                {
                    return true;
                }
                else
                {
                    return (GrondSegmenten[0].Segment.GeefStartRichting().UitProduct(GrondSegmenten[1].Segment.GeefStartRichting()).Lengte2() > DhGeRichting.HoekTolerantie2);
                }
            }
            return true;
        }

        /// <summary>
        /// Reverses both the order and each direction, so [a→b, b→c] becomes [c→b, b→a] and the
        /// chain still runs head to tail.
        /// </summary>
        private void DraaiOm(List<DhRuimteGrondSegment> GrondSegmenten)
        {
            GrondSegmenten.Reverse();
            for (Int32 i = 0; i < GrondSegmenten.Count; i++)
            {
                GrondSegmenten[i].Segment.DraaiOm();
            }
        }

        /// <summary>
        /// één of meerdere ingevulde segmenten zijn herschikt op basis van richting.
        /// Ze zijn geplaatst in lijstjes en de lijstjes in een lijst.
        /// Het doel is om de lijstjes tot 1 lijstje te versmelten.
        /// 
        /// Het zijn losse stukjes dus een oor naar links en een oor naar rechts.
        /// Ze hebben niet alle punt van de andere nodig om afgesloten te zijn maar we moeten ze wel zo breien.
        /// </summary>
        private void BreiSliertjesAanElkaar(List<List<DhRuimteGrondSegment>> Sliertjes)
        {
            // Without a room construction there is no boundary to walk along, and the chains are
            // left as they are.
            if (RuimteConstructie == null) return;
            DhGePolygoon grens = RuimteConstructie.Oppervlak.GlobaleBuitenkant;
            double totalengte = grens.Lengte();

            // posities holds, for each chain, the arc length along the boundary of its start and
            // then of its end, so index 2k is chain k's start and 2k + 1 its end. A value below
            // -PuntTolerantie makes the method return with the chains unchanged.
            List<double> posities = new List<double>();
            for (int i = 0; i < Sliertjes.Count; i++)
            {
                posities.Add(((DhGePolylijn)grens).Lengte(Sliertjes[i][0].Segment.BeginPunt));
                if (posities.Last() < -DhGePunt.PuntTolerantie) return;
                posities.Add(((DhGePolylijn)grens).Lengte(Sliertjes[i].Last().Segment.EindPunt));
                if (posities.Last() < -DhGePunt.PuntTolerantie) return;
            }
            int richting = 0;
            bool startInMidden = false;
            // A single open chain is closed the shorter way round. With boundary length 20, start
            // at 2 and end at 15, forward from start to end is 13 and back is 7, so richting is 1
            // and the walk from 15 wraps to 2 over 7.
            if (Sliertjes.Count == 1)
            {
                double ccw = (posities[1] - posities[0]);
                if (ccw < 0) ccw += totalengte;
                double cw = (posities[0] - posities[1]);
                if (cw < 0) cw += totalengte;
                if (ccw > cw) richting = 1;
                else richting = -1;
                startInMidden = true;
            }
            else
            {
                // With several chains, the direction follows the first chain. The walk starts only
                // when none or all of the other chains' end points lie strictly between its start
                // and end positions, and all of them flips the direction. Any other mix leaves
                // startInMidden false, and the chains stay unjoined.
                if (posities[1] > posities[0])
                {
                    richting = 1;
                    int aantalAanrakendePunten = 0;
                    for (int i = 2; i < posities.Count; i++)
                    {
                        if (posities[0] < posities[i] && posities[i] < posities[1]) aantalAanrakendePunten++;
                    }
                    if (aantalAanrakendePunten == 0)
                    {
                        startInMidden = true;
                    }
                    else if (aantalAanrakendePunten == posities.Count - 2)
                    {
                        richting = -1;
                        startInMidden = true;
                    }
                }
                else
                {
                    richting = -1;
                    int aantalAanrakendePunten = 0;
                    for (int i = 2; i < posities.Count; i++)
                    {
                        if (posities[i] < posities[0] && posities[1] < posities[i])
                            aantalAanrakendePunten++;
                    }
                    if (aantalAanrakendePunten == 0)
                    {
                        startInMidden = true;
                    }
                    else if (aantalAanrakendePunten == posities.Count - 2)
                    {
                        richting = 1;
                        startInMidden = true;
                    }
                }
            }
            if (!startInMidden) return;

            // Each pass walks from the current end, posities[1], in richting to the nearest end
            // point of another chain. It adds that stretch of boundary as new segments and then
            // appends that chain.
            while (Sliertjes.Count > 1)
            {
                int richtingDoorNietVandeStartSliert = 2;
                double minimaleAfstandOverRand = AfstandOverRand(richting, posities[1], posities[2], totalengte);
                for (int i = 3; i < posities.Count; i++)
                {
                    double afstand = AfstandOverRand(richting, posities[1], posities[i], totalengte);
                    if (afstand < minimaleAfstandOverRand)
                    {
                        minimaleAfstandOverRand = afstand;
                        richtingDoorNietVandeStartSliert = i;
                    }
                }
                DhGePolylijn lrand = grens.Fragmenteer(richting, posities[1], posities[richtingDoorNietVandeStartSliert]);
                for (int i = 0; i < lrand.Count; i++)
                {
                    DhRuimteGrondSegment lsegment = new DhRuimteGrondSegment(lrand.Segmenten[i]);
                    Sliertjes[0].Add(lsegment);
                }
                // Index k of the nearest point names chain k/2. An even k is that chain's start,
                // so its end becomes the new end; an odd k is its end, so the chain is reversed
                // and its former start becomes the new end. For k = 5, chain 2 is reversed,
                // posities[4] becomes the end, and two removals at index 4 drop entries 4 and 5.
                int posietotDraaing = richtingDoorNietVandeStartSliert / 2;
                if (richtingDoorNietVandeStartSliert % 2 == 0)
                {
                    posities[1] = posities[2 * posietotDraaing + 1];
                }
                else
                {
                    DraaiOm(Sliertjes[posietotDraaing]);
                    posities[1] = posities[2 * posietotDraaing];
                }
                Sliertjes[0].AddRange(Sliertjes[posietotDraaing]);
                Sliertjes.RemoveAt(posietotDraaing);
                posities.RemoveAt(2 * posietotDraaing); posities.RemoveAt(2 * posietotDraaing);
            }
            // The boundary from the last end back to the first chain's start closes the outline.
            DhGePolylijn lrandBegin = grens.Fragmenteer(richting, posities[1], posities[0]);
            for (int i = 0; i < lrandBegin.Count; i++)
            {
                DhRuimteGrondSegment lsegment = new DhRuimteGrondSegment(lrandBegin.Segmenten[i]);
                Sliertjes[0].Add(lsegment);
            }
        }

        /// <summary>
        /// Distance along the boundary from Van to Tot in Richting, wrapping over TotaleLengte.
        /// With length 20, Van 15 and Tot 2 it gives 7 forward and 13 backward. A Tot within
        /// PuntTolerantie of Van gives a distance near zero, not a full lap.
        /// </summary>
        private double AfstandOverRand(int Richting, double Van, double Tot, double TotaleLengte)
        {
            if (Richting > 0)
            {
                if (Tot > Van - DhGePunt.PuntTolerantie)
                {
                    return Tot - Van;
                }
                return Tot - Van + TotaleLengte;
            }
            if (Tot > Van + DhGePunt.PuntTolerantie)
            {
                return Van - Tot + TotaleLengte;
            }
            return Van - Tot;
        }

        #endregion
    }
}

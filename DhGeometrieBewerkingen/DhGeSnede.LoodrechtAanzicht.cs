/*
 * Builds 2D section output from geometry: it assembles a perpendicular-view section with filled
 * cut faces, trims overlapping 2D segments by depth so only their visible parts remain, and cuts a
 * 3D model with a flat plane. The first and third steps change the static tolerances
 * DhGeRichting.HoekTolerantie and DhGePunt.PuntTolerantie for a retry or a tighter pass and then
 * set them back, so every caller shares those globals while the code runs. Zichtbaar calls itself
 * on each remaining piece and edits the caller's list of segments in place. Doorsnede builds a
 * large solid on one side of the plane and passes it, with the sorted solids, to Maak2DSnede.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    public partial class DhGeSnede
    {
        #region Doorsnede en snede met graslaag

        /// <summary>
        /// Returns a SnedeAanzicht holding the deduplicated parts and, when snijdtSnedeVlak is set,
        /// extra filled 2D elements made from the holes in the merged cut surfaces and from closed
        /// loops traced by the 1D parts. Those extra elements carry defaultCadCode and
        /// defaultVlakStijl.
        /// </summary>
        private static SnedeAanzicht MaakSnedeAanzichtLoodrecht(string code, List<Tuple<string, DhGeElement>> onderdelen, bool snijdtSnedeVlak, Guid defaultVlakStijl, double orgHoekTolerantie, string defaultCadCode)
        {
            var onderdelenUniek = new List<Tuple<string, DhGeElement>>();
            foreach (var onderdeel in onderdelen)
            {
                // Drops 0D elements, and drops any part whose type and both bounding-box corners
                // match a part already kept. The first of such duplicates wins, so input order
                // decides which tuple and code survive.
                if (!(onderdeel.Item2 is DhGe0DElement) && !onderdelenUniek.Any(r => onderdeel.Item2.BoundingBox.LinksOnderVoor.Equals(r.Item2.BoundingBox.LinksOnderVoor) && onderdeel.Item2.BoundingBox.RechtsBovenAchter.Equals(r.Item2.BoundingBox.RechtsBovenAchter) && r.Item2.GetType() == onderdeel.Item2.GetType()))
                {
                    onderdelenUniek.Add(onderdeel);
                }
            }

            // Without a cut, the unique parts go into the view as they are, with no fill added.
            if (snijdtSnedeVlak)
            {
                DhGeOppervlakken snedeOppervlakken = new DhGeOppervlakken();
                foreach (DhGe2DElement tweeD in onderdelenUniek.Select(tuple => tuple.Item2).OfType<DhGe2DElement>())
                {
                    snedeOppervlakken.Add(tweeD.Oppervlak);
                }

                // If no 2D parts exist, each joined polyline becomes a thin band. The loop is
                // offset by 2 along the Z axis, reversed, and closed back to its start, so the
                // band has a closed outline that can take part in the union.
                if (!snedeOppervlakken.Any())
                {

                    DhGePolylijnen lijnen = new DhGePolylijnen().FromList(onderdelenUniek.Select(tuple => tuple.Item2).OfType<DhGe1DElement>().Select(lijn => lijn.Polylijn));
                    lijnen.PlakAanElkaar();
                    foreach (DhGePolylijn lijn in lijnen)
                    {
                        DhGePolylijn pl1 = lijn;
                        DhGePolylijn pl2 = pl1.MaakOffset(DhGeRichting.ZAs(), 2);
                        pl2.DraaiOm();
                        DhGePolygoon polys = new DhGePolygoon(pl1);
                        polys.AddLijn(pl2.GeefStartPunt());
                        polys.Add(pl2);
                        polys.AddLijn(pl1.GeefStartPunt());
                        DhGeOppervlak opp = new DhGeOppervlak(polys);
                        snedeOppervlakken.Add(opp);
                    }

                    // A lone band is duplicated, so the union always gets at least two surfaces to
                    // merge.
                    if (snedeOppervlakken.Count == 1)
                    {
                        snedeOppervlakken.Add(snedeOppervlakken.Last.Copy() as DhGeOppervlak);
                    }
                }
                // Each retry doubles the angle tolerance while it stays below 3e-2. Starting from
                // 1e-3, the union is tried at 1e-3, 2e-3, 4e-3, 8e-3 and 1.6e-2, and the loop
                // stops at 3.2e-2. A starting value of 3e-2 or more makes no attempt at all.
                DhGeRichting.HoekTolerantie = orgHoekTolerantie;
                DhGeOppervlakken opps = null;
                bool begin = false;
                while (!begin && DhGeRichting.HoekTolerantie < 3e-2)
                {
                    try
                    {
                        opps = DhGeOppervlak.BepaalVereniging(snedeOppervlakken);
                        begin = true;
                    }
                    catch
                    {
                        DhGeRichting.HoekTolerantie *= 2;
                    }
                }
                DhGeRichting.HoekTolerantie = orgHoekTolerantie;
                // When every union attempt failed, the unmerged surfaces stand in as the result.
                if (!begin)
                {
                    opps = snedeOppervlakken.Copy() as DhGeOppervlakken;

                }

                // Each hole in a merged surface becomes a surface of its own on the same base
                // plane. Holes with an area no larger than the point tolerance are dropped as
                // slivers.
                var opGaten = opps.SelectMany(opp => opp.Gaten.AsEnumerable().Select(gat => new DhGeOppervlak(opp.BasisVlak, gat))).Where(gat => gat.Oppervlakte() > DhGePunt.PuntTolerantie).ToList();
                foreach (var axis in onderdelenUniek.Select(tuple => tuple.Item2).OfType<DhGe1DElement>())
                {
                    var test = axis.Copy() as DhGe1DElement;
                    // After splitting at its own crossings, the copy is trimmed: leading segments
                    // are removed while their start point occurs only once among the polyline
                    // points, and trailing segments likewise by their end point. This leaves only
                    // the part that can close into a loop.
                    test.SnijEnSplits(test);

                    while (test.Polylijn.Count > 0 &&
                        test.Polylijn.PolylijnPunten.Where(punt => punt.Equals(test.Polylijn[0].BeginPunt)).Count() == 1)
                    {
                        test.Polylijn.Remove(0);
                    }
                    while (test.Polylijn.Count > 0 &&
                        test.Polylijn.PolylijnPunten.Where(punt => punt.Equals(test.Polylijn[(test.Polylijn.Count - 1)].EindPunt)).Count() == 1)
                    {
                        test.Polylijn.RemoveLast();
                    }
                    // A closed loop minus all original 2D surfaces, here taken from onderdelen and
                    // not the deduplicated list, plus the holes found so far, gives the regions
                    // the loop encloses but nothing fills. Those regions are added as further
                    // fill.
                    if (test.Polylijn.Count > 0 && test.Polylijn.IsGesloten())
                    {
                        DhGeOppervlakken snedeOppervlakkenL1L2 = new DhGeOppervlakken();
                        foreach (DhGeOppervlak deel in onderdelen.Select(onderdeel => onderdeel.Item2).OfType<DhGe2DElement>().Select(elem => elem.Oppervlak).Concat(opGaten))
                        {
                            snedeOppervlakkenL1L2.Add(deel);
                        }

                        List<DhGeOppervlak> deels = null;
                        try
                        {
                            deels = (DhGeOppervlak.BepaalVerschil(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(test.Polylijn)), snedeOppervlakkenL1L2).Where(opp => opp.Oppervlakte() > DhGePunt.PuntTolerantie)).ToList();
                        }
                        catch
                        {
                            // On failure the subtraction is tried once more with the point
                            // tolerance loosened to 1e-1. The previous value is restored only
                            // after that second try.
                            var prev = DhGePunt.PuntTolerantie;
                            DhGePunt.PuntTolerantie = 1e-1;
                            deels = (DhGeOppervlak.BepaalVerschil(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(test.Polylijn)), snedeOppervlakkenL1L2).Where(opp => opp.Oppervlakte() > DhGePunt.PuntTolerantie)).ToList();
                            DhGePunt.PuntTolerantie = prev;
                        }

                        opGaten.AddRange(deels);
                    }
                }
                // Each fill surface becomes a view-only 2D element with no material and a
                // schaalset built with true. It is added under defaultCadCode.
                foreach (var onderdeel in opGaten)
                {
                    var resultElem = new DhGe2DElement(onderdeel) { AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = KijkwijzeType.Aanzicht }, StijlObjectId = defaultVlakStijl, AfbeeldenIn2D = true, MateriaalId = DhGeElement.ZonderMateriaalId, SchaalSet = new DhGeSchaalSet(true) };
                    onderdelenUniek.Add(new Tuple<string, DhGeElement>(defaultCadCode, resultElem));
                }
            }
            return new SnedeAanzicht(code, onderdelenUniek);
        }

        /// <summary>
        /// Normalises a copy, so the caller's direction stays unchanged.
        /// </summary>
        private static DhGeRichting Normaliseer(DhGeRichting richting)
        {
            var result = richting.Copy() as DhGeRichting;
            result.Normaliseer();
            return result;
        }

        /// <summary>
        /// Returns the parts of segment that no other segment in aanwezig hides, as ranked by the
        /// diepte function along the hoogte range. If segment is in front, it removes the hidden
        /// middle of the other segment from aanwezig. Example: segment with hoogte 0..10 and other
        /// with 4..6. If segment is behind, the pieces 0..4 and 6..10 are checked again. If it is
        /// in front, other is removed and nothing of it is added back.
        /// </summary>
        private static List<Tuple<string, DhGeSegment, DhGeObjectId>> Zichtbaar(Tuple<string, DhGeSegment, DhGeObjectId> segment, List<Tuple<string, DhGeSegment, DhGeObjectId>> aanwezig, Func<DhGePunt, double> hoogte, Func<DhGePunt, double> diepte, DhGeRichting kijkRichting)
        {
            var result = new List<Tuple<string, DhGeSegment, DhGeObjectId>>();
            var segBBox = segment.Item2.BerekenBoundingBox();
            double beginhoogte1 = hoogte(segBBox.LinksOnderVoor);
            double eindhoogte1 = hoogte(segBBox.RechtsBovenAchter);
            double beginhoogte2 = 0;
            double eindhoogte2 = 0;
            // Picks the first segment whose hoogte range is not degenerate and overlaps this one
            // by more than the tolerance. Because FirstOrDefault stops at that match, beginhoogte2
            // and eindhoogte2 keep its values.
            var others = aanwezig.FirstOrDefault(seg =>
            {
                var otherBounds = seg.Item2.BerekenBoundingBox();
                beginhoogte2 = hoogte(otherBounds.LinksOnderVoor);
                eindhoogte2 = hoogte(otherBounds.RechtsBovenAchter);
                return Math.Abs(beginhoogte2 - eindhoogte2) >= DhGePunt.PuntTolerantie && ((beginhoogte1 <= beginhoogte2 && eindhoogte1 > beginhoogte2 + DhGePunt.PuntTolerantie) || (beginhoogte1 >= beginhoogte2 && beginhoogte1 < eindhoogte2 - DhGePunt.PuntTolerantie));
            });
            if (others == null)
            {
                return new[] { segment }.ToList();
            }
            // For the intersections, the tolerances are loosened to 1e-2 and 5e-2. Both the normal
            // path and the catch restore them.
            double puntTolerantie = DhGePunt.PuntTolerantie;
            double hoekTolerantie = DhGeRichting.HoekTolerantie;
            DhGePunt.PuntTolerantie = 1e-2;
            DhGeRichting.HoekTolerantie = 5e-2;
            try
            {
                var start = new DhGePunt(Math.Max(beginhoogte1, beginhoogte2), Math.Max(beginhoogte1, beginhoogte2), 0);
                var lijnstart = new DhGeLijnSegment(start - (DhGePunt)(kijkRichting * 10_000), start + (DhGePunt)(kijkRichting * 10_000));
                var snijpuntStart = segment.Item2.Snij(lijnstart).AsEnumerable().OrderBy(p => hoogte(p)).First();
                var snijpuntStartOther = others.Item2.Snij(lijnstart).AsEnumerable().OrderBy(p => hoogte(p)).First();
                var eind = new DhGePunt(Math.Min(eindhoogte1, eindhoogte2), Math.Min(eindhoogte1, eindhoogte2), 0);
                var lijneind = new DhGeLijnSegment(eind - (DhGePunt)(kijkRichting * 10_000), eind + (DhGePunt)(kijkRichting * 10_000));
                var snijpuntEind = segment.Item2.Snij(lijneind).AsEnumerable().OrderBy(p => hoogte(p)).First();
                var snijpuntEindOther = others.Item2.Snij(lijneind).AsEnumerable().OrderBy(p => hoogte(p)).First();
                bool mijnTeVoor = false;
                var diepteStart = diepte(snijpuntStart);
                var diepteEind = diepte(snijpuntEind);
                var diepteStartOther = diepte(snijpuntStartOther);
                var diepteEindOther = diepte(snijpuntEindOther);
                // Segment counts as in front only when it is no deeper at both ends. Crossing
                // segments fall through as behind.
                if (diepteStart < diepteStartOther + DhGePunt.PuntTolerantie && diepteEind < diepteEindOther + DhGePunt.PuntTolerantie)
                {
                    mijnTeVoor = true;
                }
                else if (diepteStart > diepteStartOther - DhGePunt.PuntTolerantie && diepteEind > diepteEindOther - DhGePunt.PuntTolerantie)
                {
                    mijnTeVoor = false;
                }
                DhGePunt.PuntTolerantie = puntTolerantie;
                DhGeRichting.HoekTolerantie = hoekTolerantie;
                if (mijnTeVoor)
                {
                    aanwezig.Remove(others);
                    // The parts of other that reach beyond segment's hoogte range, before or after
                    // it, go back into aanwezig. Only the hidden middle is removed.
                    if (beginhoogte2 < beginhoogte1 && Math.Abs(beginhoogte2 - beginhoogte1) > DhGePunt.PuntTolerantie)
                    {
                        aanwezig.Add(new Tuple<string, DhGeSegment, DhGeObjectId>(others.Item1, new DhGeLijnSegment(others.Item2.BeginPunt, snijpuntStartOther), others.Item3));
                    }
                    if (eindhoogte2 > eindhoogte1 && Math.Abs(eindhoogte2 - eindhoogte1) > DhGePunt.PuntTolerantie)
                    {
                        aanwezig.Add(new Tuple<string, DhGeSegment, DhGeObjectId>(others.Item1, new DhGeLijnSegment(snijpuntEindOther, others.Item2.EindPunt), others.Item3));
                    }
                    result.Add(new Tuple<string, DhGeSegment, DhGeObjectId>(segment.Item1, segment.Item2, segment.Item3));
                }
                else
                {
                    // Behind: only the parts of segment outside other's range are kept. If other
                    // covers segment's whole range, nothing is kept.
                    if (beginhoogte1 < beginhoogte2 && Math.Abs(beginhoogte1 - beginhoogte2) > DhGePunt.PuntTolerantie)
                    {
                        result.Add(new Tuple<string, DhGeSegment, DhGeObjectId>(segment.Item1, new DhGeLijnSegment(segment.Item2.BeginPunt, snijpuntStart), segment.Item3));
                    }
                    if (eindhoogte1 > eindhoogte2 && Math.Abs(eindhoogte1 - eindhoogte2) > DhGePunt.PuntTolerantie)
                    {
                        result.Add(new Tuple<string, DhGeSegment, DhGeObjectId>(segment.Item1, new DhGeLijnSegment(snijpuntEind, segment.Item2.EindPunt), segment.Item3));
                    }
                }
            }
            catch
            {
                // If any intersection fails, the segment is kept whole.
                DhGePunt.PuntTolerantie = puntTolerantie;
                DhGeRichting.HoekTolerantie = hoekTolerantie;
                return new[] { segment }.ToList();
            }
            // Each remaining piece is checked again against the updated aanwezig. Pieces shrink or
            // segments leave aanwezig on each pass.
            return result.SelectMany(remain => Zichtbaar(remain, aanwezig, hoogte, diepte, kijkRichting)).ToList();
        }

        public static DhGe2DModel Doorsnede(
            DhGe3DModel model,
            DhGeBasisVlakPlat snedeVlak,
            DhGeSchaalSet schaalset,
            DoorsnedeOpties doorsnedeopties,
            bool gebruikLagenUitMassieveElementen = false,
            bool negeerUitgesloten = false)
        {
            var snedeOorsprong = snedeVlak.Oorsprong;
            var snedeNormaal = snedeVlak.Normaal;
            var modelBBox = model.BoundingBox;
            // An empty model gives an empty 2D model before any geometry is built.
            if (modelBBox.Empty) return new DhGe2DModel();
            // |min|+|max| per axis is never less than that axis's extent. X from -5 to 15 gives
            // 20, and X from 5 to 15 also gives 20. The distance from the cut origin to the box
            // centre is added, so the solid reaches past the model.
            var massieveModelMaxAfmeting = new[] { Math.Abs(modelBBox.XMin) + Math.Abs(modelBBox.XMax), Math.Abs(modelBBox.YMin) + Math.Abs(modelBBox.YMax), Math.Abs(modelBBox.ZMin) + Math.Abs(modelBBox.ZMax) }.Max();
            if (!modelBBox.Empty)
            {
                massieveModelMaxAfmeting += snedeOorsprong.Afstand(modelBBox.Midden);
            }
            // A square of half-side massieveModelMaxAfmeting, extruded by that same length and
            // placed in the cut plane's frame, forms the cutting solid on one side of the plane.
            DhGeExtrudedPolygon snedeVlakMassief = new DhGeExtrudedPolygon(new DhGePolygoon(new DhGePunt[] { new DhGePunt(-massieveModelMaxAfmeting, -massieveModelMaxAfmeting, 0), new DhGePunt(massieveModelMaxAfmeting, -massieveModelMaxAfmeting, 0), new DhGePunt(massieveModelMaxAfmeting, massieveModelMaxAfmeting, 0), new DhGePunt(-massieveModelMaxAfmeting, massieveModelMaxAfmeting, 0) }), massieveModelMaxAfmeting, new DhGeBasisVlakPlat(snedeNormaal, snedeOorsprong).NaarGlobaal);
            // The solids are sorted against the reversed normal. The first output is discarded,
            // and the other two lists feed Maak2DSnede.
            SorteerMassieveElementen(model, schaalset, snedeOorsprong, -snedeNormaal, true, out _, out var massieveTeSnijden, out var massieveNietTeSnijden);
            var snede2DElementen = Maak2DSnede(massieveTeSnijden, massieveNietTeSnijden, snedeVlakMassief, doorsnedeopties, gebruikLagenUitMassieveElementen);

            // remove all 2D elements that do not fit to the the schaalset
            for (int i = snede2DElementen.Count - 1; i >= 0; i--)
            {
                // Removes elements whose schaalset shares no true entry with the requested one.
                // Walking backward keeps RemoveAt from shifting entries that are not yet checked.
                if (((DhGeSet)snede2DElementen[i].SchaalSet).And(schaalset).AllFalse)
                {
                    snede2DElementen.RemoveAt(i);
                }
            }

            return snede2DElementen;
        }
        #endregion
    }
}

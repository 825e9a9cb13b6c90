/*
 * Turns placed 2D drawing elements into section elements tagged with a CAD code, and trims
 * projections along a saw plane. GeefSnedeElementen is the entry point: it switches on the element
 * type, builds face and line elements in the style found for the element or in a fallback style
 * from DefaultVlakStijl, and recurses into the placements of shape-fixed definitions. ZaagVerstek
 * cuts the 3D and 2D halves of each projection separately and then pairs them again by position
 * through ZipWith. LokaleKijkrichting and CombineBounds are standalone helpers for viewing
 * direction and bounds.
 */
using DhAppDhInfoLos;
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrieBewerkingen
{
    public partial class DhGeSnede
    {
        #region methoden

        private static List<Projectie> ZaagVerstek(DhGeBasisVlakPlat zaagVlak, List<Projectie> vlakken, bool lijnZichtbaar)
        {
            // Without a saw plane there is nothing to cut, and the input list itself is returned.
            if (null == zaagVlak)
            {
                return vlakken;
            }

            // Each projection's 3D part is cut by the saw plane, and every resulting piece keeps
            // the parent's CAD code, segment, plane, placement data and bounding box.
            var p3Ds = vlakken.SelectMany(vlak => vlak.Projectie3D.KapAf(zaagVlak).AsEnumerable().Select(p3D => new { vlak.CadCode, vlak.Segment, vlak.ProjectieVlak, vlak.PlaatsingsGegevens, vlak.BoundingBox, p3D })).ToList();
            // The 2D cuts are flattened in the same projection order as the 3D cuts, so the zip
            // below can pair the n-th 3D piece with the n-th 2D piece.
            var p2Ds = vlakken.SelectMany(vlak => vlak.Projectie2D.KapAf(zaagVlak).AsEnumerable().Select(elem =>
            {
                var poly = (elem as DhGe2DElement).Oppervlak.Buitenkant;
                for (int i = 0; i < poly.Count; ++i)
                {
                    // For each outer-boundary entry that the saw plane reports exactly one LigtOp
                    // hit for, visibility is set from lijnZichtbaar, so cut edges can be shown or
                    // hidden.
                    if (zaagVlak.LigtOp(new DhGePolylijn(poly[i])).Count == 1)
                    {
                        poly.ZetZichtbaarheid(i, lijnZichtbaar);
                    }
                }
                return elem;
            })).ToList();

            // After pairing, 2D elements whose outer boundary has exactly two entries are dropped,
            // while non-2D projections are always kept. Surplus pieces on the longer side are lost
            // because ZipWith stops early.
            return ZipWith((p3D, p2D) => new Projectie(p3D.CadCode, p3D.p3D, p2D, p3D.Segment, p3D.PlaatsingsGegevens, p3D.BoundingBox, p3D.ProjectieVlak), p3Ds, p2Ds).Where(projectie => !(projectie.Projectie2D is DhGe2DElement) || ((projectie.Projectie2D as DhGe2DElement).Oppervlak.Buitenkant.Count != 2)).ToList();
        }

        /// <summary>
        /// Pairs two sequences lazily, element by element, and stops at the end of the shorter one.
        /// For example, inputs of 3 and 2 items give 2 results.
        /// </summary>
        private static IEnumerable<V> ZipWith<T, U, V>(Func<T, U, V> f, IEnumerable<T> ts, IEnumerable<U> us)
            {
            var enumT = ts.GetEnumerator();
            var enumU = us.GetEnumerator();
            while (enumT.MoveNext() && enumU.MoveNext())
            {
                yield return f(enumT.Current, enumU.Current);
            }
        }

        private static DhGeBoundingBox CombineBounds(IEnumerable<DhGeBoundingBox> bounds)
        {
            // Starts from a new empty box and unions every bound into it, so an empty input
            // returns that default box.
            DhGeBoundingBox result = new DhGeBoundingBox();
            foreach (DhGeBoundingBox bound in bounds)
            {
                    result.Verenig(bound);
                }

            return result;
        }
        /// <summary>
        /// Berekent voor dejenige elementen waarbij het moederelement in het kijkscherm en het dochterelement in het landschapsscherm wordt getekend
        /// de kijkrichting in het moederelement-stelsel, waarvoor een plaatsing van het onderwerp uit het landschapsscherm synchroon gelijk is aan
        /// de plaatsing van het onderwerp tekenen vanuit het kijkscherm.
        /// </summary>
        /// <param name="kijkRichting">De berekende kijkrichting t.o.v. het moederelement-stelsel</param>
        /// <param name="plaatsing">Het moederelement uit het kijkscherm</param>
        /// <param name="modelDefinities">De modeldefinities waarin de definitie van het moederelement staat</param>
        private static DhGeRichting LokaleKijkrichting(DhGeRichting kijkRichting, DhGeModelPlaatsing plaatsing, DhGeModelDefinities modelDefinities)
        {
            // The step from the parent's system into the definition comes from the first model
            // placement in the definition. If there is none, it comes from the local system of the
            // first pyramid.
            var def = modelDefinities[plaatsing.Code] as DhGe2DModelDefinitie;
            var defelementen = def.Elementen.AsEnumerable().ToList();
            DhGeTransformatie part2 = null;

            if (defelementen.OfType<DhGeModelPlaatsing>().Any())
            {
                part2 = defelementen.OfType<DhGeModelPlaatsing>().First().NaarGlobaal;
            }
            else if (defelementen.OfType<DhGe2DPiramide>().Any())
            {
                part2 = defelementen.OfType<DhGe2DPiramide>().First().LokaalStelsel.NaarGlobaal; 
            }
            // Undoes the parent's placement first and then the inner step. The order of the
            // inverses matters because transformation products do not commute.
            return kijkRichting * plaatsing.NaarGlobaal.Inverteer() * part2.Inverteer();
        }

        private static DhGeTekenStijl DefaultVlakStijl(DhGeGeometrie geometrie, int schaalsetIndex)
        {
            // Picks the first drawing style whose line and face styles are both active in the
            // given scale set and which has no hatch fill and no solid fill whose red, green and
            // blue sum to zero. If no style qualifies, a new default style is returned.
            return geometrie.AfbeeldDefinities.Cast<DhGeDefinitie>().ToList().OfType<DhGeTekenStijl>().ToList().Where(ts => ts.LijnStijl.Count > 0 && ts.LijnStijl.AsEnumerable().Any(stijl => stijl.SchaalSet[schaalsetIndex]) && ts.VlakStijl.Count > 0 && ts.VlakStijl.AsEnumerable().Any(stijl => stijl.SchaalSet[schaalsetIndex]) && !ts.VlakStijl.AsEnumerable().OfType<DhGeVlakArcering>().Any() && !ts.VlakStijl.AsEnumerable().OfType<DhGeVlakMassief>().Any(stijl => (stijl.Kleur.R + stijl.Kleur.G + stijl.Kleur.B) == 0)).FirstOrDefault() ?? new DhGeTekenStijl();
        }

        private static List<Tuple<string, DhGeElement>> GeefSnedeElementen(DhGeElement plaatsing, DhGeHoogteInfo hoogteInfo, DhGeGeometrie parent, int schaalsetIndex, string defaultCadCode)
        {
            if ((plaatsing is DhGe2DVlakvormigePlaatsing) || (plaatsing is DhGe2DPiramide))
            {
                // Without height info, a height of 1000 is used to extrude pyramids.
                double hoogte = hoogteInfo == null ? 1000 : hoogteInfo.ElementHoogte;
                // A pyramid is extruded from 0 to the height, and the first face of its outer hull
                // is used. A flat placement's own surface is copied so that later transformations
                // leave the source untouched.
                var oppervlak = (plaatsing is DhGe2DPiramide) ? ((plaatsing as DhGe2DPiramide).MaakExtrusie(0.0, hoogte)[0] as DhGe3DPiramide).Buitenkant.Oppervlakken[0] : (plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Copy() as DhGeOppervlak;
                if (plaatsing is DhGe2DPiramide)
                {
                    // The axes are permuted: x becomes (0,0,1), y becomes (1,0,0) and z becomes
                    // (0,1,0), which moves the extruded face into the drawing plane.
                    DhGeTransformatie transformatie = new DhGeTransformatie(new DhGePunt(0, 0, 1), new DhGePunt(1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt());
                    oppervlak.Transformeer(transformatie);
                }
                
                DhGeTekenStijl stijl;
                parent.AfbeeldDefinities.ZoekStijl(plaatsing.StijlObjectId, out stijl);
                if (null == stijl)
                {
                    stijl = DefaultVlakStijl(parent, schaalsetIndex);
                }

                List<DhGeElement> result = new List<DhGeElement>();
                // A fill element is created only when the style has face styles, and outline
                // elements (the outer boundary plus one per hole) only when it has line styles. A
                // style with neither therefore yields an empty result.
                if (stijl.VlakStijl.Count > 0)
                {
                    var oppervlak2 = oppervlak.Copy() as DhGeOppervlak;
                    result.Add(new DhGe2DElement(oppervlak2) { AfbeeldenIn2D = true, SchaalSet = new DhGeSchaalSet(true), HoogteInfo = plaatsing.HoogteInfo, MateriaalId = plaatsing.MateriaalId });
                }
                if (stijl.LijnStijl.Count > 0)
                {
                    result.Add(new DhGe1DElement(((oppervlak.Buitenkant).Copy() as DhGePolylijn)) { SchaalSet = new DhGeSchaalSet(true), HoogteInfo = plaatsing.HoogteInfo, StijlObjectId = stijl.ObjectId, AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = KijkwijzeType.Aanzicht } });
                    foreach (var gat in oppervlak.Gaten)
                    {
                        result.Add(new DhGe1DElement(gat.Copy() as DhGePolygoon) { SchaalSet = new DhGeSchaalSet(true), HoogteInfo = plaatsing.HoogteInfo, StijlObjectId = stijl.ObjectId, AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = KijkwijzeType.Aanzicht } });
                    }
                }

                // When the placement's global transform has a value below -0.5 in field (1,0),
                // every result element is mirrored in X.
                if ((plaatsing is DhGe2DVlakvormigePlaatsing) && ((plaatsing as DhGe2DVlakvormigePlaatsing).NaarGlobaal.GeefVeld(1, 0) < -0.5))
                {
                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.SchaalX(-1D);
                    result.ForEach(elem => elem.Transformeer(transformatie));
                }

                string cadCode = defaultCadCode;
                // The element's own code replaces the default CAD code only for model placements.
                if (plaatsing is DhGeModelPlaatsing)
                {
                    cadCode = (plaatsing as DhGeModelPlaatsing).Code;
                }
                return result.Select(elem => Tuple.Create(cadCode, elem)).ToList();
            }
            else if (plaatsing is DhGe2DLijnvormigePlaatsing)
            {
                DhGe2DLijnvormigePlaatsing plaats = plaatsing as DhGe2DLijnvormigePlaatsing;
                // Bepaal stijl
                DhGeTekenStijl stijl = parent.AfbeeldDefinities.Cast<DhGeDefinitie>().OfType<DhGeTekenStijl>().First(ts => ts.LijnStijl.Count > 0);

                // The element is made visible only in the requested scale set.
                DhGeSchaalSet set = new DhGeSchaalSet(false);
                set[schaalsetIndex] = true;
                DhGeElement elem = null;
                // A closed polyline becomes a filled face on a default flat plane, and an open
                // polyline stays a line element.
                if (plaats.Polylijn.IsGesloten())
                {
                    elem = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(plaats.Polylijn))) { AfbeeldInfo = plaats.AfbeeldInfo, StijlObjectId = stijl.ObjectId };

                }
                else
                {
                    elem = new DhGe1DElement(plaats.Polylijn) { AfbeeldInfo = plaats.AfbeeldInfo, StijlObjectId = stijl.ObjectId };
                }
                
                elem.SchaalSet = set;
                return new Tuple<string, DhGeElement>[] { Tuple.Create((plaatsing as DhGeModelPlaatsing).Code, elem) }.ToList();
            }
            else if (plaatsing is DhGe2DVormvastePlaatsing)
            {
                DhGe2DVormvastePlaatsing vormPlaatsing = plaatsing as DhGe2DVormvastePlaatsing;
                var def = parent.ModelDefinities[vormPlaatsing.Code];
                // The definition's elements are copied, and the copy keeps the original parent so
                // lookups still resolve. Elements that MoetGetoondWorden rejects for this scale
                // set are then removed from the copy.
                DhGeElementen vormElementen = def.Elementen.Copy() as DhGeElementen;
                vormElementen.Parent = def.Elementen.Parent;
                foreach (var elem in vormElementen.AsEnumerable().ToList())
                {
                    if (!MoetGetoondWorden(elem, schaalsetIndex))
                    {
                        vormElementen.Remove(elem.ObjectId);
                    }
                }
                // Only the model placements in the definition are expanded, recursively with the
                // same defaults. Each result is copied again and moved by this placement's
                // transformation, so nested shapes pick up every level of placement.
                return vormElementen.AsEnumerable().OfType<DhGeModelPlaatsing>().SelectMany(pl => GeefSnedeElementen(pl, hoogteInfo, parent, schaalsetIndex, defaultCadCode)).Select(tuple =>
                {
                    var copy = tuple.Item2.Copy() as DhGeElement;
                    copy.Transformeer(vormPlaatsing.Transformatie);
                    return Tuple.Create(tuple.Item1, copy);
                }).ToList();
            }
            else if ((plaatsing is DhGe0DElement) || (plaatsing is DhGeMaatElement))
            {
                // Point elements and dimension elements produce no section geometry.
                return new List<Tuple<string, DhGeElement>>();
            }
            else
            {
                // Any other element type stops the whole section calculation with an exception.
                throw new DhException("Element van het type " + plaatsing.GetType().Name + " wordt nog niet ondersteund");
            }
        }
        #endregion methoden
    }
}

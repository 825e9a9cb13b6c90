/*
 * Draws a horizontal roof section at a given height into a 2D model, and provides the geometry
 * helpers it needs. The main method cuts every massive element whose CadCode does not start with
 * "0ON" with a horizontal plane. It sorts the resulting projections into flat cut faces and
 * hatched view faces. It then walks the other 3D placements to add roof window and dormer symbols,
 * using the visible-length helpers to offset the part that lies above the cut. Dormers are rebuilt
 * by ParametriseerDakKapel with that length as the section depth. A private routine places a solar
 * panel definition over the roof faces that carry panel data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LorsaLin;
using DhDaken;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Pairs a 2D model with a list of target depth values; it holds no logic.
    /// </summary>
    public class DoelModelEnDiepteElement
    {
        public DhGe2DModel HuidigModel { get; set; }
        public List<double> DoelDieptes { get; set; }
    }

    public class DhGeDakTekenFuncties
    {
        /// <summary>
        /// Fills snedeHor with the section at height hoogteSnede: cut outlines, hatched view faces,
        /// then window and dormer symbols. aanzichtStijl is changed in place, so each call appends
        /// one more hatch style to its VlakStijl list.
        /// </summary>
        public static void Teken2DHorizontaleDakDoorsnede(
            DhGeGeometrie geom, DhGe2DModel snedeHor, List<DhGeMassiefElement> mogelijkZichtbareElementen,
            double hoogteSnede, double panafstand,
            DhGeTekenStijl snedeStijl, DhGeTekenStijl aanzichtStijl)
        {
            // arcering stijling voor plat dak definiëren
            var lijnPatroon = new DhGeSchaalLijnStijl
            {
                SchaalSet = new DhGeSchaalSet(true),
                Kleur = Color.Black,
                LijnType = DashStyle.Solid,
                AfstandAbsoluut = false,
                Dikte = 0.1
            };

            // Hatch lines at a quarter turn, spaced panafstand apart, used to fill the view faces.
            var vlakStijl = new DhGeVlakArcering
            {
                SchaalSet = new DhGeSchaalSet(true),
                Hoek = 0.5 * Math.PI,
                RepeteerLoodrecht = panafstand,
                AssenstelselAbsoluut = false,
                AfstandAbsoluut = false
            };

            vlakStijl.LijnStijl.Add(lijnPatroon);
            aanzichtStijl.VlakStijl.Add(vlakStijl);

            // horizontale doorsnede bepalen
            var origin = new DhGePunt(0, 0, hoogteSnede);
            var richting = DhGeRichting.ZAs();
            var snedevlak = new DhGeBasisVlakPlat(richting, origin);
            // Half-width of a square block 180000 across, extruded 90000 from the section plane;
            // subtracting it from each solid removes the part inside that block before projecting.
            double gatVoorkeursGrootte = 90000.0;
            var gatVolume = new DhGeExtrudedPolygon(new DhGePolygoon(new[]
            {
                new DhGePunt(-1.0 * gatVoorkeursGrootte, -1.0 * gatVoorkeursGrootte, 0.0),
                new DhGePunt(gatVoorkeursGrootte, -1.0 * gatVoorkeursGrootte, 0.0),
                new DhGePunt(gatVoorkeursGrootte, gatVoorkeursGrootte, 0.0),
                new DhGePunt(-1.0 * gatVoorkeursGrootte, gatVoorkeursGrootte, 0.0)
            }), gatVoorkeursGrootte, new DhGeBasisVlakPlat(richting, origin).NaarGlobaal);

            // Both lists pair a projection with a footline, but the footline stored is always null
            // here.
            var hatchProjecties = new List<Tuple<DhGeSnede.Projectie, DhDakVoetlijn>>();
            var snedeProjecties = new List<Tuple<DhGeSnede.Projectie, DhDakVoetlijn>>();
            var trans = snedevlak.NaarLokaal;
            //loop alle zichtbare elementen af, de troep eerst weghalen die niet zichtbaar maar toch in de zichtbrarelijst meekomt
            var objecten = new List<Tuple<int, DhGe3DModel>>();
            foreach (DhGeMassiefElement el in mogelijkZichtbareElementen)
            {
                if (el.GeefInfo("CadCode").StartsWith("0ON")) continue;
                // zijdenr is fixed at 1, so every element that is not skipped ends up in one
                // single group.
                var zijdenr = 1;
                // Looks up the group with this key, creating it on first use and appending to it
                // afterwards.
                if (objecten.Where(c => c.Item1 == zijdenr).FirstOrDefault() == null)
                {
                    var model = new DhGe3DModel();
                    model.Add(el);
                    objecten.Add(Tuple.Create(zijdenr, model));
                }
                else
                {
                    objecten.Where(c => c.Item1 == zijdenr).FirstOrDefault().Item2.Add(el);
                }
            }

            foreach (var el in objecten)
            {
                // Uses the top Z of each element's bounding box as its sort key; Sort orders by
                // these keys and Reverse flips the result, so that elements are handled from the
                // highest top down.
                var sortLijst = new List<double>();
                foreach (DhGeElement el2 in el.Item2)
                {
                    sortLijst.Add(el2.BoundingBox.ZMax);
                }
                el.Item2.Sort(sortLijst);
                el.Item2.Reverse();
            }

            foreach (var obj in objecten)
            {
                var opties = DhGeSnede.DoorsnedeOpties.SnedeEnAanzicht;
                foreach (DhGeMassiefElement el in obj.Item2)
                {
                    DhDakVoetlijn foundLijn = null;

                    var projecties = DhGeSnede.GeefPolygonenInVlak(new DhGeMassiefElement(el, el.AfbeeldInfo)
                    {
                        Vorm = new DhGeBooleanOperation(el.Vorm, gatVolume, DhGeBooleanOperationType.difference)
                    }, snedevlak, opties);
                    opties = DhGeSnede.DoorsnedeOpties.Snede;
                    if (projecties.Count == 0) continue;
                    foreach (var projectie in projecties)
                    {
                        // A projection with almost no depth lies in the section plane and is drawn
                        // as cut material; anything deeper is a view face that gets hatched.
                        if (DhDakUtils.isAlmostZero(projectie.BoundingBox.Diepte))
                        {
                            snedeProjecties.Add(Tuple.Create(projectie, foundLijn));
                        }
                        else
                        {
                            hatchProjecties.Add(Tuple.Create(projectie, foundLijn));
                        }
                    }

                }
            }
            {
                // tekenen vlakvormige projecties in snede extractie
                var invulStijlsleutel = "dakHatch";
                // Registers the "dakHatch" definition built from aanzichtStijl, so that the
                // placements below can refer to it by that key.
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(invulStijlsleutel, geom, aanzichtStijl);
                foreach (var el in hatchProjecties)
                {
                    var vlak = (el.Item1.Projectie2D as DhGe2DElement).Oppervlak;
                    var vormPlaatsing = new DhGe2DVlakvormigePlaatsing(invulStijlsleutel, vlak)
                    { StijlObjectId = aanzichtStijl.ObjectId, SchaalSet = new DhGeSchaalSet(true), AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = KijkwijzeType.Aanzicht } };
                    snedeHor.Add(vormPlaatsing);
                }

                // tekenen elementen in snedelocatie van stukken die niet geraakt worden door het snedevlak extraciebewerking
                if (snedeStijl != null)
                {
                    foreach (var el in snedeProjecties)
                    {
                        var el2 = el.Item1.Projectie2D as DhGe2DElement;
                        el2.StijlObjectId = snedeStijl.ObjectId;
                        // Moves the cut outline from global coordinates into the section plane's
                        // local frame.
                        el2.Transformeer(trans);
                        snedeHor.Add(el2);
                    }
                }


                //teken stijlelementen in snedelocatie
                var model2D = snedeHor;

                // Only non-massive elements are handled here, because the massive ones were
                // already drawn through the projections above.
                foreach (DhGeElement el in geom.Model3D.Where(x => x.GetType() != typeof(DhGeMassiefElement)).ToList())
                {
                    DhGe2DModel.BasisVlakNaarSnede(model2D.SnedeVlak);

                    var drieDplaatsing = el as DhGe3DVormvastePlaatsing;
                    if (drieDplaatsing != null)
                    {
                        // Both flags test the object reference text: "dakraam" marks a roof window
                        // and "dakkapel" marks a dormer.
                        bool dakraam = drieDplaatsing.GeefTekstWaarde(DhGeCadCode.ObjectVerwijzingCode).Contains("dakraam");
                        bool dakraamKast = drieDplaatsing.GeefTekstWaarde(DhGeCadCode.ObjectVerwijzingCode).Contains("dakkapel");
                        var loadCode = drieDplaatsing.Code;
                        if (!String.IsNullOrEmpty(loadCode))
                        {
                            var globaleBox = ((geom.ModelDefinities[loadCode] as DhGe3DVormvasteDefinitie).GeefBoundingBox(1) as DhGeBoundingBox).Transformeer(new DhGeTransformatie(drieDplaatsing.GlobaleTransformatie));
                            // Placements whose global box lies wholly above the cut height cannot
                            // appear in the section and are skipped.
                            if (globaleBox.ZMin > hoogteSnede) continue;
                            var isTilted = false;
                            var ar = loadCode[0];
                            // A code that starts with '<' or '>' marks a tilted object, which
                            // selects the tilted projection code.
                            if (ar == '<' || ar == '>') isTilted = true;
                            var projectieCode = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarOnder, isTilted);
                            if (dakraam) projectieCode = "M";
                            // Swaps the second character of loadCode for the projection code, so
                            // loadCode needs at least two characters; for example "ABcd" with
                            // projection code "M" becomes "AMcd".
                            string gatCode = loadCode.Substring(0, 1) + projectieCode + loadCode.Substring(2);

                            if (geom.ModelDefinities[gatCode] != null)
                            {

                                // Collects the hole outlines inside the 3D definition; the first
                                // of these drives the visible-length calculation.
                                var gatDefinities = (geom.ModelDefinities[loadCode] as DhGe3DVormvasteDefinitie).Elementen
                                    .Where(x => x is DhGe2DVlakvormigePlaatsing && (x as DhGe2DVlakvormigePlaatsing).Code == DhGeCadCode.GatDefinitieCode).ToList();



                                double gatVolLengte = 0.0;
                                // Uses a fixed 45 degree slope. The result is -1 when there is no
                                // hole outline, and gatVolLengte receives the length of the
                                // outline's bounding box.
                                double gatLengte = BerekenZichtbareLengteDakraam(gatDefinities, hoogteSnede, 45.0, drieDplaatsing, out gatVolLengte);
                                var combiTransy = new DhGeTransformatie(drieDplaatsing.GlobaleTransformatie);
                                // With 3D switched off, the placement transform can be applied to
                                // the flat 2D symbols.
                                combiTransy.Schakel3DUit();
                                if (dakraamKast)
                                {
                                    var dakkapelGeom = ParametriseerDakKapel(gatCode, geom, gatLengte);
                                    if (dakkapelGeom != null)
                                    {
                                        var dakkapelSnede = dakkapelGeom.Snedes[SnedeType.SnedeNaarOnder];
                                        if (dakkapelSnede != null)
                                        {
                                            dakkapelSnede.Transformeer(combiTransy);
                                            snedeHor.AddRange(dakkapelSnede);
                                            // A dormer whose section could be built replaces the
                                            // generic symbol completely, so the rest of this
                                            // element is skipped.
                                            continue;
                                        }
                                    }
                                }

                                DhGeElement el2 = null;
                                // Only a 2D fixed-form definition produces a symbol; el2 stays
                                // null for any other kind.
                                if (geom.ModelDefinities[gatCode] is DhGe2DVormvasteDefinitie) el2 = new DhGe2DVormvastePlaatsing(gatCode, new DhGeTransformatie(), el.SchaalSet);


                                if (el2 != null)
                                {
                                    snedeHor.Add(el2 as DhGe0DElement);
                                    DhGe2DModel gatDoorsnedeModel = new DhGe2DModel();
                                    gatDoorsnedeModel.Parent = geom.Snedes;
                                    (el2 as DhGe2DVormvastePlaatsing).PlaatsAfhankelijkeElementen(gatDoorsnedeModel);
                                    gatDoorsnedeModel.MaakElementenOnafhankelijk();

                                    el2.Transformeer(combiTransy);
                                    el2.Laag = el.Laag;

                                    Dh3DNaar2DAanzichtConverter.ZetTekstWaardesOver(drieDplaatsing, el2 as DhGeModelPlaatsing);

                                    // If the object lies wholly below the cut, the section symbol
                                    // alone is enough; from here on the object crosses the cut
                                    // height.
                                    if (globaleBox.ZMax < hoogteSnede) continue;
                                    projectieCode = DhGeCadCode.GeefProjectieTypeCode(SnedeType.BovenAanzicht, isTilted);
                                    string gatCode2 = loadCode.Substring(0, 1) + projectieCode + loadCode.Substring(2);
                                    if (geom.ModelDefinities[gatCode2] != null || !dakraam)
                                    {
                                        // A length of -1 means no hole outline was found, so no
                                        // top-view part is added.
                                        if (gatLengte > -1)
                                        {
                                            DhGe2DVormvastePlaatsing newPlacement = null; ;
                                            if (geom.ModelDefinities[gatCode2] is DhGe2DVormvasteDefinitie) newPlacement = new DhGe2DVormvastePlaatsing(gatCode2, new DhGeTransformatie(), el.SchaalSet);
                                            if (newPlacement != null)
                                            {
                                                // The order matters: the symbol is offset within the
                                                // object by its full length and the visible length,
                                                // then placed globally, then turned half a turn
                                                // about its own origin.
                                                newPlacement.Transformeer(new DhGeTransformatie(new DhGePunt(gatVolLengte, gatLengte, 0)));
                                                newPlacement.Transformeer(combiTransy);
                                                DhGeTransformatie combiTransy3 = new DhGeTransformatie();
                                                combiTransy3.Roteer(DhGeRichting.ZAs(), Math.PI, newPlacement.GeefOorsprong());
                                                newPlacement.Transformeer(combiTransy3);


                                                // The single section symbol is replaced by the
                                                // cut-off hole pieces plus the top-view symbol.
                                                snedeHor.Remove(el2 as DhGe2DVormvastePlaatsing);

                                                // Cuts the hole geometry along a plane facing Y at
                                                // the visible length, which separates the part below
                                                // the section height from the rest.
                                                var zaagVlak = new DhGeBasisVlakPlat(DhGeRichting.YAs(), new DhGePunt(0, gatLengte, 0));
                                                DhGeElementen snedes = gatDoorsnedeModel.KapAf(zaagVlak);
                                                snedes.Transformeer(combiTransy);
                                                foreach (DhGeElement apie in snedes)
                                                {
                                                    apie.Laag = el.Laag;
                                                    apie.SchaalSet = new DhGeSchaalSet(true);
                                                    snedeHor.Add(apie);
                                                }

                                                newPlacement.Laag = el.Laag;
                                                Dh3DNaar2DAanzichtConverter.ZetTekstWaardesOver(drieDplaatsing, newPlacement as DhGeModelPlaatsing);



                                                snedeHor.Add(newPlacement);
                                            }
                                        }

                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the visible length of a roof window, based on the outline of the first hole
        /// definition, or -1 when the list is empty.
        /// </summary>
        public static double BerekenZichtbareLengteDakraam(List<DhGeElement> GatDefinities, double hoogteSnede, double hellingsHoek, DhGe3DVormvastePlaatsing originele3DPlaatsing, out double gatVolumeLengte)
        {
            gatVolumeLengte = 0.0;
            if (GatDefinities.Count > 0)
            {
                var gatbbBf = (GatDefinities.First() as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant as DhGePolylijn;
                var gatBoundingBox = gatbbBf.BoundingBox;
                return BerekenZichtbareLengte(gatBoundingBox, hoogteSnede, hellingsHoek, originele3DPlaatsing, out gatVolumeLengte);
            }
            return -1.0;
        }

        /// <summary>
        /// Works the same way as the roof window version but takes the outline directly, and
        /// returns -1 for a null surface.
        /// </summary>
        public static double BerekenZichtbareLengteZonnepaneel(DhGeOppervlak oppervlakte, double hoogteSnede, double hellingsHoek, DhGe3DVormvastePlaatsing originele3DPlaatsing, out double gatVolumeLengte)
        {
            gatVolumeLengte = 0.0;
            if (oppervlakte == null) return -1.0;
            var gatbbBf = oppervlakte.Buitenkant as DhGePolylijn;
            var gatBoundingBox = gatbbBf.BoundingBox;
            return BerekenZichtbareLengte(gatBoundingBox, hoogteSnede, hellingsHoek, originele3DPlaatsing, out gatVolumeLengte);
        }

        /// <summary>
        /// Converts the height between the cut and the placed outline's start corner into a length
        /// along a slope of hellingsHoek degrees. The result is negative when the cut lies below
        /// that corner.
        /// </summary>
        private static double BerekenZichtbareLengte(DhGeBoundingBox gatVolume, double hoogteSnede, double hellingsHoek, DhGe3DVormvastePlaatsing originele3DPlaatsing, out double gatVolumeLengte)
        {
            gatVolumeLengte = gatVolume.Lengte;
            // The four box corners run from front-bottom-left through back-top-left and
            // back-top-right to front-bottom-right. After the transform, the first segment starts
            // at the placed front-bottom-left corner.
            var fp4points = new DhGePunten()
                            {
                               gatVolume.LinksOnderVoor,
                               gatVolume.LinksBovenAchter,
                               gatVolume.RechtsBovenAchter,
                               gatVolume.RechtsOnderVoor
                            };
            var abc2 = new DhGePolylijn(fp4points);
            abc2.Sluit();
            var plaatsingsTransformatie = new DhGeTransformatie(originele3DPlaatsing.GlobaleTransformatie);
            abc2.Transformeer(plaatsingsTransformatie);
            var segment4 = abc2.Segmenten[0] as DhGeSegment;
            double zichtbareLengte = hoogteSnede - segment4.BeginPunt.z;
            var hr = DhGeRichting.GradNaarRad(hellingsHoek);
            // At 90 or 0 degrees the height is returned unchanged, because the tangent would be
            // undefined or zero. At 30 degrees the tangent is about 0.577, so a height of 500
            // gives about 866.
            if (fequal(hr, Math.PI / 2.0, 0.000001)) return zichtbareLengte;
            if (fequal(hr, 0, 0.000001)) return zichtbareLengte;
            // The height is divided by the tangent of the angle in radians.
            // For 45 degrees the tangent is 1, so a height of 1000 gives 1000.
            zichtbareLengte /= Math.Tan(hr);
            return zichtbareLengte;
        }

        /// <summary>
        /// Builds a dormer geometry from the definition named by code. Its horizontal section depth
        /// is set to lengte before parametrisation.
        /// </summary>
        public static DhGeGeometrie ParametriseerDakKapel(string code, DhGeGeometrie bronGeom, double lengte)
        {
            DhGeGeometrie target = new DhGeGeometrie();
            target.MergeDefinities(bronGeom);
            var gat = new DhGe2DModel(SnedeType.SnedeNaarOnder);
            // The source definition's elements become the downward section of the target geometry
            // that the dormer is parametrised against.
            gat.AddRange(bronGeom.ModelDefinities[code].Elementen);
            target.Snedes.Add(gat);

            DhGeGeometrie swepetDakkapel = new DhGeGeometrie();
            try
            {
                swepetDakkapel.Parameters = bronGeom.Parameters.Copy() as DhGeParameters;
                // If the parameter is missing, it is added to both the copy and the target; if it
                // exists, only the copy's value is overwritten.
                if (swepetDakkapel.Parameters["horDrsnDiepte"] == null)
                {
                    swepetDakkapel.Parameters.Add(new DhGeParameter("horDrsnDiepte", eItemWaardeType.DhDouble, lengte));
                    target.Parameters.Add(new DhGeParameter("horDrsnDiepte", eItemWaardeType.DhDouble, lengte));

                }
                else if (swepetDakkapel.Parameters["horDrsnDiepte"] != null)
                {
                    swepetDakkapel.Parameters["horDrsnDiepte"].Waarde = lengte;
                }
                // Any exception is swallowed, so the caller may get a geometry that is only partly
                // built and has to check its section for null.
                swepetDakkapel.Parametriseer(target);
            }
            catch (Exception)
            {

            }
            return swepetDakkapel;
        }

        /// <summary>
        /// The comparison is inclusive, so a difference exactly equal to fuzz counts as equal.
        /// </summary>
        static private bool fequal(double i, double j, double fuzz)
        {
            if (fuzz >= Math.Abs(i - j)) return true;
            return false;
        }



        /// <summary>
        /// Adds a placement of drieDdef to geom.Model3D for each panel position on the roof faces
        /// whose edge carries solar panel data. drieDdef is also added to the model definitions.
        /// </summary>
        private void berekenZonnepanelen(DhGeGeometrie geom, DhDakRekenfunctie calculator, DhGe3DVormvasteDefinitie drieDdef, DhGePolygonen gaten)
        {

            DhDakObject ddnOj = calculator.DakObject;

            List<DhDakVoetlijn> dakRanden = ddnOj.Randen;
            // A face qualifies when the roof edge indexed by its side number has panel data.
            var vlakkenMetPanelen = calculator.mTopFaces.Where(c => dakRanden[c.mZijde].zonPaneelData != null).ToList();
            List<CRoofVlak> zuRVlak = new List<CRoofVlak>();
            foreach (CRoofVlak ftr in vlakkenMetPanelen)
            {
                // Walks the chain of faces through mNext, starting with the face itself, and keeps
                // only faces of the Normaal type.
                for (CRoofVlak lstNextParent = ftr; lstNextParent != null; lstNextParent = lstNextParent.mNext)
                {
                    if (lstNextParent.mType == CRoofVlak.faceTypes.Normaal)
                    {
                        zuRVlak.Add(lstNextParent);
                    }
                }
            }

            geom.ModelDefinities.Add(drieDdef);
            // One panel data object is shared by all faces; VerdeelPaneel fills it, and its
            // Rotatie is read after each call.
            DhZonnepaneelData zonnepaneelData = new DhZonnepaneelData();
            foreach (CRoofVlak iterator in zuRVlak)
            {
                DhDakVoetlijn actPoe = dakRanden[iterator.mZijde];
                DhZonnepaneelVlakVerdeling zpVlakVerdeling = actPoe.zonPaneelData;

                DhGeRichting vlkNor = iterator.mVlak.Normaal;
                var methpt = iterator.mVlak.Oorsprong;
                var curVPEl = iterator.mPoints;
                // The face's local X runs from its last point to its first point, Y is the normal
                // crossed with X, and Z is the normal. Together they form the frame that
                // naarGlobaal maps from.
                DhGeRichting dhBef = new DhGeRichting(curVPEl.Last(), curVPEl.First()).Genormaliseerd();
                DhGeRichting vlkBef = vlkNor.UitProduct(dhBef);


                var naarGlobaal = new DhGeTransformatie(dhBef, vlkBef, vlkNor, methpt);

                DhGePolygoon pg = new DhGePolygoon(iterator.mPoints);
                pg.Sluit();
                DhGePunt eberg;
                var paneelPuntenLijst = zpVlakVerdeling.VerdeelPaneel(pg, gaten, zonnepaneelData, out eberg, naarGlobaal);
                DhGeTransformatie transRot = new DhGeTransformatie();
                double d = zonnepaneelData.Rotatie;
                // Any non-zero rotation becomes exactly a quarter turn, so panels are either
                // unrotated or turned 90 degrees.
                if (d != 0.0)
                {
                    d = Math.PI / 2;
                }
                transRot.RoteerZ(d);

                DhGeTransformatie translMove = new DhGeTransformatie(new DhGePunt(0.0, 0.0, zpVlakVerdeling.OffsetPaneelOmhoog));

                foreach (DhGePunt teRadPnt in paneelPuntenLijst)
                {
                    DhGeModelPlaatsing zonnepaneelPlacement = drieDdef.MaakPlaatsing();

                    // Combines the upward offset, the rotation, a move to the panel point shifted
                    // by eberg, and the face's local-to-global frame into one placement transform.
                    DhGeTransformatie inTrans = translMove * transRot * new DhGeTransformatie(teRadPnt + eberg) * naarGlobaal;
                    zonnepaneelPlacement.Transformeer(inTrans);

                    geom.Model3D.Add(zonnepaneelPlacement);
                }
            }
        }
    }
}

/*
 * Converts Revit elements such as grids, family instances, window or door frames, groups, walls,
 * roofs, floors, rooms and dimensions into elements and model definitions of the Dh geometry
 * model. Most converters follow one path: fetch an identifier for the element or its type through
 * DhIdData, ask GeometrieviaWuid for a geometry that holds model definitions, merge those into the
 * shared DhGeGeometrie, then add a placement that refers to a definition by its code to the
 * DhGeElementen list. When a family has no definition yet, MaakModelDefinitie opens the family
 * document and converts its contents into a new one. The instance dictionary HostGaten links a
 * host's unique id and an insert's element id to a frame placement; BCBKozijnNaarDhg and
 * GatToevoegen fill it, and GatToevoegen and MaakGatenInHost read it to cut openings into that
 * host. Dimensions get their symbol, line and text styles mapped from their type's parameters.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.Wanden;
using DhExportNaarDhg.SolidExport;
using SolbeDex;
using IDhGeometrie;
using RevitDBBImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Transform = Autodesk.Revit.DB.Transform;
using Wall = Autodesk.Revit.DB.Wall;
using static ZenneZo.ElementMetLagen;
using wandData = ZenneZo.ElementMetLagen.wandData;

namespace DhExportNaarDhg
{
    public partial class DhWCElementNaarDhg
    {
        /// <summary>
        /// Built-in parameter ids written as raw integers cast to the enum. Each is read with
        /// get_Parameter on an element or type further down: the element height in
        /// FamilyInstanceNaarDhg, the wall and floor values in the wall and floor converters, and
        /// the dimension and text values in LinearDimensionNaarDh, TekststijlNaarDh and
        /// GeefPenDikte.
        /// </summary>
        private const BuiltInParameter ParElementHoogte = (BuiltInParameter)(-1001375);
        private const BuiltInParameter ParWandHoogte = (BuiltInParameter)(-1001105);
        private const BuiltInParameter ParWandOnder = (BuiltInParameter)(-1001118);
        private const BuiltInParameter ParWandBoven = (BuiltInParameter)(-1001109);
        private const BuiltInParameter ParVloerOffset = (BuiltInParameter)(-1001903);
        private const BuiltInParameter ParVloerHoogteBovenNiveau = (BuiltInParameter)(-1001951);
        private const BuiltInParameter ParVloerHelling = (BuiltInParameter)(-1001954);
        private const BuiltInParameter ParConstructieveHelling = (BuiltInParameter)(-1012010);
        private const BuiltInParameter ParVloerNiveau = (BuiltInParameter)(-1001900);
        /// <summary>
        /// The parameters from here down are read from a dimension type or a text type.
        /// ParLijnKleur serves both as the line colour of a dimension and as the fallback colour
        /// for text when the text-colour parameter is absent.
        /// </summary>
        private const BuiltInParameter ParMaatSymbool = (BuiltInParameter)(-1006323);
        private const BuiltInParameter ParMaatLijnPatroon = (BuiltInParameter)(-1006434);
        private const BuiltInParameter ParLijnKleur = (BuiltInParameter)(-1006304);
        private const BuiltInParameter ParAanhaalLijnPen = (BuiltInParameter)(-1006412);
        private const BuiltInParameter ParLijnPen = (BuiltInParameter)(-1006303);
        private const BuiltInParameter ParTekstFont = (BuiltInParameter)(-1006300);
        private const BuiltInParameter ParTekstGrootte = (BuiltInParameter)(-1006301);
        private const BuiltInParameter ParTekstKleur = (BuiltInParameter)(-1006302);
        private const BuiltInParameter ParTekstVet = (BuiltInParameter)(-1006311);
        private const BuiltInParameter ParTekstCursief = (BuiltInParameter)(-1006312);
        private const BuiltInParameter ParTekstOnderstreept = (BuiltInParameter)(-1006313);
        private const BuiltInParameter ParTekstAchtergrond = (BuiltInParameter)(-1006314);

        /// <summary>
        /// Links an opening to the placement that cuts it. The key holds the host's UniqueId and
        /// the ElementId of the inserted instance (the frame itself, not the host); the value is
        /// the frame's 3D placement. Every insert checks ContainsKey first, so for a repeated key
        /// the first placement stays. Because this is an instance field, only the non-static
        /// methods (BCBKozijnNaarDhg, GatToevoegen, MaakGatenInHost) can reach it, and it keeps its
        /// entries for as long as the object lives.
        /// </summary>
        private Dictionary<Tuple<string, ElementId>, DhGe3DVormvastePlaatsing> HostGaten = new Dictionary<Tuple<string, ElementId>, DhGe3DVormvastePlaatsing>();

        #region constructors
        /// <summary>
        /// Holds no setup; the only state, HostGaten, is created by its field initializer.
        /// </summary>
        public DhWCElementNaarDhg()
        {
        }
        #endregion constructors

        #region public methodes
        /// <summary>
        /// Turns a grid into a placement of a grid model definition. The definition code is found
        /// either through a fallback, when the grid carries no identifier, or from the first
        /// section of the fetched geometry. A linear definition yields a linear placement along the
        /// grid line, and a parametric definition yields a parametric placement with computed
        /// control points. The method returns true in every case, and a failed lookup adds nothing.
        /// </summary>
        public static bool GridNaarDhg(Document doc, Grid DeGrid, DhGeGeometrie Geom, DhGeElementen DhElementen,
                                     string ProjModModel)
        {
            // de oblero wuid ophalen
            IDictionary<int, string> map = null;
            // The map is passed by reference as the lookup requires, but it is not read again
            // here.
            string wuid = DhIdData.GeefWuidVanElement(doc, DeGrid, ref map);
            string ItemNaam = DeGrid.Name;
            string ModelDefCode = string.Empty;
            DhGeGeometrie GeomMetModelDefinities = null;
            // Without an identifier the fallback returns a fixed identifier, picks which of two
            // definition codes Geom already holds, and may load definitions from the embedded XML
            // resource into GeomMetModelDefinities.
            if (string.IsNullOrEmpty(wuid))
            {
                wuid = GeefWuidVanStramienElement(Geom, DeGrid, ref GeomMetModelDefinities, ref ModelDefCode);
            }
            else if (!string.IsNullOrEmpty(wuid))
            {
                // model aanvullen
                GeomMetModelDefinities = GeometrieviaWuid(wuid);
                // On this branch ModelDefCode is still string.Empty, so a parametric definition
                // found here is registered under the empty code, and the lookup by ModelDefCode
                // further on uses that same empty code.
                if (GeomMetModelDefinities != null)
                {
                    // Only the first section of the returned geometry is examined, and only a
                    // parametric definition there is registered directly.
                    DhGe2DObleroParametrischeDefinitie obleroDef = GeomMetModelDefinities.Snedes[0] as DhGe2DObleroParametrischeDefinitie;
                    if (obleroDef != null)
                    {
                        obleroDef.Code = ModelDefCode;
                        Geom.ModelDefinities.Add(obleroDef);
                    }
                }
            }

            // The merge brings the fetched or resource-loaded definitions into the shared Geom, so
            // that the lookup by code below can find them.
            if (GeomMetModelDefinities != null)
            {
                Geom.MergeDefinities(GeomMetModelDefinities);
            }

            // The ModelDefinities indexer returns null for an unknown code, and that null is what
            // the checks in this class test for.
            IDhGeModelDefinitie StramienDefinitie = Geom.ModelDefinities[ModelDefCode];
            // stramienmodel toevoegen aan de elementen
            if (StramienDefinitie != null)
            {
                DhGeModelPlaatsing LijnVormigePlaatsing = null;
                // The grid curve is converted once and serves as the path of the linear placement
                // and as the source of the begin and end points for the parametric one.
                DhGeSegment geSeg = DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(DeGrid.Curve);

                // A linear definition is placed along a polyline made of the single grid segment,
                // with a default scale set.
                if (StramienDefinitie is DhGe2DLijnvormigeDefinitie)
                    LijnVormigePlaatsing = new DhGe2DLijnvormigePlaatsing((StramienDefinitie as DhGe2DLijnvormigeDefinitie).Code,
                        new DhGePolylijn(geSeg), new DhGeSchaalSet(true));

                // A parametric definition is used only when it has at least one control point;
                // otherwise the placement stays null.
                if (StramienDefinitie is DhGe2DObleroParametrischeDefinitie)
                {
                    DhGe2DObleroParametrischeDefinitie obleroDef = StramienDefinitie as DhGe2DObleroParametrischeDefinitie;
                    // The pattern cast above already guarantees a non-null obleroDef, so this
                    // condition only tests the control-point count.
                    if (obleroDef != null && obleroDef.ControlePunten.Count >= 1)
                    {
                        DhGe2DObleroParametrischePlaatsing obleroPlaatsing = new DhGe2DObleroParametrischePlaatsing();
                        obleroPlaatsing.Code = obleroDef.Code;
                        // A straight line between the curve's end points gives the grid direction
                        // even for a curved grid. It is normalised so that the exact Equals tests
                        // against the unit axes below can match.
                        DhGeSegment GetekendSegment = new DhGeLijnSegment(geSeg.BeginPunt, geSeg.EindPunt);
                        DhGeRichting DefRichting = GetekendSegment.GeefStartRichting();
                        DefRichting.Normaliseer();
                        DhGePunten arrControlePunten = new DhGePunten(obleroDef.ControlePunten.Count);

                        // The first control point is the grid's end point. For an axis-aligned
                        // grid two more points follow, 2446 units beyond the end and 2446 units
                        // beyond the begin. Example for +Y, a grid from (0,0,0) to (0,10000,0):
                        // the points are (0,10000,0), (0,12446,0) and (0,-2446,0).
                        obleroPlaatsing.ControlePunten.Add(geSeg.EindPunt);
                        if (obleroDef.ControlePunten.Count >= 1)
                        {
                            // Directions that are not exactly along ±X or ±Y get no extra points,
                            // so a diagonal grid keeps only its end point.
                            if (DefRichting.Equals(DhGeRichting.YAs()))
                            {
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x, obleroPlaatsing.ControlePunten[0].y + 2446, obleroPlaatsing.ControlePunten[0].z));
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x, geSeg.BeginPunt.y - 2446, obleroPlaatsing.ControlePunten[0].z));
                            }
                            else if (DefRichting.Equals(-DhGeRichting.YAs()))
                            {
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x, obleroPlaatsing.ControlePunten[0].y - 2446, obleroPlaatsing.ControlePunten[0].z));
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x, geSeg.BeginPunt.y + 2446, obleroPlaatsing.ControlePunten[0].z));
                            }
                            // This chain is separate from the Y chain, but no direction equals
                            // both axes, so at most two points are added. Example for +X, a grid
                            // from (0,0,0) to (5000,0,0): the points are (5000,0,0), (7446,0,0)
                            // and (2554,0,0), because the third x is taken from the end point.
                            if (DefRichting.Equals(DhGeRichting.XAs()))
                            {
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x + 2446, obleroPlaatsing.ControlePunten[0].y, obleroPlaatsing.ControlePunten[0].z));
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x - 2446, geSeg.BeginPunt.y, obleroPlaatsing.ControlePunten[0].z));
                            }
                            else if (DefRichting.Equals(-DhGeRichting.XAs()))
                            {
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x - 2446, obleroPlaatsing.ControlePunten[0].y, obleroPlaatsing.ControlePunten[0].z));
                                obleroPlaatsing.ControlePunten.Add(new DhGePunt(obleroPlaatsing.ControlePunten[0].x + 2446, geSeg.BeginPunt.y, obleroPlaatsing.ControlePunten[0].z));
                            }
                        }

                        // The placement's origin is the grid's begin point, while the control
                        // points above were built from absolute coordinates.
                        DhGeTransformatie trans = new DhGeTransformatie(geSeg.BeginPunt);
                        obleroPlaatsing.Transformatie = trans;

                        obleroPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, 0);
                        obleroPlaatsing.SchaalSet = new DhGeSchaalSet(true);
                        // Grid placements get a fixed layer name and zero height information.
                        obleroPlaatsing.Laag = new DhGeLaag() { Naam = "NLSfb EA.Standaard" };

                        LijnVormigePlaatsing = obleroPlaatsing;
                    }
                }

                // When neither definition type matched, or the parametric definition had no
                // control points, LijnVormigePlaatsing is still null and null is passed to Add.
                DhElementen.Add(LijnVormigePlaatsing);
            }
            return true;
        }

        /// <summary>
        /// Places a family instance. The code starts as the type name; when the instance has an
        /// identifier, the fetched geometry may supply the code of its single 3D placement, and
        /// BepaalModelDefCodeEnHernoem decides the final code. A missing definition is built from
        /// the family document, but only for a top-level instance of an editable family.
        /// Point-based 3D definitions are placed with the instance's hand and facing axes,
        /// curve-based ones along the curve, and 2D definitions through MaakModelPlaatsing. The
        /// method returns true every time.
        /// </summary>
        public static bool FamilyInstanceNaarDhg(Document doc, FamilyInstance FamInst,
                                          DhGeGeometrie Geom, DhGeElementen DhElementen,
                                          string ProjModModel)
        {
            // These are filled from the predicted thicknesses of the linear definitions in the
            // top-view and plan sections; a non-zero width1 later shifts a curve-based placement.
            double height1 = 0.0, height2 = 0.0, depth1 = 0.0, depth2 = 0.0, width1 = 0.0;
            DhGe3DVormvastePlaatsing SubCompPlaatsing = null;
            bool maakNieuweModelDefinitie = true;
            LocationCurve LocCurve = FamInst.Location as LocationCurve;
            Family Familie = FamInst.Symbol.Family;
            string famTypeNaam = FamInst.Symbol.Name;

            // wortelfamilie, dwz family die het eigenlijke declaratieve model bevat
            IDictionary<int, string> map = null;
            string wuid = DhIdData.GeefWuidVanElement(doc, FamInst, ref map);

            if (!string.IsNullOrEmpty(wuid))
            {
                //model aanvullen
                DhGeGeometrie GeomMetModelDefinities = GeometrieviaWuid(wuid);
                if (GeomMetModelDefinities != null)
                {
                    // Counts the 3D placements of the fetched geometry. SubCompPlaatsing ends up
                    // holding the last one even when there are several, and the curve-based branch
                    // below copies it whenever it is set.
                    int aantalModelPlaatsingen = 0;
                    foreach (DhGe3DVormvastePlaatsing ModPlaatsingGeVV in GeomMetModelDefinities.Model3D)
                    {
                        aantalModelPlaatsingen++;
                        SubCompPlaatsing = ModPlaatsingGeVV;
                    }
                    // Only a single 3D placement is taken as the candidate code; with several, the
                    // type name remains the candidate.
                    if (aantalModelPlaatsingen == 1)
                    {
                        famTypeNaam = SubCompPlaatsing.Code;
                    }

                    // Whatever candidate came out above, this call's result becomes the code used
                    // for the lookup.
                    famTypeNaam = DhExportNaarDhg.SolidExport.RevitGeoNaarDhg.BepaalModelDefCodeEnHernoem(GeomMetModelDefinities, FamInst, wuid, famTypeNaam);

                    // bepaal de vrijheidsrichtingen van het element
                    DhGeRichtingen VrijheidsRichtingen = GeomMetModelDefinities.GeefVrijheidsRichtingen();
                    // VoorspelDikte is called on the linear sections only when the element has at
                    // least one freedom direction.
                    if (VrijheidsRichtingen.Count >= 1)
                    {
                        maakNieuweModelDefinitie = true;
                    }

                    if (maakNieuweModelDefinitie)
                    {
                        // The merge runs before the sections are read, so the shared Geom holds
                        // the fetched definitions under their codes.
                        Geom.MergeDefinities(GeomMetModelDefinities);
                        if (VrijheidsRichtingen.Count >= 1)
                        {
                            foreach (DhGe2DModel ModSnede in GeomMetModelDefinities.Snedes)
                            {
                                // From the top-view section only the out parameters are kept, as
                                // height1 and height2; the return value is dropped.
                                if (ModSnede is DhGe2DLijnvormigeDefinitie && ModSnede.SnedeNaam == DhGe2DModel.SnedeNaarString(SnedeType.BovenAanzicht))
                                {
                                    (ModSnede as DhGe2DLijnvormigeDefinitie).VoorspelDikte(out height1, out height2);
                                }
                                // From the plan section the return value becomes width1 and the
                                // out parameters become depth1 and depth2; a non-zero width1 turns
                                // on the reference offset for curve-based placements.
                                if (ModSnede is DhGe2DLijnvormigeDefinitie && ModSnede.SnedeNaam == DhGe2DModel.SnedeNaarString(SnedeType.Plattegrond))
                                {
                                    width1 = (ModSnede as DhGe2DLijnvormigeDefinitie).VoorspelDikte(out depth1, out depth2);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (DhGe2DModel Mod in GeomMetModelDefinities.Snedes)
                        {
                            if (Mod is DhGe2DVormvasteDefinitie)
                            {
                                string nt = string.Empty;
                                DhGeModelPlaatsing EnkeleModelPlaatsing = DhRevitDBBCommon.DhGeometrieHelpers.GeefEnkeleModelPlaatsing(Mod, ref nt);
                                if (EnkeleModelPlaatsing == null)
                                {
                                    DhGe2DVormvasteDefinitie MeerdereTekenlagenDef = new DhGe2DVormvasteDefinitie(famTypeNaam);
                                    MeerdereTekenlagenDef.AddRange(Mod);
                                    foreach (DhGeElement el in MeerdereTekenlagenDef)
                                    {
                                        el.HoogteInfo = new DhGeHoogteInfo();
                                        el.HoogteInfo.ElementHoogteVariabel = true;
                                    }

                                    if (Geom.ModelDefinities[MeerdereTekenlagenDef.Code] == null)
                                    {
                                        Geom.ModelDefinities.Add(MeerdereTekenlagenDef);
                                    }
                                }
                                else
                                {
                                    famTypeNaam = EnkeleModelPlaatsing.Code;
                                }
                            }
                        }
                        Geom.MergeDefinities(GeomMetModelDefinities);
                    }
                }
            }

            // A null here means that neither the fetched geometry nor an earlier export supplied a
            // definition under this code.
            IDhGeModelDefinitie ModDef = Geom.ModelDefinities[famTypeNaam];

            if (ModDef == null)
            {
                // Nested instances, those with a SuperComponent, and non-editable families get no
                // generated definition, so nothing is placed for them.
                if (FamInst.SuperComponent == null && Familie.IsEditable)
                {
                    doc.EditFamily(FamInst.Symbol.Family);
                    string foutmelding = string.Empty;
                    DhGeTransformatie nietVanToepassing = new DhGeTransformatie();
                    // The return value and foutmelding are not inspected here. Whether the lookup
                    // that follows succeeds depends on whether MaakModelDefinitie got as far as
                    // registering its definition under famTypeNaam.
                    MaakModelDefinitie(FamInst, famTypeNaam, doc, Geom, nietVanToepassing, ref foutmelding, ProjModModel);

                    // Looking up again picks up the definition that MaakModelDefinitie registered
                    // under famTypeNaam.
                    ModDef = Geom.ModelDefinities[famTypeNaam];
                }
            }
            if (ModDef != null)
            {
                if (ModDef is DhGe3DVormvasteDefinitie)
                {
                    // A point-based instance gets a frame built from its hand orientation as X,
                    // its facing orientation as Y and the transform's BasisZ, placed at its
                    // location point.
                    if (FamInst.Location is LocationPoint)
                    {
                        LocationPoint lPoint = FamInst.Location as LocationPoint;
                        // GetTransform supplies the Z basis; its origin is replaced by the
                        // location point below.
                        Transform tr = FamInst.GetTransform();
                        //geen GeoLenUnits hierna!
                        DhGeRichting handDir = GeoConv.ToDhGeRichtingGeenGeoLenUnits(FamInst.HandOrientation);
                        DhGeRichting faceDir = GeoConv.ToDhGeRichtingGeenGeoLenUnits(FamInst.FacingOrientation);
                        DhGeRichting zOri = GeoConv.ToDhGeRichtingGeenGeoLenUnits(tr.BasisZ);

                        // The location point overrides the transform's origin, so the placement
                        // sits exactly at the instance's insertion point.
                        if (lPoint != null) tr.Origin = lPoint.Point;
                        // Only the point goes through the length conversion; the three directions
                        // above stay unitless.
                        DhGePunt pt = GeoConv.ToDhGePunt(tr.Origin);

                        // The four arguments are the X, Y and Z directions and the origin.
                        DhGeTransformatie dhGeTr = new DhGeTransformatie(handDir, faceDir, zOri, pt);
                        SubCompPlaatsing = new DhGe3DVormvastePlaatsing(ModDef.Code, dhGeTr);
                        // No height information is passed for point-based placements.
                        DhWCDataNaarDhg.ZetDhElementAttributen(doc, FamInst, SubCompPlaatsing, null);
                        DhElementen.Add(SubCompPlaatsing);
                    }
                    else
                    {
                        // Curve-based instances start at the curve's begin point and are turned
                        // from the X axis onto the curve's start direction.
                        DhGeSegment SegmentKromme = DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment((FamInst.Location as LocationCurve).Curve);
                        Transform tr = FamInst.GetTransform();
                        //geen GeoLenUnits hierna!
                        DhGeRichting HandDir = GeoConv.ToDhGeRichtingGeenGeoLenUnits(FamInst.HandOrientation);
                        DhGeRichting FaceDir = GeoConv.ToDhGeRichtingGeenGeoLenUnits(FamInst.FacingOrientation);
                        DhGeRichting zOri = GeoConv.ToDhGeRichtingGeenGeoLenUnits(tr.BasisZ);
                        DhGePunt pt = GeoConv.ToDhGePunt(tr.Origin);
                        // Without a converted segment the placement keeps the transform's origin
                        // and the X axis as its direction.
                        DhGeRichting vrijheidsRichting = new DhGeRichting(1, 0, 0);
                        if (SegmentKromme != null)
                        {
                            pt = SegmentKromme.BeginPunt;
                            vrijheidsRichting = SegmentKromme.GeefStartRichting();
                        }

                        // The transformation starts empty, then rotates and only afterwards
                        // translates; the rotation turns about the origin, and translating first
                        // would swing the placement point around as well.
                        DhGeTransformatie dhGeTr = new DhGeTransformatie();
                        // schil kan omgekeerd zijn geplaatst
                        if (FamInst.FacingFlipped)
                        {
                            // referentie punt is de kolom aan de andere kant, we moeten naar het midden verplaatsen
                            double KolomBreedte = 0;
                            // The symbol parameter "b" counts only when it stores a double; in any
                            // other case the width stays 0 and the flipped placement is not
                            // shifted.
                            Parameter parKolomBreedte = ZenneZo.ExtensionMethods.get_Parameter(FamInst.Symbol, "b");
                            if (parKolomBreedte != null && parKolomBreedte.StorageType == StorageType.Double)
                            {
                                KolomBreedte = GeoConv.ToGeoLenUnits(parKolomBreedte.AsDouble());
                            }
                            // A flipped instance is turned 180 degrees about Z and does not use
                            // the curve direction. Its point moves back by the width along the
                            // facing direction. Example: width 300, facing (0,1,0), point
                            // (1000,0,0) gives the new point (1000,-300,0).
                            dhGeTr.RoteerZ(Math.PI);
                            FaceDir.Normaliseer();
                            // FaceDir is normalised first so that the shift equals the width
                            // exactly.
                            DhGeRichting verplaats = (KolomBreedte) * FaceDir;
                            pt = pt - verplaats;
                        }
                        else
                        {
                            // Maps the X axis onto the curve's start direction, so the
                            // definition's X runs along the element.
                            dhGeTr.RoteerRelatief(DhGeRichting.XAs(), vrijheidsRichting);
                        }
                        // The translation comes last, after the rotation above.
                        dhGeTr.Verplaats(pt);

                        // By default the placement refers to famTypeNaam with the transformation
                        // just built.
                        DhGe3DVormvastePlaatsing BuildInPlaatsing = new DhGe3DVormvastePlaatsing(famTypeNaam, dhGeTr);
                        // When the fetched geometry had a 3D placement, a copy of it is moved by
                        // the same transformation and replaces the default placement, so its own
                        // code and sub-elements are kept.
                        if (SubCompPlaatsing != null)
                        {
                            BuildInPlaatsing = new DhGe3DVormvastePlaatsing(SubCompPlaatsing);
                            BuildInPlaatsing.Transformeer(dhGeTr);
                        }
                        DhWCDataNaarDhg.ZetDhElementAttributen(doc, FamInst, BuildInPlaatsing, null);

                        // Als het element een verticale hoogte inhoudt, geef dan de bijhorende referentiehoogte op.
                        if (SegmentKromme != null)
                        {
                            // Curve-based elements get their height from the element-height
                            // parameter, converted to length units, with a base of 0.
                            double HetElementHoogte = GeoConv.ToGeoLenUnits(
                                FamInst.get_Parameter(ParElementHoogte).AsDouble());
                            BuildInPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, HetElementHoogte);
                        }

                        // The reference offset applies only when the plan section gave a non-zero
                        // predicted width.
                        if (width1 != 0)
                        {
                            // depth1 + (depth2 - depth1) equals depth2. Example: depth1 50 and
                            // depth2 150 give 150.
                            double ReferentieDiepteAanpassing = depth1 + (depth2 - depth1);
                            // This is the midpoint between the two heights. Example: height1 0 and
                            // height2 200 give 100.
                            double ReferentieHoogteAanpassing = height1 + (height2 - height1) / 2;
                            DhGeTransformatie OffsetTransformatie = new DhGeTransformatie();
                            // The relative shift from the placement point to the target equals (0,
                            // -height offset, -depth offset); with the numbers above the placement
                            // moves by (0, -100, -150).
                            OffsetTransformatie.VerplaatsRelatief(BuildInPlaatsing.Punt, new DhGePunt(BuildInPlaatsing.Punt.x, BuildInPlaatsing.Punt.y - ReferentieHoogteAanpassing, BuildInPlaatsing.Punt.z - ReferentieDiepteAanpassing));
                            BuildInPlaatsing.Transformeer(OffsetTransformatie);
                        }

                        DhElementen.Add(BuildInPlaatsing);
                    }
                }
                else if (ModDef is DhGe2DVormvasteDefinitie)
                {
                    // For a point-located instance MaakModelPlaatsing leaves the reference
                    // unchanged, so null is added in that case.
                    DhGeModelPlaatsing ModelPlaatsing = null;
                    MaakModelPlaatsing(FamInst.Location, doc, FamInst, Geom, ModDef, ref ModelPlaatsing);
                    DhElementen.Add(ModelPlaatsing);
                }
                else if (ModDef is DhGe2DLijnvormigeDefinitie)
                {
                    DhGeModelPlaatsing ModelPlaatsing = null;
                    MaakModelPlaatsing(FamInst.Location, doc, FamInst, Geom, ModDef, ref ModelPlaatsing);
                    DhElementen.Add(ModelPlaatsing);
                }
            }
            return true;
        }

        /// <summary>
        /// Places a frame family instance and records it as an opening in its host. The identifier
        /// is read from the symbol rather than the instance, and the whole body runs only when it
        /// is not empty. Fetched definitions are merged only when the geometry holds exactly one 3D
        /// placement. Only 3D fixed-shape definitions are placed, at the end point of the frame's
        /// direction polyline. This is an instance method because it writes to HostGaten.
        /// </summary>
        public bool BCBKozijnNaarDhg(Document doc, FamilyInstance FamInst,
                                             DhGeGeometrie Geom, DhGeElementen DhElementen, string ProjModPad)
        {
            // wortelfamilie, dwz family die het eigenlijke declaratieve model bevat
            Family Familie = FamInst.Symbol.Family;
            string famTypeNaam = FamInst.Symbol.Name;

            // model aanvullen
            IDictionary<int, string> map = null;
            // The identifier belongs to the type, so every instance of one type shares the same
            // fetched geometry.
            string wuid = DhIdData.GeefWuidVanElement(doc, FamInst.Symbol, ref map);
            if (wuid != "")
            {
                DhGeGeometrie GeomMetModelDefinities = GeometrieviaWuid(wuid);
                if (GeomMetModelDefinities != null)
                {
                    int aantalModelPlaatsingen = 0;
                    DhGe3DVormvastePlaatsing SubCompPlaatsing = null;
                    foreach (DhGe3DVormvastePlaatsing ModPlaatsingGeVV in GeomMetModelDefinities.Model3D)
                    {
                        aantalModelPlaatsingen++;
                        SubCompPlaatsing = ModPlaatsingGeVV;
                    }
                    // With more than one 3D placement, the type name stays the code and nothing is
                    // merged.
                    if (aantalModelPlaatsingen == 1 && SubCompPlaatsing != null)
                    {
                        famTypeNaam = SubCompPlaatsing.Code;

                        // The code from the single placement is overwritten by the result of
                        // BepaalModelDefCodeEnHernoem.
                        famTypeNaam = DhExportNaarDhg.SolidExport.RevitGeoNaarDhg.BepaalModelDefCodeEnHernoem(GeomMetModelDefinities, FamInst, wuid, famTypeNaam);

                        // The merge comes after the code is decided, so the lookup below runs
                        // against the merged definitions.
                        Geom.MergeDefinities(GeomMetModelDefinities);
                    }
                }

                // A null here leads to the same generated-definition route as for other family
                // instances.
                IDhGeModelDefinitie ModDef = Geom.ModelDefinities[famTypeNaam];

                if (ModDef == null)
                {
                    if (FamInst.SuperComponent == null && Familie.IsEditable)
                    {
                        doc.EditFamily(FamInst.Symbol.Family);
                        string foutmelding = string.Empty;
                        DhGeTransformatie nietVanToepassing = new DhGeTransformatie();
                        MaakModelDefinitie(FamInst, famTypeNaam, doc, Geom, nietVanToepassing, ref foutmelding, ProjModPad);
                        ModDef = Geom.ModelDefinities[famTypeNaam];
                    }
                }
                // Definitions of any other type are not placed; only MaakWuidDefinitie still runs
                // for them.
                if (ModDef != null && ModDef is DhGe3DVormvasteDefinitie)
                {
                    // alleen plaatsing handling
                    // wel de plaatsing bepalen, maar de geometry niet converteren.
                    Autodesk.Revit.DB.Transform tr1 = FamInst.GetTransform();
                    //geen GeoLenUnits hierna!

                    DhGeRichting dhrTrX = GeoConv.ToDhGeRichtingGeenGeoLenUnits(tr1.BasisX);
                    // Both axes are normalised so that their cross product is a unit vector when
                    // they are perpendicular.
                    dhrTrX.Normaliseer();
                    DhGeRichting dhrTrY = GeoConv.ToDhGeRichtingGeenGeoLenUnits(tr1.BasisY);
                    dhrTrY.Normaliseer();

                    // Z is recomputed as X × Y, so the frame is right-handed whatever the sign of
                    // the transform's own BasisZ.
                    DhGeRichting dhrTrZ = DhGeRichting.UitProduct(dhrTrX, dhrTrY);

                    DhGePunt dhpTrOri = GeoConv.ToDhGePunt(tr1.Origin);

                    // deze transformatie mag niet de origin hebben, want dit overschrijft de oorspronkelijke oorsprong.
                    DhGeTransformatie dhGeKozijnTrans = new DhGeTransformatie(dhrTrX, dhrTrY, dhrTrZ, new DhGePunt(0, 0, 0));

                    // eindpunt van de polylijn is de plaatsing
                    double HoogteVanKozijnOponderdorpel = 0;
                    // The helper also reports the height on the sill through the out parameter;
                    // only the points are used here.
                    DhGePolylijn polylijnVanKozijn = new DhGePolylijn(DhRevitDBBCommon.DhRvRevitToDhg.GeefRichtingPuntenVanKozijn(doc, FamInst, out HoogteVanKozijnOponderdorpel));
                    // Evaluating at the full polyline length gives its end point, which becomes
                    // the frame's translation.
                    DhGePunt dhEindPt = polylijnVanKozijn.GeefPunt(polylijnVanKozijn.Lengte());
                    dhGeKozijnTrans.Verplaats(dhEindPt);

                    // The placement refers to the resolved definition's code, not to the type
                    // name.
                    DhGe3DVormvastePlaatsing ModelPlaatsing = new DhGe3DVormvastePlaatsing(ModDef.Code, dhGeKozijnTrans);
                    DhWCDataNaarDhg.ZetDhElementAttributen(doc, FamInst, ModelPlaatsing, null);

                    DhElementen.Add(ModelPlaatsing);

                    // van kozijn naar gatplaatsing
                    // een link aanleggen naar de host, zodat er een gatplaatsing kan worden aangemaakt
                    if (FamInst.Host != null)
                    {
                        // The key pairs the host's UniqueId with the frame's own id, matching the
                        // key layout GatToevoegen uses for the same dictionary.
                        ElementId hostID = FamInst.Id;
                        Tuple<string, ElementId> id = Tuple.Create<string, ElementId>(FamInst.Host.UniqueId, hostID);
                        // Converting the same frame a second time keeps the first recorded
                        // placement.
                        if (!HostGaten.ContainsKey(id))
                        {
                            HostGaten.Add(id, ModelPlaatsing);
                        }
                    }
                }

                // Runs whenever the identifier was not empty, whether or not a definition was
                // placed; the definition it returns is not stored.
                MaakWuidDefinitie(famTypeNaam, "", ProjModPad);
            }
            return true;
        }

        /// <summary>
        /// Builds an empty 2D model definition whose code is derived from the given code. When a
        /// project path is given and a matching file exists next to it, that file is loaded as XML.
        /// </summary>
        public static DhGe2DModelDefinitie MaakWuidDefinitie(string Code, string MerkNaam, string ProjModModel)
        {
            // The first character of Code is replaced by "~"; for example ">Z123" becomes "~Z123".
            DhGe2DModelDefinitie Resultaat = new DhGe2DModelDefinitie("~" + Code.Substring(1));
            if (!string.IsNullOrEmpty(ProjModModel))
            {
                var meetFilesFolder = System.IO.Path.GetFileNameWithoutExtension(ProjModModel) + "\\data\\cad";
                if (System.IO.Directory.Exists(meetFilesFolder))
                {
                    var meetPath = System.IO.Path.Combine(meetFilesFolder + MerkNaam + ".meet");
                    if (System.IO.File.Exists(meetPath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null XmlResolver stops Load from fetching external DTDs or entities
                        // referenced by the file.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(meetPath);
                    }
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Converts a group into a 3D fixed-shape definition named after the group and places that
        /// definition at the group's location. Members are converted by a new DhWCNaarDhgConverter
        /// into the definition; the definition is then moved so its contents are relative to the
        /// group location, and the placement moves them back. Returns true in all paths.
        /// </summary>
        public static bool GroepNaarDh(Document doc, Group Groep, DhGeGeometrie Geom, DhGeElementen DhElementen, string ProjMod)
        {
            // The group's location point; when it is null the definition and the placement both
            // use the identity transformation.
            XYZ CenterPt = ZenneZo.ExtensionMethods.GetLocation(Groep);

            // Group omzetten naar model
            DhGe3DVormvasteDefinitie GroepDef = new DhGe3DVormvasteDefinitie(Groep.Name);

            // de elementen voor de omvormen van de groep
            List<Element> GroepLeden = new List<Element>();
            // Member ids that no longer resolve to an element are skipped.
            foreach (ElementId ElId in Groep.GetMemberIds())
            {
                Element el = doc.GetElement(ElId);
                if (el != null)
                {
                    GroepLeden.Add(el);
                }
            }
            List<Element> niets = new List<Element>();
            DhWCNaarDhgConverter DhConv = new DhWCNaarDhgConverter();
            // The second list is empty, so only the members are passed; the converter writes them
            // into GroepDef.
            DhConv.WCNaarDhg(doc, GroepLeden, niets, Geom, GroepDef, ProjMod);
            Geom.ModelDefinities.Add(GroepDef);

            // maak een transformatie zodat de items een relatieve oorsprong hebben in de groep-definitie
            if (Geom.ModelDefinities[Groep.Name] is DhGe3DVormvasteDefinitie GroepVanModellen)
            {
                if (Geom.ModelDefinities[Groep.Name] != null)
                {
                    DhGeTransformatie trans = new DhGeTransformatie();
                    // Example: location (5000,2000,0) gives a translation of (5000,2000,0) after
                    // unit conversion.
                    if (CenterPt != null)
                    {
                        trans.Verplaats(GeoConv.ToDhGePunt(CenterPt));
                    }
                    // Moving the definition by the inverse, (-5000,-2000,0) in the example, makes
                    // the members relative to the group location.
                    GroepVanModellen.Transformeer(trans.Inverteer());

                    // The placement carries the forward translation, so the members land back
                    // where they were in the project.
                    DhGe3DVormvastePlaatsing dhGeGroepVolumeDefinitie = new DhGe3DVormvastePlaatsing(Groep.Name, trans);
                    dhGeGroepVolumeDefinitie.SchaalSet = new DhGeSchaalSet(true);
                    DhElementen.Add(dhGeGroepVolumeDefinitie);
                }
            }
            return true;
        }
        #endregion public methodes

        #region private methoden
        /// <summary>
        /// Builds a 3D fixed-shape definition for a family by opening its family document.
        /// Instances, walls, floors, roofs, groups and spatial elements of that document go through
        /// the converter into the definition, and then the document's solids are exported into the
        /// same definition. The family document is closed without saving in the finally block. On
        /// an exception the message is appended to foutmelding and false is returned; otherwise
        /// true.
        /// </summary>
        public static bool MaakModelDefinitie(FamilyInstance famInstance, string ModelDefCode, Document ownerFamilyDocument, DhGeGeometrie geometrie, DhGeTransformatie transForm, ref string foutmelding, string ProjModModel)
        {
            // EditFamily runs before the try block, so a failure here is not caught by this method
            // and the finally block does not run.
            Document famEditorFamDoc = ownerFamilyDocument.EditFamily(famInstance.Symbol.Family);

            FilteredElementCollector filteredFamilie = new FilteredElementCollector(famEditorFamDoc);
            var filters = new List<ElementFilter>();
            filters.Add(new ElementClassFilter(typeof(FamilyInstance)));
            filters.Add(new ElementClassFilter(typeof(Wall)));
            filters.Add(new ElementClassFilter(typeof(Floor)));
            filters.Add(new ElementClassFilter(typeof(RoofBase)));
            filters.Add(new ElementClassFilter(typeof(Group)));
            filters.Add(new ElementClassFilter(typeof(SpatialElement)));
            // The or-filter lets an element pass when it matches any one of the listed classes.
            LogicalOrFilter filter = new LogicalOrFilter(filters);

            filteredFamilie.WherePasses(filter);

            List<Element> TussenItems = filteredFamilie.WhereElementIsNotElementType().ToElements().ToList();

            try
            {
                // A definition is registered only when the code is free; if one already exists,
                // the new one is still filled but is not reachable through Geom.
                DhGe3DVormvasteDefinitie defInModel = new DhGe3DVormvasteDefinitie(ModelDefCode);
                if (geometrie.ModelDefinities[ModelDefCode] == null)
                {
                    geometrie.ModelDefinities.Add(defInModel);
                }

                List<Element> groepLeden = new List<Element>();
                DhWCNaarDhgConverter DhConv = new DhWCNaarDhgConverter();
                // Filter calls on a collector apply to that collector itself, so this element set
                // already excludes element types.
                DhConv.WCNaarDhg(ownerFamilyDocument, filteredFamilie.ToElements(), groepLeden, geometrie, defInModel, ProjModModel);

                ElementClassFilter elementClassFilter = new Autodesk.Revit.DB.ElementClassFilter(typeof(GenericForm));
                FilteredElementCollector colGFs = new FilteredElementCollector(famEditorFamDoc).WherePasses(elementClassFilter);

                DhRvRevitToSolidDhg RevitTo3d = new DhRvRevitToSolidDhg();
                DhGeTransformatie NogMeerTrans = new DhGeTransformatie();
                // Solid geometry of the family document is added to the same definition, and
                // messages go to foutmelding.
                RevitTo3d.ExportDocument(famEditorFamDoc, geometrie, defInModel, NogMeerTrans, false, ref foutmelding);
            }
            catch (System.Exception ex)
            {
                // The message prefix marks the failure as coming from a nested family.
                foutmelding += "Fout in geneste family: " + ex.Message;
                return false;
            }
            finally
            {
                // The document is closed only while still valid; Close(false) discards any
                // changes.
                if (ZenneZo.RevitVersieOndersteuning.isValid(famEditorFamDoc))
                {
                    famEditorFamDoc.Close(false);
                }
            }
            return true;
        }

        /// <summary>
        /// Converts a single geometry object into a 1D element: lines and polylines become
        /// polylines, and other objects add nothing. Returns true every time.
        /// </summary>
        public static bool GeometryObjectNaarDhg(Document doc, GeometryObject gObj, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            Element DeStijl = doc.GetElement(gObj.GraphicsStyleId);

            // A new drawing style with a default-scale line style is registered on every call, so
            // every converted object adds one display definition.
            DhGeTekenStijl DhStijl = new DhGeTekenStijl();
            DhGeSchaalSet dhSchaalSet = new DhGeSchaalSet(true);
            DhGeSchaalLijnStijl DeLijnStijl = new DhGeSchaalLijnStijl(dhSchaalSet);
            DhStijl.LijnStijl.Add(DeLijnStijl);
            Geom.AfbeeldDefinities.Add(DhStijl);

            // A bound line becomes a two-point polyline from its origin to its end point, both
            // converted to length units.
            if (gObj is Autodesk.Revit.DB.Line RvLijn)
            {
                DhGePolylijn DhPolyLijn = new DhGePolylijn(
                    new List<DhGePunt>
                    {
                                GeoConv.ToDhGePunt(RvLijn.Origin),
                                GeoConv.ToDhGePunt(ZenneZo.RevitVersieOndersteuning.getEndpoint(RvLijn, ZenneZo.RevitVersieOndersteuning.Eindpunt.kEindpunt))
                    });

                DhElementen.Add(new DhGe1DElement(DhPolyLijn) { SchaalSet = dhSchaalSet, StijlObjectId = DhStijl.ObjectId });
            }
            else if (gObj is PolyLine RvLijn1)
            {
                // Consecutive coordinates become segments, so n points give n − 1 segments; for
                // example, 4 points give 3 segments, and a single point gives an empty polyline.
                IList<XYZ> Punten = RvLijn1.GetCoordinates();

                DhGePolylijn DhPolyLijn = new DhGePolylijn();

                XYZ PunA = Punten[0]; XYZ PunB = null;
                // PunA carries the previous point, so each segment starts where the last one
                // ended.
                for (int i = 1; i < Punten.Count; i++)
                {
                    PunB = Punten[i];
                    DhPolyLijn.AddLijn(GeoConv.ToDhGePunt(PunA), GeoConv.ToDhGePunt(PunB));
                    PunA = PunB;
                }

                // Both element kinds refer to the style registered at the top of this call.
                DhElementen.Add(new DhGe1DElement(DhPolyLijn) { SchaalSet = dhSchaalSet, StijlObjectId = DhStijl.ObjectId });
            }
            else
            {
                gObj.ToString();
            }
            return true;
        }

        /// <summary>
        /// Returns the geometry with model definitions for an identifier; an empty identifier gives
        /// null without sending a request.
        /// </summary>
        public static DhGeGeometrie GeometrieviaWuid(string Wuid)
        {
            DhGeGeometrie Resultaat = null;
            // Only a non-empty identifier triggers the request to DhBerichtOnderschepper.
            if (!Wuid.Equals(string.Empty))
            {
                Resultaat = DhBerichtOnderschepper.GeometrieVerzoekNaarBCB(Wuid);
            }
            return Resultaat;
        }

        /// <summary>
        /// Fallback for grids without an identifier. It returns a fixed identifier and sets the
        /// definition code to the first code that Geom already holds; if neither is present, it
        /// reads definitions from the embedded XML resource and hands them back through
        /// GeomMetModelDefinities.
        /// </summary>
        private static string GeefWuidVanStramienElement(DhGeGeometrie Geom, Grid DeGrid, ref DhGeGeometrie GeomMetModelDefinities, ref string ModelDefCode)
        {
            string Wuid = "AgAAAOTz7AABAAAA5e8AAAI4qgAAJEYAAAAA";
            // The first candidate code is the prefix joined to the fixed identifier.
            ModelDefCode = "ASDVWD--|" + Wuid;

            // The second code is tried only when the first is absent.
            if (Geom.ModelDefinities[ModelDefCode] == null)
            {
                ModelDefCode = "STRA_AS(";

                // Only when both codes are absent is the resource read; otherwise
                // GeomMetModelDefinities is left as passed.
                if (Geom.ModelDefinities[ModelDefCode] == null)
                {
                    DhGeGeometrie geom = new DhGeGeometrie();
                    DhGeInhoud inhoud = new DhGeInhoud();
                    inhoud.Container = geom;
                    DhGeDocument doc = new DhGeDocument();
                    doc.Inhoud = inhoud;

                    // eerste model bevat resources
                    XmlDocument xmlDocBest = new XmlDocument();

                    // de inhoud lezen met een directe stream
                    XmlTextReader r = new XmlTextReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DhExportNaarDhg.ModelDefinitiesVoorCylebex.xml"));
                    // Moves the reader to the root element before loading.
                    r.MoveToContent();
                    xmlDocBest = new XmlDocument();
                    xmlDocBest.Load(r);
                    r.Close();

                    // XmlCheck decides whether the resource has the expected form; when it fails,
                    // nothing is read and the container stays empty.
                    if (xmlDocBest != null && doc.XmlCheck(xmlDocBest))
                    {
                        doc.XmlLezen(xmlDocBest);
                    }

                    if (inhoud.Container != null)
                    {
                        // The container is wrapped in a new geometry, which the caller then
                        // merges.
                        GeomMetModelDefinities = new DhGeGeometrie(((doc.Inhoud as DhGeInhoud).Container));
                    }
                }
            }
            return Wuid;
        }

        /// <summary>
        /// Walks a geometry element. For each solid it stores the solid's faces as the result, so
        /// the faces of the last solid win. Geometry instances are walked through their symbol
        /// geometry, and any other object goes to GeometryObjectNaarDhg, which adds lines and
        /// polylines to DhElementen. Returns null when no solid is found at this level.
        /// </summary>
        public static FaceArray GeometryElementNaarDhg(Document doc, GeometryElement geoArr, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            FaceArray result = null;
            IEnumerator<GeometryObject> enumGeoObj = geoArr.GetEnumerator();
            while (enumGeoObj.MoveNext())
            {
                GeometryObject geoObj = enumGeoObj.Current;

                // Each solid overwrites the previous result.
                if (geoObj != null && geoObj is Solid)
                {
                    Solid solid = geoObj as Solid;
                    result = solid.Faces;
                }
                else if (geoObj is GeometryInstance)
                {
                    // The recursive call's return value is dropped, so faces found inside
                    // instances are not returned from here.
                    GeometryInstance geoInst = geoObj as GeometryInstance;
                    if (null != geoInst)
                    {
                        var inst_xform = geoInst.Transform;
                        var InstOptions = new Options();
                        InstOptions.ComputeReferences = true;
                        // References are computed for the nested symbol geometry.
                        var InstGeom = geoInst.Symbol.get_Geometry(InstOptions);

                        GeometryElementNaarDhg(doc, InstGeom, Geom, DhElementen);
                    }
                }
                else
                {
                    // Anything that is neither a solid nor an instance is drawn as a line or
                    // polyline when possible.
                    GeometryObjectNaarDhg(doc, geoObj, Geom, DhElementen);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a placement for a 2D or 3D definition at a non-point location; for a
        /// LocationPoint it does nothing and leaves the reference unchanged. A linear definition
        /// gets a placement along the location polyline; a parametric definition with exactly one
        /// control point gets a placement at the polyline's start. For a 3D definition no placement
        /// is made, and instead its elements receive the level's height. Returns true in every
        /// case.
        /// </summary>
        public static bool MaakModelPlaatsing(Autodesk.Revit.DB.Location DeLocation, Document doc, Element HetElement, DhGeGeometrie Geom, IDhGeModelDefinitie modelDefinitie, ref DhGeModelPlaatsing DhModelPlaatsing)
        {
            if (!(DeLocation is LocationPoint))
            {
                int AantalVrijheidsRichtingen = Geom.GeefVrijheidsRichtingen().Count;

                // For a LocationCurve this is the converted curve; for any other location kind
                // LocationNaarPolylijn returns null.
                DhGePolylijn ModelPlaatsingPLijn = LocationNaarPolylijn(DeLocation, doc, HetElement);

                // This test stands apart from the chain below, so a linear definition that matches
                // none of the later tests also reaches the final else, where its attributes and
                // level height are set.
                if (modelDefinitie is DhGe2DLijnvormigeDefinitie Lv2DMod)
                {
                    DhModelPlaatsing = new DhGe2DLijnvormigePlaatsing(Lv2DMod.Code, ModelPlaatsingPLijn);
                }

                // A parametric placement without attributes or height information is produced only
                // for exactly one control point; any other count leaves the reference as it was.
                if (modelDefinitie is DhGe2DObleroParametrischeDefinitie obleroDef)
                {
                    if (obleroDef.ControlePunten.Count == 1)
                    {
                        DhGePunten sObleroDefControlePoints = new DhGePunten(obleroDef.ControlePunten.Count);

                        DhGeTransformatie dhGeTransformatie = new DhGeTransformatie(ModelPlaatsingPLijn.GeefStartPunt());

                        // The control-point list is newly created from the definition's count, and
                        // the placement is transformed to the polyline's start point.
                        DhModelPlaatsing = new DhGe2DObleroParametrischePlaatsing(obleroDef.Code, dhGeTransformatie, sObleroDefControlePoints, new DhGeSchaalSet(true));
                    }
                }
                else if (modelDefinitie is DhGe3DVormvasteDefinitie)
                {
                    // hoogte van het niveau meegeven aan de elementen
                    DhGeHoogteInfo HoogteInfo = null;
                    // The element's level gives the reference height. When LevelId does not
                    // resolve to a Level, HoogteInfo stays null.
                    if (doc.GetElement(HetElement.LevelId) is Level Referentie)
                    {
                        double hoogte = 0;
                        if (Referentie != null)
                        {
                            hoogte = Referentie.Elevation;
                            HoogteInfo = new DhGeHoogteInfo();
                            HoogteInfo.ReferentieHoogte = hoogte;
                        }
                    }
                    foreach (DhGeElement Ele in modelDefinitie.Elementen)
                    {
                        // Every element of the shared definition gets the same HoogteInfo object,
                        // so the last placed instance's level applies to every use of that
                        // definition.
                        Ele.HoogteInfo = HoogteInfo;
                    }
                }
                else
                {
                    DhGeHoogteInfo HoogteInfo = null;
                    if (doc.GetElement(HetElement.LevelId) is Level Referentie)
                    {
                        double hoogte = 0;
                        if (Referentie != null)
                        {
                            hoogte = Referentie.Elevation;
                            HoogteInfo = new DhGeHoogteInfo();
                            HoogteInfo.ReferentieHoogte = hoogte;
                        }
                    }
                    // Attributes are set on whatever placement was built above, with the level
                    // height when one was found.
                    DhWCDataNaarDhg.ZetDhElementAttributen(doc, HetElement, DhModelPlaatsing, HoogteInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a location into a polyline. A point location of a non-window family instance gives
        /// a line from the point along its rotation, as long as the type's "Width" times 1000; a
        /// curve location gives the converted curve; any other case gives null.
        /// </summary>
        public static DhGePolylijn LocationNaarPolylijn(Autodesk.Revit.DB.Location DeLocation, Document doc, Element HetElement)
        {
            List<DhGePunt> polylijnPunten = new List<DhGePunt>();
            Func<Curve, int, XYZ> getPoint = (Curve curve, int i) =>
            {
                return ZenneZo.RevitVersieOndersteuning.getEndpoint(curve, i == 0 ? ZenneZo.RevitVersieOndersteuning.Eindpunt.kStartpunt : ZenneZo.RevitVersieOndersteuning.Eindpunt.kEindpunt);
            };
            Action<Curve, int> addPoint = (Curve curve, int i) =>
            {
                polylijnPunten.Add(GeoConv.NaarPunt(getPoint(curve, i)));
            };

            DhGePolylijn Resultaat = null;

            // Any exception in this branch, such as a non-family element or a missing Width
            // parameter, is swallowed and leaves the result null.
            if (DeLocation is LocationPoint)
            {
                try
                {
                    // Elements whose category name is "Window" get no polyline and stay null.
                    if (!((HetElement as FamilyInstance).Category.Name == "Window"))
                    {
                        LocationPoint lp = DeLocation as LocationPoint;
                        Autodesk.Revit.DB.XYZ oriPoint = lp.Point;

                        // Example: a Width value of 0.9 gives a length of 900.
                        double wVan = ZenneZo.Utils.BCBLookupParameter((HetElement as FamilyInstance).Symbol, "Width").AsDouble() * 1000;

                        // The rotation angle gives the direction (cos r, sin r, 0). Example: r =
                        // π/2 with length 900 gives (0,900,0).
                        DhGeRichting richtingn = new DhGeRichting(Math.Cos(lp.Rotation), Math.Sin(lp.Rotation), 0) * wVan;
                        Resultaat = new DhGePolylijn(new DhGePunt(oriPoint.X, oriPoint.Y, oriPoint.Z), richtingn);
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (DeLocation is LocationCurve LV2Plaatsing)
            {
                // The polyline holds the single segment converted from the location curve.
                DhGeSegment baseCurve = DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(LV2Plaatsing.Curve);
                DhGeLijnSegment Segment = new DhGeLijnSegment(baseCurve.BeginPunt, baseCurve.EindPunt);

                Resultaat = new DhGePolylijn();
                Resultaat.Add(baseCurve);
            }
            return Resultaat;
        }

        /// <summary>
        /// Converts a wall into a linear placement. Walls whose type has no identifier produce
        /// nothing. With an identifier it fetches geometry for its bounding box, converts the shell
        /// into a definition that may rename ItemNaam, and merges the fetched definitions. When no
        /// definition exists under ItemNaam, one is built from the wall itself. The location line
        /// and height are then computed, and the placement is added only when a definition exists
        /// under ItemNaam. Returns true every time.
        /// </summary>
        bool WallNaarDhLijnvormig(Document doc, Wall Wand, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            bool toegevoegd = false;
            DhGe2DLijnvormigePlaatsing ElementPlaatsing = null;
            DhGeBoundingBox box = null;
            DhGeLijnSegment HoogteSegment = null;

            string ItemNaam = Wand.Name;

            // The layer build-up of the wall, passed on to the location-line and build-up helpers.
            List<wandData> WandenData = ZenneZo.ElementMetLagen.GeefOpbouw(doc, Wand, false);

            IDictionary<int, string> map = null;
            // The identifier is read from the wall type, so walls of one type share their fetched
            // definitions.
            string Wuid = DhIdData.GeefWuidVanElement(doc, Wand.WallType, ref map);

            DhGePolylijn geBuitenContour = null;
            DhGeGeometrie GeomMetTeVergelijkenDefinities = null;

            if (Wuid != "")
            {
                bool VergelijkBaar = false;

                GeomMetTeVergelijkenDefinities = GeometrieviaWuid(Wuid);
                if (GeomMetTeVergelijkenDefinities != null)
                {
                    // The bounding box of the fetched 3D model's display model is handed to
                    // MaakLocatieLijn.
                    box = (GeomMetTeVergelijkenDefinities.Model3D).GeefAfbeeldModel().BoundingBox;

                    string vorm = "snede";
                    // SchilNaarDhg may change ItemNaam through the reference, and every later
                    // lookup uses that name.
                    DhGe2DModelDefinitie ReVitModeldefinitie = RevitGeoNaarDhg.SchilNaarDhg(Geom, GeomMetTeVergelijkenDefinities, vorm, ref ItemNaam);

                    #region ReVit modeldefinitie Controleren met Wuid_geometrie
                    if (ReVitModeldefinitie != null && VergelijkBaar)
                    {
                        foreach (DhGeElement hetElement in ReVitModeldefinitie)
                        {
                            Parameter ps = Wand.get_Parameter(ParWandHoogte);
                            double ndivHoogte = GeoConv.ToGeoLenUnits(Wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble());
                            double TempNom = GeoConv.ToGeoLenUnits(ps.AsDouble());

                            if ((hetElement is DhGe2DOffsetPlaatsing) && VergelijkBaar)
                            {
                                var daOffsetplaatsing = hetElement as DhGe2DOffsetPlaatsing;
                                if (daOffsetplaatsing.Code.Length >= 8)
                                {
                                    if (daOffsetplaatsing.Code.Substring(1, 2) != "ON")
                                    {
                                        // Locatie ophalen, het Revit plaatsingspad.
                                        LocationCurve lc = Wand.Location as LocationCurve;
                                        geBuitenContour = DhRevitDBBCommon.Wanden.DhRvWanden.MaakLocatieLijn(doc, Wand, ReVitModeldefinitie, WandenData, lc, box, ref HoogteSegment);

                                        DhGe2DLijnvormigePlaatsing ElementBuitenContourPlaatsing = new DhGe2DLijnvormigePlaatsing(daOffsetplaatsing.Code, geBuitenContour);
                                        ElementBuitenContourPlaatsing.HoogteInfo = new DhGeHoogteInfo(ndivHoogte, TempNom);
                                        ElementBuitenContourPlaatsing.SchaalSet = daOffsetplaatsing.SchaalSet;
                                        Geom.Model3D.Add(ElementBuitenContourPlaatsing);
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    // The converted shell definition is registered only when no definition holds
                    // that name yet.
                    if ((Geom.ModelDefinities[ItemNaam] == null) && (ReVitModeldefinitie != null) && (!VergelijkBaar))
                    {
                        Geom.ModelDefinities.Add(ReVitModeldefinitie);
                    }

                    // The merge follows the registration above.
                    Geom.MergeDefinities(GeomMetTeVergelijkenDefinities);
                }

                if (!VergelijkBaar)
                {
                    if (Geom.ModelDefinities[ItemNaam] == null)
                    {
                        // A fallback linear definition named after the wall, with corner solutions
                        // enabled.
                        DhGe2DLijnvormigeDefinitie mod2DLijn = new DhGe2DLijnvormigeDefinitie(Wand.Name);
                        mod2DLijn.HeeftHoekoplossingen = true;

                        // BasOffset zoekt de offset in de wand
                        double BasOff = ZenneZo.Utils.FToM(Wand.Width);
                        DhGe2DOffsetPlaatsing Buitenlijn = new DhGe2DOffsetPlaatsing() { VanOffset = BasOff * -0.5, TotOffset = BasOff * 0.5 };
                        Buitenlijn.Code = Wand.Name;

                        CompoundStructure cStruct = Wand.WallType.GetCompoundStructure();

                        // maak een schaal
                        DhGePunt OrigineBasisVlak = new DhGePunt();
                        // A closed 1000 by 1000 square (five points, the first repeated) serves as
                        // the profile surface for the build-up.
                        DhGePunten DefinitieOppVlak = new DhGePunten();
                        DefinitieOppVlak.Add(new DhGePunt(0, 0, 0));
                        DefinitieOppVlak.Add(new DhGePunt(1000, 0, 0));
                        DefinitieOppVlak.Add(new DhGePunt(1000, 1000, 0));
                        DefinitieOppVlak.Add(new DhGePunt(0, 1000, 0));
                        DefinitieOppVlak.Add(new DhGePunt(0, 0, 0));
                        DhGeOppervlak DefOpp = new DhGeOppervlak(new DhGePolygoon(DefinitieOppVlak));

                        LocationCurve lcDef = Wand.Location as LocationCurve;
                        geBuitenContour = DhRevitDBBCommon.Wanden.DhRvWanden.MaakLocatieLijn(doc, Wand, mod2DLijn, WandenData, lcDef, box, ref HoogteSegment);

                        CompoundStructureNaarDh(doc, WandenData, Geom, mod2DLijn, false, geBuitenContour, DefOpp, OrigineBasisVlak, DhGeRichting.XAs());
                        // Registered under Wand.Name, which matches ItemNaam only when
                        // SchilNaarDhg did not rename it.
                        Geom.ModelDefinities.Add(mod2DLijn);
                    }

                    // Looked up again, so that the definition used for the location line is the
                    // one actually registered.
                    IDhGeModelDefinitie mod2DLijnDef = Geom.ModelDefinities[ItemNaam];

                    // Without a fetched geometry there is no box, so one is measured from a
                    // temporary placement 1000 units long along X.
                    if (box == null && !VergelijkBaar)
                    {
                        // The temporary model is parented to Geom.Snedes before its display model
                        // is computed.
                        DhGe2DModel TheMod = new DhGe2DModel();
                        TheMod.Parent = Geom.Snedes;

                        DhGe2DLijnvormigePlaatsing MetApart =
                        new DhGe2DLijnvormigePlaatsing(ItemNaam, new DhGePolylijn(new DhGePunt[] { new DhGePunt(), new DhGePunt(1000, 0, 0) }));
                        MetApart.SchaalSet = new DhGeSchaalSet(true);
                        TheMod.Add(MetApart);

                        // This box replaces the missing fetched box for MaakLocatieLijn.
                        box = TheMod.GeefAfbeeldModel().BoundingBox;
                    }

                    // eerst hoogte (model) bepalen vanuit Revit parameters
                    LocationCurve lc = Wand.Location as LocationCurve;

                    // MaakLocatieLijn returns the placement path and fills HoogteSegment, which
                    // GeefHoogteInfo reads next, so this call has to come first.
                    geBuitenContour = DhRevitDBBCommon.Wanden.DhRvWanden.MaakLocatieLijn(doc, Wand, mod2DLijnDef, WandenData, lc, box, ref HoogteSegment);

                    Parameter BasisPar = Wand.get_Parameter(ParWandHoogte);
                    Parameter BasisHoogteMM = Wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                    Parameter BasisOffsetPar = Wand.get_Parameter(ParWandOnder);
                    Parameter BovenOffsetPar = Wand.get_Parameter(ParWandBoven);
                    double BasisHoogte = GeoConv.ToGeoLenUnits(BasisHoogteMM.AsDouble());
                    double Basis = GeoConv.ToGeoLenUnits(BasisPar.AsDouble());

                    // Height information from the wall and the height segment found above.
                    DhGeHoogteInfo ElementHoogte = DhRevitDBBCommon.Wanden.DhRvWanden.GeefHoogteInfo(doc, Wand, HoogteSegment);

                    ElementPlaatsing = new DhGe2DLijnvormigePlaatsing(ItemNaam, geBuitenContour);
                    // Attributes are read from the wall type, together with the height
                    // information.
                    DhWCDataNaarDhg.ZetDhElementAttributen(doc, Wand.WallType, ElementPlaatsing, ElementHoogte);

                    // The placement is marked for adding only when a definition exists under
                    // ItemNaam.
                    if (Geom.ModelDefinities[ItemNaam] != null)
                    {
                        toegevoegd = true;
                    }
                }
            }
            // When nothing was marked, ElementPlaatsing is not added, even though it may have been
            // built.
            if (toegevoegd)
            {
                DhElementen.Add(ElementPlaatsing);
            }
            return true;
        }

        /// <summary>
        /// Converts a wall into surface and solid elements. Without a type identifier it does
        /// nothing. With one, it merges the fetched definitions, and when they hold a single
        /// placement it uses that placement's 3D definition and code. The wall's face polygon is
        /// shifted by the bounding box and then used as the profile for every extrusion of the
        /// fetched solid elements, which are added to DhElementen. Returns true every time.
        /// </summary>
        bool WallNaarDhVlakvormig(Document doc, Wall Wand, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            DhGe3DVormvasteDefinitie ElementDef = null;
            DhGeBoundingBox box = null;
            DhGeLijnSegment HoogteSegment = null;

            string ItemNaam = Wand.Name;
            // The layer build-up, used when the build-up definitions are created below.
            List<wandData> WandenData = ZenneZo.ElementMetLagen.GeefOpbouw(doc, Wand, false);

            IDictionary<int, string> map = null;
            string Wuid = DhIdData.GeefWuidVanElement(doc, Wand.WallType, ref map);
            // Walls whose type has no identifier add nothing.
            if (Wuid != "")
            {
                bool VergelijkBaar = false;

                DhGeGeometrie GeomMetTeVergelijkenDefinities = GeometrieviaWuid(Wuid);
                if (GeomMetTeVergelijkenDefinities != null)
                {
                    string text = string.Empty;
                    // A single model placement in the fetched 3D model decides which definition
                    // and code describe the wall.
                    DhGeModelPlaatsing EnkeleModelPlaatsing = DhRevitDBBCommon.DhGeometrieHelpers.GeefEnkeleModelPlaatsing(GeomMetTeVergelijkenDefinities.Model3D, ref text);
                    box = (GeomMetTeVergelijkenDefinities.Model3D).GeefAfbeeldModel().BoundingBox;
                    Geom.MergeDefinities(GeomMetTeVergelijkenDefinities);

                    // With zero or several placements, ElementDef stays null and the solid part
                    // below is skipped.
                    if (EnkeleModelPlaatsing != null)
                    {
                        // The cast gives null when the definition under that code is not a 3D
                        // fixed-shape one, which also skips the solid part.
                        ElementDef = Geom.ModelDefinities[EnkeleModelPlaatsing.Code] as DhGe3DVormvasteDefinitie;
                        ItemNaam = EnkeleModelPlaatsing.Code;
                    }
                }
                if (!VergelijkBaar)
                {
                    // The build-up helper from DhRvOpbouwPakketNaarDhg is called only when no
                    // definition exists under ItemNaam.
                    if (Geom.ModelDefinities[ItemNaam] == null)
                    {
                        DhRevitDBBCommon.OpbouwPakketNaarDhg.DhRvOpbouwPakketNaarDhg.CompoundStructureNaarDh(doc, WandenData, Geom, null);
                    }

                    // Without a fetched box, one is measured from a temporary 1000 by 1000 surface
                    // placement.
                    if (box == null && !VergelijkBaar)
                    {
                        DhGe2DModel ClientModel = new DhGe2DModel();
                        ClientModel.Parent = Geom.Snedes;
                        DhGePolygoon PolyVoorDef = new DhGePolygoon(new List<DhGePunt>
                        {
                            new DhGePunt(),
                            new DhGePunt(1000, 0, 0),
                            new DhGePunt(1000, 1000, 0),
                            new DhGePunt(0, 1000, 0),
                            new DhGePunt()
                        });

                        DhGe2DModel TheMod = ClientModel;
                        DhGe2DVlakvormigePlaatsing Plaatsing = new DhGe2DVlakvormigePlaatsing(ItemNaam, new DhGeOppervlak(PolyVoorDef));
                        Plaatsing.SchaalSet = new DhGeSchaalSet(true);
                        TheMod.Add(Plaatsing);

                        // The measured box feeds the shift of the wall polygon below.
                        box = TheMod.GeefAfbeeldModel().BoundingBox;
                    }

                    // HoogteSegment is still null here because no location line was computed in
                    // this method.
                    DhGeHoogteInfo ElementHoogte = DhRevitDBBCommon.Wanden.DhRvWanden.GeefHoogteInfo(doc, Wand, HoogteSegment);

                    bool ProfielInLijn = false;
                    bool BuitenScrn = true;
                    ZenneZo.FoutafhandelingResultaat Logging = null;
                    // The wall face comes from the layer helper with BuitenScrn set to true;
                    // ProfielInLijn and Logging are filled through the references.
                    DhGePolygoon OpgebouwdeWand
                        = DhRevitDBBCommon.DhGeometrieHelpers.MaakDhPolygoon(ZenneZo.ElementMetLagen.GeefWandVlak(doc, Wand, BuitenScrn, ref ProfielInLijn, ref Logging));

                    // Two cross products follow. For a horizontal orientation o, o × (Z × o)
                    // points along the vertical axis, so wSide is vertical.
                    DhGeRichting wRich = new DhGeRichting(Wand.Orientation.X, Wand.Orientation.Y, Wand.Orientation.Z);
                    DhGeRichting wUpRich = DhGeRichting.ZAs().UitProduct(wRich);
                    DhGeRichting wSide = wRich.UitProduct(wUpRich);

                    // With a box, the polygon is moved along wSide by −YMin. Example: YMin −120
                    // gives a shift of 120 units along wSide.
                    if (box != null)
                    {
                        double Vorig = -box.YMin;
                        double Hoogte = box.ZMax;
                        double Lage = box.ZMin;

                        double lang = wSide.Lengte();
                        // The scaled direction is used as the point that the translation is built
                        // from.
                        DhGePunt p = wSide * Vorig;

                        DhGeTransformatie T = new DhGeTransformatie(p);

                        // The shift changes OpgebouwdeWand itself, and the extrusion profiles
                        // below are copied from it.
                        OpgebouwdeWand.Transformeer(T);
                    }

                    // A new polygon from the shifted wall face becomes the surface of the
                    // placement below.
                    DhGeOppervlak DefOpp = new DhGeOppervlak(new DhGePolygoon(OpgebouwdeWand));

                    // The placement serves here for its global outer polygon and that polygon's
                    // base plane.
                    DhGe2DVlakvormigePlaatsing OpgebouwdeWandDefinitie = new DhGe2DVlakvormigePlaatsing(ItemNaam, DefOpp);
                    DhWCDataNaarDhg.ZetDhElementAttributen(doc, Wand.WallType, OpgebouwdeWandDefinitie, null);

                    // The solid part runs only when a single fetched placement named a 3D
                    // definition.
                    if (ElementDef != null)
                    {
                        // The plane of the wall surface, used to move the profiles into local
                        // coordinates and back.
                        DhGeBasisVlakPlat OffsetPlat = OpgebouwdeWandDefinitie.GlobaalOppervlak.Buitenkant.GeefBasisVlak();
                        DhGePolygoon PolygoonNaarLokaal = (OpgebouwdeWandDefinitie.GlobaalOppervlak.Buitenkant.Copy()) as DhGePolygoon;
                        PolygoonNaarLokaal.Transformeer(OffsetPlat.NaarLokaal);

                        // When the polygon's winding in local coordinates is positive, the plane
                        // is rebuilt with its Y axis negated, and the right-handedness flag is
                        // copied from the old plane.
                        if (PolygoonNaarLokaal.Tekenrichting() > 0)
                        {
                            bool richting = OffsetPlat.IsRechtsDraaiend;
                            OffsetPlat = new DhGeBasisVlakPlat(OffsetPlat.XAs, -OffsetPlat.YAs, OffsetPlat.Oorsprong);
                            OffsetPlat.IsRechtsDraaiend = richting;
                        }

                        // element model bevat elementen van (massieve) 3d tekeningen
                        DhGe3DModel ElHulp = GeomMetTeVergelijkenDefinities.Model3D;

                        // Only a 3D model type in the fetched geometry supplies solid elements.
                        if (ElHulp != null && ElHulp.ModelType == DhGe3DModelType.ModelType3D)
                        {
                            // The display model is walked for massive elements.
                            DhGe3DModel ModelParGev = (ElHulp.GeefAfbeeldModel() as DhGe3DModel);

                            foreach (DhGeMassiefElement MassModElement in
                                ModelParGev.Where(ele => ele is DhGeMassiefElement))
                            {
                                List<DhGeExtrudedPolygon> extrusions = new List<DhGeExtrudedPolygon>();

                                // When an original shape exists, it is restored as Vorm before its
                                // extrusions are collected; otherwise the current shape is used.
                                if (MassModElement.OrigineleVorm == null)
                                {
                                    DhGeMassiefElement.VerzamelExtrusies(MassModElement.Vorm, ref extrusions);
                                }
                                else
                                {
                                    MassModElement.Vorm = MassModElement.OrigineleVorm;
                                    DhGeMassiefElement.VerzamelExtrusies(MassModElement.Vorm, ref extrusions);
                                }

                                // The shape's own transformation is reset to identity, because
                                // each extrusion gets its placement from the plane below.
                                MassModElement.Vorm.Transformatie = new DhGeTransformatie();

                                // De profielen van de extrusies worden naar het vlak van de wand omgezet.
                                foreach (DhGeExtrudedPolygon e in extrusions)
                                {
                                    // Each extrusion gets its own copy of the wall polygon, so one
                                    // extrusion's profile does not share points with another's.
                                    DhGePolygoon PolyCopy = new DhGePolygoon(OpgebouwdeWand);

                                    // The profile is stored in plane-local coordinates.
                                    e.Profiel = OffsetPlat.TransformeerNaarLokaal(PolyCopy);

                                    // The transformation and sketch plane map the local profile
                                    // back onto the wall plane.
                                    e.Transformatie = OffsetPlat.NaarGlobaal;

                                    e.SketchPlane = OffsetPlat.NaarGlobaal;

                                    // The placement id is cleared to Guid.Empty.
                                    MassModElement.ModelPlaatsingId.Id = Guid.Empty;

                                    // The element is added only when a definition exists under
                                    // ItemNaam.
                                    if (Geom.ModelDefinities[ItemNaam] != null)
                                    {
                                        DhElementen.Add(MassModElement);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        } // end of WallNaarDhVlakvormig

        // start: gaten in hosts

        bool GatToevoegen(Document doc, Wall Wand, DhGe2DLijnvormigePlaatsing wand1, DhGeElementen DhElementen, DhGeGeometrie Geom, string ModelDefinitieCode)
        {
            bool gevonden = true;

            // FindInserts is asked for rectangular openings, shadows, embedded walls and shared
            // embedded inserts.
            foreach (ElementId InsertId in Wand.FindInserts(true, true, true, true))
            {
                Element Uitsnede = doc.GetElement(InsertId);

                bool geplaatst = false;
                #region Deuren en kozijnenuitsnedes
                // Only family instances whose upper-cased name contains "MERK" count as frame
                // cut-outs.
                if (Uitsnede is FamilyInstance DaKozijn && DaKozijn.Name.ToUpper().Contains("MERK"))
                {
                    // Example: the name "Merk A12" gives "A12" from index 5 and the code ">ZA12".
                    string Merk = DaKozijn.Name.Substring(5);
                    string DeDeurCode = ">Z" + Merk;

                    // An index loop with ElementAt is used instead of foreach because HostGaten
                    // can gain entries inside the loop, which would invalidate a foreach
                    // enumerator.
                    for (int i = 0; (i < HostGaten.Keys.Count) && (geplaatst == false); i++)
                    {
                        // ElementAt follows the dictionary's key order, so the first matching
                        // entry in that order wins.
                        var hostTuple = HostGaten.Keys.ElementAt(i);

                        DhGe3DVormvastePlaatsing vPlDefDeur = HostGaten[hostTuple].Copy() as DhGe3DVormvastePlaatsing;

                        // Matching is by case-insensitive prefix: ">ZA12" matches a placement code
                        // of ">ZA" or ">ZA12".
                        if (DeDeurCode.ToUpper().StartsWith(vPlDefDeur.Code.ToUpper()))
                        {
                            geplaatst = true;
                            ElementId hostID = DaKozijn.Id;
                            Tuple<string, ElementId> id = Tuple.Create<string, ElementId>(Wand.UniqueId, hostID);
                            // The new key pairs this wall with the insert's own id; an existing
                            // key keeps its earlier placement.
                            if (!HostGaten.ContainsKey(id))
                            {
                                HostGaten.Add(id, vPlDefDeur);
                            }
                        }
                    }

                    // The element list is searched only when no HostGaten entry matched.
                    if (geplaatst == false)
                    {
                        // This search does not stop at the first match, but ContainsKey keeps the
                        // first placement stored for the key.
                        foreach (DhGeElement dhPlacementDoor in DhElementen)
                        {
                            if (dhPlacementDoor is DhGe3DVormvastePlaatsing)
                            {
                                DhGe3DVormvastePlaatsing vPlDefDeur = dhPlacementDoor.Copy() as DhGe3DVormvastePlaatsing;

                                if (DeDeurCode.ToUpper().StartsWith(vPlDefDeur.Code.ToUpper()))
                                {
                                    geplaatst = true;
                                    ElementId hostID = DaKozijn.Id;
                                    Tuple<string, ElementId> id = Tuple.Create<string, ElementId>(Wand.UniqueId, hostID);
                                    if (!HostGaten.ContainsKey(id))
                                    {
                                        HostGaten.Add(id, vPlDefDeur);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion Deuren en kozijnenuitsnedes
            }
            // This covers entries added just above as well as those recorded earlier by
            // BCBKozijnNaarDhg for this wall.
            for (int i = 0; i < HostGaten.Keys.Count; i++)
            {
                var hostTuple = HostGaten.Keys.ElementAt(i);

                // Entries of other hosts are skipped.
                if (hostTuple.Item1 == Wand.UniqueId)
                {
                    // Every hole shares one definition under the hole code: an existing one is
                    // reused, or else this new one is registered.
                    DhGe2DVlakvormigeDefinitie InhoudOppVlak = new DhGe2DVlakvormigeDefinitie(DhGeCadCode.GatDefinitieCode);

                    // als het model al bestaat wordt dit gebruikt
                    if (Geom.ModelDefinities[DhGeCadCode.GatDefinitieCode] != null) InhoudOppVlak = Geom.ModelDefinities[DhGeCadCode.GatDefinitieCode] as DhGe2DVlakvormigeDefinitie;
                    // zo niet dan toevoegen, zodat alle gaten erin kunnen.
                    else Geom.ModelDefinities.Add(InhoudOppVlak);

                    // While the hole definition holds at most one element, a red outline style of
                    // thickness 0.25 and an offset placement with an empty code are added to it.
                    if (InhoudOppVlak.Count <= 1)
                    {
                        var tpl = new DhGeTekenStijl();
                        var lst = new DhGeLijnStijl();
                        lst.Add(new DhGeSchaalLijnStijl(System.Drawing.Color.Red, new DhGeSchaalSet(true)) { Dikte = 0.25 });
                        tpl.LijnStijl = lst;
                        Geom.AfbeeldDefinities.Add(tpl);

                        DhGe2DOffsetPlaatsing GatMetPrp =
                            new DhGe2DOffsetPlaatsing("", 0, tpl.ObjectId) { SchaalSet = new DhGeSchaalSet(true), HoogteInfo = new DhGeHoogteInfo() };
                        InhoudOppVlak.Add(GatMetPrp);
                    }

                    // A copy of the recorded frame placement, with the original's parent, so that
                    // it can be split without changing the stored one.
                    DhGe3DVormvastePlaatsing ModelPlacement = HostGaten[hostTuple].Copy() as DhGe3DVormvastePlaatsing;

                    ModelPlacement.Parent = HostGaten[hostTuple].Parent;

                    IDhGeModelDefinitie ToegevoegdeMD = Geom.ModelDefinities[ModelPlacement.Code];
                    DhGe2DVlakvormigePlaatsing GatImplementatie = null;

                    DhGe3DModel ModelVanWand = null;
                    DhGe3DModel ModelVanGat = null;

                    #region splits uit de maken en kijken wat er dan gewenst is
                    // haal alle splits ongeacht hun naam eruit
                    foreach (DhGeElement EenSplitt in ModelPlacement.Splits())
                    {
                        // Of the frame's splits, the last one carrying the hole code supplies the
                        // hole outline.
                        if (EenSplitt is DhGeModelPlaatsing && (EenSplitt as DhGeModelPlaatsing).Code == DhGeCadCode.GatDefinitieCode)
                        {
                            GatImplementatie = (EenSplitt as DhGe2DVlakvormigePlaatsing).Copy() as DhGe2DVlakvormigePlaatsing;
                        }
                    }
                    // ModelVanWand is met splitsingen
                    ModelVanWand = new DhGe3DModel(DhGe3DModelType.ModelType3D);
                    // Both models get the frame placement's parent before the dependent elements
                    // are written into them.
                    ModelVanWand.Parent = ModelPlacement.Parent;
                    ModelVanGat = new DhGe3DModel(DhGe3DModelType.ModelType3D);
                    ModelVanGat.Parent = ModelPlacement.Parent;

                    // This changes the parent of the caller's wand1, and the change stays after
                    // the method returns.
                    wand1.Parent = ModelPlacement.Parent;
                    // The wall's dependent elements fill ModelVanWand, and the frame's fill
                    // ModelVanGat; their bounding boxes place the hole surface.
                    wand1.PlaatsAfhankelijkeElementen(ModelVanWand);

                    ModelPlacement.PlaatsAfhankelijkeElementen(ModelVanGat);

                    #endregion
                    // Only 3D extrusions of the wall are cut; other elements of the wall model are
                    // left alone.
                    foreach (DhGeElement el in ModelVanWand)
                    {
                        // De elementen zijn alleen toebedeeld aan de wand
                        if (el is DhGe3DExtrusie)
                        {
                            var ExtrusieVanWand = el as DhGe3DExtrusie;

                            // The extrusion is converted into an extruded-polygon concept; any
                            // other concept type gives null through the as cast.
                            var TheMod = DhGeometrieBewerkingen.DhGe3DModelBewerkingen.CreateConcept(ExtrusieVanWand, true) as DhGeExtrudedPolygon;
                            // The copy is cut, and the converted concept stays untouched.
                            var C = TheMod?.Copy() as DhGeExtrudedPolygon;

                            // Nothing is cut when the conversion failed or the frame had no hole
                            // split.
                            if (C != null && GatImplementatie != null)
                            {
                                // The wall's definition is looked up by the caller's code; its
                                // predicted thickness sets the depth of the cut.
                                IDhGeModelDefinitie ModDef = Geom.ModelDefinities[ModelDefinitieCode];

                                // A copy of the wall extrusion provides the starting
                                // transformation for the clipper, and its profile is emptied.
                                DhGeExtrudedPolygon clip = (C.Copy() as DhGeExtrudedPolygon);

                                clip.Profiel.Clear();

                                // The hole outline is taken from the outer boundary of the copied
                                // hole split.
                                DhGePolygoon plG = GatImplementatie.Oppervlak.Buitenkant;
                                // Column 3 of the transformation holds its origin.
                                DhGePunten OriPts = clip.Transformatie.GeefKolommen();
                                DhGeTransformatie trans = clip.Transformatie;
                                // Moving by minus the origin brings the transformation back to the
                                // origin before it is turned.
                                trans.Verplaats(-OriPts[3]);
                                // Turning −90 degrees about X stands the flat hole outline
                                // upright.
                                trans.RoteerX(-(Math.PI / 2));
                                DhGePunt defPt = new DhGePunt(0, 0, ModelPlacement.Punt.z);
                                // The target point takes the frame's x and z and the y of the wall
                                // extrusion's origin.
                                DhGePunt ptMove = new DhGePunt(ModelPlacement.Punt.x, OriPts[3].y, ModelPlacement.Punt.z);
                                trans.Transformeer(ptMove);
                                // The point is first transformed by trans and then added as a
                                // translation.
                                trans.Verplaats(ptMove);

                                double dichtheid = 0;
                                double hoogte1 = 0;
                                double hoogte2 = 0;

                                // The returned thickness becomes the clipper's depth; the two
                                // height outputs are not used.
                                dichtheid = (ModDef as DhGe2DLijnvormigeDefinitie).VoorspelDikte(out hoogte1, out hoogte2);

                                // gatplaatsing in het vlak van de wand
                                DhGeOppervlak GatOppervlak = new DhGeOppervlak(plG);
                                // The hole surface is tilted +90 degrees about X, turned by the
                                // frame placement's axis columns 0 to 2 without translation, and
                                // then moved.
                                DhGeTransformatie kantel = new DhGeTransformatie();
                                kantel.RoteerX(Math.PI / 2);
                                // The first three columns hold the frame's axes.
                                DhGePunten plaatsingsKolommen = ModelPlacement.Transformatie.GeefKolommen();
                                DhGeTransformatie draai = new DhGeTransformatie(plaatsingsKolommen[0], plaatsingsKolommen[1], plaatsingsKolommen[2], new DhGePunt());
                                GatOppervlak.Transformeer(kantel);
                                GatOppervlak.Transformeer(draai);
                                // Its x and z come from the frame model's minimum corner, its y
                                // from the middle of the wall model. Example: wall Y from −150 to
                                // 150 gives y = 0.
                                DhGePunt gatPunt = new DhGePunt(ModelVanGat.BoundingBox.XMin,
                                    ModelVanWand.BoundingBox.YMin + (ModelVanWand.BoundingBox.YMax - ModelVanWand.BoundingBox.YMin) / 2,
                                    ModelVanGat.BoundingBox.ZMin);
                                DhGeTransformatie naarGat = new DhGeTransformatie();
                                naarGat.Verplaats(gatPunt);
                                GatOppervlak.Transformeer(naarGat);
                                // The hole placement uses the shared hole code and a fixed layer
                                // name.
                                DhGe2DVlakvormigePlaatsing GatPlaatsing = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, GatOppervlak);
                                GatPlaatsing.Laag = new DhGeLaag() { Naam = "NLSfb ZB" };
                                GatPlaatsing.SchaalSet = new DhGeSchaalSet(true);
                                // The hole surface is added next to the cut solid.
                                DhElementen.Add(GatPlaatsing);

                                // clip extrusie
                                DhGeExtrudedPolygon clipper = new DhGeExtrudedPolygon(plG, dichtheid, trans);
                                DhGeTransformatie transPhys = new DhGeTransformatie();

                                // The wall extrusion minus the clipper; a wall with several
                                // extrusions gets one cut element for each.
                                DhGeBooleanOperation hb = new DhGeBooleanOperation(C, clipper, DhGeBooleanOperationType.Difference);

                                // creëer massief element met de uitgesneden vorm
                                DhGeMassiefElement Gatenklopper = new DhGeMassiefElement();
                                // The cut solid inherits material, material override, display
                                // info, styles and height from the wall extrusion.
                                Gatenklopper.MateriaalId = ExtrusieVanWand.MateriaalId;
                                Gatenklopper.MateriaalOverschrijven = ExtrusieVanWand.MateriaalOverschrijven;
                                Gatenklopper.AfbeeldInfo = ExtrusieVanWand.AfbeeldInfo;
                                Gatenklopper.StijlObjectId = ExtrusieVanWand.StijlObjectId;
                                Gatenklopper.StijlDefObjectId = ExtrusieVanWand.StijlDefObjectId;
                                Gatenklopper.HoogteInfo = ExtrusieVanWand.HoogteInfo;
                                // Attributes come from the wall type with the wall placement's
                                // height.
                                DhWCDataNaarDhg.ZetDhElementAttributen(doc, Wand.WallType, Gatenklopper, wand1.HoogteInfo);
                                Gatenklopper.Vorm = hb;
                                // The height is cleared after ZetDhElementAttributen has received
                                // wand1.HoogteInfo.
                                Gatenklopper.HoogteInfo = null; // vanwege 3d
                                DhElementen.Add(Gatenklopper);
                            }
                        }
                    }
                }
            }
            // gevonden is never changed, so the result is always true.
            return gevonden;
        }

        /// <summary>
        /// Converts a roof into surface placements. With a type identifier the shell is converted
        /// in the top view, and that may rename ItemNaam. When a definition exists under that name,
        /// the top faces' geometry is examined twice: faces generated by other elements become
        /// openings, and faces generated by the roof whose orientation differs from their surface
        /// orientation become placements with the roof thickness and those openings. Returns true.
        /// </summary>
        static private bool RoofNaarDh(Document doc, RoofBase Roof, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            bool gevonden = true;
            string ItemNaam = Roof.Name;

            // dakmodel ophalen
            IDictionary<int, string> map = null;
            // The identifier is read from the roof type.
            string Wuid = DhIdData.GeefWuidVanElement(doc, Roof.RoofType, ref map);

            if (Wuid != "")
            {
                DhGeGeometrie GeomMetTeVergelijkenDefinities = GeometrieviaWuid(Wuid);
                if (GeomMetTeVergelijkenDefinities != null)
                {
                    string vorm = DhGe2DModel.SnedeNaarString(SnedeType.BovenAanzicht);
                    // Only the ItemNaam update is used from this call; the returned definition is
                    // not stored here.
                    DhGe2DModelDefinitie ReVitModeldefinitie = RevitGeoNaarDhg.SchilNaarDhg(Geom, GeomMetTeVergelijkenDefinities, vorm, ref ItemNaam);
                }
            }
            // Without a definition under ItemNaam the roof adds nothing.
            IDhGeModelDefinitie TheMod = Geom.ModelDefinities[ItemNaam];

            FaceArray faArr = null;

            if (TheMod != null)
            {
                string naam = Roof.Name;

                new DhGePolygonen();

                DhGeHoogteInfo hoogteinfo = new DhGeHoogteInfo(100, 100);

                RoofType roofType = Roof.RoofType;
                // The references to the roof's top faces; the first one selects the element whose
                // geometry is read.
                IList<Reference> topFaces = HostObjectUtils.GetTopFaces(Roof);
                // GetElement with a reference returns the element that owns the referenced face.
                Element deTopVlaktefaces = doc.GetElement(topFaces.First());
                Options geoOpt = new Options();
                GeometryElement geoArr = deTopVlaktefaces.get_Geometry(geoOpt);
                // Besides returning the faces of the last solid, this call adds lines and
                // polylines it meets to DhElementen.
                faArr = GeometryElementNaarDhg(doc, geoArr, Geom, DhElementen);
                DhGePolygonen al_ontm = new DhGePolygonen();

                // First pass: collect openings.
                for (int iTel = 0; iTel < faArr.Size; iTel++)
                {
                    Face fc = faArr[iTel];
                    // GevondenEigenaar notes whether the roof itself generated the face;
                    // TestMetEigenaren keeps the last other generating element.
                    ICollection<ElementId> elIdCol = Roof.GetGeneratingElementIds(fc);
                    bool GevondenEigenaar = false;
                    Element TestMetEigenaren = null;
                    foreach (ElementId elId in elIdCol)
                    {
                        if (elId == Roof.Id)
                        {
                            GevondenEigenaar = true;
                        }
                        else
                        {
                            TestMetEigenaren = doc.GetElement(elId);
                        }
                    }

                    // Only faces generated by some other element and not by the roof count as
                    // openings.
                    if (TestMetEigenaren != null && !GevondenEigenaar)
                    {
                        double dakDikte = GeoConv.ToGeoLenUnits(Roof.RoofType.GetCompoundStructure().GetWidth());
                        DhGePolygoon al_ontGat = DhRevitDBBCommon.DhGeometrieHelpers.MaakDhPolygoonVanFace(fc);

                        // de face moet gesloten zijn
                        if (al_ontGat.IsGesloten())
                        {
                            // Within this branch GevondenEigenaar is false, so every closed face
                            // polygon is collected as an opening.
                            if (GevondenEigenaar)
                            {
                                DhGeOppervlak oppv = new DhGeOppervlak(al_ontGat);
                                DhGe2DVlakvormigePlaatsing vlakvormigeplaatsing = new DhGe2DVlakvormigePlaatsing(ItemNaam, oppv);
                                DhGeHoogteInfo hoogte = new DhGeHoogteInfo(0, dakDikte);
                                DhWCDataNaarDhg.ZetDhElementAttributen(doc, Roof.RoofType, vlakvormigeplaatsing, hoogte);
                                DhElementen.Add(vlakvormigeplaatsing);
                            }
                            else
                            {
                                al_ontm.Add(al_ontGat);
                            }
                        }
                    }
                }
                // Second pass: the roof's own faces become placements, and the openings collected
                // in the first pass are applied to each of them.
                for (int iTel = 0; iTel < faArr.Size; iTel++)
                {
                    Face fc = faArr[iTel];
                    // The compound structure width, converted to length units, becomes the
                    // placement's height.
                    double dakDikte = GeoConv.ToGeoLenUnits(Roof.RoofType.GetCompoundStructure().GetWidth());

                    ICollection<ElementId> elIdCol = Roof.GetGeneratingElementIds(fc);
                    bool GevondenEigenaar = false;
                    foreach (ElementId elId in elIdCol)
                    {
                        if (elId == Roof.Id)
                        {
                            GevondenEigenaar = true;
                        }
                    }
                    // Only faces whose orientation does not match their surface orientation are
                    // converted.
                    if (!fc.OrientationMatchesSurfaceOrientation)
                    {
                        DhGePolygoon plyg = DhRevitDBBCommon.DhGeometrieHelpers.MaakDhPolygoonVanFace(fc);

                        if (plyg.IsGesloten())
                        {
                            // Faces not generated by the roof are skipped in this pass.
                            if (GevondenEigenaar)
                            {
                                DhGeOppervlak oppv = new DhGeOppervlak(plyg);
                                DhGe2DVlakvormigePlaatsing vlakvormigeplaatsing = new DhGe2DVlakvormigePlaatsing(ItemNaam, oppv);
                                DhGeHoogteInfo hoogte = new DhGeHoogteInfo(0, dakDikte);
                                DhWCDataNaarDhg.ZetDhElementAttributen(doc, Roof.RoofType, vlakvormigeplaatsing, hoogte);
                                // plaats de openingen in het basisvlak van het dak
                                vlakvormigeplaatsing.GlobaalOppervlak.PlaatsGaten(al_ontm);
                                // Every placed face receives all of the collected openings.
                                DhElementen.Add(vlakvormigeplaatsing);
                            }
                        }
                    }
                }
            }
            return gevonden;
        } // einde RoofNaarDH

        /// <summary>
        /// Converts a floor into surface placements from its bottom outline. With a type identifier
        /// the shell is converted in the top view, and that may rename ItemNaam; when no definition
        /// exists, a shell definition and a surface definition under ItemNaam are created. For a
        /// surface definition the downward faces' edges are chained into a polygon, and a placement
        /// is added whenever the chain closes. Returns true.
        /// </summary>
        bool VloerNaarDh(Document doc, Floor DeFloor, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            ElementId ElTypeId = DeFloor.GetTypeId();
            string ItemNaam = DeFloor.Name;
            IDictionary<int, string> map = null;
            // The identifier is read from the floor type.
            string Wuid = DhIdData.GeefWuidVanElement(doc, DeFloor.FloorType, ref map);
            if (Wuid != "")
            {
                DhGeGeometrie GeomMetTeVergelijkenDefinities = GeometrieviaWuid(Wuid);
                if (GeomMetTeVergelijkenDefinities != null)
                {
                    string vorm = DhGe2DModel.SnedeNaarString(SnedeType.BovenAanzicht);
                    DhGe2DModelDefinitie ReVitModeldefinitie = RevitGeoNaarDhg.SchilNaarDhg(Geom, GeomMetTeVergelijkenDefinities, vorm, ref ItemNaam);
                }
            }
            // MaakSchilDefinitieInDhg may change ItemNaam through the reference before the surface
            // definition is named.
            if (Geom.ModelDefinities[ItemNaam] == null)
            {
                // plafonds, vloeren en daken bevatten in de schil meerdere gelaagdheden
                RevitGeoNaarDhg.MaakSchilDefinitieInDhg(Geom, DeFloor, ref ItemNaam);

                // The surface definition takes the name after MaakSchilDefinitieInDhg has possibly
                // changed it.
                DhGe2DVlakvormigeDefinitie InhoudOppVlak = new DhGe2DVlakvormigeDefinitie(ItemNaam);

                // BasOffset zoekt de offset in de vloer
                double BasOff = GeoConv.ToGeoLenUnits(DeFloor.FloorType.GetCompoundStructure().GetWidth());
                DhGe2DOffsetPlaatsing Buitenlijn = new DhGe2DOffsetPlaatsing() { VanOffset = BasOff * -0.5, TotOffset = BasOff * 0.5 };
                Buitenlijn.Code = DeFloor.Name;

                CompoundStructure cStruct = DeFloor.FloorType.GetCompoundStructure();

                // maak een schaal
                DhGePunt OrigineBasisVlak = new DhGePunt();
                DhGePunten DefinitieOppVlak = new DhGePunten();
                DefinitieOppVlak.Add(new DhGePunt(0, 0, 0));
                DefinitieOppVlak.Add(new DhGePunt(1000, 0, 0));
                DefinitieOppVlak.Add(new DhGePunt(1000, 1000, 0));
                DefinitieOppVlak.Add(new DhGePunt(0, 1000, 0));
                DefinitieOppVlak.Add(new DhGePunt(0, 0, 0));
                DhGeOppervlak DefOpp = new DhGeOppervlak(new DhGePolygoon(DefinitieOppVlak));

                DhGePolylijn DefBuiten = new DhGePolylijn(new DhGeLijnSegment(DefinitieOppVlak[0], DefinitieOppVlak[1]));

                // After this, the type test below succeeds for newly created floors.
                Geom.ModelDefinities.Add(InhoudOppVlak);
            }

            // An existing definition of another type under this name skips the outline conversion.
            if (Geom.ModelDefinities[ItemNaam] is DhGe2DVlakvormigeDefinitie)
            {
                // de solids ophalen
                IEnumerable<Solid> solids =
                    DeFloor.get_Geometry(
                    new Options()
                    {
                        ComputeReferences = true,
                        DetailLevel = ViewDetailLevel.Coarse,
                        IncludeNonVisibleObjects = false
                    }
                    ).Cast<GeometryObject>().OfType<Solid>();

                // alleen de grenslijnen van de onderkant ophalen
                IEnumerable<Curve> outlines =
                   from solid in solids
                   from face in solid.Faces.Cast<Face>()
                   where face.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 0, -1))
                   from edgeArr in face.EdgeLoops.Cast<EdgeArray>()
                   from edge in edgeArr.Cast<Edge>()
                   select edge.AsCurve();

                // Every edge of every downward-facing face, outer and inner loops alike, comes
                // through one sequence, and this polygon chains them.
                DhGePolygoon al_ontGat = new DhGePolygoon();
                // Example: (0,0)-(1,0), then (1,0)-(1,1), then (1,1)-(0,0) each begin at the
                // previous end, so the polygon closes after the third edge.
                foreach (Curve cr in outlines)
                {
                    DhGeSegment dhLine = DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(cr);
                    if (dhLine != null)
                    {
                        // An edge is appended when the polygon is empty or the edge begins at the
                        // polygon's last end point.
                        if (al_ontGat.Count == 0 || dhLine.BeginPunt.Equals(al_ontGat.Last.EindPunt))
                        {
                            al_ontGat.Add(dhLine);
                        }
                        else if (al_ontGat.Count > 0 && (al_ontGat.GeefStartPunt().Equals(dhLine.EindPunt)))
                        {
                            // An edge that does not chain but ends at the polygon's start empties
                            // the polygon and is itself dropped; other non-chaining edges are
                            // ignored.
                            al_ontGat = new DhGePolygoon();
                        }

                        // de face moet gesloten zijn om de volgende bewerkingen toe te kunnen passen;
                        if (al_ontGat.IsGesloten())
                        {
                            Parameter pOffset = DeFloor.get_Parameter(ParVloerOffset);
                            Parameter pTopOffset = DeFloor.get_Parameter(ParVloerHoogteBovenNiveau);
                            Parameter pSlope = DeFloor.get_Parameter(ParVloerHelling);
                            Parameter slope = DeFloor.get_Parameter(ParConstructieveHelling);

                            // The closed polygon becomes the surface of a new placement.
                            DhGeOppervlak oppv = new DhGeOppervlak(al_ontGat);
                            DhGe2DVlakvormigePlaatsing vlakvormigeplaatsing = new DhGe2DVlakvormigePlaatsing(ItemNaam, oppv);

                            Parameter pNiveau = DeFloor.get_Parameter(ParVloerNiveau);
                            double Offset = ZenneZo.Utils.FToM(DeFloor.get_Parameter(ParVloerHoogteBovenNiveau).AsDouble());
                            double pTopOff = ZenneZo.Utils.FToM(pNiveau.AsDouble());
                            double dik = GeoConv.ToGeoLenUnits(DeFloor.FloorType.GetCompoundStructure().GetWidth());

                            // Floors get zero base and zero height in their height information.
                            DhGeHoogteInfo hoog = new DhGeHoogteInfo(0, 0);
                            // Attributes are read from the floor type.
                            DhWCDataNaarDhg.ZetDhElementAttributen(doc, DeFloor.FloorType, vlakvormigeplaatsing, hoog);
                            DhElementen.Add(vlakvormigeplaatsing);
                        }
                    }
                }
            }
            return true;
        } // einde VloerNaarDh

        /// <summary>
        /// Walks the layer entries. For each, it looks up a material name and a display style when
        /// a layer id or raw-material info is available, and builds an extrusion of opp from
        /// basisPunt along a 200-long Z segment with XRichting as X direction. A null WandenData
        /// skips the loop; the result is true in every case.
        /// </summary>
        static bool CompoundStructureNaarDh(Document doc, List<wandData> WandenData,
                                            DhGeGeometrie geom, IDhGeModelDefinitie modelDefinitie,
                                            bool BinnensteBuiten, DhGePolylijn plaatsLijn, DhGeOppervlak opp, DhGePunt basisPunt, DhGeRichting XRichting)
        {
            if (WandenData != null)
            {
                foreach (wandData WandWanden in WandenData)
                {
                    ElementId elLayerId = ElementId.InvalidElementId;
                    DhRvGrondstofInfo grInfo = null;

                    string grondstof = string.Empty;
                    if (ZenneZo.Utils.GetIdValue(elLayerId) != -1)
                    {
                        // eigengemaakte materialen kunnen direct worden gemapped
                        Material mat = doc.GetElement(elLayerId) as Material;
                        if (mat != null)
                        {
                            grondstof = mat.Name;
                        }
                    }

                    DhGeGeometrie lib = geom;
                    DhBerichtOnderschepper vb = RevitDBBImport.StartApp.ActiveBerichtOnderschepper;
                    if (grInfo != null)
                    {
                        vb.AfbeeldstijlVerzoekNaarDBB(new Guid(grInfo.GrondstofId), out grondstof, out lib);
                    }

                    // The extrusion path runs from the origin to (0,0,200).
                    DhGe3DExtrusie ext = new DhGe3DExtrusie
                                 (
                                    opp,
                                    basisPunt,
                                    new DhGeLijnSegment(new DhGePunt(0.0, 0.0, 0.0), new DhGePunt(0.0, 0.0, 200.0)),
                                    XRichting
                                 );

                    ext.SchaalSet = new DhGeSchaalSet(true);
                }
            }
            return true;
        } // einde CompoundStructureNaarDh

        // van een ruimteobject (room, ruimtemarkering, etc) de omvang verzamelen in een 3d object.
        private static bool RuimtelijkElementNaarDh(Document doc, SpatialElement Ruimte, DhGeGeometrie Geom, DhGeElementen DhElementen)
        {
            // Turns a space into a massive element. The definition code comes from the fetched
            // plan section, or from name keywords when the space has no identifier. Only Room
            // objects with a surface definition yield extrusions of their bottom outline. Sloped
            // faces of the space with a top or bottom subface produce a clipped volume that
            // replaces the plain room element. Exceptions in the slope handling are swallowed.
            // Returns true.
            DhGeModelPlaatsing RuimtePlaatsing = null;
            string ModelDefCode = string.Empty;
            IDictionary<int, string> map = null;
            // The identifier comes from the space itself.
            string wuid = DhIdData.GeefWuidVanElement(doc, Ruimte, ref map);
            string RuimteNaam = Ruimte.Name;
            string DollarTekstNr = string.Empty;
            DhGeGeometrie GeomMetModelDefinities = null;
            // Without an identifier the fallback picks an identifier, a code and a text number by
            // name, and loads the resource definitions.
            if (string.IsNullOrEmpty(wuid))
            {
                wuid = GeefWuidVanRuimtelijkElement(Ruimte, RuimteNaam, ref GeomMetModelDefinities, ref ModelDefCode, ref DollarTekstNr);
            }

            // After the fallback the identifier is no longer empty, so this fetch also runs and
            // replaces GeomMetModelDefinities with its result, null included.
            if (!string.IsNullOrEmpty(wuid))
            {
                GeomMetModelDefinities = GeometrieviaWuid(wuid);
                if (GeomMetModelDefinities != null)
                {
                    int aantalModelPlaatsingen = 0;
                    // The plan section is looked up by type; a null result skips the counting.
                    DhGe2DModel BezettingSnede = GeomMetModelDefinities.Snedes[SnedeType.Plattegrond];
                    if (BezettingSnede != null)
                    {
                        foreach (DhGeElement el in BezettingSnede)
                        {
                            if (el is DhGeModelPlaatsing)
                            {
                                aantalModelPlaatsingen++;
                                RuimtePlaatsing = el as DhGeModelPlaatsing;
                            }
                        }
                        // Only a single placement in the plan section supplies the code; otherwise
                        // the fallback code stays, or the empty code when the space had its own
                        // identifier.
                        if (aantalModelPlaatsingen == 1)
                        {
                            ModelDefCode = RuimtePlaatsing.Code;
                        }
                    }
                }
            }

            // Merging makes the fetched definitions available to the lookup by code.
            if (GeomMetModelDefinities != null)
            {
                Geom.MergeDefinities(GeomMetModelDefinities);
            }

            List<DhGeExtrudedPolygon> extrusies = new List<DhGeExtrudedPolygon>();
            // An empty code adds nothing.
            if (!string.IsNullOrEmpty(ModelDefCode))
            {
                IDhGeModelDefinitie RuimteDefinitie = Geom.ModelDefinities[ModelDefCode];
                DhGeExtrudedPolygon extrusie = null;
                DhGeOppervlak grondVlak = null;
                // Only surface definitions lead to a massive element.
                if (RuimteDefinitie is DhGe2DVlakvormigeDefinitie)
                {
                    // Other spatial elements give no extrusions, so the loop below does not run
                    // for them.
                    if (Ruimte is Autodesk.Revit.DB.Architecture.Room)
                    {
                        IEnumerable<Solid> solids =
                            Ruimte.get_Geometry(
                            new Options()
                            {
                                ComputeReferences = true,
                                DetailLevel = ViewDetailLevel.Coarse,
                                IncludeNonVisibleObjects = false
                            }
                            ).Cast<GeometryObject>().OfType<Solid>();

                        // alleen de grenslijnen van de onderkant ophalen
                        IEnumerable<Curve> outlines =
                           from solid in solids
                           from face in solid.Faces.Cast<Face>()
                           where face.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 0, -1))
                           from edgeArr in face.EdgeLoops.Cast<EdgeArray>()
                           from edge in edgeArr.Cast<Edge>()
                           select edge.AsCurve();

                        // The chaining rule is the same as in VloerNaarDh: append on a matching
                        // begin point, reset when the edge ends at the start.
                        DhGePolygoon grens = new DhGePolygoon();
                        foreach (Curve cr in outlines)
                        {
                            DhGeSegment dhLine = DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(cr);
                            if (dhLine != null)
                            {
                                if (grens.Count == 0 || dhLine.BeginPunt.Equals(grens.Last.EindPunt))
                                {
                                    grens.Add(dhLine);
                                }
                                else if (grens.Count > 0 && grens.GeefStartPunt().Equals(dhLine.EindPunt))
                                {
                                    grens = new DhGePolygoon();
                                }

                                // Every time the outline is closed, an extrusion is added, and
                                // grondVlak keeps the last closed outline.
                                if (grens.IsGesloten())
                                {
                                    grondVlak = new DhGeOppervlak(grens);
                                    // The outline is extruded 2600 units.
                                    extrusie = new DhGeExtrudedPolygon(grens, 2600);
                                    extrusies.Add(extrusie);
                                }
                            }
                        }
                    }

                    // A single element is used for all extrusions; its Vorm is set to the current
                    // extrusion on each pass.
                    DhGeMassiefElement RuimteElement = new DhGeMassiefElement();
                    foreach (DhGeExtrudedPolygon ext in extrusies)
                    {
                        // The origin of the profile's base plane; the clip distance is measured
                        // from it, and the clipped element is moved to it at the end.
                        DhGePunt oorsprong = ext.Profiel.GeefBasisVlak().Oorsprong;
                        DhGeMassiefElement clipElement = null;
                        RuimteElement.Vorm = ext;

                        // Free boundary faces are kept and boundaries are measured at the finish
                        // surface.
                        SpatialElementBoundaryOptions opties = new SpatialElementBoundaryOptions();
                        opties.StoreFreeBoundaryFaces = true;
                        opties.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
                        // The space geometry is calculated again for every extrusion.
                        SpatialElementGeometryResults resultaten = new SpatialElementGeometryCalculator(doc, opties).CalculateSpatialElementGeometry(Ruimte);
                        Solid ruimteSolid = resultaten.GetGeometry();

                        try
                        {
                            Dictionary<Face, List<Face>> horizontaleVlakken = new Dictionary<Face, List<Face>>();
                            foreach (Face vlak in ruimteSolid.Faces)
                            {
                                Transform afgeleiden = vlak.ComputeDerivatives(new UV());
                                // Faces whose normal at UV (0,0) is ±Z count as horizontal; for
                                // each one the face of the bounding element's top subface, or
                                // otherwise the face itself, is recorded once.
                                if (vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 0, -1)) || vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 0, 1)))
                                {
                                    IList<SpatialElementBoundarySubface> subvlakken = resultaten.GetBoundaryFaceInfo(vlak);
                                    List<Face> gekoppeldeVlakken = new List<Face>();
                                    Face grensVlak = vlak;
                                    foreach (SpatialElementBoundarySubface subvlak in subvlakken)
                                    {
                                        if (subvlak.SubfaceType == SubfaceType.Top)
                                        {
                                            grensVlak = subvlak.GetBoundingElementFace();
                                        }
                                    }
                                    if (!horizontaleVlakken.ContainsKey(grensVlak))
                                    {
                                        horizontaleVlakken.Add(grensVlak, gekoppeldeVlakken);
                                    }
                                }
                                else if (!vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, -1, 0)) &&
                                         !vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(0, 1, 0)) &&
                                         !vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(-1, 0, 0)) &&
                                         !vlak.ComputeNormal(new UV()).IsAlmostEqualTo(new XYZ(1, 0, 0)))
                                {
                                    // schuin vlak, bijvoorbeeld onder een dak
                                    IList<SpatialElementBoundarySubface> subvlakken = resultaten.GetBoundaryFaceInfo(vlak);
                                    // A sloped face is clipped only when at least one of its
                                    // subfaces is of the Top or Bottom type.
                                    bool heeftBoveOfOnderkant = false;
                                    foreach (SpatialElementBoundarySubface subvlak in subvlakken)
                                    {
                                        if (subvlak.SubfaceType == SubfaceType.Top || subvlak.SubfaceType == SubfaceType.Bottom)
                                        {
                                            heeftBoveOfOnderkant = true;
                                        }
                                    }
                                    if (heeftBoveOfOnderkant)
                                    {
                                        // The origin column of the current shape's transformation.
                                        DhGePunt vormOorsprong = RuimteElement.Vorm.Transformatie.GeefKolommen()[3];
                                        DhGeRichting vlakNormaal = GeoConv.convRichtingGeenGeoLenUnits(vlak.ComputeNormal(new UV()));

                                        // The clip box is a ±100000 square in XY, extruded 100000
                                        // and moved 1000 along Z; the rotation from Z to Z leaves
                                        // it unturned.
                                        int grootMaat = 100000;
                                        DhGeTransformatie boxTrans = new DhGeTransformatie();
                                        DhGeRichting boxRichting = DhGeRichting.ZAs();
                                        boxTrans.RoteerRelatief(DhGeRichting.ZAs(), boxRichting);
                                        int verschuiving = 1000;
                                        boxTrans.Verplaats(boxRichting * verschuiving);
                                        DhGeExtrudedPolygon clipBox = new DhGeExtrudedPolygon(new DhGePolygoon(new DhGePunt[]
                                        {
                                            new DhGePunt(-grootMaat, -grootMaat, 0),
                                            new DhGePunt(grootMaat, -grootMaat, 0),
                                            new DhGePunt(grootMaat, grootMaat, 0),
                                            new DhGePunt(-grootMaat, grootMaat, 0)
                                        }), grootMaat, boxTrans);

                                        // The ground outline goes to global coordinates and is
                                        // projected onto the z = 0 plane along Z.
                                        DhGePolygoon grondPolygoon = new DhGePolygoon(grondVlak.Buitenkant);
                                        grondPolygoon = grondVlak.BasisVlak.TransformeerNaarGlobaal(grondPolygoon);
                                        DhGeBasisVlakPlat nulVlak = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, 0));
                                        DhGePolygoon geprojecteerd = grondPolygoon.Projecteer(nulVlak, DhGeRichting.ZAs());
                                        // The volume uses the same extrusion length as the room
                                        // extrusion.
                                        DhGeExtrudedPolygon volume = new DhGeExtrudedPolygon(geprojecteerd, ext.ExtrusionLength);
                                        DhGeTransformatie naarOorsprong = new DhGeTransformatie();
                                        // Moves the volume so that its first outline point lies at
                                        // the origin. Example: a start point of (3000,4000,0)
                                        // moves it by (−3000,−4000,0).
                                        naarOorsprong.Verplaats(-geprojecteerd.GeefStartPunt());
                                        volume.Transformeer(naarOorsprong);

                                        DhGeMassiefElement volumeElement = new DhGeMassiefElement(new DhGeSchaalSet(true));
                                        volumeElement.Vorm = volume;
                                        volumeElement.AfbeeldenIn3D = true;

                                        // The face point is the origin of the derivatives at UV
                                        // (0,0).
                                        DhGePunt vlakPunt = GeoConv.NaarPunt(afgeleiden.Origin);
                                        // The clip distance is the normal's dot product with the
                                        // face point minus the profile origin. Example: normal
                                        // (0,0.6,0.8) and difference (0,1000,2000) give 600 + 1600
                                        // = 2200.
                                        DhGeRDFEngineConcept clipping = new DhGeClippingOperation(vlakNormaal.InProduct(vlakPunt - oorsprong), new DhGeRichting(vlakNormaal), false, volumeElement.Vorm.Copy() as DhGeRDFEngineConcept, clipBox);

                                        // The first sloped face sets the clipped shape, and each
                                        // later one is intersected with it, so that every sloped
                                        // face cuts the volume.
                                        if (clipElement == null)
                                        {
                                            DhGeMassiefElement nieuwClipElement = new DhGeMassiefElement(new DhGeSchaalSet(true));
                                            nieuwClipElement.HoogteInfo = null;
                                            nieuwClipElement.Vorm = clipping;
                                            clipElement = nieuwClipElement;
                                        }
                                        else
                                        {
                                            clipElement.Vorm = new DhGeBooleanOperation(clipElement.Vorm, clipping, DhGeBooleanOperationType.Intersection);
                                        }

                                        // Each clipped face registers another grey style and
                                        // points the element at it.
                                        DhGeTekenStijl clipStijl = new DhGeTekenStijl();
                                        clipStijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Gray));
                                        Geom.AfbeeldDefinities.Add(clipStijl);
                                        clipElement.StijlObjectId = clipStijl.ObjectId;
                                        clipElement.MateriaalOverschrijven = false;
                                        DhGeHoogteInfo clipHoogte = new DhGeHoogteInfo();
                                        DhWCDataNaarDhg.ZetDhElementAttributen(doc, Ruimte, clipElement, clipHoogte);
                                        // The info values mark this element as a clip and carry
                                        // the space's name.
                                        clipElement.ZetInfo("RuimteCode", "clip");
                                        clipElement.ZetInfo("RuimteNaam", Ruimte.Name);
                                        clipElement.ZetInfo("BoomViewerNaam", Ruimte.Name);
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // The plain room element is grey and does not override material.
                        DhGeTekenStijl RuimteStijl = new DhGeTekenStijl();
                        RuimteStijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Gray));
                        Geom.AfbeeldDefinities.Add(RuimteStijl);
                        RuimteElement.StijlObjectId = RuimteStijl.ObjectId;
                        RuimteElement.MateriaalOverschrijven = false;

                        DhGeHoogteInfo RuimteHoogte = new DhGeHoogteInfo();
                        // When the space has a level and the shape is not a Brep, the level's
                        // elevation, converted to length units, becomes the reference height.
                        Level Niveau = doc.GetElement(Ruimte.LevelId) as Level;
                        double NiveauHoogte = 0;
                        if (Niveau != null && !(RuimteElement.Vorm is DhGeBrep))
                        {
                            NiveauHoogte = Niveau.Elevation;
                            RuimteHoogte.ReferentieHoogte = GeoConv.ToGeoLenUnits(NiveauHoogte);
                        }
                        DhWCDataNaarDhg.ZetDhElementAttributen(doc, Ruimte, RuimteElement, RuimteHoogte);
                        RuimteElement.ZetInfo("RuimteCode", ModelDefCode);
                        RuimteElement.ZetInfo("RuimteNaam", Ruimte.Name);
                        RuimteElement.ZetInfo("BoomViewerNaam", Ruimte.Name);

                        // Without a clip the room element is added; with one, the clipped element
                        // is added instead.
                        if (clipElement == null)
                        {
                            DhElementen.Add(RuimteElement);
                        }
                        else
                        {
                            // The clipped volume was built around the origin, so it is moved back
                            // by the profile origin.
                            DhGeTransformatie naarRuimte = new DhGeTransformatie();
                            naarRuimte.Verplaats(oorsprong);
                            clipElement.Transformeer(naarRuimte);
                            DhElementen.Add(clipElement);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Picks a fixed identifier, definition code and text number from keywords in the
        /// lower-cased name, then reads definitions from the embedded XML resource regardless of
        /// the name. The default code is "9--BM--5", and the text number is "$3" on every branch.
        /// </summary>
        private static string GeefWuidVanRuimtelijkElement(SpatialElement Ruimte, string Naam, ref DhGeGeometrie GeomMetModelDefinities, ref string ModelDefCode, ref string DollarTekstNr)
        {
            string Wuid = "AgAAANwt1AABAAAA2wsBAAQnDAEAVwMBAAsxAABd6wAAAAA)";
            ModelDefCode = "9--BM--5";
            DollarTekstNr = "$3";
            string naam = Naam;
            // Lower-casing makes the keyword tests case-insensitive.
            naam = naam.ToLower();
            // The order of the tests decides the result. "Toiletruimte" matches "toilet" here
            // first, and "halfzolder" matches "hal" in the next test before "zolder" is reached.
            if (naam.Contains("bad") || naam.Contains("toilet"))
            {
                Wuid = "AgAAAOVHbQABAAAA4pMAAATnywAAZXwAAAsxAABd6wAAAAA)";
                ModelDefCode = "9--BJ--5";
                DollarTekstNr = "$3";
            }
            else if (naam.Contains("hal") || naam.Contains("overloop"))
            {
                Wuid = "AgAAALyEFQEBAAAAu_UAAASTzQAAtAIBAAsxAABd6wAAAAA)";
                ModelDefCode = "9--BO--5";
                DollarTekstNr = "$3";
            }
            else if (naam.Contains("ruimte") && !naam.Contains("toiletruimte") || (naam.Contains("berging") || naam.Contains("zolder")))
            {
                Wuid = "AgAAAGTXCQABAAAAY8YAAAS4mQAA_0oAAAsxAABd6wAAAAA)";
                ModelDefCode = "9--BC--5";
                DollarTekstNr = "$3";
            }
            else if (naam.Contains("technisch"))
            {
                Wuid = "AgAAALyEFQEBAAAAu_UAAASTzQAAtAIBAAsxAABd6wAAAAA)";
                ModelDefCode = "9--BN--5";
                DollarTekstNr = "$3";
            }

            // The resource reading repeats the grid fallback: a document whose content container
            // receives the definitions.
            DhGeGeometrie geom = new DhGeGeometrie();
            DhGeInhoud inhoud = new DhGeInhoud();
            inhoud.Container = geom;
            DhGeDocument doc = new DhGeDocument();
            doc.Inhoud = inhoud;

            XmlDocument xmlDocBest = new XmlDocument();

            // de inhoud lezen met een directe stream
            XmlTextReader r = new XmlTextReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DhExportNaarDhg.ModelDefinitiesVoorCylebex.xml"));
            // Moves the reader to the root element before loading.
            r.MoveToContent();
            xmlDocBest = new XmlDocument();
            xmlDocBest.Load(r);
            r.Close();

            // XmlCheck decides whether the resource is read; when it fails, the container stays
            // empty.
            if (xmlDocBest != null && doc.XmlCheck(xmlDocBest))
            {
                doc.XmlLezen(xmlDocBest);
            }

            if (inhoud.Container != null)
            {
                // The container is wrapped in a new geometry and returned through the reference.
                GeomMetModelDefinities = new DhGeGeometrie(((doc.Inhoud as DhGeInhoud).Container));
            }
            return Wuid;
        }

        /// <summary>
        /// Derives a layer name from a code: a code containing "BM" gets the "DC" suffix and any
        /// other code the "CA" suffix. Example: "9--BM--5" gives the prefix followed by "DC".
        /// </summary>
        private static string GeefLaagVanRuimtelijkElement(string CadCode)
        {
            string LaagBasis = "NLSfb ";
            string Laag = LaagBasis + "CA";
            if (CadCode.Contains("BM"))
            {
                Laag = LaagBasis + "DC";
            }
            return Laag;
        }

        /// <summary>
        /// Routes linear, angular, radial, arc-length, spot-elevation and spot-coordinate
        /// dimensions to LinearDimensionNaarDh and ignores every other shape. Returns true.
        /// </summary>
        private static bool DimensionNaarDh(Document doc, Dimension DeDimension, DhGeElementen dhGeElementen)
        {
            switch (DeDimension.DimensionShape)
            {
                case DimensionShape.Linear:
                case DimensionShape.Angular:
                case DimensionShape.Radial:
                case DimensionShape.ArcLength:
                case DimensionShape.SpotElevation:
                case DimensionShape.SpotCoordinate:
                    LinearDimensionNaarDh(doc, DeDimension, dhGeElementen);
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Builds a measurement element from a dimension. A single-value dimension gets its origin
        /// and X axis from the dimension curve; a multi-segment one gets one measure point per
        /// segment. The prefix and suffix are copied, the symbol type comes from keywords in the
        /// symbol name, and the witness and dimension line styles and the text style come from the
        /// dimension type's parameters. Returns true.
        /// </summary>
        private static bool LinearDimensionNaarDh(Document doc, Dimension DeDimension, DhGeElementen dhGeElementen)
        {
            DhGeMaatElement MaatElement = new DhGeMaatElement();
            XYZ MaatOorsprong = null;
            // The curve is used as a Line for its direction.
            XYZ MaatRichting = (DeDimension.Curve as Line).Direction;

            // Zero segments means a single-value dimension.
            if (DeDimension.NumberOfSegments == 0)
            {
                MaatOorsprong = DeDimension.Origin;
                MaatElement.BasisVlak.Oorsprong = GeoConv.ToDhGePunt(MaatOorsprong);
                MaatElement.BasisVlak.XAs = GeoConv.ToDhGeRichting(MaatRichting);
                // For a bound curve the segment is converted but no measure points are added.
                if (DeDimension.Curve.IsBound)
                {
                    DhRevitDBBCommon.DhGeometrieHelpers.CreateSegment(DeDimension.Curve);
                }
                else
                {
                    // For an unbound curve two measure points are made, at the origin and at the
                    // origin plus the value along the normalised direction. Example: origin
                    // (0,0,0), direction (1,0,0) and value 1500 give the second point (1500,0,0).
                    DhGePunt BeginPunt = GeoConv.ToDhGePunt(DeDimension.Origin);
                    double MaatWaarde = GeoConv.ToGeoLenUnits(DeDimension.Value.Value);
                    DhGeRichting Richting = GeoConv.ToDhGeRichting(MaatRichting);
                    Richting.Normaliseer();
                    DhGePunt EindPunt = BeginPunt + Richting * MaatWaarde;
                    DhGeMaatPunt BeginMaatPunt = new DhGeMaatPunt(BeginPunt);
                    DhGeMaatPunt EindMaatPunt = new DhGeMaatPunt(EindPunt);
                    // Both end points show a witness line.
                    BeginMaatPunt.AanhaalLijn = true;
                    EindMaatPunt.AanhaalLijn = true;
                    MaatElement.Add(BeginMaatPunt);
                    MaatElement.Add(EindMaatPunt);
                }
            }
            else if (DeDimension.NumberOfSegments > 0)
            {
                // One measure point per segment origin, in segment order.
                DimensionSegment LaatsteSegment = null;
                foreach (DimensionSegment Segment in DeDimension.Segments)
                {
                    if (Segment != null)
                    {
                        GeoConv.ToGeoLenUnits(Segment.Value.Value);
                        DhGePunt SegmentPunt = GeoConv.ToDhGePunt(Segment.Origin);
                        MaatElement.Add(new DhGeMaatPunt(SegmentPunt));
                        LaatsteSegment = Segment;
                    }
                }
                if (LaatsteSegment != null)
                {
                    GeoConv.ToGeoLenUnits(LaatsteSegment.Value.Value);
                    MaatOorsprong = LaatsteSegment.Origin;
                }
            }

            foreach (Reference referentie in DeDimension.References)
            {
                XYZ ReferentiePunt = null;
                Element RefElement = doc.GetElement(referentie.ElementId);
                GeometryObject RefGeometrie = RefElement.GetGeometryObjectFromReference(referentie);
                if (RefGeometrie == null)
                {
                    ReferencePlane RefVlak = RefElement as ReferencePlane;
                    if (RefVlak != null)
                    {
                        ReferentiePunt = RefVlak.GetPlane().Origin;
                    }
                    Grid RefGrid = RefElement as Grid;
                    if (RefGrid != null)
                    {
                        ReferentiePunt = RefGrid.Curve.GetEndPoint(0);
                    }
                }
                else
                {
                    Line RefLijn = RefGeometrie as Line;
                    if (RefLijn != null)
                    {
                        ReferentiePunt = RefLijn.GetEndPoint(0);
                    }
                    PlanarFace RefFace = RefGeometrie as PlanarFace;
                    if (RefFace != null)
                    {
                        ReferentiePunt = RefFace.Origin;
                    }
                }
            }

            // Prefix and suffix are taken over unchanged.
            MaatElement.Prefix = DeDimension.Prefix;
            MaatElement.Postfix = DeDimension.Suffix;

            // The symbol is read only when it is present, has a value and stores an element id.
            Parameter parSymbool = DeDimension.DimensionType.get_Parameter(ParMaatSymbool);
            if (parSymbool != null && parSymbool.HasValue && parSymbool.StorageType == StorageType.ElementId)
            {
                // The value string is lower-cased, and the keyword tests are matched in both
                // English and Dutch.
                string symboolNaam = parSymbool.AsValueString().ToLower();
                // Example: "Arrow Open 30" gives an open arrow, "Arrow Filled" a closed arrow, and
                // "Diagonaal 3mm" a slanted tick.
                if (symboolNaam.Contains("arrow") || symboolNaam.Contains("pijl"))
                {
                    if (symboolNaam.Contains("open"))
                    {
                        MaatElement.SymboolType = MaatlijnSymboolType.PijlOpen;
                    }
                    else
                    {
                        MaatElement.SymboolType = MaatlijnSymboolType.PijlGesloten;
                    }
                }
                else if (symboolNaam.Contains("square") || symboolNaam.Contains("vierkant"))
                {
                    MaatElement.SymboolType = MaatlijnSymboolType.Vierkant;
                }
                else if (symboolNaam.Contains("bol"))
                {
                    MaatElement.SymboolType = MaatlijnSymboolType.Cirkel;
                }
                else if (symboolNaam.Contains("diagonaal"))
                {
                    MaatElement.SymboolType = MaatlijnSymboolType.Schuin;
                }
                else if (symboolNaam.Contains("ruit"))
                {
                    MaatElement.SymboolType = MaatlijnSymboolType.Ruit;
                }
                else if (symboolNaam.Contains("hart"))
                {
                    MaatElement.SymboolType = MaatlijnSymboolType.Hart;
                }
                else
                {
                    // Any other name gives the bare symbol.
                    MaatElement.SymboolType = MaatlijnSymboolType.Kaal;
                }
            }

            IList<Parameter> TypeParameters = DeDimension.DimensionType.GetOrderedParameters();
            // The ordered type parameters are written to a fixed file on every call, and
            // StreamWriter overwrites that file each time.
            SchrijfBuiltInParameterNamen("E:\\specificaties revit\\RevitToDhg\\DimensionParameterNamen.txt", TypeParameters);

            DhGeSchaalSet AanhaalSchaalSet = new DhGeSchaalSet(true);
            DhGeSchaalLijnStijl AanhaalLijnStijl = new DhGeSchaalLijnStijl();
            AanhaalLijnStijl.SchaalSet = AanhaalSchaalSet;
            Parameter parLijnPatroon = DeDimension.DimensionType.get_Parameter(ParMaatLijnPatroon);
            // The line pattern is mapped only when its parameter stores an element id; otherwise
            // LijnType keeps its default.
            if (parLijnPatroon != null && parLijnPatroon.HasValue && parLijnPatroon.StorageType == StorageType.ElementId)
            {
                // Names are compared lower-cased with the DashStyle names; the two dash-dot styles
                // are compared with spaces removed. Example: "Dash Dot" gives "dashdot" and so
                // DashDot.
                string patroonNaam = parLijnPatroon.AsValueString().ToLower();
                if (patroonNaam == System.Drawing.Drawing2D.DashStyle.Dash.ToString().ToLower())
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                else if (patroonNaam.Replace(" ", "") == System.Drawing.Drawing2D.DashStyle.DashDot.ToString().ToLower())
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.DashDot;
                }
                else if (patroonNaam.Replace(" ", "") == System.Drawing.Drawing2D.DashStyle.DashDotDot.ToString().ToLower())
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                }
                else if (patroonNaam == System.Drawing.Drawing2D.DashStyle.Dot.ToString().ToLower())
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Dot;
                }
                else if (patroonNaam == System.Drawing.Drawing2D.DashStyle.Solid.ToString().ToLower())
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                else if (patroonNaam == System.Drawing.Drawing2D.DashStyle.Custom.ToString().ToLower())
                {
                    // Custom and unknown patterns both fall back to Solid.
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                else
                {
                    AanhaalLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.Solid;
                }
            }
            Parameter parAanhaalKleur = DeDimension.DimensionType.get_Parameter(ParLijnKleur);
            if (parAanhaalKleur != null)
            {
                int kleur = parAanhaalKleur.AsInteger();
                // FromWin32 reads the integer as 0x00BBGGRR, so 255 gives red and 16711680 gives
                // blue.
                AanhaalLijnStijl.Kleur = System.Drawing.ColorTranslator.FromWin32(kleur);
            }
            // The pen number is mapped to a thickness in GeefPenDikte.
            AanhaalLijnStijl.Dikte = GeefPenDikte(ParAanhaalLijnPen, DeDimension.DimensionType);
            MaatElement.AanhaalStijl.Add(AanhaalLijnStijl);

            DhGeSchaalSet MaatlijnSchaalSet = new DhGeSchaalSet(true);
            DhGeSchaalLijnStijl MaatlijnStijl = new DhGeSchaalLijnStijl();
            MaatlijnStijl.SchaalSet = MaatlijnSchaalSet;
            // The dimension line uses the same colour parameter as the witness line.
            Parameter parMaatlijnKleur = DeDimension.DimensionType.get_Parameter(ParLijnKleur);
            if (parMaatlijnKleur != null)
            {
                int kleur = parMaatlijnKleur.AsInteger();
                MaatlijnStijl.Kleur = System.Drawing.ColorTranslator.FromWin32(kleur);
            }
            // The dimension line reads a different pen parameter from the witness line.
            MaatlijnStijl.Dikte = GeefPenDikte(ParLijnPen, DeDimension.DimensionType);
            MaatElement.MaatlijnStijl.Add(MaatlijnStijl);

            bool OndersteBovenMag = true;
            // Text in the measurement is allowed to appear upside down.
            TekststijlNaarDh(DeDimension.DimensionType, MaatElement.TekstStijl, OndersteBovenMag);
            // Attributes come from the dimension element itself, with no height information.
            DhWCDataNaarDhg.ZetDhElementAttributen(doc, DeDimension, MaatElement, null);
            dhGeElementen.Add(MaatElement);
            return true;
        }

        /// <summary>
        /// Copies a type's text parameters into a text style: font name, TrueType source, relative
        /// height, colour, bold, italic, underline, background masking and the upside-down flag.
        /// Returns true.
        /// </summary>
        private static bool TekststijlNaarDh(Element TypeMetTekst, DhGeTekstStijl DeTekstStijl, bool OndersteBovenMag)
        {
            // The font name is set only when the parameter is a string with a value.
            Parameter parFont = TypeMetTekst.get_Parameter(ParTekstFont);
            if (parFont != null && parFont.HasValue && parFont.StorageType == StorageType.String)
            {
                DeTekstStijl.FontNaam = parFont.AsString();
            }
            DeTekstStijl.ZetFontBron(FontBronnen.TrueType);
            // The converted size is multiplied by 100 before it is stored as the height.
            double TekstHoogte = GeoConv.ToGeoLenUnits(TypeMetTekst.get_Parameter(ParTekstGrootte).AsDouble()) * 100;
            DeTekstStijl.HoogteInMm = TekstHoogte;
            DeTekstStijl.HoogteAbsoluut = false;
            DeTekstStijl.Kleur = System.Drawing.Color.Black;

            // The text-colour parameter is used first, then the line-colour parameter; when
            // neither exists, the colour stays black.
            Parameter parKleur = TypeMetTekst.get_Parameter(ParTekstKleur);
            if (parKleur == null)
            {
                parKleur = TypeMetTekst.get_Parameter(ParLijnKleur);
            }
            if (parKleur != null)
            {
                int kleur = parKleur.AsInteger();
                DeTekstStijl.Kleur = System.Drawing.ColorTranslator.FromWin32(kleur);
            }

            Parameter parVet = TypeMetTekst.get_Parameter(ParTekstVet);
            Parameter parCursief = TypeMetTekst.get_Parameter(ParTekstCursief);
            Parameter parOnderstreept = TypeMetTekst.get_Parameter(ParTekstOnderstreept);
            // Each non-zero integer flag turns on its font style bit.
            bool Vet = parVet.AsInteger() != 0;
            bool Cursief = parCursief != null && parCursief.AsInteger() != 0;
            bool Onderstreept = parOnderstreept != null && parOnderstreept.AsInteger() != 0;
            // The bits are OR-ed in, so bold, italic and underline combine.
            if (Vet)
            {
                DeTekstStijl.TekstType |= System.Drawing.FontStyle.Bold;
            }
            if (Cursief)
            {
                DeTekstStijl.TekstType |= System.Drawing.FontStyle.Italic;
            }
            if (Onderstreept)
            {
                DeTekstStijl.TekstType |= System.Drawing.FontStyle.Underline;
            }

            // Background masking is set only when that parameter has a value; otherwise the style
            // keeps its earlier value.
            Parameter parAchtergrond = TypeMetTekst.get_Parameter(ParTekstAchtergrond);
            if (parAchtergrond != null && parAchtergrond.HasValue)
            {
                DeTekstStijl.AchtergrondWissen = parAchtergrond.AsInteger() != 0;
            }
            // The caller decides whether upside-down text is allowed.
            DeTekstStijl.OnderstebovenMag = OndersteBovenMag;
            return true;
        }

        /// <summary>
        /// Maps a vertical text alignment onto the Dh alignment: Top to Boven, Bottom to Onder,
        /// Middle to In, and any other value to Op. Returns true.
        /// </summary>
        private static bool VerticalTextAlignmentNaarDh(VerticalTextAlignment vertAlign, IDhGeTekstOndersteunendElement tekstOndersteunendElement)
        {
            DhGeVerticaleUitlijning Uitlijning = DhGeVerticaleUitlijning.Op;
            switch (vertAlign)
            {
                case VerticalTextAlignment.Top:
                    Uitlijning = DhGeVerticaleUitlijning.Boven;
                    break;
                case VerticalTextAlignment.Bottom:
                    Uitlijning = DhGeVerticaleUitlijning.Onder;
                    break;
                case VerticalTextAlignment.Middle:
                    Uitlijning = DhGeVerticaleUitlijning.In;
                    break;
            }
            tekstOndersteunendElement.VerticaleUitlijning = Uitlijning;
            return true;
        }

        /// <summary>
        /// Maps a horizontal text alignment: Left to Links, Right to Rechts, Center to Midden, with
        /// Links as the default. Returns true.
        /// </summary>
        private static bool HorizontalTextAlignmentNaarDh(HorizontalTextAlignment HorizontalAlign, IDhGeTekstOndersteunendElement tekstOndersteunendElement)
        {
            DhGeHorizontaleUitlijning Uitlijning = DhGeHorizontaleUitlijning.Links;
            switch (HorizontalAlign)
            {
                case HorizontalTextAlignment.Left:
                    Uitlijning = DhGeHorizontaleUitlijning.Links;
                    break;
                case HorizontalTextAlignment.Right:
                    Uitlijning = DhGeHorizontaleUitlijning.Rechts;
                    break;
                case HorizontalTextAlignment.Center:
                    Uitlijning = DhGeHorizontaleUitlijning.Midden;
                    break;
            }
            tekstOndersteunendElement.HorizontaleUitlijning = Uitlijning;
            return true;
        }

        /// <summary>
        /// Translates a pen number into a line thickness: pen 1 gives 0.13, pen 2 gives 0.25, and
        /// pens 3 and 4 give 0.35. Any other pen, or a parameter that is missing, empty or not an
        /// integer, gives 0.
        /// </summary>
        private static double GeefPenDikte(BuiltInParameter PenBuiltInPar, Element PenElement)
        {
            double PenDikte = 0;
            Parameter parPen = PenElement.get_Parameter(PenBuiltInPar);
            if (parPen != null && parPen.HasValue && parPen.StorageType == StorageType.Integer)
            {
                switch (parPen.AsInteger())
                {
                    case 1:
                        PenDikte = 0.13;
                        break;
                    case 2:
                        PenDikte = 0.25;
                        break;
                    case 3:
                        PenDikte = 0.35;
                        break;
                    case 4:
                        PenDikte = 0.35;
                        break;
                    default:
                        break;
                }
            }
            return PenDikte;
        }

        /// <summary>
        /// Writes one tab-separated line per parameter: the built-in enum name, the definition
        /// name, the storage type and the value string. The using block closes the file once all
        /// lines are written.
        /// </summary>
        private static void SchrijfBuiltInParameterNamen(string VolledigeBestandsNaam, IList<Parameter> Parameters)
        {
            using (System.IO.StreamWriter schrijver = new System.IO.StreamWriter(VolledigeBestandsNaam))
            {
                foreach (Parameter par in Parameters)
                {
                    // Each parameter's definition is cast to InternalDefinition to read its
                    // built-in id.
                    InternalDefinition definitie = (InternalDefinition)par.Definition;
                    schrijver.Write(definitie.BuiltInParameter.ToString());
                    schrijver.Write("\t");
                    schrijver.Write(definitie.Name);
                    schrijver.Write("\t");
                    schrijver.Write(par.StorageType.ToString());
                    schrijver.Write("\t");
                    schrijver.WriteLine(par.AsValueString());
                }
            }
        }

        /// <summary>
        /// Cuts the recorded openings into a host surface. For every HostGaten entry of this host,
        /// it finds the hole surface in the frame's 3D definition, transforms it from the hole's
        /// plane into the host's plane, shifts each segment and passes the resulting polygon to the
        /// host surface as an opening.
        /// </summary>
        private void MaakGatenInHost(DhGeGeometrie Geom, Element Host, DhGe2DVlakvormigePlaatsing GeVpHost)
        {
            // Entries whose host UniqueId differs are skipped.
            foreach (Tuple<string, ElementId> hostTuple in HostGaten.Keys)
            {
                if (hostTuple.Item1 == Host.UniqueId)
                {
                    DhGe3DVormvastePlaatsing GatHouder = HostGaten[hostTuple];
                    if (GatHouder != null)
                    {
                        DhGe2DVlakvormigePlaatsing GatVlak = null;
                        // The frame's definition must be a 3D fixed-shape one for a hole surface
                        // to be found.
                        DhGe3DVormvasteDefinitie GatHouderDef = Geom.ModelDefinities[GatHouder.Code] as DhGe3DVormvasteDefinitie;
                        if (GatHouderDef != null)
                        {
                            foreach (DhGeElement el in GatHouderDef)
                            {
                                // The last element carrying the hole code wins.
                                if (el is DhGe2DVlakvormigePlaatsing && (el as DhGe2DVlakvormigePlaatsing).Code.Equals(DhGeCadCode.GatDefinitieCode))
                                {
                                    GatVlak = el as DhGe2DVlakvormigePlaatsing;
                                }
                            }
                        }
                        if (GatVlak != null)
                        {
                            // The two to-global transformations are combined into a hole-to-host
                            // transformation.
                            DhGeTransformatie GatNaarGlobaal = (GatVlak.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                            DhGeTransformatie HostNaarGlobaal = (GeVpHost.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                            // Composes the hole's to-global transformation with the inverse of the
                            // host's to-global transformation.
                            DhGeTransformatie GatNaarHost = GatNaarGlobaal * HostNaarGlobaal.Inverteer();
                            DhGeOppervlak GatOppervlak = GatVlak.Oppervlak;
                            GatOppervlak.Transformeer(GatNaarHost);
                            DhGeOppervlak HostOppervlak = GeVpHost.Oppervlak;
                            DhGePolygonen Gaten = new DhGePolygonen();
                            DhGePolygoon Gat = new DhGePolygoon();
                            // Every segment is moved by −220 in Y and +105 in Z. Example:
                            // (0,0,0)-(1000,0,0) becomes (0,−220,105)-(1000,−220,105).
                            double VerschuivingZ = 105;
                            double VerschuivingY = -220;
                            GatOppervlak.Buitenkant.MaakExtrusie(new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(0, 0, 75)));
                            // The opening polygon is built segment by segment from the shifted
                            // points.
                            for (int i = 0; i < GatOppervlak.Buitenkant.Segmenten.Count; i++)
                            {
                                DhGeSegment seg = GatOppervlak.Buitenkant.Segmenten[i];
                                DhGePunt Begin = new DhGePunt(seg.BeginPunt.x, seg.BeginPunt.y + VerschuivingY, seg.BeginPunt.z + VerschuivingZ);
                                DhGePunt Eind = new DhGePunt(seg.EindPunt.x, seg.EindPunt.y + VerschuivingY, seg.EindPunt.z + VerschuivingZ);
                                Gat.Add(new DhGeLijnSegment(Begin, Eind));
                            }
                            Gaten.Add(Gat);
                            // Each recorded entry adds one polygon as an opening on the host
                            // surface.
                            HostOppervlak.PlaatsGaten(Gaten);
                        }
                    }
                }
            }
        }
        #endregion private methoden
    }
}

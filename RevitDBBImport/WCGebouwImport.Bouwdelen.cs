/*
 * Turns elements of the DhGe geometry model into Revit floors, extrusion roofs and window-frame
 * family instances. Every method works on the shared project document mProjDoc and uses GeefLevel
 * to choose a level and an offset from a height. PlaatsVloer packs each floor layer as
 * "offset;materialId;thickness", joins layers with '|', then splits them again and creates one
 * Floor per layer with a non-zero thickness. PlaatsDak builds a roof type from a
 * "code:thickness;..." string and cuts openings out of the roof with a void family. PlaatsKozijn
 * moves a frame model to the origin, rotates it and filters it before placing it as a family and
 * storing its definition code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using SharedParameters;
using DhRevitAlgemeen;

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        /// <summary>
        /// Returns false when any exception occurs during conversion and true otherwise, including
        /// when the element is of neither supported type and nothing is placed.
        /// </summary>
        private bool PlaatsVloer(DhGeElement vloerElement)
        {
            try {
                if (vloerElement is DhGe2DElement || vloerElement is DhGe2DVlakvormigePlaatsing)
                {
                    DhGeTransformatie transfo = null;
                    DhGePolygoon LSPolygoon = null;

                    string info = string.Empty;
                    double Hoogte;

                    if (vloerElement is DhGe2DElement)
                    {
                        DhGe2DElement el = vloerElement as DhGe2DElement;

                        // For a plain 2D element, the outline is taken to global coordinates by
                        // its base plane, and its single layer forms the info string.
                        LSPolygoon = el.Oppervlak.BasisVlak.TransformeerNaarGlobaal(el.Oppervlak.Buitenkant);
                        info = el.HoogteInfo.ReferentieHoogte.ToString() + ";" +
                                el.MateriaalId.Id.ToString() + ";" +
                                el.HoogteInfo.ElementHoogte.ToString();
                    }
                    else if (vloerElement is DhGe2DVlakvormigePlaatsing)
                    {

                        var vlakPlaatsing = vloerElement as DhGe2DVlakvormigePlaatsing;
                        DhGeOppervlak opp = ((DhGe2DVlakvormigePlaatsing)vloerElement).Oppervlak;

                        // The global transform is the flat base plane's transform applied after
                        // the placement's own transform, and it is applied to a copy of the
                        // outline so the definition's polygon is left unchanged.
                        transfo = ((opp.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * ((DhGe2DVlakvormigePlaatsing)vloerElement).NaarGlobaal);
                        LSPolygoon = opp.Buitenkant.Copy() as DhGePolygoon;
                        LSPolygoon.Transformeer(transfo);

                        // A zero element height means the layers come from the offset placements
                        // inside the referenced definition, each one appended with a trailing '|'.
                        if (vloerElement.HoogteInfo.ElementHoogte == 0)
                        {
                            DhGeGeometrie geom = vlakPlaatsing.NaarContainer();
                            if (geom != null)
                            {
                                DhGe2DVlakvormigeDefinitie def = geom.ModelDefinities[vlakPlaatsing.Code] as DhGe2DVlakvormigeDefinitie;
                                if (def != null)
                                {
                                    foreach (DhGe2DOffsetPlaatsing off in def.Where(p => p is DhGe2DOffsetPlaatsing))
                                    {
                                        info += off.HoogteInfo.ReferentieHoogte.ToString() + ";" +
                                                off.MateriaalId.Id.ToString() + ";" +
                                                off.HoogteInfo.ElementHoogte.ToString() + "|";
                                    }
                                    // Removes the last '|'. If no offset placement was found, info
                                    // is empty, Substring throws, and the outer catch returns
                                    // false.
                                    info = info.Substring(0, info.Length - 1);
                                }
                            }
                        }
                        else
                        {
                            info = vlakPlaatsing.HoogteInfo.ReferentieHoogte.ToString() + ";" +
                                    vlakPlaatsing.MateriaalId.Id.ToString() + ";" +
                                    vlakPlaatsing.HoogteInfo.ElementHoogte.ToString();
                        }
                    }

                    // The first vertex's z becomes the height used to choose the level, and all
                    // vertices are then flattened to z = 0 so the profile lies in the level's
                    // plane.
                    Hoogte = LSPolygoon.PolylijnPunten[0].z;
                    foreach (DhGePunt pt in LSPolygoon.PolylijnPunten)
                    {
                        pt.z = 0;
                    }

                    CurveArray profiel = converteer.MaakCurveArray(mProjDoc, LSPolygoon, false);

                    if (profiel != null)
                    {
                        // Each '|' part is one floor layer laid over the same profile: index 0 is
                        // the offset, 1 is the material Guid and 2 is the thickness.
                        string[] vloeren = info.Split('|');

                        foreach (string _vloer in vloeren)
                        {
                            string[] _info = _vloer.Split(';');

                            double dikte = 0;
                            // A thickness that cannot be parsed stays 0, and that layer is
                            // skipped.
                            double.TryParse(_info[2], out dikte);

                            if (dikte != 0)
                            {
                                double offset = 0;
                                double.TryParse(_info[0], out offset);

                                double hoogteFloor = 0;
                                Level lev = GeefLevel(Hoogte, out hoogteFloor);
                                // The height above the level is GeefLevel's out value plus
                                // thickness plus offset. For example, an out value of 0.2, a
                                // thickness of 0.25 and an offset of 0 give 0.45, which is
                                // converted with MToF before it is set.
                                hoogteFloor += dikte + offset;

                                DhGeAfbeeldStempel3D afbeeldStempel3D = null;
                                int NLSFB = GeefNlsfb(vloerElement);
                                Category mat = DHGToRevit.GeefMateriaal(mProjDoc, new Guid(_info[1]), mGeom, "Floors", false, NLSFB, false, null, vloerElement.StijlDefObjectId, afbeeldStempel3D);

                                Material Mat_Revit = null;
                                if (mat != null)
                                {
                                    Mat_Revit = mat.Material;
                                }
                                else
                                {
                                    // When no material category is returned, the project material
                                    // named "Default" is used.
                                    Mat_Revit = ZenneZo.Utils.GetElemByName(ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(Material)), "Default") as Material;
                                }

                                // The type name is the two-digit NLSFB code, "_BCB_", the material
                                // name without its first three characters (unless it is
                                // "Default"), a space and the thickness. For example, 23,
                                // "xx_Beton" and 0.2 give "23_BCB_Beton 0.2".
                                string m = NLSFB.ToString("00") + "_BCB_" + (Mat_Revit.Name == "Default" ? Mat_Revit.Name : Mat_Revit.Name.Substring(3)) + " " + dikte.ToString();

                                FloorType flType = ZenneZo.Utils.GetFirstFloorTypeNamed(mProjDoc, m);

                                // A floor type with this name is reused. Otherwise the first floor
                                // type that is not a foundation slab is duplicated under the new
                                // name and given a single structural layer of the layer's
                                // thickness.
                                if (flType == null)
                                {
                                    FloorType fl = null;

                                    foreach (FloorType ft in ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(FloorType)))
                                    {
                                        if (!ft.IsFoundationSlab)
                                        {
                                            fl = ft; break;
                                        }
                                    }

                                    flType = fl.Duplicate(m) as FloorType;
                                    CompoundStructure vlakStructuur = flType.GetCompoundStructure();
                                    IList<CompoundStructureLayer> Layers = new List<CompoundStructureLayer>();
                                    try
                                    {
                                        Layers.Add(new CompoundStructureLayer(ZenneZo.Utils.MToF(dikte), MaterialFunctionAssignment.Structure, Mat_Revit.Id));
                                        vlakStructuur.SetLayers(Layers);
                                        flType.SetCompoundStructure(vlakStructuur);
                                    }
                                    catch (Exception) { return false; }
                                }

                                // The profile curves are appended in the given order into one
                                // loop, because Floor.Create takes a list of curve loops.
                                CurveLoop cLoop = new CurveLoop();
                                foreach (Curve crv in profiel)
                                {
                                    cLoop.Append(crv);
                                }

                                var listLoops = new List<CurveLoop> { cLoop };

                                // The floor is created non-structural on the chosen level, and
                                // then its height-above-level parameter is set to the computed
                                // offset.
                                Floor.Create(mProjDoc, listLoops, flType.Id, lev.Id, false, null, 0).get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(ZenneZo.Utils.MToF(hoogteFloor));
                            }
                        }
                    }
                }
            }
            catch(Exception) { return false; }
            return true;
        }

        /// <summary>
        /// segment is the line drawn in the extrusion plane, punt fixes that plane together with
        /// the segment's ends, and lengte is the extrusion depth in metres.
        /// </summary>
        private void PlaatsDak(DhGeLijnSegment segment, DhGePunt punt, string dakopbouw, double lengte, List<DhGeExtrudedPolygon> openingen, Guid StijldefObjectId, DhGeAfbeeldStempel3D AfbeeldStempel3D)
        {
            XYZ beginpunt = DHGToRevit.NaarXYZ(segment.BeginPunt);
            XYZ eindpunt = DHGToRevit.NaarXYZ(segment.EindPunt);
            XYZ punt3 = DHGToRevit.NaarXYZ(punt);

            Line l = Line.CreateBound(beginpunt, eindpunt);
            CurveArray crvArray = mApplication.Create.NewCurveArray();
            crvArray.Append(l);

            // The reference plane through the end point, the begin point and punt becomes the
            // sketch plane of the extrusion roof.
            ReferencePlane rp = mProjDoc.Create.NewReferencePlane2(eindpunt, beginpunt,punt3, mProjDoc.ActiveView);

            // Separators are replaced so the layer build-up fits in a type name. For example,
            // "A:0.1;B:0.05" gives "BCB_Dak_A_0.1_B_0.05", and an identical build-up reuses the
            // same roof type.
            string roofName = "BCB_Dak_" + dakopbouw.Replace(";", "_").Replace(":", "_");

            RoofType dakType = ZenneZo.Utils.GetFirstRoofTypeNamed(mProjDoc, roofName);

            if (dakType == null)
            {
                RoofType rProfiel = null;
                foreach (RoofType rt in ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(RoofType)))
                {
                    // The first roof type whose name contains "10mm" is the template that gets
                    // duplicated.
                    if (rt.Name.Contains("10mm"))
                    {
                        rProfiel = rt;
                        break;
                    }
                }

                dakType = rProfiel.Duplicate(roofName) as RoofType;

                CompoundStructure vlakStructuur = dakType.GetCompoundStructure();

                IList<CompoundStructureLayer> Layers = new List<CompoundStructureLayer>();
                string[] dakBestanddelen = dakopbouw.Split(';');

                // Each ';' part is "code:thickness". A missing or non-positive thickness drops
                // that component, so only layers with a thickness become structural layers, in the
                // given order.
                for (int i = 0; i < dakBestanddelen.Length; i++)
                {
                    string fromDb = dakBestanddelen[i].Split(':')[0];
                    double dikteBestanddeel = 0;
                    double.TryParse(dakBestanddelen[i].Split(':').ElementAtOrDefault(1), out dikteBestanddeel);
                    if (dikteBestanddeel > 0)
                    {
                        // If no raw-material entry has a CadCode equal to the component code, id
                        // keeps its initial value and is passed on to GeefMateriaal as it is.
                        Guid id = new Guid();
                        foreach (DhAppDhInfoLos.DhGrondstofInfo grondstof in DhAppDhInfoLos.DhGrondstoffenDbInfo.GrondstoffenTabel.Values)
                        {
                            if (grondstof.CadCode == fromDb)
                            {
                                id = new Guid(grondstof.GrondstofId);
                                break;
                            }
                        }
                        Category c = DHGToRevit.GeefMateriaal(mProjDoc, id, mGeom, "Roofs", false, 27, false, null, StijldefObjectId, AfbeeldStempel3D);
                        // Falls back to the project material "Default" when GeefMateriaal returns
                        // no category.
                        Material matLaag = c != null ? c.Material : ZenneZo.Utils.GetElemByName(ZenneZo.Utils.GetElementsOfType(mProjDoc, typeof(Material)), "Default") as Material;
                        Layers.Add(new CompoundStructureLayer(ZenneZo.Utils.MToF(dikteBestanddeel), MaterialFunctionAssignment.Structure, matLaag.Id));
                    }
                }
                vlakStructuur.SetLayers(Layers);
                dakType.SetCompoundStructure(vlakStructuur);

            }

            double vergelijkHoogte = 0;
            // The level is chosen from the segment's begin height, and the remaining height from
            // GeefLevel is applied to the roof by ZetLevel.
            Level lvl = GeefLevel(segment.BeginPunt.z, out vergelijkHoogte);

            // The extrusion runs from 0 to lengte, converted with MToF.
            ExtrusionRoof roof = mProjDoc.Create.NewExtrusionRoof(crvArray, rp, lvl, dakType, 0, ZenneZo.Utils.MToF(lengte));
            ZetLevel(roof, lvl, ZenneZo.Utils.MToF(vergelijkHoogte));

            if (openingen != null && openingen.Count > 0)
            {
                // All opening volumes are unioned into one solid element and placed as a single
                // family instance with an identity transform at the origin, so one void cut
                // removes every opening from the roof.
                DhGeMassiefElement openingElement = new DhGeMassiefElement(new DhGeSchaalSet(true));
                DhGePrimitivesCollection volumeCollection = new DhGePrimitivesCollection();
                foreach (DhGeExtrudedPolygon poly in openingen)
                {
                    volumeCollection.Add(poly, true);
                }
                DhGeBooleanOperation volumeCollectionBoolean = new DhGeBooleanOperation(null, volumeCollection, DhGeBooleanOperationType.Union);
                openingElement.Vorm = volumeCollectionBoolean;
                DhGe3DModel containerVoorOpeningFamilie = new DhGe3DModel();
                containerVoorOpeningFamilie.Add(openingElement);
                ElementId plElementId = PlaatsFamilyInstance(containerVoorOpeningFamilie, new DhGeTransformatie(), new XYZ(), 0, "", true, "");
                FamilyInstance topFI = mProjDoc.GetElement(plElementId) as FamilyInstance;
                InstanceVoidCutUtils.AddInstanceVoidCut(mProjDoc, roof, topFI);
            }

        }

        private void PlaatsKozijn(DhGe3DModel kozijnModel, DhGeTransformatie naarGlobaal)
        {
            // The model's first element must be a DhGeModelPlaatsing. Its shape-fixed definition
            // supplies the "Omschrijving" text that is used as the fallback mark.
            DhGeModelPlaatsing mpl = kozijnModel[0] as DhGeModelPlaatsing;
            DhGe3DVormvasteDefinitie def = mpl.ZoekModelDefinitie() as DhGe3DVormvasteDefinitie;
            string forfaitairBeschrijving = string.Empty;

            if (def != null)
            {
                forfaitairBeschrijving = def.GeefInfo("Omschrijving");
            }

            string definitieCode = mpl.Code;
            DhGe3DModel aModel = DhGe3DModelBewerkingen.GeefAfbeeldModel(kozijnModel, true, true, false) as DhGe3DModel;
            DhGe3DModel kozijnFamilie = new DhGe3DModel();
            // The columns of naarGlobaal are the three axes and the origin. famNaarGlobaal keeps
            // only the axes, and the origin becomes the Revit insertion point.
            DhGePunten locPunten = naarGlobaal.GeefKolommen();
            DhGeTransformatie famNaarGlobaal = new DhGeTransformatie(locPunten[0], locPunten[1], locPunten[2], new DhGePunt());
            XYZ plaatsing = DHGToRevit.NaarXYZ(locPunten[3]);

            DhGeTransformatie transfo = new DhGeTransformatie();
            // Moving by minus the origin brings the display model to the family's local origin.
            transfo.Verplaats(-locPunten[3]);

            aModel.Transformeer(transfo);

            // The angle of the x axis in the XY plane is undone. For example, an x axis of (0,1,0)
            // gives atan2(1,0) = π/2, so the model is rotated by -90°.
            double rotatie = Math.Atan2(locPunten[0].y, locPunten[0].x);

            DhGeTransformatie rotTrans = new DhGeTransformatie();
            rotTrans.RoteerZ(rotatie * -1);
            aModel.Transformeer(rotTrans);

            string merk = string.Empty;

            foreach (DhGeElement el in aModel)
            {
                if (el is DhGeMassiefElement)
                {
                    DhGeMassiefElement el2 = el as DhGeMassiefElement;
                    // The loop runs from the end so that RemoveAt does not shift the indices still
                    // to be visited.
                    for (int i = (el2.Vorm as DhGePrimitivesCollection).Count - 1; i >= 0; i--)
                    {
                        DhGeExtrudedPolygon epol = (el2.Vorm as DhGePrimitivesCollection)[i] as DhGeExtrudedPolygon;
                        // Zero-length extrusions whose first two profile edges measure 50 within
                        // 0.05 are removed from the solid.
                        if (epol != null && epol.ExtrusionLength == 0 && Math.Abs((epol.Profiel)[0].Lengte() - 50.0) < 0.05 && Math.Abs((epol.Profiel)[1].Lengte() - 50.0) < 0.05)
                        {
                            (el2.Vorm as DhGePrimitivesCollection).RemoveAt(i);
                        }
                    }
                    // With more than one primitive left, the collection is wrapped in an
                    // intersection operation that becomes the only primitive of the element.
                    if ((el2.Vorm as DhGePrimitivesCollection).Count > 1)
                    {
                        DhGeBooleanOperation deBoolOper = new DhGeBooleanOperation(el2.Vorm, null, DhGeBooleanOperationType.Intersection);
                        DhGePrimitivesCollection deBoolNieuw = new DhGePrimitivesCollection();
                        deBoolNieuw.Add(deBoolOper, true);
                        el2.Vorm = deBoolNieuw;
                    }
                    kozijnFamilie.Add(el2);
                }
                else if (el is DhGeTekstElement)
                {
                    DhGeTekstElement tel = el as DhGeTekstElement;
                    // Text containing "MERK", in any case, gives the mark. When several texts
                    // match, the last one wins.
                    if (tel != null && tel.Tekst != null && tel.Tekst.ToUpper().Contains("MERK"))
                    {
                        merk = tel.Tekst.Trim();
                    }
                }
            }

            if (merk == "")
            {
                merk = forfaitairBeschrijving;
            }

            // The family is placed with the axis-only transform at the insertion point, with 31 as
            // its code, the definition code and the mark.
            ElementId plElementId = PlaatsFamilyInstance(kozijnFamilie, famNaarGlobaal, plaatsing, 31, definitieCode, false, merk);

            if (plElementId != null)
            {
                FamilyInstance dbElement = mProjDoc.GetElement(plElementId) as FamilyInstance;
                // Data is stored only when the returned id value is not -1.
                if (ZenneZo.Utils.GetIdValue(plElementId) != -1)
                {
                    // An empty byte array gives an empty Base64 string, so the stored dictionary
                    // is empty and only the definition code is stored for the instance and its
                    // family.
                    byte[] blankDictionary = new ASCIIEncoding().GetBytes("");

                    List<ElementId> idList = new List<ElementId>();
                    idList.Add(plElementId);
                    idList.Add(dbElement.Symbol.Family.Id);

                   DhRevitDBBCommon.DhIdData.StoreDataInStorage(mProjDoc, idList, Convert.ToBase64String(blankDictionary), definitieCode, "", null);
                }
            }
        }
    }
}

/*
 * Turns geometry elements from the class's own geometry model into Revit elements in mProjDoc:
 * floor slabs, extrusion roofs and frame family instances. PlaatsVloer flattens an outline to z =
 * 0 and parses a packed height/material string into one floor per entry. PlaatsDak builds or
 * reuses a layered roof type and cuts openings with a void family. PlaatsKozijn moves frame
 * geometry into a local frame, places it through PlaatsFamilyInstance and stores the frame code
 * with the new ids. All three share mProjDoc, and because they change the document they must run
 * inside a Revit transaction; only PlaatsVloer catches exceptions and reports them as a false
 * return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DhAppDhInfoLos;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhObject.Enums;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using SolbeDex;
using SolbeDex.Enums;
using SharedParameters;

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        /// <summary>
        /// Returns true when the element is not a supported surface type or when every floor entry
        /// was placed; any exception, or a failed layer setup, gives false, and floors created
        /// earlier in the same call stay in the document.
        /// </summary>
        private bool PlaatsVloer(DhGeElement vloerElement)
        {
            try
            {
                if (vloerElement is DhGe2DElement
                    || vloerElement is DhGe2DVlakvormigePlaatsing)
                {
                    DhGeTransformatie transformatie = null;
                    DhGePolygoon outlinePolygoon = null;
                    // Packed as "reference;materialGuid;elementHeight" per entry, entries joined
                    // by '|'; the loop below splits it back into these fields.
                    string precastInfo = string.Empty;
                    if (vloerElement is DhGe2DElement)
                    {
                        DhGe2DElement oppervlak = vloerElement as DhGe2DElement;
                        outlinePolygoon = oppervlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Oppervlak.Buitenkant);
                        precastInfo = oppervlak.HoogteInfo.ReferentieHoogte.ToString() + ";" + oppervlak.MateriaalId.Id.ToString() + ";" + oppervlak.HoogteInfo.ElementHoogte.ToString();
                    }
                    else if (vloerElement is DhGe2DVlakvormigePlaatsing)
                    {
                        DhGe2DVlakvormigePlaatsing vlakvormigePlaatsing = vloerElement as DhGe2DVlakvormigePlaatsing;
                        DhGeOppervlak oppervlak = (vloerElement as DhGe2DVlakvormigePlaatsing).Oppervlak;
                        // The placement's own transform is applied first and the flat base plane's
                        // transform after it, so the copied outline ends up in global coordinates.
                        transformatie = (oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * (vloerElement as DhGe2DVlakvormigePlaatsing).NaarGlobaal;
                        outlinePolygoon = oppervlak.Buitenkant.Copy() as DhGePolygoon;
                        outlinePolygoon.Transformeer(transformatie);

                        // A zero element height means the heights live in the definition's offset
                        // placements, so one packed entry is built per offset placement.
                        if (vloerElement.HoogteInfo.ElementHoogte == 0)
                        {
                            DhGeGeometrie geom = vlakvormigePlaatsing.NaarContainer();
                            if (geom != null)
                            {
                                DhGe2DVlakvormigeDefinitie definitie = geom.ModelDefinities[vlakvormigePlaatsing.Code] as DhGe2DVlakvormigeDefinitie;
                                if (definitie != null)
                                {
                                    foreach (DhGe2DOffsetPlaatsing offsetPlaatsing in definitie.Where(p => p is DhGe2DOffsetPlaatsing))
                                    {
                                        precastInfo = precastInfo + offsetPlaatsing.HoogteInfo.ReferentieHoogte.ToString() + ";" + offsetPlaatsing.MateriaalId.Id.ToString() + ";" + offsetPlaatsing.HoogteInfo.ElementHoogte.ToString() + "|";
                                    }
                                    // Drops the trailing '|' left by the loop. With no offset
                                    // placements the string is empty and Substring throws, which
                                    // the outer catch turns into false.
                                    precastInfo = precastInfo.Substring(0, precastInfo.Length - 1);
                                }
                            }
                        }
                        else
                        {
                            precastInfo = vlakvormigePlaatsing.HoogteInfo.ReferentieHoogte.ToString() + ";" + vlakvormigePlaatsing.MateriaalId.Id.ToString() + ";" + vlakvormigePlaatsing.HoogteInfo.ElementHoogte.ToString();
                        }
                    }

                    // The z of the first vertex is kept before flattening; it is the only height
                    // used to pick the level, so a sloped outline is treated as level at that
                    // vertex.
                    double originalz = outlinePolygoon.PolylijnPunten[0].z;

                    foreach (DhGePunt punt in outlinePolygoon.PolylijnPunten)
                        punt.z = 0;

                    CurveArray vloerRandInfo = converteer.MaakCurveArray(mProjDoc, outlinePolygoon, false);

                    if (vloerRandInfo != null)
                    {
                        // Each entry yields its own floor over the same outline, so a layered
                        // definition produces stacked floors that differ only in type and offset.
                        String[] alleVirtuele = precastInfo.Split(new char[] { '|' });
                        foreach (String virtueel in alleVirtuele)
                        {
                            String[] virtualInfo = virtueel.Split(new char[] { ';' });
                            double referentieHoogte = 0;
                            // By position, the third field (built from ElementHoogte) lands in
                            // referentieHoogte. It sets the layer thickness and the type name, and
                            // a zero value skips the entry. The first field goes into
                            // elementHoogte and only adds to the offset.
                            Double.TryParse(virtualInfo[2], out referentieHoogte);
                            if (referentieHoogte == 0)
                                continue;

                            double elementHoogte = 0;
                            Double.TryParse(virtualInfo[0], out elementHoogte);

                            double uitOffset = 0;
                            Autodesk.Revit.DB.Level level = GeefLevel(originalz, out uitOffset);
                            // The final offset above the level is the level remainder from
                            // GeefLevel plus both parsed heights, all still in the units the
                            // geometry uses.
                            uitOffset = uitOffset + referentieHoogte + elementHoogte;

                            int nlsfbwaarde = GeefNlsfb(vloerElement);
                            Category mat = DHGToRevit.GeefMateriaal(mProjDoc, new Guid(virtualInfo[1]), this.mGeom, "Floors", false, (NLSFBedelementen)nlsfbwaarde, false, null, vloerElement.StijlDefObjectId, null);

                            Autodesk.Revit.DB.Material matje = null;
                            if (mat != null)
                            {
                                matje = mat.Material;
                            }
                            else
                            {
                                // If no material could be mapped, a material named "Default" is
                                // looked up. If none exists, matje is null and the name building
                                // below throws into the outer catch.
                                List<Element> mats = Utils.GetElementsOfType(mProjDoc, typeof(Autodesk.Revit.DB.Material));
                                matje = Utils.GetElemByName(mats, "Default") as Autodesk.Revit.DB.Material;
                            }

                            // The name combines the two-digit NLSFB code, the material name
                            // without its first three characters (unless it is "Default") and the
                            // thickness as formatted by the current culture. For example, code 23,
                            // material "21 Beton" and thickness 0.25 give "23_BCB_Beton 0.25".
                            // Reusing the type by this name keeps one type per combination.
                            String floortypename = nlsfbwaarde.ToString("00") + "_BCB_" + (matje.Name == "Default" ? matje.Name : matje.Name.Substring(3)) + " " + referentieHoogte.ToString();
                            FloorType floorType = Utils.GetFirstFloorTypeNamed(mProjDoc, floortypename);
                            if (floorType == null)
                            {
                                List<Element> tempElems = Utils.GetElementsOfType(mProjDoc, typeof(FloorType));
                                FloorType basicType = null;
                                // The first floor type that is not a foundation slab serves as the
                                // template. If there is none, basicType stays null and Duplicate
                                // throws into the outer catch.
                                foreach (FloorType floor in tempElems)
                                {
                                    if (floor.IsFoundationSlab == false)
                                    {
                                        basicType = floor;
                                        break;
                                    }
                                }
                                floorType = basicType.Duplicate(floortypename) as FloorType;
                                CompoundStructure compoundstructure = floorType.GetCompoundStructure();
                                List<CompoundStructureLayer> cpslayers = new List<CompoundStructureLayer>();
                                try
                                {
                                    // The duplicated type gets exactly one structural layer whose
                                    // thickness equals the entry's height, replacing all of the
                                    // template's layers.
                                    cpslayers.Add(new CompoundStructureLayer(Utils.MToF(referentieHoogte), MaterialFunctionAssignment.Structure, matje.Id));
                                    compoundstructure.SetLayers(cpslayers);
                                    floorType.SetCompoundStructure(compoundstructure);
                                }
                                catch (Exception)
                                {
                                    return false;
                                }
                            }

                            // The curves from MaakCurveArray are appended in order; CurveLoop
                            // needs them contiguous, otherwise Append throws and the method
                            // returns false.
                            CurveLoop curveloop = new CurveLoop();
                            foreach (Curve curve in vloerRandInfo)
                            {
                                curveloop.Append(curve);
                            }
                            IList<CurveLoop> loops = new List<CurveLoop>() { curveloop };
                            // The outline lies at z = 0 and the height comes only from the offset
                            // parameter set next, so the level and offset together set the slab's
                            // position.
                            Element flo = Autodesk.Revit.DB.Floor.Create(this.mProjDoc, loops, floorType.Id, level.Id, false, null, 0);
                            flo.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(Utils.MToF(uitOffset));
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one extrusion roof. Its profile is the single line from the segment's start to
        /// its end, drawn on a reference plane through the segment and punt, and it is extruded
        /// from 0 to lengte. A failure here propagates to the caller.
        /// </summary>
        private void PlaatsDak(DhGeLijnSegment segment, DhGePunt punt, String dakopbouw, double lengte, List<DhGeExtrudedPolygon> openingen, Guid StijldefObjectId, DhGeAfbeeldStempel3D AfbeeldStempel3D)
        {
            XYZ BeginPunt = DHGToRevit.NaarXYZ(segment.BeginPunt);
            XYZ EindPunt = DHGToRevit.NaarXYZ(segment.EindPunt);
            XYZ HoogPunt = DHGToRevit.NaarXYZ(punt);
            var curve = Autodesk.Revit.DB.Line.CreateBound(BeginPunt, EindPunt);
            CurveArray curveArray = mApplication.Create.NewCurveArray();
            curveArray.Append(curve);
            // Passing the end point first and the start point second sets the plane's orientation,
            // and HoogPunt fixes its tilt. The roof's extrusion direction follows this plane's
            // normal.
            ReferencePlane referencePlane = mProjDoc.Create.NewReferencePlane2(EindPunt, BeginPunt, HoogPunt, mProjDoc.ActiveView);

            // dakopbouw is expected as "code:width" pairs joined by ';'. Both separators become
            // '_', so "A:0.1;B:0.05" yields the type name "BCB_Dak_A_0.1_B_0.05", and an identical
            // build-up reuses that type.
            String daktypename = "BCB_Dak_" + dakopbouw.Replace(";", "_").Replace(":", "_");
            RoofType daktype = Utils.GetFirstRoofTypeNamed(mProjDoc, daktypename);
            if (daktype == null)
            {
                Autodesk.Revit.DB.RoofType basictype = null;
                List<Element> elems = Utils.GetElementsOfType(mProjDoc, typeof(RoofType));
                foreach (Autodesk.Revit.DB.RoofType elem in elems)
                {
                    // The first roof type whose name contains "10mm" is the template. Without one
                    // the method returns silently and no roof is placed.
                    if (elem.Name.Contains("10mm"))
                    {
                        basictype = elem;
                        break;
                    }
                }
                if (basictype == null)
                    return;

                daktype = basictype.Duplicate(daktypename) as RoofType;
                CompoundStructure compoundstructure = daktype.GetCompoundStructure();
                IList<CompoundStructureLayer> cpslayers = new List<CompoundStructureLayer>();
                String[] dakopbouwlayers = dakopbouw.Split(new char[] { ';' });
                for (int i = 0; i < dakopbouwlayers.Length; i++)
                {
                    String code = dakopbouwlayers[i].Split(new char[] { ':' })[0];
                    double breedte = 0;
                    // Entries whose width does not parse, or is zero or negative, add no layer. An
                    // entry without ':' makes the [1] index throw.
                    Double.TryParse(dakopbouwlayers[i].Split(new char[] { ':' })[1], out breedte);
                    if (breedte > 0)
                    {
                        Guid grondstofid = new Guid();
                        // The material is found by matching the layer code against each raw
                        // material's CadCode; the first match wins. If nothing matches, the Guid
                        // keeps its default value.
                        foreach (DhGrondstofInfo xgrondstofinfo in DhGrondstoffenDbInfo.GrondstoffenTabel.Values)
                            if (xgrondstofinfo.CadCode == code)
                            {
                                grondstofid = new Guid(xgrondstofinfo.GrondstofId);
                                break;
                            }

                        Category mat = DHGToRevit.GeefMateriaal(mProjDoc, grondstofid, this.mGeom, "Roofs", false, NLSFBedelementen.Dak, false, null, StijldefObjectId, AfbeeldStempel3D);
                        // A layer whose material cannot be mapped still gets its thickness, with
                        // InvalidElementId as its material.
                        cpslayers.Add(new CompoundStructureLayer(Utils.MToF(breedte), MaterialFunctionAssignment.Structure, mat != null ? mat.Material.Id : ElementId.InvalidElementId));
                    }
                }
                compoundstructure.SetLayers(cpslayers);
                daktype.SetCompoundStructure(compoundstructure);
            }

            double uitOffset = 0;
            // The level and the remaining offset are taken from the segment's start height only.
            Autodesk.Revit.DB.Level level = GeefLevel(segment.BeginPunt.z, out uitOffset);

            ExtrusionRoof extrusionRoof = mProjDoc.Create.NewExtrusionRoof(curveArray, referencePlane, level, daktype, 0, Utils.MToF(lengte));
            ZetLevel(extrusionRoof, level, Utils.MToF(uitOffset));
            if (openingen != null && openingen.Count > 0)
            {
                // All openings are combined into one subtraction with no start solid, wrapped in a
                // massive element and placed as one family instance at the identity transform and
                // origin. That instance then cuts the roof as an instance void.
                DhGeMassiefElement hulpMassief = new DhGeMassiefElement(new DhGeSchaalSet(true));
                DhGePrimitivesCollection te = new DhGePrimitivesCollection();
                foreach (DhGeExtrudedPolygon polygoon in openingen)
                    te.Add(polygoon, true);
                DhGeBooleanOperation heult = new DhGeBooleanOperation(null, te, DhGeBooleanOperationType.DifferenceStartEnd);
                hulpMassief.Vorm = heult;
                DhGe3DModel hulpmodel = new DhGe3DModel();
                hulpmodel.Add(hulpMassief);

                ElementId opening = PlaatsFamilyInstance(hulpmodel, new DhGeTransformatie(), new XYZ(), 0, String.Empty, true, string.Empty);

                FamilyInstance inst = this.mProjDoc.GetElement(opening) as FamilyInstance;

                // The roof stays as placed if the void instance cannot be found; inst would then
                // be null and AddInstanceVoidCut would receive null.
                InstanceVoidCutUtils.AddInstanceVoidCut(this.mProjDoc, extrusionRoof, inst);
            }
        }

        /// <summary>
        /// Expects kozijnModel[0] to be a DhGeModelPlaatsing and naarGlobaal to hold the frame's
        /// local axes in its first three columns and its insertion point in the fourth.
        /// </summary>
        private void PlaatsKozijn(DhGe3DModel kozijnModel, DhGeTransformatie naarGlobaal)
        {
            DhGeModelPlaatsing hoofdplOrigineel = kozijnModel[0] as DhGeModelPlaatsing;
            // Omschrijving van het kozijn ophalen zodat deze bij de aanmaak van eventuele
            // nieuwe faimilies gebruikt kan worden
            DhGe3DVormvasteDefinitie origineel = hoofdplOrigineel.ZoekModelDefinitie() as DhGe3DVormvasteDefinitie;
            string kozijnomschrijving = string.Empty;
            if (origineel != null)
            {
                kozijnomschrijving = origineel.GeefInfo("Omschrijving");
            }
            string codeOrigineel = hoofdplOrigineel.Code;      // De codering van het kozijn voor herkenning

            // Works on the derived display model, so removing polygons and moving geometry below
            // do not touch kozijnModel itself.
            DhGe3DModel origineelAfbeelding = DhGe3DModelBewerkingen.GeefAfbeeldModel(kozijnModel, true,
                                                                                      true, false) as DhGe3DModel;

            DhGe3DModel bibliotheekModel = new DhGe3DModel();

            DhGePunten hulpVektoren = naarGlobaal.GeefKolommen();
            // Same axes as naarGlobaal but with no translation; the insertion point is passed to
            // PlaatsFamilyInstance separately.
            DhGeTransformatie hulpTransformatie = new DhGeTransformatie(hulpVektoren[0], hulpVektoren[1], hulpVektoren[2], new DhGePunt());

            XYZ installatiePunt = DHGToRevit.NaarXYZ(hulpVektoren[3]);
            DhGeTransformatie installatiePuntVerplaatsing = new DhGeTransformatie();
            installatiePuntVerplaatsing.Verplaats(-hulpVektoren[3]);

            origineelAfbeelding.Transformeer(installatiePuntVerplaatsing);

            // The angle of the local x axis in the XY plane. For x = (0,1,0) it is π/2, and the
            // rotation below turns the geometry back by 90° so the family is built in its
            // unrotated frame.
            double hoek = Math.Atan2(hulpVektoren[0].y, hulpVektoren[0].x);
            DhGeTransformatie bodemvlakRotatie = new DhGeTransformatie();
            bodemvlakRotatie.RoteerZ(-hoek);

            origineelAfbeelding.Transformeer(bodemvlakRotatie);

            String installatieMerk = string.Empty;
            foreach (DhGeElement element in origineelAfbeelding)
            {
                if (element is DhGeMassiefElement)
                {
                    DhGeMassiefElement massieveel = element as DhGeMassiefElement;
                    // om een fout in de IFC te corrigeren, eerst de polygonen ruimen
                    for (int i = (massieveel.Vorm as DhGePrimitivesCollection).Count - 1; i >= 0; i--)
                    {
                        // Iterating from the end lets RemoveAt delete items without shifting ones
                        // not yet checked. A match needs zero extrusion length and two profile
                        // edges of 50 within 0.05.
                        DhGeExtrudedPolygon polygoon = (massieveel.Vorm as DhGePrimitivesCollection)[i] as DhGeExtrudedPolygon;
                        if (polygoon != null && polygoon.ExtrusionLength == 0 && Math.Abs(polygoon.Profiel[0].Lengte() - 50.0) < 0.05 && Math.Abs(polygoon.Profiel[1].Lengte() - 50.0) < 0.05)
                            (massieveel.Vorm as DhGePrimitivesCollection).RemoveAt(i);
                    }

                    if ((massieveel.Vorm as DhGePrimitivesCollection).Count > 1)
                    {
                        // Als er meer dan 1 polygoon werdt toegevoegd, dan moeten deze eerst samengevoegd
                        // worden zodat niet meer dan 1 extrusion wordt gebruikt. Helaas kan niet met
                        // DhGePrimitivesCollection gewerkt worden, kan alleen met tweeledige operaties
                        DhGeBooleanOperation vormoptellen = new DhGeBooleanOperation(massieveel.Vorm, null, DhGeBooleanOperationType.UnionCutExtrusion);
                        DhGePrimitivesCollection verzamelNieuweVorm = new DhGePrimitivesCollection();
                        verzamelNieuweVorm.Add(vormoptellen, true);
                        massieveel.Vorm = verzamelNieuweVorm;
                    }

                    bibliotheekModel.Add(massieveel);
                }
                else if (element is DhGeTekstElement)
                {
                    DhGeTekstElement tekstElement = element as DhGeTekstElement;
                    // The check ignores case. If several texts contain "MERK", the last one met
                    // wins.
                    if (tekstElement != null && tekstElement.Tekst != null && tekstElement.Tekst.ToUpper().Contains("MERK"))
                    {
                        installatieMerk = tekstElement.Tekst.Trim();
                    }
                }
            }

            if (installatieMerk == "")
            {
                installatieMerk = kozijnomschrijving;
            }

            // The frame code lets PlaatsFamilyInstance recognise earlier frames, and the mark or
            // description is handed over for a new family.
            ElementId elementid = PlaatsFamilyInstance(bibliotheekModel, hulpTransformatie, installatiePunt, 31, codeOrigineel, false, installatieMerk);
            if (elementid != null)
            {
                FamilyInstance inst = this.mProjDoc.GetElement(elementid) as FamilyInstance;
                // Only a real id (not -1) gets stored data. The instance id and its family id are
                // saved together with the frame code, and the payload is the Base64 of an
                // ASCII-encoded empty string.
                if (Utils.GetIdValue(elementid) != -1)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    Byte[] byteArray = encoding.GetBytes(String.Empty);
                    List<ElementId> te = new List<ElementId>();
                    te.Add(elementid);
                    te.Add(inst.Symbol.Family.Id);
                    DhIdData.StoreDataInStorage(mProjDoc, te, Convert.ToBase64String(byteArray), codeOrigineel, "", null);
                }
            }
        }
    }
}

/*
 * Imports Revit objects described by BCB data into the current Revit project: fixed-shape
 * placements become family instances, flat placements become areas or rooms, and wall openings
 * become hosted family instances. PlaatsWuidObject takes one of two paths. If the code has a model
 * definition, it asks BCB for the element's properties, builds and loads a new family, then
 * places, rotates and mirrors it. Otherwise it copies the group definition and hands it to
 * PlaatsFamilyInstance. LeesParameters and PlaatsWuidObject both replace the static
 * converteer.BCBEigenschappen, so its contents only reflect the latest BCB request. Every method
 * edits mProjDoc without starting its own transaction there, so callers must already have one
 * open.
 */
#region Namespaces
using System;
using System.IO;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DhGeometrie;
using System.Collections.Generic;
using DhGeometrieBewerkingen;
using ZenneZo;
using CYMELIA;
using BCB;
using DhRevitDBBCommon.DetailLibrary;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;
using DhBerichtenService;
using AlroVik;
using DhAppDhInfoLos;
using System.Runtime.InteropServices;
using SolbeDex;
using SolbeDex.Log;
using System.Linq;

#endregion

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        /// <summary>
        /// Places one fixed-shape element and records the new instance and its family id in the
        /// document's data storage, keyed by a WUID.
        /// </summary>
        private void PlaatsWuidObject(string SubCategoryNaam, DhGe3DVormvastePlaatsing element)
        {
            // Family files are written under the project directory, so the path is resolved on
            // first use and the directory is created if it is missing.
            if (string.IsNullOrEmpty(ProjectUtils.projDir))
                ProjectUtils.zetProjectbibPad(mProjDoc);
            Directory.CreateDirectory(ProjectUtils.projDir);

            // The first two characters of the code are stripped (code.Substring(2)) wherever the
            // code is passed to BCB or used as a storage key.
            string code = element.Code;
            if (mGeom.ModelDefinities[code] != null)
            {
                string revitCategory = string.Empty;
                string omschrijving = string.Empty;

                // kies zo mogelijk een actief document
                Document vuldoc = null;
                // An open non-family document with an active view is preferred as the working
                // document for building the family. The project itself is used only when no such
                // document exists and the project is not a family document.
                foreach (Document doc in mProjDoc.Application.Documents)
                {
                    if (doc != mProjDoc && !doc.IsFamilyDocument && doc.ActiveView != null)
                    {
                        vuldoc = doc;
                        break;
                    }
                }

                if (!mProjDoc.IsFamilyDocument && vuldoc == null)
                {
                    vuldoc = mProjDoc;
                }

                converteer Converteerder = new converteer(vuldoc, "");
                // geefAlle is true so that properties marked not editable are also returned. They
                // are needed to write Revit parameters.
                bool geefAlle = true; // haal ook IsBewerkbaar=false eigenschappen op, want die hebben we nodig voor de Revit parameter-wegschrijving
                DhBerichtOnderschepper.EigenschappenVerzoekNaarBCB(code.Substring(2), out List<DhEigenschap> eigenschappen, geefAlle);
                // Resets the shared static property list before it is filled. Anything a previous
                // call left there is discarded.
                converteer.BCBEigenschappen = new EigenschapVanDh();
                converteer.BCBEigenschappen.LeesEigenschappen();
                omschrijving = string.Empty;
                revitCategory = string.Empty;
                DhGeGeometrie geom = null;
                // Each property goes to exactly one place. The instance name becomes the
                // description, the Revit category item sets the category, and the geometry item is
                // prepared for Revit. Every other property is added to the shared list with the
                // parameter kind that ParameterMappingProvider gives for its name.
                foreach (DhEigenschap de in eigenschappen)
                {
                    if (de.Naam == BerichtenGenerator.InstantieNaamItem)
                        omschrijving = de.Waarde.ToString();
                    else if (de.Naam == BerichtenGenerator.RevitCategoryItemNaam)
                        revitCategory = de.Waarde.ToString();
                    else if (de.Naam == BerichtenGenerator.GeometrieItemNaam)
                    {
                        geom = de.Waarde as DhGeGeometrie;
                        bool centreerOmOorsprong = true;
                        // The geometry is centred on the origin so the family's own origin lies
                        // inside the shape. The placement transform below moves it back into
                        // position. The values 6, 3 and 0 match the coarse, medium and fine scales
                        // set on the converter.
                        DhBerichtOnderschepper.VoorbereidingDhgNaarRevit(geom, centreerOmOorsprong, false, 6, 3, 0);
                    }
                    else
                    {
                        ParameterMappingProvider provider = new ParameterMappingProvider();
                        ParameterSoort soort = provider.GeefParameterSoort(de.Naam);
                        string formule = string.Empty;
                        EigenschapDh propBR = new EigenschapDh(de.Naam, de.Waardetype, de.Waarde, null, false, soort, true, formule, false);
                        converteer.BCBEigenschappen.Eigenschappen.Add(propBR);
                    }
                }
                Converteerder.VulConverteerVanuitBCBEigenschappen(code.Substring(2), SubCategoryNaam, converteer.BCBEigenschappen);
                Converteerder.NlSfbCode = element.Laag.Naam;
                Converteerder.Forceer = false;
                Converteerder.Geometrie = geom;
                Converteerder.BcbGeometrie = geom;
                Converteerder.PlaatsingsLaag = string.Empty;
                Converteerder.CoarseSchaal = 6;
                Converteerder.MediumSchaal = 3;
                Converteerder.FineSchaal = 0;
                Converteerder.VulMateriaalOverride = false;
                Converteerder.ParentFamilyDocument = mProjDoc;


                // The family is named after the BCB description unless the converter already has
                // an RFA file name. In that case the name is that file name without folder or
                // extension, for example "Kast.rfa" becomes "Kast".
                string FamilyNaam = omschrijving;
                if (Converteerder.RevitRfaName != "")
                {
                    FamilyNaam = Path.GetFileNameWithoutExtension(Converteerder.RevitRfaName);
                }

                var toegekendeFamilyName = string.Empty;

                DhRvFamEigenschappen BCBFamilyEigenschap = Converteerder.BCBFamilyEigenschappen[code.Substring(2)];
                Converteerder.CategoryName = converteer.geefCategoryName(BCBFamilyEigenschap);
                Converteerder.SubCategoryName = converteer.geefSubCategoryName(BCBFamilyEigenschap);
                string familyTypeNaam = Converteerder.FamilyTypeNaam;
                // GeefUniekeFamilyNaam can change both the family name and the type name through
                // its ref parameters. The adjusted type name is therefore copied back into the
                // converter before the family is built.
                Converteerder.FamilyNaam = converteer.GeefUniekeFamilyNaam(vuldoc, ref FamilyNaam, ref familyTypeNaam, code.Substring(2), DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.nieuw, Converteerder.NlSfbCode, toegekendeFamilyName, Converteerder.GebruikBCBRfaUitStorage, Converteerder.GebruikRfaBasis, String.Empty, Converteerder.CategoryName, false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.onbepaald, "", false, null, "");
                Converteerder.FamilyTypeNaam = familyTypeNaam;
                var Conversie = Converteerder.MaakNieuweFamily(mProjDoc, Converteerder.FamilyNaam, Converteerder.FamilyTypeNaam, null, null);

                // Only a successful conversion that produced a new family is placed. An existing
                // or failed conversion places nothing and stores nothing.
                if (Conversie.ConversieGelukt && Conversie.type == ConversieResultaatType.isNieuw)
                {
                    Autodesk.Revit.DB.FamilySymbol Symbol = Conversie.FamilySymbol;
                    Autodesk.Revit.DB.Family Family = Symbol.Family;
                    // LoadFamilySymbol replaces Symbol with the symbol loaded into the parent
                    // document. A symbol must be active before instances of it can be created.
                    if (Converteerder.ParentFamilyDocument.LoadFamilySymbol(Converteerder.FileName, Converteerder.FamilyNaam, new ZenneZo.Utils.myLoadOptions(), out Symbol) && Symbol != null && !Symbol.IsActive)
                    {
                        Symbol.Activate();
                    }

                    FamilyInstance instance = null;
                    if (Symbol != null && Symbol.IsActive)
                    {
                        StructuralType st = StructuralType.NonStructural;

                        // The combined transform's columns are the local x, y and z axes followed
                        // by the origin. The rotation about Z is taken from the x axis alone: an x
                        // axis of (0,1,0) gives Atan2(1,0) = π/2, a quarter turn.
                        DhGePunten extractedPunten = (element.Transformatie * element.NaarGlobaal).GeefKolommen();
                        var rot_transformatie = new DhGeTransformatie(extractedPunten[0], extractedPunten[1], extractedPunten[2], new DhGePunt());
                        var RotationAngle = Math.Atan2(extractedPunten[0].y, extractedPunten[0].x);

                        var pntBoven = DHGToRevit.NaarXYZ(extractedPunten[3]);
                        // With height information the Z value is the reference height plus the
                        // element's own z, not the transformed origin's z.
                        if (element.HoogteInfo != null)
                            pntBoven = new XYZ(pntBoven.X, pntBoven.Y, GeoConv.ToRevitLenUnits(element.HoogteInfo.ReferentieHoogte + element.Punt.z));

                        var pnt = pntBoven;
                        Plane PlaneToMirror = null;
                        // For a mirrored transform the instance is first created at the origin.
                        // The mirror plane passes through the origin and contains both Z and the
                        // x-axis direction, so mirroring the instance keeps it at the origin.
                        if (rot_transformatie.IsSpiegeling())
                        {
                            pnt = new XYZ();
                            PlaneToMirror = Plane.CreateByThreePoints(new XYZ(extractedPunten[0].x, extractedPunten[0].y, 0), XYZ.BasisZ, pnt);
                        }

                        if (Converteerder.ParentFamilyDocument.IsFamilyDocument)
                            instance = Converteerder.ParentFamilyDocument.FamilyCreate.NewFamilyInstance(pnt, Symbol, st);
                        else
                            instance = Converteerder.ParentFamilyDocument.Create.NewFamilyInstance(pnt, Symbol, st);

                        // The rotation axis is vertical through the insertion point, so the
                        // instance turns in place.
                        Autodesk.Revit.DB.Line axis = RevitVersieOndersteuning.createLineBound(null, pnt, pnt + XYZ.BasisZ);
                        Autodesk.Revit.DB.ElementTransformUtils.RotateElement(Converteerder.ParentFamilyDocument, instance.Id, axis, RotationAngle);

                        var id = instance.Id;
                        var id2 = instance.Id;
                        if (PlaneToMirror != null && ElementTransformUtils.CanMirrorElement(mProjDoc, id))
                        {
                            // Records the highest non-type element id before mirroring.
                            // MirrorElement creates a mirrored copy, and the first element created
                            // after that id is taken as the copy once the original is deleted.
                            ElementId maxNotype = new ElementId(new FilteredElementCollector(mProjDoc).WhereElementIsNotElementType().Max(e => Utils.GetIdValue(e.Id)));
                            ElementTransformUtils.MirrorElement(mProjDoc, id, PlaneToMirror);
                            mProjDoc.Delete(id);
                            id2 = GetElementsAfter(maxNotype).FirstElementId();
                            // The mirrored copy still sits at the origin. Moving it by the vector
                            // pntBoven places it at the final position.
                            ElementTransformUtils.MoveElement(Converteerder.ParentFamilyDocument, id2, pntBoven);
                        }

                        // id2 is the unmirrored instance, or the mirrored copy that replaced it.
                        // The data stored for it is the Base64 form of an empty string.
                        if (Utils.GetIdValue(id2) != -1)
                        {
                            ASCIIEncoding encoding = new ASCIIEncoding();
                            string configGridData = string.Empty;
                            byte[] encodedBytes = encoding.GetBytes(configGridData);
                            List<ElementId> ids = new List<ElementId>();
                            ids.Add(id2);
                            ids.Add(Symbol.Family.Id);

                            DhIdData.StoreDataInStorage(mProjDoc, ids, Convert.ToBase64String(encodedBytes), code.Substring(2), string.Empty, null);
                        }
                    }
                }
            }
            else
            {
                // Without a model definition, a copy of the group definition is kept so the
                // original is not altered. Its parent is set so lookups through the copy still
                // reach the same parent.
                DhGe3DModel ModelDefinitie = new DhGe3DModel();
                DhGe3DVormvasteDefinitie groepsdef = element.ZoekModelDefinitie() as DhGe3DVormvasteDefinitie;
                DhGe3DVormvasteDefinitie defKopie = groepsdef.Copy() as DhGe3DVormvasteDefinitie;
                defKopie.Parent = groepsdef.Parent;

                // forceer alleen bekende types
                ModelDefinitie.AddRange(defKopie.Elementen.Where(ele => ele is DhGeMassiefElement || ele is DhGe2DVlakvormigePlaatsing &&
                    (((DhGeModelPlaatsing)(DhGe2DVlakvormigePlaatsing)ele).Code == DhGeCadCode.GatDefinitieCode)));
                // The WUID and the search history are read from the definition of the first 2D
                // fixed-shape placement. Without one, both remain empty strings.
                DhGe2DVormvastePlaatsing gatdef = defKopie.Where(ele => ele is DhGe2DVormvastePlaatsing).FirstOrDefault() as DhGe2DVormvastePlaatsing;
                string wuid = string.Empty;
                string enckel = string.Empty;
                if (gatdef != null)
                {
                    DhGe2DVormvasteDefinitie def = gatdef.ZoekModelDefinitie() as DhGe2DVormvasteDefinitie;
                    wuid = def.GeefInfo("WUID");
                    enckel = def.GeefInfo("ZoekGeschiedenis");
                }

                // Uses the element's global transform: the first three columns form the rotation
                // part and the fourth column is the insertion point.
                DhGePunten extractedPunten2 = element.GlobaleTransformatie.GeefKolommen();
                var rot_transformatie2 = new DhGeTransformatie(extractedPunten2[0], extractedPunten2[1], extractedPunten2[2], new DhGePunt());

                DhGePunt pt = extractedPunten2[3];
                if (element.HoogteInfo != null)
                {
                    pt.z = element.HoogteInfo.ReferentieHoogte + element.Punt.z;
                }
                var pnt = DHGToRevit.NaarXYZ(pt);

                int nlsfb = GeefNlsfb(element);

                // PlaatsFamilyInstance returns the new instance id. The check below treats an id
                // value of -1 as nothing placed.
                var id = PlaatsFamilyInstance(ModelDefinitie, rot_transformatie2, pnt, nlsfb, wuid, false, "");


                var instance = mProjDoc.GetElement(id) as FamilyInstance;

                // plaats toch ook in procesboom
                if (Utils.GetIdValue(id) != -1)
                {
                    //*********************************************
                    // plaats resultaat in objectboom

                    ASCIIEncoding encoding = new ASCIIEncoding();
                    // Unlike the first branch, the stored text here is the search history,
                    // Base64-encoded, and the storage key is the WUID.
                    string configGridData = enckel;
                    byte[] encodedBytes = encoding.GetBytes(configGridData);
                    List<ElementId> ids = new List<ElementId>();
                    ids.Add(id);
                    ids.Add(instance.Symbol.Family.Id);
                    DhIdData.StoreDataInStorage(mProjDoc, ids, Convert.ToBase64String(encodedBytes), wuid, string.Empty, null);
                }
            }
        }

        /// <summary>
        /// Creates a named area in the given area scheme from the outer boundary of a flat
        /// placement. If the scheme name is not found, the scheme named "Rentable" is used instead.
        /// </summary>
        private void PlaatsArea(string areascheme, DhGe2DVlakvormigePlaatsing vlak, string naam)
        {
            var plaatsing = vlak;
            var oppervlak = plaatsing.Oppervlak;
            // The boundary is copied before transforming so the source placement keeps its local
            // coordinates. Both the base plane's transform and the placement's transform are
            // applied to reach global coordinates.
            var transform = (oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * plaatsing.NaarGlobaal;
            var polygoon = (oppervlak.Buitenkant.Copy()) as DhGePolygoon;
            polygoon.Transformeer(transform);
            double offset = 0;
            // The level is chosen from the z of the first boundary point. The returned offset is
            // used only when a new area plan has to be created.
            Autodesk.Revit.DB.Level level = GeefLevel(polygoon.PolylijnPunten[0].z, out offset);

            var areaschemes = (new FilteredElementCollector(mProjDoc)).OfClass(typeof(Autodesk.Revit.DB.AreaScheme)).OfType<Autodesk.Revit.DB.AreaScheme>();
            Autodesk.Revit.DB.AreaScheme sch = areaschemes.FirstOrDefault(a => a.Name == areascheme);
            if (sch == null)
            {
                sch = areaschemes.FirstOrDefault(a => a.Name == "Rentable");
            }

            Autodesk.Revit.DB.ViewPlan viewplan = null;
            var viewplans = (new FilteredElementCollector(mProjDoc)).OfClass(typeof(Autodesk.Revit.DB.ViewPlan)).OfType<Autodesk.Revit.DB.ViewPlan>();
            // The first area plan on the scheme at this outline's level is reused. A new plan is
            // only created on this outline's level when none exists.
            foreach (var vp in viewplans)
            {
                if ((vp.AreaScheme != null) && (vp.AreaScheme.Id == sch.Id) && (vp.GenLevel != null) && (vp.GenLevel.Id == level.Id))
                {
                    viewplan = vp;
                    break;
                }
            }
            if (viewplan == null)
            {
                viewplan = Autodesk.Revit.DB.ViewPlan.CreateAreaPlan(mProjDoc, sch.Id, level.Id);
                ZetLevel(viewplan, level, Utils.MToF(offset));
            }

            // Each segment becomes an area boundary line on the plan's sketch plane. Segments that
            // MaakCurve cannot convert are skipped, which can leave the boundary open.
            for (int n = 0; n < polygoon.Count; n++)
            {
                Autodesk.Revit.DB.Curve crv = DhRevitDBBCommon.Annotation.DhRvLines.MaakCurve(mProjDoc, polygoon[n], -1, 0);
                if (crv != null)
                {
                    mProjDoc.Create.NewAreaBoundaryLine(viewplan.SketchPlane, crv, viewplan);
                }
            }
            // The area is seeded at the bounding-box centre moved 400 units down in both x and y,
            // then divided by Utils.Feet to get feet. The seed point must fall inside the closed
            // boundary, or Revit creates an area that is not enclosed.
            Autodesk.Revit.DB.Area newArea = mProjDoc.Create.NewArea(viewplan, new Autodesk.Revit.DB.UV((polygoon.BoundingBox.Midden.x - 400) / Utils.Feet, (polygoon.BoundingBox.Midden.y - 400) / Utils.Feet));
            newArea.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_NAME).Set(naam);
            // The number is cleared so the area has no number.
            newArea.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_NUMBER).Set("");
        }

        /// <summary>
        /// Creates a named room on the level found from the first boundary point, seeded at the
        /// centre of the boundary's bounding box.
        /// </summary>
        private void PlaatsRoom(DhGe2DVlakvormigePlaatsing vlak, string naam)
        {
            var plaatsing = vlak;
            var oppervlak = plaatsing.Oppervlak;
            var transform = (oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * plaatsing.NaarGlobaal;
            var polygoon = (oppervlak.Buitenkant.Copy()) as DhGePolygoon;
            polygoon.Transformeer(transform);
            double offset = 0;
            Autodesk.Revit.DB.Level level = GeefLevel(polygoon.PolylijnPunten[0].z, out offset);

            // Dividing by 304.8, the number of millimetres in a foot, treats the polygon
            // coordinates as millimetres and converts them to Revit's internal feet.
            Autodesk.Revit.DB.Architecture.Room room = mProjDoc.Create.NewRoom(level, new Autodesk.Revit.DB.UV((polygoon.BoundingBox.Midden.x / 304.8), (polygoon.BoundingBox.Midden.y / 304.8)));
            // The room is then given its level and an offset in feet, converted from metres by
            // Utils.MToF.
            ZetLevel(room, level, Utils.MToF(offset));
            room.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_NAME).Set(naam);
            room.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.ROOM_NUMBER).Set("");

        }

        /// <summary>
        /// Requests a WUID's properties from BCB without the non-editable ones. Returns the
        /// description and Revit category and puts all other properties in the shared static list,
        /// replacing what it held before. There is no geometry branch here, so a geometry item is
        /// also added to that list.
        /// </summary>
        public static void LeesParameters(string wuid, out string omschrijving, out string revitCategory)
        {
            DhBerichtOnderschepper.EigenschappenVerzoekNaarBCB(wuid, out List<DhEigenschap> eigenschappen, false);
            converteer.BCBEigenschappen = new EigenschapVanDh();
            converteer.BCBEigenschappen.LeesEigenschappen();
            omschrijving = string.Empty;
            revitCategory = string.Empty;
            foreach (DhEigenschap de in eigenschappen)
            {
                if (de.Naam == BerichtenGenerator.InstantieNaamItem)
                    omschrijving = de.Waarde.ToString();
                else if (de.Naam == BerichtenGenerator.RevitCategoryItemNaam)
                    revitCategory = de.Waarde.ToString();
                else
                {
                    ParameterMappingProvider provider = new ParameterMappingProvider();
                    ParameterSoort soort = provider.GeefParameterSoort(de.Naam);
                    string formule = string.Empty;
                    EigenschapDh propBR = new EigenschapDh(de.Naam, de.Waardetype, de.Waarde, null, false, soort, true, formule, false);
                    converteer.BCBEigenschappen.Eigenschappen.Add(propBR);
                }
            }
        }

        /// <summary>
        /// Comparison for sorting segments from longest to shortest. It returns -1 when s1 is
        /// longer, so s1 sorts first, and 0 when the lengths are exactly equal.
        /// </summary>
        private static int SegmentLengteCompare(DhGeSegment s1, DhGeSegment s2)
        {
            if (s1.Lengte() == s2.Lengte())
                return 0;
            else if (s1.Lengte() > s2.Lengte())
                return -1;
            else return 1;
        }

        /// <summary>
        /// Reads the NL-SfB number from the layer name as the first two characters of the second
        /// space-separated word. For "X 21.1 wand" this gives 21. A single-word name or an
        /// unparsable prefix gives 0. The second word must have at least two characters.
        /// </summary>
        private int GeefNlsfb(DhGeElement element)
        {
            string[] split = element.Laag.Naam.Split(' ');
            int nlsfb = 0;
            if (split.Length > 1)
            {
                int.TryParse(split[1].Substring(0, 2), out nlsfb);
            }
            return nlsfb;
        }

        /// <summary>
        /// Builds an opening family of the given width and height from the "BCB Gat.rft" template,
        /// loads it and hosts one instance in the wall at the insertion point. Returns the family
        /// type, or null if the block below is skipped.
        /// </summary>
        private Autodesk.Revit.DB.FamilySymbol MaakEnPlaatsWandOpening(Document doc, DhGePunt invoegpunt, DhGeRichting dir,
            double breedte, double hoogte, bool Spiegel, int nlsfb, string wuid, int nr)
        {

            string omschrijving = string.Empty;
            string revitCategory = string.Empty;
            // Fills the shared static property list for this WUID. The description becomes the
            // base for the family and type name.
            LeesParameters(wuid, out omschrijving, out revitCategory);

            String template = @"BCB Gat.rft";

            Autodesk.Revit.DB.Family family = null;
            if (family == null)
            {
                var familyName = omschrijving;
                string originalType = familyName;
                // The returned unique name is used as the type name and as the name of the
                // temporary RFA file.
                var templateDefaultTypeName = converteer.GeefUniekeFamilyNaam(mProjDoc, ref omschrijving, ref originalType, wuid,
                    DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.nieuw, nlsfb.ToString("00"), string.Empty, false, false, "", revitCategory, false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.onbepaald, "", false, null, "");


                String revitVersie = mProjDoc.Application.VersionNumber;
                // The template folder depends on the running Revit version, for example
                // ...\Revit\<version>\Family Templates\.
                String familyTemplateDir = LorsaLin.DhConfiguratie.GeefDigiHuisPad()
                        + @"\Revit\" + revitVersie + @"\Family Templates\";
                String familyTemplatePath = Path.Combine(familyTemplateDir, template);

                Autodesk.Revit.DB.Document familyDocument = mApplication.NewFamilyDocument(Path.Combine(familyTemplateDir, template));

                if (familyDocument == null)
                    throw new Exception("Template " + familyTemplatePath + " kan niet worden geopend!");

                // The family document needs its own transaction. The project document edits later
                // in this method rely on the caller's transaction.
                Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(familyDocument, "BCB: Zet Cut with Voids parameter");

                trans.Start();

                Autodesk.Revit.DB.FamilyManager familyManager = familyDocument.FamilyManager;
                // Templates that already have a current type get it renamed. Otherwise a type with
                // the unique name is created.
                if (familyManager.CurrentType != null)
                    familyManager.RenameCurrentType(templateDefaultTypeName);
                else
                    familyManager.NewType(templateDefaultTypeName);

                Autodesk.Revit.DB.FamilyParameter hrPar = familyManager.get_Parameter("Height");
                if (hrPar != null)
                {
                    // Height and width are divided by Utils.Feet to get feet, and each is set only
                    // if the template has that parameter.
                    familyManager.Set(hrPar, hoogte / Utils.Feet);
                }
                Autodesk.Revit.DB.FamilyParameter wrPar = familyManager.get_Parameter("Width");
                if (wrPar != null)
                {
                    familyManager.Set(wrPar, breedte / Utils.Feet);
                }

                trans.Commit();

                // The family is saved to the temp folder, overwriting any file of the same name,
                // so that LoadFamily can load it from disk.
                string saveFileName = Path.Combine(Path.GetTempPath(), templateDefaultTypeName + ".rfa");

                Autodesk.Revit.DB.SaveAsOptions saveOptions = new Autodesk.Revit.DB.SaveAsOptions();
                saveOptions.OverwriteExistingFile = true;

                familyDocument.SaveAs(saveFileName, saveOptions);
                familyDocument.Close(false);

                mProjDoc.LoadFamily(saveFileName, new ZenneZo.Utils.myLoadOptions(), out family);

                Autodesk.Revit.DB.FamilySymbol familytype = null;
                // Only the first type of the loaded family is taken.
                foreach (ElementId symbolId in family.GetFamilySymbolIds())
                {
                    familytype = mProjDoc.GetElement(symbolId) as Autodesk.Revit.DB.FamilySymbol;
                    break;
                }

                try
                {
                    // The temporary file is no longer needed once the family is loaded. A failed
                    // delete is caught and ignored.
                    System.IO.File.Delete(saveFileName);
                }
                catch (Exception e)
                {
                    e.ToString();
                }

                // plaats familytype op de wand:
                if (!familytype.IsActive)
                {
                    // Regenerating after activation makes the activated type usable for the
                    // instance placed next.
                    familytype.Activate();
                    mProjDoc.Regenerate();
                }

                XYZ pnt = DHGToRevit.NaarXYZ(invoegpunt);

                // Finds the first wall whose bounding box contains the insertion point within a
                // tolerance of 1.0 / Utils.Feet.
                BoundingBoxContainsPointFilter bbfilter = new BoundingBoxContainsPointFilter(pnt, 1.0 / Utils.Feet);

                ElementClassFilter classFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Wall));
                LogicalAndFilter filter = new LogicalAndFilter(bbfilter, classFilter);
                var curve = (new FilteredElementCollector(mProjDoc)).WherePasses(filter).FirstOrDefault() as Autodesk.Revit.DB.Wall;
                // Check if point can be inserted in a wall
                if (curve != null)
                {
                    Autodesk.Revit.DB.Structure.StructuralType st = Autodesk.Revit.DB.Structure.StructuralType.NonStructural;

                    // The hosted instance is created on the wall's own level.
                    var level = RevitVersieOndersteuning.getLevelOfElement(curve);
                    var hst = curve.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED);
                    if (hst != null)
                        hst.AsDouble();

                    // Creating the instance with the wall as host lets the opening cut that wall.
                    var id = mProjDoc.Create.NewFamilyInstance(pnt, familytype, curve, level, st).Id;
                    var instance = mProjDoc.GetElement(id) as FamilyInstance;

                    // Marks are numbered by nr, for example "Opening-3".
                    instance.get_Parameter("Mark").Set("Opening-" + nr.ToString());

                    // The wall's location curve is cast to a Line, so only straight walls give a
                    // direction here.
                    Autodesk.Revit.DB.XYZ wvsl = ((curve.Location as Autodesk.Revit.DB.LocationCurve).Curve as Autodesk.Revit.DB.Line).Direction;

                    DhGeRichting wzl = new DhGeRichting(wvsl.X, wvsl.Y, wvsl.Z);

                    // An opening facing against the wall's direction is flipped. If Spiegel is set
                    // and flipping is allowed it is flipped again, so both conditions together
                    // leave the hand unchanged.
                    if (dir.Equals(-wzl))
                    {
                        instance.flipHand();
                    }
                    if (Spiegel && instance.CanFlipHand)
                    {
                        instance.flipHand();
                    }
                }
                else
                {
                    wuid = "gat";
                    // When no wall contains the point, only an error is logged. The family type is
                    // still loaded and returned, but no instance is placed.
                    mErrorLog.Add("Wand niet gevonden bij plaatsen van deur met WUID: " + wuid);
                }
                return familytype;
            }
            return null;
        }
    }
}

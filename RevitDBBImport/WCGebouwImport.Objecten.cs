/*
 * Places imported building objects, outlines and wall openings into the active Revit document.
 * PlaatsWuidObject chooses between two paths: an object with a model definition gets its
 * properties and geometry from the BCB message service, becomes a family through converteer and is
 * placed, rotated or mirrored. Any other object is built as a custom family from its solid parts.
 * PlaatsArea and PlaatsRoom turn a flat outline into an area or a room on the matching level.
 * LeesParameters fills the static converteer.BCBEigenschappen, which MaakEnPlaatsWandOpening reads
 * before it builds a hole family from a template and hosts it in the wall found at the insertion
 * point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using CYMELIA;
using AlroVik;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Application = Autodesk.Revit.ApplicationServices.Application;
using System.Text;
using ZenneZo;
using DhRevitDBBCommon.Family;
using DhBerichtenService;
using SolbeDex;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Annotation;
using DhGeometrie;
using LorsaLin;

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        private void PlaatsWuidObject(string SubCategoryNaam, DhGe3DVormvastePlaatsing element)
        {
            // The project library path is set only once; later calls reuse the stored directory,
            // and CreateDirectory does nothing if it already exists.
            if (string.IsNullOrEmpty(ProjectUtils.projDir))
                ProjectUtils.zetProjectbibPad(this.mProjDoc);

            Directory.CreateDirectory(ProjectUtils.projDir);

            DhGe3DVormvastePlaatsing plaatsing = element as DhGe3DVormvastePlaatsing;
            string Naam = plaatsing.Code;

            // A code with a model definition takes the catalogue path through converteer; any
            // other code takes the custom-object path in the else branch.
            if (mGeom.ModelDefinities[Naam] != null)
            {
                //Maak Wuid object op basis van model definitie
                string Instantie = string.Empty;
                string RevitCategoryItem = string.Empty;

                // The wuid is the code without its first two characters; Substring throws when the
                // code is shorter than two characters.
                string wuid = Naam.Substring(2);
                Document ProjectProgramDocument = null;
                // Another open project document with an active view is preferred as the target for
                // unique family names; mProjDoc is the fallback only when it is itself a project,
                // so the value stays null for a family document with no other project open.
                foreach (Document doc in mProjDoc.Application.Documents)
                {
                    if (doc != mProjDoc && doc.IsFamilyDocument == false && doc.ActiveView != null)
                    {
                        ProjectProgramDocument = doc;
                        break;
                    }
                }
                if (mProjDoc.IsFamilyDocument == false && ProjectProgramDocument == null)
                    ProjectProgramDocument = mProjDoc;

                converteer conv = new converteer(ProjectProgramDocument, "");
                bool REJClearLog = true;
                List<DhEigenschap> EigenschappenDieDeBCBAttributesOverschrijven;
                // The property request clears the message log (last argument true); the returned
                // list then decides the instance name, the category, the geometry and the extra
                // parameters.
                DhBerichtOnderschepper.EigenschappenVerzoekNaarBCB(wuid, out EigenschappenDieDeBCBAttributesOverschrijven, REJClearLog);
                // converteer.BCBEigenschappen is static shared state, so each call replaces the
                // properties gathered by any earlier call.
                converteer.BCBEigenschappen = new EigenschapVanDh();
                converteer.BCBEigenschappen.LeesEigenschappen();

                Instantie = string.Empty;
                RevitCategoryItem = string.Empty;
                DhGeGeometrie GeometrieConstruct = null;

                // Each property fills exactly one slot: the instance name, the Revit category, the
                // geometry, or otherwise a parameter entry added to the shared property list.
                foreach (DhEigenschap eigenschap in EigenschappenDieDeBCBAttributesOverschrijven)
                {
                    if (eigenschap.Naam == BerichtenGenerator.InstantieNaamItem)
                        Instantie = eigenschap.Waarde.ToString();
                    else

                    if (eigenschap.Naam == BerichtenGenerator.RevitCategoryItemNaam)
                        RevitCategoryItem = eigenschap.Waarde.ToString();

                    else

                    if (eigenschap.Naam == BerichtenGenerator.GeometrieItemNaam)
                    {
                        GeometrieConstruct = eigenschap.Waarde as DhGeGeometrie;
                        // The geometry is prepared with coarse, medium and fine scales 6, 3 and 0,
                        // the same values later set on conv.
                        DhBerichtOnderschepper.VoorbereidingDhgNaarRevit(GeometrieConstruct, true, false, 
                            CoarseSchaal:6, MediumSchaal:3, FineSchaal:0);
                    }
                    else
                    {
                        ParameterSoort parameterSoort = new ParameterMappingProvider().GeefParameterSoort(eigenschap.Naam);
                        string LiggendeHelling = string.Empty;
                        EigenschapDh userEigenschap = new EigenschapDh(eigenschap.Naam, eigenschap.Waardetype,
                            eigenschap.Waarde, null, false, parameterSoort, true, LiggendeHelling);
                        converteer.BCBEigenschappen.Eigenschappen.Add(userEigenschap);
                    }
                }

                // Only after the loop is the converter filled, so every property collected above
                // is taken into account.
                conv.VulConverteerVanuitBCBEigenschappen(wuid, SubCategoryNaam, converteer.BCBEigenschappen);

                conv.NlSfbCode = element.Laag.Naam;

                conv.Forceer = false;
                conv.Geometrie = GeometrieConstruct;
                conv.BcbGeometrie = GeometrieConstruct;
                conv.PlaatsingsLaag = string.Empty;

                conv.CoarseSchaal = 6;
                conv.MediumSchaal = 3;
                conv.FineSchaal = 0;
                conv.VulMateriaalOverride = false;

                // ParentFamilyDocument is mProjDoc, so the later calls on either document act on
                // the same one.
                conv.ParentFamilyDocument = mProjDoc;

                // The instance name is the base for the family name unless the converter already
                // has an rfa file name; in that case the file name without extension is used.
                string familyInstanceDefinitieNaamBasis = Instantie;
                if (conv.RevitRfaName != "")
                    familyInstanceDefinitieNaamBasis = Path.GetFileNameWithoutExtension(conv.RevitRfaName);
                string sfQuery = string.Empty;

                DhRvFamEigenschappen eigenschappen = conv.BCBFamilyEigenschappen[wuid];

                conv.CategoryName = converteer.geefCategoryName(eigenschappen);
                conv.SubCategoryName = converteer.geefSubCategoryName(eigenschappen);


                string revitFamilyTypeNaam = conv.FamilyTypeNaam;
                bool forceeerNietHergebruik = false;

                // GeefUniekeFamilyNaam may change both ref arguments, so the possibly adjusted
                // type name is written back to conv on the next line.
                conv.FamilyNaam = converteer.GeefUniekeFamilyNaam(ProjectProgramDocument, 
                    ref familyInstanceDefinitieNaamBasis, ref revitFamilyTypeNaam, wuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eFamilyUitCatalogus,
                    conv.NlSfbCode, sfQuery, conv.GebruikBCBRfaUitStorage, conv.GebruikRfaBasis, "", conv.CategoryName, false, forceeerNietHergebruik);
                conv.FamilyTypeNaam = revitFamilyTypeNaam;

                ConversieResultaat resultaat = conv.MaakNieuweFamily(mProjDoc, conv.FamilyNaam, conv.FamilyTypeNaam, null, null);
                // Placement only continues when the result is a family type; any other successful
                // result creates nothing here.
                if (resultaat.ConversieGelukt &&
                    resultaat.type == ConversieResultaat.ResultaatType.FamilySymbol)
                {
                    FamilySymbol fs = resultaat.FamilySymbol;
                    Family family = resultaat.FamilySymbol.Family;

                    // The out argument replaces fs with the symbol loaded into the target
                    // document, and that symbol is activated so an instance can be placed.
                    if (conv.ParentFamilyDocument.LoadFamilySymbol(conv.FileName, conv.FamilyNaam, new Utils.myLoadOptions(), out fs))
                    {
                        if (fs != null)
                        {
                            if (fs.IsActive == false)
                                fs.Activate();
                        }
                    }


                    FamilyInstance fi = null;
                    if (fs != null)
                    {
                        if (fs.IsActive)
                        {
                            Autodesk.Revit.DB.Structure.StructuralType structuralType = Autodesk.Revit.DB.Structure.StructuralType.NonStructural;  // Non-structural family instance.

                            // The first three columns of the combined transform are the axes and
                            // the fourth is the translation; the axes alone form a transform that
                            // only tests for mirroring.
                            DhGePunten mKolommenCse = (element.Transformatie * element.NaarGlobaal).GeefKolommen();
                            DhGeTransformatie cseTransformatie = new DhGeTransformatie(mKolommenCse[0], mKolommenCse[1], mKolommenCse[2], new DhGePunt(0, 0, 0));

                            // The rotation is the angle of the local x-axis in plan, for example
                            // an x column of (0, 1) gives π/2.
                            double d_cse_angle = Math.Atan2(mKolommenCse[0].y, mKolommenCse[0].x);

                            XYZ xyzPlacementVectorCse = DHGToRevit.NaarXYZ(mKolommenCse[3]);
                            if (element.HoogteInfo != null)
                            {
                                // With height info, z becomes the reference height plus the
                                // point's own z, converted to Revit length units, while x and y
                                // stay as placed.
                                xyzPlacementVectorCse = new XYZ(xyzPlacementVectorCse.X, xyzPlacementVectorCse.Y,
                                    GeoConv.ToRevitLenUnits(element.HoogteInfo.ReferentieHoogte + element.Punt.z));
                            }

                            XYZ xyzAxisPointBegin = xyzPlacementVectorCse;
                            Plane mirAndRotPlane = null;
                            // For a mirrored placement the instance starts at the origin, and the
                            // plane through the origin holds the Z axis and the local x direction,
                            // so mirroring happens about a vertical plane before the copy is moved
                            // into place.
                            if (cseTransformatie.IsSpiegeling())
                            {
                                xyzAxisPointBegin = new XYZ(0, 0, 0);
                                mirAndRotPlane = Plane.CreateByThreePoints(new XYZ(mKolommenCse[0].x, mKolommenCse[0].y, 0), XYZ.BasisZ, xyzAxisPointBegin);
                            }

                            if (conv.ParentFamilyDocument.IsFamilyDocument)
                                fi = conv.ParentFamilyDocument.FamilyCreate.NewFamilyInstance(xyzAxisPointBegin, fs, structuralType);
                            else
                                fi = conv.ParentFamilyDocument.Create.NewFamilyInstance(xyzAxisPointBegin, fs, structuralType);

                            // The rotation turns about a vertical axis through the insertion
                            // point, which is either the placement point or the origin in the
                            // mirrored case.
                            Line line2 = RevitVersieOndersteuning.createLineBound(null, xyzAxisPointBegin, xyzAxisPointBegin + XYZ.BasisZ);
                            ElementTransformUtils.RotateElement(conv.ParentFamilyDocument, fi.Id, line2, d_cse_angle);

                            ElementId id = fi.Id;
                            ElementId id2 = fi.Id;

                            if (mirAndRotPlane != null)
                            {
                                if (ElementTransformUtils.CanMirrorElement(mProjDoc, id))
                                {
                                    // The highest element id before mirroring is recorded;
                                    // MirrorElement makes a mirrored copy, so the original is
                                    // deleted and the first element GetElementsAfter returns past
                                    // that id is taken as the copy.
                                    var maxId = new ElementId(new FilteredElementCollector(mProjDoc).WhereElementIsNotElementType().Max(e => e.Id.GetIdValue()));
                                    ElementTransformUtils.MirrorElement(mProjDoc, id, mirAndRotPlane);
                                    mProjDoc.Delete(id);

                                    id2 = GetElementsAfter(maxId).FirstElementId();
                                    // Only the mirrored copy is moved by the placement vector,
                                    // because in this case it was built at the origin.
                                    ElementTransformUtils.MoveElement(conv.ParentFamilyDocument, id2, xyzPlacementVectorCse);
                                }
                            }

                            // The instance id and its family id are linked to the wuid in storage
                            // together with a Base64 payload.
                            if (id2.GetIdValue() != -1)
                            {
                                ASCIIEncoding asci = new ASCIIEncoding();
                                string revitIntData = string.Empty;
                                byte[] myBytes = asci.GetBytes(revitIntData);

                                List<ElementId> objs = new List<ElementId>();
                                objs.Add(id2);
                                objs.Add(fs.Family.Id);

                                DhIdData.StoreDataInStorage(mProjDoc, objs, Convert.ToBase64String(myBytes),
                                    wuid, "");
                            }
                        }
                    }
                }
            }
            else
            {
                //Object op maat
                DhGe3DModel model = new DhGe3DModel();
                // The definition is copied and the copy gets the parent of the original; only
                // solid elements and 2D placements whose code is the hole definition code go into
                // the model.
                DhGe3DVormvasteDefinitie mmd = plaatsing.ZoekModelDefinitie() as DhGe3DVormvasteDefinitie;
                DhGe3DVormvasteDefinitie mData = mmd.Copy() as DhGe3DVormvasteDefinitie;
                mData.Parent = mmd.Parent;
                model.AddRange(mData.Elementen.Where(ele => ele is DhGeMassiefElement || (ele is DhGe2DVlakvormigePlaatsing 
                    && ((DhGe2DVlakvormigePlaatsing)ele).Code == DhGeCadCode.GatDefinitieCode)));

                //In het model bevind zich wellicht een gat object met informatie, zoek dit object op en sla de informatie
                //op in de instantie van de op maat plaatsing

                var vlakPlaatsingGat = mData.Where(ele => ele is DhGe2DVormvastePlaatsing).FirstOrDefault() as DhGe2DVormvastePlaatsing;
                string WUID = string.Empty;
                string nlsfbCode = string.Empty;
                if (vlakPlaatsingGat != null)
                {
                    // The hole's definition supplies the WUID, and its search history info is
                    // stored later as the payload.
                    DhGe2DVormvasteDefinitie mmGat = vlakPlaatsingGat.ZoekModelDefinitie() as DhGe2DVormvasteDefinitie;
                    WUID = mmGat.GeefInfo("WUID");
                    nlsfbCode = mmGat.GeefInfo("ZoekGeschiedenis");
                }

                // The columns of the global transform give the axes and, in the fourth column, the
                // placement point; height info overrides z as on the catalogue path.
                DhGePunten cols = element.GlobaleTransformatie.GeefKolommen();
                DhGeTransformatie plaatsingsTransForm = new DhGeTransformatie(cols[0], cols[1], cols[2], new DhGePunt(0, 0, 0));
                DhGePunt placementPoint = cols[3];

                if (element.HoogteInfo != null)
                {
                    placementPoint.z = element.HoogteInfo.ReferentieHoogte + element.Punt.z;
                }
                XYZ xyz = DHGToRevit.NaarXYZ(placementPoint);

                int nlsfb = GeefNlsfb(element);
                var plaatsing1 = PlaatsFamilyInstance(model, plaatsingsTransForm, xyz, nlsfb, WUID, false, "");

                var fi = this.mProjDoc.GetElement(plaatsing1) as FamilyInstance;


                // -1 marks a failed placement; otherwise the search history bytes are saved
                // Base64-encoded with the instance and its family.
                if (plaatsing1.GetIdValue() != -1)
                {
                    byte[] myBytes = new ASCIIEncoding().GetBytes(nlsfbCode);

                    List<ElementId> objs = new List<ElementId>();
                    objs.Add(plaatsing1);
                    objs.Add(fi.Symbol.Family.Id);

                    DhIdData.StoreDataInStorage(mProjDoc, objs, Convert.ToBase64String(myBytes),
                        WUID, "");
              }
            }
        }


        private void PlaatsArea(string areascheme, DhGe2DVlakvormigePlaatsing vlak, string naam)
        {
            DhGe2DVlakvormigePlaatsing plaatsing = vlak;
            DhGeOppervlak oppervlak = plaatsing.Oppervlak;

            // The outline is moved to global coordinates through the base plane transform composed
            // with the placement transform; only a copy is transformed.
            DhGeTransformatie transForm = ((oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * plaatsing.NaarGlobaal);

            DhGePolygoon p_copy = oppervlak.Buitenkant.Copy() as DhGePolygoon;
            p_copy.Transformeer(transForm);

            double offsetInMm = 0;
            // The level comes from the z of the first outline point; GeefLevel also returns the
            // offset from that level in millimetres.
            Autodesk.Revit.DB.Level level1 = GeefLevel(p_copy.PolylijnPunten[0].z, out offsetInMm);

            var levels = (new Autodesk.Revit.DB.FilteredElementCollector(mProjDoc).OfClass(typeof(Autodesk.Revit.DB.AreaScheme))).OfType<Autodesk.Revit.DB.AreaScheme>();
            // If the requested area scheme does not exist, the scheme named "Rentable" is used.
            var mAreaScheme = levels.FirstOrDefault(a => a.Name == areascheme);
            if (mAreaScheme == null)
                mAreaScheme = levels.FirstOrDefault(a => a.Name == "Rentable");

            FilteredElementCollector fel = new FilteredElementCollector(mProjDoc);
            IEnumerable<Autodesk.Revit.DB.ViewPlan> f = fel.OfClass(typeof(Autodesk.Revit.DB.ViewPlan)).OfType<Autodesk.Revit.DB.ViewPlan>();

            Autodesk.Revit.DB.ViewPlan v = null;
            // The first area plan using the scheme on this outline's level is reused; a new area
            // plan is created only when none exists.
            foreach (Autodesk.Revit.DB.ViewPlan vp in f.ToArray())
            {
                if (vp.AreaScheme != null)
                {
                    if (vp.AreaScheme.Id == mAreaScheme.Id && vp.GenLevel != null && vp.GenLevel.Id == level1.Id)
                    {
                        v = vp;
                        break;
                    }
                }
            }

            if (v == null)
            {
                v = Autodesk.Revit.DB.ViewPlan.CreateAreaPlan(mProjDoc, mAreaScheme.Id, level1.Id);
                // A new area plan gets its level and the converted offset through ZetLevel.
                ZetLevel((Autodesk.Revit.DB.View)v, level1, Utils.MToF(offsetInMm));
            }

            // Each outline segment becomes an area boundary line in the plan's sketch plane; a
            // segment for which MaakCurve returns null is skipped.
            for (int i = 0; i < p_copy.Count; i++)
            {
                var cl1 = DhRvLines.MaakCurve(mProjDoc, p_copy[i]);
                if (cl1 != null)
                {
                    Autodesk.Revit.DB.AreaBoundaryLine areaBoundaryLine = mProjDoc.Create.NewAreaBoundaryLine(v.SketchPlane, cl1, v);
                }
            }


            // The area point is the bounding box centre shifted by 400 mm in x and y, then
            // converted to feet: a centre of (5000, 3000) mm gives about (15.09, 8.53) ft.
            Autodesk.Revit.DB.Area area = mProjDoc.Create.NewArea(v, new UV((p_copy.BoundingBox.Midden.x - 0.4 * 1000) / Utils.Feet, (p_copy.BoundingBox.Midden.y - 0.4 * 1000) / Utils.Feet));
            area.get_Parameter(BuiltInParameter.ROOM_NAME).Set(naam);
            // The number is set to empty, so only the name given by the caller remains.
            area.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("");
        }

        private void PlaatsRoom(DhGe2DVlakvormigePlaatsing vlak, string naam)
        {
            DhGe2DVlakvormigePlaatsing plaatsing = vlak;
            DhGeOppervlak oppervlak = plaatsing.Oppervlak;

            DhGeTransformatie transForm = ((oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * plaatsing.NaarGlobaal);

            DhGePolygoon p_copy = oppervlak.Buitenkant.Copy() as DhGePolygoon;
            p_copy.Transformeer(transForm);

            double offsetInMm = 0;
            Autodesk.Revit.DB.Level level1 = GeefLevel(p_copy.PolylijnPunten[0].z, out offsetInMm);

            // The room is placed at the bounding box centre; dividing by Utils.Feet (304.8) converts
            // millimetres to feet, for example 3048 mm gives 10 ft.
            Autodesk.Revit.DB.Architecture.Room room1 = mProjDoc.Create.NewRoom(level1, new UV(p_copy.BoundingBox.Midden.x / Utils.Feet, p_copy.BoundingBox.Midden.y / Utils.Feet));
            // The room's level and offset are set the same way as for a new area plan.
            ZetLevel(room1, level1, Utils.MToF(offsetInMm));
            room1.get_Parameter(BuiltInParameter.ROOM_NAME).Set(naam);
            room1.get_Parameter(BuiltInParameter.ROOM_NUMBER).Set("");
        }

        /// <summary>
        /// Asks BCB for the properties of a wuid without clearing the log, returns the instance
        /// name and category, and refills the static converteer.BCBEigenschappen with every other
        /// property.
        /// </summary>
        public static void LeesParameters(string wuid, out string omschrijving, out string revitCategory)
        {
            List<DhEigenschap> EigenschappendieBCBAttributenOverschrijven;
            DhBerichtOnderschepper.EigenschappenVerzoekNaarBCB(wuid, out EigenschappendieBCBAttributenOverschrijven, false);
            converteer.BCBEigenschappen = new EigenschapVanDh();
            converteer.BCBEigenschappen.LeesEigenschappen();

            omschrijving = string.Empty;
            revitCategory = string.Empty;
            foreach (DhEigenschap eigenschap in EigenschappendieBCBAttributenOverschrijven)
            {
                if (eigenschap.Naam == BerichtenGenerator.InstantieNaamItem)
                    omschrijving = eigenschap.Waarde.ToString();
                else if (eigenschap.Naam == BerichtenGenerator.RevitCategoryItemNaam)
                    revitCategory = eigenschap.Waarde.ToString();

                else
                {
                    ParameterSoort parameterSoort = new ParameterMappingProvider().GeefParameterSoort(eigenschap.Naam);
                    string LiggendeHelling = string.Empty;
                    EigenschapDh vorigeEigenschap = new EigenschapDh(eigenschap.Naam, eigenschap.Waardetype,
                        eigenschap.Waarde, null, false, parameterSoort, true, LiggendeHelling);
                    converteer.BCBEigenschappen.Eigenschappen.Add(vorigeEigenschap);
                }

            }
        }
        /// <summary>
        /// Sorts segments from long to short: lengths 3 and 5 return 1, so the 5 segment comes
        /// first; equal lengths return 0.
        /// </summary>
        private static int SegmentLengteCompare(DhGeSegment s1, DhGeSegment s2)
        {
            if (s1.Lengte() == s2.Lengte())
                return 0;
            if (s1.Lengte() > s2.Lengte())
                return -1;
            return 1;
        }

        private int GeefNlsfb(DhGeElement element)
        {
            // The code is the first two characters of the second space-separated word of the layer
            // name, for example "A 21.10" gives 21.
            var codes = element.Laag.Naam.Split(' ');
            int nlsfb = 0;
            if (codes.Length > 1)
                int.TryParse(codes[1].Substring(0, 2), out nlsfb);
            return nlsfb;
        }


        private FamilySymbol MaakEnPlaatsWandOpening(Document doc, DhGePunt invoegpunt, DhGeRichting dir, double breedte, double hoogte, bool Spiegel, int nlsfb, 
            string wuid, int nr)
        {
            string mOmschrijving = string.Empty;
            string mRevitCategory = string.Empty;
            // LeesParameters supplies the description used as the family base name and the
            // category passed to GeefUniekeFamilyNaam.
            LeesParameters(wuid, out mOmschrijving, out mRevitCategory);


            string revitFamilyTypeBasis = "BCB Gat.rft";
            Family family = null;
            if (family == null)
            {
                string mFamilyTypeNaam = mOmschrijving;
                // The NL-SfB number is passed with two digits, for example 5 becomes "05".
                string familyNaam = converteer.GeefUniekeFamilyNaam(this.mProjDoc, ref mOmschrijving, ref mFamilyTypeNaam, wuid, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.eFamilyUitCatalogus, nlsfb.ToString("00"),
                    "", false, false, "", mRevitCategory, false, false);

                string REVITVersie = this.mProjDoc.Application.VersionNumber;
                // The template is read from the configured base path under the folder of the
                // running Revit version number.
                string pad = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + REVITVersie + "\\Family Templates\\";

                string TemplateFileName = Path.Combine(pad, revitFamilyTypeBasis);

                Document famdoc = mApplication.NewFamilyDocument(TemplateFileName);
                
                if (famdoc == null)
                {
                    throw new System.Exception($@"Template {Path.Combine(pad, revitFamilyTypeBasis)} kan niet worden geopend!");
                }

                // Renaming the type and setting Height and Width must run inside a transaction on
                // the family document.
                Transaction createTypeTransaction = new Transaction(famdoc, "BCB: Zet Cut with Voids parameter");
                createTypeTransaction.Start();

                // Get the Family Manager from the family document
                FamilyManager famManager = famdoc.FamilyManager;

                if (famManager.CurrentType != null)
                {
                    famManager.RenameCurrentType(familyNaam);
                }
                else
                {
                    FamilyType newType = famManager.NewType(familyNaam);
                }

                //Zet hoogte
                FamilyParameter hoogtePar = famManager.get_Parameter("Height");
                if (hoogtePar != null)
                    famManager.Set(hoogtePar, hoogte / Utils.Feet);
                FamilyParameter breedtePar = famManager.get_Parameter("Width");
                if (breedtePar != null)
                    famManager.Set(breedtePar, breedte / Utils.Feet);
                createTypeTransaction.Commit();

                // The family is saved to a temp file named after the unique family name,
                // overwriting any existing file, and closed without saving again before it is
                // loaded into the project.
                string fileName = Path.Combine(Path.GetTempPath(), familyNaam + ".rfa");
                SaveAsOptions famOptions = new SaveAsOptions();
                famOptions.OverwriteExistingFile = true;
                famdoc.SaveAs(fileName, famOptions);
                famdoc.Close(false);

                mProjDoc.LoadFamily(fileName, new Utils.myLoadOptions(), out family);

                FamilySymbol fs1 = null;
                // Only the first symbol of the loaded family is used.
                foreach (var mFamilySymbolId in family.GetFamilySymbolIds())
                {
                    fs1 = this.mProjDoc.GetElement(mFamilySymbolId) as FamilySymbol;
                    break;
                }

                try
                {
                    // If the temp file cannot be deleted, the exception is caught and ignored and
                    // placement goes on.
                    File.Delete(fileName);
                }
                catch (Exception e)
                {
                    e.ToString();
                }
                if (fs1.IsActive == false)
                {
                    fs1.Activate();
                    // Regenerating after activation makes the symbol usable for the placement that
                    // follows.
                    mProjDoc.Regenerate();
                }

                XYZ xyz = DHGToRevit.NaarXYZ(invoegpunt);


                // The host wall is the first wall whose bounding box contains the insertion point
                // within a tolerance of 1/304.8 ft, that is 1 mm.
                BoundingBoxContainsPointFilter bbXyz = new BoundingBoxContainsPointFilter(xyz, 1 / Utils.Feet);
                ElementClassFilter classFilterWalls = new ElementClassFilter(typeof(Autodesk.Revit.DB.Wall));
                LogicalAndFilter z = new LogicalAndFilter(bbXyz, classFilterWalls);


                var zz = new FilteredElementCollector(mProjDoc).WherePasses(z).FirstOrDefault();
                Autodesk.Revit.DB.Wall zz1 = zz as Autodesk.Revit.DB.Wall;
                if ((zz1!= null))
                {
                    Level level = RevitVersieOndersteuning.getLevelOfElement(zz1);
                    var paramPos = zz1.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                    double z1 = 0;
                    if (paramPos != null)
                        z1 = paramPos.AsDouble();

                    // The opening is hosted in the wall at the wall's level; its Mark becomes
                    // "Opening-" followed by the number, for example "Opening-3".
                    FamilyInstance fi = mProjDoc.Create.NewFamilyInstance(xyz, fs1, zz1, level, StructuralType.NonStructural) as FamilyInstance;

                    Parameter para1 = fi.get_Parameter("Mark");
                    if (para1 != null)
                        para1.Set("Opening-" + nr.ToString());

                    Line ll = (zz1.Location as LocationCurve).Curve as Line;
                    XYZ wandRichting = ll.Direction;

                    DhGeRichting highLevelRichting = new DhGeRichting(wandRichting.X, wandRichting.Y, wandRichting.Z);
                    // When the requested direction is opposite to the wall line direction the hand
                    // is flipped, and Spiegel flips it once more, so both together leave the
                    // original hand.
                    if (dir.Equals(-highLevelRichting))
                        fi.flipHand();

                    if (Spiegel && fi.CanFlipHand)
                    {
                        fi.flipHand();
                    }
                }
                else
                {
                    wuid = "gat";
                    this.mErrorLog.Add("Wand niet gevonden bij plaatsen van deur met WUID: " + wuid);
                }
                // The symbol is returned even when no wall was found and no instance was placed.
                return fs1;
            }
            return null;
        }

    }

}

/*
 * Places imported building elements in the Revit project document mProjDoc as family instances.
 * PlaatsFamilyInstance turns the transformation's first column into a rotation angle about Z and,
 * when the transformation mirrors, into a vertical mirror plane. It then sends door templates to
 * PlaatsDeurInstance and most frame templates to PlaatsKozijnInstance. Other cases reuse a family
 * for the wuid or build one from a template, import the geometry, save it to a temp file and load
 * it, then place, rotate and possibly mirror the first symbol. PlaatsDeurInstance hosts a door in
 * the wall found at a shifted insertion point and corrects its orientation. Nothing here starts a
 * transaction on mProjDoc, so the caller must have one open.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Linq;
using Autodesk.Revit.Attributes;
using ZenneZo;
using DhRevitDBBCommon.Family;
using LorsaLin;
using System.IO;
using DhGeometrie;
using Autodesk.Revit.DB.Structure;

namespace RevitDBBImport
{
    public partial class WCGebouwImport : IExternalCommand
    {
        #region methodes
        private ElementId PlaatsFamilyInstance(DhGe3DModel teConverterenModel, DhGeTransformatie rotatie, XYZ invoegPunt, int nlsfb, string wuid, bool cutWithVoids, string KozijnMerk = "")
        {
            // An ElementId built from -1 is the "nothing placed" result, returned for an empty
            // model and when no family could be found or built.
            int nullFi = -1;
            if (teConverterenModel.Count == 0) 
                return new ElementId(nullFi);
            // Column 0 is the local X direction in world coordinates; both the rotation angle and
            // the mirror plane are derived from it.
            DhGePunten vector3D = rotatie.GeefKolommen();
            Autodesk.Revit.DB.Plane spiegelVlak = null;
            if (rotatie.IsSpiegeling())
            {
                // Vertical plane through invoegPunt containing the horizontal part of the local X
                // axis and Z; for column (1,0,0) at the origin this is the XZ plane.
                spiegelVlak = Autodesk.Revit.DB.Plane.CreateByThreePoints(
                        invoegPunt + new XYZ(vector3D[0].x, vector3D[0].y, 0), invoegPunt + Autodesk.Revit.DB.XYZ.BasisZ, invoegPunt);
            }
            // Angle of local X in the XY plane, e.g. column (0,1,0) gives π/2; the placed instance
            // is turned by this amount about a vertical axis at the end.
            double radians = System.Math.Atan2(vector3D[0].y, vector3D[0].x);
            KozijnInfo kozijnInfo = null;
            string familyNaam = string.Empty;
            string revitCat = string.Empty;
            LeesParameters(wuid, out familyNaam, out revitCat);
            DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit();
            bericht.RevitCategory = revitCat;
            bericht.PlaatsingsActie = DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.plaats;
            converteer converteerPlacement = new converteer(mProjDoc, string.Empty);
            string templNaam = string.Empty;
            DhGeometrie.DhGeRichtingen assenDummy = new DhGeRichtingen();
            // The conversion typing decides which template is used; its name is then checked
            // case-insensitively for "deur" and "kozijn".
            ZenneZo.DhBCBclassNaarRevit naarREvitCon = new DhBCBclassNaarRevit(converteer.BepaalConversieTyperingFunc(revitCat, familyNaam,
                assenDummy, bericht.PlaatsingsActie, ref templNaam), nlsfb.ToString());
            string uitTemplNaam = naarREvitCon.revitTemplateNaam;
            if (uitTemplNaam.ToLower().Contains("deur")) //converteerplacement zal een standaarddeur maken
            {
                return PlaatsDeurInstance(teConverterenModel, rotatie, invoegPunt, wuid, familyNaam);
            }
            else if (uitTemplNaam.ToLower().Contains("kozijn"))
            {
                // For this one wuid the generic frame template is used and wuid is cleared, so the
                // generic path below runs with an empty wuid and cutWithVoids as passed in.
                if (wuid == "D31FD-3D") //de zetbouw standaard kozijnen, geen parameterdata maar wel altijd snijden volgens standaard bouw
                {
                    uitTemplNaam = "BCB Algemeen Kozijn.rft";
                    wuid = string.Empty;
                }
                else
                {
                    uitTemplNaam = "BCB Kozijn.rft";
                    cutWithVoids = true;
                    // All other frames are always cut with voids; the KozijnInfo bundles position,
                    // angle, transformation, code 31, wuid and mark for PlaatsKozijnInstance.
                    kozijnInfo = new KozijnInfo(invoegPunt, radians, rotatie, 31, wuid, KozijnMerk, cutWithVoids);
                    return PlaatsKozijnInstance(teConverterenModel, wuid, familyNaam, kozijnInfo, converteerPlacement);
                }
            }
            string WUIDomschr = string.Empty;                        
            // The returned name becomes the family type name when a new family is built;
            // familyNaam and WUIDomschr are passed by ref.
            string uniekeName = converteer.GeefUniekeFamilyNaam(mProjDoc, ref familyNaam, ref WUIDomschr, wuid, bericht.PlaatsingsActie, nlsfb.ToString("00"), "", false, false, "", revitCat, false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.enkelLagen);
            Family fa = null;
            try
            {
                fa = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid, bericht.PlaatsingsActie);
            }
            catch(Exception ex)
            {
                // A failing lookup is ignored and leaves fa null, which leads to building a new
                // family.
                ex.ToString();
            }
            if (fa == null)
            {
                // The name is requested again just before the family is built.
                uniekeName = converteer.GeefUniekeFamilyNaam(mProjDoc, ref familyNaam, ref WUIDomschr, wuid, bericht.PlaatsingsActie, nlsfb.ToString("00"), "", false, false, "", revitCat, false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.enkelLagen);
                string version = mProjDoc.Application.VersionNumber;
                // Templates are read from a folder per Revit version, taken from the running
                // application, under DhConfiguratie.GeefDigiHuisPad().
                string prodPath = DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + version + "\\Family Templates\\";
                Document doc = mApplication.NewFamilyDocument(System.IO.Path.Combine(prodPath, uitTemplNaam));
                if (doc == null)
                {
                    throw new System.Exception("Template " + uitTemplNaam + " kon niet worden geopend!");
                }
                // The new family document needs its own transaction; it is committed before the
                // geometry import and the save.
                Transaction koppelTrans = new Transaction(doc, "Koppel parameters");
                koppelTrans.Start();
                // The family then has a type named uniekeName, whether or not the template already
                // had a current type.
                if (doc.FamilyManager.CurrentType != null)
                {
                    doc.FamilyManager.RenameCurrentType(uniekeName);
                }
                else
                {
                    doc.FamilyManager.NewType(uniekeName);
                }
                try
                {                    
                    // Failures while linking parameters are ignored, so the family is still built
                    // without them.
                    converteer.KoppelFamilyParameters(wuid, converteerPlacement, doc, true, "", "", true);
                }
                catch (System.Exception ex)
                {
                    ex.ToString();
                }
                if (cutWithVoids)
                {
                    doc.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALLOW_CUT_WITH_VOIDS).Set(1);
                }
                koppelTrans.Commit();
                ImporteerDhg3Data toRevit = new ImporteerDhg3Data();
                toRevit.CurrentApplication = mApplication;
                // Fixed per-detail-level values passed to the importer.
                toRevit.CoarseSchaal = 6;
                toRevit.MediumSchaal = 4;
                toRevit.FineSchaal = 2;
                toRevit.Nlsfb = nlsfb;
                DhGeometrie.DhGeGeometrie platteGeom = new DhGeometrie.DhGeGeometrie();
                platteGeom.Model3D = teConverterenModel;
                // The class-wide mGeom definitions are merged into the geometry that wraps this
                // model before import.
                platteGeom.MergeDefinities(mGeom);
                Material revitMaterial;
                // Only a successful import saves and loads the family; otherwise fa stays null and
                // the method returns the -1 id.
                if (toRevit.ImportFromGeometrie(platteGeom, doc, out revitMaterial))
                {
                    string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), uniekeName + ".rfa");
                    SaveAsOptions so = new SaveAsOptions();
                    // Overwriting lets a leftover temp file with the same name not block the save.
                    so.OverwriteExistingFile = true;
                    doc.SaveAs(tempPath, so);
                    doc.Close(false);                    
                    // LoadFamily fills fa with the loaded family; the temp file is not needed
                    // after this.
                    mProjDoc.LoadFamily(tempPath, new ZenneZo.Utils.myLoadOptions(), out fa);
                    try
                    {
                        // A failing delete is ignored because the family is already loaded.
                        System.IO.File.Delete(tempPath);
                    }
                    catch(System.Exception ex)
                    {
                        ex.ToString();
                    }
                }
            }
            if (fa == null)
                return new ElementId(nullFi);
            FamilySymbol teGebruikenSymbol = null;
            // Only the first symbol is used; Revit requires a symbol to be active before an
            // instance of it can be placed.
            foreach (ElementId fsid in fa.GetFamilySymbolIds())
            {
                FamilySymbol fs = mProjDoc.GetElement(fsid) as FamilySymbol;
                if (fs != null && !fs.IsActive)
                {
                    fs.Activate();
                }
                teGebruikenSymbol = fs;
                break;
            }
            try
            {
                // When a mark is given it is written to the symbol's DOOR_NUMBER parameter; any
                // failure is swallowed.
                if (teGebruikenSymbol != null && KozijnMerk != "")
                {
                    Autodesk.Revit.DB.Parameter kozijnmarkparam = null;
                    kozijnmarkparam = teGebruikenSymbol.get_Parameter(BuiltInParameter.DOOR_NUMBER);
                    if (kozijnmarkparam != null) kozijnmarkparam.Set(KozijnMerk);
                }
            }
            catch
            {
            }

            // Placed unhosted at invoegPunt, then turned about the vertical line through
            // invoegPunt by radians.
            ElementId id = mProjDoc.Create.NewFamilyInstance(invoegPunt, teGebruikenSymbol, StructuralType.NonStructural).Id;
            Line axis = ZenneZo.RevitVersieOndersteuning.createLineBound(null, invoegPunt, invoegPunt + XYZ.BasisZ);
            ElementTransformUtils.RotateElement(mProjDoc, id, axis, radians);
            if (spiegelVlak != null && ElementTransformUtils.CanMirrorElement(mProjDoc, id))
            {
                // The highest element id before mirroring is kept because mirroring yields a new
                // element; the original is deleted and the first element created after that id
                // becomes the result.
                ElementId verJus = new ElementId(new FilteredElementCollector(mProjDoc).WhereElementIsNotElementType().Max(e => ZenneZo.Utils.GetIdValue(e.Id)));
                ElementTransformUtils.MirrorElement(mProjDoc, id, spiegelVlak);
                mProjDoc.Delete(id);
                id = GetElementsAfter(verJus).FirstElementId();
            }
            return id;
        }

        /// <summary>
        /// The plane normal follows the end points: equal X gives BasisX, else equal Y gives
        /// BasisY, else BasisZ; e.g. (0,0,0)-(0,5,0) gives an X-normal plane through the start that
        /// contains the line.
        /// </summary>
        private SketchPlane NewSketchPlanePaseCurve(Curve line)
        {
            XYZ begin = ZenneZo.RevitVersieOndersteuning.getEndpoint(line, ZenneZo.RevitVersieOndersteuning.Eindpunt.Eerste);
            XYZ end = ZenneZo.RevitVersieOndersteuning.getEndpoint(line, ZenneZo.RevitVersieOndersteuning.Eindpunt.Tweede);
            XYZ normal;
            if (begin.X == end.X) normal = XYZ.BasisX;
            else if (begin.Y == end.Y) normal = XYZ.BasisY;
            else normal = XYZ.BasisZ;
            Autodesk.Revit.DB.Plane plane = ZenneZo.RevitVersieOndersteuning.CreateNewPlane(normal, begin);
            return ZenneZo.RevitVersieOndersteuning.createSketchPlane(mProjDoc, plane);
        }

        /// <summary>
        /// Returns null, not the -1 id, when no host wall is found; the error is then logged in
        /// mErrorLog.
        /// </summary>
        private ElementId PlaatsDeurInstance(DhGe3DModel teConverterenModel, DhGeTransformatie rotatie, XYZ invoegPunt, string wuid, string omschrijving)
        {
            ElementId id = null;
            FamilySymbol fs = null;
            string WUIDomscr = string.Empty;
            // Uses fixed code "32" instead of an nlsfb argument.
            string finApi = converteer.GeefUniekeFamilyNaam(mProjDoc, ref omschrijving, ref WUIDomscr, wuid,
                    DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.plaats, "32", "", false, false, "", "", false, false, DhRvTemplateFunctionData.HostedPlaatsingsWijze.enkelLagen);
            Family fa = DhBerichtOnderschepper.HaalFamilyUitProjectOpBasisVanWUID(mProjDoc, wuid, DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.plaats);
            if (fa == null)
            {
                DhBerichtenService.DhBerichtPlaatsingNaarRevit bericht = new DhBerichtenService.DhBerichtPlaatsingNaarRevit();
                bericht.Inhoud.Container.Model3D = teConverterenModel;
                bericht.PlaatsingsLaag = "32";
                // Sets a static project directory to the temp path before the converter builds the
                // door with MaakDeur.
                ZenneZo.ProjectUtils.projDir = System.IO.Path.GetTempPath();
                converteer con = new converteer(mProjDoc, finApi);
                con.Bericht = bericht;
                con.NlSfbCode = "32";
                con.Bericht = bericht;
                con.LoggingVoorWoonConnect = con.IModelleer.LoggingVoorRalviTia = true;
                fs = con.MaakDeur();             
                // Converter errors are added to ErrorLog after a header line naming the family and
                // wuid.
                if (con.IModelleer.ErrorLog.Count > 0) //toevoegen loggings van converteerpaneel
                {
                    ErrorLog.Add(string.Format("{0} (WUID: {1})", finApi, wuid));
                    ErrorLog.AddRange(con.IModelleer.ErrorLog);
                }
            }
            else
            {
                foreach (ElementId fsid in fa.GetFamilySymbolIds())
                {
                    fs = mProjDoc.GetElement(fsid) as FamilySymbol;
                    break;
                }
            }
            // fs is assumed non-null here; after activation the document is regenerated before the
            // symbol's bounding box is read.
            if (!fs.IsActive)
            {
                fs.Activate();
                mProjDoc.Regenerate();
            }
            //terugrekenen invoegpunt van de deur met het invoegpunt van de framing
            Autodesk.Revit.DB.BoundingBoxXYZ bb = fs.get_BoundingBox(null);
            // Shifts the insertion point by half the symbol's X width along the transformed X
            // axis; with a rotation turning X onto Y and width 3, the shift is (0,1.5,0).
            DhGePunt versplaatsInvoegPunt = new DhGePunt(((bb.Max.X - bb.Min.X) / 2), 0, 0);
            rotatie.Transformeer(versplaatsInvoegPunt);
            XYZ vector = new XYZ(versplaatsInvoegPunt.x, versplaatsInvoegPunt.y, versplaatsInvoegPunt.z);
            invoegPunt = invoegPunt + vector;
            //waar is de plaatsende wand
            BoundingBoxContainsPointFilter boundingBoxFilter = new BoundingBoxContainsPointFilter(invoegPunt, 1d/ZenneZo.Utils.Feet);
            ElementClassFilter wallFilter = new ElementClassFilter(typeof(Wall));
            LogicalAndFilter andFilter = new LogicalAndFilter(boundingBoxFilter, wallFilter);
            Wall wall = new FilteredElementCollector(mProjDoc).WherePasses(andFilter).FirstOrDefault() as Wall;
            if (wall != null)
            {
                // Hosted in the wall on the wall's level, so the wall decides the initial
                // orientation.
                id = mProjDoc.Create.NewFamilyInstance(invoegPunt, fs, wall, ZenneZo.RevitVersieOndersteuning.getLevelOfElement(wall), StructuralType.NonStructural).Id;
                //check betreft richting draaien
                DhGeometrie.DhGeRichting deurRotation = new DhGeometrie.DhGeRichting(rotatie.GeefKolommen()[0]);
                // Door angle rounded to 6 decimals; used below to remove the rotation from a
                // mirrored transformation.
                double rotnieuw = System.Math.Round(System.Math.Atan2(deurRotation.y, deurRotation.x), 6);
                Curve wandCurve = (wall.Location as LocationCurve).Curve;
                // Wall direction is the normalized tangent of the wall curve at the projection of
                // the insertion point.
                XYZ dirWall = wandCurve.ComputeDerivatives(wandCurve.Project(invoegPunt).Parameter, false).BasisX.Normalize();
                DhGeometrie.DhGeRichting wallRotation = new DhGeometrie.DhGeRichting(dirWall.X, dirWall.Y, dirWall.Z);
                FamilyInstance famInID = mProjDoc.GetElement(id) as FamilyInstance;
                // A door pointing exactly against the wall direction is rotated once, if the
                // instance allows it.
                if (deurRotation.Equals(wallRotation*-1) && famInID.CanRotate)
                {
                    famInID.rotate();
                }
                // For mirrored input the Z rotation is undone; a remaining -X axis flips the hand,
                // otherwise a -Y axis flips the facing.
                if (rotatie.IsSpiegeling())
                { 
                    DhGeometrie.DhGeTransformatie deurRotatieCorr = new DhGeometrie.DhGeTransformatie(rotatie);
                    deurRotatieCorr.RoteerZ(-rotnieuw);
                    if (deurRotatieCorr.GeefKolommen()[0].Equals(-DhGeometrie.DhGeRichting.XAs()) && famInID.CanFlipHand)
                    {
                        famInID.flipHand();
                    }
                    else if (deurRotatieCorr.GeefKolommen()[1].Equals(-DhGeometrie.DhGeRichting.YAs()) && famInID.CanFlipFacing)
                    {
                        famInID.flipFacing();
                    }
                }
            }   
            else
            {
                // No wall near the point: nothing is placed and id stays null.
                mErrorLog.Add("Wand niet gevonden bij plaatsen van deur met WUID: " + wuid);
            }        
            return id;
        }
        #endregion
    }
}

/*
 * Replaces selected Revit elements with new family instances or a new wall type, and stores the
 * incoming message's search history on families, element types and placed instances. The replace
 * methods each run inside a ZenneZo.DBBTransaction: they read location data from the old element,
 * delete it, create the new instance and record the old-to-new id pair with
 * RegistreerVervangenElement. The OpslaanBerichtIn* methods wrap one type id in a list, build a
 * layer-to-WUID dictionary where layers apply, and pass both to
 * OpslaanZoekGeschiedenisInElementen. StructuralMateriaalVastLeggen reads and updates state on the
 * converteer object (MateriaalIsGezet, StrucMaterialNaam, DhgMateriaal), so results depend on
 * earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DhBerichtenService;
using DhDocument;
using ZenneZo;
using DhRevitDBBCommon;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Swaps a curtain wall that has a curtain grid for an instance of fs, placed at the
        /// midpoint of the wall's location curve on the wall's level. Returns false without
        /// changing the model when an argument is null or invalid, or when the element is not such
        /// a curtain wall. OntwerpKozijnHeeftHost reports whether ElementZitInWall found an
        /// enclosing wall, which then becomes the new instance's host.
        /// </summary>
        private static bool VervangCurtainWallVoorWindowDoor(UIDocument uidoc,
            Element ElemSelected, FamilySymbol fs, out bool OntwerpKozijnHeeftHost)
        {
            bool VervangSucces = false;
            // Set before the early return so the out value is always assigned; every early exit
            // reports true.
            OntwerpKozijnHeeftHost = true;
            if (null == uidoc || null == ElemSelected || false == ElemSelected.IsValidObject 
                || null == fs || false == fs.IsValidObject)
            {
                return VervangSucces;
            }
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            Autodesk.Revit.DB.Wall wd = ElemSelected as Autodesk.Revit.DB.Wall;
            if (null != wd && wd.IsValidObject)
            {
                bool IsCurtainWall = wd.WallType.Kind == WallKind.Curtain;
                if (null != wd.CurtainGrid && IsCurtainWall)
                {
                    Autodesk.Revit.DB.LocationCurve wdLC = wd.Location as Autodesk.Revit.DB.LocationCurve;
                    // The two end points of the location curve; their midpoint becomes the
                    // insertion point.
                    XYZ pnt = wdLC.Curve.GetEndPoint(0);
                    XYZ pnt2 = wdLC.Curve.GetEndPoint(1);
                    double elevation = pnt.Z;
                    Element host = null;
                    Autodesk.Revit.DB.Wall wdHost = ZenneZo.Utils.ElementZitInWall(doc, wd.Id);
                    OntwerpKozijnHeeftHost = null != wdHost;
                    // When the base offset parameter has a value, it replaces the Z of both end
                    // points. Example: ends (0,0,3) and (4,0,3) with base offset 1.0 become
                    // (0,0,1) and (4,0,1), giving insertion point (2,0,1).
                    Parameter p = wd.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                    if (null != p && p.HasValue)
                    {
                        elevation = p.AsDouble();
                        pnt = new XYZ(pnt.X, pnt.Y, elevation);
                        pnt2 = new XYZ(pnt2.X, pnt2.Y, elevation);
                    }
                    // Without an enclosing wall, host stays null and the instance is placed on the
                    // level alone.
                    if (OntwerpKozijnHeeftHost)
                    {
                        ElementId hostId = wdHost.Id;
                        if (hostId != null)
                        {
                            host = doc.GetElement(hostId);
                        }
                    }
                    ElementId iLevelIdOnt = wd.LevelId;
                    Autodesk.Revit.DB.Level ont_level = doc.GetElement(iLevelIdOnt) as Autodesk.Revit.DB.Level;
                    try
                    {
                        // Start returns whether the transaction actually began, and Commit below
                        // runs only in that case.
                        ZenneZo.DBBTransaction.Create(doc, "BCB: Vervang ontwerpkozijn");
                        bool transactionStarted = ZenneZo.DBBTransaction.Start(""); 
                        // The id is kept before deletion because it is still needed afterwards to
                        // register the replacement.
                        ElementId idToReplace = wd.Id;
                        XYZ locpt = (pnt + pnt2) / 2.0;
                        // A family symbol must be active before NewFamilyInstance can use it.
                        if (false == fs.IsActive)
                        {
                            fs.Activate();
                        }

                        if (null != wd && wd.IsValidObject)
                        {
                            // The old wall is removed before the new instance is created in its
                            // place.
                            doc.Delete(wd.Id);
                        }
                        FamilyInstance AddedFi = null;
                        {
                            AddedFi = doc.Create.NewFamilyInstance(locpt,  fs, host, ont_level, StructuralType.NonStructural);
                        }
                        if (null != AddedFi)
                        {
                            // Regeneration updates the new instance in the model before the
                            // transaction is committed.
                            doc.Regenerate();
                        }

                        if (transactionStarted)
                        {
                            ZenneZo.DBBTransaction.Commit();
                        }
                        // Success needs an instance that still exists and is valid after the
                        // commit.
                        if (null != AddedFi && AddedFi.IsValidObject)
                        {
                            VervangSucces = true;
                        }
                        //registreer het vervangen
                        ZenneZo.Utils.RegistreerVervangenElement(idToReplace, AddedFi.Id); 
                    }
                    catch (Exception e)
                    {
                        // Any exception ends the attempt. The method then returns whatever success
                        // value had been reached when it was thrown.
                        string s = e.Message;
                    }
                }
            }
            return VervangSucces;
        }

        /// <summary>
        /// Replaces a point-based element with an unhosted instance of fs at the same point,
        /// rotation and level. Elements without a WUID are also re-centred on their old bounding
        /// box in the active view, and then get ZetSpecifiekeParameters. Returns false for null or
        /// invalid input or when an exception is caught.
        /// </summary>
        private static bool VervangElementAndereOpzet(UIDocument uidoc,
            Element ElemSelected, FamilySymbol fs)
        {
            bool VervangSucces = false;
            if (null == uidoc || null == ElemSelected || false == ElemSelected.IsValidObject
                || null == fs || false == fs.IsValidObject)
            {
                return VervangSucces;
            }
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            Element host = null;

            ElementId ontLevelId = ElemSelected.LevelId;
            Autodesk.Revit.DB.Level ont_level = doc.GetElement(ontLevelId) as Autodesk.Revit.DB.Level;
            // Elements without a LocationPoint leave locpt null. An exception then follows, at the
            // latest at locpt.X, and the catch returns false.
            Autodesk.Revit.DB.LocationPoint lPoint = ElemSelected.Location as Autodesk.Revit.DB.LocationPoint;
            XYZ locpt = null;
            double dRotatie = 0.0;
            if (null != lPoint)
            {
                locpt = lPoint.Point;
                dRotatie = lPoint.Rotation;
            }
            try
            {
                string naam = ElemSelected.Name;
                ZenneZo.DBBTransaction.Create(doc, "BCB: Vervang " + naam);
                bool transactionStarted = ZenneZo.DBBTransaction.Start(""); 
                ElementId idToReplace = ElemSelected.Id;
                // An empty WUID selects the re-centring path. The bounding box must be read now,
                // because the element has none once it has been deleted.
                string _wuid = GeefWuid(ElemSelected);
                BoundingBoxXYZ bb = null;
                Autodesk.Revit.DB.View view = null;
                if (string.IsNullOrEmpty(_wuid))
                {
                    view = doc.ActiveView;
                    if (null != view && view.IsValidObject)
                    {
                        bb = ElemSelected.get_BoundingBox(view);
                    }
                }
                // Deletion happens after every property of the old element has been read.
                if (null != ElemSelected && ElemSelected.IsValidObject)
                {
                    doc.Delete(ElemSelected.Id);
                }

                if (false == fs.IsActive)
                {
                    fs.Activate();
                }
                FamilyInstance AddedFi = doc.Create.NewFamilyInstance(locpt, fs,
                      host, ont_level, StructuralType.NonStructural);
                // A vertical line through locpt serves as the rotation axis; only its direction
                // and XY position matter. Example: a stored rotation of π/2 turns the new instance
                // 90° about the vertical through its insertion point.
                XYZ startpt = new XYZ(locpt.X, locpt.Y, 0.0);
                XYZ endpt = new XYZ(locpt.X, locpt.Y, 10.0);
                Autodesk.Revit.DB.Line axis = Autodesk.Revit.DB.Line.CreateBound(startpt, endpt);
                ElementTransformUtils.RotateElement(doc, AddedFi.Id, axis, dRotatie);
                // Re-centring runs only when the bounding box was captured, so elements with a
                // WUID keep the original point.
                if (string.IsNullOrEmpty(_wuid) && null != view && null != bb)
                {
                    //Ontwerp elementen moeten op de huidige plekzitten en niet op de manier zoals deze in orgineel staat...
                    DhBerichtOnderschepper.ZetMiddelPuntGelijk(doc, AddedFi, view, bb); // staat na delete
                    ZetSpecifiekeParameters(AddedFi); //na rotatie
                }

                if (transactionStarted)
                {
                    ZenneZo.DBBTransaction.Commit();
                }
                // Success is set after the commit step, whether or not this call started the
                // transaction.
                VervangSucces = true;
                ZenneZo.Utils.RegistreerVervangenElement(idToReplace, AddedFi.Id);
            }
            catch (Exception e)
            {
                // Exceptions are swallowed; the result stays false.
                string s = e.Message;
            }
            return VervangSucces;
        }
        /// <summary>
        /// Builds a transform that maps world coordinates into a frame whose Z axis is n. A
        /// vertical n, in either direction, gives the identity. Otherwise basis X is Z × n, basis Y
        /// is world Z and basis Z is n, and the inverse of that frame is returned.
        /// </summary>
        public static Transform GetTransformWorldToPlane(XYZ n)
        {
            Transform trf;
            // A normal within 0.000001 radians of +Z or -Z already is the world plane, so the
            // identity is returned.
            if (Math.Abs(XYZ.BasisZ.AngleTo(n)) < 0.000001 || Math.Abs(XYZ.BasisZ.AngleTo(n) - Math.PI) < 0.000001)
                trf = Transform.Identity;
            else
            {
                // Example: n = (1,0,0) gives Z × n = (0,1,0), so the frame is X=(0,1,0),
                // Y=(0,0,1), Z=(1,0,0). This frame is orthonormal when n is a horizontal unit
                // vector.
                XYZ normProj = XYZ.BasisZ.CrossProduct(n);
                trf = Transform.Identity;
                trf.BasisX = normProj;
                trf.BasisY = XYZ.BasisZ;
                trf.BasisZ = n;
                // The frame maps plane coordinates to world coordinates, so inverting it gives
                // world-to-plane.
                trf = trf.Inverse;
            }

            return trf;
        }
        /// <summary>
        /// Shows a Retry/Close dialog after a failed place-or-replace and returns the chosen
        /// button. Empty title, element text or content fall back to default Dutch texts. Retry
        /// clears the selection and sets herhaal so the caller loops again. With either button the
        /// current ZenneZo transaction is rolled back.
        /// </summary>
        private static TaskDialogResult ToonPlaatsVervangFoutDialoog(UIDocument uidoc, string message,
            string titel, string maincontent, string elementmsg, ref bool herhaal)
        {
            if (string.IsNullOrEmpty(titel))
            {
                titel = "Family plaatsen";
            }
            if (string.IsNullOrEmpty(elementmsg))
            {
                elementmsg = "het element";
            }
            TaskDialog taskDialog = new TaskDialog(titel);
            string sMainInstruction = "Selectie vervangen";
            taskDialog.MainInstruction = sMainInstruction;
            if (string.IsNullOrEmpty(maincontent))
            {
                // The default text inserts elementmsg, for example "de wand" when called from
                // PlaatsOfVervang.
                maincontent = "Er wordt geprobeerd een geselecteerd element in het\nmodel te vervangen maar deze is van een ander type.\n\nKies 'Opnieuw' om " + elementmsg + " te plaatsen\nzonder de selectie te vervangen.";
            }
            taskDialog.MainContent = maincontent;
            taskDialog.CommonButtons = TaskDialogCommonButtons.Retry | TaskDialogCommonButtons.Close;
            taskDialog.DefaultButton = TaskDialogResult.Close;

            TaskDialogResult tResult = taskDialog.Show();
            if (TaskDialogResult.Retry == tResult)
            {
                // Deselect everything first to avoid verwijderen van dubbele element door deleteselection
                ElementId ids = ElementId.InvalidElementId;
                // The selection is set to a list holding only InvalidElementId, which leaves
                // nothing selected.
                List<ElementId> idsDeselect = new List<ElementId>();
                idsDeselect.Add(ids);
                uidoc.Selection.SetElementIds(idsDeselect);

                // herhaal is only ever set to true here; Close leaves the caller's value
                // unchanged.
                herhaal = true;
            }
            string s = "Unhandled PlaatsOfVervang Exception " + message;
            // The rollback undoes any partial changes made in the caller's open transaction,
            // whatever button was pressed.
            ZenneZo.DBBTransaction.RollBack();

            return tResult;
        }

        /// <summary>
        /// Changes the selected walls to type wt, or asks Revit to start placing a wall of type wt.
        /// A pass with a selection sets WallType on each selected element in one transaction. If
        /// that throws, the dialog may set herhaal, and the next pass posts a placement request
        /// instead. With no selection, placement is posted at once and the loop ends.
        /// </summary>
        private static void PlaatsOfVervang(UIDocument uidoc, Autodesk.Revit.DB.WallType wt, string sfbLaag)
        {
            // Counts passes, so that replacement is only tried on the first one.
            int iCounter = 0;
            bool herhaal = true;
            while (herhaal)
            {
                iCounter += 1;
                // Cleared each pass, so the loop ends unless the error dialog sets it again
                // through its ref parameter.
                herhaal = false;
                List<ElementId> idSelected = uidoc.Selection.GetElementIds().ToList();
                // Only the first pass reads the selection a second time.
                if (iCounter <= 1)
                {
                    //selectie komt soms met bust (timing?) tevoorschijn, dan deze eerst los van elkaar ophalen...
                    idSelected = uidoc.Selection.GetElementIds().ToList();
                }
                // Only the first pass with a non-empty selection replaces walls. Otherwise
                // placement of a new wall of type wt is requested.
                if (iCounter > 1 || idSelected.Count == 0)
                {
                    //continu een nieuwe wand plaatsen
                    uidoc.PostRequestForElementTypePlacement(wt); //start plaatsing
                }
                else
                {
                    // One transaction covers the whole selection, so a failure on any element lets
                    // the dialog roll back all the type changes.
                    Autodesk.Revit.DB.Document doc = uidoc.Document;
                    try
                    {
                        ZenneZo.DBBTransaction.Create(doc, "BCB: Vervang element");
                        ZenneZo.DBBTransaction.Start("");
                        foreach (ElementId id in idSelected)
                        {
                            // A selected element that is not a wall gives null here. The
                            // assignment below then throws and the error dialog is shown.
                            Autodesk.Revit.DB.Wall wall = doc.GetElement(id) as Autodesk.Revit.DB.Wall;
                            wall.WallType = wt;
                        }
                        ZenneZo.DBBTransaction.Commit();
                    }
                    catch (Exception e)
                    {
                        // On Retry, herhaal becomes true and the next pass, with iCounter 2, posts
                        // wall placement.
                        TaskDialogResult tResult = ToonPlaatsVervangFoutDialoog(uidoc, e.Message, "Wand plaatsen", "", "de wand", ref herhaal);
                    }
                }

            }
        }

        /// <summary>
        /// Static flag that makes OpslaanBerichtInFamily run at most once while it is true; only a
        /// caller assigning false allows it to run again.
        /// </summary>
        public static bool OpslaanberichtInFamilyGedaan
        {
            get
            {
                return m_OpslaanberichtInFamilyGedaan;
            }
            set
            {
                m_OpslaanberichtInFamilyGedaan = value;
            }
        }
        /// <summary>
        /// Stores the message's search history on a single family element, guarded by the static
        /// flag. The family name is passed only for native RFA or catalog families; otherwise an
        /// empty name is used.
        /// </summary>
        public static void OpslaanBerichtInFamily(Autodesk.Revit.DB.Document RevitDocument,
         DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.Family fam, bool IsNativeRfaOrCatalog,
         IDictionary<int, string> Wuids = null, string Wuid = "")
        {
            if (OpslaanberichtInFamilyGedaan)
            {
                return;
            }
            {
                List<ElementId> CategoryWallElementIds = new List<ElementId>();
                // The list holds only the family's id.
                CategoryWallElementIds.Add(fam.Id);
                string naam = string.Empty;
                if(IsNativeRfaOrCatalog)
                {
                        naam =  fam.Name;
                }
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, 
                    CategoryWallElementIds, naam, Wuids, Wuid);
                // Set after storing, so later calls return straight away.
                OpslaanberichtInFamilyGedaan = true;
            }
        }
        /// <summary>
        /// Stores the message on a wall type together with per-layer WUIDs. Non-empty SubWuids are
        /// used as given; otherwise each Opbouw layer maps its LayerId to GeefWuidUitCode(CadCode).
        /// With neither, the dictionary is empty. A duplicate LayerId makes Add throw, and the
        /// catch keeps only the entries added before it. Example: layers with ids 1, 2, 1 yield
        /// entries for 1 and 2.
        /// </summary>
        private static void OpslaanBerichtInWallType(Autodesk.Revit.DB.Document RevitDocument,
            DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, 
            Autodesk.Revit.DB.WallType wt, List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> Opbouw,
            IDictionary<int, string> SubWuids, //per laag is er een WUID
            string Wuid = "", string ZoekGeschiedenis = "")
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(wt.Id);
            IDictionary<int, string> wuids = new Dictionary<int, string>();
            if (null != SubWuids && SubWuids.Count > 0)
            {
                wuids = SubWuids;
            }
            else if (null != Opbouw)
            {
                try
                {
                    foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw bo in Opbouw)
                    {
                        string s = DhRevitDBBCommon.BCBCodering.GeefWuidUitCode(bo.CadCode);
                        wuids.Add(bo.LayerId, s);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            // ZoekGeschiedenis is passed on only together with a non-empty Wuid; otherwise both go
            // as empty strings.
            if (!string.IsNullOrEmpty(Wuid))
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, 
                        CategoryWallElementIds, "", wuids, Wuid, ZoekGeschiedenis);
            }
            else
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht,
                    CategoryWallElementIds, "", wuids, "", "");
            }
        }

        /// <summary>
        /// Same flow as the wall-type method, for a roof type. Here Wuid is compared with "", so a
        /// null Wuid takes the first branch and is passed on as null.
        /// </summary>
        private static void OpslaanBerichtInRoofType(Autodesk.Revit.DB.Document RevitDocument,
           DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.RoofType rt,
           List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> Opbouw,
           IDictionary<int, string> SubWuids, string Wuid = "", string ZoekGeschiedenis = "")
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(rt.Id);
            IDictionary<int, string> wuids = new Dictionary<int, string>();
            if (null != SubWuids && SubWuids.Count > 0)
            {
                wuids = SubWuids;
            }
            else if (null != Opbouw)
            {
                try
                {
                    foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw bo in Opbouw)
                    {
                        string s = DhRevitDBBCommon.BCBCodering.GeefWuidUitCode(bo.CadCode);
                        wuids.Add(bo.LayerId, s);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            if (Wuid != "")
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, CategoryWallElementIds,
                    "", wuids, Wuid, ZoekGeschiedenis);
            }
            else
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, 
                    CategoryWallElementIds, "", wuids, "", "");
            }
        }
        /// <summary>
        /// Same flow as the roof-type method, for a floor type. The else branch leaves Wuid and
        /// ZoekGeschiedenis to the callee's defaults.
        /// </summary>
        private static void OpslaanBerichtInFloorType(Autodesk.Revit.DB.Document RevitDocument,
            DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.FloorType ft,
            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> Opbouw,
             IDictionary<int, string> SubWuids, string Wuid = "", string ZoekGeschiedenis = "")
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(ft.Id);
            IDictionary<int, string> wuids = new Dictionary<int, string>();
            if (null != SubWuids && SubWuids.Count > 0)
            {
                wuids = SubWuids;
            }
            else if (null != Opbouw)
            {
                try
                {
                    foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw bo in Opbouw)
                    {
                        string s = DhRevitDBBCommon.BCBCodering.GeefWuidUitCode(bo.CadCode);
                        wuids.Add(bo.LayerId, s);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            if (Wuid != "")
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, 
                    CategoryWallElementIds, "", wuids, Wuid, ZoekGeschiedenis);
            }
            else
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, CategoryWallElementIds,
                    "", wuids);
            }
        }
        /// <summary>
        /// Same flow as the floor-type method, for a toposolid type.
        /// </summary>
        private static void OpslaanBerichtInToposolidType(Autodesk.Revit.DB.Document RevitDocument,
            DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.ToposolidType tt,
            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> Opbouw,
             IDictionary<int, string> SubWuids, string Wuid = "", string ZoekGeschiedenis = "")
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(tt.Id);
            IDictionary<int, string> wuids = new Dictionary<int, string>();
            if (null != SubWuids && SubWuids.Count > 0)
            {
                wuids = SubWuids;
            }
            else if (null != Opbouw)
            {
                try
                {
                    foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw bo in Opbouw)
                    {
                        string s = DhRevitDBBCommon.BCBCodering.GeefWuidUitCode(bo.CadCode);
                        wuids.Add(bo.LayerId, s);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            if (Wuid != "")
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht,
                    CategoryWallElementIds, "", wuids, Wuid, ZoekGeschiedenis);
            }
            else
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, 
                    CategoryWallElementIds, "", wuids);
            }
        }

        /// <summary>
        /// Same flow as the floor-type method, for a ceiling type.
        /// </summary>
        private static void OpslaanBerichtInCeilingType(Autodesk.Revit.DB.Document RevitDocument,
            DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.CeilingType ct,
            List<DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw> Opbouw,
             IDictionary<int, string> SubWuids, string Wuid = "", string ZoekGeschiedenis = "")
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(ct.Id);
            IDictionary<int, string> wuids = new Dictionary<int, string>();
            if (null != SubWuids && SubWuids.Count > 0)
            {
                wuids = SubWuids;
            }
            else if (null != Opbouw)
            {
                try
                {
                    foreach (DhRevitDBBCommon.OpbouwPakket.DhRvOpbouwPakketToRevit.BladOpbouw bo in Opbouw)
                    {
                        string s = DhRevitDBBCommon.BCBCodering.GeefWuidUitCode(bo.CadCode);
                        wuids.Add(bo.LayerId, s);
                    }
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
            }
            if (Wuid != "")
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht,
                    CategoryWallElementIds, "", wuids, Wuid, ZoekGeschiedenis);
            }
            else
            {
                OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht,
                    CategoryWallElementIds, "", wuids);
            }
        }
        /// <summary>
        /// Filled region types are stored without any WUID dictionary.
        /// </summary>
        private static void OpslaanBerichtInRegionType(Autodesk.Revit.DB.Document RevitDocument,
            DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.FilledRegionType rt)
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(rt.Id);
            OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, CategoryWallElementIds,
     "", null);
        }

        /// <summary>
        /// Generic fallback for any element type, with no WUIDs.
        /// </summary>
        private static void OpslaanBerichtInElementType(Autodesk.Revit.DB.Document RevitDocument,
    DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, Autodesk.Revit.DB.ElementType et)
        {
            List<ElementId> CategoryWallElementIds = new List<ElementId>();
            CategoryWallElementIds.Add(et.Id);
            OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, CategoryWallElementIds,
     "", null);
        }


        /// <summary>
        /// Post-processes newly placed elements in one transaction opened on RevitDocument, while
        /// elements are fetched from doc. For each id it fixes the structural material of family
        /// instances and copies RevitBericht.Omschrijving into an existing "Omschrijving" value. It
        /// also switches an instance of fs's family to fs when the type name differs. Afterwards
        /// the search history is stored on every id.
        /// </summary>
        private void OpslaanInstanceParameters(DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht,
            Autodesk.Revit.DB.Document doc, List<ElementId> AddedElementIds, 
            Autodesk.Revit.DB.FamilySymbol fs)
        {
            if (null != AddedElementIds && AddedElementIds.Count > 0)
            {
                ZenneZo.DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
                bool transactionStarted = ZenneZo.DBBTransaction.Start(""); 
                foreach (ElementId id in AddedElementIds)
                {
                    Autodesk.Revit.DB.FamilyInstance fi = doc.GetElement(id) as Autodesk.Revit.DB.FamilyInstance;
                    if (null != fi && fi.IsValidObject)
                    {
                        //indien tot nu toe geen materiaal is uitgelezen, dat na het plaatsen dan alsnog doen...
                        bool bMateriaalGezet;
                        // Called while the transaction is open, so doc.IsModifiable lets
                        // StructuralMateriaalVastLeggen set the value without a transaction of its
                        // own, as long as doc is the same document as RevitDocument.
                        StructuralMateriaalVastLeggen(doc, (FamilyInstance)fi, out bMateriaalGezet);
                    }
                    Element el = doc.GetElement(id);
                    // The parameter name is matched case-insensitively, and it is overwritten only
                    // when it already holds a value.
                    Parameter pp = ZenneZo.ExtensionMethods.GetParameterNoCase(el, "Omschrijving");
                    if (null != pp && pp.HasValue)
                    {
                        pp.Set(RevitBericht.Omschrijving);
                    }
                    if (null != fs && el is Autodesk.Revit.DB.FamilyInstance)
                    {
                        Autodesk.Revit.DB.FamilyInstance fiEl = el as Autodesk.Revit.DB.FamilyInstance;

                        // Example: an instance of type "A" of family "Kozijn", with fs being type
                        // "B" of "Kozijn", is switched to B. Instances of other families are left
                        // alone.
                        if (null != fiEl && fiEl.Symbol.FamilyName == fs.FamilyName && fiEl.Symbol.Name != fs.Name)
                        {
                            fiEl.Symbol = fs;
                        }
                    }
                }
                // Regeneration applies symbol and parameter changes before the commit.
                RevitDocument.Regenerate();
                if (transactionStarted)
                {
                    ZenneZo.DBBTransaction.Commit();
                }
            }
            // This runs outside the if, so it also runs for a null or empty list.
            OpslaanZoekGeschiedenisInElementen(RevitDocument, RevitBericht, AddedElementIds,
                "", null);
        }

        /// <summary>
        /// Returns the structural material for faminst and reports through MateriaalGezet whether
        /// the instance holds it. The target parameter is the built-in structural material unless
        /// parameternaam is given. When converteer.MateriaalIsGezet is true and geforceerd is
        /// false, the existing value is only read. Otherwise the material named
        /// converteer.StrucMaterialNaam is written into the parameter.
        /// </summary>
        public static Material StructuralMateriaalVastLeggen(Autodesk.Revit.DB.Document doc,
            Autodesk.Revit.DB.FamilyInstance faminst, out bool MateriaalGezet, 
            string parameternaam = null, bool geforceerd = false)
        {
            //bestaande in family definitie hebben voorrang
            MateriaalGezet = converteer.MateriaalIsGezet;
            // Read-only branch: converteer is left untouched, and the current material is
            // returned, or null with false.
            if (converteer.MateriaalIsGezet && !geforceerd)
            {
                // defaultmatetiaal is standaard in family: indien eerder losmaken, dit naderhand overschrijven...
                if (null != doc && null != faminst)
                {
                    Parameter param = null;
                    if (string.IsNullOrEmpty(parameternaam))
                    {
                        param = faminst.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
                    }
                    else
                    {
                        param = faminst.get_Parameter(parameternaam);
                    }
                    if (null != param && false == param.IsReadOnly)
                    {
                        ElementId eId = param.AsElementId();
                        // Non-positive ids, such as InvalidElementId, count as no material set.
                        if (null != eId && ZenneZo.Utils.GetIdValue(eId) > 0)
                        {
                            Autodesk.Revit.DB.Material mat = doc.GetElement(eId) as Autodesk.Revit.DB.Material;
                            MateriaalGezet = (null != mat);
                            return mat;
                        }
                    }
                }
                {
                    // Reached when there is no document or instance, the parameter is missing or
                    // read-only, or no material is assigned.
                    MateriaalGezet = false;
                    return null;
                }
            }
            // From here on, MateriaalGezet starts as converteer.MateriaalIsGezet, which is false
            // unless geforceerd is true.
            string strucMateriaal = converteer.StrucMaterialNaam;
            Autodesk.Revit.DB.Material sm = null;
            if (!string.IsNullOrEmpty(strucMateriaal))
            {
                sm = ZenneZo.Utils.GeefMateriaalMetNaam(doc, strucMateriaal, false); //met databasenaam geprobeerd 
            }
            // Without a material found by name, nothing is written, and MateriaalGezet keeps its
            // starting value.
            if (null != faminst && null != sm && sm.IsValidObject)
            {
                ElementId strucMatId = null;
                Parameter p = null;
                if (string.IsNullOrEmpty(parameternaam))
                {
                    p = faminst.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
                }
                else
                {
                    p = faminst.get_Parameter(parameternaam);
                }
                if (null != p && false == p.IsReadOnly)
                {

                    strucMatId = p.AsElementId();
                    // Writing is skipped when the parameter already holds sm.
                    if (sm.Id != strucMatId)
                    {
                        string name = "BCB: Zet Structural Material";
                        if(!string.IsNullOrEmpty(parameternaam))
                        {
                            name = "BCB: Zet " + parameternaam;
                        }

                        // A modifiable document means a transaction is already open, so the value
                        // is set directly; a failing Set is ignored.
                        if (doc.IsModifiable)
                        {
                            try
                            {
                                p.Set(sm.Id);
                                strucMatId = p.AsElementId();
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc, name))
                        {
                            // Otherwise a transaction of its own wraps the Set. It is committed on
                            // success and rolled back on an exception.
                            Autodesk.Revit.DB.TransactionStatus status = trans.Start(name);
                            try
                            {
                                p.Set(sm.Id);
                                if (status == Autodesk.Revit.DB.TransactionStatus.Started
                                   && null != trans && trans.HasStarted())
                                {
                                    status = trans.Commit();
                                }
                                strucMatId = p.AsElementId();
                            }
                            catch (Exception)
                            {
                                if (status == Autodesk.Revit.DB.TransactionStatus.Started
                                    && null != trans && trans.HasStarted())
                                {
                                    status = trans.RollBack();
                                }
                            }
                        }
                    }
                    // converteer.DhgMateriaal records sm whenever the parameter is writable, even
                    // if the Set failed.
                    converteer.DhgMateriaal.Material = sm;
                    converteer.DhgMateriaal.MaterialId = sm.Id;

                }
                // True only when the parameter ends up holding sm's id.
                MateriaalGezet = (strucMatId == sm.Id);
            }
            // Only calls on the built-in parameter update the shared flag, so calls with a named
            // parameter leave it unchanged.
            if (string.IsNullOrEmpty(parameternaam))
            {
                converteer.MateriaalIsGezet = MateriaalGezet;
            }

            // sm is returned even when it could not be written; check MateriaalGezet for the
            // outcome.
            return sm;
        }
    }
}

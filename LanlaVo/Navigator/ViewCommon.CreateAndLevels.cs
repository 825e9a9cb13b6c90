/*
 * Creates Revit views and levels for the navigator and removes them again. Plan, section,
 * elevation and perspective views are each made inside Revit transactions, then given the
 * Filter1/Filter2 view parameters, an optional phase and a name, with errors from most of these
 * later steps caught and dropped. Levels are created, renamed and deleted by name, looked up in
 * the cached Levels list, and a new level can get a proposed name chosen from m_bouwlaagnamen by
 * its elevation and reshaped by the PatroomBouwlaagnaam pattern. When the view to delete is the
 * active one, DeleteView first switches to a placeholder view. MakeRequest passes a request to the
 * shared handler and raises its event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

using DB = Autodesk.Revit.DB;
using UI = Autodesk.Revit.UI;

namespace LanlaVo.Navigator
{
    public partial class ViewCommon
    {
        #region overige functies ------------------------------------------------------
        /// <summary>
        /// Nieuwe plattegrond
        /// </summary>
        /// <param name="document"></param>
        /// <param name="level"></param>
        /// <param name="ZetInFase"></param>
        /// <param name="TitelOpAfdruk"></param>
        /// <param name="Werkblad"></param>
        /// <returns></returns>
        public ViewPlan CreatePlanView(Document document, Level level, ElementId ZetInFase, string TitelOpAfdruk, bool Werkblad)
        {
            // Stores the document in the shared doc field; the rest of this method reads that
            // field, not the parameter.
            doc = document;
            ViewPlan epview = null;
            // Plan views can't be made in a family document, so a null or family document returns
            // null without opening a transaction.
            if (doc != null && !doc.IsFamilyDocument)
            {
                // Tracks whether the transaction is open, so the later Start and Commit calls
                // happen only in the right state; stays Uninitialized until Start succeeds.
                TransactionStatus transactionResult = TransactionStatus.Uninitialized;

                using (Transaction transaction = new Transaction(doc))
                {
                    transactionResult = transaction.Start("SOLRADEX: Nieuwe plattegrond");

                    Autodesk.Revit.Creation.Document revitDoc = doc.Create;

                    // A null level throws here while the transaction is open; the using block then
                    // disposes the transaction uncommitted, so Revit rolls it back.
                    ElementId levelid = level.Id;

                    // Find a ViewFamilyType that is used to create floor plan views.
                    ViewFamilyType viewFamilyType
                      = new FilteredElementCollector(doc)
                        .OfClass(typeof(ViewFamilyType))
                        .Cast<ViewFamilyType>()
                        .FirstOrDefault(x =>
                          ViewFamily.FloorPlan == x.ViewFamily);

                    // Create a new ViewPlan.

                    epview = ViewPlan.Create(doc, viewFamilyType.Id, levelid);

                    // All naming and parameter work depends on the view having been created;
                    // without it the method only commits the empty transaction at the end.
                    if (epview != null)
                    {
                        // These helpers run while the first transaction is still open; the
                        // transaction object is handed to the filter helper.
                        ZetViewZonderSjabloon(epview);
                        ZetViewParameter(transaction, epview, Filter1Parameter, Filter1Waarde);
                        ZetViewParameter(transaction, epview, Filter2Parameter, Filter2Waarde);

                        // A failing phase assignment is swallowed, so the view keeps the phase it
                        // got on creation; a null ZetInFase skips it on purpose.
                        try
                        {
                            if (ZetInFase != null)
                            {
                                epview.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ZetInFase);
                            }
                        }
                        catch (Exception e)
                        {
                            string s = e.Message;
                        }

                        #region de Plan View parameters Title on Sheet en project browser instellen
                        // Equals the number of parameter names matched in the loop below, so the
                        // loop can stop once every one has been set.
                        const int aantal_params = 3;
                        // The title is converted before the loop, so the converted text is what
                        // Title on Sheet receives.
                        TitelOpAfdruk = Utils.ConvertToHoofdLetterGebruik(doc, TitelOpAfdruk);
                        int zetCount = 0;
                        // Parameters are matched by display name, so a project without these named
                        // parameters just runs through every parameter without setting them.
                        foreach (Parameter p in epview.Parameters)
                        {
                            try
                            {
                                // Title on Sheet is only touched when a title was given; for a
                                // worksheet the fixed worksheet text replaces the title.
                                if ("Title on Sheet" == p.Definition.Name && TitelOpAfdruk != null)
                                {
                                    if (Werkblad)
                                    {
                                        p.Set("Werkblad, niet voor afdruk");
                                    }
                                    else
                                    {
                                        p.Set(TitelOpAfdruk);
                                    }
                                    ++zetCount;
                                }

                                // The first browser-grouping parameter gets "WV" for a worksheet
                                // and "PV" for a normal plan.
                                if ("NLRS_PR_project_browser_level1" == p.Definition.Name)
                                {
                                    if (Werkblad)
                                    {
                                        p.Set("WV");
                                    }
                                    else
                                    {
                                        p.Set("PV");
                                    }
                                    ++zetCount;
                                }
                                if ("NLRS_PR_project_browser_level2" == p.Definition.Name)
                                {
                                    p.Set("Plan View");
                                    ++zetCount;
                                }
                                // Stops early once all three were set; with a null title at most
                                // two are counted, so the whole parameter list is scanned.
                                if (zetCount >= aantal_params)
                                {
                                    break;
                                }
                            }
                            catch (Exception ee)
                            {
                                // A Set that throws, e.g. on a read-only parameter, is swallowed
                                // per parameter; its counter increment is skipped because it
                                // follows the Set.
                                string s = ee.Message;
                            }
                        }
                        #endregion

                        // Commits the creation and parameter changes first, so the rename below
                        // runs in its own transaction and a failed rename can't undo the view.
                        if (transactionResult == TransactionStatus.Started)
                        {
                            transactionResult = transaction.Commit();
                        }

                        string naam = epview.getViewName();
                        string tnaam = naam;
                        // nv holds the new view as a View for the ref rename calls below; after
                        // the rename it is read back for the final name.
                        View nv = epview;
                        if (!String.IsNullOrEmpty(tnaam))
                        {
                            // Worksheets get the prefix only once, e.g. a generated name "Level 1"
                            // becomes "WV_Level 1", while "WV_Level 1" stays as is.
                            if (Werkblad && !tnaam.StartsWith("WV_"))
                            {
                                tnaam = "WV_" + tnaam;
                            }
                            // The candidate is then made unique against the document's views,
                            // passing the new view's own id.
                            tnaam = UniqueViewName(doc, tnaam, epview.Id);
                            // A rename and its extra transaction only happen when the prefix or
                            // uniqueness step changed the name.
                            if (naam != tnaam)
                            {
                                try
                                {
                                    // After the first Commit the status is Committed, so the same
                                    // Transaction object is started again for the rename.
                                    if (transactionResult != TransactionStatus.Started)
                                    {
                                        transactionResult = transaction.Start("SOLRADEX: Viewnaam aanpassen");
                                    }
                                    ExtensionMethods.setViewName(ref nv, tnaam);
                                }
                                catch (Exception e)
                                {
                                    string s = e.Message;
                                }
                                finally 
                                {
                                    // Runs even when the rename threw, so an open rename
                                    // transaction is always committed and tnaam reflects the name
                                    // the view really has.
                                    if (transactionResult == TransactionStatus.Started)
                                    {
                                        transactionResult = transaction.Commit();
                                    }
                                    tnaam = nv.getViewName();
                                }


                            }
                        }
                        else
                        {
                            // Only reached when the generated name was empty; the name is read
                            // again and, for a worksheet containing "WV_", the first occurrence is
                            // cut out (3 characters at its index), e.g. "A_WV_B" becomes "A_B",
                            // before a unique rename.
                            tnaam = nv.getViewName();
                            if (!String.IsNullOrEmpty(tnaam))
                            {
                                if (Werkblad && tnaam.Contains("WV_"))
                                {
                                    tnaam = tnaam.Remove(tnaam.IndexOf("WV_"), 3);
                                    tnaam = UniqueViewName(doc, tnaam, nv.Id);
                                    RenameView(doc, ref nv, tnaam);
                                    tnaam = nv.getViewName();
                                }
                            }
                        }
                    }
                    // Closes the transaction if it is still open here, e.g. when the view came
                    // back null and nothing else committed.
                    if (transactionResult == TransactionStatus.Started)
                    {
                        transactionResult = transaction.Commit();
                    }
                }
            }

            // Null for a null or family document; otherwise the view created above.
            return epview;
        }
        /// <summary>
        /// Builds a section box centred on a straight wall's midpoint, looking along the wall;
        /// curved walls return null because their curve is not a Line.
        /// </summary>
        private BoundingBoxXYZ GetSectionViewAlignedToWall(Wall wall)
        {
            Line line = (wall.Location as LocationCurve).Curve as Line;
            if (null == line)
                return null;
            XYZ origin = line.GetEndPoint(0);
            XYZ direction = line.GetEndPoint(1) - origin;
            BoundingBoxXYZ wallBb = wall.get_BoundingBox(null);
            // height and maxy are the bottom and top Z of the wall's model bounding box, used as
            // the vertical range of the box.
            double height = wallBb.Min.Z;
            double maxy = wallBb.Max.Z;
            double length = direction.GetLength();
            double width = wall.WallType.Width;
            // The box is padded by 10% of the wall length; e.g. a 20 ft wall from Z 0 to 10 gives
            // X -20..20, Y -2..12 and Z -2..0.
            double extension = 0.1 * length;
            XYZ min = new XYZ(-length, height - extension, -extension);
            XYZ max = new XYZ(length, maxy + extension, 0);
            // this is to be the center of our section box, 
            // located at the midpoint of the wall
            XYZ center = origin + 0.5 * direction;
            XYZ viewdirection = direction.Normalize();
            XYZ up = XYZ.BasisZ;
            // For a wall running along +X this gives right = X × Z = (0,-1,0), so BasisX × BasisY
            // equals BasisZ and the transform stays right-handed.
            XYZ right = viewdirection.CrossProduct(up);
            Transform t = Transform.Identity;
            t.Origin = center;
            t.BasisX = viewdirection;
            t.BasisY = up;
            t.BasisZ = right;

            return new BoundingBoxXYZ { Transform = t, Min = min, Max = max };
        }
        /// <summary>
        /// Builds a section box at the midpoint of the wall's location curve, looking across the
        /// wall; works for curved walls because it uses the curve's tangent.
        /// </summary>
        private BoundingBoxXYZ GetSectionViewPerpendiculatToWall(Wall wall)
        {
            // Parameter 0.5 with normalized = true takes the curve's midpoint; Origin is that
            // point and BasisX the tangent there.
            Transform walltransform = (wall.Location as LocationCurve).Curve.ComputeDerivatives(0.5, true);
            XYZ center = walltransform.Origin;
            XYZ viewDirectionn = walltransform.BasisX.Normalize();
            XYZ up = XYZ.BasisZ;
            // For a wall along +X, up × tangent = (0,0,1) × (1,0,0) = (0,1,0), so BasisX × BasisY
            // = BasisZ and the basis is right-handed with BasisZ along the wall.
            XYZ right = up.CrossProduct(viewDirectionn);
            Transform t = Transform.Identity;
            t.Origin = center;
            t.BasisX = right;
            t.BasisY = up;
            t.BasisZ = viewDirectionn;
            BoundingBoxXYZ box = new BoundingBoxXYZ { Transform = t };

            double width = wall.WallType.Width;
            BoundingBoxXYZ wallBb = wall.get_BoundingBox(null);
            double height = wallBb.Min.Z;
            // maxy is the wall's height (top minus bottom), not an absolute Z.
            double maxy = wallBb.Max.Z - height;
            // The box spans twice the wall width on each side, 1 unit below to 1 above the height,
            // and 5 units deep; e.g. width 0.5 and height 10 give X -1..1, Y -1..11, Z 0..5.
            box.Min = new XYZ(-2 * width, -1, 0);
            box.Max = new XYZ(2 * width, maxy + 1, 5);
            return box;
        }
        /// <summary>
        /// Sets the shared doc field and throws when the element has no bounding box in the
        /// document's active view; the box itself is not returned.
        /// </summary>
        private void GetElementBoundingBox(Document document, DB.Element element)
        {
            doc = document;
            BoundingBoxXYZ bxyz = element.get_BoundingBox(document.ActiveView);
            if (null == bxyz)
            {
                throw new Exception("Selected element doesn't contain a bounding box.");
            }
        }
        /// <summary>
        /// determine the size of the bounding box
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public BoundingBoxXYZ GetKijkdoosFromSectionView(Document doc, View section)
        {
            // A view that isn't a ViewSection makes the cast null, and the call then throws a
            // NullReferenceException.
            BoundingBoxXYZ Kijkdoos = (section as ViewSection).get_BoundingBox(null);

            return Kijkdoos;
        }
        /// <summary>
        /// create section from section
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="section"></param>
        /// <param name="ActieveFase"></param>
        /// <param name="naamtoevoeging"></param>
        /// <returns></returns>
        public View CreateSectionViewFromSection(Document doc, View section, ElementId ActieveFase, String naamtoevoeging = "1")
        {
            ViewSection newSection = null;
            using (Transaction transaction = new Transaction(doc))
            {
                // find a ViewFamilyType that is used to create section views.

                ViewFamilyType viewFamilyType
                  = new FilteredElementCollector(doc)
                      .OfClass(typeof(ViewFamilyType))
                      .Cast<ViewFamilyType>()
                      .FirstOrDefault<ViewFamilyType>(x =>
                          ViewFamily.Section == x.ViewFamily);

                //find the bounding box of original section
                BoundingBoxXYZ Kijkdoos = GetKijkdoosFromSectionView(doc, section);

                // The original box's Min and Max are used as given, without its Transform, and
                // flattened to Z 0; the diagonal from Min to Max becomes the new view direction.
                XYZ origin2D = new XYZ(Kijkdoos.Min.X, Kijkdoos.Min.Y, 0);
                XYZ direction2D = new XYZ(Kijkdoos.Max.X, Kijkdoos.Max.Y, 0) - origin2D;
                double height = Kijkdoos.Min.Z;
                double maxy = Kijkdoos.Max.Z;
                double length = direction2D.GetLength();
                // E.g. Min (0,0,0) and Max (6,8,10): direction (6,8,0), length 10, extension 1, so
                // Min (-10,-1,-1), Max (10,11,1), centre (3,4,0), view direction (0.6,0.8,0) and
                // right (0.8,-0.6,0).
                double extension = 0.1 * length;
                XYZ min = new XYZ(-length, height - extension, -extension);
                XYZ max = new XYZ(length, maxy + extension, extension);
                // this is to be the center of our section box, 
                // located at the midpoint of the original section box
                XYZ center = origin2D + 0.5 * direction2D;
                XYZ viewdirection = direction2D.Normalize();
                XYZ up = XYZ.BasisZ;
                XYZ right = viewdirection.CrossProduct(up);
                Transform t = Transform.Identity;
                t.Origin = center;
                t.BasisX = viewdirection;
                t.BasisY = up;
                t.BasisZ = right;

                BoundingBoxXYZ newbox = new BoundingBoxXYZ();
                newbox.Transform = t;
                newbox.Min = min;
                newbox.Max = max;

                // The transaction is only started after all geometry is computed; a missing
                // section ViewFamilyType makes the next line throw, and disposing the started
                // transaction rolls it back.
                transaction.Start("SOLRADEX: Maak doorsnede");
                newSection = ViewSection.CreateSection(doc, viewFamilyType.Id, newbox);
                try
                {
                    // Filters, phase and name are only applied when a phase is given; otherwise
                    // the section keeps its generated name.
                    if (ActieveFase != null && newSection != null)
                    {
                        ZetViewParameter(transaction, newSection, Filter1Parameter, Filter1Waarde);
                        ZetViewParameter(transaction, newSection, Filter2Parameter, Filter2Waarde);

                        newSection.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ActieveFase);
                        string naam = section.getViewName();
                        // The suffix is appended directly, e.g. "Section 3" with the default "1"
                        // becomes "Section 31".
                        ExtensionMethods.setViewName(ref newSection, naam + "" + naamtoevoeging);
                    }
                    // Commit is inside the try; if any step before it throws, the transaction is
                    // left open and rolled back on dispose, the new section becomes invalid, and
                    // the method returns null.
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    string s = e.Message;
                }
                View vw = newSection;
                BoundingBoxXYZ kk = GetKijkdoosFromSectionView(doc, vw);
                XYZ o = vw.Origin;
                XYZ u = vw.UpDirection;
                XYZ r = vw.RightDirection;
                XYZ d = vw.ViewDirection;
            }

            return (newSection != null && newSection.IsValidObject) ? newSection : null;
        }
        /// <summary>
        /// create new elevation view from child element
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Kijkdoos"></param>
        /// <param name="ActieveFase"></param>
        /// <returns></returns>
        public Result CreateElevationView(Document doc, BoundingBoxXYZ Kijkdoos, ElementId ActieveFase)
        {
            // The returned Result only reflects the document check: Succeeded for a project
            // document whenever no exception escapes, Failed for a null or family document.
            if (doc != null && !doc.IsFamilyDocument)
            {
                using (Transaction transaction = new Transaction(doc))
                {
                    transaction.Start("SOLRADEX: Nieuw aanzicht");

                    Autodesk.Revit.Creation.Document revitDoc = doc.Create;

                    // Find a ViewFamilyType that is used to create elevation views.
                    ViewFamilyType viewFamilyType
                      = new FilteredElementCollector(doc)
                        .OfClass(typeof(ViewFamilyType))
                        .Cast<ViewFamilyType>()
                        .FirstOrDefault(x =>
                          ViewFamily.Elevation == x.ViewFamily);

                    // Create a new ViewSection.

                    BoundingBoxXYZ kijkdoos = Kijkdoos;

                    ViewSection section = ViewSection.CreateSection(
                      doc,
                      viewFamilyType.Id,
                      kijkdoos);

                    ZetViewParameter(transaction, section, Filter1Parameter, Filter1Waarde);
                    ZetViewParameter(transaction, section, Filter2Parameter, Filter2Waarde);

                    try
                    {
                        if (ActieveFase != null && section != null)
                        {
                            section.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ActieveFase);
                        }

                        // If setting the phase throws, this Commit is skipped and the transaction
                        // is rolled back on dispose, discarding the new view while the method
                        // still returns Succeeded.
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        string s = e.Message;
                    }
                }

                return Result.Succeeded;
            }
            else
            {
                return Result.Failed;
            }
        }
        public DB.View3D CreatePerspectiveView(Document doc, ElementId ActieveFase, string viewname)
        {
            DB.View3D perspectiveview = null;

            if (doc != null && !doc.IsFamilyDocument)
            {
                // The query is deferred; it is only run by First() below, which throws when the
                // document has no 3D ViewFamilyType.
                IEnumerable<ViewFamilyType> viewFamilyTypes = from elem in new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType))
                                                              let type = elem as ViewFamilyType
                                                              where type.ViewFamily == ViewFamily.ThreeDimensional
                                                              select type;

                using (Transaction transaction = new Transaction(doc))
                {
                    transaction.Start("SOLRADEX: Nieuwe perspectief");

                    // Get first id of ViewFamilyType to assign to create view
                    ElementId viewFamilyTypeId = viewFamilyTypes.First().Id;

                    perspectiveview = View3D.CreatePerspective(doc, viewFamilyTypeId);
                    // The name is set in the same transaction as the creation, so a failing name
                    // change rolls back the whole view.
                    if (viewname != null && perspectiveview != null)
                    {
                        ExtensionMethods.setViewName(ref perspectiveview, viewname);
                    }

                    // After this commit the view exists; each later adjustment runs in its own
                    // transaction, so its failure can't remove the view.
                    transaction.Commit();

                    if (perspectiveview != null)
                    {
                        transaction.Start("SOLRADEX: Perspectief bijstellen");

                        // The parameter is found by display name; 0 turns far clipping off so the
                        // perspective is not cut off at a distance.
                        perspectiveview.LookupParameter("Far Clip Active").Set(0);
                        transaction.Commit();

                        try
                        {
                            // The phase is only set when one was given; a failure there is
                            // swallowed and the view keeps its default phase.
                            if (ActieveFase != null)
                            {
                                transaction.Start("SOLRADEX: Zet fase");
                                perspectiveview.get_Parameter(BuiltInParameter.VIEW_PHASE).Set(ActieveFase);
                                transaction.Commit();
                            }
                        }
                        catch (Exception e)
                        {
                            string s = e.Message;
                        }
                        transaction.Start("SOLRADEX: Zet eigenschappen");
                        int indx = 0;
                        foreach (Parameter p in perspectiveview.Parameters)
                        {
                            try 
                            {
                                // The second browser-grouping parameter gets "3D View", like "Plan
                                // View" for plan views; the loop ends at the first match.
                                if ("NLRS_PR_project_browser_level2" == p.Definition.Name)
                                {
                                    p.Set("3D View");
                                    ++indx;
                                    break;
                                }
                                if (indx >= 1)
                                {
                                    break;
                                }
                            }
                            catch (Exception e)
                            {
                                string s = e.Message;
                            }
                        }
                        transaction.Commit();
                    }
                }
            }

            return perspectiveview;
        }
        /// <summary>
        /// Nieuwe bouwlaag
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="naam"></param>
        /// <param name="elevation"></param>
        /// <param name="famtypeid"></param>
        /// <param name="ScopeBox"></param>
        /// <returns></returns>
        public Level CreateLevel(Document doc, string naam, double elevation, ElementId famtypeid, ElementId ScopeBox = null)
        {
            Level level = null;
            if (doc != null && !doc.IsFamilyDocument)
            {
                // One Transaction object is reused for up to three separate transactions: creation
                // and type change, rename, and scope box link.
                Transaction transaction = new Transaction(doc);
                try
                {
                    transaction.Start("SOLRADEX: Nieuwe bouwlaag");
                    // The elevation is passed straight through, so it must be in Revit's internal
                    // units.
                    level = Level.Create(doc, elevation);
                    // A null name keeps Revit's generated name, only passed through the case
                    // conversion; failures there are ignored.
                    if (naam == null)
                    {
                        try
                        {
                            string oudenaam = level.Name;
                            string nieuwenaam = Utils.ConvertToHoofdLetterGebruik(doc, oudenaam);
                            if (oudenaam != nieuwenaam)
                            {
                                level.Name = nieuwenaam;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    level.ChangeTypeId(famtypeid);
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    string s = e.Message;
                    level = null;
                }
                if (level == null)
                {
                    throw new Exception("SOLRADEX: Aanmaak nieuwe bouwlaag mislukt.");
                }

                // An empty name asks for a proposed name for this elevation; that proposal can
                // itself be empty, and then no rename is done.
                if (naam != null && naam == "")
                {
                    naam = GeefNieuweBouwlaagnaam(doc, elevation);
                }
                if (!String.IsNullOrEmpty(naam))
                {
                    try
                    {
                        // A rename failure throws, but the level created and committed above stays
                        // in the document.
                        transaction.Start("SOLRADEX: Wijzig bouwlaagnaam: " + naam);
                        level.Name = naam;
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        string s = e.Message;
                        throw new Exception("SOLRADEX: Wijzig bouwlaagnaam mislukt.");
                    }
                }
                if (ScopeBox != null)
                {
                    try
                    {
                        transaction.Start("SOLRADEX: Koppel scopebox");
                        // Links the scope box through the level's volume-of-interest parameter; a
                        // failure here also leaves the committed level in place.
                        level.get_Parameter(BuiltInParameter.DATUM_VOLUME_OF_INTEREST).Set(ScopeBox);
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        string s = e.Message;
                        throw new Exception("SOLRADEX: Scopebox koppeling mislukt.");
                    }
                }
            }
            return level;
        }
        #endregion

        #region levels
        /// <summary>
        /// Case-insensitive substring search over the cached Levels, e.g. "kelder" matches
        /// "-1_Kelder"; false when NumLevels is 0.
        /// </summary>
        private bool BouwlaagBestaat(string naam)
        {
            bool res = false;
            for (int i = 0; i < NumLevels; ++i)
            {
                naam = naam.ToUpper();
                if (Levels[i].LevelName.ToUpper().IndexOf(naam) >= 0)
                {
                    res = true;
                    return res;
                }
            }

            return res;
        }
        /// <summary>
        /// get bouwlaag name
        /// </summary>
        /// <param name="naam"></param>
        /// <returns></returns>
        public DB.Level Bouwlaag(string naam)
        {
            // The given name must start with the cached level name, so "00_Begane grond extra"
            // finds "00_Begane grond"; the first match in list order wins, null when none.
            for (int i = 0; i < NumLevels; ++i)
            {
                if (naam.StartsWith(Levels[i].LevelName))
                {
                    return Levels[i].Level;
                }
            }

            return null;
        }
        /// <summary>
        /// get index of bouwlaagnaam
        /// </summary>
        /// <param name="naam"></param>
        /// <returns></returns>
        public int BouwlaagIndx(string naam)
        {
            // Same prefix rule as Bouwlaag, returning the list position instead, or -1 when
            // nothing matches.
            for (int i = 0; i < NumLevels; ++i)
            {
                if (naam.StartsWith(Levels[i].LevelName))
                {
                    return i;
                }
            }

            return -1;
        }
        /// <summary>
        /// get element id of bouwlaagnaam
        /// </summary>
        /// <param name="naam"></param>
        /// <returns></returns>
        public ElementId BouwlaagElementId(string naam)
        {
            // Exact, case-sensitive match on the cached name; null when no level has that name.
            for (int i = 0; i < NumLevels; ++i)
            {
                if (Levels[i].LevelName == naam)
                {
                    return Levels[i].Level.Id;
                }
            }
            return null;
        }
        /// <summary>
        /// doorgeven van parameterpatronen patroon via navigator
        /// </summary>
        public string PatroomBouwlaagnaam
        {
            // Read by the pattern helpers below; they compare only the positions of its separator
            // characters.
            get { return m_PatroonBouwlaagnaam; }
            set { m_PatroonBouwlaagnaam = value; }
        }
        /// <summary>
        /// geef een nieuwe bouwlaagnaam terug afhankelijk van de hoogte van de bouwlaag
        /// de eerste naam uit de lijst voor hoogte 0
        /// de eerste nog niet bestaande naam uit de lijst voor verdiepingen
        /// -1_Fundering, -1_Kelder of -2_Kelder voor lagen onder het maaiveld
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        public string GeefNieuweBouwlaagnaam(DB.Document doc, double elevation)
        {
            string s = string.Empty;
            // Without a name list no proposal is possible, so an empty string is returned and
            // callers skip the rename.
            if (null == m_bouwlaagnamen || m_bouwlaagnamen.Count() <= 0)
            {
                return s;
            }

            // The thresholds below compare against the value after ZenneZo.Utils.FToM, not the raw
            // elevation.
            elevation = ZenneZo.Utils.FToM(elevation);

            // Values within 0.1 of zero always take the first name in the list.
            if (Math.Abs(elevation) < 0.1) //plint
            {
                s = m_bouwlaagnamen[0].LevelName;
            }
            else if (elevation > 0) //verdiepingen
            {
                // Walks the list from index 0 and picks the first entry whose name, minus its
                // first three characters, occurs in no existing level; the last entry is never
                // picked.
                int aantal = m_bouwlaagnamen.Count();
                int indx = 0;
                while (indx < aantal - 1)
                {
                    if (!BouwlaagBestaat(m_bouwlaagnamen[indx].LevelName.Substring(3)))
                    {
                        break;
                    }
                    ++indx;
                }
                // E.g. with 4 names where the first three already exist, indx reaches 3 = aantal -
                // 1 and no name is proposed.
                if (indx >= aantal - 1)
                {
                    s = string.Empty;
                }
                else
                {
                    s = m_bouwlaagnamen[indx].LevelName;
                }

            }
            else if (elevation < -6500) //buffer
            {
                s = string.Empty;
            }
            else if (elevation < -3500) // kelder 2
            {
                s = "-2_Kelder";
            }
            else if (elevation < -1500) // kelder 1
            {
                s = "-1_Kelder";
            }
            else if (elevation < 0) // fundering
            {
                s = "-1_Fundering";
            }

            // Pattern and case conversion run in order; if either throws, the name as it stood
            // before the failing step is returned.
            try 
            {
                s = VerwerkPatroonBouwlaagnaam(s);
                s = Utils.ConvertToHoofdLetterGebruik(doc, s);
            }
            catch (Exception e)
            {
                string ss = e.Message;
            }

            return s;
        }
        /// <summary>
        /// verwerk patroon indien opgegeven via settings
        /// </summary>
        /// <param name="naam"></param>
        private string VerwerkPatroonBouwlaagnaam(string naam)
        {
            // Null or empty names come back unchanged; a pattern of 3 characters or fewer leaves
            // every name unchanged.
            if (String.IsNullOrEmpty(naam))
            {
                return naam;
            }
            if (!String.IsNullOrEmpty(PatroomBouwlaagnaam) && PatroomBouwlaagnaam.Length > 3)
            {
                bool found = false;
                string s = " -.";
                // Tries space, '-' and '.' in that order, at positions 1 and 2, and stops after
                // the first successful replacement.
                for (int i = 0; i < s.Length; i++)
                {
                    char c1 = s[i];
                    for (int j = 1; j < 3; j++)
                    {
                        found = CorrigeerKarakterOpPositie(ref naam, c1, '_', j);
                        if (found)
                        {
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }
            return naam;
        }
        /// <summary>
        /// the actual replace function
        /// </summary>
        /// <param name="naam"></param>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <param name="positie"></param>
        /// <returns></returns>
        private bool CorrigeerKarakterOpPositie(ref string naam, char c1, char c2, int positie)
        {
            bool found = false;
            // Only replaces when the pattern has c1 first at positie and the name has its first c2
            // at that same position; e.g. pattern "-1.Kelder" and name "-1_Kelder" give
            // "-1.Kelder".
            if (PatroomBouwlaagnaam.IndexOf(c1) == positie && naam.IndexOf(c2) == positie)
            {
                string[] a = naam.Split(c2);
                if (a.Count() > 1)
                {
                    // Only the first split point gets c1; the remaining parts are joined without a
                    // separator, e.g. "00_A_B" becomes "00 AB" for c1 ' '.
                    naam = a[0] + c1.ToString();
                    for (int i = 1; i < a.Count(); i++)
                    {
                        naam = naam + a[i];
                        found = true;
                    }
                }
            }
            return found;
        }
        #endregion

        #region levels
        public void RenameLevel(DB.Document doc, string naam, string newnaam)
        {
            // The rename is skipped for an empty old or new name and when the names are equal.
            if (!String.IsNullOrEmpty(naam) && naam != null && !String.IsNullOrEmpty(newnaam) && naam != newnaam)
            {
                // An unknown name gives a null id, which makes RenameElement fail inside its try
                // and throw its generic exception.
                ElementId newId = BouwlaagElementId(naam);
                RenameElement(doc, newId, newnaam, "Wijzig bouwlaagnaam: " + newnaam);
            }
        }
        private void RenameElement(DB.Document doc, ElementId elementid, string newnaam, String transtoelichting = "Wijzig elementnaam")
        {
            Transaction transaction = new Transaction(doc);
            try
            {
                transaction.Start("SOLRADEX: " + transtoelichting);
                // The element must exist; any failure, including a null element, replaces the
                // original exception with one generic message.
                doc.GetElement(elementid).Name = newnaam;
                transaction.Commit();
            }
            catch (Exception e)
            {
                throw new Exception("SOLRADEX: Wijzig naam element mislukt.");
            }
        }
        private void DeleteElement(DB.Document doc, ElementId elementid)
        {
            ICollection<ElementId> delete_result = null;
            Transaction transaction = new Transaction(doc);
            try
            {
                transaction.Start("SOLRADEX: Verwijder element");
                // Delete returns the ids of every element removed, including dependents deleted
                // along with it.
                delete_result = doc.Delete(elementid);
                transaction.Commit();
            }
            catch (Exception e)
            {
                throw new Exception("SOLRADEX: Verwijderen element mislukt.");
            }
            // An empty result is treated as a failure too, with the same message as an exception.
            if (delete_result != null && delete_result.Count == 0)
            {
                throw new Exception("SOLRADEX: Verwijderen element mislukt.");
            }

        }
        /// <summary>
        /// delete bouwlaag
        /// </summary>
        /// <param name="naam"></param>
        public void DeleteLevel(DB.Document doc, string naam)
        {
            if (!String.IsNullOrEmpty(naam))
            {
                // An unknown name gives a null id, which is passed on to DeleteElement unchanged.
                ElementId level_id = BouwlaagElementId(naam);
                DeleteLevel(doc, level_id);
            }
        }
        public void DeleteLevel(DB.Document doc, ElementId levelId)
        {
            // Deleting a level also removes elements that depend on it, such as its plan views.
            DeleteElement(doc, levelId);
        }
        #endregion

        #region views
        /// <summary>
        /// geef open planview
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="negeerview"></param>
        /// <returns></returns>
        public View GetOpenPlaceHolderView(Document doc, View negeerview)
        {
            //voorkom delete van een open view
            View placeholderview = null;
            // Prefers any other open view of the active UI document, via the static UI
            // application, taking the first whose id differs from negeerview.
            bool found_2nd_view = false;
            IList<UIView> uiviews = ApplicationCommand.m_uiApp.ActiveUIDocument.GetOpenUIViews();
            foreach (UIView item in uiviews)
            {
                if (negeerview.Id != item.ViewId)
                {
                    found_2nd_view = true;
                    placeholderview = doc.GetElement(item.ViewId) as View;
                    break;
                }
            }

            // Without a second open view, Home3D is used, and only if that is null are all views
            // scanned.
            if (!found_2nd_view)
            {
                if (doc != null)
                {
                    placeholderview = Home3D;
                }

                if (placeholderview == null)
                {
                    List<View> opl_views = ViewsCollectorInPhase(doc, null).Cast<View>().ToList();
                    // No break here, so the last non-template view other than negeerview in the
                    // collector's order wins.
                    foreach (View item in opl_views)
                    {
                        if (!item.IsTemplate && item.Id != negeerview.Id)
                        {
                            placeholderview = item as View;
                        }
                    }
                }
            }
            return placeholderview;
        }
        /// <summary>
        /// geef een open view
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="BasisView"></param>
        /// <returns></returns>
        public View GetPlaceHolderView(Document doc, View BasisView)
        {
            View placeholderview = null;
            // The stored placeholder is used only when it differs from BasisView; otherwise, or
            // with a null BasisView, Home3D is returned.
            View tmpview = PlaceholderView;
            if (tmpview != null && BasisView != null && BasisView.Id != tmpview.Id)
            {
                placeholderview = tmpview;
            }
            if (placeholderview == null)
            {
                placeholderview = Home3D;
            }
            return placeholderview;
        }
        /// <summary>
        /// delete active view
        /// </summary>
        /// <param name="doc"></param>
        public void DeleteView(Document doc, View view)
        {
            if (doc != null && view != null)
            {
                // Revit can't delete the active view, so the active view is compared with the one
                // to delete.
                View activeView = doc.ActiveView;
                View placeholderview = PlaceholderView;
                // A stored placeholder that is itself active is replaced, which falls back to
                // Home3D because the ids match.
                if (placeholderview == activeView)
                {
                    placeholderview = GetPlaceHolderView(doc, activeView);
                }
                // Nothing happens without an active view or when the view to delete is the
                // placeholder itself.
                if (activeView != null && (placeholderview == null || placeholderview.Id != view.Id))
                {
                    ElementId deleteViewId = view.Id;
                    //eerst de active view wijzigen zodat die verwijderd kan worden
                    if (deleteViewId == activeView.Id)
                    {
                        if (placeholderview == null)
                        {
                            placeholderview = GetPlaceHolderView(doc, activeView);
                        }
                        // A 3D placeholder is shown through Show3DView, any other view through
                        // ShowView.
                        View3D defaultView = placeholderview as View3D;
                        if (defaultView != null)
                        {
                            Show3DView(defaultView);
                        }
                        else
                        {
                            ShowView(placeholderview, false);
                        }
                    }

                    // Deletion only happens with a placeholder that differs from the view; when
                    // none was found and the view isn't active, nothing is deleted.
                    if (placeholderview != null && deleteViewId != placeholderview.Id)
                    {
                        Transaction transaction = new Transaction(doc);
                        try
                        {
                            // The title is read before deletion, because the view is gone
                            // afterwards.
                            string naam = view.Title;
                            transaction.Start("SOLRADEX: Verwijder view " + naam);
                            doc.Delete(deleteViewId);
                            transaction.Commit();
                        }
                        catch (Exception e)
                        {
                            string s = e.Message;
                            // Any failure is rethrown as one generic message, and the uncommitted
                            // transaction leaves the view in place.
                            throw new Exception("SOLRADEX: Verwijderen view mislukt.");
                        }
                    }
                }
            }
        }
        #endregion

        public static void MakeRequest(RequestId request)
        {
            // Both the static Handler and ExEvent must be set; otherwise the call does nothing.
            if (Handler != null && ExEvent != null)
            {
                // The request is stored on the handler before the event is raised, so the handler
                // finds it when it runs.
                Handler.Request.Make(request);
                ExEvent.Raise();
            }
        }
    }
}

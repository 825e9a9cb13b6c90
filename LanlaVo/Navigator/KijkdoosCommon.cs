/*
 * Manages the section box and work plane of 3D views, delegating view lookup and display to the
 * ViewCommon instance held in Views. GeefKijkdoos reads a box and creates that instance if it is
 * missing. ZetKijkdoos writes a box; it may ask the user first about a locked or sheet-placed
 * view, and it switches the section box on before applying the box. Every model change runs in its
 * own named Transaction, and the last box read or applied is kept in LastSectionBox.
 */
using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace LanlaVo.Navigator
{
    #region KijkdoosCommon verzorgt de kijkdoos
    public class KijkdoosCommon
    {
        #region declare memberVars 

        private UIApplication m_uiApp;
        private ViewCommon m_Views;

        /// <summary>
        /// Last visibility requested through ToonWorkPlane.
        /// </summary>
        private bool m_WerkvlakZichtbaar;
        /// <summary>
        /// Box most recently read by GeefKijkdoos or successfully applied by ZetKijkdoos.
        /// </summary>
        private BoundingBoxXYZ m_LastSectionBox;
        #endregion

        #region defined functions get and set
        public UIApplication UiApplication
        {
            get { return m_uiApp; }
            set { m_uiApp = value; }
        }

        public ViewCommon Views
        {
            get { return m_Views; }
            set { m_Views = value; }
        }

        public bool WerkvlakZichtbaar
        {
            get { return m_WerkvlakZichtbaar; }
            set { m_WerkvlakZichtbaar = value; }
        }

        public BoundingBoxXYZ LastSectionBox
        {
            get { return m_LastSectionBox; }
            set { m_LastSectionBox = value; }
        }
        #endregion

        #region werkvlak stuff
        /// <summary>
        /// Toggles the active view's work plane inside one transaction and records the requested
        /// state. The flag is set before the view call, so it holds the new value even if that call
        /// throws.
        /// </summary>
        public void ToonWorkPlane(Document doc, bool Zichtbaar)
        {
            Transaction tr = new Transaction(doc);
            tr.Start("SOLRADEX: Werkvlak weergave");
            WerkvlakZichtbaar = Zichtbaar;
            if (Zichtbaar)
            {
                doc.ActiveView.ShowActiveWorkPlane();
            }
            else
            {
                doc.ActiveView.HideActiveWorkPlane();
            }
            tr.Commit();
        }

        /// <summary>
        /// Creates a sketch plane from the given plane and throws when Revit returns null; the
        /// caller must already have a transaction open.
        /// </summary>
        public static SketchPlane CreateSketchPlane(Document doc, Plane plane)
        {
            SketchPlane sp = null;

            sp = SketchPlane.Create(doc, plane);
            if (null == sp)
            {
                throw new Exception("Create the sketch plane failed.");
            }

            return sp;
        }

        /// <summary>
        /// Puts a horizontal work plane through origin in the active 3D view. The view is shown
        /// first, and the plane is set only when that view exists, is valid and has its section box
        /// on; otherwise Failed is returned.
        /// </summary>
        public Result ZetWerkvlak(Document doc, XYZ origin)
        {
            View3D v3D = Views.GetViewActive3D(doc);

            Views.Show3DView(v3D);

            if ((v3D != null) && (v3D.IsValidObject) && (v3D.IsSectionBoxActive))
            {
                XYZ xAxis = new XYZ(1, 0, 0);
                XYZ yAxis = new XYZ(0, 1, 0);
                // X cross Y gives (0,0,1), so the plane lies flat at the height of origin.
                XYZ normal = xAxis.CrossProduct(yAxis).Normalize();

                SketchPlane sp = null;
                {
                    try
                    {
                        Transaction tr = new Transaction(doc);
                        tr.Start("SOLRADEX: Werkvlak weergave");
                        Plane plane = Plane.CreateByNormalAndOrigin(normal, origin);
                        sp = CreateSketchPlane(doc, plane);

                        v3D.SketchPlane = sp;
                        doc.ActiveView.ShowActiveWorkPlane();
                        tr.Commit();
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }
                    catch (Exception ex)
                    {
                        String msg = ex.Message;
                        return Autodesk.Revit.UI.Result.Failed;
                    }
                    return Autodesk.Revit.UI.Result.Succeeded;
                }
            }
            else
            {
                return Autodesk.Revit.UI.Result.Failed;
            }
        }
        #endregion

        #region kijkdoos stuff
        /// <summary>
        /// Returns the section box of vw3D, or of Views.Home3D when vw3D is null, with the
        /// transform origin's Z set to 0 and X and Y kept; an origin (12, 4, 3) becomes (12, 4, 0).
        /// If no valid view is found or reading fails, a new default BoundingBoxXYZ is returned and
        /// LastSectionBox is not updated.
        /// </summary>
        public BoundingBoxXYZ GeefKijkdoos(Document doc, View3D vw3D)
        {
            BoundingBoxXYZ sectionBox = new BoundingBoxXYZ();

            // Creates ViewCommon on first use and fills its document and UIApplication only where
            // they are still null, so earlier values are not overwritten.
            if (Views == null)
            {
                Views = new ViewCommon();
            }

            if ((doc != null) && (Views != null))
            {
                if (Views.doc == null)
                {
                    Views.doc = doc;
                }
                if (Views.UiApplication == null)
                {
                    Views.UiApplication = UiApplication;
                }

                View3D v3D = vw3D;
                if (v3D == null)
                {
                    v3D = Views.Home3D;
                }

                if ((v3D != null) && (v3D.IsValidObject))
                {
                    try
                    {
                        sectionBox = v3D.GetSectionBox();

                        Transform t = sectionBox.Transform;
                        XYZ o = t.Origin;
                        double oXtmp = o.X;
                        double oYtmp = o.Y;
                        XYZ newOrigin = new XYZ(oXtmp, oYtmp, 0);
                        // Assigning the transform back makes the changed origin part of the
                        // returned box.
                        t.Origin = newOrigin;
                        sectionBox.Transform = t;
                        LastSectionBox = sectionBox;
                    }
                    catch (Exception ex)
                    {
                        String msg = ex.Message;
                    }
                }
            }

            return sectionBox;
        }

        /// <summary>
        /// Applies sectionBox to vw3D, or to the active 3D view from Views when vw3D is null. With
        /// ToondialoogBijVergrendeld set, a locked or sheet-placed view asks for confirmation and
        /// No stops the change; without it no check is made. Returns Succeeded after the commit,
        /// Cancelled on user cancel, and Failed when there is no view, the dialog is declined, the
        /// box is not active or an error occurs.
        /// </summary>
        public Result ZetKijkdoos(Document doc, BoundingBoxXYZ sectionBox, View3D vw3D, bool ToondialoogBijVergrendeld = true)
        {
            View3D v3D = vw3D;
            if (v3D == null)
            {
                v3D = Views.GetViewActive3D(doc);
            }
            if (v3D != null)
            {
                Views.UiApplication = UiApplication;
                bool verder = true;

                // verder is set false here when the user declines the lock dialog, which stops
                // the change.
                if (verder)
                {
                    bool VrijAanpasbaar = true;

                    if (ToondialoogBijVergrendeld)
                    {
                        VrijAanpasbaar = View3DVrijAanpasbaar(v3D);
                    }
                    if ((!VrijAanpasbaar) && ToondialoogBijVergrendeld)
                    {
                        if (ToonDialoog3DIsVergrendeld() == TaskDialogResult.Yes)
                        {
                            verder = true;
                        }
                        else
                        {
                            verder = false;
                        }
                    }
                    else
                    {
                        verder = true;
                    }
                }
                if (verder)
                {
                    // bij zetten kijkdoos ook kijkdoos aanzetten
                    if (v3D.IsSectionBoxActive == false)
                    {
                        SetSectionBoxView3D(doc, v3D, true);
                    }

                    // The view is shown only while ViewCommon is in 3D mode.
                    if (Views.ViewModeId == ViewCommon.ViewModeIds.View3D)
                    {
                        Views.Show3DView(v3D);
                    }
                }

                // Re-reads the flag because SetSectionBoxView3D reports failure through its result
                // rather than by throwing, so the box may still be off here.
                if (verder)
                {
                    verder = v3D.IsSectionBoxActive;
                }

                if (verder)
                {
                    try
                    {
                        using (Transaction tr = new Transaction(doc))
                        {
                            tr.Start("SOLRADEX: Kijkdoos bijstellen");
                            v3D.SetSectionBox(sectionBox);
                            tr.Commit();

                            LastSectionBox = sectionBox;
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }
                    catch (Exception ex)
                    {
                        String msg = ex.Message;
                        return Autodesk.Revit.UI.Result.Failed;
                    }
                    return Autodesk.Revit.UI.Result.Succeeded;
                }

                return Autodesk.Revit.UI.Result.Failed;

            }

            return Autodesk.Revit.UI.Result.Failed;
        }


        /// <summary>
        /// Switches the section box of vw3D on or off in one transaction whose name states which.
        /// Returns Cancelled when no document is given together with a view.
        /// </summary>
        public Result SetSectionBoxView3D(Document doc, View3D vw3D, bool ZetActief)
        {
            View3D v3D = vw3D;

            if (doc == null)
            {
                if (v3D != null)
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }

            try
            {
                Transaction tr = new Transaction(doc);
                string TransactieNaam = "SOLRADEX: SectionBox aanzetten in 3D view";
                if (!ZetActief)
                {
                    TransactieNaam = "SOLRADEX: SectionBox uitzetten in 3D view";
                }
                tr.Start(TransactieNaam);
                v3D.IsSectionBoxActive = ZetActief;
                tr.Commit();
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            catch (Exception ex)
            {
                String msg = ex.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        public TaskDialogResult ToonDialoog3DIsVergrendeld()
        {
            TaskDialog taskDialog = new TaskDialog("3D kijkdoos");
            taskDialog.MainInstruction = "De 3D kijkdoos bijstellen.";
            taskDialog.MainContent = "Deze 3D view is vergrendeld of staat op een afdrukblad.\nWilt u de kijkdoos toch bijstellen?";
            taskDialog.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
            // No is the default button, so pressing Enter declines the change.
            taskDialog.DefaultButton = TaskDialogResult.No;
            return taskDialog.Show();
        }

        /// <summary>
        /// True for a null view. False when the view is locked or its sheet-number parameter is
        /// non-empty, that is, when it is placed on a sheet.
        /// </summary>
        public bool View3DVrijAanpasbaar(View3D vw3D)
        {
            if (vw3D == null)
            {
                return true;
            }
            if (vw3D.IsLocked)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(vw3D.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).AsString()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Grows the box by half its size on each side, doubling every dimension around the same
        /// centre: Min (0,0,0) and Max (10,4,2) become (-5,-2,-1) and (15,6,3).
        /// </summary>
        private Result VergrootKijkdoos(Document doc, View3D v3D)
        {
            BoundingBoxXYZ sectionBox = GeefKijkdoos(doc, v3D);
            XYZ Grootte = sectionBox.Max - sectionBox.Min;          // sectiebox grootte in  x,y,z
            sectionBox.Max = sectionBox.Max + (Grootte / 2);
            sectionBox.Min = sectionBox.Min - (Grootte / 2);
            return ZetKijkdoos(doc, sectionBox, v3D);
        }

        private Result VerkleinKijkdoos(Document doc, View3D v3D)
        {
            BoundingBoxXYZ sectionBox = GeefKijkdoos(doc, v3D);
            XYZ Grootte = sectionBox.Max - sectionBox.Min;          // sectiebox grootte in  x,y,z
            sectionBox.Max = sectionBox.Max - (Grootte / 2);
            sectionBox.Min = sectionBox.Min + (Grootte / 2);
            return ZetKijkdoos(doc, sectionBox, v3D);
        }
        #endregion

    }
    #endregion
}

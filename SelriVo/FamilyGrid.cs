/*
 * Lays out every type of the families chosen in a dialog as a grid in the active view, optionally
 * with a text note naming each type. A first pass takes the largest type bounding box in the view
 * and uses it, with a margin, as the cell size. A second pass places each type in one transaction.
 * In legend and drafting views it copies an existing legend component and points it at the type;
 * in other views it places a family instance. Afterwards the view is zoomed to fit and the
 * dialog's temporary files are deleted.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SelriVo
{
    /// <summary>
    /// Regeneration is manual and the command runs in a single transaction that it opens and
    /// commits or rolls back itself.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual), Journaling(JournalingMode.NoCommandData)]
    public class FamilyGrid : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            Autodesk.Revit.DB.View view = doc.ActiveView;
            if (view == null)
            {
                TaskDialog.Show("Fout", "Document heeft geen actieve view");
                return Result.Failed;
            }

            // The dialog supplies the families (rfaLijst), the placement and label choices
            // (mPlaats, mTekst), the column count (nrKolommen) and the temporary files to delete
            // afterwards.
            GridDialoog gided = new GridDialoog(doc, uiapp.Application);
            if (gided.ShowDialog() != DialogResult.OK)
            {
                return Result.Cancelled;
            }
            List<Family> geselecteerd = gided.rfaLijst;
            if (geselecteerd == null || geselecteerd.Count < 1) return Result.Failed;

            // Legend and drafting views cannot hold ordinary family instances, so these views take
            // the legend-component path.
            bool viewWithCalloutCheck = view.ViewType == ViewType.Legend || view.ViewType == ViewType.DraftingView;
            
            // Types with no bounding box in this view are ignored here, and in the placement loop
            // they get no cell.
            double maxx = 0, maxy = 0;
            foreach (Family family in geselecteerd)
            {
                foreach (ElementId eleId in family.GetFamilySymbolIds())
                {
                    FamilySymbol fam = doc.GetElement(eleId) as FamilySymbol;
                    var bb = fam.get_BoundingBox(view);
                    if (bb != null)
                    {
                        XYZ size = bb.Max - bb.Min;
                        maxx = Math.Max(size.X, maxx);
                        maxy = Math.Max(size.Y, maxy);
                    }
                }
            }
            
            // The cell is 20% larger than the largest type. For example, a largest extent of 2.0
            // by 1.5 gives cells of 2.4 by 1.8.
            maxx *= 1.2;
            maxy *= 1.2;


            FamilyInstance famInst = null;
            Transaction gridit = new Transaction(doc, "grid");
            Element legendComponent = null;
            Element firstPlaced = null;
            TransactionStatus status = TransactionStatus.Uninitialized;
            try
            {
                status = gridit.Start();
                // Columns run along +X and rows run along −Y, because rij only ever decreases.
                int rij = 0;
                int kolom = 0;
                XYZ placeAt = XYZ.Zero;
                XYZ txtAt = XYZ.Zero;
                foreach (Family fam in geselecteerd)
                {
                    foreach (ElementId typeId in fam.GetFamilySymbolIds())
                    {
                        
                        FamilySymbol fsym = doc.GetElement(typeId) as FamilySymbol;
                        var bb = fsym.get_BoundingBox(view);
                        if (bb != null)
                        {
                            // For example, with cells of 2.4 by 1.8, kolom 2 and rij −1 give a
                            // cell origin of (4.8, −1.8, 0).
                            XYZ indeling = new XYZ(maxx * kolom, maxy * rij, 0);
                            if (gided.mPlaats)
                            {
                                if (viewWithCalloutCheck)
                                {
                                    try
                                    {
                                        // The first cell reuses the legend component already in
                                        // the view. Every later cell copies that same component,
                                        // so the grid is anchored at its position.
                                        if (rij == 0 && kolom == 0)
                                        {
                                            List<Element> legendComponents = Utils.GetElemOfCategory(doc, BuiltInCategory.OST_LegendComponents);
                                            if (legendComponents.Count == 0)
                                            {
                                                TaskDialog.Show("Info", "Eerst een legend component plaatsen op de legend");
                                                // Without a component there is nothing to copy, so
                                                // all work is undone and the command ends quietly.
                                                gridit.RollBack();
                                                return Result.Succeeded;
                                            }
                                            legendComponent = legendComponents.First();
                                            BoundingBoxXYZ lbb = legendComponent.get_BoundingBox(view);
                                            // In legend views, labels are offset from the
                                            // component's lower-left corner. In other views txtAt
                                            // stays zero, so labels sit at the cell origin.
                                            txtAt = new XYZ(lbb.Min.X, lbb.Min.Y, 0);
                                            firstPlaced = legendComponent;
                                        }
                                        else
                                        {
                                            // CopyElement moves the copy by the given vector, so
                                            // the offset is relative to the original component
                                            // rather than an absolute position.
                                            ElementId neweleId = ElementTransformUtils.CopyElement(doc, legendComponent.Id, indeling).First();
                                            firstPlaced = doc.GetElement(neweleId);
                                        }
                                        // LEGEND_COMPONENT selects which type the legend component
                                        // shows; setting it to fsym makes the copy display this
                                        // type.
                                        Parameter famitem = firstPlaced.get_Parameter(BuiltInParameter.LEGEND_COMPONENT);
                                        famitem.Set(fsym.Id);
                                    }
                                    catch (Exception e)
                                    {
                                        e.ToString();
                                    }
                                }
                                else
                                {
                                    // Subtracting the type's minimum X and Y puts its bounding
                                    // box's lower-left corner on the cell origin. For example, a
                                    // minimum of (−0.5, −0.3) at origin (2.4, 0) places the
                                    // instance at (2.9, 0.3).
                                    placeAt = indeling - new XYZ(bb.Min.X, bb.Min.Y, 0);
                                    famInst = doc.Create.NewFamilyInstance(placeAt, fsym, (Level)null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
                                    if (famInst == null)
                                    {
                                        TaskDialog.Show("Info", "Plaatsen van " + fsym.Name + " niet gelukt");
                                        // continue skips the label and the column step, so the
                                        // next type takes this same cell.
                                        continue;
                                    }
                                }
                            }
                            if (gided.mTekst)
                            {
                                XYZ pt = txtAt + indeling;
                                TextNote tn = TextNote.Create(doc, view.Id, pt, 1.0, fsym.Name, new TextNoteOptions(doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType)));
                            }
                            kolom++;
                            // With more than one column, the grid wraps to a new row after
                            // nrKolommen cells, and this runs on across family boundaries.
                            if (gided.nrKolommen > 1 && kolom >= gided.nrKolommen)
                            {
                                kolom = 0;
                                rij--;
                            }
                        }

                    }
                    // With a single column, the wrap above never fires. Each family's types
                    // therefore lie side by side in one row, and the next family starts a new row.
                    if (gided.nrKolommen == 1)
                    {
                        kolom = 0;
                        rij--;
                    }
                }
                // The zoom happens before the commit, while the transaction is still open.
                ZoomAll(uidoc, view);
                status = gridit.Commit();

            }
            catch (Exception e)
            {
                string Suc = e.ToString();
                // On any error the whole grid is rolled back, and the exception text is passed to
                // Revit through message.
                status = gridit.RollBack();
                message = Suc;
            }
            // Temporary files from the dialog are removed after the transaction ends; a file that
            // cannot be deleted is silently left in place.
            foreach (string tmpFile in gided.tempFiles)
            {
                try
                {
                    File.Delete(tmpFile);
                }
                catch
                {

                }
            }
            // The result depends only on whether the grid transaction committed.
            if (status == TransactionStatus.Committed) return Result.Succeeded;
            else return Result.Failed;
        }

        /// <summary>
        /// Zooms to fit only the open UI view that shows vv; if that view is not open, nothing
        /// happens.
        /// </summary>
        private static void ZoomAll(UIDocument uidoc, Autodesk.Revit.DB.View vv)
        {
            IList<UIView> uiviews = uidoc.GetOpenUIViews();
            foreach (UIView vw in uiviews)
            {
                ElementId id = vw.ViewId; if (id.Equals(vv.Id))
                {
                    vw.ZoomToFit();
                    break;
                }
            }
        }

    }
}

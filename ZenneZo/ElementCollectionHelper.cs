/*
 * Collects views, sheets, family instances, model lines and elements visible in a view from a
 * Revit document through FilteredElementCollector queries. GetViewsAndDrawingSheets fills
 * caller-supplied lists from the active document, and its view list can feed GetElementViews,
 * which reports in which of those views the given elements appear. The remaining methods read
 * either the whole document or only its active view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace ZenneZo
{ 
    public class ElementCollectionHelper
    {
        /// <summary>
        /// Both lists are appended to, not cleared; because ViewSheet derives from View, each sheet
        /// is added to Views as well as to ViewSheets.
        /// </summary>
        public static void GetViewsAndDrawingSheets(Autodesk.Revit.UI.ExternalCommandData commandData, List<View>Views, List<ViewSheet> ViewSheets)
        {
            ElementClassFilter viewFilter = new ElementClassFilter(typeof(View));
            FilteredElementCollector viewCollector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);
            viewCollector.WherePasses(viewFilter);

            foreach (Element e in viewCollector)
            {
                if (e is View)
                {
                    Views.Add(e as Autodesk.Revit.DB.View);
                }
                if (e is ViewSheet)
                {
                    ViewSheets.Add(e as ViewSheet);
                }
            }
        }

        public static List<View> GetElementViews(List<Element>Elements, List<View> AvailableViews)
        {
            List<View> ret = new List<View>();

            foreach (View view in AvailableViews.ToList())
            {
                // Views whose id value is not above zero or that have no category are skipped
                // before any collector is built.
                if (Utils.GetIdValue(view.Id) > 0 && view.Category != null)
                {
                    try
                    {
                        // Collects the non-type elements visible in this view; if building it
                        // throws, the exception is caught and the view is left out.
                        var elementsInView2 = new FilteredElementCollector(view.Document, view.Id).WhereElementIsNotElementType().ToList();

                        foreach (var el in Elements.ToList())
                        {
                            var element2 = elementsInView2.Where(c => c.Id == el.Id).FirstOrDefault();
                            if (element2 != null)
                            {
                                // The view is added once even when several elements appear in it:
                                // with elements A and B both in view V, A adds V and B finds it
                                // already present.
                                var existingView2 = ret.Where(c => c.Id == view.Id).FirstOrDefault();
                                if (existingView2 == null)
                                {
                                    ret.Add(view);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        var msg = ex.Message;
                    }


                }
            }
            return ret;
        }

        public static ElementSet GetViewElements(Document doc)
        {
            // A class filter on Element lets every element through, so the set holds all elements
            // the active-view collector returns.
            ElementClassFilter ecFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.Element));

            FilteredElementCollector col = new FilteredElementCollector(doc, doc.ActiveView.Id);
            col.WherePasses(ecFilter);
            var t = col.ToList();

            ElementSet revitElementSet = new ElementSet();
            foreach (var ELEMENT in t)
            {
                revitElementSet.Insert(ELEMENT);
            }

            return revitElementSet;
        }

        public static List<FamilyInstance> GetFamilyInstances(Document doc)
        {
            ElementClassFilter ECFilter = new ElementClassFilter(typeof(FamilyInstance));
            var col = (new FilteredElementCollector(doc)).WherePasses(ECFilter);
            return col.OfType<FamilyInstance>().ToList();
        }

        public static List<ModelLine> GetViewModelLines(Autodesk.Revit.DB.Document doc)
        {
            ElementClassFilter viewFilter = new ElementClassFilter(typeof(Autodesk.Revit.DB.CurveElement));

            FilteredElementCollector col = new FilteredElementCollector(doc, doc.ActiveView.Id);
            col.WherePasses(viewFilter);
            var dree = col.ToList();

            List<ModelLine> modELLines = new List<ModelLine>();
            foreach (var ELEMENT in dree)
            {
                // The exact runtime type is compared, so curve elements of other classes, such as
                // detail lines, are dropped.
                if (ELEMENT.GetType() == typeof(ModelLine))
                {
                    modELLines.Add(ELEMENT as ModelLine);
                }
            }

            return modELLines;
        }
    }
}

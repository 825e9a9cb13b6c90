/*
 * Collects the area instances on the same level as a given element and, when that element belongs
 * to a design option, in that same option as well; the filters are combined with a logical AND and
 * element types are left out.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using System.Collections.Generic;
using System.Linq;

namespace DhExportNaarDhg
{
    public class DhWCAreaElement
    {
        public static ICollection<Element> GeefAreaElementen(Document doc, Element HetElement, DesignOption DeDesignOption)
        {
            List<Element> areaElementen = new List<Element>();

            BoundingBoxXYZ BBX = HetElement.get_BoundingBox(doc.ActiveView);
            BoundingBoxIntersectsFilter _3DFilter = BBX == null ? null : new BoundingBoxIntersectsFilter(new Outline(BBX.Min, BBX.Max));

            IList<ElementFilter> filters = new List<ElementFilter>();
            ElementCategoryFilter categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Areas);
            filters.Add(categoryFilter);
            ElementLevelFilter levelFilter = new ElementLevelFilter(HetElement.LevelId);
            filters.Add(levelFilter);

            // An element in the main model adds no option filter, so areas from any option on that
            // level are returned.
            if (HetElement.DesignOption != null)
            {
                ElementDesignOptionFilter designOptionFilter = new ElementDesignOptionFilter(HetElement.DesignOption.Id);
                filters.Add(designOptionFilter);
            }

            FilteredElementCollector elementCollector = new FilteredElementCollector(doc);
            LogicalAndFilter categoryAndLevelFilter = new LogicalAndFilter(filters);
            elementCollector.WherePasses(categoryAndLevelFilter);

            // Only instances pass, so area types in the same category are excluded.
            areaElementen.AddRange(elementCollector.WhereElementIsNotElementType().ToElements());

            return areaElementen;
        }
    }
}

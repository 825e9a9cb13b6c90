/*
 * Gathers every design option in a document and pairs each with the id of its design option set, a
 * display name and the name of that set, returning them as a list of tuples for callers that show
 * options per set.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public static class DhRevitDesignOptions
    {
        public static List<System.Tuple<DesignOption, ElementId, string, string>> GetDesignOptionSet(Document doc)
        {
            List<ElementId> uniqueIdList = new List<ElementId>();
            List<System.Tuple<DesignOption, ElementId, string, string>> modelDesignOptionSet = new List<System.Tuple<DesignOption, ElementId, string, string>>();

            foreach (DesignOption option in new FilteredElementCollector(doc).OfClass(typeof(DesignOption)).Cast<DesignOption>())
            {
                string OptionName = option.Name;
                // The option's OPTION_SET_ID parameter points to its design option set element,
                // whose name becomes the fourth item of the tuple.
                ElementId DesingnSetId = option.get_Parameter(BuiltInParameter.OPTION_SET_ID).AsElementId();
                Element DesignSetElement = doc.GetElement(DesingnSetId);
                ElementId ownerId = DesignSetElement.get_Parameter(BuiltInParameter.DESIGN_OPTION_SET_PRIMARY).AsElementId();
                string ownerName = doc.GetElement(ownerId).Name;
                if (!uniqueIdList.Contains(DesingnSetId))
                {
                    uniqueIdList.Add(DesingnSetId);
                }
                string toonNaam = option.Name;
                if (option.IsPrimary)
                {
                    // Only the marker text is removed, so a primary option named "Roof (primary)"
                    // shows as "Roof " with its trailing space kept.
                    toonNaam = toonNaam.Replace("(primary)", "");
                }
                modelDesignOptionSet.Add(System.Tuple.Create(option, DesingnSetId, toonNaam, DesignSetElement.Name));
            }
            return modelDesignOptionSet;
        }

    }
}

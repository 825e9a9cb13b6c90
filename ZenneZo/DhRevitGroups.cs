/*
 * Reads, creates, places, retypes and ungroups Revit groups. The readers collect group types of
 * the model or detail group category, either as bare types or as tuples of type, id, family name
 * and type name, and PlaceGroup uses the model tuples to find a type by name. CreateNewGroup wraps
 * its work in a transaction through DBBTransaction's Create, Start and Commit. PlaceGroup,
 * ReplaceGroups and UngroupGroupInstantie open no transaction, so the caller must already have one
 * running on the document. Most methods return null or an empty list for a null or invalid
 * document instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;


namespace ZenneZo
{
    public static class DhRevitGroups
    {


        /// <summary>
        /// Returns only group types in the model group category, leaving detail group types out; a
        /// null or invalid document gives null rather than an empty list.
        /// </summary>
        public static List<GroupType> GroupTypes(Document doc)
        {
            // source: https://forums.autodesk.com/t5/revit-api-forum/how-can-i-retrieve-all-the-model-groups-by-c/td-p/8211526
            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            List<ElementId> uniqueIdList = new List<ElementId>();
            List<GroupType> goodList = new List<GroupType>();

            var collector = new FilteredElementCollector(doc).OfClass(typeof(GroupType));
            collector.OfCategory(BuiltInCategory.OST_IOSModelGroups);

            foreach (var grType in collector.Cast<GroupType>())
            {
                goodList.Add(grType);
            }

            return goodList;
        }


        /// <summary>
        /// Modelgroepen in een document getten
        /// </summary>
        public static List<System.Tuple<GroupType, ElementId, string, string>> GetModelGroupSet(Document doc)
        {
            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            List<ElementId> uniqueIdList = new List<ElementId>();
            List<System.Tuple<GroupType, ElementId, string, string>> modelGroupSet = new List<System.Tuple<GroupType, ElementId, string, string>>();

            var collector = new FilteredElementCollector(doc).OfClass(typeof(GroupType));
            collector.OfCategory(BuiltInCategory.OST_IOSModelGroups);

            foreach (var grType in collector.Cast<GroupType>())
            {
                var naam = grType.Name;
                ElementId grTypeId = grType.Id;
                Element grTypeElement = doc.GetElement(grTypeId);
                if (!uniqueIdList.Contains(grTypeId))
                {
                    uniqueIdList.Add(grTypeId);
                }
                // Item3 is the type's family name and Item4 its type name; PlaceGroup groups on
                // Item4 when it looks up a type by name.
                modelGroupSet.Add(System.Tuple.Create(grType, grTypeId, grType.FamilyName, grType.Name));
            }

            return modelGroupSet;
        }

        /// <summary>
        /// Detailgroepen getten in een document
        /// </summary>
        public static List<System.Tuple<GroupType, ElementId, string, string>> GetDetailGroupSet(Document doc)
        {
            if (doc == null || !doc.IsValidObject)
            {
                return null;
            }

            List<ElementId> uniqueIdList = new List<ElementId>();
            List<System.Tuple<GroupType, ElementId, string, string>> detailGroupSet = new List<System.Tuple<GroupType, ElementId, string, string>>();

            var collector = new FilteredElementCollector(doc).OfClass(typeof(GroupType));
            // Works like GetModelGroupSet but is filtered on the detail group category, so
            // PlaceGroup never sees these types.
            collector.OfCategory(BuiltInCategory.OST_IOSDetailGroups);

            foreach (var grType in collector.Cast<GroupType>())
            {
                var naam = grType.Name;
                ElementId grTypeId = grType.Id;
                Element grTypeElement = doc.GetElement(grTypeId);
                if (!uniqueIdList.Contains(grTypeId))
                {
                    uniqueIdList.Add(grTypeId);
                }
                detailGroupSet.Add(System.Tuple.Create(grType, grTypeId, grType.FamilyName, grType.Name));
            }

            return detailGroupSet;
        }

        /// <summary>
        /// Een nieuwe group maken in het actieve document, op basis van een collectie van ElementIds
        /// </summary>
        public static Group CreateNewGroup(Document doc, ICollection<ElementId> ids, string Name)
        {
            // Stays null when the document is invalid, the transaction cannot start or Revit
            // refuses to group the given ids, so callers must check for null.
            Group newgroup = null;
            if (doc == null || !doc.IsValidObject)
            {
                return newgroup;
            }

            // The name already carries the BELNELOR prefix, so CheckName leaves it as is; the new
            // transaction is pushed on DBBTransaction's stack and becomes CurrentTransaction for
            // the Start and Commit calls below.
            DBBTransaction.Create(doc, "BELNELOR: Maak group " + Name); // Even zelf een transactie, anders geeft hij een foutmelding bij het aanmaken in een bestaande transactie
            if (!DBBTransaction.Start())
            {
                return newgroup;
            }

            // Create a new group
            try
            {
                // An exception here is caught and leaves newgroup null, after which the
                // transaction is still committed without a group.
                newgroup = doc.Create.NewGroup(ids);
            }
            catch (System.Exception ex)
            {
                var bericht = ex.Message;
            }



            // Change the group name
            if (newgroup != null)
            {
                try
                {
                    // If renaming throws, the exception is caught and the group keeps the type
                    // name Revit gave it.
                    newgroup.GroupType.Name = Name;
                    doc.Regenerate();
                }
                catch (System.Exception ex)
                {
                    var bericht = ex.Message;
                }
            }

            // Commit runs the FoutEnWaarschuwingAfhandeling preprocessor that Create attached,
            // which rolls the transaction back on errors, and then pops this transaction from the
            // stack.
            DBBTransaction.Commit();
            return newgroup;
        }

        /// <summary>
        /// Een modelgroep met de opgegeven naam plaatsen op een positie
        /// </summary>
        public static ElementId PlaceGroup(Document doc, string Name, XYZ positie)
        {
            // Returns null when the document is invalid, no model group type has the given name,
            // or the placed group is not valid.
            ElementId ret = null;
            if (doc == null || !doc.IsValidObject)
            {
                return ret;
            }

            var modelGroupSet = GetModelGroupSet(doc);
            if (modelGroupSet != null && modelGroupSet.Count > 0)
            {
                // Tuples are grouped by type name (Item4), but every tuple in every group is still
                // checked, so each type whose name matches Name case-insensitively gets an
                // instance at positie; if more than one type matches, each is placed and ret keeps
                // the id of the last one.
                var setsPerTypeName = modelGroupSet.GroupBy(g => g.Item4).Select(grp => grp.ToList()).ToList();
                foreach (var grTypeSet in setsPerTypeName.ToList())
                {
                    foreach (var grTypeTuple in grTypeSet)
                    {
                        var grType = grTypeTuple.Item1;
                        if (grType.Name.Equals(Name, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Family documents place through FamilyCreate and project documents
                            // through Create.
                            var newgroup = doc.IsFamilyDocument ? doc.FamilyCreate.PlaceGroup(positie, grType) : doc.Create.PlaceGroup(positie, grType);
                            if (newgroup != null && newgroup.IsValidObject)
                            {
                                ret = newgroup.Id;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        // Alle modelgroepen ophalen
        public static List<ElementId> GetAllModelGroups(Document doc)
        {
            // Unlike GroupTypes, this returns an empty list, not null, for an invalid document.
            List<ElementId> ret = new List<ElementId>();
            if (doc == null || !doc.IsValidObject)
            {
                return ret;
            }

            // Get all model groups
            var collector = new FilteredElementCollector(doc).OfClass(typeof(Group));
            collector.OfCategory(BuiltInCategory.OST_IOSModelGroups);
            // Only group instances in the model group category are returned, and only as ids.
            foreach (var groupInstance in collector)
            {
                ret.Add(groupInstance.Id);
            }

            return ret;
        }

        /// <summary>
        /// groepen vervangen
        /// </summary>
        public static ICollection<ElementId> ReplaceGroups(Document doc, string TargetName, string ReplaceName)
        {
            // Holds the ids of the instances whose type was switched to ReplaceName.
            List<ElementId> newGroupInstances = new List<ElementId>();

            // Get all model groups
            var groupInstances = new FilteredElementCollector(doc).OfClass(typeof(Group));
            groupInstances.OfCategory(BuiltInCategory.OST_IOSModelGroups);



            // Find target group type (assuming there's only one type matching the criteria)
            var targetGroupType = new FilteredElementCollector(doc)
                .OfClass(typeof(GroupType))
                .Cast<GroupType>()
                .Where(g => g.Name == ReplaceName)
                .First();

            // By this point the ReplaceName type has been resolved with First over all group
            // types, model and detail alike, so a missing name throws InvalidOperationException
            // before any instance changes; both name comparisons in this method are
            // case-sensitive, unlike in PlaceGroup.
            if (groupInstances != null && groupInstances.Count() > 0)
            {
                // Iterate through each group instance and replace it
                foreach (Group groupInstance in groupInstances)
                {
                    // Only instances whose current type name equals TargetName exactly are
                    // retyped; setting GroupType edits the document, so a transaction must be
                    // open.
                    if (groupInstance.GroupType.Name != TargetName)
                    {
                        continue;
                    }
                    // Replace group instance
                    groupInstance.GroupType = targetGroupType;
                    newGroupInstances.Add(groupInstance.Id);
                }
            }

            return newGroupInstances;
        }

        public static ICollection<ElementId> UngroupGroupInstantie(Document doc, ElementId id)
        {
            // Stays null for an invalid document, an id with no valid element, or an element that
            // is not a group.
            ICollection<ElementId> ret = null;
            if (doc == null || !doc.IsValidObject)
            {
                return ret;
            }

            Element element = doc.GetElement(id);
            if (element == null || !element.IsValidObject)
            {
                return ret;
            }

            Group group = element as Group;
            if (group == null)
            {
                return ret;
            }

            // Ungroup de elementen en de groep bewaren in de toegevoegde elementen lijst
            ret = group.UngroupMembers();

            // Holds the member ids returned by UngroupMembers.
            return ret;
        }

    }
}

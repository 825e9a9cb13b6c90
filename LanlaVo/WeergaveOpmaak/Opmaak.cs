/*
 * Makes the categories of chosen elements transparent or hidden in the active Revit view. Each of
 * the two external commands creates an Opmaak and calls SelecteerEnZet with an Actie. That method
 * uses the current selection, or asks the user to pick elements if nothing is selected. It then
 * turns each element into a category name and passes it to setCatTransparent or setCatHidden.
 * Those methods resolve the name through getCat, retry with an "s" appended, and change the view
 * inside their own transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanlaVo.WeergaveOpmaak
{
    class Opmaak
    {
        /// <summary>
        /// Only Transparant and Verberg cause a change in SelecteerEnZet. With any other value it
        /// still returns Succeeded when elements were found.
        /// </summary>
        public enum Actie { None, Transparant = 100, Verberg = 101, Halftone = 102 };

        /// <summary>
        /// Looks up a category by name. It returns null for a null or invalid document, and also
        /// when the lookup throws, because the exception is caught and dropped.
        /// </summary>
        private Category getCat(Document doc, string Cat)
        {
            if (doc == null || !doc.IsValidObject) return null;

            Category catDef = null;
            try
            {
                catDef = doc.Settings.Categories.get_Item(Cat);
            }
            catch (Exception excp)
            {
                string strMessage = excp.Message;
            }
            return catDef;
        }

        /// <summary>
        /// The transparency goes straight to SetSurfaceTransparency, and it defaults to 50 when not
        /// given.
        /// </summary>
        public void setCatTransparent(Document doc, string Cat, int transparency = 50)
        {
            Category catDef = this.getCat(doc, Cat);
            if (catDef == null)
            {
                // This is a plural fallback: for example, "Wall" finds nothing, so "Walls" is
                // tried. If both lookups fail, the method returns without touching the view.
                Cat += "s";
                catDef = this.getCat(doc, Cat);
            }
            if (catDef == null) return;
            // Only surface transparency is set on this new settings object, and that object is
            // what the view gets for the category.
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            ogs.SetSurfaceTransparency(transparency);

            // A category that cannot be overridden in this view is skipped without opening a
            // transaction.
            if (doc.ActiveView.IsCategoryOverridable(catDef.Id))
            {
                // Changing the view requires an open transaction. The commands use
                // TransactionMode.Manual, so each call starts and commits its own transaction.
                using (Transaction tr = new Transaction(doc, "SOLRADEX: Transparant categorie"))
                {
                    tr.Start();
                    doc.ActiveView.SetCategoryOverrides(catDef.Id, ogs);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// This uses the same lookup and plural fallback as setCatTransparent, but applies a
        /// halftone flag that defaults to false.
        /// </summary>
        public void setCatHalftone(Document doc, string Cat, bool halftone = false)
        {
            Category catDef = this.getCat(doc, Cat);
            if (catDef == null)
            {
                Cat += "s";
                catDef = this.getCat(doc, Cat);
            }
            if (catDef == null) return;
            OverrideGraphicSettings ogs = new OverrideGraphicSettings();
            ogs.SetHalftone(halftone);

            if (doc.ActiveView.IsCategoryOverridable(catDef.Id))
            {
                using (Transaction tr = new Transaction(doc, "SOLRADEX: Halftone categorie"))
                {
                    tr.Start();
                    doc.ActiveView.SetCategoryOverrides(catDef.Id, ogs);
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Hiding is set with SetCategoryHidden instead of override settings. The overridable check
        /// still decides whether anything happens.
        /// </summary>
        public void setCatHidden(Document doc, string Cat, bool hidden = true)
        {
            Category catDef = this.getCat(doc, Cat);
            if (catDef == null)
            {
                Cat += "s";
                catDef = this.getCat(doc, Cat);
            }
            if (catDef == null) return;

            if (doc.ActiveView.IsCategoryOverridable(catDef.Id))
            {
                using (Transaction tr = new Transaction(doc, "SOLRADEX: Verberg categorie"))
                {
                    tr.Start();
                    doc.ActiveView.SetCategoryHidden(catDef.Id, hidden);
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Returns Cancelled only when no elements were gathered. When elements were gathered, or
        /// the pick was aborted, it returns Succeeded.
        /// </summary>
        public Result SelecteerEnZet(UIDocument UiDoc, Actie actie, bool multiselect = true)
        {
            Document doc = UiDoc.Document;
            List<ElementId> targetIds = new List<ElementId>();

            // An existing selection takes priority, so the user is prompted only when nothing is
            // selected.
            ICollection<ElementId> ids = UiDoc.Selection.GetElementIds();
            if (ids.Count() > 0)
            {
                foreach (ElementId id in ids)
                {
                    Element elem = doc.GetElement(id);
                    targetIds.Add(id);
                }
            }
            else
            {
                Reference refence = null;
                IList<Reference> references = null;
                try
                {
                    string msg = string.Empty;
                    if (actie == Actie.Transparant) msg = "Selecteer elementen...";
                    if (actie == Actie.Verberg) msg = "Selecteer te verbergen elementen....";
                    // The prompt stays empty for actions other than Transparant and Verberg. Since
                    // multiselect defaults to true, both commands use PickObjects.
                    if (multiselect) references = UiDoc.Selection.PickObjects(ObjectType.Element, new ElemFilterAll(), msg);
                    else refence = UiDoc.Selection.PickObject(ObjectType.Element, new ElemFilterAll(), msg);
                }
                catch (Exception excp)
                {
                    // Any exception thrown while picking ends the method as Succeeded with no
                    // change, including the one Revit raises when the user presses Escape.
                    return Result.Succeeded;
                }
                // Exactly one of refence and references is filled, depending on multiselect.
                if (refence != null)
                {
                    Element friend = doc.GetElement(refence);
                    targetIds.Add(friend.Id);
                }
                else
                {
                    foreach (Reference reference in references)
                    {
                        Element elem = doc.GetElement(reference);
                        targetIds.Add(elem.Id);
                    }
                }
            }
            if (targetIds.Count() > 0)
            {
                // Each element is handled on its own. Several elements of one category therefore
                // apply the same change once per element, each time in a new transaction.
                foreach (ElementId targetId in targetIds)
                {
                    Element elem = doc.GetElement(targetId);
                    string cat = GetCategoryName(elem);

                    //De opmaak gaat nu transparant/verberg de categorie op basis van de Familynaam, niet op de categorienaam.
                    //Condtie bepaling bestaat om elementen in autodesk FamilieLibraries \famlib worden als Familynaam Views genaamt.
                    if (cat == "Views")
                    {
                        // After the swap, the family name is looked up as a category name, for
                        // example "Tyre" and then "Tyres". When neither matches, this element
                        // changes nothing.
                        ElementId id = elem.GetTypeId();
                        if (id != null)
                        {
                            ElementType type = elem.Document.GetElement(id) as ElementType;
                            if (type != null && type.IsValidObject)
                            {
                                //Waarom wordt het type overschreven met de Familynaam, omdat er setCatTransparent(cat)
                                //hierop is ingeregeld en de extern aangepaste families zoals de pneus Opel Zafira hebben als categorie 'Views'
                                //dus van variable cat wordt type.FamilyName
                                cat = type.FamilyName;
                            }
                        }
                    }

                    if (actie == Actie.Transparant)
                    {
                        // Opmaak has no fields, so a fresh instance behaves the same as the
                        // current one.
                        Opmaak op = new Opmaak();
                        op.setCatTransparent(doc, cat);
                    }
                    else if (actie == Actie.Verberg)
                    {
                        Opmaak op = new Opmaak();
                        op.setCatHidden(doc, cat);
                    }
                }
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// This gives the category's display name, which is the key getCat looks up by.
        /// </summary>
        private string GetCategoryName(Element elem)
        {
            string result = string.Empty;
            result = elem.Category.Name;
            return result;
        }
    }
    public class ElemFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            // Only walls, floors and roof elements pass this filter.
            if (elem is Wall || elem is Floor || elem is RoofBase) return true;
            return false;
        }
        public bool AllowReference(Reference reference, XYZ position)
        {
            throw new NotImplementedException();
        }
    }
    public class ElemFilterAll : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            // Every element passes, so picking is not limited by type.
            return true;
        }
        public bool AllowReference(Reference reference, XYZ position)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Manual transaction mode lets Opmaak open its own transactions. This command runs the
    /// transparent action on whatever is selected or picked.
    /// </summary>
    [TransactionAttribute(TransactionMode.Manual), RegenerationAttribute(RegenerationOption.Manual), JournalingAttribute(JournalingMode.UsingCommandData)]
    public class CatTransparant : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Opmaak op = new Opmaak();
            return op.SelecteerEnZet(uiDoc, Opmaak.Actie.Transparant);
        }
    }

    [TransactionAttribute(TransactionMode.Manual), RegenerationAttribute(RegenerationOption.Manual), JournalingAttribute(JournalingMode.UsingCommandData)]
    public class CatVerberg : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Opmaak op = new Opmaak();
            return op.SelecteerEnZet(uiDoc, Opmaak.Actie.Verberg);
        }
    }
}

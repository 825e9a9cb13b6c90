/*
 * Checks and applies new family names. FamilyNaamControle tests a candidate name against a cached
 * list of the document's families, which ResetFamilyLijst empties so the next check reloads it.
 * RenameFamily opens the family for editing, renames the family inside a project transaction,
 * renames its first type in the same step and commits once at the end.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace BCBPlugin
{
    internal class PluginHelper
    {
        /// <summary>
        /// Static cache shared by every caller, filled lazily by FamilyNaamControle.
        /// </summary>
        private static List<Family> famList;

        public static bool FamilyNaamControle(Document doc, string Name)
        {
            // An empty list counts as stale, so after ResetFamilyLijst the next check reloads the
            // families.
            if (famList == null || famList.Count == 0)
            {
                famList = BepaalFamilieDefinitieLijst(doc);
            }

            // Accepts a name only if it is non-empty and matches no cached family ignoring case;
            // with a family "Deur" present, "deur" returns false.
            return (!string.IsNullOrEmpty(Name) && famList.Where(c => c.Name.ToLower() == Name.ToLower()).FirstOrDefault() == null);

        }

        /// <summary>
        /// Oplossen van verouderde Family lijst.
        /// </summary>
        public static void ResetFamilyLijst()
        {
            // An empty list rather than null still forces a reload, because of the count check
            // above.
            famList = new List<Family>();
        }

        public static void RenameFamily(Document doc, Family Fam, string Name)
        {
            // EditFamily runs before transaction t starts, since Revit refuses to open a family
            // for editing while the project document has an open transaction.
            Document edoc = doc.EditFamily(Fam);

            Transaction t = new Transaction(doc);
            t.Start("BCB: Wijzig Family naam");
            Fam.Name = Name;
            if (edoc != null)
            {
                Transaction te = new Transaction(edoc);
                te.Start("BCB: Wijzig Family");

                ISet<ElementId> symsIds = Fam.GetFamilySymbolIds();
                FamilySymbol familySymbol = doc.GetElement(symsIds.First()) as FamilySymbol;
                familySymbol.Name = Name;

                te.Commit();
                // Closing with false discards the family document without saving it.
                edoc.Close(false);
            }

            var fams = BepaalFamilieInstantieLijst(doc);
            foreach (var f in fams)
            {
                f.Symbol.Name = Name;
                f.Name = Name;
            }

            // Committing last makes the family rename and the type rename one undoable step, named
            // in t.Start.
            t.Commit();
        }

        #region privates

        /// <summary>
        /// Collects all Family elements in the document; this is the list duplicate names are
        /// checked against.
        /// </summary>
        private static List<Family> BepaalFamilieDefinitieLijst(Document doc)
        {
            // Verbond met family
            ElementClassFilter SFamilyKlasse = new ElementClassFilter(typeof(Family));

            FilteredElementCollector Collector = new FilteredElementCollector(doc);

            Collector.WherePasses(SFamilyKlasse);

            return Collector.OfType<Family>().ToList();

        }

        private static List<FamilyInstance> BepaalFamilieInstantieLijst(Document doc)
        {
            // Verbond met family
            ElementClassFilter SFamilyKlasse = new ElementClassFilter(typeof(Family));

            FilteredElementCollector Collector = new FilteredElementCollector(doc);

            Collector.WherePasses(SFamilyKlasse);

            return Collector.OfType<FamilyInstance>().ToList();

        }

        #endregion
    }
}

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace LanlaVo.Invalshoek
{
    /// <summary>
    /// De view templates van de Invalshoek: hun naam begint met starttekenInvalshoekTemplates en een letter voor de
    /// soort (I invalshoek, S schaalset, C categorieset, D displayset, L schaduwset; ViewManipulaties.GetViewSetType).
    /// </summary>
    public class InvalshoekViewTemplate
    {
        public string starttekenInvalshoekTemplates = "#";

        /// <summary>
        /// Kopieert de view templates van het sjabloon naar het project, behalve die het project al onder die naam heeft.
        /// </summary>
        public void ImportInvalshoekTemplates(Document sjabloon, Document project)
        {
            var bestaand = new HashSet<string>(new FilteredElementCollector(project).OfClass(typeof(View)).Cast<View>().Where(v => v.IsTemplate).Select(v => v.Name));
            ICollection<ElementId> ids = new FilteredElementCollector(sjabloon).OfClass(typeof(View)).Cast<View>()
                .Where(v => v.IsTemplate && v.Name.StartsWith(starttekenInvalshoekTemplates) && !bestaand.Contains(v.Name)).Select(v => v.Id).ToList();
            if (ids.Count == 0)
            {
                return;
            }
            using (Transaction t = new Transaction(project, "SOLRADEX: Invalshoeken importeren"))
            {
                t.Start();
                ElementTransformUtils.CopyElements(sjabloon, ids, project, Transform.Identity, new CopyPasteOptions());
                t.Commit();
            }
        }
    }
}

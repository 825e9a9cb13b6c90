/*
 * Revit command that always opens the advanced window wizard search, passing the WUID of the first
 * selected element that has one. Unlike KozijnWizard it does not filter on category: each selected
 * element is checked in order until a WUID is found, and the template default comes from the
 * elements checked so far.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlroVik;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class KozijnWizardPlus : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            String WUID = string.Empty;
            Autodesk.Revit.DB.Parameter wuidParm = null;
            UIDocument currentUIDoc = commandData.Application.ActiveUIDocument;
            ICollection<ElementId> selElements = null;
            if (currentUIDoc.Selection != null)
            {
                selElements = currentUIDoc.Selection.GetElementIds();
            }
            converteer.DefaultKozijnSjabloon = string.Empty;
            if (selElements != null && selElements.Count > 0)
            {
                Document doc = commandData.Application.ActiveUIDocument.Document;
                DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();
                foreach (ElementId elemId in selElements)
                {
                    Parameter parm;
                    // Each element with a non-empty Sjabloon overwrites the default, so the last
                    // one checked wins; e.g. element A with Sjabloon X and no WUID, then B with no
                    // Sjabloon and WUID w1, ends with template X and WUID w1.
                    string val = dlg.GeefStringWaardeUitParameter(doc, elemId, out parm, "Sjabloon");
                    if (!string.IsNullOrEmpty(val))
                    {
                        converteer.DefaultKozijnSjabloon = val;
                    }
                    string wuidWaarde;
                    WUID = dlg.GeefWuidVanElement(doc, elemId, out wuidWaarde, ref wuidParm);
                    if (!string.IsNullOrEmpty(WUID))
                        break;
                }

            }
            ZoekOpdrachtBCB.Execute(commandData, "Kozijnwizard geavanceerd", WUID);

            return Result.Succeeded;
        }


    }
}

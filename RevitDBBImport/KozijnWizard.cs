/*
 * Revit command that starts the window and door wizard, preferring a selected window or door. It
 * clears the shared default window template, looks for the first selected element in the Windows
 * or Doors category, copies that element's "Sjabloon" parameter into
 * converteer.DefaultKozijnSjabloon and reads its WUID. With a WUID it opens the advanced wizard
 * search for that element; without one it asks for a template with no element and searches on the
 * class name.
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
    public class KozijnWizard : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            // Cleared on each run so a template from an earlier selection does not carry over; it
            // is set again only when the chosen element has a non-empty Sjabloon value.
            converteer.DefaultKozijnSjabloon = string.Empty;
            UIDocument currentUIDoc = commandData.Application.ActiveUIDocument;
            Document doc = currentUIDoc.Document;
            String WUID = string.Empty;
            ICollection<ElementId> selElements = null;
            if (currentUIDoc.Selection != null)
            {
                selElements = currentUIDoc.Selection.GetElementIds();
                ElementId elemIdKozijn = null;
                if (selElements != null && selElements.Count > 0)
                {
                    foreach (ElementId elemId in selElements)
                    {
                        Element elem = doc.GetElement(elemId);
                        if (elem != null && elem.IsValidObject)
                        {
                            // Matching on built-in category ids recognises Windows and Doors
                            // in any language; an element without a category
                            // would throw here.
                            ElementId catId = elem.Category.Id;
                            if (catId.Equals(new ElementId(BuiltInCategory.OST_Windows)) || 
                                catId.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                            {
                                // Only the first window or door counts; other selected elements
                                // and any later windows or doors are ignored.
                                elemIdKozijn = elemId;
                                break;
                            }

                        }
                    }
                }
                if (elemIdKozijn != (ElementId)null)
                {
                    Autodesk.Revit.DB.Parameter wuidParm = null;
                    DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();
                    Parameter parm;
                    string val = dlg.GeefStringWaardeUitParameter(doc, elemIdKozijn, out parm, "Sjabloon");
                    if (!string.IsNullOrEmpty(val))
                    {
                        converteer.DefaultKozijnSjabloon = val;
                    }
                    
                    string wuidWaarde;
                    // WUID stays empty when no window or door is selected or the element has none,
                    // which sends the command to the plain wizard branch below.
                    WUID = dlg.GeefWuidVanElement(doc, elemIdKozijn, out wuidWaarde, ref wuidParm);
                }
            
            }
            if (!string.IsNullOrEmpty(WUID))
            {
                ZoekOpdrachtBCB.Execute(commandData, "Kozijnwizard geavanceerd", WUID);
            }
            else {
                DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();
                // Called with a null element, unlike the selection-based lookups above.
                dlg.GeefKozijnSjabloonVanElement(currentUIDoc, doc, null);
                String toonterm = this.GetType().Name;
                ZoekOpdrachtBCB.Execute(commandData, toonterm);
            }

            return Result.Succeeded;
        }
    }
}

/*
 * Adds FindPrintSetting to Revit documents. It collects the document's PrintSetting elements and
 * returns the first one when the name is empty, otherwise the first whose Name matches exactly, or
 * null when none does. A null document or name throws ArgumentNullException instead of returning
 * null.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using DhRevitDBB.Exceptions;
using DhRevitDBB.ISO;
using System.Linq;
using SolbeDex;
using ZenneZo;
using System.Windows.Interop;
using System.Windows.Forms;
using SOLRADEXImportDhData;

namespace LanlaVo.Navigator
{
    public static class DocumentExtensions
    {
        public static Autodesk.Revit.DB.PrintSetting FindPrintSetting(this Document document, string name)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            using (var coll = new FilteredElementCollector(document))
            {
                var printSetting = coll.OfClass(typeof(PrintSetting)).Cast<PrintSetting>().FirstOrDefault();

                if (String.IsNullOrEmpty(name))
                {
                    return printSetting;
                }

                return coll.OfClass(typeof(PrintSetting)).Cast<PrintSetting>().FirstOrDefault(
                    ps => ps.Name == name);
            }
        }
    }

}

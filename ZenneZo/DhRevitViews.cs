/*
 * Declares DhRevitViews, an empty class with only a parameterless constructor and no state or
 * behavior.
 */
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Document = Autodesk.Revit.DB.Document;


namespace ZenneZo
{
    public class DhRevitViews
    {


        public DhRevitViews()
        {
            
        }

    }
}

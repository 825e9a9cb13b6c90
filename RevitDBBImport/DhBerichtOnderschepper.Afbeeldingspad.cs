/*
 * Works out which PNG image belongs to a window frame type, looking in a CAD folder for the
 * current Revit file under the user's data map. The file name comes from the element's type name
 * or, when that file is missing, from the type's window type ID parameter. If no valid element is
 * given, the name from converteer.KozijnVolgensCAD is used instead.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using ZenneZo;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : System.Windows.Forms.Form
    {
        #region functies

        /// <summary>
        /// Bepaalt het pad naar het PNG-bestand van een kozijntype in de CAD-datamap.
        /// </summary>
        /// <param name="element">Het huidige element</param>
        /// <returns>Het pad naar het PNG-bestand van het element</returns>
        private string GetPathToPNGImage(Autodesk.Revit.DB.Element element)
        {
            // Initialiseer de path
            string path = ZenneZo.ProjectUtils.GeefMap(
                ZenneZo.ProjectUtils.ConfigNivo.gebruiker,
                ZenneZo.ProjectUtils.ConfigMap.data);
            string bestandsnaam = ZenneZo.ProjectUtils.GeefRvtBestandNaam();

            // The folder ends in a backslash, so Path.Combine only appends the file name, e.g.
            // data map D:\Data and file Project give D:\Data\Project\Data\CAD\.
            path += @"\" + bestandsnaam + @"\Data\CAD\";
            string fullpath = Path.Combine(path, converteer.KozijnVolgensCAD + ".png");

            if (element != null && element.IsValidObject)
            {
                // With a valid element, the default path is dropped, so an empty string is
                // returned if no name can be derived.
                fullpath = string.Empty;
                FamilySymbol symbol = element as FamilySymbol;
                FamilyInstance instance = element as FamilyInstance;
                // A placed instance is resolved to its type, so types and instances share one
                // image.
                if (symbol == null && instance != null && instance.IsValidObject)
                    symbol = instance.Symbol;
                if (symbol != null && symbol.IsValidObject)
                {
                    string value = symbol.Name;
                    // For example, type name "Merk A1" gives A1.png.
                    if (!string.IsNullOrEmpty(symbol.Name) &&
                        symbol.Name.StartsWith("Merk ", StringComparison.InvariantCultureIgnoreCase))
                        value = value.Replace("Merk ", "");
                    if (!string.IsNullOrEmpty(value))
                        fullpath = Path.Combine(path, value + @".png");

                    // The type ID is tried only when the name-based file is missing, and its path
                    // is returned without checking that it exists.
                    if (string.IsNullOrEmpty(fullpath) || !File.Exists(fullpath))
                    {
                        var mark = symbol.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                        if (mark != null && mark.HasValue)
                        {
                            var markvalue = mark.AsString();
                            if (!string.IsNullOrEmpty(markvalue))
                                fullpath = Path.Combine(path, markvalue + @".png");
                        }
                    }
                }
            }
            return fullpath;
        }
        #endregion //functies
    }
}

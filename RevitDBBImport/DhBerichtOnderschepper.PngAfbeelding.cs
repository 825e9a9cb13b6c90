/*
 * Builds the path of a PNG image in the project's CAD data folder for a Revit element. A default
 * name from converteer.KozijnVolgensCAD applies only when the element is null or invalid;
 * otherwise the name comes from the element's family type, falling back to its WINDOW_TYPE_ID
 * parameter.
 */
using Autodesk.Revit.DB;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhRevitAlgemeen;
using ZenneZo;
using DhRevitDBBCommon;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        private string GetPathToPNGImage(Element element)
        {
            string cadMap = ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.PROJECT, ProjectUtils.ConfigMap.DATA);
            string rvtNaam = ProjectUtils.GeefRvtBestandNaam();
            // Folder layout is data folder, then the .rvt file name, then Data\CAD.
            cadMap = cadMap + "\\" + rvtNaam + "\\Data\\CAD\\";
            string pngPad = System.IO.Path.Combine(cadMap, converteer.KozijnVolgensCAD + ".png");
            if (element != null && element.IsValidObject)
            {
                // Cleared so a valid element with no usable type returns an empty string instead
                // of the default path.
                pngPad  = string.Empty;
                FamilySymbol familySymbol = element as FamilySymbol;
                FamilyInstance familyInstance = element as FamilyInstance;
                if (familySymbol == null && familyInstance != null && familyInstance.IsValidObject)
                {
                    // An instance is resolved to its type, so instance and type give the same
                    // image.
                    familySymbol = familyInstance.Symbol;
                }
                if (familySymbol != null && familySymbol.IsValidObject)
                {
                    string afbeeldingNaam = familySymbol.Name;
                    if (!string.IsNullOrEmpty(familySymbol.Name) && familySymbol.Name.StartsWith("Merk ", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Replace is case-sensitive and removes every occurrence, so "Merk A1"
                        // becomes "A1".
                        afbeeldingNaam = afbeeldingNaam.Replace("Merk ", "");
                    }
                    if (!string.IsNullOrEmpty(afbeeldingNaam))
                    {
                        pngPad = System.IO.Path.Combine(cadMap, afbeeldingNaam + ".png");
                    }
                    // The fallback path is returned without checking whether that file exists.
                    if (string.IsNullOrEmpty(pngPad) || !File.Exists(pngPad))
                    {
                        Parameter parameter = familySymbol.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                        if (parameter != null && parameter.HasValue)
                        {
                            afbeeldingNaam = parameter.AsString();
                            if (!string.IsNullOrEmpty(afbeeldingNaam))
                            {
                                pngPad = System.IO.Path.Combine(cadMap, afbeeldingNaam + ".png");
                            }
                        }
                    }
                }
            }
            return pngPad;
        }
    }
}

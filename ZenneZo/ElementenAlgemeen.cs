using Autodesk.Revit.UI;
using DhDocument2024;
using Autodesk.Revit.DB;                        //basisfunctionaliteit van API
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;                //nodig voor verplichte code van Revit add-in
using Autodesk.Revit.Exceptions;
using System.Windows.Forms;
using LorsaLin;
using DhShortWUID;

namespace ZenneZo
{
}

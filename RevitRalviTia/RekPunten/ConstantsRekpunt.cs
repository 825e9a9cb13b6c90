/*
 * Holds the ribbon name, label, tooltip and long description for the basic measuring point
 * command, plus help index 1.
 */
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using ZenneZo;


namespace RevitRalviTia.RekPunten
{
    public class ConstantsRekpunt
    {
        public const string Name = "Rekpunt";
        public const string Tekst = "Rekpunt";

        public const string Tooltip = "Plaats een Rekpunt";
        public const string LongDescription = "Plaats het Rekpunt in de tekening en vul de formule in bij parameter Rek_X, Rek_Y en Rek_Z";
        public const int HelpLink = 1;
    }
}

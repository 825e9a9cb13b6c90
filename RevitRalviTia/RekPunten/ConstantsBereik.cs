/*
 * Holds the ribbon texts for the command that places a measuring point with a range: the rest of
 * the description asks for a formula in parameters Rek_X, Rek_Y and Rek_Z, then resizing the range
 * by grips or parameters and rotating it if needed.
 */
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using ZenneZo;


namespace RevitRalviTia.RekPunten
{
    public class ConstantsBereik
    {
        public const string Name = "Bereik";
        public const string Tekst = "Rekpunt met bereik";

        public const string Tooltip = "Plaats een Rekpunt met bereik";
        public const string LongDescription = "Plaats het Bereik in de tekening, en vul de formule in bij parameter Rek_X, Rek_Y en Rek_Z\n" +
                                  "Pas na het plaatsen de afmeting van het bereik aan. Het bereik kan ook worden geroteerd.\n" +
                                  "De afmeting van het bereik kan met grips of met de parameter Breedte, Diepte of Hoogte worden aangepast";
        /// <summary>
        /// The same help index 1 that StartApp passes to every GeefLink call.
        /// </summary>
        public const int HelpLink = 1;
    }
}

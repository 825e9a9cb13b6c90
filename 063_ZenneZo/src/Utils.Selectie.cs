using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    /// <summary>
    /// De statusregel van een lange opdracht en de bewaarde selectie, waarin vervangen elementen door hun opvolger
    /// worden vervangen.
    /// </summary>
    public partial class Utils
    {
        public static string StatusTekst { get; private set; } = string.Empty;

        public static List<ElementId> ReserveSelectieVanElementen { get; set; } = new List<ElementId>();

        public static void SetStatusText(string tekst) => StatusTekst = tekst ?? string.Empty;

        public static void RegistreerVervangenElement(ElementId oud, ElementId nieuw)
        {
            int i = ReserveSelectieVanElementen.IndexOf(oud);
            if (i >= 0)
                ReserveSelectieVanElementen[i] = nieuw;
        }
    }
}

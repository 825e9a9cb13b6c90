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

        /// <summary> Een element dat door een ander is vervangen (bij het omzetten naar BCB-objecten). </summary>
        public class VervangenElement
        {
            public ElementId OrgId;
            public ElementId NewId;
        }

        /// <summary> De vervangingen van de lopende omzetting, in volgorde; wie een omzetting begint maakt de lijst leeg. </summary>
        public static List<VervangenElement> VervangenElementen { get; set; } = new List<VervangenElement>();

        public static void RegistreerVervangenElement(ElementId oud, ElementId nieuw)
        {
            VervangenElementen?.Add(new VervangenElement { OrgId = oud, NewId = nieuw });
            int i = ReserveSelectieVanElementen.IndexOf(oud);
            if (i >= 0)
                ReserveSelectieVanElementen[i] = nieuw;
        }
    }
}

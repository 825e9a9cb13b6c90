using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ZenneZo
{
    public partial class Utils
    {
        /// <summary>
        /// Het verzoek dat de add-ins delen: een reeks objecten die via een ExternalEvent wordt afgehandeld; het laatste
        /// resultaat (LastReeksRequestResult) is het object dat nu wordt geplaatst.
        /// </summary>
        public static CommonRequest Request { get; set; } = new CommonRequest();
        public static Autodesk.Revit.UI.ExternalEvent ExEvent { get => Request.ExEvent; set => Request.ExEvent = value; }
        /// <summary> Of een BCB-conversie (121) loopt. </summary>
        public static bool BCBConversieHasStarted { get; set; }

        /// <summary>
        /// Versies van de NLRS naamgeving, oplopend.
        /// </summary>
        public enum NLRSVersie { Onbekend, V3_2, NLRS2023 }
        /// <summary> Het nummer van de nieuwste NLRS-versie, die de conversie van de Navigator toepast (NLRS2023). </summary>
        public static string NLRSVersienummer() => NLRSVersie.NLRS2023.ToString().Substring("NLRS".Length);

        /// <summary>
        /// Een object uit een reeks met de elementen die het vervangt en de eigenschappen die bij plaatsing gezet worden.
        /// </summary>
        public class ObjectEnElements
        {
            public string Naam = string.Empty;
            public List<Element> Elements = new List<Element>();
            public ElementId ObjectId;
            public List<string> ZoekTermen = new List<string>();
            public bool Behandeld;
            public bool ZetSpecifiekeParams;
            public bool IsExternal;
            public bool IsLoadBearing;
            public string NlSfb = string.Empty;
            public BoundingBoxXYZ Box;
        }
    }
}

using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// Gegevens van het ontwerpkozijn die PragmaVlak bij het herkennen van vullingen leest: het Revit-document
    /// (Global en Shared Parameters) en de vertaallijst van familienamen (sleutel naam, of naam:type, of
    /// instantieparameterN) naar bcb-vullingnamen. Zonder lijst worden de namen niet vertaald.
    /// </summary>
    public static class OntwerpKozijn
    {
        public static Document RevitDocument;
        public static Dictionary<string, string> KozijnvullingenMappinglijst;
    }
}

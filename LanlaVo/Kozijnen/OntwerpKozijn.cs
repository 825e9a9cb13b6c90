using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TelroRix;

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// Gegevens van het ontwerpkozijn die PragmaVlak bij het herkennen van vullingen leest: het Revit-document
    /// (Global en Shared Parameters) en de vertaallijst van familienamen (sleutel naam, of naam:type, of
    /// instantieparameterN) naar bcb-vullingnamen. Zonder lijst worden de namen niet vertaald.
    /// Daarnaast het plaatsen van een ontwerpkozijn naar een sjabloon en van een vulling in zijn vlakken.
    /// </summary>
    public static class OntwerpKozijn
    {
        public static Document RevitDocument;
        public static Dictionary<string, string> KozijnvullingenMappinglijst;

        /// <summary>
        /// Plaatst een ontwerpkozijn (een wand van het type wt) met de breedte en hoogte (mm) van het sjabloon, dat in
        /// bestand staat, vanaf location naar links op de bouwlaag van de actieve view (anders de eerste); zonder
        /// bestand gebeurt niets.
        /// </summary>
        public static Wall maakKozijnVanXmlData(Document doc, WallType wt, XYZ location, string bestand, DhKozijnSjabloon sjabloon)
        {
            if (!File.Exists(bestand))
            {
                TaskDialog.Show("Ontwerpkozijn", "Het sjabloon " + bestand + " bestaat niet.");
                return null;
            }
            Level level = doc.ActiveView?.GenLevel ?? new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstOrDefault() as Level;
            XYZ eind = location + new XYZ(-1, 0, 0) * ZenneZo.Utils.MToF(sjabloon.totaleBreedte / 1000);
            using (Transaction trans = new Transaction(doc, "SOLRADEX: Plaats ontwerpkozijn " + sjabloon.Naam))
            {
                trans.Start();
                Wall wand = Wall.Create(doc, Line.CreateBound(location, eind), wt.Id, level.Id, ZenneZo.Utils.MToF(sjabloon.totaleHoogte / 1000), 0, false, false);
                trans.Commit();
                return wand;
            }
        }

        /// <summary>
        /// Geeft de gekozen vlakken (panelen) van een ontwerpkozijn het type van de geladen familie familynaam.
        /// </summary>
        public static void plaatsVulling(UIApplication uiapp, string familynaam)
        {
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            FamilySymbol symbool = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().FirstOrDefault(s => s.FamilyName == familynaam);
            if (symbool == null)
            {
                TaskDialog.Show("Ontwerpkozijn", "De vulling " + familynaam + " is niet in het project geladen.");
                return;
            }
            List<Panel> panelen = uidoc.Selection.GetElementIds().Select(id => doc.GetElement(id)).OfType<Panel>().ToList();
            if (panelen.Count == 0)
            {
                TaskDialog.Show("Ontwerpkozijn", "Selecteer eerst de vlakken van het ontwerpkozijn.");
                return;
            }
            using (Transaction trans = new Transaction(doc, "SOLRADEX: Plaats vulling " + familynaam))
            {
                trans.Start();
                if (!symbool.IsActive) symbool.Activate();
                foreach (Panel paneel in panelen)
                {
                    paneel.Symbol = symbool;
                }
                trans.Commit();
            }
        }
    }
}

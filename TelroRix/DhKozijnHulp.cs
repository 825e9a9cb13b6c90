using System.Drawing;
using System.Linq;
using System.Xml;

namespace TelroRix
{
    /// <summary>
    /// De hulp tools van de editor: iconen, de matrix export en het omzetten naar een abstract kozijn.
    /// </summary>
    public partial class DhKozijn
    {
        public Bitmap Icon2D
        {
            get { return ActiefSegment.Aanzicht.Icon2D; }
        }

        public Bitmap Icon3D
        {
            get { return ActiefSegment.Aanzicht.Icon; }
        }

        /// <summary>
        /// De vlakken van het grid met hun indeling, plaats en maat; null (met een melding) zonder vlakken.
        /// </summary>
        public XmlDocument XmlMatrixWrite()
        {
            var vlakken = ActiefSegment.Grid?.Vlakken;
            if (vlakken == null || vlakken.Count == 0)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Matrix export", "Het kozijn heeft geen vlakken.", "XmlMatrixWrite()", "DhKozijn"));
                return null;
            }
            var doc = new XmlDocument();
            XmlElement matrix = doc.CreateElement("Matrix");
            doc.AppendChild(matrix);
            matrix.SetAttribute("Kozijn", Naam);
            matrix.SetAttribute("Merk", KozijnMerk);
            matrix.SetAttribute("Serie", DhKozijnSessieFactory.Huidig().ActieveSerie?.Naam ?? DhKozijnConst.Instellingen.Matrix.DEFAULT_VALUE);
            foreach (FrameGridCell vlak in vlakken)
            {
                XmlElement node = doc.CreateElement("Vlak");
                node.SetAttribute("Indeling", vlak.Indeling);
                node.SetAttribute("Rij", vlak.RijBegin + "-" + vlak.RijEind);
                node.SetAttribute("Kolom", vlak.KolomBegin + "-" + vlak.KolomEind);
                node.SetAttribute("Breedte", System.Math.Round(vlak.Bounds().Lengte).ToString());
                node.SetAttribute("Hoogte", System.Math.Round(vlak.Bounds().Hoogte).ToString());
                matrix.AppendChild(node);
            }
            return doc;
        }

        /// <summary>
        /// Zet het kozijn (null: dat van de sessie) om naar de eerste serie waarvan het merk "abstract" bevat.
        /// </summary>
        public static bool ConverteerNaarAbstract(DhKozijn kozijn)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            kozijn = kozijn ?? sessie.Kozijn;
            DhKozijnSerie serie = sessie.KozijnSeries.FirstOrDefault(s => s.InfoMerk.Record.Waarde.ToLower().Contains("abstract"));
            if (kozijn == null || serie == null)
            {
                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Abstract kozijn", "Er is geen abstracte serie.", "ConverteerNaarAbstract()", "DhKozijn"));
                return false;
            }
            if (!kozijn.ActiefSegment.ConverteerSerie(serie)) { return false; }
            kozijn.ActiefSegment.Aanzicht.Herteken();
            kozijn.ActiefSegment.Aanzicht.MaakGeometrie();
            return true;
        }
    }
}

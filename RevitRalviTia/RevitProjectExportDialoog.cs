using System.Windows.Forms;
using Autodesk.Revit.DB;
using DhExportNaarDhg;
using DhGeometrie;
using DhGeometrieUI;
using ZenneZo;
using Form = System.Windows.Forms.Form;

namespace RevitRalviTia
{
    /// <summary>
    /// Dialoog van de export naar DHG: de uitvoermap, Exporteren (het hele document met de instellingen van ExportData,
    /// door de controller) en het verloop in de viewer, met de geometrie van de gekozen stap.
    /// </summary>
    public class RevitProjectExportDialoog : Form
    {
        private readonly TextBox tbMap = new TextBox { Dock = DockStyle.Top };
        private readonly RevitRalviTiaViewer mViewer = new RevitRalviTiaViewer { Dock = DockStyle.Fill };
        private readonly DhGeom2DViewer mGeometrie = new DhGeom2DViewer { Dock = DockStyle.Right, Width = 400 };

        public WCExporteerData ExportData { get; set; }

        public RevitProjectExportDialoog(Document doc, DhWCExportController controller)
        {
            Text = "Export naar DHG";
            Width = 1000;
            Height = 600;
            ExportData = new WCExporteerData(doc, ProjectUtils.projDir);
            tbMap.Text = ExportData.DhgPad;
            var exporteer = new Button { Text = "Exporteren", Dock = DockStyle.Bottom };
            exporteer.Click += (s, e) =>
            {
                ExportData.DhgPad = tbMap.Text;
                controller.ExportData = ExportData;
                controller.ExporteerNaarDhgs(doc);
            };
            Controls.Add(mViewer);
            Controls.Add(mGeometrie);
            Controls.Add(tbMap);
            Controls.Add(exporteer);
        }

        public void ToonEnkeleGeometrie(DhGeGeometrie geo)
        {
            mGeometrie.ObjectIn = geo;
            mGeometrie.Toon();
        }
    }
}

/*
 * Revit external command that opens the DHG export settings dialog. It starts the same libraries
 * and derives the prefix and name in the same way as the direct export command. If the document
 * stores no output path, it stores RalviTiaWerkData under the project directory, creating that
 * folder first. It then builds the dialog from the document and the controller, enables feedback,
 * and makes the controller use the dialog's ExportData before showing the dialog.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.IO;
using DhExportNaarDhg;
using ZenneZo;
using LorsaLin;
using DhGeometrie;
using Autodesk.Revit.DB.Structure;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;

namespace RevitRalviTia
{
    [Transaction(TransactionMode.Manual)]
    public class RevitProjectExportInstellingen : IExternalCommand
    {
        const double _offset = 0.1;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Autodesk.Revit.DB.Document RevitDocument = commandData.Application.ActiveUIDocument.Document;
            LorsaLin.DhDll.Opstarten();
            DhGeometrie.DhDll.Opstarten();
            DhDocument.DhDll.Opstarten();
            DhExportNaarDhg.DhWCExportController WCController 
                 = new DhExportNaarDhg.DhWCExportController();
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;

            ProjectInfo projInfo = RevitDocument.ProjectInformation;
            string teprefix = projInfo.Number;
            if (teprefix.Contains("<") || string.IsNullOrEmpty(teprefix))
            {
                teprefix = string.Empty;
            }
            // This prefix goes onto the controller's first ExportData, which is replaced further
            // down by the dialog's ExportData.
            WCController.ExportData.ProjectPrefix = teprefix;
            string tenaam = string.Empty;
            if (string.IsNullOrEmpty(teprefix) && (null != projInfo))
            {
                tenaam = projInfo.Name;
            }
            if (tenaam.Contains("<") || string.IsNullOrEmpty(tenaam))
            {
                tenaam = ProjectUtils.GeefRvtBestandNaam();
            }

            // An output path already stored in the document is left unchanged; only a missing or
            // empty one gets the default.
            if (string.IsNullOrEmpty(ProjectUtils.InqCYLEBEXOutputPad(RevitDocument)))
            {
                // zet standaard:
                string wctuitvoerpad = Path.Combine(ProjectUtils.projDir, "RalviTiaWerkData");
                if (!Directory.Exists(wctuitvoerpad))
                {
                    Directory.CreateDirectory(wctuitvoerpad);
                }
                ProjectUtils.updateCYLEBEXOutputPadInDocument(RevitDocument, wctuitvoerpad);
            }

            RevitProjectExportDialoog exportControls = new RevitProjectExportDialoog(RevitDocument, WCController );
            exportControls.ExportData.GeefDhgFeedback = true;
            // From here the controller and the dialog hold the same ExportData object, so the
            // feedback flag and the project name set here apply to both.
            WCController.ExportData = exportControls.ExportData;
            WCController.ExportData.ProjectNaam = tenaam;
            exportControls.ShowDialog();
            return Result.Succeeded;
        }
   }
}

/*
 * Revit external command that exports the active document to DHG files. It starts three libraries,
 * creates an export controller, and takes a prefix from the project number and a name from the
 * project name or the RVT file name. With a selection, it builds one export item: selected groups
 * are sent as group types, other selected elements as elements, and four section types are
 * requested under RalviTiaWerkData. Without a selection, it replaces ExportData with one built
 * from the document and the project directory. Both paths then call ExporteerNaarDhgs.
 */
using System;
using System.Collections.Generic;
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
    public class RevitProjectExport : IExternalCommand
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
            // A project number that contains "<" counts as no number, so the prefix becomes empty.
            if (teprefix.Contains("<") || string.IsNullOrEmpty(teprefix))
            {
                teprefix = string.Empty;
            }
            WCController.ExportData.ProjectPrefix = teprefix;
            string tenaam = string.Empty;
            // The project name is read only when there is no usable prefix; with a prefix such as
            // "123", tenaam stays empty and falls through to the RVT file name below.
            if (string.IsNullOrEmpty(teprefix) && (null!=projInfo))
            {
                tenaam = projInfo.Name;
            }
            if (tenaam.Contains("<") || string.IsNullOrEmpty(tenaam))
            {
                tenaam = ProjectUtils.GeefRvtBestandNaam();
            }
            // This direct export sets no geometry to show and turns DHG feedback off, unlike the
            // settings command, which turns feedback on.
            WCController.ExportData.TeTonenGeometrie = null;
            WCController.ExportData.GeefDhgFeedback = false;
            // A non-empty selection exports only the selected items; an empty one exports the
            // whole document with default export data.
            if (uiDoc.Selection.GetElementIds().Count > 0)
            {
                DhExportNaarDhg.WCExporteerDhgData dataVoorDhg = new DhExportNaarDhg.WCExporteerDhgData();
                // alle groepen staan op false. 
                WCController.ExportData.WCAlleGroepen  = false;
                WCController.ExportData.DhgPad 
                    = Path.Combine(ProjectUtils.projDir,"RalviTiaWerkData");
                // With a name from the file name, the output is
                // "<projDir>/RalviTiaWerkData/<name>.dhg"; teprefix is only used when tenaam is
                // still empty.
                dataVoorDhg.dhgNaam = Path.Combine(WCController.ExportData.DhgPad, !string.IsNullOrEmpty(tenaam) ? tenaam : teprefix) + ".dhg";
                // Ids of the document's Group elements, used to tell selected groups apart from
                // ordinary elements.
                ICollection<ElementId> teganalyserengroepids = 
                    Utils.GetElementIdsOfType(RevitDocument, typeof(Group));
                foreach (Autodesk.Revit.DB.ElementId id in  uiDoc.Selection.GetElementIds())
                {
                    // Each selected group instance adds its own group-type entry, so two selected
                    // instances of one type add two entries.
                    if (teganalyserengroepids.Contains(id))
                    {
                        Group groep = RevitDocument.GetElement(id) as Autodesk.Revit.DB.Group;
                        WCGroupTypeData wcGroepsType = new WCGroupTypeData();
                        wcGroepsType.DeGroupType = groep.GroupType;
                        wcGroepsType.GroupFamilyName = groep.GroupType.FamilyName;
                        WCController.ExportData.WCGroupTypes.Add(wcGroepsType);
                    }
                    else
                    {
                        dataVoorDhg.TeExporterenElementen.Add(uiDoc.Document.GetElement(id));
                    }
                }
                // These four section types are requested for the single DHG item built here.
                dataVoorDhg.TeGenererenSnedeTypes.Add(SnedeType.DrieD);
                dataVoorDhg.TeGenererenSnedeTypes.Add(SnedeType.Raamwerk);
                dataVoorDhg.TeGenererenSnedeTypes.Add(SnedeType.Plattegrond);
                dataVoorDhg.TeGenererenSnedeTypes.Add(SnedeType.BovenAanzicht);

                WCController.ExportData.WCTeExporterenDhgs.Add(dataVoorDhg);

                WCController.ExportData.ProjectNaam = tenaam;

                // ProjectPad is set only when the project information has the shared
                // project-folder parameter; otherwise it keeps its earlier value.
                Parameter paramProjectFolder =
                    projInfo.LookupParameter(SharedParameters.SharedParametersBeheer.SharedParamsFileProjectFolder());
                if (null!=paramProjectFolder)
                {
                    WCController.ExportData.ProjectPad = paramProjectFolder.AsString();
                }
                // The model path joins the project's Modellen folder with the RVT file name, even
                // when tenaam came from the project name.
                string model_pad = ProjectUtils.GeefMap(ProjectUtils.ConfigNivo.Project, ProjectUtils.ConfigMap.Modellen);
                string project_naam = ProjectUtils.GeefRvtBestandNaam();
                string model_FullName = Path.Combine(model_pad, project_naam);
                WCController.ExportData.ProjModPad = model_pad;
                WCController.ExportData.GebouwModelFullName = model_FullName;
                WCController.ExporteerNaarDhgs(RevitDocument);
            }
            else
            {
                // The prefix, geometry and feedback values set earlier belong to the replaced
                // object; only ProjectNaam is set again on the new one.
                WCController.ExportData 
                    = new DhExportNaarDhg.WCExporteerData(RevitDocument, ProjectUtils.projDir);
                WCController.ExportData.ProjectNaam = tenaam;
                WCController.ExporteerNaarDhgs(RevitDocument);

            }
            return Result.Succeeded;
        }
    }
}

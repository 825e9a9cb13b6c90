/*
 * Turns the export settings in ExportData into a list of export jobs and writes each job to one or
 * more .Dhg files. ExporteerNaarDhgs runs first. For each design option it builds a filtered
 * element collector from the design option, phase and category choices. It then adds jobs to
 * WCTeExporterenDhgs: one per top-level group instance, one for the whole document, or one per
 * design option. At the end it calls Exporteer. Exporteer runs DhWCNaarDhgConverter over each
 * job's elements in three passes and logs any failed results. It then saves the file and can also
 * write a node-resolved copy and a file of elevations. ExportData is the shared state between the
 * two steps, and TeTonenGeometrie ends up holding a copy of the last job's geometry.
 */
using System;
using System.Collections.Generic;
using System.IO;


using Autodesk.Revit.DB;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using ZenneZo;
using SolbeDex;

namespace DhExportNaarDhg
{
    public class DhWCExportController
    {
        public WCExporteerData ExportData = new WCExporteerData();

        public bool Exporteer(Document doc)
        {
            // Reset first, so the value stays null when there are no jobs to export.
            ExportData.TeTonenGeometrie = null;


            foreach (WCExporteerDhgData dhgExportData in ExportData.WCTeExporterenDhgs)
            {
                // Opens a log scope per job; it is closed by the Pop and StopLoggen at the end of
                // the loop body, so an early exit between them would leave the scope open.
                DhStackTrace.StartLoggen(DhStackTrace.LogFilter.Geometrie, "Exporteer dhg");
                DhStackTrace.ZetWaardeActieveNode(dhgExportData.GeGeometrie);
                DhStackTrace.Push(DhStackTrace.LogFilter.Geometrie, "dhg", dhgExportData.dhgNaam);
                DhStackTrace.ZetWaardeActieveNode(dhgExportData.GeGeometrie);

                DhWCNaarDhgConverter dhWCNaarDhgConverter = new DhWCNaarDhgConverter();

                string projModPad = ExportData.ProjModPad;
                // The converter receives an empty string rather than null when no project model
                // path is set.
                if (string.IsNullOrEmpty(projModPad))
                {
                    projModPad = string.Empty;
                }

                // Shared across all three converter passes, so the elements recorded by the first
                // pass are handed on to the later ones.
                ICollection<Element> verwerkteElementen = new List<Element>();

                // First pass: the job's main elements, converted with the doc argument, whereas
                // the later passes use the job's own RevitDocument.
                dhWCNaarDhgConverter.WCNaarDhg(doc, dhgExportData.TeExporterenElementen, verwerkteElementen, dhgExportData.GeGeometrie, dhgExportData.GeGeometrie.Model3D, projModPad);

                // Only group jobs set PositieInModel. The transform is built from that group
                // position and the origin and applied after the first pass, before the grid, area
                // and loose elements are converted.
                if (dhgExportData.PositieInModel != null)
                {
                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.VerplaatsRelatief(dhgExportData.PositieInModel, new DhGePunt(0, 0, 0));

                    dhgExportData.GeGeometrie.Model3D.Transformeer(transformatie);
                }

                // The grid and area elements go in as StramienElementen, the only pass of WCNaarDhg
                // that converts grids and areas; the (empty) processed list takes the element slot.
                dhWCNaarDhgConverter.WCNaarDhg(dhgExportData.RevitDocument, verwerkteElementen, dhgExportData.TeExporterenStramienElementen, dhgExportData.GeGeometrie, dhgExportData.GeGeometrie.Model3D, projModPad);
                dhWCNaarDhgConverter.WCNaarDhg(dhgExportData.RevitDocument, dhgExportData.TeExporterenLosseElementen, verwerkteElementen, dhgExportData.GeGeometrie, dhgExportData.GeGeometrie.Model3D, projModPad);

                // Failed results from all three passes are logged together, each under its message
                // and the element name.
                for (int i = 0; i < dhWCNaarDhgConverter.Resultaten.Count; i++)
                {
                    if (!dhWCNaarDhgConverter.Resultaten[i].Resultaat)
                    {
                        DhStackTrace.Push(DhStackTrace.LogFilter.Geometrie, dhWCNaarDhgConverter.Resultaten[i].Melding, (dhWCNaarDhgConverter.Resultaten[i].Object as Element).Name);
                        DhStackTrace.ZetWaardeActieveNode(ExportData.TeTonenGeometrie);
                        DhStackTrace.Pop(dhWCNaarDhgConverter.Resultaten[i]);
                    }
                }

                // The main file is saved before the optional derived files are written.
                dhgExportData.DhgOpslaan();

                if (ExportData.KnopenOplossen)
                {
                    WCExporteerDhgData dhNieuweDhgData = new WCExporteerDhgData();
                    // The node-resolved result is saved as a separate file next to the main one; a
                    // job named "P1-Hal.Dhg" also writes "P1-Hal knopen.dhg".
                    dhNieuweDhgData.GeGeometrie = DhGeKnoopOplosser.LosKnopenOp(dhgExportData.GeGeometrie, true, true, true, false);
                    dhNieuweDhgData.dhgNaam = Path.Combine(Path.GetDirectoryName(dhgExportData.dhgNaam), Path.GetFileNameWithoutExtension(dhgExportData.dhgNaam) + " knopen.dhg");
                    dhNieuweDhgData.DhgOpslaan();
                }

                if (ExportData.AanzichtenMaken)
                {
                    // Created on the first section type only, so nothing is written when the job
                    // has no section types; all elevations go into one shared "… aanzichten.dhg"
                    // file.
                    WCExporteerDhgData dhDeAanzichtenDhgData = null;

                    foreach (SnedeType snedeType in dhgExportData.TeGenererenSnedeTypes)
                    {
                        if (dhDeAanzichtenDhgData == null)
                        {
                            dhDeAanzichtenDhgData = new WCExporteerDhgData();
                            // The elevation file works on a copy, so adding Snedes does not change
                            // the geometry already saved or the one kept for display.
                            dhDeAanzichtenDhgData.GeGeometrie = dhgExportData.GeGeometrie.Copy() as DhGeGeometrie;
                            dhDeAanzichtenDhgData.dhgNaam = Path.Combine(Path.GetDirectoryName(dhgExportData.dhgNaam), Path.GetFileNameWithoutExtension(dhgExportData.dhgNaam) + " aanzichten.dhg");
                        }

                        // A new converter per section type, set to that type's view direction,
                        // projects the copy's 3D model into one 2D model; null results are
                        // skipped.
                        Dh3DNaar2DAanzichtConverter aanzichtenConverter = new Dh3DNaar2DAanzichtConverter(dhgExportData.GeGeometrie);
                        aanzichtenConverter.ZetAanzichtRichting(snedeType);

                        DhGe2DModel dhAanzicht2DModel = null;
                        dhAanzicht2DModel = aanzichtenConverter.VerwerkModel(dhDeAanzichtenDhgData.GeGeometrie.Model3D);
                        if (dhAanzicht2DModel != null)
                        {
                            dhDeAanzichtenDhgData.GeGeometrie.Snedes.Add(dhAanzicht2DModel);
                        }
                    }

                    if (dhDeAanzichtenDhgData != null)
                    {
                        dhDeAanzichtenDhgData.DhgOpslaan();
                    }
                }

                // Overwritten on each job, so after the loop it holds a copy of the last job's
                // geometry.
                ExportData.TeTonenGeometrie = dhgExportData.GeGeometrie.Copy() as DhGeGeometrie;
                DhStackTrace.ZetWaardeActieveNode(ExportData.TeTonenGeometrie);

                DhStackTrace.Pop();
                DhStackTrace.StopLoggen();
            }
            return true;
        }

        public void ExporteerNaarDhgs(Document doc)
        {
            // Runs before any jobs are built for this export.
            ExportData.SchoonDhgDataOp();

            // With an empty option list, one entry with empty names and no DeDesignOption is
            // added, so the whole model goes through the no-design-option branch below.
            if (ExportData.WCDesignOptions == null || ExportData.WCDesignOptions.Count <= 0)
            {
                WCDesignOptionData dhNieuwDesignOptionData = new WCDesignOptionData();
                dhNieuwDesignOptionData.Naam = string.Empty;
                dhNieuwDesignOptionData.SetNaam = string.Empty;
                ExportData.WCDesignOptions.Add(dhNieuwDesignOptionData);
            }

            foreach (WCDesignOptionData dhDesignOption in ExportData.WCDesignOptions)
            {
                IList<ElementFilter> exportElements = new List<ElementFilter>();
                IList<ElementFilter> designOptionFilter = new List<ElementFilter>();
                IList<ElementFilter> phaseFilters = new List<ElementFilter>();

                ElementDesignOptionFilter ddesignOptionFilter = null;
                // A design option filter is only added when a real design option is set; the
                // default entry collects across the whole document.
                if (dhDesignOption.DeDesignOption != null)
                {
                    ddesignOptionFilter = new ElementDesignOptionFilter(dhDesignOption.DeDesignOption.Id);
                    designOptionFilter.Add(ddesignOptionFilter);
                }

                FilteredElementCollector sourceFilteredElementCollector;

                // Phase filters only apply to project documents: one filter per phase and status
                // pair, combined with OR below.
                if (doc != null && !doc.IsFamilyDocument)
                {
                    foreach (WCPhaseData thePhaseData in ExportData.WCPhases)
                    {
                        ElementPhaseStatusFilter elementAndStatusFilter = null;
                        ElementId thePhaseId = thePhaseData.DePhase.Id;

                        foreach (ElementOnPhaseStatus peelementOnPhaseStatus in thePhaseData.ElementOnPhaseStatussen)
                        {
                            elementAndStatusFilter = new ElementPhaseStatusFilter(thePhaseId, peelementOnPhaseStatus);
                            phaseFilters.Add(elementAndStatusFilter);
                        }
                    }
                }

                sourceFilteredElementCollector = new FilteredElementCollector(doc);

                if (designOptionFilter.Count > 0)
                {
                    LogicalOrFilter designOptionLogicalOrFilter = new LogicalOrFilter(designOptionFilter);
                    sourceFilteredElementCollector = sourceFilteredElementCollector.WherePasses(designOptionLogicalOrFilter);
                }

                // Cornices are always exported, whatever the conversion options.
                ElementCategoryFilter cat3dFilter = new ElementCategoryFilter(BuiltInCategory.OST_Cornices);
                exportElements.Add(cat3dFilter);

                // Windows are added here and again under convOverige; under the OR below a
                // duplicate term changes nothing.
                if (ExportData.convKozijnen)
                {
                    ElementCategoryFilter catDoorsFilter = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
                    exportElements.Add(catDoorsFilter);
                }
                if (ExportData.convGeneriekeGUID)
                {
                    exportElements.Add(new ElementClassFilter(typeof(FamilyInstance)));
                }

                if (ExportData.convWanden)
                {
                    exportElements.Add(new ElementClassFilter(typeof(Wall)));
                }
                if (ExportData.convVloeren)
                {
                    exportElements.Add(new ElementClassFilter(typeof(Floor)));
                }
                if (ExportData.convDaken)
                {
                    exportElements.Add(new ElementClassFilter(typeof(RoofBase)));
                }

                // SpatialElement covers rooms as well as areas, which is why later loops skip Area
                // elements from the collector.
                if (ExportData.convRooms)
                {
                    exportElements.Add(new ElementClassFilter(typeof(SpatialElement)));
                }

                if (ExportData.convOverige)
                {
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_Ceilings));
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_Stairs));
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_Columns));
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_Doors));
                    exportElements.Add(new ElementCategoryFilter(BuiltInCategory.OST_Windows));
                }

                if (phaseFilters.Count > 0)
                {
                    sourceFilteredElementCollector.WherePasses(new LogicalOrFilter(phaseFilters));
                }

                // All type filters are combined with OR, so an element passes as soon as it
                // matches any one type term and, when phases are set, one phase term.
                LogicalOrFilter sourceFilteredElementCollectorLogicalOrFilter = new LogicalOrFilter(exportElements);
                sourceFilteredElementCollector.WherePasses(sourceFilteredElementCollectorLogicalOrFilter);

                IList<Element> elements = sourceFilteredElementCollector.WhereElementIsNotElementType().ToElements();

                // When all groups are wanted and none are listed, every group in the document is
                // added. Group types used by several groups are added only once.
                if (ExportData.WCAlleGroepen && ExportData.WCGroupTypes.Count <= 0)
                {
                    ExportData.WCGroupTypes.Clear();

                    ICollection<ElementId> elementIdList = ZenneZo.Utils.GetElementIdsOfType(doc, typeof(Group));
                    HashSet<ElementId> toegevoegdeTypes = new HashSet<ElementId>();
                    foreach (ElementId elementId in elementIdList)
                    {
                        Group gr = doc.GetElement(elementId) as Group;
                        if (!toegevoegdeTypes.Add(gr.GroupType.Id))
                            continue;

                        WCGroupTypeData groupData = new WCGroupTypeData();

                        groupData.DeGroupType = gr.GroupType;
                        groupData.GroupFamilyName = gr.GroupType.FamilyName;

                        ExportData.WCGroupTypes.Add(groupData);
                    }
                }

                // Three job layouts: no design option with group types gives one job per top-level
                // group; no design option without groups gives one job for the document; a real
                // design option gives one job per option.
                if (dhDesignOption.DeDesignOption == null)
                {
                    if (ExportData.WCGroupTypes.Count > 0)
                    {
                        WCExporteerDhgData dhgData = null;
                        // All group ids in the document, used below to add groups that are members
                        // of the current group.
                        ICollection<ElementId> elementIds = ZenneZo.Utils.GetElementIdsOfType(doc, typeof(Group));

                        foreach (WCGroupTypeData dhGroupTypeData in ExportData.WCGroupTypes)
                        {
                            GroupType groupType = doc.GetElement(dhGroupTypeData.DeGroupType.Id) as GroupType;

                            foreach (Group grp in groupType.Groups)
                            {
                                // Only groups that are not nested in another group get their own
                                // job. Example file name: prefix "P1", empty option name, group
                                // "Woning A" gives "P1-Woning A.Dhg".
                                if (grp.GroupId == ElementId.InvalidElementId)
                                {
                                    if (dhDesignOption.DeDesignOption == null)
                                    {
                                        dhgData = new WCExporteerDhgData();
                                        dhgData.dhgNaam = Path.Combine(ExportData.DhgPad,
                                            (!string.IsNullOrEmpty(ExportData.ProjectPrefix) ? ExportData.ProjectPrefix + "-" : "") +
                                            dhDesignOption.Naam +
                                            (!string.IsNullOrEmpty(dhDesignOption.Naam) ? "-" : "") +
                                            grp.Name + ".Dhg");
                                    }

                                    // The same collector is reread for each group, and only its
                                    // members are kept; areas are skipped here and arrive instead
                                    // through GeefAreaElementen below.
                                    IList<Element> elements2 = sourceFilteredElementCollector.WhereElementIsNotElementType().ToElements();
                                    ICollection<ElementId> groupMemberIds = grp.GetMemberIds();

                                    foreach (Element element in elements2)
                                    {
                                        if (element is Area)
                                            continue;

                                        if (groupMemberIds.Contains(element.Id))
                                        {
                                            dhgData.TeExporterenElementen.Add(element);
                                        }
                                        else if (dhDesignOption.DeDesignOption != null)
                                            dhgData.TeExporterenElementen.Add(element);
                                    }

                                    // Nested groups are not in the category and class filters, so
                                    // member groups are added here as elements of their own.
                                    foreach (ElementId elementId in elementIds)
                                    {
                                        if (groupMemberIds.Contains(elementId))
                                        {
                                            dhgData.TeExporterenElementen.Add(doc.GetElement(elementId));
                                        }
                                    }

                                    foreach (SnedeType snedeType in ExportData.WCTeGenererenSnedes)
                                    {
                                        dhgData.TeGenererenSnedeTypes.Add(snedeType);
                                    }

                                    // Only the first job is checked: if it has no elements it is
                                    // dropped before the new job is added.
                                    if (ExportData.WCTeExporterenDhgs.Count > 0 && ExportData.WCTeExporterenDhgs[0].TeExporterenElementen.Count == 0)
                                    {
                                        ExportData.WCTeExporterenDhgs.RemoveAt(0);
                                    }
                                    // The group's insertion point becomes PositieInModel, which
                                    // Exporteer uses to move the converted model; the cast expects
                                    // a point-based location.
                                    dhgData.PositieInModel = GeoConv.ToDhGePunt((grp.Location as LocationPoint).Point);

                                    // Grid and area elements of the group both go into
                                    // TeExporterenStramienElementen, which Exporteer converts in
                                    // its second pass.
                                    foreach (Element tseElement in DhWCStramien.GeefStramienElementen(doc, grp))
                                    {
                                        dhgData.TeExporterenStramienElementen.Add(tseElement);
                                    }

                                    foreach (Element tseElement in DhWCAreaElement.GeefAreaElementen(doc, grp, dhDesignOption.DeDesignOption))
                                    {
                                        dhgData.TeExporterenStramienElementen.Add(tseElement);
                                    }

                                    ExportData.WCTeExporterenDhgs.Add(dhgData);
                                }
                            }
                        }
                    }
                    else
                    {
                        WCExporteerDhgData dhgData = null;

                        // Reuses the first existing job if there is one and only fills its
                        // elements when it has none; a new job is named prefix, option name and
                        // document title, for example "P1-Hal.Dhg".
                        if (ExportData.WCTeExporterenDhgs.Count > 0)
                        {
                            dhgData = ExportData.WCTeExporterenDhgs[0];
                        }
                        else
                        {
                            dhgData = new WCExporteerDhgData();
                            string titel = Path.GetFileNameWithoutExtension(doc.Title);

                            dhgData.dhgNaam = Path.Combine(ExportData.DhgPad, (!string.IsNullOrEmpty(ExportData.ProjectPrefix) ? ExportData.ProjectPrefix + "-" : "") + dhDesignOption.Naam + (!string.IsNullOrEmpty(dhDesignOption.Naam) ? "-" : "") + titel + ".Dhg");
                        }

                        if (dhgData.TeExporterenElementen.Count == 0)
                        {
                            // Replaces the element list with everything the collector passes;
                            // unlike the group and design option paths, areas are not skipped
                            // here.
                            dhgData.TeExporterenElementen = sourceFilteredElementCollector.WhereElementIsNotElementType().ToElements();
                        }

                        // Section types are appended to whichever job is used, even a reused one.
                        foreach (SnedeType snedeType in ExportData.WCTeGenererenSnedes)
                        {
                            dhgData.TeGenererenSnedeTypes.Add(snedeType);
                        }

                        // The job is only added when the list was empty, which is exactly when a
                        // new one was created above.
                        if (ExportData.WCTeExporterenDhgs.Count <= 0)
                        {
                            ExportData.WCTeExporterenDhgs.Add(dhgData);
                        }
                    }
                }
                else
                {
                    // Design option files are named prefix plus option name only, with no document
                    // title. These jobs get no grid or area elements and no PositieInModel, so
                    // Exporteer does not move them.
                    WCExporteerDhgData dhgData = new WCExporteerDhgData();
                    dhgData.dhgNaam = Path.Combine(ExportData.DhgPad, (!string.IsNullOrEmpty(ExportData.ProjectPrefix) ? ExportData.ProjectPrefix + "-" : "") + dhDesignOption.Naam + ".Dhg");

                    foreach (Element tseElement in sourceFilteredElementCollector.WhereElementIsNotElementType().ToElements())
                    {
                        if (tseElement is Area)
                            continue;

                        dhgData.TeExporterenElementen.Add(tseElement);
                    }

                    foreach (SnedeType snedeType in ExportData.WCTeGenererenSnedes)
                    {
                        dhgData.TeGenererenSnedeTypes.Add(snedeType);
                    }

                    if (ExportData.WCTeExporterenDhgs.Count > 0 && ExportData.WCTeExporterenDhgs[0].TeExporterenElementen.Count == 0)
                    {
                        ExportData.WCTeExporterenDhgs.RemoveAt(0);
                    }

                    // Each design option adds its own job after the same check on an empty first
                    // job.
                    ExportData.WCTeExporterenDhgs.Add(dhgData);
                }
            }

            // Runs once, after the jobs for every design option have been built.
            Exporteer(doc);
        }
    }
}

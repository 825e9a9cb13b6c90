/*
 * Sends the active Revit document to BELNELOR through an external command, and lets the user draw
 * detail lines whose new ids go to a caller-supplied callback. PlaatsLijn only continues when no
 * selected element is a detail line. It then enables a dynamic updater that collects added detail
 * line ids into the static newLines list, and posts Revit's Detail Line command. When that command
 * ends, OnLineCommandEnded disables the updater and passes newLines and the monitor's tag to the
 * stored callback. Because the static UpLineId, newLines and callback link these steps, PlaatsLijn
 * must run before the end handler.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using ZenneZo;
using DhRevitCommonUI;




namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    public class SlurpGebouwmodel : Autodesk.Revit.UI.IExternalCommand
    {
        /// <summary>
        /// Sends the active document through a new BELNELORGebouwmodel and reports Succeeded
        /// whatever the send does.
        /// </summary>
        Autodesk.Revit.UI.Result Autodesk.Revit.UI.IExternalCommand.Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

            BELNELORGebouwmodel gebouwmodel = new BELNELORGebouwmodel();
            gebouwmodel.VerstuurModelBerichtNaarBELNELOR(commandData.Application.ActiveUIDocument.Document);

            return Result.Succeeded;
        }
    }

    public class lijnUI
    {
        public static UpdaterId UpLineId = null;
        public static List<ElementId> newLines = new List<ElementId>();

        public static List<ElementId> PlaatsLijn(UIApplication uiapp, string omschrijving, PlaatsInstantieUtils.VerwerkInstantiesDelegate VerwerkInstantiesFunctie)
        {

            Transaction trans = null;
            int AantIgnoreerden = 0;
            // The callback is kept in a shared static field so OnLineCommandEnded, which runs
            // later from an event, can reach it.
            PlaatsInstantieUtils.VerwerkInstanties = VerwerkInstantiesFunctie;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            var doc = uidoc.Document;
            var app = doc.Application;
            List<ElementId> lijnIds = new List<ElementId>();

            ICollection<ElementId> ids = uidoc.Selection.GetElementIds();  // Lijnen geselecteerd?

            trans = new Transaction(uidoc.Document, "BELNELOR: Plaats lijn");

            trans.Start();
            {
                if (ids.Count > 0)
                {
                    foreach (ElementId ElemId in ids)
                    {
                        var Elem = doc.GetElement(ElemId);
                        // Counts selected detail lines; other selected elements are not counted.
                        if (Elem is DetailLine)
                        {
                            AantIgnoreerden = AantIgnoreerden + 1;
                        };

                    };
                };

            }
            trans.Commit();

            // Example: two selected walls give a count of 0, so ids is cleared and placement
            // starts; one selected detail line gives 1, ids stays non-empty and no command is
            // posted.
            if (AantIgnoreerden == 0)
            {
                ids.Clear();
            }

            if (ids.Count == 0)
            {
                LineUpdater UpLine = new LineUpdater(app.ActiveAddInId);
                newLines.Clear();
                // The updater gets the same list object as newLines, so ids it adds are seen by
                // OnLineCommandEnded.
                UpLine.m_lines = newLines;
                UpLineId = UpLine.GetUpdaterId();
                RevitCommandId line;
                // The fixed GUID gives every LineUpdater the same id, so registration and the
                // trigger happen once and later calls only re-enable it.
                if (!UpdaterRegistry.IsUpdaterRegistered(UpLineId))
                {
                    UpdaterRegistry.RegisterUpdater(UpLine);

                    ElementCategoryFilter catFilter = new ElementCategoryFilter(BuiltInCategory.OST_Lines);
                    // Fires the updater for each element added in the Lines category.
                    UpdaterRegistry.AddTrigger(UpLineId, catFilter, Element.GetChangeTypeElementAddition());
                }

                UpdaterRegistry.EnableUpdater(UpLineId);

                // activate line command modified
                // 
                PlaatsInstantieUtils.RevitCommandEndedMonitor lineMonitor = new PlaatsInstantieUtils.RevitCommandEndedMonitor(uiapp) { tag = omschrijving };
                lineMonitor.CommandEnded += OnLineCommandEnded;

                line = RevitCommandId.LookupPostableCommandId(PostableCommand.DetailLine);
                // The posted command runs after this method returns, so new line ids arrive later
                // through the updater, not in the returned list.
                uidoc.Application.PostCommand(line);

            }

            return lijnIds;
        }



        public static void OnLineCommandEnded(object sender, EventArgs e)
        {

            // When nothing was drawn, this returns before the updater is disabled.
            if (newLines.Count == 0)
            { return; }
            UpdaterRegistry.DisableUpdater(UpLineId);

            PlaatsInstantieUtils.RevitCommandEndedMonitor Monitor = sender as PlaatsInstantieUtils.RevitCommandEndedMonitor;
            UIApplication uiapp = Monitor._revitUiApplication;
            var doc = uiapp.ActiveUIDocument.Document;
            var app = uiapp.Application;

            //// Geef de gecreeerde lijnen mee aan het doorgegeven object
            if (PlaatsInstantieUtils.VerwerkInstanties != null)
            { PlaatsInstantieUtils.VerwerkInstanties(newLines, Monitor.tag); }

        }

        public class LineUpdater : IUpdater
        {
            static AddInId _appId;
            static UpdaterId _updaterIdLine;

            public List<ElementId> m_lines;

            public LineUpdater(AddInId id)
            {
                _appId = id;
                _updaterIdLine = new UpdaterId(_appId, new Guid("7B0D42A4-CF9D-4279-B7A7-103690AF1BB3"));
            }

            /// <summary>
            /// Keeps only added elements that are DetailLine instances; other additions in the
            /// Lines category are ignored.
            /// </summary>
            public void Execute(UpdaterData data)
            {
                Document doc = data.GetDocument();
                foreach (ElementId id in data.GetAddedElementIds())
                {
                    DetailLine element = doc.GetElement(id) as DetailLine;
                    if (element != null)
                    {
                        m_lines.Add(id);
                    }
                }
            }

            public String GetAdditionalInformation()
            {
                return "BELNELOR, line Updater";
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.Annotations;
            }

            public UpdaterId GetUpdaterId()
            {
                return _updaterIdLine;
            }

            public String GetUpdaterName()
            {
                return "LineUpdater";
            }
        }
    }
}

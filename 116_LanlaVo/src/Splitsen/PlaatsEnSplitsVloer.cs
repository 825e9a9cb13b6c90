using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using System.Linq;

namespace LanlaVo.Splitsen
{
    /// <summary>
    /// Plaats Vloer Gesplitst: start het vloercommando van Revit en splitst na afloop de meerlagige vloeren die de
    /// updater zag ontstaan, zoals PlaatsEnSplitsWand dat met wanden doet (via SplitsVloeren op die selectie).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class PlaatsEnSplitsVloer : IExternalCommand
    {
        static ExternalCommandData opdracht;
        static UpdaterId upVloerId = null;
        public static List<ElementId> newFloors = new List<ElementId> { };

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            opdracht = commandData;
            UIApplication uiapp = commandData.Application;
            var updater = new VloerUpdater(uiapp.Application.ActiveAddInId);
            newFloors.Clear();
            updater.m_vloeren = newFloors;
            upVloerId = updater.GetUpdaterId();
            if (!UpdaterRegistry.IsUpdaterRegistered(upVloerId))
            {
                UpdaterRegistry.RegisterUpdater(updater);
                UpdaterRegistry.AddTrigger(upVloerId, new ElementCategoryFilter(BuiltInCategory.OST_Floors), Element.GetChangeTypeElementAddition());
            }
            UpdaterRegistry.EnableUpdater(upVloerId);

            var postCommandReceive = new PlaatsEnSplitsWand.RevitCommandEndedMonitor(uiapp);
            postCommandReceive.CommandEnded += OnVloerCommandEnded;
            uiapp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.ArchitecturalFloor));
            return Result.Succeeded;
        }

        static void OnVloerCommandEnded(object sender, EventArgs e)
        {
            UpdaterRegistry.DisableUpdater(upVloerId);
            if (newFloors.Count == 0) return;
            opdracht.Application.ActiveUIDocument.Selection.SetElementIds(newFloors.ToList());
            string melding = string.Empty;
            new SplitsVloeren().Execute(opdracht, ref melding, new ElementSet());
        }
    }

    public class VloerUpdater : IUpdater
    {
        static AddInId _appId;
        static UpdaterId _updaterIdVloer;
        public List<ElementId> m_vloeren;

        public VloerUpdater(AddInId id)
        {
            _appId = id;
            _updaterIdVloer = new UpdaterId(_appId, new Guid("5d0f6a38-2b8e-4f4c-9a51-3c7e2f0b9d14"));
        }

        /// <summary> Noteert elke toegevoegde vloer met meer dan een laag. </summary>
        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            foreach (ElementId eId in data.GetAddedElementIds())
                if (doc.GetElement(eId) is Floor vloer && vloer.FloorType.GetCompoundStructure()?.GetLayers().Count > 1)
                    m_vloeren.Add(eId);
        }
        public string GetAdditionalInformation() => "SOLRADEX voor Revit, Vloerupdater";
        public ChangePriority GetChangePriority() => ChangePriority.FloorsRoofsStructuralWalls;
        public UpdaterId GetUpdaterId() => _updaterIdVloer;
        public string GetUpdaterName() => "VloerUpdater";
    }
}

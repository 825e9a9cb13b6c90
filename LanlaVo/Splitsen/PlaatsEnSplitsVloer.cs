/*
 * Places floors with Revit's own floor command, then splits the multi-layer floors it produced.
 * Execute gives the shared static list to a DakUpdater triggered on floor additions, enables it
 * and posts the floor command. The static fields carry the command data, updater id and collected
 * ids to OnVloerCommandEnded, which the command-ended monitor calls once Revit is done. That
 * callback disables the updater, selects the collected floors and runs SplitsVloeren on that
 * selection.
 */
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
    /// DakUpdater zag ontstaan, zoals PlaatsEnSplitsWand dat met wanden doet (via SplitsVloeren op die selectie).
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
            var updater = new DakUpdater(uiapp.Application.ActiveAddInId);
            // Cleared rather than replaced: an updater registered in an earlier run still holds
            // this same list, so reassigning it would leave that updater filling a list nothing
            // reads.
            newFloors.Clear();
            updater.m_daken = newFloors;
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
            // Disabled first, so floors added from here on, including any the split creates, are
            // not collected.
            UpdaterRegistry.DisableUpdater(upVloerId);
            if (newFloors.Count == 0) return;
            opdracht.Application.ActiveUIDocument.Selection.SetElementIds(newFloors.ToList());
            string melding = string.Empty;
            new SplitsVloeren().Execute(opdracht, ref melding, new ElementSet());
        }
    }
}

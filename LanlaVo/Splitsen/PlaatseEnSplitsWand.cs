/*
 * Starts Revit's wall drawing command and records which of the new walls are multi-layer basic
 * walls. Execute clears the shared static newWalls list and links it to a WandUpdater. It
 * registers the updater with a trigger on added Walls-category elements when no updater with that
 * id is registered yet, enables it, and posts the built-in Wall command. A posted command runs
 * only after Execute returns. A RevitCommandEndedMonitor therefore waits for idle events and then
 * raises CommandEnded, which is handled by OnWandCommandEnded while newWalls holds the ids the
 * updater collected.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using ZenneZo;

namespace LanlaVo.Splitsen
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]

    public partial class PlaatsEnSplitsWand : IExternalCommand
    {
        /// <summary>
        /// Set on each Execute so that static members of the class can reach the running
        /// application.
        /// </summary>
        static UIApplication uiapp;
        static UpdaterId upWandId = null;

        /// <summary>
        /// Shared between the command and WandUpdater. Execute clears this list rather than
        /// replacing it, so an updater registered on an earlier run, which holds this same list
        /// object, keeps adding to it.
        /// </summary>
        public static List<ElementId> newWalls = new List<ElementId> { };
        /// <summary>
        /// Raises CommandEnded once, on an Idling event that follows the one seen first after
        /// construction.
        /// </summary>
        public class RevitCommandEndedMonitor
        {
            public UIApplication _revitUiApplication;
            bool _initializingCommandMonitor;

            public event EventHandler CommandEnded;

            public RevitCommandEndedMonitor(UIApplication revituiApplication)
            {
                _revitUiApplication = revituiApplication;
                _initializingCommandMonitor = true;
                _revitUiApplication.Idling += OnRevitUiApplicationIdling;
            }

            void OnRevitUiApplicationIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs idlingEventArgs)
            {
                // The first Idling after construction is ignored. The next one unsubscribes the
                // handler and raises CommandEnded, so the event fires exactly once per monitor.
                if (_initializingCommandMonitor)
                {
                    _initializingCommandMonitor = false;
                    return;
                }

                _revitUiApplication.Idling -= OnRevitUiApplicationIdling;

                OnCommandEnded();
            }

            protected virtual void OnCommandEnded()
            {
                if (CommandEnded != null)
                {
                    CommandEnded(this, EventArgs.Empty);
                }
            }
        }

        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
            // UI toepassingsomgeving
            uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Autodesk.Revit.ApplicationServices.Application app = uiapp.Application;
            Document doc = uidoc.Document;


            // Maak Wand Updater aan
            WandUpdater thisWallUpdater = new WandUpdater(app.ActiveAddInId);

            // zet de list<ElementId> leeg!
            newWalls.Clear();

            // maak de link met de updater!
            thisWallUpdater.m_wanden = newWalls;

            // Maak een Updater Id aan
            upWandId = thisWallUpdater.GetUpdaterId();

            // Registreer als het nog niet geregistreerd is
            if (!UpdaterRegistry.IsUpdaterRegistered(upWandId))
            {
                UpdaterRegistry.RegisterUpdater(thisWallUpdater);
                ElementCategoryFilter filter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
                // Only element additions in the Walls category trigger the updater; changes to
                // existing walls do not.
                UpdaterRegistry.AddTrigger(upWandId, filter, Element.GetChangeTypeElementAddition());
            }
            // Zet de updater aan
            UpdaterRegistry.EnableUpdater(upWandId);

            // postpone command last bit
            Splitsen.PlaatsEnSplitsWand.RevitCommandEndedMonitor postCommandReceive = new Splitsen.PlaatsEnSplitsWand.RevitCommandEndedMonitor(uiapp);
            // OnWandCommandEnded runs after the second idle event that follows this point.
            postCommandReceive.CommandEnded += OnWandCommandEnded;

            // PostCommand only queues the Wall command; it starts after this method has returned
            // Result.Succeeded.
            uiapp.PostCommand(RevitCommandId.LookupPostableCommandId(PostableCommand.Wall));

            return Result.Succeeded;
        }
    }
    /// <summary>
    /// Dynamic updater that appends the ids of newly added multi-layer basic walls to m_wanden,
    /// which the command points at its newWalls list.
    /// </summary>
    public class WandUpdater : IUpdater
    {
        static AddInId _appId;
        static UpdaterId _updaterIdWand;
        public List<ElementId> m_wanden;

        public WandUpdater(AddInId id)
        {
            // Leg het AddInId vast en een nieuwe Id voor de Updater
            _appId = id;
            // _appId and _updaterIdWand are static and the GUID is fixed, so every instance
            // reports the same updater id. That is what lets the command's IsUpdaterRegistered
            // check recognise an earlier registration.
            _updaterIdWand = new UpdaterId(_appId, new Guid("fafbf6b2-4c06-42d4-97c1-d1b4eb593eff"));
        }
        public void Execute(UpdaterData data)
        {
            Document doc = data.GetDocument();
            // Open de toepassing
            Autodesk.Revit.ApplicationServices.Application app = doc.Application;
            // added wallen
            ICollection<ElementId> mWalls = data.GetAddedElementIds();
            foreach (ElementId eId in mWalls)
            {
                Wall wand = doc.GetElement(eId) as Wall;
                if (wand != null)
                {
                    // wand moet compoundstructure bevatten van op een na de laagste waarde nums skippen
                    if ((wand.WallType.Kind == WallKind.Basic) && (wand.WallType.GetCompoundStructure().GetLayers().Count > 1))
                    {
                        // Only walls of kind Basic whose compound structure has more than one
                        // layer are recorded. Walls of other kinds and single-layer walls are
                        // ignored.
                        m_wanden.Add(eId);
                    }
                }
            }
        }
        public string GetAdditionalInformation()
        {
            return "SOLRADEX voor Revit, Wandupdater";
        }
        public ChangePriority GetChangePriority()
        {
            // Priority reported to Revit for ordering this updater among others in the same
            // change.
            return ChangePriority.FreeStandingComponents;
        }
        public UpdaterId GetUpdaterId()
        {
            return _updaterIdWand;
        }
        public string GetUpdaterName()
        {
            return "WandUpdater";
        }
    }
}

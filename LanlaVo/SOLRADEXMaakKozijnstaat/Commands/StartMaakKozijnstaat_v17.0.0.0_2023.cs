/*
 * Revit external command that runs the window-schedule builder inside a transaction group. When a
 * valid document is open, the group starts before the builder runs. If the builder returns
 * Succeeded, the group is assimilated so its inner transactions become one undo step named by
 * descr; any other result rolls the group back. Exceptions from the builder are caught in an inner
 * block that also rolls back, so they still end in Succeeded. Failed comes only from exceptions
 * outside that block, such as in the constructor.
 */
#region Namespaces
using System;
using System.Reflection;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
#endregion

namespace LanlaVo.SOLRADEXMaakKozijnstaat.Commands {
  [Transaction(TransactionMode.Manual)]
  [Regeneration(RegenerationOption.Manual)]
  [Journaling(JournalingMode.UsingCommandData)]
  public class StartMaakKozijnstaat : IExternalCommand {
    private static readonly Assembly Assembly = typeof(StartMaakKozijnstaat).Assembly;
    private UIApplication uiApp;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
      try {
        uiApp = commandData.Application;
        if(uiApp != null) {
          // doc stays null when no document is active, and then no transaction group is created.
          Document doc = null;
          if(uiApp.ActiveUIDocument != null) {
            doc = uiApp.ActiveUIDocument.Document;
          }
          // The builder is constructed even without a document, so it must cope with that case
          // itself.
          LanlaVo.Kozijnen.Kozijnstaat kstaat = new LanlaVo.Kozijnen.Kozijnstaat(uiApp);
          if(kstaat != null) {
            string descr = "SOLRADEX: Maak kozijnstaat";
            TransactionGroup autotg = null;
            TransactionStatus autostatus = TransactionStatus.Uninitialized;
            try {
              if(doc != null && doc.IsValidObject == true) {
                autotg = new TransactionGroup(doc);
                autostatus = autotg.Start(descr);
              }
              // The builder call comes first in the condition, so it runs whether or not a group
              // was started. The group checks only decide whether to assimilate.
              if(kstaat.SOLRADEXMaakKozijnstaat() == Result.Succeeded && autotg != null && autotg.HasStarted() == true && autostatus == TransactionStatus.Started) {
                // Assimilate merges every transaction committed inside the group into a single
                // undo entry carrying this name.
                autotg.SetName(descr);
                autostatus = autotg.Assimilate();
              }
              else if(autotg != null && autotg.HasStarted() == true && autostatus == TransactionStatus.Started) {
                // Reached when the builder returns anything other than Succeeded while the group
                // is open. Rolling back undoes all transactions committed inside the group.
                autostatus = autotg.RollBack();
              }
            }
            catch(Exception ex) {
              string str = ex.Message;
              // Rolls back only if the group is still open, because the status check skips groups
              // that were never started.
              if(autotg != null && autotg.HasStarted() == true && autostatus == TransactionStatus.Started) {
                autostatus = autotg.RollBack();
              }
            }
          }
        }
        // Returned also after a rollback or a caught builder exception.
        return Result.Succeeded;
      }
      catch(Exception exc) {
        string str = exc.Message;
      }
      return Result.Failed;
    }
  }
}

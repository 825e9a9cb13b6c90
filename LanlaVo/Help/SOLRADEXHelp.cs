using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace LanlaVo.Help
{
   /// <summary>
   /// De knop SOLRADEX Help: opent de algemene help van SOLRADEX voor Revit in de browser.
   /// </summary>
   [Transaction(TransactionMode.ReadOnly)]
   public class SOLRADEXHelp : IExternalCommand
   {
      public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
      {
         ASDVRHelp.ToonHelp(CommandConstants.HelpLink);
         return Result.Succeeded;
      }
   }
}

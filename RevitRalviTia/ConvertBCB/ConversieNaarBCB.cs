using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace RevitRalviTia.ConvertBCB
{
    /// <summary>
    /// De knop Converteer Revit Project: de voorbehandeling van BCBConversieModule (groepen vastleggen en opheffen; de
    /// dialoog van het ExternalEvent opent), de ontwerpkozijnen naar BCB-kozijnen door het kozijnenpaneel, en het
    /// eerste verzoek van de reeks, de objecten naar BCB-objecten, dat de dialoog laat afhandelen.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ConversieNaarBCB : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            var conversie = new BCBConversieModule();
            Result r = conversie.Voorbehandeling(uiapp, LanlaVo.Kozijnen.ApplicationCommand.AppComm, uiapp.ActiveUIDocument.Document);
            if (r != Result.Succeeded)
            {
                return r;
            }
            conversie.VervangOntwerpKozijnen(uiapp, LanlaVo.Kozijnen.ApplicationCommand.AppComm);
            Utils.Request.Make(CommonRequestId.ConvertBCBNaarBCBObjecten);
            return r;
        }
    }
}

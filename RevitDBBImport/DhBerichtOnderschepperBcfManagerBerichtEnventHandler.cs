/*
 * Revit external-event handler whose Execute passes the UIApplication to
 * PostBus.OnIdlingBcfManagerBericht; PostBus must be assigned before the event is raised.
 */
using System;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    public class DhBerichtOnderschepperBcfManagerBerichtEnventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            PostBus.OnIdlingBcfManagerBericht(app);
        }

        public String GetName()
        {
            return "DhBerichtOnderschepperBcfManagerBerichtEnventHandler";
        }

        public DhBerichtOnderschepper PostBus { get; set; }
    }
}

/*
 * Revit external-event handler that hands the UIApplication to PostBus.OnIdlingMeten; PostBus has
 * to be set before the event is raised.
 */
using System;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    public class DhBerichtOnderschepperMetenEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            PostBus.OnIdlingMeten(app);
        }

        public String GetName()
        {
            return "DhBerichtOnderschepperMetenEventHandler";
        }

        public DhBerichtOnderschepper PostBus { get; set; }
    }
}

/*
 * Revit external-event handler forwarding Execute's UIApplication to
 * PostBus.OnIdlingMeetfilledRegion; PostBus must be set before the event is raised.
 */
using System;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    public class DhBerichtOnderschepperFilledRegionEnventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            PostBus.OnIdlingMeetfilledRegion(app);
        }

        public String GetName()
        {
            return "DhBerichtOnderschepperFilledRegionEnventHandler";
        }

        public DhBerichtOnderschepper PostBus { get; set; }
    }
}

/*
 * Revit external-event handler whose Execute calls PostBus.OnIdling with the UIApplication;
 * PostBus must be assigned beforehand, and GetName returns the class name.
 */
using System;
using Autodesk.Revit.UI;

namespace RevitDBBImport
{
    public class DhBerichtOnderschepperPlaatsEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            PostBus.OnIdling(app);
        }

        public String GetName()
        {
            return "DhBerichtOnderschepperPlaatsEventHandler";
        }

        public DhBerichtOnderschepper PostBus
        {
            get;
            set;
        }
    }
}

using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace DhRevitCommonUI
{
    /// <summary>
    /// Plaatsen met een Revit opdracht (PostCommand): de opdracht loopt pas na de aanroep, dus de geplaatste elementen
    /// gaan naar de verwerker (VerwerkInstanties) wanneer de opdracht klaar is.
    /// </summary>
    public static class PlaatsInstantieUtils
    {
        public delegate void VerwerkInstantiesDelegate(List<ElementId> elementen, string tag);

        public static VerwerkInstantiesDelegate VerwerkInstanties;

        /// <summary>
        /// Meldt (CommandEnded) het einde van de opdracht die na het maken van de monitor is gestart: de eerste keer dat
        /// Revit daarna weer stil is (Idling).
        /// </summary>
        public class RevitCommandEndedMonitor
        {
            public readonly UIApplication _revitUiApplication;
            public string tag = string.Empty;
            public event EventHandler CommandEnded;

            public RevitCommandEndedMonitor(UIApplication uiApplication)
            {
                _revitUiApplication = uiApplication;
                _revitUiApplication.Idling += OnIdling;
            }

            private void OnIdling(object sender, IdlingEventArgs e)
            {
                _revitUiApplication.Idling -= OnIdling;
                CommandEnded?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

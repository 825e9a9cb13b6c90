/*
 * Fixed texts and identifiers for the kozijnen command and its dockable pane, shared by the
 * application class, the command and the ribbon lookups.
 */
using System;
using System.Windows;
using ApplicatieLader;


using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;


namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// Constants for the command
    /// </summary>
    public class CommandConstants
    {
        public const string Name = "KozijnenDock";
        public const string Tooltip = "Voor het maken en wijzigen van een ontwerpkozijn.";
        public const string LongDescription = "Een ontwerpkozijn kan geplaatst worden in het model als een Revit Curtain Wall. De onderdelen zoals profielen en vullingen zijn met deze functie eenvoudig aan te passen. Een ontwerpkozijn in het model kan geselecteerd worden en om te zetten naar een BELNELOR kozijn. Daarmee wordt het een vormvast Revit Window of Door family en het worden opgenomen in uittrekstaten.";
        public const int HelpLink = 24;
        /// <summary>
        /// Hide and Show carry the same label, so the button text does not change with the pane
        /// state.
        /// </summary>
        public const string Hide = "Ontwerp\nKozijnen";
        public const string Show = "Ontwerp\nKozijnen";

    }

    /// <summary>
    /// Constants for the dockable panel
    /// </summary>
    public class DockConstants
    {
        public const string Name = "SOLRADEX Ontwerpkozijnen";
        /// <summary>
        /// Pane identity: it is used to register the pane, to look it up and to recognise it in
        /// visibility events; a different GUID makes Revit treat it as another pane.
        /// </summary>
        public static readonly Guid Id = new Guid("A3CC7640-D4F2-4727-B6E7-DC6A5F47D2C0");
    }
};

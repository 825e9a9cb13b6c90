using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

namespace DhRevitCommonUI
{
    /// <summary>
    /// Plaatsen van een type zoals de gebruiker het in Revit doet: de opdracht voor dat type wordt klaargezet
    /// (PostRequestForElementTypePlacement) en de gebruiker tekent het element. De NL-SfB laag gaat via het type mee.
    /// </summary>
    public static class ElementenUI
    {
        public static void PlaatsElement(UIDocument uidoc, ElementType type)
        {
            if (type != null)
                uidoc.PostRequestForElementTypePlacement(type);
        }
    }

    public static class wandenUI { public static void PlaatsWand(UIDocument uidoc, WallType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }
    public static class VloerenUI { public static void PlaatsVloer(UIDocument uidoc, FloorType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }
    public static class DakenUI { public static void PlaatsDak(UIDocument uidoc, RoofType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }
    public static class PlafondsUI { public static void PlaatsPlafond(UIDocument uidoc, CeilingType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }
    public static class TereinUI { public static void PlaatsTerrein(UIDocument uidoc, ToposolidType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }
    public static class regionUI { public static void PlaatsRegion(UIDocument uidoc, FilledRegionType type, string nlsfb) => ElementenUI.PlaatsElement(uidoc, type); }

    /// <summary>
    /// Rooms en areas: de Revit opdracht wordt gestart; de elementen die tot het einde ervan zijn toegevoegd gaan met
    /// de tag (de WUID) naar de verwerker.
    /// </summary>
    public static class ruimteUI
    {
        public static void PlaatsOppervlak(UIApplication app, AreaTag tag, string wuid, string omschrijving, PlaatsInstantieUtils.VerwerkInstantiesDelegate verwerker) =>
            Plaats(app, PostableCommand.AreaPlan, wuid, verwerker);

        public static void PlaatsRuimte(UIApplication app, RoomTag tag, string wuid, string omschrijving, PlaatsInstantieUtils.VerwerkInstantiesDelegate verwerker) =>
            Plaats(app, PostableCommand.Room, wuid, verwerker);

        static void Plaats(UIApplication app, PostableCommand opdracht, string wuid, PlaatsInstantieUtils.VerwerkInstantiesDelegate verwerker)
        {
            PlaatsInstantieUtils.VerwerkInstanties = verwerker;
            var toegevoegd = new List<ElementId>();
            EventHandler<DocumentChangedEventArgs> bijWijziging = (s, e) => toegevoegd.AddRange(e.GetAddedElementIds());
            app.Application.DocumentChanged += bijWijziging;
            var monitor = new PlaatsInstantieUtils.RevitCommandEndedMonitor(app) { tag = wuid ?? string.Empty };
            monitor.CommandEnded += (s, e) =>
            {
                app.Application.DocumentChanged -= bijWijziging;
                PlaatsInstantieUtils.VerwerkInstanties?.Invoke(toegevoegd.ToList(), monitor.tag);
            };
            app.PostCommand(RevitCommandId.LookupPostableCommandId(opdracht));
        }
    }

    /// <summary> Een sneltoets van Revit (bv. "CS" maak gelijk, "DE" verwijder) naar het actieve venster. </summary>
    public static class press
    {
        public static void key(string toetsen) => System.Windows.Forms.SendKeys.SendWait(toetsen);
    }
}

using System;
using System.Linq;
using System.Xml;
using DhGebouwModel.Grid;
using DhGebouwModel.Modifications;

namespace Examples
{
    /// <summary>
    /// Wijziging DAK.txt [stramien] : the dwelling of Woning from the roof lines in DAK.txt; an edit (the front facade renamed), then
    /// UpdateDwellingModification through BuildingModelModifier: the changed ids, the history log, and the log of the history written
    /// to XML and read back. "stramien" makes the project a grid model first, whose update (123's DwellingSanitizer) does the work: it prints the instances
    /// the update adds (obstructions and overhangs of the windows, their insertions, ...).
    /// </summary>
    public static class Wijziging
    {
        public static void Run(string[] args)
        {
            var (model, magazijn) = Woning.Start();
            DhGebouwModel.Modifications.DhDll.Opstarten();
            var woning = Woning.Maak(model, magazijn, args[0]);
            if (args.Length > 1) model.ModelType = DhObject.InstantiesModelType.Stramien;
            var gevel = woning.GetSubInstances(GalreLin.StructureItem.BuildingFacades).First();
            model.WijzigInstantieEigenschapWaarde(gevel.ObjectId, GalreLin.Property.ConstructionName, "voorgevel");
            var voor = model.GeefAlleInstanties().Cast<Guid>().ToList();
            var wijziger = new BuildingModelModifier(model, magazijn);
            LorsaLin.DhBasisGuidLijst ids;
            try { ids = wijziger.ApplyModification(new UpdateDwellingModification(woning.ObjectId, new AutomatedTrigger())); }
            catch (Exception e) { Console.WriteLine("gestopt: " + e.GetType().Name + " in " + e.TargetSite.DeclaringType.Name + "." + e.TargetSite.Name); return; }
            Console.WriteLine("gewijzigd: " + string.Join(", ", ids.Cast<Guid>().Select(model.GeefInstantieNaam)) + "\nnieuw: "
                + string.Join(", ", model.GeefAlleInstanties().Cast<Guid>().Except(voor).Select(model.GeefInstantie).GroupBy(i => i.Klasse + " " + model.GeefInstantieNaam(i.ObjectId)).Select(g => g.Count() + "x " + g.Key))
                + "\nlog: " + wijziger.History.GenerateLog());
            var xml = new XmlDocument();
            wijziger.History.XmlWrite(xml.AppendChild(xml.CreateElement("wijzigingen")));
            var terug = new BuildingModelModificationHistory();
            terug.XmlRead(xml.DocumentElement.FirstChild);
            Console.WriteLine("uit xml: " + terug.GenerateLog());
        }
    }
}

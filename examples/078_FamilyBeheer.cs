using System;
using System.Linq;
using Autodesk.Revit.DB;
using DhRevitAlgemeen;
using FamilyBeheer;
using SharedParameters;

namespace Examples
{
    /// <summary>
    /// Familie PROJECT BIBLIOTHEEK FAMILIE PARAMETERS.txt PARAMETER[:i]...: opens PROJECT in the Revit host as
    /// the active document, finds FAMILIE in the project or loads it from BIBLIOTHEEK/Families (078), opens it,
    /// adds each PARAMETER from the BCB shared parameter file PARAMETERS.txt (":i" an instance parameter, 081),
    /// loads it back and lists the family's parameters and the project's elements.
    /// </summary>
    public static class Familie
    {
        public static void Run(string[] args)
        {
            var host = new RevitHost();
            Autodesk.Revit.DB.Document doc = host.Open(args[0]);
            PluginBasisFolder.Pad = args[1];
            SharedParamConfig.Default.BCBSharedParamFolder = System.IO.Path.GetFullPath(args[3]);

            Family fam;
            using (var t = new Transaction(doc, "Familie laden")) { t.Start(); fam = FamilyDocBeheer.HaalFamilyUitProjectOfBibliotheek(doc, args[2], false); t.Commit(); }
            if (fam == null) { Console.WriteLine("Familie " + args[2] + " niet gevonden"); return; }
            Console.WriteLine("Familie " + fam.Name + ", typen: " + string.Join(", ", fam.GetFamilySymbolIds().Select(i => doc.GetElement(i).Name)));

            Autodesk.Revit.DB.Document famDoc = doc.EditFamily(fam);
            using (var t = new Transaction(famDoc, "Parameters"))
            {
                t.Start();
                foreach (string a in args.Skip(4))
                {
                    string naam = a.Split(':')[0];
                    FamilyParameter p = SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(famDoc, SharedParametersBeheer.SharedParamFileType.SPF_BCB, naam, a.EndsWith(":i"));
                    Console.WriteLine(naam + ": " + (p == null ? "niet in het parameterbestand" : (p.IsShared ? "gedeeld " + p.GUID : "familie") + (p.IsInstance ? ", instantie" : ", type") + ", groep " + p.Definition.ParameterGroup));
                }
                t.Commit();
            }
            using (var t = new Transaction(doc, "Familie terugladen")) { t.Start(); fam = doc.LoadFamily(famDoc, new Overschrijven()); t.Commit(); }
            Console.WriteLine("Parameters van " + fam.Name + ": " + string.Join(", ", doc.EditFamily(fam).FamilyManager.GetParameters().Select(p => p.Definition.Name)));
            foreach (string regel in RevitHost.Beschrijf(doc)) Console.WriteLine(regel);
        }

        class Overschrijven : IFamilyLoadOptions
        {
            public bool OnFamilyFound(bool inGebruik, out bool waarden) { waarden = true; return true; }
            public bool OnSharedFamilyFound(Family f, bool inGebruik, out FamilySource bron, out bool waarden) { bron = FamilySource.Family; waarden = true; return true; }
        }
    }
}

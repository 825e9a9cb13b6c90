using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DorlaLor;
using LicenseService;
using ZenneZo;
using ZenneZo.Helpers;

namespace Examples
{
    /// <summary>
    /// Solradex PROJECT KLASSE [MERK...]: a command of the add-in SOLRADEX voor Revit (116) on a stand-in project, behind
    /// the licence check StartApp makes at start-up (against the licence-server stand-in on 127.0.0.1, which refuses; StartApp
    /// itself, with its WPF docks, does not load under Mono). The elements whose mark is one of MERK are selected, the
    /// command KLASSE runs as its button does, and the document and the selection are listed.
    /// </summary>
    public static class Solradex
    {
        public static void Run(string[] args)
        {
            using (var server = new LicentieServer())
            {
                Registratie.Default.WCFUrl = server.Eindpunt;
                ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out var heeft, out var hier, out string bericht);
                Console.WriteLine("licentie: " + ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar + ", licentie " + heeft + ", op deze pc " + hier + " - " + bericht);
            }
            var host = new RevitHost();
            host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanlaVo.dll"), args[1]);
            Autodesk.Revit.DB.Document doc = host.Open(args[0]);
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).WhereElementIsNotElementType()
                .Where(e => args.Skip(2).Contains(e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString())).Select(e => e.Id).ToList());
            Console.WriteLine(args[1] + ": " + host.Voer(args[1].Split('.').Last(), out string melding) + " " + melding);
            foreach (string regel in RevitHost.Beschrijf(doc)) Console.WriteLine(regel);
            Console.WriteLine("selectie: " + string.Join(" ", host.UiApp.ActiveUIDocument.Selection.GetElementIds()));
        }
    }
}

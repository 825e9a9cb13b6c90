using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DorlaLor;
using LicenseService;

namespace Examples
{
    /// <summary>
    /// RalviTia [PROJECT KLASSE [MERK...]] (under xvfb-run -a): starts the add-in RalviTia voor Revit (121,
    /// RevitRalviTia.StartApp) as Revit does, its licence check answered by the licence-server stand-in on 127.0.0.1 (which
    /// refuses), prints and closes the message boxes it shows, lists its ribbon and makes its licence check; then the command KLASSE runs as its
    /// button does on the stand-in project PROJECT (its folder the project folder) with the elements of those marks selected, and the document and the
    /// selection are listed.
    /// </summary>
    public static class RalviTia
    {
        public static void Run(string[] args)
        {
            var host = new RevitHost();
            var klok = new System.Windows.Forms.Timer { Interval = 300 };
            klok.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                {
                    Console.WriteLine("melding: " + (f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f) as string ?? f.Text).Split('\n')[0]);
                    f.Close();
                }
            };
            klok.Start();
            using (var server = new LicentieServer())
            {
                Registratie.Default.WCFUrl = server.Eindpunt;
                Console.WriteLine("OnStartup: " + host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RevitRalviTia.dll"), "RevitRalviTia.StartApp"));
                // StartApp makes its licence check but prints nothing of it: the same check again, to print its answer
                global::ZenneZo.ProjectUtils.SoftlockRalviTiaVoorRevitBeschikbaar = global::ZenneZo.Helpers.LicentieAfhandeling.ControleerCYLEBEXVoorRevitLicentie(out var heeft, out var hier, out string bericht);
                Console.WriteLine("licentie: " + global::ZenneZo.ProjectUtils.SoftlockRalviTiaVoorRevitBeschikbaar + ", licentie " + heeft + ", op deze pc " + hier + " - " + bericht);
            }
            foreach (string regel in host.Lint()) Console.WriteLine(regel);
            if (args.Length > 1)
            {
                host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RevitRalviTia.dll"), args[1]);
                Autodesk.Revit.DB.Document doc = host.Open(args[0]);
                LorsaLin.DhDll.Opstarten();
                LorsaLin.DhConfiguratie.HuidigProject = Path.GetDirectoryName(doc.PathName);
                host.UiApp.ActiveUIDocument.Selection.SetElementIds(new FilteredElementCollector(doc).WhereElementIsNotElementType()
                    .Where(e => args.Skip(2).Contains(e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString())).Select(e => e.Id).ToList());
                Console.WriteLine(args[1] + ": " + host.Voer(args[1].Split('.').Last(), out string melding) + " " + melding);
                foreach (string regel in RevitHost.Beschrijf(doc)) Console.WriteLine(regel);
                Console.WriteLine("selectie: " + string.Join(" ", host.UiApp.ActiveUIDocument.Selection.GetElementIds()));
            }
            Console.WriteLine("OnShutdown: " + host.Stop());
        }
    }
}

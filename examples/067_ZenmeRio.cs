using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace Examples
{
    /// <summary>
    /// ZenmeRio nulpunt DIGIHUIS FAMILIE.rfa: the command PlaatsNulPunt, as a manifest names it, run in the host on the
    /// family FAMILIE.rfa; the template is DIGIHUIS/Revit/2024/Family Templates/BCB Algemeen Model.rft, the BCB-Nulpunt
    /// family is written to DH_REVIT_TEMPMAP (DIGIHUIS/temp when unset). Lists the family document.
    /// ZenmeRio fabrikant INVOER MAP OUD NIEUW (under xvfb-run -a): RenameFabrikant with its availability class; in its
    /// dialog MAP, OUD and NIEUW are typed and Hernoemen pressed; lists the manufacturer of each type in MAP.
    /// </summary>
    public static class ZenmeRio
    {
        public static void Run(string[] args)
        {
            var host = new RevitHost();
            string knop;
            if (args[0] == "nulpunt")
            {
                LorsaLin.DhConfiguratie.ZetDigiHuisPad(Path.GetFullPath(args[1]));
                if (Environment.GetEnvironmentVariable("DH_REVIT_TEMPMAP") == null) Environment.SetEnvironmentVariable("DH_REVIT_TEMPMAP", Path.Combine(Path.GetFullPath(args[1]), "temp"));
                knop = "PlaatsNulPunt";
                host.Start(typeof(global::ZenmeRio.PlaatsNulPunt).Assembly.Location, "ZenmeRio.PlaatsNulPunt");
            }
            else
            {
                knop = "RenameFabrikant";
                host.Start(typeof(global::ZenmeRio.RenameFabrikant).Assembly.Location, "ZenmeRio.RenameFabrikant:ZenmeRio.Availability");
                var timer = new Timer { Interval = 100 };
                timer.Tick += (o, e) =>
                {
                    Form dialoog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is global::ZenmeRio.FormRenameFabrikant);
                    if (dialoog == null) return;
                    timer.Stop();
                    dialoog.Controls.Find("tbMap", true)[0].Text = args[2];
                    dialoog.Controls.Find("tbOud", true)[0].Text = args[3];
                    dialoog.Controls.Find("tbNieuw", true)[0].Text = args[4];
                    ((Button)dialoog.Controls.Find("btOk", true)[0]).PerformClick();
                    Console.WriteLine("dialoog: " + dialoog.Controls.Find("lbInfo", true)[0].Text);
                    dialoog.Close();
                };
                timer.Start();
            }
            foreach (string regel in host.Lint()) Console.WriteLine(regel);
            Autodesk.Revit.DB.Document doc = host.Open(args[0] == "nulpunt" ? args[2] : args[1]);
            Console.WriteLine(knop + ": " + host.Voer(knop, out string melding) + (melding.Length > 0 ? " (" + melding + ")" : ""));
            if (args[0] == "nulpunt")
                foreach (string regel in RevitHost.Beschrijf(doc)) Console.WriteLine(regel);
            else
                foreach (string bestand in Directory.GetFiles(args[2], "*.rfa").OrderBy(b => b))
                {
                    Autodesk.Revit.DB.Document fam = host.UiApp.Application.OpenDocumentFile(bestand);
                    FamilyParameter p = fam.FamilyManager.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                    Console.WriteLine(Path.GetFileName(bestand) + ": " + string.Join(", ", fam.FamilyManager.Types.Cast<FamilyType>().Select(t => t.Name + "=" + (p == null ? "-" : t.AsString(p)))));
                    fam.Close(false);
                }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Examples
{
    /// <summary>
    /// BCBPlugin PROJECT FAMILIE.rfa... NIEUWENAAM (under xvfb-run -a): opens PROJECT in the Revit host, loads the
    /// families and places an instance of the first type of each, selects the first instance and calls the dealer
    /// plug-in through IBCBDealerHandling.Execute, as the BCB library add-in does. In its rename dialog NIEUWENAAM is
    /// typed; OK is pressed when the dialog enables it (a name no family has), else Annuleren. Lists the families.
    /// </summary>
    public static class BCBPlugin
    {
        public static void Run(string[] args)
        {
            var host = new RevitHost();
            Autodesk.Revit.DB.Document doc = host.Open(args[0]);
            var ids = new List<ElementId>();
            using (var t = new Transaction(doc, "Plaatsen"))
            {
                t.Start();
                foreach (string pad in args.Skip(1).Take(args.Length - 2))
                {
                    doc.LoadFamily(Path.GetFullPath(pad), out Family f);
                    var s = (FamilySymbol)doc.GetElement(f.GetFamilySymbolIds().First());
                    ids.Add(doc.Create.NewFamilyInstance(XYZ.Zero, s, StructuralType.NonStructural).Id);
                }
                t.Commit();
            }
            string naam = args[args.Length - 1];
            var timer = new Timer { Interval = 100 };
            timer.Tick += (o, e) =>
            {
                Form dialoog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is global::BCBPlugin.RenameFamily);
                if (dialoog == null) return;
                timer.Stop();
                dialoog.Controls.Find("familyName", true)[0].Text = naam;
                var ok = (Button)dialoog.Controls.Find("OK", true)[0];
                Console.WriteLine("dialoog: \"" + naam + "\", OK " + (ok.Enabled ? "aan" : "uit"));
                ((Button)dialoog.Controls.Find(ok.Enabled ? "OK" : "Annuleren", true)[0]).PerformClick();
            };
            timer.Start();
            global::BCBPlugin.IBCBDealerHandling plugin = new global::BCBPlugin.BCBPlugin();
            plugin.Execute(host.UiApp, ids, out bool gelukt);
            Console.WriteLine("Execute: " + gelukt);
            foreach (Family f in new FilteredElementCollector(doc).OfClass(typeof(Family)))
                Console.WriteLine("familie " + f.Name + ": " + string.Join(", ", f.GetFamilySymbolIds().Select(i => doc.GetElement(i).Name)));
        }
    }
}

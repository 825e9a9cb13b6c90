using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// SluisMuis DHGMAP RFAMAP UITMAP LOGMAP (under xvfb-run -a): 083's batch converter form (ZenmeRio.BatchConverterForm,
    /// tab Samenvoegen) in the Revit host: each DHGMAP/NAAM.dhg is merged with the family NAAM.rfa from RFAMAP (its solids
    /// become the 3D model), its 3D model turned into 2.5D, its abstractions checked, and written to UITMAP; the log goes
    /// to LOGMAP/SluisMuis.txt and the SQLite database LOGMAP/SluisMuis.db. Lists each written dhg and the log rows.
    /// </summary>
    public static class SluisMuis
    {
        public static void Run(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var host = new RevitHost();
            var form = new global::ZenmeRio.BatchConverterForm { Application = host.UiApp.Application };
            form.Show();
            string[] velden = { "txtPath", "txtFamiliesPath", "txtOutputPath", "txtLogPath" };
            for (int i = 0; i < 4; i++) form.Controls.Find(velden[i], true)[0].Text = Path.GetFullPath(args[i]);
            ((CheckBox)form.Controls.Find("cbSchrijfLog", true)[0]).Checked = true;
            ((DateTimePicker)form.Controls.Find("dtpVanafDatum", true)[0]).Value = new DateTime(2000, 1, 1);
            // a message box of the form (a log that cannot be opened, ...) is printed and closed
            var timer = new Timer { Interval = 200 };
            timer.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    Console.WriteLine("melding: " + f.Text + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text).Where(t => t != "")));
                    f.Close();
                }
            };
            timer.Start();
            ((Button)form.Controls.Find("btnConvert", true)[0]).PerformClick();
            timer.Stop();
            form.Close();
            foreach (string pad in Directory.GetFiles(args[2], "*.dhg").OrderBy(p => p))
            {
                var geo = new DhGeGeometrie();
                geo.Read(pad);
                Console.WriteLine(Path.GetFileName(pad) + ": 3D " + geo.Model3D.Count + ", 2,5D " + geo.Model2D5.Count + ", abstracties 3D "
                    + string.Join("", new[] { DhGeometrieBewerkingen.Dh3DNaar2D5Converter.FineSchalen, DhGeometrieBewerkingen.Dh3DNaar2D5Converter.MediumSchalen, DhGeometrieBewerkingen.Dh3DNaar2D5Converter.CoarseSchalen }
                        .Select((s, i) => global::DhGeometrieBewerkingen.Dh3DInDhg.HeeftAbstractie(geo.Model3D, s) ? "FMC"[i] : '-')));
            }
            foreach (string regel in File.ReadAllLines(Path.Combine(args[3], "SluisMuis.txt"))) Console.WriteLine("log: " + regel);
            using (var db = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + Path.Combine(args[3], "SluisMuis.db")))
            {
                db.Open();
                var c = db.CreateCommand();
                c.CommandText = "SELECT DhgNaam, RfaNaam, Fine, Medium, Coarse, Materialen, Meldingen FROM SluisMuis";
                using (var r = c.ExecuteReader())
                    while (r.Read()) Console.WriteLine("db: " + string.Join("; ", Enumerable.Range(0, r.FieldCount).Select(r.GetValue)));
            }
        }
    }
}

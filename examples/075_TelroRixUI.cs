using System;
using System.Linq;
using System.Windows.Forms;
using CYMELIA;
using TelroRix;
using TelroRixUI;

namespace Examples
{
    /// <summary>
    /// KozijnWizard lijst             : the frame wizards that 003's DhWzBundel finds in the DhWz*.dll files beside the program, with DebugOpties.
    /// KozijnWizard start NAAM        : runs the wizard NAAM through the bundel on a new building controller (no project open, no catalogue)
    ///                                  and prints how it ended.
    /// KozijnHulp MAP B H K R TOOL... : the frame session on a new store in MAP (as Kozijn sessie), a frame of B x H with K columns and R rows,
    ///                                  the help tools form (FormHulp) with the tools it lists, each TOOL run through its button; the forms and
    ///                                  messages it opens are printed and closed; then the session's messages and the frame's matrix.
    /// </summary>
    public static class KozijnWizard
    {
        public static void Run(string[] args)
        {
            DhKozijnWzKern.DebugOpties = true;
            DhWzBundel bundel = DhWzBundel.Create(System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DhWz*.dll"));
            if (args[0] == "lijst")
            {
                Console.WriteLine(string.Join(Environment.NewLine, bundel.Namen));
                return;
            }
            DhKozijnSessieFactory.Huidig().ZetUserInstellingenValidatie();
            bundel.GebouwController = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            bundel.PostExecute = (naam, res, arg) => Console.WriteLine(naam + ": " + (res == null ? "geen resultaat" : res.Afloop.ToString()));
            KozijnHulp.SluitDialogen();
            Console.WriteLine("gestart: " + bundel.Find(args[1])?.Execute());
        }
    }

    public static class KozijnHulp
    {
        public static void Run(string[] args)
        {
            DhKozijnWzKern.DebugOpties = true;
            Kozijn.Run(new[] { "sessie", args[0] });
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.GebruikerInstellingen.Kolommen = int.Parse(args[3]);
            sessie.GebruikerInstellingen.Rijen = int.Parse(args[4]);
            sessie.Kozijn = new DhKozijn(1, null) { Naam = "voorbeeld", MerkCode = "3" };
            sessie.Kozijn.kozijn_Oprekken(sessie.Kozijn.ActiefSegment.Grid, sessie, double.Parse(args[1]), double.Parse(args[2]), true, true, false);
            SluitDialogen();
            using (var hulp = new FormHulp())
            {
                hulp.Show();
                ListBox lijst = hulp.Controls.OfType<ListBox>().Single();
                Console.WriteLine("tools: " + string.Join(", ", lijst.Items.Cast<string>()));
                foreach (string tool in args.Skip(5))
                {
                    Console.WriteLine(tool + ":");
                    lijst.SelectedItem = tool;
                    hulp.Controls.OfType<Button>().Single().PerformClick();
                }
            }
            foreach (DhKozijnError fout in sessie.Errors.List())
                Console.WriteLine("melding " + fout.Status + ": " + fout.Omschrijving);
            System.Xml.XmlDocument matrix = sessie.Kozijn.XmlMatrixWrite();
            Console.WriteLine("matrix: " + matrix?.OuterXml);
        }

        /// <summary>Plays the user: each form that opens modally is printed and closed once the program waits for input.</summary>
        internal static void SluitDialogen()
        {
            var gezien = new System.Collections.Generic.HashSet<Form>();
            Application.Idle += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && gezien.Add(f)).ToList())
                {
                    Console.WriteLine("  " + f.Text + ": " + string.Join(" | ", f.Controls.OfType<Control>().Select(c => c is ListBox l ? string.Join(", ", l.Items.Cast<object>()) : c.Text).Where(t => t != "")));
                    f.Close();
                }
            };
        }
    }
}

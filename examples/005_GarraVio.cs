/*
 * Builds a fresh regulation database from a text file by reflection, then runs the library's
 * trees, checker and HTML views against it and prints each result. DATA.txt lines become saved
 * model objects, and the navigation trees, the usage-function tree, LidControle, the search filter
 * and the document tree read them back from the database that CSConfig.SetDB selects. The controls
 * are put on a form that is shown before they are initialised, and the form is closed at the end.
 * The helpers print a Node tree, flatten a TreeView, name a link by its type, and write a file
 * while echoing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Activa.CoolStorage;
using BasicTree;
using GarraVio;
using GarraVio.Model;
using RegelDocument = GarraVio.Model.Document;

namespace Examples
{
    /// <summary>
    /// Bouwbesluit DATA.txt MAP TAG,TAG... ZOEKTEKST [Nieuwbouw|BestaandeBouw|Alle [HOOFDSTUK...]] (under xvfb-run -a):
    /// makes MAP/regelgeving.db from the schema and fills it from DATA.txt (lines "Klasse|Eigenschap=waarde|...");
    /// prints the navigation trees; checks the usage functions TAG (h1, s2, v3) in the usage-function tree and prints
    /// per lid whether and through which links it applies; expands the search words with their synonyms; writes the
    /// report and the search result as MAP/rapport.html and MAP/zoekresultaat.html, and the regulation tree as
    /// MAP/boom.json; looks up each document in the tree, keeps them as favourites and opens the first document page.
    /// </summary>
    public static class Bouwbesluit
    {
        public static void Run(string[] args)
        {
            Directory.CreateDirectory(args[1]);
            string db = Path.Combine(args[1], "regelgeving.db");
            // Deleting the old file means each run starts from an empty database that the schema
            // script then creates. File.Delete does nothing when the file is absent.
            File.Delete(db);
            CSConfig.SetDB(db);
            using (StreamReader schema = new StreamReader(typeof(Lid).Assembly.GetManifestResourceStream("GarraVio.Model.Regelgeving.sql")))
                CSDatabase.ExecuteNonQuery(schema.ReadToEnd());
            // Blank lines and lines that start with "#" are skipped. The "#" test is made on the
            // untrimmed line, so an indented "#" line is still parsed.
            foreach (string regel in File.ReadAllLines(args[0]).Where(r => r.Trim() != "" && !r.StartsWith("#")))
            {
                string[] delen = regel.Split('|');
                // The class name is trimmed and resolved in the model assembly. Because
                // throwOnError is true, an unknown name throws and ends the run.
                Type type = typeof(Lid).Assembly.GetType("GarraVio.Model." + delen[0].Trim(), true);
                object obj = Activator.CreateInstance(type);
                foreach (string paar in delen.Skip(1))
                {
                    // The property name is the text before the first '=', and the value is
                    // everything after it, so a value may itself contain '='. A pair with no '='
                    // makes Substring throw, and a property name that does not exist leaves p
                    // null.
                    var p = type.GetProperty(paar.Substring(0, paar.IndexOf('=')));
                    p.SetValue(obj, Convert.ChangeType(paar.Substring(paar.IndexOf('=') + 1), p.PropertyType));
                }
                type.GetMethod("Save").Invoke(obj, null);
            }
            Toon(NavigatieBoom.VulBoomMetBouwbesluit(), "");
            Toon(NavigatieBoom.VulBoomMetDiverseRegelgeving(), "");

            // The build status is parsed by name from args[4] and defaults to Alle when absent.
            // Chapters (args[5] onward) can only be given after a status.
            BouwStatusEnum status = args.Length > 4 ? (BouwStatusEnum)Enum.Parse(typeof(BouwStatusEnum), args[4]) : BouwStatusEnum.Alle;
            Gebruiksfuncties gbf = new Gebruiksfuncties();
            Form form = new Form();
            GebruiksfunctiesBoom gbfBoom = new GebruiksfunctiesBoom { Dock = DockStyle.Left };
            RegelgevingBoom boom = new RegelgevingBoom { Dock = DockStyle.Fill };
            FavorietenControl favorieten = new FavorietenControl { Dock = DockStyle.Right };
            form.Controls.AddRange(new Control[] { boom, gbfBoom, favorieten });
            form.Show();
            gbfBoom.Init(gbf);
            gbfBoom.VerversBoom(status);
            // This is the first TreeView among the usage-function control's direct children. First
            // throws if there is none.
            TreeView gbfTree = gbfBoom.Controls.OfType<TreeView>().First();
            foreach (string tag in args[2].Split(','))
            {
                // The search covers every node at any depth and compares its Tag as a string. A
                // tag that is not found is reported and left unchecked.
                TreeNode tn = Alle(gbfTree.Nodes).FirstOrDefault(n => (string)n.Tag == tag);
                Console.WriteLine(tn == null ? "gebruiksfunctie " + tag + " staat niet in de boom (" + status + ")" : "aangevinkt: " + tn.Text);
                if (tn != null) tn.Checked = true;
            }
            List<string> selectie = gbfBoom.GeefSelectie();
            Console.WriteLine("selectie: " + string.Join(", ", selectie));
            LidControle controle = new LidControle(gbf);
            // For each lid, ordered by article and then number, the links are listed only when
            // VoldoetLid holds for the checked selection.
            foreach (Lid lid in Lid.List().OrderedBy("ArtikelId, Nummer"))
                Console.WriteLine("artikel " + Artikel.Read(lid.ArtikelId).CompleetNummer + " lid " + lid.Nummer + ": "
                    + (controle.VoldoetLid(lid, selectie) ? "voldoet, via " + string.Join(", ", controle.LidVoldoetAan(lid, selectie).Select(Koppeling)) : "voldoet niet"));

            ZoekFilter filter = new ZoekFilter { BouwStatus = status };
            filter.ZetZoekwoorden(args[3]);
            filter.Hoofdstukken.AddRange(args.Skip(5));
            // The synonyms are loaded once and shared by the word expansion, both HTML views and
            // the document page.
            CSList<Synoniem> synoniemen = Synoniem.List();
            foreach (string woord in filter.Zoekwoorden)
                Console.WriteLine("zoekwoord " + woord + ": bron " + Woord.BepaalSynoniemBron(synoniemen, woord) + ", zoekt " + string.Join(" of ", Woord.BepaalAlleWoorden(synoniemen, woord)));
            Schrijf(Path.Combine(args[1], "rapport.html"), new RapportWeergave().GeefHtml(gbf, filter, selectie));
            Schrijf(Path.Combine(args[1], "zoekresultaat.html"), new ZoekresultaatWeergave().GeefHtml(filter, "regelgeving", synoniemen));

            // The handler is attached before Init and Opzoeken, so any selection they raise is
            // printed.
            boom.DocumentGeselecteerd += (s, e) => Console.WriteLine("  geselecteerd: " + boom.PadVanGeselecteerdDocument);
            boom.Init();
            boom.SchrijfBoomNaarJSON(Path.Combine(args[1], "boom.json"));
            Console.WriteLine(File.ReadAllText(Path.Combine(args[1], "boom.json")));
            // Keys are a letter plus an id. For example, articles 1 and 2, where only article 2
            // has an explanation, plus DiverseRegelgeving 5 give B1, B2, T2, D5.
            List<string> sleutels = Artikel.List().Select(a => "B" + a.ArtikelId)
                .Concat(Artikel.List().Where(a => !string.IsNullOrEmpty(a.PadToelichting)).Select(a => "T" + a.ArtikelId))
                .Concat(DiverseRegelgeving.List().Select(d => "D" + d.DiverseRegelgevingId))
                .Concat(DivRegelgevingStructuur.List().Select(d => "S" + d.DivRegelgevingStructuurId)).ToList();
            foreach (string sleutel in sleutels)
            {
                Console.WriteLine("opzoeken " + sleutel);
                boom.Opzoeken(new RegelDocument(sleutel));
            }
            favorieten.Initialiseer(sleutels);
            Console.WriteLine("favorieten: " + string.Join(", ", favorieten.GeefKeys().Select(k => k + " " + new RegelDocument(k).Naam)));
            try
            {
                // If the database holds no documents, sleutels is empty and this index throws
                // outside the catch. Only NotSupportedException is caught, and the HTML is
                // discarded.
                new DocumentWeergave().GeefHtml(new RegelDocument(sleutels[0]).Pad, filter, selectie, synoniemen, gbf);
            }
            catch (NotSupportedException e)
            {
                Console.WriteLine("documentpagina: " + e.Message);
            }
            form.Close();
        }

        /// <summary>
        /// Prints one line per node, indenting two more spaces per level. The tag is shown in
        /// brackets unless it is null or "-".
        /// </summary>
        private static void Toon(Node<string> n, string inspring)
        {
            Console.WriteLine(inspring + n.Data + (n.Tag != null && (string)n.Tag != "-" ? "  [" + n.Tag + "]" : ""));
            foreach (Node<string> kind in n.Children)
                Toon(kind, inspring + "  ");
        }

        private static IEnumerable<TreeNode> Alle(TreeNodeCollection nodes)
        {
            // Flattens depth-first: each node comes before all its descendants.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Alle(n.Nodes)));
        }

        /// <summary>
        /// Produces the same h/s/v form as the TAG argument. Any object that is neither of the
        /// first two types is cast to VerblijfsGebiedRuimteLid.
        /// </summary>
        private static string Koppeling(object k)
        {
            if (k is HoofdgebruiksfunctieLid h) return "h" + h.HoofdgebruiksfunctieId;
            if (k is SubgebruiksfunctieLid s) return "s" + s.SubgebruiksfunctieId;
            return "v" + ((VerblijfsGebiedRuimteLid)k).VerblijfsGebiedRuimteId;
        }

        private static void Schrijf(string bestand, string html)
        {
            File.WriteAllText(bestand, html);
            Console.WriteLine(bestand + ":\n" + html);
        }
    }
}

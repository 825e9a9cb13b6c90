using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DhGeometrie;
using TelroRix;
using TelroRixUI;
using CYMELIA;

namespace Examples
{
    /// <summary>
    /// KozijnWizard lijst             : the frame wizards that 003's DhWzBundel finds in the DhWz*.dll files beside the program, with DebugOpties.
    /// KozijnWizard start NAAM        : runs the wizard NAAM through the bundel on a new building controller (no project open, no catalogue)
    ///                                  and prints how it ended.
    /// KozijnWizard start NAAM MAP [WONING]: the same on a catalogue in MAP (with the frame's base objects) and a new project MAP/project.hdh
    ///                                  with a door, saved; the program's project dialogs (ProjectDialoog) answer that path, so the wizard
    ///                                  reopens it; the test dwelling dialog (with WONING) and the frame editor get OK; then the project's instances.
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
            bundel.GebouwController = args.Length > 2 ? Project(args[2]) : new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            bundel.PostExecute = (naam, res, arg) => Console.WriteLine(naam + ": " + (res == null ? "geen resultaat" : res.Afloop.ToString()));
            if (args.Length > 2)
                Application.Idle += (s, e) =>
                {
                    // the test dwelling's dialog gets OK, with the dwelling named after MAP (by default its first)
                    foreach (FormWoningKoningTest f in Application.OpenForms.OfType<FormWoningKoningTest>().Where(f => f.Modal && f.DialogResult == DialogResult.None).ToList())
                    {
                        if (args.Length > 3) f.Controls.OfType<ComboBox>().Single().Text = args[3];
                        Console.WriteLine("  " + f.Text + ": " + f.TestWoningName());
                        f.DialogResult = DialogResult.OK;
                    }
                    // the frame editor of the Kozijn wizards gets OK, which saves the frame
                    foreach (FormKozijnEditor f in Application.OpenForms.OfType<FormKozijnEditor>().Where(f => f.Modal && f.DialogResult == DialogResult.None).ToList())
                        f.DialogResult = DialogResult.OK;
                };
            KozijnHulp.SluitDialogen();
            Console.WriteLine("gestart: " + bundel.Find(args[1])?.Execute());
            if (args.Length > 2)
                Console.WriteLine("project " + bundel.GebouwController.GebouwModelInfo?.ProjectPad + ": " + Cymelia.Instanties(bundel.GebouwController.GebouwModel));
        }

        /// <summary>A catalogue in MAP and a new project saved as MAP/project.hdh, as the program's project dialogs (ProjectDialoog) answer.</summary>
        static CYMELIA.Gebouw.DhGebouwController Project(string map)
        {
            map = System.IO.Path.GetFullPath(map);
            DorviNo.DhDbFiler.SupportDirPad = System.IO.Directory.CreateDirectory(map).FullName;
            // with the frame's base objects, and the data folder under which a saved frame goes along as a document
            Cymelia.MaakCatalogus(System.IO.Path.Combine(map, "catalogus"), new[] { "Deur:Deuren", "kozijn:buitenkozijn" }, KozijnOntwerp.KozijnDelen);
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(map);
            Zoektocht.Initieer(System.IO.Path.Combine(map, "catalogus"), DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            string pad = System.IO.Path.Combine(map, "project.hdh");
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(map, "project", "Data", "Modellen"));
            var controller = new CYMELIA.Gebouw.DhGebouwController(new ProjectDialoog { Pad = pad }, new Version(1, 0));
            Console.WriteLine("nieuw project: " + controller.ProjectModelNieuw(false, true, pad, false));
            // saving asks the regulation service (102, not built) for the EPG version when the project has none
            controller.EPGVersieNummer = "4.1";
            Guid deur = DhDbData.DhDbAlgObject.LeesLijst(DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.BD).KlasseId, DhDbData.DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID).Select(i => i.Record).First(a => a.Naam == "Deur").Id;
            var delen = new LorsaLin.DhBasisGuidLijst();
            foreach (DhObject.DhItem item in ((DhObject.DhBouwObject)Zoektocht.Model[deur]).GeefDeelObjectItems())
                for (int k = 0; k < ((DhObject.DhRelatie)item.Waarde).Count; k++) delen.Add(((DhObject.DhRelatie)item.Waarde)[k]);
            Console.WriteLine("deur: " + new CYMELIA.Gebouwmodel.Controller.DhGebouwModelTransacties(controller.GebouwModel).VoegInstantieToe(InstantieManager.MaakInstantie(Zoektocht.Model, deur, delen, controller.GebouwModel)));
            controller.ProjectModelOpslaan();
            Console.WriteLine("opgeslagen: " + controller.GebouwModelInfo.ProjectPad + " " + System.IO.File.Exists(controller.GebouwModelInfo.ProjectPad));
            return controller;
        }
    }

    /// <summary>Plays the user in the program's project dialogs: open and save answer Pad, the rest is cancelled.</summary>
    public class ProjectDialoog : CYMELIA.Gebouwmodel.Controller.IDhGebouwModelUI
    {
        public string Pad;
        public DialogResult ToonZoekEnVervangDialoog(string kandidaatTekst, string vervangTekst) => DialogResult.Cancel;
        public DialogResult ToonGebouwModelWizard(DhGebouwModel.DhGebouwModelInfo GebouwModelProject) => DialogResult.Cancel;
        public string ToonProjectOpenDialoog(string laatsteGebouwModelProject) => Pad;
        public string ToonProjectOpslaanDialoog(bool opslaanAls, string voorstelProjectNaam) => Pad;
        public void ToonCYMELIAExceptionDialog(Exception exception) => Console.WriteLine("fout: " + exception);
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

    /// <summary>
    /// KozijnOntwerp wizard MAP STAP... ok|annuleren: on a new example catalogue in MAP/Data/Modellen/Magazijn (MAP as the DigiHuis folder,
    /// where DhApp opens it), the same steps in the editor that the "Kozijn" wizard opens (DhApp's Wizards menu), then OK (the frame
    /// saved as an instance) or Annuleren.
    /// KozijnOntwerp B H K R STAP... [PNG]: the frame editor (FormKozijnEditor with the 2D designer) on a frame of B x H with K columns
    /// and R rows, driven through the designer's own handlers step by step (kolom=CEL: a column division in that cell, rij=CEL: a row
    /// division, samen=CEL+CEL, splits=CEL, vast=CEL: the first fixed filling of the series' tree in that cell, maat=CEL:BREEDTE: that
    /// width typed into the measure panel and confirmed with Enter, info: the info form through its button, its proposed mark
    /// accepted with OK, only with wizard, which gives the session its project); after each step the
    /// cells, the fillings and the measure panel; a PNG path saves the window.
    /// </summary>
    public static class KozijnOntwerp
    {
        const BindingFlags Prive = BindingFlags.NonPublic | BindingFlags.Instance;

        public static void Run(string[] args)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.ZetUserInstellingenValidatie();
            sessie.SerieLicentie = DhKozijnSerieLicentie.Lees();
            if (args[0] == "wizard")
                Wizard(sessie, System.IO.Path.GetFullPath(args[1]), args.Skip(2).ToArray());
            else
                Ontwerp(sessie, args);
            foreach (DhKozijnError fout in sessie.Errors.List())
                Console.WriteLine("melding " + fout.Status + " (" + fout.Onderdeel + "): " + fout.Omschrijving);
        }

        /// <summary>The "Kozijn" wizard as DhApp's Wizards menu starts it; once its editor shows, the steps run and the last one
        /// (ok or annuleren) closes it.</summary>
        static void Wizard(DhKozijnSessie sessie, string map, string[] stappen)
        {
            DorviNo.DhDbFiler.SupportDirPad = System.IO.Directory.CreateDirectory(map).FullName;
            // MAP is the program's DigiHuis folder: the catalogue stands where DhApp opens it, and the saved frame goes along
            // as a document under its data folder
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(map);
            string magazijn = System.IO.Path.Combine(LorsaLin.DhConfiguratie.GeefModellenPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis), "Magazijn");
            Cymelia.MaakCatalogus(magazijn, new[] { "kozijn:buitenkozijn" }, KozijnDelen);
            CYMELIA.Zoektocht.Initieer(magazijn, DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            CYMELIA.DhWzBundel bundel = CYMELIA.DhWzBundel.Create(System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DhWz*.dll"));
            bundel.GebouwController = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            bundel.PostExecute = (naam, res, arg) => Console.WriteLine("wizard " + naam + ": " + (res == null ? "geen resultaat" : res.Afloop + (res.Target == null ? "" : ", kozijn " + res.Target.Naam
                + " merk " + Waarde(res.Target, DhKozijnConst.Bouwdeel.Eigenschap.KozijnMerk) + ", " + Waarde(res.Target, DhKozijnConst.Bouwdeel.Eigenschap.Breedte) + " x " + Waarde(res.Target, DhKozijnConst.Bouwdeel.Eigenschap.Hoogte)
                + ", in het model: " + (sessie.KozijnModel?.GeefInstantie(res.Target.ObjectId) == res.Target))));
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                FormKozijnEditor editor = Application.OpenForms.OfType<FormKozijnEditor>().FirstOrDefault();
                if (editor == null) return;
                timer.Stop();
                Console.WriteLine("editor: " + Toon(editor.Ontwerp));
                Stappen(editor.Ontwerp, stappen.Take(stappen.Length - 1));
                editor.DialogResult = stappen.Last() == "ok" ? DialogResult.OK : DialogResult.Cancel;
            };
            timer.Start();
            bundel.WizardLaders.First(l => l.Naam == "Kozijn").Execute();
        }

        /// <summary>The series building part that the series search asks for (as example Kozijn sessie makes it), and the frame's
        /// base objects that saving it reads.</summary>
        internal static void KozijnDelen(Func<DorviNo.DhDbKlasseEnum, string, Guid, DhObject.DhDbObject> Nieuw)
        {
            var serie = (DhObject.DhBouwObject)Nieuw(DorviNo.DhDbKlasseEnum.BD, "kozijnserie", Guid.Empty);
            foreach (var (dot, id) in new[] { (DorviNo.DhDbKlasseEnum.BDSO, "95b22055-1b43-4856-b9c8-647bf47d56f3"), (DorviNo.DhDbKlasseEnum.BDKM, "e7c4eaf9-1232-4be5-ac54-7ad15ec1e5a4"),
                (DorviNo.DhDbKlasseEnum.BDMS, null), (DorviNo.DhDbKlasseEnum.BDOPB, null), (DorviNo.DhDbKlasseEnum.BDPA, null) })
                serie.VoegDeelObjectToe((DhObject.DhDeelObject)Nieuw(dot, "kozijnserie " + dot, id == null ? Guid.Empty : new Guid(id)));
            // and the frame's base objects that saving it reads (DhKozijnInstantieManager.MaakInstantieBuitenKozijn), its kind
            // with the mark and the size the save writes
            var kozijn = (DhObject.DhBouwObject)Nieuw(DorviNo.DhDbKlasseEnum.BD, "Kozijn", new Guid("b236a044-c86a-482c-9d58-044f7a7bbf7c"));
            foreach (var (dot, id) in new[] { (DorviNo.DhDbKlasseEnum.BDSO, "00a12e4b-b5b5-4a41-bbc3-2de84a406fd4"), (DorviNo.DhDbKlasseEnum.BDPA, "c5ccc252-8108-4960-bfbd-b2eb882c847e"),
                (DorviNo.DhDbKlasseEnum.BDOPB, "83e880b5-c322-440d-8843-19ba7582161f"), (DorviNo.DhDbKlasseEnum.BDMS, "34631c61-9d9e-471f-9f4e-f903e7a97fd4"), (DorviNo.DhDbKlasseEnum.BDKM, "c33197ca-fd72-426e-95ae-b602874794a6") })
                kozijn.VoegDeelObjectToe((DhObject.DhDeelObject)Nieuw(dot, "kozijn " + dot, new Guid(id)));
            DhObject.DhDbObject soort = kozijn.GeefDeelObjecten(DorviNo.DhDbKlasseEnum.BDSO)[0];
            foreach (var (id, naam, type) in new[] { (DhKozijnConst.Bouwdeel.Eigenschap.KozijnMerk, "Merk", LorsaLin.eItemWaardeType.DhString),
                (DhKozijnConst.Bouwdeel.Eigenschap.Breedte, "Breedte", LorsaLin.eItemWaardeType.DhDouble), (DhKozijnConst.Bouwdeel.Eigenschap.Hoogte, "Hoogte", LorsaLin.eItemWaardeType.DhDouble) })
            {
                var eigenschap = new DhObject.DhItemEigenschap(new Guid(id)) { Naam = naam, WaardeType = type };
                soort.Model.GeefItemContainer(DorviNo.DhDbKlasseEnum.BDSO).Items.Add(eigenschap);
                eigenschap.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                DhObject.DhItem item = eigenschap.MaakAfhankelijkItem(eigenschap);
                soort.Items.Add(item);
                item.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
        }

        static object Waarde(DhObject.DhInstantie instantie, string id) => instantie.Items[new Guid(id)]?.Waarde;

        static void Ontwerp(DhKozijnSessie sessie, string[] args)
        {
            sessie.GebruikerInstellingen.Kolommen = int.Parse(args[2]);
            sessie.GebruikerInstellingen.Rijen = int.Parse(args[3]);
            sessie.Kozijn = new DhKozijn(1, null);
            sessie.Kozijn.kozijn_Oprekken(sessie.Kozijn.ActiefSegment.Grid, sessie, double.Parse(args[0]), double.Parse(args[1]), true, true, false);
            using (var editor = new FormKozijnEditor())
            {
                editor.Show();
                Application.DoEvents();
                Console.WriteLine("serie: " + (editor.Ontwerp.Segment.Serie?.Naam ?? "geen") + "; " + Toon(editor.Ontwerp));
                Stappen(editor.Ontwerp, args.Skip(4).Where(a => !a.EndsWith(".png")));
                string png = args.FirstOrDefault(a => a.EndsWith(".png"));
                if (png != null)
                    using (var bmp = new Bitmap(editor.Width, editor.Height))
                    {
                        Application.DoEvents();
                        using (Graphics g = Graphics.FromImage(bmp))
                            g.CopyFromScreen(editor.Location, Point.Empty, bmp.Size);
                        bmp.Save(png);
                    }
            }
        }

        static void Stappen(Kozijn2DontwerpControl ontwerp, System.Collections.Generic.IEnumerable<string> stappen)
        {
            foreach (string stap in stappen)
            {
                string[] s = stap.Split('=');
                if (s.Length > 1)
                    Selecteer(ontwerp, s[1].Split(':')[0].Split('+').Select(int.Parse).ToArray());
                switch (s[0])
                {
                    case "kolom": Roep(ontwerp, "cmenu_grid_plus_splits_kolom_Click"); break;
                    case "rij": Roep(ontwerp, "cmenu_grid_plus_splits_rij_Click"); break;
                    case "samen": Roep(ontwerp, "btn_grid_samenvoegen_Click"); break;
                    case "splits": Roep(ontwerp, "btn_grid_splits_Click"); break;
                    case "maat":
                        // the new width typed over the panel's first width, confirmed with Enter
                        TextBox tekst = Veld<TelroRixUI.Controls.KozijnVullingMaat>(ontwerp, "kozijnVullingMaat1").Controls.OfType<TextBox>().Single();
                        tekst.Text = s[1].Split(':')[1] + " x" + tekst.Text.Split(new[] { 'x' }, 2)[1];
                        typeof(TextBox).GetMethod("OnKeyDown", Prive).Invoke(tekst, new object[] { new KeyEventArgs(Keys.Enter) });
                        break;
                    case "info":
                        // the info form as its button opens it; the proposed mark is accepted with OK
                        EventHandler ok = null;
                        ok = (o, e) =>
                        {
                            FormKozijnInfo info = Application.OpenForms.OfType<FormKozijnInfo>().FirstOrDefault();
                            if (info == null) return;
                            Application.Idle -= ok;
                            Console.WriteLine("info: merk " + Veld<TextBox>(info, "edit_merk").Text);
                            typeof(FormKozijnInfo).GetMethod("btn_ok_Click", Prive).Invoke(info, new object[] { info, EventArgs.Empty });
                        };
                        Application.Idle += ok;
                        Roep(ontwerp, "btn_info_Click");
                        break;
                    case "vast":
                        Roep(ontwerp, "vulVast_CheckedChanged", Veld<RadioButton>(ontwerp, "vulVast"));
                        TreeView boom = Veld<TreeView>(ontwerp, "tree_vulVast");
                        Console.WriteLine("vaste vullingen in de boom: " + boom.Nodes.Cast<TreeNode>().Sum(n => n.Nodes.Count));
                        Roep(ontwerp, "btn_draai_Click", Veld<Button>(ontwerp, "btn_draai01"));
                        break;
                }
                Console.WriteLine(stap + ": " + Toon(ontwerp));
            }
        }

        /// <summary>Selects the grid cells in the viewer and raises its selection event, as a click does.</summary>
        static void Selecteer(Kozijn2DontwerpControl ontwerp, int[] cellen)
        {
            var ids = new DhGeObjectIds();
            foreach (int c in cellen)
                ids.Add(ontwerp.Segment.Grid.Vlakken[c].TekenVlak.KoppelId);
            var viewer = Veld<Dh2DViewer.Dh2DViewer>(ontwerp, "dh2DViewer1");
            viewer.Selectie = ids;
            typeof(Dh2DViewer.Dh2DViewer).GetMethod("gdictrlAanzicht_SelectieVeranderd", Prive).Invoke(viewer, new object[] { viewer, new FenleRex.SelectieVeranderdEventArgs(ids) });
        }

        static T Veld<T>(object o, string naam) => (T)o.GetType().GetField(naam, Prive).GetValue(o);

        static void Roep(Kozijn2DontwerpControl ontwerp, string handler, object sender = null, object e = null)
        {
            try
            {
                typeof(Kozijn2DontwerpControl).GetMethod(handler, Prive | BindingFlags.Public).Invoke(ontwerp, new[] { sender ?? ontwerp, e ?? EventArgs.Empty });
            }
            catch (TargetInvocationException fout)
            {
                Console.WriteLine(handler + ": " + fout.InnerException);
            }
        }

        static string Toon(Kozijn2DontwerpControl ontwerp)
        {
            DhKozijnGrid grid = ontwerp.Segment.Grid;
            return grid.Kolommen + "x" + grid.Rijen + " cellen " + string.Join(" ", grid.Vlakken.Select(c => c.Indeling + ":" + Math.Round(c.Bounds().Lengte) + "x" + Math.Round(c.Bounds().Hoogte)))
                + "; vullingen " + ontwerp.Segment.Aanzicht.Vullingen.Count + "; maten '" + Veld<TelroRixUI.Controls.KozijnVullingMaat>(ontwerp, "kozijnVullingMaat1").Maten + "'";
        }
    }
}

/*
 * Drives the drawing-style editor the way a user would. Open builds the application shell with the
 * drawing-style subject, saves a .dha document with the named definitions and opens it through
 * DhAktieOpenen. The tests then find dialog pages by name, set values on them and record edits
 * with MaakOpname. Gelezen reads a saved file back, so the assertions see what is on disk. The PAT
 * test checks the hatch reader and writer on their own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhAfbeeldstijl;
using DhAfbeeldstijlUI;
using DhGeometrie;
using EldaRio;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.AfbeeldstijlUI
{
    [TestClass]
    public class AfbeeldstijlUITests
    {
        /// <summary>
        /// PAT text: a *NAME, description header, then comment lines starting with ";". After these
        /// comes one line per hatch family: angle, origin x and y, offset x and y, and optional
        /// dash lengths, with negative values for gaps. KRUIS has two lines, and *TWEEDE follows
        /// it.
        /// </summary>
        private const string cKruis = "*KRUIS, Kruisarcering ; twee richtingen\n; commentaar\n0, 0,0, 0,5\n90, 1,0, 0,5, 2,-1\n*TWEEDE\n45,0,0,0,3\n";

        private static string Tijdelijk(string Extensie, string Inhoud = null)
        {
            // A GUID file name in the temp folder. The file is written only when content is given,
            // so a bare path can serve as a save target.
            string Pad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Extensie);
            if (Inhoud != null) File.WriteAllText(Pad, Inhoud);
            return Pad;
        }

        /// <summary>The shell as DhApp builds it, with the drawing-style subject, and a .dha document with the named definitions opened in it.</summary>
        private static DhWinForm Open(out DhAfbeeldstijlOnderwerp Onderwerp, out DhAfbeeldstijlDocument Document, params string[] Namen)
        {
            DhWinForm Hoofd = new DhWinForm();
            Hoofd.Dialoog.Attach(Hoofd, new DhHoofdMenu(Hoofd));
            Hoofd.MaakStandaardMenu();
            Onderwerp = new DhAfbeeldstijlOnderwerp();
            Onderwerp.Opstarten();
            Onderwerp.InitialiseerDialoog(Hoofd);
            Hoofd.Dialoog.ShowAllControls();
            DhGeGeometrie Geometrie = new DhGeGeometrie();
            foreach (string Naam in Namen)
            {
                DhGeTekenStijlDefinitie Def = new DhGeTekenStijlDefinitie();
                Def.TekenStijl.Naam = Naam;
                Def.TekenStijl.LijnStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
                Geometrie.AfbeeldDefinities.Add(Def);
            }
            Document = new DhAfbeeldstijlDocument();
            Document.ForceerBestandsNaam(Tijdelijk(".dha"));
            Document.Inhoud = new DhGeInhoud { Container = Geometrie };
            Assert.IsTrue(Document.Opslaan().Resultaat);
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = Document;
            Assert.IsTrue(Hoofd.VoerAktieUit(Openen));
            return Hoofd;
        }

        private static T Pagina<T>(DhWinForm Hoofd, string Naam) where T : Control
        {
            // The named dialog control must hold exactly one child of type T, otherwise Single
            // throws.
            return (Hoofd.Dialoog.GetControl(Naam) as Control).Controls.OfType<T>().Single();
        }

        private static List<DhGeTekenStijlDefinitie> Gelezen(string Bestand)
        {
            DhAfbeeldstijlDocument Document = new DhAfbeeldstijlDocument();
            // The file is copied to a new path and read by a new document, so nothing held by the
            // open editor affects the check.
            Document.ForceerBestandsNaam(Tijdelijk(".dha"));
            File.Copy(Bestand, Document.BestandsNaam);
            Assert.IsTrue(Document.Lezen().Resultaat);
            return (Document.Inhoud as DhGeInhoud).Container.AfbeeldDefinities.Cast<DhGeTekenStijlDefinitie>().ToList();
        }

        [TestMethod]
        public void DefinitieKiezenBewerkenOngedaanMakenEnOpslaan()
        {
            DhAfbeeldstijlOnderwerp Onderwerp;
            DhAfbeeldstijlDocument Document;
            using (DhWinForm Hoofd = Open(out Onderwerp, out Document, "muur", "dak"))
            {
                ListBox Lijst = Pagina<ListBox>(Hoofd, "Afbeelddefinities");
                CollectionAssert.AreEquivalent(new[] { "muur", "dak" }, Lijst.Items.Cast<string>().ToList());
                Lijst.SelectedIndex = Lijst.Items.IndexOf("dak");
                Assert.AreEqual("dak", Onderwerp.Definitie.Def.TekenStijl.Naam);

                DhArceerstijlControl Arcering = Pagina<DhArceerstijlControl>(Hoofd, "Vlakarcering");
                string Fout;
                // With factor 1 and all scales, KRUIS gives lines at 0 and 90 degrees. MaakOpname
                // records them as one action on the current definition.
                Arcering.ZetOpmaakElement(new DhAfbeeldArceringCtrl().LeesPATBestand(Tijdelijk(".pat", cKruis), new DhGeSchaalSet(true), 0.35, Color.Red, 1, out Fout));
                Assert.IsTrue(Hoofd.Dialoog.MaakOpname("DhAfbeeldDefinitie"));
                Assert.AreEqual(2, Hoofd.Dialoog.AktieBeheer.AktieStack.Count, "opened, then the edit");

                // Each undo and redo is saved and read back from disk, so the check covers the
                // document and not only the editor.
                Hoofd.Dialoog.AktieBeheer.Undo();
                Assert.IsTrue(Document.Opslaan().Resultaat);
                Assert.AreEqual(0, Gelezen(Document.BestandsNaam).Single(Def => Def.TekenStijl.Naam == "dak").TekenStijl.VlakStijl.Count, "undone in the document");
                Hoofd.Dialoog.AktieBeheer.Redo();
                Assert.IsTrue(Document.Opslaan().Resultaat);
                List<DhGeTekenStijlDefinitie> Defs = Gelezen(Document.BestandsNaam);
                // Hoek is in radians and is converted to whole degrees for the comparison. muur
                // was never selected, so it stays without a fill.
                CollectionAssert.AreEqual(new[] { 0.0, 90.0 }, Defs.Single(Def => Def.TekenStijl.Naam == "dak").TekenStijl.VlakStijl
                    .Cast<DhGeVlakArcering>().Select(A => Math.Round(DhGeRichting.RadNaarGrad(A.Hoek))).ToList());
                Assert.AreEqual(0, Defs.Single(Def => Def.TekenStijl.Naam == "muur").TekenStijl.VlakStijl.Count);
            }
        }

        [TestMethod]
        public void OngeldigeLijnstijlLaatDefinitieOngemoeid()
        {
            DhAfbeeldstijlOnderwerp Onderwerp;
            DhAfbeeldstijlDocument Document;
            using (DhWinForm Hoofd = Open(out Onderwerp, out Document, "muur"))
            {
                DhLijnstijlControl Lijnstijl = Pagina<DhLijnstijlControl>(Hoofd, "Lijnstijl");
                DhGeSchaalLijnStijl Dun = new DhGeSchaalLijnStijl(Color.Blue, new DhGeSchaalSet(true)) { Dikte = 0.001 };
                // A line width of 0.001 is not taken over: after recording, the definition still
                // has its original 0.25 line.
                Lijnstijl.ZetOpmaakElement(new List<DhGeSchaalLijnStijl> { Dun });
                Hoofd.Dialoog.MaakOpname("DhAfbeeldDefinitie");
                Assert.AreEqual(0.25, Onderwerp.Definitie.Def.TekenStijl.LijnStijl.Cast<DhGeSchaalLijnStijl>().Single().Dikte);

                Dun.Dikte = 0.5;
                // The second row has no active scale, so only the blue 0.5 line from the first row
                // ends up in the definition.
                Lijnstijl.ZetOpmaakElement(new List<DhGeSchaalLijnStijl> { Dun, new DhGeSchaalLijnStijl(Color.Red, new DhGeSchaalSet(false)) { Dikte = 1 } });
                Hoofd.Dialoog.MaakOpname("DhAfbeeldDefinitie");
                DhGeSchaalLijnStijl Nieuw = Onderwerp.Definitie.Def.TekenStijl.LijnStijl.Cast<DhGeSchaalLijnStijl>().Single();
                Assert.AreEqual(0.5, Nieuw.Dikte, "a row without scales adds nothing");
                Assert.AreEqual(Color.Blue.ToArgb(), Nieuw.Kleur.ToArgb());
            }
        }

        [TestMethod]
        public void CommandosVolgenDeHuidigeDefinitie()
        {
            DhAfbeeldstijlOnderwerp Onderwerp;
            DhAfbeeldstijlDocument Document;
            using (DhWinForm Hoofd = Open(out Onderwerp, out Document, "muur"))
            {
                DhCommando Invoegen = Hoofd.HoofdMenu["InvoegenAfbeeldDefinitie"];
                // Inserting adds a definition named "Nieuwe afbeelddefinitie" to the document,
                // makes it current and lists it.
                Invoegen.OnClick(Onderwerp);
                Assert.AreEqual("Nieuwe afbeelddefinitie", Onderwerp.Definitie.Def.TekenStijl.Naam);
                Assert.AreEqual(2, (Document.Inhoud as DhGeInhoud).Container.AfbeeldDefinities.Count);
                CollectionAssert.Contains(Pagina<ListBox>(Hoofd, "Afbeelddefinities").Items, "Nieuwe afbeelddefinitie");

                DhCommando Exporteren = Hoofd.HoofdMenu["ExporterenPAT"];
                // With no current definition, OnUpdate disables the PAT export for this subject.
                Hoofd.Dialoog.ZetHuidig("DhAfbeeldDefinitie", null);
                Exporteren.OnUpdate();
                Assert.IsFalse(Exporteren.Onderwerpen[Onderwerp].Enabled);
                Assert.IsNull(Hoofd.HoofdMenu["InvoegenPen"], "pens are the old pen list");
            }
        }

        [TestMethod]
        public void PatBestandLezenEnSchrijven()
        {
            DhAfbeeldArceringCtrl Ctrl = new DhAfbeeldArceringCtrl();
            string Fout;
            DhGeSchaalSet Schalen = new DhGeSchaalSet(false);
            Schalen[2] = true;
            // The reader uses factor 2 with only scale index 2 switched on, and only the first
            // pattern is read. Distances double: offset 5 becomes RepeteerLoodrecht 10, origin x 1
            // becomes StartX 2, and the dashes 2, -1 become 4, -2. Width, colour and scale set
            // come from the arguments.
            List<DhGeVlakArcering> Arceringen = Ctrl.LeesPATBestand(Tijdelijk(".pat", cKruis), Schalen, 0.35, Color.Red, 2, out Fout);
            Assert.AreEqual(2, Arceringen.Count, "only the first pattern is read");
            Assert.AreEqual(10, Arceringen[1].RepeteerLoodrecht, 1e-9);
            Assert.AreEqual(2, Arceringen[1].StartX, 1e-9);
            CollectionAssert.AreEqual(new[] { 4.0, -2.0 }, Arceringen[1].LijnStijl[0].LijnPatroon);
            Assert.IsTrue(Arceringen.All(A => A.LijnStijl[0].Dikte == 0.35 && A.LijnStijl[0].Kleur == Color.Red && A.SchaalSet[2] && !A.SchaalSet[1]));

            string Uit = Tijdelijk(".pat");
            // Writing at scale index 2 puts out the stored values unchanged, under the name and
            // description passed in. A leading byte-order mark and CRLF endings are stripped
            // before the comparison. Reading the file back with factor 0.5 halves 10 to 5.
            Assert.IsTrue(Ctrl.SchrijfPATBestand(Uit, Arceringen, 2, "KRUIS2", "Kopie", out Fout));
            Assert.AreEqual("*KRUIS2, Kopie\n0,0,0,0,10\n90,2,0,0,10,4,-2\n", File.ReadAllText(Uit).TrimStart('\uFEFF').Replace("\r\n", "\n"));
            Assert.AreEqual(5, Ctrl.LeesPATBestand(Uit, Schalen, 0.35, Color.Red, 0.5, out Fout)[1].RepeteerLoodrecht, 1e-9);

            // Scale index 1 is off in every hatch's scale set, so nothing can be written and Fout
            // gives the reason.
            Assert.IsFalse(Ctrl.SchrijfPATBestand(Uit, Arceringen, 1, "", "", out Fout));
            Assert.AreEqual("Geen vlakarcering actief op gegeven schaal", Fout);
            // Reading returns null for text without a *name line, for a factor of 0 and for a file
            // that does not exist. The missing file also sets Fout.
            Assert.IsNull(Ctrl.LeesPATBestand(Tijdelijk(".pat", "geen patroon\n"), Schalen, 0.35, Color.Red, 1, out Fout));
            Assert.AreEqual("Geen patroonnaam in pat-bestand aangetroffen", Fout);
            Assert.IsNull(Ctrl.LeesPATBestand(Tijdelijk(".pat", cKruis), Schalen, 0.35, Color.Red, 0, out Fout));
            Assert.IsNull(Ctrl.LeesPATBestand(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pat"), Schalen, 0.35, Color.Red, 1, out Fout));
            Assert.IsNotNull(Fout);
        }
    }
}

/*
 * Drives the window shell as an application assembles it: MaakHoofd attaches a main menu, builds
 * the standard menu, registers an EldaRio subject and adds two viewer controls by type name.
 * Documents are temp text files opened through an open action, so each open passes through the
 * action manager and can be undone and redone. Other tests cover menu errors, recorded context
 * changes, and saving and reloading the layout file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhObject;
using EldaRio;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.EldaRio
{
    [TestClass]
    public class EldaRioTests
    {
        /// <summary>The shell as DhApp builds it, with the two viewers under one subject.</summary>
        internal static DhWinForm MaakHoofd()
        {
            DhWinForm Hoofd = new DhWinForm();
            // The dialog is attached to the form and its main menu before the standard menu or any
            // control is added.
            Hoofd.Dialoog.Attach(Hoofd, new DhHoofdMenu(Hoofd));
            Hoofd.MaakStandaardMenu();
            EldaRioOnderwerp Onderwerp = new EldaRioOnderwerp();
            // The subject is registered with the DhWinForm assembly before the controls that name
            // their type by string are added.
            DhRegistratie.RegistreerOnderwerp(Onderwerp, typeof(DhWinForm).Assembly);
            Hoofd.Dialoog.AddControl("DhDocViewerUI.RichTextViewer", "TekstViewer", "Tekst viewer", Onderwerp, null);
            Hoofd.Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "Web viewer", Onderwerp, null);
            return Hoofd;
        }

        internal static DhTekstbestandDocument Document(string Naam, string Tekst)
        {
            // A new Guid in the name gives each document its own file, so repeated runs never
            // share a path.
            string Pad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Naam);
            File.WriteAllText(Pad, Tekst);
            DhTekstbestandDocument Doc = new DhTekstbestandDocument();
            Doc.BestandsNaam = Pad;
            return Doc;
        }

        internal static bool Open(DhWinForm Hoofd, DhTekstbestandDocument Doc)
        {
            DhAktieOpenen Openen = new DhAktieOpenen();
            Openen.TeOpenen = Doc;
            // Runs the open through the form so it lands on the undo stack, and returns whether
            // the action succeeded.
            return Hoofd.VoerAktieUit(Openen);
        }

        [TestMethod]
        public void StandaardMenuEnBeeldCommandos()
        {
            using (DhWinForm Hoofd = MaakHoofd())
            {
                CollectionAssert.AreEqual(new[] { "Bestand", "Bewerken", "Beeld", "Help" },
                    Hoofd.HoofdMenu.MenuControl.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // Shows every control first, since the Beeld command toggles a control that must
                // start visible.
                Hoofd.Dialoog.ShowAllControls();
                Assert.IsTrue(Hoofd.Dialoog.ControlVisible("WebViewer"));
                // Each click of BeeldWebViewer flips the viewer's visibility, so two clicks return
                // it to visible.
                Hoofd.HoofdMenu["BeeldWebViewer"].OnClick(Hoofd);
                Assert.IsFalse(Hoofd.Dialoog.ControlVisible("WebViewer"));
                Hoofd.HoofdMenu["BeeldWebViewer"].OnClick(Hoofd);
                Assert.IsTrue(Hoofd.Dialoog.ControlVisible("WebViewer"));
            }
        }

        [TestMethod]
        public void MenuFouten()
        {
            using (DhWinForm Hoofd = MaakHoofd())
            {
                DhCommando Cmd = DhStandaardCommandos.Info();
                Cmd.ParentMenu = "Bestaat niet";
                // Adding a second Info command, a command under a parent menu that does not exist,
                // resuming the toolbar here, and adding a control under the name WebViewer, which
                // is already in use, each throw DhException.
                Assert.ThrowsException<DhException>(() => Hoofd.HoofdMenu.Commandos.Add(DhStandaardCommandos.Info()));
                Assert.ThrowsException<DhException>(() => Hoofd.HoofdMenu.Add(Cmd));
                Assert.ThrowsException<DhException>(() => Hoofd.HoofdMenu.ResumeToolbar());
                Assert.ThrowsException<DhException>(() => Hoofd.Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "x", new EldaRioOnderwerp(), null));
            }
        }

        [TestMethod]
        public void OpenenOngedaanMakenEnHerhalen()
        {
            using (DhWinForm Hoofd = MaakHoofd())
            {
                Hoofd.Dialoog.ShowAllControls();
                DhTekstbestandDocument A = Document("a.txt", "eerste"), B = Document("b.txt", "tweede");
                Assert.IsTrue(Open(Hoofd, A));
                Assert.IsTrue(Open(Hoofd, B));
                // GeefHuidig returns the current document for the given type name, which follows
                // the latest open.
                Assert.AreSame(B, Hoofd.Dialoog.GeefHuidig("DhTekstbestandDocument"));
                DhCommando Undo = Hoofd.HoofdMenu["Ongedaan maken"], Redo = Hoofd.HoofdMenu["Herhalen"];
                Undo.OnClick(Hoofd);
                Assert.AreSame(A, Hoofd.Dialoog.GeefHuidig("DhTekstbestandDocument"));
                Undo.OnClick(Hoofd);
                // Undoing the first open leaves no current document.
                Assert.IsNull(Hoofd.Dialoog.GeefHuidig("DhTekstbestandDocument"));
                Undo.OnClick(Hoofd);   // disabled: nothing left to undo
                Redo.OnClick(Hoofd);
                Assert.AreSame(A, Hoofd.Dialoog.GeefHuidig("DhTekstbestandDocument"));
                // A new action after an undo clears the redo list.
                Assert.IsTrue(Open(Hoofd, B));
                Assert.IsFalse(Hoofd.Dialoog.AktieBeheer.IsRedoable);
            }
        }

        [TestMethod]
        public void OpnameMetWijzigingTerugdraaien()
        {
            using (DhWinForm Hoofd = MaakHoofd())
            {
                DhTekstbestandDocument A = Document("a.txt", "");
                Open(Hoofd, A);
                string Naam = A.BestandsNaam;
                DhAktieOpnemen Opname = new DhAktieOpnemen();
                // VoorAktie is a snapshot taken before the change, while NaAktie is the live
                // context.
                Opname.VoorAktie = Hoofd.Dialoog.Context.ContextCopy();
                Opname.NaAktie = Hoofd.Dialoog.Context;
                // With both contexts still equal, the action succeeds but is not recorded, so the
                // stack holds only the open.
                Assert.IsTrue(Hoofd.VoerAktieUit(Opname));   // nothing changed: not recorded
                Assert.AreEqual(1, Hoofd.Dialoog.AktieBeheer.AktieStack.Count);
                A.BestandsNaam = "ander.txt";
                Assert.IsTrue(Hoofd.VoerAktieUit(Opname));
                // After recording, NaAktie is replaced by a snapshot of the changed context, so it
                // no longer refers to the live context that the undo below changes.
                Opname.NaAktie = Hoofd.Dialoog.Context.ContextCopy();
                Hoofd.Dialoog.AktieBeheer.Undo();
                // Undo brings back the original file name and redo the changed one.
                Assert.AreEqual(Naam, A.BestandsNaam);
                Hoofd.Dialoog.AktieBeheer.Redo();
                Assert.AreEqual("ander.txt", A.BestandsNaam);
            }
        }

        [TestMethod]
        public void AktieZonderFunctiesWordtNietOpgenomen()
        {
            DhAktieBeheer Beheer = new DhAktieBeheer();
            // An action without do and undo functions is accepted but leaves nothing to undo.
            Beheer.Add(new DhAktieKopieren());
            Assert.IsFalse(Beheer.IsUndoable);
            int Teller = 0;
            DhAktieKopieren Aktie = new DhAktieKopieren();
            Aktie.DoAktieFunctie = a => Teller++;
            Aktie.UndoAktieFunctie = a => Teller--;
            Beheer.Add(Aktie);
            Assert.AreSame(Aktie, Beheer.Undo());
            // Add does not call the do function, since Teller is still 0 before the undo; undo
            // takes it to -1 and redo back to 0.
            Assert.AreEqual(-1, Teller);
            Assert.AreSame(Aktie, Beheer.Redo());
            Assert.AreEqual(0, Teller);
        }

        [TestMethod]
        public void OpstellingOpslaanEnLaden()
        {
            using (DhWinForm Hoofd = MaakHoofd())
            {
                Hoofd.Show();
                Hoofd.Dialoog.ShowAllControls();
                string Bestand = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dho");
                // Saves the layout with both viewers and the toolbar visible, then hides the web
                // viewer and toggles the toolbar off, so the reload has something to restore.
                Hoofd.Dialoog.Layout.Opslaan(Bestand);
                Hoofd.Dialoog.HideControl("WebViewer");
                Hoofd.HoofdMenu["Werkbalk"].OnClick(Hoofd);
                Assert.IsFalse(Hoofd.HoofdMenu.ToolControl.Visible);

                Hoofd.Dialoog.Layout.Inlezen(Bestand);
                Assert.IsTrue(Hoofd.Dialoog.ControlVisible("WebViewer"));
                Assert.IsTrue(Hoofd.Dialoog.ControlVisible("TekstViewer"));
                Assert.IsTrue(Hoofd.HoofdMenu.ToolControl.Visible);

                // The layout file records DhApp Versie="2"; raising it to 9 makes Inlezen refuse
                // the file.
                File.WriteAllText(Bestand, File.ReadAllText(Bestand).Replace("DhApp Versie=\"2\"", "DhApp Versie=\"9\""));
                Assert.ThrowsException<DhException>(() => Hoofd.Dialoog.Layout.Inlezen(Bestand));
                Hoofd.Close();
            }
        }

        [TestMethod]
        public void HuidigOnderwerpIsHetFormulierNaTweeAndereOnderwerpen()
        {
            using (DhWinForm Formulier = new DhWinForm())
            {
                DhCommando Cmd = new DhCommando();
                Cmd.Add(new object());
                Cmd.Add(new object());
                Cmd.Add(Formulier);
                // Of the three objects added to the command, BepaalHuidigOnderwerp picks the form
                // even though it was added last.
                Assert.AreSame(Formulier, Cmd.BepaalHuidigOnderwerp(null));
            }
        }

        [TestMethod]
        public void OpstellingNaRemoveControlsOpslaanEnLaden()
        {
            using (DhWinForm Hoofd = new DhWinForm())
            {
                Hoofd.Dialoog.Attach(Hoofd, new DhHoofdMenu(Hoofd));
                Hoofd.MaakStandaardMenu();
                Hoofd.Show();
                Hoofd.SetDesktopBounds(40, 30, 700, 500);
                // Clears all controls after the form is shown and sized, then adds a single
                // viewer, so the layout is saved and reloaded after the removal.
                Hoofd.Dialoog.RemoveControls();
                EldaRioOnderwerp Onderwerp = new EldaRioOnderwerp();
                DhRegistratie.RegistreerOnderwerp(Onderwerp, typeof(DhWinForm).Assembly);
                Hoofd.Dialoog.AddControl("DhDocViewerUI.WebViewer", "WebViewer", "Web viewer", Onderwerp, null);
                Hoofd.Dialoog.ShowAllControls();
                string Bestand = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dho");
                Hoofd.Dialoog.Layout.Opslaan(Bestand);
                // The saved layout carries the form width set above, 700.
                StringAssert.Contains(File.ReadAllText(Bestand), "Breedte=\"700\"");
                Hoofd.Dialoog.HideControl("WebViewer");
                Assert.IsFalse(Hoofd.Dialoog.ControlVisible("WebViewer"));

                Hoofd.Dialoog.Layout.Inlezen(Bestand);
                Assert.IsTrue(Hoofd.Dialoog.ControlVisible("WebViewer"));
                Hoofd.Close();
            }
        }
    }
}

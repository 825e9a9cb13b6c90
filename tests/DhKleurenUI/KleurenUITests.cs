/*
 * Tests the colour user interface: the dialogs handed out by DhKleurenUIManager and its static
 * Teken routine, which draws a colour into a rectangle and returns the display hint it used. One
 * test sets up a temporary project-level colour database so the management dialog has entries to
 * list, and restores the static settings afterwards. The drawing tests render into bitmaps and
 * either check the returned hint against the space given or read pixels to check the swatch,
 * transparency and level icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DhKleurenUI;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TorleVel;
using TorleVel.Controls;
using NivoType = LorsaLin.DhConfiguratie.NivoType;
using Hint = DhKleurenUI.DhKleurenUIManager.TekenHint;

namespace DhTests.KleurenUI
{
    [TestClass]
    public class KleurenUITests
    {
        /// <summary>
        /// The default system font sets the text height that decides which hint fits.
        /// </summary>
        private static readonly Font cLetter = SystemFonts.DefaultFont;

        /// <summary>
        /// Draws with a white background, a black foreground and the three flags off. Gevraagd is
        /// the requested hint, and Niveau is an optional level whose icon is drawn as well.
        /// </summary>
        private static Hint Teken(Bitmap Beeld, Rectangle Vak, DhKleur Kleur, Hint Gevraagd = Hint.Geen, NivoType? Niveau = null)
        {
            using (Graphics Graph = Graphics.FromImage(Beeld))
                return DhKleurenUIManager.Teken(Graph, Vak, Color.White, Color.Black, cLetter, false, false, false, Kleur, Gevraagd, Niveau);
        }

        [TestMethod]
        public void KleurbeheerEnKleurdialogenUitDeFabriek()
        {
            string Map = Path.Combine(Path.GetTempPath(), "kleurenui_" + Guid.NewGuid().ToString("N"));
            // A new database in a unique folder is registered as the project-level colour folder.
            // The finally block unregisters and deletes it even when an assertion fails.
            Assert.IsTrue(DhKleurenManager.NieuweDatabase(Map));
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, Map);
            try
            {
                DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur("Rood", "Basis", Color.Red));
                // The second colour has no RGB value but still counts as an entry.
                DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur("Glas", "Basis", null));
                // Only the Project level is offered, which holds the two colours just added.
                KleurbeheerDialoog.DefaultNiveausBeschikbaar = new List<NivoType> { NivoType.Project };
                int Aantal = -1;
                using (KleurbeheerDialoog Dialoog = DhKleurenUIManager.KleurbeheerDialoog)
                {
                    // Each read of KleurbeheerDialoog gives a new instance, so this one can be
                    // disposed by its using block.
                    Assert.AreNotSame(Dialoog, DhKleurenUIManager.KleurbeheerDialoog);
                    // The dialog counts its list entries and closes itself from the Shown handler,
                    // so the modal ShowDialog returns and the test does not hang.
                    Dialoog.Shown += (sender, e) => { Aantal = Dialoog.Controls.OfType<KleurenLijst>().Single().AantalWaarden; Dialoog.Close(); };
                    Dialoog.ShowDialog();
                }
                Assert.AreEqual(2, Aantal);
                using (RGBADialoog RGB = DhKleurenUIManager.RGBDialoog)
                using (RGBADialoog RGBA = DhKleurenUIManager.RGBADialoog)
                {
                    // The RGB dialog is expected to have three channel controls, and the RGBA
                    // dialog a fourth.
                    Assert.AreEqual(3, RGB.Controls.OfType<KleurKanaal>().Count());
                    Assert.AreEqual(4, RGBA.Controls.OfType<KleurKanaal>().Count(), "with alpha");
                }
            }
            finally
            {
                // The static settings are reset to an empty level list and no project folder, so
                // later tests do not see this database.
                KleurbeheerDialoog.DefaultNiveausBeschikbaar = new List<NivoType>();
                DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
                Directory.Delete(Map, true);
            }
        }

        [TestMethod]
        public void TekenKiestDeWeergaveNaarDeRuimte()
        {
            DhKleur Rood = new DhKleur("Rood", "Basis", Color.Red);
            // H is the font height, and every rectangle below is sized in multiples of it.
            int H = cLetter.Height;
            using (Bitmap Beeld = new Bitmap(600, 3 * H))
            {
                // An area 600 wide gives Beknopt at height H and Uitgebreid at 2H. A narrower or
                // lower area gives Summier, and a requested sparer hint overrides the one that
                // would fit.
                Assert.AreEqual(Hint.Summier, Teken(Beeld, new Rectangle(0, 0, 7 * H, 2 * H), Rood), "narrower than two swatches");
                Assert.AreEqual(Hint.Summier, Teken(Beeld, new Rectangle(0, 0, 600, H - 1), Rood), "lower than the text");
                Assert.AreEqual(Hint.Beknopt, Teken(Beeld, new Rectangle(0, 0, 600, H), Rood));
                Assert.AreEqual(Hint.Uitgebreid, Teken(Beeld, new Rectangle(0, 0, 600, 2 * H), Rood));
                Assert.AreEqual(Hint.Summier, Teken(Beeld, new Rectangle(0, 0, 600, 2 * H), Rood, Hint.Summier), "a sparer hint wins");
            }
        }

        [TestMethod]
        public void KleurvlakToontTransparantieGeenKleurEnNiveau()
        {
            using (Bitmap Beeld = new Bitmap(200, 20))
            {
                // Summier: the swatch fills the area less a one-pixel frame.
                Teken(Beeld, new Rectangle(0, 0, 60, 20), new DhKleur("Rood", "Basis", Color.Red));
                // The centre pixel (30, 10) lies inside the swatch and is pure red.
                Assert.AreEqual(Color.Red.ToArgb(), Beeld.GetPixel(30, 10).ToArgb());
                // Blue at alpha 128 is drawn half opaque and half over white. Over white the red
                // channel becomes about 255 × 127/255 ≈ 127, inside the 100–160 range checked
                // below, while blue stays 255.
                Teken(Beeld, new Rectangle(0, 0, 60, 20), new DhKleur("Half", "Basis", Color.FromArgb(128, Color.Blue)));
                Assert.AreEqual(Color.Blue.ToArgb(), Beeld.GetPixel(10, 3).ToArgb(), "left half opaque");
                Color Rechts = Beeld.GetPixel(56, 3);
                Assert.IsTrue(Rechts.B == 255 && Rechts.R > 100 && Rechts.R < 160, "right half over white: " + Rechts);
                // Both a missing colour and a colour without RGB leave pixel (3, 3) white.
                Teken(Beeld, new Rectangle(0, 0, 60, 20), null);
                Assert.AreEqual(Color.White.ToArgb(), Beeld.GetPixel(3, 3).ToArgb(), "no colour: icon on white");
                Teken(Beeld, new Rectangle(0, 0, 60, 20), new DhKleur("Glas", "Basis", null));
                Assert.AreEqual(Color.White.ToArgb(), Beeld.GetPixel(3, 3).ToArgb(), "no RGB: icon on white");

                // With a level given, a strip on the left holds the level icon, so (8, 10) is no
                // longer red while (20, 10) still is.
                Teken(Beeld, new Rectangle(0, 0, 60, 20), new DhKleur("Rood", "Basis", Color.Red), Hint.Geen, NivoType.Project);
                Assert.AreNotEqual(Color.Red.ToArgb(), Beeld.GetPixel(8, 10).ToArgb(), "level icon strip");
                Assert.AreEqual(Color.Red.ToArgb(), Beeld.GetPixel(20, 10).ToArgb());
            }
        }
    }
}

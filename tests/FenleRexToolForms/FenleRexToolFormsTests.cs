/*
 * Tests the 3D tools: offscreen rendering with Dh3DMapper, and Dh3DViewer together with the
 * BelichtingForm lighting dialog. They also cover that dialog in its shader-less mode,
 * Tool3DControl filtering the mouse modes and keeping extra buttons, and LampenForm limiting the
 * number of lamps. Controls are found by name, searching child controls, and are driven by setting
 * their values and calling PerformClick. Pixel checks rely on a white background.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelvoRia;
using DhGeometrie;
using FenleRexToolControls;
using FenleRexToolForms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FenleRexToolFormsTests
{
    [TestClass]
    public class FenleRexToolFormsTests
    {
        /// <summary>
        /// Only exact white counts as background, and alpha is ignored.
        /// </summary>
        static bool IsAchtergrond(Color c) { return c.R == 255 && c.G == 255 && c.B == 255; }

        [TestMethod]
        public void ModelBuitenBeeldRenderen()
        {
            var definities = new DhGeDefinities();
            using (var mapper = new Dh3DMapper.Dh3DMapper(320, 240))
            {
                mapper.AchtergrondKleur = Color.White;
                mapper.AfbeeldDefinities = definities;
                mapper.Model = BelvoRiaTests.BelvoRiaTests.TweeBlokken(definities);
                mapper.Camera.Kijkrichting = new DhGeRichting(1, 1.3, -0.9);
                mapper.ZetZichtStandaard();
                mapper.ToonModel(out Bitmap beeld);
                // The bitmap has the size given to the mapper, 320 by 240.
                Assert.AreEqual(320, beeld.Width);
                // Pixel (1,1) stays background, so the model does not reach the corner of the
                // image.
                Assert.IsTrue(IsAchtergrond(beeld.GetPixel(1, 1)));
                Color midden = beeld.GetPixel(160, 120);
                // An orange face, shaded by the light: red above green above blue.
                Assert.IsTrue(midden.R > midden.G && midden.G > midden.B, midden.ToString());
            }
        }

        [TestMethod]
        public void ViewerToontModelEnBelichtingWordtToegepast()
        {
            using (var venster = new Form { ClientSize = new Size(320, 240) })
            {
                var viewer = new Dh3DViewer.Dh3DViewer { Dock = DockStyle.Fill };
                venster.Controls.Add(viewer);
                venster.Show();
                var definities = new DhGeDefinities();
                viewer.AchtergrondKleur = Color.White;
                viewer.AfbeeldDefinities = definities;
                viewer.Model = BelvoRiaTests.BelvoRiaTests.TweeBlokken(definities);
                viewer.ZetZichtStandaard();
                viewer.ToonModel(out Bitmap voor);
                // Before any lighting change the centre pixel shows the model, which gives the
                // reference brightness for the later check.
                Assert.IsFalse(IsAchtergrond(voor.GetPixel(voor.Width / 2, voor.Height / 2)));

                int toegepast = 0;
                // The callback counts applies and redraws the viewer; the final false is the
                // opposite of the shader-less test below, where true disables the shadow option.
                var dialoog = new BelichtingForm(viewer.Belichting, () => { toegepast++; viewer.ToonModel(); }, false);
                dialoog.Show();
                ((RadioButton)dialoog.Controls.Find("rbModellicht", true)[0]).Checked = true;
                ((LichtvalHellingControl)dialoog.Controls.Find("ctrlLichtvalHelling", true)[0]).Value = 60;
                ((TrackBar)dialoog.Controls.Find("trbOmgevinglichtSterkte", true)[0]).Value = 90;
                ((Button)dialoog.Controls.Find("btnToepassen", true)[0]).PerformClick();
                // One click on btnToepassen calls the callback once, after model light, slope 60
                // and ambient slider 90 were chosen.
                Assert.AreEqual(1, toegepast);
                Assert.IsFalse(viewer.Belichting.IsCameraLicht);
                // The slider value 90 is written back as the fraction 0.9.
                Assert.AreEqual(0.9, viewer.Belichting.OmgevinglichtSterkte, 1e-9);
                // Only the slope is checked; the direction is read but not tested.
                viewer.Belichting.GeefLichtval(out double richting, out double helling);
                Assert.AreEqual(60, helling, 1e-6);
                viewer.ToonModel(out Bitmap na);
                // With more ambient light and the new slope, the centre of the model renders
                // brighter than before.
                Assert.IsTrue(na.GetPixel(na.Width / 2, na.Height / 2).GetBrightness() > voor.GetPixel(voor.Width / 2, voor.Height / 2).GetBrightness());
                dialoog.Close();
            }
        }

        [TestMethod]
        public void BelichtingZonderShadersHeeftGeenSlagschaduw()
        {
            // 0.333 lies between whole slider percentages, which the last assert depends on.
            var belichting = new Belichting { ToonSlagschaduw = true, OmgevinglichtSterkte = 0.333 };
            int toegepast = 0;
            using (var dialoog = new BelichtingForm(belichting, () => toegepast++, true))
            {
                dialoog.Show();
                var slagschaduw = (CheckBox)dialoog.Controls.Find("chbToonSlagschaduw", true)[0];
                // In shader-less mode the shadow checkbox is disabled, even though the lighting
                // starts with shadows on.
                Assert.IsFalse(slagschaduw.Enabled);
                ((TrackBar)dialoog.Controls.Find("trbSchittering", true)[0]).Value = 10;
                ((Button)dialoog.Controls.Find("btnHerstel", true)[0]).PerformClick();
                ((Button)dialoog.Controls.Find("btnToepassen", true)[0]).PerformClick();
                Assert.AreEqual(1, toegepast);
                // After reset and apply, the shadow flag is off, although it started as true.
                Assert.IsFalse(belichting.ToonSlagschaduw);
                // An untouched slider writes back the exact start value, not its rounded percentage.
                Assert.AreEqual(0.333, belichting.OmgevinglichtSterkte, 1e-9);
            }
        }

        [TestMethod]
        public void KnoppenbalkToontAlleenBeschikbareMuismodi()
        {
            var balk = new Tool3DControl();
            // The cast value 42 is dropped, so only the known mode Verschuiven remains.
            balk.BeschikbareMuisModi = new ReadOnlyCollection<MuisModi>(new[] { MuisModi.Verschuiven, (MuisModi)42 });
            CollectionAssert.AreEqual(new[] { MuisModi.Verschuiven }, balk.BeschikbareMuisModi.ToArray());
            balk.BeschikbareMuisModi = new ReadOnlyCollection<MuisModi>(new[] { (MuisModi)42 });
            // When no given mode is kept, the list falls back to Selecteren alone.
            CollectionAssert.AreEqual(new[] { MuisModi.Selecteren }, balk.BeschikbareMuisModi.ToArray());
            balk.BeschikbareMuisModi = null;
            // Null restores the full set of five modes.
            Assert.AreEqual(5, balk.BeschikbareMuisModi.Count);
            balk.MuisModus = MuisModi.Wandelen;
            balk.BeschikbareMuisModi = new ReadOnlyCollection<MuisModi>(new[] { MuisModi.Zoomen });
            // The current mode Wandelen is not in the new list, so the bar switches to Zoomen, the
            // only mode allowed.
            Assert.AreEqual(MuisModi.Zoomen, balk.MuisModus);
        }

        [TestMethod]
        public void HulpknoppenNaastVerborgenMuismodi()
        {
            var balk = new Tool3DControl();
            balk.BeschikbareMuisModi = new ReadOnlyCollection<MuisModi>(new[] { MuisModi.Zoomen });
            balk.AddButton(new ToolBarButton(), (s, e) => { }, null);
            // CountButtons counts only the added extra button, not the mouse-mode buttons.
            Assert.AreEqual(1, balk.CountButtons());
            balk.RemoveAllButtons();
            Assert.AreEqual(0, balk.CountButtons());
            balk.BeschikbareMuisModi = null;
            // After the extra buttons are removed and the modes are reset, all five mode buttons
            // in the ToolBar are visible again.
            Assert.AreEqual(5, balk.Controls.OfType<ToolBar>().Single().Buttons.Cast<ToolBarButton>().Count(k => k.Visible));
        }

        [TestMethod]
        public void LampenToevoegenTotHetMaximumEnVerwijderen()
        {
            using (var dialoog = new LampenForm(new System.Collections.Generic.List<Lamp> { new Lamp() }))
            {
                dialoog.Show();
                var toevoegen = (Button)dialoog.Controls.Find("btnToevoegen", true)[0];
                Assert.IsFalse(dialoog.IsAangepast);
                // Starting from one lamp, MaxAantal + 1 clicks would overshoot by two, but the
                // count stops at MaxAantal.
                for (int i = 0; i < Lamp.MaxAantal + 1; i++) toevoegen.PerformClick();
                Assert.AreEqual(Lamp.MaxAantal, dialoog.Lampen.Count);
                ((Button)dialoog.Controls.Find("btnVerwijderen", true)[0]).PerformClick();
                ((Button)dialoog.Controls.Find("btnOK", true)[0]).PerformClick();
                // One removal leaves MaxAantal - 1 lamps, and IsAangepast turns true only after
                // such changes, since it was false right after Show.
                Assert.AreEqual(Lamp.MaxAantal - 1, dialoog.Lampen.Count);
                Assert.IsTrue(dialoog.IsAangepast);
            }
        }
    }
}

/*
 * Tests three FenleRex pieces. The first is the observable non-null list, used through IList. The
 * second is the result of the layer dialog, and the third is the colour dialog choosing a
 * selection colour through a nested RGBA dialog. The dialogs are driven from their Shown event,
 * and by a timer for the nested dialog, so ShowDialog returns without any user input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DhGeometrie;
using FenleRex;
using FenleRexToolForms;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.Tekenen2D
{
    [TestClass]
    public class FenleRexTests
    {
        [TestMethod]
        public void NonNullLijstViaInterfaceWeigertNullEnMeldt()
        {
            var lijst = new ObservableNonNullList<string>();
            int meldingen = 0;
            // Counts the change events: the add, the replace and the remove give three, and the
            // rejected nulls raise none.
            lijst.CollectionChanged += (s, e) => meldingen++;
            IList<string> alsLijst = (INonNullList<string>)lijst;
            alsLijst.Add("a");
            alsLijst[0] = "b";
            Assert.ThrowsException<ArgumentNullException>(() => alsLijst.Add(null));
            Assert.ThrowsException<ArgumentNullException>(() => alsLijst[0] = null);
            alsLijst.RemoveAt(0);
            Assert.AreEqual(3, meldingen);
        }

        /// <summary>
        /// Shows LagenForm with the layers A, B and C and the given start selection, unchecks the
        /// item named Uit if one is given, clicks OK and returns the dialog's Lagen result.
        /// </summary>
        static DhGeLaag[] Kies(DhGeLaag[] Lagen, bool Omgekeerd, string Uit)
        {
            var aanwezig = new[] { new DhGeLaag("A"), new DhGeLaag("B"), new DhGeLaag("C") };
            using (var dialoog = new LagenForm(aanwezig, Lagen, Omgekeerd))
            {
                dialoog.Shown += (s, e) =>
                {
                    var lijst = (CheckedListBox)dialoog.Controls["clbLijst"];
                    // The items are matched by their ToString text, so Uit must equal the name of
                    // a listed layer.
                    if (Uit != null) lijst.SetItemChecked(lijst.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == Uit), false);
                    ((Button)dialoog.Controls["btnOK"]).PerformClick();
                };
                Assert.AreEqual(DialogResult.OK, dialoog.ShowDialog());
                return dialoog.Lagen;
            }
        }

        [TestMethod]
        public void LagenDialoog()
        {
            // With no start selection and B unchecked, the result is A and C.
            CollectionAssert.AreEqual(new[] { "A", "C" }, Kies(null, false, "B").Select(l => l.Naam).ToArray());
            // Omgekeerd geeft de lagen die uit staan; alles aan geeft null.
            CollectionAssert.AreEqual(new[] { "A", "B" }, Kies(new[] { new DhGeLaag("A") }, true, "B").Select(l => l.Naam).ToArray());
            // Starting from A alone and changing nothing returns just A, so the start selection
            // decides which items are checked.
            CollectionAssert.AreEqual(new[] { "A" }, Kies(new[] { new DhGeLaag("A") }, false, null).Select(l => l.Naam).ToArray());
            // With no start selection and nothing unchecked, every layer stays on, and the result
            // is null.
            Assert.IsNull(Kies(null, false, null));
        }

        [TestMethod]
        public void KleurenDialoogKiestSelectiekleur()
        {
            using (var dialoog = new KleurenForm(Color.Black, Color.Yellow))
            {
                // The click on btnSelectiekleur opens the RGBA dialog modally and blocks the Shown
                // handler, so a timer polls for that dialog; its Tick still runs, because the
                // modal dialog pumps the same UI thread's messages.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var rgb = Application.OpenForms.OfType<global::TorleVel.RGBADialoog>().FirstOrDefault();
                    if (rgb == null) return;
                    timer.Stop();
                    rgb.Kleur = Color.Green;
                    // Setting DialogResult on the modal RGBA dialog closes it, and control goes
                    // back to after the PerformClick call.
                    rgb.DialogResult = DialogResult.OK;
                };
                dialoog.Shown += (s, e) =>
                {
                    timer.Start();
                    ((Button)dialoog.Controls["btnSelectiekleur"]).PerformClick();
                    // Once the nested dialog has returned, this closes KleurenForm with OK.
                    dialoog.DialogResult = DialogResult.OK;
                };
                Assert.AreEqual(DialogResult.OK, dialoog.ShowDialog());
                // Compared through ToArgb, because Color equality also compares the colour's name,
                // not only its channels.
                Assert.AreEqual(Color.Green.ToArgb(), dialoog.SelectieKleurKeuze.ToArgb());
                Assert.AreEqual(Color.Black, dialoog.AchtergrondKleurKeuze);
            }
        }
    }
}

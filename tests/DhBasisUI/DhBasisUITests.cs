/*
 * Checks two user-interface helpers: packing a variable list with a copy action for drag and drop,
 * and the scroll control's per-row column selection by name and by index. Each test builds its
 * object, drives it through the public calls and asserts the results, including refusals for null
 * data, foreign data, unknown names and reversed ranges.
 */
using System.Collections.Specialized;
using DhBasisUI;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhBasisUI017
{
    [TestClass]
    public class DhBasisUITests
    {
        [TestMethod]
        public void Klembord_SleepObjectMetAktieHeenEnTerug()
        {
            DhDll.Opstarten();
            var lijst = new DhBasisVariabelen();
            lijst.Add(new DhBasisVariabele { Naam = "hoogte", WaardeType = eItemWaardeType.DhDouble });
            // The packed data carries both the list and the action, and each is read back
            // separately below.
            var data = DhBasisKlembord.DragDropWrite(lijst, eClipboardAktie.DhKopieren);
            Assert.IsTrue(DhBasisKlembord.DragDropCheck(data));
            Assert.IsFalse(DhBasisKlembord.DragDropCheck(null));
            Assert.AreEqual(eClipboardAktie.DhKopieren, DhBasisKlembord.DragDropReadAktie(data));
            var terug = (DhBasisVariabelen)DhBasisKlembord.DragDropRead(data);
            Assert.AreEqual("hoogte", terug[0].Naam);
            // A data object holding only plain text has no packed list, so reading it must throw
            // rather than return a value.
            Assert.ThrowsException<DhException>(() => DhBasisKlembord.DragDropRead(new System.Windows.Forms.DataObject("tekst")));
        }

        [TestMethod]
        public void SchuifControl_SelectieOpRijEnKolomnamen()
        {
            using (var schuif = new DhSchuifControl())
            {
                // Turned off while names and counts are filled in, and on again once all are set.
                schuif.OpnieuwIndelen = false;
                schuif.ZetRijNamen(new StringCollection { "Plattegrond", "Gevel" });
                schuif.KolomHeaderNamen.AddRange(new[] { "1:1", "1:10", "1:100", "1:1000" });
                schuif.AantalRijen = 2;
                schuif.AantalKolommen = 4;
                schuif.OpnieuwIndelen = true;

                // Row "Gevel" is index 1 and the names "1:10" to "1:100" are column indexes 1 to
                // 2, so the selection is stored on row 1.
                Assert.IsTrue(schuif.ZetSelectie("Gevel", "1:10", "1:100"));
                string begin = null, eind = null;
                Assert.IsTrue(schuif.GeefSelectie(1, ref begin, ref eind));
                Assert.AreEqual("1:10-1:100", begin + "-" + eind);
                // Selection is kept per row, and row 0 has none yet, so this fails.
                Assert.IsFalse(schuif.GeefSelectie(0, ref begin, ref eind));
                // An unknown column name is refused.
                Assert.IsFalse(schuif.ZetSelectie("Gevel", "1:5", null));
                // A start column (2) after the end column (1) is refused, while a one-column range
                // with equal ends is accepted.
                Assert.IsFalse(schuif.ZetSelectie(0, 2, 1));
                Assert.IsTrue(schuif.ZetSelectie(0, 3, 3));
                // The per-column query returns 1 for a column inside the row's selection and -1
                // for one outside it; column 2 is outside row 0's range even though it lies in row
                // 1's.
                Assert.AreEqual(1, schuif.GeefSelectie(0, 3));
                Assert.AreEqual(-1, schuif.GeefSelectie(0, 2));
            }
        }

        [TestMethod]
        public void SchuifControl_ZonderRijAfstand()
        {
            using (var schuif = new DhSchuifControl())
            {
                // On a fresh control with no names, counts or row spacing, selecting by index
                // still works.
                schuif.RijAfstand = 0;
                Assert.IsTrue(schuif.ZetSelectie(0, 1, 2));
                Assert.AreEqual(1, schuif.GeefSelectie(0, 2));
                schuif.Enabled = false;
            }
        }
    }
}

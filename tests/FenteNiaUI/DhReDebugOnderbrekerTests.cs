/*
 * Tests the recipe interrupter that is polled during a run. Within the waiting time its check
 * returns false and shows nothing. Once enough time has passed, a check opens OnderbrekingsDialoog
 * and disables the main form. After Onderbreken is clicked the check returns true, and Stop closes
 * the dialog and enables the form again.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FenteNiaUI;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.FenteNiaUI061
{
    [TestClass]
    public class DhReDebugOnderbrekerTests
    {
        [TestMethod]
        public void Onderbreker_DialoogNaWachttijdEnOnderbreken()
        {
            using (Form Hoofd = new Form())
            {
                var Onderbreker = new DhReDebugOnderbreker(Hoofd);
                Assert.IsFalse(Onderbreker.CancelReceptFunctie());
                Assert.IsFalse(Onderbreker.CancelReceptFunctie(), "no dialog within the waiting time");
                Assert.IsTrue(Hoofd.Enabled);

                FieldInfo Start = typeof(DhReDebugOnderbreker).GetField("mDebugStartTicks", BindingFlags.NonPublic | BindingFlags.Instance);
                // Moves the private start value back by 110000000 instead of waiting, so the next
                // check sees the waiting time as passed.
                Start.SetValue(Onderbreker, (long)Start.GetValue(Onderbreker) - 110000000);
                Assert.IsFalse(Onderbreker.CancelReceptFunctie());
                Assert.IsFalse(Hoofd.Enabled, "the dialog blocks the main form");
                Assert.IsFalse(Onderbreker.CancelReceptFunctie());

                var Dialoog = Application.OpenForms.OfType<OnderbrekingsDialoog>().Single();
                Dialoog.Controls.OfType<Button>().Single(b => b.Text == "Onderbreken").PerformClick();
                Assert.IsTrue(Onderbreker.CancelReceptFunctie());

                Onderbreker.Stop();
                Assert.IsTrue(Hoofd.Enabled);
                Assert.AreEqual(0, Application.OpenForms.OfType<OnderbrekingsDialoog>().Count());
            }
        }
    }
}

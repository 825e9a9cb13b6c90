using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TorleVel;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace DhTests.TorleVel
{
    [TestClass]
    public class KleurenTests
    {
        [TestMethod]
        public void Bibliotheek()
        {
            string Map = Path.Combine(Path.GetTempPath(), "kleuren_" + Guid.NewGuid().ToString("N"));
            Assert.IsTrue(DhKleurenManager.NieuweDatabase(Map));
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, Map);
            try
            {
                Assert.IsTrue(DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur("Rood", "Basis", Color.Red)));
                Assert.AreEqual(1, DhKleurenManager.Find("", "", "").Count);
            }
            finally
            {
                DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
                Directory.Delete(Map, true);
            }
        }

        [TestMethod]
        public void KleurbeheerDialoogOpenen()
        {
            using (KleurbeheerDialoog Dialoog = DhKleurenManager.KleurbeheerDialoog)
            {
                Dialoog.Shown += (sender, e) => Dialoog.Close();
                Dialoog.ShowDialog();
            }
        }
    }
}

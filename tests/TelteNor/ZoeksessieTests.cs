using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.TelteNor002
{
    [TestClass]
    public class ZoeksessieTests
    {
        /// <summary>Search tree, a term per tree step, the comparison and the sales-matrix ZIP over 003's example catalogue.</summary>
        [TestMethod]
        public void ZoekboomTermVergelijkenEnVerkoopmatrix()
        {
            string Map = Path.Combine(Path.GetTempPath(), "teltenor_" + Guid.NewGuid().ToString("N"));
            string Uit = Voorbeeld.Draai("Zoeksessie \"" + Map + "\" Kozijn:Kozijnen Deur:Deuren Raam:Kozijnen -- Kozijnen Deuren");
            try { Directory.Delete(Map, true); } catch (IOException) { }
            StringAssert.Contains(Uit, "groep gevel: stappen Alle productgroepen > Gevel; Kozijnen, Deuren" + Environment.NewLine);
            StringAssert.Contains(Uit, "term 'Kozijnen': stappen Alle productgroepen > Gevel > Kozijnen; resultaten kozijn bdms kozijn bdpa kozijn bdopb kozijnen kozijn bdms , raam bdms");
            // a term the narrowed search no longer offers leaves the results as they were
            StringAssert.Contains(Uit, "term 'Deuren': stappen Alle productgroepen > Gevel > Kozijnen > Deuren; resultaten kozijn bdms kozijn bdpa kozijn bdopb kozijnen kozijn bdms , raam bdms");
            StringAssert.Contains(Uit, "vergelijk NL-SfB tabel 1: 21 | 21 (gelijk)" + Environment.NewLine);
            StringAssert.Matches(Uit, new System.Text.RegularExpressions.Regex(@"verkoopmatrix: resultaat-[0-9a-f-]+\.zip Gevel-Kozijnen-Deuren\.csv"));
        }
    }
}

/*
 * Tests the PDF reports by writing each one to its own temp file and reading back the text drawn
 * on every page. Teksten walks the content of each page recursively and collects the string
 * operands of the Tj and TJ operators, so each page's text becomes one string with '|' between
 * fragments. The tests cover page breaks in the regulation report, the energy index class and
 * dwelling type codes, the heat-demand report, and which chapters the total report includes and
 * when it refuses to generate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Regelgeving.Rapportage;

namespace Dh.Tests.Rapportage113
{
    [TestClass]
    public class RapportageTests
    {
        /// <summary>
        /// A new GUID in each name keeps the tests from writing to the same file.
        /// </summary>
        static string Pad() => Path.Combine(Path.GetTempPath(), "rapportage" + Guid.NewGuid().ToString("N") + ".pdf");

        /// <summary>The text drawn on each page of a PDF.</summary>
        static List<string> Teksten(string pdf)
        {
            var teksten = new List<string>();
            foreach (PdfPage pagina in PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Pages)
            {
                var sb = new StringBuilder();
                void Lees(CObject o)
                {
                    // Strings are appended with '|' so fragments stay apart; other operators are
                    // skipped, and nested sequences such as TJ arrays are searched.
                    if (o is CString s) sb.Append(s.Value).Append('|');
                    else if (o is COperator op && (op.OpCode.Name == "Tj" || op.OpCode.Name == "TJ")) foreach (CObject a in op.Operands) Lees(a);
                    else if (o is IEnumerable<CObject> lijst && !(o is COperator)) foreach (CObject a in lijst) Lees(a);
                }
                Lees(ContentReader.ReadContent(pagina));
                teksten.Add(sb.ToString());
            }
            return teksten;
        }

        [TestMethod]
        public void RegelgevingRapport_VoorbladEnElkHoofdstukOpEenEigenPagina()
        {
            var rapport = new RegelgevingRapport();
            rapport.MaakVoorblad("Woning", "W-1", "Gemeente", "Daglichttoets", "Jansen", "1-2-2026", "1.0");
            rapport.NieuwHoofdstuk("Daglicht");
            rapport.NieuweTabel("Gebieden", new List<string> { "gebied", "Ae" });
            rapport.NieuweTabelRij(new List<string> { "Woonkamer", "4,10" });
            rapport.SluitTabel();
            rapport.NieuwHoofdstuk("Ventilatie");
            rapport.TekstRegel("Voldoet.");
            // A logo file that does not exist does not stop the report from saving.
            rapport.ZetLogos("bestaat-niet.png", "");
            string pdf = Pad();
            rapport.OpslaanAlsPdf(pdf);
            List<string> paginas = Teksten(pdf);
            // One cover page and one page for each chapter make three pages.
            Assert.AreEqual(3, paginas.Count);
            StringAssert.Contains(paginas[0], "Daglichttoets");
            StringAssert.Contains(paginas[1], "Woonkamer");
            StringAssert.Contains(paginas[2], "Voldoet.");
        }

        [TestMethod]
        public void EnergieIndexRapport_KlasseUitIndexEnWoningtypeMetAfbeelding()
        {
            string type = EnergieIndexRapport.GeefWoningType(4, 3);
            var rapport = new EnergieIndexRapport { Woningtype = type, EnergieIndex = "1.5", Straatnaam = "Dorpsstraat" };
            string pdf = Pad();
            rapport.GenereerPdf(pdf);
            // EnergieIndexKlasse is read after GenereerPdf; 1.5 falls in the class from 1.4 to
            // 1.8, written with comma decimals.
            Assert.AreEqual("1,4 < EI <= 1,8", rapport.EnergieIndexKlasse);
            string tekst = Teksten(pdf)[0];
            // The code "4c" is printed as its description.
            StringAssert.Contains(tekst, "galerijwoning, hoek-vloer");
            StringAssert.Contains(tekst, "Dorpsstraat");
            Assert.IsNotNull(RapportResources.GeefWoningAfbeelding(type));
            // An image comes back even for label -1.
            Assert.IsNotNull(RapportResources.GeefLabelAfbeeldingEPA(-1));
        }

        [TestMethod]
        public void GeefWoningType_HoofdEnSubtype()
        {
            Assert.AreEqual("4c", EnergieIndexRapport.GeefWoningType(4, 3));
            // The codes follow a lookup rather than number plus letter: (6, 8) gives "6a", (2, 9)
            // gives "8" and (8, 1) gives "7i".
            Assert.AreEqual("6a", EnergieIndexRapport.GeefWoningType(6, 8));
            Assert.AreEqual("7h", EnergieIndexRapport.GeefWoningType(7, 8));
            Assert.AreEqual("8", EnergieIndexRapport.GeefWoningType(2, 9));
            Assert.AreEqual("7i", EnergieIndexRapport.GeefWoningType(8, 1));
            // Main type 9 has no code, which yields an empty string.
            Assert.AreEqual("", EnergieIndexRapport.GeefWoningType(9, 1));
            Assert.IsNull(RapportResources.GeefWoningAfbeelding(""));
        }

        [TestMethod]
        public void RapportWarmtevraag_DrukteWarmtevraagAf()
        {
            string pdf = Pad();
            new RapportWarmtevraag { Woningtype = "3", NettoWarmtevraag = 52.5, Plaatsnaam = "Ergens" }.GenereerPdf(pdf);
            string tekst = Teksten(pdf)[0];
            StringAssert.Contains(tekst, "rijwoning, tussen");
            StringAssert.Contains(tekst, "Ergens");
        }

        [TestMethod]
        public void TotaalRapport_HoofdstukkenVolgenDeDeelconclusies()
        {
            var rapport = new TotaalRapport { BouwwerkNaam = "Voorbeeldwoning" };
            // A chapter appears for a sub-conclusion set to true and for one set to false,
            // numbered from 2 in this order.
            rapport.ZetDeelconclusie("daglichttoetreding", true);
            rapport.ZetDeelconclusie("brandveiligheid", false);
            string pdf = Pad();
            rapport.GenereerPdf(pdf);
            string tekst = string.Join("", Teksten(pdf));
            StringAssert.Contains(tekst, "2 DAGLICHT");
            StringAssert.Contains(tekst, "3 BRANDVEILIGHEID");
            // Ventilation was never set, so its chapter is absent.
            Assert.IsFalse(tekst.Contains("LUCHTVERVERSING"));
        }

        [TestMethod]
        public void TotaalRapport_EnergieZonderEpgUitgangspuntenFaalt()
        {
            var rapport = new TotaalRapport();
            rapport.ZetDeelconclusie("energiezuinigheid", true);
            // Setting energy efficiency without EPG starting points makes generation throw
            // InvalidOperationException.
            Assert.ThrowsException<InvalidOperationException>(() => rapport.GenereerPdf(Pad()));
        }
    }
}

/*
 * Builds report documents in memory, saves them as PDF and reads back with PdfSharp the text each
 * page draws. The tests check pagination, contents page numbers, repeated table headers, merged
 * appendices, margins, list numbering, copying, XML round trips, the preview window and the older
 * Rapport API. Hoofdstuk, Tabel and Rapport build the usual fixture, and Teksten turns each page
 * into one string of '|'-separated pieces for Contains and StartsWith.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlbeNia;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;

namespace Dh.Tests.AlbeNia058
{
    [TestClass]
    public class AlbeNiaTests
    {
        /// <summary>
        /// Each call gets a new GUID-based name in the temp folder, so files from different tests
        /// and runs do not clash; nothing deletes them.
        /// </summary>
        static string Pad(string naam) => Path.Combine(Path.GetTempPath(), "albenia" + Guid.NewGuid().ToString("N") + naam);

        /// <summary>The text drawn on each page of a PDF, pieces joined with '|'.</summary>
        static List<string> Teksten(string pdf)
        {
            var teksten = new List<string>();
            PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            foreach (PdfPage pagina in doc.Pages)
            {
                var sb = new StringBuilder();
                // Strings are appended with a '|' after each. Tj and TJ operators are entered
                // through their operands, where TJ's array mixes strings with spacing numbers that
                // add nothing. Other sequences are walked, but operators are not, so only text
                // shown by Tj or TJ counts. Pieces drawn apart stay apart, as in '1.1|Doel|'.
                void Lees(CObject o)
                {
                    if (o is CString s) sb.Append(s.Value).Append('|');
                    else if (o is COperator op && (op.OpCode.Name == "Tj" || op.OpCode.Name == "TJ")) foreach (CObject a in op.Operands) Lees(a);
                    else if (o is IEnumerable<CObject> lijst && !(o is COperator)) foreach (CObject a in lijst) Lees(a);
                }
                Lees(ContentReader.ReadContent(pagina));
                teksten.Add(sb.ToString());
            }
            return teksten;
        }

        /// <summary>
        /// The header holds the chapter's Verwijzing and the footer the page number, so chapter
        /// pages begin with a piece like '1 Lijst|' and end with one like 'Pagina 3|'.
        /// </summary>
        static HoofdstukElement Hoofdstuk(string nummer, string titel, params DocumentElement[] elementen)
        {
            var h = new HoofdstukElement(nummer, titel) { Koptekst = new KopVoetTekstElement(), Voettekst = new KopVoetTekstElement() };
            h.Koptekst.Elementen.Add(new TekstElement(h.Verwijzing, Instellingen.Lettertype.Kop1));
            h.Voettekst.Elementen.Add(TekstElement.PaginaNummer());
            h.Elementen.AddRange(elementen);
            return h;
        }

        /// <summary>
        /// Row 0 holds the titles Vlak and Rc, and each later row r holds 'Vlak r' and r * 0.5 with
        /// one decimal. Tabel(3) gives Vlak 1/0.5 and Vlak 2/1.0, and Tabel(120) gives 119 data
        /// rows.
        /// </summary>
        static TabelElement Tabel(int rijen)
        {
            var t = new TabelElement();
            for (int r = 0; r < rijen; r++)
            {
                t.Cellen[r, 0].Inhoud = new TekstElement(r == 0 ? "Vlak" : "Vlak " + r);
                t.Cellen[r, 1].Inhoud = new TekstElement(r == 0 ? "Rc" : (r * 0.5).ToString("0.0"));
            }
            t.ZetHeader(0, 1);
            return t;
        }

        /// <summary>
        /// The XML test reads the third argument back as InhoudsopgaveTonen. With it true, a
        /// contents page comes first after any covers, so chapter text starts at page index 1.
        /// </summary>
        static Document Rapport(params DocumentElement[] hoofdstukken)
        {
            var doc = new Document(false, new PaginaInstellingen(50, 50, 50, 50), true);
            doc.Elementen.AddRange(hoofdstukken);
            return doc;
        }

        /// <summary>
        /// Four pages are expected: cover, contents, chapter 1 and chapter 2. The contents gives
        /// pages 3, 3 and 4. A missing image file becomes an error line instead of an exception,
        /// while the bitmap appears as an XObject resource on page 3.
        /// </summary>
        [TestMethod]
        public void DocumentMetVoorbladHoofdstukkenTabelEnAfbeeldingWordtPdf()
        {
            var voorblad = new VoorbladElement();
            voorblad.Elementen.Add(new TekstElement("Woning Dijkstraat 12", Instellingen.Lettertype.Kop1));
            var paragraaf = new ParagraafElement("1.1", "Doel");
            paragraaf.Elementen.Add(new TekstElement("Vergelijking van de varianten."));
            Document doc = Rapport(
                Hoofdstuk("1", "Inleiding", paragraaf, new AfbeeldingElement(new Bitmap(120, 80)), new AfbeeldingElement("bestaat-niet.png")),
                Hoofdstuk("2", "Resultaten", Tabel(3)));
            doc.Voorbladen.Add(voorblad);
            string pdf = Pad(".pdf");
            doc.Save(pdf);

            List<string> p = Teksten(pdf);
            Assert.AreEqual(4, p.Count);
            StringAssert.Contains(p[0], "Woning Dijkstraat 12");
            StringAssert.Contains(p[1], "1 Inleiding|3|1.1 Doel|3|2 Resultaten|4|");
            StringAssert.Contains(p[2], "1.1|Doel|Vergelijking van de varianten.|<< FOUT : Afbeelding pad bestaat niet : bestaat-niet.png >>|Pagina 3|");
            Assert.IsTrue(PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Pages[2].Resources.Elements.ContainsKey("/XObject"));
            // Tabel formats in the current culture, so the expected decimals are rewritten the
            // same way; on a comma culture 0.5 reads 0,5.
            StringAssert.Contains(p[3], "2 Resultaten|Vlak|Rc|Vlak 1|0.5|Vlak 2|1.0|Pagina 4|".Replace("0.5", (0.5).ToString("0.0")).Replace("1.0", (1.0).ToString("0.0")));

            // Saving the same document under a .docx name throws, and the message names the
            // refused extension.
            var fout = Assert.ThrowsException<Exception>(() => doc.Save(Pad(".docx")));
            StringAssert.Contains(fout.Message, "niet ondersteund (.docx)");
        }

        /// <summary>
        /// The 119 data rows overflow the page. Every page from index 1 must begin with the page
        /// header and then the repeated column titles. Exactly 119 pieces must start with 'Vlak ',
        /// where the space excludes the title 'Vlak', so no row is lost or doubled at a break.
        /// </summary>
        [TestMethod]
        public void LangeTabelLooptDoorMetDeKopOpElkePagina()
        {
            string pdf = Pad(".pdf");
            Rapport(Hoofdstuk("1", "Lijst", Tabel(120))).Save(pdf);

            List<string> p = Teksten(pdf);
            Assert.IsTrue(p.Count >= 3, p.Count + " pagina's");
            for (int i = 1; i < p.Count; i++) StringAssert.StartsWith(p[i], "1 Lijst|Vlak|Rc|");
            StringAssert.Contains(p[p.Count - 1], "Vlak 119|");
            Assert.AreEqual(119, p.Sum(t => t.Split('|').Count(s => s.StartsWith("Vlak "))));
        }

        /// <summary>
        /// The source PDF has three pages: contents, then A on page 2 and B on page 3. The result
        /// has six: contents, chapter, the appendix entry at page 3, then the source pages in
        /// order, keeping their own page numbers.
        /// </summary>
        [TestMethod]
        public void BijlageVervangtDeLegeBladzijdenDoorDePaginasVanDePdf()
        {
            string bron = Pad(".pdf");
            Rapport(Hoofdstuk("A", "Eerste"), Hoofdstuk("B", "Tweede")).Save(bron);
            Document doc = Rapport(Hoofdstuk("1", "Inleiding", new TekstElement("Zie de bijlage.")));
            doc.Bijlagen.Add(new Bijlage("I", "Berekening") { Documenten = new List<string> { bron } });
            string pdf = Pad(".pdf");
            doc.Save(pdf);

            List<string> p = Teksten(pdf);
            Assert.AreEqual(6, p.Count);
            StringAssert.Contains(p[0], "1 Inleiding|2|Berekening|3|");
            StringAssert.Contains(p[3], "A Eerste|2|B Tweede|3|");
            StringAssert.StartsWith(p[4], "A Eerste|");
            StringAssert.StartsWith(p[5], "B Tweede|");

            // A file that is neither image nor PDF gets no pages, neither when rendered nor when merged.
            doc = Rapport(Hoofdstuk("1", "Inleiding"));
            string tekst = Pad(".txt");
            File.WriteAllText(tekst, "geen pdf");
            doc.Bijlagen.Add(new Bijlage("Tekst") { Documenten = new List<string> { tekst } });
            pdf = Pad(".pdf");
            doc.Save(pdf);
            Assert.AreEqual(3, Teksten(pdf).Count);

            doc = Rapport(Hoofdstuk("1", "Inleiding"));
            string kapot = Pad(".pdf");
            File.WriteAllText(kapot, "geen pdf");
            doc.Bijlagen.Add(new Bijlage("Kapot") { Documenten = new List<string> { kapot } });
            // A .pdf name with no PDF content fails the whole save. The outer message is fixed,
            // and the inner one names the unreadable path.
            var fout = Assert.ThrowsException<Exception>(() => doc.Save(Pad(".pdf")));
            Assert.AreEqual("Kan bijlages niet verwerken.", fout.Message);
            StringAssert.Contains(fout.InnerException.Message, "Kan bijlage " + kapot + " niet openen");
        }

        /// <summary>
        /// No contents page here, so the first Td on page 1 places the first text. Its x must be 50
        /// mm, that is 50 / 25.4 * 72 ≈ 141.7 points.
        /// </summary>
        [TestMethod]
        public void PaginaMargesInMillimeters()
        {
            var doc = new Document(false, new PaginaInstellingen(50, 30, 40, 20), false);
            var hoofdstuk = new HoofdstukElement("1", "Inleiding");
            hoofdstuk.Elementen.Add(new TekstElement("Eerste regel."));
            doc.Elementen.Add(hoofdstuk);
            string pdf = Pad(".pdf");
            doc.Save(pdf);

            COperator td = ContentReader.ReadContent(PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Pages[0]).OfType<COperator>().First(op => op.OpCode.Name == "Td");
            double x = td.Operands[0] is CReal r ? r.Value : ((CInteger)td.Operands[0]).Value;
            Assert.AreEqual(50 / 25.4 * 72, x, 0.1, "50 mm from the left edge");
        }

        /// <summary>
        /// Roman numbers get a '.' suffix and capital letters none. Past Z (item 25) the letters
        /// double to AA and BB, not AB. Index 1 is used because index 0 is the contents page.
        /// </summary>
        [TestMethod]
        public void OpsommingNummertRomeinsEnMetLetters()
        {
            var romeins = new OpsommingElement(OpsommingNummering.Romeins, ".", Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links);
            var letters = new OpsommingElement(OpsommingNummering.LettersGroot, Instellingen.Lettertype.Standaard);
            for (int i = 0; i < 28; i++)
            {
                if (i < 4) romeins.Elementen.Add(new OpsommingItem("punt " + i));
                letters.Elementen.Add(new OpsommingItem("item " + i));
            }
            string pdf = Pad(".pdf");
            Rapport(Hoofdstuk("1", "Lijst", romeins, letters)).Save(pdf);

            string p = Teksten(pdf)[1];
            StringAssert.Contains(p, "I.|punt 0|II.|punt 1|III.|punt 2|IV.|punt 3|");
            StringAssert.Contains(p, "|A|item 0|B|item 1|");
            StringAssert.Contains(p, "|Z|item 25|AA|item 26|BB|item 27|");
        }

        /// <summary>
        /// Copy must return the same subclass, keeping both the text and the superscript position.
        /// </summary>
        [TestMethod]
        public void TekstdeelKopieBehoudtSoortEnPositie()
        {
            var deel = new TekstParagraafElement("2") { Positie = TekstPositieEnum.Superscript };
            var kopie = deel.Copy() as TekstParagraafElement;
            Assert.IsNotNull(kopie);
            Assert.AreEqual(TekstPositieEnum.Superscript, kopie.Positie);
            Assert.AreEqual("2", kopie.Tekst);
        }

        [TestMethod]
        public void DocumentNaarXmlEnTerug()
        {
            Document doc = Rapport(Hoofdstuk("1", "Inleiding"), Hoofdstuk("2", "Resultaten"));
            doc.Dubbelzijdig = true;
            doc.Voorbladen.Add(new VoorbladElement());
            doc.Bijlagen.Add(new Bijlage("A", "Tekeningen"));

            Document terug = Document.Deserialize(doc.Serialize());
            Assert.IsTrue(terug.Dubbelzijdig && terug.InhoudsopgaveTonen);
            CollectionAssert.AreEqual(new[] { typeof(HoofdstukElement), typeof(HoofdstukElement) }, terug.Elementen.Select(e => e.GetType()).ToArray());
            Assert.AreEqual(1, terug.Voorbladen.Count);
            Assert.AreEqual(1, terug.Bijlagen.Count);

            // An empty string gives an empty document, while a bare '<Document/>' throws with a
            // fixed message.
            Assert.AreEqual(0, Document.Deserialize("").Elementen.Count);
            var fout = Assert.ThrowsException<Exception>(() => Document.Deserialize("<Document/>"));
            Assert.AreEqual("Fout bij het deserialiseren van het document.", fout.Message);
        }

        /// <summary>
        /// Show returns while the preview stays open, so the window is found by its title. DoEvents
        /// runs pending messages so it appears with exactly the given bounds, and after Close it
        /// must leave OpenForms.
        /// </summary>
        [TestMethod]
        public void AfdrukvoorbeeldOpentEnSluit()
        {
            Document doc = Rapport(Hoofdstuk("1", "Inleiding", Tabel(3)));
            doc.Show(null, new Size(700, 500), new Point(20, 30), FormWindowState.Normal, false, false);
            Form venster = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Afdrukvoorbeeld");
            Application.DoEvents();
            Assert.IsTrue(venster.Visible);
            Assert.AreEqual(new Rectangle(20, 30, 700, 500), venster.Bounds);
            venster.Close();
            Application.DoEvents();
            Assert.IsFalse(Application.OpenForms.Cast<Form>().Any(f => f.Text == "Afdrukvoorbeeld"));
        }

        /// <summary>
        /// The older API builds a cover from two InfoRegel lists, a Kop1 text after a page break
        /// and a titled table. That gives three pages: cover, contents with both entries at page 3,
        /// and a content page that starts with the KoptekstKop1 text and ends with the footer.
        /// </summary>
        [TestMethod]
        public void KlassiekRapportMetVoorbladInhoudsopgaveEnTabel()
        {
            string pdf = Pad(".pdf");
            using (var rapport = new AlbeNia.Rapport())
            {
                rapport.PaginaIndeling(20, 20, 15, 15, false, PaperKind.A4);
                rapport.KoptekstKop1 = "Toetsing";
                rapport.RenderVoorblad(new List<InfoRegel> { new InfoRegel("Project", "Dijkstraat 12") }, new List<InfoRegel> { new InfoRegel("Datum", "1-2-2024") });
                rapport.RenderTekst("Resultaten", Opmaak.FontKop1, 1, PaginaEindeEnum.Voor);
                var tabel = new Tabel { Titel = new TabelTitel("Vlakken", 2), Headers = new List<TabelHeader> { new TabelHeader("Vlak"), new TabelHeader("Rc") } };
                tabel.Rijen.Add(new TabelRij { Cellen = new List<TabelCel> { new TabelCel("Dak"), new TabelCel("6,3") } });
                rapport.RenderTabel(tabel);
                rapport.Save(pdf);
                Assert.ThrowsException<Exception>(() => rapport.Save(Pad(".xps")));
            }

            List<string> p = Teksten(pdf);
            Assert.AreEqual(3, p.Count);
            StringAssert.Contains(p[0], "Projectgegevens|Project|Dijkstraat 12|Rapportgegevens|Datum|1-2-2024|");
            StringAssert.Contains(p[1], "Resultaten|3|Vlakken|3|");
            StringAssert.Contains(p[2], "Toetsing|Resultaten|Vlakken|Vlak|Rc|Dak|6,3|");
            StringAssert.EndsWith(p[2], "|Pagina 3|");
        }

        /// <summary>
        /// The placeholder after the spanning Dak cell must draw nothing, and a spanning last cell
        /// needs none. The pages are joined because the table may cross a break.
        /// </summary>
        [TestMethod]
        public void KlassiekeTabelMetSamengevoegdeCellen()
        {
            string pdf = Pad(".pdf");
            using (var rapport = new AlbeNia.Rapport())
            {
                rapport.PaginaIndeling(20, 20, 15, 15, false, PaperKind.A4);
                var tabel = new Tabel { Headers = new List<TabelHeader> { new TabelHeader("Vlak"), new TabelHeader("Rc"), new TabelHeader("U") } };
                // Positional cells: a cell spanning two columns is followed by a placeholder for the second.
                tabel.Rijen.Add(new TabelRij { Cellen = new List<TabelCel> { new TabelCel("Dak") { KolomSpan = 2 }, TabelCel.Empty, new TabelCel("0,2") } });
                tabel.Rijen.Add(new TabelRij { Cellen = new List<TabelCel> { new TabelCel("Vloer"), new TabelCel("3,5 / 0,3") { KolomSpan = 2 } } });
                rapport.RenderTabel(tabel);
                rapport.Save(pdf);
            }
            StringAssert.Contains(string.Join("", Teksten(pdf)), "Vlak|Rc|U|Dak|0,2|Vloer|3,5 / 0,3|");
        }
    }
}

/*
 * Turns a line-based text file into a PDF report in one of two ways. NieuwDocument builds an
 * element tree of a cover table, chapters, paragraphs, tables, images and text, and lets Document
 * render and serialize it. Klassiek draws line by line through the Rapport render calls. Both walk
 * the same non-blank lines. The shared flag toon, set in Run before either path, decides whether
 * the finished report is also shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using AlbeNia;

namespace Examples
{
    /// <summary>
    /// Rapport [-klassiek] [-toon] INVOER.txt UIT.pdf [BIJLAGE.pdf|.png...]: a report from a text file, saved as
    /// PDF and with -toon shown in the preview window.
    /// INVOER lines: "= label: waarde" (cover), "# 1 Titel" (chapter), "## 1.1 Naam" (paragraph),
    /// "| a | b" (table row, the first one is the header), "! pad.png" (image), other lines are text.
    /// Without -klassiek it is a Document (cover, contents, chapters, appendix) and its XML is read back;
    /// with it, the older Rapport class builds the same report.
    /// </summary>
    public static class Rapport
    {
        /// <summary>
        /// Written by Run and read at the end of both builders, so it must be set before either is
        /// called.
        /// </summary>
        static bool toon;

        public static void Run(string[] args)
        {
            bool klassiek = args.Contains("-klassiek");
            toon = args.Contains("-toon");
            // Every argument starting with '-' is dropped here, so no path can start with '-'. The
            // rest become absolute, which keeps args[1] and the attachments valid after the
            // directory change below.
            args = args.Where(a => !a.StartsWith("-")).Select(Path.GetFullPath).ToArray();
            string[] regels = File.ReadAllLines(args[0]);
            // images are named relative to the input file
            Directory.SetCurrentDirectory(Path.GetDirectoryName(args[0]));
            if (klassiek) Klassiek(regels, args[1]);
            else NieuwDocument(regels, args[1], args.Skip(2).ToList());
        }

        static void NieuwDocument(string[] regels, string uit, List<string> bijlagen)
        {
            var doc = new AlbeNia.Document(false, new PaginaInstellingen(50, 50, 50, 50), true);
            var voorblad = new VoorbladElement();
            var info = new TabelElement();
            voorblad.Elementen.Add(info);
            doc.Voorbladen.Add(voorblad);
            // The body must open with a '# ' line. Text, table and image lines before it would use
            // a null plaats, and a '##' line would use a null hoofdstuk.
            HoofdstukElement hoofdstuk = null;
            DocumentElement plaats = null;
            TabelElement tabel = null;
            foreach (string regel in regels.Where(r => r.Trim().Length > 0))
            {
                // The line is split into at most three parts, so "# 1 Inleiding en doel" gives
                // "#", "1" and "Inleiding en doel". A heading with only one word after the marker
                // passes that word first and an empty title.
                string[] delen = regel.Split(new[] { ' ' }, 3);
                // Any non-table line ends the current table, so the next '|' line starts a new
                // table with its own header row.
                if (!regel.StartsWith("|")) tabel = null;
                if (regel.StartsWith("= "))
                {
                    string[] lw = regel.Substring(2).Split(new[] { ':' }, 2);
                    // Each '= ' line writes row Rijen.Count, just past the existing rows, so the
                    // third cover line fills row 2. A line without ':' gets an empty value.
                    int rij = info.Rijen.Count;
                    info.Cellen[rij, 0].Inhoud = new TekstElement(lw[0], Instellingen.Lettertype.Kop3);
                    info.Cellen[rij, 1].Inhoud = new TekstElement(lw.Length > 1 ? lw[1].Trim() : "");
                }
                else if (delen[0] == "#")
                {
                    doc.Elementen.Add(plaats = hoofdstuk = new HoofdstukElement(delen[1], delen.Length > 2 ? delen[2] : ""));
                    hoofdstuk.Koptekst = KopVoet(new TekstElement(hoofdstuk.Verwijzing, Instellingen.Lettertype.Kop1));
                    hoofdstuk.Voettekst = KopVoet(TekstElement.PaginaNummer());
                }
                else if (delen[0] == "##")
                    hoofdstuk.Elementen.Add(plaats = new ParagraafElement(delen[1], delen.Length > 2 ? delen[2] : "", Instellingen.Lettertype.Kop2));
                else if (regel.StartsWith("|"))
                {
                    if (tabel == null) plaats.Elementen.Add(tabel = new TabelElement { Randen = new Randen { Alle = Instellingen.Omranding.Tabellen.Tabel } });
                    // Trim('|') removes only the outer bars, so "| a | b |" and "| a | b" both
                    // give two cells, while "| a || b" keeps an empty middle cell.
                    string[] cellen = regel.Trim('|').Split('|');
                    int rij = tabel.Rijen.Count;
                    for (int k = 0; k < cellen.Length; k++)
                    {
                        tabel.Cellen[rij, k].Inhoud = new TekstElement(cellen[k].Trim(), rij == 0 ? Instellingen.Lettertype.Tabelheader : Instellingen.Lettertype.Tabelcel);
                        tabel.Cellen[rij, k].Stijl.Randen.Onder = Instellingen.Omranding.Tabellen.Cel;
                    }
                    if (rij == 0) tabel.ZetHeader(0, 1);
                }
                else if (regel.StartsWith("! "))
                    plaats.Elementen.Add(new AfbeeldingElement(regel.Substring(2).Trim()));
                else
                    plaats.Elementen.Add(new TekstElement(regel));
            }
            if (bijlagen.Count > 0)
                doc.Bijlagen.Add(new Bijlage("A", "Bijlagen") { Documenten = bijlagen });
            doc.Save(uit);
            Console.WriteLine($"{uit}: {doc.Elementen.Count} hoofdstukken, {doc.Bijlagen.Count} bijlagen");
            if (toon) doc.ShowDialog();

            string xml = doc.Serialize();
            AlbeNia.Document terug = AlbeNia.Document.Deserialize(xml);
            Console.WriteLine($"XML {xml.Length} tekens, teruggelezen: {terug.Elementen.Count} hoofdstukken, {terug.Voorbladen.Count} voorbladen, inhoudsopgave {terug.InhoudsopgaveTonen}");
        }

        static KopVoetTekstElement KopVoet(TekstElement tekst)
        {
            var kopVoet = new KopVoetTekstElement();
            kopVoet.Elementen.Add(tekst);
            return kopVoet;
        }

        static void Klassiek(string[] regels, string uit)
        {
            using (var rapport = new AlbeNia.Rapport())
            {
                rapport.PaginaIndeling(20, 20, 15, 15, false, PaperKind.A4);
                rapport.KoptekstKop1 = Path.GetFileNameWithoutExtension(uit);
                var project = regels.Where(r => r.StartsWith("= ")).Select(r => r.Substring(2).Split(new[] { ':' }, 2))
                    .Select(lw => new InfoRegel(lw[0], lw.Length > 1 ? lw[1].Trim() : "")).ToList();
                rapport.RenderVoorblad(project, new List<InfoRegel> { new InfoRegel("Datum", DateTime.Today.ToString("d-M-yyyy")) });
                Tabel tabel = null;
                foreach (string regel in regels.Where(r => r.Trim().Length > 0 && !r.StartsWith("= ")))
                {
                    // A table is buffered while '|' lines arrive and rendered as soon as another
                    // line comes, so it lands in its place among the text.
                    if (!regel.StartsWith("|") && tabel != null) { rapport.RenderTabel(tabel); tabel = null; }
                    if (regel.StartsWith("# ")) rapport.RenderTekst(regel.Substring(2), Opmaak.FontKop1, 1, PaginaEindeEnum.Voor);
                    else if (regel.StartsWith("## ")) rapport.RenderTekst(regel.Substring(3), Opmaak.FontKop2, 2);
                    else if (regel.StartsWith("! ")) rapport.RenderAfbeelding(regel.Substring(2).Trim());
                    else if (regel.StartsWith("|"))
                    {
                        string[] cellen = regel.Trim('|').Split('|').Select(c => c.Trim()).ToArray();
                        // The first '|' line of a run becomes the headers and later lines become
                        // rows. A row's cell count is not compared with the headers.
                        if (tabel == null) tabel = new Tabel { Headers = cellen.Select(c => new TabelHeader(c)).ToList() };
                        else tabel.Rijen.Add(new TabelRij { Cellen = cellen.Select(c => new TabelCel(c)).ToList() });
                    }
                    else rapport.RenderTekst(regel, Opmaak.FontStandaard);
                }
                // Renders a table that ends the file, which the loop above never reaches.
                if (tabel != null) rapport.RenderTabel(tabel);
                rapport.Save(uit);
                Console.WriteLine($"{uit}: opgeslagen");
                if (toon) rapport.ShowDialog();
            }
        }
    }
}

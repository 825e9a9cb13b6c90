using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Regelgeving.Rapportage;

namespace Examples
{
    /// <summary>
    /// Rapportage regel INVOER.txt UIT.pdf: a rule-check report (RegelgevingRapport). INVOER lines: "= project|werknummer|
    /// opdrachtgever|rapport|rapporteur|datum|versie" (cover), "# Titel" (chapter), "## Titel|kop|kop" (table), "| a | b"
    /// (row), "! logo.png" (logos), an empty line closes the table, other lines are text.
    /// Rapportage epa UIT.pdf INDEX HOOFDTYPE SUBTYPE | warmtevraag UIT.pdf KWH | totaal UIT.pdf SLEUTEL=ja|nee... SLEUTEL:TEKST...
    /// </summary>
    public static class Rapportage
    {
        public static void Run(string[] args)
        {
            // Setting invariant culture makes double.Parse and ToShortDateString independent of
            // the machine.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Only "regel" has an input file before the output path.
            string uit = Path.GetFullPath(args[args[0] == "regel" ? 2 : 1]);
            if (args[0] == "regel") Regel(File.ReadAllLines(args[1]), uit);
            else if (args[0] == "epa")
            {
                string type = EnergieIndexRapport.GeefWoningType(int.Parse(args[3]), int.Parse(args[4]));
                Console.WriteLine($"woningtype {type}, afbeelding {RapportResources.GeefWoningAfbeelding(type) != null}, label {RapportResources.GeefLabelAfbeeldingEPA(double.Parse(args[2])) != null}");
                new EnergieIndexRapport { Straatnaam = "Dorpsstraat", Huisnummer = "1", Postcode = "1234 AB", Plaatsnaam = "Ergens", Woningtype = type, Gebruiksoppervlakte = "120", EnergieIndex = args[2], Opnamedatum = DateTime.Today, Afmelddatum = DateTime.Today, GeldigTot = DateTime.Today.AddYears(10), Adviseurnaam = "J. Jansen" }.GenereerPdf(uit);
            }
            else if (args[0] == "warmtevraag")
                new RapportWarmtevraag { Straatnaam = "Dorpsstraat", Huisnummer = "1", Plaatsnaam = "Ergens", Woningtype = "3", Gebruiksoppervlakte = "120", NettoWarmtevraag = double.Parse(args[2]), Afmelddatum = DateTime.Today, Adviseurnaam = "J. Jansen" }.GenereerPdf(uit);
            else
            {
                var totaal = new TotaalRapport { BouwwerkNaam = "Voorbeeldwoning", ProjectNummer = "P-1", Datum = DateTime.Today.ToShortDateString() };
                foreach (string a in args.Skip(2))
                {
                    // The first '=' or ':' decides: '=' gives a conclusion, ':' gives a text. An
                    // argument with neither throws.
                    int i = a.IndexOfAny(new[] { '=', ':' });
                    // Only exactly "ja" counts as met.
                    if (a[i] == '=') totaal.ZetDeelconclusie(a.Substring(0, i), a.Substring(i + 1) == "ja");
                    else totaal.ZetUitgangspunt(a.Substring(0, i), a.Substring(i + 1));
                }
                totaal.GenereerPdf(uit);
            }
            Console.WriteLine($"{uit}: {new FileInfo(uit).Length} bytes");
        }

        static void Regel(string[] regels, string uit)
        {
            var rapport = new RegelgevingRapport();
            rapport.ZetKopteksten("Regelgeving", "toets");
            foreach (string regel in regels)
            {
                // The trimmed pieces feed the cover and table lines; a cover line needs all seven
                // fields.
                string[] d = regel.Split('|').Select(s => s.Trim()).ToArray();
                if (regel.StartsWith("= ")) rapport.MaakVoorblad(d[0].Substring(2), d[1], d[2], d[3], d[4], d[5], d[6]);
                else if (regel.StartsWith("## ")) rapport.NieuweTabel(d[0].Substring(3), d.Skip(1).ToList());
                else if (regel.StartsWith("# ")) rapport.NieuwHoofdstuk(regel.Substring(2));
                else if (regel.StartsWith("|")) rapport.NieuweTabelRij(d.Skip(1).Where(s => s.Length > 0).ToList());
                else if (regel.StartsWith("! ")) rapport.ZetLogos(regel.Substring(2), regel.Substring(2));
                else if (regel.Trim().Length == 0) { rapport.SluitTabel(); rapport.LegeRegel(); }
                else rapport.TekstRegel(regel);
            }
            // This closes a table still open when the input does not end with a blank line.
            rapport.SluitTabel();
            rapport.OpslaanAlsPdf(uit);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using DhDocument;
using DhImport;

namespace Examples
{
    /// <summary>
    /// Import UIT LOG GUID ITEM...: a component geometry with a section per "snede:OMSCHRIJVING" item and a
    /// property record per "NAAM=WAARDE[:TYPE]" item (type as the import gives it: GETAL, TEKST, LOGISCH,
    /// ...; without one the value decides), saved as a portal document to UIT (".xml" added when UIT has no
    /// extension; UIT names its folder, as a bare name goes to the portal share) and read back. Each item,
    /// and each error, goes to the import log LOG.
    /// </summary>
    public static class Import
    {
        public static void Run(string[] args)
        {
            new DhDocument.DhDocument().DhDllOpstarten();
            DhImport.DhDll.Opstarten();
            var log = new DhImportLogger(args[1]);
            var geometrie = new DhCompGeometrie { Guid = args[2], Omschrijving = "voorbeeld" };
            Console.WriteLine("geometriebestand: " + geometrie.GeometrieFileNaam);
            foreach (string item in args.Skip(3))
            {
                try
                {
                    if (item.StartsWith("snede:"))
                    {
                        var snede = new DhSnede { CompCode = geometrie.Guid, VolgNummer = geometrie.Snedes.Count + 1 };
                        snede.SoortSnede = snede.BepaalSoortSnede(item.Substring(6));
                        geometrie.VoegSnedeToe(snede);
                        log.LogMessages("snede " + snede.VolgNummer, item.Substring(6) + " -> " + snede.SnedeOmschrijving);
                        continue;
                    }
                    string[] delen = item.Split(new[] { '=' }, 2);
                    string[] waarde = delen[1].Split(':');
                    var eigenschap = new DhEigenschapRecord { Naam = delen[0], Waarde = waarde[0], WaardeType = waarde.Length > 1 ? waarde[1] : "BEPAALUITSTRING" };
                    var type = eigenschap.BepaalWaardeType();
                    geometrie.VoegEigenschapToe(eigenschap);
                    log.LogMessages("eigenschap " + eigenschap.Naam, eigenschap.Naam + " = " + eigenschap.Waarde + " (" + type + ")");
                }
                catch (Exception e)
                {
                    var fout = new DhImportException(item + ": " + e.Message);
                    fout.LogError(fout);
                    log.LogMessage("fout: " + fout.FoutMelding());
                }
            }
            log.Close();
            string uit = Path.GetExtension(args[0]) == "" ? args[0] + ".xml" : args[0];
            Console.WriteLine("opslaan: " + geometrie.SchrijfGeometrieInfo(args[0]) + ", " + uit);
            DhDocumentBeheer.VerwijderCache();
            var document = new DhGeoVoorportaalDocument { BestandsNaam = uit };
            var res = document.Lezen();
            var terug = document.Inhoud as DhCompGeometrie;
            Console.WriteLine("lezen: " + (terug == null ? res.Melding : terug.Guid + " " + terug.Omschrijving + ", " + terug.Snedes.Count + " snedes, " + terug.AantalEigenschappen() + " eigenschappen"));
            foreach (DhSnede snede in terug?.Snedes ?? new System.Collections.ArrayList())
                Console.WriteLine($"  snede {snede.VolgNummer}: {snede.SoortSnede} ({snede.GeefSoortSnede()})");
            foreach (DhEigenschapRecord eigenschap in terug?.Eigenschappen ?? new System.Collections.ArrayList())
                Console.WriteLine($"  {eigenschap.Naam} = {eigenschap.Waarde} [{eigenschap.WaardeType}]");
            Console.WriteLine("log:");
            foreach (string regel in File.ReadAllLines(args[1]))
                Console.WriteLine("  " + regel);
        }
    }
}

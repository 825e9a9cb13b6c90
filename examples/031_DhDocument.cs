/*
 * Runs one of three demonstrations chosen by args[0]. "lees" saves a document of name/value pairs,
 * empties the document cache and reads the document back from its file. "slot" contends for one
 * file lock under two holder names, then runs an action under the database lock in that file's
 * folder. "storage" packs a folder into storage files, unpacks each one, restarts the DLL and
 * lists the files before checking the dataset. The DLL start-up runs in every mode, and the
 * DigiHuis path is set before it only for "storage".
 */
using System;
using System.IO;
using System.Linq;
using DhDocument;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Document lees MAP NAAM=WAARDE...: saves a document holding the NAAM=WAARDE pairs as MAP/document.xml, empties the cache and reads it back.
    /// Document slot BESTAND: locks BESTAND, tries a second lock, unlocks; then runs an action under the database lock in its folder.
    /// Document storage DIGIHUIS BRONMAP AANTAL: packs BRONMAP (named after a pad type, e.g. Texturen) into AANTAL storage files in
    /// DIGIHUIS/Data, then lists and reads them through the file system and checks the dataset.
    /// </summary>
    public static class Document
    {
        public static void Run(string[] args)
        {
            // The DigiHuis root must be set before start-up and before the data and pad lookups
            // further down.
            if (args[0] == "storage")
                DhConfiguratie.ZetDigiHuisPad(args[1]);
            new DhDocument.DhDocument().DhDllOpstarten();
            if (args[0] == "lees")
            {
                var paren = new DhStringMappings();
                // Each argument after the folder is split on '=': "a=b" gives Bron a and Doel b.
                // An argument without '=' makes d[1] throw IndexOutOfRangeException, and in
                // "a=b=c" the part after the second '=' is dropped.
                foreach (var d in args.Skip(2).Select(a => a.Split('=')))
                    paren.Add(d[0], d[1]);
                var doc = new DhBasisDocument { BestandsNaam = Path.Combine(args[1], "document.xml"), Omschrijving = "voorbeeld", Inhoud = paren };
                Console.WriteLine("opslaan: " + doc.Opslaan().Resultaat + ", in de cache: " + string.Join(", ", DhDocumentBeheer.GeefAlleBestandsNamen()));
                // The cache is emptied after saving so the read below goes to the file written,
                // not to the object held in memory.
                DhDocumentBeheer.VerwijderCache();
                // Only the file name is set here; Omschrijving and Inhoud are what Lezen fills in.
                var gelezen = new DhBasisDocument { BestandsNaam = doc.BestandsNaam };
                DhResultaat res = gelezen.Lezen();
                Console.WriteLine("lezen: " + (res.Resultaat ? gelezen.Omschrijving : res.Melding));
                foreach (DhStringMapping paar in (DhStringMappings)gelezen.Inhoud)
                    Console.WriteLine($"  {paar.Bron} = {paar.Doel}");
                // A missing file shows only the Melding of the failed read; its Resultaat is not
                // printed.
                var fout = new DhBasisDocument { BestandsNaam = Path.Combine(args[1], "bestaatniet.xml") };
                Console.WriteLine("lezen bestaatniet.xml: " + fout.Lezen().Melding);
            }
            else if (args[0] == "slot")
            {
                var eerste = new DhBestandsLock(args[1], "eerste");
                // Both locks target the same file under different holder names. The second is
                // given 3 attempts with SlaapTijd 100, so its first Lock can give up while the
                // first holder still has the file.
                var tweede = new DhBestandsLock(args[1], "tweede") { AantalPogingen = 3, SlaapTijd = 100 };
                Console.WriteLine($"eerste: {eerste.Lock()}, tweede: {tweede.Lock()}");
                eerste.Unlock();
                Console.WriteLine($"na vrijgeven tweede: {tweede.Lock()}");
                tweede.Unlock();
                // GetFullPath comes before GetDirectoryName so that a bare file name still yields
                // its folder instead of an empty string.
                var db = new DatabaseLock { BestandsNaam = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[1])), DatabaseLock.MagazijnLockFile) };
                // Inside the action a second DatabaseLock on the same file is tried, and its log
                // lines and LaatsteMelding are printed.
                db.LockVerkregenActie = () =>
                {
                    var binnen = new DatabaseLock { BestandsNaam = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[1])), DatabaseLock.MagazijnLockFile) };
                    binnen.LogActie = (code, tekst) => Console.WriteLine($"    {code}: {tekst}");
                    Console.WriteLine($"  binnen de lock: tweede database-lock {binnen.VoerUit()}, houder {binnen.LaatsteMelding}");
                };
                Console.WriteLine("database-lock: " + db.VoerUit());
            }
            else if (args[0] == "storage")
            {
                string data = DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.DigiHuis);
                Directory.CreateDirectory(data);
                string uit = Path.Combine(args[1], "uitgepakt");
                Directory.CreateDirectory(uit);
                // MaakStorage splits BRONMAP into AANTAL storage files. Each one is unpacked as
                // soon as it is returned, so the printed file count grows per storage file.
                // int.Parse throws if AANTAL is not a number.
                foreach (string st in DhBestandsSysteem.MaakStorage(args[2], data, int.Parse(args[3]), null, null))
                {
                    DhBestandsSysteem.PakStorageUit(st, uit, false);
                    Console.WriteLine($"gemaakt: {Path.GetFileName(st)}, uitgepakt tot nu: {Directory.GetFiles(uit, "*", SearchOption.AllDirectories).Length} bestanden");
                }
                DhDocument.DhDll.Afsluiten();
                DhDocument.DhDll.Opstarten();
                // The pad type comes from BRONMAP's last folder name, so that name must be a
                // PadType member such as Texturen. Otherwise Enum.Parse throws ArgumentException.
                string map = DhConfiguratie.GeefPad(DhConfiguratie.NivoType.DigiHuis, (DhConfiguratie.PadType)Enum.Parse(typeof(DhConfiguratie.PadType), Path.GetFileName(args[2])));
                foreach (string bestand in DhBestandsSysteem.GeefBestandenLijstRecursief(map))
                    Console.WriteLine($"  {bestand.Substring(map.Length + 1)}: {DhBestandsSysteem.LeesTekst(bestand).Trim()}");
                bool voltallig = DhDatasetBeheer.IsDatasetVoltallig(DhConfiguratie.NivoType.DigiHuis, out DhDatasetBeheer.Rapport[] rapport);
                // ?. and ?? cover a null report, but First() throws on an empty array.
                Console.WriteLine($"voltallig: {voltallig}, {rapport?.Length ?? 0} meldingen, de eerste: {rapport?.First()}");
            }
        }
    }
}

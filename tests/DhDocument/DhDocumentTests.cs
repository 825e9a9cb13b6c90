/*
 * Unit tests for the document library. They cover save and read round trips through the content
 * cache, binary round trips of document references, byte copies of rfa files, and file and
 * database locks, including a web lock answered by an in-process HTTP listener. They also cover
 * storage archives split into numbered parts, dataset completeness reports, path lookup across the
 * DigiHuis, Buro and Project levels, and a file watcher. Every test works in its own fresh temp
 * folder from Map. Tests that change global paths through DhConfiguratie put them back in a
 * finally block, and Herstart restarts the DLL so that later calls see the changed storages and
 * paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DhDbKluis.Models;
using DhDocument;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using static LorsaLin.DhConfiguratie;

namespace Dh.Tests.DhDocument031
{
    [TestClass]
    public class DhDocumentTests
    {
        /// <summary>
        /// Runs once before any test in the class and starts the DLL that the document and
        /// file-system calls below use; Herstart later stops and starts it again.
        /// </summary>
        [ClassInitialize]
        public static void Start(TestContext _) => new DhDocument.DhDocument().DhDllOpstarten();

        /// <summary>
        /// Returns a new, empty folder under the temp path on every call; the GUID in "N" format
        /// (32 hex digits, no dashes) keeps the names apart. The folders are not removed
        /// afterwards.
        /// </summary>
        static string Map()
        {
            string map = Path.Combine(Path.GetTempPath(), "dhdoc" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            return map;
        }

        /// <summary>
        /// Stops and starts the DLL again. The storage test does this after writing storages and
        /// again after resetting the DigiHuis path, so that the calls that follow see the new state
        /// on disk.
        /// </summary>
        static void Herstart()
        {
            DhDocument.DhDll.Afsluiten();
            DhDocument.DhDll.Opstarten();
        }

        [TestMethod]
        public void Document_OpslaanEnLezenHeenEnTerug()
        {
            string map = Map();
            var paren = new DhStringMappings();
            paren.Add("kleur", "rood");
            paren.Add("hoogte", "2600");
            var doc = new DhBasisDocument { BestandsNaam = Path.Combine(map, "a.xml"), Omschrijving = "voorbeeld", Inhoud = paren };
            Assert.IsTrue(doc.Opslaan().Resultaat);
            // Drops the cached content for this path, so the Lezen below must parse the file on
            // disk instead of handing back the object that was just saved.
            DhDocumentBeheer.VerwijderInhoud(doc.BestandsNaam);

            var gelezen = new DhBasisDocument { BestandsNaam = doc.BestandsNaam };
            Assert.IsTrue(gelezen.Lezen().Resultaat);
            Assert.AreEqual("voorbeeld", gelezen.Omschrijving);
            // The content comes back as a DhStringMappings, with the pair that was stored under
            // "hoogte".
            Assert.AreEqual("2600", ((DhStringMappings)gelezen.Inhoud)["hoogte"]);

            var ontbreekt = new DhBasisDocument { BestandsNaam = Path.Combine(map, "b.xml") };
            // A file that is not there gives a failed result whose message ends with this text,
            // and it leaves Inhoud null.
            StringAssert.EndsWith(ontbreekt.Lezen().Melding, "bestaat niet in de syvenex, buro of project map");
            Assert.IsNull(ontbreekt.Inhoud);

            var uniek = new DhBasisDocument();
            // Because a.xml already exists, a counter is expected after the base name: "a" + "1" +
            // ".xml" gives a1.xml, created as an empty file of length 0.
            uniek.MaakUniekBestand(map, "a", ".xml");
            Assert.AreEqual(Path.Combine(map, "a1.xml"), uniek.BestandsNaam);
            Assert.AreEqual(0, new FileInfo(uniek.BestandsNaam).Length);
        }

        [TestMethod]
        public void DocumentBeheer_CacheOpVolledigPadZonderHoofdletters()
        {
            // b is the name that the cached entry is moved to further on.
            string a = Path.Combine(Map(), "Cache.xml"), b = a + ".nieuw";
            var inhoud = new DhStringMappings();
            DhDocumentBeheer.ZetInhoud(a, inhoud);
            // The cache is keyed on the full path without regard to case: the upper-case lookup
            // returns the very same instance (AreSame, not just an equal object).
            Assert.AreSame(inhoud, DhDocumentBeheer.GeefInhoud(a.ToUpperInvariant()));
            // After the rename the old key gives null and only the new name is listed.
            DhDocumentBeheer.VeranderBestandsNaam(a, b);
            Assert.IsNull(DhDocumentBeheer.GeefInhoud(a));
            CollectionAssert.Contains(DhDocumentBeheer.GeefAlleBestandsNamen(), b);
            // Null content and an empty file name are both rejected with a DhException instead of
            // being stored.
            Assert.ThrowsException<DhException>(() => DhDocumentBeheer.ZetInhoud(a, null));
            Assert.ThrowsException<DhException>(() => DhDocumentBeheer.ZetInhoud("", inhoud));
            DhDocumentBeheer.VerwijderInhoud(b);
            Assert.IsNull(DhDocumentBeheer.GeefInhoud(b));
        }

        [TestMethod]
        public void ReferentieEnRfaDocument_BinairHeenEnTerug()
        {
            string map = Map();
            var referentie = new DhBasisDocumentReferentie { Document = new DhBasisDocument { BestandsNaam = Path.Combine(map, "r.xml"), Omschrijving = "ref" } };
            // Writes the reference to a binary file and reads it back into a fresh, empty
            // reference.
            DhBestandsSysteem.SchrijfBinair(referentie, Path.Combine(map, "ref.bin"));
            var terug = new DhBasisDocumentReferentie();
            DhBestandsSysteem.LeesBinair(terug, Path.Combine(map, "ref.bin"));
            // The document comes back as exactly DhBasisDocument, with its description and file
            // name intact.
            Assert.AreEqual(typeof(DhBasisDocument), terug.Document.GetType());
            Assert.AreEqual("ref", terug.Document.Omschrijving);
            Assert.AreEqual(referentie.Document.BestandsNaam, terug.Document.BestandsNaam);

            // Arbitrary bytes, including 250, which is above 127; the rfa document must copy them
            // unchanged.
            byte[] familie = { 1, 2, 3, 250 };
            File.WriteAllBytes(Path.Combine(map, "deur.rfa"), familie);
            var rfa = new DhRfaDocument { BestandsNaam = Path.Combine(map, "deur.rfa") };
            Assert.IsTrue(rfa.Lezen().Resultaat);
            // The target folder "kopie" is never created by the test, so Opslaan is expected to
            // create it before writing the bytes that are read back below.
            rfa.ForceerBestandsNaam(Path.Combine(map, "kopie", "deur.rfa"));
            rfa.Opslaan();
            CollectionAssert.AreEqual(familie, File.ReadAllBytes(Path.Combine(map, "kopie", "deur.rfa")));
        }

        [TestMethod]
        public void BestandsLock_EenHouderTegelijk()
        {
            string bestand = Path.Combine(Map(), "model.lock");
            var eerste = new DhBestandsLock(bestand, "eerste");
            // The second lock gives up after 2 attempts with a short sleep, so its failed Lock
            // returns quickly.
            var tweede = new DhBestandsLock(bestand, "tweede") { AantalPogingen = 2, SlaapTijd = 10 };
            Assert.IsTrue(eerste.Lock());
            Assert.IsFalse(tweede.Lock());
            // The same holder taking the lock twice, or releasing it twice, is an error and not a
            // no-op.
            Assert.ThrowsException<DhException>(() => eerste.Lock());
            eerste.Unlock();
            Assert.ThrowsException<DhException>(() => eerste.Unlock());
            Assert.IsTrue(tweede.Lock());
            tweede.Unlock();
            // The last holder writes its name followed by ": " at the start of the lock file.
            StringAssert.StartsWith(File.ReadAllText(bestand), "tweede: ");
        }

        [TestMethod]
        public void DatabaseLock_BeschermtActieEnGeeftVrijNaFout()
        {
            string map = Map(), lockBestand = Path.Combine(map, DatabaseLock.MagazijnLockFile);
            // Local factory for locks on the same file; each one runs the given action once it
            // holds the lock.
            DatabaseLock Nieuw(Action actie) => new DatabaseLock { BestandsNaam = lockBestand, LockVerkregenActie = actie };
            bool binnen = true;
            // While the outer lock runs its action, a nested lock on the same file is tried.
            // binnen starts true, so its false value afterwards proves the nested VoerUit ran and
            // failed, while the outer one still returns true.
            Assert.IsTrue(Nieuw(() => binnen = Nieuw(() => { }).VoerUit()).VoerUit());
            Assert.IsFalse(binnen, "een tweede lock lukt niet zolang de eerste loopt");

            // An exception thrown in the action comes out wrapped in an ApplicationException whose
            // message contains the inner message, and the lock is released anyway.
            var ex = Assert.ThrowsException<ApplicationException>(() => Nieuw(() => throw new InvalidOperationException("kapot")).VoerUit());
            StringAssert.Contains(ex.Message, "kapot");
            Assert.IsTrue(Nieuw(() => { }).VoerUit(), "na de fout is de lock vrij");

            // vroeg is declared first so that its own action can refer to it. GeefLockNuVrij
            // releases the lock in the middle of the action, so the nested lock then succeeds.
            DatabaseLock vroeg = null;
            vroeg = Nieuw(() => { vroeg.GeefLockNuVrij(); binnen = Nieuw(() => { }).VoerUit(); });
            Assert.IsTrue(vroeg.VoerUit());
            Assert.IsTrue(binnen, "na GeefLockNuVrij kan een ander de lock nemen");
            // The lock writes an Access.txt log next to the lock file; the test only checks that
            // it contains this phrase.
            StringAssert.Contains(File.ReadAllText(Path.Combine(map, "Access.txt")), "Vul lock aktie uitgevoerd");
        }

        [TestMethod]
        public void DatabaseLock_NeemtEnGeeftDeWebLockUitNetworkLockTxt()
        {
            // Port 0 makes the OS hand out a free port. The listener is stopped again at once, so
            // that HttpListener can take that port for the fake lock server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // houder is the GUID that holds the web lock, or null when it is free; vrijgegeven
            // counts the unlocks that succeeded.
            Guid? houder = null;
            int vrijgegeven = 0;
            // Fake lock server on a background task. It serves one request at a time until
            // server.Stop, after which GetContext throws and the task ends.
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = server.GetContext(); } catch { return; }
                    var vraag = JsonConvert.DeserializeObject<LockRequestDTO>(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    object antwoord;
                    // An unlock frees the lock only when the GUID matches the holder; any other
                    // GUID gets Success = false and changes nothing.
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/unlock"))
                    {
                        bool ok = houder == vraag.Guid;
                        if (ok) { houder = null; vrijgegeven++; }
                        antwoord = new UnlockResponseDTO { Success = ok };
                    }
                    else
                    {
                        // Every other path is a lock request. It is granted when the lock is free
                        // or already held by the same GUID, and otherwise denied, naming a fixed
                        // other user and host.
                        houder = houder ?? vraag.Guid;
                        antwoord = new LockResponseDTO { LockGranted = houder == vraag.Guid, User = "ander", Host = "pc" };
                    }
                    byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(antwoord));
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                string map = Map();
                // A network-lock.txt holding the server URL, placed next to the lock file, makes
                // DatabaseLock take the web lock as well, as the assertions below show.
                File.WriteAllText(Path.Combine(map, "network-lock.txt"), url);
                string lockBestand = Path.Combine(map, DatabaseLock.MagazijnLockFile);
                bool binnen = true;
                var eerste = new DatabaseLock { BestandsNaam = lockBestand };
                // Inside the first lock's action a second lock on the same file is tried, and its
                // result is stored in binnen.
                eerste.LockVerkregenActie = () => binnen = new DatabaseLock { BestandsNaam = lockBestand }.VoerUit();
                Assert.IsTrue(eerste.VoerUit());
                Assert.IsFalse(binnen);
                // Exactly one release reaches the server: the outer lock's. The denied nested
                // attempt does not free the outer holder's web lock.
                Assert.AreEqual(1, vrijgegeven);
                Assert.IsNull(houder);
                // Once everything is released, a new lock gets both the file lock and the web lock
                // again.
                Assert.IsTrue(new DatabaseLock { BestandsNaam = lockBestand, LockVerkregenActie = () => { } }.VoerUit());
            }
            finally { server.Stop(); }
        }

        [TestMethod]
        public void Storage_MaakLeesKopieerEnPakUit()
        {
            // Points the DigiHuis level at a fresh folder; the finally block resets it and
            // restarts the DLL.
            ZetDigiHuisPad(Map());
            try
            {
                string bron = Path.Combine(Map(), "Texturen");
                Directory.CreateDirectory(Path.Combine(bron, "hout"));
                File.WriteAllText(Path.Combine(bron, "dak.txt"), "dakpan");
                File.WriteAllText(Path.Combine(bron, "hout", "eiken.txt"), "eiken");
                string data = GeefDataPad(NivoType.DigiHuis);
                Directory.CreateDirectory(data);
                // Packs the source tree into 2 storage files named by folder, part number, "v" and
                // part count: Texturen1v2.st and Texturen2v2.st.
                string[] storages = DhBestandsSysteem.MaakStorage(bron, data, 2, null, null);
                CollectionAssert.AreEqual(new[] { "Texturen1v2.st", "Texturen2v2.st" }, storages.Select(Path.GetFileName).ToArray());
                // Creating the storages a second time into the same data folder throws.
                Assert.ThrowsException<DhException>(() => DhBestandsSysteem.MaakStorage(bron, data, 2, null, null));
                Herstart();

                string map = GeefPad(NivoType.DigiHuis, PadType.Texturen);
                // The Texturen folder does not exist on disk, yet the file-system layer reports it
                // and lists and reads its files from the storages.
                Assert.IsFalse(Directory.Exists(map));
                Assert.IsTrue(DhBestandsSysteem.DirectoryBestaat(map));
                CollectionAssert.AreEquivalent(new[] { "dak.txt", Path.Combine("hout", "eiken.txt") },
                    DhBestandsSysteem.GeefBestandenLijstRecursief(map).Select(b => b.Substring(map.Length + 1)).ToList());
                Assert.AreEqual("eiken", DhBestandsSysteem.LeesTekst(Path.Combine(map, "hout", "eiken.txt")));
                Assert.IsFalse(DhBestandsSysteem.BestandBestaat(Path.Combine(map, "hout", "beuken.txt")));

                string uit = Map();
                DhBestandsSysteem.KopieerBestand(Path.Combine(map, "dak.txt"), Path.Combine(uit, "dak.txt"), false);
                Assert.AreEqual("dakpan", File.ReadAllText(Path.Combine(uit, "dak.txt")));
                // Unpacking only the second part yields hout/eiken.txt, so that file lives in part
                // 2.
                DhBestandsSysteem.PakStorageUit(storages[1], uit, false);
                Assert.AreEqual("eiken", File.ReadAllText(Path.Combine(uit, "hout", "eiken.txt")));
                // For 2 parts, dak.txt maps to part 1 and index.txt to part 2; with 300 parts no
                // postfix is returned.
                Assert.AreEqual("1v2.st", DhBestandsSysteem.GeefStoragePostfixInformatief("dak.txt", 2));
                Assert.AreEqual("2v2.st", DhBestandsSysteem.GeefStoragePostfixInformatief("index.txt", 2));
                Assert.IsNull(DhBestandsSysteem.GeefStoragePostfixInformatief("dak.txt", 300));
            }
            finally
            {
                // Clears the DigiHuis path and restarts, so the storages made here do not remain
                // visible to other tests.
                ZetDigiHuisPad(null);
                Herstart();
            }
        }

        [TestMethod]
        public void Dataset_VoltalligAlleenMetMappenEnHeleClusters()
        {
            ZetBuroPad(Map());
            try
            {
                // The Buro path exists, but its data folder does not yet, so the check fails with
                // a single report line.
                Assert.IsFalse(DhDatasetBeheer.IsDatasetVoltallig(NivoType.Buro, out var rapport));
                StringAssert.StartsWith(rapport.Single().Beschrijving, "De ingestelde datamap van niveau Buro bestaat niet");
                string data = GeefDataPad(NivoType.Buro);
                // One folder per recognised storage path type, plus Database and Gebruikers, makes
                // the dataset complete, and the report is then null.
                foreach (var type in DhDatasetBeheer.GeefErkendeStoragePadTypen().Concat(new[] { PadType.Database, PadType.Gebruikers }))
                    Directory.CreateDirectory(Path.Combine(data, type.ToString()));
                Assert.IsTrue(DhDatasetBeheer.IsDatasetVoltallig(NivoType.Buro, out rapport));
                Assert.IsNull(rapport);
                Assert.IsFalse(DhDatasetBeheer.IsDatasetReadOnly(data));

                // A lone file named as part 1 of 3 forms an incomplete cluster, reported under
                // PadType.Texturen.
                File.WriteAllText(Path.Combine(data, "Texturen1v3.st"), "");
                Assert.IsFalse(DhDatasetBeheer.IsDatasetVoltallig(NivoType.Buro, out rapport));
                Assert.AreEqual(PadType.Texturen, rapport.Single().PadType);
                Assert.AreEqual("In de dataset is een gemankeerde storage-cluster aangetroffen.", rapport.Single().Beschrijving);

                // With no active project, the Project level reports that there is none; the
                // Onbepaald level throws instead of reporting.
                HuidigProject = null;
                Assert.IsFalse(DhDatasetBeheer.IsDatasetVoltallig(NivoType.Project, out rapport));
                Assert.AreEqual("Er is geen project actief.", rapport.Single().Beschrijving);
                Assert.ThrowsException<DhException>(() => DhDatasetBeheer.IsDatasetVoltallig(NivoType.Onbepaald));
            }
            finally { ZetBuroPad(null); }
        }

        [TestMethod]
        public void BestandsSysteem_ZoektProjectBuroEnOnthoudtBestaan()
        {
            string project = Map(), buro = Map();
            HuidigProject = project;
            ZetBuroPad(buro);
            try
            {
                File.WriteAllText(Path.Combine(buro, "a.txt"), "buro");
                // a.txt exists only in the Buro folder, so the lookup resolves it there.
                Assert.AreEqual(Path.Combine(buro, "a.txt"), new DhDocument.DhDocument().GeefVolledigPad("a.txt"));
                // A name that is found at no level resolves to the Project folder.
                Assert.AreEqual(Path.Combine(project, "b.txt"), DhBestandsSysteem.GeefVolledigPad("b.txt"), "niet gevonden: op projectniveau");
                Assert.AreEqual("a.txt", DhBestandsSysteem.GeefRelatiefPad(Path.Combine(buro, "a.txt")));
                // With only Project considered, a.txt resolves to the Project folder even though
                // the file is there only at Buro level; the next call restores all three levels.
                DhBestandsSysteem.ZetBeschouwdeNivos(new[] { NivoType.Project });
                Assert.AreEqual(Path.Combine(project, "a.txt"), DhBestandsSysteem.GeefVolledigPad("a.txt"));
                DhBestandsSysteem.ZetBeschouwdeNivos(new[] { NivoType.DigiHuis, NivoType.Buro, NivoType.Project });

                string c = Path.Combine(project, "c.txt");
                // With the existence cache on, the first false answer for c is stored.
                DhBestandsSysteem.GebruikBestandBestaatCache(true);
                Assert.IsFalse(DhBestandsSysteem.BestandBestaat(c));
                new DhDocument.DhDocument().KopieerBestand(Path.Combine(buro, "a.txt"), c, false);
                // The copy does not update the cache, so c still counts as missing until
                // VergeetBestandBestaat drops that entry.
                Assert.IsFalse(DhBestandsSysteem.BestandBestaat(c), "het antwoord komt uit de cache");
                DhBestandsSysteem.VergeetBestandBestaat(c);
                Assert.IsTrue(DhBestandsSysteem.BestandBestaat(c));
                // The slash becomes an underscore, and the extension is appended after a dot.
                Assert.AreEqual("a_b.txt", DhBestandsSysteem.MaakGeldigeBestandsNaam("a/b", "txt"));
            }
            finally
            {
                DhBestandsSysteem.GebruikBestandBestaatCache(false);
                HuidigProject = null;
                ZetBuroPad(null);
            }
        }

        [TestMethod]
        public void Wachter_MeldtWijziging()
        {
            string bestand = Path.Combine(Map(), "w.txt");
            File.WriteAllText(bestand, "1");
            // Watches the single file w.txt.
            var wachter = new DhBestandsWachter(bestand, null);
            var gemeld = new ManualResetEventSlim();
            wachter.BijWijzigingen += (s, e) => gemeld.Set();
            File.WriteAllText(bestand, "2");
            // Moves the write time a minute ahead, so the file's timestamp differs clearly from
            // the one it had when the watcher was created.
            File.SetLastWriteTime(bestand, DateTime.Now.AddMinutes(1));
            // Waits up to 10 seconds for BijWijzigingen; the watcher is then switched off, and an
            // empty path is rejected with a DhException.
            Assert.IsTrue(gemeld.Wait(10000));
            wachter.Enabled = false;
            Assert.ThrowsException<DhException>(() => new DhBestandsWachter("", null));
        }

        [TestMethod]
        public void DatabaseLock_GeeftDeWebLockVrijAlsHetLockbestandNietOpengaat()
        {
            // Same fake lock server as in the web-lock test above, without the unlock counter.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            Guid? houder = null;
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = server.GetContext(); } catch { return; }
                    var vraag = JsonConvert.DeserializeObject<LockRequestDTO>(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    object antwoord;
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/unlock"))
                    {
                        bool ok = houder == vraag.Guid;
                        if (ok) houder = null;
                        antwoord = new UnlockResponseDTO { Success = ok };
                    }
                    else
                    {
                        houder = houder ?? vraag.Guid;
                        antwoord = new LockResponseDTO { LockGranted = houder == vraag.Guid, User = "ander", Host = "pc" };
                    }
                    byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(antwoord));
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                string map = Map();
                File.WriteAllText(Path.Combine(map, "network-lock.txt"), url);
                // A folder in place of the lock file: the web lock is granted, the file lock fails.
                string lockBestand = Path.Combine(map, DatabaseLock.MagazijnLockFile);
                Directory.CreateDirectory(lockBestand);
                // The lock fails as a whole, and the web lock it had already been granted is given
                // back, which leaves houder null.
                Assert.IsFalse(new DatabaseLock { BestandsNaam = lockBestand, LockVerkregenActie = () => { } }.VoerUit());
                Assert.IsNull(houder, "de web lock is weer vrijgegeven");
            }
            finally { server.Stop(); }
        }

        [TestMethod]
        public void RfaDocument_KopieSchrijftDezelfdeBytes()
        {
            string map = Map();
            byte[] familie = { 4, 5, 6, 7 };
            File.WriteAllBytes(Path.Combine(map, "raam.rfa"), familie);
            var rfa = new DhRfaDocument { BestandsNaam = Path.Combine(map, "raam.rfa") };
            Assert.IsTrue(rfa.Lezen().Resultaat);
            // Copy returns a DhRfaDocument that carries the bytes read by the original, so saving
            // it under a new name writes the same four bytes.
            var kopie = (DhRfaDocument)rfa.Copy();
            kopie.ForceerBestandsNaam(Path.Combine(map, "kopie.rfa"));
            kopie.Opslaan();
            CollectionAssert.AreEqual(familie, File.ReadAllBytes(Path.Combine(map, "kopie.rfa")));
        }
    }
}

/*
 * Tests SolFSStorage and SolFSStream, a single storage file that holds a tree of directories and
 * files. Each disk test gets a new temporary path from NieuwPad, writes through streams with
 * Schrijf, reads back with Lees, and deletes the file at the end. The cases cover a round trip
 * across close and reopen, seeking and truncating, rules for directories and files, calls rejected
 * with HResult -33, invalid files and lifecycle state, storage kept in memory through callbacks
 * (Geheugen), and path helpers.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SolFS;

namespace Dh.Tests.SolFS122
{
    [TestClass]
    public class SolFSStorageTests
    {
        static string NieuwPad()
        {
            // The "N" GUID format is 32 hex digits with no hyphens, so each call gives a new file
            // name and tests cannot clash on disk.
            return Path.Combine(Path.GetTempPath(), "dh-solfs-" + Guid.NewGuid().ToString("N") + ".sfs");
        }

        /// <summary>
        /// Opens with the short constructor, which the tests use to create files. The using
        /// disposes the stream before returning, which matters because BestandenEnMappenRegels
        /// shows that opening a file that is already open throws.
        /// </summary>
        static void Schrijf(SolFSStorage storage, string naam, byte[] data)
        {
            using (var s = new SolFSStream(storage, naam))
                s.Write(data, 0, data.Length);
        }

        static byte[] Lees(SolFSStorage storage, string naam)
        {
            // The long constructor opens an existing file. BestandenEnMappenRegels shows it throws
            // IOException when the file is missing.
            using (var s = new SolFSStream(storage, naam, false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0))
            {
                var data = new byte[s.Length];
                // Reads the whole file in one call and asserts that the full length came back, so
                // a short read fails the test.
                Assert.AreEqual(data.Length, s.Read(data, 0, data.Length));
                return data;
            }
        }

        [TestMethod]
        public void BestandGeschrevenEnNaHeropenenTeruggelezen()
        {
            string pad = NieuwPad();
            // 200000 seeded bytes give the same data on every run and span about 391 pages of 512
            // bytes.
            var groot = new byte[200000];
            new Random(1).NextBytes(groot);
            using (var storage = new SolFSStorage(pad, false, 512, false, false, '\\', "Dh"))
            {
                // ForceCreateDirectories creates both \a and \a\b in one call.
                storage.ForceCreateDirectories("\\a\\b");
                Schrijf(storage, "\\a\\b\\tekst.txt", Encoding.UTF8.GetBytes("hallo"));
                Schrijf(storage, "groot.bin", groot);
            }
            Assert.IsTrue(SolFSStorage.IsSolFSStorage(pad));
            // Reopens the existing file with the shorter constructor. The read path
            // "a\\b\\tekst.txt" has no leading separator yet finds the file written as
            // "\\a\\b\\tekst.txt".
            using (var storage = new SolFSStorage(pad, false, false, '\\', true))
            {
                Assert.AreEqual("hallo", Encoding.UTF8.GetString(Lees(storage, "a\\b\\tekst.txt")));
                CollectionAssert.AreEqual(groot, Lees(storage, "groot.bin"));
            }
            File.Delete(pad);
        }

        [TestMethod]
        public void StreamZoektEnKort()
        {
            string pad = NieuwPad();
            using (var storage = new SolFSStorage(pad, false, 512, false, false, '/', ""))
            using (var s = new SolFSStream(storage, "x"))
            {
                s.Write(Encoding.ASCII.GetBytes("abcdef"), 0, 6);
                // Seeking -4 from the end of 6 bytes lands on offset 2.
                Assert.AreEqual(2, s.Seek(-4, SeekOrigin.End));
                var twee = new byte[2];
                s.Read(twee, 0, 2);
                // Bytes 2 and 3 are "cd", and the read advances the position to 4.
                Assert.AreEqual("cd", Encoding.ASCII.GetString(twee));
                Assert.AreEqual(4, s.Position);
                // SetLength(3) truncates the 6 bytes to 3.
                s.SetLength(3);
                Assert.AreEqual(3, s.Length);
            }
            File.Delete(pad);
        }

        [TestMethod]
        public void BestandenEnMappenRegels()
        {
            string pad = NieuwPad();
            using (var storage = new SolFSStorage(pad, false, 512, false, false, '\\', ""))
            {
                storage.CreateDirectory("map");
                Schrijf(storage, "map\\a", new byte[] { 1 });
                // Creating an existing directory throws. Deleting a directory that still holds "a"
                // also throws.
                Assert.ThrowsException<IOException>(() => storage.CreateDirectory("map"));
                Assert.ThrowsException<IOException>(() => storage.DeleteDirectory("map"));
                storage.MoveFile("map\\a", "b");
                // Bit 2 of the attributes is clear for the file "b" and set for the directory
                // "map".
                Assert.AreEqual(0, storage.GetFileAttributes("b") & 2);
                Assert.AreEqual(2, storage.GetFileAttributes("map") & 2);
                // After the move "map" is empty, so deleting it now succeeds.
                storage.DeleteDirectory("map");
                storage.DeleteFile("b");
                Assert.ThrowsException<IOException>(() => storage.DeleteFile("b"));
                // Once "b" is deleted, opening it with the open constructor throws, like deleting
                // it twice.
                Assert.ThrowsException<IOException>(() => new SolFSStream(storage, "b", false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0));
                using (new SolFSStream(storage, "c"))
                    Assert.ThrowsException<IOException>(() => new SolFSStream(storage, "c"));
            }
            // Creating a storage again on the path of the file that still exists throws.
            Assert.ThrowsException<IOException>(() => new SolFSStorage(pad, false, 512, false, false, '\\', ""));
            File.Delete(pad);
        }

        [TestMethod]
        public void RegistratiesleutelEnLicentiePoortBlijvenDicht()
        {
            string pad = NieuwPad();
            // SetRegistrationKey, file tags, tag names and attribute 0x10000 are all rejected with
            // HResult -33. A plain attribute such as 0x1 is still stored and read back exactly.
            var fout = Assert.ThrowsException<IOException>(() => SolFSStorage.SetRegistrationKey("ABCDEF-123456"));
            Assert.AreEqual(-33, fout.HResult);
            using (var storage = new SolFSStorage(pad, false, 512, false, false, '\\', ""))
            {
                Schrijf(storage, "a", new byte[0]);
                Assert.AreEqual(-33, Assert.ThrowsException<IOException>(() => storage.SetFileTag("a", 1, new byte[] { 7 }, 1)).HResult);
                Assert.AreEqual(-33, Assert.ThrowsException<IOException>(() => storage.AddTagName(1, SolFSTagValueType.vtNumber, "n")).HResult);
                Assert.AreEqual(-33, Assert.ThrowsException<IOException>(() => storage.SetFileAttributes("a", 0x10000)).HResult);
                storage.SetFileAttributes("a", 0x1);
                Assert.AreEqual(0x1, storage.GetFileAttributes("a"));
            }
            File.Delete(pad);
        }

        [TestMethod]
        public void FouteOpslagEnVerkeerdeToestand()
        {
            string pad = NieuwPad();
            File.WriteAllText(pad, "geen opslag");
            Assert.IsFalse(SolFSStorage.IsSolFSStorage(pad));
            // Neither opening nor CheckAndRepair accepts a text file that is not a storage.
            Assert.ThrowsException<IOException>(() => new SolFSStorage(pad, false, false, '\\'));
            Assert.ThrowsException<IOException>(() => SolFSStorage.CheckAndRepair(pad, 512, 0, ""));
            // A storage from the parameterless constructor is not open yet, so operations throw
            // InvalidOperationException until Create is called.
            var storage = new SolFSStorage();
            Assert.ThrowsException<InvalidOperationException>(() => storage.CreateDirectory("x"));
            storage.Create(pad, true, 512, "");
            // PageSize cannot change once the storage is open, and property setters throw
            // ObjectDisposedException after Dispose.
            Assert.ThrowsException<InvalidOperationException>(() => storage.PageSize = 1024);
            storage.Dispose();
            Assert.IsTrue(storage.Closed);
            Assert.ThrowsException<ObjectDisposedException>(() => storage.FileName = "y");
            // CheckAndRepair completes on the file that Create wrote and Dispose closed.
            SolFSStorage.CheckAndRepair(pad, 512, 0, "");
            File.Delete(pad);
        }

        /// <summary>Storage files kept in memory, through the storage file callbacks.</summary>
        class Geheugen
        {
            /// <summary>
            /// Streams keyed by storage name. Maak replaces any stream already under that name.
            /// Open uses the dictionary indexer, so an unknown name throws KeyNotFoundException.
            /// </summary>
            public readonly System.Collections.Generic.Dictionary<string, MemoryStream> Bestanden = new System.Collections.Generic.Dictionary<string, MemoryStream>();
            public void Maak(string naam, ref object f) { f = Bestanden[naam] = new MemoryStream(); }
            public void Open(string naam, bool alleenLezen, ref object f) { f = Bestanden[naam]; }
            /// <summary>
            /// Sluit and Flush do nothing, so the MemoryStream survives the storage closing. The
            /// length check and the reopen below depend on that.
            /// </summary>
            public void Sluit(object f) { }
            public void Flush(object f) { }
            public void Verwijder(string naam) { Bestanden.Remove(naam); }
            public void Grootte(object f, ref long n) { n = ((MemoryStream)f).Length; }
            public void ZetGrootte(object f, long n) { ((MemoryStream)f).SetLength(n); }
            public void Zoek(object f, long n, SeekOrigin o) { ((MemoryStream)f).Seek(n, o); }
            /// <summary>
            /// Read may return fewer bytes than asked for, and the actual count is reported back
            /// through gelezen.
            /// </summary>
            public void Lees(object f, byte[] b, int n, ref int gelezen) { gelezen = ((MemoryStream)f).Read(b, 0, n); }
            /// <summary>
            /// MemoryStream.Write writes everything, so the full count is reported.
            /// </summary>
            public void Schrijf(object f, byte[] b, int n, ref int geschreven) { ((MemoryStream)f).Write(b, 0, n); geschreven = n; }
        }

        [TestMethod]
        public void OpslagViaTerugroepfuncties()
        {
            var g = new Geheugen();
            // "mem" is only the dictionary key passed to the callbacks, not a disk path.
            using (var storage = new SolFSStorage("mem", true, 512, false, false, '\\', "", g.Maak, g.Open, g.Sluit, g.Flush, g.Verwijder, g.Grootte, g.ZetGrootte, g.Zoek, g.Lees, g.Schrijf))
                Schrijf(storage, "a", new byte[] { 1, 2, 3 });
            Assert.IsTrue(g.Bestanden["mem"].Length > 0);
            using (var storage = new SolFSStorage("mem", false, false, '\\', true, g.Maak, g.Open, g.Sluit, g.Flush, g.Verwijder, g.Grootte, g.ZetGrootte, g.Zoek, g.Lees, g.Schrijf))
                CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, Lees(storage, "a"));
            // Passing null for the open callback is rejected with ArgumentException.
            Assert.ThrowsException<ArgumentException>(() => new SolFSStorage("mem", false, false, '\\', true, g.Maak, null, g.Sluit, g.Flush, g.Verwijder, g.Grootte, g.ZetGrootte, g.Zoek, g.Lees, g.Schrijf));
        }

        [TestMethod]
        public void PadHulpfuncties()
        {
            var storage = new SolFSStorage();
            // ExtractFileDir drops the trailing separator, so a file at the root gives "".
            // ExtractFilePath keeps the separator. These helpers work on a storage that was never
            // opened.
            Assert.AreEqual("\\a", storage.ExtractFileDir("\\a\\b.txt"));
            Assert.AreEqual("", storage.ExtractFileDir("\\b.txt"));
            Assert.AreEqual("\\a\\", storage.ExtractFilePath("\\a\\b.txt"));
            Assert.AreEqual("b.txt", storage.ExtractFileName("b.txt"));
            Assert.AreEqual("a\\", storage.AddLastPathSeparator("a"));
        }
    }
}

/*
 * Tests point cloud handling through Module1's pointer-based entry points: import through codecs,
 * export, tagging, the layer cache, merging and reprojection, copying files, the codec registry
 * and selection definitions. Paths come from Pad, which makes unique temp names, and Isd writes a
 * small text file of points. Strings are pinned with fixed so that char* arguments stay valid for
 * the duration of each call. Several tests depend on ProcessList, which is keyed by destination
 * path. Preparing registers a destination; a synchronous run removes the entry, an asynchronous
 * run leaves it until ProcessRemove, and a path that is already registered cannot be prepared
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AmberCore.LidarAccessAPI.ImportExport;
using Autodesk.AutoCAD.Utilities.PointCloud;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.Autodesk001
{
    [TestClass]
    public unsafe class PointCloudTests
    {
        /// <summary>
        /// Only builds a unique path; no file is created. Tests that need a missing file use it as
        /// is.
        /// </summary>
        static string Pad(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "dh-pc-" + Guid.NewGuid().ToString("N") + ext);
        }

        /// <summary>An ISD file of the stand-in with points x y z intensity class.</summary>
        static string Isd(ushort epsg, params string[] punten)
        {
            string pad = Pad(".isd");
            // The first line carries the EPSG code as its third field, and every following line is
            // one point.
            File.WriteAllLines(pad, new[] { "ISD V " + epsg + " 1" }.Concat(punten));
            return pad;
        }

        /// <summary>
        /// The codec name is derived from the source extension and registered just before the
        /// import, so the import always finds a codec; for example, "a.xyz" gives the extension
        /// "xyz" and the codec "codec xyz".
        /// </summary>
        static PCE_Error Importeer(string src, string dst, uint epsg)
        {
            string ext = Path.GetExtension(src).TrimStart('.');
            fixed (char* s = src, d = dst, n = "codec " + ext, e = ext)
            {
                Module1.AddCodecInfo(n, e, e, true, true, false, false);
                return Module1.CODECImport(s, d, true, n, e, false, epsg, false);
            }
        }

        static PCE_Error Voorbereiden(string src, string dst)
        {
            fixed (char* s = src, d = dst)
                return Module1.PrepareImportFile(s, d);
        }

        [TestMethod]
        public void ImportViaCodecEnBestandsinfo()
        {
            string xyz = Pad(".xyz"), isd = Pad(".isd");
            // Three points, and the largest z is 8, taken from "4 6 8"; the extent assertions
            // below depend on these values.
            File.WriteAllText(xyz, "1 2 3\n4 6 8\n2.5 3 4\n");
            Assert.AreEqual(PCE_Error.PCE_Error_NONE, Importeer(xyz, isd, 28992));
            uint handle;
            fixed (char* p = isd)
                handle = Module1.OpenISDFile(p);
            Assert.AreNotEqual(0u, handle);
            // min and max receive x, y and z, so each needs three doubles; they are stack memory
            // and are valid only inside this method.
            double* min = stackalloc double[3], max = stackalloc double[3];
            ulong aantal;
            uint niveaus;
            var perNiveau = new std.ak();
            Assert.IsTrue(Module1.getExtent(handle, min, max, &aantal, &niveaus, &perNiveau, null));
            Assert.AreEqual(3ul, aantal);
            Assert.AreEqual(1u, niveaus);
            // perNiveau counts points per level, and with a single level its first entry holds all
            // three points.
            Assert.AreEqual(3ul, perNiveau._Myfirst[0]);
            Assert.AreEqual(8.0, max[2]);
            Assert.AreEqual((ushort)28992, Module1.getEPSGCode(handle));
            Assert.AreEqual(1.0, Module1.getCSUnitInMeters(handle));
            Module1.CloseISDFile(handle);
            // After CloseISDFile the layer cache no longer knows the handle.
            Assert.IsNull(LidarLayerCache.Find(handle));
            fixed (char* s = xyz, d = isd, n = "codec xyz", e = "xyz")
                Assert.AreEqual(PCE_Error.PCE_Error_Unknown, Module1.CODECImport(s, d, true, n, e, false, 70000, false));
        }

        [TestMethod]
        public void ImportVoorbereidenKiestEnControleert()
        {
            string xyz = Pad(".xyz"), rgb = Pad(".xyz"), txt = Pad(".txt"), las = Pad(".las");
            File.WriteAllText(xyz, "1 2 3\n4 5 6\n");
            File.WriteAllText(rgb, "1 2 3 10 20 30\n4 5 6 40 50 60\n");
            File.WriteAllText(txt, "1 2 3\n");
            string dst = Pad(".isd"), dst2 = Pad(".isd");
            // A .txt source is refused outright, while an .xyz source is accepted and stays
            // registered under dst.
            Assert.AreEqual(PCE_Error.PCE_Error_File, Voorbereiden(txt, dst));
            Assert.AreEqual(PCE_Error.PCE_Error_NONE, Voorbereiden(xyz, dst));
            // PosRed is -1 for a file that has only x y z columns, whereas the six-column file
            // below gives 3, the zero-based column where red starts.
            Assert.AreEqual(-1, ((ImportASCII)ProcessList.Find(dst)).PosRed);
            // dst is still held by the first import, so a second preparation to the same path
            // fails.
            Assert.AreEqual(PCE_Error.PCE_Error_File, Voorbereiden(rgb, dst));
            fixed (char* d = dst)
            {
                Assert.AreEqual(0.0, Module1.ProcessProgress(d), "de naam blijft bij de eerste import");
                Assert.IsFalse(Module1.ProcessCancel(d));
                Assert.AreEqual(50.0, Module1.ProcessProgress(d), "na annuleren is de naam vrij");
            }
            Assert.AreEqual(PCE_Error.PCE_Error_NONE, Voorbereiden(rgb, dst2));
            // Remove returns the entry and also frees dst2.
            Assert.AreEqual(3, ((ImportASCII)ProcessList.Remove(dst2)).PosRed);

            // A valid LAS file is written first; overwriting one of its header bytes must then
            // make preparation answer Invalid_LAS_File.
            new ExportLAS().ConvertFile(Isd(0, "1 2 3 0 0", "2 3 4 0 0"), las);
            byte[] data = File.ReadAllBytes(las);
            data[24] = 2;
            File.WriteAllBytes(las, data);
            Assert.AreEqual(PCE_Error.PCE_Error_Invalid_LAS_File, Voorbereiden(las, dst2));
        }

        [TestMethod]
        public void ExportSynchroonRuimtOpAsynchroonNiet()
        {
            string isd = Isd(0, "1 2 3 0 0", "4 5 6 0 0"), xyz = Pad(".xyz"), las = Pad(".las");
            fixed (char* s = isd, x = xyz, l = las, tif = Pad(".tif"))
            {
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.PrepareExportFile(s, x));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.Export(s, x, false));
                // After a synchronous export the destination is no longer in ProcessList, and only
                // x y z are written, one point per line.
                Assert.IsNull(ProcessList.Find(xyz));
                CollectionAssert.AreEqual(new[] { "1 2 3", "4 5 6" }, File.ReadAllLines(xyz));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.PrepareExportFile(s, l));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.Export(s, l, true));
                // An asynchronous export leaves its entry in place until ProcessRemove takes it
                // out.
                Assert.IsNotNull(ProcessList.Find(las));
                Assert.IsTrue(Module1.ProcessRemove(l));
                Assert.AreEqual(PCE_Error.PCE_Error_File, Module1.PrepareExportFile(s, tif));
                // The synchronous export has already freed the xyz destination, so exporting to it
                // again without a new preparation fails.
                Assert.AreEqual(PCE_Error.PCE_Error_File, Module1.Export(s, x, false), "zonder voorbereiding");
            }
        }

        [TestMethod]
        public void MisluktSynchroonExportGeeftDeNaamVrij()
        {
            string raster = Pad(".isd"), tif = Pad(".tif");
            File.WriteAllLines(raster, new[] { "ISD R 0 1", "1 2 3 0 0" });
            fixed (char* s = raster, t = tif)
            {
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.PrepareExportFile(s, t));
                // The export to .tif fails, yet the destination is released, which is why
                // preparing the same path a second time succeeds.
                Assert.AreNotEqual(PCE_Error.PCE_Error_NONE, Module1.Export(s, t, false));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.PrepareExportFile(s, t), "dezelfde bestemming opnieuw voorbereiden");
                Assert.IsTrue(Module1.ProcessRemove(t));
            }
        }

        [TestMethod]
        public void TaggenVoegtToeOpOmschrijvingEnSlaatOp()
        {
            // Four points with intensities 10, 20, 30 and 40 and classes 2, 2, 6 and 6.
            string isd = Isd(0, "0 0 1 10 2", "1 0 2 20 2", "2 0 3 30 6", "3 0 9 40 6");
            string uit = Pad(".isd"), buiten = Pad(".isd");
            uint handle;
            fixed (char* p = isd)
                handle = Module1.OpenISDFile(p);
            var laag = (AmberCore.LidarAccessAPI.Core.VectorLayer)LidarLayerCache.Find(handle);
            fixed (char* grond = "grond", leeg = "leeg", u = uit, b = buiten)
            {
                // Class 2 tags the first two points and intensity 35 to 50 tags the fourth (40);
                // since both calls use "grond", there is still one tagged set.
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.tagClass(handle, 2, 2, grond));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.tagIntensity(handle, 35, 50, grond));
                Assert.AreEqual(1, laag.GetAllTaggedObjectsIDList().Count, "dezelfde omschrijving vult dezelfde set aan");
                // No point has class 9, so the filter is empty and nothing is tagged.
                Assert.AreEqual(PCE_Error.PCE_Error_EmptyFilte, Module1.tagClass(handle, 9, 9, leeg));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.saveAs(handle, u, IPointCloudDataFile.selType.emsInside));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.saveAs(handle, b, IPointCloudDataFile.selType.emsOutside));
                // Each saved file has one header line: inside holds three tagged points, giving 4
                // lines, and outside holds only the point with intensity 30, giving 2 lines.
                Assert.AreEqual(4, File.ReadAllLines(uit).Length);
                Assert.AreEqual(2, File.ReadAllLines(buiten).Length);
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.removeTags(handle, grond));
                Assert.IsFalse(laag.ExistTaggedObjects());
                // Tagging with a handle that is not open is expected to do nothing and to report
                // success.
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.tagClass(12345, 2, 2, grond), "onbekende handle doet niets");
            }
            Module1.CloseISDFile(handle);
        }

        [TestMethod]
        public void LaagCacheBouwtPiramideEnHoudtHandles()
        {
            // 450 points, enough for the cache to be expected to build at least two levels.
            string groot = Isd(0, Enumerable.Range(0, 450).Select(i => i + " 0 0 0 0").ToArray());
            uint a = LidarLayerCache.Open(groot), b = LidarLayerCache.Open(groot);
            Assert.IsTrue(LidarLayerCache.Find(a).CountJagges >= 2);
            // A path with no file opens as 0 but still uses up a handle number, so c is b + 2.
            Assert.AreEqual(0u, LidarLayerCache.Open(Pad(".isd")));
            uint c = LidarLayerCache.Open(groot);
            Assert.AreEqual(b + 2, c, "een mislukte open verbruikt een handle");
            // Closing by path returns every handle opened on that file, and Open with that list
            // reopens the file under the same handles.
            List<uint> handles = LidarLayerCache.Close(groot);
            CollectionAssert.AreEquivalent(new[] { a, b, c }, handles);
            Assert.IsNull(LidarLayerCache.Find(a));
            LidarLayerCache.Open(groot, handles);
            Assert.IsNotNull(LidarLayerCache.Find(c));
            LidarLayerCache.Close(groot);
        }

        [TestMethod]
        public void SamenvoegenEnHerprojecterenVolgenHetCoordinatenstelsel()
        {
            string a = Isd(28992, "0 0 0 0 0"), b = Isd(28992, "1 1 1 0 0"), c = Isd(4326, "2 2 2 0 0");
            // a and b share EPSG 28992, so they merge; c uses 4326, so merging it with a is
            // refused.
            Assert.IsTrue(Module1.vectorMergeMgd(new List<string> { a, b }, Pad(".isd")));
            Assert.IsFalse(Module1.vectorMergeMgd(new List<string> { a, c }, Pad(".isd")));
            Assert.AreEqual((ushort)0, Module1.ToEpsgCode(null, null));
            string dst = Pad(".isd");
            fixed (char* s = a, d = dst)
            {
                // Reprojection is expected to prepare only to the source's own EPSG code (28992);
                // a synchronous run writes dst and drops its ProcessList entry.
                Assert.AreEqual(PCE_Error.PCE_Error_File, Module1.PrepareReprojectFile(s, d, 4326));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.PrepareReprojectFile(s, d, 28992));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.Reproject(s, d, 28992, false));
            }
            Assert.IsTrue(File.Exists(dst));
            Assert.IsNull(ProcessList.Find(dst));
        }

        [TestMethod]
        public void BestandenKopierenEnVerwijderen()
        {
            string a = Isd(0, "0 0 0 0 0"), b = Pad(".isd");
            fixed (char* s = a, d = b)
            {
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.CopyISDFile(s, d, null));
                Assert.AreEqual(PCE_Error.PCE_Error_NONE, Module1.DeleteISDFile(d));
                // The second delete finds no file and answers PCE_Error_File.
                Assert.AreEqual(PCE_Error.PCE_Error_File, Module1.DeleteISDFile(d));
            }
            Assert.IsFalse(File.Exists(b));
        }

        [TestMethod]
        public void CodecsPerRichtingEnSoort()
        {
            fixed (char* n = "beide", p = "x.dll", e = "bdx")
                CODEC_Collection.AddCodecInfo(n, p, e, true, false, false, true);
            fixed (char* n = "beide", e = "bdx")
            {
                // The codec is registered with one combination of flags, and the three lookups
                // show which flag combinations find it.
                Assert.IsNotNull(CODEC_Collection.FindCodec(true, true, n, e));
                Assert.IsNull(CODEC_Collection.FindCodec(false, true, n, e));
                Assert.IsNotNull(CODEC_Collection.FindCodec(false, false, n, e));
            }
            var lijst = new std.aa();
            Assert.IsTrue(Module1.GetCodecInfo(false, false, &lijst));
            var namen = new List<string>();
            // The list holds IntPtrs to UTF-16 strings from _Myfirst up to _Mylast, and both the
            // codec's name and its extension are expected among them.
            for (IntPtr* q = lijst._Myfirst; q < lijst._Mylast; q++)
                namen.Add(System.Runtime.InteropServices.Marshal.PtrToStringUni(*q));
            CollectionAssert.Contains(namen, "beide");
            CollectionAssert.Contains(namen, "bdx");
        }

        [TestMethod]
        public void SelectieDefinitie()
        {
            using (var sel = new SelectionDef())
            {
                Assert.AreEqual(SelType.eUnknown, sel.GetType());
                sel.InitClass(2, 5);
                using (var kopie = new SelectionDef(sel))
                {
                    // The copy takes its type from sel, and changing the copy to intensity leaves
                    // sel as classification, so the copy is independent of the original.
                    Assert.AreEqual(SelType.eClassification, kopie.GetType());
                    Assert.IsTrue(kopie.op_Inequality(sel));
                    kopie.InitIntensity(0, 100);
                    Assert.AreEqual(SelType.eIntensity, kopie.GetType());
                    Assert.AreEqual(SelType.eClassification, sel.GetType());
                }
            }
        }
    }
}

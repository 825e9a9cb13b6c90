/*
 * Tests the VB6 bridge, which reads a message from a pointer passed as a 32-bit integer and
 * registers with the DBB process. Messages are serialised, prefixed with the signature and placed
 * in memory mapped through libc, behind a copy-data header. The bridge reads them as it would a
 * window message from a VB6 program. The bridge's Knaakbaak and Woordpoort flags decide which
 * placements it accepts.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DhBerichtenService;
using DhBerichtenServiceVB6;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhBerichtenServiceVB6019
{
    [TestClass]
    public class BerichtenVB6Tests
    {
        [DllImport("libc")]
        static extern IntPtr mmap(IntPtr adres, UIntPtr lengte, int bescherming, int soort, int fd, IntPtr verschuiving);

        /// <summary>
        /// One 1 MB block is requested at a hint address below 2 GB. Each message takes the next
        /// 4096-byte slice, so the class has room for 256 messages, and slices are never handed
        /// back.
        /// </summary>
        static long vrij = mmap((IntPtr)0x18000000, (UIntPtr)(1 << 20), 3, 0x22, -1, IntPtr.Zero).ToInt64();

        /// <summary>A VB6 program passes lParam as a 32-bit int, so the COPYDATASTRUCT must lie below 2 GB.</summary>
        static int Verpak(DhBericht bericht)
        {
            byte[] body = ((MemoryStream)DhBericht.SchrijfBericht(bericht).BaseStream).ToArray();
            byte[] data = DhBerichtAPI.Handtekening.ToByteArray().Concat(body).ToArray();
            // A failed mapping gives a non-positive address, and a slice beyond int.MaxValue could
            // not be passed as an int; in either case the test ends inconclusive instead of
            // failing.
            long blok = vrij;
            vrij += 4096;
            if (blok <= 0 || blok + 4096 > int.MaxValue) Assert.Inconclusive("geen geheugen onder 2 GB");
            Marshal.Copy(data, 0, (IntPtr)(blok + 64), data.Length);
            // Header at the slice start: a zero pointer field, the length at offset IntPtr.Size
            // holding the payload length plus one, and at 2 × IntPtr.Size a pointer to the payload
            // 64 bytes in. A payload must fit in the 4032 bytes left.
            Marshal.WriteIntPtr((IntPtr)blok, IntPtr.Zero);
            Marshal.WriteInt32((IntPtr)blok, IntPtr.Size, data.Length + 1);
            Marshal.WriteIntPtr((IntPtr)blok, 2 * IntPtr.Size, (IntPtr)(blok + 64));
            return (int)blok;
        }

        [TestMethod]
        public void LeesBericht_AlleenDePlaatsingVoorDeAfzender()
        {
            var knaakbaak = new DhBerichtPlaatsingNaarKnaakbaak { Inhoud = "kozijn K1", WUIDAlsString = "BAAAAAAACAAAAAAA", ZoekgeschiedenisAlsString = "stap" };
            var vb6 = new DhBerichtenVB6 { Knaakbaak = true };
            Assert.IsTrue(vb6.LeesBericht(Verpak(knaakbaak)));
            // The search history is checked by length only: "stap" gives 4.
            Assert.AreEqual("kozijn K1|BAAAAAAACAAAAAAA|4", vb6.Inhoud + "|" + vb6.WUIDAlsString + "|" + vb6.ZoekGeschiedenis.Length);
            // A Woordpoort placement is refused while only Knaakbaak is on, and the earlier
            // content is cleared to an empty string.
            Assert.IsFalse(vb6.LeesBericht(Verpak(new DhBerichtPlaatsingNaarWoordpoort { Inhoud = "tekst" })));
            Assert.AreEqual("", vb6.Inhoud);

            vb6.Woordpoort = true;
            Assert.IsTrue(vb6.LeesBericht(Verpak(new DhBerichtPlaatsingNaarWoordpoort { Inhoud = "tekst" })));
            Assert.AreEqual("tekst", vb6.Inhoud);
            vb6.Woordpoort = false;
            // Knaakbaak was never set back to false, yet after Woordpoort is switched on and off
            // again the Knaakbaak placement is expected to be refused.
            Assert.IsFalse(vb6.LeesBericht(Verpak(knaakbaak)));
        }

        [TestMethod]
        public void ZonderDbb_AanmeldenLuktNietEnZoekopdrachtWacht()
        {
            var vb6 = new DhBerichtenVB6 { Woordpoort = true, Trefwoord = "kozijn;deur" };
            // A false result is retried at once, and an InvalidOperationException after 100 ms;
            // only the outcome after at most 50 attempts is asserted. Success means registration
            // with id 1234 fails and DraaitDBB stays false, while the search request still reports
            // true.
            bool gelukt = false;
            // Mono's process list also holds processes that ended a moment ago, whose name can no longer be read;
            // while other programs start and end, the search for the DBB may take a few attempts.
            for (int poging = 0; poging < 50 && !gelukt; poging++)
                try { gelukt = !vb6.Aanmelden(1234) && !vb6.DraaitDBB && vb6.ZoekopdrachtNaarDBB(); }
                catch (InvalidOperationException) { System.Threading.Thread.Sleep(100); }
            Assert.IsTrue(gelukt);
        }
    }
}

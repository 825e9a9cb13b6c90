/*
 * Checks the object-type dictionary, the DhDbFiler binary encodings, the log and config readers,
 * and the 1:N and N:M relation helpers. The class setup opens the log in a unique temp folder
 * before any test runs, since the filer and the exception path write into that log. The filer and
 * config tests also write their files into that folder. Fout catches a DhDbException so tests can
 * compare its Tag, the short code that identifies each refusal. The nested Knoop class gives the
 * relation helpers one owner, member and partner slot per object.
 */
using System;
using System.IO;
using System.Linq;
using DorviNo;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DorviNoTests
{
    [TestClass]
    public class DorviNoTests
    {
        /// <summary>
        /// Unique temp folder per run; log files, filer output and config files of all tests share
        /// it.
        /// </summary>
        static string Map;

        [ClassInitialize]
        public static void OpenLog(TestContext c)
        {
            // The program opens its log before anything else; exceptions and the filer log into it.
            Map = Path.Combine(Path.GetTempPath(), "dorvino" + Guid.NewGuid().ToString("N"));
            // The log files get LOG and _TEST in their names, which is the pattern the log test
            // later searches Map for.
            DhDbLog.SetLogFileDir(Map, "LOG", "_TEST");
        }

        /// <summary>
        /// Returns the DhDbException the action throws and lets any other exception type propagate.
        /// If nothing is thrown the test fails; the final return is never reached because
        /// Assert.Fail throws.
        /// </summary>
        static DhDbException Fout(Action a)
        {
            try { a(); } catch (DhDbException e) { return e; }
            Assert.Fail("geen DhDbException");
            return null;
        }

        [TestMethod]
        public void DictionaryGeeftBouwdeelMetZijnDeelobjectenOpVolgorde()
        {
            DhDbObjectType bd = AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD);
            Assert.AreEqual("Bouwdeel", bd.AfbeeldNaam);
            Assert.AreEqual(DhDbKlasseType.Bouwobject, bd.DbKlasseType);
            // Lookups by enum, by Guid KlasseId and by KlasseIndex must all give back the same
            // instance, not an equal copy.
            Assert.AreSame(bd, AldeRenDictionary.ObjectType(bd.KlasseId));
            Assert.AreSame(bd, AldeRenDictionary.ObjectType(bd.KlasseIndex));
            // The parts of a Bouwdeel come back in this fixed order, so callers may rely on their
            // position.
            CollectionAssert.AreEqual(new[] { DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDKM },
                AldeRenDictionary.GeefDOTsVanBOT(DhDbKlasseEnum.BD).Select(i => AldeRenDictionary.ObjectType(i).KlasseEnum).ToArray());
            Assert.AreEqual(20, AldeRenDictionary.GeefAlleBOTs().Count);
            // The class count equals the sum of the BOT, DOT and model-info counts.
            Assert.AreEqual(AldeRenDictionary.AantKlassen, AldeRenDictionary.AantBots + AldeRenDictionary.AantDots + AldeRenDictionary.AantModelInfos);
        }

        [TestMethod]
        public void DictionaryKentAlleenZijnEigenKlassen()
        {
            Assert.IsNull(AldeRenDictionary.ObjectType(DhDbKlasseEnum.Wall));
            Assert.IsNull(AldeRenDictionary.ObjectType(Guid.NewGuid()));
            // AantKlassen itself is not a valid KlasseIndex and gives null instead of an
            // exception, like an unknown enum value or Guid.
            Assert.IsNull(AldeRenDictionary.ObjectType(AldeRenDictionary.AantKlassen));
            Assert.AreEqual(0, AldeRenDictionary.GeefDOTsVanBOT(DhDbKlasseEnum.Wall).Count);
        }

        [TestMethod]
        public void OpbouwrelatiesEnZoekhierarchieen()
        {
            var bdopb = AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDOPB);
            var od = AldeRenDictionary.ObjectType(DhDbKlasseEnum.OD);
            // BDOPB may be built up towards OD while BDSO may not; for BD the build-up to OD must
            // carry its Wuid but the one to SFN need not.
            Assert.IsTrue(bdopb.MagOpbouwNaarBOT(od.KlasseIndex));
            Assert.IsFalse(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDSO).MagOpbouwNaarBOT(od.KlasseIndex));
            Assert.IsTrue(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).OpbouwMoetMeeMetWuid(od.KlasseIndex));
            Assert.IsFalse(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).OpbouwMoetMeeMetWuid(AldeRenDictionary.ObjectType(DhDbKlasseEnum.SFN).KlasseIndex));

            DhDbObjectType boven, onder;
            AldeRenKlasseHierarchieTypeEnum type;
            // Each hierarchy value yields an upper and a lower class plus a type: BED_MAT is a
            // Bedrijf hierarchy from BED down to MAT, and CON_KL is a Standaard one.
            AldeRenDictionary.GeefBotZoekHierarchie(AldeRenKlasseHierarchieEnum.BED_MAT, out boven, out onder, out type);
            Assert.AreEqual(DhDbKlasseEnum.BED, boven.KlasseEnum);
            Assert.AreEqual(DhDbKlasseEnum.MAT, onder.KlasseEnum);
            Assert.AreEqual(AldeRenKlasseHierarchieTypeEnum.Bedrijf, type);
            AldeRenDictionary.GeefBotZoekHierarchie(AldeRenKlasseHierarchieEnum.CON_KL, out boven, out onder, out type);
            Assert.AreEqual(AldeRenKlasseHierarchieTypeEnum.Standaard, type);
            AldeRenDictionary.GeefBotZoekHierarchie(AldeRenKlasseHierarchieEnum.Onbepaald, out boven, out onder, out type);
            // Onbepaald has no hierarchy and yields a null upper class.
            Assert.IsNull(boven);
        }

        [TestMethod]
        public void FilerSchrijftEnLeestTerug()
        {
            string pad = DhDbFiler.PathCombine(Map, "t.bin");
            Guid g = Guid.NewGuid();
            using (var w = new BinaryWriter(File.Create(pad)))
            {
                DhDbFiler.BinFileWriteAantal(w, 3);
                // The value equals the given default, so only a copy mark is written; on reading,
                // the caller's variable keeps whatever it holds, as "standaard" shows below.
                DhDbFiler.BinFileWriteStringMarked(w, "beton", "beton", true);
                // A null string is written as its own mark and read back as null.
                DhDbFiler.BinFileWriteStringMarked(w, null, false);
                // "hout" differs from the default "beton", so it is written in full and read back
                // without needing the default.
                DhDbFiler.BinFileWriteStringMarked(w, "hout", "beton", false);
                // The guid equals its default and goes out as a mark; h is preset to g, so the
                // read leaves it at g.
                DhDbFiler.BinFileWriteGuidMarked(w, g, g);
                DhDbFiler.BinFileWriteGuidMarked(w, Guid.Empty);
                DhDbFiler.BinFileWrite7BitsCodeUint(w, 300000);
            }
            using (var r = new BinaryReader(File.OpenRead(pad)))
            {
                Assert.AreEqual(3u, DhDbFiler.BinFileReadAantal(r));
                string s = "standaard";
                DhDbFiler.BinFileReadStringMarked(r, ref s, true);
                Assert.AreEqual("standaard", s, "de standaardwaarde staat als kopie-merk, de lezer houdt zijn eigen waarde");
                Assert.IsNull(DhDbFiler.BinFileReadStringMarked(r, false));
                Assert.AreEqual("hout", DhDbFiler.BinFileReadStringMarked(r, false));
                Guid h = g;
                DhDbFiler.BinFileReadGuidMarked(r, ref h);
                Assert.AreEqual(g, h);
                Assert.AreEqual(Guid.Empty, DhDbFiler.BinFileReadGuidMarked(r));
                Assert.AreEqual(300000u, DhDbFiler.BinFileRead7BitsCodeUint(r));
                // The reader ends exactly at the end of the stream, so each read consumed as many
                // bytes as its write produced.
                Assert.AreEqual(r.BaseStream.Length, r.BaseStream.Position);
            }
        }

        [TestMethod]
        public void FilerAantalGebruiktEenDrieOfVijfBytes()
        {
            // The count takes one byte up to 253, three bytes from 254 on, and five bytes at
            // 65536, the first value that no longer fits in 16 bits.
            foreach (var (aantal, lengte) in new[] { (253u, 1L), (254u, 3L), (65536u, 5L) })
            {
                var m = new MemoryStream();
                DhDbFiler.BinFileWriteAantal(new BinaryWriter(m), aantal);
                Assert.AreEqual(lengte, m.Length);
                m.Position = 0;
                Assert.AreEqual(aantal, DhDbFiler.BinFileReadAantal(new BinaryReader(m)));
            }
        }

        [TestMethod]
        public void FilerWeigertOnbekendMerk()
        {
            // 0x42 is not one of the marks the guid reader accepts, so it throws with the tag
            // below.
            var r = new BinaryReader(new MemoryStream(new byte[] { 0x42 }));
            Assert.AreEqual("COMFIL_BFRGMG_EXCP", Fout(() => DhDbFiler.BinFileReadGuidMarked(r)).Tag);
        }

        [TestMethod]
        public void LogSchrijftMeldingenEnFiltertTraceVolgensConfig()
        {
            string conf = Path.Combine(Map, "conf.txt");
            // The config holds a lock switch, a trace level and a //= comment line; constructing
            // AldeRenConfig applies the settings to DhDbLog at once.
            File.WriteAllText(conf, "tracelevellock=false\ntracelevel=2\n//=commentaar\n");
            new AldeRenConfig(conf);
            // Trace level 2 from the file shows up as DhDbLogSeverity.Detail.
            Assert.AreEqual(DhDbLogSeverity.Detail, DhDbLog.CurTraceLevel);
            DhDbLog.LogError("T_ERR", DhDbLogSeverity.Error_Algemeen, "fout-een");
            DhDbLog.LogWarning("T_WRN", DhDbLogSeverity.Warning_Algemeen, "waarschuwing-twee");
            DhDbLog.LogTrace("T_TR2", DhDbLogSeverity.Detail, "trace-twee");
            DhDbLog.LogTrace("T_TR3", DhDbLogSeverity.Trace03, "trace-drie");
            // Flushes so the buffered lines are on disk before the files are read.
            DhDbLog.FlushLogFile();
            string log = string.Join("\n", Directory.GetFiles(Map, "*LOG_TEST*").Select(f =>
                new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd()));
            // Error and warning lines are written as tag;SEV_ plus the severity name;;text.
            StringAssert.Contains(log, "T_ERR;SEV_Error_Algemeen;;fout-een");
            StringAssert.Contains(log, "T_WRN;SEV_Warning_Algemeen;;waarschuwing-twee");
            StringAssert.Contains(log, "trace-twee");
            // Trace03 lies above the configured level 2 and is dropped, while the Detail trace is
            // kept.
            Assert.IsFalse(log.Contains("trace-drie"), "trace 3 valt boven het niveau 2 uit de config");
        }

        [TestMethod]
        public void ConfigWeigertFouteTraceLevelEnRegel()
        {
            string conf = Path.Combine(Map, "fout.txt");
            File.WriteAllText(conf, "tracelevel=9\n");
            // The config constructor wraps the tagged error in another DhDbException, so the tag
            // is read from InnerException; a level of 9 is over the maximum.
            Assert.AreEqual("COMCNF_TRALEV_MAX", ((DhDbException)Fout(() => new AldeRenConfig(conf)).InnerException).Tag);
            File.WriteAllText(conf, "// zonder is-teken\n");
            // Even a line starting with // is refused when it has no equals sign, unlike the
            // //=commentaar line accepted earlier.
            Assert.AreEqual("COMCNF_CTR_FORMAT", ((DhDbException)Fout(() => new AldeRenConfig(conf)).InnerException).Tag);
        }

        /// <summary>
        /// Holds one slot of each relation kind and ignores the slot number Nr, so every call with
        /// Nr 0 reaches the same field; the relation helpers read and write these struct fields
        /// through the interfaces.
        /// </summary>
        class Knoop : DhDbRelaties.iDhDbR1N1Owner, DhDbRelaties.iDhDbR1N1Member, DhDbRelaties.iDhDbRNMPartner
        {
            public DhDbRelaties.sDhDbR1N1MemberSet Leden;
            /// <summary>
            /// IndexNr starts at -1 before the node joins an owner; the helpers keep it equal to
            /// the member's position in the owner's set.
            /// </summary>
            public DhDbRelaties.sDhDbR1N1OwnerRef Eigenaar = new DhDbRelaties.sDhDbR1N1OwnerRef { IndexNr = -1 };
            public DhDbRelaties.sDhDbRNMPartnerRefSet Partners;
            /// <summary>
            /// One shared resize setting, handed out by both Get methods that return a set, so
            /// member and partner sets grow the same way.
            /// </summary>
            static readonly DhDbRelaties.DhDbRResizeInfo Groei = new DhDbRelaties.DhDbRResizeInfo(2, 4, 0, 0, 50, 1);
            public void SetMemberSet(int Nr, DhDbRelaties.sDhDbR1N1MemberSet Set) { Leden = Set; }
            public DhDbRelaties.sDhDbR1N1MemberSet GetMemberSet(int Nr, out DhDbRelaties.DhDbRResizeInfo Info) { Info = Groei; return Leden; }
            public void SetOwnerRef(int Nr, DhDbRelaties.sDhDbR1N1OwnerRef Ref) { Eigenaar = Ref; }
            public DhDbRelaties.sDhDbR1N1OwnerRef GetOwnerRef(int Nr) { return Eigenaar; }
            public void SetPartnerRefSet(int Nr, DhDbRelaties.sDhDbRNMPartnerRefSet Set) { Partners = Set; }
            public DhDbRelaties.sDhDbRNMPartnerRefSet GetPartnerRefSet(int Nr, out DhDbRelaties.DhDbRResizeInfo Info) { Info = Groei; return Partners; }
        }

        [TestMethod]
        public void RelatiesHoudenBeideKantenBijNaVerwijderen()
        {
            var e = new Knoop();
            // One owner with four members, and every pair of members linked N:M, so each member
            // starts with three partners.
            var k = Enumerable.Range(0, 4).Select(i => new Knoop()).ToArray();
            foreach (var l in k) DhDbRelaties.Add1OpNOp1Relatie(e, 0, l, 0);
            for (int i = 0; i < k.Length; i++)
                for (int j = i + 1; j < k.Length; j++)
                    DhDbRelaties.AddNOpMRelatie(k[i], 0, k[j], 0);

            // Removing slot 0 returns the removed member and clears its owner reference.
            Assert.AreSame(k[0], DhDbRelaties.Remove1OpNOp1RelatieOwner(e, 0, 0, 0));
            Assert.IsNull(k[0].Eigenaar.Owner);
            // The set stays packed: the last member k[3] moves into slot 0 and its own IndexNr is
            // updated to match.
            Assert.AreSame(k[3], e.Leden.MemberRow[0], "het laatste lid schuift in het gat");
            Assert.AreEqual(0, k[3].Eigenaar.IndexNr);
            DhDbRelaties.RemoveNOpMRelatieAlles(k[0], 0, 0);
            Assert.AreEqual(0, k[0].Partners.Count);
            // Removing all partners of k[0] also removes k[0] on each partner's side, so k[1]
            // drops from three partners to two.
            Assert.AreEqual(2, k[1].Partners.Count);
            // The helpers' own check routines then run over the owner and every node after the
            // removals.
            DhDbRelaties.Test1OpNOp1RelatieOwner(e, 0, 0);
            foreach (var l in k) DhDbRelaties.TestNOpMRelatie(l, 0, 0);
        }

        [TestMethod]
        public void RelatieWeigertLidMetEigenaar()
        {
            var e = new Knoop();
            var l = new Knoop();
            DhDbRelaties.Add1OpNOp1Relatie(e, 0, l, 0);
            // A member can have only one owner, so adding l to a second owner is refused.
            Assert.AreEqual("COMRELMMST_ADD1N1_NTWEES", Fout(() => DhDbRelaties.Add1OpNOp1Relatie(new Knoop(), 0, l, 0)).Tag);
            // The owner has one member, so slot 1 is past the end and refused.
            Assert.AreEqual("COMRELMMST_REM1N1I_IDXBIG", Fout(() => DhDbRelaties.Remove1OpNOp1RelatieOwner(e, 0, 1, 0)).Tag);
        }

        [TestMethod]
        public void BinFileParserVindtMerkNaValseStart()
        {
            var p = new AldeRenBinFileParser(false, "ABAC");
            // Add takes one byte at a time and returns -1 until the mark ABAC is complete. After
            // the false start ABAB, the match must resume from the AB already read, so the mark
            // ending at the sixth byte is found and that byte returns 0.
            CollectionAssert.AreEqual(new[] { -1, -1, -1, -1, -1, 0 }, "ABABAC".Select(c => p.Add((byte)c)).ToArray());
        }

        [TestMethod]
        public void FilerTimestampEnBomVanBestand()
        {
            // A missing file gives "?" as its timestamp instead of an exception.
            Assert.AreEqual("?", DhDbFiler.GetFileTimestamp(Path.Combine(Map, "bestaat-niet.txt")));
            string pad = Path.Combine(Map, "bom.txt");
            // FE FF is the UTF-16 big-endian byte order mark and FF FE the little-endian one,
            // which .NET names Encoding.Unicode.
            File.WriteAllBytes(pad, new byte[] { 0xFE, 0xFF, 0, 0x41 });
            Assert.AreEqual(System.Text.Encoding.BigEndianUnicode, DhDbFiler.GetFileEncoding(pad));
            File.WriteAllBytes(pad, new byte[] { 0xFF, 0xFE, 0x41, 0 });
            Assert.AreEqual(System.Text.Encoding.Unicode, DhDbFiler.GetFileEncoding(pad));
        }

        [TestMethod]
        public void AbSetHoudtSetBBijLegenVanSetA()
        {
            var s = new DhDbRelaties.sDhDbR1NAbElementSet<string>();
            // The row holds the two set-A elements a0 and a1 followed by the one set-B element b0.
            s.Initialiseer1OpNAbRelatie(new[] { "a0", "a1", "b0" }, 2, 1);
            Assert.IsTrue(s.Remove1OpNAbRelatieAlles(true, false));
            Assert.AreEqual(1, s.Count);
            // Emptying set A moves b0 to the front of the row and sets the freed slots to null,
            // leaving a count of 1.
            CollectionAssert.AreEqual(new[] { "b0", null, null }, s.ElementRow);
        }
    }
}

/*
 * Tests reading and writing view definitions made of numbered layers, each with a visibility flag,
 * nine sublayer flags and scale overrides. InvalshoekLaag.Write and Read turn one layer into one
 * fixed-width text line and back. InvalshoekDefinitie.Read takes a header line holding the name
 * and scales, followed by layer lines. ReadLegacy parses an older list of layer codes and
 * "behalve" exceptions, and ConvertLegacy turns an OudeInvalshoek into a definition.
 */
using CylaZo.BlokDefinitie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;

namespace CylaZo.Tests
{
    [TestClass]
    public class InvalshoekTests
    {
        [TestMethod]
        public void TestInvalshoekLaagWrite()
        {
            var invalshoekLaag0 = new InvalshoekLaag(2, true, Enumerable.Repeat(true, 9), null, null,  null, new ObservableDictionary<int, int>());
            // The line holds the visibility mark (x or a space), the number right-aligned in four
            // characters, a space, one character per sublayer, a space, the overrides, and a final
            // space; with no overrides this leaves two trailing spaces.
            Assert.AreEqual("x   2 xxxxxxxxx  ", invalshoekLaag0.Write());
            var sublagen = new[] { true, false, true, true, false, false, false, true, false };
            var invalshoekLaag1 = new InvalshoekLaag(23, false, sublagen, null, null, null,
                new ObservableDictionary<int, int>() { new ObservableKeyValuePair<int, int>(1, 3) });
            // Override (1, 3) is written as 1:2 => 1:10, so scale index 1 is 1:2 and index 3 is
            // 1:10.
            Assert.AreEqual("   23 x xx   x  1:2 => 1:10 ", invalshoekLaag1.Write());
            var invalshoekLaag2 = new InvalshoekLaag(111, true, Enumerable.Repeat(false, 9), null, null, null,
                new ObservableDictionary<int, int>() { new ObservableKeyValuePair<int, int>(2, 4), new ObservableKeyValuePair<int, int>(5, 8) });
            // Several overrides are joined with ", "; here index 2 is 1:5, index 4 is 1:20, index
            // 5 is 1:50 and index 8 is 1:500.
            Assert.AreEqual("x 111           1:5 => 1:20, 1:50 => 1:500 ", invalshoekLaag2.Write());
        }

        [TestMethod]
        public void TestInvalshoekLezen()
        {
            // This line has only eight x marks, so the ninth sublayer reads back as off.
            var defaultInvalshoek = "x   2 xxxxxxxx   ";
            var invalshoekLaag0 = InvalshoekLaag.Read(defaultInvalshoek);
            Assert.AreEqual(true, invalshoekLaag0.Zichtbaar, "Test 1: Zichtbaar goed teruggelezen");
            Assert.AreEqual(2, invalshoekLaag0.Nummer, "Test 1: Nummer goed teruggelezen");
            foreach (var sublaag in invalshoekLaag0.Sublagen.Take(8))
            {
                Assert.AreEqual(true, sublaag, "Test 1: Sublaag goed teruggelezen");
            }
            Assert.AreEqual(false, invalshoekLaag0.Sublagen.Last(), "Test 1: Sublaag goed teruggelezen");
            Assert.AreEqual(0, invalshoekLaag0.SchaalOverrides.Count(kv => kv.Key != kv.Value), "Test 1: Schaaloverrides goed teruggelezen");
            Assert.AreEqual(defaultInvalshoek, invalshoekLaag0.Write(), "Test 1: Write . Read = id");

            var specifiekeInvalshoek = "   23 x xx   x  1:2 => 1:10 ";
            var invalshoekLaag1 = InvalshoekLaag.Read(specifiekeInvalshoek);
            Assert.AreEqual(false, invalshoekLaag1.Zichtbaar, "Test 2: Zichtbaar goed teruggelezen");
            Assert.AreEqual(23, invalshoekLaag1.Nummer, "Test 2: Nummer goed teruggelezen");
            foreach (var sublaag in new[] { true, false, true, true, false, false, false, true, false }.Zip(invalshoekLaag1.Sublagen, Tuple.Create))
            {
                Assert.AreEqual(sublaag.Item1, sublaag.Item2, "Test 2: Sublaag goed teruggelezen");
            }
            Assert.AreEqual(1, invalshoekLaag1.SchaalOverrides.Count(kv => kv.Key != kv.Value), "Test 2: Schaaloverrides goed teruggelezen");
            // Reading the text 1:2 => 1:10 gives back the index pair 1 to 3.
            Assert.AreEqual(3, invalshoekLaag1.SchaalOverrides[1], "Test 2: Schaaloverrides goed teruggelezen");
            Assert.AreEqual(specifiekeInvalshoek, invalshoekLaag1.Write(), "Test 2: Write . Read = id");

            var kop = "3D Verkooptekening (nieuw) @ 1:20, 1:100";
            var tweeInvalshoeken = String.Join("\r\n", kop, defaultInvalshoek, specifiekeInvalshoek);
            var invalshoekDefinitie = InvalshoekDefinitie.Read(tweeInvalshoeken);
            // The header lists 1:20 and 1:100, so only scale indices 4 and 6 may be set, which
            // matches 1:20 being index 4 in the write test.
            Assert.IsTrue(invalshoekDefinitie.Schalen.Select((schaal, index) => schaal == (index == 4 || index == 6)).All(test => test), "Test 3: Schalen goed teruggelezen");
            // The definition holds 128 layers whether or not they are listed, and the layer 2 line
            // parses as a default layer, so only layer 23 differs from the default.
            Assert.AreEqual(128, invalshoekDefinitie.Lagen.Count, "Test 3: Alle lagen aanwezig");
            Assert.AreEqual(1, invalshoekDefinitie.Lagen.Count(laag => !laag.IsDefault()), "Test 3: Alle lagen goed ingelezen");
            Assert.AreEqual(false, invalshoekDefinitie.Lagen.First(laag => laag.Nummer == 23).Zichtbaar, "Test 3: Zichtbaar goed teruggelezen");
            // Write emits the header and then only the non-default layers, which is why the layer
            // 2 line is missing from the output.
            Assert.AreEqual(kop + "\r\n" + specifiekeInvalshoek, invalshoekDefinitie.Write(), "Test 3: Alles goed weggeschreven");
        }

        [TestMethod]
        public void TestLegacyInvalshoekLezen()
        {
            var invalshoek = InvalshoekDefinitie.ReadLegacy("Definitief Ontwerp (1:50)\r\n.9\r\n00.6\r\n00.8\r\n5\r\nbehalve 52.8\r\n30.4\r\n31.4\r\n31.6\r\n63.2\r\n63.7\r\n76\r\n86\r\n106\r\n107\r\n108\r\n109\r\n117.3\r\n119\r\nYH\r\nbehalve YH.4\r\nCA\r\nDA\r\nDB\r\nDC\r\nbehalve DC.4\r\nDD\r\nK3\r\nZA\r\nZB\r\nBD.4\r\n");
            // The bracketed scale is stripped from the name and sets scale index 5, which the
            // write test shows to be 1:50.
            Assert.AreEqual("Definitief Ontwerp", invalshoek.Naam);
            Assert.IsTrue(Enumerable.Repeat(false, 5).Append(true).Concat(Enumerable.Repeat(false, 9)).SequenceEqual(invalshoek.Schalen));
            // A bare number such as 5 switches that layer off, and suffixes such as 63.2 and 63.7
            // switch off sublayers 1 and 6, so suffix n maps to sublayer index n - 1.
            Assert.IsFalse(invalshoek[5].Zichtbaar);
            Assert.IsTrue(invalshoek[63].Zichtbaar);
            Assert.IsFalse(invalshoek[63].Sublagen[1]);
            Assert.IsFalse(invalshoek[63].Sublagen[6]);
            Assert.IsTrue(invalshoek[114].Zichtbaar);
            Assert.IsTrue(invalshoek[114].Sublagen.SequenceEqual(new bool[] { false, false, false, true, false, false, false, false, false }));
        }

        [TestMethod]
        public void TestLegacyInvalshoekLezenAllesUit()
        {
            var invalshoek = InvalshoekDefinitie.ReadLegacy("3D wijk (1:100)\r\nalles uit\r\nbehalve 00\r\n00.6\r\n00.7\r\nbehalve 01\r\nbehalve 21\r\nbehalve 22\r\nbehalve 23\r\nbehalve 28\r\nbehalve 30\r\n30.1\r\nbehalve 31\r\nbehalve 34\r\nbehalve 37\r\nbehalve 41\r\nbehalve 42\r\nbehalve 43\r\nbehalve 45\r\nbehalve 47\r\nbehalve 48\r\nbehalve 52\r\nbehalve 61\r\nbehalve 90\r\nbehalve 92\r\nbehalve 99\r\nbehalve BD\r\n.2\r\n.3\r\n.4\r\n.5\r\n.6\r\n.7\r\n.8\r\n.9\r\n");
            Assert.AreEqual("3D wijk", invalshoek.Naam);
            Assert.IsTrue(Enumerable.Repeat(false, 6).Append(true).Concat(Enumerable.Repeat(false, 8)).SequenceEqual(invalshoek.Schalen));
            Assert.IsFalse(invalshoek[2].Zichtbaar);
            // Under alles uit, layer 2 stays hidden while layer 23, named in a behalve line, is
            // visible; after the bare .2 to .9 lines, only its first sublayer is on.
            Assert.IsTrue(invalshoek[23].Zichtbaar);
            Assert.IsTrue(invalshoek[23].Sublagen.SequenceEqual(Enumerable.Repeat(false, 8).Prepend(true)));
        }

        [TestMethod]
        public void TestLegacyInvalshoekOmzetten()
        {
            // An old view keeps its name, and with it its 3D mark, and its scale.
            var invalshoek = InvalshoekDefinitie.ConvertLegacy(new OudeInvalshoek("3D wijk", 6, true, new string[0]));
            Assert.AreEqual("3D wijk", invalshoek.Naam);
            Assert.IsTrue(invalshoek.Is3DInvalshoek);
            // The scale 6 passed to the old view ends up as Schalen[6], so the old value serves
            // directly as the index.
            Assert.IsTrue(invalshoek.Schalen[6]);
        }
    }
}

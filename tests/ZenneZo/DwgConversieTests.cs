/*
 * Exercises conversion from polylines and bitmaps to DWG drawings, and from a DWG drawing back to
 * a DhGeDocument, then checks the files written. Each test first calls Map, which makes a fresh
 * temp folder and points LocalAppData at it, so the test can list exactly what ended up there.
 * Drawings are checked as text: Aantal counts section headers of the form "[#id Kind]", and subset
 * assertions look for exact property lines. NaarDhg runs the reverse conversion and reads its
 * output back, so element assertions cover both the conversion and the reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;
using Color = Autodesk.Revit.DB.Color;

namespace ZenneZoTests
{
    [TestClass]
    public class DwgConversieTests
    {
        /// <summary>
        /// The Guid keeps repeated or parallel runs from sharing a folder. LocalAppData is changed
        /// for the whole process and not restored here, so later tests in the same process see the
        /// folder made most recently.
        /// </summary>
        static string Map()
        {
            string map = Path.Combine(Path.GetTempPath(), "zennezo-dwg-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(map, "Temp"));
            Environment.SetEnvironmentVariable("LocalAppData", map);
            return map;
        }

        /// <summary>
        /// Pairs the flat arguments into points with z 0: Lijn(0, 0, 4000, 0) gives (0,0,0) and
        /// (4000,0,0). An odd trailing value is dropped by the integer division.
        /// </summary>
        static DhGePolylijn Lijn(params double[] xy) => new DhGePolylijn(Enumerable.Range(0, xy.Length / 2).Select(i => new DhGePunt(xy[2 * i], xy[2 * i + 1], 0)));

        /// <summary>
        /// Fails the test at once if conversion or reading reports failure. The final cast assumes
        /// the document content is a DhGeInhoud.
        /// </summary>
        static DhGeGeometrie NaarDhg(string dwg)
        {
            var omzetting = new PrototypeDwgToDhg(dwg);
            Assert.IsTrue(omzetting.Converteer());
            var doc = new DhGeDocument();
            doc.ForceerBestandsNaam(omzetting.DhgPad);
            Assert.IsTrue(doc.Lezen().Resultaat);
            return ((DhGeInhoud)doc.Inhoud).Container;
        }

        /// <summary>
        /// Cast throws if any section is not a DhGeElementen, and Single throws unless there is
        /// exactly one section.
        /// </summary>
        static List<DhGeElement> Elementen(DhGeGeometrie g) => g.Snedes.Cast<DhGeElementen>().Single().Cast<DhGeElement>().ToList();

        /// <summary>
        /// The space before the kind makes the match exact: " Polyline]" does not match a header
        /// such as "[#5 LwPolyline]".
        /// </summary>
        static int Aantal(string dwg, string soort) => File.ReadAllLines(dwg).Count(r => r.StartsWith("[#") && r.EndsWith(" " + soort + "]"));

        [TestMethod]
        public void PolygonenNaarDwgEnTerugNaarDhg()
        {
            string map = Map();
            // A closed rectangle, an open triangle of three points and a two-point segment. Only
            // two colours are given for three lines.
            var lijnen = new List<DhGePolylijn> { Lijn(0, 0, 4000, 0, 4000, 3000, 0, 3000, 0, 0), Lijn(5000, 0, 7000, 0, 6000, 2000), Lijn(0, 5000, 1000, 5000) };
            var conversie = new DhDhgToDwgConversie { MateriaalNaam = "", Filename = "t", FilenameBase = "t", GebruikViaDXF = true };
            Assert.IsTrue(conversie.MaakTekeningInDWG(lijnen, new List<Color> { new Color(255, 0, 0), new Color(255, 255, 255) }));
            string dwg = conversie.DwgPad;
            Assert.AreEqual(2, Aantal(dwg, "Polyline"), "a line of two points encloses nothing");
            Assert.AreEqual(2, Aantal(dwg, "Hatch"));
            string[] regels = File.ReadAllLines(dwg);
            // The open triangle is written closed, with its first point repeated at the end.
            CollectionAssert.IsSubsetOf(new[] { "Color=255,0,0", "Color=230,230,230", "Punten=5000,0 7000,0 6000,2000 5000,0" }, regels, "white is filled light grey");
            Assert.IsTrue(File.Exists(conversie.DxfPad));
            // Builds the drawing a second way, from the folder and base name. Only success is
            // asserted.
            Assert.IsTrue(conversie.MaakTekeningViaImportDxf(map, "t"));

            var elementen = Elementen(NaarDhg(conversie.DwgPad));
            Assert.AreEqual(2, elementen.OfType<DhGe2DVlakvormigePlaatsing>().Count(), "the solid fills come back as surfaces");
            var dhg = elementen.OfType<DhGe2DLijnvormigePlaatsing>().ToList();
            Assert.AreEqual(2, dhg.Count);
            // Two fills plus two lines. dhg[1] is the triangle, so input order is kept and the
            // closing x of 5000 is repeated.
            Assert.AreEqual(4, elementen.Count);
            CollectionAssert.AreEqual(new[] { 5000.0, 7000, 6000, 5000 }, dhg[1].Polylijn.PolylijnPunten.Select(p => p.x).ToList());

            // The suffix gives the lines-only drawing its own file name rather than reusing the
            // coloured one.
            conversie.Filename += DhDhgToDwgConversie.FileNameAanvullingLines;
            Assert.IsTrue(conversie.MaakTekeningInDWG(lijnen, null));
            Assert.AreEqual(0, Aantal(conversie.DwgPad, "Hatch"), "without colours only lines");
            Assert.IsTrue(conversie.Verwijder());
            // Only t.dhg should remain, so Verwijder removed the DWG and DXF files. Temp is a
            // directory, which GetFiles does not list.
            CollectionAssert.AreEquivalent(new[] { "t.dhg" }, Directory.GetFiles(map).Select(Path.GetFileName).ToList());
        }

        [TestMethod]
        public void TekeningNaarDhgPerSoortElement()
        {
            string dwg = Path.Combine(Map(), "plan.dwg");
            // A header line, then sections covering a layer, a line drawn in it, a solid hatch by
            // layer, a patterned hatch, a block holding one line that is inserted twice (once
            // moved, once rotated by pi/2), and a multiline text.
            File.WriteAllLines(dwg, new[] { "RealDWG AC1032",
                "[#20 LayerTableRecord]", "Name=Wall-Ext", "Color=aci 1", "LineWeight=LineWeight035",
                "[#21 Line]", "LayerId=#20", "Color=bylayer", "StartPoint=0,0,0", "EndPoint=5000,0,0",
                "[#22 Hatch]", "LayerId=#20", "Lussen.0=HatchLoop", "Lussen.0.LoopType=Default", "Lussen.0.Curves.0=LineSegment2d", "Lussen.0.Curves.0.StartPoint=0,0", "Lussen.0.Curves.0.EndPoint=3000,0",
                "Lussen.0.Curves.1=LineSegment2d", "Lussen.0.Curves.1.StartPoint=3000,0", "Lussen.0.Curves.1.EndPoint=3000,2000",
                "[#23 Hatch]", "PatternName=ANSI31", "Lussen.0=HatchLoop", "Lussen.0.Curves.0=LineSegment2d", "Lussen.0.Curves.0.StartPoint=0,0", "Lussen.0.Curves.0.EndPoint=100,0",
                "[#30 BlockTableRecord]", "Name=Deur", "Entiteiten=#31", "[#31 Line]", "EndPoint=900,0,0",
                "[#32 BlockReference]", "BlockTableRecord=#30", "Position=1000,0,0", "[#33 BlockReference]", "BlockTableRecord=#30", "Rotation=1.5707963267948966",
                "[#34 MText]", "Contents=Woonkamer", "TextHeight=250" });
            DhGeGeometrie g = NaarDhg(dwg);
            List<DhGeElement> e = Elementen(g);
            var lijn = (DhGe2DLijnvormigePlaatsing)e[0];
            Assert.AreEqual("okelijn_35", lijn.Code);
            Assert.AreEqual("NLSfb 21", lijn.Laag.Naam);
            var vlak = (DhGe2DVlakvormigePlaatsing)e[1];
            Assert.AreEqual("okevlak_ffff0000", vlak.Code, "a solid fill by layer takes the layer's colour");
            // The two hatch edges are closed back to the start, giving the triangle (0,0),
            // (3000,0), (3000,2000) with area 3000 × 2000 / 2 = 3,000,000.
            Assert.AreEqual(3000000, vlak.Oppervlak.Oppervlakte(), 1e-6);
            Assert.AreEqual("okelijn_18", ((DhGe2DLijnvormigePlaatsing)e[2]).Code, "a pattern is exploded into lines; the layer's default weight gives 0.18");
            Assert.AreEqual(2, e.OfType<DhGe2DVormvastePlaatsing>().Count(p => p.Code == "Deur"));
            Assert.AreEqual(1, g.ModelDefinities.Cast<IDhGeModelDefinitie>().Count(d => d.Code == "Deur"), "a block is converted once");
            Assert.AreEqual("Woonkamer", e.OfType<DhGeTekstElement>().Single().Tekst);

            // The same path is reused, so the failure comes from the content, not from a missing
            // file.
            File.WriteAllText(dwg, "geen tekening");
            var fout = new PrototypeDwgToDhg(dwg);
            Assert.IsFalse(fout.Converteer());
            Assert.AreEqual("", fout.DhgPad);
        }

        [TestMethod]
        public void MateriaalTekeningVanEenBitmap()
        {
            string map = Map();
            string bitmap = Path.Combine(map, "steen.png");
            using (var b = new System.Drawing.Bitmap(2, 2)) b.Save(bitmap);
            // Rebuilt with a backslash so the expected strings below match this exact form of the
            // path.
            bitmap = map + "\\steen.png";
            var m = new DhDhgToDwgConversie { BitmapPad = bitmap, MateriaalNaam = "Baksteen" };
            Assert.IsTrue(m.MaakMateriaalInDWG());
            // The material drawing takes the bitmap's folder and base name with a .dwg extension.
            Assert.AreEqual(map + "\\steen.dwg", m.DwgPad);
            CollectionAssert.IsSubsetOf(new[] { "Name=Baksteen", "Diffuse.Map.Texture.SourceFileName=" + bitmap }, File.ReadAllLines(m.DwgPad));

            var t = new DhDhgToDwgConversie { BitmapPad = bitmap, MateriaalNaam = "Baksteen 2" };
            Assert.IsTrue(t.MaakMateriaalInDWG(null, new DhGeVlakTexture { SchaalFactorX = 2, SchaalFactorY = 4 }, null, new DhGeAfbeeldStempel3D { Kleur = System.Drawing.Color.Red }));
            // The stamp colour red becomes the diffuse colour. The expected matrix has 12.7 = 25.4
            // / 2 and 6.35 = 25.4 / 4 on its diagonal for scale factors 2 and 4.
            CollectionAssert.IsSubsetOf(new[] { "Name=Baksteen 2", "Diffuse.Color.Color=255,0,0", "Diffuse.Map.Mapper.Transform=12.7,0,0,0,0,6.35,0,0,0,0,1,0,0,0,0,1" }, File.ReadAllLines(t.DwgPad));

            Assert.IsFalse(new DhDhgToDwgConversie { BitmapPad = bitmap, MateriaalNaam = "" }.MaakMateriaalInDWG(), "a material needs a name");
        }

        [TestMethod]
        public void HostZoektBestandenOpNaamEnSoort()
        {
            string map = Map();
            // An empty file is enough, since only its name and extension are looked up.
            File.WriteAllText(Path.Combine(map, "romans.shx"), "");
            using (var host = new DhRealDwgHost())
            {
                // With no search folder set, the lookup throws FileNotFound. After the folder is
                // set, the same name is found as a compiled shape file, while a font lookup
                // returns an empty string instead of throwing.
                var e = Assert.ThrowsException<Autodesk.AutoCAD.Runtime.Exception>(() => host.FindFile("romans", null, FindFileHint.CompiledShapeFile));
                Assert.AreEqual(Autodesk.AutoCAD.Runtime.ErrorStatus.FileNotFound, e.ErrorStatus);
                host.PadNaarRealDwgHostDlls = map;
                Assert.AreEqual(Path.Combine(map, "romans.shx"), host.FindFile("romans", null, FindFileHint.CompiledShapeFile));
                Assert.AreEqual("", host.FindFile("romans", null, FindFileHint.FontFile));
            }
        }
    }
}

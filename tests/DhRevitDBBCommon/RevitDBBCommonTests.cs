/*
 * Tests the Revit helper library against documents that RevitHost opens from a text project
 * description, where each line declares a level, a wall type or a wall. Walls are turned into
 * geometry volumes and location lines. Hatch patterns are built from .pat text or drawing styles
 * and set as fill patterns, on materials or as pattern elements. Other tests map placement
 * messages to family templates, turn geometry segments into Revit curves, store a material id in a
 * material, and check material naming and code rules. The geometry side works in millimetres and
 * Revit answers in feet, so Utils.FToM converts Revit values back before comparing.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using DhBerichtenService;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Annotation;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.Wanden;
using Examples;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;

namespace RevitDBBCommonTests
{
    [TestClass]
    public class RevitDBBCommonTests
    {
        static Document Project(params string[] regels)
        {
            // Every project gets its own temp file. A level BG at height 0 is written first, so
            // each wall line can refer to BG.
            string pad = Path.Combine(Path.GetTempPath(), "dbbcommon-" + Guid.NewGuid() + ".txt");
            File.WriteAllLines(pad, new[] { "niveau; BG; 0" }.Concat(regels));
            return new RevitHost().Open(pad);
        }

        /// <summary>
        /// The .pat text has the header *KRUIS and two line families, at 45 and 135 degrees, each
        /// with a perpendicular offset of 3.
        /// </summary>
        const string Patroon = "; kruis\n*KRUIS, kruisarcering\n45, 0,0, 0,3\n135, 0,0, 0,3, 2,-1\n";

        [TestMethod]
        public void WandenNaarDhgVolumeEnLocatielijn()
        {
            // Spouw has layers of 100, 120 and 100 mm, 320 in total; Binnen has a single layer of
            // 100.
            Document doc = Project("wandtype; Spouw; 100 Finish1 Baksteen; 120 Insulation Wol; 100 Structure Kalkzandsteen", "wandtype; Binnen; 100 Structure Kalkzandsteen",
                "wand; BG; Spouw; 0,0; 6000,0; 2700", "wand; BG; Binnen; 0,0; 0,4000; 2600");
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            var volume = DhRvRevitToDhg.VolumeGeometrie(wanden[0]).Single();
            // The Spouw wall runs along x, so its base outline lies at y = ±160, half of the 320
            // mm thickness, and the closed polyline repeats its first point.
            CollectionAssert.AreEqual(new[] { -160.0, -160, 160, 160, -160 }, volume.Basis.Buitenkant.PolylijnPunten.Cast<DhGePunt>().Select(p => Math.Round(p.y, 6)).ToList());
            // The extrusion path ends at the wall height of 2700.
            Assert.AreEqual(2700, volume.Pad.GeefEindPunt().z, 1e-6);
            Assert.AreEqual(0, DhRvRevitToDhg.VolumeGeometrie(null).Count(), "no wall, no volume");

            // Each wall's cross line must be as long as the total of its layers, and its location
            // line as long as the wall: 6000 for Spouw, 4000 for Binnen.
            foreach (var (wand, dikte) in new[] { (wanden[0], 320.0), (wanden[1], 100.0) })
            {
                DhGeLijnSegment dwars = null;
                // dwars starts as null and is filled through the ref argument.
                var lijn = DhRvWanden.MaakLocatieLijn(doc, wand, null, ElementMetLagen.GeefOpbouw(doc, wand), wand.Location as LocationCurve, null, ref dwars);
                Assert.AreEqual(dikte, dwars.Lengte(), 1e-6);
                Assert.AreEqual(wand == wanden[0] ? 6000 : 4000, lijn.GeefStartPunt().Afstand(lijn.GeefEindPunt()), 1e-6);
            }
        }

        static FillPatternElement ArceerMateriaal(Document doc, string naam, string patroon, string patroonNaam)
        {
            Material m;
            // Material.Create needs an open transaction; ZetArceerPatroonOpMateriaal is then
            // called after the commit.
            using (var t = new Transaction(doc, "m")) { t.Start(); m = (Material)doc.GetElement(Material.Create(doc, naam)); t.Commit(); }
            DhRvMaterialen.ZetArceerPatroonOpMateriaal(doc, m, patroon, patroonNaam);
            // This gives null when the material ends up without a surface foreground fill pattern.
            return doc.GetElement(m.SurfaceForegroundPatternId) as FillPatternElement;
        }

        [TestMethod]
        public void ArceerpatroonUitPatTekstOpMateriaal()
        {
            Document doc = Project();
            var fpe = ArceerMateriaal(doc, "bcb_baksteen", Patroon, "");
            Assert.AreEqual("BCB_KRUIS", fpe.Name, "the name of the .pat header, with the BCB prefix");
            var grids = fpe.GetFillPattern().GetFillGrids();
            // Grid angles come back in radians; converting them to degrees gives the 45 and 135 of
            // the .pat text.
            CollectionAssert.AreEqual(new[] { 45.0, 135 }, grids.Select(g => Math.Round(g.Angle * 180 / Math.PI, 6)).ToList());
            // The second family's offset of 3 comes back in feet and is converted back before the
            // comparison.
            Assert.AreEqual(3, Utils.FToM(grids[1].Offset), 1e-9);
            Assert.AreEqual("NLRS_Kruis", ArceerMateriaal(doc, "nlrs", Patroon, "NLRS_Kruis").Name, "an NLRS name keeps its name");
            Assert.IsNull(ArceerMateriaal(doc, "glas", "*LEEG, zonder lijnen\n", ""), "a pattern without line families sets none");
        }

        /// <summary>
        /// Builds the template data for a placement message with only a category, an action and an
        /// optional container shell. The remaining constructor arguments are empty strings, null or
        /// false.
        /// </summary>
        static DhRvTemplateFunctionData Plaatsing(string categorie, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie actie, DhGeGeometrie container = null)
        {
            var bericht = new DhBerichtPlaatsingNaarRevit { RevitCategory = categorie, PlaatsingsActie = actie };
            if (container != null)
                bericht.Inhoud.Container = container;
            return new DhRvTemplateFunctionData(bericht, null, "", categorie, "", "", false, false);
        }

        [TestMethod]
        public void PlaatsingsberichtNaarRevitElement()
        {
            var sys = Plaatsing("Walls", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsSysFamily);
            Assert.IsTrue(sys.InvoerOk && sys.IsSystemFamily);
            Assert.AreEqual("", sys.FamilySjabloonNaam, "a system family needs no template");
            Assert.AreEqual("BCB Algemeen Model", Plaatsing("Walls", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom).FamilySjabloonNaam, "a wall without a flat shell is a loadable family");
            var schil = new DhGeGeometrie();
            var vlak = new DhGe2DVlakvormigeDefinitie("wand");
            // The shell is one closed polygon in the z = 0 plane, with sides of 1000 mm.
            vlak.Add(new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(new DhGePunten { new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0), new DhGePunt(1000, 1000, 0), new DhGePunt(0, 0, 0) }))));
            schil.Snedes.Add(vlak);
            Assert.IsTrue(Plaatsing("Walls", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom, schil).IsSystemFamily, "a flat shell placed as an element becomes a system wall");
            // The same category gives different templates depending on the action: the steel
            // action gives the beam template, and the structural-family action gives the column
            // template.
            Assert.AreEqual("BCB Ligger", Plaatsing("Structural Framing", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStaalwerk).FamilySjabloonNaam);
            Assert.AreEqual("BCB Kolom", Plaatsing("Structural Framing", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ePlaatsingsActieAlsStructurelFamily).FamilySjabloonNaam);
            // Doors are placed hosted in a wall.
            Assert.AreEqual(DhRvTemplateFunctionData.HostedPlaatsingsWijze.WallBased, Plaatsing("Doors", DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.ExtrusieGeom).HostedPlaatsing);
        }

        [TestMethod]
        public void DhgSegmentenNaarRevitCurves()
        {
            // 3048 mm is 10 feet, Revit's internal length unit.
            var lijn = DhRvLines.MaakCurve(new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(3048, 0, 0)));
            Assert.AreEqual(10, lijn.Length, 1e-9, "mm to feet");
            Assert.IsNull(DhRvLines.MaakCurve(new DhGeLijnSegment(new DhGePunt(3048, 0, 0), new DhGePunt(3048, 0.5, 0))), "too short for Revit");
            // The call passes -1 and the previous curve's end point. The check then shows the new
            // curve starts on that point, closing the 0.5 mm gap left by the segment that gave no
            // curve.
            var volgende = DhRvLines.MaakCurve(new DhGeLijnSegment(new DhGePunt(3048, 0.5, 0), new DhGePunt(3048, 3048, 0)), -1, lijn.GetEndPoint(1));
            Assert.IsTrue(volgende.GetEndPoint(0).IsAlmostEqualTo(lijn.GetEndPoint(1)), "starts where the previous curve ended");
            Assert.IsNull(DhRvLines.MaakCurve(new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(5, 0, 0)), 10), "shorter than the minimum asked");
            // Three points on a circle of radius 1000 around the origin give a half arc, π·1000 mm
            // long.
            var boog = DhRvLines.MaakCurve(new DhGeBoogSegment(new DhGePunt(1000, 0, 0), new DhGePunt(0, 1000, 0), new DhGePunt(-1000, 0, 0)));
            Assert.IsInstanceOfType(boog, typeof(Arc));
            Assert.AreEqual(Math.PI * 1000, Utils.FToM(boog.Length), 1e-6);
        }

        [TestMethod]
        public void ArceringenVanTekenstijlNaarVulpatroon()
        {
            Document doc = Project();
            var stijl = new DhGeTekenStijl();
            // Two hatches, both drawn in blue: one at 45 degrees with a relative spacing of 100,
            // and one at 0 degrees with an absolute spacing of 2.
            foreach (var (hoek, afstand, absoluut) in new[] { (45.0, 100.0, false), (0.0, 2.0, true) })
                stijl.VlakStijl.Add(new DhGeVlakArcering(new DhGeSchaalSet(true)) { Hoek = DhGeRichting.GradNaarRad(hoek), RepeteerLoodrecht = afstand, AfstandAbsoluut = absoluut, LijnStijl = { new DhGeSchaalLijnStijl(System.Drawing.Color.Blue) } });
            // The solid red fill is added last and must not become a grid.
            stijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Red, new DhGeSchaalSet(true)));
            FillPatternElement patroon, leeg;
            using (var t = new Transaction(doc, "a"))
            {
                t.Start();
                // At scale 50 the relative spacing of 100 becomes 100 / 50 = 2 and the absolute 2
                // stays 2. The colour returned is the blue of the hatch lines.
                DhRvMaterialen.TekenStijlNaarArceerPatroonElem(doc, stijl, "BCB_a", FillPatternTarget.Drafting, 0, 50, out patroon, out Color kleur);
                Assert.AreEqual(255, (int)kleur.Blue);
                // A style with no hatches at all is passed, to check the pattern output for that
                // case.
                DhRvMaterialen.TekenStijlNaarArceerPatroonElem(doc, new DhGeTekenStijl(), "BCB_b", FillPatternTarget.Drafting, 0, 50, out leeg, out kleur);
                t.Commit();
            }
            CollectionAssert.AreEqual(new[] { 2.0, 2.0 }, patroon.GetFillPattern().GetFillGrids().Select(g => Math.Round(Utils.FToM(g.Offset), 9)).ToList(), "relative spacing divided by the scale, absolute kept; the solid fill is no grid");
            Assert.IsNull(leeg, "a style without hatches makes no pattern");
        }

        [TestMethod]
        public void GrondstofIdInMateriaal()
        {
            Document doc = Project();
            Guid grondstof = Guid.NewGuid(), gelezen = Guid.Empty, ander = Guid.NewGuid();
            Material met, zonder;
            using (var t = new Transaction(doc, "m"))
            {
                t.Start();
                met = (Material)doc.GetElement(Material.Create(doc, "bcb_a"));
                zonder = (Material)doc.GetElement(Material.Create(doc, "bcb_b"));
                // Both ids are written inside the transaction, the second one empty.
                DhRvMatData.ZetBELNELORMateriaalIdInMaterial(doc, met.Id, grondstof);
                DhRvMatData.ZetBELNELORMateriaalIdInMaterial(doc, zonder.Id, Guid.Empty);
                t.Commit();
            }
            DhRvMatData.GeefBELNELORGrondstofDataUitMaterial(doc, met, ref gelezen);
            Assert.AreEqual(grondstof, gelezen);
            // ander starts as a new non-empty Guid and goes in by ref, so an unchanged value shows
            // that nothing was read.
            DhRvMatData.GeefBELNELORGrondstofDataUitMaterial(doc, zonder, ref ander);
            Assert.AreNotEqual(Guid.Empty, ander, "an empty id is not stored, and nothing stored leaves the id as it was");
        }

        [TestMethod]
        public void BcbMateriaalnaam()
        {
            // Default naming lowercases the name, replaces the space with an underscore and adds
            // the bcb_ prefix.
            Assert.AreEqual("bcb_kalk_zandsteen", DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(Guid.Empty, "Kalk Zandsteen"));
            // RevitGG naming returns the given name unchanged.
            Assert.AreEqual("Kalk Zandsteen", DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(Guid.Empty, "Kalk Zandsteen", MateriaalNaamgeving.RevitGG));
        }

        [TestMethod]
        public void BcbCodes()
        {
            Assert.IsTrue(BCBCodering.IsZelfTekenen("01811430"));
            Assert.IsFalse(BCBCodering.IsHDHGeometrieCode("018114!"), "a geometry code has 8 characters");
            Assert.IsFalse(BCBCodering.IsHDHGeometrieCode("a1811430"));
            // A shell code may start with + or end with !.
            Assert.IsTrue(BCBCodering.IsSchilCode("+1234567"));
            Assert.IsTrue(BCBCodering.IsSchilCode("0181143!"));
            Assert.IsFalse(BCBCodering.IsSchilCode("01811438"));
            Assert.IsTrue(BCBCodering.IsHDHSchilCode("01811438"), "an HDH shell also has 8 or G at position 7");
            // The wuid is the part between the first two | characters.
            Assert.AreEqual("abc", BCBCodering.GeefWuidUitCode("018114|abc|x"));
            // '=' followed by 37 ones is 38 characters and passes; with 36 ones the code is 37
            // characters and fails.
            Assert.IsTrue(BCBCodering.AFIsHDHBOTCode("=" + new string('1', 37)));
            Assert.IsFalse(BCBCodering.AFIsHDHBOTCode("=" + new string('1', 36)), "a BOT code has at least 38 characters");
        }
    }
}

/*
 * Checks the grid type end to end: sizes and line positions, cells, walls and floors and their
 * groups, resizing and splitting, placements, polygons made of grid locations, and saving to XML,
 * to a model and to a store file. The Raster helper builds each grid from three arrays of span
 * lengths. The class setup starts the two libraries once before any test. Every test builds its
 * own grid, so tests share no grid state. Only the store test writes files, into a new temporary
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DhGeometrie;
using DhObject;
using DhStramien;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhStramien068
{
    [TestClass]
    public class StramienTests
    {
        /// <summary>
        /// Runs once for the whole class, before any test method. It starts both the grid library
        /// and the document library.
        /// </summary>
        [ClassInitialize]
        public static void Start(TestContext _)
        {
            DhStramien.DhDll.Opstarten();
            new DhDocument.DhDocument().DhDllOpstarten();
        }

        /// <summary>
        /// Builds a grid with one more line than spans on each axis, so three spans give NX = 4.
        /// Setting NX, NY and NZ in the initializer creates the span entries that the loops then
        /// fill by index. NX = 3 gives MatenX.Count 2 in a later test.
        /// </summary>
        static DhStramienObject Raster(double[] x, double[] y, double[] z)
        {
            var s = new DhStramienObject { NX = x.Length + 1, NY = y.Length + 1, NZ = z.Length + 1 };
            for (int i = 0; i < x.Length; i++) s.MatenX[i].Waarde = x[i];
            for (int i = 0; i < y.Length; i++) s.MatenY[i].Waarde = y[i];
            for (int i = 0; i < z.Length; i++) s.MatenZ[i].Waarde = z[i];
            return s;
        }

        [TestMethod]
        public void Raster_LijnenCellenConstructiesEnMaten()
        {
            // X spans 3000 and 4000 give three X lines, Y spans 5000 and 2000 give three Y lines,
            // and one Z span gives two Z lines. That makes 2 × 2 × 1 = 4 cells and a total X
            // length of 7000.
            var s = Raster(new[] { 3000.0, 4000 }, new[] { 5000.0, 2000 }, new[] { 2600.0 });
            Assert.AreEqual(4, s.AantalCellen);
            Assert.AreEqual(s.AantalConstructies, s.AlleConstructies.Count);
            Assert.AreEqual(s.AantalKnooplijnen, s.AlleKnooplijnen.Count);
            // Twenty constructions: the X walls are 3 lines × 2 Y cells = 6, the Y walls are 3 × 2
            // = 6, and the floors are 2 Z lines × 2 × 2 = 8. The eight group names below match one
            // group per grid line: three on X, three on Y and two on Z.
            Assert.AreEqual(20, s.AantalConstructies);
            Assert.AreEqual(7000, s.GeefTotaalMaatX());
            // A fractional coordinate falls inside a span. x = 1.5 is halfway through the second X
            // span, so 3000 + 0.5 × 4000 = 5000. y = 2 is 5000 + 2000 = 7000, and z = 1 is 2600.
            var p = s.GeefStramienPuntLokatie(new DhStramienPunt(1.5, 2, 1));
            Assert.AreEqual(5000, p.x, 1e-9);
            Assert.AreEqual(7000, p.y, 1e-9);
            Assert.AreEqual(2600, p.z, 1e-9);
            CollectionAssert.AreEquivalent(new[] { "linkergevel", "tussengevel 1", "rechtergevel", "voorgevel", "dwarsgevel 1", "achtergevel", "begane grond", "dak" },
                s.ConstructieGroepen.Select(g => g.Naam).ToArray());
            // A new grid puts all its cells in a single default group named "Z=0".
            Assert.AreEqual("Z=0", s.CelGroepen.Single().Naam);

            // An expression replaces a span's value when BerekenMaten runs. "LengteX*2" gives
            // 2000, so LengteX resolves to 1000 here even though null is passed. The unknown name
            // "Breedte" leaves the old 5000 in place.
            s.MatenX[1].Expressie = "LengteX*2";
            s.MatenY[0].Expressie = "Breedte*2";
            s.BerekenMaten(null);
            Assert.AreEqual(2000, s.MatenX[1].Waarde);
            Assert.AreEqual(5000, s.MatenY[0].Waarde, "an unknown parameter keeps the last value");
        }

        [TestMethod]
        public void Raster_VerkleinenBehoudtCellenEnGroepen()
        {
            var s = Raster(new[] { 1000.0, 1000, 1000 }, new[] { 1000.0 }, new[] { 1000.0 });
            DhStramienCel eerste = s.Cellen[0][0][0];
            s.ZetCelGroep(eerste, "Woning");
            s.NX = 3;
            Assert.AreEqual(2, s.AantalCellen);
            Assert.AreEqual(2, s.MatenX.Count);
            Assert.AreSame(eerste, s.Cellen[0][0][0]);
            Assert.AreEqual("Woning", eerste.Groep.Naam);
            Assert.AreEqual("tussengevel 1", s.ConstructiesX[1][0][0].Groep.Naam);
        }

        [TestMethod]
        public void Cellen_BurenGroepenEnPlaatsing()
        {
            var s = Raster(new[] { 1000.0, 1000, 1000 }, new[] { 1000.0, 1000 }, new[] { 1000.0 });
            var buren = new List<DhStramienCel>();
            var wanden = new List<DhStramienConstructie>();
            s.GeefBuurCellen(s.Cellen[1][0][0], buren, wanden);
            CollectionAssert.AreEqual(new[] { "C-0-0-0", "C-2-0-0", "C-1-1-0" }, buren.Select(c => c.Naam).ToArray());
            CollectionAssert.AreEqual(new[] { "X-1-0-0", "X-2-0-0", "Y-1-1-0" }, wanden.Select(c => c.Naam).ToArray());

            // Two cells that are not adjacent still give one placement box. It runs from the lower
            // corner of cell (1,0,0) to the upper corner of cell (2,1,0): (1;0;0) to (3;2;1) in
            // line indices. With "Groep 4" taken, the next free name reported is "Groep 5".
            s.ZetCellenGroep(new List<DhStramienCel> { s.Cellen[1][0][0], s.Cellen[2][1][0] }, "Groep 4");
            DhStramienCelGroep groep = s.GeefCelGroep("Groep 4");
            Assert.AreEqual("(1;0;0)", groep.Plaatsing.Van.ToString());
            Assert.AreEqual("(3;2;1)", groep.Plaatsing.Tot.ToString());
            Assert.AreEqual("Groep 5", s.GeefUniekeCelGroepNaam());

            // With orientation Voor/Achter, Van moves from (1;0;0) to (3;2;0), the opposite corner
            // of the box in X and Y.
            s.VerwerkCelGroepOrientatie(groep, DhStramienPlaatsing.OrientatieEnumType.Voor, DhStramienPlaatsing.OrientatieEnumType.Achter);
            Assert.AreEqual("(3;2;0)", groep.Plaatsing.Van.ToString());

            // The call returns false, yet the group is gone afterwards. Its cells return to "Z=0",
            // which then holds all 6 cells.
            Assert.IsFalse(s.VerwijderCelGroep(groep));
            Assert.IsNull(s.GeefCelGroep("Groep 4"));
            Assert.AreEqual(6, s.GeefGroepCellen(s.GeefCelGroep("Z=0")).Count);
        }

        [TestMethod]
        public void Cellen_StandaardGroepVerwijderenHoudtGroep()
        {
            var s = Raster(new[] { 1000.0, 1000 }, new[] { 1000.0 }, new[] { 1000.0 });
            DhStramienCelGroep z0 = s.GeefCelGroep("Z=0");
            // Removing the default group sends its cells back to the same group, so the group
            // object is kept.
            s.VerwijderCelGroep(z0);
            Assert.AreSame(z0, s.GeefCelGroep("Z=0"), "the cells return to Z=0, so it stays in the list");
            Assert.AreSame(z0, s.Cellen[1][0][0].Groep);
        }

        [TestMethod]
        public void Raster_VoegMatenToeSplitstVerderOp()
        {
            // The X lines sit at 0, 1000, 2000, 2100 and 2200. The point x = 2150 lies in the last
            // span, which is split into 50 + 50 in the returned grid. The grid the method was
            // called on keeps its 5 lines.
            var s = Raster(new[] { 1000.0, 1000, 100, 100 }, new[] { 1000.0 }, new[] { 1000.0 });
            DhStramienObject nieuw = s.VoegMatenToe(new DhGePunten { new DhGePunt(2150, 0, 0) });
            Assert.IsNotNull(nieuw);
            CollectionAssert.AreEqual(new[] { 1000.0, 1000, 100, 50, 50 }, nieuw.MatenX.Select(m => m.Waarde).ToArray());
            Assert.AreEqual(5, s.NX, "the grid's own line count stays");
        }

        [TestMethod]
        public void ConstructieGroep_OppervlakMetGat()
        {
            // On a 3 × 3 floor the centre panel is moved to its own group. The ground-floor group
            // then yields one 3000 × 3000 outline with one hole, 9e6 − 1e6 = 8e6. Being the bottom
            // floor, it lies in one plane seen as the view from below.
            var s = Raster(new[] { 1000.0, 1000, 1000 }, new[] { 1000.0, 1000, 1000 }, new[] { 1000.0 });
            s.ZetConstructieGroep(s.ConstructiesZ[1][1][0], "vide");
            var vloer = s.ConstructieGroepen.First(g => g.Naam == "begane grond");
            DhGeOppervlakken opp = vloer.GeefOppervlakken(s);
            Assert.AreEqual(1, opp.Count);
            Assert.AreEqual(1, opp[0].Gaten.Count);
            Assert.AreEqual(8e6, opp[0].Oppervlakte(), 1);
            Assert.IsTrue(vloer.LigtInEenVlak(s, out SnedeType st, out DhStramienPunt _));
            Assert.AreEqual(SnedeType.OnderAanzicht, st);
        }

        [TestMethod]
        public void Xml_StramienHeenEnTerug()
        {
            // Round trip through an XmlDocument. The reader links each cell and wall to the same
            // group object that appears in the group lists (AreSame), not to a copy, and the cell
            // group's placement is restored.
            var s = Raster(new[] { 3000.0, 4000 }, new[] { 5000.0 }, new[] { 2600.0 });
            s.Naam = "woning";
            s.ZetCelGroep(s.Cellen[1][0][0], "Kamer");
            s.ZetConstructieGroep(s.ConstructiesX[1][0][0], "scheidingswand");
            var doc = new XmlDocument();
            s.XmlWrite(doc);
            var t = new DhStramienObject();
            t.XmlRead(doc);
            Assert.AreEqual("woning", t.Naam);
            Assert.AreEqual(4000, t.MatenX[1].Waarde);
            Assert.AreEqual("Kamer", t.Cellen[1][0][0].Groep.Naam);
            Assert.AreSame(t.GeefCelGroep("Kamer"), t.Cellen[1][0][0].Groep);
            Assert.AreEqual("(1;0;0)", t.GeefCelGroep("Kamer").Plaatsing.Van.ToString());
            Assert.AreSame(t.ConstructieGroepen.Single(g => g.Naam == "scheidingswand"), t.ConstructiesX[1][0][0].Groep);
        }

        [TestMethod]
        public void Model_SchrijvenLezenEnBouwdeelgroepKoppelen()
        {
            // After SchrijfNaarModel, s.DeelObject is enough to rebuild the grid, including spans
            // and names. Every construction then has a BouwObject.
            var s = Raster(new[] { 3000.0, 4000 }, new[] { 5000.0 }, new[] { 2600.0 });
            var model = new DhModel();
            s.SchrijfNaarModel(model);
            var t = new DhStramienObject(s.DeelObject);
            Assert.AreEqual(3, t.NX);
            Assert.AreEqual(4000, t.MatenX[1].Waarde);
            Assert.AreEqual(s.AantalConstructies, t.AlleConstructies.Count(c => c.BouwObject != null));
            Assert.AreEqual("Y-1-0-0", t.ConstructiesY[1][0][0].Naam);

            var voorgevel = t.ConstructieGroepen.Single(g => g.Naam == "voorgevel");
            Guid id = Guid.NewGuid();
            DhStramienDb.KoppelBouwdeelgroep(t, voorgevel, id, null);
            DhBasisGuidLijst lijst = DhStramienDb.GeefBouwdeelgroepen(t, voorgevel, out DhStramienPlaatsingInwendig pl);
            Assert.IsTrue(lijst.Contains(id));
            Assert.AreEqual("(2;0;1)", pl.Tot.ToString());
            DhStramienDb.OntkoppelBouwdeelgroep(t, voorgevel, id);
            Assert.AreEqual(0, DhStramienDb.GeefBouwdeelgroepen(t, voorgevel, out pl).Count);
            Assert.IsNull(pl);

            // Linking on a grid that was never written to a model throws DhException.
            Assert.ThrowsException<DhException>(() => DhStramienDb.KoppelBouwdeelgroep(new DhStramienObject(), voorgevel, id, null));
        }

        [TestMethod]
        public void Model_ParametersZonderWaardeSchrijvenEnLezen()
        {
            var s = Raster(new[] { 3000.0 }, new[] { 5000.0 }, new[] { 2600.0 });
            s.SchrijfNaarModel(new DhModel());
            var par = DhStramienParameters.MaakStandaardParameters();
            // The same set is written twice under one prefix. Reading it back gives three
            // parameters, and LengteX comes back without a value.
            par.SchrijfNaarModel(s.DeelObject, "sub a ");
            par.SchrijfNaarModel(s.DeelObject, "sub a ");
            var terug = new DhStramienParameters();
            terug.LeesUitModel(s.DeelObject, "sub a ");
            Assert.AreEqual(3, terug.Count);
            Assert.IsFalse(terug[DhStramienParameter.StandaardParameterLengteX].HeeftWaarde);
        }

        [TestMethod]
        public void Magazijn_OpslaanOpenenEnVerwijzingen()
        {
            // A fresh folder name per run keeps the store file apart from other runs. The first
            // grid is also used by a building, and the second grid is unused.
            string map = Path.Combine(Path.GetTempPath(), "stramien" + Guid.NewGuid().ToString("N"));
            string bestand = Path.Combine(map, "magazijn.xml");
            var mag = new DhStramienMagazijn(bestand);
            var eerste = Raster(new[] { 3000.0 }, new[] { 5000.0 }, new[] { 2600.0 });
            eerste.Naam = "eerste";
            mag.VoegStramienToe(eerste);
            mag.VoegStramienToe(new DhStramienObject { Naam = "tweede" });
            var woning = new DhGebouw { Naam = "woning" };
            woning.StramienDeelObjecten.Add(eerste);
            mag.VoegGebouwToe(woning);
            mag.OpslaanMagazijn();
            // The document cache is cleared between saving and reopening the store.
            DhDocument.DhDocumentBeheer.VerwijderCache();

            var open = new DhStramienMagazijn(bestand);
            Assert.IsTrue(open.OpenMagazijn().Resultaat);
            var st = open.GeefAlleStramienen();
            CollectionAssert.AreEqual(new[] { "eerste", "tweede" }, st.Select(x => x.Naam).ToArray());
            // After opening, the building refers to the same grid object as the store's list. A
            // grid used by a building may not be deleted, an unused one may, and an unused
            // building may.
            Assert.AreSame(st[0], open.GeefAlleGebouwen().Single().StramienDeelObjecten.Single());
            Assert.IsFalse(open.MagStramienVerwijderdWorden(st[0]));
            Assert.IsTrue(open.MagStramienVerwijderdWorden(st[1]));
            Assert.IsTrue(open.MagGebouwVerwijderdWorden(open.GeefAlleGebouwen()[0]));

            // Opening a file that does not exist reports failure rather than throwing.
            Assert.IsFalse(new DhStramienMagazijn(Path.Combine(map, "niet.xml")).OpenMagazijn().Resultaat);
        }

        [TestMethod]
        public void Plaatsing_InwendigEnUitwendig()
        {
            var s = Raster(new[] { 3000.0, 4000 }, new[] { 5000.0 }, new[] { 2600.0 });
            var sub = new DhStramienObject { NX = 2, NY = 2, NZ = 2 };
            var binnen = new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(1, 0, 0), Tot = new DhStramienPunt(2, 1, 1), Orientatie = DhStramienPlaatsing.OrientatieEnumType.Achter };
            var par = DhStramienParameters.MaakStandaardParameters();
            binnen.VulParametersIn(s, par);
            Assert.AreEqual(4000.0, par[DhStramienParameter.StandaardParameterLengteX].Waarde);
            Assert.IsFalse(par[DhStramienParameter.StandaardParameterLengteX].Wijzigbaar);

            // ToString and MaakUitString round trip, including orientation and fractional
            // coordinates such as 0.5 and 0.25. Van is reset afterwards for the placement steps
            // that follow.
            var terug = (DhStramienPlaatsingInwendig)DhStramienPlaatsing.MaakUitString(binnen.ToString());
            Assert.AreEqual("(2;1;1)", terug.Tot.ToString());
            Assert.AreEqual(DhStramienPlaatsing.OrientatieEnumType.Achter, terug.Orientatie);
            binnen.Van = new DhStramienPunt(0.5, 0, 0.25);
            terug = (DhStramienPlaatsingInwendig)DhStramienPlaatsing.MaakUitString(binnen.ToString());
            Assert.AreEqual(0.5, terug.Van.x);
            Assert.AreEqual(0.25, terug.Van.z);
            binnen.Van = new DhStramienPunt(1, 0, 0);

            // With orientation Achter, the sub-grid's origin lands on the far corner of the box: x
            // = 3000 + 4000 = 7000 and y = 5000. The outer version of the same placement puts it
            // at x = 4000.
            var model = new DhGe3DModel();
            model.Add(new DhGe0DElement(new DhGePunt(0, 0, 0), new DhGeSchaalSet(true)));
            binnen.PlaatsModel(s, sub, par, model);
            DhGePunt p = ((DhGe0DElement)model[0]).Punt;
            Assert.AreEqual(7000, p.x, 1e-6);
            Assert.AreEqual(5000, p.y, 1e-6);

            var buiten = binnen.NaarUitwendig();
            model = new DhGe3DModel();
            model.Add(new DhGe0DElement(new DhGePunt(0, 0, 0), new DhGeSchaalSet(true)));
            buiten.PlaatsModel(s, sub, par, model);
            Assert.AreEqual(4000, ((DhGe0DElement)model[0]).Punt.x, 1e-6, "right of the inner wall, the sub-grid turned back");
        }

        [TestMethod]
        public void Polygoon_RechthoekSegmentenEnXml()
        {
            var s = Raster(new[] { 3000.0, 4000 }, new[] { 5000.0 }, new[] { 2600.0 });
            // Two opposite 2D corners make a rectangle of four corners with area 7000 × 5000 =
            // 35e6. Corners (0,0,0) and (2,1,1) make a vertical face ordered (0,0,0), (2,1,0),
            // (2,1,1), (0,0,1).
            var vloer = new DhStramienPolygoon(new DhStramienLokatie(new DhStramienPunt(0, 0)), new DhStramienLokatie(new DhStramienPunt(2, 1)));
            Assert.AreEqual(4, vloer.Count);
            Assert.AreEqual(35e6, vloer.BerekenPolygoon(s, new DhStramienParameters()).Oppervlakte(), 1);
            var wand = new DhStramienPolygoon(new DhStramienLokatie(new DhStramienPunt(0, 0, 0)), new DhStramienLokatie(new DhStramienPunt(2, 1, 1)));
            Assert.AreEqual("(2;1;0)", wand.Lokaties[1].Punt.ToString());
            Assert.AreEqual("(0;0;1)", wand.Lokaties[3].Punt.ToString());
            Assert.AreEqual("(0;0;0)", wand[3].EindPunt.Punt.ToString(), "the last side closes the outline");

            // A segment along the bottom edge lies on the outline, and one crossing the inside
            // does not. The first side equals the third side of the reversed polygon run
            // backwards.
            Assert.IsTrue(vloer.SegmentOp(new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(0.5, 0)), new DhStramienLokatie(new DhStramienPunt(1.5, 0)))));
            Assert.IsFalse(vloer.SegmentOp(new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(0.5, 0)), new DhStramienLokatie(new DhStramienPunt(0.5, 1)))));
            Assert.IsTrue(vloer[0].IsGelijkOfOmgedraaid(vloer.DraaiOm()[2]));
            Assert.IsFalse(vloer[0].IsGelijkOfOmgedraaid(vloer[1]));
            // The side from 0 to 2 on X overlaps the piece from 1 to 3. A piece from 2 to 3 only
            // touches an end, which does not count as overlap.
            var stuk = new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(1, 0)), new DhStramienLokatie(new DhStramienPunt(3, 0)));
            Assert.IsTrue(vloer[0].ValtSamenMet(stuk));
            Assert.IsFalse(vloer[0].ValtSamenMet(new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(2, 0)), new DhStramienLokatie(new DhStramienPunt(3, 0)))), "touching ends do not overlap");

            // Corner 1 gets a snap method for X. The XML string round trip keeps the four corners,
            // their points and that method's type.
            vloer.ZetMethode(1, 0, new DhStramienMethodeSnap(Guid.NewGuid()));
            var terug = new DhStramienPolygoon();
            var doc = new XmlDocument();
            doc.LoadXml(vloer.XmlWriteString());
            terug.XmlRead(doc);
            Assert.AreEqual(4, terug.Count);
            Assert.AreEqual("(2;1;0)", terug.Lokaties[2].Punt.ToString());
            Assert.IsInstanceOfType(terug.Lokaties[1].MethodeX, typeof(DhStramienMethodeSnap));
        }
    }
}

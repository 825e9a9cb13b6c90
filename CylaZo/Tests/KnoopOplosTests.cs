/*
 * Unit tests that check how corner and T junctions between linear placements are resolved. Each
 * test builds a tiny model, runs one junction routine and compares the resulting global start and
 * end points with hand-computed coordinates. Each test method creates one DhGeGeometrie holding a
 * solid white style and linear definitions whose offset placement spans -25 to 75, then calls a
 * private helper once per case. Each helper empties geom.Model3D, adds fresh placements and runs
 * IFC.OntkoppelSegmenten, DhGeKnoopOplosser.SchilOntmoetingen or IFC.LosResterendeAansluitingenOp.
 * It then asserts x and y of the end points, with the case name in each failure message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaZo.Analyse;
using DhGeometrie;
using DhGeometrieBewerkingen;
using System.Drawing;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CylaZo.Tests
{
    /// <summary>
    /// Each of the three test methods builds its own DhGeGeometrie and shares nothing with the
    /// others, so they can run in any order.
    /// </summary>
    [TestClass]
    public class KnoopOplosTests
    {
        /// <summary>
        /// Splits a single L-shaped polyline into two straight placements, for eight turn
        /// directions, each run plain, mirrored (sp), X-transformed (tr) and both. All expected
        /// values come from the offsets -25 and 75: one leg is cut back short of the elbow and the
        /// other starts past it. For example, "up-left" keeps (0,0)-(0,125), which is 200 minus 75,
        /// and starts the second leg at x = +25.
        /// </summary>
        [TestMethod]
        public void TestOntkoppelSegmenten()
        {
            // Maak geometrie aan
            var geom = new DhGeGeometrie();

            // The offset placement below refers to this style through its ObjectId.
            var function = new DhGeTekenStijl();
            function.VlakStijl.Add(new DhGeVlakMassief(Color.White));
            geom.AfbeeldDefinities.Add(function);

            var def = new DhGe2DLijnvormigeDefinitie("TEST");
            // The asymmetric pair -25 and 75 is where every trim and extension amount in the cases
            // below comes from; each expected coordinate lies 25 or 75 from the elbow.
            def.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, function.ObjectId, new DhGeSchaalSet(true)));
            // The placements in the helper are created with the same string "TEST" that this
            // definition carries.
            geom.ModelDefinities.Add(def);

            // A connection
            TestOntkoppelLAansluiting(geom, "up-left",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(-200, 200, 0), false, false,
                new DhGePunt(), new DhGePunt(0, 125, 0), new DhGePunt(+25, +200, 0), new DhGePunt(-200, 200, 0));
            // Turning the other way swaps the two amounts: the first leg now ends 25 short of the
            // elbow (y = 175) and the second starts 75 past it (x = -75).
            TestOntkoppelLAansluiting(geom, "up-right",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(+200, 200, 0), false, false,
                new DhGePunt(), new DhGePunt(0, 175, 0), new DhGePunt(-075, +200, 0), new DhGePunt(200, 200, 0));
            TestOntkoppelLAansluiting(geom, "left-down",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, -200, 0), false, false,
                new DhGePunt(), new DhGePunt(-125, 0, 0), new DhGePunt(-200, +25, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "left-up",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, +200, 0), false, false,
                new DhGePunt(), new DhGePunt(-175, 0, 0), new DhGePunt(-200, -075, 0), new DhGePunt(-200, 200, 0));
            TestOntkoppelLAansluiting(geom, "down-right",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(+200, -200, 0), false, false,
                new DhGePunt(), new DhGePunt(0, -125, 0), new DhGePunt(-25, -200, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "down-left",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(-200, -200, 0), false, false,
                new DhGePunt(), new DhGePunt(0, -175, 0), new DhGePunt(+75, -200, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "right-up",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, 200, 0), false, false,
                new DhGePunt(), new DhGePunt(125, 0, 0), new DhGePunt(+200, -25, 0), new DhGePunt(200, 200, 0));
            TestOntkoppelLAansluiting(geom, "right-down",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, -200, 0), false, false,
                new DhGePunt(), new DhGePunt(175, 0, 0), new DhGePunt(200, +75, 0), new DhGePunt(+200, -200, 0));

            // SP connection
            TestOntkoppelLAansluiting(geom, "up-left sp",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(-200, 200, 0), true, false,
                new DhGePunt(), new DhGePunt(0, 175, 0), new DhGePunt(+075, +200, 0), new DhGePunt(-200, 200, 0));
            // With Gespiegeld set, -25 and 75 trade sides: "up-right sp" expects a first leg
            // ending at 125 and a second leg starting at x = -25, where plain "up-right" gave 175
            // and -75.
            TestOntkoppelLAansluiting(geom, "up-right sp",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(+200, 200, 0), true, false,
                new DhGePunt(), new DhGePunt(0, 125, 0), new DhGePunt(-025, +200, 0), new DhGePunt(+200, 200, 0));
            TestOntkoppelLAansluiting(geom, "left-down sp",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, -200, 0), true, false,
                new DhGePunt(), new DhGePunt(-175, 0, 0), new DhGePunt(-200, +075, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "left-up sp",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, +200, 0), true, false,
                new DhGePunt(), new DhGePunt(-125, 0, 0), new DhGePunt(-200, -025, 0), new DhGePunt(-200, 200, 0));
            TestOntkoppelLAansluiting(geom, "down-right sp",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(+200, -200, 0), true, false,
                new DhGePunt(), new DhGePunt(0, -175, 0), new DhGePunt(-075, -200, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "down-left sp",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(-200, -200, 0), true, false,
                new DhGePunt(), new DhGePunt(0, -125, 0), new DhGePunt(+025, -200, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "right-up sp",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, 200, 0), true, false,
                new DhGePunt(), new DhGePunt(175, 0, 0), new DhGePunt(+200, -075, 0), new DhGePunt(200, 200, 0));
            TestOntkoppelLAansluiting(geom, "right-down sp",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, -200, 0), true, false,
                new DhGePunt(), new DhGePunt(125, 0, 0), new DhGePunt(200, +025, 0), new DhGePunt(+200, -200, 0));

            // TR connection
            TestOntkoppelLAansluiting(geom, "up-left tr",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(-200, 200, 0), false, true,
                new DhGePunt(), new DhGePunt(0, 125, 0), new DhGePunt(-25, +200, 0), new DhGePunt(200, 200, 0));
            // In the tr cases the X-scale of -1 mirrors the whole result, so each expectation is
            // the plain case of the same name with x negated. "up-right tr" expects (0,175) and
            // (+75,200)-(-200,200), which is plain "up-right" mirrored.
            TestOntkoppelLAansluiting(geom, "up-right tr",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(+200, 200, 0), false, true,
                new DhGePunt(), new DhGePunt(0, 175, 0), new DhGePunt(+75, +200, 0), new DhGePunt(-200, 200, 0));
            // For a horizontal first leg the mirror moves the cut to the positive side: x = 125
            // here against -125 in plain "left-down".
            TestOntkoppelLAansluiting(geom, "left-down tr",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, -200, 0), false, true,
                new DhGePunt(), new DhGePunt(125, 0, 0), new DhGePunt(+200, +25, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "left-up tr",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, 200, 0), false, true,
                new DhGePunt(), new DhGePunt(175, 0, 0), new DhGePunt(200, -075, 0), new DhGePunt(+200, 200, 0));
            TestOntkoppelLAansluiting(geom, "down-right tr",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(+200, -200, 0), false, true,
                new DhGePunt(), new DhGePunt(0, -125, 0), new DhGePunt(+25, -200, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "down-left tr",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(-200, -200, 0), false, true,
                new DhGePunt(), new DhGePunt(0, -175, 0), new DhGePunt(-75, -200, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "right-up tr",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, 200, 0), false, true,
                new DhGePunt(), new DhGePunt(-125, 0, 0), new DhGePunt(-200, -25, 0), new DhGePunt(-200, 200, 0));
            TestOntkoppelLAansluiting(geom, "right-down tr",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, -200, 0), false, true,
                new DhGePunt(), new DhGePunt(-175, 0, 0), new DhGePunt(-200, +75, 0), new DhGePunt(-200, -200, 0));

            // SP-TR connection
            TestOntkoppelLAansluiting(geom, "up-left sp tr",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(-200, 200, 0), true, true,
                new DhGePunt(), new DhGePunt(0, 175, 0), new DhGePunt(-75, +200, 0), new DhGePunt(+200, 200, 0));
            // Mirroring plus the X-scale give the sp case with x negated: "up-right sp tr" expects
            // 125 and +25, against 125 and -25 for "up-right sp".
            TestOntkoppelLAansluiting(geom, "up-right sp tr",
                new DhGePunt(), new DhGePunt(0, 200, 0), new DhGePunt(+200, 200, 0), true, true,
                new DhGePunt(), new DhGePunt(0, 125, 0), new DhGePunt(+25, +200, 0), new DhGePunt(-200, 200, 0));
            TestOntkoppelLAansluiting(geom, "left-down sp tr",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, -200, 0), true, true,
                new DhGePunt(), new DhGePunt(175, 0, 0), new DhGePunt(200, +75, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "left-up sp tr",
                new DhGePunt(), new DhGePunt(-200, 0, 0), new DhGePunt(-200, 200, 0), true, true,
                new DhGePunt(), new DhGePunt(125, 0, 0), new DhGePunt(200, -025, 0), new DhGePunt(+200, 200, 0));
            TestOntkoppelLAansluiting(geom, "down-right sp tr",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(+200, -200, 0), true, true,
                new DhGePunt(), new DhGePunt(0, -175, 0), new DhGePunt(+75, -200, 0), new DhGePunt(-200, -200, 0));
            TestOntkoppelLAansluiting(geom, "down-left sp tr",
                new DhGePunt(), new DhGePunt(0, -200, 0), new DhGePunt(-200, -200, 0), true, true,
                new DhGePunt(), new DhGePunt(0, -125, 0), new DhGePunt(-25, -200, 0), new DhGePunt(+200, -200, 0));
            TestOntkoppelLAansluiting(geom, "right-up sp tr",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, 200, 0), true, true,
                new DhGePunt(), new DhGePunt(-175, 0, 0), new DhGePunt(-200, -075, 0), new DhGePunt(-200, 200, 0));
            TestOntkoppelLAansluiting(geom, "right-down sp tr",
                new DhGePunt(), new DhGePunt(200, 0, 0), new DhGePunt(+200, -200, 0), true, true,
                new DhGePunt(), new DhGePunt(-125, 0, 0), new DhGePunt(-200, +025, 0), new DhGePunt(-200, -200, 0));
        }

        /// <summary>
        /// Builds one polyline start, elleboog, eind, optionally mirrors it and scales it by -1 in
        /// X, and expects OntkoppelSegmenten to leave exactly two entries. Their global polylines
        /// must run resultaat1 to resultaat2 and resultaat3 to resultaat4. Only x and y are
        /// compared; z is not checked.
        /// </summary>
        private void TestOntkoppelLAansluiting(DhGeGeometrie geom, string testName, DhGePunt start, DhGePunt elleboog, DhGePunt eind, bool gespiegeld, bool transformeer, DhGePunt resultaat1, DhGePunt resultaat2, DhGePunt resultaat3, DhGePunt resultaat4)
        {
            // Maak de ene lange lijn aan
            var lijn1 = new DhGe2DLijnvormigePlaatsing("TEST", new DhGePolylijn(new[] { start, elleboog, eind }), new DhGeSchaalSet(true))
            {
                // The sp cases show that this flag swaps which leg gets the 25 and which the 75.
                // HoogteInfo and Laag are set but never asserted.
                Gespiegeld = gespiegeld,
                HoogteInfo = new DhGeHoogteInfo(0, 2600),
                Laag = new DhGeLaag("NLSfB 22")
            };

            // The points are passed untransformed while the asserts read GlobalePolylijn. The
            // transform therefore shows up in the expected values, for example end (-200,200) is
            // expected at (200,200) in "up-left tr".
            if (transformeer)
            {
                var trans = new DhGeTransformatie();
                trans.SchaalX(-1);
                lijn1.Transformeer(trans);
            }
            
            // geom is shared by all cases of one test method; clearing Model3D keeps the line of
            // the previous case out of this run, while the style and definition stay.
            geom.Model3D.Clear();
            geom.Model3D.Add(lijn1);
            var lijn1MetIndex = new DhGeKnoopOplosser.ElementMetIndex(lijn1, 0);

            // Uitvoeren
            var lijnen = new List<DhGeKnoopOplosser.ElementMetIndex>() { lijn1MetIndex };
            // The list is read back after the call, so the test depends on OntkoppelSegmenten
            // putting its result into this same List instance.
            IFC.OntkoppelSegmenten(lijnen, geom);

            // An L of two legs must come back as exactly two entries; a wrong count fails here,
            // before the indexed reads of geg[0] and geg[1] could throw.
            Assert.AreEqual(2, lijnen.Count);

            // The as cast yields null for an entry that is not a DhGe2DLijnvormigePlaatsing, and
            // reading GlobalePolylijn on it would then throw NullReferenceException.
            var geg = lijnen.Select(m => (m.Element as DhGe2DLijnvormigePlaatsing).GlobalePolylijn).ToList();

            // geg[0] must be the leg from the original start point and geg[1] the leg to the
            // original end point, so list order is part of what is tested.
            Assert.AreEqual(resultaat1.x, geg[0].GeefStartPunt().x, testName + ": x-coordinaat startpunt eerste lijn verkeerd");
            Assert.AreEqual(resultaat1.y, geg[0].GeefStartPunt().y, testName + ": y-coordinaat startpunt eerste lijn verkeerd");
            Assert.AreEqual(resultaat2.x, geg[0].GeefEindPunt().x, testName + ": x-coordinaat eindpunt eerste lijn verkeerd");
            Assert.AreEqual(resultaat2.y, geg[0].GeefEindPunt().y, testName + ": y-coordinaat eindpunt eerste lijn verkeerd");
            Assert.AreEqual(resultaat3.x, geg[1].GeefStartPunt().x, testName + ": x-coordinaat startpunt tweede lijn verkeerd");
            Assert.AreEqual(resultaat3.y, geg[1].GeefStartPunt().y, testName + ": y-coordinaat startpunt tweede lijn verkeerd");
            Assert.AreEqual(resultaat4.x, geg[1].GeefEindPunt().x, testName + ": x-coordinaat eindpunt tweede lijn verkeerd");
            Assert.AreEqual(resultaat4.y, geg[1].GeefEindPunt().y, testName + ": y-coordinaat eindpunt tweede lijn verkeerd");
        }

        /// <summary>
        /// T junctions: a long line from (0,0) to (0,400) and a short line meeting it at (0,200),
        /// pointing away from it or towards it. In all 16 cases the long line stays as it was and
        /// only the short line's end at the junction moves off the axis. That end goes to x = 25
        /// when the long line is not mirrored and to x = 75 when it is; the short line's own
        /// Gespiegeld flag never changes the result.
        /// </summary>
        [TestMethod]
        public void TestSchilOntmoetingen()
        {
            // Maak geometrie aan
            var geom = new DhGeGeometrie();

            var function = new DhGeTekenStijl();
            function.VlakStijl.Add(new DhGeVlakMassief(Color.White));
            geom.AfbeeldDefinities.Add(function);

            var def = new DhGe2DLijnvormigeDefinitie("TEST1");
            def.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, function.ObjectId, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(def);

            // A second definition with the same offsets, carrying the name the short placement is
            // created with.
            var def2 = new DhGe2DLijnvormigeDefinitie("TEST2");
            def2.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, function.ObjectId, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(def2);

            // "away": the short line starts at the junction, so its start moves from (0,200) to
            // (25,200) and its far end stays at (200,200).
            TestTAansluiting(geom, "left away",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               false, false, false, new DhGePunt(025, 200, 0), new DhGePunt(200, 200, 0));
            // "towards" reverses the short line, so the same trim now lands on its end point.
            TestTAansluiting(geom, "left towards",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               false, false, false, new DhGePunt(200, 200, 0), new DhGePunt(025, 200, 0));
            // With the long line mirrored the short line stops 75 from the axis instead of 25.
            TestTAansluiting(geom, "left away, long sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               true, false, false, new DhGePunt(075, 200, 0), new DhGePunt(200, 200, 0));
            TestTAansluiting(geom, "left towards, long sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               true, false, false, new DhGePunt(200, 200, 0), new DhGePunt(075, 200, 0));
            // Mirroring only the short line gives the same 25 as the plain case, so only the long
            // line's flag decides the depth.
            TestTAansluiting(geom, "left away, short sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               false, true, false, new DhGePunt(025, 200, 0), new DhGePunt(200, 200, 0));
            TestTAansluiting(geom, "left towards, short sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               false, true, false, new DhGePunt(200, 200, 0), new DhGePunt(025, 200, 0));
            TestTAansluiting(geom, "left away, both sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               true, true, false, new DhGePunt(075, 200, 0), new DhGePunt(200, 200, 0));
            TestTAansluiting(geom, "left towards, both sp",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               true, true, false, new DhGePunt(200, 200, 0), new DhGePunt(075, 200, 0));

            // With the X-scale the short line lies on the negative side and every expected x is
            // negated: -25 plain, -75 when the long line is mirrored.
            TestTAansluiting(geom, "left away tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               false, false, true, new DhGePunt(-025, 200, 0), new DhGePunt(-200, 200, 0));
            TestTAansluiting(geom, "left towards tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               false, false, true, new DhGePunt(-200, 200, 0), new DhGePunt(-025, 200, 0));
            TestTAansluiting(geom, "left away, long sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               true, false, true, new DhGePunt(-075, 200, 0), new DhGePunt(-200, 200, 0));
            TestTAansluiting(geom, "left towards, long sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               true, false, true, new DhGePunt(-200, 200, 0), new DhGePunt(-075, 200, 0));
            TestTAansluiting(geom, "left away, short sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               false, true, true, new DhGePunt(-025, 200, 0), new DhGePunt(-200, 200, 0));
            TestTAansluiting(geom, "left towards, short sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               false, true, true, new DhGePunt(-200, 200, 0), new DhGePunt(-025, 200, 0));
            TestTAansluiting(geom, "left away, both sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(0, 200, 0), new DhGePunt(200, 200, 0),
               true, true, true, new DhGePunt(-075, 200, 0), new DhGePunt(-200, 200, 0));
            TestTAansluiting(geom, "left towards, both sp tr",
               new DhGePunt(), new DhGePunt(0, 400, 0), new DhGePunt(200, 200, 0), new DhGePunt(0, 200, 0),
               true, true, true, new DhGePunt(-200, 200, 0), new DhGePunt(-075, 200, 0));
        }
        /// <summary>
        /// Builds a long and a short two-point line, optionally mirrors each and X-scales both,
        /// runs SchilOntmoetingen and checks the short line against resultaatKortStart and
        /// resultaatKortEind. The long line is checked against its unscaled input points, which
        /// also holds in the tr cases only because it lies on x = 0, where the X-scale leaves it in
        /// place.
        /// </summary>
        private void TestTAansluiting(DhGeGeometrie geom, string testName, DhGePunt startLang, DhGePunt eindLang, DhGePunt startKort, DhGePunt eindKort,
            bool langGespiegeld, bool kortGespiegeld, bool transformeer,
            DhGePunt resultaatKortStart, DhGePunt resultaatKortEind)
        {
            // Maak de ene lange lijn aan
            var lijn1 = new DhGe2DLijnvormigePlaatsing("TEST1", new DhGePolylijn(new[] { startLang, eindLang }), new DhGeSchaalSet(true))
            {
                Gespiegeld = langGespiegeld,
                HoogteInfo = new DhGeHoogteInfo(0, 2600),
                Laag = new DhGeLaag("NLSfB 22")
            };

            // Maak de korte lijn aan
            var lijn2 = new DhGe2DLijnvormigePlaatsing("TEST2", new DhGePolylijn(new[] { startKort, eindKort }), new DhGeSchaalSet(true))
            {
                Gespiegeld = kortGespiegeld,
                HoogteInfo = new DhGeHoogteInfo(0, 2600),
                Laag = new DhGeLaag("NLSfB 22")
            };

            // Both lines get the same transform, so they still form a T and only the side the
            // short line lies on flips.
            if (transformeer)
            {
                var trans = new DhGeTransformatie();
                trans.SchaalX(-1);
                lijn1.Transformeer(trans);
                lijn2.Transformeer(trans);
            }

            // Both lines are added after the clear, so the model holds just the pair under test.
            geom.Model3D.Clear();
            geom.Model3D.Add(lijn1);
            geom.Model3D.Add(lijn2);
            var lijn1MetIndex = new DhGeKnoopOplosser.ElementMetIndex(lijn1, 0);
            var lijn2MetIndex = new DhGeKnoopOplosser.ElementMetIndex(lijn2, 0);

            // Uitvoeren
            var lijnen = new List<DhGeKnoopOplosser.ElementMetIndex>() { lijn1MetIndex, lijn2MetIndex };
            // Unlike the other two routines under test, this one is given only the list and no
            // geometry.
            DhGeKnoopOplosser.SchilOntmoetingen(lijnen);

            // A T junction must neither split nor drop a line, so the count stays at two.
            Assert.AreEqual(2, lijnen.Count);

            // geg[0] is read as the long line and geg[1] as the short one, so the routine must
            // keep the list order.
            var geg = lijnen.Select(m => (m.Element as DhGe2DLijnvormigePlaatsing).GlobalePolylijn).ToList();

            Assert.AreEqual(startLang.x, geg[0].GeefStartPunt().x, testName + ": x-coordinaat startpunt lange lijn verkeerd");
            Assert.AreEqual(startLang.y, geg[0].GeefStartPunt().y, testName + ": y-coordinaat startpunt lange lijn verkeerd");
            Assert.AreEqual(eindLang.x, geg[0].GeefEindPunt().x, testName + ": x-coordinaat eindpunt lange lijn verkeerd");
            Assert.AreEqual(eindLang.y, geg[0].GeefEindPunt().y, testName + ": y-coordinaat eindpunt lange lijn verkeerd");
            Assert.AreEqual(resultaatKortStart.x, geg[1].GeefStartPunt().x, testName + ": x-coordinaat startpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortStart.y, geg[1].GeefStartPunt().y, testName + ": y-coordinaat startpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortEind.x, geg[1].GeefEindPunt().x, testName + ": x-coordinaat eindpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortEind.y, geg[1].GeefEindPunt().y, testName + ": y-coordinaat eindpunt korte lijn verkeerd");
        }

        [TestMethod]
        public void TestOngelijkwaardigeLAansluitingen()
        {
            // Maak geometrie aan
            var geom = new DhGeGeometrie();

            var function = new DhGeTekenStijl();
            function.VlakStijl.Add(new DhGeVlakMassief(Color.White));
            geom.AfbeeldDefinities.Add(function);

            var def = new DhGe2DLijnvormigeDefinitie("TEST1");
            def.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, function.ObjectId, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(def);

            var def2 = new DhGe2DLijnvormigeDefinitie("TEST2");
            def2.Elementen.Add(new DhGe2DOffsetPlaatsing("", -25, 75, function.ObjectId, new DhGeSchaalSet(true)));
            geom.ModelDefinities.Add(def2);

            TestOngelijkwaardigeLAansluiting(geom, "origin to right, origin to up",
               new DhGePunt(), new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0),
               new DhGePunt(-075, 000, 0), new DhGePunt(400, 000, 0), new DhGePunt(000, 075, 0), new DhGePunt(000, 400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "origin to right, up to origin",
               new DhGePunt(), new DhGePunt(400, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 000, 0),
               new DhGePunt(-025, 000, 0), new DhGePunt(400, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 075, 0));
            TestOngelijkwaardigeLAansluiting(geom, "right to origin, origin to up",
              new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0),
              new DhGePunt(400, 000, 0), new DhGePunt(-075, 000, 0), new DhGePunt(000, 025, 0), new DhGePunt(000, 400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "right to origin, up to origin",
              new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 000, 0),
              new DhGePunt(400, 000, 0), new DhGePunt(-025, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 025, 0));

            TestOngelijkwaardigeLAansluiting(geom, "origin to left, origin to up",
               new DhGePunt(), new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0),
               new DhGePunt(025, 000, 0), new DhGePunt(-400, 000, 0), new DhGePunt(000, 025, 0), new DhGePunt(000, 400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "origin to left, up to origin",
               new DhGePunt(), new DhGePunt(-400, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 000, 0),
               new DhGePunt(075, 000, 0), new DhGePunt(-400, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 025, 0));
            TestOngelijkwaardigeLAansluiting(geom, "left to origin, origin to up",
              new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0),
              new DhGePunt(-400, 000, 0), new DhGePunt(025, 000, 0), new DhGePunt(000, 075, 0), new DhGePunt(000, 400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "left to origin, up to origin",
              new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 000, 0),
              new DhGePunt(-400, 000, 0), new DhGePunt(075, 000, 0), new DhGePunt(000, 400, 0), new DhGePunt(000, 075, 0));

            TestOngelijkwaardigeLAansluiting(geom, "origin to right, origin to down",
               new DhGePunt(), new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0),
               new DhGePunt(-025, 000, 0), new DhGePunt(400, 000, 0), new DhGePunt(000, -025, 0), new DhGePunt(000, -400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "origin to right, down to origin",
               new DhGePunt(), new DhGePunt(400, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, 000, 0),
               new DhGePunt(-075, 000, 0), new DhGePunt(400, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, -025, 0));
            TestOngelijkwaardigeLAansluiting(geom, "right to origin, origin to down",
              new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0),
              new DhGePunt(400, 000, 0), new DhGePunt(-025, 000, 0), new DhGePunt(000, -075, 0), new DhGePunt(000, -400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "right to origin, down to origin",
              new DhGePunt(400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, 000, 0),
              new DhGePunt(400, 000, 0), new DhGePunt(-075, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, -075, 0));

            TestOngelijkwaardigeLAansluiting(geom, "origin to left, origin to down",
              new DhGePunt(), new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0),
              new DhGePunt(075, 000, 0), new DhGePunt(-400, 000, 0), new DhGePunt(000, -075, 0), new DhGePunt(000, -400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "origin to left, down to origin",
              new DhGePunt(), new DhGePunt(-400, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, 000, 0),
              new DhGePunt(025, 000, 0), new DhGePunt(-400, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, -075, 0));
            TestOngelijkwaardigeLAansluiting(geom, "left to origin, origin to down",
              new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0),
              new DhGePunt(-400, 000, 0), new DhGePunt(075, 000, 0), new DhGePunt(000, -025, 0), new DhGePunt(000, -400, 0));
            TestOngelijkwaardigeLAansluiting(geom, "left to origin, down to origin",
              new DhGePunt(-400, 000, 0), new DhGePunt(000, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, 000, 0),
              new DhGePunt(-400, 000, 0), new DhGePunt(025, 000, 0), new DhGePunt(000, -400, 0), new DhGePunt(000, -025, 0));
        }

        /// <summary>
        /// No Gespiegeld, HoogteInfo, Laag or transform are set here. The helper builds the
        /// Ontmoeting itself and hands it to LosResterendeAansluitingenOp with an empty node list,
        /// then checks all four end points of both lines.
        /// </summary>
        private void TestOngelijkwaardigeLAansluiting(DhGeGeometrie geom, string testName, DhGePunt startLang, DhGePunt eindLang,
            DhGePunt startKort, DhGePunt eindKort,
            DhGePunt resultaatLangStart, DhGePunt resultaatLangEind,
            DhGePunt resultaatKortStart, DhGePunt resultaatKortEind)
        {
            // Maak de ene lange lijn aan
            var lijn1 = new DhGe2DLijnvormigePlaatsing("TEST1", new DhGePolylijn(startLang, eindLang), new DhGeSchaalSet(true));

            // Maak de korte lijn aan
            var lijn2 = new DhGe2DLijnvormigePlaatsing("TEST2", new DhGePolylijn(startKort, eindKort), new DhGeSchaalSet(true));

            // Clearing first leaves only these two lines in the shared model for the run below.
            geom.Model3D.Clear();
            geom.Model3D.Add(lijn1);
            geom.Model3D.Add(lijn2);
            var lijn1MetIndex = new DhGeKnoopOplosser.ElementMetIndex(lijn1, 0);
            // Here the wrappers get indices 0 and 1, in the order the lines were added to Model3D.
            var lijn2MetIndex = new DhGeKnoopOplosser.ElementMetIndex(lijn2, 1);
            // The four flags record which end points touch the other line, counting a PuntOp
            // result above -1 as a hit. In "origin to right, origin to up" only b1op2start and
            // b2op1start are true, since both lines start at the origin and the ends at 400 touch
            // nothing.
            bool b1op2start = lijn2.GlobalePolylijn.PuntOp(lijn1.GlobalePolylijn.GeefStartPunt()) > -1;
            bool b1op2eind = lijn2.GlobalePolylijn.PuntOp(lijn1.GlobalePolylijn.GeefEindPunt())   > -1;
            bool b2op1start = lijn1.GlobalePolylijn.PuntOp(lijn2.GlobalePolylijn.GeefStartPunt()) > -1;
            bool b2op1eind = lijn1.GlobalePolylijn.PuntOp(lijn2.GlobalePolylijn.GeefEindPunt())   > -1;

            var ontmoeting = new DhGeKnoopOplosser.Ontmoeting(DhGeKnoopOplosser.OntmoetingType.Open, DhGeKnoopOplosser.Oplossing.Los,
                b1op2start, b1op2eind, b2op1start, b2op1eind, 
                lijn1MetIndex, lijn2MetIndex);
            
            // Uitvoeren
            IFC.LosResterendeAansluitingenOp(new List<Analyse.BIMNode>(), new List<DhGeKnoopOplosser.Ontmoeting>() { ontmoeting }, geom);

            // The asserts read the placements through the local variables rather than through a
            // list, so they pass only if the routine changes lijn1 and lijn2 in place.
            Assert.AreEqual(resultaatLangStart.x, lijn1.GlobalePolylijn.GeefStartPunt().x, testName + ": x-coordinaat startpunt lange lijn verkeerd");
            Assert.AreEqual(resultaatLangStart.y, lijn1.GlobalePolylijn.GeefStartPunt().y, testName + ": y-coordinaat startpunt lange lijn verkeerd");
            Assert.AreEqual(resultaatLangEind.x, lijn1.GlobalePolylijn.GeefEindPunt().x, testName + ": x-coordinaat eindpunt lange lijn verkeerd");
            Assert.AreEqual(resultaatLangEind.y, lijn1.GlobalePolylijn.GeefEindPunt().y, testName + ": y-coordinaat eindpunt lange lijn verkeerd");
            Assert.AreEqual(resultaatKortStart.x, lijn2.GlobalePolylijn.GeefStartPunt().x, testName + ": x-coordinaat startpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortStart.y, lijn2.GlobalePolylijn.GeefStartPunt().y, testName + ": y-coordinaat startpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortEind.x, lijn2.GlobalePolylijn.GeefEindPunt().x, testName + ": x-coordinaat eindpunt korte lijn verkeerd");
            Assert.AreEqual(resultaatKortEind.y, lijn2.GlobalePolylijn.GeefEindPunt().y, testName + ": y-coordinaat eindpunt korte lijn verkeerd");
        }
    }
}

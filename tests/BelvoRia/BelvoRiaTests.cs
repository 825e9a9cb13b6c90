/*
 * Exercises BelvoRia through its public calls. ConversieWebGL turns two styled boxes into a JSON
 * fragment and writes the viewer scripts, Belichting computes the sun's position and TerreinCamera
 * walks and aims a camera. The WebGL test builds its model against the converter's own
 * AfbeeldDefinities, because each box carries only the ObjectId of its style. The sun and camera
 * tests compare computed angles and positions with values worked out by hand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BelvoRia;
using DhGeometrie;
using Newtonsoft.Json.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BelvoRiaTests
{
    [TestClass]
    public class BelvoRiaTests
    {
        /// <summary>Two boxes, each with a drawing style of its colour in Definities.</summary>
        internal static List<DhGeElement> TweeBlokken(DhGeDefinities Definities)
        {
            var model = new List<DhGeElement>();
            foreach (var (p, d, kleur) in new[] { (new DhGePunt(0, 0, 0), 1000.0, Color.Orange), (new DhGePunt(1500, 0, 0), 500.0, Color.SteelBlue) })
            {
                var stijl = new DhGeTekenStijl();
                stijl.VlakStijl.Add(new DhGeVlakMassief(kleur));
                stijl.LijnStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)));
                Definities.Add(stijl);
                var blok = new DhGe3DElement(p, new DhGeRichting(d, 0, 0), new DhGeRichting(0, d, 0), new DhGeRichting(0, 0, d));
                blok.StijlObjectId = stijl.ObjectId;
                blok.SchaalSet = new DhGeSchaalSet(true);
                model.Add(blok);
            }
            return model;
        }

        [TestMethod]
        public void WebGLExportMetKopieen()
        {
            var webgl = new ConversieWebGL();
            webgl.Model = TweeBlokken(webgl.AfbeeldDefinities);
            // Two placements: the identity and a copy shifted 3000 along y. bb covers the model
            // alone in the order xmin, xmax, ymin, ymax, zmin, zmax, while bbTrans covers every
            // copy, so its ymax at index 3 is 1000 + 3000 = 4000.
            var kopieen = new List<DhGeTransformatie> { new DhGeTransformatie(), new DhGeTransformatie(new DhGeRichting(0, 3000, 0)) };
            JObject f = JObject.Parse(webgl.Serialiseer("huis1", kopieen));
            Assert.AreEqual("fragment", (string)f["wat"]);
            Assert.AreEqual("huis1", (string)f["ID"]);
            CollectionAssert.AreEqual(new[] { 0.0, 2000, 0, 1000, 0, 1000 }, f["bb"].Select(v => (double)v).ToArray());
            Assert.AreEqual(4000, (double)f["bbTrans"][3]);
            Assert.AreEqual(2, (int)f["transLijst"]["aantal"]);
            // Color.Orange is 255, 165, 0, so this looks for the first box's fill among the colour
            // sources.
            Assert.IsTrue(f["kleurBronnen"].Any(k => (int)k[0] == 255 && (int)k[1] == 165 && (int)k[2] == 0));
            // Six faces per box as triangle pairs, and the edges as one line item.
            Assert.AreEqual(12, f["itemsOpaak"].Count(i => (int)i["type"] == 2));
            Assert.AreEqual(1, f["itemsOpaak"].Count(i => (int)i["type"] == 1));

            // A double quote in the ID must raise FormatException, and with no model at all the
            // result is null.
            Assert.ThrowsException<FormatException>(() => webgl.Serialiseer("huis\"1"));
            webgl.Model = null;
            Assert.IsNull(webgl.Serialiseer("huis1"));
        }

        [TestMethod]
        public void ScriptsVoorDeViewer()
        {
            // A GUID-named folder under the temp path keeps runs apart and is deleted recursively
            // at the end.
            string map = Path.Combine(Path.GetTempPath(), "webgl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            ConversieWebGL.SchrijfScripts(map, ConversieWebGL.Toepassing.Online3DViewerLight);
            StringAssert.Contains(File.ReadAllText(Path.Combine(map, "WebGLViewerLight.min.js")), "function WebGLViewer(");
            StringAssert.Contains(File.ReadAllText(Path.Combine(map, "WebGLQuery.min.js")), "VERSIE = " + ConversieWebGL.Versie);
            StringAssert.Contains(File.ReadAllText(Path.Combine(map, "gl-matrix.min.js")), "glMatrix");
            Assert.ThrowsException<ArgumentException>(() => ConversieWebGL.SchrijfScripts(map, (ConversieWebGL.Toepassing)7));
            Directory.Delete(map, true);
        }

        [TestMethod]
        public void ZonnestandMiddagZomerEnWinter()
        {
            // Amsterdam at true solar noon (11:40 UTC): 90 - 52.4 + 23.4 in June, 90 - 52.4 - 23.4 in December.
            Belichting.BerekenZonnestand(new DateTime(2021, 6, 21, 11, 40, 0, DateTimeKind.Utc), 52.37, 4.9, out double noord, out double hoogte);
            // The expected angle is 90 - 52.4 + 23.4 = 61.0, inside the tolerance of 1. The value
            // in noord must be within 2 of 180, which is due south at noon.
            Assert.AreEqual(61.1, hoogte, 1);
            Assert.AreEqual(180, noord, 2);
            Belichting.BerekenZonnestand(new DateTime(2021, 12, 21, 11, 40, 0, DateTimeKind.Utc), 52.37, 4.9, out noord, out hoogte);
            // In December the expected angle is 90 - 52.4 - 23.4 = 14.2.
            Assert.AreEqual(14.2, hoogte, 1);
        }

        [TestMethod]
        public void ZonnestandBijMiddernachtzon()
        {
            // At 66 N (the highest latitude used) the sun does not set in June.
            Belichting.BerekenZonnestand(new DateTime(2021, 6, 21, 11, 0, 0, DateTimeKind.Utc), 66, 15.6,
                out DateTime op, out DateTime onder, out double noord, out double hoogte);
            // Without a sunset, the span from op to onder comes out as a whole day: 24 hours
            // within 0.1.
            Assert.AreEqual(24, (onder - op).TotalHours, 0.1);
        }

        [TestMethod]
        public void WandelenBinnenDeRestrictie()
        {
            var camera = new TerreinCamera { Positie = new DhGePunt(0, 0, 1700) };
            camera.WandelRestrictie = WandelRestrictie.MobielHorizontaal;
            // The same Wandel call lands on a different axis for each restriction.
            // MobielHorizontaal moves x from 0 to 100 and leaves z at 1700.
            camera.Wandel(1, 0, 1, 100);
            Assert.AreEqual(100, camera.Positie.x, 1e-9);
            Assert.AreEqual(1700, camera.Positie.z, 1e-9);
            camera.WandelRestrictie = WandelRestrictie.MobielVerticaal;
            // MobielVerticaal leaves x at 100 and lifts z from 1700 to 1800.
            camera.Wandel(1, 0, 1, 100);
            Assert.AreEqual(100, camera.Positie.x, 1e-9);
            Assert.AreEqual(1800, camera.Positie.z, 1e-9);
            camera.WandelRestrictie = WandelRestrictie.Immobiel;
            camera.Wandel(1, 1, 1, 100);
            Assert.AreEqual(1800, camera.Positie.z, 1e-9);
        }

        [TestMethod]
        public void KijkrichtingNaarHetModel()
        {
            var camera = new TerreinCamera { Positie = new DhGePunt(0, 0, 0) };
            // The given centre (1000, 1000, 0) is equally far along x and y from the camera at the
            // origin, so the standard view is expected to face 45 degrees with no slope.
            camera.OnDimensiesVeranderd(new DhGeBoundingBox(0, 2000, 1000, 3000, -1000, 1000), new DhGePunt(1000, 1000, 0), 1500, 3000);
            camera.ZetZichtStandaard();
            Assert.AreEqual(45, camera.Richting, 1e-6);
            Assert.AreEqual(0, camera.Helling, 1e-6);
            // The model centre lies straight ahead: on the eye's -z axis.
            float[] m = camera.ModelviewMatrix.Raw;
            // Indexes 2, 6 and 14 form the z row of a column-major 4x4 matrix, so the eye z of the
            // point (x, y, 0) is m[2]x + m[6]y + m[14]. For the centre this must be -sqrt(2) *
            // 1000 = -1414.2, which is its distance straight ahead.
            Assert.AreEqual(-Math.Sqrt(2) * 1000, m[2] * 1000 + m[6] * 1000 + m[14], 1e-2);
        }
    }
}

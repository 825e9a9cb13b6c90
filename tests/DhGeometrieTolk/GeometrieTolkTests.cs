/*
 * Tests the COLLADA and Wavefront readers and the translators that turn their content into solid
 * (brep) or mesh elements with draw styles. Dae, Tetra and Knoop build COLLADA text in memory, and
 * Lees parses it. Box and Volume reduce the resulting coordinates to extents and a signed volume,
 * so the checks compare size, position and winding instead of raw arrays. Error cases check the
 * thrown exception's message, or its inner exception's message when the reader wraps the cause.
 */
using System;
using System.IO;
using System.Linq;
using DhGeometrie;
using DhGeometrieTolk;
using DhGeometrieTolk.COLLADA;
using DhGeometrieTolk.Wavefront;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhGeometrieTolkTests
{
    [TestClass]
    public class GeometrieTolkTests
    {
        [ClassInitialize]
        public static void Start(TestContext c) { DhGeometrie.DhDll.Opstarten(); }

        /// <summary>
        /// A COLLADA document (unit cm) with two tetrahedron geometries a and b (corners at the origin and
        /// on the three axes), a red material and a textured one (hout.png).
        /// </summary>
        static string Dae(string knopen, string as_ = "Z_UP", string versie = "1.4.1", string bieb = "")
        {
            // COLLADA 1.5.0 uses a different namespace, lets the sampler name its image directly
            // and wraps the image file in a ref element; 1.4.1 needs a surface parameter between
            // sampler and image.
            bool v15 = versie == "1.5.0";
            string sampler = v15 ? "<newparam sid='s'><sampler2D><instance_image url='#img'/></sampler2D></newparam>"
                : "<newparam sid='srf'><surface type='2D'><init_from>img</init_from></surface></newparam><newparam sid='s'><sampler2D><source>srf</source></sampler2D></newparam>";
            // Up axis and version are parameters, so the error cases can put invalid values into
            // an otherwise valid document.
            return $"<COLLADA xmlns='http://www.collada.org/{(v15 ? "2008/03" : "2005/11")}/COLLADASchema' version='{versie}'><asset><created>2024-01-01T00:00:00</created>"
                + $"<modified>2024-01-01T00:00:00</modified><unit meter='0.01'/><up_axis>{as_}</up_axis></asset><library_effects>"
                + "<effect id='rood'><profile_COMMON><technique sid='t'><lambert><diffuse><color>1 0 0 1</color></diffuse></lambert></technique></profile_COMMON></effect>"
                + $"<effect id='hout'><profile_COMMON>{sampler}<technique sid='t'><phong><diffuse><texture texture='s' texcoord='UV'/></diffuse></phong></technique></profile_COMMON></effect>"
                + $"</library_effects><library_images><image id='img'>{(v15 ? "<init_from><ref>hout.png</ref></init_from>" : "<init_from>hout.png</init_from>")}</image></library_images>"
                + "<library_materials><material id='m-rood'><instance_effect url='#rood'/></material><material id='m-hout'><instance_effect url='#hout'/></material></library_materials>"
                + $"<library_geometries>{Tetra("a")}{Tetra("b")}</library_geometries>{bieb}<library_visual_scenes><visual_scene id='s'>{knopen}</visual_scene></library_visual_scenes>"
                + "<scene><instance_visual_scene url='#s'/></scene></COLLADA>";
        }

        static string Tetra(string id)
        {
            // Each source holds four XYZ points, 12 floats, with ids prefixed by the geometry id,
            // so geometries a and b never share an id.
            Func<string, string, string> bron = (naam, getallen) => $"<source id='{id}{naam}'><float_array id='{id}{naam}a' count='12'>{getallen}</float_array><technique_common>"
                + $"<accessor source='#{id}{naam}a' count='4' stride='3'><param name='X'/><param name='Y'/><param name='Z'/></accessor></technique_common></source>";
            // Positions are the origin and the unit points on x, y and z. The p list alternates
            // vertex and normal index (offsets 0 and 1), giving triangles 0-2-1, 0-1-3, 0-3-2 and
            // 1-2-3 with normals -z, -y, -x and (1,1,1).
            return $"<geometry id='{id}'><mesh>{bron("p", "0 0 0 1 0 0 0 1 0 0 0 1")}{bron("n", "0 0 -1 0 -1 0 -1 0 0 1 1 1")}<vertices id='{id}v'><input semantic='POSITION' source='#{id}p'/></vertices>"
                + $"<triangles material='m' count='4'><input semantic='VERTEX' source='#{id}v' offset='0'/><input semantic='NORMAL' source='#{id}n' offset='1'/>"
                + "<p>0 0 2 0 1 0 0 1 1 1 3 1 0 2 3 2 2 2 1 3 2 3 3 3</p></triangles></mesh></geometry>";
        }

        /// <summary>
        /// The node binds the geometry's material symbol m to the given material, so the same
        /// geometry can carry a different material on each node.
        /// </summary>
        static string Knoop(string geometrie, string materiaal, string transformaties = "") =>
            $"<node>{transformaties}<instance_geometry url='#{geometrie}'><bind_material><technique_common><instance_material symbol='m' target='#{materiaal}'/>"
            + "</technique_common></bind_material></instance_geometry></node>";

        static COLLADAReader Lees(string dae) => COLLADAReader.Load(new StringReader(dae), true);

        /// <summary>
        /// Minimum and maximum per axis of the solid's corner points, as "x0..x1 y0..y1 z0..z1".
        /// </summary>
        static string Box(DhGeMassiefElement e) => Box(((DhGeBrep)((DhGePrimitivesCollection)e.Vorm)[0]).Vertices);

        /// <summary>
        /// c holds c.Length / 3 points; rounding to 6 decimals hides floating-point noise in the
        /// printed bounds.
        /// </summary>
        static string Box(double[] c) => string.Join(" ", Enumerable.Range(0, 3).Select(k =>
            Enumerable.Range(0, c.Length / 3).Min(i => Math.Round(c[3 * i + k], 6)) + ".." + Enumerable.Range(0, c.Length / 3).Max(i => Math.Round(c[3 * i + k], 6))));

        [TestMethod]
        public void COLLADANaarMassiefElementen()
        {
            var definities = new DhGeDefinities();
            // Geometry a is moved 100 cm along x, and geometry b is scaled by 2.
            var elementen = new DhCOLLADATolk(Lees(Dae(Knoop("a", "m-rood", "<translate>100 0 0</translate>") + Knoop("b", "m-hout", "<scale>2 2 2</scale>"), "Y_UP")))
                .NaarBrepElementen(definities);
            // Y up: the file's x, y, z become y, z, x; 1 cm = 10 mm.
            Assert.AreEqual(2, elementen.Count);
            // The 100 cm shift along the file's x becomes 1000 mm along y, and the unit
            // tetrahedron becomes 10 mm.
            Assert.AreEqual("0..10 1000..1010 0..10", Box(elementen[0]));
            // The 1 cm tetrahedron doubled gives 20 mm on each axis.
            Assert.AreEqual("0..20 0..20 0..20", Box(elementen[1]));
            // Four triangles, each closed by a -1 separator.
            Assert.AreEqual(4, ((DhGeBrep)((DhGePrimitivesCollection)elementen[0].Vorm)[0]).Indices.Count(i => i == -1));
            definities.ZoekStijl(elementen[0].StijlObjectId, out DhGeTekenStijl rood);
            definities.ZoekStijl(elementen[1].StijlObjectId, out DhGeTekenStijl zonderKleur);
            // The red diffuse colour 1 0 0 1 becomes ARGB FF FF 00 00. The textured material has
            // no diffuse colour, so it is expected to be opaque white.
            Assert.AreEqual(unchecked((int)0xFFFF0000), ((DhGeVlakMassief)rood.VlakStijl[0]).KleurMetAlpha.ToArgb());
            Assert.AreEqual(unchecked((int)0xFFFFFFFF), ((DhGeVlakMassief)zonderKleur.VlakStijl[0]).KleurMetAlpha.ToArgb());
        }

        [DataTestMethod]
        [DataRow("1.4.1")]
        [DataRow("1.5.0")]
        public void COLLADANaarMeshElementenMetTextuur(string versie)
        {
            // The path function prefixes "tex/", so the image name appears as "tex/hout.png".
            var elementen = new DhCOLLADATolk(Lees(Dae(Knoop("a", "m-rood") + Knoop("b", "m-hout"), versie: versie))).NaarMeshElementen(pad => "tex/" + pad);
            Assert.AreEqual(2, elementen.Count);
            // Four triangles of three indices each give 12, with no separators in a mesh.
            Assert.AreEqual(12, elementen[1].Mesh.IndicesCount);
            Assert.IsFalse(elementen[0].TekenStijl.VlakStijl.OfType<DhGeVlakTexture>().Any());
            Assert.AreEqual("tex/hout.png", elementen[1].TekenStijl.VlakStijl.OfType<DhGeVlakTexture>().Single().BestandsNaam);
        }

        [TestMethod]
        public void KnoopTransformatiesInDocumentvolgordeEnVanOuderOpKind()
        {
            // rotate acts first, then translate: (1,0,0) -> (0,1,0) -> (10,1,0); the parent lifts by 5.
            string knopen = "<node><translate>0 0 5</translate>" + Knoop("a", "m-rood", "<translate>10 0 0</translate><rotate>0 0 1 90</rotate>") + "</node>";
            var elementen = new DhCOLLADATolk(Lees(Dae(knopen))).NaarBrepElementen(new DhGeDefinities());
            // Rotating by 90° about z sends the tetrahedron to x -1..0, and the shift by 10 moves
            // it to 9..10, which is 90..100 mm. The parent's lift of 5 gives z 50..60.
            Assert.AreEqual("90..100 0..10 50..60", Box(elementen.Single()));
        }

        [TestMethod]
        public void InstanceNodeUitBiebEnKringverwijzing()
        {
            // Library node x shifts its content 3 cm along y; node kring instances itself.
            string bieb = "<library_nodes><node id='x'><translate>0 3 0</translate>" + Knoop("a", "m-rood") + "</node>"
                + "<node id='kring'><instance_node url='#kring'/>" + Knoop("b", "m-rood") + "</node></library_nodes>";
            var elementen = new DhCOLLADATolk(Lees(Dae("<node><instance_node url='#x'/></node>", bieb: bieb))).NaarBrepElementen(new DhGeDefinities());
            // The 3 cm shift in y gives 30..40 mm.
            Assert.AreEqual("0..10 30..40 0..10", Box(elementen.Single()));
            // Instancing kring leads back into kring, so the translator must report a cycle
            // instead of recursing.
            var e = Assert.ThrowsException<Exception>(() => new DhCOLLADATolk(Lees(Dae("<node><instance_node url='#kring'/></node>", bieb: bieb))).NaarBrepElementen(new DhGeDefinities()));
            StringAssert.StartsWith(e.Message, "Kringverwijzing");
        }

        [TestMethod]
        public void OngeldigeCOLLADADocumenten()
        {
            string goed = Dae(Knoop("a", "m-rood"));
            Action<string, string> fout = (dae, oorzaak) =>
                StringAssert.StartsWith(Assert.ThrowsException<Exception>(() => Lees(dae)).InnerException.Message, oorzaak);
            // Three invalid cases follow: an unknown up axis, a missing required element, and an
            // unsupported version.
            fout(goed.Replace("Z_UP", "W_UP"), "Document schema validation has failed.");
            fout(goed.Replace("<created>2024-01-01T00:00:00</created>", ""), "Document schema validation has failed.");
            fout(goed.Replace("version='1.4.1'", "version='1.3'"), "Basic version validation has failed");
            // This document parses, but the scene refers to a missing visual scene id, so the
            // error is thrown unwrapped by NaarBrepElementen.
            var e = Assert.ThrowsException<Exception>(() => new DhCOLLADATolk(Lees(goed.Replace("url='#s'", "url='#t'"))).NaarBrepElementen(new DhGeDefinities()));
            Assert.AreEqual("Actieve scene \"#t\" werd niet gevonden.", e.Message);
        }

        /// <summary>
        /// A box of corners 1 to 8, 2 by 1 by 3, made of six quads in material steen. Four glass
        /// triangles join the top face, at y 1, to an apex at (1,2,1.5).
        /// </summary>
        const string Obj = "mtllib huis.mtl\no huis\nv 0 0 0\nv 2 0 0\nv 2 0 3\nv 0 0 3\nv 0 1 0\nv 2 1 0\nv 2 1 3\nv 0 1 3\nv 1 2 1.5\n"
            + "usemtl steen\nf 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 4 8 5 1\nusemtl glas\nf 5 6 9\nf 6 7 9\nf 7 8 9\nf 8 5 9\n";
        /// <summary>
        /// glas has a colour, a dissolve of 0.5 and a texture map; steen has only a colour.
        /// </summary>
        const string Mtl = "newmtl steen\nKd 0.8 0.2 0.1\nnewmtl glas\nKd 0.2 0.4 1.0\nd 0.5\nmap_Kd glas.png\n";

        [TestMethod]
        public void OBJMetMaterialenNaarElementen()
        {
            OBJReader obj = OBJReader.Load(new StringReader(Obj));
            MTLReader mtl = MTLReader.Load(new StringReader(Mtl));
            var tolk = new DhWavefrontOBJTolk(obj);
            // Material glas is given Guid.Empty as its style and any other material gets the
            // default style; 1000.0 makes one file unit 1000 mm.
            var brep = tolk.NaarBrepElementen(naam => naam == "glas" ? Guid.Empty : tolk.StandaardTekenstijl.ObjectId, 1000.0);
            Assert.AreEqual(2, brep.Count);
            // Y up: the file's x, y, z become y, z, x; the quads are split into two triangles each.
            Assert.AreEqual("0..3000 0..2000 0..1000", Box(brep[0]));
            // Six quads of two triangles each give 12 separators.
            Assert.AreEqual(12, ((DhGeBrep)((DhGePrimitivesCollection)brep[0].Vorm)[0]).Indices.Count(i => i == -1));
            Assert.AreEqual(Guid.Empty, brep[1].StijlObjectId);
            var mesh = tolk.NaarMeshElementen(mtl, pad => "tex/" + pad, 1000.0);
            // The glass pyramid spans the file's y 1..2, which becomes z 1000..2000.
            Assert.AreEqual("0..3000 0..2000 1000..2000", Box(mesh[1].Mesh.GetVertexCoors()));
            // Kd 0.2 0.4 1.0 times 255 gives 0x33, 0x66 and 0xFF, and d 0.5 gives an alpha of
            // 0x80.
            Assert.AreEqual(unchecked((int)0x803366FF), ((DhGeVlakMassief)mesh[1].TekenStijl.VlakStijl[0]).KleurMetAlpha.ToArgb());
            Assert.AreEqual("tex/glas.png", mesh[1].TekenStijl.VlakStijl.OfType<DhGeVlakTexture>().Single().BestandsNaam);
        }

        [TestMethod]
        public void OngeldigeWavefrontBestanden()
        {
            // A coordinate that is not a number fails the whole line.
            var e = Assert.ThrowsException<Exception>(() => OBJReader.Load(new StringReader(Obj.Replace("v 1 2 1.5", "v 1 twee 1.5"))));
            Assert.AreEqual("Ongeldige definitie in regel \"v 1 twee 1.5\".", e.InnerException.Message);
            // A Kd line before any newmtl has no material to apply to.
            e = Assert.ThrowsException<Exception>(() => MTLReader.Load(new StringReader("Kd 1 0 0\n" + Mtl)));
            Assert.AreEqual("Er is geen materiaal actief.", e.InnerException.Message);
            // A second Kd for the last material, glas, counts as a redefinition.
            e = Assert.ThrowsException<Exception>(() => MTLReader.Load(new StringReader(Mtl + "Kd 1 1 1\n")));
            StringAssert.StartsWith(e.InnerException.Message, "Herdefinitie van bestaand commando \"Kd\"");
        }

        [TestMethod]
        public void NormalenVolgenEenOngelijkeSchaling()
        {
            // The slanted face (1,0,0)-(0,1,0)-(0,0,1) has normal (1,1,1); stretched twice along z its normal is (2,2,1)/3.
            var mesh = new DhCOLLADATolk(Lees(Dae(Knoop("a", "m-rood", "<scale>1 1 2</scale>")))).NaarMeshElementen(pad => pad).Single().Mesh;
            // The vertex data is interleaved, so the last vertex's normal starts at its index
            // times Stride plus NormaalOffset.
            int laatste = (mesh.VerticesDataCount - 1) * mesh.Stride + mesh.NormaalOffset;
            // A normal follows the inverse transpose, so (1,1,1) becomes (1,1,0.5); its length is
            // 1.5, which normalises it to (0.667,0.667,0.333).
            CollectionAssert.AreEqual(new[] { 0.666667, 0.666667, 0.333333 }, mesh.VerticesData.Skip(laatste).Take(3).Select(w => Math.Round(w, 6)).ToArray());
        }

        /// <summary>
        /// Signed volume of a closed triangle set; the corners are read in threes, -1 separators skipped.
        /// </summary>
        static double Volume(double[] c, int[] indices)
        {
            // -1 separators are dropped, so each group of three remaining indices is one triangle.
            int[] h = indices.Where(i => i != -1).ToArray();
            double v = 0;
            for (int t = 0; t < h.Length; t += 3)
            {
                // Vertex indices are multiplied by 3 to point at x in the flat coordinate array.
                int a = 3 * h[t], b = 3 * h[t + 1], d = 3 * h[t + 2];
                // The triple product a · (b × d) is six times the signed volume of the tetrahedron
                // from the origin to the triangle; summed over a closed surface, its sign shows
                // whether the facets wind outward or inward.
                v += c[a] * (c[b + 1] * c[d + 2] - c[b + 2] * c[d + 1]) - c[a + 1] * (c[b] * c[d + 2] - c[b + 2] * c[d]) + c[a + 2] * (c[b] * c[d + 1] - c[b + 1] * c[d]);
            }
            return v / 6;
        }

        [TestMethod]
        public void GespiegeldeKnoopHoudtDeDraairichtingVanDeVlakken()
        {
            // A mirrored copy (scale -1 along x) must keep its facets facing outward: the signed volume keeps its sign.
            var tolk = new DhCOLLADATolk(Lees(Dae(Knoop("a", "m-rood") + Knoop("b", "m-rood", "<scale>-1 1 1</scale>"))));
            var brep = tolk.NaarBrepElementen(new DhGeDefinities()).Select(e => (DhGeBrep)((DhGePrimitivesCollection)e.Vorm)[0]).ToList();
            // The mirror reverses orientation, so equal signs mean the translator reversed the
            // winding of brep[1] to compensate.
            Assert.AreEqual(Math.Sign(Volume(brep[0].Vertices, brep[0].Indices)), Math.Sign(Volume(brep[1].Vertices, brep[1].Indices)));
            var mesh = tolk.NaarMeshElementen(pad => pad).Select(e => e.Mesh).ToList();
            // The mesh path must keep the same sign as the brep path.
            Assert.AreEqual(Math.Sign(Volume(mesh[0].GetVertexCoors(), mesh[0].Indices)), Math.Sign(Volume(mesh[1].GetVertexCoors(), mesh[1].Indices)));
        }

        [TestMethod]
        public void OBJVierhoekMetBerekendeTangenten()
        {
            // The quad is split after its tangents are computed; both triangles keep them.
            var obj = OBJReader.Load(new StringReader("v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\nusemtl m\nf 1/1 2/2 3/3 4/4\n"),
                new OBJReader.Opties { BerekenTangenten = true });
            var mesh = obj.Meshes.Single();
            Assert.IsTrue(mesh.HeeftTangent);
            // The quad is split into two triangles, which gives 6 indices.
            Assert.AreEqual(6, mesh.IndicesCount);
        }
    }
}

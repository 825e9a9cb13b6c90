/*
 * Imports a 3D model file and summarises each resulting element. A file whose extension matches
 * the COLLADA extension, in any letter case, is read as COLLADA; any other file is read as
 * Wavefront OBJ together with a material file. Each branch converts the model twice: as solids,
 * whose style is looked up by id in a shared definitions collection, and as meshes, which carry
 * their style themselves. Both kinds are summarised by Vorm, and any exception thrown during the
 * import is caught in Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DhGeometrie;
using DhGeometrieTolk;
using DhGeometrieTolk.COLLADA;
using DhGeometrieTolk.Wavefront;

namespace Examples
{
    /// <summary>
    /// GeometrieTolk MODEL.dae | MODEL.obj [MATERIALEN.mtl] : imports a COLLADA or Wavefront file into the
    /// geometry model, as solids (BRep) and as meshes, and prints per element its style colour (and texture),
    /// number of triangles, bounding box in mm and volume; on an error the messages down to its cause.
    /// </summary>
    public static class GeometrieTolk
    {
        public static void Run(string[] args)
        {
            try { Importeer(args); }
            catch (Exception e)
            {
                // The exception chain is printed from the outermost exception down to its
                // innermost cause.
                for (; e != null; e = e.InnerException)
                    Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        static void Importeer(string[] args)
        {
            DhGeometrie.DhDll.Opstarten();
            var definities = new DhGeDefinities();
            if (Path.GetExtension(args[0]).Equals(COLLADAReader.FileTypeExtension, StringComparison.OrdinalIgnoreCase))
            {
                COLLADAReader reader = COLLADAReader.Load(args[0]);
                Console.WriteLine($"COLLADA {reader.Version}, eenheid {reader.Asset.UnitMeter} m, {reader.Asset.UpAxis}");
                var tolk = new DhCOLLADATolk(reader);
                foreach (DhGeMassiefElement e in tolk.NaarBrepElementen(definities))
                    Console.WriteLine("brep " + Stijl(definities, e.StijlObjectId) + " " + Brep(e));
                foreach (DhMeshElement m in tolk.NaarMeshElementen(pad => "textuur/" + pad))
                    Console.WriteLine("mesh " + Stijl(m.TekenStijl) + " " + Vorm(m.Mesh.GetVertexCoors(), m.Mesh.Indices));
            }
            else
            {
                OBJReader reader = OBJReader.Load(args[0]);
                // Without a second argument, the material file is the OBJ path with the MTL
                // extension.
                MTLReader materialen = MTLReader.Load(args.Length > 1 ? args[1] : Path.ChangeExtension(args[0], MTLReader.FileTypeExtension));
                Console.WriteLine($"OBJ {reader.ModelTitel}: {reader.Meshes.Count} meshes, materialen {string.Join(", ", materialen.MateriaalNaamLijst)}");
                var stijlen = new Dictionary<string, Guid>();
                var tolk = new DhWavefrontOBJTolk(reader);
                // A style is created for a material name only the first time it is asked for, and
                // its id is cached, so solids that share a material share one style in the
                // definitions.
                Func<string, Guid> stijlVan = naam =>
                {
                    if (!stijlen.ContainsKey(naam))
                    {
                        var stijl = new DhGeTekenStijl();
                        stijl.VlakStijl.Add(new DhGeVlakMassief(materialen.GetMateriaal(naam).KleurRGBA, new DhGeSchaalSet(true)));
                        definities.Add(stijl);
                        stijlen[naam] = stijl.ObjectId;
                    }
                    return stijlen[naam];
                };
                foreach (DhGeMassiefElement e in tolk.NaarBrepElementen(stijlVan, 1000.0))
                    Console.WriteLine("brep " + Stijl(definities, e.StijlObjectId) + " " + Brep(e));
                foreach (DhMeshElement m in tolk.NaarMeshElementen(materialen, pad => "textuur/" + pad, 1000.0))
                    Console.WriteLine("mesh " + Stijl(m.TekenStijl) + " " + Vorm(m.Mesh.GetVertexCoors(), m.Mesh.Indices));
            }
        }

        static string Brep(DhGeMassiefElement e)
        {
            // Only the first primitive of the solid's shape is summarised.
            var brep = (DhGeBrep)((DhGePrimitivesCollection)e.Vorm)[0];
            // Negative indices are dropped before the rest are read as triangles.
            return Vorm(brep.Vertices, brep.Indices.Where(i => i >= 0).ToArray());
        }

        static string Stijl(DhGeDefinities definities, Guid id)
        {
            definities.ZoekStijl(id, out DhGeTekenStijl stijl);
            return Stijl(stijl);
        }

        static string Stijl(DhGeTekenStijl stijl)
        {
            // The fill colour of the first solid face style is printed as eight hex digits in ARGB
            // order. First throws if the style has no solid face style.
            var kleur = stijl.VlakStijl.OfType<DhGeVlakMassief>().First().KleurMetAlpha;
            var textuur = stijl.VlakStijl.OfType<DhGeVlakTexture>().FirstOrDefault();
            return $"#{kleur.ToArgb():X8}" + (textuur == null ? "" : " " + textuur.BestandsNaam);
        }

        /// <summary>
        /// Corner indices in threes; the volume is the absolute sum of the signed tetrahedra.
        /// </summary>
        static string Vorm(double[] c, int[] hoeken)
        {
            // Each term is the triple product a·(b×d), which is six times the signed volume of the
            // tetrahedron from the origin to that triangle. The sum is divided by 6e9, turning it
            // into a volume and converting mm³ to m³. A closed cube with 1000 mm sides therefore
            // gives 1 m3.
            double inhoud = 0;
            for (int i = 0; i < hoeken.Length; i += 3)
            {
                int a = 3 * hoeken[i], b = 3 * hoeken[i + 1], d = 3 * hoeken[i + 2];
                inhoud += c[a] * (c[b + 1] * c[d + 2] - c[b + 2] * c[d + 1]) - c[a + 1] * (c[b] * c[d + 2] - c[b + 2] * c[d]) + c[a + 2] * (c[b] * c[d + 1] - c[b + 1] * c[d]);
            }
            // Minimum and maximum are taken per axis k over every vertex in the array, including
            // vertices that no triangle uses.
            Func<int, string> as_ = k => Enumerable.Range(0, c.Length / 3).Min(i => c[3 * i + k]).ToString("0.#", CultureInfo.InvariantCulture) + ".." + Enumerable.Range(0, c.Length / 3).Max(i => c[3 * i + k]).ToString("0.#", CultureInfo.InvariantCulture);
            return $"{hoeken.Length / 3} driehoeken, x {as_(0)} y {as_(1)} z {as_(2)}, inhoud {Math.Abs(inhoud) / 6e9:0.###} m3";
        }
    }
}

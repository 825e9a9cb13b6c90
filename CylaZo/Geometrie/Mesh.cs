using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// A geometry together with the placements to use it at. Merge expands it into one copy per
    /// transformation.
    /// </summary>
    [DebuggerDisplay("{Key}: {Transformaties.Count} transformaties")]
    public class Mesh
    {
        /// <summary>
        /// De unieke key van deze mesh in een GeometrieSchematisatieInfo.Meshes lijst
        /// </summary>
        public string Key { get; set; }

        /// <summary>
		/// De geometrie zelf.
		/// </summary>
		public DhGeGeometrie Geometrie { get; }

        /// <summary>
        /// Kan deze geometrie worden doorgesneden door een grensvlak / werkhoogteniveau / etc.?
        /// </summary>
        public bool KanDoorgesnedenWorden { get; set; }

        /// <summary>
        /// Transformaties die bij het gebruik van deze geometrie moeten worden gebruikt.
        /// Standaard initialisatie met 1 identity transformatie.
        /// </summary>
        public List<DhGeTransformatie> Transformaties { get; set; }

        /// <summary>
        /// Kan deze geometrie worden geselecteerd?
        /// </summary>
        public bool Selecteerbaar { get; }

        public Mesh(string key, DhGeGeometrie geometrie, bool kanDoorgesnedenWorden = true, bool selecteerbaar = false, List<DhGeTransformatie> transformaties = null)
        {
            Key = key;
            Geometrie = geometrie;
            KanDoorgesnedenWorden = kanDoorgesnedenWorden;
            // When no transformations are passed, one identity transformation is used, so Merge
            // yields the geometry once, untransformed.
            Transformaties = transformaties ?? new[] {new DhGeTransformatie()}.ToList();
            Selecteerbaar = selecteerbaar;
        }

        /// <summary>
        /// Maak een mesh met een transformatie geometrie.
        /// </summary>
        public Mesh MapGeometry(Func<DhGeGeometrie, DhGeGeometrie> function)
        {
            // The transformation list is shared with the new mesh, not copied. Changing the list
            // in one mesh affects the other.
            return new Mesh(Key, function(Geometrie), KanDoorgesnedenWorden, Selecteerbaar, Transformaties);
        }

        /// <summary>
        /// Maak een mesh met een transformatie transformaties.
        /// </summary>
        public Mesh MapTransformaties(Func<List<DhGeTransformatie>, List<DhGeTransformatie>> function)
        {
            return new Mesh(Key, Geometrie, KanDoorgesnedenWorden, Selecteerbaar, function(Transformaties));
        }

        /// <summary>
        /// Maak van deze mesh een kopie met een deep copy van de geometrie.
        /// </summary>
        public Mesh Copy()
        {
            return MapGeometry(geom => geom.Copy() as DhGeGeometrie);
        }

        /// <summary>
        /// Geeft een geometrie waarin de all transformaties op de gegeven geometrie zijn toegepast en waarbij de gegeven snedes naar 'lokaal' zijn getransformeerd en hier ook de transformatie op zijn toegepast.
        /// De 2D-geometry wordt beschreven in CoordinaatSysteem.Lokaal en kan met de geometrie worden gemerged.
        /// </summary>
        public DhGeGeometrie Merge()
        {
            // The copy keeps the definitions, parameters and section names, but its 3D content and
            // section content are emptied. They are refilled once for each transformation.
            var result = Geometrie.Copy().As<DhGeGeometrie>();
            result.Model3D.Clear();
            foreach (var snede in result.Snedes)
            {
                snede.Clear();
            }

            foreach (var transformatie in Transformaties)
            {
                var new3DGeo = Geometrie.Model3D.Copy().As<DhGe3DModel>();
                new3DGeo.Transformeer(transformatie);
                result.Model3D.AddRange(new3DGeo);

                foreach (var snede in Geometrie.Snedes)
                {
                    var snedeCopy = snede.Copy().As<DhGe2DModel>();
                    // The section is first brought to its local plane coordinates and then
                    // transformed. Merged 2D content therefore ends up in
                    // CoordinaatSysteem.Lokaal.
                    snedeCopy.Transformeer(transformatie * snede.SnedeVlak.NaarLokaal);
                    // First() relies on the copy having the same section names as the source. It
                    // throws if a name is missing.
                    var lijstElement = result.Snedes.First(s => s.SnedeNaam == snede.SnedeNaam);
                    lijstElement.AddRange(snedeCopy);
                }
            }

            return result;
        }
    }

    public static class MeshExtensions
    {
        /// <summary>
        /// Merge deze meshes tot een enkele geometrie waarin de transformaties op de geometrie zijn toegepast en waarbij de snedes naar 'lokaal' zijn getransformeerd en hier dan ook de transformatie op zijn toegepast.
        /// </summary>
        public static DhGeGeometrie Merge(this List<Mesh> meshes)
        {
            var result = new DhGeGeometrie();
            foreach (var model in meshes.Select(mesh => mesh.Merge()).ToList())
            {
                result.ModelDefinities.Merge(model.ModelDefinities);
                result.AfbeeldDefinities.Merge(model.AfbeeldDefinities);
                // Parameters from every mesh are appended as copies, with no check for duplicates.
                // Two meshes that share a parameter name give two entries.
                result.Parameters.AddRange(model.Parameters.Copy() as DhGeParameters);
                result.Model3D.AddRange(model.Model3D);

                foreach (var snede in model.Snedes)
                {
                    var resultSnede = result.Snedes.FirstOrDefault(s => s.SnedeNaam == snede.SnedeNaam);
                    if (null == resultSnede)
                    {
                        // The first section with a given name is copied, so that later AddRange
                        // calls do not change the mesh result it came from.
                        result.Snedes.Add(snede.Copy() as DhGe2DModel);
                    }
                    else
                    {
                        resultSnede.AddRange(snede);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maak een lijst van meshes op basis van deze meshes met toepassing van de functie op de geometrie.
        /// </summary>
        public static List<Mesh> MapGeometry(this List<Mesh> meshes, Func<DhGeGeometrie, DhGeGeometrie> function)
        {
            return meshes.Select(mesh => mesh.MapGeometry(function)).ToList();
        }

        /// <summary>
        /// Maak een lijst van meshes die deepcopies zijn van de meshes in deze lijst.
        /// </summary>
        public static List<Mesh> Copy(this List<Mesh> meshes)
        {
            // Null entries are kept as null instead of being copied.
            return meshes.Select(mesh => mesh?.Copy()).ToList();
        }
    }
}

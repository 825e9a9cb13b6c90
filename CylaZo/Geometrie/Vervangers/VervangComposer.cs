/*
 * Chains several replacers, feeding the meshes produced by each one into the next, and builds a
 * combined key from their keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Geometrie.Vervangers
{
    public class VervangComposer : GeometrieVervanger
    {
        public VervangComposer(IEnumerable<GeometrieVervanger> vervangers)
        {
            Vervangers = vervangers.ToList();
        }

        /// <summary>
        /// The constructor always overwrites this initial empty list with a copy of its argument.
        /// </summary>
        public List<GeometrieVervanger> Vervangers { get; } = new List<GeometrieVervanger>();

        public override string BepaalKey()
        {
            // Keys are joined in chain order, one per line.
            return string.Join("\r\n", Vervangers.Select(vervanger => vervanger.BepaalKey()));
        }

        public override List<Mesh> Vervang(Mesh mesh)
        {
            // Starts from the input mesh as a one-element list. With no replacers the result is
            // that list unchanged.
            return Vervangers.Aggregate((new[] { mesh }).ToList(), (meshes, vervanger) => PasVervangerToe(meshes, vervanger));
        }

        private static List<Mesh> PasVervangerToe(List<Mesh> meshes, GeometrieVervanger vervanger)
        {
            return meshes.SelectMany(vervanger.Vervang).ToList();
        }
    }
}

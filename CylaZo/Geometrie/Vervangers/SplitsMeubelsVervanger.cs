/*
 * Splits a mesh with GeometrieSplitser so that vormvaste placements with a WUID on certain layers
 * become separate pieces.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DhGeometrie;
using DhGeometrieBewerkingen;
using static DhGeometrieBewerkingen.DhGeExtensies;

namespace CylaZo.Geometrie.Vervangers
{
    public class SplitsMeubelsVervanger : GeometrieVervanger
    {
        public override string BepaalKey()
        {
            return "splits meubels";
        }

        public override List<Mesh> Vervang(Mesh mesh)
        {
            return GeometrieSplitser.Splits(mesh, (elem, info) =>
            {
                // The pattern is not anchored, so any layer name that contains "NLSfb " followed
                // by a digit from 5 to 8 and one more digit qualifies. Every other element returns
                // false.
                if (Regex.IsMatch(elem.Laag.Naam, @"NLSfb [5678]\d"))
                {
                    if (elem is DhGe2DVormvastePlaatsing || elem is DhGe3DVormvastePlaatsing)
                    {
                        return elem.As<DhGeModelPlaatsing>().IsWuidPlaatsing();
                    }
                }

                return false;
            });
        }
    }
}

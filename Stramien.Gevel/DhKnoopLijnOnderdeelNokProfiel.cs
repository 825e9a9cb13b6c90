/*
 * Internal extrusion part with item name "profiel"; all of its extrusion behaviour comes unchanged
 * from DhKnoopLijnOnderdeelExtrusie.
 */
using DhObject;
using DhGeometrie;
using LorsaLin;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    class DhKnoopLijnOnderdeelNokProfiel : DhKnoopLijnOnderdeelExtrusie
    {
        public const string OpbouwItemNaam = "profiel";
        public DhKnoopLijnOnderdeelNokProfiel(DhInstantie instantie)
            : base(instantie)
        {
        }
    }
}

using DhGeometrie;

namespace DhDaken
{
    public partial class DhZonnePanelen
    {
        /// <summary>
        /// De plek van het paneel op het frame: het eerste invoegpunt van de geometrie van de onderconstructie,
        /// zonder invoegpunt de oorsprong.
        /// </summary>
        private static DhGePunt GeefPositieUitOnderconstructieGeom(DhGeGeometrie onderconstructie)
        {
            DhGePunten punten = onderconstructie.GeefGlobaleInvoegPunten();
            return punten.Count > 0 ? punten[0] : new DhGePunt();
        }
    }
}

using System;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Gaten (openingen) in schillen: het CAD-gat "SOLRADEX--GAT", een omgezet gat ("Conversie van gat ...": een rekbare
    /// plaatsing van zijn punt tot zijn eerste controlepunt, hoog als zijn hoogte-info, zoals de uittrekstaat het uitzaagt)
    /// en de gatdefinitie (<see cref="DhGeCadCode.GatDefinitieCode"/>).
    /// </summary>
    public static partial class DhGeKnoopOplosser
    {
        private const string ConversieCode = "Conversie van gat ";

        private static bool IsGatCode(string code) => string.Equals(code, DhGeCadCode.GatDefinitieCode, StringComparison.OrdinalIgnoreCase);

        public static bool IsGat(DhGeModelPlaatsing plaatsing)
        {
            return plaatsing.Code == "SOLRADEX--GAT" || (plaatsing.Code?.StartsWith(ConversieCode.Trim()) ?? false) || IsGatCode(plaatsing.Code);
        }

        public static bool IsSchil(DhGeModelPlaatsing plaatsing) => plaatsing.Code != null && DhGeExtensies.IsSchilCode(plaatsing.Code);

        public static bool IsGatMetInvoegpunten(DhGe2DObleroParametrischePlaatsing gat)
        {
            return gat.ZoekModelDefinitie()?.Elementen.OfType<DhGeInvoegPunt>().Any() ?? false;
        }

        /// <summary>
        /// Het gat als rekbare plaatsing van zijn eerste tot zijn laatste invoegpunt; null met minder dan twee invoegpunten.
        /// </summary>
        public static DhGe2DObleroParametrischePlaatsing ConverteerGatMetInvoegpunten(DhGe2DObleroParametrischePlaatsing gat)
        {
            var punten = gat.GeefInvoegPunten(gat.ZoekModelDefinitie());
            if (punten.Count < 2) return null;
            return MaakGat(ConversieCode + gat.Code, punten[0], punten[punten.Count - 1], gat);
        }

        /// <summary>
        /// Zet elke gatdefinitie in het model (ook binnen plaatsingen) om in een rekbaar gat langs de onderkant van zijn omtrek.
        /// </summary>
        public static void ConverteerDhGatDefinities(DhGe3DModel invoer, DhGe3DModel uitvoer)
        {
            var gatVlakken = new DhGe3DModel(DhGe3DModelType.ModelType3D) { Parent = invoer.Parent };
            invoer.PlaatsAfhankelijkeElementenPartieel(gatVlakken, (elem, plaatsing) => elem is DhGe2DVlakvormigePlaatsing vlak && IsGatCode(vlak.Code));
            foreach (var vlak in gatVlakken.OfType<DhGe2DVlakvormigePlaatsing>())
            {
                var omtrek = vlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(vlak.Oppervlak.Buitenkant);
                omtrek.Transformeer(vlak.NaarGlobaal);
                var box = omtrek.BoundingBox;
                var gat = MaakGat(ConversieCode + DhGeCadCode.GatDefinitieCode, new DhGePunt(box.XMin, box.YMin, box.ZMin), new DhGePunt(box.XMax, box.YMax, box.ZMin), vlak);
                gat.HoogteInfo = new DhGeHoogteInfo(0, Math.Max(box.ZMax - box.ZMin, vlak.HoogteInfo?.ElementHoogte ?? 0));
                uitvoer.Add(gat);
            }
        }

        private static DhGe2DObleroParametrischePlaatsing MaakGat(string code, DhGePunt begin, DhGePunt eind, DhGeModelPlaatsing bron)
        {
            var gat = new DhGe2DObleroParametrischePlaatsing(code, new DhGeTransformatie(begin), new DhGePunten { eind }, new DhGeSchaalSet(true));
            gat.Laag = bron.Laag;
            gat.HoogteInfo = bron.HoogteInfo == null ? new DhGeHoogteInfo() : new DhGeHoogteInfo(bron.HoogteInfo);
            return gat;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Lost de knoop op tussen de schillagen van twee wanden: elke laag wordt als lijn in het grondvlak bekeken
    /// en ter hoogte van het snijpunt met de overeenkomende laag van de andere wand afgeknipt.
    /// </summary>
    public static class DhGeKnoopOplosser2punt0
    {
        /// <summary>
        /// Hart: de lagen lopen tot het snijpunt van hun lijnen; de andere soorten stoppen een halve laagdikte
        /// van de andere wand eerder, tegen de zijkant van die laag.
        /// </summary>
        public enum OntmoetingType { Hart, HartIlvBuitenschil, OT_BINNEN, Zijkant_Spouw }

        public class Ontmoeting
        {
            public Ontmoeting(OntmoetingType type, ElementMetIndex schil1, ElementMetIndex schil2, double totaleDikte)
            {
                Type = type;
                Schil1 = schil1;
                Schil2 = schil2;
                TotaleDikte = totaleDikte;
            }

            public OntmoetingType Type { get; }
            public ElementMetIndex Schil1 { get; }
            public ElementMetIndex Schil2 { get; }
            public double TotaleDikte { get; }
        }

        public class ElementMetIndex
        {
            public ElementMetIndex(DhGeElement element, int index, DhGeGeometrie geometrie)
            {
                Element = element;
                Index = index;
                Geometrie = geometrie;
            }

            public DhGeElement Element { get; }
            public int Index { get; }
            public DhGeGeometrie Geometrie { get; }
            /// <summary>Het afgeknipte element dat het oorspronkelijke vervangt; null zolang er niets is afgeknipt.</summary>
            public DhGe2DVlakvormigePlaatsing mas;

            public DhGePolylijn Polylijn;
            public string Code;
            public DhGeObjectId MateriaalId;
            public double SchilDikte;
            public double Positie;
            public bool WSW;
            public bool BinnenWand;
            public bool Buitenblad;
            public double Spouwdikte;
            public bool AlternatieveMaterialisatie;
            public DhGeRichting BuitenZijde;
            public bool Afwerking;
            public double CorrectieHoogte;
            public double PlaatsingsHoogte;

            /// <summary>
            /// Knipt het vlak van deze laag af met een verticaal vlak door het knooppunt, loodrecht op de laaglijn,
            /// en houdt het deel aan de kant van de laag die van het knooppunt af ligt.
            /// </summary>
            public void VerwerkAfgeknipteWandTweePuntNul(ElementMetIndex andere, Ontmoeting ontmoeting, DhGePunt punt, DhGePolylijn schilLijn, DhGeTransformatie transformatie)
            {
                DhGe2DVlakvormigePlaatsing plaatsing = (mas ?? Element) as DhGe2DVlakvormigePlaatsing;
                if (plaatsing == null || Polylijn == null || Polylijn.Count == 0) return;
                DhGePunt begin = Polylijn.GeefStartPunt(), eind = Polylijn.GeefEindPunt();
                DhGePunt knoop = new DhGePunt(punt.x, punt.y, 0);
                DhGePunt ver = Afstand2D(begin, knoop) > Afstand2D(eind, knoop) ? begin : eind;
                DhGeRichting naarLaag = new DhGeRichting(ver.x - knoop.x, ver.y - knoop.y, 0);
                if (naarLaag.Lengte() < DhGePunt.PuntTolerantie) return;
                naarLaag.Normaliseer();
                double terug = ontmoeting.Type == OntmoetingType.Hart ? 0 : andere.SchilDikte / 2;
                DhGePunt kap = new DhGePunt(knoop.x + naarLaag.x * terug, knoop.y + naarLaag.y * terug, 0);
                DhGeOppervlakken stukken = plaatsing.GlobaalOppervlak.KapAf(new DhGeBasisVlakPlat(naarLaag, kap));
                if (stukken.Count == 0) return;
                DhGeOppervlak grootste = stukken.OrderByDescending(s => s.BoundingBox.Lengte + s.BoundingBox.Hoogte + s.BoundingBox.Diepte).First();
                mas = new DhGe2DVlakvormigePlaatsing(plaatsing.Code, grootste, plaatsing.SchaalSet);
                mas.HoogteInfo = plaatsing.HoogteInfo;
            }

            /// <summary>
            /// Het punt in de hoek tussen de twee lijnen: vanuit het snijpunt afstand1 langs de eerste en afstand2
            /// langs de tweede lijn, elk in de richting waarin die lijn van het snijpunt af loopt.
            /// </summary>
            public static void GeefBinnenPunt(DhGePolylijn lijn1, DhGePolylijn lijn2, DhGePunt snijpunt, double afstand1, double afstand2, ref DhGePunt binnenPunt)
            {
                DhGeRichting r1 = WegVan(lijn1, snijpunt), r2 = WegVan(lijn2, snijpunt);
                binnenPunt = new DhGePunt(snijpunt.x + r1.x * afstand1 + r2.x * afstand2, snijpunt.y + r1.y * afstand1 + r2.y * afstand2, snijpunt.z);
            }

            private static DhGeRichting WegVan(DhGePolylijn lijn, DhGePunt punt)
            {
                DhGePunt ver = Afstand2D(lijn.GeefStartPunt(), punt) > Afstand2D(lijn.GeefEindPunt(), punt) ? lijn.GeefStartPunt() : lijn.GeefEindPunt();
                DhGeRichting r = new DhGeRichting(ver.x - punt.x, ver.y - punt.y, 0);
                if (r.Lengte() > DhGePunt.PuntTolerantie) r.Normaliseer();
                return r;
            }
        }

        private static double Afstand2D(DhGePunt a, DhGePunt b)
        {
            return Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        /// <summary>
        /// De snijpunten in het grondvlak (z 0) van de segmenten van de twee lijnen; met verlengd ook waar de
        /// verlengde segmenten elkaar snijden.
        /// </summary>
        public static List<DhGePunt> SnijPunten(DhGePolylijn lijn1, DhGePolylijn lijn2, bool verlengd)
        {
            List<DhGePunt> punten = new List<DhGePunt>();
            if (lijn1 == null || lijn2 == null) return punten;
            foreach (DhGeSegment s1 in lijn1.Segmenten)
                foreach (DhGeSegment s2 in lijn2.Segmenten)
                {
                    DhGePunt a = s1.BeginPunt, r = s1.EindPunt - a, b = s2.BeginPunt, s = s2.EindPunt - b;
                    double noemer = r.x * s.y - r.y * s.x;
                    if (Math.Abs(noemer) < DhGePunt.PuntTolerantie) continue;
                    double t = ((b.x - a.x) * s.y - (b.y - a.y) * s.x) / noemer;
                    double u = ((b.x - a.x) * r.y - (b.y - a.y) * r.x) / noemer;
                    if (!verlengd && (t < 0 || t > 1 || u < 0 || u > 1)) continue;
                    DhGePunt p = new DhGePunt(a.x + t * r.x, a.y + t * r.y, 0);
                    if (!punten.Contains(p)) punten.Add(p);
                }
            return punten;
        }

        public static List<DhGePunt> SnijPunten(ElementMetIndex schil1, ElementMetIndex schil2, bool verlengd)
        {
            return SnijPunten(schil1.Polylijn, schil2.Polylijn, verlengd);
        }

        /// <summary>
        /// De ontmoeting van twee lagen; null als een van beide geen lijn heeft of de lijnen elkaar niet snijden.
        /// </summary>
        public static Ontmoeting MaakSchilOntmoeting(ElementMetIndex schil1, ElementMetIndex schil2, OntmoetingType type, double totaleDikte)
        {
            if (SnijPunten(schil1, schil2, true).Count == 0) return null;
            return new Ontmoeting(type, schil1, schil2, totaleDikte);
        }
    }
}

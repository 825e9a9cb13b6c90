using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// De profielen van een lijnvormig object: per element van het model de polygoon van zijn doorsnede in zijn eigen
        /// vlak (een extrusie: de rand van zijn basis; een vlak: de buitenrand), of alleen het gegeven
        /// oppervlak, met de schalen waarin het element te zien is. De profielen worden samen gecentreerd (midden van hun
        /// omhullende in de oorsprong), in X gespiegeld, over de hoek (graden) om Z gedraaid en in X verplaatst.
        /// Zonder profiel volgt een uitzondering (de aanroeper probeert dan een ander model).
        /// </summary>
        public Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> GeefProfielPolygonen(DhGe3DModel model, DhGePolygoon oppervlak,
            bool centreren, bool spiegelen, double x_verplaatsing, double rotatie)
        {
            var profielen = new List<KeyValuePair<DhGeElement, DhGePolygoon>>();
            if (oppervlak != null)
                profielen.Add(new KeyValuePair<DhGeElement, DhGePolygoon>(null, oppervlak.Copy() as DhGePolygoon));
            else if (model != null)
                foreach (DhGeElement e in model)
                {
                    DhGePolygoon p = GeefProfiel(e);
                    if (p != null && p.Count > 2)
                        profielen.Add(new KeyValuePair<DhGeElement, DhGePolygoon>(e, p));
                }
            if (profielen.Count == 0)
                throw new InvalidOperationException("Het model heeft geen profiel.");

            var stappen = new List<DhGeTransformatie>();
            if (centreren)
            {
                var punten = profielen.SelectMany(p => p.Value.Cast<DhGeSegment>()).Select(s => s.BeginPunt).ToList();
                var midden = new DhGePunt(-(punten.Min(p => p.x) + punten.Max(p => p.x)) / 2, -(punten.Min(p => p.y) + punten.Max(p => p.y)) / 2, 0);
                stappen.Add(Stap(t => t.Verplaats(midden)));
            }
            if (spiegelen)
                stappen.Add(Stap(t => t.Spiegel(new DhGeRichting(1, 0, 0))));
            if (rotatie != 0)
                stappen.Add(Stap(t => t.RoteerZ(rotatie * Math.PI / 180)));
            if (x_verplaatsing != 0)
                stappen.Add(Stap(t => t.Verplaats(new DhGePunt(x_verplaatsing, 0, 0))));

            var resultaat = new Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen>();
            foreach (var profiel in profielen)
            {
                foreach (DhGeTransformatie t in stappen)
                    profiel.Value.Transformeer(t);
                var sleutel = new KeyValuePair<DhGeElement, DhGeSchaalSet>(profiel.Key, profiel.Key?.SchaalSet ?? new DhGeSchaalSet(true));
                if (!resultaat.TryGetValue(sleutel, out DhGePolygonen lijst))
                    resultaat[sleutel] = lijst = new DhGePolygonen();
                lijst.Add(profiel.Value);
            }
            return resultaat;
        }

        /// <summary> De profielen zonder verschuiving; breedteAlsLengte draait ze een kwartslag (de breedte langs de lengte). </summary>
        public Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> GeefProfielPolygonen(DhGe3DModel model, DhGePolygoon oppervlak,
            bool breedteAlsLengte, bool is2DFormNa2019) =>
            GeefProfielPolygonen(model, oppervlak, false, false, 0, breedteAlsLengte ? 90 : 0);

        /// <summary>
        /// Verdikt de lijnvormige plaatsingen van het model die in een van de drie schalen te zien zijn tot vlakvormige
        /// (DhGeometrie.VerdikLijnvormigePlaatsing), zodat ze als vlak naar Revit gaan.
        /// </summary>
        public static void VerdikMe(DhGeGeometrie geometrie, int coarseSchaal, int mediumSchaal, int fineSchaal)
        {
            var bewerker = new global::DhGeometrie.DhGeometrie();
            for (int i = 0; i < geometrie.Model3D.Count; i++)
            {
                if (!(geometrie.Model3D[i] is DhGe2DLijnvormigePlaatsing lijn))
                    continue;
                var set = lijn.SchaalSet;
                if (set != null && !set[coarseSchaal] && !set[mediumSchaal] && !set[fineSchaal])
                    continue;
                DhGe2DVlakvormigePlaatsing vlak = bewerker.VerdikLijnvormigePlaatsing(geometrie, lijn);
                if (vlak != null)
                    geometrie.Model3D[i] = vlak;
            }
        }

        static DhGeTransformatie Stap(Action<DhGeTransformatie> maak)
        {
            var t = new DhGeTransformatie();
            maak(t);
            return t;
        }

        static DhGePolygoon GeefProfiel(DhGeElement e)
        {
            if (e is DhGe3DExtrusie ex)
                return ex.Basis?.Buitenkant?.Copy() as DhGePolygoon;
            if (e is DhGe2DElement vlak)
                return vlak.Oppervlak?.Buitenkant?.Copy() as DhGePolygoon;
            return null;
        }
    }
}

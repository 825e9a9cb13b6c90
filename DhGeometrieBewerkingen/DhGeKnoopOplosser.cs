using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Lost de knopen tussen wanden (lijnvormige plaatsingen) op. Twee gelijkwaardige wanden die in een hoek
    /// op elkaar aansluiten (zelfde definitie, hoogte, spiegeling en laag) worden één plaatsing met één
    /// polylijn; een wand die daarvoor omgedraaid wordt, verschuift zo dat zijn band op dezelfde plek blijft.
    /// </summary>
    public static partial class DhGeKnoopOplosser
    {
        /// <param name="Geometrie">De geometrie met de wanden in Model3D.</param>
        /// <param name="Kopie">Werk op een kopie; anders wordt Geometrie zelf aangepast.</param>
        /// <param name="LAansluitingen">Voeg gelijkwaardige hoekaansluitingen samen.</param>
        /// <param name="ZelfdeLaag">Voeg alleen wanden op dezelfde laag samen.</param>
        /// <param name="TAansluitingen">T-aansluitingen (ongelijkwaardig) worden hier niet opgelost.</param>
        /// <returns>De geometrie met de opgeloste knopen.</returns>
        public static DhGeGeometrie LosKnopenOp(DhGeGeometrie Geometrie, bool Kopie, bool LAansluitingen, bool ZelfdeLaag, bool TAansluitingen)
        {
            DhGeGeometrie Resultaat = Kopie ? Geometrie.Copy() as DhGeGeometrie : Geometrie;
            if (!LAansluitingen)
                return Resultaat;
            List<DhGe2DLijnvormigePlaatsing> Wanden = Resultaat.Model3D.OfType<DhGe2DLijnvormigePlaatsing>().ToList();
            bool Samengevoegd = true;
            while (Samengevoegd)
            {
                Samengevoegd = false;
                foreach (var Paar in from i in Enumerable.Range(0, Wanden.Count)
                                     from j in Enumerable.Range(i + 1, Wanden.Count - i - 1)
                                     select new { Wand1 = Wanden[i], Wand2 = Wanden[j] })
                {
                    if (Paar.Wand1.Gespiegeld != Paar.Wand2.Gespiegeld ||
                        (ZelfdeLaag && Paar.Wand1.Laag?.Naam != Paar.Wand2.Laag?.Naam) ||
                        DhGeElementRelatieLijnAansluitingGelijkwaardig.Detecteer(Paar.Wand1, Paar.Wand2, Resultaat) == null ||
                        !VoegSamen(Paar.Wand1, Paar.Wand2, Resultaat))
                        continue;
                    Resultaat.Model3D.Remove(Paar.Wand2);
                    Wanden.Remove(Paar.Wand2);
                    Samengevoegd = true;
                    break;
                }
            }
            return Resultaat;
        }

        /// <summary>
        /// Zet de polylijn van Wand2 achter die van Wand1 (in Wand1); false als de lijnen niet in een hoek samenkomen.
        /// </summary>
        private static bool VoegSamen(DhGe2DLijnvormigePlaatsing Wand1, DhGe2DLijnvormigePlaatsing Wand2, DhGeGeometrie Container)
        {
            DhGePolylijn Lijn1 = Wand1.GlobalePolylijn.Copy() as DhGePolylijn;
            DhGePolylijn Lijn2 = Wand2.GlobalePolylijn.Copy() as DhGePolylijn;
            double Schuif = BandMidden(Wand1, Container);
            if (Lijn1.GeefStartPunt().Equals(Lijn2.GeefStartPunt()))
                Lijn1 = Omgedraaid(Lijn1, Schuif);
            else if (Lijn1.GeefStartPunt().Equals(Lijn2.GeefEindPunt()))
            {
                DhGePolylijn Hulp = Lijn1;
                Lijn1 = Lijn2;
                Lijn2 = Hulp;
            }
            else if (Lijn1.GeefEindPunt().Equals(Lijn2.GeefEindPunt()))
                Lijn2 = Omgedraaid(Lijn2, Schuif);

            List<DhGeSegment> Segmenten1 = Lijn1.Segmenten;
            List<DhGeSegment> Segmenten2 = Lijn2.Segmenten;
            DhGePunt Hoek = SnijpuntInVlak(Segmenten1.Last(), Segmenten2.First());
            if (Hoek == null)
                return false;
            Segmenten1.Last().EindPunt = Hoek;
            Segmenten2.First().BeginPunt = Hoek;
            DhGePolylijn Samen = new DhGePolylijn();
            foreach (DhGeSegment Segment in Segmenten1.Concat(Segmenten2))
                Samen.Add(Segment);
            Wand1.GlobalePolylijn = Samen;
            return true;
        }

        /// <summary>
        /// Het midden van de band van de wand maal twee (van + tot offset); gespiegeld aan de andere kant.
        /// </summary>
        private static double BandMidden(DhGe2DLijnvormigePlaatsing Wand, DhGeGeometrie Container)
        {
            var Offsets = (Container.ModelDefinities[Wand.Code] as DhGe2DLijnvormigeDefinitie).Elementen.AsEnumerable()
                .OfType<DhGe2DOffsetPlaatsing>().SelectMany(O => new[] { O.VanOffset, O.TotOffset }).ToList();
            double Som = Offsets.Any() ? Offsets.Min() + Offsets.Max() : 0;
            return Wand.Gespiegeld ? -Som : Som;
        }

        /// <summary>
        /// De lijn andersom, verschoven over Schuif naar links van de oorspronkelijke richting, zodat de band
        /// (offsets links van de richting) op zijn plek blijft.
        /// </summary>
        private static DhGePolylijn Omgedraaid(DhGePolylijn Lijn, double Schuif)
        {
            Lijn.DraaiOm();
            return Schuif == 0 ? Lijn : Lijn.MaakOffset(DhGeRichting.ZAs(), -Schuif);
        }

        /// <summary>
        /// Het snijpunt in het xy-vlak van de oneindig verlengde segmenten; null als ze evenwijdig lopen en elkaar niet raken.
        /// </summary>
        private static DhGePunt SnijpuntInVlak(DhGeSegment Segment1, DhGeSegment Segment2)
        {
            if (Segment1.EindPunt.Equals(Segment2.BeginPunt))
                return Segment1.EindPunt;
            DhGePunt A = Segment1.BeginPunt, R = Segment1.EindPunt - A;
            DhGePunt B = Segment2.BeginPunt, S = Segment2.EindPunt - B;
            double Noemer = R.x * S.y - R.y * S.x;
            if (Math.Abs(Noemer) < DhGePunt.PuntTolerantie)
                return null;
            double T = ((B.x - A.x) * S.y - (B.y - A.y) * S.x) / Noemer;
            return new DhGePunt(A.x + T * R.x, A.y + T * R.y, A.z);
        }
    }
}

using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Herkent en verwerkt elementen die aan elkaar geschakeld moeten worden maar geen pure hoeken zijn. Voorbeelden
    /// zijn dakgoten en aansluitende wanden die met hetzelfde ontwerp moeten worden uitgevoerd.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGeElementRelatieLijnAansluitingVerenigend : DhGeElementRelatie
    {
        /// <summary>
        /// De punten waarop de verenigingen gemaakt moeten worden
        /// </summary>
        private DhGePunten mVerenigingsPunten;

        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeElementRelatieLijnAansluitingVerenigend()
        {
            // The union points are filled in only by Detecteer.
            mVerenigingsPunten = null;
        }
        /// <summary>
        /// Hulpconstructor
        /// </summary>
        public DhGeElementRelatieLijnAansluitingVerenigend(
            DhGeElement _Element1,
            DhGeElement _Element2
        ) : base(_Element1, _Element2)
        {
            mVerenigingsPunten = null;
        }

        /// <summary>
        /// Detecteert de relatie tussen twee gegeven elementen aan de hand van het
        /// type van beide elementen.
        /// </summary>
        /// <param name="_Element1">Eerste element</param>
        /// <param name="_Element2">Tweede element</param>
        /// <param name="Container">Container object</param>
        /// <returns>Relatie instance of null wanneer er geen specifieke relatie gevonden is.</returns>
        public static DhGeElementRelatie Detecteer(
            DhGeElement _Element1,
            DhGeElement _Element2,
            DhGeGeometrie Container
        )
        {
            DhGe2DLijnvormigePlaatsing LV1 = null;
            DhGe2DLijnvormigePlaatsing LV2 = null;
            //
            if (_Element1 is DhGe2DLijnvormigePlaatsing)
            {
                LV1 = (_Element1 as DhGe2DLijnvormigePlaatsing);
            }
            else
            {
                return null;
            }
            if (_Element2 is DhGe2DLijnvormigePlaatsing)
            {
                LV2 = (_Element2 as DhGe2DLijnvormigePlaatsing);
            }
            else
            {
                return null;
            }
            //Checken of beide wanden hetzelfde zijn
            if (LV1.Code != LV2.Code)
            {
                return null;
            }
            //Checken of beide hoogtes equals zijn
            if (LV1.HoogteInfo == null || LV2.HoogteInfo == null)
            {
                return null;
            }
            DhResultaten GeometrieDhResultaten = new DhResultaten();
            if (!LV1.HoogteInfo.GeometrieEquals(LV2.HoogteInfo, GeometrieDhResultaten))
            {
                return null;
            }
            //Checken of het onderdeel geschikt is voor afschuinen
            DhGe2DLijnvormigeDefinitie LVD1 = (Container.ModelDefinities[LV1.Code] as DhGe2DLijnvormigeDefinitie);
            if (!LVD1.HeeftHoekoplossingen && !LVD1.Inkortbaar)
            {
                return null;
            }
            DhGe2DLijnvormigeDefinitie LVD2 = (Container.ModelDefinities[LV2.Code] as DhGe2DLijnvormigeDefinitie);
            if (!LVD2.HeeftHoekoplossingen && !LVD2.Inkortbaar)
            {
                return null;
            }
            //Check en genereer aansluiting
            DhGePolylijn Lijn1 = LV1.GlobalePolylijn;
            DhGePolylijn Lijn2 = LV2.GlobalePolylijn;
            // All crossing points of the two lines are candidates for joining.
            DhGePunten TussenPunten = Lijn1.Snij(Lijn2);
            //
            DhGePunt Van11 = Lijn1.GeefStartPunt();
            DhGePunt Tot11 = Lijn1.GeefEindPunt();
            DhGePunt Van21 = Lijn2.GeefStartPunt();
            DhGePunt Tot21 = Lijn2.GeefEindPunt();
            DhGePunten VerenigingsPunten = new DhGePunten();
            //
            for (int I = 0; I < TussenPunten.Count; I++)
            {
                DhGePunt TussenPunt = TussenPunten[I];
                int AantalOverlappingen = 0;
                if (Van11.Equals(TussenPunt) || Tot11.Equals(TussenPunt))
                {
                    AantalOverlappingen++;
                }
                if (Van21.Equals(TussenPunt) || Tot21.Equals(TussenPunt))
                {
                    AantalOverlappingen++;
                }
                // A point where an end of each line meets is an end-to-end joint left to the mitre
                // relation; only true crossings, or a line end lying on the other line, are kept.
                if (AantalOverlappingen < 2)
                {
                    VerenigingsPunten.Add(TussenPunt);
                }
            }
            // No crossings other than shared end points means no union relation.
            if (VerenigingsPunten.Count <= 0)
            {
                return null;
            }
            //
            return new DhGeElementRelatieLijnAansluitingVerenigend(LV1, LV2)
            {
                mVerenigingsPunten = VerenigingsPunten
            };
        }
        /// <summary>
        /// Verwerkt de aansluiting tussen twee lijnvormige elementen.
        /// </summary>
        /// <param name="Container">Container object.</param>
        public override void Verwerk(
            DhGeGeometrie Container
        )
        {
        }
    }
}

using System.Collections.Generic;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Relatie tussen een vlakvormig element en een randafschuiner. De relatie bevat de segmenten
    /// van de buitenrand van het vlak die samenvallen met de lijn van de afschuiner.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DhGeElementRelatieRandAfschuinen : DhGeElementRelatie
    {
        #region Private variabelen van DhGeElementRelatieRandAfschuinen

        /// <summary>
        /// Collectie met segmenten waarover de elementen met elkaar verbonden zijn.
        /// </summary>
        private System.Collections.Generic.List<DhGeSegment> mSegmenten;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DhGeElementRelatieRandAfschuinen()
        {
            // No segments are known until Detecteer has found at least one coinciding edge; a
            // relation built this way carries a null list.
            mSegmenten = null;
        }

        /// <summary>
        /// Maak een DhGeElementRelatieRandAfschuinen aan.
        /// </summary>
        /// <param name="_Element1">Eerste DhGeElement</param>
        /// <param name="_Element2">Tweede DhGeElement</param>
        public DhGeElementRelatieRandAfschuinen(DhGeElement _Element1, DhGeElement _Element2)
            : base(_Element1, _Element2)
        {
            // Segments are filled in only by Detecteer through the object initializer, so this
            // constructor leaves them null.
            mSegmenten = null;

        }

        #endregion

        #region Methods for DhGeElementRelatieRandAfschuinen

        /// <summary>
        /// Methode waarmee kan worden geprobeerd een relatie van het type DhGeElementRelatieRandAfschuinen te maken tussen twee elementen.
        /// </summary>
        /// <param name="_Element1">De eerste DhGeElement.</param>
        /// <param name="_Element2">De tweede DhGeElement.</param>
        /// <param name="Container">De container met de elementen</param>
        /// <returns>Retourneert een relatie van het type DhGeElementRelatieRandAfschuinen of null</returns>
        public static DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
        {
            // Bepalen welk element het vlakvormige element is (de vloerafwerking)
            DhGe2DVlakvormigePlaatsing Element2DVlak = null;
            DhGeRandAfschuiner Afschuiner = null;
            // The order of the two elements does not matter; if both are flat placements, the
            // second one wins.
            if (_Element1 is DhGe2DVlakvormigePlaatsing)
                Element2DVlak = _Element1 as DhGe2DVlakvormigePlaatsing;
            if (_Element2 is DhGe2DVlakvormigePlaatsing)
                Element2DVlak = _Element2 as DhGe2DVlakvormigePlaatsing;
            if (Element2DVlak == null)
                return null;

            // Bepalen welk element de afschuiner is
            if (_Element1 is DhGeRandAfschuiner)
                Afschuiner = _Element1 as DhGeRandAfschuiner;
            // Again the second argument wins when both elements are bevellers.
            if (_Element2 is DhGeRandAfschuiner)
                Afschuiner = _Element2 as DhGeRandAfschuiner;
            if (Afschuiner == null)
                return null;

            // Without height data on both sides no overlap can be judged, so no relation is made.
            if (Element2DVlak.HoogteInfo == null || Afschuiner.HoogteInfo == null)
                return null;

            // Only elements whose height ranges overlap tightly can share an edge.
            if (!Element2DVlak.HoogteInfo.OverlaptKrap(Afschuiner.HoogteInfo))
                return null;


            // A flat placement without slope information is skipped even though the slope is not
            // read further here.
            if (Element2DVlak.HellingInfo == null)
                return null;

            //segmenten uit de buitenkant van het element
            List<DhGeSegment> OppervlakSegmenten = Element2DVlak.Oppervlak.Buitenkant.Segmenten;

            //Maak een polylijn van de afschuinings kant
            //Kopieer de afschuins lijn van de afschuiner
            DhGePolylijn AfschuinKant = Afschuiner.Polylijn.Copy() as DhGePolylijn;
            //verschuif de lijn naar de positie op het daadwerkelijke gebouwde element
            AfschuinKant.Transformeer(Element2DVlak.GeefLokatieTransformatie());
            //neem de neergelegde lijn en verschuif deze naar de lokale coordinaten van het basisvlak van het vlakvormige element
            //segmenten uit de polylijn van de afschuiner
            AfschuinKant = Element2DVlak.Oppervlak.BasisVlak.TransformeerNaarLokaal(AfschuinKant);
            // The bevel line is now in the same local coordinates as the outline segments, so they
            // can be compared directly.
            List<DhGeSegment> AfschuinSegmenten = AfschuinKant.Segmenten;

            //Verzamel de segmenten van het oppervlak die samenvallen met een segment van de afschuiner
            List<DhGeSegment> SegmentenParallel = new List<DhGeSegment>();

            //aantal segmenten van de lijn van het vlakvormige element
            for (int i = 0; i < OppervlakSegmenten.Count; i++)
            {
                //aantal segmenten van de lijn van de afschuiner
                for (int s = 0; s < AfschuinSegmenten.Count; s++)
                {
                    //is dit segment gelijk (of omgedraaid) aan een segment van de afschuiner?
                    if (OppervlakSegmenten[i].IsGelijkOfOmgedraaid(AfschuinSegmenten[s]))
                    {
                        //zo ja voeg het segment aan de lijst toe
                        SegmentenParallel.Add(OppervlakSegmenten[i]);
                    }
                }
            }

            // An outline segment that matches several bevel segments is added once per match, so
            // the list can hold duplicates; an empty list means no relation.
            if (SegmentenParallel.Count == 0)
                return null;

            //Maak de relatie aan met de gevonden segmenten
            return new DhGeElementRelatieRandAfschuinen(Element2DVlak, Afschuiner) { mSegmenten = SegmentenParallel };
        }

        /// <summary>
        /// Verwerk de relatie.
        /// </summary>
        /// <param name="Container">De container waarin de relaties gemaakt worden.</param>
        public override void Verwerk(DhGeGeometrie Container)
        {

        }

        #endregion
    }

}

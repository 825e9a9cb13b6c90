using System.Runtime.InteropServices;


namespace DhGeometrie
    {
    [ComVisibleAttribute(false)]
    public class DhGeElementRelatieAfschuinen : DhGeElementRelatie
        {
        #region Constructors

        public DhGeElementRelatieAfschuinen()
            : base()
            {
            }

        public DhGeElementRelatieAfschuinen(DhGeElement _Element1, DhGeElement _Element2)
            : base(_Element1, _Element2)
            {
            }

        #region Globale bewerkingen

        /// <summary>
        /// Relation between a sloped flat opening and a bevelled element inside it. It returns null
        /// unless every check passes, and Verwerk adds nothing.
        /// </summary>
        public static DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
            {
            // Gezocht wordt naar de volgende detailsituatie:

            DhGe2DVlakvormigePlaatsing _VlakvormigeOpening = null;
            DhGeElement _Element = null;

            // 1. De opening is een vlakvormig plaatsingsobject en het ander is een plaatsingsobject
            if (_Element1 is DhGe2DVlakvormigePlaatsing) { _VlakvormigeOpening = _Element1 as DhGe2DVlakvormigePlaatsing; _Element = _Element2; }
            // When both are flat placements, Element2 is the opening and Element1 is the other
            // element.
            if (_Element2 is DhGe2DVlakvormigePlaatsing) { _VlakvormigeOpening = _Element2 as DhGe2DVlakvormigePlaatsing; _Element = _Element1; }
            if (_VlakvormigeOpening == null) return null;

            // 2. Het vlakvormige plaatsingsobject heeft hoogteinformatie
            if (_VlakvormigeOpening.HoogteInfo == null || _Element.HoogteInfo == null) return null;

            // 3. De hoogte-informaties moeten krap overlappen
            if (_VlakvormigeOpening.HoogteInfo.OverlaptKrap(_Element.HoogteInfo)== false) return null;

            // 4. De opening moet hellingsinformatie bevatten
            if (_VlakvormigeOpening.HellingInfo == null) return null;

            // 5. Moet met afschuinen rekening worden gehouden? (ontology)
            if (_Element.AfschuinStatus == AfschuinStatusType.NietAfschuinen) return null;

            // 6. Met de gewone parameter-check is alles al in orde, alleen de geometrische verwerking is aan de orde.
            //    Hierbij wordt geen rekening gehouden met der rand-interval-richtingen.
            DhGePunt _PuntVerwijderd = _Element.GeefOorsprong();
            // Only the origin is tested, so partial overlap with the origin outside is rejected
            // and an outline sticking out with the origin inside is accepted.
            if (!_VlakvormigeOpening.GlobaalOppervlak.PuntOp(_PuntVerwijderd)) return null;

            // Werkt
            return new DhGeElementRelatieAfschuinen(_VlakvormigeOpening, _Element);
            }

        /// <summary>
        /// Verwerk de uitgevoerde detectie in het object model
        /// Dit behoeft bij een relatie van dit type trouwens niet uitgevoerd te worden.
        /// </summary>
        /// <param name="Container"></param>
        public override void Verwerk(DhGeGeometrie Container)
            {
            // Niets te doen!
            }

        #endregion

        #endregion
        }
    }

using System;
using System.Runtime.InteropServices;


namespace DhGeometrie
    {
    [ComVisibleAttribute(false)]
    public class DhGeElementRelatieOptillen : DhGeElementRelatie
        {
        #region Constructors

        public DhGeElementRelatieOptillen()
            : base()
            {
            }

        public DhGeElementRelatieOptillen(DhGeElement _Element1, DhGeElement _Element2)
            : base(_Element1, _Element2)
            {
            }

        #region Globale bewerkingen

        /// <summary>
        /// Relation between a sloped flat opening and a raised element inside it. It returns null
        /// unless every check passes, and Verwerk adds nothing.
        /// </summary>
        public static DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
            {
            // Gezocht wordt naar de volgende detailsituaties:

            DhGe2DVlakvormigePlaatsing _VlakvormigeOpening = null;
            DhGeElement _Element = null;

            // 1. De opening is een vlakvormig plaatsingsobject en het ander is een plaatsingsobject
            if (_Element1 is DhGe2DVlakvormigePlaatsing) { _VlakvormigeOpening = _Element1 as DhGe2DVlakvormigePlaatsing; _Element = _Element2; }
            // When both are flat placements, Element2 is the opening and Element1 is the other
            // element.
            if (_Element2 is DhGe2DVlakvormigePlaatsing) { _VlakvormigeOpening = _Element2 as DhGe2DVlakvormigePlaatsing; _Element = _Element1; }
            if (_VlakvormigeOpening == null) return null;

            // 2. Beide elementen hebben hoogteinformatie met dezelfde referentiehoogte
            if (_VlakvormigeOpening.HoogteInfo == null || _Element.HoogteInfo == null) return null;
            // The reference heights must agree within HoekTolerantie, not merely overlap.
            if (Math.Abs(_VlakvormigeOpening.HoogteInfo.ReferentieHoogte - _Element.HoogteInfo.ReferentieHoogte) > DhGeRichting.HoekTolerantie) return null;

            // 3. De opening moet hellingsinformatie bevatten
            if (_VlakvormigeOpening.HellingInfo == null) return null;

            // 4. Moet met Getild worden rekeningegehouden? (ontology)
            if (_Element.OptilStatus == OptilStatusType.NietOptillen) return null;

            // 5. Met de gewone parameter-check is alles al in orde, alleen de geometrische verwerking is aan de orde.
            //    Hierbij wordt geen rekening gehouden met der rand-interval-richtingen.
            DhGePunt _PuntVerwijderd = _Element.GeefOorsprong();
            // Only the element's origin is tested. An element whose origin lies inside qualifies
            // even if its outline extends beyond the opening.
            if (!_VlakvormigeOpening.GlobaalOppervlak.PuntOp(_PuntVerwijderd)) return null;

            // Werkt
            return new DhGeElementRelatieOptillen(_VlakvormigeOpening, _Element);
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

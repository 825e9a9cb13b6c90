using System;
using System.Runtime.InteropServices;


namespace DhGeometrie
    {
    /// <summary>
    /// Relation between a flat opening and a hole-making element lying in the same plane. Verwerk
    /// does nothing, so returning an instance from Detecteer is the whole effect.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class DhGeElementRelatieOpeningInVlak : DhGeElementRelatie
        {
        #region Constructors

        public DhGeElementRelatieOpeningInVlak()
            : base()
            {
            }

        public DhGeElementRelatieOpeningInVlak(DhGeElement _Element1, DhGeElement _Element2)
            : base(_Element1, _Element2)
            {
            }

        #region Globale bewerkingen

        /// <summary>
        /// Returns null as soon as one check fails. Roles come from the element types, not the
        /// argument order.
        /// </summary>
        public static DhGeElementRelatie Detecteer(DhGeElement _Element1, DhGeElement _Element2, DhGeGeometrie Container)
            {
            // Gezocht wordt naar de volgende detailsituaties:

            DhGe2DVlakvormigePlaatsing _VlakvormigeOpening = null;
            DhGeGatMaker _VlakvormigGat = null;

            // 1. De Opening is vlakvormig plaatsingsobject
            if (_Element1 is DhGe2DVlakvormigePlaatsing) _VlakvormigeOpening = _Element1 as DhGe2DVlakvormigePlaatsing;
            // When both elements are flat placements, Element2 becomes the opening.
            if (_Element2 is DhGe2DVlakvormigePlaatsing) _VlakvormigeOpening = _Element2 as DhGe2DVlakvormigePlaatsing;
            if (_VlakvormigeOpening == null) return null;

            // 2. Het gat is aanwezig in een plaatsingsobject
            if (_Element1 is DhGeGatMaker) _VlakvormigGat = _Element1 as DhGeGatMaker;
            // When both match, Element2 becomes the hole; one element of both types can fill both
            // roles.
            if (_Element2 is DhGeGatMaker) _VlakvormigGat = _Element2 as DhGeGatMaker;
            if (_VlakvormigGat == null) return null;

            // 3. De opening heeft hoogteinformatie
            if (_VlakvormigeOpening.HoogteInfo == null || _VlakvormigGat.HoogteInfo == null) return null;

            // 4. De krapte-informaties moeten overeenkomen
            if (!_VlakvormigeOpening.HoogteInfo.OverlaptKrap(_VlakvormigGat.HoogteInfo)) return null;

            // 5. Het gat resideert op een opening met hoogte nul, of het gat lijdt tot openingen
            if (_VlakvormigGat.HoogteInfo.ElementHoogteVariabel)
                {
                // 5a.
                if (Math.Abs(_VlakvormigeOpening.HoogteInfo.ElementHoogte) < DhGeRichting.HoekTolerantie) return null;
                }
            else
                {
                // 5b.
                if (Math.Abs(_VlakvormigGat.HoogteInfo.ElementHoogte) < DhGeRichting.HoekTolerantie)
                    {
                    // A hole with a fixed height must have height zero and sit on an opening of
                    // height zero. For example, 0 and 0 passes, 0 and 0.5 fails, and a hole height
                    // of 2 always fails.
                    if (Math.Abs(_VlakvormigeOpening.HoogteInfo.ElementHoogte) > DhGeRichting.HoekTolerantie) return null;
                    }
                else
                    return null;
                }

            // 6. Moet met Getild worden rekeningegehouden?
            if (_VlakvormigeOpening.HellingInfo != null)
                {
                // Only a sloped opening needs a raised hole; an opening without slope information
                // skips this check.
                if (_VlakvormigGat.OptilStatus == OptilStatusType.NietOptillen) return null;
                }

            // 7. Bepaal het vlakvormige gat
            // Het doorsnijden op basis van de polygonen in globaal kan problemen opleveren m.b.t. numerieke precisie
            // Om deze reden wordt eerst het basisvlak van het gat getransformeerd naar de lokale ruimte
            // van het vlakvormige plaatsingsobject. Hierbij wordt ook gecontroleerd op overlap van basisvlakken.
            DhGeBasisVlak _BasisVlak1 = _VlakvormigGat.Oppervlak.BasisVlak.Copy() as DhGeBasisVlak;
            double SchaalX = 0;
            double SchaalY = 0;
            // Transformeer changes the plane in place, so it works on the copy and leaves the
            // hole's own basis plane unchanged. The planes must then be equal in the opening's
            // local space.
            _BasisVlak1.Transformeer(_VlakvormigeOpening.NaarLokaal, ref SchaalX, ref SchaalY);
            if (!_BasisVlak1.Equals(_VlakvormigeOpening.Oppervlak.BasisVlak)) return null;

            // Doorsnijden
            DhGePolygoon _River = _VlakvormigeOpening.GlobaalOppervlak.Buitenkant;
            // The hole outline is brought to global so both polygons share the space of the
            // opening's global outer edge.
            DhGePolygoon _Gat = _VlakvormigGat.Oppervlak.BasisVlak.TransformeerNaarGlobaal(_VlakvormigGat.Oppervlak.Buitenkant);
            // Primair de omhullende rechthoeken testen alvorens te doorsnijden.
            if (!_River.BoundingBox.Overlapt(_Gat.BoundingBox)) return null;

            // Doorsnijden
            _River.SnijEnSplits(_Gat);

            // Van belang is te kijken of er daadwerkelijk een split heeft gevonden
            var DoorsnedePuntenHulp = _River.GeefDoorsnede(_Gat);
            // Bounding boxes can overlap without the outlines crossing; only an actual
            // intersection confirms the relation.
            if (DoorsnedePuntenHulp.Count == 0) return null;

            // Werkt
            return new DhGeElementRelatieOpeningInVlak(_VlakvormigeOpening, _VlakvormigGat);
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

/*
 * Lean-to ridge against a wall that adds a lead flashing when the build-up holds an item named
 * "slabbe". VerwerkKnoopGeometrie places that flashing relative to the outer wall side and draws
 * its bent profile from the slope. It then extrudes the profile over the roof package length
 * before the base class adds its own geometry.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokTegenMuur : DhKnooplijnDak_Wand_Nok_Lessenaarsdak
    {
        private DhKnoopLijnOnderdeelLoodslabbe Loodslabbe;
        public DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokTegenMuur(DhInstantie instantie) : base(instantie)
        {
            if (((DhKnooplijn)this).Analyseer())
                Analyseer();
        }


        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> a = base.OnderscheidendeDOIDs();

            a.Add(KNKM.OnderleggerNokTegenMuur);              //=> standaardconstructie: nok tegen muur.

            return a;
        }

        private bool Analyseer()
        {
            List<Tuple<string, DhInstantie, string>> opbouwItems = this.GeefOpbouwItems();

            foreach (Tuple<string, DhInstantie, string> opbouwItem in opbouwItems)
            {
                // If several items are named "slabbe", the last one is kept; other names are
                // ignored.
                switch (opbouwItem.Item1)
                {
                    case "slabbe":
                        Loodslabbe = new DhKnoopLijnOnderdeelLoodslabbe(opbouwItem.Item2);
                        break;
                }
            }

            return true;
        }

        public override void SetPropertiesAndValues()
        {
            base.SetPropertiesAndValues();
        }

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            DhGeLijnSegment stramienknooplijn = new DhGeLijnSegment(this.StramienKnooplijn);
            DhGeLijnSegment DakPakketGeo = new DhGeLijnSegment(this.BovenkantDakPakket);

            if (Loodslabbe != null)
            {
                DhGePunt nieuwStart = new DhGePunt(Correctie.x, 0, Correctie.z);

                DhGeTransformatie slabbeTransformatie = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), nieuwStart);

                // verplaats slabbe zelf
                double yLocaalTerPlaatse = GeefOffsetTotBuitenzijdeWand();
                // Example: an offset of 200 and a slope tangent of 0.5 give a move of (0, -200,
                // 80).
                double zLocaalTerPlaatse = Math.Tan(Helling) * yLocaalTerPlaatse;
                zLocaalTerPlaatse = zLocaalTerPlaatse - 20; // loodslabbe.gebindt
                slabbeTransformatie.Verplaats(new DhGePunt(0, -yLocaalTerPlaatse, zLocaalTerPlaatse));

                // maak sjabloon
                DhGeTransformatie transSjabloon = new DhGeTransformatie();
                // A 100-long leg turned about Z by minus the slope plus half a turn meets, at the
                // origin, a 100-long leg along +y.
                transSjabloon.RoteerZ(-(Helling + Math.PI));
                DhGeLijnSegment sjabloon1 = new DhGeLijnSegment(new DhGePunt(-100, 0, 0), new DhGePunt(0, 0, 0));
                sjabloon1.Transformeer(transSjabloon);
                DhGePolylijn sjabloon = new DhGePolylijn();
                sjabloon.Add(sjabloon1);
                sjabloon.AddLijn(new DhGePunt(0, 0, 0), new DhGePunt(0, 100, 0));
                // The offset copy is reversed before it is appended, so the closed outline forms a
                // strip 1 thick.
                DhGePunten offsetPunten = sjabloon.MaakOffset(DhGeRichting.ZAs(), -1.0).PolylijnPunten;
                offsetPunten.Reverse();
                sjabloon.Add(offsetPunten);
                sjabloon.Sluit();

                DhGePolygoon loodSjabloon = new DhGePolygoon(sjabloon);

                Loodslabbe.maakVormMassief(doelGeometrie, DakPakketGeo.Lengte(), loodSjabloon, slabbeTransformatie);
            }

            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}

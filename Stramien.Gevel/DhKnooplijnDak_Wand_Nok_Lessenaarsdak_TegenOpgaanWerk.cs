/*
 * Adds a lead flashing to a mono-pitch roof ridge that meets a rising wall. The constructor picks
 * up the "slabbe" opbouw item only when the base analysis succeeds. VerwerkKnoopGeometrie builds a
 * thin bent profile from the roof slope, places it relative to the outer wall face and extrudes it
 * along the visible roof length before adding the base geometry. VoorbeeldWandVorm returns a fixed
 * preview of wall leaves and a marker line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stramien.Geometrie;
using Stramien.Geometrie;
using DhObject;
using DhGeometrie;
using GalreLin;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Nok_Lessenaarsdak_TegenOpgaanWerk : DhKnooplijnDak_Wand_Nok_Lessenaarsdak
    {
        private DhKnoopLijnOnderdeelLoodslabbe Loodslabbe;

        public DhKnooplijnDak_Wand_Nok_Lessenaarsdak_TegenOpgaanWerk(DhInstantie instantie)
            : base(instantie)
        {
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> lijst = base.OnderscheidendeDOIDs();

            lijst.Add(KNKM.OnderleggerNokTegenOpgaandWerk);

            return lijst;
        }

        /// <summary>
        /// Keeps the part for an item named "slabbe"; a later match replaces an earlier one and
        /// other names are ignored. Always returns true.
        /// </summary>
        private bool Analyseer()
        {
            foreach (Tuple<string, DhInstantie, string> item in GeefOpbouwItems())
            {
                switch (item.Item1)
                {
                    case "slabbe":
                        Loodslabbe = new DhKnoopLijnOnderdeelLoodslabbe(item.Item2);
                        break;
                    default:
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
            DhGeLijnSegment stramienSegment = new DhGeLijnSegment(StramienKnooplijn);

            DhGeLijnSegment zichtbareDakzijde = new DhGeLijnSegment(BovenkantDakPakket);

            if (Loodslabbe != null)
            {
                // The origin takes x and z from Correctie, with y at 0.
                DhGePunt transPunt = new DhGePunt(Correctie.x, 0, Correctie.z);

                DhGeTransformatie transformatie = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), transPunt);

                double buitenZijdeWand = GeefOffsetTotBuitenzijdeWand();
                // The roof's height drop over the wall offset, minus 20 of clearance: a 30° slope
                // and an offset of 200 give 200 · tan 30° ≈ 115.5, then 95.5.
                double zichtbareDakzijde_Z_verschil = Math.Tan(Helling) * buitenZijdeWand;
                zichtbareDakzijde_Z_verschil = zichtbareDakzijde_Z_verschil - 20;//lessenaarsruimte

                transformatie.Verplaats(new DhGePunt(0, -buitenZijdeWand, zichtbareDakzijde_Z_verschil));

                DhGeTransformatie transformatieSegment = new DhGeTransformatie();
                // Turns a 100-long leg to follow the roof slope; a second 100-long leg then runs
                // along +Y from the shared corner.
                transformatieSegment.RoteerZ(-Helling - Math.PI);

                DhGeLijnSegment lijn1 = new DhGeLijnSegment(new DhGePunt(-100, 0, 0), new DhGePunt(0, 0, 0));
                lijn1.Transformeer(transformatieSegment);

                DhGePolylijn polylijn = new DhGePolylijn();
                polylijn.Add(lijn1);
                polylijn.AddLijn(new DhGePunt(0, 0, 0), new DhGePunt(0, 100, 0));

                // Offsetting the two legs by 1 and appending the offset points in reverse closes
                // an outline 1 thick.
                DhGePunten aftrekCurve = polylijn.MaakOffset(DhGeRichting.ZAs(), -1).PolylijnPunten;

                aftrekCurve.Reverse();

                polylijn.Add(aftrekCurve);
                polylijn.Sluit();

                DhGePolygoon slabbeVorm = new DhGePolygoon(polylijn);

                Loodslabbe.maakVormMassief(doelGeometrie, zichtbareDakzijde.Lengte(), slabbeVorm, transformatie);
            }

            base.VerwerkKnoopGeometrie(doelGeometrie);
        }

        /// <summary>
        /// The isolation codes are not used; one 1000-deep rectangle under the stramien line is
        /// reused for all three leaves, and the whole set is lifted 500 at the end.
        /// </summary>
        protected override DhGeElementen VoorbeeldWandVorm(string codeBuitenBlad, string codeBinnenBlad, string codeIsolatie, string codeNaIsolatie, string CodeLijnSegment)
        {
            DhGeLijnSegment ingangLijn = new DhGeLijnSegment(StramienKnooplijn);

            DhGe3DModel elementen = new DhGe3DModel();
            // Shared Y shift of -70; the extra shifts add to it, so the outer leaf lands at -70,
            // the first inner leaf at 100 and the second at 0.
            DhGeTransformatie transformatie = new DhGeTransformatie(new DhGePunt(0, -70, 0));

            var puntenLijst = new DhGePunten();
            puntenLijst.Add(ingangLijn.BeginPunt);
            puntenLijst.Add(ingangLijn.EindPunt);
            puntenLijst.Add(ingangLijn.EindPunt + new DhGePunt(0, 0, -1000));
            puntenLijst.Add(ingangLijn.BeginPunt + new DhGePunt(0, 0, -1000));

            DhGePolygoon vorm = new DhGePolygoon(puntenLijst);
            vorm.Sluit();

            DhGe2DVlakvormigePlaatsing ompschrijving = new DhGe2DVlakvormigePlaatsing(codeBuitenBlad, new DhGeOppervlak(vorm), new DhGeSchaalSet());
            ompschrijving.HoogteInfo = new DhGeHoogteInfo(0, -100);
            ompschrijving.Transformeer(transformatie);
            elementen.Add(ompschrijving);

            DhGe2DVlakvormigePlaatsing Binnenblad = new DhGe2DVlakvormigePlaatsing(codeBinnenBlad, new DhGeOppervlak(vorm), new DhGeSchaalSet());
            Binnenblad.HoogteInfo = new DhGeHoogteInfo(0, -100);

            DhGeTransformatie secTrans = new DhGeTransformatie(new DhGePunt(0, 170, 0));
            Binnenblad.Transformeer(secTrans);
            Binnenblad.Transformeer(transformatie);
            elementen.Add(Binnenblad);

            DhGe2DVlakvormigePlaatsing Binnenblad2 = new DhGe2DVlakvormigePlaatsing(codeBinnenBlad, new DhGeOppervlak(vorm), new DhGeSchaalSet());
            // The second inner leaf has a height range of -50 instead of -100.
            Binnenblad2.HoogteInfo = new DhGeHoogteInfo(0, -50);

            secTrans = new DhGeTransformatie(new DhGePunt(0, 70, 0));
            Binnenblad2.Transformeer(secTrans);
            Binnenblad2.Transformeer(transformatie);
            elementen.Add(Binnenblad2);

            DhGePunten puntenLijst2 = new DhGePunten();
            puntenLijst2.Add(new DhGePunt(-1, 0, 0));
            puntenLijst2.Add(new DhGePunt(-1, 0, -1000));

            DhGe2DLijnvormigePlaatsing lijn = new DhGe2DLijnvormigePlaatsing(CodeLijnSegment, new DhGePolylijn(puntenLijst2), new DhGeSchaalSet());
            lijn.WeergaveStatus = WeergaveStatusType.Verplicht;
            elementen.Add(lijn);

            elementen.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, 500)));

            return elementen;
        }
    }
}

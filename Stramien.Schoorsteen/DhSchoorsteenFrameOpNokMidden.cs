/*
 * Adds lead-sheet surfaces around a chimney frame in the middle of a ridge, after the base frame
 * geometry. Unlike the gable variant, both sheets wrap the chimney on three sides. Each has
 * LoodSlabMaat flaps to the left and right, plus one before the front face or behind the back
 * face. The ridge lies at half the depth, where z is tan(HellingHoek) * Diepte / 2. Points outside
 * the footprint drop to -tan(HellingHoek) * LoodSlabMaat.
 */
using Stramien.Gevel;
using Stramien.Geometrie;
using DhGeometrie;
using System;
using GalreLin;
using LorsaLin;
using DhObject;

namespace Stramien.Schoorsteen
{
    public class DhSchoorsteenFrameOpNokMidden : DhSchoorsteenFrame
    {


        public DhSchoorsteenFrameOpNokMidden(DhInstantie instantie) : base(instantie)
        {
        }

        public override DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Its return value is ignored; both sheets go into doelGeometrie itself, which is
            // returned.
            base.MaakGeometrie(doelGeometrie);
            var YMidden = Diepte * 0.5;
            var offsetZ = Math.Tan(this.HellingHoek) * YMidden;
            var loodZ = Math.Tan(this.HellingHoek) * LoodSlabMaat;
            var punten = new DhGePunten();

            // Eight points trace a U around the front half. The path runs along the front face and
            // up the right side to the ridge, then out to the flap. It goes down and across the
            // front flap, up the left flap to the ridge, and back in to x 0.
            punten.Add(new DhGePunt(0, 0, 0));
            punten.Add(new DhGePunt(Breedte, 0, 0));
            punten.Add(new DhGePunt(Breedte, YMidden, offsetZ));
            punten.Add(new DhGePunt(Breedte + LoodSlabMaat, YMidden, offsetZ));
            punten.Add(new DhGePunt(Breedte + LoodSlabMaat, -LoodSlabMaat, -loodZ));
            punten.Add(new DhGePunt(-LoodSlabMaat, -LoodSlabMaat, -loodZ));
            punten.Add(new DhGePunt(-LoodSlabMaat, YMidden, offsetZ));
            punten.Add(new DhGePunt(0, YMidden, offsetZ));

            DhGePolygoon schild = new DhGePolygoon(punten);
            schild.Sluit();

            // The back half uses the same U, starting on the left flap at the ridge and running
            // round the back face out to Diepte + LoodSlabMaat, where z is -loodZ.
            punten = new DhGePunten();
            punten.Add(new DhGePunt(-LoodSlabMaat, YMidden, offsetZ));
            punten.Add(new DhGePunt(0, YMidden, offsetZ));
            punten.Add(new DhGePunt(0, Diepte, 0));
            punten.Add(new DhGePunt(Breedte, Diepte, 0));
            punten.Add(new DhGePunt(Breedte, YMidden, offsetZ));
            punten.Add(new DhGePunt(Breedte + LoodSlabMaat, YMidden, offsetZ));
            punten.Add(new DhGePunt(Breedte + LoodSlabMaat, Diepte + LoodSlabMaat, -loodZ));
            punten.Add(new DhGePunt(-LoodSlabMaat, Diepte + LoodSlabMaat, -loodZ));
            DhGePolygoon schild2 = new DhGePolygoon(punten);
            schild2.Sluit();

            var lood1 = new DhGe2DVlakvormigePlaatsing(LoodSlabNaam, new DhGeOppervlak(schild), new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(1, 0),
                WeergaveStatus = WeergaveStatusType.Verplicht,
            };
            doelGeometrie.Model3D.Add(lood1);

            var lood2 = new DhGe2DVlakvormigePlaatsing(LoodSlabNaam, new DhGeOppervlak(schild2), new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(1, 0),
                WeergaveStatus = WeergaveStatusType.Verplicht
            };
            doelGeometrie.Model3D.Add(lood2);
            return doelGeometrie;
        }
    }
}

/*
 * Adds two lead-sheet surfaces around a chimney frame on the ridge at a gable end, on top of what
 * the base frame builds. The front sheet runs from LoodSlabMaat before the front face up to the
 * ridge at half the depth. The back sheet runs from the ridge down to LoodSlabMaat past the back
 * face. Heights follow tan(HellingHoek). When aansluitingLinks is set, the side flap is on the
 * right, with x up to Breedte + LoodSlabMaat. Otherwise it is on the left, with x from
 * -LoodSlabMaat, and the other side gets none.
 */
using Stramien.Gevel;
using Stramien.Geometrie;
using DhGeometrie;
using DhGeometrieBewerkingen;
using System;
using GalreLin;
using LorsaLin;
using DhObject;

namespace Stramien.Schoorsteen
{
    public class DhSchoorsteenFrameOpNokKopgevel : DhSchoorsteenFrame
    {

        /// <summary>
        /// False unless the instance has the ODKM.SchoorsteenOpNokKopgevelLinks sub-object; it only
        /// chooses which side gets the flap.
        /// </summary>
        private bool aansluitingLinks;

        public DhSchoorsteenFrameOpNokKopgevel(DhInstantie instantie) : base(instantie)
        {
            if (instantie.GeefDeelObjectIds().Contains(ODKM.SchoorsteenOpNokKopgevelLinks))
            {
                this.aansluitingLinks = true;
            }
        }

        public override DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // The base return value is not used; the lead sheets are added to the same
            // doelGeometrie that is returned.
            base.MaakGeometrie(doelGeometrie);
            // Math.Tan takes radians, so HellingHoek must be in radians. Example: Diepte 600,
            // HellingHoek π/4 and LoodSlabMaat 100 give YMidden 300, offsetZ 300 and loodZ 100.
            // The sheet then rises from z -100 at y -100 to z 300 at the ridge.
            var YMidden = Diepte * 0.5;
            var offsetZ = Math.Tan(this.HellingHoek) * YMidden;
            var loodZ = Math.Tan(this.HellingHoek) * LoodSlabMaat;
            var punten = new DhGePunten();

            if (this.aansluitingLinks)
            {
                punten.Add(new DhGePunt(0, 0, 0));
                punten.Add(new DhGePunt(0, -LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, -LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, YMidden, offsetZ));
                punten.Add(new DhGePunt(Breedte, YMidden, offsetZ));
                punten.Add(new DhGePunt(Breedte, 0, 0));
            }
            else
            {
                punten.Add(new DhGePunt(0, 0, 0));
                punten.Add(new DhGePunt(Breedte, 0, 0));
                punten.Add(new DhGePunt(Breedte, -LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(-LoodSlabMaat, -LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(-LoodSlabMaat, YMidden, offsetZ));
                punten.Add(new DhGePunt(0, YMidden, offsetZ));
            }

            DhGePolygoon schild = new DhGePolygoon(punten);
            schild.Sluit();

            // The back sheet mirrors the front one: it starts at ridge height and falls to -loodZ
            // at Diepte + LoodSlabMaat, with the flap on the same side.
            punten = new DhGePunten();
            if (this.aansluitingLinks)
            {
                punten.Add(new DhGePunt(Breedte, YMidden, offsetZ));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, YMidden, offsetZ));
                punten.Add(new DhGePunt(Breedte + LoodSlabMaat, Diepte + LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(0, Diepte + LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(0, Diepte, 0));
                punten.Add(new DhGePunt(Breedte, Diepte, 0));
            }
            else
            {
                punten.Add(new DhGePunt(0, YMidden, offsetZ));
                punten.Add(new DhGePunt(0, Diepte, 0));
                punten.Add(new DhGePunt(Breedte, Diepte, 0));
                punten.Add(new DhGePunt(Breedte, Diepte + LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(-LoodSlabMaat, Diepte + LoodSlabMaat, -loodZ));
                punten.Add(new DhGePunt(-LoodSlabMaat, YMidden, offsetZ));
            }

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

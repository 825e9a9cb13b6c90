using DhDbData;
using DhGeometrie;
using System;
using System.Linq;

namespace CylaZo.Geometrie
{
    /// <summary>
    /// Deze klasse maakt een bestand voor gebruik als proxymodel. Het bestand bestaat uit
    /// een hologram met het formaat Breedte x Hoogte, waarop het patroon staat welke in de bitmap is meegegeven.
    /// </summary>
    public static class BoomGenerator
    {

        /// <summary>
        /// Maakt een recht hologram met de afmetingen als meegegeven, en laat het <paramref name="AantalVlakken"/> maal
        /// draaien om een as die het midden van het hologram snijdt.
        /// </summary>
        public static DhGeGeometrie MaakBoom(double Breedte, double Hoogte, int AantalVlakken, string BitmapBestandsnaamA, string BitmapBestandsnaamB, DhGeSchaalSet SchaalSet = null, string LaagNaam = "NLSfb 90.Standaard")
        {
            // Sizes under one unit are refused, so sizes are taken to be in the units of the scale
            // set.
            if (Breedte < 1.0 || Hoogte < 1.0 )
                throw new ArgumentException("Aangeleverde dimensies zijn ongeldig.");

            // At most four planes; beyond that the rotation step below would no longer spread the
            // planes as intended.
            if (AantalVlakken < 1 || AantalVlakken > 4)
                throw new ArgumentException("Aangeleverde vlakken ligt buiten bereik.");

            // Both bitmap names must contain this marker text; B may be null, but an empty or
            // blank B is refused.
            var sMustContain = "transparantOO";
            if (string.IsNullOrWhiteSpace(BitmapBestandsnaamA) || !BitmapBestandsnaamA.Contains(sMustContain))
                throw new ArgumentException("Aangeleverde bestandsnaam A is ongeldig.");

            if (BitmapBestandsnaamB != null)
                if (string.IsNullOrWhiteSpace(BitmapBestandsnaamB) || !BitmapBestandsnaamB.Contains(sMustContain))
                    throw new ArgumentException("Aangeleverde bestandsnaam B is ongeldig.");

            if (SchaalSet == null)
                SchaalSet = new DhGeSchaalSet(true);

            var Geometrie = new DhGeGeometrie();
            DhGeDefinities Definities = Geometrie.AfbeeldDefinities;
            DhGe3DModel Model = Geometrie.Model3D;

            //Eerste tekenstijl
            DhGeTekenStijl stijlA = new DhGeTekenStijl();
            DhGeVlakTexture patternA = new DhGeVlakTexture(SchaalSet);
            patternA.BestandsNaam = BitmapBestandsnaamA;
            patternA.SchaalFactorX = Breedte;
            patternA.SchaalFactorY = Hoogte;
            patternA.WeerschijnFactor = 0;

            // The texture is stretched to the plane, with X scale equal to the width and Y to the
            // height.
            stijlA.VlakStijl.Add((DhGeSchaalVlakStijl)patternA);
            Definities.Add(stijlA);

            //Tweede aan de hand van bestandsnaam
            DhGeTekenStijl stijlB = null;
            if (AantalVlakken > 1)
            {
                if (BitmapBestandsnaamB != null)
                {
                    stijlB = new DhGeTekenStijl();
                    // B takes a copy of texture A so it keeps the same scale and reflection and
                    // differs only in file name.
                    patternA = patternA.Copy() as DhGeVlakTexture;
                    patternA.BestandsNaam = BitmapBestandsnaamB;

                    stijlB.VlakStijl.Add((DhGeSchaalVlakStijl)patternA);
                    Definities.Add(stijlB);
                }
                else
                {
                    // Without a B bitmap the even and odd planes share style A.
                    stijlB = stijlA;
                }
            }

            //Tekent een rechthoek met a,0,0 linksonder als middenpunt van de onderrand.
            DhGePunten punten = new DhGePunten();
            punten.Add(new DhGePunt(0.0, 0.0, 0.0));
            punten.Add(new DhGePunt(Breedte, 0.0, 0.0));
            punten.Add(new DhGePunt(Breedte, Hoogte, 0.0));
            punten.Add(new DhGePunt(0.0, Hoogte, 0.0));
            punten.Add(new DhGePunt(0.0, 0.0, 0.0));

            var polygoon = new DhGePolygoon(punten);
            // The flat base spans the X axis and the Z axis, so the Y values of the points become
            // height and the plane stands upright.
            DhGe2DElement vlak = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(1.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, 1.0), new DhGePunt(0.0, 0.0, 0.0)), polygoon), SchaalSet);
            vlak.Laag = new DhGeLaag(LaagNaam);

            //Omdat we niet in het midden tekenen, en het element per rotatie om de z-as toegevoegd wordt moeten we
            //met permanente transformaties het element om de z-as laten draaien
            var transformatie = new DhGeTransformatie();
            // Moves the plane half its width left so the middle of its lower edge lies on the
            // rotation axis.
            transformatie.Verplaats(new DhGePunt(-0.5 * Breedte, 0.0, 0.0));

            if (AantalVlakken == 1)
            {
                vlak.StijlObjectId = stijlA.ObjectId;
                vlak.Transformeer(transformatie);
                Model.Add(vlak);
            }
            else
            {
                // Step of (1 + 1/n)·π: for two planes 1.5π, so the planes stand at right angles;
                // for four 1.25π, so they stand 45° apart.
                double Ruimtehoek = (1.0 + 1.0 / AantalVlakken) * Math.PI;

                for (int i = 0; i < AantalVlakken; i++)
                {
                    var vlakTeTekenen = vlak.Copy() as DhGe2DElement;
                    // Alternates styles, A on even planes and B on odd ones.
                    vlakTeTekenen.StijlObjectId = i % 2 == 0 ? stijlA.ObjectId : stijlB.ObjectId;
                    vlakTeTekenen.Transformeer(transformatie);
                    Model.Add(vlakTeTekenen);

                    // The rotation builds up in the shared transformation, so each next copy turns
                    // one step further.
                    transformatie.RoteerZ(Ruimtehoek);
                }
            }

            return Geometrie;
        }
    }
}

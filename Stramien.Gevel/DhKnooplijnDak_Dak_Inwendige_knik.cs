/*
 * Roof knot line at an inward kink that draws a gording and a row of knikpan tiles along the knot
 * line. Construction turns the build-up items into part objects. The geometry step runs only for a
 * knot line without a parent: it extrudes the gording under the line and places tiles at a pitch
 * derived from the line length and the tile widths. It then hands over to the inherited geometry
 * processing. The identifier list gains the inward-kink constant.
 */
using System;
using System.Collections.Generic;
using Stramien.Geometrie;
using DhGebouwModel;
using DhGeometrie;
using GalreLin;



namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Dak_Inwendige_knik : DhKnooplijnDak_Dak
    {
        #region Variables
        /// <summary>
        /// Build-up parts filled in Analyseer; each stays null when no item of its kind exists, and
        /// the drawing code checks for that.
        /// </summary>
        DhKnoopLijnOnderdeelGording mGording;
        DhKnoopLijnOnderdeelKnikpan mKnikpan;
        DhKnoopLijnOnderdeelFolie mFolie;
        #endregion

        #region Constructors
        public DhKnooplijnDak_Dak_Inwendige_knik(DhObject.DhInstantie instantie) : base(instantie)
        {

            if (base.Analyseer()) {
                Analyseer();

            }

        }

        #endregion

        #region Public
        /// <summary>
        /// Appends the inward-kink constant to the list returned by the base class.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> everest = base.OnderscheidendeDOIDs();
            everest.Add(GalreLin.KNST.InwendigeKnik);
            return everest;
        }

        #endregion

        #region Private
        private bool Analyseer()
        {
            // Items are matched on their first field; unknown keys are ignored and a repeated key
            // replaces the earlier part. The "dakpan" key yields the knikpan part.
            foreach (Tuple<string, DhObject.DhInstantie, string> opbouwItem in GeefOpbouwItems())
            {
                switch (opbouwItem.Item1)
                {
                    case "dakpan":
                        mKnikpan = new DhKnoopLijnOnderdeelKnikpan(opbouwItem.Item2);
                        break;
                    case "gording":
                        mGording = new DhKnoopLijnOnderdeelGording(opbouwItem.Item2);
                        break;
                    case "folie":
                        mFolie = new DhKnoopLijnOnderdeelFolie(opbouwItem.Item2);
                        break;
                }
            }

            return true;
        }

        public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();
            DhGeometrie.DhGeLijnSegment mijnStramienLijnSegment = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);
        }

        private void BerekenAlleBenodigdeVariabelen()
        {
        }


        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
        {
            BerekenAlleBenodigdeVariabelen();
            DhGeometrie.DhGeLijnSegment mijnStramienLijnSegment = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);
            DhGeometrie.DhGeLijnSegment dakAfwerkingPakketBovenkantSegment = new DhGeometrie.DhGeLijnSegment(this.BovenkantDakPakket);

            //-- >> TEKENEN
            //---- isoGeometrie
            DhGeElementen isoGeometries = new DhGe3DModel();
            // Parts are drawn only for a knot line without a parent.
            bool hoofdElementInGeometrie = false;

            if (this.Parent == null){
                hoofdElementInGeometrie = true;
            }

            //Gording.
            if (this.mGording != null && !this.mGording.IsOnderdeelObjectGeen && hoofdElementInGeometrie)
            {      
                //Transformatie voor de gording.
                DhGeTransformatie gordingInOtlTransformatie = new DhGeTransformatie((DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)DhGeRichting.XAs(), new DhGePunt());
                // After the axis swap the profile is shifted by half its width and its full
                // height, so it is centred on the knot line and hangs below it.
                gordingInOtlTransformatie.Verplaats(new DhGePunt(0, -mGording.Breedte / 2, -mGording.Hoogte));

                //Verzamel geometrie informatie voor de gording.
                DhGeElement gordingGeoExtrusie = mGording.TekenExtrusie(mijnStramienLijnSegment, gordingInOtlTransformatie, doelGeometrie);

                if (gordingGeoExtrusie != null)
                {
                    isoGeometries.Add(gordingGeoExtrusie);
                }
            }

            //Knikpan.
            if (mKnikpan != null && !mKnikpan.IsOnderdeelObjectGeen && hoofdElementInGeometrie)
            {  

                double dakPanY = 0;

                // Tiles whose working width differs from their width overlap, and they are laid at
                // a pitch near the working width; otherwise the tiles are spread evenly over the
                // whole length.
                if (mKnikpan.WerkendeBreedte != mKnikpan.Breedte) {
                    //- Onderstaande zorgt voor eeen afwijking van 2% van de werkendebreedte om te zorgen dat het hele dak mooi bedekt is.
                    double factor = mKnikpan.WerkendeBreedte * 0.02;
                    double halfVanDeKnik = mKnikpan.Breedte - mKnikpan.WerkendeBreedte;

                    // Truncating division, e.g. length 5000 and working width 300 give 16.
                    int aantalPerRij = (int)(mijnStramienLijnSegment.Lengte() / mKnikpan.WerkendeBreedte);

                    // A 2% band around the working width. With 16 tiles at 300 the band is
                    // 4704..4896, so a length of 5000 falls outside it and takes the else branch,
                    // while 4850 falls inside.
                    double ondergrensAantal = aantalPerRij * (mKnikpan.WerkendeBreedte - factor);
                    double bovengrensAantal = aantalPerRij * (mKnikpan.WerkendeBreedte + factor);

                    //- De onderstaande is gedaan om zodoende de dakpan precies tussen de werkende breedtes te laten uitkomen, en hierdoor alleen onderaan dat hij iets tekort komt
                    if (ondergrensAantal <= mijnStramienLijnSegment.Lengte() && bovengrensAantal >= mijnStramienLijnSegment.Lengte())
                    {

                        // Inside the band the pitch is stretched or shrunk to fit exactly, e.g.
                        // 4850 / 16 = 303.125. The first tile is pulled back by the overlap, which
                        // is width minus working width.
                        double breukje = (mijnStramienLijnSegment.Lengte() / aantalPerRij);

                        DhGeTransformatie derdePaar = new DhGeTransformatie(new DhGePunt(breukje, 0, 0));
                        mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(-halfVanDeKnik + breukje, 0, dakPanY)), aantalPerRij, derdePaar);
                    }
                    else
                    {
                        // Outside the band the tiles go at the plain working width, starting one
                        // working width in. One extra tile is placed at length minus working
                        // width, and with a count of 0 only that extra tile is placed.
                        DhGeTransformatie tweedePaar = new DhGeTransformatie(new DhGePunt(mKnikpan.WerkendeBreedte, 0, 0));
                        mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(mKnikpan.WerkendeBreedte, 0, dakPanY)), aantalPerRij, tweedePaar);

                        mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(mijnStramienLijnSegment.Lengte() - mKnikpan.WerkendeBreedte, 0, dakPanY)), 1);
                    }
                }
                else {
                    double breedteDakpan = mKnikpan.Breedte;
                    // Equal width and working width: the count is rounded up, e.g. 5000 / 300
                    // gives 17.
                    int aantalPerRij = (int) Math.Ceiling(mijnStramienLijnSegment.Lengte() / mKnikpan.Breedte);
                    double lengteMitsRechtAchter = mijnStramienLijnSegment.Lengte() / aantalPerRij;
                    // The excess of one tile over an even share (300 - 294.12 = 5.88) is taken off
                    // the length before the pitch is recomputed: (5000 - 5.88) / 17 = 293.77.
                    double overhang = mKnikpan.Breedte - lengteMitsRechtAchter;

                    lengteMitsRechtAchter = (mijnStramienLijnSegment.Lengte() - overhang) / aantalPerRij;

                    DhGeTransformatie vooraanPlaatsing = new DhGeTransformatie(new DhGePunt(lengteMitsRechtAchter, 0, 0));
                    // A zero-length line gives a count of 0, and this guard then skips placement.
                    if (aantalPerRij > 0)
                    {
                        mKnikpan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(lengteMitsRechtAchter, 0, dakPanY)), aantalPerRij, vooraanPlaatsing);
                    }
                }
            }

            //-- << TEKENEN    
            doelGeometrie.Model3D.AddRange(isoGeometries);
            // Tiles were placed straight into the target geometry and the gording extrusion was
            // added just above; the inherited processing runs last.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion
    }
}

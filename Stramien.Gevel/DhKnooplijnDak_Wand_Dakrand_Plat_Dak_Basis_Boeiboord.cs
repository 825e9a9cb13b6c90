/*
 * Builds the parts and the 3D geometry of a flat-roof edge with a fascia board. The constructor
 * turns the roof build-up items into part objects once. BerekenBenodigdeWaardes then refreshes the
 * cached dimensions and four roof-covering rectangles, and it runs first in both
 * SetPropertiesAndValues (sizing) and VerwerkKnoopGeometrie (placement relative to
 * OnderkantDakAfwerking). The setback overrides read those cached fields, so they reflect the last
 * such call. Whether the covering's material is bitumen decides whether the mastic keeps its size
 * and whether the covering follows the mastic slope or stands straight up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;

namespace Stramien.Gevel
{
    /// <summary>
    /// Abstract: subclasses supply the instance, and the geometry pass hands over to the base class
    /// only after this class has placed its own parts.
    /// </summary>
    public abstract class DhKnooplijnDak_Wand_Dakrand_Plat_Dak_Basis_Boeiboord : DhKnooplijnDak_Wand_Dakrand_Plat_Dak
    {

        #region Properties

        /// <summary>
        /// Parts created by Analyseer from the build-up items. Each one stays null when its key is
        /// absent, and the sizing and geometry steps check for null before using it.
        /// </summary>
        DhKnoopLijnOnderdeelBoei mBoei;
        DhKnoopLijnOnderdeelMastiek mMastiek;
        DhKnoopLijnOnderdeelTrim mDaktrim;
        DhKnoopLijnOnderdeelDakbedekking mDakbedekking;
        DhKnoopLijnOnderdeelRegel mRegel;
        DhKnoopLijnOnderdeelMuurplank mMuurplank;
        DhKnoopLijnOnderdeelGrindstrook mGrindstrook;
        DhKnoopLijnOnderdeelKiezelbak mKiezelbak;

        /// <summary>
        /// True only when the covering's characteristic material name contains "bitumen", in any
        /// letter case.
        /// </summary>
        Boolean mIsBitumen;
        double mBoeiDikte;
        double mBoeiBreedte;
        double mMuurplankDikte;
        double mMastiekSchuinte;
        double mMastiekTopBreedte;
        double mMastiekHoogte;
        double mMastiekBreedte;
        /// <summary>
        /// Starts at 100 but is reset to 0 by BerekenBenodigdeWaardes, so every offset built from
        /// it in the geometry pass reduces to the batten width alone.
        /// </summary>
        double mAfstandTotBuitenWand;
        double mAfstandTotBinnenWand;
        double mBinnenbladDikte;
        double mBuitenbladDikte;
        double mRegelBreedte;
        /// <summary>
        /// Height of the upstand; 120 is kept whenever HoogteOpstand is 0.
        /// </summary>
        double mOpstand;
        /// <summary>
        /// Stays 0 until a roof covering is present, then becomes 10. It widens the wall plate and
        /// shifts the trim when there is no fascia.
        /// </summary>
        double mMarge;
        String mKenmerkendeGrondstof;
        /// <summary>
        /// Rectangles of covering in the XY plane, each as long as the covering. They are rebuilt
        /// on each BerekenBenodigdeWaardes call and only exist once a covering is present.
        /// </summary>
        DhGePolygoon mDakBedPgoon1;
        DhGePolygoon mDakBedPgoon2;
        DhGePolygoon mDakBedPgoon3;
        DhGePolygoon mDakBedPgoon4;
        #endregion

        #region Constructors
        public DhKnooplijnDak_Wand_Dakrand_Plat_Dak_Basis_Boeiboord(DhInstantie instantie)
            : base(instantie)
        {
            // Provisional defaults; BerekenBenodigdeWaardes overwrites the leaf thicknesses and
            // the distance before any sizing or geometry uses them.
            mAfstandTotBuitenWand = 100;

            mBinnenbladDikte = 100;
            mBuitenbladDikte = 100;
            mOpstand = 120;

            // The part lookup only runs when the DhKnooplijn-level analysis succeeds; otherwise
            // every part field stays null and all part-specific steps are skipped.
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }

        #endregion


        #region OnderscheidendeSpecifiekeDOIDS


        /// <summary>
        /// Extends the base list with the flat-roof-edge identifiers, so this edge type can be told
        /// apart from its siblings.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> lijst = base.OnderscheidendeDOIDs();

            lijst.Add(KNST.DakrandPlatDak);
            lijst.Add(KNOPB.DakrandStandaard);

            return lijst;
        }


        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }


        #endregion


        #region Analyseer

        /// <summary>
        /// Maps each build-up item's key to a part wrapper around its instance. Unknown keys are
        /// ignored, and a repeated key replaces the earlier part. It always returns true.
        /// </summary>
        private Boolean Analyseer()
        {

            foreach (Tuple<String, DhInstantie, string> info in GeefOpbouwItems())
            {
                switch (info.Item1)
                {

                    case "boeiboord":

                        mBoei = new DhKnoopLijnOnderdeelBoei(info.Item2);

                        break;



                    case "daktrim":

                        mDaktrim = new DhKnoopLijnOnderdeelTrim(info.Item2);

                        break;
                    case "mastiek":

                        mMastiek = new DhKnoopLijnOnderdeelMastiek(info.Item2);

                        break;


                    case "dakbedekking":

                        mDakbedekking = new DhKnoopLijnOnderdeelDakbedekking(info.Item2);

                        break;


                    case "regel":

                        mRegel = new DhKnoopLijnOnderdeelRegel(info.Item2);

                        break;

                    case "muurplank":

                        mMuurplank = new DhKnoopLijnOnderdeelMuurplank(info.Item2);
                        break;


                    case "grindstrook":

                        mGrindstrook = new DhKnoopLijnOnderdeelGrindstrook(info.Item2);
                        break;


                    case "kiezelbak":

                        mKiezelbak = new DhKnoopLijnOnderdeelKiezelbak(info.Item2);
                        break;

                }
            }
            return true;

        }


        #endregion

        #region Values Methodes

        /// <summary>
        /// Recomputes the cached values first so the mastic and wall-plate sizes below use current
        /// dimensions, then gives every present part the length of the roof-package top line.
        /// </summary>
        public override void SetPropertiesAndValues()
        {
            BerekenBenodigdeWaardes();



            DhGeLijnSegment datumlijn = new DhGeLijnSegment(BovenkantDakPakket);


            if (mMastiek != null)
            {
                // Non-bitumen coverings keep the mastic part but give it zero length and width, so
                // it adds no material.
                if (mIsBitumen)
                {
                    mMastiek.ZetLengte(datumlijn.Lengte());
                }
                else
                {
                    mMastiek.ZetLengte(0);
                    mMastiek.ZetBreedte(0);

                }
            }




            if (mBoei != null)
            {
                mBoei.ZetLengte(datumlijn.Lengte());
            }

            if (mRegel != null)
            {
                mRegel.ZetLengte(datumlijn.Lengte());

            }

            if (mDaktrim != null)
            {
                mDaktrim.ZetLengte(datumlijn.Lengte());
            
                if (mBoei == null)
                {
                    // Without a fascia the trim height follows the wall plate, e.g. an 18 mm plank
                    // gives 48.
                    mDaktrim.ZetHoogte(mMuurplankDikte + 30);
                }
            }





            if (mMuurplank != null)
            {
                mMuurplank.ZetLengte(datumlijn.Lengte());

                // Example: a 100 mm outer leaf and a 22 mm batten give 132 with a fascia, or 142
                // without one once the margin is 10.
                if (mBoei == null)
                {
                    mMuurplank.ZetBreedte(GeefDikteBuitenBlad() + mRegelBreedte + mMarge);
                }
                else
                {
                    mMuurplank.ZetBreedte(GeefDikteBuitenBlad() + mRegelBreedte);
                }
            

            }

            if (mDakbedekking != null)
            {
                mDakbedekking.ZetLengte(datumlijn.Lengte());

            }

        }

        private void BerekenBenodigdeWaardes()
        {
            mBinnenbladDikte = GeefDikteBinnenBlad();
            mBuitenbladDikte = GeefDikteBuitenBlad();
            mAfstandTotBuitenWand = 0;
            // The inner-wall distance equals the full wall thickness and is what
            // TerugleggingDakConstructie returns.
            mAfstandTotBinnenWand = GeefDikteWand();

            if (mBoei != null)
            {
                mBoeiDikte = mBoei.Dikte;
                mBoeiBreedte = mBoei.Breedte;

            }

            if (mMuurplank != null)
            {
                mMuurplankDikte = mMuurplank.Dikte;

            }


            if (mDakbedekking != null)
            {
                // The material is read from the covering's build-up instance by a fixed property
                // id; without a covering the previous value, initially null, is kept.
                mKenmerkendeGrondstof = mDakbedekking.OpbouwInstantie.GeefEigenschapWaarde<string>(new Guid("f98c70ba-b667-43a1-964b-c279048ef6b4"), null, true, true);
            }

            mIsBitumen = mKenmerkendeGrondstof != null && mKenmerkendeGrondstof.ToLower().Contains("bitumen");



            if (mMastiek != null)
            {
                mMastiekTopBreedte = mMastiek.TopBreedte;
                mMastiekHoogte = mMastiek.Hoogte;
                mMastiekBreedte = mMastiek.Breedte;
                // Slanted face length of the mastic with 2 added to both legs. Example: width 50,
                // top width 10, height 28 gives sqrt(42² + 30²) ≈ 51.6, the width of covering
                // rectangle 1.
                mMastiekSchuinte = Math.Sqrt(Math.Pow(mMastiekBreedte + 2 - mMastiekTopBreedte, 2) + Math.Pow(mMastiekHoogte + 2, 2));

            }

            // A configured upstand height is only used when it exceeds the mastic height and the
            // mastic has no flat top. Otherwise the mastic height wins: e.g. 150 against a 28 high
            // mastic with top width 10 gives 28. Without a mastic its height and top width stay 0,
            // so any positive value is taken as is.
            if (HoogteOpstand != 0)
            {
                if (HoogteOpstand > mMastiekHoogte && mMastiekTopBreedte == 0)
                {
                    mOpstand = HoogteOpstand;

                }
                else
                {
                    mOpstand = mMastiekHoogte;

                }

            }



            // The rectangles take their length from mDakbedekking.Lengte as it is at this moment;
            // SetPropertiesAndValues only calls ZetLengte after this method has run.
            if (mDakbedekking != null)
            {
                DhGePunten lijnpunten = new DhGePunten();


                lijnpunten.Add(new DhGePunt(0, 0, 0));
                lijnpunten.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                lijnpunten.Add(new DhGePunt(mDakbedekking.Lengte, mMastiekSchuinte, 0));
                lijnpunten.Add(new DhGePunt(0, mMastiekSchuinte, 0));

                DhGePolylijn lijn = new DhGePolylijn(lijnpunten);
                lijn.Sluit();

                mDakBedPgoon1 = new DhGePolygoon(lijn);



                DhGePunten lijnpunten2 = new DhGePunten();

                lijnpunten2.Add(new DhGePunt(0, 0, 0));
                lijnpunten2.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                lijnpunten2.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand, 0));
                lijnpunten2.Add(new DhGePunt(0, mOpstand, 0));

                DhGePolylijn lijn2 = new DhGePolylijn(lijnpunten2);
                lijn2.Sluit();

                mDakBedPgoon2 = new DhGePolygoon(lijn2);


                DhGePunten lijnpunten3 = new DhGePunten();

                lijnpunten3.Add(new DhGePunt(0, 0, 0));
                lijnpunten3.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                lijnpunten3.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand - mMastiekHoogte, 0));
                lijnpunten3.Add(new DhGePunt(0, mOpstand - mMastiekHoogte, 0));

                DhGePolylijn lijn3 = new DhGePolylijn(lijnpunten3);
                lijn3.Sluit();

                mDakBedPgoon3 = new DhGePolygoon(lijn3);




                // The batten width is picked up only inside this block, so without a covering it
                // keeps its earlier value, initially 0.
                if (mRegel != null)
                {
                    mRegelBreedte = mRegel.Breedte;
                }

                DhGePunten lijnpunten4 = new DhGePunten();

                lijnpunten4.Add(new DhGePunt(0, 0, 0));
                lijnpunten4.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                // The top strip spans outer leaf, mastic top and batten. Example: 100 + 10 + 22
                // gives a 132 wide rectangle.
                lijnpunten4.Add(new DhGePunt(mDakbedekking.Lengte, mBuitenbladDikte + mMastiekTopBreedte + mRegelBreedte, 0));
                lijnpunten4.Add(new DhGePunt(0, mBuitenbladDikte + mMastiekTopBreedte + mRegelBreedte, 0));

                DhGePolylijn lijn4 = new DhGePolylijn(lijnpunten4);
                lijn4.Sluit();

                mDakBedPgoon4 = new DhGePolygoon(lijn4);



                mMarge = 10;
            }
        }

        /// <summary>
        /// Setbacks use the cached fields, so BerekenBenodigdeWaardes must have run since the parts
        /// or wall changed.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            return mMastiekBreedte + GeefDikteBuitenBlad();
        }

        public override double TerugleggingDakvlak()
        {
            return GeefDikteBuitenBlad();
        }

        public override double TerugleggingDakConstructie()
        {
            return mAfstandTotBinnenWand;
        }
        public override double TerugleggingBuitenblad()
        {
           if (mMastiek != null)
            {
                // With a mastic present the outer-leaf setback is built from the wall plate,
                // upstand and roof layer thicknesses instead of the base value.
                return mMuurplankDikte - mOpstand - DakVlakDikte + DakAfwerkingDikte;
            }
            else
            {

                return base.TerugleggingBuitenblad();
            }

        }

        #endregion


        #region Geometrie
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Recomputes first because the offsets and polygons below depend on the current
            // dimensions and the bitumen flag.
            BerekenBenodigdeWaardes();



            #region schuineMastiek



            if (mIsBitumen && mMastiek != null)
            {


                // The mastic is turned a quarter turn about Y and pushed one outer-leaf thickness
                // along Y from the underside of the roof finish.
                DhGeTransformatie transformatieDakrandterugleggen = new DhGeTransformatie();
                transformatieDakrandterugleggen.RoteerY(Math.PI / 2);
                transformatieDakrandterugleggen.Verplaats(OnderkantDakAfwerking);
                transformatieDakrandterugleggen.Verplaats(new DhGePunt(0, mBuitenbladDikte, 0));

                mMastiek.GeefExtrusie(doelGeometrie, transformatieDakrandterugleggen);
            }



            #endregion

            #region Regel




            if (mRegel != null)
            {
                DhGeTransformatie regeltransformatie = new DhGeTransformatie(OnderkantDakAfwerking);

                // The same batten is extruded twice. With upstand 120, batten height 22 and plank
                // 18 the first sits at z 80, just under the wall plate. With fascia width 150 and
                // margin 10 the second sits at z -20.
                regeltransformatie.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand - mRegelBreedte, mOpstand - mRegel.Hoogte - mMuurplankDikte));

                mRegel.GeefExtrusie(doelGeometrie, regeltransformatie);
                DhGeTransformatie regeltransformatie2 = new DhGeTransformatie(OnderkantDakAfwerking);

                regeltransformatie2.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand - mRegelBreedte, mOpstand - mBoeiBreedte + mMarge));

                mRegel.GeefExtrusie(doelGeometrie, regeltransformatie2);
            }


            #endregion


            #region Boeiboord  (Stramienelement extrustie)
            if (mBoei != null)
            {
                DhGeTransformatie boeibordtransformatie = new DhGeTransformatie(OnderkantDakAfwerking);

                // The fascia's top ends at the upstand height: upstand 120 and fascia width 150
                // put its bottom at z -30, one batten width outward.
                boeibordtransformatie.Verplaats(new DhGePunt(0, -(mAfstandTotBuitenWand + mRegelBreedte), mOpstand - mBoeiBreedte));

                mBoei.GeefExtrusieMassiefElement(doelGeometrie, boeibordtransformatie);
            }

            #endregion




            #region daktrim


            if (mDaktrim != null)
            {
                DhGeTransformatie daktrimtransformatie = new DhGeTransformatie(OnderkantDakAfwerking);
                // Without a fascia the trim moves the margin further outward; the fascia thickness
                // term then holds its previous value, initially 0.
                if (mBoei == null)
                {
                    daktrimtransformatie.Verplaats(new DhGePunt(0, -(mAfstandTotBuitenWand + mBoeiDikte + mRegelBreedte + mMarge), mOpstand));

                }
                else
                {
                    daktrimtransformatie.Verplaats(new DhGePunt(0, -(mAfstandTotBuitenWand + mBoeiDikte + mRegelBreedte), mOpstand));

                }


                mDaktrim.GeefExtrusie(doelGeometrie, daktrimtransformatie);
            }
            #endregion



            #region muurplank





            if (mMuurplank != null)
            {


                // The wall plate is rotated like the mastic and raised to the upstand height on
                // top of the outer leaf.
                DhGeTransformatie dakrandterugleggen = new DhGeTransformatie();
                dakrandterugleggen.RoteerY(DhGeRichting.GradNaarRad(90));
                dakrandterugleggen.Verplaats(OnderkantDakAfwerking);
                dakrandterugleggen.Verplaats(new DhGePunt(0, mBuitenbladDikte, 0));
                dakrandterugleggen.Verplaats(new DhGePunt(0, 0, mOpstand));

                mMuurplank.GeefExtrusieMassiefElement(doelGeometrie, dakrandterugleggen);
            }



            #endregion

            #region Dakbedekking



            if (mDakbedekking != null)
            {






                // Bitumen covering follows the mastic: rectangle 1 is tilted 45 degrees and starts
                // at the mastic top edge, 2 above its height to match the slope length.
                if (mIsBitumen)
                {
                    DhGeTransformatie transformatieDakrandterugleggen = new DhGeTransformatie();
                    transformatieDakrandterugleggen.RoteerX(DhGeRichting.GradNaarRad(-45));
                    transformatieDakrandterugleggen.Verplaats(OnderkantDakAfwerking);
                    transformatieDakrandterugleggen.Verplaats(new DhGePunt(0, mBuitenbladDikte + mMastiekTopBreedte, mMastiekHoogte + 2));


                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon1, transformatieDakrandterugleggen);


                    // Only when the upstand rises above the mastic does a vertical strip cover the
                    // rest, offset by half the covering thickness.
                    if (mMastiekHoogte < mOpstand)
                    {
                        DhGeTransformatie transformatieDakrandterugleggen2 = new DhGeTransformatie();
                        transformatieDakrandterugleggen2.RoteerX(DhGeRichting.GradNaarRad(-90));
                        transformatieDakrandterugleggen2.Verplaats(OnderkantDakAfwerking);
                        transformatieDakrandterugleggen2.Verplaats(new DhGePunt(0, mBuitenbladDikte, 0));
                        transformatieDakrandterugleggen2.Verplaats(new DhGePunt(0, mDakbedekking.Dikte/2, mOpstand + 2));

                        mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon3, transformatieDakrandterugleggen2);
                    }
                
                }
                else
                {
                    // Other coverings get one vertical rectangle as high as the upstand, hanging
                    // down from its top.
                    DhGeTransformatie transformatieDakrandterugleggen = new DhGeTransformatie();
                    transformatieDakrandterugleggen.RoteerX(DhGeRichting.GradNaarRad(-90));
                    transformatieDakrandterugleggen.Verplaats(OnderkantDakAfwerking);
                    transformatieDakrandterugleggen.Verplaats(new DhGePunt(0, 0, mOpstand));

                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon2, transformatieDakrandterugleggen);




                }
                DhGeTransformatie trans4 = new DhGeTransformatie();


                trans4.Verplaats(OnderkantDakAfwerking);
                // The flat top strip lies horizontally 2 above the upstand, starting at the outer
                // face of the batten.
                trans4.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand - mRegelBreedte, mOpstand + 2));


                mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon4, trans4);


            }


            #endregion


            // The base geometry is added last, after this edge's own parts.
            base.VerwerkKnoopGeometrie(doelGeometrie);

        }

        #endregion Geometrie

    }
}

/*
 * Builds a flat-roof edge where the wall rises past the roof as an upstand with battens,
 * insulation, plate, wall plank, trim, mastic and covering. The constructor fills the part fields
 * from the opbouw items only when the base analysis succeeds. BerekenBenodigdeWaardes recomputes
 * the shared size fields and the profile polygons, and both SetPropertiesAndValues and
 * VerwerkKnoopGeometrie call it first. The Teruglegging overrides therefore return values from the
 * latest of those calls, or the constructor defaults before either has run. Parts that are absent
 * stay null and are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Stramien.Geometrie;
using Stramien.Geometrie;
using DhObject;
using DhDaken;
using DhGeometrie;
using DorviNo;
using GalreLin;

namespace Stramien.Gevel
{
    internal class DhKnooplijnDak_Wand_Dakrand_Plat_Dak_DoorlopendMetselwerk_Brede_Dakrand : DhKnooplijnDak_Wand_Dakrand_Plat_Dak
    {
        private DhKnoopLijnOnderdeelMastiek mMastiek;
        private DhKnoopLijnOnderdeelTrim mDaktrim;
        private DhKnoopLijnOnderdeelDakbedekking mDakbedekking;
        private DhKnoopLijnOnderdeelRegel mRegel;
        private DhKnoopLijnOnderdeelIsolatie mIsolatie;
        private DhKnoopLijnOnderdeelPlaat mPlaat;
        private DhKnoopLijnOnderdeelMuurplank mMuurplank;
        private DhKnoopLijnOnderdeelGrindstrook mGrindstrook;
        private DhKnoopLijnOnderdeelKiezelbak mKiezelbak;

        /// <summary>
        /// True when the covering's material property contains "bitumen"; it decides the mastic
        /// sizing and which covering strips are placed.
        /// </summary>
        private bool mIsBitumen;

        /// <summary>
        /// Slanted length of the mastic face, used as the height of covering strip 1.
        /// </summary>
        private double mMastiekSchuinte;
        private double mMastiekTopBreedte;
        private double mMastiekHoogte;
        private double mMastiekBreedte;

        // Dikte's
        private double mAfstandTotBuitenWand;
        private double mAfstandTotBinnenWand;
        private double mBinnenbladDikte;
        private double mOpstand;
        private double mMuurplankDikte;
        private double mMuurplankBreedte;
        private double mPlaatDikte;
        private double mRegelBreedte;
        private double mRegelHoogte;
        private double mDikteSpouwTotaal;


        /// <summary>
        /// Outward margin added to the wall plank width and to the trim offset; set to 10 only when
        /// a covering is present, otherwise it stays 0 or keeps an earlier value.
        /// </summary>
        private double mMarge;
        private String mKenmerkendeGrondstof;

        // Vormen
        private DhGePolygoon mDakBedPgoon1;
        private DhGePolygoon mDakBedPgoon2;
        private DhGePolygoon mDakBedPgoon3;
        private DhGePolygoon mDakBedPgoon4;
        private DhGePolygoon mIsolatiePgoon;

        public DhKnooplijnDak_Wand_Dakrand_Plat_Dak_DoorlopendMetselwerk_Brede_Dakrand(DhInstantie instantie)
            : base(instantie)
        {
            // Starting values; BerekenBenodigdeWaardes overwrites all four, the upstand only when
            // HoogteOpstand is non-zero.
            mAfstandTotBuitenWand = 100;
            mBinnenbladDikte = 100;
            mOpstand = 120;
            mDikteSpouwTotaal = 70;

            // The own item lookup runs only when the DhKnooplijn analysis reports success;
            // otherwise every part field stays null.
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }

        /// <summary>
        /// Extends the base list of identifying ids with the three for this roof-edge variant.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> lijst = base.OnderscheidendeDOIDs();

            lijst.Add(KNST.DakrandPlatDak);
            lijst.Add(KNOPB.DakrandStandaard);
            lijst.Add(KNKM.OnderleggerPlatdakDakTegenMuur);

            return lijst;
        }

        public override List<System.Guid> OnderscheidendeSamenstellingDOIDS()
        {
            List<Guid> lijst = base.OnderscheidendeSamenstellingDOIDS();

            lijst.Add(ODSO.AansluitingDak_gevel);
            lijst.Add(ODOPB.DakrandDoorlopendMetselwerk);
            lijst.Add(ODKM.OnderleggerBredeDakrand);

            return lijst;
        }

        /// <summary>
        /// Maps each opbouw item by its exact name onto a part field; unknown names are ignored and
        /// a repeated name replaces the earlier part. Always returns true.
        /// </summary>
        private bool Analyseer()
        {
            foreach (var item in GeefOpbouwItems())
            {
                switch (item.Item1)
                {
                    case "daktrim":
                        mDaktrim = new DhKnoopLijnOnderdeelTrim(item.Item2);
                        break;
                    case "mastiek":
                        mMastiek = new DhKnoopLijnOnderdeelMastiek(item.Item2);
                        break;
                    case "dakbedekking":
                        mDakbedekking = new DhKnoopLijnOnderdeelDakbedekking(item.Item2);
                        break;
                    case "isolatie":
                        mIsolatie = new DhKnoopLijnOnderdeelIsolatie(item.Item2);
                        break;
                    case "regel":
                        mRegel = new DhKnoopLijnOnderdeelRegel(item.Item2);
                        break;
                    case "plaat":
                        mPlaat = new DhKnoopLijnOnderdeelPlaat(item.Item2);
                        break;
                    case "muurplank":
                        mMuurplank = new DhKnoopLijnOnderdeelMuurplank(item.Item2);
                        break;
                    case "grindstrook":
                        mGrindstrook = new DhKnoopLijnOnderdeelGrindstrook(item.Item2);
                        break;
                    case "kiezelbak":
                        mKiezelbak = new DhKnoopLijnOnderdeelKiezelbak(item.Item2);
                        break;
                    default:
                        break;
                }
            }

            return true;
        }

        public override void SetPropertiesAndValues()
        {
            BerekenBenodigdeWaardes();

            // Every part length below is the length of the visible top of the roof package.
            DhGeLijnSegment zichtbareDakzijde = new DhGeLijnSegment(BovenkantDakPakket);

            if (mMastiek != null)
            {
                // Only bitumen coverings get a sized mastic strip; otherwise its length and width
                // are set to 0.
                if (mIsBitumen)
                {
                    mMastiek.ZetLengte(zichtbareDakzijde.Lengte());
                }
                else
                {
                    mMastiek.ZetLengte(0);
                    mMastiek.ZetBreedte(0);
                }
            }

            if (mRegel != null)
            {
                mRegel.ZetLengte(zichtbareDakzijde.Lengte());
            }

            if (mIsolatie != null)
            {
                mIsolatie.ZetLengte(zichtbareDakzijde.Lengte());
                // Rounds the batten height down to a multiple of 5: a height of 47 gives 45.
                mIsolatie.ZetDikte((int)Math.Floor(mRegelHoogte / 5) * 5);
            }

            if (mPlaat != null)
            {
                mPlaat.ZetLengte(zichtbareDakzijde.Lengte());
                // The plate spans the upstand plus the roof layer without its finish.
                mPlaat.ZetBreedte(mOpstand + DakVlakDikte - DakAfwerkingDikte);
            }

            if (mDaktrim != null)
            {
                mDaktrim.ZetLengte(zichtbareDakzijde.Lengte());

                if (mMuurplank != null)
                {
                    // Trim height is the wall plank thickness plus 30, so 22 gives 52; without a
                    // wall plank the trim keeps its own height.
                    mDaktrim.ZetHoogte(mMuurplankDikte + 30);
                }
            }

            if (mMuurplank != null)
            {
                mMuurplank.ZetLengte(zichtbareDakzijde.Lengte());
                // With wall 300, inner leaf 100, outer distance 0, batten height 50, plate 18 and
                // margin 10 the width is 200 + 0 + 50 + 18 + 10 = 278.
                mMuurplank.ZetBreedte(mAfstandTotBinnenWand - mBinnenbladDikte + mAfstandTotBuitenWand + mRegelHoogte + mPlaatDikte + mMarge);
            }

            if (mDakbedekking != null)
            {
                mDakbedekking.ZetLengte(zichtbareDakzijde.Lengte());
            }
        }

        private void BerekenBenodigdeWaardes() // Voor gekruiste dikte's verandert de tekening soms dus worden sommige variabellen opnieuw gezet.
        {
            // The outer distance is fixed to 0 here, so the cavity total is the full wall
            // thickness minus the inner leaf.
            mBinnenbladDikte = GeefDikteBinnenBlad();
            mAfstandTotBuitenWand = 0;
            mAfstandTotBinnenWand = GeefDikteWand();
            mDikteSpouwTotaal = mAfstandTotBinnenWand - mBinnenbladDikte;
            // The material is read from the covering's instance by property id; ToLower makes the
            // bitumen test case-insensitive, and a missing covering or value counts as
            // non-bitumen.
            mKenmerkendeGrondstof = mDakbedekking != null ? mDakbedekking.OpbouwInstantie.GeefEigenschapWaarde<string>(new Guid("f98c70ba-b667-43a1-964b-c279048ef6b4")) : null;
            mIsBitumen = mKenmerkendeGrondstof != null && mKenmerkendeGrondstof.ToLower().Contains("bitumen");

            if (mMuurplank != null)
            {
                mMuurplankBreedte = mMuurplank.Breedte;
                mMuurplankDikte = mMuurplank.Dikte;
            }

            if (mPlaat != null)
            {
                mPlaatDikte = mPlaat.Dikte;
            }

            if (mRegel != null)
            {
                mRegelBreedte = mRegel.Breedte;
                mRegelHoogte = mRegel.Hoogte;
            }

            if (mMastiek != null)
            {
                mMastiekTopBreedte = mMastiek.TopBreedte;
                mMastiekHoogte = mMastiek.Hoogte;
                mMastiekBreedte = mMastiek.Breedte;
                // Both legs get 2 added: width 30, top width 2 and height 38 give sqrt(30² + 40²)
                // = 50.
                mMastiekSchuinte = Math.Sqrt(Math.Pow(mMastiekBreedte + 2 - mMastiekTopBreedte, 2) + Math.Pow(mMastiekHoogte + 2, 2));
            }

            // With HoogteOpstand 0 the upstand keeps its previous value (120 at first). Otherwise
            // the given height is used only if it exceeds the mastic height and the mastic has no
            // top width, else the mastic height is used. Without mastic both are 0, so any
            // positive HoogteOpstand is taken.
            if (HoogteOpstand != 0)
            {
                if ((HoogteOpstand > mMastiekHoogte) && (mMastiekTopBreedte == 0))
                {
                    mOpstand = HoogteOpstand;
                }
                else
                {
                    mOpstand = mMastiekHoogte;
                }
            }

            if (mIsolatie != null)
            {
                // Rectangle of the current insulation length by the upstand-plus-roof height minus
                // two batten widths, leaving room for the battens below and above it.
                DhGePunten punten = new DhGePunten();
                punten.Add(new DhGePunt(0, 0, 0));
                punten.Add(new DhGePunt(mIsolatie.Lengte, 0, 0));
                punten.Add(new DhGePunt(mIsolatie.Lengte, mOpstand + DakVlakDikte - DakAfwerkingDikte - mRegelBreedte * 2, 0));
                punten.Add(new DhGePunt(0, mOpstand + DakVlakDikte - DakAfwerkingDikte - (+mRegelBreedte * 2), 0));

                DhGePolylijn isolatieLijn = new DhGePolylijn(punten);
                isolatieLijn.Sluit();

                mIsolatiePgoon = new DhGePolygoon(isolatieLijn);
            }

            if (mDakbedekking != null)
            {
                // Strip 1 covers the slanted mastic face.
                DhGePunten punten1 = new DhGePunten();
                punten1.Add(new DhGePunt(0, 0, 0));
                punten1.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                punten1.Add(new DhGePunt(mDakbedekking.Lengte, mMastiekSchuinte, 0));
                punten1.Add(new DhGePunt(0, mMastiekSchuinte, 0));

                DhGePolylijn dakbed1 = new DhGePolylijn(punten1);
                dakbed1.Sluit();

                mDakBedPgoon1 = new DhGePolygoon(dakbed1);

                // Strip 2 is the straight upstand covering for non-bitumen roofs; its far edge is
                // 2 wider at the base and 2 higher at the top.
                DhGePunten punten2 = new DhGePunten();
                punten2.Add(new DhGePunt(0, 0, 0));
                punten2.Add(new DhGePunt(mDakbedekking.Lengte + 2, 0, 0));
                punten2.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand + 2, 0));
                punten2.Add(new DhGePunt(0, mOpstand, 0));

                DhGePolylijn dakbed2 = new DhGePolylijn(punten2);
                dakbed2.Sluit();

                mDakBedPgoon2 = new DhGePolygoon(dakbed2);

                // Strip 3 covers the upstand above the mastic; it has zero height when the mastic
                // height equals the upstand.
                DhGePunten punten3 = new DhGePunten();
                punten3.Add(new DhGePunt(0, 0, 0));
                punten3.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                punten3.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand - mMastiekHoogte, 0));
                punten3.Add(new DhGePunt(0, mOpstand - mMastiekHoogte, 0));

                DhGePolylijn dakbed3 = new DhGePolylijn(punten3);
                dakbed3.Sluit();

                mDakBedPgoon3 = new DhGePolygoon(dakbed3);

                // Strip 4 lies across the wall plank width plus the mastic top width.
                DhGePunten punten4 = new DhGePunten();
                punten4.Add(new DhGePunt(0, 0, 0));
                punten4.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                punten4.Add(new DhGePunt(mDakbedekking.Lengte, mMuurplankBreedte + mMastiekTopBreedte, 0));
                punten4.Add(new DhGePunt(0, mMuurplankBreedte + mMastiekTopBreedte, 0));

                DhGePolylijn dakbed4 = new DhGePolylijn(punten4);
                dakbed4.Sluit();

                mDakBedPgoon4 = new DhGePolygoon(dakbed4);

                mMarge = 10;
            }
        }

        /// <summary>
        /// With mastic, the finish steps back by the mastic width beyond the roof-layer setback.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            if (mMastiek != null)
            {
                return mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte + mMastiekBreedte;
            }
            else
            {
                return base.TerugleggingDakAfwerking();
            }
        }

        public override double TerugleggingDakvlak()
        {
            return mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte;
        }

        public override double TerugleggingDakConstructie()
        {
            return mDikteSpouwTotaal;
        }

        public override double TerugleggingBuitenblad()
        {
            // Plank thickness 22, upstand 120, roof layer 300 and finish 10 give 22 - 120 - 300 +
            // 10 = -388.
            return mMuurplankDikte - mOpstand - DakVlakDikte + DakAfwerkingDikte;
        }

        public override double TerugleggingBinnenblad()
        {
            return -DakConstructieDikte;
        }

        public override double TerugleggingIsolatie()
        {
            return -(mOpstand + (DakVlakDikte - DakAfwerkingDikte - (mMuurplankDikte)));
        }

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Recomputed here so the geometry follows the current wall and part sizes even if
            // SetPropertiesAndValues was not called.
            BerekenBenodigdeWaardes();

            // The mastic is turned upright and set behind cavity, plate and batten, the same
            // distance TerugleggingDakvlak returns.
            if (mIsBitumen && mMastiek != null)
            {
                DhGeTransformatie mastiekTrans = new DhGeTransformatie();
                mastiekTrans.RoteerY(Math.PI / 2);
                mastiekTrans.Verplaats(OnderkantDakAfwerking);
                mastiekTrans.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte, 0));

                mMastiek.GeefExtrusie(doelGeometrie, mastiekTrans);
            }

            if (mRegel != null)
            {
                // Two battens are placed: one at roof-layer depth below the top of the finish, one
                // at the top of the upstand, a batten width below it.
                DhGeTransformatie regelTrans = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.ZAs(), DhGeRichting.YAs(), BovenkantDakAfwerking);
                regelTrans.Verplaats(new DhGePunt(0, mDikteSpouwTotaal, -DakVlakDikte));
                mRegel.GeefExtrusie(doelGeometrie, regelTrans);

                DhGeTransformatie regelTrans2 = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.ZAs(), DhGeRichting.YAs(), OnderkantDakAfwerking);
                regelTrans2.Verplaats(new DhGePunt(0, mDikteSpouwTotaal, mOpstand - mRegelBreedte));
                mRegel.GeefExtrusie(doelGeometrie, regelTrans2);
            }

            if (mIsolatie != null)
            {
                DhGeTransformatie isolatieTrans = new DhGeTransformatie(BovenkantDakAfwerking);
                isolatieTrans.RoteerX(DhGeRichting.GradNaarRad(90), BovenkantDakAfwerking);
                // The insulation sits between the two battens, shifted by half its thickness and
                // lifted by one batten width.
                isolatieTrans.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mIsolatie.Dikte / 2, -DakVlakDikte + mRegelBreedte));

                mIsolatie.Plaats(doelGeometrie, mIsolatiePgoon, isolatieTrans);
            }

            if (mPlaat != null)
            {
                DhGeTransformatie plaatTrans = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), OnderkantDakAfwerking);
                plaatTrans.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mRegelHoogte, mOpstand));
                mPlaat.GeefExtrusieMassiefElement(doelGeometrie, plaatTrans);
            }

            if (mDaktrim != null)
            {
                DhGeTransformatie daktrim = new DhGeTransformatie(OnderkantDakAfwerking);
                daktrim.RoteerX(DhGeRichting.GradNaarRad(-1), OnderkantDakAfwerking);
                // The trim is tilted 1 degree and lifted by tan(1°) times the plank width to
                // follow the sloped plank; a width of 278 adds about 4.9.
                daktrim.Verplaats(new DhGePunt(0, -(mAfstandTotBuitenWand + mMarge), (Math.Tan(1 * ((Math.PI / 180))) * mMuurplankBreedte) + mOpstand));
                mDaktrim.GeefExtrusie(doelGeometrie, daktrim);
            }


            if (mMuurplank != null)
            {
                DhGeTransformatie muurPlankTrans = new DhGeTransformatie();
                muurPlankTrans.RoteerY(DhGeRichting.GradNaarRad(90));
                muurPlankTrans.RoteerX(DhGeRichting.GradNaarRad(-1));
                muurPlankTrans.Verplaats(OnderkantDakAfwerking);
                // The plank gets the same 1 degree tilt and sits on top of the upstand behind
                // batten and plate.
                muurPlankTrans.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + (mRegelHoogte + mPlaatDikte), mOpstand));
                mMuurplank.GeefExtrusieMassiefElement(doelGeometrie, muurPlankTrans);
            }

            if (mDakbedekking != null)
            {
                if (mIsBitumen)
                {
                    DhGeTransformatie dakbedekking = new DhGeTransformatie();
                    dakbedekking.RoteerX(DhGeRichting.GradNaarRad(-45));
                    dakbedekking.Verplaats(OnderkantDakAfwerking);
                    // Strip 1 is laid at 45 degrees over the mastic slope, starting past the
                    // mastic top width and 2 above the mastic height.
                    dakbedekking.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte + mMastiekTopBreedte, mMastiekHoogte + 2));

                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon1, dakbedekking);

                    // Strip 3 is placed upright only when the upstand rises above the mastic.
                    if (mMastiekHoogte < mOpstand)
                    {
                        DhGeTransformatie dakbedekking1 = new DhGeTransformatie();
                        dakbedekking1.RoteerX(DhGeRichting.GradNaarRad(-90));
                        dakbedekking1.Verplaats(OnderkantDakAfwerking);
                        dakbedekking1.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte + mDakbedekking.Dikte / 2, mOpstand + 2));

                        mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon3, dakbedekking1);
                    }
                }

                else
                {
                    // Non-bitumen coverings get strip 2 upright against the upstand instead of
                    // strips 1 and 3.
                    DhGeTransformatie dakbedekking = new DhGeTransformatie();
                    dakbedekking.RoteerX(DhGeRichting.GradNaarRad(-90));
                    dakbedekking.Verplaats(OnderkantDakAfwerking);
                    dakbedekking.Verplaats(new DhGePunt(0, mDikteSpouwTotaal + mPlaatDikte + mRegelHoogte, mOpstand + 2));

                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon2, dakbedekking);
                }

                //Daktrim
                DhGeTransformatie dakbedekking2 = new DhGeTransformatie();
                // Strip 4 follows the trim's 1 degree slope and offset, 2 higher so it lies on the
                // trim.
                dakbedekking2.RoteerX(DhGeRichting.GradNaarRad(-1));
                dakbedekking2.Verplaats(OnderkantDakAfwerking);
                dakbedekking2.Verplaats(new DhGePunt(0, -(mAfstandTotBuitenWand + mMarge), (Math.Tan(1 * ((Math.PI / 180))) * mMuurplankBreedte) + mOpstand + 2));

                mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon4, dakbedekking2);
            }

            // Base geometry is added after this knot's own parts.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}

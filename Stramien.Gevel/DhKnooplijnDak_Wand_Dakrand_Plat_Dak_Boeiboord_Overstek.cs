/*
 * Builds the construction detail for a flat-roof edge where a fascia board closes off a roof
 * overhang. It collects the parts of the build-up by keyword, works out their sizes from the
 * overhang, the upstand and the wall layers, and places their extruded geometry. Analyseer runs
 * once from the constructor and fills the part fields. BerekenBenodigdeWaardes then recomputes
 * every derived field from those parts, and it runs at the start of SetPropertiesAndValues, the
 * setback methods and VerwerkKnoopGeometrie, so these can be called in any order. Parts are
 * positioned relative to the underside of the roof finish or of the roof plane before the base
 * class adds its own geometry.
 */
namespace Stramien.Gevel {

    using System;
    using System.Collections.Generic;
    using DhGeometrie;
    using DhGeometrie = global::DhGeometrie;
    using DhObject;
    using GalreLin;

    /// <summary>
    /// Each part field stays null when the build-up has no item with the matching keyword, and
    /// every later step checks the field before using it.
    /// </summary>
    public class DhKnooplijnDak_Wand_Dakrand_Plat_Dak_Boeiboord_Overstek : DhKnooplijnDak_Wand_Dakrand_Plat_Dak {

        //Deelobject variabelen
        private DhKnoopLijnOnderdeelBoei mBoei;
        private DhKnoopLijnOnderdeelMastiek mMastiek;
        private DhKnoopLijnOnderdeelTrim mDaktrim;
        private DhKnoopLijnOnderdeelDakbedekking mDakbedekking;
        private DhKnoopLijnOnderdeelRegel mRegel;
        /// <summary>
        /// A second batten object is built from the same build-up item as mRegel, so its length can
        /// be set for the vertical battens without changing the length used for the horizontal
        /// battens.
        /// </summary>
        private DhKnoopLijnOnderdeelRegel mRegel1;
        private DhKnoopLijnOnderdeelPlaat mPlaat;
        private DhKnoopLijnOnderdeelKlos mKlos;
        private DhKnoopLijnOnderdeelAfwerking mAfwerking;
        private DhKnoopLijnOnderdeelGrindstrook mGrindstrook;
        private DhKnoopLijnOnderdeelKiezelbak mKiezelbak;

        //Regel variabelen
        private double mCorrectieBoeiboordOverstek;
        /// <summary>
        /// This is reset to 0 on every recalculation, so every placement offset that subtracts it
        /// is currently unshifted.
        /// </summary>
        private double mAfstandTotBuitenWand;
        /// <summary>
        /// This is true only when the roof covering's characteristic raw material contains
        /// "bitumen", ignoring case. It controls whether mastic is drawn and which upstand strips
        /// the covering gets.
        /// </summary>
        private Boolean mIsBitumen;
        private double mMarge;
        private double mOpstand;
        private double mBinnenbladDikte;
        private double mBuitenbladDikte;
        private double mStijlLengte;
        private double mSpouwDikte;
        private double mAfstandTotBinnenWand;
        private double mMastiekSchuinte;
        private double mMastiekBreedte;
        private double mMastiekTopBreedte;
        private double mMastiekHoogte;
        private double mRegelBreedte;
        private double mRegelHoogte;
        private double mAfwerkingDikte;
        private double mBoeiDikte;
        private double mBoeiBreedte;
        private double mPlaatDikte;


        //Klos variabelen
        private double mKlosHoh;
        /// <summary>
        /// This is the number of whole 610 spacings that fit in the roof-edge length. It is used as
        /// the repeat count for both the blocks and the vertical battens.
        /// </summary>
        private int mAantalKlossen;
        private double mKlosHoogte;
        /// <summary>
        /// This is the offset along the edge to the first block, chosen so the row of blocks is
        /// centred on the edge.
        /// </summary>
        private double mBeginCorrectieKlos;

        /// <summary>
        /// Holds the raw-material property of the roof covering, or null when there is no covering
        /// or the property has no value.
        /// </summary>
        private string mKenmerkendeGrondstof;

        // Dakbedekking polygonen
        private DhGeometrie.DhGePolygoon mDakBedPgoon1;
        private DhGeometrie.DhGePolygoon mDakBedPgoon2;
        private DhGeometrie.DhGePolygoon mDakBedPgoon3;
        private DhGeometrie.DhGePolygoon mDakBedPgoon4;





        #region constructor

        /// <summary>
        /// The part fields are filled only when the base analysis succeeds. Otherwise every part
        /// stays null and all later steps skip them.
        /// </summary>
        public DhKnooplijnDak_Wand_Dakrand_Plat_Dak_Boeiboord_Overstek(DhInstantie instantie) : base(instantie) {
            if (base.Analyseer()) {
                Analyseer();
            }
        }

        #endregion constructor

        /// <summary>
        /// Extends the base identifier list with three entries that distinguish this flat-roof edge
        /// with fascia and overhang.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs() {
            var maakDOIDs = base.OnderscheidendeDOIDs();
            maakDOIDs.Add(KNST.DakrandPlatDak);
            maakDOIDs.Add(KNOPB.DakrandStandaard);
            maakDOIDs.Add(KNKM.OnderleggerPlatdakMetOverstek);

            return maakDOIDs;
        }

        public override List<Guid> OnderscheidendeSamenstellingDOIDS() {
            return base.OnderscheidendeSamenstellingDOIDS();
        }


        #region analyseren

        /// <summary>
        /// Maps each keyword in the build-up to its part field. An unknown keyword is ignored, and
        /// a repeated keyword overwrites the earlier part. The method always returns true.
        /// </summary>
        private Boolean Analyseer() {
            foreach (var item in GeefOpbouwItems()) {
                switch (item.Item1) {
                    case "boeiboord":
                        mBoei = new DhKnoopLijnOnderdeelBoei(item.Item2);
                        break;
                    case "daktrim":
                        mDaktrim = new DhKnoopLijnOnderdeelTrim(item.Item2);
                        break;
                    case "mastiek":
                        mMastiek = new DhKnoopLijnOnderdeelMastiek(item.Item2);
                        break;
                    case "dakbedekking":
                        mDakbedekking = new DhKnoopLijnOnderdeelDakbedekking(item.Item2);
                        break;
                    case "grindstrook":
                        mGrindstrook = new DhKnoopLijnOnderdeelGrindstrook(item.Item2);
                        break;
                    case "kiezelbak":
                        mKiezelbak = new DhKnoopLijnOnderdeelKiezelbak(item.Item2);
                        break;
                    case "regel":
                        mRegel = new DhKnoopLijnOnderdeelRegel(item.Item2);
                        mRegel1 = new DhKnoopLijnOnderdeelRegel(item.Item2);
                        break;
                    case "plaat":
                        mPlaat = new DhKnoopLijnOnderdeelPlaat(item.Item2);
                        break;
                    case "klos":
                        mKlos = new DhKnoopLijnOnderdeelKlos(item.Item2);
                        break;
                    case "afwerking":
                        mAfwerking = new DhKnoopLijnOnderdeelAfwerking(item.Item2);
                        break;
                }
            }

            return true;
        }

        #endregion analyseren




        #region propertiesVullen
        /// <summary>
        /// Derived values are recomputed first, because the widths below depend on mOpstand,
        /// mKlosHoogte and mMarge.
        /// </summary>
        public override void SetPropertiesAndValues() {
            BerekenBenodigdeWaardes();

            // The length of the top-of-roof-pack segment is the run length given to every part
            // along the edge.
            DhGeLijnSegment dakhoogteLijn = new DhGeLijnSegment(BovenkantDakPakket);

            if (mMastiek != null) {
                if (mIsBitumen) {
                    mMastiek.ZetLengte(dakhoogteLijn.Lengte());
                }
                else {
                    // Non-bitumen roofs get zero-length mastic, so the part stays in the build-up
                    // but has no extent.
                    mMastiek.ZetLengte(0);
                }
            }

            if (mBoei != null) {
                mBoei.ZetLengte(dakhoogteLijn.Lengte());
                // The fascia width stacks every layer it must cover: upstand, structural roof
                // thickness without finish, block height, batten width, finish thickness and the 5
                // margin.
                mBoei.ZetBreedte(mOpstand + (DakVlakDikte - DakAfwerkingDikte) + mKlosHoogte + mRegelBreedte + mAfwerkingDikte + mMarge);
            }

            if (mDaktrim != null) {
                mDaktrim.ZetLengte(dakhoogteLijn.Lengte());
            }

            if (mDakbedekking != null) {
                mDakbedekking.ZetLengte(dakhoogteLijn.Lengte());
            }

            if (mRegel != null) {
                mRegel.ZetLengte(dakhoogteLijn.Lengte());
            }

            if (mPlaat != null) {
                mPlaat.ZetLengte(dakhoogteLijn.Lengte());
                mPlaat.ZetBreedte(mOpstand);
            }

            if (mAfwerking != null) {
                mAfwerking.ZetLengte(dakhoogteLijn.Lengte());
                // The soffit finish spans the overhang less the fascia and a margin on each side.
                // For example, with an overhang of 300 and a fascia of 22 the width is 300 − 22 −
                // 10 = 268.
                mAfwerking.ZetBreedte(OverstekMaat - mBoeiDikte - mMarge * 2);
            }

            if (mKlos != null) {
                // Blocks exist only for overhangs over 100. For a smaller overhang the length is
                // 0, which matches mKlosHoogte being 0 in that case.
                if (OverstekMaat > 100) {
                    // Each block reaches across the cavity and the outer leaf and out to the back
                    // of the fascia.
                    mKlos.ZetLengte(mSpouwDikte + mBuitenbladDikte + OverstekMaat - mBoeiDikte);
                }
                else {
                    mKlos.ZetLengte(0);
                }
            }
        }

        #endregion propertiesVullen

        #region benodigeWaardesOphalen

        /// <summary>
        /// Reads wall, part and roof properties into the fields used by sizing, setbacks and
        /// placement. The method has no side effects beyond those fields, so it can be repeated
        /// safely before each use.
        /// </summary>
        private void BerekenBenodigdeWaardes() {
            DhGeLijnSegment dakhoogteLijn = new DhGeLijnSegment(BovenkantDakPakket);

            mBinnenbladDikte = GeefDikteBinnenBlad();
            mBuitenbladDikte = GeefDikteBuitenBlad();
            mSpouwDikte = GhostWand.DikteLuchtSpouw;
            // The absolute value keeps this distance positive whichever sign the wall offset has.
            mAfstandTotBinnenWand = Math.Abs(GeefOffsetTotBinnenzijdeWand());
            mAfstandTotBuitenWand = 0;

            mKenmerkendeGrondstof = mDakbedekking != null
                ? mDakbedekking.OpbouwInstantie.GeefEigenschapWaarde<string>(new Guid("f98c70ba-b667-43a1-964b-c279048ef6b4"), null, true, true)
                : null;
            // A null raw material makes this false without calling ToLower.
            mIsBitumen = mKenmerkendeGrondstof != null && mKenmerkendeGrondstof.ToLower().Contains("bitumen");




            if (mBoei != null) {
                mBoeiBreedte = mBoei.Breedte;
                mBoeiDikte = mBoei.Dikte;
            }

            // The fascia correction is the smaller of the overhang and the fascia thickness. For
            // example, with an overhang of 18 and a 22 fascia it is 18, and with an overhang of
            // 300 it is 22. Without a fascia the previous value stays.
            if (mBoei != null) {
                if (OverstekMaat <= mBoeiDikte) {
                    mCorrectieBoeiboordOverstek = OverstekMaat;
                }
                else {
                    mCorrectieBoeiboordOverstek = mBoeiDikte;
                }
            }

            if (mMastiek != null) {
                // The slant is the hypotenuse of the mastic slope, with legs Breedte + 2 − top
                // width and height + 2. For example, with legs of 32 and 32 it is about 45.25. It
                // sets the width of the covering strip laid over the mastic.
                mMastiekSchuinte = Math.Sqrt(Math.Pow(mMastiek.Breedte + 2 - mMastiekTopBreedte, 2) + Math.Pow(mMastiekHoogte + 2, 2));
                if (mIsBitumen) {
                    // Mastic width only feeds the finish setback for bitumen roofs. Otherwise it
                    // keeps its earlier value, 0 on a fresh instance.
                    mMastiekBreedte = mMastiek.Breedte;
                }

                mMastiekTopBreedte = mMastiek.TopBreedte;
                mMastiekHoogte = mMastiek.Hoogte;
            }


            if (mRegel != null) {
                mRegelHoogte = mRegel.Hoogte;
                mRegelBreedte = mRegel.Breedte;
            }

            if (mAfwerking != null) {
                mAfwerkingDikte = mAfwerking.Dikte;
            }

            if (mPlaat != null)
            {
                mPlaatDikte = mPlaat.Dikte;
            }

            // Each of the four covering strips is a closed rectangle in local X/Y, with the
            // covering length along X and a strip width along Y. The transforms in
            // VerwerkKnoopGeometrie tilt and move them into place.
            if (mDakbedekking != null) {

                var dp11 = new DhGePunten();
                dp11.Add(new DhGePunt(0, 0, 0));
                dp11.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                dp11.Add(new DhGePunt(mDakbedekking.Lengte, mMastiekSchuinte, 0));
                dp11.Add(new DhGePunt(0, mMastiekSchuinte, 0));
                var dpl11 = new DhGePolylijn(dp11);
                dpl11.Sluit();
                mDakBedPgoon1 = new DhGePolygoon(dpl11);

                var dp12 = new DhGePunten();
                dp12.Add(new DhGePunt(0, 0, 0));
                dp12.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                dp12.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand, 0));
                dp12.Add(new DhGePunt(0, mOpstand, 0));
                var dpl12 = new DhGePolylijn(dp12);
                dpl12.Sluit();
                mDakBedPgoon2 = new DhGePolygoon(dpl12);

                // This strip covers the part of the upstand that lies above the mastic, so its
                // width is the upstand minus the mastic height.
                var dp13 = new DhGePunten();
                dp13.Add(new DhGePunt(0, 0, 0));
                dp13.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                dp13.Add(new DhGePunt(mDakbedekking.Lengte, mOpstand - mMastiekHoogte, 0));
                dp13.Add(new DhGePunt(0, mOpstand - mMastiekHoogte, 0));
                var dpl13 = new DhGePolylijn(dp13);
                dpl13.Sluit();
                mDakBedPgoon3 = new DhGePolygoon(dpl13);

                // This strip lies flat across the top of the edge and spans the fascia correction,
                // plate, batten height and mastic top width.
                var dp14 = new DhGePunten();
                dp14.Add(new DhGePunt(0, 0, 0));
                dp14.Add(new DhGePunt(mDakbedekking.Lengte, 0, 0));
                dp14.Add(new DhGePunt(mDakbedekking.Lengte, mCorrectieBoeiboordOverstek + mPlaatDikte + mRegelHoogte + mMastiekTopBreedte, 0));
                dp14.Add(new DhGePunt(0, mCorrectieBoeiboordOverstek + mPlaatDikte + mRegelHoogte + mMastiekTopBreedte, 0));
                var dpl14 = new DhGePolylijn(dp14);
                dpl14.Sluit();
                mDakBedPgoon4 = new DhGePolygoon(dpl14);
                
            }

            // The margin is a fixed gap of 5, used between the fascia and upstand, on both sides
            // of the soffit finish and in the trim offset.
            mMarge = 5; //rand die tussen de boeiboord en opstand is

            // The configured upstand height is used only when it exceeds the mastic height and the
            // mastic has no top width. Otherwise the mastic height is used. When HoogteOpstand is
            // 0, mOpstand keeps its earlier value.
            if(HoogteOpstand != 0) {
                if (HoogteOpstand > mMastiekHoogte && mMastiekTopBreedte == 0) {
                    mOpstand = HoogteOpstand;
                }
                else {
                    mOpstand = mMastiekHoogte;
                }
            }
            

            mKlosHoh = 610;
            // This counts the whole centre spacings in the edge. For example, 3000 / 610 = 4.92
            // floors to 4.
            mAantalKlossen = (int)Math.Floor(dakhoogteLijn.Lengte() / mKlosHoh);
            if (mKlos != null) {
                // The leftover length after the spacings between the blocks is split evenly, and
                // half a block width is subtracted. For example, with length 3000, 4 blocks and a
                // block width of 50: (3000 − 1830) × 0.5 − 25 = 560. The blocks then run from 560
                // to 2440, leaving 560 at each end.
                mBeginCorrectieKlos = (dakhoogteLijn.Lengte() - (mKlosHoh * (mAantalKlossen - 1))) * 0.5 - mKlos.Breedte / 2.0;
            }

            // Blocks only count toward the height for overhangs over 100. Otherwise mKlosHoogte
            // is 0.
            if (OverstekMaat > 100 && mKlos != null) {
                // The block height lowers the battens and the finish under the roof plane and is
                // added to the fascia width.
                mKlosHoogte = mKlos.Hoogte;
            }
            else {
                mKlosHoogte = 0;
            }

            // The post length follows the fascia width read above, or 0 when there is no fascia.
            mStijlLengte = mBoeiBreedte;
        }

        #endregion

        #region L_Tussenmaten
        /// <summary>
        /// With both battens and blocks present, the roof plane steps back by the fascia
        /// correction. Only when real blocks are used on an overhang over 100 is the batten height
        /// added. Without battens or blocks the base setback applies.
        /// </summary>
        public override double TerugleggingDakvlak() {
            BerekenBenodigdeWaardes();
            if (mRegel != null && mKlos != null) {
                if (OverstekMaat > 100 && mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen ) {
                    return mCorrectieBoeiboordOverstek + mRegelHoogte;
                }
                return mCorrectieBoeiboordOverstek;
            }
            return base.TerugleggingDakvlak();
        }


        public override double TerugleggingDakConstructie() {
            BerekenBenodigdeWaardes();
            // The roof structure extends over the full wall thickness plus the overhang.
            return GeefDikteWand() + OverstekMaat;
        }

        public override Double TerugleggingDakAfwerking() {
            BerekenBenodigdeWaardes();
            // The finish setback stacks the fascia correction, the mastic width (bitumen only),
            // the batten height and the plate thickness. This is the same stack that positions the
            // mastic and the covering strips.
            return mCorrectieBoeiboordOverstek + mMastiekBreedte + mRegelHoogte + mPlaatDikte;
        }




        public override Double TerugleggingBuitenblad() {
            if (mMastiek != null) {
                // With mastic present the outer leaf is not set back. Otherwise the base rule
                // applies.
                return 0;
            }
            else {
                return base.TerugleggingBuitenblad();
            }
        }

        /// <summary>
        /// This always reports no extension of the cavity insulation.
        /// </summary>
        public Double VerlengenSpouwisolatie()
        {
            return 0;
        }

        #endregion


        /// <summary>
        /// Places the parts in a fixed sequence (mastic, covering, fascia, soffit finish, trim,
        /// battens, vertical battens, plate, blocks) and then adds the base geometry. Derived
        /// values are recomputed first, so the offsets reflect the current parts.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie) {
            DhGeLijnSegment Dakvlakhoogte = new DhGeLijnSegment(BovenkantDakPakket);
            DhGeLijnSegment Stramienhoogte = new DhGeLijnSegment(StramienKnooplijn);
            BerekenBenodigdeWaardes();

            #region mastiek

            if (mIsBitumen && mMastiek != null) { //er is alleen een mastiek als het dakbedekking van het type bitumen is
                var transMastiek = new DhGeTransformatie();
                transMastiek.RoteerY(Math.PI / 2.0); // We need to rotate the mastiek towards the surface.
                transMastiek.Verplaats(OnderkantDakAfwerking);
                // The mastic sits outward from the underside of the roof finish, past the fascia
                // correction, the batten and the plate.
                transMastiek.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand + mRegelHoogte + mCorrectieBoeiboordOverstek + mPlaatDikte, 0));
                mMastiek.GeefExtrusie(doelGeometrie, transMastiek);
            }
            #endregion mastiek

            #region dakbedekking
            if (mDakbedekking != null) {

                if (mIsBitumen) {

                    var transDakvlakOpstandBitumen = new DhGeTransformatie();
                    // The strip over the mastic is tilted 45 degrees to follow the mastic slope.
                    // It is lifted to the mastic height plus the same 2 used in the slant.
                    transDakvlakOpstandBitumen.RoteerX(DhGeRichting.GradNaarRad(-45));
                    transDakvlakOpstandBitumen.Verplaats(OnderkantDakAfwerking);
                    transDakvlakOpstandBitumen.Verplaats(new DhGePunt(0, mCorrectieBoeiboordOverstek + mRegelHoogte + mMastiekTopBreedte + mPlaatDikte - mAfstandTotBuitenWand, mMastiekHoogte + 2));
                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon1, transDakvlakOpstandBitumen);

                    // A vertical strip is added above the mastic only when the upstand is taller
                    // than the mastic.
                    if (mMastiekHoogte < mOpstand) {

                        var transDakvlakOpstandBitumen2 = new DhGeTransformatie();
                        transDakvlakOpstandBitumen2.RoteerX(DhGeRichting.GradNaarRad(-90));
                        transDakvlakOpstandBitumen2.Verplaats(OnderkantDakAfwerking);
                        transDakvlakOpstandBitumen2.Verplaats(new DhGePunt(0, mCorrectieBoeiboordOverstek + mRegelHoogte + mMastiekTopBreedte + mPlaatDikte - mAfstandTotBuitenWand + mDakbedekking.Dikte / 2, mOpstand + 2));
                        mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon3, transDakvlakOpstandBitumen2);
                    }
                } else {

                    // Without bitumen the covering runs straight up the full upstand as a vertical
                    // strip.
                    var transDakvlakOpstand = new DhGeTransformatie();
                    transDakvlakOpstand.RoteerX(DhGeRichting.GradNaarRad(-90));
                    transDakvlakOpstand.Verplaats(OnderkantDakAfwerking);
                    transDakvlakOpstand.Verplaats(new DhGePunt(0, mCorrectieBoeiboordOverstek + mRegelHoogte + mPlaatDikte - mAfstandTotBuitenWand, mOpstand + 2));
                    mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon2, transDakvlakOpstand);
                }

                // The flat top strip is placed at the upstand height for both covering types.
                var transDakvlakOpstand2 = new DhGeTransformatie(OnderkantDakAfwerking);
                transDakvlakOpstand2.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand, mOpstand + 2));
                mDakbedekking.Plaats(doelGeometrie, mDakBedPgoon4, transDakvlakOpstand2);
            }
            #endregion

            #region boeiboord

            if(mBoei != null) { //Als er een boeiboord is

                var trans = new DhGeTransformatie(OnderkantDakAfwerking);
                // The fascia's top is aligned with the upstand by lowering it by its own height.
                trans.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand + mCorrectieBoeiboordOverstek, mOpstand - mBoei.Hoogte));
                mBoei.GeefExtrusieMassiefElement(doelGeometrie, trans);

            }


            #endregion boeiboord

            #region pijlafwerking
            // The soffit finish is placed only for overhangs over 50. It is built in a frame with
            // permuted axes and then rotated 90 degrees about the underside of the roof plane.
            if (mAfwerking != null && OverstekMaat > 50) {
                var transPA = new DhGeTransformatie(
                    (DhGePunt)DhGeRichting.YAs(),
                    (DhGePunt)DhGeRichting.ZAs(),
                    (DhGePunt)DhGeRichting.XAs(),
                    OnderkantDakvlak);
                transPA.RoteerX(DhGeRichting.GradNaarRad(90), OnderkantDakvlak);
                // The finish hangs below the blocks and battens and starts just past the fascia
                // plus the margin.
                transPA.Verplaats(new DhGePunt(0, mBoeiDikte - mAfstandTotBuitenWand + mMarge, -mAfwerkingDikte - mKlosHoogte - mRegelBreedte));
                mAfwerking.GeefExtrusieMassiefElement(doelGeometrie, transPA);
            }
            #endregion pijlafwerking

            #region daktrim

            if (mDaktrim != null) {
                var trans1 = new DhGeTransformatie(OnderkantDakAfwerking);
                // The trim sits on top of the upstand and extends outward over the fascia
                // thickness and the margin.
                trans1.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand - mBoeiDikte + mCorrectieBoeiboordOverstek - mMarge, mOpstand));
                mDaktrim.GeefExtrusie(doelGeometrie, trans1);
            }
            #endregion daktrim




            #region regel


            if (mRegel != null) {
                // For a large overhang two battens hang below the roof plane under the blocks: one
                // at the outer end of the overhang and one at the fascia.
                if (OverstekMaat > 100) {
                    var trans11 = new DhGeTransformatie();
                    trans11.RoteerX(DhGeRichting.GradNaarRad(-90));
                    trans11.Verplaats(OnderkantDakvlak);
                    trans11.Verplaats(new DhGePunt(0, OverstekMaat - mAfstandTotBuitenWand - mRegelHoogte, -mKlosHoogte));
                    mRegel.GeefExtrusie(doelGeometrie, trans11);


                    var trans21 = new DhGeTransformatie();
                    trans21.RoteerX(DhGeRichting.GradNaarRad(-90));
                    trans21.Verplaats(OnderkantDakvlak);
                    trans21.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand + mCorrectieBoeiboordOverstek, -mKlosHoogte));
                    mRegel.GeefExtrusie(doelGeometrie, trans21);
                }
                

                // Without a block part this batten is placed as for a small overhang.
                if (OverstekMaat <= 100 || mKlos == null || mKlos.OpbouwInstantie.BronVerwijzing == OD.OnderdeelObjectGeen) {
                    DhGeTransformatie t1 = new DhGeTransformatie();
                    t1.RoteerX(DhGeRichting.GradNaarRad(-90));
                    t1.Verplaats(OnderkantDakAfwerking);
                    t1.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand + mCorrectieBoeiboordOverstek, mRegelBreedte));
                    mRegel.GeefExtrusie(doelGeometrie, t1);
                }

                // One batten is always placed at the top of the upstand when battens exist.
                DhGeTransformatie t2 = new DhGeTransformatie();
                t2.RoteerX(DhGeRichting.GradNaarRad(-90));
                t2.Verplaats(OnderkantDakAfwerking);
                t2.Verplaats(new DhGePunt(0, -mAfstandTotBuitenWand + mCorrectieBoeiboordOverstek, mOpstand));
                mRegel.GeefExtrusie(doelGeometrie, t2);

            }

            #endregion regel

            #region regel2
            // The vertical battens repeat once per block at the block spacing. They are offset by
            // one block width from each block start, just behind the fascia.
            if (mRegel1 != null && mKlos != null) {
                DhGeTransformatie t2 = new DhGeTransformatie();
                t2.RoteerZ(DhGeRichting.GradNaarRad(-90));
                t2.RoteerX(DhGeRichting.GradNaarRad(-90));

                // With real blocks on a large overhang each vertical batten spans the upstand, the
                // structural roof thickness and the block height below the roof plane.
                if (mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen && OverstekMaat > 100) {
                    mRegel1.ZetLengte(mOpstand + (DakVlakDikte - DakAfwerkingDikte) + mKlosHoogte);
                    t2.Verplaats(OnderkantDakvlak);
                    t2.Verplaats(new DhGePunt(mBeginCorrectieKlos + mKlos.Breedte, -mAfstandTotBuitenWand + mBoeiDikte, -mKlosHoogte));
                    mRegel1.Plaats(doelGeometrie, t2, mAantalKlossen, mKlosHoh);
                }
                else if (mKlos.OpbouwInstantie.BronVerwijzing == OD.OnderdeelObjectGeen || OverstekMaat <= 100) {
                    // Otherwise the vertical batten only spans the upstand and hangs from the
                    // underside of the roof finish. Because this condition is the exact complement
                    // of the one above, one branch always runs.
                    mRegel1.ZetLengte(mOpstand);
                    t2.Verplaats(OnderkantDakAfwerking);
                    t2.Verplaats(new DhGePunt(mBeginCorrectieKlos + mKlos.Breedte, -mAfstandTotBuitenWand + mBoeiDikte, -mKlosHoogte));
                    mRegel1.Plaats(doelGeometrie, t2, mAantalKlossen, mKlosHoh);
                }
            



            }
            #endregion regel2

            #region plaatMetAfgeronderand


            if (mPlaat != null) {
                var trans = new DhGeTransformatie(
                    (DhGePunt)DhGeRichting.YAs(),
                    (DhGePunt)DhGeRichting.ZAs(),
                    (DhGePunt)DhGeRichting.XAs(),
                    OnderkantDakAfwerking);

                // The plate stands at the upstand height, in front of the fascia correction and
                // the batten.
                trans.Verplaats(new DhGePunt(0, mCorrectieBoeiboordOverstek + mRegelHoogte - mAfstandTotBuitenWand, mOpstand));
                mPlaat.GeefExtrusieMassiefElement(doelGeometrie, trans);

            }


            #endregion plaatMetAfgeronderand

            #region klos
            // The blocks are placed under the roof plane, spanning outward from the cavity and
            // outer leaf over the overhang, and repeat along the edge from the centred start
            // offset.
            if (mKlos != null && mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen && OverstekMaat > 100) {

                var tr = new DhGeTransformatie();
                tr.RoteerZ(DhGeRichting.GradNaarRad(-90));
                tr.Verplaats(OnderkantDakvlak);
                tr.Verplaats(new DhGePunt(mBeginCorrectieKlos, OverstekMaat + mSpouwDikte + mBuitenbladDikte, -mKlosHoogte));
                mKlos.Plaats(doelGeometrie, tr, mAantalKlossen, mKlosHoh);

            }
            #endregion klos

            // The base geometry is added after all parts of this edge have been placed.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}

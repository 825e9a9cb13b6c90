/*
 * Assembles an eave junction between a wall and a sloped roof from up to seven parts: a gutter
 * box, a wall plate, a gutter bottom, blocks, a fascia, a finishing board and an inner fascia. The
 * constructor collects these parts from the opbouw items. Every public override first calls
 * BerekenBenodigdeWaardes, which reads the wall thicknesses, roof slope, overhang and part
 * dimensions into shared fields. The remaining work then uses those fields to return setback
 * distances, set part sizes, and position each part's extrusion. SetPropertiesAndValues and
 * VerwerkKnoopGeometrie each finish their own work before calling the base class.
 */
using System;
using System.Collections.Generic;
using DhGeometrie;
using DhObject;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Ruimte;
using Stramien.Geometrie;
using Stramien.Geometrie;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Getimmerde_goot : DhKnooplijnDak_Wand_Dakvoet
    {
        /// <summary>
        /// Each part field stays null when the opbouw has no matching item, and every later use
        /// checks for null first.
        /// </summary>
        private DhKnoopLijnOnderdeelGootbak mGoot;
        private DhKnoopLijnOnderdeelMuurplaat mMuurplaat;
        private DhKnoopLijnOnderdeelBoei mBoei;
        private DhKnoopLijnOnderdeelGootbodem mBodem;
        private DhKnoopLijnOnderdeelKlos mKlos;
        private DhKnoopLijnOnderdeelKlos mKlos1;
        private DhKnoopLijnOnderdeelAfwerking mAfwerking;
        private DhKnoopLijnOnderdeelBinnenBoeiboord BoeiBinnen;
        /// <summary>
        /// Cached values that are refreshed on each call to BerekenBenodigdeWaardes. Fields for an
        /// absent part keep their previous value, which starts at 0.
        /// </summary>
        private double mSinHoek;
        private double mCosHoek;
        private double mTanHoek;
        private double mBuitenbladDikte;
        private double mBuitenwandDikteTotaal;
        private double mBinnenbladDikte;
        private double mSpouwDikteTotaal;
        private double mDakPlaatDikte;
        private double mOverstek;
        private double mOverstekCompensatie;
        private double mOverstekCompensatieZ;
        private double mMinOverstek;
        private double mMaxOverstek;
        private double mHoogteVoorzijdeMuurplaat;
        private double mDiepteAfschuiningMuurplaat;
        private double mGootLijfDikte;
        private double mGootHoogteVoor;
        private double mGootHoogteAchter;
        private double mGootHoogte;
        private double mGootBinnenBreedte;
        private double mAfwerkingDikte;
        private double mBodemDikte;
        private double mBoeiDikte;
        private double mHohKlos;
        private int mAantalKlossen;
        private double mKlosHoogte;
        private double mKlosLengte;
        private double mMarge;
        private double mBeginCorrectieKlos;

        public DhKnooplijnDak_Wand_Getimmerde_goot(DhInstantie instantie) : base(instantie)
        {
            // The own parts are only read when the base analysis succeeds. Otherwise every part
            // stays null and only base behaviour remains.
            if (base.Analyseer())
            {
                Analyseer();
            }
        }

        #region DhKnooplijnDak_Wand

        /// <summary>
        /// Extends the base list with the marker for this kind of gutter, so that this junction is
        /// told apart from other eave variants.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> kenmerken = base.OnderscheidendeDOIDs();
            kenmerken.Add(KNKM.OnderleggerGetimmerdeBakgoot);
            return kenmerken;
        }

        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }

        protected override Guid KenmerkGuidVoorHoek()
        {
            return KNKM.OnderleggerGetimmerdeBakgoot;
        }

        #endregion DhKnooplijnDak_Wand

        #region De methode die het samenstellingdeel met de onderdelen beschrijft ------------

        private bool Analyseer()
        {
            // The switch matches on the item's string key. Unknown keys are skipped, and a
            // repeated key overwrites the part created earlier.
            foreach (Tuple<string, DhInstantie, string> item in GeefOpbouwItems())
            {
                switch (item.Item1)
                {
                    case "goot":
                        mGoot = new DhKnoopLijnOnderdeelGootbak(item.Item2);
                        break;

                    case "muurplaat":
                        mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(item.Item2);
                        break;

                    case "gootbodem":
                        mBodem = new DhKnoopLijnOnderdeelGootbodem(item.Item2);
                        break;

                    case "klos":
                        mKlos = new DhKnoopLijnOnderdeelKlos(item.Item2);
                        mKlos1 = new DhKnoopLijnOnderdeelKlos(item.Item2);
                        break;

                    case "boeiboord":
                        mBoei = new DhKnoopLijnOnderdeelBoei(item.Item2);
                        break;

                    case "afwerking":
                        mAfwerking = new DhKnoopLijnOnderdeelAfwerking(item.Item2);
                        break;

                    case "binnenboeiboord":
                        BoeiBinnen = new DhKnoopLijnOnderdeelBinnenBoeiboord(item.Item2);
                        break;
                }
            }

            return true;
        }

        #endregion De methode die het samenstellingdeel met de onderdelen beschrijft ------------

        #region Terugleggings methodes -----------------

        public override double TerugleggingDakvlak()
        {
            BerekenBenodigdeWaardes();

            // mOverstekCompensatie is at most OverstekMaat, so this comparison decides whether the
            // compensated horizontal distance is turned into a length along the slope by dividing
            // by cos.
            if (mOverstek >= mOverstekCompensatie)
            {
                return mOverstekCompensatie / mCosHoek;
            }

            return base.TerugleggingDakvlak();
        }

        public override double TerugleggingDakConstructie()
        {
            BerekenBenodigdeWaardes();
            // Divides the full horizontal overhang plus the total wall thickness by cos to get the
            // length along the slope. For example, 300 plus 400 at 30 degrees gives 700 / 0.866,
            // about 808.
            return mOverstek / mCosHoek + mBuitenwandDikteTotaal / mCosHoek;
        }

        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();
            // Subtracts the run over which the slope climbs the height difference between the back
            // and front of the gutter from the compensated setback along the slope.
            return mOverstekCompensatie / mCosHoek - (mGootHoogteAchter - mGootHoogteVoor) / mTanHoek;
        }

        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();
            // This is the vertical rise of the slope over the outer leaf thickness. The two
            // methods below return the same expression.
            return mTanHoek * mBuitenbladDikte;
        }

        public override double TerugleggingBinnenblad()
        {
            BerekenBenodigdeWaardes();
            return mTanHoek * mBuitenbladDikte;
        }

        public override double TerugleggingIsolatie()
        {
            BerekenBenodigdeWaardes();
            return mTanHoek * mBuitenbladDikte;
        }

        #endregion Terugleggings methodes -----------------

        #region Het plaatsen van de kenmerken ------------

        public override void SetPropertiesAndValues()
        {
            BerekenBenodigdeWaardes();

            // The lower limit is the width the gutter assembly needs, computed in
            // BerekenBenodigdeWaardes. The upper limit is fixed at 3000.
            ZetOverstekBereik(mMinOverstek, mMaxOverstek);

            DhGeLijnSegment Knooplijn = new DhGeLijnSegment(BovenkantDakPakket);

            if (mGoot != null)
            {
                // Parts that run along the junction get the hoekoplossing length correction, but
                // the wall plate below gets only the bare length of the top edge of the roof
                // package.
                mGoot.ZetLengte(Knooplijn.Lengte() + LengteHoekoplossingCorrectie());
            }

            if (mMuurplaat != null)
            {
                mMuurplaat.ZetLengte(Knooplijn.Lengte());
                mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
                mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
            }

            if (mBodem != null)
            {
                mBodem.ZetLengte(Knooplijn.Lengte() + LengteHoekoplossingCorrectie());
                // The bottom spans the inner width of the gutter plus both of its side walls.
                mBodem.ZetBreedte(mGootBinnenBreedte + 2 * mGootLijfDikte);
            }

            if (mKlos != null)
            {
                mKlos.ZetLengte(mKlosLengte);
            }

            if (mBoei != null)
            {
                mBoei.ZetLengte(Knooplijn.Lengte() + LengteHoekoplossingCorrectie());
                // The fascia covers the stacked heights of the block, the bottom, the front of the
                // gutter and the finishing board.
                mBoei.ZetHoogte(mKlosHoogte + mBodemDikte + mGootHoogteVoor + mAfwerkingDikte);
            }

            if (mAfwerking != null)
            {
                mAfwerking.ZetLengte(Knooplijn.Lengte() + LengteHoekoplossingCorrectie());
                // The finishing board stops short of the block length by a margin at each end and
                // by the wall thickness inside the outer leaf. For example, 600 - 10 - 250 gives
                // 340.
                mAfwerking.ZetBreedte(mKlosLengte - (2 * mMarge) - (mBuitenwandDikteTotaal - mBuitenbladDikte));
            }
            
            // The base class is called only after these parts have their sizes.
            base.SetPropertiesAndValues();
        }
            #endregion Het plaatsen van de kenmerken ------------

            protected override double GootBreedte()
        {
            // Without a gutter part the gutter adds no width.
            if(mGoot == null)
            {
                return 0;
            }
            else
            {
                return mGoot.BreedteNaCorrectie;
            }
        }

        #region Berekeningen van het samenstelling deel ---------------

        private void BerekenBenodigdeWaardes()
        {            
            DhGeLijnSegment Knooplijn = new DhGeLijnSegment(BovenkantDakPakket);
            mBuitenwandDikteTotaal = GeefDikteWand();
            mBinnenbladDikte = GeefDikteBinnenBlad();
            mBuitenbladDikte = GeefDikteBuitenBlad();
            // The cavity thickness is the offset to the inside of the wall minus the inner leaf.
            mSpouwDikteTotaal = GeefOffsetTotBinnenzijdeWand() - mBinnenbladDikte;
            mDakPlaatDikte = DakVlakDikte - DakAfwerkingDikte;
            // Math.Sin, Cos and Tan take radians, so Helling is used as an angle in radians.
            mSinHoek = Math.Sin(Helling);
            mCosHoek = Math.Cos(Helling);
            mTanHoek = Math.Tan(Helling);

            if(mMuurplaat != null)
            {
                mDiepteAfschuiningMuurplaat = 25;
                // The front height is lowered by the rise of the slope over the fixed bevel depth
                // of 25. At 45 degrees a plate 100 high gets 100 - 25 = 75.
                mHoogteVoorzijdeMuurplaat = mMuurplaat.Hoogte - mTanHoek * mDiepteAfschuiningMuurplaat;
            }

            if (mBoei != null)
            {
                mBoeiDikte = mBoei.Dikte;
            }

            if (mBodem != null)
            {
                mBodemDikte = mBodem.Dikte;
            }

            if (mGoot != null)
            {
                mGootLijfDikte = mGoot.LijfDikte;
                mGootHoogteVoor = mGoot.HoogteVoorzijde;
                mGootHoogteAchter = mGoot.HoogteAchterzijde;
                mGootHoogte = mGoot.Hoogte;
                mGootBinnenBreedte = mGoot.BinnenBreedte;
            }

            if (mAfwerking != null)
            {
                mAfwerkingDikte = mAfwerking.Dikte;
            }
            mMarge = 5;

            mOverstek = OverstekMaat;

            // The threshold is the width of the gutter assembly: the fascia, the inner width, both
            // gutter walls and the horizontal share of the roof plate. For example, 22 + 150 + 36
            // + 10 = 218.
            if (OverstekMaat > (mBoeiDikte + mGootBinnenBreedte + mGootLijfDikte * 2 + mSinHoek * mDakPlaatDikte))
            {
                // The expression simplifies to the threshold itself. An overhang of 300 with a
                // threshold of 218 gives a compensation of 218, while an overhang of 200 keeps
                // 200.
                mOverstekCompensatie = OverstekMaat - (OverstekMaat - (mBoeiDikte + mGootBinnenBreedte + mGootLijfDikte * 2 + mSinHoek * mDakPlaatDikte));
            }
            else
            {
                mOverstekCompensatie = OverstekMaat;
            }
            // The vertical offset that goes with the compensated horizontal distance along the
            // roof slope.
            mOverstekCompensatieZ = mOverstekCompensatie * mTanHoek;

            if (mKlos != null)
            {
                mHohKlos = 600;
                
                // Counts whole spacings of 600 along the junction. A length of 4000 gives 6
                // blocks, and a length under 600 gives 0.
                mAantalKlossen = (int)Math.Floor(Knooplijn.Lengte() / mHohKlos);

                mKlosHoogte = mKlos.Hoogte;

                // Because of the compensation, this equals the floor of the larger of the overhang
                // and the threshold plus the wall thickness inside the outer leaf. For example,
                // overhang 300, threshold 218 and wall part 250 give 550.
                mKlosLengte = Math.Floor(mGootBinnenBreedte + mGootLijfDikte * 2 + mSinHoek * mDakPlaatDikte + (mOverstek - mOverstekCompensatie) + (mBuitenwandDikteTotaal - mBuitenbladDikte));
            }

            if (mKlos != null)
            {
                // Centres the row of blocks. With a length of 4000, 6 blocks and a block width of
                // 50, the centres span 3000, so (4000 - 3000) / 2 - 25 = 475.
                mBeginCorrectieKlos = (Knooplijn.Lengte() - mHohKlos * (mAantalKlossen - 1)) * 0.5 - mKlos.Breedte /2;
            }
            // Rounded up so that the smallest allowed overhang still fits the whole gutter
            // assembly.
            mMinOverstek = Math.Ceiling(mBoeiDikte + mGootBinnenBreedte + mGootLijfDikte * 2 + mSinHoek * mDakPlaatDikte);
            mMaxOverstek = 3000;
        }

        #endregion Berekeningen van het samenstelling deel ---------------

        #region Overige methodes ------------------------------------------

        /// <summary>
        /// Hier worden de geometrische figuren weergegeven die de samenstelling betreft en de plaatsingslocatie bepalen
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            BerekenBenodigdeWaardes();
            // Unlike the setback and property methods, which use the top edge of the roof package,
            // this junction line comes from the stramien knooplijn and is used to extrude the wall
            // plate.
            DhGeLijnSegment knooplijn = new DhGeLijnSegment(StramienKnooplijn);

            // A part is drawn only when it exists and its object is not marked as none.
            if ((mGoot != null) && (!(mGoot.IsOnderdeelObjectGeen)))
            {

                DhGeTransformatie transformatieOndersteunendeHout = new DhGeTransformatie(OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                // Moves along Y by the compensated overhang and along Z by its matching rise, so
                // the gutter follows the roof slope.
                transformatieOndersteunendeHout.Verplaats(new DhGePunt(0, mOverstekCompensatie, mOverstekCompensatieZ));
                mGoot.GeefExtrusie(doelGeometrie, transformatieOndersteunendeHout);
            }

            if ((mMuurplaat != null) && (!(mMuurplaat.IsOnderdeelObjectGeen)))
            {
                // The axes are reordered so the plate profile lies across the junction line,
                // starting at the start of the stramien line.
                DhGeTransformatie transformatieMuurplaat = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), StramienKnooplijn.BeginPunt);
                transformatieMuurplaat.Verplaats(new DhGePunt(0, mMuurplaat.Breedte - mBuitenbladDikte + mMuurplaat.HoogteVoorzijde / mTanHoek, -(mTanHoek * mBuitenbladDikte)));

                doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(knooplijn, transformatieMuurplaat, doelGeometrie));
            }

            if ((mBodem != null) && (!(mBodem.IsOnderdeelObjectGeen)))
            {
                DhGeTransformatie transformatieAchterProfiel = new DhGeTransformatie(DhGeRichting.ZAs(), DhGeRichting.YAs(), DhGeRichting.XAs(), OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                // Lowers the bottom below the gutter height and its own thickness, plus 5, before
                // applying the slope shift.
                transformatieAchterProfiel.Verplaats(new DhGePunt(0, 0, -( mBodemDikte + mGootHoogte + 5 )));
                transformatieAchterProfiel.Verplaats(new DhGePunt(0, mOverstekCompensatie, mOverstekCompensatieZ));
                mBodem.GeefExtrusieMassiefElement(doelGeometrie, transformatieAchterProfiel);
            }

            if ((mKlos != null) && (!(mKlos.IsOnderdeelObjectGeen)))
            {
                // Unlike the other parts, the blocks start without the hoekoplossing start
                // correction. Along X they are offset by the centring correction instead.
                DhGeTransformatie transformatieKlos= new DhGeTransformatie(OnderkantDakAfwerking);
                transformatieKlos.Verplaats(new DhGePunt(mBeginCorrectieKlos, (mSinHoek * mDakPlaatDikte) + (mBuitenwandDikteTotaal - mBuitenbladDikte), -(mBodemDikte + mGootHoogte + 5)));
                // Y moves by the full overhang while Z uses the rise of the compensated overhang,
                // so the block's Z height matches the gutter even when the overhang exceeds the
                // threshold.
                transformatieKlos.Verplaats(new DhGePunt(0, mOverstek, mOverstekCompensatieZ));
                // Places mAantalKlossen copies at the 600 spacing, starting from the centred first
                // position.
                mKlos.Plaats(doelGeometrie, transformatieKlos, mAantalKlossen, mHohKlos);
            }

            if ((mBoei != null) && (!(mBoei.IsOnderdeelObjectGeen)))
            {
                DhGeTransformatie transformatieVooraanzichtPlaat = new DhGeTransformatie(OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                // Pulls the fascia back by the block length, so after the shift by the full
                // overhang it ends up at the front end of the blocks.
                transformatieVooraanzichtPlaat.Verplaats(new DhGePunt(0, (mSinHoek * mDakPlaatDikte) + (mBuitenwandDikteTotaal - mBuitenbladDikte) - mKlosLengte, -(mBoei.Hoogte + mGootHoogte - mGootHoogteVoor + 5)));
                transformatieVooraanzichtPlaat.Verplaats(new DhGePunt(0, mOverstek, mOverstekCompensatieZ));
                mBoei.GeefExtrusieMassiefElement(doelGeometrie, transformatieVooraanzichtPlaat);
            }

            if ((mAfwerking != null) && (!(mAfwerking.IsOnderdeelObjectGeen)))
            {
                DhGeTransformatie transformatieAfwerking = new DhGeTransformatie( DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                // The finishing board is turned a quarter turn about X through the underside of
                // the roof finish, so that it lies flat under the blocks.
                transformatieAfwerking.RoteerX(Math.PI / 2, OnderkantDakAfwerking);
                // Starts one margin in from the block end and drops below the gutter, block,
                // bottom and its own thickness, matching the width set in SetPropertiesAndValues.
                transformatieAfwerking.Verplaats(new DhGePunt(0, (mSinHoek * mDakPlaatDikte) + (mBuitenwandDikteTotaal - mBuitenbladDikte) - mKlosLengte + mMarge, -(mGootHoogte + mKlosHoogte + mBodemDikte + mAfwerkingDikte + 5)));
                transformatieAfwerking.Verplaats(new DhGePunt(0, mOverstek, mOverstekCompensatieZ));
                mAfwerking.GeefExtrusieMassiefElement(doelGeometrie, transformatieAfwerking);
            }
            // The base geometry is processed after all parts of this junction are placed.
            base.VerwerkKnoopGeometrie(doelGeometrie);        
            }
        #endregion Overige methodes ------------------------------------------
    }
}

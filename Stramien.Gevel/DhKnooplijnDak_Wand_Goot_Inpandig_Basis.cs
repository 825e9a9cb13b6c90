/*
 * Models a roof-to-wall eave joint with a gutter in two layouts, chosen by mGootBinnenMuur. One
 * layout draws a muurplank and a second sloped gootbodem, and the other draws a boeiboord and
 * places the gutter beyond the klossen. The constructor runs the base Analyseer and, when that
 * succeeds, builds each component from the named opbouw items. SetPropertiesAndValues,
 * VerwerkKnoopGeometrie and the Teruglegging methods that compute values each call
 * BerekenBenodigdeWaardes first, which refreshes the layout flag, wall and roof sizes, slope
 * trigonometry and component sizes into shared fields. SetPropertiesAndValues then sizes the
 * components, and VerwerkKnoopGeometrie adds their extrusions to the target geometry before
 * handing over to the base class.
 */
using Stramien.Geometrie;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhObject;
using GalreLin;

namespace Stramien.Gevel
{
    /// <summary>
    /// Overrides the setback values, the distinguishing ids and the geometry output of
    /// DhKnooplijnDak_Wand_Dakvoet for the gutter layouts.
    /// </summary>
    class DhKnooplijnDak_Wand_Goot_Inpandig_Basis : DhKnooplijnDak_Wand_Dakvoet
    {
        // onderdelen
        private DhKnoopLijnOnderdeelMuurplaat mMuurplaat;
        /// <summary>
        /// Each component stays null when the opbouw has no item with its name, and every later use
        /// checks for null first.
        /// </summary>
        private DhKnoopLijnOnderdeelKlos mKlos;
        private DhKnoopLijnOnderdeelGoot mGoot;
        private DhKnoopLijnOnderdeelBoei mBoei;
        private DhKnoopLijnOnderdeelGootbodem mBodem;
        /// <summary>
        /// Built from the same gootbodem item as mBodem but given its own width, mBodemBreedte2,
        /// and drawn only in the mGootBinnenMuur layout.
        /// </summary>
        private DhKnoopLijnOnderdeelGootbodem mBodem2; //Nieuw
        private DhKnoopLijnOnderdeelMuurplank mMuurplank;


        // alle benodigde maten
        double mBuitenwandDikteTotaal;
        /// <summary>
        /// Refreshed by BerekenBenodigdeWaardes on each call; sizes of an absent component keep
        /// their default 0, so the formulas treat that component as having no size.
        /// </summary>
        double mOffsetTotBuitenWand;
        double mOffsetTotBinnenWand;
        double mBinnenbladDikte;
        double mBuitenbladDikte;
        double mDakPlaatDikte;
        /// <summary>
        /// Math.Sin takes radians, so Helling is read as radians; the formulas divide by these, so
        /// they need a slope strictly between 0 and a right angle.
        /// </summary>
        double mSinHoek;
        double mCosHoek;
        double mTanHoek;
        /// <summary>
        /// Fixed value of 5, added to the vertical offsets of klos, gootbodem and boeiboord and to
        /// mBodemBreedte2.
        /// </summary>
        double mMarge;
        double mMuurplaatHoogte;
        double mMuurplaatDiepteAfschuining;
        double mMuurplankDikte;
        /// <summary>
        /// Centre-to-centre klos spacing, fixed at 600 in BerekenBenodigdeWaardes.
        /// </summary>
        double mHohKlos;
        int mAantalKlossen;
        double mKlosHoogte;
        double mKlosLengte;
        double mBeginCorrectieKlos;
        double mGootHoogte;
        double mGootHoogteVoorzijde;
        double mGootHoogteAchterzijde;
        double mGootLijfDikte;
        double mGootBreedte;
        double mGootBinnenBreedte;
        double mBodemDikte;
        double mBodemBreedte;
        double mBodemBreedte2;

        /// <summary>
        /// True only when the first object related through the JointComposition opbouw item lists
        /// ODOPB.GootBinnenMuur among its part ids; it picks the formula in every layout-dependent
        /// step below.
        /// </summary>
        bool mGootBinnenMuur;

        /// <summary>
        /// Components are created only when the base Analyseer reports success; otherwise all stay
        /// null and later methods skip them.
        /// </summary>
        public DhKnooplijnDak_Wand_Goot_Inpandig_Basis(DhInstantie instantie) : base(instantie)
        {
            // testen of de knooplijn hoeken heeft
            if (base.Analyseer())
            {
                // onderdelen bepalen
                Analyseer();
            }

        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            // Extends the base list with three ids that set this joint type apart.
            List<Guid> lijst = base.OnderscheidendeDOIDs();
            lijst.Add(KNST.Dakvoet);
            lijst.Add(KNOPB.DakvoetStandaard);
            lijst.Add(KNKM.OnderleggerGootBinnenMuur);
            return lijst;

        }

        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            // vanuit basisklasse
            return base.OnderscheidendeSamenstellingDOIDS();
        }

        /// <summary>
        /// Hoek solutions for this joint are keyed on the OnderleggerGootBinnenMuur kenmerk.
        /// </summary>
        protected override Guid KenmerkGuidVoorHoek()
        {
            return KNKM.OnderleggerGootBinnenMuur;
        }

        /// <summary>
        /// Gives the base class the corrected gutter width, BreedteNaCorrectie, not the raw Breedte
        /// cached in mGootBreedte; 0 when there is no gutter.
        /// </summary>
        protected override double GootBreedte()
        {
            if (mGoot == null)
            {
                return 0;
            }
            return mGoot.BreedteNaCorrectie;
        }

        /// <summary>
        /// Maps each opbouw item to a component by its name; unlisted names are ignored and a
        /// repeated name replaces the earlier component. It returns true in every case.
        /// </summary>
        private bool Analyseer()
        {
            // opbouw items uitlezen
            foreach (Tuple<string, DhInstantie, string> item in GeefOpbouwItems())
            {
                switch (item.Item1)
                {
                    case "muurplaat":
                        mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(item.Item2);
                        break;
                    case "klos":
                        mKlos = new DhKnoopLijnOnderdeelKlos(item.Item2);
                        break;
                    case "goot":
                        mGoot = new DhKnoopLijnOnderdeelGoot(item.Item2);
                        break;
                    case "boeiboord":
                        mBoei = new DhKnoopLijnOnderdeelBoei(item.Item2);
                        break;
                    case "gootbodem":
                        mBodem = new DhKnoopLijnOnderdeelGootbodem(item.Item2);
                        mBodem2 = new DhKnoopLijnOnderdeelGootbodem(item.Item2); // Nieuw
                        break;
                    case "muurplank":
                        mMuurplank = new DhKnoopLijnOnderdeelMuurplank(item.Item2);
                        break;
                }
            }
            return true;
        }

        public override double TerugleggingDakvlak()
        {
            // Example for the inner-wall layout: plate 100, slope 30° (sin 0.5, cos 0.866),
            // buitenblad 100 gives (50 + 100) / 0.866 ≈ 173.2.
            BerekenBenodigdeWaardes();
            double terugleggingDakvlak = 0;
            if (mGootBinnenMuur)
            {
                terugleggingDakvlak = (mDakPlaatDikte * mSinHoek + mBuitenbladDikte) / mCosHoek; ;
            }
            else
            {
                // Otherwise the full outer gutter width (inner width plus both walls) plus the
                // plate's sin component is divided by cos to measure it along the slope.
                terugleggingDakvlak = (mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek) / mCosHoek;
            }
            return terugleggingDakvlak;
        }

        public override double TerugleggingDakConstructie()
        {
            BerekenBenodigdeWaardes();
            double terugleggingDakConstructie = 0;
            if (mGootBinnenMuur)
            {
                // Buitenblad width taken along the slope, plus the inner-wall offset and muurplaat
                // height projected with cos and sin.
                terugleggingDakConstructie = mBuitenbladDikte / mCosHoek;
                terugleggingDakConstructie += mOffsetTotBinnenWand * mCosHoek + mMuurplaatHoogte * mSinHoek;
            }
            else
            {
                terugleggingDakConstructie = (mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek) / mCosHoek;
            }
            return terugleggingDakConstructie;
        }

        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();
            double terugleggingDakAfwerking = 0;

            // Returns 0 when there is no gootbodem, in either layout.
            if (mBodem != null)
            {
                if (mGootBinnenMuur)
                {
                    terugleggingDakAfwerking = (mDakPlaatDikte * mSinHoek + mBuitenbladDikte) / mCosHoek;
                    // Adds the gutter width along the slope and the front height divided by sin,
                    // the slope length needed to rise that height.
                    terugleggingDakAfwerking += mGootBreedte / mCosHoek + mGootHoogteVoorzijde / mSinHoek;
                }
                else
                {
                    terugleggingDakAfwerking = (mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek) / mCosHoek;
                    // Subtracts the back-over-front height difference divided by tan; a back 40
                    // higher than the front at 45° reduces the setback by 40.
                    terugleggingDakAfwerking += -(mGootHoogteAchterzijde - mGootHoogteVoorzijde) / mTanHoek;

                }
 
            }
            return terugleggingDakAfwerking;
        }


        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();
            double terugleggingBuitenblad = 0;
            if (mGootBinnenMuur)
            {
                // Negative only in the inner-wall layout: plate thickness over cos, gutter rise
                // over its width, and front height less gutter wall and muurplank thickness; the
                // other layout returns 0.
                terugleggingBuitenblad =
                    -(mDakPlaatDikte / mCosHoek + mGootBreedte * mTanHoek + (mGootHoogteVoorzijde - mGootLijfDikte - mMuurplankDikte));
            }
            return terugleggingBuitenblad;
        }

        public override double TerugleggingBinnenblad()
        {
            return 0;
        }

        public override double TerugleggingIsolatie()
        {
            return 0;
        }

        public override void SetPropertiesAndValues()
        {
            // Lengths here come from BovenkantDakPakket, whereas VerwerkKnoopGeometrie extrudes
            // along StramienKnooplijn.
            BerekenBenodigdeWaardes();
            DhGeLijnSegment plaatsingslijn = new DhGeLijnSegment(BovenkantDakPakket);

            if (mMuurplaat != null)
            {
                mMuurplaat.ZetLengte(plaatsingslijn.Lengte());
                mMuurplaat.ZetEigenschap("diepte afschuining", mMuurplaatDiepteAfschuining);
                if (mGootBinnenMuur)
                {
                    // Floored to a whole value. Example: height 150, afschuining 50, 30° (tan
                    // 0.577) gives 150 - 28.9 = 121.1, so 121; the other layout divides by tan,
                    // 150 - 86.6 = 63.4, so 63.
                    mMuurplaat.ZetEigenschap("hoogte voorzijde", Math.Floor(mMuurplaatHoogte - mMuurplaatDiepteAfschuining * mTanHoek));
                }
                else
                {
                    mMuurplaat.ZetEigenschap("hoogte voorzijde", Math.Floor(mMuurplaatHoogte - mMuurplaatDiepteAfschuining / mTanHoek));
                }


            }

            if (mMuurplank != null)
            {
                mMuurplank.ZetLengte(plaatsingslijn.Lengte());
                mMuurplank.ZetBreedte(mBuitenbladDikte);
            }
            if (mKlos != null)
            {
                // Klos length spans the gutter's outer width, inner width plus both gutter walls.
                mKlos.ZetLengte(mGootBinnenBreedte + mGootLijfDikte * 2);
            }
            if (mGoot != null)
            {
                if (mGootBinnenMuur)
                {
                    // These ids address an item nested in the gutter's opbouw; mHellingGrad and
                    // the buitenblad thickness are written into it only in the inner-wall layout.
                    Guid kozijnGuid = new Guid("79757eef-cf39-409c-b847-a06a84e22874");
                    Guid heelingGootGuid = new Guid(@"281d7ab6-850e-4cf5-a878-626c8e9220e1");
                    mGoot.ZetEigenschapVanGenesteOpbouwItem(heelingGootGuid, mHellingGrad, kozijnGuid);
                    Guid breedteKozijnGootGuid = new Guid("e2094a19-82d0-4b53-a869-0071e0cb91fc");
                    mGoot.ZetEigenschapVanGenesteOpbouwItem(breedteKozijnGootGuid, mBuitenbladDikte, kozijnGuid);
                }

                mGoot.ZetLengte(plaatsingslijn.Lengte());
            }

            if (mBoei != null)
            {
                mBoei.ZetLengte(plaatsingslijn.Lengte());
                // Height stacks klos height, bodem thickness and front gutter height plus a fixed
                // 50; absent parts add 0.
                mBoei.ZetHoogte(mKlosHoogte + mBodemDikte + mGootHoogteVoorzijde + 50);
            }

            if (mBodem != null)
            {
                mBodem.ZetLengte(plaatsingslijn.Lengte());

                // Raw gutter width in the inner-wall layout, outer width from inner width plus two
                // walls otherwise.
                if (mGootBinnenMuur) { mBodem.ZetBreedte(mGootBreedte); }
                else { mBodem.ZetBreedte(mGootBinnenBreedte + 2 * mGootLijfDikte); }
            }
        }

        /// <summary>
        /// Every formula in this class reads the fields set here. First throws when no opbouw item
        /// has the JointComposition id, so the instance must carry one.
        /// </summary>
        private void BerekenBenodigdeWaardes()
        { 
            DhGeLijnSegment plaatsingslijn = new DhGeLijnSegment(BovenkantDakPakket);

            //Lees eerste waarde van eerste lid van opbouwkenmerk uit
            DhItem opbouwKenmerk =
                      ((DhObject.DhDbObject) Instantie)
                     .GeefOpbouwItems()
                     .Cast<DhItem>()
                     .First(item => ((LorsaLin.DhBasisObject)item).ObjectId == StructureItem.JointComposition);

            // Reset on each call so an earlier true cannot outlive the relation.
            mGootBinnenMuur = false;
            // The null-conditional check skips the lookup when the value is not a relation or the
            // relation is empty. In that case mGootBinnenMuur stays false.
            if ((opbouwKenmerk.Waarde as DhRelatie)?.Count > 0)
            {
                // Only the first related id is looked up; a result that is not a DhInstantie
                // leaves the flag false.
                DhObject.DhInstantie kozijn =
                    ((DhObject.DhDbObject)Instantie).Model[(opbouwKenmerk.Waarde as DhRelatie)[0]] as DhObject.DhInstantie;

                if (kozijn != null)
                {
                    mGootBinnenMuur = kozijn.GeefDeelObjectIds().Cast<Guid>().Any
                        (deelObjectId => deelObjectId == ODOPB.GootBinnenMuur);
                }
            }
            // Bewaren globale geometrie-informatie
            mBuitenwandDikteTotaal = GeefDikteWand();
            mBinnenbladDikte = GeefDikteBinnenBlad();
            mBuitenbladDikte = GeefDikteBuitenBlad();
            mOffsetTotBuitenWand = GeefOffsetTotBuitenzijdeWand();
            mOffsetTotBinnenWand = GeefOffsetTotBinnenzijdeWand();
            // The roof plate thickness excludes the finishing layer.
            mDakPlaatDikte = DakVlakDikte - DakAfwerkingDikte;
            mSinHoek = Math.Sin(Helling);
            mCosHoek = Math.Cos(Helling);
            mTanHoek = Math.Tan(Helling);

            mMarge = 5;

            // klos
            if (mKlos != null)
            {
                mHohKlos = 600;
                // Example: a 3000 line gives floor(3000 / 600) = 5 klossen.
                mAantalKlossen = (int)(Math.Floor(plaatsingslijn.Lengte() / mHohKlos));
                mKlosHoogte = mKlos.Hoogte;
                mKlosLengte = mKlos.Lengte;
                // Centres the row: 5 klossen span 600 · 4 = 2400 between outer centres, leaving
                // (3000 - 2400) / 2 = 300 each side; subtracting half a 50-wide klos gives 275,
                // the start edge.
                mBeginCorrectieKlos = (plaatsingslijn.Lengte() - mHohKlos * (mAantalKlossen - 1)) * 0.5 - mKlos.Breedte / 2;

            }

            // goot
            if (mGoot != null)
            {
                mGootHoogte = mGoot.Hoogte;
                mGootHoogteVoorzijde = mGoot.HoogteVoorzijde;
                mGootHoogteAchterzijde = mGoot.HoogteAchterzijde;
                mGootBinnenBreedte = mGoot.BinnenBreedte;
                mGootLijfDikte = mGoot.LijfDikte;
                mGootBreedte = mGoot.Breedte;

            }

            // gootbodem
            if (mBodem != null)
            {
                mBodemDikte = mBodem.Dikte;
                mBodemBreedte = mBodem.Breedte;
                // Slope length that rises the gutter's back height, plus margin: back 100 at 30°
                // gives 100 / 0.5 + 5 = 205. It uses the gutter value read above, so that block
                // must come first.
                mBodemBreedte2 = mGootHoogteAchterzijde / mSinHoek + mMarge;
            }

            // muurplaat
            if (mMuurplaat != null)
            {
                mMuurplaatHoogte = mMuurplaat.Hoogte;

                if (mGootBinnenMuur)
                {
                    // Horizontal run of the plate height at this slope, less the part of the
                    // inner-wall offset beyond the plate width.
                    mMuurplaatDiepteAfschuining = (mMuurplaat.Hoogte / mTanHoek) - (mOffsetTotBinnenWand - mMuurplaat.Breedte);
                }
                else
                {
                    // Plate width less the stack of gutter height, bodem thickness, margin and
                    // klos height; those are read earlier in this method.
                    mMuurplaatDiepteAfschuining = mMuurplaat.Breedte - (mGootHoogte + mBodemDikte + mMarge + mKlosHoogte);
                }
            }

            // muurplank
            if (mMuurplank != null)
            {
                mMuurplankDikte = mMuurplank.Dikte;
            }
        }

        /// <summary>
        /// Draws each present component not marked IsOnderdeelObjectGeen, then runs the base
        /// implementation last.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {

            BerekenBenodigdeWaardes();
            DhGeLijnSegment plaatsingslijn = new DhGeLijnSegment(StramienKnooplijn);

            // Muurplaat
            if (mMuurplaat != null && !mMuurplaat.IsOnderdeelObjectGeen)
            {
                if (mGootBinnenMuur)
                {
                    DhGeTransformatie muurplaatTransform = new DhGeTransformatie();
                    // Two quarter turns orient the profile before it is moved to the inner face of
                    // the wall.
                    muurplaatTransform.RoteerY(Math.PI / 2);
                    muurplaatTransform.RoteerX(Math.PI / 2);
                    muurplaatTransform.Verplaats(new DhGePunt(0, mOffsetTotBinnenWand, 0));
                    doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(
                        plaatsingslijn,
                        muurplaatTransform,
                        doelGeometrie));
                }
                else
                {
                    //Tekenrichting naar tekenvlak maken
                    DhGeTransformatie muurplaatTransform = new DhGeTransformatie(
                        -DhGeRichting.ZAs(),
                        -DhGeRichting.YAs(),
                        -DhGeRichting.XAs(),
                        OnderkantDakAfwerking);

                    // In the reversed-axis frame at OnderkantDakAfwerking: along the line by the
                    // plate length, across by gutter outer width, plate component and muurplaat
                    // height, down under the gutter stack, raised by the slope rise over the
                    // gutter.
                    muurplaatTransform.Verplaats(new DhGePunt(mMuurplaat.Lengte, mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek + mMuurplaatHoogte,
                       -(mGootHoogte + mKlosHoogte + mBodemDikte + mMarge) + (mGootBinnenBreedte + mGootLijfDikte) * mTanHoek + mDakPlaatDikte * mSinHoek * mTanHoek));

                    doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(plaatsingslijn,
                       muurplaatTransform,
                       doelGeometrie));
                }
            }

            // Its height offset equals the magnitude of TerugleggingBuitenblad without the
            // muurplank thickness term.
            if (mGootBinnenMuur && mMuurplank != null)
            {
                DhGeTransformatie muurplankTransform = new DhGeTransformatie();
                muurplankTransform.RoteerY(Math.PI / 2);
                muurplankTransform.Verplaats(new DhGePunt(0, 0, mDakPlaatDikte / mCosHoek + mGootBreedte * mTanHoek
                    + (mGootHoogteVoorzijde - mGootLijfDikte)));
                mMuurplank.GeefExtrusieMassiefElement(doelGeometrie,
                    muurplankTransform);
            }

            // Klos
            if (mKlos != null && !mKlos.IsOnderdeelObjectGeen && mGoot != null)
            {
                DhGeTransformatie klosTransform = new DhGeTransformatie(OnderkantDakAfwerking);
                // Lifts the klossen to just under the gutter; the next shift moves the start by
                // mBeginCorrectieKlos and down by bodem thickness, and Plaats repeats the klos
                // mAantalKlossen times at mHohKlos.
                klosTransform.Verplaats(new DhGePunt(0, mKlosLengte + mDakPlaatDikte * mSinHoek, (mGootBinnenBreedte + mGootLijfDikte) * mTanHoek + mDakPlaatDikte * mSinHoek * mTanHoek - (mGootHoogte + mMarge)));
                klosTransform.Verplaats(new DhGePunt(mBeginCorrectieKlos, 0, -mBodemDikte));
                mKlos.Plaats(doelGeometrie, klosTransform, mAantalKlossen, mHohKlos);
            }

            if (mGoot != null && !mGoot.IsOnderdeelObjectGeen)
            {
                if (mGootBinnenMuur)
                {
                    DhGeTransformatie gootTransform = new DhGeTransformatie(OnderkantDakAfwerking);
                    // First past buitenblad and plate, then by mBodemBreedte; each rise is its run
                    // times tan, so the shifts follow the slope.
                    gootTransform.Verplaats(new DhGePunt(0, mBuitenbladDikte + mDakPlaatDikte * mSinHoek, (mBuitenbladDikte + mDakPlaatDikte * mSinHoek) * mTanHoek));
                    gootTransform.Verplaats(new DhGePunt(0, mBodemBreedte, mBodemBreedte * mTanHoek));
                    mGoot.GeefExtrusie(doelGeometrie, gootTransform);
                }
                else
                {
                    DhGeTransformatie gootTransform = new DhGeTransformatie(OnderkantDakAfwerking);
                    // Same crosswise offset as the gutter width used in the setbacks, with the
                    // matching slope rise.
                    gootTransform.Verplaats(new DhGePunt(0, mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek, (mGootBinnenBreedte + mGootLijfDikte) * mTanHoek + mDakPlaatDikte * mSinHoek * mTanHoek));
                    mGoot.GeefExtrusie(doelGeometrie, gootTransform);
                }

            }

            if (mBoei != null && !mBoei.IsOnderdeelObjectGeen && !mGootBinnenMuur)
            {
                DhGeTransformatie boeiboordTransform = new DhGeTransformatie(OnderkantDakAfwerking);
                boeiboordTransform.Verplaats(new DhGePunt(0, mDakPlaatDikte * mSinHoek, (mGootBinnenBreedte + mGootLijfDikte) * mTanHoek + mDakPlaatDikte * mSinHoek * mTanHoek));
                // Lowers the boeiboord by margin, its own height, two gutter wall thicknesses and
                // the full-minus-front gutter height.
                boeiboordTransform.Verplaats(new DhGePunt(0, 0, -mMarge - mBoei.Hoogte - mGootLijfDikte * 2 - (mGootHoogte - mGootHoogteVoorzijde)));
                mBoei.GeefExtrusieMassiefElement(doelGeometrie, boeiboordTransform);
            }

            if (mBodem != null && !mBodem.IsOnderdeelObjectGeen)
            {
                // Axes in swapped X/Z order, origin moved by BeginPuntHoekOplossingCorrectie.
                DhGeTransformatie gootBodemTransform = new DhGeTransformatie(
                    DhGeRichting.ZAs(),
                    DhGeRichting.YAs(),
                    DhGeRichting.XAs(),
                    OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());

                if (mGootBinnenMuur)
                {
                    gootBodemTransform.Verplaats(new DhGePunt(0, mBuitenbladDikte + mDakPlaatDikte * mSinHoek, (mBuitenbladDikte + mDakPlaatDikte * mSinHoek) * mTanHoek));
                    gootBodemTransform.Verplaats(new DhGePunt(0, mBodemBreedte, mBodemBreedte * mTanHoek - mBodemDikte));
                }
                else
                {
                    // Starts again from the same frame before placing the bodem under the gutter
                    // stack.
                    gootBodemTransform = new DhGeTransformatie(
                        DhGeRichting.ZAs(),
                        DhGeRichting.YAs(),
                        DhGeRichting.XAs(),
                        OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                    gootBodemTransform.Verplaats(new DhGePunt(0, mGootBinnenBreedte + mGootLijfDikte * 2 + mDakPlaatDikte * mSinHoek, (mGootBinnenBreedte + mGootLijfDikte) * mTanHoek + mDakPlaatDikte * mSinHoek * mTanHoek - (mGootHoogte + mMarge) - mBodemDikte));
                }

                mBodem.GeefExtrusieMassiefElement(doelGeometrie, gootBodemTransform);
            }

            // Width is set just before drawing; the frame turns by Helling about
            // OnderkantDakAfwerking, moves to the gutter edge, steps by bodem thickness across the
            // slope (sin, -cos) and by its own width along it (cos, sin).
            if (mGootBinnenMuur && mBodem2 != null && mBodem2 != null)
            {
                DhGeTransformatie gootBodemTransform = new DhGeTransformatie(
                        DhGeRichting.ZAs(),
                        DhGeRichting.YAs(),
                        DhGeRichting.XAs(),
                        OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                mBodem2.ZetBreedte(mBodemBreedte2);
                gootBodemTransform.RoteerX(Helling, OnderkantDakAfwerking);
                gootBodemTransform.Verplaats(new DhGePunt(0, mBuitenbladDikte + mDakPlaatDikte * mSinHoek, (mBuitenbladDikte + mDakPlaatDikte * mSinHoek) * mTanHoek));
                gootBodemTransform.Verplaats(new DhGePunt(0, mBodemBreedte + mBodemDikte * mSinHoek, mBodemBreedte * mTanHoek - mBodemDikte * mCosHoek));
                gootBodemTransform.Verplaats(new DhGePunt(0, mBodemBreedte2 * mCosHoek, mBodemBreedte2 * mSinHoek));
                mBodem2.GeefExtrusieMassiefElement(doelGeometrie, gootBodemTransform);
            }
            // Base geometry is added after this joint's components.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }

    }
}

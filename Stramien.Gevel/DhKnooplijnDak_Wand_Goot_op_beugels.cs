/*
 * Sizes and places the parts of a roof-to-wall eaves joint with a gutter on brackets, on top of
 * the base eaves joint. The constructor maps the build-up items to typed part wrappers.
 * BerekenBenodigdeWaardes then derives into private fields the slope trigonometry, the layer
 * thicknesses, the gutter clearance length along the slope, the overhang range and the block
 * layout. Every setback method, SetPropertiesAndValues and VerwerkKnoopGeometrie call it first, so
 * their results follow the current overhang and parts. The last two pass sizes to the parts or add
 * 3D geometry, and then call the base.
 */
namespace Stramien.Gevel
{
    using DhGeometrie;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DhObject;
    using LorsaLin;
    using GalreLin;

    /// <summary>
    /// Knooplijn voor Dak-Wand Aansluiting, in dit geval heeft deze betrekking op de fabrieksmatig geproduceerde ongeisoleerde dakelementen en metalen gootafwerking
    /// </summary>
    public class DhKnooplijnDak_Wand_Goot_op_beugels : DhKnooplijnDak_Wand_Dakvoet
    {
        /// <summary>
        /// The own part lookup runs only when the base analysis succeeds. Otherwise every part
        /// field stays null, and the null checks below skip each part.
        /// </summary>
        public DhKnooplijnDak_Wand_Goot_op_beugels(DhInstantie instantie)
            : base(instantie)
        {
            if (base.Analyseer())
            {
                Analyseer();
            }
        }

        #region DhKnooplijn overrides

        /// <summary>
        /// The gutter-on-brackets characteristic is appended after the base identifiers, so this
        /// list differs from the base list by that one extra entry.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> deOutputLijst = base.OnderscheidendeDOIDs(); // eerst de props van de Baseclass
            deOutputLijst.Add(KNKM.OnderleggerGootOpBeugels); // O: daarnaast MOET er een ander kenmerk in de lijst komen, dit kenmerk staat in warehouse
            return deOutputLijst;
        }

        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }

        /// <summary>
        /// Returns the same characteristic that OnderscheidendeDOIDs appends.
        /// </summary>
        protected override Guid KenmerkGuidVoorHoek()
        {
            return KNKM.OnderleggerGootOpBeugels;
        }

        /// <summary>
        /// Without a gutter part the width is 0; otherwise it is the gutter's corrected width.
        /// </summary>
        protected override double GootBreedte()
        {
            if (mGoot == null)
            {
                return 0;
            }
            else
            {
                return mGoot.BreedteNaCorrectie;
            }
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Maps build-up items to part wrappers by key. Keys not listed are ignored, and a repeated
        /// key replaces the earlier wrapper, so the last item wins. It returns true in every case.
        /// </summary>
        private bool Analyseer()
        {
            foreach (var t in GeefOpbouwItems())
            {
                switch (t.Item1)
                {
                    case "goot":
                        mGoot = new DhKnoopLijnOnderdeelGoot(t.Item2);
                        break;
                    case "boeiboord":
                        mBoei = new DhKnoopLijnOnderdeelBoei(t.Item2);
                        break;
                    case "muurplaat":
                        mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(t.Item2);
                        break;
                    case "vogelschroot":
                        mVogelschroot = new DhKnoopLijnOnderdeelVogelschroot(t.Item2);
                        break;
                    case "gootplank":
                        mGootPlank = new DhKnoopLijnOnderdeelGootPlank(t.Item2);
                        break;
                    case "gootbeugel":
                        mGootBeugel = new DhKnoopLijnOnderdeelGootBeugel(t.Item2);
                        break;
                    case "regel":
                        mRegel = new DhKnoopLijnOnderdeelRegel(t.Item2);
                        break;
                    case "klos":
                        mKlos = new DhKnoopLijnOnderdeelKlos(t.Item2);
                        break;
                }
            }
            return true;
        }

        #endregion
        #region Terugleggingen

        /// <summary>
        /// Gives the smaller of the overhang measured along the slope and the clearance length. At
        /// 45° with a clearance of 244.25, an overhang of 150 gives 150 / 0.7071 ≈ 212.1. An
        /// overhang of 300 lies past 172.71 horizontally and gives 244.25.
        /// </summary>
        public override double TerugleggingDakvlak()
        {
            BerekenBenodigdeWaardes();

            if (mOverstek >= (mOverstekCompDakVlak * mCosHoek))
            {
                return mOverstekCompDakVlak;
            }
            else
            {
                return (mOverstek / mCosHoek);
            }
        }

        /// <summary>
        /// Unlike TerugleggingDakvlak, this is not capped by the clearance length.
        /// </summary>
        public override double TerugleggingDakConstructie()
        {
            BerekenBenodigdeWaardes();
            // The overhang along the slope plus the whole wall thickness measured along the slope.
            return (mOverstek / mCosHoek) + (mBuitenwandDikteTotaal / mCosHoek);
        }

        /// <summary>
        /// Uses the same two cases as TerugleggingDakvlak, minus the run over which the slope
        /// climbs the gutter's back-over-front height difference. With a back of 120 and a front of
        /// 100 at 45°, that is 20 / 1 = 20 less.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();
            if (mOverstek >= (mOverstekCompDakVlak * mCosHoek))
            {
                return mOverstekCompDakVlak - ((mGootHoogteAchter - mGootHoogteVoor) / mTanHoek);
            }
            else
            {
                return (mOverstek / mCosHoek) - ((mGootHoogteAchter - mGootHoogteVoor) / mTanHoek);
            }
        }

        /// <summary>
        /// This is the rise of the slope over the outer leaf thickness: 100 at 45° gives 100.
        /// </summary>
        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();
            return mTanHoek * mBuitenbladDikte;
        }

        /// <summary>
        /// Also uses the outer leaf thickness, so it returns the same value as
        /// TerugleggingBuitenblad.
        /// </summary>
        public override double TerugleggingBinnenblad()
        {
            BerekenBenodigdeWaardes();
            return mTanHoek * mBuitenbladDikte;
        }

        /// <summary>
        /// Also uses the outer leaf thickness, so it returns the same value as
        /// TerugleggingBuitenblad.
        /// </summary>
        public override double TerugleggingIsolatie()
        {
            BerekenBenodigdeWaardes();
            return mTanHoek * mBuitenbladDikte;
        }
        #endregion              

        #region DhKnooplijnBuitenwandDak_Basis implementatie
        //Include alle mogelijke waardes
        public override void SetPropertiesAndValues()
        {
            // The minimum overhang and the part sizes must be fresh before the steps below read
            // them.
            BerekenBenodigdeWaardes();

            // The allowed overhang runs from the computed minimum up to the fixed 3000.
            ZetOverstekBereik(mMinOverstek, mMaxOverstek);    

            DhGeLijnSegment lijn = new DhGeLijnSegment(BovenkantDakPakket);

            if (mGoot != null)
            {
                // Only the gutter is lengthened by the corner-solution correction; the other parts
                // take the plain length of the roof-package top line.
                mGoot.ZetLengte(lijn.Lengte() + LengteHoekoplossingCorrectie());
            }
            if (mBoei != null)
            {
                mBoei.ZetLengte(lijn.Lengte());

                //Als de overstek groter of gelijk is aan de lat + het mimimaal overstek dan de boei ook aanpassen
                double dakBasicHoogte = mDakPlaatDikte;
                // Compares the overhang beyond the clearance with mRegelHelling. When it fits,
                // mBoei gains the 5 mm gap plus the rail width; otherwise it matches the plate
                // thickness. Without a rail part mRegelHelling is 0.
                if (mOverstek - mOverstekCompDakVlak >= mRegelHelling)
                {
                    mBoei.ZetHoogte(dakBasicHoogte + mSpeling + mRegelBreedte);
                }
                else
                {
                    mBoei.ZetHoogte(dakBasicHoogte);
                }
            }
            if (mMuurplaat != null)
            {
                mMuurplaat.ZetLengte(lijn.Lengte());
                mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
                mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
            }
            if (mVogelschroot != null)
            {
                mVogelschroot.ZetLengte(lijn.Lengte());
            }
            if (mGootPlank != null)
            {
                mGootPlank.ZetLengte(lijn.Lengte());
            }
            // The block length is applied under the same source-reference test that
            // BerekenBenodigdeWaardes uses to compute it.
            if (mKlos != null && mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                mKlos.ZetLengte(mKlosLengte);
            }

            // The base runs last, so it sees the part sizes set here.
            base.SetPropertiesAndValues();
        }

        //Hier worden de benodigde waardes van alle componenten berekend
        private void BerekenBenodigdeWaardes()
        {
            DhGeLijnSegment lijn = new DhGeLijnSegment(BovenkantDakPakket);

            // Helling is used as radians. Its sine, cosine and tangent are cached for every
            // formula below.
            mSinHoek = Math.Sin(Helling);
            mCosHoek = Math.Cos(Helling);
            mTanHoek = Math.Tan(Helling);

            mSpeling = 5; // 5 mm gat
            // The plate thickness excludes the finish layer.
            mDakPlaatDikte = DakVlakDikte - DakAfwerkingDikte;
            mBuitenwandDikteTotaal = GeefDikteWand();
            mBinnenbladDikte = GeefDikteBinnenBlad();
            mBuitenbladDikte = GeefDikteBuitenBlad();
            mOverstek = OverstekMaat;

            if (mGoot != null)
            {
                mGootLijfDikte = mGoot.LijfDikte;
                mGootBinnenBreedte = mGoot.BinnenBreedte;
                // This is the clearance length along the slope; its horizontal projection is the
                // plate's sloped depth plus the inner width plus both webs. For a plate of 100 at
                // 45°, an inner width of 100 and a web of 1, it is (70.71 + 102) / 0.7071 ≈
                // 244.25, or 172.71 horizontally. Without a gutter part this method does not set
                // these fields.
                mOverstekCompDakVlak = ((mDakPlaatDikte * mSinHoek) + (mGootBinnenBreedte + (mGootLijfDikte * 2)))
                    / mCosHoek;

                mGootHoogteVoor = mGoot.HoogteVoorzijde;
                mGootHoogteAchter = mGoot.HoogteAchterzijde;
            }
            // First throws when no build-up item has the joint composition id. The first relation
            // entry names the composition whose sub-objects decide mHeeftKlossen.
            DhItem? verwijsItem = Instantie.GeefOpbouwItems().Cast<DhItem>().First(item => item.ObjectId == StructureItem.JointComposition);


            if ((verwijsItem?.Waarde as DhRelatie)?.Count > 0)
            {
                var samenstellingInstantie = Instantie.Model[(verwijsItem?.Waarde as DhRelatie)![0]] as DhInstantie;
                if (samenstellingInstantie != null)
                {
                    // mHeeftKlossen is assigned only here, so without a composition reference it
                    // keeps its previous value.
                    mHeeftKlossen = samenstellingInstantie.GeefDeelObjectIds().Cast<Guid>().Any(deelObjectId => deelObjectId == ODKM.MetKlossen);
                }
            }

            // Als DhKnoopLijnOnderdeelBoei met klossen is dan 100 extra bij min overstek
            if (mHeeftKlossen)
            {
                // The minimum overhang is the horizontal clearance rounded up, plus 100 when
                // blocks are present: 172.71 gives 173, or 273 with blocks.
                mMinOverstek = Math.Ceiling(mOverstekCompDakVlak * mCosHoek + 100);
            }
            else
            {
                mMinOverstek = Math.Ceiling(mOverstekCompDakVlak * mCosHoek);
            }
            mMaxOverstek = 3000;

            mDiepteAfschuiningMuurplaat = 25;


            if (mMuurplaat != null)
            {
                // A bevel 25 deep lowers the front by the slope's rise over 25, so at 45° the
                // front height is the height minus 25.
                mHoogteVoorzijdeMuurplaat = mMuurplaat.Hoogte - (mTanHoek * mDiepteAfschuiningMuurplaat);
            }
            if (mRegel != null)
            {
                mRegelBreedte = mRegel.Breedte;
                mRegelHoogte = mRegel.Hoogte;
                // This is the rail width plus its height times the cosine. It is compared with the
                // excess overhang when sizing mBoei.
                mRegelHelling = mRegelBreedte + (mRegelHoogte * mCosHoek);
            }
            if (mBoei != null)
            {
                mBoeiDikte = mBoei.Dikte;
            }
            if (mKlos != null && mKlos.OpbouwInstantie.BronVerwijzing != OD.OnderdeelObjectGeen)
            {
                if (mHeeftKlossen)
                {
                    // With blocks, the length is the rise over the outer leaf, plus the plate's
                    // sloped depth, plus the overhang along the slope beyond the clearance.
                    // Without blocks, mBoeiDikte and (web + half the inner width) / sine are
                    // added. The overhang term then appears only once the overhang reaches the
                    // rounded minimum.
                    mKlosLengte = mBuitenbladDikte * mTanHoek + mDakPlaatDikte * mSinHoek + mOverstek / mCosHoek - mOverstekCompDakVlak;
                }
                else if (mOverstek >= Math.Ceiling(mOverstekCompDakVlak * mCosHoek))
                {
                    mKlosLengte = mBuitenbladDikte * mTanHoek + mBoeiDikte + mDakPlaatDikte * mSinHoek + (mGootLijfDikte + mGootBinnenBreedte / 2) / mSinHoek + mOverstek / mCosHoek - mOverstekCompDakVlak;
                }
                else
                {
                    mKlosLengte = mBuitenbladDikte * mTanHoek + mBoeiDikte + mDakPlaatDikte * mSinHoek + (mGootLijfDikte + mGootBinnenBreedte / 2) / mSinHoek;
                }

                mHohKlos = 600;
                // Blocks sit 600 apart. The count is the number of whole spacings in the line, so
                // a line under 600 gets 0.
                mAantalKlossen = (int)Math.Floor(lijn.Lengte() / mHohKlos);
                mKlosHoogte = mKlos.Hoogte;
                // Centres the row. For a line of 3000, 5 blocks span 4 × 600 = 2400, which leaves
                // 300 at each end. Subtracting half the block width (25 for a width of 50) gives a
                // first-block start of 275.
                mBeginCorrectieKlos = (lijn.Lengte() - ((mHohKlos * (mAantalKlossen - 1)))) * 0.5 - mKlos.Breedte / 2;
            }

            //Het verschil tussen clip en een langere overstek -> "correctie" stel verplaatsing op met deze waardes als uitgangspunt
            if (mOverstek > mOverstekCompDakVlak * mCosHoek)
            {
                mVerplaatsingOverstekComp = new DhGePunt(0, mOverstekCompDakVlak * mCosHoek,
                    mOverstekCompDakVlak * mSinHoek);
            }
            else
            {
                mVerplaatsingOverstekComp = new DhGePunt(0, (mOverstek / mCosHoek) * mCosHoek,
                    (mOverstek / mCosHoek) * mSinHoek);
            }
        }

        //Plaatsing knoopgeometrie na berekening van alle verplaatsingen, transformaties en gekozen ongeïsoleerde uitvoering en geometrie bepaling
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Recomputes so that placement uses the current overhang and parts.
            BerekenBenodigdeWaardes();

            // The grid joint line, not the roof-package top line used for sizing, gives the
            // extrusion length and start point here.
            DhGeLijnSegment lijn = new DhGeLijnSegment(StramienKnooplijn);

            //Goot
            if (mGoot != null)
            {
                DhGeTransformatie transGoot = new DhGeTransformatie(OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());

                // Places the gutter mBoeiDikte back from the end of the shorter of the clearance
                // and overhang lengths. This distance is measured along the slope from the finish
                // underside plus the corner correction.
                if (mOverstek > mOverstekCompDakVlak * mCosHoek)
                {
                    transGoot.Verplaats(new DhGePunt(0, (mOverstekCompDakVlak - mBoeiDikte) * mCosHoek, (mOverstekCompDakVlak - mBoeiDikte) * mSinHoek));
                }
                else
                {
                    transGoot.Verplaats(new DhGePunt(0, -(mBoeiDikte * mCosHoek), -(mBoeiDikte * mSinHoek)));
                    transGoot.Verplaats(new DhGePunt(0, (mOverstek / mCosHoek) * mCosHoek, (mOverstek / mCosHoek) * mSinHoek));
                }

                mGoot.GeefExtrusie(doelGeometrie, transGoot);
            }

            //Muurplaat
            if (mMuurplaat != null && !mMuurplaat.IsOnderdeelObjectGeen)
            {
                DhGeTransformatie transMuurplaat = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), lijn.BeginPunt);

                // The front height divided by the tangent becomes a run along the slope, and z
                // drops by the outer leaf's rise.
                transMuurplaat.Verplaats(new DhGePunt(0, mMuurplaat.Breedte - mBuitenbladDikte + mHoogteVoorzijdeMuurplaat / mTanHoek, -(mTanHoek * mBuitenbladDikte)));
                doelGeometrie.Model3D.Add(mMuurplaat.TekenExtrusie(lijn, transMuurplaat, doelGeometrie));
            }

            //Gootplank
            if (mGootPlank != null)
            {
                DhGeTransformatie transGootplank = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), OnderkantDakAfwerking);

                // Rotates by the slope minus a right angle about the finish underside, then moves
                // by the shared clearance offset.
                transGootplank.RoteerX(Helling - DhGeRichting.GradNaarRad(90), OnderkantDakAfwerking);
                transGootplank.Verplaats(mVerplaatsingOverstekComp);
                doelGeometrie.Model3D.Add(mGootPlank.TekenExtrusie(lijn, transGootplank, doelGeometrie));
            }

            //Vogelschroot
            if (mVogelschroot != null && VogelSchrootTekenen)
            {
                DhGeTransformatie transVogel = new DhGeTransformatie(OnderkantDakAfwerking);
                // The 20 offset is applied before the rotation by the slope.
                transVogel.Verplaats(new DhGePunt(0, 20, 0));
                transVogel.RoteerX(Helling, OnderkantDakAfwerking);

                transVogel.Verplaats(mVerplaatsingOverstekComp);
                mVogelschroot.GeefExtrusie(doelGeometrie, transVogel);
            }

            // mBoei is drawn only when the plate is at least 50 thick and there is either no block
            // part or blocks are present.
            if (mBoei != null && mDakPlaatDikte >= 50)
            {
                if (mKlos == null || mHeeftKlossen == true)
                {
                    DhGeTransformatie transBoei = new DhGeTransformatie(OnderkantDakAfwerking);
                    transBoei.RoteerX(Helling, OnderkantDakAfwerking);

                    // (sin, −cos) is the downward normal of the slope, so this lowers the part by
                    // its own height. The last move adds one more unit along that normal, since
                    // cos(π/2 − Helling) equals sin(Helling).
                    transBoei.Verplaats(new DhGePunt(0, mBoei.Hoogte * mSinHoek, -(mBoei.Hoogte * mCosHoek)));
                    transBoei.Verplaats(mVerplaatsingOverstekComp);
                    transBoei.Verplaats(new DhGePunt(0, Math.Cos(Math.PI / 2 - Helling), -Math.Sin(Math.PI / 2 - Helling)));
                    mBoei.GeefExtrusieMassiefElement(doelGeometrie, transBoei);
                }
            }
            if (mKlos != null)
            {
                DhGeTransformatie transKlos = new DhGeTransformatie(OnderkantDakvlak);
                transKlos.RoteerX(Helling, OnderkantDakvlak);

                // Shifts along the line to the first block, then horizontally over the outer leaf
                // with the slope's rise.
                transKlos.Verplaats(new DhGePunt(mBeginCorrectieKlos, 0, 0));

                transKlos.Verplaats(new DhGePunt(0, mBuitenbladDikte, mBuitenbladDikte * mTanHoek));

                // This test uses the rounded minimum, while the gutter placement compares with the
                // unrounded clearance.
                if (mOverstek > Math.Ceiling(mOverstekCompDakVlak * mCosHoek))
                {
                    transKlos.Verplaats(new DhGePunt(0, mOverstek, mOverstek * mTanHoek));
                }
                else
                {
                    transKlos.Verplaats(mVerplaatsingOverstekComp);
                }

                if (!mHeeftKlossen)
                {

                    DhGeGeometrie geometrieCylinder = new DhGeGeometrie();
                    // The cutter radius is half the inner width plus one web. The cutter then gets
                    // the same two-case slope offsets as the gutter.
                    DhGeCylinder snijVorm = new DhGeCylinder(lijn.Lengte(), mGootBinnenBreedte / 2 + mGootLijfDikte, 64);

                    DhGeTransformatie transCylinder = new DhGeTransformatie(OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                    transCylinder.RoteerY(Math.PI / 2, OnderkantDakAfwerking + BeginPuntHoekOplossingCorrectie());
                    transCylinder.Verplaats(new DhGePunt(0, -(mGootBinnenBreedte / 2), -(mGootHoogteAchter - mGootBinnenBreedte / 2)));

                    if (mOverstek > mOverstekCompDakVlak * mCosHoek)
                    {
                        transCylinder.Verplaats(new DhGePunt(0, (mOverstekCompDakVlak - mBoeiDikte) * mCosHoek, (mOverstekCompDakVlak - mBoeiDikte) * mSinHoek));
                    }
                    else
                    {
                        transCylinder.Verplaats(new DhGePunt(0, -(mBoeiDikte * mCosHoek), -(mBoeiDikte * mSinHoek)));
                        transCylinder.Verplaats(new DhGePunt(0, (mOverstek / mCosHoek) * mCosHoek, (mOverstek / mCosHoek) * mSinHoek));
                    }
                    snijVorm.Transformeer(transCylinder);

                    // The block is built in a separate geometry, so its display definitions are
                    // merged into the target before any copies are added.
                    DhGeMassiefElement masKlos = mKlos.GeefMassiefElement(geometrieCylinder, transKlos);

                    if (masKlos != null)
                    {
                        // Cuts the cylinder's volume out of the block shape.
                        masKlos.Vorm = new DhGeBooleanOperation(masKlos.Vorm, snijVorm, DhGeBooleanOperationType.Difference);

                        doelGeometrie.AfbeeldDefinities.Merge(mKlos.Geometrie.AfbeeldDefinities);

                        for (int l = 0; l < mAantalKlossen; l++)
                        {
                            // Copy l is shifted by l × 600 along X and only the copies are added,
                            // so a count of 0 adds no blocks.
                            DhGeMassiefElement copy = (masKlos.Copy() as DhGeMassiefElement)!;

                            copy.Transformeer(new DhGeTransformatie(new DhGePunt(l * mHohKlos, 0, 0)));
                            doelGeometrie.Model3D.Add(copy);
                        }
                    }
                }
                else
                {
                    // Here mHeeftKlossen is true, so the part places its own blocks only when the
                    // overhang exceeds the rounded minimum; otherwise no blocks are drawn.
                    if (mHeeftKlossen && mOverstek > Math.Ceiling(mOverstekCompDakVlak * mCosHoek))
                    {
                        mKlos.Plaats(doelGeometrie, transKlos, mAantalKlossen, mHohKlos);
                    }
                }
            }
            // The base geometry is processed after the parts added here.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion

        #region Eigenschappen

        private double mBuitenwandDikteTotaal;
        private double mBinnenbladDikte;
        private double mBuitenbladDikte;

        private double mDakPlaatDikte;
        private double mOverstek;
        private double mHoogteVoorzijdeMuurplaat;
        private double mDiepteAfschuiningMuurplaat;
        /// <summary>
        /// Gutter clearance length along the slope, set by BerekenBenodigdeWaardes only when a
        /// gutter part exists.
        /// </summary>
        private double mOverstekCompDakVlak;
        private double mMinOverstek;
        private double mMaxOverstek;

        //Lat
        private double mRegelBreedte;
        private double mRegelHoogte;
        /// <summary>
        /// Rail width plus height times the slope cosine, or 0 without a rail part.
        /// </summary>
        private double mRegelHelling;

        private double mBoeiDikte;

        private double mSpeling;
        private double mSinHoek;
        private double mCosHoek;
        private double mTanHoek;
        
        private double mGootHoogteVoor;
        private double mGootHoogteAchter;
        private double mGootBinnenBreedte;
        private double mGootLijfDikte;
         
        private double mKlosLengte; 
        private int mAantalKlossen;
        /// <summary>
        /// Centre-to-centre block spacing, fixed at 600.
        /// </summary>
        private double mHohKlos;
        private double mKlosHoogte;
        private double mBeginCorrectieKlos;

        private bool mHeeftKlossen;

        /// <summary>
        /// Null until BerekenBenodigdeWaardes runs, which every drawing entry point calls first.
        /// </summary>
        private DhGePunt? mVerplaatsingOverstekComp;
        #endregion

        #region Hoofdonderdelen

        /// <summary>
        /// Each part is null unless Analyseer found a build-up item with its key.
        /// </summary>
        private DhKnoopLijnOnderdeelGoot? mGoot; 
        private DhKnoopLijnOnderdeelBoei? mBoei;
        private DhKnoopLijnOnderdeelMuurplaat? mMuurplaat;
        private DhKnoopLijnOnderdeelVogelschroot? mVogelschroot;
        private DhKnoopLijnOnderdeelGootPlank? mGootPlank;
        private DhKnoopLijnOnderdeelGootBeugel? mGootBeugel;
        private DhKnoopLijnOnderdeelRegel? mRegel;
        private DhKnoopLijnOnderdeelKlos? mKlos;

        #endregion
    }
}

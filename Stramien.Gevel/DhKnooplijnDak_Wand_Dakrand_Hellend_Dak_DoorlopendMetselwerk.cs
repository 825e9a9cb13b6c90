/*
 * Models a node line where a sloped roof meets a wall of continuous masonry. It works out setbacks
 * for the roof layers and builds geometry for an optional wall coping, gutter and lead flashing.
 * The constructor reads the structure items into the three component fields.
 * BerekenBenodigdeWaardes then derives the wall thicknesses, fixed margins and a banded overhang,
 * which the setback overrides, SetPropertiesAndValues and VerwerkKnoopGeometrie all share.
 * TerugleggingDakvlak and TerugleggingDakConstructie do not recompute these fields, so they read
 * whatever values the last computation left behind.
 */
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using LantaLio;
using GalreLin;
using System;
using System.Collections.Generic;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_DoorlopendMetselwerk : DhKnooplijnDak_Wand_Dakrand_Hellend_Dak
    {
        public DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_DoorlopendMetselwerk(DhObject.DhInstantie instantie) : base(instantie)
        {
            // The cast runs the DhKnooplijn analysis. Only when it returns true does this class's
            // private Analyseer read the structure items into the component fields.
            if (((DhKnooplijn)this).Analyseer() == true)
            {
                Analyseer();
            }
        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> maValues = base.OnderscheidendeDOIDs();
            // Appends KNKM.OnderleggerDakTegenMuur to the base list of distinguishing ids;
            // KenmerkGuidVoorHoek returns the same id.
            maValues.Add(KNKM.OnderleggerDakTegenMuur);

            return maValues;
        }

        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }

        protected override Guid KenmerkGuidVoorHoek()
        {
            return KNKM.OnderleggerDakTegenMuur;
        }

        /// <summary>
        /// These values are set by BerekenBenodigdeWaardes and are stale until it runs.
        /// mGebruikteOverstekMaat is OverstekMaat snapped to one of three bands and is negative.
        /// </summary>
        private double mMinOverstek;
        private double mMaxOverstek;
        private double mGebruikteOverstekMaat;
        private double mDikteBuitenwand;
        private double mDikteBuitenblad;
        private double mMargeDakafwerking;
        private double mGevelDoorsteek;
        private double mDakplaatDikte;
        private double mGootBreedte;

        /// <summary>
        /// Closed cross-section of the lead flashing, built in BerekenBenodigdeWaardes and extruded
        /// in VerwerkKnoopGeometrie.
        /// </summary>
        private DhGePolygoon mSlabbePgoon;

        /// <summary>
        /// Each component stays null when no matching structure item exists, and every later use
        /// checks for null first.
        /// </summary>
        private DhKnoopLijnOnderdeelMuurAfdekker mMuurafdekker;
        private DhKnoopLijnOnderdeelGoot mGoot;
        private DhKnoopLijnOnderdeelLoodslabbe mSlabbe;

        private bool Analyseer()
        {
            foreach (Tuple<string, DhObject.DhInstantie, string> t in GeefOpbouwItems())
            {
                // Keys other than the three listed are ignored; if a key repeats, the last
                // instance wins.
                switch (t.Item1)
                {
                    case "muurafdekker":
                        mMuurafdekker = new DhKnoopLijnOnderdeelMuurAfdekker(t.Item2);
                        break;
                    case "goot":
                        mGoot = new DhKnoopLijnOnderdeelGoot(t.Item2);
                        break;
                    case "slabbe":
                        mSlabbe = new DhKnoopLijnOnderdeelLoodslabbe(t.Item2);
                        break;
                }
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// bepalen terugligging dakvlak. Ook van toepassing op muurafdekker + goot
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();
            // Example: OverstekMaat -80 with a used overhang of -120 gives -80 - (-120) = 40.
            return OverstekMaat - mGebruikteOverstekMaat;
        }

        public override double TerugleggingDakvlak()
        {
            double DerugLegging = OverstekMaat;
            // The equality holds when the first band was chosen; in that case the negative used
            // overhang is subtracted, which adds its size. Otherwise the setback grows by the
            // outer wall thickness minus the inner leaf thickness.
            if (Math.Abs(mGebruikteOverstekMaat) == (mDikteBuitenblad + mMargeDakafwerking))
            {
                DerugLegging -= mGebruikteOverstekMaat;
            }
            else
            {
                DerugLegging += mDikteBuitenwand - GeefDikteBinnenBlad();
            }
            return DerugLegging;
        }

        public override double TerugleggingDakConstructie()
        {
            return (mDikteBuitenwand - GeefDikteBinnenBlad()) + OverstekMaat;
        }

        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();
            // With the fixed 100 doorsteek this is -(DakVlakDikte + 100).
            return -(DakVlakDikte + mGevelDoorsteek);
        }

        public override double TerugleggingIsolatie()
        {
            BerekenBenodigdeWaardes();
            if (Math.Abs(mGebruikteOverstekMaat) > (mDikteBuitenblad + mMargeDakafwerking))
            {
                // Beyond the first band, the insulation setback is 50 less than the outer-leaf
                // setback, i.e. -(DakVlakDikte + 50).
                return -(DakVlakDikte + mGevelDoorsteek - 50);
            }
            else
            {
                return base.TerugleggingIsolatie();
            }
        }

        public override void SetPropertiesAndValues()
        {
            base.SetPropertiesAndValues();
            BerekenBenodigdeWaardes();

            // The allowed overhang runs from -(wall + 300) up to -(outer leaf), both negative.
            ZetOverstekBereik(mMinOverstek, mMaxOverstek);

            //Muurafdekker
            if (mMuurafdekker != null)
            {
                mMuurafdekker.ZetLengte(StramienKnooplijn.Lengte());
                if (mMuurafdekker.IsEigenschapWijzigbaar(Property.PartWidth) == true)
                {
                    double breedte = 0;
                    // A coping over only the outer leaf is used for the first band; for wider
                    // overhangs it spans the whole wall. Either way it gets 50 extra width.
                    if (Math.Abs(mGebruikteOverstekMaat) <= (mDikteBuitenblad + mMargeDakafwerking))
                    {
                        breedte += mDikteBuitenblad;
                    }
                    else
                    {
                        breedte += mDikteBuitenwand;
                    }
                    mMuurafdekker.ZetBreedte(breedte + 50);
                }
            }

            //Goot
            if (mGoot != null)
            {
                mGoot.ZetLengte(StramienKnooplijn.Lengte());
                // The width applies only to nested items of type PartGutter.
                mGoot.ZetEigenschapVanGenesteOpbouwItem(Property.MaterialWidth, mGootBreedte, new[] { StructureItem.PartGutter });
            }
        }

        private void BerekenBenodigdeWaardes()
        {
            mDikteBuitenwand = GeefDikteWand();
            mDikteBuitenblad = GeefDikteBuitenBlad();

            mGevelDoorsteek = 100;
            mMargeDakafwerking = 20;
            mDakplaatDikte = DakVlakDikte - DakAfwerkingDikte - TengelDikte;

            mMinOverstek = -(mDikteBuitenwand + 300);
            mMaxOverstek = -mDikteBuitenblad;

            //Op basis van gegeven overstekmaat, bereken overstek tot buitenrand buitenwand
            if (Math.Abs(OverstekMaat) <= mDikteBuitenblad || Math.Abs(OverstekMaat) < mDikteBuitenwand / 2)
            {
                // Example with leaf 100 and wall 300: OverstekMaat -120 is under 150, so it gives
                // -120; -200 lies in [150, 300), so it gives -320; -400 is kept as is.
                mGebruikteOverstekMaat = -(mDikteBuitenblad + mMargeDakafwerking);
            }
            else if (Math.Abs(OverstekMaat) >= mDikteBuitenwand / 2 && Math.Abs(OverstekMaat) < mDikteBuitenwand)
            {
                mGebruikteOverstekMaat = -(mDikteBuitenwand + mMargeDakafwerking);
            }
            else
            {
                mGebruikteOverstekMaat = OverstekMaat;
            }

            //goot bereken breedte
            if (mGoot != null)
            {
                // Width is the overhang beyond the leaf or wall plus 20. For example, a used
                // overhang of -120 with leaf 100 gives 40, and -400 with wall 300 gives 120.
                if (Math.Abs(mGebruikteOverstekMaat) <= (mDikteBuitenblad + mMargeDakafwerking))
                {
                    mGootBreedte = Math.Abs(mGebruikteOverstekMaat) - mDikteBuitenblad + 20;
                }
                else
                {
                    mGootBreedte = Math.Abs(mGebruikteOverstekMaat) - mDikteBuitenwand + 20;
                }
            }

            //Loodslabbe
            if (mSlabbe != null)
            {
                // The profile is drawn in 2D from the origin. With a gutter it is a 6-point hook
                // whose drop reaches half the gutter's back height. Without a gutter and within
                // wall + 30, it is an 8-point hook with a 75 lip. Otherwise 13 points follow the
                // overhang out to its edge.
                DhGePunten pts;
                if (mGoot != null)
                {
                    pts = new DhGePunten
                    {
                        new DhGePunt(0, 0),
                        new DhGePunt(0, -(mGevelDoorsteek + DakVlakDikte - mDakplaatDikte - mGoot.HoogteAchterzijde / 2)),
                        new DhGePunt(-mSlabbe.Dikte, -(mGevelDoorsteek + DakVlakDikte - mDakplaatDikte - mGoot.HoogteAchterzijde / 2)),
                        new DhGePunt(-mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, 0)
                    };
                }
                else if (mGoot == null && Math.Abs(mGebruikteOverstekMaat) <= mDikteBuitenwand + 30)
                {

                    pts = new DhGePunten
                    {
                        new DhGePunt(0, 0),
                        new DhGePunt(0, -mGevelDoorsteek),
                        new DhGePunt(-75, -mGevelDoorsteek),
                        new DhGePunt(-75, -(mGevelDoorsteek - mSlabbe.Dikte)),
                        new DhGePunt(-mSlabbe.Dikte, -(mGevelDoorsteek - mSlabbe.Dikte)),
                        new DhGePunt(-mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, 0),
                    };
                }
                else
                {
                    pts = new DhGePunten
                    {
                        new DhGePunt(0, 0),
                        new DhGePunt(0, -(mGevelDoorsteek + DakVlakDikte - mDakplaatDikte)),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand, -(mGevelDoorsteek + DakVlakDikte - mDakplaatDikte)),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand, -mGevelDoorsteek),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand - 75, -mGevelDoorsteek),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand - 75, -(mGevelDoorsteek - mSlabbe.Dikte)),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand + mSlabbe.Dikte, -(mGevelDoorsteek - mSlabbe.Dikte)),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand + mSlabbe.Dikte, -(mGevelDoorsteek + DakVlakDikte - (mDakplaatDikte + mSlabbe.Dikte))),
                        new DhGePunt(mGebruikteOverstekMaat + mDikteBuitenwand, -(mGevelDoorsteek + DakVlakDikte - (mDakplaatDikte + mSlabbe.Dikte))),
                        new DhGePunt(-mSlabbe.Dikte, -(mGevelDoorsteek + DakVlakDikte - (mDakplaatDikte + mSlabbe.Dikte))),
                        new DhGePunt(-mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, mSlabbe.Dikte),
                        new DhGePunt(50 - mSlabbe.Dikte, 0)
                    };
                }
                DhGePolylijn pl = new DhGePolylijn(pts);
                pl.Sluit();
                // The polygon is built from the same point list as the closed polyline.
                mSlabbePgoon = new DhGePolygoon(pts);
            }

        }

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            BerekenBenodigdeWaardes();

            //Muurafdekker
            if (mMuurafdekker != null)
            {
                DhGeTransformatie MuurAfdekkerT = new DhGeTransformatie();
                // The coping sits at DakVlakDikte + 100 above the origin. Its Y offset centres it
                // on the wall when the overhang is past the first band, and on the outer leaf
                // otherwise.
                MuurAfdekkerT.Verplaats(new DhGePunt(0, 0, DakVlakDikte + mGevelDoorsteek));
                if (Math.Abs(mGebruikteOverstekMaat) > mDikteBuitenblad + mMargeDakafwerking)
                {
                    MuurAfdekkerT.Verplaats(new DhGePunt(0, mDikteBuitenwand / 2 - mDikteBuitenblad, 0));
                }
                else
                {
                    MuurAfdekkerT.Verplaats(new DhGePunt(0, -(mDikteBuitenblad / 2), 0));
                }
                mMuurafdekker.GeefExtrusie(doelGeometrie, MuurAfdekkerT);
            }

            //Goot
            if (mGoot != null)
            {
                DhGeTransformatie GootT = new DhGeTransformatie();
                // A 180° turn about Z reverses the gutter's direction, so it is shifted by its own
                // length along X to cover the same span. It is raised by the plate thickness plus
                // its back height.
                GootT.RoteerZ(DhGeRichting.GradNaarRad(180));
                GootT.Verplaats(new DhGePunt(mGoot.Lengte, 0, mDakplaatDikte + mGoot.HoogteAchterzijde));
                if (Math.Abs(mGebruikteOverstekMaat) > mDikteBuitenblad + mMargeDakafwerking)
                {
                    // For overhangs past the first band, the gutter and flashing move inward by
                    // the wall-minus-leaf difference.
                    GootT.Verplaats(new DhGePunt(0, mDikteBuitenwand - mDikteBuitenblad, 0));
                }
                mGoot.GeefExtrusie(doelGeometrie, GootT);
            }

            //Loodslabbe
            if (mSlabbe != null)
            {
                DhGeTransformatie T = new DhGeTransformatie();
                // These rotations turn the 2D profile into a vertical cross-section, which is then
                // extruded along the negative node-line length.
                T.RoteerX(DhGeRichting.GradNaarRad(90));
                T.RoteerZ(DhGeRichting.GradNaarRad(-90));

                T.Verplaats(new DhGePunt(0, 0, DakVlakDikte + mGevelDoorsteek));

                if (Math.Abs(mGebruikteOverstekMaat) > mDikteBuitenblad + mMargeDakafwerking)
                {
                    T.Verplaats(new DhGePunt(0, mDikteBuitenwand - mDikteBuitenblad, 0));
                }
                mSlabbe.maakVormMassief(doelGeometrie, -StramienKnooplijn.Lengte(), mSlabbePgoon, T);
            }


            // The base geometry is processed only after all component geometry has been added to
            // the target.
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}

/*
 * Specializes the roof-to-roof knot for a hip with a hip ridge tile. It parses its build-up parts
 * (ridge board, ridge tile, ridge board carrier, hip beam, under-ridge) from labelled items and
 * sizes them. It then places them along the stramien line before the base class draws the roof
 * strips. SetPropertiesAndValues must run before VerwerkKnoopGeometrie, because it sets
 * bkDakConstructie, ruiterHoogte and the tile dimensions that the placement reads. Any part whose
 * label is absent stays null and is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhDaken;
using DhGebouwModel;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhGeometrieBewerkingen;
using DhInvoegen;
using LantaLio;
using GalreLin;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Dak_Hoekkeper_Kepervorst : DhKnooplijnDak_Dak
    {
        /// <summary>
        /// Centre-to-centre distance of the ridge board carriers, copied from the carrier's
        /// HOHmaat.
        /// </summary>
        private double mWerkendeLengte;
        /// <summary>
        /// Height of the roof construction top below the ridge. It is set only when the carrier
        /// name lacks "nagel" or there is no tile; otherwise it keeps its previous value, 0 at
        /// first.
        /// </summary>
        private double bkDakConstructie;
        private double ruiterHoogte;

        /// <summary>
        /// Tile dimensions are copied in SetPropertiesAndValues, with fallbacks for a zero
        /// thickness or inner height.
        /// </summary>
        private double panHoogte;
        private double panBinnenhoogte;
        private double panDikte;

        private DhKnoopLijnOnderdeelNokvorstPan mNokvorstPan;
        private DhKnoopLijnOnderdeelRuiter mRuiter;
        private DhKnoopLijnOnderdeelRuiterDrager mRuiterDrager;
        private DhKnoopLijnOnderdeelHoekkeperbalk mHoekkeper;
        private DhKnoopLijnOnderdeelOndervorst mOndervorst;

        public DhKnooplijnDak_Dak_Hoekkeper_Kepervorst(DhObject.DhInstantie instantie) : base(instantie)
        {
            // Initialised before any use, because the "nagel" checks call Contains on it even when
            // there is no carrier.
            ruiterDragerNaam = string.Empty;
            // Part parsing runs only after the inherited analysis succeeds.
            if (base.Analyseer())
            {
                Analyseer();
            }
        }

        private string ruiterDragerNaam;

        /// <summary>
        /// Adds the hip identifier to the base list, giving two identifiers.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> result = base.OnderscheidendeDOIDs();
            result.Add(KNST.Hoekkeper);
            return result;
        }

        private bool Analyseer()
        {
            // Labels are matched exactly and in ordinal case. Unknown labels are ignored, and a
            // repeated label keeps the last instance.
            foreach(Tuple<string, DhObject.DhInstantie, string> tuple in this.GeefOpbouwItems())
            {
                switch(tuple.Item1)
                {
                    case "ruiter":
                        mRuiter = new DhKnoopLijnOnderdeelRuiter(tuple.Item2);
                        break;
                    case "nok-, kepervorst":
                        mNokvorstPan = new DhKnoopLijnOnderdeelNokvorstPan(tuple.Item2);
                        break;
                    case "ruiterdrager":
                        mRuiterDrager = new DhKnoopLijnOnderdeelRuiterDrager(tuple.Item2);
                        break;
                    case "keper(balk)":
                        mHoekkeper = new DhKnoopLijnOnderdeelHoekkeperbalk(tuple.Item2);
                        break;
                    case "ondervorst":
                        mOndervorst = new DhKnoopLijnOnderdeelOndervorst(tuple.Item2);
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        
        public override void SetPropertiesAndValues()
        {
            // Refreshes mWerkendeLengte from the carrier first, because the parts-per-metre value
            // below divides by it.
            this.BerekenAlleBenodigdeVariabelen();

            DhGeometrie.DhGeLijnSegment stramienKnooplijn = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);

            if (mRuiterDrager != null)
            {
                ruiterDragerNaam = mRuiterDrager.OpbouwInstantie.Naam;
            }

            if (this.mRuiterDrager != null)
            {
                // Converts the spacing to parts per metre. For example, HOHmaat 400 gives 2.5.
                double fHOHmaat = Math.Round(1000.0 / this.mWerkendeLengte, 2);
                this.mRuiterDrager.ZetEigenschap(GalreLin.Property.PartNumberOfPartsPerMeter, fHOHmaat);
                // The carrier angle is the complement of the slope in degrees. For example, a
                // slope of 35 gives 55.
                this.mRuiterDrager.ZetEigenschap("hoek", 90.0 - this.HellingGrad);
                if (this.mRuiter != null)
                {
                    this.mRuiterDrager.ZetEigenschap("kopbreedte", this.mRuiter.Breedte);
                }
            }

            if(mRuiter != null)
            {
                mRuiter.ZetLengte(stramienKnooplijn.Lengte());
                // For a nailed carrier with a tile, the board sits at the ridge height minus the
                // tile height less 30.
                if (ruiterDragerNaam.Contains("nagel") && mNokvorstPan != null)
                {
                    ruiterHoogte = -(mNokvorstPan.Hoogte - 30.0) + NokSegment.BeginPunt.z;
                    mRuiter.ZetHoogte(ruiterHoogte);
                }
                else
                {
                    // For example, DakAfwerkingDikte 50 at 30° gives 57.7 below the ridge.
                    // ruiterHoogte is then 57.7 − 10 = 47.7.
                    bkDakConstructie = NokSegment.BeginPunt.z - DakAfwerkingDikte / Math.Cos(Helling);
                    ruiterHoogte = NokSegment.BeginPunt.z - (bkDakConstructie + 10.0);
                    mRuiter.ZetHoogte(ruiterHoogte);
                }
            }
            if (mHoekkeper != null)
            {
                mHoekkeper.ZetLengte(stramienKnooplijn.Lengte());
            }
            if (mOndervorst != null)
            {
                mOndervorst.ZetLengte(stramienKnooplijn.Lengte());
                mOndervorst.ZetEigenschap("hoek", 90.0 - HellingGrad);
            }
            if (mNokvorstPan != null)
            {
                panHoogte = mNokvorstPan.Hoogte;
                panDikte = mNokvorstPan.Dikte;
                // A zero tile thickness falls back to 10. A zero inner height falls back to height
                // minus thickness, so height 120 gives 110.
                if(panDikte == 0)
                {
                    panDikte = 10;
                }
                panBinnenhoogte = mNokvorstPan.Binnenhoogte;
                if(panBinnenhoogte == 0)
                {
                    panBinnenhoogte = panHoogte - panDikte;
                }
            }
        }

        /// <summary>
        /// Unlike the base version, the lift is applied to the stramien line itself rather than to
        /// OverstekSegment.
        /// </summary>
        public override DhGeometrie.DhGeLijnSegment NokSegment
        {
            get
            {
                DhGeometrie.DhGeLijnSegment nok = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);
                DhGeometrie.DhGePunt verplaats = new DhGeometrie.DhGePunt();
                double dekking = Math.Cos(Helling);
                if (dekking != 0 && !double.IsNaN(dekking))
                {
                    verplaats.z += (this.SchilDikte - this.SchilUitlijning) / Math.Cos(this.Helling);
                }
                nok.Transformeer(new DhGeometrie.DhGeTransformatie(verplaats));
                return nok;
            }
        }
        private void BerekenAlleBenodigdeVariabelen()
        {
            if (mRuiterDrager != null)
            {
                mWerkendeLengte = mRuiterDrager.HOHmaat;
            }
        }

        protected override void VerwerkKnoopGeometrie(DhGeometrie.DhGeGeometrie doelGeometrie)
        {
            // Only the working length is recomputed here. The other sizes come from the last
            // SetPropertiesAndValues call.
            BerekenAlleBenodigdeVariabelen();

            DhGeometrie.DhGeLijnSegment stramienKnooplijn = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);

            DhGeometrie.DhGeElementen elementen = new DhGeometrie.DhGe3DModel();
            bool isMainKnoop = false;

            // The board, carriers and hip beam are drawn only for a knot without a parent. The
            // tile and under-ridge are drawn in both cases.
            if (this.Parent == null)
            {
                isMainKnoop = true;
            }

            if (mRuiter != null && isMainKnoop && !mRuiter.IsOnderdeelObjectGeen)
            {
                // The transform is built from the Y, Z and X axes. It is offset by half the board
                // width to centre the board on the line, and lifted to bkDakConstructie.
                DhGeometrie.DhGeTransformatie trans = new DhGeometrie.DhGeTransformatie((DhGePunt)DhGeometrie.DhGeRichting.YAs(), (DhGePunt)DhGeometrie.DhGeRichting.ZAs(), (DhGePunt)DhGeometrie.DhGeRichting.XAs(), new DhGePunt());
                trans.Verplaats(new DhGePunt(0, -mRuiter.Breedte / 2.0, bkDakConstructie));
                DhGeometrie.DhGeElement plaatsing = mRuiter.TekenExtrusie(stramienKnooplijn, trans, doelGeometrie);
                if (plaatsing != null)
                {
                    elementen.Add(plaatsing);
                }
            }

            if (this.mNokvorstPan != null && !mNokvorstPan.IsOnderdeelObjectGeen)
            {
                double hoogtePlaatsNokPan = panHoogte - 30.0;
                double deltaZ = 0;

                if (mRuiter != null)
                {
                    // With a board, the tile is seated 30 below its top on the board top, at
                    // bkDakConstructie + ruiterHoogte.
                    deltaZ = bkDakConstructie + ruiterHoogte - hoogtePlaatsNokPan;
                }
                else
                {
                    deltaZ = NokSegment.BeginPunt.z - panHoogte;
                }

                // When the working length differs from the length, tiles overlap. The count is the
                // truncated ratio of ridge length to working length, and a 2% tolerance decides
                // whether that count can be stretched to fit.
                if (mNokvorstPan.WerkendeLengte != mNokvorstPan.Lengte)
                {
                    double fMargeWerkendeMaat = mNokvorstPan.WerkendeLengte * 0.02;
                    double fOverlapp = mNokvorstPan.Lengte - mNokvorstPan.WerkendeLengte;
                    int aantalPannen = (int)(NokSegment.Lengte() / mNokvorstPan.WerkendeLengte);
                    double fMin = (double)aantalPannen * (mNokvorstPan.WerkendeLengte - fMargeWerkendeMaat);
                    double fMax = (double)aantalPannen * (mNokvorstPan.WerkendeLengte + fMargeWerkendeMaat);
                    // For example, ridge 2840, working 400 and length 450 give a count of 7 and a
                    // range of 2744–2856. This fits, so 7 tiles are placed at a 405.7 pitch,
                    // shifted back by the 50 overlap.
                    if (fMin <= NokSegment.Lengte() && fMax >= stramienKnooplijn.Lengte())
                    {
                        DhGeometrie.DhGeTransformatie trans = new DhGeometrie.DhGeTransformatie(new DhGePunt(NokSegment.Lengte() / aantalPannen, 0, 0));
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(-fOverlapp, 0, deltaZ)), aantalPannen, trans);
                    }
                    else
                    {
                        // When the count does not fit, for example with a ridge of 3000, 7 tiles
                        // are placed at a 400 pitch from 0 and one more tile is placed at 2600 to
                        // close the end.
                        DhGeometrie.DhGeTransformatie trans = new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(mNokvorstPan.WerkendeLengte, 0, 0));
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, 0, deltaZ)), aantalPannen, trans);
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(NokSegment.Lengte() - mNokvorstPan.WerkendeLengte, 0, deltaZ)), 1);
                    }
                }
                else
                {
                    // For example, ridge 3000 and tile 450 give ceil(6.67) = 7 tiles. The spread
                    // of 428.57 leaves 21.43 extra, so the pitch becomes 2978.57 / 7 = 425.51. The
                    // count check skips a zero-length ridge.
                    int aantalPan = (int)Math.Ceiling(NokSegment.Lengte() / mNokvorstPan.Lengte);
                    double fOverlaLengte = NokSegment.Lengte() / (double)aantalPan;
                    double fExtraHOH = mNokvorstPan.Lengte - fOverlaLengte;
                    fOverlaLengte = (NokSegment.Lengte() - fExtraHOH) / (double)aantalPan;

                    DhGeometrie.DhGeTransformatie transHOHPannen = new DhGeometrie.DhGeTransformatie(new DhGePunt(fOverlaLengte, 0, 0));

                    if(aantalPan > 0)
                    {
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeometrie.DhGeTransformatie(new DhGeometrie.DhGePunt(0, 0, deltaZ)), aantalPan, transHOHPannen);
                    }
                }
            }

            if (mRuiterDrager != null && isMainKnoop && !mRuiterDrager.IsOnderdeelObjectGeen)
            {
                double deltaZ = 0;
                if (!ruiterDragerNaam.Contains("nagel"))
                {
                    deltaZ = bkDakConstructie;
                }
                DhGeometrie.DhGeTransformatie transRuiterDrager = new DhGeometrie.DhGeTransformatie(new DhGePunt(mWerkendeLengte, 0, 0));
                double overstek = mRuiterDrager.Kopbreedte;
                // The count of whole spacings fits after subtracting the head width, and the shift
                // centres that run. For example, length 3000, head 100 and spacing 400 give 7
                // spacings and a shift of 100. The increment then places 8 carriers, at 100
                // through 2900.
                int aantal = (int)Math.Floor((stramienKnooplijn.Lengte() - overstek) / mWerkendeLengte);
                DhGeometrie.DhGeTransformatie shift = new DhGeometrie.DhGeTransformatie(
                    new DhGePunt((stramienKnooplijn.Lengte() - mWerkendeLengte * aantal) * 0.5, 0, deltaZ));
                aantal++;
                mRuiterDrager.Plaats(doelGeometrie, shift, aantal, transRuiterDrager);
            }

            if (mHoekkeper != null && isMainKnoop && !mHoekkeper.IsOnderdeelObjectGeen)
            {
                DhGeometrie.DhGeTransformatie trans = new DhGeometrie.DhGeTransformatie((DhGePunt)DhGeometrie.DhGeRichting.YAs(), (DhGePunt)DhGeometrie.DhGeRichting.ZAs(), (DhGePunt)DhGeometrie.DhGeRichting.XAs(), new DhGePunt());
                // The hip beam is centred on the line and lowered by its own height, so its top
                // lies on the stramien line.
                trans.Verplaats(new DhGePunt(0, -mHoekkeper.Breedte / 2.0, -mHoekkeper.Hoogte));
                DhGeometrie.DhGeElement plaatsing = mHoekkeper.TekenExtrusie(stramienKnooplijn, trans, doelGeometrie);
                if (plaatsing != null)
                {
                    elementen.Add(plaatsing);
                }
            }

            if (mOndervorst != null && !mOndervorst.IsOnderdeelObjectGeen)
            {
                DhGeometrie.DhGeTransformatie verplaats = new DhGeometrie.DhGeTransformatie();
                // The under-ridge is lifted to the same height as the board top.
                DhGeometrie.DhGePunt verplaatsing = new DhGeometrie.DhGePunt(0,0, bkDakConstructie + ruiterHoogte);
                verplaats.Verplaats(verplaatsing);
                mOndervorst.GeefExtrusie(doelGeometrie, verplaats);
            }

            // The collected board and hip beam are added before the base class draws the roof
            // strips.
            doelGeometrie.Model3D.AddRange(elementen);

            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
    }
}

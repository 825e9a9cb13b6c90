/*
 * Models a roof ridge in which ridge tiles rest on a ridge board held by ridge-board carriers,
 * with an optional ridge purlin and an under-ridge strip. The constructor sorts the build-up items
 * into one field per part by their role string. SetPropertiesAndValues pushes derived properties
 * onto those parts and records the carrier name. VerwerkKnoopGeometrie recomputes the heights and
 * places each part's 3D geometry along the ridge and the grid line. The carrier name drives the
 * choice of height formula in both methods, and it is only filled in by SetPropertiesAndValues, so
 * that method must run before drawing for the "nagel" branch to take effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhObject;
using DhInvoegen;
using GalreLin;
using DhDaken;
using Stramien;
using Stramien.Gevel;
using DhGeometrie;
using DhGebouwModel;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Dak_Nokvorst_op_ruiter : DhKnooplijnDak_Dak
    {
        #region Members
        /// <summary>
        /// Stays "" until SetPropertiesAndValues runs, so before that no "nagel" branch is taken.
        /// </summary>
        private string ruiterDragerNaam;
        /// <summary>
        /// Centre-to-centre spacing of the ridge-board carriers, or 0 when there are none.
        /// </summary>
        private double mWerkendeLengte;
        /// <summary>
        /// Level just below the roof finish at the ridge. It is only assigned in the non-"nagel"
        /// branch, so in the "nagel" case it keeps its last value, 0 at first.
        /// </summary>
        private double bkDakConstructie;
        private double ruiterHoogte;
        private double panHoogte;
        private double panBinnenhoogte;
        private double panDikte;

        DhKnoopLijnOnderdeelNokvorstPan mNokvorstPan;
        DhKnoopLijnOnderdeelRuiter mRuiter;
        DhKnoopLijnOnderdeelRuiterDrager mRuiterDrager;
        DhKnoopLijnOnderdeelNokGording mNokGording;
        DhKnoopLijnOnderdeelOndervorst mOndervorst;
        #endregion

        #region constructor
        public DhKnooplijnDak_Dak_Nokvorst_op_ruiter(DhInstantie instantie)
            : base(instantie)
        {
            ruiterDragerNaam = "";

            // The base analysis must succeed before the build-up items are sorted into part
            // fields.
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }
        #endregion

        #region base overrides
        /// <summary>
        /// Returns the base identifiers with two ridge-specific ones appended, so this joint is
        /// told apart from the plain roof joint.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> list = base.OnderscheidendeDOIDs();
            list.Add(KNST.Nok);
            list.Add(KNKM.Onderlegger);           
            return list;
        }
        #endregion

        #region private
        /// <summary>
        /// Matches each build-up item on its role string. Unknown roles are ignored, a missing role
        /// leaves its field null, and a repeated role keeps the last item. It always returns true.
        /// </summary>
        private bool Analyseer()
        {
            foreach (Tuple<string, DhInstantie, string> inst in GeefOpbouwItems())
            {
                switch (inst.Item1)
                {
                    case "ruiter":
                        mRuiter = new DhKnoopLijnOnderdeelRuiter(inst.Item2);
                        break;
                    case "nok-, kepervorst":
                        mNokvorstPan = new DhKnoopLijnOnderdeelNokvorstPan(inst.Item2);
                        break;
                    case "ruiterdrager":
                        mRuiterDrager = new DhKnoopLijnOnderdeelRuiterDrager(inst.Item2);
                        break;
                    case "nokgording":
                        mNokGording = new DhKnoopLijnOnderdeelNokGording(inst.Item2);
                        break;
                    case "ondervorst":
                        mOndervorst = new DhKnoopLijnOnderdeelOndervorst(inst.Item2);
                        break;
                }
            }
            return true;
        } 
        #endregion

        #region 3D
        #region geometrieDefinitie

        public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();

            DhGeLijnSegment stramienKnoop = new DhGeLijnSegment(StramienKnooplijn);
            
            if (mRuiterDrager != null)
            {
                ruiterDragerNaam = mRuiterDrager.OpbouwInstantie.Naam;
                // Carriers per metre, from a spacing in millimetres: a spacing of 600 gives
                // Math.Round(1.666…, 2) = 1.67.
                double aantalPerMeter = Math.Round(1000 / this.mWerkendeLengte, 2);
                mRuiterDrager.ZetEigenschap(Property.PartNumberOfPartsPerMeter, aantalPerMeter);
                // The carrier stands vertical, so its angle to the roof plane is the slope's
                // complement: a 40° slope gives 80.
                mRuiterDrager.ZetEigenschap("hoek", 90.0 - HellingGrad);//mHelling omrekenen naar graden
                if (mRuiter != null)
                {
                    mRuiterDrager.ZetEigenschap("kopbreedte", mRuiter.Breedte);
                }
            }
            if (mRuiter != null)
            {
                mRuiter.ZetLengte(stramienKnoop.Lengte());
                // With a "nagel" carrier the board sits 30 below the tile top. Otherwise it sits
                // 10 below the finish underside.
                if (ruiterDragerNaam.Contains("nagel") && mNokvorstPan != null)
                {
                    ruiterHoogte = NokSegment.BeginPunt.z - (mNokvorstPan.Hoogte - 30);
                }
                else
                {
                    // The finish thickness is measured along the slope, and dividing by cos gives
                    // its vertical depth. With 50 at 45° that is 70.7, so the board height becomes
                    // 70.7 − 10 = 60.7.
                    bkDakConstructie = NokSegment.BeginPunt.z - DakAfwerkingDikte / Math.Cos(Helling);
                    ruiterHoogte = NokSegment.BeginPunt.z - (bkDakConstructie + 10);
                }
                mRuiter.ZetHoogte(ruiterHoogte);
            }
            if (mNokGording != null)
            {
                mNokGording.ZetLengte(stramienKnoop.Lengte());
            }
            if (mOndervorst != null)
            {
                mOndervorst.ZetLengte(NokSegment.Lengte());
                mOndervorst.ZetEigenschap("hoek", 90.0 - HellingGrad);//mHelling omrekenen naar graden
            }

            if (mNokvorstPan != null)
            {
                panHoogte = mNokvorstPan.Hoogte;
                panDikte = mNokvorstPan.Dikte;
                // A tile thickness of 0 is treated as unset and defaults to 10. An unset inner
                // height becomes height minus thickness, so 120 and 0 give 110.
                if (panDikte == 0)
                {
                    panDikte = 10;
                }
                panBinnenhoogte = mNokvorstPan.Binnenhoogte;
                if (panBinnenhoogte == 0)
                {
                    panBinnenhoogte = panHoogte - panDikte;
                }
            }
        }

        /// <summary>
        /// The offset is the horizontal shift of a slope over the shell depth that lies beyond the
        /// alignment. A depth of 300, an alignment of 100 and a 45° slope give −200.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            return -((SchilDikte - SchilUitlijning) * Math.Tan(mHelling));
        }

        /// <summary>
        /// Same as the finish offset, but without the finish thickness, because the roof plane lies
        /// below the finish.
        /// </summary>
        public override double TerugleggingDakvlak()
        {
            return -((SchilDikte - SchilUitlijning - DakAfwerkingDikte) * Math.Tan(mHelling));
        }

        public override double TerugleggingDakConstructie()
        {
            return 50;
        }
        /// <summary>
        /// Shared by both the property step and the drawing step, so each works with fresh spacing
        /// and tile sizes.
        /// </summary>
        private void BerekenAlleBenodigdeVariabelen()
        {
            mWerkendeLengte = mRuiterDrager != null ? mRuiterDrager.HOHmaat : 0;

            if (mNokvorstPan != null)
            {
                panHoogte = mNokvorstPan.Hoogte;
                panDikte = mNokvorstPan.Dikte;
                if(panDikte == 0)
                {
                    panDikte = 10;
                }
                panBinnenhoogte = mNokvorstPan.Binnenhoogte;
                if (panBinnenhoogte == 0)
                {
                    panBinnenhoogte = panHoogte - panDikte;
                }
            }
        }
        #endregion

        #region 3D tekenen
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            BerekenAlleBenodigdeVariabelen();

            // This repeats the height logic of SetPropertiesAndValues, because drawing can run on
            // its own and needs current heights.
            if (mRuiter != null)
            {
                if (ruiterDragerNaam.Contains("nagel") && mNokvorstPan != null)
                {
                    ruiterHoogte = NokSegment.BeginPunt.z - (mNokvorstPan.Hoogte - 30);
                }
                else
                {
                    bkDakConstructie = NokSegment.BeginPunt.z - DakAfwerkingDikte / Math.Cos(Helling);
                    ruiterHoogte = NokSegment.BeginPunt.z - (bkDakConstructie + 10);
                }
            }

            DhGeLijnSegment stramienKnoop = new DhGeLijnSegment(StramienKnooplijn);
            DhGeLijnSegment bovenkantDakPakket = new DhGeLijnSegment(this.BovenkantDakPakket);
            DhGeElementen delen = new DhGe3DModel();
            bool plaatsOndervorst = false;

            // The board, the carriers, the purlin and the under-ridge strip are only drawn for a
            // joint without a parent. The tiles are drawn in either case.
            if (Parent == null) plaatsOndervorst = true;
            double corrigeerstartpunt = OverstekCorrectieStartPunt();

            if (mRuiter != null && !mRuiter.IsOnderdeelObjectGeen && plaatsOndervorst)//tekenen ruiter afhankelijk van het type.
            {
                // This swaps the axes so the part's profile lies across the grid line and extrudes
                // along it. The y shift centres the board on the line.
                DhGeTransformatie transformatieRuiter = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), new DhGePunt());
                transformatieRuiter.Verplaats(new DhGePunt(0, -mRuiter.Breedte / 2, bkDakConstructie));
                DhGeElement e = mRuiter.TekenExtrusie(stramienKnoop, transformatieRuiter, doelGeometrie);
                if(e != null)
                {
                    delen.Add(e);
                }
            }
            if (mNokvorstPan != null && !mNokvorstPan.IsOnderdeelObjectGeen)//tekenen pan niet afhankelijk van het type.
            {
                double hoogteTablet = panHoogte - 30;
                double hoogteNokvorstboven = 0;

                if (mRuiter != null)
                {
                    // In the non-"nagel" case bkDakConstructie + ruiterHoogte equals the nok z −
                    // 10. The tile bottom therefore ends up at nok z − panHoogte + 20.
                    hoogteNokvorstboven = bkDakConstructie + ruiterHoogte - hoogteTablet;
                }
                else
                {
                    hoogteNokvorstboven = NokSegment.BeginPunt.z - panHoogte;
                }


                // Tiles whose working length differs from their length overlap. Their count may be
                // spread over the ridge if each tile then stretches or shrinks by at most 2%.
                if (mNokvorstPan.WerkendeLengte != mNokvorstPan.Lengte)
                {
                    double ophogingsWaarde = mNokvorstPan.WerkendeLengte * 0.02;
                    double metalenGordingeOverlengte = mNokvorstPan.Lengte - mNokvorstPan.WerkendeLengte;
                    // Example: a working length of 300, a length of 330 and a ridge of 3050 give
                    // 10 tiles and a tolerance of 6. The window is 2940–3060, so the tiles go 305
                    // apart.
                    int AantalDakRuiters = (int)(NokSegment.Lengte() / mNokvorstPan.WerkendeLengte);
                    double minimaleLengte = AantalDakRuiters * (mNokvorstPan.WerkendeLengte - ophogingsWaarde);
                    double maximaleLengte = AantalDakRuiters * (mNokvorstPan.WerkendeLengte + ophogingsWaarde);
                    if (minimaleLengte <= NokSegment.Lengte() && maximaleLengte >= stramienKnoop.Lengte())
                    {
                        // Evenly spread tiles start back by the overstek correction minus the
                        // overlap length.
                        DhGeTransformatie plaatsPan = new DhGeTransformatie(new DhGePunt(NokSegment.Lengte() / AantalDakRuiters, 0, 0));
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(-(corrigeerstartpunt - metalenGordingeOverlengte), 0, hoogteNokvorstboven)), AantalDakRuiters, plaatsPan);
                    }
                    else
                    {
                        // Outside the tolerance, the tiles go at their own working length from the
                        // start, and one more tile is set flush with the ridge end.
                        DhGeTransformatie plaatsPanEind = new DhGeTransformatie(new DhGePunt(mNokvorstPan.WerkendeLengte, 0, 0));
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(0, 0, hoogteNokvorstboven)), AantalDakRuiters, plaatsPanEind);
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(NokSegment.Lengte() - mNokvorstPan.WerkendeLengte, 0, hoogteNokvorstboven)), 1, null);
                    }
                }
                else
                {
                    double AansluitLengte = mNokvorstPan.Lengte;
                    // Tiles that don't overlap are sized to share out the ridge. A ridge of 3000
                    // with tiles of 350 gives 9 tiles, a first step of 333.33 and an extra of
                    // 16.67. The final step is 2983.33 / 9 = 331.48.
                    int AantalDakRuiters = (int)Math.Ceiling(NokSegment.Lengte() / mNokvorstPan.Lengte);
                    double plaatLengte = NokSegment.Lengte() / AantalDakRuiters;
                    double plaatExtra = mNokvorstPan.Lengte - plaatLengte;
                    plaatLengte = (NokSegment.Lengte() - plaatExtra) / AantalDakRuiters;
                    DhGeTransformatie plaatsPanAndere = new DhGeTransformatie(new DhGePunt(plaatLengte, 0, 0));
                    // A zero-length ridge gives 0 tiles, so nothing is placed.
                    if(AantalDakRuiters > 0)
                    {
                        mNokvorstPan.Plaats(doelGeometrie, new DhGeTransformatie(new DhGePunt(0, 0, hoogteNokvorstboven)), AantalDakRuiters, plaatsPanAndere);
                    }
                }
            }
            if (mRuiterDrager != null && !mRuiterDrager.IsOnderdeelObjectGeen && plaatsOndervorst)
            {
                double dakruiterDragerHoogte = 0;
                // A "nagel" carrier starts at height 0. Otherwise it starts at the finish
                // underside.
                if (!ruiterDragerNaam.Contains("nagel"))
                {
                    dakruiterDragerHoogte = bkDakConstructie;
                }

                DhGeTransformatie transformatieStep = new DhGeTransformatie(new DhGePunt(mWerkendeLengte, 0, 0));
                double lengteKop = mRuiterDrager.Kopbreedte;
                // This centres the carrier run on the grid line. A line of 3000, a head width of
                // 50 and a spacing of 600 give 4 steps and a start at 300, so 5 carriers stand at
                // 300 … 2700.
                int stepCount = (int)Math.Floor((stramienKnoop.Lengte() - lengteKop) / mWerkendeLengte);
                DhGeTransformatie transformatieBegin = new DhGeTransformatie(new DhGePunt((stramienKnoop.Lengte() - mWerkendeLengte * stepCount) * 0.5, 0, dakruiterDragerHoogte));
                stepCount++;
                mRuiterDrager.Plaats(doelGeometrie, transformatieBegin, stepCount, transformatieStep);
            }
            if (mNokGording != null && !mNokGording.IsOnderdeelObjectGeen && plaatsOndervorst)
            {
                DhGeTransformatie transformatieNoklatg = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), new DhGePunt());
                // The purlin is centred across the line and hangs its own height below it.
                transformatieNoklatg.Verplaats(new DhGePunt(0, -mNokGording.Breedte / 2, -mNokGording.Hoogte));
                DhGeElement e = mNokGording.TekenExtrusie(stramienKnoop, transformatieNoklatg, doelGeometrie);
                if(e != null)
                {
                    delen.Add(e);
                }
            }
            if (mOndervorst != null && !mOndervorst.IsOnderdeelObjectGeen && Parent == null)//tekenen ondervorst
            {
                DhGeTransformatie transformatieMetalenOndervorst = new DhGeTransformatie();
                // The strip starts back by the overstek correction, at the level of the board top.
                DhGePunt punt = new DhGePunt(-corrigeerstartpunt, 0, bkDakConstructie + ruiterHoogte);
                transformatieMetalenOndervorst.Verplaats(punt);
                mOndervorst.GeefExtrusie(doelGeometrie, transformatieMetalenOndervorst);
            }
            // Extruded parts are gathered first and added in one go. After that the base joint
            // adds its own geometry.
            doelGeometrie.Model3D.AddRange(delen);
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion
        #endregion
    }
}

/*
 * Roof knot line for a kilkeper, built on the gutter knot line, that draws a keper beam and a
 * gutter along the knot line on top of the inherited roof and gutter strips. Construction collects
 * the goot, keper(balk) and folie parts. SetPropertiesAndValues derives the construction top from
 * a ridge segment lifted by the shell depth along the slope and passes the slope to the gutter.
 * The geometry step then uses that construction top, so the properties call has to come first. The
 * finish setback is replaced with a slope-dependent value plus a fixed allowance.
 */
using System;
using System.Collections.Generic;
using Stramien.Geometrie;
using DhGebouwModel;
using DhGeometrie;    
using GalreLin;



namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Dak_Kilkeper : DhKnooplijnDak_Dak_Goot
    {
        #region Variables
        /// <summary>
        /// Top of the roof construction, set in SetPropertiesAndValues and used for the gutter
        /// height. It stays 0 until that method has run.
        /// </summary>
        double bkDakConstructie;

        DhKnoopLijnOnderdeelHoekkeperbalk mKeperbalk;
        DhKnoopLijnOnderdeelGoot mGoot;
        DhKnoopLijnOnderdeelFolie mFolie;
        #endregion

        #region Constructors
        public DhKnooplijnDak_Dak_Kilkeper(DhObject.DhInstantie instantie) : base(instantie)
        {

            if (base.Analyseer())
            {
                Analyseer();

            }

        }

        #endregion

        #region Public
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> everest = base.OnderscheidendeDOIDs();
            everest.Add(GalreLin.KNST.Kilkeper);
            return everest;
        }
        #endregion

        #region Private
        /// <summary>
        /// Items are matched on their first field; unknown keys are ignored and a repeated key
        /// replaces the earlier part.
        /// </summary>
        private bool Analyseer()
        {
            foreach (Tuple<string, DhObject.DhInstantie, string> opbouwItem in GeefOpbouwItems())
            {
                switch (opbouwItem.Item1)
                {
                    case "goot":
                        mGoot = new DhKnoopLijnOnderdeelGoot(opbouwItem.Item2);
                        break;
                    case "keper(balk)":
                        mKeperbalk = new DhKnoopLijnOnderdeelHoekkeperbalk(opbouwItem.Item2);
                        break;
                    case "folie":
                        mFolie = new DhKnoopLijnOnderdeelFolie(opbouwItem.Item2);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Lifts the knot line by the shell depth measured along the slope, so the vertical offset
        /// is depth / cos(Helling). For example, 250 at 30 degrees (cos 0.866) gives about 288.7.
        /// Helling is used as radians, and when the cosine is 0 or NaN the segment comes back
        /// unlifted.
        /// </summary>
        public override DhGeLijnSegment NokSegment
        {
            get
            {
                DhGeLijnSegment myNokSegment = new DhGeLijnSegment(StramienKnooplijn);
                DhGePunt zCorrectiePunt = new DhGePunt();

                //Als de helling er voor zorgt dat er een verticaal dakvlak is, krijgt dit problemen in de berekening, vandaar
                //hier wordt gechecked of de cosinus van de helling geen 0 is. Als dit toch zo is, geeft deze niet-goede input.
                double cosHelling = Math.Cos(Helling);
                if (cosHelling != 0 && !double.IsNaN(cosHelling))
                {
                    zCorrectiePunt.z += (SchilDikte - SchilUitlijning) / cosHelling;
                }

                myNokSegment.Transformeer(new DhGeTransformatie(zCorrectiePunt));
                return myNokSegment;
            }
        }

        /// <summary>
        /// Finish setback is thickness / tan(90° - Helling), which equals thickness × tan(Helling),
        /// plus a fixed 100; e.g. 50 at 30 degrees gives 28.87 + 100 = 128.87. The inherited gutter
        /// drawing uses this value for both finish strips.
        /// </summary>
        public override double TerugleggingDakAfwerking()
        {
            double daflegging = DakAfwerkingDikte /(Math.Tan((Math.PI / 2) - Helling));
            double goot = 100;

            return daflegging + goot;

        }

        public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();
            DhGeometrie.DhGeLijnSegment mijnStramienLijnSegment = new DhGeometrie.DhGeLijnSegment(this.StramienKnooplijn);

            // Lifted ridge height minus the finish thickness measured vertically, e.g. 288.7 - 50
            // / 0.866 = 230.9.
            bkDakConstructie = NokSegment.BeginPunt.z - DakAfwerkingDikte / Math.Cos(Helling);

            // The gutter gets the slope in degrees; without a gutter part the null-conditional
            // call does nothing.
            mGoot?.ZetEigenschap("hoek aansluiting", HellingGrad);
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
            bool hoofdElementInGeometrie = false;

            if (this.Parent == null) {
                hoofdElementInGeometrie = true;
            }

            //Keperbalk
            if (mKeperbalk != null && !mKeperbalk.IsOnderdeelObjectGeen && hoofdElementInGeometrie) {

                // Draait het profiel zodat het loodrecht op de knooplijn wordt geëxtrudeerd.
                DhGeTransformatie keperInOtlTransformatie = new DhGeTransformatie((DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)DhGeRichting.XAs(), new DhGePunt());
                // Same axis swap and offset as the gording in the inward-kink knot line: the beam
                // is centred on the knot line and hangs its full height below it.
                keperInOtlTransformatie.Verplaats(new DhGePunt(0,  -mKeperbalk.Breedte/2, -mKeperbalk.Hoogte));

                DhGeElement keperGeoExtrusie = mKeperbalk.TekenExtrusie(mijnStramienLijnSegment, keperInOtlTransformatie, doelGeometrie);

                if (keperGeoExtrusie != null)
                {
                    isoGeometries.Add(keperGeoExtrusie);
                }
            }

            //Goot
            if (mGoot != null && !mGoot.IsOnderdeelObjectGeen && hoofdElementInGeometrie) {
                // The gutter profile is turned 90 degrees about Y, then 90 degrees about X, and
                // placed 3 above the construction top from SetPropertiesAndValues.
                DhGeTransformatie gootInStTransformatie = new DhGeTransformatie();
                gootInStTransformatie.RoteerY(DhGeRichting.GradNaarRad(90));
                gootInStTransformatie.RoteerX(DhGeRichting.GradNaarRad(90));
                gootInStTransformatie.Verplaats(new DhGePunt(0, 0, this.bkDakConstructie + 3));
                
                
                DhGeElement gootGeoExtrusie = mGoot.TekenExtrusie(mijnStramienLijnSegment, gootInStTransformatie, doelGeometrie);
                if (gootGeoExtrusie != null)
                {
                    isoGeometries.Add(gootGeoExtrusie);
                }
            }

            //Folie
            if (mFolie != null && !mFolie.IsOnderdeelObjectGeen && hoofdElementInGeometrie) {
            }
            // The collected extrusions are added first. The gutter base class then draws the
            // roof-plane and gutter strips using this class's finish setback.
            doelGeometrie.Model3D.AddRange(isoGeometries);
            //-- << TEKENEN    
            base.VerwerkKnoopGeometrie(doelGeometrie);
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
using LantaLio;
using GalreLin;

namespace Stramien.Gevel
{

    /// <summary>
    /// Ridge lying on the wall: places fascia, ridge tiles, wall plate and battens, and sets the
    /// layer setbacks from the wall thickness.
    /// </summary>
    public class DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokOpMuur : DhKnooplijnDak_Wand_Nok_Lessenaarsdak
    {
        #region Variabelen
        /// <summary>
        /// De werkende breedte van de chaperone pan.
        /// </summary>
        private double mWerkendeBreedte;
        /// <summary>
        /// Cosinus van de hoek van het dakvlak.
        /// </summary>
        private double mCosHoek;
        /// <summary>
        /// Tangens van de hoek van het dakvlak.
        /// </summary>
        private double mTanHoek;
        /// <summary>
        /// Sinus van de hoek van het dakvlak.
        /// </summary>
        private double mSinHoek;
        /// <summary>
        /// De dikte van het buitenblad.
        /// </summary>
        private double mDikteBuitenblad;
        /// <summary>
        /// De dikte van het binnenblad.
        /// </summary>
        private double mDikteBinnenblad;
        /// <summary>
        /// Offset tot binnenzijde, tot buitenblad.
        /// </summary>
        private double mBinnenzijdeWand;
        /// <summary>
        /// De correctie van de werk naadlijn in de Z richting.
        /// </summary>
        private double mCorrectieWandDikte;
        /// <summary>
        /// De dikte van de dakplaat: dakafwerking deel. 
        /// </summary>
        private double mDakplaatDikte;
        /// <summary>
        /// De hoogte van de voorkant van de muurplaat.
        /// </summary>
        private double mHoogteVoorzijdeMuurplaat;
        /// <summary>
        /// De diepte van de schuine kant van de muurplaat.
        /// </summary>
        private double mDiepteAfschuiningMuurplaat;
        /// <summary>
        /// De breedte van de boei.
        /// </summary>
        private double mBoeiBreedte;
        /// <summary>
        /// De lengte van 1 regel.
        /// </summary>
        private double mRegelLengte;
        /// <summary>
        /// Het aantal regels in de opbouw.
        /// </summary>
        private int mAantalRegels;
        /// <summary>
        /// Het aantal pannen dat geplaatst gaat worden.
        /// </summary>
        private int mAantalPannen;
        /// <summary>
        /// HOH maat van de regel.
        /// </summary>
        private double mHOHmaatRegel;
        /// <summary>
        /// De naam van het opbouw element.
        /// </summary>
        private string mOpbouwNaam;
        /// <summary>
        /// Kenmerkende grondstof van de pan, per opbouw.
        /// </summary>
        private string mKenmerkendeGrondstof;
        /// <summary>
        /// De optie om een eindpan te plaatsen.
        /// </summary>
        private readonly bool mEindpanPlaatsen;

        private bool isRoofingSlabTrimmed;
        #endregion

        #region Onderdelen
        /// <summary>
        /// Onderdeel Boei.
        /// </summary>
        private DhKnoopLijnOnderdeelBoei mBoei;

        /// <summary>
        /// Onderdeel Pan.
        /// Geen Pan: Ventileren.
        /// </summary>
        private DhKnoopLijnOnderdeelChaperonePan mChaperonePan;

        /// <summary>
        /// Onderdeel Muurplaat.
        /// </summary>
        private DhKnoopLijnOnderdeelMuurplaat mMuurplaat;

        /// <summary>
        /// Onderdeel Regel.
        /// </summary>
        private DhKnoopLijnOnderdeelRegel mRegel;
        #endregion


        /// <summary>
        /// Instantie van klasse DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokOpMuur.
        /// </summary>
        /// <param name="instantie">De instantie in DGB.</param>
        public DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokOpMuur(DhInstantie instantie) : base(instantie)
        {
            // Ventilation gap in mm, set before Analyseer and used to lower the fascia and shift
            // the battens.
            mVentilatiekier = 10;
            if (((DhKnooplijn)this).Analyseer())
                Analyseer();
        }

        private double mVentilatiekier;

        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> a = base.OnderscheidendeDOIDs();

            a.Add(KNKM.OnderleggerNokOpMuur);              //=> standaardconstructie: nok op muur.

            return a;
        }

        private bool Analyseer()
        {
            List<Tuple<string, DhInstantie, string>> opbouwItems = this.GeefOpbouwItems();

            foreach (Tuple<string, DhInstantie, string> opbouwItem in opbouwItems)
            {
                string naamOpbouwItem = opbouwItem.Item1;

                // Matched on exact lower-case item names; unknown names are ignored and the
                // matching part stays null.
                switch (naamOpbouwItem)
                {
                    case "boeiboord":
                        mBoei = new DhKnoopLijnOnderdeelBoei(opbouwItem.Item2);
                        break;
                    case "nok-, kepervorst":                          // Nok-, kepervorst
                        mChaperonePan = new DhKnoopLijnOnderdeelChaperonePan(opbouwItem.Item2);
                        break;
                    case "muurplaat":
                        mMuurplaat = new DhKnoopLijnOnderdeelMuurplaat(opbouwItem.Item2);
                        break;
                    case "regel":
                        mRegel = new DhKnoopLijnOnderdeelRegel(opbouwItem.Item2);
                        break;
                }
            }
            return true;
        }

        public override double TerugleggingDakAfwerking()
        {
            BerekenBenodigdeWaardes();

            return 0;
        }

        public override double TerugleggingDakvlak()
        {

            BerekenBenodigdeWaardes();

            // A fascia name containing "geen" means no fascia, so the roof surface moves back by
            // the outer leaf measured along the slope.
            if (mBoei != null && mBoei.OpbouwInstantie.Naam.Contains("geen"))
            {
                return mDikteBuitenblad / mCosHoek;
            }

            return 0;
        }

        public override double TerugleggingDakConstructie()
        {
            BerekenBenodigdeWaardes();
            // The whole wall thickness projected on the slope: a 300 mm wall at 25 degrees gives
            // about 331.
            return (GeefDikteWand()) / mCosHoek;
        }

        public override double TerugleggingBuitenblad()
        {
            BerekenBenodigdeWaardes();

            if (mBoei != null && mBoei.OpbouwInstantie.Naam.Contains("geen"))
            {
                // Without fascia the outer leaf runs up past the roof slab, hence the negative
                // value.
                return -((mDakplaatDikte) / mCosHoek);
            }

            return 0;
        }

        public override double TerugleggingBinnenblad()
        {
            BerekenBenodigdeWaardes();
            // Without a wall plate only the slope rise over the wall offset is taken.
            return Math.Tan(Helling) * GeefOffsetTotBinnenzijdeWand() + (mMuurplaat != null ? mMuurplaat.HoogteVoorzijde : 0);

        }

        public override double TerugleggingIsolatie()
        {
            BerekenBenodigdeWaardes();
            if (mMuurplaat != null)
            {
                return Math.Tan(Helling) * GeefOffsetTotBinnenzijdeWand() + mMuurplaat.HoogteVoorzijde;
            }
            else
            {
                // Without a wall plate the rise is taken over the cavity plus outer leaf only.
                return Math.Tan(Helling) * (GeefOffsetTotBinnenzijdeWand() - GeefDikteBinnenBlad());
            }

        }

        protected override DhGeRichting HaaksDakHoek
        {
            get
            {
                // The Sin and Cos names are swapped on purpose in effect: the result (0, sin, cos)
                // is the normal of the sloped plane.
                double cosHelling = Math.Sin(mHelling);
                double sinHelling = Math.Cos(mHelling);
                return new DhGeRichting(0, cosHelling, sinHelling).Genormaliseerd();
            }
        }


        /// <summary>
        /// Het plaatsen van de opbouw.
        /// </summary>
        public override void SetPropertiesAndValues()
        {
            DhGeLijnSegment stramienknooplijn = new DhGeLijnSegment(this.StramienKnooplijn);

            // Belangrijk om deze methode hier te gebruiken parent (wand) kan bekend worden, omdat
            // dan entity methoden gebruikt worden
            // Eerst de hoogten waar de opbouw op wordt geplaatst uitlezen
            // bestaande hoogten zijn degene waarop nu wordt geplaatst; daar perken we ons toe 
            base.SetPropertiesAndValues();

            // Must run after the base call, which makes the parent wall and heights available for
            // the calculations.
            BerekenBenodigdeWaardes();

            if (mChaperonePan != null)
                mChaperonePan.ZetEigenschap(Property.PartNumberOfPartsPerMeter, 1000.0 / mWerkendeBreedte);

            if (mBoei != null)
                mBoei.ZetLengte(BovenkantDakPakket.Lengte());

            if (mMuurplaat != null)
            {
                mMuurplaat.ZetLengte(BovenkantDakPakket.Lengte());
                mMuurplaat.ZetEigenschap("hoogte voorzijde", mHoogteVoorzijdeMuurplaat);
                mMuurplaat.ZetEigenschap("diepte afschuining", mDiepteAfschuiningMuurplaat);
            }
            if (mRegel != null)
                mRegelLengte = mRegel.Lengte;
        }

        public void BerekenBenodigdeWaardes()
        {
            // Reads the roof slab trim flag from the joint skeleton; a missing value counts as
            // trimmed.
            var jointCompositionItem = Instantie.GeefOpbouwItems()[Property.JointComposition];
            if ((jointCompositionItem?.Waarde as DhRelatie)?.Count > 0)
            {
                var skeletonInstance = Instantie.Model[(jointCompositionItem.Waarde as DhRelatie)[0]];
                isRoofingSlabTrimmed = skeletonInstance.Items[Property.RoofingSlabTrim].Waarde as bool? ?? true;
            }
            // Every Teruglegging method calls this first, so the cached trig values always follow
            // the current pitch.
            mCosHoek = Math.Cos(-Helling);
            mTanHoek = Math.Tan(Helling);
            mSinHoek = Math.Sin(Helling);
            mDakplaatDikte = DakVlakDikte - DakAfwerkingDikte;
            mDikteBuitenblad = GeefDikteBuitenBlad();
            mBinnenzijdeWand = GeefOffsetTotBinnenzijdeWand();
            mDikteBinnenblad = GeefDikteBinnenBlad();
            // Outer leaf thickness along the slope, same projection as the wall setback.
            mCorrectieWandDikte = mDikteBuitenblad / mCosHoek;

            // Only with a ridge tile part.
            if (mChaperonePan != null)
            {
                mWerkendeBreedte = mChaperonePan.WerkendeBreedte;
                if (mWerkendeBreedte == 0)                        // Indien mWerkendeBreedte (eigenschap) is verwijderd
                {
                    // Fallback width is the tile width less 40 mm overlap: a 300 mm tile gives 260.
                    mWerkendeBreedte = mChaperonePan.Breedte - 40;   // dan wordt de werkendebreedte bepaald.
                }

                // Truncated, so a part tile at the end is not counted: 5000 / 260 gives 19.
                mAantalPannen = (int)(BovenkantDakPakket.Lengte() / mWerkendeBreedte);
            }

            // Fascia covers the roof slab along the slope plus 10 mm: a 50 mm slab at 25 degrees
            // gives about 65.
            mBoeiBreedte = mDakplaatDikte / mCosHoek + 10;

            if (mBoei != null)
                mBoei.ZetBreedte(mBoeiBreedte);

            if (mMuurplaat != null)
            {
                mHoogteVoorzijdeMuurplaat = mMuurplaat.HoogteVoorzijde;
                // Bevel depth from the rise over the bevel: 20 mm at tan 0.466 gives about 43.
                mDiepteAfschuiningMuurplaat = (mMuurplaat.Hoogte - mHoogteVoorzijdeMuurplaat) / mTanHoek;
            }

            if (mRegel != null)
            {
                mRegel.ZetLengte(mBoeiBreedte);
                // Batten count over the run less one batten width, truncated; the spacing is then
                // respread evenly.
                mAantalRegels = (int)((BovenkantDakPakket.Lengte() - mRegel.Breedte) / mHOHmaatRegel);

                // Guards the division when the run is shorter than one spacing.
                if (mAantalRegels > 0)
                {
                    mHOHmaatRegel = (BovenkantDakPakket.Lengte() - mRegel.Breedte) / mAantalRegels;
                }
            }
        }

        /// <summary>
        /// Het plaatsen van de opbouwelementen.
        /// </summary>
        /// <param name="doelGeometrie">De geometrie van de opbouwelementen.</param>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            DhGeLijnSegment stramienknooplijn = new DhGeLijnSegment(this.StramienKnooplijn);
            DhGeLijnSegment DakPakketGeo = new DhGeLijnSegment(this.BovenkantDakPakket);

            BerekenBenodigdeWaardes();

            DhGeTransformatie roteerX = new DhGeTransformatie();

            roteerX.RoteerX(-Helling);

            if (mChaperonePan != null)
                PlaatsChaperonePan(doelGeometrie);

            // Regel: van plaatsing is de binnenkant de hulplijn voor het plaatsen van het element.
            // Boeiboord\ventileren
            if (mBoei != null)
            {
                DhGeTransformatie boeiboordMetChaperonePanTransformatie = new DhGeTransformatie(new DhGePunt(OnderkantDakvlak));
                // The fascia is lowered by the outer leaf rise and the ventilation gap below the
                // roof underside.
                boeiboordMetChaperonePanTransformatie.Verplaats(new DhGePunt(0, 0, -mDikteBuitenblad * mTanHoek - mVentilatiekier));

                mBoei.GeefExtrusieMassiefElement(doelGeometrie, boeiboordMetChaperonePanTransformatie);
            }

            // Muurplaat
            if (mMuurplaat != null)
            {
                // Local axes put the plate length along the wall with its height upward, anchored
                // at the inner wall face.
                DhGeTransformatie muurplaatTransformatie = new DhGeTransformatie(-DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(),
                  BinnenkantWand);

                // Lowered by the slope rise over the wall depth and the front height so the bevel
                // meets the roof underside.
                muurplaatTransformatie.Verplaats(new DhGePunt(0, -mMuurplaat.Breedte, -(Math.Tan(Helling) * GeefOffsetTotBinnenzijdeWand()) - mMuurplaat.HoogteVoorzijde));

                DhGeElement muurPlaat = mMuurplaat.TekenExtrusie(stramienknooplijn, muurplaatTransformatie, doelGeometrie);

                mMuurplaat.TekenExtrusie(stramienknooplijn, muurplaatTransformatie, doelGeometrie);

                if (muurPlaat != null)
                    doelGeometrie.Model3D.Add(muurPlaat);
            }

            // Regel
            if (mRegel != null)
            {
                // Battens start at the roof underside and step along the ridge by the recomputed
                // spacing.
                DhGeTransformatie TransformatieRegel = new DhGeTransformatie(DhGeRichting.ZAs(), DhGeRichting.YAs(), DhGeRichting.XAs(),
                  OnderkantDakvlak);
                TransformatieRegel.Verplaats(new DhGePunt(0, mDikteBuitenblad - mVentilatiekier, 0));

                mRegel.Plaats(doelGeometrie, TransformatieRegel, mAantalRegels, mHOHmaatRegel);
            }

            base.VerwerkKnoopGeometrie(doelGeometrie);
        }

        private void PlaatsChaperonePan(DhGeGeometrie doelGeometrie)
        {
            //Chaperone pan: van plaatsing is de binnenkant van het dakvlak de hulplijn voor het plaatsen van het element.
            DhGeTransformatie transformatieChaperonePan = new DhGeTransformatie(OnderkantDakAfwerking);

            // Each tile is shifted one working width along the ridge from the one before.
            DhGeTransformatie verplaatsingTransformatie = new DhGeTransformatie(new DhGePunt(mWerkendeBreedte, 0, 0));

            mOpbouwNaam = mChaperonePan.OpbouwInstantie.Naam;

            mKenmerkendeGrondstof = mChaperonePan.OpbouwInstantie.GeefEigenschapWaarde<string>(new Guid("10cb25a9-bf8f-41b5-8716-8fa643cb97eb"), null, true, true) ?? string.Empty;

            if (mEindpanPlaatsen)
            {  // eindpan, er wordt één soort pan gebruikt die voor elk soort dak is te gebruiken. Vandaar hoekcorrecties in de code.
                // One tile type serves every roof, so it is turned round and tilted to the pitch
                // here.
                transformatieChaperonePan.RoteerZ(Math.PI, OnderkantDakAfwerking);
                transformatieChaperonePan.RoteerX(-Helling, OnderkantDakAfwerking);
                // A name with "haaks" sets the tile out past the fascia thickness; others go by
                // the slab thickness along the slope.
                if (mOpbouwNaam.Contains("haaks"))
                {
                    transformatieChaperonePan.Verplaats(new DhGePunt(0, -(mBoei.Dikte) * mCosHoek, mBoei.Dikte * mSinHoek));
                }
                else
                {
                    transformatieChaperonePan.Verplaats(new DhGePunt(0, -(mSinHoek * mDakplaatDikte), mTanHoek * (mSinHoek * mDakplaatDikte)));
                }

                mChaperonePan.Plaats(
                    doelGeometrie,
                    transformatieChaperonePan,
                    mAantalPannen,
                    verplaatsingTransformatie);
            }
            else
            {
                // Without end tiles only a "chaperonpan" build gets a continuous extrusion; other
                // names place nothing.
                if (mOpbouwNaam.Contains("chaperonpan"))
                { // Indien eindpan niet gekozen: plaats een extrusie.
                    DhSchilPakketOpbouwDak pakketOpbouwDak = DhKnooplijn.GeefSchilOpbouw(RoofParent) as DhSchilPakketOpbouwDak;
                    transformatieChaperonePan.RoteerX(-Helling, OnderkantDakAfwerking);

                    DhGePolylijn dakAfwerkingDoorsnede = new DhGePolylijn();
                    // The material test is lower-cased; the build name test is not.
                    if (mOpbouwNaam.Contains("haaks") && mKenmerkendeGrondstof.ToLower().Contains("terracotta"))
                    {
                        transformatieChaperonePan.Verplaats(new DhGePunt(0, -(mBoei.Dikte) * mCosHoek, mBoei.Dikte * mSinHoek));

                        DhGePunten doorsnedePunten = new DhGePunten();
                        doorsnedePunten.Add(new DhGePunt(0, 0, 0));
                        doorsnedePunten.Add(new DhGePunt(0, this.DakAfwerkingDikte, 0));
                        doorsnedePunten.Add(new DhGePunt(this.DakAfwerkingDikte, this.DakAfwerkingDikte, 0));
                        // Terracotta profile: a square the size of the roof finish with an 80 mm
                        // lip hanging down.
                        doorsnedePunten.Add(new DhGePunt(this.DakAfwerkingDikte, -80, 0));
                        doorsnedePunten.Add(new DhGePunt(0, -80, 0));
                        dakAfwerkingDoorsnede = new DhGePolylijn(doorsnedePunten);
                        dakAfwerkingDoorsnede.Sluit();
                    }
                    else if (mOpbouwNaam.Contains("haaks") && mKenmerkendeGrondstof.ToLower().Contains("betonnen"))
                    {
                        // Concrete tiles are lifted by the batten width as well as the fascia, so
                        // this needs a batten part.
                        transformatieChaperonePan.Verplaats(new DhGePunt(0, -(mBoei.Dikte) * mCosHoek, (mRegel.Breedte + mBoei.Dikte) * mSinHoek));

                        DhGePunten doorsnedePunten = new DhGePunten();
                        doorsnedePunten.Add(new DhGePunt(0, 0, 0));
                        doorsnedePunten.Add(new DhGePunt(0, this.DakAfwerkingDikte, 0));
                        doorsnedePunten.Add(new DhGePunt(25, this.DakAfwerkingDikte, 0));
                        doorsnedePunten.Add(new DhGePunt(25, -45, 0));
                        doorsnedePunten.Add(new DhGePunt(0, -45, 0));
                        dakAfwerkingDoorsnede = new DhGePolylijn(doorsnedePunten);
                        dakAfwerkingDoorsnede.Sluit();
                    }
                    else
                    {
                        //bij verticale nok-, kepervorsten moet 'de open aansluiting' wat open worden gezet om aansluiting te vergemakkelijken. Deze twee lijnen zitten ook in de doorsnede van de dakafwerking. (vanwege ventilatieopeningen).
                        transformatieChaperonePan.Verplaats(new DhGePunt(0.0, 0.0, 0.0));

                        DhGePunten doorsnedePunten = new DhGePunten();
                        doorsnedePunten.Add(new DhGePunt(0, 0, 0));
                        doorsnedePunten.Add(new DhGePunt(0, this.DakAfwerkingDikte, 0));
                        // The extra 40 mm forms the overlap that leaves the ventilation opening.
                        doorsnedePunten.Add(new DhGePunt(this.DakAfwerkingDikte + 40, this.DakAfwerkingDikte, 0)); //+40 is overlap tbv ventilatieopening
                        doorsnedePunten.Add(new DhGePunt(this.DakAfwerkingDikte + 40, -15, 0));
                        // This point follows the roof finish thickness along the pitch, so the
                        // profile changes with the slope.
                        doorsnedePunten.Add(new DhGePunt(this.DakAfwerkingDikte * mCosHoek + 10, -(this.DakAfwerkingDikte * mSinHoek) - 90, 0));
                        doorsnedePunten.Add(new DhGePunt(10, -90, 0));
                        doorsnedePunten.Add(new DhGePunt(40, -20, 0));
                        doorsnedePunten.Add(new DhGePunt(40, 0, 0));

                        dakAfwerkingDoorsnede = new DhGePolylijn(doorsnedePunten);
                        dakAfwerkingDoorsnede.Sluit();
                    }

                    DhSchilLaag dakAfwerkingPakketOpbouwDak = null;
                    if (pakketOpbouwDak != null)
                    {
                        dakAfwerkingPakketOpbouwDak = pakketOpbouwDak.DakAfwerking();
                    }

                    // The extrusion runs the full length of the top of the roof package in one
                    // piece.
                    mChaperonePan.PlaatsAlsExtrusie(doelGeometrie, transformatieChaperonePan, dakAfwerkingPakketOpbouwDak, dakAfwerkingDoorsnede, BovenkantDakPakket.Lengte());
                }
            }
        }
    }
}

/*
 * Fits a kozijn instance into a schil instance and builds the combined 3D geometry. The kozijn's
 * gat polygon is split into one kant per segment, and each kant is classed as Onder, Boven or a
 * zijkant. Each kant gets its invoegpunten and a kozijn stijl type. A shared distance from the
 * voorkant spouwlat to the kozijn's referentievlak, together with the interval of values every
 * kant accepts, is then solved. ZetKozijn and ZetSchil must both have succeeded before the
 * solution and geometry methods do real work. GeefFrameGeometrie produces one offset gat placement
 * per schil layer, and GeefTotaleGeometrie uses those placements to cut holes in the schil model.
 */
using System;
using System.Collections.Generic;

using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;

namespace DhInvoegen
{
    /// <summary>
    /// Holds the kozijn, the schil, the kanten derived from the kozijn and the solved spouwlat
    /// distance, all shared by the methods below; the kanten list is rebuilt by every ZetKozijn
    /// call.
    /// </summary>
    public class DhInvoeging
    {
        /// <summary>
        /// Null until ZetKozijn succeeds; it is reset to null again when any step of ZetKozijn
        /// fails.
        /// </summary>
        private DhInvoegKozijn mKozijn;
        /// <summary>
        /// Null until ZetSchil succeeds; ZetKozijn never touches it, so a schil stays set while the
        /// kozijn is changed.
        /// </summary>
        private DhInvoegSchil mSchil;
        /// <summary>
        /// One kant per segment of the kozijn's gat polygon, in segment order, so a segment index
        /// found on that polygon is also an index into this list.
        /// </summary>
        private List<DhInvoegKant> mKanten;

        /// <summary>
        /// Used by GeefTotaleGeometrie as the y position the kozijn's PlaatsingKozijn point is
        /// moved to.
        /// </summary>
        private double mNeggeMaat;
        /// <summary>
        /// While true, the NeggeMaat setter ignores new values and mNeggeMaat is derived by
        /// BerekenMiddenOpMidden instead.
        /// </summary>
        private bool mMiddenKozijnOpMiddenSchil;
        /// <summary>
        /// NaN means no distance is chosen; the solving methods reset it to NaN when no value fits.
        /// </summary>
        private double mAfstandVoorkantSpouwlatTotReferentieVlakKozijn;
        /// <summary>
        /// Null before any solving, and null after MaakStandaardOplossing when a kant leaves no
        /// valid range.
        /// </summary>
        private DhBereikInterval mIntervalVoorkantSpouwlatTotReferentieVlakKozijn;

        public DhInvoeging()
        {
            mKozijn = null;
            mSchil = null;
            mKanten = null;
            mMiddenKozijnOpMiddenSchil = false;
            mNeggeMaat = 70;
            mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = double.NaN;
            mIntervalVoorkantSpouwlatTotReferentieVlakKozijn = null;
        }

        public DhInvoegKozijn Kozijn
        {
            get { return mKozijn; }
        }

        public DhInvoegSchil Schil
        {
            get { return mSchil; }
        }

        public List<DhInvoegKant> Kanten
        {
            get { return mKanten; }
        }

        public double NeggeMaat
        {
            // Reads the stored value, which may have been derived by BerekenMiddenOpMidden rather
            // than set here.
            get { return mNeggeMaat; }
            set
            {
                // Values written while midden-op-midden is active are dropped silently, so the
                // derived negge maat is kept.
                if (!mMiddenKozijnOpMiddenSchil)
                    mNeggeMaat = value;
            }
        }

        public bool MiddenKozijnOpMiddenSchil
        {
            get { return mMiddenKozijnOpMiddenSchil; }
            set
            {
                // The flag is stored before the calculation, so the NeggeMaat setter is locked
                // from this point on.
                mMiddenKozijnOpMiddenSchil = value;

                // Only switching on recalculates; switching off keeps the last derived negge maat
                // until NeggeMaat is set again. Nothing is calculated when kozijn or schil is
                // still missing.
                if (value == true)
                    BerekenMiddenOpMidden();
            }
        }

        public double AfstandVoorkantSpouwlatTotReferentieVlakKozijn
        {
            get { return mAfstandVoorkantSpouwlatTotReferentieVlakKozijn; }
            // Stored without any check; MaakAangepasteOplossing is the step that validates a value
            // set here against every kant.
            set 
            { mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = value; }
        }

        public DhBereikInterval IntervalVoorkantSpouwlatTotReferentieVlakKozijn
        {
            get { return mIntervalVoorkantSpouwlatTotReferentieVlakKozijn; }
        }


        public DhInstantiesModel InstantiesModel
        {
            get
            {
                // Null while no kozijn is set; otherwise the instance model of the kozijn's own
                // model, or null if that is not a DhInstantiesModel.
                if (mKozijn == null)
                    return null;
                else
                    return mKozijn.Instantie.Model.InstantiesModel as DhInstantiesModel;
            }
        }

        /// <summary>
        /// Zet instantie van kozijn dat geinvoeged moet worden in het schild
        /// </summary>
        public DhResultaat ZetKozijn(DhInstantie _Kozijn)
        {
            // Both are cleared first, so a failed or null call never leaves the kanten of a
            // previous kozijn behind.
            mKanten = null;
            mKozijn = null;

            if (_Kozijn == null)
                return new DhResultaat("Er is geen kozijn gekozen");

            mKozijn = new DhInvoegKozijn();

            // Each following step runs only when the previous one succeeded, because kanten need
            // the gat polygon, invoegpunten need the kanten, and stijl types need both.
            var lResultaat = mKozijn.ZetKozijn(_Kozijn);
            if (lResultaat.Resultaat)
            {
                lResultaat = MaakKanten(mKozijn.GatPolygoon);
            }

            if (lResultaat.Resultaat)
            {
                lResultaat = ZetKozijnInvoegPunten();
            }

            if (lResultaat.Resultaat)
            {
                lResultaat = BepaalKantKozijnStijlTypes();
            }

            if (!lResultaat.Resultaat)
            {
                // The failed kozijn is handed back in the result for inspection, while the object
                // itself returns to the no-kozijn state.
                lResultaat.Object = mKozijn;
                mKozijn = null;
                mKanten = null;
            }

            return lResultaat;
        }

        /// <summary>
        /// Zet instantie van het schild
        /// </summary>
        public DhResultaat ZetSchil(DhInstantie _Schil)
        {
            // A null argument returns an error but leaves any schil that is already set untouched.
            if (_Schil == null)
                return new DhResultaat("Er is geen schil gekozen");

            mSchil = new DhInvoegSchil();

            var lResultaat = mSchil.ZetSchil(_Schil);
            if (!lResultaat.Resultaat)
            {
                // A schil that fails its own setup is not kept, so later methods see no schil at
                // all.
                mSchil =null;
            }
            return lResultaat;
        }

        /// <summary>
        /// Maakt de standaard oplossing
        /// </summary>
        public void MaakStandaardOplossing()
        {
            // Needs both parts; without them the interval and distance keep their previous values.
            if ((mKozijn == null) || (mSchil == null))
                return;

            // Starts from a fresh interval and no distance, so earlier adjustments do not carry
            // over.
            mIntervalVoorkantSpouwlatTotReferentieVlakKozijn = new DhBereikInterval();
            mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = double.NaN;
            // Onder kanten are solved first, then Boven, then zijkanten. Each kant narrows the
            // shared interval by ref and returns the distance it chose from the previous one. A
            // kant that sets the interval to null stops the following groups, although the rest of
            // its own group still runs.
            foreach (DhInvoegKant lKant in mKanten)
            {
                if (lKant is DhInvoegOnder)
                    mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lKant.MaakStandaardOplossing(this, ref mIntervalVoorkantSpouwlatTotReferentieVlakKozijn, mAfstandVoorkantSpouwlatTotReferentieVlakKozijn);
            }
            if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn != null)
            {
                foreach (DhInvoegKant lKant in mKanten)
                {
                    if (lKant is DhInvoegBoven)
                        mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lKant.MaakStandaardOplossing(this, ref mIntervalVoorkantSpouwlatTotReferentieVlakKozijn, mAfstandVoorkantSpouwlatTotReferentieVlakKozijn);
                }
            }
            if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn != null)
            {
                foreach (DhInvoegKant lKant in mKanten)
                {
                    if (lKant is DhInvoegZijkant)
                        mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lKant.MaakStandaardOplossing(this, ref mIntervalVoorkantSpouwlatTotReferentieVlakKozijn, mAfstandVoorkantSpouwlatTotReferentieVlakKozijn);
                }
            }
            // When no common range exists, every kant falls back to a plain hole solution and no
            // distance is kept.
            if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn == null)
            {
                foreach (DhInvoegKant lKant in mKanten)
                {
                    lKant.MaakAlleenGatOplossing();
                }
                mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = double.NaN;
            }

            // Runs whether a distance was found or the hole-only fallback was used.
            foreach (DhInvoegKant lKant in mKanten)
            {
                lKant.VerwerkOplossing(this);                
            }
        }

        /// <summary>
        /// Maakt de oplossing aan de hand van een zojuist gezet waarde van mAfstandVoorkantSpouwlatTotReferentieVlakKozijn
        /// </summary>
        public void MaakAangepasteOplossing()
        {
            // Requires the kanten to exist, so a kozijn must be set; && stops asking kanten once
            // one has rejected the distance.
            bool lGeldig = true;
            foreach (DhInvoegKant lKant in mKanten)
            {
                // Each kant checks the distance currently stored, normally one just set through
                // AfstandVoorkantSpouwlatTotReferentieVlakKozijn.
                lGeldig = lGeldig && lKant.IsValideOplossing(this, mAfstandVoorkantSpouwlatTotReferentieVlakKozijn);
            }

            if (lGeldig == true)
            {
                foreach (DhInvoegKant lKant in mKanten)
                {
                    lKant.VerwerkOplossing(this);
                }
            }
            else
            {
                // A distance that any kant rejects is discarded by recomputing the standard
                // solution, which replaces the distance too.
                MaakStandaardOplossing();
            }
        }

        /// <summary>
        /// Bepaalt de voorkant spouwlat op basis van de gevonden alternatieve oplossing intervallen
        /// </summary>
        public void BepaalVoorkantSpouwlat()
        {
            // Without both parts there is nothing to solve, so interval and distance are cleared
            // outright.
            if ((mKozijn == null) || (mSchil == null))
            {
                mIntervalVoorkantSpouwlatTotReferentieVlakKozijn = null;
                mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = double.NaN;
                return;
            }

            // Starts unbounded and is intersected with each kant's own range, so the end result
            // holds only values every kant accepts.
            mIntervalVoorkantSpouwlatTotReferentieVlakKozijn = new DhBereikInterval();
            List<double> lAfstandenOnder = new List<double>();
            List<double> lAfstandenBoven = new List<double>();
            List<double> lAfstandenZijkanten = new List<double>();
            foreach (DhInvoegKant lKant in mKanten)
            {
                DhBereikInterval lInterval;
                // Each kant proposes a distance, which may be NaN, and reports its range through
                // the out parameter.
                double lAfstand = lKant.BepaalVoorkantSpouwlat(this, out lInterval);
                mIntervalVoorkantSpouwlatTotReferentieVlakKozijn = mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.BepaalDoorsnede(lInterval) as DhBereikInterval;
                if (!double.IsNaN(lAfstand))
                {
                    // Proposals are grouped by kant type so that Onder proposals get first
                    // preference below.
                    if (lKant is DhInvoegOnder)
                        lAfstandenOnder.Add(lAfstand);
                    else if (lKant is DhInvoegBoven)
                        lAfstandenBoven.Add(lAfstand);
                    else
                        lAfstandenZijkanten.Add(lAfstand);
                }
            }
            // A distance that still fits the new common range is kept as it is; one that no longer
            // fits is dropped.
            if (!double.IsNaN(mAfstandVoorkantSpouwlatTotReferentieVlakKozijn))
            {
                if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(mAfstandVoorkantSpouwlatTotReferentieVlakKozijn, eItemWaardeType.DhDouble))
                    return;
                else
                    mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = double.NaN;
            }
            // Falls back to the first proposal inside the range, trying Onder, then Boven, then
            // zijkanten. For example, with the range [10, 30], an Onder proposal of 40 and a Boven
            // proposal of 25, the result is 25.
            for (int i = 0; i < lAfstandenOnder.Count; i++)
            {
                if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(lAfstandenOnder[i], eItemWaardeType.DhDouble))
                {
                    mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lAfstandenOnder[i];
                    return;
                }
            }
            for (int i = 0; i < lAfstandenBoven.Count; i++)
            {
                if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(lAfstandenBoven[i], eItemWaardeType.DhDouble))
                {
                    mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lAfstandenBoven[i];
                    return;
                }
            }
            for (int i = 0; i < lAfstandenZijkanten.Count; i++)
            {
                if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.VoldoetWaarde(lAfstandenZijkanten[i], eItemWaardeType.DhDouble))
                {
                    mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = lAfstandenZijkanten[i];
                    return;
                }
            }
            // When no proposal fits, the lower bound of the range is used if it has one; otherwise
            // the distance stays NaN.
            if (mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.Minimum != null)
            {
                mAfstandVoorkantSpouwlatTotReferentieVlakKozijn = (Double)(mIntervalVoorkantSpouwlatTotReferentieVlakKozijn.Minimum);
            }
        }

        /// <summary>
        /// Builds the frame geometry: each kant's own parts, plus one offset copy of the gat
        /// polygon per schil layer, stacked along the layer thicknesses.
        /// </summary>
        public DhGeGeometrie GeefFrameGeometrie()
        {
            DhGeGeometrie lFrameGeometrie = new DhGeGeometrie();
            // Returns an empty geometry, not null, so callers such as GeefTotaleGeometrie can test
            // its model count.
            if ((mKozijn == null) || (mSchil == null))
                return lFrameGeometrie;

            List<double> lSchildDiktes = mSchil.GeefDiktes();
            // One list per schil layer. Each list gets one margin per kant, in kant order, which
            // is also segment order, as MaakOffset needs below.
            List<List<double>> lGatmarges = new List<List<double>>();
            for (int i = 0; i < lSchildDiktes.Count; i++)
            {
                List<double> lLijst = new List<double>();
                lGatmarges.Add(lLijst);
            }
            foreach (DhInvoegKant lKant in mKanten)
            {
                // The solved points of a kant are used both for its own geometry and for the hole
                // margin of every layer at that kant.
                DhInvoegPunten lInvoegPunten = lKant.BepaalOplossingsPunten(this);
                lKant.VoegGeometrieToe(lFrameGeometrie,this, lInvoegPunten);

                for (int i = 0; i < lSchildDiktes.Count; i++)
                {
                    lGatmarges[i].Add(mSchil.GeefGatMarge(i, lInvoegPunten));
                }
            }
            double lHoogte = 0;
            for (int i = 0; i < lSchildDiktes.Count; i++)
            {
                // Moves every segment of the gat polygon by its own margin for this layer, with -Y
                // passed as the reference direction.
                DhGePolygoon lOffsetGatPolygoon = new DhGePolygoon(Kozijn.GatPolygoon.MaakOffset(-DhGeRichting.YAs(), lGatmarges[i]));
                string SCode = DhGeCadCode.GatDefinitieCode;                
                DhGeGeometrie lKozijnGeometrie = mKozijn.GeefGeometrieContainer();
                IDhGeModelDefinitie lModelDefinitie = lKozijnGeometrie.ModelDefinities[SCode];

                // The gat definition and every code it refers to are copied from the kozijn
                // geometry when the frame lacks them. After the first layer they already exist, so
                // nothing is added twice.
                Dictionary<string, string> lBenodigdeCodes = new Dictionary<string, string>();
                lBenodigdeCodes.Add(SCode, SCode);
                lModelDefinitie.Elementen.GeefAlleBenodigdeCodes(lBenodigdeCodes);

                foreach (string lCode in lBenodigdeCodes.Keys)
                {
                    if (lFrameGeometrie.ModelDefinities[lCode] == null)
                    {
                        IDhGeModelDefinitie lNieuweModelDefinitie = lKozijnGeometrie.ModelDefinities[lCode].Copy() as IDhGeModelDefinitie;
                        lFrameGeometrie.ModelDefinities.Add(lNieuweModelDefinitie);
                    }
                }
                DhGeTransformatie lTransformatie1 = new DhGeTransformatie();
                // Turns the polygon a quarter turn about X before it becomes the surface of a flat
                // placement. The placement is turned back by the opposite rotation further down.
                lTransformatie1.RoteerX(-Math.PI/2);
                lOffsetGatPolygoon.Transformeer(lTransformatie1);

                DhGeOppervlak lGlobaalOppervlak = new DhGeOppervlak(lOffsetGatPolygoon);
                DhGe2DVlakvormigePlaatsing lOffsetGatmiddenPlaatsing = new DhGe2DVlakvormigePlaatsing(SCode, lGlobaalOppervlak, new DhGeSchaalSet(true));
                // Each layer starts where the previous one ended. For thicknesses 100 and 50,
                // layer 0 spans heights 0 to 100 and layer 1 spans 100 to 150.
                lOffsetGatmiddenPlaatsing.HoogteInfo = new DhGeHoogteInfo(lHoogte, lSchildDiktes[i]);
                lHoogte = lHoogte +  lSchildDiktes[i];

                DhGeTransformatie lTransformatie2 = new DhGeTransformatie();
                lTransformatie2.RoteerX(Math.PI/2);
                lOffsetGatmiddenPlaatsing.Transformeer(lTransformatie2);
                lFrameGeometrie.Model3D.Add(lOffsetGatmiddenPlaatsing);
            }

            return lFrameGeometrie;
        }

        /// <summary>
        /// Combines kozijn, schil and frame into one technical 3D geometry, each part with its own
        /// display definitions. FrameGesplitst chooses how the frame is added.
        /// </summary>
        public DhGeGeometrie GeefTotaleGeometrie(bool FrameGesplitst = true)
        {

            DhGeInvalshoek lInvalshoek = new DhGeInvalshoek(DimensieType.Dimensie3D);
            lInvalshoek.GebruikerSmaak = GebruikerSmaakType.Technisch;

            // Computed first because its hole placements are needed to cut the schil; it is empty
            // unless both kozijn and schil are set.
            DhGeGeometrie Frame = GeefFrameGeometrie();
            // Default region used to stretch the schil when no kozijn is set.
            DhGeBoundingBox lOmgeving = new DhGeBoundingBox(new DhGePunt(), new DhGePunt(1000, 1000, 1000));
            DhGeGeometrie Saved3DModelGeometrie = new DhGeGeometrie();

            DhGePolygonen lGatPolygonen = new DhGePolygonen();

            if (mKozijn != null)
            {
                DhGeGeometrie KozijnGeometrie = mKozijn.GeefGeometrieContainer();
                DhGe3DModel KozijnModel = KozijnGeometrie.Model3D.Copy() as DhGe3DModel;

                DhGeTransformatie lTransformatie = new DhGeTransformatie();
                // The kozijn model copy is shifted in y so the PlaatsingKozijn point of the first
                // kant lands on NeggeMaat. For example, with that point at y 20 and a negge maat
                // of 70, the shift is 50.
                DhGePunt lPunt = mKanten[0].InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
                lTransformatie.Verplaats(new DhGePunt(0, mNeggeMaat - lPunt.y, 0));
                KozijnModel.Transformeer(lTransformatie);
                KozijnModel.Parent = KozijnGeometrie;
                KozijnModel = KozijnModel.GeefAfbeeldModel() as DhGe3DModel;
                lGatPolygonen.Add(mKozijn.GatPolygoon);

                DhGeBoundingBox lDummyBox = mKozijn.GatPolygoon.BoundingBox;
                // Both points lie 1000 units outside the corners of the gat polygon's box. They
                // are combined with that box to form the region the schil is stretched to.
                DhGePunt p1 = lDummyBox.LinksOnderVoor + new DhGePunt(-1000, -1000, -1000);
                DhGePunt p2 = lDummyBox.RechtsBovenAchter + new DhGePunt(1000, 1000, 1000);
                lOmgeving = lDummyBox + p1;
                lOmgeving += p2;

                DataExtractor.BepaalAfbeeldDefinities(KozijnModel, KozijnGeometrie, mKozijn.Instantie, lInvalshoek);
                Saved3DModelGeometrie.Model3D.AddRange(KozijnModel);
                Saved3DModelGeometrie.AfbeeldDefinities.Merge(KozijnGeometrie.AfbeeldDefinities);
            }

            if (mSchil != null)
            {
                DhGeGeometrie SchilGeometrie = mSchil.GeefGeometrieContainer();
                DhGe3DModel lSchilModel = SchilGeometrie.Model3D.GeefAfbeeldModel() as DhGe3DModel;
                // With a kozijn, the raw gat polygon is replaced by the frame's per-layer offset
                // outlines, one per placement. Without a kozijn the list is empty and the schil is
                // only stretched, not cut.
                if (mKozijn != null)
                {
                    lGatPolygonen.Clear();
                    List<DhGeModelPlaatsing> lPlaatsingen = Frame.Model3D.GeefModelPlaatsingenMetCode(DhGeCadCode.GatDefinitieCode);
                    for (int c = 0; c < lPlaatsingen.Count; c++)
                    {
                        DhGe2DVlakvormigePlaatsing lVlakPlaatsing = lPlaatsingen[c] as DhGe2DVlakvormigePlaatsing;
                        lGatPolygonen.Add(lVlakPlaatsing.GlobaalOppervlak.Buitenkant);
                    }
                }
                PasSchilAan(lSchilModel,lOmgeving, lGatPolygonen);
                DataExtractor.BepaalAfbeeldDefinities(lSchilModel, SchilGeometrie, mSchil.Instantie, lInvalshoek);
                Saved3DModelGeometrie.Model3D.AddRange(lSchilModel);
                Saved3DModelGeometrie.AfbeeldDefinities.Merge(SchilGeometrie.AfbeeldDefinities);
            }

            if (Frame.Model3D.Count > 0)
            {
                // The split form gives the frame display definitions tied to the schil instance.
                // The frame has content only when the schil is set, so mSchil is not null here.
                if (FrameGesplitst)
                {
                    DhGe3DModel lFrameModel = Frame.Model3D.GeefAfbeeldModel() as DhGe3DModel;
                    DataExtractor.BepaalAfbeeldDefinities(lFrameModel, Frame, mSchil.Instantie, lInvalshoek);
                    Saved3DModelGeometrie.Model3D.AddRange(lFrameModel);
                    Saved3DModelGeometrie.AfbeeldDefinities.Merge(Frame.AfbeeldDefinities);
                }
                else
                {
                    // The unsplit form adds the frame's raw model and merges its definitions
                    // directly.
                    Saved3DModelGeometrie.Model3D.AddRange(Frame.Model3D);
                    Saved3DModelGeometrie.MergeDefinities(Frame);
                }
            }

            return Saved3DModelGeometrie;
        }

        /// <summary>
        /// Zoekt een kant in Kanten welke als KnooplijnInstantie de gegeven lijn heeft
        /// </summary>
        public DhInvoegKant ZoekKantMetInstantie(DhInstantie KnooplijnInstantie)
        {
            // KnooplijnInstantie must not be null, and a kozijn must be set so the kanten exist;
            // the first kant whose knooplijn has the same ObjectId wins.
            foreach (DhInvoegKant lKant in mKanten)
            {
                if (lKant.KnoopLijn.ObjectId == KnooplijnInstantie.ObjectId)
                    return lKant;
            }
            return null;
        }
        /// <summary>
        /// Zoekt de index van een kant met een bepaalde naam: Boven, Onder, Links, Rechts, etc.
        /// </summary>
        public int ZoekKantIndexMetKnoopLokatie(string KnoopLokatie)
        {
            // The name must match exactly. Repeated names carry a number suffix from MaakKanten,
            // so "Boven" does not match "Boven 1".
            for (int i = 0; i < mKanten.Count; i++)
            {
                if (mKanten[i].Naam == KnoopLokatie)
                    return i;
            }
            return - 1 ;
        }

        /// <summary>
        /// Zet de tekstwaarde van de plaatsing op de Code ObjectVerwijzingCode
        /// </summary>
        public static void ZetTekstWaarde(DhGeModelPlaatsing Plaatsing, DhInstantie KnoopLijnInstantie, DhInstantie objectInstantie = null)
        {
            // A knooplijn takes priority over the object instance; when both are null the
            // placement is left unchanged.
            if (KnoopLijnInstantie != null)
            {
                Plaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, KnoopLijnInstantie.ObjectId.ToString());
                return;
            }
            if (objectInstantie != null)
            {
                Plaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, objectInstantie.ObjectId.ToString());
                return;
            }
            return;
        }

        /// <summary>
        /// Maakt de kanten van een gat in het schild op basis van het Gatpolygoon van het kozijn
        /// </summary>
        private DhResultaat MaakKanten(DhGePolygoon Gat)
        {
            // The drawing direction of the polygon is passed to BepaalKant so that the polygon's
            // orientation decides which side counts as top, bottom, left or right.
            int lTekenrichting = Gat.Tekenrichting();

            mKanten = new List<DhInvoegKant>();
            // Adds one kant per segment in segment order; ZetKozijnInvoegPunten and
            // BepaalKantKozijnStijlTypes depend on this to map segment indices to kanten.
            foreach (DhGeSegment lSegment in Gat.Segmenten)
            {
                DhInvoegKant lKant = BepaalKant(lSegment, lTekenrichting);
                int lKantIndex;
                int lAantalKantenMetNaam = AantalKantenMetNaam(lKant.Naam, out lKantIndex);
                // Repeated names are numbered. With two Onder segments, the second becomes "Onder
                // 2" and the first is renamed "Onder 1"; a third finds two prefix matches and
                // becomes "Onder 3".
                if (lAantalKantenMetNaam >= 1)
                {
                    lKant.Naam += " " + (lAantalKantenMetNaam + 1).ToString();
                    if (lAantalKantenMetNaam == 1)
                        mKanten[lKantIndex].Naam += " " + lAantalKantenMetNaam.ToString();
                }
                DhGeRichting lRxVoorStart = lSegment.GeefStartRichting();

                // The kant's base plane is built from the cross product of the Y axis and the
                // segment's start direction, the Y axis itself and the segment's begin point.
                DhGeBasisVlakPlat lBasisVlak = new DhGeBasisVlakPlat(DhGeRichting.YAs().UitProduct(lRxVoorStart), DhGeRichting.YAs(), lSegment.BeginPunt);
                lKant.ZetBasisVlak(lBasisVlak, lSegment);
                mKanten.Add(lKant);
                
            }
            // Always reports success; there is no check here that the polygon has any segments.
            return new DhResultaat();
        }

        /// <summary>
        /// Bepaalt het type kant: Onder, boven of zijkant.
        /// </summary>
        private DhInvoegKant BepaalKant(DhGeSegment Segment, int Tekenrichting)
        {
            // The class is decided by the segment's direction at its midpoint.
            DhGePunt lPuntVanSegment = Segment.GeefTussenPunt();

            DhGeRichting lRichtingVanSegment = Segment.GeefRichting(lPuntVanSegment);

            // When x is the strictly largest component, the kant is Boven or Onder. The sign of
            // the x component times the drawing direction chooses between them. With drawing
            // direction 1, direction (1,0,0) gives Boven and (-1,0,0) gives Onder; drawing
            // direction -1 swaps them.
            if ((Math.Abs(lRichtingVanSegment.x) > Math.Abs(lRichtingVanSegment.y)) && (Math.Abs(lRichtingVanSegment.x) > Math.Abs(lRichtingVanSegment.z)))
            {
                // A product of zero counts as Boven.
                if ((Tekenrichting * lRichtingVanSegment.x) >= 0)
                {
                    return new DhInvoegBoven() { Naam = "Boven" };
                }
                else
                {
                    return new DhInvoegOnder() { Naam = "Onder" };
                }
            }
            else if (Math.Abs(lRichtingVanSegment.z) > Math.Abs(lRichtingVanSegment.y))
            {
                if ((Tekenrichting * lRichtingVanSegment.z) >= 0)
                {
                    return new DhInvoegZijkant() { Naam = "Links" };
                }
                else
                {
                    return new DhInvoegZijkant() { Naam = "Rechts" };
                }
            }
            else
            {
                // A zero product gives Links, the same as in the z branch.
                if ((Tekenrichting * lRichtingVanSegment.y) >= 0)
                {
                    return new DhInvoegZijkant() { Naam = "Links" };
                }
                else
                {
                    return new DhInvoegZijkant() { Naam = "Rechts" };
                }
            }
        }

        /// <summary>
        /// Bepaalt het aantal Kanten in de lijst met de Naam
        /// </summary>
        private int AantalKantenMetNaam(string Naam, out int Index)
        {
            int lAantal = 0;
            Index = -1;

            // Counts prefix matches, so names that already carry a number suffix are counted too;
            // Index gets the first match, or -1 when there is none.
            for (int i = 0; i < mKanten.Count; i++)
            {
                if (mKanten[i].Naam.StartsWith(Naam))
                {
                    if (lAantal == 0)
                    {
                        Index = i;
                    }
                    lAantal++;
                }
            }

            return lAantal;
        }

        /// <summary>
        /// Bepaalt de negge maat in het geval dat kozijn en schild op het midden geplaatst worden
        /// </summary>
        private void BerekenMiddenOpMidden()
        {
            // Uses the first kant's midpoint as the kozijn's midpoint. For example, a schil
            // midpoint of 150 and a kozijn midpoint of 80 give a negge maat of 70.
            if ((mKozijn != null) && (mSchil != null))
            {
                double lMiddenVanKozijn = mKanten[0].GeefMidden();
                double lMiddenVanSchil = mSchil.GeefMidden();
                mNeggeMaat = lMiddenVanSchil - lMiddenVanKozijn;
            }
        }

        /// <summary>
        /// Zet voor iedere kant de invoegpunten
        /// Corrigeert tevens het referentievlak van het kozijn voor alle kanten
        /// </summary>
        private DhResultaat ZetKozijnInvoegPunten()
        {
            // One bucket of placements per kant, filled by index below.
            List<List<DhGeModelPlaatsing>> lLijstInvoegPuntPlaatsingen = new List<List<DhGeModelPlaatsing>>();
            foreach (DhInvoegKant lKant in mKanten)
            {
                List<DhGeModelPlaatsing> lDummy = new List<DhGeModelPlaatsing>();
                lLijstInvoegPuntPlaatsingen.Add(lDummy);
            }
            foreach (DhGeModelPlaatsing lPlaatsing in mKozijn.InvoegPuntPlaatsingen)
            {
                int lSegmentIndex = -1;
                // BepaalAfstand reports the nearest segment of the gat polygon, and that index
                // selects the matching kant's bucket.
                mKozijn.GatPolygoon.BepaalAfstand(lPlaatsing.Punt, ref lSegmentIndex);
                lLijstInvoegPuntPlaatsingen[lSegmentIndex].Add(lPlaatsing);
            }
            int i = 0;
            foreach (DhInvoegKant lKant in mKanten)
            {
                // Each kant gets its own nearby placements and also the full list. The first kant
                // that fails stops the whole step.
                DhResultaat lResultaat = lKant.BepaalInvoegPunten(lLijstInvoegPuntPlaatsingen[i], mKozijn.InvoegPuntPlaatsingen);
                if (!lResultaat.Resultaat)
                {
                    return lResultaat;
                }
                i++;
            }
            DhGePunt lReferentiePuntKozijn = null;
            DhGePunt lAansluitingPuntKozijn = null;
            bool lIsConsistent = true;

            // The referentievlak points of all kanten that have one must agree in y within
            // PuntTolerantie; any mismatch is an error. Agreement of the aansluiting points is
            // only recorded here.
            foreach (DhInvoegKant lKant in mKanten)
            {
                DhGePunt lReferentiePunt = lKant.InvoegPunten.GeefPunt(InvoegPuntType.ReferentievlakKozijn);
                if (lReferentiePunt != null)
                {
                    if (lReferentiePuntKozijn == null)
                    {
                        lReferentiePuntKozijn = lReferentiePunt;
                    }
                    else if (Math.Abs(lReferentiePuntKozijn.y - lReferentiePunt.y) > DhGePunt.PuntTolerantie)
                    {
                        return new DhResultaat("Inconsistent referentievlak kozijn in de invoegkanten");
                    }
                }
                DhGePunt lAansluitingPunt = lKant.InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn);
                if (lAansluitingPuntKozijn == null)
                {
                    lAansluitingPuntKozijn = lAansluitingPunt;
                }
                else if (Math.Abs(lAansluitingPuntKozijn.y - lAansluitingPunt.y) > DhGePunt.PuntTolerantie)
                {
                    lIsConsistent = false;
                }
            }

            // When no kant has a referentievlak point, the shared aansluiting y is used instead,
            // provided all kanten agree on it.
            if (lReferentiePuntKozijn == null)
            {
                if (lIsConsistent)
                {
                    lReferentiePuntKozijn = lAansluitingPuntKozijn;
                }
                else
                {
                    return new DhResultaat("Inconsistente aansluitingspunten kozijn in de invoegkanten");
                }
            }
            // Kanten without a referentievlak point get a copy of their own aansluiting point.
            // Kanten with one have its y aligned to the first referentievlak point found, so all
            // of them share one y.
            foreach (DhInvoegKant lKant in mKanten)
            {
                DhGePunt lReferentiePunt = lKant.InvoegPunten.GeefPunt(InvoegPuntType.ReferentievlakKozijn);
                if (lReferentiePunt == null)
                {
                    lReferentiePunt = lKant.InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn).Copy() as DhGePunt;
                    lKant.InvoegPunten.ZetPunt(InvoegPuntType.ReferentievlakKozijn, lReferentiePunt);
                }
                else
                {
                    lReferentiePunt.y = lReferentiePuntKozijn.y;
                }
            }

            return new DhResultaat();
        }

        /// <summary>
        /// Bepaalt voor elke kant de kozijnstijl types
        /// </summary>
        private DhResultaat BepaalKantKozijnStijlTypes()
        {
            DhGeTransformatie lTransformatie = new DhGeTransformatie();
            lTransformatie.RoteerX(Math.PI/2);

            // The nested lookups use fixed item keys: the kozijn's opbouw, then each related
            // group, then each stijl plaatsing in that group.
            DhItemOpbouw lOpbouw = mKozijn.Instantie.Items[new Guid("34bfa864-468d-41d3-9a2e-ebe7581ce4da")] as DhItemOpbouw;

            if ((lOpbouw != null) && (lOpbouw.Relatie !=null))
            {
                for (int i = 0; i < lOpbouw.Relatie.Count; i++)
                {
                    // Assumes every related id resolves to a DhInstantie in the kozijn's model.
                    DhItemOpbouw lOpbouwInstantieGroepen = (mKozijn.Instantie.Model[lOpbouw.Relatie[i]] as DhInstantie).Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhItemOpbouw;

                    if (lOpbouwInstantieGroepen != null)
                    {
                        for (int j = 0; j < lOpbouwInstantieGroepen.Relatie.Count; j++)
                        {
                            DhInstantie lStijlPlaatsing = mKozijn.Instantie.Model[lOpbouwInstantieGroepen.Relatie[j]] as DhInstantie;
                            DhItemEigenschap lInvoegTypeItem = lStijlPlaatsing.Items[new Guid("4812f8fb-ac26-4270-9e41-4f13395838a8")] as DhItemEigenschap;
                            if (lInvoegTypeItem != null)
                            {
                                string lInvoegType = lInvoegTypeItem.Waarde as string;
                                if (!string.IsNullOrEmpty(lInvoegType))
                                {
                                    // The stored name is lowercased before it is converted to the
                                    // enum.
                                    DhKozijnStijlInvoegTypeEnum lStijlInvoegTypeEnum = DhKozijnProfielKaderPlaatsing.VanNaamNaarInvoegType(lInvoegType.ToLower());
                                    // The midpoint of the first segment of the stijl's location is
                                    // turned a quarter turn about X into the frame of the gat
                                    // polygon. It is then matched to the nearest segment, and the
                                    // stijl type is set on that segment's kant.
                                    DhGePunt lLocatieVoorStartSegment = DhKozijnProfielPlaatsing.LeesLocatie(lStijlPlaatsing, lStijlPlaatsing.Model.InstantiesModel as DhInstantiesModel).Polylijn.Segmenten[0].GeefTussenPunt();
                                    lTransformatie.Transformeer(lLocatieVoorStartSegment);
                                    int SegmentIndex = -1;
                                    mKozijn.GatPolygoon.BepaalAfstand(lLocatieVoorStartSegment, ref SegmentIndex);
                                    // When several stijlen map to the same segment, the last one
                                    // processed decides the type.
                                    mKanten[SegmentIndex].KozijnStijlType = lStijlInvoegTypeEnum;
                                }
                            }
                        }
                    }
                }
            }
            return new DhResultaat();
        }

        /// <summary>
        /// Past een schild 3D model aan aan de totaal omgeving en het gat polygoon
        /// </summary>
        private void PasSchilAan(DhGe3DModel SchilModel, DhGeBoundingBox _Omgeving, DhGePolygonen _GatPolygonen)
        {
            // Works on a copy because the hole polygons are transformed per element below and the
            // caller's list must stay unchanged.
            DhGePolygonen lGatPolygonen = _GatPolygonen.Copy() as DhGePolygonen;

            int i = 0;
            foreach (DhGeElement lElement in SchilModel)
            {
                // When there are more elements than hole polygons, copies of the first original
                // polygon are added, so every massief element gets a hole.
                if ((lGatPolygonen.Count > 0) && (i >= lGatPolygonen.Count))
                {
                    lGatPolygonen.Add(_GatPolygonen[0].Copy() as DhGePolygoon);
                }
                DhGeMassiefElement lMassiefElement = lElement as DhGeMassiefElement;
                if (lMassiefElement != null)
                {
                    DhGeTransformatie lTransformatie = new DhGeTransformatie();
                    DhGeBoundingBox lBoxVoorTransformatie = _Omgeving.Copy() as DhGeBoundingBox;
                    DhGeExtrudedPolygon lExtrudedPolygon = lMassiefElement.Vorm as DhGeExtrudedPolygon;
                    DhGePrimitivesCollection lCollectionPolygon = null;
                    if (lExtrudedPolygon == null)
                    {
                        DhGePrimitivesCollection lCollection = lMassiefElement.Vorm as DhGePrimitivesCollection;
                        // A collection is handled only when it holds exactly one extrusion. The
                        // region and this element's hole polygon are then moved into the
                        // collection's local coordinates by its inverse transformation.
                        if ((lCollection != null) && (lCollection.Count == 1))
                        {
                            lExtrudedPolygon = lCollection[0] as DhGeExtrudedPolygon;
                            lCollectionPolygon = lCollection;
                            lTransformatie = lCollection.Transformatie.Inverteer();
                            lBoxVoorTransformatie = lBoxVoorTransformatie.Transformeer(lTransformatie);
                            if (lGatPolygonen.Count > 0)
                                lGatPolygonen[i].Transformeer(lTransformatie);
                        }
                    }

                    if (lExtrudedPolygon != null)
                    {
                        // The new profile is the front face of the region box, flattened to z = 0
                        // and closed into a rectangle that replaces the schil's original profile.
                        DhGePunten lPunten = new DhGePunten();
                        lPunten.Add(lBoxVoorTransformatie.LinksOnderVoor);
                        lPunten.Add(lBoxVoorTransformatie.LinksBovenVoor);
                        lPunten.Add(lBoxVoorTransformatie.RechtsBovenVoor);
                        lPunten.Add(lBoxVoorTransformatie.RechtsOnderVoor);
                        foreach (DhGePunt lPunt in lPunten)
                        {
                            lPunt.z = 0;
                        }
                        DhGePolygoon lPolygoon = new DhGePolygoon(lPunten);
                        lPolygoon.Sluit();
                        DhGeExtrudedPolygon lNieuw = lExtrudedPolygon.Copy() as DhGeExtrudedPolygon;
                        lNieuw.Profiel = lPolygoon;
                        // Without holes the stretched extrusion simply replaces the old shape, or
                        // the old single entry of the collection.
                        if (lGatPolygonen.Count == 0)
                        {
                            if (lCollectionPolygon == null)
                            {
                                lMassiefElement.Vorm = lNieuw;
                            }
                            else
                            {
                                lCollectionPolygon.RemoveAt(0);
                                lCollectionPolygon.Add(lNieuw, false);
                            }
                        }
                        else
                        {
                            // The hole uses a copy of the original extrusion with the hole polygon
                            // as its profile, and it is subtracted from the stretched extrusion.
                            DhGeExtrudedPolygon lGatExtrude = lExtrudedPolygon.Copy() as DhGeExtrudedPolygon;
                            lGatExtrude.Profiel = lGatPolygonen[i];
                            DhGeBooleanOperation lOperation = null;
                            if (lCollectionPolygon == null)
                            {
                                lOperation = new DhGeBooleanOperation(lNieuw, lGatExtrude, DhGeBooleanOperationType.difference);
                            }
                            else
                            {
                                // The hole collection is copied after the old entry has been
                                // removed, so it holds only the hole extrusion. Both operands of
                                // the difference therefore sit inside a collection of the same
                                // kind.
                                lCollectionPolygon.RemoveAt(0);
                                DhGePrimitivesCollection lExtrudeCollection = lCollectionPolygon.Copy() as DhGePrimitivesCollection;
                                lCollectionPolygon.Add(lNieuw, false);
                                lExtrudeCollection.Add(lGatExtrude, false);
                                lOperation = new DhGeBooleanOperation(lCollectionPolygon, lExtrudeCollection, DhGeBooleanOperationType.difference);
                            }
                            lMassiefElement.Vorm = lOperation;
                        }
                    }
                    // The counter advances only for massief elements, so hole polygons are matched
                    // to massief elements in order.
                    i++;
                }
            }
        }
    }
}

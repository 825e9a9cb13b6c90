using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;

namespace DhInvoegen
{
    /// <summary>
    /// Hierin wordt informatie bewaard ten behoeve van locatiebepaling en invoegproces.
    /// ! Deze klasse mag niet leeg zijn!
    /// Vulling met zelfde waardes als intermediair waar ie uit geboren wordt
    /// </summary>
    public class DhInvoegIntermediair
    {
        private string mNaam;

        private double mPastVanafP6MinP3;
        private double mOmzetMagVanafP6MinP3;
        private double mOmzetMoetVanafP6MinP3;
        private double mPastNietVanafP6MinP3;
        private double mAfstandVoorkantSpouwlatBuitenkantBinnenblad;
        private double mAfstandVoorkantSpouwlatBinnenkantBuitenblad;
        private bool mStellat;
        private bool mMetLood;

        private TelroRix.DhKozijnStijlInvoegTypeEnum mKozijnStijlType;
        private SchilTypeEnum mSchilType;
        private LorsaLin.DhBasisGuidLijst mObjectIds;

        /// <summary>
        /// De geometriebeschrijving van dit intermediair
        /// </summary>
        private DhGeometrie.DhGeGeometrie mGeometrieContainer;

        private DhInvoegPunten mInvoegPunten;

        private DhObject.DhInstantie mInstantie;
        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public DhInvoegIntermediair()
        {
            // NaN marks a threshold as unset. PasInvoegStatusAanVoorBinnenblad skips unset
            // thresholds, and BepaalStatusInmetselSpouw skips the filled-cavity test while the
            // first lath distance is NaN.
            mPastVanafP6MinP3 = double.NaN;
            mOmzetMagVanafP6MinP3 = double.NaN;
            mOmzetMoetVanafP6MinP3 = double.NaN;
            mPastNietVanafP6MinP3 = double.NaN;
            mAfstandVoorkantSpouwlatBuitenkantBinnenblad = double.NaN; ;
            // This starts at 0 rather than NaN because it is only ever added to the other lath
            // distance, never tested for being unset.
            mAfstandVoorkantSpouwlatBinnenkantBuitenblad = 0.0;
            mStellat = false;
            mMetLood = false;
            mNaam = "";
            mKozijnStijlType = DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
            mSchilType = SchilTypeEnum.Overig;
            mGeometrieContainer = null;
            mObjectIds = null;
            mInvoegPunten = null;
            mInstantie = null;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Intermediair"></param>
        public DhInvoegIntermediair(DhInvoegIntermediair Intermediair)
        {
            mPastVanafP6MinP3 = Intermediair.mPastVanafP6MinP3;
            mOmzetMagVanafP6MinP3 = Intermediair.mOmzetMagVanafP6MinP3;
            mOmzetMoetVanafP6MinP3 = Intermediair.mOmzetMoetVanafP6MinP3;
            mPastNietVanafP6MinP3 = Intermediair.mPastNietVanafP6MinP3;
            mAfstandVoorkantSpouwlatBuitenkantBinnenblad = Intermediair.mAfstandVoorkantSpouwlatBuitenkantBinnenblad;
            mAfstandVoorkantSpouwlatBinnenkantBuitenblad = Intermediair.mAfstandVoorkantSpouwlatBinnenkantBuitenblad;
            mStellat = Intermediair.mStellat;
            mMetLood = Intermediair.mMetLood;

            mNaam = Intermediair.mNaam;
            mKozijnStijlType = Intermediair.mKozijnStijlType;
            mSchilType = Intermediair.mSchilType;
            mGeometrieContainer = Intermediair.mGeometrieContainer;
            mObjectIds = Intermediair.mObjectIds;
            mInvoegPunten = Intermediair.mInvoegPunten;
            mInstantie = Intermediair.mInstantie;

        }
        #endregion
        #region Members
        /// <summary>
        /// Naam van het intermediair (en het object), veelal het intermediairtype
        /// /// </summary>
        public string Naam { get { return mNaam; } set { mNaam = value; } }

        /// <summary>
        /// Geeft een lijst met de Id's van gelijksoortige objecten
        /// </summary>
        public LorsaLin.DhBasisGuidLijst ObjectIds { get { return mObjectIds; } set { mObjectIds = value; } }

        /// <summary>
        /// Geeft de kozijnstijdtype terug
        /// </summary>
        public TelroRix.DhKozijnStijlInvoegTypeEnum KozijnStijlType { get { return mKozijnStijlType; } set { mKozijnStijlType = value; } }

        /// <summary>
        /// Geeft het schiltype terug
        /// </summary>
        public SchilTypeEnum SchilType { get { return mSchilType; } set { mSchilType = value; } }

        /// <summary>
        /// De P6 min P3 corresponderend die vanaf een locatie (binnen het kozijn) invoegen 
        /// mag gaan pasten, zonder bijzondere eisen aan het wanddichtingswerk.
        /// Deze waarde is altijd kleiner gelijk (<=) P60 van het kozijn. 
        /// De opbouw moet zodanig zijn dat met het offset apart van rand wanddichtingswerk
        /// wordt toegepast
        /// </summary>
        public double PastVanafP6MinP3 { get { return mPastVanafP6MinP3; } set { mPastVanafP6MinP3 = value; } }

        /// <summary>
        /// De P6 min P3 corresponderend die vanaf een locatie (binnen de marge) invoegen mag gaan pasten
        /// met de aanname dat de rand van het object vlak bij de omtrek van het marge komt en dat 
        /// houten latjes worden toegevoegd om ruimte te creeren.
        /// </summary>
        public double OmzetMagVanafP6MinP3 { get { return mOmzetMagVanafP6MinP3; } set { mOmzetMagVanafP6MinP3 = value; } }

        /// <summary>
        /// De P6 min P3 corresponderend die vanaf een locatie (binnen de marge) invoegen moet gaan 
        /// pasten met de aanname dat de rand van het object vlak bij de omtrek van het marge komt en dat
        /// houten latjes worden toegevoegd om ruimte te creeren. Vanaf dit punt wordt geacht dat er voldoende
        /// beschikbaar is, en deze hoeft niet meer getest te worden tegen marges.
        /// </summary>
        public double OmzetMoetVanafP6MinP3 { get { return mOmzetMoetVanafP6MinP3; } set { mOmzetMoetVanafP6MinP3 = value; } }

        /// <summary>
        /// De P6 min P3 corresponderend die vanaf een locatie (binnen de marge) invoegen mag gaan pasten
        /// met de aanname dat de rand van het object vlak bij de omtrek van het marge komt en dat er geen
        /// houten latjes kunnen worden toegevoegd.
        /// </summary>
        public double PastNietVanafP6MinP3 { get { return mPastNietVanafP6MinP3; } set { mPastNietVanafP6MinP3 = value; } }
        public double AfstandVoorkantSpouwlatBuitenkantBinnenblad { get { return mAfstandVoorkantSpouwlatBuitenkantBinnenblad; } set { mAfstandVoorkantSpouwlatBuitenkantBinnenblad = value; } }
        public double AfstandVoorkantSpouwlatBinnenkantBuitenblad { get { return mAfstandVoorkantSpouwlatBinnenkantBuitenblad; } set { mAfstandVoorkantSpouwlatBinnenkantBuitenblad = value; } }
        public bool Stellat { get { return mStellat; } set { mStellat = value; } }

        /// <summary>
        /// There is no setter; only ZetGeometrie fills this and InvoegPunten.
        /// </summary>
        public DhGeometrie.DhGeGeometrie GeometrieContainer { get { return mGeometrieContainer; } }
        public DhInvoegPunten InvoegPunten { get { return mInvoegPunten; } }
        public bool MetLood { get { return mMetLood; } set { mMetLood = value; } }
        public DhObject.DhInstantie Instantie { get { return mInstantie; } set { mInstantie = value; } }
        #endregion

        #region BepaalStatus
        public virtual DhInvoegStatus BepaalStatus(SchilTypeEnum SchilType, DhKozijnStijlInvoegTypeEnum KozijnStijlType, DhInvoegPunten InvoegPunten) 
        {
            return new DhInvoegStatus();
        }
        #endregion

        #region ZetGeometrie
        /// <summary>
        /// Accepts a geometry container only if it describes a usable strip. It needs a single 2.5D
        /// placement whose definition yields an AansluitingKozijn point, and a single left section
        /// placement. A missing 3D model is not an error, because the 2.5D model is copied in its
        /// place. On false the container has still been stored, and mInvoegPunten may already be
        /// set.
        /// </summary>
        public bool ZetGeometrie(DhGeGeometrie Container) 
        {
            // This must come first: Geef3DDefinitie and Geef2DDefinitie read mGeometrieContainer.
            mGeometrieContainer = Container;
       
            DhGe2DObleroParametrischeDefinitie Definitie3D;
            DhGeTransformatie Transformatie3D;
            Definitie3D = Geef3DDefinitie(DhGe3DModelType.ModelType2D5, out Transformatie3D);
            if (Definitie3D == null)
            {
                return false;
            }

            // The insertion points are taken from the 2.5D definition, not the 3D one. Without the
            // frame connection point the strip cannot be positioned later in VoegGeometrieToe.
            mInvoegPunten = new DhInvoegPunten(Definitie3D, Transformatie3D);
            if (mInvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn) == null)
            {
                return false;
            }

            Definitie3D = Geef3DDefinitie(DhGe3DModelType.ModelType3D, out Transformatie3D);
            if (Definitie3D == null)
            {
                // Neem de 2.5D versie over.
                Container.Model3D.Clear();
                // A copy is added rather than the same elements, so the 3D and 2.5D models do not
                // share element instances.
                Container.Model3D.AddRange(Container.Model2D5.Copy() as DhGeElementen);
            }

            DhGe2DObleroParametrischeDefinitie Definitie2D = Geef2DDefinitie(SnedeType.LinkerAanzicht);
            if (Definitie2D == null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region VoegGeometrieToe
        /// <summary>
        /// Adds this strip's 3D, 2.5D and left-section placements to the target container. Each
        /// placement is built from the definition's control points, moved to the points solved for
        /// the wall. It does nothing when ZetGeometrie has not succeeded. It throws when a model
        /// has no single placement, which can happen after ZetGeometrie if the 3D model was filled
        /// from the 2.5D copy.
        /// </summary>
        public void VoegGeometrieToe(DhGeGeometrie Container, DhInvoegKant Kant, DhInvoegPunten OplossingsPunten, DhGeSegment ExtrusieSegment) 
        {
            if (mGeometrieContainer == null)
            {
                // Deze mag niet bestaan, want dan wordt het intermediair niet gemaakt.
                return;
            }

            if (mInvoegPunten == null)
            {
                // Deze mag niet bestaan, want dan wordt het intermediair niet gemaakt.
                return;
            }

            if (mInstantie != null)
            {
                // This runs before the merge so that the material set here travels with the
                // definitions into the target container.
                mGeometrieContainer.ZetNietLeegMateriaal(new DhGeObjectId(mInstantie.BronVerwijzing));
            }
            // Neem alle definities uit de container van het intermediair over.
            Container.MergeDefinities(mGeometrieContainer);
            // A.d.h.v. oplossingspunten bepalen waar 2D ModelPlaatsing wordt geplaatst
            double Extrusiediepte = ExtrusieSegment.Lengte();

            DhGePunt PunktAK;                    // aksluiting kozijn
            PunktAK = mInvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn);
            // When the solution has its own frame connection point, PunktAK becomes an offset: the
            // solved point minus the definition's point, less half the extrusion start direction.
            // For example, solved (0,120,40), definition (0,100,10) and direction (2,0,0) give
            // (-1,20,30). Otherwise PunktAK stays the definition's own point.
            if (OplossingsPunten.GeefPunt(InvoegPuntType.AansluitingKozijn) != null)
            {
                DhGeRichting Richting = ExtrusieSegment.GeefStartRichting();
                PunktAK = OplossingsPunten.GeefPunt(InvoegPuntType.AansluitingKozijn) - PunktAK - (DhGePunt)(0.5 * Richting);
            }

            DhGeTransformatie Transformatie3D = new DhGeTransformatie();
            DhGe2DObleroParametrischeDefinitie Definitie3D;
            // The out parameter overwrites the transformation created just above. Only the
            // returned one is used.
            Definitie3D = Geef3DDefinitie(DhGe3DModelType.ModelType3D, out Transformatie3D);
            if (Definitie3D == null) 
            {
                throw new DhException("3D model van intermediair heeft geen modelplaatsing");
            }

            DhGeTransformatie Transformatie2D5;
            DhGeTransformatie Verplaatsing;
            // The same 2.5D transformation, built from the 3D model's placement, is reused for the
            // 2.5D placement below.
            Transformatie2D5 = Transformatie3D * Kant.InvoegObjectTrans;
            DhGeTransformatie GTransform = OplossingsPunten.LokaalStelsel.NaarLokaal;
            DhGePunten ControlePunten = new DhGePunten(Definitie3D.ControlePunten);

            // Alle punten in nieuwe stelsel drukken
            foreach (InvoegPuntType puntType in System.Enum.GetValues(typeof(InvoegPuntType)))
            {
                int index = mInvoegPunten.GeefControlePuntIndex(puntType);
                if (index >= 0)
                {
                    // This assumes the solution holds every point type that has a control point
                    // index. A missing one would fail on the dereference.
                    DhGePunt punt = OplossingsPunten.GeefPunt(puntType);
                    ControlePunten[index].x = punt.y - PunktAK.y;
                    ControlePunten[index].y = punt.z - PunktAK.z;
                    ControlePunten[index].z = 0.0;
                }
            }
            DhGe2DObleroParametrischePlaatsing ModelPlaatsing;
            //CREATE------
            ModelPlaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie3D.Code, new DhGeTransformatie(), ControlePunten, new DhGeSchaalSet(true));
            // The height runs from 0 to the extrusion segment length, so the profile is extruded
            // along the full segment.
            ModelPlaatsing.HoogteInfo = new DhGeHoogteInfo(0.0, Extrusiediepte);

            Verplaatsing = new DhGeTransformatie();
            // The translation is applied after the local-to-model transformation, through the
            // multiplication order. Swapping the factors would move the placement in a different
            // frame.
            Verplaatsing.Verplaats(PunktAK);
            ModelPlaatsing.Transformeer(Transformatie2D5 * Verplaatsing);

            if (mInstantie != null) 
            {
                ModelPlaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, mInstantie.ObjectId.ToString());
            }
            Container.Model3D.Add(ModelPlaatsing);

            // This reuses the control points already rewritten for the 3D model, so both models
            // share one shape.
            Definitie3D = Geef3DDefinitie(DhGe3DModelType.ModelType2D5, out Transformatie3D);
            if (Definitie3D == null) 
            {
                throw new DhException("2D5 model van intermediair heeft geen modelplaatsing");
            }
            //CREATE------
            ModelPlaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie3D.Code, new DhGeTransformatie(), ControlePunten, new DhGeSchaalSet(true));
            ModelPlaatsing.HoogteInfo = new DhGeHoogteInfo(0.0, Extrusiediepte);
  
            Verplaatsing = new DhGeTransformatie();
            Verplaatsing.Verplaats(PunktAK);
            ModelPlaatsing.Transformeer(Transformatie2D5 * Verplaatsing);
            if (mInstantie != null) 
            {
                ModelPlaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, mInstantie.ObjectId.ToString());
            }
            Container.Model2D5.Add(ModelPlaatsing);

            Definitie3D = Geef2DDefinitie(SnedeType.LinkerAanzicht);
            if (Definitie3D == null)
            {
                throw new DhException("Snede naar links van intermediair heeft geen modelplaatsing");
            }

            // The section is created when the container has none yet, so the placement always has
            // a target.
            DhGe2DModel snede = Container.Snedes[SnedeType.LinkerAanzicht];
            if (snede == null)
            {
                snede = new DhGe2DModel(SnedeType.LinkerAanzicht);
                Container.Snedes.Add(snede);
            }

            //CREATE------
            ModelPlaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie3D.Code, new DhGeTransformatie(), ControlePunten, new DhGeSchaalSet(true));

            if (mInstantie != null) 
            {
                ModelPlaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, mInstantie.ObjectId.ToString());
            }

            // Only the in-plane position of the connection point in section coordinates is used. z
            // is zeroed to keep the placement in the section plane.
            DhGePunt invoeglijn_links = snede.TransformeerNaarLokaal(PunktAK);
            invoeglijn_links.z = 0;
            DhGeTransformatie verplaats = new DhGeTransformatie();
            verplaats.Verplaats(invoeglijn_links);

            ModelPlaatsing.Transformeer(verplaats);

            snede.Add(ModelPlaatsing);
        }
        #endregion

        #region VoorspelVerplaatsing

        public DhGePunt VoorspelPlaatsPunt(DhGePunt Punt, DhInvoegPunten Punten) {
            return Punt;
        }
        #endregion

        #region Private klasses
        /// <summary>
        /// A mono wall has no cavity to test, so only the outer side is marked as allowed to shift.
        /// </summary>
        protected DhInvoegStatus BepaalStatusMono(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);
            InvoegStatus.ZetOmzetMagBuiten();    // Marge is test
            return InvoegStatus;
        }

        /// <summary>
        /// A mounting frame in a cavity wall needs a cavity of at least 35, within tolerance. If
        /// the cavity is smaller, the status is returned as it was created. Whatever the cavity
        /// holds above 35 limits how far the frame may shift. For example, outer leaf inner face at
        /// 100 and inner leaf outer face at 160 leave 60 - 35 = 25.
        /// </summary>
        protected DhInvoegStatus BepaalStatusMontageSpouw(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);

            double yBuitenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad).y;
            double yBuitenBinnen = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
            double yBinnenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).y;
            double yIntermediair = InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn).y;

            if ((yBinnenBuiten - yBuitenBinnen) < 35.0 - DhGePunt.PuntTolerantie) // Spouw niet groot genoeg
            {
                return InvoegStatus;
            }

            // A connection point at or outside the outer face of the outer leaf leaves the status
            // as created.
            if ((yIntermediair - yBuitenBuiten) < DhGePunt.PuntTolerantie) // Kozijnlocatie wel goed (hoekkozijn)
            {
                return InvoegStatus;
            }

            // Beperkt rekening houden met P3MinP6 van buitenblad
            PasInvoegStatusAanVoorBinnenblad(yBinnenBuiten - yIntermediair, yBinnenBuiten - yBuitenBinnen - 35.0, InvoegStatus);

            // n.a.v. de buitenwandmarge (van 30 mbs) (t.a.v. de buitenzijde het bnbl) hierin rekening houden met het afwerken van de spouw
            // worden de mogelijkheden ongewenst beperkt?
            if ((yIntermediair - yBuitenBinnen) > -30.0 + DhGePunt.PuntTolerantie) // Kozijnlocatie is niet aan de buitenkant
            {
                // A connection point that lies less than 30 outside the inner face of the outer
                // leaf must shift by the shortfall, capped by the spare cavity. For example, a
                // point 10 outside that face must shift 30 - 10 = 20, at most 25 in the example
                // above.
                InvoegStatus.ZetOmzetMoetBuiten((yIntermediair - yBuitenBinnen) + 30.0, yBinnenBuiten - yBuitenBinnen - 35.0);
            }
            else // Kozijnlocatie is aan de buitenkant
            {
                InvoegStatus.ZetPastBuiten();
            }

            InvoegStatus.ZetTotaalMax(yBinnenBuiten - yBuitenBinnen - 35.0);

            return InvoegStatus;
        }

        /// <summary>
        /// Tests the facing lath and the strip against bands of 10 to 20 measured from the outer
        /// leaf. Stellat decides whether pressing or shifting is acceptable when a band is missed.
        /// </summary>
        protected DhInvoegStatus BepaalStatusOmklemmend(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);

            double yBuitenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad).y;
            double yBuitenBinnen = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
            double yIntermediair = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;
            double yAftimmerlat = InvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat).y;

            // Rekening houden met breedte aftimmerlat
            if ((yAftimmerlat - yBuitenBinnen) > 20.0 + DhGePunt.PuntTolerantie) // Aftimmerlat past niet in spouw
            {
                if (Stellat) // Aftimmerlat mag dan wel druk worden bij het stellen van het kozijn van de sponning af!
                {
                    // The shift needed is the excess above 20. For example, a lath at 27 must
                    // shift 7.
                    InvoegStatus.ZetOmzetMoetBuiten((yAftimmerlat - yBuitenBinnen) - 20.0);
                }
            }
            else if ((yAftimmerlat - yBuitenBinnen) < 10.0 - DhGePunt.PuntTolerantie) // Aftimmerlat moet niet druk worden van sponning af.
            {
                if (Stellat) // Aftimmerlat mag dan wel druk worden bij het stellen van het kozijn van de sponning af!
                {
                    InvoegStatus.ZetOmzetMagBuiten();
                }
            }
            else // Aftimmerlat drukt van binnen af maar de spouw kan nog dicht.
            {
                if (Stellat) // Aftimmerlat mag dan wel druk worden bij het stellen van het kozijn van de sponning af!
                {
                    InvoegStatus.ZetOmzetMagBuiten();
                }
                else
                {
                    // Without Stellat the lath may shift at most as far as it lies above 10. For
                    // example, a lath at 14 may shift up to 4.
                    InvoegStatus.ZetOmzetMagBuiten(0, yAftimmerlat - yBuitenBinnen - 10.0);
                }
            }


            if ((yBuitenBuiten - yIntermediair) > 20.0 + DhGePunt.PuntTolerantie) // Intermediair past NIET in spouw
            {
                if (Stellat) // Intermediair mag dan wel druk worden bij het stellen!
                {
                    InvoegStatus.ZetOmzetMoetBuiten((yBuitenBuiten - yIntermediair) - 20.00);
                }
                else
                {
                    InvoegStatus.ZetPastNietBuiten();
                }
            }
            else if ((yBuitenBuiten - yIntermediair) < 10.0 - DhGePunt.PuntTolerantie) // Intermediair past ruim in spouw
            {
                if (Stellat) // Intermediair drukt straks aan de buitenkant
                {
                    InvoegStatus.ZetPastBuiten();
                }
                else
                {
                    InvoegStatus.ZetPastNietBuiten();
                }
            }
            else // intermediair past aan de krappe kant in spouw
            {
                InvoegStatus.ZetPastBuiten();
            }

            return InvoegStatus;
        }

        /// <summary>
        /// The strip must keep at least 25 from the inner face of the outer leaf. A shortfall must
        /// be shifted; otherwise a shift is only allowed. The total shift is capped by the cavity
        /// less 35.
        /// </summary>
        protected DhInvoegStatus BepaalStatusZonderAanslagSpouw(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);

            double yBuitenBinnen = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
            double yBinnenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).y;
            double yIntermediair = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;

            if ((yBuitenBinnen - yIntermediair) < 25.0 - DhGePunt.PuntTolerantie) // Intermediair drukt tegen het buitenblad binnenspouwblad
            {
                // For example, a distance of 18 must shift 25 - 18 = 7.
                InvoegStatus.ZetOmzetMoetBuiten(25.0 - (yBuitenBinnen - yIntermediair));
            }
            else
            {
                InvoegStatus.ZetOmzetMagBuiten();
            }

            InvoegStatus.ZetPastBinnen();
            InvoegStatus.ZetTotaalMax(yBinnenBuiten - yBuitenBinnen - 35.0);

            return InvoegStatus;
        }

        /// <summary>
        /// Uses a 21 limit for both the facing lath and the strip. The strip's required shift is
        /// the excess above 21.
        /// </summary>
        protected DhInvoegStatus BepaalStatusZonderAanslagOverig(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);

            double yBuitenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad).y;
            double yBuitenBinnen = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
            double yIntermediair = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;
            double yAftimmerlat  = InvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat).y;

            if ((yAftimmerlat - yBuitenBinnen) > 21.0 + DhGePunt.PuntTolerantie) // Aftimmerlat past NIET in spouw
            {
                InvoegStatus.ZetOmzetMoetBuiten((yAftimmerlat - yBuitenBinnen) - 21.0);
            }
            else
            {
                InvoegStatus.ZetOmzetMagBuiten();
            }

            if ((yBuitenBuiten - yIntermediair) > 21.0 + DhGePunt.PuntTolerantie) // Intermediair past NIET in spouw
            {
                InvoegStatus.ZetOmzetMoetBuiten((yBuitenBuiten - yIntermediair) - 21.0);
            }
            else
            {
                InvoegStatus.ZetOmzetMagBuiten();
            }

            return InvoegStatus;
        }

        /// <summary>
        /// A built-in frame in a cavity wall needs a cavity of at least 45, and at least 20 from
        /// the connection point to the outer leaf. It also needs 25 from the strip to the outer
        /// leaf, and a shortfall there must be shifted. Every shift is capped by the cavity less 45
        /// and by the connection distance less 20.
        /// </summary>
        protected DhInvoegStatus BepaalStatusInmetselSpouw(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
        {
            DhInvoegStatus InvoegStatus = new DhInvoegStatus(this, SchilType);

            double yBuitenBinnen = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
            double yBinnenBuiten = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).y;
            double yIntermediair = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;
            double yAk = InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn).y;
            double yAftimmerlat = InvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat).y;

            // A NaN distance means no filled-cavity rule applies. Otherwise the cavity must be at
            // least the sum of both lath distances, or the status is returned unchanged.
            if (!double.IsNaN(AfstandVoorkantSpouwlatBuitenkantBinnenblad))
            {
                //speciaal geval locatie als de spouw is gevuld met spouwisolatie of gedoseerde spouwmortel
                if (((yBinnenBuiten - yBuitenBinnen) < (AfstandVoorkantSpouwlatBuitenkantBinnenblad + AfstandVoorkantSpouwlatBinnenkantBuitenblad)))
                    return InvoegStatus;
            }

            if ((yBinnenBuiten - yBuitenBinnen) < 45.0 - DhGePunt.PuntTolerantie) // Spouw niet groot genoeg
            {
                return InvoegStatus;
            }

            // Beperkt rekening houden met P3MinP6 van buitenblad
            PasInvoegStatusAanVoorBinnenblad(yBinnenBuiten - yAk, yBinnenBuiten - yBuitenBinnen - 45.0, InvoegStatus);

            // Controle blokkeert druk op binnendoor
            if ((yAk - yBuitenBinnen) < 20.0 - DhGePunt.PuntTolerantie)
            {
                return InvoegStatus;
            }

            if ((yBuitenBinnen - yIntermediair) < 25.0 - DhGePunt.PuntTolerantie)
            {
                // Both caps are applied in turn. For example, a cavity of 60 and a connection
                // distance of 28 give caps of 15 and 8.
                InvoegStatus.ZetOmzetMoetBuiten(25.0 - (yBuitenBinnen - yIntermediair), yBinnenBuiten - yBuitenBinnen - 45.0);
                InvoegStatus.ZetOmzetMoetBuiten(25.0 - (yBuitenBinnen - yIntermediair), yAk - yBuitenBinnen - 20.0);
            }
            else
            {
                InvoegStatus.ZetPastBuiten();
            }

            InvoegStatus.ZetTotaalMax(yBinnenBuiten - yBuitenBinnen - 45.0);

            return InvoegStatus;
        }

        /// <summary>
        /// Compares the strip's P3 - P6 against the thresholds in order: past, omzet mag, omzet
        /// moet, past niet. The first one that applies decides the result. A threshold left NaN is
        /// skipped, so a default object falls through to "does not fit" on the inner side. The
        /// first test uses minus the tolerance and the others use plus, so a value equal to a
        /// threshold counts as below it only from the second test on.
        /// </summary>
        protected void PasInvoegStatusAanVoorBinnenblad(double P3MinP6, double MaxOmzet, DhInvoegStatus InvoegStatus)
        {

            
            // Test met P6 minus P3 en pas een van de volgende waarden toe
            //    Pas     ->     Past                  (knockdown)
            //    Omzet   ->     Omzet                 (knockdown)
            //    Past    ->     Omzet && Omzet        (knockdown && marge)
            //    ---     ->     ---

            if (!double.IsNaN(mPastVanafP6MinP3) && (P3MinP6 < (mPastVanafP6MinP3 - DhGePunt.PuntTolerantie)))
            {
                InvoegStatus.ZetPastNietBinnen();
                return;
            }

            if (!double.IsNaN(mOmzetMagVanafP6MinP3) && (P3MinP6 < (mOmzetMagVanafP6MinP3 + DhGePunt.PuntTolerantie)))
            {
                InvoegStatus.ZetPastBinnen();
                return;
            }

            if (!double.IsNaN(mOmzetMoetVanafP6MinP3) && (P3MinP6 < (mOmzetMoetVanafP6MinP3 + DhGePunt.PuntTolerantie)))
            {
                InvoegStatus.ZetOmzetMagBinnen(0, MaxOmzet);
                // The allowed shift is capped both by MaxOmzet and by how far P3 - P6 lies above
                // the omzet mag threshold. For example, with a threshold of 40 and a value of 46,
                // at most 6 is allowed.
                InvoegStatus.ZetOmzetMagBinnen(0, P3MinP6 - mOmzetMagVanafP6MinP3);
                return;
            }

            if (!double.IsNaN(mPastNietVanafP6MinP3) && (P3MinP6 < (mPastNietVanafP6MinP3 + DhGePunt.PuntTolerantie)))
            {
                // The required shift is the distance above the omzet moet threshold, capped by
                // MaxOmzet. This reads mOmzetMoetVanafP6MinP3 even when that threshold is NaN.
                InvoegStatus.ZetOmzetMoetBinnen((P3MinP6 - mOmzetMoetVanafP6MinP3), MaxOmzet);
                return;
            }

            InvoegStatus.ZetPastNietBinnen();
        }


        /// <summary>
        /// Returns the parametric definition behind the 2.5D or 3D model of this strip, and the
        /// placement's transformation through the out parameter. It returns null unless the model
        /// holds exactly one element and that element is a DhGeModelPlaatsing with a non-empty
        /// code. It reads mGeometrieContainer, so that field must be set first.
        /// </summary>
        private DhGe2DObleroParametrischeDefinitie Geef3DDefinitie(DhGe3DModelType ModelType, out DhGeTransformatie Plaatsing3D)
        {
            Plaatsing3D = new DhGeTransformatie();
            string Definitie = "";

            DhGeElementen model;
            if (ModelType == DhGe3DModelType.ModelType2D5)
            {
                model = mGeometrieContainer.Model2D5;
            }
            else
            {
                model = mGeometrieContainer.Model3D;
            }

            if ((model.Count == 1) && (model[0] is DhGeModelPlaatsing))
            {
                DhGeModelPlaatsing plaatsing = model[0] as DhGeModelPlaatsing;
                Plaatsing3D = plaatsing.NaarGlobaal;
                Definitie = plaatsing.Code;
            }

            if (string.IsNullOrEmpty(Definitie))
            {
                return null;
            }

            return mGeometrieContainer.ModelDefinities[Definitie] as DhGe2DObleroParametrischeDefinitie;
        }


        /// <summary>
        /// This is the section counterpart of Geef3DDefinitie. It follows the same rule: exactly
        /// one DhGeModelPlaatsing with a non-empty code, otherwise null. It reads
        /// mGeometrieContainer, which must be set first.
        /// </summary>
        private DhGe2DObleroParametrischeDefinitie Geef2DDefinitie(SnedeType SnedeType) 
        {
            string Definitie = "";

            DhGeElementen snede = mGeometrieContainer.Snedes[SnedeType];
            if ((snede != null) && (snede.Count == 1) && (snede[0] is DhGeModelPlaatsing))
            {
                Definitie = (snede[0] as DhGeModelPlaatsing).Code;
            }

            if (string.IsNullOrEmpty(Definitie))
            {
                return null;
            }

            return mGeometrieContainer.ModelDefinities[Definitie] as DhGe2DObleroParametrischeDefinitie;
        }

        #endregion
    }
    #region DhInvoegIntermediairBoven

    /// <summary>
    /// Status rules for the strip above the frame. A status is computed only when both the shell
    /// type and the frame style type match the ones this strip was set up for; any mismatch returns
    /// an empty status.
    /// </summary>
    public class DhInvoegIntermediairBoven : DhInvoegIntermediair 
    {
        public DhInvoegIntermediairBoven() 
        { 
            
        }

        public override DhInvoegStatus BepaalStatus(SchilTypeEnum _SchilType, DhKozijnStijlInvoegTypeEnum _KozijnStijlType, DhInvoegPunten InvoegPunten) 
        {
            // This compares this strip's own SchilType property, not the parameter, against the
            // requested type.
            if (SchilType != _SchilType)
            {
            return new DhInvoegStatus();
            }
            if (KozijnStijlType != _KozijnStijlType)
            {
                return new DhInvoegStatus();
            }

            // Unknown, sill and window styles never get a strip above. Shell types not listed here
            // throw, so any new enum value must be added here.
            switch (KozijnStijlType)
            {
                case DhKozijnStijlInvoegTypeEnum.StijlKoppel:
                case DhKozijnStijlInvoegTypeEnum.StijlHoek:
                case DhKozijnStijlInvoegTypeEnum.StijlVliesgevel:    // 19-08-2013 Raam is stijl zynde een subtype
                    return new DhInvoegStatus();

                case DhKozijnStijlInvoegTypeEnum.StijlInmetsel:
                case DhKozijnStijlInvoegTypeEnum.StijlNBvT:  //19-08-2013 Vervangen door AllGewoneStijlenCanbe
                case DhKozijnStijlInvoegTypeEnum.StijlDeVries:
                    switch (SchilType)
                    {
                        case SchilTypeEnum.Overig:
                        case SchilTypeEnum.VloerOfPlafondOfDak:
                        case SchilTypeEnum.MetalStudBinnenwand:
                        case SchilTypeEnum.HSBBinnenwand:
                        case SchilTypeEnum.HSBBuitenwand:
                        case SchilTypeEnum.GevelisolatieSysteem:
                            return new DhInvoegStatus();
                        case SchilTypeEnum.Spouw:
                        case SchilTypeEnum.SpouwMetBuitenafwerking:
                            return BepaalStatusInmetselSpouw(InvoegPunten, SchilType);
                        case SchilTypeEnum.Mono:
                            return BepaalStatusMono(InvoegPunten, SchilType);
                        default:
                            throw new DhException("Onverwacht schiltype in BepaalStatus");
                    }

                case DhKozijnStijlInvoegTypeEnum.StijlMontage:
                    switch (SchilType)
                    {
                        case SchilTypeEnum.Overig:
                        case SchilTypeEnum.VloerOfPlafondOfDak:
                        case SchilTypeEnum.MetalStudBinnenwand:
                        case SchilTypeEnum.HSBBinnenwand:
                        case SchilTypeEnum.HSBBuitenwand:
                        case SchilTypeEnum.GevelisolatieSysteem:
                            return new DhInvoegStatus();
                        case SchilTypeEnum.Spouw:
                        case SchilTypeEnum.SpouwMetBuitenafwerking:
                            return BepaalStatusMontageSpouw(InvoegPunten, SchilType);
                        case SchilTypeEnum.Mono:
                            return BepaalStatusMono(InvoegPunten, SchilType);
                        default:
                            throw new DhException("Onverwacht schiltype in BepaalStatus");
                    }

                case DhKozijnStijlInvoegTypeEnum.StijlOmklemmend:
                    switch (SchilType)
                    {
                        case SchilTypeEnum.Overig:
                        case SchilTypeEnum.VloerOfPlafondOfDak:
                            return new DhInvoegStatus();

                        case SchilTypeEnum.Spouw:
                        case SchilTypeEnum.MetalStudBinnenwand:
                        case SchilTypeEnum.HSBBinnenwand:
                        case SchilTypeEnum.HSBBuitenwand:
                        case SchilTypeEnum.GevelisolatieSysteem:
                        case SchilTypeEnum.SpouwMetBuitenafwerking:
                        case SchilTypeEnum.Mono:
                            return BepaalStatusOmklemmend(InvoegPunten, SchilType);

                        default:
                            throw new DhException("Onverwacht schiltype in BepaalStatus");
                    }

                case DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag:
                    switch (SchilType)
                    {
                        case SchilTypeEnum.Overig:
                        case SchilTypeEnum.VloerOfPlafondOfDak:
                            return BepaalStatusZonderAanslagSpouw(InvoegPunten, SchilType);

                        case SchilTypeEnum.Spouw:
                        case SchilTypeEnum.MetalStudBinnenwand:
                        case SchilTypeEnum.HSBBinnenwand:
                        case SchilTypeEnum.HSBBuitenwand:
                        case SchilTypeEnum.GevelisolatieSysteem:
                        case SchilTypeEnum.SpouwMetBuitenafwerking:
                        case SchilTypeEnum.Mono:
                            return BepaalStatusZonderAanslagOverig(InvoegPunten, SchilType);

                        default:
                            throw new DhException("Onverwacht schiltype in BepaalStatus");
                    }

                default:
                    throw new DhException("Onverwacht kozijnstijltype in BepaalStatus");
            }
        }
    }
    #endregion
}

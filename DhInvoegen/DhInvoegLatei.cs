/*
 * Holds the settings of one lintel and places its parametric geometry into a target container.
 * ZetGeometrie must run first: it stores the lintel's geometry and builds mInvoegPunten from the
 * 2.5D definition. When there is no 3D definition, it fills the 3D model with a copy of the 2.5D
 * model, and it requires a left-hand section. VoegGeometrieToe then adds three parametric
 * placements, for 3D, 2.5D and the left section, whose control points are replaced by solved
 * insertion points and which are shifted to the point from BepaalPlaatsingsPunt. Geef3DDefinitie
 * and Geef2DDefinitie resolve a model or section holding a single placement into its parametric
 * definition.
 */
using CYMELIA;
using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace DhInvoegen
{
    public class DhInvoegLatei
    {
        private string mNaam;
        private SchilTypeEnum mSchilType;
        private int mLateiType;
        private DhInvoegPunten mInvoegPunten;
        private bool mHoogteVragenBuitenblad;
        private bool mHoogteVragenBinnenblad;
        private bool mBuitenbladVerhogerMogelijk;
        private bool mBinnenbladVerlagerMogelijk;
        private double mLateiHoogteBuiten;
        private double mLateiHoogteBinnen;
        private double mExtraVerplaatsingVoorkantSpouwlat; // voor nu niet gebruikt
        /// <summary>
        /// Set by ZetGeometrie and read by both definition lookups, so those lookups need
        /// ZetGeometrie to have run.
        /// </summary>
        private DhGeGeometrie mGeometrieContainer;
        private DhInstantie mInstantie; 

        /// <summary>
        /// De constructor
        /// </summary>
        public DhInvoegLatei()
        {
            mNaam = "";
            mSchilType = SchilTypeEnum.Overig;
            mLateiType = 0;
            mInvoegPunten = null;
            mHoogteVragenBinnenblad = false;
            mHoogteVragenBuitenblad = false;
            mBuitenbladVerhogerMogelijk = false;
            mBinnenbladVerlagerMogelijk = false;
            mLateiHoogteBuiten = 0;
            mLateiHoogteBinnen = 0;
            mExtraVerplaatsingVoorkantSpouwlat = 0;
            mGeometrieContainer = null;
            mInstantie = null;
        }

        /// <summary>
        /// De naam van het latei
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// Het SchilType van het latei
        /// </summary>
        public SchilTypeEnum SchilType
        {
            get { return mSchilType; }
            set { mSchilType = value; }
        }

        /// <summary>
        /// 0 = draaien bij niet symmetrisch
        /// 1 = draaien mogelijk
        /// 2 = draaien ongewenst, verticaal kantlood gewenst
        /// </summary>
        public int LateiType
        {
            get { return mLateiType; }
            set { mLateiType = value; }
        }

        /// <summary>
        /// Geeft aan of er gevraagd moet worden om extra hoogte aan de buitenkant
        /// </summary>
        public bool HoogteVragenBuitenblad
        {
            get { return mHoogteVragenBuitenblad; }
            set { mHoogteVragenBuitenblad = value; }
        }

        /// <summary>
        /// Geeft aan of er gevraagd moet worden om extra hoogte aan de binnenkant
        /// </summary>
        public bool HoogteVragenBinnenblad
        {
            get { return mHoogteVragenBinnenblad; }
            set { mHoogteVragenBinnenblad = value; }
        }

        public bool BuitenbladVerhogerMogelijk
        {
            get { return mBuitenbladVerhogerMogelijk; }
            set { mBuitenbladVerhogerMogelijk = value; }
        }

        public bool BinnenbladVerlagerMogelijk
        {
            get { return mBinnenbladVerlagerMogelijk; }
            set { mBinnenbladVerlagerMogelijk = value; }
        }

        public double LateiHoogteBuiten
        {
            get { return mLateiHoogteBuiten; }
            set { mLateiHoogteBuiten = value; }
        }

        public double LateiHoogteBinnen
        {
            get { return mLateiHoogteBinnen; }
            set { mLateiHoogteBinnen = value; }
        }

        /// <summary>
        /// Wordt bij het bepalen van het plaatsingspunt niet gebruikt
        /// </summary>
        public double ExtraVerplaatsingVoorkantSpouwlat
        {
            get { return mExtraVerplaatsingVoorkantSpouwlat; }
            set { mExtraVerplaatsingVoorkantSpouwlat = value; }
        }

        /// <summary>
        /// Geeft de geometrie container van het latei
        /// </summary>
        public DhGeGeometrie GeometrieContainer
        {
            get { return mGeometrieContainer; }
        }

        /// <summary>
        /// De invoegpunten van het latei
        /// </summary>
        public DhInvoegPunten InvoegPunten
        {
            get { return mInvoegPunten; }
        }

        /// <summary>
        /// De object/instantie van het latei
        /// </summary>
        public DhInstantie Instantie
        {
            get { return mInstantie;  }
            set { mInstantie = value; }
        }

        public override string ToString()
        {
            return mNaam;
        }

        /// <summary>
        /// The container is stored before any check, so it stays stored even when false is
        /// returned. mInvoegPunten keeps its earlier value if the 2.5D definition is missing.
        /// </summary>
        public bool ZetGeometrie(DhGeGeometrie Container)
        {
            mGeometrieContainer = Container;

            DhGeTransformatie transformatie2D5;
            DhGe2DObleroParametrischeDefinitie parametrisch2D5 = Geef3DDefinitie(DhGe3DModelType.ModelType2D5, out transformatie2D5);

            if (parametrisch2D5 == null)
                return false;

            // Insertion points come from the 2.5D definition together with the transform of the
            // placement that refers to it.
            mInvoegPunten = new DhInvoegPunten(parametrisch2D5, transformatie2D5);

            DhGeTransformatie transformatie3D;
            DhGe2DObleroParametrischeDefinitie parametrisch3D = Geef3DDefinitie(DhGe3DModelType.ModelType3D, out transformatie3D);
            if(parametrisch3D == null)
            {
                // als geen 3d latei dan maar 2D5 als 3D neerzetten
                Container.Model3D.Clear();
                // Changes the caller's container. Afterwards Geef3DDefinitie on the 3D model
                // resolves to the 2.5D definition.
                Container.Model3D.AddRange(Container.Model2D5.Copy() as DhGeElementen);
            }
            // A left-hand section definition is required, while a 3D definition is not, because
            // the copy above stands in for it.
            DhGe2DObleroParametrischeDefinitie parametrischSnede = Geef2DDefinitie(SnedeType.SnedeNaarLinks);
            if (parametrischSnede == null)
                return false;

            return true;
        }

        /// <summary>
        /// Returns without changes when ZetGeometrie has not stored a geometry. Otherwise it merges
        /// the lintel's definitions into Container and adds one placement each to Model3D, Model2D5
        /// and the left section, all at the same placement point.
        /// </summary>
        public void VoegGeometrieToe(DhGeGeometrie Container, DhInvoegKant InvoegKant, DhInvoegPunten OplossingsPunten, DhGeSegment ExtrusieSegment)
        {
            if (mGeometrieContainer == null)
                return;

            // De definities van de latei kopieren
            Container.MergeDefinities(mGeometrieContainer);

            // we zetten alles om naar XYZ equivalent
            DhGeTransformatie transformatieNaarContainer = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), new DhGePunt());
            // Only the z value of this point is set, from the solved points and the frame style.
            DhGePunt plaatsingsPunt = BepaalPlaatsingsPunt(OplossingsPunten, InvoegKant.KozijnStijlType);

            DhGeTransformatie transformatieDefinitie;
            // Throws unless the 3D model is exactly one placement referring to a parametric
            // definition.
            DhGe2DObleroParametrischeDefinitie parametrisch = Geef3DDefinitie(DhGe3DModelType.ModelType3D, out transformatieDefinitie);
            if (parametrisch == null)
                throw new DhException("3D model van latei heeft geen modelplaatsing");

            DhGePunten controlePunten = new DhGePunten(parametrisch.ControlePunten);
            // Each insertion-point type that maps to a control-point index (index >= 0) gets the
            // solved point; other control points keep the definition's own values. For example, a
            // type mapped to index 2 overwrites controlePunten[2].
            foreach (InvoegPuntType invoegPuntType in Enum.GetValues(typeof(InvoegPuntType)))
            {
                int index = mInvoegPunten.GeefControlePuntIndex(invoegPuntType);
                if (index >= 0)
                {
                    controlePunten[index] = OplossingsPunten.GeefPunt(invoegPuntType);
                }
            }

            // ZO plaatsen we de beiden geometrie elementen
            DhGe2DObleroParametrischePlaatsing archykeyPlaatsing = new DhGe2DObleroParametrischePlaatsing(parametrisch.Code, new DhGeTransformatie(), controlePunten, new DhGeSchaalSet(true));
            // Height runs from 0 to the extrusion segment's length; a segment 1200 long gives a
            // height of 0 to 1200.
            archykeyPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, ExtrusieSegment.Lengte());

            DhGeTransformatie vooruitschuiven = new DhGeTransformatie();
            // Combined with the axis remap into one transform that is applied to the placement's
            // geometry itself.
            vooruitschuiven.Verplaats(plaatsingsPunt);
            // De transformatie passen we direct toe op het object, in plaats van dat we een transform
            // bij de plaatsing toevoegen
            archykeyPlaatsing.Transformeer(transformatieNaarContainer * vooruitschuiven);

            // Attaches text values from the node line and the lintel instance to the placement.
            DhInvoeging.ZetTekstWaarde(archykeyPlaatsing, InvoegKant.KnoopLijn, mInstantie);

            // En voegen het element toe aan de instantie
            Container.MergeDefinities(mGeometrieContainer);
            Container.Model3D.Add(archykeyPlaatsing);

            parametrisch = Geef3DDefinitie(DhGe3DModelType.ModelType2D5, out transformatieDefinitie);
            if (parametrisch == null)
                throw new DhException("2D5 model van latei heeft geen modelplaatsing");

            // Control points are rebuilt from the 2.5D definition's own points before the same
            // replacement by solved points.
            controlePunten = new DhGePunten(parametrisch.ControlePunten);
            foreach (InvoegPuntType invoegPuntType in Enum.GetValues(typeof(InvoegPuntType)))
            {
                int index = mInvoegPunten.GeefControlePuntIndex(invoegPuntType);
                if (index >= 0)
                {
                    controlePunten[index] = OplossingsPunten.GeefPunt(invoegPuntType);
                }
            }

            archykeyPlaatsing = new DhGe2DObleroParametrischePlaatsing(parametrisch.Code, new DhGeTransformatie(), controlePunten, new DhGeSchaalSet(true));
            archykeyPlaatsing.HoogteInfo = new DhGeHoogteInfo(0, ExtrusieSegment.Lengte());

            vooruitschuiven = new DhGeTransformatie();
            vooruitschuiven.Verplaats(plaatsingsPunt);
            archykeyPlaatsing.Transformeer(transformatieNaarContainer * vooruitschuiven);

            DhInvoeging.ZetTekstWaarde(archykeyPlaatsing, InvoegKant.KnoopLijn, mInstantie);

            Container.MergeDefinities(mGeometrieContainer);
            Container.Model2D5.Add(archykeyPlaatsing);

            // The section placement reuses the control points prepared for the 2.5D model.
            parametrisch = Geef2DDefinitie(SnedeType.SnedeNaarLinks);
            if (parametrisch == null)
                throw new DhException("Snede naar links van latei heeft geen modelplaatsing");

            // Creates the left-hand section in the target container when it has none yet.
            DhGe2DModel snede = Container.Snedes[SnedeType.SnedeNaarLinks];
            if (snede == null)
            {
                snede = new DhGe2DModel(SnedeType.SnedeNaarLinks);
                Container.Snedes.Add(snede);
            }

            archykeyPlaatsing = new DhGe2DObleroParametrischePlaatsing(parametrisch.Code, new DhGeTransformatie(), controlePunten, new DhGeSchaalSet(true));
            DhGePunt lokaalPlaatsing = snede.TransformeerNaarLokaal(plaatsingsPunt);
            // Z is zeroed so the placement lies in the section plane; the section placement gets
            // no height info.
            lokaalPlaatsing.z = 0;
            DhGeTransformatie transformatieSnede = new DhGeTransformatie();
            transformatieSnede.Verplaats(lokaalPlaatsing);
            archykeyPlaatsing.Transformeer(transformatieSnede);

            DhInvoeging.ZetTekstWaarde(archykeyPlaatsing, InvoegKant.KnoopLijn, mInstantie);

            snede.Add(archykeyPlaatsing);
        }

        /// <summary>
        /// Sets only z, at 5 above the solved point. StijlMontage uses VoorkantSpouwlat and every
        /// other style uses PlaatsingKozijn; for example, a VoorkantSpouwlat z of 95 gives 100.
        /// </summary>
        public DhGePunt BepaalPlaatsingsPunt(DhInvoegPunten OplossingPunten, DhKozijnStijlInvoegTypeEnum KozijnStijlType)
        {
            DhGePunt plaatsingsPunt = new DhGePunt();
            if(KozijnStijlType == DhKozijnStijlInvoegTypeEnum.StijlMontage)
            {
                DhGePunt VoorkantSpouwlat = OplossingPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
              
                plaatsingsPunt.z = VoorkantSpouwlat.z + 5;
            }
            else
            {
                DhGePunt PlaatsingKozijn = OplossingPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
                plaatsingsPunt.z = PlaatsingKozijn.z + 5;
            }
            return plaatsingsPunt;
        }

        /// <summary>
        /// Resolves only a model made of exactly one DhGeModelPlaatsing, by looking up its code. It
        /// returns null for any other model shape, an empty code, or a definition of another type.
        /// In those cases the out transform is a new DhGeTransformatie; otherwise it is the
        /// placement's NaarGlobaal.
        /// </summary>
        private DhGe2DObleroParametrischeDefinitie Geef3DDefinitie(DhGe3DModelType ModelType, out DhGeTransformatie Plaatsing3D)
        {
            Plaatsing3D = new DhGeTransformatie();
            string definitieFidget = "";

            DhGeElementen elementen;

            if (ModelType == DhGe3DModelType.ModelType2D5)
                elementen = mGeometrieContainer.Model2D5;
            else
                elementen = mGeometrieContainer.Model3D;

            if (elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing)
            {
                DhGeModelPlaatsing plaatsing = elementen[0] as DhGeModelPlaatsing;
                Plaatsing3D = plaatsing.NaarGlobaal;
                definitieFidget = plaatsing.Code;
            }

            if (String.IsNullOrEmpty(definitieFidget))
                return null;

            return mGeometrieContainer.ModelDefinities[definitieFidget] as DhGe2DObleroParametrischeDefinitie;
        }

        /// <summary>
        /// Same lookup for a section view; a section missing from the container also yields null.
        /// </summary>
        private DhGe2DObleroParametrischeDefinitie Geef2DDefinitie(SnedeType SnedeType)
        {
            string definitieFidget = "";

            DhGeElementen elementen = mGeometrieContainer.Snedes[SnedeType];

            if (elementen != null && elementen.Count == 1 && elementen[0] is DhGeModelPlaatsing)
            {
                definitieFidget = (elementen[0] as DhGeModelPlaatsing).Code;
            }

            if (String.IsNullOrEmpty(definitieFidget))
                return null;

            return mGeometrieContainer.ModelDefinities[definitieFidget] as DhGe2DObleroParametrischeDefinitie;
        }
    }
}

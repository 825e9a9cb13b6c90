using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using RDFEngine;

namespace DhGeometrie
{
    /// <summary>
    /// Geometrisch object Extruded Polygon in RDFEngine.
    /// </summary>
    [ComVisible(false)]
    public class DhGeExtrudedPolygon : DhGeRDFEngineConcept
    {
        private double mExtrusionLength;
        /// <summary>
        /// mPoints and mProfile each hold the outline. At most one is kept as the leading value and
        /// the other is null or derived from it; the Points and Profiel setters keep this so.
        /// </summary>
        private DhGePunten mPoints;
        private DhGePolygoon mProfile;
        private DhGeTransformatie mSketchPlane;
        private bool mGespiegeldInRevit;


        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGeExtrudedPolygon() : base()
        {
            // After this constructor both fields hold empty objects, unlike after the setters. The
            // comparison, the viewer text and Read rely on mProfile existing.
            mPoints = new DhGePunten();
            mProfile = new DhGePolygoon();
            mSketchPlane = new DhGeTransformatie();
            mGespiegeldInRevit = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="points">De punten van de polygon die op het grondvlak staan.</param>
        /// <param name="extrusionLength">De lengte van de extrusie.</param>
        public DhGeExtrudedPolygon(DhGePunten points, double extrusionLength) : this()
        {
            if (points.Count < 3)
                throw new LorsaLin.DhException("De extruded polygon moet minimaal 3 punten hebben");
            Points = points;
            ExtrusionLength = extrusionLength;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="profiel">Het grondvlak van de polygon.</param>
        /// <param name="extrusionLength">De lengte van de extrusie.</param>
        public DhGeExtrudedPolygon(DhGePolygoon profiel, double extrusionLength) : this()
        {
            if (profiel.PolylijnPunten.Count < 3)
                throw new LorsaLin.DhException("extruded polygon moet minimaal 3 punten hebben");
            Profiel = profiel;
            ExtrusionLength = extrusionLength;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object">Te kopieren object.</param>
        public DhGeExtrudedPolygon(DhGeExtrudedPolygon Object) : base(Object)
        {
            // Only the leading form is copied; the other field stays null and is rebuilt when it
            // is asked for.
            if (Object.mProfile != null)
                mProfile = (DhGePolygoon)Object.mProfile.Copy();
            else
                mPoints = (DhGePunten)Object.Points.Copy();
            ExtrusionLength = Object.ExtrusionLength;
            // SketchPlane is copied, but the constructors with a transformation share that
            // transformation between Transformatie and mSketchPlane.
            mSketchPlane = Object.SketchPlane.Copy() as DhGeTransformatie;
            mGespiegeldInRevit = Object.GespiegeldInRevit;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="points">De punten van de polygon die op het grondvlak staan.</param>
        /// <param name="extrusionLength">De lengte van de extrusie.</param>
        /// <param name="transformatie">De transformatie van het geometrische object.</param>
        public DhGeExtrudedPolygon(DhGePunten points, double extrusionLength, DhGeTransformatie transformatie) : this(points, extrusionLength)
        {
            Transformatie = transformatie;
            // The sketch plane is the same transformation object as Transformatie, so a change to
            // one, such as Verplaats, also moves the other.
            mSketchPlane = transformatie;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="profiel">Het grondvlak van de polygon.</param>
        /// <param name="extrusionLength">De lengte van de extrusie.</param>
        /// <param name="transformatie">De transformatie van het geometrische object.</param>
        public DhGeExtrudedPolygon(DhGePolygoon profiel, double extrusionLength, DhGeTransformatie transformatie) : this(profiel, extrusionLength)
        {
            Transformatie = transformatie;
            mSketchPlane = transformatie;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="profiel">Het grondvlak van de polygon.</param>
        /// <param name="extrusionLength">De lengte van de extrusie.</param>
        /// <param name="transformatie">De transformatie van het geometrische object.</param>
        /// <param name="sketchplane">De transformatie van het sketch plane.</param>
        /// <param name="gespiegeldInRevit">Geeft aan dat het object in Revit gespiegeld moet staan.</param>
        public DhGeExtrudedPolygon(DhGePolygoon profiel, double extrusionLength, DhGeTransformatie transformatie, DhGeTransformatie sketchplane, bool gespiegeldInRevit) : this(profiel, extrusionLength)
        {
            Transformatie = transformatie;
            mSketchPlane = sketchplane;
            mGespiegeldInRevit = gespiegeldInRevit;
        }
        #region Eigenschappen

        /// <summary>
        /// De punten van de polygon die op het grondvlak staan.
        /// </summary>
        public DhGePunten Points
        {
            get
            {
                if (mPoints == null)
                {
                    // The points are derived by splitting the profile into lines with the
                    // segmentation settings, so arcs in the profile become several points.
                    mPoints = mProfile.SplitsInLijnen(SegmentatieDelen, SegmentatiePrecisie);
                }
                return mPoints;
            }
            set
            {
                if (value.Count < 3)
                    throw new LorsaLin.DhException("De extruded polygon moet minimaal 3 punten hebben");
                mPoints = value;
                // Setting points makes them the leading form; the profile is rebuilt and closed
                // from them when it is next read.
                mProfile = null;
            }
        }

        /// <summary>
        /// Het grondvlak van de polygon.
        /// </summary>
        public DhGePolygoon Profiel
        {
            get
            {
                if(mProfile == null)
                {
                    mProfile = new DhGePolygoon(mPoints);
                    // The profile from plain points is always closed, so its first and last points
                    // become equal; UpdateRDFEngine removes that duplicate.
                    mProfile.Sluit();
                }
                return mProfile;
            }
            set
            {
                if (value.PolylijnPunten.Count < 3)
                    throw new LorsaLin.DhException("De extruded polygon moet minimaal 3 punten hebben");
                mProfile = value;
                // Setting a profile drops the points, so they are split again from the new
                // profile.
                mPoints = null;
            }
        }

        /// <summary>
        /// De lengte van de extrusie.
        /// </summary>
        public double ExtrusionLength
        {
            get { return mExtrusionLength; }
            set { mExtrusionLength = value; }
        }

        /// <summary>
        /// De transformatie van het sketch plane.
        /// </summary>
        public DhGeTransformatie SketchPlane
        {
            get { return mSketchPlane; }
            set { mSketchPlane = value; }
        }

        /// <summary>
        /// Geeft aan dat het object in Revit gespiegeld moet staan.
        /// </summary>
        public bool GespiegeldInRevit
        {
            get { return mGespiegeldInRevit; }
            set { mGespiegeldInRevit = value; }
        }

        #endregion

        /// <summary>
        /// Omschrijving van het geometrische object.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Geextrudeerde polygoon"; }
        }

        /// <summary>
        /// Test object op geometrische gelijkheid met huidige object.
        /// </summary>
        /// <param name="GeometrieObject">Te vergelijken object.</param>
        /// <param name="Verschillen">Verzamelaar voor verschillen.</param>
        /// <returns>Resultaat van evaluatie.</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
        {
            // Test op type GeometrieObject
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Objecttype", this), Verschillen);
            DhGeRDFEngineConcept GeometrieVergelijkConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            // Test op type van concept
            if (GeometrieVergelijkConcept is DhGeExtrudedPolygon == false)
                return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Concepttype", this), Verschillen);
            DhGeExtrudedPolygon GeconverteerdGeometrieObject = GeometrieVergelijkConcept as DhGeExtrudedPolygon;

            // Vergelijk Extrusie lengte
            if (Math.Abs(mExtrusionLength - GeconverteerdGeometrieObject.mExtrusionLength) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Extrusie lengte", this), Verschillen))
                    return false;

            // Vergelijk profiel
            if (!Profiel.GeometrieEquals(GeconverteerdGeometrieObject.Profiel, Verschillen))
                if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Profiel", this), Verschillen))
                    return false;

            // Vergelijk sketch plane
            if (!mSketchPlane.GeometrieEquals(GeconverteerdGeometrieObject.mSketchPlane, Verschillen))
                if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Sketch plane", this), Verschillen))
                    return false;

            // Vergelijk spiegeling
            if (mGespiegeldInRevit != GeconverteerdGeometrieObject.mGespiegeldInRevit)
                if (!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Gespiegeld in Revit", this), Verschillen))
                    return false;

            // Vergelijk de rest van het object
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Lees object.
        /// </summary>
        /// <param name="Bestand">Te gebruiken BinaryReader.</param>
        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 to 3 are accepted. Version 1 stores points, versions 2 and up store a
            // profile, and version 3 adds the sketch plane and the mirror flag.
            int VersieNummer = Bestand.ReadInt32();
            if (VersieNummer < 1 || VersieNummer > 3)
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeExtrudedPolygon onjuist");
            if (VersieNummer == 1 )//Version 1
            {
                ExtrusionLength = Bestand.ReadDouble();
                // Reading into mPoints and mProfile assumes they still hold the objects made by
                // the default constructor; after a setter one of them may be null.
                mPoints.Read(Bestand);
                mProfile = new DhGePolygoon(mPoints);
                mProfile.Sluit();
            }
            if (VersieNummer >= 2)//Version 2
            {
                ExtrusionLength = Bestand.ReadDouble();
                mProfile.Read(Bestand);
                mPoints = null;
            }
            if (VersieNummer >= 3)//Version 3
            {
                mSketchPlane.Read(Bestand);
                mGespiegeldInRevit = Bestand.ReadBoolean();
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Schrijf object.
        /// </summary>
        /// <param name="Bestand">Te gebruiken BinaryWriter.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Versie 3: mProfile ipv mPoints; 
            //           toegevoegd: mSketchPlane en mGespiegeldInRevit.
            if (mProfile == null)
            {
                mProfile = new DhGePolygoon(mPoints);
                mProfile.Sluit();
            }

            int VersieNummer = 3;//Version number
            Bestand.Write(VersieNummer);
            Bestand.Write(mExtrusionLength);
            mProfile.Write(Bestand);
            mSketchPlane.Write(Bestand);
            Bestand.Write(mGespiegeldInRevit);

            base.Write(Bestand);
        }

        /// <summary>
        /// Dump object.
        /// </summary>
        public override void Dump()
        {
            Console.WriteLine("Object: " + "DhGeExtrudedPolygon");
            Console.WriteLine("Extrusie lengte: " + mExtrusionLength.ToString());
            Console.WriteLine("Punten: ");
            Points.Dump();
            Console.WriteLine("Revit vlak: ");
            mSketchPlane.Dump();
            base.Dump();
        }

        /// <summary>
        /// Maak een kopie van object.
        /// </summary>
        /// <returns>Het object zelf.</returns>
        public override object Copy()
        {
            return new DhGeExtrudedPolygon(this);
        }

        /// <summary>
        /// Informatie in DhGeSchepBoomViewer.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder resterend = new StringBuilder();
                resterend.Append("Polygoon: ");
                // Profiel and Points are each rebuilt from the other form when needed.
                resterend.Append(Profiel.BoomViewerInfo);
                resterend.AppendLine();
                resterend.Append("Extrusie lengte: ");
                resterend.Append(mExtrusionLength);
                resterend.Append("; Gespiegeld in Revit: ");
                resterend.Append(mGespiegeldInRevit);
                resterend.AppendLine();
                resterend.Append("Coördinaten grondvlak: ");
                resterend.Append(Points.BoomViewerInfo);
                resterend.AppendLine();
                resterend.Append("Sketch plane: ");
                resterend.Append(mSketchPlane.BoomViewerInfo);
                resterend.AppendLine();
                resterend.Append(base.BoomViewerInfo);
                return resterend.ToString();
            }
        }

        /// <summary>
        /// Geef het wrapperobject naar een geparametriseerde variant van het object.
        /// </summary>
        /// <param name="Motor">De te gebruiken parameter engine.</param>
        /// <returns>Het geparamtriseerde versie van het geometrie object.</returns>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            // The profile and a line along the extrusion are each taken to global coordinates,
            // recalculated and brought back. The z offset found is moved into the transformation,
            // so the profile stays at z = 0.
            DhGeExtrudedPolygon resultaat = this.Copy() as DhGeExtrudedPolygon;
            DhGePolygoon polygoon = this.Profiel.Copy() as DhGePolygoon;
            DhGeTransformatie transformatie = GeefTransformatieNaarGlobaal();
            polygoon.Transformeer(transformatie);
            DhGePolygoon gerekendePolygoon = polygoon.Parametriseer(Motor);
            gerekendePolygoon.Transformeer(transformatie.Inverteer());
            // The z of the first recalculated point is taken as the shift of the whole base plane;
            // the other points are assumed to share it.
            double tz = gerekendePolygoon.PolylijnPunten[0].z; // De verschuiving in Z hebben we eerder als vaste waarde vastgelegd
            for (int i = 0; i < gerekendePolygoon.PolylijnPunten.Count; i++)
                gerekendePolygoon.PolylijnPunten[i].z = 0; // nu z weer nullen voor nieuwe wortelberekening zonder z-offstet
            resultaat.Profiel = gerekendePolygoon;
            DhGePolylijn extrusion = new DhGePolylijn()
            {
                PolylijnPunten =
                {
                    new DhGePunt(0, 0, 0),
                    new DhGePunt(0, 0, resultaat.ExtrusionLength),
                }
            };
            extrusion.Transformeer(transformatie);
            DhGePolylijn gerekendeLijn = extrusion.Parametriseer(Motor);
            gerekendeLijn.Transformeer(transformatie.Inverteer());
            // This puts extrusion back in local coordinates, but the result does not use extrusion
            // afterwards.
            extrusion.Transformeer(transformatie.Inverteer());
            DhGePunt translatie = new DhGePunt();
            translatie.z += tz;
            DhGePunten basevectoren = resultaat.Transformatie.GeefKolommen();
            // The transformed translation is never used; Verplaats receives the local translatie
            // and not a copy transformed by trans2.
            DhGeTransformatie trans2 = new DhGeTransformatie(basevectoren[0], basevectoren[1], basevectoren[2], new DhGePunt()); // Om van louter translatie in het globale (d.i.het omliggende) assenstelsel te kunnen leven, moeten we de translatie transformeren naar het assenstelsel van het object waarin deze beschreven werd.
            trans2.Transformeer(translatie);
            resultaat.Transformatie.Verplaats(translatie);
            // When SketchPlane is the same object as Transformatie, this moves the same
            // transformation a second time.
            resultaat.SketchPlane.Verplaats(translatie);
            // Example: recalculated ends at z 0.2 and 10.7 give an extrusion length of 10.5.
            resultaat.ExtrusionLength = gerekendeLijn.PolylijnPunten[1].z - gerekendeLijn.PolylijnPunten[0].z;
            return resultaat;
        }

        /// <summary>
        /// Geef het wrapperobject naar een geparametriseerde variant van het object.
        /// </summary>
        /// <param name="Motor">De te gebruiken parameter engine.</param>
        /// <returns>Het geparamtriseerde versie van het geometrie object.</returns>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            // Same steps as the overload for DhGeParameterMotor; changes to one should be kept in
            // step with the other.
            DhGeExtrudedPolygon resultaat = this.Copy() as DhGeExtrudedPolygon;
            DhGePolygoon polygoon = this.Profiel.Copy() as DhGePolygoon;
            DhGeTransformatie transformatie = GeefTransformatieNaarGlobaal();
            polygoon.Transformeer(transformatie);
            DhGePolygoon gerekendePolygoon = polygoon.Parametriseer(Motor);
            gerekendePolygoon.Transformeer(transformatie.Inverteer());
            double tz = gerekendePolygoon.PolylijnPunten[0].z; // De verschuiving in Z hebben we eerder als vaste waarde vastgelegd
            for (int i = 0; i < gerekendePolygoon.PolylijnPunten.Count;i++ )
                gerekendePolygoon.PolylijnPunten[i].z = 0; // nu z weer nullen voor nieuwe wortelberekening zonder z-offstet
            resultaat.Profiel = gerekendePolygoon;
            DhGePolylijn extrusion = new DhGePolylijn()
            {
                PolylijnPunten =
                {
                    new DhGePunt(0, 0, 0),
                    new DhGePunt(0, 0, resultaat.ExtrusionLength),
                }
            };
            extrusion.Transformeer(transformatie);
            DhGePolylijn gerekendeLijn = extrusion.Parametriseer(Motor);
            gerekendeLijn.Transformeer(transformatie.Inverteer());
            extrusion.Transformeer(transformatie.Inverteer());
            DhGePunt translatie = new DhGePunt();
            translatie.z += tz;
            DhGePunten basevectoren = resultaat.Transformatie.GeefKolommen();
            DhGeTransformatie trans2 = new DhGeTransformatie(basevectoren[0], basevectoren[1], basevectoren[2], new DhGePunt()); // Om van louter translatie in het globale (d.i.het omliggende) assenstelsel te kunnen leven, moeten we de translatie transformeren naar het assenstelsel van het object waarin deze beschreven werd.
            trans2.Transformeer(translatie);
            resultaat.Transformatie.Verplaats(translatie);
            resultaat.SketchPlane.Verplaats(translatie);
            resultaat.ExtrusionLength = gerekendeLijn.PolylijnPunten[1].z - gerekendeLijn.PolylijnPunten[0].z;
            return resultaat;
        }

        /// <summary>
        /// Het concept in de RDFEngine te instantieren.
        /// </summary>
        public override void Instantieer()
        {
            // The instance is created first because every property call below needs its id. The
            // transformation is set last, after the shape values.
            mInstanceId = EngineInstanceFactory.GetExtrudedPolygon(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetExtrusionLengthProperty(mModelId), mExtrusionLength, 1);
            UpdateRDFEngine();
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// Verwerk met name spiegeling in het sketch plane
        /// </summary>
        /// <param name="Trans">Wat te transformeren</param>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            // Only a mirroring changes anything; each mirroring flips the flag, so two mirrorings
            // cancel out.
            if (Trans.IsSpiegeling())
                mGespiegeldInRevit =!mGespiegeldInRevit;
        }

        private void UpdateRDFEngine()
        {
            if (mPoints == null)
            {
                mPoints = mProfile.SplitsInLijnen(SegmentatieDelen, SegmentatiePrecisie);
            }
            // A closed outline repeats its first point at the end; that last point is removed so
            // the engine does not get a double vertex. This changes the cached mPoints itself.
            if (mPoints[0].Equals(mPoints[mPoints.Count - 1]))
            {
                mPoints.RemoveLast();
            }
            // Only x and y are passed, as pairs in one flat array, so any z of the points is
            // dropped. Example: three points give six doubles.
            double[] points = new double[mPoints.Count * 2];
            for (int i = 0, j = 0; i < mPoints.Count; i++, j += 2)
            {
                DhGePunt p = mPoints[i];
                points[j + 0] = p.x;
                points[j + 1] = p.y;
            }
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetPointsProperty(mModelId), points, points.Length);
        }
    }
}

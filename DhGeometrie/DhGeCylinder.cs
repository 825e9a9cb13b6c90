using System;
using LorsaLin;
using System.IO;
using DhGeometrie;
using RDFEngine;
using System.Text;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    /// <summary>
    /// Geometrisch object Cylinder in RDFEngine.
    /// </summary>
    [ComVisible(false)]
    public class DhGeCylinder : DhGeRDFEngineConcept
    {
        private double mLength;
        private double mRadius;
        private int mSegmentationParts;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGeCylinder() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="length">Lengte van de cilinder.</param>
        /// <param name="radius">Straal van de cilinder.</param>
        /// <param name="segmentationParts">Aantal delen waarin de omtrek van de cilinder verdeeld wordt.</param>
        public DhGeCylinder(double length, double radius, int segmentationParts) : this()
        {
            Length = length;
            Radius = radius;
            SegmentationParts = segmentationParts;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object">Te kopieren object.</param>
        public DhGeCylinder(DhGeCylinder Object) : base(Object)
        {
            Length = Object.Length;
            Radius = Object.Radius;
            SegmentationParts = Object.SegmentationParts;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="length">Lengte van de cilinder.</param>
        /// <param name="radius">Straal van de cilinder.</param>
        /// <param name="segmentationParts">Aantal delen waarin de omtrek van de cilinder verdeeld wordt.</param>
        /// <param name="transformatie">De transformatie van het geometrische object.</param>
        public DhGeCylinder(double length, double radius, int segmentationParts, DhGeTransformatie transformatie) : this(length, radius, segmentationParts)
        {
            Transformatie = transformatie;
        }

        /// <summary>
        /// De lengte van de cilinder.
        /// </summary>
        public double Length
        {
            get { return mLength; }
            set { mLength = value; }
        }

        /// <summary>
        /// De straal van de cilinder.
        /// </summary>
        public double Radius
        {
            get { return mRadius; }
            set { mRadius = value; }
        }
        /// <summary>
        /// Het aantal delen waarin de omtrek van de cilinder verdeeld wordt.
        /// </summary>
        public int SegmentationParts
        {
            get { return mSegmentationParts; }
            set { mSegmentationParts = value; }
        }

        /// <summary>
        /// Omschrijving van het geometrische object.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Cilinder"; }
        }

        /// <summary>
        /// Test object op geometrische gelijkheid met huidige object.
        /// </summary>
        /// <param name="GeometrieObject">Te vergelijken object.</param>
        /// <param name="Verschillen">Verzamelaar voor verschillen.</param>
        /// <returns>Resultaat van evaluatie.</returns>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Test op type GeometrieObject
            if (!(GeometrieObject is DhGeRDFEngineConcept))
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen );
            // The comparison runs against the GeometrieEqualsConcept of the other object, not
            // against the object itself, so wrappers around a concept are compared by what they
            // hold.
            DhGeRDFEngineConcept GeometrieVergelijkConcept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            // Test op type van concept
            if (GeometrieVergelijkConcept is DhGeCylinder == false)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
                    return false;
                return base.GeometrieEquals(GeometrieObject, Verschillen);
            }
            // The concept is a cylinder here, so this cast does not yield null.
            DhGeCylinder GeconverteerdGeometrieObject = GeometrieVergelijkConcept as DhGeCylinder;

            // Vergelijk Radius
            if (Math.Abs(mRadius - GeconverteerdGeometrieObject.mRadius) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Radius", this), Verschillen))
                    return false;

            // Vergelijk lengte
            if (Math.Abs(mLength - GeconverteerdGeometrieObject.mLength) > DhGeRichting.HoekTolerantie)
                if (!DoVerschilGevondenFunctie(new DhResultaat("Length", this), Verschillen))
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
            // Only version 1 fields are read; any other version number skips them and goes
            // straight to the base data, leaving the current values in place.
            int VersieNummer = Bestand.ReadInt32();
            if (VersieNummer == 1)//Version 1
            {
                Length = Bestand.ReadDouble();
                Radius = Bestand.ReadDouble();
                SegmentationParts = Bestand.ReadInt32();
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Schrijf object.
        /// </summary>
        /// <param name="Bestand">Te gebruiken BinaryWriter.</param>
        public override void Write(BinaryWriter Bestand)
        {

            // The field order here must match Read: version, length, radius, segmentation parts,
            // then the base data.
            int VersieNummer = 1;//Version number
            Bestand.Write(VersieNummer);
            Bestand.Write(mLength);
            Bestand.Write(mRadius);
            Bestand.Write(mSegmentationParts);
            base.Write(Bestand);
        }

        /// <summary>
        /// Dump object.
        /// </summary>
        public override void Dump()
        {
            Console.WriteLine("Object: " + "DhGeCylinder");
            Console.WriteLine("Lengte: " + mLength.ToString());
            Console.WriteLine("Straal: " + mRadius.ToString());
            Console.WriteLine("Aantal segmenten: " + mSegmentationParts.ToString());
            base.Dump();
        }

        /// <summary>
        /// Maak een kopie van object.
        /// </summary>
        /// <returns>Het object zelf.</returns>
        public override object Copy()
        {
            return new DhGeCylinder(this);
        }

        /// <summary>
        /// Informatie in DhGeSchepBoomViewer.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder resterend = new StringBuilder();
                resterend.Append("Radius: ");
                resterend.Append(mRadius);
                resterend.Append("; Lengte: ");
                resterend.Append(mLength);
                resterend.AppendLine();
                resterend.Append("Splits in segmenten: ");
                resterend.Append(mSegmentationParts);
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
            // Two extreme points are each taken to global coordinates, recalculated by the engine,
            // and brought back to local coordinates. The radius comes from the point on the local
            // x-axis and the length from the point on the local z-axis.
            DhGeCylinder result = this.Copy() as DhGeCylinder;
            // Example: radius 2 gives local point (2, 0, 0); if the engine moves it to local (2.5,
            // 0.1, 0), the new radius is 2.5 and the y and z shifts are dropped.
            DhGePunt extremeRadiusMoetVariabelZijn = new DhGePunt(result.Radius, 0, 0);
            Transformatie.Transformeer(extremeRadiusMoetVariabelZijn);
            DhGePunt gerekendePunt = Motor.RekPunt(extremeRadiusMoetVariabelZijn);
            Transformatie.Inverteer().Transformeer(gerekendePunt);
            // Example: length 10 gives local point (0, 0, 10); only the recalculated z becomes the
            // new length, so any offset in x or y is ignored.
            DhGePunt extremeRadiusInZMoetVariabelZijn = new DhGePunt(0, 0, result.Length);
            Transformatie.Transformeer(extremeRadiusInZMoetVariabelZijn);
            DhGePunt gerekendePuntInZ = Motor.RekPunt(extremeRadiusInZMoetVariabelZijn);
            Transformatie.Inverteer().Transformeer(gerekendePuntInZ);
            result.Radius = gerekendePunt.x;
            result.Length = gerekendePuntInZ.z;
            return result;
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
            DhGeCylinder result = this.Copy() as DhGeCylinder;
            DhGePunt extremeRadiusMoetVariabelZijn = new DhGePunt(result.Radius, 0, 0);
            Transformatie.Transformeer(extremeRadiusMoetVariabelZijn);
            DhGePunt gerekendePunt = Motor.RekPunt(extremeRadiusMoetVariabelZijn);
            Transformatie.Inverteer().Transformeer(gerekendePunt);
            DhGePunt extremeRadiusInZMoetVariabelZijn = new DhGePunt(0, 0, result.Length);
            Transformatie.Transformeer(extremeRadiusInZMoetVariabelZijn);
            DhGePunt gerekendePuntInZ = Motor.RekPunt(extremeRadiusInZMoetVariabelZijn);
            Transformatie.Inverteer().Transformeer(gerekendePuntInZ);
            result.Radius = gerekendePunt.x;
            result.Length = gerekendePuntInZ.z;
            return result;
        }

        /// <summary>
        /// Het concept in de RDFEngine te instantieren.
        /// </summary>
        public override void Instantieer()
        {
            // The instance is created first because every property call below needs its id. The
            // transformation is set last, after the shape values.
            mInstanceId = EngineInstanceFactory.GetCylinder(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetLengthProperty(mModelId), mLength, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusProperty(mModelId), mRadius, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSegmentationPartsProperty(mModelId), mSegmentationParts, 1);
            UpdateTransformatieInRDFEngine();
        }
    }
}

/*
 * Describes a sphere by its radius and segment count. In the RDF engine it becomes a sphere
 * instance with those two values, and the base class then adds its transformation. Copying,
 * comparison, binary storage and the tree-view text cover both fields and leave the rest to
 * DhGeRDFEngineConcept, while parametrising changes only the radius.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
    [ComVisible(false)]
    public class DhGeSphere : DhGeRDFEngineConcept
    {
        private double mRadius;
        /// <summary>
        /// Segment count for this sphere's engine instance; it does not depend on the shared
        /// SegmentatieDelen default.
        /// </summary>
        private int mSegmentationParts;

        public DhGeSphere() { }

        public DhGeSphere(double radius, int segmentationParts)
        {
            Radius = radius;
            SegmentationParts = segmentationParts;
        }

        public DhGeSphere(DhGeSphere Object)
            : base(Object)
        {
            Radius = Object.Radius;
            SegmentationParts = Object.SegmentationParts;
        }

        /// <summary>
        /// Transformatie is set after the two fields. No engine instance exists yet, so the value
        /// is only stored.
        /// </summary>
        public DhGeSphere(double radius, int segmentationParts, DhGeTransformatie transformatie) : this(radius, segmentationParts)
        {
            Transformatie = transformatie;
        }

        public double Radius
        {
            get
            {
                return mRadius;
            }
            set
            {
                mRadius = value;
            }
        }

        public int SegmentationParts
        {
            get
            {
                return mSegmentationParts;
            }
            set
            {
                mSegmentationParts = value;
            }
        }

        public override string TypeNaam
        {
            get
            {
                return "Bol";
            }
        }

        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            DhGeRDFEngineConcept Object = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            // A partner of another type is reported as a type difference. If comparing goes on,
            // bol is null and the radius check is skipped.
            if (!(Object is DhGeSphere))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
                {
                    return false;
                }
            }
            DhGeSphere bol = Object as DhGeSphere;
            // Radii are compared against DhGeRichting.HoekTolerantie.
            if (bol != null && Math.Abs(mRadius - bol.mRadius) > DhGeRichting.HoekTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Radius", this), Verschillen))
                {
                    return false;
                }
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void Read(BinaryReader Bestand)
        {
            // The version number is not checked. For versions below 1 the two fields are not read
            // and the base data follows directly.
            int version = Bestand.ReadInt32();
            if (version >= 1)
            {
                Radius = Bestand.ReadDouble();
                SegmentationParts = Bestand.ReadInt32();
            }
            base.Read(Bestand);
        }

        public override void Write(BinaryWriter Bestand)
        {
            // The order (radius, segment count, base data) matches Read.
            int version = 1;
            Bestand.Write(version);
            Bestand.Write(mRadius);
            Bestand.Write(mSegmentationParts);
            base.Write(Bestand);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeSphere");
            Console.WriteLine("Straal: " + mRadius);
            Console.WriteLine("Aantal segmenten: " + mSegmentationParts);
            base.Dump();
        }

        public override object Copy()
        {
            return new DhGeSphere(this);
        }

        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Radius: ");
                sb.Append(mRadius);
                sb.AppendLine();
                sb.Append("Splits in segmenten: ");
                sb.Append(mSegmentationParts);
                sb.AppendLine();
                sb.Append(base.BoomViewerInfo);
                return sb.ToString();
            }
        }

        /// <summary>
        /// Stretches the point (radius, 0, 0) with the motor and takes its x as the new radius of a
        /// copy. For example, radius 10 stretched to (12, 0, 0) gives a sphere of radius 12.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            DhGeSphere Object = this.Copy() as DhGeSphere;
            DhGePunt Punt = new DhGePunt(Object.Radius, 0, 0);
            DhGePunt NPunt = Motor.RekPunt(Punt);
            Object.Radius = NPunt.x;
            return Object;
        }

        /// <summary>
        /// Same as the other overload, for the DhGeObleroParameterMotor type.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeSphere Object = this.Copy() as DhGeSphere;
            DhGePunt Punt = new DhGePunt(Object.Radius, 0, 0);
            DhGePunt NPunt = Motor.RekPunt(Punt);
            Object.Radius = NPunt.x;
            return Object;
        }

        /// <summary>
        /// Sets mInstanceId first, because UpdateTransformatieInRDFEngine links its transformation
        /// wrapper to that instance; a standard transformation adds no wrapper.
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetSphere(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetRadiusProperty(mModelId), mRadius, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetSegmentationPartsProperty(mModelId), mSegmentationParts, 1);
            UpdateTransformatieInRDFEngine();
        }
    }
}

/*
 * Describes a pyramid primitive by a length and a height and turns it into an engine pyramid
 * instance. Comparison checks both sizes within a tolerance, and Write stores version 1 followed
 * by length, height and the base data. Parametriseer stretches the sizes by sending test points
 * through the motor in world coordinates and reading the result back in local coordinates.
 */
namespace DhGeometrie
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using LorsaLin;
    using RDFEngine;

    [ComVisible(false)]
    public class DhGePyramid :
             DhGeRDFEngineConcept
    {
        // lengte en hoogte kunnen positief/negatief zijn.
        private Double mLength;
        private Double mHeight;
       
        public DhGePyramid()
            : base()
        {
        }

        public DhGePyramid(Double length, Double height)
            : this()
        {
            this.Length = length;
            this.Height = height;
        }

        /// <summary>
        /// Copy constructor: the base copies shared concept data, and the sizes are copied through
        /// the properties.
        /// </summary>
        public DhGePyramid(DhGePyramid Object) : base(Object)
        {
            this.Length = Object.Length;
            this.Height = Object.Height;
        }

        /// <summary>
        /// The transformation is set after the sizes by the chained constructor.
        /// </summary>
        public DhGePyramid(Double length, Double height, DhGeTransformatie transformatie)
            : this (length, height)
        {
            Transformatie = transformatie;
        }

        public Double Length
        {
            set
            {
                mLength = value;
            }
            get
            {
                return mLength;
            }
        }

        public Double Height
        {
            set
            {
                mHeight = value;
            }
            get
            {
                return mHeight;
            }
        }

        public override String TypeNaam
        {
            get
            {
                return "Piramide";
            }
        }

        // Controleer of dit massief element inhoudelijk gelijk is aan het meegegeven object
        public override Boolean GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            DhGeRDFEngineConcept concept = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
            // When the type differs but the callback lets the comparison go on, the cast below
            // yields null, the size checks are skipped and only base data is compared.
            if (!(concept is DhGePyramid) && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
            {
                return false;
            }
            DhGePyramid lCylinder = concept as DhGePyramid;
            // Sizes count as equal when they differ by no more than DhGeRichting.HoekTolerantie; a
            // larger difference is reported as "Length", and a false callback result ends the
            // comparison.
            if (lCylinder != null && Math.Abs(this.mLength - lCylinder.mLength) > DhGeRichting.HoekTolerantie
                && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Length", this), Verschillen))
            {
                return false;
            }
            if (lCylinder != null && Math.Abs(this.mHeight - lCylinder.mHeight) > DhGeRichting.HoekTolerantie
                && !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Height", this), Verschillen))
            {
                return false;
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void Read(BinaryReader Bestand)
        {
            Int32 versie = Bestand.ReadInt32();
            // A version below 1 reads no sizes and keeps the current values before the base data
            // is read.
            if (versie >= 1)
            {
                this.Length = Bestand.ReadDouble();
                this.Height = Bestand.ReadDouble();
            }
            base.Read(Bestand);
        }

        public override void Write(BinaryWriter Bestand)
        {
            Int32 versie = 1;
            Bestand.Write(versie);
            // Field order must match Read: length, height, then base data.
            Bestand.Write(mLength);
            Bestand.Write(mHeight);
            base.Write(Bestand);
        }
 
        public override void Dump()
        {
            Console.WriteLine("Object: DhGePyramid");
            Console.WriteLine("Lengte: " + mLength.ToString());
            Console.WriteLine("Hoogte: " + mHeight.ToString());
            base.Dump();
        }

        public override Object Copy()
        {
            return new DhGePyramid(this);
        }

        #region IDhGeBoomViewer
        
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Lengte: ");
                sb.Append(this.Length);
                sb.Append("; Hoogte: ");
                sb.Append(this.Height);
                sb.AppendLine();
                sb.Append(base.BoomViewerInfo);
                return sb.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Works on a copy so this pyramid stays unchanged.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            DhGePyramid nieuwPyramid = this.Copy() as DhGePyramid;

            // The length lies along local x; the point is taken to world coordinates, stretched by
            // the motor and brought back with the inverse. E.g. with the identity transformation,
            // Length 2 and a motor that scales x by 1.5, the point becomes (3, 0, 0) and Length
            // becomes 3.
            DhGePunt lLengteTestPunt = new DhGePunt(nieuwPyramid.Length, 0, 0);
            Transformatie.Transformeer(lLengteTestPunt);
            DhGePunt lLengteResultaatPunt = Motor.RekPunt(lLengteTestPunt);
            Transformatie.Inverteer().Transformeer(lLengteResultaatPunt);

            // Height is measured along local z in the same way.
            DhGePunt lHoogteTestPunt = new DhGePunt(0, 0, nieuwPyramid.Height);
            Transformatie.Transformeer(lHoogteTestPunt);
            DhGePunt lHoogteResultaatPunt = Motor.RekPunt(lHoogteTestPunt);
            Transformatie.Inverteer().Transformeer(lHoogteResultaatPunt);

            // Only the x of the length point and the z of the height point are kept; any other
            // coordinates from the stretch are dropped.
            nieuwPyramid.Length = lLengteResultaatPunt.x;
            nieuwPyramid.Height = lHoogteResultaatPunt.z;
            return nieuwPyramid;
        }

        /// <summary>
        /// Same steps as the other overload, using the other motor type.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGePyramid nieuwPyramid = this.Copy() as DhGePyramid;

            DhGePunt lLengteTestPunt = new DhGePunt(nieuwPyramid.Length, 0, 0);
            Transformatie.Transformeer(lLengteTestPunt);
            DhGePunt lLengteResultaatPunt = Motor.RekPunt(lLengteTestPunt);
            Transformatie.Inverteer().Transformeer(lLengteResultaatPunt);

            DhGePunt lHoogteTestPunt = new DhGePunt(0, 0, nieuwPyramid.Height);
            Transformatie.Transformeer(lHoogteTestPunt);
            DhGePunt lHoogteResultaatPunt = Motor.RekPunt(lHoogteTestPunt);
            Transformatie.Inverteer().Transformeer(lHoogteResultaatPunt);

            nieuwPyramid.Length = lLengteResultaatPunt.x;
            nieuwPyramid.Height = lHoogteResultaatPunt.z;
            return nieuwPyramid;
        }

        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetPyramid(mModelId);
            // Length and height are set as single-valued data properties before the transformation
            // is applied.
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetLengthProperty(mModelId), Length, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetHeightProperty(mModelId), Height, 1);
            this.UpdateTransformatieInRDFEngine();
        }
    }
}

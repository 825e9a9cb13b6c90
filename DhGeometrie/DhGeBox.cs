using System;
using System.IO;
using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
    /// <summary>
	/// Class that represents a box geometry.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhGeBox : DhGeRDFEngineConcept
	{
		#region Fields

		/// <summary>
		/// Dimensions along the local x, y and z axes; no range is enforced.
		/// </summary>
		private double mLength;
		private double mWidth;
		private double mHeight;

		#endregion

		#region Constructors, destructors
        /// <summary>
		/// The constructor for objects of class DhGeBox. Initializes the object.
		/// </summary>
		public DhGeBox()
		{
		}
        /// <summary>
		/// Copy constructor. Copies an existing DhGeBox object.
		/// </summary>
		/// <param name="Object">A DhGeBox object to be copied.</param>
		public DhGeBox(DhGeBox Object): base(Object)
		{
			this.Length = Object.Length;
			this.Width = Object.Width;
			this.Height = Object.Height;
		}
		/// <summary>
		/// Convenience constructor. Initializes the object. setting all members
		/// </summary>
		/// <param name="length">Length of the box</param>
		/// <param name="width">Width of the box</param>
		/// <param name="height">Height of the box</param>
		public DhGeBox (double length, double width, double height)
		{
			this.Length = length;
			this.Width = width;
			this.Height = height;
		}
		/// <summary>
		/// Convenience constructor. Initializes the object. setting all members
		/// </summary>
		/// <param name="length">Length of the box</param>
		/// <param name="width">Width of the box</param>
		/// <param name="height">Height of the box</param>
		/// <param name="transformatie">Transformation to be applied to the object</param>
		public DhGeBox (double length, double width, double height, DhGeTransformatie transformatie): this (length, width, height)
        {
			this.Transformatie = transformatie;
		}
 		#endregion
        
        /// <summary>
		/// The length of the box.
		/// </summary>
		public double Length
		{
			get
			{
				return mLength;
			}
			set
			{
				mLength = value;
			}
		}
		/// <summary>
		/// The width of the box.
		/// </summary>
		public double Width
		{
			get
			{
				return mWidth;
			}
			set
			{
				mWidth = value;
			}
		}
		/// <summary>
		/// The height of the box.
		/// </summary>
		public double Height
		{
			get
			{
				return mHeight;
			}
			set
			{
				mHeight = value;
			}
		}
        /// <summary>
		/// Returns the type of the geometry (as a string). Allows the geometry to be read back in the future.
		/// </summary>
		public override string TypeNaam
		{
			get
			{
				return "Balk";
			} 
		}
        #region Functions

		/// <summary>
		/// Compare the geometrical information of the object with another DhGeObject and return the differences.
		/// </summary>
		/// <param name="GeometrieObject">Object to compare this with.</param>
		/// <param name="Verschillen">DhResultaten object to write the differences to.</param>
		/// <returns>True if the objects are equal within tolerances, false if not.</returns>
		public override bool GeometrieEquals (DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
		{
			if (GeometrieObject is DhGeRDFEngineConcept == false)
			{
                return DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Objecttype", this)), Verschillen);
			}
            DhGeRDFEngineConcept Object = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
			if (Object is DhGeBox == false)
			{
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Concepttype", this)), Verschillen)==false)
				{
					return false;
				}
				base.GeometrieEquals(GeometrieObject, Verschillen);
				return false;
			}
            // Only a box reaches this point, so testObject is not null below.
            DhGeBox testObject = Object as DhGeBox;

			// Lengths are compared with DhGeRichting.HoekTolerantie, the angle tolerance, not a
			// point tolerance.
			if (System.Math.Abs(mLength - testObject.mLength) > DhGeRichting.HoekTolerantie)
			{
                if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Length", this)), Verschillen)==false)
				{
					return false;
				}
			}

			if (System.Math.Abs(mHeight - testObject.mHeight) > DhGeRichting.HoekTolerantie)
			{
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Height", this)), Verschillen)==false)
				{
					return false;
				}
			}

			if (System.Math.Abs(mWidth - testObject.mWidth) > DhGeRichting.HoekTolerantie)
			{
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Width", this)), Verschillen)==false)
				{
					return false;
				}
			}

			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>
		/// Read the binary information from the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream containing the relevant binary information.</param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Versions below 1 read no dimensions, only the base data; no upper limit is checked.
			int versie = Bestand.ReadInt32();
			if (versie >= 1)
			{
				this.Length = Bestand.ReadDouble();
				this.Width = Bestand.ReadDouble();
                this.Height = Bestand.ReadDouble();
			}

			base.Read(Bestand);
		}

		/// <summary>
		/// Write the binary information to the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream to contain the relevant binary information.</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			// Order length, width, height must match Read.
			Bestand.Write(mLength);
			Bestand.Write(mWidth);
			Bestand.Write(mHeight);

			base.Write(Bestand);
		}

		/// <summary>
		/// Write a textual description of this object to the console (used for debugging mainly).
		/// </summary>
		public override void Dump()
		{
			System.Console.WriteLine("Object: DhGeBox");
			System.Console.WriteLine("Lengte: "+mLength.ToString());
			System.Console.WriteLine("Breedte: "+mWidth.ToString());
			System.Console.WriteLine("Hoogte: "+mHeight.ToString());

			base.Dump();
		}
		
		/// <summary>
		/// Copy the object by invoking its own copy constructor. This is a virtual copy constructor, which copies the object without knowledge of the specific type..
		/// </summary>
		/// <returns>Returns a reference to a copy of the object. The object has to be recast by the caller before it can be used.</returns>
		public override object Copy() 
		{
			return new DhGeBox(this);
		}
        #endregion

        #region IDhGeBoomViewer Members

        /// <summary>
        /// Returns information about the current object. This information is shown in the Attributen form of the DhGeBoomViewerControl.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                info.Append("Lengte: ");
                info.Append(mLength);
                info.Append("; Breedte: ");
                info.Append(mWidth);
                info.Append("; Hoogte: ");
                info.Append(mHeight);
                info.AppendLine();
                info.Append(base.BoomViewerInfo);

                return info.ToString();
            }
        }

        #endregion


        #region IDhGeRDFEngineConcept Members

        /// <summary>
        /// Creates a copy of the current DhGeRDFConcept object that does not contain parametric values but the actual a values that
        /// is uses to convey the correct geometry.
        /// </summary>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            // Each dimension becomes an axis end point, e.g. length 5 gives local (5,0,0), which
            // is moved to world space, recalculated by the engine, and brought back with the
            // inverse transformation.
            DhGeBox result = this.Copy() as DhGeBox;

            // parameters!!!
            DhGePunt puntLocaal = new DhGePunt(result.Length, 0, 0);
            DhGePunt puntLocaal2 = new DhGePunt(0, result.Width, 0);
            DhGePunt puntLocaal3 = new DhGePunt(0, 0, result.Height);
            DhGePunt puntWereld = Transformatie * puntLocaal;
            DhGePunt puntWereld2 = Transformatie * puntLocaal2;
            DhGePunt puntWereld3 = Transformatie * puntLocaal3;

            //rekenmotor
            puntWereld = Motor.RekPunt(puntWereld);
            puntWereld2 = Motor.RekPunt(puntWereld2);
            puntWereld3 = Motor.RekPunt(puntWereld3);

            // terug naar plaatselijke coordinaat 
            DhGeTransformatie tNieuw = (Transformatie).Inverteer();

            // nieuwe waarden!!
            DhGePunt puntLocaalNieuw = tNieuw * (puntWereld);
            DhGePunt puntLocaal2Nieuw = tNieuw * (puntWereld2);
            DhGePunt puntLocaal3Nieuw = tNieuw * (puntWereld3);

            //vul result
            result.Length = puntLocaalNieuw.x;
            result.Width = puntLocaal2Nieuw.y;
            result.Height = puntLocaal3Nieuw.z;

            return result;
        }


        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeBox result = this.Copy() as DhGeBox;

            // parameters!!!
            DhGePunt puntLocaal = new DhGePunt(result.Length, 0, 0);
            DhGePunt puntLocaal2 = new DhGePunt(0, result.Width, 0);
            DhGePunt puntLocaal3 = new DhGePunt(0, 0, result.Height);
            DhGePunt puntWereld = Transformatie * puntLocaal;
            DhGePunt puntWereld2 = Transformatie * puntLocaal2;
            DhGePunt puntWereld3 = Transformatie * puntLocaal3;

            //rekenmotor
            puntWereld = Motor.RekPunt(puntWereld);
            puntWereld2 = Motor.RekPunt(puntWereld2);
            puntWereld3 = Motor.RekPunt(puntWereld3);

            // terug naar plaatselijke coordinaat 
            DhGeTransformatie tNieuw = (Transformatie).Inverteer();

            // nieuwe waarden!!
            DhGePunt puntLocaalNieuw = tNieuw * (puntWereld);
            DhGePunt puntLocaal2Nieuw = tNieuw * (puntWereld2);
            DhGePunt puntLocaal3Nieuw = tNieuw * (puntWereld3);

            //vul result
            result.Length = puntLocaalNieuw.x;
            result.Width = puntLocaal2Nieuw.y;
            result.Height = puntLocaal3Nieuw.z;

            return result;
        }
        
        /// <summary>
        /// Pushes the current concept and all of its properties to the RDF engine
        /// </summary>
        public override void Instantieer()
        {
            // Dimensions are pushed after the instance exists and before the transformation.
            mInstanceId = EngineInstanceFactory.GetBox(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetLengthProperty(mModelId), mLength, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetWidthProperty(mModelId), mWidth, 1);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetHeightProperty(mModelId), mHeight, 1);

            UpdateTransformatieInRDFEngine();
        }
        #endregion
    }
}

using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using LorsaLin;
using RDFEngine;


namespace DhGeometrie
{
	/// <summary>
	/// Class representing a Boolean operation geometry
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhGeBooleanOperation : DhGeRDFEngineConcept
	{
		#region Fields

		/// <summary>
		/// First operand; its setter makes this object its Parent and forces it into this object's
		/// model.
		/// </summary>
		private DhGeRDFEngineConcept mEersteElement;

		private DhGeRDFEngineConcept mTweedeElement;

		private DhGeBooleanOperationType mType;
		#endregion

		#region Constructors, destructors

		/// <summary>
		/// The constructor for objects of class DhGeBooleanOperation. Initializes the object.
		/// </summary>
		public DhGeBooleanOperation()
		{
		}
        
		/// <summary>
		/// Copy constructor. Copies an existing DhGeBooleanOperation object.
		/// </summary>
		/// <param name="Object">A DhGeBooleanOperation object to be copied.</param>
		public DhGeBooleanOperation(DhGeBooleanOperation Object): base (Object)
		{
			this.Type = Object.Type;

			if (Object.EersteElement != null)
			{
				this.EersteElement = (DhGeRDFEngineConcept) (Object.EersteElement.Copy());
			}

			if (Object.TweedeElement != null)
			{
				this.TweedeElement = (DhGeRDFEngineConcept) (Object.TweedeElement.Copy());
			}
		}

        /// <summary>
        /// Copies type and base data; when elementloos is true both operands stay null so the
        /// caller can fill them, as Parametriseer does with parametrised operands.
        /// </summary>
        public DhGeBooleanOperation(DhGeBooleanOperation Object, bool elementloos) : base(Object)
        {
            this.Type = Object.Type;

            if (elementloos == false)
            {
                if (Object.EersteElement != null)
                {
                    this.EersteElement = (DhGeRDFEngineConcept)(Object.EersteElement.Copy());
                }

                if (Object.TweedeElement != null)
                {
                    this.TweedeElement = (DhGeRDFEngineConcept)(Object.TweedeElement.Copy());
                }
            }
        }

        /// <summary>
        /// Convenience constructor. Initializes the object. setting all members
		/// </summary>
		/// <param name="eersteElement">The first element of the Boolean operation.</param>
		/// <param name="tweedeElement">The second element of the Boolean operation.</param>
		/// <param name="type">The type of the operation: difference, intersection or union.</param>
		public DhGeBooleanOperation (DhGeRDFEngineConcept eersteElement, DhGeRDFEngineConcept tweedeElement, DhGeBooleanOperationType type)
		{
			// Set through the properties so each operand gets this object as Parent and takes over
			// the model id; with the default constructor that id is still the base default.
			this.EersteElement = eersteElement;
			this.TweedeElement = tweedeElement;
			this.Type = type;
		}
        
		/// <summary>
		/// Convenience constructor. Initializes the object. setting all members
		/// </summary>
		/// <param name="eersteElement">The first element of the Boolean operation.</param>
		/// <param name="tweedeElement">The second element of the Boolean operation.</param>
		/// <param name="type">The type of the operation: difference, intersection or union.</param>
		/// <param name="transformatie">Transformation to be applied to the subject</param>
		public DhGeBooleanOperation (DhGeRDFEngineConcept eersteElement, DhGeRDFEngineConcept tweedeElement, DhGeBooleanOperationType type, DhGeTransformatie transformatie): this (eersteElement, tweedeElement, type)
        {
			// Set after the operands, so the transformation is stored on this object only and not
			// pushed into the operands.
			this.Transformatie = transformatie;
		}
        #endregion

		#region Properties

		/// <summary>
		/// Gets or sets the first element of the Boolean operation.
		/// </summary>
		public DhGeRDFEngineConcept EersteElement
		{
			get
			{
				return mEersteElement;
			}
			set
			{
				// Detach the old operand first so it no longer points to this object as Parent
				// once it is replaced or cleared.
				if (mEersteElement != null)
				{
					mEersteElement.Parent = null;
				}
				mEersteElement = value;
				if (value != null)
				{
					// Parent is set before the model check, so an operand rejected by the
					// exception below is already stored and parented.
					mEersteElement.Parent = this;
					// An operand that already has an engine instance (InstanceId not 0) must
					// belong to the same model; one that was never instantiated is moved into this
					// model.
					if (mEersteElement.InstanceId != 0 && mEersteElement.ModelId != this.ModelId)
					{
						throw new System.Exception("Eerste element moet zich in hetzelfde RDF model bevinden als de boolean operatie zelf.");
					}

					mEersteElement.ModelId = ModelId;
				}
			}
		}

		/// <summary>
		/// Gets or sets the second element of the Boolean operation.
		/// </summary>
		public DhGeRDFEngineConcept TweedeElement
		{
			get
			{
				return mTweedeElement;
			}
			set
			{
				if (mTweedeElement != null)
				{
					mTweedeElement.Parent = null;
				}
				mTweedeElement = value;
				if (value != null)
				{
					// Same rules as EersteElement: detach the old, parent the new, reject an
					// instantiated operand from another model, else adopt this model id.
					mTweedeElement.Parent = this;

					if (mTweedeElement.InstanceId != 0 && mTweedeElement.ModelId != this.ModelId)
                    {
                        throw new System.Exception("Tweede element moet zich in hetzelfde RDF model bevinden als de boolean operatie zelf.");
					
                    }

                    mTweedeElement.ModelId = ModelId;
				}
			}
		}

		/// <summary>
		/// Gets or sets the type of the operation: difference, intersection or union.
		/// </summary>
		public DhGeBooleanOperationType Type
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}

        /// <summary>
		/// Returns the type of the geometry (as a string). Allows the geometry to be read back in the future.
		/// </summary>
		public override string TypeNaam
		{
			get
			{                  
                return "Boolean operatie";
			} 
		}

        public override long ModelId
        {
            get
            {
                return base.ModelId;
            }
            // Operands get the new model id first so the whole tree stays in one model; the base
            // value is set last.
            set
            {
                if (EersteElement != null)
                {
                    EersteElement.ModelId = value;
                }

                if (TweedeElement != null)
                {
                    TweedeElement.ModelId = value;
                }

                base.ModelId = value;
            }
        }

        public override int TextureTypeIndienGlobaal
        {
            // Taken from the first operand only; this throws when EersteElement is null.
            get { return mEersteElement.TextureTypeIndienGlobaal; }
        }

        #endregion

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
				return DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Objecttype",this)), Verschillen);
			}
            // The other object is compared through its GeometrieEqualsConcept, so a wrapper is
            // compared by the concept it yields.
            DhGeRDFEngineConcept Object = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
			// Another concept type is never equal, also when the difference callback returns true,
			// so testObject below is never null.
			if (Object is DhGeBooleanOperation == false)
            {
				DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Concepttype", this)), Verschillen);
				return false;
			}
            DhGeBooleanOperation testObject = Object as DhGeBooleanOperation;

			if (mType != testObject.mType)
            {
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Operatie type", this)), Verschillen)==false)
                {
					return false;
				}
			}
			
			// When either side is null they only match if both are null; otherwise the operands
			// are compared recursively and their differences go into the same Verschillen.
			if (mEersteElement == null || testObject.mEersteElement == null)
			{
				if (mEersteElement != testObject.mEersteElement)
				{
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Eerste element", this)), Verschillen)==false)
					{
						return false;
					}
				}
			}
			else
			{
				if ( mEersteElement.GeometrieEquals(testObject.mEersteElement, Verschillen) == false)
                {
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Eerste element", this)), Verschillen)==false)
                    {
						return false;
					}
				}
			}

			if (mTweedeElement == null || testObject.mTweedeElement == null)
			{
				if (mTweedeElement != testObject.mTweedeElement)
				{
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Tweede element", this)), Verschillen)==false)
					{
						return false;
					}
				}
			}
			else
			{
				if ( mTweedeElement.GeometrieEquals(testObject.mTweedeElement, Verschillen) == false)
                {
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Tweede element", this)), Verschillen)==false)
                    {
						return false;
					}
				}
			}

			// The base comparison runs only when no callback asked to stop.
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

        /// <summary>
        /// With a parent, clearing is handed upward with callParent so the whole tree is cleared
        /// from the top; without one, or with callParent false, it is passed down to both operands.
        /// </summary>
        public override void ClearCurrency(bool callParent)
        {
            if (callParent == true && this.Parent != null)
            {
                base.ClearCurrency(callParent);
            }
            else
            {
                if (mEersteElement != null)
                {
                    mEersteElement.ClearCurrency(false);
                }

                if (mTweedeElement != null)
                {
                    mTweedeElement.ClearCurrency(false);
                }
            }
        }

		/// <summary>
		/// Read the binary information from the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream containing the relevant binary information.</param>
		/// <exception cref="DhException">Thrown when the versionnumber read from the stream is not defined.</exception>
		public override void Read(System.IO.BinaryReader Bestand)
        {
            // Versions 1 and 2 share this layout: operation type, then per operand a type name or
            // "null" and its data, then the base data.
            int versie = Bestand.ReadInt32();

            if (versie < 1 || versie > 2)
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeBooleanOperation onjuist");
            }
            
            if (versie >= 1)
            {
				Type = (DhGeBooleanOperationType) Bestand.ReadInt32();
				string s = Bestand.ReadString();
				if (s != "null")
				{
					// The type name written by Write is used to create an empty instance before
					// its own Read consumes its part of the stream.
					DhGeObject o = DhGeObject.CreateInstance(s);
					// Only engine concepts are accepted as operands; any other type stops reading,
					// since the rest of the stream could not be parsed.
					if (typeof(DhGeRDFEngineConcept).IsAssignableFrom(o.GetType()) == true)
					{
						o.Read(Bestand);
						// Assigned after Read so the setter sees the operand's read state when
						// checking the model.
						EersteElement = (DhGeRDFEngineConcept) o;
					}
					else
					{
						throw new Exception("Onverwacht objecttype bij lezen DhGeBooleanOperation");
					}
				}
				else
				{
					EersteElement = null;
				}

				s = Bestand.ReadString();
				if (s != "null")
				{
					DhGeObject o = DhGeObject.CreateInstance(s);
					if (typeof(DhGeRDFEngineConcept).IsAssignableFrom(o.GetType()) == true)
					{
						o.Read(Bestand);
						TweedeElement = (DhGeRDFEngineConcept) o;
					}
					else
					{
						throw new Exception("Onverwacht objecttype bij lezen DhGeBooleanOperation");
					}
				}
				else
				{
					TweedeElement = null;
				}
			}

			// The base data comes after both operands, matching the order in Write.
			base.Read(Bestand);
		}

		/// <summary>
		/// Write the binary information to the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream to contain the relevant binary information.</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Version 2 is written while Read accepts 1 and 2 with the same layout; a layout
			// change needs a new number and a branch in Read.
			int versie = 2;
			Bestand.Write(versie);

			Bestand.Write((int) mType);
			if (mEersteElement != null)
			{
                // For a DhGeRDFConceptCopy the type name of its OrigineelConcept is written, so
                // reading creates that type; its data still comes from the copy's Write.
                DhGeRDFConceptCopy copy = mEersteElement as DhGeRDFConceptCopy;
                if(copy != null)
                {
                    Bestand.Write(copy.OrigineelConcept.GetType().FullName);
                }
                else
                {
                    Bestand.Write(mEersteElement.GetType().FullName);
                }
				mEersteElement.Write(Bestand);
			}
			else
			{
				// The literal "null" marks a missing operand; Read checks this exact string.
				Bestand.Write("null");
			}

			if (mTweedeElement != null)
			{
                DhGeRDFConceptCopy copy = mTweedeElement as DhGeRDFConceptCopy;
                if(copy != null)
                {
                    Bestand.Write(copy.OrigineelConcept.GetType().FullName);
                }
                else
                {
                    Bestand.Write(mTweedeElement.GetType().FullName);
                }
				mTweedeElement.Write(Bestand);
			}
			else
			{
				Bestand.Write("null");
			}

            // Base data last, matching Read.
            base.Write(Bestand);
		}

		/// <summary>
		/// Write a textual description of this object to the console (used for debugging mainly).
		/// </summary>
		public override void Dump()
		{
            System.Console.WriteLine("Object: DhGeBooleanOperation");
			System.Console.WriteLine("Type: "+System.Enum.GetName(typeof(DhGeBooleanOperationType), mType));
			System.Console.WriteLine("Eerste element: ");
			if (mEersteElement != null)
            {
                mEersteElement.Dump();
			}
			else
			{
				System.Console.WriteLine("null");
			}
			System.Console.WriteLine("Tweede element: ");
			if (mTweedeElement != null)
            {
                mTweedeElement.Dump();
			}
			else
			{
				System.Console.WriteLine("null");
			}

			base.Dump();
		}
		
		/// <summary>
		/// Copy the object by invoking its own copy constructor. This is a virtual copy constructor, which copies the object without knowledge of the specific type..
		/// </summary>
		/// <returns>Returns a reference to a copy of the object. The object has to be recast by the caller before it can be used.</returns>
		public override object Copy() 
		{
			// Deep copy: the copy constructor also copies both operands through their own Copy.
			return new DhGeBooleanOperation(this);
		}

		/// <summary>
		/// The base is disposed first, then both operands with callParent false so they do not
		/// reach back to this object.
		/// </summary>
		public override void Dispose(bool callParent)
		{
			base.Dispose(callParent);

            if (EersteElement != null)
            {
                EersteElement.Dispose(false);
            }

            if (TweedeElement != null)
            {
                TweedeElement.Dispose(false);
            }
		}
        #endregion


        #region IDhGeBoomViewer Members

        /// <summary>
        /// Returns all elements contained by the current object. These elements can be looked at by the DhGeBoomViewerControl.
        /// </summary>
        public override List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                List<IDhGeBoomViewer> takken = new List<IDhGeBoomViewer>();

                if (mEersteElement != null)
                {
                    takken.Add(mEersteElement);
                }
                if (mTweedeElement != null)
                {
                    takken.Add(mTweedeElement);
                }

                return takken;
            }
        }

        /// <summary>
        /// Returns information about the current object. This information is shown in the Attributen form of the DhGeBoomViewerControl.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder info = new System.Text.StringBuilder();
                info.Append("Operatie: ");
                info.Append(mType);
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
            // Starts from a copy without operands, then sets each operand to its parametrised
            // copy, so the source operands are not copied twice.
            DhGeBooleanOperation result = new DhGeBooleanOperation(this, true);

            if (mEersteElement != null)
            {
                result.EersteElement = mEersteElement.Parametriseer(Motor);
            }
            else
            {
                result.EersteElement = null;
            }

            if (mTweedeElement != null)
            {
                result.TweedeElement = mTweedeElement.Parametriseer(Motor);
            }
            else
            {
                result.TweedeElement = null;
            }

            return result;
        }

        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeBooleanOperation result = new DhGeBooleanOperation(this, true);

            if (mEersteElement != null)
            {
                result.EersteElement = mEersteElement.Parametriseer(Motor);
            }
            else
            {
                result.EersteElement = null;
            }

            if (mTweedeElement != null)
            {
                result.TweedeElement = mTweedeElement.Parametriseer(Motor);
            }
            else
            {
                result.TweedeElement = null;
            }

            return result;
        }

        /// <summary>
        /// Pushes the current concept and all of its properties to the RDF engine
        /// </summary>
        public override void Instantieer()
        {
            // Each operand is instantiated before its InstanceId is linked; a missing operand is
            // linked as 0.
            mInstanceId = EngineInstanceFactory.GetBooleanOperation(mModelId);

            if (mEersteElement != null)
            {
                mEersteElement.Instantieer();
                EngineWrapper.SetObjectTypeProperty(this.mInstanceId, EngineProperty.GetFirstObjectProperty(mModelId), EersteElement.InstanceId, 1);
            }
            else
            {
                EngineWrapper.SetObjectTypeProperty(this.mInstanceId, EngineProperty.GetFirstObjectProperty(mModelId), 0, 1);
            }

            if (mTweedeElement != null)
            {
                mTweedeElement.Instantieer();
                EngineWrapper.SetObjectTypeProperty(this.mInstanceId, EngineProperty.GetSecondObjectProperty(mModelId), TweedeElement.InstanceId, 1);
            }
            else
            {
                EngineWrapper.SetObjectTypeProperty(this.mInstanceId, EngineProperty.GetSecondObjectProperty(mModelId), 0, 1);
            }

            // The operation type goes to the engine as its integer enum value, the same value
            // Write stores.
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetTypeProperty(mModelId), (int)mType, 1);
            
            // Done last, after the operands and type are set on the new instance.
            UpdateTransformatieInRDFEngine();
        }

        /// <summary>
        /// Applies the transformation specified by the passed DhGeTransformatie. This method should be overridden in subclasses.
        /// </summary>
        /// <param name="Trans">The transformation to be applied.</param>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            // The base applies the transformation to this object, then it is passed on to both
            // operands.
            base.Transformeer(Trans);
            VerwerkTransformatie(Trans);
        }

        /// <summary>
        /// Applies the transformation specified by the passed DhGeTransformatie. This method should be overridden in subclasses.
        /// </summary>
        /// <param name="Trans">The transformation to be applied.</param>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            // Passes the transformation to each operand that is present; this object's own
            // transformation is left to the caller.
            if (mEersteElement != null)
            {
                mEersteElement.VerwerkTransformatie(Trans);
            }
            if (mTweedeElement != null)
            {
                mTweedeElement.VerwerkTransformatie(Trans);
            }
        }
        #endregion
    }
}

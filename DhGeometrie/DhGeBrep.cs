using System;
using System.IO;
using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
	/// <summary>
	/// Class representing a boundary representation geometry
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhGeBrep : DhGeRDFEngineConcept
	{
		#region Fields

		/// <summary>
		/// Flat list of coordinates, three doubles per vertex.
		/// </summary>
		private double[] mVertices;
		/// <summary>
		/// Indices into the vertex list.
		/// </summary>
		private int[] mIndices;

		#endregion

		#region Constructors, destructors

		/// <summary>
		/// The constructor for objects of class DhGeBrep. Initializes the object.
		/// </summary>
		public DhGeBrep()
		{
		}
		/// <summary>
		/// Convenience constructor. Initializes the object. setting all members
		/// </summary>
		/// <param name="vertices">A list of vertices.</param>
		/// <param name="indices">A list of indices to point to the vertices.</param>
		public DhGeBrep(double[] vertices, int[] indices)
		{
			// The arrays are stored as given, so the caller shares them with this object.
			this.mIndices = indices;
			this.mVertices = vertices;
		}

		/// <summary>
		/// Copy constructor. Copies an existing DhGeBrep object.
		/// </summary>
		/// <param name="Object">A DhGeBrep object to be copied.</param>
		public DhGeBrep(DhGeBrep Object): base (Object)
		{
			// Shares the arrays with the source object, so changing an element in one also changes
			// the other.
			this.mVertices = Object.Vertices;
			this.mIndices = Object.Indices;
		}
		
		#endregion

		
		/// <summary>
		/// An array of vertices.
		/// </summary>
		public double[] Vertices
		{
			get
			{
				return mVertices;
			}
			set
			{
				mVertices = value;
			}
		}
		/// <summary>
		/// An array of indices. The indices refer to the vertices contained by the object.
		/// </summary>
		public int[] Indices
		{
			get
			{
				return mIndices;
			}
			set
			{
				mIndices = value;
			}
		}

        /// <summary>
		/// Returns the type of the geometry (as a string). Allows the geometry to be read back in the future.
		/// </summary>
		public override string TypeNaam
		{
			get
			{
				return "Boundary representatie";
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
				return DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Objecttype",this)), Verschillen);
			}
            DhGeRDFEngineConcept Object = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;
			if (Object is DhGeBrep == false)
			{
				DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Concepttype", this)), Verschillen);
				return false;
			}
			DhGeBrep testObject = Object as DhGeBrep;
			// A difference in lengths is only recorded; if the callback continues, the loops below
			// compare up to the length of the shorter array.
			if (mVertices.Length != testObject.mVertices.Length)
			{
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Aantal vertices", this)), Verschillen)==false)
				{
					return false;
				}
			}
			if (mIndices.Length != testObject.mIndices.Length)
			{
				if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Aantal indices", this)), Verschillen)==false)
				{
					return false;
				}
			}

			for (int i = 0; i < Math.Min(Indices.Length, testObject.Indices.Length); i++)
			{
				if (Indices[i] != testObject.Indices[i])
				{
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Index "+i.ToString(), this)), Verschillen)==false)
					{
						return false;
					}
				}
			}

			for (int i = 0; i < Math.Min(Vertices.Length, testObject.Vertices.Length); i++)
			{
				// Coordinates are compared one by one within DhGePunt.PuntTolerantie.
				if (System.Math.Abs(Vertices[i]-testObject.Vertices[i]) > DhGePunt.PuntTolerantie)
				{
					if (DhGeRDFEngineConcept.DoVerschilGevondenFunctie((new DhResultaat("Vertex "+i.ToString(), this)), Verschillen)==false)
					{
						return false;
					}
				}
			}

            return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>
		/// Read the binary information from the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream containing the relevant binary information.</param>
		/// <exception cref="DhException">Thrown when the versionnumber read from the stream is not defined.</exception>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie != 1)
			{
				throw new LorsaLin.DhException("Versienummer bij lezen van DhGeBrep onjuist");
			}
			// Every count is checked against the bytes left before the array is allocated, so a
			// damaged count cannot cause a huge allocation.
			int aantal_vertices = LeesAantal(Bestand, sizeof(double));
			this.mVertices = new double [aantal_vertices];
			for(int i = 0; i < aantal_vertices; i++) 
			{
				mVertices[i] = Bestand.ReadDouble();
			}

			int aantal_indices = LeesAantal(Bestand, sizeof(int));
			this.mIndices = new int [aantal_indices];
			for (int i = 0; i < aantal_indices; i++) 
			{
				mIndices[i] = Bestand.ReadInt32();
			}

            base.Read(Bestand);
		}

		private static int LeesAantal(System.IO.BinaryReader Bestand, int elementGrootte)
		{
			int aantal = Bestand.ReadInt32();
			Stream stroom = Bestand.BaseStream;
			// The product is taken as long so large counts cannot overflow; e.g. 300,000,000
			// doubles need 2,400,000,000 bytes, beyond int.MaxValue. The check is skipped on
			// non-seekable streams.
			if (aantal < 0 || (stroom.CanSeek && (long)aantal * elementGrootte > stroom.Length - stroom.Position))
			{
				throw new LorsaLin.DhException("Aantal elementen bij lezen van DhGeBrep onjuist");
			}
			return aantal;
		}

		/// <summary>
		/// Write the binary information to the object's stream.
		/// </summary>
		/// <param name="Bestand">The stream to contain the relevant binary information.</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);

			// Each array is written as its count followed by its elements, matching LeesAantal and
			// the loops in Read.
			Bestand.Write(Vertices.Length);
			for (int i=0; i<Vertices.Length; i++)
			{
				Bestand.Write(mVertices[i]);
			}

			Bestand.Write(Indices.Length);
			for (int i=0; i<Indices.Length; i++)
			{
				Bestand.Write(Indices[i]);
			}

            base.Write(Bestand);
		}
		
		/// <summary>
		/// Copy the object by invoking its own copy constructor. This is a virtual copy constructor, which copies the object without knowledge of the specific type..
		/// </summary>
		/// <returns>Returns a reference to a copy of the object. The object has to be recast by the caller before it can be used.</returns>
		public override object Copy() 
		{
			return new DhGeBrep(this);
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

                info.AppendLine("Aantal vertices: " + mVertices.Length);
                // Steps by three per vertex and expects a length that is a multiple of three;
                // otherwise i + 2 runs past the end.
                for (int i = 0; i < mVertices.Length; i += 3)
                {
                    DhGePunt punt = new DhGePunt(mVertices[i], mVertices[i + 1], mVertices[i + 2]);
                    info.AppendLine(punt.BoomViewerInfo);
                }

                info.AppendLine("Aantal indices: " + mIndices.Length);
                for (int i = 0; i < mIndices.Length; i ++)
                {
                    info.Append(mIndices[i]); info.Append(' ');
                }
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
            // Returns a copy sharing the same arrays; vertices are not recalculated by the engine.
            DhGeBrep result = Copy() as DhGeBrep;
            return result;
        }

        /// <summary>
        /// Pushes the current concept and all of its properties to the RDF engine
        /// </summary>
        public override void Instantieer()
        {
            mInstanceId = EngineInstanceFactory.GetBoundaryRepresentation(mModelId);
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetVerticesProperty(mModelId), mVertices, mVertices.Length);
            // The engine takes indices as long, so they are widened into a new array.
            long[] indices = Array.ConvertAll<int, long>(mIndices, new Converter<int, long>(i => i));
            EngineWrapper.SetDataTypeProperty(mInstanceId, EngineProperty.GetIndicesProperty(mModelId), indices, indices.Length);

            UpdateTransformatieInRDFEngine();
        }

        #endregion
    }
}

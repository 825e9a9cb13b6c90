/*
 * Represents a concept whose engine instance comes from an already instantiated concept, either as
 * a reference instance or as a copied instance tree depending on a global setting. Alongside that
 * it keeps its own copy of the source concept, and comparison, serialization, parametrisation and
 * texture type are delegated to it. The engine instance exists as soon as the constructor
 * finishes, so Instantieer does nothing. Write emits the original's data, which the collection
 * pairs with the original's type name.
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
    public class DhGeRDFConceptCopy :
        DhGeRDFEngineConcept
    {
        /// <summary>
        /// Set only by the constructor taking a source; copies of copies are unwrapped, so this
        /// holds the underlying concept. It stays null after the parameterless constructor.
        /// </summary>
        private DhGeRDFEngineConcept mOrigineelConcept;
        public DhGeRDFConceptCopy()
            : base()
        {
        }

        public DhGeRDFConceptCopy(DhGeRDFEngineConcept Bron)
            : base()
        {
            // The source must already have an engine instance, since the copy is built from its
            // instance id.
            if (Bron.InstanceId == 0)
            {
                throw new Exception("Kopie van niet geinstanteerde instance mag niet.");
            }

            // Bij het kopieren het eerste opvragen van de boundingbox
            if (mBoundingBox == null)
            {
                mBoundingBox = Bron.BoundingBox;
            }

            // Het origineel moet een kopie worden zodat als de origineel
            // getransformeerd wordt deze node niet beinvloed wordt
            if (Bron is DhGeRDFConceptCopy)
            {
                mOrigineelConcept = (Bron as DhGeRDFConceptCopy).mOrigineelConcept.Copy() as DhGeRDFEngineConcept;
            }
            else
            {
                mOrigineelConcept = Bron.Copy() as DhGeRDFEngineConcept;
            }

            if (DhGeMassiefElement.RDFCopyConceptGebruiken)
            {
                mInstanceId = EngineInstanceFactory.GetCopy(mModelId);
                Int64 lProp = EngineProperty.GetInstanceReferenceProperty(mModelId);
                EngineWrapper.SetDataTypeProperty(mInstanceId, lProp, Bron.InstanceId, 1);
            }
            else
            {
                // Without the reference mode the source's instance tree is copied into this model.
                mInstanceId = EngineWrapper.CopyInstanceTree(Bron.InstanceId, mModelId);
            }
            Int64 lLength = 0;
            Int64 lHeight = 0;
            Int64 lWidth = 0;

            // geometrie van object berekenen
            EngineWrapper.CalculateInstance(mInstanceId, out lWidth, out lHeight, out lLength);
        }

        /// <summary>
        /// The transformation is set after the engine copy exists, so the geometry is calculated
        /// again with it.
        /// </summary>
        public DhGeRDFConceptCopy(DhGeRDFEngineConcept Bron, DhGeTransformatie transformatie)
            : this (Bron)
        {
            this.Transformatie = transformatie;
            Int64 lLength = 0;
            Int64 lHeight = 0;
            Int64 lWidth = 0;

            // geometrie van object berekenen
            EngineWrapper.CalculateInstance(this.InstanceId, out lWidth, out lHeight, out lLength);
        }

        public override String TypeNaam
        {
            get
            {
                return "RDF concept kopie";
            }
        }

        public DhGeRDFEngineConcept OrigineelConcept
        {
            get
            {
                return mOrigineelConcept;
            }
        }

        public override int TextureTypeIndienGlobaal
        {
            get
            {
                return this.mOrigineelConcept.TextureTypeIndienGlobaal;
            }
        }

        /// <summary>
        /// Comparisons that ask for this concept's comparison target, as the collection and the
        /// pyramid do, compare against the original.
        /// </summary>
        public override DhGeRDFEngineConcept GeometrieEqualsConcept
        {
            get
            {
                return this.mOrigineelConcept;
            }
        }

        #region Geometrie
        
        // Controleer of dit massief element inhoudelijk gelijk is aan het meegegeven object
        public override Boolean GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            return mOrigineelConcept.GeometrieEquals(GeometrieObject, Verschillen);
        }
        #endregion

        public override void Read(BinaryReader Bestand)
        {
            // Kopie wordt opgebouwd.
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Only the original's data is written; the matching Read is empty because the stored
            // data is read back as the original type.
            mOrigineelConcept.Write(Bestand);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeRDFConceptCopy");
            base.Dump();
        }

        public override Object Copy()
        {
            // The new copy references this copy's engine instance, while its own original is a
            // copy of this one's original.
            return new DhGeRDFConceptCopy(this);
        }

        #region IDhGeBoomViewer
        
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(base.BoomViewerInfo);
                return sb.ToString();
            }
        }

        #endregion
        
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            // Returns the parametrised original, not a new copy.
            return mOrigineelConcept.Parametriseer(Motor);
        }

        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return mOrigineelConcept.Parametriseer(Motor);
        }

        public override void Instantieer()
        {
            // copy is al geinstantieerd in constructor
        }

        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            // Pushes this copy's transformation to the engine and recalculates the geometry before
            // the original is optionally changed.
            this.UpdateTransformatieInRDFEngine();
            Int64 lLength = 0;
            Int64 lHeight = 0;
            Int64 lWidth = 0;
            EngineWrapper.CalculateInstance(this.InstanceId, out lWidth, out lHeight, out lLength);

            // Bij parameteriseren kan de transformatie van het kopie in copy mode naar het origineele concept tijdelijk
            // worden toegepast
            if (Parent == null)
            {
                mOrigineelConcept.Transformeer(Trans);
            }
        }
    }
}

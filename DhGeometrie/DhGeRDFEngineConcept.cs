/*
 * Wraps one geometric concept that can exist as an instance in the RDF engine, and keeps its local
 * transformation, connectors and a cached bounding box next to the engine ids. Subclasses build
 * the engine instance in Instantieer, which sets mInstanceId. UpdateTransformatieInRDFEngine then
 * wraps that instance in a transformation instance with a matrix when the transformation is not
 * standard, and from then on InstanceId returns the wrapper. After instantiation the Transformatie
 * setter keeps the engine matrix in step and drops the cached box, which BoundingBox rebuilds on
 * demand by calculating the instance. Dispose removes the engine instances this object created and
 * resets their ids to zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
    [ComVisible(false)]
    public abstract class DhGeRDFEngineConcept : DhGeObject, IDisposable
    {
        /// <summary>
        /// Id of the concept's own engine instance; zero means not instantiated, which
        /// IsGeïnstantieerd and Dispose both rely on.
        /// </summary>
        protected long mInstanceId;
        /// <summary>
        /// Transformation instance that wraps mInstanceId; it stays zero while the transformation
        /// is standard, and once set it is what InstanceId returns.
        /// </summary>
        private long mTransInstanceId;
        /// <summary>
        /// Matrix instance that holds the twelve transformation values; it is created together with
        /// mTransInstanceId and removed with it in Dispose.
        /// </summary>
        private long mMatrixId;
        /// <summary>
        /// Material and texture ids stored by ZetTextureInfo so that Dispose can remove them.
        /// </summary>
        private long mMaterialId;
        private long mTextureId;
        private DhGeTransformatie mTransformatie = new DhGeTransformatie();
        /// <summary>
        /// Because of ThreadStatic, the -1 initializer only takes effect on the thread that runs
        /// the static initialisation; other threads start at 0, which the getter's &lt;= 1 check
        /// also turns into 36.
        /// </summary>
        [ThreadStatic]
        private static int mSegmentatieDelen = -1;
        [ThreadStatic]
        private static double mSegmentatiePrecisie = -1.0;
        private List<DhGeConnectorElement> mConnectors = new List<DhGeConnectorElement>();
        /// <summary>
        /// Cached box, null until BoundingBox fills it; the Transformatie setter and ClearCurrency
        /// reset it to null.
        /// </summary>
        protected DhGeBoundingBox mBoundingBox;
        /// <summary>
        /// Engine model the instances are created in, taken from the active model when the object
        /// is constructed.
        /// </summary>
        protected long mModelId;

        protected DhGeRDFEngineConcept()
        {
            mModelId = RDFModelManager.ActiefModel;
        }

        /// <summary>
        /// Copies the transformation only when it is not standard, otherwise keeping the fresh
        /// default, and copies each connector. Engine ids are not carried over, so the copy starts
        /// uninstantiated and takes the currently active model rather than the source's model.
        /// </summary>
        public DhGeRDFEngineConcept(DhGeRDFEngineConcept Object)
        {
            if (!Object.Transformatie.IsStandaard)
            {
                Transformatie = (DhGeTransformatie)Object.Transformatie.Copy();
            }

            foreach (var conn in Object.Connectors)
            {
                mConnectors.Add(conn.Copy() as DhGeConnectorElement);
            }
            mModelId = RDFModelManager.ActiefModel;
        }

        protected DhGeRDFEngineConcept(DhGeTransformatie transformatie)
        {
            // Goes through the setter, but no instance exists yet, so this only stores the value
            // and clears the cached box.
            Transformatie = transformatie;
            mModelId = RDFModelManager.ActiefModel;
        }

        ~DhGeRDFEngineConcept()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns the id that stands for the placed geometry: the transformation wrapper when one
        /// exists, otherwise the bare instance. Bounding box, intersection and calculation calls
        /// all go through this id.
        /// </summary>
        public long InstanceId
        {
            get
            {
                if (mTransInstanceId == 0)
                {
                    return mInstanceId;
                }
                else
                {
                    return mTransInstanceId;
                }
            }
        }

        /// <summary>
        /// Always the untransformed instance, even when a transformation wrapper exists.
        /// </summary>
        public long OriginalInstanceId
        {
            get
            {
                return mInstanceId;
            }
        }

        /// <summary>
        /// Filled lazily: on first access it instantiates if needed, lets the engine calculate the
        /// instance (the three output ids are not used here), then reads the box back from the same
        /// id that InstanceId gives.
        /// </summary>
        public DhGeBoundingBox BoundingBox
        {
            get
            {
                if (mBoundingBox == null)
                {
                    if (!IsGeïnstantieerd)
                    {
                        Instantieer();
                    }
                    long vdid = 0, badid = 0, ovid = 0;
                    EngineWrapper.CalculateInstance(InstanceId, out vdid, out badid, out ovid);
                    UpdateBoundingBox();
                }
                return mBoundingBox;
            }
        }

        public DhGeTransformatie Transformatie
        {
            get
            {
                return mTransformatie;
            }
            set
            {
                mTransformatie = value;
                // Before instantiation the value is only stored; UpdateTransformatieInRDFEngine
                // pushes it to the engine once an instance exists.
                if (IsGeïnstantieerd)
                {
                    // We hebben een geïnstantieerd object.
                    UpdateTransformatieInRDFEngine();
                }
                // The box depends on the transformation, so it is dropped whether or not an
                // instance exists.
                mBoundingBox = null;
            }
        }

        public override string TypeNaam
        {
            get
            {
                return "RDF engine concept";
            }
        }

        public bool IsGeïnstantieerd
        {
            get
            {
                return (mInstanceId != 0);
            }
        }

        public List<DhGeConnectorElement> Connectors
        {
            get
            {
                return mConnectors;
            }
            set
            {
                mConnectors = value;
            }
        }

        /// <summary>
        /// Per-thread default segment count. Unset (-1), 0, 1 or any negative value all read as 36
        /// and are stored back. For example, after setting 1 the getter returns 36, while 48 is
        /// returned unchanged.
        /// </summary>
        public static int SegmentatieDelen
        {
            get
            {
                if (mSegmentatieDelen == -1)
                {
                    mSegmentatieDelen = 36;
                }
                if (mSegmentatieDelen <= 1)
                {
                    mSegmentatieDelen = 36;
                }
                return mSegmentatieDelen;
            }
            set
            {
                mSegmentatieDelen = value;
            }
        }

        /// <summary>
        /// The -1 sentinel maps to 0.0, and the ThreadStatic default on other threads is already
        /// 0.0, so every thread reads 0.0 until it sets a value.
        /// </summary>
        public static double SegmentatiePrecisie
        {
            get
            {
                if (mSegmentatiePrecisie == -1)
                {
                    mSegmentatiePrecisie = 0.0;
                }
                return mSegmentatiePrecisie;
            }
            set
            {
                mSegmentatiePrecisie = value;
            }
        }

        /// <summary>Het onderliggende RDFEngine model.</summary>
        public virtual long ModelId
        {
            get
            {
                return mModelId;
            }
            // Once a concept has an engine instance it stays in its model: setting the same model
            // is allowed, but a different model throws.
            set
            {
                if (InstanceId != 0 && value != mModelId)
                {
                    throw new Exception("Een berekend concept kan niet van RDF model veranderen.");
                }
                mModelId = value;
            }
        }

        /// <summary>
        /// Takes the local z axis (column 2 of the transformation) and returns 0 when it lies
        /// within 45 degrees of the global Z axis, otherwise 2. For example, an axis tilted 30
        /// degrees gives 0 and a horizontal axis (90 degrees) gives 2.
        /// </summary>
        public virtual int TextureTypeIndienGlobaal
        {
            get
            {
                DhGeRichting zas = new DhGeRichting(Transformatie.GeefKolommen()[2]);
                if (Math.Abs(zas.Hoek(DhGeRichting.ZAs())) < Math.PI / 4)
                {
                    return 0;
                }
                else
                {
                    return 2;
                }
            }
        }

        /// <summary>
        /// Concept used as the comparison partner in GeometrieEquals; subclasses can override it to
        /// return a different concept to compare against.
        /// </summary>
        public virtual DhGeRDFEngineConcept GeometrieEqualsConcept
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Each difference is passed to DoVerschilGevondenFunctie, and its result decides whether
        /// comparing goes on; a false result ends the comparison with false. A partner that is not
        /// a concept returns that result directly.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            // The other side is compared through its GeometrieEqualsConcept, so an override there
            // can make it delegate to another concept.
            DhGeRDFEngineConcept jctie = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            if (!mTransformatie.GeometrieEquals(jctie.mTransformatie, Verschillen))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Transformatie", this), Verschillen))
                {
                    return false;
                }
            }

            // When the counts differ and comparing continues, the loop compares only the
            // connectors present in both lists.
            if ((mConnectors.Count != jctie.mConnectors.Count) && !DoVerschilGevondenFunctie(new DhResultaat("Aantal connectors", this), Verschillen))
            {
                return false;
            }
            for (int i = 0; i < Math.Min(mConnectors.Count, jctie.mConnectors.Count); i++)
            {
                if (!mConnectors[i].GeometrieEquals(jctie.mConnectors[i], Verschillen))
                {
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Connector " + (i + 1), this), Verschillen))
                    {
                        return false;
                    }
                }
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Drops the cached bounding box. With callParent true it first walks up the parent chain
        /// doing the same, so enclosing concepts rebuild their boxes too.
        /// </summary>
        public virtual void ClearCurrency(bool callParent)
        {
            if (callParent && Parent != null)
            {
                (Parent as DhGeRDFEngineConcept).ClearCurrency(callParent);
            }

            mBoundingBox = null;
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Format 5 writes the transformation, the connector count, then each connector; Read
            // must handle this order.
            int version = 5;
            Bestand.Write(version);
            mTransformatie.Write(Bestand);
            Bestand.Write(mConnectors.Count);
            foreach (DhGeConnectorElement conn in mConnectors)
            {
                conn.Write(Bestand);
            }
        }

        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 to 5 are accepted. Version 1 holds only the transformation. Versions 2 to
            // 4 also hold a 16-byte Guid, and versions 3 to 4 a DhGeAfbeeldInfo; both are read
            // only to move past them in the stream. Connectors are present from version 4 on.
            int version = Bestand.ReadInt32();
            if (version < 1 || version > 5)
            {
                throw new DhException("Versienummer bij lezen van DhGeRDFEngineConcept onjuist");
            }
            if (version >= 1)
            {
                mTransformatie.Read(Bestand);
            }
            if (version >= 2 && version <= 4)
            {
                Guid id = new Guid(Bestand.ReadBytes(16));
            }
            if (version >= 3 && version <= 4)
            {
                DhGeAfbeeldInfo AfbeeldInfo = new DhGeAfbeeldInfo();
                AfbeeldInfo.Read(Bestand);
            }
            if (version >= 4)
            {
                int cnt = Bestand.ReadInt32();
                for (int i = 0; i < cnt; i++)
                {
                    DhGeConnectorElement conn = new DhGeConnectorElement();
                    conn.Read(Bestand);
                    // Connectors that are read are appended to the existing list.
                    mConnectors.Add(conn);
                }
            }
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeRDFEngineConcept");
            Console.WriteLine("InstanceId: " + mInstanceId);
            Console.Write("Transformatie: ");
            if (mTransformatie == null)
            {
                Console.WriteLine("geen");
            }
            else
            {
                mTransformatie.Dump();
            }

            Console.WriteLine("Connectors: ");
            if (Connectors.Count == 0)
            {
                Console.Write("Geen");
            }
            else
            {
                foreach (DhGeConnectorElement conn in mConnectors)
                {
                    conn.Dump();
                }
            }
            base.Dump();
        }

        public void Dispose()
        {
            // Passes false, so the parent chain is left alone; the finalizer also passes false.
            Dispose(false);
        }

        /// <summary>
        /// With callParent true the parent is disposed first. Only an instantiated concept removes
        /// anything: the transformation and matrix instances when present, then the base instance,
        /// then material and texture. Each id is reset to zero, so a second call finds nothing to
        /// remove.
        /// </summary>
        public virtual void Dispose(bool callParent)
        {
            // After an explicit Dispose, the finalizer no longer runs for this object.
            GC.SuppressFinalize(this);

            if (Parent != null & callParent)
            {
                (Parent as DhGeRDFEngineConcept).Dispose(true);
            }

            if (IsGeïnstantieerd)
            {
                if (mTransInstanceId != 0)
                {
                    EngineWrapper.RemoveInstance(mTransInstanceId);
                }
                if (mMatrixId != 0)
                {
                    EngineWrapper.RemoveInstance(mMatrixId);
                }
                EngineWrapper.RemoveInstance(mInstanceId);
                mTransInstanceId = 0;
                mMatrixId = 0;
                mInstanceId = 0;

                if (mMaterialId != 0)
                {
                    EngineWrapper.RemoveInstance(mMaterialId);
                    mMaterialId = 0;
                }
                if (mTextureId != 0)
                {
                    EngineWrapper.RemoveInstance(mTextureId);
                    mTextureId = 0;
                }
            }
        }

        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("Instance id: ");
                sb.Append(mInstanceId);
                sb.Append("; Transformation instance id: ");
                sb.Append(mTransInstanceId);
                sb.AppendLine();
                sb.Append("Transformatie: ");
                sb.Append(mTransformatie.BoomViewerInfo);
                sb.AppendLine();

                sb.Append("Connectors: ");
                if (mConnectors.Count == 0)
                    sb.AppendLine("Geen");
                else
                {
                    foreach (DhGeConnectorElement conn in mConnectors)
                        sb.AppendLine(conn.BoomViewerInfo);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Both Parametriseer overloads throw in the base class, so each concrete concept must
        /// override them.
        /// </summary>
        public virtual DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            throw new DhException("Override van methode vergeten");
        }

        public virtual DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            throw new DhException("Override van methode vergeten");
        }

        /// <summary>
        /// Builds the local-to-global transformation. It starts from a copy of this transformation
        /// and multiplies on the right by each ancestor's transformation in turn; for child C under
        /// parent P under root R the result is C * P * R.
        /// </summary>
        public DhGeTransformatie GeefTransformatieNaarGlobaal()
        {
            DhGeTransformatie trans = Transformatie.Copy() as DhGeTransformatie;
            DhGeRDFEngineConcept ParentObject = this;
            while (ParentObject.Parent != null)
            {
                ParentObject = ParentObject.Parent as DhGeRDFEngineConcept;
                trans = trans * ParentObject.Transformatie;
            }
            return trans;
        }

        /// <summary>
        /// Overrides must create the engine instance and set mInstanceId before calling
        /// UpdateTransformatieInRDFEngine.
        /// </summary>
        public virtual void Instantieer()
        {
            throw new DhException("Override van methode vergeten");
        }

        /// <summary>
        /// Post-multiplies and assigns through the setter, so an instantiated concept gets its
        /// engine matrix updated and its box cache cleared.
        /// </summary>
        public virtual void Transformeer(DhGeTransformatie Trans)
        {
            Transformatie = Transformatie * Trans;
        }

        public virtual void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            // Geen verwerking standaardgewijs; kan overschreven worden om dit wel te doen.
        }

        /// <summary>
        /// Uses the effective InstanceId of both concepts, so any transformation wrappers take part
        /// in the test.
        /// </summary>
        public long HeeftIntersectie(DhGeRDFEngineConcept concept)
        {
            return EngineWrapper.Intersect(InstanceId, concept.InstanceId);
        }

        /// <summary>
        /// Links the material to the base instance rather than to the transformation wrapper, and
        /// stores both ids so that Dispose removes them later.
        /// </summary>
        public void ZetTextureInfo(long MaterialId, long TextureId)
        {
            mMaterialId = MaterialId;
            mTextureId = TextureId;
            EngineWrapper.SetObjectTypeProperty(mInstanceId, EngineProperty.GetMaterialProperty(mModelId), MaterialId, 1);
            EngineWrapper.InstanceCopyCreated(MaterialId);
            EngineWrapper.InstanceCopyCreated(TextureId);
        }

        /// <summary>
        /// Reads from the same id InstanceId would return; the engine arrays are indexed 0 to 2 for
        /// x, y and z.
        /// </summary>
        private void UpdateBoundingBox()
        {
            double[] bmin, bmax;
            if (mTransInstanceId == 0)
            {
                EngineWrapper.GetBoundingBox(mInstanceId, out bmin, out bmax);
            }
            else
            {
                EngineWrapper.GetBoundingBox(mTransInstanceId, out bmin, out bmax);
            }

            mBoundingBox = new DhGeBoundingBox(new DhGePunt(bmin[0], bmin[1], bmin[2]), new DhGePunt(bmax[0], bmax[1], bmax[2]));
        }

        /// <summary>
        /// Does nothing for a standard transformation. Otherwise the first call creates the
        /// transformation instance, points it at mInstanceId and attaches a new matrix instance;
        /// later calls reuse both and only rewrite the values. Because it links to mInstanceId,
        /// call it after the instance exists, as DhGeSphere.Instantieer does.
        /// </summary>
        protected void UpdateTransformatieInRDFEngine()
        {
            if (!mTransformatie.IsStandaard)
            {
                //Transformatie is niet standaard.
                if (mTransInstanceId == 0)
                {
                    //Transformatie moet toegevoegd worden.
                    mTransInstanceId = EngineInstanceFactory.GetTransformation(mModelId);
                    EngineWrapper.SetObjectTypeProperty(mTransInstanceId, EngineProperty.GetObjectProperty(mModelId), mInstanceId, 1);
                    mMatrixId = EngineInstanceFactory.GetMatrix(mModelId);
                    EngineWrapper.SetObjectTypeProperty(mTransInstanceId, EngineProperty.GetMatrixProperty(mModelId), mMatrixId, 1);
                }

                // Matrix property _RC receives GeefVeld(C-1, R-1); for example, _12 gets
                // GeefVeld(1, 0) and _41 gets GeefVeld(0, 3). Rows 1 to 3 carry the axis columns,
                // and row 4 carries column 3, which other code reads as the translation through
                // GeefKolommen()[3].
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get11Property(mModelId), mTransformatie.GeefVeld(0, 0), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get12Property(mModelId), mTransformatie.GeefVeld(1, 0), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get13Property(mModelId), mTransformatie.GeefVeld(2, 0), 1);

                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get21Property(mModelId), mTransformatie.GeefVeld(0, 1), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get22Property(mModelId), mTransformatie.GeefVeld(1, 1), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get23Property(mModelId), mTransformatie.GeefVeld(2, 1), 1);

                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get31Property(mModelId), mTransformatie.GeefVeld(0, 2), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get32Property(mModelId), mTransformatie.GeefVeld(1, 2), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get33Property(mModelId), mTransformatie.GeefVeld(2, 2), 1);

                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get41Property(mModelId), mTransformatie.GeefVeld(0, 3), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get42Property(mModelId), mTransformatie.GeefVeld(1, 3), 1);
                EngineWrapper.SetDataTypeProperty(mMatrixId, EngineProperty.Get43Property(mModelId), mTransformatie.GeefVeld(2, 3), 1);
            }
        }
    }
}

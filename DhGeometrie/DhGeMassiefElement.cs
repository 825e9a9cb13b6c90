/*
 * Wraps a solid whose geometry is a tree of engine concepts: collections, boolean and clipping
 * operations, linear repetitions and extruded polygons. It turns that tree into a drawing element
 * with copying, versioned binary storage and difference reporting. Through the RDFEngine wrapper
 * it also yields triangle buffers, conceptual-face polygons, surfaces, volume and extrusion data.
 * The engine-backed buffer requests first call LaatEngineRekenen, which instantiates the shape and
 * writes vertex and index counts into fields that the caller then uses to size its arrays. The
 * overloads that change the model's output format do so under one static lock. A string key/value
 * map, Info, travels with the element through copying, comparison and storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// A solid element whose geometry is held in mVorm. mModelId names the engine model its
    /// instances belong to: it is taken from the active model at construction, and an already
    /// instantiated shape assigned through Vorm moves the element into that shape's model.
    /// </summary>
    [ComVisible(false)]
    public class DhGeMassiefElement : DhGeElement
    {
        /// <summary>
        /// Vertex and index counts written by LaatEngineRekenen. Each buffer overload multiplies
        /// the vertex count by the number of values per vertex for the format it set, so these must
        /// come from the calculation made just before it, under that same format.
        /// </summary>
        private long mVertexBufferSize = 0;
        private long mIndexBufferSize = 0;
        private long mTransformationBufferSize = 0;

        /// <summary>
        /// The current shape. OrigineleVorm is the source shape kept beside it when mVorm is a
        /// DhGeRDFConceptCopy, and the Vorm setter clears it.
        /// </summary>
        private DhGeRDFEngineConcept mVorm = null;
        private DhGeRDFEngineConcept mOrigineleVorm = null;
        /// <summary>
        /// Static, so format changes and buffer reads are serialised across all elements, not per
        /// instance.
        /// </summary>
        private static object lockObject = new Object();
        private DhStringMappings mInfo;
        private long mModelId = 0;
        /// <summary>
        /// When true, copying an already instantiated element wraps the source shape in a
        /// DhGeRDFConceptCopy instead of deep-copying it.
        /// </summary>
        public static bool RDFCopyGebruiken = true;
        public static bool RDFCopyConceptGebruiken = true;

        public DhGeMassiefElement() : base()
        {
            this.AfbeeldenIn2D = false;
            mInfo = null;
            this.mModelId = RDFEngine.RDFModelManager.ActiefModel;
        }

        /// <summary>
        /// With vormloos true no shape is copied and mVorm stays null, so the caller must assign
        /// Vorm before anything reads it. Otherwise, an instantiated source with RDFCopyGebruiken
        /// set gets a DhGeRDFConceptCopy over its current shape. It also gets a copy of an original
        /// shape: the source's own original when the source is itself a copy, else the source's
        /// current shape. Any other source shape is deep-copied and moved into this element's
        /// model. Info is copied, not shared.
        /// </summary>
        public DhGeMassiefElement(DhGeMassiefElement elementToCopy, bool vormloos = false) : base(elementToCopy)
        {
            this.mModelId = RDFEngine.RDFModelManager.ActiefModel;
            if (!vormloos)
            {
                if (elementToCopy.IsGeïnstantieerd && RDFCopyGebruiken)
                {
                    if (elementToCopy.Vorm is DhGeRDFConceptCopy)
                    {
                        this.mVorm = new DhGeRDFConceptCopy(elementToCopy.Vorm);
                        mOrigineleVorm = (DhGeRDFEngineConcept)elementToCopy.OrigineleVorm.Copy();
                    }
                    else
                    {
                        mOrigineleVorm = (DhGeRDFEngineConcept)elementToCopy.Vorm.Copy();
                        this.mVorm = new DhGeRDFConceptCopy(elementToCopy.Vorm);
                    }
                }
                else
                {
                    this.mVorm = (DhGeRDFEngineConcept)elementToCopy.Vorm.Copy();
                    // ModelId reads mModelId, which was set to the active model at the top of this
                    // constructor.
                    this.mVorm.ModelId = ModelId;
                }
            }

            this.AfbeeldenIn2D = false;
            mInfo = null;
            if (elementToCopy.Info != null)
                mInfo = (elementToCopy.Info.Copy() as DhStringMappings);
        }

        public DhGeMassiefElement(DhGeSchaalSet ISchaalSet) : base(ISchaalSet)
        {
            this.AfbeeldenIn2D = false;
            mInfo = null;
            this.mModelId = RDFEngine.RDFModelManager.ActiefModel;
        }

        /// <summary>
        /// Info is copied only when the source is a DhGeMassiefElement. This constructor never sets
        /// the shape, so Vorm must be assigned afterwards, as Parametriseer does.
        /// </summary>
        public DhGeMassiefElement(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
        {
            this.AfbeeldenIn2D = false;
            mInfo = null;
            if (Element is DhGeMassiefElement && (Element as DhGeMassiefElement).Info != null)
            {
                mInfo = ((Element as DhGeMassiefElement).Info.Copy() as DhStringMappings);
            }
            this.mModelId = RDFEngine.RDFModelManager.ActiefModel;
        }

        public override string TypeNaam
        {
            get { return "Massief element"; }
        }

        public DhGeRDFEngineConcept Vorm
        {
            get { return this.mVorm; }
            // A shape that is not a DhGePrimitivesCollection is wrapped in a new one, so anything
            // assigned here is a collection at the top. A shape not yet in the engine (InstanceId
            // 0) is moved to this element's model; an instantiated one pulls the element into its
            // model instead. The cached bounding box and the original shape are dropped because
            // they belonged to the previous shape.
            set
            {
                if (!(value is DhGePrimitivesCollection))
                {
                    DhGeRDFEngineConcept nieuweVorm = new DhGePrimitivesCollection();
                    (nieuweVorm as DhGePrimitivesCollection).Add(value, true);
                    value = nieuweVorm;
                }
                this.mVorm = value;
                if (mVorm.InstanceId == 0)
                    mVorm.ModelId = mModelId;
                else
                    mModelId = mVorm.ModelId;
                BoundingBox = null;
                mOrigineleVorm = null;
            }
        }

        public override DhGeBoundingBox BoundingBox
        {
            get
            {
                // Computed from the shape on the first request and cached in the base; the Vorm
                // setter resets it to null so the next read recomputes it.
                if (base.BoundingBox == null) BoundingBox = mVorm.BoundingBox;
                return base.BoundingBox;
            }
        }

        public override bool KanAfbeeldstijlDefinitieGebruiken
        {
            get { return true; }
        }
        public bool IsGeïnstantieerd
        {
            get { return mVorm.IsGeïnstantieerd; }
        }

        public DhStringMappings Info
        {
            get { return mInfo; }
        }

        public long ModelId
        {
            get { return mModelId; }
        }

        public DhGeRDFEngineConcept OrigineleVorm
        {
            get
            {
                return mOrigineleVorm;
            }
        }

        public override void ClearCurrency()
        {
            base.ClearCurrency();
        }

        public override Object Copy()
        {
            DhGeMassiefElement Booglijn = new DhGeMassiefElement(this);
            return Booglijn;
        }

        /// <summary>
        /// Differences are reported through DoVerschilGevondenFunctie. When it returns false, the
        /// comparison stops at once with false; otherwise later checks still run, so more
        /// differences can be collected. The original shape is compared only when this element's
        /// shape is a DhGeRDFConceptCopy.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeMassiefElement))
            {
                // A different element type reports one difference and returns the callback's
                // answer without running any further checks.
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }
            DhGeMassiefElement OndersteObject = GeometrieObject as DhGeMassiefElement;

            if (!mVorm.GeometrieEquals(OndersteObject.mVorm, Verschillen))
            {
                if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Vorm", this), Verschillen))
                    return false;
            }

            if (mVorm is DhGeRDFConceptCopy)
            {
                // When either original is null they count as equal only if both are null; the same
                // rule is applied to Info below.
                if (mOrigineleVorm == null || OndersteObject.mOrigineleVorm == null)
                {
                    if (mOrigineleVorm != OndersteObject.mOrigineleVorm)
                    {
                        if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Originele vorm", this), Verschillen))
                            return false;
                    }
                }
                else if (!mOrigineleVorm.GeometrieEquals(OndersteObject.mOrigineleVorm, Verschillen))
                {
                    if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Originele vorm", this), Verschillen))
                        return false;
                }
            }

            if (mInfo == null || OndersteObject.mInfo == null)
            {
                if (mInfo != OndersteObject.mInfo)
                {
                    if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Info", this), Verschillen))
                        return false;
                }
            }
            else
            {
                // Entries are matched by key rather than position, so the same pairs in another
                // order compare equal. A key that is missing on the other side reads as an empty
                // string through GeefInfo.
                if (mInfo.Count != OndersteObject.mInfo.Count)
                    return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Info aantal", this), Verschillen);
                else
                {
                    for (int i = 0; i < mInfo.Count; i++)
                    {
                        string value = OndersteObject.GeefInfo(mInfo[i].Bron);
                        if (mInfo[i].Doel != value)
                        {
                            if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Info " + mInfo[i].Bron + " is verschillend", this), Verschillen))
                                return false;
                        }
                    }
                }
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Layout version 4 writes the shape's full type name and data, a flag with the optional
        /// Info map, and then the base element. The original shape is written in place of the
        /// current one when present, so a DhGeRDFConceptCopy wrapper never reaches the stream and
        /// reading gives back a plain shape.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int VersieNummer = 4;
            Bestand.Write(VersieNummer);
            if (mOrigineleVorm != null)
            {
                Bestand.Write(mOrigineleVorm.GetType().FullName);
                mOrigineleVorm.Write(Bestand);
            }
            else
            {
                Bestand.Write(mVorm.GetType().FullName);
                mVorm.Write(Bestand);
            }
            bool bInfo = mInfo != null;
            Bestand.Write(bInfo);
            if (bInfo)
                mInfo.Write(Bestand);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 to 4 are accepted. Every version starts with a type name and shape.
            // Versions 2 and 3 follow it with a 16-byte style Guid, and versions 3 and 4 with the
            // Info flag and map; version 1 leaves Info as it was. OrigineleVorm is not touched
            // here.
            int VersieNummer = Bestand.ReadInt32();
            if (VersieNummer < 1 || VersieNummer > 4)
            {
                throw new DhException("Versienummer bij lezen van DhGeMassiefElement onjuist");
            }
            if (VersieNummer >= 1)
            {
                String className = Bestand.ReadString();
                // The full type name written by Write is passed to CreateInstance to build an
                // object of that type; anything that is not an engine concept is rejected below.
                DhGeObject ConceptObject = DhGeObject.CreateInstance(className);
                if (typeof(DhGeRDFEngineConcept).IsAssignableFrom(ConceptObject.GetType()))
                {
                    mVorm = (DhGeRDFEngineConcept)ConceptObject;
                    mVorm.Read(Bestand);
                    // Wraps the shape in a collection the same way the Vorm setter does, so stored
                    // shapes read back with a collection at the top.
                    if (!(mVorm is DhGePrimitivesCollection))
                    {
                        DhGeRDFEngineConcept tijdelijkeVorm = mVorm;
                        mVorm = new DhGePrimitivesCollection();
                        (mVorm as DhGePrimitivesCollection).Add(tijdelijkeVorm, true);
                    }
                    // The read shape is placed in this element's model regardless of where it was
                    // saved from.
                    mVorm.ModelId = mModelId;
                }
                else
                {
                    throw new Exception("Onverwacht objecttype bij lezen DhGeMassiefElement");
                }
            }
            if (VersieNummer >= 2 && VersieNummer <= 3)
            {
                // Only versions 2 and 3 carry the style id here, as the raw 16 bytes of a Guid.
                Byte[] BufferTemp = Bestand.ReadBytes(16);
                this.StijlObjectId = new Guid(BufferTemp);
            }
            if (VersieNummer >= 3)
            {
                bool bInfo = Bestand.ReadBoolean();
                if (bInfo)
                {
                    mInfo = new DhStringMappings();
                    mInfo.Read(Bestand);
                }
                else
                    mInfo = null;
            }

            base.Read(Bestand);
        }

        public override void Dump()
        {
            Console.WriteLine("Object: DhGeMassiefElement");
            Console.WriteLine("Model id: " + mModelId.ToString());
            Console.Write("Vormen: ");
            mVorm.Dump();
            Console.Write("Info: ");
            if (mInfo == null)
            {
                Console.WriteLine("Geen");
            }
            else
            {
                mInfo.Dump();
            }
            base.Dump();
        }

        public static string BoomViewerNaamKey { get => "BoomViewerNaam"; }

        /// <summary>
        /// The Info entry under BoomViewerNaamKey is used as a prefix. For example, "Wand" gives
        /// "Wand: Massief element", and a missing or empty entry gives just "Massief element".
        /// </summary>
        public override string BoomViewerNaam
        {
            get
            {
                var element = GeefInfo(BoomViewerNaamKey);
                return element + (!String.IsNullOrEmpty(element) ? ": " : "") + TypeNaam;
            }
        }

        /// <summary>
        /// The tree viewer shows the shape's own children directly under this element.
        /// </summary>
        public override List<IDhGeBoomViewer> BoomViewerTakken { get => mVorm.BoomViewerTakken; }

        public override string BoomViewerInfo
        {
            get
            {
                var result = new System.Text.StringBuilder();
                result.AppendLine("Model id: " + mModelId.ToString());
                result.Append(mVorm.BoomViewerNaam);
                result.Append(": ");
                result.Append(mVorm.BoomViewerInfo);
                result.Append("Info: ");
                if (mInfo != null)
                {
                    result.AppendLine();
                    for (int i = 0; i < mInfo.Count; i++)
                    {
                        result.Append(mInfo[i].Bron + ": " + mInfo[i].Doel);
                        result.AppendLine();
                    }
                }
                else
                {
                    result.AppendLine("Geen");
                }
                result.Append(base.BoomViewerInfo);

                return result.ToString();
            }
        }

        /// <summary>
        /// Builds a copy with the same display info and gives it the parametrised shape through the
        /// Vorm setter, which wraps it in a collection and leaves the copy without an original
        /// shape.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            return new DhGeMassiefElement(this, this.AfbeeldInfo) { Vorm = mVorm.Parametriseer(Motor) };
        }
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            return new DhGeMassiefElement(this, this.AfbeeldInfo) { Vorm = mVorm.Parametriseer(Motor) };
        }

        /// <summary>
        /// The original shape is transformed as well, so it stays aligned with the current shape
        /// that Write and the extrusion methods fall back to. Currency is cleared on the element
        /// and on the shape afterwards, so cached data is rebuilt.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            mVorm.Transformeer(Trans);
            mVorm.VerwerkTransformatie(Trans);
            if (mOrigineleVorm != null)
            {
                mOrigineleVorm.Transformeer(Trans);
            }
            ClearCurrency();
            mVorm.ClearCurrency(true);
        }

        /// <summary>
        /// Maps each positive conceptual face id, once, to this element's StijlObjectId, so every
        /// face carries the same style. Zero slots, for vertices no face claimed, are skipped. A
        /// DhGeBrep shape has no face ids and gets an empty table.
        /// </summary>
        public void GeefVertices(out Byte[] verticesAndNormals, out int[] indices, out long[] conceptualFaceIds, out Hashtable stijlObjectIdBijConceptualFaceId)
        {
            GeefVertices(out verticesAndNormals, out indices, out conceptualFaceIds);
            if (mVorm is DhGeBrep)
            {
                stijlObjectIdBijConceptualFaceId = new Hashtable();
            }
            else
            {
                stijlObjectIdBijConceptualFaceId = new Hashtable();
                for (int i = 0; i < conceptualFaceIds.Length; i++)
                {
                    if (conceptualFaceIds[i] > 0 && !stijlObjectIdBijConceptualFaceId.ContainsKey(conceptualFaceIds[i]))
                    {
                        RDFEngine.EngineWrapper.GetConceptualFaceOrigin(conceptualFaceIds[i], 0);
                        stijlObjectIdBijConceptualFaceId.Add(conceptualFaceIds[i], this.StijlObjectId);
                    }
                }
            }
        }
        /// <summary>
        /// conceptualFaceIds has one slot per vertex. For each conceptual face the engine returns
        /// an offset into the index buffer and a count; the count*3 indices from that offset are
        /// read, and each vertex they name is tagged with the face id. A vertex shared by two faces
        /// keeps the later face's id. A DhGeBrep shape gets an empty array.
        /// </summary>
        public void GeefVertices(out Byte[] verticesAndNormals, out int[] indices, out long[] conceptualFaceIds)
        {
            GeefVertices(out verticesAndNormals, out indices);
            if (mVorm is DhGeBrep)
            {
                conceptualFaceIds = new long[0];
            }
            else
            {
                long conceptualFaceCnt = RDFEngine.EngineWrapper.GetConceptualFaceCnt(mVorm.InstanceId);
                conceptualFaceIds = new long[mVertexBufferSize];
                for (int i = 0; i < conceptualFaceCnt; i++)
                {
                    long offset = 0;
                    long count = 0;
                    long conceptualFaceId = RDFEngine.EngineWrapper.GetConceptualFace(mVorm.InstanceId, i, ref offset, ref count);
                    // Example: offset 6 and count 2 tag the vertices named by indices[6] through
                    // indices[11].
                    for (int j = 0; j < count * 3; j++)
                    {
                        conceptualFaceIds[indices[offset + j]] = conceptualFaceId;
                    }
                }
            }
        }
        /// <summary>
        /// A DhGeBrep shape hands out copies of its stored vertex and index arrays. Any other shape
        /// is calculated by the engine with the model's current format, and the byte buffer is
        /// sized as 6 four-byte values per vertex. For example, 100 vertices give 2400 bytes.
        /// </summary>
        public void GeefVertices(out Byte[] verticesAndNormals, out int[] indices)
        {
            if (mVorm is DhGeBrep)
            {
                verticesAndNormals = new byte[((DhGeBrep)mVorm).Vertices.Length];
                Array.Copy(((DhGeBrep)mVorm).Vertices, verticesAndNormals, verticesAndNormals.Length);
                indices = new int[((DhGeBrep)mVorm).Indices.Length];
                Array.Copy(((DhGeBrep)mVorm).Indices, indices, indices.Length);
            }
            else
            {
                LaatEngineRekenen();
                verticesAndNormals = new Byte[mVertexBufferSize * 6 * 4];
                indices = new int[mIndexBufferSize];
                RDFEngine.EngineWrapper.UpdateInstanceVertexBuffer(mVorm.InstanceId, ref verticesAndNormals);
                RDFEngine.EngineWrapper.UpdateInstanceIndexBuffer(mVorm.InstanceId, ref indices);
            }
        }
        /// <summary>
        /// Same as the byte overload with the style table: every positive face id maps once to this
        /// element's StijlObjectId, and a DhGeBrep shape gets an empty table.
        /// </summary>
        public void GeefVertices(out float[] verticesAndNormals, out int[] indices, out long[] conceptualFaceIds, out Hashtable stijlObjectIdBijConceptualFaceId)
        {
            GeefVertices(out verticesAndNormals, out indices, out conceptualFaceIds);
            if (mVorm is DhGeBrep)
            {
                stijlObjectIdBijConceptualFaceId = new Hashtable();
            }
            else
            {
                stijlObjectIdBijConceptualFaceId = new Hashtable();
                for (int i = 0; i < conceptualFaceIds.Length; i++)
                {
                    if (conceptualFaceIds[i] > 0 && !stijlObjectIdBijConceptualFaceId.ContainsKey(conceptualFaceIds[i]))
                    {
                        RDFEngine.EngineWrapper.GetConceptualFaceOrigin(conceptualFaceIds[i], 0);
                        stijlObjectIdBijConceptualFaceId.Add(conceptualFaceIds[i], this.StijlObjectId);
                    }
                }
            }
        }
        /// <summary>
        /// Tags each vertex with its conceptual face id as in the byte overload, but reads the
        /// float buffer; a DhGeBrep shape gets an empty array.
        /// </summary>
        public void GeefVertices(out float[] verticesAndNormals, out int[] indices, out long[] conceptualFaceIds)
        {
            GeefVertices(out verticesAndNormals, out indices);
            if (mVorm is DhGeBrep)
            {
                conceptualFaceIds = new long[0];
            }
            else
            {
                long conceptualFaceCnt = RDFEngine.EngineWrapper.GetConceptualFaceCnt(mVorm.InstanceId);
                conceptualFaceIds = new long[mVertexBufferSize];
                for (int i = 0; i < conceptualFaceCnt; i++)
                {
                    long offset = 0;
                    long count = 0;
                    long conceptualFaceId = RDFEngine.EngineWrapper.GetConceptualFace(mVorm.InstanceId, i, ref offset, ref count);
                    for (int j = 0; j < count * 3; j++)
                    {
                        conceptualFaceIds[indices[offset + j]] = conceptualFaceId;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the model's output to positions with normals as floats, calculates, and copies 6
        /// floats per vertex. All of this runs under the static lock, so another element cannot
        /// change the model format between the calculation and the copy.
        /// </summary>
        public void GeefVertices(out float[] verticesAndNormals, out int[] indices)
        {
            lock (lockObject)
            {
                RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT);
                LaatEngineRekenen();
                verticesAndNormals = new float[mVertexBufferSize * 6];
                indices = new int[mIndexBufferSize];
                RDFEngine.EngineWrapper.UpdateInstanceVertexBuffer(mVorm.InstanceId, ref verticesAndNormals);
                RDFEngine.EngineWrapper.UpdateInstanceIndexBuffer(mVorm.InstanceId, ref indices);
            }
        }

        /// <summary>
        /// Gives the shape texture coordinates from the offset, scale and rotation passed in. A
        /// texture and a material instance are created in the model, passed to every leaf of the
        /// shape tree by ZetTextureInfo, and removed again before the buffers are read. Without an
        /// origin the texture type is 1 and the stored origin is a zero vector; with one, the type
        /// is 8 and the point's x, y and z are stored.
        /// </summary>
        public void GeefVertices(out float[] verticesAndNormals, out int[] indices,double xOffset, double yOffset, double xSchaal, double ySchaal, double hoekX, bool metTangenten, DhGePunt oorsprong = null)
        {
            long mTexture = RDFEngine.EngineInstanceFactory.GetTexture(mModelId);
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetXOffsetProperty(mModelId), xOffset, 1);
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetYOffsetProperty(mModelId), yOffset, 1);
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetXScaleProperty(mModelId), xSchaal, 1);
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetYScaleProperty(mModelId), ySchaal, 1);
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetTextureRotationProperty(mModelId), hoekX, 1);

            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetOriginProperty(mModelId), oorsprong != null ? new Double[] { oorsprong.x, oorsprong.y, oorsprong.z } : new double[3], 3);
           
            int textureType = 1; // Lineair

            if (oorsprong != null)
                textureType = 8;
            
            RDFEngine.EngineWrapper.SetDataTypeProperty(mTexture, RDFEngine.EngineProperty.GetTypeProperty(mModelId), textureType, 1);
            
            long mMaterial = RDFEngine.EngineInstanceFactory.GetMaterial(mModelId);
            RDFEngine.EngineWrapper.SetObjectTypeProperty(mMaterial, RDFEngine.EngineProperty.GetTexturesProperty(mModelId), mTexture, 1);
          
            // The shape must exist in the engine before ZetTextureInfo can pass the material to
            // its leaves.
            if (!mVorm.IsGeïnstantieerd)
                mVorm.Instantieer();
           
            ZetTextureInfo(mVorm, mMaterial, mTexture);

            // Removed only after every leaf has been handed the material and texture.
            RDFEngine.EngineWrapper.RemoveInstance(mMaterial);
            RDFEngine.EngineWrapper.RemoveInstance(mTexture);
           
            // Each vertex then holds formatLength floats: 8 with texture coordinates, or 11 when
            // tangents are added. For example, 50 vertices with tangents give 550 floats.
            lock (lockObject)
            {
                int formatLength;
                if (metTangenten)
                {
                    formatLength = 11;
                    RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_TANGENTS_FLOAT, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_TANGENTS_FLOAT);
                }
                else
                {
                    formatLength = 8;
                    RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_FLOAT, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_FLOAT);
                }
                // With the normal flag as its mask, this second SetFormat call leaves the texture
                // (and tangent) flags chosen above in place, so the engine computes with
                // formatLength floats per vertex, matching the buffer size.
                RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_FLOAT);
                LaatEngineRekenen();
                verticesAndNormals = new float[mVertexBufferSize * formatLength];
                indices = new int[mIndexBufferSize];

                RDFEngine.EngineWrapper.UpdateInstanceVertexBuffer(mVorm.InstanceId, ref verticesAndNormals);
                RDFEngine.EngineWrapper.UpdateInstanceIndexBuffer(mVorm.InstanceId, ref indices);
                // Before the lock is released, the flags under the texture-and-tangent mask are
                // set to UNDEFINED, so the model does not keep texture output for later calls.
                RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.UNDEFINED, RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_TEXTURES_TANGENTS_FLOAT);
            }
        }



        /// <summary>
        /// Only the bits under the double-position mask are switched. Their previous value is read
        /// first and put back afterwards, all under the lock. Three doubles are read per vertex, so
        /// 20 vertices give 60.
        /// </summary>
        public void GeefVertices(out double[] vertices, out int[] indices)
        {
            lock (lockObject)
            {
                RDFEngine.RDFEngineSetting currentFormat = RDFEngine.RDFEngineSetting.STANDARD_VERTEX_COORDINATES_DOUBLE;
                RDFEngine.RDFEngineSetting coordinatesFormat = RDFEngine.RDFEngineSetting.STANDARD_VERTEX_COORDINATES_DOUBLE;
                RDFEngine.RDFEngineSetting oldFormat = RDFEngine.EngineWrapper.GetFormat(mModelId, currentFormat);
                RDFEngine.EngineWrapper.SetFormat(mModelId, coordinatesFormat, currentFormat);
                LaatEngineRekenen();
                vertices = new double[mVertexBufferSize * 3];
                indices = new int[mIndexBufferSize];
                RDFEngine.EngineWrapper.UpdateInstanceVertexBuffer(mVorm.InstanceId, ref vertices);
                RDFEngine.EngineWrapper.UpdateInstanceIndexBuffer(mVorm.InstanceId, ref indices);
                RDFEngine.EngineWrapper.SetFormat(mModelId, oldFormat, currentFormat);
            }
        }
        /// <summary>
        /// Calculates with conceptual faces, double positions, triangle indices and, when
        /// genereerNormalen is true, double normals, then restores the earlier value under the same
        /// mask. The vertex array holds six doubles per vertex, position then normal, which is the
        /// stride GeefBuitenkantAlsOppervlakken reads.
        /// </summary>
        public void GeefPolygonen(out double[] vertices, out int[] indices, out long[] faceStartIndices, out long[] noIndices, bool genereerNormalen)
        {
            RDFEngine.RDFEngineSetting coordinatesFormat = RDFEngine.RDFEngineSetting.CONCEPTUAL_FACES | RDFEngine.RDFEngineSetting.STANDARD_VERTEX_COORDINATES_DOUBLE | RDFEngine.RDFEngineSetting.STANDARD_TRIANGLE_INDICES | RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_DOUBLE;
            lock (lockObject)
            {
                var oldFormat = RDFEngine.EngineWrapper.GetFormat(mModelId, coordinatesFormat);

                if (genereerNormalen)
                {
                    RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.CONCEPTUAL_FACES | RDFEngine.RDFEngineSetting.STANDARD_VERTEX_COORDINATES_DOUBLE | RDFEngine.RDFEngineSetting.STANDARD_VERTEX_NORMAL_COORDINATES_DOUBLE | RDFEngine.RDFEngineSetting.STANDARD_TRIANGLE_INDICES, coordinatesFormat);
                }
                else
                {
                    RDFEngine.EngineWrapper.SetFormat(mModelId, RDFEngine.RDFEngineSetting.CONCEPTUAL_FACES | RDFEngine.RDFEngineSetting.STANDARD_VERTEX_COORDINATES_DOUBLE | RDFEngine.RDFEngineSetting.STANDARD_TRIANGLE_INDICES, coordinatesFormat);
                }
                LaatEngineRekenen();
                vertices = new double[mVertexBufferSize * 3 * 2];
                indices = new int[mIndexBufferSize];
                RDFEngine.EngineWrapper.UpdateInstanceVertexBuffer(mVorm.InstanceId, ref vertices);
                RDFEngine.EngineWrapper.UpdateInstanceIndexBuffer(mVorm.InstanceId, ref indices);
                // For each conceptual face, faceStartIndices and noIndices receive the start and
                // length of its range in the index buffer, as returned by GetConceptualFaceEx.
                long conceptualFaceCnt = RDFEngine.EngineWrapper.GetConceptualFaceCnt(mVorm.InstanceId);

                var conceptualFaces = new long[conceptualFaceCnt];
                faceStartIndices = new long[conceptualFaceCnt];
                noIndices = new long[conceptualFaceCnt];

                for (int i = 0; i < conceptualFaceCnt; i++)
                {
                    long offsetTriangles = 0;
                    long noTriangleIndices = 0;

                    long offsetLines = 0;
                    long noLineIndices = 0;

                    long offsetPoints = 0;
                    long noPointIndices = 0;

                    long faceStartIndex = 0;
                    long noIndice = 0;

                    long offsetConceptualPolygons = 0;
                    long noConceptualPolygonIndices = 0;

                    conceptualFaces[i] = RDFEngine.EngineWrapper.GetConceptualFaceEx(mVorm.InstanceId, i, 
                        ref offsetTriangles, ref noTriangleIndices, 
                        ref offsetLines, ref noLineIndices, 
                        ref offsetPoints, ref noPointIndices, 
                        ref faceStartIndex, ref noIndice, 
                        ref offsetConceptualPolygons, ref noConceptualPolygonIndices);
                    faceStartIndices[i] = faceStartIndex;
                    noIndices[i] = noIndice;
                }

                RDFEngine.EngineWrapper.SetFormat(mModelId, oldFormat, coordinatesFormat);
            }
        }

        /// <summary>
        /// Each face's index range is read as vertex indices, with -1 closing an outer polygon and
        /// -2 closing a hole. A hole is attached to the surface made from the last accepted outer
        /// polygon. For example, 0,1,2,3,-1,4,5,6,-2 gives one surface with the quad of vertices 0
        /// to 3 and a triangular hole of vertices 4 to 6.
        /// </summary>
        public DhGeOppervlakken GeefBuitenkantAlsOppervlakken()
        {
            DhGeOppervlakken buitenkantOppervlakken = new DhGeOppervlakken();

            int[] indices;
            double[] vertices;

            long[] faceStartIndices;
            long[] noIndices;
            
            GeefPolygonen(out vertices, out indices, out faceStartIndices, out noIndices, true);
            List<DhGePunt> polylijn = new List<DhGePunt>();
            DhGeOppervlak laatsteOppervlak = null;
            for (int i = 0; i < faceStartIndices.Length; i++)
            {
                int[] tempIndices = new int[noIndices[i]];
                // Copies only this face's range out of the shared index buffer.
                Array.Copy(indices, faceStartIndices[i], tempIndices, 0, noIndices[i]);
                for (int j = 0; j < tempIndices.Length; j++)
                {
                    if (tempIndices[j] == -1)
                    {
                        // Einde van een polygoon
                        if (polylijn.Count > 0)
                        {
                            DhGePolygoon polygoon = new DhGePolygoon(polylijn);
                            laatsteOppervlak = null;
                            // Polygons that fail cleanup, have fewer than three points or have
                            // area within the point tolerance are dropped, and so are the holes
                            // that follow such a boundary.
                            if (polygoon.Opschonen() && polygoon.Count > 2 && polygoon.Oppervlakte() > DhGePunt.PuntTolerantie)
                            {
                                DhGeRichting normaal = new DhGeRichting(vertices[tempIndices[j - 1] * 6 + 3], vertices[tempIndices[j - 1] * 6 + 4],
                                    vertices[tempIndices[j - 1] * 6 + 5]);
                                DhGeOppervlak oppervlak = new DhGeOppervlak(polygoon);
                                buitenkantOppervlakken.Add(oppervlak);
                                laatsteOppervlak = oppervlak;
                            }
                        }

                        polylijn = new List<DhGePunt>();
                    }
                    else if (tempIndices[j] == -2)
                    {
                        // Einde van een gat
                        if (polylijn.Count > 0)
                        {
                            DhGePolygoon gat = new DhGePolygoon(polylijn);
                            if (laatsteOppervlak != null && gat.Opschonen() && gat.Count > 2 && gat.Oppervlakte() > DhGePunt.PuntTolerantie)
                            {
                                DhGeRichting normaal = new DhGeRichting(vertices[tempIndices[j - 1] * 6 + 3], vertices[tempIndices[j - 1] * 6 + 4],
                                    vertices[tempIndices[j - 1] * 6 + 5]);
                                DhGeBasisVlakPlat vlak = (laatsteOppervlak.BasisVlak as DhGeBasisVlakPlat);
                                // Hole points arrive in global coordinates and are moved into the
                                // local coordinates of the surface's flat base plane, where its
                                // outline lives.
                                gat.Transformeer(vlak.NaarLokaal);
                                laatsteOppervlak.Gaten.Add(gat);
                            }
                        }

                        polylijn = new List<DhGePunt>();
                    }
                    else
                    {
                        // Een gewoon punt
                        polylijn.Add(new DhGePunt(vertices[tempIndices[j] * 6 + 0], vertices[tempIndices[j] * 6 + 1], vertices[tempIndices[j] * 6 + 2]));
                    }
                }
            }

            return buitenkantOppervlakken;
        }
        /// <summary>
        /// Works on a copy placed in a temporary 3D model, which Model3DNaar2D5Piramides splits
        /// into pyramids. From each pyramid only the first three distinct outline points, in global
        /// coordinates, are used. The triple product p1·(p2×p3)/6 is the signed volume of the
        /// tetrahedron they form with the coordinate origin; these volumes are summed and the
        /// absolute value is returned.
        /// </summary>
        public double Inhoud()
        {
            var model = new DhGe3DModel();
            model.Add(this.Copy() as DhGeElement);
            model.ModelType = DhGe3DModelType.ModelType3D;
            return System.Math.Abs(DhGe3DModel.Model3DNaar2D5Piramides(model).OfType<DhGe2DPiramide>()
                .Select(piramide =>
                {
                    // Duplicates such as a repeated closing point are removed first, and at least
                    // three distinct points are assumed.
                    var punten = NubBy(piramide.Oppervlak.Buitenkant.PolylijnPunten, (a, b) => a.Equals(b)).Select(punt => piramide.Oppervlak.BasisVlak.TransformeerNaarGlobaal(punt)).ToList();
                    var p1 = punten[0];
                    var p2 = punten[1];
                    var p3 = punten[2];
                    var neg1 = p3.x * p2.y * p1.z;
                    var pos1 = p2.x * p3.y * p1.z;
                    var pos2 = p3.x * p1.y * p2.z;
                    var neg2 = p1.x * p3.y * p2.z;
                    var neg3 = p2.x * p1.y * p3.z;
                    var pos3 = p1.x * p2.y * p3.z;

                    // Example: (1,0,0), (0,1,0) and (0,0,1) give pos3 = 1 and every other term 0,
                    // so the contribution is 1/6.
                    return (- neg1 + pos1 + pos2 - neg2 - neg3 + pos3) / 6.0;
                }).Sum());
        }

        /// <summary>
        /// Lazily yields each element that has no equal element later in the sequence, so of any
        /// duplicates only the last one remains, in its own position. For example, A, B, C, A
        /// yields B, C, A. It recurses once per element and compares each element with all those
        /// after it.
        /// </summary>
        IEnumerable<T> NubBy<T>(IEnumerable<T> list, Func<T, T, bool> func)
        {
            var tailSource = list;
            if (tailSource.Any())
            {
                var head = tailSource.First();
                var tail = tailSource.Skip(1);
                if (!tail.Any(r => func(head, r)))
                    yield return head;
                foreach (var element in NubBy(tail, func))
                    yield return element;
            }
        }

        /// <summary>
        /// Saves the whole engine model this element belongs to, not only its own shape.
        /// </summary>
        public void SaveRDFEngineGeometry(string pad)
        {
            RDFEngine.EngineWrapper.SaveModel(mModelId, pad);
        }

        private void Instantieer()
        {
            mVorm.Instantieer();
        }

        public override DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte)
        {
            // The shape-less copy gets a copy of the original shape when present; VerzamelExtrusies
            // then edits those extrusions in place without touching this element.
            DhGeMassiefElement massiefElement = new DhGeMassiefElement(this, true);
            if (OrigineleVorm != null)
            {
                massiefElement.Vorm = (DhGeRDFEngineConcept)OrigineleVorm.Copy();
            }
            else
            {
                massiefElement.Vorm = (DhGeRDFEngineConcept)Vorm.Copy();
            }
            List<DhGeExtrudedPolygon> extrusies = new List<DhGeExtrudedPolygon>();
            // Only extrusions inside the new element's shape are changed; each gets Hoogte as its
            // length.
            VerzamelExtrusies(massiefElement.Vorm, ref extrusies);
            foreach (var extrusie in extrusies)
            {
                extrusie.ExtrusionLength = Hoogte;
            }
            return new DhGeElementen() { massiefElement };
        }

        /// <summary>
        /// Returns the Z axis transformed by the sketch plane of the first extrusion found
        /// depth-first in the original shape, or in the current shape when there is no original.
        /// With no extrusions at all, the base direction is used.
        /// </summary>
        public override DhGeRichting GeefHoogteRichting()
        {
            DhGeRDFEngineConcept csgboomtop;
            if (OrigineleVorm != null)
            {
                csgboomtop = OrigineleVorm;
            }
            else
            {
                csgboomtop = Vorm;
            }

            List<DhGeExtrudedPolygon> extrusies = new List<DhGeExtrudedPolygon>();
            VerzamelExtrusies(csgboomtop, ref extrusies);
            if (extrusies.Count == 0)
            {
                return base.GeefHoogteRichting();
            }
            var loodrecht = DhGeRichting.ZAs();
            extrusies[0].SketchPlane.Transformeer(loodrecht);
            return loodrecht;
        }

        /// <summary>
        /// Walks collections and both operands of boolean operations depth-first, appending
        /// extruded polygons in the order found. The match is on the exact runtime type name, so a
        /// subclass of either container type falls to the default branch and is not walked.
        /// Clipping operations and repetitions are not entered either.
        /// </summary>
        public static void VerzamelExtrusies(DhGeRDFEngineConcept csgboomtop, ref List<DhGeExtrudedPolygon> extrusies)
        {
            if (csgboomtop == null) return;
            switch (csgboomtop.GetType().ToString())
            {
                case "DhGeometrie.DhGePrimitivesCollection":
                    {
                        DhGePrimitivesCollection elementenLijst = csgboomtop as DhGePrimitivesCollection;
                        for (int i = 0; i < elementenLijst.Count; i++)
                        {
                            VerzamelExtrusies(elementenLijst[i], ref extrusies);
                        }
                    }
                    break;
                case "DhGeometrie.DhGeBooleanOperation":
                    {
                        DhGeBooleanOperation booleanOperation = csgboomtop as DhGeBooleanOperation;
                        VerzamelExtrusies(booleanOperation.EersteElement, ref extrusies);
                        VerzamelExtrusies(booleanOperation.TweedeElement, ref extrusies);
                    }
                    break;
                default:
                    {
                        if (csgboomtop is DhGeExtrudedPolygon)
                        {
                            extrusies.Add(csgboomtop as DhGeExtrudedPolygon);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The copy's shape becomes the first operand of a union with no second operand; the Vorm
        /// setter then wraps the boolean operation in a new collection.
        /// </summary>
        public DhGeMassiefElement GeefUnion()
        {
            DhGeMassiefElement result = this.Copy() as DhGeMassiefElement;
            DhGeBooleanOperation boolean =
              new DhGeBooleanOperation(result.Vorm as DhGePrimitivesCollection, null, DhGeBooleanOperationType.union);
            result.Vorm = boolean;
            return result;
        }

        /// <summary>
        /// In a copy, each extrusion whose local Z axis, the third column of its global
        /// transformation, equals the surface normal taken at a default DhGePunt gets the surface's
        /// outer boundary as its new profile. Other extrusions keep their profiles.
        /// </summary>
        public override DhGeElement PlaatsAlsOppervlak(DhGeOppervlak Oppervlak)
        {
            DhGeMassiefElement massiefElement = new DhGeMassiefElement(this);
            List<DhGeExtrudedPolygon> extrusies = new List<DhGeExtrudedPolygon>();
            VerzamelExtrusies(massiefElement.Vorm, ref extrusies);
            for (int i = 0; i < extrusies.Count; i++)
            {
                DhGeRichting extrusieRichting = new DhGeRichting(extrusies[i].GeefTransformatieNaarGlobaal().GeefKolommen()[2]);
                if (extrusieRichting.Equals(Oppervlak.BasisVlak.GeefNormaal(new DhGePunt())))
                {
                    extrusies[i].Profiel = Oppervlak.Buitenkant;
                }
            }
            return massiefElement;
        }

        /// <summary>
        /// Returns an empty string for a missing key and when no Info map exists, never null.
        /// </summary>
        public string GeefInfo(string Key)
        {
            string answer = null;
            if (mInfo != null)
                answer = mInfo[Key];
            if (answer == null)
                return "";
            return answer;
        }

        /// <summary>
        /// An empty Info removes the key if present; any other value adds the key or overwrites it.
        /// The map is created on the first call even when that call only removes, so Info is
        /// non-null afterwards, which GeometrieEquals and Write treat differently from null.
        /// </summary>
        public void ZetInfo(string Key, string Info)
        {
            if (mInfo == null)
                mInfo = new DhStringMappings();
            if (Info == "")
            {
                if (mInfo.IndexOf(Key) >= 0)
                    mInfo.RemoveAt(Key);
            }
            else
            {
                if (mInfo.IndexOf(Key) < 0)
                    mInfo.Add(Key, Info);
                else
                    mInfo[Key] = Info;
            }
        }

        /// <summary>
        /// Passes the engine's memory counters for the given model straight through to the ref
        /// arguments.
        /// </summary>
        public static void GeefRDFEngineMetaInfo(ref long allocatedInstances, ref long allocatedUniqueInstances, ref long activeInstances, ref long activeUniqueInstances, ref long removedInstances,
            ref long removedUniqueInstances, ref long inactiveUniqueInstances, ref long allocatedBlocks, ref long allocatedBytes, long ModelId = 0)
        {
            RDFEngine.EngineWrapper.GetModelMetaInfo(ModelId, ref allocatedInstances, ref allocatedUniqueInstances, ref activeInstances, ref activeUniqueInstances, ref removedInstances,
                ref removedUniqueInstances, ref inactiveUniqueInstances, ref allocatedBlocks, ref allocatedBytes);
        }

        public static void GeefRDFEngineSessieMetaInfo(ref long allocatedBlocks, ref long allocatedBytes, ref long nonUsedBlocks, ref long nonUsedBytes)
        {
            RDFEngine.EngineWrapper.GetSessionMetaInfo(ref allocatedBlocks, ref allocatedBytes, ref nonUsedBlocks, ref nonUsedBytes);
        }

        /// <summary>
        /// Adds to the values passed in rather than resetting them, so callers start from zero to
        /// get this element alone.
        /// </summary>
        public void GeefRDFInstanceGeheugenGebruik(ref long allocatedBlocks, ref long allocatedBytes)
        {
            BerekenTotaalGeheugenGebruik(mVorm, ref allocatedBlocks, ref allocatedBytes);
        }

        /// <summary>
        /// Counts the leaves of the shape tree; see BerekenAantalSolids.
        /// </summary>
        public int GeefAantalSolids()
        {
            int aantal = 0;
            BerekenAantalSolids(mVorm, ref aantal);
            return aantal;
        }

        /// <summary>
        /// Joins each face's index range from GeefPolygonen, requested without normals, into one
        /// array. For example, ranges (0, 5) and (10, 4) give 9 indices: indices[0..4] followed by
        /// indices[10..13]. The vertex array is passed on as it came, with six doubles per vertex.
        /// </summary>
        public DhGeBrep GeefBoundaryRepresentatie()
        {
            int[] indices;
            double[] vertices;

            long[] faceStartIndices;
            long[] noIndices;

            GeefPolygonen(out vertices, out indices, out faceStartIndices, out noIndices, false);
            int[] definitieveIndices = new int[(int)noIndices.Sum()];
            int pointer = 0;
            for (int i = 0; i < faceStartIndices.Length; i++)
            {
                Array.Copy(indices, faceStartIndices[i], definitieveIndices, pointer, noIndices[i]);
                pointer += (int)noIndices[i];
            }
            return new DhGeBrep(vertices, definitieveIndices);
        }

        /// <summary>
        /// Restores the original shape through the Vorm setter, which also drops OrigineleVorm.
        /// Only extrusions directly in the top collection are taken; each gets its global
        /// transformation as its own and is removed from the shape. Collecting first and removing
        /// in a second loop keeps the collection unchanged while it is being enumerated.
        /// </summary>
        public List<DhGeExtrudedPolygon> GeefLosseExtrusiesEnVerwijder()
        {
            var Resultaat = new List<DhGeExtrudedPolygon>();
            if (OrigineleVorm != null)
            {
                Vorm = OrigineleVorm;
            }
            foreach (var element in (mVorm as DhGePrimitivesCollection))
            {
                if (element is DhGeExtrudedPolygon)
                    Resultaat.Add(element as DhGeExtrudedPolygon);
            }
            foreach (var element in Resultaat)
            {
                element.Transformatie = element.GeefTransformatieNaarGlobaal();
                (mVorm as DhGePrimitivesCollection).Remove(element);
            }
            return Resultaat;
        }

        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            return false;
        }

        /// <summary>
        /// For every node, composite ones included, adds the engine's block and byte counts for its
        /// original instance and, when different, for its current instance. Clipping operations
        /// contribute only their solid subtree here.
        /// </summary>
        private void BerekenTotaalGeheugenGebruik(DhGeRDFEngineConcept concept, ref long allocatedBlocks, ref long allocatedBytes)
        {
            long instanceBlocksCount;
            long instanceBytesCount;
            if (concept == null)
            {
                return;
            }
            if (concept is DhGePrimitivesCollection)
            {
                DhGePrimitivesCollection lijst = concept as DhGePrimitivesCollection;
                for (int i = 0; i < lijst.Count; i++)
                {
                    BerekenTotaalGeheugenGebruik(lijst[i], ref allocatedBlocks, ref allocatedBytes);
                }
            }
            else if (concept is DhGeBooleanOperation)
            {
                DhGeBooleanOperation booleanOperation = concept as DhGeBooleanOperation;
                BerekenTotaalGeheugenGebruik(booleanOperation.EersteElement, ref allocatedBlocks, ref allocatedBytes);
                BerekenTotaalGeheugenGebruik(booleanOperation.TweedeElement, ref allocatedBlocks, ref allocatedBytes);
            }
            else if (concept is DhGeClippingOperation)
            {
                DhGeClippingOperation clippingOperation = concept as DhGeClippingOperation;
                BerekenTotaalGeheugenGebruik(clippingOperation.Solid, ref allocatedBlocks, ref allocatedBytes);
            }
            else if (concept is DhGeLinearRepetition)
            {
                DhGeLinearRepetition linearRepetition = concept as DhGeLinearRepetition;
                BerekenTotaalGeheugenGebruik(linearRepetition.Element, ref allocatedBlocks, ref allocatedBytes);
            }

            instanceBlocksCount = 0;
            instanceBytesCount = 0;
            RDFEngine.EngineWrapper.GetInstanceMetaInfo(concept.OriginalInstanceId, ref instanceBlocksCount, ref instanceBytesCount);
            allocatedBlocks += instanceBlocksCount;
            allocatedBytes += instanceBytesCount;
            if (concept.InstanceId != concept.OriginalInstanceId)
            {
                instanceBlocksCount = 0;
                instanceBytesCount = 0;
                RDFEngine.EngineWrapper.GetInstanceMetaInfo(concept.InstanceId, ref instanceBlocksCount, ref instanceBytesCount);
                allocatedBlocks += instanceBlocksCount;
                allocatedBytes += instanceBytesCount;
            }
        }

        /// <summary>
        /// Counts leaves only; containers add nothing themselves. For clipping operations both the
        /// solid and the void subtree are counted. For example, a collection holding a boolean of A
        /// and B plus C gives 3.
        /// </summary>
        private void BerekenAantalSolids(DhGeRDFEngineConcept concept, ref int aantal)
        {
            if (concept == null)
            {
                return;
            }
            if (concept is DhGePrimitivesCollection)
            {
                DhGePrimitivesCollection lijst = concept as DhGePrimitivesCollection;
                for (int i = 0; i < lijst.Count; i++)
                {
                    BerekenAantalSolids(lijst[i], ref aantal);
                }
            }
            else if (concept is DhGeBooleanOperation)
            {
                DhGeBooleanOperation booleanOperation = concept as DhGeBooleanOperation;
                BerekenAantalSolids(booleanOperation.EersteElement, ref aantal);
                BerekenAantalSolids(booleanOperation.TweedeElement, ref aantal);
            }
            else if (concept is DhGeClippingOperation)
            {
                DhGeClippingOperation clippingOperation = concept as DhGeClippingOperation;
                BerekenAantalSolids(clippingOperation.Solid, ref aantal);
                BerekenAantalSolids(clippingOperation.RevitVoid, ref aantal);
            }
            else if (concept is DhGeLinearRepetition)
            {
                DhGeLinearRepetition linearRepetition = concept as DhGeLinearRepetition;
                BerekenAantalSolids(linearRepetition.Element, ref aantal);
            }
            else
            {
                aantal++;
            }
        }

        /// <summary>
        /// Instantiates the shape on demand, clears its external buffers and has the engine
        /// calculate it with the model's current format, writing the vertex, index and
        /// transformation counts into the fields. Callers must set the format before this call and
        /// size their arrays from the fields right after it. Without a shape nothing happens and
        /// the fields keep their previous counts.
        /// </summary>
        private void LaatEngineRekenen()
        {
            if (mVorm != null)
            {
                if (!IsGeïnstantieerd)
                    Instantieer();
                RDFEngine.EngineWrapper.ClearedInstanceExternalBuffers(mVorm.InstanceId);
                RDFEngine.EngineWrapper.CalculateInstance(mVorm.InstanceId, out mVertexBufferSize, out mIndexBufferSize, out mTransformationBufferSize);
            }
        }

        /// <summary>
        /// Descends the same containers as the other walkers, entering clipping operations through
        /// their solid only, and hands the material and texture to each leaf. A null node is
        /// skipped.
        /// </summary>
        private void ZetTextureInfo(DhGeRDFEngineConcept concept, long material, long texture)
        {
            if (concept is DhGeBooleanOperation)
            {
                ZetTextureInfo((concept as DhGeBooleanOperation).EersteElement, material, texture);
                ZetTextureInfo((concept as DhGeBooleanOperation).TweedeElement, material, texture);
            }
            else if (concept is DhGeClippingOperation)
            {
                ZetTextureInfo((concept as DhGeClippingOperation).Solid, material, texture);
            }
            else if (concept is DhGePrimitivesCollection)
            {
                for (int i = 0; i < (concept as DhGePrimitivesCollection).Count; i++)
                {
                    ZetTextureInfo((concept as DhGePrimitivesCollection)[i], material, texture);
                }
            }
            else if (concept is DhGeLinearRepetition)
            {
                ZetTextureInfo((concept as DhGeLinearRepetition).Element, material, texture);
            }     
            else
                concept?.ZetTextureInfo(material, texture);
        }
    }
}

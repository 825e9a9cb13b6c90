using System;
using System.Runtime.InteropServices;

namespace RDFEngine
{
    public static class EngineWrapper
    {
        private static object lockObject = new object();
        public static bool Gebruiken = true; // als deze op false staat gebruikt hij geen grafische engine
        public static double RekenTijd = 0;
        public static double IndexArrayTijd = 0;
        public static double VertexArrayTijd = 0;

        #region pinvoke
        [DllImport("RDFEngine.dll", EntryPoint = "_AddCode")]
        private static extern bool _AddCode(
            long Model,
            string code
            );
        [DllImport("RDFEngine.dll", EntryPoint = "CleanMemory")]
        private static extern void _CleanMemory();
        [DllImport("RDFEngine.dll", EntryPoint = "CloseModel")]
        private static extern void _CloseModel(
            long Model
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetClassByName")]
        private static extern long _GetClassByName(
            long Model,
            string Name);
        [DllImport("RDFEngine.dll", EntryPoint = "GetPropertyByName")]
        private static extern long _GetPropertyByName(
            long Model,
            string Name);
        [DllImport("RDFEngine.dll", EntryPoint = "_GetInstancePropertyByIterator")]
        private static extern long _GetInstancePropertyByIterator(
            long Instance,
            long Property);
        [DllImport("RDFEngine.dll", EntryPoint = "CreateInstance")]
        private static extern long _CreateInstance(long classToCreate, string instanceName);
        [DllImport("RDFEngine.dll", EntryPoint = "_GetInstanceByIterator")]
        private static extern long _GetInstanceByIterator(
            long Instance,
            bool MustBeUnused
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetInstanceClass")]
        private static extern long _GetInstanceClass(
            long Instance
            );
        [DllImport("RDFEngine.dll", EntryPoint = "InstanceCopyCreated")]
        private static extern void _InstanceCopyCreated(long Instance);
        [DllImport("RDFEngine.dll", EntryPoint = "CopyInstanceTree")]
        private static extern long _CopyInstanceTree(
            long OldIinstance,
            long Model
            );
        [DllImport("RDFEngine.dll", EntryPoint = "RemoveInstance")]
        private static extern long _RemoveInstance(
            long Instance
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetPropertyType")]
        private static extern long _GetPropertyType(
            long Property
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetNameOfInstance")]
        private static extern string _GetNameOfInstance(long instance);
        [DllImport("RDFEngine.dll", EntryPoint = "GetPropertyRestrictions")]
        unsafe private static extern void _GetPropertyRestrictions(
            long classHandle,
            long property,
            long* minCard,
            long* maxCard);
        [DllImport("RDFEngine.dll", EntryPoint = "SetObjectTypeProperty")]
        unsafe private static extern long _SetObjectTypeProperty(
            long Instance,
            long Property,
            IntPtr Value,
            long Cardinality
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetObjectTypeProperty")]
        private static extern void _GetObjectTypeProperty(
            long Instance,
            long Property,
            long[][] Value,
            long[] Cardinality
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SetDataTypeProperty")]
        unsafe private static extern long _SetDataTypeProperty(
            long Instance,
            long Property,
            IntPtr Value,
            long Cardinality
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetDataTypeProperty")]
        unsafe private static extern void _GetDataTypeProperty(
            long Instance,
            long Property,
            IntPtr Value,
            long* Cardinality
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetFormat")]
        private static extern UInt64 _GetFormat(
            long Model,
            UInt64 Mask
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SetFormat")]
        private static extern void _SetFormat(
            long Model,
            UInt64 Setting,
            UInt64 Mask
            );

        [DllImport("RDFEngine.dll", EntryPoint = "_ClearedExternalBuffers")]
        private static extern void _ClearedExternalBuffers(
            long Model
            );
        [DllImport("RDFEngine.dll", EntryPoint = "ClearedInstanceExternalBuffers")]
        private static extern void _ClearedInstanceExternalBuffers(
            long instance
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SetInstanceForCalculation")]
        private static extern void _SetInstanceForCalculation(
            long Model,
            long Instance,
            long Enable,
            long Nested,
            long ForceBufferAdjustment
            );

        [DllImport("RDFEngine.dll", EntryPoint = "CalculateInstances")]
        unsafe private static extern void _CalculateInstances(
            long Model,
            long* VertexBufferSize,
            long* IndexBufferSize,
            long* TransformationBufferSize
            );

        [DllImport("RDFEngine.dll", EntryPoint = "CalculateInstance")]
        unsafe private static extern void _CalculateInstance(
            long Instance,
            long* VertexBufferSize,
            long* IndexBufferSize,
            long* TransformationBufferSize
            );

        [DllImport("RDFEngine.dll", EntryPoint = "UpdateVertexBuffer")]
        unsafe private static extern void _UpdateVertexBuffer(
            long Model,
            void* VertexBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "UpdateInstanceVertexBuffer")]
        unsafe private static extern void _UpdateInstanceVertexBuffer(
            long Instance,
            void* VertexBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "UpdateIndexBuffer")]
        unsafe private static extern void _UpdateIndexBuffer(
            long Model,
            int* IndexBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "UpdateInstanceIndexBuffer")]
        unsafe private static extern void _UpdateInstanceIndexBuffer(
            long Instance,
            int* IndexBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "UpdateTransformationBuffer")]
        unsafe private static extern void _UpdateTransformationBuffer(
            long Model,
            byte* TransformationBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "UpdateInstanceTransformationBuffer")]
        unsafe private static extern void _UpdateInstanceTransformationBuffer(
            long Model,
            byte* TransformationBuffer
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetTriangles")]
        unsafe private static extern void _GetTriangles(
            long Instance,
            long* StartIndex,
            long* NoTriangles,
            long* StartVertex,
            long* FirstNotUsedVertex
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetLines")]
        unsafe private static extern void _GetLines(
            long Instance,
            long* StartIndex,
            long* NoLines,
            long* StartVertex,
            long* FirstNotUsedVertex
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetConceptualFaceCnt")]
        unsafe private static extern long _GetConceptualFaceCnt(
            long Instance
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetConceptualFace")]
        unsafe private static extern long _GetConceptualFace(
            long Instance,
            long Index,
            long* StartIndex,
            long* NoTriangles
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetConceptualFaceEx")]
        unsafe private static extern long _GetConceptualFaceEx(
            long Instance,
            long Index,
            long* StartIndexTriangles,
            long* NoIndicesTriangles,
            long* StartIndexLines,
            long* NoIndicesLines,
            long* StartIndexPoints,
            long* NoIndicesPoints,
            long* StartIndexFacesPolygons,
            long* NoIndicesFacesPolygons,
            long* StartIndexConceptualFacePolygons,
            long* NoIndicesConceptualFacePolygons
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetConceptualFaceOriginCnt")]
        unsafe private static extern long _GetConceptualFaceOriginCnt(
            long ConceptualFace
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetConceptualFaceOrigin")]
        unsafe private static extern long _GetConceptualFaceOrigin(
            long ConceptualFace,
            long Index
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetFaceCnt")]
        private static extern long _GetFaceCnt(
            long Instance
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetFace")]
        unsafe private static extern void _GetFace(
            long Instance,
            long Index,
            long* StartIndex,
            long* NoLines
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SetBoundingBoxReference")]
        unsafe private static extern void _SetBoundingBoxReference(
            long Instance,
            double* TransformationMatrix,
            double* StartVector,
            double* EndVector
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetBoundingBox")]
        unsafe private static extern void _GetBoundingBox(
            long Instance,
            double* TransformationMatrix,
            double* StartVector,
            double* EndVector
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetDependingPropertyCnt")]
        unsafe private static extern long _GetDependingPropertyCnt(
            long ConceptualPolygon
            );
        [DllImport("RDFEngine.dll", EntryPoint = "_GetDependingProperty")]
        unsafe private static extern void _GetDependingProperty(
            long ConceptualPolygon,
            long Index,
            long* Instance,
            long* Property
            );
        [DllImport("RDFEngine.dll", EntryPoint = "OpenModel")]
        private static extern long _OpenModel(
            string sFilename
            );
        [DllImport("RDFEngine.dll", EntryPoint = "CreateModel")]
        private static extern long _CreateModel(
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SaveModel")]
        private static extern void _SaveModel(
            long model,
            string sFilename
            );
        [DllImport("RDFEngine.dll", EntryPoint = "SetModel")]
        private static extern long _SetModel(
            long model,
            string sFilename
            );
        [DllImport("RDFEngine.dll", EntryPoint = "Intersect")]
        private static extern long _Intersect(
            long instance1,
            long instance2
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetModelMetaInfo")]
        unsafe private static extern void _GetModelMetaInfo(
            long model,
            long* allocatedInstances,
            long* allocatedUniqueInstances,
            long* activeInstances,
            long* activeUniqueInstances,
            long* removedInstances,
            long* removedUniqueInstances,
            long* inactiveUniqueInstances,
            long* allocatedBlocks,
            long* allocatedBytes
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetSessionMetaInfo")]
        unsafe private static extern void _GetSessionMetaInfo(
            long* allocatedBlocks,
            long* allocatedBytes,
            long* nonUsedBlocks,
            long* nonUsedBytes
            );
        [DllImport("RDFEngine.dll", EntryPoint = "GetInstanceMetaInfo")]
        unsafe private static extern void _GetInstanceMetaInfo(
            long instance,
            long* allocatedBlocks,
            long* allocatedBytes
            );

        #endregion

        #region Public functions

        public static bool AddCode(string code)
        {
            return _AddCode(
                0,
                code
                );
        }

        public static void CleanMemory()
        {
            _CleanMemory(
                );
        }

        public static void CloseModel(
           long model
           )
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                _CloseModel(
                   model
                   );
            }
        }



        public static long GetClassByName(
           long model,
           string name
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetClassByName(
                    model,
                    name);
            }
        }

        public static long GetPropertyByName(
           long model,
           string name
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetPropertyByName(
                    model,
                    name);
            }
        }

        public static long GetInstancePropertyByIterator(
           long instance,
           long property
           )
        {
            return 0;
        }

        public static long CreateInstance(
           long classToCreate
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _CreateInstance(
                   classToCreate,
                   null
                   );
            }
        }

        public static long GetInstanceByIterator(
           long instance,
           bool mustBeUnused
           )
        {
            return 0;
        }

        public static long GetInstanceClass(
           long instance
           )
        {
            return 0;
        }

        public static void InstanceCopyCreated(
           long instance
           )
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                _InstanceCopyCreated(
                   instance
                   );
            }
        }

        public static long CopyInstanceTree(
           long oldInstance,
           long model
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _CopyInstanceTree(
                    oldInstance,
                    model
                    );
            }
        }



        public static void RemoveInstance(
            long instance
            )
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                _RemoveInstance(
                instance
                );
            }
        }

        public static long GetPropertyType(
           long property
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetPropertyType(
                property
                );
            }
        }

        public static void GetPropertyRestrictions(
            long classHandle,
            long property,
            out long minCard,
            out long maxCard
            )
        {
            minCard = 0;
            maxCard = 0;
        }

        public static void SetObjectTypeProperty(
           long instance,
           long property,
           long value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    IntPtr ip = new IntPtr(&value);
#if DEBUG
                    System.Diagnostics.Debug.Assert((_SetObjectTypeProperty(
                        instance,
                        property,
                        ip,
                        cardinality
                        ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
#else
                    _SetObjectTypeProperty(
                        instance,
                        property,
                        ip,
                        cardinality
                        );
#endif
                }

            }
        }

        public static void SetObjectTypeProperty(
           long instance,
           long property,
           long[] value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    fixed (long* ip = value)
#if DEBUG
                        System.Diagnostics.Debug.Assert((_SetObjectTypeProperty(
                            instance,
                            property,
                            new IntPtr(ip),
                            cardinality
                            ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
#else
                        _SetObjectTypeProperty(
                            instance,
                            property,
                            new IntPtr(ip),
                            cardinality
                            );
#endif
                }
            }
        }

        private static void DebugAssert(bool condition, string message)
        {
            System.Diagnostics.Debug.Assert(condition, message);
        }

        public static void SetDataTypeProperty(
           long instance,
           long property,
           double value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    IntPtr ip = new IntPtr(&value);
                    DebugAssert((_SetDataTypeProperty(
                        instance,
                        property,
                        ip,
                        cardinality
                        ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
                }

            }
        }

        public static void SetDataTypeProperty(
           long instance,
           long property,
           Int32 value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    long l = value;
                    IntPtr ip = new IntPtr(&l);
                    DebugAssert((_SetDataTypeProperty(
                        instance,
                        property,
                        ip,
                        cardinality
                        ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
                }

            }
        }

        public static void SetDataTypeProperty(
           long instance,
           long property,
           long value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    IntPtr ip = new IntPtr(&value);
                    DebugAssert((_SetDataTypeProperty(
                        instance,
                        property,
                        ip,
                        cardinality
                        ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
                }

            }
        }

        public static void SetDataTypeProperty(
           long instance,
           long property,
           long[] value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    fixed (long* ip = value)
                        DebugAssert((_SetDataTypeProperty(
                        instance,
                        property,
                        new IntPtr(ip),
                        cardinality
                        ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
                }
            }
        }

        public static void SetDataTypeProperty(
           long instance,
           long property,
           double[] value,
           long cardinality)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                unsafe
                {
                    fixed (double* ip = value)
                        DebugAssert((_SetDataTypeProperty(
                            instance,
                            property,
                            new IntPtr(ip),
                            cardinality
                            ) == 0), "Er wordt een eigenschap gezet van een instance die niet meer bestaat.");
                }
            }
        }

        public static void GetDataTypeProperty(
           long instance,
           long property,
           out double value,
           out long cardinality
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                value = 0;
                cardinality = 0;
                return;
            }

            lock (lockObject)
            {
                unsafe
                {
                    IntPtr ip = IntPtr.Zero;
                    IntPtr ip2 = new IntPtr(&ip);
                    long[] l = new long[1];
                    fixed (long* ipLength = l)
                    {
                        // geef 1 terug, meer is nog niet mogelijk
                        _GetDataTypeProperty(
                        instance,
                        property,
                        ip2,
                        ipLength
                        );
                        cardinality = l[0];

                        // dit is een waarde
                        double[] doubles = new double[1];
                        if (ip != IntPtr.Zero && cardinality > 0)
                            Marshal.Copy(ip, doubles, 0, 1);
                        value = doubles[0];
                    }
                }
            }
        }

        public static RDFEngineSetting GetFormat(
            long model,
            RDFEngineSetting mask
            )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return (RDFEngineSetting)_GetFormat(
                model,
                (UInt64)mask
                );
            }
        }

        public static void SetFormat(
            long model,
            RDFEngineSetting setting,
            RDFEngineSetting mask
            )
        {
            lock (lockObject)
            {
                _SetFormat(
                model,
                (UInt64)setting,
                (UInt64)mask
                );
            }
        }

        public static void ClearedExternalBuffers()
        {
        }

        public static void ClearedInstanceExternalBuffers(
            long instance)
        {
            lock (lockObject)
            {
                _ClearedInstanceExternalBuffers(instance);
            }
        }

        [Obsolete("Gebruik de calls met instanceId om de RDF engine te laten rekenen of vertices op te vragen.")]
        public static void SetInstanceForCalculation(
           long model,
           long instance,
           bool enable,
           bool nested,
           bool forceBufferAdjustment)
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                _SetInstanceForCalculation(
                   model,
                   instance,
                   enable ? 1L : 0L,
                   nested ? 1L : 0L,
                   forceBufferAdjustment ? 1L : 0L
                   );
            }
        }

        public static void CalculateInstances(
           long model,
           out long vertexBufferSize,
           out long indexBufferSize,
           out long transformationBufferSize
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBufferSize = 0;
                indexBufferSize = 0;
                transformationBufferSize = 0;
                return;
            }

            lock (lockObject)
            {
                long[] vertBufSize = new long[1];
                long[] indBufSize = new long[1];
                long[] transBufSize = new long[1];

                unsafe
                {
                    fixed (long* vertBufSizeP = vertBufSize,
                        indBufSizeP = indBufSize,
                        transBufSizeP = transBufSize)
                    {
                        DateTime rekenTijd = DateTime.Now;
                        _CalculateInstances(
                        model,
                        vertBufSizeP,
                        indBufSizeP,
                        transBufSizeP
                        );
                        RekenTijd += (DateTime.Now - rekenTijd).TotalMilliseconds;
                    }
                }
                vertexBufferSize = vertBufSize[0];
                indexBufferSize = indBufSize[0];
                transformationBufferSize = transBufSize[0];
            }
        }

        public static void CalculateInstance(
           long instance,
           out long vertexBufferSize,
           out long indexBufferSize,
           out long transformationBufferSize
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBufferSize = 0;
                indexBufferSize = 0;
                transformationBufferSize = 0;
                return;
            }

            lock (lockObject)
            {
                long[] vertBufSize = new long[1];
                long[] indBufSize = new long[1];
                long[] transBufSize = new long[1];

                unsafe
                {
                    fixed (long* vertBufSizeP = vertBufSize,
                        indBufSizeP = indBufSize,
                        transBufSizeP = transBufSize)
                    {

                        DateTime rekenTijd = DateTime.Now;
                        _CalculateInstance(
                        instance,
                        vertBufSizeP,
                        indBufSizeP,
                        transBufSizeP
                        );
                        RekenTijd += (DateTime.Now - rekenTijd).TotalMilliseconds;
                    }
                }
                vertexBufferSize = vertBufSize[0];
                indexBufferSize = indBufSize[0];
                transformationBufferSize = transBufSize[0];
            }
        }

        public static void UpdateVertexBuffer(
            long model,
            ref byte[] vertexBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new byte[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (byte* ip = vertexBuffer)
                        _UpdateVertexBuffer(model, ip);
                }
            }
        }

        public static void UpdateInstanceVertexBuffer(
            long instance,
            ref byte[] vertexBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new byte[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (byte* ip = vertexBuffer)
                        _UpdateInstanceVertexBuffer(instance, ip);
                }
            }
        }

        public static void UpdateVertexBuffer(
            long model,
            ref Single[] vertexBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new Single[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (Single* ip = vertexBuffer)
                    {
                        DateTime voorbereidingsTijd = DateTime.Now;
                        _UpdateVertexBuffer(model, ip);
                        VertexArrayTijd += (DateTime.Now - voorbereidingsTijd).TotalMilliseconds;
                    }
                }
            }
        }

        public static void UpdateInstanceVertexBuffer(
            long instance,
            ref Single[] vertexBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new Single[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (Single* ip = vertexBuffer)
                    {
                        DateTime voorbereidingsTijd = DateTime.Now;
                        _UpdateInstanceVertexBuffer(instance, ip);
                        VertexArrayTijd += (DateTime.Now - voorbereidingsTijd).TotalMilliseconds;
                    }
                }
            }
        }

        public static void UpdateVertexBuffer(
           long model,
           ref double[] vertexBuffer
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new double[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (double* ip = vertexBuffer)
                        _UpdateVertexBuffer(model, ip);
                }
            }
        }

        public static void UpdateInstanceVertexBuffer(
           long instance,
           ref double[] vertexBuffer
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                vertexBuffer = new double[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (double* ip = vertexBuffer)
                        _UpdateInstanceVertexBuffer(instance, ip);
                }
            }
        }






        public static void UpdateIndexBuffer(
           long model,
           ref int[] indexBuffer
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                indexBuffer = new int[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (int* ip = indexBuffer)
                    {
                        DateTime begintijd = DateTime.Now;
                        _UpdateIndexBuffer(model, ip);
                        IndexArrayTijd += (DateTime.Now - begintijd).TotalMilliseconds;
                    }
                }
            }
        }

        public static void UpdateInstanceIndexBuffer(
            long instance,
            ref int[] indexBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                indexBuffer = new int[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (int* ip = indexBuffer)
                    {
                        DateTime begintijd = DateTime.Now;
                        _UpdateInstanceIndexBuffer(instance, ip);
                        IndexArrayTijd += (DateTime.Now - begintijd).TotalMilliseconds;
                    }
                }
            }
        }

        public static void UpdateTransformationBuffer(
            long model,
            ref byte[] transformationBuffer
            )
        {
            if (!EngineWrapper.Gebruiken)
            {
                transformationBuffer = new byte[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (byte* ip = transformationBuffer)
                        _UpdateTransformationBuffer(
                       model,
                       ip
                       );
                }
            }
        }

        public static void UpdateInstanceTransformationBuffer(
           long instance,
           ref byte[] transformationBuffer
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                transformationBuffer = new byte[0];
                return;
            }
            lock (lockObject)
            {
                unsafe
                {
                    fixed (byte* ip = transformationBuffer)
                        _UpdateInstanceTransformationBuffer(
                       instance,
                       ip
                       );
                }
            }
        }

        public static void GetTriangles(
           long instance,
           ref long startIndex,
           ref long noTriangles
           )
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                long[] l1 = new long[] { startIndex };
                long[] l2 = new long[] { noTriangles };
                unsafe
                {
                    fixed (long* l1p = l1)
                    {
                        fixed (long* l2p = l2)
                        {
                            _GetTriangles(
                              instance,
                              l1p,
                              l2p,
                              null,
                              null
                              );
                        }
                    }
                }
                startIndex = l1[0];
                noTriangles = l2[0];
            }
        }

        public static void GetLines(
            long instance,
           ref long startIndex,
           ref long noLines,
           ref long startVertex,
           ref long firstNotUsedVertex
           )
        {
        }

        public static long GetConceptualFaceCnt(
            long instance
            )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetConceptualFaceCnt(
                    instance
                    );
            }
        }

        public static long GetConceptualFace(
           long instance,
           long index,
           ref long startIndex,
           ref long noTriangles
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                long[] l1 = new long[] { startIndex };
                long[] l2 = new long[] { noTriangles };
                long l3;
                unsafe
                {
                    fixed (long* l1p = l1)
                    {
                        fixed (long* l2p = l2)
                        {
                            l3 = _GetConceptualFace(
                               instance,
                               index,
                               l1p,
                               l2p
                               );
                        }
                    }
                    startIndex = l1[0];
                    noTriangles = l2[0];
                }
                return l3;

            }
        }

        public static long GetConceptualFaceEx(
           long instance,
           long index,
           ref long startIndexTriangles,
           ref long noIndicesTriangles,
           ref long startIndexLines,
           ref long noIndicesLines,
           ref long startIndexPoints,
           ref long noIndicesPoints,
           ref long startIndexFacesPolygons,
           ref long noIndicesFacesPolygons,
           ref long startIndexConceptualFacePolygons,
           ref long noIndicesConceptualFacePolygons
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                long[] l01 = new long[] { startIndexTriangles };
                long[] l02 = new long[] { noIndicesTriangles };
                long[] l03 = new long[] { startIndexLines };
                long[] l04 = new long[] { noIndicesLines };
                long[] l05 = new long[] { startIndexPoints };
                long[] l06 = new long[] { noIndicesPoints };
                long[] l07 = new long[] { startIndexFacesPolygons };
                long[] l08 = new long[] { noIndicesFacesPolygons };
                long[] l09 = new long[] { startIndexConceptualFacePolygons };
                long[] l10 = new long[] { noIndicesConceptualFacePolygons };
                long l11;
                unsafe
                {
                    fixed (long* l01p = l01)
                    {
                        fixed (long* l02p = l02)
                        {
                            fixed (long* l03p = l03)
                            {
                                fixed (long* l04p = l04)
                                {
                                    fixed (long* l05p = l05)
                                    {
                                        fixed (long* l06p = l06)
                                        {
                                            fixed (long* l07p = l07)
                                            {
                                                fixed (long* l08p = l08)
                                                {
                                                    fixed (long* l09p = l09)
                                                    {
                                                        fixed (long* l10p = l10)
                                                        {

                                                            l11 = _GetConceptualFaceEx(
                                                              instance,
                                                              index,
                                                              l01p,
                                                              l02p,
                                                              l03p,
                                                              l04p,
                                                              l05p,
                                                              l06p,
                                                              l07p,
                                                              l08p,
                                                              l09p,
                                                              l10p
                                                              );
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        startIndexTriangles = l01[0];
                        noIndicesTriangles = l02[0];
                        startIndexLines = l03[0];
                        noIndicesLines = l04[0];
                        startIndexPoints = l05[0];
                        noIndicesPoints = l06[0];
                        startIndexFacesPolygons = l07[0];
                        noIndicesFacesPolygons = l08[0];
                        startIndexConceptualFacePolygons = l09[0];
                        noIndicesConceptualFacePolygons = l10[0];
                        return l11;

                    }
                }
            }
        }

        public static long GetConceptualFaceOriginCnt(
            long conceptualFace
            )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetConceptualFaceOriginCnt(
                    conceptualFace
                    );
            }
        }

        public static long GetConceptualFaceOrigin(
            long conceptualFace,
            long index
            )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _GetConceptualFaceOrigin(
                    conceptualFace,
                    index
                    );
            }
        }



        public static long GetFaceCnt(
            long instance
            )
        {
            return 0;
        }

        public static void GetFace(
            long instance,
            long index,
           ref long startIndex,
           ref long noLines
           )
        {
        }


        /// <summary>
        /// Gets the bounding box of the given instance within its geometry.
        /// This method should only be called when the instance has been calculated through CalculateInstance()
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="startVector"></param>
        /// <param name="endVector"></param>
        public static void GetBoundingBox(
           long instance,
           out double[] startVector,
           out double[] endVector
           )
        {
            if (!EngineWrapper.Gebruiken)
            {
                startVector = new double[3];
                endVector = new double[3];
                return;
            }
            lock (lockObject)
            {
                startVector = new double[3];
                endVector = new double[3];
                double[] transformationMatrix = new double[12];
                double[] sv = new double[3] { 0, 0, 0 };
                double[] ev = new double[3] { 0, 0, 0 };
                unsafe
                {
                    fixed (double* tPointer = transformationMatrix)
                    {
                        fixed (double* spPointer = sv)
                        {
                            fixed (double* epPointer = ev)
                            {
                                _GetBoundingBox(instance, tPointer, spPointer, epPointer);
                                startVector[0] =
                                    transformationMatrix[0] * sv[0] + transformationMatrix[3] * sv[1] + transformationMatrix[6] * sv[2] + transformationMatrix[9];
                                startVector[1] =
                                    transformationMatrix[1] * sv[0] + transformationMatrix[4] * sv[1] + transformationMatrix[7] * sv[2] + transformationMatrix[10];
                                startVector[2] =
                                    transformationMatrix[2] * sv[0] + transformationMatrix[5] * sv[1] + transformationMatrix[8] * sv[2] + transformationMatrix[11];
                                endVector[0] =
                                    transformationMatrix[0] * ev[0] + transformationMatrix[3] * ev[1] + transformationMatrix[6] * ev[2] + transformationMatrix[9];
                                endVector[1] =
                                    transformationMatrix[1] * ev[0] + transformationMatrix[4] * ev[1] + transformationMatrix[7] * ev[2] + transformationMatrix[10];
                                endVector[2] =
                                    transformationMatrix[2] * ev[0] + transformationMatrix[5] * ev[1] + transformationMatrix[8] * ev[2] + transformationMatrix[11];
                            }
                        }
                    }
                }
            }
        }

        public static long GetDependingPropertyCnt(
            long face
            )
        {
            return 0;
        }

        public static void GetDependingProperty(
         long conceptualPolygon,
         long index,
        ref long instance,
        ref long property
         )
        {
        }

        #region "Model"

        public static long CreateModel()
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _CreateModel();
            }
        }

        public static long OpenModel(
           string fileName
           )
        {
            if (!EngineWrapper.Gebruiken)
                return 0;
            lock (lockObject)
            {
                return _OpenModel(
                    fileName
                    );
            }
        }

        public static void SaveModel(
           long model,
           string fileName
           )
        {
            if (!EngineWrapper.Gebruiken)
                return;
            lock (lockObject)
            {
                _SaveModel(model, fileName);
            }
        }

        public static long SetModel(
            long model,
            string fileName
            )
        {
            long returnValue = 0;
            if (!EngineWrapper.Gebruiken)
                return returnValue;
            lock (lockObject)
            {
                returnValue = _SetModel(model, fileName);
            }
            return returnValue;
        }

        public static long Intersect(
           long instanceId1,
           long instanceId2
           )
        {
            long returnValue = -1;
            if (!EngineWrapper.Gebruiken)
                return returnValue;
            lock (lockObject)
            {
                returnValue = _Intersect(instanceId1, instanceId2);
            }
            return returnValue;
        }

        public static void GetModelMetaInfo(
           long model,
           ref long allocatedInstances,
           ref long allocatedUniqueInstances,
           ref long activeInstances,
           ref long activeUniqueInstances,
           ref long removedInstances,
           ref long removedUniqueInstances,
           ref long inactiveUniqueInstances,
           ref long allocatedBlocks,
           ref long allocatedBytes
           )
        {
            lock (lockObject)
            {
                long[] l1 = new long[] { allocatedInstances };
                long[] l2 = new long[] { allocatedUniqueInstances };
                long[] l3 = new long[] { activeInstances };
                long[] l4 = new long[] { activeUniqueInstances };
                long[] l5 = new long[] { removedInstances };
                long[] l6 = new long[] { removedUniqueInstances };
                long[] l7 = new long[] { inactiveUniqueInstances };
                long[] l8 = new long[] { allocatedBlocks };
                long[] l9 = new long[] { allocatedBytes };
                unsafe
                {
                    fixed (long* l1p = l1)
                    {
                        fixed (long* l2p = l2)
                        {
                            fixed (long* l3p = l3)
                            {
                                fixed (long* l4p = l4)
                                {
                                    fixed (long* l5p = l5)
                                    {
                                        fixed (long* l6p = l6)
                                        {
                                            fixed (long* l7p = l7)
                                            {
                                                fixed (long* l8p = l8)
                                                {
                                                    fixed (long* l9p = l9)
                                                    {
                                                        _GetModelMetaInfo(model, l1p, l2p, l3p, l4p, l5p, l6p, l7p, l8p, l9p);
                                                        allocatedInstances = l1[0];
                                                        allocatedUniqueInstances = l2[0];
                                                        activeInstances = l3[0];
                                                        activeUniqueInstances = l4[0];
                                                        removedInstances = l5[0];
                                                        removedUniqueInstances = l6[0];
                                                        inactiveUniqueInstances = l7[0];
                                                        allocatedBlocks = l8[0];
                                                        allocatedBytes = l9[0];
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        public static void GetSessionMetaInfo(
            ref long allocatedBlocks,
            ref long allocatedBytes,
            ref long nonUsedBlocks,
            ref long nonUsedBytes
            )
        {
            lock (lockObject)
            {
                long[] l1 = new long[] { allocatedBlocks };
                long[] l2 = new long[] { allocatedBytes };
                long[] l3 = new long[] { nonUsedBlocks };
                long[] l4 = new long[] { nonUsedBytes };
                unsafe
                {
                    fixed (long* l1p = l1)
                    {
                        fixed (long* l2p = l2)
                        {
                            fixed (long* l3p = l3)
                            {
                                fixed (long* l4p = l4)
                                {
                                    _GetSessionMetaInfo(l1p, l2p, l3p, l4p);
                                    allocatedBlocks = l1[0];
                                    allocatedBytes = l2[0];
                                    nonUsedBlocks = l3[0];
                                    nonUsedBytes = l4[0];
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void GetInstanceMetaInfo(
           long instance,
           ref long allocatedBlocks,
           ref long allocatedBytes
           )
        {
            lock (lockObject)
            {
                long[] l1 = new long[] { allocatedBlocks };
                long[] l2 = new long[] { allocatedBytes };
                unsafe
                {
                    fixed (long* l1p = l1)
                    {
                        fixed (long* l2p = l2)
                        {
                            _GetInstanceMetaInfo(instance, l1p, l2p);
                            allocatedBlocks = l1[0];
                            allocatedBytes = l2[0];

                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}

/*
 * Exposes the Windows GLU library to managed code through constants that name GLU enums, P/Invoke
 * declarations of its projection, mipmap, quadric and tessellation entry points, and thin wrappers
 * around some of them. The pointer-based externs for quadrics, projection and error strings are
 * private. They are reached through public overloads that take IntPtr handles or ref doubles, or
 * that return managed strings, so callers need no unsafe code for them. The tessellation externs
 * are public and take raw pointers. A quadric handle goes from gluNewQuadric through the style and
 * drawing calls and must end in gluDeleteQuadric. A tessellator follows the same create, use and
 * delete pattern, with delegates registered as native callbacks.
 */
using System;
using System.Runtime.InteropServices;


namespace OpenGL
{
    #region GLU

    /// <summary>
    /// Abstract with only static members, so it is never instantiated and serves as a namespace for
    /// the GLU bindings.
    /// </summary>
    internal abstract class GLU
    {
        /// <summary>
        /// Every DllImport below names this constant, so changing it retargets all of them at once;
        /// on Windows the loader resolves it to glu32.dll.
        /// </summary>
        public const string GLU_DLL = "glu32";
        public const uint GLU_VERSION_1_1 = 1;
        public const uint GLU_VERSION_1_2 = 1;
        // GLU_ERROR
        public const uint GLU_INVALID_ENUM = 100900;
        /// <summary>
        /// These error codes, like the tessellation and NURBS errors further down, are the values
        /// gluErrorStringAnsi turns into readable text.
        /// </summary>
        public const uint GLU_INVALID_VALUE = 100901;
        public const uint GLU_OUT_OF_MEMORY = 100902;
        public const uint GLU_INCOMPATIBLE_GL_VERSION = 100903;
        // StringName
        public const uint GLU_VERSION = 100800;
        public const uint GLU_EXTENSIONS = 100801;
        // Boolean
        public const uint GLU_TRUE = 1;
        /// <summary>
        /// Cast to byte, these are the arguments gluQuadricTexture takes; for example,
        /// (byte)GLU_TRUE switches generation of texture coordinates on for that quadric.
        /// </summary>
        public const uint GLU_FALSE = 0;
        // Quadric constants
        // QuadricNormal
        public const uint GLU_SMOOTH = 100000;
        public const uint GLU_FLAT = 100001;
        public const uint GLU_NONE = 100002;
        // QuadricDrawStyle
        public const uint GLU_POINT = 100010;
        public const uint GLU_LINE = 100011;
        public const uint GLU_FILL = 100012;
        public const uint GLU_SILHOUETTE = 100013;
        // QuadricOrientation
        public const uint GLU_OUTSIDE = 100020;
        /// <summary>
        /// Passed to gluQuadricOrientation; GLU_INSIDE makes the generated normals of a sphere,
        /// cylinder or disk point inward instead of outward.
        /// </summary>
        public const uint GLU_INSIDE = 100021;
        // Convenience constants
        public const double GLU_TESS_MAX_COORD = 1.0e+150;

        // TessProperty
        public const uint GLU_TESS_WINDING_RULE = 100140;
        /// <summary>
        /// Tessellation properties are set with gluTessProperty, whose value parameter is a double,
        /// so a uint rule such as GLU_TESS_WINDING_NONZERO converts implicitly when passed.
        /// </summary>
        public const uint GLU_TESS_BOUNDARY_ONLY = 100141;
        public const uint GLU_TESS_TOLERANCE = 100142;

        // TessWinding
        public const uint GLU_TESS_WINDING_ODD = 100130;
        /// <summary>
        /// Winding rules decide which regions count as inside. Take two nested contours drawn in
        /// the same direction: the inner region has winding number 2. ODD then leaves it as a hole,
        /// while NONZERO and ABS_GEQ_TWO fill it.
        /// </summary>
        public const uint GLU_TESS_WINDING_NONZERO = 100131;
        public const uint GLU_TESS_WINDING_POSITIVE = 100132;
        public const uint GLU_TESS_WINDING_NEGATIVE = 100133;
        public const uint GLU_TESS_WINDING_ABS_GEQ_TWO = 100134;

        // TessCallback
        public const uint GLU_TESS_BEGIN = 100100; // TessBeginProc callback
        /// <summary>
        /// These ids are the `which` argument of gluTessCallback. The delegate overload the
        /// compiler picks must have the signature GLU expects for that id, or the native side calls
        /// it with the wrong arguments.
        /// </summary>
        public const uint GLU_TESS_VERTEX = 100101; // TessVertexProc callback
        public const uint GLU_TESS_END = 100102; // TessEndProc callback
        public const uint GLU_TESS_ERROR = 100103; // TessErrorProc callback
        public const uint GLU_TESS_EDGE_FLAG = 100104; // TessEdgeFlagProc callback
        public const uint GLU_TESS_COMBINE = 100105; // TessCombineProc callback
        /// <summary>
        /// The _DATA variants are called by GLU with the polygon_data pointer given to
        /// gluTessBeginPolygon as an extra last argument.
        /// </summary>
        public const uint GLU_TESS_BEGIN_DATA = 100106; // TessBeginDataProc callback
        public const uint GLU_TESS_VERTEX_DATA = 100107; // TessVertexDataProc callback
        public const uint GLU_TESS_END_DATA = 100108; // TessEndDataProc callback
        public const uint GLU_TESS_ERROR_DATA = 100109; // TessErrorDataProc callback
        public const uint GLU_TESS_EDGE_FLAG_DATA = 100110; // TessEdgeFlagDataProc callback
        public const uint GLU_TESS_COMBINE_DATA = 100111; // TessCombineDataProc callback

        // TessError
        public const uint GLU_TESS_ERROR1 = 100151;
        public const uint GLU_TESS_ERROR2 = 100152;
        public const uint GLU_TESS_ERROR3 = 100153;
        public const uint GLU_TESS_ERROR4 = 100154;
        public const uint GLU_TESS_ERROR5 = 100155;
        public const uint GLU_TESS_ERROR6 = 100156;
        public const uint GLU_TESS_ERROR7 = 100157;
        public const uint GLU_TESS_ERROR8 = 100158;
        /// <summary>
        /// These names reuse the codes of GLU_TESS_ERROR1 through GLU_TESS_ERROR6, so each pair is
        /// one value and a switch statement can list only one name of each pair.
        /// </summary>
        public const uint GLU_TESS_MISSING_BEGIN_POLYGON = 100151;
        public const uint GLU_TESS_MISSING_BEGIN_CONTOUR = 100152;
        public const uint GLU_TESS_MISSING_END_POLYGON = 100153;
        public const uint GLU_TESS_MISSING_END_CONTOUR = 100154;
        /// <summary>
        /// Raised when a vertex coordinate passed to gluTessVertex has a magnitude beyond
        /// GLU_TESS_MAX_COORD.
        /// </summary>
        public const uint GLU_TESS_COORD_TOO_LARGE = 100155;
        public const uint GLU_TESS_NEED_COMBINE_CALLBACK = 100156;

        // NurbsProperty
        public const uint GLU_AUTO_LOAD_MATRIX = 100200;
        public const uint GLU_CULLING = 100201;
        public const uint GLU_SAMPLING_TOLERANCE = 100203;
        public const uint GLU_DISPLAY_MODE = 100204;
        public const uint GLU_PARAMETRIC_TOLERANCE = 100202;
        public const uint GLU_SAMPLING_METHOD = 100205;
        public const uint GLU_U_STEP = 100206;
        public const uint GLU_V_STEP = 100207;
        public const uint GLU_PATH_LENGTH = 100215;
        public const uint GLU_PARAMETRIC_ERROR = 100216;
        public const uint GLU_DOMAIN_DISTANCE = 100217;
        public const uint GLU_MAP1_TRIM_2 = 100210;
        public const uint GLU_MAP1_TRIM_3 = 100211;

        // NurbsCallback

        public const uint GLU_OUTLINE_POLYGON = 100240;
        public const uint GLU_OUTLINE_PATCH = 100241;

        // NurbsError
        public const uint GLU_NURBS_ERROR1 = 100251;
        public const uint GLU_NURBS_ERROR2 = 100252;
        public const uint GLU_NURBS_ERROR3 = 100253;
        public const uint GLU_NURBS_ERROR4 = 100254;
        public const uint GLU_NURBS_ERROR5 = 100255;
        public const uint GLU_NURBS_ERROR6 = 100256;
        public const uint GLU_NURBS_ERROR7 = 100257;
        public const uint GLU_NURBS_ERROR8 = 100258;
        public const uint GLU_NURBS_ERROR9 = 100259;
        public const uint GLU_NURBS_ERROR10 = 100260;
        public const uint GLU_NURBS_ERROR11 = 100261;
        public const uint GLU_NURBS_ERROR12 = 100262;
        public const uint GLU_NURBS_ERROR13 = 100263;
        public const uint GLU_NURBS_ERROR14 = 100264;
        public const uint GLU_NURBS_ERROR15 = 100265;
        public const uint GLU_NURBS_ERROR16 = 100266;
        public const uint GLU_NURBS_ERROR17 = 100267;
        public const uint GLU_NURBS_ERROR18 = 100268;
        public const uint GLU_NURBS_ERROR19 = 100269;
        public const uint GLU_NURBS_ERROR20 = 100270;
        public const uint GLU_NURBS_ERROR21 = 100271;
        public const uint GLU_NURBS_ERROR22 = 100272;
        public const uint GLU_NURBS_ERROR23 = 100273;
        public const uint GLU_NURBS_ERROR24 = 100274;
        public const uint GLU_NURBS_ERROR25 = 100275;
        public const uint GLU_NURBS_ERROR26 = 100276;
        public const uint GLU_NURBS_ERROR27 = 100277;
        public const uint GLU_NURBS_ERROR28 = 100278;
        public const uint GLU_NURBS_ERROR29 = 100279;
        public const uint GLU_NURBS_ERROR30 = 100280;
        public const uint GLU_NURBS_ERROR31 = 100281;
        public const uint GLU_NURBS_ERROR32 = 100282;
        public const uint GLU_NURBS_ERROR33 = 100283;
        public const uint GLU_NURBS_ERROR34 = 100284;
        public const uint GLU_NURBS_ERROR35 = 100285;
        public const uint GLU_NURBS_ERROR36 = 100286;
        public const uint GLU_NURBS_ERROR37 = 100287;

        // NurbsProperty
        public const uint GLU_CW = 100120; /* patch.inner=0, normal=1 */
        public const uint GLU_CCW = 100121; /* patch.inner=1, normal=0 */
        public const uint GLU_INTERIOR = 100122;/* patch.outer=0, normal=1 */
        public const uint GLU_EXTERIOR = 100123;/* patch.outer=1, normal=0 */
        public const uint GLU_UNKNOWN = 100124; /* >=2 corner or nurbscurve */
        // Callbacks
        public const uint GLU_BEGIN = 100100;
        public const uint GLU_VERTEX = 100101;
        public const uint GLU_END = 100102;
        public const uint GLU_ERROR = 100103;
        public const uint GLU_EDGE_FLAG = 100104;

        /// <summary>
        /// Delegates passed to gluTessCallback are marshalled to native function pointers that GLU
        /// keeps. The caller must hold a managed reference to each delegate until the tessellator
        /// is deleted or the callback is replaced, or the garbage collector may free it while GLU
        /// still calls it.
        /// </summary>
        public delegate void TessBeginDelegate(uint type);

        /// <summary>
        /// The flag is a byte because GLU passes a GLboolean. A nonzero value means the vertices
        /// that follow start edges lying on the polygon boundary.
        /// </summary>
        public delegate void TessEdgeFlagDelegate(byte flag);

        public delegate void TessEndDelegate();

        /// <summary>
        /// Receives the data pointer that was given to gluTessVertex for that vertex, so the
        /// callback can find its own vertex record.
        /// </summary>
        public unsafe delegate void TessVertexDelegate(void* vertex_data);

        public delegate void TessErrorDelegate(uint errno);


        /// <summary>
        /// Returns a pointer to a static ANSI string owned by GLU, which must not be freed. Only
        /// gluErrorStringAnsi calls it.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluErrorString")]
        static extern unsafe byte* gluErrorString(uint errCode);
        [DllImport(GLU_DLL, EntryPoint = "gluPerspective")]
        public static extern void gluPerspective(double fovy, double aspect, double zNear, double zFar);
        [DllImport(GLU_DLL, EntryPoint = "gluPickMatrix")]
        public static extern void gluPickMatrix(double x, double y, double width, double height, [In] int[] viewport);
        /// <summary>
        /// The matrices are 16 doubles each in column-major order and the viewport holds 4 ints.
        /// GLU returns nonzero on success, and the window coordinates are written through the three
        /// pointers.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluProject")]
        static extern unsafe int gluProject(double objx, double objy, double objz, [In] double[] modelMatrix, [In] double[] projMatrix, [In, Out] int[] viewport, double* winx, double* winy, double* winz);
        [DllImport(GLU_DLL, EntryPoint = "gluUnProject")]
        static extern unsafe int gluUnProject(double winx, double winy, double winz, [In] double[] modelMatrix, [In] double[] projMatrix, [In, Out] int[] viewport, double* objx, double* objy, double* objz);
        /// <summary>
        /// Public raw-pointer form; the overload taking IntPtr further down forwards to it.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluBuild2DMipmaps")]
        public static extern unsafe int gluBuild2DMipmaps(uint target, int components, int width, int height, uint format, uint type, void* data);

        #region Quadric Functions

        /// <summary>
        /// GLU returns a null pointer when it cannot allocate the quadric state; the public
        /// gluNewQuadric(ref IntPtr) turns that into a false result.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluNewQuadric")]
        static extern unsafe void* gluNewQuadric();
        [DllImport(GLU_DLL, EntryPoint = "gluDeleteQuadric")]
        static extern unsafe void gluDeleteQuadric(void* state);
        [DllImport(GLU_DLL, EntryPoint = "gluQuadricNormals")]
        extern static unsafe void gluQuadricNormals(void* qobj, uint normals);
        [DllImport(GLU_DLL, EntryPoint = "gluQuadricTexture")]
        extern static unsafe void gluQuadricTexture(void* qobj, byte textureCoords);
        [DllImport(GLU_DLL, EntryPoint = "gluQuadricOrientation")]
        static extern unsafe void gluQuadricOrientation(void* qobj, uint orientation);
        [DllImport(GLU_DLL, EntryPoint = "gluQuadricDrawStyle")]
        static extern unsafe void gluQuadricDrawStyle(void* qobj, uint drawStyle);
        [DllImport(GLU_DLL, EntryPoint = "gluCylinder")]
        static extern unsafe void gluCylinder(void* qobj, double baseRadius, double topRadius,
                                               double height, int slices, int stacks);
        [DllImport(GLU_DLL, EntryPoint = "gluDisk")]
        static extern unsafe void gluDisk(void* qobj, double innerRadius, double outerRadius,
                                           int slices, int loops);
        [DllImport(GLU_DLL, EntryPoint = "gluPartialDisk")]
        static extern unsafe void gluPartialDisk(void* qobj, double innerRadius, double outerRadius,
                                                  int slices, int loops, double startAngle,
                                                  double sweepAngle);
        [DllImport(GLU_DLL, EntryPoint = "gluSphere")]
        static extern unsafe void gluSphere(void* qobj, double radius, int slices, int stacks);
        #endregion

        #region Tesselation Functions

        /// <summary>
        /// A tessellator is used in this order: gluNewTess, optional properties and callbacks,
        /// gluTessBeginPolygon, then one or more BeginContour, Vertex and EndContour groups,
        /// gluTessEndPolygon, and finally gluDeleteTess.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluNewTess")]
        public static extern unsafe void* gluNewTess();

        [DllImport(GLU_DLL, EntryPoint = "gluDeleteTess")]
        public static extern unsafe void gluDeleteTess(void* tess);

        [DllImport(GLU_DLL, EntryPoint = "gluTessBeginPolygon")]
        public static extern unsafe void gluTessBeginPolygon(void* tess, void* polygon_data);

        [DllImport(GLU_DLL, EntryPoint = "gluTessEndPolygon")]
        public static extern unsafe void gluTessEndPolygon(void* tess);

        [DllImport(GLU_DLL, EntryPoint = "gluTessBeginContour")]
        public static extern unsafe void gluTessBeginContour(void* tess);

        [DllImport(GLU_DLL, EntryPoint = "gluTessEndContour")]
        public static extern unsafe void gluTessEndContour(void* tess);

        /// <summary>
        /// coords points to three doubles (x, y, z). GLU stores data and hands it back through the
        /// vertex callback, so it must stay valid until gluTessEndPolygon returns.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluTessVertex")]
        public static extern unsafe void gluTessVertex(void* tess, double* coords, void* data);

        [DllImport(GLU_DLL, EntryPoint = "gluTessProperty")]
        public static extern unsafe void gluTessProperty(void* tess, uint which, double valuex);

        [DllImport(GLU_DLL, EntryPoint = "gluGetTessProperty")]
        public static extern unsafe void gluGetTessProperty(void* tess, uint which, double* valuex);

        [DllImport(GLU_DLL, EntryPoint = "gluTessNormal")]
        public static extern unsafe void gluTessNormal(void* tess, double x, double y, double z);

        /// <summary>
        /// Five overloads bind the same native entry point, differing only in delegate type. C#
        /// overload resolution picks the marshalling that matches the delegate passed.
        /// </summary>
        [DllImport(GLU_DLL, EntryPoint = "gluTessCallback")]
        public static extern unsafe void gluTessCallback(void* tess, uint which, TessBeginDelegate proc);

        [DllImport(GLU_DLL, EntryPoint = "gluTessCallback")]
        public static extern unsafe void gluTessCallback(void* tess, uint which, TessEndDelegate proc);

        [DllImport(GLU_DLL, EntryPoint = "gluTessCallback")]
        public static extern unsafe void gluTessCallback(void* tess, uint which, TessVertexDelegate proc);

        [DllImport(GLU_DLL, EntryPoint = "gluTessCallback")]
        public static extern unsafe void gluTessCallback(void* tess, uint which, TessEdgeFlagDelegate proc);

        [DllImport(GLU_DLL, EntryPoint = "gluTessCallback")]
        public static extern unsafe void gluTessCallback(void* tess, uint which, TessErrorDelegate proc);

        #endregion


        /// <summary>
        /// PtrToStringAnsi copies the static native text into a managed string and the pointer is
        /// not freed. When GLU returns null for an unknown code, the result is null rather than an
        /// exception.
        /// </summary>
        public static unsafe string gluErrorStringAnsi(uint errCode)
        {
            byte* s = gluErrorString(errCode);
            return Marshal.PtrToStringAnsi(new IntPtr(s));
        }
        /// <summary>
        /// Lets callers pass an address such as BitmapData.Scan0 from LockBits directly. ToPointer
        /// only reinterprets the IntPtr, so the memory must stay locked until the call returns.
        /// </summary>
        public static unsafe int gluBuild2DMipmaps(uint target, int components, int width, int height,
                                          uint format, uint type, IntPtr data)
        {
            return gluBuild2DMipmaps(target, components, width, height, format, type, data.ToPointer());
        }

        public static unsafe int gluProject(double objx, double objy, double objz,
                      double[] modelMatrix, double[] projMatrix,
                      int[] viewport, ref double winx, ref double winy, ref double winz)
        {
            // The fixed statement pins the three ref targets so the garbage collector cannot move
            // them while native code writes the window coordinates through the pointers.
            fixed (double* pwinx = &winx, pwiny = &winy, pwinz = &winz)
                return gluProject(objx, objy, objz, modelMatrix, projMatrix, viewport,
                                   pwinx, pwiny, pwinz);
        }
        public static unsafe int gluUnProject(double winx, double winy, double winz,
                      double[] modelMatrix, double[] projMatrix,
                      int[] viewport, ref double objx, ref double objy, ref double objz)
        {
            fixed (double* pobjx = &objx, pobjy = &objy, pobjz = &objz)
                return gluUnProject(winx, winy, winz, modelMatrix, projMatrix, viewport,
                                     pobjx, pobjy, pobjz);
        }

        #region Quadrics

        /// <summary>
        /// On failure qobj ends up as IntPtr.Zero and false is returned. On success the caller owns
        /// the handle and must release it once through gluDeleteQuadric.
        /// </summary>
        public static unsafe bool gluNewQuadric(ref IntPtr qobj)
        {
            qobj = new IntPtr(gluNewQuadric());
            return qobj != IntPtr.Zero;
        }


        /// <summary>
        /// After this call the handle refers to freed native memory, so it must not be passed to
        /// any other quadric function.
        /// </summary>
        public static unsafe void gluDeleteQuadric([In] IntPtr qobj)
        {
            gluDeleteQuadric(qobj.ToPointer());
        }

        public static unsafe void gluQuadricNormals([In] IntPtr qobj, uint normals)
        {
            gluQuadricNormals(qobj.ToPointer(), normals);
        }

        public static unsafe void gluQuadricTexture([In] IntPtr qobj, byte textureCoords)
        {
            gluQuadricTexture(qobj.ToPointer(), textureCoords);
        }


        public static unsafe void gluQuadricOrientation([In] IntPtr qobj, uint orientation)
        {
            gluQuadricOrientation(qobj.ToPointer(), orientation);
        }

        public static unsafe void gluQuadricDrawStyle([In] IntPtr qobj, uint drawStyle)
        {
            gluQuadricDrawStyle(qobj.ToPointer(), drawStyle);
        }

        /// <summary>
        /// Builds the cylinder along the z axis, with baseRadius at z = 0 and topRadius at z =
        /// height. slices divide the circumference and stacks divide the height; for example, 16
        /// and 1 give 16 side faces.
        /// </summary>
        public static unsafe void gluCylinder([In] IntPtr qobj, double baseRadius, double topRadius, double height, int slices, int stacks)
        {
            gluCylinder(qobj.ToPointer(), baseRadius, topRadius,
                         height, slices, stacks);
        }

        public static unsafe void gluDisk([In] IntPtr qobj, double innerRadius, double outerRadius,
                                 int slices, int loops)
        {
            gluDisk(qobj.ToPointer(), innerRadius, outerRadius,
                     slices, loops);
        }

        /// <summary>
        /// Angles are in degrees, with startAngle measured clockwise from the positive y axis. For
        /// example, startAngle 0 with sweepAngle 90 draws the quarter between +y and +x.
        /// </summary>
        public static unsafe void gluPartialDisk([In] IntPtr qobj, double innerRadius, double outerRadius,
                                          int slices, int loops, double startAngle,
                                          double sweepAngle)
        {
            gluPartialDisk(qobj.ToPointer(), innerRadius, outerRadius,
                            slices, loops, startAngle, sweepAngle);
        }

        /// <summary>
        /// The sphere is centred on the origin of the current modelview matrix. slices split it
        /// around the z axis and stacks split it from pole to pole.
        /// </summary>
        public static unsafe void gluSphere([In] IntPtr qobj, double radius, int slices, int stacks)
        {
            gluSphere(qobj.ToPointer(), radius, slices, stacks);
        }
        #endregion

    }
    #endregion
}

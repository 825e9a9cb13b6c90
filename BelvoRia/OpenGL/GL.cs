/*
 * Declares P/Invoke entry points into the OpenGL library and the enum values passed to them, so
 * the rest of the program calls GL functions statically on this class. Functions that take a count
 * with an array, a raw byte size, a list of source strings or a log buffer are imported privately.
 * They are exposed through managed overloads that take the count from the array length, pin the
 * data, or build and read a StringBuilder. Several native functions are imported more than once,
 * so callers can pass an array, a buffer offset or an unsafe pointer to the same entry point.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OpenGL
{
    /// <summary>
    /// Statische toegang tot de OpenGL-bibliotheek: alleen de functies en constanten die de 3D-code
    /// aanroept. Buiten Windows verwijst Dh.dll.config "opengl32" naar Mesa (libGL.so.1), die ook de
    /// functies na OpenGL 1.1 (buffers, shaders, framebuffers) rechtstreeks exporteert.
    /// </summary>
    internal abstract class GL
    {
        /// <summary>
        /// Every import names this same library, so one mapping of the name in the runtime
        /// configuration redirects all of them at once.
        /// </summary>
        public const string GL_DLL = "opengl32";

        /// <summary>
        /// Enumerations, bit masks and object names are passed as uint, the width of GLenum,
        /// GLbitfield and GLuint.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glActiveTexture(uint texture);
        [DllImport(GL_DLL)] public static extern void glAttachShader(uint program, uint shader);
        [DllImport(GL_DLL)] public static extern void glBegin(uint mode);
        [DllImport(GL_DLL)] public static extern void glBindBuffer(uint target, uint buffer);
        [DllImport(GL_DLL)] public static extern void glBindFramebuffer(uint target, uint framebuffer);
        [DllImport(GL_DLL)] public static extern void glBindRenderbuffer(uint target, uint renderbuffer);
        [DllImport(GL_DLL)] public static extern void glBindTexture(uint target, uint texture);
        [DllImport(GL_DLL)] public static extern void glBlendColor(float red, float green, float blue, float alpha);
        [DllImport(GL_DLL)] public static extern void glBlendFunc(uint sfactor, uint dfactor);
        /// <summary>
        /// Private: size is a byte count as a pointer-sized integer; callers go through the generic
        /// overload further down, which computes it.
        /// </summary>
        [DllImport(GL_DLL)] static extern void glBufferData(uint target, IntPtr size, IntPtr data, uint usage);
        [DllImport(GL_DLL)] public static extern uint glCheckFramebufferStatus(uint target);
        [DllImport(GL_DLL)] public static extern void glClear(uint mask);
        [DllImport(GL_DLL)] public static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport(GL_DLL)] public static extern void glColor3f(float red, float green, float blue);
        [DllImport(GL_DLL)] public static extern void glColor3ub(byte red, byte green, byte blue);
        [DllImport(GL_DLL)] public static extern void glColor3ubv(byte[] v);
        [DllImport(GL_DLL)] public static extern void glColor4fv(float[] v);
        [DllImport(GL_DLL)] public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);
        [DllImport(GL_DLL)] public static extern void glColor4ubv(byte[] v);
        [DllImport(GL_DLL)] public static extern void glColorPointer(int size, uint type, int stride, IntPtr ptr);
        [DllImport(GL_DLL)] public static extern void glCompileShader(uint shader);
        [DllImport(GL_DLL)] public static extern uint glCreateProgram();
        [DllImport(GL_DLL)] public static extern uint glCreateShader(uint type);
        [DllImport(GL_DLL)] public static extern void glCullFace(uint mode);
        /// <summary>
        /// The Gen and Delete imports with an explicit count are private; the overloads further
        /// down pass the array length as that count.
        /// </summary>
        [DllImport(GL_DLL)] static extern void glDeleteBuffers(int n, uint[] buffers);
        [DllImport(GL_DLL)] static extern void glDeleteFramebuffers(int n, uint[] framebuffers);
        [DllImport(GL_DLL)] public static extern void glDeleteProgram(uint program);
        [DllImport(GL_DLL)] static extern void glDeleteRenderbuffers(int n, uint[] renderbuffers);
        [DllImport(GL_DLL)] public static extern void glDeleteShader(uint shader);
        [DllImport(GL_DLL)] static extern void glDeleteTextures(int n, uint[] textures);
        [DllImport(GL_DLL)] public static extern void glDepthFunc(uint func);
        /// <summary>
        /// GLboolean is one byte, so the flag is passed as a byte such as GL_TRUE or GL_FALSE.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glDepthMask(byte flag);
        [DllImport(GL_DLL)] public static extern void glDisable(uint cap);
        [DllImport(GL_DLL)] public static extern void glDisableClientState(uint cap);
        [DllImport(GL_DLL)] public static extern void glDisableVertexAttribArray(uint index);
        [DllImport(GL_DLL)] public static extern void glDrawArrays(uint mode, int first, int count);
        [DllImport(GL_DLL)] public static extern void glDrawBuffer(uint mode);
        /// <summary>
        /// Private pointer form; the public three-argument overload passes zero, and the array
        /// overloads pass client-side indices instead.
        /// </summary>
        [DllImport(GL_DLL)] static extern void glDrawElements(uint mode, int count, uint type, IntPtr indices);
        [DllImport(GL_DLL)] public static extern void glEnable(uint cap);
        [DllImport(GL_DLL)] public static extern void glEnableClientState(uint cap);
        [DllImport(GL_DLL)] public static extern void glEnableVertexAttribArray(uint index);
        [DllImport(GL_DLL)] public static extern void glEnd();
        [DllImport(GL_DLL)] public static extern void glFramebufferRenderbuffer(uint target, uint attachment, uint renderbuffertarget, uint renderbuffer);
        [DllImport(GL_DLL)] public static extern void glFramebufferTexture2D(uint target, uint attachment, uint textarget, uint texture, int level);
        [DllImport(GL_DLL)] public static extern void glFrontFace(uint mode);
        [DllImport(GL_DLL)] static extern void glGenBuffers(int n, uint[] buffers);
        [DllImport(GL_DLL)] static extern void glGenFramebuffers(int n, uint[] framebuffers);
        [DllImport(GL_DLL)] static extern void glGenRenderbuffers(int n, uint[] renderbuffers);
        [DllImport(GL_DLL)] static extern void glGenTextures(int n, uint[] textures);
        [DllImport(GL_DLL)] public static extern void glGenerateMipmap(uint target);
        [DllImport(GL_DLL)] public static extern int glGetAttribLocation(uint program, string name);
        /// <summary>
        /// Returns the recorded error flag and resets it; zero means no error.
        /// </summary>
        [DllImport(GL_DLL)] public static extern uint glGetError();
        [DllImport(GL_DLL)] public static extern void glGetFloatv(uint pname, float[] @params);
        /// <summary>
        /// With GL_VIEWPORT the array needs four elements: x, y, width and height.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glGetIntegerv(uint pname, int[] @params);
        [DllImport(GL_DLL)] static extern void glGetProgramInfoLog(uint program, int bufSize, int[] length, StringBuilder infoLog);
        [DllImport(GL_DLL)] public static extern void glGetProgramiv(uint program, uint pname, int[] @params);
        [DllImport(GL_DLL)] static extern void glGetShaderInfoLog(uint shader, int bufSize, int[] length, StringBuilder infoLog);
        [DllImport(GL_DLL)] public static extern void glGetShaderiv(uint shader, uint pname, int[] @params);
        [DllImport(GL_DLL)] public static extern int glGetUniformLocation(uint program, string name);
        [DllImport(GL_DLL)] public static extern void glGetUniformfv(uint program, int location, float[] @params);
        [DllImport(GL_DLL)] public static extern void glHint(uint target, uint mode);
        [DllImport(GL_DLL)] public static extern void glLightModelfv(uint pname, float[] @params);
        [DllImport(GL_DLL)] public static extern void glLightModeli(uint pname, int param);
        [DllImport(GL_DLL)] public static extern void glLightfv(uint light, uint pname, float[] @params);
        /// <summary>
        /// The 16-bit pattern selects which pixels of a line are drawn, and factor repeats each
        /// bit, so factor 2 stretches the pattern over 32 pixels.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glLineStipple(int factor, ushort pattern);
        [DllImport(GL_DLL)] public static extern void glLineWidth(float width);
        [DllImport(GL_DLL)] public static extern void glLinkProgram(uint program);
        [DllImport(GL_DLL)] public static extern void glLoadIdentity();
        [DllImport(GL_DLL)] public static extern void glLoadMatrixf(float[] m);
        [DllImport(GL_DLL)] public static extern void glMaterialfv(uint face, uint pname, float[] @params);
        [DllImport(GL_DLL)] public static extern void glMatrixMode(uint mode);
        [DllImport(GL_DLL)] public static extern void glMultMatrixf(float[] m);
        [DllImport(GL_DLL)] public static extern void glNormal3fv(float[] v);
        [DllImport(GL_DLL)] public static extern void glNormalPointer(uint type, int stride, IntPtr ptr);
        [DllImport(GL_DLL)] public static extern void glOrtho(double left, double right, double bottom, double top, double near_val, double far_val);
        [DllImport(GL_DLL)] public static extern void glPolygonMode(uint face, uint mode);
        [DllImport(GL_DLL)] public static extern void glPopAttrib();
        [DllImport(GL_DLL)] public static extern void glPopMatrix();
        [DllImport(GL_DLL)] public static extern void glPushAttrib(uint mask);
        [DllImport(GL_DLL)] public static extern void glPushMatrix();
        [DllImport(GL_DLL)] public static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, IntPtr pixels);
        [DllImport(GL_DLL)] public static extern void glRenderbufferStorage(uint target, uint internalformat, int width, int height);
        [DllImport(GL_DLL)] public static extern void glRotatef(float angle, float x, float y, float z);
        [DllImport(GL_DLL)] public static extern void glScissor(int x, int y, int width, int height);
        [DllImport(GL_DLL)] public static extern void glShadeModel(uint mode);
        /// <summary>
        /// Private: takes an array of sources and optional lengths; the overload further down
        /// passes a single source with null lengths.
        /// </summary>
        [DllImport(GL_DLL)] static extern void glShaderSource(uint shader, int count, string[] @string, int[] length);
        [DllImport(GL_DLL)] public static extern void glTexCoordPointer(int size, uint type, int stride, IntPtr ptr);
        [DllImport(GL_DLL)] public static extern void glTexImage2D(uint target, int level, int internalFormat, int width, int height, int border, uint format, uint type, IntPtr pixels);
        [DllImport(GL_DLL)] public static extern void glTexParameteri(uint target, uint pname, int param);
        [DllImport(GL_DLL)] public static extern void glTranslatef(float x, float y, float z);
        [DllImport(GL_DLL)] public static extern void glUniform1f(int location, float v0);
        [DllImport(GL_DLL)] public static extern void glUniform1i(int location, int v0);
        [DllImport(GL_DLL)] public static extern void glUniform3fv(int location, int count, float[] value);
        [DllImport(GL_DLL)] public static extern void glUniform4fv(int location, int count, float[] value);
        /// <summary>
        /// transpose is marshalled as one byte to match GLboolean, where the default bool
        /// marshalling would pass four bytes.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glUniformMatrix3fv(int location, int count, [MarshalAs(UnmanagedType.I1)] bool transpose, float[] value);
        /// <summary>
        /// For count matrices the array holds 16 * count floats, read column by column unless
        /// transpose is set.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glUniformMatrix4fv(int location, int count, [MarshalAs(UnmanagedType.I1)] bool transpose, float[] value);
        [DllImport(GL_DLL)] public static extern void glUseProgram(uint program);
        [DllImport(GL_DLL)] public static extern void glVertex3f(float x, float y, float z);
        [DllImport(GL_DLL)] public static extern void glVertexAttrib3fv(uint index, float[] v);
        [DllImport(GL_DLL)] public static extern void glVertexAttrib4f(uint index, float x, float y, float z, float w);
        [DllImport(GL_DLL)] public static extern void glVertexAttrib4fv(uint index, float[] v);
        [DllImport(GL_DLL)] public static extern void glVertexAttrib4ubv(uint index, byte[] v);
        [DllImport(GL_DLL)] public static extern void glVertexAttribPointer(uint index, int size, uint type, [MarshalAs(UnmanagedType.I1)] bool normalized, int stride, IntPtr pointer);
        [DllImport(GL_DLL)] public static extern void glVertexPointer(int size, uint type, int stride, IntPtr ptr);
        [DllImport(GL_DLL)] public static extern void glViewport(int x, int y, int width, int height);
        /// <summary>
        /// Each array overload creates or deletes as many names as the array has elements; a
        /// uint[3] receives three new buffer names.
        /// </summary>
        public static void glGenBuffers(uint[] Namen) { glGenBuffers(Namen.Length, Namen); }
        public static void glDeleteBuffers(uint[] Namen) { glDeleteBuffers(Namen.Length, Namen); }
        public static void glGenFramebuffers(uint[] Namen) { glGenFramebuffers(Namen.Length, Namen); }
        public static void glDeleteFramebuffers(uint[] Namen) { glDeleteFramebuffers(Namen.Length, Namen); }
        public static void glGenRenderbuffers(uint[] Namen) { glGenRenderbuffers(Namen.Length, Namen); }
        public static void glDeleteRenderbuffers(uint[] Namen) { glDeleteRenderbuffers(Namen.Length, Namen); }
        public static void glGenTextures(uint[] Namen) { glGenTextures(Namen.Length, Namen); }
        public static void glDeleteTextures(uint[] Namen) { glDeleteTextures(Namen.Length, Namen); }
        [DllImport(GL_DLL)] static extern IntPtr glGetString(uint name);
        /// <summary>
        /// If glGetString returns a null pointer, PtrToStringAnsi gives null, so callers must allow
        /// for a null string.
        /// </summary>
        public static string glGetStringAnsi(uint name) { return Marshal.PtrToStringAnsi(glGetString(name)); }

        /// <summary>
        /// Passes the array's size in bytes as Length * Marshal.SizeOf(T); for example, 12 floats
        /// give 12 * 4 = 48 bytes.
        /// </summary>
        public static void glBufferData<T>(uint target, T[] data, uint usage) where T : struct
        {
            // Pins the array so the garbage collector cannot move it while GL copies it; the
            // handle is freed in finally, even when the call throws.
            GCHandle Vast = GCHandle.Alloc(data, GCHandleType.Pinned);
            try { glBufferData(target, (IntPtr)(data.Length * Marshal.SizeOf(typeof(T))), Vast.AddrOfPinnedObject(), usage); }
            finally { Vast.Free(); }
        }
        /// <summary>
        /// Reads indices from the bound GL_ELEMENT_ARRAY_BUFFER, where the zero pointer is a byte
        /// offset to its start.
        /// </summary>
        public static void glDrawElements(uint mode, int count, uint type) { glDrawElements(mode, count, type, IntPtr.Zero); }
        /// <summary>
        /// For these 32-bit arrays, type is GL_UNSIGNED_INT, and count must not exceed the array
        /// length.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glDrawElements(uint mode, int count, uint type, uint[] indices);
        [DllImport(GL_DLL)] public static extern void glDrawElements(uint mode, int count, uint type, int[] indices);
        /// <summary>
        /// Float overload, for example for depth with GL_DEPTH_COMPONENT and GL_FLOAT; the array
        /// needs width * height * components elements, so a 1 by 1 depth read needs one float.
        /// </summary>
        [DllImport(GL_DLL)] public static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, float[] pixels);
        /// <summary>
        /// A null length array tells GL that the single source is null-terminated, which the string
        /// marshaller provides.
        /// </summary>
        public static void glShaderSource(uint shader, string Code) { glShaderSource(shader, 1, new[] { Code }, null); }
        /// <summary>
        /// The StringBuilder is sized to bufSize, so GL writes at most bufSize characters including
        /// the terminator; the written length is not requested, and the text ends at the
        /// terminator.
        /// </summary>
        public static void glGetShaderInfoLog(uint shader, int bufSize, out string infoLog)
        {
            StringBuilder Log = new StringBuilder(bufSize);
            glGetShaderInfoLog(shader, bufSize, null, Log);
            infoLog = Log.ToString();
        }
        /// <summary>
        /// Same as for shaders, for the link log of a program.
        /// </summary>
        public static void glGetProgramInfoLog(uint program, int bufSize, out string infoLog)
        {
            StringBuilder Log = new StringBuilder(bufSize);
            glGetProgramInfoLog(program, bufSize, null, Log);
            infoLog = Log.ToString();
        }
        /// <summary>
        /// offset is a byte offset into the bound GL_ARRAY_BUFFER: with interleaved positions and
        /// normals of three floats each, stride is 24 and the normal starts at offset 12.
        /// </summary>
        public static void glVertexAttribPointer(uint index, int size, uint type, bool normalized, int stride, int offset) { glVertexAttribPointer(index, size, type, normalized, stride, (IntPtr)offset); }
        [DllImport(GL_DLL)] public static extern void glVertexAttribPointer(uint index, int size, uint type, [MarshalAs(UnmanagedType.I1)] bool normalized, int stride, float[] pointer);
        [DllImport(GL_DLL)] public static extern void glVertexPointer(int size, uint type, int stride, float[] ptr);
        /// <summary>
        /// GL stores these addresses and reads the data only when drawing, so the caller must keep
        /// the memory fixed until its draw calls are done.
        /// </summary>
        [DllImport(GL_DLL)] public static extern unsafe void glVertexPointer(int size, uint type, int stride, void* ptr);
        [DllImport(GL_DLL)] public static extern unsafe void glNormalPointer(uint type, int stride, void* ptr);
        [DllImport(GL_DLL)] public static extern unsafe void glTexCoordPointer(int size, uint type, int stride, void* ptr);
        [DllImport(GL_DLL)] public static extern unsafe void glColorPointer(int size, uint type, int stride, void* ptr);

        /// <summary>
        /// Numeric enums of the OpenGL headers; they are int, but as constants within range they
        /// convert implicitly to the uint and byte parameters above.
        /// </summary>
        public const int GL_AMBIENT = 0x1200;
        public const int GL_ARRAY_BUFFER = 0x8892;
        public const int GL_BACK = 0x0405;
        /// <summary>
        /// GL_BGR and GL_BGR_EXT have the same value, so either name may be used.
        /// </summary>
        public const int GL_BGR = 0x80E0;
        public const int GL_BGRA = 0x80E1;
        public const int GL_BGR_EXT = 0x80E0;
        public const int GL_BLEND = 0x0BE2;
        public const int GL_CCW = 0x0901;
        public const int GL_CLAMP_TO_EDGE = 0x812F;
        public const int GL_COLOR_ARRAY = 0x8076;
        public const int GL_COLOR_ATTACHMENT0 = 0x8CE0;
        /// <summary>
        /// The buffer bits are masks for glClear and combine with |: color and depth together give
        /// 0x4100.
        /// </summary>
        public const int GL_COLOR_BUFFER_BIT = 0x00004000;
        public const int GL_COLOR_CLEAR_VALUE = 0x0C22;
        public const int GL_COLOR_MATERIAL = 0x0B57;
        public const int GL_COMPILE_STATUS = 0x8B81;
        public const int GL_CONSTANT_ALPHA = 0x8003;
        public const int GL_CULL_FACE = 0x0B44;
        public const int GL_DEPTH_ATTACHMENT = 0x8D00;
        public const int GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const int GL_DEPTH_COMPONENT = 0x1902;
        public const int GL_DEPTH_COMPONENT32 = 0x81A7;
        public const int GL_DEPTH_TEST = 0x0B71;
        public const int GL_DIFFUSE = 0x1201;
        public const int GL_ELEMENT_ARRAY_BUFFER = 0x8893;
        public const int GL_EXTENSIONS = 0x1F03;
        public const int GL_FALSE = 0;
        public const int GL_FILL = 0x1B02;
        public const int GL_FLOAT = 0x1406;
        public const int GL_FRAGMENT_SHADER = 0x8B30;
        public const int GL_FRAMEBUFFER = 0x8D40;
        public const int GL_FRAMEBUFFER_BINDING_EXT = 0x8CA6;
        public const int GL_FRAMEBUFFER_COMPLETE = 0x8CD5;
        public const int GL_FRONT = 0x0404;
        public const int GL_FRONT_AND_BACK = 0x0408;
        public const int GL_GENERATE_MIPMAP = 0x8191;
        public const int GL_INVALID_VALUE = 0x0501;
        public const int GL_LEQUAL = 0x0203;
        public const int GL_LESS = 0x0201;
        /// <summary>
        /// Further lights follow GL_LIGHT0 by their index.
        /// </summary>
        public const int GL_LIGHT0 = 0x4000;
        public const int GL_LIGHTING = 0x0B50;
        public const int GL_LIGHTING_BIT = 0x00000040;
        public const int GL_LIGHT_MODEL_AMBIENT = 0x0B53;
        public const int GL_LIGHT_MODEL_TWO_SIDE = 0x0B52;
        public const int GL_LINE = 0x1B01;
        public const int GL_LINEAR = 0x2601;
        public const int GL_LINEAR_MIPMAP_LINEAR = 0x2703;
        public const int GL_LINES = 0x0001;
        public const int GL_LINE_BIT = 0x00000004;
        public const int GL_LINE_SMOOTH = 0x0B20;
        public const int GL_LINE_SMOOTH_HINT = 0x0C52;
        public const int GL_LINE_STIPPLE = 0x0B24;
        public const int GL_LINK_STATUS = 0x8B82;
        /// <summary>
        /// GL_MODELVIEW and GL_PROJECTION select the matrix stack that glMatrixMode makes current
        /// for glLoadMatrixf, glPushMatrix and glPopMatrix.
        /// </summary>
        public const int GL_MODELVIEW = 0x1700;
        public const int GL_NEAREST = 0x2600;
        public const int GL_NICEST = 0x1102;
        public const int GL_NONE = 0;
        public const int GL_NORMALIZE = 0x0BA1;
        public const int GL_NORMAL_ARRAY = 0x8075;
        public const int GL_ONE_MINUS_CONSTANT_ALPHA = 0x8004;
        public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const int GL_PERSPECTIVE_CORRECTION_HINT = 0x0C50;
        public const int GL_POLYGON_BIT = 0x00000008;
        public const int GL_POLYGON_MODE = 0x0B40;
        public const int GL_POSITION = 0x1203;
        public const int GL_PROJECTION = 0x1701;
        public const int GL_RENDERBUFFER = 0x8D41;
        public const int GL_RENDERER = 0x1F01;
        public const int GL_RGB = 0x1907;
        public const int GL_RGBA = 0x1908;
        public const int GL_SCISSOR_TEST = 0x0C11;
        public const int GL_SHADING_LANGUAGE_VERSION = 0x8B8C;
        public const int GL_SHININESS = 0x1601;
        public const int GL_SMOOTH = 0x1D01;
        public const int GL_SPECULAR = 0x1202;
        public const int GL_SRC_ALPHA = 0x0302;
        public const int GL_STATIC_DRAW = 0x88E4;
        /// <summary>
        /// Texture units are GL_TEXTURE0 plus their index, so GL_TEXTURE2 equals GL_TEXTURE0 + 2;
        /// only the units listed here have names.
        /// </summary>
        public const int GL_TEXTURE0 = 0x84C0;
        public const int GL_TEXTURE2 = 0x84C2;
        public const int GL_TEXTURE4 = 0x84C4;
        public const int GL_TEXTURE5 = 0x84C5;
        public const int GL_TEXTURE_2D = 0x0DE1;
        public const int GL_TEXTURE_COORD_ARRAY = 0x8078;
        public const int GL_TEXTURE_MAG_FILTER = 0x2800;
        public const int GL_TEXTURE_MIN_FILTER = 0x2801;
        public const int GL_TEXTURE_WRAP_S = 0x2802;
        public const int GL_TEXTURE_WRAP_T = 0x2803;
        public const int GL_TRIANGLES = 0x0004;
        public const int GL_TRUE = 1;
        public const int GL_UNSIGNED_BYTE = 0x1401;
        public const int GL_UNSIGNED_INT = 0x1405;
        public const int GL_VENDOR = 0x1F00;
        public const int GL_VERSION = 0x1F02;
        public const int GL_VERTEX_ARRAY = 0x8074;
        public const int GL_VERTEX_SHADER = 0x8B31;
        public const int GL_VIEWPORT = 0x0BA2;    }
}

namespace OpenGL
{
    /// <summary>
    /// OpenGL-constanten van de vaste-functie-weergave (BasisAfbeelding.Volledig.cs), met dezelfde waarden als in <see cref="GL"/>.
    /// </summary>
    internal abstract class GL_CONST
    {
        public const int GL_FALSE = GL.GL_FALSE;
        public const int GL_TRUE = GL.GL_TRUE;
        public const int GL_FRONT_AND_BACK = GL.GL_FRONT_AND_BACK;
        public const int GL_LIGHT0 = GL.GL_LIGHT0;
        public const int GL_LIGHT_MODEL_AMBIENT = GL.GL_LIGHT_MODEL_AMBIENT;
        public const int GL_LIGHT_MODEL_TWO_SIDE = GL.GL_LIGHT_MODEL_TWO_SIDE;
        public const int GL_MODELVIEW_MATRIX = 0x0BA6;
        public const int GL_SPECULAR = GL.GL_SPECULAR;
    }

    /// <summary>
    /// Soorten terugroepfuncties van de GLU-tesselator (gluTessCallback).
    /// </summary>
    internal enum GLU_TessCallback_Type : uint
    {
        GLU_TESS_BEGIN = 100100,
        GLU_TESS_VERTEX = 100101,
        GLU_TESS_END = 100102,
        GLU_TESS_ERROR = 100103,
        GLU_TESS_EDGE_FLAG = 100104
    }

    /// <summary>
    /// Soorten primitieven (glBegin, glDrawArrays) van de lijnafbeeldingen.
    /// </summary>
    internal enum BeginMode : uint
    {
        Lines = GL.GL_LINES,
        LineStrip = 0x0003
    }
}

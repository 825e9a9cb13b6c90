/*
 * Compiles the vertex and fragment shader sources stored in the project resources, links them into
 * one program and caches the attribute and uniform locations that drawing code reads through the
 * static getters. InitShaders must run once with a current GL context before any getter is used;
 * until then every location is 0 and LampenUniforms is null. It also fixes the texture-unit
 * layout. Samplers get units 0, 2 and 4 for Tableau, Bumpmap and depth, and unit 5 plus the lamp
 * index for each lamp's depth texture, matching the *TextureUnit getters. Drawing code shares this
 * program and sets the per-element uniforms itself before each draw.
 */
using BelvoRia;
using BelvoRia.Properties;
using OpenGL;
using System;

namespace Afbeelden3D
{
    internal static class SP
    {
        #region Constanten

        /// <summary>
        /// Values written to uElemType before a draw call; volume drawing sends cElemTypeVolume.
        /// </summary>
        public const int cElemTypeMarkeer = 0;
        public const int cElemTypeLijn = 1;
        public const int cElemTypeVlak = 2;
        public const int cElemTypeVolume = 3;
        public const int cElemTypeTekst = 1;

        #endregion

        #region Globale variabelen en dergelijke

        /// <summary>
        /// Filled by InitShaders; mShaderProgram is written last, so it stays 0 until InitShaders
        /// has reached its end.
        /// </summary>
        private static uint mShaderProgram;
        private static uint mVertexCoorAttribute;
        private static uint mNormaalAttribute;
        private static uint mKleurAttribute;
        private static uint mTextuurCoorAttribute;
        private static uint mTangentAttribute;
        private static int mModelviewMatrixUniform;
        private static int mProjectieMatrixUniform;
        private static int mRotatieMatrixUniform;
        private static int mTableauTexturingUniform;
        private static int mTableauVormTexturingUniform;
        private static int mBumpmapTexturingUniform;
        private static int mTableauSamplerUniform;
        private static int mBumpmapSamplerUniform;
        private static int mBiTangentUniform;
        private static int mMengKleurUniform;
        private static int mElemTypeUniform;
        private static int mElemPositieUniform;
        private static int mZoomSchaalUniform;
        private static int mPickingUniform;
        private static int mVloedlichtUniform;
        private static int mLichtvalUniform;
        private static int mOmgevingLichtNiveauUniform;
        private static int mDiffuusLichtNiveauUniform;
        private static int mSchitteringLichtNiveauUniform;
        private static int mSchitteringMateriaalUniform;
        private static int mToonSlagschaduwUniform;
        private static int mSlagschaduwVerzadigingUniform;
        private static int mDiepteMatrixUniform;
        private static int mDiepteSamplerUniform;
        /// <summary>
        /// One entry per lamp slot, indexed like uLamp[i] in the shader; null until InitShaders has
        /// run.
        /// </summary>
        private static LampUniformsStruct[] mLampenUniforms;
        private static int mLichtAttenuatieAfstandUniform;
        private static int mShadowMappingUniform;

        #endregion

        #region Getters

        public static uint ShaderProgram { get => mShaderProgram; }
        public static uint VertexCoorAttribute { get => mVertexCoorAttribute; }
        public static uint NormaalAttribute { get => mNormaalAttribute; }
        public static uint KleurAttribute { get => mKleurAttribute; }
        public static uint TextuurCoorAttribute { get => mTextuurCoorAttribute; }
        public static uint TangentAttribute { get => mTangentAttribute; }
        public static int ModelviewMatrixUniform { get => mModelviewMatrixUniform; }
        public static int ProjectieMatrixUniform { get => mProjectieMatrixUniform; }
        public static int RotatieMatrixUniform { get => mRotatieMatrixUniform; }
        public static int TableauTexturingUniform { get => mTableauTexturingUniform; }
        public static int TableauVormTexturingUniform { get => mTableauVormTexturingUniform; }
        public static int BumpmapTexturingUniform { get => mBumpmapTexturingUniform; }
        public static int TableauSamplerUniform { get => mTableauSamplerUniform; }
        /// <summary>
        /// Texture units are GL_TEXTUREn enum values for glActiveTexture; InitShaders subtracts
        /// GL_TEXTURE0 to get the index a sampler uniform needs, which is 0 here.
        /// </summary>
        public static uint TableauTextureUnit { get { return GL.GL_TEXTURE0; } }
        public static int BumpmapSamplerUniform { get => mBumpmapSamplerUniform; }
        /// <summary>
        /// Unit index 2, the value given to the Bumpmap sampler.
        /// </summary>
        public static uint BumpmapTextureUnit { get { return GL.GL_TEXTURE2; } }
        public static int BiTangentUniform { get => mBiTangentUniform; }
        public static int MengKleurUniform { get => mMengKleurUniform; }
        public static int ElemTypeUniform { get => mElemTypeUniform; }
        public static int ElemPositieUniform { get => mElemPositieUniform; }
        public static int ZoomSchaalUniform { get => mZoomSchaalUniform; }
        public static int PickingUniform { get => mPickingUniform; }
        public static int VloedlichtUniform { get => mVloedlichtUniform; }
        public static int LichtvalUniform { get => mLichtvalUniform; }
        public static int OmgevingLichtNiveauUniform { get => mOmgevingLichtNiveauUniform; }
        public static int DiffuusLichtNiveauUniform { get => mDiffuusLichtNiveauUniform; }
        public static int SchitteringLichtNiveauUniform { get => mSchitteringLichtNiveauUniform; }
        public static int SchitteringMateriaalUniform { get => mSchitteringMateriaalUniform; }
        public static int ToonSlagschaduwUniform { get => mToonSlagschaduwUniform; }
        public static int SlagschaduwVerzadigingUniform { get => mSlagschaduwVerzadigingUniform; }
        public static int DiepteMatrixUniform { get => mDiepteMatrixUniform; }
        public static int DiepteSamplerUniform { get => mDiepteSamplerUniform; }
        /// <summary>
        /// Unit index 4 for the shared depth sampler; the lamp depth textures take the units after
        /// it.
        /// </summary>
        public static uint DiepteTextureUnit { get { return GL.GL_TEXTURE4; } }
        public static LampUniformsStruct[] LampenUniforms { get => mLampenUniforms; }
        public static int LichtAttenuatieAfstandUniform { get => mLichtAttenuatieAfstandUniform; }
        public static int ShadowMappingUniform { get => mShadowMappingUniform; }
        #endregion

        #region Structs

        /// <summary>
        /// Locations for one element of the shader's uLamp struct array and its separate
        /// uLampDiepteSampler entry, plus the texture unit that lamp's depth texture must be bound
        /// to.
        /// </summary>
        public struct LampUniformsStruct
        {
            public int PositieUniform;
            public int RichtingUniform;
            public int CosBuitenHoekUniform;
            public int CosBinnenHoekUniform;
            public int KleurUniform;
            public int DiffuusLichtNiveauUniform;
            public int SchitteringLichtNiveauUniform;
            public int DiepteMatrixUniform;
            public int DiepteSamplerUniform;
            /// <summary>
            /// GL_TEXTURE5 plus the lamp index, so lamp 0 uses unit 5 and lamp 2 uses unit 7.
            /// </summary>
            public uint DiepteTextureUnit;
        }

        #endregion

        #region Subs


        /// <summary>
        /// Returns false when a shader source is blank or a stage yields 0; compile and link errors
        /// throw instead, carrying the driver's info log.
        /// </summary>
        public static bool InitShaders()
        {
            string VertexShaderCode = GeefShaderCode(GL.GL_VERTEX_SHADER);
            uint VertexShader = GeefShader(GL.GL_VERTEX_SHADER, VertexShaderCode);
            if (VertexShader == 0) return false;
            string FragmentShaderCode = GeefShaderCode(GL.GL_FRAGMENT_SHADER);
            uint FragmentShader = GeefShader(GL.GL_FRAGMENT_SHADER, FragmentShaderCode);
            if (FragmentShader == 0) return false;
            uint SP = GeefShaderProgram(VertexShader, FragmentShader);
            if (SP == 0) return false;

            // glUniform calls write into the program in use, so it must be current before the
            // sampler indices and default values below are set.
            GL.glUseProgram(SP);

            mVertexCoorAttribute = (uint)GL.glGetAttribLocation(SP, "aVertexCoor");
            // Only the position array is enabled here, and it stays enabled; normal, tangent and
            // texture-coordinate arrays are enabled and disabled by each draw call.
            GL.glEnableVertexAttribArray(mVertexCoorAttribute);
            mNormaalAttribute = (uint)GL.glGetAttribLocation(SP, "aNormaal");
            mTangentAttribute = (uint)GL.glGetAttribLocation(SP, "aTangent");
            mTextuurCoorAttribute = (uint)GL.glGetAttribLocation(SP, "aTextuurCoor");
            mKleurAttribute = (uint)GL.glGetAttribLocation(SP, "aKleur");
            mTableauSamplerUniform = GL.glGetUniformLocation(SP, "uTableauSampler");
            // Points the sampler at unit index 0, the unit TableauTextureUnit names, so a texture
            // bound there at draw time feeds this sampler.
            GL.glUniform1i(mTableauSamplerUniform, (int)TableauTextureUnit - (int)GL.GL_TEXTURE0);
            mBumpmapSamplerUniform = GL.glGetUniformLocation(SP, "uBumpmapSampler");
            GL.glUniform1i(mBumpmapSamplerUniform, (int)BumpmapTextureUnit - (int)GL.GL_TEXTURE0);
            mTableauTexturingUniform = GL.glGetUniformLocation(SP, "uTableauTexturing");
            mTableauVormTexturingUniform = GL.glGetUniformLocation(SP, "uTableauVormTexturing");
            mBumpmapTexturingUniform = GL.glGetUniformLocation(SP, "uBumpmapTexturing");
            mBiTangentUniform = GL.glGetUniformLocation(SP, "uBiTangent");
            mMengKleurUniform = GL.glGetUniformLocation(SP, "uMengKleur");
            mElemTypeUniform = GL.glGetUniformLocation(SP, "uElemType");
            mElemPositieUniform = GL.glGetUniformLocation(SP, "uElemPositie");
            mZoomSchaalUniform = GL.glGetUniformLocation(SP, "uZoomSchaal");
            mPickingUniform = GL.glGetUniformLocation(SP, "uPicking");
            mShadowMappingUniform = GL.glGetUniformLocation(SP, "uShadowMapping");
            mModelviewMatrixUniform = GL.glGetUniformLocation(SP, "uModelviewMatrix");
            mProjectieMatrixUniform = GL.glGetUniformLocation(SP, "uProjectieMatrix");
            mRotatieMatrixUniform = GL.glGetUniformLocation(SP, "uRotatieMatrix");
            mVloedlichtUniform = GL.glGetUniformLocation(SP, "uVloedlicht");
            mLichtvalUniform = GL.glGetUniformLocation(SP, "uLichtval");
            mOmgevingLichtNiveauUniform = GL.glGetUniformLocation(SP, "uOmgevingLichtNiveau");
            mDiffuusLichtNiveauUniform = GL.glGetUniformLocation(SP, "uDiffuusLichtNiveau");
            mSchitteringLichtNiveauUniform = GL.glGetUniformLocation(SP, "uSchitteringLichtNiveau");
            mSchitteringMateriaalUniform = GL.glGetUniformLocation(SP, "uSchitteringMateriaal");
            mToonSlagschaduwUniform = GL.glGetUniformLocation(SP, "uToonSlagschaduw");
            mSlagschaduwVerzadigingUniform = GL.glGetUniformLocation(SP, "uSlagschaduwVerzadiging");
            mDiepteMatrixUniform = GL.glGetUniformLocation(SP, "uDiepteMatrix");
            mDiepteSamplerUniform = GL.glGetUniformLocation(SP, "uDiepteSampler");
            GL.glUniform1i(mDiepteSamplerUniform, (int)DiepteTextureUnit - (int)GL.GL_TEXTURE0);
            // Locations are looked up by composed names such as uLamp[0].positie; a name the
            // shader does not contain gives -1, which later glUniform calls ignore.
            mLampenUniforms = new LampUniformsStruct[Lamp.MaxAantal];
            for (int inx = 0; inx < mLampenUniforms.Length; inx++)
            {
                LampUniformsStruct lus = new LampUniformsStruct();
                string lampprefix = "uLamp[" + inx + "].";
                lus.PositieUniform = GL.glGetUniformLocation(SP, lampprefix + "positie");
                lus.RichtingUniform = GL.glGetUniformLocation(SP, lampprefix + "richting");
                lus.CosBuitenHoekUniform = GL.glGetUniformLocation(SP, lampprefix + "cosBuitenHoek");
                // Each lamp starts with a cosine bound of 2.0, above any real cosine, until lamp
                // code writes its own value.
                GL.glUniform1f(lus.CosBuitenHoekUniform, 2.00f);
                lus.CosBinnenHoekUniform = GL.glGetUniformLocation(SP, lampprefix + "cosBinnenHoek");
                lus.KleurUniform = GL.glGetUniformLocation(SP, lampprefix + "kleur");
                lus.DiffuusLichtNiveauUniform = GL.glGetUniformLocation(SP, lampprefix + "diffuusLichtNiveau");
                lus.SchitteringLichtNiveauUniform = GL.glGetUniformLocation(SP, lampprefix + "schitteringLichtNiveau");
                lus.DiepteMatrixUniform = GL.glGetUniformLocation(SP, lampprefix + "diepteMatrix");
                lus.DiepteSamplerUniform = GL.glGetUniformLocation(SP, "uLampDiepteSampler[" + inx + "]");
                // Sampler index is 4 + 1 + inx, the same unit as DiepteTextureUnit below: lamp 1
                // samples index 6 and its texture binds to GL_TEXTURE6.
                GL.glUniform1i(lus.DiepteSamplerUniform, (int)DiepteTextureUnit - (int)GL.GL_TEXTURE0 + 1 + inx);
                lus.DiepteTextureUnit = GL.GL_TEXTURE5 + (uint)inx;
                mLampenUniforms[inx] = lus;
            }
            mLichtAttenuatieAfstandUniform = GL.glGetUniformLocation(SP, "uLichtAttenuatieAfstand");
            float schmat = 50F;
            // This exponent is set once here and no location for it is kept, so it is the same for
            // every element drawn.
            GL.glUniform1f(GL.glGetUniformLocation(SP, "uSchitteringMateriaalMacht"), schmat);

            mShaderProgram = SP;
            return true;
        }

        /// <summary>
        /// Attaches both stages and links them; a failed glCreateProgram throws, and a failed link
        /// deletes the program and throws with up to 1000 characters of its log.
        /// </summary>
        private static uint GeefShaderProgram(uint VertexShader, uint FragmentShader)
        {
            uint SP = GL.glCreateProgram();
            if (SP == 0)
                throw new Exception("Shader program kon niet gemaakt worden");
            GL.glAttachShader(SP, VertexShader);
            GL.glAttachShader(SP, FragmentShader);
            GL.glLinkProgram(SP);
            int[] Resultaat = new int[1];
            GL.glGetProgramiv(SP, GL.GL_LINK_STATUS, Resultaat);
            if (Resultaat[0] == 0)
            {
                GL.glGetProgramInfoLog(SP, 1000, out string Fout);
                GL.glDeleteProgram(SP);
                throw new Exception("Shader program kon niet gelinkt worden. Details:   " + Fout);
            }
            return SP;
        }

        /// <summary>
        /// Returns 0 without any GL call for blank source or a stage other than vertex or fragment,
        /// which InitShaders treats as failure; a compile error deletes the shader and throws with
        /// its log.
        /// </summary>
        private static uint GeefShader(uint ShaderType, string ShaderCode)
        {
            if (string.IsNullOrWhiteSpace(ShaderCode)) return 0;
            if (ShaderType != GL.GL_VERTEX_SHADER && ShaderType != GL.GL_FRAGMENT_SHADER) return 0;
            uint Shader = GL.glCreateShader(ShaderType);
            if (Shader == 0)
                throw new Exception("Shader kon niet gemaakt worden");
            GL.glShaderSource(Shader, ShaderCode);
            GL.glCompileShader(Shader);
            int[] Resultaat = new int[1];
            GL.glGetShaderiv(Shader, GL.GL_COMPILE_STATUS, Resultaat);
            if (Resultaat[0] == 0)
            {
                GL.glGetShaderInfoLog(Shader, 1000, out string Fout);
                GL.glDeleteShader(Shader);
                throw new Exception("Shader kon niet gecompileerd worden. Details:   " + Fout);
            }
            return Shader;
        }

        /// <summary>
        /// Maps a stage to its GLSL source in the resources; any other stage gives null, which
        /// GeefShader then rejects.
        /// </summary>
        private static string GeefShaderCode(uint ShaderType)
        {
            if (ShaderType == GL.GL_VERTEX_SHADER)
                return Resources.CodeVertexShader;
            if (ShaderType == GL.GL_FRAGMENT_SHADER)
                return Resources.CodeFragmentShader;
            return null;
        }

        #endregion
    }
}

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using OpenGL;
using LorsaLin;
using FenleRex;
using DhGeometrie;
using BelvoRia;

namespace Afbeelden3D
{
    /// <summary>
    /// Lijst met <see cref="Afbeelden3D.BasisAfbeelding"/>
    ///  van hetzelfde element.
    /// </summary>
    internal class ElementAfbeelding : List<BasisAfbeelding>, IDisposable
    {
        /// <summary>
        /// De afbeeldmodus voor deze lijst.
        /// </summary>
        private readonly Afbeeldingen.AfbeeldModi mAfbeeldModus;
        /// <summary>
        /// De afbeeldmodus voor deze lijst van afbeeldingen.
        /// </summary>
        public Afbeeldingen.AfbeeldModi AfbeeldModus
        {
            get { return mAfbeeldModus; }
        }
        /// <summary>
        /// Of de lijst getekend wordt in de opaak-huile.
        /// </summary>
        public bool IsOpaak
        {
            get { return mIsOpaak; }
        }
        /// <summary>
        /// Of deze lijst getekend wordt in de transparant-huile.
        /// </summary>
        public bool IsTransparant
        {
            get { return !mIsOpaak; }
        }
        /// <summary>
        /// Het element bij deze lijst van afbeeldingen.
        /// </summary>
        public DhGeometrie.DhGeElement Element
        {
            get { return mElement; }
        }
        /// <summary>
        /// Of de lijst getekend wordt in de opaak-huile of in de transparant-huile. Default is opaak-huile.
        /// </summary>
        private bool mIsOpaak = true;
        /// <summary>
        /// Het element bij deze lijst van afbeeldingen.
        /// </summary>
        private DhGeometrie.DhGeElement mElement;
        /// <summary>
        /// Instantieert een nieuwe lijst met de gegeven instellingen.
        /// </summary>
        public ElementAfbeelding(Afbeeldingen.AfbeeldModi AfbeeldModus, DhGeometrie.DhGeElement HetElement, bool IsOpaak = true)
        {
            this.mAfbeeldModus = AfbeeldModus;
            this.mElement = HetElement;
            this.mIsOpaak = IsOpaak;
        }

        // ===============
        #region IDisposable Members

        /// <summary>
        /// Geef alle BasisAfbeelding's in deze lijst vrij.
        /// </summary>
        public void Dispose()
        {
            // Only the shapes are released; the list itself keeps its items, so it must not be
            // drawn after this call.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Teken deze lijst van afbeeldingen.
        /// </summary>
        public void Teken(double ZoomSchaal, bool Kleurloos = false)
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Teken(ZoomSchaal, Kleurloos);
            }
        }

        /// <summary>
        /// Teken deze lijst van afbeeldingen in de simpele vorm.
        /// </summary>
        public void TekenSimpel(double ZoomSchaal)
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].TekenSimpel(ZoomSchaal);
            }
        }

        /// <summary>
        /// Teken deze lijst van afbeeldingen voor de diepte-visualisatie.
        /// </summary>
        public void TekenDiepte(double ZoomSchaal)
        {
            for (int i = 0; i < this.Count; i++)
            {
                BasisAfbeelding Afbeelding = this[i];
                // Strongly transparent shapes are skipped here. Writing them into the depth buffer
                // would cut away geometry behind a shape that can barely be seen.
                if (!Afbeelding.IsSterkTransparant) Afbeelding.TekenSimpel(ZoomSchaal);
            }
        }
        
        /// <summary>
        /// Voeg een afbeelding aan deze lijst toe.
        /// </summary>
        public new void Add(BasisAfbeelding item)
        {
            // The list's mode is pushed onto every shape that is added. For a
            // GeometrischeAfbeelding this setter creates or deletes the GPU buffer, so a shape
            // only gets its vertex buffer once it is added to a list with mode OpenGL33.
            item.AfbeeldModus = mAfbeeldModus;
            base.Add(item);
        }
        /// <summary>
        /// Voeg afbeeldingen aan deze lijst toe.
        /// </summary>
        public new void AddRange(IEnumerable<BasisAfbeelding> collection)
        {
            // The mode is set on the whole collection before base.AddRange enumerates it again, so
            // the collection has to give the same items twice; a lazy sequence that builds new
            // objects would add shapes whose mode was never set.
            foreach (BasisAfbeelding Afb in collection) Afb.AfbeeldModus = mAfbeeldModus;
            base.AddRange(collection);
        }
        /// <summary>
        /// Voeg een afbeelding op de gegeven positie in deze lijst toe.
        /// </summary>
        public new void Insert(int index, BasisAfbeelding item)
        {
            item.AfbeeldModus = mAfbeeldModus;
            base.Insert(index, item);
        }
        /// <summary>
        /// Voeg afbeeldingen op de gegeven positie in deze lijst toe.
        /// </summary>
        public new void InsertRange(int index, IEnumerable<BasisAfbeelding> collection)
        {
            // As in AddRange, the collection is enumerated twice and has to give the same items
            // both times.
            foreach (BasisAfbeelding Afb in collection) Afb.AfbeeldModus = mAfbeeldModus;
            base.InsertRange(index, collection);
        }
    }
    /// <summary>
    /// Afbeelden in 3D.
    /// </summary>
    internal abstract class BasisAfbeelding : IDisposable
    {
        /// <summary>
        /// De RGB-kleur waarin deze afbeelding wordt getekend.
        /// </summary>
        protected byte[] mKleur;
        /// <summary>
        /// De afbeeldmodus voor deze afbeelding.
        /// </summary>
        protected Afbeeldingen.AfbeeldModi mAfbeeldModus;
        /// <summary>
        /// De afbeeldmodus voor deze afbeelding.
        /// </summary>
        public abstract Afbeeldingen.AfbeeldModi AfbeeldModus { get; internal set; }
        /// <summary>
        /// De buffer-namen.
        /// </summary>
        protected uint[] mBufferNamen;
        /// <summary>
        /// Of deze afbeelding is vrijgegeven.
        /// </summary>
        protected bool mIsDisposed = false;
        /// <summary>
        /// Teken deze afbeelding met behulp van de shaderlanguage.
        /// </summary>
        public abstract void TekenSL(double ZoomSchaal, bool Kleurloos = false);
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de shaderlanguage.
        /// </summary>
        public abstract void TekenSimpelSL(double ZoomSchaal);
        /// <summary>
        /// Teken deze afbeelding met behulp van de fixed pipeline.
        /// </summary>
        public abstract void TekenFixed(double ZoomSchaal, bool Kleurloos = false);
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de fixed pipeline.
        /// </summary>
        public abstract void TekenSimpelFixed(double ZoomSchaal);

        public System.Drawing.Color Kleur
        {
            // mKleur is stored as R, G, B, A, so the alpha byte sits at index 3 and has to be
            // moved to the front for Color.FromArgb; the glColor and glVertexAttrib calls read the
            // same array in RGBA order.
            get { return Color.FromArgb(mKleur[3], mKleur[0], mKleur[1], mKleur[2]); }
            // Every setter call builds a new array, so a caller that still holds the old array
            // never sees it change. A byte order other than R, G, B, A would break the alpha tests
            // below and the colour passed to OpenGL.
            set { this.mKleur = new byte[] { value.R, value.G, value.B, value.A }; }
        }

        /// <summary>
        /// Of deze afbeelding helemaal niet transparant is.
        /// </summary>
        public virtual bool IsOpaak
        {
            get { return mKleur[3] == 255; }
        }
        /// <summary>
        /// Of deze afbeelding (gedeeltelijk) transparant is.
        /// </summary>
        public virtual bool IsTransparant
        {
            get { return mKleur[3] < 255; }
        }
        /// <summary>
        /// Of deze afbeelding voor het schrijven in de depthbuffer sterk transparant is.
        /// </summary>
        public virtual bool IsSterkTransparant
        {
            // Only the depth drawing uses this. A shape with alpha below 64, for example a colour
            // with alpha 50, is left out of the depth buffer, so it cannot hide what lies behind
            // it.
            get { return mKleur[3] < 64; }
        }
        /// <summary>
        /// Of deze afbeelding helemaal niet zichtbaar is.
        /// </summary>
        public virtual bool IsOnzichtbaar
        {
            get { return mKleur[3] == 0; }
        }
        /// <summary>
        /// Of deze afbeelding is verwijderd.
        /// </summary>
        public bool IsDisposed
        {
            get { return mIsDisposed; }
        }

        protected uint mPrimitiefType = 1281u;
        
        /// <summary>
        /// Instantieert een nieuw afbeelding met de gegeven instellingen.
        /// </summary>
        protected BasisAfbeelding(Color Kleur)
        {
            this.Kleur = Kleur;
        }

        // ===============
        #region IDisposable Members

        /// <summary>
        /// Geef deze afbeelding vrij.
        /// </summary>
        public virtual void Dispose()
        {
            // Maak de gereserveerde buffers weer vrij.
            if (mBufferNamen != null && mBufferNamen.Length > 0)
            {
                // Deleting buffers needs the OpenGL context in which they were made to be current,
                // so Dispose has to run on the thread that draws.
                GL.glDeleteBuffers(mBufferNamen);
                mBufferNamen = null;
            }
            // The flag is also set when there were no buffers, so after Dispose the AfbeeldModus
            // setter ignores every new mode and no buffer is ever made again.
            mIsDisposed = true;
        }

        #endregion

        /// <summary>
        /// Teken deze afbeelding.
        /// </summary>
        public void Teken(double ZoomSchaal, bool Kleurloos = false)
        {
            switch (mAfbeeldModus)
            {
                case Afbeeldingen.AfbeeldModi.OpenGL33:
                    TekenSL(ZoomSchaal, Kleurloos);
                    break;
                default:
                    // A mode value of 0 draws nothing at all. Every other mode that is not
                    // OpenGL33 falls back to the fixed pipeline.
                    if (mAfbeeldModus != 0) TekenFixed(ZoomSchaal, Kleurloos);
                    break;
            }
        }

        /// <summary>
        /// Teken deze afbeelding in de simpele vorm.
        /// </summary>
        public void TekenSimpel(double ZoomSchaal)
        {
            switch (mAfbeeldModus)
            {
                case Afbeeldingen.AfbeeldModi.OpenGL33:
                    TekenSimpelSL(ZoomSchaal);
                    break;
                default:
                    // As in Teken, mode 0 skips drawing entirely.
                    if (mAfbeeldModus != 0) TekenSimpelFixed(ZoomSchaal);
                    break;
            }
        }
    }
    /// <summary>
    /// Basisklasse voor het afbeelden in 3D van geometrische vormen.
    /// </summary>
    internal abstract class GeometrischeAfbeelding : BasisAfbeelding
    {
        /// <summary>
        /// De opgeslagen x-, y- en z- coördinaten van de vertices van deze afbeelding.
        /// </summary>
        protected float[] mVertexCoor;
        /// <summary>
        /// Het aantal vertices van deze afbeelding.
        /// </summary>
        public int AantalVertices
        {
            // Three floats make one vertex, so an array of 12 floats gives 4 vertices. A null
            // array counts as 0 vertices.
            get { return mVertexCoor == null ? 0 : mVertexCoor.Length / 3; }
        }
        /// <summary>
        /// De opgeslagen x-, y- en z-coördinaten van de vertices van deze afbeelding.
        /// </summary>
        public float[] VertexCoor
        {
            get { return this.mVertexCoor; }
        }

        /// <summary>
        /// De afbeeldmodus voor deze afbeelding.
        /// </summary>
        public override Afbeeldingen.AfbeeldModi AfbeeldModus
        {
            get { return mAfbeeldModus; }
            internal set
            {
                // A disposed shape, including one that disposed itself in its constructor after a
                // failed tessellation or an empty cut line, never gets a buffer. Drawing such a
                // shape in mode OpenGL33 would index a null buffer array.
                if (mIsDisposed) return;
                // Setting the same mode again does nothing, so the buffer is not uploaded a second
                // time.
                if (mAfbeeldModus != value)
                {
                    mAfbeeldModus = value;
                    // Eerst de bestaande buffers (deze kunnen uiteraard maar bij modus OpenGL33 in gebruik zijn).
                    if (mBufferNamen != null && mBufferNamen.Length > 0)
                    {
                        GL.glDeleteBuffers(mBufferNamen);
                        mBufferNamen = null;
                    }
                    // Het instellen van een nieuwe modus.
                    if (mAfbeeldModus == Afbeeldingen.AfbeeldModi.OpenGL33)
                    {
                        // Buffers reserveren.
                        mBufferNamen = new uint[1];
                        // The buffer is filled from mVertexCoor as it is at this moment. Changing
                        // the vertex array afterwards has no effect on what the shader path draws.
                        GL.glGenBuffers(mBufferNamen);
                        // Opvullen van de gereserveerde buffers
                        GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
                        GL.glBufferData(GL.GL_ARRAY_BUFFER, mVertexCoor, GL.GL_STATIC_DRAW);
                    }
                }
            }
        }

        /// <summary>
        /// Instantieert een nieuw afbeelding met de gegeven instellingen.
        /// </summary>
        protected GeometrischeAfbeelding(Color Kleur)
            : base(Kleur)
        {
            
        }
        /// <summary>
        /// De coördinaten van dit afbeelding als array.
        /// </summary>
        public DhGeometrie.DhGePunten GeefVertexCoor()
        {
            int AantalPunten = this.AantalVertices;
            DhGeometrie.DhGePunten Hulp = new DhGeometrie.DhGePunten(AantalPunten);

            for (int i = 0, j = 0; i < AantalPunten; i++, j += 3)
                ((DhGeObjecten<DhGePunt>)Hulp).Add(new DhGePunt(mVertexCoor[j], mVertexCoor[j + 1], mVertexCoor[j + 2]));
            return Hulp;
        }
    }
    /// <summary>
    /// Lijnen die worden afgebeeld in 3D.
    /// </summary>
    internal class LijnAfbeelding : GeometrischeAfbeelding
    {
        protected float mDikte = 1.0F;
        /// <summary>
        /// De dikte.
        /// </summary>
        public float Dikte
        {
            get
            {
                return mDikte;
            }
            set
            {
                // Line widths below 0.1 are raised to 0.1, so a requested width of 0 or less still
                // draws a thin line.
                mDikte = Math.Max(value, 0.1F);
            }
        }

        protected bool mDikteVerschalend = false;

        /// <summary>
        /// Of de dikte wordt beinvloed door de zoomschaal.
        /// </summary>
        public bool DikteVerschalend
        {
            get { return mDikteVerschalend; }
            set { mDikteVerschalend = value; }
        }

        protected bool mDikteVervallend = false;

        /// <summary>
        /// Of de dikte vervalt bij lage zoomschalen.
        /// </summary>
        public bool DikteVervallend
        {
            get { return mDikteVervallend; }
            set { mDikteVervallend = value; }
        }

        /// <summary>
        /// Het stippelpatroon voor OpenGL (0xFFFF is een doorgetrokken lijn).
        /// </summary>
        protected ushort mPattern = 0xFFFF;
        /// <summary>
        /// De streepstijl.
        /// </summary>
        private DashStyle mStreepstijl;
        /// <summary>
        /// De streepstijl.
        /// </summary>
        public DashStyle Streepstijl
        {
            get { return mStreepstijl; }
        }
        /// <summary>
        /// Het lijnpatroon.
        /// </summary>
        protected Double[] mLijnpatroon;
        /// <summary>
        /// Het lijnpatroon.
        /// </summary>
        public Double[] Lijnpatroon
        {
            get
            {
                if (this.mLijnpatroon != null) return this.mLijnpatroon.Clone() as Double[];
                else return null;
            }
        }
        /// <summary>
        /// Instantieert een nieuwe LijnAfbeelding met de gegeven instellingen.
        /// </summary>
        public LijnAfbeelding(Color Kleur, DhGeometrie.DhGePunten Punten)
            : base(Kleur.IsEmpty ? Kleur : Color.FromArgb(255, Kleur))
        {
            // A line without a pattern is drawn as one connected strip through all its points.
            mPrimitiefType = (uint)BeginMode.LineStrip;

            // Initialiseer de punten informatie-velden.
            int n = ((DhGeObjecten<DhGePunt>)Punten).Count;
            mVertexCoor = new float[n * 3];
            // Points are copied from double to float, so coordinates lose precision.
            for (int i = 0, j = 0; i < n; i++, j += 3)
            {
                mVertexCoor[j + 0] = (float) Punten[i].x;
                mVertexCoor[j + 1] = (float)Punten[i].y;
                mVertexCoor[j + 2] = (float)Punten[i].z;
            }
        }
        /// <summary>
        /// Instantieert een nieuwe LijnAfbeelding met de gegeven instellingen.
        /// </summary>
        public LijnAfbeelding(Color Kleur, DhGeometrie.DhGePunten Punten, float Dikte, bool DikteVerschalend,
            bool DikteVervallend, DashStyle Streepstijl)
            : this(Kleur, Punten)
        {
            this.Dikte = Dikte;
            // The style is turned into a 16-bit stipple pattern and back again, so Streepstijl
            // reports the style the pattern stands for, which may differ from the style that was
            // passed in.
            this.mPattern = Lijn3D.GeefPattern(Streepstijl);
            this.mStreepstijl = Lijn3D.GeefStreepstijl(mPattern);
            this.mDikteVerschalend = DikteVerschalend;
            this.mDikteVervallend = DikteVervallend;
        }
        /// <summary>
        /// Instantieert een nieuwe LijnAfbeelding met de gegeven instellingen.
        /// </summary>
        public LijnAfbeelding(Color Kleur, DhGeometrie.DhGePunten Punten, float Dikte, bool DikteVerschalend,
            bool DikteVervallend, double[] Lijnpatroon)
            : base(Kleur.IsEmpty ? Kleur : Color.FromArgb(255, Kleur))
        {
            this.Dikte = Dikte;
            this.mStreepstijl = DashStyle.Custom;
            this.mLijnpatroon = Lijnpatroon;
            this.mDikteVerschalend = DikteVerschalend;
            this.mDikteVervallend = DikteVervallend;

            // Knip het vervolg van de lijn op zoals vereist in het lijnpatroon en sla resultaat op voor tekenen.
            DhGePunten KnipLijn = Lijn3D.KnipVolgensLijnpatroon(Punten, Lijnpatroon);
            // An empty cut result disposes the shape, which leaves mVertexCoor null and
            // AantalVertices 0; the owner can tell from IsDisposed.
            if (((DhGeObjecten<DhGePunt>)KnipLijn).Count == 0) Dispose();
            else
            {
                // The cut line gives separate point pairs, each pair being one dash, so they are
                // drawn as loose segments and not as a strip.
                mPrimitiefType = (uint)BeginMode.Lines;

                int n = ((DhGeObjecten<DhGePunt>)KnipLijn).Count;
                mVertexCoor = new float[n * 3];
                for (int i = 0, j = 0; i < n; i++, j += 3)
                {
                    mVertexCoor[j + 0] = (float)KnipLijn[i].x;
                    mVertexCoor[j + 1] = (float)KnipLijn[i].y;
                    mVertexCoor[j + 2] = (float)KnipLijn[i].z;
                }
            }
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSL(double ZoomSchaal, bool Kleurloos = false)
        {
            // With scaling on, width 2 at zoom 0.2 gives 0.4. If DikteVervallend is set as well,
            // the line is then left out completely, because it would be too thin to see.
            float FinaleDikte = mDikteVerschalend ? (float)(mDikte * ZoomSchaal) : mDikte;
            if (mDikteVervallend && FinaleDikte < 0.5F) return;
            if (!Kleurloos)
            {
                // A fully transparent line is skipped only when colour is drawn. Without colour,
                // for example for selection or depth, it is still drawn.
                if (IsOnzichtbaar) return;
                GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
            }

            // The pushed line state covers stippling and width, so the stipple and the width set
            // in TekenSimpelSL are undone afterwards.
            GL.glPushAttrib(GL.GL_LINE_BIT);

            // Stippling is only used for the 16-bit pattern. A custom line pattern has already
            // been cut into separate segments.
            if (mLijnpatroon == null && mPattern != 0xFFFF)
            {
                GL.glLineStipple(1, mPattern);
                GL.glEnable(GL.GL_LINE_STIPPLE);
            }

            // Resterende instellingen
            TekenSimpelSL(ZoomSchaal);

            GL.glPopAttrib();
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSimpelSL(double ZoomSchaal)
        {
            GL.glUniform1i(SP.ElemTypeUniform, 1);

            // Gegevens vertexcoördinaten ophalen
            GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
            GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);

            // This uses the same formula as FinaleDikte, but it is worked out again because
            // TekenSimpelSL can also be called on its own.
            GL.glLineWidth(mDikteVerschalend ? (float)((float)mDikte * ZoomSchaal) : (float)mDikte);
            GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenFixed(double ZoomSchaal, bool Kleurloos = false)
        {
            float FinaleDikte = mDikteVerschalend ? (float)(mDikte * ZoomSchaal) : mDikte;
            if (mDikteVervallend && FinaleDikte < 0.5F) return;
            if (!Kleurloos)
            {
                if (IsOnzichtbaar) return;
                GL.glColor3ubv(mKleur);
            }

            // Lighting is pushed first and the line state second; the two pops at the end undo
            // them in reverse order.
            GL.glPushAttrib(GL.GL_LIGHTING_BIT);
            GL.glDisable(GL_CONST.GL_LIGHT0);
            // Zet all of the light factors to 1.
            float[] LightModelAmbient = { 1.0f, 1.0f, 1.0f, 1.0f };
            GL.glLightModelfv(GL_CONST.GL_LIGHT_MODEL_AMBIENT, LightModelAmbient);

            GL.glPushAttrib(GL.GL_LINE_BIT);

            if (mLijnpatroon == null && mPattern != 0xFFFF)
            {
                GL.glLineStipple(1, mPattern);
                GL.glEnable(GL.GL_LINE_STIPPLE);
            }

            // Resterende instellingen
            TekenSimpelFixed(ZoomSchaal);

            GL.glPopAttrib();
            GL.glPopAttrib();
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenSimpelFixed(double ZoomSchaal)
        {
            // In the simple form there is no push, so the line width stays set after this call.
            GL.glLineWidth(mDikteVerschalend ? (float)((float)mDikte * ZoomSchaal) : (float)mDikte);

            // Vertices
            unsafe // Better be safe...
            {
                // The array is pinned only inside this block. glDrawArrays reads the client array
                // before it returns, so the pointer is not used afterwards.
                fixed (float* MyVertexCoor = mVertexCoor)
                {
                    GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
                    GL.glVertexPointer(3, GL.GL_FLOAT, 0, MyVertexCoor);
                    GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
                    GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
                }
            }
        }
    }
    /// <summary>
    /// Een marker ('aanduidingsteken') die wordt afgebeeld in 3D, met een silouet dat naar de kijker gericht is.
    /// </summary>
    internal class MarkerAfbeelding : LijnAfbeelding
    {
        protected float[] mPositie;
        /// <summary>
        /// De gegevens van het middelpunt van het te tekenen silouet (array met drie elementen).
        /// </summary>
        public float[] Positie
        {
            get { return mPositie; }
        }

        protected float[] mSilouetCoor;
        /// <summary>
        /// Het aantal coordinaten van het silouet van deze marker.
        /// </summary>
        public int AantalSilouetCoor
        {
            get { return mSilouetCoor == null ? 0 : mSilouetCoor.Length / 3; }
        }
        /// <summary>
        /// De gegevens van het te tekenen silouet (array met breedte 3, ook voor 2D).
        /// </summary>
        public float[] SilouetCoor
        {
            get { return mSilouetCoor; }
        }

        protected uint mSilouetCoorPrimitiefType = 1281u;
        
        /// <summary>
        /// Instantieert een nieuwe MarkerAfbeelding met de gegeven instellingen.
        /// SilouetCoor is een array van reeksen punten (ook voor de 3D-variant).
        /// </summary>
        public MarkerAfbeelding(Color Kleur, DhGeometrie.DhGePunt Positie, DhGeometrie.DhGePunten Punten, DhGeometrie.DhGePunten[] SilouetCoor)
            : base(Kleur, Punten)
        {
            //Pos Initialiseren
            mPositie = new float[] { (float)Positie.x, (float)Positie.y, (float)Positie.z };

            //Tesselatie voor Silouet
            using (Tesselator Tesse = new Tesselator())
            {
                try
                {
                    // The silhouette is tessellated once, here, into triangles, and the
                    // tessellator also returns the primitive type.
                    Tesse.Tesseleer(SilouetCoor, out mSilouetCoor, out mSilouetCoorPrimitiefType);
                }
                catch (Exception ex)
                {
                    Debug.Fail("Tesselatie is niet gelukt.", ex.Message);
                    // A failed tessellation disposes the marker, so it has no buffer and its
                    // silhouette is null.
                    Dispose(); 
                    return;
                }
                if (mSilouetCoor == null)
                {
                    Debug.Fail("Tesselatie is niet gelukt.");
                    Dispose(); 
                    return;
                }
            }
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSL(double ZoomSchaal, bool Kleurloos = false)
        {
            if (!Kleurloos)
            {
                if (IsOnzichtbaar) return;
                GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
            }

            // Element type 0 is for the marker's line part. The shader also gets the position and
            // the zoom of the marker.
            GL.glUniform1i(SP.ElemTypeUniform, 0);
            GL.glUniform3fv(SP.ElemPositieUniform, 1, mPositie);
            GL.glUniform1f(SP.ZoomSchaalUniform, (float)ZoomSchaal);

            // Gegevens vertexcoördinaten ophalen
            GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
            GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);

            GL.glPushAttrib(GL.GL_DEPTH_BUFFER_BIT);
            // LEQUAL lets the marker be drawn on top of geometry that lies at exactly the same
            // depth.
            GL.glDepthFunc(GL.GL_LEQUAL);
            // The marker width does not follow the zoom and never drops out, unlike an ordinary
            // line.
            GL.glLineWidth(mDikte);
            GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
            GL.glPopAttrib();
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSimpelSL(double ZoomSchaal)
        {
            // Tijdelijk wijzigen modelview-matrix.
            float[] Modelview = new float[16];
            // The modelview matrix is read back from the shader uniform, so it must already be set
            // there before a marker is drawn.
            GL.glGetUniformfv(SP.ShaderProgram, SP.ModelviewMatrixUniform, Modelview);
            float[] SpriteMatrix = BepaalSpriteMatrix(Modelview, mPositie, ZoomSchaal);
            // Type 2 together with the sprite matrix draws the silhouette facing the viewer. The
            // original matrix has to be restored, because every later shape uses the same uniform.
            GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, SpriteMatrix);
            GL.glUniform1i(SP.ElemTypeUniform, 2);

            // Silouetcoördinaten rechtstreeks doorgeven, zonder buffer.
            GL.glBindBuffer(GL.GL_ARRAY_BUFFER, 0);
            GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, mSilouetCoor);

            // Formuleer het silouet en stuur het naar het grafisch systeem.
            GL.glDrawArrays(mSilouetCoorPrimitiefType, 0, AantalSilouetCoor);
            
            // ...en de 'echte' modelview-matrix terugzetten.
            GL.glUniformMatrix4fv(SP.ModelviewMatrixUniform, 1, false, Modelview);
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenFixed(double ZoomSchaal, bool Kleurloos = false)
        {
            if (!Kleurloos)
            {
                if (IsOnzichtbaar) return;
                GL.glColor3ubv(mKleur);
            }

            // The matrix push is matched by the pop at the end, so the sprite matrix does not
            // affect other shapes.
            GL.glPushMatrix();

            // Tijdelijk wijzigen modelview-matrix.
            float[] Hulp1 = new float[16];
            GL.glGetFloatv(GL_CONST.GL_MODELVIEW_MATRIX, Hulp1);
            // The loaded matrix is only used by the drawing within this push. The marker line
            // itself is drawn in sprite space here.
            GL.glLoadMatrixf(BepaalSpriteMatrix(Hulp1, mPositie, ZoomSchaal));

            GL.glPushAttrib(GL.GL_LIGHTING_BIT);
            GL.glDisable(GL_CONST.GL_LIGHT0);
            // Zet all of the light factors to 1.
            float[] LightModelAmbient = { 1.0f, 1.0f, 1.0f, 1.0f };
            GL.glLightModelfv(GL_CONST.GL_LIGHT_MODEL_AMBIENT, LightModelAmbient);

            GL.glPushAttrib(GL.GL_DEPTH_BUFFER_BIT);
            GL.glDepthFunc(GL.GL_LEQUAL);
            GL.glLineWidth(mDikte);
            unsafe // Better be safe...
            {
                fixed (float* MyVertexCoor = mVertexCoor)
                {
                    GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
                    GL.glVertexPointer(3, GL.GL_FLOAT, 0, MyVertexCoor);
                    GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
                    GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
                }
            }
            GL.glPopAttrib();
            GL.glPopAttrib();

            // ...en de 'echte' modelview-matrix terugzetten.
            GL.glPopMatrix();
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenSimpelFixed(double ZoomSchaal)
        {
            GL.glPushMatrix();

            // Tijdelijk wijzigen modelview-matrix.
            float[] Hulp1 = new float[16];
            GL.glGetFloatv(GL_CONST.GL_MODELVIEW_MATRIX, Hulp1);
            GL.glLoadMatrixf(BepaalSpriteMatrix(Hulp1, mPositie, ZoomSchaal));

            unsafe // Better be safe...
            {
                fixed (float* MySilouetCoor = mSilouetCoor)
                {
                    GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
                    GL.glVertexPointer(3, GL.GL_FLOAT, 0, MySilouetCoor);
                    GL.glDrawArrays(mSilouetCoorPrimitiefType, 0, AantalSilouetCoor);
                    GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
                }
            }

            // ...en de 'echte' modelview-matrix terugzetten.
            GL.glPopMatrix();
        }
        /// <summary>
        /// Berekent de sprite matrix voor de gegeven modelview matrix, het gegeven middelpunt en de zoomschaal.
        /// </summary>
        protected float[] BepaalSpriteMatrix(float[] ModelviewMatrix, float[] Centrum, double ZoomSchaal)
        {
            Matrix4x4 HulpMatrix;

            HulpMatrix = new Matrix4x4(ModelviewMatrix);
            HulpMatrix.Translate(Centrum);
            // Taking the rotations out after translating to the centre makes the silhouette face
            // the viewer directly.
            HulpMatrix.RemoveRotationsAndReflections(false);
            // Dividing by the zoom keeps the marker the same size on screen. At zoom 2 the scale
            // becomes 0.5, so the marker stays at its pixel size.
            float F1 = (float)(1.0 / ZoomSchaal);
            HulpMatrix.Scale(F1);
            return HulpMatrix.Raw;
        }
    }
    /// <summary>
    /// Vlak dat wordt afgebeeld in 3D.
    /// </summary>
    internal class VlakAfbeelding : GeometrischeAfbeelding
    {
        /// <summary>
        /// De coordinaten van het normaal-vektor vanuit het eerste hoekpunt van voor het belichten.
        /// </summary>
        protected float[] mNormaal;
        /// <summary>
        /// De coordinaten van het normaal-vektor vanuit het eerste hoekpunt van voor het belichten.
        /// </summary>
        public float[] Normaal
        {
            get { return mNormaal; }
        }

        protected float mSchitteringMateriaal = 0.5F;
        /// <summary>
        /// De mate van terugkaatsen van een belichting.
        /// </summary>
        public float SchitteringMateriaal
        {
            get { return mSchitteringMateriaal; }
            set
            {
                // The value is clamped to the range 0 to 1, so for example 1.5 becomes 1.
                value = Math.Max(value, 0.0F);
                value = Math.Min(value, 1.0F);
                this.mSchitteringMateriaal = value;
                // The material array is only used by the fixed pipeline. In mode OpenGL33 it may
                // be stale or null; it is built here in the constructor while the mode is still
                // the default.
                if (mAfbeeldModus != Afbeeldingen.AfbeeldModi.OpenGL33)
                    mSchitteringMateriaalArray = new float[] { value, value, value, 1.0F };
            }
        }

        protected float[] mSchitteringMateriaalArray;
        
        /// <summary>
        /// Instantieert een nieuwe VlakAfbeelding met de gegeven instellingen.
        /// Punten is een array van reeksen punten, iedere afzonderlijke reeks
        /// definieert een veelhoek, waarmee evt. gaten in het vlak worden aangeduid.
        /// SchitteringMateriaal is een waarde tussen 0 en 1 die de hoeveelheid terugkaatsing beschrijft.
        /// </summary>
        public VlakAfbeelding(Color Kleur, float SchitteringMateriaal, DhGeometrie.DhGePunten[] Punten)
            : base(Kleur)
        {
            this.SchitteringMateriaal = SchitteringMateriaal;
            
            using (Tesselator Tesse = new Tesselator())
            {
                try
                {
                    Tesse.Tesseleer(Punten, out mVertexCoor, out mPrimitiefType);
                }
                catch (Exception ex)
                {
                    Debug.Fail("Tesselatie is niet gelukt.", ex.Message);
                    Dispose(); 
                    return;
                }
                // At least 9 floats, which is one triangle, are needed, because the normal is
                // worked out from the first three vertices.
                if (mVertexCoor == null || mVertexCoor.Length < 9)
                {
                    Debug.Fail("Tesselatie is niet gelukt."); 
                    Dispose(); 
                    return;
                }
            }

            // One normal is used for the whole face, so the face has to be flat.
            mNormaal = BepaalBelichtingNormaal(this.mVertexCoor);
        }
        /// <summary>
        /// De normaalvektor berekend uit drie verschillende punten.
        /// </summary>
        public static float[] BepaalBelichtingNormaal(float[] DrieVertices)
        {
            float ax, ay, az;
            float bx, by, bz;
            ax = DrieVertices[ 3] - DrieVertices[ 0];
            ay = DrieVertices[ 4] - DrieVertices[ 1];
            az = DrieVertices[ 5] - DrieVertices[ 2];
            bx = DrieVertices[ 6] - DrieVertices[ 0];
            by = DrieVertices[ 7] - DrieVertices[ 1];
            bz = DrieVertices[ 8] - DrieVertices[ 2];
            
            // This is the cross product of edges a and b. For a = (1,0,0) and b = (0,1,0) it gives
            // (0,0,1).
            float nx = (ay * bz) - (az * by);
            float ny = (az * bx) - (ax * bz);
            float nz = (ax * by) - (ay * bx);
            // Three points on one line give a length of 0, and the normal then becomes NaN.
            double Afstand = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            nx = (float)(nx / Afstand);
            ny = (float)(ny / Afstand);
            nz = (float)(nz / Afstand);

            return new[] { nx, ny, nz };
        }
        /// <summary>
        /// De normaalvektor berekend uit drie verschillende punten.
        /// </summary>
        public static double[] BepaalBelichtingNormaal(double[] DrieVertices)
        {
            double ax, ay, az;
            double bx, by, bz;
            ax = DrieVertices[3] - DrieVertices[0];
            ay = DrieVertices[4] - DrieVertices[1];
            az = DrieVertices[5] - DrieVertices[2];
            bx = DrieVertices[6] - DrieVertices[0];
            by = DrieVertices[7] - DrieVertices[1];
            bz = DrieVertices[8] - DrieVertices[2];

            double nx = (ay * bz) - (az * by);
            double ny = (az * bx) - (ax * bz);
            double nz = (ax * by) - (ay * bx);
            double Afstand = Math.Sqrt(nx * nx + ny * ny + nz * nz);
            nx = nx / Afstand;
            ny = ny / Afstand;
            nz = nz / Afstand;

            return new[] { nx, ny, nz };
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSL(double ZoomSchaal, bool Kleurloos = false)
        {
            if (!Kleurloos)
            {
                if (IsOnzichtbaar) return;
                GL.glVertexAttrib4ubv(SP.KleurAttribute, mKleur);
                GL.glUniform1f(SP.SchitteringMateriaalUniform, mSchitteringMateriaal);
            }

            // The normal is always sent, also without colour, so lighting stays consistent.
            GL.glVertexAttrib3fv(SP.NormaalAttribute, mNormaal);

            TekenSimpelSL(ZoomSchaal);
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de shaderlanguage.
        /// </summary>
        public override void TekenSimpelSL(double ZoomSchaal)
        {
            GL.glUniform1i(SP.ElemTypeUniform, 2);

            GL.glPushAttrib(GL.GL_POLYGON_BIT);
            // Culling is switched off so that both sides of the face can be seen. The pushed
            // polygon state puts it back afterwards.
            GL.glDisable(GL.GL_CULL_FACE);

            // Gegevens vertexcoördinaten ophalen
            GL.glBindBuffer(GL.GL_ARRAY_BUFFER, mBufferNamen[0]);
            GL.glVertexAttribPointer(SP.VertexCoorAttribute, 3, GL.GL_FLOAT, false, 0, 0);

            // Formuleer het vlak en stuur het naar het grafisch systeem.
            GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);

            GL.glPopAttrib();
        }
        /// <summary>
        /// Teken deze afbeelding met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenFixed(double ZoomSchaal, bool Kleurloos = false)
        {
            if (!Kleurloos)
            {
                if (IsOnzichtbaar) return;
                // Faces use colour with alpha so they can be transparent, while lines only use
                // RGB.
                GL.glColor4ubv(mKleur);
                GL.glMaterialfv(GL_CONST.GL_FRONT_AND_BACK, GL_CONST.GL_SPECULAR, mSchitteringMateriaalArray);
            }

            GL.glNormal3fv(mNormaal);

            // Two-sided lighting lights the back of the face as well. It is switched back on a
            // fixed value and not restored from the previous state.
            GL.glLightModeli(GL_CONST.GL_LIGHT_MODEL_TWO_SIDE, (int)GL_CONST.GL_TRUE);
            TekenSimpelFixed(ZoomSchaal);
            GL.glLightModeli(GL_CONST.GL_LIGHT_MODEL_TWO_SIDE, (int)GL_CONST.GL_FALSE);
        }
        /// <summary>
        /// Teken deze afbeelding in de simpele vorm met behulp van de fixed pipeline.
        /// </summary>
        public override void TekenSimpelFixed(double ZoomSchaal)
        {
            GL.glPushAttrib(GL.GL_POLYGON_BIT);
            GL.glDisable(GL.GL_CULL_FACE);

            // Vertices
            unsafe // Better be safe...
            {
                fixed (float* MyVertexCoor = mVertexCoor)
                {
                    GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
                    GL.glVertexPointer(3, GL.GL_FLOAT, 0, MyVertexCoor);
                    GL.glDrawArrays(mPrimitiefType, 0, AantalVertices);
                    GL.glDisableClientState(GL.GL_VERTEX_ARRAY);
                }
            }

            GL.glPopAttrib();
        }
    }
}

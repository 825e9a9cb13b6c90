using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using DhDocument;
using FenleRex;
using Debug = FenleRex.Debug;

namespace OpenGL;

/// <summary>
/// De klasse Textures beheert structuren met klasse Texture voor het beeld drapiëren met deze textures.
/// </summary>
internal class Textures : IDisposable
{
    /// <summary>
    /// Retourneert de texture met de gegeven index.
    /// </summary>
    public ITexture this[int Index]
    {
        // An index out of range gives null instead of throwing.
        get { return Index >= 0 && Index < Count ? this.mLijst[Index] : null; }
    }

    /// <summary>
    /// Het aantal texturen.
    /// </summary>
    public int Count => this.mLijst.Count;

    /// <summary>
    /// De lijst met texturen.
    /// </summary>
    private List<ITexture> mLijst = new List<ITexture>();

    /// <summary>
    /// Maakt een nieuwe instantie van Textures.
    /// </summary>
    public Textures()
    {

    }

    /// <summary>
    /// Ruimt alle texturen op.
    /// </summary>
    public void Dispose()
    {
        // Disposes each texture but keeps the list entries. The same textures are disposed again
        // by Verschoon, which the mDisposed flag makes harmless.
        for (var t = 0; t < this.Count; t++)
        {
            this[t].Dispose();
        }

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Het zoeken naar een textuur omdat het beeld bedekt moet worden.
    /// </summary>
    public int IndexOf(ITexture EenTexture)
    {
        return this.mLijst.IndexOf(EenTexture);
    }

    /// <summary>
    /// Het zoeken naar een textuur omdat het beeld bedekt moet worden.
    /// </summary>
    public int IndexOf(string EenBestand)
    {
        // The name lookup is exact and case-sensitive, so two spellings of one path load the image
        // twice.
        for (var i = 0; i < this.Count; i++)
        {
            if (this[i].Naam.Equals(EenBestand))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Aanwezigheid van een textuur omdat het beeld bedekt moet worden.
    /// </summary>
    public bool Contains(ITexture EenTexture)
    {
        return this.mLijst.Contains(EenTexture);
    }

    /// <summary>
    /// Aanwezigheid van een textuur omdat het beeld bedekt moet worden.
    /// </summary>
    public bool Contains(string EenBestand)
    {
        return IndexOf(EenBestand) != -1;
    }

    /// <summary>
    /// Verkrijgen of maken van een textuur omdat het beeld bedekt moet worden.
    /// </summary>
    /// <param name="Naam">De bestandsnaam</param>
    /// <param name="Versie">De OpenGL versie</param>
    /// <param name="LadenOpaak">Laden zonder doorzicht</param>
    /// <returns>De gemaakte textuur als het laden gelukt is, anders null</returns>
    public ITexture GeefTexture(string Naam, int Versie, bool LadenOpaak)
    {
        // Gives back an existing entry without raising its usage count. The caller must call
        // Aanmelden itself, or Verschoon frees the texture while it is still in use.
        ITexture ReturnWaarde = null;
        // A null or empty name returns null without any lookup.
        if (!string.IsNullOrEmpty(Naam))
        {
            var index = IndexOf(Naam);
            if (index == -1)
            {
                var NieuwTexture = Texture.Laad(Naam, Versie, LadenOpaak);
                // A failed load is not stored, so each later request for the same name tries to
                // load again.
                if (NieuwTexture != null)
                {
                    this.mLijst.Add(NieuwTexture);
                    ReturnWaarde = NieuwTexture;
                }
            }
            else
            {
                ReturnWaarde = this.mLijst[index];
            }
        }

        return ReturnWaarde;
    }

    /// <summary>
    /// Verwijderen van alle niet-gebruikte textures 
    /// </summary>
    public void Verschoon()
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited.
        for (var i = Count - 1; i >= 0; i--)
        {
            var tmpi = this[i];
            // Only a count of exactly zero frees the texture. A negative count from extra Afmelden
            // calls keeps it in the list.
            if (tmpi.Teller == 0)
            {
                tmpi.Dispose();
                this.mLijst.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// De klasse Texture houdt texturen bij .
    /// </summary>
    internal class Texture : ITexture, IDisposable
    {
        /// <summary>
        /// Geeft aan of de texture is gemaakt.
        /// </summary>
        private bool mIsGemaakt;
        /// <summary>
        /// De unieke ID van de texture
        /// </summary>
        private uint mID;
        /// <summary>
        /// De bestandsnaam.
        /// </summary>
        private readonly string mNaam = "";
        /// <summary>
        /// De telling die wordt bij gehouden als de texture wordt gebruikt.
        /// </summary>
        private int mTeller;
        /// <summary>
        /// Geeft aan of de bitmap een alpha-kanaal bevat.
        /// </summary>
        private bool mHeeftAlpha;
        /// <summary>
        /// Geeft aan of Dispose is aangeroepen.
        /// </summary>
        private bool mDisposed;

        /// <summary>
        /// De unieke ID van de texture
        /// </summary>
        public uint ID => this.mID;

        /// <summary>
        /// De bestandsnaam van de texture.
        /// </summary>
        public string Naam => this.mNaam;

        /// <summary>
        /// Gebruikt om bij te houden hoevele objecten deze texture gebruiken
        /// Als dit 0 is, kan de texture worden verschoond
        /// </summary>
        public int Teller => this.mTeller;

        /// <summary>
        /// Geeft aan of de bitmap een alpha-kanaal bevat.
        /// </summary>
        public bool HeeftAlpha
        {
            get => this.mHeeftAlpha;
            private set => this.mHeeftAlpha = value;
        }

        /// <summary>
        /// Dit is een private constructor 
        /// </summary>
        private Texture(string EenTexureNaam)
        {
            this.mNaam = EenTexureNaam;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~Texture()
        {
            // From the finalizer thread no GL context is current, so glDeleteTextures there has no
            // effect on the context's textures.
            Dispose(false);
        }

        /// <summary>
        /// Ruimt op.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ruimt op.
        /// </summary>
        /// <param name="disposing">Geeft aan of vanuit Dispose is aangeroepen.</param>
        private void Dispose(bool disposing)
        {
            // Guards against a second glDeleteTextures on an ID that may have been reused by then.
            if (this.mDisposed)
            {
                return;
            }

            this.mDisposed = true;

            if (this.mIsGemaakt)
            {
                GL.glDeleteTextures(new uint[] { this.mID });
                this.mID = 0;
                this.mIsGemaakt = false;
            }
        }

        /// <summary>
        /// Laadt de texure met het gegeven bestandsnaam
        /// </summary>
        /// <param name="Bestandsnaam">De bestandsnaam in een Windows-Path</param>
        /// <param name="Versie">De OpenGL versie</param>
        /// <param name="LadenOpaak">Laden zonder doorzicht</param>
        /// <returns>De gemaakte texture als het laden gelukt is, anders null</returns>
        public static ITexture Laad(string Bestandsnaam, int Versie, bool LadenOpaak)
        {
            // Versie 0 means no rendering context, and GL calls would fail.
            if (Versie == 0)
            {
                Debug.Fail(string.Format("Bitmap \"{0}\" laden is mislukt.", Bestandsnaam),
                           "Er is geen rendering context beschikbaar.");
                return null;
            }

            try
            {
                using (Bitmap EenBitmap = DhBestandsSysteem.LeesBitmap(Bestandsnaam) as Bitmap)
                {
                    if (EenBitmap == null)
                    {
                        Debug.Fail(string.Format("Bitmap \"{0}\" laden is mislukt.", Bestandsnaam));
                        return null;
                    }

                    // GDI+ stores rows from the top, while GL texture rows start at the bottom.
                    // Rotating 180 degrees and then flipping on X amounts to a vertical flip.
                    EenBitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
                    var r = new Rectangle(new Point(0, 0), EenBitmap.Size);
                    // Only 32bpp ARGB sources keep alpha. Every other format, and any opaque
                    // request, is converted to 24-bit on LockBits.
                    var HeeftAlpha = EenBitmap.PixelFormat == PixelFormat.Format32bppArgb && !LadenOpaak;
                    BitmapData bmpData = null;
                    if (HeeftAlpha)
                    {
                        bmpData = EenBitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    }
                    else
                    {
                        bmpData = EenBitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    }


                    var NieuwTexture = new Texture(Bestandsnaam) { HeeftAlpha = HeeftAlpha };
                    // Scan0 is used while the bitmap is still locked. The bits are never unlocked,
                    // and disposing the bitmap at the end of using releases them.
                    if (!NieuwTexture.MipMap(EenBitmap.Width, EenBitmap.Height, HeeftAlpha, bmpData.Scan0, Versie))
                    {
                        Debug.Fail(string.Format("Texture \"{0}\" maken is mislukt.", Bestandsnaam));
                        NieuwTexture.Dispose();
                        return null;
                    }

                    return NieuwTexture;
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(string.Format("Bitmap \"{0}\" laden is mislukt.", Bestandsnaam), ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Maakt een texture met mipmap
        /// </summary>
        /// <param name="Versie">De OpenGL versie</param>
        private bool MipMap(int BitmapBreedte, int BitmapHoogte, bool HeeftAlpha, IntPtr BitmapData, int Versie)
        {
            // Clears older errors so that the glGetError check below sees only errors from this
            // upload.
            GL.glGetError(); // Verschoon de foutenstapel van OpenGL

            var ID = new uint[1];
            GL.glGenTextures(ID);
            this.mID = ID[0];
            // Versie is the GL version times ten, so 13 means 1.3, the first version with
            // glActiveTexture.
            if (Versie >= 13)
            {
                GL.glActiveTexture(GL.GL_TEXTURE0);
            }

            // Bind de texture
            GL.glBindTexture(GL.GL_TEXTURE_2D, this.mID);

            // Lineaire interpolatie voor groter en kleiner worden van de texture
            GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MAG_FILTER, GL.GL_LINEAR);
            // Before 1.4 there is no GL_GENERATE_MIPMAP, so only one level is uploaded and
            // minification must not use mipmaps. From 1.4 up to 3.0 the mipmaps are generated
            // automatically on upload.
            if (Versie < 14)
            {
                GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MIN_FILTER, GL.GL_LINEAR);
            }
            else if (Versie >= 14 && Versie < 30)
            {
                GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_TEXTURE_MIN_FILTER, GL.GL_LINEAR_MIPMAP_LINEAR);
                GL.glTexParameteri(GL.GL_TEXTURE_2D, GL.GL_GENERATE_MIPMAP, GL.GL_TRUE);
            }

            // Windows bitmaps store bytes in BGR(A) order, so the source format is BGR or BGRA
            // while the internal format is RGB or RGBA. Rows are 4-byte aligned by GDI+, which
            // matches GL's default unpack alignment of 4.
            GL.glTexImage2D(GL.GL_TEXTURE_2D, 0, HeeftAlpha ? GL.GL_RGBA : GL.GL_RGB, BitmapBreedte, BitmapHoogte, 0,
                            (uint)(HeeftAlpha ? GL.GL_BGRA : GL.GL_BGR),
                            GL.GL_UNSIGNED_BYTE, BitmapData);

            // mIsGemaakt is true only without a GL error. On false the ID stays generated, so
            // Dispose does not delete it.
            this.mIsGemaakt = GL.glGetError() == 0;
            // From 3.0 the mipmaps are built after upload with glGenerateMipmap, and the
            // minification filter stays at its default, which uses mipmaps.
            if (Versie >= 30 && this.mIsGemaakt)
            {
                GL.glGenerateMipmap(GL.GL_TEXTURE_2D);
                this.mIsGemaakt = GL.glGetError() == 0;
            }

            // Unbinds so later GL calls do not change this texture by accident.
            GL.glBindTexture(GL.GL_TEXTURE_2D, 0);

            return this.mIsGemaakt;
        }

        /// <summary>
        /// De bestandsnaam.
        /// </summary>
        /// <returns>De bestandsnaam.</returns>
        public override string ToString()
        {
            return this.mNaam;
        }

        /// <summary>
        /// Voegt 1 toe aan de textuur omdat het beeld bedekt moet worden.
        /// </summary>
        public void Aanmelden()
        {
            // The count has no upper or lower bound, so every Aanmelden must be matched by exactly
            // one Afmelden.
            this.mTeller++;
        }

        /// <summary>
        /// Verwijdert 1 van de textuur omdat het beeld bedekt moet worden.
        /// </summary>
        public void Afmelden()
        {
            this.mTeller--;
        }
    }
}

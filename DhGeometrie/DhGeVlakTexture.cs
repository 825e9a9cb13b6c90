/*
 * Holds the settings of a texture surface style: image and normal-map file names, X and Y scale,
 * angle, offset, a blend colour with a separate transparency percentage, a reflection percentage,
 * an optional absolute origin, and a group of PBR map names plus metalness and emission. Most
 * values have a paired Eigenschap string, which applying a DhGeAfbeeldStempel3D clears whenever it
 * overwrites the matching value. Instances can be copied, compared exactly through Equals or with
 * difference reporting through GeometrieEquals, and saved and loaded in a versioned binary form
 * and a versioned XML form. The binary form writes this class's fields before the base class's,
 * while the XML form writes the base class first as the element's first child, and each reader
 * must mirror its writer's order. Fields missing from older versions get the same defaults the
 * constructor uses.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using LorsaLin;
using IDhGeometrie;
using System.Xml;

namespace DhGeometrie
{
    /// <summary>
    /// ClassInterfaceType.None gives COM clients no generated class interface, so they reach the
    /// object only through the interfaces it implements, such as IDhGeometrie.IDhGeVlakTexture; the
    /// fixed Guid gives the COM class a constant id.
    /// </summary>
    [Guid("783DB6D5-159D-4191-A2FB-1900704462D7")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeVlakTexture
        : DhGeSchaalVlakStijl,
            IDhGeometrie.IDhGeVlakTexture
    {
        #region Variabelen

        /// <summary>
        /// Texture image file name, empty by default. GeometrieEquals compares it without regard to
        /// case, while Equals compares it exactly.
        /// </summary>
        string
            mBestandsNaam;

        /// <summary>
        /// Normal-map file name, empty by default and in files older than binary version 6 or XML
        /// version 5; compared like mBestandsNaam.
        /// </summary>
        string
            mNormalMap;

        /// <summary>
        /// Horizontal scale factor, 1 by default and in binary files older than version 2. The
        /// property setter rejects zero and negative values, but the readers and Stempel assign the
        /// field directly.
        /// </summary>
        double
            mSchaalFactorX;

        /// <summary>
        /// Vertical scale factor, handled exactly like mSchaalFactorX.
        /// </summary>
        double
            mSchaalFactorY;

        /// <summary>
        /// Rotation angle, 0 by default; no range is enforced anywhere in this class.
        /// </summary>
        double
            mHoek;

        /// <summary>
        /// Offset point, created as (0, 0, 0) by the constructor and by older-version reads. Dump
        /// and BoomViewerInfo call methods on it without a null check.
        /// </summary>
        DhGePunt
            mOffset;

        /// <summary>
        /// Blend colour, null when there is none. The MengKleur and MengKleurMetAlpha setters store
        /// it with alpha 255 and keep the transparency apart in mMengKleurTransparantie; files
        /// older than binary version 8 or XML version 7 carry the transparency in the alpha byte
        /// instead and are converted on read.
        /// </summary>
        Color?
            mMengKleur;

        /// <summary>
        /// Transparency of the blend colour as a percentage, clamped to 0..100 by its property
        /// setter and 50 by default. It is also the value restored when MengKleurMetAlpha is set to
        /// null.
        /// </summary>
        int
            mMengKleurTransparantie; // percentage

        /// <summary>
        /// Reflection percentage, clamped to 0..100 by its property setter; 50 by default and in
        /// binary files older than version 5 or XML files older than version 4.
        /// </summary>
        int
            mWeerschijnFactor; // percentage

        /// <summary>
        /// Eigenschap string paired with the texture file name. The XML form stores it under the
        /// attribute "Naam", and Stempel clears it when it changes mBestandsNaam.
        /// </summary>
        string
            mEigenschapBestand;

        /// <summary>
        /// Eigenschap string paired with the normal map; Stempel clears it when it changes
        /// mNormalMap.
        /// </summary>
        string
            mEigenschapNormalMap;

        /// <summary>
        /// Eigenschap string paired with the X scale; Stempel clears it when it changes
        /// mSchaalFactorX.
        /// </summary>
        string
            mEigenschapSchaalX;

        /// <summary>
        /// Eigenschap string paired with the Y scale; Stempel clears it when it changes
        /// mSchaalFactorY.
        /// </summary>
        string
            mEigenschapSchaalY;

        /// <summary>
        /// Eigenschap string paired with the blend colour; Stempel clears it when it changes the
        /// colour's RGB.
        /// </summary>
        string
            mEigenschapMengKleur;

        /// <summary>
        /// Eigenschap string paired with the blend transparency; Stempel clears it when it changes
        /// mMengKleurTransparantie.
        /// </summary>
        string
            mEigenschapMengKleurTransparantie;

        /// <summary>
        /// Optional absolute origin point, null when not set. Binary Write stores a presence flag
        /// before it and XmlWrite adds an AbsoluteOorsprong element only when it is set.
        /// </summary>
        DhGePunt
            mAbsoluteOorsprong;

        // PBR properties
        string mSpecularityMap;
        /// <summary>
        /// This and the fields below form the PBR group. InitializePBRVariables sets all of them to
        /// defaults, and each value has an Eigenschap partner that Stempel clears when it changes
        /// the value.
        /// </summary>
        string mEigenschapSpecularityMap;
        /// <summary>
        /// Metalness percentage, clamped to 0..100 by its property setter; XmlWrite leaves it out
        /// when it is 0, which the reader's default restores.
        /// </summary>
        int mMetalness;
        string mEigenschapMetalness;
        string mMetalnessMap;
        string mEigenschapMetalnessMap;
        /// <summary>
        /// Emission colour, null when none; both save forms store it through ColorUintConverter,
        /// with a presence flag in the binary form.
        /// </summary>
        Color? mEmission;
        string mEigenschapEmission;
        string mEmissionMap;
        string mEigenschapEmissionMap;
        string mHeightMap;
        string mEigenschapHeightMap;
        string mAmbientOcclusionMap;
        string mEigenschapAmbientOcclusionMap;
        
        /// <summary>
        /// Used as the XML element name for this class and passed to every DhXml read so failures
        /// can name the class.
        /// </summary>
        private const string
            mKlasseNaam = "DhGeometrie.DhGeVlakTexture";
        #endregion


        #region Constructoren
        /// <summary>
        /// Sets every field to its default; the defaults here match those the readers assign for
        /// fields absent from older files.
        /// </summary>
        public DhGeVlakTexture()
            : base()
        {
            mBestandsNaam = "";
            mNormalMap = "";
            mSchaalFactorX = 1;
            mSchaalFactorY = 1;
            mHoek = 0;
            mOffset = new DhGePunt(0, 0, 0);
            mMengKleur = null;
            mMengKleurTransparantie = 50;
            mWeerschijnFactor = 50;
            mEigenschapBestand = "";
            mEigenschapNormalMap = "";
            mEigenschapSchaalX = "";
            mEigenschapSchaalY = "";
            mEigenschapMengKleur = "";
            mEigenschapMengKleurTransparantie = "";
            mAbsoluteOorsprong = null;

            // PBR defaults live in one helper so the constructor, the binary reader for versions
            // below 9 and the XML reader all get the same values.
            InitializePBRVariables();
        }
        /// <summary>
        /// Copy constructor: the base class copies its own state, then every field of this class is
        /// taken from Object.
        /// </summary>
        public DhGeVlakTexture(DhGeVlakTexture Object) : base(Object)
        {
            mBestandsNaam = Object.mBestandsNaam;
            mNormalMap = Object.mNormalMap;
            mSchaalFactorX = Object.mSchaalFactorX;
            mSchaalFactorY = Object.mSchaalFactorY;
            mHoek = Object.mHoek;
            // The offset is duplicated through Copy so that later changes to one texture's offset
            // point do not show up in the other.
            mOffset = (DhGePunt)(Object.mOffset.Copy());
            mMengKleur = Object.mMengKleur;
            mMengKleurTransparantie = Object.mMengKleurTransparantie;
            mWeerschijnFactor = Object.mWeerschijnFactor;
            mEigenschapBestand = Object.mEigenschapBestand;
            mEigenschapNormalMap = Object.mEigenschapNormalMap;
            mEigenschapSchaalX = Object.mEigenschapSchaalX;
            mEigenschapSchaalY = Object.mEigenschapSchaalY;
            mEigenschapMengKleur = Object.mEigenschapMengKleur;
            mEigenschapMengKleurTransparantie = Object.mEigenschapMengKleurTransparantie;
            mAbsoluteOorsprong = Object.mAbsoluteOorsprong;

            mSpecularityMap = Object.mSpecularityMap;
            mEigenschapSpecularityMap = Object.mEigenschapSpecularityMap;
            mMetalness = Object.mMetalness;
            mEigenschapMetalness = Object.mEigenschapMetalness;
            // Reads through the MetalnessMap property, which returns the same field as the other
            // lines read directly.
            mMetalnessMap = Object.MetalnessMap;
            mEigenschapMetalnessMap = Object.mEigenschapMetalnessMap;
            mEmission = Object.mEmission;
            mEigenschapEmission = Object.mEigenschapEmission;
            mEmissionMap = Object.mEmissionMap;
            mEigenschapEmissionMap = Object.mEigenschapEmissionMap;
            mHeightMap = Object.mHeightMap;
            mEigenschapHeightMap = Object.mEigenschapHeightMap;
            mAmbientOcclusionMap = Object.mAmbientOcclusionMap;
            mEigenschapAmbientOcclusionMap = Object.mEigenschapAmbientOcclusionMap;
        }
        /// <summary>
        /// Starts from the defaults and then stores a copy of Set, so the caller's scale set is not
        /// shared with this style.
        /// </summary>
        public DhGeVlakTexture(DhGeSchaalSet Set)
            : this()
        {
            SchaalSet = (DhGeSchaalSet)(Set.Copy());
        }
        /// <summary>
        /// Starts from the defaults and applies the stamp. The ErBlijftIetsOver result is
        /// discarded, so a stamp that takes one of Stempel's early exits still leaves a texture
        /// holding all defaults.
        /// </summary>
        public DhGeVlakTexture(DhGeAfbeeldStempel3D Stempel)
            : this()
        {
            this.Stempel(Stempel, out bool ErBlijftIetsOver);
        }
        #endregion


        #region Eigenschappen
        /// <summary>
        /// Fixed display label for this style type.
        /// </summary>
        public override string TypeNaam
        {
            get { return "Texture vlakstijl"; }
        }
        public string BestandsNaam
        {
            get { return mBestandsNaam; }
            set { mBestandsNaam = value; }
        }
        public string NormalMap
        {
            get { return mNormalMap; }
            set { mNormalMap = value; }
        }
        /// <summary>
        /// Scale factor along X; any value of zero or below makes the setter throw DhException, so
        /// 0.5 is accepted and 0 is not.
        /// </summary>
        public double SchaalFactorX
        {
            get { return mSchaalFactorX; }
            set
            {
                mSchaalFactorX = value;
                if (mSchaalFactorX <= 0)
                {
                    throw new DhException("Negatieve schaalfactor in texture");
                }
            }
        }
        /// <summary>
        /// Scale factor along Y, with the same rule: zero or below throws DhException.
        /// </summary>
        public double SchaalFactorY
        {
            get { return mSchaalFactorY; }
            set
            {
                mSchaalFactorY = value;
                if (mSchaalFactorY <= 0)
                {
                    throw new DhException("Negatieve schaalfactor in texture");
                }
            }
        }
        public double Hoek
        {
            get { return mHoek; }
            set { mHoek = value; }
        }
        public DhGePunt Offset
        {
            get { return mOffset; }
            set { mOffset = value; }
        }
        /// <summary>
        /// Blend colour without transparency; the getter returns the stored colour, whose alpha the
        /// setters keep at 255.
        /// </summary>
        public Color? MengKleur
        {
            get
            {
                return mMengKleur;
            }
            set
            {
                // Forces full opacity, so ARGB (128, 10, 20, 30) is stored as (255, 10, 20, 30);
                // mMengKleurTransparantie is left unchanged.
                if (value != null)
                {
                    value = Color.FromArgb(255, ((Color)value));
                }
                mMengKleur = value;
            }
        }

        public int MengKleurTransparantie
        {
            get
            {
                return mMengKleurTransparantie;

            }
            set
            {
                // Clamps to 0..100, so 150 is stored as 100 and -5 as 0.
                value = Math.Max(value, 0);
                value = Math.Min(value, 100);
                mMengKleurTransparantie = value;
            }
        }

        /// <summary>
        /// Presents the blend colour and its transparency as one colour whose alpha encodes the
        /// transparency, and splits such a colour back into the two fields.
        /// </summary>
        public Color? MengKleurMetAlpha
        {
            get
            {
                if (mMengKleur != null)
                {
                    // Alpha is 255 × (100 − T) / 100 rounded away from zero: T = 50 gives 127.5,
                    // rounded to 128; T = 25 gives 191.25, rounded to 191; T = 0 gives 255 and T =
                    // 100 gives 0.
                    return Color.FromArgb((int)Math.Round(255.0 * ((100.0 - mMengKleurTransparantie) / 100.0), MidpointRounding.AwayFromZero), (Color)mMengKleur);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // The colour is stored opaque and the alpha goes only into the transparency,
                    // keeping the split used by the MengKleur setter.
                    mMengKleur = Color.FromArgb(255, (Color)value);
                    // T is 100 × (255 − A) / 255 rounded away from zero: A = 128 gives 49.8,
                    // rounded to 50, so 50 → 128 → 50 survives a round trip; A = 191 gives 25.1,
                    // rounded to 25.
                    mMengKleurTransparantie = (int)Math.Round(100.0 * ((255.0 - ((Color)value).A) / 255.0), MidpointRounding.AwayFromZero);
                }
                else
                {
                    mMengKleur = null;
                    // Clearing the colour also resets the transparency to the constructor default
                    // of 50.
                    mMengKleurTransparantie = 50;
                }
            }
        }

        /// <summary>
        /// Reflection percentage with the same 0..100 clamp as the transparency: 120 becomes 100.
        /// </summary>
        public int WeerschijnFactor
        {
            get { return mWeerschijnFactor; }
            set
            {
                mWeerschijnFactor = Math.Max(value, 0);
                mWeerschijnFactor = Math.Min(mWeerschijnFactor, 100);
            }
        }

        public string EigenschapBestand
        {
            get { return mEigenschapBestand; }
            set { mEigenschapBestand = value; }
        }
        public string EigenschapNormalMap
        {
            get { return mEigenschapNormalMap; }
            set { mEigenschapNormalMap = value; }
        }
        public string EigenschapSchaalX
        {
            get { return mEigenschapSchaalX; }
            set { mEigenschapSchaalX = value; }
        }
        public string EigenschapSchaalY
        {
            get { return mEigenschapSchaalY; }
            set { mEigenschapSchaalY = value; }
        }
        public string EigenschapMengKleur
        {
            get { return mEigenschapMengKleur; }
            set { mEigenschapMengKleur = value; }
        }
        public string EigenschapMengKleurTransparantie
        {
            get { return mEigenschapMengKleurTransparantie; }
            set { mEigenschapMengKleurTransparantie = value; }
        }
        public DhGePunt AbsoluteOorsprong
        {
            get { return mAbsoluteOorsprong; }
            set { mAbsoluteOorsprong = value; }
        }
        public string SpecularityMap
        {
            get { return mSpecularityMap; }
            set { mSpecularityMap = value; }
        }
        public string EigenschapSpecularityMap
        {
            get { return mEigenschapSpecularityMap; }
            set { mEigenschapSpecularityMap = value; }
        }
        /// <summary>
        /// Metalness percentage, clamped to 0..100 by the setter: 250 becomes 100 and -1 becomes 0.
        /// </summary>
        public int Metalness
        {
            get { return mMetalness; }
            set
            {
                mMetalness = Math.Max(value, 0);
                mMetalness = Math.Min(mMetalness, 100);
            }
        }
        public string EigenschapMetalness
        {
            get { return mEigenschapMetalness; }
            set { mEigenschapMetalness = value; }
        }
        public string MetalnessMap
        {
            get { return mMetalnessMap; }
            set { mMetalnessMap = value; }
        }
        public string EigenschapMetalnessMap
        {
            get { return mEigenschapMetalnessMap; }
            set { mEigenschapMetalnessMap = value; }
        }

        /// <summary>
        /// Returns or sets the emission proper (without emission map!)
        /// </summary>
        public Color? Emission
        {
            get { return mEmission; }
            set { mEmission = value; }
        }
        public string EigenschapEmission
        {
            get { return mEigenschapEmission; }
            set { mEigenschapEmission = value; }
        }
        public string EmissionMap
        {
            get { return mEmissionMap; }
            set { mEmissionMap = value; }
        }
        public string EigenschapEmissionMap
        {
            get { return mEigenschapEmissionMap; }
            set { mEigenschapEmissionMap = value; }
        }
        public string HeightMap
        {
            get { return mHeightMap; }
            set { mHeightMap = value; }
        }
        public string EigenschapHeightMap
        {
            get { return mEigenschapHeightMap; }
            set { mEigenschapHeightMap = value; }
        }
        public string AmbientOcclusionMap
        {
            get { return mAmbientOcclusionMap; }
            set { mAmbientOcclusionMap = value; }
        }
        public string EigenschapAmbientOcclusionMap
        {
            get { return mEigenschapAmbientOcclusionMap; }
            set { mEigenschapAmbientOcclusionMap = value; }
        }
        #endregion


        #region Methoden
        /// <summary>
        /// Exact equality: every field of this class must match, with strings compared ordinally
        /// and case-sensitively, and then base.Equals must also agree. Any instance of this class
        /// or a derived class passes the type test.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DhGeVlakTexture)
            {
                DhGeVlakTexture
                    Andere = obj as DhGeVlakTexture;

                if (Andere.mBestandsNaam != mBestandsNaam)
                {
                    return false;
                }
                if (Andere.mNormalMap != mNormalMap)
                {
                    return false;
                }
                if (Andere.mSchaalFactorX != mSchaalFactorX)
                {
                    return false;
                }
                if (Andere.mSchaalFactorY != mSchaalFactorY)
                {
                    return false;
                }
                if (Andere.mHoek != mHoek)
                {
                    return false;
                }
                if (!(Andere.mOffset.Equals(mOffset)))
                {
                    return false;
                }
                // Nullable Equals treats two nulls as equal and a null against a colour as
                // different, so no separate null check is needed here.
                if (!(Andere.mMengKleur.Equals(mMengKleur)))
                {
                    return false;
                }
                if (Andere.mMengKleurTransparantie != mMengKleurTransparantie)
                {
                    return false;
                }
                if (Andere.mWeerschijnFactor != mWeerschijnFactor)
                {
                    return false;
                }
                if (Andere.mEigenschapBestand != mEigenschapBestand)
                {
                    return false;
                }
                if (Andere.mEigenschapNormalMap != mEigenschapNormalMap)
                {
                    return false;
                }
                if (Andere.mEigenschapSchaalX != mEigenschapSchaalX)
                {
                    return false;
                }
                if (Andere.mEigenschapSchaalY != mEigenschapSchaalY)
                {
                    return false;
                }
                if (Andere.mEigenschapMengKleur != mEigenschapMengKleur)
                {
                    return false;
                }
                if (Andere.mEigenschapMengKleurTransparantie != mEigenschapMengKleurTransparantie)
                {
                    return false;
                }
                // Both origins null counts as equal; exactly one null counts as different;
                // otherwise the points decide through their own Equals.
                if ((Andere.mAbsoluteOorsprong != null)
                    || (mAbsoluteOorsprong != null)
                    )
                {
                    if ((Andere.mAbsoluteOorsprong == null)
                        || (mAbsoluteOorsprong == null)
                        )
                    {
                        return false;
                    }
                    if (!(Andere.mAbsoluteOorsprong.Equals(mAbsoluteOorsprong)))
                    {
                        return false;
                    }
                }

                if (Andere.mSpecularityMap != mSpecularityMap)
                {
                    return false;
                }
                if (Andere.mEigenschapSpecularityMap != mEigenschapSpecularityMap)
                {
                    return false;
                }
                if (Andere.mMetalness != mMetalness)
                {
                    return false;
                }
                if (Andere.mEigenschapMetalness != mEigenschapMetalness)
                {
                    return false;
                }
                if (Andere.mMetalnessMap != mMetalnessMap)
                {
                    return false;
                }
                if (Andere.mEigenschapMetalnessMap != mEigenschapMetalnessMap)
                {
                    return false;
                }
                // Emission uses the same nullable comparison as the blend colour: null equals only
                // null.
                if (!(Andere.mEmission.Equals(mEmission)))
                {
                    return false;
                }
                if (Andere.mEigenschapEmission != mEigenschapEmission)
                {
                    return false;
                }
                if (Andere.mEmissionMap != mEmissionMap)
                {
                    return false;
                }
                if (Andere.mEigenschapEmissionMap != mEigenschapEmissionMap)
                {
                    return false;
                }
                if (Andere.mHeightMap != mHeightMap)
                {
                    return false;
                }
                if (Andere.mEigenschapHeightMap != mEigenschapHeightMap)
                {
                    return false;
                }
                if (Andere.mAmbientOcclusionMap != mAmbientOcclusionMap)
                {
                    return false;
                }
                if (Andere.mEigenschapAmbientOcclusionMap != mEigenschapAmbientOcclusionMap)
                {
                    return false;
                }

                // Reached only when all fields of this class match, so the base class has the last
                // word.
                return base.Equals(obj);
            }

            return false;
        }
        /// <summary>
        /// The hash comes only from the base class; since Equals also requires base.Equals, objects
        /// equal here share a hash as long as the base class keeps its own Equals and GetHashCode
        /// consistent.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Compares with another object field by field, reporting each difference through
        /// DoVerschilGevondenFunctie with a label. When that call returns false the comparison
        /// stops and returns false; when it returns true the check goes on to the next field, and
        /// finally the base class is compared.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeVlakTexture))
            {
                // A different style type is reported once as "Stijltype", and the callback's
                // result is returned without any field comparison.
                return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Stijltype", this),
                    Verschillen);
            }

            DhGeVlakTexture
                GeometrieVlakTexture = GeometrieObject as DhGeVlakTexture;

            // File names are compared without regard to case, so "Hout.PNG" and "hout.png" count
            // as equal here although Equals treats them as different.
            if (!String.Equals(mBestandsNaam, GeometrieVlakTexture.mBestandsNaam, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Bestandsnaam", this),
                    Verschillen))
            {
                return false;
            }
            if (!String.Equals(mNormalMap, GeometrieVlakTexture.mNormalMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Normal map", this),
                    Verschillen))
            {
                return false;
            }
            if (mSchaalFactorX != GeometrieVlakTexture.mSchaalFactorX
                && !DoVerschilGevondenFunctie(new DhResultaat("X-Schaalfactor", this),
                    Verschillen))
            {
                return false;
            }
            if (mSchaalFactorY != GeometrieVlakTexture.mSchaalFactorY
                && !DoVerschilGevondenFunctie(new DhResultaat("Y-Schaalfactor", this),
                    Verschillen))
            {
                return false;
            }
            if (mHoek != GeometrieVlakTexture.mHoek
                && !DoVerschilGevondenFunctie(new DhResultaat("Hoek", this),
                    Verschillen))
            {
                return false;
            }
            // The offset compares itself with the same Verschillen list, so a differing offset may
            // add its own entries before this method adds "Offset".
            if (!mOffset.GeometrieEquals(GeometrieVlakTexture.mOffset, Verschillen)
                && !DoVerschilGevondenFunctie(new DhResultaat("Offset", this),
                    Verschillen))
            {
                return false;
            }
            // Nullable Equals: two missing blend colours match, while a missing and a present one
            // differ.
            if (!mMengKleur.Equals(GeometrieVlakTexture.mMengKleur)
                && !DoVerschilGevondenFunctie(new DhResultaat("Mengkleur", this),
                    Verschillen))
            {
                return false;
            }
            if (mMengKleurTransparantie != GeometrieVlakTexture.mMengKleurTransparantie
                && !DoVerschilGevondenFunctie(new DhResultaat("Mengkleur transparantie", this),
                    Verschillen))
            {
                return false;
            }
            if (mWeerschijnFactor != GeometrieVlakTexture.mWeerschijnFactor
                && !DoVerschilGevondenFunctie(new DhResultaat("Weerschijnfactor", this),
                    Verschillen))
            {
                return false;
            }
            // Eigenschap strings are compared with ==, which is ordinal and case-sensitive, unlike
            // the file names.
            if (mEigenschapBestand != GeometrieVlakTexture.mEigenschapBestand
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam bestand", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapNormalMap != GeometrieVlakTexture.mEigenschapNormalMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam normal map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapSchaalX != GeometrieVlakTexture.mEigenschapSchaalX
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam x-schaal", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapSchaalY != GeometrieVlakTexture.mEigenschapSchaalY
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam y-schaal", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapMengKleur != GeometrieVlakTexture.mEigenschapMengKleur
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam mengkleur", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapMengKleurTransparantie != GeometrieVlakTexture.mEigenschapMengKleurTransparantie
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam mengkleur transparantie", this),
                    Verschillen))
            {
                return false;
            }
            // When at least one origin is null, the reference comparison makes two nulls equal and
            // one null a difference; only when both are set does point Equals decide.
            if ((mAbsoluteOorsprong == null)
                || (GeometrieVlakTexture.mAbsoluteOorsprong == null)
                )
            {
                if ((object)mAbsoluteOorsprong != (object)GeometrieVlakTexture.mAbsoluteOorsprong
                    && !DoVerschilGevondenFunctie(new DhResultaat("Absolute oorsprong", this),
                        Verschillen))
                {
                    return false;
                }
            }
            else
            {
                if (!mAbsoluteOorsprong.Equals(GeometrieVlakTexture.mAbsoluteOorsprong)
                    && !DoVerschilGevondenFunctie(new DhResultaat("Absolute oorsprong", this),
                        Verschillen))
                {
                    return false;
                }
            }

            // The PBR map file names follow the file-name rule: compared without regard to case;
            // their Eigenschap strings are compared case-sensitively.
            if (!String.Equals(mSpecularityMap, GeometrieVlakTexture.mSpecularityMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Specularity map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapSpecularityMap != GeometrieVlakTexture.mEigenschapSpecularityMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam specularity map", this),
                    Verschillen))
            {
                return false;
            }
            if (mMetalness != GeometrieVlakTexture.mMetalness
                && !DoVerschilGevondenFunctie(new DhResultaat("Metalness", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapMetalness != GeometrieVlakTexture.mEigenschapMetalness
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam metalness", this),
                    Verschillen))
            {
                return false;
            }
            if (!String.Equals(mMetalnessMap, GeometrieVlakTexture.mMetalnessMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Metalness map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapMetalnessMap != GeometrieVlakTexture.mEigenschapMetalnessMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam metalness map", this),
                    Verschillen))
            {
                return false;
            }
            // Emission follows the nullable rule: two nulls match, and a null against a colour
            // differs.
            if (!mEmission.Equals(GeometrieVlakTexture.mEmission)
                && !DoVerschilGevondenFunctie(new DhResultaat("Emission", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapEmission != GeometrieVlakTexture.mEigenschapEmission
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam emission", this),
                    Verschillen))
            {
                return false;
            }
            if (!String.Equals(mEmissionMap, GeometrieVlakTexture.mEmissionMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Emission map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapEmissionMap != GeometrieVlakTexture.mEigenschapEmissionMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam emission map", this),
                    Verschillen))
            {
                return false;
            }
            if (!String.Equals(mHeightMap, GeometrieVlakTexture.mHeightMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Height map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapHeightMap != GeometrieVlakTexture.mEigenschapHeightMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam height map", this),
                    Verschillen))
            {
                return false;
            }
            if (!String.Equals(mAmbientOcclusionMap, GeometrieVlakTexture.mAmbientOcclusionMap, StringComparison.OrdinalIgnoreCase)
                && !DoVerschilGevondenFunctie(new DhResultaat("Ambient occlusion map", this),
                    Verschillen))
            {
                return false;
            }
            if (mEigenschapAmbientOcclusionMap != GeometrieVlakTexture.mEigenschapAmbientOcclusionMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Eigenschapsnaam ambient occlusion map", this),
                    Verschillen))
            {
                return false;
            }


            // Runs only when every field of this class matched or each difference was allowed to
            // pass.
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }
        
        /// <summary>
        /// Returns a new instance through the copy constructor, which duplicates the offset.
        /// </summary>
        public override object Copy()
        {
            return new DhGeVlakTexture(this);
        }
        /// <summary>
        /// Writes version 9 and then the fields in a fixed order; Read must consume exactly this
        /// order, and the numbered markers show the version at which Read starts expecting the
        /// fields that follow.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            Int32
                VersieNummer = 9;
            // The version is written first because Read checks it before any field and uses it to
            // decide which blocks follow.
            Bestand.Write(VersieNummer);

            // Fields written in the first three blocks below are those that Read reads for
            // versions 1 to 4.
            Bestand.Write(mBestandsNaam);
            Bestand.Write(mSchaalFactorX);
            Bestand.Write(mSchaalFactorY);
            Bestand.Write(mHoek);
            mOffset.Write(Bestand);

            Bestand.Write(mEigenschapBestand);
            Bestand.Write(mEigenschapSchaalX);
            Bestand.Write(mEigenschapSchaalY);

            // 5
            Bestand.Write(mWeerschijnFactor);

            // 6
            Bestand.Write(mNormalMap);
            Bestand.Write(mEigenschapNormalMap);
            // A presence flag precedes the colour so Read knows whether an ARGB integer follows;
            // the colour goes out through ToArgb and is read back with Color.FromArgb.
            bool
                HeefMengKleur = (mMengKleur != null);
            Bestand.Write(HeefMengKleur);
            if (HeefMengKleur)
            {
                Bestand.Write(((Color)mMengKleur).ToArgb());
            }
            Bestand.Write(mEigenschapMengKleur);

            // 7
            bool
                HeefAbsoluteOorsprong = (mAbsoluteOorsprong != null);
            // Same flag pattern as the blend colour: the point is written only when the flag is
            // true.
            Bestand.Write(HeefAbsoluteOorsprong);
            if (HeefAbsoluteOorsprong)
            {
                mAbsoluteOorsprong.Write(Bestand);
            }

            // 8
            Bestand.Write(mMengKleurTransparantie);
            Bestand.Write(mEigenschapMengKleurTransparantie);

            // 9 
            Bestand.Write(mSpecularityMap);
            Bestand.Write(mEigenschapSpecularityMap);
            Bestand.Write(mMetalness);
            Bestand.Write(mEigenschapMetalness);
            Bestand.Write(mMetalnessMap);
            Bestand.Write(mEigenschapMetalnessMap);
            // Emission uses a presence flag and then a uint produced by ColorUintConverter, which
            // Read turns back with ColorFromUint.
            bool
                HeefEmission = (mEmission != null);
            Bestand.Write(HeefEmission);
            if (HeefEmission)
            {
                Bestand.Write(ColorUintConverter.ColorToUint((Color)mEmission));
            }
            Bestand.Write(mEigenschapEmission);
            Bestand.Write(mEmissionMap);
            Bestand.Write(mEigenschapEmissionMap);
            Bestand.Write(mHeightMap);
            Bestand.Write(mEigenschapHeightMap);
            Bestand.Write(mAmbientOcclusionMap);
            Bestand.Write(mEigenschapAmbientOcclusionMap);

            // The base class's data comes after all of this class's fields, and Read takes it last
            // as well.
            base.Write(Bestand);
        }
        /// <summary>
        /// Reads the version, then each field block whose version has been reached, assigning
        /// defaults to blocks from newer versions. Versions outside 1..9 throw DhException before
        /// any field is read.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            Int32
                VersieNummer = Bestand.ReadInt32();
            if ((VersieNummer < 1) || (VersieNummer > 9))
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeVlakTexture onjuist");
            }

            // Always true once the range check has passed; version 1 files hold only the file name
            // before the base data.
            if (VersieNummer >= 1)
            {
                mBestandsNaam = Bestand.ReadString();
            }
            if (VersieNummer >= 2)
            {
                mSchaalFactorX = Bestand.ReadDouble();
                mSchaalFactorY = Bestand.ReadDouble();
                mHoek = Bestand.ReadDouble();
                // The offset is read into the existing point object, which the constructor always
                // creates.
                mOffset.Read(Bestand);
            }
            else
            {
                mSchaalFactorX = 1;
                mSchaalFactorY = 1;
                mHoek = 0;
                mOffset = new DhGePunt(0, 0, 0);
            }
            if (VersieNummer >= 3)
            {
                mEigenschapBestand = Bestand.ReadString();
            }
            else
            {
                mEigenschapBestand = "";
            }
            if (VersieNummer >= 4)
            {
                mEigenschapSchaalX = Bestand.ReadString();
                mEigenschapSchaalY = Bestand.ReadString();
            }
            else
            {
                mEigenschapSchaalX = "";
                mEigenschapSchaalY = "";
            }

            if (VersieNummer >= 5)
            {
                mWeerschijnFactor = Bestand.ReadInt32();
            }
            else
            {
                mWeerschijnFactor = 50;
            }

            // The normal map, its Eigenschap string and the blend colour with its flag were added
            // together at version 6, so they are read or defaulted as one group.
            if (VersieNummer >= 6)
            {
                mNormalMap = Bestand.ReadString();
                mEigenschapNormalMap = Bestand.ReadString();
                bool
                    HeefMengKleur = Bestand.ReadBoolean();
                if (HeefMengKleur)
                {
                    Int32
                        MengKleur = Bestand.ReadInt32();
                    mMengKleur = Color.FromArgb(MengKleur);
                }
                else
                {
                    mMengKleur = null;
                }
                mEigenschapMengKleur = Bestand.ReadString();
            }
            else
            {
                mNormalMap = "";
                mEigenschapNormalMap = "";
                mMengKleur = null;
                mEigenschapMengKleur = "";
            }

            if (VersieNummer >= 7)
            {
                // Cleared before the flag is read so an earlier origin does not survive when the
                // file has none.
                mAbsoluteOorsprong = null;
                bool
                    HeefAbsoluteOorsprong = Bestand.ReadBoolean();
                if (HeefAbsoluteOorsprong)
                {
                    mAbsoluteOorsprong = new DhGePunt();
                    mAbsoluteOorsprong.Read(Bestand);
                }
            }
            else
            {
                mAbsoluteOorsprong = null;
            }

            // From version 8 the transparency is stored separately and read as is.
            if (VersieNummer >= 8)
            {
                mMengKleurTransparantie = Bestand.ReadInt32();
                mEigenschapMengKleurTransparantie = Bestand.ReadString();
            }
            else
            {
                // Older files keep the transparency in the colour's alpha. The transparency must
                // be computed before the alpha is reset to 255, or it would always come out 0:
                // alpha 128 gives 100 × 127 / 255 = 49.8, rounded to 50.
                if (mMengKleur != null)
                {
                    mMengKleurTransparantie = (int)Math.Round(100.0 * ((255.0 - ((Color)mMengKleur).A) / 255.0), MidpointRounding.AwayFromZero);
                    mMengKleur = Color.FromArgb(255, (Color)mMengKleur);
                }
                else
                {
                    // Without a blend colour the transparency takes the default 50, as in the
                    // constructor.
                    mMengKleurTransparantie = 50;
                }
                mEigenschapMengKleurTransparantie = "";
            }

            // Version 9 added the whole PBR group, read in the order Write uses.
            if (VersieNummer >= 9)
            {
                mSpecularityMap = Bestand.ReadString();
                mEigenschapSpecularityMap = Bestand.ReadString();
                mMetalness = Bestand.ReadInt32();
                mEigenschapMetalness = Bestand.ReadString();
                mMetalnessMap = Bestand.ReadString();
                mEigenschapMetalnessMap = Bestand.ReadString();
                // Cleared before the flag is read so an earlier emission does not survive when the
                // file has none.
                mEmission = null;
                bool
                    HeefEmission = Bestand.ReadBoolean();
                if (HeefEmission)
                {
                    UInt32
                        Emission = Bestand.ReadUInt32();
                    mEmission = ColorUintConverter.ColorFromUint(Emission);
                }
                mEigenschapEmission = Bestand.ReadString();
                mEmissionMap = Bestand.ReadString();
                mEigenschapEmissionMap = Bestand.ReadString();
                mHeightMap = Bestand.ReadString();
                mEigenschapHeightMap = Bestand.ReadString();
                mAmbientOcclusionMap = Bestand.ReadString();
                mEigenschapAmbientOcclusionMap = Bestand.ReadString();
            }
            else
            {
                // Files older than version 9 have no PBR data, so the PBR fields go back to their
                // defaults.
                InitializePBRVariables();
            }

            // The base class's data sits after all of this class's fields in the stream.
            base.Read(Bestand);
        }
        /// <summary>
        /// Writes an element named after the class with XML version 8, a numbering separate from
        /// the binary versions. Base data goes first, then this class's values as attributes and
        /// child elements.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement
                XmlObject = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XmlObject, 8);

            // XmlRead takes the element's first child node as the base class's data, so this call
            // must come before the Offset and AbsoluteOorsprong child elements are added.
            base.XmlWrite(XmlObject);

            DhXml.XmlWriteAttribute(XmlObject, "BestandsNaam", 
                mBestandsNaam);
            DhXml.XmlWriteAttribute(XmlObject, "NormalMapBestandsNaam", 
                mNormalMap);
            DhXml.XmlWriteAttribute(XmlObject, "SchaalFactorX", mSchaalFactorX);
            DhXml.XmlWriteAttribute(XmlObject, "SchaalFactorY", mSchaalFactorY);
            DhXml.XmlWriteAttribute(XmlObject, "Hoek", mHoek);
            // The offset goes in a child element; the reader looks for it by name.
            if (mOffset != null)
            {
                XmlElement
                    XmlOffset = DhXml.XmlCreateElement(XmlObject, "Offset");
                mOffset.XmlWrite(XmlOffset);
            }
            // The attribute is omitted when there is no blend colour, and XmlRead sets the colour
            // to null when the attribute is absent.
            if (mMengKleur != null)
            {
                DhXml.XmlWriteAttribute(XmlObject, "MengKleur", ((Color)mMengKleur).ToArgb());
            }
            DhXml.XmlWriteAttribute(XmlObject, "MengKleurTransparantie", mMengKleurTransparantie);
            DhXml.XmlWriteAttribute(XmlObject, "WeerschijnFactor", mWeerschijnFactor);
            // The texture file's Eigenschap string is stored under the attribute name "Naam";
            // XmlRead reads it from that same name.
            DhXml.XmlWriteAttribute(XmlObject, "Naam", mEigenschapBestand);
            DhXml.XmlWriteAttribute(XmlObject, "EigenschapNormalMapBestand", mEigenschapNormalMap);
            DhXml.XmlWriteAttribute(XmlObject, "EigenschapSchaalX", mEigenschapSchaalX);
            DhXml.XmlWriteAttribute(XmlObject, "EigenschapSchaalY", mEigenschapSchaalY);
            DhXml.XmlWriteAttribute(XmlObject, "EigenschapMengKleur", mEigenschapMengKleur);
            DhXml.XmlWriteAttribute(XmlObject, "EigenschapMengKleurTransparantie", mEigenschapMengKleurTransparantie);
            if (mAbsoluteOorsprong != null)
            {
                XmlElement
                    XmlObject2 = DhXml.XmlCreateElement(XmlObject, "AbsoluteOorsprong");
                mAbsoluteOorsprong.XmlWrite(XmlObject2);
            }

            // PBR values go through WriteXmlAttributeIfNotBlank; the reader first restores the
            // defaults and then reads only the attributes present, so an omitted attribute reads
            // back as its default.
            WriteXmlAttributeIfNotBlank(XmlObject, "SpecularityMap", mSpecularityMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapSpecularityMap", mEigenschapSpecularityMap);
            // Metalness 0 is not written, because the reader's default for a missing attribute is
            // already 0.
            if (mMetalness != 0)
                DhXml.XmlWriteAttribute(XmlObject, "Metalness", mMetalness);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapMetalness", mEigenschapMetalness);
            WriteXmlAttributeIfNotBlank(XmlObject, "MetalnessMap", mMetalnessMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapMetalnessMap", mEigenschapMetalnessMap);
            if (mEmission != null)
            {
                // The emission colour is written as a number from ColorUintConverter.ColorToUint,
                // and the reader parses it with XmlReadUInt.
                DhXml.XmlWriteAttribute(XmlObject, "Emission", (double)ColorUintConverter.ColorToUint((Color)mEmission));
            }
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapEmission", mEigenschapEmission);
            WriteXmlAttributeIfNotBlank(XmlObject, "EmissionMap", mEmissionMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapEmissionMap", mEigenschapEmissionMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "HeightMap", mHeightMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapHeightMap", mEigenschapHeightMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "AmbientOcclusionMap", mAmbientOcclusionMap);
            WriteXmlAttributeIfNotBlank(XmlObject, "EigenschapAmbientOcclusionMap", mEigenschapAmbientOcclusionMap);
        }
        /// <summary>
        /// Reads the element, checks its version against 8, and then fills each field block that
        /// the version includes, giving the others their defaults. The XML version gates differ
        /// from the binary ones: XML version 2 brings "Naam", 3 the scale names, 4 the reflection
        /// factor, 5 the normal map and blend colour, 6 the origin, 7 the transparency and 8 the
        /// PBR group.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement
                XmlObject = DhXml.XmlGetElement(Node);
            Int32
                VersieNummer = DhXml.XmlReadVersion(XmlObject, 8,
                    mKlasseNaam);

            if (VersieNummer >= 1)
            {
                // The first child node holds the base class's data, because XmlWrite writes it
                // before any child element of its own.
                base.XmlRead(XmlObject.ChildNodes[0]);

                mBestandsNaam = DhXml.XmlReadString(XmlObject, "BestandsNaam",
                    mKlasseNaam);
                mSchaalFactorX = DhXml.XmlReadDouble(XmlObject, "SchaalFactorX",
                    mKlasseNaam);
                mSchaalFactorY = DhXml.XmlReadDouble(XmlObject, "SchaalFactorY",
                    mKlasseNaam);
                mHoek = DhXml.XmlReadDouble(XmlObject, "Hoek",
                    mKlasseNaam);
                Int32
                    i = DhXml.XmlFindNode(XmlObject, "Offset");
                // When an XML file has no Offset element, the offset is zero, as on the binary
                // path, which always has one. Dump and BoomViewerInfo dereference it.
                mOffset = new DhGePunt(0, 0, 0);
                if (i >= 0)
                {
                    XmlElement
                        XmlOffset = DhXml.XmlGetElement(XmlObject, i, "Offset",
                            mKlasseNaam);
                    // A fresh point reads the Offset element's first child, the node that
                    // DhGePunt.XmlWrite produced inside it.
                    mOffset = new DhGePunt();
                    mOffset.XmlRead(XmlOffset.ChildNodes[0]);
                }
            }
            if (VersieNummer >= 2)
            {
                mEigenschapBestand = DhXml.XmlReadString(XmlObject, "Naam",
                    mKlasseNaam);
            }
            else
            {
                mEigenschapBestand = "";
            }
            if (VersieNummer >= 3)
            {
                mEigenschapSchaalX = DhXml.XmlReadString(XmlObject, "EigenschapSchaalX",
                    mKlasseNaam);
                mEigenschapSchaalY = DhXml.XmlReadString(XmlObject, "EigenschapSchaalY",
                    mKlasseNaam);
            }
            else
            {
                mEigenschapSchaalX = "";
                mEigenschapSchaalY = "";
            }

            if (VersieNummer >= 4)
            {
                mWeerschijnFactor = DhXml.XmlReadInt(XmlObject, "WeerschijnFactor",
                    mKlasseNaam);
            }
            else
            {
                mWeerschijnFactor = 50;
            }

            if (VersieNummer >= 5)
            {
                mNormalMap = DhXml.XmlReadString(XmlObject, "NormalMapBestandsNaam",
                    mKlasseNaam);
                mEigenschapNormalMap = DhXml.XmlReadString(XmlObject, "EigenschapNormalMapBestand",
                    mKlasseNaam);
                // Cleared first so the colour is null unless the MengKleur attribute exists.
                mMengKleur = null;
                if (DhXml.XmlExistsAttribute(XmlObject, "MengKleur"))
                {
                    // The stored integer is an ARGB value as written by ToArgb; versions below 7
                    // still carry the transparency in its alpha byte, which the block below
                    // converts.
                    mMengKleur = Color.FromArgb(DhXml.XmlReadInt(XmlObject, "MengKleur",
                        mKlasseNaam));
                }
                mEigenschapMengKleur = DhXml.XmlReadString(XmlObject, "EigenschapMengKleur",
                    mKlasseNaam);
            }
            else
            {
                mNormalMap = "";
                mEigenschapNormalMap = "";
                mMengKleur = null;
                mEigenschapMengKleur = "";
            }

            if (VersieNummer >= 6)
            {
                Int32
                    i = DhXml.XmlFindNode(XmlObject, "AbsoluteOorsprong");
                // Cleared first; the origin is set only when an AbsoluteOorsprong element is
                // found, so XmlFindNode's negative result leaves it null.
                mAbsoluteOorsprong = null;
                if (i >= 0)
                {
                    XmlElement
                        XmlAbsoluteOorsprong = DhXml.XmlGetElement(XmlObject, i, "AbsoluteOorsprong",
                            mKlasseNaam);
                    mAbsoluteOorsprong = new DhGePunt();
                    mAbsoluteOorsprong.XmlRead(XmlAbsoluteOorsprong.FirstChild);
                }
            }
            else
            {
                mAbsoluteOorsprong = null;
            }

           // Same conversion as the binary reader for older data: the transparency comes from the
           // alpha before the alpha is reset to 255, so alpha 128 gives transparency 50.
           if (VersieNummer >= 7)
            {
                mMengKleurTransparantie = DhXml.XmlReadInt(XmlObject, "MengKleurTransparantie",
                    mKlasseNaam);
                mEigenschapMengKleurTransparantie = DhXml.XmlReadString(XmlObject, "EigenschapMengKleurTransparantie",
                    mKlasseNaam);
            }
            else
            {
                if (mMengKleur != null)
                {
                    mMengKleurTransparantie = (int)Math.Round(100.0 * ((255.0 - ((Color)mMengKleur).A) / 255.0), MidpointRounding.AwayFromZero);
                    mMengKleur = Color.FromArgb(255, (Color)mMengKleur);
                }
                else
                {
                    mMengKleurTransparantie = 50;
                }
                mEigenschapMengKleurTransparantie = "";
            }

            // Runs for every version, so files older than version 8 get the PBR defaults and
            // version 8 files get defaults for every attribute they leave out.
            InitializePBRVariables();

            if (VersieNummer >= 8)
            {
                ReadXmlAttributeIfExists(XmlObject, "SpecularityMap", ref mSpecularityMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EigenschapSpecularityMap", ref mEigenschapSpecularityMap, mKlasseNaam);
                // Metalness is read only when present; otherwise it keeps the 0 set just above.
                if (DhXml.XmlExistsAttribute(XmlObject, "Metalness"))
                {
                    mMetalness = DhXml.XmlReadInt(XmlObject, "Metalness", mKlasseNaam);
                }
                ReadXmlAttributeIfExists(XmlObject, "EigenschapMetalness", ref mEigenschapMetalness, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "MetalnessMap", ref mMetalnessMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EigenschapMetalnessMap", ref mEigenschapMetalnessMap, mKlasseNaam);
                // Emission is read only when present; otherwise it stays null.
                if (DhXml.XmlExistsAttribute(XmlObject, "Emission"))
                {
                    mEmission = ColorUintConverter.ColorFromUint(DhXml.XmlReadUInt(XmlObject, "Emission", mKlasseNaam));
                }
                ReadXmlAttributeIfExists(XmlObject, "EigenschapEmission", ref mEigenschapEmission, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EmissionMap", ref mEmissionMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EigenschapEmissionMap", ref mEigenschapEmissionMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "HeightMap", ref mHeightMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EigenschapHeightMap", ref mEigenschapHeightMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "AmbientOcclusionMap", ref mAmbientOcclusionMap, mKlasseNaam);
                ReadXmlAttributeIfExists(XmlObject, "EigenschapAmbientOcclusionMap", ref mEigenschapAmbientOcclusionMap, mKlasseNaam);
            }
        }

        /// <summary>
        /// Prints each field to the console as a label followed by its value, in field order.
        /// Points print through their own Dump, missing colours and origins print as
        /// DhWaarde.NullString, and the base class prints last.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeVlakTexture");
            Console.Write("Texture bestandsnaam: ");
            Console.WriteLine(mBestandsNaam);
            Console.Write("Normal-map bestandsnaam: ");
            Console.WriteLine(mNormalMap);
            Console.Write("Schaal factor X-richting: ");
            Console.WriteLine(mSchaalFactorX);
            Console.Write("Schaal factor Y-richting: ");
            Console.WriteLine(mSchaalFactorY);
            Console.Write("Hoek: ");
            Console.WriteLine(mHoek);
            Console.Write("Offset: ");
            // Relies on the offset being set, as the constructors and both readers ensure.
            mOffset.Dump();
            Console.Write("Mengkleur: ");
            Console.WriteLine((mMengKleur != null) ? ((Color)mMengKleur).ToString() : LorsaLin.DhWaarde.NullString);
            Console.Write("Mengkleurtransparantie: ");
            Console.WriteLine(mMengKleurTransparantie);
            Console.Write("Weerschijnfactor: ");
            Console.WriteLine(mWeerschijnFactor);
            Console.Write("Eigenschap texture bestand: ");
            Console.WriteLine(mEigenschapBestand);
            Console.Write("Eigenschap normal-map bestand: ");
            Console.WriteLine(mEigenschapNormalMap);
            Console.Write("Eigenschap SchaalX: ");
            Console.WriteLine(mEigenschapSchaalX);
            Console.Write("Eigenschap SchaalY: ");
            Console.WriteLine(mEigenschapSchaalY);
            Console.Write("Eigenschap mengkleur: ");
            Console.WriteLine(mEigenschapMengKleur);
            Console.Write("Eigenschap mengkleurtransparantie: ");
            Console.WriteLine(mEigenschapMengKleurTransparantie);
            Console.Write("Absolute oorsprong: ");
            if (mAbsoluteOorsprong != null)
            {
                mAbsoluteOorsprong.Dump();
            }
            else
            {
                Console.WriteLine(LorsaLin.DhWaarde.NullString);
            }
            Console.WriteLine("Specularity map: " + mSpecularityMap);
            Console.WriteLine("Eigenschap specularity map: " + mEigenschapSpecularityMap);
            Console.WriteLine($"Metalness: {mMetalness}");
            Console.WriteLine("Eigenschap metalness: " + mEigenschapMetalness);
            Console.WriteLine("Metalness map: " + mMetalnessMap);
            Console.WriteLine("Eigenschap metalness map: " + mEigenschapMetalnessMap);
            Console.WriteLine("Emission: " + ((mEmission != null) ? ((Color)mEmission).ToString() : LorsaLin.DhWaarde.NullString));
            Console.WriteLine("Eigenschap emission: " + mEigenschapEmission);
            Console.WriteLine("Emission map: " + mEmissionMap);
            Console.WriteLine("Eigenschap emission map: " + mEigenschapEmissionMap);
            Console.WriteLine("Height map: " + mHeightMap);
            Console.WriteLine("Eigenschap height map: " + mEigenschapHeightMap);
            Console.WriteLine("Ambient occlusion map: " + mAmbientOcclusionMap);
            Console.WriteLine("Eigenschap ambient occlusion map: " + mEigenschapAmbientOcclusionMap);
            base.Dump();
        }
        /// <summary>
        /// Builds one text summary, beginning with the base class's own summary and then this
        /// class's fields separated by semicolons.
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder
                    Info = new StringBuilder();
                Info.Append("Texture: ");
                Info.Append(base.BoomViewerInfo);
                Info.Append("; Texture bestandsnaam: ");
                Info.Append(mBestandsNaam);
                Info.Append("; Normal-map bestandsnaam: ");
                Info.Append(mNormalMap);
                Info.Append("; Schaalfactor (x; y): (");
                Info.Append(mSchaalFactorX);
                Info.Append("; ");
                Info.Append(mSchaalFactorY);
                Info.Append("); Hoek: ");
                Info.Append(mHoek);
                Info.Append("; Offset (x; y; z): ");
                Info.Append(mOffset.BoomViewerInfo);
                // Ends the line after the offset, so the blend colour and everything after it
                // appear on a second line.
                Info.AppendLine();
                if (mMengKleur != null)
                {
                    // The blend colour is shown as its four components, so its stored alpha
                    // (normally 255) appears here next to the separate transparency value.
                    Info.AppendFormat("; Mengkleur (R,G,B,A): ({0},{1},{2},{3})",
                        ((Color)mMengKleur).R,
                        ((Color)mMengKleur).G,
                        ((Color)mMengKleur).B,
                        ((Color)mMengKleur).A);
                }
                else
                {
                    Info.Append("; Mengkleur: ");
                    Info.Append(LorsaLin.DhWaarde.NullString);
                }
                Info.Append("; Mengkleurtransparantie: ");
                Info.Append(mMengKleurTransparantie);
                Info.Append("; Weerschijnfactor: ");
                Info.Append(mWeerschijnFactor);
                Info.Append("; Eigenschap texture bestand: ");
                Info.Append(mEigenschapBestand);
                Info.Append("; Eigenschap normal-map bestand: ");
                Info.Append(mEigenschapNormalMap);
                Info.Append("; Eigenschap SchaalX: ");
                Info.Append(mEigenschapSchaalX);
                Info.Append("; Eigenschap SchaalY: ");
                Info.Append(mEigenschapSchaalY);
                Info.Append("; Eigenschap mengkleur: ");
                Info.Append(mEigenschapMengKleur);
                Info.Append("; Eigenschap mengkleurtransparantie: ");
                Info.Append(mEigenschapMengKleurTransparantie);
                Info.Append("; Absolute oorsprong (x; y; z): ");
                if (mAbsoluteOorsprong != null)
                {
                    Info.Append(mAbsoluteOorsprong.BoomViewerInfo);
                }
                else
                {
                    Info.Append(LorsaLin.DhWaarde.NullString);
                }

                Info.Append("; Specularity map: " + mSpecularityMap);
                Info.Append("; Eigenschap specularity map: " + mEigenschapSpecularityMap);
                Info.Append($"; Metalness: {mMetalness}");
                Info.Append("; Eigenschap metalness: " + mEigenschapMetalness);
                Info.Append("; Metalness map: " + mMetalnessMap);
                Info.Append("; Eigenschap metalness map: " + mEigenschapMetalnessMap);
                Info.Append("; Emission: " + ((mEmission != null) ? ((Color)mEmission).ToString() : LorsaLin.DhWaarde.NullString));
                Info.Append("; Eigenschap emission: " + mEigenschapEmission);
                Info.Append("; Emission map: " + mEmissionMap);
                Info.Append("; Eigenschap emission map: " + mEigenschapEmissionMap);
                Info.Append("; Height map: " + mHeightMap);
                Info.Append("; Eigenschap height map: " + mEigenschapHeightMap);
                Info.Append("; Ambient occlusion map: " + mAmbientOcclusionMap);
                Info.Append("; Eigenschap ambient occlusion map: " + mEigenschapAmbientOcclusionMap);


                return Info.ToString();
            }
        }

        /// <summary>
        /// Applies a stamp to this texture. Each stamp value that is null leaves the field alone;
        /// one that differs replaces the field, sets the changed flag and, where there is one,
        /// clears the paired Eigenschap string. It returns whether anything changed and reports
        /// through ErBlijftIetsOver whether the texture remains.
        /// </summary>
        public override bool Stempel(DhGeAfbeeldStempel3D Stempel, out bool ErBlijftIetsOver)
        {
            bool
                Gewijzigd = false;
            // When the stamp removes the bitmap, the method stops at once: nothing of the texture
            // is left, and it returns true with no field changed.
            if (Stempel.VerwijdertBitmap(this))
            {
                ErBlijftIetsOver = false;
                return true;
            }
            // A stamp that makes a colour without touching the bitmap also leaves nothing of the
            // texture, with the same result as the removal case.
            if (Stempel.MaaktKleur && !(Stempel.BeinvloedBitmap))
            {
                ErBlijftIetsOver = false;
                return true;
            }
            // The pattern from here on: a non-null stamp value that differs from the current one
            // replaces it and clears the paired Eigenschap string, so the new literal value is no
            // longer tied to that string.
            if (Stempel.BestandsNaam != null)
            {
                if (mBestandsNaam != Stempel.BestandsNaam)
                {
                    Gewijzigd = true;
                    mBestandsNaam = Stempel.BestandsNaam;
                    mEigenschapBestand = "";
                }
            }
            if (Stempel.NormalMap != null)
            {
                if (mNormalMap != Stempel.NormalMap)
                {
                    Gewijzigd = true;
                    mNormalMap = Stempel.NormalMap;
                    mEigenschapNormalMap = "";
                }
            }
            if (Stempel.SchaalFactorX != null)
            {
                if (mSchaalFactorX != Stempel.SchaalFactorX)
                {
                    Gewijzigd = true;
                    // Assigned straight to the field, so the SchaalFactorX setter's check for zero
                    // or below does not run here.
                    mSchaalFactorX = (double)Stempel.SchaalFactorX;
                    mEigenschapSchaalX = "";
                }
            }
            if (Stempel.SchaalFactorY != null)
            {
                if (mSchaalFactorY != Stempel.SchaalFactorY)
                {
                    Gewijzigd = true;
                    mSchaalFactorY = (double)Stempel.SchaalFactorY;
                    mEigenschapSchaalY = "";
                }
            }
            // The angle has no paired Eigenschap string, so only the value and the changed flag
            // are updated.
            if (Stempel.Hoek != null)
            {
                if (mHoek != Stempel.Hoek)
                {
                    Gewijzigd = true;
                    mHoek = (double)Stempel.Hoek;
                }
            }
            if (Stempel.Offset != null)
            {
                // The null test avoids calling Equals on a missing offset; any difference makes
                // the texture take the stamp's point object itself.
                if ((mOffset == null) || (!mOffset.Equals(Stempel.Offset)))
                {
                    Gewijzigd = true;
                    mOffset = Stempel.Offset;
                }
            }
            if (Stempel.AbsoluteOorsprong != null)
            {
                // Same pattern as the offset: the stamp's origin point is taken when the current
                // one is missing or different.
                if ((mAbsoluteOorsprong == null) || (!mAbsoluteOorsprong.Equals(Stempel.AbsoluteOorsprong)))
                {
                    Gewijzigd = true;
                    mAbsoluteOorsprong = Stempel.AbsoluteOorsprong;
                }
            }
            if (Stempel.MengKleur != null)
            {
                // Only red, green and blue are compared, so a stamp colour with the same RGB but
                // another alpha counts as no change.
                if ((mMengKleur != null)
                    && (((Color)mMengKleur).R == ((Color)(Stempel.MengKleur)).R)
                    && (((Color)mMengKleur).G == ((Color)(Stempel.MengKleur)).G)
                    && (((Color)mMengKleur).B == ((Color)(Stempel.MengKleur)).B)
                    )
                {
                }
                else
                {
                    Gewijzigd = true;
                    if (mMengKleur != null)
                    {
                        // The current alpha is kept and only RGB comes from the stamp: current
                        // (255, 10, 20, 30) stamped with (0, 10, 20, 31) becomes (255, 10, 20,
                        // 31).
                        mMengKleur = Color.FromArgb(((Color)mMengKleur).A,
                            ((Color)Stempel.MengKleur).R,
                            ((Color)Stempel.MengKleur).G,
                            ((Color)Stempel.MengKleur).B);
                    }
                    else
                    {
                        // With no current colour, the stamp's colour is taken whole, alpha
                        // included.
                        mMengKleur = Stempel.MengKleur;
                    }
                    mEigenschapMengKleur = "";
                }
            }
            if (Stempel.MengKleurTransparantie != null)
            {
                if (mMengKleurTransparantie != Stempel.MengKleurTransparantie)
                {
                    Gewijzigd = true;
                    // Assigned straight to the field, so the property's 0..100 clamp does not
                    // apply here.
                    mMengKleurTransparantie = (int)Stempel.MengKleurTransparantie;
                    mEigenschapMengKleurTransparantie = "";
                }
            }

            // The reflection factor has no paired Eigenschap string, so only the value and the
            // changed flag are updated.
            if (Stempel.WeerschijnFactorTextuur != null)
            {
                if (mWeerschijnFactor != Stempel.WeerschijnFactorTextuur)
                {
                    Gewijzigd = true;
                    mWeerschijnFactor = (int)Stempel.WeerschijnFactorTextuur;
                }
            }
            if (Stempel.SpecularityMap != null)
            {
                if (mSpecularityMap != Stempel.SpecularityMap)
                {
                    Gewijzigd = true;
                    mSpecularityMap = Stempel.SpecularityMap;
                    mEigenschapSpecularityMap = "";
                }
            }
            if (Stempel.MetalnessTxr != null)
            {
                if (mMetalness != Stempel.MetalnessTxr)
                {
                    Gewijzigd = true;
                    mMetalness = (int)Stempel.MetalnessTxr;
                    mEigenschapMetalness = "";
                }
            }
            if (Stempel.MetalnessMap != null)
            {
                if (mMetalnessMap != Stempel.MetalnessMap)
                {
                    Gewijzigd = true;
                    mMetalnessMap = Stempel.MetalnessMap;
                    mEigenschapMetalnessMap = "";
                }
            }
            if (Stempel.EmissionTxr != null)
            {
                // Nullable colour comparison: a present stamp emission differs from a null current
                // emission and replaces it.
                if (mEmission != Stempel.EmissionTxr)
                {
                    Gewijzigd = true;
                    mEmission = Stempel.EmissionTxr;
                    mEigenschapEmission = "";
                }
            }
            if (Stempel.EmissionMap != null)
            {
                if (mEmissionMap != Stempel.EmissionMap)
                {
                    Gewijzigd = true;
                    mEmissionMap = Stempel.EmissionMap;
                    mEigenschapEmissionMap = "";
                }
            }
            if (Stempel.HeightMap != null)
            {
                if (mHeightMap != Stempel.HeightMap)
                {
                    Gewijzigd = true;
                    mHeightMap = Stempel.HeightMap;
                    mEigenschapHeightMap = "";
                }
            }
            if (Stempel.AmbientOcclusionMap != null)
            {
                if (mAmbientOcclusionMap != Stempel.AmbientOcclusionMap)
                {
                    Gewijzigd = true;
                    mAmbientOcclusionMap = Stempel.AmbientOcclusionMap;
                    mEigenschapAmbientOcclusionMap = "";
                }
            }
            // After a stamp that neither removed the bitmap nor turned it into a plain colour, the
            // texture remains, whether or not any field changed.
            ErBlijftIetsOver = true;
            return Gewijzigd;
        }

        /// <summary>
        /// Sets every PBR field to its default: empty strings for the maps and their Eigenschap
        /// strings, metalness 0 and no emission. The constructor, the binary reader for versions
        /// below 9 and the XML reader all rely on these values.
        /// </summary>
        private void InitializePBRVariables()
        {
            mSpecularityMap = "";
            mEigenschapSpecularityMap = "";
            mMetalness = 0;
            mEigenschapMetalness = "";
            mMetalnessMap = "";
            mEigenschapMetalnessMap = "";
            mEmission = null;
            mEigenschapEmission = "";
            mEmissionMap = "";
            mEigenschapEmissionMap = "";
            mHeightMap = "";
            mEigenschapHeightMap = "";
            mAmbientOcclusionMap = "";
            mEigenschapAmbientOcclusionMap = "";
        }
        #endregion
    }
}

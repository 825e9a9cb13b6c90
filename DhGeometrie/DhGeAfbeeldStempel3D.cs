/*
 * Holds the optional appearance settings of a 3D image stamp: texture and map file names, scaling,
 * rotation, placement points, colours with transparency and reflection levels, and metalness and
 * emission values. A null field means the setting is not set. The setters clamp percentage values
 * to 0..100, force full alpha on the main colour and reject scale factors that are zero or
 * negative. The same fields run in the same fixed order through the copy constructor, Equals,
 * GeometrieEquals, the binary Write/Read pair (format version 2), the XML pair, Dump, the tree
 * viewer text and BepaalCodes, so a field left out of one of them is lost or ignored on that path.
 * Both readers clear the PBR group through InitializePBRVariables before reading, which lets
 * version 1 data load with those fields null. IsLeeg, BeinvloedBitmap, MaaktBitmap, MaaktKleur and
 * VerwijdertBitmap each decide something from which fields are set.
 */
using LorsaLin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace DhGeometrie
{
    /// <summary>
    /// Afbeeldstempel voor de 3D-weergave
    /// </summary>
    [Guid("D48B831B-5491-4E4F-956E-0D6E10571BAF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeAfbeeldStempel3D : DhGeObject
    {
        #region Variabelen

        /// <summary>
        /// An empty string still counts as set for IsLeeg and BeinvloedBitmap. It does not count
        /// for MaaktBitmap, and VerwijdertBitmap treats an empty string as its own case, separate
        /// from null.
        /// </summary>
        private string mBestandsNaam;// De naam van de file met de texture. Als de naam null is dan is er geen texture
        /// <summary>
        /// Null means there is no normal map. MaaktBitmap accepts this name as a bitmap source only
        /// when it is non-empty and MengKleur is also set.
        /// </summary>
        private string mNormalMap;   // De naam van de file met de normal map
        /// <summary>
        /// The SchaalFactorX setter raises DhException for zero or negative values. Read and
        /// XmlRead assign this field directly, without that check.
        /// </summary>
        private double? mSchaalFactorX;
        private double? mSchaalFactorY;
        /// <summary>
        /// Rotation of the texture. It is stored as given, with no range check and no normalisation
        /// of the angle.
        /// </summary>
        private double? mHoek;
        /// <summary>
        /// The copy constructor duplicates this point, but the Offset setter stores the reference
        /// it receives, so the caller and this stamp then share the same DhGePunt instance.
        /// </summary>
        private DhGePunt mOffset;
        /// <summary>
        /// Unlike Kleur, the setter does not force alpha here. The value is written with ToArgb and
        /// read back with Color.FromArgb, so its alpha survives a round trip.
        /// </summary>
        private Color? mMengKleur;
        private int? mMengKleurTransparantie;
        private int? mWeerschijnFactorTextuur;
        /// <summary>
        /// Every method that uses this field checks it for null first. The copy constructor
        /// duplicates it just like the offset.
        /// </summary>
        private DhGePunt mAbsoluteOorsprong;
        /// <summary>
        /// The Kleur setter makes the alpha 255. Read and XmlRead instead rebuild the colour with
        /// Color.FromArgb from the stored int, so a value loaded from a file keeps whatever alpha
        /// it was written with.
        /// </summary>
        private Color? mKleur;
        private int? mKleurTransparantie;
        private int? mWeerschijnFactorKleur;

        // Variable waarop de meeste nieuwe PBR variabelen gezet kunnen worden
        private string mSpecularityMap;
        /// <summary>
        /// The metalness percentages share the 0..100 clamp of the other int properties. Null means
        /// not set.
        /// </summary>
        private int? mMetalnessSld;
        private int? mMetalnessTxr;
        private string mMetalnessMap;
        /// <summary>
        /// Emission colours are serialized as a uint through ColorUintConverter, whereas MengKleur
        /// and Kleur are stored as an int through ToArgb. Each writer and its reader must keep
        /// using the same encoding for the same field.
        /// </summary>
        private Color? mEmissionSld;
        private Color? mEmissionTxr;
        private string mEmissionMap;
        /// <summary>
        /// Like the other PBR map names, this one is compared case-sensitively in GeometrieEquals.
        /// Only BestandsNaam and NormalMap ignore case there.
        /// </summary>
        private string mHeightMap;
        private string mAmbientOcclusionMap;

        /// <summary>
        /// Used as the element name that XmlWrite creates, and passed as context to every DhXml
        /// read helper. Changing it changes the element name in newly written XML.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeAfbeeldStempel3D";

        #endregion // Variabelen

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhGeAfbeeldStempel3D()
        {
            // Every field starts null, so a newly built stamp reports IsLeeg as true until some
            // property is set.
            mBestandsNaam = null;
            mNormalMap = null;
            mSchaalFactorX = null;
            mSchaalFactorY = null;
            mHoek = null;
            mOffset = null;
            mMengKleur = null;
            mMengKleurTransparantie = null;
            mWeerschijnFactorTextuur = null;
            mAbsoluteOorsprong = null;
            mKleur = null;
            mKleurTransparantie = null;
            mWeerschijnFactorKleur = null;
            // The PBR group is cleared by the same helper that Read and XmlRead use, so all three
            // paths start from the same empty PBR state.
            InitializePBRVariables();
        }

        /// <summary>
        /// Copy-constructor
        /// </summary>
        public DhGeAfbeeldStempel3D(DhGeAfbeeldStempel3D Object)
        : base(Object)
        {
            // Strings and nullable values are assigned directly. The two point fields below are
            // duplicated so the copy does not share them with the source.
            mBestandsNaam = Object.mBestandsNaam;
            mNormalMap = Object.mNormalMap;
            mSchaalFactorX = Object.mSchaalFactorX;
            mSchaalFactorY = Object.mSchaalFactorY;
            mHoek = Object.mHoek;
            // A null point on the source stays null here. Otherwise its Copy result is cast back
            // to DhGePunt.
            if(Object.mOffset == null)
                mOffset = null;
            else
                mOffset = (DhGePunt)Object.mOffset.Copy();
            mMengKleur = Object.mMengKleur;
            mMengKleurTransparantie = Object.mMengKleurTransparantie;
            mWeerschijnFactorTextuur = Object.mWeerschijnFactorTextuur;
            if(Object.mAbsoluteOorsprong == null)
                mAbsoluteOorsprong = null;
            else
                mAbsoluteOorsprong = (DhGePunt)Object.mAbsoluteOorsprong.Copy();
            mKleur = Object.mKleur;
            mKleurTransparantie = Object.mKleurTransparantie;
            mWeerschijnFactorKleur = Object.mWeerschijnFactorKleur;
            // The PBR values are copied directly instead of being reset through
            // InitializePBRVariables, so every PBR setting of the source is kept.
            mSpecularityMap = Object.mSpecularityMap;
            mMetalnessSld = Object.mMetalnessSld;
            mMetalnessTxr = Object.mMetalnessTxr;
            mMetalnessMap = Object.mMetalnessMap;
            mEmissionSld = Object.mEmissionSld;
            mEmissionTxr = Object.mEmissionTxr;
            mEmissionMap = Object.mEmissionMap;
            mHeightMap = Object.mHeightMap;
            mAmbientOcclusionMap = Object.mAmbientOcclusionMap;
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Geeft de naam van het type van deze class
        /// </summary>
        public override string TypeNaam { get { return "Afbeeldstempel3D"; } }

        /// <summary>
        /// De naam van het 3D afbeeldstempel bestand
        /// </summary>
        public string BestandsNaam
        {
            get { return mBestandsNaam; }
            set { mBestandsNaam = value; }
        }

        /// <summary>
        /// De naam van het normal-map bestand 
        /// </summary>
        public string NormalMap
        {
            get { return mNormalMap; }
            set { mNormalMap = value; }
        }

        /// <summary>
        /// De schaalfactor van het vlak in X-richting.
        /// </summary>
        public double? SchaalFactorX
        {
            get { return mSchaalFactorX; }
            set
            {
                // The value is stored first and checked after. Zero or a negative value raises
                // DhException, and null is accepted as unset. For example, 0.5 is accepted, while
                // 0.0 and -2.0 throw.
                mSchaalFactorX = value;
                if(mSchaalFactorX != null && mSchaalFactorX <= 0.0)
                    throw new DhException("Negatieve schaalfactor in texture");
            }
        }

        /// <summary>
        /// De schaalfactor van het vlak in Y-richting.
        /// </summary>
        public double? SchaalFactorY
        {
            get { return mSchaalFactorY; }
            set
            {
                // Follows the same order and rule as SchaalFactorX: store the value, then throw
                // DhException when it is zero or negative.
                mSchaalFactorY = value;
                if(mSchaalFactorY != null && mSchaalFactorY <= 0.0)
                    throw new DhException("Negatieve schaalfactor in texture");
            }
        }

        /// <summary>
        /// De hoek waarmee de texture gedraaid moet worden ten op zichte van het projectievlak.
        /// </summary>
        public double? Hoek
        {
            get { return mHoek; }
            set { mHoek = value; }
        }

        /// <summary>
        /// De verplaatsing relatief ten op zichte van de meegeleverde oorsprong
        /// </summary>
        public DhGePunt Offset
        {
            get { return mOffset; }
            // Stores the given reference without copying, so later changes the caller makes to
            // that point are visible through this stamp.
            set { mOffset = value; }
        }

        /// <summary>
        /// De kleur waarmee de texture wordt afgemengd
        /// </summary>
        public Color? MengKleur
        {
            get { return mMengKleur; }
            set { mMengKleur = value; }
        }

        /// <summary>
        /// Geeft aan hoe transparant de mengkleur moet worden afgebeeld
        /// Hierbij wordt de waarde altijd beperkt tussen 0 en 100. De waarde 50 geeft het "normale" verloop.
        /// </summary>
        public int? MengKleurTransparantie
        {
            get { return mMengKleurTransparantie; }
            set
            {
                // Null passes through unchanged and means unset. Any other value is clamped with
                // Max and then Min, so 150 becomes 100, -5 becomes 0 and 40 stays 40.
                if(value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mMengKleurTransparantie = value;
            }
        }

        /// <summary>
        /// Geeft aan hoe sterk de texture moet weerkaatsen
        /// Hierbij wordt de waarde altijd beperkt tussen 0 en 100. De waarde 50 geeft het "normale" verloop.
        /// </summary>
        public int? WeerschijnFactorTextuur
        {
            get { return mWeerschijnFactorTextuur; }
            set
            {
                // Uses the same 0..100 clamp as MengKleurTransparantie and keeps null as unset.
                if(value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mWeerschijnFactorTextuur = value;
            }
        }

        /// <summary>
        /// De absolute oorsprong waarmee de texture wordt uitgelijnd.
        /// Met de oorsprong kun je de texture verschuiven/schalen en roteren.
        /// </summary>
        public DhGePunt AbsoluteOorsprong
        {
            get { return mAbsoluteOorsprong; }
            set { mAbsoluteOorsprong = value; }
        }

        /// <summary>
        /// De gekozen kleur. Er kunnen alleen volledig dekkende kleuren worden gebruikt,
        /// daarom wordt altijd de Alpha waarde 255.
        /// </summary>
        public Color? Kleur
        {
            get { return mKleur; }
            set
            {
                // Only the alpha channel is replaced, because Color.FromArgb(255, c) keeps R, G
                // and B. A colour with alpha 128 and RGB 10,20,30 is therefore stored as
                // 255,10,20,30.
                if(value.HasValue)
                    value = Color.FromArgb(255, value.Value);
                mKleur = value;
            }
        }

        /// <summary>
        /// Geeft aan hoe transparant de kleur moet worden afgebeeld
        /// Hierbij wordt de waarde altijd beperkt tussen 0 en 100. De waarde 50 geeft het "normale" verloop.
        /// </summary>
        public int? KleurTransparantie
        {
            get { return mKleurTransparantie; }
            set
            {
                // Clamped to 0..100 like the other percentage properties. Null is kept.
                if(value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mKleurTransparantie = value;
            }
        }

        /// <summary>
        /// Geeft aan hoe sterk de kleur moet weerkaatsen
        /// Hierbij wordt de waarde altijd beperkt tussen 0 en 100. De waarde 50 geeft het "normale" verloop.
        /// </summary>
        public int? WeerschijnFactorKleur
        {
            get { return mWeerschijnFactorKleur; }
            set
            {
                // Same clamp again. A value of 250 is stored as 100.
                if(value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mWeerschijnFactorKleur = value;
            }
        }

        /// <summary>
        /// De naam van de specularity map die wordt gebruikt om de afbeeldstempel te beschrijven.
        /// </summary>
        public string SpecularityMap
        {
            get { return mSpecularityMap; }
            set { mSpecularityMap = value; }
        }

        /// <summary>
        /// Geeft de metalness van de kleur van de afbeeldstempel
        /// </summary>
        public int? MetalnessSld
        {
            get { return mMetalnessSld; }
            set
            {
                // The metalness values follow the same clamping rule. For example, 101 is stored
                // as 100 and 0 stays 0.
                if (value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mMetalnessSld = value;
            }
        }

        /// <summary>
        /// Geeft de metalness van de texture van de afbeeldstempel
        /// </summary>
        public int? MetalnessTxr
        {
            get { return mMetalnessTxr; }
            set
            {
                // Same clamp as MetalnessSld, applied separately to this value.
                if (value != null)
                {
                    value = Math.Max((int)value, 0);
                    value = Math.Min((int)value, 100);
                }
                mMetalnessTxr = value;
            }
        }

        /// <summary>
        /// De naam van het metalness map bestand 
        /// </summary>
        public string MetalnessMap
        {
            get { return mMetalnessMap; }
            set { mMetalnessMap = value; }
        }

        /// <summary>
        /// Geeft de emission van de kleur van de afbeeldstempel
        /// </summary>
        public Color? EmissionSld
        {
            get { return mEmissionSld; }
            // Stored as given, with no alpha or range adjustment, unlike Kleur.
            set { mEmissionSld = value; }
        }

        /// <summary>
        /// Geeft de emission van de texture van de afbeeldstempel
        /// </summary>
        public Color? EmissionTxr
        {
            get { return mEmissionTxr; }
            set { mEmissionTxr = value; }
        }

        /// <summary>
        /// De naam van het emission map bestand 
        /// </summary>
        public string EmissionMap
        {
            get { return mEmissionMap; }
            set { mEmissionMap = value; }
        }

        /// <summary>
        /// De naam van het height map bestand 
        /// </summary>
        public string HeightMap
        {
            get { return mHeightMap; }
            set { mHeightMap = value; }
        }

        /// <summary>
        /// De naam van het ambient occlusion map bestand 
        /// </summary>
        public string AmbientOcclusionMap
        {
            get { return mAmbientOcclusionMap; }
            set { mAmbientOcclusionMap = value; }
        }

        /// <summary>
        /// Geeft aan dat alle grootheden waardoor de afbeeldstempel afgebeeld wordt inactief zijn.
        /// Dat betekent dus minstens dat bestandsnaam en kleur niet ingevuld zijn
        /// </summary>
        public bool IsLeeg
        {
            get
            {
                // Returns false at the first of the 22 fields that is not null. An empty string or
                // a zero value counts as set, so only a stamp with every field null is empty.
                if(mBestandsNaam != null)
                    return false;
                if(mNormalMap != null)
                    return false;
                if(mSchaalFactorX != null)
                    return false;
                if(mSchaalFactorY != null)
                    return false;
                if(mHoek != null)
                    return false;
                if(mOffset != null)
                    return false;
                if(mMengKleur != null)
                    return false;
                if(mMengKleurTransparantie != null)
                    return false;
                if(mWeerschijnFactorTextuur != null)
                    return false;
                if(mAbsoluteOorsprong != null)
                    return false;
                if(mKleur != null)
                    return false;
                if(mKleurTransparantie != null)
                    return false;
                if(mWeerschijnFactorKleur != null)
                    return false;

                // The PBR group is checked as well, so a stamp whose only setting is a height map
                // is not empty.
                if (mSpecularityMap != null)
                    return false;
                if (mMetalnessSld != null)
                    return false;
                if (mMetalnessTxr != null)
                    return false;
                if (mMetalnessMap != null)
                    return false;
                if (mEmissionSld != null)
                    return false;
                if (mEmissionTxr != null)
                    return false;
                if (mEmissionMap != null)
                    return false;
                if (mHeightMap != null)
                    return false;
                if (mAmbientOcclusionMap != null)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Geeft aan dat alle grootheden die in DhGeVlakTexture worden afgebeeld met deze object kunnen worden afgebeeld
        /// </summary>
        public bool BeinvloedBitmap
        {
            get
            {
                // Returns true as soon as any file name, scale factor, angle, offset, blend
                // colour, absolute origin or PBR map name is set. Transparency, reflection, Kleur,
                // metalness and emission values alone never make it true.
                if (mBestandsNaam != null)
                    return true;
                if (mNormalMap != null)
                    return true;
                if (mSchaalFactorX != null)
                    return true;
                if (mSchaalFactorY != null)
                    return true;
                if (mHoek != null)
                    return true;
                if (mOffset != null)
                    return true;
                if (mMengKleur != null)
                    return true;
                if (mAbsoluteOorsprong != null)
                    return true;

                if (mSpecularityMap != null)
                    return true;
                if (mMetalnessMap != null)
                    return true;
                if (mEmissionMap != null)
                    return true;
                if (mHeightMap != null)
                    return true;
                if (mAmbientOcclusionMap != null)
                    return true;

                // Reached only when none of those fields is set, for example a stamp holding only
                // Kleur and KleurTransparantie.
                return false;
            }
        }

        /// <summary>
        /// Geeft aan of dit object in staat is een echte bitmap te kunnen genereren
        /// Dat is het geval als de bestandsnaam ingevuld is, of als normalmap en mengkleur ingevuld zijn
        /// </summary>
        public bool MaaktBitmap
        {
            // Uses IsNullOrEmpty, so an empty name does not count here, unlike in IsLeeg. Example:
            // BestandsNaam "", NormalMap "n.png" and a MengKleur give true through the second
            // branch. The same stamp without MengKleur gives false.
            get { return (!string.IsNullOrEmpty(mBestandsNaam)) || ((!string.IsNullOrEmpty(mNormalMap)) && (mMengKleur != null)); }
        }

        /// <summary>
        /// Geeft aan of dit object in staat is een echte kleur te kunnen genereren
        /// Dat is het geval als de kleur ingevuld is
        /// </summary>
        public bool MaaktKleur { get { return (mKleur != null); } }
        #endregion // Properties

        #region Methods

        /// <summary>
        /// Equals; kijkt of obj gelijk is aan deze
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null and objects of any other type return false through the is test.
            if(!(obj is DhGeAfbeeldStempel3D))
                return false;

            DhGeAfbeeldStempel3D A = (obj as DhGeAfbeeldStempel3D);

            // String != is an ordinal, case-sensitive comparison. GeometrieEquals instead ignores
            // case for the two file names, so the two methods can disagree on "A.png" versus
            // "a.png".
            if(A.mBestandsNaam != mBestandsNaam)
                return false;
            if (A.mNormalMap != mNormalMap)
                return false;
            // This is a lifted nullable comparison: null equals only null, and two set values must
            // be numerically equal.
            if(A.mSchaalFactorX != mSchaalFactorX)
                return false;
            if(A.mSchaalFactorY != mSchaalFactorY)
                return false;
            if(A.mHoek != mHoek)
                return false;
            // If either point is null, the references are compared, so the check passes only when
            // both are null. When both points are set, DhGePunt.Equals decides.
            if(A.mOffset == null || mOffset == null)
            {
                if(A.mOffset != mOffset)
                    return false;
            }
            else if(!A.mOffset.Equals(mOffset))
                return false;
            // Nullable Equals on Color treats two nulls as equal and one null as different.
            // Otherwise System.Drawing.Color equality applies, which also looks at the
            // named-colour state, so Color.Red and Color.FromArgb(255, 0, 0) do not match.
            if(!A.mMengKleur.Equals(mMengKleur))
                return false;
            if(A.mMengKleurTransparantie != mMengKleurTransparantie)
                return false;
            if(A.mWeerschijnFactorTextuur != mWeerschijnFactorTextuur)
                return false;
            // Gives the same outcome as the offset check, written the other way round: pass when
            // both points are null, fail when exactly one is null, and otherwise use
            // DhGePunt.Equals.
            if(A.mAbsoluteOorsprong != null || mAbsoluteOorsprong != null)
            {
                if(A.mAbsoluteOorsprong == null || mAbsoluteOorsprong == null)
                    return false;
                if(!A.mAbsoluteOorsprong.Equals(mAbsoluteOorsprong))
                    return false;
            }
            // Nullable Color != uses the same Color equality as the MengKleur check above.
            if(A.mKleur != mKleur)
                return false;
            if(A.mWeerschijnFactorKleur != mWeerschijnFactorKleur)
                return false;
            if(A.mKleurTransparantie != mKleurTransparantie)
                return false;

            // The PBR fields follow the same null-aware rules, and their map names compare
            // case-sensitively.
            if (A.mSpecularityMap != mSpecularityMap)
                return false;
            if (!A.mMetalnessSld.Equals(mMetalnessSld))
                return false;
            if (!A.mMetalnessTxr.Equals(mMetalnessTxr))
                return false;
            if (A.mMetalnessMap != mMetalnessMap)
                return false;
            if (!A.mEmissionSld.Equals(mEmissionSld))
                return false;
            if (!A.mEmissionTxr.Equals(mEmissionTxr))
                return false;
            if (A.mEmissionMap != mEmissionMap)
                return false;
            if (A.mHeightMap != mHeightMap)
                return false;
            if (A.mAmbientOcclusionMap != mAmbientOcclusionMap)
                return false;

            // All stamp fields matched. State held by the base class is not compared in this
            // method.
            return true;
        }

        /// <summary>
        /// Berekent een hash-code
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Doet aan object een vergelijking met aan deze Geometrie-object
        /// Als de verschilproc <> null dan wordt die aangeroepen als er verschillen
        /// gevonden worden
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different object type is reported as a single difference, and the value returned
            // by that report becomes the result.
            if(!(GeometrieObject is DhGeAfbeeldStempel3D))
                return DoVerschilGevondenFunctie(new DhResultaat("Afbeeldstempel type", this), Verschillen);

            DhGeAfbeeldStempel3D AfbStempel = GeometrieObject as DhGeAfbeeldStempel3D;

            #region Vergelijking bitmap-object
            // Every check follows one pattern. When a field differs, DoVerschilGevondenFunctie
            // receives a DhResultaat that names it. If that call returns false, the comparison
            // stops with false; if it returns true, the next field is checked. These two file
            // names compare case-insensitively, so "A.PNG" and "a.png" match.
            if(!string.Equals(mBestandsNaam, AfbStempel.mBestandsNaam, StringComparison.OrdinalIgnoreCase)
               && !DoVerschilGevondenFunctie(new DhResultaat("Bestandsnaam", this), Verschillen))
                return false;
            if(!string.Equals(mNormalMap, AfbStempel.mNormalMap, StringComparison.OrdinalIgnoreCase)
               && !DoVerschilGevondenFunctie(new DhResultaat("Normal map", this), Verschillen))
                return false;
            // Scale factors and the angle compare with lifted !=, so null against any number
            // counts as a difference, and 1.0 against 1.0000001 does too.
            if(mSchaalFactorX != AfbStempel.mSchaalFactorX
            && !DoVerschilGevondenFunctie(new DhResultaat("X-Schaalfactor", this), Verschillen))
                return false;
            if(mSchaalFactorY != AfbStempel.mSchaalFactorY
            && !DoVerschilGevondenFunctie(new DhResultaat("Y-Schaalfactor", this), Verschillen))
                return false;
            if(mHoek != AfbStempel.mHoek
            && !DoVerschilGevondenFunctie(new DhResultaat("Hoek", this), Verschillen))
                return false;
            // When either offset is null, the references are compared. When both are set, the
            // points compare themselves through GeometrieEquals with the same Verschillen, which
            // may add its own entries before the "Offset" entry is reported.
            if(mOffset == null || AfbStempel.mOffset == null)
            {
                if(mOffset != AfbStempel.mOffset
                && !DoVerschilGevondenFunctie(new DhResultaat("Offset", this), Verschillen))
                    return false;
            }
            else if(!mOffset.GeometrieEquals(AfbStempel.mOffset, Verschillen)
            && !DoVerschilGevondenFunctie(new DhResultaat("Offset", this), Verschillen))
                return false;
            // Uses nullable Color Equals, so the named-colour rule described for Equals applies
            // here as well.
            if(!mMengKleur.Equals(AfbStempel.mMengKleur)
            && !DoVerschilGevondenFunctie(new DhResultaat("Mengkleur", this), Verschillen))
                return false;
            if(mMengKleurTransparantie != AfbStempel.mMengKleurTransparantie
            && !DoVerschilGevondenFunctie(new DhResultaat("Mengkleur transparantie", this), Verschillen))
                return false;
            if(mWeerschijnFactorTextuur != AfbStempel.mWeerschijnFactorTextuur
            && !DoVerschilGevondenFunctie(new DhResultaat("Weerschijnfactor (textuur)", this), Verschillen))
                return false;
            // Unlike the offset, two set origins are compared with plain Equals, so no point-level
            // details reach Verschillen.
            if(mAbsoluteOorsprong == null || AfbStempel.mAbsoluteOorsprong == null)
            {
                if(mAbsoluteOorsprong != AfbStempel.mAbsoluteOorsprong
                && !DoVerschilGevondenFunctie(new DhResultaat("Absolute oorsprong", this), Verschillen))
                    return false;
            }
            else if(!mAbsoluteOorsprong.Equals(AfbStempel.mAbsoluteOorsprong)
            && !DoVerschilGevondenFunctie(new DhResultaat("Absolute oorsprong", this), Verschillen))
                return false;
            if(!mKleur.Equals(AfbStempel.mKleur)
            && !DoVerschilGevondenFunctie(new DhResultaat("Kleur", this), Verschillen))
                return false;
            if(mKleurTransparantie != AfbStempel.mKleurTransparantie
            && !DoVerschilGevondenFunctie(new DhResultaat("Kleur transparantie", this), Verschillen))
                return false;
            if(mWeerschijnFactorKleur != AfbStempel.mWeerschijnFactorKleur
            && !DoVerschilGevondenFunctie(new DhResultaat("Weerschijnfactor (kleur)", this), Verschillen))
                return false;

            // From here on the PBR fields use ordinal, case-sensitive string comparison and
            // nullable Equals for numbers and colours.
            if (AfbStempel.mSpecularityMap != mSpecularityMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Specularity map", this), Verschillen))
                return false;

            if (!AfbStempel.mMetalnessSld.Equals(mMetalnessSld)
                && !DoVerschilGevondenFunctie(new DhResultaat("Metalness (kleur)", this), Verschillen))
                return false;
            if (!AfbStempel.mMetalnessTxr.Equals(mMetalnessTxr)
                && !DoVerschilGevondenFunctie(new DhResultaat("Metalness (textuur)", this), Verschillen))
                return false;
            if (AfbStempel.mMetalnessMap != mMetalnessMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Metalness map", this), Verschillen))
                return false;

            if (!AfbStempel.mEmissionSld.Equals(mEmissionSld)
                && !DoVerschilGevondenFunctie(new DhResultaat("Emission (kleur)", this), Verschillen))
                return false;
            if (!AfbStempel.mEmissionTxr.Equals(mEmissionTxr)
                && !DoVerschilGevondenFunctie(new DhResultaat("Emission (textuur)", this), Verschillen))
                return false;
            if (AfbStempel.mEmissionMap != mEmissionMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Emission map", this), Verschillen))
                return false;

            if (AfbStempel.mHeightMap != mHeightMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Height map", this), Verschillen))
                return false;
            if (AfbStempel.mAmbientOcclusionMap != mAmbientOcclusionMap
                && !DoVerschilGevondenFunctie(new DhResultaat("Ambient occlusion map", this), Verschillen))
                return false;

            #endregion // Vergelijking bitmap-object

            // Also reached when differences were found but every report returned true, so a true
            // result on its own does not mean the two stamps match.
            return true;
        }

        /// <summary>
        /// Maak een kopie van dit object en geef deze terug
        /// </summary>
        public override object Copy()
        {
            // Goes through the copy constructor, so both points are duplicated and the base part
            // is copied through base(Object).
            return new DhGeAfbeeldStempel3D(this);
        }

        /// <summary>
        /// Schrijft het object weg naar de stream
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            // The format version is written first. Read accepts 1 and 2, and version 2 adds the
            // nine PBR fields after the thirteen older ones.
            int Versie = 2;
            Bestand.Write(Versie);

            // Each field is written as a bool presence flag, followed by its value only when set.
            // Example: with only BestandsNaam "a.png" set, the stream holds the int 2, true, the
            // length-prefixed string (1 + 5 bytes) and 21 false flags, 32 bytes in all.
            bool Gegevens = (mBestandsNaam != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write(mBestandsNaam);

            Gegevens = (mNormalMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mNormalMap);

            Gegevens = (mSchaalFactorX != null);
            Bestand.Write(Gegevens);
            // Nullable values are cast to their underlying type for BinaryWriter. The flag written
            // just before guarantees that the value is present.
            if(Gegevens)
                Bestand.Write((double)mSchaalFactorX);

            Gegevens = (mSchaalFactorY != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((double)mSchaalFactorY);

            Gegevens = (mHoek != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((double)mHoek);

            // The point writes its own encoding here, and Read rebuilds it at the same position
            // with a new DhGePunt reading itself.
            Gegevens = (mOffset != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                mOffset.Write(Bestand);

            Gegevens = (mMengKleur != null);
            Bestand.Write(Gegevens);
            // The colour is stored as its signed ARGB int. Read restores it with Color.FromArgb,
            // which gives an unnamed colour, so a named colour does not compare equal to its
            // loaded copy.
            if(Gegevens)
                Bestand.Write(((Color)mMengKleur).ToArgb());

            Gegevens = (mMengKleurTransparantie != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((int)mMengKleurTransparantie);

            Gegevens = (mWeerschijnFactorTextuur != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((int)mWeerschijnFactorTextuur);

            Gegevens = (mAbsoluteOorsprong != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                mAbsoluteOorsprong.Write(Bestand);

            Gegevens = (mKleur != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write(((Color)mKleur).ToArgb());

            Gegevens = (mKleurTransparantie != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((int)mKleurTransparantie);

            Gegevens = (mWeerschijnFactorKleur != null);
            Bestand.Write(Gegevens);
            if(Gegevens)
                Bestand.Write((int)mWeerschijnFactorKleur);

            // Start of the version 2 section. Its order must match the Versie >= 2 block in Read
            // exactly, because the stream holds no field names.
            Gegevens = (mSpecularityMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mSpecularityMap);

            Gegevens = (mMetalnessSld != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write((int)mMetalnessSld);

            Gegevens = (mMetalnessTxr != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write((int)mMetalnessTxr);

            Gegevens = (mMetalnessMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mMetalnessMap);

            Gegevens = (mEmissionSld != null);
            Bestand.Write(Gegevens);
            // Emission colours use ColorUintConverter and a uint slot, which Read takes back with
            // ReadUInt32.
            if (Gegevens)
                Bestand.Write(ColorUintConverter.ColorToUint((Color)mEmissionSld));

            Gegevens = (mEmissionTxr != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(ColorUintConverter.ColorToUint((Color)mEmissionTxr));

            Gegevens = (mEmissionMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mEmissionMap);

            Gegevens = (mHeightMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mHeightMap);

            Gegevens = (mAmbientOcclusionMap != null);
            Bestand.Write(Gegevens);
            if (Gegevens)
                Bestand.Write(mAmbientOcclusionMap);
        }

        /// <summary>
        /// Leest het object in vanaf de stream
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            // Versions below 1 or above 2 are refused with DhException before any field is read.
            int Versie = Bestand.ReadInt32();
            if(Versie < 1 || Versie > 2)
                throw new DhException("Versienummer bij lezen van DhGeAfbeeldStempel3D onjuist");
            bool Gegevens;
            // Always true after the check above. Both versions share this first block, read in the
            // same order that Write produces.
            if(Versie >= 1)
            {
                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mBestandsNaam = Bestand.ReadString();
                else
                    mBestandsNaam = null;

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mNormalMap = Bestand.ReadString();
                else
                    mNormalMap = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mSchaalFactorX = Bestand.ReadDouble();
                else
                    mSchaalFactorX = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mSchaalFactorY = Bestand.ReadDouble();
                else
                    mSchaalFactorY = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mHoek = Bestand.ReadDouble();
                else
                    mHoek = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                {
                    // A new point reads itself from the stream, matching the point's own Write.
                    mOffset = new DhGePunt();
                    mOffset.Read(Bestand);
                }
                else
                    mOffset = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                {
                    int Waarde = Bestand.ReadInt32();
                    mMengKleur = Color.FromArgb(Waarde);
                }
                else
                    mMengKleur = null;

                Gegevens = Bestand.ReadBoolean();
                // Stored straight into the field, so a file value outside 0..100 is kept as it is.
                // The clamping of the property setters does not run on this path.
                if(Gegevens)
                    mMengKleurTransparantie = Bestand.ReadInt32();
                else
                    mMengKleurTransparantie = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mWeerschijnFactorTextuur = Bestand.ReadInt32();
                else
                    mWeerschijnFactorTextuur = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                {
                    mAbsoluteOorsprong = new DhGePunt();
                    mAbsoluteOorsprong.Read(Bestand);
                }
                else
                    mAbsoluteOorsprong = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                {
                    int Waarde = Bestand.ReadInt32();
                    // The alpha comes from the file and is not forced to 255 as the Kleur setter
                    // does.
                    mKleur = Color.FromArgb(Waarde);
                }
                else
                    mKleur = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mKleurTransparantie = Bestand.ReadInt32();
                else
                    mKleurTransparantie = null;

                Gegevens = Bestand.ReadBoolean();
                if(Gegevens)
                    mWeerschijnFactorKleur = Bestand.ReadInt32();
                else
                    mWeerschijnFactorKleur = null;
            }

            // Clears all PBR fields first. The version 2 block below assigns only the fields whose
            // flag is true, so a version 1 stream or a false flag leaves them null rather than
            // keeping earlier values of this object.
            InitializePBRVariables();

            if (Versie >= 2)
            {
                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mSpecularityMap = Bestand.ReadString();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mMetalnessSld = Bestand.ReadInt32();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mMetalnessTxr = Bestand.ReadInt32();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mMetalnessMap = Bestand.ReadString();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                {
                    // Read as a uint to match the ColorToUint value that Write stores.
                    uint Waarde = Bestand.ReadUInt32();
                    mEmissionSld = ColorUintConverter.ColorFromUint(Waarde);
                }

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                {
                    uint Waarde = Bestand.ReadUInt32();
                    mEmissionTxr = ColorUintConverter.ColorFromUint(Waarde);
                }

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mEmissionMap = Bestand.ReadString();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mHeightMap = Bestand.ReadString();

                Gegevens = Bestand.ReadBoolean();
                if (Gegevens)
                    mAmbientOcclusionMap = Bestand.ReadString();
            }
        }

        /// <summary>
        /// Schrijft het object naar een XML node
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Creates a child element of ParentNode named after mKlasseNaam. Scalar fields become
            // attributes, and the two points become child elements.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            // Version marker that XmlRead later checks through XmlReadVersion.
            DhXml.XmlWriteVersion(Node, 2);

            // Unset fields get no attribute at all, and XmlRead turns a missing attribute back
            // into null.
            if(mBestandsNaam != null)
                DhXml.XmlWriteAttribute(Node, "BestandsNaam", mBestandsNaam);
            // The attribute name differs from the property name, and XmlRead looks for this same
            // "NormalMapBestandsNaam" name, so both sides must keep it.
            if (mNormalMap != null)
                DhXml.XmlWriteAttribute(Node, "NormalMapBestandsNaam", mNormalMap);
            if(mSchaalFactorX != null)
                DhXml.XmlWriteAttribute(Node, "SchaalFactorX", (double)mSchaalFactorX);
            if(mSchaalFactorY != null)
                DhXml.XmlWriteAttribute(Node, "SchaalFactorY", (double)mSchaalFactorY);
            if(mHoek != null)
                DhXml.XmlWriteAttribute(Node, "Hoek", (double)mHoek);
            if(mOffset != null)
            {
                // The point writes itself inside this Offset element, and XmlRead reads it back
                // from the element's first child node.
                XmlElement NieuweNode = DhXml.XmlCreateElement(Node, "Offset");
                mOffset.XmlWrite(NieuweNode);
            }
            if(mMengKleur != null)
                DhXml.XmlWriteAttribute(Node, "MengKleur", ((Color)mMengKleur).ToArgb());
            if(mMengKleurTransparantie != null)
                DhXml.XmlWriteAttribute(Node, "MengKleurTransparantie", (int)mMengKleurTransparantie);
            if(mWeerschijnFactorTextuur != null)
                DhXml.XmlWriteAttribute(Node, "WeerschijnFactorTextuur", (int)mWeerschijnFactorTextuur);
            if(mAbsoluteOorsprong != null)
            {
                XmlElement NieuweNode = DhXml.XmlCreateElement(Node, "AbsoluteOorsprong");
                mAbsoluteOorsprong.XmlWrite(NieuweNode);
            }
            if(mKleur != null)
                DhXml.XmlWriteAttribute(Node, "Kleur", ((Color)mKleur).ToArgb());
            if(mKleurTransparantie != null)
                DhXml.XmlWriteAttribute(Node, "KleurTransparantie", (int)mKleurTransparantie);
            if(mWeerschijnFactorKleur != null)
                DhXml.XmlWriteAttribute(Node, "WeerschijnFactorKleur", (int)mWeerschijnFactorKleur);

            if (mSpecularityMap != null)
                DhXml.XmlWriteAttribute(Node, "SpecularityMap", mSpecularityMap);

            if (mMetalnessSld != null)
                DhXml.XmlWriteAttribute(Node, "MetalnessSld", (int)mMetalnessSld);
            if (mMetalnessTxr != null)
                DhXml.XmlWriteAttribute(Node, "MetalnessTxr", (int)mMetalnessTxr);
            if (mMetalnessMap != null)
                DhXml.XmlWriteAttribute(Node, "MetalnessMap", mMetalnessMap);
            if (mEmissionSld != null)
                DhXml.XmlWriteAttribute(Node, "EmissionSld", ColorUintConverter.ColorToUint((Color)mEmissionSld));
            if (mEmissionTxr != null)
                DhXml.XmlWriteAttribute(Node, "EmissionTxr", ColorUintConverter.ColorToUint((Color)mEmissionTxr));
            if (mEmissionMap != null)
                DhXml.XmlWriteAttribute(Node, "EmissionMap", mEmissionMap);
            if (mHeightMap != null)
                DhXml.XmlWriteAttribute(Node, "HeightMap", mHeightMap);
            if (mAmbientOcclusionMap != null)
                DhXml.XmlWriteAttribute(Node, "AmbientOcclusionMap", mAmbientOcclusionMap);
        }

        /// <summary>
        /// Leest het object in vanuit een XML node
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            // Gets the element for Node. Versie comes from XmlReadVersion, which is given 2 as the
            // current version and the class name as context.
            XmlElement El = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(El, 2, mKlasseNaam);

            if(Versie >= 1)
            {
                // Each optional attribute is read only when present. Otherwise the field is reset
                // to null, so earlier values of this object do not survive a read.
                if(DhXml.XmlExistsAttribute(El, "BestandsNaam"))
                    mBestandsNaam = DhXml.XmlReadString(El, "BestandsNaam", mKlasseNaam);
                else
                    mBestandsNaam = null;
                if (DhXml.XmlExistsAttribute(El, "NormalMapBestandsNaam"))
                    mNormalMap = DhXml.XmlReadString(El, "NormalMapBestandsNaam", mKlasseNaam);
                else
                    mNormalMap = null;
                if(DhXml.XmlExistsAttribute(El, "SchaalFactorX"))
                    mSchaalFactorX = DhXml.XmlReadDouble(El, "SchaalFactorX", mKlasseNaam);
                else
                    mSchaalFactorX = null;
                if(DhXml.XmlExistsAttribute(El, "SchaalFactorY"))
                    mSchaalFactorY = DhXml.XmlReadDouble(El, "SchaalFactorY", mKlasseNaam);
                else
                    mSchaalFactorY = null;
                if(DhXml.XmlExistsAttribute(El, "Hoek"))
                    mHoek = DhXml.XmlReadDouble(El, "Hoek", mKlasseNaam);
                else
                    mHoek = null;

                // The offset is cleared first, and a negative index from XmlFindNode leaves it
                // null when the child element is absent.
                int Ix = DhXml.XmlFindNode(El, "Offset");
                mOffset = null;
                if(Ix >= 0)
                {
                    XmlElement NieuweNode = DhXml.XmlGetElement(El, Ix, "Offset", mKlasseNaam);
                    mOffset = new DhGePunt();
                    // The point's own XML sits as the first child of the Offset element, mirroring
                    // what XmlWrite produces.
                    mOffset.XmlRead(NieuweNode.ChildNodes[0]);
                }
                if(DhXml.XmlExistsAttribute(El, "MengKleur"))
                {
                    int Waarde = DhXml.XmlReadInt(El, "MengKleur", mKlasseNaam);
                    mMengKleur = Color.FromArgb(Waarde);
                }
                else
                    mMengKleur = null;
                if(DhXml.XmlExistsAttribute(El, "MengKleurTransparantie"))
                    mMengKleurTransparantie = DhXml.XmlReadInt(El, "MengKleurTransparantie", mKlasseNaam);
                else
                    mMengKleurTransparantie = null;
                if(DhXml.XmlExistsAttribute(El, "WeerschijnFactorTextuur"))
                    mWeerschijnFactorTextuur = DhXml.XmlReadInt(El, "WeerschijnFactorTextuur", mKlasseNaam);
                else
                    mWeerschijnFactorTextuur = null;

                // Same pattern as the offset: clear, look up the child element, and read the point
                // from its first child node when the element exists.
                mAbsoluteOorsprong = null;
                Ix = DhXml.XmlFindNode(El, "AbsoluteOorsprong");
                if(Ix >= 0)
                {
                    XmlElement NieuweNode = DhXml.XmlGetElement(El, Ix, "AbsoluteOorsprong", mKlasseNaam);
                    mAbsoluteOorsprong = new DhGePunt();
                    mAbsoluteOorsprong.XmlRead(NieuweNode.ChildNodes[0]);
                }

                if(DhXml.XmlExistsAttribute(El, "Kleur"))
                {
                    int Waarde = DhXml.XmlReadInt(El, "Kleur", mKlasseNaam);
                    // Alpha is taken from the stored int, not forced to 255, just as in the binary
                    // Read.
                    mKleur = Color.FromArgb(Waarde);
                }
                else
                    mKleur = null;
                if(DhXml.XmlExistsAttribute(El, "KleurTransparantie"))
                    mKleurTransparantie = DhXml.XmlReadInt(El, "KleurTransparantie", mKlasseNaam);
                else
                    mKleurTransparantie = null;
                if(DhXml.XmlExistsAttribute(El, "WeerschijnFactorKleur"))
                    mWeerschijnFactorKleur = DhXml.XmlReadInt(El, "WeerschijnFactorKleur", mKlasseNaam);
                else
                    mWeerschijnFactorKleur = null;
            }

            // The same reset as in Read, so PBR attributes absent from the element, or a version 1
            // element, end up as null.
            InitializePBRVariables();

            if (Versie >= 2) 
            {
                if (DhXml.XmlExistsAttribute(El, "SpecularityMap"))
                    mSpecularityMap = DhXml.XmlReadString(El, "SpecularityMap", mKlasseNaam);

                if (DhXml.XmlExistsAttribute(El, "MetalnessSld"))
                    mMetalnessSld = DhXml.XmlReadInt(El, "MetalnessSld", mKlasseNaam);
                if (DhXml.XmlExistsAttribute(El, "MetalnessTxr"))
                    mMetalnessTxr = DhXml.XmlReadInt(El, "MetalnessTxr", mKlasseNaam);
                if (DhXml.XmlExistsAttribute(El, "MetalnessMap"))
                    mMetalnessMap = DhXml.XmlReadString(El, "MetalnessMap", mKlasseNaam);

                if (DhXml.XmlExistsAttribute(El, "EmissionSld"))
                {
                    // Read as a uint to match the ColorToUint value that XmlWrite stores.
                    uint Waarde = DhXml.XmlReadUInt(El, "EmissionSld", mKlasseNaam);
                    mEmissionSld = ColorUintConverter.ColorFromUint(Waarde);
                }
                if (DhXml.XmlExistsAttribute(El, "EmissionTxr"))
                {
                    uint Waarde = DhXml.XmlReadUInt(El, "EmissionTxr", mKlasseNaam);
                    mEmissionTxr = ColorUintConverter.ColorFromUint(Waarde);
                }
                if (DhXml.XmlExistsAttribute(El, "EmissionMap"))
                    mEmissionMap = DhXml.XmlReadString(El, "EmissionMap", mKlasseNaam);

                if (DhXml.XmlExistsAttribute(El, "HeightMap"))
                    mHeightMap = DhXml.XmlReadString(El, "HeightMap", mKlasseNaam);

                if (DhXml.XmlExistsAttribute(El, "AmbientOcclusionMap"))
                    mAmbientOcclusionMap = DhXml.XmlReadString(El, "AmbientOcclusionMap", mKlasseNaam);
            }
        }

        /// <summary>
        /// Schrijft het object naar out als tekst
        /// </summary>
        public override void Dump()
        {
            // Writes each field to the console as a label followed by its value, with "geen" for
            // null, and lets the base class print its part at the end.
            Console.Write("Object: ");
            Console.WriteLine("DhGeVlakTexture");
            Console.Write("Texture bestandsnaam: ");
            if(mBestandsNaam == null)
                Console.WriteLine("geen");
            else
                Console.WriteLine(mBestandsNaam);
            Console.Write("Normal-map bestandsnaam: ");
            if (mNormalMap == null)
                Console.WriteLine("geen");
            else
                Console.WriteLine(mNormalMap);
            Console.Write("Schaal factor X-richting: ");
            if(mSchaalFactorX != null)
                Console.WriteLine(mSchaalFactorX);
            else
                Console.WriteLine("geen");
            Console.Write("Schaal factor Y-richting: ");
            if(mSchaalFactorY != null)
                Console.WriteLine(mSchaalFactorY);
            else
                Console.WriteLine("geen");
            Console.Write("Hoek: ");
            if(mHoek != null)
                Console.WriteLine(mHoek);
            else
                Console.WriteLine("geen");
            Console.Write("Offset: ");
            // A set point prints through its own Dump rather than through WriteLine.
            if(mOffset == null)
                Console.WriteLine("geen");
            else
                mOffset.Dump();
            Console.Write("Mengkleur: ");
            if(mMengKleur != null)
                Console.WriteLine(((Color)mMengKleur).ToString());
            else
                Console.WriteLine("geen");
            Console.Write("Mengkleurtransparantie: ");
            if(mMengKleurTransparantie != null)
                Console.WriteLine(((int)mMengKleurTransparantie).ToString());
            else
                Console.WriteLine("geen");
            Console.Write("Weerschijnfactor textuur: ");
            if(mWeerschijnFactorTextuur != null)
                Console.WriteLine(((int)mWeerschijnFactorTextuur).ToString());
            else
                Console.WriteLine("geen");
            Console.Write("Absolute oorsprong: ");
            if(mAbsoluteOorsprong != null)
                mAbsoluteOorsprong.Dump();
            else
                Console.WriteLine("geen");
            Console.Write("Kleur: ");
            if(mKleur != null)
                Console.WriteLine(((Color)mKleur).ToString());
            else
                Console.WriteLine("geen");
            Console.Write("Kleurtransparantie: ");
            if(mKleurTransparantie != null)
                Console.WriteLine(((int)mKleurTransparantie).ToString());
            else
                Console.WriteLine("geen");
            Console.Write("Weerschijnfactor kleur: ");
            if(mWeerschijnFactorKleur != null)
                Console.WriteLine(((int)mWeerschijnFactorKleur).ToString());
            else
                Console.WriteLine("geen");

            // The PBR lines produce the same label-or-"geen" output, using ?? and the conditional
            // operator instead of if/else.
            Console.WriteLine("Specularity map: " + (mSpecularityMap ?? "geen"));

            Console.WriteLine("Metalness (sld): " + (mMetalnessSld != null ? ((int)mMetalnessSld).ToString() : "geen"));
            Console.WriteLine("Metalness (txr): " + (mMetalnessTxr != null ? ((int)mMetalnessTxr).ToString() : "geen"));
            Console.WriteLine("Metalness map: " + (mMetalnessMap ?? "geen"));

            Console.WriteLine("Emission (sld): " + (mEmissionSld != null ? ((Color)mEmissionSld).ToString() : "geen"));
            Console.WriteLine("Emission (txr): " + (mEmissionTxr != null ? ((Color)mEmissionTxr).ToString() : "geen"));
            Console.WriteLine("Emission map: " + (mEmissionMap ?? "geen"));

            Console.WriteLine("Height map: " + (mHeightMap ?? "geen"));
            Console.WriteLine("Ambient occlusion map: " + (mAmbientOcclusionMap ?? "geen"));
            // Base state is printed last, after all stamp fields.
            base.Dump();
        }

        /// <summary>
        /// Geeft de ingevulde gegevens als tekst voor de boomviewer
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                // Builds one line of "label: value; " segments for set fields only, so an empty
                // stamp gives an empty string. Example: Hoek 30 and a red Kleur give "Hoek: 30;
                // Kleur (R,G,B,A): (255,0,0); ".
                StringBuilder Info = new StringBuilder();
                if (mBestandsNaam != null)
                {
                    Info.Append("Texture bestandsnaam: ");
                    Info.Append(mBestandsNaam);
                    Info.Append("; ");
                }
                if (mNormalMap != null)
                {
                    Info.Append("Normal-map bestandsnaam: ");
                    Info.Append(mNormalMap);
                    Info.Append("; ");
                }
                if (mSchaalFactorX != null)
                {
                    Info.Append("Schaalfactor (x): ");
                    // Appending a boxed double uses the current culture, so 1.5 can appear as 1,5.
                    Info.Append(mSchaalFactorX);
                    Info.Append("; ");
                }
                if (mSchaalFactorY != null)
                {
                    Info.Append("Schaalfactor (y): ");
                    Info.Append(mSchaalFactorY);
                    Info.Append("; ");
                }
                if (mHoek != null)
                {
                    Info.Append("Hoek: ");
                    Info.Append(mHoek);
                    Info.Append("; ");
                }
                if (mOffset != null)
                {
                    Info.Append("Offset (x; y; z): ");
                    // The point supplies its own tree viewer text.
                    Info.Append(mOffset.BoomViewerInfo);
                    Info.Append("; ");
                }
                if (mMengKleur != null)
                    Info.AppendFormat("Mengkleur (R,G,B,A): ({0},{1},{2}); ", ((Color)mMengKleur).R, ((Color)mMengKleur).G, ((Color)mMengKleur).B);
                if (mMengKleurTransparantie != null)
                {
                    Info.Append("Mengkleurtransparantie: ");
                    Info.Append(mMengKleurTransparantie);
                    Info.Append("; ");
                }
                if (mWeerschijnFactorTextuur != null)
                {
                    Info.Append("Weerschijnfactor textuur: ");
                    Info.Append(mWeerschijnFactorTextuur);
                    Info.Append("; ");
                }
                if (mAbsoluteOorsprong != null)
                {
                    Info.Append("absolute oorsprong: ");
                    Info.Append(mAbsoluteOorsprong.BoomViewerInfo);
                    Info.Append("; ");
                }
                if (mKleur != null)
                    Info.AppendFormat("Kleur (R,G,B,A): ({0},{1},{2}); ", ((Color)mKleur).R, ((Color)mKleur).G, ((Color)mKleur).B);
                if (mKleurTransparantie != null)
                {
                    Info.Append("Kleurtransparantie: ");
                    Info.Append(mKleurTransparantie);
                    Info.Append("; ");
                }
                if (mWeerschijnFactorKleur != null)
                {
                    Info.Append("Weerschijnfactor kleur: ");
                    Info.Append(mWeerschijnFactorKleur);
                    Info.Append("; ");
                }

                if (mSpecularityMap != null)
                    Info.Append("Specularity map: " + mSpecularityMap + "; ");

                if (mMetalnessSld != null)
                    Info.Append(string.Format("Metalness (sld): {0}; ", (int)mMetalnessSld));
                if (mMetalnessTxr != null)
                    Info.Append(string.Format("Metalness (txr): {0}; ", (int)mMetalnessTxr));
                if (mMetalnessMap != null)
                    Info.Append("Metalness map: " + mMetalnessMap + "; ");

                // The emission colours are shown through Color.ToString rather than as separate
                // components.
                if (mEmissionSld != null)
                    Info.Append(string.Format("Emission (sld): {0}; ", (Color)mEmissionSld));
                if (mEmissionTxr != null)
                    Info.Append(string.Format("Emission (txr): {0}; ", (Color)mEmissionTxr));
                if (mEmissionMap != null)
                    Info.Append("Emission map: " + mEmissionMap + "; ");

                if (mHeightMap != null)
                    Info.Append("Height map: " + mHeightMap + "; ");

                if (mAmbientOcclusionMap != null)
                    Info.Append("Ambient occlusion map: " + mAmbientOcclusionMap + "; ");

                return Info.ToString();
            }
        }
        /// <summary>
        /// Kijkt of het bitmap bestand weggehaald kan worden.
        /// Dit is het geval als deze texture met de bitmap en eventueel kleur deze afbeeldstempel ook kan maken.
        /// Dit kun je bepalen door te kijken of de afbeeldstempel requirements bevat die met deze texture unit te accommoderen is.
        /// </summary>
        public bool VerwijdertBitmap(DhGeVlakTexture Texture)
        {
            // Bestandsnaam is gedekt, als we de variabelen in de texture ook hebben gedefinieerd
            if ((mBestandsNaam != null) && (mBestandsNaam == ""))
            {
                // Reached when BestandsNaam is the empty string, not null. The result is false
                // when the texture has a MengKleur and a non-empty NormalMap, and true otherwise.
                if ((Texture.MengKleur != null) && !string.IsNullOrEmpty(Texture.NormalMap))
                    return false;
                return true;
            }

            // Normal map is gedekt, als we de variabelen in de texture ook hebben gedefinieerd
            if ((mNormalMap != null) && (mNormalMap == ""))
            {
                // Reached only when BestandsNaam is not the empty string and NormalMap is. The
                // result is false when the texture has a non-empty BestandsNaam, and true
                // otherwise.
                if (!string.IsNullOrEmpty(Texture.BestandsNaam))
                    return false;
                return true;
            }

            // Neither name is the empty string here, which includes both being null or both being
            // filled in, so the result is false.
            return false;
        }

        /// <summary>
        /// Bepaal de afbeelding codes
        /// </summary>
        public List<string> BepaalCodes(Guid MateriaalId)
        {
            // Produces one bracketed code per set field, in field order, each as
            // [guid:Name=value]. Example: Hoek 45 gives "[<guid>:Hoek=45]" with the guid in its
            // default hyphenated form, and an empty stamp gives an empty list.
            List<string> Codes = new List<string>();

            string GuidString = MateriaalId.ToString();
            if(mBestandsNaam != null)
                Codes.Add("[" + GuidString + ":Texture=" + mBestandsNaam + "]");
            if(mNormalMap != null)
                Codes.Add("[" + GuidString + ":NormalMap=" + mNormalMap + "]");
            if(mSchaalFactorX != null)
                Codes.Add("[" + GuidString + ":SchaalFactorX=" + ((double)mSchaalFactorX) + "]");
            if(mSchaalFactorY != null)
                Codes.Add("[" + GuidString + ":SchaalFactorY=" + ((double)mSchaalFactorY) + "]");
            if(mHoek != null)
                Codes.Add("[" + GuidString + ":Hoek=" + ((double)mHoek) + "]");
            if(mOffset != null)
                Codes.Add("[" + GuidString + ":Offset=" + DhWaarde.WaardeToString(eItemWaardeType.DhPunt, mOffset) + "]");
            if(mMengKleur != null)
                Codes.Add("[" + GuidString + ":Mengkleur=" + DhWaarde.ColorToString(new Color?((Color)mMengKleur)) + "]");
            if(mMengKleurTransparantie != null)
                Codes.Add("[" + GuidString + ":MengkleurTransparantie=" + ((int)mMengKleurTransparantie) + "]");
            if(mWeerschijnFactorTextuur != null)
                Codes.Add("[" + GuidString + ":WeerschijnFactorTextuur=" + ((int)mWeerschijnFactorTextuur) + "]");
            if(mAbsoluteOorsprong != null)
                Codes.Add("[" + GuidString + ":AbsoluteOorsprong=" + DhWaarde.WaardeToString(eItemWaardeType.DhPunt, mAbsoluteOorsprong) + "]");
            if(mKleur != null)
                Codes.Add("[" + GuidString + ":Kleur=" + DhWaarde.ColorToString(new Color?((Color)mKleur)) + "]");
            if(mKleurTransparantie != null)
                Codes.Add("[" + GuidString + ":KleurTransparantie=" + ((int)mKleurTransparantie) + "]");
            if(mWeerschijnFactorKleur != null)
                Codes.Add("[" + GuidString + ":WeerschijnFactorKleur=" + ((int)mWeerschijnFactorKleur) + "]");

            if (mSpecularityMap != null)
                Codes.Add("[" + GuidString + ":SpecularityMap=" + mSpecularityMap + "]");

            if (mMetalnessSld != null)
                Codes.Add("[" + GuidString + ":MetalnessSld=" + ((int)mMetalnessSld) + "]");
            if (mMetalnessTxr != null)
                Codes.Add("[" + GuidString + ":MetalnessTxr=" + ((int)mMetalnessTxr) + "]");
            if (mMetalnessMap != null)
                Codes.Add("[" + GuidString + ":MetalnessMap=" + mMetalnessMap + "]");

            if (mEmissionSld != null)
                Codes.Add("[" + GuidString + ":EmissionSld=" + DhWaarde.ColorToString(new Color?((Color)mEmissionSld)) + "]");
            if (mEmissionTxr != null)
                Codes.Add("[" + GuidString + ":EmissionTxr=" + DhWaarde.ColorToString(new Color?((Color)mEmissionTxr)) + "]");
            if (mEmissionMap != null)
                Codes.Add("[" + GuidString + ":EmissionMap=" + mEmissionMap + "]");

            if (mHeightMap != null)
                Codes.Add("[" + GuidString + ":HeightMap=" + mHeightMap + "]");

            if (mAmbientOcclusionMap != null)
                Codes.Add("[" + GuidString + ":AmbientOcclusionMap=" + mAmbientOcclusionMap + "]");

            return Codes;
        }

        /// <summary>
        /// Functie waarmee de PBR variabelen eerst altijd goed gezet kunnen worden
        /// </summary>
        private void InitializePBRVariables()
        {
            // Resets only the nine PBR fields. It is called by the default constructor, Read and
            // XmlRead, but not by the copy constructor, which copies these fields instead.
            mSpecularityMap = null;
            mMetalnessSld = null;
            mMetalnessTxr = null;
            mMetalnessMap = null;
            mEmissionSld = null;
            mEmissionTxr = null;
            mEmissionMap = null;
            mHeightMap = null;
            mAmbientOcclusionMap = null;
        }

        #endregion // Methods
    }
}

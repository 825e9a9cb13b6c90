/*
 * Describes one fitting shape of a window-frame profile: a sponning, contra or gat with type flags
 * (Binnen, Buiten, Vlak, Midden, Omkeerbaar) and X/Y dimension items. Name, type, X, Y, variant
 * and glaszetting are mostly not stored as values; each access looks them up by Guid in the
 * instance item collection, and the parent profile's instance wins over the shape's own. Directly
 * held items (dummy defaults, overrides) and temp values read from XML serve as fallbacks. The
 * anchor-point properties pick a corner of the placement box, which is fetched lazily from the
 * parent, by pasvorm, type flags and SpiegelY, then add the moved origin. Static helpers build
 * lists without duplicates through EqualsUniek, VoldoetVoor decides whether this shape satisfies a
 * demanded one and whether profile or shape must be flipped, and XmlWrite/XmlRead persist the
 * shape with versioned attributes.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhObject;
namespace TelroRix
{
    /// <summary>
    /// The debugger shows the DebuggerDisplay property, which ToString also returns, so both show
    /// the same soort, name, variant, type and X/Y summary.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class DhKozijnPasvorm
    {
        /// <summary>
        /// Name of the XML element that XmlWrite creates and XmlRead passes to every read helper,
        /// so it must stay equal to what existing XML contains.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnPasvorm";
        /// <summary>
        /// Version written into XML; XmlRead reads VariantId only from version 2, ZelfstandigId
        /// from 3 and Naam/X/Y from 4, so a new attribute needs a raised number plus a matching
        /// version gate in XmlRead.
        /// </summary>
        private const int mKlasseVersie = 4;

        /// <summary>
        /// Own instance; the Instantie property only returns it while no parent is set, because the
        /// parent's instance takes precedence.
        /// </summary>
        private DhInstantie mInstantie;

        /// <summary>
        /// Directly held name item, set only by the Default* factories; when present the Naam
        /// getter uses it instead of looking up mIdNaam in the instance.
        /// </summary>
        private DhItem mItemNaam;
        /// <summary>
        /// Directly held X item; the X getter prefers it over a lookup by mIdX, which lets the
        /// dummy defaults work without any instance.
        /// </summary>
        private DhItem mItemX;
        /// <summary>
        /// Directly held Y item; besides the Default* factories, Copy(DhItem) sets it so a copy's Y
        /// comes from a given item rather than from mIdY.
        /// </summary>
        private DhItem mItemY;
        /// <summary>
        /// Owning profile; it supplies the instance for all lookups, the placement box, SpiegelY
        /// for corner choice and the glaszetting point.
        /// </summary>
        private DhKozijnBasisObject mParent;
        /// <summary>
        /// Position of this shape on the profile; the anchor-point switches branch on it to choose
        /// which corner of the placement box is used.
        /// </summary>
        private DhKozijnPasvormEnum mPasvorm;
        /// <summary>
        /// Explicit type; while it equals Geen the Type getter falls back to the item found by
        /// mIdType, and Omkeren, VerwijderOmkeerbaar and XmlRead write the resolved type here.
        /// </summary>
        private DhKozijnPasvormTypeEnum mType;
        /// <summary>
        /// Cached placement box, filled on first use of Plaatsing from the parent; the copy
        /// constructor clears it so a copy computes it from its own parent.
        /// </summary>
        private DhGeometrie.DhGeBoundingBox mPlaatsing;
        /// <summary>
        /// Kind of shape; Glaszetting, KanInvoegen, KanZelfstandig, Contra and VoldoetVoor all
        /// branch on it.
        /// </summary>
        private DhKozijnPasvormSoortEnum mSoort;
        /// <summary>
        /// Offset added to every anchor point that reaches the end of its switch; set by
        /// Copy(parent, verplaatsing) and restored from the XML "Oorsprong" element.
        /// </summary>
        private DhGeometrie.DhGePunt mVerplaatsteOorsprong;
        // variant
        private DhItem mItemVariant;
        /// <summary>
        /// Directly held item for the independent angle; the ZelfstandigeHoek getter prefers it
        /// over a lookup by mIdZelfstandig.
        /// </summary>
        private DhItem mItemZelfstandig;
        /// <summary>
        /// Fallback X returned by Xgewenst when no X item value exists, and used by EqualsUniek
        /// when neither Waarde nor DefaultWaarde is set; XmlRead fills it from version 4 on.
        /// </summary>
        private double mTempX = 0;
        /// <summary>
        /// Fallback Y with the same role as mTempX, used by Ygewenst and EqualsUniek and restored
        /// from XML version 4.
        /// </summary>
        private double mTempY = 0;

        /// <summary>
        /// The Guid fields below are keys into the instance's Items; Guid.Empty marks an absent
        /// link, and Variant, for example, returns an empty string without a lookup in that case.
        /// </summary>
        private Guid mIdNaam = Guid.Empty;
        private Guid mIdType = Guid.Empty;
        private Guid mIdX = Guid.Empty;
        private Guid mIdY = Guid.Empty;
        /// <summary>
        /// Set only through VoegGlaszettingToe or XmlRead; Glaszetting reads it only for shapes of
        /// soort Sponning.
        /// </summary>
        private Guid mIdGlaszetting = Guid.Empty;
        private Guid mIdGlasmaatDefault = Guid.Empty;
        private Guid mIdVariant = Guid.Empty;
        private Guid mIdZelfstandig = Guid.Empty;
        /// <summary>
        /// Fallback name returned when no name item has a value; XmlRead fills it from version 4
        /// with the already lower-cased name that XmlWrite stores.
        /// </summary>
        private string mTempNaam = String.Empty;
        /// <summary>
        /// Fallback returned by GlasmaatDefault when the default-glasmaat item has no value.
        /// </summary>
        private string mGlasmaatDefault = String.Empty;
        /// <summary>
        /// True only on objects built by DefaultGat, DefaultSponning and DefaultContra; the copy
        /// constructor does not carry it over.
        /// </summary>
        private bool mIsDummy = false;
        /// <summary>
        /// Name given to the default shapes; VoldoetVoor treats a demanded shape with this name,
        /// lower-cased because Naam lower-cases, as matching any offered name.
        /// </summary>
        internal const string cDefaultAllePasvormen = "DhKozijnPasvormAlle";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="itemNaam"></param>
        /// <param name="itemType"></param>
        /// <param name="itemX"></param>
        /// <param name="itemY"></param>
        /// <param name="soort"></param>
        /// <param name="pasvorm"></param>
        private DhKozijnPasvorm(DhInstantie instantie, Guid itemNaam, Guid itemType, Guid itemX, Guid itemY, DhKozijnPasvormSoortEnum soort, DhKozijnPasvormEnum pasvorm, DhKozijnBasisObject profiel)
            : this(instantie, itemNaam, itemType, itemX, itemY, Guid.Empty, Guid.Empty, soort, pasvorm, profiel)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="itemNaam"></param>
        /// <param name="itemType"></param>
        /// <param name="itemX"></param>
        /// <param name="itemY"></param>
        /// <param name="itemVariant"></param>
        /// <param name="soort"></param>
        /// <param name="pasvorm"></param>
        private DhKozijnPasvorm(DhInstantie instantie, Guid itemNaam, Guid itemType, Guid itemX, Guid itemY, Guid itemVariant, Guid itemZelfstandig, DhKozijnPasvormSoortEnum soort, DhKozijnPasvormEnum pasvorm, DhKozijnBasisObject profiel)
        {
            // Stores only ids and references; every value is resolved later through Instantie, so
            // a shape made here reflects later changes to the instance items. mType is not set
            // here, so Type reads the type item unless the default value equals something other
            // than Geen.
            mInstantie = instantie;
            mIdNaam = itemNaam;
            mIdType = itemType;
            mIdX = itemX;
            mIdY = itemY;
            mSoort = soort;
            mPasvorm = pasvorm;
            mParent = profiel;
            mIdVariant = itemVariant;
            mIdZelfstandig = itemZelfstandig;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <param name="profiel"></param>
        public DhKozijnPasvorm(System.Xml.XmlNode ParentNode, DhKozijnBasisObject profiel = null)
        {
            // XmlRead fills all fields; the parent is assigned afterwards because XML holds only a
            // reference string for it, so the caller passes the profile object in.
            this.XmlRead(ParentNode);
            mParent = profiel;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnPasvorm(DhKozijnPasvorm bron)
        {
            // Copies ids, type, soort, parent and temp values, but not the directly held items
            // (name, X, Y, variant, zelfstandig), the moved origin or the dummy flag, so the copy
            // resolves its values through ids on its instance.
            mInstantie = bron.mInstantie;
            mIdNaam = bron.mIdNaam;
            mIdType = bron.mIdType;
            mIdX = bron.mIdX;
            mIdY = bron.mIdY;
            // The type is copied only when it is not Geen; otherwise the copy's mType keeps its
            // default and its Type follows the type item on its instance.
            if (!DhKozijnPasvormTypeEnum.Geen.Equals(bron.mType)) { mType = bron.mType; }
            mSoort = bron.mSoort;
            mIdGlaszetting = bron.mIdGlaszetting;
            // The placement is cleared so the copy computes it again through its own parent, which
            // Copy(parent) may replace.
            mPlaatsing = null;
            mPasvorm = bron.Pasvorm;
            mParent = bron.Parent;
            mIdVariant = bron.mIdVariant;
            mIdZelfstandig = bron.mIdZelfstandig;
            mTempNaam = bron.mTempNaam;
            mTempX = bron.mTempX;
            mTempY = bron.mTempY;
        }

        /// <summary>
        /// Empty constructor used by the Default* factories, which fill the fields they need
        /// directly.
        /// </summary>
        private DhKozijnPasvorm()
        {
        }

        #region Properties

        /// <summary>
        /// Ankerpunt in lokale coordenaten van het profiel van deze pasvorm
        /// Het ankerpunt is altijd terug te leiden van fysieke instanties van de class DhKozijnProduct:
        /// De TE's zijn afmetingen van de class DhKozijnProduct. Het ankerpunt wordt afgeleid van de TE's.
        /// </summary>
        public DhGePunt Ankerpunt
        {
            get
            {
                DhGePunt ankerpunt = null;
                // Reading Plaatsing computes it through the parent when not cached; when it yields
                // null this getter logs an error on the current session and returns null, while
                // AnkerpuntVleugel and AnkerpuntGlaslat throw in the same case.
                if (this.Plaatsing == null)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Ankerpunt", string.Format("Plaatsing ontbreekt voor {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : "")));
                    return null;
                }
                // Pasvorm values without a case here leave ankerpunt null before the origin offset
                // step.
                switch (this.Pasvorm)
                {
                    // ContraA and ContraGat return the origin directly, so the moved origin is not
                    // added for them.
                    case DhKozijnPasvormEnum.ContraA:
                    case DhKozijnPasvormEnum.ContraGat:
                        {
                            return new DhGeometrie.DhGePunt(0, 0, 0);
                        }
                    case DhKozijnPasvormEnum.ContraB:
                        {
                            // For ContraB SpiegelY chooses the bottom right corners, otherwise the
                            // top right corners; within that side Binnen takes the front corner,
                            // Buiten the back one and Vlak a point between the two.
                            if (this.Parent.SpiegelY)
                            {
                                // Flags are tested in the order Binnen, Buiten, Vlak, so a type
                                // with both Binnen and Buiten takes the Binnen corner; a type with
                                // none of the three throws.
                                if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                                {
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                                }
                                else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                                {
                                    ankerpunt = this.Plaatsing.RechtsOnderAchter;
                                }
                                else if (DhKozijnPasvormTypeEnum.Vlak == (this.Type & DhKozijnPasvormTypeEnum.Vlak))
                                {
                                    // Point given by GeefTussenPunt on the bottom right
                                    // front-to-back edge, used when the mirrored type is Vlak.
                                    ankerpunt = new DhGeometrie.DhGeLijnSegment(this.Plaatsing.RechtsOnderVoor,this.Plaatsing.RechtsOnderAchter).GeefTussenPunt();
                                }
                                else
                                {
                                    throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpunt in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                                }
                            }
                            else
                            {
                                if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                }
                                else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                                }
                                else if (DhKozijnPasvormTypeEnum.Vlak == (this.Type & DhKozijnPasvormTypeEnum.Vlak))
                                {
                                    ankerpunt = new DhGeometrie.DhGeLijnSegment(this.Plaatsing.RechtsBovenVoor, this.Plaatsing.RechtsBovenAchter).GeefTussenPunt();
                                }
                                else
                                {
                                    throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpunt in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                                }
                            }
                        } break;
                    // SponningA uses the same corners as ContraB for Binnen and Buiten, but Vlak
                    // ignores SpiegelY and always uses the top right front-to-back edge.
                    case DhKozijnPasvormEnum.SponningA:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsOnderAchter;
                                else
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                            }
                            else if (DhKozijnPasvormTypeEnum.Vlak == (this.Type & DhKozijnPasvormTypeEnum.Vlak))
                            {
                                ankerpunt = new DhGeometrie.DhGeLijnSegment(this.Plaatsing.RechtsBovenVoor, this.Plaatsing.RechtsBovenAchter).GeefTussenPunt();
                            }
                            else
                            {
                                // A stolp parent whose type has none of the three flags gets the
                                // origin, returned before the offset step; other parents throw.
                                if (this.Parent is DhKozijnProfielStolp)
                                {
                                    return new DhGeometrie.DhGePunt(0, 0, 0);
                                }
                                else
                                {
                                    throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpunt in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                                }
                            }
                        } break;
                    // SponningB and Gat choose the bottom corners when not mirrored and the top
                    // ones when mirrored; Binnen uses the right front corner, while Buiten moves
                    // to the left back corner.
                    case DhKozijnPasvormEnum.SponningB:
                    case DhKozijnPasvormEnum.Gat:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.LinksBovenAchter;
                                else
                                    ankerpunt = this.Plaatsing.LinksOnderAchter;
                            }
                            else if (DhKozijnPasvormTypeEnum.Vlak == (this.Type & DhKozijnPasvormTypeEnum.Vlak))
                            {
                                // Vlak takes the GeefTussenPunt of the diagonal from right bottom
                                // front to left bottom back, whatever SpiegelY says.
                                ankerpunt = new DhGeometrie.DhGeLijnSegment(this.Plaatsing.RechtsOnderVoor, this.Plaatsing.LinksOnderAchter).GeefTussenPunt();
                            }
                            else
                            {
                                throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpunt in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                }
                // Every anchor that reaches this step is shifted by the moved origin through the
                // point + operator, so a shape copied with Copy(parent, verplaatsing) reports
                // anchors in the parent's shifted frame.
                if (this.mVerplaatsteOorsprong != null)
                {
                    ankerpunt = this.mVerplaatsteOorsprong + ankerpunt;
                }
                return ankerpunt;
            }
        }
        /// <summary>
        /// Ankerpunt in lokale coordenaten van het kozijnprofiel van de vleugel
        /// </summary>
        public DhGePunt AnkerpuntVleugel
        {
            // Anchor used when a wing profile is fitted; unlike Ankerpunt, a missing placement
            // throws instead of logging.
            get
            {
                DhGePunt ankerpunt = null;
                if (this.Plaatsing == null)
                {
                    throw new DhKozijnException(String.Format("Plaatsing ontbreekt voor {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                }
                switch (this.Pasvorm)
                {
                    // Gat and ContraGat have no wing anchor and throw.
                    case DhKozijnPasvormEnum.Gat:
                    case DhKozijnPasvormEnum.ContraGat:
                        {
                            throw new DhKozijnException("Nog niet geimplementeerd");
                        }
                    // ContraA and ContraB ignore SpiegelY and use the top right corner, front for
                    // Binnen and back for Buiten; any other type throws.
                    case DhKozijnPasvormEnum.ContraA:
                    case DhKozijnPasvormEnum.ContraB:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                ankerpunt = this.Plaatsing.RechtsBovenVoor;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                ankerpunt = this.Plaatsing.RechtsBovenAchter;
                            }
                            else
                            {
                                throw new DhKozijnException(String.Format("Ongeldig type pasvorm voor bepaling ankerpuntvleugel in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                    // SponningA uses front corners for both Binnen and Buiten; without mirroring
                    // Binnen takes the bottom one and Buiten the top, and SpiegelY swaps them.
                    case DhKozijnPasvormEnum.SponningA:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (!this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (!this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                            }
                            else
                            {
                                throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpuntvleugel in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                    // SponningB is the same pattern on the left side of the box; there is no Vlak
                    // case, so a Vlak-only type throws.
                    case DhKozijnPasvormEnum.SponningB:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (!this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.LinksOnderVoor;
                                else
                                    ankerpunt = this.Plaatsing.LinksBovenVoor;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (!this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.LinksBovenVoor;
                                else
                                    ankerpunt = this.Plaatsing.LinksOnderVoor;
                            }
                            else
                            {
                                throw new DhKozijnException(string.Format("Ongeldig type pasvorm voor bepaling ankerpuntvleugel in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                }
                // Same moved-origin shift as in Ankerpunt.
                if (this.mVerplaatsteOorsprong != null)
                {
                    ankerpunt = this.mVerplaatsteOorsprong + ankerpunt;
                }
                return ankerpunt;

            }
        }
        /// <summary>
        /// Ankerpunt in lokale coordenaten van de glaslat van deze pasvorm
        /// Het ankerpunt is altijd terug te leiden van fysieke instanties van de class DhKozijnProduct:
        /// De TE's zijn afmetingen van de class DhKozijnProduct. Het ankerpunt wordt afgeleid van de TE's.
        /// </summary>
        public DhGePunt AnkerpuntGlaslat
        {
            // Anchor for the glazing bead; a missing placement throws.
            get
            {
                DhGePunt ankerpunt = null;
                if (this.Plaatsing == null)
                {
                    throw new DhKozijnException(String.Format("Plaatsing ontbreekt voor {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                }
                switch (this.Pasvorm)
                {
                    // ContraA, Gat and ContraGat have no bead anchor and throw.
                    case DhKozijnPasvormEnum.ContraA:
                    case DhKozijnPasvormEnum.Gat:
                    case DhKozijnPasvormEnum.ContraGat:
                        {
                            throw new DhKozijnException("Ankerpunt glaslat niet geimplementeerd voor deze pasvorm");
                        }
                    // For ContraB the sign of Ygewenst swaps front and back: with Ygewenst 12 a
                    // Binnen type gets RechtsBovenAchter, with Ygewenst 0 or less RechtsBovenVoor;
                    // SpiegelY is not consulted.
                    case DhKozijnPasvormEnum.ContraB:
                        {
                            if (this.Ygewenst > 0)
                            {
                                if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                                }
                                else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                }
                                else
                                {
                                    throw new DhKozijnException(String.Format("Ongeldig type pasvorm voor bepaling ankerpunt glaslat in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                                }
                            }
                            else
                            {
                                if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                }
                                else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                                {
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                                }
                                else
                                {
                                    throw new DhKozijnException(String.Format("Ongeldig type pasvorm voor bepaling ankerpunt glaslat in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                                }
                            }
                        } break;
                    // SponningA takes the depth opposite to Ankerpunt: Binnen uses the back corner
                    // and Buiten the front one, with SpiegelY choosing bottom over top.
                    case DhKozijnPasvormEnum.SponningA:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsOnderAchter;
                                else
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                            }
                            else
                            {
                                throw new DhKozijnException(String.Format("Ongeldig type pasvorm voor bepaling ankerpunt glaslat in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                    // SponningB also puts Binnen at the back and Buiten at the front, but here the
                    // unmirrored case uses the bottom corners and the mirrored case the top ones.
                    case DhKozijnPasvormEnum.SponningB:
                        {
                            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsBovenAchter;
                                else
                                    ankerpunt = this.Plaatsing.RechtsOnderAchter;
                            }
                            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                            {
                                if (this.Parent.SpiegelY)
                                    ankerpunt = this.Plaatsing.RechtsBovenVoor;
                                else
                                    ankerpunt = this.Plaatsing.RechtsOnderVoor;
                            }
                            else
                            {
                                throw new DhKozijnException(String.Format("Ongeldig type pasvorm voor bepaling ankerpunt glaslat in {0} van {1}.", this.Pasvorm.ToString(), (this.Parent != null) ? this.Parent.Naam : ""));
                            }
                        } break;
                }
                // Same moved-origin shift as in Ankerpunt.
                if (this.mVerplaatsteOorsprong != null)
                {
                    ankerpunt = this.mVerplaatsteOorsprong + ankerpunt;
                }
                return ankerpunt;
            }
        }

        /// <summary>
        /// Debugger display
        /// </summary>
        internal string DebuggerDisplay
        {
            // Builds the summary shown in the debugger and by ToString; for a variant "b" on name
            // "a" the name part reads "a [b]", and X and Y are the resolved Xgewenst and Ygewenst.
            get
            {
                string naam = this.Naam;
                if (this.HeeftVariant)
                {
                    naam += " [" + this.Variant + "]";
                }
                return string.Format("{0}, {1}, {2}, x={3}, y={4}", this.Soort, naam, this.Type.ToStringNL(), this.Xgewenst, this.Ygewenst);
            }
        }

        /// <summary>
        /// Aanduiding van de gewenste glazings- of appliquedikte. Als de waarde leeg is, geeft het geen welbepelade glaszetting aan.
        /// Elk beroupen op deze property gaat direct naar de instantie, zodat wijzigingen in de waarde direct doorvoert.
        /// </summary>
        public string Glaszetting
        {
            // Reads the glaszetting item on every call, so changes to the instance show at once;
            // it yields a value only for soort Sponning with an instance and a set id, so Contra
            // and Gat shapes always report an empty string.
            get
            {
                string glaszetting = string.Empty;
                if (this.Soort == DhKozijnPasvormSoortEnum.Sponning && this.Instantie != null && mIdGlaszetting != System.Guid.Empty)
                {
                    DhItem item = this.Instantie.GeefItem(mIdGlaszetting);
                    // Lower-cased so that the comparisons in EqualsUniek, EqualsVolledig and
                    // VoldoetVoor ignore case.
                    if (item != null && item.Waarde != null) { glaszetting = item.Waarde.ToString().ToLower(); }
                }
                    
                return glaszetting;
            }
        }

        /// <summary>
        /// Het punt van de glaszetting in het snijvlak 11 van dit profiel
        /// </summary>
        public DhGePunt GlaszettingPunt
        {
            // Asks the parent for the glaszetting point of this shape and, when the parent's
            // origin is moved, applies that translation to a copy of the point; a parent that
            // returns null gives null.
            get
            {
                if (this.HeeftGlaszetting)
                {
                    DhGePunt p = null;
                    if (this.Parent != null)
                    {
                        p = this.Parent.GeefGlaszettingpunt(this);

                        if (p != null && this.Parent.IsOorsprongVerplaatst)
                        {
                            DhGeTransformatie trans = new DhGeTransformatie();
                            trans.Verplaats(this.Parent.VerplaatsteOorsprong);
                            p = (p.Copy() as DhGePunt) * trans;
                        }
                    }
                    return p;
                }
                else
                {
                    // Only shapes with a non-empty Glaszetting have such a point; callers should
                    // test HeeftGlaszetting first.
                    throw new DhKozijnException(String.Format("Pasvorm {0} van profiel {1} heeft geen glaszetting. Kan dus ook niet het punt bepalen.", this.Pasvorm, this.Parent.Naam));
                }
            }
        }

        /// <summary>
        /// Geeft aan of een pasvorm aangeduid kan worden met een glaszetting
        /// </summary>
        public bool HeeftGlaszetting
        {
            // True exactly when Glaszetting is non-empty, so it is false for every shape whose
            // soort is not Sponning.
            get { return !String.IsNullOrEmpty(this.Glaszetting); }
        }

        /// <summary>
        /// Geeft aan of een pasvorm aangeduid kan worden met een hoek
        /// </summary>
        public bool HeeftHoek
        {
            // SponningB reads its angle from a different item than the other pasvormen; only a set
            // Waarde counts here, so HeeftHoek can be false while Hoek still returns the item's
            // DefaultWaarde.
            get
            {
                Guid identHoek = new Guid("36555e93-d107-481a-b473-a3fb9f969816");
                if (this.Pasvorm == DhKozijnPasvormEnum.SponningB)
                {
                    identHoek = new Guid("201a85f9-2e32-49e5-bfb7-f94cdcf5888b");
                }
                // Reads from Instantie, which is the parent's instance when a parent is set and
                // the shape's own instance otherwise.
                DhItem ItemIentifierHoek = this.Instantie.Items[identHoek];
                return ItemIentifierHoek != null && ItemIentifierHoek.Waarde != null;
            }
        }

        /// <summary>
        /// Geeft aan of een pasvorm van een variant is voorzien
        /// </summary>
        public bool HeeftVariant
        {
            get
            {
                // True when the resolved variant name is non-empty; a shape with no variant id and
                // no held item always gives false.
                return !String.IsNullOrEmpty(this.Variant);
            }
        }

        /// <summary>
        /// Hoek van een kant van de pasvorm waarbij de as in de pasvorm-geometrie de snijlijn is
        /// </summary>
        public double Hoek
        {
            // Resolves the angle from the same item pair as HeeftHoek, but only through the
            // parent's instance: Waarde first, then DefaultWaarde, otherwise 0, which is also the
            // result without a parent or instance.
            get
            {
                double hoek = 0;
                Guid identHoek = new Guid("36555e93-d107-481a-b473-a3fb9f969816");
                if (this.Pasvorm == DhKozijnPasvormEnum.SponningB)
                {
                    identHoek = new Guid("201a85f9-2e32-49e5-bfb7-f94cdcf5888b");
                }
                if (this.Parent != null && this.Parent.Instantie != null)
                {
                    DhItem ItemIentifierHoek = this.Parent.Instantie.Items[identHoek];
                    if (ItemIentifierHoek != null)
                    {
                        if (ItemIentifierHoek.Waarde != null)
                        {
                            // The unboxing cast only succeeds when the item holds a boxed double;
                            // another numeric type throws InvalidCastException.
                            hoek = (double)ItemIentifierHoek.Waarde;
                        }
                        else if (ItemIentifierHoek.DefaultWaarde != null)
                        {
                            hoek = (double)ItemIentifierHoek.DefaultWaarde;
                        }
                    }
                }
                return hoek;
            }
        }

        /// <summary>
        /// Geeft de instantie van deze pasvorm
        /// </summary>
        public DhInstantie Instantie
        {
            // The parent's instance wins whenever a parent is set, so Copy(parent) or SplitsType
            // rebinds every id lookup of the copy to the new parent's items.
            get
            {
                var instantie = this.mInstantie;
                if (this.Parent != null)
                {
                    instantie = this.Parent.Instantie;
                }
                return instantie;
            }
        }

        /// <summary>
        /// Geeft aan of het om een dummy pasvorm gaat die niet is gekoppeld aan een DhPasvorm-rij
        /// </summary>
        internal bool IsDummy
        {
            // Lets callers tell the Default* placeholders apart from shapes bound to real items.
            get { return this.mIsDummy; }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm een definitie omvat
        /// </summary>
        internal bool IsGeldig
        {
            get {
                // A shape counts as defined when its resolved type, explicit or looked up, differs
                // from Geen.
                return !DhKozijnPasvormTypeEnum.Geen.Equals(this.Type);
            }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm de omkeerbaar-vlag heeft
        /// </summary>
        internal bool IsOmkeerbaar
        {
            get
            {
                // Tests the Omkeerbaar flag on the resolved type; combined flags such as
                // Binnen|Omkeerbaar also give true.
                return (DhKozijnPasvormTypeEnum.Omkeerbaar == (this.Type & DhKozijnPasvormTypeEnum.Omkeerbaar));
            }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm een invoeg-pasvorm is volgens huidige definities
        /// </summary>
        internal bool KanInvoegen
        {
            get
            {
                // Only Gat shapes can be inserted; all GeefInvoegpunt methods throw when this is
                // false.
                return this.Soort == DhKozijnPasvormSoortEnum.Gat;
            }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm ook zelfstandig aanwezig mag zijn
        /// </summary>
        internal bool KanZelfstandig
        {
            get
            {
                // Only Contra shapes with an independent-angle item qualify, and then either a
                // fixed Waarde or a BouwkundigBereik is enough; KanZelfstandigOnderHoek relies on
                // this before reading the item.
                bool kan = false;
                if (this.Soort == DhKozijnPasvormSoortEnum.Contra && this.ZelfstandigeHoek != null)
                {
                    if (this.ZelfstandigeHoek.Waarde != null)
                    {
                        kan = true;
                    }
                    if (this.ZelfstandigeHoek.BouwkundigBereik != null)
                    {
                        kan = true;
                    }
                }
                return kan;
            }
        }

        /// <summary>
        /// Geeft de naam van deze pasvorm
        /// </summary>
        public string Naam
        {
            // A directly held name item wins over the lookup by id; the value is lower-cased and
            // trimmed, so " Abc " and "abc" compare equal in every Equals method and in
            // VoldoetVoor.
            get
            {
                DhItem item = null;
                if (this.mItemNaam != null)
                {
                    item = this.mItemNaam;
                }
                else
                {
                    item = this.Instantie.Items[ this.mIdNaam ];
                }
                if (item != null && item.Waarde != null)
                {
                    return item.Waarde.ToString().ToLower().Trim();
                }
                else
                {
                    // Fallback when no item has a value, for example a shape read from XML without
                    // its item; XmlWrite stores the lower-cased name, so this value is normally
                    // lower-case too.
                    return this.mTempNaam;
                }
            }
        }

        /// <summary>
        /// Geeft de default glasmaat van deze pasvorm
        /// </summary>
        public string GlasmaatDefault
        {
            get
            {
                DhItem item = null;
                // The default glasmaat comes from a fixed item id on the instance, lower-cased and
                // trimmed, with mGlasmaatDefault as fallback.
                item = this.Instantie.Items[new Guid("74109ebd-f902-4e7b-b182-db9363b24ea8")]; // Dhgi_Default_glasmaat;
                if (item != null && item.Waarde != null)
                {
                    return item.Waarde.ToString().ToLower().Trim();
                }
                else
                {
                    return this.mGlasmaatDefault;
                }
            }
        }

        /// <summary>
        /// Geeft het kozijnprofiel waaruit deze pasvorm bestaat
        /// </summary>
        internal DhKozijnBasisObject Parent
        {
            // Setter is private; Copy(parent), Copy(parent, verplaatsing) and SplitsType use it on
            // fresh copies, whose placement cache is already cleared.
            get
            {
                return this.mParent;
            }

            private set
            {
                this.mParent = value;
            }
        }

        /// <summary>
        /// Geeft de pasvorm-typering van deze instantie
        /// </summary>
        internal DhKozijnPasvormEnum Pasvorm
        {
            get
            {
                return this.mPasvorm;
            }
            private set
            {
                this.mPasvorm = value;
            }
        }

        /// <summary>
        /// Geeft de plaatsing van deze pasvorm t.o.v. het kozijnprofiel
        /// </summary>
        internal DhGeometrie.DhGeBoundingBox Plaatsing
        {
            get
            {
                // The placement is asked from the parent only on first use and then cached; the
                // copy constructor resets it, so a copy fetches it again from its own parent.
                if (this.mPlaatsing == null)
                {
                    lock (this)
                    {
                        // Requires a parent; the parent's GeefPasvormPlaatsing computes the box
                        // from this shape's pasvorm value.
                        this.mPlaatsing = this.Parent.GeefPasvormPlaatsing(this.Pasvorm);
                    }
                }
                return this.mPlaatsing;
            }

            private set
            {
                this.mPlaatsing = value;
            }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm primair een sponning is of een gat (invoegpasvorm)
        /// </summary>
        internal DhKozijnPasvormSoortEnum Soort
        {
            get
            {
                return this.mSoort;
            }
        }

        /// <summary>
        /// Geeft de typering van deze instantie
        /// </summary>
        public DhKozijnPasvormTypeEnum Type
        {
            // An explicit mType other than Geen wins; otherwise the type item is read on each call
            // and its boxed int is cast to the flags enum, and Geen results when the item or its
            // value is missing.
            get
            {
                if (!DhKozijnPasvormTypeEnum.Geen.Equals(this.mType))
                {
                    return this.mType;
                }
                DhItem item = this.Instantie.Items[ this.mIdType ];
                if (item != null && item.Waarde != null)
                {
                    return (DhKozijnPasvormTypeEnum)((int)item.Waarde);
                }
                return DhKozijnPasvormTypeEnum.Geen;
            }
            set
            {
                // Assigning Geen clears the override, so later reads fall back to the type item
                // again.
                this.mType = value;
            }
        }

        /// <summary>
        /// Geeft de naam van de variant waarvan deze pasvorm deel uit maakt
        /// </summary>
        public string Variant
        {
            // A directly held variant item, for example from CopyVariant, wins; an id lookup is
            // made only when the id is set, and no value gives an empty string.
            get
            {
                DhItem item = null;
                if (this.mItemVariant != null)
                {
                    item = this.mItemVariant;
                }
                else if (this.mIdVariant != Guid.Empty)
                {
                    item = this.Instantie.Items[this.mIdVariant];
                }
                if (item != null && item.Waarde != null)
                {
                    return item.Waarde.ToString().ToLower().Trim();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Geeft een referentast naar het item met de x-waarde voor deze pasvorm
        /// </summary>
        internal DhItem X
        {
            // A directly held item, from a default or an override, wins over the lookup by mIdX;
            // callers such as Xmin handle a null result.
            get
            {
                if (this.mItemX != null)
                {
                    return this.mItemX;
                }
                return this.Instantie.Items[ this.mIdX ];
            }
        }

        /// <summary>
        /// Geeft aan wat de minimale x-waarde is van deze pasvorm
        /// </summary>
        internal double Xmin
        {
            // Without an item the minimum is 0; a range gives its minimum, unboxed as double;
            // otherwise the parsed Waarde counts, with 0 when it is missing or cannot be parsed.
            // Unlike Ymin, DefaultWaarde is not consulted.
            get
            {
                if (this.X == null) { return 0; }
                if (this.X.StrengsteBereik != null) { return (double)this.X.StrengsteBereik.GeefMinimum(); }
                double temp = 0;
                if (this.X.Waarde != null) { double.TryParse(this.X.Waarde.ToString(), out temp); }
                return temp;
            }
        }

        /// <summary>
        /// Geeft de gewenste x-waarde van deze pasvorm
        /// Elk beroupen op deze property gaat direct naar het instantie-item, zodat wijzigingen in de waarde direct doorvoert.
        /// </summary>
        public double Xgewenst
        {
            // Resolves the X to use in this order: DefaultWaarde, then the middle of a single
            // range rule, then the parsed Waarde, then mTempX; an item with DefaultWaarde 20 and
            // Waarde 30 therefore yields 20.
            get
            {
                if (this.X != null)
                {
                    // x-waarde heeft een standaard waarde - geef die terug
                    if (this.X.DefaultWaarde != null) { return (double)this.X.DefaultWaarde; }

                    // x-waarde heeft bereik-instelling(en) - kies de waarde in het midden
                    else if (this.X.StrengsteBereik != null)
                    {
                        // The range may contain only one rule, because the middle of several rules
                        // has no meaning here; more than one throws.
                        if (this.X.StrengsteBereik.Count > 1)
                        {
                            throw new DhKozijnException("PasvormX mag maximaal 1 bereikregel hebben.");
                        }
                        DhBereikRegel br = this.X.StrengsteBereik[0];

                        if (br is DhBereikInterval)
                        {
                            DhBereikInterval bereik = br as DhBereikInterval;
                            double min = (double)bereik.Minimum;
                            double max = (double)bereik.Maximum;
                            // Interval middle: min 10 and max 30 give 10 + (30 - 10) / 2 = 20.
                            return min + ((max - min) / 2);
                        }
                        else if (br is DhBereikLijst)
                        {
                            DhBereikLijst bereik = br as DhBereikLijst;
                            // Integer division picks the upper middle for an even count: 4 values
                            // [12, 16, 20, 24] give index 2, so 20; 3 values [5, 6, 7] give index
                            // 1, so 6. The element must be a boxed double for the cast.
                            int middenIndex = bereik.Waarden.Count / 2;
                            return (double)bereik.Waarden[middenIndex];
                        }
                        else
                        {
                            throw new DhKozijnArgumentException("PasvormX heeft een ongeldig bereik.");
                        }
                    }

                    // x-waarde heeft een fysieke instelling - geef die terug
                    else if (this.X.Waarde != null)
                    {
                        // A Waarde that cannot be parsed leaves temp at 0 and returns 0, not the
                        // fallback.
                        double.TryParse(this.X.Waarde.ToString(), out double temp);
                        return temp;
                    }
                }
                return this.mTempX;
            }
        }

        /// <summary>
        /// Geeft aan wat de maximale x-waarde is van deze pasvorm
        /// </summary>
        internal double Xmax
        {
            // Mirrors Xmin; a range without a maximum, where GeefMaximum returns null, yields 0.
            get
            {
                if (this.X == null) { return 0; }
                if (this.X.StrengsteBereik != null)
                {
                    object max = this.X.StrengsteBereik.GeefMaximum();
                    return max == null ? 0 : (double)max;
                }
                double temp = 0;
                if (this.X.Waarde != null) { double.TryParse(this.X.Waarde.ToString(), out temp); }
                return temp;
            }
        }

        /// <summary>
        /// Geeft de informatie over de x-waardering
        /// </summary>
        public string Xinfo
        {
            // Text such as "20 (10 - 30)": the resolved value followed by the resolved minimum and
            // maximum.
            get { return string.Format("{0} ({1} - {2})", this.Xgewenst, this.Xmin, this.Xmax); }
        }

        /// <summary>
        /// Geeft een referentast naar het item met de y-waarde voor deze pasvorm
        /// </summary>
        internal DhItem Y
        {
            // Same lookup rule as X, but Copy(DhItem) can supply the directly held item.
            get
            {
                if (this.mItemY != null)
                {
                    return this.mItemY;
                }
                return this.Instantie.Items[ this.mIdY ];
            }
        }

        /// <summary>
        /// Geeft aan wat de minimale y-waarde is van deze pasvorm
        /// </summary>
        internal double Ymin
        {
            // Like Xmin, except that a Waarde parsing to 0, or a missing one, falls back to
            // DefaultWaarde: Waarde null and DefaultWaarde 48 give 48.
            get
            {
                if (this.Y == null) { return 0; }
                if (this.Y.StrengsteBereik != null) { return (double)this.Y.StrengsteBereik.GeefMinimum(); }
                double temp = 0;
                if (this.Y.Waarde != null) { double.TryParse(this.Y.Waarde.ToString(), out temp); }
                if (temp == 0 && this.Y.DefaultWaarde != null) { double.TryParse(this.Y.DefaultWaarde.ToString(), out temp); }
                return temp;
            }
        }

        /// <summary>
        /// Geeft de gewenste y-waarde van deze pasvorm
        /// Elk beroupen op deze property gaat direct naar het instantie-item, zodat wijzigingen in de waarde direct doorvoert.
        /// </summary>
        public double Ygewenst
        {
            // Same priority as Xgewenst: DefaultWaarde, middle of the single range rule, parsed
            // Waarde, then mTempY; AnkerpuntGlaslat relies on the sign of this result.
            get
            {
                if (this.Y != null)
                {
                    // y-waarde heeft een standaard waarde - geef die terug
                    if (this.Y.DefaultWaarde != null) { return (double)this.Y.DefaultWaarde; }

                    // y-waarde heeft bereik-instelling(en) - kies de waarde in het midden
                    else if (this.Y.StrengsteBereik != null)
                    {
                        if (this.Y.StrengsteBereik.Count > 1)
                        {
                            throw new DhKozijnException("PasvormY mag maximaal 1 bereikregel hebben.");
                        }
                        DhBereikRegel regel = this.Y.StrengsteBereik[0];

                        // Interval middle as for X: 40 to 60 gives 50.
                        if (regel is DhBereikInterval)
                        {
                            DhBereikInterval interval = regel as DhBereikInterval;
                            double min = (double)interval.Minimum;
                            double max = (double)interval.Maximum;
                            return min + ((max - min) / 2);
                        }
                        else if (regel is DhBereikLijst)
                        {
                            DhBereikLijst lijst = regel as DhBereikLijst;
                            // Upper middle for an even count, as for X.
                            int middenIndex = lijst.Waarden.Count / 2;
                            return (double)lijst.Waarden[middenIndex];
                        }
                        else
                        {
                            throw new DhKozijnArgumentException("PasvormY heeft een ongeldig bereik.");
                        }
                    }

                    // y-waarde is rechtstreeks ingevuld - geef die terug
                    else if (this.Y.Waarde != null)
                    {
                        // A Waarde that cannot be parsed returns 0, not mTempY.
                        double.TryParse(this.Y.Waarde.ToString(), out double value);
                        return value;
                    }
                }
                return this.mTempY;
            }
        }

        /// <summary>
        /// Geeft aan wat de maximale y-waarde is van deze pasvorm
        /// </summary>
        internal double Ymax
        {
            // Mirrors Xmax, including 0 for a missing maximum; no DefaultWaarde fallback, unlike
            // Ymin.
            get
            {
                if (this.Y == null) { return 0; }
                if (this.Y.StrengsteBereik != null)
                {
                    object max = this.Y.StrengsteBereik.GeefMaximum();
                    return max == null ? 0 : (double)max;
                }
                double temp = 0;
                if (this.Y.Waarde != null) { double.TryParse(this.Y.Waarde.ToString(), out temp); }
                return temp;
            }
        }

        /// <summary>
        /// Geeft de informatie over de y-waardering
        /// </summary>
        public string Yinfo
        {
            // Same format as Xinfo, for the Y values.
            get { return string.Format("{0} ({1} - {2})", this.Ygewenst, this.Ymin, this.Ymax); }
        }

        /// <summary>
        /// Geeft een referentast naar het item met de zelfstandige hoek voor deze pasvorm
        /// </summary>
        internal DhItem ZelfstandigeHoek
        {
            // With no id set, the lookup uses Guid.Empty; KanZelfstandig tests the result for null
            // before using it.
            get
            {
                if (this.mItemZelfstandig != null)
                {
                    return this.mItemZelfstandig;
                }
                return this.Instantie.Items[this.mIdZelfstandig];
            }
        }

        #endregion

        /// <summary>
        /// Maakt een instantie van deze klasse aan
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="naam"></param>
        /// <param name="type"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="variant"></param>
        /// <param name="soort"></param>
        /// <param name="pasvorm"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        internal static DhKozijnPasvorm Maak(DhInstantie instantie, Guid naam, Guid type, Guid x, Guid y, Guid variant, Guid zelfstandig, DhKozijnPasvormSoortEnum soort, DhKozijnPasvormEnum pasvorm, DhKozijnBasisObject profiel)
        {
            // Main factory; the other Maak overloads end here with Guid.Empty for the ids they
            // omit.
            return new DhKozijnPasvorm(instantie, naam, type, x, y, variant, zelfstandig, soort, pasvorm, profiel);
        }

        /// <summary>
        /// Maakt een instantie van deze klasse aan
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="naam"></param>
        /// <param name="type"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="variant"></param>
        /// <param name="soort"></param>
        /// <param name="pasvorm"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        internal static DhKozijnPasvorm Maak(DhInstantie instantie, Guid naam, Guid type, Guid x, Guid y, Guid variant, DhKozijnPasvormSoortEnum soort, DhKozijnPasvormEnum pasvorm, DhKozijnBasisObject profiel = null)
        {
            // Variant given, no independent angle.
            return Maak(instantie, naam, type, x, y, variant, Guid.Empty, soort, pasvorm, profiel);
        }

        /// <summary>
        /// Maakt een instantie van deze klasse aan
        /// </summary>
        /// <param name="instantie"></param>
        /// <param name="naam"></param>
        /// <param name="type"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="soort"></param>
        /// <param name="pasvorm"></param>
        /// <param name="profiel"></param>
        /// <returns></returns>
        internal static DhKozijnPasvorm Maak(DhInstantie instantie, Guid naam, Guid type, Guid x, Guid y, DhKozijnPasvormSoortEnum soort, DhKozijnPasvormEnum pasvorm,  DhKozijnBasisObject profiel)
        {
            // No variant and no independent angle.
            return Maak(instantie, naam, type, x, y, Guid.Empty, Guid.Empty, soort, pasvorm, profiel);
        }

        /// <summary>
        /// Controleert of deze pasvorm aan een profielkant past
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        internal static bool EqualsType(DhKozijnPasvorm A, DhKozijnPasvorm B)
        {
            // Side compatibility: equal types match; otherwise Binnen on A matches B with Binnen,
            // or B with Buiten|Omkeerbaar, because && binds tighter than || in the condition. If A
            // itself is Omkeerbaar, a plain Buiten B also matches.
            if (A.Type.Equals(B.Type))
            {
                return true;
            }
            else if (DhKozijnPasvormTypeEnum.Binnen == (A.Type & DhKozijnPasvormTypeEnum.Binnen))
            {
                // Examples: A Binnen with B Buiten|Omkeerbaar gives true, with B plain Buiten
                // false; A Binnen|Omkeerbaar with B plain Buiten reaches the next branch and gives
                // true.
                if (DhKozijnPasvormTypeEnum.Binnen == (B.Type & DhKozijnPasvormTypeEnum.Binnen) || DhKozijnPasvormTypeEnum.Buiten == (B.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (B.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
                {
                    return true;
                }
                else if (DhKozijnPasvormTypeEnum.Omkeerbaar == (A.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
                {
                    if (DhKozijnPasvormTypeEnum.Buiten == (B.Type & DhKozijnPasvormTypeEnum.Buiten))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            else if (DhKozijnPasvormTypeEnum.Buiten == (A.Type & DhKozijnPasvormTypeEnum.Buiten))
            {
                // Mirror of the Binnen branch for Buiten; types with neither flag, such as plain
                // Vlak, match only on exact equality.
                if (DhKozijnPasvormTypeEnum.Buiten == (B.Type & DhKozijnPasvormTypeEnum.Buiten) || DhKozijnPasvormTypeEnum.Binnen == (B.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (B.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
                {
                    return true;
                }
                else if (DhKozijnPasvormTypeEnum.Omkeerbaar == (A.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
                {
                    if (DhKozijnPasvormTypeEnum.Binnen == (B.Type & DhKozijnPasvormTypeEnum.Binnen))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// DefaultGat
        /// </summary>
        internal static DhKozijnPasvorm DefaultGat
        {
            // Builds a new dummy on every call, with its own name, X and Y items and an explicit
            // Binnen type, so it works without instance or parent; VoldoetVoor therefore compares
            // with Equals rather than by reference.
            get
            {
                DhKozijnPasvorm vorm = new DhKozijnPasvorm();
                vorm.mItemNaam = new DhItem();
                vorm.mItemNaam.Waarde = DhKozijnPasvorm.cDefaultAllePasvormen;
                vorm.mSoort = DhKozijnPasvormSoortEnum.Gat;
                vorm.mType = DhKozijnPasvormTypeEnum.Binnen;
                vorm.mItemX = new DhItem();
                vorm.mItemX.Waarde = 20;
                vorm.mItemY = new DhItem();
                vorm.mItemY.Waarde = 48;
                vorm.mIsDummy = true;

                return vorm;
            }
        }

        /// <summary>
        /// DefaultSponning
        /// </summary>
        internal static DhKozijnPasvorm DefaultSponning
        {
            get
            {
                // Same dummy layout as DefaultGat, for soort Sponning.
                DhKozijnPasvorm vorm = new DhKozijnPasvorm();
                vorm.mItemNaam = new DhItem();
                vorm.mItemNaam.Waarde = DhKozijnPasvorm.cDefaultAllePasvormen;
                vorm.mSoort = DhKozijnPasvormSoortEnum.Sponning;
                vorm.mType = DhKozijnPasvormTypeEnum.Binnen;
                vorm.mItemX = new DhItem();
                vorm.mItemX.Waarde = 20;
                vorm.mItemY = new DhItem();
                vorm.mItemY.Waarde = 50;
                vorm.mIsDummy = true;

                return vorm;
            }
        }

        /// <summary>
        /// DefaultContra
        /// </summary>
        internal static DhKozijnPasvorm DefaultContra
        {
            get
            {
                // Same dummy layout as DefaultGat, for soort Contra.
                DhKozijnPasvorm vorm = new DhKozijnPasvorm();
                vorm.mItemNaam = new DhItem();
                vorm.mItemNaam.Waarde = DhKozijnPasvorm.cDefaultAllePasvormen;
                vorm.mSoort = DhKozijnPasvormSoortEnum.Contra;
                vorm.mType = DhKozijnPasvormTypeEnum.Binnen;
                vorm.mItemX = new DhItem();
                vorm.mItemX.Waarde = 20;
                vorm.mItemY = new DhItem();
                vorm.mItemY.Waarde = 50;
                vorm.mIsDummy = true;

                return vorm;
            }
        }

        /// <summary>
        /// Collects the SponningA shapes of the given profiles, adding a copy only when no shape
        /// equal by EqualsUniek (name, X, Y, type without Omkeerbaar, soort, glaszetting) is in the
        /// list yet; the first profile with a given shape supplies it.
        /// </summary>
        internal static List<DhKozijnPasvorm> MaakLijstPasvormSponningen(List<DhKozijnProfiel> profielen)
        {
            List<DhKozijnPasvorm> pasvormen = new List<DhKozijnPasvorm>();
            foreach (var profiel in profielen)
            {
                // Kader and Wissel exclude each other through else-if; the Vleugel test below is a
                // separate if.
                if (profiel is DhKozijnProfielKader)
                {
                    if (((DhKozijnProfielKader)profiel).PasvormSponningA != null && ((DhKozijnProfielKader)profiel).HeeftPasvormSponningA)
                    {
                        //pasvorm sponning kan uniek zijn op: naam, breedte, hoogte
                        // deze parameters zijn al bekend en hoeven niet bepaald te worden
                        // pasvorm sponning komt enkel voor bij kaderprofielen
                        if (pasvormen.Find(delegate (DhKozijnPasvorm p) { return p.EqualsUniek(((DhKozijnProfielKader)profiel).PasvormSponningA); }) == null)
                        {
                            // Copies keep the profile's parent, so their lookups still read that
                            // profile's instance, but changes to the copy do not touch the
                            // profile's own shape.
                            DhKozijnPasvorm temp = ((DhKozijnProfielKader)profiel).PasvormSponningA.Copy();
                            pasvormen.Add(temp);
                        }
                    }
                }
                else if (profiel is DhKozijnProfielWissel)
                {
                    if (((DhKozijnProfielWissel) profiel).PasvormSponningA != null && ((DhKozijnProfielWissel) profiel).HeeftPasvormSponningA)
                    {
                        //pasvorm sponning kan uniek zijn op: naam, breedte, hoogte
                        // deze parameters zijn al bekend en hoeven niet bepaald te worden
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(((DhKozijnProfielWissel) profiel).PasvormSponningA); }) == null)
                        {
                            DhKozijnPasvorm temp = profiel.PasvormSponningA.Copy();
                            pasvormen.Add(temp);
                        }
                    }
                }
                // Vleugel profiles are tested independently of the Kader/Wissel chain.
                if (profiel is DhKozijnProfielVleugel)
                {
                    if (((DhKozijnProfielVleugel)profiel).PasvormSponningA != null && ((DhKozijnProfielVleugel)profiel).HeeftPasvormSponningA)
                    {
                        //pasvorm sponning kan uniek zijn op: naam, breedte, hoogte
                        // deze parameters zijn al bekend en hoeven niet bepaald te worden
                        if (((DhKozijnProfielVleugel)profiel).PasvormSponningA != null &&
                            pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(((DhKozijnProfielVleugel)profiel).PasvormSponningA); }) == null)
                        {
                            DhKozijnPasvorm temp = ((DhKozijnProfielVleugel)profiel).PasvormSponningA.Copy();
                            pasvormen.Add(temp);
                        }
                    }
                }
            }
            return pasvormen;
        }

        /// <summary>
        /// Collects the distinct gat shapes of frame and mullion profiles; unlike the sponning
        /// list, the profiles' own objects are added, not copies.
        /// </summary>
        internal static List<DhKozijnPasvorm> MaakLijstPasvormGat(List<DhKozijnProfielKader> kaderProfielen, List<DhKozijnProfielWissel> wisselProfielen)
        {
            List<DhKozijnPasvorm> pasvormen = new List<DhKozijnPasvorm>();
            foreach (DhKozijnProfielKader profiel in kaderProfielen)
            {
                if (profiel.PasvormGat != null)
                {
                    //pasvorm gat kan uniek zijn op: naam, breedte, hoogte
                    // deze parameters zijn al bekend en hoeven niet bepaald te worden
                    if (pasvormen.Find(delegate (DhKozijnPasvorm p) { return p.EqualsUniek(profiel.PasvormGat); }) == null)
                    {
                        pasvormen.Add(profiel.PasvormGat);
                    }
                }
            }
            foreach (DhKozijnProfielWissel profiel in wisselProfielen)
            {
                if (profiel.PasvormGat != null)
                {
                    // Unieke pasvormen op naam, breedte, hoogte
                    // Deze parameters zijn al bekend en hoeven niet bepaald te worden
                    if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(profiel.PasvormGat); }) == null)
                    {
                        pasvormen.Add(profiel.PasvormGat);
                    }
                }
            }
            return pasvormen;
        }


        /// <summary>
        /// Maak lijst pasvormen glaszetting vast.
        /// </summary>
        /// <param name="kaderProfielen">The kader profielen.</param>
        /// <param name="wisselProfielen">The wissel profielen.</param>
        /// <returns></returns>
        internal static List<DhKozijnPasvorm> MaakLijstPasvormGlaszettingVast(List<DhKozijnProfielKader> kaderProfielen, List<DhKozijnProfielWissel> wisselProfielen)
        {
            // Collects the distinct glazed SponningA shapes of frame and mullion profiles; a shape
            // with the Omkeerbaar flag is split into its plain side and its flipped side, so the
            // list holds concrete sides only.
            List<DhKozijnPasvorm> pasvormen = new List<DhKozijnPasvorm>();
            foreach (DhKozijnProfielKader profiel in kaderProfielen)
            {
                //nagaan of sponningA al in de lijst voorkomt, zoniet is profiel geldig

                pasvormen.Find(delegate(DhKozijnPasvorm c) { return c.EqualsUniek(profiel.PasvormSponningA); });

                //bij kaderprofiel moet pasvormSponningA bestaan anders wordt het profiel overgeslagen!


                if (profiel.PasvormSponningA != null && profiel.PasvormSponningA.HeeftGlaszetting) // erzitglas
                {
                    // Working on a copy keeps the profile's own shape unchanged by the flips
                    // below.
                    DhKozijnPasvorm temp = profiel.PasvormSponningA.Copy();
                    // Example: Binnen|Omkeerbaar gives q0 Binnen and q1 Buiten; each is added only
                    // when not already present by EqualsUniek.
                    if (temp.IsOmkeerbaar)
                    {
                        DhKozijnPasvorm q0 = temp.Copy();
                        DhKozijnPasvorm q1 = temp.Copy();
                        // VerwijderOmkeerbaar writes the resolved type into mType, so the copy no
                        // longer follows the type item.
                        q0.VerwijderOmkeerbaar();
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(q0); }) == null)
                        {
                            pasvormen.Add(q0);
                        }
                        // Omkeren first swaps Binnen and Buiten, then the flag is cleared, so q1
                        // is the opposite side without Omkeerbaar.
                        q1.Omkeren();
                        q1.VerwijderOmkeerbaar();
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(q1); }) == null)
                        {
                            pasvormen.Add(q1);
                        }
                    }
                    else
                    {
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(temp); }) == null)
                        {
                            pasvormen.Add(temp);
                        }
                    }
                }
            }
            foreach (DhKozijnProfielWissel profiel in wisselProfielen)
            {
                if (profiel.PasvormSponningA != null && profiel.PasvormSponningA.HeeftGlaszetting) // erzitglas
                {
                    // Same split as for frames, for the SponningA of each mullion profile.
                    DhKozijnPasvorm temp = profiel.PasvormSponningA.Copy();
                    if (temp.IsOmkeerbaar)
                    {
                        //bij wissels kan pasvorm sponningA omkeerbaar zijn
                        DhKozijnPasvorm q0 = temp.Copy();
                        DhKozijnPasvorm q1 = temp.Copy();
                        q0.VerwijderOmkeerbaar();
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(q0); }) == null)
                        {
                            pasvormen.Add(q0);
                        }
                        q1.Omkeren();
                        q1.VerwijderOmkeerbaar();
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(q1); }) == null)
                        {
                            pasvormen.Add(q1);
                        }
                    }
                    else
                    {
                        if (pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(temp); }) == null)
                        {
                            pasvormen.Add(temp);
                        }
                    }
                }
            }
            return pasvormen;
        }

        /// <summary>
        /// Maak lijst pasvormen glaszetting vleugel.
        /// </summary>
        /// <param name="vleugelProfielen">The vleugel profielen.</param>
        /// <returns></returns>
        internal static List<DhKozijnPasvorm> MaakLijstPasvormGlaszettingVleugel(List<DhKozijnProfielVleugel> vleugelProfielen)
        {
            // Collects distinct glazed SponningA shapes of wing profiles, adding the profiles' own
            // objects and not expanding Omkeerbaar.
            List<DhKozijnPasvorm> pasvormen = new List<DhKozijnPasvorm>();
            foreach (DhKozijnProfielVleugel profiel in vleugelProfielen)
            {
                DhKozijnPasvorm temp = profiel.PasvormSponningA;
                // The search runs before the null test; EqualsUniek returns false for a null
                // argument, so a profile without SponningA gives a null result here and is then
                // skipped.
                DhKozijnPasvorm eerste = pasvormen.Find(delegate(DhKozijnPasvorm p) { return p.EqualsUniek(temp); });
                if (temp != null && eerste == null)
                {
                    if (temp.HeeftGlaszetting)
                    {
                        pasvormen.Add(temp);
                    }
                }
            }
            return pasvormen;
        }

        #region Publieke functies

        /// <summary>
        /// Plain copy through the copy constructor, with the same parent and ids and a cleared
        /// placement.
        /// </summary>
        internal DhKozijnPasvorm Copy()
        {
            return new DhKozijnPasvorm(this);
        }

        /// <summary>
        /// The given item becomes the directly held Y item and therefore overrides the lookup by
        /// mIdY in every Y-based property of the copy.
        /// </summary>
        internal DhKozijnPasvorm Copy(DhItem overruleY)
        {
            return new DhKozijnPasvorm(this) { mItemY = overruleY };
        }

        /// <summary>
        /// Copy with another soort; Glaszetting, KanInvoegen and VoldoetVoor then behave by the new
        /// soort.
        /// </summary>
        internal DhKozijnPasvorm Copy(DhKozijnPasvormSoortEnum soort)
        {
            return new DhKozijnPasvorm(this) { mSoort = soort };
        }

        /// <summary>
        /// Copy attached to another profile; Instantie, Plaatsing and anchor points then come from
        /// that profile.
        /// </summary>
        internal DhKozijnPasvorm Copy(DhKozijnBasisObject parent)
        {
            return new DhKozijnPasvorm(this) { Parent = parent };
        }

        /// <summary>
        /// Gives the counterpart shape: Sponning becomes Contra and Contra becomes Sponning, while
        /// a Gat copy keeps its soort.
        /// </summary>
        internal DhKozijnPasvorm Contra()
        {
            DhKozijnPasvorm temp = this.Copy();
            if (temp.Soort == DhKozijnPasvormSoortEnum.Sponning)
            {
                temp.mSoort = DhKozijnPasvormSoortEnum.Contra;
            }
            else if (temp.Soort == DhKozijnPasvormSoortEnum.Contra)
            {
                temp.mSoort = DhKozijnPasvormSoortEnum.Sponning;
            }
            return temp;
        }

        /// <summary>
        /// Copy attached to another parent whose anchor points are shifted by the given offset.
        /// </summary>
        internal DhKozijnPasvorm Copy(DhKozijnBasisObject parent, DhGeometrie.DhGePunt verplaatsing)
        {
            DhKozijnPasvorm temp = new DhKozijnPasvorm(this);
            temp.Parent = parent;
            // Stored offset that the anchor-point getters add at their end.
            temp.mVerplaatsteOorsprong = verplaatsing;
            if (temp.mPlaatsing != null)
            {
                DhGeTransformatie t = new DhGeTransformatie(verplaatsing);
                var bbox = temp.Plaatsing.Transformeer(t);
                temp.Plaatsing = bbox;

            }
            return temp;
        }

        /// <summary>
        /// Takes over the source's variant as a directly held item, from its own held item or
        /// looked up on the source's instance, so Variant on this shape returns it regardless of
        /// this shape's variant id; with no source item nothing changes.
        /// </summary>
        internal void CopyVariant(DhKozijnPasvorm bron)
        {
            var item = bron.mItemVariant;
            if (item == null)
            {
                item = bron.Instantie.Items[bron.mIdVariant];
            }
            if (item != null)
            {
                mItemVariant = item.Copy() as DhItem;
            }
        }

        /// <summary>
        /// Controleert of een andere pasvorm gelijk is aan deze op basis van naam, variant, type en soort
        /// </summary>
        /// <param name="obj">De andere pasvorm</param>
        /// <returns>Geeft aan of de pasvormen gelijk zijn</returns>
        public bool EqualsBasis(object obj)
        {
            // Equal on name, variant, exact type including Omkeerbaar, and soort; X, Y and
            // glaszetting are ignored, and a non-pasvorm argument gives false.
            if (obj is DhKozijnPasvorm)
            {
                if (Naam != ((DhKozijnPasvorm)obj).Naam)
                {
                    return false;
                }
                if (Variant != ((DhKozijnPasvorm)obj).Variant)
                {
                    return false;
                }

                if (this.Type != ((DhKozijnPasvorm)obj).Type)
                {
                    return false;
                }

                if (this.Soort != ((DhKozijnPasvorm)obj).Soort)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Controleert of een andere pasvorm gelijk is aan deze op basis van soort en type
        /// </summary>
        /// <param name="obj">De andere pasvorm</param>
        /// <returns>Geeft aan of de pasvormen gelijk zijn</returns>
        public bool EqualsSoortType(object obj)
        {
            // Coarsest comparison: soort and exact type only.
            if (obj is DhKozijnPasvorm)
            {
                if (this.Soort != ((DhKozijnPasvorm)obj).Soort)
                {
                    return false;
                }
                if (this.Type != ((DhKozijnPasvorm)obj).Type)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Controleert of een andere pasvorm gelijk is aan deze
        /// </summary>
        /// <param name="obj">De andere pasvorm</param>
        /// <returns>Geeft aan of de pasvormen volledig gelijk zijn</returns>
        public override bool Equals(object obj)
        {
            // Object equality means full equality as defined by EqualsVolledig.
            return EqualsVolledig(obj);
        }

        /// <summary>
        /// Controleert of een andere pasvorm gelijk is aan deze op basis van naam en waarden van X en Y.
        /// </summary>
        /// <param name="obj">De andere pasvorm</param>
        /// <returns>Geeft aan of de pasvormen gelijk zijn</returns>
        public bool EqualsUniek(object obj)
        {
            // Equality used to remove duplicates from lists: name, X and Y value types, effective
            // X and Y values, type ignoring Omkeerbaar, soort and glaszetting. Both shapes must
            // resolve X and Y items; a non-pasvorm or null argument gives false.
            if (obj is DhKozijnPasvorm)
            {
                DhKozijnPasvorm temp = obj as DhKozijnPasvorm;
                if (Naam != temp.Naam)
                {
                    return false;
                }
                if (this.X.WaardeType != temp.X.WaardeType)
                {
                    return false;
                }
                // Effective X is chosen as Waarde, then DefaultWaarde, then the boxed mTempX; so
                // one shape with Waarde 20 and another with only DefaultWaarde 20 compare equal.
                object xW = null;
                object Xw = null;
                if (this.X.Waarde != null)
                {
                    xW = this.X.Waarde;
                }
                else if (this.X.DefaultWaarde != null)
                {
                    xW = this.X.DefaultWaarde;
                }
                else
                {
                    xW = this.mTempX;
                }
                if (temp.X.Waarde != null)
                {
                    Xw = temp.X.Waarde;
                }
                else if (temp.X.DefaultWaarde != null)
                {
                    Xw = temp.X.DefaultWaarde;
                }
                else
                {
                    Xw = temp.mTempX;
                }
                // DhWaarde.Equals compares the two effective values using this shape's X value
                // type.
                if (DhWaarde.Equals(this.X.WaardeType, xW, Xw) == false)
                {
                    return false;
                }
                if (this.Y.WaardeType != temp.Y.WaardeType)
                {
                    return false;
                }
                // Y uses the same effective-value order as X.
                object yW = null;
                object yw = null;
                if (this.Y.Waarde != null)
                {
                    yW = this.Y.Waarde;
                }
                else if (this.Y.DefaultWaarde != null)
                {
                    yW = this.Y.DefaultWaarde;
                }
                else
                {
                    yW = this.mTempY;
                }
                if (temp.Y.Waarde != null)
                {
                    yw = temp.Y.Waarde;
                }
                else if (temp.Y.DefaultWaarde != null)
                {
                    yw = temp.Y.DefaultWaarde;
                }
                else
                {
                    yw = temp.mTempY;
                }
                if (DhWaarde.Equals(this.Y.WaardeType, yW, yw) == false)
                {
                    return false;
                }
                // (T | Omkeerbaar) ^ Omkeerbaar clears the Omkeerbaar bit: Binnen|Omkeerbaar and
                // plain Binnen both become Binnen and compare equal.
                Int32 type1 = (int)((this.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar);
                Int32 type2 = (int)((temp.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar);
                if (type1 != type2)
                {
                    return false;
                }
                if (this.Soort != temp.Soort)
                {
                    return false;
                }
                // Both glaszettingen are already lower-cased by the getter; two empty values, as
                // for every non-sponning shape, are equal.
                if (Glaszetting.ToLower() != temp.Glaszetting.ToLower())
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Controleert of een andere pasvorm gelijk is aan deze, maar dan compleet
        /// </summary>
        /// <param name="obj">De andere pasvorm</param>
        /// <returns>Geeft aan of de pasvormen volledig gelijk zijn</returns>
        public bool EqualsVolledig(object obj)
        {
            // Strict equality: name, variant, X and Y Waarde and DefaultWaarde compared
            // separately, the Y range, exact type including Omkeerbaar, soort and glaszetting; the
            // temp fallback values are not compared.
            if (obj is DhKozijnPasvorm)
            {
                DhKozijnPasvorm temp = obj as DhKozijnPasvorm;
                if (Naam != temp.Naam)
                {
                    return false;
                }
                if (this.Variant != temp.Variant)
                {
                    return false;
                }
                // X is compared only when both sides resolve an item; when either lacks one, X
                // does not make the shapes unequal.
                if (X != null && temp.X != null)
                {
                    if (this.X.WaardeType != temp.X.WaardeType)
                    {
                        return false;
                    }
                    if (DhWaarde.Equals(this.X.WaardeType, X.Waarde, temp.X.Waarde) == false)
                    {
                        return false;
                    }
                    if (DhWaarde.Equals(this.X.WaardeType, X.DefaultWaarde, temp.X.DefaultWaarde) == false)
                    {
                        return false;
                    }
                }
                if (Y != null && temp.Y != null)
                {
                    // The Y range is compared as a DhBereik value, so two Y items with different
                    // BouwkundigBereik make the shapes unequal even when their values match.
                    if (DhWaarde.Equals(eItemWaardeType.DhBereik, Y.BouwkundigBereik, temp.Y.BouwkundigBereik) == false)
                    {
                        return false;
                    }
                    if (this.Y.WaardeType != temp.Y.WaardeType)
                    {
                        return false;
                    }
                    if (DhWaarde.Equals(this.Y.WaardeType, Y.Waarde, temp.Y.Waarde) == false)
                    {
                        return false;
                    }
                    if (DhWaarde.Equals(this.Y.WaardeType, Y.DefaultWaarde, temp.Y.DefaultWaarde) == false)
                    {
                        return false;
                    }
                    if (DhWaarde.Equals(eItemWaardeType.DhBereik, Y.BouwkundigBereik, temp.Y.BouwkundigBereik) == false)
                    {
                        return false;
                    }
                }
                if (this.Type != temp.Type)
                {
                    return false;
                }
                if (this.Soort != temp.Soort)
                {
                    return false;
                }
                if (Glaszetting.ToLower() != temp.Glaszetting.ToLower())
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }   
        }

        /// <summary>
        /// Geeft de hashcode van deze class
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Geeft het geaggregeerde invoegpunt van dit profiel, op de wand geprojecteerd
        /// </summary>
        internal DhGePunt GeefInvoegpuntBinnenwand()
        {
            // Requires a Gat shape; both the right bottom front and the left bottom back corners
            // of the placement are taken into the local frame of the parent's SnedeNaarLinks cut,
            // and the GeefTussenPunt of that segment is returned, regardless of type.
            if (this.KanInvoegen)
            {
                DhGePunt p0 = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.RechtsOnderVoor);
                DhGePunt p2 = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.LinksOnderAchter);
                DhGePunt aggregaat = new DhGeLijnSegment(p0, p2).GeefTussenPunt();
                return aggregaat;
            }
            else
            {
                throw new DhKozijnException("Dit profiel is niet geschikt als kaderprofiel. Dit profiel heeft geen invoegdefinitie.");
            }
        }

        /// <summary>
        /// Geeft het geaggregeerde invoegpunt van dit profiel, op het wissel-aanhechtingsvlak geprojecteerd
        /// </summary>
        /// <param name="corrigeren">Geeft aan of de translatie op het scherm gecorrigeerd moet worden</param>
        internal DhGePunt GeefInvoegpuntAanhechtingSpouwlat(bool corrigeren)
        {
            // Requires a Gat shape; the type with Omkeerbaar cleared picks the point in the local
            // frame of the parent's SnedeNaarLinks cut, so Binnen|Omkeerbaar uses the Binnen case.
            if (this.KanInvoegen)
            {
                DhGePunt aggregaat = new DhGePunt();
                // Combined or empty types, such as Binnen|Buiten or Geen, match no case and give
                // null.
                switch ((this.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar)
                {
                    case DhKozijnPasvormTypeEnum.Binnen:
                        aggregaat = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.RechtsOnderVoor);
                        break;
                    case DhKozijnPasvormTypeEnum.Buiten:
                        aggregaat = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.LinksOnderAchter);
                        break;
                    // Vlak and Midden take the point between the Binnen and Buiten corners.
                    case DhKozijnPasvormTypeEnum.Vlak:
                    case DhKozijnPasvormTypeEnum.Midden:
                        DhGePunt p0 = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.RechtsOnderVoor);
                        DhGePunt p2 = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.LinksOnderAchter);
                        aggregaat = (new DhGeLijnSegment(p0, p2)).GeefTussenPunt();
                        break;
                    default:
                        return null;
                }
                return aggregaat;
            }
            else
            {
                throw new DhKozijnException("Dit profiel is niet geschikt als kaderprofiel. Dit profiel heeft geen invoegdefinitie.");
            }
        }

        /// <summary>
        ///  Geeft het geaggregeerde invoegpunt van dit profiel, op de vensterbank geprojecteerd
        /// </summary>
        /// <param name="corrigeren">Geeft aan of de translatie op het scherm gecorrigeerd moet worden</param>
        internal DhGePunt GeefInvoegpuntVensterbank(bool corrigeren = false)
        {
            // Requires a Gat shape; Binnen uses the left bottom back corner via the cut, while
            // Buiten, Vlak and Midden use the parent's 2D bounds.
            if (this.KanInvoegen)
            {
                DhGePunt aggregaat = new DhGePunt();
                switch ((this.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar)
                {
                    case DhKozijnPasvormTypeEnum.Binnen:
                        aggregaat = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.LinksOnderAchter);
                        break;
                    case DhKozijnPasvormTypeEnum.Buiten:
                        // The Buiten case is only defined for frame parents; any other parent
                        // throws.
                        if (this.Parent is DhKozijnProfielFrame)
                        {
                            aggregaat = this.Parent.Bounds2D.RechtsBovenVoor;
                            // With SpiegelX the bottom corner is used and its y negated, so a
                            // bottom y of -30 becomes 30 and the point lands on the same side as
                            // the unmirrored top corner.
                            if (this.Parent.SpiegelX)
                            {
                                aggregaat = this.Parent.Bounds2D.RechtsOnderVoor;
                                aggregaat.y = -aggregaat.y;
                            }
                            corrigeren = true;
                        }
                        else
                        {
                            throw new DhKozijnException("Ongeldig soort profiel voor bepaling invoegpunt vensterbank.");
                        }
                        break;
                    // Vlak and Midden use the bounds corner for any parent, with the same SpiegelX
                    // handling.
                    case DhKozijnPasvormTypeEnum.Vlak:
                    case DhKozijnPasvormTypeEnum.Midden:
                        aggregaat = this.Parent.Bounds2D.RechtsBovenVoor;
                        if (this.Parent.SpiegelX)
                        {
                            aggregaat = this.Parent.Bounds2D.RechtsOnderVoor;
                            aggregaat.y = -aggregaat.y;
                        }
                        corrigeren = true;
                        break;
                    // Combined or empty types give null.
                    default:
                        return null;
                }
                return aggregaat;
            }
            else
            {
                throw new DhKozijnException("Dit profiel is niet geschikt als kaderprofiel. Dit profiel heeft geen invoegdefinitie.");
            }
        }

        /// <summary>
        ///  Geeft het geaggregeerde invoegpunt van dit profiel, op de voorkant van de negge geprojecteerd
        /// </summary>
        /// <param name="corrigeren">Geeft aan of de translatie op het scherm gecorrigeerd moet worden</param>
        internal DhGePunt GeefInvoegpuntVoorkantNegge(bool corrigeren = false)
        {
            // Requires a Gat shape; Binnen, Vlak and Midden use the parent's 2D bounds at the
            // back, while Buiten uses the left bottom front corner via the SnedeNaarLinks cut.
            if (this.KanInvoegen)
            {
                DhGePunt aggregaat = new DhGePunt();
                switch ((this.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar)
                {
                    case DhKozijnPasvormTypeEnum.Binnen:
                        aggregaat = this.Parent.Bounds2D.RechtsOnderAchter;
                        // With SpiegelX the top back corner is used and its y negated, mirroring
                        // the Vensterbank handling.
                        if (this.Parent.SpiegelX)
                        {
                            aggregaat = this.Parent.Bounds2D.RechtsBovenAchter;
                            aggregaat.y = -aggregaat.y;
                        }
                        corrigeren = true;
                        break;
                    case DhKozijnPasvormTypeEnum.Buiten:
                        aggregaat = this.Parent.Geometrie.Snedes[SnedeType.SnedeNaarLinks].TransformeerNaarLokaal(this.Plaatsing.LinksOnderVoor);
                        break;
                    case DhKozijnPasvormTypeEnum.Vlak:
                    case DhKozijnPasvormTypeEnum.Midden:
                        aggregaat = this.Parent.Bounds2D.RechtsOnderAchter;
                        if (this.Parent.SpiegelX)
                        {
                            aggregaat = this.Parent.Bounds2D.RechtsBovenAchter;
                            aggregaat.y = -aggregaat.y;
                        }
                        corrigeren = true;
                        break;
                    // Combined or empty types give null.
                    default:
                        return null;
                }
                return aggregaat;
            }
            else
            {
                throw new DhKozijnException("Dit profiel is niet geschikt als kaderprofiel. Dit profiel heeft geen invoegdefinitie.");
            }
        }

        /// <summary>
        /// Geeft aan of deze pasvorm aan de binnenkant van een profiel geplaatst kan worden
        /// </summary>
        public bool KanBinnen()
        {
            // A shape can sit on the inside when it has Binnen, or when it has Buiten together
            // with Omkeerbaar and can be turned: Buiten|Omkeerbaar gives true, plain Buiten false.
            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
            {
                return true;
            }
            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (this.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Geeft aan of deze pasvorm aan de buitenkant van een profiel geplaatst kan worden
        /// </summary>
        public bool KanBuiten()
        {
            // Mirror of KanBinnen: Buiten, or Binnen together with Omkeerbaar.
            if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
            {
                return true;
            }
            else if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (this.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Geeft aan of de gegeven hoek is toegestaan voor deze pasvorm
        /// </summary>
        /// <param name="hoek">De te beoordelen hoek</param>
        /// <returns>Boolean (toegestaan)</returns>
        internal bool KanZelfstandigOnderHoek(double hoek)
        {
            // Only for shapes where KanZelfstandig holds; a range, when present, decides alone,
            // otherwise the fixed Waarde must equal the angle exactly, so 45 and 45.0000001 do not
            // match.
            if (this.KanZelfstandig)
            {
                if (this.ZelfstandigeHoek.BouwkundigBereik != null)
                {
                    if (this.ZelfstandigeHoek.BouwkundigBereik.VoldoetWaarde(hoek, eItemWaardeType.DhDouble))
                    {
                        return true;
                    }
                }
                else if (this.ZelfstandigeHoek.Waarde != null && ((double)this.ZelfstandigeHoek.Waarde) == hoek)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keert de binnen/buiten-typering van deze pasvorm om
        /// </summary>
        internal void Omkeren()
        {
            // type-djeu omkeren
            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
            {
                // Swaps Binnen for Buiten and keeps the other flags: Binnen|Omkeerbaar becomes
                // Buiten|Omkeerbaar. Binnen|Buiten takes only this branch and collapses to Buiten,
                // and a type with neither flag is left unchanged.
                this.mType = ((this.Type | DhKozijnPasvormTypeEnum.Binnen) ^ DhKozijnPasvormTypeEnum.Binnen) | DhKozijnPasvormTypeEnum.Buiten;
            }
            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
            {
                // Result is written to mType, so from now on the shape no longer follows the type
                // item.
                this.mType = ((this.Type | DhKozijnPasvormTypeEnum.Buiten) ^ DhKozijnPasvormTypeEnum.Buiten) | DhKozijnPasvormTypeEnum.Binnen;
            }
        }

        /// <summary>
        /// Splitst eventueel deze pasvorm in twee types
        /// </summary>
        /// <param name="parentBinnen">Het kozijnprofiel (binnen) waaraan de pasvorm is aangesloten</param>
        /// <param name="parentBuiten">Het kozijnprofiel (buiten) waaraan de pasvorm is aangesloten</param>
        /// <param name="binnen">De instantie van de pasvorm (binnen)</param>
        /// <param name="buiten">De instantie van de pasvorm (buiten)</param>
        /// <returns>Boolean (gesplitst of niet)</returns>
        internal bool SplitsType(DhKozijnBasisObject parentBinnen, DhKozijnBasisObject parentBuiten, out DhKozijnPasvorm binnen, out DhKozijnPasvorm buiten)
        {
            // Both outputs start null and stay null unless the split happens.
            binnen = null;
            buiten = null;

            // Splits only an exact Binnen|Buiten type; any extra flag such as Omkeerbaar makes the
            // test fail and nothing is split.
            if (this.Type.Equals(DhKozijnPasvormTypeEnum.Binnen | DhKozijnPasvormTypeEnum.Buiten))
            {
                // Each half is an independent copy with an explicit type and its own parent, so
                // its instance and placement come from that parent.
                binnen = this.Copy();
                binnen.Type = DhKozijnPasvormTypeEnum.Binnen;
                binnen.Parent = parentBinnen;

                buiten = this.Copy();
                buiten.Type = DhKozijnPasvormTypeEnum.Buiten;
                buiten.Parent = parentBuiten;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Verwijdert de omkeerbaar checkbox bij het type van de pasvorm
        /// </summary>
        public void VerwijderOmkeerbaar()
        {
            // Clears the Omkeerbaar bit of the resolved type and stores it explicitly:
            // Buiten|Omkeerbaar becomes Buiten.
            mType = (this.Type | DhKozijnPasvormTypeEnum.Omkeerbaar) ^ DhKozijnPasvormTypeEnum.Omkeerbaar;
        }

        /// <summary>
        /// Verwijdert de variant van deze pasvorm
        /// </summary>
        public void VerwijderVariant()
        {
            // Clearing both the id and the held item makes Variant return an empty string and
            // HeeftVariant false.
            mIdVariant = Guid.Empty;
            mItemVariant = null;
        }

        /// <summary>
        /// Koppelt de Glaszetting aan de pasvorm
        /// </summary>
        internal void VoegGlaszettingToe(Guid glaszetting)
        {
            // Only soort Sponning reads this id back through Glaszetting.
            mIdGlaszetting = glaszetting;
        }

        /// <summary>
        /// Geeft aan of deze pasvorm voldoet aan een gegeven pasvorm
        /// </summary>
        internal bool VoldoetVoor(DhKozijnPasvorm pasvorm)
        {
            // Shortcut without profile flipping and without reporting the flip results.
            return VoldoetVoor(pasvorm, false);
        }

        internal bool VoldoetVoor(DhKozijnPasvorm pasvorm, bool profielOmkeerbaar)
        {
            bool profielOmgekeerd = false;
            bool pasvormOmgekeerd = false;
            // Discards the flip results, keeping only the verdict.
            return VoldoetVoor(pasvorm, profielOmkeerbaar, out profielOmgekeerd, out pasvormOmgekeerd);
        }

        /// <summary>
        /// Geeft aan of deze pasvorm voldoet aan een gegeven pasvorm
        /// </summary>
        /// <param name="pasvorm">De te controleren pasvorm</param>
        /// <param name="profielOmkeerbaar">Als de waarde "true" is, moet de pasvorm ook omkeerbaar gecontroleerd worden</param>
        /// <param name="profielOmgekeerd">Geeft aan of het profiel omgekeerd moet worden</param>
        /// <param name="isOmgekeerd">Geeft aan of de pasvorm omgekeerd is</param>
        /// <returns>Aangeeft of de pasvorm geldig is</returns>
        internal bool VoldoetVoor(DhKozijnPasvorm pasvorm, bool profielOmkeerbaar, out bool profielOmgekeerd, out bool isOmgekeerd)
        {
            // Decides whether this offered shape satisfies the demanded one in a fixed order:
            // name, variant, soort, side, X, Y. The first failed check returns false; the out
            // flags report whether the profile must be flipped (profielOmgekeerd) and whether the
            // shape is used turned (isOmgekeerd).
            profielOmgekeerd = false;
            isOmgekeerd = false;

            // gewenste pasvorm kan heeft een naam die niet voldoet (de standaard naam)
            if (pasvorm.Naam != DhKozijnPasvorm.cDefaultAllePasvormen.ToLower() && pasvorm.Naam != Naam)
            {
                // The demanded name passes when it is the lower-cased default wildcard, which the
                // Default* shapes carry, or equals this shape's name.
                return false;
            }

            // gewenste pasvorm kan heeft geen variant
            if (pasvorm.HeeftVariant && this.HeeftVariant && pasvorm.Variant != this.Variant)
            {
                // Variants block only when both shapes have one and the two differ; a shape
                // without a variant fits any variant.
                return false;
            }

            // beoordeel de soort
            if (pasvorm.Soort == DhKozijnPasvormSoortEnum.Contra)
            {
                // A demanded contra needs an offered sponning.
                if (DhKozijnPasvormSoortEnum.Sponning != Soort)
                {
                    return false;
                }

                if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
                {
                    // An offered type with both Binnen and Buiten fits a demanded contra only when
                    // the demand has at least one of those flags.
                    if (DhKozijnPasvormTypeEnum.Binnen != (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Buiten != (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten))
                    {
                        return false;
                    }
                }
                // Exact equality: plain Geen, Midden or Vlak is rejected, while a combination such
                // as Vlak|Omkeerbaar passes this test.
                if (DhKozijnPasvormTypeEnum.Geen.Equals(this.Type) || DhKozijnPasvormTypeEnum.Midden.Equals(this.Type) || DhKozijnPasvormTypeEnum.Vlak.Equals(this.Type))
                {
                    return false;
                }
                if (String.IsNullOrEmpty(pasvorm.Glaszetting) == false)
                {
                    if (pasvorm.Glaszetting != Glaszetting)
                    {
                        return false;
                    }
                }
            }
            else if (pasvorm.Soort == DhKozijnPasvormSoortEnum.Sponning)
            {
                // A demanded sponning accepts an offered Sponning or Gat; only Contra is rejected.
                if (DhKozijnPasvormSoortEnum.Contra == Soort)
                {
                    return false;
                }
                if (DhKozijnPasvormTypeEnum.Geen.Equals(this.Type) || DhKozijnPasvormTypeEnum.Midden.Equals(this.Type) || DhKozijnPasvormTypeEnum.Vlak.Equals(this.Type))
                {
                    return false;
                }
            }
            else if (pasvorm.Soort == DhKozijnPasvormSoortEnum.Gat)
            {
                // A demanded gat needs an offered gat with a type.
                if (DhKozijnPasvormSoortEnum.Gat != Soort)
                {
                    return false;
                }
                if (DhKozijnPasvormTypeEnum.Geen.Equals(this.Type))
                {
                    return false;
                }
                // A demand equal by EqualsVolledig to a fresh DefaultGat is accepted at once,
                // skipping the side and X/Y checks.
                if (pasvorm.Equals(DhKozijnPasvorm.DefaultGat))
                {
                    return true;
                }
            }

            //controle Toe
            if (DhKozijnPasvormTypeEnum.Binnen == (this.Type & DhKozijnPasvormTypeEnum.Binnen))
            {
                //this.Type == DhKozijnPasvormTypeEnum.Binnen || this.Type == DhKozijnPasvormTypeEnum.BinnenOmkeerbaar, binnen of binnenomkeerbaar
                //controle Gevraagd
                if (!(DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen)))
                {
                    // gevraagd niet binnen, wel buiten en omkeerbaar
                    if (!(DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                    {
                        // An offered Binnen facing a demand that is neither Binnen nor
                        // Buiten|Omkeerbaar can only fit by flipping the profile: a demanded plain
                        // Buiten with profielOmkeerbaar true gives profielOmgekeerd true, while a
                        // demanded Vlak fails.
                        if (profielOmkeerbaar)
                        {
                            // item was wel buiten omkeerbaar/niet-omkeerbaar, het profiel kan dus omgekeerd worden
                            if (!(DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten)))
                            {
                                // gevraagd niet buiten, wel binnen omkeerbaar
                                if (!(DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                                {
                                    return false;
                                }
                            }
                            // Reached only when profile flipping is allowed and the demand is on
                            // the Buiten side.
                            profielOmgekeerd = true;
                            //buiten gevraagd en profiel is niet omkeerbaar of omkeerbaar
                            if ((DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                            {
                                isOmgekeerd = true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // A demand of Buiten|Omkeerbaar met by an offered Binnen means the demanded shape
                // is turned, so isOmgekeerd becomes true.
                if ((DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                {
                    isOmgekeerd = true;
                }
            }// einde controle Binnen
            else if (DhKozijnPasvormTypeEnum.Buiten == (this.Type & DhKozijnPasvormTypeEnum.Buiten))
            {
                //this.Type == buiten of buiten omkeerbaar, controle Gevraagd
                if (!(DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten)))
                {
                    // gevraagd niet buiten, wel binnen en omkeerbaar
                    if (!(DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                    {
                        // Mirror of the Binnen branch for an offered Buiten: a demanded plain
                        // Binnen fits only with profielOmkeerbaar, which then sets
                        // profielOmgekeerd.
                        if (profielOmkeerbaar)
                        {
                            // item was wel buiten omkeerbaar/niet-omkeerbaar, het profiel kan dus omgekeerd worden
                            if (!(DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen)))
                            {
                                // gevraagd niet binnen, wel buiten en omkeerbaar
                                if (!(DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                                {
                                    return false;
                                }
                            }
                            // Reached only when profile flipping is allowed and the demand is on
                            // the Binnen side.
                            profielOmgekeerd = true;
                            //binnen gevraagd en profiel is niet omkeerbaar of omkeerbaar
                            if (DhKozijnPasvormTypeEnum.Buiten == (pasvorm.Type & DhKozijnPasvormTypeEnum.Buiten) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
                            {
                                isOmgekeerd = true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                // A demand of Binnen|Omkeerbaar met by an offered Buiten means the shape is
                // turned.
                if ((DhKozijnPasvormTypeEnum.Binnen == (pasvorm.Type & DhKozijnPasvormTypeEnum.Binnen) && DhKozijnPasvormTypeEnum.Omkeerbaar == (pasvorm.Type & DhKozijnPasvormTypeEnum.Omkeerbaar)))
                {
                    isOmgekeerd = true;
                }
            }// einde controle Buiten
            else if (DhKozijnPasvormTypeEnum.Midden == (this.Type & DhKozijnPasvormTypeEnum.Midden) && DhKozijnPasvormTypeEnum.Omkeerbaar == (this.Type & DhKozijnPasvormTypeEnum.Omkeerbaar))
            {
                if (profielOmgekeerd)
                {
                    isOmgekeerd = true;
                }
            }

            // oordeel over x
            if (this.X.StrengsteBereik != null)
            {
                // An offered X range must accept the demanded effective X (Waarde, else
                // DefaultWaarde); without a range the effective values must be equal by
                // object.Equals, so a boxed int 20 and a boxed double 20.0 do not match.
                if (this.X.StrengsteBereik.VoldoetWaarde(pasvorm.X.Waarde != null ? pasvorm.X.Waarde : pasvorm.X.DefaultWaarde, pasvorm.X.WaardeType) == false)
                {
                    return false;
                }
            }
            else if (object.Equals(this.X.Waarde != null ? this.X.Waarde : this.X.DefaultWaarde, pasvorm.X.Waarde != null ? pasvorm.X.Waarde : pasvorm.X.DefaultWaarde) == false)
            {
                return false;
            }

            // oordeel over y
            if (this.Y.StrengsteBereik != null)
            {
                // Y is judged like X, against the demanded shape's effective Y and value type.
                if (this.Y.StrengsteBereik.VoldoetWaarde(pasvorm.Y.Waarde != null ? pasvorm.Y.Waarde : pasvorm.Y.DefaultWaarde, pasvorm.Y.WaardeType) == false)
                {
                    return false;
                }
            }
            else if (object.Equals(this.Y.Waarde != null ? this.Y.Waarde : this.Y.DefaultWaarde, pasvorm.Y.Waarde != null ? pasvorm.Y.Waarde : pasvorm.Y.DefaultWaarde) == false)
            {
                return false;
            }

            // Every check passed; the out flags keep whatever the side checks set.
            return true;
        }

        /// <summary>
        /// Geeft de omschrijving van deze pasvorm
        /// </summary>
        public override string ToString()
        {
            // Same text as the debugger view.
            return this.DebuggerDisplay;
        }

        #endregion

        /// <summary>
        /// Haalt de hoekverschil uit het profiel
        /// </summary>
        private double GeefHoekVerschil(double hoek, double y)
        {
            // Offset over a run y at the given angle, with the angle in radians as Math.Tan
            // expects: y 20 at π/4 gives 20 · 1 = 20.
            return (y * Math.Tan(hoek));
        }

        #region interfacemembers
        /// <summary>
        /// Zet de waarden van deze klasse om in XML
        /// </summary>
        internal void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // Writes one element named after the class under the given node, holding enum indexes,
            // the Guid links, the resolved name, X and Y, the instance, the moved origin and a
            // parent reference; XmlRead expects this element as the first child of the node it is
            // given.
            System.Xml.XmlElement KlasseNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(KlasseNode, mKlasseVersie);

            DhXml.XmlWriteAttribute(KlasseNode, "Pasvorm", Pasvorm.Index());

            // The resolved Type is written, so a shape whose type came from its item gets an
            // explicit mType after reading back.
            DhXml.XmlWriteAttribute(KlasseNode, "Type", Type.Index());

            DhXml.XmlWriteAttribute(KlasseNode, "Soort", Soort.Index());

            DhXml.XmlWriteAttribute(KlasseNode, "NaamId", mIdNaam);
            DhXml.XmlWriteAttribute(KlasseNode, "TypeId", mIdType);
            DhXml.XmlWriteAttribute(KlasseNode, "xId", mIdX);
            DhXml.XmlWriteAttribute(KlasseNode, "yId", mIdY);
            DhXml.XmlWriteAttribute(KlasseNode, "GlaszettingId", mIdGlaszetting);
            DhXml.XmlWriteAttribute(KlasseNode, "VariantId", this.mIdVariant);
            DhXml.XmlWriteAttribute(KlasseNode, "ZelfstandigId", this.mIdZelfstandig);
            // Resolved name, X and Y are stored so XmlRead can fill mTempNaam, mTempX and mTempY,
            // the fallbacks used when the items cannot be found.
            DhXml.XmlWriteAttribute(KlasseNode, "Naam", this.Naam);
            DhXml.XmlWriteAttribute(KlasseNode, "X", this.Xgewenst);
            DhXml.XmlWriteAttribute(KlasseNode, "Y", this.Ygewenst);

            // The instance is written only when one resolves, through the parent or the shape's
            // own.
            if (Instantie != null)
            {
                FrameXml.XmlWriteInstantie(KlasseNode, Instantie);
            }

            FrameXml.XmlWrite(KlasseNode, this.mVerplaatsteOorsprong, "Oorsprong");

            if (this.mParent != null)
            {
                // Only a reference string for the parent is stored; on reading, the caller
                // supplies the parent object to the constructor.
                DhXml.XmlWriteAttribute(KlasseNode, "Parent", mParent.BronInstantie.BronVerwijzing);
            }
        }

        /// <summary>
        /// Haalt de waarden van deze class uit XML
        /// </summary>
        internal void XmlRead(System.Xml.XmlNode ParentNode)
        {
            // Reads the first child of the given node as the class element, then checks its
            // version against mKlasseVersie.
            System.Xml.XmlNode KlasseNode = ParentNode.FirstChild;
            Int32 iVersie = DhXml.XmlReadVersion(KlasseNode, mKlasseVersie, mKlasseNaam);

            // The indexes written by XmlWrite are read back as ints and cast to the enums.
            mPasvorm = (DhKozijnPasvormEnum)DhXml.XmlReadInt(KlasseNode, "Pasvorm", mKlasseNaam);
            mType = (DhKozijnPasvormTypeEnum)DhXml.XmlReadInt(KlasseNode, "Type", mKlasseNaam);
            mSoort = (DhKozijnPasvormSoortEnum)DhXml.XmlReadInt(KlasseNode, "Soort", mKlasseNaam);
            mIdNaam = DhXml.XmlReadGuid(KlasseNode, "NaamId", mKlasseNaam);
            mIdType = DhXml.XmlReadGuid(KlasseNode, "TypeId", mKlasseNaam);
            mIdX = DhXml.XmlReadGuid(KlasseNode, "xId", mKlasseNaam);
            mIdY = DhXml.XmlReadGuid(KlasseNode, "yId", mKlasseNaam);
            mIdGlaszetting = DhXml.XmlReadGuid(KlasseNode, "GlaszettingId", mKlasseNaam);

            // The instance is read from the "Instantie" child node, and the moved origin from
            // "Oorsprong".
            System.Xml.XmlNode InstantieNode = KlasseNode.SelectSingleNode("Instantie");
            mInstantie = FrameXml.XmlReadInstantie(InstantieNode);
            mVerplaatsteOorsprong = FrameXml.XmlReadPunt(KlasseNode, "Oorsprong");
            // Data from versions before 2 has no variant and keeps Guid.Empty, so Variant returns
            // an empty string.
            if (iVersie >= 2)
            {
                var idVariant = DhXml.XmlReadGuid(KlasseNode, "VariantId", mKlasseNaam);
                mIdVariant = idVariant;
            }
            // Data from versions before 3 keeps an empty id for the independent angle.
            if (iVersie >= 3)
            {
                var idZelfstandig = DhXml.XmlReadGuid(KlasseNode, "ZelfstandigId", mKlasseNaam);
                mIdZelfstandig = idZelfstandig;
            }
            // Data from versions before 4 keeps an empty temp name and 0 for the temp X and Y
            // fallbacks.
            if (iVersie >= 4)
            {
                mTempNaam = DhXml.XmlReadString(KlasseNode, "Naam", mKlasseNaam);
                mTempX = DhXml.XmlReadDouble(KlasseNode, "X", mKlasseNaam);
                mTempY = DhXml.XmlReadDouble(KlasseNode, "Y", mKlasseNaam);
            }
        }

        #endregion
    }
}

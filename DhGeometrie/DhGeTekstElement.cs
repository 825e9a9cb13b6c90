/*
 * Lays out multi-line text on a flat base plane, with horizontal and vertical alignment, a text
 * style and an optional annotation polyline, and implements the element operations of the base
 * class for it. The text is split into lines and each line is measured with GDI+ per scale into an
 * outline, a corner box and a total box. BepaalBounds builds these lazily and ClearCurrency drops
 * them whenever a property that changes the layout is set. Geometry operations (transform,
 * project, cut off, parametrise) change the plane and annotation line and then depend on that
 * cache being rebuilt. OverschrijfSpecialeTeksten replaces brace-delimited $ and % codes in a text
 * with values from a model placement, using ParseMetNesting to split the text and ParseCodeRegel
 * to split each code. Write and Read store the fields in a fixed order after a version number, and
 * Read also accepts versions 1 to 5.
 */
using LorsaLin;
using IDhGeometrie;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;


namespace DhGeometrie
{
    /// <summary>
    /// The fixed Guid together with ClassInterfaceType.None exposes the class to COM only through
    /// the interfaces it implements, such as IDhGeTekstElement, and not through a generated class
    /// interface.
    /// </summary>
    [Guid("EB3A41F3-4CA5-4011-BDF8-731BF0D58716")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeTekstElement : DhGeElement, IDhGeTekstElement
    {
        #region Declaraties

	    /// <summary>
	    /// Raw text, possibly holding CRLF or LF line breaks and brace-delimited codes;
	    /// BepaalRegels splits it into the lines that are measured and drawn.
	    /// </summary>
	    private string mTekst;
	    /// <summary>
	    /// Plane the text lies in: its origin is the anchor point that the alignments are measured
	    /// from, its X axis is the reading direction, and its normal is used by Projecteer and
	    /// Parametriseer.
	    /// </summary>
	    private DhGeBasisVlakPlat mBasisVlak;

	    /// <summary>
	    /// Both alignments select the offsets applied in BepaalRegelRechthoek; the setters restrict
	    /// them to the range from the first to the last named value.
	    /// </summary>
	    private DhGeHorizontaleUitlijning mHorizontaleUitlijning;
	    private DhGeVerticaleUitlijning mVerticaleUitlijning;
	    private bool mAltijdHorizontaal;

	    /// <summary>
	    /// Supplies the font used for measuring, the text height per scale, the line spacing factor
	    /// and an extra vertical offset.
	    /// </summary>
	    private DhGeTekstStijl mTekstStijl;
	
	    /// <summary>
	    /// Optional polyline; null means none. When present it is added to the total box, tested in
	    /// OverlaptBox and transformed and projected together with the text.
	    /// </summary>
	    private DhGePolylijn mAnnotatieLijn;
	    /// <summary>
	    /// Style of the annotation line; it is stored, compared and shown, but it does not enter
	    /// the bounds computed here.
	    /// </summary>
	    private DhGeLijnStijl mAnnotatieLijnStijl;

        /// <summary>
        /// Cache of the split lines, null until BepaalRegels runs and again after each
        /// ClearCurrency.
        /// </summary>
        private string[] mRegels;
        /// <summary>
        /// Total box per scale index, each slot filled on demand by BepaalBounds; the array is null
        /// after ClearCurrency.
        /// </summary>
        private DhGeBoundingBox[] mBoundingBoxen;
        /// <summary>
        /// Per scale, a list holding one outline per text line; the list stays empty in Markering
        /// display state.
        /// </summary>
        private DhGeOppervlakken[] mRegelOppervlakken;
        /// <summary>
        /// Per scale, one corner box per text line in the coordinates of that line's own plane;
        /// entries stay null in Markering display state.
        /// </summary>
        private DhGeBoundingBox[][] mRegelRechthoeken;

        #endregion

        #region Constructors

        /// <summary>
        /// Empty text on a default plane, aligned top-left, with no annotation line.
        /// </summary>
        public DhGeTekstElement()
        {
            mTekst = "";
            mBasisVlak = new DhGeBasisVlakPlat();
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            mAltijdHorizontaal = false;
            mTekstStijl = new DhGeTekstStijl();
            mAnnotatieLijn = null;
            mAnnotatieLijnStijl = new DhGeLijnStijl();

            // Leaves every cache null so that the first query measures the text.
            ClearCurrency();
        }

        /// <summary>
        /// Deep copy: the plane, text style, annotation line and its style are duplicated, so
        /// changing the copy leaves the source untouched.
        /// </summary>
        public DhGeTekstElement( DhGeTekstElement Object )
            :
            base(Object)
        {
            // The alignments and the flag are value types and are copied directly below.
            mTekst = string.Copy(Object.mTekst);
            mBasisVlak = (DhGeBasisVlakPlat)Object.mBasisVlak.Copy();

            mHorizontaleUitlijning = Object.mHorizontaleUitlijning;
            mVerticaleUitlijning = Object.mVerticaleUitlijning;
            mAltijdHorizontaal = Object.mAltijdHorizontaal;

            mTekstStijl = (DhGeTekstStijl)Object.mTekstStijl.Copy();

            mAnnotatieLijnStijl = new DhGeLijnStijl(Object.mAnnotatieLijnStijl);

            // A null annotation line stays null; otherwise the polyline is copied with its own
            // Copy.
            if ( Object.mAnnotatieLijn == null )
                mAnnotatieLijn = null;
            else
                mAnnotatieLijn = (DhGePolylijn)Object.mAnnotatieLijn.Copy();

            ClearCurrency();
        }

        /// <summary>
        /// Places the text on a default plane; only the text itself is given.
        /// </summary>
        public DhGeTekstElement( string Tekst )
        {
            mTekst = Tekst;
            mBasisVlak = new DhGeBasisVlakPlat();
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            mAltijdHorizontaal = false;
            mTekstStijl = new DhGeTekstStijl();

            mAnnotatieLijnStijl = new DhGeLijnStijl();
            mAnnotatieLijn = null;

            ClearCurrency();
        }

        /// <summary>
        /// The plane takes the world X and Y axes at the given point, so the text reads along +X
        /// with its normal along the world Z direction of those axes.
        /// </summary>
        public DhGeTekstElement( string Tekst, DhGePunt Punt )
        {
            mTekst = Tekst;
            mBasisVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), Punt);
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            mAltijdHorizontaal = false;
            mTekstStijl = new DhGeTekstStijl();

            mAnnotatieLijn = null;

            mAnnotatieLijnStijl = new DhGeLijnStijl();

            ClearCurrency();
        }

        /// <summary>
        /// Keeps the caller's plane object itself, not a copy, so the element and the caller share
        /// it.
        /// </summary>
        public DhGeTekstElement( string Tekst, DhGeBasisVlakPlat Basis )
        {
            mTekst = Tekst;
            mBasisVlak = Basis;
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            mTekstStijl = new DhGeTekstStijl();
            mAltijdHorizontaal = false;

            mAnnotatieLijn = null;
            mAnnotatieLijnStijl = new DhGeLijnStijl();

            ClearCurrency();
        }

        /// <summary>
        /// The Y axis is the cross product Normaal × Richting; for Richting along X and Normaal
        /// along Z this gives Z × X = Y, an ordinary right-handed plane.
        /// </summary>
        public DhGeTekstElement( string Tekst, DhGePunt Punt, DhGeRichting Richting, DhGeRichting Normaal )
        {
            mTekst = Tekst;
            // Richting becomes the X axis (reading direction) and the computed vector the Y axis
            // (upward direction of the text).
            mBasisVlak = new DhGeBasisVlakPlat(Richting, Normaal.UitProduct(Richting), Punt);
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven;
            mAltijdHorizontaal = false;
            mTekstStijl = new DhGeTekstStijl();

            mAnnotatieLijn = null;

            mAnnotatieLijnStijl = new DhGeLijnStijl();

            ClearCurrency();
        }

        /// <summary>
        /// Passes the scale set to the base class and otherwise uses the same defaults as the
        /// parameterless constructor.
        /// </summary>
        public DhGeTekstElement(DhGeSchaalSet ISchaalSet)
            :
            base(ISchaalSet)
        {
            mTekst = ""; 
            mBasisVlak = new DhGeBasisVlakPlat(); 
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links; 
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven; 
            mTekstStijl = new DhGeTekstStijl(); 
            mAltijdHorizontaal = false;
            mAnnotatieLijn = null; 
            mAnnotatieLijnStijl = new DhGeLijnStijl();
            ClearCurrency();
        }

        /// <summary>
        /// Used by both Parametriseer overloads, which then overwrite the text fields with values
        /// of the source element.
        /// </summary>
        public DhGeTekstElement( DhGeElement Element, DhGeAfbeeldInfo AfbInfo )
            :
            base(Element, AfbInfo)
        {
            mTekst = ""; 
            mBasisVlak = new DhGeBasisVlakPlat(); 
            mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Links; 
            mVerticaleUitlijning = DhGeVerticaleUitlijning.Boven; 
            mAltijdHorizontaal = false;
            mTekstStijl = new DhGeTekstStijl(); 
            mAnnotatieLijn = null; mAnnotatieLijnStijl = new DhGeLijnStijl();
            ClearCurrency();
        }
        #endregion

        #region Property procedures

        /// <summary>
        /// Also the prefix of BoomViewerNaam.
        /// </summary>
        public override string TypeNaam { get { return "Tekst element"; } }


        public string Tekst
        {
            get { return mTekst; }
            // Each layout-affecting setter clears the cache; the lines and bounds are recomputed
            // on the next query.
            set { mTekst = value; ClearCurrency(); }
        }


        public DhGeBasisVlakPlat BasisVlak
        {
            get { return mBasisVlak; }
            set { mBasisVlak = value; ClearCurrency(); }
        }


        /// <summary>
        /// Changes the origin of the existing plane object in place, so a plane that is shared with
        /// a caller moves as well.
        /// </summary>
        public DhGePunt Lokatie
        {
            get { return mBasisVlak.Oorsprong; }
            set { mBasisVlak.Oorsprong = value; ClearCurrency(); }
        }


        /// <summary>
        /// Like Lokatie, this writes the X axis of the existing plane object and then clears the
        /// cache.
        /// </summary>
        public DhGeRichting Richting
        {
            get { return mBasisVlak.XAs; }
            set { mBasisVlak.XAs = value; ClearCurrency(); }
        }


        public DhGeHorizontaleUitlijning HorizontaleUitlijning
        {
            get { return mHorizontaleUitlijning; }
            set 
            {
                // The check relies on the enum values from Links to Rechts being consecutive; any
                // integer outside that range is refused.
                if (value < DhGeHorizontaleUitlijning.Links || value > DhGeHorizontaleUitlijning.Rechts)
                    throw new DhException("Ongeldige horizontale uitlijning");
                mHorizontaleUitlijning = value; ClearCurrency();
            }
        }


        public DhGeVerticaleUitlijning VerticaleUitlijning
        {
            get { return mVerticaleUitlijning; }
            set 
            {
                // Same range check for Op to Onder; BepaalRegelRechthoek handles every value in
                // this range.
                if (value < DhGeVerticaleUitlijning.Op || value > DhGeVerticaleUitlijning.Onder)
                    throw new DhException("Ongeldige verticale uitlijning");
                mVerticaleUitlijning = value; 
                ClearCurrency();
            }
        }

        public bool AltijdHorizontaal
        {
            get { return mAltijdHorizontaal; }
            // Clears the cache, because the flag changes the layout in BepaalRegelRechthoek.
            set { mAltijdHorizontaal = value; ClearCurrency(); }
        }


        public DhGeTekstStijl TekstStijl
        {
            get { return mTekstStijl; }
            set { mTekstStijl = value; ClearCurrency(); }
        }


        /// <summary>
        /// At least 1, because splitting an empty string yields one empty line.
        /// </summary>
        public int AantalTekstDelen
        {
            get { return BepaalRegels().Length; }
        }


        public DhGePolylijn AnnotatieLijn
        {
            get { return mAnnotatieLijn; }
            // Setting null removes the annotation line from the bounds and from the overlap test.
            set { mAnnotatieLijn = value; ClearCurrency(); }
        }


        public DhGeLijnStijl AnnotatieLijnStijl
        {
            get { return mAnnotatieLijnStijl; }
            // Does not clear the cache, because the line style does not enter any box computed
            // here.
            set { mAnnotatieLijnStijl = value; }
        }

        public override DhGeBoundingBox BoundingBox
        {
            // Uses scale index 0.
            get { return GeefBoundingBox(0); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a deep copy made by the copy constructor.
        /// </summary>
        public override object Copy()
        {
            DhGeTekstElement Object = new DhGeTekstElement(this);
            return Object;
        }


        /// <summary>
        /// Compares field by field. Each difference is passed to DoVerschilGevondenFunctie, and the
        /// method stops with false only when that function returns false, so it can go on
        /// collecting differences in Verschillen. When no comparison stops it, the base comparison
        /// decides the result.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different element type counts as a difference before any field is read.
            if (GeometrieObject as DhGeTekstElement == null)
                return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);

            DhGeTekstElement Object = GeometrieObject as DhGeTekstElement;

            // Text is compared with ordinal string equality, so case and line breaks count.
            if ((mTekst != Object.mTekst) &&
                !DoVerschilGevondenFunctie( new DhResultaat("Tekst", this), Verschillen))
                return false;

            if ((!mBasisVlak.GeometrieEquals(Object.mBasisVlak, Verschillen)) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Basisvlak", this), Verschillen))
                return false;

            if ((mHorizontaleUitlijning != Object.mHorizontaleUitlijning) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Horizontale uitlijning", this), Verschillen))
                return false;

            if ((mVerticaleUitlijning != Object.mVerticaleUitlijning) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Verticale uitlijning", this), Verschillen))
                return false;

            if ((mAltijdHorizontaal != Object.mAltijdHorizontaal) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Altijd horizontaal", this), Verschillen))
                return false;

            if ((!mTekstStijl.GeometrieEquals(Object.mTekstStijl, Verschillen)) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Tekststijl", this), Verschillen))
                return false;

            // With at least one side null, two null lines are equal and one null line differs;
            // only when both exist are their geometries compared.
            if ( mAnnotatieLijn == null || Object.mAnnotatieLijn == null )
            {
                if ((mAnnotatieLijn != Object.mAnnotatieLijn) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Annotatielijn", this), Verschillen))
                    return false;
            }
            else
            {
                if ((!mAnnotatieLijn.GeometrieEquals(Object.mAnnotatieLijn, Verschillen)) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Annotatielijn", this), Verschillen))
                    return false;
            }

            if ((!mAnnotatieLijnStijl.GeometrieEquals(Object.mAnnotatieLijnStijl, Verschillen)) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Annotatielijnstijl", this), Verschillen))
                return false;

            // Base fields are checked last, after all text-specific fields.
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        /// <summary>
        /// Writes a version number and then the fields in the fixed order that Read expects; new
        /// fields belong after the existing ones together with a higher version.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            // Read accepts only 1 to 6, so raising this number requires a matching branch in Read.
            int Versie = 6;
            Bestand.Write(Versie);
            Bestand.Write(mTekst);
            mBasisVlak.Write(Bestand);

            int intVal = (int)mHorizontaleUitlijning;
            Bestand.Write(intVal);

            intVal = (int)mVerticaleUitlijning;
            Bestand.Write(intVal);

            Bestand.Write(mAltijdHorizontaal);

            mTekstStijl.Write(Bestand);

            // A presence flag precedes the annotation line so that Read can tell a null line from
            // a stored one.
            bool BoolVal = (mAnnotatieLijn != null);
            Bestand.Write(BoolVal);
            if (BoolVal)
            {
                mAnnotatieLijn.Write(Bestand);
            }

            mAnnotatieLijnStijl.Write(Bestand);

            // Base data follows the text fields in the stream.
            base.Write(Bestand);
        }

        /// <summary>
        /// Reads the layout of Write for version 6 and the older layouts of versions 1 to 5,
        /// filling in defaults for fields those versions lack. The read order has to match the
        /// write order exactly, or every later field is read from the wrong position.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Any version outside 1 to 6 stops reading before a field is touched.
            if (Versie < 1 || Versie > 6)
                throw new DhException("Versienummer bij lezen van DhGeTekstElement onjuist");

            if (Versie >= 1)
            {
                mTekst = Bestand.ReadString();
                // Reads into the existing plane object rather than creating a new one.
                mBasisVlak.Read(Bestand);

                int intVal = Bestand.ReadInt32();
                // The stored integers are cast straight to the enums, without the range check of
                // the property setters.
                mHorizontaleUitlijning = (DhGeHorizontaleUitlijning)intVal;
                intVal = Bestand.ReadInt32();
                mVerticaleUitlijning = (DhGeVerticaleUitlijning)intVal;
            }

            // Versions before 4 have no stored flag, so it becomes false.
            if (Versie >= 4)
                mAltijdHorizontaal = Bestand.ReadBoolean();
            else
                mAltijdHorizontaal = false;

            if (Versie >= 1)
                mTekstStijl.Read(Bestand);

            // From version 2 a flag tells whether a line follows; version 1 always holds a line
            // and has no flag, which the else branch reads.
            if (Versie >= 2)
            {
                bool BoolVal = Bestand.ReadBoolean();
                if (BoolVal)
                {
                    mAnnotatieLijn = new DhGePolylijn();
                    mAnnotatieLijn.Read(Bestand);
                }
                else
                    mAnnotatieLijn = null;
            }
            else
            {
                mAnnotatieLijn = new DhGePolylijn();
                mAnnotatieLijn.Read(Bestand);
            }

            // Only version 2 lacks the annotation line style, so it gets a new default style;
            // versions 1 and 3 to 6 read it.
            if (Versie == 2)
                mAnnotatieLijnStijl = new DhGeLijnStijl();
            else
                mAnnotatieLijnStijl.Read(Bestand);

            // Versions 3 to 5 store the display info here, before the base data.
            if (Versie >= 3 && Versie <= 5)
                AfbeeldInfo.Read(Bestand);

            base.Read(Bestand);
            // Versions before 3 store no display info of their own, so after the base data it is
            // taken from DhGeReadHelp.LaatsteAfbeeldInfo.
            if (Versie < 3)
                AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
        }

        /// <summary>
        /// Writes every field to the console, nested objects through their own Dump, followed by
        /// the base fields.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeTekstElement");
            Console.Write("Tekst: ");
            Console.WriteLine(mTekst);
            Console.Write("Basis vlak: ");
            mBasisVlak.Dump();
            Console.Write("Horizontale uitlijning: ");
            Console.WriteLine(mHorizontaleUitlijning.ToString());
            Console.Write("Verticale uitlijning: ");
            Console.WriteLine(mVerticaleUitlijning.ToString());
            Console.Write("Altijd horizontaal: ");
            Console.WriteLine(mAltijdHorizontaal);
            Console.Write("Tekst stijl: ");
            mTekstStijl.Dump();

            Console.Write("Annotatie lijn: ");
            if (mAnnotatieLijn == null)
                Console.WriteLine("Geen");
            else
                mAnnotatieLijn.Dump();
            Console.Write("Annotatie lijnstijl: ");
            mAnnotatieLijnStijl.Dump();

            base.Dump();
        }

        //*****************************************************

        public override void ClearCurrency()
        {
            // Drops all four caches, so the next call to BepaalRegels or BepaalBounds rebuilds
            // them from the current fields.
            mRegels = null;
            mBoundingBoxen = null;
            mRegelOppervlakken = null;
            mRegelRechthoeken = null;

            // The base class clears its own cached state too.
            base.ClearCurrency();
        }


        /// <summary>
        /// Shows the type name followed by the raw text, codes included.
        /// </summary>
        public override string BoomViewerNaam
        {
            get { return TypeNaam + ": " + mTekst; }
        }


        /// <summary>
        /// Builds one labelled line per field, using each nested object's BoomViewerInfo, and
        /// appends the base info.
        /// </summary>
        public override string BoomViewerInfo
        {
            get 
            {
                StringBuilder Builder = new StringBuilder();

                Builder.Append("Tekst: ");
                Builder.Append(mTekst);
                Builder.AppendLine();

                Builder.Append("Basisvlak: ");
                Builder.Append(mBasisVlak.BoomViewerInfo);
                Builder.AppendLine();

                Builder.Append("Horizontale uitlijning: ");
                Builder.Append(mHorizontaleUitlijning);
                Builder.AppendLine();

                Builder.Append("Verticale uitlijning: ");
                Builder.Append(mVerticaleUitlijning);
                Builder.AppendLine();

                Builder.Append("Altijd horizontaal: ");
                Builder.Append(mAltijdHorizontaal);
                Builder.AppendLine();

                Builder.Append("Tekst stijl: ");
                Builder.Append(mTekstStijl.BoomViewerInfo);
                Builder.AppendLine();

                Builder.Append("Annotatielijn: ");
                if (mAnnotatieLijn == null)
                    Builder.Append("geen");
                else
                    Builder.Append(mAnnotatieLijn.BoomViewerInfo);
                Builder.AppendLine();

                Builder.Append("Annotatielijn stijl: ");
                Builder.Append(mAnnotatieLijnStijl.BoomViewerInfo);
                Builder.AppendLine();

                Builder.Append(base.BoomViewerInfo);

                return Builder.ToString();
            }
        }


        /// <summary>
        /// Transforms the plane and, if present, the annotation line, then clears the cache,
        /// because the boxes depend on the plane.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            double SchaalX = 1.0;
            double SchaalY = 1.0;

            mBasisVlak.Transformeer(Trans, ref SchaalX, ref SchaalY);
            if (mAnnotatieLijn != null)
            {
                mAnnotatieLijn.Transformeer(Trans);
            }

            ClearCurrency();
        }


        /// <summary>
        /// Works on a copy moved into the plane's local coordinates. The whole text is treated as
        /// cut off when its scale-0 box lies on or below the plane, that is when its largest local
        /// Z is below the point tolerance. This element itself is not changed.
        /// </summary>
        public override DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
        {
            DhGeElementen Afval = new DhGeElementen();
            // Transforming the copy keeps this element and its cache in place.
            DhGeTekstElement TrackObj = (DhGeTekstElement)this.Copy();

            TrackObj.Transformeer(Vlak.NaarLokaal);

            DhGeBoundingBox Box = TrackObj.BoundingBox;

            // For example, a box with ZMax −5 after the transform yields one copy of the original
            // text; a box with ZMax 0.5 yields an empty list.
            if (Box.ZMax < DhGePunt.PuntTolerantie)
                Afval.Add((DhGeTekstElement)this.Copy());

            return Afval;
        }


        /// <summary>
        /// Projects the anchor and the reading direction onto the plane and builds a new plane
        /// there, keeping text, style and alignment.
        /// </summary>
        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            DhGeElementen Result = new DhGeElementen();

            // Text standing perpendicular to the target plane would project onto a line, so
            // nothing is returned.
            if (DhGeRichting.IsLoodrecht(this.mBasisVlak.Normaal, Vlak.Normaal))
                return Result;

            DhGeTekstElement ProjTekst = (DhGeTekstElement)Copy();
            DhGePunt Oorsprong = Vlak.Projecteer(ProjTekst.mBasisVlak.Oorsprong);
            // The new X axis runs from the projected origin to the projected tip of origin plus X
            // axis.
            DhGeRichting XAs = new DhGeRichting(Oorsprong,
                Vlak.Projecteer(ProjTekst.mBasisVlak.Oorsprong + (DhGePunt)ProjTekst.mBasisVlak.XAs));
            // The Y axis is the target normal crossed with the new X axis, so the projected text
            // lies in the target plane with its normal.
            DhGeRichting YAs = DhGeRichting.UitProduct(Vlak.Normaal, XAs);
            ProjTekst.mBasisVlak = new DhGeBasisVlakPlat(XAs, YAs, Oorsprong);

            // A negative dot product means the two planes face opposite ways; Links and Rechts are
            // then swapped, while Midden is kept.
            if (DhGeRichting.InProduct(this.mBasisVlak.Normaal, (DhGePunt)Vlak.Normaal) < 0.0)
            {
                switch (ProjTekst.HorizontaleUitlijning)
                {
                    case DhGeHorizontaleUitlijning.Links:
                        ProjTekst.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Rechts;
                        break;
                    case DhGeHorizontaleUitlijning.Rechts:
                        ProjTekst.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
                        break;
                }
            }

            // The projected annotation line is kept only when it still has points; an empty result
            // becomes null.
            DhGePolylijn ProjLijn = null;
            if (ProjTekst.AnnotatieLijn != null)
                ProjLijn = ProjTekst.AnnotatieLijn.Projecteer(Vlak);
            if (ProjLijn != null && ProjLijn.Count == 0)
                ProjLijn = null;
            ProjTekst.AnnotatieLijn = ProjLijn;

            Result.Add(ProjTekst);

            return Result;
        }

        #endregion

        #region Element-element methoden

        /// <summary>
        /// Text is never cut by 0D, 1D, 2D, measurement or text elements; those overloads return
        /// without any change.
        /// </summary>
        public override void SnijEnSplits(DhGe0DElement AnderElement)
        {
            //do nothing
        }


        public override void SnijEnSplits(DhGe1DElement AnderElement)
        {
            //do nothing
        }


        public override void SnijEnSplits(DhGe2DElement AnderElement)
        {
            //do nothing
        }


        /// <summary>
        /// Throws for every 3D element.
        /// </summary>
        public override void SnijEnSplits(DhGe3DElement AnderElement)
        {
            throw new DhException("Nog niet geïmplementeerd");
        }


        public override void SnijEnSplits(DhGeMaatElement AnderElement)
        {
            //do nothing
        }


        public override void SnijEnSplits(DhGeTekstElement AnderElement)
        {
            //do nothing
        }


        /// <summary>
        /// Returns a list holding this same instance, not a copy; the subtraction leaves the text
        /// as it is.
        /// </summary>
        public override DhGeElementen GeefVerschil(DhGe0DElement AfTeTrekken)
        {
            return new DhGeElementen(this);
        }


        public override DhGeElementen GeefVerschil(DhGe1DElement AfTeTrekken)
        {
            return new DhGeElementen(this);
        }


        public override DhGeElementen GeefVerschil(DhGe2DElement AfTeTrekken)
        {
            // Removes the text completely when its anchor lies on the subtracted area, and
            // otherwise keeps it whole.
            if (AfTeTrekken.Oppervlak.PuntOp(mBasisVlak.Oorsprong))
                return new DhGeElementen();
            else
                return new DhGeElementen(this);
        }


        public override DhGeElementen GeefVerschil(DhGe3DElement AfTeTrekken)
        {
            throw new DhException("Nog niet geïmplementeerd");
        }


        public override DhGeElementen GeefVerschil(DhGeMaatElement AfTeTrekken)
        {
            return new DhGeElementen(this);
        }


        public override DhGeElementen GeefVerschil(DhGeTekstElement AfTeTrekken)
        {
            return new DhGeElementen(this);
        }

        #endregion

        #region Display methoden

        /// <summary>
        /// Checks the scale index against DhGeSchaalSet.MaxAantal, makes sure the bounds for that
        /// scale exist, and returns a copy of the cached box.
        /// </summary>
        public override DhGeBoundingBox GeefBoundingBox(int Schaal)
        {
            if ( Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal )
                throw new DhException("Schaal buiten bereik");

            BepaalBounds(Schaal);
            // Copying keeps callers from changing the cached box.
            return new DhGeBoundingBox(mBoundingBoxen[Schaal]);
        }

        public override bool OverlaptBox(DhGeBoundingBox Box)
        {
            return OverlaptBox(Box, 0);
        }

        /// <summary>
        /// Tests from coarse to fine: the total box first, then the annotation line, then each line
        /// outline.
        /// </summary>
        public override bool OverlaptBox(DhGeBoundingBox Box, int Schaal)
        {
            if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
                throw new DhException("Schaal buiten bereik");

            BepaalBounds(Schaal);

            // Most boxes that miss the text are rejected here without testing any outline.
            if (!mBoundingBoxen[Schaal].Overlapt(Box))
                return false;

            //test overlap lijnstuk
            if (mAnnotatieLijn != null && mAnnotatieLijn.OverlaptBox(Box))
                return true;

            //per deel testen
            for (int i = 0; i < mRegelOppervlakken[Schaal].Count; i++)
            {
                // In Markering display state the outline list is empty, so only the total box and
                // the annotation line can report an overlap.
                if (mRegelOppervlakken[Schaal][i].OverlaptBox(Box))
                    return true;
            }

            return false;
        }

        #endregion

        #region Parametrisatie methoden

        /// <summary>
        /// Builds a new element with the same text settings. Its annotation line is parametrised by
        /// the motor, and its plane is parametrised with an extra box around the origin and the
        /// annotation line. The origin is then replaced by the stretched original origin.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            // Fields are assigned directly below, so the new element's cache is simply left empty
            // from its constructor.
            DhGeTekstElement Uitvoer = new DhGeTekstElement(this, AfbeeldInfo);
            Uitvoer.mTekst = string.Copy(this.mTekst);
            Uitvoer.mHorizontaleUitlijning = this.mHorizontaleUitlijning;
            Uitvoer.mVerticaleUitlijning = this.mVerticaleUitlijning;
            Uitvoer.mAltijdHorizontaal = this.mAltijdHorizontaal;
            Uitvoer.mTekstStijl = (DhGeTekstStijl)this.mTekstStijl.Copy();
            if (mAnnotatieLijn != null)
                Uitvoer.mAnnotatieLijn = this.mAnnotatieLijn.Parametriseer(Motor);

            // The box starts as the local origin point; for example, an annotation line running
            // from local (0,0) to (40,−10) widens it to that range.
            DhGeBoundingBox ExtraBox = new DhGeBoundingBox(new DhGePunt());
            if (mAnnotatieLijn != null)
            {
                // The line is moved into plane-local coordinates so that its box matches the
                // plane's own axes.
                DhGePolylijn PLokaal = mBasisVlak.TransformeerNaarLokaal(mAnnotatieLijn);
                ExtraBox.Verenig(PLokaal.BoundingBox);
            }
            Uitvoer.mBasisVlak = (DhGeBasisVlakPlat)mBasisVlak.Parametriseer(Motor, ExtraBox);
            // The anchor is stretched as a single point by the motor, overriding the origin
            // produced by the plane's own parametrisation.
            Uitvoer.mBasisVlak.Oorsprong = Motor.RekPunt(mBasisVlak.Oorsprong);

            // Only this overload also parametrises the height info, using the original origin and
            // normal.
            if ( Uitvoer.HoogteInfo != null )
                Uitvoer.HoogteInfo.Parametriseer(mBasisVlak.Oorsprong, mBasisVlak.Normaal, Motor);
            return Uitvoer;
        }


        /// <summary>
        /// Same steps for the other motor type, without the height info step.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGeTekstElement Uitvoer = new DhGeTekstElement(this, AfbeeldInfo);
            Uitvoer.mTekst = string.Copy(this.mTekst);
            Uitvoer.mHorizontaleUitlijning = this.mHorizontaleUitlijning;
            Uitvoer.mVerticaleUitlijning = this.mVerticaleUitlijning;
            Uitvoer.mAltijdHorizontaal = this.mAltijdHorizontaal;
            Uitvoer.mTekstStijl = (DhGeTekstStijl)this.mTekstStijl.Copy();
            if (mAnnotatieLijn != null)
                Uitvoer.mAnnotatieLijn = this.mAnnotatieLijn.Parametriseer(Motor);

            DhGeBoundingBox ExtraBox = new DhGeBoundingBox(new DhGePunt());
            if (mAnnotatieLijn != null)
            {
                DhGePolylijn PLokaal = mBasisVlak.TransformeerNaarLokaal(mAnnotatieLijn);
                ExtraBox.Verenig(PLokaal.BoundingBox);
            }
            // The cast uses as, so a plane result that is not flat gives null and the next line
            // fails on it.
            Uitvoer.mBasisVlak = mBasisVlak.Parametriseer(Motor, ExtraBox) as DhGeBasisVlakPlat;
            Uitvoer.mBasisVlak.Oorsprong = Motor.RekPunt(mBasisVlak.Oorsprong);
            return Uitvoer;
        }

        #endregion

        #region Specifieke methoden

        /// <summary>
        /// Splits once and caches the result until ClearCurrency. CRLF is listed first, so it
        /// counts as a single break: "a\r\nb\nc" gives three lines, and a trailing break adds an
        /// empty last line.
        /// </summary>
        public string[] BepaalRegels()
        {
            if (mRegels == null)
                mRegels = mTekst.Split(new string[2] { "\r\n", "\n" }, StringSplitOptions.None);

            return mRegels;
        }


        /// <summary>
        /// Returns null for an index outside the lines rather than throwing.
        /// </summary>
        public string GeefTekstDeel(int RegelNummer)
        {
            string[] Regels = BepaalRegels();
            if (RegelNummer < 0 || RegelNummer >= Regels.Length)
                return null;

            return Regels[RegelNummer];
        }


        /// <summary>
        /// Returns a copy of the outline of one line at one scale, or null when the line index is
        /// out of range or no outline was measured.
        /// </summary>
        public DhGeOppervlak GeefTekstDeelOmtrek(int RegelNummer, int Schaal)
        {
            if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
                throw new DhException("Schaal buiten bereik");

            if (RegelNummer < 0 || RegelNummer >= BepaalRegels().Length)
                return null;

            BepaalBounds(Schaal);
            // This check covers Markering display state, where the outline list is empty even
            // though the text has lines.
            if (RegelNummer >= mRegelOppervlakken[Schaal].Count)
                return null;
            return mRegelOppervlakken[Schaal][RegelNummer].Copy() as DhGeOppervlak;
        }


        /// <summary>
        /// Returns a copy of one line's corner box in that line's plane coordinates, or null when
        /// there is none.
        /// </summary>
        public DhGeBoundingBox GeefTekstDeelBox(int RegelNummer, int Schaal)
        {
            if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
                throw new DhException("Schaal buiten bereik");

            if (RegelNummer < 0 || RegelNummer >= BepaalRegels().Length)
                return null;

            BepaalBounds(Schaal);
            // In Markering display state the per-line slots exist but are null, so null is
            // returned.
            if (mRegelRechthoeken[Schaal][RegelNummer] == null)
                return null;
            return mRegelRechthoeken[Schaal][RegelNummer].Copy() as DhGeBoundingBox;
        }


        /// <summary>
        /// Uses the plane of the first line at scale 0, so any flip or forced horizontal direction
        /// from the layout is included. Without a measured outline, as in Markering display state,
        /// it falls back to the element's own X axis.
        /// </summary>
        public DhGeRichting GeefTekstRichting()
        {
            DhGeOppervlak Omtrek = GeefTekstDeelOmtrek(0, 0);
            if (Omtrek == null)
                return new DhGeRichting(mBasisVlak.XAs);
            DhGeBasisVlak basisVlak = Omtrek.BasisVlak;

            return new DhGeRichting( (basisVlak as DhGeBasisVlakPlat).XAs);
        }


        /// <summary>
        /// The base placement update runs first; the text is then rewritten with the placement
        /// values.
        /// </summary>
        public override void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing
                                                , IDhGeModelDefinitie ModelDefinitie
                                                , DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
        {
            base.OverschrijfPlaatsing(Plaatsing, ModelDefinitie, LaatsteNietSymboolPlaatsing);

            // Going through the Tekst setter also clears the cached lines and bounds.
            Tekst = OverschrijfSpecialeTeksten(Plaatsing, Tekst, false, LaatsteNietSymboolPlaatsing );
        }


        /// <summary>
        /// Adds the parameter names found in this text to the list, then lets the base class add
        /// its own.
        /// </summary>
        public override void ZoekTekstParameters(List<string> TekstParameters)
        {
            ZoekTekstParameters(this.mTekst, TekstParameters);
            base.ZoekTekstParameters(TekstParameters);
        }


        /// <summary>
        /// Returns the code whose parameter name matches, or an empty string.
        /// </summary>
        public string ZoekTekstParameter(string ParameterNaam)
        {
            return ZoekTekstParameter(this.mTekst, ParameterNaam);
        }


        /// <summary>
        /// Splits the text into top-level pieces and replaces each piece that starts with $ or % by
        /// its value, then joins all pieces again. Braces are not kept, and a piece with an unknown
        /// or unresolved code stays as its raw text without braces. For example "Lengte {%1:0:2} m"
        /// on a line-shaped placement whose polyline is 2500 long becomes "Lengte 2.50 m".
        /// </summary>
        public static string OverschrijfSpecialeTeksten(DhGeModelPlaatsing Plaatsing
                                                       , string SpecialeTekst
                                                       , bool DefaultFormat
                                                       , DhGeModelPlaatsing LaatsteNietSymboolPlaatsing )
        {
            // Values other than $ lookups on the placement itself are taken from the last
            // non-symbol placement when one is given, and otherwise from the placement itself.
            DhGeModelPlaatsing Container = LaatsteNietSymboolPlaatsing;
            if (Container == null)
                Container = Plaatsing;

            // No piece is ever empty, so reading its first character is safe.
            List<string> CodeStukken = ParseMetNesting(SpecialeTekst);
            for (int i = 0; i < CodeStukken.Count; i++)
            {
                // Plain text pieces that do not start with $ or % are copied unchanged.
                if (CodeStukken[i][0] == '%' || CodeStukken[i][0] == '$')
                {
                    String Code = "";
                    String Specificatie = "";
                    int Lengte = 0;
                    int AantalDecimalen = 0;
                    String Suffix = "";

                    ParseCodeRegel(CodeStukken[i], out Code, out Specificatie, out Lengte, out AantalDecimalen, out Suffix);

                    // Width and decimals come from the code; with DefaultFormat set, as in the
                    // nested %f call, "{0}" passes the full value on to the evaluator. A code
                    // ":8:2" gives "{0,8:f2}", and a code without a length gives "{0:f1}", since
                    // decimals default to 1.
                    String DefaultFormatString;
                    if (DefaultFormat)
                        DefaultFormatString = "{0}";
                    else if (Lengte == 0)
                        DefaultFormatString = "{0:f" + AantalDecimalen.ToString() + "}";
                    else
                        DefaultFormatString = "{0," + Lengte.ToString() + ":f" + AantalDecimalen.ToString() + "}";

                    // $ codes are looked up under the whole code, including the $, first in the
                    // placement's own text values and then in the container's; a null value counts
                    // as not found.
                    if (Code[0] == '$')
                    {
                        bool found = false;
                        if ( Plaatsing.TekstWaardes != null )
                        {
                            String TekstWaarde = Plaatsing.TekstWaardes[Code];
                            if (TekstWaarde != null)
                            {
                                CodeStukken[i] = TekstWaarde + Suffix;
                                found = true;
                            }
                        }
                        if ( !found && Container.TekstWaardes != null)
                        {
                            String TekstWaarde = Container.TekstWaardes[Code];
                            if (TekstWaarde != null)
                            {
                                CodeStukken[i] = TekstWaarde + Suffix;
                            }
                        }
                    }
                    else if (Code[0] == '%')
                    {
                        // Only the exact two-character codes listed here are handled; any other %
                        // code is left as raw text.
                        switch (Code)
                        {
                            case "%1":
                            case "%2":
                            case "%3":
                            case "%d":
                            case "%D":
                            case "%H":
                            case "%R":
                            case "%x":
                            case "%X":
                            case "%y":
                            case "%Y":
                            case "%Z":
                                {
                                    // Every numeric code reads its value through
                                    // GeefSpecialeTekstWaarden, which gives 0 when the placement
                                    // does not suit the code.
                                    double Waarde = GeefSpecialeTekstWaarden(Code, Container);
                                    CodeStukken[i] = string.Format(DefaultFormatString, Waarde) + Suffix;
                                    break;
                                }
                            // The build status is written with its enum name, followed by the
                            // suffix.
                            case "%A":
                                {
                                    CodeStukken[i] = Container.AfbeeldInfo.BouwStatus.ToString() + Suffix;
                                    break;
                                }
                            case "%C":
                                {
                                    CodeStukken[i] = Container.Code + Suffix;
                                    break;
                                }
                            case "%f":
                                {
                                    // The specification is first expanded with unformatted values,
                                    // then parsed and run as an expression. For example a
                                    // specification "{%H}*2" with height 3000 becomes "3*2", which
                                    // gives 6 before formatting. On any parse, execution or
                                    // conversion failure the piece keeps its raw code text.
                                    String FormString = OverschrijfSpecialeTeksten(Plaatsing, Specificatie, true, LaatsteNietSymboolPlaatsing);
                                    DhEval.DhEvaluatie Eval = new DhEval.DhEvaluatie();
                                    Eval.Parse(FormString);
                                    if (!Eval.Resultaat.Resultaat)
                                        break;
                                    object WaardeObj = Eval.Execute();
                                    if (!Eval.Resultaat.Resultaat)
                                        break;
                                    bool WaardeOk;
                                    double Waarde = DhWaarde.ObjectToDouble(WaardeObj, out WaardeOk);
                                    if (!WaardeOk)
                                        break;
                                    CodeStukken[i] = string.Format(DefaultFormatString, Waarde) + Suffix;
                                    break;
                                }
                            case "%L":
                                {
                                    CodeStukken[i] = Container.Laag.Naam + Suffix;
                                    break;
                                }
                            case "%M":
                                {
                                    // The piece is split on double quotes to find the texts chosen
                                    // by mirroring; no suffix is appended in this case.
                                    bool Gespiegeld = Container.PlaatsingIsGespiegeld;
                                    char[] Pattern = new char[1];
                                    Pattern[0] = ('\"');
                                    string[] Delen = CodeStukken[i].Split(Pattern);
                                    // Without quotes the piece becomes "M" for a mirrored
                                    // placement and empty otherwise.
                                    if (Delen.Length == 1)
                                    {
                                        if (Gespiegeld)
                                            CodeStukken[i] = "M";
                                        else
                                            CodeStukken[i] = "";
                                    }
                                    else if (Delen.Length == 3)
                                    {
                                        // With one quoted text, a prefix ending in "::" shows the
                                        // text only when not mirrored, and a prefix ending in a
                                        // single ":" shows it only when mirrored; otherwise the
                                        // piece is empty.
                                        CodeStukken[i] = "";
                                        if (Delen[0].EndsWith("::"))
                                        {
                                            if (!Gespiegeld)
                                                CodeStukken[i] = Delen[1];
                                        }
                                        else if (Delen[0].EndsWith(":") && Gespiegeld)
                                        {
                                            CodeStukken[i] = Delen[1];
                                        }
                                    }
                                    else if (Delen.Length == 5)
                                    {
                                        // With two quoted texts, the first is shown when mirrored
                                        // and the second when not.
                                        if (Gespiegeld)
                                            CodeStukken[i] = Delen[1];
                                        else
                                            CodeStukken[i] = Delen[3];
                                    }
                                    break;
                                }
                            case "%N":
                                {
                                    //niet ondersteund
                                    CodeStukken[i] = "%N";
                                    // The code is written back as literal "%N", and the suffix is
                                    // dropped.
                                    break;
                                }
							case "%Q":
                                {
                                    // Spec starts as whatever follows the two-character code and
                                    // receives the numeric code chosen below as a prefix.
                                    string Spec = Code.Substring(2);

                                    double Hoogte = 0;
                                    // A variable element height, or none, counts as height 0.
                                    if (Container.HoogteInfo != null && !Container.HoogteInfo.ElementHoogteVariabel)
                                        Hoogte=Container.HoogteInfo.ElementHoogte;

                                    // Height near zero, compared with HoekTolerantie, selects
                                    // length or area; a real height selects the vertical face area
                                    // or the volume. Placements that are neither line- nor
                                    // area-shaped fall back to the height itself.
                                    if ( Container is IDhGe2DLijnvormigePlaatsing )
                                    {
                                        if ( Math.Abs(Hoogte) < DhGeRichting.HoekTolerantie )
                                            Spec = "%1" + Spec;
                                        else
                                            Spec = "%2" + Spec;
                                    }
                                    else if ( Container is IDhGe2DVlakvormigePlaatsing )
                                    {
                                        if ( Math.Abs(Hoogte) < DhGeRichting.HoekTolerantie )
                                            Spec = "%2" + Spec;
                                        else
                                            Spec = "%3" + Spec;
                                    }
                                    else
                                        Spec = "%H" + Spec;
                                    
                                    // For example, an area-shaped placement with height 3000 and
                                    // area 2,000,000 maps to %3 and yields 3 × 2 = 6.
                                    double Waarde = GeefSpecialeTekstWaarden(Spec, Container);
                                    CodeStukken[i] = string.Format(DefaultFormatString, Waarde) + Suffix;
                                    break;
                                }
                            case "%T":
                                {
                                    CodeStukken[i] = Container.TypeNaam + Suffix;
                                    break;
                                }
                        }
                    }
                }
            }

            // Joins the pieces without separators; text between codes keeps its original spacing.
            string Result = "";
            for (int i = 0; i < CodeStukken.Count; i++)
            {
                Result += CodeStukken[i];
            }
            return Result;
        }


        /// <summary>
        /// The anchor point of the text, shared with the plane rather than copied.
        /// </summary>
        public override DhGePunt GeefOorsprong()
        {
            return this.mBasisVlak.Oorsprong;
        }


        /// <summary>
        /// Text never takes part in geometric relations with a container.
        /// </summary>
        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            return false;
        }

        #endregion

        #region Private Methoden

        /// <summary>
        /// Splits one code piece into the code, a description in square brackets, a width and
        /// decimals between colons, and the trailing suffix. For example "%X:8:2 m" gives code
        /// "%X", width 8, decimals 2 and suffix " m", and "$Naam[Oms]rest" gives code "$Naam",
        /// description "Oms" and suffix "rest".
        /// </summary>
        private static void ParseCodeRegel(string CodeRegel, out string Code, out string Omschrijving, out int Lengte, out int AantalDecimalen, out string Suffix)
        {
            Code = "";
            Omschrijving = "";
            Lengte = 0;
            // One decimal is the default when no decimals are given.
            AantalDecimalen = 1;
            Suffix = "";

            // The colon search starts after the last closing bracket, so colons inside the
            // description are not read as width separators.
            int IOm1 = CodeRegel.IndexOf('[');
            int IOm2 = CodeRegel.LastIndexOf(']');
            int ILeng1 = CodeRegel.IndexOf(':', IOm2 + 1);
            int ILeng2 = CodeRegel.IndexOf(':', ILeng1 + 1);
            int ISuff = -1;
            // The code ends at the first bracket, or else at the first colon, or else after two
            // characters; ISuff marks where the suffix search begins.
            if (IOm1 >= 0)
            {
                Code = CodeRegel.Substring(0, IOm1);
                ISuff = IOm2 + 1;
            }
            else if (ILeng1 >= 0)
            {
                Code = CodeRegel.Substring(0, ILeng1);
                ISuff = ILeng1 + 1;
            }
            else if (CodeRegel.Length < 2)
            {
                Code = CodeRegel;
            }
            else
            {
                // Without a bracket or colon only the first two characters form the code: "%L mm"
                // gives code "%L" and suffix " mm", and "$abc" gives code "$a" and suffix "bc".
                Code = CodeRegel.Substring(0, 2);
                ISuff = 2;
            }
            // Empty brackets, or a closing bracket before the opening one, leave the description
            // empty.
            if (IOm1 >= 0 && IOm2 > IOm1 + 1)
                Omschrijving = CodeRegel.Substring(IOm1 + 1, IOm2 - IOm1 - 1);
            // The width is read only when a second colon exists; non-numeric text leaves it 0.
            // With a single colon, as in "%X:3", the width and decimals keep their defaults and
            // "3" becomes the suffix.
            if (ILeng1 >= 0 && ILeng2 >= 0)
            {
                string Str = CodeRegel.Substring(ILeng1 + 1, ILeng2 - ILeng1 - 1);
                if (LorsaLin.DhWaarde.Check(eItemWaardeType.DhInt, Str).Resultaat)
                    Lengte = (int)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, Str);
                ISuff = ILeng2 + 1;
            }
            // The decimals are the run of digits right after the second colon; the first non-digit
            // starts the suffix. In "%X:8:2 m" the scan stops at the space, giving "2".
            if (ILeng1 >= 0 && ILeng2 >= 0 && ISuff >= 0)
            {
                while (ISuff < CodeRegel.Length && (CodeRegel[ISuff] >= '0' && CodeRegel[ISuff] <= '9'))
                    ISuff++;
                string Str = CodeRegel.Substring(ILeng2 + 1, ISuff - ILeng2 - 1);
                if (LorsaLin.DhWaarde.Check(eItemWaardeType.DhInt, Str).Resultaat)
                    AantalDecimalen = (int)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, Str);
            }
            // Whatever remains after ISuff is the suffix; when ISuff stays −1 the suffix is empty.
            if (ISuff >= 0 && ISuff < CodeRegel.Length)
                Suffix = CodeRegel.Substring(ISuff);
        }


        /// <summary>
        /// Collects the parameter names of $ codes, descending recursively into %f specifications.
        /// A name is the bracketed description or else the code itself, and names already in the
        /// list are skipped without regard to case.
        /// </summary>
        private void ZoekTekstParameters( string TekstString, List<string> TekstParameters )
        {
            List<string> CodeStukken = ParseMetNesting(TekstString);
            for ( int i = 0; i < CodeStukken.Count; i++ )
            {
                // Only $ pieces name parameters; other % codes hold none.
                if ( CodeStukken[i][0] == '$' )
                {
                    String Code="";
                    String Specificatie="";
                    int Lengte = 0;
                    int AantalDecimalen = 0;
                    String Suffix="";

                    ParseCodeRegel( CodeStukken[i], out Code, out Specificatie, out Lengte, out AantalDecimalen, out Suffix);

                    if ( Code != "" )
                    {
                        // A code without a description is listed under the code itself, $
                        // included.
                        if ( Specificatie == "" )
                            Specificatie = Code;

                        // Linear search with a case-insensitive comparison, so "Breedte" and
                        // "breedte" are listed once.
                        int j=0;
                        bool found=false;
                        while ( j < TekstParameters.Count && !found )
                        {
                            if ( string.Compare(Specificatie, TekstParameters[j], true) == 0 )
                                found = true;
                            else
                                j++;
                        }
                        if ( !found )
                            TekstParameters.Add( Specificatie );
                    }
                }
                else if ( CodeStukken[i].StartsWith("%f") )
                {
                    String Code="";
                    String Specificatie="";
                    int Lengte = 0;
                    int AantalDecimalen = 0;
                    String Suffix="";

                    // A %f specification can itself contain $ codes in braces, so it is searched
                    // like a full text.
                    ParseCodeRegel( CodeStukken[i], out Code, out Specificatie, out Lengte, out AantalDecimalen, out Suffix);

                    if ( Specificatie != "" )
                        ZoekTekstParameters( Specificatie, TekstParameters);
                }
            }
        }


        /// <summary>
        /// Returns the code of the first $ piece whose name (description or else code) matches
        /// ParameterNaam exactly, case included. The first %f piece with a specification ends the
        /// search with the result of that nested search, even when it is empty.
        /// </summary>
        private string ZoekTekstParameter(string TekstString, string ParameterNaam)
        {
            List<string> CodeStukken = ParseMetNesting(TekstString);
            for (int i = 0; i < CodeStukken.Count; i++)
            {
                if (CodeStukken[i][0] == '$')
                {
                    String Code = "";
                    String Specificatie = "";
                    int Lengte = 0;
                    int AantalDecimalen = 0;
                    String Suffix = "";

                    ParseCodeRegel(CodeStukken[i], out Code, out Specificatie, out Lengte, out AantalDecimalen, out Suffix);

                    if (Code != "")
                    {
                        if (Specificatie == "")
                            Specificatie = Code;

                        // Unlike ZoekTekstParameters, this comparison is case-sensitive.
                        if ( Specificatie == ParameterNaam )
                            return Code;
                    }
                }
                else if (CodeStukken[i].StartsWith("%f"))
                {
                    String Code = "";
                    String Specificatie = "";
                    int Lengte = 0;
                    int AantalDecimalen = 0;
                    String Suffix = "";

                    ParseCodeRegel(CodeStukken[i], out Code, out Specificatie, out Lengte, out AantalDecimalen, out Suffix);

                    if (Specificatie != "")
                        return ZoekTekstParameter(Specificatie, ParameterNaam);
                }
            }

            // Empty when no piece matches.
            return "";
        }


        /// <summary>
        /// Fills the caches for one scale on demand: the split lines, one outline and one corner
        /// box per line, and a total box that also covers the annotation line. Other scales are
        /// left untouched until they are asked for.
        /// </summary>
        private void BepaalBounds(int Schaal)
        {
            // The per-scale arrays are allocated together after each ClearCurrency, so checking
            // one of them is enough.
            if ( mBoundingBoxen == null )
            {
                mBoundingBoxen = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal];
                mRegelOppervlakken = new DhGeOppervlakken[DhGeSchaalSet.MaxAantal];
                mRegelRechthoeken = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal][];
            }

            // A filled total box marks the scale as done; the lists and boxes of that scale were
            // built in the same pass.
            if (mBoundingBoxen[Schaal] == null)
            {
                string[] TekstRegels = BepaalRegels();
                int AantalRegels = TekstRegels.Length;

                mRegelOppervlakken[Schaal] = new DhGeOppervlakken();
                // One slot per line, so line numbers from BepaalRegels index it directly.
                mRegelRechthoeken[Schaal] = new DhGeBoundingBox[AantalRegels];

                DhGePunt LinksBoven = null;
                DhGePunt RechtsOnder = null;

                DhGeBoundingBox Totaal = new DhGeBoundingBox();
                // In Markering display state no text is measured, so the per-line lists stay empty
                // and the total box holds only the annotation line, if any. Callers that index
                // mRegelOppervlakken by line number must first check its count.
                if (WeergaveStatus != WeergaveStatusType.Markering)
                {
                    // The font is created once for all lines and disposed after the loop.
                    Font TekstFont = mTekstStijl.GeefFont();

                    for (int i = 0; i < AantalRegels; i++)
                    {
                        DhGeOppervlak BoundRegel = BepaalRegelRechthoek(
                            Schaal, i, AantalRegels, TekstRegels[i], TekstFont
                            , out LinksBoven
                            , out RechtsOnder);
                        mRegelOppervlakken[Schaal].Add(BoundRegel);
                        // The corner points span the line's box in the coordinates of that line's
                        // plane.
                        DhGeBoundingBox BoxRegel = new DhGeBoundingBox(LinksBoven);
                        BoxRegel.Verenig(RechtsOnder);
                        mRegelRechthoeken[Schaal][i] = BoxRegel;
                        // The total box joins the boxes of the line outlines.
                        Totaal.Verenig(BoundRegel.BoundingBox);
                    }
                    TekstFont.Dispose();
                }

                // The annotation line is added after the text lines, including in Markering state.
                if (mAnnotatieLijn != null)
                    Totaal += mAnnotatieLijn.BoundingBox;

                mBoundingBoxen[Schaal] = Totaal;
            }
        }


        /// <summary>
        /// Computes the outline of one line as a rectangle on a plane derived from the element's
        /// plane, and returns its two corner points. The width comes from the measured aspect ratio
        /// of the line times the text height for the scale. The vertical position follows from the
        /// vertical alignment, the line number and the line spacing, and the horizontal position
        /// from the horizontal alignment.
        /// </summary>
        private DhGeOppervlak BepaalRegelRechthoek(
              int Schaal,
              int RegelNr,
              int AantalRegels,
              string RegelTekst,
              Font TekstFont,
              out DhGePunt LinksBoven,
              out DhGePunt RechtsOnder)
        {
            double BreedteTekst = 0.0;
            // An empty line is not measured, so it gets the minimum width below.
            if (!string.IsNullOrEmpty(RegelTekst))
            {
                // A 1 × 1 bitmap only provides a Graphics object for measuring; nothing is drawn.
                using (Bitmap TempBitmap = new Bitmap(1, 1))
                {
                    Graphics TempGrfx = Graphics.FromImage(TempBitmap);
                    StringFormat Format = new StringFormat(StringFormat.GenericTypographic);
                    // The typographic format with trailing spaces included makes spaces at the end
                    // of a line count towards its width.
                    Format.FormatFlags = Format.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;

                    SizeF TekstAfm = TempGrfx.MeasureString(RegelTekst, TekstFont, Int32.MaxValue, Format);

                    // Only the ratio of width to height is kept, so the result does not depend on
                    // the font's pixel size; for example a 300 × 50 measurement gives 6.
                    BreedteTekst = TekstAfm.Width / TekstAfm.Height;
                }
            }

            // With ratio 6 and a text height of 2.5 mm the line becomes 15 mm wide.
            double TekstHoogte = mTekstStijl.GeefHoogteInMm(Schaal);
            double TekstBreedte = BreedteTekst * TekstHoogte;
            // Keeps empty or very short lines from getting a zero-width rectangle.
            TekstBreedte = Math.Max(TekstBreedte, 1.0); //minimaal 1 mm 
            // The spacing factor is relative to the text height: factor 1.5 at height 2.5 gives
            // 3.75 between the tops of lines.
            double RegelAfstand = mTekstStijl.GeefRegelAfstand() * TekstHoogte;
            // For 3 lines at height 2.5 and spacing 3.75 the block is 2.5 + 2 × 3.75 = 10 high.
            double HoogteTotaal = TekstHoogte + (AantalRegels - 1) * RegelAfstand;

            // A plane that is not right-handed is treated as mirrored for the flips below.
            bool RechtsOmGeklapt = !mBasisVlak.IsRechtsDraaiend;
            // A fresh plane with the same normal, origin and X axis, so flipping its axis leaves
            // the element's plane unchanged.
            DhGeBasisVlakPlat nBasisVlak = new DhGeBasisVlakPlat(mBasisVlak.Normaal, mBasisVlak.Oorsprong);
            nBasisVlak.XAs = this.mBasisVlak.XAs;

            bool VlakkeTekst = false;
            bool OpzijTekst = false;
            // Readability flips apply only to text whose parent is a 2D model and that is not
            // forced horizontal.
            if ( Parent is DhGe2DModel && !mAltijdHorizontaal )
            {
                // When the style allows upside-down text, only a mirrored plane is flipped.
                if (mTekstStijl.OnderstebovenMag)
                    VlakkeTekst = RechtsOmGeklapt;
                else
                {
                    // The X-axis angle is expressed as a multiple of π: an axis at 180° gives 1.0
                    // and one at 90° gives 0.5.
                    double Hoek = DhGeRichting.NormaliseerHoek(mBasisVlak.XAs.HoekX(), 0.0) / Math.PI;
                    // Text reading roughly leftwards, with the angle up to 1.75 and above 0.75 (or
                    // from 0.75 on a mirrored plane), is flipped. So 180° flips, 90° does not, and
                    // exactly 135° flips only on a mirrored plane.
                    if ( (RechtsOmGeklapt && Hoek>=0.75 || !RechtsOmGeklapt && Hoek>0.75) && Hoek<=1.75)
                    {
                        VlakkeTekst = true;
                        OpzijTekst = true;
                    }
                    // On a mirrored plane the swap of vertical alignment applies exactly when no
                    // flip was chosen.
                    if ( RechtsOmGeklapt )
                        OpzijTekst = !OpzijTekst;
                }
            }

            // When the swap applies, Boven and Onder trade places; In and Op stay as they are.
            DhGeVerticaleUitlijning MuUitlijning = mVerticaleUitlijning;
            if ( OpzijTekst )
            {
                if ( mVerticaleUitlijning == DhGeVerticaleUitlijning.Boven )
                    MuUitlijning = DhGeVerticaleUitlijning.Onder;
                else if ( mVerticaleUitlijning == DhGeVerticaleUitlijning.Onder )
                    MuUitlijning = DhGeVerticaleUitlijning.Boven;
            }

            double YOffset = 0.0;
            switch (MuUitlijning)
            {
                case DhGeVerticaleUitlijning.In:
                    YOffset = 0.5 * HoogteTotaal;
                    goto case DhGeVerticaleUitlijning.Boven;
                case DhGeVerticaleUitlijning.Op:
                    YOffset = TekstHoogte;
                    goto case DhGeVerticaleUitlijning.Boven;
                case DhGeVerticaleUitlijning.Onder:
                    YOffset = HoogteTotaal;
                    goto case DhGeVerticaleUitlijning.Boven;
                case DhGeVerticaleUitlijning.Boven:
                    YOffset -= RegelNr * RegelAfstand;
                    // The style's own offset for the alignment and scale is added on top.
                    YOffset += mTekstStijl.GeefYOffset(MuUitlijning, Schaal);

                    // The horizontal offset is first a fraction of the line width: 0 for Links,
                    // −0.5 for Midden, −1 for Rechts.
                    double XOffset = 0.0;
                    switch (mHorizontaleUitlijning)
                    {
                        case DhGeHorizontaleUitlijning.Midden:
                            XOffset = -0.5;
                            goto case DhGeHorizontaleUitlijning.Links;
                        case DhGeHorizontaleUitlijning.Rechts:
                            XOffset = -1.0;
                            goto case DhGeHorizontaleUitlijning.Links;
                        case DhGeHorizontaleUitlijning.Links:
                            // For a 15-wide line with Midden alignment the rectangle runs from x
                            // −7.5 to 7.5.
                            XOffset *= TekstBreedte;

                            // The rectangle starts at the local origin and runs right and down,
                            // then is shifted by the offsets.
                            LinksBoven = new DhGePunt(0.0, 0.0, 0.0);
                            RechtsOnder = new DhGePunt(TekstBreedte, -TekstHoogte, 0.0);
                            DhGeRichting Offset = new DhGeRichting(XOffset, YOffset, 0.0);
                            LinksBoven = LinksBoven + (DhGePunt)Offset;
                            RechtsOnder = RechtsOnder + (DhGePunt)Offset;

                            // A flipped line reverses the X axis and mirrors the x range, for
                            // example [0, 15] to [−15, 0], so it covers the same span but reads
                            // the other way.
                            if (VlakkeTekst)
                            {
                                nBasisVlak.XAs = -(nBasisVlak.XAs);
                                double Temp = LinksBoven.x;
                                LinksBoven.x = -(RechtsOnder.x);
                                RechtsOnder.x = -Temp;
                            }
                            else if ( Parent is DhGe2DModel && mAltijdHorizontaal )
                            {
                                // Forced-horizontal text in a 2D model reads along world X; on a
                                // mirrored plane its x range is mirrored as well.
                                nBasisVlak.XAs = DhGeRichting.XAs();
                                if ( RechtsOmGeklapt )
                                {
                                    double Temp = LinksBoven.x;
                                    LinksBoven.x = -(RechtsOnder.x);
                                    RechtsOnder.x = -Temp;
                                }
                            }

                            // Corners in order: top-left, top-right, bottom-right, bottom-left,
                            // then closed.
                            DhGePolygoon RegelRechthoek = new DhGePolygoon();
                            RegelRechthoek.AddLijn(new DhGePunt(LinksBoven),
                                new DhGePunt(RechtsOnder.x, LinksBoven.y, 0.0));
                            RegelRechthoek.AddLijn(new DhGePunt(RechtsOnder));
                            RegelRechthoek.AddLijn(new DhGePunt(LinksBoven.x, RechtsOnder.y, 0.0));
                            RegelRechthoek.Sluit();
                            // The outline lives on the derived plane, so a flip or forced
                            // direction shows in its BasisVlak, which GeefTekstRichting reads.
                            DhGeOppervlak Result = new DhGeOppervlak(nBasisVlak, RegelRechthoek);

                            return Result;
                        // Reached only for a horizontal alignment outside the named values, such
                        // as one cast from a stored integer.
                        default:
                            throw new DhException("Onbekende horizontale uitlijning");
                    }
            }

            // Reached only for a vertical alignment outside the named values.
            throw new DhException("Onbekende verticale uitlijning");
        }


        /// <summary>
        /// Computes the numeric value for one % code from the placement, returning 0 whenever the
        /// placement type or its data do not suit the code. Lengths are divided by 1000 and areas
        /// by 1,000,000, so a polyline 2500 long gives 2.5 and an area of 3,000,000 gives 3.
        /// </summary>
        private static double GeefSpecialeTekstWaarden(string Code, DhGeModelPlaatsing Plaatsing)
        {
            double Waarde = 0;
            switch (Code)
            {
                // Length of a line-shaped placement, outline length of an area-shaped one, or
                // otherwise the fixed element height.
                case "%1":
                    {
                        if (Plaatsing is DhGe2DLijnvormigePlaatsing)
                        {
                            Waarde = (Plaatsing as DhGe2DLijnvormigePlaatsing).Polylijn.Lengte() / 1000.0;
                        }
                        else if (Plaatsing is DhGe2DVlakvormigePlaatsing)
                        {
                            // For area-shaped placements %1 is the outline length divided by 1000,
                            // as for line length.
                            Waarde = (Plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Buitenkant.Lengte() / 1000.0;
                        }
                        else if (Plaatsing.HoogteInfo != null && !Plaatsing.HoogteInfo.ElementHoogteVariabel)
                        {
                            Waarde = Plaatsing.HoogteInfo.ElementHoogte / 1000.0;
                        }
                        break;
                    }
                case "%2":
                    {
                        if (Plaatsing is DhGe2DLijnvormigePlaatsing)
                        {
                            if (Plaatsing.HoogteInfo != null && !Plaatsing.HoogteInfo.ElementHoogteVariabel)
                            {
                                // The fixed height times the line length: height 3000 on a
                                // 4000-long line gives 3 × 4 = 12.
                                Waarde = Plaatsing.HoogteInfo.ElementHoogte / 1000.0;
                                DhGe2DLijnvormigePlaatsing LvPlaatsing = Plaatsing as DhGe2DLijnvormigePlaatsing;
                                Waarde = Waarde * LvPlaatsing.Polylijn.Lengte() / 1000.0;
                            }
                        }
                        else if (Plaatsing is DhGe2DVlakvormigePlaatsing)
                        {
                            // Area of an area-shaped placement.
                            Waarde = (Plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak.Oppervlakte() / 1000000.0;
                        }
                        break;
                    }
                case "%3":
                    {
                        // Fixed height times area, that is the volume of an area-shaped placement.
                        if (Plaatsing is DhGe2DVlakvormigePlaatsing && Plaatsing.HoogteInfo != null && !Plaatsing.HoogteInfo.ElementHoogteVariabel)
                        {
                            Waarde = Plaatsing.HoogteInfo.ElementHoogte / 1000.0;
                            DhGe2DVlakvormigePlaatsing VvPlaatsing = Plaatsing as DhGe2DVlakvormigePlaatsing;
                            Waarde = Waarde * VvPlaatsing.Oppervlak.Oppervlakte() / 1000000.0;
                        }
                        break;
                    }
                case "%d":
                    {
                        // Distance between the first two control points of a parametric placement;
                        // with one control point, the placement point in local coordinates is used
                        // as the second.
                        if ( !(Plaatsing is DhGe2DObleroParametrischePlaatsing) )
                            break;
 
                        DhGe2DObleroParametrischePlaatsing Param = Plaatsing as DhGe2DObleroParametrischePlaatsing;
                        DhGePunten Cps = Param.ControlePunten;
                        if ( Cps.Count >= 2 )
                        {
                            Waarde = (Cps[0]).Afstand(Cps[1]);
                        }
                        else if ( Cps.Count >= 1 )
                        {
                            DhGePunt Pnt = Param.Punt;
                            Param.NaarLokaal.Transformeer(Pnt);
                            Waarde = (Cps[0]).Afstand(Pnt);
                        }
                        break;
                    }
                // Angle in degrees at the local placement point between the directions to the
                // first two control points; it needs two control points.
                case "%D":
                    {
                        if ( !(Plaatsing is DhGe2DObleroParametrischePlaatsing) )
                            break;
                        DhGe2DObleroParametrischePlaatsing Param = Plaatsing as DhGe2DObleroParametrischePlaatsing;
                        DhGePunten Cps = Param.ControlePunten;
                        if ( Cps.Count >= 2 )
                        {
                            DhGePunt Pnt = Param.Punt;
                            Param.NaarLokaal.Transformeer(Pnt);
                            DhGeRichting E1 = new DhGeRichting(Pnt, Cps[0]);
                            DhGeRichting E2 = new DhGeRichting(Pnt, Cps[1]);
                            Waarde = DhGeRichting.RadNaarGrad(E1.Hoek(E2));
                        }
                        break;
                    }
                case "%H":
                    {
                        // Fixed element height, or 0 when it is variable or missing.
                        if (Plaatsing.HoogteInfo != null && !Plaatsing.HoogteInfo.ElementHoogteVariabel)
                        {
                            Waarde = Plaatsing.HoogteInfo.ElementHoogte / 1000.0;
                        }
                        break;
                    }
                case "%R":
                    {
                        // Angle of the placement direction against the world X axis, converted to
                        // degrees.
                        Waarde = Plaatsing.PlaatsRichting.Hoek(DhGeRichting.XAs());
                        Waarde = DhGeRichting.RadNaarGrad(Waarde);
                        break;
                    }
                case "%x":
                    {
                        if ( !(Plaatsing is DhGe2DObleroParametrischePlaatsing) )
                            break;

                        DhGe2DObleroParametrischePlaatsing Param = Plaatsing as DhGe2DObleroParametrischePlaatsing;
                        DhGePunten Cps = Param.ControlePunten;
                        if ( Cps.Count >= 2 )
                        {
                            // Absolute X difference between the first two control points, or
                            // between the first control point and the local placement point.
                            Waarde = Math.Abs(Cps[0].x - Cps[1].x);
                        }
                        else if ( Cps.Count >= 1 )
                        {
                            DhGePunt Pnt = Param.Punt;
                            Param.NaarLokaal.Transformeer(Pnt);
                            Waarde = Math.Abs(Cps[0].x - Pnt.x);
                        }
                        break;
                    }
                case "%X":
                    {
                        // X of the placement point divided by 1000.
                        Waarde = Plaatsing.Punt.x / 1000.0;
                        break;
                    }
                case "%y":
                    {
                        if ( !(Plaatsing is DhGe2DObleroParametrischePlaatsing) )
                            break;

                        DhGe2DObleroParametrischePlaatsing Param = Plaatsing as DhGe2DObleroParametrischePlaatsing;
                        DhGePunten Cps = Param.ControlePunten;
                        if (Cps.Count >= 2)
                        {
                            // Absolute Y difference, chosen the same way as for %x.
                            Waarde = Math.Abs(Cps[0].y - Cps[1].y);
                        }
                        else if ( Cps.Count >= 1 )
                        {
                            DhGePunt Pnt = Param.Punt;
                            Param.NaarLokaal.Transformeer(Pnt);
                            Waarde = Math.Abs(Cps[0].y - Pnt.y);
                        }
                        break;
                    }
                case "%Y":
                    {
                        // Y of the placement point divided by 1000.
                        Waarde = Plaatsing.Punt.y / 1000.0;
                        break;
                    }
                case "%Z":
                    {
                        if (Plaatsing.HoogteInfo != null)
                        {
                            // Reference height divided by 1000, whether or not the element height
                            // is variable.
                            Waarde = Plaatsing.HoogteInfo.ReferentieHoogte / 1000.0;
                        }
                        break;
                    }
            }
            return Waarde;
        }


        /// <summary>
        /// Splits a text at top-level braces into plain pieces and code pieces, dropping the braces
        /// and any empty piece. Braces inside square brackets are not counted, so a %f
        /// specification keeps its own braces. For example "Lengte {%1:0:2} m" gives "Lengte ",
        /// "%1:0:2" and " m".
        /// </summary>
        private static List<string> ParseMetNesting(string TekstString)
        {
            List<string> Result = new List<string>();

            // Nesting depth of braces; only the outermost pair splits the text.
            int AcoladeTeller = 0;
            int Start = 0;
            int HakenTeller = 0;
            for ( int i = 0; i < TekstString.Length; i++ )
            {
                // Inside square brackets braces are ordinary characters and stay in the piece.
                if ( HakenTeller == 0 )
                {
                    if ( TekstString[i] == '{' )
                    {
                        // The text before an outermost opening brace ends as a plain piece.
                        if ( AcoladeTeller == 0 )
                        {
                            if ( i > Start )
                                Result.Add( TekstString.Substring(Start, i-Start) );

                            Start = i + 1;
                        }
                        AcoladeTeller++;
                        continue;
                    }
                    if ( TekstString[i] == '}' )
                    {
                        // Closing the outermost brace ends a code piece; inner pairs only change
                        // the depth.
                        AcoladeTeller--;
                        if ( AcoladeTeller == 0 )
                        {
                            if ( i > Start )
                                Result.Add( TekstString.Substring(Start, i-Start) );

                            Start = i + 1;
                        }
                        continue;
                    }
                }
                // Brackets are counted at every depth so that braces inside a description stay
                // untouched.
                if ( TekstString[i] == '[' )
                {
                    HakenTeller++;
                    continue;
                }
                if ( TekstString[i] == ']' )
                {
                    HakenTeller--;
                    continue;
                }

            }
            // Any text after the last brace, or a text without braces, forms the final piece.
            if ( Start < TekstString.Length )
                Result.Add( TekstString.Substring(Start) );

            return Result;
        }

        #endregion
    }
}

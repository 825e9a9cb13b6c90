/*
 * Represents SVG presentation attributes as small objects that turn their value into SVG attribute
 * text, and provides an XmlDocument and XmlElement base for building SVG markup. Each attribute
 * class exposes an AttrName and a ToString rendering, and BaseElement.AddAttribute writes the two
 * into the element with SetAttribute. Common holds process-wide static settings: decimal
 * significance and current length and angle units. These change the text produced by the
 * ToScalarString, ToLengthString and ToAngleString helpers, so they must be set before values are
 * serialized. SvgDocument writes the XML declaration and an optional DOCTYPE in its constructor,
 * and its static helpers create the namespace and version attributes for the root element.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Drawing;


namespace Svg
{
	/// <summary>
	/// Stores the rectangle in one of two nullable fields, chosen by which constructor ran: the
	/// integer overloads fill mViewBoxI and the float overloads fill mViewBoxF, leaving the other
	/// null.
	/// </summary>
	public class ViewBoxAttribute : IAttribute
	{
		public const string cAttrName = "viewBox";

		private Rectangle? mViewBoxI;
		private RectangleF? mViewBoxF;


		public string AttrName { get { return cAttrName; } }

        /// <summary>
        /// True only when neither field holds a value; each constructor taking a rectangle or its
        /// parts fills one of them.
        /// </summary>
        public bool IsEmpty { get { return !mViewBoxI.HasValue && !mViewBoxF.HasValue; } }

		/// <summary>
		/// When the integer rectangle is set it is preferred and widened through the implicit
		/// Rectangle-to-RectangleF conversion; with neither set, reading mViewBoxF.Value throws
		/// InvalidOperationException.
		/// </summary>
		public RectangleF ViewBox { get { return mViewBoxI.HasValue ? mViewBoxI.Value : mViewBoxF.Value; } }


		
		public ViewBoxAttribute(Int32 MinX, Int32 MinY, Int32 Width, Int32 Height)
		{
			// Width and height must both be strictly positive, so a zero-sized box such as (0, 0,
			// 0, 10) throws; MinX and MinY may be negative.
			if (Width <= 0 || Height <= 0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxI = new Rectangle(MinX, MinY, Width, Height);
		}


		public ViewBoxAttribute(float MinX, float MinY, float Width, float Height)
		{
			if (Width <= 0.0 || Height <= 0.0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxF = new RectangleF(MinX, MinY, Width, Height);
		}


		public ViewBoxAttribute(Point Min, Size Size)
		{
			if (Size.Width <= 0 || Size.Height <= 0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxI = new Rectangle(Min, Size);
		}


		public ViewBoxAttribute(PointF Min, SizeF Size)
		{
			if (Size.Width <= 0.0 || Size.Height <= 0.0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxF = new RectangleF(Min, Size);
		}


		public ViewBoxAttribute(Rectangle ViewBox)
		{
			if (ViewBox.Width <= 0 || ViewBox.Height <= 0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxI = ViewBox;
		}


		public ViewBoxAttribute(RectangleF ViewBox)
		{
			if (ViewBox.Width <= 0.0 || ViewBox.Height <= 0.0) { throw new ArgumentException("Invalid argument"); }
			mViewBoxF = ViewBox;
		}


		/// <summary>
		/// Copies both nullable fields as they stand, so the copy keeps the source's
		/// integer-or-float choice.
		/// </summary>
		public ViewBoxAttribute(ViewBoxAttribute ViewBoxAttr)
		{
			mViewBoxI = ViewBoxAttr.mViewBoxI;
			mViewBoxF = ViewBoxAttr.mViewBoxF;
		}


		public ViewBoxAttribute Copy()
		{
			return new ViewBoxAttribute(this);
		}


		/// <summary>
		/// Produces the four values space-separated. The integer branch prints plain integers,
		/// while the float branch uses the shared scalar format; with the default significance of
		/// 2, RectangleF(0.5f, 0f, 100.256f, 50f) gives "0.5 0 100.26 50".
		/// </summary>
		override public string ToString()
		{
			string Format = "{0} {1} {2} {3}";
			string Str = string.Empty;

			if (mViewBoxI.HasValue)
			{
				Rectangle Rect = mViewBoxI.Value;
				Str = string.Format(Format, Common.ToScalarString(Rect.X),
											Common.ToScalarString(Rect.Y),
											Common.ToScalarString(Rect.Width),
											Common.ToScalarString(Rect.Height));
			}
			else
			{
				RectangleF Rect = mViewBoxF.Value;
				Str = string.Format(Format, Common.ToScalarString(Rect.X),
											Common.ToScalarString(Rect.Y),
											Common.ToScalarString(Rect.Width),
											Common.ToScalarString(Rect.Height));
			}

			return Str;
		}
	}


	public class PreserveAspectRatioAttribute : IAttribute
	{
		/// <summary>
		/// xMidYMid is given the value 0, so default(PreserveAspectRatioAlignmentOptions) equals
		/// it. ToString writes these member names verbatim, so the names double as the SVG
		/// keywords.
		/// </summary>
		public enum PreserveAspectRatioAlignmentOptions
		{
			none = 1,
			xMinYMin = 2,       // left, top
			xMinYMid = 3,       // left, middle
			xMinYMax = 4,       // left, bottom
			xMidYMin = 5,       // center, top
			xMidYMid = 0,       // center, middle
			xMidYMax = 6,       // center, bottom
			xMaxYMin = 7,       // right, top
			xMaxYMid = 8,       // right, middle
			xMaxYMax = 9,       // right, bottom
		}

		public enum PreserveAspectRatioFillOptions
		{
			meet,
			slice,
		}


		public const string cAttrName = "preserveAspectRatio";

		/// <summary>
		/// These three defaults are exactly the state that IsEmpty reports as empty and that
		/// ToString renders as an empty string.
		/// </summary>
		private PreserveAspectRatioAlignmentOptions mAlignment = PreserveAspectRatioAlignmentOptions.xMidYMid;
		private PreserveAspectRatioFillOptions mFill = PreserveAspectRatioFillOptions.meet;
		private bool mDefer = false;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return (mAlignment == PreserveAspectRatioAlignmentOptions.xMidYMid && mFill == PreserveAspectRatioFillOptions.meet && !mDefer); } }

        public PreserveAspectRatioAlignmentOptions Alignment { get { return mAlignment; } set { mAlignment = value; } }


		public PreserveAspectRatioFillOptions Fill { get { return mFill; } set { mFill = value; } }


		public bool Defer { get { return mDefer; } set { mDefer = value; } }


		public PreserveAspectRatioAttribute()
		{
		}


		public PreserveAspectRatioAttribute(PreserveAspectRatioAlignmentOptions Alignment)
		{
			mAlignment = Alignment;
		}


		public PreserveAspectRatioAttribute(PreserveAspectRatioAlignmentOptions Alignment, PreserveAspectRatioFillOptions Fill)
		{
			mAlignment = Alignment;
			mFill = Fill;
		}


		public PreserveAspectRatioAttribute(PreserveAspectRatioAttribute PreserveAspectRatioAttr)
		{
			mAlignment = PreserveAspectRatioAttr.mAlignment;
			mFill = PreserveAspectRatioAttr.mFill;
			mDefer = PreserveAspectRatioAttr.mDefer;
		}


		public PreserveAspectRatioAttribute Copy()
		{
			return new PreserveAspectRatioAttribute(this);
		}


		/// <summary>
		/// Fill is reset to meet along with defer because ToString ignores the fill whenever the
		/// alignment is none.
		/// </summary>
		public void SetUnpreservedAspectRatio()
		{
			mAlignment = PreserveAspectRatioAlignmentOptions.none;
			mFill = PreserveAspectRatioFillOptions.meet;
			mDefer = false;
		}


		/// <summary>
		/// Builds an optional "defer " prefix, then the alignment, and adds the fill only when it
		/// is slice, since meet is the default. For example, Defer true, xMinYMax and slice give
		/// "defer xMinYMax slice"; none with defer gives "defer none"; and the default state gives
		/// "".
		/// </summary>
		override public string ToString()
		{
			string Str = string.Empty;

			if (!IsEmpty) 
			{
				Str = mDefer ? "defer " : string.Empty;

				if (mAlignment == PreserveAspectRatioAlignmentOptions.none)
				{
					Str += "none";
				}
				else if (mFill != PreserveAspectRatioFillOptions.meet)
				{
					Str = string.Format("{0}{1} {2}", Str, mAlignment, mFill);
				}
				else
				{
					Str = string.Format("{0}{1}", Str, mAlignment);
				}
			}

			return Str;
		}
	}


	/// <summary>
	/// Shows the element by default. IsEmpty is true exactly while the element is shown, and
	/// ToString emits "none" only when it is hidden, otherwise an empty string.
	/// </summary>
	public class DisplayAttribute : IAttribute
	{
		public const string cAttrName = "display";

		private bool mDisplay = true;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mDisplay; } }

        public bool Display { get { return mDisplay; } set { mDisplay = value; } }


		public DisplayAttribute()
		{
		}


		public DisplayAttribute(bool Display)
		{
			mDisplay = Display;
		}


		public DisplayAttribute(DisplayAttribute DisplayAttr)
		{
			mDisplay = DisplayAttr.mDisplay;
		}


		public DisplayAttribute Copy()
		{
			return new DisplayAttribute(this);
		}


		override public string ToString()
		{
			return mDisplay ? string.Empty : "none";
		}
	}


	public class VisibilityAttribute : IAttribute
	{
		/// <summary>
		/// Member names are emitted verbatim by ToString, so they must match the SVG keywords.
		/// </summary>
		public enum VisibilityOptions
		{
			visible,
			hidden,
			collapse,
			inherit,
		}


		public const string cAttrName = "visibility";

		private VisibilityOptions mVisibility = VisibilityOptions.visible;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mVisibility == VisibilityOptions.visible; } }

        public VisibilityOptions Visibility { get { return mVisibility; } set { mVisibility = value; } }


		public VisibilityAttribute()
		{
		}


		public VisibilityAttribute(VisibilityOptions Visibility)
		{
			mVisibility = Visibility;
		}


		public VisibilityAttribute(VisibilityAttribute VisibilityAttr)
		{
			mVisibility = VisibilityAttr.mVisibility;
		}


		public VisibilityAttribute Copy()
		{
			return new VisibilityAttribute(this);
		}


		override public string ToString()
		{
			return mVisibility.ToString();
		}
	}


	public class CursorAttribute : IAttribute
	{
		/// <summary>
		/// Names map to SVG keywords through CursorToString, which lowercases them and turns
		/// underscores into hyphens.
		/// </summary>
		public enum Cursors
		{
			Auto,
			Crosshair,
			Default,
			Pointer,
			Move,
			N_Resize,
			NE_Resize,
			E_Resize,
			SE_Resize,
			S_Resize,
			SW_Resize,
			W_Resize,
			NW_Resize,
			Text,
			Wait,
			Help,
			Inherit,
		}


		public const string cAttrName = "cursor";

		private Cursors mCursor = Cursors.Auto;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mCursor == Cursors.Auto; } }

        public Cursors Cursor { get { return mCursor; } set { mCursor = value; } }


		public CursorAttribute()
		{
		}


		public CursorAttribute(Cursors Cursor)
		{
			mCursor = Cursor;
		}


		public CursorAttribute(CursorAttribute CursorAttr)
		{
			mCursor = CursorAttr.mCursor;
		}


		/// <summary>
		/// Uses ToLowerInvariant so the current culture cannot alter the letters. For example,
		/// NE_Resize becomes "ne_resize" and then "ne-resize", and Crosshair becomes "crosshair".
		/// </summary>
		internal static string CursorToString(Cursors Cursor)
		{
			return Cursor.ToString().ToLowerInvariant().Replace('_', '-');
		}


		public CursorAttribute Copy()
		{
			return new CursorAttribute(this);
		}


		override public string ToString()
		{
			return CursorToString(mCursor);
		}
	}


	public class ColorRenderingAttribute : IAttribute
	{
		/// <summary>
		/// Member names are emitted verbatim, so their camelCase spelling is the output text; auto
		/// is the default that IsEmpty treats as empty.
		/// </summary>
		public enum ColorRenderingOptions
		{
			auto,
			optimizeSpeed,
			optimizeQuality,
			inherit,
		}


		public const string cAttrName = "color-rendering";

		private ColorRenderingOptions mColorRendering = ColorRenderingOptions.auto;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mColorRendering == ColorRenderingOptions.auto; } }

        public ColorRenderingOptions ColorRendering { get { return mColorRendering; } set { mColorRendering = value; } }


		public ColorRenderingAttribute()
		{
		}


		public ColorRenderingAttribute(ColorRenderingOptions ColorRendering)
		{
			mColorRendering = ColorRendering;
		}


		public ColorRenderingAttribute(ColorRenderingAttribute ColorRenderingAttr)
		{
			mColorRendering = ColorRenderingAttr.mColorRendering;
		}


		public ColorRenderingAttribute Copy()
		{
			return new ColorRenderingAttribute(this);
		}


		override public string ToString()
		{
			return mColorRendering.ToString();
		}
	}


	public class ShapeRenderingAttribute : IAttribute
	{
		/// <summary>
		/// Emitted verbatim by ToString; auto is the default that IsEmpty treats as empty.
		/// </summary>
		public enum ShapeRenderingOptions
		{
			auto,
			optimizeSpeed,
			crispEdges,
			geometricPrecision,
			inherit,
		}


		public const string cAttrName = "shape-rendering";

		private ShapeRenderingOptions mShapeRendering = ShapeRenderingOptions.auto;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mShapeRendering == ShapeRenderingOptions.auto; } }

        public ShapeRenderingOptions ShapeRendering { get { return mShapeRendering; } set { mShapeRendering = value; } }


		public ShapeRenderingAttribute()
		{
		}


		public ShapeRenderingAttribute(ShapeRenderingOptions ShapeRendering)
		{
			mShapeRendering = ShapeRendering;
		}


		public ShapeRenderingAttribute(ShapeRenderingAttribute ShapeRenderingAttr)
		{
			mShapeRendering = ShapeRenderingAttr.mShapeRendering;
		}


		public ShapeRenderingAttribute Copy()
		{
			return new ShapeRenderingAttribute(this);
		}


		override public string ToString()
		{
			return mShapeRendering.ToString();
		}
	}


	public class TextRenderingAttribute : IAttribute
	{
		/// <summary>
		/// Emitted verbatim by ToString; auto is the default that IsEmpty treats as empty.
		/// </summary>
		public enum TextRenderingOptions
		{
			auto,
			optimizeSpeed,
			optimizeLegibility,
			geometricPrecision,
			inherit,
		}


		public const string cAttrName = "text-rendering";

		private TextRenderingOptions mTextRendering = TextRenderingOptions.auto;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mTextRendering == TextRenderingOptions.auto; } }

        public TextRenderingOptions TextRendering { get { return mTextRendering; } set { mTextRendering = value; } }


		public TextRenderingAttribute()
		{
		}


		public TextRenderingAttribute(TextRenderingOptions ShapeRendering)
		{
			mTextRendering = ShapeRendering;
		}


		public TextRenderingAttribute(TextRenderingAttribute TextRenderingAttr)
		{
			mTextRendering = TextRenderingAttr.mTextRendering;
		}


		public TextRenderingAttribute Copy()
		{
			return new TextRenderingAttribute(this);
		}


		override public string ToString()
		{
			return mTextRendering.ToString();
		}
	}


	public class ImageRenderingAttribute : IAttribute
	{
		/// <summary>
		/// Emitted verbatim by ToString; auto is the default that IsEmpty treats as empty.
		/// </summary>
		public enum ImageRenderingOptions
		{
			auto,
			optimizeQuality,
			optimizeSpeed,
			inherit,
		}


		public const string cAttrName = "image-rendering";

		private ImageRenderingOptions mImageRendering = ImageRenderingOptions.auto;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mImageRendering == ImageRenderingOptions.auto; } }

        public ImageRenderingOptions ImageRendering { get { return mImageRendering; } set { mImageRendering = value; } }


		public ImageRenderingAttribute()
		{
		}


		public ImageRenderingAttribute(ImageRenderingOptions ImageRendering)
		{
			mImageRendering = ImageRendering;
		}


		public ImageRenderingAttribute(ImageRenderingAttribute ImageRenderingAttr)
		{
			mImageRendering = ImageRenderingAttr.mImageRendering;
		}


		public ImageRenderingAttribute Copy()
		{
			return new ImageRenderingAttribute(this);
		}


		override public string ToString()
		{
			return mImageRendering.ToString();
		}
	}


	public class VectorEffectAttribute : IAttribute
	{
		public enum VectorEffectOptions
		{
			none,
			nonScalingStroke,
			inherit,
		}


		public const string cAttrName = "vector-effect";

		private VectorEffectOptions mVectorEffect = VectorEffectOptions.none;


        public string AttrName { get { return cAttrName; } }

        public bool IsEmpty { get { return mVectorEffect == VectorEffectOptions.none; } }

        public VectorEffectOptions VectorEffect { get { return mVectorEffect; } set { mVectorEffect = value; } }


		public VectorEffectAttribute()
		{
		}


		public VectorEffectAttribute(VectorEffectOptions VectorEffect)
		{
			mVectorEffect = VectorEffect;
		}


		public VectorEffectAttribute(VectorEffectAttribute VectorEffectAttr)
		{
			mVectorEffect = VectorEffectAttr.mVectorEffect;
		}


		public VectorEffectAttribute Copy()
		{
			return new VectorEffectAttribute(this);
		}


		/// <summary>
		/// nonScalingStroke cannot be written as a C# identifier with hyphens, so it is mapped by
		/// hand to "non-scaling-stroke"; the other members print as named.
		/// </summary>
		override public string ToString()
		{
			return mVectorEffect == VectorEffectOptions.nonScalingStroke ? "non-scaling-stroke" : mVectorEffect.ToString();
		}
	}


	/// <summary>
	/// All state here is static and shared by every caller, so changing a significance or unit
	/// alters every later call to the formatting extensions.
	/// </summary>
	public static class Common 
	{
		/// <summary>
		/// The significance defaults of 2 match the "0.##" formats below; the setters rebuild a
		/// format whenever its significance changes.
		/// </summary>
		private static uint mScalarSignificance = 2;
		private static uint mLengthSignificance = 2;
		private static uint mAngleSignificance = 2;

		private static LengthUnits mCurrentLengthUnit = LengthUnits.User;
		private static AngleUnits mCurrentAngleUnit = AngleUnits.None;

		private static string mScalarFormat = "0.##";
		private static string mLengthFormat = "0.##";
		/// <summary>
		/// An empty suffix matches the default User unit, whose suffix is also empty.
		/// </summary>
		private static string mLengthUnitString = string.Empty;

		private static string mAngleFormat = "0.##";
		private static string mAngleUnitString = string.Empty;


		public enum LengthUnits
		{
			None,
			User,
			EmSize,
			ExSize,
			Pixels,
			Points,
			Picas,
			Centimeters,
			Millimeters,
			Inches,
			Percentages,
		}


		public enum AngleUnits
		{
			None,
			Deg,
			Grad,
			Rad
		}


		public enum ReferenceUnitsOptions
		{
			userSpaceOnUse,
			objectBoundingBox,
		}


		public enum MarkerUnitsOptions
		{
			strokeWidth,
			userSpaceOnUse,
		}


		/// <summary>
		/// The setter caps the value at 6 and rebuilds the custom format string from it; for
		/// example, 3 gives "0.###" and 10 is capped to "0.######".
		/// </summary>
		public static uint ScalarSignificance
		{
			get { return mScalarSignificance; }
			
			set
			{
				mScalarSignificance = Math.Max(value, 0);
				mScalarSignificance = Math.Min(mScalarSignificance, 6);
				mScalarFormat = "0." + (new string('#', (int)mScalarSignificance));
			}
		}


		/// <summary>
		/// Same capping and format rebuild as ScalarSignificance, applied to lengths.
		/// </summary>
		public static uint LengthSignificance
		{
			get { return mLengthSignificance; }

			set
			{
				mLengthSignificance = Math.Max(value, 0);
				mLengthSignificance = Math.Min(mLengthSignificance, 6);
				mLengthFormat = "0." + (new string('#', (int)mLengthSignificance));
			}
		}


		/// <summary>
		/// Same capping and format rebuild as ScalarSignificance, applied to angles.
		/// </summary>
		public static uint AngleSignificance
		{
			get { return mAngleSignificance; }

			set
			{
				mAngleSignificance = Math.Max(value, 0);
				mAngleSignificance = Math.Min(mAngleSignificance, 6);
				mAngleFormat = "0." + (new string('#', (int)mAngleSignificance));
			}
		}


		/// <summary>
		/// Caches the unit's suffix text so ToLengthString needs no lookup per call; an
		/// out-of-range enum value makes LengthUnitsToString throw ArgumentException.
		/// </summary>
		public static LengthUnits CurrentLengthUnit
		{
			get { return mCurrentLengthUnit; }

			set 
			{ 
				mCurrentLengthUnit = value;
				mLengthUnitString = LengthUnitsToString(mCurrentLengthUnit);
			}
		}


		/// <summary>
		/// Caches the angle suffix in the same way; None leaves the suffix empty.
		/// </summary>
		public static AngleUnits CurrentAngleUnit
		{
			get { return mCurrentAngleUnit; }

			set 
			{ 
				mCurrentAngleUnit = value;
				mAngleUnitString = AngleUnitsToString(mCurrentAngleUnit);
			}
		}


		/// <summary>
		/// None and User both yield an empty suffix, so lengths in user units are written as bare
		/// numbers.
		/// </summary>
		internal static string LengthUnitsToString(LengthUnits Unit)
		{
			switch (Unit)
			{
				case LengthUnits.None:
				case LengthUnits.User:		return string.Empty;
				case LengthUnits.EmSize:	return "em";
				case LengthUnits.ExSize:	return "ex";
				case LengthUnits.Pixels:	return "px";
				case LengthUnits.Points:	return "pt";
				case LengthUnits.Picas:		return "pc";
				case LengthUnits.Centimeters:return "cm";
				case LengthUnits.Millimeters:return "mm";
				case LengthUnits.Inches:	return "in";
				case LengthUnits.Percentages: return "%";
				default: throw new ArgumentException("Invalid unit");
			}
		}


		internal static string AngleUnitsToString(AngleUnits Unit)
		{
			switch (Unit)
			{
				case AngleUnits.None:		return string.Empty;
				case AngleUnits.Deg:		return "deg";
				case AngleUnits.Grad:		return "grad";
				case AngleUnits.Rad:		return "rad";
				default: throw new ArgumentException("Invalid unit");
			}
		}


		/// <summary>
		/// Formats with the invariant culture, so the decimal separator is always ".". For example,
		/// with significance 2 and Millimeters, 12.5f gives "12.5mm" and 3f gives "3mm".
		/// </summary>
		public static string ToLengthString(this float f)
		{
            return f.ToString(mLengthFormat, NumberFormatInfo.InvariantInfo) + mLengthUnitString;
		}


		/// <summary>
		/// Applies no number format to the integer; it only appends the current unit suffix.
		/// </summary>
		public static string ToLengthString(this int i)
		{
			return i + mLengthUnitString;
		}


		/// <summary>
		/// Works like ToLengthString but uses the angle format and the angle suffix, so with Deg,
		/// 45.5f gives "45.5deg".
		/// </summary>
		public static string ToAngleString(this float f)
		{
            return f.ToString(mAngleFormat, NumberFormatInfo.InvariantInfo) + mAngleUnitString;
		}


		public static string ToAngleString(this int i)
		{
			return i + mAngleUnitString;
		}


		public static string ToScalarString(this float f)
		{
			return f.ToString(mScalarFormat, NumberFormatInfo.InvariantInfo);
		}


		public static string ToScalarString(this int i)
		{
			return i.ToString();
		}


		/// <summary>
		/// Builds its own format from the Significance argument without touching or clamping the
		/// shared settings; for example, Significance 4 turns 1.23456f into "1.2346".
		/// </summary>
		public static string ToScalarString(this float f, uint Significance)
		{
			string Format = "0." + (new string('#', (int)Significance));
			return f.ToString(Format, NumberFormatInfo.InvariantInfo);
		}
	}


	public class SvgDocument : XmlDocument
	{
		/// <summary>
		/// Standard shares the value of None, so choosing Standard also means no DOCTYPE is
		/// written.
		/// </summary>
		public enum DTDs
		{
			None,
			Svg1_0,
			Svg1_1_Full,
			Svg1_1_Basic,
			Svg1_1_Tiny,

			Standard = None,
		}


		private const string cXmlVersion = "1.0";
		private const string cXmlEncoding = "utf-8";

		private const string cSvgIdentifier = "svg";
		private const string cXmlnsNamespacePrefix = "xmlns";
		private const string cXmlnsNamespaceURI = "http://www.w3.org/2000/svg";
		private const string cXlinkNamespacePrefix = "xlink";
		private const string cXlinkNamespaceURI = "http://www.w3.org/1999/xlink";

		/// <summary>
		/// Readonly and set once in the constructor, recording which DTD the document was built
		/// with.
		/// </summary>
		private readonly DTDs mAppliedDTD;


		internal DTDs AppliedDTD { get { return mAppliedDTD; } }


		public SvgDocument() : this(DTDs.None)
		{
		}


		/// <summary>
		/// Appends the declaration first and the DOCTYPE second, so a root element appended later
		/// lands after both, as XML requires. None has no DOCTYPE, and CreateDocumentType would
		/// throw for it.
		/// </summary>
		public SvgDocument(DTDs DTD) 
		{
			XmlDeclaration Declaration = CreateXmlDeclaration(cXmlVersion, cXmlEncoding, null);

			AppendChild(Declaration);

			if (DTD != DTDs.None)   // "Standard"
			{
				XmlDocumentType DocType = CreateDocumentType(DTD);
				AppendChild(DocType);
			}

			mAppliedDTD = DTD;
		}


		/// <summary>
		/// Creates a plain, unprefixed "xmlns" attribute carrying the SVG namespace URI, to be
		/// placed on an element as its default namespace declaration.
		/// </summary>
		internal static XmlAttribute CreateDefaultNamespaceDeclaration(SvgDocument Doc) 
		{
			XmlAttribute Space = Doc.CreateAttribute(cXmlnsNamespacePrefix);
			Space.Value = cXmlnsNamespaceURI;

			return Space;
		}


		internal static XmlAttribute CreateXlinkNamespaceDeclaration(SvgDocument Doc)
		{
			// Creates the qualified name "xmlns:xlink", which declares the xlink prefix for
			// attributes made by CreateXlinkNamespaceAttribute.
			XmlAttribute Space = Doc.CreateAttribute(string.Format("{0}:{1}", cXmlnsNamespacePrefix, cXlinkNamespacePrefix));
			Space.Value = cXlinkNamespaceURI;

			return Space;
		}


		/// <summary>
		/// Creates an attribute in the xlink namespace under the xlink prefix; for example,
		/// LocalName "href" yields xlink:href carrying Value.
		/// </summary>
		internal static XmlAttribute CreateXlinkNamespaceAttribute(SvgDocument Doc, string LocalName, string Value)
		{
			XmlAttribute Attribute = Doc.CreateAttribute(cXlinkNamespacePrefix, LocalName, cXlinkNamespaceURI);
			Attribute.Value = Value;

			return Attribute;
		}


		/// <summary>
		/// None and every SVG 1.1 DTD map to "1.1". Svg1_0 reuses cXmlVersion because that constant
		/// holds the same "1.0" text.
		/// </summary>
		internal static XmlAttribute CreateVersionAttribute(SvgDocument Doc, DTDs DTD)
		{
			XmlAttribute VersionAttribute = Doc.CreateAttribute("version");

			switch (DTD) 
			{
				case DTDs.None:         VersionAttribute.Value = "1.1"; break;
				case DTDs.Svg1_0:			VersionAttribute.Value = cXmlVersion; break;  //"1.0"
				case DTDs.Svg1_1_Full:
				case DTDs.Svg1_1_Basic:
				case DTDs.Svg1_1_Tiny:  VersionAttribute.Value = "1.1"; break;
				default: throw new ArgumentException("Invalid enum value.");
			}

			return VersionAttribute;
		}


		/// <summary>
		/// Has no case for None, so None throws ArgumentException, which is why the constructor
		/// only calls it for other DTDs. The final call is XmlDocument's own four-string overload.
		/// </summary>
		protected XmlDocumentType CreateDocumentType(DTDs DTD) 
		{
			string PublicIdentifier = string.Empty;
			string SystemIdentifier = string.Empty;

			switch (DTD)
			{
				case DTDs.Svg1_0:			PublicIdentifier = "-//W3C//DTD SVG 1.0//EN";
											SystemIdentifier = "http://www.w3.org/TR/2001/REC-SVG-20010904/DTD/svg10.dtd";
											break;

				case DTDs.Svg1_1_Full:		PublicIdentifier = "-//W3C//DTD SVG 1.1//EN";
											SystemIdentifier = "http://www.w3.org/Graphics/SVG/1.1/DTD/svg11.dtd";
											break;

				case DTDs.Svg1_1_Basic:		PublicIdentifier = "-//W3C//DTD SVG 1.1 Basic//EN";
											SystemIdentifier = "http://www.w3.org/Graphics/SVG/1.1/DTD/svg11-basic.dtd";
											break;

				case DTDs.Svg1_1_Tiny:		PublicIdentifier = "-//W3C//DTD SVG 1.1 Tiny//EN";
											SystemIdentifier = "http://www.w3.org/Graphics/SVG/1.1/DTD/svg11-tiny.dtd";
											break;

				default: throw new ArgumentException("Invalid enum value.");
			}

			return CreateDocumentType(cSvgIdentifier, PublicIdentifier, SystemIdentifier, null);
		}
	}


	/// <summary>
	/// Builds an XmlElement with no prefix and no namespace URI, owned by the given SvgDocument;
	/// ElemName keeps the local name passed in.
	/// </summary>
	public abstract class BaseElement : XmlElement
	{
		private readonly string mElemName;

		public string ElemName { get { return mElemName; } }


		protected BaseElement(string ElemName, SvgDocument Doc) : base(null, ElemName, null, Doc)
		{
			// Rejects a null or empty name, but only after the base XmlElement constructor has
			// already run with it.
			if (string.IsNullOrEmpty(ElemName)) { throw new ArgumentException("Not a valid argument"); }
			mElemName = ElemName;
		}


		/// <summary>
		/// Writes the attribute's ToString text under its AttrName. SetAttribute replaces any
		/// existing attribute of that name, so adding twice keeps the last value. IsEmpty is not
		/// consulted, so an attribute in its default state is still written, for example as an
		/// empty value.
		/// </summary>
		public void AddAttribute(IAttribute Attr)
		{
			if (Attr == null) { throw new ArgumentNullException("Argument is null"); }

			SetAttribute(Attr.AttrName, Attr.ToString());
		}
	}
}

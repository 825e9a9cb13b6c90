using System;
using System.Drawing;
using System.Reflection;

namespace Svg {
	public class StyleAttribute: IAttribute {
		#region Constants
		
		public const string cAttrName = "style";
		
		private const string cAttrNameStroke = "stroke";
		private const string cAttrNameStrokeOpacity = "stroke-opacity";
		private const string cAttrNameStrokeWidth = "stroke-width";
		private const string cAttrNameStrokeDasharray = "stroke-dasharray";
		private const string cAttrNameStrokeLinecap = "stroke-linecap";
		private const string cAttrNameStrokeLinejoin = "stroke-linejoin";
		private const string cAttrNameStrokeMiterlimit = "stroke-miterlimit";
		private const string cAttrNameFill = "fill";
		private const string cAttrNameFillOpacity = "fill-opacity";
		private const string cAttrNameFillRule = "fill-rule";
		private const string cAttrNameFontSize = "font-size";
		private const string cAttrNameFontWeight = "font-weight";
		private const string cAttrNameFontStyle = "font-style";
		private const string cAttrNameTextAnchor = "text-anchor";
		private const string cAttrNameMarker = "marker";
		private const string cAttrNameMarkerStart = "marker-start";
		private const string cAttrNameMarkerMid = "marker-mid";
		private const string cAttrNameMarkerEnd = "marker-end";
		private const string cAttrNameClipPath = "clip-path";
		
		#endregion
		#region Static members
		
		private static ColorRepresentationPreferences mColorRepresentationPreference = ColorRepresentationPreferences.Hexadecimal;
		
		/// <summary>
		/// Gets the preferred representation of colours.
		/// </summary>
		public static ColorRepresentationPreferences ColorRepresentationPreference {
			get { return mColorRepresentationPreference;}
			set { mColorRepresentationPreference = value;}
		}
		
		private static Common.LengthUnits mFontSizeUnitPreference = Common.LengthUnits.User;
		
		/// <summary>
		/// Gets the preferred font size measure unit.
		/// </summary>
		public static Common.LengthUnits FontSizeUnitPreference {
			get { return mFontSizeUnitPreference;}
			set { mFontSizeUnitPreference = value;}
		}
		
		
		#endregion
		#region Member Variables
		
		private string mStroke;
		private float? mStrokeOpacity;
		private float? mStrokeWidth;
		private float[] mStrokeDasharray;
		private StrokeLinecapOptions? mStrokeLinecap;
		private StrokeLinejoinOptions? mStrokeLinejoin;
		private float? mStrokeMiterlimit;
		private string mFill;
		private float? mFillOpacity;
		private FillRuleOptions? mFillRule;
		private float? mFontSize;
		private FontWeightOptions? mFontWeight;
		private FontStyleOptions? mFontStyle;
		private TextAnchorOptions? mTextAnchor;
		private string mMarker;
		private string mMarkerStart;
		private string mMarkerMid;
		private string mMarkerEnd;
		private string mClipPath;
		
		#endregion
		#region Enums
		
		public enum ColorKeywordNames {
			none, aliceblue, antiquewhite, aqua, aquamarine, azure, beige, bisque, black, blanchedalmond, blue, blueviolet,
			brown, burlywood, cadetblue, chartreuse, chocolate, coral, cornflowerblue, cornsilk, crimson, cyan, darkblue,
			darkcyan, darkgoldenrod, darkgray, darkgreen, darkgrey, darkkhaki, darkmagenta, darkolivegreen, darkorange,
			darkorchid, darkred, darksalmon, darkseagreen, darkslateblue, darkslategray, darkslategrey, darkturquoise,
			darkviolet, deeppink, deepskyblue, dimgray, dimgrey, dodgerblue, firebrick, floralwhite, forestgreen, fuchsia,
			gainsboro, ghostwhite, gold, goldenrod, gray, grey, green, greenyellow, honeydew, hotpink, indianred, indigo,
			ivory, khaki, lavender, lavenderblush, lawngreen, lemonchiffon, lightblue, lightcoral, lightcyan,
			lightgoldenrodyellow, lightgray, lightgreen, lightgrey, lightpink, lightsalmon, lightseagreen, lightskyblue,
			lightslategray, lightslategrey, lightsteelblue, lightyellow, lime, limegreen, linen, magenta, maroon,
			mediumaquamarine, mediumblue, mediumorchid, mediumpurple, mediumseagreen, mediumslateblue, mediumspringgreen,
			mediumturquoise, mediumvioletred, midnightblue, mintcream, mistyrose, moccasin, navajowhite, navy, oldlace,
			olive, olivedrab, orange, orangered, orchid, palegoldenrod, palegreen, paleturquoise, palevioletred,
			papayawhip, peachpuff, peru, pink, plum, powderblue, purple, red, rosybrown, royalblue, saddlebrown, salmon,
			sandybrown, seagreen, seashell, sienna, silver, skyblue, slateblue, slategray, slategrey, snow, springgreen,
			steelblue, tan, teal, thistle, tomato, turquoise, violet, wheat, white, whitesmoke, yellow, yellowgreen
		}
		
		public enum ColorRepresentationPreferences {
			Hexadecimal, Decimal, Percentage
		}
		
		public enum FillRuleOptions {
			nonzero, evenodd, inherit
		}
		
		public enum FontStyleOptions {
			normal, italic, oblique, inherit
		}
		
		public enum FontWeightOptions {
			normal, bold, bolder, lighter, inherit
		}
		
		public enum StrokeLinecapOptions {
			butt, round, square, inherit
		}
		
		public enum StrokeLinejoinOptions {
			miter, round, bevel, inherit
		}
		
		public enum TextAnchorOptions {
			start, middle, end, inherit
		}
		
		#endregion
		
		#region Constructors/Destructor
		
		public StyleAttribute() {
			;
		} // StyleAttribute
		
		public StyleAttribute(string Stroke, string Fill) : this() {
			mStroke = Stroke;
			mFill = Fill;
		} // StyleAttribute
		
		public StyleAttribute(string Stroke, string Fill, float StrokeWidth) : this(Stroke,Fill) {
			mStrokeWidth = StrokeWidth;
		} // StyleAttribute
		
		public StyleAttribute(string Stroke, string Fill, float StrokeOpacity, float FillOpacity, float StrokeWidth) : this(Stroke,Fill,StrokeWidth) {
			mStrokeOpacity = StrokeOpacity;
			mFillOpacity = FillOpacity;
		} // StyleAttribute
		
		public StyleAttribute(StyleAttribute Attr) {
			// The copy walks this type's own public instance properties and copies each one that
			// has a setter, so a new property with a setter is copied without change here. The
			// dash array is shared with the source, not cloned, so changing its elements changes
			// both objects.
			foreach(PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				if(pi.CanWrite) pi.SetValue(this,pi.GetValue(Attr,null),null);
			}
		} // StyleAttribute
		
		#endregion
		#region Static methods
		
		/// <summary>
		/// Converts a System.Drawing.Color into an SVG style attribute colour string.
		/// </summary>
		/// <param name="Clr">System.Drawing.Color to convert.</param>
		/// <returns>String representation of the colour conforming to SVG 1.1</returns>
		public static string ColorToString(Color Clr) {
			// An empty colour and Color.Transparent both become "none", so any alpha value is
			// dropped, and other colours keep only their red, green and blue parts.
			if(Clr.IsEmpty || (Clr == Color.Transparent)) return "none";
			
			// The format comes from a static setting shared by every caller, so changing it
			// affects all later conversions, including those on other threads.
			switch(mColorRepresentationPreference) {
				case ColorRepresentationPreferences.Hexadecimal :
					return string.Format("#{0:X2}{1:X2}{2:X2}",Clr.R,Clr.G,Clr.B);
				case ColorRepresentationPreferences.Decimal :
					return string.Format("rgb({0}, {1}, {2})",Clr.R.ToString(),Clr.G.ToString(),Clr.B.ToString());
				case ColorRepresentationPreferences.Percentage :
					// Percentages are rounded to whole numbers, for example R = 128 gives
					// 100*128/255 = 50.2, written as "50%".
					return string.Format("rgb({0:F0}%, {1:F0}%, {2:F0}%)",100*Clr.R/255.0,100*Clr.G/255.0,100*Clr.B/255.0);
				default :
					// This line is reached only when an integer that is not a defined member is
					// cast to the enum.
					throw new Exception("Invalid enum value");
			} // switch
		} // ColorToString
		
		#endregion;
		#region Properties
		
		public string AttrName {
			get { return cAttrName;}
		} // AttrName
		
		public bool IsEmpty {
			get {
				// A style counts as empty only when every settable string property is null or
				// empty and every settable nullable property has no value. The dash array is
				// neither a string nor a nullable type, so setting it alone leaves the style
				// empty.
				foreach(PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if(pi.CanWrite) {
						if(pi.PropertyType == typeof(string)) {
							if(!string.IsNullOrEmpty(pi.GetValue(this,null) as string)) return false;
						} else {
							if(pi.PropertyType.IsGenericType && (pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))) {
								if(pi.GetValue(this,null) != null) return false;
							} // if
						} // if
					} // if
				} // foreach
				return true;
			}
		} // IsEmpty
		
		/// <summary>
		/// Gets or sets the shape's outline colour.
		/// </summary>
		public string Stroke {
			get { return mStroke;}
			set { mStroke = value;}
		} // Stroke
		
		/// <summary>
		/// Gets or sets the opacity with which the shape's outline shall be drawn.
		/// The value shall be a scalar between 0 and 1.
		/// </summary>
		public float? StrokeOpacity {
			get { return mStrokeOpacity;}
			set { mStrokeOpacity = value;}
		} // StrokeOpacity
		
		/// <summary>
		/// Gets or sets the width of the shape's outline.
		/// </summary>
		public float? StrokeWidth {
			get { return mStrokeWidth;}
			set { mStrokeWidth = value;}
		} // StrokeWidth
		
		/// <summary>
		/// Gets or sets the dash specification of the outline.
		/// The first value represents the on length, the second the off length,
		/// the third the on length again and so on.
		/// </summary>
		public float[] StrokeDasharray {
			get { return mStrokeDasharray;}
			set { mStrokeDasharray = value;}
		} // StrokeDasharray
		
		/// <summary>
		/// Gets or sets the style of the cap of the outline.
		/// </summary>
		public StrokeLinecapOptions? StrokeLinecap {
			get { return mStrokeLinecap;}
			set { mStrokeLinecap = value;}
		} // StrokeLinecap
		
		/// <summary>
		/// Gets or sets the outline line join style.
		/// </summary>
		public StrokeLinejoinOptions? StrokeLinejoin {
			get { return mStrokeLinejoin;}
			set { mStrokeLinejoin = value;}
		} // StrokeLinejoin
		
		/// <summary>
		/// Gets or sets the miter limit.
		/// </summary>
		public float? StrokeMiterlimit {
			get { return mStrokeMiterlimit;}
			set { mStrokeMiterlimit = value;}
		} // StrokeMiterlimit
		
		/// <summary>
		/// Gets or sets the shape's fill colour.
		/// </summary>
		public string Fill {
			get { return mFill;}
			set { mFill = value;}
		} // Fill
		
		/// <summary>
		/// Gets or sets the opacity with which the shape shall be filled.
		/// The value shall be a scalar between 0 and 1.
		/// </summary>
		public float? FillOpacity {
			get { return mFillOpacity;}
			set { mFillOpacity = value;}
		} // FillOpacity
		
		/// <summary>
		/// Gets or sets the fill rule.
		/// </summary>
		public FillRuleOptions? FillRule {
			get { return mFillRule;}
			set { mFillRule = value;}
		} // FillRule
		
		/// <summary>
		/// Gets or sets the fonts size of text.
		/// </summary>
		public float? FontSize {
			get { return mFontSize;}
			set { mFontSize = value;}
		} // FontSize
		
		/// <summary>
		/// Gets or sets the fonts weight of text.
		/// </summary>
		public FontWeightOptions? FontWeight {
			get { return mFontWeight;}
			set { mFontWeight = value;}
		} // FontWeight
		
		/// <summary>
		/// Gets or sets the font style of text.
		/// </summary>
		public FontStyleOptions? FontStyle {
			get { return mFontStyle;}
			set { mFontStyle = value;}
		} // FontStyle
		
		/// <summary>
		/// Gets or sets the text anchor option of text.
		/// </summary>
		public TextAnchorOptions? TextAnchor {
			get { return mTextAnchor;}
			set { mTextAnchor = value;}
		} // TextAnchor
		
		/// <summary>
		/// Gets or sets the marker element that should be drawn at all vertices
		/// of the path, unless that SVG element specifies a 'marker-start',
		/// 'marker-mid' or 'marker-end' attributes of its own.
		/// </summary>
		public string Marker {
			get { return mMarker;}
			set { mMarker = value;}
		} // Marker
		
		/// <summary>
		/// Gets or sets the marker element that should be drawn at the start vertex
		/// of the path unless that SVG element specifies a 'marker-start' attribute
		/// of its own.
		/// </summary>
		public string MarkerStart {
			get { return mMarkerStart;}
			set { mMarkerStart = value;}
		} // MarkerStart
		
		/// <summary>
		/// Gets or sets the marker element that should be drawn at the mid vertices
		/// of the path unless that SVG element specifies a 'marker-mid' attribute
		/// of its own.
		/// </summary>
		public string MarkerMid {
			get { return mMarkerMid;}
			set { mMarkerMid = value;}
		} // MarkerMid
		
		/// <summary>
		/// Gets or sets the marker element that should be drawn at the end vertices
		/// of the path unless that SVG element specifies a 'marker-end' attribute
		/// of its own.
		/// </summary>
		public string MarkerEnd {
			get { return mMarkerEnd;}
			set { mMarkerEnd = value;}
		} // MarkerEnd
		
		/// <summary>
		/// Gets or sets the clip path that should be applied to this element.
		/// </summary>
		public string ClipPath {
			get { return mClipPath;}
			set { mClipPath = value;}
		} // ClipPath
		
		#endregion
		#region Other methods
		
		/// <summary>
		/// Creates a copy of this style attribute object.
		/// </summary>
		/// <returns>The created copy.</returns>
		public StyleAttribute Copy() {
			return new StyleAttribute(this);
		} // Copy
		
		public override bool Equals(object obj) {
			if(obj == null) return false;
			if(this == obj) return true;
			if(GetType() != obj.GetType()) return false;
			// Equality compares the same set of settable properties as the copy constructor, using
			// Object.Equals. Two different dash arrays with the same contents therefore count as
			// unequal, because arrays compare by reference.
			foreach(PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				if(pi.CanWrite) {
					if(!Object.Equals(pi.GetValue(this,null),pi.GetValue(obj,null))) return false;
				} // if
			} // foreach
			return true;
		} // Equals
		
		public override int GetHashCode() {
			int val = 0;
			// The hash combines the same properties with XOR, so equal objects always get equal
			// hashes. Null properties are skipped, which makes an empty style hash to 0.
			foreach(PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				if(pi.CanWrite) {
					object obj = pi.GetValue(this,null);
					if(obj != null) val ^= obj.GetHashCode();
				} // if
			} // foreach
			return val;
		} // GetHashCode
		
		/// <summary>
		/// Retrieves a string representation of this object conforming to this attribute/property's SVG namesake.
		/// </summary>
		/// <returns>String conforming to the respective SVG specification.</returns>
		public override string ToString() {
			// Each part is appended as " name: value;", and the leading space is trimmed at the
			// end. For example, stroke "red" with width 2 gives "stroke: red; stroke-width: ..."
			// with the number in the form Common.ToScalarString produces.
			string formatS = "{0} {1}: {2};";
			string strRet = string.Empty;
			
			if(!string.IsNullOrEmpty(mStroke)) strRet = string.Format(formatS,strRet,cAttrNameStroke,mStroke);
			
			// Opacities and the stroke width are written with precision 2, while the dash lengths,
			// miter limit and font size use 1.
			if(mStrokeOpacity != null) strRet = string.Format(formatS,strRet,cAttrNameStrokeOpacity,Common.ToScalarString((float)mStrokeOpacity,2));
			
			if(mStrokeWidth != null) strRet = string.Format(formatS,strRet,cAttrNameStrokeWidth,Common.ToScalarString((float)mStrokeWidth,2));
			
			if((mStrokeDasharray != null) && (mStrokeDasharray.Length > 0)) {
				var strDash = Common.ToScalarString(mStrokeDasharray[0],1);
				for(int i = 1;i < mStrokeDasharray.Length;i++) strDash = string.Format("{0}, {1}",strDash,Common.ToScalarString(mStrokeDasharray[i],1));
				strRet = string.Format(formatS,strRet,cAttrNameStrokeDasharray,strDash);
			} // if
			
			if(mStrokeLinecap != null) strRet = string.Format(formatS,strRet,cAttrNameStrokeLinecap,mStrokeLinecap.ToString());
			
			if(mStrokeLinejoin != null) strRet = string.Format(formatS,strRet,cAttrNameStrokeLinejoin,mStrokeLinejoin.ToString());
			
			if(mStrokeMiterlimit != null) strRet = string.Format(formatS,strRet,cAttrNameStrokeMiterlimit,Common.ToScalarString((float)mStrokeMiterlimit,1));
			
			if(!string.IsNullOrEmpty(mFill)) strRet = string.Format(formatS,strRet,cAttrNameFill,mFill);
			
			if(mFillOpacity != null) strRet = string.Format(formatS,strRet,cAttrNameFillOpacity,Common.ToScalarString((float)mFillOpacity,2));
			
			if(mFillRule != null) strRet = string.Format(formatS,strRet,cAttrNameFillRule,mFillRule.ToString());
			
			// The unit comes from the static FontSizeUnitPreference, which is read at the time the
			// string is built, not stored with this object.
			if(mFontSize != null) strRet = string.Format(formatS,strRet,cAttrNameFontSize,string.Format("{0}{1}",Common.ToScalarString((float)mFontSize,1),Common.LengthUnitsToString(FontSizeUnitPreference)));
			
			if(mFontWeight != null) strRet = string.Format(formatS,strRet,cAttrNameFontWeight,mFontWeight.ToString());
			
			if(mFontStyle != null) strRet = string.Format(formatS,strRet,cAttrNameFontStyle,mFontStyle.ToString());
			
			if(mTextAnchor != null) strRet = string.Format(formatS,strRet,cAttrNameTextAnchor,mTextAnchor.ToString());
			
			// When Marker is set, it takes the place of the start, mid and end markers, and those
			// three are not written at all.
			if(!string.IsNullOrEmpty(mMarker)) {
				strRet = string.Format(formatS,strRet,cAttrNameMarker,IdAttribute.ToRefId(mMarker));
			} else {
				if(!string.IsNullOrEmpty(mMarkerStart)) strRet = string.Format(formatS,strRet,cAttrNameMarkerStart,IdAttribute.ToRefId(mMarkerStart));
				if(!string.IsNullOrEmpty(mMarkerMid)) strRet = string.Format(formatS,strRet,cAttrNameMarkerMid,IdAttribute.ToRefId(mMarkerMid));
				if(!string.IsNullOrEmpty(mMarkerEnd)) strRet = string.Format(formatS,strRet,cAttrNameMarkerEnd,IdAttribute.ToRefId(mMarkerEnd));
			} // if
			
			if(!string.IsNullOrEmpty(mClipPath)) strRet = string.Format(formatS,strRet,cAttrNameClipPath,IdAttribute.ToRefId(mClipPath));
			
			// Trim also gives an empty string when nothing is set.
			strRet = strRet.Trim();
			
			return strRet;
		} // ToString
		
		#endregion
	} // StyleAttribute
} // Svg

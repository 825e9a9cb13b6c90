/*
 * Builds SVG text elements placed at x and y with a font-family attribute and an optional style.
 * The integer and Point overloads chain to the int constructor, while the PointF overloads write
 * the float coordinates directly. The displayed string is added afterwards with SetText.
 */
using System.Drawing;

namespace Svg {
	/// <summary>Text element of SVG documents</summary>
	public class TextElement : BaseElement {
		/// <summary>Name of "text" elements</summary>
		public const string cElemName = "text";
		/// <summary>Name of "x" attributes</summary>
		public const string cAttrNameX = "x";
		/// <summary>Name of "y" attributes</summary>
		public const string cAttrNameY = "y";
		/// <summary>Name of "font-family" attributes</summary>
		public const string cAttrNameFontFamily = "font-family";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc) : base(cElemName, Doc) { }
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, int X, int Y, string FontFamily) : this(Doc) {
			// Coordinates pass through Common.ToLengthString, while the font family is written
			// exactly as given.
			SetAttribute(cAttrNameX, Common.ToLengthString(X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Y));
			SetAttribute(cAttrNameFontFamily, FontFamily);
		}
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, int X, int Y, string FontFamily, StyleAttribute Style) : this(Doc, X, Y, FontFamily) {
			// The style is added after x, y and font-family have been set by the chained
			// constructor.
			AddAttribute(Style);
		}
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, Point Point, string FontFamily) : this(Doc, Point.X, Point.Y, FontFamily) { }
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, Point Point, string FontFamily, StyleAttribute Style) : this(Doc, Point.X, Point.Y, FontFamily, Style) { }
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, PointF Point, string FontFamily) : this(Doc) {
			// This repeats the attribute setup instead of chaining to the int constructor, so
			// fractional coordinates such as 3.5 are kept.
			SetAttribute(cAttrNameX, Common.ToLengthString(Point.X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Point.Y));
			SetAttribute(cAttrNameFontFamily, FontFamily);
		}
		/// <summary>Constructor</summary>
		public TextElement(SvgDocument Doc, PointF Point, string FontFamily, StyleAttribute Style) : this(Doc, Point, FontFamily) {
			// The PointF variant adds the style after the float coordinates have been written.
			AddAttribute(Style);
		}
		//--------------------------------------------------
		/// <summary>Set the inner text of this element</summary>
		/// <param name="Text">Inner text of this element</param>
		public void SetText(string Text) {
			// Only null is rejected; an empty string is accepted and assigned.
			if (Text == null) {
				throw new System.ArgumentNullException("Argument is null");
			} else {
				// The text is set through InnerText, not as an attribute.
				InnerText = Text;
			}
		}
	}
}

/*
 * Builds SVG image elements that point at an external file and may carry a position and a size.
 * Every constructor that takes RefFile passes through the protected (Doc, RefFile) constructor,
 * which rejects a missing reference and attaches the href. The integer overloads chain down to the
 * (Doc, RefFile, Width, Height) constructor. The float overloads chain to the SizeF one, so width
 * and height are always written before x and y. The one-argument constructor is the only one that
 * makes an element without an href.
 */
using System.Drawing;

namespace Svg {
	/// <summary>Image element of SVG documents</summary>
	public class ImageElement : BaseElement {
		/// <summary>Name of "image" elements</summary>
		public const string cElemName = "image";

		/// <summary>Name of "href" attributes</summary>
		public const string cAttrNameHref = "href";
		/// <summary>Name of "x" attributes</summary>
		public const string cAttrNameX = "x";
		/// <summary>Name of "y" attributes</summary>
		public const string cAttrNameY = "y";
		/// <summary>Name of "width" attributes</summary>
		public const string cAttrNameWidth = "width";
		/// <summary>Name of "height" attributes</summary>
		public const string cAttrNameHeight = "height";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc) : base(cElemName, Doc) { }
		/// <summary>Constructor</summary>
		protected ImageElement(SvgDocument Doc, string RefFile) : this(Doc) {
			// Both null and "" throw ArgumentException, so no element built through this path has
			// an empty reference.
			if (string.IsNullOrEmpty(RefFile)) {
				throw new System.ArgumentException("Invalid argument");
			} else {
				// The href is built as a separate node by
				// SvgDocument.CreateXlinkNamespaceAttribute and attached with SetAttributeNode,
				// rather than set by name like the other attributes.
				SetAttributeNode(SvgDocument.CreateXlinkNamespaceAttribute(Doc, cAttrNameHref, RefFile));
			}
		}
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, int Width, int Height) : this(Doc, RefFile) {
			// The Size and Point overloads also end here, because Size.Width and Size.Height are
			// already ints.
			SetAttribute(cAttrNameWidth, Common.ToLengthString(Width));
			SetAttribute(cAttrNameHeight, Common.ToLengthString(Height));
		}
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, int X, int Y, int Width, int Height) : this(Doc, RefFile, Width, Height) {
			// These lines run after the chained constructor has set width and height, so x and y
			// are added last.
			SetAttribute(cAttrNameX, Common.ToLengthString(X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Y));
		}
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, Size Size) : this(Doc, RefFile, Size.Width, Size.Height) { }
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, Point Origin, Size Size) : this(Doc, RefFile, Origin.X, Origin.Y, Size.Width, Size.Height) { }
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, SizeF Size) : this(Doc, RefFile) {
			// This overload sets the SizeF values directly instead of chaining to the int
			// constructor, so fractional sizes such as 10.5 are not cut to int.
			SetAttribute(cAttrNameWidth, Common.ToLengthString(Size.Width));
			SetAttribute(cAttrNameHeight, Common.ToLengthString(Size.Height));
		}
		/// <summary>Constructor</summary>
		public ImageElement(SvgDocument Doc, string RefFile, PointF Origin, SizeF Size) : this(Doc, RefFile, Size) {
			SetAttribute(cAttrNameX, Common.ToLengthString(Origin.X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Origin.Y));
		}
		//--------------------------------------------------
		/// <summary>Mark this element as having an unpreserved aspect ratio</summary>
		public void SetUnpreservedAspectRatio() {
			// Each call creates and adds a new PreserveAspectRatioAttribute.
			PreserveAspectRatioAttribute AspectRatioAttr = new PreserveAspectRatioAttribute();
			AspectRatioAttr.SetUnpreservedAspectRatio();
			AddAttribute(AspectRatioAttr);
		}
	}
}

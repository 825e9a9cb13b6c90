/*
 * Builds SVG pattern elements, which are containers whose children form the tile. The constructors
 * set width and height, optionally x and y, and optionally patternTransform. The int, Size and
 * Point overloads all chain down to the (Doc, Width, Height) constructor. The SizeF and PointF
 * overloads chain to the (Doc, SizeF) constructor instead, which keeps fractional values.
 * SetReferenceUnits and SetUnpreservedAspectRatio are meant to be called after construction to add
 * the unit and aspect-ratio attributes.
 */
using System.Drawing;

namespace Svg {
	/// <summary>Pattern element of SVG documents</summary>
	public class PatternElement : ContainerElement {
		/// <summary>Name of "pattern" elements</summary>
		public const string cElemName = "pattern";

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
		/// <summary>Name of "patternTransform" attributes</summary>
		public const string cAttrNamePatternTransform = "patternTransform";
		/// <summary>Name of "patternUnits" attributes</summary>
		public const string cAttrNamePatternUnits = "patternUnits";
		/// <summary>Name of "patternContentUnits" attributes</summary>
		public const string cAttrNamePatternContentUnits = "patternContentUnits";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc) : base(cElemName, Doc) { }
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, int Width, int Height) : this(Doc) {
			// Every integer-based constructor ends up here, so width and height are always the
			// first attributes set after the element name.
			SetAttribute(cAttrNameWidth, Common.ToLengthString(Width));
			SetAttribute(cAttrNameHeight, Common.ToLengthString(Height));
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, int Width, int Height, TransformAttribute Transform) : this(Doc, Width, Height) {
			// The transform is stored as the text from Transform.ToString(). A null Transform
			// throws NullReferenceException here.
			SetAttribute(cAttrNamePatternTransform, Transform.ToString());
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, int X, int Y, int Width, int Height) : this(Doc, Width, Height) {
			// This runs after the chained (Doc, Width, Height) constructor, so x and y follow
			// width and height.
			SetAttribute(cAttrNameX, Common.ToLengthString(X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Y));
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, int X, int Y, int Width, int Height, TransformAttribute Transform) : this(Doc, X, Y, Width, Height) {
			// This chains to the X/Y/Width/Height constructor rather than to the transform
			// constructor, so the attribute order is width, height, x, y and then
			// patternTransform.
			SetAttribute(cAttrNamePatternTransform, Transform.ToString());
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, Size Size) : this(Doc, Size.Width, Size.Height) { }
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, Size Size, TransformAttribute Transform) : this(Doc, Size.Width, Size.Height, Transform) { }
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, Point Origin, Size Size) : this(Doc, Origin.X, Origin.Y, Size.Width, Size.Height) { }
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, Point Origin, Size Size, TransformAttribute Transform) : this(Doc, Origin.X, Origin.Y, Size.Width, Size.Height, Transform) { }
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, SizeF Size) : this(Doc) {
			// Uses the float overload of ToLengthString directly, so a SizeF of 12.5 by 8 is not
			// truncated the way a conversion to the int constructor would truncate it.
			SetAttribute(cAttrNameWidth, Common.ToLengthString(Size.Width));
			SetAttribute(cAttrNameHeight, Common.ToLengthString(Size.Height));
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, SizeF Size, TransformAttribute Transform) : this(Doc, Size) {
			// Same text conversion as the integer overloads; only the width and height that come
			// before it differ.
			SetAttribute(cAttrNamePatternTransform, Transform.ToString());
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, PointF Origin, SizeF Size) : this(Doc, Size) {
			// Chains to the SizeF constructor and then sets x and y, matching the order used by
			// the integer overloads.
			SetAttribute(cAttrNameX, Common.ToLengthString(Origin.X));
			SetAttribute(cAttrNameY, Common.ToLengthString(Origin.Y));
		}
		/// <summary>Constructor</summary>
		public PatternElement(SvgDocument Doc, PointF Origin, SizeF Size, TransformAttribute Transform) : this(Doc, Origin, Size) {
			// Adds patternTransform last, after width, height, x and y have been written by the
			// chained constructors.
			SetAttribute(cAttrNamePatternTransform, Transform.ToString());
		}
		//--------------------------------------------------
		/// <summary>Set reference units options for this element</summary>
		public void SetReferenceUnits(Common.ReferenceUnitsOptions? PatternUnits, Common.ReferenceUnitsOptions? PatternContentUnits) {
			// Each argument is independent, so passing null leaves that attribute untouched, and
			// passing (null, null) changes nothing.
			if (PatternUnits != null) {
				SetAttribute(cAttrNamePatternUnits, PatternUnits.Value.ToString());
			}
			// The enum member name is written as the value, as with patternUnits above.
			if (PatternContentUnits != null) {
				SetAttribute(cAttrNamePatternContentUnits, PatternContentUnits.Value.ToString());
			}
		}
		//--------------------------------------------------
		/// <summary>Mark this element as having an unpreserved aspect ratio</summary>
		public void SetUnpreservedAspectRatio() {
			// Each call creates and adds a new PreserveAspectRatioAttribute, as in ImageElement.
			PreserveAspectRatioAttribute AspectRatioAttr = new PreserveAspectRatioAttribute();
			AspectRatioAttr.SetUnpreservedAspectRatio();
			AddAttribute(AspectRatioAttr);
		}
	}
}

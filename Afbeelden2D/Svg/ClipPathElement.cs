/*
 * Builds SVG clipPath elements that carry an id and, optionally, the clipPathUnits and clip-rule
 * attributes. Every constructor first runs the (Doc, Id) constructor, which adds the id, and then
 * writes its optional attributes as text from enum values.
 */
namespace Svg {
	/// <summary>ClipPath element of SVG documents</summary>
	public class ClipPathElement : BaseElement {
		/// <summary>ClipRule options</summary>
		public enum ClipRuleOptions {
			/// <summary>nonzero option</summary>
			nonzero,
			/// <summary>evenodd option</summary>
			evenodd,
			/// <summary>inherit option</summary>
			inherit
		}
		//--------------------------------------------------
		/// <summary>Name of "clipPath" element</summary>
		public const string cElemName = @"clipPath";
		/// <summary>Name of "clipPathUnits" attribute</summary>
		public const string cAttrNameClipPathUnits = @"clipPathUnits";
		/// <summary>Name of "clipRule" attribute</summary>
		public const string cAttrNameClipRule = @"clip-rule";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public ClipPathElement(SvgDocument Doc, string Id) : base(cElemName, Doc) {
			// The id is always added, so every clipPath made here carries one.
			AddAttribute(new IdAttribute(Id));
		}
		/// <summary>Constructor</summary>
		public ClipPathElement(SvgDocument Doc, string Id, Common.ReferenceUnitsOptions ClipPathUnits) : this(Doc, Id) {
			// Enum ToString yields the member name, so the attribute text is the name of the
			// chosen ReferenceUnitsOptions member.
			SetAttribute(cAttrNameClipPathUnits, ClipPathUnits.ToString());
		}
		/// <summary>Constructor</summary>
		public ClipPathElement(SvgDocument Doc, string Id, ClipRuleOptions ClipRule) : this(Doc, Id) {
			// The ClipRuleOptions member names double as the written values, so
			// ClipRuleOptions.evenodd becomes clip-rule="evenodd".
			SetAttribute(cAttrNameClipRule, ClipRule.ToString());
		}
		/// <summary>Constructor</summary>
		public ClipPathElement(SvgDocument Doc, string Id, Common.ReferenceUnitsOptions ClipPathUnits, ClipRuleOptions ClipRule) : this(Doc, Id) {
			// This constructor chains straight to the (Doc, Id) constructor and not to the
			// single-option ones, so it sets both attributes itself.
			SetAttribute(cAttrNameClipPathUnits, ClipPathUnits.ToString());
			SetAttribute(cAttrNameClipRule, ClipRule.ToString());
		}
	}
}

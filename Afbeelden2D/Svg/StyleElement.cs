namespace Svg {
	/// <summary>Style element of SVG documents holding a CSS style sheet</summary>
	public class StyleElement : BaseElement {
		/// <summary>Name of "style" elements</summary>
		public const string cElemName = "style";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public StyleElement(SvgDocument Doc, string Css) : base(cElemName, Doc) {
			SetAttribute("type", "text/css");
			AppendChild(Doc.CreateCDataSection(Css));
		}
		/// <summary>Constructor: the style sheet has a title, by which scripts find it</summary>
		public StyleElement(SvgDocument Doc, string Css, string Title) : this(Doc, Css) {
			SetAttribute("title", Title);
		}
	}
}

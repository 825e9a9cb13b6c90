namespace Svg {
	/// <summary>Base of SVG elements that hold other elements (svg, defs, symbol, g, pattern)</summary>
	public abstract class ContainerElement : BaseElement {
		/// <summary>Constructor</summary>
		protected ContainerElement(string ElemName, SvgDocument Doc) : base(ElemName, Doc) { }
	}
}

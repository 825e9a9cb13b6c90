namespace Svg {
	/// <summary>Marker element of SVG documents; the marker turns with the line it is drawn on</summary>
	public class MarkerElement : BaseElement {
		/// <summary>Name of "marker" elements</summary>
		public const string cElemName = "marker";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public MarkerElement(SvgDocument Doc, string Id, float MarkerWidth, float MarkerHeight, float RefX, float RefY) : base(cElemName, Doc) {
			AddAttribute(new IdAttribute(Id));
			SetAttribute("markerWidth", Common.ToLengthString(MarkerWidth));
			SetAttribute("markerHeight", Common.ToLengthString(MarkerHeight));
			SetAttribute("refX", Common.ToScalarString(RefX));
			SetAttribute("refY", Common.ToScalarString(RefY));
			SetAttribute("orient", "auto");
		}
		//--------------------------------------------------
		/// <summary>Sets the drawing of the marker, in place of any earlier one</summary>
		public void SetMarker(BaseElement Marker) {
			RemoveAll();
			AppendChild(Marker);
		}
	}
}

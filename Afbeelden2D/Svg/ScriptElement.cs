using System;

namespace Svg {
	/// <summary>Script element of SVG documents: a linked script file or a script in the document</summary>
	public class ScriptElement : BaseElement {
		/// <summary>Script languages</summary>
		public enum ContentTypes {
			/// <summary>JavaScript (ECMAScript)</summary>
			JavaScript
		}
		//--------------------------------------------------
		/// <summary>Name of "script" elements</summary>
		public const string cElemName = "script";
		/// <summary>Name of "href" attributes (xlink namespace)</summary>
		public const string cAttrNameHref = "href";
		//--------------------------------------------------
		/// <summary>Constructor</summary>
		public ScriptElement(SvgDocument Doc, ContentTypes ContentType) : base(cElemName, Doc) {
			SetAttribute("type", "text/ecmascript");
		}
		/// <summary>Constructor: the script is read from the file or URL Href</summary>
		public ScriptElement(SvgDocument Doc, string Href) : this(Doc, ContentTypes.JavaScript) {
			if (String.IsNullOrEmpty(Href)) throw new ArgumentException("Invalid argument");
			SetAttributeNode(SvgDocument.CreateXlinkNamespaceAttribute(Doc, cAttrNameHref, Href));
		}
		/// <summary>Constructor: the script stands in the document</summary>
		public ScriptElement(SvgDocument Doc, ContentTypes ContentType, string Script) : this(Doc, ContentType) {
			AppendChild(Doc.CreateCDataSection(Script));
		}
	}
}

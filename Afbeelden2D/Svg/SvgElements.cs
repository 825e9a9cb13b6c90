using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace Svg
{
	/// <summary>
	/// Definiert de SVG-basiselement, dat alle SVG-elementen bevat.
	/// </summary>
	public class SvgElement
		: ContainerElement
	{
		/// <summary>
		/// De schaalopties.
		/// </summary>
		public enum ZoomAndPanOptions
		{
			/// <summary>
			/// SVG schaalfunkties inschakelen.
			/// </summary>
			magnify,
			/// <summary>
			/// SVG schaalfunkties uitschakelen.
			/// </summary>
			disable
		}

		/// <summary>
		/// This is the element name written into the document. Changing it changes every root
		/// element this class produces.
		/// </summary>
		public const string cElemName = "svg";

		public const string cAttrNameX = "x";
		public const string cAttrNameY = "y";
		public const string cAttrNameWidth = "width";
		public const string cAttrNameHeight = "height";
		/// <summary>
		/// The casing must match the SVG attribute name exactly, because XML attribute names are
		/// case-sensitive.
		/// </summary>
		public const string cAttrNameZoomAndPan = "zoomAndPan";

		#region Constructors

		//
		// Constructors
		//

		/// <summary>
		/// Maakt een <b>svg</b>-element, dat de SVG-namespace en de XLINK-namespace bevat.
		/// Van aanverwante elementen wordt de namespace informatie in het svg-element opgeslagen.
		/// </summary>
		private SvgElement (SvgDocument Doc)
			: base (SvgElement.cElemName, Doc)
		{
			//
			// Initieel de standard SVG-namespace definieren
			//
			SetAttributeNode (SvgDocument.CreateDefaultNamespaceDeclaration (Doc));

			//
			// De standard XLINK-namespace definieren
			//
			SetAttributeNode (SvgDocument.CreateXlinkNamespaceDeclaration (Doc));

			// Een svg-wortel definieren geen versie uit
			if (Doc.AppliedDTD == SvgDocument.DTDs.None) return;

			//
			// Het versienummer definieren
			//
			SetAttributeNode (SvgDocument.CreateVersionAttribute (Doc, Doc.AppliedDTD));
		}
		/// <summary>
		/// The private constructor runs first, so the namespace declarations come before the
		/// viewBox in the attribute list. There is no width or height here; the size comes only
		/// from the viewBox.
		/// </summary>
		public SvgElement (SvgDocument Doc, Rectangle ViewBox)
			: this (Doc)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		/// <summary>
		/// ZoomAndPan.ToString() writes the enum member name as the attribute value. The lowercase
		/// names magnify and disable are therefore what ends up in the file, and renaming a member
		/// changes the output.
		/// </summary>
		public SvgElement (SvgDocument Doc, Rectangle ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		public SvgElement (SvgDocument Doc, RectangleF ViewBox)
			: this (Doc)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, RectangleF ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		/// <summary>
		/// The width and height follow the namespace and version attributes that the private
		/// constructor has already set.
		/// </summary>
		public SvgElement (SvgDocument Doc, int Width, int Height)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (SvgElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (SvgElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		public SvgElement (SvgDocument Doc, float Width, float Height)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (SvgElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (SvgElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// The zoomAndPan value is written as the enum member name, after width and height.
		/// </summary>
		public SvgElement (SvgDocument Doc, int Width, int Height, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height)
		{
			//
			// Schaaloptions toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		public SvgElement (SvgDocument Doc, float Width, float Height, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height)
		{
			//
			// Schaaloptions toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		/// <summary>
		/// The viewBox is added after width and height. That order is kept by the chain of
		/// constructors.
		/// </summary>
		public SvgElement (SvgDocument Doc, int Width, int Height, Rectangle ViewBox)
			: this (Doc, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, float Width, float Height, Rectangle ViewBox)
			: this (Doc, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		/// <summary>
		/// The chain runs the private constructor, then width and height, then viewBox, and finally
		/// zoomAndPan.
		/// </summary>
		public SvgElement (SvgDocument Doc, int Width, int Height, Rectangle ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		public SvgElement (SvgDocument Doc, float Width, float Height, Rectangle ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		public SvgElement (SvgDocument Doc, int Width, int Height, RectangleF ViewBox)
			: this (Doc, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, float Width, float Height, RectangleF ViewBox)
			: this (Doc, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, int Width, int Height, RectangleF ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		public SvgElement (SvgDocument Doc, float Width, float Height, RectangleF ViewBox, ZoomAndPanOptions ZoomAndPan)
			: this (Doc, Width, Height, ViewBox)
		{
			//
			// Schaaloptionen toevoegen
			//
			SetAttribute (SvgElement.cAttrNameZoomAndPan, ZoomAndPan.ToString());
		}
		/// <summary>
		/// This overload chains to the base constructor, not the private one. It therefore writes
		/// no SVG or XLINK namespace declaration and no version attribute, only x, y, width and
		/// height.
		/// </summary>
		public SvgElement (SvgDocument Doc, int X, int Y, int Width, int Height)
			: base (SvgElement.cElemName, Doc)
		{
			//
			// Inhoud van het svg-element invullen
			//
			SetAttribute (SvgElement.cAttrNameX, Common.ToLengthString (X));
			SetAttribute (SvgElement.cAttrNameY, Common.ToLengthString (Y));
			SetAttribute (SvgElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (SvgElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// This float overload also skips the private constructor, so the namespace and version
		/// attributes are not added here.
		/// </summary>
		public SvgElement (SvgDocument Doc, float X, float Y, float Width, float Height)
			: base (SvgElement.cElemName, Doc)
		{
			//
			// Inhoud van het svg-element invullen
			//
			SetAttribute (SvgElement.cAttrNameX, Common.ToLengthString (X));
			SetAttribute (SvgElement.cAttrNameY, Common.ToLengthString (Y));
			SetAttribute (SvgElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (SvgElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// This adds a viewBox on top of the x, y, width and height set by the chained overload. It
		/// still writes no namespace declarations.
		/// </summary>
		public SvgElement (SvgDocument Doc, int X, int Y, int Width, int Height, Rectangle ViewBox)
			: this (Doc, X, Y, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, float X, float Y, float Width, float Height, Rectangle ViewBox)
			: this (Doc, X, Y, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, int X, int Y, int Width, int Height, RectangleF ViewBox)
			: this (Doc, X, Y, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		public SvgElement (SvgDocument Doc, float X, float Y, float Width, float Height, RectangleF ViewBox)
			: this (Doc, X, Y, Width, Height)
		{
			//
			// Bekijkzone-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		#endregion
	}

	/// <summary>
	/// Definiert het SVG-definitieelement, dat geherbruikbare objecten kan defineren.
	/// </summary>
	public class DefsElement
		: ContainerElement
	{
		public const string cElemName = "defs";

		/// <summary>
		/// Maakt een <b>def</b>-element.
		/// </summary>
		public DefsElement (SvgDocument Doc)
			: base (DefsElement.cElemName, Doc)
		{
		}
	}

	/// <summary>
	/// Definiert het SVG-symboolelement, dat symbolen kan defineren.
	/// </summary>
	public class SymbolElement
		: ContainerElement
	{
		/// <summary>
		/// A symbol is normally referenced through a use element by its id, so the id overloads are
		/// the useful ones.
		/// </summary>
		public const string cElemName = "symbol";

		/// <summary>
		/// Maakt een <b>symbol</b>-element.
		/// </summary>
		public SymbolElement (SvgDocument Doc)
			: base (SymbolElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>symbol</b>-element met een <b>id</b>-attribuut.
		/// </summary>
		public SymbolElement (SvgDocument Doc, string Id)
			: this (Doc)
		{
			//
			// id-attribuut toevoegen
			//
			AddAttribute (new IdAttribute (Id));
		}
		/// <summary>
		/// Maakt een <b>symbol</b>-element met een <b>id</b>-attribuut en een bekijkzone (rechthoek als
		/// viewBox-attribuut.)
		/// </summary>
		public SymbolElement (SvgDocument Doc, string Id, Rectangle ViewBox)
			: this (Doc, Id)
		{
			//
			// viewBox-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
		/// <summary>
		/// Maakt een <b>symbol</b>-element met een <b>id</b>-attribuut en een bekijkzone (rechthoek als
		/// viewBox-attribuut.)
		/// </summary>
		public SymbolElement (SvgDocument Doc, string Id, RectangleF ViewBox)
			: this (Doc, Id)
		{
			//
			// viewBox-attribuut toevoegen
			//
			AddAttribute (new ViewBoxAttribute (ViewBox));
		}
	}

	/// <summary>
	/// Definiert het SVG-groepelement, waarin andere elementen kunnen worden gegroepeerd.
	/// </summary>
	public class GElement
		: ContainerElement
	{
		/// <summary>
		/// A group carries no geometry of its own. Only an optional id is added.
		/// </summary>
		public const string cElemName = "g";

		/// <summary>
		/// Maakt een <b>g</b>-element.
		/// </summary>
		public GElement (SvgDocument Doc)
			: base (GElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>g</b>-element met een <b>id</b>-attribuut.
		/// </summary>
		public GElement (SvgDocument Doc, string Id)
			: this (Doc)
		{
			//
			// id-attribuut toevoegen
			//
			AddAttribute (new IdAttribute (Id));
		}
	}

	/// <summary>
	/// Definiert het SVG-gebruikelement, dat een gedefinieerd object kan hergebruiken.
	/// </summary>
	public class UseElement
		: BaseElement
	{
		/// <summary>
		/// The use element takes its href from the XLINK namespace, not the default namespace.
		/// </summary>
		public const string cElemName = "use";

		/// <summary>
		/// This is only the local name. The namespace prefix comes from
		/// CreateXlinkNamespaceAttribute.
		/// </summary>
		public const string cAttrNameHref = "href";
		public const string cAttrNameX = "x";
		public const string cAttrNameY = "y";
		public const string cAttrNameWidth = "width";
		public const string cAttrNameHeight = "height";

		/// <summary>
		/// Maakt een <b>use</b>-element.
		/// </summary>
		public UseElement (SvgDocument Doc)
			: base (UseElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId)
			: this (Doc)
		{
			//
			// Foutcontrole
			//
			if (String.IsNullOrEmpty (RefId)) throw new ArgumentException ("Invalid argument");

			//
			// Referentie naar het object defineren
			//
			SetAttributeNode (SvgDocument.CreateXlinkNamespaceAttribute (Doc,
				UseElement.cAttrNameHref, String.Format ("#{0}", RefId)));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId)
			: this (Doc)
		{
			//
			// Foutcontrole
			//
			if (String.IsNullOrEmpty (RefFile)) throw new ArgumentException ("Invalid argument");
			if (String.IsNullOrEmpty (RefId)) throw new ArgumentException ("Invalid argument");

			//
			// Referentie naar het object defineren
			//
			SetAttributeNode (SvgDocument.CreateXlinkNamespaceAttribute (Doc,
				UseElement.cAttrNameHref, String.Format ("{0}#{1}", RefFile, RefId)));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, int X, int Y)
			: this (Doc, RefId)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameX, Common.ToLengthString (X));
			SetAttribute (UseElement.cAttrNameY, Common.ToLengthString (Y));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, int X, int Y)
			: this (Doc, RefFile, RefId)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameX, Common.ToLengthString (X));
			SetAttribute (UseElement.cAttrNameY, Common.ToLengthString (Y));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, int X, int Y, int Width, int Height)
			: this (Doc, RefId, X, Y)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (UseElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, int X, int Y, int Width, int Height)
			: this (Doc, RefFile, RefId, X, Y)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (UseElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, Point Origin)
			: this (Doc, RefId, Origin.X, Origin.Y)
		{
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, Point Origin)
			: this (Doc, RefFile, RefId, Origin.X, Origin.Y)
		{
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, Point Origin, Size Size)
			: this (Doc, RefId, Origin.X, Origin.Y, Size.Width, Size.Height)
		{
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, Point Origin, Size Size)
			: this (Doc, RefFile, RefId, Origin.X, Origin.Y, Size.Width, Size.Height)
		{
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, PointF Origin)
			: this (Doc, RefId)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameX, Common.ToLengthString (Origin.X));
			SetAttribute (UseElement.cAttrNameY, Common.ToLengthString (Origin.Y));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, PointF Origin)
			: this (Doc, RefFile, RefId)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameX, Common.ToLengthString (Origin.X));
			SetAttribute (UseElement.cAttrNameY, Common.ToLengthString (Origin.Y));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in de bestaande
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefId, PointF Origin, SizeF Size)
			: this (Doc, RefId, Origin)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameWidth, Common.ToLengthString (Size.Width));
			SetAttribute (UseElement.cAttrNameHeight, Common.ToLengthString (Size.Height));
		}
		/// <summary>
		/// Maakt een <b>use</b>-element, dat refereert aan een object dat gedefinieerd wordt in een gerefereerde
		/// SVG-tekening.
		/// </summary>
		/// <exception cref="System.ArgumentException">
		/// De opgegeven referentie-ID is d.d.z. <c>null</c> of leeg.
		/// De opgegeven referentie-bestandsnaam is d.d.z. <c>null</c> of leeg.
		/// </exception>
		public UseElement (SvgDocument Doc, string RefFile, string RefId, PointF Origin, SizeF Size)
			: this (Doc, RefFile, RefId, Origin)
		{
			//
			// Plaatsingsafmetingen definieren
			//
			SetAttribute (UseElement.cAttrNameWidth, Common.ToLengthString (Size.Width));
			SetAttribute (UseElement.cAttrNameHeight, Common.ToLengthString (Size.Height));
		}
	}

	/// <summary>
	/// Definiert het SVG-titelelement, dat de titel van het tekeninge-object bevat.
	/// </summary>
	public class TitleElement
		: BaseElement
	{
		/// <summary>
		/// The title text is stored as the element's content, not as an attribute.
		/// </summary>
		public const string cElemName = "title";

		/// <summary>
		/// Maakt een <b>title</b>-element.
		/// </summary>
		public TitleElement (SvgDocument Doc)
			: base (TitleElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>title</b>-element met de opgegeven titel.
		/// </summary>
		public TitleElement (SvgDocument Doc, string Title)
			: this (Doc)
		{
			//
			// Foutcontrole
			//
			if (Title == null) throw new System.ArgumentNullException ("Argument is null");

			//
			// Titeltekst instellen
			//
			this.InnerText = Title;
		}
	}

	/// <summary>
	/// Definiert het SVG-beschrijvingselement, dat de beschrijving van het tekeningelement bevat.
	/// </summary>
	public class DescElement
		: BaseElement
	{
		/// <summary>
		/// The description text is stored as the element's content, in the same way as the title.
		/// </summary>
		public const string cElemName = "desc";

		/// <summary>
		/// Maakt een <b>desc</b>-element.
		/// </summary>
		public DescElement (SvgDocument Doc)
			: base (DescElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>desc</b>-element met de opgegeven titel.
		/// </summary>
		public DescElement (SvgDocument Doc, string Description)
			: this (Doc)
		{
			//
			// Foutcontrole
			//
			if (Description == null) throw new System.ArgumentNullException ("Argument is null");

			//
			// Titeltekst instellen
			//
			this.InnerText = Description;
		}
	}

	/// <summary>
	/// Definiert het SVG-lijnelement.
	/// </summary>
	public class LineElement : BaseElement
	{
		/// <summary>
		/// The line coordinates are kept as x1, y1, x2 and y2, the start point and then the end
		/// point.
		/// </summary>
		public const string cElemName = "line";

		public const string cAttrNameX1 = "x1";
		public const string cAttrNameY1 = "y1";
		public const string cAttrNameX2 = "x2";
		public const string cAttrNameY2 = "y2";

		/// <summary>
		/// Maakt een <b>line</b>-element.
		/// </summary>
		public LineElement (SvgDocument Doc)
			: base (LineElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm.
		/// </summary>
		public LineElement (SvgDocument Doc, int X1, int Y1, int X2, int Y2)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (LineElement.cAttrNameX1, Common.ToLengthString (X1));
			SetAttribute (LineElement.cAttrNameY1, Common.ToLengthString (Y1));
			SetAttribute (LineElement.cAttrNameX2, Common.ToLengthString (X2));
			SetAttribute (LineElement.cAttrNameY2, Common.ToLengthString (Y2));
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public LineElement (SvgDocument Doc, int X1, int Y1, int X2, int Y2, StyleAttribute Style)
			: this (Doc, X1, Y1, X2, Y2)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm.
		/// </summary>
		public LineElement (SvgDocument Doc, Point Start, Point End)
			: this (Doc, Start.X, Start.Y, End.X, End.Y)
		{
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public LineElement (SvgDocument Doc, Point Start, Point End, StyleAttribute Style)
			: this (Doc, Start, End)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm.
		/// </summary>
		public LineElement (SvgDocument Doc, PointF Start, PointF End)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (LineElement.cAttrNameX1, Common.ToLengthString (Start.X));
			SetAttribute (LineElement.cAttrNameY1, Common.ToLengthString (Start.Y));
			SetAttribute (LineElement.cAttrNameX2, Common.ToLengthString (End.X));
			SetAttribute (LineElement.cAttrNameY2, Common.ToLengthString (End.Y));
		}
		/// <summary>
		/// Maakt een <b>line</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public LineElement (SvgDocument Doc, PointF Start, PointF End, StyleAttribute Style)
			: this (Doc, Start, End)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
	}

	/// <summary>
	/// Definiert het SVG-rechthoekelement.
	/// </summary>
	public class RectElement
		: BaseElement
	{
		/// <summary>
		/// The rx and ry attributes appear only when one of the rounded-corner overloads is used.
		/// </summary>
		public const string cElemName = "rect";

		public const string cAttrNameX = "x";
		public const string cAttrNameY = "y";
		public const string cAttrNameWidth = "width";
		public const string cAttrNameHeight = "height";
		public const string cAttrNameRx = "rx";
		public const string cAttrNameRy = "ry";

		/// <summary>
		/// Maakt een <b>rect</b>-element.
		/// </summary>
		public RectElement (SvgDocument Doc)
			: base (RectElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm.
		/// </summary>
		public RectElement (SvgDocument Doc, int X, int Y, int Width, int Height)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (RectElement.cAttrNameX, Common.ToLengthString (X));
			SetAttribute (RectElement.cAttrNameY, Common.ToLengthString (Y));
			SetAttribute (RectElement.cAttrNameWidth, Common.ToLengthString (Width));
			SetAttribute (RectElement.cAttrNameHeight, Common.ToLengthString (Height));
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public RectElement (SvgDocument Doc, int X, int Y, int Width, int Height, StyleAttribute Style)
			: this (Doc, X, Y, Width, Height)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm.
		/// </summary>
		/// <param name="Rect">De rechthoek waarvan de x- en y-coordinaten de locatie bepalen en waarvan breedte en hoogte de afmetingen bepalen.</param>
		public RectElement (SvgDocument Doc, Rectangle Rect)
			: this (Doc, Rect.X, Rect.Y, Rect.Width, Rect.Height)
		{
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		/// <param name="Rect">De rechthoek waarvan de x- en y-coordinaten de locatie bepalen en waarvan breedte en hoogte de afmetingen bepalen.</param>
		public RectElement (SvgDocument Doc, Rectangle Rect, StyleAttribute Style)
			: this (Doc, Rect)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm.
		/// </summary>
		/// <param name="Rect">De rechthoek waarvan de x- en y-coordinaten de locatie bepalen en waarvan breedte en hoogte de afmetingen bepalen.</param>
		public RectElement (SvgDocument Doc, RectangleF Rect)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (RectElement.cAttrNameX, Common.ToLengthString (Rect.X));
			SetAttribute (RectElement.cAttrNameY, Common.ToLengthString (Rect.Y));
			SetAttribute (RectElement.cAttrNameWidth, Common.ToLengthString (Rect.Width));
			SetAttribute (RectElement.cAttrNameHeight, Common.ToLengthString (Rect.Height));
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		/// <param name="Rect">De rechthoek waarvan de x- en y-coordinaten de locatie bepalen en waarvan breedte en hoogte de afmetingen bepalen.</param>
		public RectElement (SvgDocument Doc, RectangleF Rect, StyleAttribute Style)
			: this (Doc, Rect)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm.
		/// </summary>
		public RectElement (SvgDocument Doc, Rectangle Rect, int Rx, int Ry)
			: this (Doc, Rect.X, Rect.Y, Rect.Width, Rect.Height)
		{
			//
			// Radius kolom instellen
			//
			SetAttribute (RectElement.cAttrNameRx, Common.ToLengthString (Rx));

			//
			// Radius rij instellen
			//
			SetAttribute (RectElement.cAttrNameRy, Common.ToLengthString (Ry));
		}
		/// <summary>
		/// Maakt een <b>rect</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public RectElement (SvgDocument Doc, Rectangle Rect, int Rx, int Ry, StyleAttribute Style)
			: this (Doc, Rect, Rx, Ry)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
	}

	/// <summary>
	/// Definiert het SVG-cirkelelement.
	/// </summary>
	public class CircleElement
		: BaseElement
	{
		/// <summary>
		/// The circle is given by centre and radius. No bounding-rectangle overload exists for it,
		/// unlike the ellipse.
		/// </summary>
		public const string cElemName = "circle";

		public const string cAttrNameCx = "cx";
		public const string cAttrNameCy = "cy";
		public const string cAttrNameR = "r";

		/// <summary>
		/// Maakt een <b>circle</b>-element.
		/// </summary>
		public CircleElement (SvgDocument Doc)
			: base (CircleElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm.
		/// </summary>
		public CircleElement (SvgDocument Doc, int Cx, int Cy, int R)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (CircleElement.cAttrNameCx, Common.ToLengthString (Cx));
			SetAttribute (CircleElement.cAttrNameCy, Common.ToLengthString (Cy));
			SetAttribute (CircleElement.cAttrNameR, Common.ToLengthString (R));
		}
		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public CircleElement (SvgDocument Doc, int Cx, int Cy, int R, StyleAttribute Style)
			: this (Doc, Cx, Cy, R)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm.
		/// </summary>
		public CircleElement (SvgDocument Doc, Point Centre, int R)
			: this (Doc, Centre.X, Centre.Y, R)
		{
		}
		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public CircleElement (SvgDocument Doc, Point Centre, int R, StyleAttribute Style)
			: this (Doc, Centre, R)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}

		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm.
		/// </summary>
		public CircleElement (SvgDocument Doc, PointF Centre, float R)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (CircleElement.cAttrNameCx, Common.ToLengthString (Centre.X));
			SetAttribute (CircleElement.cAttrNameCy, Common.ToLengthString (Centre.Y));
			SetAttribute (CircleElement.cAttrNameR, Common.ToLengthString (R));
		}
		/// <summary>
		/// Maakt een <b>circle</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public CircleElement (SvgDocument Doc, PointF Centre, float R, StyleAttribute Style)
			: this (Doc, Centre, R)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
	}

	/// <summary>
	/// Definiert het SVG-ellipselement.
	/// </summary>
	public class EllipseElement
		: BaseElement
	{
		/// <summary>
		/// The ellipse can be built from a centre and radii or from an enclosing rectangle, and the
		/// two forms differ in how they round.
		/// </summary>
		public const string cElemName = "ellipse";

		public const string cAttrNameCx = "cx";
		public const string cAttrNameCy = "cy";
		public const string cAttrNameRx = "rx";
		public const string cAttrNameRy = "ry";

		/// <summary>
		/// Maakt een <b>ellipse</b>-element.
		/// </summary>
		public EllipseElement (SvgDocument Doc)
			: base (EllipseElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm.
		/// </summary>
		public EllipseElement (SvgDocument Doc, int Cx, int Cy, int Rx, int Ry)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (EllipseElement.cAttrNameCx, Common.ToLengthString (Cx));
			SetAttribute (EllipseElement.cAttrNameCy, Common.ToLengthString (Cy));
			SetAttribute (EllipseElement.cAttrNameRx, Common.ToLengthString (Rx));
			SetAttribute (EllipseElement.cAttrNameRy, Common.ToLengthString (Ry));
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public EllipseElement (SvgDocument Doc, int Cx, int Cy, int Rx, int Ry, StyleAttribute Style)
			: this (Doc, Cx, Cy, Rx, Ry)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm.
		/// </summary>
		public EllipseElement (SvgDocument Doc, Point Centre, int Rx, int Ry)
			: this (Doc, Centre.X, Centre.Y, Rx, Ry)
		{
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public EllipseElement (SvgDocument Doc, Point Centre, int Rx, int Ry, StyleAttribute Style)
			: this (Doc, Centre, Rx, Ry)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>ellips</b>-element met de opgegeven vorm.
		/// </summary>
		public EllipseElement (SvgDocument Doc, PointF Centre, float Rx, float Ry)
			: this (Doc)
		{
			//
			// Afmetingen invullen
			//
			SetAttribute (EllipseElement.cAttrNameCx, Common.ToLengthString (Centre.X));
			SetAttribute (EllipseElement.cAttrNameCy, Common.ToLengthString (Centre.Y));
			SetAttribute (EllipseElement.cAttrNameRx, Common.ToLengthString (Rx));
			SetAttribute (EllipseElement.cAttrNameRy, Common.ToLengthString (Ry));
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public EllipseElement (SvgDocument Doc, PointF Centre, float Rx, float Ry, StyleAttribute Style)
			: this (Doc, Centre, Rx, Ry)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm.
		/// </summary>
		/// <param name="Subscribing">De rechthoek waarin deze ellips is aangebracht.</param>
		public EllipseElement (SvgDocument Doc, Rectangle Subscribing)
			: this (Doc)
		{
			// Middelpunt coordinaten berekenen
			int Rx = Subscribing.Width / 2;
			int Ry = Subscribing.Height / 2;
			Point Centre = Subscribing.Location;
			// Offset moves the copy of the location, not the passed rectangle, because Point is a
			// value type. For a rectangle at (10, 20) of size 6 by 4 this gives cx 13, cy 22, rx 3
			// and ry 2.
			Centre.Offset (Rx, Ry);

			//
			// Afmetingen invullen
			//
			SetAttribute (EllipseElement.cAttrNameCx, Common.ToLengthString (Centre.X));
			SetAttribute (EllipseElement.cAttrNameCy, Common.ToLengthString (Centre.Y));
			SetAttribute (EllipseElement.cAttrNameRx, Common.ToLengthString (Rx));
			SetAttribute (EllipseElement.cAttrNameRy, Common.ToLengthString (Ry));
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		/// <param name="Subscribing">De rechthoek waarin deze ellips is aangebracht.</param>
		public EllipseElement (SvgDocument Doc, Rectangle Subscribing, StyleAttribute Style)
			: this (Doc, Subscribing)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm.
		/// </summary>
		/// <param name="Subscribing">De rechthoek waarin deze ellips is aangebracht.</param>
		public EllipseElement (SvgDocument Doc, RectangleF Subscribing)
			: this (Doc)
		{
			// Middelpunt coordinaten berekenen
			float Rx = Subscribing.Width / 2F;
			float Ry = Subscribing.Height / 2F;
			PointF Centre = Subscribing.Location;
			// The centre is the top-left corner shifted by half the width and height. For a
			// rectangle at (10, 20) of size 5 by 3 this gives cx 12.5, cy 21.5, rx 2.5 and ry 1.5.
			// Nothing is rounded here, unlike the Rectangle overload.
			Centre.X += Rx; Centre.Y += Ry;

			//
			// Afmetingen invullen
			//
			SetAttribute (EllipseElement.cAttrNameCx, Common.ToLengthString (Centre.X));
			SetAttribute (EllipseElement.cAttrNameCy, Common.ToLengthString (Centre.Y));
			SetAttribute (EllipseElement.cAttrNameRx, Common.ToLengthString (Rx));
			SetAttribute (EllipseElement.cAttrNameRy, Common.ToLengthString (Ry));
		}
		/// <summary>
		/// Maakt een <b>ellipse</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		/// <param name="Subscribing">De rechthoek waarin deze ellips is aangebracht.</param>
		public EllipseElement (SvgDocument Doc, RectangleF Subscribing, StyleAttribute Style)
			: this (Doc, Subscribing)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
	}

	/// <summary>
	/// Definiert het SVG-polylijnelement.
	/// </summary>
	public class PolylineElement
		: BaseElement
	{
		/// <summary>
		/// The polyline is written with the same points format as the polygon.
		/// </summary>
		public const string cElemName = "polyline";

		/// <summary>
		/// Polylines and polygons share this attribute name and the same encoding.
		/// </summary>
		public const string cAttrNamePoints = "points";

		/// <summary>
		/// Maakt een <b>polyline</b>-element.
		/// </summary>
		public PolylineElement (SvgDocument Doc)
			: base (PolylineElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>polyline</b>-element met de opgegeven vorm.
		/// </summary>
		public PolylineElement (SvgDocument Doc, Point[] Points)
			: this (Doc)
		{
			//
			// Coordinaten invullen
			//
			SetAttribute (PolylineElement.cAttrNamePoints,
				PolygonElement.PointsToString (Points));
		}
		/// <summary>
		/// Maakt een <b>polyline</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public PolylineElement (SvgDocument Doc, Point[] Points, StyleAttribute Style)
			: this (Doc, Points)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}
		/// <summary>
		/// Maakt een <b>polyline</b>-element met de opgegeven vorm.
		/// </summary>
		public PolylineElement (SvgDocument Doc, PointF[] Points)
			: this (Doc)
		{
			//
			// Coordinaten invullen
			//
			SetAttribute (PolylineElement.cAttrNamePoints,
				PolygonElement.PointsToString (Points));
		}

		/// <summary>
		/// Maakt een <b>polyline</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public PolylineElement (SvgDocument Doc, PointF[] Points, StyleAttribute Style)
			: this (Doc, Points)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}

		/// <summary>
		/// Verkrijgt de svg-polylijn-codering van de opgegeven punten.
		/// </summary>
		public static string PointsToString (Point[] Points)
		{
			//
			// Foutcontrole
			//
			if (Points == null) throw new System.ArgumentNullException ("Argument is null");

			string Value = String.Empty; // De svg-coordinatenreeks

			// The string is rebuilt for every point, so the cost grows with the square of the
			// point count. Keep this in mind before passing very long point lists.
			foreach (Point p in Points)
			{
				//
				// Volgende coordinaat toevoegen
				//
				Value = String.Format ("{0}  {1}, {2}", Value,
					Common.ToLengthString (p.X), Common.ToLengthString (p.Y));
			}
			// Richtingscoordinaten toekennen en het resultaat teruggeven
			Value = Value.Trim ();

			return Value;
		}
		/// <summary>
		/// Verkrijgt de svg-polylijn-codering van de opgegeven punten.
		/// </summary>
		public static string PointsToString (PointF[] Points)
		{
			//
			// Foutcontrole
			//
			if (Points == null) throw new System.ArgumentNullException ("Argument is null");

			string Value = String.Empty; // De svg-coordinatenreeks

			foreach (PointF p in Points)
			{
				//
				// Volgende coordinaat toevoegen
				//
				Value = String.Format ("{0}  {1}, {2}", Value,
					Common.ToLengthString (p.X), Common.ToLengthString (p.Y));
			}
			// Richtingscoordinaten toekennen en het resultaat teruggeven
			Value = Value.Trim ();

			return Value;
		}
	}

	/// <summary>
	/// Definiert het SVG-veelhoekelement.
	/// </summary>
	public class PolygonElement
		: BaseElement
	{
		/// <summary>
		/// This is the element name written into the output. A polygon's outline is closed by the
		/// SVG renderer, not by repeating the first point here.
		/// </summary>
		public const string cElemName = "polygon";

		public const string cAttrNamePoints = "points";

		/// <summary>
		/// Maakt een <b>polygon</b>-element.
		/// </summary>
		public PolygonElement (SvgDocument Doc)
			: base (PolygonElement.cElemName, Doc)
		{
		}
		/// <summary>
		/// Maakt een <b>polygon</b>-element met de opgegeven vorm.
		/// </summary>
		public PolygonElement (SvgDocument Doc, Point[] Points)
			: this (Doc)
		{
			//
			// Coordinaten invullen
			//
			SetAttribute (PolygonElement.cAttrNamePoints,
				PolygonElement.PointsToString (Points));
		}
		/// <summary>
		/// Maakt een <b>polygon</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public PolygonElement (SvgDocument Doc, Point[] Points, StyleAttribute Style)
			: this (Doc, Points)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}

		/// <summary>
		/// Maakt een <b>polygon</b>-element met de opgegeven vorm.
		/// </summary>
		public PolygonElement (SvgDocument Doc, PointF[] Points)
			: this (Doc)
		{
			//
			// Coordinaten invullen
			//
			SetAttribute (PolygonElement.cAttrNamePoints,
				PointsToString (Points));
		}
		/// <summary>
		/// Maakt een <b>polygon</b>-element met de opgegeven vorm en stijl.
		/// </summary>
		public PolygonElement (SvgDocument Doc, PointF[] Points, StyleAttribute Style)
			: this (Doc, Points)
		{
			//
			// Stijlattribuut toevoegen
			//
			AddAttribute (Style);
		}

		/// <summary>
		/// Verkrijgt de svg-polygoon-codering van de opgegeven punten.
		/// </summary>
		public static string PointsToString (Point[] Points)
		{
			//
			// Foutcontrole
			//
			if (Points == null) throw new System.ArgumentNullException ("Argument is null");

			string Value = String.Empty; // De svg-coordinatenreeks

			// This has the same layout as the polyline encoding. The polyline constructors call
			// this method, not their own PointsToString, so a change to the format here also
			// changes every polyline written through those constructors.
			foreach (Point p in Points)
			{
				//
				// Volgende coordinaat toevoegen
				//
				Value = String.Format ("{0}  {1}, {2}", Value,
					Common.ToLengthString (p.X), Common.ToLengthString (p.Y));
			}
			// Richtingscoordinaten toekennen en het resultaat teruggeven
			Value = Value.Trim ();

			return Value;
		}
		/// <summary>
		/// Verkrijgt de svg-polygoon-codering van de opgegeven punten.
		/// </summary>
		public static string PointsToString (PointF[] Points)
		{
			//
			// Foutcontrole
			//
			if (Points == null) throw new System.ArgumentNullException ("Argument is null");

			string Value = String.Empty; // De svg-coordinatenreeks

			foreach (PointF p in Points)
			{
				//
				// Volgende coordinaat toevoegen
				//
				Value = String.Format ("{0}  {1}, {2}", Value,
					Common.ToLengthString (p.X), Common.ToLengthString (p.Y));
			}
			// Richtingscoordinaten toekennen en het resultaat teruggeven
			Value = Value.Trim ();

			return Value;
		}
	}
}

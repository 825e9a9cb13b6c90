using Svg;

using System;
using System.Drawing;
using System.IO;
using System.Xml;

using SvgColor = Svg.StyleAttribute.ColorKeywordNames;

namespace EvviFen
{
	public abstract partial class ConversieSvg
	{
		#region Invoer klassen (2)

		public class ScriptsCallbackArgs
		{
			#region Eigenschappen (1)
			private string mLocatie;

			public string Locatie
			{
				get { return mLocatie; }
				set { mLocatie = value; }
			}

			#endregion Eigenschappen

			#region Constructors (1)

			internal ScriptsCallbackArgs() { }

			#endregion Constructors
		}

		public class NavigatieUI
		{
			#region Constanten (7)

			/// <summary>
			/// Het id van het style-element in het svg-document welke de late-binding-style-uitvoering bevat.
			/// </summary>
			private const string cLateBindingStyleId = "latebindingstyle";
			/// <summary>
			/// De klassenaam voor primaire gevulde vormen.
			/// </summary>
			private const string cFilledPrimClassName = ".filledprim";
			/// <summary>
			/// De klassenaam voor primaire gestreepte vormen.
			/// </summary>
			private const string cStrokedPrimClassName = ".strokedprim";
			/// <summary>
			/// De klassenaam voor secundaire gevulde vormen.
			/// </summary>
			private const string cFilledSecClassName = ".filledsec";
			/// <summary>
			/// De klassenaam voor secundaire gestreepte vormen.
			/// </summary>
			private const string cStrokedSecClassName = ".strokedsec";
			/// <summary>
			/// Het formaat (resource) voor navigatieUI-thema's in het svg-formaat.
			/// </summary>
			private const string cUIThemaResourceFormat = "SVGNavigateUI_{0}_svg";
			private const int cAantalUIThemas = 5;

			#endregion Constanten

			#region Statische velden (2)

			private readonly static Color mDefaultPrimaireKleur = Color.Blue;
			private readonly static Color mDefaultSecundaireKleur = Color.White;

			#endregion Statische velden

			#region Velden (7)

			private float mSchaling = 1f;
			private System.Drawing.Point mPositie = new System.Drawing.Point(5, 5);
			private System.Drawing.Color mPrimaireKleur = mDefaultPrimaireKleur;
			private System.Drawing.Color mSecundaireKleur = mDefaultSecundaireKleur;
			private System.Drawing.Size mAfmetingen;
			private readonly System.Drawing.Size mAfmetingenNominaal;
			private readonly XmlDocument mCachedSvgDocument;

			#endregion Velden

			#region Eigenschappen (5)

			public System.Drawing.Size Afmetingen
			{
				get { return mAfmetingen; }
			}

			/// <summary>
			/// Haal de schaling van het NavigateUI op of zet deze.
			/// </summary>
			public float Schaling
			{
				get { return mSchaling; }
				set
				{
					// Scaling is kept within 0.5 to 2; size follows the nominal size, rounded.
					this.mSchaling = Math.Max(value, .5f);
					this.mSchaling = Math.Min(mSchaling, 2f);
					this.mAfmetingen = new System.Drawing.Size((int)Math.Round(mAfmetingenNominaal.Width * mSchaling), (int)Math.Round(mAfmetingenNominaal.Height * mSchaling));
				}
			}

			/// <summary>
			/// Haal de positionele afwijking van het NavigateUI op of zet deze.
			/// </summary>
			public System.Drawing.Point Positie
			{
				get { return mPositie; }
				set
				{
					// Negative offsets become 0.
					this.mPositie.X = Math.Max(value.X, 0);
					this.mPositie.Y = Math.Max(value.Y, 0);
				}
			}

			/// <summary>
			/// Haal de primaire kleur op.
			/// </summary>
			public System.Drawing.Color PrimaireKleur
			{
				get { return mPrimaireKleur; }
				set { mPrimaireKleur = value; }
			}

			/// <summary>
			/// Haal de secundaire kleur op.
			/// </summary>
			public System.Drawing.Color SecundaireKleur
			{
				get { return mSecundaireKleur; }
				set { mSecundaireKleur = value; }
			}

			#endregion Eigenschappen

			#region Constructors (2)

			/// <summary>
			/// Maak een nieuw navigatieUI op basis van thema 0.
			/// </summary>
			public NavigatieUI() : this(0) { }

			/// <summary>
			/// Maak een navigatieUI-instance met het opgegeven thema.
			/// </summary>
			/// <param name="Thema">Het thema.</param>
			public NavigatieUI(int Thema)
			{
				// Only themes 0 to 4 have a resource.
				if (Thema < 0 || Thema >= cAantalUIThemas)
					throw new IndexOutOfRangeException("Onbekend UI-thema.");
				var string_SvgDocument = string.Format(cUIThemaResourceFormat, Thema);
				var resourceString = EvviFen.Properties.Resources.ResourceManager.GetString(string_SvgDocument, EvviFen.Properties.Resources.Culture);
				#region Probeer document te bouwen
				if (string.IsNullOrEmpty(resourceString))
					throw new Exception("Resource van UI-thema ontbreekt.");
				try
				{
					using (var stringReader = new StringReader(resourceString))
					{
						var settings = new XmlReaderSettings();
						settings.IgnoreWhitespace = true;
						settings.IgnoreComments = true;
						// Theme SVGs may contain a DTD; it is ignored, not processed.
						settings.DtdProcessing = DtdProcessing.Ignore;
						using (var reader = XmlReader.Create(stringReader, settings))
						{
							this.mCachedSvgDocument = new XmlDocument();
							this.mCachedSvgDocument.Load(reader);
						}
					}
				}
				catch (Exception ex)
				{
					this.mCachedSvgDocument = null;
					throw new Exception("Document van UI-thema kon niet geladen worden.", ex);
				}
				#endregion // Probeer document te bouwen

				#region Maten inlezen
				var docElement = this.mCachedSvgDocument.DocumentElement;
				var attW = docElement.Attributes["width"];
				var attH = docElement.Attributes["height"];
				// Without width and height attributes the nominal size stays 0x0 and scaling gives
				// no size.
				if (attW != null && attH != null)
				{
					int WAarde, HAarde;
					if (Int32.TryParse(attW.Value, out WAarde) && Int32.TryParse(attH.Value, out HAarde))
					{
						this.mAfmetingenNominaal = new System.Drawing.Size(WAarde, HAarde);
						this.mAfmetingen = mAfmetingenNominaal;
					}
					else
						throw new Exception("Afmetingen van UI konden niet bepaald worden.");
				}
				#endregion //Maten inlezen

				// Zet kleuren op de standaardwaarden.
				this.mPrimaireKleur = mDefaultPrimaireKleur;
				this.mSecundaireKleur = mDefaultSecundaireKleur;
			}

			#endregion Constructors

			#region Methoden (2)

			/// <summary>
			/// Haal een kopie van het document op, aangepast aan de instellingen van dit object.
			/// </summary>
			/// <returns>Het document.</returns>
			internal XmlDocument GeefDocument()
			{
				// The cached theme document is cloned, so settings of one call do not leak into
				// later documents.
				var doc = this.mCachedSvgDocument.Clone() as XmlDocument;
				var elem = doc.DocumentElement;
				#region Pas de afmetingen en positie van het resulterend svg-element aan

				// Width and height scale together, so checking the width is enough. At nominal
				// size the document keeps its own values.
				if (mAfmetingen.Width != mAfmetingenNominaal.Width) // Loopt altijd gelijk op
				{
					elem.SetAttribute("width", mAfmetingen.Width.ToString());
					elem.SetAttribute("height", mAfmetingen.Height.ToString());
				}
				elem.SetAttribute("x", this.mPositie.X.ToString());
				elem.SetAttribute("y", this.mPositie.Y.ToString());

				#endregion // Pas de afmetingen en positie van het resulterend svg-element aan

				#region Pas later-bindende style aan met gespecificeerde kleuren

				var nsMan = new XmlNamespaceManager(doc.NameTable);
				nsMan.AddNamespace("svg", elem.NamespaceURI);
				var navStyleElement = doc.SelectSingleNode("//svg:style[@id='latebindingstyle']", nsMan);
				// Only a style element whose first child is CDATA gets the colour CSS. Otherwise
				// the theme colours stay.
				if (navStyleElement != null && navStyleElement.FirstChild != null && navStyleElement.FirstChild is XmlCDataSection)
				{
					var cdatawrapper = doc.CreateCDataSection(MaakCSS(doc));
					navStyleElement.ReplaceChild(cdatawrapper, navStyleElement.FirstChild);
				}
				#endregion // Pas later-bindende style aan met gespecificeerde kleuren

				return doc;
			}
			/// <summary>
			/// Builds the four class rules (fill and stroke, primary and secondary) as one line of
			/// CSS.
			/// </summary>
			private string MaakCSS(XmlDocument Doc)
			{
				#region Primaire-kleur regels afbeelden

				var kleur = Svg.StyleAttribute.ColorToString(mPrimaireKleur);
				var attFilledPrim = new StyleAttribute();
				attFilledPrim.Fill = kleur;
				var css = string.Format("{0} {{ {1} }}", cFilledPrimClassName, attFilledPrim.ToString());
				var attStrokedPrim = new StyleAttribute();
				attStrokedPrim.Stroke = kleur;
				css = string.Format("{0} {1} {{ {2} }}", css, cStrokedPrimClassName, attStrokedPrim.ToString());

				#endregion // Primaire-kleur regels afbeelden

				#region Secundaire-kleur regels afbeelden

				kleur = Svg.StyleAttribute.ColorToString(mSecundaireKleur);
				var attFilledSec = new StyleAttribute();
				attFilledSec.Fill = kleur;
				css = string.Format("{0} {1} {{ {2} }}", css, cFilledSecClassName, attFilledSec.ToString());
				var attStrokedSec = new StyleAttribute();
				attStrokedSec.Stroke = kleur;
				css = string.Format("{0} {1} {{ {2} }}", css, cStrokedSecClassName, attStrokedSec.ToString());

				#endregion // Secundaire-kleur regels afbeelden

				return css;
			}

			#endregion Methoden
		}

		#endregion Invoer klassen

		#region Declaraties (1)

		/// <summary>
		/// Het type methode dat vereist is voor de scripts-callback.
		/// </summary>
		/// <param name="Args">Het callback-argument.</param>
		public delegate void ScriptsCallbackDelegate(ScriptsCallbackArgs Args);

		#endregion // Declaraties
	}
}

/*
 * Converts one or more geometry models into an SVG document. BerekenConversie fits the union of
 * all bounding boxes into Breedte by Hoogte and stores the model-to-viewport transform and scale,
 * which every later step reads. GenereerModel builds the skeleton (title, description, background,
 * clip frame, optional axes) and calls the virtual Genereer. Genereer filters each element by
 * kind, display status, scale set and layer, then hands it to a converter for that kind.
 * Converters share the style, path, marker, pattern and hatch builders and register reusable
 * symbols and markers, which GenereerModel appends as defs afterwards.
 */
using DhDocument;
using DhGeometrie;
using FenleRex;
using IDhGeometrie;

using Svg;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Text;

using SvgColor = Svg.StyleAttribute.ColorKeywordNames;
using Viewport = System.Drawing.RectangleF;

namespace EvviFen
{
	public abstract partial class ConversieSvg : IFenleRexKern
	{
		#region Constanten (12)

		/// <summary>
		/// Factor by which BerekenConversie enlarges the model bounding box around its centre,
		/// leaving a 5% margin on each side; e.g. a 100-unit wide model gets a 110-unit box.
		/// </summary>
		private const double cZoomSchaalGeheel = 1.1;

		/// <summary>
		/// Half-width of the marker-point symbols in viewport units; MaakMarkeerpunt draws them
		/// without applying the model scale, so they keep the same size at any zoom.
		/// </summary>
		private const float cMarkeerpuntSymboolAfmeting = 7f;
		/// <summary>
		/// Base size of dimension-line symbols in model units; MaakMarker multiplies it by the
		/// drawing scale of Schaal and by the model-to-viewport factor.
		/// </summary>
		private const float cMaatlijnSymboolAfmeting = 1f;
		private const float cMmPerInch = 25.4f;

		/// <summary>
		/// Id of the group that holds all drawn elements; it is protected so derived classes can
		/// refer to the same id.
		/// </summary>
		protected const string cNavElemId = "_navigatable";
		/// <summary>
		/// CSS class name that MaakSelectieCSS targets; elements or groups carrying it get the
		/// selection colour.
		/// </summary>
		protected const string cSelClassName = "sel";
		protected const string cSelCssTitel = "selcss";
		/// <summary>
		/// SchrijfScripts and MaakScriptElement append one of these two extensions to a script base
		/// name, depending on GebruikMinifiedScripts.
		/// </summary>
		private const string cScriptExt = ".js";
		private const string cMinifiedScriptExt = ".min.js";
		/// <summary>
		/// Base names of the script resources, combined with an extension by SchrijfScripts or
		/// MaakScriptElement.
		/// </summary>
		protected const string cQueryScript = "SVGQuery";
		protected const string cNavScript = "SVGNavigate";
		protected const string cNavUIScript = "SVGNavigateUI";

		#endregion Constanten

		#region Statische velden (2)

		/// <summary>
		/// Static switch shared by all converters, choosing between the .min.js and .js form of
		/// each script.
		/// </summary>
		private static bool mGebruikMinifiedScripts = true;
		/// <summary>
		/// Shared default navigation UI; the setter replaces null with a new theme-0 instance, so
		/// readers never get null.
		/// </summary>
		private static NavigatieUI mDefaultNavigatieUI = new NavigatieUI();

		#endregion Statische velden

		#region Velden (30)

		/// <summary>
		/// Rotations whose absolute value is below half a unit of the last decimal the SVG library
		/// writes for angles are left out; e.g. with an angle significance of 2 the threshold is
		/// 0.005 degrees.
		/// </summary>
		private readonly float cHoekEpsilon = (float)(Math.Pow(10, -Svg.Common.AngleSignificance) / 2.0);
		/// <summary>
		/// Part models in drawing order; Model reads and writes only index 0, while Modellen
		/// exposes the whole list.
		/// </summary>
		private ObservableNonNullList<DeelModel> mModellen = new ObservableNonNullList<DeelModel>();
		/// <summary>
		/// Style definitions looked up by id for every element; never null, because the setter
		/// replaces null with an empty set.
		/// </summary>
		private DhGeDefinities mAfbeeldDefinities = new DhGeDefinities();
		private string[] mPaden = new string[0];
		private ElementFilters mElementFilter = ElementFilters.Alle;
		private WeergaveFilters mWeergaveFilter = WeergaveFilters.Alle;
		/// <summary>
		/// The five element kinds that have their own converter; the constructor requires exactly
		/// five and builds a display mapping for each.
		/// </summary>
		private readonly ReadOnlyCollection<ElementFilters> cOndersteundeElementTypen = new ReadOnlyCollection<ElementFilters>(new ElementFilters[] {
			ElementFilters.Elementen0D,
			ElementFilters.Elementen1D,
			ElementFilters.Elementen2D,
			ElementFilters.Maatelementen,
			ElementFilters.Tekstelementen
		});
		private Color mAchtergrondKleur = Color.Black;
		/// <summary>
		/// Colour used instead of the element's own colour when the element's display status maps
		/// to the helper display mode.
		/// </summary>
		private Color mHulpKleur = Color.Red;
		private int mBreedte = 100;
		private int mHoogte = 100;
		/// <summary>
		/// Equal to the 96 DPI default divided by 25.4; MediumDPI keeps the two in step.
		/// </summary>
		private float mPixelsPerMm = 3.7795277f;
		private float mDPI = 96;
		private string mTitel = String.Empty;
		private bool mVasteLijndikte = true;
		/// <summary>
		/// Uniform scale from model units to viewport units, set by BerekenConversie; dash lengths,
		/// marker sizes, text sizes, textures and hatches all read it, so it must be computed
		/// before any element is generated.
		/// </summary>
		protected float mSchaalfactorVanModelNaarViewport = 1;
		/// <summary>
		/// Marker-point symbols by id, filled by MaakMarkeerpunt the first time each kind is met;
		/// it is not cleared between GenereerModel calls, so symbols persist for the object's
		/// lifetime.
		/// </summary>
		private Dictionary<string, BaseElement> mSymboolTabel = new Dictionary<string, BaseElement>();
		/// <summary>
		/// Maps a texture file name to the URL returned through the callback, or to null for a
		/// texture that was not found, failed or was cancelled, so the search and callback run once
		/// per name.
		/// </summary>
		private readonly Dictionary<string, string> mTextuurUrlCache = new Dictionary<string, string>();
		/// <summary>
		/// Pixel size of each texture keyed by its URL; MaakTextuur fills it together with
		/// mTextuurUrlCache, and both are cleared when Paden or the callback change.
		/// </summary>
		private readonly Dictionary<string, Size> mTextuurAfmetingenCache = new Dictionary<string, Size>();
		/// <summary>
		/// Index into the scale set; the setter accepts only 0 up to DhGeSchaalSet.MaxAantal minus
		/// 1.
		/// </summary>
		private int mSchaal;
		/// <summary>
		/// Layer list checked by IsLaagActief; null means every layer is shown.
		/// </summary>
		private DhGeLaag[] mLagen;
		private bool mLagenOmgekeerd;
		private bool mToonAssen;
		private TextureVlakstijlCallbackDelegate mTextureVlakstijlCallback;
		/// <summary>
		/// Counter behind Volgnummer, reset to 0 by GenereerModel before each element pass.
		/// </summary>
		private int mVolgnummer;
		/// <summary>
		/// Per supported element kind, the display mode for each of the five display statuses;
		/// built in the constructor and changed through ZetWeergaveMapping.
		/// </summary>
		private readonly Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>> mWeergaveMapping;
		/// <summary>
		/// Model-to-viewport transform from BerekenConversie: it moves the enlarged box to the
		/// origin, scales uniformly and flips y so that model y up becomes SVG y down.
		/// </summary>
		protected DhGeTransformatie mVanModelNaarViewport;
		/// <summary>
		/// Dimension-line markers by symbol type and stroke style, each with its generated id;
		/// recreated by GenereerModel for each pass and turned into marker defs after all elements
		/// are converted.
		/// </summary>
		protected Dictionary<MaatlijnSymboolType, Dictionary<StyleAttribute, string>> mMarkerTabel;

		#endregion Velden

		#region Statische eigenschappen (2)

		public static bool GebruikMinifiedScripts
		{
			get { return mGebruikMinifiedScripts; }
			set { mGebruikMinifiedScripts = value; }
		}
		public static NavigatieUI DefaultNavigatieUI
		{
			get { return mDefaultNavigatieUI; }
			set { mDefaultNavigatieUI = value != null ? value : new NavigatieUI(); }
		}

		#endregion Statische eigenschappen

		#region Eigenschappen (22)

		/// <summary>
		/// Geef aan of de elementen in de afbeelding aanklikbaar moeten zijn.
		/// </summary>
		protected abstract bool IsAanklikbaar { get; }
		/// <summary>
		/// Haal de eerste geometrie op in de collectie geometrieën of zet deze.
		/// </summary>
		public ICollection<DhGeElement> Model
		{
			// Returns the first part model's geometry, or null when there are no part models.
			get { return mModellen.Count > 0 ? mModellen[0].Model : null; }
			set
			{
				// Null or an empty collection removes only the first part model; any other part
				// models stay.
				if (value == null || value.Count == 0)
				{
					if (mModellen.Count > 0)
						mModellen.RemoveAt(0);
				}
				else
				{
					// A DhGe2DModel uses its own DeelModel constructor and any other collection
					// the generic one; the new part replaces index 0 or becomes the first entry.
					var model = value is DhGe2DModel ? new DeelModel(value as DhGe2DModel) : new DeelModel(value);
					if (mModellen.Count > 0)
						mModellen[0] = model;
					else
						mModellen.Add(model);
				}
			}
		}
		/// <summary>
		/// Haal de geometrieën op.
		/// </summary>
		public INonNullList<DeelModel> Modellen { get { return mModellen; } }
		/// <summary>
		/// De set met afbeeldingsdefinities voor de afbeelding van de geometrie.
		/// </summary>
		public DhGeDefinities AfbeeldDefinities
		{
			get { return mAfbeeldDefinities; }
			set { mAfbeeldDefinities = value != null ? value : new DhGeDefinities(); }
		}
		public int Schaal
		{
			get { return mSchaal; }
			set
			{
				// Out-of-range values are ignored and the previous scale is kept, without an
				// exception.
				if (value >= 0 && value < DhGeSchaalSet.MaxAantal)
					mSchaal = value;
			}
		}
		/// <summary>
		/// De lagen in het model, waarvan er sommigen niet afgebeeld hoeven worden.
		/// </summary>
		public DhGeLaag[] Lagen
		{
			get { return mLagen; }
			set { mLagen = value; }
		}
		/// <summary>
		/// Bepaal of, gegeven de lagen in het geometriemodel, de geselecteerde lagen weergegeven moeten worden of juist niet.
		/// </summary>
		public bool LagenOmgekeerd
		{
			get { return mLagenOmgekeerd; }
			set { mLagenOmgekeerd = value; }
		}
		public string[] Paden
		{
			get { return mPaden; }
			set
			{
				// Both texture caches are cleared because a cached URL or size may come from a
				// file found in the old search paths.
				mPaden = value != null ? value : new string[0];
				this.mTextuurUrlCache.Clear();
				this.mTextuurAfmetingenCache.Clear();
			}
		}
		/// <summary>
		/// Geef aan dat er een assenstelsel zichtbaar gemaakt moet worden.
		/// </summary>
		public bool ToonAssen
		{
			get { return mToonAssen; }
			set { mToonAssen = value; }
		}
		/// <summary>
		/// De soorten geometrische elementen waaruit het model bestaat die in de afbeelding weergegeven moeten worden.
		/// </summary>
		public ElementFilters ElementFilter
		{
			get { return mElementFilter; }
			set { mElementFilter = value; }
		}
		public WeergaveFilters WeergaveFilter
		{
			get { return mWeergaveFilter; }
			set { mWeergaveFilter = value; }
		}
		public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen
		{
			get { return cOndersteundeElementTypen; }
		}
		public Color AchtergrondKleur
		{
			get { return mAchtergrondKleur; }
			set { mAchtergrondKleur = value; }
		}
		public Color HulpKleur
		{
			get { return mHulpKleur; }
			// Any alpha is discarded; e.g. a half-transparent red becomes opaque red.
			set { mHulpKleur = Color.FromArgb(255, value); } // Bepaal de tekening-kleurwaarde, volledig opaque.
		}
		public int Breedte
		{
			get { return mBreedte; }
			// Clamped to at least 1, which keeps the aspect ratio that BerekenConversie divides by
			// Hoogte finite.
			set { mBreedte = Math.Max(1, value); }
		}
		public int Hoogte
		{
			get { return mHoogte; }
			set { mHoogte = Math.Max(1, value); }
		}
		public TextureVlakstijlCallbackDelegate TextureVlakstijlCallback
		{
			get { return mTextureVlakstijlCallback; }
			// Clearing the caches makes the next MaakTextuur call consult the new callback again
			// for each texture.
			set { this.mTextureVlakstijlCallback = value; this.mTextuurUrlCache.Clear(); this.mTextuurAfmetingenCache.Clear(); }
		}
		public float MediumDPI
		{
			get { return mDPI; }
			set
			{
				mDPI = value;
				// Clamped to at least 1 DPI, and pixels per millimetre follow from it; e.g. 300
				// DPI gives 300 / 25.4 ≈ 11.81.
				mDPI = Math.Max(1f, mDPI);
				mPixelsPerMm = mDPI / cMmPerInch;
			}
		}
		public string Titel
		{
			get { return mTitel; }
			set { mTitel = value != null ? value : string.Empty; }
		}
		public bool VasteLijndikte
		{
			get { return mVasteLijndikte; }
			set { mVasteLijndikte = value; }
		}
		/// <summary>
		/// Geef het volgende volgnummer voor unieke id's in het svg-document.
		/// </summary>
		private int Volgnummer
		{
			// Post-increment: each read returns the current value and advances it, so successive
			// ids get 0, 1, 2 and so on.
			get { return mVolgnummer++; }
		}

		#endregion Eigenschappen

		#region Constructors (2)

		protected ConversieSvg()
		{
			// The geometry library is started before any other member uses it.
			DhGeometrie.DhDll.Opstarten();

			// The weergave mapping below fills exactly five statuses; an enumeration with another
			// value would make lookups in BepaalElementAttributen fail later, so construction
			// stops here instead.
			if (Enum.GetValues(typeof(WeergaveStatusType)).Length != 5)
				throw new Exception("Onbekend weergavestatustype.");
			if (cOndersteundeElementTypen.Count != 5)
				throw new Exception("Onbekend ondersteund elementtype.");
			
			#region Initialisatie weergave-mapping
			
			// Defaults: required and optional elements are drawn normally, informative and
			// drawing-aid elements in the helper colour, and markings are skipped.
			mWeergaveMapping = new Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>>(5);
			foreach (var elementType in cOndersteundeElementTypen)
			{
				var weergaveWz = new Dictionary<WeergaveStatusType, WeergaveWijze>(5);
				weergaveWz.Add(WeergaveStatusType.Verplicht, WeergaveWijze.Standaard);
				weergaveWz.Add(WeergaveStatusType.Optioneel, WeergaveWijze.Standaard);
				weergaveWz.Add(WeergaveStatusType.Informatief, WeergaveWijze.Hulp);
				weergaveWz.Add(WeergaveStatusType.Tekenhulp, WeergaveWijze.Hulp);
				weergaveWz.Add(WeergaveStatusType.Markering, WeergaveWijze.Negeren);
				mWeergaveMapping.Add(elementType, weergaveWz);
			}

			#endregion // Initialisatie weergave-mapping
			
			// This is a static setting of the SVG library, so it applies to every StyleAttribute
			// in the process, not only to this converter's.
			StyleAttribute.FontSizeUnitPreference = Svg.Common.LengthUnits.Points;
		}

		/// <summary>
		/// Maak een nieuw object met de opgegeven afmetingen aan.
		/// </summary>
		/// <param name="Breedte">De breedte van de afbeelding.</param>
		/// <param name="Hoogte">De hoogte van de afbeelding.</param>
		protected ConversieSvg(int Breedte, int Hoogte) : this()
		{
			// Assigned through the properties so that their minimum of 1 applies.
			this.Breedte = Breedte;
			this.Hoogte = Hoogte;
		}
		#endregion Constructors

		#region Statische methoden (2)

		/// <summary>
		/// Writes each named script from the embedded resources into Doelmap as a UTF-8 file,
		/// overwriting any existing file of that name.
		/// </summary>
		protected static void SchrijfScripts(string Doelmap, string[] Scripts)
		{
			var scriptExt = mGebruikMinifiedScripts ? cMinifiedScriptExt : cScriptExt;
			foreach (var script in Scripts)
			{
				var scriptBestand = script + scriptExt;
				var pad = Path.Combine(Doelmap, scriptBestand);
				// The resource key is the file name with dots replaced; e.g. SVGQuery with
				// minified scripts gives the file SVGQuery.min.js and the key SVGQuery_min_js.
				var name = scriptBestand.Replace('.', '_');
				using (var sw = new StreamWriter(pad, false, System.Text.Encoding.UTF8))
				{
					sw.Write(Properties.Resources.ResourceManager.GetString(name, Properties.Resources.Culture));
				}
			}
		}
		protected static string NaarURL(string Pad)
		{
			// Geworteld pad dat geen UNC-pad is? Dan het file-voorvoegsel ervoor plakken.
			if (Path.IsPathRooted(Pad) && !Path.GetPathRoot(Pad).StartsWith("\\\\"))
				Pad = @"file:///" + Pad; // Dit gaat ook goed voor diskdrives.
			Pad = Pad.Replace(Path.DirectorySeparatorChar, '/');
			return Pad;
		}

		#endregion Statische methoden

		#region Methoden (26)

		/// <summary>
		/// The conversion is computed first because the axes and every element converter use its
		/// transform and scale.
		/// </summary>
		protected SvgDocument GenereerModel()
		{
			// Ter voorbereiding op de conversie.
			bool modelIsLeeg;
			BerekenConversie(out modelIsLeeg);

			var doc = new SvgDocument();
			doc.AppendChild(doc.CreateComment("Dit svg-document ::: " + "Copyright © 2024 Voorbeeldbedrijf"));

			var docRect = new Rectangle(0, 0, this.Breedte, this.Hoogte);
			var root = new SvgElement(doc, docRect, SvgElement.ZoomAndPanOptions.disable);
			doc.AppendChild(root);
			var title = new TitleElement(doc, Titel);
			root.AppendChild(title);
			// The description names the section of the first part model only, taken from its Info
			// entry when that model is a DhGeElementen; otherwise it reads <geen>.
			var snedenaam = (string)null;
			if (mModellen.Count > 0 && mModellen[0].Model is DhGeElementen)
			{
				var snedeInfo = (mModellen[0].Model as DhGeElementen).Info;
				if (snedeInfo != null)
					snedenaam = snedeInfo["SnedeNaam"];
			}
			snedenaam = string.Format("Snedenaam (van eerste deelmodel): {0}", string.IsNullOrEmpty(snedenaam) ? "<geen>" : snedenaam);
			var desc = new DescElement(doc, snedenaam);
			root.AppendChild(desc);

			#region Globale referenties en style-instructies

			var defs = new DefsElement(doc);
			root.AppendChild(defs);
			var defStyle = new StyleElement(doc, "text { cursor: default; }");
			defs.AppendChild(defStyle);
			// The frame rectangle is defined once in defs and reused both as the clip path and,
			// through a use element, as the visible background.
			var kaderId = "kader";
			var kaderRect = new RectElement(doc, docRect);
			kaderRect.AddAttribute(new IdAttribute(kaderId));
			defs.AppendChild(kaderRect);
			var clipKaderId = "clipKader";
			var clipPath = new ClipPathElement(doc, clipKaderId);
			clipPath.AppendChild(new UseElement(doc, kaderId));
			defs.AppendChild(clipPath);
			// Background: a use of the frame filled with AchtergrondKleur, with no stroke, clipped
			// to the frame; an alpha below 255 becomes a fill opacity, e.g. alpha 128 gives about
			// 0.502.
			var applyClipPath = new UseElement(doc, kaderId);
			var fillStyle = new StyleAttribute(SvgColor.none.ToString(), StyleAttribute.ColorToString(AchtergrondKleur));
			if (AchtergrondKleur.A < 255)
				fillStyle.FillOpacity = AchtergrondKleur.A / 255f;
			fillStyle.ClipPath = clipKaderId;
			applyClipPath.AddAttribute(fillStyle);

			#endregion // Globale referenties en style-instructies

			// Los kader-vlak invoegen *voordat* de _navigatable-groep erin komt.
			root.AppendChild(doc.CreateComment("Achtergrondvulling"));
			// Appended before the navigatable group so it is painted first and everything else
			// lies on top of it.
			root.AppendChild(applyClipPath);

			// Container met alle elementen, zodat we bijvoorbeeld scripts kunnen uitvoeren op alle elementen in de svg.
			var gNavigatable = new GElement(doc, cNavElemId);
			root.AppendChild(gNavigatable);

			// The axes go into the group before the elements, so elements are painted over them.
			if (ToonAssen)
				gNavigatable.AppendChild(TekenAssen(doc, docRect));

			// Al gebruikte symbolen als defs toevoegen, bijvoorbeeld markeerpunten.
			var gNavigatableDefs = new DefsElement(doc);
			gNavigatable.AppendChild(gNavigatableDefs);
			// mSymboolTabel still holds the symbols created by earlier GenereerModel calls on this
			// object.
			foreach (var symbool in mSymboolTabel.Values)
				gNavigatableDefs.AppendChild(doc.ImportNode(symbool, true));

			// An empty model stops here: the document has the frame, background, optional axes and
			// defs, but no elements or markers.
			if (modelIsLeeg)
				return doc;

			#region Genereer het svg-model van de geometrie(ën)

			// Fresh marker table and id counter for this pass; all generated ids (contour, marker,
			// pattern, clip) share that counter, so each document numbers them from 0.
			mMarkerTabel = new Dictionary<MaatlijnSymboolType, Dictionary<StyleAttribute, string>>();
			mVolgnummer = 0;
			Genereer(doc, gNavigatable);

			#endregion // Genereer het svg-model van de geometrie(ën)

			#region Al te gebruiken symbolen als defs toevoegen, bijvoorbeeld markeerpunten en maatlijnsymbolen

			// Genereer added new symbols through MaakMarkeerpunt, and they are imported here with
			// the rest of the table.
			foreach (var symbool in mSymboolTabel.Values)
				gNavigatableDefs.AppendChild(doc.ImportNode(symbool, true));
			// Markers are built only now because their ids and styles were collected in
			// mMarkerTabel while dimension elements were converted; the key of each inner entry is
			// the style and the value is the id.
			foreach (var markerEntry in mMarkerTabel)
				foreach (var kvp in markerEntry.Value)
					gNavigatableDefs.AppendChild(MaakMarker(doc, kvp.Value, kvp.Key, markerEntry.Key));

			#endregion // Al te gebruiken symbolen als defs toevoegen, bijvoorbeeld markeerpunten en maatlijnsymbolen

			return doc;
		}
		/// <summary>
		/// Sets mVanModelNaarViewport and mSchaalfactorVanModelNaarViewport, and reports whether
		/// all part models had an empty bounding box.
		/// </summary>
		protected void BerekenConversie(out bool IsModelLeeg)
		{
			#region Bounding box model

			// Union of the bounding boxes of all part models at the converter's Schaal, not at
			// each part's own override.
			var bbModel = new DhGeBoundingBox();
			foreach (var model in mModellen)
				bbModel.Verenig(model.GeefBoundingBox(Schaal, false));
			IsModelLeeg = bbModel.Empty;
			if (IsModelLeeg)
				bbModel = new DhGeBoundingBox(-10, 10, -10, 10, 0, 0); // Leeg model: gebruik een vaste bounding box.

			#endregion // Bounding box model

			#region Bounding box viewport

			var zoom = new DhGeTransformatie();
			// Enlarged by 1.1 around its centre; e.g. x 0..100 becomes -5..105.
			zoom.Schaal(cZoomSchaalGeheel, bbModel.Midden);
			bbModel = bbModel.Transformeer(zoom);
			var dimensieVerhoudingViewport = 1.0f * Breedte / Hoogte;
			var dimensieVerhoudingModel = bbModel.Lengte / bbModel.Hoogte;

			// Worked case: viewport 200×100 (ratio 2) and an enlarged model box of -5..105 in both
			// x and y (ratio 1). Since 2 is not less than 1, the else branch widens the box to
			// length 110 · 2 = 220 around the x centre 50, giving x -60..160 and y -5..105. In the
			// other branch the box keeps its length and grows in height instead.
			if(dimensieVerhoudingViewport < dimensieVerhoudingModel)
			{ // Viewport is smaller dan model in de X -- maak de bounding box omwille van evenredigheid hoger.
				var hoogte = (bbModel.Lengte / dimensieVerhoudingViewport);
				bbModel = new DhGeBoundingBox(new DhGePunt(bbModel.XMin, bbModel.Midden.y - hoogte / 2d, 0), bbModel.Lengte, hoogte, 0);
			}
			else
			{
				var lengte = bbModel.Hoogte * dimensieVerhoudingViewport;
				bbModel = new DhGeBoundingBox(new DhGePunt(bbModel.Midden.x - lengte / 2d, bbModel.YMin, 0), lengte, bbModel.Hoogte, 0);
			}

			#endregion // Bounding box viewport
			
			#region Bereken transformaties tbv de conversie (coördinaatsysteem wijzigen van $MODEL naar $VIEWPORT)

			// Verplaats de bounding box naar de oorsprong en bepaal de schaalfactor.
			// Schaal naar Viewport en spiegel om de y-as (omgekeerde richting).
			mVanModelNaarViewport = new DhGeTransformatie();
			// Applied in sequence: move the box corner to the origin, scale uniformly, shift down
			// by Hoogte, then mirror y. In the example above the scale is 200 / 220 ≈ 0.909, and a
			// model point (x, y) lands at ((x + 60) · 0.909, 100 − (y + 5) · 0.909), so (-60, -5)
			// maps to (0, 100) and (160, 105) to (200, 0).
			mVanModelNaarViewport.Verplaats(new DhGePunt(-bbModel.XMin, -bbModel.YMin, 0));
			// The length alone fixes the scale, which is uniform because the box now has the
			// viewport's aspect ratio.
			mSchaalfactorVanModelNaarViewport = (float)(Breedte / bbModel.Lengte); // uniforme schaal in beide richtingen
			mVanModelNaarViewport.SchaalX(mSchaalfactorVanModelNaarViewport);
			mVanModelNaarViewport.SchaalY(mSchaalfactorVanModelNaarViewport);
			mVanModelNaarViewport.Verplaats(new DhGePunt(0, -Hoogte, 0));
			mVanModelNaarViewport.SchaalY(-1d);

			#endregion // Bereken transformaties tbv de conversie (coördinaatsysteem wijzigen van $MODEL naar $VIEWPORT)
		}
		/// <summary>
		/// Draws the model axes through the viewport position of the model origin: a red horizontal
		/// and a lime vertical line, each reaching past both the origin and the viewport edges by
		/// 10% of the larger viewport dimension.
		/// </summary>
		private BaseElement TekenAssen(SvgDocument Doc, Viewport Viewport)
		{
			var TeleeM = .5f;

			var gAssen = new GElement(Doc, "_axes");
			gAssen.AppendChild(Doc.CreateComment("Assenstelsel"));
			// E.g. a 200×100 viewport gives an overshoot of 20 units at each end.
			var maxDimensionLenght = Math.Max(Viewport.Width, Viewport.Height);
			var diameter = maxDimensionLenght * 0.1;
			var ptOrigin = new DhGePunt(0, 0, 0);
			// The point is transformed in place to find where the model origin sits in the
			// viewport, which may lie outside it.
			mVanModelNaarViewport.Transformeer(ptOrigin);

			var style = new StyleAttribute(SvgColor.red.ToString(), SvgColor.none.ToString(), TeleeM);
			var xAsBegin = new PointF((float)(Math.Min(ptOrigin.x, Viewport.Left) - diameter), (float)(ptOrigin.y));
			var xAsEind = new PointF((float)(Math.Max(ptOrigin.x, Viewport.Right) + diameter), (float)(ptOrigin.y));
			var xAs = new LineElement(Doc, xAsBegin, xAsEind, style);
			if (VasteLijndikte)
				xAs.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
			gAssen.AppendChild(xAs);

			style = new StyleAttribute(SvgColor.lime.ToString(), SvgColor.none.ToString(), TeleeM);
			var yAsBegin = new PointF((float)(ptOrigin.x), (float)(Math.Min(ptOrigin.y, Viewport.Top) - diameter));
			var yAsEind = new PointF((float)(ptOrigin.x), (float)(Math.Max(ptOrigin.y, Viewport.Bottom) + diameter));
			var yAs = new LineElement(Doc, yAsBegin, yAsEind, style);
			if (VasteLijndikte)
				yAs.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
			gAssen.AppendChild(yAs);
			return gAssen;
		}
		/// <summary>
		/// Walks every part model in order and appends the converted elements, so later part models
		/// and later elements are painted over earlier ones.
		/// </summary>
		protected virtual void Genereer(SvgDocument Doc, ContainerElement Container)
		{
			Container.AppendChild(Doc.CreateComment("Elementen begin"));

			foreach (var model in mModellen)
			{
				// Bepaal de te gebruiken schaal en filters (eerst de algemene, dan die van het deelmodel).
				var schaal = this.Schaal;
				if (model.Schaal.HasValue)
					schaal = model.Schaal.Value;
				var elemFilter = ElementFilter;
				if (model.ElementFilter.HasValue)
					elemFilter = model.ElementFilter.Value;
				var weergFilter = WeergaveFilter;
				if (model.WeergaveFilter.HasValue)
					weergFilter = model.WeergaveFilter.Value;

				foreach (var element in model.Model)
				{
					WeergaveWijze weergaveWz;
					ElementFilters elementTypes;
					// Yields Negeren when the element kind is filtered out, is not supported, or
					// is mapped to Negeren for its status.
					BepaalElementAttributen(element, elemFilter, out elementTypes, out weergaveWz);
					if (weergaveWz == WeergaveWijze.Negeren)
						continue;
					// Elements not present in the chosen scale set entry are skipped.
					if (!element.SchaalSet[schaal])
						continue;
					if (!IsLaagActief(element.Laag))
						continue;
					// Calls the virtual per-element Genereer; a null result means nothing was
					// drawable and nothing is appended.
					var svgElem = Genereer(Doc, element, elementTypes, weergaveWz, schaal, weergFilter);
					if (svgElem != null)
						Container.AppendChild(svgElem);
				}
			}

			Container.AppendChild(Doc.CreateComment("Elementen eind"));
		}
		/// <summary>
		/// Converteer een geometrisch element uit het conceptuele model naar het daarvoor juiste svg-element.
		/// </summary>
		/// <param name="Doc">Het svg-document.</param>
		/// <param name="GeomElement">Het geometrisch element.</param>
		/// <param name="GeomElementType">Het type geometrisch element.</param>
		/// <param name="Weergave">De weergavewijze van het geometrisch element.</param>
		/// <param name="Schaal">De index in de DhGeSchaalSet, bepaalt de te gebruiken deelverzameling geometrische elementen.</param>
		/// <param name="WeergaveFilter">De weer te geven onderdelen.</param>
		/// <returns>Het svg-element dat de geometrische tekening representeert.</returns>
		protected virtual BaseElement Genereer(SvgDocument Doc, DhGeElement GeomElement, ElementFilters GeomElementType, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			#region Controle argumenten

			// Negeren or Geen produce nothing; BepaalElementAttributen only ever yields the five
			// supported kinds or Geen.
			if (Weergave == WeergaveWijze.Negeren || GeomElementType == ElementFilters.Geen)
				return null;

			#endregion // Controle argumenten

			BaseElement retVal; // Uit te voeren conversie, gegeven het geometrische element.
			// Each kind goes to its own private overload. An exception in one element is reported
			// through Debug.Fail and becomes a null result, so one failing element does not stop
			// the whole document. The default case is reached only when a caller passes some other
			// value.
			switch (GeomElementType)
			{
				#region 0-dimensioneel

				case ElementFilters.Elementen0D:
					try { retVal = Genereer(Doc, GeomElement as DhGe0DElement, Weergave, Schaal, WeergaveFilter); }
					catch (Exception ex) { Debug.Fail("Fout bij genereren van 0D element-afbeelding(en).", ex.Message); retVal = null; }
					break;

				#endregion // 0-dimensioneel

				#region 1-dimensioneel

				case ElementFilters.Elementen1D:
					try { retVal = Genereer(Doc, GeomElement as DhGe1DElement, Weergave, Schaal, WeergaveFilter); }
					catch (Exception ex) { Debug.Fail("Fout bij genereren van 1D element-afbeelding(en).", ex.Message); retVal = null; }
					break;

				#endregion // 1-dimensioneel

				#region 2-dimensioneel

				case ElementFilters.Elementen2D:
					try { retVal = Genereer(Doc, GeomElement as DhGe2DElement, Weergave, Schaal, WeergaveFilter); }
					catch (Exception ex) { Debug.Fail("Fout bij genereren van 2D element-afbeelding(en).", ex.Message); retVal = null; }
					break;

				#endregion // 2-dimensioneel

				#region Maatelementen

				case ElementFilters.Maatelementen:
					try { retVal = Genereer(Doc, GeomElement as DhGeMaatElement, Weergave, Schaal, WeergaveFilter); }
					catch (Exception ex) { Debug.Fail("Fout bij genereren van maatelement-afbeelding(en).", ex.Message); retVal = null; }
					break;

				#endregion // Maatelementen

				#region Tekstdragende elementen

				case ElementFilters.Tekstelementen:
					try { retVal = Genereer(Doc, GeomElement as DhGeTekstElement, Weergave, Schaal, WeergaveFilter); }
					catch (Exception ex) { Debug.Fail("Fout bij genereren van tekstelement-afbeelding(en).", ex.Message); retVal = null; }
					break;

				#endregion // Tekstdragende elementen
				
				default:
					throw new ArgumentException("Onbekend of ongeldig elementtype: " + GeomElementType.ToString());
			}

			return retVal;
		}
		/// <summary>
		/// Marker-point conversion: a copy of the element is moved into viewport coordinates,
		/// leaving the model unchanged, and is placed as a use of a shared symbol.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, DhGe0DElement Element0D, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			StyleAttribute style;
			// The helper display mode draws in HulpKleur, otherwise the element's own colour; this
			// MaakStyle overload always returns true.
			if (!MaakStyle(Weergave == WeergaveWijze.Hulp ? HulpKleur : Element0D.Kleur, out style))
				return null;

			// A copy is transformed to viewport coordinates, so the model keeps its place.
			Element0D = (DhGe0DElement)Element0D.Copy();
			Element0D.Transformeer(mVanModelNaarViewport);

			BaseElement markeer;
			markeer = MaakMarkeerpunt(Doc, Element0D);
			markeer.AddAttribute(style);
			return markeer;
		}
		/// <summary>
		/// Lines: skipped unless the Lijnen bit of the display filter is set, or when the style id
		/// or its scale-specific line style is not found.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, DhGe1DElement Element1D, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			#region Check weergave-filter

			if ((WeergaveFilter & WeergaveFilters.Lijnen) == 0)
				return null;

			#endregion // Check weergave-filter

			#region Haal tekenstijl op

			DhGeTekenStijl ts;
			AfbeeldDefinities.ZoekStijl(Element1D.StijlObjectId, out ts);
			if (ts == null) { Debug.Fail("Fout bij genereren van style.", "Tekenstijl ontbreekt."); return null; }

			#endregion // Haal tekenstijl op

			StyleAttribute style;
			bool isGestippeld;
			if (!MaakStyle(ts.LijnStijl, Weergave, Schaal, out style, out isGestippeld))
				return null;

			var path = new PathElement(Doc, style); // Lijnen hebben alleen stijl voor lijntekening
			// The polyline is copied before transforming so the model keeps its coordinates.
			var poly = Element1D.Polylijn.Copy() as DhGePolylijn; // Kopie van de geometrie-interne polylijn
			poly.Transformeer(mVanModelNaarViewport);
			poly.OpschonenBoogSegmenten();
			// Splitting on visibility turns hidden segments into gaps in the path.
			MaakPath(poly, path, true);
			// The fixed line width applies only to solid lines; dashed lines keep normal stroke
			// scaling.
			if (VasteLijndikte && !isGestippeld)
				path.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
			return path;
		}
		/// <summary>
		/// Area conversion: collects the outer boundary and the holes in global coordinates, then
		/// decides which layers to draw (texture, fill colour, hatching, outline) and how many SVG
		/// elements they need.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, DhGe2DElement Element2D, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			DhGeTekenStijl ts;
			AfbeeldDefinities.ZoekStijl(Element2D.StijlObjectId, out ts);
			if (ts == null) { Debug.Fail("Fout bij genereren van style.", "Tekenstijl ontbreekt."); return null; }
			if (ts.VlakStijl == null) { Debug.Fail("Fout bij genereren van style.", "Vlakstijl ontbreekt."); return null; }

			#region Vind de polygonen van de geometrie

			var vlak = Element2D.Oppervlak;
			// Only flat surfaces are supported; a curved one throws, which the dispatching
			// Genereer catches and turns into null.
			if (!vlak.IsPlat)
				throw new Exception("Ongeldig elementtype: gekromd oppervlak");
			var bvp = (DhGeBasisVlakPlat)vlak.BasisVlak; // Na bovenstaande 'if'.
			var polys = new DhGePolygonen();
			polys.Add(bvp.TransformeerNaarGlobaal(vlak.Buitenkant));
			polys.AddRange(bvp.TransformeerNaarGlobaal(vlak.Gaten));

			#endregion // Vind de polygonen van de geometrie

			BaseElement basis = null;
			#region Arceringen

			// MaakArceringen sets this id as the clip-path of the hatch group; the clipPath
			// element with that id is built later from the area's path.
			string basisId = null; // De clip waarbinnen arceringen geplaatst moeten worden.
			List<DhGeVlakArcering> arceringen;
			if ((WeergaveFilter & WeergaveFilters.Arceervullingen) != 0)
			{
				AfbeeldDefinities.ZoekStijl(ts.VlakStijl, Schaal, out arceringen);
				if (arceringen != null && arceringen.Count > 0)
					basis = MaakArceringen(Doc, vlak, arceringen, Weergave, Schaal, out basisId);
			}

			#endregion // Arceringen

			#region Contourlijnen

			StyleAttribute omlijning = null;
			var omlijningGestippeld = false;
			var hasContourenPath = false;
			var hasContourenClip = false;
			var nonScalingStroke = false;
			// The outline is drawn only when the Omlijningen bit is set and a line style exists.
			// For each polygon with n segments and v hidden ones: v = n contributes nothing, while
			// 0 < v < n means a partly hidden contour that needs its own path skipping hidden
			// segments, so the loop stops at the first such polygon. If no polygon has a visible
			// segment, the outline is dropped.
			if ((WeergaveFilter & WeergaveFilters.Omlijningen) != 0 && MaakStyle(ts.LijnStijl, Weergave, Schaal, out omlijning, out omlijningGestippeld))
			{
				foreach (DhGePolylijn poly in polys)
				{
					var n = poly.Count;
					var v = poly.GeefAantalOnzichtbareSegmenten();
					if (v < n)
					{
						hasContourenPath = true;
						if (v > 0)
						{ // Niet alle segmenten zichtbaar: de contour wordt apart getekend.
							hasContourenClip = true;
							break;
						}
					}
				}
				if (!hasContourenPath)
					omlijning = null;

				if (omlijning != null)
					nonScalingStroke = VasteLijndikte && !omlijningGestippeld;
			}

			#endregion // Contourlijnen

			DhGeVlakMassief vm;

			#region Texture

			StyleAttribute kleurVulling = null;
			var clipTekeningMetKleur = false;
			var vulKleur = System.Drawing.Color.Empty;
			StyleAttribute textuur = null;
			var clipTekeningMetTextuur = false;
			BaseElement textureBasis = null;
			string textId = null;
			DhGeVlakTexture vt;
			AfbeeldDefinities.ZoekStijl(ts.VlakStijl, Schaal, out vt);
			// When the texture bit is off or there is no texture style, the solid surface style is
			// used; when a texture style exists and textures are shown but no callback is set, the
			// area gets no fill from either style.
			if (vt != null && (WeergaveFilter & WeergaveFilters.Textuurvullingen) != 0)
			{
				// The helper display mode replaces the texture with a plain HulpKleur fill.
				if (Weergave == WeergaveWijze.Hulp)
				{
					vulKleur = HulpKleur;
					clipTekeningMetKleur = true;
				}
				else if (TextureVlakstijlCallback != null)
				{
					textureBasis = MaakTextuur(Doc, vlak, vt, Weergave, out textId);
					clipTekeningMetTextuur = textureBasis != null;
					// An optional blend colour with alpha is painted as a second fill layer over
					// the texture.
					if (clipTekeningMetTextuur && vt.MengKleurMetAlpha.HasValue)
					{ // Mengkleur over de textuur heen.
						vulKleur = vt.MengKleurMetAlpha.Value;
						clipTekeningMetKleur = true;
					}
				}
			}
			else
			{ // Geen texture; haal de massieve vlakstijl op.
				AfbeeldDefinities.ZoekStijl(ts.VlakStijl, Schaal, out vm);
				if (vm != null && (WeergaveFilter & WeergaveFilters.Vlakvullingen) != 0)
				{
					vulKleur = Weergave == WeergaveWijze.Hulp ? HulpKleur : vm.KleurMetAlpha;
					clipTekeningMetKleur = true;
				}
			}

			#endregion // Texture

			StyleAttribute fillStyle = null;
			// attLen counts the separate style layers of the area: 1 for an outline, plus 1 for
			// each fill colour or texture layer that gets a new style. E.g. an outline with a fill
			// and a partly hidden contour gives 2, while an outline with a fill, a fully visible
			// contour and no hatching gives 1, because both share one style.
			var attLen = omlijning == null ? 0 : 1; // Het aantal afzonderlijke stijlen van het vlak.
			if (clipTekeningMetKleur || clipTekeningMetTextuur || IsAanklikbaar)
			{
				// With a fully visible contour and no hatching, the outline style also becomes the
				// fill style, so a single path carries both stroke and fill and attLen is not
				// raised.
				if (hasContourenPath && !hasContourenClip && basis == null) // Contour volledig zichtbaar en geen arceringen: omlijning en vulling in één stijl.
				{
					fillStyle = omlijning;
					omlijning = null;
				}

				if (clipTekeningMetKleur || clipTekeningMetTextuur)
				{
					if (clipTekeningMetKleur)
					{
						// A shared outline style is not counted again; fillStyle is then cleared
						// so that a texture layer gets its own style.
						if (fillStyle == null) { fillStyle = new StyleAttribute(); attLen++; }
						MaakStyle(vulKleur, fillStyle);
						kleurVulling = fillStyle;
						fillStyle = null;
					}
					if (clipTekeningMetTextuur)
					{
						if (fillStyle == null) { fillStyle = new StyleAttribute(); attLen++; }
						// The fill refers to the pattern that MaakTextuur created under textId.
						fillStyle.Fill = IdAttribute.ToRefId(textId);
						fillStyle.FillRule = StyleAttribute.FillRuleOptions.evenodd;
						textuur = fillStyle;
						fillStyle = null;
					}
				}
				else if (IsAanklikbaar)
				{
					// Clickable areas without a fill still get an invisible black fill (opacity
					// 0), so the interior counts as painted and can receive pointer events; this
					// happens only when there is an outline or hatching.
					if (hasContourenPath || basis != null)
					{
						if (fillStyle == null) { fillStyle = new StyleAttribute(); attLen++; }
						fillStyle.Fill = SvgColor.black.ToString();
						fillStyle.FillOpacity = 0;
						fillStyle.FillRule = StyleAttribute.FillRuleOptions.evenodd;
						kleurVulling = fillStyle;
					}
				}
			}

			// Nothing to draw: there is no style layer and no hatching.
			if (attLen == 0 && basis == null)
				return null;

			// Vlak- en/of clippathelement
			var path = new PathElement(Doc);
			// Zichtbare contour van het vlak
			var contourenPath = hasContourenClip ? new PathElement(Doc) : null;
			foreach (DhGePolylijn poly in polys)
			{
				// The polygons are transformed in place into viewport coordinates before being
				// written to both paths.
				poly.Transformeer(mVanModelNaarViewport);
				poly.OpschonenBoogSegmenten();
				MaakPath(poly, path, false);
				if (contourenPath != null)
					MaakPath(poly, contourenPath, true);
			}
			// The fixed width goes on whichever path carries the outline.
			if (nonScalingStroke)
				(contourenPath ?? path).AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));

			// A group is needed when there are defs (hatching or a texture pattern) or more than
			// one style layer; a single-layer area without defs is returned as one bare path.
			var hasArceringen = basis != null;
			var hasTextures = textureBasis != null;
			var hasDefs = hasArceringen | hasTextures;
			var hasMeerdereSamenstellingen = attLen - 1 > 0;
			var hasMeerdereElementen = hasMeerdereSamenstellingen | hasDefs;
			var retVal = (BaseElement)null;
			if (hasMeerdereElementen)
				retVal = new GElement(Doc);
			var defs = (DefsElement)null;
			if (hasDefs)
			{
				defs = new DefsElement(Doc);
				retVal.AppendChild(defs);
				if (textureBasis != null)
					defs.AppendChild(textureBasis);
			}
			// With hatching, the area path goes into defs under a new contour id and is reused: as
			// the clip that limits the hatch lines, and through use elements for the texture and
			// fill. The paint order is texture, fill colour, hatching, outline, so the outline
			// lies on top.
			if (hasArceringen)
			{
				retVal.AppendChild(Doc.CreateComment("Oppervlak"));
				var pathId = "contour" + Volgnummer.ToString();
				path.AddAttribute(new IdAttribute(pathId));
				defs.AppendChild(path);
				var clipPath = new ClipPathElement(Doc, basisId, ClipPathElement.ClipRuleOptions.evenodd);
				defs.AppendChild(clipPath);
				BaseElement useElem;
				useElem = new UseElement(Doc, pathId);
				clipPath.AppendChild(useElem);

				if (textuur != null)
				{
					useElem = new UseElement(Doc, pathId);
					useElem.AddAttribute(textuur);
					retVal.AppendChild(useElem);
				}
				if (kleurVulling != null)
				{
					useElem = new UseElement(Doc, pathId);
					useElem.AddAttribute(kleurVulling);
					retVal.AppendChild(useElem);
				}
				
				retVal.AppendChild(basis); // Arceringen na de vullingen.

				if (omlijning != null)
				{
					if (contourenPath != null)
					{
						contourenPath.AddAttribute(omlijning);
						retVal.AppendChild(contourenPath);
					}
					else
					{
						useElem = new UseElement(Doc, pathId);
						useElem.AddAttribute(omlijning);
						retVal.AppendChild(useElem);
					}
				}
			}
			else if (attLen == 1)
			{ // Enkelvoudig element met 1 style
				if (omlijning != null)
				{
					if (hasContourenClip)
						retVal = contourenPath;
					else
						retVal = path;
					retVal.AddAttribute(omlijning);
				}
				else if (kleurVulling != null)
				{
					retVal = path;
					retVal.AddAttribute(kleurVulling);
				}
				else if (textuur != null)
				{
					path.AddAttribute(textuur);
					retVal.AppendChild(path);
				}
			}
			else // meervoudige samenstelling
			{
				// Texture plus blend colour: the path is stored once in defs and drawn twice
				// through use elements, texture first.
				if (textuur != null && kleurVulling != null)
				{
					var pathId = "contour" + Volgnummer.ToString();
					path.AddAttribute(new IdAttribute(pathId));
					defs.AppendChild(path);
					BaseElement textObj = new UseElement(Doc, pathId);
					textObj.AddAttribute(textuur);
					retVal.AppendChild(textObj);
					textObj = new UseElement(Doc, pathId);
					textObj.AddAttribute(kleurVulling);
					retVal.AppendChild(textObj);
				}
				else if (kleurVulling != null)
				{
					path.AddAttribute(kleurVulling);
					retVal.AppendChild(path);
				}
				else if (textuur != null)
				{
					path.AddAttribute(textuur);
					retVal.AppendChild(path);
				}
				// In this branch an outline that stayed separate always comes with a partly hidden
				// contour, so contourenPath exists.
				if (omlijning != null)
				{
					contourenPath.AddAttribute(omlijning);
					retVal.AppendChild(contourenPath);
				}
			}
			return retVal;
		}
		/// <summary>
		/// Dimension element with at least two points: builds up to three parts (extension lines,
		/// the dimension line with its end symbols, and the dimension texts), each only when its
		/// style resolves.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, DhGeMaatElement Maatelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			if (Maatelement.Count < 2)
				return null;

			StyleAttribute style;
			var retVal = new GElement(Doc);

			#region Maatlijnen

			if (MaakStyle(Maatelement.AanhaalStijl, Weergave, Schaal, out style, out var isGestippeld))
			{
				var maken = new GElement(Doc);
				for (int i = 0; i < Maatelement.Count; i++)
				{
					// Extension lines may be missing for some points and those are skipped; each
					// line is transformed into viewport coordinates before use.
					var lijn = Maatelement.GeefAanhaalLijn(i);
					if (lijn == null)
						continue;

					lijn.Transformeer(mVanModelNaarViewport);

					var line = new LineElement(Doc, new PointF((float)lijn.BeginPunt.x, (float)lijn.BeginPunt.y), new PointF((float)lijn.EindPunt.x, (float)lijn.EindPunt.y));
					if (VasteLijndikte && !isGestippeld)
						line.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));

					maken.AppendChild(line);
				}
				// The style goes on the group, so all extension lines share one stroke.
				if (maken.HasChildNodes)
				{
					maken.AddAttribute(style);
					retVal.AppendChild(maken);
				}
			}

			#endregion // Maatlijnen

			#region MaatSymbolen

			if (MaakStyle(Maatelement.MaatlijnStijl, Weergave, Schaal, out style, out isGestippeld))
			{
				var markerId = (string)null;
				Dictionary<StyleAttribute, string> markerDico;
				// Markers are shared, one per symbol type and stroke style. A new style gets the
				// next id (marker plus the counter), and a copy is stored as the key because style
				// is changed right after by setting MarkerStart and must not alter the key.
				if (!mMarkerTabel.TryGetValue(Maatelement.SymboolType, out markerDico))
				{
					markerDico = new Dictionary<StyleAttribute, string>();
					mMarkerTabel.Add(Maatelement.SymboolType, markerDico);
				}
				if (!markerDico.TryGetValue(style, out markerId))
				{
					markerId = "marker" + Volgnummer.ToString();
					markerDico.Add(style.Copy(), markerId);
				}
				// The start marker is set on the group's style and is inherited by every segment,
				// which puts a symbol at the start of each segment; the end marker is added on the
				// last segment only.
				style.MarkerStart = markerId;

				#region Koppel aanhaalstijl en symboolstijl (afstand, richting)

				// In plaats van de losse segmenten van de maatlijn gebruiken we de maatpunten, zodat de symbolen altijd op dezelfde wijze geplaatst worden.
				var punten = new DhGePunten();
				for (int i = 0; i < Maatelement.Count; i++)
				{
					var p = Maatelement.GeefPunt(i);
					mVanModelNaarViewport.Transformeer(p);
					punten.Add(p);
				}
				// Zo nee, dan de punten omkeren zodat de symbolen in de juiste richting wijzen.
				if (!new DhGeRichting(Maatelement.GeefPunt(0), Maatelement.GeefPunt(1)).Equals(Maatelement.GeefSymboolRichting()))
					punten.Reverse();

				// Consecutive points are joined by separate line segments, so each segment start
				// carries the inherited start marker.
				var lijn = new GElement(Doc);
				var prev = punten[0];
				for (int i = 1; i < punten.Count; i++)
				{
					var pnt = punten[i];
					var seg = new LineElement(Doc, new PointF((float)prev.x, (float)prev.y), new PointF((float)pnt.x, (float)pnt.y));
					if (VasteLijndikte && !isGestippeld)
						seg.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
					if (i == punten.Count - 1)
					{
						var marker = new StyleAttribute();
						marker.MarkerEnd = markerId;
						seg.AddAttribute(marker);
					}
					lijn.AppendChild(seg);
					prev = pnt;
				}

				#endregion // Koppel aanhaalstijl en symboolstijl (afstand, richting)

				if (lijn.HasChildNodes)
				{
					lijn.AddAttribute(style);
					retVal.AppendChild(lijn);
				}
			}

			#endregion // MaatSymbolen

			#region Maatteksten

			// Dimension text: the style comes from the text style and the content from the shared
			// builder for text-bearing elements.
			if (MaakStyle(Maatelement.TekstStijl, Weergave, Schaal, out style))
			{
				var tekSvg = Genereer(Doc, Maatelement, Schaal);
				if (tekSvg != null)
				{
					tekSvg.AddAttribute(style);
					retVal.AppendChild(tekSvg);
				}
			}

			#endregion // Maatteksten

			if (retVal.HasChildNodes)
			{
				// The descriptive comment is inserted first, and only when something was drawn.
				retVal.InsertBefore(Doc.CreateComment("Bemaatlijning"), retVal.FirstChild);
				return retVal;
			}
			else
				return null;
		}
		/// <summary>
		/// Text element: an optional leader line drawn like a 1D line, then the text parts, grouped
		/// and returned only when at least one of them was produced.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, DhGeTekstElement Tekstelement, WeergaveWijze Weergave, int Schaal, WeergaveFilters WeergaveFilter)
		{
			StyleAttribute style;
			var retVal = new GElement(Doc);

			#region Verwijslijn

			if (Tekstelement.AnnotatieLijn != null && MaakStyle(Tekstelement.AnnotatieLijnStijl, Weergave, Schaal, out style, out var isGestippeld))
			{
				var path = new PathElement(Doc, style);
				var poly = new DhGePolylijn(Tekstelement.AnnotatieLijn);
				poly.Transformeer(mVanModelNaarViewport);
				poly.OpschonenBoogSegmenten();
				MaakPath(poly, path, true);
				if (VasteLijndikte && !isGestippeld)
					path.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
				retVal.AppendChild(path);
			}

			#endregion // Verwijslijn

			#region Tekst

			if (MaakStyle(Tekstelement.TekstStijl, Weergave, Schaal, out style))
			{
				var tekSvg = Genereer(Doc, Tekstelement, Schaal);
				if (tekSvg != null)
				{
					tekSvg.AddAttribute(style);
					retVal.AppendChild(tekSvg);
				}
			}

			#endregion // Tekst

			if (retVal.HasChildNodes)
			{
				retVal.InsertBefore(Doc.CreateComment("(Annotatie)tekst"), retVal.FirstChild);
				return retVal;
			}
			else
				return null;
		}
		/// <summary>
		/// Builds the SVG for each non-empty text part: an optional background rectangle and a text
		/// element at the part's box, rotated to the box's X axis. Returns null when nothing was
		/// built, the single child when only one was built, and the group otherwise.
		/// </summary>
		private BaseElement Genereer(SvgDocument Doc, IDhGeTekstOndersteunendElement Tekstueel, int Schaal)
		{
			var retVal = new GElement(Doc);
			// Achtergronden komen vooraan, zodat de tekst over de achtergrond heen getekend wordt.
			for (int i = 0; i < Tekstueel.AantalTekstDelen; i++)
			{
				var tekst = Tekstueel.GeefTekstDeel(i);
				if (string.IsNullOrEmpty(tekst))
					continue;
				var box = Tekstueel.GeefTekstDeelBox(i, Schaal);
				var tbas = (DhGeBasisVlakPlat)Tekstueel.GeefTekstDeelOmtrek(i, Schaal).BasisVlak;
				// The angle of the box's X axis is negated and turned into degrees because the
				// viewport mirrors y; e.g. a box rotated by π/6 in the model gives −30 in SVG.
				var rotatie = (float)(-tbas.XAs.HoekX() * 180 / Math.PI);

				#region Achtergrondvlak

				// Background clearing: a rectangle of the box size in viewport units, filled with
				// AchtergrondKleur, placed at the box's top-left corner and rotated like the text.
				// PrependChild puts every rectangle before all texts in the group, so no
				// background covers the text of another part.
				if (Tekstueel.TekstStijl.AchtergrondWissen)
				{
					var bvpDest = tbas.TransformeerNaarGlobaal(box.LinksBovenVoor);
					bvpDest.Transformeer(mVanModelNaarViewport);
					var viewportAchterGrond = new RectangleF(0, 0, (float)(box.Lengte * mSchaalfactorVanModelNaarViewport), (float)(box.Hoogte * mSchaalfactorVanModelNaarViewport));
					var maskerStyle = new StyleAttribute(SvgColor.none.ToString(), StyleAttribute.ColorToString(AchtergrondKleur));
					var maskRect = new RectElement(Doc, viewportAchterGrond, maskerStyle);
					var maskerTransform = new TransformAttribute();
					maskerTransform.Add(new TransformAttribute.TranslateSpecifier((float)bvpDest.x, (float)bvpDest.y));
					if (rotatie <= -cHoekEpsilon || rotatie >= cHoekEpsilon)
						maskerTransform.Add(new TransformAttribute.RotateSpecifier(rotatie));
					maskRect.AddAttribute(maskerTransform);
					retVal.PrependChild(maskRect);
				}

				#endregion // Achtergrondvlak

				#region Bereken tekstposities

				// Whitespace-only parts keep their background but get no text element.
				if (!string.IsNullOrWhiteSpace(tekst))
				{
					var bvpDest = tbas.TransformeerNaarGlobaal(box.LinksOnderVoor);
					bvpDest.Transformeer(mVanModelNaarViewport);
					using (var ff = Tekstueel.TekstStijl.GeefFontFamily())
					{
						// The line spacing here is ascent plus descent in the font's design units
						// for the text style's font style.
						var linespacing = (float)ff.GetCellAscent(Tekstueel.TekstStijl.TekstType) + (float)ff.GetCellDescent(Tekstueel.TekstStijl.TekstType);

						// De basislijn ligt het descent-deel van de regelafstand boven de onderkant van de tekstbox.
						var textencoords = new PointF((float)bvpDest.x, (float)bvpDest.y);
						// The baseline lies above the box bottom by the descent share of the box
						// height. E.g. with ascent 800, descent 200 and a box 5 model units high
						// at scale 2, the box is 10 units tall and the anchor moves 10 · 200 /
						// 1000 = 2 units up (y decreases).
						var textanchorverplaatst = new PointF((float)bvpDest.x, (float)(bvpDest.y - box.Hoogte * mSchaalfactorVanModelNaarViewport * ff.GetCellDescent(Tekstueel.TekstStijl.TekstType) / linespacing));
						var text = new TextElement(Doc, textanchorverplaatst, ff.Name);
						if (rotatie <= -cHoekEpsilon || rotatie >= cHoekEpsilon)
						{
							var transform = new TransformAttribute();
							// The rotation is about the box's bottom-left corner, not the shifted
							// anchor, so the baseline offset rotates with the box.
							transform.Add(new TransformAttribute.RotateSpecifier(rotatie, textencoords));
							text.AddAttribute(transform);
						}
						text.SetText(tekst);
						retVal.AppendChild(text);
					}
				}
				#endregion // Bereken tekstposities
			}

			if (retVal.HasChildNodes)
			{
				if (retVal.ChildNodes.Count == 1)
					return retVal.FirstChild as BaseElement;
				return retVal;
			}
			else
				return null;
		}
		#region Defs

		/// <summary>
		/// Builds a dimension marker whose size follows the drawing scale and the model scale.
		/// Worked case with groote 4 and a halved stroke of 0.5: the marker is 9 wide and 8 high
		/// with reference point (4.5, 4), and a vertical tick runs from (4.5, 0) to (4.5, 8) before
		/// the type-specific shape is added.
		/// </summary>
		protected MarkerElement MaakMarker(SvgDocument Doc, string Id, StyleAttribute Style, MaatlijnSymboolType Type)
		{
			// Grootte van het symbool meeschalen met de tekeningschaal en de schaal van model naar viewport.
			var groote = (float)(cMaatlijnSymboolAfmeting * DhGeSchaalSet.GeefSchaal(Schaal) * mSchaalfactorVanModelNaarViewport);
			if (Style.StrokeWidth != null)
			{
				// When the stroke is wider than the symbol, the marker size is taken from the
				// stroke width and only the tick is drawn.
				if (groote < Style.StrokeWidth) // Lijn dikker dan het symbool: geen symbool, wel de lijndikte aanhouden.
				{
					groote = (float)Style.StrokeWidth;
					Type = MaatlijnSymboolType.Kaal;
				}
			}
			var grootte2 = groote * .5f;
			var grootte1 = grootte2;
			// A copy is changed, since the caller's style is the dictionary key in mMarkerTabel.
			Style = Style.Copy();
			// The marker path uses half the line's stroke; without a stroke width it uses 0.5 /
			// mPixelsPerMm, about 0.132 at 96 DPI.
			if (Style.StrokeWidth != null)
				Style.StrokeWidth = (float)Style.StrokeWidth * .5f;
			else
				Style.StrokeWidth = .5f / mPixelsPerMm;
			// Markers are always solid, whatever dash pattern the line has.
			Style.StrokeDasharray = null;
			MarkerElement marker;
			var lineweight = (float)Style.StrokeWidth;
			marker = new MarkerElement(Doc, Id, (grootte1 + lineweight) * 2, groote * 2, grootte1 + lineweight, groote);
			var path = new PathElement(Doc, Style);
			path.SuspendUpdate();
			path.Add(new PathElement.MovetoSpecifier(grootte1 + lineweight, 0));
			path.Add(new PathElement.LinetoSpecifier(0, groote * 2, true));
			switch (Type)
			{
				// With h as half the size, the four relative steps from (centre, groote − h) trace
				// a diamond with corners above, right of, below and left of the reference point;
				// e.g. groote 4 and lineweight 0.5 give corners (4.5, 2), (6.5, 4), (4.5, 6) and
				// (2.5, 4).
				case MaatlijnSymboolType.Vierkant:
					{
						var h = grootte2;
						path.Add(new PathElement.MovetoSpecifier(grootte1 + lineweight, groote - h));
						path.Add(new PathElement.LinetoSpecifier(h, h, true));
						path.Add(new PathElement.LinetoSpecifier(-h, h, true));
						path.Add(new PathElement.LinetoSpecifier(-h, -h, true));
						path.Add(new PathElement.LinetoSpecifier(h, -h, true));
						break;
					}
				// Here the steps are axis-aligned (right h, down 2h, left 2h, up 2h, back right
				// h), giving a square of side 2h centred on the reference point, with h = 0.7071
				// times half the size.
				case MaatlijnSymboolType.Ruit:
					{
						var h = .7071f * grootte2;
						path.Add(new PathElement.MovetoSpecifier(grootte1 + lineweight, groote - h));
						path.Add(new PathElement.LinetoSpecifier(h, 0, true));
						path.Add(new PathElement.LinetoSpecifier(0, h * 2, true));
						path.Add(new PathElement.LinetoSpecifier(-h * 2, 0, true));
						path.Add(new PathElement.LinetoSpecifier(0, -h * 2, true));
						path.Add(new PathElement.LinetoSpecifier(h, 0, true));
						break;
					}
				case MaatlijnSymboolType.Cirkel:
					{
						// A single arc whose end lies only 0.25 · lineweight to the right of its
						// start, with the large-arc flag set, draws a nearly closed circle of
						// radius h.
						var h = .7071f * grootte2;
						path.Add(new PathElement.MovetoSpecifier(grootte1 + lineweight, groote - h));
						path.Add(new PathElement.ArcSpecifier(.25f * lineweight, 0, h, h, 0, true, false, true));
						break;
					}
				case MaatlijnSymboolType.Hart:
					{
						var r = grootte2 / 1.7071f;
						path.Add(new PathElement.MovetoSpecifier(grootte1 + lineweight, groote + grootte1));
						path.Add(new PathElement.LinetoSpecifier(1.4142f * r, -1.4142f * r, true));
						path.Add(new PathElement.ArcSpecifier(-1.4142f * r, -1.4142f * r, r, r, 0, false, false, true));
						path.Add(new PathElement.ArcSpecifier(-1.4142f * r, 1.4142f * r, r, r, 0, true, false, true));
						path.Add(new PathElement.LinetoSpecifier(1.4142f * r, 1.4142f * r, true));
						break;
					}
				case MaatlijnSymboolType.Schuin:
					{
						// A single slanted stroke from upper right to lower left across the marker
						// box; e.g. groote 4 and lineweight 0.5 run it from (4.5, 2) to (0.5, 6).
						path.Add(new PathElement.MovetoSpecifier(grootte1 * 2 + lineweight, grootte2));
						path.Add(new PathElement.LinetoSpecifier(-2 * grootte1, groote, true));
						break;
					}
				// These types get only the tick.
				case MaatlijnSymboolType.Kaal:
				case MaatlijnSymboolType.PijlOpen:
				case MaatlijnSymboolType.PijlGesloten:
					{
						break;
					}
				default:
					throw new Exception("Onbekend maatlijnsymbool.");
			}
			path.ResumeUpdate();
			if (VasteLijndikte)
				path.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
			marker.SetMarker(path);
			// userSpaceOnUse keeps the marker size in user units instead of multiplying it by the
			// stroke width of the line it sits on.
			marker.SetAttribute("markerUnits", Svg.Common.MarkerUnitsOptions.userSpaceOnUse.ToString());
			return marker;
		}
		/// <summary>
		/// Places a marker point as a use element of a shared symbol at the element's point. Each
		/// element kind maps to one symbol id and the first matching type test wins; the symbol
		/// path is built only once and stored in mSymboolTabel, where GenereerModel picks it up for
		/// defs.
		/// </summary>
		protected BaseElement MaakMarkeerpunt(SvgDocument Doc, DhGe0DElement Markeerpunt)
		{
			// _maak runs the drawing action between SuspendUpdate and ResumeUpdate, gives the path
			// its id and registers it; the ContainsKey checks before each call keep an existing id
			// from being added twice.
			var _maak = new Action<Action<PathElement>, string>(
				delegate (Action<PathElement> VulSymbool, string SymboolId)
				{
					var pad = new PathElement(Doc);
					pad.SuspendUpdate();
					VulSymbool(pad);
					pad.ResumeUpdate();
					pad.AddAttribute(new IdAttribute(SymboolId));
					if (VasteLijndikte)
						pad.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));
					mSymboolTabel.Add(SymboolId, pad);
				}
			);
			// Every symbol is drawn in relative steps around the point (0, 0), so the use
			// element's position alone places it.
			var Grootte = cMarkeerpuntSymboolAfmeting;
			var id = (string)null;
			if (Markeerpunt is DhGeParameterRekPunt)
			{
				id = "SymbPrmRekPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2f * Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeParameterSchaalPunt)
			{
				id = "SymbPrmSchaalPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(-Grootte, null, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, -2f * Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeParameterAfrondingsPunt)
			{
				id = "SymbPrmAfrondPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.ArcSpecifier(0, -Grootte, Grootte, Grootte, 0, false, false));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2f * Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeParameterStraalPunt)
			{
				id = "SymbPrmStraalPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.ArcSpecifier(0f, -Grootte, Grootte, Grootte, 0f, false, false));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2f * Grootte, true));
						Pad.Add(new PathElement.ArcSpecifier(-Grootte, 0, Grootte, Grootte, 0, false, true));
						Pad.Add(new PathElement.ClosepathSpecifier());
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeParameterRotatiePunt)
			{
				id = "SymbPrmRotPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.ArcSpecifier(0, -Grootte, Grootte, Grootte, 0, true, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2f * Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeReferentiePunt)
			{
				id = "SymbPrmRefPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(0f, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(Grootte, Grootte, true));
						Pad.Add(new PathElement.ClosepathSpecifier());
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeAanklikPunt)
			{
				id = "SymbAanklikPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					// Reduced to 0.707 times the size before drawing this square, so its half-side
					// is about 4.95 instead of 7.
					Grootte = .707f * Grootte;
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, null, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2f * Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(-2f * Grootte, null, true));
						Pad.Add(new PathElement.ClosepathSpecifier());
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeControlePunt)
			{
				id = "SymbControlePnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(Grootte, 0f, true));
						Pad.Add(new PathElement.LinetoSpecifier(-2 * Grootte, null, true));
						Pad.Add(new PathElement.LinetoSpecifier(Grootte, Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, -2 * Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(-Grootte, Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else if (Markeerpunt is DhGeInvoegPunt)
			{
				id = "SymbInvoegPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(0f, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(null, 2 * Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(Grootte, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(-2 * Grootte, null, true));
						Pad.Add(new PathElement.LinetoSpecifier(Grootte, Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			else
			{
				id = "SymbDefaultPnt";
				if (!mSymboolTabel.ContainsKey(id))
				{
					Grootte = .707f * Grootte;
					var createSymbol = new Action<PathElement>((Pad) =>
					{
						Pad.Add(new PathElement.MovetoSpecifier(-Grootte, -Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(2f * Grootte, 2f * Grootte, true));
						Pad.Add(new PathElement.MovetoSpecifier(0f, -2f * Grootte, true));
						Pad.Add(new PathElement.LinetoSpecifier(-2f * Grootte, 2f * Grootte, true));
					});
					_maak(createSymbol, id);
				}
			}
			// The use refers to the symbol by id and positions it at the marker's point.
			return new UseElement(Doc, id, new PointF((float)Markeerpunt.Punt.x, (float)Markeerpunt.Punt.y));
		}
		/// <summary>
		/// Appends a polyline to a path element as SVG segments; each call starts with its own
		/// moveto, so calling it for several polygons on one element builds one compound path.
		/// </summary>
		private void MaakPath(DhGePolylijn Polylijn, PathElement Elem, bool SplitsOpZichtbaarheid)
		{
			#region Controle argumenten

			// Splitting matters only for a mix of segments: with no hidden segment it is turned
			// off, and with all segments hidden nothing is added.
			if (SplitsOpZichtbaarheid)
			{
				var onzichtbaar = Polylijn.GeefAantalOnzichtbareSegmenten();
				if (onzichtbaar == 0)
					SplitsOpZichtbaarheid = false;
				else if (onzichtbaar == Polylijn.Count)
					return;
			}
			#endregion // Controle argumenten

			Elem.SuspendUpdate();
			var punt = Polylijn.GeefStartPunt();
			Elem.Add(new PathElement.MovetoSpecifier((float)(punt.x), (float)(punt.y)));
			var geenZichtbareSegmenten = false;
			for (int i = 0; i < Polylijn.Count; i++)
			{
				var seg = Polylijn[i];
				// Onzichtbare segmenten worden overgeslagen door naar het eindpunt te verplaatsen.
				if (SplitsOpZichtbaarheid && !seg.IsZichtbaar)
				{
					punt = seg.EindPunt;
					Elem.Add(new PathElement.MovetoSpecifier((float)(punt.x), (float)(punt.y)));
					geenZichtbareSegmenten = true;
				}
				else if (seg is DhGeLijnSegment)
				{
					punt = seg.EindPunt;
					Elem.Add(new PathElement.LinetoSpecifier((float)(punt.x), (float)(punt.y)));
				}
				else if (seg is DhGeBoogSegment)
				{
					punt = seg.EindPunt;
					var bs = seg as DhGeBoogSegment;

					// The large-arc flag is set when the normalised sweep from the begin angle to
					// the end angle exceeds π; e.g. begin 0 and end 3π/2 give 3π/2 > π, so the
					// larger of the two possible arcs is taken. The sweep flag follows the sign of
					// the normal's z.
					var largeArc = DhGeRichting.NormaliseerHoek(bs.EindHoek, bs.BeginHoek) - bs.BeginHoek > Math.PI ? true : false;
					var sweep = bs.Normaal.z > 0;
					Elem.Add(new PathElement.ArcSpecifier((float)punt.x, (float)punt.y, (float)bs.Radius, (float)bs.Radius, (float)(bs.BeginHoek * 180 / Math.PI), largeArc, sweep));
				}
				else if (seg is DhGeEllipsSegment)
				{
					punt = seg.EindPunt;
					var es = seg as DhGeEllipsSegment;

					var largeArc = DhGeRichting.NormaliseerHoek(es.EindHoek, es.BeginHoek) - es.BeginHoek > Math.PI ? true : false;
					var sweep = es.Normaal.z > 0;
					Elem.Add(new PathElement.ArcSpecifier((float)punt.x, (float)punt.y, (float)es.MaxRadius, (float)es.MinRadius, (float)(es.BeginHoek * 180 / Math.PI), largeArc, sweep));
				}
			}
			// A moveto starts a new subpath, so a Z after a gap would join the current point to
			// that subpath's start rather than to the polyline's start.
			if (Polylijn.IsGesloten() && !geenZichtbareSegmenten)
				Elem.Add(new PathElement.ClosepathSpecifier());
			Elem.ResumeUpdate();
		}
		/// <summary>
		/// Builds a repeating pattern for a texture style and returns it with its id, or null when
		/// the texture cannot be used. The file is located once per texture name and passed to the
		/// callback, which may cancel or supply the name to reference. URL and pixel size are
		/// cached, and a failure is cached as null so the search is not repeated.
		/// </summary>
		private BaseElement MaakTextuur(SvgDocument Doc, DhGeOppervlak Oppervlak, DhGeVlakTexture VlakTexture, WeergaveWijze Weergave, out string PatternId)
		{
			#region Controle invoer

			if (!Oppervlak.IsPlat)
				throw new Exception("Ongeldig elementtype: gekromd oppervlak");
			var bvp = (DhGeBasisVlakPlat)Oppervlak.BasisVlak;

			#endregion // Controle invoer
			PatternId = null;
			if (mTextureVlakstijlCallback == null)
				return null;
			string bestandsnaam;
			var textureGroottes = new Size();
			if (!mTextuurUrlCache.TryGetValue(VlakTexture.BestandsNaam, out bestandsnaam))
			{
				// The search paths are tried in order and the first existing file wins; with no
				// paths, the bare file name is tried.
				var paden = Paden;
				if (paden.Length == 0)
					paden = new string[] { string.Empty };
				var p = (string)null;
				for (int i = 0; i < paden.Length; i++)
				{
					var pp = Path.Combine(paden[i], VlakTexture.BestandsNaam);
					if (DhBestandsSysteem.BestandBestaat(pp))
					{
						p = pp;
						break;
					}
				}
				if (p == null) { Debug.Fail(string.Format("Fout bij vinden van textuur \"{0}\".", VlakTexture.BestandsNaam)); mTextuurUrlCache.Add(VlakTexture.BestandsNaam, null); return null; }
				try
				{
					var args = new TextureVlakstijlCallbackArgs(p);
					mTextureVlakstijlCallback(args);
					// A cancel or an empty new name marks the texture as unusable.
					if (args.Cancel || string.IsNullOrWhiteSpace(args.NieuweBestandsnaam)) { mTextuurUrlCache.Add(VlakTexture.BestandsNaam, null); return null; }
					bestandsnaam = NaarURL(args.NieuweBestandsnaam);
					mTextuurUrlCache.Add(VlakTexture.BestandsNaam, bestandsnaam);
					// The size comes from the cache, otherwise from the callback's value,
					// otherwise from reading the bitmap of the found file.
					if (mTextuurAfmetingenCache.ContainsKey(bestandsnaam))
						textureGroottes = mTextuurAfmetingenCache[bestandsnaam];
					else
					{
						if (args.AfmetingenCache.HasValue)
							textureGroottes = args.AfmetingenCache.Value;
						else
							using (var bmp = DhBestandsSysteem.LeesBitmap(p))
								textureGroottes = bmp.Size;
						mTextuurAfmetingenCache.Add(bestandsnaam, textureGroottes);
					}
				}
				catch (Exception ex) { Debug.Fail(string.Format("Fout bij afhandelen van textuur \"{0}\".", bestandsnaam), ex.Message); mTextuurUrlCache.Add(VlakTexture.BestandsNaam, null); return null; }
			}
			else
			{
				// The size is in the cache whenever the URL is, since both are added together.
				if (bestandsnaam == null)
					return null; // Eerder al als onbruikbaar gemarkeerd.
				else
					textureGroottes = mTextuurAfmetingenCache[bestandsnaam];
			}
			var trans = new TransformAttribute();

			// De locatie van de eerste texture, in het assenstelsel van het vlak. Alle herhaalde texturen komen om deze eerste heen.
			var bvpDest = bvp.TransformeerNaarGlobaal(VlakTexture.Offset);
			bvpDest *= mVanModelNaarViewport; // Eerst in globale-model-coordinaten, dan transformeren naar viewport-coordinaten.
			trans.Add(new TransformAttribute.TranslateSpecifier((float)bvpDest.x, (float)bvpDest.y));

			// Nu bepalen we de draaiing ten opzichte van het lokale assenstelsel van het vlak.
			var hoek = VlakTexture.Hoek;
			var yFactor = VlakTexture.SchaalFactorY;

			// Bij een linksdraaiend vlak hoek en y-richting spiegelen.
			if (!bvp.IsRechtsDraaiend)
			{
				hoek = -hoek;
				yFactor = -yFactor;
			}

			// The surface's X axis angle is added, and the total is negated for the flipped y axis
			// and turned into degrees; e.g. texture angle 0 on a surface rotated by π/2 gives −90.
			hoek = -((hoek + bvp.XAs.HoekX()) * 180 / Math.PI); // Omkeren en conversie radialen naar graden.
			if (hoek <= -cHoekEpsilon || hoek >= cHoekEpsilon)
				trans.Add(new TransformAttribute.RotateSpecifier((float)hoek));

			// Schalen: de texture-afmetingen in pixels naar de gewenste afmetingen in de viewport.
			var xScale = VlakTexture.SchaalFactorX * mSchaalfactorVanModelNaarViewport / textureGroottes.Width;
			yFactor = yFactor * mSchaalfactorVanModelNaarViewport / textureGroottes.Height;
			trans.Add(new TransformAttribute.ScaleSpecifier((float)xScale, (float)yFactor));

			// Maak de pattern aan op basis van de bovenstaande transformatie.
			var pat = new PatternElement(Doc, textureGroottes, trans);
			// userSpaceOnUse keeps the pattern in the coordinates of the element it fills rather
			// than relative to that element's bounding box.
			pat.SetReferenceUnits(Svg.Common.ReferenceUnitsOptions.userSpaceOnUse, null);
			PatternId = "pattern" + Volgnummer.ToString();
			pat.AddAttribute(new IdAttribute(PatternId));
			var img = new ImageElement(Doc, bestandsnaam, textureGroottes);
			// The image is stretched to the full tile size without keeping its aspect ratio.
			img.SetUnpreservedAspectRatio();
			pat.AppendChild(img);
			return pat;
		}
		/// <summary>
		/// Draws every hatch pattern of a surface as solid or dashed lines in a frame where the
		/// hatch runs along x, then rotates and moves them back. The group gets a clip id that the
		/// caller must define with the surface's outline; the result is null with a null id when no
		/// pattern produced lines.
		/// </summary>
		private BaseElement MaakArceringen(SvgDocument Doc, DhGeOppervlak Oppervlak, List<DhGeVlakArcering> VlakArceringen, WeergaveWijze Weergave, int Schaal, out string ClipId)
		{
			#region Controle invoer

			if (!Oppervlak.IsPlat)
				throw new Exception("Ongeldig elementtype: gekromd oppervlak");
			var bvp = (DhGeBasisVlakPlat)Oppervlak.BasisVlak;

			#endregion // Controle invoer

			var retVal = new GElement(Doc);
			var nummer = 0;
			foreach (var ar in VlakArceringen)
			{
				nummer++;
				if (!MaakStyle(ar.LijnStijl, Weergave, Schaal, out var fillStyle, out var isGestippeld))
					continue;

				//-- arceringshoek en omzetting punten
				var arcHoek = ar.Hoek;
				var arcBeginPunt = new DhGePunt(ar.StartX, ar.StartY, 0);
				var loodAfstand = ar.RepeteerLoodrecht;
				var parAfstand = ar.RepeteerParallel;

				// For a local axis system, the surface rotation is added to the hatch angle and
				// the start point is moved to global coordinates.
				if (!ar.AssenstelselAbsoluut)
				{ // Lokaal assenstelsel, dus de rotatie van het vlak optellen bij de arceringshoek en het beginpunt naar globaal omzetten.
					arcHoek += bvp.XAs.HoekX();
					arcBeginPunt = bvp.TransformeerNaarGlobaal(arcBeginPunt);
				}

				// Absolute distances are multiplied by the drawing scale of Schaal: the start
				// point and both spacings.
				if (ar.AfstandAbsoluut)
				{
					var schaal = DhGeSchaalSet.GeefSchaal(Schaal);
					arcBeginPunt *= schaal;
					loodAfstand *= schaal;
					parAfstand *= schaal;
				}
				//-- einde arceringshoek en omzetting punten

				// Transformatie naar het assenstelsel van de arcering: beginpunt in de oorsprong, arceringsrichting langs de x-as.
				var xForm = new DhGeTransformatie();
				// In the hatch frame the start point sits at the origin and the hatch direction
				// runs along x; the outer boundary is transformed into this frame to find which
				// rows are needed.
				xForm.Verplaats(new DhGePunt(-arcBeginPunt.x, -arcBeginPunt.y, 0));
				xForm.RoteerZ(-arcHoek);

				var poly = (DhGePolylijn)bvp.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
				poly.Transformeer(xForm);
				var bbox = poly.BoundingBox;

				// De rijen van de arcering die de bounding box raken.
				var rowStart = Convert.ToInt32(Math.Ceiling((bbox.YMin / loodAfstand)));
				var rowEinde = Convert.ToInt32(Math.Floor((bbox.YMax / loodAfstand)));
				var rij = 1 + rowEinde - rowStart;
				if (rij < 1)
					continue;

				//-- nu naar viewport:
				var origin = new DhGePunt(0, 0, 0) * mVanModelNaarViewport;
				// Lines start at the box's left edge, measured in viewport units from the viewport
				// position of the origin.
				var frameDx = (float)(origin.x + (bbox.XMin * mSchaalfactorVanModelNaarViewport));
				var rowOffset = loodAfstand * mSchaalfactorVanModelNaarViewport;

				//-- creëer svg-path
				var elem = new PathElement(Doc, fillStyle);
				elem.SuspendUpdate();

				//-- doorgetrokken of gestippeld verwerken
				if (!isGestippeld)
				{
					var line = new PathElement.LinetoSpecifier((float)(bbox.Lengte * mSchaalfactorVanModelNaarViewport), null, true);
					for (int row = rowStart; row <= rowEinde; row++)
					{
						// The row offset is subtracted because the viewport's y axis points down.
						var uLo = (float)(origin.y - (row * rowOffset));
						elem.Add(new PathElement.MovetoSpecifier(frameDx, uLo));
						elem.Add(line);
					}
				}
				else
				{
					// Dashed rows end at an absolute x at the box's right edge instead of using a
					// relative length.
					var barlijnLength = (float)(origin.x + bbox.XMax * mSchaalfactorVanModelNaarViewport);

					// Iedere rij verschuift het lijnpatroon met de parallelle afstand.
					var chainedOffset = parAfstand * mSchaalfactorVanModelNaarViewport;

					// pad-eenheid berekenen
					var padeenheidpatroon = 0.0;
					for (int i = 0; i < fillStyle.StrokeDasharray.Length; i++)
						padeenheidpatroon += fillStyle.StrokeDasharray[i];

					// Each row starts a whole number of dash periods at or before the box edge, so
					// the dash phase stays anchored to parInc. E.g. origin x 0, a parallel offset
					// of 3 per row, row 2, frameDx −20 and period 4 give parInc 6 and a start of 6
					// − ceil(26 / 4) · 4 = 6 − 28 = −22.
					for (int row = rowStart; row <= rowEinde; row++)
					{
						// Het begin van iedere rij wordt teruggelegd met hele pad-eenheden tot voor de linkerrand.
						var parInc = origin.x + (row * chainedOffset);
						var rowStartLof = (float)(parInc - Math.Ceiling((parInc - frameDx) / padeenheidpatroon) * padeenheidpatroon);
						var uLo = (float)(origin.y - (row * rowOffset));
						elem.Add(new PathElement.MovetoSpecifier(rowStartLof, uLo));

						elem.Add(new PathElement.LinetoSpecifier(barlijnLength, null, false));
					}
				}

				elem.ResumeUpdate();

				//- Terug naar viewport: verplaatsen naar het beginpunt en draaien over de arceringshoek.
				var originViewport = new DhGePunt(0, 0, 0) * mVanModelNaarViewport;
				arcBeginPunt *= mVanModelNaarViewport;
				var angleToV = new TransformAttribute();

				angleToV.Add(new TransformAttribute.TranslateSpecifier((float)(arcBeginPunt.x - originViewport.x), (float)(arcBeginPunt.y - originViewport.y)));
				angleToV.Add(new TransformAttribute.RotateSpecifier(-(float)(arcHoek * 180 / Math.PI), new PointF((float)originViewport.x, (float)originViewport.y)));
				elem.AddAttribute(angleToV);

				if (VasteLijndikte && !isGestippeld)
					elem.AddAttribute(new VectorEffectAttribute(VectorEffectAttribute.VectorEffectOptions.nonScalingStroke));

				retVal.AppendChild(Doc.CreateComment(string.Format("Arcering {0}/{1}", nummer.ToString(), VlakArceringen.Count.ToString())));
				retVal.AppendChild(elem);
			}

			// The clip id is assigned only when something was drawn, so no counter value is used
			// up otherwise.
			if (retVal.HasChildNodes)
			{
				var clipStyle = new StyleAttribute();
				ClipId = "clip" + Volgnummer.ToString();
				clipStyle.ClipPath = ClipId;
				retVal.AddAttribute(clipStyle);
				return retVal;
			}
			else
			{
				ClipId = null;
				return null;
			}
		}
		/// <summary>
		/// Stroke style for a plain colour: width 1, round joins and no fill, with an alpha below
		/// 255 turned into stroke opacity; always returns true.
		/// </summary>
		private bool MaakStyle(Color Kleur, out StyleAttribute Style)
		{
			Style = new StyleAttribute();
			Style.Stroke = StyleAttribute.ColorToString(Kleur);
			Style.StrokeWidth = 1f;

			// Opaciteit activeren voor tekenstijl
			if (Kleur.A < 255)
				Style.StrokeOpacity = Kleur.A / 255f;
			Style.StrokeLinejoin = StyleAttribute.StrokeLinejoinOptions.round;
			Style.Fill = SvgColor.none.ToString();
			return true;
		}
		/// <summary>
		/// Adds a fill colour to an existing style with even-odd filling, so holes stay empty;
		/// always returns true.
		/// </summary>
		private bool MaakStyle(Color Kleur, StyleAttribute Style)
		{
			Style.Fill = StyleAttribute.ColorToString(Kleur);

			// Opaciteit activeren voor vlakvulling
			if (Kleur.A < 255)
				Style.FillOpacity = Kleur.A / 255f;
			Style.FillRule = StyleAttribute.FillRuleOptions.evenodd;
			return true;
		}
		/// <summary>
		/// Stroke style from a line style at the given scale; returns false and a null style when
		/// the line style or its scale-specific entry is missing. HeeftLijnpatroon reports whether
		/// the dash array came from a line pattern.
		/// </summary>
		private bool MaakStyle(DhGeLijnStijl LijnStijl, WeergaveWijze Weergave, int Schaal, out StyleAttribute Style, out bool HeeftLijnpatroon)
		{
			Style = null;
			HeeftLijnpatroon = false;
			#region Haal lijnstijl op
			if (LijnStijl == null)
			{
				Debug.Fail("Fout bij genereren van style.", "Lijnstijl ontbreekt.");
				return false;
			}

			DhGeSchaalLijnStijl ls;
			AfbeeldDefinities.ZoekStijl(LijnStijl, Schaal, out ls);
			if (ls == null)
				return false;

			#endregion // Haal lijnstijl op

			#region Bepalen dikte

			// The width in millimetres becomes viewport pixels, e.g. 0.35 mm at 96 DPI gives about
			// 1.32; zero or negative widths become 1 / mPixelsPerMm, about 0.26 at 96 DPI.
			var dikte = (float)ls.Dikte;
			if (dikte > 0)
				dikte *= mPixelsPerMm;
			else
				dikte = 1f / mPixelsPerMm;

			#endregion // Bepalen dikte

			var kleur = Weergave == WeergaveWijze.Hulp ? HulpKleur : ls.Kleur;

			// Eerst alvast de lijnstijlkenmerken in het style-element doorvoeren
			Style = new StyleAttribute();
			Style.Stroke = StyleAttribute.ColorToString(kleur);
			Style.StrokeWidth = dikte;

			// Opaciteit activeren voor tekenstijl
			if (kleur.A < 255)
				Style.StrokeOpacity = kleur.A / 255f;

			// Dash scaling: a converted pattern is scaled by the model-to-viewport factor, times
			// the drawing scale when distances are absolute; otherwise the dashes of the line type
			// are scaled by pixels per millimetre.
			var lg = 1d;
			float[] dasharray;
			if (Lijn2D.ConverteerLijnpatroon(ls.LijnPatroon, out dasharray))
			{ // Er is een lijnpatroon, pas dan afbeelden naar viewport.
				HeeftLijnpatroon = true;
				lg = mSchaalfactorVanModelNaarViewport;
				if (ls.AfstandAbsoluut)
					lg *= DhGeSchaalSet.GeefSchaal(Schaal);
			}
			else
			{
				lg = mPixelsPerMm;
			}
			dasharray = Lijn2D.GeefDashes(ls.LijnType, dasharray, Lijn2D.LijntypeMedium.Doc, (float)lg);
			if (dasharray != null)
				Style.StrokeDasharray = dasharray;

			Style.Fill = SvgColor.none.ToString();
			return true;
		}
		/// <summary>
		/// Text style: the font size is chosen so that the measured line height matches the wanted
		/// text height in viewport units.
		/// </summary>
		private bool MaakStyle(DhGeTekstStijl TekstStijl, WeergaveWijze Weergave, int Schaal, out StyleAttribute Style)
		{
			Style = null;
			#region Haal tekststijl op
			if (TekstStijl == null)
			{
				Debug.Fail("Fout bij genereren van style.", "Tekststijl ontbreekt.");
				return false;
			}
			#endregion // Haal tekststijl op

			using (var font = TekstStijl.GeefFont())
			{
				var fontheightMM = (float)TekstStijl.GeefHoogteInMm(Schaal) * mSchaalfactorVanModelNaarViewport;

				// De gemeten hoogte van het font bepaalt de correctie van de fontgrootte naar de gewenste teksthoogte.
				float SizeInPixels;
				// The height of a single space is measured with GDI+ on a 1×1 bitmap.
				using (var bmp = new Bitmap(1, 1))
					using (var img = Graphics.FromImage(bmp))
						SizeInPixels = img.MeasureString(" ", font, int.MaxValue, StringFormat.GenericTypographic).Height;

				// Hoogte pixels uitgerekend
				var CorrectionFactor = (float)(fontheightMM / SizeInPixels);
				var fbgrootte = font.SizeInPoints * CorrectionFactor;

				Style = new StyleAttribute();
				var c = Weergave == WeergaveWijze.Hulp ? HulpKleur : TekstStijl.Kleur;
				Style.Fill = StyleAttribute.ColorToString(c);
				if (c.A < 255)
					Style.FillOpacity = c.A / 255f;
				Style.FontSize = fbgrootte;
				// Fonts 
				if (TekstStijl.TekstType == FontStyle.Italic)
					Style.FontStyle = StyleAttribute.FontStyleOptions.italic;
				if (TekstStijl.TekstType == FontStyle.Bold)
					Style.FontWeight = StyleAttribute.FontWeightOptions.bold;
			}
			return true;
		}
		/// <summary>
		/// Maak een Script-element aan.
		/// </summary>
		/// <param name="Doc">Het svg-document.</param>
		/// <param name="Pad">Het pad waarin het script zich bevindt.</param>
		/// <param name="Naam">De naam van het javascript-bestand (extensie wordt toegevoegd).</param>
		/// <returns>Het scriptelement.</returns>
		protected ScriptElement MaakScriptElement(SvgDocument Doc, string Pad, string Naam)
		{
			// E.g. with minified scripts, SVGNavigate becomes SVGNavigate.min.js under Pad.
			Naam = Naam + (mGebruikMinifiedScripts ? cMinifiedScriptExt : cScriptExt);
			Naam = Path.Combine(Pad, Naam);
			return new ScriptElement(Doc, Naam);
		}
		/// <summary>
		/// Maak een element aan dat CSS zal bevatten voor het tekenen van selecties onder 'sel'-klasse en id 'selcss'.
		/// </summary>
		/// <param name="Doc">Vereist voor het aanmaak-proces.</param>
		/// <param name="SelectieKleur">De selectiekleur.</param>
		/// <returns>Het element met selectie-css.</returns>
		protected StyleElement MaakSelectieCSS(SvgDocument Doc, Color SelectieKleur)
		{
			// The selectors match substrings of the inline style attribute, so they depend on
			// StyleAttribute writing text such as 'stroke: #' and 'fill: none;'. Each rule matches
			// both an element with the sel class and such elements inside a sel group.
			var noneFilter = "[style*=\"stroke: #\"]";
			var noneFilter2 = ":not([style*=\"stroke: #\"])";
			var selectedFillFilter = "[style*=\"fill: #\"]";
			var selectedFillFilter2 = "[style*=\"fill: url\"]";
			var fillMaskOutliner = "[style*=\"fill: none;\"]";
			var selectieKleurStr = StyleAttribute.ColorToString(SelectieKleur);
			var style = new StyleAttribute();
			style.Fill = SvgColor.none.ToString();
			style.Stroke = selectieKleurStr;
			var styleStr = style.ToString();
			// !important is added to every declaration so the rules win over the elements' inline
			// styles.
			styleStr = styleStr.Replace(";", " !important;");
			// Rule 1: lines, and paths or uses with no fill and a hex stroke, get the selection
			// stroke.
			var css = string.Format("line.{0}, .{0} line, " +
									"path.{0}{1}{2}, .{0} path{1}{2}, " +
									"use.{0}{1}{2}, .{0} use{1}{2}" +
									"{{ {3} }}", cSelClassName, fillMaskOutliner, noneFilter, styleStr);

			style.Stroke = null;
			style.Fill = selectieKleurStr;
			styleStr = style.ToString();
			styleStr = styleStr.Replace(";", " !important;");
			// Rule 2: rects, and paths or uses filled with a hex colour or a pattern url but
			// without a hex stroke, get the selection fill.
			css += string.Format("rect.{0}, .{0} rect, " +
								"path.{0}{1}{3}, .{0} path{1}{3}, " +
								"path.{0}{2}{3}, .{0} path{2}{3}, " +
								"use.{0}{1}{3}, .{0} use{1}{3}, " +
								"use.{0}{2}{3}, .{0} use{2}{3}" +
								"{{ {4} }}", cSelClassName, selectedFillFilter, selectedFillFilter2, noneFilter2, styleStr);

			// Rule 3: text gets the selection fill.
			css += string.Format("text.{0}, .{0} text" +
								"{{ {1} }}", cSelClassName, styleStr);

			// Rule 4: filled paths and uses that also have a hex stroke get both the selection
			// fill and stroke.
			style.Stroke = selectieKleurStr;
			styleStr = style.ToString();
			styleStr = styleStr.Replace(";", " !important;");
			css += string.Format("path.{0}{1}{3}, .{0} path{1}{3}, " +
								"path.{0}{2}{3}, .{0} path{2}{3}, " +
								"use.{0}{1}{3}, .{0} use{1}{3}, " +
								"use.{0}{2}{3}, .{0} use{2}{3}" +
								"{{ {4} }}", cSelClassName, selectedFillFilter, selectedFillFilter2, noneFilter, styleStr);
			return new StyleElement(Doc, css, cSelCssTitel);
		}
		/// <summary>
		/// Bepaal het elementtype en de weergavewijze van het opgegeven element.
		/// </summary>
		/// <param name="HetElement">Het element.</param>
		/// <param name="ElementFilter">De weer te geven elementtypen.</param>
		/// <param name="ElementType">Het bepaalde elementtype.</param>
		/// <param name="Weergave">De bepaalde weergavewijze.</param>
		private void BepaalElementAttributen(DhGeElement HetElement, ElementFilters ElementFilter, out ElementFilters ElementType, out WeergaveWijze Weergave)
		{
			#region Bepaal element-attributen

			// These defaults mean draw nothing; they stay for hole makers, edge chamferers and
			// dimension carriers, which are skipped silently, and for unknown types, which are
			// reported.
			Weergave = WeergaveWijze.Negeren;
			ElementType = ElementFilters.Geen;
			if (HetElement is DhGe0DElement)
				ElementType = ElementFilters.Elementen0D;
			else if (HetElement is DhGe1DElement)
				ElementType = ElementFilters.Elementen1D;
			else if (HetElement is DhGe2DElement)
				ElementType = ElementFilters.Elementen2D;
			else if (HetElement is DhGeMaatElement)
				ElementType = ElementFilters.Maatelementen;
			else if (HetElement is DhGeTekstElement)
				ElementType = ElementFilters.Tekstelementen;
			else if (HetElement is DhGeGatMaker || HetElement is DhGeRandAfschuiner || HetElement is DhGeMaatDrager)
				return;
			else { Debug.Fail("Fout bij bepalen van element-attributen.", "Ongeldig of onbekend elementtype: " + HetElement.TypeNaam + " (" + HetElement.GetType().FullName + ")"); return; }
			// The kind must be in the filter mask; e.g. a filter of Elementen1D | Elementen2D
			// drops text.
			if ((ElementFilter & ElementType) == ElementFilters.Geen)
				return;
			// Display mode from the element's status, as set by the constructor or by
			// ZetWeergaveMapping.
			Weergave = mWeergaveMapping[ElementType][HetElement.WeergaveStatus];

			#endregion // Bepaal element-attributen
		}
		/// <summary>
		/// Bepaal of, gegeven de lagen en de omkering, de opgegeven laag weergegeven moet worden.
		/// </summary>
		/// <param name="Laag">De laag.</param>
		/// <returns>True indien de laag weergegeven moet worden.</returns>
		private bool IsLaagActief(DhGeLaag Laag)
		{
			// A listed layer is shown unless LagenOmgekeerd is set, and an unlisted one only when
			// it is set. E.g. the list {A} with LagenOmgekeerd true hides A and shows all others;
			// an empty, non-null list with LagenOmgekeerd false hides everything.
			if (mLagen == null) // Geen lagen opgegeven: alles weergeven.
				return true;
			foreach (var l in mLagen)
			{
				if (l.Equals(Laag))
					return !mLagenOmgekeerd;
			}
			return mLagenOmgekeerd; // De laag is niet in de lijst met lagen vertegenwoordigd
		}
		/// <summary>
		/// Bepaal of, gegeven de lagen en de omkering, de laag met de opgegeven naam weergegeven moet worden.
		/// </summary>
		/// <param name="LaagNaam">De naam van de laag.</param>
		/// <returns>True indien de laag weergegeven moet worden.</returns>
		private bool IsLaagActief(string LaagNaam)
		{
			// Same rule as the other overload, matching by layer name instead of by equality.
			if (mLagen == null) // Geen lagen opgegeven: alles weergeven.
				return true;
			foreach (var l in mLagen)
			{
				if (l.Naam == LaagNaam)
					return !mLagenOmgekeerd;
			}
			return mLagenOmgekeerd; // De laag is niet in de lijst met lagen vertegenwoordigd
		}

		/// <summary>
		/// Een weergavewijze toekennen aan de opgegeven elementtypen en weergavestatus.
		/// </summary>
		/// <param name="ElementType">Het elementtype.</param>
		/// <param name="WeergaveStatus">De status van weergave van het element.</param>
		/// <param name="WeergaveWz">De weergave-wijze van het element.</param>
		public void ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz)
		{
			// ElementType may combine several kinds: every supported kind whose bit is set gets
			// the new mode, and unsupported bits are ignored.
			foreach (var elementType in cOndersteundeElementTypen)
			{
				if ((ElementType & elementType) == elementType && WeergaveWz != mWeergaveMapping[elementType][WeergaveStatus])
				{
					mWeergaveMapping[elementType][WeergaveStatus] = WeergaveWz;
				}
			}
		}
		/// <summary>
		/// Haal het mapping-resultaat op voor het opgegeven elementtype en weergavestatus.
		/// </summary>
		/// <param name="ElementType">Het elementtype.</param>
		/// <param name="WeergaveStatus">De weergavestatus.</param>
		/// <returns>De weergave-wijze</returns>
		public WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus)
		{
			// Only a single supported kind is accepted; a combination of kinds throws.
			if (!cOndersteundeElementTypen.Contains(ElementType))
				throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
			return mWeergaveMapping[ElementType][WeergaveStatus];
		}

		#endregion Defs

		#endregion Methoden
	}
}

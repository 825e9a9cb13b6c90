/*
 * Turns one or more geometric submodels into an SVG document that shows a chosen area of them.
 * Callers set the output size, scale index, layers, filters, colours and zoom (ZetZoom or
 * ZetZoomGeheel), then call Serialiseer. Serialiseer builds a model-to-viewport transformation,
 * the frame, clipping and background. It then passes every element of every submodel through the
 * Genereer overloads, which dispatch by element kind to the path, marker, text, hatch and texture
 * builders. The MaakStyle helpers turn line, text and colour definitions into SVG style attributes
 * scaled by the zoom factor. A Serialiseer run shares the viewport transformation, the id counter
 * and the marker table, while the symbol table lasts across runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Svg;

using LorsaLin;
using DhDocument;
using DhGeometrie;
using FenleRex;
using IDhGeometrie;

namespace EvviFen
{
  /// <summary>
  /// All view settings are mutable properties that Serialiseer reads when it is called, so a change
  /// between calls affects only documents built later.
  /// </summary>
  public class ConversieSvgPlot : IFenleRexKern
  {
    /// <summary>
    /// Shortcut to the first submodel: the getter returns its element collection, or null when
    /// there are no submodels.
    /// </summary>
    public ICollection<DhGeElement> Model
    {
      get { return mModellen.Count > 0 ? mModellen[0].Model : null; }
      set
      {
        // Null or empty input removes only the first submodel; any further submodels in Modellen
        // stay in place.
        if (value == null || value.Count == 0)
        {
          if (mModellen.Count > 0)
            mModellen.RemoveAt(0);
        }
        else
        {
          // A DhGe2DModel goes through its own DeelModel constructor and any other collection
          // through the generic one; the result replaces index 0 or becomes it.
          DeelModel tDeelModel = value is DhGe2DModel ? new DeelModel(value as DhGe2DModel) : new DeelModel(value);
          if (mModellen.Count > 0)
            mModellen[0] = tDeelModel;
          else
            mModellen.Add(tDeelModel);
        }
      }
    }
    /// <summary>
    /// Every change to this list also drops the cached model bounds, through the handler hooked up
    /// in the constructor.
    /// </summary>
    public INonNullList<DeelModel> Modellen { get { return mModellen; } }
    #region Declaraties
    private const float cMarkeerpuntSymboolAfmeting = 7f;
    private const float cMaatlijnSymboolAfmeting = 1f;
    private const float cMmPerInch = 25.4f;
    private ObservableNonNullList<DeelModel> mModellen = new ObservableNonNullList<DeelModel>();
    private DhGeDefinities mAfbeeldDefinities = new DhGeDefinities();
    public DhGeDefinities AfbeeldDefinities
    {
      get { return mAfbeeldDefinities; }
      // A null assignment is replaced by an empty definitions set, so the style lookups in the
      // generators always have a container to search.
      set { mAfbeeldDefinities = value != null ? value : new DhGeDefinities(); }
    }
    private int mSchaal;
    public int Schaal
    {
      get { return mSchaal; }
      set
      {
        // Out-of-range indices are ignored without an error and the previous value stays; valid
        // values run from 0 to DhGeSchaalSet.MaxAantal - 1.
        if (value >= 0 && value < DhGeSchaalSet.MaxAantal)
          mSchaal = value;
      }
    }
    /// <summary>
    /// Null means no layer filtering at all; see IsLaagActief for how the list is matched.
    /// </summary>
    private DhGeLaag[] mLagen;
    public DhGeLaag[] Lagen
    {
      get { return mLagen; }
      set { mLagen = value; }
    }
    /// <summary>
    /// Inverts the meaning of Lagen: when true, listed layers are hidden and all other layers are
    /// shown.
    /// </summary>
    private bool mLagenOmgekeerd;
    public bool LagenOmgekeerd
    {
      get { return mLagenOmgekeerd; }
      set { mLagenOmgekeerd = value; }
    }
    private bool mToonAssen;
    private string[] mPaden = new string[0];
    /// <summary>
    /// Search folders for texture files, tried in order by MaakTextuur; null becomes an empty
    /// array, which MaakTextuur treats as one empty folder.
    /// </summary>
    public string[] Paden
    {
      get { return mPaden; }
      set { mPaden = value != null ? value : new string[0]; }
    }
    public bool ToonAssen
    {
      get { return mToonAssen; }
      set { mToonAssen = value; }
    }
    private ElementFilters mElementFilter = ElementFilters.Alle;
    /// <summary>
    /// Flags tested with a bitwise AND in BepaalElementAttributen; an element kind whose bit is
    /// cleared gets display mode Negeren and is not drawn.
    /// </summary>
    public ElementFilters ElementFilter
    {
      get { return mElementFilter; }
      set { mElementFilter = value; }
    }
    private WeergaveFilters mWeergaveFilter = WeergaveFilters.Alle;
    /// <summary>
    /// Flags checked per drawing part: lines of 1D elements, and the outlines, hatching, texture
    /// fills and solid fills of 2D elements.
    /// </summary>
    public WeergaveFilters WeergaveFilter
    {
      get { return mWeergaveFilter; }
      set { mWeergaveFilter = value; }
    }
    /// <summary>
    /// The five element kinds that have a display mapping; the constructor checks that there are
    /// five and builds one mapping per entry.
    /// </summary>
    private readonly ReadOnlyCollection<ElementFilters>
      cOndersteundeElementTypen = new ReadOnlyCollection<ElementFilters>
        (
          new ElementFilters[] {
            ElementFilters.Elementen0D,
            ElementFilters.Elementen1D,
            ElementFilters.Elementen2D,
            ElementFilters.Maatelementen,
            ElementFilters.Tekstelementen
          }
        );
    public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen
    {
      get { return cOndersteundeElementTypen; }
    }
    private Color mAchtergrondKleur = Color.Black;
    public Color AchtergrondKleur
    {
      get { return mAchtergrondKleur; }
      // Alpha is forced to 255, so the background and the text erase rectangles are drawn opaque.
      set { mAchtergrondKleur = Color.FromArgb(255, value); }
    }
    private Color mHulpKleur = Color.Red;
    public Color HulpKleur
    {
      get { return mHulpKleur; }
      // Alpha is forced to 255; this colour replaces the element colour for every element whose
      // display mode is Hulp.
      set { mHulpKleur = Color.FromArgb(255, value); }
    }
    protected bool SelectieToestaan { get { return false; } }
    protected bool SelectiePerElement { get { return false; } }
    private float mBreedte = 100;
    public float Breedte
    {
      get { return mBreedte; }
      // Output width, clamped to at least 1. The root element is created while the length unit is
      // millimetres, and ZetZoom uses this width together with Hoogte for the aspect ratio.
      set { mBreedte = Math.Max(1, value); }
    }
    private float mHoogte = 100;
    public float Hoogte
    {
      get { return mHoogte; }
      set { mHoogte = Math.Max(1, value); }
    }
    /// <summary>
    /// When null, MaakTextuur returns null, and the 2D generator skips texture fills outside Hulp
    /// display.
    /// </summary>
    private TextureVlakstijlCallbackDelegate mTextureVlakstijlCallback;
    public TextureVlakstijlCallbackDelegate TextureVlakstijlCallback
    {
      get { return mTextureVlakstijlCallback; }
      set { mTextureVlakstijlCallback = value; }
    }
    private float mDPI = 96; // Conform gangbare DPI-instelling in Windows
    /// <summary>
    /// Used only to convert Hoogte from millimetres into pixels for the HTML wrapper built in
    /// Serialiseer.
    /// </summary>
    public float MediumDPI { get { return mDPI; } }
    private string mTitel = string.Empty;
    public string Titel
    {
      get { return mTitel; }
      set { mTitel = value != null ? value : string.Empty; }
    }
    /// <summary>
    /// Optional line styles for the four edges of the view frame; a null side draws nothing. The
    /// constructor is protected internal, so outside code uses the instance exposed by
    /// Afbreeklijnen.
    /// </summary>
    public class KaderAfbreeklijnen
    {
      private DhGeSchaalLijnStijl mLinks;
      private DhGeSchaalLijnStijl mRechts;
      private DhGeSchaalLijnStijl mBoven;
      private DhGeSchaalLijnStijl mOnder;

      public DhGeSchaalLijnStijl Links
      {
        get { return mLinks; }
        set { mLinks = value; }
      }
      public DhGeSchaalLijnStijl Rechts
      {
        get { return mRechts; }
        set { mRechts = value; }
      }
      public DhGeSchaalLijnStijl Boven
      {
        get { return mBoven; }
        set { mBoven = value; }
      }
      public DhGeSchaalLijnStijl Onder
      {
        get { return mOnder; }
        set { mOnder = value; }
      }
      protected internal KaderAfbreeklijnen()
      {
      }
      private static readonly Color cStdKleur = Color.Black;
      private const double cStdDikte = 0.25;
      private const System.Drawing.Drawing2D.DashStyle cStdLijnType = System.Drawing.Drawing2D.DashStyle.DashDot;
      /// <summary>
      /// Overload chain: each shorter form fills in black, thickness 0.25 or DashDot and forwards
      /// to the full version.
      /// </summary>
      public static DhGeSchaalLijnStijl MaakLijnStijl()
      {
        return MaakLijnStijl(cStdKleur);
      }
      public static DhGeSchaalLijnStijl MaakLijnStijl(Color Kleur)
      {
        return MaakLijnStijl(Kleur, cStdDikte);
      }
      public static DhGeSchaalLijnStijl MaakLijnStijl(double Dikte)
      {
        return MaakLijnStijl(cStdKleur, Dikte);
      }
      public static DhGeSchaalLijnStijl MaakLijnStijl(Color Kleur, double Dikte)
      {
        return MaakLijnStijl(Kleur, Dikte, cStdLijnType);
      }
      public static DhGeSchaalLijnStijl MaakLijnStijl(Color Kleur, double Dikte,
                                                      System.Drawing.Drawing2D.DashStyle LijnType)
      {
        // Built on a new DhGeSchaalSet(true); IsEmpty(int) and TekenAfbreeklijnen test this set
        // for the current scale index.
        DhGeSchaalLijnStijl SLS = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
        SLS.Kleur = Kleur;
        // Negative thicknesses become 0, and a Custom dash style is replaced by DashDot because no
        // dash pattern is passed in.
        SLS.Dikte = Math.Max(Dikte, 0);
        SLS.LijnType = LijnType != System.Drawing.Drawing2D.DashStyle.Custom ? LijnType :
                                                   System.Drawing.Drawing2D.DashStyle.DashDot;
        return SLS;
      }
      public void Clear()
      {
        mLinks = null;
        mRechts = null;
        mBoven = null;
        mOnder = null;
      }
      /// <summary>
      /// Assigns the same instance to all four sides, so a later change to that style shows on
      /// every side.
      /// </summary>
      public void ZetAlle(DhGeSchaalLijnStijl LijnStijl)
      {
        mLinks = LijnStijl;
        mRechts = LijnStijl;
        mBoven = LijnStijl;
        mOnder = LijnStijl;
      }
      public void ZetHorizontaal(DhGeSchaalLijnStijl LijnStijl)
      {
        mBoven = LijnStijl;
        mOnder = LijnStijl;
      }
      public void ZetVerticaal(DhGeSchaalLijnStijl LijnStijl)
      {
        mLinks = LijnStijl;
        mRechts = LijnStijl;
      }
      public bool IsEmpty()
      {
        return mLinks == null && mRechts == null && mBoven == null && mOnder == null;
      }
      /// <summary>
      /// True when the index is out of range or no assigned side has this scale in its SchaalSet;
      /// the checks stop at the first side that contains it.
      /// </summary>
      public bool IsEmpty(int Schaal)
      {
        if (Schaal < 0 || Schaal > DhGeSchaalSet.MaxAantal - 1)
          return true;
        bool tBevat = false;
        if (mLinks != null)
          tBevat = mLinks.SchaalSet[Schaal];
        if (!tBevat && mRechts != null)
          tBevat = mRechts.SchaalSet[Schaal];
        if (!tBevat && mBoven != null)
          tBevat = mBoven.SchaalSet[Schaal];
        if (!tBevat && mOnder != null)
          tBevat = mOnder.SchaalSet[Schaal];
        return !tBevat;
      }
    }
    private readonly KaderAfbreeklijnen mAfbreeklijnen = new KaderAfbreeklijnen();
    public KaderAfbreeklijnen Afbreeklijnen { get { return mAfbreeklijnen; } }
    private double mZoomSchaal = 1;
    /// <summary>
    /// Half a unit of the last angle digit the SVG library writes, in degrees; rotations smaller
    /// than this are left out instead of being written as zero. With an AngleSignificance of 2 this
    /// would be 0.005.
    /// </summary>
    private readonly float cHoekEpsilon = (float)(System.Math.Pow(10, -Svg.Common.AngleSignificance) / 2);
    /// <summary>
    /// Each read returns the current counter and then increments it, so two reads give two
    /// different ids. Serialiseer resets the counter to 0, so ids restart in every document.
    /// </summary>
    private int Volgnummer
    {
      get { return mVolgnummer++; }
    }
    /// <summary>
    /// Point symbol definitions by id. Unlike the marker table this dictionary is not recreated in
    /// Serialiseer, so symbols made for an earlier document are kept and imported into each new one
    /// with ImportNode.
    /// </summary>
    private Dictionary<string, BaseElement> mSymboolTabel = new Dictionary<string, BaseElement>();
    #endregion
    #region Constructie
    public ConversieSvgPlot()
    {
      DhGeometrie.DhDll.Opstarten();
      // Checks that the display-status enum and the supported kind list still have five members
      // each, to match the five mapping entries added below; otherwise construction throws.
      if (Enum.GetValues(typeof(WeergaveStatusType)).Length != 5)
        throw new Exception("Onbekend weergavestatustype.");
      if (cOndersteundeElementTypen.Count != 5)
        throw new Exception("Onbekend ondersteund elementtype.");

      // Algemene initialisatie
      mWeergaveMapping = new Dictionary<ElementFilters, Dictionary<WeergaveStatusType, WeergaveWijze>>(cOndersteundeElementTypen.Count);
      // Default mapping for each element kind: mandatory and optional elements draw normally,
      // informative elements and drawing aids in HulpKleur, and markings not at all.
      // ZetWeergaveMapping can change entries afterwards.
      foreach (ElementFilters tEF in cOndersteundeElementTypen)
      {
        Dictionary<WeergaveStatusType, WeergaveWijze> tMapping =
          new Dictionary<WeergaveStatusType, WeergaveWijze>(Enum.GetValues(typeof(WeergaveStatusType)).Length);
        tMapping.Add(WeergaveStatusType.Verplicht, WeergaveWijze.Standaard);
        tMapping.Add(WeergaveStatusType.Optioneel, WeergaveWijze.Standaard);
        tMapping.Add(WeergaveStatusType.Informatief, WeergaveWijze.Hulp);
        tMapping.Add(WeergaveStatusType.Tekenhulp, WeergaveWijze.Hulp);
        tMapping.Add(WeergaveStatusType.Markering, WeergaveWijze.Negeren);
        mWeergaveMapping.Add(tEF, tMapping);
      }

      // Overig
      StyleAttribute.FontSizeUnitPreference = Svg.Common.LengthUnits.Points;
      // Any change to the submodel list drops the cached model bounds, and ModelBlok recomputes
      // them on its next use.
      mModellen.CollectionChanged += delegate { mModelBlok = null; };
    }
    public ConversieSvgPlot(float Breedte, float Hoogte) : this()
    {
      // The sizes go through the clamping property setters, after the parameterless constructor
      // has set up the mapping.
      this.Breedte = Breedte;
      this.Hoogte = Hoogte;
    }
    #endregion
    #region Hulpmethoden
    private static string NaarURL(string Pad)
    {
      if (Path.IsPathRooted(Pad) && !Path.GetPathRoot(Pad).StartsWith(@"\\"))
        Pad = "file:///" + Pad;
      Pad = Pad.Replace(Path.DirectorySeparatorChar, '/');
      return Pad;
    }
    #endregion
    #region IFenleRexKern Members
    /// <summary>
    /// Builds the whole SVG for the current settings and also returns an HTML page template that
    /// shows the image at full width. The steps run in this order: fix the zoom block, build the
    /// model-to-viewport transformation, set up the root, viewport, frame, clip and background,
    /// draw axes, elements and break lines, and finally add the collected symbols and markers to
    /// the defs.
    /// </summary>
    public SvgDocument Serialiseer(out string HtmlDocument)
    {
      // This is a format string: the caller fills {0} with the image source, and string.Format
      // turns the doubled braces into single ones. The height is in pixels; with 96 DPI and Hoogte
      // 100 mm it is 96 × 100 / 25.4, written as 378.
      HtmlDocument = "<html><head><style>body {{ margin: 0; padding: 0; }}</style></head><body><img src=\"{0}\" width=\"100%\" height=\"" + (MediumDPI * Hoogte / cMmPerInch).ToString("F0") + "\" /></body></html>";

      // Read before ZetZichtStandaard so the cached bounds already exist. An empty model still
      // yields the frame, the background and the optional axes.
      bool tEmpty = ModelBlok.Empty;
      // Without an earlier ZetZoom call, the whole model plus a 10% margin is shown.
      if (mZoomBlok == null)
        ZetZichtStandaard();
      // Nu mZoomBlok beschikbaar is:
      DhGeBoundingBox tSvgWindow = new DhGeBoundingBox(mZoomBlok);
      // Moves the zoom block's top-left corner to the origin and flips Y so that it grows
      // downwards, as SVG expects. For a block with x from 10 to 30 and y from 5 to 15, model
      // point (10,15) maps to (0,0) and (30,5) to (20,10).
      mVanModelNaarViewport = new DhGeTransformatie();
      mVanModelNaarViewport.Verplaats(new DhGePunt(-tSvgWindow.XMin, -tSvgWindow.YMin, 0d));
      mVanModelNaarViewport.Verplaats(new DhGePunt(0, -tSvgWindow.Hoogte, 0d));
      mVanModelNaarViewport.SchaalY(-1d);
      tSvgWindow = tSvgWindow.Transformeer(mVanModelNaarViewport);// Y-as van boven naar beneden

      SvgDocument tDocument = new SvgDocument();
      tDocument.AppendChild(tDocument.CreateComment("Dit svg-document ::: " +
        "Copyright 2024 Voorbeeldbedrijf"));
      // The length unit is a static library setting; it is switched to millimetres only while the
      // root and viewport elements are made, and restored afterwards.
      Svg.Common.LengthUnits tLU = Svg.Common.CurrentLengthUnit;
      Svg.Common.CurrentLengthUnit = Svg.Common.LengthUnits.Millimeters;
      SvgElement tElement = new SvgElement(tDocument, Breedte, Hoogte,
        SvgElement.ZoomAndPanOptions.disable);
      tDocument.AppendChild(tElement);

      // The viewBox spans the zoom block in model units, and the nested viewport gets the block
      // size divided by the zoom scale, centred in the Breedte × Hoogte area. With Breedte =
      // Hoogte = 100, a 200 × 50 block and scale 2, the viewport is 100 × 25 at x 0, y 37.5.
      RectangleF tRechthoek = new RectangleF(0f, 0f,
        (float)(mZoomBlok.Lengte), (float)mZoomBlok.Hoogte);
      float tViewportLengte = (float)(mZoomBlok.Lengte / mZoomSchaal);
      float tViewportHoogte = (float)(mZoomBlok.Hoogte / mZoomSchaal);
      float tX = -(tViewportLengte - Breedte) / 2;
      float tY = -(tViewportHoogte - Hoogte) / 2;
      SvgElement tViewport = new SvgElement(tDocument,
        tX, tY, tViewportLengte, tViewportHoogte, tRechthoek);
      tElement.AppendChild(tViewport);

      Svg.Common.CurrentLengthUnit = tLU;

      // The title goes first in the root element and the description directly after it, both
      // before the viewport.
      TitleElement tTitel = new TitleElement(tDocument, Titel);
      tElement.PrependChild(tTitel);
      string tSnedeNaam = null;
      // Only a first submodel of type DhGeElementen can supply a section name, through its Info
      // mappings; otherwise the description says <geen>.
      if (mModellen.Count > 0 && mModellen[0].Model is DhGeElementen)
      {
        DhStringMappings tSM = (mModellen[0].Model as DhGeElementen).Info;
        if (tSM != null)
          tSnedeNaam = tSM["SnedeNaam"];
      }
      tSnedeNaam = string.Format("Snedenaam (van eerste deelmodel): {0}",
        !string.IsNullOrEmpty(tSnedeNaam) ? tSnedeNaam : "<geen>");
      DescElement tDescription = new DescElement(tDocument, tSnedeNaam);
      tElement.InsertAfter(tDescription, tTitel);

      DefsElement tDefs = new DefsElement(tDocument);
      tViewport.AppendChild(tDefs);

      // The frame rectangle is defined once in defs and used by id both as the clip shape and as
      // the background fill.
      string tKaderId = "kader";
      RectangleF tR = new RectangleF((float)tSvgWindow.XMin, (float)tSvgWindow.YMin,
        (float)tSvgWindow.Lengte, (float)tSvgWindow.Hoogte);
      RectElement tKader = new RectElement(tDocument, tR);
      tKader.AddAttribute(new IdAttribute(tKaderId));
      tDefs.AppendChild(tKader);

      string tClipKaderId = "clipKader";
      ClipPathElement tClipKader = new ClipPathElement(tDocument, tClipKaderId);
      tClipKader.AppendChild(new UseElement(tDocument, tKaderId));
      tDefs.AppendChild(tClipKader);

      UseElement tAchtergrond = new UseElement(tDocument, tKaderId);
      // No stroke; the fill is the background colour.
      tAchtergrond.AddAttribute(new StyleAttribute(
        StyleAttribute.ColorKeywordNames.none.ToString(), StyleAttribute.ColorToString(AchtergrondKleur)));
      tViewport.AppendChild(tDocument.CreateComment("Achtergrondvulling"));
      tViewport.AppendChild(tAchtergrond);

      // Everything drawn from here on lies in a group clipped to the frame, so geometry outside
      // the zoom block does not show.
      GElement tClipFrame = new GElement(tDocument);
      StyleAttribute tStyle = new StyleAttribute();
      tStyle.ClipPath = tClipKaderId;
      tClipFrame.AddAttribute(tStyle);
      tViewport.AppendChild(tClipFrame);

      // Zorgt (nu) voor de correcte volgorde:
      GElement tView = new GElement(tDocument);
      tClipFrame.AppendChild(tView);

      if (ToonAssen)
      {
        tView.AppendChild(TekenAssen(tDocument, tSvgWindow));
        // Alleen als gebruiker heeft aangegeven om dit te willen
      }

      // With an empty model the document ends here, without element defs, break lines or symbols.
      if (tEmpty)
        return tDocument;

      DefsElement tView_Defs = new DefsElement(tDocument);
      tView.AppendChild(tView_Defs);

      // The marker table and the id counter start fresh for this document, so generated ids
      // restart at 0.
      mMarkerTabel = new Dictionary<MaatlijnSymboolType, Dictionary<StyleAttribute, string>>();
      mVolgnummer = 0;
      BaseElement tModelElement = Genereer(tDocument);
      tView.AppendChild(tModelElement);

      // Break lines are appended after the elements and are therefore painted over them.
      BaseElement tBreaklines = TekenAfbreeklijnen(tDocument, tSvgWindow);
      if (tBreaklines != null)
        tView.AppendChild(tBreaklines);

      // Symbol and marker definitions are added only now, because the Genereer calls above fill
      // both tables while drawing.
      foreach (BaseElement tSymbool in mSymboolTabel.Values)
        tView_Defs.AppendChild(tDocument.ImportNode(tSymbool, true));
      foreach (MaatlijnSymboolType tST in mMarkerTabel.Keys)
      {
        foreach (KeyValuePair<StyleAttribute, string> tKVP in mMarkerTabel[tST])
        {
          tView_Defs.AppendChild(MaakMarker(tDocument, tKVP.Value, tKVP.Key, tST));
        }
      }
      return tDocument;
    }
    #endregion
    #region SVG - elementen
    private BaseElement TekenAssen(SvgDocument Doc, DhGeBoundingBox Viewport)
    {
      // Axis thickness follows the zoom factor: at zoom scale 2 it is 0.5 × 2 = 1 unit.
      float tA = (float)(0.5 * mZoomSchaal);

      GElement tAssenstelsel = new GElement(Doc);
      tAssenstelsel.AppendChild(Doc.CreateComment("Assenstelsel"));
      // Each axis runs past the viewport by 10% of the viewport's larger side, and is stretched to
      // include the origin even when the origin lies outside the view. The X axis is red and the Y
      // axis lime.
      double tMarge = Math.Max(Viewport.Lengte, Viewport.Hoogte) * 0.1;
      DhGePunt tOorsprong = new DhGePunt(0, 0, 0d);
      mVanModelNaarViewport.Transformeer(tOorsprong);
      StyleAttribute SA = new StyleAttribute(StyleAttribute.ColorKeywordNames.red.ToString(),
                                             StyleAttribute.ColorKeywordNames.none.ToString(), tA);
      PointF P1 = new PointF((float)(Math.Min(tOorsprong.x, Viewport.XMin) - tMarge), (float)tOorsprong.y);
      PointF P2 = new PointF((float)(Math.Max(tOorsprong.x, Viewport.XMax) + tMarge), (float)tOorsprong.y);
      LineElement RoodeAsX = new LineElement(Doc, P1, P2, SA);
      tAssenstelsel.AppendChild(RoodeAsX);

      SA = new StyleAttribute(StyleAttribute.ColorKeywordNames.lime.ToString(),
        StyleAttribute.ColorKeywordNames.none.ToString(), tA);
      P1 = new PointF((float)tOorsprong.x, (float)(Math.Min(tOorsprong.y, Viewport.YMin) - tMarge));
      P2 = new PointF((float)tOorsprong.x, (float)(Math.Max(tOorsprong.y, Viewport.YMax) + tMarge));
      LineElement GroeneAsY = new LineElement(Doc, P1, P2, SA);
      tAssenstelsel.AppendChild(GroeneAsY);
      return tAssenstelsel;
    }
    #endregion
    #region Breaklines
    private BaseElement TekenAfbreeklijnen(SvgDocument Doc, DhGeBoundingBox Viewport)
    {
      // Nothing is drawn when no side style includes the current scale index.
      if (mAfbreeklijnen.IsEmpty(Schaal))
        return null;

      GElement Groep = new GElement(Doc);

      Action<DhGeSchaalLijnStijl, DhGePunt, DhGePunt, DhGeRichting>
        MaakLijn = delegate (DhGeSchaalLijnStijl SLS, DhGePunt Start, DhGePunt Eind, DhGeRichting Offset)
        {
          if (SLS != null)
          {
            if (SLS.SchaalSet[Schaal])
            {
              DhGeLijnStijl tLijnStijl = new DhGeLijnStijl();
              tLijnStijl.Add(SLS);
              StyleAttribute tStyle;
              bool tPatronen;
              if (MaakStyle(tLijnStijl, WeergaveWijze.Standaard, Schaal, out tStyle, out tPatronen))
              {
                Offset = Offset * 0.5 * tStyle.StrokeWidth.Value;

                Start = Start + Offset;
                Eind = Eind + Offset;
                PointF tP1 = new PointF((float)Start.x, (float)Start.y);
                PointF tP2 = new PointF((float)Eind.x, (float)Eind.y);
                LineElement LE = new LineElement(Doc, tP1, tP2, tStyle);
                Groep.AppendChild(LE);
              }
              tLijnStijl.Clear();
            }
          }
        };
      // In viewport coordinates Y grows downwards, so the box's lower (min Y) edge is the top of
      // the image. Boven therefore uses the LinksOnder–RechtsOnder edge with a downward +Y offset,
      // and Onder uses the opposite edge with -Y.
      MaakLijn(mAfbreeklijnen.Links, Viewport.LinksOnderVoor, Viewport.LinksBovenVoor, DhGeRichting.XAs());
      MaakLijn(mAfbreeklijnen.Rechts, Viewport.RechtsOnderVoor, Viewport.RechtsBovenVoor, -DhGeRichting.XAs());
      MaakLijn(mAfbreeklijnen.Boven, Viewport.LinksOnderVoor, Viewport.RechtsOnderVoor, DhGeRichting.YAs());
      MaakLijn(mAfbreeklijnen.Onder, Viewport.LinksBovenVoor, Viewport.RechtsBovenVoor, -DhGeRichting.YAs());
      // Null when no side produced a line, so Serialiseer appends nothing.
      if (Groep.HasChildNodes)
        return Groep;
      return null;
    }
    #endregion
    #region Algemeen
    /// <summary>
    /// Walks every submodel and element in list order, so later elements paint over earlier ones. A
    /// submodel is skipped entirely when its bounds at its scale miss the zoom block. An element is
    /// drawn only when its display mode is not Negeren, its SchaalSet contains the scale, its layer
    /// is active and its own bounds overlap the zoom block.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc)
    {
      GElement tModelElement = new GElement(Doc);
      tModelElement.AppendChild(Doc.CreateComment("Elementen"));
      foreach (DeelModel DM in mModellen)
      {
        // A submodel's own Schaal overrides the converter's scale index for all of its elements.
        int tIntSchaal = Schaal;
        if (DM.Schaal.HasValue)
          tIntSchaal = DM.Schaal.Value;
        DhGeBoundingBox tBoundingBox = DM.GeefBoundingBox(tIntSchaal, false);
        if (mZoomBlok.Overlapt(tBoundingBox))
        {
          foreach (DhGeElement tElement in DM.Model)
          {
            WeergaveWijze tWeergaveWz;
            ElementFilters tEF;
            BepaalElementAttributen(tElement, out tEF, out tWeergaveWz);

            if (tWeergaveWz != WeergaveWijze.Negeren)
            {
              if (tElement.SchaalSet[tIntSchaal] &&
                IsLaagActief(tElement.Laag) &&
                mZoomBlok.Overlapt(tElement.GeefBoundingBox(tIntSchaal)))
              {
                BaseElement tElementInfo =
                  Genereer(Doc, tElement, tEF, tWeergaveWz, tIntSchaal);
                if (tElementInfo != null)
                  tModelElement.AppendChild(tElementInfo);
              }
            }
          }
        }
      }
      return tModelElement;
    }
    /// <summary>
    /// Dispatches by the kind found in BepaalElementAttributen. An exception from one element is
    /// reported through Debug.Fail and that element is left out, so the remaining elements are
    /// still drawn. An unknown kind throws ArgumentException, outside the try blocks.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc,
                                                                DhGeElement GeomElement,
                                                                ElementFilters GeomElementType,
                                                                WeergaveWijze Weergave, int Schaal)
    {
      if (Weergave != WeergaveWijze.Negeren && GeomElementType != ElementFilters.Geen)
      {
        BaseElement tElementInfo;
        switch (GeomElementType)
        {
          case ElementFilters.Elementen0D:
            {
              try
              {
                tElementInfo = Genereer(Doc, GeomElement as DhGe0DElement, Weergave, Schaal);
              }
              catch (Exception Exc)
              {
                Debug.Fail("Fout bij genereren van 0D element-afbeelding(en).", Exc.Message);
                tElementInfo = null;
              }
              break;
            }
          case ElementFilters.Elementen1D:
            {
              try
              {
                tElementInfo = Genereer(Doc, GeomElement as DhGe1DElement, Weergave, Schaal);
              }
              catch (Exception Exc)
              {
                Debug.Fail("Fout bij genereren van 1D element-afbeelding(en).", Exc.Message);
                tElementInfo = null;
              }
              break;
            }
          case ElementFilters.Elementen2D:
            {
              try
              {
                tElementInfo = Genereer(Doc, GeomElement as DhGe2DElement, Weergave, Schaal);
              }
              catch (Exception Exc)
              {
                Debug.Fail("Fout bij genereren van 2D element-afbeelding(en).", Exc.Message);
                tElementInfo = null;
              }
              break;
            }
          case ElementFilters.Maatelementen:
            {
              try
              {
                tElementInfo = Genereer(Doc, GeomElement as DhGeMaatElement, Weergave, Schaal);
              }
              catch (Exception Exc)
              {
                Debug.Fail("Fout bij genereren van maatelement-afbeelding(en).", Exc.Message);
                tElementInfo = null;
              }
              break;
            }
          case ElementFilters.Tekstelementen:
            {
              try
              {
                tElementInfo = Genereer(Doc, GeomElement as DhGeTekstElement, Weergave, Schaal);
              }
              catch (Exception Exc)
              {
                Debug.Fail("Fout bij genereren van tekstelement-afbeelding(en).", Exc.Message);
                tElementInfo = null;
              }
              break;
            }
          default:
            throw new ArgumentException("Onbekend of ongeldig elementtype: " +
              GeomElementType.ToString());
        }
        return tElementInfo;
      }
      return null;
    }
    /// <summary>
    /// Point markers get a stroke of width 1 in the element colour, or in HulpKleur for Hulp
    /// display; the symbol shape comes from MaakMarkeerpunt.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc, DhGe0DElement Element0D,
                                                                WeergaveWijze Weergave, int Schaal)
    {
      StyleAttribute SA;
      if (MaakStyle(Weergave == WeergaveWijze.Hulp ?
                      HulpKleur : Element0D.Kleur, out SA))
      {
        // A copy is transformed into viewport coordinates, so the model keeps its place.
        Element0D = (DhGe0DElement)Element0D.Copy();
        Element0D.Transformeer(mVanModelNaarViewport);
        BaseElement BE = MaakMarkeerpunt(Doc, Element0D);
        BE.AddAttribute(SA);
        return BE;
      }
      return null;
    }
    /// <summary>
    /// Null when the line filter is off, the drawing style is missing, or the line style has no
    /// variant for this scale. The polyline is copied before it is moved into viewport coordinates,
    /// and invisible segments become gaps in the path.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc, DhGe1DElement Element1D,
                                                                WeergaveWijze Weergave, int Schaal)
    {
      if ((WeergaveFilter & WeergaveFilters.Lijnen) == WeergaveFilters.Geen)
        return null;

      DhGeTekenStijl TekenStijl;
      AfbeeldDefinities.ZoekStijl(Element1D.StijlObjectId, out TekenStijl);
      if (TekenStijl == null)
      {
        Debug.Fail("Fout bij genereren van style.", "Tekenstijl ontbreekt.");
        return null;
      }
      StyleAttribute tStyle;
      bool tPatronen;
      if (!MaakStyle(TekenStijl.LijnStijl, Weergave, Schaal, out tStyle, out tPatronen))
        return null;

      PathElement tPath = new PathElement(Doc, tStyle);
      DhGePolylijn tPolylijn = Element1D.Polylijn.Copy() as DhGePolylijn;
      tPolylijn.Transformeer(mVanModelNaarViewport);
      tPolylijn.OpschonenBoogSegmenten();
      MaakPath(tPolylijn, tPath, true);

      return tPath;
    }
    /// <summary>
    /// Builds a surface from up to four layers: texture fill, solid fill, hatching and outline.
    /// Outer boundary and holes are gathered as polygons in global coordinates. Flags record which
    /// layers exist, and tNodigeContours counts how many times the boundary path must be rendered.
    /// The result is null, a single path, or a group with defs that reuses the boundary by id.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc, DhGe2DElement Element2D,
                                                                WeergaveWijze Weergave, int Schaal)
    {
      DhGeTekenStijl TekenStijl;
      AfbeeldDefinities.ZoekStijl(Element2D.StijlObjectId, out TekenStijl);
      if (TekenStijl == null)
      {
        Debug.Fail("Fout bij genereren van style.", "Tekenstijl ontbreekt.");
        return null;
      }
      if (TekenStijl.VlakStijl == null)
      {
        Debug.Fail("Fout bij genereren van style.", "Vlakstijl ontbreekt.");
        return null;
      }

      DhGeOppervlak Oppervlak = Element2D.Oppervlak;
      // Only flat surfaces can be drawn; a curved one throws, and the dispatcher then leaves the
      // element out.
      if (!Oppervlak.IsPlat)
        throw new Exception("Ongeldig elementtype: gekromd oppervlak");
      DhGeBasisVlakPlat tBasisVlak = Oppervlak.BasisVlak as DhGeBasisVlakPlat;
      DhGePolygonen tPolygonen = new DhGePolygonen();
      tPolygonen.Add(tBasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant));
      tPolygonen.AddRange(tBasisVlak.TransformeerNaarGlobaal(Oppervlak.Gaten));

      BaseElement tArcering = null;
      string tClipArc = null;
      bool tArceringAanwezig = false;
      // Hatching brings its own clip id from MaakArceringen; tArcering stays null when no hatch
      // style produced any line.
      if ((WeergaveFilter & WeergaveFilters.Arceervullingen) != WeergaveFilters.Geen)
      {
        List<DhGeVlakArcering> tVlakArceringen;
        AfbeeldDefinities.ZoekStijl(TekenStijl.VlakStijl, Schaal, out tVlakArceringen);
        if (tVlakArceringen != null && tVlakArceringen.Count > 0)
        {
          tArcering = MaakArceringen(Doc, Oppervlak, tVlakArceringen, Weergave, Schaal,
                                     out tClipArc);
          tArceringAanwezig = tArcering != null;
        }
      }

      StyleAttribute tStyle = null;
      bool tContourAanwezig = false;
      bool tHeeftOnzichtbareDelen = false;
      bool tPatronen;
      if ((WeergaveFilter & WeergaveFilters.Omlijningen) != WeergaveFilters.Geen &&
        MaakStyle(TekenStijl.LijnStijl, Weergave, Schaal, out tStyle, out tPatronen))
      {
        // An outline is present when any polygon has at least one visible segment.
        // tHeeftOnzichtbareDelen is set when such a polygon also has invisible segments, which
        // later requires a separate split stroke path; the loop stops at the first such polygon.
        foreach (DhGePolylijn tPoly in tPolygonen)
        {
          int tAantalSegmenten = tPoly.Count;
          int tAantalOnzichtbareSegmenten = tPoly.GeefAantalOnzichtbareSegmenten();
          if (tAantalOnzichtbareSegmenten < tAantalSegmenten)
          {
            tContourAanwezig = true;
            if (tAantalOnzichtbareSegmenten > 0)
            {
              tHeeftOnzichtbareDelen = true;
              break;
            }
          }
        }
        // A boundary whose segments are all invisible gets no stroke.
        if (!tContourAanwezig)
          tStyle = null;
      }

      StyleAttribute tStyleAftijl = null;
      bool tVlakkenAanwezig = false;
      Color tKleur = Color.Empty;
      StyleAttribute tTxtStyle = null;
      bool tTextuurVlakken = false;
      BaseElement tTextuur = null;
      string tPatroonId = null;
      DhGeVlakTexture tVlakTexture;
      AfbeeldDefinities.ZoekStijl(TekenStijl.VlakStijl, Schaal, out tVlakTexture);
      // Texture and solid fill exclude each other: a solid fill is looked up only when there is no
      // texture style or the texture filter is off.
      if (tVlakTexture != null &&
          (WeergaveFilter & WeergaveFilters.Textuurvullingen) != WeergaveFilters.Geen)
      {
        // In Hulp display a texture is replaced by a plain HulpKleur fill.
        if (Weergave == WeergaveWijze.Hulp)
        {
          tKleur = HulpKleur;
          tVlakkenAanwezig = true;
        }
        else
        {
          if (mTextureVlakstijlCallback != null)
          {
            tTextuur = MaakTextuur(Doc, Oppervlak, tVlakTexture, Weergave, out tPatroonId);
            tTextuurVlakken = tTextuur != null;
            if (tTextuurVlakken)
            {
              // A texture may carry a blend colour, which is drawn as a separate solid fill
              // together with the pattern.
              if (tVlakTexture.MengKleurMetAlpha.HasValue)
              {
                tKleur = tVlakTexture.MengKleurMetAlpha.Value;
                tVlakkenAanwezig = true;
              }
            }
          }
        }
      }
      else
      {
        DhGeVlakMassief tVlakMassief = null;
        AfbeeldDefinities.ZoekStijl(TekenStijl.VlakStijl, Schaal, out tVlakMassief);
        if (tVlakMassief != null &&
            (WeergaveFilter & WeergaveFilters.Vlakvullingen) != WeergaveFilters.Geen)
        {
          tKleur = Weergave == WeergaveWijze.Hulp ? HulpKleur : tVlakMassief.KleurMetAlpha;
          tVlakkenAanwezig = true;
        }
      }

      StyleAttribute tMaatTxtStyle = null;
      // Counts boundary renderings: one for a stroke, plus one for each fill that cannot share its
      // style with that stroke.
      int tNodigeContours = tStyle != null ? 1 : 0;
      if (tVlakkenAanwezig || tTextuurVlakken || SelectieToestaan)
      {
        // With a fully visible outline and no hatching, stroke and fill share one style and one
        // path. The stroke style moves into tMaatTxtStyle, and the fill colour is added to it
        // below without raising the count.
        if (tContourAanwezig && !tHeeftOnzichtbareDelen && !tArceringAanwezig)
        {
          tMaatTxtStyle = tStyle;
          tStyle = null;
        }

        if (tVlakkenAanwezig || tTextuurVlakken)
        {
          // The solid fill takes the shared style first; a texture fill then needs a new style,
          // since one path carries only one fill.
          if (tVlakkenAanwezig)
          {
            if (tMaatTxtStyle == null)
            {
              tMaatTxtStyle = new StyleAttribute();
              tNodigeContours++;
            }
            MaakStyle(tKleur, tMaatTxtStyle);
            tStyleAftijl = tMaatTxtStyle;
            tMaatTxtStyle = null;
          }
          if (tTextuurVlakken)
          {
            if (tMaatTxtStyle == null)
            {
              tMaatTxtStyle = new StyleAttribute();
              tNodigeContours++;
            }
            tMaatTxtStyle.Fill = IdAttribute.ToRefId(tPatroonId);
            tMaatTxtStyle.FillRule = StyleAttribute.FillRuleOptions.evenodd;
            tTxtStyle = tMaatTxtStyle;
            tMaatTxtStyle = null;
          }
        }
        else if (SelectieToestaan)
        {
          if (tContourAanwezig || tArceringAanwezig)
          {
            if (tMaatTxtStyle == null)
            {
              tMaatTxtStyle = new StyleAttribute();
              tNodigeContours++;
            }
            tMaatTxtStyle.Fill = StyleAttribute.ColorKeywordNames.black.ToString();
            tMaatTxtStyle.FillOpacity = 0;
            tMaatTxtStyle.FillRule = StyleAttribute.FillRuleOptions.evenodd;
            tStyleAftijl = tMaatTxtStyle;
          }
        }
      }

      // There is no fill, outline or hatching to draw, so the element yields nothing.
      if (tNodigeContours == 0 && !tArceringAanwezig)
        return null;

      // tPath carries the full closed boundary for fills and clipping. tMaatTxtStrok exists only
      // for partly invisible outlines and carries the stroke with gaps at the invisible segments.
      PathElement tPath = new PathElement(Doc);
      PathElement tMaatTxtStrok =
        tHeeftOnzichtbareDelen ? new PathElement(Doc) : null;
      foreach (DhGePolylijn tPoly in tPolygonen)
      {
        // The polygons are moved into viewport coordinates here; the clipping code below works on
        // these transformed polygons.
        tPoly.Transformeer(mVanModelNaarViewport);
        tPoly.OpschonenBoogSegmenten();
        MaakPath(tPoly, tPath, false);
        if (tMaatTxtStrok != null)
          MaakPath(tPoly, tMaatTxtStrok, true);
      }

      bool tHebDefs = tArceringAanwezig || tTextuurVlakken;
      BaseElement tGroup = null;
      // A group is needed for defs (hatching or texture) or for more than one boundary rendering;
      // otherwise a single path is returned on its own.
      if (tHebDefs || tNodigeContours > 1)
      {
        tGroup = new GElement(Doc);
      }
      DefsElement tDefs = null;
      if (tHebDefs)
      {
        tDefs = new DefsElement(Doc);
        tGroup.AppendChild(tDefs);

        if (tTextuur != null)
          tDefs.AppendChild(tTextuur);
      }
      // Paint order is texture fill, solid fill, hatching and then outline, each later layer
      // painted over the earlier ones.
      if (tArceringAanwezig)
      {
        tGroup.AppendChild(Doc.CreateComment("Oppervlak"));

        // The boundary path is defined once in defs and referenced by use elements for every fill
        // and stroke.
        string tContourId = string.Format("contour{0}", Volgnummer);
        tPath.AddAttribute(new IdAttribute(tContourId));
        tDefs.AppendChild(tPath);

        // Begrenzen arceringen
        ClipPathElement tClipPath = new ClipPathElement(Doc, tClipArc, ClipPathElement.ClipRuleOptions.evenodd);
        tDefs.AppendChild(tClipPath);
        BaseElement Uit = null;

        // When the element lies inside the zoom block, the hatch clip reuses the boundary.
        // Otherwise each polygon is cut against the viewport frame, and only the parts inside form
        // the clip path.
        if (mZoomBlok.BoxIn(Element2D.GeefBoundingBox(Schaal)))
        {
          Uit = new UseElement(Doc, tContourId);
        }
        else
        {
          DhGeBoundingBox tModelKad = mZoomBlok.Transformeer(mVanModelNaarViewport);
          DhGePolygoon tViewKader = new DhGePolygoon(new List<DhGePunt> {
            tModelKad.LinksBovenVoor, tModelKad.RechtsBovenVoor,
            tModelKad.RechtsOnderVoor,tModelKad.LinksOnderVoor});
          Uit = new PathElement(Doc);
          foreach (DhGePolygoon Polygon in tPolygonen)
          {
            Polygon.SnijEnSplits(tViewKader);
            foreach (DhGePolylijn SubPolygon in Polygon.GeefDoorsnede(tViewKader))
            {
              MaakPath(SubPolygon, Uit as PathElement, false);
            }
          }
        }
        tClipPath.AppendChild(Uit);
        if (tTxtStyle != null)
        {
          Uit = new UseElement(Doc, tContourId);
          Uit.AddAttribute(tTxtStyle);
          tGroup.AppendChild(Uit);
        }
        if (tStyleAftijl != null)
        {
          Uit = new UseElement(Doc, tContourId);
          Uit.AddAttribute(tStyleAftijl);
          tGroup.AppendChild(Uit);
        }
        tGroup.AppendChild(tArcering);
        if (tStyle != null)
        {
          // A partly invisible outline is drawn with the split path; otherwise the stroke reuses
          // the boundary by id.
          if (tMaatTxtStrok != null)
          {
            tMaatTxtStrok.AddAttribute(tStyle);
            tGroup.AppendChild(tMaatTxtStrok);
          }
          else
          {
            Uit = new UseElement(Doc, tContourId);
            Uit.AddAttribute(tStyle);
            tGroup.AppendChild(Uit);
          }
        }
      }
      else
      {
        // Exactly one rendering: the path element itself is returned, carrying the stroke or the
        // fill style.
        if (tNodigeContours == 1)
        {
          if (tStyle != null)
          {
            tGroup = tHeeftOnzichtbareDelen ? tMaatTxtStrok : tPath;
            tGroup.AddAttribute(tStyle);
          }
          else if (tStyleAftijl != null)
          {
            tGroup = tPath;
            tGroup.AddAttribute(tStyleAftijl);
          }
          else if (tTxtStyle != null)
          {
            tPath.AddAttribute(tTxtStyle);
            tGroup.AppendChild(tPath);
          }
        }
        else
        {
          // Both fill kinds are present. A texture fill makes tHebDefs true, so tDefs exists; the
          // boundary is stored there under an id and used twice, solid fill first and texture
          // second.
          if (tStyleAftijl != null && tTxtStyle != null)
          {
            {
              string tContourId = string.Format("contour{0}", Volgnummer);
              tPath.AddAttribute(new IdAttribute(tContourId));
              tDefs.AppendChild(tPath);

              BaseElement Uit = new UseElement(Doc, tContourId);
              Uit.AddAttribute(tStyleAftijl);
              tGroup.AppendChild(Uit);
              Uit = new UseElement(Doc, tContourId);
              Uit.AddAttribute(tTxtStyle);
              tGroup.AppendChild(Uit);
            }
          }
          else if (tStyleAftijl != null)
          {
            tPath.AddAttribute(tStyleAftijl);
            tGroup.AppendChild(tPath);
          }
          else if (tTxtStyle != null)
          {
            tPath.AddAttribute(tTxtStyle);
            tGroup.AppendChild(tPath);
          }

          // Without hatching, tStyle is still set here only when the outline has invisible parts,
          // so the split path tMaatTxtStrok exists.
          if (tStyle != null)
          {
            tMaatTxtStrok.AddAttribute(tStyle);
            tGroup.AppendChild(tMaatTxtStrok);
          }
        }
      }
      return tGroup;
    }
    /// <summary>
    /// Draws a dimension from at least two points: leader lines in AanhaalStijl, the dimension line
    /// with end symbols in MaatlijnStijl, and the value text in TekstStijl. Each part is left out
    /// when its style does not resolve, and the result is null when all three are missing.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc, DhGeMaatElement Maatelement,
                                           WeergaveWijze Weergave, int Schaal)
    {
      if (Maatelement.Count < 2)
        return null;

      GElement tGroup = new GElement(Doc);

      StyleAttribute tStyle;
      bool tPatronen;
      if (MaakStyle(Maatelement.AanhaalStijl, Weergave, Schaal, out tStyle, out tPatronen))
      {
        GElement tGrp = new GElement(Doc);
        for (int N = 0; N < Maatelement.Count; N++)
        {
          DhGeLijnSegment tLijn = Maatelement.GeefAanhaalLijn(N);
          if (tLijn != null)
          {
            tLijn.Transformeer(mVanModelNaarViewport);
            LineElement tLE = new LineElement(Doc, 
              new PointF((float)tLijn.BeginPunt.x, (float)tLijn.BeginPunt.y),
              new PointF((float)tLijn.EindPunt.x, (float)tLijn.EindPunt.y));
            tGrp.AppendChild(tLE);
          }
        }
        if(tGrp.HasChildNodes)
        {
          tGrp.AddAttribute(tStyle);
          tGroup.AppendChild(tGrp);
        }
      }

      if (MaakStyle(Maatelement.MaatlijnStijl, Weergave, Schaal, out tStyle, out tPatronen))
      {
        // Markers are shared: there is one id per pair of symbol type and line style within a
        // document, and Serialiseer adds their definitions once drawing ends. A copy of the style
        // is stored as the key before MarkerStart is set on tStyle.
        string tMarkId = null;
        Dictionary<StyleAttribute, string> tStylesMetIds;
        if (!mMarkerTabel.TryGetValue(Maatelement.SymboolType, out tStylesMetIds))
        {
          tStylesMetIds = new Dictionary<StyleAttribute, string>();
          mMarkerTabel.Add(Maatelement.SymboolType, tStylesMetIds);
        }
        if (!tStylesMetIds.TryGetValue(tStyle, out tMarkId))
        {
          tMarkId = string.Format("marker{0}", Volgnummer);
          tStylesMetIds.Add(tStyle.Copy(), tMarkId);
        }
        tStyle.MarkerStart = tMarkId;

        DhGePunten tPunten = new DhGePunten();
        for (int N = 0; N < Maatelement.Count; N++)
        {
          DhGePunt P = Maatelement.GeefPunt(N);
          mVanModelNaarViewport.Transformeer(P);
          tPunten.Add(P);
        }
        // The points are reversed when the direction from the first to the second point differs
        // from the symbol direction; this decides at which end of the chain the line starts.
        if (!(new DhGeRichting(Maatelement.GeefPunt(0),
              Maatelement.GeefPunt(1)).Equals(Maatelement.GeefSymboolRichting())))
          tPunten.Reverse();

        GElement tGrp = new GElement(Doc);
        DhGePunt tBegin = tPunten[0];
        for (int I = 1; I < tPunten.Count; I++)
        {
          DhGePunt tEind = tPunten[I];
          LineElement tLelem = new LineElement(Doc, new PointF((float)tBegin.x, (float)tBegin.y),
                                                      new PointF((float)tEind.x, (float)tEind.y));
          // Marker-start comes from the group style and applies to every segment's start; the last
          // segment also gets marker-end, so the far end carries a symbol too.
          if (I == tPunten.Count - 1)
          {
            StyleAttribute tMarkStyle = new StyleAttribute();
            tMarkStyle.MarkerEnd = tMarkId;
            tLelem.AddAttribute(tMarkStyle);
          }
          tGrp.AppendChild(tLelem);

          tBegin = tEind;
        }
        if (tGrp.HasChildNodes)
        {
          tGrp.AddAttribute(tStyle);
          tGroup.AppendChild(tGrp);
        }
      }

      if (MaakStyle(Maatelement.TekstStijl, Weergave, Schaal, out tStyle))
      {
        BaseElement tMaatgetal = Genereer(Doc, Maatelement, Schaal);
        tMaatgetal.AddAttribute(tStyle);
        tGroup.AppendChild(tMaatgetal);
      }
      if (tGroup.HasChildNodes)
      {
        tGroup.InsertBefore(Doc.CreateComment("Bemaatlijning"), tGroup.FirstChild);
        return tGroup;
      }
      return null;
    }
    /// <summary>
    /// The annotation line is appended first, so the text paints over it. The group is null when
    /// neither part resolves.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc, DhGeTekstElement Tekstelement,
                                                        WeergaveWijze Weergave, int Schaal)
    {
      GElement tGroup = new GElement(Doc);
      StyleAttribute tStyle;
      bool tPatronen;
      if (Tekstelement.AnnotatieLijn != null &&
        MaakStyle(Tekstelement.AnnotatieLijnStijl, Weergave, Schaal, out tStyle, out tPatronen))
      {
        PathElement tPath = new PathElement(Doc, tStyle);
        DhGePolylijn tPolylijn = new DhGePolylijn(Tekstelement.AnnotatieLijn);
        tPolylijn.Transformeer(mVanModelNaarViewport);
        tPolylijn.OpschonenBoogSegmenten();
        MaakPath(tPolylijn, tPath, true);
        tGroup.AppendChild(tPath);
      }

      if (MaakStyle(Tekstelement.TekstStijl, Weergave, Schaal, out tStyle))
      {
        BaseElement tTitel = Genereer(Doc, Tekstelement, Schaal);
        tTitel.AddAttribute(tStyle);
        tGroup.AppendChild(tTitel);
      }
      if (tGroup.HasChildNodes)
      {
        tGroup.InsertBefore(Doc.CreateComment("(Annotatie)tekst"), tGroup.FirstChild);
        return tGroup;
      }
      return null;
    }
    /// <summary>
    /// Text builder shared by dimension and text elements. Each non-empty text part gets its box
    /// and plane at the given scale. An erase rectangle in the background colour is added when
    /// AchtergrondWissen is set, and the text itself only when the part is more than white space.
    /// </summary>
    private BaseElement Genereer(SvgDocument Doc,
                     IDhGeTekstOndersteunendElement Tekstueel, int Schaal)
    {
      GElement Uit = new GElement(Doc);

      for (int I = 0; I < Tekstueel.AantalTekstDelen; I++)
      {
        string tekstDeel = Tekstueel.GeefTekstDeel(I);
        if (!string.IsNullOrEmpty(tekstDeel))
        {
          DhGeBoundingBox B = Tekstueel.GeefTekstDeelBox(I, Schaal);

          DhGeBasisVlakPlat bvl = Tekstueel.GeefTekstDeelOmtrek(I, Schaal).BasisVlak as DhGeBasisVlakPlat;
          
          // Rotation of the part's plane X axis, converted to degrees and negated for the downward
          // Y axis; below cHoekEpsilon no rotate is written.
          float Hoek = (float)(-bvl.XAs.HoekX() * 180 / Math.PI);

          if (Tekstueel.TekstStijl.AchtergrondWissen)
          {
            DhGePunt P = bvl.TransformeerNaarGlobaal(B.LinksBovenVoor);
            mVanModelNaarViewport.Transformeer(P);

            RectangleF R = new RectangleF(0, 0, (float)(B.Lengte * 1.0), (float)(B.Hoogte * 1.0));
            StyleAttribute tStyle = new StyleAttribute(StyleAttribute.ColorKeywordNames.none.ToString(),
              StyleAttribute.ColorToString(AchtergrondKleur));
            RectElement Rect = new RectElement(Doc, R, tStyle);
            TransformAttribute Trans = new TransformAttribute();
            Trans.Add(new TransformAttribute.TranslateSpecifier((float)P.x, (float)P.y));
            if (Hoek > -cHoekEpsilon && Hoek < cHoekEpsilon) { }
            else Trans.Add(new TransformAttribute.RotateSpecifier(Hoek));
            Rect.AddAttribute(Trans);

            // Prepended, so every erase rectangle lies beneath all text of this element.
            Uit.PrependChild(Rect);
          }

          if (!string.IsNullOrWhiteSpace(tekstDeel))
          {
            DhGePunt P = bvl.TransformeerNaarGlobaal(B.LinksOnderVoor);
            mVanModelNaarViewport.Transformeer(P);
            using (FontFamily tFF = Tekstueel.TekstStijl.GeefFontFamily())
            {
              int tCellAscent = tFF.GetCellAscent(Tekstueel.TekstStijl.TekstType);
              int tCellDescent = tFF.GetCellDescent(Tekstueel.TekstStijl.TekstType);

              PointF P1 = new PointF((float)P.x, (float)P.y);
              // An SVG text position is its baseline, so the box bottom is raised by the descent
              // share of the box height. With box height 10, ascent 1800 and descent 400, it rises
              // 10 × 400 / 2200 ≈ 1.82. Rotation turns around the box corner P1.
              PointF P2 = new PointF((float)P.x,
                (float)(P.y - B.Hoogte * 1.0 * tCellDescent / (tCellAscent + tCellDescent)));
              TextElement Txt = new TextElement(Doc, P2, tFF.Name);
              if (Hoek > -cHoekEpsilon && Hoek < cHoekEpsilon) { }
              else
              {
                TransformAttribute Trans = new TransformAttribute();
                Trans.Add(new TransformAttribute.RotateSpecifier(Hoek, P1));
                Txt.AddAttribute(Trans);
              }
              Txt.SetText(tekstDeel);
              Uit.AppendChild(Txt);
            }
          }
        }
      }
      if (Uit.HasChildNodes)
      {
        // A single child is returned on its own, without a wrapper group.
        if (Uit.ChildNodes.Count == 1)
          return Uit.FirstChild as BaseElement;
        return Uit;
      }
      else
        return null;
    }
    #endregion
    #region Symbolen
    /// <summary>
    /// Builds one marker definition in user-space units for a symbol type and a line style. Its
    /// size is the scale factor times cMaatlijnSymboolAfmeting. When the stroke is wider than that,
    /// the size grows to the stroke width and the symbol falls back to Kaal; scale factor 0.5 and
    /// stroke 0.8 give a Kaal marker of size 0.8.
    /// </summary>
    private MarkerElement MaakMarker(SvgDocument Doc, string Id,
                                     StyleAttribute Style, MaatlijnSymboolType Type)
    {
      float tSchaal = (float)(cMaatlijnSymboolAfmeting * DhGeSchaalSet.GeefSchaal(Schaal));
      if (Style.StrokeWidth.HasValue)
      {
        if (tSchaal < Style.StrokeWidth.Value)
        {
          tSchaal = Style.StrokeWidth.Value;
          Type = MaatlijnSymboolType.Kaal;
        }
      }

      float tR = tSchaal * 0.5f;
      float tA = tR;
      // Works on a copy with half the stroke width (or 0.5 × zoom when no width is set) and no
      // dashes, so the symbol is drawn solid.
      Style = Style.Copy();
      if (Style.StrokeWidth.HasValue)
      {
        Style.StrokeWidth = Style.StrokeWidth.Value * 0.5f;
      }
      else
      {
        Style.StrokeWidth = (float)(0.5 * mZoomSchaal);
      }
      Style.StrokeDasharray = null;

      MarkerElement MkElem;
      float tStrokeWidth = Style.StrokeWidth.Value;
      {
        // The marker box is 2 × (half size + stroke) wide and twice the size high, with its
        // reference point at the centre, so the symbol sits centred on the line end.
        MkElem = new MarkerElement(Doc, Id, 2f * (tA + tStrokeWidth), 2 * tSchaal,
                                   tA + tStrokeWidth, tSchaal);
      }
      PathElement tMarker = new PathElement(Doc, Style);
      tMarker.SuspendUpdate();
      // Every type starts with a stroke through the marker centre that spans the full marker
      // height. Kaal and both arrow types add nothing more, and the other types add a shape around
      // the centre.
      tMarker.Add(new PathElement.MovetoSpecifier(tA + tStrokeWidth, 0));
      tMarker.Add(new PathElement.LinetoSpecifier(0, 2 * tSchaal, true));
      switch (Type)
      {
        case MaatlijnSymboolType.Kaal:
        case MaatlijnSymboolType.PijlOpen:
        case MaatlijnSymboolType.PijlGesloten:
          break;
        case MaatlijnSymboolType.Vierkant:
          {
            float tW = tR;
            tMarker.Add(new PathElement.MovetoSpecifier((tA + tStrokeWidth), tSchaal - tW));
            tMarker.Add(new PathElement.LinetoSpecifier(tW, tW, true));
            tMarker.Add(new PathElement.LinetoSpecifier(-tW, tW, true));
            tMarker.Add(new PathElement.LinetoSpecifier(-tW, -tW, true));
            tMarker.Add(new PathElement.LinetoSpecifier(tW, -tW, true));
            break;
          }
        case MaatlijnSymboolType.Ruit:
          {
            float tW = 0.7071f * tR;
            tMarker.Add(new PathElement.MovetoSpecifier((tA + tStrokeWidth), tSchaal - tW));
            tMarker.Add(new PathElement.LinetoSpecifier(tW, 0, true));
            tMarker.Add(new PathElement.LinetoSpecifier(0, 2 * tW, true));
            tMarker.Add(new PathElement.LinetoSpecifier(-2 * tW, 0, true));
            tMarker.Add(new PathElement.LinetoSpecifier(0, -2 * tW, true));
            tMarker.Add(new PathElement.LinetoSpecifier(tW, 0, true));
            break;
          }
        case MaatlijnSymboolType.Cirkel:
          {
            float tW = 0.7071f * tR;
            tMarker.Add(new PathElement.MovetoSpecifier((tA + tStrokeWidth), tSchaal - tW));
            tMarker.Add(new PathElement.ArcSpecifier(0.25f * tStrokeWidth, 0, tW, tW, 0, true, false, true));
            break;
          }
        case MaatlijnSymboolType.Hart:
          {
            float tW = tR / 1.7071f;
            tMarker.Add(new PathElement.MovetoSpecifier((tA + tStrokeWidth), tSchaal + tA));
            tMarker.Add(new PathElement.LinetoSpecifier(1.4142f * tW,
              -1.4142f * tW, true));
            tMarker.Add(new PathElement.ArcSpecifier(-1.4142f * tW,
              -1.4142f * tW, tW, tW, 0, false, false, true));
            tMarker.Add(new PathElement.ArcSpecifier(-1.4142f * tW,
              1.4142f * tW, tW, tW, 0, true, false, true));
            tMarker.Add(new PathElement.LinetoSpecifier(1.4142f * tW,
              1.4142f * tW, true));
            break;
          }
        // A slanted stroke crossing the centre from upper right to lower left.
        case MaatlijnSymboolType.Schuin:
          {
            tMarker.Add(new PathElement.MovetoSpecifier(2 * tA + tStrokeWidth, tR));
            tMarker.Add(new PathElement.LinetoSpecifier(-2 * tA, tSchaal, true));
            break;
          }
        default:
          throw new Exception("Onbekend maatlijnsymbool.");
      }
      tMarker.ResumeUpdate();
      MkElem.SetMarker(tMarker);
      MkElem.SetAttribute("markerUnits", Svg.Common.MarkerUnitsOptions.userSpaceOnUse.ToString());
      return MkElem;
    }
    /// <summary>
    /// Picks a symbol per point class; its path definition is created the first time that id is
    /// needed and cached in mSymboolTabel. Each point becomes a use element at its viewport
    /// position. The first matching class test wins, and any other class gets the default cross.
    /// Paths use relative commands around the point, with half size 7.
    /// </summary>
    private BaseElement MaakMarkeerpunt(SvgDocument Doc, DhGe0DElement Markeerpunt)
    {
      string tSymbId;
      float tGrootte = 7;
      if (Markeerpunt is DhGeParameterRekPunt)
      {
        tSymbId = "SymbPrmRekPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tRekPunt = new PathElement(Doc);
          tRekPunt.SuspendUpdate();
          tRekPunt.Add(new PathElement.MovetoSpecifier(-tGrootte, 0, true));
          tRekPunt.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tRekPunt.Add(new PathElement.MovetoSpecifier(-tGrootte, -tGrootte, true));
          tRekPunt.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tRekPunt.ResumeUpdate();
          tRekPunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tRekPunt);
        }
      }
      else if (Markeerpunt is DhGeParameterSchaalPunt)
      {
        tSymbId = "SymbPrmSchaalPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tSchaalPunt = new PathElement(Doc);
          tSchaalPunt.SuspendUpdate();
          tSchaalPunt.Add(new PathElement.MovetoSpecifier(-tGrootte, 0, true));
          tSchaalPunt.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tSchaalPunt.Add(new PathElement.LinetoSpecifier(null, tGrootte, true));
          tSchaalPunt.Add(new PathElement.LinetoSpecifier(-tGrootte, null, true));
          tSchaalPunt.Add(new PathElement.LinetoSpecifier(null, -2 * tGrootte, true));
          tSchaalPunt.ResumeUpdate();
          tSchaalPunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tSchaalPunt);
        }
      }
      else if (Markeerpunt is DhGeParameterAfrondingsPunt)
      {
        tSymbId = "SymbPrmAfrondPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tAfronding = new PathElement(Doc);
          tAfronding.SuspendUpdate();
          tAfronding.Add(new PathElement.MovetoSpecifier(-tGrootte, 0, true));
          tAfronding.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tAfronding.Add(new PathElement.ArcSpecifier(0, -tGrootte, tGrootte, tGrootte, 0, false, false));
          tAfronding.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tAfronding.ResumeUpdate();
          tAfronding.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tAfronding);
        }
      }
      else if (Markeerpunt is DhGeParameterStraalPunt)
      {
        tSymbId = "SymbPrmStraalPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tStraal = new PathElement(Doc);
          tStraal.SuspendUpdate();
          tStraal.Add(new PathElement.MovetoSpecifier(-tGrootte, 0, true));
          tStraal.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tStraal.Add(new PathElement.ArcSpecifier(0, -tGrootte, tGrootte, tGrootte, 0, false, false));
          tStraal.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tStraal.Add(new PathElement.ArcSpecifier(-tGrootte, 0, tGrootte, tGrootte, 0, false, true));
          tStraal.Add(new PathElement.ClosepathSpecifier());
          tStraal.ResumeUpdate();
          tStraal.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tStraal);
        }
      }
      else if (Markeerpunt is DhGeParameterRotatiePunt)
      {
        tSymbId = "SymbPrmRotPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tRotatie = new PathElement(Doc);
          tRotatie.SuspendUpdate();
          tRotatie.Add(new PathElement.MovetoSpecifier(-tGrootte, 0, true));
          tRotatie.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tRotatie.Add(new PathElement.ArcSpecifier(0, -tGrootte, tGrootte, tGrootte, 0, true, true));
          tRotatie.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tRotatie.ResumeUpdate();
          tRotatie.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tRotatie);
        }
      }
      else if (Markeerpunt is DhGeReferentiePunt)
      {
        tSymbId = "SymbPrmRefPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tReferentiePunt = new PathElement(Doc);
          tReferentiePunt.SuspendUpdate();
          tReferentiePunt.Add(new PathElement.MovetoSpecifier(0, 0, true));
          tReferentiePunt.Add(new PathElement.LinetoSpecifier(null, -tGrootte, true));
          tReferentiePunt.Add(new PathElement.LinetoSpecifier(tGrootte, tGrootte, true));
          tReferentiePunt.Add(new PathElement.ClosepathSpecifier());
          tReferentiePunt.ResumeUpdate();
          tReferentiePunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tReferentiePunt);
        }
      }
      else if (Markeerpunt is DhGeAanklikPunt)
      {
        tSymbId = "SymbAanklikPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          // The square is shrunk by the factor 0.707 before drawing; this affects only the
          // definition being created.
          tGrootte = 0.707f * tGrootte;
          PathElement tAanklikPunt = new PathElement(Doc);
          tAanklikPunt.SuspendUpdate();
          tAanklikPunt.Add(new PathElement.MovetoSpecifier(-tGrootte, -tGrootte, true));
          tAanklikPunt.Add(new PathElement.LinetoSpecifier(2 * tGrootte, null, true));
          tAanklikPunt.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tAanklikPunt.Add(new PathElement.LinetoSpecifier(-2 * tGrootte, null, true));
          tAanklikPunt.Add(new PathElement.ClosepathSpecifier());
          tAanklikPunt.ResumeUpdate();
          tAanklikPunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tAanklikPunt);
        }
      }
      else if (Markeerpunt is DhGeControlePunt)
      {
        tSymbId = "SymbControlePnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tControlePunt = new PathElement(Doc);
          tControlePunt.SuspendUpdate();
          tControlePunt.Add(new PathElement.MovetoSpecifier(tGrootte, 0, true));
          tControlePunt.Add(new PathElement.LinetoSpecifier(-2 * tGrootte, null, true));
          tControlePunt.Add(new PathElement.LinetoSpecifier(tGrootte, tGrootte, true));
          tControlePunt.Add(new PathElement.LinetoSpecifier(null, -2 * tGrootte, true));
          tControlePunt.Add(new PathElement.LinetoSpecifier(-tGrootte, tGrootte, true));
          tControlePunt.ResumeUpdate();
          tControlePunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tControlePunt);
        }
      }
      else if (Markeerpunt is DhGeInvoegPunt)
      {
        tSymbId = "SymbInvoegPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          PathElement tInvoegPunt = new PathElement(Doc);
          tInvoegPunt.SuspendUpdate();
          tInvoegPunt.Add(new PathElement.MovetoSpecifier(0, -tGrootte, true));
          tInvoegPunt.Add(new PathElement.LinetoSpecifier(null, 2 * tGrootte, true));
          tInvoegPunt.Add(new PathElement.LinetoSpecifier(tGrootte, -tGrootte, true));
          tInvoegPunt.Add(new PathElement.LinetoSpecifier(-2 * tGrootte, null, true));
          tInvoegPunt.Add(new PathElement.LinetoSpecifier(tGrootte, tGrootte, true));
          tInvoegPunt.ResumeUpdate();
          tInvoegPunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tInvoegPunt);
        }
      }
      else
      {
        tSymbId = "SymbDefaultPnt";
        if (!mSymboolTabel.ContainsKey(tSymbId))
        {
          tGrootte = 0.707f * tGrootte;
          PathElement tDefaultPunt = new PathElement(Doc);
          tDefaultPunt.SuspendUpdate();
          tDefaultPunt.Add(new PathElement.MovetoSpecifier(-tGrootte, -tGrootte, true));
          tDefaultPunt.Add(new PathElement.LinetoSpecifier(2 * tGrootte, 2 * tGrootte, true));
          tDefaultPunt.Add(new PathElement.MovetoSpecifier(0, -2 * tGrootte, true));
          tDefaultPunt.Add(new PathElement.LinetoSpecifier(-2 * tGrootte, 2 * tGrootte, true));
          tDefaultPunt.ResumeUpdate();
          tDefaultPunt.AddAttribute(new IdAttribute(tSymbId));
          mSymboolTabel.Add(tSymbId, tDefaultPunt);
        }
      }

      UseElement tPunt = new UseElement(Doc, tSymbId,
        new PointF((float)Markeerpunt.Punt.x, (float)Markeerpunt.Punt.y));
      return tPunt;
    }
    #endregion
    #region Symbolen - van ConversieVector2d
    /// <summary>
    /// Appends a polyline to a path element as move, line and arc commands. With splitting on,
    /// invisible segments become moves to their end point, which leaves gaps. A polyline with no
    /// invisible segments is written whole, and one with only invisible segments adds nothing.
    /// </summary>
    private void MaakPath(DhGePolylijn Polylijn, PathElement Elem, bool SplitsOpZichtbaarheid)
    {
      if (SplitsOpZichtbaarheid)
      {
        int tAantalOnzichtbareSegmenten = Polylijn.GeefAantalOnzichtbareSegmenten();
        if (tAantalOnzichtbareSegmenten == 0)
          SplitsOpZichtbaarheid = false;
        else if (tAantalOnzichtbareSegmenten == Polylijn.Count)
          return;// Lijnstuk hoeft niet te worden toegevoegd
      }

      Elem.SuspendUpdate();
      DhGePunt P = Polylijn.GeefStartPunt();
      Elem.Add(new PathElement.MovetoSpecifier((float)P.x, (float)P.y));
      bool tPrevSegInvisible = false;
      for (int i = 0; i < Polylijn.Count; i++)
      {
        DhGeSegment Segment = Polylijn[i];
        if (SplitsOpZichtbaarheid && !Segment.IsZichtbaar)
        {
          P = Segment.EindPunt;
          Elem.Add(new PathElement.MovetoSpecifier((float)P.x, (float)P.y));
          tPrevSegInvisible = true;
        }
        else if (Segment is DhGeLijnSegment)
        {
          P = Segment.EindPunt;
          Elem.Add(new PathElement.LinetoSpecifier((float)P.x, (float)P.y));
        }
        else if (Segment is DhGeBoogSegment)
        {
          P = Segment.EindPunt;
          DhGeBoogSegment tBoog = Segment as DhGeBoogSegment;
          // The large-arc flag is set when the sweep from the start angle to the normalised end
          // angle exceeds π, and the sweep flag follows the sign of the normal's z. With start 0
          // and end 4.0 rad the sweep is over π, so the larger arc is chosen.
          bool tTeKiezen = (DhGeRichting.NormaliseerHoek(tBoog.EindHoek, tBoog.BeginHoek) -
                            tBoog.BeginHoek) > Math.PI;
          bool tWijzerzin = tBoog.Normaal.z > 0;
          Elem.Add(new PathElement.ArcSpecifier((float)P.x, (float)P.y,
            (float)tBoog.Radius, (float)tBoog.Radius,
            (float)(tBoog.BeginHoek * 180 / Math.PI), tTeKiezen, tWijzerzin));
        }
        else if (Segment is DhGeEllipsSegment)
        {
          P = Segment.EindPunt;
          DhGeEllipsSegment tEllips = Segment as DhGeEllipsSegment;
          bool tTeKiezen = (DhGeRichting.NormaliseerHoek(tEllips.EindHoek, tEllips.BeginHoek) -
                            tEllips.BeginHoek) > Math.PI;
          bool tWijzerzin = tEllips.Normaal.z > 0;
          Elem.Add(new PathElement.ArcSpecifier((float)P.x, (float)P.y,
            (float)tEllips.MaxRadius, (float)tEllips.MinRadius,
            (float)(tEllips.BeginHoek * 180 / Math.PI), tTeKiezen, tWijzerzin));
        }
      }
      // The path is closed only for a closed polyline in which no segment was skipped.
      // tPrevSegInvisible is never reset, so one skipped segment anywhere prevents closing.
      if (Polylijn.IsGesloten() && !tPrevSegInvisible)
      {
        Elem.Add(new PathElement.ClosepathSpecifier());
      }
      Elem.ResumeUpdate();
    }
    /// <summary>
    /// Builds a pattern that tiles the texture image over the surface. The image is looked up in
    /// Paden and then passed to the callback, which may cancel, rename the reference or supply
    /// cached pixel sizes; any failure gives null.
    /// </summary>
    private BaseElement MaakTextuur(SvgDocument Doc, DhGeOppervlak Oppervlak,
                                DhGeVlakTexture VlakTexture, WeergaveWijze Weergave, out string PatternId)
    {
      if (!Oppervlak.IsPlat)
        throw new Exception("Ongeldig elementtype: gekromd oppervlak");
      DhGeBasisVlakPlat tBasisVlak = Oppervlak.BasisVlak as DhGeBasisVlakPlat;
      PatternId = null;

      if (mTextureVlakstijlCallback == null)
        return null;

      string[] tPaths = Paden;
      if (tPaths.Length == 0)// Als niks via Paden aangeleverd, dan
        tPaths = new string[] { string.Empty };// aanname dat bestand ook in hoofddir. staat

      string tFPath = null;
      for (int I = 0; I < tPaths.Length; I++)
      {
        string tFilePath = Path.Combine(tPaths[I], VlakTexture.BestandsNaam);
        if (DhBestandsSysteem.BestandBestaat(tFilePath))
        {
          tFPath = tFilePath;
          break;
        }
      }
      if (tFPath == null)
      {
        Debug.Fail(string.Format("Fout bij vinden van textuur \"{0}\".", VlakTexture.BestandsNaam));
        return null;
      }

      // Bestand uitlezen.
      string tBestsNameView;
      Size tTxtWidthHeight;
      try
      {
        TextureVlakstijlCallbackArgs tCBArgs = new TextureVlakstijlCallbackArgs(tFPath);
        mTextureVlakstijlCallback(tCBArgs);
        if (tCBArgs.Cancel || string.IsNullOrWhiteSpace(tCBArgs.NieuweBestandsnaam))
          return null;
        tBestsNameView = NaarURL(tCBArgs.NieuweBestandsnaam);
        if (tCBArgs.AfmetingenCache.HasValue)
          tTxtWidthHeight = tCBArgs.AfmetingenCache.Value;
        else
        {
          using (Image tTextuurImage = DhBestandsSysteem.LeesBitmap(tFPath))
          {
            tTxtWidthHeight = tTextuurImage.Size;
          }
        }
      }
      catch (Exception Exc)
      {
        Debug.Fail(string.Format("Fout bij afhandelen van textuur \"{0}\".", tFPath), Exc.Message);
        return null;
      }

      // Pattern transform: move to the texture offset in viewport coordinates, rotate by the
      // texture angle plus the plane's X-axis angle (negated, in degrees, for the downward Y
      // axis), then scale the image so its pixel size covers SchaalFactorX × SchaalFactorY units.
      // An image 512 pixels wide with SchaalFactorX 100 gets an X scale of about 0.195.
      TransformAttribute tTransformatie = new TransformAttribute();
      {
        DhGePunt tOffset = tBasisVlak.TransformeerNaarGlobaal(VlakTexture.Offset);
        tOffset = tOffset * mVanModelNaarViewport;
        tTransformatie.Add(new TransformAttribute.TranslateSpecifier((float)(tOffset.x),
          (float)(tOffset.y)));
        double tHoek = VlakTexture.Hoek;
        double tSchaalFactorY = VlakTexture.SchaalFactorY;
        // On a left-handed plane, the angle and the Y scale are mirrored.
        if (!tBasisVlak.IsRechtsDraaiend)
        {
          tHoek = -tHoek;
          tSchaalFactorY = -tSchaalFactorY;
        }
        tHoek = -((tHoek + tBasisVlak.XAs.HoekX()) * 180 / Math.PI);
        if (tHoek > -cHoekEpsilon && tHoek < cHoekEpsilon) { }
        else tTransformatie.Add(new TransformAttribute.RotateSpecifier((float)tHoek));
        double tSchaalX = VlakTexture.SchaalFactorX * 1.0 / tTxtWidthHeight.Width;
        double tSchaalY = tSchaalFactorY * 1.0 / tTxtWidthHeight.Height;
        tTransformatie.Add(new TransformAttribute.ScaleSpecifier((float)(tSchaalX),
          (float)(tSchaalY)));
      }

      PatternElement tPatroon = new PatternElement(Doc, tTxtWidthHeight, tTransformatie);
      tPatroon.SetReferenceUnits(Svg.Common.ReferenceUnitsOptions.userSpaceOnUse, null);
      PatternId = "pattern" + Volgnummer;
      tPatroon.AddAttribute(new IdAttribute(PatternId));
      ImageElement tImage = new ImageElement(Doc, tBestsNameView, tTxtWidthHeight);
      tImage.SetUnpreservedAspectRatio();
      tPatroon.AppendChild(tImage);
      return tPatroon;
    }
    /// <summary>
    /// Draws each hatch style as a set of parallel lines covering the surface's outer bounds, then
    /// clips them with a clip id taken from Volgnummer; the caller defines that clip path. Returns
    /// null with no clip id when no style yields any lines.
    /// </summary>
    private BaseElement MaakArceringen(SvgDocument Doc, DhGeOppervlak Oppervlak,
                           List<DhGeVlakArcering> VlakArceringen,
                           WeergaveWijze Weergave, int Schaal, out string ClipId)
    {
      if (!Oppervlak.IsPlat)
        throw new Exception("Ongeldig elementtype: gekromd oppervlak");
      DhGeBasisVlakPlat tBasisVlak = Oppervlak.BasisVlak as DhGeBasisVlakPlat;

      GElement Uit = new GElement(Doc);

      // Opgelet: de arceringen moeten voor elkaar worden getekend, dus niet: alles in eerste
      // lijn-/symboolstijl, dan alles in tweede lijn-/symboolstijl.
      int N = 0;
      foreach (DhGeVlakArcering VlakArcering in VlakArceringen)
      {
        N++;
        StyleAttribute ArceringStyle;
        bool tPatronen;
        if (MaakStyle(VlakArcering.LijnStijl, Weergave, Schaal, out ArceringStyle, out tPatronen))
        {
          double Hoek = VlakArcering.Hoek;
          DhGePunt StartPunt = new DhGePunt(VlakArcering.StartX, VlakArcering.StartY, 0);
          double RepeteerLoodrecht = VlakArcering.RepeteerLoodrecht;
          double RepeteerParallel = VlakArcering.RepeteerParallel;
          // A relative hatch follows the plane: the angle adds the plane's X-axis angle, and the
          // start point is moved into global coordinates. Absolute distances are multiplied by the
          // scale factor.
          if (!VlakArcering.AssenstelselAbsoluut)
          {
            Hoek += tBasisVlak.XAs.HoekX();
            StartPunt = tBasisVlak.TransformeerNaarGlobaal(StartPunt);
          }
          if (VlakArcering.AfstandAbsoluut)
          {
            double tFactor = DhGeSchaalSet.GeefSchaal(Schaal);
            StartPunt = StartPunt * tFactor;
            RepeteerLoodrecht = RepeteerLoodrecht * tFactor;
            RepeteerParallel = RepeteerParallel * tFactor;
          }
          // The outer boundary is moved into hatch space, with the origin at the start point and X
          // along the hatch direction; its bounds there give the range of line indices.
          DhGeTransformatie Trans = new DhGeTransformatie();
          Trans.Verplaats(new DhGePunt(-StartPunt.x, -StartPunt.y, 0));
          Trans.RoteerZ(-Hoek);
          DhGePolylijn GetransformeerdePolylijn = tBasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
          GetransformeerdePolylijn.Transformeer(Trans);
          DhGeBoundingBox BBox = GetransformeerdePolylijn.BoundingBox;

          // With bounds Y from -3 to 12 and spacing 5: YMin = ceil(-0.6) = 0 and YMax = floor(2.4)
          // = 2, so three lines at 0, 5 and 10.
          int YMin = Convert.ToInt32(Math.Ceiling(BBox.YMin / RepeteerLoodrecht));
          int YMax = Convert.ToInt32(Math.Floor(BBox.YMax / RepeteerLoodrecht));
          int AantalArceerlijnen = YMax - YMin + 1;
          if (AantalArceerlijnen >= 1)
          {
            DhGePunt Oorsprong2 = new DhGePunt(0.0, 0.0, 0.0);
            Oorsprong2 = Oorsprong2 * mVanModelNaarViewport;
            float LijnX1 = (float)(Oorsprong2.x + BBox.XMin * 1.0);
            double LijnX = RepeteerLoodrecht * 1.0;
            PathElement Arceringslijnen = new PathElement(Doc, ArceringStyle);
            Arceringslijnen.SuspendUpdate();
            if (!tPatronen)
            {
              PathElement.LinetoSpecifier tLineTo = new PathElement.LinetoSpecifier(
                (float)(BBox.Lengte * 1.0), null, true);
              for (int I = YMin; I <= YMax; I++)
              {
                // Lines are laid out horizontally in hatch space relative to the viewport origin,
                // with Y subtracted because the viewport Y axis points down. The transform added
                // below moves and rotates them into place.
                float LijnY = (float)(Oorsprong2.y - I * LijnX);
                Arceringslijnen.Add(new PathElement.MovetoSpecifier(LijnX1, LijnY, false));
                Arceringslijnen.Add(tLineTo);
              }
            }
            else
            {
              float LijnXEind = (float)(Oorsprong2.x + BBox.XMax * 1.0);
              double ArceringPos1 = RepeteerParallel * 1.0;
              double PatroonLengte = 0.0;
              for (int I = 0; I < ArceringStyle.StrokeDasharray.Length; I++)
              {
                PatroonLengte += ArceringStyle.StrokeDasharray[I];
              }
              for (int I = YMin; I <= YMax; I++)
              {
                // A dashed line starts at or before the left bound, a whole number of pattern
                // lengths from its own phase, which shifts by RepeteerParallel per line. With
                // phase 0, left bound -7 and pattern length 4, ceil(7/4) = 2, so the line starts
                // at -8.
                double tArceringPos = Oorsprong2.x + I * ArceringPos1;
                float tXmin = (float)(tArceringPos - Math.Ceiling(
                                        (tArceringPos - LijnX1) / PatroonLengte) * PatroonLengte);
                float tYon = (float)(Oorsprong2.y - I * LijnX);
                Arceringslijnen.Add(new PathElement.MovetoSpecifier(tXmin, tYon, false));
                Arceringslijnen.Add(new PathElement.LinetoSpecifier(LijnXEind, null, false));
              }
            }
            Arceringslijnen.ResumeUpdate();
            DhGePunt Oorsprong3 = new DhGePunt(0.0, 0.0, 0.0);
            Oorsprong3 = (Oorsprong3 * mVanModelNaarViewport);
            StartPunt = (StartPunt * mVanModelNaarViewport);
            // Translates by the start point relative to the viewport origin, then rotates by the
            // hatch angle around that origin; this undoes the hatch-space transform used for the
            // bounds.
            TransformAttribute TransAtrib = new TransformAttribute();
            TransAtrib.Add(new TransformAttribute.TranslateSpecifier(
                                              (float)(StartPunt.x - Oorsprong3.x),
                                              (float)(StartPunt.y - Oorsprong3.y)));
            TransAtrib.Add(new TransformAttribute.RotateSpecifier(
                                              (float)(-Hoek * 180 / Math.PI),
                                              new PointF((float)(Oorsprong3.x), (float)(Oorsprong3.y))));
            Arceringslijnen.AddAttribute(TransAtrib);
            Uit.AppendChild(Doc.CreateComment(string.Format("Arcering {0}/{1}", N, VlakArceringen.Count)));
            Uit.AppendChild(Arceringslijnen);
          }
        }
      }
      if (Uit.HasChildNodes)
      {
        StyleAttribute CA = new StyleAttribute();
        ClipId = "clip" + Volgnummer;
        CA.ClipPath = ClipId;
        Uit.AddAttribute(CA);
        return Uit;
      }
      ClipId = null;
      return null;
    }
    #endregion
    #region Stijlen
    /// <summary>
    /// Plain stroke style of width 1 with round joins and no fill. A colour with alpha below 255
    /// adds stroke opacity; alpha 128 gives about 0.5.
    /// </summary>
    private bool MaakStyle(Color Kleur, out StyleAttribute Style)
    {
      Style = new StyleAttribute();
      Style.Stroke = StyleAttribute.ColorToString(Kleur);
      Style.StrokeWidth = 1;
      if (Kleur.A < 255)
        Style.StrokeOpacity = (float)Kleur.A / 255;
      Style.StrokeLinejoin = StyleAttribute.StrokeLinejoinOptions.round;
      Style.Fill = StyleAttribute.ColorKeywordNames.none.ToString();
      return true;
    }
    /// <summary>
    /// Adds an even-odd fill in the given colour to an existing style, so holes stay empty and the
    /// stroke settings already present are kept.
    /// </summary>
    private bool MaakStyle(Color Kleur, StyleAttribute Style)
    {
      Style.Fill = StyleAttribute.ColorToString(Kleur);
      if (Kleur.A < 255)
        Style.FillOpacity = (float)Kleur.A / 255;
      Style.FillRule = StyleAttribute.FillRuleOptions.evenodd;
      return true;
    }
    /// <summary>
    /// Resolves the line style variant for the scale, and returns false when the style is missing
    /// or has no variant for that scale. The width is thickness times zoom scale, so 0.25 at zoom 2
    /// gives 0.5.
    /// </summary>
    private bool MaakStyle(DhGeLijnStijl LijnStijl, WeergaveWijze Weergave, int Schaal, out StyleAttribute Style,
                           out bool HeeftLijnpatroon)
    {
      Style = null;
      HeeftLijnpatroon = false;
      if (LijnStijl == null)
      {
        Debug.Fail("Fout bij genereren van style.", "Lijnstijl ontbreekt.");
        return false;
      }
      DhGeSchaalLijnStijl SchaalLijnStijl;
      AfbeeldDefinities.ZoekStijl(LijnStijl, Schaal, out SchaalLijnStijl);
      if (SchaalLijnStijl == null)
        return false;
      float Breedte = (float)SchaalLijnStijl.Dikte;
      if (Breedte == 0)// Let op Double->Single kan resulteren in kleine (>0) waarden
        Breedte = 0.1f;
      Breedte = (float)(Breedte * mZoomSchaal);

      Color Clr = Weergave == WeergaveWijze.Hulp ?
                            HulpKleur : SchaalLijnStijl.Kleur;
      Style = new StyleAttribute();
      Style.Stroke = StyleAttribute.ColorToString(Clr);
      Style.StrokeWidth = Breedte;
      if (Clr.A < 255)
        Style.StrokeOpacity = (float)Clr.A / 255;
      // Dash lengths: a converted line pattern is scaled by 1, or by the scale factor when its
      // distances are absolute; plain dash types are scaled by the zoom factor.
      double tZoomFactor = 1;
      float[] tPatroon;
      if (Lijn2D.ConverteerLijnpatroon(SchaalLijnStijl.LijnPatroon, out tPatroon))
      {
        HeeftLijnpatroon = true;
        tZoomFactor = 1;
        if (SchaalLijnStijl.AfstandAbsoluut)
          tZoomFactor *= DhGeSchaalSet.GeefSchaal(Schaal);
      }
      else
      {
        tZoomFactor = mZoomSchaal;
      }
      float[] tDashes =
        Lijn2D.GeefDashes(SchaalLijnStijl.LijnType, tPatroon, Lijn2D.LijntypeMedium.Doc, (float)tZoomFactor);
      if (tDashes != null)
        Style.StrokeDasharray = tDashes;
      Style.Fill = StyleAttribute.ColorKeywordNames.none.ToString();
      return true;
    }
    /// <summary>
    /// Computes an SVG font size that gives text the required height in millimetres, using the
    /// measured height of a space in the GDI+ font as the reference. A 10 pt font measuring 15 with
    /// 3 mm wanted gives 10 × 3 / 15 = 2 pt.
    /// </summary>
    private bool MaakStyle(DhGeTekstStijl TekstStijl, WeergaveWijze Weergave, int Schaal,
                           out StyleAttribute Style)
    {
      Style = null;
      if (TekstStijl == null)
      {
        Debug.Fail("Fout bij genereren van style.", "Tekststijl ontbreekt.");
        return false;
      }
      using (Font Fnt = TekstStijl.GeefFont())
      {
        float tFontsizeInMm = (float)TekstStijl.GeefHoogteInMm(Schaal) * 1.0f;
        float tExMp1;
        using (Bitmap tBitmap = new Bitmap(1, 1))
        {
          using (Graphics tGraphics = Graphics.FromImage(tBitmap))
          {
            tExMp1 = tGraphics.MeasureString(" ", Fnt, int.MaxValue,
              StringFormat.GenericTypographic).Height;
          }
        }
        float tRatioFontToMm = (float)(tFontsizeInMm / tExMp1);
        float tFontsizeInPt = Fnt.SizeInPoints * tRatioFontToMm;

        Style = new StyleAttribute();
        Color tKleur = Weergave == WeergaveWijze.Hulp ? HulpKleur : TekstStijl.Kleur;
        Style.Fill = StyleAttribute.ColorToString(tKleur);

        if (tKleur.A < 255)
          Style.FillOpacity = (float)tKleur.A / 255;

        Style.Stroke = StyleAttribute.ColorKeywordNames.none.ToString();
        Style.FontSize = tFontsizeInPt;

        // Only a plain Italic or a plain Bold value matches these tests; a combined style sets
        // neither.
        if (TekstStijl.TekstType == FontStyle.Italic)
          Style.FontStyle = StyleAttribute.FontStyleOptions.italic;
        if (TekstStijl.TekstType == FontStyle.Bold)
          Style.FontWeight = StyleAttribute.FontWeightOptions.bold;
      }
      return true;
    }
    #endregion
    #region Element-attributen
    /// <summary>
    /// Classifies an element and looks up its display mode. Hole makers, edge chamfers and
    /// dimension carriers return kind Geen and mode Negeren without a report, while unknown classes
    /// are reported through Debug.Fail. A kind excluded by ElementFilter keeps its kind but stays
    /// Negeren.
    /// </summary>
    private void BepaalElementAttributen(DhGeElement HetElement, out ElementFilters ElementType, out WeergaveWijze Weergave)
    {
      Weergave = WeergaveWijze.Negeren;
      ElementType = ElementFilters.Geen;

      if (HetElement is DhGe0DElement) ElementType = ElementFilters.Elementen0D;
      else if (HetElement is DhGe1DElement) ElementType = ElementFilters.Elementen1D;
      else if (HetElement is DhGe2DElement) ElementType = ElementFilters.Elementen2D;
      else if (HetElement is DhGeMaatElement) ElementType = ElementFilters.Maatelementen;
      else if (HetElement is DhGeTekstElement) ElementType = ElementFilters.Tekstelementen;
      else if (HetElement is DhGeGatMaker || HetElement is DhGeRandAfschuiner ||
               HetElement is DhGeMaatDrager)
        return;// Geen afbeeldbare elementtypen
      else
      {
        Debug.Fail("Fout bij bepalen van element-attributen.",
          "Ongeldig of onbekend elementtype: " + HetElement.TypeNaam + " (" + HetElement.GetType().FullName + ")");
        return;
      }
      if ((ElementFilter & ElementType) == ElementFilters.Geen)
        return;
      Weergave = mWeergaveMapping[ElementType][HetElement.WeergaveStatus];
    }
    #endregion
    #region Zoomgerelateerd
    public void ZetZichtStandaard()
    {
      ZetZoomGeheel();
    }
    public DhGeBoundingBox ZetZoom(DhGePunt Punt, int Schaal)
    {
      return ZetZoom(Punt, DhGeSchaalSet.GeefSchaal(Schaal));
    }
    /// <summary>
    /// Centres a block of Breedte × Hoogte times the scale on the point. With a 100 × 100 output,
    /// scale 2 and point (50,50), the block starts at (-50,-50) and is 200 × 200.
    /// </summary>
    public DhGeBoundingBox ZetZoom(DhGePunt Punt, double Schaal)
    {
      if (Punt == null)
        throw new ArgumentNullException("Geen punt aangeleverd.");
      if (Schaal < 0.001)// Ter bescherming tegen vastlopers visueel
        throw new ArgumentException("Aangeleverde schaal is te klein.");

      double Breedte = this.Breedte * Schaal;
      double Hoogte = this.Hoogte * Schaal;

      DhGeBoundingBox Blok = new DhGeBoundingBox(new DhGePunt(Punt.x - 0.5 * Breedte,
                                                              Punt.y - 0.5 * Hoogte, 0),
                                                 Breedte, Hoogte, 0);
      return ZetZoom(Blok, Schaal);
    }
    public double ZetZoom(DhGePunten Punten)
    {
      if (Punten == null || Punten.Count == 0)
        throw new ArgumentException("Geen punten aangeleverd.");

      DhGeBoundingBox tBlok = new DhGeBoundingBox(Punten);
      return ZetZoom(tBlok);
    }
    public DhGeBoundingBox ZetZoom(DhGePunten Punten, int Schaal)
    {
      return ZetZoom(Punten, DhGeSchaalSet.GeefSchaal(Schaal));
    }
    public DhGeBoundingBox ZetZoom(DhGePunten Punten, double Schaal)
    {
      if (Punten == null || Punten.Count == 0)
        throw new ArgumentException("Geen punten aangeleverd.");

      DhGeBoundingBox tBlok = new DhGeBoundingBox(Punten);
      return ZetZoom(tBlok, Schaal);
    }
    /// <summary>
    /// Chooses the scale at which the whole block fits: by width when the block is relatively wider
    /// than the output, otherwise by height. With output 100 × 100 and a 200 × 50 block, 1 &lt; 4,
    /// so the scale is 200 / 100 = 2.
    /// </summary>
    public double ZetZoom(DhGeBoundingBox Blok)
    {
      if (Blok == null)
        throw new ArgumentNullException("Geen blok aangeleverd.");
      if (Blok.Empty || Blok.Lengte < 0.001 || Blok.Hoogte < 0.001)
        throw new ArgumentException("Aangeleverde blok is te klein.");

      double tFysiekBeWa = Breedte / Hoogte;
      double tBlokBeWa = Blok.Lengte / Blok.Hoogte;
      double tSchaal;
      if (tFysiekBeWa < tBlokBeWa)
        tSchaal = Blok.Lengte / Breedte;
      else
        tSchaal = Blok.Hoogte / Hoogte;// Voor beiden kader volledig zichtbaar
      ZetZoom(Blok, tSchaal);
      return tSchaal;
    }
    public DhGeBoundingBox ZetZoom(DhGeBoundingBox Blok, int Schaal)
    {
      return ZetZoom(Blok, DhGeSchaalSet.GeefSchaal(Schaal));
    }
    /// <summary>
    /// All zoom overloads end here; the block and scale are stored for the next Serialiseer call.
    /// </summary>
    public DhGeBoundingBox ZetZoom(DhGeBoundingBox Blok, double Schaal)
    {
      if (Blok == null)
        throw new ArgumentNullException("Geen blok aangeleverd.");
      if (Blok.Empty || Blok.Lengte < 0.001 || Blok.Hoogte < 0.001)
        throw new ArgumentException("Aangeleverde blok is te klein.");
      if (Schaal < 0.001)
        throw new ArgumentException("Aangeleverde schaal is te klein.");

      mZoomBlok = new DhGeBoundingBox(Blok);
      mZoomSchaal = Schaal;

      return new DhGeBoundingBox(mZoomBlok);
    }
    #endregion
    #region ZoomTotaal ed
    private const double cZoomSchaalGeheel = 1.1;
    private DhGeBoundingBox mModelBlok;
    private DhGeBoundingBox mZoomBlok;
    /// <summary>
    /// Grows the model bounds by factor 1.1 around their centre and fits that block; an empty model
    /// uses a fixed fallback box instead.
    /// </summary>
    public double ZetZoomGeheel()
    {
      DhGeBoundingBox tBlok = ModelBlok;
      if (tBlok.Empty)
      {
        tBlok = new DhGeBoundingBox(-10, 10, -10, 10, 0, 0);
      }
      DhGeTransformatie Trans = new DhGeTransformatie();
      Trans.Schaal(cZoomSchaalGeheel, tBlok.Midden);
      tBlok = tBlok.Transformeer(Trans);
      return ZetZoom(tBlok);
    }
    #endregion
    #region Privaat
    private int mVolgnummer;
    /// <summary>
    /// Element kind → display status → display mode, filled with defaults in the constructor.
    /// </summary>
    private readonly Dictionary<ElementFilters,
      Dictionary<WeergaveStatusType, WeergaveWijze>> mWeergaveMapping;
    private const float mSchaalfactorVanModelNaarViewport = 1;
    private DhGeTransformatie mVanModelNaarViewport;
    /// <summary>
    /// Union of all submodel bounds at the converter's current scale index, built on first use and
    /// cached until the submodel list changes.
    /// </summary>
    private DhGeBoundingBox ModelBlok
    {
      get
      {
        if (mModelBlok == null)
        {
          mModelBlok = new DhGeBoundingBox();
          foreach (DeelModel DM in mModellen)
          {
            mModelBlok.Verenig(DM.GeefBoundingBox(Schaal, false));
          }
        }
        return mModelBlok;
      }
    }
    /// <summary>
    /// Symbol type → (style → marker id), created anew in each Serialiseer run before drawing
    /// starts.
    /// </summary>
    private Dictionary<MaatlijnSymboolType, Dictionary<StyleAttribute, string>> mMarkerTabel;
    #endregion
    #region Lagen
    /// <summary>
    /// With no layer list every layer is active. Otherwise a listed layer is active and an unlisted
    /// one is not, and LagenOmgekeerd inverts both outcomes.
    /// </summary>
    private bool IsLaagActief(DhGeLaag Laag)
    {
      if (mLagen == null)
        return true;
      foreach (DhGeLaag L in mLagen)
      {
        // Enkel string is niet toereikend vanwege al dan niet behoren tot ander Model
        if (L.Equals(Laag)) return !mLagenOmgekeerd;
      }
      return mLagenOmgekeerd;
    }
    /// <summary>
    /// Same rule as the overload above, but matched by layer name.
    /// </summary>
    private bool IsLaagActief(string LaagNaam)
    {
      if (mLagen == null)
        return true;
      foreach (DhGeLaag L in mLagen)
      {
        if (L.Naam == LaagNaam) return !mLagenOmgekeerd;
      }
      return mLagenOmgekeerd;
    }
    #endregion
    #region Tussenschakel van/naar Dll-wrapper
    /// <summary>
    /// ElementType may combine several flags; the entry is updated for each supported kind whose
    /// bit is set.
    /// </summary>
    public void ZetWeergaveMapping(ElementFilters ElementType,
      WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz)
    {
      foreach (ElementFilters tEF in cOndersteundeElementTypen)
      {
        if ((ElementType & tEF) == tEF && WeergaveWz != mWeergaveMapping[tEF][WeergaveStatus])
          mWeergaveMapping[tEF][WeergaveStatus] = WeergaveWz;
      }
    }
    public WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType,
      WeergaveStatusType WeergaveStatus)
    {
      // Accepts exactly one supported kind; a combined or unsupported value throws.
      if (!cOndersteundeElementTypen.Contains(ElementType))
        throw new ArgumentException("Ongeldig elementtype: " + ElementType.ToString());
      return mWeergaveMapping[ElementType][WeergaveStatus];
    }
    #endregion
  }
}

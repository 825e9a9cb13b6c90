/*
 * Represents one cell of a frame grid: a block of inclusive row and column indices, the 2D face
 * that draws it, and corner nodes derived from that face's bounding box. Cells can be merged into
 * larger blocks, trimmed against an outline, resized, shifted when rows or columns are inserted,
 * and written to and read from XML. Position, bounds, resize and split logic reads the grid of the
 * current session's active segment, so a session with an active segment must exist when these are
 * called. Fill placements are found by matching this cell's face against the fills of the current
 * view. Every constructor that takes indices assigns the face before calling BepaalKnooppunten,
 * because that method reads TekenVlak.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace TelroRix
{
  /// <summary>
  /// The debugger shows the begin and end indices, for example "R=1;C=0 | R=2;C=0" for a cell
  /// spanning two rows.
  /// </summary>
  [DebuggerDisplay("R={RijBegin};C={KolomBegin} | R={RijEind};C={KolomEind}")]
  public class FrameGridCell
  {
    #region XmlTags
    private const string mKlasseNaam  = "TelroRix.DhKozijnGridVlak";
    private const int    mKlasseVersie = 1;
    #endregion

    #region Data
    /// <summary>
    /// Corner nodes of the cell, rebuilt by BepaalKnooppunten and shifted along with the indices by
    /// the SchuifOp methods; SplitsSegment can append extra nodes.
    /// </summary>
    DhKozijnGridKnooppunten mKnooppunten = new DhKozijnGridKnooppunten();
    DhGe2DElement mVlak;
    /// <summary>
    /// Shape code, read from an optional "Vorm" attribute and 0 when that attribute is absent.
    /// </summary>
    int mVorm;

    /// <summary>
    /// The indices are inclusive, so a cell covering rows 2 and 3 has begin 2, end 3 and Rijen 2.
    /// </summary>
    int      mRijIndexBegin;
    int      mRijIndexEind;
    int      mKolomIndexBegin;
    int      mKolomIndexEind;

    /// <summary>
    /// The single cells this cell was merged from; when empty, the SamengevoegdeVlakken getter
    /// returns a list holding only this cell.
    /// </summary>
    List<FrameGridCell> mSamengevoegdeVlakken = new List<FrameGridCell>();

    /// <summary>
    /// Global outline saved by Verschaal before it replaces the surface; null until then, in which
    /// case OorspronkelijkeBuitenkant computes the current outline.
    /// </summary>
    DhGePolygoon mOrgBuitenkant;
    #endregion

    #region Construction
    /// <summary>
    /// Single-cell constructor: begin and end indices are equal, so KanSplitsen is false.
    /// </summary>
    internal FrameGridCell(int rij, int kolom, DhGe2DElement vlak)
    {
      mRijIndexBegin = rij;
      mRijIndexEind = rij;
      mKolomIndexBegin = kolom;
      mKolomIndexEind = kolom;
      mVlak = vlak;
      BepaalKnooppunten();
    }

    /// <summary>
    /// All state, including the face and the nodes, comes from the XML node.
    /// </summary>
    internal FrameGridCell(XmlNode node)
    {
      XmlRead(node);
    }

    /// <summary>
    /// The x value comes from the grid's begin coordinate of the first column and y from the begin
    /// coordinate of the first row; z is always 0.
    /// </summary>
    public DhGePunt PosBegin()
    {
      var grid = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid;
      var x = grid.KolomBegin(this.KolomBegin);
      var y = grid.RijBegin(this.RijBegin);
      var begin = new DhGePunt(x, y, 0);
      return begin;
    }

    public DhGePunt PosEind()
    {
      var grid = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid;
      var x = grid.KolomEind(this.KolomEind);
      var y = grid.RijEind(this.RijEind);
      var eind = new DhGePunt(x, y, 0);
      return eind;
    }

    /// <summary>
    /// Without a grid, the bounding box of the face's global outline is used; with a grid, the box
    /// is built from the grid coordinates of the first and last rows and columns.
    /// </summary>
    public DhGeBoundingBox Bounds()
    {
      var grid = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid;
      if (grid == null)
      {
        var tv = TekenVlak;
        var oppoB = tv.Oppervlak.GlobaleBuitenkant;
        var globB = (DhGePolylijn)oppoB;
        return globB.BoundingBox;
      }

      var x = grid.KolomBegin(this.KolomBegin);
      var y = grid.RijBegin(this.RijBegin);
      var x1 = grid.KolomEind(this.KolomEind);
      var y1 = grid.RijEind(this.RijEind);
      return new DhGeBoundingBox(x, x1, y, y1, 0, 0);
    }

    internal FrameGridCell(int rijBegin, int kolomBegin, int rijEind, int kolomEind, DhGe2DElement vlak)
    {
      mRijIndexBegin = rijBegin;
      mRijIndexEind = rijEind;
      mKolomIndexBegin = kolomBegin;
      mKolomIndexEind = kolomEind;
      mVlak = vlak;
      BepaalKnooppunten();
    }

    /// <summary>
    /// Builds its own face from the grid polygon spanning the given rows and columns, drawn in the
    /// scheme's grid outline style.
    /// </summary>
    internal FrameGridCell(int rijBegin, int kolomBegin, int rijEind, int kolomEind)
    {
      var sessie = DhKozijnSessieFactory.Huidig();
      var buitenkant = sessie.Kozijn.ActiefSegment.Grid.MaakPolygoon(rijBegin, kolomBegin, rijEind, kolomEind);
      mRijIndexBegin = rijBegin;
      mRijIndexEind = rijEind;
      mKolomIndexBegin = kolomBegin;
      mKolomIndexEind = kolomEind;
      mVlak = DhKozijnGeometrieHelper.MaakVlak(buitenkant, sessie.KleurSchema.TekenStijlGridVlakOmlijning);
      BepaalKnooppunten();
    }

    /// <summary>
    /// Only the indices and nodes change; the face keeps its current geometry.
    /// </summary>
    public void ZetGridVlak(int rijBegin, int kolomBegin, int rijEind, int kolomEind)
    {
      mRijIndexBegin = rijBegin;
      mRijIndexEind = rijEind;
      mKolomIndexBegin = kolomBegin;
      mKolomIndexEind = kolomEind;
      BepaalKnooppunten();
    }

    public void BepaalMaatinfo()
    {
      var lijn = (DhGePolylijn)mVlak.Oppervlak.Buitenkant;
      var bounds = lijn.BoundingBox;
    }

    /// <summary>
    /// Copies indices and nodes and makes copies of the face and saved outline; the merge list and
    /// Vorm are not set, so the copy's SamengevoegdeVlakken holds only the copy itself and Vorm is
    /// 0.
    /// </summary>
    private FrameGridCell(FrameGridCell bron)
    {
      mKnooppunten.AddRange(bron.mKnooppunten);
      mKolomIndexBegin = bron.mKolomIndexBegin;
      mKolomIndexEind = bron.mKolomIndexEind;
      mOrgBuitenkant = (bron.mOrgBuitenkant)?.Copy() as DhGePolygoon;
      mRijIndexBegin = bron.mRijIndexBegin;
      mRijIndexEind = bron.mRijIndexEind;
      mVlak = (bron.mVlak)?.Copy() as DhGe2DElement;
    }

    /// <summary>
    /// True when the cell spans more than one row or column, for example rows 1..1 and columns
    /// 2..3.
    /// </summary>
    internal bool KanSplitsen
    {
      get => KolomBegin != KolomEind || RijBegin != RijEind;
    }

    internal bool KanKolomSplitsen
    {
      get => KolomBegin != KolomEind;
    }

    internal bool KanRijSplitsen
    {
      get => RijBegin != RijEind;
    }
    #endregion

    #region Properties
    internal DhKozijnGridKnooppunten Knooppunten
    {
      get => mKnooppunten;
    }

    public int Vorm { get => mVorm; set => mVorm = value; }

    public int KolomBegin
    {
      get => mKolomIndexBegin;
      set => mKolomIndexBegin = value;
    }

    public int KolomEind
    {
      get => mKolomIndexEind;
      set => mKolomIndexEind = value;
    }

    /// <summary>
    /// Inclusive count, so columns 2..3 give 2.
    /// </summary>
    internal int Kolommen
    {
      get => KolomEind - KolomBegin + 1;
    }

    /// <summary>
    /// Short label of the top-left index, for example row 2 and column 3 give "R2C3".
    /// </summary>
    internal string Locatie
    {
      get => $"R{RijBegin}C{KolomBegin}";
    }

    /// <summary>
    /// Without a fill placement a new default size info is returned, so callers never get null.
    /// </summary>
    public DhKozijnOpMaatMaakInfo MaatInfo
    {
      get
      {
        var vp = GeefVulling();
        var maatInfo = vp == null ? new DhKozijnOpMaatMaakInfo() : vp.MaatInfo;
        return maatInfo;
      }
    }

    internal DhGePunt Oorsprong
    {
      get => ((DhGeBasisVlakPlat)mVlak.Oppervlak.BasisVlak).Oorsprong;
    }

    /// <summary>
    /// Returns the outline saved by Verschaal or, when none is saved, the face's current outline
    /// transformed to global coordinates.
    /// </summary>
    internal DhGePolygoon OorspronkelijkeBuitenkant
    {
      get
      {
        var b = mOrgBuitenkant;
        if (b == null)
          b = TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant);
        return b;
      }
      private set => mOrgBuitenkant = value;
    }

    /// <summary>
    /// Recomputed on every call by transforming the face's local outline to global coordinates.
    /// </summary>
    internal DhGePolygoon Buitenkant
    {
      get => TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant);
    }

    public int RijBegin
    {
      get => mRijIndexBegin;
      set => mRijIndexBegin = value;
    }

    public int RijEind
    {
      get => mRijIndexEind;
      set => mRijIndexEind = value;
    }

    public int Rijen
    {
      get => RijEind - RijBegin + 1;
    }

    /// <summary>
    /// Joins the labels of the constituent cells with "|", for example "R0C0|R0C1"; an unmerged
    /// cell yields only its own label.
    /// </summary>
    public string Indeling
    {
      get
      {
        var indelingsList = SamengevoegdeVlakken.Select(vlak => vlak.Locatie).ToList();
        // ReSharper disable once InvokeAsExtensionMethod
        var indeling = string.Join("|", indelingsList.ToArray());
        return indeling;
      }
    }

    /// <summary>
    /// Based on the index span, not on the contents of the merge list.
    /// </summary>
    public bool IsSamengevoegd => KanSplitsen;

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, a spanning cell is valid only when its merge list
    /// holds Rijen * Kolommen cells; rows 0..1 and column 0 need exactly 2.
    /// </summary>
    public bool IsGeldig
    {
      get => !IsSamengevoegd || (Rijen <= 1 && Kolommen <= 1 || SamengevoegdeVlakken.Count == Rijen * Kolommen);
    }

    public List<FrameGridCell> SamengevoegdeVlakken
    {
      // When the list is empty a fresh one-element list is returned, so adding to that result does
      // not change the stored list.
      get => mSamengevoegdeVlakken.Count > 0 ? mSamengevoegdeVlakken : new List<FrameGridCell>() { this } ;
      set => mSamengevoegdeVlakken = value;
    }

    /// <summary>
    /// The face is cleaned when its outline has more than four segments, and the same face object
    /// is returned; the setter always cleans the new face.
    /// </summary>
    public DhGe2DElement TekenVlak
    {
      get
      {
        var lijn = (DhGePolylijn)mVlak.Oppervlak.Buitenkant;
        if (lijn.Segmenten.Count > 4)
        {
          mVlak.Opschonen();
        }

        return mVlak;
      }
      set
      {
        mVlak = value;
        mVlak.Opschonen();
      }
    }

    #endregion

    #region Methods

    public FrameGridCell Copy()
    {
      var copy = new FrameGridCell(this);
      return copy;
    }

    /// <summary>
    /// A positive length or height marks that direction as changing; the grid returns the resulting
    /// cells and the active segment applies them.
    /// </summary>
    internal void PasVlakAan(double lengte, double hoogte, List<bool> vasteKolommen = null, List<bool> vasteRijen = null)
    {
      var segment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;
      var nieuweGridVlakken = segment.Grid.VeranderMaat(this, lengte > 0, hoogte > 0, lengte, hoogte, vasteKolommen, vasteRijen);
      segment.VerwerkGridAanpassing(nieuweGridVlakken);
    }

    /// <summary>
    /// Returns the constituent cells of a spanning cell, or a list with only this cell.
    /// </summary>
    internal List<FrameGridCell> Splits()
    {
      return IsSamengevoegd ? SamengevoegdeVlakken : new List<FrameGridCell>() { this };
    }

    /// <summary>
    /// Moves both ends of the index ranges and every node by the same row and column offsets.
    /// </summary>
    public void SchuifOp(int rijen, int kolommen)
    {
      mRijIndexBegin += rijen;
      mRijIndexEind += rijen;
      mKolomIndexBegin += kolommen;
      mKolomIndexEind += kolommen;

      foreach (var knp in Knooppunten)
      {
        knp.SchuifOp(rijen, kolommen);
      }
    }

    /// <summary>
    /// Inserts a row at vanafRij: a cell starting at or after it shifts down, while a cell spanning
    /// it grows, so rows 1..3 with vanafRij 2 become 1..4; a cell ending before it, and its nodes,
    /// stay unchanged.
    /// </summary>
    public void SchuifRijOp(int vanafRij)
    {
      if (vanafRij < 0)
        return;
      bool gewijzigd = false;
      if (mRijIndexBegin >= vanafRij)
      {
        mRijIndexBegin++;
        mRijIndexEind++;
        gewijzigd = true;
      }
      else if (mRijIndexEind >= vanafRij)
      {
        mRijIndexEind++;
        gewijzigd = true;
      }
      if (!gewijzigd)
        return;
      foreach (var knp in Knooppunten)
      {
        knp.SchuifRijOp(vanafRij);
      }
    }

    /// <summary>
    /// Same rule as SchuifRijOp, applied to column indices.
    /// </summary>
    public void SchuifKolomOp(int vanafKolom)
    {
      if (vanafKolom < 0)
        return;
      bool gewijzigd = false;
      if (mKolomIndexBegin >= vanafKolom)
      {
        mKolomIndexBegin++;
        mKolomIndexEind++;
        gewijzigd = true;
      }
      else if (mKolomIndexEind >= vanafKolom)
      {
        mKolomIndexEind++;
        gewijzigd = true;
      }
      if (!gewijzigd)
        return;
      foreach (var knp in Knooppunten)
      {
        knp.SchuifKolomOp(vanafKolom);
      }
    }

    /// <summary>
    /// Overload that discards the new segments and lets the grid edge be looked up from the face.
    /// </summary>
    public bool SplitsSegment(DhGeSegment segment)
    {
      List<DhGeSegment> temp = null;
      return SplitsSegment(segment, out temp);
    }

    /// <summary>
    /// Looks first for a fill whose base face is this very face object, then for one with the same
    /// object id; null when there is no view or no match.
    /// </summary>
    public DhKozijnVullingPlaatsing GeefVulling()
    {
      var aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;
      if (aanzicht == null) return null;
      var elm = aanzicht.Vullingen.Find(c => c.Basisvlak == this.TekenVlak);

      if (elm == null)
      {
        elm = aanzicht.Vullingen.Find(c => c.Basisvlak.ObjectId.Id == TekenVlak.ObjectId.Id);
      }

      return elm;
    }

    /// <summary>
    /// Scans the fills in order and returns the first match: a divided fill is returned when one of
    /// its inner placements has this face's object id, otherwise a fill matches by object id, by
    /// face reference or by coupling id.
    /// </summary>
    public DhKozijnVullingPlaatsing GeefVulling_test()
    {
      var aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;
      if (aanzicht == null) return null;
      foreach (var vulling in aanzicht.Vullingen)
      {
        if (vulling.IsVerdeeld)
        {
          var vullingenVanAanzicht = vulling.InnerVullingPlaatsingen;
          var vullingOuder = vulling.VullingOuder;
          var elm = vulling.InnerVullingPlaatsingen.Find(c => c.Basisvlak.ObjectId.Id == TekenVlak.ObjectId.Id);
          if (elm == null) continue;
          return vulling;
        }

        if (vulling.Basisvlak.ObjectId.Id == TekenVlak.ObjectId.Id)
        {
          return vulling;
        }

        if (vulling.Basisvlak == TekenVlak)
        {
          return vulling;
        }
        if (vulling.Basisvlak.KoppelId == TekenVlak.KoppelId)
        {
          return vulling;
        }
      }
      return null;
    }
    #endregion

    /// <summary>
    /// Tries to merge this cell with another; on success nieuw spans the union of both index ranges
    /// and lists all constituent cells of both.
    /// </summary>
    internal bool Samenvoegen(FrameGridCell andere, out FrameGridCell nieuw, DhGeTekenStijl tekenstijl)
    {
      nieuw = null;
      try
      {
        // Both outlines are taken to global coordinates so they can be compared and joined.
        DhGePolygoon polyThis = TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant);
        DhGePolygoon polyAndere = andere.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(andere.TekenVlak.Oppervlak.Buitenkant);
        DhGePolylijn s = polyThis;
        DhGePolygonen snijlijnen = new DhGePolygonen();
        snijlijnen.Add(polyAndere);
        // s refers to polyThis, so the outline of this cell is split where it meets the other
        // outline before the union is formed.
        s.SnijEnSplits(snijlijnen);
        DhGePolygonen samengesmolten = polyThis.GeefVereniging(polyAndere, new DhGePolygonen());
        // A single polygon means the two outlines form one joined area; separate areas give more
        // than one polygon and the merge fails.
        if (samengesmolten.Count == 1)
        {
          DhGePolygoon buitenkant = samengesmolten[0].VerlengdenSamensmelten();
          int rijBegin = RijBegin;
          int rijEind = RijEind;
          int kolomBegin = KolomBegin;
          int kolomEind = KolomEind;
          // The new range covers both cells, for example R1C1 with R1C2 gives rows 1..1 and
          // columns 1..2.
          if (andere.RijBegin < rijBegin)
            rijBegin = andere.RijBegin;
          if (andere.RijEind > rijEind)
            rijEind = andere.RijEind;
          if (andere.KolomBegin < kolomBegin)
            kolomBegin = andere.KolomBegin;
          if (andere.KolomEind > KolomEind)
            kolomEind = andere.KolomEind;
          DhGe2DElement vlak = DhKozijnGeometrieHelper.MaakVlak(buitenkant, tekenstijl);
          nieuw = new FrameGridCell(rijBegin, kolomBegin, rijEind, kolomEind, vlak);
          // Constituent lists are concatenated, so an unmerged cell contributes itself.
          List<FrameGridCell> samenvoeg = new List<FrameGridCell>();
          samenvoeg.AddRange(SamengevoegdeVlakken);
          samenvoeg.AddRange(andere.SamengevoegdeVlakken);
          nieuw.SamengevoegdeVlakken = samenvoeg;
          return true;
        }
        return false;
      }
      catch
      {
        // Any exception during the geometry work ends in false with nieuw left null.
        return false;
      }
    }

    /// <summary>
    /// Trims the face to its intersection with the given outline, keeping only the first resulting
    /// piece, and reports whether the area changed.
    /// </summary>
    internal bool SnijMetBuitenkant(DhGePolygoon buitenkant)
    {
      DhGePolygoon plan = TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant);
      double oppPlan = plan.Oppervlakte();
      ((DhGePolylijn)plan).SnijEnSplits((DhGePolylijn)buitenkant);
      var grenzen = plan.GeefDoorsnede(buitenkant);
      if (grenzen.Count > 0)
      {
        plan = DhKozijnGeometrieHelper.MaakPolygoonStartpuntLinksOnder(grenzen.First());
        // The new face keeps the old object id and coupling id, so GeefVulling can still find the
        // fill, which is then rescaled to the new face.
        var oId = mVlak.ObjectId;
        var koppelId = mVlak.KoppelId;
        mVlak = DhKozijnGeometrieHelper.MaakVlak(plan, DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlGridVlak);

        mVlak.ObjectId = oId;
        mVlak.KoppelId = koppelId;

        var vp = GeefVulling();
        vp?.Verschaal(mVlak);
      }
      // Compares the area before and after exactly; if there is no intersection the face is left
      // untouched and false is returned.
      return oppPlan != plan.Oppervlakte();
    }


    /// <summary>
    /// Cuts the segment at its own defining points and at the ends of existing placements,
    /// returning the pieces that lie on the segment.
    /// </summary>
    public bool SplitsSegment(DhGeSegment segmentVlak, List<DhKozijnProfielKaderPlaatsing> bestaandePlaatsingen, out List<DhGeSegment> nieuwSegmenten, out List<DhGePunt> knipPunten)
    {
      nieuwSegmenten = new List<DhGeSegment>();

      knipPunten = new List<DhGePunt>();

      var grid = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid;

      var profielPunten = new List<DhGePunt>();

      profielPunten.AddRange(segmentVlak.GeefBepalendePunten());

      profielPunten.AddRange(bestaandePlaatsingen.Select(c => c.Segment.BeginPunt));
      profielPunten.AddRange(bestaandePlaatsingen.Select(c => c.Segment.EindPunt));

      foreach (var profielPunt in profielPunten)
      {
        // Points already present by equality are skipped, so each cut point appears once.
        if (knipPunten.Contains(profielPunt)) continue;

        knipPunten.Add(profielPunt);
      }

      
      var segDir = segmentVlak.GeefStartRichting();
      // Points are ordered by their dot product with the segment's start direction; for a
      // horizontal segment with direction (1,0) that is by x.
      knipPunten = knipPunten.OrderBy(c => segDir.InProduct(new DhGeRichting(c))).ToList(); // SORT


      var vorigpunt = knipPunten[0];
      for (int i = 1; i < knipPunten.Count; i++)
      {
        var knipPunt = knipPunten[i];
        var segment = new DhGeLijnSegment(vorigpunt, knipPunt);
        // A piece between two neighbouring points is kept only when its midpoint lies on the
        // original segment.
        if (segmentVlak.PuntOp(segment.GeefTussenPunt()))
        {
           nieuwSegmenten.Add(segment);
        }

        vorigpunt = knipPunt;
      }


      return nieuwSegmenten.Count > 0;
    }

    /// <summary>
    /// Splits the grid edge of this face that matches the segment at the segment's end points, also
    /// splitting the face outline and adding nodes at the cut points.
    /// </summary>
    public bool SplitsSegment(DhGeSegment segment, out List<DhGeSegment> nieuwSegmenten, DhGeSegment gridSegment = null)
    {
      nieuwSegmenten = new List<DhGeSegment>();
      DhGeSegment splitsSegment = segment.Copy() as DhGeSegment;
      List<DhKozijnGridKnooppunt> nieuweKnooppunten = new List<DhKozijnGridKnooppunt>();

      if (gridSegment == null)
      {
        // Without a given grid edge, the matching edge of the face's global outline is used; no
        // match means nothing to split.
        gridSegment = TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(TekenVlak.Oppervlak.Buitenkant).Segmenten.Find(c => c.EqualsKozijnen(segment));
        if (gridSegment == null) return false;
      }
      DhGePolylijn omtrek = new DhGePolylijn(splitsSegment);
      // The local copy is needed because the face outline, which is split below, is stored in
      // local coordinates.
      omtrek = TekenVlak.Oppervlak.BasisVlak.TransformeerNaarLokaal(omtrek);
      DhGeSegment vlakBegin = new DhGeLijnSegment(omtrek.GeefStartPunt(), omtrek.GeefEindPunt());
      var grid = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid;
      var dirGridSegment = gridSegment.GeefStartRichting().Genormaliseerd();
      var dirsplitsSegment = splitsSegment.GeefStartRichting().Genormaliseerd();

      // With normalized directions, a dot product below 0.9 counts as not running the same way, so
      // both copies are reversed to follow the grid edge.
      var teRaaktoDoorGrid = dirGridSegment.InProduct(dirsplitsSegment) < 0.9;
      if (teRaaktoDoorGrid)
      {
        splitsSegment.DraaiOm();
        vlakBegin.DraaiOm();
      }

      var gridVlakBeginPegeljiktMetSplitsSegmentBegin = gridSegment.BeginPunt.Equals(splitsSegment.BeginPunt);
      var gridVlakBeginPegeljiktMetSplitsSegmentEind = gridSegment.BeginPunt.Equals(splitsSegment.EindPunt);

      var skipCheckEqual = false;

      // If the grid edge start equals both ends of the split segment, nothing is split.
      if (gridVlakBeginPegeljiktMetSplitsSegmentBegin & gridVlakBeginPegeljiktMetSplitsSegmentEind)
      {
        return false;
      }

      // Each call yields a piece, or null when that point does not split the grid edge.
      var splitsVoorEind = gridSegment.Splits(splitsSegment.EindPunt);
      var splitsVoorBegin = gridSegment.Splits(splitsSegment.BeginPunt);

      if (splitsVoorBegin == null && splitsVoorEind == null ) return false;

      // When both ends split the edge, the piece from the end point and the grid edge itself are
      // returned, and the outline and nodes get both cut points.
      if (splitsVoorBegin != null && splitsVoorEind != null)
      {
        nieuwSegmenten.Add(splitsVoorEind);
        nieuwSegmenten.Add(gridSegment);

        ((DhGePolylijn)TekenVlak.Oppervlak.Buitenkant).SplitsSegment(vlakBegin.EindPunt);
        ((DhGePolylijn)TekenVlak.Oppervlak.Buitenkant).SplitsSegment(vlakBegin.BeginPunt);
        nieuweKnooppunten.Add(grid.BepaalKnooppunt(splitsSegment.EindPunt));
        nieuweKnooppunten.Add(grid.BepaalKnooppunt(splitsSegment.BeginPunt));
      }
      else if (splitsVoorEind != null)
      {
        nieuwSegmenten.Add(splitsVoorEind);
        ((DhGePolylijn)TekenVlak.Oppervlak.Buitenkant).SplitsSegment(vlakBegin.EindPunt);
        nieuweKnooppunten.Add(grid.BepaalKnooppunt(splitsSegment.EindPunt));
      }
      else if (splitsVoorBegin != null)
      {
        nieuwSegmenten.Add(splitsVoorBegin);
        ((DhGePolylijn)TekenVlak.Oppervlak.Buitenkant).SplitsSegment(vlakBegin.BeginPunt);
        nieuweKnooppunten.Add(grid.BepaalKnooppunt(splitsSegment.BeginPunt));
      }

      // New nodes are added to the existing corner nodes, not replacing them.
      mKnooppunten.AddRange(nieuweKnooppunten);

      return true;
    }

    /// <summary>
    /// Only the origin of the flat base plane changes; the local outline moves with it.
    /// </summary>
    public void Verplaats(DhGePunt oorsprong)
    {
      ((DhGeBasisVlakPlat)TekenVlak.Oppervlak.BasisVlak).Oorsprong = oorsprong;
    }

    public void Verschaal(DhGeBoundingBox grootte)
    {
      // A rectangle of the given size is built from the first point of the current outline.
      DhGePolygoon buitenkant = DhKozijnGeometrieHelper.MaakPolygoon(((DhGePolylijn)TekenVlak.Oppervlak.Buitenkant).PolylijnPunten[0], grootte);
      Verschaal(buitenkant);
    }

    public void Verschaal(DhGePolygoon buitenkant, bool heeftGat = false)
    {
      // The current global outline is saved first, so OorspronkelijkeBuitenkant returns the shape
      // before rescaling.
      OorspronkelijkeBuitenkant = TekenVlak.Oppervlak.GlobaleBuitenkant;
      // With a hole the existing surface keeps its holes and only its outer outline is replaced,
      // after which cached data is cleared; otherwise a new surface is built from the outline
      // alone.
      if (heeftGat)
      {
        TekenVlak.Oppervlak.Buitenkant = buitenkant;
        TekenVlak.ClearCurrency();
      }
      else
      {
        TekenVlak.Oppervlak = new DhGeOppervlak(buitenkant);
      }
    }

    /// <summary>
    /// Writes the four indices, the nodes and the face under "Vlak"; XmlRead reads the same names.
    /// </summary>
    internal void XmlWrite(XmlNode ParentNode)
    {
      var vlakNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(vlakNode, 1);
      DhXml.XmlWriteAttribute(vlakNode, "BeginRij", RijBegin);
      DhXml.XmlWriteAttribute(vlakNode, "EindRij", RijEind);
      DhXml.XmlWriteAttribute(vlakNode, "BeginKolom", KolomBegin);
      DhXml.XmlWriteAttribute(vlakNode, "EindKolom", KolomEind);
      Knooppunten.XmlWrite(vlakNode);
      FrameXml.XmlWrite(vlakNode, TekenVlak, "Vlak");
    }

    internal void XmlRead(XmlNode ParentNode)
    {
      mRijIndexBegin = DhXml.XmlReadInt(ParentNode, "BeginRij", mKlasseNaam);
      mRijIndexEind = DhXml.XmlReadInt(ParentNode, "EindRij", mKlasseNaam);
      mKolomIndexBegin = DhXml.XmlReadInt(ParentNode, "BeginKolom", mKlasseNaam);
      mKolomIndexEind = DhXml.XmlReadInt(ParentNode, "EindKolom", mKlasseNaam);
      mKnooppunten = new DhKozijnGridKnooppunten(ParentNode);
      // The face goes through the TekenVlak setter, so it is cleaned on load.
      TekenVlak = FrameXml.XmlRead2DElement(ParentNode, "Vlak");
      mVorm = ParentNode.Attributes["Vorm"] != null ? DhXml.XmlReadInt(ParentNode, "Vorm", mKlasseNaam) : 0;
    }

    /// <summary>
    /// Nodes lie on grid lines, so the end indices gain one: rows 2..3 and columns 0..1 give nodes
    /// (2,0), (4,0), (4,2) and (2,2) at the matching bounding-box corners.
    /// </summary>
    public void BepaalKnooppunten()
    {
      mKnooppunten.Clear();
      mKnooppunten.Add(RijBegin, KolomBegin, TekenVlak.BoundingBox.LinksOnderVoor);
      mKnooppunten.Add(RijEind + 1, KolomBegin, TekenVlak.BoundingBox.LinksBovenVoor);
      mKnooppunten.Add(RijEind + 1, KolomEind + 1, TekenVlak.BoundingBox.RechtsBovenVoor);
      mKnooppunten.Add(RijBegin, KolomEind + 1, TekenVlak.BoundingBox.RechtsOnderVoor);
    }

    /// <summary>
    /// Static form of the same rebuild for a given cell.
    /// </summary>
    public static void BepaalKnooppunten(FrameGridCell vlak)
    {
      vlak.mKnooppunten.Clear();
      vlak.mKnooppunten.Add(vlak.RijBegin, vlak.KolomBegin, vlak.TekenVlak.BoundingBox.LinksOnderVoor);
      vlak.mKnooppunten.Add(vlak.RijEind + 1, vlak.KolomBegin, vlak.TekenVlak.BoundingBox.LinksBovenVoor);
      vlak.mKnooppunten.Add(vlak.RijEind + 1, vlak.KolomEind + 1, vlak.TekenVlak.BoundingBox.RechtsBovenVoor);
      vlak.mKnooppunten.Add(vlak.RijBegin, vlak.KolomEind + 1, vlak.TekenVlak.BoundingBox.RechtsOnderVoor);
    }

    /// <summary>
    /// Comparison for sorting: by begin row, then by begin column; null sorts before any cell, and
    /// two nulls are equal.
    /// </summary>
    public static int Sorteer(FrameGridCell x, FrameGridCell y)
    {
      if (x != null)
      {
        int xR = x.RijBegin;
        if (y != null)
        {
          int yR = y.RijBegin;
          int xy = x.RijBegin.CompareTo(y.RijBegin);
          if (xy != 0)
            return xy;
        }
      }
      if (x != null)
      {
        int xK = x.KolomBegin;

        if (y != null)
        {
          int yK = y.KolomBegin;
          return x.KolomBegin.CompareTo(y.KolomBegin);
        }
      }
      if (x == null && y == null)
        return 0;

      if (x == null)
        return -1;
      else
        return 1;
    }
  }
}

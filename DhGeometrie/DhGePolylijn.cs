/*
 * Stores a chain of line, arc and elliptical-arc segments as one flat list of defining points,
 * with a parallel list of per-segment point counts (1, 2 or 3) and a list of visibility flags, so
 * neighbouring segments share their joint point. The indexer and the enumerator rebuild segment
 * objects from that storage on demand, and most queries (length, projection, intersections,
 * bounding box) walk those segments in order. Editing mostly works by cutting the chain with
 * Splits, which hands back the tail, and re-appending with Add, which bridges any gap with a
 * straight line. Insert, Vervang, RemoveRange and SplitsSegment are all built that way. Structural
 * edits such as Add, RemoveAt, Splits and Opschonen call ClearCurrency after changing the storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>
  /// Aaneengesloten reeks segmenten. De bepalende punten van alle segmenten staan achter elkaar in
  /// PolylijnPunten (het eindpunt van een segment is het beginpunt van het volgende); per segment
  /// geeft het type het aantal punten na het beginpunt: 1 lijn, 2 boog, 3 ellipsboog.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("0A7C3B1E-6F44-4C1B-9A2E-3D5B8E7F1C21")]
  public class DhGePolylijn : DhGeObject, IDhGeometrie.IDhGePolylijn, IEnumerable<DhGeSegment>
  {
    private const string mKlasseNaam = "DhGeometrie.DhGePolylijn";
    /// <summary>
    /// Each type code equals the number of defining points that follow a segment's start point, so
    /// the codes double as offsets: summing the types of segments 0..i-1 gives the index of segment
    /// i's start in mPunten.
    /// </summary>
    public const int LijnType = 1;
    public const int BoogType = 2;
    public const int EllipsType = 3;

    /// <summary>
    /// Holds sum(mTypes)+1 points when there are segments, because a segment's last point is also
    /// the next segment's first. With zero segments it is empty, or it holds one starting point
    /// after a single AddOrExtend.
    /// </summary>
    private DhGePunten mPunten;
    /// <summary>
    /// One entry per segment, kept the same length as mZichtbaar; Count is its length.
    /// </summary>
    private List<int> mTypes;
    private List<bool> mZichtbaar;

    #region Constructoren
    public DhGePolylijn()
    {
      mPunten = new DhGePunten();
      mTypes = new List<int>();
      mZichtbaar = new List<bool>();
    }
    /// <summary>Kopie; zonder bron (het gat van een kozijn zonder vullingen) een lege polylijn.</summary>
    public DhGePolylijn(DhGePolylijn Object) : base(Object)
    {
      // A null source gives an empty polyline. Otherwise the three lists are new instances, so
      // later edits to this copy's lists do not change the source's lists.
      mPunten = Object == null ? new DhGePunten() : new DhGePunten(Object.mPunten);
      mTypes = new List<int>(Object?.mTypes ?? new List<int>());
      mZichtbaar = new List<bool>(Object?.mZichtbaar ?? new List<bool>());
    }
    public DhGePolylijn(DhGePunt Start, DhGePunt Eind) : this(Start, Eind, true) { }
    public DhGePolylijn(DhGePunt Start, DhGePunt Eind, bool IsZichtbaar) : this()
    {
      AddLijn(Start, Eind, IsZichtbaar);
    }
    public DhGePolylijn(DhGePunten Punten) : this((IEnumerable<DhGePunt>)Punten) { }
    /// <summary>Rechte lijnen door de punten; opeenvolgende gelijke punten worden overgeslagen.</summary>
    public DhGePolylijn(IEnumerable<DhGePunt> Punten) : this()
    {
      // Example: points A, A, B, C give two lines, A-B and B-C. A single point gives zero segments
      // but one stored point.
      foreach (DhGePunt Punt in Punten)
        AddOrExtend(Punt);
    }
    public DhGePolylijn(DhGeSegment Segment) : this()
    {
      Add(Segment);
    }
    /// <summary>Volle cirkel uit twee halve bogen.</summary>
    public DhGePolylijn(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal) : this(MiddelPunt, Straal, Normaal, true) { }
    public DhGePolylijn(DhGePunt MiddelPunt, double Straal, DhGeRichting Normaal, bool IsZichtbaar) : this()
    {
      // X and Y span the plane perpendicular to Normaal. Y is normalised because Normaal need not
      // have unit length, and the cross product takes on that length.
      DhGeRichting X = LoodrechteRichting(Normaal);
      DhGeRichting Y = Normaal.UitProduct(X);
      Y.Normaliseer();
      // P0..P3 lie at distance Straal at 0, 90, 180 and 270 degrees, measured from X toward Y. The
      // first arc is built from P0, P1, P2 and the second from P2, P3, P0, so the chain starts and
      // ends in P0 and IsGesloten holds.
      DhGePunt P0 = MiddelPunt + (DhGePunt)(Straal * X);
      DhGePunt P1 = MiddelPunt + (DhGePunt)(Straal * Y);
      DhGePunt P2 = MiddelPunt - (DhGePunt)(Straal * X);
      DhGePunt P3 = MiddelPunt - (DhGePunt)(Straal * Y);
      Add(new DhGeBoogSegment(P0, P1, P2, IsZichtbaar));
      Add(new DhGeBoogSegment(P2, P3, P0, IsZichtbaar));
    }
    /// <summary>Rechte lijnen door de punten met de gegeven indices.</summary>
    public DhGePolylijn(DhGePunten Punten, List<int> Indices) : this(Indices.Select(i => Punten[i])) { }
    #endregion

    #region Eigenschappen
    public override string TypeNaam { get { return "Polylijn"; } }

    /// <summary>
    /// Counts segments, not points; the point count is the sum of the types plus one.
    /// </summary>
    public int Count { get { return mTypes.Count; } }

    /// <summary>De bepalende punten; wijzigen van een punt wijzigt de polylijn zelf.</summary>
    public DhGePunten PolylijnPunten { get { return mPunten; } }

    /// <summary>Kopie van de segmenten als lijst.</summary>
    public List<DhGeSegment> Segmenten { get { return this.ToList(); } }

    /// <summary>
    /// Builds a new segment object from this segment's slice of mPunten. Example: with types
    /// [1,2,1], segment 1 starts at point 1 and uses points 1, 2 and 3. Any type other than 1 or 2
    /// takes the ellipse branch.
    /// </summary>
    public DhGeSegment this[int Index]
    {
      get
      {
        int Start = StartIndex(Index);
        DhGePunt[] P = new DhGePunt[mTypes[Index] + 1];
        for (int i = 0; i < P.Length; i++) P[i] = mPunten[Start + i];
        bool Z = mZichtbaar[Index];
        switch (mTypes[Index])
        {
          case LijnType: return new DhGeLijnSegment(P[0], P[1], Z);
          case BoogType: return new DhGeBoogSegment(P[0], P[1], P[2], Z);
          default: return new DhGeEllipsSegment(P[0], P[1], P[2], P[3], Z);
        }
      }
      // Setting goes through Vervang. A value whose ends do not meet the neighbouring segments
      // therefore gets straight connecting lines added on the side where it does not meet.
      set { Vervang(Index, Index, new DhGePolylijn(value)); }
    }

    public DhGeBoundingBox BoundingBox
    {
      get
      {
        // Box stays null until the first segment, whose box is taken as is. An empty polyline
        // returns a default box.
        DhGeBoundingBox Box = null;
        foreach (DhGeSegment Segment in this)
        {
          if (Box == null) Box = Segment.BerekenBoundingBox();
          else Box.Verenig(Segment.BerekenBoundingBox());
        }
        return Box ?? new DhGeBoundingBox();
      }
    }
    #endregion

    #region Interne hulpfuncties
    private int StartIndex(int Segment)
    {
      // Index Count is rejected too, so the final end point has no start index of its own;
      // StartIndexNaLaatste gives that one.
      if (Segment < 0 || Segment >= mTypes.Count) throw new ArgumentOutOfRangeException("Segment");
      int Start = 0;
      // Example: types [1,2,1] give StartIndex(2) = 1 + 2 = 3.
      for (int i = 0; i < Segment; i++) Start += mTypes[i];
      return Start;
    }

    private static int TypeVan(DhGeSegment Segment)
    {
      if (Segment is DhGeLijnSegment) return LijnType;
      if (Segment is DhGeBoogSegment) return BoogType;
      if (Segment is DhGeEllipsSegment) return EllipsType;
      // Any other segment class throws here, so only these three kinds can ever be stored.
      throw new DhException("Onbekend segmenttype in polylijn");
    }

    private static DhGeRichting LoodrechteRichting(DhGeRichting Normaal)
    {
      // The helper axis is X unless the normalised normal lies nearly along X (|x| of 0.9 or
      // more), in which case Y is used. This keeps the cross product well away from zero length.
      DhGeRichting Hulp = Math.Abs(Normaal.Genormaliseerd().x) < 0.9 ? DhGeRichting.XAs() : DhGeRichting.YAs();
      DhGeRichting X = Normaal.UitProduct(Hulp);
      X.Normaliseer();
      return X;
    }
    #endregion

    #region Toevoegen en verwijderen
    /// <summary>Voegt een segment toe; sluit het niet aan op het eindpunt, dan komt er een lijn tussen.</summary>
    public int Add(DhGeSegment Segment)
    {
      DhGePunten P = Segment.GeefBepalendePunten();
      // When the new segment does not start at the current end point, AddLijn first adds a visible
      // straight bridge. That bridge starts at the end point, so the nested Add does not bridge
      // again. Example: end (0,0) and a segment starting at (5,0) add line (0,0)-(5,0) and then
      // the segment, so Count grows by 2.
      if (mPunten.Count == 0) mPunten.Add((DhGePunt)P[0].Copy());
      else if (!mPunten.Last.Equals(P[0])) AddLijn(P[0]);
      // Index 0 is skipped because the current end point already stands for it. The remaining
      // points are copied rather than stored as given.
      for (int i = 1; i < P.Count; i++) mPunten.Add((DhGePunt)P[i].Copy());
      mTypes.Add(TypeVan(Segment));
      mZichtbaar.Add(Segment.IsZichtbaar);
      ClearCurrency();
      // Returns the index of the segment just added; a bridge, if one was needed, sits just before
      // it.
      return Count - 1;
    }
    public int Add(DhGePolylijn Polylijn)
    {
      // Each segment may get its own bridge. For an empty argument this returns the index of the
      // existing last segment, or -1 on an empty polyline.
      foreach (DhGeSegment Segment in Polylijn) Add(Segment);
      return Count - 1;
    }
    /// <summary>Rechte lijnen door de punten, aansluitend op het eindpunt.</summary>
    public int Add(DhGePunten Punten)
    {
      foreach (DhGePunt Punt in Punten) AddOrExtend(Punt);
      return Count - 1;
    }
    public int AddLijn(DhGePunt Start, DhGePunt Eind) { return AddLijn(Start, Eind, true); }
    public int AddLijn(DhGePunt Start, DhGePunt Eind, bool IsZichtbaar)
    {
      return Add(new DhGeLijnSegment(Start, Eind, IsZichtbaar));
    }
    public int AddLijn(DhGePunt Eind)
    {
      // With no points there is no end point to start from, so this throws rather than building a
      // line from null.
      if (mPunten.Count == 0) throw new DhException("Polylijn heeft geen eindpunt om vanaf te tekenen");
      return AddLijn(GeefEindPunt(), Eind, true);
    }
    /// <summary>
    /// On an empty polyline GeefEindPunt returns null, and that null is passed on as the start.
    /// </summary>
    public int AddBoog(DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal) { return AddBoog(GeefEindPunt(), Eind, Middel, Normaal); }
    /// <summary>Boog vanaf het eindpunt rond Middel over Hoek (radialen) om Normaal.</summary>
    public int AddBoog(DhGePunt Middel, double Hoek, DhGeRichting Normaal) { return AddBoog(GeefEindPunt(), Middel, Hoek, Normaal); }
    /// <summary>Boog vanaf Start rond Middel over Hoek (radialen) om Normaal.</summary>
    public int AddBoog(DhGePunt Start, DhGePunt Middel, double Hoek, DhGeRichting Normaal)
    {
      // The end point is Start rotated by Hoek about the axis along Normaal through Middel, so it
      // stays at the same distance from Middel as Start.
      DhGeTransformatie Rotatie = new DhGeTransformatie();
      Rotatie.Roteer(Normaal, Hoek, Middel);
      DhGePunt Eind = new DhGePunt(Start);
      Rotatie.Transformeer(Eind);
      return AddBoog(Start, Eind, Middel, Normaal);
    }
    public int AddBoog(DhGePunt Start, DhGePunt Eind, DhGePunt Middel, DhGeRichting Normaal)
    {
      return Add(new DhGeBoogSegment(Start, Eind, Middel, Normaal));
    }
    /// <summary>Het eerste punt begint de lijn, elk volgend punt verlengt hem (gelijke punten tellen niet).</summary>
    public void AddOrExtend(DhGePunt Punt)
    {
      // The very first point only starts the line and creates no segment.
      if (mPunten.Count == 0) mPunten.Add((DhGePunt)Punt.Copy());
      else if (!mPunten.Last.Equals(Punt)) AddLijn(Punt);
    }
    public void AddOrExtend(DhGePunt Begin, DhGePunt Eind)
    {
      AddOrExtend(Begin);
      AddOrExtend(Eind);
    }
    public void AddOrExtend(IEnumerable<DhGePunt> Punten)
    {
      foreach (DhGePunt Punt in Punten) AddOrExtend(Punt);
    }

    public void Insert(int Index, DhGeSegment Segment)
    {
      // Splits returns null when Index is Count or more, so inserting at or past the end just
      // appends. An Index of 0 or less moves the whole line into Staart and clears this one. The
      // two Add calls bridge any gap with straight lines.
      DhGePolylijn Staart = Splits(Index) ?? new DhGePolylijn();
      Add(Segment);
      Add(Staart);
    }
    public void Insert(int Index, DhGePolylijn Polylijn)
    {
      DhGePolylijn Staart = Splits(Index) ?? new DhGePolylijn();
      Add(Polylijn);
      Add(Staart);
    }

    /// <summary>Verwijdert het segment; is het een tussensegment, dan sluiten de buren rechtstreeks aan.</summary>
    public void RemoveAt(int Index)
    {
      // For the last segment, the points after its start are removed and its start becomes the new
      // end point. For any other segment, its start and inner points are removed, so the previous
      // segment now ends at this segment's end. Example: types [1,1,1] with points A,B,C,D and
      // RemoveAt(1) removes B and leaves lines A-C and C-D.
      int Start = StartIndex(Index);
      int Aantal = mTypes[Index];
      if (Index == Count - 1) mPunten.RemoveRange(Start + 1, Aantal);
      else mPunten.RemoveRange(Start, Aantal);
      mTypes.RemoveAt(Index);
      mZichtbaar.RemoveAt(Index);
      // When the last segment goes, the lone remaining point is dropped too, so an empty polyline
      // holds no points.
      if (mTypes.Count == 0) mPunten.Clear();
      ClearCurrency();
    }
    public void Remove(int Index) { RemoveAt(Index); }
    public void RemoveLast() { RemoveAt(Count - 1); }
    public void Clear()
    {
      mPunten.Clear();
      mTypes.Clear();
      mZichtbaar.Clear();
      ClearCurrency();
    }

    /// <summary>
    /// Zet de polylijn uit de punten Begin..Einde van Punten; Types geeft per segment de positie
    /// (vanaf Begin) van zijn beginpunt, gevolgd door de positie van het laatste punt.
    /// </summary>
    public void ZetPuntenEnTypes(DhGePunten Punten, int Begin, int Einde, List<int> Types)
    {
      // Clear runs first, so when an exception is thrown later the polyline keeps the points
      // copied so far and part of the types.
      Clear();
      for (int i = Begin; i <= Einde; i++) mPunten.Add((DhGePunt)Punten[i].Copy());
      for (int i = 1; i < Types.Count; i++)
      {
        // Types holds cumulative positions, and each difference is a segment type. Example: Types
        // [0,1,3,4] give segment types 1, 2, 1 and need Einde − Begin = 4, that is five points.
        // Every segment set this way is visible.
        int Type = Types[i] - Types[i - 1];
        if (Type < LijnType || Type > EllipsType) throw new DhException("Onjuist segmenttype in polylijn");
        mTypes.Add(Type);
        mZichtbaar.Add(true);
      }
      // The sum of the types must be the index of the last copied point; otherwise the stored
      // points would not split exactly into segments.
      if (StartIndexNaLaatste() != mPunten.Count - 1) throw new DhException("Aantal punten past niet bij de segmenttypes");
    }
    private int StartIndexNaLaatste() { return mTypes.Sum(); }

    /// <summary>Per segment 1 (lijn), 2 (boog) of 3 (ellipsboog).</summary>
    public List<int> GeefSegmentTypes() { return new List<int>(mTypes); }
    #endregion

    #region Info geven
    /// <summary>
    /// Returns the stored point object itself, not a copy, and null when there are no points.
    /// </summary>
    public DhGePunt GeefStartPunt() { return mPunten.Count == 0 ? null : mPunten[0]; }
    public DhGePunt GeefEindPunt() { return mPunten.Count == 0 ? null : mPunten.Last; }
    /// <summary>
    /// On an empty polyline this[0] throws ArgumentOutOfRangeException through StartIndex.
    /// </summary>
    public DhGeRichting GeefStartRichting() { return this[0].GeefStartRichting(); }
    public DhGeRichting GeefEindRichting() { return this[Count - 1].GeefEindRichting(); }
    /// <summary>Richting van de lijn in een punt op de lijn (null als het punt er niet op ligt).</summary>
    public DhGeRichting GeefRichting(DhGePunt Punt)
    {
      int Index = PuntOp(Punt);
      return Index < 0 ? null : this[Index].GeefRichting(Punt);
    }
    public DhGeSegment Last { get { return Count == 0 ? null : this[Count - 1]; } }
    /// <summary>
    /// Closed means the first and last stored points compare equal under DhGePunt.Equals.
    /// </summary>
    public bool IsGesloten() { return Count > 0 && GeefStartPunt().Equals(GeefEindPunt()); }
    /// <summary>
    /// True as soon as any segment is an arc or an elliptical arc.
    /// </summary>
    public bool BevatBoogSegmenten() { return mTypes.Any(t => t != LijnType); }

    public double Lengte()
    {
      double L = 0;
      foreach (DhGeSegment Segment in this) L += Segment.Lengte();
      return L;
    }
    /// <summary>Lengte langs de lijn van het startpunt tot het punt (-1 als het punt niet op de lijn ligt).</summary>
    public double Lengte(DhGePunt Punt)
    {
      // Adds the full lengths of the segments before the first segment that contains the point,
      // then the partial length on that segment. Example: segments of length 3 and 4 and a point 1
      // unit into the second give 3 + 1 = 4. A joint point is measured on the earlier segment.
      double L = 0;
      for (int i = 0; i < Count; i++)
      {
        DhGeSegment Segment = this[i];
        if (Segment.PuntOp(Punt)) return L + Segment.Lengte(Punt);
        L += Segment.Lengte();
      }
      return -1;
    }
    /// <summary>Het punt op de gegeven lengte vanaf het startpunt; buiten de lijn geeft begin- of eindpunt.</summary>
    public DhGePunt GeefPunt(double Lengte)
    {
      if (Count == 0) return null;
      double L = 0;
      for (int i = 0; i < Count; i++)
      {
        DhGeSegment Segment = this[i];
        double LS = Segment.Lengte();
        // The last segment takes any remaining length, and the clamp limits it to 0..LS. Example:
        // lengths 3 and 4 and Lengte 5 give the point at 2 on segment 1. Lengte 9 gives segment
        // 1's end, and a negative Lengte gives segment 0's start.
        if (Lengte <= L + LS || i == Count - 1)
          return Segment.GeefPunt(Math.Max(0, Math.Min(LS, Lengte - L)));
        L += LS;
      }
      return null;
    }
    /// <summary>Index van het eerste segment waar het punt op ligt, -1 als het er niet op ligt.</summary>
    public int PuntOp(DhGePunt Punt)
    {
      for (int i = 0; i < Count; i++)
        if (this[i].PuntOp(Punt)) return i;
      return -1;
    }
    /// <summary>Index van het segment dat in het punt begint, -1 als er geen is.</summary>
    public int IsSegmentStartPunt(DhGePunt Punt)
    {
      // Walks the start index of each segment. The end point of an open line never matches, while
      // on a closed line the shared start/end point returns 0.
      int Start = 0;
      for (int i = 0; i < Count; i++)
      {
        if (mPunten[Start].Equals(Punt)) return i;
        Start += mTypes[i];
      }
      return -1;
    }
    /// <summary>Kortste afstand tot de lijn; SegmentIndex wordt het dichtstbijzijnde segment.</summary>
    public double BepaalAfstand(DhGePunt Punt, ref int SegmentIndex)
    {
      // Ties keep the earlier segment. On an empty polyline the result is double.MaxValue and
      // SegmentIndex keeps its old value.
      double Min = double.MaxValue;
      for (int i = 0; i < Count; i++)
      {
        double A = this[i].BepaalAfstand(Punt);
        if (A < Min) { Min = A; SegmentIndex = i; }
      }
      return Min;
    }
    public double BepaalAfstand(DhGePunt Punt)
    {
      int Index = -1;
      return BepaalAfstand(Punt, ref Index);
    }
    /// <summary>Het dichtstbijzijnde punt op de lijn.</summary>
    public DhGePunt Projecteer(DhGePunt Punt)
    {
      DhGePunt Beste = null;
      double Min = double.MaxValue;
      foreach (DhGeSegment Segment in this)
      {
        DhGePunt P = Segment.Projecteer(Punt);
        // When the perpendicular foot is missing or falls outside the segment, the nearer of the
        // segment's two end points is used instead.
        if (P == null || !Segment.PuntOp(P))
          P = Segment.BeginPunt.Afstand2(Punt) < Segment.EindPunt.Afstand2(Punt) ? Segment.BeginPunt : Segment.EindPunt;
        double A = P.Afstand2(Punt);
        if (A < Min) { Min = A; Beste = P; }
      }
      // Returns a new point built from the best one, or null when there are no segments.
      return Beste == null ? null : new DhGePunt(Beste);
    }
    public DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak)
    {
      DhGePolylijn Res = new DhGePolylijn();
      // Res.Add bridges with straight lines wherever neighbouring projected segments no longer
      // meet.
      foreach (DhGeSegment Segment in this) Res.Add(Segment.Projecteer(Vlak));
      return Res;
    }
    public DhGePolylijn Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
    {
      DhGePolylijn Res = new DhGePolylijn();
      foreach (DhGeSegment Segment in this) Res.Add(Segment.Projecteer(Vlak, Richting));
      return Res;
    }
    public bool OverlaptBox(DhGeBoundingBox Box)
    {
      foreach (DhGeSegment Segment in this)
      {
        DhGeBoundingBox B = Segment.BerekenBoundingBox();
        if (B.Overlapt(Box)) return true;
      }
      return false;
    }
    /// <summary>De punten van de lijn, bogen opgedeeld in rechte stukken.</summary>
    public DhGePunten SplitsInLijnen(int MaxAantal, double Precisie)
    {
      DhGePunten Res = new DhGePunten();
      foreach (DhGeSegment Segment in this)
      {
        DhGePunten P = Segment.SplitsInLijnen(MaxAantal, Precisie);
        // From the second segment on, point 0 is skipped because it repeats the previous segment's
        // last point.
        for (int i = Res.Count == 0 ? 0 : 1; i < P.Count; i++) Res.Add((DhGePunt)P[i].Copy());
      }
      return Res;
    }
    /// <summary>Gesorteerde verschillende x- en y-waarden van de punten.</summary>
    public void CreateXYGrid(out List<double> Xs, out List<double> Ys)
    {
      Xs = new List<double>();
      Ys = new List<double>();
      // Arcs are divided with at most 10 pieces and PuntTolerantie as precision. A value within
      // tolerance of one already listed is dropped, so the first value seen stands for the whole
      // group.
      foreach (DhGePunt P in SplitsInLijnen(10, DhGePunt.PuntTolerantie))
      {
        if (!Xs.Any(x => Math.Abs(x - P.x) < DhGePunt.PuntTolerantie)) Xs.Add(P.x);
        if (!Ys.Any(y => Math.Abs(y - P.y) < DhGePunt.PuntTolerantie)) Ys.Add(P.y);
      }
      Xs.Sort();
      Ys.Sort();
    }
    #endregion

    #region Snijden
    public DhGePunten Snij(DhGeSegment Segment)
    {
      DhGePunten Res = new DhGePunten();
      // Each own segment is cut with the argument, and VoegUniekToe merges the results without
      // duplicates.
      foreach (DhGeSegment Eigen in this) VoegUniekToe(Res, Eigen.Snij(Segment));
      return Res;
    }
    public DhGePunten Snij(DhGePolylijn Polylijn)
    {
      DhGePunten Res = new DhGePunten();
      foreach (DhGeSegment Segment in Polylijn) VoegUniekToe(Res, Snij(Segment));
      return Res;
    }
    public DhGePunten Snij(DhGeBasisVlak BasisVlak)
    {
      DhGePunten Res = new DhGePunten();
      foreach (DhGeSegment Eigen in this) VoegUniekToe(Res, Eigen.Snij(BasisVlak));
      return Res;
    }
    public DhGePunten Snij(DhGePolygonen Polygonen)
    {
      DhGePunten Res = new DhGePunten();
      foreach (DhGePolygoon Polygoon in Polygonen) VoegUniekToe(Res, Snij(Polygoon));
      return Res;
    }
    /// <summary>Snijpunten van de segmenten van deze lijn met het oneindig verlengde segment.</summary>
    public DhGePunten SnijOneindig(DhGeSegment Segment)
    {
      DhGePunten Res = new DhGePunten();
      foreach (DhGeSegment Eigen in this)
      {
        // The argument segment is the one extended infinitely. Points that do not lie on this
        // line's own segment are then removed, going backward so RemoveAt does not shift indices
        // still to be visited.
        DhGePunten P = Segment.SnijOneindig(Eigen);
        for (int i = P.Count - 1; i >= 0; i--)
          if (!Eigen.PuntOp(P[i])) P.RemoveAt(i);
        VoegUniekToe(Res, P);
      }
      return Res;
    }
    private static void VoegUniekToe(DhGePunten Res, DhGePunten Punten)
    {
      // Duplicates are judged by DhGePunten.IndexOf; points keep the order in which they were
      // first found.
      foreach (DhGePunt P in Punten)
        if (Res.IndexOf(P) < 0) Res.Add(P);
    }

    /// <summary>Sorteert punten op de lijn op hun lengte vanaf het startpunt.</summary>
    public void SorteerPunten(DhGePunten Punten)
    {
      // Each point is projected onto the line before it is measured, because Lengte(Punt) returns
      // -1 for points that no segment contains.
      List<double> Lengtes = Punten.Select(p => Lengte(Projecteer(p))).ToList();
      Punten.Sort(Lengtes);
    }

    /// <summary>Splitst de segmenten van deze lijn en van de andere lijn in hun snijpunten en in elkaars hoekpunten.</summary>
    public void SnijEnSplits(DhGePolylijn Ander)
    {
      DhGePunten Punten = Snij(Ander);
      // The begin points of both lines are added, so each line is also cut wherever the other has
      // a vertex inside one of its segments.
      VoegUniekToe(Punten, new DhGePunten(this.Concat(Ander).Select(s => s.BeginPunt)));
      // SplitsSegment only acts on points lying strictly inside one of that line's segments, so
      // passing every point to both lines splits each line only where that holds.
      foreach (DhGePunt Punt in Punten) { SplitsSegment(Punt); Ander.SplitsSegment(Punt); }
    }
    public void SnijEnSplits(DhGeBasisVlak BasisVlak)
    {
      foreach (DhGePunt Punt in Snij(BasisVlak)) SplitsSegment(Punt);
    }
    public void SnijEnSplits(DhGePolygonen Anderen)
    {
      foreach (DhGePolygoon Ander in Anderen) SnijEnSplits(Ander);
    }
    /// <summary>Deelt het segment waar het punt binnen ligt in twee.</summary>
    public void SplitsSegment(DhGePunt Punt)
    {
      for (int i = 0; i < Count; i++)
      {
        DhGeSegment Segment = this[i];
        // Points at a segment's own ends are skipped, so no zero-length pieces arise.
        if (Segment.BeginPunt.Equals(Punt) || Segment.EindPunt.Equals(Punt) || !Segment.PuntOp(Punt)) continue;
        DhGeSegment Tweede = Segment.Splits(Punt);
        if (Tweede == null) continue;
        // Segment and Tweede replace segment i through Vervang. The collection initializer calls
        // Add(DhGeSegment). Only the first segment that contains the point is split.
        Vervang(i, i, new DhGePolylijn(Segment) { Tweede });
        return;
      }
    }
    #endregion

    #region Bewerken
    /// <summary>Voegt zo nodig een lijn van het eindpunt naar het startpunt toe.</summary>
    public void Sluit()
    {
      if (Count > 0 && !IsGesloten()) AddLijn(GeefStartPunt());
    }
    public void DraaiOm()
    {
      // Reversing the flat point list also reverses each segment's defining points, and reversing
      // the types keeps the start offsets consistent. Example: types [1,2] with points A,B,C,D
      // become D,C,B,A with types [2,1], an arc D,C,B followed by line B-A.
      mPunten.DraaiVolgordeOm();
      mTypes.Reverse();
      mZichtbaar.Reverse();
      ClearCurrency();
    }
    public void Transformeer(DhGeTransformatie Trans)
    {
      mPunten.Transformeer(Trans);
      ClearCurrency();
    }
    public void ZetZichtbaarheid(int Index, bool MoetZichtbaar) { mZichtbaar[Index] = MoetZichtbaar; }
    public void ZetZichtbaarheid(bool MoetZichtbaar)
    {
      for (int i = 0; i < Count; i++) mZichtbaar[i] = MoetZichtbaar;
    }
    public bool GeefZichtbaarheid(int Index) { return mZichtbaar[Index]; }
    public int GeefAantalOnzichtbareSegmenten() { return mZichtbaar.Count(z => !z); }

    /// <summary>Verplaatst bepalend punt IndexPunt van segment IndexLijn.</summary>
    public void VerlegPunt(int IndexLijn, int IndexPunt, DhGePunt Punt)
    {
      // IndexPunt 0 is the segment's start, which is also the previous segment's end, and
      // IndexPunt equal to the type is its end, shared with the next segment. Moving either shared
      // point changes both segments.
      if (IndexPunt < 0 || IndexPunt > mTypes[IndexLijn]) throw new DhException("Puntindex buiten segment");
      mPunten[StartIndex(IndexLijn) + IndexPunt] = (DhGePunt)Punt.Copy();
      ClearCurrency();
    }

    public void Vervang(int Van, int Tot, DhGeSegment Segment) { Vervang(Van, Tot, new DhGePolylijn(Segment)); }
    /// <summary>Verwijdert de segmenten Van t/m Tot; de delen ervoor en erna worden met een lijn verbonden.</summary>
    public void RemoveRange(int Van, int Tot)
    {
      // With an empty replacement, Add(Staart) joins the end of the kept head to the start of the
      // tail with a straight line.
      Vervang(Van, Tot, new DhGePolylijn());
    }
    /// <summary>Vervangt de segmenten Van t/m Tot door de gegeven polylijn.</summary>
    public void Vervang(int Van, int Tot, DhGePolylijn Polylijn)
    {
      // The tail is cut at Tot+1 first. Cutting at Van first would leave too few segments, so
      // Splits(Tot+1) would return null and the tail would be lost. Segments Van..Tot end up in
      // the discarded result of Splits(Van).
      DhGePolylijn Staart = Splits(Tot + 1) ?? new DhGePolylijn();
      Splits(Van);
      Add(Polylijn);
      Add(Staart);
    }

    /// <summary>
    /// Splitst de lijn in het punt: deze lijn houdt het deel tot het punt, het deel erna wordt
    /// teruggegeven. Null als het punt een eindpunt is of niet op de lijn ligt.
    /// </summary>
    public DhGePolylijn Splits(DhGePunt Punt)
    {
      // An empty polyline also returns null, before any point comparison is made.
      if (Count == 0 || Punt.Equals(GeefStartPunt()) || Punt.Equals(GeefEindPunt())) return null;
      int Index = IsSegmentStartPunt(Punt);
      if (Index < 0)
      {
        Index = PuntOp(Punt);
        if (Index < 0) return null;
        // After this split the point is the start of the second half, at Index+1. Example: a point
        // inside segment 2 makes segment 3 the start of the returned tail.
        SplitsSegment(Punt);
        Index++;
      }
      return Splits(Index);
    }
    /// <summary>Deze lijn houdt de segmenten voor Index, de segmenten vanaf Index worden teruggegeven.</summary>
    public DhGePolylijn Splits(int Index)
    {
      if (Index >= Count) return null;
      DhGePolylijn Res = new DhGePolylijn();
      // With Index 0 or less, every segment moves into the result and this polyline is cleared.
      if (Index <= 0) { Res.Add(this); Clear(); return Res; }
      int Start = StartIndex(Index);
      // The point at Start goes into the result and also stays here as the new end, so both halves
      // end or begin there.
      for (int i = Start; i < mPunten.Count; i++) Res.mPunten.Add((DhGePunt)mPunten[i].Copy());
      Res.mTypes.AddRange(mTypes.Skip(Index));
      Res.mZichtbaar.AddRange(mZichtbaar.Skip(Index));
      // Keeps points 0..Start, dropping everything after the new end point.
      mPunten.RemoveRange(Start + 1, mPunten.Count - Start - 1);
      mTypes.RemoveRange(Index, mTypes.Count - Index);
      mZichtbaar.RemoveRange(Index, mZichtbaar.Count - Index);
      ClearCurrency();
      return Res;
    }

    /// <summary>Houdt het deel tussen de lengtes Van en Tot (gemeten vanaf het startpunt).</summary>
    public void Fragmenteer(double Van, double Tot)
    {
      if (Count == 0) return;
      // Tot is cut first because cutting there leaves lengths measured from the start unchanged,
      // so Van can still be found afterwards. Example: length 10, Van 2 and Tot 7 keep 0..7, then
      // split at 2 and keep the 2..7 part (length 5). If PTot is the end point nothing is cut
      // there.
      DhGePunt PTot = GeefPunt(Tot);
      if (PTot.Equals(GeefStartPunt())) { Clear(); return; }
      Splits(PTot);
      DhGePunt PVan = GeefPunt(Van);
      if (PVan.Equals(GeefEindPunt())) { Clear(); return; }
      DhGePolylijn Deel = Splits(PVan);
      // When PVan is the start point, Splits returns null and the whole remaining head is kept.
      if (Deel != null) { Clear(); Add(Deel); }
    }

    /// <summary>Verlengt het laatste segment met de gegeven lengte.</summary>
    public void Verleng(double Verschil)
    {
      // Throws on an empty polyline through StartIndex. The indexer hands back a segment object,
      // which is extended and then written back through the indexer setter, that is through
      // Vervang.
      DhGeSegment Laatste = this[Count - 1];
      Laatste.Verleng(Verschil);
      this[Count - 1] = Laatste;
    }

    /// <summary>Verwijdert segmenten zonder lengte en voegt in elkaars verlengde liggende lijnen samen.</summary>
    public virtual bool Opschonen()
    {
      // Runs backward so RemoveAt does not shift the segments still to be checked. Removing an
      // interior segment stretches the previous one to that segment's end, as RemoveAt does.
      for (int i = Count - 1; i >= 0 && Count > 0; i--)
        if (this[i].Lengte() < DhGePunt.PuntTolerantie) RemoveAt(i);
      for (int i = Count - 2; i >= 0; i--)
      {
        // Only two consecutive straight lines with the same visibility can be merged.
        if (mTypes[i] != LijnType || mTypes[i + 1] != LijnType || mZichtbaar[i] != mZichtbaar[i + 1]) continue;
        DhGeRichting R1 = this[i].GeefStartRichting(), R2 = this[i + 1].GeefStartRichting();
        // A positive inner product requires the same direction, so a line that doubles back on
        // itself is not merged.
        if (!R1.IsParallel(R2) || R1.InProduct(R2) <= 0) continue;
        // Removing the junction point makes line i run to the end of line i+1. Because the loop
        // runs backward, a merged line can be merged again with segment i-1.
        mPunten.RemoveAt(StartIndex(i + 1));
        mTypes.RemoveAt(i + 1);
        mZichtbaar.RemoveAt(i + 1);
      }
      ClearCurrency();
      // True when segments remain after cleaning.
      return Count > 0;
    }

    /// <summary>Vervangt bogen die bij de gegeven schaal niet van een lijn te onderscheiden zijn door lijnen.</summary>
    public void OpschonenBoogSegmenten(double Schaal)
    {
      for (int i = 0; i < Count; i++)
      {
        if (mTypes[i] == LijnType) continue;
        DhGeSegment Segment = this[i];
        DhGeLijnSegment Koorde = new DhGeLijnSegment(Segment.BeginPunt, Segment.EindPunt, Segment.IsZichtbaar);
        // The distance of the arc's GeefTussenPunt from the infinite chord line is multiplied by
        // the scale, with scales below 1 counted as 1, and compared with PuntTolerantie. The chord
        // keeps the same ends, so the segment count and index i stay valid.
        if (Koorde.BepaalOneindigeAfstand(Segment.GeefTussenPunt()) * Math.Max(Schaal, 1) < DhGePunt.PuntTolerantie)
          this[i] = Koorde;
      }
    }
    public void OpschonenBoogSegmenten() { OpschonenBoogSegmenten(1); }
    #endregion

    #region Afgeleide lijnen
    /// <summary>
    /// Lijn op afstand Afstand naast deze lijn, aan de kant Normaal x richting; de verschoven
    /// segmenten worden in hun snijpunten aan elkaar gezet.
    /// </summary>
    public DhGePolylijn MaakOffset(DhGeRichting Normaal, double Afstand)
    {
      // The same distance is used for every segment.
      return MaakOffset(Normaal, Enumerable.Repeat(Afstand, Count).ToList());
    }
    /// <summary>Offset naar de kant en over de lengte van de gegeven vector.</summary>
    public DhGePolylijn MaakOffset(DhGeRichting Offset)
    {
      return MaakOffset(Offset.Genormaliseerd(), Offset.Lengte());
    }
    public DhGePolylijn MaakOffset(DhGeRichting Normaal, IList<double> Afstanden)
    {
      // More distances than segments is allowed, and the extra ones are ignored.
      if (Afstanden.Count < Count) throw new DhException("Te weinig offsetafstanden voor de polylijn");
      List<DhGeSegment> Stukken = new List<DhGeSegment>();
      for (int i = 0; i < Count; i++) Stukken.Add(this[i].MaakOffset(Normaal, Afstanden[i]));
      bool Gesloten = IsGesloten();
      for (int i = 0; i < Stukken.Count; i++)
      {
        int j = i + 1;
        // An open line stops before the last-to-first joint, while a closed line also joins its
        // last piece back to its first.
        if (j == Stukken.Count) { if (!Gesloten) break; j = 0; }
        DhGeSegment S1 = Stukken[i], S2 = Stukken[j];
        // Pieces that already meet are left as they are.
        if (S1.EindPunt.Equals(S2.BeginPunt)) continue;
        DhGePunten Snij = S1.SnijOneindig(S2);
        // Without an intersection, for instance with parallel pieces, the pieces stay apart and
        // Res.Add later bridges them with a straight line.
        if (Snij.Count == 0) continue;
        // Of several intersections, which can occur with arcs, the one nearest S1's end is used,
        // and both pieces are moved to it.
        DhGePunt Dichtst = Snij.OrderBy(p => p.Afstand2(S1.EindPunt)).First();
        S1.EindPunt = Dichtst;
        S2.BeginPunt = Dichtst;
      }
      DhGePolylijn Res = new DhGePolylijn();
      foreach (DhGeSegment S in Stukken) Res.Add(S);
      return Res;
    }

    public DhGePolylijn Parametriseer(DhGeParameterMotor Motor)
    {
      DhGePolylijn Res = new DhGePolylijn();
      for (int i = 0; i < Count; i++)
      {
        DhGeSegment Segment = this[i];
        if (Segment is DhGeBoogSegment)
        {
          DhGeBoogSegment Boog = (DhGeBoogSegment)Segment;
          DhGePunt NB, NE;
          // Arcs are first offered to RekSegment. When it returns true, only the begin and end
          // points are new, and the original middle point and normal are kept.
          if (Motor.RekSegment(Boog.BeginPunt, Boog.EindPunt, Boog.MiddelPunt, out NB, out NE))
          {
            Res.Add(new DhGeBoogSegment(NB, NE, Boog.MiddelPunt, Boog.Normaal, Boog.IsZichtbaar));
            continue;
          }
        }
        DhGePunten P = Segment.GeefBepalendePunten();
        // Otherwise every defining point is stretched on its own, through the buffer when
        // buffering is active.
        DhGePunten NP = new DhGePunten(P.Select(p => RekPunt(Motor, p)));
        // VoegToeMetType keeps the original type and visibility and reuses the previous end point
        // when the first stretched point equals it.
        Res.VoegToeMetType(NP, mTypes[i], mZichtbaar[i]);
      }
      if (Motor.AfrondenBezig())
      {
        // This pass runs backward so the arcs inserted by Vervang do not shift pairs that are
        // still to be checked.
        for (int i = Res.Count - 2; i >= 0; i--)
        {
          DhGeLijnSegment S1 = Res[i] as DhGeLijnSegment, S2 = Res[i + 1] as DhGeLijnSegment;
          // A pair qualifies only when both segments are straight lines and the re-stretched joint
          // point has a rounding registered in the motor.
          if (S1 == null || S2 == null || Motor.IndexOfAfronding(Motor.RekPunt(S1.EindPunt)) == null) continue;
          DhGeBoogSegment Boog = Motor.RondAf(S1, S2);
          // The pair i, i+1 is replaced by S1, the rounding arc and S2, in that order.
          if (Boog != null) Res.Vervang(i, i + 1, new DhGePolylijn(S1) { Boog, S2 });
        }
      }
      if (Motor.PolylijnenOpschonen) Res.Opschonen();
      return Res;
    }
    private static DhGePunt RekPunt(DhGeParameterMotor Motor, DhGePunt Punt)
    {
      // While buffering, each original point is stretched only once; later requests for the same
      // point get a new point copied from the cached result, so shared points come out identical.
      if (!Motor.BufferenBezig()) return Motor.RekPunt(Punt);
      DhGePunt Gebufferd = Motor.IndexOfBuffer(Punt);
      if (Gebufferd != null) return new DhGePunt(Gebufferd);
      DhGePunt Nieuw = Motor.RekPunt(Punt);
      Motor.AddBuffer(Punt, Nieuw);
      return Nieuw;
    }
    public DhGePolylijn Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGePolylijn Res = new DhGePolylijn();
      for (int i = 0; i < Count; i++)
      {
        DhGePunten P = this[i].GeefBepalendePunten();
        // Every segment is stretched point by point, with no buffering, arc handling, rounding or
        // cleanup.
        Res.VoegToeMetType(new DhGePunten(P.Select(p => Motor.RekPunt(p))), mTypes[i], mZichtbaar[i]);
      }
      return Res;
    }
    private void VoegToeMetType(DhGePunten Punten, int Type, bool Zichtbaar)
    {
      // The first point equals the current end and is reused, or else a straight bridge is added;
      // on an empty polyline it starts the line. The remaining points are appended as given,
      // without copying.
      AddOrExtend(Punten[0]);
      for (int i = 1; i < Punten.Count; i++) mPunten.Add(Punten[i]);
      mTypes.Add(Type);
      mZichtbaar.Add(Zichtbaar);
    }

    /// <summary>Houdt de delen aan de negatieve kant van de normaal van het vlak (en in het vlak).</summary>
    public DhGePolylijnen KapAf(DhGeBasisVlakPlat Vlak)
    {
      // Works on a copy so this polyline stays unchanged. Each piece is classified by its point at
      // half its length, after the copy has been split where it crosses the plane.
      DhGePolylijn Kopie = new DhGePolylijn(this);
      foreach (DhGePunt P in Snij(Vlak)) Kopie.SplitsSegment(P);
      return Kopie.HoudDelen(Segment => Vlak.PuntInNormaalRichting(Segment.GeefPunt(0.5 * Segment.Lengte())) <= 0, IsGesloten());
    }
    /// <summary>De delen van de lijn die op het (platte) oppervlak liggen.</summary>
    public DhGePolylijnen GeefDoorsnede(DhGeOppervlak Oppervlak)
    {
      return DeelOpMet(Oppervlak, true);
    }
    /// <summary>De delen van de lijn die niet op het oppervlak liggen.</summary>
    public DhGePolylijnen GeefVerschil(DhGeOppervlak Oppervlak)
    {
      return DeelOpMet(Oppervlak, false);
    }
    private DhGePolylijnen DeelOpMet(DhGeOppervlak Oppervlak, bool Erop)
    {
      // The outer boundary and the holes are transformed from the surface's BasisVlak to global
      // coordinates before the line is intersected with them.
      DhGePolygonen Randen = new DhGePolygonen { Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant) };
      foreach (DhGePolygoon Gat in Oppervlak.Gaten) Randen.Add(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Gat));
      // With Erop true, pieces whose midpoint lies on the surface are kept; with false, the others
      // are kept.
      return DeelOp(Randen, P => Oppervlak.PuntOp(P) == Erop);
    }
    /// <summary>De delen van de lijn binnen of op de polygoon (in dezelfde ruimte).</summary>
    public DhGePolylijnen GeefDoorsnede(DhGePolygoon Polygoon)
    {
      return DeelOp(new DhGePolygonen { Polygoon }, P => Polygoon.PuntOp(P) >= 0 || Polygoon.PuntIn(P));
    }
    /// <summary>De delen van de lijn buiten de polygoon (de rand telt niet als binnen).</summary>
    public DhGePolylijnen GeefVerschil(DhGePolygoon Polygoon)
    {
      // A midpoint for which PuntOp returns a non-negative value is kept here as well as in
      // GeefDoorsnede, so such pieces appear in both results.
      return DeelOp(new DhGePolygonen { Polygoon }, P => Polygoon.PuntOp(P) >= 0 || !Polygoon.PuntIn(P));
    }
    private DhGePolylijnen DeelOp(DhGePolygonen Randen, Func<DhGePunt, bool> Houden)
    {
      DhGePolylijn Kopie = new DhGePolylijn(this);
      foreach (DhGePunt P in Kopie.Snij(Randen)) Kopie.SplitsSegment(P);
      // Same pattern as KapAf: split the copy at all crossings, then decide per piece by its
      // midpoint.
      return Kopie.HoudDelen(Segment => Houden(Segment.GeefPunt(0.5 * Segment.Lengte())), IsGesloten());
    }
    private DhGePolylijnen HoudDelen(Func<DhGeSegment, bool> Houden, bool Gesloten)
    {
      DhGePolylijnen Res = new DhGePolylijnen();
      DhGePolylijn Huidig = null;
      // Remembered so a closed line can reconnect the run that crosses its start point.
      bool EersteGehouden = Count > 0 && Houden(this[0]);
      for (int i = 0; i < Count; i++)
      {
        DhGeSegment Segment = this[i];
        // Consecutive kept segments go into the same polyline, and a rejected segment ends that
        // run.
        if (Houden(Segment))
        {
          if (Huidig == null) { Huidig = new DhGePolylijn(); Res.Add(Huidig); }
          Huidig.Add(Segment);
        }
        else Huidig = null;
      }
      // On a closed line where the last and first segments are both kept, the first run is
      // appended to the last one. Example: keep flags [T,F,T,T] give runs {0} and {2,3}, which
      // merge into one run 2, 3, 0.
      if (Gesloten && Res.Count > 1 && Huidig != null && EersteGehouden)
      {
        Huidig.Add(Res[0]);
        Res.RemoveAt(0);
      }
      return Res;
    }

    /// <summary>De aaneengesloten zichtbare delen als aparte polylijnen.</summary>
    public DhGePolylijnen SplitsOpZichtbaarheid()
    {
      // Gesloten is passed as false, so runs are never joined across the start point.
      return HoudDelen(s => s.IsZichtbaar, false);
    }

    /// <summary>Extrusie van elk segment langs het pad.</summary>
    public DhGeOppervlakken MaakExtrusie(DhGeLijnSegment Pad)
    {
      DhGeOppervlakken Res = new DhGeOppervlakken();
      // One X direction, the line's start direction, is shared by every segment; an empty polyline
      // falls back to the X axis.
      DhGeRichting XRichting = Count > 0 ? GeefStartRichting() : DhGeRichting.XAs();
      foreach (DhGeSegment Segment in this) Res.Add(Segment.MaakExtrusie(Pad, XRichting));
      return Res;
    }
    #endregion

    #region DhGeObject
    public override object Copy() { return new DhGePolylijn(this); }

    public override bool Equals(object P)
    {
      DhGePolylijn Ander = P as DhGePolylijn;
      // Visibility is not compared here; only the segment types and the points count.
      return Ander != null && mTypes.SequenceEqual(Ander.mTypes) && mPunten.Equals(Ander.mPunten);
    }
    public override int GetHashCode() { return base.GetHashCode(); }

    public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      DhGePolylijn Ander = GeometrieObject as DhGePolylijn;
      if (Ander == null)
        return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      // A mismatch stops the comparison only when DoVerschilGevondenFunctie returns false;
      // otherwise the next aspect is checked, and finally the base data.
      if (!mTypes.SequenceEqual(Ander.mTypes) && !DoVerschilGevondenFunctie(new DhResultaat("Segmenttypes", this), Verschillen))
        return false;
      if (!mZichtbaar.SequenceEqual(Ander.mZichtbaar) && !DoVerschilGevondenFunctie(new DhResultaat("Zichtbaarheid", this), Verschillen))
        return false;
      if (!mPunten.GeometrieEquals(Ander.mPunten, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Punten", this), Verschillen))
        return false;
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Layout: version 1, the points, the segment count, then per segment its type as a byte and
      // its visibility as a bool. Read expects exactly this order.
      Bestand.Write(1);
      mPunten.Write(Bestand);
      Bestand.Write(mTypes.Count);
      for (int i = 0; i < mTypes.Count; i++)
      {
        Bestand.Write((byte)mTypes[i]);
        Bestand.Write(mZichtbaar[i]);
      }
    }
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();
      if (Versie != 1) throw new DhException("Versienummer bij lezen van DhGePolylijn onjuist");
      mPunten.Read(Bestand);
      int n = Bestand.ReadInt32();
      mTypes.Clear();
      mZichtbaar.Clear();
      for (int i = 0; i < n; i++)
      {
        // The type byte is widened to int; the version check above rejects any version other than
        // 1.
        mTypes.Add(Bestand.ReadByte());
        mZichtbaar.Add(Bestand.ReadBoolean());
      }
    }
    /// <summary>Compact: aantal punten, de punten, aantal segmenten en per segment type en zichtbaarheid.</summary>
    public void WriteCompact(BinaryWriter Bestand)
    {
      // There is no version number, so ReadCompact must read exactly this layout.
      Bestand.Write(mPunten.Count);
      foreach (DhGePunt P in mPunten) P.WriteCompact(Bestand);
      Bestand.Write(mTypes.Count);
      // The type sits in the low 7 bits, and bit 0x80 marks an invisible segment. Example: an
      // invisible arc is written as 2 | 0x80 = 0x82.
      for (int i = 0; i < mTypes.Count; i++) Bestand.Write((byte)(mTypes[i] | (mZichtbaar[i] ? 0 : 0x80)));
    }
    public void ReadCompact(BinaryReader Bestand)
    {
      Clear();
      int n = Bestand.ReadInt32();
      for (int i = 0; i < n; i++)
      {
        DhGePunt P = new DhGePunt();
        P.ReadCompact(Bestand);
        mPunten.Add(P);
      }
      n = Bestand.ReadInt32();
      for (int i = 0; i < n; i++)
      {
        byte b = Bestand.ReadByte();
        // Reverses the packing: 0x82 gives type 2 with visibility false.
        mTypes.Add(b & 0x7F);
        mZichtbaar.Add((b & 0x80) == 0);
      }
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      // Example: types [1,2,1] with visibility [true,true,false] are written as "1,2,1" and
      // "1,1,0".
      DhXml.XmlWriteAttribute(Element, "Types", string.Join(",", mTypes));
      DhXml.XmlWriteAttribute(Element, "Zichtbaar", string.Join(",", mZichtbaar.Select(z => z ? 1 : 0)));
      mPunten.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
      {
        string Types = DhXml.XmlReadString(Element, "Types", mKlasseNaam);
        string Zichtbaar = DhXml.XmlReadString(Element, "Zichtbaar", mKlasseNaam);
        // An empty attribute gives an empty list, since splitting an empty string would give one
        // empty entry that int.Parse cannot read.
        mTypes = Types.Length == 0 ? new List<int>() : Types.Split(',').Select(int.Parse).ToList();
        mZichtbaar = Zichtbaar.Length == 0 ? new List<bool>() : Zichtbaar.Split(',').Select(z => z == "1").ToList();
        // The points are read from the first child element, which is where mPunten.XmlWrite placed
        // them.
        mPunten.XmlRead(Element.FirstChild);
      }
    }

    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGePolylijn");
      Console.Write("Segmenttypes: ");
      Console.WriteLine(string.Join(",", mTypes));
      mPunten.Dump();
      base.Dump();
    }

    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder s = new StringBuilder();
        // A header line with segment count and total length, followed by one line per stored
        // point.
        s.Append(Count).Append(" segmenten, lengte ").Append(Lengte());
        foreach (DhGePunt P in mPunten) s.AppendLine().Append(P.BoomViewerInfo);
        return s.ToString();
      }
    }
    #endregion

    public IEnumerator<DhGeSegment> GetEnumerator()
    {
      // Count is re-read on every step, and each segment is built anew by the indexer, so changes
      // made during enumeration affect what is yielded next.
      for (int i = 0; i < Count; i++) yield return this[i];
    }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }
}

/*
 * Answers size questions about the rooms of a building model's dwelling function: whether rooms of
 * a type, or a named sitting or dining mat, hold a rectangle of a given width and length, and how
 * narrow a room is. The constructor gathers the rooms once, and every query then filters that list
 * by room type. A room's ground surfaces come from its 3D location. A rectangular outline is
 * checked by its first two sides. Any other outline is cut into a grid at its distinct integer x
 * and y coordinates, and the grid is searched for inside rectangles or for row and column totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using Common.Logging;

namespace Regelgeving.Labels {
  #region Ruimtemaat-analyse helperklasse

  public class RuimtemaatAnalyse {
    private static ILog m_Logger = LogManager.GetLogger<VerdiepingAnalyse>();
    private DhInstantiesModel mModel;
    private VerdiepingAnalyse mVerdiepingAnalyse;
    private DhInstantie mWoonfunctie;
    /// <summary>
    /// Filled once by the constructor. It is empty when no dwelling function exists, so every query
    /// then finds no rooms.
    /// </summary>
    private List<DhInstantie> mRuimtes;

    public RuimtemaatAnalyse(DhInstantiesModel model) {
      mModel = model;
      mWoonfunctie = AnalyseCommon.GeefWoonFunctie(model);
      mVerdiepingAnalyse = new VerdiepingAnalyse(model);

      // With no dwelling function the room list stays empty, and later queries find no rooms.
      if (mWoonfunctie == null) {
        m_Logger.Error("Probleem bij ruimtemaat-analyse: geen woonfunctie gevonden");
        mRuimtes = new List<DhInstantie>();
        return;
      }

      // Only the rooms of the direct sub-groups of the dwelling function are collected, flattened
      // into one list and resolved to instances.
      mRuimtes = model.GeefRuimtegroepSubRuimtegroepen(mWoonfunctie.ObjectId)// De woonfunctie
                      .Cast<Guid>()
                      .SelectMany((ruimteGroepId) => model.GeefRuimtegroepRuimtes(ruimteGroepId)
                                                          .Cast<Guid>())
                      .Select(model.GeefInstantie)
                      .ToList();
    }
    #region Minimale grootte

    /// <summary>
    /// True when at least one room of the type, also passing the floor analysis's IsGelijkvloers
    /// check with Hal, has a ground surface that fits the rectangle. A null length only demands the
    /// width.
    /// </summary>
    public bool IsMinimaal(RuimteType ruimteType, double breedte, double? lengte = null) {
      return mRuimtes.Where((ruimte) => AnalyseCommon.IsRuimteType(ruimteType, ruimte) &&
                                   mVerdiepingAnalyse.IsGelijkvloers(ruimte, RuimteType.Hal))
                     .ToList()
                     .Any((ruimte) => IsMinimaal(ruimte, breedte, lengte));
    }

    #endregion Minimale grootte
    #region Mat

    /// <summary>
    /// Kijkt of er een rechthoek van minimaal de opgegeven breedte en lengte in zit.
    /// Als het om L of U-vormige openen gaat dan geldt dat alleen voor de twee "grote" rechthoeken in de vorm.
    /// </summary>
    public bool IsZitmatMinimaal(double breedte, double lengte) {
      return IsMatMinimaal("zitmat", breedte, lengte, false);
    }

    /// <summary>
    /// Kijkt of er een rechthoek van minimaal de opgegeven breedte en lengte in zit.
    /// Als het om L of U-vormige openen gaat dan geldt dat alleen voor de twee "grote" rechthoeken in de vorm.
    /// </summary>
    public bool IsEetmatMinimaal(double breedte, double lengte) {
      return IsMatMinimaal("eetmat", breedte, lengte, true);
    }

    /// <summary>
    /// Searches the living rooms, plus the first kitchen only when asked. In each room the first
    /// sub-instance whose "naam" item equals the mat name is the mat, and its ground surfaces are
    /// tested.
    /// </summary>
    private bool IsMatMinimaal(string matNaam, double breedte, double lengte, bool kijkOokInKeuken) {
      List <DhInstantie> ruimtes = new List<DhInstantie>();
      ruimtes.AddRange(mRuimtes.Where((ruimte) => AnalyseCommon.IsRuimteType(RuimteType.Woonkamer, ruimte)));
      if (kijkOokInKeuken) {
        var keuken = mRuimtes.FirstOrDefault((ruimte) => AnalyseCommon.IsRuimteType(RuimteType.Keuken, ruimte));
        if (keuken != null) {
          ruimtes.Add(keuken);
        }
      }

      // The "is var" pattern always matches, even when no mat is found, so the null check that
      // follows decides.
      return ruimtes.Any(ruimte => mModel.GeefInstantieSubInstanties(ruimte.ObjectId, DhDbKlasseEnum.DhInstantie)
                                                              .Cast<Guid>()
                                                              .Select(mModel.GeefInstantie)
                                                              .FirstOrDefault(instantie => (instantie.Items["naam"]?.Waarde as string) == matNaam) is var mat && 
                                    mat != null &&
                                    IsMinimaal(mat, breedte, lengte));
    }
    #endregion Mat
    #region Minimale breedtes

    /// <summary>
    /// Bereken de minimale breedte van alle ruimtes van het opgegeven type in het model.
    /// </summary>
    public Double MinimaleBreedte(RuimteType ruimteType) {
      // Each room yields the smallest width over its ground surfaces. The largest of these
      // per-room values is returned, and 0.0 when no room of the type exists.
      List<double> breedtes = mRuimtes.Where((ruimte) => AnalyseCommon.IsRuimteType(ruimteType, ruimte))
                                      .ToList()
                                      .Select(MinimaleBreedte)
                                      .ToList();

      return breedtes.Any() ? breedtes.Max() : 0.0;
    }
    /// <summary>
    /// Bereken de minimale breedte in een ruimte
    /// </summary>
    public double MinimaleBreedte(DhInstantie ruimte) {
      var grondvlakken = AnalyseCommon.GeefGrondvlakken(mModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement);
      // A room without ground surfaces counts as width 0.0.
      return grondvlakken.Any() ? grondvlakken.Min(grondvlak => MinimaleBreedte(grondvlak)) : 0.0;
    }
    #endregion Minimale breedtes
    #region Ruimtemaat-analyse voorziening

    private bool IsMinimaal(DhInstantie ruimte, double breedte, double? lengte) {
      var grondvlakken = AnalyseCommon.GeefGrondvlakken(mModel.GeefInstantieLokatie(ruimte.ObjectId) 
                                                        as DhGe3DElement);
      return grondvlakken.Any(grondvlak => IsMinimaal(grondvlak, breedte, lengte));
    }


    private static Double MinimaleBreedte(DhGeOppervlak oppervlak) {
      var polygoon = oppervlak.Buitenkant;
      if (AnalyseCommon.IsRechthoek(polygoon)) {
        // For a rectangle the shortest side is the width.
        return polygoon.Segmenten.Min((segment) => segment.Lengte());
      }
      else {
        IsOrthogonaal(polygoon);
        return MinimaleBreedteOrthogonalePolygoon(polygoon);
      }
    }

    /// <summary>
    /// The result is an int because the grid coordinates are truncated to integers. For an L shape
    /// with x and y coordinates 0, 2 and 4, and every cell inside except the top-right one, the
    /// rows sum to 4 and 2 and the columns to 4 and 2, so the result is 2.
    /// </summary>
    private static int MinimaleBreedteOrthogonalePolygoon(DhGePolygoon polygoon) {
      var grid = MaakGrid(polygoon);
      // For each grid row, the widths of its inside cells are added up. Since the grouping keeps
      // only inside cells, it forms one group per row, and rows with no inside cell add nothing.
      var hzMinimum = Enumerable.Range(0, grid.Cellen.GetLength(1))
                                .SelectMany((row) => Enumerable.Range(0, grid.Cellen.GetLength(0))
                                               .Select((column) => (column: column,
                                                                    cel: (breedte: grid.XCoordinaten[column + 1] - 
                                                                                   grid.XCoordinaten[column], 
                                                                          inPolygoon: grid.Cellen[column, row])))
                                               .Where((a) => a.cel.inPolygoon)
                                               .Select((a) => a.cel)
                                               .GroupBy(g => g.inPolygoon, g => g)
                                               .Where((g) => g.Key)
                                               .Select((g) => g.Sum((cel) => cel.breedte)))
                                .ToList();
      // The same totals are taken per column, using cell heights.
      var vtMinimum = Enumerable.Range(0, grid.Cellen.GetLength(0))
                                .SelectMany((column) => Enumerable.Range(0, grid.Cellen.GetLength(1))
                                               .Select((row) => (row: row,
                                                                 cel: (breedte: grid.YCoordinaten[row + 1] -
                                                                                grid.YCoordinaten[row],
                                                                       inPolygoon: grid.Cellen[column, row])))
                                               .Where((a) => a.cel.inPolygoon)
                                               .Select((a) => a.cel)
                                               .GroupBy(g => g.inPolygoon, g => g)
                                               .Where((g) => g.Key)
                                               .Select((g) => g.Sum((cel) => cel.breedte)))
                                .ToList();

      // Enumerable.Min throws on an empty sequence, so a grid without inside cells raises an
      // exception here.
      return Enumerable.Min(hzMinimum.Concat(vtMinimum));
    }

    /// <summary>
    /// Outlines with holes are refused with a DhException before any size test runs.
    /// </summary>
    public static bool IsMinimaal(DhGeOppervlak oppervlak, double breedte, double? lengte = null) {
      if (oppervlak.Gaten.Any()) {
        throw new DhException("Oppervlakken met gaten worden nog niet ondersteund in de ruimtemaat-analyse");
      }

      var polygoon = oppervlak.Buitenkant;
      if (AnalyseCommon.IsRechthoek(polygoon)) {
        return IsRechthoekMinimaal(polygoon, breedte, lengte);
      }
      else {
        IsOrthogonaal(polygoon);
        return IsOrthogonalePolygoonMinimaal(polygoon, breedte, lengte);
      }
    }

    private static bool IsOrthogonalePolygoonMinimaal(DhGePolygoon polygoon, double breedte, double? lengte) {
      // Bepaal de x-coordinaten van alle punten van het polygoon
      var grid = MaakGrid(polygoon);
      // We hebben het raster. Nu per cel uitzoeken of deze in het polygoon ligt en deze aannemen/negeren.
      return PastRechthoek(grid, breedte, lengte);
    }

    /// <summary>
    /// The cells lie between neighbouring distinct coordinates, indexed as [column, row]. A cell
    /// counts as inside only when two points at its horizontal middle, a quarter and three quarters
    /// up its height, both lie in the polygon. The middle x uses integer division, so columns
    /// between 0 and 3 are sampled at x 1.
    /// </summary>
    private static Grid MaakGrid(DhGePolygoon polygoon) {
      var xCoordinaten = polygoon.PolylijnPunten
                                 .Select((punt) => (int)punt.x)
                                 .Distinct()
                                 .OrderBy((x) => x)
                                 .ToList();
      var yCoordinaten = polygoon.PolylijnPunten
                                 .Select((punt) => (int)punt.y)
                                 .Distinct()
                                 .OrderBy((y) => y)
                                 .ToList();
      var cellen = new bool[xCoordinaten.Count - 1, yCoordinaten.Count - 1];

      for (int i = 0; i < xCoordinaten.Count - 1; i++) {
        for (int j = 0; j < yCoordinaten.Count - 1; j++) {
          cellen[i, j] = polygoon.PuntIn(new DhGePunt((xCoordinaten[i] + xCoordinaten[i + 1]) / 2,
                                                      yCoordinaten[j] / 4.0 + yCoordinaten[j + 1] * 3 / 4.0, 0),
                                         false) &&
                         polygoon.PuntIn(new DhGePunt((xCoordinaten[i] + xCoordinaten[i + 1]) / 2,
                                                      yCoordinaten[j] * 3 / 4.0 + yCoordinaten[j + 1] / 4.0, 0),
                                         false);
        }
      }
      return new Grid(xCoordinaten,
                      yCoordinaten,
                      cellen);
    }

    /// <summary>
    /// Kijkt of de polygoon rechthoeken bevat met gegeven breedte en lengte.
    /// </summary>
    private static bool PastRechthoek(Grid grid,
                                      double breedte,
                                      double? lengte) {
      // Each inside cell is tried as the lower-left start of a rectangle, which can grow only
      // right and up. Rectangles that reach further left or down are found from other start cells.
      for (int x = 0; x < grid.XCoordinaten.Count - 1; x++) {
        for (int y = 0; y < grid.YCoordinaten.Count - 1; y++) {
          if (grid.Cellen[x, y]) {
            // We hebben een beginpunt in het grid. Kijk nu of beginpunt + vergroting de breedte
            // en lengte heeft.
            if (GeefMogelijkeVergrotingen(new Rectangle(x, y, x, y), grid.Cellen).Any((rechthoek) => {
              // Width and height are measured from the grid coordinates, so a rectangle covering
              // columns 0 to 1 over coordinates 0, 2 and 5 is 5 wide.
              var vergrotingBreedte = grid.XCoordinaten[rechthoek.Right + 1] - grid.XCoordinaten[rechthoek.Left];
              var vergrotingLengte = grid.YCoordinaten[rechthoek.Top + 1] - grid.YCoordinaten[rechthoek.Bottom];
              // As in the rectangle test, a rectangle of the required size fits within the point
              // tolerance. A rotated fit also
              // counts. A null length is read as 0, so any positive extent passes.
              return vergrotingBreedte >= breedte - DhGePunt.PuntTolerantie &&
                     vergrotingLengte >= lengte.GetValueOrDefault() - DhGePunt.PuntTolerantie ||
                     vergrotingLengte >= breedte - DhGePunt.PuntTolerantie &&
                     vergrotingBreedte >= lengte.GetValueOrDefault() - DhGePunt.PuntTolerantie;
            })) {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Adds one column to the right or one row on top only when every cell of that new strip is
    /// inside, and recurses on each such growth. Only rectangles that cannot grow further are
    /// returned, and the same one may come back several times through different growth orders.
    /// </summary>
    private static List<Rectangle> GeefMogelijkeVergrotingen(Rectangle rect, bool[,] grid) {
      List<Rectangle> vergrotingen = new List<Rectangle>();
      if (rect.Right + 1 < grid.GetLength(0) &&
          Enumerable.Range(rect.Bottom, rect.Top - rect.Bottom + 1)
                    .All(i => grid[rect.Right + 1, i])) {
        vergrotingen.Add(new Rectangle(rect.Left, rect.Bottom, rect.Right + 1, rect.Top));
      }
      if (rect.Top + 1 < grid.GetLength(1) &&
          Enumerable.Range(rect.Left, rect.Right - rect.Left + 1)
                    .All(i => grid[i, rect.Top + 1])) {
        vergrotingen.Add(new Rectangle(rect.Left, rect.Bottom, rect.Right, rect.Top + 1));
      }

      if (vergrotingen.Any()) {
        return vergrotingen.SelectMany((vergroting) => GeefMogelijkeVergrotingen(vergroting, grid)).ToList();
      }

      // A rectangle that cannot grow is itself the result, so the list is never empty.
      return new[] { rect }.ToList();
    }

    /// <summary>
    /// Holds n sorted x and m sorted y coordinates with an (n-1) by (m-1) cell array, where
    /// Cellen[i, j] covers XCoordinaten[i] to [i+1] and YCoordinaten[j] to [j+1].
    /// </summary>
    private class Grid {
      public List<int> XCoordinaten { get; }
      public List<int> YCoordinaten { get; }
      public bool[,] Cellen { get; }
      public Grid(List<int> xCoordinaten,
                  List<int> yCoordinaten,
                  bool[,] cellen) {
        XCoordinaten = xCoordinaten;
        YCoordinaten = yCoordinaten;
        Cellen = cellen;
      }
    }

    /// <summary>
    /// Holds inclusive cell indices into a Grid: Left to Right are columns and Bottom to Top are
    /// rows, with Bottom no greater than Top.
    /// </summary>
    private class Rectangle {
      public int Left { get; }
      public int Bottom { get; }
      public int Right { get; }
      public int Top { get; }
      public Rectangle(int left, int bottom, int right, int top) {
        Left = left;
        Bottom = bottom;
        Right = right;
        Top = top;
      }
    }

    /// <summary>
    /// The first two segments of a rectangle are adjacent sides, so both orientations are tried.
    /// With a 3 by 5 outline and a requested width 5 and length 3, the second pair of tests passes.
    /// A null length is read as 0.
    /// </summary>
    private static bool IsRechthoekMinimaal(DhGePolygoon polygoon, double breedte, double? lengte) {
      var polylijn = polygoon;
      var lijn1 = polylijn[0];
      var lijn2 = polylijn[1];
      return ((lijn1.Lengte() >= breedte - DhGePunt.PuntTolerantie &&
               lijn2.Lengte() >= lengte.GetValueOrDefault() - DhGePunt.PuntTolerantie) ||
              (lijn2.Lengte() >= breedte - DhGePunt.PuntTolerantie &&
               lijn1.Lengte() >= lengte.GetValueOrDefault() - DhGePunt.PuntTolerantie));
    }

    /// <summary>
    /// True when the first segment is at right angles to the x axis or the y axis and each segment
    /// is perpendicular to the next one, with a dot product of their directions below the angle
    /// tolerance. The pairs checked run from the first segment through the last.
    /// </summary>
    private static bool IsOrthogonaal(DhGePolygoon polygoon) {
      return (AnalyseCommon.IsRechteHoek(polygoon[0].GeefStartRichting(), DhGeRichting.XAs()) ||
              AnalyseCommon.IsRechteHoek(polygoon[0].GeefStartRichting(), DhGeRichting.YAs())) &&
              Enumerable.Range(0, polygoon.Count - 1)
                        .All(i => Math.Abs(polygoon[i].GeefStartRichting().InProduct(polygoon[(i + 1) % polygoon.Count]
                                                                                                 .GeefStartRichting()))
                                 < DhGeRichting.HoekTolerantie);
    }

    #endregion Ruimtemaat-analyse voorziening
  }
  #endregion Ruimtemaat-analyse helperklasse
}

/*
 * Builds a flat roof construction on a grid, with an optional chimney and skylight, and turns
 * ASCII layout drawings into grid data. An ASCII string goes through ToCharGrid into a bottom-up
 * character grid. GridSegments turns that grid into unit edges around the filled cells, and
 * GridOutline chains those edges into one closed outline polygon. FindWalls walks an ordered run
 * of cells through the same grid, splits it into walls and collects doors from each wall through
 * FindDoors. GridIndex and GridOffset map world coordinates onto the bay widths of a grid, and
 * GridFromPolygon builds those widths from the spacing of a polygon's vertices.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhDaken;
using DhGeometrie;
using DhInvoegen;
using DhStramien;
using GalreLin;
using System.Linq;
using DhObject;

namespace DhGebouwModel.Grid
{
	public partial class GridConstructionCreator
	{
		/// <summary>
		/// Builds the roof construction, joints, flat filling, optional chimney and optional
		/// skylight, and returns the construction with all of them attached as structure items.
		/// </summary>
		public static DhInstantie CreateFlatRoofPlane(InstanceDefaults defaults, DhStramienObject roofGrid, DhInstantiesModel buildingModel, DhInstantie buildingInstance, DhModel searchModel, DhStramienPolygoon globalPolygon, List<DhRoofSegmentInputData> RoofPlaneUserInputData, List<DhDakZijdeSegment> knooplijnen, bool addSkylight, DhInstantie chimneyPart = null, DhInstantie solarPanel = null)
		{
			DhInstantie roofPlaneConstruction = DhInstanceCreator.InstantiateRoofConstruction( buildingModel, searchModel, "Dakvlak" );
			FillGridProperties( roofPlaneConstruction, roofGrid );
			// The construction spans the full rectangle from grid point 0,0 to NX-1,NY-1 while the
			// edge joints are created on the next call. It is narrowed to globalPolygon only
			// afterwards.
			ConstructionGeometry.SetGridSurface( roofPlaneConstruction, new DhStramienPolygoon( SimpleGridLocation( 0, 0, 0 ), SimpleGridLocation( roofGrid.NX - 1, roofGrid.NY - 1, 0 ) ) );

			RoofMaker.CreateRoofJointsAlongEdges( buildingModel, searchModel, buildingInstance, roofPlaneConstruction, globalPolygon, knooplijnen, RoofPlaneUserInputData);

			DhInstantie roofPlaneFlat = defaults.RoofFlat.CreateInstance( buildingModel, searchModel );

			// When a solar panel is given, the default flat roof instance is still created but is
			// replaced by the solar panel roof group before it is attached.
			if ( !( solarPanel is null ) )
			{
				roofPlaneFlat = DhInstanceCreator.InstantiateFlatRoofWithSolarpanelsBuildingPartGroup( buildingModel, searchModel );
			}
			InstanceTree.AddStructureItem( roofPlaneConstruction, StructureItem.ConstructionFillings, roofPlaneFlat );

			ConstructionGeometry.SetGridSurface( roofPlaneConstruction, globalPolygon );

			if ( !( chimneyPart is null ) )
			{
				DhInstantie chimney = defaults.Chimney.CreateInstance( buildingModel, searchModel );
				if ( !( chimney is null ) )
				{
					InstanceTree.AddStructureItem( chimney, StructureItem.BuildingPartChimneyFrame, chimneyPart );
					// The placement is in grid index units, so fractions fall inside a bay. With
					// three X and three Y measurements, the chimney sits at 2.5, 2.8, in the last
					// bay on each axis.
					double chimneyMoveHorizontally = roofGrid.MatenX.Count - 0.5;
					double chimneyMoveVertically = roofGrid.MatenY.Count - 0.2;
					// With a skylight, the chimney moves to X 0.2, in the first bay, left of the
					// skylight, which occupies indices 1 to 2.
					if ( addSkylight )
					{
						chimneyMoveHorizontally = 0.2;
						chimneyMoveVertically = roofGrid.MatenY.Count - 0.2;
					}
					ConstructionGeometry.SetGridPlacement( chimney, new DhStramien0DPlaatsing( SimpleGridLocation( chimneyMoveHorizontally, chimneyMoveVertically, 0 ), eReferentiePunt.LinksOnderVoor, 0 ) );
					InstanceTree.AddStructureItem( roofPlaneConstruction, StructureItem.ConstructionPhysicalObjects, chimney );

				}
			}

			if ( addSkylight )
			{
				// The skylight nests four levels deep: skylight, then opening group, then roof
				// window construction, then the roof construction's openings.
				DhInstantie skylightRoofPart = DhInstanceCreator.InstantiateRoofWindowConstruction( buildingModel, searchModel, "Dakvlak - dakraam 1" );
				ConstructionGeometry.SetGridSurface( skylightRoofPart, new DhStramienPolygoon( SimpleGridLocation( 1, 1, 0 ), SimpleGridLocation( 2, 2, 0 ) ) );

				DhInstantie skylightOpeningPart = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup( buildingModel, searchModel );
				DhInstantie skylight = defaults.Skylight.CreateInstance( buildingModel, searchModel );
				InstanceTree.AddStructureItem( skylightOpeningPart, StructureItem.OpeningFilling, skylight );
				InstanceTree.AddStructureItem( skylightRoofPart, StructureItem.ConstructionFillings, skylightOpeningPart );

				InstanceTree.AddStructureItem( roofPlaneConstruction, StructureItem.ConstructionOpenings, skylightRoofPart );
			}


			return roofPlaneConstruction;
		}

		#region Layout of the house in an area

		/// <summary>
		/// Splits an ordered run of cells into walls. A cell stops the current run when it is not a
		/// wall char, or when it is a wall char other than '+' with a space next to it. The
		/// stopping cell itself belongs to no wall. Wall ends are converted to positions in
		/// xIndices and yIndices.
		/// </summary>
		private static List<LayoutWall> FindWalls(string wallChars, List<(int, int)> searchCoords, char[,] grid, List<int> xIndices, List<int> yIndices)
		{
			var wallPartStart = 0;
			var walls = new List<LayoutWall>();

			for (int index = 0; index < searchCoords.Count; index++)
			{
				var (x, y) = searchCoords[index];

				// A wall needs at least two cells before the stopping cell. For example, with
				// wallPartStart 0, a stop at index 1 emits nothing, while a stop at index 5 emits
				// a wall from cell 0 to cell 4.
				var wallStart = index > wallPartStart + 1;

				var wallStop = (wallChars.Contains(grid[x, y]) && grid[x, y] != '+' && NeighboringCells((x, y), grid).Any(neighbor => grid[neighbor.Item1, neighbor.Item2] == ' ')) ||
							   !wallChars.Contains(grid[x, y]);

				if (wallStart && wallStop)
				{
					var doors = FindDoors(searchCoords.Skip(wallPartStart).Take(index - wallPartStart).ToList(), grid, xIndices, yIndices);

					walls.Add(new LayoutWall(
						new Point2D(xIndices.IndexOf(searchCoords[wallPartStart].Item1), yIndices.IndexOf(searchCoords[wallPartStart].Item2)),
						new Point2D(xIndices.IndexOf(searchCoords[(index - 1)].Item1), yIndices.IndexOf(searchCoords[(index - 1)].Item2)),
						doors));
				}

				if (wallStop)
				{
					wallPartStart = index + 1;
				}
			}

			// After the loop, a trailing run is kept only if it has at least two cells left, so a
			// run that reaches the end without a stop is still emitted.
			if (wallPartStart < searchCoords.Count - 1)
			{
				var doors = FindDoors(searchCoords.Skip(wallPartStart).Take(searchCoords.Count - wallPartStart).ToList(), grid, xIndices, yIndices);
				walls.Add(new LayoutWall(
					new Point2D(xIndices.IndexOf(searchCoords[wallPartStart].Item1), yIndices.IndexOf(searchCoords[wallPartStart].Item2)),
					new Point2D(xIndices.IndexOf(searchCoords[searchCoords.Count - 1].Item1), yIndices.IndexOf(searchCoords[searchCoords.Count - 1].Item2)),
					doors));
			}

			return walls;
		}

		/// <summary>
		/// Door markers inside a wall run: '&lt;' and 'v' anchor a door on the cell before the
		/// marker with Left alignment, and '&gt;' and '^' anchor one on the cell after it with
		/// Right alignment. Doors are yielded lazily, so they are only computed when enumerated.
		/// </summary>
		private static IEnumerable<LayoutDoor> FindDoors(List<(int, int)> searchCoords, char[,] grid, List<int> xIndices, List<int> yIndices)
		{
			for (int index = 0; index < searchCoords.Count; index++)
			{
				var (x, y) = searchCoords[index];
				char c = grid[x, y];

				if (!"<>^v".Contains(c))
					continue;

				bool atDoorStop = c == '<' || c == 'v';
				bool atStartNextWall = c == '>' || c == '^';
				if (atDoorStop)
				{
					Point2D doorAnchor = new Point2D(xIndices.IndexOf(searchCoords[index - 1].Item1), yIndices.IndexOf(searchCoords[index - 1].Item2));
					yield return new LayoutDoor(doorAnchor, LayoutDoorAlignment.Left);
				}
				else if (atStartNextWall)
				{
					Point2D doorAnchor = new Point2D(xIndices.IndexOf(searchCoords[index + 1].Item1), yIndices.IndexOf(searchCoords[index + 1].Item2));
					yield return new LayoutDoor(doorAnchor, LayoutDoorAlignment.Right);
				}
			}
		}

		/// <summary>
		/// Yields the up to four edge-adjacent cells, clipped to the grid bounds, in the order
		/// left, down, right, up.
		/// </summary>
		private static IEnumerable<(int, int)> NeighboringCells((int, int) coord, char[,] grid)
		{
			if (coord.Item1 > 0)
				yield return (coord.Item1 - 1, coord.Item2);
			if (coord.Item2 > 0)
				yield return (coord.Item1, coord.Item2 - 1);
			if (coord.Item1 < grid.GetLength(0) - 1)
				yield return (coord.Item1 + 1, coord.Item2);
			if (coord.Item2 < grid.GetLength(1) - 1)
				yield return (coord.Item1, coord.Item2 + 1);
		}

		/// <summary>
		/// Empty lines are dropped, and the grid width comes from the first line. Cells past the
		/// end of a shorter row keep the default char '\0', which counts as filled because only ' '
		/// is treated as empty elsewhere.
		/// </summary>
		private static char[,] ToCharGrid(string ascii)
		{
			var layout = ascii.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			var grid = new char[layout[0].Length, layout.Length];

			// use 2D vector coordinates (x,y => --->, |)
			for (int y = 0; y < layout.Length; y++)
			{
				// Rows are read from the last line upward, so the bottom line of the drawing
				// becomes y = 0.
				var row = layout[layout.Length - y - 1];
				for (int x = 0; x < row.Length; x++)
				{
					grid[x, y] = row[x];
				}
			}

			return grid;
		}
		#endregion

		#region Grid / building outline

		/// <summary>
		/// Chains the cell edges head to tail into one polyline. A DhException is thrown if any
		/// edge cannot be linked, which happens when there is a second island or a hole, or if the
		/// result is not closed. The final polyline point is dropped before conversion to grid
		/// locations.
		/// </summary>
		private static DhStramienPolygoon GridOutline(string ascii)
		{
			var segments = GridSegments(ascii);

			var polyline = new DhGePolylijn(segments.First());
			segments.RemoveAt(0);
			while (segments.Any())
			{
				var match = segments.FirstOrDefault(s => s.BeginPunt.Equals(polyline.GeefEindPunt()));
				if (match is null)
				{
					throw new DhException();
				}

				polyline.Add(match);
				segments.Remove(match);
			}

			if (!polyline.IsGesloten())
			{
				throw new DhException();
			}

			polyline.Opschonen();

			return new DhStramienPolygoon(polyline.PolylijnPunten.Take(polyline.PolylijnPunten.Count - 1).Select(p => new DhStramienLokatie(new DhStramienPunt(p.x, p.y, p.z))).ToList());
		}

		/// <summary>
		/// Adds a unit edge on each side of a filled cell that faces a space or the grid border.
		/// The edges run clockwise around the cell, so neighbouring outline edges share endpoints.
		/// A lone cell at 0,0 gives (0,0)→(0,1)→(1,1)→(1,0)→(0,0).
		/// </summary>
		private static List<DhGeLijnSegment> GridSegments(string ascii)
		{
			var segments = new List<DhGeLijnSegment>();

			var grid = ToCharGrid(ascii);

			for (int y = 0; y <= grid.GetUpperBound(1); y++)
				for (int x = 0; x <= grid.GetUpperBound(0); x++)
				{
					if (grid[x, y] == ' ')
						continue;

					var left = x;
					var right = x + 1;
					var bottom = y;
					var top = y + 1;

					if (x == 0 || grid[x - 1, y] == ' ')
						segments.Add(new DhGeLijnSegment(new DhGePunt(left, bottom, 0), new DhGePunt(left, top, 0)));
					if (y == grid.GetUpperBound(1) || grid[x, y + 1] == ' ')
						segments.Add(new DhGeLijnSegment(new DhGePunt(left, top, 0), new DhGePunt(right, top, 0)));
					if (x == grid.GetUpperBound(0) || grid[x + 1, y] == ' ')
						segments.Add(new DhGeLijnSegment(new DhGePunt(right, top, 0), new DhGePunt(right, bottom, 0)));
					if (y == 0 || grid[x, y - 1] == ' ')
						segments.Add(new DhGeLijnSegment(new DhGePunt(right, bottom, 0), new DhGePunt(left, bottom, 0)));
				}

			return segments;
		}

		/// <summary>
		/// Converts a distance from the origin into a fractional grid index by subtracting bay
		/// widths in order. For widths [3,4] and coordinate 5, the walk gives 1 plus 2/4, which is
		/// 1.5. Values below 0 give 0, and values past the total width give Count.
		/// </summary>
		private static double GridIndex(double coordinate, List<DhStramienMaat> gridMeasurements)
		{
			var gridCoordinate = coordinate;
			var gridIndex = 0.0;

			if (coordinate < 0)
			{
				return 0.0;
			}

			if (coordinate > gridMeasurements.Sum(measurement => measurement.Waarde))
			{
				return gridMeasurements.Count;
			}

			for (int i = 0; i < gridMeasurements.Count; i++)
			{
				if (gridCoordinate < gridMeasurements[i].Waarde)
				{
					gridIndex += gridCoordinate / gridMeasurements[i].Waarde;
					return gridIndex;
				}
				else
				{
					gridCoordinate -= gridMeasurements[i].Waarde;
					gridIndex++;
				}
			}

			return gridIndex;
		}


		public static DhStramienPolygoon ToGridCoordinates(DhGePolygoon polygon, DhStramienObject grid)
		{
			// The last polygon point is dropped and each remaining point is mapped separately.
			return new DhStramienPolygoon(polygon.PolylijnPunten.Take(polygon.PolylijnPunten.Count - 1).Select(point => ToGridCoordinates(point, grid)).ToList());
		}
		public static DhStramienLokatie ToGridCoordinates(DhGePunt point, DhStramienObject grid)
		{
			// The offsets hold how far a point lies outside the grid range, rounded to whole
			// units. For a total width of 7, x = 9 gives offset 2 and index 2, while x = -3 gives
			// offset -3 and index 0.
			var offsetX = GridOffset(point.x - grid.Plaatsing.Oorsprong.x, grid.MatenX);
			var offsetY = GridOffset(point.y - grid.Plaatsing.Oorsprong.y, grid.MatenY);
			var offsetZ = GridOffset(point.z - grid.Plaatsing.Oorsprong.z, grid.MatenZ);

			return new DhStramienLokatie(new DhStramienPunt(
				GridIndex(point.x - grid.Plaatsing.Oorsprong.x, grid.MatenX),
				GridIndex(point.y - grid.Plaatsing.Oorsprong.y, grid.MatenY),
				GridIndex(point.z - grid.Plaatsing.Oorsprong.z, grid.MatenZ)))
			{
				// The Expressie fields hold the outside offset as an integer string, and stay
				// empty for points inside the grid range.
				ExpressieX = offsetX.HasValue ? ((int)offsetX).ToString() : "",
				ExpressieY = offsetY.HasValue ? ((int)offsetY).ToString() : "",
				ExpressieZ = offsetZ.HasValue ? ((int)offsetZ).ToString() : "",
			};
		}

		private static double? GridOffset(double value, List<DhStramienMaat> measurements)
		{
			// Rounding happens before the range checks, so -0.4 rounds to zero and counts as
			// inside, giving null.
			var rounded = Math.Round(value);
			if (rounded < 0)
			{
				return rounded;
			}
			if (rounded > measurements.Sum(measurement => measurement.Waarde))
			{
				return rounded - measurements.Sum(measurement => measurement.Waarde);
			}
			return null;
		}

		private static DhStramienObject GridFromPolygon(DhGePolygoon polygon, int? height = null)
		{

			// Distinct uses exact equality, so nearly equal coordinates survive here. The
			// tolerance filter below drops the tiny gaps between them.
			var uniqueXMeasurements = polygon.PolylijnPunten.Select(p => p.x).Distinct().OrderBy(x => x).ToList();
			var uniqueYMeasurements = polygon.PolylijnPunten.Select(p => p.y).Distinct().OrderBy(y => y).ToList();

			// Consecutive sorted coordinates give the bay widths. X values 0, 3, 3 and 7 become
			// distinct values 0, 3 and 7, which give widths 3 and 4 and so NX = 3.
			var xMeasurements = uniqueXMeasurements.Skip(1).Zip(uniqueXMeasurements, (x2, x1) => x2 - x1).Where( measurement => measurement > DhGePunt.PuntTolerantie ).ToList();
			var yMeasurements = uniqueYMeasurements.Skip(1).Zip(uniqueYMeasurements, (y2, y1) => y2 - y1).Where( measurement => measurement > DhGePunt.PuntTolerantie ).ToList();

			var grid = new DhStramienObject();
			grid.NX = xMeasurements.Count + 1;
			grid.NY = yMeasurements.Count + 1;
			// A height adds one Z bay of that height, giving two Z grid lines.
			if ( !( height is null ) )
			{
				grid.NZ = 2;
			}
			for ( int i = 0; i < xMeasurements.Count; i++ )
			{
				grid.MatenX[i] = new DhStramienMaat() { Waarde = xMeasurements[i] };
			}
			for ( int i = 0; i < yMeasurements.Count; i++ )
			{
				grid.MatenY[i] = new DhStramienMaat() { Waarde = yMeasurements[i] };
			}
			if ( !( height is null ) )
			{
				grid.MatenZ[0] = new DhStramienMaat() { Waarde = (double)height };
			}

			return grid;

		}


		#endregion

		public static DhStramienLokatie SimpleGridLocation(double x, double y, double z)
		{
			return new DhStramienLokatie(new DhStramienPunt(x, y, z));
		}
		/// <summary>
		/// The point's coordinates are used directly as grid indices, without the world-to-grid
		/// conversion done by ToGridCoordinates.
		/// </summary>
		public static DhStramienLokatie SimpleGridLocation(DhGePunt p)
		{
			return SimpleGridLocation(p.x, p.y, p.z);
		}

		public static bool SetSaveProperty(DhInstantie instance, Guid propertyId, double valueToSet)
		{
			return instance.ZetEigenschap(propertyId, valueToSet);
		}
	}
}

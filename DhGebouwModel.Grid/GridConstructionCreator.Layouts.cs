/*
 * Builds building-model constructions (facades, floor layouts, common walls, interior walls and
 * roof planes) from grids, with some of them driven by ASCII drawings. Each method creates a
 * construction and copies grid properties onto it with FillGridProperties. It then attaches
 * building parts from InstanceDefaults through InstanceTree.AddStructureItem and places openings
 * on the grid with ConstructionGeometry. Openings follow one nesting: the opening construction
 * holds a building part group in ConstructionFillings, and that group holds the window, door or
 * other part in OpeningFilling. Where a method calls OpeningJointsManager.GenerateOpeningJoints,
 * it does so only after all of its openings are attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhDaken;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;
using Common.Logging;

namespace DhGebouwModel.Grid
{
	public partial class GridConstructionCreator
	{
		/// <summary>
		/// Builds a facade construction from an ASCII drawing in which each 'w' cell becomes a
		/// window opening and each vertical run of 'd' cells becomes one door opening. The failures
		/// of the grid, construction and facade part are logged, but execution still continues past
		/// them.
		/// </summary>
		public DhInstantie CreateAsciiFacade(InstanceDefaults defaults, string ascii, double[] xMeasurements, double[] yMeasurements, DhInstantiesModel buildingModel, DhModel searchModel)
		{
			m_Logger.Info("CreateAsciiFacade: start");

			var grid = AsciiTestGrid(ascii, xMeasurements, yMeasurements);
			if (grid == null)
			{
				m_Logger.Error("CreateAsciiFacade: could not create facade grid");
			}
			else
			{
				m_Logger.Info("CreateAsciiFacade: created facade grid");
			}

			DhInstantie construction = DhInstanceCreator.InstantiateFacadeConstruction(buildingModel, searchModel, "Gevel");
			if (construction == null)
			{
				m_Logger.Error("CreateAsciiFacade: could not create facade construction");
			}
			else
			{
				m_Logger.Info("CreateAsciiFacade: created facade construction");
			}
			// The grid from AsciiTestGrid is applied before any opening is placed, so the cell
			// coordinates given to SimpleGridLocation below refer to this grid.
			FillGridProperties(construction, grid, null);
			m_Logger.Info("CreateAsciiFacade: applied facade grid to construction");

			if (defaults == null)
			{
				m_Logger.Error("CreateAsciiFacade: no defaults specified");
			}
			if (defaults.Facade == null)
			{
				m_Logger.Error("CreateAsciiFacade: no default facade specified");
			}
			DhInstantie facadeSolid = defaults.Facade.CreateInstance(buildingModel, searchModel);
			if (facadeSolid == null)
			{
				m_Logger.Error("CreateAsciiFacade: could not create facade building part");
			}
			else
			{
				m_Logger.Info("CreateAsciiFacade: created facade building part");
			}

			InstanceTree.AddStructureItem(construction, StructureItem.ConstructionFillings, facadeSolid);
			m_Logger.Info("CreateAsciiFacade: added building part to construction");

			// The char grid is indexed [x, y], so GetUpperBound(0) is the last column and
			// GetUpperBound(1) is the last row.
			var optArray = ToCharGrid(ascii);

			for (var y = 0; y <= optArray.GetUpperBound(1); y++)
			{
				for (var x = 0; x <= optArray.GetUpperBound(0); x++)
				{
					if (optArray[x, y] == 'w')
					{
						m_Logger.Info("CreateAsciiFacade: found window");
						var window = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, "Gevel - raam");
						// A window takes exactly one grid cell, from corner (x, y) to (x + 1, y +
						// 1).
						var surface = new DhStramienPolygoon(SimpleGridLocation(x, y, 0), SimpleGridLocation(x + 1, y + 1, 0));
						ConstructionGeometry.SetGridSurface(window, surface);

						var js = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
						var windowInstance = defaults.Window.CreateInstance(buildingModel, searchModel);
						InstanceTree.AddStructureItem(js, StructureItem.OpeningFilling, windowInstance);

						InstanceTree.AddStructureItem(window, StructureItem.ConstructionFillings, js);

						InstanceTree.AddStructureItem(construction, StructureItem.ConstructionOpenings, window);
					}

					// add doors
					else if (optArray[x, y] == 'd')
					{
						m_Logger.Info("CreateAsciiFacade: found door");

						// Only the first 'd' of a vertical run makes a door; a 'd' whose cell at y
						// - 1 is also 'd' is skipped, so one tall door is not created once per
						// cell.
						if (y > 0)
						{
							// check to see if we're not part of an existing adjacent grid square with a door in it
							if (optArray[x, y - 1] == 'd')
							{
								continue;
							}
						}

						// Counts the consecutive 'd' cells at increasing y, starting from this
						// one. For example, 'd' at y = 2, 3 and 4 gives height 3 and a surface
						// from (x, 2) to (x + 1, 5), while y = 3 and 4 are skipped by the check
						// above.
						var height = 1;
						for (var yAdjacent = y + 1; yAdjacent <= optArray.GetUpperBound(1); yAdjacent++)
						{
							if (optArray[x, yAdjacent] == 'd')
							{
								height++;
							}
							else
							{
								break;
							}
						}

						var windowBp = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, "Gevel - deur");
						var surface = new DhStramienPolygoon(SimpleGridLocation(x, y, 0), SimpleGridLocation(x + 1, y + height, 0));
						ConstructionGeometry.SetGridSurface(windowBp, surface);

						var js = DhInstanceCreator.InstantiateOpeningWithDoorBuildingPartGroup(buildingModel, searchModel);
						DhInstantie? doorInstance = null;
						// A solid exterior door is tried first, and a DhException from it makes
						// the door a glazed exterior door instead.
						try
						{
							doorInstance = defaults.ExteriorDoorSolid.CreateInstance(buildingModel, searchModel);
						}
						catch (DhException ex)
						{
							doorInstance = defaults.ExteriorDoorWithGlass.CreateInstance(buildingModel, searchModel);
						}
						InstanceTree.AddStructureItem(js, StructureItem.OpeningFilling, doorInstance);

						InstanceTree.AddStructureItem(windowBp, StructureItem.ConstructionFillings, js);

						InstanceTree.AddStructureItem(construction, StructureItem.ConstructionOpenings, windowBp);
					}
				}
			}

			// Joints are generated once after the loop, for every opening now held in
			// ConstructionOpenings.
			OpeningJointsManager.GenerateOpeningJoints(defaults, construction, buildingModel, searchModel, 70);

			m_Logger.Info("CreateAsciiFacade: generated opening joints");
			return construction;
		}

		/// <param name="isGroundFloor">When true the layout represents a ground floor, when false the layout represents a storey floor.</param>
		/// <param name="defaults">The defaults to use when setting the layout buliding parts.</param>
		/// <param name="ascii">An ascii representation of the layout.</param>
		/// <param name="xMeasurements">The measurements for the columns in the ascii.</param>
		/// <param name="yMeasurements">The measurements for the rows in the ascii.</param>
		/// <param name="LayoutName">The name to be used for the layout construction.</param>
		public static DhInstantie CreateAsciiLayout(bool isGroundFloor, InstanceDefaults defaults, string ascii, double[] xMeasurements, double[] yMeasurements, double[] zMeasurements, string LayoutName, DhInstantiesModel buildingModel, DhModel searchModel, bool addStair = false, bool addOpening = false)
		{
			var grid = ToCharGrid(ascii);
			var width = grid.GetUpperBound(0) + 1;
			var height = grid.GetUpperBound(1) + 1;

			// Columns and rows that hold at least one '+' are the grid lines of the plan; they are
			// passed to FindWalls to locate the walls along them.
			var xIndices = Enumerable.Range(0, width)
				.Where(x => Enumerable.Range(0, height).Any(y => grid[x, y] == '+'))
				.ToList();
			var yIndices = Enumerable.Range(0, height)
				.Where(y => Enumerable.Range(0, width).Any(x => grid[x, y] == '+'))
				.ToList();

			var gridConstruction = Grid(xMeasurements, yMeasurements, zMeasurements);

			// horizontal walls
			var hWallSymbols = "+-<>";
			// The first and last rows (and, below, the first and last columns) are left out, so
			// the outer boundary of the plan produces no interior walls.
			var horizontalWalls = Enumerable.Except(yIndices, new[] { 0, height - 1 })
				.SelectMany(y => FindWalls(hWallSymbols, Enumerable.Range(0, width).Select(x => (x, y)).ToList(), grid, xIndices, yIndices))
				.ToList();


			// vertical walls
			var vWallSymbols = "+|^v";
			var verticalWalls = Enumerable.Except(xIndices, new[] { 0, width - 1 })
				.SelectMany(x => FindWalls(vWallSymbols, Enumerable.Range(0, height).Select(y => (x, y)).ToList(), grid, xIndices, yIndices))
				.ToList();


			// all walls
			var walls = horizontalWalls.Concat(verticalWalls).ToList();


			var construction = DhInstanceCreator.InstantiateLayoutConstruction(buildingModel, searchModel, LayoutName);
			FillGridProperties(construction, gridConstruction);

			// Get grid polygon
			var outline = GridOutline(ascii);
			var outlineAnchors = outline.Segmenten.Select(segment => segment.BeginPunt).ToList();
			for (var currentIndex = 0; currentIndex < outlineAnchors.Count; currentIndex++)
			{
				var current = outlineAnchors[currentIndex];
				var next = outlineAnchors[(currentIndex + 1) % outlineAnchors.Count];
				if (current.Punt.y == next.Punt.y && next.Punt.x > current.Punt.x)
				{
					current.Punt.y--;
					next.Punt.y--;
				}

				if (current.Punt.x == next.Punt.x && next.Punt.y < current.Punt.y)
				{
					current.Punt.x--;
					next.Punt.x--;
				}
			}

			var floor = isGroundFloor ? defaults.GroundFloor.CreateInstance(buildingModel, searchModel) : defaults.StoreyFloor.CreateInstance(buildingModel, searchModel);
			InstanceTree.AddStructureItem(construction, StructureItem.ConstructionFillings, floor);

			var walllist = new List<DhInstantie>();
			var jointItems = new DhBasisGuidLijst();

			var doorWidth = 900;
			// Every wall position is in parent grid indices, and these are turned into
			// millimetre-like lengths by summing the measurements arrays.
			foreach (var wall in walls)
			{
				// Get parent grid values
				var wallLength = wall.Start.Y == wall.End.Y
					? xMeasurements.Skip(wall.Start.X).Take(wall.End.X - wall.Start.X).Sum() // Horizontal wall, x-coords differ
					: yMeasurements.Skip(wall.Start.Y).Take(wall.End.Y - wall.Start.Y).Sum(); // Vertical wall, take y-coords

				// The origin is the cumulative sum of all columns and rows before the wall's start
				// index, such as (1000, 0) for a wall starting at X = 1, Y = 0.
				var wallOrigin = new DhGePunt(xMeasurements.Take(wall.Start.X).Sum(), yMeasurements.Take(wall.Start.Y).Sum(), 0);

				var doorOffsets = wall.Doors.Select(
					door =>
					{
						var doorX = xMeasurements.Take(door.Anchor.X).Sum();
						var doorY = yMeasurements.Take(door.Anchor.Y).Sum();
						var doorOrigin = new DhGePunt(doorX, doorY, 0);
						// Because Afstand is a distance, it gives no sign. With wall origin (1000,
						// 0) and door anchor (2500, 0), dist is 1500; a Left door then spans 600
						// to 1500, and any other alignment spans 1500 to 2400.
						var dist = wallOrigin.Afstand(doorOrigin);

						// If a door looks 'left' then we must correct the offset, because DhGePunt.Afstand() works with distances so always returns the distance to the 'right' 
						return door.Alignment == LayoutDoorAlignment.Left ? dist - doorWidth : dist;
					}).ToList();

				// Distinct drops repeated cut points, such as a door starting at 0 or two doors
				// that touch. For example, wallLength 3500 with one door at offset 1500 gives [0,
				// 1500, 2400, 3500].
				var localGridXCoords = new[] { 0.0 } // Add 0 to start of coordinate list
				.Concat(doorOffsets.SelectMany(offset => new[] { offset, offset + doorWidth })).Concat(new[] { wallLength }).Distinct().ToList(); // Add door's end points to coordinate list

				// Zip pairs each coordinate with its predecessor to give column widths, so [0,
				// 1500, 2400, 3500] becomes [1500, 900, 1100]. The rows are a fixed 2200 and the
				// rest of the storey height, so a zMeasurements sum of 2600 gives rows [2200,
				// 400].
				var localGrid = Grid(localGridXCoords.Skip(1).Zip(localGridXCoords, (b, a) => b - a).ToArray(), new[] { 2200, zMeasurements.Sum() - 2200 }); // Local grid contains rows that are 'delta' between each coordinate, in increasing order

				var doors = wall.Doors.Select((door, i) =>
				{

					// The door's start offset is looked up among the cut points to find its
					// column. With offset 1500 at index 1, the door fills cell (1, 0) to (2, 1),
					// which is the 900-wide column in the 2200 row.
					var originIndex = localGridXCoords.IndexOf(doorOffsets[i]);
					return new DhStramienPolygoon(SimpleGridLocation(originIndex, 0, 0), SimpleGridLocation(originIndex + 1, 1, 0));
				}).ToList();

				var wallBp = CreateInteriorWall(defaults, localGrid, defaults.InteriorWall.CreateInstance(buildingModel, searchModel), doors, buildingModel, searchModel);

				// The wall surface spans the wall's start and end grid points in plan and runs
				// from z level 0 to 1 of the layout grid.
				ConstructionGeometry.SetGridSurface(wallBp, new DhStramienPolygoon(SimpleGridLocation(wall.Start.X, wall.Start.Y, 0), SimpleGridLocation(wall.End.X, wall.End.Y, 1)));

				// A vertical segment at the wall's start point, from z level 0 to 1, is where a
				// wall-to-wall joint is requested. The same jointItems list is passed for every
				// wall of the layout.
				var segment = new DhStramienLijnSegment(SimpleGridLocation(wall.Start.X, wall.Start.Y, 0), SimpleGridLocation(wall.Start.X, wall.Start.Y, 1));
				var bnBnJoints1 = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallWall, segment, jointItems, buildingModel, searchModel, true);
				foreach (var joint in bnBnJoints1)
				{
					InstanceTree.AddStructureItem(wallBp, StructureItem.ConstructionJoints, joint);
				}

				// The same joint request is repeated at the wall's end point.
				segment = new DhStramienLijnSegment(SimpleGridLocation(wall.End.X, wall.End.Y, 0), SimpleGridLocation(wall.End.X, wall.End.Y, 1));
				var bnBnJoints2 = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallWall, segment, jointItems, buildingModel, searchModel, true);
				foreach (var joint in bnBnJoints2)
				{
					InstanceTree.AddStructureItem(wallBp, StructureItem.ConstructionJoints, joint);
				}

				InstanceTree.AddStructureItem(construction, StructureItem.LayoutConstructions, wallBp);
				walllist.Add(wallBp);

			}

			if (addStair)
			{
				DhInstantie? stairsBp = null;
				stairsBp = DhInstanceCreator.InstantiateStairsBuildingPart(buildingModel, searchModel);
				// The stair is placed at a fixed, fractional grid location with its LinksOnderVoor
				// reference point, not at a spot derived from the ASCII plan.
				ConstructionGeometry.SetGridPlacement(stairsBp!, new DhStramien0DPlaatsing(SimpleGridLocation(1.95, 2.2, 0), eReferentiePunt.LinksOnderVoor, 0));
				InstanceTree.AddStructureItem(construction, StructureItem.ConstructionPhysicalObjects, stairsBp);
			}

			if (addOpening)
			{
				try
				{
					// The opening covers grid cells (4, 2) to (5, 4) at z level 1. If this step
					// throws a DhException, the layout is returned without it.
					var Open = DhInstanceCreator.InstantiateTrapGatConstruction(buildingModel, searchModel, "trapgat");
					ConstructionGeometry.SetGridSurface(Open, new DhStramienPolygoon(SimpleGridLocation(4, 2, 1), SimpleGridLocation(5, 4, 1)));
					InstanceTree.AddStructureItem(construction, StructureItem.ConstructionOpenings, Open);
				}
				catch (DhException)
				{
				}
			}


			return construction;
		}


		/// <summary>
		/// Builds a layout with no walls: only a floor part and a surface, set to globalPolygon, on
		/// a grid taken from the measurement values of dwellingGrid and the given height.
		/// </summary>
		public DhInstantie CreateEmptyLayout(bool isGroundFloor, InstanceDefaults defaults, DhStramienPolygoon globalPolygon, double height, DhStramienObject dwellingGrid, DhInstantiesModel buildingModel, DhModel searchModel)
		{
			var gridConstruction = Grid(dwellingGrid.MatenX.Select((DhStramienMaat measurement) => measurement.Waarde).ToArray(), dwellingGrid.MatenY.Select((DhStramienMaat measurement) => measurement.Waarde).ToArray(), height);

			var construction = DhInstanceCreator.InstantiateLayoutConstruction(buildingModel, searchModel, "Indeling");
			FillGridProperties(construction, gridConstruction);

			var floor = isGroundFloor ? defaults.GroundFloor.CreateInstance(buildingModel, searchModel) : defaults.StoreyFloor.CreateInstance(buildingModel, searchModel);
			InstanceTree.AddStructureItem(construction, StructureItem.ConstructionFillings, floor);

			ConstructionGeometry.SetGridSurface(construction, globalPolygon);

			return construction;
		}

		/// <summary>
		/// Creates a common wall construction on commonWallGrid with a single filling from
		/// defaults.CommonWall.
		/// </summary>
		public DhInstantie CreateCommonWall(InstanceDefaults defaults, DhStramienObject commonWallGrid, DhInstantiesModel buildingModel, DhModel searchModel, DhStramienPolygoon? polygon = null)
		{

			var commonWall = DhInstanceCreator.InstantiateCommonWallConstruction(buildingModel, searchModel, "WSW");
			FillGridProperties(commonWall, commonWallGrid);

			var commonWallBp = defaults.CommonWall.CreateInstance(buildingModel, searchModel);
			InstanceTree.AddStructureItem(commonWall, StructureItem.ConstructionFillings, commonWallBp);

			return commonWall;
		}

		/// <summary>
		/// Wraps wallBuildingPart in an interior wall construction on wallGrid and turns each
		/// polygon in doors into an opening filled with defaults.InteriorDoor. The openings are
		/// named with their 1-based position in doors, and joints are generated once all of them
		/// are added.
		/// </summary>
		public static DhInstantie CreateInteriorWall(InstanceDefaults defaults, DhStramienObject wallGrid, DhInstantie wallBuildingPart, List<DhStramienPolygoon> doors, DhInstantiesModel buildingModel, DhModel searchModel)
		{
			var wall = DhInstanceCreator.InstantiateInteriorWallConstruction(buildingModel, searchModel, "Binnenwand");
			FillGridProperties(wall, wallGrid);
			InstanceTree.AddStructureItem(wall, StructureItem.ConstructionFillings, wallBuildingPart);

			foreach (var doorSurface in doors)
			{
				var door = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, $"Binnenwand - deur {doors.IndexOf(doorSurface) + 1}");
				ConstructionGeometry.SetGridSurface(door, doorSurface);

				var js = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
				var doorInstance = defaults.InteriorDoor.CreateInstance(buildingModel, searchModel);

				InstanceTree.AddStructureItem(js, StructureItem.OpeningFilling, doorInstance);
				InstanceTree.AddStructureItem(door, StructureItem.ConstructionFillings, js);
				InstanceTree.AddStructureItem(wall, StructureItem.ConstructionOpenings, door);
			}

			OpeningJointsManager.GenerateOpeningJoints(defaults, wall, buildingModel, searchModel, 0, true);

			return wall;
		}

		/// <summary>
		/// Convenience overload that uses a building part from InstantiateInteriorWallBuildingPart.
		/// With addDoor it puts one door in cell (1, 0) to (2, 1), the second column of the first
		/// row, so wallGrid then needs at least two columns.
		/// </summary>
		public DhInstantie CreateInteriorWall(InstanceDefaults defaults, DhStramienObject wallGrid, DhInstantiesModel buildingModel, DhModel searchModel, bool addDoor = true)
		{
			var doors = addDoor
				? new List<DhStramienPolygoon>
				{
					new DhStramienPolygoon(SimpleGridLocation(1, 0, 0), SimpleGridLocation(2, 1, 0)),
				}
				: new List<DhStramienPolygoon>();

			return CreateInteriorWall(defaults, wallGrid, DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel), doors, buildingModel, searchModel);
		}

		/// <summary>
		/// Builds a roof plane on roofGrid with joints along its edges, a sloped roof filling and
		/// optional skylight, dormer and chimney. It then generates opening joints and finally sets
		/// the roof surface to globalPolygon.
		/// </summary>
		public static DhInstantie? CreateRoofPlane(InstanceDefaults defaults, DhStramienObject roofGrid, DhInstantiesModel buildingModel, DhModel searchModel, DhInstantie buildingInstance, DhStramienPolygoon globalPolygon, List<DhRoofSegmentInputData> RoofPlaneUserInputData, List<DhDakZijdeSegment> Knooplijnen, double angle = 45, DhInstantie? dormer = null, DhInstantie? skylight = null, DhInstantie? chimneyPart = null, DhInstantie? solarPanels = null)
		{
			var roofConstruction = DhInstanceCreator.InstantiateRoofConstruction(buildingModel, searchModel, "Dakvlak");
			FillGridProperties(roofConstruction, roofGrid);
			// The edge joints come from globalPolygon, Knooplijnen and RoofPlaneUserInputData, and
			// are created before any filling or opening is added.
			RoofMaker.CreateRoofJointsAlongEdges(buildingModel, searchModel, buildingInstance, roofConstruction, globalPolygon, Knooplijnen, RoofPlaneUserInputData);
			DhInstantie roof = null;

			// A non-null solarPanels only switches the filling to a group with solar panels; the
			// solarPanels instance itself is only tested for null here.
			if (solarPanels!=null)
			{
				roof = DhInstanceCreator.InstantiateRoofBuildingPartGroupWithSolarPanels(buildingModel, searchModel);
			}
			else
			{
				roof = defaults.RoofSloped.CreateInstance(buildingModel, searchModel);
			}
			
			InstanceTree.AddStructureItem(roofConstruction, StructureItem.ConstructionFillings, roof!);

			if (skylight != null)
			{
				var skylightBp = DhInstanceCreator.InstantiateRoofWindowConstruction(buildingModel, searchModel, "Dakvlak - dakraam 1");
				//Move skylight to elevated grid point when adding dormer
				if (dormer != null)
				{
					// With both skylight and dormer present, the skylight goes to cell (3, 2) to
					// (4, 3), which keeps it clear of the dormer at column 1.
					ConstructionGeometry.SetGridSurface(skylightBp, new DhStramienPolygoon(SimpleGridLocation(3, 2, 0), SimpleGridLocation(4, 3, 0)));
				}
				else
				{
					ConstructionGeometry.SetGridSurface(skylightBp, new DhStramienPolygoon(SimpleGridLocation(1, 1, 0), SimpleGridLocation(2, 2, 0)));
				}
				var js = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
				InstanceTree.AddStructureItem(js, StructureItem.OpeningFilling, skylight!);

				InstanceTree.AddStructureItem(skylightBp, StructureItem.ConstructionFillings, js);

				InstanceTree.AddStructureItem(roofConstruction, StructureItem.ConstructionOpenings, skylightBp);
			}

			if (dormer != null)
			{
				var dormerBp = DhInstanceCreator.InstantiateDormerConstruction(buildingModel, searchModel, "Dakvlak - dakkapel 1");
				//Move dormer to elevated grid point when adding skylight
				if (skylight != null)
				{
					// With a skylight present, the dormer spans two rows, (1, 1) to (2, 3);
					// without one, it takes the single cell (1, 1) to (2, 2), the same cell a lone
					// skylight uses.
					ConstructionGeometry.SetGridSurface(dormerBp, new DhStramienPolygoon(SimpleGridLocation(1, 1, 0), SimpleGridLocation(2, 3, 0)));
				}
				else
				{
					ConstructionGeometry.SetGridSurface(dormerBp, new DhStramienPolygoon(SimpleGridLocation(1, 1, 0), SimpleGridLocation(2, 2, 0)));
				}

				var js = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
				InstanceTree.AddStructureItem(js, StructureItem.OpeningFilling, dormer);

				InstanceTree.AddStructureItem(dormerBp, StructureItem.ConstructionFillings, js);

				InstanceTree.AddStructureItem(roofConstruction, StructureItem.ConstructionOpenings, dormerBp);
			}

			if (chimneyPart != null)
			{
				// The chimney placement is given in fractional grid indices measured from the
				// grid's column and row counts. For example, with 3 columns and 2 rows and no
				// skylight or dormer, it lands at (2.5, 1.8).
				var xPlacement = (double)roofGrid.MatenX.Count - 0.5;
				var yPlacement = (double)roofGrid.MatenY.Count - 0.2;

				// Each branch moves the chimney away from the openings that are present: both
				// openings give x = Count - 1, a skylight alone gives x = 0.2, and a dormer alone
				// gives x = Count - 0.2. The y value stays Count - 0.2 in every case.
				if (skylight != null && dormer != null)
				{
					xPlacement = (double)roofGrid.MatenX.Count - 1;
					yPlacement = (double)roofGrid.MatenY.Count - 0.2;
				}
				else if (skylight != null)
				{
					xPlacement = 0.2;
					yPlacement = (double)roofGrid.MatenY.Count - 0.2;
				}
				else if (dormer != null)
				{
					xPlacement = (double)roofGrid.MatenX.Count - 0.2;
					yPlacement = (double)roofGrid.MatenY.Count - 0.2;
				}

				// The cast needs chimneyPart to be a DhBouwObject. A part holding
				// DakdoorvoerMetFrame becomes a roof opening with a small fixed surface, and the
				// computed placement above is then not used.
				if (((DhBouwObject)chimneyPart).GeefDeelObjectIds().Contains(BDOPB.DakdoorvoerMetFrame))
				{
					var chimneyBp = DhInstanceCreator.InstantiateRoofChimneyConstruction(buildingModel, searchModel, "Schoorsteen");
					ConstructionGeometry.SetGridSurface(chimneyBp, new DhStramienPolygoon(SimpleGridLocation(0.5, 0.6, 0), SimpleGridLocation(0.6, 0.7, 0)));
					InstanceTree.AddStructureItem(chimneyBp, StructureItem.ConstructionFillings, chimneyPart);
					InstanceTree.AddStructureItem(roofConstruction, StructureItem.ConstructionOpenings, chimneyBp);
				}
				else
				{
					// Any other chimney part is placed as a physical object at the computed point,
					// with its LinksOnderVoor reference point.
					ConstructionGeometry.SetGridPlacement(chimneyPart, new DhStramien0DPlaatsing(SimpleGridLocation(xPlacement, yPlacement, 0), eReferentiePunt.LinksOnderVoor, 0));
					InstanceTree.AddStructureItem(roofConstruction, StructureItem.ConstructionPhysicalObjects, chimneyPart);
				}
			}

			OpeningJointsManager.GenerateOpeningJoints(defaults, roofConstruction, buildingModel, searchModel, 70);

			// The roof surface is set only after the joints and openings are in place.
			ConstructionGeometry.SetGridSurface(roofConstruction, globalPolygon);
			return roofConstruction;
		}
	}
}

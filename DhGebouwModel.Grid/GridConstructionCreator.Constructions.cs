/*
 * Turns the polygons collected in GridConstructions into building-model instances: storey layouts,
 * facades or common walls, and roof planes. Each polygon is converted to world geometry through
 * the shared stramien grid and passed to the matching Create method. The result is attached to the
 * building in InstanceTree and then linked to neighbouring constructions through joints. Wall and
 * roof instances are then named and given a local angle from the horizontal direction of their
 * surface normal, measured by ClockwiseAngle. Ground-floor layout joints are found by searching
 * the walls already attached to the building, so walls must be added before layouts for those
 * joints to exist.
 */
using System;
using System.Linq;
using DhStramien;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalreLin;
using Common.Logging;
using DhInvoegen;
using LorsaLin;
using DhGeometrieBewerkingen;
using System.Dynamic;
using DhDaken;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Creates a room-face construction with the given world surface and hangs it under
        /// ParentConstruction's ConstructionRoomFaces. Inclination, local angle and orientation are
        /// copied only when the parent holds its own value (HeeftEigenWaarde), so inherited or
        /// missing values on the parent are not written onto the new instance.
        /// </summary>
        public static DhInstantie AddRoomFace(DhInstantie ParentConstruction, DhInstantiesModel buildingModel, DhModel searchModel, DhGeOppervlak RoomFaceConstructionSurface, string Name = "")
        {
            var constructionInstance = GalreLin.DhInstanceCreator.InstantiateRoomFaceConstruction(buildingModel, searchModel, Name);
            // The surface is set before the property copies and the tree insertion, so the
            // instance already has geometry when it is linked to its parent.
            ConstructionGeometry.SetWorldSurface(constructionInstance, RoomFaceConstructionSurface);

            if(ParentConstruction.Items[GalreLin.Property.ConstructionInclination] != null && ParentConstruction.Items[GalreLin.Property.ConstructionInclination].HeeftEigenWaarde)
                buildingModel.WijzigInstantieEigenschapWaarde(constructionInstance.ObjectId, GalreLin.Property.ConstructionInclination, ParentConstruction.GeefEigenschapWaarde<double>(GalreLin.Property.ConstructionInclination));
            if (ParentConstruction.Items[Property.ConstructionLocalAngle] != null && ParentConstruction.Items[Property.ConstructionLocalAngle].HeeftEigenWaarde)
                buildingModel.WijzigInstantieEigenschapWaarde(constructionInstance.ObjectId, Property.ConstructionLocalAngle, ParentConstruction.GeefEigenschapWaarde<double>(Property.ConstructionLocalAngle));
            if (ParentConstruction.Items[Property.ConstructionOrientation] != null && ParentConstruction.Items[Property.ConstructionOrientation].HeeftEigenWaarde)
                buildingModel.WijzigInstantieEigenschapWaarde(constructionInstance.ObjectId, Property.ConstructionOrientation, ParentConstruction.GeefEigenschapWaarde<string>(Property.ConstructionOrientation));

            InstanceTree.AddStructureItem(ParentConstruction, StructureItem.ConstructionRoomFaces, constructionInstance);

            return constructionInstance;
        }

        /// <summary>
        /// Creates layouts in building model based on polygons and assigns correct properties.
        /// Floor connections are added onto external walls with layout.
        /// </summary>
        /// <param name="defaults"><see cref="InstanceDefaults"/></param>
        /// <param name="buildingModel">Building in which layouts should be added</param>
        /// <param name="searchModel"><see cref="DhObject.DhModel"/></param>
        /// <param name="gridConstructions"><see cref="GridConstructions"/></param>
        /// <param name="building"><see cref="DhInstantie"/></param>
        private void AddLayouts(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, GridConstructions gridConstructions, DhInstantie building)
        {
            // Each layout polygon becomes one storey, and its position in the list decides both
            // its storey height and whether it is treated as the ground floor.
            foreach (var grid in gridConstructions.Layouts)
            {
                var index = gridConstructions.Layouts.IndexOf(grid);

                // index selects the matching entry of Grid.MatenZ, so the list of layouts and
                // MatenZ are expected to line up storey by storey; index 0 is passed as the
                // ground-floor flag.
                var layout = CreateEmptyLayout(index == 0, defaults, grid, gridConstructions.Grid.MatenZ[index].Waarde, gridConstructions.Grid, buildingModel, searchModel);

                InstanceTree.AddStructureItem(building, StructureItem.BuildingLayouts, layout);

                //Set layout surface
                ConstructionGeometry.SetGridSurface(layout, grid);

                //Set name 
                if (layout.Items[GalreLin.Property.Name(layout)] != null)
                    layout.Items[GalreLin.Property.Name(layout)].Waarde = index == 0 ? "Begane grond" : $"Verdieping {index}";

                // The ground floor collects every facade and common wall already under the
                // building and keeps those with at least one segment starting at grid height z =
                // 0, within point tolerance. Upper storeys leave joint finding to RoofMaker.
                if (index == 0)
                {
                    //Add all walls
                    var walls = new[] { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls }.SelectMany(x => InstanceTree.GetSubInstances(building, x));

                    //Find walls on ground floor
                    var gfWalls = walls.Where(wall => ConstructionGeometry.GetGridSurface(wall).Segmenten.Any(segment => Math.Abs(segment.BeginPunt.Punt.z) < DhGePunt.PuntTolerantie)).ToList();

                    //Create wall joints
                    foreach (var wall in gfWalls)
                    {
                        //Find corresponding parts
                        var wallSegments = ConstructionGeometry.GetGridSurface(wall).Segmenten;
                        // The layout's surface is read back through ConstructionGeometry, so
                        // SetGridSurface above must run before this lookup.
                        var floorSegments = ConstructionGeometry.GetGridSurface(layout).Segmenten;

                        // A wall segment counts as shared when it matches a floor segment with the
                        // same endpoints in either direction. For example, wall A→B matches floor
                        // B→A. Only the first such segment is used, so at most one joint is made
                        // per wall.
                        var gridLine = wallSegments.FirstOrDefault(wallSegment => floorSegments.Any(floorSegment => wallSegment.BeginPunt.Equals(floorSegment.BeginPunt) && wallSegment.EindPunt.Equals(floorSegment.EindPunt) || wallSegment.EindPunt.Equals(floorSegment.BeginPunt) && wallSegment.BeginPunt.Equals(floorSegment.EindPunt)));
                        // Walls that touch z = 0 but share no complete edge with this layout get
                        // no joint.
                        if (gridLine != null)
                        {
                            //Create joint
                            DhInstantie joint = null;
                            // The joint type depends only on whether the wall's part-object ids
                            // include CONST.Woningscheider, not on which structure list the wall
                            // came from.
                            if (wall.GeefDeelObjectIds().Contains(CONST.Woningscheider))
                                joint = DhInstanceCreator.InstantiateGroundFloorCommonWallJoint(buildingModel, searchModel);
                            else
                                joint = DhInstanceCreator.InstantiateGroundFloorFacadeJoint(buildingModel, searchModel);

                            ConstructionGeometry.SetGridLine(joint, gridLine);
                            // The same joint instance is attached under both the layout and the
                            // wall, so each side can reach it from its own ConstructionJoints.
                            InstanceTree.AddStructureItem(layout, StructureItem.ConstructionJoints, joint);
                            InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints, joint);
                        }
                    }
                }
                else
                {
                    //Find all possible connections
                    RoofMaker.AddLayoutWallJointsToStorey(buildingModel, searchModel, building, layout);
                }
            }
        }

        /// <summary>
        /// Creates facades/blind walls and common walls based on polygons and assigns correct properties.
        /// Windows are also added to facades if feasible.
        /// </summary>
        /// <param name="defaults"><see cref="InstanceDefaults"/></param>
        /// <param name="buildingModel">Building in which walls should be added</param>
        /// <param name="searchModel"><see cref="DhObject.DhModel"/></param>
        /// <param name="gridConstructions"><see cref="GridConstructions"/></param>
        /// <param name="building"><see cref="DhInstantie"/></param>
        /// <param name="withCommonWalls"><see cref="bool"/> If true, common walls and joints will be added to the building</param>
        /// <param name="withWindows"><see cref="bool"/> If true, facades will be constructed with support for two windows each storey</param>
        /// <param name="commonWallsAsFacade"><see cref="bool"/> If true, common walls wil be treated as facades and blind walls will be used to fill the space</param>
        private void AddWalls(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, GridConstructions gridConstructions, DhInstantie building, bool withCommonWalls = true, bool withWindows = true, bool commonWallsAsFacade = false)
        {
            m_Logger.Info($"AddWalls: start");

            // This one joint list is passed to AddExteriorWallJoints for every wall in the loop,
            // so every lookup shares it.
            DhBasisGuidLijst allJoints = new DhBasisGuidLijst();
            foreach (var grid in gridConstructions.Walls)
            {
                m_Logger.Info($"AddWalls: processing {gridConstructions.Walls.IndexOf(grid)}");

                DhInstantie outer = null;
                // A wall is a facade unless every begin point lies on the first x grid line (max x
                // below tolerance) or every begin point lies on the last one (min x above
                // MatenX.Count). For example, with three X measures, a wall whose points all have
                // x = 0 or all have x = 3 becomes a common wall.
                var isOuter = !(grid.Segmenten.Max(segment => segment.BeginPunt.Punt.x) < DhGePunt.PuntTolerantie) && !(grid.Segmenten.Min(segment => segment.BeginPunt.Punt.x) > gridConstructions.Grid.MatenX.Count - DhGePunt.PuntTolerantie);

                if (commonWallsAsFacade)
                    isOuter = true;

                if (isOuter)
                {
                    m_Logger.Info($"AddWalls: detected facade");

                    var points = grid.Segmenten.SelectMany(segment => segment.GeefBepalendePunten()).ToList();
                    // Points are sorted by their grid z, and only the lowest and highest are
                    // converted to world height through BerekenLokatie. The facade height is their
                    // difference.
                    var minHeight = points.OrderBy(p => p.Punt.z).First().BerekenLokatie(gridConstructions.Grid, new DhStramienParameters()).z;
                    var maxHeight = points.OrderBy(p => p.Punt.z).Last().BerekenLokatie(gridConstructions.Grid, new DhStramienParameters()).z;
                    // Horizontal segments are those whose begin and end grid heights differ by
                    // less than the point tolerance.
                    var horizontalSegments = grid.Segmenten.Where(segment => Math.Abs(segment.BeginPunt.Punt.z - segment.EindPunt.Punt.z) < DhGePunt.PuntTolerantie).ToList();
                    double horizontalSegmentLength = 0;
                    bool isAsciiFacade = false;
                    double totalFacadeHeightMM = maxHeight - minHeight;
                    // The height divided by 2600, rounded, gives the storey count; for example,
                    // 5200 gives 2 and 1200 gives 0. A count of 0 rules out the ascii facade.
                    var amountOfFloors = (int)Math.Round(totalFacadeHeightMM / 2600);
                    if (horizontalSegments.Count != 0)
                    {
                        // The world length of the first horizontal segment sets the facade width.
                        // It stays 0 when there are no horizontal segments, and that 0 then
                        // reaches the blind facade grid.
                        horizontalSegmentLength = horizontalSegments.First().BeginPunt.BerekenLokatie(gridConstructions.Grid, new DhStramienParameters()).Afstand(horizontalSegments.First().EindPunt.BerekenLokatie(gridConstructions.Grid, new DhStramienParameters()));
                        // The ascii facade is used only when the width exceeds 1200, the grid
                        // polygon has a Count of 4, at least one storey was counted, and exactly
                        // two horizontal segments exist. Any other shape falls back to a blind
                        // facade.
                        isAsciiFacade = horizontalSegmentLength > 1200 && grid.Count == 4 && amountOfFloors > 0 && horizontalSegments.Count() == 2;
                    }

                    if (isAsciiFacade)
                    {
                        var width = (int)Math.Round(horizontalSegmentLength / 1500);
                        if (width == 0)
                            continue;

                        //Determine position of gaps
                        DhGePolygoon surface = grid.BerekenPolygoon(gridConstructions.Grid, new DhStramienParameters());
                        // A polygon with zero bounding-box height counts as a flat-roof layout.
                        // For that case, the orientation of its plane decides which mirrored
                        // pattern and column widths are used.
                        var isFlatRoofLayout = surface.BoundingBox.Hoogte < DhGePunt.PuntTolerantie;
                        var layoutIsRearFlatRoof = false;
                        if (isFlatRoofLayout)
                        {
                            var solidSurface = ConstructionGeometry.PolygonToSurface(surface);
                            if (solidSurface != null)
                                layoutIsRearFlatRoof = DetermineOrientation(solidSurface.BasisVlak as DhGeBasisVlakPlat) == RoofOrientation.Rear;
                        }

                        // ascii, so in reversed order
                        var firstUpperPattern = isFlatRoofLayout ? layoutIsRearFlatRoof ? 
                                                ".....\n" +
                                                ".d.w.\n" +
                                                ".d...\n":
                                                ".....\n" +
                                                ".w.d.\n" +
                                                "...d.\n":
                                                ".....\n" +
                                                ".w.w.\n" +
                                                ".....\n";

                        // The pattern has five characters per row and three rows per storey. The
                        // plain block is repeated for amountOfFloors - 1 storeys, and the chosen
                        // firstUpperPattern is appended last. For example, two storeys give six
                        // lines.
                        var pattern = string.Join("", Enumerable.Repeat(".....\n" +
                                                                        ".w.w.\n" +
                                                                        ".....\n", amountOfFloors - 1)) +
                                                                        firstUpperPattern;
                      
                        // Without windows, both the repeated block and the last block are rebuilt
                        // from dots only. The storey and row counts stay the same, so the row
                        // measures still match.
                        if (!withWindows)
                        {
                            firstUpperPattern = ".....\n" +
                                                ".....\n" +
                                                ".....\n";

                            pattern = string.Join("", Enumerable.Repeat(".....\n" +
                                                                        ".....\n" +
                                                                        ".....\n", amountOfFloors - 1)) +
                                                                        firstUpperPattern;

                        }

                        // Each storey gets an equal share of the total height; for example, 5200
                        // over 2 storeys gives 2600.
                        double floorHeight = totalFacadeHeightMM / amountOfFloors;
                        // The five column widths always sum to the facade width. For width 5000
                        // they are 600, 1200, 1000, 1000, 1200.
                        var measuresBase = new double[]
                        {
                            600,
                            horizontalSegmentLength - 3800,
                            1000,
                            1000,
                            1200
                        };

                        if (layoutIsRearFlatRoof && isFlatRoofLayout && isAsciiFacade)
                        {
                            // The rear flat-roof case uses the same widths in reverse order. Width
                            // 5000 becomes 1200, 1000, 1000, 1200, 600, which mirrors the mirrored
                            // 'd' columns in the pattern.
                            measuresBase = new double[]
                            {
                                1200,
                                1000,
                                1000,
                                horizontalSegmentLength - 3800,
                                600,
                            };

                        }

                        // Each storey's three row heights sum to floorHeight. The first band is
                        // 500, 1700, fh - 2200, and every later band is 850, fh - 1150, 300. With
                        // fh 2600 that gives 500, 1700, 400 and then 850, 1450, 300.
                        var widthMeasures = new double[]
                        {
                            500,
                            1700,
                            floorHeight - 2200,
                        }.Concat(Enumerable.Repeat(new double[]
                            {
                                850,
                                floorHeight - 1150,
                                300,
                            }, amountOfFloors - 1)
                                .SelectMany(measures => measures)).ToArray();

                        // If any row height is negative (floorHeight below 2200 mm), the rows fall
                        // back to a three-row band of 200, fh - 400, 200 per storey, which still sums
                        // to floorHeight.
                        if (widthMeasures.Where((x) => { return x < 0;}).ToList().Count != 0)
                        {
                            widthMeasures = Enumerable.Repeat(new double[]
                            {
                            200,
                            floorHeight - 400,
                            200,
                            }, amountOfFloors).SelectMany(measures => measures).ToArray();
                        }
                        // Facades narrower than 4300 keep only the first three characters of every
                        // pattern line, and the lines are rejoined without a trailing newline. The
                        // three column widths still sum to the width; for example, width 3000
                        // gives 600, 1800, 600.
                        if (horizontalSegmentLength < 4300)
                        {
                            var newPattern = string.Join("\n", pattern.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Substring(0, 3)));
                            
                            pattern = newPattern;
                            measuresBase = new double[]
                            {
                            600,
                            horizontalSegmentLength - 1200,
                            600,
                            };
                        }
                        m_Logger.Info($"AddWalls: creating ascii facade");
                        // The pattern's line and column counts have to agree with widthMeasures
                        // and measuresBase. Both were built from the same storey count and the
                        // same width branch above.
                        outer = CreateAsciiFacade(defaults, pattern, measuresBase, widthMeasures, buildingModel, searchModel);
                    }
                    else
                    {
                        m_Logger.Info($"AddWalls: creating blind facade");
                        // The blind facade is a single cell whose size is the facade width and
                        // height.
                        outer = CreateBlindFacade(defaults, Grid(new[] { horizontalSegmentLength },
                                                                                         new[] { totalFacadeHeightMM }),
                                                                                        buildingModel, searchModel);
                    }

                    //Default facade wall values
                    if (outer.Items[Property.ConstructionInclination] != null)
                        outer.Items[Property.ConstructionInclination].Waarde = 90d;
                    // Both ascii and blind facades get inclination 90 and the same alignment, but
                    // only where those properties exist on the instance.
                    if (outer.Items[Property.ConstructionAlignment] != null)
                        outer.Items[Property.ConstructionAlignment].Waarde = "buitenkant binnenblad";

                    // The facade is attached to the building before its grid surface and joints
                    // are set, which is also the order later AddLayouts lookups rely on.
                    InstanceTree.AddStructureItem(building, StructureItem.BuildingFacades, outer);

                    //Add grid line
                    ConstructionGeometry.SetGridSurface(outer, grid);

                    //Add joints with bordering walls
                    AddExteriorWallJoints(grid, outer, buildingModel, searchModel, allJoints);
                }
                else
                {
                    m_Logger.Info($"AddWalls: detected common wall");

                    // When withCommonWalls is false, nothing is created here. outer stays null,
                    // and DetermineOrientation below returns without doing anything.
                    if (withCommonWalls)
                    {
                        //Common walls need local axes in YZ
                        DhGePolygoon surface = grid.BerekenPolygoon(gridConstructions.Grid, new DhStramienParameters());
                        // The plane is rebuilt at the polygon's first point with the polygon's
                        // normal, and its axes are adjusted so Y points upward. The world polygon
                        // is then expressed in that plane's coordinates.
                        DhGePolygoon localSurface = EnsureYAxisIsPointedUpwards(new DhGeBasisVlakPlat(surface.GeefBasisVlak().Normaal, surface.PolylijnPunten.First())).TransformeerNaarLokaal(surface);
                        // Shifting by the negated bounding-box minimum places the lower-left
                        // corner at the origin, so the grid built from it starts at zero.
                        localSurface.Transformeer(new DhGeTransformatie(new DhGePunt(-localSurface.BoundingBox.XMin, -localSurface.BoundingBox.YMin, 0)));

                        // A grid is derived from the local polygon itself, and the polygon is then
                        // re-expressed in that grid's coordinates for CreateCommonWall.
                        var mockGrid = GridFromPolygon(localSurface);
                        var mockGridPolygon = ToGridCoordinates(localSurface, mockGrid);

                        //Add common wall
                        var joint = CreateCommonWall(defaults, mockGrid, buildingModel, searchModel, mockGridPolygon);
                        m_Logger.Info($"AddWalls: created common wall");

                        // Despite its name, joint holds the new common-wall instance, which is
                        // filed under BuildingCommonWalls.
                        InstanceTree.AddStructureItem(building, StructureItem.BuildingCommonWalls, joint);
                        m_Logger.Info($"AddWalls: added common wall to building");

                        //Add grid line
                        ConstructionGeometry.SetGridSurface(joint, grid);

                        //Add joints with bordering walls
                        AddExteriorWallJoints(grid, joint, buildingModel, searchModel, allJoints);
                        m_Logger.Info($"AddWalls: added joints");

                        outer = joint;
                    }
                }

                // The name prefix follows isOuter. When commonWallsAsFacade is set, every wall is
                // named as a facade.
                DetermineOrientation(outer, isOuter ? "Gevel" : "WSW");
            }
        }

        /// <summary>
        /// Determines orientation <see cref="RoofOrientation"/> based on angle against -y-axis by surface normal
        /// </summary>
        public static void DetermineOrientation(DhInstantie wall, string constructionType)
        {
            // A null wall, such as a skipped common wall, is ignored, so callers need no null
            // check.
            if (wall == null)
                return;

            var surface = ConstructionGeometry.GetWorldSurface(wall);
            var normal = (surface.BasisVlak as DhGeBasisVlakPlat).Normaal;

            // Only the horizontal part of the normal is compared against -Y, and the result is
            // converted to degrees in the range 0 to 360. A normal facing -Y gives 0, and one
            // facing +X gives 90.
            var angle = ClockwiseAngle(new DhGeRichting(normal.x, normal.y, 0).Genormaliseerd(), -DhGeRichting.YAs()) * 180 / Math.PI;

            // The name becomes the construction type, a space, and the orientation label. A None
            // orientation gives an empty label, leaving a trailing space.
            if (wall.Items[Property.Name(wall)] != null)
            {
                var orientationEnum = DetermineOrientation(surface.BasisVlak as DhGeBasisVlakPlat);
                wall.Items[Property.Name(wall)].Waarde = constructionType + " " + RoofOrientationDisplayName(orientationEnum);
            }

            // A NaN angle, which arises when the normal has no horizontal part, leaves the
            // existing local angle untouched.
            if(wall.Items[Property.ConstructionLocalAngle] != null && !double.IsNaN(angle))
                wall.Items[Property.ConstructionLocalAngle].Waarde = angle;
        }

        /// <summary>
        /// Maps each orientation to its Dutch label. Any value not listed, including None, maps to
        /// an empty string.
        /// </summary>
        private static string RoofOrientationDisplayName(RoofOrientation orientation)
        {
             switch (orientation)
            {
                case RoofOrientation.Front: return "voor";
                case RoofOrientation.Rear: return "achter";
                case RoofOrientation.Left: return "links";
                case RoofOrientation.Right: return "rechts";
                case RoofOrientation.Flat: return "plat";
                default: return "";
            }
        }
        /// <summary>
        /// Determines orientation <see cref="RoofOrientation"/> based on angle against -y-axis by surface normal
        /// </summary>
        private static RoofOrientation DetermineOrientation(DhGeBasisVlakPlat surface)
        {
            // Without a flat plane, for example when the cast from BasisVlak fails, the result is
            // None.
            if (surface == null)
                return RoofOrientation.None;

            var normal = surface.Normaal;
            var angle = ClockwiseAngle(new DhGeRichting(normal.x, normal.y, 0).Genormaliseerd(), -DhGeRichting.YAs()) * 180 / Math.PI;

            RoofOrientation orientation;
            // The quadrants are centred on -Y. Angles up to 45 or from 315 give Front, the open
            // range 45 to 135 gives Right, 135 to 225 inclusive gives Rear, and the rest gives
            // Left. For example, a normal facing +Y gives 180, which is Rear.
            if (angle <= 45 || angle >= 315) { orientation = RoofOrientation.Front; }
            else if (angle > 45 && angle < 135) { orientation = RoofOrientation.Right; }
            else if (angle >= 135 && angle <= 225) { orientation = RoofOrientation.Rear; }
            else { orientation = RoofOrientation.Left; }
            
            //No angle and parallel with z
            if (angle.Equals(double.NaN) || DhDakUtils.isCodirectionalTo(normal, DhGeRichting.ZAs()))
                orientation = RoofOrientation.Flat;

            return orientation;
        }

        /// <summary>
        /// Creates joints between grid lines and <see cref="DhInstantie"/>s. Also sets correct properties.
        /// </summary>
        /// <param name="buildingModel">Building in which joints should be added</param>
        /// <param name="searchModel"><see cref="DhObject.DhModel"/></param>
        /// <param name="allJoints"><see cref="DhBasisGuidLijst"/></param>
        public static void AddExteriorWallJoints(DhStramienPolygoon gridFacade, DhInstantie instance, DhInstantiesModel buildingModel, DhModel searchModel, DhBasisGuidLijst allJoints)
        {
            // Only vertical edges of the wall polygon are considered. Horizontal and sloped
            // segments never receive exterior wall joints here.
            foreach (var segment in gridFacade.Segmenten)
            {
                DhGeRichting direction = new DhGeRichting(segment.EindPunt.Punt.x - segment.BeginPunt.Punt.x,
                                                          segment.EindPunt.Punt.y - segment.BeginPunt.Punt.y,
                                                          segment.EindPunt.Punt.z - segment.BeginPunt.Punt.z);
                // The direction is built from grid coordinates, not world coordinates, before the
                // parallel test.
                direction.Normaliseer();

                if (direction.IsParallel(DhGeRichting.ZAs()))
                {
                    DhStramienLijnSegment contextualGridLine = new DhStramienLijnSegment(segment.BeginPunt, segment.EindPunt);

                    // Joints matching the wall-wall credentials on this vertical grid line are
                    // looked up using the shared joint list. Every returned joint is attached
                    // under the given instance.
                    foreach (var joint in ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.ExteriorWallWall, contextualGridLine, allJoints, buildingModel, searchModel, false))
                    {
                        InstanceTree.AddStructureItem(instance, StructureItem.ConstructionJoints, joint);
                    }
                }
            }
        }

        /// <summary>
        /// Creates roof planes based on polygons and assigns correct properties.
        /// Solar panels are added to roof planes if <see cref="DwellingConstructionRoofOverride.SolarPanel"/> is provided
        /// </summary>
        /// <param name="gridConstructions"><see cref="GridConstructions"/></param>
        /// <param name="buildingModel">Building in which roofs should be added</param>
        /// <param name="searchModel"><see cref="DhObject.DhModel"/></param>
        /// <param name="building"><see cref="DhInstantie"/></param>
        public static void AddRoofs(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, GridConstructions gridConstructions, DhInstantie building)
        {
            foreach (var roofData in gridConstructions.Roofs)
            {
                // Item1 is the roof's grid polygon. It is converted to world coordinates here, and
                // later passed to the create methods together with Item2 and Item3.
                var surface = roofData.Item1.BerekenPolygoon(gridConstructions.Grid, new DhStramienParameters());

                // The inclination is the angle between the plane normal and +Z in degrees; for
                // example, a normal of (0, 0, 1) gives 0.
                var inclinationAngle = Math.Acos(surface.GeefBasisVlak().Normaal.InProduct(DhGeRichting.ZAs())) * 180 / Math.PI;
                // height is the length of the segment with the lowest top, with the smallest depth
                // breaking ties. depth is the length of the segment that spans the largest
                // bounding-box depth.
                var height = surface.Segmenten.OrderBy(segment => segment.BerekenBoundingBox().ZMax).ThenBy(segment => segment.BerekenBoundingBox().Diepte).First().Lengte();
                var depth = surface.Segmenten.OrderBy(segment => segment.BerekenBoundingBox().Diepte).Last().Lengte();

                DhInstantie skylight = null;
                DhInstantie dormer = null;
                bool dormerIsLarge = false;
                DhInstantie chimney = null;
                DhInstantie solarPanel = null;
                var orientation = DetermineOrientation(surface.GeefBasisVlak());
                // The first override whose RoofType equals this plane's orientation supplies the
                // dormer, skylight, chimney and solar panel. Without a matching override, all of
                // them stay null.
                var roofOverride = gridConstructions.Overrides?.Where((x) => { return x.RoofType == orientation;})?.FirstOrDefault();
                if(roofOverride != null)
                {
                    dormer = roofOverride.Dormer;
                    dormerIsLarge = roofOverride.DormerIsLarge;
                    skylight = roofOverride.Skylight;
                    chimney = roofOverride.Chimney;
                    solarPanel = roofOverride.SolarPanel;
                }

                DhInstantie roof = null;
                // Only an inclination of exactly 0 produces a flat roof. Every other angle builds
                // a sloped plane with a table grid.
                if (inclinationAngle == 0)
                {
                    roof = CreateFlatRoofPlane(defaults, FlatRoofPlaneTestGrid(height, depth), buildingModel, building, searchModel, roofData.Item1, roofData.Item2, roofData.Item3, skylight != null, chimney, solarPanel);
                }
                else
                {
                    // The base measures always sum to height, in tenths. Skylight and dormer
                    // together give 1, 5, 1, 2, 1; skylight alone gives 7, 2, 1; a small dormer
                    // gives 1, 5, 4; a large one gives 1, 8, 1.
                    var measuresBase = new[]
                    {
                        height
                    };

                    if (skylight != null && dormer != null)
                    {
                        measuresBase = new[]
                        {
                            height / 10,
                            height * 5 / 10,
                            height / 10,
                            height * 2 / 10,
                            height / 10
                        };
                    }
                    else if (skylight != null)
                    {
                        measuresBase = new[]
                        {
                            height * 7 / 10,
                            height * 2 / 10,
                            height / 10,
                        };
                    }
                    else if (dormer != null)
                    {
                        if (!dormerIsLarge)
                        {
                            measuresBase = new[]
                            {
                                height / 10,
                                height * 5 / 10,
                                height * 4 / 10
                            };
                        }
                        else
                        {
                            measuresBase = new[]
                            {
                                height / 10,
                                height * 8 / 10,
                                height / 10
                            };
                        }
                    }

                    // The plan depth divided by the sine of the inclination gives the length along
                    // the slope. For example, depth 3000 at 30 degrees gives 6000.
                    var widthMeasures = new[]
                    {
                        surface.BoundingBox.Diepte / Math.Sin(inclinationAngle * Math.PI / 180)
                    };

                    // The slope length is split into tenths that always sum to it: 2, 1, 2, 5 with
                    // both features, 3, 2, 5 with only a skylight, and 2, 3, 5 with only a dormer.
                    // With a skylight only and a slope length of 6000, this gives 1800, 1200,
                    // 3000.
                    if (skylight != null && dormer != null)
                    {
                        widthMeasures = new[]
                        {
                            widthMeasures[0] * 2 / 10,
                            widthMeasures[0] / 10,
                            widthMeasures[0] * 2 / 10,
                            widthMeasures[0] * 5 / 10
                        };
                    }
                    else if (skylight != null)
                    {
                        widthMeasures = new[]
                        {
                            widthMeasures[0] * 3 / 10,
                            widthMeasures[0] * 2 / 10,
                            widthMeasures[0] * 5 / 10
                        };
                    }
                    else if (dormer != null)
                    {
                        widthMeasures = new[]
                        {
                            widthMeasures[0] * 2 / 10,
                            widthMeasures[0] * 3 / 10,
                            widthMeasures[0] * 5 / 10
                        };
                    }

                    var tableModel = Grid(measuresBase, widthMeasures);
                    roof = CreateRoofPlane(defaults, tableModel, buildingModel, searchModel, building, roofData.Item1, roofData.Item2, roofData.Item3, inclinationAngle, dormer, skylight, chimney, solarPanel);
                }

                // The roof is attached to the building before solar panels are added, and
                // AddSolarPanelsToRoof receives the attached roof.
                InstanceTree.AddStructureItem(building, StructureItem.BuildingRoofs, roof);
                if (solarPanel != null)
                {
                    RoofMaker.AddSolarPanelsToRoof(defaults, roof, buildingModel, searchModel);
                }

                var normal = (ConstructionGeometry.GetWorldSurface(roof).BasisVlak as DhGeBasisVlakPlat).Normaal;

                // The computed inclination is written after creation, so it replaces whatever
                // value the create method left.
                if (roof.Items[Property.ConstructionInclination] != null)
                        roof.Items[Property.ConstructionInclination].Waarde = inclinationAngle;

                DetermineOrientation(roof, "Dak");
            }

            // Post-processing runs once, after every roof plane has been created and attached.
            RoofMaker.PostProcesRoofs(building, buildingModel, searchModel);
        }

        /// <summary>
        /// Calculates angle between two vectors in a clockwise fashion (0 - 2 Pi)
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public static double ClockwiseAngle(DhGeRichting v1, DhGeRichting v2)
        {
            // Only x and y are used, so any z components are ignored and the angle lies in the
            // horizontal plane.
            double dot = (v1).x * (v2).x + (v1).y * (v2).y;
            double det = (v1).x * (v2).y - (v1).y * (v2).x;
            // Negating atan2 turns the counter-clockwise angle into a clockwise one, and adding 2π
            // moves negative results into 0 to 2π. For example, v1 = (-1, 0) against v2 = (0, -1)
            // gives det 1, atan2 π/2, negated -π/2, and finally 3π/2, which is 270 degrees.
            double angle = -Math.Atan2(det, dot);
            if (angle < 0)
                angle += 2 * Math.PI;

            return angle;
        }
    }
}

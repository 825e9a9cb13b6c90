/*
 * Brings a detailed building model back in line with its own geometry by recomputing derived
 * properties from the current world surfaces and grids. UpdateDwelling drives every pass. It
 * returns at once for classic models and otherwise deletes DhsKOZ fillings from layout openings.
 * Then, inside one cache-user context, it snaps layout grids onto the building grid and rescales
 * measurements, angles, joint lengths and window sizes of each wall, facade, layout and roof.
 * After that it runs the remaining passes in a fixed order: layout heights, chimney frames, wall
 * joints, joint lines, window insertions, stair openings and heights, inclinations, overhangs,
 * building totals, gross volume, energy, rooms and solar panels. Every helper writes straight into
 * instances of the passed building model, so later passes read what earlier ones stored.
 */
namespace Stramien.Gebouw
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using LorsaLin;
  using DhDaken;
  using DorviNo;
  using DhGebouwModel;
  using DhGebouwModel.Grid;
  using DhGeometrie;
  using TelroRix;
  using DhObject;
  using FenteNia;
  using LantaLio;
  using DhStramien;
  using GalreLin;
  using Stramien.Gevel;
  using Stramien.Indeling;
  using Stramien.Ruimte;

  /// <summary>
  /// Solves inconsistencies in a <see cref="DhInstantiesModel.ModelType">detailed</see> model in the model itself.
  /// </summary>
  public class DwellingSanitizer
  {
    /// <summary>
    /// Sanitizes a model of type <see cref="InstantiesModelType.Detail"/>.
    /// </summary>
    /// <param name="dwelling">
    /// The dwelling instance of which the model consists.
    /// </param>
    /// <param name="buildingModel">
    /// The instances model.
    /// </param>
    /// <param name="searchModel">
    /// The search model.
    /// </param>
    public static void UpdateDwelling(DhInstantie dwelling, DhInstantiesModel buildingModel, DhModel searchModel, DhGeGeometrie DhgUit = null)
    {
      // Only non-classic models are processed; for a Klassiek model nothing at all is changed, not
      // even the filling relations.
      if (buildingModel.ModelType == InstantiesModelType.Klassiek)
      {
        return;
      }

      // Runs first and outside the cache context, so none of the later passes see the deleted
      // DhsKOZ fillings.
      FixStructureItemRelations(dwelling.Typed<IBuilding>(), buildingModel);
      // All grid and geometry reads below happen while this context object is alive; it is
      // disposed when the block ends.
      using (new DhCacheUserContext())
      {
        ConstructionGeometry.GetGrid(dwelling);
        // Snapping layout grid lines to building grid lines happens before any sizes are derived,
        // so the window and height passes below work on the snapped values.
        AlignLayoutGridMeasurementsWithDwellingMeasurements(dwelling.Typed<IBuilding>(), buildingModel);

        // update windows size
        foreach (DhInstantie construction in new[] { StructureItem.BuildingCommonWalls, StructureItem.BuildingFacades, StructureItem.BuildingLayouts, StructureItem.BuildingRoofs }.SelectMany(structureItem => dwelling.GetSubInstances(structureItem)))
        {
          // Common walls, facades, layouts and roofs are handled in that order of structure items;
          // the world surface gives both the bounding box used as new total size and the plane
          // normal used for the angle, and the cast of its base surface throws if that surface is
          // not a flat plane.
          DhGeOppervlak surface = ConstructionGeometry.GetWorldSurface(construction);
          DhGeBoundingBox bbox = surface.Buitenkant.BoundingBox;
          DhGeRichting normal = ((DhGeBasisVlakPlat)surface.BasisVlak).Normaal;
          // The angle is only written when the construction already has a local angle item and the
          // surface is not horizontal: a normal with |z| near 1, as on a floor, flattens to an
          // almost zero vector with no meaningful direction.
          if ((construction.Items[Property.ConstructionLocalAngle] != null) && (Math.Abs(normal.z) < (1 - DhGePunt.PuntTolerantie)))
          {
            // The normal is flattened onto the xy plane, normalized and measured against the
            // negative y axis by ClockwiseAngle, then converted from radians to degrees; a normal
            // pointing along -y gives 0, and a result of pi/2 radians is stored as 90.
            double angle = GridConstructionCreator.ClockwiseAngle(new DhGeRichting(normal.x, normal.y, 0).Genormaliseerd(), -DhGeRichting.YAs()) * 180 / Math.PI;
            construction.Set(Property.ConstructionLocalAngle, angle);
          }

          // X measurements are scaled to the box length and Y measurements to the box height, so
          // the grid totals match the surface as it is now.
          SetTotalSize(construction.Items[Property.ConstructionMeasurementsX], bbox.Lengte);
          SetTotalSize(construction.Items[Property.ConstructionMeasurementsY], bbox.Hoogte);
          // Among the nested layout constructions, only those whose part objects include
          // CONSO.HorizontaalVlak receive the parent's totals; the others keep their own
          // measurements.
          foreach (DhInstantie child in construction.GetSubInstances(StructureItem.LayoutConstructions))
          {
            if (child.GeefDeelObjectIds().Contains(CONSO.HorizontaalVlak))
            {
              SetTotalSize(child.Items[Property.ConstructionMeasurementsX], bbox.Lengte);
              SetTotalSize(child.Items[Property.ConstructionMeasurementsY], bbox.Hoogte);
            }
          }

          // update joint length
          foreach (var joint in construction.GetSubInstances(StructureItem.ConstructionJoints))
          {
            // Null joints and joints without a world line are skipped, which leaves their earlier
            // JointLength in place.
            if (joint != null)
            {
              DhGeSegment line = ConstructionGeometry.GetWorldLine(joint);
              if (line != null)
              {
                joint.ZetEigenschap(Property.JointLength, line.Lengte());
              }
            }
          }

          // Window sizes are derived after this construction's measurements were rescaled, from
          // the grid returned for it at this point.
          UpdateWindowSizes(construction, buildingModel, ConstructionGeometry.GetGrid(construction));
        }

        // Layout storey heights are fitted before the joint and stair passes, which read the
        // layout grids.
        UpdateLayoutHeights(dwelling.Typed<IBuilding>());

        // Chimney frames are updated per roof before the layout joint passes.
        UpdateChimneyFrames(dwelling, buildingModel, searchModel);
        foreach (DhInstantie layout in dwelling.Typed<IBuilding>().Layouts().Instances())
        {
          // For each layout, inner-wall to outer-wall joints are updated before inner-wall to
          // inner-wall joints.
          DhIndelingDeel.UpdateInnerwallOuterwallJoints(layout, dwelling, buildingModel, searchModel);
          DhIndelingDeel.UpdateInnerwallInnerwallJoints(layout, dwelling, buildingModel, searchModel);
        }

        // Joint line properties are refreshed after the layout joints above have been updated.
        UpdateJointPropertiesAndSizes(dwelling, buildingModel, searchModel);
        UpdateWindowInsertions(dwelling, buildingModel, searchModel);
        // Stair holes are rebuilt before stair heights are set; both read layout grids already
        // adjusted by UpdateLayoutHeights.
        UpdateStairsOpenings(dwelling, buildingModel, searchModel);
        UpdateStairsHeight(dwelling.Typed<IBuilding>());
        // Inclinations are computed here from the final world surfaces; UpdateWindowSizes above
        // read ConstructionInclination before this pass, so it saw the value stored before this
        // run.
        UpdateInclinations(dwelling.Typed<IBuilding>());
        // Overhang obstructions are updated after the stair and inclination passes.
        DhBelemmeringOverstek.Update(dwelling, buildingModel, searchModel);

        // Properties for dwelling instance.
        List<int> xMeasurements = ((string)dwelling.Items[Property.MeasurementsX(dwelling)].Waarde).Split(';').Select(int.Parse).ToList();
        // Each dimension is a semicolon-separated string of integers whose sum is the overall
        // size, for example "3000;2400;3600" gives 9000; int.Parse throws on an empty string or
        // empty entries, so these strings must hold only numbers.
        List<int> yMeasurements = ((string)dwelling.Items[Property.MeasurementsY(dwelling)].Waarde).Split(';').Select(int.Parse).ToList();
        List<int> zMeasurements = ((string)dwelling.Items[Property.MeasurementsZ(dwelling)].Waarde).Split(';').Select(int.Parse).ToList();

        // The three totals are stored as doubles on the building room group instance, not on the
        // dwelling itself.
        DhInstantie buildingRoomGroup = dwelling.Typed<IBuilding>().BuildingRoomGroup().Instance;
        buildingRoomGroup.ZetEigenschap(Property.BuildingWidth, (double)xMeasurements.Sum());
        buildingRoomGroup.ZetEigenschap(Property.BuildingLength, (double)yMeasurements.Sum());
        buildingRoomGroup.ZetEigenschap(Property.BuildingHeight, (double)zMeasurements.Sum());

        // gross volume
        double grossVolume = dwelling.Typed<IBuilding>().Roofs().Select(roof =>
        {
          // Each roof adds the area of its world surface projected onto a default flat plane,
          // times the mid height of its bounding box, that is the volume of a prism from z = 0 up
          // to the roof's middle.
          DhGeOppervlak worldSurface = ConstructionGeometry.GetWorldSurface(roof.Instance);
          var projectedWorldSurface = worldSurface.Projecteer(new DhGeBasisVlakPlat()) as DhGeOppervlak;
          double worldZ = (worldSurface.BoundingBox.ZMin + worldSurface.BoundingBox.ZMax) / 2d;
          // The triple division scales by 10^9; an area of 50,000,000 with a mid height of 4,000
          // gives 200,000,000,000 / 1,000,000,000 = 200.
          return projectedWorldSurface.Oppervlakte() * worldZ / 1000d / 1000d / 1000d;
        }).Sum();
        buildingRoomGroup.ZetEigenschap(Property.BuildingGrossVolume, grossVolume);

        // Energy data is updated after the building totals; missing unheated zone and perimeter
        // instances are created here.
        UpdateEnergy(dwelling.Typed<IBuilding>(), buildingModel, searchModel);

        // rooms and surfaces
        var skanRuimteManager = new DhRuimteManager();
        // Rooms are updated near the end so they see the final geometry; the optional DhgUit
        // geometry is passed on unchanged.
        skanRuimteManager.UpdateRooms(dwelling, buildingModel, searchModel, DhgUit);
        // Solar panels come last and need the roof angles and inclinations set above.
        UpdateSolarPanelSystems(dwelling.Typed<IBuilding>(), buildingModel, searchModel);
      }
    }

    /// <summary>
    /// Deletes every filling of class DhsKOZ under the openings of each layout; the fillings are
    /// copied with ToList first so that the loop does not enumerate a collection that the deletion
    /// may change.
    /// </summary>
    private static void FixStructureItemRelations(ITypedInstance<IBuilding> dwelling, DhInstantiesModel buildingModel)
    {
      foreach (ITypedInstance<ILayoutConstruction> layout in dwelling.Layouts())
      {
        foreach (ITypedInstance<IOpeningConstruction> opening in layout.Openings())
        {
          foreach (ITypedInstance<IBuildingPart> filling in opening.Fillings().ToList())
          {
            if (filling.Instance.Klasse == DhDbKlasseEnum.DhsKOZ)
            {
              buildingModel.VerwijderInstantie(filling.Instance.ObjectId);
            }
          }
        }
      }
    }

    /// <summary>
    /// Snaps each layout's X and Y grid lines onto nearby building grid lines. Per dimension it
    /// walks the layout measurements as cumulative positions that start at the layout's world
    /// offset, and moves a cursor forward through the building measurements. Whenever a layout line
    /// lies within 5 units of a building line, that layout measurement is lengthened or shortened
    /// by the gap. Only modified layouts get their grid properties written back.
    /// </summary>
    private static void AlignLayoutGridMeasurementsWithDwellingMeasurements(ITypedInstance<IBuilding> dwelling, DhInstantiesModel buildingModel)
    {
      const double DifferenceTolerance = 5;

      DhStramienObject buildingGrid = ConstructionGeometry.GetGrid(dwelling.Instance);
      foreach (ITypedInstance<ILayoutConstruction> layout in dwelling.Layouts())
      {
        DhStramienObject layoutGrid = ConstructionGeometry.GetGrid(layout.Instance);
        bool modified = false;

        // Transforming the origin yields the layout's world offset, which is where its first grid
        // line lies.
        DhGePunt translation = ConstructionGeometry.GetTopLevelConstructionTransformation(layout.Instance, false) * new DhGePunt();
        foreach (string dimension in new[] { "x", "y" })
        {
          List<DhStramienMaat> layoutMeasurements;
          List<DhStramienMaat> buildingMeasurements;
          double layoutBeginLocation = 0;

          if (dimension == "x")
          {
            layoutMeasurements = layoutGrid.MatenX;
            buildingMeasurements = buildingGrid.MatenX;
            layoutBeginLocation = translation.x;
          }
          else
          {
            layoutMeasurements = layoutGrid.MatenY;
            buildingMeasurements = buildingGrid.MatenY;
            layoutBeginLocation = translation.y;
          }

          // Building positions are counted from 0, and the building cursor only moves forward, so
          // each building line is passed at most once per dimension.
          double buildingBeginLocation = 0;
          int buildingIndex = 0;

          foreach (DhStramienMaat layoutMeasurement in layoutMeasurements)
          {
            // layoutBeginLocation is now the end of this measurement, meaning the next layout grid
            // line in world terms.
            layoutBeginLocation += layoutMeasurement.Waarde;
            double differenceToBuilding = layoutBeginLocation - buildingBeginLocation;

            // Compared against the building line already reached: with the building line at 3000
            // and the layout line at 3004 the difference is 4, so the measurement drops by 4 and
            // the line lands on 3000.
            if (Math.Abs(differenceToBuilding) <= DifferenceTolerance)
            {
              layoutMeasurement.Waarde -= differenceToBuilding;
              layoutBeginLocation -= differenceToBuilding;
              modified = true;
              // The building cursor is not advanced after a match, since the line already
              // coincides.
              continue;
            }

            while (buildingBeginLocation < layoutBeginLocation && buildingIndex < buildingMeasurements.Count)
            {
              buildingBeginLocation += buildingMeasurements[buildingIndex].Waarde;
              buildingIndex++;
              differenceToBuilding = layoutBeginLocation - buildingBeginLocation;

              if (Math.Abs(differenceToBuilding) <= DifferenceTolerance)
              {
                layoutMeasurement.Waarde -= differenceToBuilding;
                layoutBeginLocation -= differenceToBuilding;
                modified = true;
              }
            }
          }
        }

        // FillGridProperties writes the adjusted grid back to the layout instance through the
        // building model.
        if (modified)
        {
          GridConstructionCreator.FillGridProperties(layout.Instance, layoutGrid, buildingModel);
        }
      }
    }

    /// <summary>
    /// Creates and links an unheated zone under the usage area when none exists, then recalculates
    /// the energy perimeter.
    /// </summary>
    private static void UpdateEnergy(ITypedInstance<IBuilding> dwelling, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      if (dwelling.BuildingRoomGroup().UsageArea().UnheatedZone() == null)
      {
        DhInstantie instance = DhInstanceCreator.InstantiateUnheatedZone(buildingModel, searchModel);
        buildingModel.KoppelInstantie(instance.ObjectId, dwelling.BuildingRoomGroup().UsageArea().Instance.ObjectId);
      }

      UpdateEnergyPerimeter(dwelling, buildingModel, searchModel);
    }

    /// <summary>
    /// calculate the angle of the constructions that may have an inclination (they have points with different z values)
    /// </summary>
    /// <param name="dwelling">
    /// Dwelling to calculate the angle from.
    /// </param>
    private static void UpdateInclinations(ITypedInstance<IBuilding> dwelling)
    {
      foreach (ITypedInstance<ILayoutConstruction> layout in dwelling.Layouts())
      {
        // A layout is itself a construction, so it gets an inclination as well as each of its
        // layout constructions.
        UpdateInclinations(layout);
        foreach (ITypedInstance<IConstruction> construction in layout.LayoutConstructions())
        {
          UpdateInclinations(construction);
        }
      }

      foreach (ITypedInstance<IRoofConstruction> roof in dwelling.Roofs())
      {
        UpdateInclinations(roof);
      }

      foreach (ITypedInstance<IConstruction> facade in dwelling.Facades())
      {
        UpdateInclinations(facade);
      }

      foreach (ITypedInstance<IConstruction> commonWall in dwelling.CommonWalls())
      {
        UpdateInclinations(commonWall);
      }

      foreach (ITypedInstance<IConstruction> balcony in dwelling.Balconies())
      {
        UpdateInclinations(balcony);
      }
    }

    /// <summary>
    /// The inclination is the angle between the world z axis and the surface normal, taken as acos
    /// of their dot product: a floor with normal (0,0,1) gives 0 degrees, a vertical wall 90 and a
    /// downward normal 180; the dot product equals the cosine only for a unit-length normal.
    /// </summary>
    private static void UpdateInclinations(ITypedInstance<IConstruction> construction)
    {
      DhGeRichting normal = ((DhGeBasisVlakPlat)ConstructionGeometry.GetWorldSurface(construction.Instance).BasisVlak).Normaal;
      double angleDegrees = Math.Acos(DhGeRichting.ZAs().InProduct(normal)) * 180 / Math.PI;
      construction.Instance.Set(Property.ConstructionInclination, angleDegrees);
    }

    private static void UpdateInclination(ITypedInstance<IBuildingPart> buildingPart, double constructionInclinationInDegrees)
    {
      buildingPart.Instance.Set(Property.BuildingPartInclination, constructionInclinationInDegrees);
    }

    /// <summary>
    /// The layout whose world bounding box has the lowest top is treated as the ground floor; First
    /// throws InvalidOperationException when the dwelling has no layouts.
    /// </summary>
    private static void UpdateEnergyPerimeter(ITypedInstance<IBuilding> dwelling, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      // calculate the floor which is closest to the ground. This floor will be the energy perimeter floor.
      ITypedInstance<ILayoutConstruction> layout = dwelling.Layouts().OrderBy(candidate => ConstructionGeometry.GetWorldSurface(candidate.Instance).BoundingBox.ZMax).First();

      // The perimeter length is the summed world length of that layout's joints carrying part
      // object KNST.GevelVloerBeganeGrond; with none it is 0.
      double length = TypedInstanceExtensions.WithPartObject(layout.Joints().Select(joint => joint.Instance), KNST.GevelVloerBeganeGrond).Select(joint => ConstructionGeometry.GetWorldLine(joint).Lengte()).Sum();

      // A legacy perimeter instance is deleted so that only the current Perimeter remains.
      if (dwelling.LegacyPerimeter() != null)
      {
        buildingModel.VerwijderInstantie(dwelling.LegacyPerimeter().Instance.ObjectId);
      }

      // A missing perimeter is created and linked to the first filling of the ground layout; First
      // throws if that layout has no fillings.
      if (dwelling.Perimeter() == null)
      {
        DhInstantie instance = DhInstanceCreator.InstantiatePerimeter(buildingModel, searchModel);
        buildingModel.KoppelInstantie(instance.ObjectId, layout.Fillings().First().Instance.ObjectId);
      }

      // Perimeter() is read again after the optional creation, so a newly created instance also
      // receives the length.
      dwelling.Perimeter().Instance.Set(Property.PartLength, length);
    }

    /// <summary>
    /// Recomputes the local angle of the panel part in each solar panel layout on each roof, then
    /// synchronizes panels and support structures; returns at once when no roof has a panel layout.
    /// </summary>
    private static void UpdateSolarPanelSystems(TypedInstance<IBuilding> building, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      var peOldPanelSystems = new List<DhInstantie>();
      var panelLayouts = new List<DhInstantie>();
      var newPanels = new List<DhInstantie>();

      foreach (ITypedInstance<IRoofConstruction> peRoof in building.Roofs())
      {
        panelLayouts.AddRange(peRoof.SolarPanelLayouts().Instances());
      }

      if (panelLayouts.Count == 0)
      {
        return;
      }

      List<DhInstantie> peInstallations = building.Installations().Select(g => buildingModel.GeefInstantie(g.ObjectId)).ToList();
      var oldInstallations = new List<DhInstantie>();

      foreach (DhInstantie instance in peInstallations)
      {
        if (instance.GeefDeelObjectIds().Contains(BDSO.PVSysteem))
        {
          peOldPanelSystems.Add(instance);
        }
      }

      if (peOldPanelSystems.Count != 0)
      {
        foreach (DhInstantie peOldPanelSystem in peOldPanelSystems)
        {
          DhInstantie peNewPanels = peOldPanelSystem.GetSubInstances(StructureItem.Panels).FirstOrDefault();
          if (peNewPanels != null)
          {
            newPanels.Add(peNewPanels);
          }
          else
          {
            oldInstallations.Add(peOldPanelSystem);
          }
        }
      }

      foreach (ITypedInstance<IRoofConstruction> roofConstruction in building.Roofs())
      {
        foreach (DhInstantie peSolarL in roofConstruction.SolarPanelLayouts().Instances())
        {
          var peZ = new DhZonnePanelen(peSolarL);

          // The start direction of the area to be divided is normalized and then moved into world
          // space with the roof's top-level transformation.
          DhGeTransformatie transformatie =
            ConstructionGeometry.GetTopLevelConstructionTransformation(roofConstruction.Instance, false);
          DhGeRichting peGerichteLijn = peZ.TeVerdelenVlak.GlobaleBuitenkant.GeefStartRichting();

          peGerichteLijn.Normaliseer();
          transformatie.Transformeer(peGerichteLijn);

          // The direction's angle to the x axis, in radians, is normalized by NormaliseerHoek
          // before being converted to degrees.
          double hoek = DhGeRichting.NormaliseerHoek(peGerichteLijn.HoekX(), 0);

          hoek = DhGeRichting.RadNaarGrad(hoek);

          // hoek bewerken
          if (roofConstruction.Instance.GeefEigenschapWaarde<double>(Property.ConstructionInclination, 0, true, true) == 0)
          {
            // On a roof with inclination 0 a quarter turn is added, chosen by the quadrant of
            // peZ.Noord: below 45 or from 315 add 270, from 45 add 0, from 135 add 90, from 225
            // add 180; for example hoek 30 with Noord 200 gives 120.
            double angle = peZ.Noord;

            if (angle < 45)
            {
              hoek += 270;
            }
            else if (angle < 135)
            {
              hoek += 0;
            }
            else if (angle < 225)
            {
              hoek += 90;
            }
            else if (angle < 315)
            {
              hoek += 180;
            }
            else
            {
              hoek += 270;
            }

            // A single correction brings the result into 0 to 360, with 360 itself kept: 300 + 270
            // = 570 becomes 210, and -100 becomes 260.
            if (hoek < 0)
            {
              hoek += 360;
            }

            if (hoek > 360)
            {
              hoek -= 360;
            }
          }
          else
          {
            // On a sloped roof the roof's own ConstructionLocalAngle, which UpdateDwelling derived
            // from the surface normal, is used instead.
            hoek = roofConstruction.Instance.GeefEigenschapWaarde<double>(Property.ConstructionLocalAngle, 0, true, true);
          }

          // Only the first PartPanel sub-instance gets the angle, written through the building
          // model.
          DhInstantie peNewPanel = peSolarL.GetSubInstances(StructureItem.PartPanel).FirstOrDefault();
          if (peNewPanel != null)
          {
            buildingModel.WijzigInstantieEigenschapWaarde(peNewPanel.ObjectId, Property.PartLocalAngle, hoek);
          }

          // Synchronization runs for every panel layout, whether or not a panel part was found.
          peZ.SynchronizePanelAndSupportStructures(buildingModel);
        }
      }
    }

    /// <summary>
    /// Makes each layout's total grid height equal to the building storey height at its level. The
    /// storey index is the rounded z of the layout's first grid surface location; z = 1 picks
    /// MatenZ[1] of the building grid, and it must be a valid index or the lookup throws. Either
    /// only the top measurement absorbs the difference, or all measurements are scaled in
    /// proportion.
    /// </summary>
    private static void UpdateLayoutHeights(TypedInstance<IBuilding> building)
    {
      foreach (ITypedInstance<ILayoutConstruction> layout in building.Layouts())
      {
        DhStramienObject layoutGrid = ConstructionGeometry.GetGrid(layout.Instance);
        double layoutHeight = layoutGrid.MatenZ.Sum(measurement => measurement.Waarde);

        double floorHeight = ConstructionGeometry.GetGrid(building.Instance).MatenZ[(int)Math.Round(ConstructionGeometry.GetGridSurface(layout.Instance).Lokaties.First().Punt.z)].Waarde;

        // Layout 1000;1800 (2800) on a storey of 2700: the top 1800 exceeds the needed shrink of
        // 100, so it becomes 1700; layout 300;200 (500) on a storey of 200: the top 200 does not
        // exceed 300, so both are scaled, to 120 and 80.
        if (floorHeight >= layoutHeight || layoutGrid.MatenZ.Last().Waarde > layoutHeight - floorHeight)
        {
          layoutGrid.MatenZ.Last().Waarde += floorHeight - layoutHeight;
        }
        else
        {
          foreach (DhStramienMaat measurement in layoutGrid.MatenZ)
          {
            measurement.Waarde = (int)Math.Round(measurement.Waarde * floorHeight / layoutHeight);
          }
        }

        // Written back without a building model, unlike the grid alignment pass.
        GridConstructionCreator.FillGridProperties(layout.Instance, layoutGrid, null);
      }
    }

    private static void UpdateChimneyFrames(DhInstantie dwelling, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      foreach (DhInstantie roofConstruction in dwelling.Typed<IBuilding>().Roofs().Instances())
      {
        Stramien.Gevel.DhDakVlak.UpdateChimneyFrames(roofConstruction, buildingModel, searchModel);
      }
    }

    /// <summary>
    /// Sets the total size of a measurement item.
    /// </summary>
    /// <param name="item">
    /// The measurement item to update.
    /// </param>
    /// <param name="size">
    /// The total size.
    /// </param>
    private static void SetTotalSize(DhItem item, double size)
    {
      // A value that is not a string becomes null through as and is treated like an empty one.
      string measurementsString = item.Waarde as string;

      if (string.IsNullOrEmpty(measurementsString))
      {
        return; // no measurents present, to do anything with
      }

      // Empty entries are dropped, and each part is scaled and rounded on its own: "1000;3000"
      // with size 6000 becomes "1500;4500", and rounding can leave the new sum slightly off size.
      List<int> measurements = measurementsString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
      int currentSize = measurements.Sum();
      IEnumerable<int> updatedMeasurements = measurements.Select(measurement => (int)Math.Round(measurement * size / currentSize));
      item.Waarde = string.Join(";", updatedMeasurements.Select(measurement => measurement.ToString()));
      // The item is flagged DhGewijzigd so that the model sees the value as edited.
      item.WijzigStatus = eWijzigStatus.DhGewijzigd;
    }

    /// <summary>
    /// Update sizes of windows (e.g. when a wall has been resized).
    /// </summary>
    /// <param name="construction">
    /// The construction to update.
    /// </param>
    /// <param name="buildingModel">
    /// The instance model.
    /// </param>
    /// <param name="constructionGrid">
    /// The construction grid.
    /// </param>
    private static void UpdateWindowSizes(DhInstantie construction, DhInstantiesModel buildingModel, DhStramienObject constructionGrid)
    {
      // update window sizes
      foreach (DhInstantie opening in construction.GetSubInstances(StructureItem.ConstructionOpenings))
      {
        // Openings with CONST.Trapgat are rebuilt by UpdateStairsOpenings and are not resized
        // here.
        if (opening.GeefDeelObjectIds().Contains(CONST.Trapgat))
        {
          continue; // not interested in stair openings
        }

        // calculate new opening size from grid
        DhGeBoundingBox bbox = ConstructionGeometry.GetGridSurface(opening).BerekenPolygoon(constructionGrid, new DhStramienParameters()).BoundingBox;

        // The bounding box of the opening's grid surface, evaluated on the construction grid,
        // gives the width (Lengte) and height (Hoogte) applied to each leaf below.
        foreach (DhInstantie filling in opening.GetSubInstances(StructureItem.ConstructionFillings))
        {
          // Only fillings of class DhsPhysObj hold leaves to resize.
          if (filling.Klasse != DhDbKlasseEnum.DhsPhysObj)
          {
            continue; // not a physical object, but something else
          }

          foreach (DhInstantie leaf in filling.GetSubInstances(StructureItem.OpeningFilling))
          {
            DhBasisGuidLijst deelObjectIds = leaf.GeefDeelObjectIds();
            Boolean positionEquals = false;
            // Leaves with this part object are flagged for stretching when their stored width or
            // height differs from the new box; this check has to come before the sizes are
            // overwritten below, or it would always see equal values.
            if (deelObjectIds.Contains(new Guid("00a12e4b-b5b5-4a41-bbc3-2de84a406fd4")))
            {
              // it's a daylight for spacewindows
              if (leaf.GeefEigenschapWaarde<double>(Property.BuildingPartWidth, 0, true, true) != bbox.Lengte
                || leaf.GeefEigenschapWaarde<double>(Property.BuildingPartHeight, 0, true, true) != bbox.Hoogte)
              {
                positionEquals = true;
              }
            }

            // Daylight sizes first take the box size; for the door types below they are then
            // reduced again by the installation margin.
            leaf.Set(Property.BuildingPartDaylightWidth, bbox.Lengte);
            leaf.Set(Property.BuildingPartDaylightHeight, bbox.Hoogte);

            leaf.Set(Property.BuildingPartWidth, bbox.Lengte);
            // For leaves named with "dakkapel" on a construction that has an inclination item, the
            // group height is the box height times the sine of the inclination: 1000 at 30 degrees
            // gives 500.
            if (leaf.Naam.Contains("dakkapel") && construction.Items[Property.ConstructionInclination] != null)
            {
              leaf.Set(Property.BuildingPartGroupWidth, bbox.Lengte);

              // Converts the stored inclination from degrees to radians for Math.Sin.
              double x = (construction.GeefEigenschapWaarde<double>(Property.ConstructionInclination, 0, true, true) * (2.0 * Math.PI) / 360.0);

              leaf.Set(Property.BuildingPartGroupHeight, bbox.Hoogte * Math.Sin(x));
            }

            DhItem dhItem;
            // For these door types the daylight size becomes the box size minus (installation size
            // - daylight size as read back here): box 3000, installation 2900 and daylight 2800
            // give 2900.
            if (deelObjectIds.Contains(BDSO.Bedrijfsdeur) || deelObjectIds.Contains(BDSO.Overheaddeur) ||
                deelObjectIds.Contains(BDSO.Hefdeur) || deelObjectIds.Contains(BDSO.Vouwhefdeur) ||
                deelObjectIds.Contains(BDSO.Kanteldeur) || deelObjectIds.Contains(BDSO.Roldeur))
            {
              var daylightWidth = leaf.GeefEigenschapWaarde<double>(Property.BuildingPartDaylightWidth, 0, true, true);
              var daylightHeight = leaf.GeefEigenschapWaarde<double>(Property.BuildingPartDaylightHeight, 0, true, true);
              var installationWidth = leaf.GeefEigenschapWaarde<double>(Property.BuildingPartInstallationWidth, daylightWidth, true, true);
              var installationHeight = leaf.GeefEigenschapWaarde<double>(Property.BuildingPartInstallationHeight, daylightHeight, true, true);

              leaf.Set(Property.BuildingPartDaylightWidth, bbox.Lengte - (installationWidth - daylightWidth));
              leaf.Set(Property.BuildingPartDaylightHeight, bbox.Hoogte - (installationHeight - daylightHeight));

            }
            else
            {
              // Other leaves get the box height directly; the door types above keep their
              // BuildingPartHeight as it was.
              leaf.Set(Property.BuildingPartHeight, bbox.Hoogte);
            }

            dhItem = leaf.Items[Property.BuildingPartGeometry];
            if (dhItem != null && !dhItem.HeeftEigenWaarde)
            {
              leaf.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingPartGeometry, null, true, true);
            }

            // Only leaves flagged earlier are stretched to the new box by DhKozijn.Oprekken.
            if (positionEquals)
            {
              // fillings, posities
              DhKozijn.Oprekken(leaf, bbox.Lengte, bbox.Hoogte, buildingModel, true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Existing Trapgat openings are removed from all layouts before new ones are built from the
    /// stairs as they are now.
    /// </summary>
    private static void UpdateStairsOpenings(DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      RemoveStairsOpenings(building, buildingModel);
      AddStairsOpeningToLayouts(building, buildingModel, searchModel);
    }

    /// <summary>
    /// Updates the height of the stairs.
    /// Yes, this is a supplement/repair script because the stairs are generated outside the model itself. (should be anticipated in the model itself!)
    /// </summary>
    /// <param name="building"> the building (dwelling) to be updated. </param>
    private static void UpdateStairsHeight(ITypedInstance<IBuilding> building)
    {
      // Get the heights of the layouts: stairs in a layout get the total height of that layout
      foreach (var layout in building.Layouts())
      {
        // The layout height is the sum of its z measurements, which UpdateLayoutHeights has
        // already fitted.
        var layoutHeight = ConstructionGeometry.GetGrid(layout.Instance).MatenZ.Sum(measurement => measurement.Waarde);

        foreach (var opening in layout.PhysicalObjects())
        {
          if (opening.Instance.GeefDeelObjectIds().Contains(BDSO.Trap) || opening.Instance.GeefDeelObjectIds().Contains(BDSO.Vlieringtrap))
          {
            // A zero or negative total leaves the stair height as it was.
            if (layoutHeight > 0)
              opening.Instance.ZetEigenschap(Property.BuildingPartHeight, layoutHeight);
          }
        }
      }
    }


    /// <summary>
    /// Removes Stair opennings. Yes, this is done because The stairs are generated when generating constructions, but their dimensions
    /// can be modified afterwards.
    /// WARNING : This is a repair. Or, to use the Dutch term used in the Geometry: Sloopwoning. That means this has to be executed 
    /// before the prior state is saved in <see cref="T:DhGeometrieParameters"/>
    /// </summary>
    /// <param name="building">
    /// The dwelling. (Building)
    /// </param>
    /// <param name="buildingModel">
    /// The building Model.
    /// </param>
    private static void RemoveStairsOpenings(DhInstantie building, DhInstantiesModel buildingModel)
    {
      // Only the openings relation of each layout is cleared; layouts without that relation are
      // skipped.
      foreach (DhInstantie layout in building.GetSubInstances(StructureItem.BuildingLayouts))
      {
        DhRelatie layoutOpenings = layout.Items[StructureItem.ConstructionOpenings]?.Waarde as DhRelatie;
        if (layoutOpenings == null)
        {
          continue;
        }

        // The loop runs backwards so that entries still to be visited keep their indices if a
        // removal shortens the relation.
        for (int i = layoutOpenings.Count - 1; i >= 0; i--)
        {
          DhInstantie opening = building.Model[layoutOpenings[i]] as DhInstantie;
          if (opening.GeefDeelObjectIds().Contains(CONST.Trapgat))
          {
            buildingModel.VerwijderInstantieBoom(opening.ObjectId, true);
          }
        }
      }
    }

    private static void AddStairsOpeningToLayouts(DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      // Nothing happens when the building has no layouts relation.
      DhRelatie layoutsRelations = building.Items[StructureItem.BuildingLayouts]?.Waarde as DhRelatie;
      if (layoutsRelations == null)
      {
        return;
      }

      // Get all the layouts and their heights
      List<Tuple<DhInstantie, double>> layoutsTuples = new List<Tuple<DhInstantie, double>>();
      List<double> storeyLevels = new List<double>();

      // Loop over each Layout and get its height.
      for (int i = 0; i < layoutsRelations.Count; i++)
      {
        DhInstantie layout = building.Model[layoutsRelations[i]] as DhInstantie;
        if (layout == null)
          continue;

        // The z of the last column of the layout's top-level transformation is its translation
        // height, used as its storey level.
        var layoutHeight = ConstructionGeometry.GetTopLevelConstructionTransformation(layout, false).GeefKolommen().Last().z;

        layoutsTuples.Add(Tuple.Create(layout, layoutHeight));
        storeyLevels.Add(layoutHeight);
      }

      // Sort them in ascending height order.
      storeyLevels.Sort();
      // Now create a new List of tuples in the correct order.
      layoutsTuples = layoutsTuples.OrderBy(d => storeyLevels.IndexOf(d.Item2)).ToList();

      //Now only get the openings which are  Stairs.
      Dictionary<DhInstantie, Guid> layoutsOpeningsGuidDict = new Dictionary<DhInstantie, Guid>();
      // layoutsTuples is now ordered bottom to top, so its index matches the storey index from
      // storeyLevels.IndexOf; layouts at one shared height both map to the first such index.
      foreach (Tuple<DhInstantie, double> layoutTuple in layoutsTuples)
      {
        //First get the layout instance. 
        DhInstantie layout = layoutTuple.Item1;

        //Now fetch the subinstances of the layout
        IEnumerable<DhInstantie> layoutPhysObjects = layout.GetSubInstances(StructureItem.ConstructionPhysicalObjects);
        if (layoutPhysObjects == null) continue;

        //Loop over the instances and get only the Stairs.
        foreach (DhInstantie opening in layoutPhysObjects)
        {
          // Each Trap or Vlieringtrap becomes a key with its layout's id as value; Dictionary.Add
          // throws if one instance appears twice.
          if (opening.GeefDeelObjectIds().Contains(BDSO.Trap) || opening.GeefDeelObjectIds().Contains(BDSO.Vlieringtrap))
          {
            //Add instance as a Key and its BuildingLayout as it's value to the Dictionary.
            layoutsOpeningsGuidDict.Add(opening, layout.ObjectId);
          }
        }
      }

      //Break if there aren't any openings. 
      if (layoutsOpeningsGuidDict.Count == 0) return;

      //Now loop over the openings
      foreach (KeyValuePair<DhInstantie, Guid> layoutOpeningGuid in layoutsOpeningsGuidDict)
      {
        //Get the opening and the layout ID (used to find it's level)
        DhInstantie opening = layoutOpeningGuid.Key;

        // Storey index of the layout that holds the stair, found through its height in
        // storeyLevels.
        int peLayoutlvl = 0; // defaults.

        //Loop over the Layouts to find the Index.

        foreach (Tuple<DhInstantie, double> layout in layoutsTuples)
        {
          if (layout.Item1.ObjectId == layoutOpeningGuid.Value)
          {
            peLayoutlvl = storeyLevels.IndexOf(layout.Item2);
          }
        }

        // Get the Layout where the opening has to go.
        int newOpeningLayoutIndex = peLayoutlvl + 1;
        
        // A regular stair needs a hole in the storey above, a Vlieringtrap in its own layout: a
        // stair on storey 0 of three puts its hole in storey 1, while a regular stair on the top
        // storey has no storey above and is skipped.
        if (opening.GeefDeelObjectIds().Contains(BDSO.Vlieringtrap)) // Step type attic!
        {
          newOpeningLayoutIndex = peLayoutlvl; // The current layout.
        }

        //Check if the target layout exists.
        if (newOpeningLayoutIndex >= layoutsTuples.Count || peLayoutlvl < 0) continue;

        //Get the layouts one by one:
        DhInstantie peLayoutContainingOpening = layoutsTuples[peLayoutlvl].Item1;
        DhInstantie peLayoutToBePutIn = layoutsTuples[newOpeningLayoutIndex].Item1;

        //Continue if there isn't a layout on the level above:
        if (peLayoutToBePutIn == null) continue;


        //Now get the transformation from the construction, and pass it to a point.
        DhGeTransformatie peTransformatie = ConstructionGeometry.GetWorldPlacement(opening);
        // Without a change of layout, the stair's world placement is used as it is.
        DhGeTransformatie peTransToLocal = peTransformatie;

        //Try to transform the local space of the openings layout to the correct layout
        if (peLayoutContainingOpening != peLayoutToBePutIn)
        {
          DhGeTransformatie peTransFromLocal = ConstructionGeometry.GetTopLevelConstructionTransformation(peLayoutContainingOpening, false);
          DhGeTransformatie peTransToWorld = ConstructionGeometry.GetTopLevelConstructionTransformation(peLayoutToBePutIn, false);
          peTransToWorld = peTransToWorld.Inverteer();

          // The placement is combined with the source layout's transformation and the inverse of
          // the target layout's transformation to express the stair in the target layout's local
          // space.
          peTransToLocal = peTransformatie * peTransFromLocal * peTransToWorld;
        }

        DhStramienObject grid = ConstructionGeometry.GetGrid(peLayoutToBePutIn);

        double stepHeight = 0;
        // The stair geometry is searched for nested placements carrying the hole-definition code
        // GatDefinitieCode.
        DhGeGeometrie geom = opening.GeefEigenschapWaarde<DhGeGeometrie>(Property.Geometry(opening), null, true, true);

        List<DhGeModelPlaatsing> placements = new List<DhGeModelPlaatsing>();

        ((DhGeElementen)geom.Model3D).GeefGenestePlaatsingen(DhGeCadCode.GatDefinitieCode, "", "", placements);

        DhInstantie trapGat = null;
        // With exactly one flat hole placement, its outline is moved by the world placement,
        // projected onto the target layout's plane, taken into local coordinates and mapped onto
        // the grid to form the hole surface.
        if (placements.Count == 1 && placements[0] is DhGe2DVlakvormigePlaatsing)
        {
          DhGePolygoon polygoon = new DhGePolygoon((placements[0] as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak.GlobaleBuitenkant);
          (polygoon as DhGePolylijn).Transformeer(peTransformatie);

          DhGeBasisVlakPlat surfacebasisVlakPlat = ConstructionGeometry.GetWorldSurface(peLayoutToBePutIn).BasisVlak as DhGeBasisVlakPlat;

          DhStramienPolygoon projectedWorldSurfBuitenkant = ConstructionGeometry.CalculateProjectedPolygoon(
            ((DhGeBasisVlak)surfacebasisVlakPlat).TransformeerNaarLokaal(polygoon.Projecteer(surfacebasisVlakPlat)), grid);


          // The new hole instance gets that grid surface and is added to the openings of the
          // target layout.
          trapGat = DhInstanceCreator.InstantiateTrapGatConstruction(buildingModel, searchModel, "trapgat");
          ConstructionGeometry.SetGridSurface(trapGat, projectedWorldSurfBuitenkant);

          InstanceTree.AddStructureItem(peLayoutToBePutIn, StructureItem.ConstructionOpenings, trapGat);
        }
        else
        {
          DhGePunt p0 = new DhGePunt();
          // Otherwise a rectangle is built from the stair origin in the target layout's local
          // space, spanning the installation width in x and the installation length in y.
          peTransToLocal.Transformeer(p0);

          stepHeight = (double)opening.GeefEigenschapWaarde<double>(Property.BuildingPartInstallationLength, 0, true, true);
          double peStepWidth = (double)opening.GeefEigenschapWaarde<double>(Property.BuildingPartInstallationWidth, 0, true, true);

          if (opening.GeefItem(Property.StairLengthUpper) != null)
          {
            opening.GeefEigenschapWaarde<double>(Property.StairLengthUpper, 0, true, true);
          }

          // Origin (100,200,0) with width 900 and length 2600 gives the far corner (1000,2800,0).
          DhGePunt p1 = new DhGePunt(p0.x + peStepWidth, p0.y + stepHeight, p0.z);

          DhGePunt p0Proj = ConstructionGeometry.CalculateProjectedPointOnGrid(p0, grid);
          DhGePunt p1Proj = ConstructionGeometry.CalculateProjectedPointOnGrid(p1, grid);

          // If both projected corners land on the same grid coordinate, or the far one comes
          // before the near one, the far one moves one grid unit on, so the hole spans at least
          // one unit in x and in y.
          if (p1Proj.x <= p0Proj.x) p1Proj.x += 1;
          if (p1Proj.y <= p0Proj.y) p1Proj.y += 1;

          trapGat = DhInstanceCreator.InstantiateTrapGatConstruction(buildingModel, searchModel, "trapgat");
          // The grid locations use newOpeningLayoutIndex as their z index, the storey of the
          // target layout.
          ConstructionGeometry.SetGridSurface(trapGat, new DhStramienPolygoon(
            GridConstructionCreator.SimpleGridLocation(p0Proj.x, p0Proj.y, newOpeningLayoutIndex),
            GridConstructionCreator.SimpleGridLocation(p1Proj.x, p1Proj.y, newOpeningLayoutIndex)));

          InstanceTree.AddStructureItem(peLayoutToBePutIn, StructureItem.ConstructionOpenings, trapGat);
        }
      }
    }

    /// <summary>
    /// Walks the dwelling's whole instance tree in no particular order; only instances of class KL
    /// are considered, and those for which DhKnooplijnManager returns no joint line are skipped.
    /// </summary>
    public static void UpdateJointPropertiesAndSizes(DhInstantie dwelling, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      // update the properties of all joint lines, except wall-frame joints
      foreach (Guid dwellingGuid in buildingModel.GeefInstantieBoomOngesorteerd(dwelling.ObjectId))
      {
        DhInstantie Instance = buildingModel.GeefInstantie(dwellingGuid);
        if (Instance.Klasse == DhDbKlasseEnum.KL
            && !Instance.GeefDeelObjectIds().Contains(KNSO.KnoopWandKozijn)
            )
        {
          var knooplijnRenderer = DhKnooplijnManager.GeefKnoopLijn(Instance);
          if (knooplijnRenderer != null)
          {
            knooplijnRenderer.SetPropertiesAndValues();
          }
        }
      }
    }

    /// <summary>
    /// Regenerates the opening joints of each facade with the hard-coded defaults, passing 70 and
    /// false as fixed arguments.
    /// </summary>
    private static void UpdateWindowInsertions(DhInstantie dwelling, DhInstantiesModel buildingModel, DhModel searchModel)
    {
      foreach (ITypedInstance<IConstruction> facade in dwelling.Typed<IBuilding>().Facades())
      {
        global::DhGebouwModel.Grid.OpeningJointsManager.GenerateOpeningJoints(
          global::DhGebouwModel.Grid.InstanceDefaults.HardcodedDefaults,
          facade.Instance, buildingModel, searchModel, 70d, false);
      }

    }
  }
}

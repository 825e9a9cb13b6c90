/*
 * Turns a grid (stramien) object into a new building model and then enriches that model for an
 * energy calculation. CreateBuildingModel opens a fresh project through a controller and writes
 * the grid into the shared Zoektocht.Model. It then creates one building instance holding a grid
 * construction per grid construction, and gives each construction a floor, roof or facade
 * building-part group deserialized from a WUID string. PostProcessForEnergyCalculation then walks
 * the chain building → "stramien constructies" → "vulling" groups → building parts to link, prune,
 * name and size the result. All sizes come from summing the grid's per-axis measures, so they
 * share those measures' unit.
 */
using CYMELIA;
using CYMELIA.Gebouw;
using CYMELIA.Gebouwmodel.Controller;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDbData.Info;
using DhGebouwModel;
using DhGeometrie;
using TelroRix;
using DhObject;
using DhStramien;
using CylaZo.Analyse;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Grid
{
    public class GridBuildingModel
    {
        /// <summary>
        /// Convenience overload that passes a null location, so the project is created without a
        /// location and is never saved.
        /// </summary>
        public static DhGebouwModel.DhGebouwModel CreateBuildingModel(DhStramienObject grid)
        {
            return CreateBuildingModel(grid, null);
        }
        /// <summary>
        /// A non-null location does two things: it makes the second argument of ProjectModelNieuw
        /// true, and it triggers Opslaan after post-processing. The grid is written into
        /// Zoektocht.Model before any instance is created, and the usage area is computed from the
        /// input grid, not from the derived parts object.
        /// </summary>
        public static DhGebouwModel.DhGebouwModel CreateBuildingModel(DhStramienObject grid, string location)
        {
            IDhGebouwModelUI ui = new ErrorOnlyBuildingModelUI();
            DhGebouwController controller = new DhGebouwController(ui, new Version());
            // The second flag is true exactly when a location was supplied, and the location
            // itself is passed alongside it.
            controller.ProjectModelNieuw(false, location != null, location, false);
            DhGebouwModel.DhGebouwModel buildingModel = controller.GebouwModel;
            grid.SchrijfNaarModel(Zoektocht.Model);
            // The building instance returned by InstantiateBuilding is wrapped in a new
            // DhStramienObject. FillConstructionsWithBuildingpartgroups iterates the constructions
            // of that wrapper, not those of the input grid.
            DhStramienObject gridParts = new DhStramienObject(InstantiateBuilding(grid.DeelObject, grid, buildingModel));
            FillConstructionsWithBuildingpartgroups(gridParts, buildingModel);
            PostProcessForEnergyCalculation(controller.GebouwModelInfo, UsageArea(grid));
            if (location != null)
                buildingModel.Opslaan();
            buildingModel.ModelType = DhObject.InstantiesModelType.Stramien;

            return buildingModel;
        }

        /// <summary>
        /// The step order matters. Links are made first, then the dwelling and the energy hierarchy
        /// are added. AddEnergyBuilding links constructions before RemoveEmptyConstructions runs,
        /// so even constructions that are removed later get linked. The remaining steps run after
        /// the pruning and only touch constructions that still have at least one "vulling" group.
        /// </summary>
        public static void PostProcessForEnergyCalculation(DhGebouwModelInfo buildingModelInfo, double usageArea)
        {
            // If the model holds no GEB (Gebouw) instance, nothing is post-processed and the method
            // returns without error.
            DhInstantie building = buildingModelInfo.GebouwModel.GeefAlleInstanties().Instances(buildingModelInfo.GebouwModel).FirstOrDefault(instance => instance.Klasse == DhDbKlasseEnum.GEB);
            if (building == null)
                return;
            LinkStructureItemsToBuildingObjectGroups(buildingModelInfo.GebouwModel, building);
            AddDwellingToBuilding(buildingModelInfo, building);
            // Usage area reaches the model only here, where it is written onto the calculation
            // zone and the dwelling function.
            AddEnergyBuilding(buildingModelInfo.GebouwModel, usageArea);
            // Pruning comes before the exterior flag, naming, perimeter and window steps, so those
            // never see a construction without a "vulling" group.
            RemoveEmptyConstructions(building, buildingModelInfo.GebouwModel);
            SetExteriorConstructions(building, buildingModelInfo.GebouwModel);
            NameConstructions(building, buildingModelInfo.GebouwModel);
            AddFloorPerimeter(building, buildingModelInfo.GebouwModel);
            SetWindowAreas(building, buildingModelInfo.GebouwModel);
        }

        /// <summary>
        /// For every distinct building-part group that contains at least one part recognised as a
        /// ground floor, a perimeter instance of length 2·breedte + 2·diepte is created. Each
        /// element related to the group is then resized and linked to that perimeter. Distinct
        /// keeps a group with several ground-floor parts from getting more than one perimeter.
        /// Example: breedte 5400 and diepte 9000 give length 28800.
        /// </summary>
        private static void AddFloorPerimeter(DhInstantie building, DhGebouwModel.DhGebouwModel buildingModel)
        {
            foreach (DhInstantie buildingpart in buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel)
                .SelectMany(construction => buildingModel.GeefConstructieBouwdeelgroepen(construction.ObjectId, "vulling", true).Instances(buildingModel), (construction, buildingPartGroup) => new {construction, buildingPartGroup})
                .SelectMany(a => buildingModel.GeefBouwdeelgroepBouwdelen(a.buildingPartGroup.ObjectId).Instances(buildingModel), (a, buildingPart) => new {a, buildingPart})
                .Where(aa => CYMELIA.GebouwModelDataExtractor.IsBeganeGrondvloer(buildingModel, aa.buildingPart.ObjectId))
                .Select(aa => aa.a.buildingPartGroup).Distinct().ToList())
            {
                // Both values must be boxed doubles. The floor builder writes them as
                // bounds.Lengte and bounds.Hoogte, and unboxing a null or another type throws.
                double width = (double)buildingpart.Items["breedte"].Waarde;
                double depth = (double)buildingpart.Items["diepte"].Waarde;
                double length = 2 * width + 2 * depth;

                var perimeter = InstantiatePerimeter(buildingModel, length);

                foreach (DhItemOpbouw structureObject in buildingpart.GeefOpbouwItems().Cast<DhItemOpbouw>())
                {
                    // A structure item without a relation list counts as having zero relations, so
                    // it is skipped.
                    int relationCount = structureObject.Relatie?.Count ?? 0;
                    for (int i = 0; i < relationCount; i++)
                    {
                        var structureElement = buildingModel.GeefInstantie(structureObject.Relatie[i]);
                        // Every related element gets the group's width as lengte and its depth as
                        // hoogte, whatever the element's class.
                        structureElement.Items["lengte"].Waarde = width;
                        structureElement.Items["hoogte"].Waarde = depth;
                        buildingModel.KoppelInstantie(perimeter.ObjectId, structureElement.ObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Fills in default areas for window frames without overwriting existing values. First it
        /// sets oppervlakte to 1.7 on frame parts that have the item but no value. Then it sets
        /// daglichtoppervlakte to 1.5 on the "vullingen" components of those frames where that item
        /// is empty. Parts that lack the item entirely are left alone.
        /// </summary>
        private static void SetWindowAreas(DhInstantie building, DhGebouwModel.DhGebouwModel buildingModel)
        {
            // The list is materialised because both passes below walk the same set of frames.
            var windows = buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel)
                            .SelectMany(construction => buildingModel.GeefConstructieBouwdeelgroepen(construction.ObjectId, "vulling", true).Instances(buildingModel), (construction, buildingPartGroup) => new {construction, buildingPartGroup})
                            .SelectMany(a => buildingModel.GeefBouwdeelgroepBouwdelen(a.buildingPartGroup.ObjectId).Instances(buildingModel), (a, buildingPart) => new { a, buildingPart })
                            .Where(aa => CYMELIA.GebouwModelDataExtractor.IsKozijn(buildingModel, aa.buildingPart.ObjectId))
                            .Where(aa => aa.buildingPart.Items["oppervlakte"] != null)
                            .Select(aa => aa.buildingPart).ToList();
            foreach (var window in windows)
            {
                if (window.Items["oppervlakte"].Waarde == null)
                {
                    window.Items["oppervlakte"].Waarde = 1.7;
                }
            }
            // Components are gathered from the frames kept above, so only frames that had an
            // oppervlakte item contribute their "vullingen" components.
            foreach (var windowPart in windows
                            .SelectMany(frame => buildingModel.GeefBouwdeelOnderdelen(frame.ObjectId, "vullingen").Instances(buildingModel), (frame, part) => new { frame, part })
                            .Where(aa => aa.part.Items["daglichtoppervlakte"] != null)
                            .Select(aa => aa.part).ToList())
            {
                if (windowPart.Items["daglichtoppervlakte"].Waarde == null)
                {
                    windowPart.Items["daglichtoppervlakte"].Waarde = 1.5;
                }
            }
        }

        /// <summary>
        /// Unconditionally marks every remaining grid construction as exterior by setting
        /// buitenconstructie to true.
        /// </summary>
        private static void SetExteriorConstructions(DhInstantie building, DhGebouwModel.DhGebouwModel buildingModel)
        {
            foreach (var c in buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel).ToList())
            {
                c.Items["buitenconstructie"].Waarde = true;
            }

        }

        /// <summary>
        /// Gives each grid construction the name "&lt;constructiegroep&gt;
        /// &lt;vanx&gt;-&lt;vany&gt;-&lt;vanz&gt;". Example: group "G" at 2, 0, 1 becomes "G
        /// 2-0-1". A null value becomes empty text in the interpolation.
        /// </summary>
        private static void NameConstructions(DhInstantie building, DhGebouwModel.DhGebouwModel buildingModel)
        {
            foreach (var c in buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel).ToList())
            {
                object constructionGroup = c.Items["constructiegroep"].Waarde;
                object x = c.Items["vanx"].Waarde;
                object y = c.Items["vany"].Waarde;
                object z = c.Items["vanz"].Waarde;
                c.Naam = $"{constructionGroup} {x}-{y}-{z}";
            }
        }

        /// <summary>
        /// Deletes grid constructions that have no "vulling" building-part group. Each one is
        /// unlinked from the building before it is deleted. The query is materialised first so the
        /// deletions do not happen while the model's result is still being enumerated.
        /// </summary>
        private static void RemoveEmptyConstructions(DhInstantie building, DhGebouwModel.DhGebouwModel buildingModel)
        {
            foreach (var c in buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel).Where(instance => buildingModel.GeefConstructieBouwdeelgroepen(instance.ObjectId, "vulling", true).Count == 0).ToList())
            {
                buildingModel.OntkoppelInstantie(c.ObjectId, building.ObjectId);
                buildingModel.VerwijderInstantie(c.ObjectId);
            }
        }

        /// <summary>
        /// Runs LinkStructureItemsToBuildingObjectGroup for every "vulling" group of every grid
        /// construction, so every related structure element is linked back to its group.
        /// </summary>
        private static void LinkStructureItemsToBuildingObjectGroups(DhGebouwModel.DhGebouwModel buildingModel, DhInstantie building)
        {
            foreach (DhInstantie c in buildingModel.GeefGebouwConstructies(building.ObjectId, "stramien constructies").Instances(buildingModel))
            {
                foreach (DhInstantie g in buildingModel.GeefConstructieBouwdeelgroepen(c.ObjectId, "vulling", true).Instances(buildingModel))
                {
                    LinkStructureItemsToBuildingObjectGroup(buildingModel, g);
                }
            }
        }

        /// <summary>
        /// Sums Lengte × Hoogte over the bounding boxes of cells whose group is not "&lt;leeg&gt;"
        /// and whose Diepte exceeds 2100, then scales the sum by 1e-6. Example: one qualifying 5400
        /// × 9000 cell gives 48,600,000, which becomes 48.6. An empty grid, or one where no cell
        /// qualifies, yields 0.
        /// </summary>
        private static double UsageArea(DhStramienObject grid)
        {
            const double fromMillimeterToMeter = 1e-6;
            var cellsWithBoundingBox = grid.AlleCellen.Select(cell => new { cell, bounds = BoundingBox(cell.BepaalStramienBoundingBox(), grid) });
            double totalArea = cellsWithBoundingBox
                .Where(a => a.cell.Groep.Naam != "<leeg>" && a.bounds.Diepte > 2100)
                .Select(a => a.bounds.Lengte * a.bounds.Hoogte)
                .Sum() * fromMillimeterToMeter;
            return totalArea;
        }

        /// <summary>
        /// Converts fractional grid indices into coordinates by summing the first n measures along
        /// each axis. Minimums are floored and maximums ceiled, so the box snaps outward to whole
        /// grid lines. Example: MatenX of 3000, 2400 and 3600 with XMin 1 and XMax 2.5 give x1 =
        /// 3000 and x2 = 9000. Take stops at the end of the list, so an index past the last measure
        /// sums all measures.
        /// </summary>
        private static DhGeBoundingBox BoundingBox(DhStramienBoundingBox bounds, DhStramienObject grid)
        {
            double x1 = grid.MatenX.Take((int)Math.Floor(bounds.XMin)).Select(measure => measure.Waarde).Sum();
            double y1 = grid.MatenY.Take((int)Math.Floor(bounds.YMin)).Select(measure => measure.Waarde).Sum();
            double z1 = grid.MatenZ.Take((int)Math.Floor(bounds.ZMin)).Select(measure => measure.Waarde).Sum();
            double x2 = grid.MatenX.Take((int)Math.Ceiling(bounds.XMax)).Select(measure => measure.Waarde).Sum();
            double y2 = grid.MatenY.Take((int)Math.Ceiling(bounds.YMax)).Select(measure => measure.Waarde).Sum();
            double z2 = grid.MatenZ.Take((int)Math.Ceiling(bounds.ZMax)).Select(measure => measure.Waarde).Sum();
            // Arguments go as min/max pairs per axis (x1, x2, y1, y2, z1, z2), not as a min corner
            // followed by a max corner.
            return new DhGeBoundingBox(x1, x2, y1, y2, z1, z2);
        }
        /// <summary>
        /// Adds a building object through the factory with an empty list. It then looks up the
        /// building instance among all model instances via AnalyseCommon.GeefGebouwInstantie and
        /// links it to the GEB instance.
        /// </summary>
        private static void AddDwellingToBuilding(DhGebouwModelInfo buildingModelInfo, DhInstantie building)
        {
            DhGebouwModelFactory.VoegGebouwObjectToe(buildingModelInfo, new List<DhInstantie>());
            var buildingObject = AnalyseCommon.GeefGebouwInstantie(buildingModelInfo.GebouwModel.GeefAlleInstanties().Instances(buildingModelInfo.GebouwModel).ToList());
            buildingModelInfo.GebouwModel.KoppelInstantie(buildingObject.ObjectId, building.ObjectId);
        }
        /// <summary>
        /// Builds the energy-calculation tree. The energy building goes under the first instance
        /// whose name contains "gebruiksoppervlakte", with a climate zone, installation room and
        /// installation beneath it. Two WUID sub-trees sit under the installation, and a
        /// calculation zone and dwelling function both carry the usage area. The dwelling function
        /// holds a residence area with a room and a rest area, and a separate environment holds
        /// outside air and soil. Finally, each pre-existing construction is linked to the room and
        /// to either soil or air.
        /// </summary>
        private static void AddEnergyBuilding(DhGebouwModel.DhGebouwModel buildingModel, double usageArea)
        {
            // The snapshot is taken before anything is created here, so the construction loop at
            // the end sees only instances that existed on entry.
            var instances = buildingModel.GeefAlleInstanties().Instances(buildingModel).ToList();
            // The name match ignores case because the name is lower-cased before Contains runs.
            var verdeling = instances.FirstOrDefault(instance => instance.Naam.ToLowerInvariant().Contains("gebruiksoppervlakte"));
            var gebouw = InstantiateEnergyBuilding(buildingModel);
            buildingModel.KoppelInstantie(gebouw.ObjectId, verdeling.ObjectId);

            var klimatiseringszone = DhGebouwModelFactory.MaakInstantie("Klimatiseringszone", buildingModel);
            buildingModel.KoppelInstantie(klimatiseringszone.ObjectId, gebouw.ObjectId);
            var installatieruimte = DhGebouwModelFactory.MaakInstantie("EPG_installatie_ruimte", buildingModel);
            buildingModel.KoppelInstantie(installatieruimte.ObjectId, klimatiseringszone.ObjectId);
            var energie = DhGebouwModelFactory.MaakInstantie("EPG_installatie", buildingModel);
            buildingModel.KoppelInstantie(energie.ObjectId, installatieruimte.ObjectId);
            var inErvaring =
                InstantiateWuid("AgAAAA5GKAUQAAAAtysBAAUfSgAA6iABAHQGAACXxgAApgcBAAUAhQABAQAAAAEAAABBBQEBAAAAAwAAABkFAQEAAAAHAAAASgUBAQAAAAsAAAAEBQEBAAAADQAAABj5AAAFhgQAAPo5AAC7cwAAO4gAACAPAQABABAAAQEAAAACAAAA764AAAVwuQAAZDAAAManAACjrQAA6dgAAAAAiY0BAAXJEAEA-UIAALtzAAA7iAAAoYgBAAIAwwYBAQAAAAQAAAANAAEBAAAABgAAAGYnAQAFalsAAKApAQC7cwAAO4gAAIAqAQABABAAAQEAAAAFAAAA764AAAVwuQAAZDAAAManAACjrQAA6dgAAAAAnVgAAAVjdAAAZDAAAManAACjrQAA6dgAAAAA7rsAAAUSxwAA9zAAALtzAAA7iAAAx90AAAEAEQUBAQAAAAgAAABWAwEABfs9AADDJgAAu3MAADuIAADVAQEAAgANAAEBAAAACQAAAFgEAQEAAAAKAAAAnVgAAAVjdAAAZDAAAManAACjrQAA6dgAAAAAi7AAAAVvuQAAQCcAAEhuAACjrQAAs0UAAAAApbkAAAUyogAACwIAALtzAAA7iAAAP7YAAAEAEAABAQAAAAwAAADvrgAABXC5AABkMAAAxqcAAKOtAADp2AAAAABDFQEABdO3AAAw0wAAu3MAADuIAADnAwEAAQBGAgEBAAAADgAAABkPAQAFRqYBALETAQC7cwAAO4gAAP8DAQABABAAAQEAAAAPAAAA764AAAVwuQAAZDAAAManAACjrQAA6dgAAAAA",
                    buildingModel);
            buildingModel.KoppelInstantie(inErvaring.ObjectId, energie.ObjectId);
            // The deserialized sub-tree is marked as changed, all the way down, right after it is
            // attached.
            RecursivelySetChangeStatus(inErvaring);

            var installaties = InstantiateWuid(
                "AgAAAOQlLmsFAAAA2SoBAAXb-AAA7wUBAHQGAACXxgAAMgUBAAEAaQEBAQAAAAEAAACZFwEABcABAQCYEAEAu3MAADuIAABWEgEAAQARBQEBAAAAAgAAAIcbAQAFGpMAAEQKAQC7cwAAO4gAAEMRAQACAA0AAQEAAAADAAAAEAABAQAAAAQAAACdWAAABWN0AABkMAAAxqcAAKOtAADp2AAAAABCagAABWDfAABkMAAAxqcAAKOtAADp2AAAAAA)",
                buildingModel);
            buildingModel.KoppelInstantie(installaties.ObjectId, energie.ObjectId);
            RecursivelySetChangeStatus(installaties);

            var rekenzone = DhGebouwModelFactory.MaakInstantie("Rekenzone", buildingModel);
            // The same usage area is written to both the calculation zone and the dwelling
            // function.
            buildingModel.WijzigInstantieEigenschapWaarde(rekenzone.ObjectId, "gebruiksoppervlakte", usageArea);
            buildingModel.KoppelInstantie(rekenzone.ObjectId, klimatiseringszone.ObjectId);

            var woonfunctie = DhGebouwModelFactory.MaakInstantie("Woonfunctie", buildingModel);
            buildingModel.WijzigInstantieEigenschapWaarde(woonfunctie.ObjectId, "gebruiksoppervlakte", usageArea);
            buildingModel.KoppelInstantie(woonfunctie.ObjectId, rekenzone.ObjectId);

            var verblijfsgebied = DhGebouwModelFactory.MaakInstantie("Verblijfsgebied", buildingModel);
            buildingModel.KoppelInstantie(verblijfsgebied.ObjectId, woonfunctie.ObjectId);
            var verblijfsruimte = DhGebouwModelFactory.MaakInstantie("Verblijfsruimte", buildingModel);
            buildingModel.KoppelInstantie(verblijfsruimte.ObjectId, verblijfsgebied.ObjectId);
            var restgebied = DhGebouwModelFactory.MaakInstantie("Restgebied", buildingModel);
            buildingModel.KoppelInstantie(restgebied.ObjectId, woonfunctie.ObjectId);

            var omgeving = DhGebouwModelFactory.MaakInstantie("Omgeving", buildingModel);
            var lucht = DhGebouwModelFactory.MaakInstantie("Lucht_buiten_buitengeluid", buildingModel);
            buildingModel.KoppelInstantie(lucht.ObjectId, omgeving.ObjectId);
            var bodem = DhGebouwModelFactory.MaakInstantie("Bodem_buiten", buildingModel);
            buildingModel.KoppelInstantie(bodem.ObjectId, omgeving.ObjectId);
            // Every construction is linked to the residence room. Only those with a normaal item
            // also get a boundary: normaal 2 with vanz 0 goes to soil, and everything else goes to
            // outside air. Example: normaal 2 with vanz 3 goes to air, and normaal 0 goes to air.
            foreach (var grens in instances.Where(instance => instance.Klasse == DhDbKlasseEnum.dk_Constructie).ToList())
            {
                buildingModel.KoppelInstantie(grens.ObjectId, verblijfsruimte.ObjectId);
                if (grens.Items["normaal"] != null)
                {
                    // normaal must hold a boxed int. vanz is read, and must also be an int, only
                    // when normaal equals 2, because && stops early.
                    int normal = (int)grens.Items["normaal"].Waarde;
                    bool isFloor = normal == 2 && (int)grens.Items["vanz"].Waarde == 0;
                    if (isFloor)
                    {
                        buildingModel.KoppelInstantie(grens.ObjectId, bodem.ObjectId);
                    }
                    else
                    {
                        buildingModel.KoppelInstantie(grens.ObjectId, lucht.ObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first, marks an instance and every instance reachable through its structure items'
        /// relations as DhGewijzigd. Each related id is resolved through the item's own Model, and
        /// anything that is not a DhInstantie is skipped along with its children.
        /// </summary>
        private static void RecursivelySetChangeStatus(DhInstantie instantie)
        {
            instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            foreach (DhItemOpbouw o in instantie.GeefOpbouwItems())
            {
                if (o.Relatie != null)
                {
                    for (int i = 0; i < o.Relatie.Count; i++)
                    {
                        var id = o.Relatie[i];
                        var subinstance = o.Model[id];
                        if (subinstance is DhInstantie)
                            RecursivelySetChangeStatus(subinstance as DhInstantie);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a group type per construction: Normaal 2 with a bounding-box ZMax of 0 gets a
        /// floor group, Normaal 2 otherwise gets a roof group, and any other normal gets a facade
        /// group. The chosen group is then bound to the construction through
        /// DhStramienDb.KoppelBouwdeelgroep.
        /// </summary>
        private static void FillConstructionsWithBuildingpartgroups(DhStramienObject grid, DhGebouwModel.DhGebouwModel buildingModel)
        {
            foreach (var construction in grid.AlleConstructies)
            {
                DhInstantie buildingpartgroup = construction.Normaal == 2
                    ? construction.BepaalStramienBoundingBox().ZMax == 0 ? InstantiateFloorBuildingPartGroup(buildingModel, construction, grid) : InstantiatRoofBuildingPartGroup(buildingModel, construction, grid)
                    : InstantiateFacadeBuildingPartGroup(buildingModel, construction, grid);
                DhStramienDb.KoppelBouwdeelgroep(grid, construction, buildingpartgroup.ObjectId, null);
            }
        }

        /// <summary>
        /// Reads the list of GEB building objects from the database behind Zoektocht.Model. It
        /// takes the entry at index 1, the second one, and resolves its record id through
        /// Zoektocht.Model.
        /// </summary>
        private static DhBouwObject GetBuildingBuildingObject()
        {
            var buildingObjects = DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.GEB).KlasseId, DhDbAlgObjectType.Bouwobject,
                true, false, Zoektocht.Model.DatabaseId, 0);
            return Zoektocht.Model[buildingObjects[1].Record.Id] as DhBouwObject;
        }

        /// <summary>
        /// Creates the building instance from the grid part plus the first part object of each of
        /// the ground-plane, roof-plane and facade-plane classes. Under "stramien constructies" it
        /// then adds one grid construction per grid construction, each carrying a flat rectangular
        /// geometry at its bounding box's LinksOnderVoor corner. Returns the building instance so
        /// the caller can wrap it.
        /// </summary>
        private static DhInstantie InstantiateBuilding(DhDbObject gridPart, DhStramienObject grid, DhGebouwModel.DhGebouwModel buildingModel)
        {
            DhBouwObject buildingObject = GetBuildingBuildingObject();
            var deelObjects = new DhBasisGuidLijst();

            deelObjects.Add(gridPart.ObjectId);
            var allBuildingObjects = buildingObject.GeefDeelObjecten().Cast<DhDbObject>();
            foreach (var kl in new[] { DhDbKlasseEnum.dk_Grondvlak, DhDbKlasseEnum.dk_Dakvlak, DhDbKlasseEnum.dk_Gevelvlak })
            {
                // First throws when no part object of a class matches, so all three plane classes
                // must be present among the building object's part objects.
                deelObjects.Add(allBuildingObjects.First(deelObject => deelObject.Klasse == kl).ObjectId);
            }

            var buildingObjectId = buildingModel.VoegInstantieToe(buildingObject.ObjectId, deelObjects);
            foreach (var construction in grid.AlleConstructies)
            {
                var gridConstruction = InstantiateGridConstruction(construction.BouwObject, buildingModel);
                // The item is looked up again on every iteration, and MeerMag is set on it before
                // KoppelInstantie adds the construction under that item name.
                var constructiesMag = buildingModel.GeefInstantie(buildingObjectId).GeefOpbouwItems().Cast<DhItemOpbouw>().First(item => item.Naam == "stramien constructies");
                constructiesMag.MeerMag = true;
                // Plane direction by normal: 0 gives the X axis, 1 gives the negated Y axis, and
                // any other value gives the Z axis.
                var richting = construction.Normaal == 0 ? DhGeRichting.XAs() : construction.Normaal == 1 ? -DhGeRichting.YAs() : DhGeRichting.ZAs();
                var bounds = BoundingBox(construction.BepaalStramienBoundingBox(), grid);
                // The rectangle's first side is Hoogte for normal 0 and Lengte otherwise. The
                // second side is Hoogte for normal 2 and Diepte otherwise. Example: normal 1 with
                // Lengte 5400 and Diepte 2700 gives a 5400 × 2700 rectangle.
                var breedte = construction.Normaal == 0 ? bounds.Hoogte : bounds.Lengte;
                var breed = construction.Normaal == 2 ? bounds.Hoogte : bounds.Diepte;
                var opp = new DhGePolygoon(new[] { new DhGePunt(), new DhGePunt(breedte, 0, 0), new DhGePunt(breedte, breed, 0), new DhGePunt(0, breed, 0) });
                var element = new DhGe3DElement { Laag = new DhGeLaag("Constructies") };
                element.Buitenkant.Oppervlakken.Add(new DhGeOppervlak(new DhGeBasisVlakPlat(richting, bounds.LinksOnderVoor), opp));
                buildingModel.WijzigInstantieLokatie(gridConstruction.ObjectId, element);
                buildingModel.KoppelInstantie(gridConstruction.ObjectId, "stramien constructies", buildingObjectId);
            }
            return buildingModel.GeefInstantie(buildingObjectId);
        }

        /// <summary>
        /// Deserializes a facade group and sets its hellingshoek to 90.0 when that item exists. It
        /// links every related structure element to the group and then derives its orientation from
        /// the neighbouring cells.
        /// </summary>
        private static DhInstantie InstantiateFacadeBuildingPartGroup(DhGebouwModel.DhGebouwModel buildingModel, DhStramienConstructie construction, DhStramienObject grid)
        {
            var buildingpartgroup = InstantiateWuid(
                "AgAAACud0RchAAAAAAAAAMIgXfcRnV1OmDI9pb_LrcIFjTgCAIFhAgDSOAIADDgCAI1iAgAJAE4LAgMAAAAAAEC_QFELAgMAAAAAAHCnQAAAceAcL07mO0mByUELxwErOQEBAAAAAQAAAAAAZP7IXB4-zU27O-C_E2hIMwEBAAAADAAAADULAQEAAAAHAAAA7QsBAQAAABsAAAA3CwEBAAAADQAAAO4LAQEAAAACAAAAAABG7jf-Muq5TLH4gHyyhlJ6AQEAAAAgAAAAAAAAAOvca-WTjslKqTbI6gWjeVYFAAAAAHW1mYQfpvdPnDisTGdIai8AAAAAZns7cZW3G0CeHGyyHcvNb3QGAACXxgAAAAAAAKpLHK3fkaxFoc5HN3TuhGMBAAAAsZC6HeYYCkaC1EVkvCJKWgIDAAAAAACAUUC_OgIABUQCAQDVOgIAdAYAAJfGAADAOgIAAwAuBQEBAAAAAwAAABcCAgMzMzMzMzP7P0wFAQEAAAAFAAAAhkEBAAX-TQEAqEMBALtzAAAqIQEADUABAAEAjQEBAQAAAAQAAACRWAAABWm5AABkMAAAxqcAAKOtAAC_JQAAAAAVZAAABWtMAQCiSQEAu3MAADuIAABX0gAAAQD-AQEBAAAABgAAAHjkAAAF3dwAAGQwAADGpwAAo60AAOnYAAAAAL86AgAFRAIBANU6AgB0BgAAl8YAAMA6AgADAC4FAQEAAAAIAAAAFwICAzMzMzMzM_s_TAUBAQAAAAoAAACGQQEABf5NAQCoQwEAu3MAACohAQANQAEAAQCNAQEBAAAACQAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAABVkAAAFa0wBAKJJAQC7cwAAO4gAAFfSAAABAP4BAQEAAAALAAAAeOQAAAXd3AAAZDAAAManAACjrQAA6dgAAAAAAAAAAOvca-WTjslKqTbI6gWjeVYFAAAAAHW1mYQfpvdPnDisTGdIai8AAAAAZns7cZW3G0CeHGyyHcvNb3QGAACXxgAAAAAAAKpLHK3fkaxFoc5HN3TuhGMAAKs6AgAF7aMAAGkQAQCFGwEAHLABAKw6AgAGAI4FAQEAAAAOAAAAiwUBAQAAABIAAABTAwEBAAAAEwAAAO8IAQEAAAAVAAAADAEBAQAAABgAAACZAgEBAAAAGQAAAPCyAQAFCwYBAGjVAACzUwEAxbABAFaDAQACAGoLAQEAAAAPAAAAdwIBAQAAABEAAAAAAAAAAP_hAhtuw0C4vz_a2XKYjwJiRAIAZUQCAAEAMAgBAQAAABAAAAAAAAAA9Kxh1WyrU0K02wRf0JYODgOORAIAj0QCAJBEAgAAAP7RAAAFYd8AAGQwAADGpwAAo60AAOnYAAAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAAFn4AAAFe_UAAHUPAQCzUwEAO4gAAH56AQACABsIAgQEd2FuZBAAAQEAAAAUAAAAHVcAAAUkgQAAZDAAAManAACjrQAAmqoBAAAAoHsBAAWIlgAAo3kBALtzAAA7iAAACX0BAAIAgQABAQAAABYAAACeBAEBAAAAFwAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAANR6AQAFeLkAALAbAgAofQEAo60AAKF-AQAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAABOwAQAFCwYBAI1LAQCzUwEAGLEBAJKAAQABAHcCAQEAAAAaAAAAt1MBAAVzuQAAZDAAAManAACjrQAA6dgAAAAAhGECAAVEAgEAg2ECAHQGAACXxgAAh2ECAAIALgUBAQAAABwAAABMBQEBAAAAHgAAAIZBAQAF_k0BAKhDAQC7cwAAKiEBAA1AAQABAI0BAQEAAAAdAAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAA9zgBAAWSEQEA4i0AALtzAAA7iAAAeDcBAAEAEAABAQAAAB8AAAAW3gAABWm5AABkMAAAxqcAAKOtAACkrwAAAAAAAAAA69xr5ZOOyUqpNsjqBaN5VgUAAAAAdbWZhB-m90-cOKxMZ0hqLwAAAABmeztxlbcbQJ4cbLIdy81vdAYAAJfGAAAAAAAAqkscrd-RrEWhzkc3dO6EYwAA",
                buildingModel);
            if (buildingpartgroup.Items["hellingshoek"] != null)
            {
                buildingpartgroup.Items["hellingshoek"].Waarde = 90.0;
            }

            foreach (DhItemOpbouw structureObject in buildingpartgroup.GeefOpbouwItems().Cast<DhItemOpbouw>())
            {
                int relationCount = structureObject.Relatie?.Count ?? 0;
                for (int i = 0; i < relationCount; i++)
                {
                    var structureElement = buildingModel.GeefInstantie(structureObject.Relatie[i]);
                    buildingModel.KoppelInstantie(structureElement.ObjectId, buildingpartgroup.ObjectId);
                }
            }
            SetOrientation(buildingpartgroup, construction, grid, buildingModel);
            return buildingpartgroup;
        }

        /// <summary>
        /// Deserializes a floor group, links its structure elements, and writes breedte =
        /// bounds.Lengte and diepte = bounds.Hoogte. AddFloorPerimeter later reads those two values
        /// to size the perimeter.
        /// </summary>
        private static DhInstantie InstantiateFloorBuildingPartGroup(DhGebouwModel.DhGebouwModel buildingModel, DhStramienConstructie construction, DhStramienObject grid)
        {
            var buildingpartgroup = InstantiateWuid(
                "AgAAAFCq-JoLAAAAAAAAAGuK7GMeoAZOitfiZ_Pm578F8zgCAExkAgDSOAIADDgCAE1kAgABADcLAQEAAAABAAAAqxYBAAVo-wAAJBgBAIUbAQCXxgAAExcBAAYA5AUBAQAAAAIAAADfBQEBAAAAAwAAAO0FAQEAAAAEAAAA6gkBAQAAAAYAAAC6BQEBAAAABwAAAIgEAQEAAAAJAAAA1E8AAAVIvAAAcD4AAEWRAAASvQAAFD8BAAAA1E8AAAVIvAAAcD4AAEWRAAASvQAAFD8BAAAAHxYBAAWgqAEALJ8BALtzAAA7iAAAnRoBAAEAEAABAQAAAAUAAAD6GgEABVIaAABkMAAAxqcAAKOtAAAdcwEAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAAA0GQEABeMXAQB1DwEAu3MAADuIAAACFgEAAQAQAAEBAAAACAAAALk8AAAF9rYAAGQwAADGpwAAo60AAOnYAAAAAAOvAQAFPMcAADt_AQC7cwAAkLEBANezAQABABAAAQEAAAAKAAAAoWQAAAXkAAEAZDAAAManAACjrQAA6dgAAAAA",
                buildingModel);
            LinkStructureItemsToBuildingObjectGroup(buildingModel, buildingpartgroup);
            var bounds = BoundingBox(construction.BepaalStramienBoundingBox(), grid);
            var width = bounds.Lengte;
            var depth = bounds.Hoogte;
            buildingpartgroup.Items["breedte"].Waarde = width;
            buildingpartgroup.Items["diepte"].Waarde = depth;
            return buildingpartgroup;
        }

        /// <summary>
        /// Runs only when the group has an orientatie item. For normal 0, the result is "west" when
        /// no cell of the construction lies at a lower VanX or that cell's group is "&lt;leeg&gt;",
        /// and "oost" otherwise. Normal 1 applies the same test on VanY and yields "zuid" or
        /// "noord". Any other normal leaves the text empty. The same text is copied to each
        /// building part that has an item spelled "oriëntatie".
        /// </summary>
        private static void SetOrientation(DhInstantie buildingpartgroup, DhStramienConstructie construction, DhStramienObject grid, DhGebouwModel.DhGebouwModel buildingModel)
        {
            if (buildingpartgroup.Items["orientatie"] != null)
            {
                var cells = grid.GeefConstructiesCellen(new List<DhStramienConstructie> { construction });
                string orientatie = "";
                if (construction.Normaal == 0)
                {
                    // FirstOrDefault picks only the first lower-side cell, so just that one cell's
                    // group decides between the two directions.
                    var xMin = cells.FirstOrDefault(cell => cell.VanX < construction.VanX);
                    if (xMin == null || xMin.Groep.Naam == "<leeg>")
                    {
                        orientatie = "west";
                    }
                    else
                    {
                        orientatie = "oost";
                    }
                }
                else if (construction.Normaal == 1)
                {
                    var yMin = cells.FirstOrDefault(cell => cell.VanY < construction.VanY);
                    if (yMin == null || yMin.Groep.Naam == "<leeg>")
                    {
                        orientatie = "zuid";
                    }
                    else
                    {
                        orientatie = "noord";
                    }
                }
                buildingpartgroup.Items["orientatie"].Waarde = orientatie.ToString();
                foreach (var buildingPart in buildingModel.GeefBouwdeelgroepBouwdelen(buildingpartgroup.ObjectId).Instances(buildingModel))
                {
                    // The parts' item name carries a diaeresis and differs from the group's
                    // "orientatie", so parts that have only the unaccented name are not updated.
                    if (buildingPart.Items["oriëntatie"] != null)
                    {
                        buildingPart.Items["oriëntatie"].Waarde = orientatie.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes a roof group and sizes it with a fixed height of 3000. It writes breedte =
        /// bounds.Hoogte, diepte = bounds.Lengte and a slope angle, resizes each BouwdeelVlak
        /// element to half the depth, and sizes that element's "materialisatie" sub-elements to the
        /// sloped face. Example: depth 6000 with height 3000 gives a 45° angle.
        /// </summary>
        private static DhInstantie InstantiatRoofBuildingPartGroup(DhGebouwModel.DhGebouwModel buildingModel, DhStramienConstructie construction, DhStramienObject grid)
        {
            var buildingpartgroup = InstantiateWuid(
            "AgAAAG_DCqBCAAAAAAAAAPtJWuDHxtdNu3r6kttah9kF8TgCAG9kAgDSOAIADDgCAJBkAgADABcMAQEAAAABAAAAEwwBAQAAACEAAAASDAEBAAAAQQAAAAAAAAAbeN-2TywFTZ-f_XaUDMgnBWA4AgDXOAIA0jgCAAw4AgDoYwIAAwD4CwEBAAAAAgAAADMLAQEAAAALAAAANwsBAQAAABQAAACdlgEABemGAAAIkAEAdAYAAJfGAACtuwEAAQBJAwEBAAAAAwAAAGlKAQAFUicAAFVDAQC7cwAAO4gAAGZJAQAFALoDAQEAAAAEAAAAlAICAwAAAAAAcJJALAICAwAAAAAAYIhAfAMCAwAAAAAAAAAAjQEBAQAAAAkAAACZJwAABWtMAQB1QgAAu3MAADuIAACBiAAABACCBwEBAAAABQAAAKgFAQEAAAAGAAAAmgYBAQAAAAcAAABYBwEBAAAACAAAAHjkAAAF3dwAAGQwAADGpwAAo60AAOnYAAAAAOCPAQAFI4EAAGQwAADGpwAAo60AAOnYAAAAAEYrAQAFRQ4BAGYuAQC7cwAAO4gAAHgvAQAAAHjkAAAF3dwAAGQwAADGpwAAo60AAOnYAAAAAHxGAQAFQugAAJwJAQC7cwAAO4gAANdIAQABAI0BAQEAAAAKAAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAAnZYBAAXphgAACJABAHQGAACXxgAArbsBAAEASQMBAQAAAAwAAABpSgEABVInAABVQwEAu3MAADuIAABmSQEABQC6AwEBAAAADQAAAJQCAgMAAAAAAHCSQCwCAgMAAAAAAGCIQHwDAgMAAAAAAAAAAI0BAQEAAAASAAAAmScAAAVrTAEAdUIAALtzAAA7iAAAgYgAAAQAggcBAQAAAA4AAACoBQEBAAAADwAAAJoGAQEAAAAQAAAAWAcBAQAAABEAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAADgjwEABSOBAABkMAAAxqcAAKOtAADp2AAAAABGKwEABUUOAQBmLgEAu3MAADuIAAB4LwEAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAAB8RgEABULoAACcCQEAu3MAADuIAADXSAEAAQCNAQEBAAAAEwAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAAAAAAABIS-v-cBonT4-tGr6nlhx1BeYyAADBWAIAhRsBAJfGAAAJWgIAAwDUCwEBAAAAFQAAANYLAQEAAAAXAAAA1wsBAQAAAB0AAAAk_gEABSO5AADgzQEAs1MBAMXHAQBX0AEAAQAYCgEBAAAAFgAAAKmYAAAFVpAAAIZSAACp5AAAbI4AAPtXAgAAAGIYAgAFezAAADgDAgCzUwEAO4gAAGQYAgABAIkEAQEAAAAYAAAAx2MAAAV_QAEAwzwBAIo1AQA7iAAAqVIBAAQAKgABAQAAABkAAACyAAEBAAAAGgAAAA0AAQEAAAAbAAAAuQIBAQAAABwAAACRWAAABWm5AABkMAAAxqcAAKOtAAC_JQAAAACRWAAABWm5AABkMAAAxqcAAKOtAAC_JQAAAACwgwAABZZVAABkMAAAxqcAAKOtAADp2AAAAACRWAAABWm5AABkMAAAxqcAAKOtAAC_JQAAAAAMWgIABVwjAABbeQEAu3MAADuIAAAOWgIAAgCoBQEBAAAAHgAAAOAIAQEAAAAgAAAAWfgAAAV79QAAdQ8BALNTAQA7iAAATYQAAAEAEAABAQAAAB8AAAAdVwAABSSBAABkMAAAxqcAAKOtAACaqgEAAAAVPwAABbv4AACE-AAA7SwAAIRGAQBFeQAAAAAAAAAAG3jftk8sBU2fn_12lAzIJwVgOAIA1zgCANI4AgAMOAIA6GMCAAMA-AsBAQAAACIAAAAzCwEBAAAAKwAAADcLAQEAAAA0AAAAnZYBAAXphgAACJABAHQGAACXxgAArbsBAAEASQMBAQAAACMAAABpSgEABVInAABVQwEAu3MAADuIAABmSQEABQC6AwEBAAAAJAAAAJQCAgMAAAAAAHCSQCwCAgMAAAAAAGCIQHwDAgMAAAAAAAAAAI0BAQEAAAApAAAAmScAAAVrTAEAdUIAALtzAAA7iAAAgYgAAAQAggcBAQAAACUAAACoBQEBAAAAJgAAAJoGAQEAAAAnAAAAWAcBAQAAACgAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAADgjwEABSOBAABkMAAAxqcAAKOtAADp2AAAAABGKwEABUUOAQBmLgEAu3MAADuIAAB4LwEAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAAB8RgEABULoAACcCQEAu3MAADuIAADXSAEAAQCNAQEBAAAAKgAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAAJ2WAQAF6YYAAAiQAQB0BgAAl8YAAK27AQABAEkDAQEAAAAsAAAAaUoBAAVSJwAAVUMBALtzAAA7iAAAZkkBAAUAugMBAQAAAC0AAACUAgIDAAAAAABwkkAsAgIDAAAAAABgiEB8AwIDAAAAAAAAAACNAQEBAAAAMgAAAJknAAAFa0wBAHVCAAC7cwAAO4gAAIGIAAAEAIIHAQEAAAAuAAAAqAUBAQAAAC8AAACaBgEBAAAAMAAAAFgHAQEAAAAxAAAAeOQAAAXd3AAAZDAAAManAACjrQAA6dgAAAAA4I8BAAUjgQAAZDAAAManAACjrQAA6dgAAAAARisBAAVFDgEAZi4BALtzAAA7iAAAeC8BAAAAeOQAAAXd3AAAZDAAAManAACjrQAA6dgAAAAAfEYBAAVC6AAAnAkBALtzAAA7iAAA10gBAAEAjQEBAQAAADMAAACRWAAABWm5AABkMAAAxqcAAKOtAAC_JQAAAAAAAAAASEvr_nAaJ0-PrRq-p5YcdQXmMgAAwVgCAIUbAQCXxgAACVoCAAMA1AsBAQAAADUAAADWCwEBAAAANwAAANcLAQEAAAA9AAAAJP4BAAUjuQAA4M0BALNTAQDFxwEAV9ABAAEAGAoBAQAAADYAAACpmAAABVaQAACGUgAAqeQAAGyOAAD7VwIAAABiGAIABXswAAA4AwIAs1MBADuIAABkGAIAAQCJBAEBAAAAOAAAAMdjAAAFf0ABAMM8AQCKNQEAO4gAAKlSAQAEACoAAQEAAAA5AAAAsgABAQAAADoAAAANAAEBAAAAOwAAALkCAQEAAAA8AAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAAsIMAAAWWVQAAZDAAAManAACjrQAA6dgAAAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAADFoCAAVcIwAAW3kBALtzAAA7iAAADloCAAIAqAUBAQAAAD4AAADgCAEBAAAAQAAAAFn4AAAFe_UAAHUPAQCzUwEAO4gAAE2EAAABABAAAQEAAAA_AAAAHVcAAAUkgQAAZDAAAManAACjrQAAmqoBAAAAFT8AAAW7-AAAhPgAAO0sAACERgEARXkAAAAAWiEBAAVFDgEA7wkBALtzAAA7iAAA7BABAAAA",
            buildingModel);
            var bounds = BoundingBox(construction.BepaalStramienBoundingBox(), grid);
            var width = bounds.Lengte;
            var depth = bounds.Hoogte;
            var height = 3000.0;
            buildingpartgroup.Items["breedte"].Waarde = depth;
            buildingpartgroup.Items["diepte"].Waarde = width;
            buildingpartgroup.Items["hoogte"].Waarde = height;
            // Atan2 of the rise over half the depth, converted from radians to degrees. Example:
            // atan2(3000, 3000) = π/4, which becomes 45.
            double hellingshoek = Math.Atan2(height, (depth / 2)) * 180 / Math.PI;

            if (buildingpartgroup.Items["hellingshoek"] != null)
            {
                buildingpartgroup.Items["hellingshoek"].Waarde = hellingshoek;
            }

            foreach (DhItemOpbouw structureObject in buildingpartgroup.GeefOpbouwItems().Cast<DhItemOpbouw>())
            {
                int relationCount = structureObject.Relatie?.Count ?? 0;
                for (int i = 0; i < relationCount; i++)
                {
                    var structureElement = buildingModel.GeefInstantie(structureObject.Relatie[i]);
                    if (structureElement.Klasse == DhDbKlasseEnum.dk_BouwdeelVlak)
                    {
                        // Each plane element covers half the depth, so breedte is depth / 2 while
                        // diepte and hoogte match the group.
                        structureElement.Items["breedte"].Waarde = depth / 2;
                        structureElement.Items["diepte"].Waarde = width;
                        structureElement.Items["hoogte"].Waarde = height;
                        foreach (DhItemOpbouw structureSubObject in structureElement.GeefOpbouwItems().Cast<DhItemOpbouw>())
                        {
                            int relationSubCount = structureSubObject.Relatie?.Count ?? 0;
                            for (int j = 0; j < relationSubCount; j++)
                            {
                                var subElement = buildingModel.GeefInstantie(structureSubObject.Relatie[j]);
                                // Only relation items whose name contains "materialisatie",
                                // ignoring case, are resized. The sub-element is still fetched for
                                // every other item.
                                if (structureSubObject.Naam.ToLowerInvariant().Contains("materialisatie"))
                                {
                                    // Sloped length is the hypotenuse of height and half depth.
                                    // Example: height 3000 and depth 6000 give √(3000² + 3000²) ≈
                                    // 4242.64. With width 9000, oppervlakte = 4.24264 × 9 ≈ 38.18,
                                    // since both sides are divided by 1000 first.
                                    var subWidth = Math.Sqrt(height * height + (depth / 2) * (depth / 2));
                                    var subHeight = width;
                                    subElement.Items["lengte"].Waarde = subHeight;
                                    subElement.Items["hoogte"].Waarde = subWidth;
                                    subElement.Items["oppervlakte"].Waarde = subWidth / 1000 * subHeight / 1000;
                                }
                            }
                        }
                    }
                }
            }
            LinkStructureItemsToBuildingObjectGroup(buildingModel, buildingpartgroup);
            return buildingpartgroup;
        }

        /// <summary>
        /// Links every id found in the group's structure-item relations to the group itself. An
        /// item without relations contributes nothing.
        /// </summary>
        private static void LinkStructureItemsToBuildingObjectGroup(DhGebouwModel.DhGebouwModel buildingModel, DhInstantie buildingpartgroup)
        {
            foreach (DhItemOpbouw structureObject in buildingpartgroup.GeefOpbouwItems().Cast<DhItemOpbouw>())
            {
                int relationCount = structureObject.Relatie?.Count ?? 0;
                for (int i = 0; i < relationCount; i++)
                {
                    var structureElementId = structureObject.Relatie[i];
                    buildingModel.KoppelInstantie(structureElementId, buildingpartgroup.ObjectId);
                }
            }
        }

        /// <summary>
        /// Lets the model deserialize the WUID string into a new instance returned through the out
        /// parameter. When one is created, DhKozijn.VerzekerKozijnVanGeometrie runs on it with
        /// false. Returns null when no instance was produced.
        /// </summary>
        private static DhInstantie InstantiateWuid(string wuid, DhGebouwModel.DhGebouwModel buildingModel)
        {
            DhInstantie instantie = null;
            buildingModel.VoegWuidStringToe(wuid, out instantie);
            if (instantie != null)
            {
                DhKozijn.VerzekerKozijnVanGeometrie(instantie, false);
            }
            return instantie;
        }

        /// <summary>
        /// Instantiates the database object with the fixed id from Zoektocht.Model together with
        /// the four listed part-object ids, and returns the new instance.
        /// </summary>
        private static DhInstantie InstantiateEnergyBuilding(DhGebouwModel.DhGebouwModel buildingModel)
        {
            var building = Zoektocht.Model[new Guid("f7063048-8ab1-404e-953f-8484db463707")];
            var deelObjects = new DhBasisGuidLijst();
            deelObjects.Add(new Guid("b0571713-4a3b-4580-ba13-51193e68a2e6"));
            deelObjects.Add(new Guid("9bc888d9-61fa-44f1-ac23-b6188fa11bb4"));
            deelObjects.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
            deelObjects.Add(new Guid("5f1435fa-6049-43b0-b00e-26989327a195"));
            var instantieId = buildingModel.VoegInstantieToe(building.ObjectId, deelObjects);
            return buildingModel.GeefInstantie(instantieId);
        }

        /// <summary>
        /// Instantiates the fixed perimeter object with the five listed part-object ids and writes
        /// the given length into its lengte item.
        /// </summary>
        private static DhInstantie InstantiatePerimeter(DhGebouwModel.DhGebouwModel buildingModel, double length)
        {
            var perimeter = Zoektocht.Model[new Guid("8dc6c5f0-b9ab-4d6d-85aa-c1e12d0c4a42")];
            var deelObjects = new DhBasisGuidLijst();
            deelObjects.Add(new Guid("0f3e46e4-7076-460d-8e43-8318fc748583"));
            deelObjects.Add(new Guid("a946ae7e-7a1b-4440-857e-eef5faaf63d1"));
            deelObjects.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
            deelObjects.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
            deelObjects.Add(new Guid("b3893a4e-3651-4feb-9c78-07beca874f7b"));
            var instantieId = buildingModel.VoegInstantieToe(perimeter.ObjectId, deelObjects);
            var instantie = buildingModel.GeefInstantie(instantieId);
            instantie.Items["lengte"].Waarde = length;
            return instantie;
        }

        /// <summary>
        /// Instantiates the given building object with all of its own part objects, in the order
        /// GeefDeelObjecten returns them.
        /// </summary>
        private static DhInstantie InstantiateGridConstruction(DhBouwObject buildingObject, DhGebouwModel.DhGebouwModel buildingModel)
        {
            var deelObjects = new DhBasisGuidLijst();
            foreach (var deelObject in buildingObject.GeefDeelObjecten().Cast<DhDbObject>())
            {
                deelObjects.Add(deelObject.ObjectId);
            }
            var instantieId = buildingModel.VoegInstantieToe(buildingObject.ObjectId, deelObjects);
            return buildingModel.GeefInstantie(instantieId);
        }
    }
}

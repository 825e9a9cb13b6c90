/*
 * Builds the geometry of a dwelling and creates grid-based construction instances for it. The
 * geometry part reads a dwelling's geometry property inside a context object. It then merges extra
 * geometry into that result. Each merge copies the model and display definitions first, then
 * copies elements. 3D elements get a construction's top-level transformation. 2D section elements
 * go into the section with the same name, which FindOrCreatePlanView finds or adds. The
 * instance-creation part sets up floors, an attic and a blind facade from grid data. It links
 * rooms, walls, fillings and joints through InstanceTree relations.
 */
using CYMELIA;
using LorsaLin;
using DhDaken;
using DorviNo;
using DhEval;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Common.Logging;
using static DhGeometrieBewerkingen.Dh3DNaar2D5Converter;
using static GalreLin.Property;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Starts from an empty DhGeGeometrie, then replaces it with the value of the
        /// BuildingGeometrie property. With addBasePlate, the base plate's definitions and 3D
        /// elements are added to that returned object itself, not to a copy made here.
        /// </summary>
        public DhGeGeometrie DwellingGeometry(DhInstantie dwelling, DhInstantiesModel buildingModel, bool addBasePlate = false)
        {
            DhGeGeometrie dwellingGeometry = new DhGeGeometrie();
            // The property is read while the DhKozijnModuleContextCYLEBEX3D object exists; the
            // using block disposes that context straight after the read.
            using (DhKozijnModuleContextCYLEBEX3D ctx = new DhKozijnModuleContextCYLEBEX3D())
            {
                dwellingGeometry = dwelling.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.BuildingGeometrie);
            }

            if (addBasePlate)
            {
                // The base plate's definitions are merged along with its elements, so the dwelling
                // geometry carries the definitions that came with the appended elements.
                DhGeGeometrie geom = ConstructionGeometry.BaseplateGeometry(dwelling);
                dwellingGeometry.ModelDefinities.Merge(geom.ModelDefinities);
                dwellingGeometry.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);
                dwellingGeometry.Model3D.AddRange(geom.Model3D);
            }

            return dwellingGeometry;
        }

        /// <summary>
        /// The three flags go only to the context constructor; this method filters nothing itself
        /// and returns whatever the property read gives inside that context.
        /// </summary>
        public DhGeGeometrie DwellingPlanGeometry(DhInstantie dwelling, bool WithRooms = true, bool WithNEN2580Areas = true, bool WithDimensions = true)
		{
			DhGeGeometrie dwellingGeometry = new DhGeGeometrie();
			using (DhKozijnModuleContextCYLEBEX2DPlan ctx = new DhKozijnModuleContextCYLEBEX2DPlan(WithRooms, WithNEN2580Areas, WithDimensions))
			{
                // first reset current geometry and related calculated properties
                Stramien.Geometrie.GeometrieBewerking.ResetGeometrie(dwelling);
                // then get new geometry
                dwellingGeometry = dwelling.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.BuildingGeometrie);
            }

			return dwellingGeometry;
		}
        /// <summary>
        /// Collects the items of one relation on the dwelling and adds each item's geometry to
        /// dwellingGeometry. For every related id, the instance is looked up in buildingModel and
        /// passed to constructionGeometryFunc. The result goes to AddConstructionGeometry, which
        /// skips a null result.
        /// </summary>
        private void AddConstructionGeometries(Guid itemId, DhInstantie dwelling, DhInstantiesModel buildingModel, DhGeGeometrie dwellingGeometry, Func<DhInstantie, DhGeGeometrie> constructionGeometryFunc, bool isFacade)
        {
            // The null-conditional makes a null dwelling give a null iface, and the as cast gives
            // null when the stored value is not a DhRelatie; either case ends the method without
            // changes.
            DhRelatie iface = (dwelling?.Items[itemId])?.Waarde as DhRelatie;
            if (iface == null)
                return;

            for (int j = 0; j < iface.Count; j++)
            {
                DhInstantie structureItem = buildingModel.GeefInstantie(iface[j]);
                DhGeGeometrie geom = constructionGeometryFunc(structureItem);
                AddConstructionGeometry(dwellingGeometry, structureItem, geom, buildingModel, isFacade);
            }
        }

        /// <summary>
        /// Merges the source definitions into dwellingGeometry, then appends the 3D elements moved
        /// into place. Every element of the copied model gets the same top-level transformation of
        /// structureItem. isFacade is passed on to select that transformation.
        /// </summary>
        public static void AddConstructionGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie geom, DhInstantiesModel buildingModel, bool isFacade)
        {
            if (geom == null)
                return;
            dwellingGeometry.ModelDefinities.Merge(geom.ModelDefinities);
            dwellingGeometry.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);

            // The elements are transformed on the result of Copy() and not on geom.Model3D itself,
            // then appended in their transformed form.
            DhGe3DModel model = geom.Model3D.Copy() as DhGe3DModel;
            DhGeTransformatie t = ConstructionGeometry.GetTopLevelConstructionTransformation(structureItem, isFacade);
            foreach (DhGeElement e in model)
                e.Transformeer(t);
            dwellingGeometry.Model3D.AddRange(model);
        }

        /// <summary>
        /// Same loop as AddConstructionGeometries, but for plan sections. The function also
        /// receives the dwelling geometry and the cutting planes, and results go through
        /// AddPlanViewWallGeometry. Here dwelling is dereferenced directly, so it must not be null.
        /// </summary>
        private void AddPlanWallViewGeometries(Guid itemId, DhInstantie dwelling, DhInstantiesModel buildingModel, 
            Dictionary<string, PlanViewVerzoek> cuttingPlanes, DhGeGeometrie dwellingGeometry, Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> constructionGeometryFunc)
        {
            DhRelatie iface = (dwelling.Items[itemId])?.Waarde as DhRelatie;
            if (iface == null)
                return;

            for (int j = 0; j < iface.Count; j++)
            {
                DhInstantie structureItem = buildingModel.GeefInstantie(iface[j]);
                DhGeGeometrie geom = constructionGeometryFunc(dwellingGeometry, structureItem, cuttingPlanes);
                AddPlanViewWallGeometry(dwellingGeometry, structureItem, geom, buildingModel);
            }
        }

        /// <summary>
        /// Roof counterpart of AddPlanWallViewGeometries: same relation lookup and per-item call,
        /// with results appended through AddPlanViewRoofGeometry; dwelling must not be null here
        /// either.
        /// </summary>
        private void AddPlanRoofViewGeometries(Guid itemId, DhInstantie dwelling, DhInstantiesModel buildingModel,
            Dictionary<string, PlanViewVerzoek> cuttingPlanes, DhGeGeometrie dwellingGeometry, Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> constructionGeometryFunc)
        {
            DhRelatie iface = (dwelling.Items[itemId])?.Waarde as DhRelatie;
            if (iface == null)
                return;

            for (int j = 0; j < iface.Count; j++)
            {
                DhInstantie structureItem = buildingModel.GeefInstantie(iface[j]);
                DhGeTransformatie toptransformation = ConstructionGeometry.GetTopLevelConstructionTransformation(structureItem, false);
                var lastVector = toptransformation.GeefKolommen().Last();
                DhGeGeometrie geom = constructionGeometryFunc(dwellingGeometry, structureItem, cuttingPlanes);
                AddPlanViewRoofGeometry(dwellingGeometry, structureItem, geom, buildingModel);
            }
        }

        /// <summary>
        /// Walks every instance in the dwelling's instance tree, in unsorted order, and keeps the
        /// KL-class ones whose sub-objects do not include KNSO.KnoopWandKozijn. A joint with no
        /// JointGeometry or an empty 3D model is skipped. So is a joint without a world line.
        /// Otherwise its copied model is rotated, moved to the line's start point and appended.
        /// </summary>
        public static void AddJointGeometries(DhInstantie dwelling, DhInstantiesModel buildingModel, DhGeGeometrie dwellingGeometry)
        {
            foreach (Guid instanceGuid in buildingModel.GeefInstantieBoomOngesorteerd(dwelling.ObjectId))
            {
                DhInstantie joint = buildingModel.GeefInstantie(instanceGuid);
                if (joint.Klasse == DhDbKlasseEnum.KL && !joint.GeefDeelObjectIds().Contains(KNSO.KnoopWandKozijn))
                {
                    DhGeGeometrie geom = joint.GeefEigenschapWaarde<DhGeGeometrie>(Property.JointGeometry);
                    if (geom == null || geom.Model3D.Count == 0)
                        continue;
                    DhGe3DModel model = geom.Model3D.Copy() as DhGe3DModel;
                    DhGeSegment ln = ConstructionGeometry.GetWorldLine(joint);
                    if (ln != null)
                    {
                        DhGeTransformatie togml = new DhGeTransformatie();
                        DhGeTransformatie unrot = new DhGeTransformatie();
                        DhGeRichting dir = ln.GeefStartRichting();
                        // The start direction is normalised before HoekZ and HoekX are read, so
                        // both angles come from a unit vector.
                        dir.Normaliseer();
                        // The rotation is applied to the copy before the translation, so the model
                        // turns about its own origin and is then moved to ln.BeginPunt; in the
                        // other order it would be rotated about the world origin after moving.
                        unrot.RoteerY(-dir.HoekZ());
                        unrot.RoteerZ(dir.HoekX());
                        model.Transformeer(unrot);
                        model.Transformeer(new DhGeTransformatie(ln.BeginPunt));
                        // Definitions are merged only for joints that reach this branch, together
                        // with their elements.
                        dwellingGeometry.MergeDefinities(geom);
                        dwellingGeometry.Model3D.AddRange(model);
                    }
                }
            }
        }

        /// <summary>
        /// maak of vind een bepaalde snede al bestaat
        /// </summary>
        public static DhGe2DModel FindOrCreatePlanView(DhGeGeometrie dwellingGeometrie, string name)
        {
            DhGe2DModel plnview = null;
            // When several sections share the name, the first one wins. A new section gets type
            // SnedeNaarOnder and is added to Snedes, so a later call with the same name returns it
            // instead of adding a second one.
            plnview = dwellingGeometrie.Snedes.Where(x => x.SnedeNaam == name).FirstOrDefault();
            if (null == plnview)
            {
                plnview = new DhGe2DModel(DhGeometrie.SnedeType.SnedeNaarOnder);
                plnview.SnedeNaam = name;
                dwellingGeometrie.Snedes.Add(plnview);
            }

            return plnview;
        }

        /// <summary>
        /// Merges definitions, then copies every element of every section in geom into the dwelling
        /// section with the same name. Elements are copied as they are, with no transformation.
        /// Repeated calls for different items add to the same named sections.
        /// </summary>
        public static void AddPlanViewWallGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie geom, DhInstantiesModel buildingModel = null)
        {
            if (geom == null)
                return;
            dwellingGeometry.ModelDefinities.Merge(geom.ModelDefinities);
            dwellingGeometry.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);


            foreach (DhGe2DModel snede in geom.Snedes)
            {
                DhGe2DModel nieuweSnede = FindOrCreatePlanView(dwellingGeometry, snede.SnedeNaam);
                foreach (DhGeElement e in snede)
                {
                    DhGeElement nieuwElement = e.Copy() as DhGeElement;
                    nieuweSnede.Add(nieuwElement);

                }
            }
        }

        /// <summary>
        /// Copies sections like AddPlanViewWallGeometry: each element of each section in geom is
        /// copied as it is into the dwelling section with the same name, after the definitions are
        /// merged.
        /// </summary>
        public static void AddPlanViewRoofGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie geom, DhInstantiesModel buildingModel)
        {
            if (geom == null)
                return;
            dwellingGeometry.ModelDefinities.Merge(geom.ModelDefinities);
            dwellingGeometry.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);

            foreach (DhGe2DModel snede in geom.Snedes)
            {
                DhGe2DModel nieuweSnede = FindOrCreatePlanView(dwellingGeometry, snede.SnedeNaam);
                DhGeTransformatie toptransformation = ConstructionGeometry.GetTopLevelConstructionTransformation(structureItem, false);
                // Built from the last column of the top-level transformation, with 3D switched off
                // on the result.
                DhGeTransformatie deprojectie = new DhGeTransformatie(toptransformation.GeefKolommen().Last());
                deprojectie.Schakel3DUit();
                DhGeTransformatie rot = new DhGeTransformatie();
                var firstVector = toptransformation.GeefKolommen().First();
                // Math.Acos returns an angle from 0 to π, so the sign of the rotation is lost; for
                // example, x = 0.5 gives about 1.047 rad, and x = -1 gives π. An x slightly
                // outside -1..1 gives NaN.
                double rotOffset = Math.Acos(firstVector.x);
                rot.RoteerZ(rotOffset);
                foreach (DhGeElement e in snede)
                {
                    DhGeElement nieuwElement = e.Copy() as DhGeElement;
                    nieuweSnede.Add(nieuwElement);
                }
            }
        }

        /// <summary>
        /// Delegates once per section name found in snedeGeom; the named overload merges
        /// snedeGeom's definitions on each call, so with three sections they are merged three
        /// times.
        /// </summary>
        public static void AddPlanViewLayoutGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie snedeGeom)
        {
            if (snedeGeom == null)
                return;
            foreach (DhGe2DModel snede in snedeGeom.Snedes)
            {
                AddPlanViewLayoutGeometry(dwellingGeometry, structureItem, snedeGeom, snede.SnedeNaam);
            }

        }

        /// <summary>
        /// Copies one named section of snedeGeom into the dwelling section of that name. It then
        /// copies the StoreyLevel info onto the target. If snedeGeom has no section of that name,
        /// FindOrCreatePlanView adds an empty one to snedeGeom. The dwelling still gets an empty
        /// section with that name, and no elements are copied.
        /// </summary>
        public static void AddPlanViewLayoutGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie snedeGeom, string naam)
        {
            if (snedeGeom == null)
                return;

            dwellingGeometry.ModelDefinities.Merge(snedeGeom.ModelDefinities);
            dwellingGeometry.AfbeeldDefinities.Merge(snedeGeom.AfbeeldDefinities);

            DhGe2DModel naamsnede = FindOrCreatePlanView(snedeGeom, naam);
            DhGe2DModel nieuweSnede = FindOrCreatePlanView(dwellingGeometry, naamsnede.SnedeNaam);
            DhGeTransformatie toptransformation = ConstructionGeometry.GetTopLevelConstructionTransformation(structureItem, false);
            toptransformation.Schakel3DUit();

            foreach (DhGeElement e in naamsnede)
            {
                DhGeElement nieuwElement = e.Copy() as DhGeElement;
                nieuweSnede.Add(nieuwElement);
            }
            // Runs after the elements are copied and overwrites the target's StoreyLevel, so when
            // several items feed one section name, the last call decides the value.
            nieuweSnede.ZetInfo(DhGeCadCode.StoreyLevel, naamsnede.GeefInfo(DhGeCadCode.StoreyLevel));
        }

        #region Instance Creation
        /// <summary>
        /// Adds the wuid string to buildingModel, which hands back the instance through the out
        /// parameter. When the returned knw collection is not empty, the instance is replaced by
        /// the result of HerstelIncompleteInstantie with a fresh ZoekController. A non-null result
        /// then gets the plus filter and is marked instantiated. The return value may be null.
        /// </summary>
        public static DhInstantie InstantiateWuid(string wuid, DhInstantiesModel buildingModel)
        {
            DhInstantie dwelling = null;

            var knw = buildingModel.VoegWuidStringToe(wuid, out dwelling);
            if (knw.Count > 0)
            {
                ZoekController zc = new ZoekController();
                dwelling = new WuidInstantieerder().HerstelIncompleteInstantie(dwelling, wuid, buildingModel, zc);
            }

            if (dwelling != null)
            {
                InstantieManager.PasPlusfilterToe(dwelling, false);
                GridConstructionCreator.MaakInstantieGeinstantieerd(dwelling);
            }

            return dwelling;
        }

        /// <summary>
        /// Fills the grid properties for the entered instance.
        /// </summary>
        /// <param name="instance">A model instance, such as from a template, for which the properties will be filled.</param>
        /// <param name="grid">An x, y and z grid for numbers and measurements to use in the properties.</param>
        /// <param name="buildModel">The DhInstantiesModel model to record the changes for the instance in, or null to change the instance directly without a model.</param>
        public static void FillGridProperties(DhInstantie instance, DhStramienObject grid, DhInstantiesModel buildModel = null)
        {
            if (buildModel != null)
            {
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, Nx(instance), grid.NX);
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, Ny(instance), grid.NY);
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, Nz(instance), grid.NZ);

                // Each measurement is rounded with Math.Round, which by default rounds halves to
                // even, then cast to int and joined with semicolons; for example, 3800.4, 1000.5
                // and 1001.5 give "3800;1000;1002", and an empty list gives an empty string.
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, MeasurementsX(instance), string.Join(";", grid.MatenX.Select(measure => (int)Math.Round(measure.Waarde))));
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, MeasurementsY(instance), string.Join(";", grid.MatenY.Select(measure => (int)Math.Round(measure.Waarde))));
                buildModel.WijzigInstantieEigenschapWaarde(instance.ObjectId, MeasurementsZ(instance), string.Join(";", grid.MatenZ.Select(measure => (int)Math.Round(measure.Waarde))));
            }
            else
            {
                // Without a model the values are written straight onto the instance items, so no
                // change is recorded anywhere; the same integer and string forms are used as in
                // the model branch.
                instance.Items[Nx(instance)].Waarde = grid.NX;
                instance.Items[Ny(instance)].Waarde = grid.NY;
                instance.Items[Nz(instance)].Waarde = grid.NZ;

                instance.Items[MeasurementsX(instance)].Waarde = string.Join(";", grid.MatenX.Select(measure => (int)Math.Round(measure.Waarde)));
                instance.Items[MeasurementsY(instance)].Waarde = string.Join(";", grid.MatenY.Select(measure => (int)Math.Round(measure.Waarde)));
                instance.Items[MeasurementsZ(instance)].Waarde = string.Join(";", grid.MatenZ.Select(measure => (int)Math.Round(measure.Waarde)));

                // Only this branch sets WijzigStatus, marking all six items as AansturingSoftware
                // after their values are written.
                instance.Items[Nx(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;
                instance.Items[Ny(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;
                instance.Items[Nz(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;

                instance.Items[MeasurementsX(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;
                instance.Items[MeasurementsY(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;
                instance.Items[MeasurementsZ(instance)].WijzigStatus = eWijzigStatus.AansturingSoftware;
            }
        }

        /// <summary>
        /// Add a structure item to a instance on the relation with the given ID.
        /// </summary>
        [Obsolete("Gebruik InstanceTree.AddStructureItem")]
        public static void AddStructureItem(DhInstantie instance, Guid structureRelationId, DhInstantie structureItem)
        {
            // Forwards unchanged to InstanceTree.AddStructureItem; kept so existing callers still
            // compile, with the Obsolete attribute pointing them at the replacement.
            InstanceTree.AddStructureItem(instance, structureRelationId, structureItem);
        }

        /// <summary>
        /// Remove a structure item to a instance from the relation with the given ID.
        /// </summary>
        [Obsolete("Gebruik InstanceTree.RemoveStructureItem")]
        public static void RemoveStructureItem(DhInstantie instance, Guid structureRelationId, DhInstantie structureItem)
        {
            InstanceTree.RemoveStructureItem(instance, structureRelationId, structureItem);
        }

        static void LinkRoomToConstruction(DhInstantie room, DhInstantie construction)
        {
            // The room goes into the construction's ConstructionRooms relation, so the link is
            // stored on the construction and not on the room.
            InstanceTree.AddStructureItem(construction, StructureItem.ConstructionRooms, room);
        }

        static void LinkRoomToConstructions(DhInstantie room, IEnumerable<DhInstantie> constructions)
        {
            // Adds the room to each construction in the order given; the same room can end up
            // under several constructions.
            foreach (var construction in constructions)
                LinkRoomToConstruction(room, construction);
        }

        /// <summary>
        /// Builds a fixed sample layout: an "Indeling" construction with two interior walls on
        /// InteriorWallTestGrid. The walls share one joint. Three rooms are added, along with a
        /// ground-floor filling and a stair. The floor grid is written without a model, so its
        /// properties are set directly on the instance.
        /// </summary>
        public DhInstantie CreateFloor(InstanceDefaults defaults, DhStramienObject floorGrid, DhInstantiesModel buildingModel, DhModel searchModel, DhInstantie buildingInstance)
        {
            DhInstantie floor = DhInstanceCreator.InstantiateLayoutConstruction(buildingModel, searchModel, "Indeling");
            FillGridProperties(floor, floorGrid);

            DhInstantie wall1 = CreateInteriorWall(defaults, InteriorWallTestGrid(), buildingModel, searchModel, true);
            // The two wall surfaces start at the same grid location (1, 1, 0); one runs to (3, 1,
            // 1) and the other to (1, 3, 1), so they meet along the line at (1, 1) from 0 to 1.
            ConstructionGeometry.SetGridSurface(wall1, new DhStramienPolygoon(SimpleGridLocation(1, 1, 0), SimpleGridLocation(3, 1, 1)));

            DhInstantie wall2 = CreateInteriorWall(defaults, InteriorWallTestGrid(), buildingModel, searchModel, false);
            ConstructionGeometry.SetGridSurface(wall2, new DhStramienPolygoon(SimpleGridLocation(1, 1, 0), SimpleGridLocation(1, 3, 1)));

            // This segment is exactly that shared line, from (1, 1, 0) to (1, 1, 1), so the joint
            // found for it belongs to both walls.
            var j0 = new DhStramienLijnSegment(SimpleGridLocation(1, 1, 0), SimpleGridLocation(1, 1, 1));
			var j1 = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.ExteriorWallWall, j0 as DhStramienSegment, buildingInstance, buildingModel, searchModel);
            // The same joint instance j1 is added to both walls' ConstructionJoints relations, so
            // both walls refer to one object.
            InstanceTree.AddStructureItem(wall1, StructureItem.ConstructionJoints, j1);
            InstanceTree.AddStructureItem(wall2, StructureItem.ConstructionJoints, j1);
			
            DhInstantie r1 = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, "Woonkamer/keuken");
            DhInstantie r2 = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, "Hal");
            DhInstantie r3 = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, "Toilet");
            // r1 touches the floor and both walls; r2 and r3 each touch the floor and one wall.
            LinkRoomToConstructions(r1, new DhInstantie[] { floor, wall1, wall2 });
            LinkRoomToConstructions(r2, new DhInstantie[] { floor, wall1 });
            LinkRoomToConstructions(r3, new DhInstantie[] { floor, wall2 });
			
            DhInstantie floorpart = DhInstanceCreator.InstantiateGroundFloorBuildingPart(buildingModel, searchModel);
            InstanceTree.AddStructureItem(floor, StructureItem.ConstructionFillings, floorpart);
            InstanceTree.AddStructureItem(floor, StructureItem.LayoutConstructions, wall1);
            InstanceTree.AddStructureItem(floor, StructureItem.LayoutConstructions, wall2);

            DhInstantie stair = DhInstanceCreator.InstantiateStairsBuildingPart(buildingModel, searchModel);
            // The stair is placed at grid location (1, 1, 0), with its middle reference point
            // there and a rotation of 0.
            ConstructionGeometry.SetGridPlacement(stair, new DhStramien0DPlaatsing(SimpleGridLocation(1, 1, 0), eReferentiePunt.Midden, 0));
            InstanceTree.AddStructureItem(floor, StructureItem.ConstructionPhysicalObjects, stair);
			
            return floor;
        }

        /// <summary>
        /// Builds an "Indeling" construction with one interior wall. The wall has its own small
        /// grid, and one room is linked to both the attic and the wall. Fillings are added to both
        /// the attic and the wall. Both grids are written directly on the instances, without a
        /// model.
        /// </summary>
        public DhInstantie CreateAttic(InstanceDefaults defaults, DhStramienObject atticGrid, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie attic = DhInstanceCreator.InstantiateLayoutConstruction(buildingModel, searchModel, "Indeling");
            FillGridProperties(attic, atticGrid);

            DhInstantie wall1 = DhInstanceCreator.InstantiateInteriorWallConstruction(buildingModel, searchModel, "Binnenwand 1");
            // All four points share the first coordinate 1, so the surface lies in one grid plane;
            // the third coordinate rises to 2 only at the middle value 1 of the second coordinate.
            ConstructionGeometry.SetGridSurface(wall1, new DhStramienPolygoon(new List<DhStramienLokatie> {
                SimpleGridLocation(1, 0, 0),
                SimpleGridLocation(1, 2, 0),
                SimpleGridLocation(1, 2, 1),
                SimpleGridLocation(1, 1, 2),
            }));

            DhStramienObject wall1Grid = new DhStramienObject();
            wall1Grid.NX = 3;
            wall1Grid.NY = 3;
            wall1Grid.NZ = 1;
            // Only the first two X and Y entries are set here; FillGridProperties then writes 3800
            // and 1000 as the first two X values and 2800 and 1000 as the first two Y values.
            wall1Grid.MatenX[0] = new DhStramienMaat { Waarde = 3800 };
            wall1Grid.MatenX[1] = new DhStramienMaat { Waarde = 1000 };
            wall1Grid.MatenY[0] = new DhStramienMaat { Waarde = 2800 };
            wall1Grid.MatenY[1] = new DhStramienMaat { Waarde = 1000 };
            FillGridProperties(wall1, wall1Grid);

            DhInstantie atticRoom = DhInstanceCreator.InstantiateResidentialRoom(buildingModel, searchModel, "Zolder");
            LinkRoomToConstructions(atticRoom, new DhInstantie[] { attic, wall1 });

            DhInstantie floorpart = DhInstanceCreator.InstantiateGroundFloorBuildingPart(buildingModel, searchModel);
            InstanceTree.AddStructureItem(attic, StructureItem.ConstructionFillings, floorpart);
            
            DhInstantie wallpart = DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel);
            // The wall gets its own filling before it is added to the attic as a layout
            // construction.
            InstanceTree.AddStructureItem(wall1, StructureItem.ConstructionFillings, wallpart);
            InstanceTree.AddStructureItem(attic, StructureItem.LayoutConstructions, wall1);

            return attic;
        }

        /// <summary>
        /// Creates a "Gevel" facade construction and writes facadeGrid onto it directly. A building
        /// part made by defaults.Facade is attached as its filling, and then opening joints are
        /// generated. Each step is logged, and a null facade or building part is logged as an
        /// error.
        /// </summary>
        public static DhInstantie CreateBlindFacade(InstanceDefaults defaults, DhStramienObject facadeGrid, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            m_Logger.Info("CreateBlindFacade: start");
            DhInstantie facade = DhInstanceCreator.InstantiateFacadeConstruction(buildingModel, searchModel, "Gevel");
            if (facade == null)
            {
                m_Logger.Error("CreateBlindFacade: facade construction could not be created");
                
            }
            else
            {
                m_Logger.Info("CreateBlindFacade: created facade");
            }
            FillGridProperties(facade, facadeGrid);
            m_Logger.Info("CreateBlindFacade: set facade grid properties");

            DhInstantie facadepart = defaults.Facade.CreateInstance(buildingModel, searchModel);
            if (facadepart == null)
            {
                m_Logger.Error("CreateBlindFacade: facade building part could not be created");
            }
            else
            {
                m_Logger.Info("CreateBlindFacade: created facade building part");
            }
            InstanceTree.AddStructureItem(facade, StructureItem.ConstructionFillings, facadepart);
            m_Logger.Info("CreateBlindFacade: added facade building part to construction");

            // Runs last, after the building part has been attached as a filling, with 70d and
            // false as arguments.
            OpeningJointsManager.GenerateOpeningJoints(defaults, facade, buildingModel, searchModel, 70d, false);
            m_Logger.Info("CreateBlindFacade: generated opening joints");

            return facade;
        }

        public DhInstantie CreateAsciiFacade(InstanceDefaults defaults, string ascii, int[] xMeasurements, int[] yMeasurements, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // Widens each int measurement to double and passes the arrays to the CreateAsciiFacade
            // overload taking double arrays. A null array throws ArgumentNullException from
            // Select.
            return this.CreateAsciiFacade(defaults, ascii, xMeasurements.Select(m => (double)m).ToArray(), yMeasurements.Select(m => (double)m).ToArray(), buildingModel, searchModel);
        }
        #endregion Instance Creation
    }
}

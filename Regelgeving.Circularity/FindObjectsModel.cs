/*
 * Collects, from a dwelling's model instance, a tree of the building parts used for circularity.
 * Facades, roofs and common walls become constructions, while layouts become storeys that hold
 * their own nested constructions, and installations are listed flat. Each construction is filled
 * with the window, filling, physical-object and frame-connection instances found beneath it, and
 * each is copied as just a name and object id. A single joints list is passed through every read,
 * so a joint shared by several constructions appears once and gathers the ids of all of them.
 * FindCircularityObjects is the entry point and packs the lists into a FindResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DH = LorsaLin;
using DHI = DhObject;
using Model = DhGebouwModel;
using GRID = DhGebouwModel.Grid;
using DhGebouwModel.Grid;
using DhObject;
using Common.Logging;
using LorsaLin;

namespace Regelgeving.Circularity
{
    /// <summary>
    /// Lightweight record of a model instance; ReadInstance copies only its name and object id.
    /// </summary>
    class BuildingObject
    {
        public string Name { get; internal set; }
        public Guid ObjectId { get; internal set; }
        public double Area { get; set; }
    }
    class BuildingConstruction : BuildingObject
    {
        /// <summary>
        /// Child parts found under this construction, one entry per collected instance with no
        /// deduplication.
        /// </summary>
        public List<BuildingObject> ObjectsInternal { get; internal set; } = new List<BuildingObject>();
    }
    class BuildingStorey : BuildingConstruction
    {
        /// <summary>
        /// Constructions nested in a layout; the storey's own direct parts live in the inherited
        /// ObjectsInternal.
        /// </summary>
        public List<BuildingConstruction> ConstructionsInternal { get; internal set; } = new List<BuildingConstruction>();
    }
    class BuildingJoint : BuildingObject
    {
        /// <summary>
        /// ObjectIds of every construction that listed this joint, appended in visiting order; a
        /// construction that lists the joint twice appears twice.
        /// </summary>
        public List<Guid> ConnectedConstructionsInternal { get; internal set; } = new List<Guid>();
    }

    /// <summary>
    /// Constructions receives roofs first, then facades, then common walls, while layout-level
    /// constructions stay inside their storeys.
    /// </summary>
    class FindResult
    {
        public List<BuildingConstruction> Constructions { get; internal set; } = new List<BuildingConstruction>();
        public List<BuildingStorey> Storeys { get; internal set; } = new List<BuildingStorey>();
        public List<BuildingJoint> Joints { get; internal set; } = new List<BuildingJoint>();
        public List<BuildingObject> Installations { get; internal set; } = new List<BuildingObject>();
    }

    class FindObjects
    {
        private static ILog m_Logger = LogManager.GetLogger<FindObjects>();

        public FindObjects()
        { }

        /// <summary>
        /// Initializes the objects in the type BuildingObject with name and object id
        /// </summary>
        /// <param name="dest">Object to which we're going to assign the values</param>
        /// <param name="instance">DHI.DhInstantie type to read the values from</param>
        private void ReadInstance(BuildingObject dest, DhObject.DhInstantie instance)
        {
            dest.Name = instance.Naam;
            dest.ObjectId = instance.ObjectId;
        }

        /// <summary>
        /// Initializes the objects in the type BuildingConstruction from DhInstantie instance, as well as all the child elements (joins, openings, frames, connections)
        /// </summary>
        /// <param name="dest">Object to which we're going to assign the values</param>
        /// <param name="constructionInstance">DHI.DhInstantie type to read the values from</param>
        private void ReadConstruction(BuildingConstruction dest, DhObject.DhInstantie constructionInstance, List<BuildingJoint> buildingJoints)
        {
            ReadInstance(dest, constructionInstance);

            // The model is needed to resolve each collected instance again by ObjectId; the
            // lookups below use this cast result directly.
            var modelfile = constructionInstance.Model.InstantiesModel as Model.DhInstantiesModel;
            var theConstruction = constructionInstance.Typed<IConstruction>();

            var theJoints = new List<DhObject.DhInstantie>();
            var theOpenings = new List<DhObject.DhInstantie>();
            var theConnections = new List<DhObject.DhInstantie>();
            var theFillings = new List<DhObject.DhInstantie>();

            IEnumerable<DhObject.DhInstantie> fillinggenerator;
            IEnumerable<DhObject.DhInstantie> physicalobjectsgenerator;
            List<DhObject.DhInstantie> physicalInstances;
            List<ITypedInstance<IBuildingPart>> listWinodws;
            List<ITypedInstance<IFrameBuildingPart>> listFrames;
            // The lists start empty, so if extraction throws partway, whatever was assigned before
            // the failure is kept and the rest stays empty; fillings and physical objects read
            // after the catch are still collected.
            try
            {
                theJoints = theConstruction.Joints().Select(j => j.Instance).ToList();
                // Openings without a filling are dropped; each remaining filling may yield a
                // window, a frame, or neither.
                var openings = theConstruction.Openings().ToList().Select(o => o.Filling()).Where(f => f != null).ToList();
                listWinodws = openings.Select(f => f.Window()).Where(f => f != null).ToList();
                listFrames = openings.Select(f => f.Frame()).Where(f => f != null).ToList();
                // Fillings without a frame are kept as objects themselves; for framed fillings
                // only the frame's connections are added, not the frame instance.
                theFillings = openings.Where(f => f.Frame() == null).Select(f => f.Instance).ToList();
                theConnections = listFrames.SelectMany(f => f.Connections().Instances()).ToList();
                theOpenings = listWinodws.Select(f => f.Instance).ToList();
            }
            catch (Exception own)
            {
                m_Logger.ErrorFormat("Extract windows from model", own);
            }
            fillinggenerator = theConstruction.Fillings().Select(filling => filling.Instance);
            physicalobjectsgenerator = theConstruction.PhysicalObjects().Select(f => f.Instance);
            // The order of objects in dest is windows, construction fillings, physical objects,
            // frame connections, then frameless fillings. An instance reached through two of these
            // sources gives two entries.
            physicalInstances = theOpenings.Concat(fillinggenerator).Concat(physicalobjectsgenerator).Concat(theConnections).Concat(theFillings).ToList();

            foreach (var inst in theJoints)
            {
                // A linear search over the shared list keeps joints unique by ObjectId across
                // every construction read so far. For example, a joint between a facade and a
                // floor is created while the facade is read and only gains the floor's id later.
                var buildingJoint = buildingJoints.FirstOrDefault(j => j.ObjectId == inst.ObjectId);
                if (buildingJoint == null)
                {
                    var jointInstance = modelfile.GeefInstantie(inst.ObjectId);
                    buildingJoint = new BuildingJoint();
                    ReadInstance(buildingJoint, jointInstance);
                    buildingJoints.Add(buildingJoint);
                }
                buildingJoint.ConnectedConstructionsInternal.Add(constructionInstance.ObjectId);
            }

            foreach (var physicalinst in physicalInstances)
            {
                // Each instance is looked up again in the model by ObjectId before its name is
                // read.
                var instance = modelfile.GeefInstantie(physicalinst.ObjectId);
                var buildingObject = new BuildingObject();
                ReadInstance(buildingObject, instance);
                dest.ObjectsInternal.Add(buildingObject);
            }
        }

        /// <summary>
        /// Reads run in a fixed order: facades, roofs, common walls, layouts, then installations.
        /// Because joints are shared, each joint's ConnectedConstructionsInternal follows that
        /// order.
        /// </summary>
        public FindResult FindCircularityObjects(DHI.DhInstantie dwellingInstance)
        {
            var theBuilding = dwellingInstance.Typed<IBuilding>();
            var modelfile = dwellingInstance.Model.InstantiesModel as Model.DhInstantiesModel;

            var storeys = new List<BuildingStorey>();

            var constructions = new List<BuildingConstruction>();
            var facades = new List<BuildingConstruction>();
            var commonWalls = new List<BuildingConstruction>();
            var joints = new List<BuildingJoint>();


            this.ReadConstructions(modelfile, facades, theBuilding.Facades(), joints);
            this.ReadConstructions(modelfile, constructions, theBuilding.Roofs(), joints);
            this.ReadConstructions(modelfile, commonWalls, theBuilding.CommonWalls(), joints);
            this.ReadLayouts(modelfile, storeys, theBuilding.Layouts(), joints);

            var installations = this.ReadInstallations(dwellingInstance, modelfile);

            FindResult result = new FindResult();
            result.Storeys.AddRange(storeys);
            result.Constructions.AddRange(constructions);
            result.Constructions.AddRange(facades);
            result.Constructions.AddRange(commonWalls);
            // The shared joints list itself is assigned, replacing the empty list the result
            // started with.
            result.Joints = joints;
            result.Installations = installations;

            return result;
        }

        private List<BuildingObject> ReadInstallations(DhObject.DhInstantie instance, DhGebouwModel.DhInstantiesModel model)
        {
            List<BuildingObject> resultList = new List<BuildingObject>();

            var theBuilding = instance.Typed<IBuilding>();

            // ToList resolves every installation before the loop, and each one is looked up again
            // in the model by ObjectId.
            foreach (var inst in theBuilding.Installations().Select(g => model.GeefInstantie(g.ObjectId)).ToList())
            {
                BuildingObject item = new BuildingObject();
                ReadInstance(item, inst);
                resultList.Add(item);
            }

            return resultList;
        }


        /// <summary>
        /// Returns the first sub-group of sourceRug whose part-object ids contain partobjectid.
        /// Each sub-group instance is cast to DhBouwObject, and First throws
        /// InvalidOperationException when none matches.
        /// </summary>
        private DhObject.DhInstantie GetSubUsageAreaGroup(DhGebouwModel.DhInstantiesModel instmodel, DhInstantie sourceRug, Guid partobjectid)
        {
            return list(instmodel.GeefRuimtegroepSubRuimtegroepen(sourceRug.ObjectId))
                .Select(g => instmodel.GeefInstantie(g))
                .Where(i => ((DhBouwObject)i).GeefDeelObjectIds().Contains(partobjectid)).First();
        }
        /// <summary>
        /// Adapts the index-and-Count list into a lazy sequence so that LINQ can run over it.
        /// </summary>
        private IEnumerable<Guid> list(DhBasisGuidLijst dhBasisGuidLijst)
        {
            for (int i = 0; i < dhBasisGuidLijst.Count; i++)
            {
                yield return dhBasisGuidLijst[i];
            }
        }

        private void ReadLayouts(Model.DhInstantiesModel model, List<BuildingStorey> resultList, IEnumerable<ITypedInstance<ILayoutConstruction>> constructions, List<BuildingJoint> joints)
        {
            var objectIds = constructions.Select(f => f.Instance.ObjectId);

            foreach (var objectId in objectIds)
            {
                var instance = model.GeefInstantie(objectId);
                var buildingStorey = new BuildingStorey();

                // The storey first reads its own joints and child parts as a construction. Its
                // layout constructions are then read into ConstructionsInternal with the same
                // joints list.
                ReadConstruction(buildingStorey, instance, joints);

                var layout = instance.Typed<ILayoutConstruction>();

                this.ReadConstructions(model, buildingStorey.ConstructionsInternal, layout.LayoutConstructions(), joints);

                resultList.Add(buildingStorey);
            }
        }

        private void ReadConstructions(Model.DhInstantiesModel model, List<BuildingConstruction> resultList, IEnumerable<ITypedInstance<IConstruction>> constructions, List<BuildingJoint> joints)
        {
            // Constructions are reduced to ids and resolved again, so each BuildingConstruction is
            // built from the model's own instance.
            var objectIds = GetObjectIds(constructions);

            foreach (var objectId in objectIds)
            {
                BuildingConstruction bc = new BuildingConstruction();
                var instance = model.GeefInstantie(objectId);
                ReadConstruction(bc, instance, joints);
                resultList.Add(bc);
            }
        }

        private static IEnumerable<Guid> GetObjectIds(IEnumerable<ITypedInstance<IConstruction>> constructions)
        {
            return constructions.Select(f => f.Instance.ObjectId);
        }
    }
}

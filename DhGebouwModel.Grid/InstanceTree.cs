/*
 * Static helpers navigate and edit the structure relations of DhInstantie objects held in a
 * DhInstantiesModel. Sub-instances are read from a structure item's DhRelatie, while parents and
 * ancestors come from the model's GeefSubInstantieInstanties lookup; GetParent and GetAncestor's
 * direct match skip instances carrying CONSO.RekenConstructie. ReplaceConstruction swaps one
 * construction for another inside a dwelling. It copies the grid polygon, name and blueprint,
 * moves joints, rooms and room faces across, rewrites the relation slot, retargets snap grid
 * methods and room links, and finally deletes the old instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhObject;
using DhStramien;
using GalreLin;
using Common.Logging;
using CYMELIA;

namespace DhGebouwModel.Grid
{
    public class InstanceTree
    {
        private static ILog m_Logger = LogManager.GetLogger<InstanceTree>();

        /// <summary>
        /// A lazy iterator: the relation is read on the first MoveNext, not at the call, and ids
        /// are yielded in relation order. An entry whose model object is not a DhInstantie comes
        /// back as null because of the `as` cast.
        /// </summary>
        public static IEnumerable<DhInstantie> GetSubInstances(DhInstantie instance, Guid structureItem)
        {
            // The `?.` makes a missing structure item behave like an empty one, and so does a
            // value that is not a DhRelatie; both end in yield break.
            DhRelatie relation = instance.GeefOpbouwItems()[structureItem]?.Waarde as DhRelatie;
            if (relation == null)
                yield break;

            for (int i = 0; i < relation.Count; i++)
            {
                yield return instance.Model[relation[i]] as DhInstantie;
            }
        }

        /// <summary>
        /// Walks the dwelling's facades, common walls, layouts and roofs. Every slot holding
        /// oldConstructionObjectId is repointed to newConstruction, and every other construction
        /// met on the way gets its snap grid methods retargeted. Returns true if at least one slot
        /// was replaced; otherwise only an error is logged and the old instance is kept.
        /// </summary>
        public static bool ReplaceConstruction(Guid oldConstructionObjectId, DhInstantie newConstruction, DhInstantie dwelling, DhInstantiesModel instanceModel)
        {
            bool replaced = false;

            foreach (var structureItem in new[] { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls, StructureItem.BuildingLayouts, StructureItem.BuildingRoofs })
            {
                DhRelatie collection = dwelling.GeefOpbouwItems()[structureItem].Waarde as DhRelatie;
                if (collection == null)
                    continue;

                for (int i = 0; i < collection.Count; i++)
                {
                    if (collection[i] == oldConstructionObjectId)
                    {
                        // The grid polygon is taken from the old object before the slot is
                        // overwritten, because afterwards collection[i] resolves to the new
                        // construction.
                        newConstruction.Items[Property.ConstructionGridPolygon].Waarde = dwelling.Model[collection[i]].Items[Property.ConstructionGridPolygon].Waarde;
                        CopyPropertiesAndMoveStructureItems(newConstruction, instanceModel.GeefInstantie(oldConstructionObjectId));

                        collection[i] = newConstruction.ObjectId;
                        collection.WijzigStatus = eWijzigStatus.DhGewijzigd;

                        ReplaceConstructionInRooms(oldConstructionObjectId, newConstruction, instanceModel);

                        replaced = true;
                    }
                    else
                    {
                        ReplaceConstructionInGridMethods(instanceModel.GeefInstantie(collection[i]), oldConstructionObjectId, newConstruction);
                    }

                    // Runs for every layout entry whether or not it was just replaced; since
                    // collection[i] may already hold the new id, a replaced layout is searched
                    // through its new object.
                    if (structureItem == StructureItem.BuildingLayouts)
                    {
                        DhRelatie layoutCollection = dwelling.Model[collection[i]].GeefOpbouwItems()[StructureItem.LayoutConstructions].Waarde as DhRelatie;
                        if (layoutCollection != null)
                        {
                            for (int j = 0; j < layoutCollection.Count; j++)
                            {
                                if (layoutCollection[j] == oldConstructionObjectId)
                                {
                                    newConstruction.Items[Property.ConstructionGridPolygon].Waarde = dwelling.Model[layoutCollection[j]].Items[Property.ConstructionGridPolygon].Waarde;
                                    // layoutCollection[j] equals oldConstructionObjectId here, so
                                    // this is the same old construction the outer branch would
                                    // pass.
                                    CopyPropertiesAndMoveStructureItems(newConstruction, instanceModel.GeefInstantie(layoutCollection[j]));

                                    layoutCollection[j] = newConstruction.ObjectId;
                                    layoutCollection.WijzigStatus = eWijzigStatus.DhGewijzigd;

                                    ReplaceConstructionInRooms(oldConstructionObjectId, newConstruction, instanceModel);

                                    replaced = true;
                                }
                                else
                                {
                                    ReplaceConstructionInGridMethods(instanceModel.GeefInstantie(layoutCollection[j]), oldConstructionObjectId, newConstruction);
                                }
                            }
                        }
                    }
                }
            }

            if (replaced)
            {
                // Deletion waits until both loops finish because the loops still fetch the old
                // instance through GeefInstantie.
                InstantieManager.WisInstantie(oldConstructionObjectId, instanceModel);
            }
            else
            {
                m_Logger.Error("Constructie vervangen niet gelukt");
            }

            return replaced;
        }

        /// <summary>
        /// Checks the X, Y and Z methods of every location in the instance's grid surface and
        /// points any snap method aimed at the old construction to the new one. The modified
        /// surface is handed back with SetGridSurface only when at least one snap changed.
        /// </summary>
        private static void ReplaceConstructionInGridMethods(DhInstantie instance, Guid oldConstructionObjectId, DhInstantie newConstruction)
        {
            bool changed = false;
            DhStramienPolygoon faceGridSurface = ConstructionGeometry.GetGridSurface(instance);
            foreach (DhStramienLokatie lokatie in faceGridSurface.Lokaties)
            {
                foreach (DhStramienMethode method in new[] { lokatie.MethodeX, lokatie.MethodeY, lokatie.MethodeZ })
                {
                    if (method is DhStramienMethodeSnap snap)
                    {
                        if (snap.InstantieId == oldConstructionObjectId)
                        {
                            snap.InstantieId = newConstruction.ObjectId;
                            changed = true;
                        }
                    }
                }
            }

            if (changed)
            {
                ConstructionGeometry.SetGridSurface(instance, faceGridSurface);
            }
        }

        /// <summary>
        /// Resolves every instance in the model, keeps those of class RU, and moves each link from
        /// the old construction to the new one. The whole model is scanned on each call, so
        /// ReplaceConstruction pays this cost once per replaced slot.
        /// </summary>
        private static void ReplaceConstructionInRooms(Guid oldConstructionObjectId, DhInstantie newConstruction, DhInstantiesModel instanceModel)
        {
            IEnumerable<Guid> instanceIds = instanceModel.GeefAlleInstanties().Cast<Guid>();
            List<DhInstantie> instances = instanceIds.Select(new Func<Guid, DhInstantie>(instanceModel.GeefInstantie)).ToList();
            IEnumerable<DhInstantie> rooms = instances.Where(instance => instance.Klasse == DhDbKlasseEnum.RU).ToList();

            foreach (DhInstantie room in rooms)
            {
                if (instanceModel.HebbenInstantiesErgensRelatie(oldConstructionObjectId, room.ObjectId))
                {
                    instanceModel.OntkoppelInstantie(oldConstructionObjectId, room.ObjectId);
                    instanceModel.KoppelInstantie(newConstruction.ObjectId, room.ObjectId);
                }
            }
        }

        /// <summary>
        /// Links structureItem under instance through the given structure relation via the model's
        /// KoppelInstantie. A null instance raises DhException before the model is touched.
        /// </summary>
        public static void AddStructureItem(DhInstantie instance, Guid structureRelationId, DhInstantie structureItem)
        {
            if (instance == null)
                throw new DhException("Kan geen opbouwinstantie toevoegen aan een null-instantie");

            (instance.Model.InstantiesModel as DhInstantiesModel).KoppelInstantie(structureItem.ObjectId, structureRelationId, instance.ObjectId);
        }

        /// <summary>
        /// The inverse of AddStructureItem, using OntkoppelInstantie with the same argument order.
        /// </summary>
        public static void RemoveStructureItem(DhInstantie instance, Guid structureRelationId, DhInstantie structureItem)
        {
            (instance.Model.InstantiesModel as DhInstantiesModel).OntkoppelInstantie(structureItem.ObjectId, structureRelationId, instance.ObjectId);
        }

        /// <summary>
        /// Empties the relation in place and marks it changed; a slot whose Relatie is null is left
        /// untouched.
        /// </summary>
        public static void ClearStructureItems(DhInstantie instance, Guid structureRelationId)
        {
            DhItemOpbouw opbouw = instance.GeefOpbouwItems()[structureRelationId] as DhItemOpbouw;
            if (opbouw.Relatie == null)
                return;

            opbouw.Relatie.Clear();
            opbouw.Relatie.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Returns the first parent whose part-object ids do not contain CONSO.RekenConstructie, or
        /// null when there is none.
        /// </summary>
        public static DhInstantie GetParent(DhInstantie instance)
        {
            return GetParents(instance).Where(parent => !parent.GeefDeelObjectIds().Contains(CONSO.RekenConstructie)).FirstOrDefault();
        }
        /// <summary>
        /// Unlike the untyped overload, this one does not skip CONSO.RekenConstructie parents;
        /// GetTopAncestor uses it to climb.
        /// </summary>
        public static DhInstantie GetParent(DhInstantie instance, DhDbKlasseEnum type)
        {
            return GetParents(instance).FirstOrDefault(parent => parent.Klasse == type);
        }

        public static List<DhInstantie> GetParents(DhInstantie instance)
        {
            return GetParents(instance, DhDbKlasseEnum.Onbepaald);
        }

        /// <summary>
        /// Asks the model for the ids of instances that hold this one as a sub-instance, filtered
        /// by type, and resolves each id. An id returned more than once is kept only once, in
        /// first-seen order.
        /// </summary>
        public static List<DhInstantie> GetParents(DhInstantie instance, DhDbKlasseEnum type)
        {
            DhInstantiesModel model = instance.Model.InstantiesModel as DhInstantiesModel;
            List<DhInstantie> parents = new List<DhInstantie>();

            DhBasisGuidLijst parentInstanceIds = model.GeefSubInstantieInstanties(instance.ObjectId, type, Guid.Empty);
            for (int i = 0; i < parentInstanceIds.Count; i++)
            {
                DhInstantie parentInstance = model.GeefInstantie(parentInstanceIds[i]);
                if (!parents.Any(parent => parent.ObjectId == parentInstance.ObjectId))
                {
                    parents.Add(parentInstance);
                }
            }

            return parents;
        }

        /// <summary>
        /// Searches upward depth-first. If any direct parent has the requested class and is not a
        /// CONSO.RekenConstructie, the first such parent is returned. Otherwise each parent is
        /// searched recursively in order, OfType drops the null results, and the first hit wins.
        /// Returns null when nothing up the chain matches.
        /// </summary>
        public static DhInstantie GetAncestor(DhInstantie instance, DhDbKlasseEnum type)
        {
            List<DhInstantie> parents = GetParents(instance);

            IEnumerable<DhInstantie> directAncestors = parents.Where(parent => parent.Klasse == type && !parent.GeefDeelObjectIds().Contains(CONSO.RekenConstructie));
            if (directAncestors.Any())
            {
                // just use one of them
                return directAncestors.First();
            }

            return parents.Select(parent => GetAncestor(parent, type)).OfType<DhInstantie>().FirstOrDefault();
        }

        /// <summary>
        /// Starts from the instance itself when it already has the class, otherwise from its
        /// nearest ancestor of that class. It then climbs through parents of the same class and
        /// returns the last one found. Example: asking for CON from an inner construction nested in
        /// an outer one goes inner, then outer; the outer has no CON parent, so the outer is
        /// returned.
        /// </summary>
        public static DhInstantie GetTopAncestor(DhInstantie instance, DhDbKlasseEnum type)
        {
            DhInstantie topAncestor = instance;
            if (topAncestor.Klasse != type)
            {
                topAncestor = GetAncestor(instance, type);
            }

            if (topAncestor == null)
                return null;
            
            DhInstantie lastTopAncestor;
            do
            {
                lastTopAncestor = topAncestor;
                topAncestor = GetParent(topAncestor, type);
            } while (topAncestor != null);

            return lastTopAncestor;
        }

        /// <summary>
        /// An instance of class GEB with no GEB parent is returned as itself.
        /// </summary>
        public static DhInstantie GetTopBuilding(DhInstantie instance)
        {
            return GetTopAncestor(instance, DhDbKlasseEnum.GEB);
        }

        public static DhInstantie GetTopConstruction(DhInstantie instance)
        {
            return GetTopAncestor(instance, DhDbKlasseEnum.CON);
        }

        /// <summary>
        /// Moves joints, rooms and room faces from the old construction to the new one: each
        /// sub-instance is linked under the new construction, then the old slot is nulled and
        /// marked changed. After that the grid surface, name and blueprint are copied across.
        /// </summary>
        private static void CopyPropertiesAndMoveStructureItems(DhInstantie newConstruction, DhInstantie oldConstruction)
        {
            foreach (var structureItem in new[] { StructureItem.ConstructionJoints, StructureItem.ConstructionRooms, StructureItem.ConstructionRoomFaces })
            {
                foreach (DhInstantie subInstance in GetSubInstances(oldConstruction, structureItem))
                {
                    AddStructureItem(newConstruction, structureItem, subInstance);
                }

                // The foreach over the lazy GetSubInstances has finished before this line, so
                // nulling the slot cannot disturb the enumeration; later reads of this slot yield
                // nothing.
                oldConstruction.GeefOpbouwItems()[structureItem].Waarde = null;
                oldConstruction.GeefOpbouwItems()[structureItem].WijzigStatus = eWijzigStatus.DhGewijzigd;
            }

            DhStramienPolygoon gridSurface = ConstructionGeometry.GetGridSurface(oldConstruction);
            ConstructionGeometry.SetGridSurface(newConstruction, gridSurface);
        
            newConstruction.Items[Property.ConstructionName].Waarde = oldConstruction.Items[Property.ConstructionName].Waarde;
            newConstruction.Items[Property.ConstructionBlueprint].Waarde = oldConstruction.Items[Property.ConstructionBlueprint].Waarde;
        }
    }
}

using System;
using LorsaLin;
using DhObject;
using DhGebouwModel;
using Common.Logging;
using DhGebouwModel.Grid;
using System.Collections.Generic;
using System.Linq;
using GalreLin;

namespace DhOptionsLibrary
{
    public class DhOptionsSystem
    {
        private List<DhInstantie> mTopInstances;
        private List<DhInstanceInOptionGroup> mOptionGroups;

        // Strict: When true, many checks and hard-coding will be applied. Leave True for use in the real world.
        // When false, some checks are ignored. For example the weight of Masonry. The client desires a berk stone, but
        // the dwelling type is of post and lintel construction. The weight is different. This is data from the client.
        // It's hard to pass this fixing to the targetmodel. So checking should't be hard.
        public bool Strict { get; set; } = true;

        /// <summary>
        /// The instance list is filled by AddInstanceTree and keeps growing across calls.
        /// </summary>
        public DhOptionsSystem()
        {
            mTopInstances = new List<DhInstantie>();
            mOptionGroups = new List<DhInstanceInOptionGroup>();
        }

        public List<DhInstanceInOptionGroup> OptionGroups { get { return mOptionGroups; } }

        // get only instances to the model in the grouped form calling a routine to
        // sort the groups
        public void AddInstanceTree(DhOptionsRegister OptionRegister, DhInstantie TopInstance, DhModel SearchModel, DhInstantiesModel InstancesModel, SolutionTypes solutionType)
        {
            // store the reference to the topinstance for later on
            mTopInstances.Add(TopInstance);

            // instances are collected per ID. this insures for instance of a building with only 1 
            // appartement no instances are collected in double (the type of building and the 
            // actual building instance.
    
            HashSet<Guid> InstanceIDs = new HashSet<Guid>();

            // IDs are resolved in the model of the top instance, not in the search model passed
            // in.
            DhModel Model = TopInstance.Model;

            TopInstance.VerzamelInstantieIDs(InstanceIDs, Model, null);

            // if we copy all optiondefinition from the register and store them in a
            // own list for each processing cycle, we should now be able to work
            // fully independent with every option definition.
            List<DhOptionDefinition> OptionDefinitions = OptionRegister.AllOptionDefinitions.Select(d=>
            {
                // Each call works on fresh copies, so state held in one definition does not leak
                // into the next tree or into the register.
                DhOptionDefinition copy = d.Copy();
                copy.Helper.SearchModel = SearchModel;
                copy.Helper.TargetModel = InstancesModel;
                copy.Helper.Strict = Strict;
                return copy;
            }).ToList();

            // for each instance of the top constructive instance
            foreach (Guid InstanceID in InstanceIDs)
            {
                // create an instance in option instance for the options system
                DhInstanceInOption InstanceInOption = new DhInstanceInOption(Model[InstanceID] as DhInstantie);

                // to each definition, apply the instance to test if there's an option 
                // on that instance
                foreach (DhOptionDefinition OptionDefinition in OptionDefinitions)
                {
                    // return value is either null or the same object as the parameter
                    // this was implemented more to create possibility in scripting
                    // expanding this scheme.
                    DhInstanceInOption InstanceInOption2 = OptionDefinition.TryApplyToInstance(InstanceInOption, solutionType);

                    if (InstanceInOption2 != null)
                    {
                        bool CanAddToNewGroup = true;

                        // can the option previously mentioned be combined with an other to it's left
                        // example: topfloor insulation of a terraced house is possible with ceiling
                        // on left side, but without drywallboxes in left topfloor as this topfloor is not part of
                        // a dwelling
                        //
                        // note: options of a different class can not be combined with subclass overriden "CombineWith" 
                        // this method should be ignorant of any class to the left or right ! so it can always
                        // give a straight answer.
                        foreach (DhInstanceInOptionGroup OptionGroup in mOptionGroups)
                        {
                            // Existing groups are tried in order and the first one that accepts
                            // takes the instance, so the order of groups affects the result.
                            // Groups of other definitions are offered too, and the definition has
                            // to refuse those itself.
                            if (OptionDefinition.CanCombineWith(InstanceInOption2, OptionGroup))
                            {
                                OptionGroup.Instances.Add(InstanceInOption2);
                                CanAddToNewGroup = false;
                                break;
                            }
                        }

                        //after this the option can not be added to any existing group, so we need to add it to new group
                        if (CanAddToNewGroup)
                        {
                            DhInstanceInOptionGroup InstanceInOptionGroup = new DhInstanceInOptionGroup(OptionDefinition);
                            InstanceInOptionGroup.Instances.Add(InstanceInOption2);
                            mOptionGroups.Add(InstanceInOptionGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first matching reference of each given item; items that are not present
        /// are ignored.
        /// </summary>
        public void RemoveInstancesFromOptionGroup(DhInstanceInOptionGroup OptionGroup, List<DhInstanceInOption> Instances)
        {
            foreach (DhInstanceInOption Instance in Instances)
                OptionGroup.Instances.Remove(Instance);
        }

        public void SplitInstancesFromOptionGroup(DhInstanceInOptionGroup OptionGroup, List<DhInstanceInOption> Instances)
        {
            // first let's remove the instances from the original selection
            RemoveInstancesFromOptionGroup(OptionGroup, Instances);

            // now we create a new selection
            DhInstanceInOptionGroup OptionGroup2 = new DhInstanceInOptionGroup(OptionGroup.OptionDefinition.Copy());

            OptionGroup2.Instances.AddRange(Instances);

            mOptionGroups.Add(OptionGroup2);
        }

    }
}

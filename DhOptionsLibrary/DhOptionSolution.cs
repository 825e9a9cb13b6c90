/*
 * Describes one chosen solution of an option: the instance where it took place and the solution
 * groups picked for it. Each group keeps a reference to the group collection that created it
 * through AddGroup. Collections are built by DhOptionDefinition.AddGrouping for the presentation.
 */
using DhObject;
using System.Collections.Generic;

namespace DhOptionsLibrary
{
    public class DhOptionSolution
    {
        public List<DhOptionSolutionGroup> mGroups = new List<DhOptionSolutionGroup>();

        public DhOptionSolution(DhInstantie inst)
        {
            Instance = inst;
        }

        /// <summary>
        /// Reference to the instance of this definition. The actual solution has taken place in this instance.
        /// </summary>
        public DhInstantie Instance { get; set; }

        public List<DhOptionSolutionGroup> Groups { get { return mGroups; } }

        /// <summary>
        /// Groups are appended in call order, and the same group can be added twice.
        /// </summary>
        internal void AddGrouping(DhOptionSolutionGroup solutiongroup)
        {
            mGroups.Add(solutiongroup);
        }
    }

    public class DhOptionSolutionGroup
    {
        public string Name { get; set; } = "";
        public string PresentationFilename { get; set; } = "";

        private readonly DhOptionSolutionGroupCollection mGroupCollection;

        public DhOptionSolutionGroup(DhOptionSolutionGroupCollection grouping, string name, string presentationFilename)
        {
            mGroupCollection = grouping;
            Name = name;
            PresentationFilename = presentationFilename;
        }

        /// <summary>
        /// The copy shares the original's group collection reference, so it still points back to
        /// the same collection.
        /// </summary>
        public DhOptionSolutionGroup(DhOptionSolutionGroup Another)
        {
            mGroupCollection = Another.mGroupCollection;
            Name = Another.Name;
            PresentationFilename = Another.PresentationFilename;
        }

        public DhOptionSolutionGroupCollection GroupCollection { get { return mGroupCollection; } }
    }

    public class DhOptionSolutionGroupCollection
    {
        List<DhOptionSolutionGroup> mGroups = new List<DhOptionSolutionGroup>();
        public string Name { get; set; } = "";
        public string PresentationFilename { get; set; } = "";

        public DhOptionSolutionGroupCollection()
        {
        }

        /// <summary>
        /// Copies only Name and PresentationFilename, so the new collection starts with an empty
        /// group list.
        /// </summary>
        public DhOptionSolutionGroupCollection(DhOptionSolutionGroupCollection Another)
        {
            Name = Another.Name;
            PresentationFilename = Another.PresentationFilename;
        }

        public DhOptionSolutionGroup AddGroup(string name, string presentationFileName = null)
        {
            // A null presentationFileName falls back to the name, so AddGroup("x") gives a group
            // whose PresentationFilename is also "x".
            DhOptionSolutionGroup g = new DhOptionSolutionGroup(this, name, presentationFileName == null ? name : presentationFileName);
            mGroups.Add(g);
            return g;
        }

        public List<DhOptionSolutionGroup> Groups { get { return mGroups; } }
    }
}

using System.Collections.Generic;

namespace DhOptionsLibrary
{
    /* class that links the option with the instances that need to be changed 
     * the class to pass to the costcalculator
     * options are in groups, because dependant options may not be mingled
     * for example: insulation layers, installations in 1 dwelling which are not meant to be combined
     * */
    public class DhInstanceInOptionGroup
    {
        private DhOptionDefinition mOptionDefinition;
        private List<DhInstanceInOption> mInstances;

        public DhInstanceInOptionGroup()
        {
            mOptionDefinition = null;
            mInstances = new List<DhInstanceInOption>();
        }

        public DhInstanceInOptionGroup(DhOptionDefinition _OptionDefinition)
        {
            mOptionDefinition = _OptionDefinition;
            mInstances = new List<DhInstanceInOption>();
        }

        public DhOptionDefinition OptionDefinition
        {
            get { return mOptionDefinition; }
        }

        public List<DhInstanceInOption> Instances
        {
            get { return mInstances; }
        }

        /// <summary>
        /// Applies the single option definition of this group to every member; a group built with
        /// the parameterless constructor has no definition, so this call would fail on it.
        /// </summary>
        public void Execute()
        {
            foreach (DhInstanceInOption Instance in mInstances)
                mOptionDefinition.Execute(Instance);
        }
    }
}

using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using Common.Logging;
using System.Collections.Generic;
using System.Linq;
using DhOptionsLibrary.Helpers;

namespace DhOptionsLibrary
{
    /// <summary>
    /// This class represents one DhOptiondefinition.
    /// It should be inherited and always have an instance of it chosen.
    /// The name, becomes the filename in the presentation.
    /// </summary>
    public abstract class DhOptionDefinition
    {
        static private ILog m_Logger = LogManager.GetLogger<DhOptionDefinition>();

        private bool mEnabled;
        private string mName;
        private bool mValidForTerracedHouses;
        private bool mValidForSemiDetachedHouses;
        private bool mValidForDetachedHouses;
        private bool mValidForGallery;
        private bool mValidForPorch;
        private bool mValidForUpstairsDownstairsDwelling;
        private bool mValidForUrbanVilla;
        private bool mValidForFlatRoof;
        private bool mValidForPitchedRoof;
        private DhOptionsLibrary.Helpers.DhOptionHelper mDhOptionHelper;
        private int mCode;
        private DhOptionSolution mSolutionInstance;
        private DhOptionCategory mOptionCategory;
        private string mPresentationFilename;
        private SelectionMode mSelectionMode;

        /// <summary>
        /// Every validity flag starts at true, so a subclass only has to switch off the dwelling or
        /// roof types it excludes.
        /// </summary>
        protected DhOptionDefinition()
        {
            mDhOptionHelper = new DhOptionHelper();
            mEnabled = true;
            mName = "";
            mValidForTerracedHouses = true;
            mValidForSemiDetachedHouses = true;
            mValidForDetachedHouses = true;
            mValidForGallery = true;
            mValidForPorch = true;
            mValidForUpstairsDownstairsDwelling = true;
            mValidForUrbanVilla = true;
            mValidForFlatRoof = true;
            mValidForPitchedRoof = true;
            mCode = 0;
            mSolutionInstance = null;
            mPresentationFilename = "";
            mSelectionMode = SelectionMode.SelectionMany;
            mOptionCategory = DhOptionCategory.Other;
            mGroupCollection = new List<DhOptionSolutionGroupCollection>();
        }

        /// <summary>
        /// only to be used in 'Copy' to assure all properties and fields are copied
        /// </summary>
        /// <param name="Another"></param>
        protected DhOptionDefinition(DhOptionDefinition Another)
        {
            // Each copy gets a fresh helper, so the caller has to set the search and target models
            // on it again.
            mDhOptionHelper = new DhOptionHelper();
            mEnabled = Another.mEnabled;
            mName = Another.mName;
            mValidForTerracedHouses = Another.mValidForTerracedHouses;
            mValidForSemiDetachedHouses = Another.mValidForSemiDetachedHouses;
            mValidForDetachedHouses = Another.mValidForDetachedHouses;
            mValidForGallery = Another.mValidForGallery;
            mValidForPorch = Another.mValidForPorch;
            mValidForUpstairsDownstairsDwelling = Another.mValidForUpstairsDownstairsDwelling;
            mValidForUrbanVilla = Another.mValidForUrbanVilla;
            mValidForFlatRoof = Another.mValidForFlatRoof;
            mValidForPitchedRoof = Another.mValidForPitchedRoof;
            mCode = Another.mCode;
            mOptionCategory = Another.mOptionCategory;
            mPresentationFilename = Another.mPresentationFilename;
            mSelectionMode = Another.mSelectionMode;
            // The list is new but holds the same grouping objects, so changing a grouping affects
            // the source and the copy alike.
            mGroupCollection = Another.mGroupCollection.ToList();
            mSolutionInstance = Another.mSolutionInstance;
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return mSelectionMode; }
            protected set { mSelectionMode = value; }//only allow for child classes to set this. all option sudivsion by selection many
        }

        /// <summary>
        /// True when at least one ground-bound dwelling type is allowed, not all of them.
        /// </summary>
        public bool ValidForGroundBoundBuilds
        {
            get
            {
                return
                    mValidForTerracedHouses ||
                    mValidForSemiDetachedHouses ||
                    mValidForDetachedHouses;
            }
        }

        public bool ValidForStackedBuilds
        {
            get
            {
                return
                    mValidForGallery ||
                    mValidForPorch ||
                    mValidForUpstairsDownstairsDwelling ||
                    mValidForUrbanVilla;
            }
        }

        public bool ValidForTerracedHouses
        {
            get { return mValidForTerracedHouses; }
            set { mValidForTerracedHouses = value; }
        }

        public bool ValidForSemiDetachedHouses
        {
            get { return mValidForSemiDetachedHouses; }
            set { mValidForSemiDetachedHouses = value; }
        }

        public bool ValidForDetachedHouses
        {
            get { return mValidForDetachedHouses; }
            set { mValidForDetachedHouses = value; }
        }

        public bool ValidForGallery
        {
            get { return mValidForGallery; }
            set { mValidForGallery = value; }
        }

        public bool ValidForPorch
        {
            get { return mValidForPorch; }
            set { mValidForPorch = value; }
        }

        public bool ValidForUpstairsDownstairDwelling
        {
            get { return mValidForUpstairsDownstairsDwelling; }
            set { mValidForUpstairsDownstairsDwelling = value; }
        }

        public bool ValidForUrbanVilla
        {
            get { return mValidForUrbanVilla; }
            set { mValidForUrbanVilla = value; }
        }

        public bool ValidForFlatRoof
        {
            get { return mValidForFlatRoof; }
            set { mValidForFlatRoof = value; }
        }

        public bool ValidForPitchedRoof
        {
            get { return mValidForPitchedRoof; }
            set { mValidForPitchedRoof = value; }
        }

        public int Code
        {
            get { return mCode; }
            set { mCode = value; }
        }

        /// <summary>
        /// The filename of the presentation, relative to the current dll location but presented in 'forward slashes'
        /// </summary>
        public string PresentationFilename
        {
            get { return mPresentationFilename; }
            set { mPresentationFilename = value; }
        }

        public DhOptionCategory OptionCategory
        {
            get { return mOptionCategory; }
            set { mOptionCategory = value; }
        }

        // The groups for the presentation. May be empty when only 1 option needs to be chosen
        public List<DhOptionSolutionGroupCollection> GroupCollection { get { return mGroupCollection; } }

        protected internal DhOptionHelper Helper { get { return mDhOptionHelper; } }

        public DhOptionSolution SolutionInstance { get { return mSolutionInstance; } set { mSolutionInstance = value; } }

        public void SetTargetModel(DhInstantiesModel model)
        {
            Helper.TargetModel = model;
        }

        //
        // INTERNALS
        //

        private List<DhOptionSolutionGroupCollection> mGroupCollection;

        /// <summary>
        /// Should return a deep copy of the class that is inherited
        /// </summary>
        /// <returns></returns>
        public virtual DhOptionDefinition Copy()
        {
            return null;
        }

        /// <summary>
        /// Checks subtype and rooftype of the instance and compares it with the
        /// boolean options. If one of these mismatch, the method returns null. Else the instance
        /// itself is returned. Override this method when more characteristics should be taken
        /// in account
        /// </summary>
        /// <param name="InstanceInOption"></param>
        /// <returns></returns>
        public virtual DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            // A disabled definition never applies, whatever the dwelling or roof type is.
            if (!mEnabled)
                return null;
            // an unknown dwelling type is only accepted when the option is valid for every dwelling type
            if (InstanceInOption.DwellingSubType == DwellingSubType.Unknown)
                if (
                    !mValidForTerracedHouses ||
                    !mValidForSemiDetachedHouses ||
                    !mValidForDetachedHouses ||
                    !mValidForGallery ||
                    !mValidForPorch ||
                    !mValidForUpstairsDownstairsDwelling ||
                    !mValidForUrbanVilla)
                    return null;
            // Urban villa has no subtype mapping here, so its flag only matters through the check
            // for an unknown dwelling type above.
            if ((!mValidForTerracedHouses) && (InstanceInOption.DwellingSubType == DwellingSubType.TerracedHouse))
                return null;
            if ((!mValidForSemiDetachedHouses) && (InstanceInOption.DwellingSubType == DwellingSubType.SemiDeteachedHouse))
                return null;
            if ((!mValidForDetachedHouses) && (InstanceInOption.DwellingSubType == DwellingSubType.DetachedHouse))
                return null;
            if ((!mValidForGallery) && (InstanceInOption.DwellingSubType == DwellingSubType.GalleryFlat))
                return null;
            if ((!mValidForPorch) && (InstanceInOption.DwellingSubType == DwellingSubType.PorchFlat))
                return null;
            if ((!mValidForUpstairsDownstairsDwelling) && (InstanceInOption.DwellingSubType == DwellingSubType.UpstairsDownstairs))
                return null;
            // As with the dwelling type, an unknown roof is accepted only when both flat and
            // pitched roofs are allowed.
            if (InstanceInOption.RoofType == RoofType.Unknown)
                if (!mValidForFlatRoof || !mValidForPitchedRoof)
                    return null;
            if ((!mValidForFlatRoof) && (InstanceInOption.RoofType == RoofType.Flat))
                return null;
            if ((!mValidForPitchedRoof) && (InstanceInOption.RoofType == RoofType.Pitched))
                return null;
            return InstanceInOption;
        }

        // groupings: choices divides in groups
        // for example: a choice for a parameter of topfloor insulation:
        // 1) layer, 2) thickless, 3) thermal resistance
        // groups should be passed to the template, for usage in naming the 
        // objects of the presentation
        protected DhOptionSolutionGroupCollection AddGrouping(string name, string presentationfilename = null)
        {
            // When no presentation filename is given, the grouping name is used for it.
            DhOptionSolutionGroupCollection mGrouping = new DhOptionSolutionGroupCollection
            {
                Name = name,
                PresentationFilename = presentationfilename == null ? name : presentationfilename
            };
            mGroupCollection.Add(mGrouping);
            return mGrouping;
        }

        /// <summary>
        /// Determines if the combination with this specific instance is allowed.
        /// Usage of this method should be implemented by the subclasses because it
        /// strongly depends on the definitions
        /// </summary>
        /// <param name="Instance"></param>
        /// <param name="InstanceGroup"></param>
        /// <returns></returns>
        public virtual bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            // The base never combines, so each matching instance of a plain definition gets a
            // group of its own.
            return false;
        }

        /// <summary>
        /// returns list of possible options, as a list of solutions. during design phase,
        /// it's probably the case that only one option is calculated for the user, but in
        /// the running project it should return a list of realistic options to select.
        /// </summary>
        /// <returns></returns>
        public virtual List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            return new List<DhOptionSolution>();
        }

        public virtual DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            return new DhOptionCost();
        }
        public virtual void Execute(DhInstanceInOption Instance)
        {
        }

    }
}

using System.Collections.Generic;
using Common.Logging;
using LorsaLin;
using DhGebouwModel;
using DhObject;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// Applies modifications to the model
    /// </summary>
    public class BuildingModelModifier
    {
        /// <summary>
        /// keep a log of how we got here
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<BuildingModelModifier>();

        /// <summary>
        /// Constructor, creates a modifier that offers no undo possibility
        /// </summary>
        public BuildingModelModifier(DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // A null base model is what makes IsUndoPossible return false for this modifier.
            mBaseModel = null;
            mModifiedModel = buildingModel;
            mSearchModel = searchModel;
            mHistory = new BuildingModelModificationHistory();
        }

        /// <summary>
        /// Constructor, creates a modifier that offers full undo possibility
        /// </summary>
        public BuildingModelModifier(DhInstantiesModel baseModel, DhInstantiesModel buildingModel, BuildingModelModificationHistory history, DhModel searchModel)
        {
            // The history is replayed onto buildingModel as part of construction, so the caller
            // must pass a model that does not already contain these changes.
            mBaseModel = baseModel;
            mModifiedModel = buildingModel;
            mSearchModel = searchModel;
            mHistory = history;
            // Replay calls Apply directly, without consequences and without logging or appending,
            // because the stored history already holds every consequence as its own entry.
            ApplyHistory();
        }

        /// <summary>
        /// return the model to which the modifications are applied
        /// </summary>
        public DhInstantiesModel BaseModel
        {
            get { return mBaseModel; }
        }

        /// <summary>
        /// return the model to which the modifications are applied
        /// </summary>
        public DhInstantiesModel ModifiedModel
        {
            get { return mModifiedModel; }
        }

        /// <summary>
        /// return the mofification history
        /// </summary>
        public BuildingModelModificationHistory History
        {
            get { return mHistory; }
        }

        /// <summary>
        /// return the search model
        /// </summary>
        public DhModel SearchModel
        {
            get { return mSearchModel; }
        }

        /// <summary>
        /// Returns if undo is possible
        /// </summary>
        public bool IsUndoPossible
        {
            get { return (null != mBaseModel); }
        }

        /// <summary>
        /// To start a modficiation action
        /// </summary>
        /// <returns></returns>
        public DhBasisGuidLijst ApplyModification(BuildingModelModification modification)
        {
            return ApplyModification(modification, true);
        }

        /// <summary>
        /// To start a modificiation action
        /// </summary>
        private DhBasisGuidLijst ApplyModification(BuildingModelModification modification, bool generateConsequences)
        {
            m_Logger.Trace(modification.LogEntry);
            // The modification is recorded before it is applied, so it stays in the history even
            // if Apply throws.
            mHistory.History.Add(modification);
            if (generateConsequences)
            {
                // Consequences are computed from the model before this modification is applied, so
                // they see the pre-change state.
                List<BuildingModelModification> allConsequences = modification.Consequences(mModifiedModel);
                DhBasisGuidLijst AffectedObjects = modification.Apply(mModifiedModel, SearchModel);
                // Consequences are applied depth first, each one recorded and then expanding its
                // own consequences; a cycle of consequences would recurse without end.
                AffectedObjects.AddRange(ApplyModifications(allConsequences, generateConsequences));
                return AffectedObjects;
            }
            else
            {
                // Without consequences, only this modification is recorded and applied.
                return modification.Apply(mModifiedModel, SearchModel);
            }
        }

        /// <summary>
        /// Apply all modifications
        /// </summary>
        /// <param name="modifications"></param>
        private DhBasisGuidLijst ApplyModifications(IEnumerable<BuildingModelModification> modifications, bool generateConsequences)
        {
            // Ids are collected in application order and duplicates are kept, so one object may
            // appear several times.
            DhBasisGuidLijst ChangedIds = new DhBasisGuidLijst();
            foreach(BuildingModelModification mod in modifications)
            {
                DhBasisGuidLijst modifiedObjects = ApplyModification(mod, generateConsequences);
                ChangedIds.AddRange(modifiedObjects);
            }
            return ChangedIds;
        }

        /// <summary>
        /// remove all similar modifications from the list
        /// </summary>
        /// <param name="AllModifications"></param>
        private void EliminateSimilarModifications(List<BuildingModelModification> AllModifications)
        {
            // For each entry, if any later entry is equal, the earlier one is removed and i is not
            // advanced, so the last of each equal group survives. For example, with A, B, A' where
            // A equals A', the result is B, A'.
            int i = 0;
            while (i < AllModifications.Count)
            {
                int j = i + 1;
                bool similar = false;
                // The loop stops at the first match, so j is not used after it.
                for (; j < AllModifications.Count && !similar; j++)
                {
                    similar = AllModifications[i].Equals(AllModifications[j]);
                }
                if (similar)
                {
                    AllModifications.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Apply the complete history, so we may continue at a later session
        /// </summary>
        private void ApplyHistory()
        {
            // Entries are applied in stored order, which is the order they were recorded, so later
            // entries see the effects of earlier ones.
            foreach(BuildingModelModification mod in mHistory.History)
            {
                mod.Apply(mModifiedModel, SearchModel);
            }
        }

        /// <summary>
        /// The original that was diverted while testing which modifications would be possible
        /// </summary>
        private DhInstantiesModel mBaseModel;

        /// <summary>
        /// The model to which the modifications are applied
        /// </summary>
        private DhInstantiesModel mModifiedModel;

        /// <summary>
        /// Conataining all the modification to date
        /// </summary>
        private BuildingModelModificationHistory mHistory;

        /// <summary>
        /// container for all part of classes being present or instances of sozen components
        /// </summary>
        private DhModel mSearchModel;
    }
}

/*
 * Offers glass replacement in window frames: an instance qualifies when its frame holds at least
 * one glass above the U-value limit and at least one transparent glass. TryApplyToInstance stores
 * the frame's replacement options and glass area on a DhInstanceInOptionReplaceGlassInWindow.
 * GetSolutionCandidates merges these options over the group, keeps those below each window's worst
 * U-value, sorts them, tags them with glass-type groupings and sums the glass area into
 * GlasOppervlak. CalculateCosts reads that stored area, so it depends on a prior candidate run on
 * the same object; Execute hands the chosen glass to the frame API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using TelroRix;
using DorviNo;
using DhOptionsLibrary.Helpers;
using DhObject;
using GalreLin;

namespace DhOptionsLibrary.Facade
{
    internal class DhOptionReplaceGlassInWindow : DhOptionDefinition
    {
        /// <summary>
        /// A window becomes eligible when any of its glass has a U-value above this limit of 0.9.
        /// </summary>
        private double UWaardeLimiet { get; set; }
        /// <summary>
        /// Grouping collection and its five glass-type groups, used to tag candidates by U-value.
        /// </summary>
        private readonly DhOptionSolutionGroupCollection mGlassType;
        private readonly DhOptionSolutionGroup mSingleGlass;
        private readonly DhOptionSolutionGroup mDoubleGlass;
        private readonly DhOptionSolutionGroup mHRGlass;
        private readonly DhOptionSolutionGroup mHRPlusGlass;
        private readonly DhOptionSolutionGroup mHRDoublePlusGlass;
        /// <summary>
        /// The summed glass area of the last candidate run. It is used for costing and is
        /// reset at the start of each run.
        /// </summary>
        private double GlasOppervlak
        {
            get; 
            set;
        }

        public DhOptionReplaceGlassInWindow()
        {
            OptionCategory = DhOptionCategory.Window;
            Name = "Glas vervangen";
            PresentationFilename = "ReplaceGlassInWindow";
            Code = 69; //definieer hier de geldende code

            UWaardeLimiet = 0.9;
            GlasOppervlak = 0;

            mGlassType = AddGrouping("GlassType");
            mSingleGlass = mGlassType.AddGroup("SingleGlass");
            mDoubleGlass = mGlassType.AddGroup("DoubleGlass");
            mHRGlass = mGlassType.AddGroup("HRGlass");
            mHRPlusGlass = mGlassType.AddGroup("HRPlusGlass");
            mHRDoublePlusGlass = mGlassType.AddGroup("HRDoublePlusGlass");

        }

        /// <summary>
        /// The grouping collection and each group are copied separately. GlasOppervlak is not
        /// copied, so a copy starts at 0 until its own candidate run.
        /// </summary>
        protected DhOptionReplaceGlassInWindow(DhOptionReplaceGlassInWindow Another)
            : base(Another)
        {
            Name = Another.Name;
            Code = Another.Code;
            UWaardeLimiet = Another.UWaardeLimiet;
            mGlassType = new DhOptionSolutionGroupCollection(Another.mGlassType);

            mSingleGlass = new DhOptionSolutionGroup(Another.mSingleGlass);
            mDoubleGlass = new DhOptionSolutionGroup(Another.mDoubleGlass);
            mHRGlass = new DhOptionSolutionGroup(Another.mHRGlass);
            mHRPlusGlass = new DhOptionSolutionGroup(Another.mHRPlusGlass);
            mHRDoublePlusGlass = new DhOptionSolutionGroup(Another.mHRDoublePlusGlass);
        }

        public override DhOptionDefinition Copy()
        {
            DhOptionReplaceGlassInWindow copy = new DhOptionReplaceGlassInWindow(this);
            return copy;
        }

        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;

            var instance = InstanceInOption.Instance;
            if (instance.Klasse != DhDbKlasseEnum.BD) return null;

            // Get current object inside window. The "vulling"
            var guids = (instance as DhBouwObject).GeefDeelObjectIds();
            // The instance must contain a filled frame or a design frame partobject.
            if (!guids.Contains(BDOPB.KozijnMetVulling) && !guids.Contains(BDOPB.Ontwerpkozijn))
                return null;

            var currentAndPossibleGlass = DhKozijnOptionsAPI.GetCurrentAndPossibleGlassTypes(InstanceInOption.Instance);

            if (currentAndPossibleGlass == null) return null;
            var CurrentGlassInWindow = currentAndPossibleGlass.CurrentUsedGlass;
            if (CurrentGlassInWindow == null) return null;

            //Filter en Sorteer gevonden kozijnElementen
            //Uwaarde filter
            var filterGlassinWindowUw =
                CurrentGlassInWindow.Where(x => x.InbouwElement.Uwaarde > UWaardeLimiet)
                    .ToList();


            //isDoorzichtig filter
            var filteredGlassInWindowDoorzichtig =
                CurrentGlassInWindow.Where(x => x.InbouwElement.IsDoorzichtig)
                    .ToList();
            // The two filters are independent: a window qualifies if any glass exceeds the limit
            // and any glass is transparent, even when these are different panes.
            var glasOnTrue = true;

            if (filterGlassinWindowUw.Count == 0) glasOnTrue = false;

            if (filteredGlassInWindowDoorzichtig.Count == 0) glasOnTrue = false;


            if (glasOnTrue)
            {
                // The returned subclass carries the frame's replacement options and glass area for
                // GetSolutionCandidates.
                return new DhInstanceInOptionReplaceGlassInWindow(InstanceInOption)
                {
                    GlassOptionsForWindow =
                        currentAndPossibleGlass.ReplacementOptions,
                    GlasOppervlak = currentAndPossibleGlass.GlasOppervlak
                };
            }
            return null;

        }

        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            if (InstanceGroup.OptionDefinition.Code != this.Code) return false;
            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> result = new List<DhOptionSolution>();
            // Reset so the area is summed afresh for this group.
            GlasOppervlak = 0;

            // get all unique options that can be used
            var mogelijkeGlazen = new List<DhKozijnInbouwElementPlaat>();
            

            foreach (var instanceInOption in InstanceGroup.Instances)
            {
                // Members are cast to the subclass created by TryApplyToInstance to reach the
                // stored options and area.
                var cast = instanceInOption as DhInstanceInOptionReplaceGlassInWindow;

                if (cast.GlassOptionsForWindow != null)
                {
                    // bestaandeUw becomes the highest U-value of the glass in use; with no glass
                    // in use it stays -1, and every option passes the U-value test below.
                    // removeGlass turns false if any glass in use is not transparent, and then
                    // this window adds no options.
                    double bestaandeUw = -1;
                    bool removeGlass = true;

                    if (cast.GlassInUseInWindow != null)
                    {
                        foreach (var usedGlass in cast.GlassInUseInWindow)
                        {
                            if (usedGlass.InbouwElement.Uwaarde > bestaandeUw)
                                bestaandeUw = (double) usedGlass.InbouwElement.Uwaarde;

                            if(!usedGlass.InbouwElement.IsDoorzichtig)
                                removeGlass = false;
                        }
                    }            
                    foreach (var glaType in cast.GlassOptionsForWindow)
                    {
                        // An option is kept when its U-value is not at or above bestaandeUw: with
                        // an existing 2.7, an option at 1.1 stays while 2.7 and 5.8 drop.
                        if (!(glaType.Uwaarde >= bestaandeUw))
                        {
                            if (removeGlass)
                            {
                                // For NewStatus, only options with U-value 1.1 and part type
                                // "HR++" are kept.
                                if ((solutionTypes == SolutionTypes.NewStatus) && ((glaType.Uwaarde != 1.1) ||
                                    (glaType.Instantie.GeefEigenschapWaarde<string>(Property.PartType,null,true) != "HR++"))) continue;

                                // Options are merged over all windows without duplicates.
                                if (!mogelijkeGlazen.Contains(glaType))
                                    mogelijkeGlazen.Add(glaType);
                            }
                        }
                    }
                }
                // Glass area is summed for every window, including those that add no options; for
                // example, 1.2 and 0.8 give 2.0.
                GlasOppervlak += cast.GlasOppervlak;
            }

            // Ascending U-value puts the best insulating glass first.
            mogelijkeGlazen = mogelijkeGlazen.OrderBy(x => x.Uwaarde).ToList();

            foreach (var glazen in mogelijkeGlazen)
            {
                // Different options may share a source instance; only the first, lowest-U-value
                // one becomes a solution.
                if (!result.Select(r => r.Instance).Contains(glazen.BronInstantie))
                {
                    var tempSolution = new DhOptionSolution(glazen.BronInstantie);

                    // Groupings follow exact U-values: 1.1 for NewStatus. For CurrentStatus, 5.8,
                    // 2.7 with "6/12/6mm" in the name, 1.7, 1.5, and 1.1 with "HR++" in the name
                    // map to the five groups; other values get no grouping.
                    if ((solutionTypes == SolutionTypes.NewStatus) && (glazen.Uwaarde == 1.1))
                        tempSolution.AddGrouping(mHRDoublePlusGlass);

                    if (solutionTypes == SolutionTypes.CurrentStatus)
                    {
                        if (glazen.Uwaarde == 5.8)
                            tempSolution.AddGrouping(mSingleGlass);
                        if ((glazen.Uwaarde == 2.7) && glazen.Naam.Contains("6/12/6mm"))
                            tempSolution.AddGrouping(mDoubleGlass);
                        if (glazen.Uwaarde == 1.7)
                            tempSolution.AddGrouping(mHRGlass);
                        if (glazen.Uwaarde == 1.5)
                            tempSolution.AddGrouping(mHRPlusGlass);
                        if ((glazen.Uwaarde == 1.1) && glazen.Naam.Contains("HR++")) tempSolution.AddGrouping(mHRDoublePlusGlass);
                    }

                result.Add(tempSolution);

                }
            }
            return result;
        }

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            if (SolutionInstance == null) return new DhOptionCost();

            var result = new DhOptionCost();

            // activity 
            var activityCost = new DhOptionActivity("Glas vervangen");
            // With no summed area the cost falls back to 1 m2; otherwise the area from the last
            // candidate run is used.
            double totalArea = 1;
            if (GlasOppervlak > 0) totalArea = GlasOppervlak;
            var aktGuid = AKT.DiverseAktiviteitenBijElkaar;
            var aktSoGuid = AKTSO.GlasVervangenVoorHrPlusPlusGlas;

            // material 
            var sellingPriceMaterial = Helper.GetSellingPrice(SolutionInstance.Instance);
            // Material is the selling price times 1.25 per m2 over that area; for example, 40 ×
            // 1.25 × 2.0 = 100.
            activityCost.AddActivity(EfficacyType.Material, sellingPriceMaterial*1.25m, "m2", (decimal)totalArea, TaxType.High);

            // labour
            Helper.AddActivityLabour(aktGuid, activityCost, totalArea, aktSoGuid);

            var tempInstance = Helper.AddActivityObject(aktGuid, aktSoGuid);
            activityCost.Explanation = tempInstance.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true);

            result.Name = SolutionInstance.Instance.Naam;
            result.Activities.Add(activityCost);

            return result;
        }

        public override void Execute(DhInstanceInOption Instance)
        {
            if (SolutionInstance == null) throw new DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");
           
           // No parent or EBO check is made here; the change is left entirely to the frame API
           // with the chosen glass instance.
           DhKozijnOptionsAPI.SetNewGlass(Instance.Instance, SolutionInstance.Instance);
        }
    }
}

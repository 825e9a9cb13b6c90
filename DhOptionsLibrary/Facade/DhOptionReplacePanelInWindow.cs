/*
 * Offers window frames a panel replacement: a frame qualifies when a current panel's U-value
 * exceeds 0.9, and candidates must have a lower U-value than the worst panel in use.
 * TryApplyToInstance screens one frame and wraps it with its replacement options and panel
 * surface. CanCombineWith groups wraps by option code, and GetSolutionCandidates collects distinct
 * candidates across the group while summing the group's surface into PaneelOppervlak.
 * CalculateCosts reads that sum, so it uses a quantity of one square metre unless
 * GetSolutionCandidates ran first. Both CalculateCosts and Execute need SolutionInstance set to a
 * chosen candidate.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using TelroRix;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhOptionsLibrary.Facade
{
    internal class DhOptionReplacePanelInWindow : DhOptionDefinition
    {
        public DhOptionReplacePanelInWindow()
            : base()
        {
            OptionCategory = DhOptionCategory.Window;
            Name = "Paneel vervangen";
            PresentationFilename = "ReplacePanelInWindow";
            Code = 787;
            UWaardeLimiet = 0.9;
            PaneelOppervlak = 0;
        }

        /// <summary>
        /// A panel must be strictly above this U-value to qualify, so a panel at exactly 0.9 does
        /// not count.
        /// </summary>
        private double UWaardeLimiet { get; set; }
        /// <summary>
        /// Running sum of the group's panel surfaces in m2; GetSolutionCandidates fills it and
        /// CalculateCosts uses it as the quantity.
        /// </summary>
        private double PaneelOppervlak { get; set; }

        /// <summary>
        /// Copies the name, code and limit; the surface total is not copied, so the copy starts
        /// from zero.
        /// </summary>
        protected DhOptionReplacePanelInWindow(DhOptionReplacePanelInWindow Another)
            : base(Another)
        {
            Name = Another.Name;
            Code = Another.Code;
            UWaardeLimiet = Another.UWaardeLimiet;
        }


        public override DhOptionDefinition Copy() => new DhOptionReplacePanelInWindow(this);

        /// <summary>
        /// Each check returns null on failure; only a frame with a current panel above the limit
        /// yields a new wrapped instance.
        /// </summary>
        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null; //super-call returns null if instance is compeleted part of an option which isn't the current option

            //Must be a window
            if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.dhDbKlasse_Kozijn)
                return null;

            //Must have topstukId.
            var DeelObjectIDsInWindow = InstanceInOption.Instance.GeefDeelObjectIds();
            // The frame fails only when both sub-object IDs are missing.
            if (!DeelObjectIDsInWindow.Contains(GalreLin.BDOPB.KozijnMetVulling) && !DeelObjectIDsInWindow.Contains(GalreLin.BDOPB.Ontwerpkozijn))
                return null;

            //Get current and possible options
            DhKozijnOptionsAPI.PanelSettingsAndOptions panelSettingsAndPossibleOptions = DhKozijnOptionsAPI.GetCurrentAndPossiblePanelTypes(InstanceInOption.Instance);
            if (panelSettingsAndPossibleOptions == null)
                return null;

            //Get current panels in use
            var ulpVullingVsPlaatsingCurrentUsedPanels = panelSettingsAndPossibleOptions.CurrentUsedPanels;
            if (ulpVullingVsPlaatsingCurrentUsedPanels == null)
                return null;

            //Selected current panels with UWaardeLimiet-value
            var CurrentPanel = ulpVullingVsPlaatsingCurrentUsedPanels.Where(x => x.InbouwElement.Uwaarde > UWaardeLimiet).ToList();

            // A panel with no U-value fails the lifted comparison above. For example, with panels
            // of 1.2 and 0.8 only the 1.2 panel counts.
            bool boolkozijnOptionsAPIPanelSettingsAndOptions = true;

            if (CurrentPanel.Count == 0)
                boolkozijnOptionsAPIPanelSettingsAndOptions = false;

            //Check whether item matches definition
            if (boolkozijnOptionsAPIPanelSettingsAndOptions)
            {
                // Create an instance of this option and return
                var ulpvullingvsplaatsingOptionsForWindow = panelSettingsAndPossibleOptions.ReplacementOptions;
                // The surface is stored on the instance so GetSolutionCandidates can total it
                // across the group.
                double u_value_vs = panelSettingsAndPossibleOptions.PaneelOppervlak;

                DhInstanceInOption instance = new DhInstanceInOptionReplacePanelInWindow(InstanceInOption)
                {
                    PanelOptionsForWindow = ulpvullingvsplaatsingOptionsForWindow,
                    PaneelOppervlak = u_value_vs
                };

                return instance;
            }

            return null;
        }

        /// <summary>
        /// The instance itself is ignored; any group whose definition has this option's code is
        /// accepted.
        /// </summary>
        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            if (InstanceGroup.OptionDefinition.Code != Code)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns one solution per distinct source instance, ordered by ascending U-value.
        /// </summary>
        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> AllOptionSolutions = new List<DhOptionSolution>();
            List<DhKozijnInbouwElementPlaat> ListOfPanels = new List<DhKozijnInbouwElementPlaat>();

            foreach (var item in InstanceGroup.Instances)
            {
                var InstanceInOptionReplacePanelInWindow = item as DhInstanceInOptionReplacePanelInWindow;

                if (InstanceInOptionReplacePanelInWindow.PanelOptionsForWindow != null)
                {
                    //Get the highest UValue of the panels in use
                    double HighestUValuePanelInUse = -1;
                    // Because the start value is -1, a frame with no known panels in use drops
                    // every candidate with a U-value of -1 or more.
                    if (InstanceInOptionReplacePanelInWindow.PanelsInUseInWindow != null)
                    {
                        foreach (var PanelInUse in InstanceInOptionReplacePanelInWindow.PanelsInUseInWindow)
                        {
                            if (PanelInUse.InbouwElement.Uwaarde > HighestUValuePanelInUse)
                                HighestUValuePanelInUse = PanelInUse.InbouwElement.Uwaarde.Value;
                        }
                    }

                    // With panels of 1.8 and 2.9 in use, candidates of 1.1, 2.9 and 3.2 leave only
                    // 1.1. A candidate with no U-value passes that comparison and is then dropped
                    // by the null check.
                    foreach (var PanelToChoose in InstanceInOptionReplacePanelInWindow.PanelOptionsForWindow)
                    {
                        //Only panels with a lower UValue than the highest UValue in use
                        if (PanelToChoose.Uwaarde >= HighestUValuePanelInUse)
                            continue;

                        if (PanelToChoose.Uwaarde != null)
                        {
                            // Under NewStatus only a U-value of exactly 2.06 survives; other
                            // solution types keep every candidate that passed the earlier tests.
                            if (solutionTypes == SolutionTypes.NewStatus)
                            {
                                //Skip solutions to introduce a unknown window
                                if (PanelToChoose.Uwaarde != 2.06) //Hard-coded parameter, specifically about this EVO-panel in this EVO-window. Needed to pass flow.
                                    continue;
                            }

                            // A panel offered by several frames is listed once.
                            if (!ListOfPanels.Contains(PanelToChoose))
                                ListOfPanels.Add(PanelToChoose);
                        }
                    }
                }

                // The surface is added for every instance, including one without options; frames
                // of 0.6 and 0.8 m2 give 1.4.
                PaneelOppervlak += InstanceInOptionReplacePanelInWindow.PaneelOppervlak;
            }

            ListOfPanels = ListOfPanels.OrderBy(x => x.Uwaarde).ToList();

            foreach (var kozijnOptionsAPIVullingPlaatsing_Item in ListOfPanels)
            {
                // Panels that share a BronInstantie produce only one solution.
                if (AllOptionSolutions.Select(r => r.Instance).Contains(kozijnOptionsAPIVullingPlaatsing_Item.BronInstantie))
                    continue;

                //Create a possible option
                DhOptionSolution optionSolution = new DhOptionSolution(kozijnOptionsAPIVullingPlaatsing_Item.BronInstantie);

                //Add this instance to AllOptionSolutions
                AllOptionSolutions.Add(optionSolution);
            }

            return AllOptionSolutions;
        }

        /// <summary>
        /// With no chosen solution, an empty cost is returned.
        /// </summary>
        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            if (SolutionInstance == null)
                return new DhOptionCost();

            DhOptionCost optionCost = new DhOptionCost();

            DhOptionActivity OptionActivityCU = new DhOptionActivity("Paneel vervangen");
            double Surface = 1;

            // A quantity of 1 m2 is used when no positive surface has been gathered.
            if (PaneelOppervlak > 0)
                Surface = PaneelOppervlak;

            Guid BGSBId = GalreLin.AKT.DiverseAktiviteitenBijElkaar;
            Guid AKTOT = GalreLin.AKTSO.GlasVervangenVoorHrPlusPlusGlas;

            var price = Helper.GetSellingPrice(SolutionInstance.Instance);
            // The material cost is the selling price times 1.25 per m2 at the high tax level; for
            // example, a price of 100 over 1.4 m2 gives 125 at a quantity of 1.4.
            OptionActivityCU.AddActivity(EfficacyType.Material, price * 1.25m, "m2", (decimal)Surface, TaxType.High);
            Helper.AddActivityLabour(BGSBId, OptionActivityCU, Surface, AKTOT);
            var instance = Helper.AddActivityObject(BGSBId, AKTOT);
            // The explanation comes from the job-description property of the activity object found
            // with the same IDs.
            OptionActivityCU.Explanation = instance.GeefEigenschapWaarde<string>(GalreLin.Property.ActivityJobDescription, null, true, true);

            optionCost.Name = SolutionInstance.Instance.Naam;
            optionCost.Activities.Add(OptionActivityCU);

            return optionCost;
        }

        /// <summary>
        /// Throws DhException when no solution is chosen; otherwise it sets the chosen instance as
        /// the frame's new panels.
        /// </summary>
        public override void Execute(DhInstanceInOption Instance)
        {
            if (SolutionInstance == null)
                throw new DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");

            DhKozijnOptionsAPI.SetNewPanels(Instance.Instance, SolutionInstance.Instance);
        }
    }
}

/*
 * Defines an option-instance wrapper that carries a PV system slot, and an option that offers the
 * EBOs of ODSO.Kookplaat sets whose opbouw DO is ODOPB.Inductie and prices their installation. The
 * option accepts only instances of class DO and combines only with groups of its own option Code.
 * Once a solution is chosen, it builds a cost from two activities. Its Execute is empty, so
 * applying it leaves the building model as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using System.Resources;
using DhOptionsLibrary.Helpers;
using GalreLin;
using DhObject;
using DhGebouwModel.Grid;
using CYMELIA;
using DorviNo;
using DhGebouwModel;

namespace DhOptionsLibrary.Installations
{
    /// <summary>
    /// Has no access modifier, so it is internal to the assembly; it passes the given option
    /// instance to the base copy constructor and adds a PV system slot that starts out null.
    /// </summary>
    class DhInstanceInOptionSolarPanels : DhInstanceInOption
    {
        public DhInstanceInOptionSolarPanels(DhInstanceInOption _inst)
        : base(_inst)
        {
            PVSystemInstance = null;
        }

        #region Properties
        public DhInstantie PVSystemInstance { get; set; }
        #endregion
    }

    public class DhOptionElectricStove : DhOptionDefinition
    {
        public DhOptionElectricStove()
            : base()
        {
            OptionCategory = DhOptionCategory.Cooking;
            Name = "Elektrisch koken";
            PresentationFilename = "ElectricCooking";
            Code = 794;
            this.SelectionMode = SelectionMode.SelectionNone;
        }

        protected DhOptionElectricStove(DhOptionElectricStove Another)
            : base(Another)
        {

        }

        public override DhOptionDefinition Copy()
        {
            return new DhOptionElectricStove(this);
        }

        /// <summary>
        /// Returns null when the base check rejects the instance or when its Klasse is anything
        /// other than DO; otherwise it returns a new DhInstanceInOption built from the argument,
        /// not the argument itself.
        /// </summary>
        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;

            // must be partobject
            if (InstanceInOption.Instance.Klasse == DhDbKlasseEnum.DO)
            {
                return new DhInstanceInOption(InstanceInOption);
            }
            return null;
        }

        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            // Only a group whose option definition has this option's Code is accepted, so these
            // instances never join a group of another option.
            if (InstanceGroup.OptionDefinition.Code != Code)
                return false;

            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> result = new List<DhOptionSolution>();

            var ODSOEBOs = Helper.GetEbosFromPartobject(ODSO.Kookplaat);
            foreach (EBOVerzInfoCache ebooVerzInfo in ODSOEBOs)
            {
                // Single needs each EBO set to have exactly one non-kenmerk DO whose DOT.IsOpbouw
                // holds; none or several throw InvalidOperationException. Only sets whose such DO
                // has ID ODOPB.Inductie add candidates.
                if (ebooVerzInfo.NonKenmerkDOs.Single(nk => nk.DOT.IsOpbouw).ID == ODOPB.Inductie)
                {
                    foreach (var ebo in ebooVerzInfo.EBOs)
                    {
                        var instance = Helper.CreateInstanceFromEbo(ebo);
                        // The selling price is read as a double with 0 as default and cast to
                        // decimal for the zero test below.
                        decimal prijsDecimal = (decimal)instance.GeefEigenschapWaarde<double>(Property.SellingPrice(instance), 0, true, true);

                        // For NewStatus, a price of 0 drops the candidate while 0.01 keeps it;
                        // every other solution type keeps all EBOs of a matching set.
                        if (solutionTypes == SolutionTypes.NewStatus && prijsDecimal == Decimal.Zero)
                                continue;

                        result.Add(new DhOptionSolution(instance));
                    }
                }
            }

            return result;
        }

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            // Without a chosen solution the result is a fresh DhOptionCost with no activities
            // added.
            if (SolutionInstance == null)
            {
                return new DhOptionCost();
            }

            DhOptionCost result = new DhOptionCost();

            var activityStove = new DhOptionActivity("Elektrisch koken");
            var activityMeterCabinet = new DhOptionActivity("Meterkast aanpassen");

            Guid materialsGroup = AKT.DiverseAktiviteitenBijElkaar;
            Guid activityIndutionStove = AKTSO.InductieKookplaatPlaatsen;
            Guid activityExtraWireStove = AKTSO.ExtraGroepTBVZwareApparatuurCompleet;

            // The stove activity gets one material line: the solution's selling price and unit,
            // quantity 1, high tax.
            activityStove.AddActivity(EfficacyType.Material, Helper.GetSellingPrice(SolutionInstance.Instance), Helper.GetUnit(SolutionInstance.Instance), 1, TaxType.High);
            // Both labour lines come from the AKT.DiverseAktiviteitenBijElkaar group, one per
            // AKTSO activity, and the same group and activity pairs give the objects whose job
            // descriptions fill the explanations below.
            Helper.AddActivityLabour(materialsGroup, activityStove, activityIndutionStove);
            Helper.AddActivityLabour(materialsGroup, activityMeterCabinet, activityExtraWireStove);

            var stoveInstance = Helper.AddActivityObject(materialsGroup, activityIndutionStove);
            var meterCabinetInstance = Helper.AddActivityObject(materialsGroup, activityExtraWireStove);

            activityStove.Explanation = stoveInstance.GeefEigenschapWaarde<String>(Property.ActivityJobDescription, null, true, true);
            activityMeterCabinet.Explanation = meterCabinetInstance.GeefEigenschapWaarde<String>(Property.ActivityJobDescription, null, true, true);

            result.Name = SolutionInstance.Instance.Naam;

            result.Activities.Add(activityStove);
            result.Activities.Add(activityMeterCabinet);

            return result;
        }

        /// <summary>
        /// Empty, so choosing this option makes no change to the model here.
        /// </summary>
        public override void Execute(DhInstanceInOption Instance)
        {
        }
    }
}

/*
 * Offers cavity filling for an uninsulated cavity wall whose air cavity is at least 30 thick.
 * Every group gets the same single candidate: the first EBO of the NageïsoleerdeSpouwmuur groups
 * with a DO named "nageïsoleerde spouwmuur", built with the group's first instance as template.
 * Execute repeats that EBO lookup and rebuilds each instance from itself, while CalculateCosts
 * prices the insulation layer of the chosen solution over the summed net wall area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using GalreLin;
using DhDaken;
using TelroRix;
using DhObject;
using DhOptionsLibrary.Helpers;

namespace DhOptionsLibrary.Facade
{
    public class DhOptionInsulationWall : DhOptionDefinition
    {
        public DhOptionInsulationWall()
        {
            OptionCategory = DhOptionCategory.Facade;
            Name = "Spouwmuurisolatie";
            PresentationFilename = "InsulateWall";
            Code = 66;
        }

        protected DhOptionInsulationWall(DhOptionInsulationWall Another)
            : base(Another)
        {
        }

        public override DhOptionDefinition Copy()
        {
            DhOptionInsulationWall copy = new DhOptionInsulationWall(this);
            return copy;
        }

        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;

            var instance = InstanceInOption.Instance;
            if (instance.Klasse != DhDbKlasseEnum.BD) return null;

            // Relevant voor gevel met consruktennaam 300.... of 310....

            if (!(instance as DhBouwObject).GeefDeelObjectIds().Contains(BDOPB.OngeisoleerdeSpouwmuur)) return null;
            // The cavity instance must exist and have a Thickness item; a missing item rejects the
            // instance instead of falling back to the default 0.
            var tempInstance = Helper.GetStructureInstance(instance, StructureItem.BuildingPartAirCavity);
            if (tempInstance == null) return null;

            if (tempInstance.GeefItem(Property.Thickness(tempInstance)) == null) return null;

            // Thinner cavities are rejected: 25 fails, 30 passes.
            if (tempInstance.GeefEigenschapWaarde<double>(Property.Thickness(tempInstance),0,true) < 30) return null;
            
            return new DhInstanceInOption(InstanceInOption);
        }

        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            // Grouping depends only on the option code.
            if (InstanceGroup.OptionDefinition.Code != this.Code) return false;
            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> result = new List<DhOptionSolution>();

            // Oplossing is altijd gelijk. Toch als list maken om compatible te zijn met U-waarde verbetering gevels.
            var cachedEbo = GetInsulationWallEbo();
            // No matching EBO leaves the list empty, so the option offers nothing.
            if (cachedEbo != null)
            {
                var newSolution =
                    new DhOptionSolution(CreateInsulationWallObject(cachedEbo, InstanceGroup.Instances.First()));
                result.Add(newSolution);
            }
            return result;
        }

        private DhInstantie CreateInsulationWallObject(EBOInfoCache ebo, DhInstanceInOption instanceInOption)
        {
            // The new wall is built from the EBO with the original as template. Properties are
            // then transferred between its insulation layer and the original's air cavity, which
            // TryApplyToInstance required to exist.
            var instance = Helper.CreateInstanceFromEboAndTemplate(ebo, instanceInOption.Instance);
            var playWood = Helper.GetStructureInstance(instance, StructureItem.BuildingPartInsulation);
            var airCavity = Helper.GetStructureInstance(instanceInOption.Instance, StructureItem.BuildingPartAirCavity);

            Helper.TransferProperties(playWood, airCavity);
            return instance;
        }

        private EBOInfoCache GetInsulationWallEbo()
        {
            // Returns the first EBO, in group and list order, that has any DO with the exact
            // SysNaam "nageïsoleerde spouwmuur", or null.
            var ebos = Helper.GetEbosFromPartobject(BDOPB.NageïsoleerdeSpouwmuur);

            foreach (var eboGroup in ebos)
            {
                foreach (var ebo in eboGroup.EBOs)
                {
                    if (ebo.GeefDOs().Any(x => x.SysNaam == "nageïsoleerde spouwmuur"))
                    {
                       return ebo;
                    }
                }
            }

            return null;
        }

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            if (SolutionInstance == null) return new DhOptionCost();

            //areas
            var area = 0.0;
            // Net wall area is summed over every group instance; for example, walls of 12.5 and
            // 7.5 m2 give 20.
            foreach (var instanceInOption in InstanceGroup.Instances)
            {
                var inst = instanceInOption.Instance;
                var areaWall = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(inst);

                area += areaWall;
            }

            var result = new DhOptionCost();
            {
                // activity 
                var activityCost = new DhOptionActivity("Spouw vullen met korrels");

                var aktGuid = AKT.InsulatingTheCavityComplete;

                // Material price, unit and cost name come from the insulation layer inside the
                // solution, not from the whole wall.
                var newInsulationInstance = Helper.GetStructureInstance(SolutionInstance.Instance,
                    StructureItem.BuildingPartInsulation);

                // Labour uses the cavity-insulation activity with no sub-activity guid.
                Helper.AddActivityLabour(aktGuid, activityCost, area, Guid.Empty);
                activityCost.AddActivity(EfficacyType.Material, Helper.GetSellingPrice(newInsulationInstance), Helper.GetUnit(newInsulationInstance), (decimal)area, TaxType.High);
                  
                var activityObject = Helper.AddActivityObject(aktGuid, Guid.Empty);
                activityCost.Explanation = activityObject.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true);

                result.Name = newInsulationInstance.Naam;
                result.Activities.Add(activityCost);
            }
            return result;
        }

        public override void Execute(DhInstanceInOption Instance)
        {
            if (SolutionInstance == null) throw new DhException("Er is geen fatsoenlijke oplossing aangegeven");
            if (InstanceTree.GetParent(Instance.Instance) == null)
                throw new DhException("Geen ouderinstantie aanwezig");

            // The EBO is looked up again, so Execute builds from the EBO rather than from
            // SolutionInstance and throws if it can no longer be found.
            var cachedEbo = GetInsulationWallEbo();
            if (cachedEbo == null)
                throw new DhException("Kan EBO niet meer terugvinden");

            // Each instance is rebuilt with itself as template, so its own air cavity is used
            // rather than that of the group's first instance.
            var instance = CreateInsulationWallObject(cachedEbo, Instance);

            Helper.ReplaceObject(instance, Instance.Instance);
            // The original is removed only after the new wall has replaced it.
            Helper.RemoveObject(Instance.Instance);
        }
    }
}

/*
 * Runs one option definition over an instance tree. It registers only
 * DhOptionReplaceBoilerWithCombiBoiler and builds option groups from the instance. For each group
 * that has candidates, it picks the first candidate, calculates its costs and executes the group.
 */
using System.Collections.Generic;
using DorviNo;
using DhObject;
using DhOptionsLibrary;

namespace DhOptionsLibrary.Helpers
{
    public class WizardTestRun
    {
        public void Run(DhInstantie instantie)
        {
            var or = new DhOptionsRegister();
            or.AllOptionDefinitions.Clear();
            or.AllOptionDefinitions.Add(new DhOptionsLibrary.Installations.DhOptionReplaceBoilerWithCombiBoiler());
            var os = new DhOptionsSystem();

            var costs = new List<DhOptionCost>();
            os.AddInstanceTree(or, instantie, CYMELIA.Zoektocht.Model, CYMELIA.Zoektocht.ProjectMagazijn, SolutionTypes.NewStatus);

            foreach (var optionGroup in os.OptionGroups)
            {
                var solutions = optionGroup.OptionDefinition.GetSolutionCandidates(optionGroup, SolutionTypes.NewStatus);
                // Groups without candidates are skipped and left unchanged.
                if( solutions.Count > 0)
                {
                    optionGroup.OptionDefinition.SolutionInstance = solutions[0];
                    var c = optionGroup.OptionDefinition.CalculateCosts(optionGroup);
                    costs.Add(c);
                    optionGroup.Execute();
                }
            }
        }
    }
}

/*
 * Builds the fixed set of option definitions that DhOptionsSystem.AddInstanceTree copies once per
 * call and then tests against every instance of a tree.
 */
using DhOptionsLibrary.Facade;
using DhOptionsLibrary.Floor;
using DhOptionsLibrary.Installations;
using DhOptionsLibrary.Roof;
using System.Collections.Generic;

namespace DhOptionsLibrary
{
    public class DhOptionsRegister
    {
        // Holds a register with all option definitions
        // this register will be asked for the actual options to propose
        //
        private List<DhOptionDefinition> mOptionDefinitions;

        /// <summary>
        /// Fifteen definitions are registered in facade, floor/roof and installations order. This
        /// is the order in which AddInstanceTree offers each instance to the definitions, so it
        /// decides which definition opens a group first.
        /// </summary>
        public DhOptionsRegister()
        {
            mOptionDefinitions = new List<DhOptionDefinition>();
            
            // facade
            mOptionDefinitions.Add(new DhOptionInsulationGroundFloorBottom());
            mOptionDefinitions.Add(new DhOptionInsulationWall());
            mOptionDefinitions.Add(new DhOptionInsulationFacadeExterior());
            mOptionDefinitions.Add(new DhOptionInsulationFacadeInterior());
            mOptionDefinitions.Add(new DhOptionReplaceGlassInWindow());
            mOptionDefinitions.Add(new DhOptionReplacePanelInWindow());

            // floor/roof
            mOptionDefinitions.Add(new DhOptionInsulationPitchedRoofInside());
            mOptionDefinitions.Add(new DhOptionInsulationPitchedRoofExterior());
            mOptionDefinitions.Add(new DhOptionInsulationFlatRoofInterior());
            mOptionDefinitions.Add(new DhOptionInsulationFlatRoofExterior());

            // installations
            mOptionDefinitions.Add(new DhOptionReplaceBoilerWithCombiBoiler());
            mOptionDefinitions.Add(new DhOptionReplaceBoilerWithHeatPump());
            mOptionDefinitions.Add(new DhOptionReplaceHeatReleaseSystem());
            mOptionDefinitions.Add(new DhOptionSolarPanels());
            mOptionDefinitions.Add(new DhOptionElectricStove());
        }

        /// <summary>
        /// Returns the live list, so a caller that adds or removes entries changes what every later
        /// AddInstanceTree call copies.
        /// </summary>
        public List<DhOptionDefinition> AllOptionDefinitions { get { return mOptionDefinitions;  } }

    }
}

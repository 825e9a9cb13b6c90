/*
 * Offers the replacement of a building's heat-release part with a radiator or floor-release part
 * from the search data. TryApplyToInstance accepts only installation parts that contain
 * Klimaatsysteem and whose current release part is not already floor release.
 * GetSolutionCandidates builds one candidate per available EBO and tags each with one of two
 * groups. CalculateCosts prices the chosen candidate. Execute swaps the chosen part into the model
 * and writes a temperature class on the release structure. Every step finds the release structure
 * the same way: BuildingPartRelease first, then BuildingPartHeatingRelease.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using DhOptionsLibrary.Helpers;
using GalreLin;

namespace DhOptionsLibrary.Installations
{
  public class DhOptionReplaceHeatReleaseSystem : DhOptionDefinition
  {
    /// <summary>
    /// Execute writes this temperature class onto the release structure when the chosen part is
    /// either a radiator or floor release, so both kinds get the same value.
    /// </summary>
    private string mtemperatureClassHeating = "45/40";
    /// <summary>
    /// The grouping holds the two groups below, and GetSolutionCandidates tags each candidate with
    /// one of them according to its part type.
    /// </summary>
    private readonly DhOptionSolutionGroupCollection mAfgifteCollection;
    private readonly DhOptionSolutionGroup mLTRadiatoren;
    private readonly DhOptionSolutionGroup mVloerverwarming;

    public DhOptionReplaceHeatReleaseSystem()
    {
      OptionCategory = DhOptionCategory.Heating_Release;
      PresentationFilename = "ReplaceHeatReleaseSystem";
      Name = "Vervangen afgiftesysteem";
      Code = 792;
      SelectionMode = SelectionMode.SelectionNone;
      // The collection is created first because both groups are added to it.
      mAfgifteCollection = AddGrouping("HeatReleaseSystem", null);
      mLTRadiatoren = mAfgifteCollection.AddGroup("LTRadiators", null);
      mVloerverwarming = mAfgifteCollection.AddGroup("UnderfloorHeat", null);
    }

    protected DhOptionReplaceHeatReleaseSystem(DhOptionReplaceHeatReleaseSystem Another)
      : base(Another)
    {
      // The copy builds its own grouping objects from the source's, so changes to one definition
      // do not show up in the other.
      mAfgifteCollection = new DhOptionSolutionGroupCollection(Another.mAfgifteCollection);
      mLTRadiatoren = new DhOptionSolutionGroup(Another.mLTRadiatoren);
      mVloerverwarming = new DhOptionSolutionGroup(Another.mVloerverwarming);
    }

    public override DhOptionDefinition Copy()
    {
      return new DhOptionReplaceHeatReleaseSystem(this);
    }

    public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
    {
      if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
      {
        return null;
      }
      // Each check below returns null to reject the instance, and only an instance that passes all
      // of them gets a new DhInstanceInOption.
      if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.ptInstallatieDeel)
      {
        return null;
      }
      if (!((DhBouwObject)InstanceInOption.Instance).GeefDeelObjectIds().Contains(BDSO.Klimaatsysteem))
      {
        return null;
      }
      // The release structure falls back to BuildingPartHeatingRelease when there is no
      // BuildingPartRelease.
      DhInstantie structureInstance = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartRelease);
      if (structureInstance == null)
      {
        structureInstance = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartHeatingRelease);
        if (structureInstance == null)
        {
          return null;
        }
      }
      DhInstantie structureInstance2 = Helper.GetStructureInstance(structureInstance, StructureItem.PartHeatRelease);
      if (structureInstance2 == null)
      {
        return null;
      }
      // Only the first part type is read, so at least one is assumed. A release part that is
      // already floor release is not offered again.
      if (((DhBouwObject)structureInstance2).GeefDeelObjecten(DhDbKlasseEnum.ptInstallatieDeelsoort)[0].ObjectId == ODSO.VloerAfgifte)
      {
        return null;
      }
      var dhInstanceInOption = new DhInstanceInOption(InstanceInOption);
      return dhInstanceInOption;
    }

    public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
    {
      // Instances combine only into groups of this same option code.
      if (InstanceGroup.OptionDefinition.Code != Code)
      {
        return false;
      }
      return true;
    }

    public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
    {
      var dhOptionSolutionList = new List<DhOptionSolution>();
      // Only the group's first instance is used to find the release structure, so every instance
      // in the group gets the candidates found for that one.
      DhInstantie instance = InstanceGroup.Instances.First().Instance;
      DhInstantie structureInstance = Helper.GetStructureInstance(instance, StructureItem.BuildingPartRelease);
      if (structureInstance == null)
      {
        structureInstance = Helper.GetStructureInstance(InstanceGroup.Instances.First().Instance, StructureItem.BuildingPartHeatingRelease);
      }
      foreach (EBOVerzInfoCache allAvailableEbOs in Helper.GetEbosFromItem(structureInstance, StructureItem.PartHeatRelease))
      {
        // Single throws unless exactly one group-characteristic entry exists. Only sets whose
        // entry has an empty SysNaam go on.
        CYMELIA.DOInfo nonKenmerkDoInfo = allAvailableEbOs.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk);
        if (nonKenmerkDoInfo.SysNaam.Length <= 0)
        {
          CYMELIA.DOInfo doInfo = allAvailableEbOs.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ptInstallatieDeelsoort);
          // The double negation means the type is Radiator or VloerAfgifte, and any other type of
          // set is skipped.
          if (!(doInfo.ID != ODSO.Radiator) || !(doInfo.ID != ODSO.VloerAfgifte))
          {
            foreach (EBOInfoCache ebOinfoCache in allAvailableEbOs.EBOs)
            {
              // Each EBO becomes its own candidate. One whose part type is neither Radiator nor
              // VloerAfgifte is still added, but without a grouping.
              DhInstantie instanceFromEbo = Helper.CreateInstanceFromEbo(ebOinfoCache);
              var dhOptionSolution = new DhOptionSolution(instanceFromEbo);
              DhDbObjectenLijst dbObjectenLijst = ((DhBouwObject)instanceFromEbo).GeefDeelObjecten(DhDbKlasseEnum.ptInstallatieDeelsoort);
              if (dbObjectenLijst[0].ObjectId == ODSO.Radiator)
              {
                dhOptionSolution.AddGrouping(mLTRadiatoren);
              }
              else if (dbObjectenLijst[0].ObjectId == ODSO.VloerAfgifte)
              {
                dhOptionSolution.AddGrouping(mVloerverwarming);
              }
              dhOptionSolutionList.Add(dhOptionSolution);
            }
          }
        }
      }
      return dhOptionSolutionList;
    }

    public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
    {
      if (SolutionInstance == null)
      {
        // Without a chosen solution, an empty cost is returned and nothing is priced.
        return new DhOptionCost();
      }
      var profitAndLossOptionCost = new DhOptionCost();
      var dhOptionActivity = new DhOptionActivity("Afgiftesysteem vervangen");
      Guid jobActivity = AKT.DiverseAktiviteitenBijElkaar;
      // Despite its name, this holds the activity id handed to the labour helpers. It stays the
      // empty Guid when the part type matches neither branch.
      var floorArea = new Guid();
      var wallArea = 0.0;
      DhDbObjectenLijst dbObjectenLijst = ((DhBouwObject)SolutionInstance.Instance).GeefDeelObjecten(DhDbKlasseEnum.ptInstallatieDeelsoort);
      if (dbObjectenLijst[0].ObjectId == ODSO.Radiator)
      {
        floorArea = AKTSO.LTConvectorenPlaatsen;
      }
      else if (dbObjectenLijst[0].ObjectId == ODSO.VloerAfgifte)
      {
        floorArea = AKTSO.VloerverwarmingAanleggenCompleet;
        // For floor release, the wall area minus openings is summed for each layout whose first
        // filling's first building part is BeganeGrondvloer. For example, two such layouts of 20
        // and 15 m² give 35.
        foreach (ITypedInstance<ILayoutConstruction> typedInstance in new TypedInstance<IBuilding>(InstanceTree.GetTopBuilding(InstanceGroup.Instances.First().Instance)).Layouts())
        {
          if (((DhBouwObject)typedInstance.Fillings()[0].Instance).GeefDeelObjecten(DhDbKlasseEnum.ptBouwDeel)[0].ObjectId == BDSO.BeganeGrondvloer)
          {
            double instanceFloorArea = typedInstance.Instance.GetWallAreaMinusOpeningsInSquareMeters();
            wallArea += instanceFloorArea;
          }
        }
      }
      // A non-zero sum prices labour by that quantity. Radiators never add area, so they always
      // use the overload without a quantity.
      if (wallArea != 0.0)
      {
        Helper.AddActivityLabour(jobActivity, dhOptionActivity, wallArea, floorArea);
      }
      else
      {
        Helper.AddActivityLabour(jobActivity, dhOptionActivity, floorArea);
      }
      // The activity's explanation comes from the job description of the activity object for the
      // same ids.
      DhInstantie dhInstantie = Helper.AddActivityObject(jobActivity, floorArea);
      dhOptionActivity.Explanation = dhInstantie.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true, true);
      profitAndLossOptionCost.Name = SolutionInstance.Instance.Naam;
      profitAndLossOptionCost.Activities.Add(dhOptionActivity);
      return profitAndLossOptionCost;
    }

    public override void Execute(DhInstanceInOption Instance)
    {
      if (SolutionInstance == null)
      {
        throw new DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");
      }
      if (Instance.Instance.GetParent() == null)
      {
        throw new DhException("Wat een pech, ouder is weg");
      }
      // The solution tree is copied into this model and put in place of the current release part
      // before that part's tree is deleted. Deleting first would leave nothing for ReplaceObject
      // to replace.
      var dhInstantiesModel = Instance.Instance.Model.InstantiesModel as DhInstantiesModel;
      DhInstantie newInstance = dhInstantiesModel.KopieerInstantieBoom(SolutionInstance.Instance);
      DhInstantie structureInstance = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartRelease);
      if (structureInstance == null)
      {
        structureInstance = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartHeatingRelease);
      }
      DhInstantie structureInstance2 = Helper.GetStructureInstance(structureInstance, StructureItem.PartHeatRelease);
      Helper.ReplaceObject(newInstance, structureInstance2);
      dhInstantiesModel.VerwijderInstantieBoom(structureInstance2.ObjectId, true);
      DhDbObjectenLijst dbObjectenLijst = ((DhBouwObject)SolutionInstance.Instance).GeefDeelObjecten(DhDbKlasseEnum.ptInstallatieDeelsoort);
      string text = "";
      if (dbObjectenLijst[0].ObjectId == ODSO.Radiator)
      {
        text = mtemperatureClassHeating;
      }
      else if (dbObjectenLijst[0].ObjectId == ODSO.VloerAfgifte)
      {
        text = mtemperatureClassHeating;
      }
      // The text stays empty, and no property is set, when the chosen part is neither type.
      if (text != "")
      {
        // The release structure is looked up again after the swap, with the same fallback, and a
        // missing structure throws here.
        DhInstantie dhInstantie = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartRelease);
        if (dhInstantie == null)
        {
          dhInstantie = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartHeatingRelease);
        }
        if (dhInstantie == null)
        {
          throw new DhException("Kan geen afgiftesysteem vinden");
        }
        dhInstantie.ZetEigenschap(Property.PartTemtemperatureClassHeating, text);
      }
    }
  }
}

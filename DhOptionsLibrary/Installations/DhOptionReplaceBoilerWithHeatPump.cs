/*
 * Swaps a building's preferred heater, when it is a CV boiler or combi boiler, for a heat pump,
 * and groups combi heat pumps by outside-air or ground source. The applicability checks match the
 * combi-boiler option. Candidates come from the heat-pump catalogue entries of the first
 * instance's preferred heater. CalculateCosts prices the chosen SolutionInstance and records the
 * heat-pump type as a cost attribute. Execute replaces the heater and then sets the heating
 * temperature class of the release system; it throws, and CalculateCosts returns an empty cost,
 * when no solution is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel.Grid;
using DhObject;
using DhOptionsLibrary.Helpers;
using GalreLin;

namespace DhOptionsLibrary.Installations
{
  public class DhOptionReplaceBoilerWithHeatPump : DhOptionDefinition
  {
    /// <summary>
    /// One grouping with two groups, outside air and ground; only combi heat pumps with a matching
    /// build-up are tagged.
    /// </summary>
    private readonly DhOptionSolutionGroupCollection mWarmtepompCollection;
    private readonly DhOptionSolutionGroup mBuitenluchtWP;
    private readonly DhOptionSolutionGroup mBodemWP;

    /// <summary>
    /// Per instance de optie
    /// De keuzes , buitenlucht of bodemwarmtepomp
    /// Per instance de mogelijke oplossingen
    /// </summary>
    public DhOptionReplaceBoilerWithHeatPump()
    {
      OptionCategory = DhOptionCategory.Heating;
      PresentationFilename = "ReplaceHeatPump";
      Name = "Vervangen ketel door warmtepomp";
      Code = 76;
      SelectionMode = SelectionMode.SelectionNone;
      mWarmtepompCollection = AddGrouping("HeatPump");
      mBuitenluchtWP = mWarmtepompCollection.AddGroup("AirHeatPump");
      mBodemWP = mWarmtepompCollection.AddGroup("BottomHeatPump");
    }

    /// <summary>
    /// Copy constructor used by Copy: the grouping and both groups are rebuilt from the source's
    /// objects.
    /// </summary>
    protected DhOptionReplaceBoilerWithHeatPump(DhOptionReplaceBoilerWithHeatPump Another)
      : base(Another)
    {
      mWarmtepompCollection = new DhOptionSolutionGroupCollection(Another.mWarmtepompCollection);
      mBuitenluchtWP = new DhOptionSolutionGroup(Another.mBuitenluchtWP);
      mBodemWP = new DhOptionSolutionGroup(Another.mBodemWP);
    }

    public override DhOptionDefinition Copy()
    {
      return new DhOptionReplaceBoilerWithHeatPump(this);
    }

    /// <summary>
    /// Pas de definitie toe op een instance
    /// Alleen een installatie met klimaatsysteem waarvan de voorkeursverwarming een cv-ketel of combiketel is
    /// </summary>
    public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
    {
      // Same checks as the combi-boiler option: the base test, class BD with a climate system, and
      // a preferred heater holding a CV boiler or combi boiler.
      if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
        return null;

      if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.BD)
        return null;

      if (!InstanceInOption.Instance.GeefDeelObjectIds().Contains(BDSO.Klimaatsysteem))
        return null;

      DhInstantie lCW = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartHeaterPreferential);
      if (lCW == null)
        return null;

      if (
        !lCW.GeefDeelObjectIds().Contains(ODSO.CvKetel) &&
        !lCW.GeefDeelObjectIds().Contains(ODSO.CvCombiketel)
        )
        return null;

      return new DhInstanceInOption(InstanceInOption);
    }

    public override bool CanCombineWith(DhInstanceInOption Instance,
      DhInstanceInOptionGroup InstanceGroup)
    {
      // Only groups whose option has the same Code (76) combine.
      if (InstanceGroup.OptionDefinition.Code != Code)
        return false;

      return true;
    }

    /// <summary>
    /// Bepaal de mogelijke oplossingen voor deze instances
    /// </summary>
    public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
    {
      List<DhOptionSolution> lCandidates = new List<DhOptionSolution>();

      // Only the first instance's preferred heater supplies catalogue entries; First throws on an
      // empty group.
      foreach (EBOVerzInfoCache lEboAndPartHRLst in Helper.GetEbosFromItem(
        InstanceGroup.Instances.First().Instance, StructureItem.BuildingPartHeaterPreferential))
      {
        if (lEboAndPartHRLst.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk).SysNaam.Length > 0)
          continue;

        CYMELIA.DOInfo lInfo = lEboAndPartHRLst.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ODSO);
        // No NewStatus build-up or price filter is applied here; any heat pump or combi heat pump
        // collection passes.
        if (lInfo.ID != ODSO.Warmtepomp &&
           lInfo.ID != ODSO.Combiwarmtepomp)
          continue;

        foreach (EBOInfoCache lEben in lEboAndPartHRLst.EBOs)
        {
          // Entries whose characteristic system name contains "met koeling" are left out.
          if (lEben.KenmerkDO.SysNaam.Contains("met koeling"))
            continue;

          DhInstantie lNewPart = Helper.CreateInstanceFromEbo(lEben);
          DhOptionSolution lSolution = new DhOptionSolution(lNewPart);
          DhDbObjectenLijst lOpbouwPrt = lNewPart.GeefDeelObjecten(DhDbKlasseEnum.ODOPB);

          DhDbObjectenLijst lToepPrt = lNewPart.GeefDeelObjecten(DhDbKlasseEnum.ODSO);

          // Only a combi heat pump gets a group: the air-water build-up goes to mBuitenluchtWP and
          // its heat source is set to "buitenlucht", while ground-water goes to mBodemWP. A plain
          // heat pump or other build-up is still added, but without a group.
          if (lToepPrt[0].ObjectId == ODSO.Combiwarmtepomp)
          {
            if (lOpbouwPrt[0].ObjectId == ODOPB.Lucht_water)
            {
              lNewPart.ZetEigenschap(Property.PartHeatSource,"buitenlucht");
              lSolution.AddGrouping(mBuitenluchtWP);
            }
           else if (lOpbouwPrt[0].ObjectId == ODOPB.Bodem_water)
             lSolution.AddGrouping(mBodemWP);
          }
         
          lCandidates.Add(lSolution); 
        }
      }

      return lCandidates;
    }

    public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
    {
      if (SolutionInstance == null)
        return new DhOptionCost();

      DhOptionCost lCost = new DhOptionCost();
      DhOptionActivity lAktVervangKetel = new DhOptionActivity("Ketel vervangen");
      Guid lId_mAktVervangCv = AKT.DiverseAktiviteitenBijElkaar;
      // Set only for air-water or ground-water build-ups; otherwise labour is skipped below and
      // the attribute stays an empty string.
      var lId_mAktVervangCvKetel = new Guid();
      DhDbObjectenLijst lOpbouwPrt = SolutionInstance.Instance.GeefDeelObjecten(DhDbKlasseEnum.ODOPB);
      String lCombiHeatPump = "";

      if (lOpbouwPrt[0].ObjectId == ODOPB.Lucht_water)
      {
        lId_mAktVervangCvKetel = AKTSO.CombiwarmtepompLuchtWaterCompleet;
        lCombiHeatPump = "Buitenlucht";
      }
      else if (lOpbouwPrt[0].ObjectId == ODOPB.Bodem_water)
      {
        lId_mAktVervangCvKetel = AKTSO.CombiwarmtepompBodemCompleet;
        lCombiHeatPump = "Bodem";
      }

      // Material line: the selling price for a quantity of 1.0 in the solution's unit at the high
      // tax rate, added whether or not labour is found.
      lAktVervangKetel.AddActivity(
        EfficacyType.Material, Helper.GetSellingPrice(SolutionInstance.Instance),
        Helper.GetUnit(SolutionInstance.Instance), 1.0M, TaxType.High);

      if (lId_mAktVervangCv != Guid.Empty && lId_mAktVervangCvKetel != Guid.Empty)
      {
        Helper.AddActivityLabour(lId_mAktVervangCv, lAktVervangKetel, lId_mAktVervangCvKetel);
        DhInstantie lTacAktV = Helper.AddActivityObject(lId_mAktVervangCv, lId_mAktVervangCvKetel);

        lAktVervangKetel.Explanation = lTacAktV.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);
      }

      lCost.Name = SolutionInstance.Instance.Naam;

      // Records "Buitenlucht", "Bodem" or an empty string, depending on the first build-up part.
      lCost.AddAttribute("WarmtepompType" , lCombiHeatPump);
      lCost.Activities.Add(lAktVervangKetel);
      return lCost;
    }

    public override void Execute(DhInstanceInOption Instance)
    {
      if (SolutionInstance == null)
        throw new DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");

      // The parent check runs before any change to the model, so a missing parent leaves the
      // building untouched.
      if (InstanceTree.GetParent(Instance.Instance) == null)
        throw new DhException("Wat een pech, ouder is weg");

      var lModel = Instance.Instance.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel;
      // The copied solution tree replaces the old heater before the old tree is removed by its
      // ObjectId.
      var lCopyTreeNewRad = lModel.KopieerInstantieBoom(SolutionInstance.Instance);
      DhInstantie lOldPart = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartHeaterPreferential);
      Helper.ReplaceObject(lCopyTreeNewRad, lOldPart);
      lModel.VerwijderInstantieBoom(lOldPart.ObjectId);
      
      // After the heater swap, the release system gets the temperature class "45/40"; it is looked
      // up first as BuildingPartRelease and then as BuildingPartHeatingRelease.
      var lTemperatuur = "45/40";

      DhInstantie lOldPartRelease = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartRelease);
      if (lOldPartRelease == null)
        lOldPartRelease = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartHeatingRelease);
      
      // When this throws, the heater has already been replaced in the model.
      if (lOldPartRelease == null)
        throw new DhException("Kan geen afgiftesysteem vinden");
      
      lOldPartRelease.ZetEigenschap(Property.PartTemtemperatureClassHeating,lTemperatuur);
    }
  }
}

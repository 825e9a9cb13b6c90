/*
 * Swaps a building's preferred heater, when it is a CV boiler or combi boiler, for a combi boiler
 * chosen from the catalogue. TryApplyToInstance decides which building instances qualify.
 * GetSolutionCandidates builds one candidate per usable catalogue entry and tags it with a
 * boiler-type group and a comfort-class group from the two groupings the constructor registers.
 * CalculateCosts prices the chosen SolutionInstance and Execute puts a copy of it into the model.
 * Both of those read SolutionInstance, so a solution must be chosen first: CalculateCosts returns
 * an empty cost and Execute throws when it is null.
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
  public class DhOptionReplaceBoilerWithCombiBoiler : DhOptionDefinition
  {
    /// <summary>
    /// Groups that candidate solutions are tagged with; the constructor creates the boiler-type
    /// groups in mKetelTypeCollection and the comfort-class groups in mCWKlasseCollection.
    /// </summary>
    private readonly DhOptionSolutionGroupCollection mCWKlasseCollection;
    private readonly DhOptionSolutionGroupCollection mKetelTypeCollection;
    private readonly DhOptionSolutionGroup mCRKetel;
    private readonly DhOptionSolutionGroup mVRKetel;
    private readonly DhOptionSolutionGroup mHR100Ketel;
    private readonly DhOptionSolutionGroup mHR104Ketel;
    private readonly DhOptionSolutionGroup mHR107Ketel;
    private readonly DhOptionSolutionGroup mCWGeen;
    private readonly DhOptionSolutionGroup mCW1;
    private readonly DhOptionSolutionGroup mCW2;
    private readonly DhOptionSolutionGroup mCW3;
    private readonly DhOptionSolutionGroup mCW4;
    private readonly DhOptionSolutionGroup mCW5;
    private readonly DhOptionSolutionGroup mCW6;

    /// <summary>
    /// Per instance de optie
    /// De keuzes: het soort ketel en de comfortklasse
    /// Per instance de mogelijke oplossingen
    /// Per oplossing een oplossingtype
    /// </summary>
    public DhOptionReplaceBoilerWithCombiBoiler()
    {
      // The boiler-type grouping is registered before the comfort-class grouping and each is
      // filled with its groups; the fields keep the group references so GetSolutionCandidates can
      // tag solutions without looking groups up by name.
      OptionCategory = DhOptionCategory.Heating;
      PresentationFilename = "ReplaceBoilerWithCombiBoiler";
      Name = "Vervangen ketel door combiketel";
      Code = 75;
      SelectionMode = SelectionMode.SelectionNone;
      mKetelTypeCollection = AddGrouping("BoilerType");
      mCWKlasseCollection = AddGrouping("ComfortClass");
      mCRKetel = mKetelTypeCollection.AddGroup("CRBoiler");
      mVRKetel = mKetelTypeCollection.AddGroup("VRBoiler");
      mHR100Ketel = mKetelTypeCollection.AddGroup("HR100Boiler");
      mHR104Ketel = mKetelTypeCollection.AddGroup("HR104Boiler");
      mHR107Ketel = mKetelTypeCollection.AddGroup("HR107Boiler");
      mCWGeen = mCWKlasseCollection.AddGroup("CWGeen");
      mCW1 = mCWKlasseCollection.AddGroup("CW1");
      mCW2 = mCWKlasseCollection.AddGroup("CW2");
      mCW3 = mCWKlasseCollection.AddGroup("CW3");
      mCW4 = mCWKlasseCollection.AddGroup("CW4");
      mCW5 = mCWKlasseCollection.AddGroup("CW5");
      mCW6 = mCWKlasseCollection.AddGroup("CW6");
    }

    /// <summary>
    /// Copy constructor used by Copy: every collection and group field gets a new object built from
    /// the source's one instead of reusing the source's reference.
    /// </summary>
    protected DhOptionReplaceBoilerWithCombiBoiler(DhOptionReplaceBoilerWithCombiBoiler Another)
      : base(Another)
    {
      mCWKlasseCollection = new DhOptionSolutionGroupCollection(Another.mCWKlasseCollection);
      mKetelTypeCollection = new DhOptionSolutionGroupCollection(Another.mKetelTypeCollection);
      mCRKetel = new DhOptionSolutionGroup(Another.mCRKetel);
      mVRKetel = new DhOptionSolutionGroup(Another.mVRKetel);
      mHR100Ketel = new DhOptionSolutionGroup(Another.mHR100Ketel);
      mHR104Ketel = new DhOptionSolutionGroup(Another.mHR104Ketel);
      mHR107Ketel = new DhOptionSolutionGroup(Another.mHR107Ketel);
      mCWGeen = new DhOptionSolutionGroup(Another.mCWGeen);
      mCW1 = new DhOptionSolutionGroup(Another.mCW1);
      mCW2 = new DhOptionSolutionGroup(Another.mCW2);
      mCW3 = new DhOptionSolutionGroup(Another.mCW3);
      mCW4 = new DhOptionSolutionGroup(Another.mCW4);
      mCW5 = new DhOptionSolutionGroup(Another.mCW5);
      mCW6 = new DhOptionSolutionGroup(Another.mCW6);
    }

    public override DhOptionDefinition Copy()
    {
      return new DhOptionReplaceBoilerWithCombiBoiler(this);
    }

    /// <summary>
    /// Pas de definitie toe op een instance
    /// Alleen een installatie met klimaatsysteem waarvan de voorkeursverwarming een cv-ketel of combiketel is
    /// </summary>
    public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
    {
      // Each check returns null to mean the option does not apply, and the base definition's own
      // test runs first.
      if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
        return null;

      // Only instances of class BD that contain the climate-system part go on to the heater check.
      if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.BD)
        return null;

      if (!InstanceInOption.Instance.GeefDeelObjectIds().Contains(BDSO.Klimaatsysteem))
        return null;

      // The preferred heater must exist and contain a CV boiler or CV combi boiler; a building
      // whose preferred heater holds neither returns null at the test below.
      DhInstantie lCW = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartHeaterPreferential);
      if (lCW == null)
        return null;

      if (
        !lCW.GeefDeelObjectIds().Contains(ODSO.CvKetel) &&
        !lCW.GeefDeelObjectIds().Contains(ODSO.CvCombiketel)
        )
        return null;

      // On success a new wrapper built from the input is returned, not the input itself.
      return new DhInstanceInOption(InstanceInOption);
    }

    public override bool CanCombineWith(DhInstanceInOption Instance,
      DhInstanceInOptionGroup InstanceGroup)
    {
      // Groups combine only when their option has the same Code (75 here); the instance argument
      // is not consulted.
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

      // Catalogue entries come from the preferred heater of the first instance only, so other
      // instances in the group do not influence the candidates; First throws if the group has no
      // instances.
      foreach (EBOVerzInfoCache lEboAndPartHRLst in Helper.GetEbosFromItem(
        InstanceGroup.Instances.First().Instance, StructureItem.BuildingPartHeaterPreferential))
      {
        // Single throws unless exactly one object matches; collections whose group characteristic
        // has a system name of nonzero length are skipped.
        if (lEboAndPartHRLst.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk).SysNaam.Length > 0)
          continue;

        CYMELIA.DOInfo lInfo = lEboAndPartHRLst.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ODSO);
        // Only collections whose ODSO object is a CV boiler or CV combi boiler yield candidates.
        if (lInfo.ID != ODSO.CvKetel &&
           lInfo.ID != ODSO.CvCombiketel)
          continue;

        CYMELIA.DOInfo lOpbouw = lEboAndPartHRLst.NonKenmerkDOs.Single(nk => nk.DOT.IsOpbouw);
        // For NewStatus only the HR_CW_HRwwKetel build-up is offered; for other solution types
        // every build-up passes this step.
        if (solutionTypes == SolutionTypes.NewStatus && lOpbouw.ID != ODOPB.HR_CW_HRwwKetel)
          continue;

        foreach (EBOInfoCache lEben in lEboAndPartHRLst.EBOs)
        {
          // Variable entries are skipped, matched either by the specific ODKM id or by "variabel"
          // in the characteristic's system name.
          if (lEben.KenmerkDO.ID == ODKM.HRCWHRwwKetelVariabel ||
             lEben.KenmerkDO.SysNaam.Contains("variabel"))
            continue;

          DhInstantie lNewPart = Helper.CreateInstanceFromEbo(lEben);
          // The selling price falls back to 0.0 when absent; an entry without a price gives 0M and
          // is dropped for NewStatus but kept for ExistingStatus.
          decimal lStartPrice = (decimal)lNewPart.GeefEigenschapWaarde<double>(
            Property.SellingPrice(lNewPart), 0.0, true);
          
          if (solutionTypes == SolutionTypes.NewStatus && lStartPrice == 0.0M)
            continue;

          DhOptionSolution lSolution = new DhOptionSolution(lNewPart);
          DhDbObjectenLijst lOpbouwPrt = lNewPart.GeefDeelObjecten(DhDbKlasseEnum.ODOPB);
          // Only ExistingStatus assigns a boiler-type group from the first build-up part here: CR
          // and VR variants map to their groups and HR variants are split by their HR label.
          switch (solutionTypes)
          {
            case SolutionTypes.ExistingStatus:
              if (lOpbouwPrt[0].ObjectId == ODOPB.CR_CWKetel || lOpbouwPrt[0].ObjectId == ODOPB.CRKetel)
                lSolution.AddGrouping(mCRKetel);
              else if (lOpbouwPrt[0].ObjectId == ODOPB.VR_CWKetel || lOpbouwPrt[0].ObjectId == ODOPB.VRKetel)
                lSolution.AddGrouping(mVRKetel);
              else if (lOpbouwPrt[0].ObjectId == ODOPB.HR_CW_Ketel || lOpbouwPrt[0].ObjectId == ODOPB.HRKetel)
              {
                // An HR label other than "100", "104" or "107" leaves the solution without a
                // boiler-type group from this switch.
                switch (lNewPart.GeefEigenschapWaarde<string>(Property.PartHRLabel))
                {
                  case "100":
                    lSolution.AddGrouping(mHR100Ketel);
                    break;
                  case "104":
                    lSolution.AddGrouping(mHR104Ketel);
                    break;
                  case "107":
                    lSolution.AddGrouping(mHR107Ketel);
                    break;
                }
              }
              break;
          }

          // The HR_CW_HRwwKetel build-up goes into the HR107 group for every solution type, which
          // is how NewStatus candidates get a boiler-type group.
          if (lOpbouwPrt[0].ObjectId == ODOPB.HR_CW_HRwwKetel)
            lSolution.AddGrouping(mHR107Ketel);

          // Comfort-class strings "CW1" to "CW6" map to their groups; any other value, including
          // null, goes to CWGeen.
          switch (lNewPart.GeefEigenschapWaarde<string>(Property.PartCWKlasse))
          {
            case "CW1":
              lSolution.AddGrouping(mCW1);
              break;
            case "CW2":
              lSolution.AddGrouping(mCW2);
              break;
            case "CW3":
              lSolution.AddGrouping(mCW3);
              break;
            case "CW4":
              lSolution.AddGrouping(mCW4);
              break;
            case "CW5":
              lSolution.AddGrouping(mCW5);
              break;
            case "CW6":
              lSolution.AddGrouping(mCW6);
              break;
            default:
              lSolution.AddGrouping(mCWGeen);
              break;
          }

          lCandidates.Add(lSolution);
        }
      }

      return lCandidates;
    }

    public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
    {
      // Without a chosen solution an empty cost is returned rather than throwing.
      if (SolutionInstance == null)
        return new DhOptionCost();

      DhOptionCost lCost = new DhOptionCost();
      DhOptionActivity lAktVervangKetel = new DhOptionActivity("Ketel vervangen");
      Guid lId_mAktVervangCv = AKT.VervangenCVketel;
      Guid lId_mAktVervangCvKetel = AKTSO.VervangenCVCombiketelCompleet;

      // Material line: the solution's selling price for a quantity of 1.0 in the solution's own
      // unit, at the high tax rate.
      lAktVervangKetel.AddActivity(
        EfficacyType.Material, Helper.GetSellingPrice(SolutionInstance.Instance),
        Helper.GetUnit(SolutionInstance.Instance), 1.0M, TaxType.High);

      // Labour and the explanation both come from the same activity pair: the CV boiler
      // replacement and the complete combi-boiler replacement.
      Helper.AddActivityLabour(lId_mAktVervangCv,lAktVervangKetel, lId_mAktVervangCvKetel);
      DhInstantie lTacAktV = Helper.AddActivityObject(lId_mAktVervangCv, lId_mAktVervangCvKetel);

      lAktVervangKetel.Explanation = lTacAktV.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);

      lCost.Name = SolutionInstance.Instance.Naam;
      lCost.Activities.Add(lAktVervangKetel);
      return lCost;
    }

    public override void Execute(DhInstanceInOption Instance)
    {
      if (SolutionInstance == null)
        throw new DhException("Er is geen fatsoenlijke oplossing aangegeven");

      // The model is cast with as, so lModel is null when the instances model is not a
      // DhInstantiesModel.
      var lModel = ((Instance.Instance.Model.InstantiesModel)
                    as DhGebouwModel.DhInstantiesModel);
      // A copy of the solution's tree is inserted, not the solution instance itself; the old
      // heater is replaced by that copy first, and only afterwards is its tree removed by
      // ObjectId.
      var lCopyTreeNewRad = lModel.KopieerInstantieBoom(SolutionInstance.Instance);

      DhInstantie lOldPart = Helper.GetStructureInstance(Instance.Instance, StructureItem.BuildingPartHeaterPreferential);
      Helper.ReplaceObject(lCopyTreeNewRad, lOldPart);
      lModel.VerwijderInstantieBoom(lOldPart.ObjectId);
    }
  }
}

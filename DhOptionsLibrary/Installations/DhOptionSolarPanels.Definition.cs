/*
 * Offers adding PV panels to a sloped or flat roof that has none yet and that has a with-panels
 * variant of the same composition. Candidates are panel counts that fit on the roof planes, each
 * held by a layout part. CalculateCosts prices the chosen count and creates a PV system, which it
 * stores on the group's first instance. Execute then lays the panels out on the roof plane and
 * connects them to that stored system, so costs must be calculated before Execute.
 * CalculateWattPeakPower sets the panel count on the system and sizes its inverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhDaken;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using GalreLin;

namespace DhOptionsLibrary.Installations
{
  public class DhOptionSolarPanels : DhOptionDefinition
  {
    private static bool m_CanCombine;
    /// <summary>
    /// This is the fallback watt peak per panel, used when the PV system reports no watt peak of
    /// its own.
    /// </summary>
    private double mWattPeakPerPanel = 270;

    public DhOptionSolarPanels()
    {
      OptionCategory = DhOptionCategory.Solar_Energy;
      Name = "Zonnepanelen toevoegen";
      PresentationFilename = "AddSolarPanels";
      Code = 49;
      SelectionMode = SelectionMode.SelectionOne;
    }

    protected DhOptionSolarPanels(DhOptionSolarPanels Another)
      : base(Another)
    {
    }

    public override DhOptionDefinition Copy()
    {
      return new DhOptionSolarPanels(this);
    }

    public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
    {
      if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
      {
        return null;
      }
      if (!DhInstanceQuery.IsRoofConstruction(InstanceInOption.Instance))
      {
        return null;
      }
      // A roof that already has a panel layout is not offered again.
      if (InstanceInOption.Instance.Typed<IRoofConstruction>().SolarPanelLayouts().Instances().Count != 0)
      {
        return null;
      }
      // The first filling typed as a building part is used. A location group is resolved to its
      // composition, and failing either step rejects the roof.
      DhInstantie dhInstantie1 = InstanceInOption.Instance.GetSubInstances(StructureItem.ConstructionFillings).Typed<IBuildingPart>().Instances().FirstOrDefault();
      if (dhInstantie1 == null)
      {
        return null;
      }
      if (dhInstantie1.Klasse == DhDbKlasseEnum.ptBouwdeelLocatieGroep)
      {
        dhInstantie1 = DhInstanceCreator.GetCompositionFromBuildingPartGroup(dhInstantie1);
        if (dhInstantie1 == null)
        {
          return null;
        }
      }
      // The without-panels characteristic, sloped or flat, is swapped for its with-panels
      // counterpart in a copy of the id list. This list then describes the variant the roof would
      // become.
      var dhBasisGuidLijst1 = new DhBasisGuidLijst(dhInstantie1.GeefDeelObjectIds());
      if (dhBasisGuidLijst1.Contains(BDGKM.HellendZonderPanelen))
      {
        dhBasisGuidLijst1.Remove(BDGKM.HellendZonderPanelen);
        dhBasisGuidLijst1.Add(BDGKM.HellendMetPanelen);
      }
      else if (dhBasisGuidLijst1.Contains(BDGKM.PlatZonderPanelen))
      {
        dhBasisGuidLijst1.Remove(BDGKM.PlatZonderPanelen);
        dhBasisGuidLijst1.Add(BDGKM.PlatMetPanelen);
      }
      // The variant is built from the adjusted ids, using the original part as template.
      DhInstantie instanceFromGuidsAndTemplate = Helper.CreateInstanceFromGuidsAndTemplate(dhInstantie1.BronVerwijzing, dhBasisGuidLijst1, dhInstantie1);
      DhInstantie dhInstantie2 = Helper.GetStructureInstance(instanceFromGuidsAndTemplate, StructureItem.Composition);
      DhInstantie structureInstance = Helper.GetStructureInstance(dhInstantie1, StructureItem.Composition);
      DhBasisGuidLijst dhBasisGuidLijst2;
      DhBasisGuidLijst dhBasisGuidLijst3;
      // Composition part ids are compared when a composition exists, and the instance's own ids
      // are used otherwise. The option applies only when variant and original match, meaning only
      // the panel characteristic differs.
      if (dhInstantie2 != null)
      {
        dhBasisGuidLijst2 = dhInstantie2.GeefDeelObjectIds();
      }
      else
      {
        dhBasisGuidLijst2 = instanceFromGuidsAndTemplate.GeefDeelObjectIds();
      }
      if (structureInstance != null)
      {
        dhBasisGuidLijst3 = structureInstance.GeefDeelObjectIds();
      }
      else
      {
        dhBasisGuidLijst3 = dhInstantie1.GeefDeelObjectIds();
      }
      if (dhBasisGuidLijst2 == null || dhBasisGuidLijst3 == null)
      {
        return null;
      }
      if (!dhBasisGuidLijst2.Equals(dhBasisGuidLijst3))
      {
        return null;
      }
      var dhInstanceInOptionSolarPanels = new DhInstanceInOptionSolarPanels(InstanceInOption);
      return dhInstanceInOptionSolarPanels;
    }

    public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
    {
      if (InstanceGroup.OptionDefinition.Code != Code)
      {
        return false;
      }
      return m_CanCombine;
    }

    public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
    {
      var dhOptionSolutionList1 = new List<DhOptionSolution>();
      var collection = new List<int>();
      foreach (DhInstanceInOption instance in InstanceGroup.Instances)
      {
        // Only instances that form a roof plane contribute counts, using the optimal distribution
        // of a default panel over the plane's usable surface.
        Stramien.Gevel.DhConstructieDeel constructieDeel = Stramien.Indeling.DhConstructieDeelCreator.MaakConstructieDeel(instance.Instance, true);
        if (constructieDeel is Stramien.Gevel.DhDakVlak)
        {
          DhGeometrie.DhGeOppervlak geoppervlakVoorZonnepanelen = (constructieDeel as Stramien.Gevel.DhDakVlak).GeefOppervlakVoorZonnepanelen();
          DhInstantie dhInstantie2 = InstanceDefaults.HardcodedDefaults.SolarPanel.CreateInstance(Helper.TargetModel, Helper.SearchModel);
          DhZonnepaneelVlakVerdelingResultaat zonnepaneelVlakVerdeling = DhZonnePanelen.OptimaleVerdelingVoorZonnepanelen(geoppervlakVoorZonnepanelen, dhInstantie2, true);
          DhZonnepaneelVlakVerdeling zonnepaneelVlakVerdeling1 = new DhZonnepaneelVlakVerdeling(zonnepaneelVlakVerdeling);
          // Counts run from 2 up to the maximum that fits. For example, 5 panels fitting gives
          // candidates 2, 3, 4 and 5, and fewer than 2 gives none.
          int num = 2;
          int aantalPanelen = zonnepaneelVlakVerdeling.AantalPanelen + 1;
          for (int index = num; index < aantalPanelen; ++index)
            collection.Add(index);
        }
      }
      // Distinct merges counts shared by several roofs. Each remaining count becomes one
      // layout-part candidate, with PartPanelLayoutMaxAantal set to it.
      foreach (int all in collection.Distinct().ToList())
      {
        DhInstantie dhInstantie = DhInstanceCreator.InstantiatePVSystemPanelLayoutPart(Helper.TargetModel, Helper.SearchModel, null);
        if (dhInstantie != null)
        {
          dhInstantie.ZetEigenschap(Property.PartPanelLayoutMaxAantal, all);
          dhOptionSolutionList1.Add(new DhOptionSolution(dhInstantie));
        }
      }
      return dhOptionSolutionList1;
    }

    public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
    {
      if (SolutionInstance == null)
      {
        return new DhOptionCost();
      }
      var dhInstanceInOptionSolarPanels = InstanceGroup.Instances.FirstOrDefault() as DhInstanceInOptionSolarPanels;
      // The panel count is the chosen candidate's PartPanelLayoutMaxAantal, which is 0 when it is
      // missing.
      int num = SolutionInstance.Instance.GeefEigenschapWaarde(Property.PartPanelLayoutMaxAantal, 0, true, true);
      DhZonnePanelen dhZonnePanelen = new DhZonnePanelen(SolutionInstance.Instance);
      DhInstantie paneel = dhZonnePanelen.Paneel;
      // A new PV system is created on each cost calculation and stored on the first instance.
      // Execute connects the panels to whatever was stored last.
      DhInstantie dhInstantie =  DhInstanceCreator.InstantiatePVSystem(SolutionInstance.Instance.Model.InstantiesModel as DhInstantiesModel, Helper.SearchModel, null);
      if (dhInstanceInOptionSolarPanels != null)
        dhInstanceInOptionSolarPanels.PVSystemInstance = dhInstantie;
      DhInstantie structureInstance = Helper.GetStructureInstance(dhInstantie, StructureItem.Inverter);
      // The inverter's max DC power is the watt peak rounded up to the next 100. For example, 12
      // panels with no system value give 270 × 12 = 3240, which rounds up to 3300.
      double num1 = Math.Ceiling(CalculateWattPeakPower(dhInstantie, num) / 100.0) * 100.0;
      structureInstance.ZetEigenschap(Property.PartMaxDCPrimaryPower, num1);
      var dhOptionCost = new DhOptionCost();
      var dhOptionActivity1 = new DhOptionActivity("Zonnepanelen plaatsen");
      var dhOptionActivity2 = new DhOptionActivity("Plaatsen omvormer");
      Guid aat = AKT.PlaatsenPVPaneel;
      Guid activity;
      // A case-sensitive name check on the under-construction picks the flat-roof or the
      // sloped-roof panel activity.
      if (dhZonnePanelen.OnderConstructie.Naam.Contains("plat"))
        activity = AKTSO.PlaatsenPVPaneelPlatDak;
      else
        activity = AKTSO.PlaatsenPVPaneelSchuinDak;
      Guid jobActivity = AKTSO.PlaatsenOmvormerEnBekabelingNaarMeterkast;
      // Panels are priced as material per piece times the count, and the inverter as one unit.
      // Each gets its own labour under the same job activity.
      dhOptionActivity1.AddActivity(EfficacyType.Material, Helper.GetSellingPrice(paneel), Helper.GetUnit(SolutionInstance.Instance), num, TaxType.High);
      Helper.AddActivityLabour(aat, dhOptionActivity1, (double) num, activity);
      dhOptionActivity2.AddActivity(EfficacyType.Material, Helper.GetSellingPrice(structureInstance), Helper.GetUnit(structureInstance), Decimal.One, TaxType.High);
      Helper.AddActivityLabour(aat, dhOptionActivity2, jobActivity);
      // The cost's "wp" attribute is this panel property read by a fixed id, times the panel's
      // watt peak per m². It is reported with the panel count.
      double eigenschapWaarde1 = dhZonnePanelen.Paneel.GeefEigenschapWaarde(new Guid("14541e00-4933-4bea-aeac-e3070af15868"), 0.0, true, true);
      double eigenschapWaarde2 = dhZonnePanelen.Paneel.GeefEigenschapWaarde(Property.PartWattPeakPerM2, 0.0, true, true);
      double num2 = eigenschapWaarde1 * eigenschapWaarde2;
      dhOptionCost.AddAttribute("wp", num2);
      dhOptionCost.AddAttribute("panels", (double) num);
      DhInstantie dhInstantie1 = Helper.AddActivityObject(aat, activity);
      DhInstantie dhInstantie2 = Helper.AddActivityObject(aat, jobActivity);
      dhOptionActivity1.Explanation = dhInstantie1.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true, true);
      dhOptionActivity2.Explanation = dhInstantie2.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true, true);
      dhOptionCost.Name = string.Format("Zonnepanelen plaatsen {0} stuks.", num);
      dhOptionCost.Activities.Add(dhOptionActivity1);
      dhOptionCost.Activities.Add(dhOptionActivity2);
      return dhOptionCost;
    }

    public override void Execute(DhInstanceInOption InstanceBron)
    {
      if (SolutionInstance == null)
        throw new LorsaLin.DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");
      // The cast relies on TryApplyToInstance having produced a DhInstanceInOptionSolarPanels.
      DhInstanceInOptionSolarPanels instanceBron = InstanceBron as DhInstanceInOptionSolarPanels;
      if (instanceBron.Instance.GetParent() == null)
        throw new LorsaLin.DhException("Wat een pech, ouder is weg");
      // Only a roof plane gets panels, and for anything else Execute does nothing.
      Stramien.Gevel.DhConstructieDeel constructieDeel = Stramien.Indeling.DhConstructieDeelCreator.MaakConstructieDeel(instanceBron.Instance, true);
      if (constructieDeel is Stramien.Gevel.DhDakVlak)
      {
        var dhDakVlak = constructieDeel as Stramien.Gevel.DhDakVlak;
        DhGeometrie.DhGeOppervlak geoppervlakVoorZonnepanelen = dhDakVlak.GeefOppervlakVoorZonnepanelen();
        DhInstantie solutionInstance = SolutionInstance.Instance;
        DhZonnePanelen dhZonnePanelen = new DhZonnePanelen(solutionInstance);
        var instantiesModel = instanceBron.Instance.Model.InstantiesModel as DhInstantiesModel;
        // The panel is copied into the building's model, and the copy is what gets placed.
        DhInstantie newPaneel = instantiesModel.KopieerInstantieBoom(dhZonnePanelen.Paneel);
        int eigenschapWaarde = solutionInstance.GeefEigenschapWaarde(Property.PartPanelLayoutMaxAantal, 0, true, true);
        DhZonnepaneelVlakVerdeling zonnepaneelVlakVerdeling = 
          new DhZonnepaneelVlakVerdeling(DhZonnePanelen.OptimaleVerdelingVoorZonnepanelen(geoppervlakVoorZonnepanelen, newPaneel, true)) {MaxPanelen = eigenschapWaarde};
        dhDakVlak.ZetOppervlakVoorZonnepanelen(newPaneel, zonnepaneelVlakVerdeling, geoppervlakVoorZonnepanelen, instantiesModel, Helper.SearchModel);
        // The placed panels are connected to the PV system that CalculateCosts stored, under the
        // roof plane's theme ancestor.
        Stramien.Gevel.DhDakVlak.ConnectPVSystemToPanels(dhDakVlak.Instantie, instanceBron.PVSystemInstance, dhDakVlak.Instantie.GetAncestor(DhDbKlasseEnum.ptThema), instantiesModel, Helper.SearchModel);
      }
    }

    private DhInstantie GetInverter(DhInstantiesModel buildingModel, DhModel searchModel)
    {
      DhInstantie dhInstantie = DhInstanceCreator.InstantiatePVSystem(buildingModel, searchModel, null);
      if (dhInstantie == null)
        return null;
      return dhInstantie.GetSubInstances(StructureItem.Inverter).FirstOrDefault();
    }

    /// <summary>
    /// This writes the panel count into the new PV system and returns its watt peak, falling back
    /// to the per-panel constant times the count.
    /// </summary>
    private double CalculateWattPeakPower(DhInstantie newPVSystem, int aantalPanelen)
    {
      DhInstantie structureInstance1 = Helper.GetStructureInstance(newPVSystem, StructureItem.Panels);
      DhInstantie structureInstance2 = Helper.GetStructureInstance(structureInstance1, StructureItem.PartPanel);
      if (structureInstance2 != null)
      {
        // A panel part carrying Berekend takes the count as PartNumberOfParts. Otherwise two
        // properties identified by fixed ids are set on the panels structure instead.
        if (structureInstance2.GeefDeelObjectIds().Contains(ODPAT.Berekend))
        {
          // The double form is tried first, and if the setter returns false, the value is set
          // again in the other numeric type.
          if (!structureInstance2.ZetEigenschap(Property.PartNumberOfParts, (double) aantalPanelen))
            structureInstance2.ZetEigenschap(Property.PartNumberOfParts, aantalPanelen);
        }
        else
        {
          if (!structureInstance1.ZetEigenschap(new Guid("f30b4aa6-9cfd-4dd7-b617-5a4ce95f3baf"), (double) aantalPanelen))
            structureInstance1.ZetEigenschap(new Guid("f30b4aa6-9cfd-4dd7-b617-5a4ce95f3baf"), aantalPanelen);
          if (!structureInstance1.ZetEigenschap(new Guid("d6bf576f-4ded-4449-99cd-d22ab0517e57"), 1))
            structureInstance1.ZetEigenschap(new Guid("d6bf576f-4ded-4449-99cd-d22ab0517e57"), 1.0);
        }
      }
      DhInstantie structureInstance3 = Helper.GetStructureInstance(newPVSystem, StructureItem.Inverter);
      // The system's own watt peak wins when it is non-zero. For example, with 0 reported and 10
      // panels, the result is 270 × 10 = 2700.
      double num2 = newPVSystem.GeefEigenschapWaarde(Property.BuildingPartWattPeakPower, 0.0, true, true);
      if (num2 == 0.0)
        num2 = mWattPeakPerPanel * aantalPanelen;
      return num2;
    }
  }
}

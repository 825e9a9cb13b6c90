/*
 * Defines the floor option for insulating the underside of a ground floor, either with foil
 * (Thermokussens) or with PUR foam. TryApplyToInstance accepts only ground floors that still carry
 * the uninsulated floor part and whose build-up parts are all free-spanning and uninsulated.
 * GetSolutionCandidates and Execute both build an insulated-floor instance through
 * CreateInsulationFloorInstance, which matches the current floor against the items of the
 * insulated free-spanning floor. CalculateCosts prices the chosen SolutionInstance over the summed
 * area of the group, and Execute writes that choice into the model by swapping the original floor
 * for the insulated one.
 */
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using DhOptionsLibrary.Helpers;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhOptionsLibrary.Floor
{
    public class DhOptionInsulationGroundFloorBottom : DhOptionDefinition
    {
        /// <summary>
        /// The grouping holds the two groups below, and GetSolutionCandidates tags each candidate
        /// with one of them.
        /// </summary>
        private readonly DhOptionSolutionGroupCollection mIsolatieCollection;
        private readonly DhOptionSolutionGroup mIsolatieFolie;
        private readonly DhOptionSolutionGroup mIsolatieschuim;

        public DhOptionInsulationGroundFloorBottom()
            : base()
        {

            OptionCategory = DhOptionCategory.Floor;
            Name = "Onderzijde begane grondvloer isoleren";
            PresentationFilename = "InsulateGroundFloorBottom";
            Code = 67;

            mIsolatieCollection = AddGrouping("Insulation", null);
            mIsolatieFolie = mIsolatieCollection.AddGroup("InsulationFoil", null);
            mIsolatieschuim = mIsolatieCollection.AddGroup("InsulationFoam", null);

        }

        /// <summary>
        /// Used by Copy; it builds new grouping and group objects from the ones in Another.
        /// </summary>
        protected DhOptionInsulationGroundFloorBottom(DhOptionInsulationGroundFloorBottom Another)
            : base(Another)
        {
            mIsolatieCollection = new DhOptionSolutionGroupCollection(Another.mIsolatieCollection);
            mIsolatieFolie = new DhOptionSolutionGroup(Another.mIsolatieFolie);
            mIsolatieschuim = new DhOptionSolutionGroup(Another.mIsolatieschuim);
        }


        public override DhOptionDefinition Copy()
        {
            return new DhOptionInsulationGroundFloorBottom(this);
        }

        /// <summary>
        /// Returns null as soon as one check fails, otherwise a new DhInstanceInOption built from
        /// the input.
        /// </summary>
        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            // controleren of we een geldige functie haad
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;
            // controleer specifieke condities

            // begane grondvloer?
            if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.BD)
                return null;
            //begane grondvloer mag niet al geïosleerd zijn
            if (!InstanceInOption.Instance.GeefDeelObjectIds().Contains(BDSO.BeganeGrondvloer))
                return null;
            //alle bodemplaten moeten vrijdragend en ongeïsoleerd zijn
            DhBasisObjectenLijst subInstances = InstanceInOption.Instance.GeefDeelObjecten(DhDbKlasseEnum.BDOPB);
            // Every build-up part must have both "vrijdragend" and "ongeïsoleerd" in its name. A floor
            // with no build-up parts passes this check.
            foreach (DhDeelObject onderdeel in subInstances)
            {
                // Contains is case-sensitive here, so "ongeïsoleerd vrijdragend" passes but
                // "Vrijdragend ongeïsoleerd" fails.
                if (!onderdeel.Naam.Contains("vrijdragend") || !onderdeel.Naam.Contains("ongeïsoleerd"))
                    return null;
            }
            return new DhInstanceInOption(InstanceInOption);
        }

        /// <summary>
        /// The decision rests on the group's option code alone, so only groups of this option (code
        /// 67) combine.
        /// </summary>
        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            if (InstanceGroup.OptionDefinition.Code != Code) return false;
            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> candidates = new List<DhOptionSolution>();
            // Only the group's first instance serves as the template, so an empty Instances
            // collection makes First throw.
            DhInstantie tempFloorInstance = CreateInsulationFloorInstance(InstanceGroup.Instances.First());
            if (tempFloorInstance == null)
                return candidates;
            // The items are read before the temporary floor is removed, because the lookup needs
            // that instance in place.
            List<EBOVerzInfoCache> ebosInfoCache = Helper.GetEbosFromItem(tempFloorInstance, StructureItem.BuildingPartInsulation);
            Helper.RemoveObject(tempFloorInstance);
            // alle Ebo's afgaan, hier kan per EBO nog een selectie uitgevoerd worden
            foreach (EBOVerzInfoCache ebo in ebosInfoCache)
            {
                // Single throws unless exactly one matching part exists, so every item needs
                // exactly one build-up part and exactly one ODSO part.
                DOInfo nonKenmerkDoWithDoct = ebo.NonKenmerkDOs.Single(nk => nk.DOT.IsOpbouw);
                // An item is kept only if its ODSO part is Isolatiefolie or its build-up part is
                // Isolatieschuim; every other item is skipped.
                if (ebo.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ODSO).ID != ODSO.Isolatiefolie &&
                   nonKenmerkDoWithDoct.ID != ODOPB.Isolatieschuim)
                    continue;

                foreach (EBOInfoCache eboInfoCche in ebo.EBOs) //createInstance and check SellingPrice, skip a new status without SellingPrice
                {
                    DhInstantie newInstance = Helper.CreateInstanceFromEbo(eboInfoCche);
                    // The price is read with 0 as the fallback; only the NewStatus type drops
                    // zero-priced candidates, and other types keep them.
                    double sellingPrice = newInstance.GeefEigenschapWaarde<double>(Property.SellingPrice(newInstance), 0);
                    if (solutionTypes == SolutionTypes.NewStatus && sellingPrice == 0)
                        continue;
                    DhOptionSolution newOption = new DhOptionSolution(newInstance);
                    DhDbObjectenLijst parts = newInstance.GeefDeelObjecten(DhDbKlasseEnum.ODPA);
                    DhDbObjectenLijst subParts = newInstance.GeefDeelObjecten(DhDbKlasseEnum.ODMS);
                    // This reads the first pattern and material-series part, so each new instance needs
                    // at least one of each. A candidate that is neither Thermokussens nor PUR is
                    // still added, but without a group.
                    if (parts[0].ObjectId == ODPAT.Thermokussens)
                        newOption.AddGrouping(mIsolatieFolie);
                    else if (subParts[0].Naam.Contains("PUR"))
                    {
                        // Foam candidates get a fixed thickness of 100 written onto the new
                        // instance before being grouped as foam.
                        double thickness = 100;
                        newInstance.ZetEigenschap(Property.Thickness(newInstance), thickness);
                        newOption.AddGrouping(mIsolatieschuim);
                    }
                    candidates.Add(newOption);
                }
            }
            return candidates;
        }

        /// <summary>
        /// Returns null when no item matches the floor; otherwise it creates a fresh instance from
        /// that item, with the original floor as template, so every call adds a new instance that
        /// the caller must remove or place.
        /// </summary>
        private DhInstantie CreateInsulationFloorInstance(DhInstanceInOption InstanceOption)
        {
            // gebaseerd op het vervangen van BeganeGrondVloer door GeisoleerdeBeganeGrondVloer
            List<EBOVerzInfoCache> cachedEBOs = Helper.GetEbosFromPartobject(GalreLin.BDOPB.GeïsoleerdeVrijdragendeVloer);
            EBOInfoCache floorEbo = FindEboFloor(InstanceOption.Instance, cachedEBOs);
            if (floorEbo == null)
                return null;

            return Helper.CreateInstanceFromEboAndTemplate(floorEbo, InstanceOption.Instance);
        }

        private EBOInfoCache FindEboFloor(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            HelperFindSimilarEbo helper = Helper.CreateHelperFindSimilarEbo();
            // Build-up parts must match by their insulated name, Isodrager parts by name, and all
            // other parts by ID.
            helper.MatchPartObject = (eboPartObject, instancePartObject) =>
            {
                if (instancePartObject.Klasse == DhDbKlasseEnum.BDOPB)
                {
                    // For example, a floor part named "ongeïsoleerde vrijdragende vloer" matches
                    // only an item part whose SysNaam is "geïsoleerde vrijdragende vloer"; names
                    // without that prefix match nothing.
                    string eboPartobjectInsulationGroup = ConvertToInsulation(instancePartObject.Naam);
                    if (eboPartobjectInsulationGroup == null)
                        return false;
                    if (eboPartObject.SysNaam != eboPartobjectInsulationGroup)
                        return false;
                }
                else if (instancePartObject.Klasse == DhDbKlasseEnum.Isodrager)
                {
                    if (eboPartObject.SysNaam != instancePartObject.Naam)
                        return false;
                }
                else if (eboPartObject.ID != instancePartObject.ObjectId)
                    return false;
                return true;
            };
            return helper.FindEbo(instance, list);
        }

        /// <summary>
        /// Replace changes every occurrence and not only the prefix, and a name such as
        /// "vrijdragend ongeïsoleerde" gives null because it does not start with the prefix.
        /// </summary>
        private string ConvertToInsulation(string naam)
        {
            if (naam.StartsWith("ongeïsoleerde"))
                return naam.Replace("ongeïsoleerde", "geïsoleerde");

            return null;
        }

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            // rekenen
            if (SolutionInstance == null)
                return new DhOptionCost(); // lege kosten = geen keuze in deze Optionsgroep

            // Areas are summed per instance; for example, floors of 40 and 35 square meters give
            // 75, which is the quantity for both the material line and the labour.
            double totalArea = 0;
            foreach (DhInstanceInOption instance in InstanceGroup.Instances)
            {
                double settleArea = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(instance.Instance);
                totalArea += settleArea;
            }

            DhOptionCost Cost = new DhOptionCost();
            // we hebben 1 activiteit
            DhOptionActivity activity = new DhOptionActivity("Begane grondvloer isoleren");
            // en het bijbehorende AKT
            Guid akt = Guid.Empty;
            // Both lists are indexed at 0 below, so the solution needs at least one ODOPB part and
            // one ODSO part.
            DhDbObjectenLijst isoType = SolutionInstance.Instance.GeefDeelObjecten(DhDbKlasseEnum.ODOPB);
            DhDbObjectenLijst isoKwaliteit = SolutionInstance.Instance.GeefDeelObjecten(DhDbKlasseEnum.ODSO);

            // Foam is checked first, and foil is used only when the first build-up part is not
            // foam; if neither matches, akt stays Empty.
            if (isoType[0].ObjectId == ODOPB.Isolatieschuim)
                akt = AKT.VloerisolatiePURSpuitenOnderzijdeVloerCompleet;
            else if (isoKwaliteit[0].ObjectId == ODSO.Isolatiefolie)
                akt = AKT.VloerisolatieAanbrengenThermokussensCompleet;

            // en we voegen alles samen bij elkaar
            activity.AddActivity(EfficacyType.Material, Helper.GetSellingPrice(SolutionInstance.Instance), Helper.GetUnit(SolutionInstance.Instance), (decimal)totalArea, TaxType.High);

            // With no activity type found, the cost holds only the material line, with no labour
            // and no explanation.
            if (akt != Guid.Empty)
            {
                Helper.AddActivityLabour(akt, activity, totalArea, Guid.Empty);
                DhInstantie akInstance = Helper.AddActivityObject(akt, Guid.Empty);
                activity.Explanation = akInstance.GeefEigenschapWaarde(Property.ActivityJobDescription, (string)null);
            }
            // The cost carries the name of the chosen solution, not of the floors.
            Cost.Name = SolutionInstance.Instance.Naam;
            Cost.Activities.Add(activity);
            return Cost;
        }

        public override void Execute(DhInstanceInOption Instance)
        {
            // Both preconditions throw DhException: a solution must have been chosen and the floor
            // must still have a parent in the instance tree.
            if (SolutionInstance == null)
                throw new DhException("Er is geen fatsoenlijke oplossing aangegeven, sukkel");
            if (InstanceTree.GetParent(Instance.Instance) == null)
                throw new DhException("Wat een pech, ouder is weg");
            // gebruikt op instance tree voor technische hulp, niet erg mooi, maar algoritme is makkelijkst
            // pak FloorInstance uit de InstanceInOption, en representeer deel als nBeganeGrondVloer

            DhInstantie newFloorInstance = CreateInsulationFloorInstance(Instance);
            // A floor with no matching insulated-floor item aborts here, before the model is
            // changed.
            if (newFloorInstance == null)
                throw new DhException("Kan geisoleerde vloer niet vinden");

            // Finds the insulation slot in the new floor, where the copied solution tree is placed
            // next.
            DhInstantie sys = Helper.GetStructureInstance(newFloorInstance, StructureItem.BuildingPartInsulation);
            DhInstantiesModel model = Helper.TargetModel;
            // Placing a copy rather than SolutionInstance itself leaves the chosen solution free
            // to be reused.
            DhInstantie drager1Instance = model.KopieerInstantieBoom(SolutionInstance.Instance);
            Helper.ReplaceObject(drager1Instance, sys); //plakken in nieuwe instance
            // The original floor tree is deleted only after the new floor has taken its place.
            Helper.ReplaceObject(newFloorInstance, Instance.Instance); //plakken in originele instance
            model.VerwijderInstantieBoom(Instance.Instance.ObjectId, true);
        }
    }
}

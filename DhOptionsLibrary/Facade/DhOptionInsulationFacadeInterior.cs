/*
 * Offers interior insulation for a cavity outer wall. It accepts Buitenwand instances with one of
 * three spouwmuur variants and with no insulation system or retention wall yet, and proposes
 * insulated HSBVoorzetwand retention-wall variants as solutions. GetSolutionCandidates and Execute
 * each call FindEboWall to find the wall EBO whose partobjects match the instance, with the
 * insulation layer renamed to its "met binnenisolatie" form. Candidates come from the group's
 * first instance only. CalculateCosts prices the chosen SolutionInstance over the summed net wall
 * area of the group, and Execute rebuilds each instance from the matched EBO with the chosen
 * retention wall placed in it.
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
using TelroRix;
using DhObject;
using DhOptionsLibrary.Helpers;

namespace DhOptionsLibrary.Facade
{
    internal class DhOptionInsulationFacadeInterior : DhOptionDefinition
    {     
        /// <summary>
        /// Rc value of the first group instance, read with default 0 on each GetSolutionCandidates
        /// run.
        /// </summary>
        private double mBestaandRC; 

        public DhOptionInsulationFacadeInterior()
        {
            OptionCategory = DhOptionCategory.Facade;
            Name = "Gevelisolatie binnenzijde";
            PresentationFilename = "InsulateWallInterior";
            Code = 74;
        }

        protected DhOptionInsulationFacadeInterior(DhOptionInsulationFacadeInterior Another)
            : base(Another)
        {
        }

        public override DhOptionDefinition Copy()
        {
            DhOptionInsulationFacadeInterior copy = new DhOptionInsulationFacadeInterior(this);
            return copy;
        }

        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            // The base checks must pass first; a null from them rejects the instance for this
            // option.
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;

            var instance = InstanceInOption.Instance;
            if (instance.Klasse != DhDbKlasseEnum.BD) return null;

            // Relevant voor gevel met consruktennaam 300.... of 310....

            DhBasisGuidLijst guids = (instance as DhBouwObject).GeefDeelObjectIds();
            // Both checks test the partobject ids of the instance: it must be a Buitenwand, and
            // its cavity wall must be one of the three listed variants, whether already insulated
            // or not.
            if (!guids.Contains(BDSO.Buitenwand)) return null;
            if (!(guids.Contains(BDOPB.geisoleerdeSpouwmuur) ||
                 guids.Contains(BDOPB.OngeisoleerdeSpouwmuur) ||
                 guids.Contains(BDOPB.NageïsoleerdeSpouwmuur))) return null;
            //Check of in instance geen bekleding spouw vult zit op basis van eigenschap  

            var instanceSpouwIsolatie = Helper.GetStructureInstance(instance, StructureItem.BuildingPartfacadeInsulationSystem);

            var instanceRetentionWall = Helper.GetStructureInstance(instance, StructureItem.BuildingPartRetentionWall);

            // An instance that already has a facade insulation system or a retention wall is
            // rejected, so the option only adds a lining where none exists.
            if ((instanceSpouwIsolatie != null) || (instanceRetentionWall != null)) return null;

            return new DhInstanceInOption(InstanceInOption);
        }

        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            // Grouping is decided only by option code; the instance itself is not inspected.
            if (InstanceGroup.OptionDefinition.Code != this.Code) return false;
            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            List<DhOptionSolution> result = new List<DhOptionSolution>();

            var ebos = Helper.GetEbosFromPartobject(BDSO.Buitenwand); // draagconstructie van de wand!!!
            // Only the first instance of the group is matched, and its EBO and template are used
            // for every candidate, so the candidates reflect that instance's build-up.
            var cachedEbo = FindEboWall(InstanceGroup.Instances.First().Instance, ebos);

            
            // Without a matching wall EBO the option offers no candidates.
            if (cachedEbo == null)
            {
                return result;
            }

            mBestaandRC = InstanceGroup.Instances.First().Instance
                .GeefEigenschapWaarde<double>(Property.RcValue(InstanceGroup.Instances.First().Instance), 0, true);


            // Oplossing is altijd gelijk.
            var instance = Helper.CreateInstanceFromEboAndTemplate(cachedEbo, InstanceGroup.Instances.First().Instance);
            // Retention-wall EBO groups are enumerated for the rebuilt instance, and each accepted
            // EBO becomes one solution.
            var ebosRetentionWall = Helper.GetEbosFromItem(instance, StructureItem.BuildingPartRetentionWall);
            foreach (var eboverz in ebosRetentionWall)
            {
                //Voorkom alle groepenEBO's die een niet-kenmerkenDO bezitten!!!
                if (eboverz.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk).SysNaam.Length > 0) continue;

                // Single throws unless exactly one non-kenmerk DO matches the predicate. Groups
                // with a named group kenmerk are skipped, and so are groups whose voorzetschaal DO
                // is not HSBVoorzetwand.
                if (eboverz.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.BuildingPartVoorzetschaal).ID !=
                    ODOPB.HSBVoorzetwand) continue;   //naam + geïsoleerd

                foreach (var ebo in eboverz.EBOs)
                {
                    // Only EBOs whose first kenmerk DO is named "geïsoleerd" pass; the other
                    // variants of the lining are skipped.
                    if ((ebo.GeefDOs().FirstOrDefault(k => k.DOT.IsKenmerk)).SysNaam != "geïsoleerd")
                        continue; //Alleen de geïsoleerde versies.

                    // Each solution instance is created from the rebuilt wall and this
                    // retention-wall EBO.
                    var tempSolution = new DhOptionSolution(Helper.CreateInstanceInConstruction(instance,
                        StructureItem.BuildingPartRetentionWall, ebo));
                    result.Add(tempSolution);
                }
            }
            return result;
        }

        /// <summary>
        /// Eerste Ebo van bouwdeel gevel(300000 of 310000).
        /// En zorgt ervoor dat alle DO's allemaal precies overeenkomen met 
        /// dat van de instance.
        /// </summary>
        private EBOInfoCache FindEboWall(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            // An empty list yields null. Otherwise EBOs are tested group by group in list order
            // and the first match wins, so list order decides between several matching EBOs.
            if (list.Count() > 0)
            {
                var partobjects = ((DhBouwObject)instance).GeefDeelObjecten();

                foreach (var ebos in list)
                {
                    foreach (var ebo in ebos.EBOs)
                    {
                        var result = InstancePartobjectsMatchEboWall(partobjects, ebo);
                        if (result) return ebo;
                    }
                }
            }

            return null;
        }


        private bool InstancePartobjectsMatchEboWall(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            // Every partobject of the instance must be matched by the EBO's DO of the same class;
            // DOs the EBO has beyond the instance's classes are not checked. A class missing from
            // the EBO gives null on the left, which fails the comparison.
            for (int i = 0; i < partobjects.Count; i++)
            {
                // Speciale dispensatie voor isolatielaag wegens verschillende naam.
                if (partobjects[i].Klasse == DhDbKlasseEnum.BuildingPartInsulation)
                {

                    // Example: an instance insulation layer named X only matches an EBO whose
                    // insulation DO has SysNaam "X met binnenisolatie".
                    var inslationEbo =
                        ConvertToInsulation(partobjects[i]
                            .Naam); // toelaten dat er al isolatieLaag in constructie.

                    if (inslationEbo == null) return false; //---> Mag niet zijn: Als er al Insulatielaag is, dan is 
                                                            // doel van deze optie niet gehaald.

                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam !=
                        inslationEbo) return false;
                }
                else if (partobjects[i].Klasse == DhDbKlasseEnum.BuildingPartAirCavity)
                {
                    // Air cavities are not compared, so a wall matches regardless of its cavity
                    // DO.
                    continue;
                }
                else if (partobjects[i].Klasse == DhDbKlasseEnum.VariableWallSection)
                {
                    // A variable wall section matches only an EBO whose DO of that class is named
                    // "variabel".
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam !=
                        "variabel") return false;
                }
                else
                {
                    // All other classes must carry the same object id in the EBO as in the
                    // instance.
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.ID !=
                        partobjects[i].ObjectId) return false;
                }


            }
            return true;
        }


        private string ConvertToInsulation(string naam)
        {
            // Returns the name with " met binnenisolatie" appended. It returns null when the name
            // already contains that text, which makes the wall match fail.
            if (!naam.Contains("met binnenisolatie"))
                return naam + " met binnenisolatie";
            return null;
        }

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            // Without a chosen solution the cost is empty.
            if (SolutionInstance == null) return new DhOptionCost();

            //areas
            var area = 0.0;
            // Area sums wall area minus openings over all group instances; for example, 12.5 and
            // 7.5 give 20 m2.
            foreach (var instanceInOption in InstanceGroup.Instances)
            {
                var inst = instanceInOption.Instance;
                var areaWall = DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(inst);

                area += areaWall;
            }

            var result = new DhOptionCost();
            {
                // activity 
                var activityCost = new DhOptionActivity("Gevel isoleren met binnenisolatie");

                var aktGuid = AKT.DiverseAktiviteitenBijElkaar;

                var aktSoGuid = AKTSO.VoorzetWandPlaatsenCompleet;

                // material 
                var sellingPriceMaterial = (decimal)SolutionInstance.Instance.GeefEigenschapWaarde
                    <double>(Property.SellingPrice(SolutionInstance.Instance), 0, true);
                // Material is added only when the selling price is nonzero, priced per unit of the
                // solution instance over the summed area.
                if (sellingPriceMaterial != decimal.Zero)
                    activityCost.AddActivity(EfficacyType.Material, sellingPriceMaterial, Helper.GetUnit(SolutionInstance.Instance), (decimal)area, TaxType.High);
                
                // Labour and the explanation text are added only when the activity guid is set.
                if (aktGuid != Guid.Empty)
                {
                    Helper.AddActivityLabour(aktGuid, activityCost, area, aktSoGuid);
                    var activityObject = Helper.AddActivityObject(aktGuid, aktSoGuid);
                    activityCost.Explanation = activityObject.GeefEigenschapWaarde<string>(Property.ActivityJobDescription, null, true);
                }
                
                result.Name = SolutionInstance.Instance.Naam;
                result.Activities.Add(activityCost);
            }
            return result;
        }

        public override void Execute(DhInstanceInOption Instance)
        {
         
            if (SolutionInstance == null) throw new DhException("Er is geen fatsoenlijke oplossing aangegeven");
            if (InstanceTree.GetParent(Instance.Instance) == null)
                throw new DhException("Geen ouderinstantie aanwezig");

            var instanceModel = Instance.Instance.Model.InstantiesModel as DhInstantiesModel;

            var ebos = Helper.GetEbosFromPartobject(BDSO.Buitenwand);

            // The EBO is looked up again as in GetSolutionCandidates. If it no longer matches,
            // cachedEbo is null and an exception is thrown.
            var cachedEbo = FindEboWall(Instance.Instance, ebos);
            if (cachedEbo == null) throw new DhException("Geen passende wand gevonden");
            var tempInstance = Helper.CreateInstanceFromEboAndTemplate(cachedEbo, Instance.Instance);
            // newInstance is the retention-wall part of the freshly rebuilt wall. The copied
            // solution tree is put in its place before the rebuilt wall replaces the original, so
            // the chosen lining is already part of what enters the model.
            var newInstance = Helper.GetStructureInstance(tempInstance, StructureItem.BuildingPartRetentionWall);
            var copyInstance = instanceModel.KopieerInstantieBoom(SolutionInstance.Instance);

            Helper.ReplaceObject(copyInstance, newInstance);
            Helper.ReplaceObject(tempInstance, Instance.Instance);
            // The old tree is deleted by id last, after the replacement has taken its place.
            instanceModel.VerwijderInstantieBoom(Instance.Instance.ObjectId);
        }

    }
}

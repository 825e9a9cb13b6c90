/*
 * Defines an exterior facade insulation option for outer walls and takes it from eligibility
 * through candidate search, costing and execution on the building model. TryApplyToInstance
 * filters walls. GetSolutionCandidates matches the group's first wall to a wall EBO and builds one
 * solution per suitable EPS or PIR board no thicker than 140, tagged with a finish grouping and
 * sometimes a quality grouping. CalculateCosts prices the chosen SolutionInstance over the summed
 * net wall area and adds an insulated battening activity when fillings with facade carpentry
 * exist. Execute replaces the wall with a new structure holding a copy of the solution, shifts
 * opening frame values by the thickness change and deletes the replaced trees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using DhOptionsLibrary.Helpers;
using GalreLin;
using EBOInfoCache = DhOptionsLibrary.Helpers.EBOInfoCache;
using EBOVerzInfoCache = DhOptionsLibrary.Helpers.EBOVerzInfoCache;

namespace DhOptionsLibrary.Facade
{
    public class DhOptionInsulationFacadeExterior : DhOptionDefinition
    {
        #region constructors

        /// <summary>
        /// Registers the option under the facade category with code 1165, which CanCombineWith
        /// compares against. It also creates the two groupings and their groups that solutions are
        /// tagged with.
        /// </summary>
        public DhOptionInsulationFacadeExterior()
        {
            OptionCategory = DhOptionCategory.Facade;
            Name = "Gevelisolatie buitenzijde";
            PresentationFilename = "InsulateWallExterior";
            Code = 1165;

            // The insulation grouping holds quality tiers. GetSolutionInsulation tags EPS
            // solutions with Good and PIR solutions with VeryGood, but only when the finish
            // material is monolithic insulation.
            mInsulationCollection = AddGrouping("Insulation");

            // The finish grouping holds the two finishes, and every generated solution gets
            // exactly one of them.
            mFinishCollection = AddGrouping("Finish");

            mMatig = mInsulationCollection.AddGroup("Moderate");

            mGoed = mInsulationCollection.AddGroup("Good");

            mZeerGoed = mInsulationCollection.AddGroup("VeryGood");

            mSteenstrips = mFinishCollection.AddGroup("BrickSlips");

            mStucwerk = mFinishCollection.AddGroup("Stucco");
        }

        /// <summary>
        /// Used by Copy. Each collection and group is rebuilt through its own copy constructor from
        /// the source option. mBestaandRC is not carried over, so it stays zero until
        /// GetSolutionCandidates sets it.
        /// </summary>
        protected DhOptionInsulationFacadeExterior(DhOptionInsulationFacadeExterior Another) : base(Another)
        {
            mInsulationCollection = new DhOptionSolutionGroupCollection(Another.mInsulationCollection);
            mFinishCollection = new DhOptionSolutionGroupCollection(Another.mFinishCollection);

            mMatig = new DhOptionSolutionGroup(Another.mMatig);

            mGoed = new DhOptionSolutionGroup(Another.mGoed);

            mZeerGoed = new DhOptionSolutionGroup(Another.mZeerGoed);

            mSteenstrips = new DhOptionSolutionGroup(Another.mSteenstrips);

            mStucwerk = new DhOptionSolutionGroup(Another.mStucwerk);
        }

        #endregion constructors

        #region attributen

        private readonly DhOptionSolutionGroupCollection mInsulationCollection;
        private readonly DhOptionSolutionGroupCollection mFinishCollection;
        private readonly DhOptionSolutionGroup mMatig;
        private readonly DhOptionSolutionGroup mGoed;
        private readonly DhOptionSolutionGroup mZeerGoed;
        private readonly DhOptionSolutionGroup mSteenstrips;
        private readonly DhOptionSolutionGroup mStucwerk;
        /// <summary>
        /// Rc value read from the group's first instance on every GetSolutionCandidates call; each
        /// call overwrites it.
        /// </summary>
        double mBestaandRC;

        #endregion attributen

        #region methods

        public override DhOptionDefinition Copy()
        {
            return new DhOptionInsulationFacadeExterior(this);
        }

        /// <summary>
        /// Returns a fresh wrapper only when every filter passes: the base check, wall class, the
        /// outer-wall part object, one of the three accepted wall kinds, and no facade insulation
        /// system or retention wall sub-structure. Any failing check yields null.
        /// </summary>
        public override DhInstanceInOption TryApplyToInstance(DhInstanceInOption InstanceInOption, SolutionTypes solutionTypes)
        {
            if (base.TryApplyToInstance(InstanceInOption, solutionTypes) == null)
                return null;

            if (InstanceInOption.Instance.Klasse != DhDbKlasseEnum.Wall)
                return null;

            DhBasisGuidLijst deelObjectIds = InstanceInOption.Instance.GeefDeelObjectIds();
            if (!deelObjectIds.Contains(BDSO.Buitenwand))
                return null;

            if (!deelObjectIds.Contains(BDOPB.geisoleerdeSpouwmuur) &&
                !deelObjectIds.Contains(BDOPB.OngeisoleerdeSpouwmuur) &&
                !deelObjectIds.Contains(BDOPB.NageïsoleerdeSpouwmuur))
                return null;

            // A wall that already has either sub-structure is refused, so the option only adds a
            // facade insulation system where none exists yet.
            var instFacadeStructureTemporary = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartfacadeInsulationSystem); // may not exist already
            var instRetentionStructure = Helper.GetStructureInstance(InstanceInOption.Instance, StructureItem.BuildingPartRetentionWall); // may not exist already

            if (instFacadeStructureTemporary != null || instRetentionStructure != null)
                return null;

            return new DhInstanceInOption(InstanceInOption);
        }

        /// <summary>
        /// Only the group's option code is compared, so any instance may join a group created by
        /// this option; the instance argument itself is not inspected.
        /// </summary>
        public override bool CanCombineWith(DhInstanceInOption Instance, DhInstanceInOptionGroup InstanceGroup)
        {
            if (InstanceGroup.OptionDefinition.Code != this.Code)
                return false;

            return true;
        }

        public override List<DhOptionSolution> GetSolutionCandidates(DhInstanceInOptionGroup InstanceGroup, SolutionTypes solutionTypes)
        {
            var solutions = new List<DhOptionSolution>();

            // The outer-wall EBO collections are searched for the entry whose part objects mirror
            // the wall with the exterior-insulated variant of its outside texture; see
            // InstancePartobjectsMatchEboWall.
            var ebosWall = Helper.GetEbosFromPartobject(BDSO.Buitenwand);
            EBOInfoCache eboWall = FindEboWall(InstanceGroup.Instances.First().Instance, ebosWall);

            // With no matching wall entry the option offers no solutions, and the returned list is
            // empty rather than null.
            if (eboWall is null)
                return solutions;

            // The group's first instance stands in for the whole group here and below, so the
            // other instances do not influence the candidates.
            mBestaandRC = InstanceGroup.Instances.First().Instance.GeefEigenschapWaarde<double>(Property.RcValue(InstanceGroup.Instances.First().Instance));
            // A temporary wall instance is built from the matched entry, with the current wall as
            // template, so that its facade insulation system item can be queried for
            // materialisations.
            var instFacadeStructureTemporary = Helper.CreateInstanceFromEboAndTemplate(eboWall, InstanceGroup.Instances.First().Instance);


            var materialisations = Helper.GetEbosFromItem(instFacadeStructureTemporary, StructureItem.BuildingPartfacadeInsulationSystem);


            // Dekt afwerking: steenstrips, stucwerk
            foreach (var materialisation in materialisations)
            {
                // Single throws when a collection has no group-feature object or several, so each
                // collection must carry exactly one. Only collections whose group feature has an
                // empty system name are used.
                if (materialisation.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk).SysNaam.Length == 0)
                {
                    foreach (EBOInfoCache eboFacadeInsulation in materialisation.EBOs)
                    {
                        DhOptionSolutionGroup finishing = mStucwerk;

                        // The exterior finish material decides the finish group: plaster maps to
                        // stucco, brick slips map to brick slips, and any other material skips the
                        // entry. Single requires exactly one such object per entry.
                        var cladding = eboFacadeInsulation.GeefDOs().Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.BuildingPart_ExteriorFinishMaterial);
                        if (cladding.ID == ODOPB.MetPleisterwerk)
                        {
                            finishing = mStucwerk;
                        }
                        else if (cladding.ID == ODOPB.MetSteenstrips)
                        {
                            finishing = mSteenstrips;
                        }
                        else
                        {
                            continue;
                        }

                        // Each entry contributes zero or more solutions, so one wall can yield
                        // several finish and insulation combinations.
                        List<DhOptionSolution> sols = this.GetSolutionInsulation(instFacadeStructureTemporary, eboFacadeInsulation, finishing, solutionTypes);
                        solutions.AddRange(sols);
                    }
                }
            }

            return solutions;
        }

        /// <summary>
        /// For one facade insulation entry, builds a solution for each acceptable EPS or PIR board
        /// collection under its insulation part. Collections of other insulation materials are
        /// ignored.
        /// </summary>
        private List<DhOptionSolution> GetSolutionInsulation(DhInstantie instFacadeStructureTemporary,
            EBOInfoCache eboFacadeInsulation, DhOptionSolutionGroup finish,
            SolutionTypes solutionTypes)
        {
            var solutions = new List<DhOptionSolution>();

            var instFacadeMaterialisation = Helper.CreateInstanceFromEboAndTemplate(eboFacadeInsulation, instFacadeStructureTemporary);


            var materialisations = Helper.GetEbosFromItem(instFacadeMaterialisation, StructureItem.PartInsulation);

            // Kenmerk isolatie materiaal
            foreach (var materialisation in materialisations)
            {
                var isolatieMateriaal = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk);

                if (isolatieMateriaal.SysNaam == "EPS")
                {
                    {
                        var eps = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.Part_Element);

                        // Only plate-form insulation elements qualify; other element kinds skip
                        // the collection.
                        if (eps.ID != ODSO.Isolatieplaat)
                            continue;

                        bool goed = false;
                        // The exterior finish material object decides the quality tag. Monolithic
                        // insulation marks the solution Good; otherwise the solution only gets its
                        // finish grouping.
                        var mineralWool = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.BuildingPart_ExteriorFinishMaterial);
                        if (mineralWool.ID == ODOPB.MonolietIsolatie)
                        {
                            goed = true;
                        }

                        var kozijnen = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ConstructionOpeningMaterialisation);

                        // Collections tied to an opening materialisation are skipped. Only those
                        // whose opening materialisation object has an empty system name remain.
                        if (kozijnen.SysNaam != "")
                            continue;

                        {
                            // Picks the board whose thickness is closest to 140 without exceeding
                            // it. When no board qualifies, the collection adds no solution.
                            DhInstantie instFacadeInsulation = GetBestThicknessInsulation(materialisation, 140);
                            if (instFacadeInsulation == null)
                                continue;
                            // The materialisation tree is copied into the target model for each
                            // solution. Each solution therefore owns its own tree, and the chosen
                            // board replaces the insulation part only in that copy.
                            var instFacadeStructure = Helper.TargetModel.KopieerInstantieBoom(instFacadeMaterialisation);
                            var instFacadeInsulationStructure = Helper.GetStructureInstance(instFacadeStructure, StructureItem.PartInsulation);
                            // The solution wraps the copied tree before its insulation part is
                            // replaced; ReplaceObject acts on the sub-instance inside that tree.
                            var solution = new DhOptionSolution(instFacadeStructure);
                            Helper.ReplaceObject(instFacadeInsulation, instFacadeInsulationStructure);




                            if (goed)
                            {
                                solution.AddGrouping(mGoed);
                            }
                            solution.AddGrouping(finish);

                            solutions.Add(solution);
                        }
                    }
                }
                else if (isolatieMateriaal.SysNaam == "PIR")
                {
                    {
                        // Same filter chain as the EPS branch. PIR differs only in tagging
                        // VeryGood instead of Good when the finish material is monolithic
                        // insulation.
                        var eps = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.Part_Element);

                        if (eps.ID != ODSO.Isolatieplaat)
                            continue;

                        bool zeerGoed = false;
                        var mineralWool = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.BuildingPart_ExteriorFinishMaterial);
                        if (mineralWool.ID == ODOPB.MonolietIsolatie)
                        {
                            zeerGoed = true;
                        }

                        var kozijnen = materialisation.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.ConstructionOpeningMaterialisation);

                        if (kozijnen.SysNaam != "")
                            continue;

                        {
                            DhInstantie instFacadeInsulation = GetBestThicknessInsulation(materialisation, 140);
                            if (instFacadeInsulation == null)
                                continue;
                            var instFacadeStructure = Helper.TargetModel.KopieerInstantieBoom(instFacadeMaterialisation);
                            var instFacadeInsulationStructure = Helper.GetStructureInstance(instFacadeStructure, StructureItem.PartInsulation);
                            var solution = new DhOptionSolution(instFacadeStructure);
                            Helper.ReplaceObject(instFacadeInsulation, instFacadeInsulationStructure);




                            if (zeerGoed)
                            {
                                solution.AddGrouping(mZeerGoed);
                            }
                            solution.AddGrouping(finish);

                            solutions.Add(solution);
                        }
                    }
                }
            }

            return solutions;
        }

        /// <summary>
        /// Scans every EBO of every collection in list order and returns the first one that matches
        /// the instance's part objects. Returns null when nothing matches or the list is empty.
        /// </summary>
        private EBOInfoCache FindEboWall(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            // The guard only skips fetching the part objects; with an empty list the loops would
            // return null as well.
            if (list.Count() > 0) // Meerdere dan wel niet
            {
                DhDbObjectenLijst partobjects = instance.GeefDeelObjecten();
                foreach (var verz in list)
                {
                    foreach (var ebo in verz.EBOs)
                    {
                        if (InstancePartobjectsMatchEboWall(partobjects, ebo))
                            return ebo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every part object of the instance must find an object of the same class in the entry. A
        /// missing class gives null through the ?. operator, which never equals the expected value,
        /// so the entry is rejected. An instance with no part objects matches the first entry
        /// tried.
        /// </summary>
        private bool InstancePartobjectsMatchEboWall(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int i = 0; i < partobjects.Count; i++)
            {
                // The outside texture must map to its exterior-insulated variant. For example, a
                // texture named "X" only matches an entry texture whose system name is "X met
                // buitenisolatie".
                if (partobjects[i].Klasse == DhDbKlasseEnum.Texture_Outside)
                {
                    string naam = ConvertToInsulation(partobjects[i].Naam);
                    // A texture name that already contains the suffix converts to null, which
                    // rejects the entry, so such walls find no wall entry at all.
                    if (naam == null)
                        return false;

                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam != naam)
                        return false;
                }
                else if (partobjects[i].Klasse == DhDbKlasseEnum.Other_Frame)
                {
                    // Frame and replacement classes are matched against fixed system names rather
                    // than the instance's own object ids.
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam != "vrije invoer")
                        return false;
                }
                else if (partobjects[i].Klasse == DhDbKlasseEnum.Other_Replacement)
                {
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam != "variabel")
                        return false;
                }
                else
                {
                    // Every other class must carry the identical object id.
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.ID != partobjects[i].ObjectId)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the exterior insulation suffix, or returns null when the name already contains
        /// it. A null name throws on Contains.
        /// </summary>
        private string ConvertToInsulation(string naam)
        {
            // De naam heeft nog geen isolatie?
            if(!naam.Contains("met buitenisolatie"))
                return naam + " met buitenisolatie";

            return null;
        }
        /// <summary>
        /// Scans all entries of the collection and returns the instance whose thickness is closest
        /// to the target without exceeding it. Example with target 140 and thicknesses 100, 160,
        /// 120: 100 is taken (diff 40), 160 is skipped, then 120 (diff 20) replaces it, so 120
        /// wins. Ties keep the earlier entry because the comparison is strict. Returns null when
        /// nothing qualifies.
        /// </summary>
        protected DhInstantie GetBestThicknessInsulation(EBOVerzInfoCache ebos, double thickness)
        {
            double bestThicknessDiff = thickness;
            DhInstantie bestPossibleInstRc = null;

            // Zet alle materialen tijdelijk in instantie
            foreach (var ebo in ebos.EBOs)
            {
                // Entries whose feature object is named "variabel" are skipped. Each entry must
                // carry a feature object, since SysNaam is read straight off the FirstOrDefault
                // result.
                if (ebo.GeefDOs().FirstOrDefault(k => k.DOT.IsKenmerk).SysNaam == "variabel") // En kenmerk geen variabel is
                    continue;

                // Each candidate is instantiated before its thickness can be read, so every
                // non-variable entry creates an instance even if it loses.
                DhInstantie instEbo = Helper.CreateInstanceFromEbo(ebo);
                var insulationThickness = instEbo.GeefEigenschapWaarde<double>(Property.Thickness(instEbo));

                // Check of materiaal geschikt is (dikte)
                if (insulationThickness == 0 || insulationThickness > thickness)
                    continue;

                double thicknessDiff = Math.Abs(thickness - insulationThickness);

                // The first qualifying candidate is always taken, whatever the initial difference
                // was.
                if (bestPossibleInstRc == null)
                {
                    bestThicknessDiff = thicknessDiff;
                    bestPossibleInstRc = instEbo;
                }
                else if (thicknessDiff < bestThicknessDiff && insulationThickness <= thickness)
                {
                    bestThicknessDiff = thicknessDiff;
                    bestPossibleInstRc = instEbo;
                }
            }

            return bestPossibleInstRc;
        }


        /// <summary>
        /// Adds neggeDiv to the frame property identified by mEigenschapIdNeggemaat on every frame
        /// of every frame-class filling in the construction's openings, except openings marked
        /// Trapgat. Example: a wall going from 300 to 440 thick gives neggeDiv 140, so a frame
        /// value of 50 becomes 190.
        /// </summary>
        private void SetNeggeSizeInConstruction(DhInstantie construction, double neggeDiv)
        {
            var openings = InstanceTree.GetSubInstances(construction, StructureItem.ConstructionOpenings);
            foreach (var opening in openings)
            {
                if (!opening.GeefDeelObjectIds().Contains(CONST.Trapgat))
                {
                    var fillings = InstanceTree.GetSubInstances(opening, StructureItem.ConstructionFillings);
                    foreach (var filling in fillings)
                    {
                        // Only frame-class fillings have their opening frames shifted; other
                        // fillings are left alone.
                        if (filling.Klasse != DhDbKlasseEnum.Construction_Frame)
                            continue;

                        var frames = InstanceTree.GetSubInstances(filling, StructureItem.OpeningFrame);
                        foreach (var frame in frames)
                        {
                            var valueOld = frame.GeefEigenschapWaarde<double>(mEigenschapIdNeggemaat);
                            frame.ZetEigenschap(mEigenschapIdNeggemaat, valueOld + neggeDiv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Property id that SetNeggeSizeInConstruction reads and writes on each opening frame.
        /// </summary>
        private static readonly Guid mEigenschapIdNeggemaat = new Guid("1dba90b1-18e6-460a-82d4-4564bc224a5a");

        public override DhOptionCost CalculateCosts(DhInstanceInOptionGroup InstanceGroup)
        {
            // Without a chosen solution there is nothing to price, so an empty cost is returned.
            if (SolutionInstance == null)
                return new DhOptionCost();

            double area = 0;

            // Gevelisolatie materiaal
            {
                // The area sums the net wall area of every instance in the group, with openings
                // subtracted. For example, walls of 12.5 and 8 square meters give 20.5.
                foreach (var x in InstanceGroup.Instances)
                {
                    double areaPart = DhGebouwModel.Grid.DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(x.Instance);
                    area += areaPart;
                }
            }

            DhOptionCost optionCost = new DhOptionCost();
            DhOptionActivity aktInsulationBuildingWork = new DhOptionActivity("Gevel isoleren met buitenisolatie");
            DhOptionActivity aktratingAndBuildingBattening = new DhOptionActivity("Geïsoleerd nieuw geveltimmerwerk");
            {
                Guid InstanceId = AKT.DiverseAktiviteitenBijElkaar;
                // The finish decides the labour job. The job id stays empty when the solution's
                // finish is neither brick slips nor plaster.
                Guid JobId = new Guid();
                // x[0] requires the solution to have at least one exterior finish material part
                // object; an empty list throws.
                var x = SolutionInstance.Instance.GeefDeelObjecten(DhDbKlasseEnum.BuildingPart_ExteriorFinishMaterial);
                if (x[0].ObjectId == ODOPB.MetSteenstrips)
                    JobId = AKTSO.BuitenGevelIsolatieAanbrengenSteenstrips;
                else if (x[0].ObjectId == ODOPB.MetPleisterwerk)
                    JobId = AKTSO.BuitenGevelIsolatieAanbrengenStucwerk;

                double efficacyMaterialCost = (double)SolutionInstance.Instance.GeefEigenschapWaarde<double>(Property.SellingPrice(SolutionInstance.Instance));
                // A zero selling price is replaced by 1 before it is passed as the material price.
                if (efficacyMaterialCost == 0)
                {
                    efficacyMaterialCost = 1;
                }
                aktInsulationBuildingWork.AddActivity(EfficacyType.Material, (decimal)efficacyMaterialCost, Helper.GetUnit(SolutionInstance.Instance), (decimal)area, TaxType.High);

                // Labour and the explanation text come from the activity object for the combined
                // job, registered with the same area as the material.
                if (InstanceId != Guid.Empty)
                {
                    Helper.AddActivityLabour(InstanceId, aktInsulationBuildingWork, area, JobId);
                    var instanceActivity = Helper.AddActivityObject(InstanceId, JobId);
                    aktInsulationBuildingWork.Explanation = instanceActivity.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);
                }
            }
            optionCost.Name = SolutionInstance.Instance.Naam;
            optionCost.Activities.Add(aktInsulationBuildingWork);

            // The chosen solution's insulation thickness is passed on so that the insulated
            // battening below gets the same height.
            var instInsulation = Helper.GetStructureInstance(SolutionInstance.Instance, StructureItem.PartInsulation);
            var thickness = instInsulation.GeefEigenschapWaarde<double>(Property.Thickness(instInsulation));

            double areaRatingAndBuildingBattening = 0;
            var BuildingPartGroupInstances = InstanceGroup.Instances.Select(c => c.Instance).ToList();
            // Fillings with facade carpentry in the openings of the group's constructions are
            // priced separately, as insulated battening.
            List<DhInstantie> alternativeMaterialisations = GetAlternativeMaterialisations(BuildingPartGroupInstances);
            List<DhInstantie> insulatedBuildingPartGroupInstances = new List<DhInstantie>();

            // Loop door alle beschikbare materialisaties heen
            {
                // Onderzoek alle materialisaties mbt rate en gevelmateriaal
                foreach (var fillingAltMaterialisation in alternativeMaterialisations)
                {
                    // Each filling needs an outer-wall entry whose frame is "met regelwerk
                    // geïsoleerd" and whose other part objects match. Fillings without such an
                    // entry, or without an insulated version, are left out of the area.
                    var ebosWall = Helper.GetEbosFromPartobject(BDSO.Buitenwand);
                    EBOInfoCache eboWall = FindEboInsulatedWallCarpentry(fillingAltMaterialisation, ebosWall);
                    if (eboWall != null)
                    {
                        var insulatedInstFillingAltMaterialisation = InsulatedAlternativeMaterial(eboWall, fillingAltMaterialisation, thickness);
                        if (insulatedInstFillingAltMaterialisation == null)
                            continue;
                        // Only fillings that produced an insulated version add their net area; for
                        // example, fillings of 3 and 2 square meters give 5.
                        double areaPart = DhGebouwModel.Grid.DhInstanceQueryGrid.GetWallAreaMinusOpeningsInSquareMeters(fillingAltMaterialisation);
                        areaRatingAndBuildingBattening += areaPart;
                        insulatedBuildingPartGroupInstances.Add(insulatedInstFillingAltMaterialisation);
                    }
                }

                // The second if is the body of the first, so First() is only reached when the list
                // is non-empty. Only the first insulated filling is inspected and priced, while
                // the area covers all of them.
                if (insulatedBuildingPartGroupInstances.Any())
                if (insulatedBuildingPartGroupInstances.First().GeefDeelObjectIds().Contains(BDOPB.MetGeveltimmerwerk))
                {
                    // Kosten aanbrengen gevelmateriaal
                    var instBuildingPartBattening = Helper.GetStructureInstance(insulatedBuildingPartGroupInstances.First(), StructureItem.BuildingPartBattening);
                    // When the first insulated filling's battening has no insulation item, the
                    // whole method returns null rather than a cost object.
                    if (!instBuildingPartBattening.Items.Contains(StructureItem.PartInsulation))
                        return null;

                    var instInsulationSpouwmuur = Helper.GetStructureInstance(instBuildingPartBattening, StructureItem.PartInsulation);
                    decimal insulationCost = (decimal)instInsulationSpouwmuur.GeefEigenschapWaarde<double>(Property.SellingPrice(instInsulationSpouwmuur));

                    // De afwerking
                    var instExteriorFinish = Helper.GetStructureInstance(insulatedBuildingPartGroupInstances.First(), StructureItem.BuildingPartExteriorFinish);
                    decimal exteriorFinishCost = (decimal)instExteriorFinish.GeefEigenschapWaarde<double>(Property.SellingPrice(instExteriorFinish));

                    Guid InstanceId = AKT.DiverseAktiviteitenBijElkaar;
                    Guid JobId = AKTSO.FacadeApplyInsulatedCarpentry;

                    // Zero insulation and finish prices each become 1, so when both are zero the
                    // material price sent is 2.
                    if (insulationCost == 0)
                    {
                        insulationCost = 1;
                    }
                    if (exteriorFinishCost == 0)
                    {
                        exteriorFinishCost = 1;
                    }
                    // The material price is the sum of the insulation and finish prices, using the
                    // insulation's unit over the accumulated filling area.
                    aktratingAndBuildingBattening.AddActivity(EfficacyType.Material, insulationCost + exteriorFinishCost, Helper.GetUnit(instInsulationSpouwmuur), (decimal)areaRatingAndBuildingBattening, TaxType.High);

                    if (InstanceId != Guid.Empty)
                    {
                        Helper.AddActivityLabour(InstanceId, aktratingAndBuildingBattening, areaRatingAndBuildingBattening, JobId);
                        var instanceActivity = Helper.AddActivityObject(InstanceId, JobId);
                        aktratingAndBuildingBattening.Explanation = instanceActivity.GeefEigenschapWaarde<string>(Property.ActivityJobDescription);
                    }
                    optionCost.Activities.Add(aktratingAndBuildingBattening);
                }
            }

            return optionCost;
        }

        /// <summary>
        /// For each instance, collects the fillings with facade carpentry from all openings of its
        /// top construction. Instances without a top construction contribute nothing, and instances
        /// sharing one construction each add its fillings again.
        /// </summary>
        private List<DhInstantie> GetAlternativeMaterialisations(List<DhInstantie> BuildingPartGroupInstances)
        {
            List<DhInstantie> alternativeMaterialisations = new List<DhInstantie>();
            foreach (DhInstantie BuildingPartGroupInstance in BuildingPartGroupInstances)
            {
                DhInstantie construction = InstanceTree.GetTopConstruction(BuildingPartGroupInstance);
                if (construction != null)
                {
                    var constructionCasted = new TypedInstance<IConstruction>(construction);
                    var openings = constructionCasted.Openings();
                    foreach (var opening in openings)
                    {
                        var fillings = opening.Fillings();
                        foreach (var filling in fillings)
                        {
                            if (filling.Instance.GeefDeelObjectIds().Contains(BDOPB.MetGeveltimmerwerk))
                            {
                                alternativeMaterialisations.Add(filling.Instance);
                            }
                        }
                    }
                }
            }
            return alternativeMaterialisations;
        }

        /// <summary>
        /// Same search order as FindEboWall, but with the carpentry matcher; returns the first
        /// matching entry or null.
        /// </summary>
        private EBOInfoCache FindEboInsulatedWallCarpentry(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            if (list.Count() > 0) // Meerdere dan wel niet
            {
                DhDbObjectenLijst partobjects = instance.GeefDeelObjecten();
                foreach (var verz in list)
                {
                    foreach (var ebo in verz.EBOs)
                    {
                        if (InstancePartobjectsMatchEboInsulatedWallCarpentry(partobjects, ebo))
                            return ebo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Frame objects must be the insulated-battening variant, and every other part object must
        /// match by id. A class absent from the entry rejects it.
        /// </summary>
        private bool InstancePartobjectsMatchEboInsulatedWallCarpentry(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int i = 0; i < partobjects.Count; i++)
            {
                if (partobjects[i].Klasse == DhDbKlasseEnum.Other_Frame)
                {
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.SysNaam != "met regelwerk geïsoleerd")
                        return false;
                }

                else
                {
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.ID != partobjects[i].ObjectId)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an insulated version of the filling from the filling entry, with inst as
        /// template. It looks for a "zonder spouw" battening entry with a "vurenhout" batten
        /// collection whose group feature is "4-zijdig geschaafd hout" and which holds a "variabel"
        /// entry. The first match is installed, its batten height is set to thickness and the new
        /// instance is returned; otherwise the result is null.
        /// </summary>
        private DhInstantie InsulatedAlternativeMaterial(EBOInfoCache eboFilling, DhInstantie inst, double thickness)
        {
            // Vervang het materiaal van het instance met die in de template
            DhInstantie instOrig = Helper.CreateInstanceFromEboAndTemplate(eboFilling, inst);

            var materialisations = Helper.GetEbosFromItem(instOrig, StructureItem.BuildingPartBattening);
            foreach (var materialisation in materialisations)
            {
                foreach (var buildingPartMaterialisation in materialisation.EBOs)
                {
                    if (buildingPartMaterialisation.KenmerkDO.SysNaam.Equals("zonder spouw"))
                    {
                        var instanceBuildingPartMaterialisation = Helper.CreateInstanceFromEboAndTemplate(buildingPartMaterialisation, instOrig);
                        var materialisations2 = Helper.GetEbosFromItem(instanceBuildingPartMaterialisation, StructureItem.PartBatten);
                        foreach (var materialisation2 in materialisations2)
                        {
                            var frame = materialisation2.NonKenmerkDOs.Single(nk => nk.DOT.KlasseEnum == DhDbKlasseEnum.Part_Material);
                            if (frame.SysNaam != "vurenhout")
                                continue;

                            var grouping = materialisation2.NonKenmerkDOs.Single(nk => nk.DOT.IsGroepsKenmerk);
                            // This if governs the foreach below, so only collections with that
                            // group feature are searched.
                            if(grouping.SysNaam == "4-zijdig geschaafd hout")
                            foreach (var ebo in materialisation2.EBOs)
                            {
                                if (ebo.KenmerkDO.SysNaam.Equals("variabel"))
                                {
                                    DhInstantie instEbo = Helper.CreateInstanceFromEbo(ebo);
                                    DhInstantie instBatten = Helper.GetStructureInstance(instanceBuildingPartMaterialisation, StructureItem.PartBatten);
                                    // The variable batten first replaces the batten inside the
                                    // battening instance. That battening instance then replaces
                                    // the one inside instOrig, so the result carries the new
                                    // batten.
                                    Helper.ReplaceObject(instEbo, instBatten);

                                    var instBuildingPart = Helper.GetStructureInstance(instOrig, StructureItem.BuildingPartBattening);
                                    Helper.ReplaceObject(instanceBuildingPartMaterialisation, instBuildingPart);
                                    var instBatten2 = Helper.GetStructureInstance(instanceBuildingPartMaterialisation, StructureItem.PartBatten);
                                    var thicknessNotUsed = thickness;
                                    // The height is set after both replacements, on the batten
                                    // found again in the battening instance.
                                    instBatten2.ZetEigenschap(Property.Height(instBatten2), thicknessNotUsed);
                                    return instOrig;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override void Execute(DhInstanceInOption Instance)
        {
            // Execution needs a solution chosen beforehand and a parent of the wall; either
            // missing case throws.
            if (SolutionInstance == null)
                throw new DhException("Er is geen fatsoenlijke oplossing aangegeven");

            // The parent is the construction whose opening frames are shifted when the wall
            // thickness changes.
            var construction = InstanceTree.GetParent(Instance.Instance);
            if (construction == null)
                throw new DhException("Geen ouderinstantie aanwezig");

            DhInstantiesModel instantiesModel = Instance.Instance.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel;

            var ebosWall = Helper.GetEbosFromPartobject(BDSO.Buitenwand);
            // The wall entry is searched again for this single instance, and the new facade
            // structure is built from it with the current wall as template.
            EBOInfoCache eboWall = FindEboWall(Instance.Instance, ebosWall);
            var instFacadeStructure = Helper.CreateInstanceFromEboAndTemplate(eboWall, Instance.Instance);
            // The facade insulation system sub-instance of the new structure is a placeholder that
            // the copied solution tree replaces; it is deleted at the end.
            var instFacadeStructureTemporary = Helper.GetStructureInstance(instFacadeStructure, StructureItem.BuildingPartfacadeInsulationSystem);
            // The solution tree is copied into the model, so the wall receives its own instances
            // and SolutionInstance itself is not inserted.
            var solutionStructure = instantiesModel.KopieerInstantieBoom(SolutionInstance.Instance);
            Helper.ReplaceObject(solutionStructure, instFacadeStructureTemporary);

            // Vernieuwen: verf, zink, steenstrips etc
            Helper.ReplaceObject(instFacadeStructure, Instance.Instance);

            // Thicknesses are compared before and after the change. For example, 300 before and
            // 440 after shifts each frame by 140, while equal values leave the frames unchanged.
            double thicknessBefore = Instance.Instance.GeefEigenschapWaarde<double>(Property.BuildingPartThickness);
            double thicknessAfter = instFacadeStructure.GeefEigenschapWaarde<double>(Property.BuildingPartThickness);

            if (!thicknessBefore.Equals(thicknessAfter))
            {
                double neggeDiv = thicknessAfter - thicknessBefore;
                SetNeggeSizeInConstruction(construction, neggeDiv);
            }

            #region SpouwKanalisatieMaterialisatie
            // Dan spouwKanalisatieMaterialisatie isoleren met spouwmuurisolatie
            var instInsulation = Helper.GetStructureInstance(SolutionInstance.Instance, StructureItem.PartInsulation);
            var thickness = instInsulation.GeefEigenschapWaarde<double>(Property.Thickness(instInsulation));

            List<DhInstantie> instanceList = new List<DhInstantie>();
            instanceList.Add(instFacadeStructure);
            var BuildingPartGroupInstances = instanceList;
            // Only fillings with facade carpentry in the new structure's top construction are
            // considered, and only the first of them is insulated below.
            List<DhInstantie> alternativeMaterialisations = GetAlternativeMaterialisations(BuildingPartGroupInstances);

            if(alternativeMaterialisations.Any())
            {
                var testinstance = alternativeMaterialisations.First();
                var construction2 = InstanceTree.GetParent(testinstance);
                if (construction2 == null)
                    throw new DhException("Geen ouderinstantie aanwezig");

                var ebosWall2 = Helper.GetEbosFromPartobject(BDSO.Buitenwand);
                EBOInfoCache eboWall2 = FindEboInsulatedWallCarpentry(testinstance, ebosWall2);
                // When no matching entry exists, InsulatedAlternativeMaterial is not called and
                // the filling stays as it was.
                var instFacadeStructure2 = eboWall2 == null ? null : InsulatedAlternativeMaterial(eboWall2, testinstance, thickness);
                if (instFacadeStructure2 != null)
                {
                    Helper.ReplaceObject(instFacadeStructure2, testinstance);

                    double thicknessBefore2 = testinstance.GeefEigenschapWaarde<double>(Property.BuildingPartThickness);
                    double thicknessAfter2 = instFacadeStructure2.GeefEigenschapWaarde<double>(Property.BuildingPartThickness);

                    // The filling's thickness change is applied to the frames of the wall's parent
                    // construction, the same one shifted above.
                    if (!thicknessBefore2.Equals(thicknessAfter2))
                    {
                        double neggeDiv2 = thicknessAfter2 - thicknessBefore2;
                        SetNeggeSizeInConstruction(construction, neggeDiv2);
                    }
                }
            }
            // The replaced original wall tree and the placeholder facade insulation system tree
            // are removed from the model after all property reads on them are done.
            instantiesModel.VerwijderInstantieBoom(Instance.Instance.ObjectId);
            instantiesModel.VerwijderInstantieBoom(instFacadeStructureTemporary.ObjectId);
            #endregion SpouwKanalisatieMaterialisatie
        }

        #endregion methods
    }
}

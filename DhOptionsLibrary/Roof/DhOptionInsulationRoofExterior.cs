/*
 * Turns an existing roof instance into a matching insulated one built from the EBO catalogue and
 * places a chosen insulation solution in it. CreateInsulationRoofInstance stores the first BDSO
 * part object's id in mDakBDSOGuid and loads that part's EBO sets. It then takes the first EBO
 * whose DOs agree with the instance's part objects and builds a new instance from it, using the
 * old one as template. The matching rules and Execute both read mDakBDSOGuid, so
 * CreateInsulationRoofInstance has to run first. Execute places the solution in the new roof, puts
 * the new roof in the old one's place and removes the old tree.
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

namespace DhOptionsLibrary.Roof
{
    public class DhOptionInsulationRoofExterior : DhOptionDefinition

    {
        /// <summary>
        /// Overwritten on each CreateInsulationRoofInstance call; it picks the VlakDak or
        /// HellendDak rules in matching and in Execute.
        /// </summary>
        private Guid mDakBDSOGuid;

        public DhOptionInsulationRoofExterior()
            : base()
        {

        }

        protected DhOptionInsulationRoofExterior(DhOptionInsulationRoofExterior Another)
            : base(Another)

        {

        }

        public DhInstantie CreateInsulationRoofInstance(DhInstanceInOption InstanceOption)
        {
            DhDbObjectenLijst Lijst = InstanceOption.Instance.GeefDeelObjecten(DhDbKlasseEnum.BDSO);
            // Precondition: the instance has at least one BDSO part object; only the first one is
            // used.
            mDakBDSOGuid = Lijst[0].ObjectId;
            List<EBOVerzInfoCache> ebos = Helper.GetEbosFromPartobject(mDakBDSOGuid);

            // Find match between instance partobjects en ebo dos
            EBOInfoCache ebo = FindEboRoof(InstanceOption.Instance, ebos);

            if (ebo == null)
            {
                return null;
            }

            // Create instance
            DhInstantie inst = Helper.CreateInstanceFromEboAndTemplate(ebo, InstanceOption.Instance);

            return inst;
        }

        /// <summary>
        /// Walks sets and their EBOs in list order and returns the first match, so catalogue order
        /// decides between several fits; an empty list or no match gives null.
        /// </summary>
        public EBOInfoCache FindEboRoof(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            if (list.Count() > 0)
            {
                DhDbObjectenLijst partobjects = instance.GeefDeelObjecten();
                foreach (var eboVerzInfoCache in list)
                {
                    foreach (var ebo in eboVerzInfoCache.EBOs)
                    {
                        if (InstancePartobjectsMatchEboRoof(partobjects, ebo))
                        {
                            return ebo;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every part object must pass and one failure rejects the EBO; an instance without part
        /// objects accepts the first EBO offered.
        /// </summary>
        private bool InstancePartobjectsMatchEboRoof(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int i = 0; i < partobjects.Count; ++i)
            {
                //check if works for insulation part
                if (partobjects[i].Klasse == DhDbKlasseEnum.OSO)
                {

                    // OSO parts must start with 'ongeïsoleerd dak', and the EBO's OSO DO must then
                    // carry that name with the prefix turned into 'warm dak', e.g. part
                    // 'ongeïsoleerd dak x' needs DO 'warm dak x'.
                    String insulation = ConvertToInsulation(partobjects[i].Naam);
                    if (insulation == null) { return false; }
                    //checken
                    var DoInfoElem = ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse);
                    if (DoInfoElem?.SysNaam != insulation)
                    {
                        return false;
                    }
                }

                else if (partobjects[i].Klasse == DhDbKlasseEnum.LO)
                {
                    var DoInfoElem = ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse);
                    if (DoInfoElem == null) { return false; }
                    // Equal LO names pass at once. A different name passes for VlakDak only if it
                    // contains both the part name and 'isolatieplaat', for HellendDak only if it
                    // is exactly 'renovatieplaat', and for any other roof id without further
                    // checks.
                    if (partobjects[i].Naam != DoInfoElem.SysNaam)
                    {
                        if (mDakBDSOGuid == BDSO.VlakDak)
                        {
                            if (!DoInfoElem.SysNaam.Contains(partobjects[i].Naam)) { return false; }
                            if (!DoInfoElem.SysNaam.Contains("isolatieplaat")) { return false; }
                        }
                        else if (mDakBDSOGuid == BDSO.HellendDak)
                        {
                            if (DoInfoElem.SysNaam != "renovatieplaat") { return false; }
                        }
                    }
                }
                else
                {
                    //check on object type level
                    if (ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse)?.ID != partobjects[i].ObjectId)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private string ConvertToInsulation(string naam)
        {
            if(naam.StartsWith("ongeïsoleerd dak"))
            {
                return naam.Replace("ongeïsoleerd dak", "warm dak");
            }
            return null;
        }

        /// <summary>
        /// Thickness is the Rc difference times the main material's dry lambda times 1000, rounded
        /// up: RcNieuw 3.0, RcBestaand 0.5 and lambda 0.035 give 2.5 × 0.035 × 1000 = 87.5, stored
        /// as 88.
        /// </summary>
        public void SetInsulationThickness(DhInstantie inst, double RcNieuw, double RcBestaand)
        {
            var mainMaterial = Helper.GetStructureInstance(inst, StructureItem.MaterialMainMaterial);
            var lambda = mainMaterial.GeefEigenschapWaarde<double>(Property.MaterialLambdaDry, 0, true, true);
            var dikte = Math.Ceiling((RcNieuw - RcBestaand) * lambda * 1000);

            inst.ZetEigenschap(Property.Thickness(inst), dikte);
        }

        public override void Execute(DhInstanceInOption Instance)
        {
            // Throws DhException when no solution is chosen, when InstanceTree finds no parent, or
            // when no insulated roof EBO matches.
            if (SolutionInstance == null)
            {
                throw new DhException("Er is geen fatsoenlijke oplossing aangegeven");
            }

            var parent = InstanceTree.GetParent(Instance.Instance);
            if (parent == null)
            {
                throw new DhException("Geen ouderinstantie aanwezig");
            }

            var model = Instance.Instance.Model.InstantiesModel as DhInstantiesModel;

            var ChildInstance = CreateInsulationRoofInstance(Instance);
            if (ChildInstance == null)
            {
                throw new DhException("Kan geisoleerd dak niet vinden");
            }


            // For VlakDak the solution fills the new roof's BuildingPartInsulation; for HellendDak
            // it goes one level deeper, into that insulation's PartElement; other roof ids skip
            // this step.
            if (mDakBDSOGuid == BDSO.VlakDak)
            {
                var insulation = Helper.GetStructureInstance(ChildInstance, StructureItem.BuildingPartInsulation);

                // The solution instance itself is not placed; the instance returned by
                // model.KopieerInstantieBoom for it is.
                DhInstantie insulationInstance = model.KopieerInstantieBoom(SolutionInstance.Instance);
                Helper.ReplaceObject(insulationInstance, insulation);
            }
            else if (mDakBDSOGuid == BDSO.HellendDak)
            {
                var insulation = Helper.GetStructureInstance(ChildInstance, StructureItem.BuildingPartInsulation);
                var element = Helper.GetStructureInstance(insulation, StructureItem.PartElement);

                DhInstantie insulationInstance = model.KopieerInstantieBoom(SolutionInstance.Instance);
                Helper.ReplaceObject(insulationInstance, element);
            }


            //Replace insulated instance with existing one
            Helper.ReplaceObject(ChildInstance, Instance.Instance);
            // The new roof takes the original's place first, and only then is the original tree
            // removed from the model by its ObjectId.
            model.VerwijderInstantieBoom(Instance.Instance.ObjectId, true);
        }


    }
}

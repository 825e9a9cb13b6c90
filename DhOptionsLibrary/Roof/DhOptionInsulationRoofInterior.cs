/*
 * Builds an insulated roof for an existing roof instance and installs a chosen insulation solution
 * in it; both constructors are protected, so only derived classes create it.
 * CreateInsulationRoofInstance takes the first EBO under the roof's first BDSO part object whose
 * DOs fit the instance's part objects and builds a new instance from it. If that new instance's
 * roof construction is named as uninsulated, the construction is swapped for one found the same
 * way under its first BDO part object. Execute places the solution in the roof construction's
 * insulation, puts the new roof in the old one's place and removes the old tree.
 * SetInsulationThickness and GetBestThicknessInsulation are protected helpers for derived classes.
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
    public class DhOptionInsulationRoofInterior : DhOptionDefinition

    {
        /// <summary>
        /// Set from the first BDSO part object on each CreateInsulationRoofInstance call.
        /// </summary>
        private Guid mDakBDSOGuid;

        protected DhOptionInsulationRoofInterior()
            : base()
        {

        }

        /// <summary>
        /// Accepts any DhOptionDefinition, not only this type, and hands it to the base copy
        /// constructor.
        /// </summary>
        protected DhOptionInsulationRoofInterior(DhOptionDefinition Another)
            : base(Another)

        {

        }

        protected DhInstantie CreateInsulationRoofInstance(DhInstanceInOption InstanceOption)
        {
            DhDbObjectenLijst Lijst = InstanceOption.Instance.GeefDeelObjecten(DhDbKlasseEnum.BDSO);
            // Precondition: at least one BDSO part object; indexing an empty list throws.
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

            // Replace structure with non-insulated roof construction with insulated roof construction            
            DhInstantie RoofConstuctionInstance = Helper.GetStructureInstance(inst, StructureItem.BuildingPartRoofConstruction);

            // A new instance without a roof construction is not usable for Execute, so the call
            // gives up.
            if (RoofConstuctionInstance == null) { return null; }

            // Only constructions whose name contains 'ongeïsoleerd' are replaced; others stay as
            // built. If no replacement is found, the whole call returns null even though a roof
            // EBO matched.
            if (RoofConstuctionInstance.Naam.Contains("ongeïsoleerd"))
            {
                //maak een nieuwe geïsoleerde dakopbouw
                DhInstantie inst2 = CreateRoofConstructionInstance(RoofConstuctionInstance);
                if (inst2 == null) { return null; }
                //vervang de dakopbouw
                Helper.ReplaceObject(inst2, RoofConstuctionInstance);
            }

            return inst;
        }

        /// <summary>
        /// Returns the first EBO, in set and list order, that fits the part objects; an empty list
        /// or no fit gives null.
        /// </summary>
        private EBOInfoCache FindEboRoof(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            if (list.Count() > 0)
            {
                DhDbObjectenLijst partobjects = instance.GeefDeelObjecten();
                foreach (EBOVerzInfoCache eboVerzInfoCache in list)
                {
                    foreach (EBOInfoCache ebo in eboVerzInfoCache.EBOs)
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
        /// Every part object must pass: OSO parts by converted name, all other classes except LO by
        /// matching DO ID; LO parts are never compared, and no part objects means any EBO passes.
        /// </summary>
        private bool InstancePartobjectsMatchEboRoof(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int i = 0; i < partobjects.Count; ++i)
            {
                //check if works for insulation part
                if (partobjects[i].Klasse == DhDbKlasseEnum.OSO)
                {

                    // Names starting with 'ongeïsoleerd dak' map to 'koud dak', and names starting
                    // with 'warm dak' stay as they are. For example, part 'warm dak x' needs an
                    // OSO DO named 'warm dak x', and any other name rejects the EBO.
                    String insulation = ConvertToInsulation(partobjects[i].Naam);
                    if (insulation == null) { return false; }
                    //checken
                    var DoInfoElem = ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse);
                    if (DoInfoElem?.SysNaam != insulation)
                    {
                        return false;
                    }
                }
                else if (partobjects[i].Klasse != DhDbKlasseEnum.LO)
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
                return naam.Replace("ongeïsoleerd dak", "koud dak");
            }
            if(naam.StartsWith("warm dak"))
            {
                return naam;
            }
            return null;
        }

        /// <summary>
        /// Looks up a replacement construction under the first BDO part object, which must exist,
        /// and builds it with the old construction as template; the result is null when no EBO
        /// fits.
        /// </summary>
        private DhInstantie CreateRoofConstructionInstance(DhInstantie Instance)
        {
            DhDbObjectenLijst Lijst = Instance.GeefDeelObjecten(DhDbKlasseEnum.BDO);
            Guid prefabPart = Lijst[0].ObjectId;
            List<EBOVerzInfoCache> ebos = Helper.GetEbosFromPartobject(prefabPart);

            // Find match between instance partobjects en ebo dos
            EBOInfoCache ebo = FindEboConstruction(Instance, ebos);

            if (ebo == null)
            {
                return null;
            }

            // Create instance
            DhInstantie inst = Helper.CreateInstanceFromEboAndTemplate(ebo, Instance);

            return inst;
        }

        private EBOInfoCache FindEboConstruction(DhInstantie instance, List<EBOVerzInfoCache> list)
        {
            if (list.Count() > 0)
            {
                DhDbObjectenLijst partobjects = instance.GeefDeelObjecten();
                foreach (var eboVerzInfoCache in list)
                {
                    foreach (var ebo in eboVerzInfoCache.EBOs)
                    {
                        if (InstancePartobjectsMatchEboConstruction(partobjects, ebo))
                        {
                            return ebo;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every part object must pass: BPO parts by converted name, BLO parts by the name rule
        /// below, and all other classes by matching DO ID.
        /// </summary>
        private bool InstancePartobjectsMatchEboConstruction(DhDbObjectenLijst partobjects, EBOInfoCache ebo)
        {
            for (int i = 0; i < partobjects.Count; ++i)
            {
                //check if works for insulation part
                if (partobjects[i].Klasse == DhDbKlasseEnum.BPO)
                {

                    // Only the exact names 'ongeïsoleerd', which becomes 'geïsoleerd', and
                    // 'geïsoleerd', which stays, are accepted, so 'ongeïsoleerd hout' rejects the
                    // EBO.
                    String insulation = ConvertToInsulationConstruction(partobjects[i].Naam);
                    if (insulation == null) { return false; }
                    //checken
                    var DoInfoElem = ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse);
                    if (DoInfoElem?.SysNaam != insulation)
                    {
                        return false;
                    }
                }

                else if (partobjects[i].Klasse == DhDbKlasseEnum.BLO)
                {
                    var DoInfoElem = ebo.GeefDOs().FirstOrDefault(x => x.DOT.KlasseEnum == partobjects[i].Klasse);
                    if (DoInfoElem == null) { return false; }
                    // A BLO DO with the same name as the part rejects the EBO; a different name
                    // must contain the part name and 'spouw bovenzijde', e.g. part 'x' passes with
                    // DO 'x spouw bovenzijde'.
                    if (partobjects[i].Naam == DoInfoElem.SysNaam)
                    {
                        return false;
                    }
                    else // is toegestaan
                    {
                        if (partobjects[i].Naam != DoInfoElem.SysNaam)
                        {
                            if (!DoInfoElem.SysNaam.Contains(partobjects[i].Naam)) { return false; }
                            if (!DoInfoElem.SysNaam.Contains("spouw bovenzijde")) { return false; }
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

        private string ConvertToInsulationConstruction(string naam)
        {
            if (naam.Equals("ongeïsoleerd"))
            {
                return naam.Replace("ongeïsoleerd", "geïsoleerd");
            }
            if (naam.Equals("geïsoleerd"))
            {
                return naam;
            }
            return null;
        }

        /// <summary>
        /// Same rule as the exterior roof: RcNieuw 3.0, RcBestaand 0.5 and lambda 0.035 give
        /// ceil(2.5 × 0.035 × 1000) = 88.
        /// </summary>
        protected void SetInsulationThickness(DhInstantie inst, double RcNieuw, double RcBestaand)
        {
            var mainMaterial = Helper.GetStructureInstance(inst, StructureItem.MaterialMainMaterial);
            var lambda = mainMaterial.GeefEigenschapWaarde<double>(Property.MaterialLambdaDry, 0, true, true);
            var dikte = Math.Ceiling((RcNieuw - RcBestaand) * lambda * 1000);

            inst.ZetEigenschap(Property.Thickness(inst), dikte);
        }

        /// <summary>
        /// Returns up to two instances from one EBO set: the thickest one not above
        /// constructionThickness, then the one taken as nearest to 100. The same instance can
        /// appear twice, and an empty list means none qualified.
        /// </summary>
        protected List<DhInstantie> GetBestThicknessInsulation(double constructionThickness, EBOVerzInfoCache ebos)
        {
            double greatestInsulationThickness = 0;
            double closestInsulationThickness = 100.0;
            DhInstantie insulationGreatestInsulationThickness = null;
            DhInstantie insulationClosestInsulationThickness = null;

            foreach (var ebo in ebos.EBOs)
            {
                // EBOs whose kenmerk DO name contains 'variabel' are skipped; each EBO needs a DO
                // with DOT.IsKenmerk, or reading SysNaam throws.
                if (!ebo.GeefDOs().FirstOrDefault(x => x.DOT.IsKenmerk).SysNaam.Contains("variabel"))
                {
                    var instance = Helper.CreateInstanceFromEbo(ebo);
                    var sols = instance.GeefEigenschapWaarde<double>(Property.Thickness(instance), 0, true, true);
                    // A thickness of 0 or one above constructionThickness is ignored for both
                    // picks.
                    if (sols != 0 && sols <= constructionThickness)
                    {
                        if (insulationGreatestInsulationThickness == null)
                        {
                            greatestInsulationThickness = sols;
                            insulationGreatestInsulationThickness = instance;
                        }
                        else
                        {
                            if (greatestInsulationThickness < sols)
                            {
                                greatestInsulationThickness = sols;
                                insulationGreatestInsulationThickness = instance;
                            }
                        }

                        var close = Math.Abs(100 - sols);
                        // The first qualifying instance is always taken as closest, even above
                        // 100; later ones replace it only if they are nearer 100 and not above it.
                        // With a limit of 120 and thicknesses 110 then 80, greatest becomes 110,
                        // and closest stays 110 because 80 is 20 away against 10.
                        if (insulationClosestInsulationThickness == null)
                        {
                            closestInsulationThickness = close;
                            insulationClosestInsulationThickness = instance;
                        }
                        else
                        {
                            if (close < closestInsulationThickness && sols <= 100)
                            {
                                closestInsulationThickness = close;
                                insulationClosestInsulationThickness = instance;
                            }
                        }
                    }
                }
            }

            var result = new List<DhInstantie>();
            if (insulationGreatestInsulationThickness != null)
            {
                result.Add(insulationGreatestInsulationThickness);
            }
            if (insulationClosestInsulationThickness != null)
            {
                result.Add(insulationClosestInsulationThickness);
            }

            return result;
        }

        /// <summary>
        /// Throws DhException for a missing solution, a missing parent in InstanceTree, or no
        /// insulated roof. The target is the PartInsulation inside the new roof's
        /// BuildingPartRoofConstruction.
        /// </summary>
        public override void Execute(DhInstanceInOption Instance)
        {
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

            var roof = Helper.GetStructureInstance(ChildInstance, StructureItem.BuildingPartRoofConstruction);
            var insulation = Helper.GetStructureInstance(roof, StructureItem.PartInsulation);

            // What model.KopieerInstantieBoom returns for the solution is placed, not the solution
            // instance itself.
            DhInstantie insulationInstance = model.KopieerInstantieBoom(SolutionInstance.Instance);
            Helper.ReplaceObject(insulationInstance, insulation);

            //Replace new instance with existing one
            Helper.ReplaceObject(ChildInstance, Instance.Instance);
            // The original tree is removed only after the new roof has been put in its place.
            model.VerwijderInstantieBoom(Instance.Instance.ObjectId, true);
        }
    }
}

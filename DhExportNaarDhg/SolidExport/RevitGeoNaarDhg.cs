/*
 * Builds shell model definitions in a target Dh geometry from the sections of a shell geometry,
 * and derives model definition codes from a Revit element's mark and type mark. SchilNaarDhg finds
 * the section with the requested name and chooses a code through GeefOntwerpSchilPlaatsing or the
 * section's single placement. It fills a surface or line definition with the section's placements
 * and their materials, then merges the shell geometry into the target. BepaalModelDefCodeEnHernoem
 * decides whether a code must change and calls BepaalModelDefCode to rename each matching
 * definition. GeefMateriaalId reads material names from an element's parameters and category.
 */
using Autodesk.Revit.DB;
using DhGeometrie;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Materialen;
using System;
using System.Collections.Generic;
using System.Linq;
using static ZenneZo.Utils;

namespace DhExportNaarDhg.SolidExport
{
    class RevitGeoNaarDhg
    {
        /// <summary>
        /// Material precedence is the material from structuralMaterialIDParameter, then the
        /// category's material. The method returns null unless exactly one material-valued
        /// parameter exists and its material is named "Default". In that case it returns a new info
        /// whose GrondstofId is Guid.Empty as a string.
        /// </summary>
        private DhRvGrondstofInfo GeefMateriaalId(Document Doc, Element element)
        {
            DhRvGrondstofInfo dhGrondstofInfo = new DhRvGrondstofInfo();

            foreach (ElementId mi in element.GetMaterialIds(paint: false))
            {
                Element e = Doc.GetElement(mi);
            }
            Material currentMaterial = null;
            Parameter structuralMaterialIDParameter = element.get_Parameter((BuiltInParameter)(-1002107));
            if (structuralMaterialIDParameter != null)
            {
                currentMaterial = Doc.GetElement(structuralMaterialIDParameter.AsElementId()) as Material;
            }
            if (currentMaterial != null)
            {
                dhGrondstofInfo.RevitMaterialName = currentMaterial.Name;

            }
            else if (element.Category != null && element.Category.Material != null)
            {
                currentMaterial = element.Category.Material;
            }
            if (currentMaterial != null)
            {
                dhGrondstofInfo.RevitMaterialName = currentMaterial.Name;

                Guid grondstofId = Guid.Empty;
                DhRvMatData.GeefBELNELORGrondstofDataUitMaterial(Doc, currentMaterial, ref grondstofId);
            }
            else if (element.Category != null && element.Category.Material != null)
            {
                dhGrondstofInfo.RevitMaterialName = element.Category.Material.Name;
            }
            // Only parameters that store an ElementId and whose definition ParDefIsMaterial
            // accepts are kept. Zero or several such parameters give an empty name.
            List<Parameter> materialParameters = (from p in element.Parameters.Cast<Parameter>()
                                                  where p.StorageType == StorageType.ElementId && ParDefIsMaterial(p)
                                                  select p).ToList();
            string actualMaterialName;
            if (materialParameters.Count == 1)
            {
                ElementId actualMaterialId = materialParameters[0].AsElementId();
                // An id value of -1 is the invalid id, so an unset material parameter falls back
                // to the category material's name. The name is empty when the category or its
                // material is missing.
                actualMaterialName = ((GetIdValue(actualMaterialId) != -1) ? 
                    (Doc.GetElement(actualMaterialId) as Material).Name : 
                    ((element.Category == null || element.Category.Material == null) ? string.Empty : element.Category.Material.Name));
            }
            else
            {
                actualMaterialName = string.Empty;
            }
            DhRvGrondstofInfo dhMaterialInfo = null;
            if (actualMaterialName == "Default")
            {
                dhMaterialInfo = new DhRvGrondstofInfo();
                DhRvGrondstofInfo standaardGrondstofInfo = dhMaterialInfo;
                Guid empty = Guid.Empty;
                standaardGrondstofInfo.GrondstofId = empty.ToString();
            }
            return dhMaterialInfo;
        }
        /// <summary>
        /// When Geom already holds a definition under ModelDefinitieCode, only the merge runs.
        /// Otherwise the code handed back through ModelDefinitieCode comes from the section's "0ON"
        /// placement, else its single model placement, else a "0ON" placement in
        /// SchillenGeometrie.Model2D5. Returns null when no section matches, when the code already
        /// exists, or when the section has a single model placement.
        /// </summary>
        public static DhGe2DModelDefinitie SchilNaarDhg(DhGeGeometrie Geom, DhGeGeometrie SchillenGeometrie, string SnedeNaam, ref string ModelDefinitieCode)
        {
            DhGe2DModelDefinitie Model = null;
            if (Geom.ModelDefinities[ModelDefinitieCode] == null)
            {
                foreach (DhGe2DModel snede in SchillenGeometrie.Snedes)
                {
                    if (snede.SnedeNaam == SnedeNaam)
                    {
                        string postFix = string.Empty;
                        DhGeModelPlaatsing snedeModelplaatsing = DhGeometrieHelpers.GeefEnkeleModelPlaatsing(snede, ref postFix);
                        DhGeModelPlaatsing schilModelPlaatsing = GeefOntwerpSchilPlaatsing(snede);
                        if (schilModelPlaatsing != null)
                        {
                            ModelDefinitieCode = schilModelPlaatsing.Code;
                        }
                        else if (snedeModelplaatsing != null)
                        {
                            ModelDefinitieCode = snedeModelplaatsing.Code;
                        }
                        else if (schilModelPlaatsing == null && snedeModelplaatsing == null)
                        {
                            schilModelPlaatsing = GeefOntwerpSchilPlaatsing(SchillenGeometrie.Model2D5);
                            if (schilModelPlaatsing != null)
                            {
                                // Character 7 of the code is replaced by postFix: "0ONABCD1REST"
                                // with postFix "2" becomes "0ONABCD2REST".
                                ModelDefinitieCode = schilModelPlaatsing.Code.Substring(0, 7) + postFix + schilModelPlaatsing.Code.Substring(8);
                            }
                        }
                        // A new definition is built only when the section has no single model
                        // placement of its own.
                        if (snedeModelplaatsing == null)
                        {
                            // Surface-like sections give a surface definition; all others give a
                            // line definition with HeeftHoekoplossingen switched on.
                            if (snede is DhGe2DVlakvormigeDefinitie)
                            {
                                Model = new DhGe2DVlakvormigeDefinitie(ModelDefinitieCode);
                                foreach (DhGeElement element in snede)
                                {
                                    // For surface-like definitions, the second loop below sets the
                                    // material of these elements but does not add them again.
                                    if (element is DhGeModelPlaatsing && (element as DhGeModelPlaatsing).Code != ModelDefinitieCode)
                                    {
                                        Model.Add(element);
                                    }
                                }
                            }
                            else
                            {
                                Model = new DhGe2DLijnvormigeDefinitie(ModelDefinitieCode);
                                (Model as DhGe2DLijnvormigeDefinitie).HeeftHoekoplossingen = true;
                            }
                            if (Model != null)
                            {
                                foreach (DhGeElement element in snede)
                                {
                                    // Placements carrying the definition's own code are skipped,
                                    // so the definition never places itself.
                                    if (element is DhGeModelPlaatsing && (element as DhGeModelPlaatsing).Code != ModelDefinitieCode)
                                    {
                                        if (Model is DhGe2DLijnvormigeDefinitie)
                                        {
                                            // In line definitions each placement gets a fresh
                                            // height info marked as variable, replacing any
                                            // earlier one.
                                            element.HoogteInfo = new DhGeHoogteInfo();
                                            element.HoogteInfo.ElementHoogteVariabel = true;
                                        }
                                        // The matching definition code has character 7 set to "Z",
                                        // so "0ONABCD1REST" looks up "0ONABCDZREST". A code
                                        // shorter than eight characters makes Substring throw.
                                        string wdefinitie = ((element as DhGeModelPlaatsing).Code.Substring(0, 7) + "Z" + (element as DhGeModelPlaatsing).Code.Substring(8));
                                        Guid materiaalId = Guid.Empty;
                                        if (SchillenGeometrie.ModelDefinities[wdefinitie] != null)
                                        {
                                            // When several solid elements exist, the material of
                                            // the last one wins.
                                            foreach (DhGeElement modelElement in SchillenGeometrie.ModelDefinities[wdefinitie] as DhGeElementen)
                                            {
                                                if (modelElement is DhGeMassiefElement)
                                                {
                                                    materiaalId = modelElement.MateriaalId.Id;
                                                }
                                            }
                                        }
                                        // The initial Guid.Empty marks that no solid element was
                                        // found, and the placement then keeps its current
                                        // material.
                                        if (materiaalId != Guid.Empty) 
                                        {
                                            element.MateriaalId.Id = materiaalId;
                                        }
                                        if (!(Model is DhGe2DVlakvormigeDefinitie))
                                        {
                                            Model.Add(element);
                                        }
                                    }
                                }
                            }
                            // Checked again before adding, so a definition already under this code
                            // is not added twice.
                            if (Geom.ModelDefinities[ModelDefinitieCode] == null)
                            {
                                Geom.ModelDefinities.Add(Model);
                            }
                        }
                    }
                }
            }
            // Merging runs whether or not a definition was built here.
            if (Geom != null && SchillenGeometrie != null)
            {
                Geom.MergeDefinities(SchillenGeometrie);
            }
            return Model;
        }
        public static bool MaakSchilDefinitieInDhg(DhGeGeometrie Geom, Element ElementMetLagen, ref string ModelDefinitieCode)
        {
            return true;
        }
        /// <summary>
        /// Returns the first placement whose code starts with "0ON", or null for a null list or no
        /// match. The loop condition stops at the first hit.
        /// </summary>
        public static DhGeModelPlaatsing GeefOntwerpSchilPlaatsing(DhGeElementen geElementen)
        {
            DhGeModelPlaatsing schilModelPlaatsing = null;
            if (geElementen != null)
            {
                for (int i = 0; i < geElementen.Count && schilModelPlaatsing == null; i++)
                {
                    if (geElementen[i] is DhGeModelPlaatsing && (geElementen[i] as DhGeModelPlaatsing).Code.StartsWith("0ON"))
                    {
                        schilModelPlaatsing = geElementen[i] as DhGeModelPlaatsing;
                    }
                }
            }
            return schilModelPlaatsing;
        }

        /// <summary>
        /// Only family instances supply a mark and type mark; for other elements both stay empty
        /// and the code is returned unchanged. The code changes only when a non-empty mark or type
        /// mark is not an integer, so numeric marks such as "12" keep the code.
        /// </summary>
        public static string BepaalModelDefCodeEnHernoem(DhGeGeometrie Geom, Element rvElement, string Wuid, string ModelDefCode)
        {
            string modelDefCode = ModelDefCode;
            string partNumber = string.Empty;
            string familyName = string.Empty;
            string text = string.Empty;
            if (rvElement is FamilyInstance)
            {
                FamilyInstance family = rvElement as FamilyInstance;
                if (family != null && family.IsValidObject)
                {
                    Parameter patitionNRParam = rvElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                    if (RevitBCBFilters.IsBCBDoorFam(family))
                    {
                        patitionNRParam = rvElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                    }
                    text = ((patitionNRParam != null) && patitionNRParam.HasValue ? rvElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString() : "");
                    familyName = family.Symbol.Name;
                    Parameter typeCommentsParam = family.Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                    partNumber = ((typeCommentsParam != null) ? typeCommentsParam.AsString() : string.Empty);
                    familyName = family.Symbol.Name;
                }
            }
            int intText = 0;
            bool isTextNumeric = int.TryParse(text, out intText);
            int intPartNumber = 0;
            bool isPartNumber = int.TryParse(partNumber, out intPartNumber);
            if ((!string.IsNullOrEmpty(text) && !isTextNumeric) || (!string.IsNullOrEmpty(partNumber) && !isPartNumber))
            {
                // The new code is the first two characters of the old code, then the mark (or else
                // the type mark) followed by "|", then Wuid (or else the symbol name). Example:
                // ModelDefCode "AB123", mark "K1" and Wuid "W9" give "ABK1|W9".
                modelDefCode = ((ModelDefCode.Length < 2) ? "" : ModelDefCode.Substring(0, 2)) + ((text != "") ? (text + "|") : ((partNumber != "") ? (partNumber + "|") : "")) + ((Wuid != "") ? Wuid : familyName);
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // Every definition whose code fits "??" plus Wuid is mapped from its old to its
                // new code. HernoemModelDefinities then applies the whole map in one call.
                foreach (string item in Geom.ModelDefinities.VoldoetAanWildcard("??" + Wuid))
                {
                    string value = BepaalModelDefCode(rvElement, Wuid, item);
                    dictionary.Add(item, value);
                }
                Geom.HernoemModelDefinities(dictionary);
            }
            return modelDefCode;
        }

        /// <summary>
        /// Builds a code with the same layout as BepaalModelDefCodeEnHernoem, but keeps the first
        /// two characters of OudeCode and uses the mark even when it is numeric. OudeCode needs at
        /// least two characters or Substring throws. For an element that is not a family instance
        /// and an empty Wuid, the result is those two characters plus any mark and "|".
        /// </summary>
        public static string BepaalModelDefCode(Element rvElement, string Wuid, string OudeCode)
        {
            // The mark is not checked with HasValue. AsString on an unset mark may give null,
            // which the test below treats the same as "".
            string patitionNR = ((rvElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK) != null) ? rvElement.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString() : "");
            string typeComments = string.Empty;
            string familieNaam = string.Empty;
            if (rvElement is FamilyInstance)
            {
                Parameter typeCommentsParam = (rvElement as FamilyInstance).Symbol.get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                typeComments = ((typeCommentsParam != null) ? typeCommentsParam.AsString() : "");
                familieNaam = (rvElement as FamilyInstance).Symbol.Name;
            }
            return OudeCode.Substring(0, 2) + ((!string.IsNullOrEmpty(patitionNR)) ? (patitionNR + "|") : ((typeComments != "") ? (typeComments + "|") : "")) + ((Wuid != "") ? Wuid : familieNaam);
        }
    }
}

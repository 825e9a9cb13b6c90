/*
 * Finds or builds a Revit Material for a geometry's display styles, creates material
 * subcategories, classifies eight-character codes, and reads material data back from an element.
 * MaakMaterialVanDhg picks a working document: the first other open project document with an
 * active view, or else the target itself if it is not a family. It starts its own transaction only
 * when that document is not already modifiable. It then derives a 3D stamp when none is given,
 * reuses or builds a material under a systematic name, and writes a description to its thermal and
 * structural assets in a second transaction. GeefMateriaalCategory follows the same document
 * choice, and GeefMateriaalUitBCB fills a DhRvGrondstofInfo from the element's parameters.
 */
#region Namespaces

using DhRevitDBBCommon.Family;
using Autodesk.Revit.DB;
using DhGeometrie;
using ZenneZo;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

// ReSharper disable once CheckNamespace
namespace DhRevitDBBCommon.Materialen
{
    public static class DhRvDhgMatNaarRevit
    {
        #region Fields

        //Deze schaal ligt aan de basis van de opbouw van een arceerpatroon bij het 'bakken' van een tkn-vlak
        //Deze schaal wordt voor materialenSets verdisconteerd in het ThermalRenderingAppearanceAssetId
        public const int AKSchaalVoor3DArcering = 5;

        /// <summary>
        /// Passed as (int)VlakStijlFaktor, so ZoekStijl receives 2.
        /// </summary>
        public const double VlakStijlFaktor = 2;

        #endregion Fields

        #region Methods

        /// <summary>
        ///     Maakt Material aan als deze nog niet in doelDocument aanwezig is:
        /// </summary>
        /// <param name="doelDocument">Document waarin materiaal (meegestuurd uit root) wordt aangemaakt</param>
        /// <param name="elementMateriaalId"></param>
        /// <param name="Geom"></param>
        /// <param name="StijlDefObjectId"></param>
        /// <param name="StijlObjectId"></param>
        /// <param name="stempel3DWeergave"></param>
        /// <param name="GrondstofEigenschappen"></param>
        /// <param name="StijlDefObjectId2D"></param>
        /// <param name="OverrideArceerPatroonSurface"></param>
        /// <param name="forceerTekenstijlDef"></param>
        /// <returns></returns>
        public static Material MaakMaterialVanDhg(Document doelDocument, Guid elementMateriaalId, 
                                                  DhGeGeometrie Geom, Guid StijlDefObjectId, Guid StijlObjectId,
                                                  DhGeAfbeeldStempel3D stempel3DWeergave, DhRvGrondstofEigenschappen GrondstofEigenschappen,
                                                  Guid StijlDefObjectId2D = default(Guid), string OverrideArceerPatroonSurface = null,
                                                  bool forceerTekenstijlDef = false)
        {
            // Stays null, and is returned as null, when doelDocument or Geom is null;
            // assetDescription only gets a value when a new material is built further down.
            Material rvMat = null;
            string assetDescription = string.Empty;

            if ((doelDocument != null) && (Geom != null))
            {
                Transaction trans = null;

                Document materialtDoc = null;

                // The first other open non-family document with an active view becomes the working
                // document for renaming, transactions and property filling, while lookup and
                // creation still use doelDocument.
                foreach (Document doc in doelDocument.Application.Documents)
                    if ((doc != doelDocument) && !doc.IsFamilyDocument && (doc.ActiveView != null))
                    {
                        materialtDoc = doc;
                        break;
                    }

                // Als vorige foreach niets vind en het document is niet de familie, dan worden Revit standaard materials in gezet.
                if (!doelDocument.IsFamilyDocument && (materialtDoc == null))
                    materialtDoc = doelDocument;

                if (materialtDoc != null)
                {
                    // The transaction is started only when no outer transaction already makes the
                    // document modifiable; the later HasStarted checks ensure that an outer
                    // transaction is never committed or rolled back here.
                    trans = new Transaction(materialtDoc, "BCB: Maak nieuw materiaal");

                    if (!materialtDoc.IsModifiable)
                        trans.Start("BCB: Maak nieuw materiaal");
                }

                try
                {
                    // With a definition id but no stamp passed in, the stamp is taken from that
                    // definition; the pattern match skips ids that are missing or of another style
                    // type.
                    if ((StijlDefObjectId != Guid.Empty) && (null == stempel3DWeergave) &&
                        (Geom.AfbeeldDefinities[StijlDefObjectId] is DhGeAfbeeldstijlDefinitie afdef))
                        stempel3DWeergave = afdef.Stempel3D;

                    // Falls back to the drawing style when there is neither a definition id nor a
                    // stamp, or when forceerTekenstijlDef is set and the stamp is still null after
                    // the step above.
                    if (((StijlDefObjectId == Guid.Empty) && (null == stempel3DWeergave)) ||
                        ((null == stempel3DWeergave) && forceerTekenstijlDef))
                    {
                        var TknSt = Geom.AfbeeldDefinities[StijlObjectId] as DhGeTekenStijl;
                        DhGeVlakMassief TknVlakStijl = null;

                        if (TknSt != null)
                        {
                            // The hatch list from this first call is not used; only the solid fill
                            // style from the second call feeds the stamp.
                            Geom.AfbeeldDefinities.ZoekStijl(TknSt.VlakStijl, (int)VlakStijlFaktor, out List<DhGeVlakArcering> TknArceerStijlen);
                            Geom.AfbeeldDefinities.ZoekStijl(TknSt.VlakStijl, (int)VlakStijlFaktor, out TknVlakStijl);
                        }

                        if (TknVlakStijl != null)
                        {
                            // The stamp carries only colour and transparency; if no solid style is
                            // found, the stamp stays null and is passed on as null.
                            stempel3DWeergave = new DhGeAfbeeldStempel3D
                            {
                                Kleur                  = TknVlakStijl.Kleur,
                                MengKleurTransparantie = TknVlakStijl.KleurTransparantie
                            };
                        }
                    }

                    // The timer measures the whole lookup-or-create block and stops when the using
                    // block ends.
                    using (new PerfTimer("GeefMateriaal"))
                    {
                        // An empty material id skips all creation and leaves the method with null.
                        if (elementMateriaalId != Guid.Empty)
                        {
                            // The name made with true is looked for first, and a material found
                            // under it is renamed to the name made with false. When the working
                            // document is doelDocument, the lookup below then finds the renamed
                            // material instead of building a new one.
                            var matNaam = DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(GrondstofEigenschappen, stempel3DWeergave, true);
                            var sysMatNaam = DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(GrondstofEigenschappen, stempel3DWeergave, false);

                            // Eerst de termperatuur naam proberen te vinden, omdat het project standaard materiaal doorgaans nog geen systemaje patroonnaam heeft.
                            try
                            {
                                //if a materialDocument is found, check if the technical name exists, en replace it with the systematic name when new parameters are added.
                                // We need to do this for materials with the previous placeholder name.
                                if ((materialtDoc != null) && materialtDoc.IsModifiable)
                                {
                                    // Search for material with previous placeholder name and replace with systematic name if it exists
                                    rvMat = materialtDoc.GeefMateriaalMetNaam(matNaam);

                                    if (rvMat != null) 
                                        rvMat.Name = sysMatNaam;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing lookup or rename, for example a name clash, is ignored
                                // so that the normal lookup below still runs.
                                _ = ex.Message;
                            }

                            // This overwrites any result of the rename step. A material that
                            // already exists in doelDocument is reused as is, so assetDescription
                            // stays empty and no asset description is written later.
                            rvMat = doelDocument.GeefMateriaalMetNaam(sysMatNaam);

                            if (rvMat == null)
                            {
                                // With a definition id, the material comes from the display
                                // definition together with the 2D id as a string and the optional
                                // surface pattern override; otherwise it comes from the drawing
                                // style. Both routes use scale 5.
                                if (StijlDefObjectId != Guid.Empty)
                                {
                                    var AfbeelddefRv = Geom.AfbeeldDefinities[StijlDefObjectId] as DhGeAfbeeldstijlDefinitie;
                                    rvMat = DhRvMaterialen.AfbeeldDefinitieNaarRevitMaterial(doelDocument, Geom.AfbeeldDefinities, AfbeelddefRv, sysMatNaam, 
                                                                                             ref rvMat, GrondstofEigenschappen, AKSchaalVoor3DArcering,
                                                                                             stempel3DWeergave, StijlDefObjectId2D.ToString(), OverrideArceerPatroonSurface);
                                }
                                else
                                {
                                    var TknSt = Geom.AfbeeldDefinities[StijlObjectId] as DhGeTekenStijl;
                                    rvMat = DhRvMaterialen.TekenstijlNaarRevitMaterial(doelDocument, TknSt, sysMatNaam, ref rvMat, AKSchaalVoor3DArcering);
                                }

                                // Fills the material's properties through the working document and
                                // returns the description text for the asset step below.
                                DhRvMatData.VulAanMateriaalProperties(materialtDoc, rvMat, GrondstofEigenschappen, out _, out assetDescription);
                            }
                        }
                        else
                        {
                            // rvMat is still null on this path, so a transaction started here is
                            // always rolled back before returning.
                            if ((trans != null) && trans.HasStarted())
                            {
                                if (rvMat != null)
                                    trans.Commit();
                                else
                                    trans.RollBack();
                            }
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is swallowed; rvMat keeps whatever was assigned before the
                    // exception, and that decides between commit and rollback.
                    ex.ToString();
                }

                if ((trans != null) && trans.HasStarted())
                {
                    // Commits only when a material was found or built, so a failed creation leaves
                    // no partial changes from this transaction.
                    if (rvMat != null)
                        trans.Commit();
                    else
                        trans.RollBack();
                }

                // Write Description van het materiaal naar de materiaalassets:

                if (rvMat != null)
                {
                    if (materialtDoc != null)
                    {
                        // A second, separate transaction for the asset descriptions, started under
                        // the same not-already-modifiable rule.
                        trans = new Transaction(materialtDoc, "BCB: Aanpassingen in Information van Assets");

                        if (!materialtDoc.IsModifiable) 
                            trans.Start();
                    }

                    try
                    {
                        // The asset ids of the material are resolved in doelDocument, not in the
                        // working document.
                        var thermalAsset = doelDocument.GetElement(rvMat.ThermalAssetId);

                        if ((thermalAsset != null) && !string.IsNullOrEmpty(assetDescription))
                        {
                            // Written only when a description exists and the asset's Description
                            // parameter is present and writable; the structural asset below
                            // follows the same rule.
                            Parameter descPTherm = thermalAsset.LookupParameter("Description");

                            if (descPTherm != null && !descPTherm.IsReadOnly)
                                descPTherm.Set(assetDescription);
                        }

                        var structAsset = doelDocument.GetElement(rvMat.StructuralAssetId);

                        if ((structAsset != null) && !string.IsNullOrEmpty(assetDescription))
                        {
                            Parameter descPStruct = structAsset.LookupParameter("Description");
                            
                            if (descPStruct != null && !descPStruct.IsReadOnly)
                                descPStruct.Set(assetDescription);
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }

                    // Commits only a transaction this method started itself; a failure while
                    // setting the descriptions is swallowed before this point.
                    if ((trans != null) && trans.HasStarted()) 
                        trans.Commit();
                }
            }

            return rvMat;
        }

        /// <summary>
        /// Materiaalsubcategorie aanmaken, als deze nog niet in het project bestaat.
        /// </summary>
        /// <param name="doelDocument"></param>
        /// <param name="ElementMateriaal"></param>
        /// <param name="isHoofdMateriaal"></param>
        /// <param name="OverrideMateriaalSysNaam"></param>
        /// <param name="familyCategoryOverride"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.Category GeefMateriaalCategory(Document doelDocument, Material ElementMateriaal,
                                                                       bool isHoofdMateriaal, string OverrideMateriaalSysNaam,
                                                                       string familyCategoryOverride)
        {
            // The category name comes from the owner family when no override is given in a family
            // document; in all other cases the override is used as is.
            string familyCategory;

            if (string.IsNullOrWhiteSpace(familyCategoryOverride) && doelDocument.IsFamilyDocument)
            {
                var ownerFamily = doelDocument.OwnerFamily;
                familyCategory = ownerFamily.FamilyCategory.Name;
            }
            else
            {
                familyCategory = familyCategoryOverride;
            }

            Category materialCategory = null;

            var categories = doelDocument.Settings.Categories;

            // The family category is looked up by name in doelDocument.
            var familyCat = categories[familyCategory];

            // Throws when the category does not accept subcategories, before anything is created.
            if (!familyCat.CanAddSubcategory)
                throw new Exception("Geen toestemming om een materiaalsubcategorie aan te maken.");

            // An existing subcategory with this name is reused. A new one is created only if no
            // top-level category already has that name; otherwise materialCategory stays null.
            if (familyCat.SubCategories.Contains(OverrideMateriaalSysNaam))
            {
                materialCategory = familyCat.SubCategories.get_Item(OverrideMateriaalSysNaam);
            }
            else if (!categories.Contains(OverrideMateriaalSysNaam))
            {
                try
                {
                    materialCategory = categories.NewSubcategory(familyCat, OverrideMateriaalSysNaam);

                    if (materialCategory != null)
                    {
                        try
                        {
                            // Line weights use the pen numbers from DhRvCategory for projection
                            // and cut; a failure only skips the line weights and keeps the new
                            // subcategory.
                            materialCategory.SetLineWeight(DhRvCategory.PennummerAanzicht, GraphicsStyleType.Projection);
                            materialCategory.SetLineWeight(DhRvCategory.PennummerSnede, GraphicsStyleType.Cut);
                        }
                        catch (Exception e)
                        {
                            _ = e.Message;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }

            // Assigns the material even when the subcategory already had one.
            if ((materialCategory != null) && (ElementMateriaal != null))
                materialCategory.Material = ElementMateriaal;

            Document materialDocument = null;

            // Same working-document choice as in MaakMaterialVanDhg.
            foreach (Document doc in doelDocument.Application.Documents)
                if ((doc != doelDocument) && !doc.IsFamilyDocument && (doc.ActiveView != null))
                {
                    materialDocument = doc;
                    break;
                }

            if (!doelDocument.IsFamilyDocument && (materialDocument == null))
                materialDocument = doelDocument;

            if (materialDocument != null)
            {
                // Started only when the working document is not already modifiable, and committed
                // below only if this method started it.
                var trans = new Transaction(materialDocument, "materiaal subvcategorie");

                if (!materialDocument.IsModifiable) 
                    trans.Start();

                var cats = materialDocument.Settings.Categories;

                var famCat = cats[familyCategory];

                Category materialSubcat = null;

                // In the working document a missing subcategory is created and receives the
                // material, while an existing one only receives it when it has none yet.
                if (!famCat.SubCategories.Contains(OverrideMateriaalSysNaam))
                {
                    if (!famCat.CanAddSubcategory)
                        throw new Exception("Geen toestemming om een materiaalsubcategorie aan te maken.");

                    materialSubcat = materialDocument.Settings.Categories.NewSubcategory(famCat, OverrideMateriaalSysNaam);
                    materialSubcat.Material = ElementMateriaal;

                    if (materialSubcat != null)
                    {
                        try
                        {
                            materialSubcat.SetLineWeight(DhRvCategory.PennummerAanzicht, GraphicsStyleType.Projection);
                            materialSubcat.SetLineWeight(DhRvCategory.PennummerSnede, GraphicsStyleType.Cut);
                        }
                        catch (Exception e)
                        {
                            _ = e.Message;
                        }
                    }
                }
                else
                {
                    materialSubcat = famCat.SubCategories.get_Item(OverrideMateriaalSysNaam);

                    if (materialSubcat.Material == null)
                        materialSubcat.Material = ElementMateriaal;
                }

                if (trans.HasStarted()) 
                    trans.Commit();
            }

            // Returns the subcategory from doelDocument, not the one in the working document; it
            // is null when creation failed or the name was taken by a top-level category.
            return materialCategory;
        }

        // ReSharper disable once UnusedParameter.Local
        public static Parameter MaakMaterialParameter(bool IsHoofdMateriaal)
        {
            // Always returns null; the flag is not read.
            return null;
        }

        // ReSharper disable once UnusedMember.Global
        public static bool IsGrondstofMateriaal(string CadCode)
        {
            // True for any eight-character code that starts with '0' and ends with '0' to '5',
            // because the two checks differ only in positions 3 to 6.
            return IsGrondstof(CadCode) || IsVariantMateriaal(CadCode);
        }

        public static bool IsHDHGeometrieCode(string Code)
        {
            // Only length and first character are checked; for example "12345678" and "-abcdefg"
            // both give true, while a seven-character code gives false. A null code throws.
            if (Code.Length == 8)
            {
                switch (Code[0])
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case '-':
                    case '+':
                    case '=':
                    case ':':
                    case '"':
                    case ',':
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool IsGrondstof(string Code)
        {
            // Example "0AB----3": length 8, first char '0', Substring(3, 4) covers positions 3 to
            // 6 and gives "----", last char '3', so the result is true. Positions 1 and 2 are not
            // checked.
            if ((Code.Length == 8) && (Code[0] == '0') && (Code.Substring(3, 4) == "----") &&
                (Code[7] >= '0') && (Code[7] <= '5'))
                return true;

            return false;
        }

        public static bool IsVariantMateriaal(string Code)
        {
            // The mirror of IsGrondstof; for example "0AB12343" is true because positions 3 to 6
            // are "1234", not "----".
            if ((Code.Length == 8) && (Code[0] == '0') && (Code.Substring(3, 4) != "----") &&
                (Code[7] >= '0') && (Code[7] <= '5'))
                return true;

            return false;
        }

        public static DhRvGrondstofInfo GeefMateriaalUitBCB(Document Doc, Element element)
        {
            var grondstofInfo = new DhRvGrondstofInfo();

            // The elements fetched here are not kept.
            foreach (var id in element.GetMaterialIds(false))
            {
                Doc.GetElement(id);
            }

            Material elemMat = null;

            // Alleen massive elementen hebben materiaal.

            var paraGrondstofMat = element.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM);

            // elemMat stays null when the parameter's id does not resolve to a Material.
            if (null != paraGrondstofMat)
                elemMat = Doc.GetElement(paraGrondstofMat.AsElementId()) as Material;

            if (null != elemMat)
            {
                grondstofInfo.RevitMaterialName = elemMat.Name;
            }
            else
            {
                // Without a material parameter value, the material of the element's category is
                // used.
                if (element.Category != null)
                    if (element.Category.Material != null)
                        elemMat = element.Category.Material;
            }

            if (null != elemMat)
            {
                grondstofInfo.RevitMaterialName = elemMat.Name;

                var grondstofId = Guid.Empty;

                // Called with a fresh empty Guid by ref; grondstofInfo is not changed by this call
                // here.
                DhRvMatData.GeefBELNELORGrondstofDataUitMaterial(Doc, elemMat, ref grondstofId);
            }
            else
            {
                if (element.Category != null)
                    if (element.Category.Material != null)
                        grondstofInfo.RevitMaterialName = element.Category.Material.Name;
            }

            // Collects the element's ElementId parameters that ZenneZo.Utils.ParDefIsMaterial
            // accepts.
            var revitMaterialParameters = element.Parameters.Cast<Parameter>().Where(p => p.StorageType == StorageType.ElementId 
                                                                                          && ZenneZo.Utils.ParDefIsMaterial(p))
                                                            .ToList();

            // The BuiltInParameter.MATERIAL_ID_PARAM (Parameter.ParameterType.Material) is not stored in Parameters
            // So you don't find it in the previous query.

            var materialParsCount = revitMaterialParameters.Count();

            string ParameterMaterialName;

            // Only exactly one such parameter yields a name; zero or several give an empty string,
            // which never matches "Default".
            if (materialParsCount == 1)
            {
                var parameter = revitMaterialParameters[0];

                var elementId = parameter.AsElementId();

                // An id value of -1 marks an unset parameter, so the category material name is
                // used instead; it stays null if there is none.
                if (elementId.GetIdValue() != -1)
                {
                    ParameterMaterialName = (Doc.GetElement(elementId) as Material)?.Name;
                }
                else
                {
                    ParameterMaterialName = null;

                    if (element.Category != null)
                        if (element.Category.Material != null)
                            ParameterMaterialName = element.Category.Material.Name;
                }
            }
            else
            {
                ParameterMaterialName = string.Empty;
            }

            // Note: the default material, BCB parameters do not need to be filled in.
            if (ParameterMaterialName == "Default")
            {
                // The reset drops the RevitMaterialName found above and sets GrondstofId to the
                // string form of Guid.Empty.
                grondstofInfo = new DhRvGrondstofInfo
                                {
                                    GrondstofId = Guid.Empty.ToString()
                                };
            }

            // A BCB_GRONDSTOF_ID parameter overrides GrondstofId, even after the "Default" reset.
            var paraGrondstofId = element.LookupParameter("BCB_GRONDSTOF_ID");

            if (null != paraGrondstofId)
                grondstofInfo.GrondstofId = paraGrondstofId.AsString();

            return grondstofInfo;
        }
        #endregion Methods
    }
}

/*
 * Creates Revit system-family types (wall sweeps, slab edges, gutters, fascias, stair stringers
 * and carriages, railings and mullions) by duplicating an existing type of the matching category
 * and then setting its profile, material and description. NewSystemFamily picks a type name,
 * either from a copy of the shared FamilynameOpbouw or from geefUniekeSystemFamilyNaam. It gets a
 * material id from GeefMaterialIdVanBericht and calls one CreateNew* wrapper, and each wrapper
 * ends in CreateNewSweepFamily. That method finds a base type through FindSweepFamily, duplicates
 * it inside its own transaction, and then either reuses an existing type of the same name or
 * configures the new one. VoegFlipControlsToe works on a family document and the shared
 * transaction and stat fields: it commits and restarts that transaction, measures the geometry,
 * and places two flip controls beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RevitDBBImport;
using DhGeometrie;
using DhRevitCommonUI;
using LorsaLin;
using RevitDBBImport.Properties;
using AlroVik;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using DhBerichtenService;
using ZenneZo;
using FamilyBeheer;
using Autodesk.Revit.Exceptions;
using static DhRevitDBBCommon.Family.DhRvTemplateFunctionData;


namespace RevitDBBImport
{
	public partial class converteer
	{
        /// <summary>
        /// Resolves a material id in three ways. If DhgMateriaal has no id yet, it sets the target
        /// document, calls MaakMateriaal and reads MaterialId back. If that id is still null, it
        /// falls back to the polygons of the message and GeefMateriaalVanBericht. If DhgMateriaal
        /// already carries an id, that id is returned unchanged. When DhgMateriaal is null, the
        /// result is null.
        /// </summary>
        public ElementId GeefMaterialIdVanBericht(Document doc)
        {
            ElementId materialId = null;
            try
            {
                if ((DhgMateriaal!=null)&&(DhgMateriaal.MaterialId==null)) {
                    // The target document must be set before MaakMateriaal runs, so the material
                    // belongs to the document that receives the system family.
                    DhgMateriaal.doelDocument = doc;
                    Autodesk.Revit.DB.Material mat = DhgMateriaal.MaakMateriaal();
                    // The id is read from DhgMateriaal.MaterialId, not from the returned material
                    // object mat.
                    materialId = DhgMateriaal.MaterialId;
                    if (materialId == null) { 
                        DhGeGeometrie neededContent = Bericht.Inhoud.Container;
                        Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> msPolygonPerConstructie =
                            new Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen>();
                        // GeefPolygonen fills the dictionary through ref with one polygon set per
                        // pair of element and scale set from the message container.
                        GeefPolygonen(ref msPolygonPerConstructie, neededContent);
                        foreach (KeyValuePair<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> pair in msPolygonPerConstructie)
                        {
                            // GeefMateriaalVanBericht reports its result through the
                            // ElementMaterial field, so the loop checks that field after each call
                            // and stops at the first pair that yields a material.
                            GeefMateriaalVanBericht(pair, true);
                            if (ElementMaterial != null) { break; }
                        }
                        mat = ElementMaterial;
                        // IsValidObject turns false for an element that has been deleted or is
                        // otherwise invalid, so such a material gives no id.
                        if ((mat != null) && (mat.IsValidObject)) {
                            materialId = mat.Id;
                        }
                    }
                }
                else if ((DhgMateriaal != null) && (DhgMateriaal.MaterialId != null))
                {
                    materialId = DhgMateriaal.MaterialId;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is swallowed, and the method returns whatever id was assigned
                // before the throw, which may be null.
                string oepsaaevvf = ex.Message;
            }
            return materialId;
        }

        /// <summary>
        /// Chooses labels and a type name for the requested system family, then creates the type
        /// through the matching CreateNew* wrapper and returns it. None and unknown values return
        /// null. Name building works on a copy of FamilynameOpbouw, so the per-case changes to
        /// CategoryCode, NlSfbCode and HashCode do not reach the shared field.
        /// </summary>
        private Autodesk.Revit.DB.ElementType NewSystemFamily(Autodesk.Revit.DB.Document doc, ElementId ProfileFamilyId, string omschrijving, RevitSystemFamiliesTypes sysfam)
        {
            ElementType newFamilyType = null;
            // The default enum value is passed only to geefUniekeSystemFamilyNaam in the fallback
            // naming branches.
            DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie placement = default(DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie);
            if (String.IsNullOrEmpty(omschrijving))
            {
                // An empty or null description falls back to the description of the current
                // message.
                omschrijving = Bericht.Omschrijving;
            }
            // These defaults apply when no case overrides them. nlSfbCode stays "00" unless the
            // RFA-based catalog branch below replaces it.
            string nlSfbCode = "00";
            string strRevitFamily = "Wall Sweeps";
            string familyName = omschrijving;
            string categorieCode = "WallSweep";
            FamilyNameOpbouw familynameOpbouw = null;
            if (FamilynameOpbouw != null) {
                // Analyseer is switched off on the shared instance itself, before it is copied.
                // Every later change is made on the local copy.
                FamilynameOpbouw.Analyseer = false;
                familynameOpbouw = new FamilyNameOpbouw();
                familynameOpbouw.CopyFrom(FamilynameOpbouw);
                if (GebruikRfaBasis && !string.IsNullOrEmpty(RevitTypeCatalogEntry))
                {
                    // The catalog entry is appended to the description, for example "Plint " with
                    // " 70x12" becomes "Plint 70x12", and the copy gets the new description.
                    omschrijving = $"{omschrijving.Trim()} {RevitTypeCatalogEntry.Trim()}";
                    familynameOpbouw.Omschrijving = omschrijving;
                    nlSfbCode = familynameOpbouw.NlSfbCode;
                }
                // The hosting code is cleared for every system family built from the copy.
                familynameOpbouw.HostedWijzeCode = string.Empty;
            }
            // The material is resolved once before the switch, even for None, and the same id is
            // handed to every creator.
            ElementId materialId = GeefMaterialIdVanBericht(doc);
            // In each case, strRevitFamily and categorieCode feed only the fallback unique-name
            // call. The CreateNew* wrappers pass their own base type names to
            // CreateNewSweepFamily.
            switch (sysfam)
            {
                case RevitSystemFamiliesTypes.WallSweep:
                    strRevitFamily = "Wall Sweeps";
                    categorieCode = "Wall Sweep";
                    if (familynameOpbouw != null)
                    {
                        // When a name builder exists, category-specific helpers derive the name
                        // from the description and the copy, which they receive by ref.
                        familyName = GeefFamilyNaamWallSweep(omschrijving, ref familynameOpbouw);
                    }
                    else { 
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewWallSweep(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.SlabEdge:
                    strRevitFamily = "Slab Edges";
                    categorieCode = "Slab Edge";
                    if (familynameOpbouw != null)
                    {
                        familyName = GeefFamilyNaamSlabEdge(omschrijving, ref familynameOpbouw);
                    }
                    else { 
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewSlabEdge(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.RoofGutter:
                    strRevitFamily = "Gutters";
                    categorieCode = "Gutter";
                    if (familynameOpbouw != null)
                    {
                        familyName = GeefFamilyNaamRoofGutter(omschrijving, ref familynameOpbouw);
                    }
                    else { 
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewGutter(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.RoofFascia:
                    strRevitFamily = "Fascias";
                    categorieCode = "Fascia";
                    if (familynameOpbouw != null)
                    {
                        familyName = GeefFamilyNaamRoofFascia(omschrijving, ref familynameOpbouw);
                    }
                    else { 
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewFascia(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.StairStringer:
                    strRevitFamily = "Stringers";
                    categorieCode = "Stair Stringer";
                    if (familynameOpbouw != null) {
                        // Stringers, carriages and mullions do not use a helper. They set a
                        // category code and an NL-SfB code on the copy and rebuild the name
                        // directly.
                        familynameOpbouw.CategoryCode = "_STRS";
                        familynameOpbouw.NlSfbCode = "24";
                        familyName = familynameOpbouw.HerbouwFamilyName(false, true);
                    }
                    else {
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewStairStringer(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.StairCarriage:
                    strRevitFamily = "Carriages";
                    categorieCode = "Stair Carriage";
                    if (familynameOpbouw != null) {
                        familynameOpbouw.CategoryCode = "_STRS";
                        familynameOpbouw.NlSfbCode = "24";
                        familyName = familynameOpbouw.HerbouwFamilyName(false, true);
                    }
                    else {
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewStairCarriage(doc, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.Railing:
                    strRevitFamily = "Railings";
                    categorieCode = "Railing";
                    if (familynameOpbouw != null)
                    {
                        familyName = GeefFamilyNaamRailing(omschrijving, ref familynameOpbouw);
                    }
                    else {
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    // A railing needs two names: one for the handrail type and one for the railing
                    // type. Without a name builder, both are the same string.
                    string handrailName = familyName;
                    if (familynameOpbouw != null)
                    {
                        // The handrail name comes from a second copy with HashCode cleared and
                        // category "_RAIH", so the railing copy keeps its own hash and category.
                        FamilyNameOpbouw familynameOpbouwHandrail = new FamilyNameOpbouw();
                        familynameOpbouwHandrail.CopyFrom(familynameOpbouw);
                        familynameOpbouwHandrail.HashCode = string.Empty;
                        familynameOpbouwHandrail.CategoryCode = "_RAIH";
                        handrailName = familynameOpbouwHandrail.HerbouwFamilyName(false, true);
                    }
                    // The handrail type is created first and the railing type references it; see
                    // CreateNewRailing.
                    newFamilyType = CreateNewRailing(doc, handrailName, familyName, ProfileFamilyId, materialId);
                    break;
                case RevitSystemFamiliesTypes.Mullion:
                    strRevitFamily = "Mullions";
                    categorieCode = "Mullion";
                    if (familynameOpbouw != null) {
                        familynameOpbouw.CategoryCode = "_CWM";
                        familynameOpbouw.NlSfbCode = "30";
                        familyName = familynameOpbouw.HerbouwFamilyName(false, true);
                    }
                    else { 
                        familyName = geefUniekeSystemFamilyNaam(doc, omschrijving, categorieCode, Bericht.WUIDAlsString, placement, nlSfbCode, strRevitFamily, sysfam,
                        SharedFamily, HostedPlaatsingsWijze.OpElement);
                    }
                    newFamilyType = CreateNewMullion(doc, familyName, ProfileFamilyId, materialId);
                    break;
                // None and unmatched values create nothing, and the method returns null.
                case RevitSystemFamiliesTypes.None:
                    break;
                default:
                    break;
            }
            return newFamilyType;
        }

        /// <summary>
        /// Each wrapper fixes three arguments for CreateNewSweepFamily: the Revit category, a Dutch
        /// label used in the transaction name, and the base type name that FindSweepFamily looks
        /// for.
        /// </summary>
        private ElementType CreateNewSlabEdge(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_EdgeSlab, "vloerrand", "Slab Edge");
        }

        private ElementType CreateNewWallSweep(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_Cornices, "muurplint", "Wall Sweep");
        }

        private ElementType CreateNewWallReveal(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_Reveals, "muursparing", "Reveal");
        }

        private ElementType CreateNewStairStringer(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            // Stringers and carriages share the category OST_StairsStringerCarriage. They differ
            // only in the base type name, "Stringer" or "Carriage", used to find the type to
            // duplicate.
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_StairsStringerCarriage, "trapboom", "Stringer");
        }

        private ElementType CreateNewStairCarriage(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_StairsStringerCarriage, "middenboom", "Carriage");
        }

        /// <summary>
        /// Builds a railing in two transactions. First a handrail type gets the profile. Then a
        /// railing type is duplicated, and the handrail id is passed in place of a profile id, so
        /// it ends up in RAILING_RAIL_PROFILE_PARAM. If the handrail cannot be made, null is
        /// returned. If only the second step fails, the handrail transaction has already been
        /// committed.
        /// </summary>
        private ElementType CreateNewRailing(Document doc, string omshandrail, string omsrailing, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            ElementType handrail = CreateNewSweepFamily(doc, omshandrail, ProfileFamilyId, MaterialId, BuiltInCategory.OST_RailingHandRail, "handrail", "Handrail Type");
            if (handrail != null)
            {
                return CreateNewSweepFamily(doc, omsrailing, handrail.Id, MaterialId, BuiltInCategory.OST_StairsRailing, "leuning", "Railing");
            }
            return null;
        }

        private ElementType CreateNewMullion(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            // Mullions are duplicated from a base type named "Rectangular Mullion".
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_CurtainWallMullions, "kozijnstijl", "Rectangular Mullion");
        }

        private ElementType CreateNewGutter(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_Gutter, "dakgoot", "Gutter");
        }

        private ElementType CreateNewFascia(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId)
        {
            return CreateNewSweepFamily(doc, omschrijving, ProfileFamilyId, MaterialId, BuiltInCategory.OST_Fascia, "boeiboord", "Fascia");
        }

        /// <summary>
        /// Returns the first type of the category unless its FamilyName differs from familyname. In
        /// that case it prefers a type whose FamilyName or Name equals familyname, and otherwise still returns
        /// that first type. It returns null only when doc is null, the name is empty, or the
        /// category has no types.
        /// </summary>
        private ElementType FindSweepFamily(Document doc, BuiltInCategory biCat, string familyname)
        {
            ElementType sweepElementType = null;
            if ((doc == null) || String.IsNullOrEmpty(familyname)) { return sweepElementType; }
            // Collects every element type in the category, in collector order. Which type counts
            // as first therefore depends on that order.
            List<ElementType> types = new FilteredElementCollector(doc)
                .OfCategory(biCat)
                .WhereElementIsElementType()
                .Cast<ElementType>().ToList<ElementType>();

            ElementType first = types.FirstOrDefault();
            if (first != null)
            {
                sweepElementType = first;
                // Example: with familyname "Gutter" and a first type whose FamilyName is "Gutter",
                // the first type is returned at once. Otherwise the first type whose FamilyName or
                // Name equals "Gutter" wins.
                if (first.FamilyName != familyname)
                {
                    foreach (ElementType tp in types)
                    {
                        if (tp.FamilyName == familyname || tp.Name == familyname)
                        {
                            first = tp;
                            sweepElementType = first;
                            break;
                        }
                    }
                }
            }
            return sweepElementType;
        }

        /// <summary>
        /// Duplicates the base type under the name omschrijving inside one transaction and
        /// configures the copy. If the name is taken, it may return the existing type instead. It
        /// returns the configured type, the existing type, or null. When the base type is missing,
        /// it only shows a warning. A Revit OperationCanceledException ends the method quietly with
        /// whatever typeOfComponent holds.
        /// </summary>
        private ElementType CreateNewSweepFamily(Document doc, string omschrijving, ElementId ProfileFamilyId, ElementId MaterialId, BuiltInCategory biCat, string Toelichting, string strRevitFamily)
        {
            ElementType typeOfComponent = null;
            try
            {
                // The requested name is kept separately because it is used again to look up an
                // existing type after a name conflict.
                string uniekeFamilieNaam = omschrijving;
                // find exisitng sweep type
                ElementType elementType = FindSweepFamily(doc, biCat, strRevitFamily);
                if (elementType != null)
		        {
                    using (Transaction ProfileFamilyTransaction = new Autodesk.Revit.DB.Transaction(doc))
                    {
                        // The label given by the wrapper, for example "dakgoot", becomes part of
                        // the undo name of the transaction.
                        ProfileFamilyTransaction.Start($"BCB: Maak {Toelichting}");
                    
                        string msg = string.Empty;
                        bool IsDuplicate = false;
                        try
                        {
                            // Duplicate throws when the name already exists. The message is
                            // captured so that the conflict can be told apart from other failures.
                            typeOfComponent = elementType.Duplicate(omschrijving);
                            IsDuplicate = true;
                        }
                        catch (Exception e)
                        {
                            msg = e.Message;
                            IsDuplicate = false;
                        }
                        // A conflict is recognised only by the English message prefix. Any other
                        // failure leaves IsDuplicate false and leads to the rollback further down.
                        if (!IsDuplicate && msg.StartsWith("The name is already in use"))
                        {
                            FilteredElementCollector filteredElements = new FilteredElementCollector(doc);
                            // The existing type is searched among all element types by base family
                            // name and requested name.
                            typeOfComponent = Utils.GetElementTypeByName(filteredElements.OfClass(typeof(ElementType)).ToElements(), strRevitFamily, uniekeFamilieNaam);
                            IsDuplicate = typeOfComponent!=null;
                            // When an existing type is found and forcing is off, it is returned
                            // without any change. When CreateSystemFamilyForceer is on, the
                            // existing type is reconfigured in place, just like a fresh duplicate.
                            if (IsDuplicate && !CreateSystemFamilyForceer) {
                                //roll back transation
                                if (ProfileFamilyTransaction.HasStarted()) { ProfileFamilyTransaction.RollBack(); }
                                // The rollback comes first, and then the using block disposes the
                                // transaction as the method returns.
                                return typeOfComponent;
                            }
                        }
                        if (IsDuplicate)
                        {
                            try
                            {

                                // ProfileIfno
                                Parameter paraProfile = null;

                                // Only railing types are checked for the rail profile parameter.
                                // IsRailing therefore means a railing-category type that exposes
                                // that parameter.
                                if (biCat == BuiltInCategory.OST_StairsRailing)
                                {
                                    // Section Profile
                                    paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.RAILING_RAIL_PROFILE_PARAM);
                                }
                                bool IsRailing = paraProfile != null;
                                if (IsRailing) // railing  // geen railing rest
                                {
                                    try
                                    {
                                        // For railings, this id is the handrail type created by
                                        // CreateNewRailing, not a profile family.
                                        paraProfile.Set(ProfileFamilyId);

                                        // Rail Section
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.RAILING_RAIL_INSTALLATION_SECTION_PARAM);
                                        // The installation section and the alignment get fixed
                                        // integer values, and only when the parameter exists and
                                        // is writable.
                                        if ((paraProfile != null) && (!paraProfile.IsReadOnly)) { paraProfile.Set(0); }
                                        // DhSysFamDhSys_LeuningVerticaleOffset
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.RAILING_RAIL_ALIGNMENT_PARAM);
                                        if ((paraProfile != null) && (!paraProfile.IsReadOnly)) { paraProfile.Set(2); }

                                        // Rail Justification
                                        Parameter paraJustification = typeOfComponent.get_Parameter(BuiltInParameter.RAILING_RAIL_JUSTIFICATION_PARAM);
                                        // IsPlaying is set only when justification is read-only
                                        // and holds a non-zero value. This changes how the cutback
                                        // is handled below.
                                        bool IsPlaying = false;
                                        if ((paraJustification != null) && (!paraJustification.IsReadOnly))
                                        {
                                            paraJustification.Set(0); // -> Plumb up
                                        }
                                        else if ((paraJustification != null) && (Math.Abs(paraJustification.AsDouble()) > 0.00) && (paraJustification.IsReadOnly))
                                        {
                                            IsPlaying = true;
                                        }

                                        // Rail Cutback
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.RAILING_RAIL_LATERAL_OFFSET_PARAM);
                                        if ((paraProfile != null) && (!paraProfile.IsReadOnly))
                                        {
                                            // When IsPlaying is set, the cutback is first set to 1
                                            // and justification is checked again for writability
                                            // and set to 0. The cutback is then set to 0 on both
                                            // paths, so it always ends at 0 when writable.
                                            if (IsPlaying)
                                            {
                                                paraProfile.Set(1); // 1 = Free
                                                if ((paraJustification != null) && (!paraJustification.IsReadOnly))
                                                {
                                                    paraJustification.Set(0); // -> Plumb up
                                                }
                                            }
                                            paraProfile.Set(0);         // Afstand leuning van metselwerk
                                        }

                                        // rail structure ongelijke leuningafstemming Afmdegelijk
                                        try
                                        {
                                            // Removes every non-continuous rail by repeatedly
                                            // deleting index 0 and reading the count again until
                                            // it reaches zero, so no index can go stale as the
                                            // list shrinks. Failures here are ignored and do not
                                            // stop the transaction.
                                            Autodesk.Revit.DB.Architecture.RailingType rt = typeOfComponent as Autodesk.Revit.DB.Architecture.RailingType;
                                            if (rt != null)
                                            {
                                                Autodesk.Revit.DB.Architecture.NonContinuousRailStructure nonContinuousRailStructure = rt.RailStructure;
                                                int rfm = nonContinuousRailStructure.GetNonContinuousRailCount();
                                                while (rfm > 0)
                                                {
                                                    nonContinuousRailStructure.RemoveNonContinuousRail(0);
                                                    rfm = nonContinuousRailStructure.GetNonContinuousRailCount();
                                                }
                                            }
                                        }
                                        catch (Exception rse)
                                        {
                                            string rsm = rse.Message;
                                        }
                                    }
                                    catch (Exception ok)
                                    {
                                        // A failure anywhere in the railing block skips the
                                        // remaining railing settings, but the transaction is still
                                        // committed later.
                                        string chk = ok.Message;
                                    }
                                }
                                // eind rail structure ongelijke leuningafstemming Afmdegelijk
                                if (!IsRailing)
                                {
                                    // Sweep Profile
                                    paraProfile = null;
                                    // The profile parameter is searched in this order: a built-in
                                    // parameter for gutters, fascias or slab edges; then "Profile"
                                    // by name; then STRUCTURAL_SECTION_SHAPE; then "Section
                                    // Profile" by name. The first one found is used.
                                    if (biCat == BuiltInCategory.OST_Gutter)
                                    {
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.GENERIC_PROFILE);
                                    }
                                    else if (biCat == BuiltInCategory.OST_Fascia)
                                    {
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.FASCIA_PROFILE);
                                    }
                                    else if (biCat == BuiltInCategory.OST_EdgeSlab)
                                    {
                                        paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.SLAB_EDGE_PROFILE);
                                    }
                                    if (paraProfile == null)
                                    {
                                        paraProfile = typeOfComponent.LookupParameter("Profile");
                                        if (paraProfile == null)
                                        {
                                            paraProfile = typeOfComponent.get_Parameter(BuiltInParameter.STRUCTURAL_SECTION_SHAPE);
                                            if (paraProfile == null)
                                            {
                                                paraProfile = typeOfComponent.LookupParameter("Section Profile");
                                            }
                                        }
                                    }
                                    if ((paraProfile != null) && (doc.GetElement(ProfileFamilyId).IsValidObject))
                                    {
                                        try
                                        {
                                            // A failed profile assignment is swallowed, so the
                                            // type keeps the profile of its base type.
                                            paraProfile.Set(ProfileFamilyId);
                                        }
                                        catch (Exception bgh)
                                        {
                                            string aft = bgh.Message;
                                        }
                                    }

                                    // Materiaal instellen
                                    Parameter paraMateriaal;
                                    // The material is set only when an id was resolved: through
                                    // ALL_MODEL_MATERIAL, or else a parameter named "Material".
                                    if (MaterialId != null)
                                    {
                                        paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.ALL_MODEL_MATERIAL);
                                        if (paraMateriaal == null)
                                        {
                                            paraMateriaal = typeOfComponent.LookupParameter("Material");
                                        }
                                        if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly)) { paraMateriaal.Set(MaterialId); }
                                    }

                                    // Automatisch dockings genereren in trapbomen uitschakelen
                                    if (biCat == BuiltInCategory.OST_StairsStringerCarriage)
                                    {
                                        // The variable is reused here for a parameter that has
                                        // nothing to do with material. On stringer and carriage
                                        // types, this underside finish parameter is set to -1.
                                        paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.STAIRS_STRINGER_UNDERSIDE_FINISH);
                                        if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly))
                                        {
                                            paraMateriaal.Set(-1);
                                        }
                                    }

                                    // Iets dergelijks in handrails ook
                                    if (biCat == BuiltInCategory.OST_RailingHandRail)
                                    {
                                        // On handrail types, the baluster snap and prefix lengths
                                        // are set to 0, and the priority element is cleared with
                                        // InvalidElementId, each only when writable.
                                        paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.HANDRAIL_BALUSTER_SNAP_LENGTH);
                                        if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly))
                                        {
                                            paraMateriaal.Set(0);
                                        }
                                        paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.HANDRAIL_BALUSTER_PREFIX_LENGTH);
                                        if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly))
                                        {
                                            paraMateriaal.Set(0);
                                        }
                                        paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.HANDRAIL_BALUSTER_PRIORITY_ELEM_ID);
                                        if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly))
                                        {
                                            paraMateriaal.Set(ElementId.InvalidElementId);
                                        }
                                    }

                                    // en de description
                                    paraMateriaal = typeOfComponent.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION);
                                    if (paraMateriaal == null)
                                    {
                                        paraMateriaal = typeOfComponent.LookupParameter("Description");
                                    }
                                    // SetValueString writes the description as text, so the
                                    // description of the type matches the name it was given.
                                    if ((paraMateriaal != null) && (!paraMateriaal.IsReadOnly)) { paraMateriaal.SetValueString(omschrijving); }
                                }

                                // This call receives the project document field and the base type
                                // found by FindSweepFamily, not doc and the duplicate. It runs for
                                // railings and for the other categories alike.
                                KoppelSystemFamParameters(this.ProjectDocument, elementType);
                            }
                            catch (Exception iff)
                            {
                                string ertg = iff.Message;
                            }
                            // The commit happens even if the configuration threw part way through,
                            // so a partly configured type can remain.
                            if (ProfileFamilyTransaction.HasStarted()) { ProfileFamilyTransaction.Commit(); }
                        }
                        else
                        {
                            // This branch is reached when the duplicate fails for a reason other
                            // than a name conflict, or when the conflicting type cannot be found.
                            // The method then returns null.
                            ProfileFamilyTransaction.RollBack();
                        }
                    }
	            }
                else
                {
                    // The warning names the missing base type and tells the user how to bring it
                    // into the project.
                    TaakDialoogTonen("Waarschuwing", $"Een system-family kan niet gemaakt worden omdat de basisfamily '{strRevitFamily}' in dit project ontbreekt.\n\nDeze family kan worden verkregen uit het SOLRADEX projectsjabloon.  Gebruik hiervoor eventueel het Revit commando 'Transfer Project Standards'.", "'" + strRevitFamily + "' ontbreekt.");
                }
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
            return typeOfComponent;
        }

        /// <summary>
        /// Places two flip controls in a family document, beside the bounding box of its geometry.
        /// On the first call (BoundingBox null), it commits the shared transaction, restarts it,
        /// and measures the solid geometry. The box it returns lets a later call skip that work and
        /// place controls directly. If the commit or restart fails, it returns null after rolling
        /// back.
        /// </summary>
        public BoundingBoxXYZ VoegFlipControlsToe(BoundingBoxXYZ BoundingBox, Document famDocument)
        {
            BoundingBoxXYZ xyz = null;
            if (BoundingBox == null)   // create flipcontrols alleen bij de eerste aanmaak
            {
                // einde transactie
                if (transaction != null)
                {

                    try
                    {
                        // A warning preprocessor is attached before the commit, so failures raised
                        // while committing go to that handler.
                        FailureHandlingOptions fh = transaction.GetFailureHandlingOptions();
                        warning war = new warning();
                        fh.SetFailuresPreprocessor(war);
                        transaction.SetFailureHandlingOptions(fh);
                    
                        stat = transaction.Commit();

                        // This runs after the commit, on the family document, using the
                        // preprocessor instance that handled that commit.
                        war.UnjoinCantKeepJoined(famDocument);

                        // Transactie opnieuw starten...
                        transaction = new Autodesk.Revit.DB.Transaction(famDocument);
                        // The new transaction is left open. Committing it is up to the code that
                        // owns the transaction field, and the flip controls below are created
                        // inside it.
                        stat = transaction.Start("BCB: Plaats flipcontrols");
                    }
                    catch (Exception ex)
                    {
                        // After a failure, the dialog is shown, the transaction is rolled back and
                        // disposed, and the method returns null without placing controls.
                        GeefExceptionDialoog(ex);

                        stat = transaction.RollBack();
                        transaction.Dispose();
                        return xyz;
                    }
                }

                // in de family een transactie openen en een flipcontrol plaatsen
                FilteredElementCollector fec = new FilteredElementCollector(famDocument);
                // The bounding boxes are measured in the first 3D view found. Without a 3D view,
                // BoundingBox stays null and no controls are placed.
                List<Element> eListView3D = fec.OfClass(typeof(View3D)).ToElements().ToList<Element>();
                if (eListView3D.Count > 0)
                {
                    View view = eListView3D.First<Element>() as View;
                    FilteredElementCollector fecSoorten = new FilteredElementCollector(famDocument);
                    IList<Element> gList = fecSoorten.WhereElementIsNotElementType().ToElements();
                    Options options = famDocument.Application.Create.NewGeometryOptions();
                    options.ComputeReferences = true;
                    BoundingBoxXYZ newbbox = null;
                    foreach (Element e in gList)
                    {
                        newbbox = null;
                        if (e is GenericForm)
                        {
                            GenericForm gf = e as GenericForm;
                            // Generic forms that are voids, or that belong to the "Hidden Lines"
                            // category, are left out of the measurement.
                            if ((!gf.IsSolid) ||
                                (gf.Category != null && gf.Category.Name.Equals("Hidden Lines"))) continue;
                            newbbox = gf.get_BoundingBox(view);
                        }
                        else if (e is Instance)
                        {
                            newbbox = e.get_BoundingBox(view);
                        }
                        if (newbbox != null)
                        {
                            // The first box found is used as the running union and is widened in
                            // place. For example, X 0..2 combined with X -1..1 gives X -1..2, and
                            // Y and Z are handled the same way.
                            if (BoundingBox == null) BoundingBox = newbbox;
                            double xmin = Math.Min(BoundingBox.Min.X, newbbox.Min.X);
                            double xmax = Math.Max(BoundingBox.Max.X, newbbox.Max.X);
                            double ymin = Math.Min(BoundingBox.Min.Y, newbbox.Min.Y);
                            double ymax = Math.Max(BoundingBox.Max.Y, newbbox.Max.Y);
                            double zmin = Math.Min(BoundingBox.Min.Z, newbbox.Min.Z);
                            double zmax = Math.Max(BoundingBox.Max.Z, newbbox.Max.Z);
                            BoundingBox.set_Bounds(0, (new XYZ(xmin, ymin, zmin)));
                            BoundingBox.set_Bounds(1, (new XYZ(xmax, ymax, zmax)));
                        }
                    }
                }
            }
            // A box passed in skips the commit and the measurement and comes straight here. The
            // controls are placed in the first plan view of the family.
            if (BoundingBox != null)
            {
                FilteredElementCollector fec = new FilteredElementCollector(famDocument);
                List<Element> eListView3D = fec.OfClass(typeof(ViewPlan)).ToElements().ToList<Element>();
                View view = eListView3D.First<Element>() as View;
                // flipcontrol X
                XYZ xyz1 = new XYZ(BoundingBox.Max.X + Utils.MToF(100), (BoundingBox.Max.Y + BoundingBox.Min.Y) * 0.5, 0);
                famDocument.FamilyCreate.NewControl(ControlShape.NS, view, xyz1);
                // flipcontrol Y
                xyz1 = new XYZ((BoundingBox.Max.X + BoundingBox.Min.X) * 0.5, BoundingBox.Min.Y - Utils.MToF(100), 0);
                famDocument.FamilyCreate.NewControl(ControlShape.WE, view, xyz1);
            }
            // The box is returned so that the caller can pass it back in on later calls.
            xyz = BoundingBox;
            return xyz;
        }// VoegFlipControlsToe
	}
}//namespace RevitDBBImport

/*
 * Finds or creates a named subcategory under a named category, first in the given document and
 * then in a project document. The project document is another open non-family document with an
 * active view, or else the given document itself when it is a project. New subcategories get the
 * projection and cut line weights from the static pen numbers. Failures while creating on the
 * family side are swallowed, but a category that does not allow subcategories throws. The
 * subcategory from the given document is returned if found or created; otherwise the one from the
 * project side is returned.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using DhAppDhInfoLos;
using SolbeDex;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DhRevitDBBCommon.Family
{
    [Transaction(TransactionMode.Manual)]
    public class DhRvCategory
    {
        #region publicProperties
        /// <summary>
        /// Projection line weight given to every subcategory created here. DhRvPenAanMateriaal also
        /// returns it as its default pen. The field is public, static and writable, so changing it
        /// affects all later calls.
        /// </summary>
        public static int PennummerAanzicht = 1;
        /// <summary>
        /// Cut line weight given to every subcategory created here.
        /// </summary>
        public static int PennummerSnede = 3;
        public static int PennummerClearanceZone = 5;
        #endregion

        /// <summary>
        /// Maak een subcategory in een familie.
        /// </summary>
        /// <param name="doelDocument"></param>
        /// <param name="FamilyCategoryName"></param>
        /// <param name="SubCatNaam"></param>
        /// <returns></returns>
        public static Autodesk.Revit.DB.Category GeefSubCategory(
            Autodesk.Revit.DB.Document doelDocument,
            string FamilyCategoryName,
            string SubCatNaam)
        {
            Autodesk.Revit.DB.Category dieFamilySubCategory = null;

            // A null or invalid document, or an empty subcategory name, returns null before any
            // lookup. FamilyCategoryName itself is not checked.
            if (string.IsNullOrEmpty(SubCatNaam) || doelDocument == null || (!doelDocument.IsValidObject))
            {
                return dieFamilySubCategory;
            }

            Categories famCategories = doelDocument.Settings.Categories;
            Autodesk.Revit.DB.Category famOhfCategory = famCategories.get_Item(FamilyCategoryName);
            // This check runs before the existence check, so a category that does not allow
            // subcategories throws even when the subcategory already exists.
            if (!famOhfCategory.CanAddSubcategory)
            {
                throw new System.Exception("Geen toestemming om een subcategorie aan te maken.");
            }

            // Categorie van Doelc ohf1215 Ophanging
            if (famOhfCategory.SubCategories.Contains(SubCatNaam))
            {
                dieFamilySubCategory = famOhfCategory.SubCategories.get_Item(SubCatNaam);
            }
            else
            {
                // Creation is skipped when the name already exists among the document's
                // categories. The result then stays null, and the project-side step below may
                // still supply it.
                if (!famCategories.Contains(SubCatNaam))
                {
                    try
                    {
                        // Exceptions from creation or from setting line weights are caught and
                        // dropped. A failure leaves the result null, or leaves a subcategory with
                        // default weights, instead of ending the call.
                        dieFamilySubCategory = famCategories.NewSubcategory(famOhfCategory, SubCatNaam);
                        // Nieuwe categorie ohf1215 opties

                        if (dieFamilySubCategory != null)
                        {
                            try
                            {
                                dieFamilySubCategory.SetLineWeight(PennummerAanzicht, GraphicsStyleType.Projection);
                                dieFamilySubCategory.SetLineWeight(PennummerSnede, GraphicsStyleType.Cut);
                            }
                            catch (Exception fout)
                            {
                                var foutMsg = fout.Message;
                            }
                        }
                    }
                    catch (Exception fout)
                    {
                        fout.ToString();
                    }
                }
            }

            // Controleer of doelDocument een familie document is
            // Zoek actieve document
            Autodesk.Revit.DB.Document doelRootDocument = null;
            // Takes the first other open document that is not a family document and has an active
            // view. The subcategory is also added to that project.
            foreach (Autodesk.Revit.DB.Document dieDoc in doelDocument.Application.Documents)
            {
                if (dieDoc != doelDocument && (!dieDoc.IsFamilyDocument) && dieDoc.ActiveView != null)
                {
                    doelRootDocument = dieDoc;
                    break;
                }
            }

            // When the given document is itself a project and no other project qualifies, the
            // project-side step works on the given document.
            if (doelDocument.IsFamilyDocument == false && doelRootDocument == null)
            {
                doelRootDocument = doelDocument;
            }

            // Maak, mits toegestaan, in het project en in de familie, een nieuwe subcategorie aan
            if (doelRootDocument != null)
            {
                Transaction ClosingTransaction = null;
                // A transaction is started only if the document is not already modifiable. Inside
                // a caller's transaction the changes join it, and nothing is committed here.
                if (!doelRootDocument.IsModifiable)
                {
                    ClosingTransaction = new Transaction(doelRootDocument, "BCB: Subcategorie " + SubCatNaam);
                    ClosingTransaction.Start();
                }

                var famCategories2 = doelRootDocument.Settings.Categories;
                var famOhfCategory2 = famCategories2.get_Item(FamilyCategoryName);
                Autodesk.Revit.DB.Category NewCategory = null;

                // The existence check accepts the exact name or its lower-case form, so
                // "Ophanging" also matches an existing "ophanging". The else branch then looks up
                // only the exact name.
                var LowerCaseSubCatNaam = SubCatNaam.ToLower();
                var maakSubCategorieAan = (!famOhfCategory2.SubCategories.Contains(SubCatNaam) &&
                        (!famOhfCategory2.SubCategories.Contains(LowerCaseSubCatNaam)));
                if (maakSubCategorieAan)
                {
                    // Categorie van Doelc ohf1215 Ophanging
                    if (!famOhfCategory2.CanAddSubcategory)
                    {
                        // The transaction is rolled back before throwing, so the project is not
                        // left with a transaction open.
                        if(ClosingTransaction!=null && ClosingTransaction.HasStarted())
                        {
                            ClosingTransaction.RollBack();
                        }
                        throw new System.Exception("Geen toestemming om een subcategorie aan te maken.");
                    }

                    NewCategory = doelRootDocument.Settings.Categories.NewSubcategory(
                        famOhfCategory2, SubCatNaam);

                    if(NewCategory!=null)
                    {
                        // Nieuwe categorie ohf1215 opties
                        try
                        {
                            NewCategory.SetLineWeight(PennummerAanzicht, GraphicsStyleType.Projection);
                            NewCategory.SetLineWeight(PennummerSnede, GraphicsStyleType.Cut);

                        }
                        catch(Exception fout)
                        {
                            var foutMsg=fout.Message;
                        }
                    }
                }
                else
                {
                    NewCategory = famOhfCategory2.SubCategories.get_Item(SubCatNaam);
                }

                if (ClosingTransaction != null && ClosingTransaction.HasStarted())
                    ClosingTransaction.Commit();

                // The family-side subcategory takes priority. The project one is returned only
                // when the family step produced none.
                if ((NewCategory != null) && (dieFamilySubCategory == null))
                {
                    dieFamilySubCategory = NewCategory;
                }
            }
            return dieFamilySubCategory;
        }
    }
}

/*
 * Selects, in the active Revit document, every generic form whose visibility settings show it at a
 * given detail level, with one command each for coarse, medium and fine. Each command collects all
 * GenericForm elements, keeps those whose visibility flag for its level is set, and hands their
 * ids to the active UI document as the new selection. ParamData and RfaData are plain data holders
 * that the commands do not use.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Interop;
using TelviRioCommonUI;

namespace SelriVo
{
    /// <summary>
    /// Property bag describing one family parameter: name, group and type ids, formula state,
    /// storage type, element id and associated parameters.
    /// </summary>
    public class ParamData
    {
        public string Naam { get; set; }
        public ForgeTypeId ParamGroupId { get; set; }
        public ForgeTypeId ParamTypeId { get; set; }
        public bool IsDeterminedByFormula { get; set; }
        public bool IsInstance { get; set; }
        /// <summary>
        /// Backing field for IsSharedParameter, so a new ParamData reports a non-shared parameter
        /// until the flag is set.
        /// </summary>
        private bool m_IsSharedParameter = false;
        public bool IsSharedParameter
        {
            get { return m_IsSharedParameter; }
            set { this.m_IsSharedParameter = value; }
        }
        public bool IsReadOnly { get; set; }
        public bool IsLocked { get; set; }
        public string Formule { get; set; }
        public StorageType StorageType { get; set; }
        public ElementId Id { get; set; }
        public ParameterSet AssociatedParameters { get; set; }
    }

    /// <summary>
    /// Groups four sets of names; the constructor stores the given set references as they are, so
    /// changes to those sets show through this object.
    /// </summary>
    class RfaData
    {
        public HashSet<string> SubCategories;
        public HashSet<string> Materialen;
        public HashSet<string> ReferencePlanes;
        public HashSet<string> FamilyParameters;
        public RfaData(HashSet<string> subCatagories, HashSet<string> materialen, HashSet<string> referenceplanes, HashSet<string> famParams)
        {
            this.SubCategories = subCatagories;
            this.Materialen = materialen;
            this.ReferencePlanes = referenceplanes;
            this.FamilyParameters = famParams;
        }
    }

    /// <summary>
    /// Execute only reads elements and changes the selection, so no transaction is started.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SelectCoarse : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
                FilteredElementCollector collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);

                // The OfClass filter means every returned element is a GenericForm, so the cast
                // below does not yield null.
                IList<Element> genericFormElements = collector.OfClass(typeof(GenericForm)).ToElements();
                var genericFormElementIds = new List<ElementId>();

                foreach (var element in genericFormElements)
                { 
                    var genericForm = element as GenericForm;
                    // Forms whose visibility settings hide them at coarse detail are left out of
                    // the selection.
                    if (genericForm.GetVisibility().IsShownInCoarse)
                    {
                        genericFormElementIds.Add(genericForm.Id);
                    }
                }
                // The collected ids replace the user's current selection rather than adding to it.
                commandData.Application.ActiveUIDocument.SetElementIds(genericFormElementIds);

                return Result.Succeeded;
        }
    }

    /// <summary>
    /// Same steps as SelectCoarse, but filters on the medium detail flag instead.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SelectMedium : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
                FilteredElementCollector collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);

                IList<Element> genericFormElements = collector.OfClass(typeof(GenericForm)).ToElements();
                var genericFormElementIds = new List<ElementId>();

                foreach (var element in genericFormElements)
                {
                    var genericForm = element as GenericForm;
                    // A form shown at both coarse and medium is picked by either command, since
                    // each flag is checked on its own.
                    if (genericForm.GetVisibility().IsShownInMedium)
                    {
                        genericFormElementIds.Add(genericForm.Id);
                    }
                }
                commandData.Application.ActiveUIDocument.SetElementIds(genericFormElementIds);

                return Result.Succeeded;
        }
    }

    /// <summary>
    /// Same steps as SelectCoarse, but filters on the fine detail flag instead.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SelectFine : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message, ElementSet elements)
        {
                FilteredElementCollector collector = new FilteredElementCollector(commandData.Application.ActiveUIDocument.Document);

                IList<Element> genericFormElements = collector.OfClass(typeof(GenericForm)).ToElements();
                var genericFormElementIds = new List<ElementId>();

                foreach (var element in genericFormElements)
                {
                    var genericForm = element as GenericForm;
                    if (genericForm.GetVisibility().IsShownInFine)
                    {
                        genericFormElementIds.Add(genericForm.Id);
                    }
                }
                // Replaces the current selection with the forms shown at fine detail.
                commandData.Application.ActiveUIDocument.SetElementIds(genericFormElementIds);

                return Result.Succeeded;
        }
    }
}

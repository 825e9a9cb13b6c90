// Stand-in for the Revit API's views (Autodesk.Revit.DB): plan, 3D, section, drafting, schedule and sheet
// views with their names, scale, detail level, hidden categories and elements, and viewports on sheets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        /// <summary>
        /// Always true in this stub, whatever the category; Revit returns false for categories
        /// whose graphics the view cannot override.
        /// </summary>
        public bool IsCategoryOverridable(ElementId c) => true;
        /// <summary>
        /// Both work-plane calls do nothing here, while Revit shows or hides the active work plane
        /// in the view.
        /// </summary>
        public void ShowActiveWorkPlane() { }
        public void HideActiveWorkPlane() { }
        internal readonly HashSet<ElementId> mVerborgenCategorieen = new HashSet<ElementId>();
        internal readonly HashSet<ElementId> mVerborgen = new HashSet<ElementId>();
        int mSchaal = 100;
        ViewDetailLevel mDetail = ViewDetailLevel.Medium;
        public ViewType ViewType { get; internal set; }
        public int Scale { get => mSchaal; set => Zet(() => mSchaal, v => mSchaal = v, value); }
        public ViewDetailLevel DetailLevel { get => mDetail; set => Zet(() => mDetail, v => mDetail = v, value); }
        public DisplayStyle DisplayStyle { get; set; } = DisplayStyle.HLR;
        public ViewDiscipline Discipline { get; set; } = ViewDiscipline.Architectural;
        public bool IsTemplate { get; internal set; }
        public bool CanBePrinted => !IsTemplate && ViewType != ViewType.Schedule && ViewType != ViewType.ProjectBrowser && ViewType != ViewType.SystemBrowser;
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public Level GenLevel => Document.GetElement(LevelId) as Level;
        public SketchPlane SketchPlane { get; set; }
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;
        public XYZ UpDirection { get; internal set; } = XYZ.BasisY;
        public XYZ RightDirection => UpDirection.CrossProduct(ViewDirection);
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ();
        public bool CropBoxActive { get; set; }
        public bool CropBoxVisible { get; set; }
        public string Title => Name;
        /// <summary>
        /// A new empty box in this stub; Revit gives the view's outline in paper space.
        /// </summary>
        public BoundingBoxUV Outline => new BoundingBoxUV();
        public void SetCategoryHidden(ElementId c, bool verborgen)
        {
            bool was = mVerborgenCategorieen.Contains(c);
            Document.Wijzig(() => { if (verborgen) mVerborgenCategorieen.Add(c); else mVerborgenCategorieen.Remove(c); }, () => { if (was) mVerborgenCategorieen.Add(c); else mVerborgenCategorieen.Remove(c); });
        }
        public void HideElements(ICollection<ElementId> ids) { var n = ids.Where(i => !mVerborgen.Contains(i)).ToList(); Document.Wijzig(() => mVerborgen.UnionWith(n), () => mVerborgen.ExceptWith(n)); }
        public void UnhideElements(ICollection<ElementId> ids) { var n = ids.Where(mVerborgen.Contains).ToList(); Document.Wijzig(() => mVerborgen.ExceptWith(n), () => mVerborgen.UnionWith(n)); }
        public ElementId Duplicate(ViewDuplicateOption o)
        {
            var kopie = (View)MemberwiseClone();
            kopie.Naam = Name + " Copy 1";
            kopie.mParameters = mParameters.Select(p => new Parameter(kopie, p.Definition, p.Waarde)).ToList();
            return Document.Voegtoe(kopie).Id;
        }
        /// <summary>
        /// Ignored in this stub; Revit applies the overrides to that category in the view.
        /// </summary>
        public void SetCategoryOverrides(ElementId c, OverrideGraphicSettings o) { }

        internal static T Maak<T>(Document d, string naam, ViewType soort, ElementId type) where T : View, new() =>
            d.Voegtoe(new T { Naam = naam, ViewType = soort, mTypeId = type, Category = d.Categorie(BuiltInCategory.OST_Views) });
    }

    public enum DisplayStyle { Undefined, HLR, Rendering, Realistic }
    public enum ViewDuplicateOption { Duplicate, WithDetailing }

    public class OverrideGraphicSettings
    {
        public OverrideGraphicSettings SetSurfaceTransparency(int t) => this;
        public OverrideGraphicSettings SetHalftone(bool h) => this;
    }

    public enum ViewFamily { Invalid, ThreeDimensional, Schedule, Sheet, FloorPlan, CeilingPlan, AreaPlan, StructuralPlan, Section, Detail, Elevation, Drafting, Legend }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get; internal set; }
    }

    public class ViewPlan : View
    {
        public AreaScheme AreaScheme { get; internal set; }
        PlanViewRange mBereik = new PlanViewRange();
        public void SetViewRange(PlanViewRange r) => Zet(() => mBereik, v => mBereik = v, r);
        public static ViewPlan Create(Document d, ElementId type, ElementId niveau)
        {
            var v = Maak<ViewPlan>(d, d.GetElement(niveau)?.Name ?? "Plan", ViewType.FloorPlan, type);
            v.LevelId = niveau;
            return v;
        }
        public static ViewPlan CreateAreaPlan(Document d, ElementId schema, ElementId niveau)
        {
            // The scheme argument is ignored, so AreaScheme stays null; Revit ties the new area
            // plan to that area scheme.
            var v = Maak<ViewPlan>(d, d.GetElement(niveau)?.Name ?? "Area plan", ViewType.AreaPlan, ElementId.InvalidElementId);
            v.LevelId = niveau;
            return v;
        }
        public PlanViewRange GetViewRange() => mBereik;
    }

    public class PlanViewRange
    {
        readonly Dictionary<PlanViewPlane, double> mVerschuiving = new Dictionary<PlanViewPlane, double>();
        readonly Dictionary<PlanViewPlane, ElementId> mNiveau = new Dictionary<PlanViewPlane, ElementId>();
        public void SetOffset(PlanViewPlane p, double w) => mVerschuiving[p] = w;
    }
    public enum PlanViewPlane { TopClipPlane, CutPlane }

    public class View3D : View
    {
        public bool IsLocked { get; internal set; }
        public bool IsPerspective { get; internal set; }
        public bool IsSectionBoxActive { get; set; }
        public BoundingBoxXYZ GetSectionBox() => CropBox;
        public void SetSectionBox(BoundingBoxXYZ b) => CropBox = b;
        public void SetOrientation(ViewOrientation3D o) { Origin = o.EyePosition; UpDirection = o.UpDirection; ViewDirection = o.ForwardDirection.Negate(); }
        public static View3D CreateIsometric(Document d, ElementId type) => Maak<View3D>(d, "{3D}", ViewType.ThreeD, type);
        public static View3D CreatePerspective(Document d, ElementId type) { var v = Maak<View3D>(d, "3D View", ViewType.ThreeD, type); v.IsPerspective = true; return v; }
    }

    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ oog, XYZ omhoog, XYZ vooruit) { EyePosition = oog; UpDirection = omhoog; ForwardDirection = vooruit; }
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public class ViewSection : View
    {
        public static ViewSection CreateSection(Document d, ElementId type, BoundingBoxXYZ kader)
        {
            var v = Maak<ViewSection>(d, "Section", ViewType.Section, type);
            v.CropBox = kader;
            v.ViewDirection = kader.Transform.BasisZ;
            v.UpDirection = kader.Transform.BasisY;
            v.Origin = kader.Transform.Origin;
            return v;
        }
    }

    public class ViewDrafting : View
    {
        public static ViewDrafting Create(Document d, ElementId type) => Maak<ViewDrafting>(d, "Drafting View", ViewType.DraftingView, type);
    }

    public class TableView : View { }
    public class ViewSchedule : TableView
    {
        public bool IsInternalKeynoteSchedule => false;
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
        public TableData GetTableData() => new TableData();
        public bool IsTitleblockRevisionSchedule => false;
    }

    public class ViewSheet : View
    {
        /// <summary>
        /// The option is ignored: only the sheet is copied, with none of its placed views, whereas
        /// Revit duplicates placed views for the options that ask for it.
        /// </summary>
        public ElementId Duplicate(SheetDuplicateOption o)
        {
            var kopie = (ViewSheet)Document.GetElement(Duplicate(ViewDuplicateOption.Duplicate));
            kopie.SheetNumber = SheetNumber + "-1";
            return kopie.Id;
        }
        public bool CanBeDuplicated(SheetDuplicateOption o) => true;
        /// <summary>
        /// No revisions in this stub: the current revision is always invalid and the revision
        /// number on the sheet always empty.
        /// </summary>
        public ElementId GetCurrentRevision() => ElementId.InvalidElementId;
        public string GetRevisionNumberOnSheet(ElementId r) => "";
        string mNummer = "";
        public string SheetNumber { get => mNummer; set => Zet(() => mNummer, v => mNummer = v, value); }
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(Document.Elementen.OfType<Viewport>().Where(p => p.SheetId == Id).Select(p => p.ViewId));
        public ICollection<ElementId> GetAllViewports() => Document.Elementen.OfType<Viewport>().Where(p => p.SheetId == Id).Select(p => p.Id).ToList();
        public static ViewSheet Create(Document d, ElementId titelblok)
        {
            var v = Maak<ViewSheet>(d, "Unnamed", ViewType.DrawingSheet, titelblok);
            v.SheetNumber = "A" + (d.Elementen.OfType<ViewSheet>().Count());
            return v;
        }
    }

    public class Viewport : Element
    {
        ViewportRotation mDraaiing;
        public ViewportRotation Rotation { get => mDraaiing; set => Zet(() => mDraaiing, v => mDraaiing = v, value); }
        XYZ mMidden = XYZ.Zero;
        public ElementId SheetId { get; internal set; }
        public ElementId ViewId { get; internal set; }
        public XYZ GetBoxCenter() => mMidden;
        public void SetBoxCenter(XYZ p) => Zet(() => mMidden, v => mMidden = v, p);
        /// <summary>
        /// Checks only that both elements exist, the view is no sheet and no viewport shows it yet;
        /// Revit also refuses templates and schedules and lets a legend go on several sheets.
        /// </summary>
        public static bool CanAddViewToSheet(Document d, ElementId blad, ElementId view) =>
            d.GetElement(blad) is ViewSheet && d.GetElement(view) is View v && !(v is ViewSheet) && !d.Elementen.OfType<Viewport>().Any(p => p.ViewId == view);
        public static Viewport Create(Document d, ElementId blad, ElementId view, XYZ punt)
        {
            if (!CanAddViewToSheet(d, blad, view)) throw new Exceptions.ArgumentException("The view cannot be placed on the sheet.");
            return d.Voegtoe(new Viewport { SheetId = blad, ViewId = view, mMidden = punt, OwnerViewId = blad, Naam = d.GetElement(view).Name, Category = d.Categorie(BuiltInCategory.OST_Viewports) });
        }
    }
}

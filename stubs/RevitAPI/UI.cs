// Stand-in for the Revit API's user-interface side (Autodesk.Revit.UI and .UI.Selection, .UI.Events), the
// add-in attributes (Autodesk.Revit.Attributes) and the application (Autodesk.Revit.ApplicationServices).
// The ribbon records its tabs, panels and buttons for the host to list; dialogs write to the console
// and give the answer a user who closes them gives; the selection hands out what the host selected,
// and a pick with nothing (more) to pick ends as the user's Escape does.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Automatic, Manual, ReadOnly }
    public enum RegenerationOption { Automatic, Manual }
    public enum JournalingMode { UsingCommandData, NoCommandData, UserChoice }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode m) { Mode = m; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption o) { Option = o; }
        public RegenerationOption Option { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode m) { Mode = m; }
        public JournalingMode Mode { get; }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        public DB.AddInId ActiveAddInId { get; internal set; } = new DB.AddInId(Guid.Empty);
        public void PurgeReleasedAPIObjects() { }
        internal readonly List<Document> mDocumenten = new List<Document>();
        public string VersionNumber { get; set; } = "2024";
        public string VersionName => "Autodesk Revit " + VersionNumber;
        public string Username { get; set; } = Environment.UserName;
        public string SharedParametersFilename { get; set; } = "";
        public string FamilyTemplatePath { get; set; } = "";
        public string ExecutablePath => AppDomain.CurrentDomain.BaseDirectory;
        public Creation.Application Create => new Creation.Application();
        public DocumentSet Documents { get { var s = new DocumentSet(); foreach (var d in mDocumenten) s.Insert(d); return s; } }
        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>();
        public event EventHandler<DB.Events.DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DB.Events.DocumentOpenedEventArgs> DocumentOpened;
        internal void Gewijzigd(Document d, ICollection<ElementId> toegevoegd) => DocumentChanged?.Invoke(this, new DB.Events.DocumentChangedEventArgs(d, toegevoegd));

        /// <summary>
        /// Ignores the template path and creates an empty document, whereas Revit builds the new
        /// project from the named template file.
        /// </summary>
        public Document NewProjectDocument(string sjabloon) => new Document(this, false) { Title = "Project" + mDocumenten.Count };
        /// <summary>
        /// Ignores the unit system and creates the same empty document as the template overload,
        /// whereas Revit creates the project in the requested units.
        /// </summary>
        public Document NewProjectDocument(UnitSystem s) => NewProjectDocument("");
        public Document NewFamilyDocument(string sjabloon)
        {
            if (!System.IO.File.Exists(sjabloon)) throw new Exceptions.ArgumentException("The template file does not exist: " + sjabloon);
            var d = Opslag.Lees(this, sjabloon);
            d.PathName = "";
            d.Title = "Family" + mDocumenten.Count;
            return d;
        }
        public Document OpenDocumentFile(string pad)
        {
            var d = Opslag.Lees(this, pad);
            DocumentOpened?.Invoke(this, new DB.Events.DocumentOpenedEventArgs(d));
            return d;
        }
        public DefinitionFile OpenSharedParameterFile() => string.IsNullOrEmpty(SharedParametersFilename) || !System.IO.File.Exists(SharedParametersFilename) ? null : DefinitionFile.Lees(SharedParametersFilename);
    }

    public class ControlledApplication
    {
        readonly Application mApp;
        internal ControlledApplication(Application a) { mApp = a; }
        public string VersionNumber => mApp.VersionNumber;
        public string VersionName => mApp.VersionName;
        public string SharedParametersFilename { get => mApp.SharedParametersFilename; set => mApp.SharedParametersFilename = value; }
        public event EventHandler<DB.Events.DocumentChangedEventArgs> DocumentChanged { add => mApp.DocumentChanged += value; remove => mApp.DocumentChanged -= value; }
        public event EventHandler<DB.Events.DocumentOpenedEventArgs> DocumentOpened { add => mApp.DocumentOpened += value; remove => mApp.DocumentOpened -= value; }
    }

}

namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Imperial, Metric }

    public class DocumentSet : System.Collections.IEnumerable
    {
        readonly List<Document> mLijst = new List<Document>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Insert(Document d) { mLijst.Add(d); return true; }
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.ApplicationServices;
    using Autodesk.Revit.UI.Selection;

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; }
        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    public class UIApplication
    {
        public UIApplication(Application app) { Application = app; }
        public Application Application { get; }
        UIDocument mActief;
        public UIDocument ActiveUIDocument { get => mActief; set { mActief = value; if (value != null) value.Application = this; } }
        /// <summary>
        /// Always true in this stub, even after the application has been closed, unlike Revit,
        /// which reports false once the object is no longer valid.
        /// </summary>
        public bool IsValidObject => true;
        /// <summary>
        /// Always a zero handle, unlike Revit, which returns the handle of its main window.
        /// </summary>
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public AddInId ActiveAddInId => Application.ActiveAddInId;
        public Ribbon Ribbon { get; } = new Ribbon();
        public event EventHandler<Events.IdlingEventArgs> Idling;
        public event EventHandler<Events.ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<Events.DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;
        internal readonly List<RevitCommandId> Opdrachten = new List<RevitCommandId>();
        /// <summary>
        /// Only appends the id to a list, whereas Revit runs the posted command after the current
        /// API call returns.
        /// </summary>
        public void PostCommand(RevitCommandId id) => Opdrachten.Add(id);
        /// <summary>
        /// Always true, whatever the command, unlike Revit, which checks whether the command can be
        /// posted at that moment.
        /// </summary>
        public bool CanPostCommand(RevitCommandId id) => true;
        public UIDocument OpenAndActivateDocument(string pad) => ActiveUIDocument = new UIDocument(Application.OpenDocumentFile(pad));
        /// <summary>
        /// Pending external events run only when this is called, after the Idling handlers, whereas
        /// Revit raises both itself when it is idle.
        /// </summary>
        public void RaiseIdling() { Idling?.Invoke(this, new Events.IdlingEventArgs()); ExternalEvent.Verwerk(this); }
        public DockablePane GetDockablePane(DockablePaneId id) => Ribbon.Panelen(id);
        public void CreateRibbonTab(string naam) => Ribbon.Tab(naam, true);
        public RibbonPanel CreateRibbonPanel(string naam) => Ribbon.Paneel(Ribbon.AddIns, naam);
        public RibbonPanel CreateRibbonPanel(string tab, string naam) => Ribbon.Paneel(tab, naam);
        public List<RibbonPanel> GetRibbonPanels(string tab) => Ribbon.Tab(tab, false).ToList();
        public List<RibbonPanel> GetRibbonPanels() => GetRibbonPanels(Ribbon.AddIns);
    }

    public class UIControlledApplication
    {
        public void RegisterDockablePane(DockablePaneId id, string titel, IDockablePaneProvider leverancier, DockablePaneState staat) => RegisterDockablePane(id, titel, leverancier);
        public event EventHandler<Events.ThemeChangedEventArgs> ThemeChanged;
        readonly UIApplication mUi;
        public UIControlledApplication(UIApplication ui) { mUi = ui; ControlledApplication = new ControlledApplication(ui.Application); }
        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId => mUi.ActiveAddInId;
        public Ribbon Ribbon => mUi.Ribbon;
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public event EventHandler<Events.IdlingEventArgs> Idling { add => mUi.Idling += value; remove => mUi.Idling -= value; }
        public event EventHandler<Events.ViewActivatedEventArgs> ViewActivated { add => mUi.ViewActivated += value; remove => mUi.ViewActivated -= value; }
        public event EventHandler<Events.DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged { add => mUi.DockableFrameVisibilityChanged += value; remove => mUi.DockableFrameVisibilityChanged -= value; }
        public void CreateRibbonTab(string naam) => mUi.CreateRibbonTab(naam);
        public RibbonPanel CreateRibbonPanel(string naam) => mUi.CreateRibbonPanel(naam);
        public RibbonPanel CreateRibbonPanel(string tab, string naam) => mUi.CreateRibbonPanel(tab, naam);
        public List<RibbonPanel> GetRibbonPanels(string tab) => mUi.GetRibbonPanels(tab);
        public List<RibbonPanel> GetRibbonPanels() => mUi.GetRibbonPanels();
        public void RegisterDockablePane(DockablePaneId id, string titel, IDockablePaneProvider leverancier) => mUi.Ribbon.Registreer(id, titel, leverancier);
        public DockablePane GetDockablePane(DockablePaneId id) => mUi.GetDockablePane(id);
    }

    public class Ribbon
    {
        internal const string AddIns = "Add-Ins";
        readonly List<KeyValuePair<string, List<RibbonPanel>>> mTabs = new List<KeyValuePair<string, List<RibbonPanel>>>();
        readonly Dictionary<Guid, DockablePane> mPanelen = new Dictionary<Guid, DockablePane>();
        public IEnumerable<string> Tabs => mTabs.Select(t => t.Key);
        public IList<RibbonPanel> PanelenVan(string tab) => mTabs.FirstOrDefault(t => t.Key == tab).Value ?? new List<RibbonPanel>();
        public IEnumerable<DockablePane> Vensters => mPanelen.Values;
        internal List<RibbonPanel> Tab(string naam, bool nieuw)
        {
            var t = mTabs.FirstOrDefault(x => x.Key == naam);
            if (t.Key != null)
            {
                if (nieuw) throw new Exceptions.ArgumentException("A tab with this name already exists: " + naam);
                return t.Value;
            }
            if (!nieuw && naam != AddIns) throw new Exceptions.ArgumentException("There is no tab with this name: " + naam);
            mTabs.Add(new KeyValuePair<string, List<RibbonPanel>>(naam, new List<RibbonPanel>()));
            return mTabs.Last().Value;
        }
        internal RibbonPanel Paneel(string tab, string naam)
        {
            var l = Tab(tab, false);
            if (l.Any(p => p.Name == naam)) throw new Exceptions.ArgumentException("A panel with this name already exists: " + naam);
            var p = new RibbonPanel(naam);
            l.Add(p);
            return p;
        }
        internal void Registreer(DockablePaneId id, string titel, IDockablePaneProvider leverancier)
        {
            if (mPanelen.ContainsKey(id.Guid)) throw new Exceptions.ArgumentException("The dockable pane is already registered.");
            var data = new DockablePaneProviderData();
            leverancier.SetupDockablePane(data);
            mPanelen[id.Guid] = new DockablePane(id, titel, data);
        }
        internal DockablePane Panelen(DockablePaneId id) => mPanelen.TryGetValue(id.Guid, out var p) ? p : throw new Exceptions.InvalidOperationException("The dockable pane is not registered.");
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string naam) { Name = naam; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        internal object mTipBeeld, mBeeld, mGrootBeeld;
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)mTipBeeld; set => mTipBeeld = value; }
        internal ContextualHelp Hulp;
        public void SetContextualHelp(ContextualHelp h) => Hulp = h;
        internal abstract RibbonItem Maak();
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string naam) : base(naam) { }
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)mBeeld; set => mBeeld = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)mGrootBeeld; set => mGrootBeeld = value; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string naam, string tekst, string assembly, string klasse) : base(naam) { Text = tekst; AssemblyName = assembly; ClassName = klasse; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        internal override RibbonItem Maak() => new PushButton(this);
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string naam, string tekst) : base(naam) { Text = tekst; }
        internal override RibbonItem Maak() => new PulldownButton(this);
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string naam, string tekst) : base(naam, tekst) { }
        internal override RibbonItem Maak() => new SplitButton(this);
    }

    public class TextBoxData : RibbonItemData
    {
        public TextBoxData(string naam) : base(naam) { }
        internal override RibbonItem Maak() => new TextBox(this);
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData d) { Name = d.Name; ItemText = d.Text ?? d.Name; ToolTip = d.ToolTip; LongDescription = d.LongDescription; Hulp = d.Hulp; mTipBeeld = d.mTipBeeld; mBeeld = d.mBeeld; mGrootBeeld = d.mGrootBeeld; }
        internal ContextualHelp Hulp;
        internal object mTipBeeld, mBeeld, mGrootBeeld;
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public System.Windows.Media.ImageSource ToolTipImage { get => (System.Windows.Media.ImageSource)mTipBeeld; set => mTipBeeld = value; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public RibbonItemType ItemType => this is PushButton ? RibbonItemType.PushButton : this is SplitButton ? RibbonItemType.SplitButton : this is PulldownButton ? RibbonItemType.PulldownButton : RibbonItemType.TextBox;
        public void SetContextualHelp(ContextualHelp h) => Hulp = h;
    }

    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ComboBox, TextBox }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData d) : base(d) { }
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)mBeeld; set => mBeeld = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)mGrootBeeld; set => mGrootBeeld = value; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData d) : base(d) { AssemblyName = d.AssemblyName; ClassName = d.ClassName; AvailabilityClassName = d.AvailabilityClassName; }
        public string AssemblyName { get; set; }
        public string ClassName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        internal PulldownButton(ButtonData d) : base(d) { }
        readonly List<PushButton> mKnoppen = new List<PushButton>();
        public PushButton AddPushButton(PushButtonData d) { var k = new PushButton(d); mKnoppen.Add(k); return k; }
        public IList<PushButton> GetItems() => mKnoppen.ToList();
    }

    public class SplitButton : PulldownButton
    {
        internal SplitButton(SplitButtonData d) : base(d) { }
    }

    public class TextBox : RibbonItem
    {
        internal TextBox(TextBoxData d) : base(d) { }
        public object Value { get; set; }
        public double Width { get; set; }
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> mItems = new List<RibbonItem>();
        internal RibbonPanel(string naam) { Name = naam; Title = naam; }
        public string Name { get; }
        public string Title { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        RibbonItem Voeg(RibbonItemData d)
        {
            if (mItems.Any(i => i.Name == d.Name)) throw new Exceptions.ArgumentException("An item with this name already exists in the panel: " + d.Name);
            var i = d.Maak();
            mItems.Add(i);
            return i;
        }
        public RibbonItem AddItem(RibbonItemData d) => Voeg(d);
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b) => new List<RibbonItem> { Voeg(a), Voeg(b) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData a, RibbonItemData b, RibbonItemData c) => new List<RibbonItem> { Voeg(a), Voeg(b), Voeg(c) };
        public IList<RibbonItem> GetItems() => mItems.ToList();
    }

    public enum ContextualHelpType { None, Url }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType t, string pad) { HelpType = t; HelpPath = pad; }
        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public enum FaceBasedPlacementType { Default, PlaceOnFace, PlaceOnVerticalFace, PlaceOnWorkPlane }
    public class PromptForFamilyInstancePlacementOptions { public FaceBasedPlacementType FaceBasedPlacementType { get; set; } }

    public class UIDocument
    {
        public UIDocument(Document d) { Document = d; Selection = new Selection.Selection(d); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public UIApplication Application { get; internal set; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        public View ActiveGraphicalView => ActiveView;
        public bool IsValidObject => Document.IsValidObject;
        public IList<UIView> GetOpenUIViews() => Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView) };
        /// <summary>
        /// Empty body, unlike Revit, which redraws the active view.
        /// </summary>
        public void RefreshActiveView() { }
        /// <summary>
        /// Empty body, unlike Revit, which zooms the view so that the elements can be seen.
        /// </summary>
        public void ShowElements(ElementId id) { }
        public void ShowElements(ICollection<ElementId> ids) { }
        public void ShowElements(Element e) { }
        /// <summary>
        /// Always throws OperationCanceledException, as if the user pressed Escape at once, whereas
        /// Revit lets the user place instances before that exception ends the prompt.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol s) => throw new Exceptions.OperationCanceledException("The placement was cancelled.");
        public void PromptForFamilyInstancePlacement(FamilySymbol s, PromptForFamilyInstancePlacementOptions opties) => PromptForFamilyInstancePlacement(s);
        /// <summary> Stand-in only: the type last posted for placement (Revit then waits for the user's click). </summary>
        public ElementType PlaatsingsVerzoek { get; private set; }
        public void PostRequestForElementTypePlacement(ElementType t) => PlaatsingsVerzoek = t;
    }

    public class UIView
    {
        readonly View mView;
        internal UIView(View v) { mView = v; }
        public ElementId ViewId => mView.Id;
        public IList<XYZ> GetZoomCorners() { var b = mView.CropBox; return new List<XYZ> { b.Min, b.Max }; }
        /// <summary>
        /// Overwrites the view's crop box, whereas Revit changes only the zoom and leaves the crop
        /// box as it was.
        /// </summary>
        public void ZoomAndCenterRectangle(XYZ a, XYZ b) => mView.CropBox = new BoundingBoxXYZ { Min = a, Max = b };
        /// <summary>
        /// Empty bodies for ZoomToFit, Zoom and Close, unlike Revit, which zooms or closes the
        /// view.
        /// </summary>
        public void ZoomToFit() { }
        public void Zoom(double f) { }
        public void Close() { }
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2, CommandLink3, CommandLink4 }
    [Flags] public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconInformation }
    public enum TaskDialogCommandLinkId { CommandLink1 = 1001 }

    public class TaskDialog
    {
        public bool TitleAutoPrefix { get; set; } = true;
        public TaskDialog(string titel) { Title = titel; }
        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;
        public TaskDialogResult DefaultButton { get; set; }
        /// <summary>
        /// Writes the title and text to the console instead of waiting for a click, and ignores
        /// DefaultButton. The answer is the first button set among Cancel, Close, No and Ok, so it
        /// is never Yes or Retry. For example, Yes|No gives No, and Yes alone gives None.
        /// </summary>
        public TaskDialogResult Show()
        {
            Console.WriteLine("[TaskDialog] " + Title + ": " + string.Join(" / ", new[] { MainInstruction, MainContent }.Where(s => !string.IsNullOrEmpty(s))));
            var k = CommonButtons;
            return k.HasFlag(TaskDialogCommonButtons.Cancel) ? TaskDialogResult.Cancel : k.HasFlag(TaskDialogCommonButtons.Close) ? TaskDialogResult.Close
                : k.HasFlag(TaskDialogCommonButtons.No) ? TaskDialogResult.No : k.HasFlag(TaskDialogCommonButtons.Ok) ? TaskDialogResult.Ok : TaskDialogResult.None;
        }
        public static TaskDialogResult Show(string titel, string tekst) => new TaskDialog(titel) { MainInstruction = tekst }.Show();
        public static TaskDialogResult Show(string titel, string tekst, TaskDialogCommonButtons knoppen) => new TaskDialog(titel) { MainInstruction = tekst, CommonButtons = knoppen }.Show();
        public static TaskDialogResult Show(string titel, string tekst, TaskDialogCommonButtons knoppen, TaskDialogResult standaard) => new TaskDialog(titel) { MainInstruction = tekst, CommonButtons = knoppen, DefaultButton = standaard }.Show();
    }

    public enum ExternalEventRequest { Accepted, Pending }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalEvent : IDisposable
    {
        static readonly List<ExternalEvent> sWachtend = new List<ExternalEvent>();
        readonly IExternalEventHandler mVerwerker;
        ExternalEvent(IExternalEventHandler v) { mVerwerker = v; }
        public static ExternalEvent Create(IExternalEventHandler v) => new ExternalEvent(v);
        public bool IsPending => sWachtend.Contains(this);
        public ExternalEventRequest Raise()
        {
            if (IsPending) return ExternalEventRequest.Pending;
            sWachtend.Add(this);
            return ExternalEventRequest.Accepted;
        }
        /// <summary>
        /// Copies and empties the queue before running the handlers, so a handler that raises its
        /// event again is queued for the next call rather than run twice in this one.
        /// </summary>
        internal static void Verwerk(UIApplication app)
        {
            var l = sWachtend.ToList();
            sWachtend.Clear();
            foreach (var e in l) e.mVerwerker.Execute(app);
        }
        public void Dispose() => sWachtend.Remove(this);
    }

    public class RevitCommandId
    {
        RevitCommandId(string naam) { Name = naam; }
        public string Name { get; }
        /// <summary>
        /// Uses the string hash of the name, which .NET may vary between runs, unlike Revit's fixed
        /// command number.
        /// </summary>
        public int Id => Name.GetHashCode();
        public static RevitCommandId LookupPostableCommandId(PostableCommand c) => new RevitCommandId("ID_" + c);
    }

    public enum PostableCommand { AreaPlan, ArchitecturalFloor, BrowserOrganizationSheets, CalloutRectangular, Camera, Default3DView, DefaultThreeDView, DraftingView, DuplicateAsDependent, DuplicateSchedule, DuplicateView, DuplicateWithDetailing, EditGroup, Elevation, ExportLayout, FloorPlan, KeynoteLegend, Legend, MaterialTakeOff, ModelLine, DetailLine, Modify, NewSheet, NoteBlock, ProjectInformation, ProjectPhases, ReflectedCeilingPlan, Schedule, Section, SelectByIsolateCategories, SheetList, StructuralPlan, ViewList, Wall, Room }

    public class DockablePaneId
    {
        public DockablePaneId(Guid g) { Guid = g; }
        public Guid Guid { get; }
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static readonly DockablePaneId ProjectBrowser = new DockablePaneId(new Guid("b6b8e2a1-0c35-4d8e-9f3b-3c1f6f0a0001"));
            public static readonly DockablePaneId PropertiesPalette = new DockablePaneId(new Guid("b6b8e2a1-0c35-4d8e-9f3b-3c1f6f0a0002"));
        }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public enum DockPosition { Top, Left, Right, Bottom, Tabbed }

    public class DockablePaneState
    {
        public double MinimumWidth { get; set; }
        public DockPosition DockPosition { get; set; } = DockPosition.Right;
        public DockablePaneId TabBehind { get; set; }
    }

    public enum EditorInteractionType { KeepAlive, Dismiss }
    public class EditorInteraction
    {
        public EditorInteraction(EditorInteractionType t) { InteractionType = t; }
        public EditorInteractionType InteractionType { get; }
    }

    public class DockablePaneProviderData
    {
        public EditorInteraction EditorInteraction { get; set; }
        object mElement;
        public System.Windows.FrameworkElement FrameworkElement { get => (System.Windows.FrameworkElement)mElement; set => mElement = value; }
        public DockablePaneState InitialState { get; set; } = new DockablePaneState();
    }

    public class DockablePane
    {
        readonly DockablePaneProviderData mData;
        internal DockablePane(DockablePaneId id, string titel, DockablePaneProviderData data) { Id = id; Titel = titel; mData = data; }
        public DockablePaneId Id { get; }
        public string Titel { get; }
        public bool IsShown() => Getoond;
        bool Getoond = true;
        public void Show() => Getoond = true;
        public void Hide() => Getoond = false;
        public string GetTitle() => Titel;
        /// <summary>
        /// PaneIsRegistered and PaneExists always return true, unlike Revit, which checks for a
        /// registered or existing pane.
        /// </summary>
        public static bool PaneIsRegistered(DockablePaneId id) => true;
        public static bool PaneExists(DockablePaneId id) => true;
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class RevitAPIEventArgs : EventArgs { }
    public class IdlingEventArgs : RevitAPIEventArgs
    {
    }
    public class ViewActivatedEventArgs : RevitAPIEventArgs
    {
        internal ViewActivatedEventArgs(Document d, View vorige, View huidige) { Document = d; PreviousActiveView = vorige; CurrentActiveView = huidige; }
        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
    public class DockableFrameVisibilityChangedEventArgs : RevitAPIEventArgs
    {
        public DockablePaneId PaneId { get; internal set; }
        public bool DockableFrameShown { get; internal set; }
    }
    public class ThemeChangedEventArgs : RevitAPIEventArgs { }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, Edge, Face }
    [Flags] public enum ObjectSnapTypes { None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32, Perpendicular = 64, Tangents = 128, Quadrants = 256, Points = 512 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        readonly Document mDoc;
        List<ElementId> mIds = new List<ElementId>();
        readonly Queue<XYZ> mPunten = new Queue<XYZ>();
        internal Selection(Document d) { mDoc = d; }
        public ICollection<ElementId> GetElementIds() => mIds.ToList();
        public void SetElementIds(ICollection<ElementId> ids) => mIds = ids.ToList();
        public Reference PickObject(ObjectType t) => PickObject(t, null, "");
        public Reference PickObject(ObjectType t, string tekst) => PickObject(t, null, tekst);
        public Reference PickObject(ObjectType t, ISelectionFilter f) => PickObject(t, f, "");
        /// <summary>
        /// Ignores the object type and the prompt. It returns the first selected element that the
        /// filter allows and drops it from the selection, so repeated calls step through the
        /// selection. When none is left, it throws OperationCanceledException, as Revit does on
        /// Escape.
        /// </summary>
        public Reference PickObject(ObjectType t, ISelectionFilter f, string tekst)
        {
            var e = mIds.Select(mDoc.GetElement).FirstOrDefault(x => x != null && (f == null || f.AllowElement(x)));
            if (e == null) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            mIds.Remove(e.Id);
            return new Reference(e);
        }
        public IList<Reference> PickObjects(ObjectType t) => PickObjects(t, null, "");
        public IList<Reference> PickObjects(ObjectType t, string tekst) => PickObjects(t, null, tekst);
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f) => PickObjects(t, f, "");
        /// <summary>
        /// Returns every matching selected element at once, without removing any, instead of
        /// letting the user pick. It throws on an empty result, as an Escape in Revit does.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f, string tekst)
        {
            var l = mIds.Select(mDoc.GetElement).Where(x => x != null && (f == null || f.AllowElement(x))).Select(x => new Reference(x)).ToList();
            if (l.Count == 0) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return l;
        }
        public IList<Element> PickElementsByRectangle(string tekst) => mIds.Select(mDoc.GetElement).Where(x => x != null).ToList();
        public IList<Element> PickElementsByRectangle(ISelectionFilter f, string tekst) => PickElementsByRectangle(tekst).Where(f.AllowElement).ToList();
        public XYZ PickPoint() => PickPoint(ObjectSnapTypes.None, "");
        public XYZ PickPoint(string tekst) => PickPoint(ObjectSnapTypes.None, tekst);
        /// <summary>
        /// Ignores the snap types and the prompt, and hands out queued points in order instead of
        /// waiting for a click.
        /// </summary>
        public XYZ PickPoint(ObjectSnapTypes s, string tekst) => mPunten.Count > 0 ? mPunten.Dequeue() : throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }
}

/*
 * Keeps the navigator's state for a Revit document and changes fonts across its element types and
 * loadable families. The document, UI application and a static request handler feed cached values
 * such as the home 3D view, a placeholder view, view-organisation parameters and the per-kind view
 * lists, which are read lazily once an active phase is set. The name of the last chosen view of
 * each kind is kept per project path in ActieveViews, through one shared get/set pair keyed by a
 * field name. The font part runs in a set order: ChangeFonts shows a progress dialog, then updates
 * element types in one transaction and edits families category by category. Each step reads and
 * writes the shared procesvoortzetten flag, so a stop in any step skips every step after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LanlaVo.Navigator
{
    using System.Collections;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using ZenneZo;
    using DhRevitCommon.Generic;
    using LanlaVo.Navigator.UI;
    using Exception = System.Exception;

    public partial class ViewCommon
    {
        #region Fields
        /// <summary>
        /// Filled lazily from the static handler by the UiApplication getter when it is still null.
        /// </summary>
        private UIApplication m_uiApp;
        private Document m_doc;
        private View3D view3D;
        private View view2D;
        private View m_ToonView;
        private int m_ToonViewIndex;
        private ViewType m_ToonViewType;
        private bool m_ViewLijstWisseling;
        /// <summary>
        /// Stays null until a phase is chosen; while it is null, the Num* counters do not load
        /// their lists and report 0.
        /// </summary>
        private ElementId m_ActievePhase=null;
        private bool m_Werkblad;
        private int m_BouwlaagIndex;

        /// <summary>
        /// One record per project path, holding the last chosen view name of each kind; it is
        /// created on the first write and searched in list order, so the first matching record
        /// wins.
        /// </summary>
        public List<ActieveViewRecord> ActieveViews;
        /// <summary>
        /// Backing copies of the ActieveViews entries: each getter overwrites its copy from the
        /// matching record, or clears it when there is none.
        /// </summary>
        private string m_Actieve3D;
        private string m_ActieveBouwlaag;
        private string m_ActievePlattegrond;
        private string m_ActieveAanzicht;
        private string m_ActieveDoorsnede;
        private string m_ActieveDetail;
        private bool m_ThreeDLockedMode;
        private bool m_AanzichtenInKlokRichting;

        public List<LevelRecord> Levels;
        private LevelRecord[] m_bouwlaagnamen;
        private const int maxBouwlaagnaamCount=32;

        public List<ThreeDRecord> ThreeDs;
        public List<PlanRecord> Plans;
        public List<ElevationRecord> Elevations;
        public List<SectionRecord> Sections;
        public List<SectionRecord> Details;

        public List<Element> newSections;
        public List<Element> newCallOuts;
        public List<Element> newElevations;
        public List<Element> newPlans;
        public List<Element> newThreeDs;
        public List<Element> currentViews;

        /// <summary>
        /// Cached result of GetGroupingParametersViewsOrganisation; cleared when doc changes so it
        /// is rebuilt for the new document.
        /// </summary>
        private List<Parameter> m_OrganisationGroupParameters;
        /// <summary>
        /// Cached home 3D view; cleared whenever the document or UI application changes so the next
        /// Home3D read looks it up again.
        /// </summary>
        private View3D m_Home3D;
        private View m_PlaceholderView;
        private View m_ReplaceNewView;
        private Parameter m_Filter1Parameter;
        private Parameter m_Filter2Parameter;
        /// <summary>
        /// View type names kept as plain strings next to the Revit ViewType values.
        /// </summary>
        private const string vtFloor = "Floor Plan";
        private const string vtArea = "Area Plan";
        private const string vtCeiling = "Ceiling Plan";
        private const string vtEngineering = "Structural Plan";
        #endregion
        #region Properties
        public UIApplication UiApplication
        {
            // The first read after the handler is set copies its UIApplication and drops the
            // cached home 3D view, which may belong to the earlier application.
            get
            {
                if (m_uiApp == null 
                    && m_Handler != null)
                {
                    m_uiApp=m_Handler.UiApplication;
                    m_Home3D = null;
                }
                return m_uiApp;
            }
            set
            {
                m_Home3D = null;
                m_uiApp = value;
            }
        }

        /// <summary>
        /// Setting a new document clears both caches that depend on it, so
        /// OrganisationGroupParameters and Home3D are computed again on their next read.
        /// </summary>
        public Document doc
        {
            get { return m_doc; }
            set
            {
                m_OrganisationGroupParameters = null;
                m_Home3D = null;
                m_doc = value;
            }
        }
        
        public List<Parameter> OrganisationGroupParameters
        {
            get
            {
                if (m_OrganisationGroupParameters == null)
                {
                    m_OrganisationGroupParameters= GetGroupingParametersViewsOrganisation(doc);
                }
                return m_OrganisationGroupParameters;
            }
        }

        public static RequestHandler Handler
        {
            get { return m_Handler; }
            set { m_Handler = value; }
        }

        /// <summary>
        /// Looked up once per document; a null result is not cached, so each read retries GetHome3D
        /// until a view is found.
        /// </summary>
        public View3D Home3D
        {
            get
            {
                if (m_Home3D == null
                    && doc != null)
                {
                    m_Home3D = GetHome3D(doc);
                }
                return m_Home3D;
            }
            set { m_Home3D = value; }
        }
        /// <summary>
        /// Gives a view other than the active one, for cases where the active view must not be
        /// used.
        /// </summary>
        public View PlaceholderView
        {
            get
            {
                // A cached view is reused only while Revit still reports it as valid, for example
                // not deleted.
                if (m_PlaceholderView == null || !m_PlaceholderView.IsValidObject)
                {
                    if (doc != null &&UiApplication!=null)
                    {
                        var openViews = UiApplication.ActiveUIDocument.GetOpenUIViews();
                        if (openViews != null)
                        {
                            // Takes the first open view that resolves to a valid View and is not
                            // the active view. If none qualifies, the last view read in the loop
                            // is kept and returned, which may be the active view or null.
                            foreach (UIView uiView in openViews)
                            {
                                m_PlaceholderView = doc.GetElement(uiView.ViewId) as View;
                                if (m_PlaceholderView != null && m_PlaceholderView.IsValidObject && m_PlaceholderView.Id != doc.ActiveView.Id)
                                {
                                    return m_PlaceholderView;
                                }

                            }
                        }
                    }
                }
                return m_PlaceholderView;
            }
            set { m_PlaceholderView = value; }
        }

        public View ReplaceNewView
        {
            get { return m_ReplaceNewView; }
            set { m_ReplaceNewView = value; }
        }

        public bool ThreeDLockedMode
        {
            get { return m_ThreeDLockedMode; }
            set { m_ThreeDLockedMode = value; }
        }

        public bool AanzichtenInKlokRichting
        {
            get { return m_AanzichtenInKlokRichting; }
            set { m_AanzichtenInKlokRichting = value; }
        }

        public int NumLevels
        {
            get
            {
                return Levels.Count();
            }
        }

        /// <summary>
        /// Reading a count loads its list on demand: ThreeDs is read for the active phase and
        /// worksheet mode, and a count of 0 is returned while no phase is set or nothing was read.
        /// </summary>
        public int NumThreeDs
        {
            get
            {
                if (ThreeDs == null && m_ActievePhase!=null) ReadThreeDs(doc, ActievePhase, Werkblad);
                if (ThreeDs != null) return ThreeDs.Count();
                return 0;
            }
        }

        /// <summary>
        /// Plans is read for the current floor index as well, so the floor index must be set before
        /// the first count.
        /// </summary>
        public int NumPlans
        {
            get
            {
                if (Plans == null && m_ActievePhase != null) ReadPlans(doc, ActievePhase, BouwlaagIndex, Werkblad);

                if (Plans != null) return Plans.Count();
                return 0;
            }
        }

        public int NumElevations
        {
            get
            {
                if (Elevations == null && m_ActievePhase != null) ReadElevations(doc, ActievePhase, Werkblad);
                if (Elevations != null) return Elevations.Count();
                return 0;
            }
        }

        public int NumSections
        {
            get
            {
                if (Sections == null && m_ActievePhase != null) ReadSections(doc, ActievePhase, Werkblad);
                if (Sections != null) return Sections.Count();
                return 0;
            }
        }

        public int NumDetails
        {
            get
            {
                if (Details == null && m_ActievePhase != null) ReadDetails(doc, ActievePhase, Werkblad);
                if (Details != null) return Details.Count();
                return 0;
            }
        }

        public ElementId ActievePhase
        {
            get { return m_ActievePhase; }
            set { m_ActievePhase = value; }
        }

        public bool Werkblad
        {
            get { return m_Werkblad; }
            set { m_Werkblad = value; }
        }

        public int BouwlaagIndex
        {
            get { return m_BouwlaagIndex; }
            set { m_BouwlaagIndex = value; }
        }

        #region Functions

        /// <summary>
        /// Pushes two lines of text and a position of indx out of Totaal to the dialog and returns
        /// its ProcessVoortzetten flag. With no dialog it returns true, so the work can run without
        /// a visible progress window.
        /// </summary>
        private static bool ZetVoortgang(frmVoortgangsDialoog voortgang, int Totaal,int indx, string toelichting1="",string toelichting2="")
        {
            bool doorzetten = true;
            if (voortgang != null)
            {
                voortgang.SetToelichting2(toelichting2);
                voortgang.SetProgress(Totaal, indx);
                voortgang.SetToelichting1(toelichting1);
                doorzetten = voortgang.ProcessVoortzetten;
            }
            return doorzetten;
        }
        /// <summary>
        /// Sets the TEXT_FONT parameter of each given element type inside one transaction. An empty
        /// list starts no transaction and still returns Succeeded.
        /// </summary>
        private static Result UpdateFontInElementTypes(Document doc, IList<Element> ElementTypes,string font, frmVoortgangsDialoog voortgang, string toelichting)
        {
            using (Transaction transform = new Transaction(doc, string.Format("SOLRADEX: Wijzig lettertype {0}", font)))
            {
                try
                {
                    int numElements = ElementTypes.Count();
                    if (numElements>0)
                    {
                        BuiltInParameter bi = BuiltInParameter.TEXT_FONT;
                        transform.Start();
                        var i = 0;
                        // Before each type the progress text is updated and the shared flag is
                        // read back, e.g. for three types the dialog shows "1 van 3", "2 van 3",
                        // "3 van 3".
                        foreach (var e in ElementTypes)
                        {
                            i += 1;
                            string Progress = i.ToString() + " van " + numElements.ToString();
                            procesvoortzetten = ZetVoortgang(voortgang, numElements, i, Progress, toelichting);
                            if (!procesvoortzetten) break;
                            // A type without a TEXT_FONT parameter, or with one that cannot be
                            // set, throws here and is skipped without stopping the loop.
                            try
                            {
                                e.get_Parameter(bi).Set(font);
                            }
                            catch (Exception ex)
                            {
                                var err12 = ex.Message;
                            }
                        }
                        // When the loop was stopped, the transaction is left uncommitted, so none
                        // of the changes in this call are kept.
                        if(procesvoortzetten) transform.Commit();
                    }
                }
                catch (Exception ex)
                {
                    var err1 = ex.Message;
                    transform.RollBack();
                    return Result.Failed;
                }
            }
            return Result.Succeeded;
        }
        /// <summary>
        /// Changes the font of every element type inside one loadable family and loads the family
        /// back into the project. A null or no longer valid family returns Failed without touching
        /// the document.
        /// </summary>
        private static Result UpdateTextFontInFamily(Autodesk.Revit.DB.Document doc, Family f, string font)
        {
            // The group collects the project-side changes of loading the family again, and
            // Assimilate merges them into one undo step named after the family.
            using (TransactionGroup familyEditTrans = new TransactionGroup(doc))
            {
                if (f != null && f.IsValidObject)
                {
                    string FamilyName = f.Name;

                    familyEditTrans.Start(string.Format("SOLRADEX: Wijzig {0}", FamilyName));
                    // EditFamily opens a separate family document. Every change below is
                    // made there, under a Transaction on familieDoc.
                    var familieDoc = doc.EditFamily(f);
                    using (Transaction transform = new Transaction(familieDoc, string.Format("SOLRADEX: Wijzig lettertype {0}", font)))
                    {
                        try
                        {
                            BuiltInParameter bi = BuiltInParameter.TEXT_FONT;
                            bool succesful = true;
                            
                            //bewerk hieronder het familie-document: ItemsInFamily
                            IList<Element> itemsInFamily = default(IList<Element>);
                            // Takes every element type in the family document; a type without the
                            // font parameter throws below and is skipped.
                            itemsInFamily = new FilteredElementCollector(familieDoc).OfClass(typeof(ElementType)).ToElements();
                            transform.Start();
                            try//foreach family type 
                            {
                                var i = 0;
                                foreach (ElementType ft in itemsInFamily)
                                {
                                    // The shared flag is checked before each type, so a stop from
                                    // the dialog ends the loop and prevents the commit.
                                    if (!procesvoortzetten) break;
                                    i += 1;
                                    try
                                    {
                                        var p = ft.get_Parameter(bi);
                                        // Read-only font parameters are left as they are rather
                                        // than set.
                                        if (!p.IsReadOnly)
                                        {
                                            p.Set(font);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        var err = ex.Message;
                                    }
                                }
                                if (procesvoortzetten) transform.Commit();
                            }
                            catch (Autodesk.Revit.Exceptions.InternalException ex)
                            {
                                var err2 = ex.Message;
                                transform.RollBack();
                                succesful = false;
                                return Result.Failed;
                            }
                            catch (Autodesk.Revit.Exceptions.OperationCanceledException ex)
                            {
                                var err3 = ex.Message;
                                transform.RollBack();
                                succesful = false;
                            }
                            catch (Exception ex)
                            {
                                var err3 = ex.Message;
                                transform.RollBack();
                                succesful = false;
                            }

                            //terughalen document van familie naar project 
                            if (succesful)
                            {
                                familieDoc.LoadFamily(doc, new ZenneZo.Utils.myLoadOptions());
                            }

                            //Afsluiten familiedocument
                            var SaveIt = false;
                            // The family document is closed without saving; its changes reach the
                            // project only through LoadFamily above.
                            familieDoc.Close(SaveIt);
                        }
                        catch (Exception ex)
                        {
                            var err7 = ex.Message;
                            familyEditTrans.RollBack();
                        }
                    }

                    // Succeeded only when the group's changes were merged; if the group was rolled
                    // back or nothing could be merged, the result is Failed.
                    if (familyEditTrans.Assimilate() == TransactionStatus.Committed) return Result.Succeeded;
                    return Result.Failed;
                }
                else
                {
                    return Result.Failed;
                }
            }
        }

        /// <summary>
        /// Pairs a category id with the font to use for families of that category.
        /// </summary>
        private static FontRecord FontRec(int id, string font)
        {
            FontRecord fr = new FontRecord();
            fr.Font = font;
            fr.CatId = id;
            return fr;
        }

        /// <summary>
        /// Adds the pair to the shared CatFonts list, and only when that list already exists;
        /// ChangeFonts creates a fresh list before each group of calls.
        /// </summary>
        private static void AddFontRec(int Id, string Font)
        {
            if (CatFonts != null)
            {
                CatFonts.Add(FontRec(Id,Font));
            }
        }

        /// <summary>
        /// Walks the CatFonts list and, for each category id, edits every loadable family of that
        /// category through UpdateTextFontInFamily. The in-place families of that category are
        /// skipped.
        /// </summary>
        public static void UpdateTextFontInFamilyCategory(Autodesk.Revit.DB.Document doc, frmVoortgangsDialoog voortgang, string CategorieToelichting)
        {
            int i_max = CatFonts.Count();
            int i = 0;
            foreach (FontRecord fr in CatFonts)
            {
                if (procesvoortzetten)
                {
                    i++;
                    try
                    {
                        // Families are matched by comparing the numeric value of their category id
                        // with the stored CatId.
                        IEnumerable<Family> collFamilies = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Where(f => f.FamilyCategory.Id.GetIdValue() == fr.CatId);
                        int num_Families = collFamilies.Count();
                        var j = 0;
                        if (collFamilies != null && num_Families > 0)
                        {
                            for (int j_Families = 0; j_Families < num_Families; j_Families++)
                            {
                                // The collector is rebuilt on each pass and the family is picked
                                // by position, so each Family is read from the document as it
                                // stands after the previous family was loaded back.
                                if (procesvoortzetten)
                                {
                                    collFamilies = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Where(fam => fam.FamilyCategory.Id.GetIdValue() == fr.CatId);
                                    Family f = collFamilies.Skip(j_Families).Take(1).FirstOrDefault() as Family;
                                    j++;
                                    if (f != null && f.IsValidObject && procesvoortzetten)
                                    {
                                        // The counter shows the category position, not the family
                                        // position: with two categories, every family of the first
                                        // shows "1 van 2".
                                        string progress = i.ToString() + " van " + i_max.ToString();
                                        string CategorieVoortgang = CategorieToelichting + f.Name;
                                        procesvoortzetten = ZetVoortgang(voortgang, i_max, i, progress, CategorieVoortgang);
                                        if (procesvoortzetten)
                                        {
                                            try
                                            {
                                                // In-place families are not edited through
                                                // EditFamily here and keep their fonts.
                                                if (!f.IsInPlace)
                                                {
                                                    UpdateTextFontInFamily(doc, f, fr.Font);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                var err7 = ex.Message;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.InternalException ex)
                    {
                        var err8 = ex.Message;
                    }
                    catch (Exception ex)
                    {
                        var err3 = ex.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Applies each non-empty font argument in a fixed order: text types, dimension types,
        /// dimension families, label families, grid families, view title families and the last
        /// family group. An empty argument skips its step, and a null document does nothing.
        /// </summary>
        public static void ChangeFonts(Autodesk.Revit.DB.Document doc,
                                    string Tekst = "", string Maatvoering = "", string Label = "", string Grid = "", string ViewTitel = "", string Onderhoek = "")
        {
            if (doc != null)
            {
                // The shared flag is reset first, so a stop from an earlier run does not block
                // this one.
                procesvoortzetten = true;
                frmVoortgangsDialoog voortgang = new frmVoortgangsDialoog();
                voortgang.Show();
                // Shows the dialog at position 0 of 100 before any work starts.
                procesvoortzetten = ZetVoortgang(voortgang, 100, 0);
                // Tekst is applied to every element type that is not a DimensionType, so all other
                // types with a TEXT_FONT parameter receive it.
                if (!string.IsNullOrEmpty(Tekst) && procesvoortzetten)
                {
                    IList<Element> TextTypes = new List<Element>();
                    IList<Element> TextTypesALL = new FilteredElementCollector(doc).OfClass(typeof(ElementType)).ToElements();
                    TextTypesALL.Distinct();
                    foreach (Element e in TextTypesALL)
                    {
                        if (e as DimensionType == null) TextTypes.Add(e);
                    }
                    if (procesvoortzetten) UpdateFontInElementTypes(doc, TextTypes, Tekst, voortgang, "Lettertype in losse teksten wordt verwerkt...");
                }
                // Maatvoering is applied to DimensionType elements only, and after that to
                // families in two categories in the next step.
                if (!string.IsNullOrEmpty(Maatvoering) && procesvoortzetten)
                {
                    IList<Element> DimTypes = new List<Element>();
                    IList<Element> DimTypesALL = new FilteredElementCollector(doc).OfClass(typeof(ElementType)).ToElements();
                    DimTypesALL.Distinct();
                    foreach (Element e in DimTypesALL)
                    {
                        if (e as DimensionType != null) DimTypes.Add(e);
                    }
                    if (procesvoortzetten) UpdateFontInElementTypes(doc, DimTypes, Maatvoering, voortgang, "Lettertype in maatvoering wordt verwerkt...");
                }
                // Each family step builds a new CatFonts list of category ids paired with one font
                // and hands it to UpdateTextFontInFamilyCategory.
                if (!string.IsNullOrEmpty(Maatvoering) && procesvoortzetten)
                {
                    // vanuit catalogus:
                    CatFonts = new List<FontRecord>();
                    AddFontRec(-2000263, Maatvoering);
                    AddFontRec(-2000265, Maatvoering);
                    if (procesvoortzetten) UpdateTextFontInFamilyCategory(doc, voortgang, "Lettertype in maatvoering: ");
                }
                // The label font is used for the largest group of categories; all of them get the
                // same font value.
                if (!string.IsNullOrEmpty(Label) && procesvoortzetten)
                {
                    // vanuit catalogus:
                    CatFonts = new List<FontRecord>();
                    AddFontRec(-2000150, Label);
                    AddFontRec(-2005022, Label);
                    AddFontRec(-2005027, Label);
                    AddFontRec(-2005029, Label);
                    AddFontRec(-2005028, Label);
                    AddFontRec(-2006080, Label);
                    AddFontRec(-2000480, Label);
                    AddFontRec(-2005000, Label);
                    AddFontRec(-2005020, Label);
                    AddFontRec(-2005011, Label);
                    AddFontRec(-2000266, Label);
                    AddFontRec(-2005026, Label);
                    AddFontRec(-2005002, Label);
                    AddFontRec(-2000450, Label);
                    AddFontRec(-2000460, Label);
                    AddFontRec(-2005013, Label);
                    AddFontRec(-2005004, Label);
                    AddFontRec(-2005006, Label);
                    AddFontRec(-2005007, Label);
                    AddFontRec(-2005023, Label);
                    AddFontRec(-2005019, Label);
                    AddFontRec(-2005018, Label);
                    AddFontRec(-2005015, Label);
                    AddFontRec(-2005010, Label);
                    AddFontRec(-2005021, Label);
                    AddFontRec(-2005016, Label);
                    AddFontRec(-2005017, Label);
                    AddFontRec(-2005014, Label);
                    AddFontRec(-2005012, Label);
                    AddFontRec(-2005001, Label);
                    AddFontRec(-2001267, Label);
                    AddFontRec(-2000941, Label);
                    AddFontRec(-2000942, Label);
                    AddFontRec(-2000940, Label);

                    if (procesvoortzetten) UpdateTextFontInFamilyCategory(doc, voortgang, "Lettertype in label: ");
                }
                // Grid fonts go to six categories; e.g. ChangeFonts(doc, Grid: "Arial") runs only
                // this step and edits the families in those six.
                if (!string.IsNullOrEmpty(Grid) && procesvoortzetten)
                {
                    // vanuit catalogus:
                    CatFonts = new List<FontRecord>();
                    AddFontRec(-2000220, Grid);
                    AddFontRec(-2006040, Grid);
                    AddFontRec(-2000240, Grid);
                    AddFontRec(-2006020, Grid);
                    AddFontRec(-2006045, Grid);
                    AddFontRec(-2000400, Grid);
                    if (procesvoortzetten) UpdateTextFontInFamilyCategory(doc, voortgang, "Lettertype in stramienen en markeringen: ");
                }
                if (!string.IsNullOrEmpty(ViewTitel) && procesvoortzetten)
                {
                    // vanuit catalogus:
                    CatFonts = new List<FontRecord>();
                    AddFontRec(-2000515, ViewTitel);
                    if (procesvoortzetten) UpdateTextFontInFamilyCategory(doc, voortgang, "Lettertype in viewtitels: ");
                }
                if (!string.IsNullOrEmpty(Onderhoek) && procesvoortzetten)
                {
                    // vanuit catalogus:
                    CatFonts = new List<FontRecord>();
                    AddFontRec(-2000280, Onderhoek);
                    if (procesvoortzetten) UpdateTextFontInFamilyCategory(doc, voortgang, "Lettertype in onderhoeken: ");
                }
                // The dialog is closed at the end whether all steps ran or one stopped the rest.
                if (voortgang != null) voortgang.Close();
            }
        }
        #endregion
        /// <summary>
        /// Reads and writes go through ActieveViews for the current project; when no record
        /// matches, the getter returns an empty string even if the setter ran earlier without a
        /// document.
        /// </summary>
        public string Actieve3D
        {
            get
            {
                if (!getActieveViewRecord("Actieve3D", ref m_Actieve3D))
                {
                    m_Actieve3D=string.Empty;
                }
                return m_Actieve3D;
            }
            set
            {
                setActieveViewRecord("Actieve3D",value);
                m_Actieve3D = value;
            }
        }

        /// <summary>
        /// Matches records saved for an unsaved project, whose path contains "Project0.rvt" through
        /// "Project9.rvt", e.g. a record with "Project3.rvt" matches at the fourth try.
        /// </summary>
        private bool isNewProject(ActieveViewRecord viewrecord)
        {
            bool valid = false;
            if (viewrecord == null) return valid;
            for (int i=0; i < 10; i++)
            {
                valid = viewrecord.ActieveProject.Contains("Project" + i.ToString() + ".rvt");
                if (valid) break;
            }
            return valid;
        }

        /// <summary>
        /// Copies one named field from the first record that matches the current document into
        /// value and returns true; with no document, no list or no match it returns false and
        /// leaves value unchanged.
        /// </summary>
        private bool getActieveViewRecord(string field, ref string value)
        {
            bool succesful = false;
            if (doc != null && doc.IsValidObject && ActieveViews != null)
            {
                bool isFamilieDoc = doc.IsFamilyDocument;
                string projectname = string.Empty;
                if (isFamilieDoc)
                {
                    // The family placeholder survives only when reading PathName throws; otherwise
                    // PathName replaces it, which is an empty string for an unsaved document.
                    projectname = "<familie uit project>";
                }
                try
                {
                    projectname = doc.PathName;
                }
                catch (Exception ex)
                {
                    var err1 = ex.Message;
                }
                foreach (ActieveViewRecord record in ActieveViews)
                {
                    // && binds tighter than ||: a record matches on an equal path, or, only when
                    // the current path is empty, when it was saved for a new unnamed project.
                    if (record.ActieveProject == projectname || string.IsNullOrEmpty(projectname) && isNewProject(record))
                    {
                        // The field name must be one of the six names below; any other name still
                        // counts as found but leaves value unchanged.
                        if (field == "Actieve3D")
                        {
                            value = record.Actieve3D;
                        }
                        else if (field == "ActieveAanzicht")
                        {
                            value = record.ActieveAanzicht;
                        }
                        else if (field == "ActieveDoorsnede")
                        {
                            value = record.ActieveDoorsnede;
                        }
                        else if (field == "ActieveDetail")
                        {
                            value = record.ActieveDetail;
                        }
                        else if (field == "ActievePlattegrond")
                        {
                            value = record.ActievePlattegrond;
                        }
                        else if (field == "ActieveBouwlaag")
                        {
                            value = record.ActieveBouwlaag;
                        }

                        succesful = true;
                        break;
                    }
                }
            }
            return succesful;
        }

        /// <summary>
        /// Writes one named field into the first record that matches the current document, or
        /// appends a new record for its path; returns false only when there is no valid document.
        /// </summary>
        private bool setActieveViewRecord(string field,string value)
        {
            bool succesful = false;
            if (doc != null && doc.IsValidObject)
            {
                bool found  = false;
                // The list is created on the first write, so reads before any write find nothing.
                if (ActieveViews == null) ActieveViews = new List<ActieveViewRecord>();

                bool isFamilieDoc = doc.IsFamilyDocument;
                string projectname = string.Empty;
                if (isFamilieDoc)
                {
                    projectname = "<familie uit project>";
                }
                try
                {
                    projectname = doc.PathName;
                }
                catch (Exception ex)
                {
                    var err1 = ex.Message;
                }
                foreach (ActieveViewRecord record in ActieveViews)
                {
                    if(record.ActieveProject==projectname 
                        || string.IsNullOrEmpty(projectname) && isNewProject(record) 
                        ) 
                    {
                        if (field == "Actieve3D")
                        {
                            record.Actieve3D = value;
                        }
                        else if(field=="ActieveAanzicht")
                        {
                            record.ActieveAanzicht = value;
                        }
                        else if (field == "ActieveDoorsnede")
                        {
                            record.ActieveDoorsnede = value;
                        }
                        else if (field == "ActieveDetail")
                        {
                            record.ActieveDetail = value;
                        }
                        else if(field=="ActievePlattegrond")
                        {
                            record.ActievePlattegrond = value;
                        }
                        else if (field == "ActieveBouwlaag")
                        {
                            record.ActieveBouwlaag = value;
                        }
                        found = true;
                        break;
                    }
                }
                // A new record carries only the project path and the one field just written; the
                // other fields keep the record's defaults.
                if (!found && ActieveViews!=null)
                {
                    ActieveViewRecord record = new ActieveViewRecord();
                    record.ActieveProject = projectname;
                    if (field == "Actieve3D")
                    {
                        record.Actieve3D = value;
                    }
                    else if (field == "ActieveAanzicht")
                    {
                        record.ActieveAanzicht = value;
                    }
                    else if (field == "ActieveDoorsnede")
                    {
                        record.ActieveDoorsnede = value;
                    }
                    else if (field == "ActieveDetail")
                    {
                        record.ActieveDetail = value;
                    }
                    else if (field == "ActievePlattegrond")
                    {
                        record.ActievePlattegrond = value;
                    }
                    else if (field == "ActieveBouwlaag")
                    {
                        record.ActieveBouwlaag = value;
                    }
                    ActieveViews.Add(record);
                    found = true;
                }
                if (found)
                {
                    succesful = true;
                }
            }
            return succesful;
        }

        public string ActieveBouwlaag
        {
            get
            {
                if (!getActieveViewRecord("ActieveBouwlaag", ref m_ActieveBouwlaag))
                {
                    m_ActieveBouwlaag=string.Empty;
                }
                return m_ActieveBouwlaag;
            }
            set
            {
                setActieveViewRecord("ActieveBouwlaag", value);
                m_ActieveBouwlaag = value;
            }
        }

        public string ActievePlattegrond
        {
            get
            {
                if (!getActieveViewRecord("ActievePlattegrond", ref m_ActievePlattegrond))
                {
                    m_ActievePlattegrond = string.Empty;
                }
                return m_ActievePlattegrond;
            }
            set
            {
                setActieveViewRecord("ActievePlattegrond", value);
                m_ActievePlattegrond = value;
            }
        }

        /// <summary>
        /// Unlike the other view kinds, an empty or missing stored elevation falls back to the
        /// first available elevation name.
        /// </summary>
        public string ActieveAanzicht
        {
            get
            {
                if (!getActieveViewRecord("ActieveAanzicht", ref m_ActieveAanzicht) || String.IsNullOrEmpty(m_ActieveAanzicht))
                {
                    m_ActieveAanzicht = EersteAanzicht;
                }
                return m_ActieveAanzicht;
            }
            set
            {
                setActieveViewRecord("ActieveAanzicht", value);
                m_ActieveAanzicht = value;
            }
        }

        /// <summary>
        /// Returns the name of the first elevation, filling Elevations as a side effect when it is
        /// still empty.
        /// </summary>
        public string EersteAanzicht
        {
            get
            {
                string eerste_aanzicht = string.Empty;
                if (Elevations == null || Elevations.Count==0)
                {
                    // haal de standaard bladaanzicht op:
                    if (Handler != null)
                    {
                        ReadElevations(doc, Handler.ActieveFase, Handler.WerkbladMode);
                    }
                }
                if (Elevations == null || Elevations.Count == 0)
                {
                    // zo nee kies dan aanzicht met huidgige fase:
                    if (Handler == null)
                    {
                        ReadElevations(doc, GetViewPhaseId(doc, doc.ActiveView), false);
                    }
                }
                if (Elevations != null && Elevations.Count > 0)
                {
                    // Returns an empty string when no elevations could be read.
                    eerste_aanzicht=Elevations.First().ElevationName;
                }
                return eerste_aanzicht;
            }
        }

        public string ActieveDoorsnede
        {
            get
            {
                if (!getActieveViewRecord("ActieveDoorsnede", ref m_ActieveDoorsnede))
                {
                    m_ActieveDoorsnede = string.Empty;
                }
                return m_ActieveDoorsnede;
            }
            set
            {
                setActieveViewRecord("ActieveDoorsnede", value);
                m_ActieveDoorsnede = value;
            }
        }

        public string ActieveDetail
        {
            get
            {
                if (!getActieveViewRecord("ActieveDetail",ref m_ActieveDetail))
                {
                    m_ActieveDetail = string.Empty;
                }
                return m_ActieveDetail;
            }
            set
            {
                setActieveViewRecord("ActieveDetail",value); 
                m_ActieveDetail = value;
            }
        }

        public Parameter Filter1Parameter
        {
            get { return m_Filter1Parameter; }
            set { m_Filter1Parameter = value; }
        }

        public Parameter Filter2Parameter
        {
            get { return m_Filter2Parameter; }
            set { m_Filter2Parameter = value; }
        }

        /// <summary>
        /// Setting a different value marks the filter as changed; nothing here clears the mark
        /// again, so the reader must reset FilterGewijzigd after acting on it.
        /// </summary>
        public string Filter1Waarde
        {
            get { return m_Filter1Waarde; }
            set
            {
                if(value!=m_Filter1Waarde) FilterGewijzigd=true;
                m_Filter1Waarde = value;
            }
        }

        public bool FilterGewijzigd
        {
            get { return m_FilterGewijzigd; }
            set { m_FilterGewijzigd = value; }
        }

        /// <summary>
        /// Same rule as Filter1Waarde: only a value that differs from the stored one sets
        /// FilterGewijzigd.
        /// </summary>
        public string Filter2Waarde
        {
            get { return m_Filter2Waarde; }
            set
            {
                if(value!=m_Filter2Waarde) FilterGewijzigd=true;
                m_Filter2Waarde = value;
            }
        }

        #endregion
    }
}

/*
 * Builds and refreshes a schedule of windows and doors inside one wall. For each door and window
 * of the chosen model phase, a hosted copy of its type is placed side by side along a wall that
 * belongs to the schedule phase. SOLRADEXMaakKozijnstaat drives the run: it shows the settings
 * dialog, finds or creates the schedule wall and records the inserts already in that wall as
 * KozijnstaatElement entries. It then places or moves copies in the chosen order, deletes copies
 * that no model element was matched to, and lays all copies out a second time from the wall start.
 * The cursor positieStart and the lists WandElementen and WandElementenFout are shared by the
 * placing, measuring and moving helpers, so those helpers only work in the order that method calls
 * them. Per-element problems end up in a log file beside the project and in a closing dialog.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Collections;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using ZenneZo;

using LanlaVo.Toewijzing;
using LanlaVo.Navigator;
using RevitDBBImport;

using LanlaVo.Kozijnen.UI;
using System.Windows.Forms;
using Application = Autodesk.Revit.ApplicationServices.Application;
using Document = Autodesk.Revit.DB.Document;
using View = Autodesk.Revit.DB.View;

#endregion // Namespaces

namespace LanlaVo.Kozijnen
{
    /// <summary>
    /// One object holds the state of a schedule run. Some fields are only filled while empty
    /// (viewsmettags) or when a dialog name matches (DeurTagId, VensterTagId), so a second run on
    /// the same object can carry values over from the first.
    /// </summary>
    public class Kozijnstaat
    {
        /// <summary>
        /// Set by the constructor; ToonViewKozijnstaat passes it on when it shows a view.
        /// </summary>
        private UIApplication m_UIApp;
        /// <summary>
        /// Active document at construction time. It stays null when there was no active UI
        /// document, and SOLRADEXMaakKozijnstaat then returns Failed at once.
        /// </summary>
        private Document m_doc;
        /// <summary>
        /// Phase whose doors and windows are collected. It starts as the phase named "Nieuw" and is
        /// replaced by the dialog choice on OK.
        /// </summary>
        private ElementId idPhase;
        /// <summary>
        /// Phase the schedule wall must belong to. Every placed copy also gets it as its created
        /// phase in VerwerkInstantieParameters.
        /// </summary>
        private ElementId idPhaseStaat;
        /// <summary>
        /// Phase written as the demolished phase of the wall and of each copy. When it is null,
        /// ElementId.InvalidElementId is written instead.
        /// </summary>
        private ElementId idPhaseStaatSloop;
        /// <summary>
        /// First plan view found in the schedule phase, preferring one whose name starts with a
        /// schedule prefix. It is also used when existing inserts are measured.
        /// </summary>
        private ViewPlan kozstaatplg;
        /// <summary>
        /// First elevation view found in the schedule phase. It is preferred over the plan when a
        /// view is shown.
        /// </summary>
        private View kozstaataanz;
        /// <summary>
        /// View that receives tags and whose bounding boxes are used to measure copies. It is
        /// chosen from GebruikViewVoorTags, but only while it is still null.
        /// </summary>
        private View viewsmettags;
        /// <summary>
        /// Both prefixes are compared case-insensitively by IsKozijnstaat against view and sheet
        /// names.
        /// </summary>
        private const string kozijnstaatNaam1 = "kozijnstaat";
        private const string kozijnstaatNaam2 = "kozijnenstaat";

        /// <summary>
        /// Wall that hosts all schedule copies. It is either the first straight wall found in the
        /// schedule phase or one created by PlaatsNieuweKozijnstaatWand.
        /// </summary>
        private Wall m_KozijnstaatWand; //Wand voor kozijnstaat 

        /// <summary>
        /// Running placement cursor: X is the left edge for the next copy, and Z is forced to 0. A
        /// successful placement advances it by the copy's width plus MargeXPos. It is reset to the
        /// wall start before each placement pass.
        /// </summary>
        private XYZ m_positieStart; //positie van de eerste kozijn swand
        /// <summary>
        /// Wall end with the larger X. VerlengKozijnstaatWand moves it outward whenever the cursor
        /// passes it.
        /// </summary>
        private XYZ m_positieEinde; //positie van de einde van de wand

        /// <summary>
        /// Tag type chosen in the dialog for door copies. It stays as it was when no door tag type
        /// has the selected name.
        /// </summary>
        private ElementId m_DeurTagId;
        private ElementId m_VensterTagId;

        /// <summary>
        /// Counts copies placed, moved or deleted. It is reset before each pass, and after the
        /// first placement pass it decides between commit (above 0) and rollback.
        /// </summary>
        private int m_VerwerkteElementen;
        /// <summary>
        /// Counts only successful deletions in VerwijderKozijnenDeurenNietInModel; it is also reset
        /// with the processed count.
        /// </summary>
        private int m_VerwijderdeElementen;

        /// <summary>
        /// Progress reporter. It is created only when there are inserts or instances to process;
        /// while it is null, VoortgangDoorzetten always reports success.
        /// </summary>
        private RequestHandler handler;
        /// <summary>
        /// All schedule entries. Existing inserts are added by VerwerkHuidigeElementen and new
        /// copies by PlaatsKozijnstaatElement. Membership is tested through
        /// KozijnstaatElement.Equals, so entries with the same type name count as equal.
        /// </summary>
        private List<KozijnstaatElement> m_WandElementen = new List<KozijnstaatElement>();
        /// <summary>
        /// Entries with a FoutMelding. A non-empty list triggers the log file and the dialog at the
        /// end of the run.
        /// </summary>
        private List<KozijnstaatElement> m_WandElementenFout = new List<KozijnstaatElement>();
    
        private string m_Omschrijving = string.Empty;
        private string m_NlSfb = string.Empty;

        /// <summary>
        /// 0 means no tags, 1 means the elevation and 2 means the plan; the dialog always
        /// overwrites this when the user presses OK.
        /// </summary>
        private int GebruikViewVoorTags = 1;
        /// <summary>
        /// Holds the layout code 0 to 4, plus 10 when sorting by model and type mark.
        /// SOLRADEXMaakKozijnstaat strips the 10 before it reads the layout.
        /// </summary>
        private int GebruikSorteerVolgorde = 1;
        /// <summary>
        /// Taken from the dialog. A value of 2 or more makes VerwerkInstantieParameters set integer
        /// parameter values to 0 before copying them.
        /// </summary>
        private int GebruikInstantieParameters = 1;

        /// <summary>
        /// Horizontal gap added after each copy's width when the cursor advances. It is in internal
        /// units and is replaced by the dialog value passed through ZenneZo.Utils.MToF.
        /// </summary>
        private double m_MargeXPos = 3.2808398950131;
        /// <summary>
        /// Offset of tag positions below the copy: along Z in an elevation and along Y in a plan.
        /// </summary>
        private double m_MargeYPos = 3.2808398950131;

        private List<KozElemAfm> listkozelemafm = new List<KozElemAfm>();

        /// <summary>
        /// One copy in the schedule wall, with its horizontal extent X1..X2 measured by
        /// GeefKozijnElementAfmetingen. The naam key is built by ElementNaam as type name plus
        /// family name.
        /// </summary>
        public class KozijnstaatElement : IEquatable<KozijnstaatElement>
        {
            private FamilyInstance m_instantie;
            private double m_X1;
            private double m_X2;
            private bool m_bestaand;
            private Location m_location;
            private IndependentTag m_tag;
            private bool m_inmodel;
            private string m_naam = string.Empty;
            private string m_FoutMelding = string.Empty;
            public string naam
            {
                get { return m_naam; }
                set { m_naam = value; }
            }
            public FamilyInstance instantie
            {
                get { return m_instantie; }
                set { m_instantie = value; }
            }

            public IndependentTag tag
            {
                get { return m_tag; }
                set { m_tag = value; }
            }

            public Location location
            {
                get { return m_location; }
                set { m_location = value; }
            }

            /// <summary>
            /// Reads the rotation of a point location. It returns 0 when no location was stored and
            /// assumes any stored location is a LocationPoint.
            /// </summary>
            public double rotation
            {
                get
                {
                    if (location == null) return 0;
                    return ((LocationPoint)location).Rotation;
                }
            }
            public double X1
            {
                get { return m_X1; }
                set { m_X1 = value; }
            }

            public double X2
            {
                get { return m_X2; }
                set { m_X2 = value; }
            }
            /// <summary>
            /// Width along X regardless of which edge is stored first. For example, X1 = 8.5 and X2
            /// = 11.5 give 3.
            /// </summary>
            public double breedte
            {
                get
                {
                    return Math.Abs(m_X2 - m_X1);
                }
            }

            /// <summary>
            /// True for an entry read from the wall that has not yet been matched to a model
            /// element in the current pass. Matching sets it to false, so the same copy is not
            /// moved twice in one pass.
            /// </summary>
            public bool bestaand
            {
                get { return m_bestaand; }
                set { m_bestaand = value; }
            }

            /// <summary>
            /// Set to true when a model element was matched to or placed as this entry. Entries
            /// still false after the first pass are deleted by VerwijderKozijnenDeurenNietInModel.
            /// </summary>
            public bool inmodel
            {
                get { return m_inmodel; }
                set { m_inmodel = value; }
            }

            public string FoutMelding
            {
                get { return m_FoutMelding; }
                set { m_FoutMelding = value; }
            }
            /// <summary>
            /// List&lt;T&gt;.Contains and Remove use this comparison, so two entries are equal when
            /// their names match. An entry whose name is null or empty never equals anything, which
            /// keeps unnamed entries from being matched.
            /// </summary>
            public bool Equals(KozijnstaatElement other)
            {
                if (other == null) return false;
                if (string.IsNullOrEmpty(other.naam)) return false;
                return this.naam == other.naam;
            }
        }

        /// <summary>
        /// Pairs an element id with a schedule entry.
        /// </summary>
        private class KozElemAfm
        {
            private ElementId m_id;
            private KozijnstaatElement m_kozstaatelem;
            public ElementId Id
            {
                get { return m_id; }
                set { m_id = value; }
            }

            public KozijnstaatElement kosstaatelem
            {
                get { return m_kozstaatelem; }
                set { m_kozstaatelem = value; }
            }
        }
        /// <summary>
        /// Used as the failures preprocessor for every transaction started here. It lets those
        /// transactions commit past warnings and resolvable errors without a dialog.
        /// </summary>
        public class FailurePreproccessor : IFailuresPreprocessor
        {
            public string ErrorMessage { get; set; }
            public string ErrorSeverity { get; set; }
            public FailurePreproccessor()
            {
                this.ErrorMessage = string.Empty;
                this.ErrorSeverity = string.Empty;
            }
            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                // Every message is handled. ErrorMessage and ErrorSeverity keep only the values of
                // the last message processed.
                IList<FailureMessageAccessor> fma = failuresAccessor.GetFailureMessages();
                bool Geresolved = false;
                foreach (FailureMessageAccessor fa in fma)
                {
                    FailureDefinitionId id = fa.GetFailureDefinitionId();
                    try
                    {
                        // A message whose description cannot be read is recorded as "Onbekende
                        // fout" instead of aborting the loop.
                        ErrorMessage = fa.GetDescriptionText();
                    } catch 
                    {
                        ErrorMessage = "Onbekende fout";
                    }
                    try
                    {
                        FailureSeverity failureseverity = fa.GetSeverity();
                        ErrorSeverity = failureseverity.ToString();
                        // Warnings are deleted. Any other severity is handed to ResolveFailure,
                        // and an exception from either call is ignored for that message.
                        if (failureseverity == FailureSeverity.Warning)
                        {
                            failuresAccessor.DeleteWarning(fa);
                        }
                        else
                        {
                            failuresAccessor.ResolveFailure(fa);
                            Geresolved = true;
                        }
                    }
                    catch 
                    {
                    }
                }
                // ProceedWithCommit is returned only when at least one failure was resolved.
                // Otherwise Continue lets the normal failure processing go on.
                if (Geresolved)
                {
                    return FailureProcessingResult.ProceedWithCommit;
                }
               return FailureProcessingResult.Continue;
            }
         }
        /// <summary>
        /// A null UIApplication leaves every field null. A missing active UI document leaves only
        /// the document null, which makes the public method return Failed.
        /// </summary>
        public Kozijnstaat(UIApplication uiApp)
        {
            if (uiApp == null) return;
            m_UIApp = uiApp;
            if (m_UIApp.ActiveUIDocument != null)
            {
                m_doc = m_UIApp.ActiveUIDocument.Document;
            }
        }

        /// <summary>
        /// Revit document
        /// </summary>
        public Document doc
        {
            get
            {
                return this.m_doc;
            }
        }

        public UIApplication UIApp
        {
            get
            {
                return this.m_UIApp;
            }
        }

        /// <summary>
        /// Lijst met kozijnstaatelementen
        /// </summary>
        public List<KozijnstaatElement> WandElementen
        {
            get { return this.m_WandElementen; }
            set { this.m_WandElementen = value; }
        }
        /// <summary>
        /// Lijst met kozijnstaatelementen
        /// </summary>
        public List<KozijnstaatElement> WandElementenFout
        {
            get { return this.m_WandElementenFout; }
            set { this.m_WandElementenFout = value; }
        }
        public Wall KozijnstaatWand
        {
            get { return this.m_KozijnstaatWand; }
        }

        public XYZ positieStart
        {
            get { return this.m_positieStart; }
            set { this.m_positieStart = value; }
        }

        public XYZ positieEinde
        {
            get { return this.m_positieEinde; }
            set { this.m_positieEinde = value; }
        }

        /// <summary>
        /// Mimimale afstand van een kozijn tot het vorige
        /// </summary>
        public double MargeXPos 
        {
            get { return m_MargeXPos; }
            set { m_MargeXPos = value; }
        }

        public double MargeYPos
        {
            get { return m_MargeYPos; }
            set { m_MargeYPos = value; }
        }

        public ElementId DeurTagId
        {
            get { return m_DeurTagId; }
            set { m_DeurTagId = value; }
        }

        public ElementId VensterTagId
        {
            get { return m_VensterTagId; }
            set { m_VensterTagId = value; }
        }
        public int VerwerkteElementen
        {
            get { return m_VerwerkteElementen; }
        }
        public int VerwijderdeElementen
        {
            get { return m_VerwijderdeElementen; }
        }
        /// <summary>
        /// Fills the settings dialog from the document and current fields, and on OK copies every
        /// choice back into fields. It returns Succeeded only for DialogResult.OK; any other
        /// result, Cancel included, gives Cancelled and leaves the fields unchanged.
        /// </summary>
        private Result ToonDialoogKozijnstaat()
        {
            Result actie = Result.Cancelled;

            // The phase named "Renvooi Slopen" is removed from the choices offered. It can still
            // be found later as the demolition phase.
            List<string> ProjectFasen = ZenneZo.Phases.GetPhasesAsStrings(doc);

            if (ProjectFasen.Contains("Renvooi Slopen")) //Verwijder het renvooislopen uit de lijst
            {
                ProjectFasen.Remove("Renvooi Slopen");
            }

            // Names of the default phases set by SOLRADEXMaakKozijnstaat. An empty name means that
            // phase was not found, which disables the generate button below.
            string ActiveProjectFase = ZenneZo.Phases.GetPhaseName(doc, idPhase,false);
            string StaatProjectFase = ZenneZo.Phases.GetPhaseName(doc, idPhaseStaat,false);
            
            List<string> deurtags = DoorTags(doc);
            List<string> windowtags = WindowTags(doc);

            frmKozijnstaat dlg = new frmKozijnstaat();
            dlg.ProjectFases = ProjectFasen;
            dlg.SelectedProjectFase = ActiveProjectFase;
            dlg.SelectedProjectFaseKozijnstaat = StaatProjectFase;

            // Tells the dialog whether the default schedule phase was found in the document.
            dlg.RenvooiFaseBeschikbaar = idPhaseStaat!=null;

            dlg.ListDoorTags = deurtags;
            dlg.ListWindowTags = windowtags;
            
            bool IsDeur = true;
            // Preselects the document's default door tag type, or its "_rechts" sibling when the
            // default ends in "_links"; see TagVoorkeur.
            Element dtag = TagVoorkeur(doc, IsDeur);
            if (dtag != null)
            {
                dlg.SelectedDoorTag = dtag.Name;
            }

            IsDeur = false;
            Element wtag = TagVoorkeur(doc, IsDeur);
            if (wtag != null)
            {
                dlg.SelectedWindowTag = wtag.Name;
            }
            
            //Instellingen gewijzigd
            bool fasekozijnstaatselected = !(string.IsNullOrEmpty(ActiveProjectFase) || string.IsNullOrEmpty(StaatProjectFase));

            dlg.btnGenereerKozijnstaatBeschikbaar(fasekozijnstaatselected);

            if (!fasekozijnstaatselected)
            {
                //Open nav tab voor selecteren fasen
                dlg.ToonInstellingen(true);
            }

            DialogResult Resultaat = dlg.ShowDialog();
            if (Resultaat == DialogResult.Cancel)
            {
                actie = Result.Cancelled;
            }
            else if (Resultaat == DialogResult.OK)
            {
                actie = Result.Succeeded;
            }

            if (actie == Result.Succeeded)
            {
                // Phase ids are looked up again from the chosen names, so an unknown name gives
                // whatever GetPhaseId returns for it.
                ActiveProjectFase = dlg.SelectedProjectFase;
                StaatProjectFase = dlg.SelectedProjectFaseKozijnstaat;

                idPhase = ZenneZo.Phases.GetPhaseId(ActiveProjectFase, doc);
                idPhaseStaat = ZenneZo.Phases.GetPhaseId(StaatProjectFase, doc);

                // Cleared so that a demolition phase from the defaults or from an earlier run
                // cannot survive when the new search finds nothing.
                idPhaseStaatSloop = null;

                //Hack for sloopfase kozijnstaat
                List<string> fasen = ZenneZo.Phases.GetPhasesAsStrings(doc);

                // The first phase, in list order, whose name starts with the schedule phase name
                // and ends with "Slopen" is taken. For example, with schedule phase "Renvooi", a
                // phase "Renvooi Slopen" matches.
                foreach (string faseMetSloop in fasen)
                {
                    if (!string.IsNullOrEmpty(faseMetSloop) && faseMetSloop.StartsWith(StaatProjectFase) && faseMetSloop.EndsWith("Slopen") == true)
                    {
                        idPhaseStaatSloop = ZenneZo.Phases.GetPhaseId(faseMetSloop, doc);
                        break;
                    }
                }

                // Without such a name, the phase that directly follows the schedule phase in the
                // phase array is used. If the schedule phase is the last one, the demolition phase
                // stays null.
                if (idPhaseStaatSloop == null)
                {
                    // als slopenfase niet bestaat, neem de fase na de kozijnstaatfase
                    PhaseArray fasearr = ZenneZo.Phases.GetPhasesArr(doc);

                    if (fasearr != null && fasearr.Size > 0)
                    {
                        bool kozinstaatfasegevonden = false;
                        foreach (Phase f in fasearr)
                        {
                            if (kozinstaatfasegevonden)
                            {
                                idPhaseStaatSloop = f.Id;
                                break;
                            }

                            // The flag holds only for the iteration right after the match, so
                            // exactly the next phase is taken.
                            kozinstaatfasegevonden = f.Name == StaatProjectFase;
                        }
                    }
                }

                double marge,mindist;

                marge = dlg.MargeXPos;
                mindist = dlg.MargeYPos;

                // Negative entries are turned positive, so the cursor always moves forward and
                // tags always go below the copy.
                marge = System.Math.Abs(marge);
                mindist = System.Math.Abs(mindist);

                this.MargeXPos = ZenneZo.Utils.MToF(marge);
                this.MargeYPos = ZenneZo.Utils.MToF(mindist);

                //Tags toevoegen in aanzicht of plattegrond
                string toevoegenVeld = dlg.SelectedViewMetLabels;
                // 0 means no tags, 1 means tags in the elevation, 2 means tags in the floor plan.
                // SOLRADEXMaakKozijnstaat maps these numbers to kozstaataanz or kozstaatplg.
                if (string.IsNullOrEmpty(toevoegenVeld) || toevoegenVeld == "< Geen >")
                {
                    this.GebruikViewVoorTags = 0;
                }
                else if (toevoegenVeld == "Aanzichten")
                {
                    this.GebruikViewVoorTags = 1;
                }
                else if (toevoegenVeld == "Plattegronden")
                {
                    this.GebruikViewVoorTags = 2;
                }

                // Copied as given; only whether it is 2 or more matters later.
                this.GebruikInstantieParameters = dlg.SelectedInstantieParameters;

                //Sorteervolgorde
                string volgordeVeld = dlg.SelectedSorteerVolgorde;
                if (string.IsNullOrEmpty(volgordeVeld) || volgordeVeld == "< Geen >")
                {
                    this.GebruikSorteerVolgorde = 0;
                }
                else
                {
                    // Either wording of the windows-before-doors option counts, as does "Buiten -
                    // Binnen" for exterior first. Both are matched as substrings of the chosen
                    // text.
                    bool voEnDe = volgordeVeld.Contains("Vensters (Windows) - Deuren (Doors)") || volgordeVeld.Contains("Vensters - Deuren");
                    bool bnEnBi = volgordeVeld.Contains("Buiten - Binnen");

                    // Layout codes: 1 is model order, 2 is exterior first, 3 is windows before
                    // doors, 4 is both. The code also records 0 for "< Geen >", and
                    // SOLRADEXMaakKozijnstaat treats 0 the same as 1.
                    if (!bnEnBi && !voEnDe)
                    {
                        this.GebruikSorteerVolgorde = 1;
                    }
                    else if (bnEnBi && !voEnDe)
                    {
                        this.GebruikSorteerVolgorde = 2;
                    }
                    else if (!bnEnBi && voEnDe)
                    {
                        this.GebruikSorteerVolgorde = 3;
                    }
                    else if (bnEnBi && voEnDe)
                    {
                        this.GebruikSorteerVolgorde = 4;
                    }

                    if (volgordeVeld.Equals("Model - Merk") || volgordeVeld.Equals("Model - Merk - Buiten - Binnen - Vensters - Deuren"))
                    {
                        // The +10 is a flag for sorting by model plus type mark.
                        // SOLRADEXMaakKozijnstaat strips it off again before reading the 1 to 4 layout
                        // code, so both values travel together in one field.
                        this.GebruikSorteerVolgorde += 10;
                    }
                }

                //Tagtype id
                foreach (FamilySymbol fs in DoorTagCollector(doc))
                {
                    Element elem = fs as Element;
                    if (fs.Name == dlg.SelectedDoorTag)
                    {
                        this.DeurTagId = elem.Id;
                        break;
                    }
                }
                foreach (FamilySymbol fs in WindowTagCollector(doc))
                {
                    Element elem = fs as Element;
                    if (fs.Name == dlg.SelectedWindowTag)
                    {
                        this.VensterTagId = elem.Id;
                        break;
                    }
                }
            } //Klik op OK
            
            return actie;
        }
        /// <summary>
        /// Moves the progress reporter forward by one and updates its texts, for example "Kozijn 3
        /// van 10". Its return value comes from ZetVoortgang, and a false result makes the calling
        /// loops stop. With no handler, or a handler without a progress window, it returns true
        /// without counting.
        /// </summary>
        private bool VoortgangDoorzetten(string kozijnfamily)
        { 
            bool gelukt = true;
            if (handler == null) return true;

            if (handler.Voortgang != null)
            {
                handler.AantalTekst = "Kozijn " + (handler.VoortgangIndex + 1).ToString() + " van " + handler.VoortgangTotaal.ToString();
                handler.ToelichtingTekst = "Kozijn : " + kozijnfamily;
                handler.VoortgangIndex++;
                handler.Voortgang.TopMost = true;
                handler.Voortgang.Show();
                gelukt =  handler.ZetVoortgang(handler.Voortgang, handler.VoortgangTotaal, handler.VoortgangIndex, "", "");
            }
            return gelukt;
        }
        /// <summary>
        /// Runs the whole schedule update and returns Succeeded once the wall exists, Failed when
        /// there is no valid document or no wall, and Cancelled when the dialog or a progress step
        /// is cancelled. The transactions run in a fixed order: regenerate, first placement pass,
        /// deletion of unmatched copies, then second placement pass. Unhide and hide each use their
        /// own transaction between them.
        /// </summary>
        public Result SOLRADEXMaakKozijnstaat()
        {
            Result resultaat = Result.Failed;
            // Without a valid document no phase, view or element lookup below can run.
            if (doc == null || doc.IsValidObject == false) return resultaat;

            // Defaults that the dialog shows as preselected. Any of them may come back unresolved
            // when the document has no phase with that name.
            this.idPhase = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
            this.idPhaseStaat = ZenneZo.Phases.GetPhaseId("Renvooi", doc);
            this.idPhaseStaatSloop = ZenneZo.Phases.GetPhaseId("Renvooi Slopen", doc);

            // The dialog also sets the margins, the tag view, the sort code, the
            // instance-parameter option and the tag type ids that every later step reads.
            Result actie = ToonDialoogKozijnstaat();

            if (actie == Result.Cancelled || actie == Result.Failed)
            {
                return actie;
            }

            //Kozijnen selecteren voor kozijnstaat
            ElementCategoryFilter ecfd = new ElementCategoryFilter(BuiltInCategory.OST_Doors);
            ElementCategoryFilter ecf = new ElementCategoryFilter(BuiltInCategory.OST_Windows);
            ElementCategoryFilter ecfw = new ElementCategoryFilter(BuiltInCategory.OST_Walls);

            //Door or window
            LogicalOrFilter DoorWindowFilter = new LogicalOrFilter(ecfd, ecf);

            FilteredElementCollector fclOverlevel = new FilteredElementCollector(doc);
            FilteredElementCollector fcl2 = new FilteredElementCollector(doc);

            // Both parameter filters compare this built-in parameter id against a phase id: the
            // instances against idPhase and the walls against idPhaseStaat.
            ParameterValueProvider fpvpnOver = new ParameterValueProvider(new ElementId(-1012100));
            FilterNumericRuleEvaluator fnrEqOver = new FilterNumericEquals();
            //Phase = Model Phase
            ElementParameterFilter epfPhaseOver = new ElementParameterFilter(new FilterElementIdRule(fpvpnOver, fnrEqOver, this.idPhase));

            LogicalAndFilter layer1FilterOver = new LogicalAndFilter(DoorWindowFilter, epfPhaseOver);

            //De kozijnstaat komt in de wand van de kozijnstaatfase
            ParameterValueProvider pvpni2 = new ParameterValueProvider(new ElementId(-1012100));
            FilterNumericRuleEvaluator fnrEqSOLRADEX2 = new FilterNumericEquals();
            ElementParameterFilter epfPhaseKozStaat = new ElementParameterFilter(new FilterElementIdRule(pvpni2, fnrEqSOLRADEX2, this.idPhaseStaat));

            LogicalAndFilter InstanceTypeWallFilter = new LogicalAndFilter(ecfw, epfPhaseKozStaat);

            // Only FamilyInstance doors and windows of the model phase are kept; these are the
            // elements that get a copy in the wall.
            List<Element> findinstsOver = fclOverlevel.WherePasses(layer1FilterOver).ToElements() as List<Element>;
            var isFIover = from instance in findinstsOver
                           where instance is FamilyInstance
                           select instance;
            List<Element> instances = isFIover.ToList();

            //Sorteren op merk of op model en merk
            bool sorteerOpMerk = this.GebruikSorteerVolgorde < 10;
            if (this.GebruikSorteerVolgorde >= 10)
            {
                this.GebruikSorteerVolgorde -= 10;
            }

            if (sorteerOpMerk)
            {
                // OrderBy with string keys puts elements without a readable type mark (empty
                // string) first. Equal keys keep their collector order.
                instances = instances.OrderBy(x => ElementTypeMark(x)).ToList();
            }
            else
            {
                instances = instances.OrderBy(x => ElementModelEnTypeMark(x)).ToList();
            }

            //Wand selecteren voor kozijnstaat
            List<Element> walls = fcl2.WherePasses(InstanceTypeWallFilter).ToElements() as List<Element>;

            this.m_KozijnstaatWand = null;

            // Takes the first wall in the schedule phase that runs parallel to the X axis. A
            // sloped or diagonal wall in that phase is ignored.
            foreach (Wall wand in walls)
            {
                if (this.WandStaatRecht(wand))
                {
                    this.m_KozijnstaatWand = wand;
                    break;
                }
            }

            //Als Wand nog niet bestaat plaats nieuwe wand voor de kozijnstaat
            if (this.m_KozijnstaatWand == null)
            {
                // No straight wall in the schedule phase, so a new 20-unit wall is created along X
                // from the origin.
                this.m_KozijnstaatWand = this.PlaatsNieuweKozijnstaatWand(this.idPhaseStaat, this.idPhaseStaatSloop);
            }

            if (this.m_KozijnstaatWand != null)
            {
                Kozijnstaat.FailurePreproccessor failureproccessor = new Kozijnstaat.FailurePreproccessor();

                //Zoek View met de KozijnstaatPhase aanwezig
                this.kozstaatplg = null; //PlanView-Renvooi
                this.kozstaataanz = null;

                // Both views may come back null. The wall is then not unhidden or hidden, and tags
                // fall back to the active view.
                this.GeefStaatPlgEnAanz(this.idPhaseStaat, out this.kozstaatplg, out this.kozstaataanz);

                XYZ start;
                // Start is the wall end with the lower X, flattened to Z = 0. The end keeps its
                // own Z.
                this.GeefWandPositie(this.m_KozijnstaatWand, out start, out XYZ eind);
                this.positieStart = start;
                this.positieEinde = eind;

                this.positieStart = new XYZ(this.positieStart.X, this.positieStart.Y, 0);

                this.WandElementen = new List<KozijnstaatElement>();

                //Bestaande Kozijnen in de KozijnstaatWand
                IList<ElementId> huidigeElementen = GeefElementenInWandElement(this.m_KozijnstaatWand);

                // The progress handler is created only when there are inserts, so
                // VoortgangDoorzetten counts them.
                if (huidigeElementen != null && huidigeElementen.Count > 0)
                {
                    //Prepare requesthandler
                    this.handler = new RequestHandler();
                    this.handler.VoortgangTotaal = huidigeElementen.Count;
                    this.handler.VoortgangIndex = 0;
                }

                /*
                * Alle afmetingen van kozijnen in de bestaande wand vast te stellen
                * hierdoor kan een pad worden getekend waarop kozijnstaatelementen geplaatst worden
                * op basis van de huidige bestaande
                */
                if (!VerwerkHuidigeElementen(huidigeElementen, this.kozstaatplg))
                {
                    resultaat = Result.Cancelled;
                    return resultaat;
                }

                // The wall is unhidden in the schedule views for the run, and a regenerate follows
                // in its own transaction. A failure in that transaction is rolled back and does
                // not stop the run.
                if (this.kozstaatplg != null || this.kozstaataanz != null)
                {
                    this.UnhideElement(this.m_KozijnstaatWand.Id, this.kozstaatplg, this.kozstaataanz);

                    failureproccessor = new Kozijnstaat.FailurePreproccessor();

                    ZenneZo.DBBTransaction.CreateSOLRADEX(doc,
                        "Kozijnstaat regenereren", failureproccessor);
                    try
                    {
                        ZenneZo.DBBTransaction.Start();
                        doc.Regenerate();
                        ZenneZo.DBBTransaction.Commit(); //Gegevens
                    }
                    catch (Exception)
                    {
                        ZenneZo.DBBTransaction.RollBack(); //Gegevens
                    }
                }

                // Counters restart so that the commit decision after the first pass reflects only
                // that pass.
                this.m_VerwerkteElementen = 0;
                this.m_VerwijderdeElementen = 0;

                //Tags alleen bij aanzicht zinvol
                if (this.viewsmettags == null)
                {
                    if (this.GebruikViewVoorTags == 1)
                    {
                        this.viewsmettags = this.kozstaataanz;
                    }

                    if (this.GebruikViewVoorTags == 2)
                    {
                        this.viewsmettags = this.kozstaatplg;
                    }
                }

                //VolgordeOpbouwKozijnstaat
                bool ExterieurVolgorde = false;
                // Codes 0 and 1 leave both flags false, so elements are placed in the sorted model
                // order. Code 2 splits exterior before interior, 3 puts windows before doors, and
                // 4 does both.
                bool KozijnDeurVolgorde = false;
                if (this.GebruikSorteerVolgorde > 1)
                {
                    if (this.GebruikSorteerVolgorde == 2)
                    {
                        ExterieurVolgorde = true;
                    }
                    else if (this.GebruikSorteerVolgorde == 3)
                    {
                        KozijnDeurVolgorde = true;
                    }
                    else if (this.GebruikSorteerVolgorde == 4)
                    {
                        ExterieurVolgorde = true;
                        KozijnDeurVolgorde = true;
                    }
                }

                //Prepare requesthandler
                if (instances != null && instances.Count > 0)
                {

                    // Progress now counts model instances instead of wall inserts, so index and
                    // total are reset.
                    if (this.handler == null)
                    {
                        this.handler = new RequestHandler();
                    }

                    this.handler.VoortgangTotaal = instances.Count;
                    this.handler.VoortgangIndex = 0;

                    this.handler.ResetVoortgang(this.handler.Voortgang, this.handler.VoortgangTotaal);
                }

                //Beeldscherm zetten op kozijnstaatview
                Result resultaatView = Result.Failed;
                // The elevation is shown when valid; otherwise the plan is shown, which may also
                // be null, and then nothing is shown.
                View actview = (this.kozstaataanz != null && this.kozstaataanz.IsValidObject) ? this.kozstaataanz : this.kozstaatplg;

                if (actview != null && actview.IsValidObject)
                {
                    resultaatView = this.ToonViewKozijnstaat(actview);
                }

                failureproccessor = new Kozijnstaat.FailurePreproccessor();
                   ZenneZo.DBBTransaction.CreateSOLRADEX(doc,
                       "Plaats kozijnstaatelementen", failureproccessor);
                // The first placement pass runs inside this transaction. It is passed down, so the
                // helpers do not start their own transactions.
                ZenneZo.DBBTransaction.Start();
                Transaction t = DBBTransaction.CurrentTransaction;

                // A false result means a progress step was cancelled. The whole pass is rolled
                // back, the wall is hidden again and the progress window is closed.
                if (this.PlaatsKozijnenEnDeuren(instances, ExterieurVolgorde, KozijnDeurVolgorde, t) == false)
                {
                    ZenneZo.DBBTransaction.RollBack(ZenneZo.DBBTransaction.Opties);
                    if (this.kozstaatplg != null || this.kozstaataanz != null)
                    {
                        this.HideElement(this.m_KozijnstaatWand.Id, this.kozstaatplg, this.kozstaataanz);
                    }
                    if (this.handler != null && this.handler.Voortgang != null)
                    {
                        this.handler.Voortgang.Close();
                        this.handler.Voortgang.Dispose();
                        this.handler.Voortgang = null;
                    }
                    resultaat = Result.Cancelled;
                    return resultaat;
                }

                // If nothing was placed or moved, the pass is rolled back so an empty transaction
                // leaves no trace.
                FailureHandlingOptions opties = ZenneZo.DBBTransaction.Opties;
                if (this.m_VerwerkteElementen > 0)
                {
                    ZenneZo.DBBTransaction.Commit(opties);
                }
                else
                {
                    ZenneZo.DBBTransaction.RollBack(opties);
                }
                

                //Stap 1: kozijnstaatdata ophalen
                //Stap 2: kozijnstaatElementen die niet meer in het model aanwezig zijn verwijderen
                //Stap 3: kozijnstaat-kozijnen en deuren uit model die niet in kozijnstaat aanwezig zijn plaatsen

                ZenneZo.DBBTransaction.CreateSOLRADEX(doc,
                        "Verwijder kozijnstaatelementen", failureproccessor);
                ZenneZo.DBBTransaction.Start();

                Transaction tRemove = DBBTransaction.CurrentTransaction;

                VerwijderKozijnenDeurenNietInModel(tRemove);

                ZenneZo.DBBTransaction.Commit(ZenneZo.DBBTransaction.Opties);

                // The wall may have been lengthened, so its ends are read again and the cursor
                // goes back to the wall start before the second pass.
                this.GeefWandPositie(this.m_KozijnstaatWand, out start, out eind);
                this.positieStart = start;
                this.positieEinde = eind;

                this.positieStart = new XYZ(this.positieStart.X, this.positieStart.Y, 0);

                // Inserts are read again after the deletions. Only names not yet in WandElementen
                // are added by VerwerkHuidigeElementen below.
                huidigeElementen = GeefElementenInWandElement(this.m_KozijnstaatWand);

                // Every remaining entry is made matchable again. The second pass therefore moves
                // each matched copy to the next cursor position from the wall start, closing the
                // gaps left by deleted copies.
                foreach (KozijnstaatElement kstafm in WandElementen)
                {
                    kstafm.bestaand = true;
                }

                //Prepare requesthandler
                if (huidigeElementen != null && huidigeElementen.Count > 0)
                {
                    if (this.handler == null)
                    {
                        this.handler = new RequestHandler();
                    }

                    this.handler.VoortgangTotaal = huidigeElementen.Count;
                    this.handler.VoortgangIndex = 0;

                    this.handler.ResetVoortgang(this.handler.Voortgang, this.handler.VoortgangTotaal);
                }

                VerwerkHuidigeElementen(huidigeElementen, this.kozstaatplg);

                this.m_VerwerkteElementen = 0;
                this.m_VerwijderdeElementen = 0;


                //Prepare requesthandler
                if (instances != null && instances.Count > 0)
                {
                    if (this.handler == null)
                    {
                        this.handler = new RequestHandler();
                    }

                    this.handler.VoortgangTotaal = instances.Count;
                    this.handler.VoortgangIndex = 0;

                    this.handler.ResetVoortgang(this.handler.Voortgang, this.handler.VoortgangTotaal);

                }


                   ZenneZo.DBBTransaction.CreateSOLRADEX(doc,
                       "Plaats kozijnstaatelementen", failureproccessor);
                ZenneZo.DBBTransaction.Start();
                Transaction aanvullenElementen = DBBTransaction.CurrentTransaction;

                // Second pass over the same ordered instances. Its result is ignored, and the
                // transaction is committed whatever the outcome.
                PlaatsKozijnenEnDeuren(instances, ExterieurVolgorde, KozijnDeurVolgorde, aanvullenElementen);

                ZenneZo.DBBTransaction.Commit(DBBTransaction.Opties);


                //Verberg wand met kozijnstaat in de huidige faseview
                if (this.kozstaatplg != null || this.kozstaataanz != null)
                {
                    this.HideElement(this.m_KozijnstaatWand.Id, this.kozstaatplg, this.kozstaataanz);
                }

                //Stop requesthandler
                if (this.handler != null && this.handler.Voortgang != null)
                {
                    this.handler.Voortgang.Close();
                    this.handler.Voortgang.Dispose();
                    this.handler.Voortgang = null;
                }

                //Maak kozijnstaatview actief
                if (this.WandElementen.Count > 0 && this.kozstaataanz != null)
                {
                    View currentactview = this.m_doc.ActiveView;
                    ViewSheet currentSheet = currentactview as ViewSheet;
                    string currentviewname = string.Empty;
                    string currentsheetname = string.Empty;
                    if (currentactview != null)
                    {
                        currentviewname = currentactview.Name.ToLower();
                    }
                    if (currentSheet != null)
                    {
                        currentsheetname = currentSheet.Name.ToLower();
                    }
                    if (currentactview == null ||
                        (!string.IsNullOrEmpty(currentviewname) && IsKozijnstaat(currentviewname) == false && currentviewname.StartsWith("renvooi") == false) ||
                        (!string.IsNullOrEmpty(currentsheetname) && IsKozijnstaat(currentsheetname) == false))
                    {
                        if (resultaatView != Result.Succeeded)
                        {
                            resultaatView = ToonViewKozijnstaat(this.kozstaataanz);
                        }
                    }
                }


                // The log file and dialog appear only when at least one entry has an error
                // message.
                if (this.WandElementenFout != null && this.WandElementenFout.Count > 0)
                {
                    MaakLogFileMetDialoog();
                }

                resultaat = Result.Succeeded;
            }
            else
            {
                resultaat = Result.Failed;
            }
            return resultaat;
        } //Public ASDmaakKozijnstaat

        /// <summary>
        /// Writes the error entries to a text file in the project's folder and then shows a dialog
        /// with the error count. A link to the file is added only when it exists. The file is
        /// started fresh by its first line, so each run overwrites the previous log.
        /// </summary>
        void MaakLogFileMetDialoog()
        {
            if (this.WandElementenFout == null) return;

            int aantalfouten = this.WandElementenFout.Count;
            if (aantalfouten <= 0) return;

            // Base name of the log. When the project has a usable number, that number is prefixed
            // to it.
            string logfileName = "SOLRADEX_Maak_Kozijnstaat_Log.txt";
            string locatie = GetFileLocation(this.doc);
            string projectnummer = string.Empty;
            string projectnaam = string.Empty;

            if (this.doc.ProjectInformation != null)
            {
                projectnummer = this.doc.ProjectInformation.Number;
                projectnaam = this.doc.ProjectInformation.Name;

                // This literal project number counts as no number, so neither the file name nor
                // the project line gets it.
                if (projectnummer == "<projectnummer>")
                {
                    projectnummer = string.Empty;
                }

                if (!string.IsNullOrEmpty(projectnummer))
                {
                    // Characters that are not allowed in file names are replaced by '_'. A number
                    // "12/3" would give something like "12_3_SOLRADEX_Maak_Kozijnstaat_Log.txt".
                    projectnummer = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(projectnummer, '_');
                    logfileName = projectnummer + "_" + logfileName;
                }
            }

            string filename = string.Empty;

            // Without a project path or an existing folder, filename stays empty. Nothing is
            // written, and the dialog carries no link.
            if (!string.IsNullOrEmpty(locatie) && System.IO.Directory.Exists(locatie))
            {
                filename = System.IO.Path.Combine(locatie, logfileName);
            }
            
            //Schrijf in logbestand
            if (aantalfouten > 0)
            {
                // The first title line is written with NewAanmaken true, which empties an existing
                // file. The remaining lines are written only if that first write succeeded.
                if (!string.IsNullOrEmpty(locatie) &&
                    System.IO.Directory.Exists(locatie) &&
                    !string.IsNullOrEmpty(filename) &&
                    WriteLog(filename, GeefTitelRegelMetStreep("SOLRADEX SellaVel Voor Revit"), true))
                {
                    WriteLog(filename, GeefTitelRegelMetStreep("www.sellavel.example"));

                    string versie = "2024.2.0.2";
                    WriteLog(filename, GeefTitelRegelMetStreep("SOLRADEX Maak kozijnstaat versie " + versie));

                    if (!string.IsNullOrEmpty(projectnummer) || !string.IsNullOrEmpty(projectnaam))
                    {
                        WriteLog(filename, " "); //witregel
                        WriteLog(filename, "Project: " + projectnummer + " - " + projectnaam);
                        WriteLog(filename, " "); //witregel
                    }

                    if (WandElementenFout.Count > 0)
                    {
                        WriteLog(filename, " "); //witregel
                        WriteLog(filename, GeefTitelRegelMetStreep(""));
                        WriteLog(filename, GeefTitelRegelMetStreep("Aandachtspunten verwerking kozijnstaat"));
                        WriteLog(filename, GeefTitelRegelMetStreep(""));

                        foreach (KozijnstaatElement kme in WandElementenFout)
                        {
                            // Each line reads "name: message", for example "90x210;Deur: Kozijn is
                            // niet wand gekoppeld".
                            string log = string.Format("{0}: {1}", kme.naam, kme.FoutMelding);
                            WriteLog(filename, log);
                        }
                    }
                }
            }

            //Dialoog
            aantalfouten = this.WandElementenFout.Count;
            // Singular and plural wording: 1 gives "Totaal 1 fout bij ...", and 3 give "Totaal 3
            // fouten bij ...". The no-error text cannot appear here, because the method returns
            // earlier when the count is 0.
            string logmessage = " fouten bij het opstellen van de kozijnstaat";

            if (aantalfouten == 1)
            {
                logmessage = " fout bij het opstellen van de kozijnstaat";
            }

            if (aantalfouten <= 0)
            {
                logmessage = "Er zijn geen fouten bij het opstellen van de kozijnstaat";
            }

            if (aantalfouten > 0)
            {
                logmessage = "Totaal " + aantalfouten.ToString() + logmessage;
            }

            // The link is built by ZenneZo.Utils.GetHyperlinkText only when the file really exists
            // after writing.
            if (aantalfouten > 0 && !string.IsNullOrEmpty(filename) && File.Exists(filename))
            {
                string hyperlinktext = ZenneZo.Utils.GetHyperlinkText(filename, filename);
                logmessage += "\n";
                logmessage += "\nAanvullende informatie in bestand:";
                logmessage = logmessage + "\n" + hyperlinktext;
            }

            // Shown once per run with a single OK button; the method does not look at the result.
            TaskDialog td = new TaskDialog("Maak kozijnstaat")
            {
                MainInstruction = "Maak kozijnstaat gereed",
                MainContent = logmessage,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok
            };

            td.Show();
        }


        /// <summary>
        /// Centres a title inside a dashed line of fixed length L. The title is padded with one
        /// space on each side and placed so the line keeps length L. For "Titel", the padded text
        /// has length 7, so startpos = L/2 - 3: the line is startpos dashes, " Titel ", then L -
        /// startpos - 7 dashes. An empty title gives the plain dashed line, and a title of length L
        /// or more is returned unchanged.
        /// </summary>
        string GeefTitelRegelMetStreep(string titel)
        {
            string template = "-------------------------------------------------";

            string regel = string.Empty;
            if (!string.IsNullOrEmpty(titel) && titel.Length < template.Length)
            {
                titel = " " + titel + " "; //spatie voor en na
                int half = System.Convert.ToInt32(template.Length / 2);
                int halftitel = System.Convert.ToInt32(titel.Length / 2);
                int startpos = half - halftitel;
                regel = template.Remove(startpos) + titel + template.Remove(0, startpos + titel.Length);
            }
            else if (string.IsNullOrEmpty(titel))
            {
                regel = template;
            }
            else
            {
                regel = titel;
            }
            return regel;
        }

        /// <summary>
        /// Returns the folder of the project file with a trailing backslash, or an empty string
        /// when the document is invalid or ProjectUtils.GeefProjectPad gives no path.
        /// </summary>
        string GetFileLocation(Document doc)
        {
            if (doc == null || doc.IsValidObject == false) return string.Empty;

            string path = ProjectUtils.GeefProjectPad(doc);

            string result = string.Empty;
            if (!string.IsNullOrEmpty(path))
            {
                result = System.IO.Path.GetDirectoryName(path) + "\\";
            }
            return result;
        }

        /// <summary>
        /// Appends one line to a text file by reading all lines, adding the new one and writing all
        /// lines back. It returns true when the file exists after any creation step. Empty file
        /// names or empty text return false without touching the file, and any IO exception also
        /// yields false.
        /// </summary>
        public bool WriteLog(string logfilename, string onderdeel, bool NewAanmaken = false)
        {
            bool result = false;
            if (string.IsNullOrEmpty(logfilename) || string.IsNullOrEmpty(onderdeel)) return result;
            try
            {
                // A missing file is always created first, even when NewAanmaken was false.
                if (!System.IO.File.Exists(logfilename))
                {
                    NewAanmaken = true; //Eerste keer aanmaken
                }

                if (NewAanmaken)
                {
                    System.IO.File.WriteAllText(logfilename, string.Empty);
                }

                result = System.IO.File.Exists(logfilename);
                if (result)
                {
                    string[] originalRegels = System.IO.File.ReadAllLines(logfilename);

                    if (originalRegels != null && !string.IsNullOrEmpty(onderdeel))
                    {
                        Array.Resize(ref originalRegels, originalRegels.Length + 1);
                        originalRegels[originalRegels.Length - 1] = onderdeel;
                        System.IO.File.WriteAllLines(logfilename, originalRegels);
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs over the instances once or twice and returns false as soon as a progress step
        /// reports false. The result reflects progress only, not whether each copy was placed. With
        /// ExterieurVolgorde the first round takes elements IsExternal calls exterior and the
        /// second round the rest. With KozijnDeurVolgorde, windows come first in each round and
        /// doors after them. Layout 4 thus gives exterior windows, exterior doors, interior
        /// windows, interior doors.
        /// </summary>
        private bool PlaatsKozijnenEnDeuren(List<Element> openinginstanties, bool ExterieurVolgorde, bool KozijnDeurVolgorde, Transaction t)
        {
            bool gelukt = true;
            int lus = 1;

            if (ExterieurVolgorde) lus = 2;

            for (int i = 0; i < lus; i++)
            {
                if (gelukt == false) return false;
                bool eersteRonde = (i == 0);

                foreach (Element fi in openinginstanties) //Kozijnen
                {
                    if (gelukt == false) break;
                    // Without the windows-first option, this loop handles doors and windows alike
                    // in their sorted order, and the door loop below is skipped.
                    if (KozijnDeurVolgorde == false || IsWindow(fi))
                    {
                        // In round 0 only exterior elements pass, and in round 1 only interior
                        // ones; without the option every element passes in the single round.
                        if (ExterieurVolgorde == false || eersteRonde == IsExternal(fi))
                        {
                            gelukt = VoortgangDoorzetten(fi.Name);
                            // Each successful placement or move counts toward
                            // m_VerwerkteElementen, which later decides whether the first pass is
                            // committed.
                            if (this.PlaatsKozijnstaatElement(fi, this.KozijnstaatWand, this.viewsmettags, t))
                            {
                                this.m_VerwerkteElementen++;
                            }
                        }
                    }
                }

                //Deuren achteraan
                if (KozijnDeurVolgorde)
                {
                    foreach (Element fi in openinginstanties) //Deuren
                    {
                        if (gelukt == false) break;
                        if (IsDoor(fi))
                        {
                            if (ExterieurVolgorde == false || eersteRonde == IsExternal(fi))
                            {
                                gelukt = VoortgangDoorzetten(fi.Name);
                                if (this.PlaatsKozijnstaatElement(fi, this.KozijnstaatWand, this.viewsmettags, t))
                                {
                                    this.m_VerwerkteElementen++;
                                }
                            }
                        }
                    }
                }
            }
            return gelukt;
        }
        /// <summary>
        /// Deletes the copy of every entry not marked inmodel. A failed deletion records an error
        /// on the entry; entries with no valid instance are skipped silently. The entries
        /// themselves stay in WandElementen.
        /// </summary>
        private void VerwijderKozijnenDeurenNietInModel(Transaction t)
        {
            foreach (KozijnstaatElement kozelem in WandElementen)
            {
                if (kozelem.inmodel == false)
                {
                    if (kozelem.instantie!=null && kozelem.instantie.IsValidObject) 
                    { 
                        if (this.VerwijderKozijnstaatElement(kozelem.instantie.Id, t))
                        {
                            this.m_VerwerkteElementen++;
                            this.m_VerwijderdeElementen++;
                        }
                        else
                        {
                            kozelem.FoutMelding = "Kozijn kon niet verwijderd worden uit de kozijnstaat";
                            WandElementenFout.Add(kozelem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True only when the element's category id is the built-in Doors category. Null elements
        /// or categories give false.
        /// </summary>
        private bool IsDoor(Element element)
        {
            bool result = false;
            if (element == null || element.Category == null) return result;

            // The check compares the category id with the built-in Doors category.
            if (element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
            {
                result = true;
            }
            return result;
        }
        private bool IsWindow(Element element)
        {
            bool result = false;
            if (element == null || element.IsValidObject == false || element.Category == null) return result;

            if (element.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Reads the type's FUNCTION_PARAM first, and any value above 0 counts as exterior. Only
        /// when the type has no such parameter, the UNIFORMAT_CODE is checked: a code starting with
        /// "30" or "31" counts as exterior. Elements without a valid type count as interior.
        /// </summary>
        private bool IsExternal(Element element)
        {
            bool result = false;
            if (element == null || element.IsValidObject == false) return result;

            FamilySymbol fas = null;
            FamilyInstance fai = element as FamilyInstance;
            if (fai != null && fai.IsValidObject)
            {
                fas = fai.Symbol;
            }
            bool found = false;
            if (fas != null && fas.IsValidObject)
            {
                Parameter param = fas.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                if (param != null)
                {
                    if (param.AsInteger() > 0) result = true;
                    found = true;
                }

                if (!found)
                { 
                    string nlsfb = ElementNlSfb(element);
                    if (!string.IsNullOrEmpty(nlsfb))
                    {
                        result = nlsfb.StartsWith("30") || nlsfb.StartsWith("31");
                        found = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Only wall-hosted instances can be copied, because the copy is placed with the schedule
        /// wall as its host.
        /// </summary>
        private bool IsWallHosted(FamilyInstance fi)
        {
            bool result = false;
            if (fi.Host is Wall)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Case-insensitive prefix test: "Kozijnstaat BG" and "kozijnenstaat gevel" match, and
        /// "Renvooi kozijnstaat" does not.
        /// </summary>
        private bool IsKozijnstaat(string naam)
        {
            return !string.IsNullOrEmpty(naam) && (naam.ToLower().StartsWith(kozijnstaatNaam1) || naam.ToLower().StartsWith(kozijnstaatNaam2));
        }

        /// <summary>
        /// A null view never matches, so callers can pass a failed "as ViewPlan" cast directly.
        /// </summary>
        private bool IsKozijnstaat(View view)
        {
            return view != null && this.IsKozijnstaat(view.Name);
        }

        /// <summary>
        /// Returns the type's ALL_MODEL_MODEL text, or an empty string when the element has no
        /// valid type or the value is unset.
        /// </summary>
        private string ElementModel(Element element)
        {
            string result = string.Empty;
            if (element == null || element.IsValidObject == false) return result;

            FamilySymbol fas = null;
            FamilyInstance fai = element as FamilyInstance;
            if (fai != null && fai.IsValidObject)
            {
                fas = fai.Symbol;
            }
            if (fas != null && fas.IsValidObject)
            {
                Parameter param = fas.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (param != null && param.HasValue)
                {
                    result = param.AsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the type mark (WINDOW_TYPE_ID) of the element's type. This is the sort key for
        /// plain mark sorting, and elements without one get an empty key.
        /// </summary>
        private string ElementTypeMark(Element element)
        {
            string result = string.Empty;
            if (element == null || element.IsValidObject == false) return result;

            FamilySymbol fas = null;
            FamilyInstance fai = element as FamilyInstance;
            if (fai != null && fai.IsValidObject)
            {
                fas = fai.Symbol;
            }
            if (fas != null && fas.IsValidObject)
            {
                Parameter param = fas.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                if (param != null && param.HasValue)
                {
                    result = param.AsString();
                }
            }
            return result;
        }

        /// <summary>
        /// Sort key that combines the model and the type mark. For example, model "A" and mark "K1"
        /// give "A- K1", while a missing model gives "- K1", which sorts before any filled model.
        /// Elements without a valid type give an empty string.
        /// </summary>
        private string ElementModelEnTypeMark(Element element)
        {
            string result = string.Empty;
            if (element == null || element.IsValidObject == false) return result;

            FamilySymbol fas = null;
            FamilyInstance fai = element as FamilyInstance;
            if (fai != null && fai.IsValidObject)
            {
                fas = fai.Symbol;
            }
            if (fas != null && fas.IsValidObject)
            {
                string model=string.Empty;
                string typemark=string.Empty;
                Parameter param = fas.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);
                if (param != null && param.HasValue)
                {
                    model = param.AsString();
                }
                param = fas.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                if (param != null && param.HasValue)
                {
                    typemark = param.AsString();
                }
                result = model + "- " + typemark;
            }
            return result;
        }

        /// <summary>
        /// Returns the type's UNIFORMAT_CODE text, which IsExternal uses as a fallback.
        /// </summary>
        private string ElementNlSfb(Element element)
        {
            string result = string.Empty;
            if (element == null || element.IsValidObject == false) return result;

            FamilySymbol fas = null;
            FamilyInstance fai = element as FamilyInstance;
            if (fai != null && fai.IsValidObject)
            {
                fas = fai.Symbol;
            }
            if (fas != null && fas.IsValidObject)
            {
                Parameter param = fas.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
                if (param != null && param.HasValue)
                {
                    result = param.AsString();
                }
            }
            return result;
        }

        //De geplaatste kozijnstaatelementen in de wand kozijnstaat
        private IList<ElementId> GeefElementenInWandElement(Wall wand)
        {
            IList<ElementId> result = null;
            bool rooms = true;
            bool unfinished = true;
            bool overhead = true;
            bool underground = true;
            // Passing true for all four flags asks FindInserts for every kind of insert the wall
            // hosts, not only plain openings.
            result = wand.FindInserts(rooms, unfinished, overhead, underground);
            return result;
        }
        /*
        * VerwerkHuidigeElementen
        * Het opnemen van de Kozijnen in de afmetingen lijst
        */
        private bool VerwerkHuidigeElementen(IList<ElementId> HuidigeElementen, View renvooiplg)
        {
            bool gelukt = true;
            // A null or empty list counts as success, so a new or empty wall lets the run
            // continue.
            if (HuidigeElementen == null || HuidigeElementen.Count == 0) return gelukt;

            foreach (ElementId el in HuidigeElementen)
            {
                Element elemen = this.doc.GetElement(el);
                FamilyInstance fi = elemen as FamilyInstance;

                if (fi != null && fi.IsValidObject)
                {
                    FamilySymbol fs = fi.Symbol;
                    KozijnstaatElement kozelem = new KozijnstaatElement();

                    // The name key is set before the Contains test so existing entries are
                    // compared by type name plus family name.
                    kozelem.naam = this.ElementNaam(fs);
                    // Progress is advanced per insert, and a cancel stops the loop and makes the
                    // method return false.
                    gelukt = VoortgangDoorzetten(fs.Name);
                    if (gelukt == false) break;


                    // Only the first insert of each type name is recorded. A second insert of a
                    // listed type is skipped and therefore never matched or deleted by the later
                    // steps.
                    if (WandElementen.Count == 0 || !WandElementen.Contains(kozelem))
                    {
                        // bestaand reflects whether the extent could be measured, so an insert
                        // that cannot be measured cannot be matched and moved later.
                        bool gotuit = GeefKozijnElementAfmetingen(renvooiplg, elemen, ref kozelem);
                        kozelem.instantie = fi;
                        kozelem.bestaand = gotuit;

                        this.WandElementen.Add(kozelem);
                    }

                }
            }
            return gelukt;
        }

        /// <summary>
        /// Lengthens the wall at its higher-X end so that it reaches 10 units past px, keeping the
        /// wall's direction. For example, a wall from X 0 to 20 with px = 25 ends at X 35
        /// afterwards. Only X changes, which fits a wall that runs along the X axis. positieEinde
        /// follows the new end.
        /// </summary>
        private void VerlengKozijnstaatWand(Wall wand, double px)
        {
            if (wand == null || wand.IsValidObject == false) return;

            LocationCurve lc = wand.Location as LocationCurve;
            XYZ start = lc.Curve.GetEndPoint(0);
            XYZ end = lc.Curve.GetEndPoint(1);

            XYZ eind = end;

            // When the curve runs from high X to low X, the start point is the one moved outward,
            // so the line is rebuilt from the new point to the old end.
            bool falsom = start.X > end.X;

            if (falsom)
            {
                eind = start;
            }

            eind = eind.Add(new XYZ(px - eind.X + 10, 0, 0));

            Line joinline = null;
            if (falsom)
            {
                joinline = Line.CreateBound(eind, end);
            }
            else
            {
                joinline = Line.CreateBound(start, eind);
            }

            lc.Curve = joinline; //Wand verlengen		
            positieEinde = eind;
            
        }
        /*
         * PlaatsKozijnstaatElement
         * Het plaatsen van een kozijn in de kozijnstaat
         * true indien gelukt
        */
        private bool PlaatsKozijnstaatElement(Element e, Wall wand, View viewwithtags, Transaction t)
        {
            // Places a copy of the element's type at the cursor, or moves an existing copy of that
            // type there. On success it advances the cursor by the copy's width plus MargeXPos:
            // for example, cursor X 0 and width 3 with margin 2 leave the cursor at 5. It returns
            // false when the element is not wall-hosted, placing fails, or no matchable existing
            // copy remains.
            bool gelukt = false;

            double breedte = 0;

            FamilyInstance fo = e as FamilyInstance;
            if (fo != null && fo.IsValidObject)
            {
                KozijnstaatElement KozStaatElement = new KozijnstaatElement();

                // Elements hosted on anything other than a wall are recorded as errors and skipped
                // without touching the cursor.
                if (!IsWallHosted(fo))
                {
                    KozStaatElement.naam = e.Name;
                    KozStaatElement.FoutMelding = "Kozijn is niet wand gekoppeld";
                    WandElementenFout.Add(KozStaatElement);
                    return false;
                }


                FamilySymbol fs = fo.Symbol;

                if (fs != null && fs.IsValidObject)
                {
                    // A copy is placed when the list is empty or no entry has this type name.
                    // Otherwise the first entry with that name that is still bestaand and valid is
                    // reused.
                    bool plaats_kozijn = (WandElementen.Count == 0);

                    KozijnstaatElement oudkozstaatelementbe = null;

                    if (plaats_kozijn == false)
                    {
                        KozijnstaatElement newKozStaatElement = new KozijnstaatElement();
                        newKozStaatElement.naam = ElementNaam(fs);
                        // When the name is listed but no such entry remains, neither branch below
                        // acts, and the call returns false without an error message.
                        plaats_kozijn = (WandElementen.Contains(newKozStaatElement) == false);

                        if (plaats_kozijn == false)
                        {
                            foreach (KozijnstaatElement kse in WandElementen)
                            {
                                if (kse.bestaand && newKozStaatElement.naam == kse.naam && kse.instantie != null && kse.instantie.IsValidObject)
                                {
                                    oudkozstaatelementbe = kse;
                                    break;
                                }
                            }
                        }
                    }

                    if (plaats_kozijn)
                    {
                        //start staatwijziging
                        bool StartEigenTransaction = (t == null);

                        // A caller's transaction is reused and only started if it is not already
                        // running. With no transaction, one is created here and committed or
                        // rolled back at the end.
                        if (StartEigenTransaction)
                        {
                            t = new Transaction(doc, "SOLRADEX: Plaats kozijnstaatelement");
                        }

                        TransactionStatus ststat = t.GetStatus();
                        if (StartEigenTransaction == true || ststat != TransactionStatus.Started)
                        {
                            t.Start();
                        }

                        //Kozijnstaatelement plaatsen
                        FamilyInstance kozstaatfi = PlaatsNieuwKozijnstaatElement(e, wand,
                              (t != null) ? false : true);

                        gelukt = kozstaatfi != null && kozstaatfi.IsValidObject;
                        
                        if (!gelukt)
                        {
                            if (kozstaatfi == null)
                            {
                                KozStaatElement.naam = e.Name;
                                KozStaatElement.FoutMelding = "Kozijn kon niet worden geplaatst";
                            }
                            else
                            {
                                KozStaatElement.naam = kozstaatfi.Name;
                                KozStaatElement.FoutMelding = "Kozijnplaatsing is geen geldig element";
                            }
                        }

                        if (gelukt)
                        {
                            FamilyInstance plfi = kozstaatfi;
                            fo = plfi;
                            if (fo != null && fo.IsValidObject)
                            {
                                fs = fo.Symbol;
                            }

                            KozStaatElement.naam = this.ElementNaam(fs);

                            // The copy is measured in the tag view. When it does not sit at the
                            // cursor within 0.1, it is moved there and measured again, so X1 and
                            // X2 match its final position before the width is used.
                            bool prob = GeefKozijnElementAfmetingen(viewwithtags, plfi, ref KozStaatElement);

                            if (prob)
                            {
                                if (Math.Abs(KozStaatElement.X1 - this.positieStart.X) > 0.1)
                                {
                                    if (!VerplaatsKozijnstaatElement(KozStaatElement, wand,
                                        (t != null) ? false : true) &&
                                        Math.Abs(KozStaatElement.X1 - this.positieStart.X) > 0.1)
                                    {
                                        KozStaatElement.FoutMelding = "Kozijn positieverplaatsing is niet gelukt";
                                    }

                                    if (GeefKozijnElementAfmetingen(viewwithtags, plfi, ref KozStaatElement) == false)
                                    {
                                        KozStaatElement.FoutMelding = "Opvragen kozijnafmetingen is niet gelukt";
                                    }
                                }
                            }


                            // If measuring failed, an error is recorded only when the stored X1 is
                            // not already within 0.1 of the cursor.
                            if (!prob)
                            {
                                if (Math.Abs(KozStaatElement.X1 - this.positieStart.X) > 0.1)
                                {
                                    KozStaatElement.FoutMelding = "Opvragen kozijnafmetingen is niet gelukt";
                                }
                            }

                            if (prob)
                            {
                                //Kozijnstaatelement binnen de grove afmetingen plaatsen

                                bool GebruikInstantieParameters = this.GebruikInstantieParameters >= 2;
                                try
                                {
                                    VerwerkInstantieParameters(this.doc, e.Id, plfi.Id,
                                        (t != null) ? false : true, GebruikInstantieParameters);
                                }
                                catch (Exception)
                                {
                                    if (KozStaatElement != null)
                                    {
                                        KozStaatElement.FoutMelding = "Verwerking kozijnparameters is niet gelukt";
                                    }
                                }
                                // Width is taken from the measured extent. The cursor moves only
                                // when gelukt is still true at the end.
                                breedte = KozStaatElement.breedte + this.MargeXPos;
                                KozStaatElement.instantie = plfi;
                                KozStaatElement.inmodel = true;

                                //Tag plaatsen
                                try
                                {
                                    // A tag failure does not stop the placement; the exception
                                    // message is caught and the copy still counts as placed.
                                    KozStaatElement.tag = CreateIndependentTag(KozStaatElement, viewwithtags,
                                      (t != null) ? false : true);

                                }
                                catch (Exception ex)
                                {
                                    string tx = ex.Message;
                                }

                                //Gelukt
                                gelukt = KozStaatElement.instantie!=null && KozStaatElement.instantie.IsValidObject;

                            }//kozijnafmetingen ok
                            //end statewijzing

                            if (gelukt)
                            {
                                // Added only on success, so a failed copy is never matched in
                                // later passes of the same run.
                                WandElementen.Add(KozStaatElement);
                            }
                        }//Plaatsing gelukt

                        // Only a transaction created here is closed here, with the shared
                        // preprocessor. A caller's transaction is left open for the caller.
                        if (StartEigenTransaction)
                        {
                            FailureHandlingOptions opties = t.GetFailureHandlingOptions();
                            opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                            t.SetFailureHandlingOptions(opties);
                            
                            if (gelukt)
                            {
                                t.Commit(opties);
                            }
                            else
                            {
                                t.RollBack(opties);
                            }
                        }
                    }//Plaats of niet
                    else
                    {
                        //kozijn is al aanwezig in de kozijnstaat
                        if (oudkozstaatelementbe != null)
                        {
                            //update
                            KozStaatElement.naam = oudkozstaatelementbe.naam;
                            KozStaatElement.instantie = oudkozstaatelementbe.instantie;
                            //verplaats
                            if (!VerplaatsKozijnstaatElement(oudkozstaatelementbe, wand, (t != null) ? false : true) &&
                                Math.Abs(this.positieStart.X - oudkozstaatelementbe.X1) > 0.1)
                            {
                                KozStaatElement.FoutMelding = "Kozijn positieverplaatsing is niet gelukt";
                            }

                            //afmeting bijwerken
                            Element o = oudkozstaatelementbe.instantie;

                            // After re-measuring, the entry is marked as matched and no longer
                            // matchable. It is then taken out and appended again, which moves it
                            // to the end of the list. Remove and Contains match by name, so when
                            // another entry with the same name remains, this one is not appended
                            // again.
                            if (GeefKozijnElementAfmetingen(viewwithtags, o, ref oudkozstaatelementbe))
                            {
                                oudkozstaatelementbe.inmodel = true;
                                oudkozstaatelementbe.bestaand = false;
                                WandElementen.Remove(oudkozstaatelementbe);
                                if (WandElementen.Contains(oudkozstaatelementbe) == false)
                                {
                                    WandElementen.Add(oudkozstaatelementbe);
                                }
                                gelukt = oudkozstaatelementbe.instantie != null && oudkozstaatelementbe.instantie.IsValidObject;
                                if (gelukt)
                                {
                                    breedte = oudkozstaatelementbe.breedte + this.MargeXPos;
                                }
                            }
                            else
                            {
                                KozStaatElement.FoutMelding = "Opvragen kozijnafmetingen is niet gelukt";
                                gelukt = false;
                            }
                        }
                    }
                } //Familysymbol gevonden

                // Any message set along the way puts the entry in the error list, even when the
                // placement itself succeeded.
                if (KozStaatElement != null && !string.IsNullOrEmpty(KozStaatElement.FoutMelding))
                {
                    WandElementenFout.Add(KozStaatElement);
                }
            }//FamilyInstance te behandelen;

            if (gelukt)
            {
                positieStart = new XYZ(positieStart.X + breedte, positieStart.Y, positieStart.Z);
            }
            
            return gelukt;
        }
        /// <summary>
        /// Creates a hosted instance of the element's type at the cursor in the given wall,
        /// lengthening the wall first when the cursor lies past its end. The type is activated
        /// before use. It returns the new instance, or null when the element is not a valid
        /// FamilyInstance or the created instance is not valid.
        /// </summary>
        private FamilyInstance PlaatsNieuwKozijnstaatElement(Element e, Wall wand, bool MetTransaction)
        {
            FamilyInstance result = null;
            FamilyInstance fo = e as FamilyInstance; //familyinstance van het te plaatsen kozijn
            if (fo != null && fo.IsValidObject)
            {
                FamilySymbol fs = fo.Symbol;

                Transaction t = null;
                FailureHandlingOptions opties = null;

                // With MetTransaction, the wall change and type activation are committed in one
                // transaction before the instance is created in a second. The same transaction
                // object is started again between them.
                if (MetTransaction)
                {
                    t = new Transaction(doc, "SOLRADEX: Plaats kozijnstaatelement");
                }
                if (MetTransaction) t.Start();

                if (this.positieStart.X > this.positieEinde.X)
                {
                    this.VerlengKozijnstaatWand(wand, this.positieStart.X);
                }

                if (!fs.IsActive)
                {
                    fs.Activate();
                }

                if (MetTransaction) doc.Regenerate();

                if (MetTransaction)
                {
                    if (opties == null)
                    {
                        opties = t.GetFailureHandlingOptions();
                        opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                        t.SetFailureHandlingOptions(opties);
                    }
                    t.Commit(opties);
                }
                if (MetTransaction) t.Start();

                XYZ plaatspunt = this.positieStart;
                // The point is the cursor with Z = 0, and the wall is the host.
                FamilyInstance Nieuwfsnstance = doc.Create.NewFamilyInstance(plaatspunt, fs, wand, StructuralType.NonStructural);
                if (MetTransaction)
                {
                    if (opties == null)
                    {
                        opties = t.GetFailureHandlingOptions();
                        opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                        t.SetFailureHandlingOptions(opties);
                    }
                    t.Commit(opties);
                }

                //Valideer of geplaatst kozijn bestaat
                if (Nieuwfsnstance != null && Nieuwfsnstance.IsValidObject)
                {
                    result = Nieuwfsnstance;
                }
            }//Instance kozijn geldig
            return result;
        }
        /*
        * "VerplaatsKozijnstaatElement"
        * true indien gelukt
        */
        private bool VerplaatsKozijnstaatElement(KozijnstaatElement verplaatsElement, Wall wand, bool MetTransaction)
        {
            // Moves a schedule copy along X so that its left edge X1 lands on the cursor. A cursor
            // at 10 and X1 at 4 give a shift of 6, and the wall is lengthened first when 10 + 6
            // lies past its end. Shifts of 0.1 or less are skipped and return false. It returns
            // true only when a move was made and, with its own transaction, that transaction
            // committed.
            bool result = false;
            Transaction t = null;

            FailureHandlingOptions opties = null;
            if (MetTransaction)
            {
                t = new Transaction(doc, "SOLRADEX: Verplaats kozijnstaatelement");
            }

            XYZ verplaatsdelta=null;

            verplaatsdelta = new XYZ(positieStart.X - verplaatsElement.X1, 0, 0);

            //kleiner dan 0,1 niks doen
            bool delta = false;

            if (verplaatsdelta != null) delta = Math.Abs(verplaatsdelta.X) > 0.1;

            if (delta)
            {
                if (MetTransaction)
                {
                    opties = t.GetFailureHandlingOptions();
                    opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                    t.SetFailureHandlingOptions(opties);

                    t.Start();
                }
                // The stored location is preferred. Without one, the location of the entry's
                // instance is used.
                Location location = verplaatsElement.location;
                if (location == null)
                {
                    FamilyInstance fi = verplaatsElement.instantie as FamilyInstance;
                    if (fi != null) location = fi.Location;
                }
                if (location != null && delta)
                {
                    XYZ newverplaatsdelta = this.positieStart;
                    newverplaatsdelta += verplaatsdelta;
                    if (newverplaatsdelta.X > positieEinde.X)
                    {
                        VerlengKozijnstaatWand(wand, newverplaatsdelta.X);
                    }
                    location.Move(verplaatsdelta);
                }
                if (MetTransaction)
                {
                    TransactionStatus tstatus = t.Commit(opties);
                    // Success requires an ended, committed transaction and a shift that was large
                    // enough to apply.
                    result = t.HasEnded() && tstatus == TransactionStatus.Committed && delta;
                }
                else
                {
                    result = delta;
                }
           }

            // Disposing here releases a transaction created by this call; without MetTransaction t
            // is null and nothing is disposed.
            if (t != null) t.Dispose();
            return result;
        }

        /// <summary>
        /// Deletes one element, in the caller's transaction when given or in its own otherwise. It
        /// returns true only when the first id reported by Document.Delete equals the requested id.
        /// With its own transaction, that transaction must also have committed.
        /// </summary>
        private bool VerwijderKozijnstaatElement(ElementId id, Transaction t)
        {
            bool result = false;

            if (id == null || this.doc == null || this.doc.IsValidObject == false) return result;

            Element element = this.doc.GetElement(id);
            if (element != null && element.IsValidObject)
            {
                // A caller's transaction is started here only when it is not already running, and
                // it is never committed here.
                bool StartEigenTransaction = (t != null ) ? false : true;
                if (t == null)
                {
                    t = new Transaction(doc, "SOLRADEX: Verwijder kozijnstaatelement");
                }
                TransactionStatus stat = t.GetStatus();
                if (StartEigenTransaction == true || stat != TransactionStatus.Started)
                {
                    t.Start();
                }

                ICollection<Autodesk.Revit.DB.ElementId> deletedIds = doc.Delete(id);
                
                TransactionStatus tstatus = TransactionStatus.Uninitialized;
                if (StartEigenTransaction)
                {
                    FailureHandlingOptions opties = t.GetFailureHandlingOptions();
                    opties = t.GetFailureHandlingOptions();
                    opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                    t.SetFailureHandlingOptions(opties);
                    tstatus = t.Commit(opties);
                }
                
                if (StartEigenTransaction== false || t.HasEnded() && tstatus == TransactionStatus.Committed)
                {
                    if (deletedIds != null && deletedIds.Count > 0)
                    {
                        if (deletedIds.FirstOrDefault() == id) //Weergegeven id moet goed zijn
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /*
        * GeefKozijnElementAfmetingen
        * De grove afmeting vastleggen van een bestaand kozijn
        * Fout bij geen afmetingen
        */
        private bool GeefKozijnElementAfmetingen(
            View view,
            Element elem, 
            ref KozijnstaatElement kozelem)
        {
            // Finds the horizontal extent of an instance. The type's bounding box in the view is
            // used when it has a positive width; otherwise a box is built from the type's width
            // and height parameters. Both halves are centred on the location point: location X 10
            // with width 3 gives X1 8.5 and X2 11.5. It returns false for anything that is not a
            // valid FamilyInstance or that has no location or box.
            bool result = false;

            FamilyInstance fi = elem as FamilyInstance;

            if (fi != null && fi.IsValidObject)
            {
                FamilySymbol fs = fi.Symbol;
                BoundingBoxXYZ bxDoor = null;

                if (view != null && view.IsValidObject)
                {
                    // The box is read from the type, not the instance, so it describes the family
                    // geometry relative to the insertion point.
                    bxDoor = fs.get_BoundingBox(view);
                }

                //Bij een lege BB de parameters van het kozijn gebruiken
                if (bxDoor == null || bxDoor.Max.X - bxDoor.Min.X <= 0)
                {
                    // Doors read "Width" and "Height" by name from the type, while windows use the
                    // built-in WINDOW_WIDTH and WINDOW_HEIGHT. The sill height is read from the
                    // instance and becomes the bottom of the box.
                    if (elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                    {
                        FamilySymbol fmsymbol = fi.Symbol;
                        bxDoor = new BoundingBoxXYZ();
                        double h_hoogte = 0;
                        double h_breedte = 0;

                        Parameter param = fi.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                        if (param != null && param.HasValue)
                        {
                            h_hoogte = param.AsDouble();
                        }

                        param = fmsymbol.LookupParameter("Width");
                        if (param != null && param.HasValue)
                        {
                            h_breedte = param.AsDouble();
                            bxDoor.Min = new XYZ(0-(h_breedte/2), 0, h_hoogte);
                        }

                        param = fmsymbol.LookupParameter("Height");
                        if (param != null && param.HasValue)
                        {
                            double h_laagte = param.AsDouble();
                            bxDoor.Max = new XYZ(h_breedte/2, 0, h_hoogte + h_laagte);
                        }
                    }
                    else if (elem.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                    {
                        FamilySymbol fmsymbol = fi.Symbol;
                        bxDoor = new BoundingBoxXYZ();
                        double h_hoogte = 0;
                        double h_breedte = 0;

                        Parameter param = fi.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                        if (param != null && param.HasValue)
                        {
                            h_hoogte = param.AsDouble();
                        }

                        param = fmsymbol.get_Parameter(BuiltInParameter.WINDOW_WIDTH);
                        if (param != null && param.HasValue)
                        {
                            h_breedte = param.AsDouble();
                            bxDoor.Min = new XYZ(0 - (h_breedte / 2), 0, h_hoogte);
                        }

                        param = fmsymbol.get_Parameter(BuiltInParameter.WINDOW_HEIGHT);
                        if (param != null && param.HasValue)
                        {
                            double h_laagte = param.AsDouble();
                            bxDoor.Max = new XYZ(h_breedte / 2, 0, h_hoogte + h_laagte);
                        }
                    }
                }

                if (elem.Location != null && bxDoor!=null)
                {
                    // The location is taken as a point, and the box offsets are added to its X.
                    // Min and Max are compared so a box with swapped corners still gives X1 at or
                    // below X2.
                    XYZ ptLocation = ((LocationPoint)elem.Location).Point;
                    kozelem.X1 =ptLocation.X + Math.Min(bxDoor.Max.X, bxDoor.Min.X);
                    kozelem.X2 =ptLocation.X + Math.Max(bxDoor.Max.X, bxDoor.Min.X);
                    kozelem.location = elem.Location;

                    result = true;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// True only for the built-in integer types; float, double and decimal values are not
        /// numbers here.
        /// </summary>
        private bool IsNumber(object value)
        {
            return value is sbyte
                    || value is byte
                    || value is short
                    || value is ushort
                    || value is int
                    || value is uint
                    || value is long
                    || value is ulong;
        }
        /// <summary>
        /// Copies instance parameters from the model element to its copy through
        /// DhBerichtOnderschepper. The sill height is copied as well, and the copy gets the
        /// schedule phase as created phase and the demolition phase as demolished phase. It returns
        /// the result of ZetInstanceParameters, and with its own transaction that result also
        /// requires the transaction to have ended.
        /// </summary>
        private bool VerwerkInstantieParameters(Document doc, ElementId BronId, ElementId DoelId, bool MetTransaction, bool AllesUit)
        {
            bool RaVariabeleConfigurator = false;

            if (doc != null && doc.IsValidObject && BronId!=null && DoelId!=null)
            {
                Dictionary<string, object> kozInstanceparameters = DhBerichtOnderschepper.GeefKozijnInstanceParameters(
                    doc,
                    BronId,
                    false,
                    ""
                    );

                //Doelelement 
                FamilyInstance Bronfi = doc.GetElement(BronId) as FamilyInstance;
                FamilyInstance fi = doc.GetElement(DoelId) as FamilyInstance;

                if (Bronfi != null && Bronfi.IsValidObject && fi != null && fi.IsValidObject)
                {
                    FailureHandlingOptions opties = null;
                    Transaction t = null;

                    if (MetTransaction)
                    {
                        t = new Transaction(doc, "SOLRADEX: Zet instantieparameters");
                    }

                    if (MetTransaction)
                    {
                        opties = t.GetFailureHandlingOptions();
                        opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                        t.SetFailureHandlingOptions(opties);

                        t.Start();
                    }

                    Dictionary<string, object> dicc = new Dictionary<string, object>();

                    // With AllesUit, a copy of the dictionary is made in which every integer value
                    // becomes 0 and other values stay. For example, {"A": 2, "B": "x", "C": 1.5}
                    // becomes {"A": 0, "B": "x", "C": 1.5}.
                    if (AllesUit && kozInstanceparameters != null && kozInstanceparameters.Count > 0)
                    {
                        foreach (KeyValuePair<string, object> dicckp in kozInstanceparameters)
                        {
                            object value;
                            if (kozInstanceparameters.TryGetValue(dicckp.Key, out value))
                            {
                                if (IsNumber(value)) value = 0;

                                dicc.Add(dicckp.Key, value);
                            }
                        }
                    }

                    try
                    {
                        if (AllesUit)
                        {
                            RaVariabeleConfigurator = DhBerichtOnderschepper.ZetInstanceParameters(
                                doc,
                                DoelId,
                                dicc
                                );
                        }
                        else
                        {
                            RaVariabeleConfigurator = DhBerichtOnderschepper.ZetInstanceParameters(
                                doc,
                                DoelId,
                                kozInstanceparameters
                                );
                        }
                    }
                    catch (Exception e)
                    {
                        string v = e.Message;
                    }

                    double Height = 0;
                    Parameter doorHP =
                    Bronfi.get_Parameter(
                     BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                    // A source without a sill height value writes 0 to the copy, as long as the
                    // copy's parameter is writable.
                    if (doorHP != null && doorHP.HasValue)
                    {
                        Height = doorHP.AsDouble();
                    }
                    doorHP = fi.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                    if (doorHP != null && !doorHP.IsReadOnly)
                    {
                        doorHP.Set(Height);
                    }
                    
                    // These two assignments tie the copy to the schedule phases regardless of the
                    // model element's own phases.
                    fi.CreatedPhaseId = this.idPhaseStaat;
                    fi.DemolishedPhaseId = this.idPhaseStaatSloop ?? ElementId.InvalidElementId;

                    if (MetTransaction)
                    {
                        TransactionStatus tstatus = t.Commit(opties);

                        if (RaVariabeleConfigurator)
                        {
                            RaVariabeleConfigurator = t.HasEnded();
                        }
                        
                    }
                }
            }

            return RaVariabeleConfigurator;
        }
        /// <summary>
        /// Builds the matching key of a schedule entry as type name, a semicolon, then family name.
        /// For example, type "90x210" of family "Deur" gives "90x210;Deur". An invalid type gives
        /// an empty key, which Equals never matches.
        /// </summary>
        private string ElementNaam(FamilySymbol familySymbol)
        {
            if (familySymbol == null || familySymbol.IsValidObject == false) return string.Empty;

            return familySymbol.Name + ";" + familySymbol.FamilyName;
        }

        /*
        * GeefStaatPlgEnAanz
        * Geef het eerste kozijnstaataanzicht
        *       en de eerste kozijnstaatplattegrond gevonden
        */
        private void GeefStaatPlgEnAanz(
            ElementId idPhaseStaat,
            out ViewPlan staatplg, out View staataanz)
        {
            // Finds, among the views that ViewCommon.GetViewsInPhaseId returns for the schedule
            // phase, the first elevation and a plan. A plan named with a schedule prefix is
            // preferred; otherwise the first plan found is used. The search stops early once both
            // a prefixed plan and an elevation are found. Both outputs may be null.
            ICollection<ElementId> ViewsInPhaseStaat = LanlaVo.Navigator.ViewCommon.GetViewsInPhaseId(doc, idPhaseStaat);

            ViewPlan staatpl = null;
            staatplg = null;
            staataanz = null;

            foreach (ElementId ell in ViewsInPhaseStaat)
            {
                if (ell != null)
                {
                    View v = doc.GetElement(ell) as View;

                    if (v!=null)
                    {
                        if (staataanz == null)
                        {
                            if (v.ViewType == ViewType.Elevation) staataanz = v;
                        }

                        // staatpl stays null until a view really is a ViewPlan, so it ends up
                        // holding the first plan in the list.
                        if (staatpl == null)
                        {
                            staatpl = v as ViewPlan;
                            if (IsKozijnstaat(staatpl))
                            {
                                staatplg = staatpl;
                            }
                        }

                        if (staatplg == null)
                        {
                            ViewPlan vpvropg = v as ViewPlan;
                            if (IsKozijnstaat(vpvropg))
                            {
                                staatplg = vpvropg;
                            }
                        }

                        if (staatplg != null && staatplg.IsValidObject)
                        {
                            if (staataanz != null && staataanz.IsValidObject)
                            { 
                                break;
                            }
                        }
                    }
                }
            }

            if (staatplg == null)
            {
                staatplg = staatpl;
            }
        }

        /*
        * WandStaatRecht
        * true als de wand parallel met x ligt
        */
        private bool WandStaatRecht(Wall wand)
        {
            // True when both wall ends differ less than 0.01 in Y, so the wall runs along the X
            // axis; only such a wall can hold a row of copies placed by X.
            bool result = false;

            if (wand == null || wand.IsValidObject == false) return result;

            XYZ start;
            XYZ eind;

            GeefWandPositie(wand, out start, out eind);

            if (Math.Abs(start.Y - eind.Y) < 0.01)
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Returns the wall end with the lower X as start, with Z set to 0, and the other end as
        /// eind with its Z unchanged. The wall must have a LocationCurve.
        /// </summary>
        private void GeefWandPositie(Wall wand, out XYZ start, out XYZ eind)
        {
            LocationCurve lc = wand.Location as LocationCurve;
            XYZ wandstart = lc.Curve.GetEndPoint(0);
            XYZ wandend = lc.Curve.GetEndPoint(1);

            XYZ wandan;
            try
            {
                // Any exception from the height lookup is caught, so a missing parameter does not
                // stop the call.
                double wandhoogte = wand.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
                if (wandhoogte <= 0)
                {
                    Parameter top = wand.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                    Parameter bottom = wand.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                    double topnummer = top.AsDouble();
                    double bottomnumber = bottom.AsDouble();
                    wandhoogte = topnummer - bottomnumber;
                }

                wandan = new XYZ(wandstart.X, wandstart.Y, wandstart.Z + wandhoogte);
            }
            catch (Exception e)
            {
                string eer = e.Message;
            }

            XYZ tel = null;
            if (wandend.X < wandstart.X)
            {
                tel = wandend;
                eind = wandstart;
            }
            else
            {
                tel = wandstart;
                eind = wandend;
            }
            start = new XYZ(tel.X, tel.Y, 0);
        }

        /// <summary>
        /// Creates a tag for a schedule copy in the given view, or in the active view when none was
        /// given and tags are wanted. Only floor plans and elevations get a tag; other views return
        /// null. The tag sits at the lower-left corner of the copy's box in that view, moved down
        /// by MargeYPos. It throws when the tag cannot be created, which PlaatsKozijnstaatElement
        /// catches.
        /// </summary>
        IndependentTag CreateIndependentTag(
            KozijnstaatElement KozStaatElement, 
            View view,
            bool MetTransaction)
        {
            // When no tags were chosen, no tag is created. Otherwise, without a chosen view the
            // tag goes into the active view. It is only created there
            // when that view is a floor plan or an elevation.
            if (view == null && this.GebruikViewVoorTags == 0) return null;
            if (view == null) view = doc.ActiveView;

            bool is_3d = false;
            if (view.ViewType == ViewType.Elevation)
            {
                is_3d = true;
            }
            if (!(view.ViewType == ViewType.FloorPlan || view.ViewType == ViewType.Elevation))
            {
                return null;
            }

            TagMode tagMode = TagMode.TM_ADDBY_CATEGORY;

            TagOrientation tagornt = TagOrientation.Horizontal;

            bool addLeader = false;
            
            XYZ labelloc = null;
            Reference doorRef;

            // Tags need a location; when none was stored, the instance's location is copied into
            // the entry.
            if (KozStaatElement.location == null)
            {
                Element elem = KozStaatElement.instantie;
                if (elem != null)
                { 
                    KozStaatElement.location = elem.Location;
                }
            }

            if (KozStaatElement.location as LocationPoint != null)
            {
                BoundingBoxXYZ bxDoor = KozStaatElement.instantie.get_BoundingBox(view);

                double tagvanvloerafstand = 0;
                double h_hoogte =  tagvanvloerafstand;

                labelloc = new XYZ(Math.Min(bxDoor.Max.X, bxDoor.Min.X), Math.Min(bxDoor.Max.Y, bxDoor.Min.Y),
                    h_hoogte);

                // In an elevation, down means lower Z; in a plan it means lower Y. Both offsets
                // use MargeYPos.
                if (is_3d == true)
                {
                    double moffy = 0;
                    
                    double moffz = 0 - MargeYPos;

                    labelloc = labelloc.Add(new XYZ(0, moffy, moffz));
                }
                else
                {
                    double moffy = 0 - MargeYPos; 
                    double moffz = 0;

                    labelloc = labelloc.Add(new XYZ(0, moffy, moffz));
                }
            }

            doorRef = new Reference(KozStaatElement.instantie);
            IndependentTag newTag = null;
            FailureHandlingOptions opties = null;
            Transaction t = null;

            if (MetTransaction)
            {
                t = new Transaction(doc, "SOLRADEX: Plaats label");
            }

            if (MetTransaction)
            {
                opties = t.GetFailureHandlingOptions();
                opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                t.SetFailureHandlingOptions(opties);
                t.Start();
            }

            try
            {
                newTag =
                  IndependentTag.Create(doc, view.Id, doorRef, addLeader,
                     tagMode, tagornt, labelloc);
            }
            catch (Exception ex)
            {
                string fout = ex.Message;
            }

            if (newTag == null)
            {
                throw new Exception("Create IndependentTag Failed.");
            }

            // The default category tag type is replaced by the chosen or default tag type for
            // doors or windows.
            ZetTagType(doc, ref newTag, KozStaatElement);

            // The leader end is set to free, and addLeader is false above, so no leader is drawn.
            newTag.LeaderEndCondition = LeaderEndCondition.Free;

            if (MetTransaction)
            {
                t.Commit(opties);
                if (t.HasEnded() == false) newTag = null; //FoutAfhandeling
            }

            return newTag;
        }

        /*aligned tag ophalen
         */
        private Element GeefTagVoorkeurAligned(Element Tag, string zoek, string gewenst, bool IsDeur)
        {
            // For an element whose name ends in "_links" (case-insensitive), finds the tag type of
            // the same family whose name swaps "_links" for "_rechts". For example, "Label_links"
            // gives "Label_rechts". When there is no such name or no match, the element itself is
            // returned, and it returns null only for a null or invalid element.
            Element result = null;

            if (Tag == null || Tag.IsValidObject == false) return null;

            result = Tag;

            if (Tag.Name.EndsWith("_links", StringComparison.CurrentCultureIgnoreCase))
            {
                //familyname ophalen
                FilteredElementCollector fechrs = null;

                if (IsDeur)
                {
                    fechrs = DoorTagCollector(doc);
                }
                else
                {
                    fechrs = WindowTagCollector(doc);
                }

                string familyname = string.Empty;
                // The family name is taken from the first door or window tag type with the same
                // name; without one, no replacement is searched.
                foreach (FamilySymbol fs in fechrs)
                {
                    Element elem = fs as Element;

                    if (fs.Name == Tag.Name)
                    {
                        familyname = elem.get_Parameter(BuiltInParameter.ALL_MODEL_FAMILY_NAME).AsString();
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(familyname))
                {
                    string FindTagName = Tag.Name.Replace(zoek, gewenst);
                    IList<Element> es = fechrs.Where<Element>(elem => elem.Name.Equals(FindTagName) && elem.get_Parameter(BuiltInParameter.ALL_MODEL_FAMILY_NAME).AsString().Equals(familyname)).ToList();

                    if (es.Count > 0)
                    {
                        result = es.FirstOrDefault();
                    }
                }
            }
            return result;
        }

        /*
        * TagVoorkeur
        * input: deur of raam
        * output: de standaard tag, of de "_rechts" variant van een "_links" tag
        */

        private Element TagVoorkeur(Document doc, bool IsDeur)
        {
            // Returns the default tag type for doors or windows, or its "_rechts" variant when the
            // default is a "_links" type. It returns null when the document has no default or the
            // default is not a FamilySymbol.
            Element result = null;

            ElementId defaultTagTypeId = GeefDefaulTagId(doc, IsDeur);

            if (defaultTagTypeId==null) return result;

            Element elem = doc.GetElement(defaultTagTypeId);
            if (elem != null)
            {
                FamilySymbol fs = elem as FamilySymbol;
                if (fs != null)
                {
                    result = GeefTagVoorkeurAligned(fs, "_links", "_rechts", IsDeur);
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the document for the default family type of the door tag or window tag category;
        /// the result may be null or invalid when no default is set.
        /// </summary>
        private ElementId GeefDefaulTagId(Document doc, bool IsDeur)
        {
            ElementId defaultTagTypeId=null;
            //Deurtag
            if (IsDeur)
            {
                ElementId typeOfCategory = new ElementId(BuiltInCategory.OST_DoorTags);
                defaultTagTypeId = doc.GetDefaultFamilyTypeId(typeOfCategory); //Standaardtag
                
            }else
            {
                //Raamtag
                ElementId typeOfCategory = new ElementId(BuiltInCategory.OST_WindowTags);
                defaultTagTypeId = doc.GetDefaultFamilyTypeId(typeOfCategory);
            }
                
            return defaultTagTypeId;
        }

        private void ZetTagType(
            Document doc,
            ref IndependentTag newTag,
            KozijnstaatElement KozStaatElement)
        {
            // Chooses the door or window tag type from the dialog and applies it. Without one, the
            // default tag type is looked up only when the aligned lookup returns null or an
            // invalid element, which that lookup does only for a null or invalid tag. A failed
            // type change is ignored.
            if (newTag != null && doc != null)
            {
                //Bepaal of het een deur is
                bool IsDeur = this.IsDoor(KozStaatElement.instantie);
                ElementId TagTypeId = null;

                if (IsDeur)
                {
                    TagTypeId = this.DeurTagId;
                }
                else
                {
                    TagTypeId = this.VensterTagId;
                }

                if (TagTypeId == null)
                {
                    //Haal de standaard tag
                    Element tag = newTag as Element;
                    Element othertag = GeefTagVoorkeurAligned(tag, "_links", "_rechts", IsDeur);
                    if (othertag==null || othertag.IsValidObject==false)
                    { 
                        TagTypeId = GeefDefaulTagId(doc, IsDeur);
                    }
                }

                try
                {
                    if (TagTypeId != null)
                    {
                        Element tag = newTag as Element;
                        tag.ChangeTypeId(TagTypeId);
                    }
                }
                catch (Exception)
                {

                }

            }
        }
        
        /// <summary>
        /// Collector of all tag types in the door tag category; it can be iterated again by each
        /// caller.
        /// </summary>
        private static FilteredElementCollector DoorTagCollector(Document doc)
        {
            FilteredElementCollector fecrs = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol));
            fecrs.OfCategory(BuiltInCategory.OST_DoorTags);

            return fecrs;
        }

        private static FilteredElementCollector WindowTagCollector(Document doc)
        {
            FilteredElementCollector fecrs = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol));
            fecrs.OfCategory(BuiltInCategory.OST_WindowTags);

            return fecrs;
        }

        /// <summary>
        /// Lists the names of all door tag types, in collector order, for the dialog's selection
        /// list.
        /// </summary>
        public static List<string> DoorTags(Document doc)
        {
            List<string> WindowElements = new List<string>();

            FilteredElementCollector fecrs = DoorTagCollector(doc);

            foreach (FamilySymbol fs in fecrs)
            {
                Element elem = fs as Element;
                WindowElements.Add(elem.Name);
            }

            return WindowElements;
        }

        /// <summary>
        /// Lists the names of all window tag types, in collector order, for the dialog's selection
        /// list.
        /// </summary>
        public static List<string> WindowTags(Document doc)
        {
            List<string> WindowElements = new List<string>();

            FilteredElementCollector fecrs = WindowTagCollector(doc);

            foreach (FamilySymbol fs in fecrs)
            {
                Element elem = fs as Element;
                WindowElements.Add(elem.Name);
            }

            return WindowElements;
        }

        /// <summary>
        /// Creates the schedule wall with the default wall type, 20 units long along X from the
        /// origin, on the level nearest elevation 0. Its created and demolished phases are set to
        /// the schedule phases. It runs in its own transaction, so it must not be called while
        /// another transaction is open.
        /// </summary>
        private Wall PlaatsNieuweKozijnstaatWand(
          ElementId idPhaseStaat, ElementId idPhaseStaatSloop
        )
        {
            Wall wand = null;
            ElementId wandtypeid = doc.GetDefaultElementTypeId(ElementTypeGroup.WallType);
            Level lvl = this.BouwlaagDichtBijPeil();

            Line joinline = null;
            XYZ eind = new XYZ(20, 0, 0);
            XYZ start = new XYZ(0, 0, 0);
            // The line runs from X 20 to X 0; GeefWandPositie still reports X 0 as the start
            // because it picks the lower-X end.
            joinline = Line.CreateBound(eind, start);
            double dikte = 20;

            using (Transaction t = new Transaction(doc, "SOLRADEX: Maak wand voor kozijnstaat"))
            {
                FailureHandlingOptions opties = t.GetFailureHandlingOptions();
                opties.SetFailuresPreprocessor(new Kozijnstaat.FailurePreproccessor());
                t.SetFailureHandlingOptions(opties);
                t.Start();

                // The 20 is passed as the height argument of Wall.Create, with offset 0 and no
                // flip, non-structural.
                wand = Wall.Create(doc, joinline, wandtypeid, lvl.Id, dikte, 0, false, false);

                wand.CreatedPhaseId = idPhaseStaat;
                wand.DemolishedPhaseId = idPhaseStaatSloop ?? ElementId.InvalidElementId;

                t.Commit(opties);
            }

            return wand;
        }

        /// <summary>
        /// Hides one element in the plan and elevation in its own transaction. It is called only
        /// after the placement transactions are committed or rolled back, because it starts a
        /// transaction itself.
        /// </summary>
        private void HideElement(
          ElementId id, View plg, View aanz
        )
        {
            ICollection<ElementId> viewids = null;
            viewids = new List<ElementId> { (id) }
                .Cast<ElementId>().ToList();

            using (Transaction t = new Transaction(doc, "SOLRADEX: Verberg element"))
            {
                t.Start();

                if (plg != null)
                {
                    plg.HideElements(viewids);
                }
                if (aanz != null)
                {
                    aanz.HideElements(viewids);
                }
             
                t.Commit();
            }
        }
        /// <summary>
        /// Shows one element again in the plan and elevation in its own transaction. It runs before
        /// the first placement transaction so the wall can be measured and tagged while visible.
        /// </summary>
        private void UnhideElement(
         ElementId id, View plg, View aanz
       )
        {
            ICollection<ElementId> viewids = null;
            viewids = new List<ElementId> { (id) }
                .Cast<ElementId>().ToList();

            using (Transaction t = new Transaction(doc, "SOLRADEX: Toon element"))
            {
                t.Start();

                if (plg != null)
                {
                    plg.UnhideElements(viewids);
                }
                if (aanz != null)
                {
                    aanz.UnhideElements(viewids);
                }
                t.Commit();
            }
        }

        //Toon kozijnstaat zodanig dat deze meteen zichtbaar is
        private Result ToonViewKozijnstaat(View view)
        {
            // Delegates showing the view to ViewCommon.ShowView, passing the document and UI
            // application it needs; its Result tells the caller whether the view was shown.
            ViewCommon vopv1 = new ViewCommon();
            vopv1.doc = doc;
            vopv1.UiApplication = this.m_UIApp;
            return vopv1.ShowView(view, false);
        }

        /*
        * BouwlaagDichtBijPeil
        * Geef de bouwlaag die het dichtst bij de peilmaat ligt
        */
        private Level BouwlaagDichtBijPeil(double peilmaat = 0)
        {
            // Returns the level whose elevation is nearest to peilmaat, as long as the difference
            // is under 100 - peilmaat. For example, with peilmaat 0 and levels at -3, 0.5 and 10,
            // it returns the level at 0.5. When no level lies that close, the first level found is
            // returned, and with no levels the result is null.
            Level result = null;

            double dnum = 100 - peilmaat;

            FilteredElementCollector colclass = new FilteredElementCollector(doc);
            if (colclass != null)
            {
                result = colclass.OfClass(typeof(Level)).FirstElement() as Level;
                foreach (Level lvl in colclass)
                {
                   
                    if (Math.Abs(lvl.ProjectElevation - peilmaat) < dnum)
                    {
                        dnum = Math.Abs(lvl.ProjectElevation - peilmaat);
                        result = lvl;
                    }

                }
            }
            return result;
        }

    }
}

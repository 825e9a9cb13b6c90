/*
 * Keeps the navigator's UI selection state (schedule, sheet, family, level, view, phase,
 * text-casing settings and 3D box bounds) on a partial external-event handler. The view-name
 * properties read from ViewLijst when it exists and write every change through to it, so the local
 * fields only hold a value while ViewLijst is null. Some getters compute their value on first read
 * and cache it: the active phase is searched in the open views and cached per document path, and
 * the two box bounds are loaded together. The private helpers at the end add a level above or
 * below the selected entry in ViewLijst.Levels, picking its elevation, level type, name and view
 * template, and mark levels added between existing ones as non-storeys.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using TelroRix;
using DhObject;
using ZenneZo;
using DhRevitDBBCommon;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LanlaVo.Navigator
{
    public partial class RequestHandler : IExternalEventHandler
    {
        public string ActieveViewTypeString
        {
            get
            {
                // For the listed members the text equals the member name; any other value gives an
                // empty string rather than a name.
                switch (m_ActieveViewType)
                {
                    case ViewCommon.ViewTypes.None:      return "None";
                    case ViewCommon.ViewTypes.System:    return "System";
                    case ViewCommon.ViewTypes.FloorPlan: return "FloorPlan";
                    case ViewCommon.ViewTypes.CeilingPlan:return "CeilingPlan";
                    case ViewCommon.ViewTypes.AreaPlan:  return "AreaPlan";
                    case ViewCommon.ViewTypes.Elevation: return "Elevation";
                    case ViewCommon.ViewTypes.Section:   return "Section";
                    case ViewCommon.ViewTypes.Detail:    return "Detail";
                    case ViewCommon.ViewTypes.ThreeD:    return "ThreeD";
                    case ViewCommon.ViewTypes.ViewSheet: return "ViewSheet";
                    case ViewCommon.ViewTypes.ViewDrafting: return "ViewDrafting";
                    case ViewCommon.ViewTypes.ViewSchedule: return "ViewSchedule";
                    default: return string.Empty;
                }
            }
        }

        #region Levels

        public string LevelViewNameKort
        {
            // Goes through ActieveBouwlaag, so an out-of-range ActieveBouwlaagIndx passes an empty
            // level name to ViewCommon.
            get { return ViewCommon.LevelViewNameKort(ActieveBouwlaag); }
        }

        #endregion Levels

        #region Schedules

        /// <summary>
        /// The schedule name, number and index are stored separately, and setting one never updates
        /// the others, so callers must keep the three consistent.
        /// </summary>
        public string ActieveTabel { get { return m_ActieveTabel; } set { m_ActieveTabel = value; } }

        public string ActieveTabelNr { get { return m_ActieveTabelNr; } set { m_ActieveTabelNr = value; } }
        
        public int    ActieveTabelIndx { get { return m_ActieveTabelIndx; } set { m_ActieveTabelIndx = value; } }

        #endregion Schedules

        #region Afdrukbladen

        /// <summary>
        /// De gebruiker vraagt om afdrukblader te exporteren als PDF.
        /// </summary>
        public bool AfdrukExportPDF
        {
            get { return m_AfdrukExportPDF; }
            set { m_AfdrukExportPDF = value; }
        }

        /// <summary>
        /// De gebruiker vraagt om afdrukblader te exporteren naar DWG.
        /// </summary>
        public bool AfdrukExportDWG
        {
            get { return m_AfdrukExportDWG; }
            set { m_AfdrukExportDWG = value; }
        }

        /// <summary>
        /// Blader te exporteren als PDF (Is in Beheer > Afdruklijst overgenomen van Afdrukken > Selectie).
        /// </summary>
        public List<AfdrukLijstItem> AfdrukLijst
        {
            // The getter returns the stored list instance itself, so items a caller adds or
            // removes change the list this handler holds.
            get { return m_AfdrukLijst; }
            set { m_AfdrukLijst = value; }
        }

        /// <summary>
        /// Het huidig geselecteerd dan wel het laatst geselecteerd afdrukblad.
        /// </summary>
        public ViewSheet ActieveAfdruk
        {
            get { return m_ActieveAfdruk; }
            set { m_ActieveAfdruk = value; }
        }

        /// <summary>
        /// De naam van het  geselecteerd dan wel het laatst geselecteerd afdrukblad.
        /// </summary>
        public string ActieveAfdrukNaam
        {
            get { return m_ActieveAfdrukNaam; }
            set { m_ActieveAfdrukNaam = value; }
        }

        /// <summary>
        /// De gebruiker vraagt om een nieuw afdrukblad te maken.
        /// </summary>
        public string NieuwAfdrukNr
        {
            get { return m_NieuwAfdrukNr; }
            set { m_NieuwAfdrukNr = value; }
        }

        /// <summary>
        /// De gebruiker vraagt om een nieuw afdrukblad te maken.
        /// </summary>
        public string NieuweAfdrukNaam
        {
            get { return m_NieuweAfdrukNaam; }
            set { m_NieuweAfdrukNaam = value; }
        }

        /// <summary>
        /// Het huidig geselecteerd dan wel het laatst geselecteerd afdrukblad.
        /// </summary>
        public string ActieveAfdrukNr
        {
            get { return m_ActieveAfdrukNr; }
            set { m_ActieveAfdrukNr = value; }
        }

        /// <summary>
        /// De index van het huidig geselecteerd dan wel het laatst geselecteerde afdrukblad.
        /// </summary>
        public int ActieveAfdrukIndx
        {
            get { return m_ActieveAfdrukIndx; }
            set { m_ActieveAfdrukIndx = value; }
        }

        public ViewSheet ActieveAfdrukView
        {
            // Computed from SheetLijst.Sheets at ActieveAfdrukIndx and not from m_ActieveAfdruk,
            // so the two can differ; the result is null whenever no usable drawing sheet sits at
            // that index.
            get
            {
                ViewSheet actvAfdrukView = null;
                List<SheetCommon.SheetRecord> recs = SheetLijst.Sheets;

                if (recs != null && recs.Count > 0)
                {
                    int indx = ActieveAfdrukIndx;
                    // Both bounds are checked: with 3 records, indexes 0 to 2 are read, while -1
                    // or 3 give null.
                    if (indx < recs.Count && indx >= 0)
                    {
                        ViewSheet vsheet = recs[indx].ViewSheet;
                        // IsValidObject is tested before ViewType is read, because a Revit element
                        // that has been deleted reports false there and throws on property access.
                        if (vsheet != null && vsheet.IsValidObject && vsheet.ViewType == ViewType.DrawingSheet)
                        {
                            actvAfdrukView = vsheet;
                        }
                    }
                }

                return actvAfdrukView;
            }
        }

        public string ActieveViewVoorAfdruk
        {
            get { return m_ActieveViewVoorAfdruk; }
            set { m_ActieveViewVoorAfdruk = value; }
        }

        public string ActieveViewTitleVoorAfdruk
        {
            get { return m_ActieveViewTitleVoorAfdruk; }
            set { m_ActieveViewTitleVoorAfdruk = value; }
        }

        public string ActieveViewTypeVoorAfdruk
        {
            get { return m_ActieveViewTypeVoorAfdruk; }
            set { m_ActieveViewTypeVoorAfdruk = value; }
        }


        public bool DupliceerViewVoorAfdruk
        {
            get { return m_DupliceerViewVoorAfdruk; }
            set { m_DupliceerViewVoorAfdruk = value; }
        }

        public bool FromOneSheetToAnotherSheet
        {
            get { return m_FromOneSheetToAnotherSheet; }
            set { m_FromOneSheetToAnotherSheet = value; }
        }

        public ViewSheet OrgineleAfdrukblad
        {
            get { return m_OrgineleAfdrukblad; }
            set { m_OrgineleAfdrukblad = value; }
        }

        #endregion Afdrukbladen

        #region Families

        public string FamiliesZoekFilter
        {
            get { return m_FamiliesZoekFilter; }
            set { m_FamiliesZoekFilter = value; }
        }


        /// <summary>
        /// De gemarkeerde familie in de lijst van families in de FamiliesPage
        /// </summary>
        public string ActieveFamily
        {
            get { return m_ActieveFamily; }
            set { m_ActieveFamily = value; }
        }

        /// <summary>
        /// De gemarkeerde familie in de lijst met families in Maatwerk > Instellingen
        /// </summary>
        public string ActieveGroup
        {
            get { return m_ActieveGroup; }
            set { m_ActieveGroup = value; }
        }

        public string OudeFamilyNaam
        {
            get { return m_OudeFamilyNaam; }
            set { m_OudeFamilyNaam = value; }
        }

        public string NieuweFamilyNaam
        {
            get { return m_NieuweFamilyNaam; }
            set { m_NieuweFamilyNaam = value; }
        }

        public string NieuweOmschrijving
        {
            get { return m_NieuweOmschrijving; }
            set { m_NieuweOmschrijving = value; }
        }

        public string NieuweNLSfBCode
        {
            get { return m_NieuweNLSfBCode; }
            set { m_NieuweNLSfBCode = value; }
        }

        public string ActieveFamilySymbol
        {
            get { return m_ActieveFamilySymbol; }
            set { m_ActieveFamilySymbol = value; }
        }


        /// <summary>
        /// De gemarkeerde familie in de lijst met families in Maatwerk > Instellingen
        /// </summary>
        public int ActieveFamilyIndx
        {
            get { return m_ActieveFamilyIndx; }
            set { m_ActieveFamilyIndx = value; }
        }


        public int ActieveGroupIndx
        {
            get { return m_ActieveGroupIndx; }
            set { m_ActieveGroupIndx = value; }
        }

        #endregion Families

        #region Levels/Bouwlagen

        /// <summary>
        /// De gemarkeerde bouwlaag in de lijst met bouwlagen in Maatwerk > Instellingen
        /// </summary>
        public int ActieveBouwlaagIndx
        {
            get { return m_ActieveBouwlaagIndx; }
            set { m_ActieveBouwlaagIndx = value; }
        }

        /// <summary>
        /// De gemarkeerde bouwlaag in de lijst met bouwlagen in Maatwerk > Instellingen
        /// </summary>
        public string ActieveBouwlaag
        {
            // The result depends only on ActieveBouwlaagIndx and ViewLijst.Levels; the selected
            // level's name is looked up on every read.
            get
            {
                string actieveBouwlaag = string.Empty;

                if (ViewLijst != null)
                {
                    actieveBouwlaag = ViewLijst.ActieveBouwlaag;
                }

                // A null list or an index outside 0..Count-1 (for example -1, or 4 with 4 levels)
                // gives an empty name.
                if (ViewLijst == null || ActieveBouwlaagIndx < 0 || ActieveBouwlaagIndx >= ViewLijst.Levels.Count)
                {
                    actieveBouwlaag = string.Empty;
                }
                else
                {
                    actieveBouwlaag = ViewLijst.Levels[ActieveBouwlaagIndx].LevelName;
                }

                return actieveBouwlaag;
            }
        }

        public ViewCommon.ViewTypes ActiefPlanType
        {
            get { return m_ActiefPlanType; }
            set { m_ActiefPlanType = value; }
        }


        public string NieuweBouwlaagNaam
        {
            get { return m_NieuweBouwlaagNaam; }
            set { m_NieuweBouwlaagNaam = value; }
        }

        #endregion Levels/Bouwlagen

        #region Views

        /// <summary>
        /// Het View Name van het actieve 3D aanzicht.
        /// </summary>
        public string Actieve3D
        {
            get
            {
                // ViewLijst is the source when present; m_Actieve3D only keeps the value last seen
                // or set, and is returned while ViewLijst is null.
                if (ViewLijst != null)
                {
                    m_Actieve3D = ViewLijst.Actieve3D;
                }
                return m_Actieve3D;
            }

            set
            {
                // Writes both copies so the getter returns the same name whether or not ViewLijst
                // exists.
                m_Actieve3D = value;
                if (ViewLijst != null)
                {
                    ViewLijst.Actieve3D = value;
                }
            }
        }

        /// <summary>
        /// Het View Name van de actieve plattegrond.
        /// </summary>
        public string ActievePlattegrond
        {
            get
            {
                // Same pattern as Actieve3D: ViewLijst wins when present, the field is the
                // fallback.
                if (ViewLijst != null)
                {
                    m_ActievePlattegrond = ViewLijst.ActievePlattegrond;
                }
                return m_ActievePlattegrond;
            }

            set
            {
                m_ActievePlattegrond = value;
                if (ViewLijst != null)
                {
                    ViewLijst.ActievePlattegrond = value;
                }
            }
        }

        /// <summary>
        /// Het View Name van het actieve aanzicht.
        /// </summary>
        public string ActieveAanzicht
        {
            get
            {
                if (ViewLijst != null)
                {
                    m_ActieveAanzicht = ViewLijst.ActieveAanzicht;
                }

                // When no elevation is stored yet, the first elevation from ViewLijst is used,
                // with ViewLijst.doc set to ApplicationDoc just before EersteAanzicht is read. The
                // result is cached only in the field and not written back to ViewLijst, so every
                // read repeats the lookup while ViewLijst's own value stays empty.
                if (string.IsNullOrEmpty(m_ActieveAanzicht) && ViewLijst != null && ApplicationDoc != null)
                {
                    ViewLijst.doc = ApplicationDoc;
                    m_ActieveAanzicht = ViewLijst.EersteAanzicht;
                }

                return m_ActieveAanzicht;
            }

            set
            {
                m_ActieveAanzicht = value;
                if (ViewLijst != null)
                {
                    ViewLijst.ActieveAanzicht = value;
                }
            }
        }

        /// <summary>
        /// Het View Name van het actieve doorsnede.
        /// </summary>
        public string ActieveDoorsnede
        {
            get
            {
                // Same pattern as Actieve3D.
                if (ViewLijst != null)
                {
                    m_ActieveDoorsnede = ViewLijst.ActieveDoorsnede;
                }
                return m_ActieveDoorsnede;
            }

            set
            {
                m_ActieveDoorsnede = value;
                if (ViewLijst != null)
                {
                    ViewLijst.ActieveDoorsnede = value;
                }
            }
        }

        /// <summary>
        /// Het View Name van het actieve detail.
        /// </summary>
        public string ActieveDetail
        {
            get
            {
                // Same pattern as Actieve3D.
                if (ViewLijst != null)
                {
                    m_ActieveDetail = ViewLijst.ActieveDetail;
                }
                return m_ActieveDetail;
            }

            set
            {
                m_ActieveDetail = value;
                if (ViewLijst != null)
                {
                    ViewLijst.ActieveDetail = value;
                }
            }
        }

        /// <summary>
        /// De gemarkeerde view in de lijst met views in Maatwerk > Instellingen
        /// </summary>
        public View ActieveView
        {
            get { return m_ActieveView; }
            set { m_ActieveView = value; }
        }

        /// <summary>
        /// Bij het plaatsen van een view op een afdrukblad, eventueel een andere view tonen t.o.v. de huidig actieve view.
        /// </summary>
        public View ReplaceNewViewOnSheet
        {
            // Unlike the view-name properties, the getter returns the local field only; the setter
            // also pushes the value to ViewLijst.ReplaceNewView when that list exists.
            get { return m_ReplaceNewView; }
            set { m_ReplaceNewView = value; if (ViewLijst != null) ViewLijst.ReplaceNewView = value; }
        }

        public ViewSheet AfdrukbladVanActieveView
        {
            get { return m_AfdrukbladVanActieveView; }
            set { m_AfdrukbladVanActieveView = value; }
        }


        #endregion Views

        #region Documentatie

        public bool ProjectInstellingHoofdlettergebruikVerwerken
        {
            get { return m_ProjectInstellingHoofdlettergebruikVerwerken; }
            set { m_ProjectInstellingHoofdlettergebruikVerwerken = value; }
        }

        /// <summary>
        /// Each of the five casing flags below works the same way: setting it to true also switches
        /// ProjectInstellingHoofdlettergebruikVerwerken on, while setting it to false leaves that
        /// flag as it was.
        /// </summary>
        public bool HoofdlettergebruikViewsBijwerken
        {
            get { return m_HoofdlettergebruikViewsBijwerken; }
            set { m_HoofdlettergebruikViewsBijwerken = value;
                if (value)
                {
                    ProjectInstellingHoofdlettergebruikVerwerken = true;
                }
            }
        }

        public bool HoofdlettergebruikLevelsBijwerken
        {
            get { return m_HoofdlettergebruikLevelsBijwerken; }
            set { m_HoofdlettergebruikLevelsBijwerken = value;
                if (value)
                {
                    ProjectInstellingHoofdlettergebruikVerwerken = true;
                }
            }
        }

        public bool HoofdlettergebruikSheetsBijwerken
        {
            get { return m_HoofdlettergebruikSheetsBijwerken; }
            set { m_HoofdlettergebruikSheetsBijwerken = value;
                if (value)
                {
                    ProjectInstellingHoofdlettergebruikVerwerken = true;
                }
            }
        }

        public bool HoofdlettergebruikRuimtesBijwerken
        {
            get { return m_HoofdlettergebruikRuimtesBijwerken; }
            set { m_HoofdlettergebruikRuimtesBijwerken = value;
                if (value)
                {
                    ProjectInstellingHoofdlettergebruikVerwerken = true;
                }
            }
        }

        public bool HoofdlettergebruikTextNotesBijwerken
        {
            get { return m_HoofdlettergebruikTextNotesBijwerken; }
            set { m_HoofdlettergebruikTextNotesBijwerken = value;
                if (value)
                {
                    ProjectInstellingHoofdlettergebruikVerwerken = true;
                }
            }
        }

        public string ResultWijzigLabelKopjes
        {
            get { return m_ResultWijzigLabelKopjes; }
            set { m_ResultWijzigLabelKopjes = value; }
        }

        public string ResultWijzigTekstKopjes
        {
            get { return m_ResultWijzigTekstKopjes; }
            set { m_ResultWijzigTekstKopjes = value; }
        }

        public string ResultWijzigMaatlijnKopjes
        {
            get { return m_ResultWijzigMaatlijnKopjes; }
            set { m_ResultWijzigMaatlijnKopjes = value; }
        }

        public string ActiefHoofdlettergebruik
        {
            get { return m_ActiefHoofdlettergebruik; }
            set
            {
                // Only a real change of casing does anything, and the check reads the old value
                // before it is replaced. Example: null to "X" clears the processing flag (first
                // assignment), "X" to "Y" sets it, and "X" to "X" leaves it untouched.
                if (value != m_ActiefHoofdlettergebruik)
                {
                    if (string.IsNullOrEmpty(m_ActiefHoofdlettergebruik))
                    {
                        ProjectInstellingHoofdlettergebruikVerwerken = false;
                    }
                    else
                    {
                        ProjectInstellingHoofdlettergebruikVerwerken = true;
                    }
                }

                m_ActiefHoofdlettergebruik = value;
            }
        }


        public string ActiefProjectfasesUitgebreid
        {
            get { return m_ProjectfasesUitgebreid; }
            set { m_ProjectfasesUitgebreid = value; }
        }

        public string ActiefProjectfasesSelectie
        {
            get { return m_ProjectfasesSelectie; }
            set { m_ProjectfasesSelectie = value; }
        }

        public string ActiefVoorvoegselDetailsAfdrukblad
        {
            get { return m_ActiefVoorvoegselDetailsAfdrukblad; }
            set { m_ActiefVoorvoegselDetailsAfdrukblad = value; }
        }

        public string ActiefVoorvoegselSnedenAfdrukblad
        {
            get { return m_ActiefVoorvoegselSnedenAfdrukblad; }
            set { m_ActiefVoorvoegselSnedenAfdrukblad = value; }
        }

        public string ActiefVoorvoegselAanzichtenAfdrukblad
        {
            get { return m_ActiefVoorvoegselAanzichtenAfdrukblad; }
            set { m_ActiefVoorvoegselAanzichtenAfdrukblad = value; }
        }

        public string ActiefVoorvoegselPlattegrondenAfdrukblad
        {
            get { return m_ActiefVoorvoegselPlattegrondenAfdrukblad; }
            set { m_ActiefVoorvoegselPlattegrondenAfdrukblad = value; }
        }


        public string StandaardLetterTypeTekst
        {
            get { return m_StandaardLetterTypeTekst; }
            set { m_StandaardLetterTypeTekst = value; }
        }

        public string StandaardLetterTypeMaat
        {
            get { return m_StandaardLetterTypeMaat; }
            set { m_StandaardLetterTypeMaat = value; }
        }

        public string StandaardLetterTypeLabel
        {
            get { return m_StandaardLetterTypeLabel; }
            set { m_StandaardLetterTypeLabel = value; }
        }

        public string StandaardLetterTypeGrid
        {
            get { return m_StandaardLetterTypeGrid; }
            set { m_StandaardLetterTypeGrid = value; }
        }

        public string StandaardLetterTypeViewTitel
        {
            get { return m_StandaardLetterTypeViewTitel; }
            set { m_StandaardLetterTypeViewTitel = value; }
        }

        public string StandaardLetterTypeOnderhoek
        {
            get { return m_StandaardLetterTypeOnderhoek; }
            set { m_StandaardLetterTypeOnderhoek = value; }
        }

        #endregion Documentatie

        #region Shared

        public string ImportVanSjabloon
        {
            get { return m_ImportVanSjabloon; }
            set { m_ImportVanSjabloon = value; }
        }

        /// <summary>
        /// De bureaulocatie voor het Projectadres.
        /// </summary>
        public string BureauLocatie
        {
            get
            {
                // Fetched lazily from the project utilities whenever the field is null or empty;
                // an empty result is fetched again on each read, and setting an empty value forces
                // a new fetch.
                if (string.IsNullOrEmpty(m_BureauLocatie))
                {
                    m_BureauLocatie = SOLRADEXProjectUtils.InqBureauLocatie();
                }

                return m_BureauLocatie;
            }
            set { m_BureauLocatie = value; }
        }

        public string AfdrukbladSchaalAsIndicated
        {
            get
            {
                // The argument passed here is always null or empty, because the call is made only
                // in that case.
                if (string.IsNullOrEmpty(m_AfdrukbladSchaalAsIndicated))
                {
                    m_AfdrukbladSchaalAsIndicated = SOLRADEXProjectUtils.GetAfdrukbladSchaalAsIndicated(m_AfdrukbladSchaalAsIndicated);
                }

                return m_AfdrukbladSchaalAsIndicated;
            }
            set
            {
                // Every assignment is stored and also persisted through the project utilities,
                // even when the value is unchanged.
                m_AfdrukbladSchaalAsIndicated = value;

                SOLRADEXProjectUtils.SetAfdrukbladSchaalAsIndicated(m_AfdrukbladSchaalAsIndicated);
            }
        }

        public bool ImportSOLRADEXSjabloon
        {
            get { return m_ImportSOLRADEXSjabloon; }
            set { m_ImportSOLRADEXSjabloon = value; }
        }


        public ElementId ActieveFase
        {
            get
            {
                // No document, an invalid document or a family document gives null without
                // touching the cache.
                if (ApplicationDoc == null || ApplicationDoc.IsValidObject == false || ApplicationDoc.IsFamilyDocument)
                {
                    return null;
                }

                // The phase is searched again when nothing is cached yet.
                bool getactievefase = m_ActieveFase == null;

                // A different active document path also forces a new search, and the new path is
                // remembered. For example, switching to another open project drops the cached
                // phase of the previous one.
                if (m_uiApp != null && m_uiApp.ActiveUIDocument != null && m_uiApp.ActiveUIDocument.Document != null &&
                    m_actieveprojectpad != m_uiApp.ActiveUIDocument.Document.PathName)
                {
                    getactievefase = true;

                    m_actieveprojectpad = m_uiApp.ActiveUIDocument.Document.PathName;
                }

                // Search order: the active view first, then each open UI view in turn, and for
                // sheets the views placed on them. The first phase found wins.
                if (getactievefase && m_uiApp != null && m_uiApp.ActiveUIDocument != null && m_uiApp.ActiveUIDocument.Document != null)
                {
                    ElementId phaseid = null;

                    UIDocument uiDoc = ApplicationCommand.m_uiApp.ActiveUIDocument;

                    Document doc = uiDoc.Document;

                    ElementId viewId = doc.ActiveView.Id;

                    View actview = doc.GetElement(viewId) as View;
                    // Sheets are skipped here because their phase comes from the views placed on
                    // them.
                    if (actview != null && actview.ViewType != ViewType.DrawingSheet)
                    {
                        phaseid = ViewCommon.GetViewPhaseId(ApplicationDoc, actview);

                        // A phase on the active view is cached and returned at once, without
                        // scanning the other open views.
                        if (phaseid != null)
                        {
                            m_ActieveFase = phaseid;

                            return m_ActieveFase;
                        }
                    }

                    IList<UIView> uiViews = uiDoc.GetOpenUIViews();
                    foreach (UIView uiView in uiViews)
                    {
                        viewId = uiView.ViewId;

                        actview = doc.GetElement(viewId) as View;
                        // A non-sheet open view reassigns phaseid with its own result and, when
                        // that is non-null, ends the scan of open views.
                        if (actview != null && actview.ViewType != ViewType.DrawingSheet)
                        {
                            phaseid = ViewCommon.GetViewPhaseId(ApplicationDoc, actview);

                            if (phaseid != null)
                            {
                                break;
                            }
                        }

                        // Runs for a sheet, or for a view whose phase came back null. The
                        // collector gathers the elements visible in the sheet view, and only
                        // elements whose runtime type name is exactly Viewport are used.
                        if (phaseid == null)
                        {
                            ViewSheet vsheet = doc.GetElement(viewId) as ViewSheet;
                            if (vsheet != null)
                            {
                                FilteredElementCollector fecollector = new FilteredElementCollector(vsheet.Document, vsheet.Id);

                                foreach (Element elem in fecollector)
                                {
                                    if ((elem as object).GetType().Name == "Viewport")
                                    {
                                        Viewport vp = elem as Viewport;
                                        if (vp != null)
                                        {
                                            ElementId viewportid = vp.ViewId;

                                            View vpview = doc.GetElement(viewportid) as View;
                                            if (vpview != null)
                                            {
                                                phaseid = ViewCommon.GetViewPhaseId(doc, vpview);

                                                if (phaseid != null)
                                                {
                                                    // This break ends only the viewport scan; the scan
                                                    // of open UI views goes on with the next view.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When nothing is found, the previously cached phase stays and is returned,
                    // even if it was cached for another document.
                    if (phaseid != null)
                    {
                        m_ActieveFase = phaseid;
                    }
                }

                return m_ActieveFase;
            }
            set
            {
                // Assignments are ignored entirely when there is no valid project document.
                if (ApplicationDoc != null && ApplicationDoc.IsValidObject && ApplicationDoc.IsFamilyDocument == false)
                {
                    if (value != null)
                    {
                        // The current phase name is read before m_ActieveFase changes, so
                        // HuidigeFaseNaam receives the phase being left. Reading ActieveFaseNaam
                        // can itself run the phase search above.
                        string currFase = ActieveFaseNaam;

                        if (string.IsNullOrEmpty(currFase) == false)
                        {
                            HuidigeFaseNaam = currFase;
                        }
                    }

                    m_ActieveFase = value;

                    // The path is reset and then set to the active document's path only when a
                    // phase is stored. After assigning a non-null phase, the next read for the
                    // same document returns it unchanged. After assigning null, the cache and path
                    // are empty, so the next read searches again.
                    m_actieveprojectpad = string.Empty;

                    if (m_ActieveFase != null && m_uiApp != null && m_uiApp.ActiveUIDocument != null &&
                        m_uiApp.ActiveUIDocument.Document != null)
                    {
                        m_actieveprojectpad = m_uiApp.ActiveUIDocument.Document.PathName;
                    }
                }
            }
        }

        public ElementId DialogFase
        {
            get { return m_DialogFase; }
            set { m_DialogFase = value; }
        }

        public string ActieveFaseNaam
        {
            get
            {
                string actieveFase = string.Empty;

                if (ApplicationDoc != null && ApplicationDoc.IsValidObject && ApplicationDoc.IsFamilyDocument == false)
                {
                    // Reading the name goes through the ActieveFase getter, so it may trigger the
                    // full phase search; a null name becomes an empty string.
                    actieveFase = ZenneZo.Phases.GetPhaseName(ApplicationDoc, ActieveFase, false);
                }

                if (string.IsNullOrEmpty(actieveFase))
                {
                    actieveFase = string.Empty;
                }

                return actieveFase;
            }
        }

        public string HuidigeFaseNaam
        {
            get { return m_CurrentFaseNaam; }
            set { m_CurrentFaseNaam = value; }
        }

        public bool PerspectiefMode
        {
            get { return m_PerspectiefMode; }
            set { m_PerspectiefMode = value; }
        }

        public bool ThreeDLockedMode
        {
            get { return m_ThreeDLockedMode; }
            set
            {
                m_ThreeDLockedMode = value;
                if (ViewLijst != null)
                {
                    // Pushed on to ViewLijst so its copy follows every change made here.
                    ViewLijst.ThreeDLockedMode = m_ThreeDLockedMode;
                }
            }
        }

        public bool WerkbladMode
        {
            get { return m_WerkbladMode; }
            set
            {
                m_WerkbladMode = value;
                if (ViewLijst != null)
                {
                    // The handler's WerkbladMode maps to ViewLijst.Werkblad.
                    ViewLijst.Werkblad = value;
                }
            }
        }

        public double KijkdoosBovenkant
        {
            get
            {
                // NaN marks the bound as not loaded. Both bounds are loaded together from one box
                // of the active 3D view, so they always come from the same view. Setting NaN
                // forces a reload on the next read, and without a valid document or ViewLijst the
                // NaN is returned.
                if (double.IsNaN(m_KijkdoosBovenkant))
                {
                    if (ApplicationDoc != null && ApplicationDoc.IsValidObject &&
                        ViewLijst != null)
                    {
                        View3D actView3D   = ViewLijst.GetViewActive3D(ApplicationDoc);
                        BoundingBoxXYZ kbox = m_Kijkdoos.GeefKijkdoos(ApplicationDoc, actView3D);

                        m_KijkdoosBovenkant = kbox.Max.Z;
                        m_KijkdoosOnderkant = kbox.Min.Z;
                    }
                }

                return m_KijkdoosBovenkant;
            }

            set
            {
                m_KijkdoosBovenkant = value;
            }
        }

        public double KijkdoosOnderkant
        {
            get
            {
                // Loads both bounds as well. If only the top was assigned a number and this bound
                // is still NaN, reading it overwrites the assigned top with the box's Max.Z.
                if (double.IsNaN(m_KijkdoosOnderkant))
                {
                    if (ApplicationDoc != null && ApplicationDoc.IsValidObject &&
                        ViewLijst != null)
                    {
                        View3D actView3D = ViewLijst.GetViewActive3D(ApplicationDoc);
                        BoundingBoxXYZ kbox = m_Kijkdoos.GeefKijkdoos(ApplicationDoc, actView3D);

                        m_KijkdoosBovenkant = kbox.Max.Z;
                        m_KijkdoosOnderkant = kbox.Min.Z;
                    }
                }

                return m_KijkdoosOnderkant;
            }

            set
            {
                m_KijkdoosOnderkant = value;
            }
        }


        public string BCBZoekTerm
        {
            get { return m_BCBZoekTerm; }
            set { m_BCBZoekTerm = value; }
        }

        public List<string> BCBZoekTermen
        {
            get { return m_BCBZoekTermen; }
            set { m_BCBZoekTermen = value; }
        }

        /// <summary>
        /// Hulp functie om de hoogte van een nieuwe bouwlaag in te stellen.
        /// </summary>
        private double HoogteNieuweBouwlaag(int bouwlaagindx = 0)
        {
            // 3000.0 is returned unchanged when the index is negative or ViewLijst is null; it is
            // in the same units as the converted result, since both callers pass either one to
            // Utils.MToF.
            double hoogte = 3000.0;

            if (bouwlaagindx >= 0 && ViewLijst != null)
            {
                // -100.0 marks "not found yet". The scan from bouwlaagindx takes the
                // LevelProjectElevation of the first storey level it meets and of the second one,
                // ignoring non-storey levels.
                double hoogteBenedenLvl = -100.0;
                double hoogteBovenLvl = -100.0;

                for (int indx = bouwlaagindx; indx < ViewLijst.Levels.Count; indx++)
                {
                    if (ViewLijst.Levels[indx].LevelIsBuildingStorey)
                    {
                        if (hoogteBenedenLvl == -100.0)
                        {
                            hoogteBenedenLvl = ViewLijst.Levels[indx].LevelProjectElevation;
                        }
                        else if (hoogteBovenLvl == -100.0)
                        {
                            hoogteBovenLvl = ViewLijst.Levels[indx].LevelProjectElevation;
                        }
                    }
                }

                // Difference between the first and the second storey found, then converted with
                // Utils.FToM. For example, storeys met at 20 and then 10 give 10 before
                // conversion.
                hoogte = hoogteBenedenLvl - hoogteBovenLvl;

                hoogte = Utils.FToM(hoogte);
            }

            return hoogte;
        }

        /// <summary>
        /// Hulp functie om een evt verdiepingslevel te vinden.
        /// </summary>
        private ElementId GeefLevelFamTypeId(int soort = 0)
        {
            // soort 0 returns the type of the first storey level. soort 1 returns the type of the
            // first non-storey level, or, when there is none, the type of the first storey level
            // it passed; with neither, the result is null.
            ElementId updnFamTypeId = null;

            bool stop = false;
            if (ViewLijst != null)
            {
                int indx = 0;
                // A do-while reads Levels[0] before any Count check, so Levels must hold at least
                // one entry.
                do
                {
                    if ((soort == 0 || updnFamTypeId == null) &&
                         ViewLijst.Levels[indx].LevelIsBuildingStorey)
                    {
                        updnFamTypeId = ViewLijst.Levels[indx].LevelFamTypeId;

                        if (soort == 0)
                        {
                            stop = true;
                            // In a do-while, continue jumps to the while condition; stop is now
                            // true, so the loop ends without incrementing indx.
                            continue;
                        }
                    }

                    if (soort == 1 && ViewLijst.Levels[indx].LevelIsBuildingStorey == false)
                    {
                        updnFamTypeId = ViewLijst.Levels[indx].LevelFamTypeId;
                        stop = true;
                    }

                    indx = indx + 1;
                } while (indx < ViewLijst.Levels.Count && !stop);
            }

            return updnFamTypeId;
        }

        /// <summary>
        /// Hulp functie om te zien of een bouwlaag als verdieping is ingesteld.
        /// </summary>
        static bool IsBuildingStory(Level level)
        {
            // A null level counts as not a storey.
            if (level == null)
                return false;

            Parameter parabs = level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY);
            // A level without the building-story parameter is treated as a storey.
            if (parabs == null)
            {
                return true;
            }
            else
            {
                int isbldstry = parabs.AsInteger();
                
                return (isbldstry != 0);
            }
        }

        static void ZetBouwlaagAlsVerdieping(Document doc, Level level, bool isbuildingStory = true)
        {
            // A transaction is opened only when the current state differs from the wanted one, so
            // repeat calls change nothing. It must run while no other transaction is open on doc,
            // as Revit requires.
            bool huidigescenario = IsBuildingStory(level);

            if (huidigescenario != isbuildingStory)
            {
                using (Transaction tr = new Transaction(doc))
                {
                    tr.Start("SOLRADEX: Bouwlaag geen verdieping");

                    // For a null level the current state reads false, so a request for true opens
                    // and commits a transaction that changes nothing.
                    if (level != null)
                    {
                        int isbldstry = 0;

                        if (isbuildingStory)
                        {
                            isbldstry = 1;
                        }

                        level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY).Set(isbldstry);
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Een nieuwe bouwlaag toevoegen, boven de bouwlaag welke in de Bouwlagenlijst geselecteerd is.
        /// </summary>
        private void MaakNieuweBouwlaag(string text)
        {
            // Requires a project document and at least one entry in ViewLijst.Levels, because
            // Levels[0] is read straight away. Index 0 means the top of the list here: a new level
            // above index i sits between i and i-1.
            if (ApplicationDoc != null && ViewLijst != null && ApplicationDoc.IsFamilyDocument == false)
            {
                bool isVerdieping = true;
                double hoogte = 0.0;
                string lvlnaam = string.Empty;
                Level lvl      = null;

                ElementId famTypeId = ViewLijst.Levels[0].LevelFamTypeId;

                // Insert between the selected level and the one at index i-1, at their mid
                // elevation. Example: the selected level at 10 and the one at i-1 at 20 give 10 +
                // (20 - 10) / 2 = 15. The new level gets a non-storey type, a null name (left to
                // CreateLevel), and is marked as a non-storey afterwards.
                if (ActieveBouwlaagIndx > 0)
                {
                    hoogte = ViewLijst.Levels[ActieveBouwlaagIndx].LevelElevation;

                    hoogte = hoogte + ((ViewLijst.Levels[ActieveBouwlaagIndx - 1].LevelElevation - hoogte) / 2.0);

                    famTypeId = GeefLevelFamTypeId(1);

                    ElementId lvlId = ViewLijst.Levels[ActieveBouwlaagIndx].LevelId;
                    lvl = ViewLijst.Levels[ActieveBouwlaagIndx].Level;

                    isVerdieping = false;

                    lvlnaam = null;
                }
                else
                {
                    // Index 0 or negative: the new level goes above Levels[0], at its elevation
                    // plus one storey height taken from the first two storeys in the list (or the
                    // 3000.0 default), converted with MToF.
                    hoogte = ViewLijst.Levels[0].LevelElevation;

                    // The naming pattern is set from the top level before GeefNieuweBouwlaagnaam
                    // runs, so the new name follows that level's name.
                    ViewLijst.PatroomBouwlaagnaam = ViewLijst.Levels[0].LevelName;

                    hoogte += Utils.MToF(HoogteNieuweBouwlaag());

                    // maak gebruik van de eerste verdieping
                    famTypeId = GeefLevelFamTypeId();

                    lvlnaam = ViewLijst.GeefNieuweBouwlaagnaam(ApplicationDoc, hoogte);

                    ElementId lvlId = ViewLijst.Levels[0].LevelId;
                    lvl = ViewLijst.Levels[0].Level;
                }

                ElementId templateId = null;
                BuiltInParameter builtInParameter = BuiltInParameter.VIEW_TEMPLATE_FOR_INSTANCE;
                // The reference level's view template is copied to the new level; an id of -1, the
                // integer value of ElementId.InvalidElementId, means no template and leaves
                // templateId null.
                Parameter para = lvl.get_Parameter(builtInParameter);
                if (para != null)
                {
                    if (para.AsInteger() != -1)
                    {
                        templateId = para.AsElementId();
                    }
                }

                Level newlvl = ViewLijst.CreateLevel(ApplicationDoc, lvlnaam, hoogte, famTypeId, templateId);

                // New levels above index 0 are created as storeys and need no change; only the
                // ones inserted in between are switched to non-storey.
                if (newlvl != null && isVerdieping == false)
                {
                    ZetBouwlaagAlsVerdieping(ApplicationDoc, newlvl, isVerdieping);
                }
            }
        }

        /// <summary>
        /// Een nieuwe bouwlaag toevoegen, onder de bouwlaag welke in de Bouwlagenlijst geselecteerd is.
        /// </summary>
        private void MaakNieuweBouwlaagOnder(string text)
        {
            // Reads the last entry of ViewLijst.Levels, so at least one level must exist. The
            // list's last entry is the lowest level.
            if (ApplicationDoc != null && ViewLijst != null)
            {
                bool isVerdieping = true;
                double hoogte = 0.0;
                string lvlnaam = string.Empty;
                Level lvl = null;

                ElementId famTypeId = ViewLijst.Levels[ViewLijst.NumLevels - 1].LevelFamTypeId;

                // Insert between the selected level and the next one below, at their mid
                // elevation. Example: the selected level at 10 and the next at 0 give 10 - (10 -
                // 0) / 2 = 5.
                if (ActieveBouwlaagIndx < (ViewLijst.Levels.Count - 1))
                {
                    hoogte = ViewLijst.Levels[ActieveBouwlaagIndx].LevelElevation;

                    hoogte = hoogte - ((hoogte - ViewLijst.Levels[ActieveBouwlaagIndx + 1].LevelElevation) / 2.0);

                    famTypeId = GeefLevelFamTypeId(1);

                    ElementId lvlId = ViewLijst.Levels[ActieveBouwlaagIndx].LevelId;
                    lvl = ViewLijst.Levels[ActieveBouwlaagIndx].Level;

                    isVerdieping = false;

                    lvlnaam = null;
                }
                else
                {
                    // diff is the storey height from the first two storeys in the list, in the
                    // units MToF takes, before the bottom level's elevation is adjusted.
                    double diff = HoogteNieuweBouwlaag();

                    hoogte = ViewLijst.Levels[ViewLijst.NumLevels - 1].LevelElevation;

                    ViewLijst.PatroomBouwlaagnaam = ViewLijst.Levels[ViewLijst.NumLevels - 1].LevelName;

                    if ((Math.Abs(hoogte) < Utils.MToF(200.0)))     // nog geen kelder, begin met 1 meter negatief
                    {
                        hoogte = Utils.MToF(-1000.0);
                    }
                    else if (hoogte > Utils.MToF(-2000.0) && hoogte < Utils.MToF(-600.0))
                    {
                        hoogte = Utils.MToF(-diff);
                    }
                    else
                    {
                        // Any other bottom elevation is lowered by one storey. Example: the bottom
                        // at MToF(6000) with diff 3000.0 gives MToF(3000).
                        hoogte = hoogte - Utils.MToF(diff);
                    }

                    // maak gebruik van de eerste verdieping
                    famTypeId = GeefLevelFamTypeId();

                    lvlnaam = ViewLijst.GeefNieuweBouwlaagnaam(ApplicationDoc, hoogte);

                    ElementId lvlId = ViewLijst.Levels[ViewLijst.NumLevels - 1].LevelId;
                    lvl = ViewLijst.Levels[ViewLijst.NumLevels - 1].Level;
                }

                ElementId templateId = null;
                BuiltInParameter builtInParameter = BuiltInParameter.VIEW_TEMPLATE_FOR_INSTANCE;
                // Template copy as in MaakNieuweBouwlaag, taken from the selected level or from
                // the bottom level.
                Parameter para = lvl.get_Parameter(builtInParameter);
                if (para != null)
                {
                    if (para.AsInteger() != -1)
                    {
                        templateId = para.AsElementId();
                    }
                }
                Level newlvl = ViewLijst.CreateLevel(ApplicationDoc, lvlnaam, hoogte, famTypeId, templateId);

                // Only levels inserted between existing ones are switched to non-storey; a new
                // bottom level stays a storey.
                if (newlvl != null && isVerdieping == false)
                {
                    ZetBouwlaagAlsVerdieping(ApplicationDoc, newlvl, isVerdieping);
                }
            }
        }

        #endregion Shared
    }
}

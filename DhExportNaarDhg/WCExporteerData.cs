using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBImport;
using SolbeDex;
using Utils = DhRevitCommon.Utils;

namespace DhExportNaarDhg
{
    /// <summary>
    /// Hier komen alle gegevens van het project te staan die nodig zijn om het uitvoeren van de
    /// export opdracht te doen. Het bevat onder andere de gegevens zoals de Design Options, Phases enzovoorts.
    /// </summary>
    public class WCExporteerData
    {
        /// <summary>
        /// De huidige geopende revit document
        /// </summary>
        public Document RevitDocument;
        /// <summary>
        /// De te tonen geometrie
        /// </summary>
        public DhGeGeometrie TeTonenGeometrie;
        /// <summary>
        /// Alle DesignOption welke in deze dataset beheerd wordt
        /// </summary>
        public List<WCDesignOptionData> WCDesignOptions = new List<WCDesignOptionData>();
        /// <summary>
        /// Alle Phases welke in deze dataset beheerd wordt
        /// </summary>
        public List<WCPhaseData> WCPhases = new List<WCPhaseData>();
        /// <summary>
        /// Alle Design Options exporteren of niet
        /// </summary>
        public bool WCAlleDesignOptions = true;
        /// <summary>
        /// Alle Groepen exporteren of niet
        /// </summary>
        public bool WCAlleGroepen = true;
        /// <summary>
        /// Alle Groepen
        /// </summary>
        public List<WCGroupTypeData> WCGroupTypes = new List<WCGroupTypeData>();
        /// <list>
        /// De Views welke geëxporteerd gaan worden en nu beheerd worden in deze collectie
        /// </list>
        public List<WCViewData> WCViews3DSelected = new List<WCViewData>();
        /// <list>
        /// De Views welke geëxporteerd gaan worden en nu beheerd worden in deze collectie
        /// </list>
        public List<WCViewData> WCViews2DSelected = new List<WCViewData>();
        /// <list>
        /// Alle categorieën welke geconverteerd moeten worden
        /// </list>
        public List<BuiltInCategory> WCTeConverterenCategories = new List<BuiltInCategory>();
        /// <summary>
        /// Alle snedes welke beheerd moeten worden tijdens deze dataset
        /// </summary>
        public List<SnedeType> WCTeGenererenSnedes = new List<SnedeType>();
        /// <summary>
        /// Alle te exporteren Dhg data wordt hier opgeslagen
        /// </summary>
        public List<WCExporteerDhgData> WCTeExporterenDhgs = new List<WCExporteerDhgData>();
        /// <summary>
        /// Converteer wanden
        /// </summary>
        public bool convWanden = true;
        /// <summary>
        /// Converteer vloeren
        /// </summary>
        public bool convVloeren = true;
        /// <summary>
        /// Converteer daken
        /// </summary>
        public bool convDaken = true;
        /// <summary>
        /// Converteer kozijnen
        /// </summary>
        public bool convKozijnen = true; 
        /// <summary>
        /// Converteer unieke objecten
        /// </summary>
        public bool convGeneriekeGUID = true;
        /// <summary>
        /// Converteer overige
        /// </summary>
        public bool convOverige = true;
        /// <summary>
        /// Converteer rooms
        /// </summary>
        public bool convRooms = true;
        /// <summary>
        /// Converteer type wandvloerdak
        /// </summary>
        public bool convWandVloerDak = true;

        public WCExporteerData()
        {
            // ProjectPrefix starts empty so later name building can test it against "" without a
            // null check.
            ProjectPrefix = string.Empty;
            GeefDhgFeedback = false; // aangepast23-9-2015
        }

        // maakt object aan met alle benodigde default opties

        /// <summary>
        /// Initialiseert een wcexporteerdata met de gevraagde document en projectpath directory
        /// </summary>
        /// <param name="doc">RevitDocument</param>
        /// <param name="ProjDir">Projectdirectory</param>
        public WCExporteerData(Document doc, string ProjDir)
        {
            // ProjectInformation can be null, for example in a family document; the project
            // number is then treated as unset.
            var pr = doc.ProjectInformation;
            // alle screendat0a welke nodig is
            string temp = pr != null ? pr.Number : string.Empty;
            // A project number holding "<" is treated as unset, the same as an empty one, so it
            // never ends up in the prefix or the file name.
            if (temp.Contains("<") || String.IsNullOrEmpty(temp))
                temp = string.Empty;

            ProjectPrefix = temp;

            string ExportNaam = string.Empty;
            // A fallback name is only looked up when there is no usable project number; with a
            // number, ExportNaam stays empty and the number becomes the file name.
            if (temp == "" && pr != null)
            {
                ExportNaam = pr.Name;
                // A name holding "<" is treated as unset, like an empty one, and the name of the
                // open .rvt file is used instead.
                if (ExportNaam.Contains("<") || String.IsNullOrEmpty(ExportNaam))
                    ExportNaam = ZenneZo.ProjectUtils.GeefRvtBestandNaam();     
            }

            // Het creeeren van een exporteerDHG object en invullen van de gegevens 
            var loc = new WCExporteerDhgData();
            loc.RevitDocument = doc;
            RevitDocument = doc;
            // The output folder stored in the document is only read when no folder is set yet.
            if (string.IsNullOrEmpty(mDhgPad))
                mDhgPad = ProjectUtils.InqCYLEBEXOutputPad(doc);
            // With no stored folder, a working folder under ProjDir is chosen and written back to
            // the document, so the next export finds it there.
            if (string.IsNullOrEmpty(mDhgPad))
            {
                DhgPad = Path.Combine(ProjDir, "RalviTiaWerkData");
                ProjectUtils.updateCYLEBEXOutputPadInDocument(doc, DhgPad);
            }
            // The file name is the export name, or the project number if there is none; for
            // example, number "1234" gives "<DhgPad>\1234.dhg". Reading DhgPad creates the folder
            // if it does not exist.
            loc.dhgNaam = Path.Combine(DhgPad, string.IsNullOrEmpty(ExportNaam) ? temp : ExportNaam) + ".dhg";
            WCTeExporterenDhgs.Add(loc);

            // Alle Design Optiones
            var DesignOptions = DhRevitDesignOptions.GetDesignOptionSet(doc).GroupBy(g => g.Item4).Select(grp => grp.ToList()).ToList();
            foreach (var options in DesignOptions)
            {
                foreach (var option in options)
                {
                    WCDesignOptionData doc1 = new WCDesignOptionData();
                    // Naam is given the option name (Item3) here, so the Naam getter never builds
                    // its "set-option" form for these entries.
                    doc1.DeDesignOption = option.Item1;
                    doc1.Naam = option.Item3;
                    doc1.SetNaam = option.Item4;
                    WCDesignOptions.Add(doc1);
                }
            }

            // Alle Groepen
            var ModelGroups = DhRevitGroups.GetModelGroupSet(doc).GroupBy(g => g.Item4).Select(grp => grp.ToList()).ToList();
            foreach (var Groups in ModelGroups)
            {
                foreach (var grp in Groups)
                {
                    WCGroupTypeData grpdata = new WCGroupTypeData();
                    grpdata.DeGroupType = grp.Item1;
                    grpdata.GroupFamilyName = grpdata.DeGroupType.FamilyName;
                    WCGroupTypes.Add(grpdata);
                }
            }
            // Standaard snede gezet
            // de principe snedes
            WCTeGenererenSnedes.Add( SnedeType.Plattegrond );
            WCTeGenererenSnedes.Add(SnedeType.Plattegrond); // boveng1
            WCTeGenererenSnedes.Add(SnedeType.VoorAanzicht);
            WCTeGenererenSnedes.Add(SnedeType.AchterAanzicht); // 180 gedraaide aanzicht
            WCTeGenererenSnedes.Add(SnedeType.Dwarsdoorsnede); // dwarsdoorsnede

        }

        /// <summary>
        /// Clears the per-export results so the data object can be reused without holding on to
        /// geometry or group types from an earlier run.
        /// </summary>
        public void SchoonDhgDataOp()
        {
            WCTeExporterenDhgs.Clear();
            WCGroupTypes.Clear(); // extra voor memorymanagement

            GeefDhgFeedback = false;
            TeTonenGeometrie = null;
        }

        /// <summary>
        /// Reading the path creates the folder if needed, so callers can write to it straight away.
        /// A null or empty mDhgPad is passed on to Directory.CreateDirectory, which throws.
        /// </summary>
        public string DhgPad
        {
            get
            {
                if( !Directory.Exists(mDhgPad) )
                    Directory.CreateDirectory(mDhgPad);
                return mDhgPad;
            }

            set
            {
                mDhgPad = value;
            }
        }

        private string mDhgPad;

        public string ProjectPad;
        public string ProjModPad;
        public string GebouwModelFullName;
        /// <summary>
        /// De naam van het project
        /// </summary>
        public string ProjectNaam;
        public string ProjectPrefix;
        public bool GeefDhgFeedback;
        public bool convTeksten;
        public bool convMaatlijnen;
        public bool convStramien;
        public bool convDrsn;

        public bool AanzichtenMaken;
        public bool KnopenOplossen;

      
    }

    /// <summary>
    /// Gegevens van een design option uit het revit project
    /// </summary>
    public class WCDesignOptionData
    {
        public bool Negeer;
        public string SetNaam;
        /// <summary>
        /// De Designoption welke in deze lijst voorkomt
        /// </summary>
        public DesignOption DeDesignOption;

        /// <summary>
        /// The name is built only once, on the first read while mNaam is empty:
        /// "SetNaam-OptionName", or just one of the two if only one is there. The result is then
        /// cached.
        /// </summary>
        public string Naam
        {
            get
            {
                if (String.IsNullOrEmpty(mNaam))
                {
                    if (!(String.IsNullOrEmpty(SetNaam) && DeDesignOption == null))
                    {
                        if (!String.IsNullOrEmpty(SetNaam))
                            mNaam = SetNaam;
                        if (DeDesignOption != null)
                        {
                            String sElementNaam = DeDesignOption.Name;
                            // The "(primary)" marker is removed from the primary option's name, so
                            // the name is the same whichever option is primary.
                            if (DeDesignOption.IsPrimary)
                                sElementNaam = sElementNaam.Replace("(primary)", "");

                            mNaam = mNaam.Trim();
                            // The dash is added only when a set name came first; for example,
                            // SetNaam "Gevel" and option "A" give "Gevel-A".
                            mNaam = (mNaam != "" ? mNaam + "-" : "") + sElementNaam.Trim();
                            mNaam = mNaam.Trim();
                        }
                    }
                }
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }

        private string mNaam = string.Empty;

        /// <list>
        /// Genereert de revit regels en filters welke vereist zijn om een design option te selecteren
        /// </list>
        /// <returns></returns>
        private IList<ElementFilter> GeefFilter(Document Doc)
        {
            List<ElementFilter> designOptionFilters = null;

            if (!Negeer && DeDesignOption != null)
            {
                ElementDesignOptionFilter designOptionFilter = new ElementDesignOptionFilter(DeDesignOption.Id);

                designOptionFilters= new List<ElementFilter>();

                // Select all elements in the DesignOption.
                designOptionFilters.Add(designOptionFilter);    
            }

          

            return designOptionFilters;
        }
    }

    /// <summary>
    /// Gegevens van een phase uit het revit project
    /// </summary>
    public class WCPhaseData
    {
        public string SetNaam;
        /// <summary>
        /// De Revit Phase welke in deze lijst voorkomt
        /// </summary>
        public Phase DePhase;

        public List<ElementOnPhaseStatus> ElementOnPhaseStatussen { get { return mPhaseStatussen; } }

        public string Naam
        {
            get
            {
                // Same lazy, cached naming as WCDesignOptionData, but without stripping
                // "(primary)".
                if (String.IsNullOrEmpty(mNaam))
                {
                    if (!(String.IsNullOrEmpty(SetNaam) && DePhase == null))
                    {
                        if (!String.IsNullOrEmpty(SetNaam))
                            mNaam = SetNaam;
                        if (DePhase != null)
                        {

                            String sElementNaam = DePhase.Name;
                            mNaam = mNaam.Trim();
                            // For example, SetNaam "Fase" and phase "Nieuw" give "Fase-Nieuw";
                            // without a SetNaam the name is just "Nieuw".
                            mNaam = (mNaam != "" ? mNaam + "-" : "") + sElementNaam.Trim();
                            mNaam = mNaam.Trim();
                        }
                    }
                }
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }


        private string mNaam = string.Empty;
        private readonly List<ElementOnPhaseStatus> mPhaseStatussen = new List<ElementOnPhaseStatus>();

    }

    /// <summary>
    /// Een data class welke de GroupType bevat waarin de Naam en de DeGroupType zelf zitten opgeslagen.
    /// </summary>
    public class WCGroupTypeData
    {
        public GroupType DeGroupType;
        public string GroupFamilyName;
        public bool Negeer;
    }

    public class LinkedProjects
    {

    }
    public class Phases
    {

    }
    /// <summary>
    /// Een view welke geëxporteerd gaat worden. Het bevat een referentie naar de elementid van de betreffende view
    /// </summary>
    public class WCViewData
    {
        public bool Negeer;
        /// <summary>
        /// Deze variabele bevat de ElementId van de betreffende view
        /// </summary>
        public ElementId DeElementId;
    }

    /// <summary>
    /// Een variabele welke alle benodigde informaties bevat welke nodig is om deze te exporteren routine.
    /// </summary>
    public class WCExporteerDhgData
    {
        /// <summary>
        /// Het revit document waaruit geëxporteerd wordt
        /// </summary>
        public Document RevitDocument;

        /// <summary>
        /// Slaat een parameterfilter op in het document
        /// </summary>
        /// <param name="doc"></param>
        public static void FiltersOpslaan(Document doc)
        {
            try
            {
                var firstParameterFilterElement = Utils.GetFirstParameterFilterElementNamed(doc, "Cora opgeslagen filter");
                if (firstParameterFilterElement == null)
                {
                    using (Transaction tr = new Transaction(doc, "test"))
                    {
                        tr.Start();
                        var list = new List<ElementId>();
                        list.Add(new ElementId(BuiltInCategory.OST_Walls));
                        list.Add(new ElementId(BuiltInCategory.OST_Floors));
                        list.Add(new ElementId(BuiltInCategory.OST_StructuralFraming));
                        firstParameterFilterElement = ParameterFilterElement.Create(doc, "Cora opgeslagen filter", list);
                        List<FilterRule> filterRules = new List<FilterRule>();

                        var val = new ParameterValueProvider(new ElementId(BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM));
                        var filterStringRuleEvaluator = new FilterStringBeginsWith();
                        // Matches walls, floors and structural framing whose family-and-type name
                        // starts with "NLRS".
                        FilterRule rule = new FilterStringRule(val, filterStringRuleEvaluator, "NLRS");
                        filterRules.Add(rule);

                        firstParameterFilterElement.SetElementFilter(new ElementParameterFilter(filterRules));
                        tr.Commit();
                    }
                }

                var collector = new FilteredElementCollector(doc);
                if (firstParameterFilterElement != null)
                    collector = collector.WherePasses(firstParameterFilterElement.GetElementFilter());
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// De te exporteren elementen in de betreffende te exporteren document
        /// </summary>
        public ICollection<Element> TeExporterenElementen = new List<Element>();
        /// <summary>
        /// Te exporteren losse elementen
        /// </summary>
        public ICollection<Element> TeExporterenLosseElementen = new List<Element>();
        /// <summary>
        /// De te exporteren stramien elementen
        /// </summary>
        public ICollection<Element> TeExporterenStramienElementen = new List<Element>();
        /// <summary>
        /// De te genereren snedetypes welke aanwezig moeten zijn 
        /// </summary>
        public ICollection<SnedeType> TeGenererenSnedeTypes = new List<SnedeType>();
        /// <summary>
        /// De bestandsnaam van de dhg
        /// </summary>
        public string dhgNaam = string.Empty;

        public DhGePunt PositieInModel;

        /// <summary>
        /// De geometrie welke in de dhg opgeslagen wordt
        /// </summary>
        public DhGeGeometrie GeGeometrie
        {
            get { return mGeGeometrie; }
            set { mGeGeometrie = value; }
        }

        /// <summary>
        /// Always returns true. Saving is skipped when the document has no file name.
        /// </summary>
        public bool DhgOpslaan()
        {
            //Sla huidige bestand op 
            if (Dhg.BestandsNaam != String.Empty)
            {
                Dhg.Opslaan();
            }

            return true;
        }

        private DhGeDocument mGeDocument;

        /// <summary>
        /// Created lazily and wrapped around the current mGeGeometrie, so a geometry assigned after
        /// the first read of Dhg is not picked up by this document.
        /// </summary>
        public DhGeDocument Dhg
        {
            get
            {
                if (mGeDocument == null)
                {
                    mGeDocument = new DhGeDocument();
                    DhGeInhoud inhoud = new DhGeInhoud();
                    inhoud.Container = mGeGeometrie;
                    mGeDocument.Inhoud = inhoud;
                    // The file name is only forced when dhgNaam holds a folder part, so a bare
                    // file name is never used as the save target.
                    if (dhgNaam != String.Empty && Path.GetDirectoryName(dhgNaam) != String.Empty)
                    {
                        mGeDocument.ForceerBestandsNaam(dhgNaam);
                    }
                }
                return mGeDocument;
            }
            set
            {
                mGeDocument = value;
            }
        }

        private DhGeGeometrie mGeGeometrie = new DhGeGeometrie();

    }

    
}

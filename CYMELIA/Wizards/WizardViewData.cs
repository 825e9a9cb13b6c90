using Common.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

#region DH
using DhAfbeeldstijl;
using LorsaLin;
using BelroRia;
using DhCufDef;
using DorviNo;
using DhDbData;
using DhDbData.MemoryDb;
using DhDocument;
using DhGebouwModel;
using DhObject;
using System.Drawing.Imaging;
using DhGeometrie;
using FenleRex;
using DhGeometrieBewerkingen;
using System.Drawing;
using Dh2DViewer;
using BelvoRia;
using DhBerichtenService;
using TorleVel;
using PelveNor;
#endregion

namespace CYMELIA.Wizards
{
    /// <summary>
    /// Owner for the data used in a wizard.
    /// </summary>
    public partial class WizardViewData : IDisposable
    {
        /// <summary>
        /// Background colour passed to every DataExtractor rendering call in this class: the 3D
        /// render, the 2D section render and the 2D render with helper lines.
        /// </summary>
        private Color KleurAchterMedium = Color.FromArgb(241, 238, 235);
        /// <summary>
        /// Section name that BerekenCADPlaatje refuses to draw as its 2D fallback. It is compared
        /// with the section name after ToLower(), and the constant is already lower case, so a
        /// stored name in any casing still matches.
        /// </summary>
        const string cOverzichtsbladNaam = "exporteer overzichtsblad";
        private Color KleurTekstLicht = Color.FromArgb(56, 80, 106);
        /// <summary>
        /// Relative folder appended to the user temp path, or to the session temp folder, for every
        /// rendered or copied image. It ends in a backslash. Geef2DCADPlaatje searches for it
        /// case-insensitively before appending, so a base folder that already contains it is not
        /// nested a second time.
        /// </summary>
        private const string cCadMapnaam = @"Data\cad-img\";
        private const string cWizardEigNaam = "wizard";

        /// <summary>
        /// How geometry values are converted when they are returned.
        /// </summary>
        public enum GeometrieConversie
        {
            /// <summary>
            /// Return geometry as-is.
            /// </summary>
            GeenConversie = 0,

            /// <summary>
            /// Save geometry to disk.
            /// </summary>
            OpslaanRuw = 1,

            /// <summary>
            /// Create a Revit placing message.
            /// </summary>
            MaakRevitPlaatsBericht = 2,

            /// <summary>
            /// Create an IFC document from the instance.
            /// </summary>
            MaakIfcDocument = 3,

            /// <summary>
            /// Writes the geometry to a new .dhg file after DataExtractor.MaakExportGeometrie in
            /// the Technisch style; the property value returned is the file path.
            /// </summary>
            OpslaanExportTechnisch = 4,

            /// <summary>
            /// Same as OpslaanExportTechnisch, but the export geometry is made in the Presentatie
            /// style.
            /// </summary>
            OpslaanExportPresentatie = 5,

            /// <summary>
            /// Still converts through MaakExportGeometrie, with the Onbepaald style; OpslaanRuw
            /// writes the stored geometry without this conversion.
            /// </summary>
            OpslaanExportOnbepaald = 6,

            /// <summary>
            /// Returns the full path of the file referenced by the instance's 'Revit_CAD' item when
            /// that file exists. Otherwise it returns the path that
            /// BerichtenGenerator.HeeftDezeInstantieRevitGeometrie gives for the instance.
            /// </summary>
            MaakRevitContainer = 7,

            /// <summary>
            /// Always returns only one pattern at most.
            /// </summary>
            ArceerPatroon = 8

        }
        #region Instantieprivates
        /// <summary>
        /// Generieke instantie
        /// </summary>
        private List<Guid> mNieuweInstantieGUIDs = new List<Guid>();
        /// <summary>
        /// Instance handed in by the caller through a constructor or the Instantie setter.
        /// CommitInstantie writes changed items of the working instance into it and then assigns it
        /// back through the setter.
        /// </summary>
        private DhInstantie mBronInstantie;
        /// <summary>
        /// Instance the wizard reads and edits, exposed as Instantie. It is set by
        /// MaakKopieVanInstantie, WizardMaakInstantieIntern, WizardZetInstantie and
        /// WizardMaakInstantieViaWuid, and Dispose clears it.
        /// </summary>
        private DhInstantie mWerkInstantie;
        /// <summary>
        /// Paths of PNG images and copied product and logo files created by this object; Dispose
        /// deletes each one that still exists. Regenerating an image under the same name adds the
        /// same path again.
        /// </summary>
        private List<string> mTijdelijkeCadBestanden = new List<string>();
        #endregion //Instantieprivates

        /// <summary>
        /// Path separator for item names: 'A#B#c' names item c in the instance linked by opbouw
        /// item B, which is itself found in the instance linked by opbouw item A of the working
        /// instance. Every split uses only its first character, so it must stay a single character.
        /// </summary>
        private const string EIGENSCHAP_SEPARATOR = "#";

        /// <summary>
        /// Vaste object die voor ieder toegestaan BOT-type een volgnummer levert dat aangeeft in
        /// welke volgorde deze BOT-types moeten worden weergegeven.
        /// </summary>
        private static System.Collections.Specialized.StringCollection mBOTEnumWaarden;
        /// <summary>
        /// Filtered BOT list, computed once by the static constructor. GeefBOTs returns this same
        /// list object on every later call, so all searches in the class share it.
        /// </summary>
        private static List<BOTInfo> mBOTs;
        
        /// <summary>
        /// WizardData-specifics.
        /// </summary>
        #region VullingBOTs

        static WizardViewData()
        {
            // mBOTEnumWaarden must be filled before GeefBOTs runs at the end of this constructor,
            // because GeefBOTs uses it to decide which BOTs to keep. mBOTs is null at that point,
            // so the call computes the list instead of returning the cache.
            mBOTEnumWaarden = new System.Collections.Specialized.StringCollection();
            mBOTs = null;

            // A BOT survives GeefBOTs only when its KlasseEnum.ToString() equals one of these
            // strings exactly. The comparison goes through StringCollection.IndexOf, which
            // compares case-sensitively, so each string must match the enum member name character
            // for character.
            mBOTEnumWaarden.Add("AWS");
            mBOTEnumWaarden.Add("AKT");
            mBOTEnumWaarden.Add("BED");
            mBOTEnumWaarden.Add("PS");
            mBOTEnumWaarden.Add("SFN");
            mBOTEnumWaarden.Add("MTE");
            mBOTEnumWaarden.Add("COM");
            mBOTEnumWaarden.Add("RUG");
            mBOTEnumWaarden.Add("RU");
            mBOTEnumWaarden.Add("CON");
            mBOTEnumWaarden.Add("KL");
            mBOTEnumWaarden.Add("BD");
            mBOTEnumWaarden.Add("OD");
            mBOTEnumWaarden.Add("MAT");
            mBOTEnumWaarden.Add("BDG");

            // Added last, at position 15: AWS is 0, AKT is 1, and so on up to BDG at 14.
            mBOTEnumWaarden.Add("GEB");
            // Stores the computed list. Because mBOTs is now non-null, every later GeefBOTs call
            // returns this list without recomputing it.
            mBOTs = GeefBOTs();
        }

        /// <summary>
        /// Private constructor.
        /// </summary>
        private WizardViewData()
        {
            // Both public constructors run this first through this(): the working instance starts
            // empty and both flags start false, before MaakKopieVanInstantie fills the instance.
            mWerkInstantie = null;
            InstantieGewijzigd = false;
            InstantieIsNieuw = false;
        }

        /// <summary>
        /// Constructor for a wizard view data.
        /// </summary>
        /// <param name="Wizardnaam"></param>
        /// <param name="huidigeInstantie"></param>
        public WizardViewData(String Wizardnaam, DhInstantie huidigeInstantie)
            : this()
        {
            //Instantie (adhv wuid) kopieren (van bronmodel) naar werkmodel
            MaakKopieVanInstantie(huidigeInstantie, Zoektocht.Model);
        }

        /// <summary>
        /// Constructor for a wizard view data.
        /// </summary>
        /// <param name="Wizardnaam"></param>
        /// <param name="huidigeInstantie"></param>
        /// <param name="bronModel"></param>
        public WizardViewData(String Wizardnaam, DhInstantie huidigeInstantie, DhModel bronModel)
            : this()
        {
            //Instantie (adhv wuid) kopieren (van bronmodel) naar werkmodel
            MaakKopieVanInstantie(huidigeInstantie, bronModel);
        }

        #endregion

        #region Publics

        /// <summary>
        /// Reading returns the working instance. Writing a non-null value runs
        /// MaakKopieVanInstantie against Zoektocht.Model, which also makes the value the new source
        /// instance, and then sets InstantieGewijzigd. Writing null is ignored without an error.
        /// </summary>
        public DhInstantie Instantie
        {
            get { return mWerkInstantie; }
            set
            {
                if (value != null)
                {
                    MaakKopieVanInstantie(value, Zoektocht.Model);
                    this.InstantieGewijzigd = true;
                }
            }
        }

        /// <summary>
        /// Set by the Instantie setter and by InstantieIsVeranderd after each successful value
        /// write. After construction nothing in this class sets it back to false.
        /// </summary>
        public bool InstantieGewijzigd
        {
            get;
            private set;
        }
        /// <summary>
        /// Set by WizardMaakInstantieIntern when a search creates a fresh instance. CommitInstantie
        /// then ignores the source instance and looks up its target in Zoektocht.Model instead.
        /// </summary>
        public bool InstantieIsNieuw
        {
            get;
            private set;
        }
        /// <summary>
        /// Cached path of the 3D or overview PNG. A non-empty value makes both GeefCADPlaatje
        /// overloads return at once. InstantieIsVeranderd and WizardMaakInstantieIntern clear it,
        /// so the next request renders again.
        /// </summary>
        public string CADPlaatje
        {
            get;
            private set;
        }
        /// <summary>
        /// Path of the last 2D section image written with a scale below 15.
        /// </summary>
        public string CADPlaatje2D
        {
            get;
            private set;
        }
        /// <summary>
        /// Path of the last 2D section image written with a scale of 15 or more.
        /// </summary>
        public string CADPlaatje2DLarge
        {
            get;
            private set;
        }

        /// <summary>
        /// Replaced at the start of each WizardMaakInstantie variant and filled with the EBO and
        /// kenmerk entries offered to the caller. WizardMaakInstantieIntern adds the chosen kenmerk
        /// index and both source lists.
        /// </summary>
        public InstantieResultaat InstantieResultaat
        {
            get;
            private set;
        }
        /// <summary>
        /// Built by WizardMaakInstantieIntern from the new instance and the search's undo list.
        /// GeefEigenschapAlsRevitPlaatsbericht passes it on to BerichtenGenerator.
        /// </summary>
        public ZoekuitkomstInfo ZoekuitkomstInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// Search session used to create instances. The creating methods close any earlier session
        /// before making a new one, and close it and set it to null when no EBO is found. After a
        /// successful creation the session is kept.
        /// </summary>
        public Zoektocht Zoektocht
        {
            get;
            private set;
        }
        /// <summary>
        /// Search session scoped to one opbouw item, recreated by each
        /// GeefOpbouwEBOsNietKenmerk(MetEigenschapConditie) call. ZetOpbouw reads the approver
        /// (fiatteerder) from it right after calling GeefOpbouwEBOsNietKenmerk, so those two calls
        /// must stay in that order.
        /// </summary>
        public Zoektocht OpbouwZoektocht
        {
            get;
            private set;
        }

        /// <summary>
        /// Resolves one property request into WizardEigenschap rows. Three forms are accepted: a
        /// path whose last element starts with '*' (a wildcard), a GUID string naming an item
        /// object id anywhere in the linked instances, or a plain '#'-path. Returns null for an
        /// empty name or an item that cannot be found, but an empty list for a wildcard that
        /// matches nothing. conversie and outputpad are used only for geometry values.
        /// </summary>
        public List<WizardEigenschap> GeefEigenschap(String Eigenschapsnaam, GeometrieConversie conversie = GeometrieConversie.GeenConversie, String outputpad = null)
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }

            List<WizardEigenschap> resultaat;

            if ((Eigenschapsnaam != null) && (Eigenschapsnaam.Length > 0))
            {
                // Example: 'A#B#*DhAppBestek*' splits into three elements. The last one starts
                // with '*', so the request takes the wildcard branch and selects properties
                // classified as DhAppBestek inside the instance linked by A#B.
                List<String> elementenIn = Eigenschapsnaam.Split(EIGENSCHAP_SEPARATOR[0]).ToList<string>();
                String laatsteElement = elementenIn.Last();
                if ((null != laatsteElement) && laatsteElement.StartsWith("*"))
                {
                    // '*' alone yields DhLaatste, which the loop below treats as 'take every
                    // property item'. '*Name*' yields the classification type Name when it parses
                    // as an eItemClassificatieType.
                    eItemClassificatieType classificatieType = BepaalWildcardClassificatie(laatsteElement);
                    elementenIn.RemoveAt(elementenIn.Count - 1);

                    // With prefix elements left, the prefix must resolve to an opbouw item that
                    // holds exactly one relation, and the wildcard then applies to the linked
                    // instance. If it does not resolve that way, the target stays null and an
                    // empty list is returned.
                    DhInstantie instantieVoorDisciplines = null;
                    if (elementenIn.Count > 0)
                    {
                        DhItemOpbouw opbouwItem = GeefItem(Instantie, elementenIn, true) as DhItemOpbouw;
                        if (opbouwItem != null && (opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count == 1))
                        {
                            // Er verwijst één item hier naar.
                            Guid id = (opbouwItem.Waarde as DhRelatie)[0];
                            instantieVoorDisciplines = Instantie.Model[id] as DhInstantie;
                        }
                    }
                    else
                    {
                        // A bare wildcard such as '*' or '*DhAppBestek*' applies to the working
                        // instance itself.
                        instantieVoorDisciplines = Instantie;
                    }

                    resultaat = new List<WizardEigenschap>();
                    if (instantieVoorDisciplines != null)
                    {
                        // Only property items are considered. Each match is reported under its
                        // full path, prefix plus item name, so a caller can write it back by that
                        // name through ZetWizardEigenschap.
                        foreach (DhItem item in instantieVoorDisciplines.Items)
                        {
                            if (item is DhItemEigenschap)
                            {
                                // DhLaatste bypasses the classification test; any other type
                                // requires the item's classification flag for that type to be set.
                                if ((classificatieType == eItemClassificatieType.DhLaatste) || item.Classificatie[classificatieType])
                                {
                                    var lijst = elementenIn.ToList<string>();
                                    lijst.Add(item.Naam);
                                    String eigenschapsnaam = string.Join(EIGENSCHAP_SEPARATOR, lijst.ToArray());

                                    List<WizardEigenschap> wizardEigenschaplijst = GeefEigenschapIntern(instantieVoorDisciplines, eigenschapsnaam, item as DhItemEigenschap, conversie, outputpad);
                                    resultaat.AddRange(wizardEigenschaplijst);
                                }
                            }
                        }
                    }
                    return resultaat;
                }

                // A name that parses as a GUID is treated as an item object id and looked up
                // through GeefItem, which also searches linked instances. The row is then named
                // after the item's Naam rather than the GUID.
                Guid itemObjectId;
                DhItemEigenschap itemEigenschap = null;
                String eigenschapOfItemObjectIdNamen = Eigenschapsnaam;
                if (Guid.TryParse(Eigenschapsnaam, out itemObjectId))
                {
                    itemEigenschap = GeefItem(Instantie, itemObjectId) as DhItemEigenschap;
                    if (itemEigenschap != null)
                    {
                        eigenschapOfItemObjectIdNamen = itemEigenschap.Naam;
                    }
                }
                else
                {
                    // Otherwise the string is a '#'-path; each element is matched against item
                    // names ignoring case.
                    itemEigenschap = GeefItem(Instantie, Eigenschapsnaam, true) as DhItemEigenschap;
                }
                if (null != itemEigenschap)
                {
                    return GeefEigenschapIntern(Instantie, eigenschapOfItemObjectIdNamen, itemEigenschap, conversie, outputpad);
                }
            }

            // Reached for a null or empty name and for any name or id that does not resolve to a
            // property item.
            return null;
        }

        /// <summary>
        /// Applies the discipline filter to the working instance with alles left false; throws when
        /// no working instance exists.
        /// </summary>
        private List<OpbouwboomController.DhItemEigenschapInfo> GeefEigenschappenDiscipline(String discipline)
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }

            return GeefEigenschappenDiscipline(Instantie, discipline);
        }

        /// <summary>
        /// Turns a '|'-separated discipline list into classification types and asks
        /// OpbouwboomController for the matching property item infos of the instance. Names are
        /// compared after ToUpper, so case does not matter. Empty or unknown names fall back to
        /// DhAppTekenen, and each type is added once. Example: 'bestek|foo|cad' gives [DhAppBestek,
        /// DhAppTekenen], because 'foo' and 'cad' both map to DhAppTekenen.
        /// </summary>
        private List<OpbouwboomController.DhItemEigenschapInfo> GeefEigenschappenDiscipline(DhInstantie instantie, String discipline, bool alles = false)
        {
            if (instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }

            List<eItemClassificatieType> disciplines = new List<eItemClassificatieType>();

            IEnumerable<String> disciplinesInVerzameling = discipline.Split(new[] { '|' });
            foreach (String disciplineInLijst in disciplinesInVerzameling)
            {
                eItemClassificatieType type = eItemClassificatieType.DhAppTekenen;
                if (!String.IsNullOrEmpty(disciplineInLijst))
                {
                    String lc = disciplineInLijst.ToUpper();
                    switch (lc)
                    {
                        case "CAD":
                            {
                                type = eItemClassificatieType.DhAppTekenen;
                            }
                            break;
                        case "BOUWFYSICA":
                            {
                                type = eItemClassificatieType.DhAppBouwfysica;
                            }
                            break;
                        case "BESTEK":
                            {
                                type = eItemClassificatieType.DhAppBestek;
                            }
                            break;
                        case "BEGROTEN":
                            {
                                type = eItemClassificatieType.DhAppBegroten;
                            }
                            break;
                        case "REGELGEVING":
                            {
                                type = eItemClassificatieType.DhAppRegelgeving;
                            }
                            break;
                    }
                }

                if (!disciplines.Contains(type))
                {
                    disciplines.Add(type);
                }
            }
            
            // alles is copied into AltijdAlleEigenschappenTonen before Set(instance);
            // GeefEigItemsInfo then receives the collected disciplines and false.
            OpbouwboomController opbouwboomController = new OpbouwboomController();
            opbouwboomController.AltijdAlleEigenschappenTonen = alles;
            opbouwboomController.Set(instantie);
            return opbouwboomController.GeefEigItemsInfo(disciplines, false);
        }


        /// <summary>
        /// When opbouw names an opbouw item that holds exactly one relation, the linked instance
        /// supplies the list of candidate properties; otherwise the working instance does. The
        /// opbouw path is still passed on, because the values are later read by their full path
        /// starting from the working instance.
        /// </summary>
        public List<WizardEigenschap> GeefEigenschappenClassificatie(String opbouw, String filter, String discipline, String nonclassificatie)
        {
            DhInstantie instantie = Instantie;
            if (!String.IsNullOrEmpty(opbouw))
            {
                DhItemOpbouw opbouwItem = this.GeefItem(instantie, opbouw, false) as DhItemOpbouw;
                if ((opbouwItem != null) && (opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count == 1))
                {
                    // Er verwijst één item hier naar.
                    Guid id = (opbouwItem.Waarde as DhRelatie)[0];
                    instantie = Instantie.Model[id] as DhInstantie;
                }
            }

            return GeefEigenschappenClassificatie(instantie, opbouw, filter, discipline, nonclassificatie);
        }

        /// <summary>
        /// An empty filter becomes '*', meaning all names. filter and nonclassificatie are matched
        /// by substring: an item passes when its name occurs anywhere inside the string. Example:
        /// filter 'breedte,hoogte' keeps 'hoogte', and it also keeps any item named 'hoog'. A null
        /// nonclassificatie is treated as empty, which switches that second test off.
        /// </summary>
        private List<WizardEigenschap> GeefEigenschappenClassificatie(DhInstantie instantie, String opbouw, String filter, String classificatie, String nonclassificatie)
        {
            List<WizardEigenschap> resultaat = new List<WizardEigenschap>();
            if ((filter == null) || (filter.Length <= 0))
            {
                filter = "*";
            }
            if (nonclassificatie == null)
            {
                nonclassificatie = "";
            }

            // A non-empty nonclassificatie passes alles = true, so AltijdAlleEigenschappenTonen is
            // switched on before the names it contains are picked out.
            List<OpbouwboomController.DhItemEigenschapInfo> eigenschappenLijst = GeefEigenschappenDiscipline(instantie, classificatie, nonclassificatie.Length > 0);
            foreach (OpbouwboomController.DhItemEigenschapInfo itemInfo in eigenschappenLijst)
            {

                if ((filter == "*") || (filter.IndexOf(itemInfo.Naam) >= 0))
                {
                    if ((nonclassificatie.Length <= 0) || (nonclassificatie.IndexOf(itemInfo.Naam) >= 0))
                    {
                        String eigenschapsnaam = opbouw;
                        if (!string.IsNullOrEmpty(opbouw))
                        {
                            eigenschapsnaam += EIGENSCHAP_SEPARATOR;
                        }
                        eigenschapsnaam += itemInfo.Naam;
                        // Each value is re-read through GeefEigenschap by full path, for example
                        // 'A#breedte' when opbouw is 'A', or just 'breedte' when opbouw is empty.
                        // Type, Bepalend, Wijzigbaar and ranges are then taken from the
                        // controller's info and replace what GeefEigenschapIntern filled in.
                        List<WizardEigenschap> wizardEigenschaplijst = GeefEigenschap(eigenschapsnaam);

                        foreach (WizardEigenschap eigenschap in wizardEigenschaplijst)
                        {
                            eigenschap.Type = itemInfo.WaardeType;
                            eigenschap.Bepalend = itemInfo.Bepalend;
                            eigenschap.Wijzigbaar = itemInfo.Wijzigbaar;
                            eigenschap.Bereiken = new WizardEigenschapBereiken(itemInfo.Naam, itemInfo.AbsoluutBereik, itemInfo.BouwkundigBereik, itemInfo.CourantBereik, itemInfo.DynamischBereik);
                        }

                        resultaat.AddRange(wizardEigenschaplijst);
                    }
                }
            }
            return resultaat;
        }

        /// <summary>
        /// Bepaal de proxy-EBO-info voor een opbouwlijst.
        /// </summary>
        public WizardOpbouwEBOInstantieInfo GeefOpbouwEBOInstantieInfo(List<WizardOpbouwEigenschap> lijst)
        {
            // Every string starts empty, so a null or empty list, or a failed creation, still
            // returns a usable object.
            var result = new WizardOpbouwEBOInstantieInfo
            {
                InstantieNaam = "",
                ProductBestandPad = "",
                BedrijfsLogoBestandPad = ""
            };

            if ((lijst == null) || (lijst.Count == 0))
            {
                return result;
            }

            // Only the first entry is used. A temporary instance is created for its EBO, and its
            // name, product image path and company logo path are read. The instance is then
            // removed through VerwijderUitModel, while the copied image files stay recorded for
            // Dispose.
            var wizopoei = lijst[0];
            DhInstantie instantie = MaakOpbouwInstantie(wizopoei);
            if (instantie != null)
            {
                result.InstantieNaam = instantie.Naam;
                result.ProductBestandPad = GeefProductAfbeelding(instantie);
                result.BedrijfsLogoBestandPad = GeefBedrijfsLogo(instantie);

                VerwijderUitModel(instantie.ObjectId);
            }

            return result;
        }

        /// <summary>
        /// Parses '*Name*' into a classification type by cutting off the first and last characters
        /// and passing the rest to Enum.TryParse. '*' alone, a string that does not end in '*', or
        /// an unknown name all return DhLaatste. Example: '*DhAppBestek*' gives DhAppBestek, while
        /// '*Foo' gives DhLaatste.
        /// </summary>
        private static eItemClassificatieType BepaalWildcardClassificatie(string laatsteElement)
        {
            eItemClassificatieType p = eItemClassificatieType.DhLaatste;
            eItemClassificatieType result;
            if ((laatsteElement != "*") &&(laatsteElement.EndsWith("*")) && Enum.TryParse(laatsteElement.Substring(1, laatsteElement.Length - 2), out result))
            {
                p = result;
            }
            return p;
        }

        /// <summary>
        /// Geef de door de wizard gevraagde eigenschappen
        /// </summary>
        public List<WizardEigenschap> GeefEigenschappen(List<String> Lijst, GeometrieConversie conversie = GeometrieConversie.GeenConversie, String outputpad = null)
        {

            // Calls GeefEigenschap for each name with the same conversion and output path. Names
            // that resolve to nothing return null and are skipped, so the result keeps input order
            // but can be shorter than the input list.
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFEIGENSCHAPPEN1", DhDbLogSeverity.Monitor, "-");
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            List<WizardEigenschap> lst = new List<WizardEigenschap>();

            foreach (String Eigenschapsnaam in Lijst)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFEIGENSCHAPPEN2", DhDbLogSeverity.Monitor, Eigenschapsnaam);
                List<WizardEigenschap> wizardEigenschaplijst = GeefEigenschap(Eigenschapsnaam, conversie, outputpad);
                if (wizardEigenschaplijst != null)
                {
                    lst.AddRange(wizardEigenschaplijst);
                }
            }
            return lst;
        }

        /// <summary>
        /// Geef alle eigenschappen die in de momentane instantie voorkomen, onafhankelijk van de BOT.
        /// </summary>
        /// <returns></returns>
        public List<WizardEigenschap> GeefMogelijkeEigenschappen()
        {
            // Walks only the direct items of the working instance, not the linked opbouw
            // instances. Every property item is reported under its plain name with the default
            // conversion, so a geometry value comes back as its ToString() text.
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFMOGELIJKEEIGENSCHAPPEN1", DhDbLogSeverity.Monitor, "-");
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            List<WizardEigenschap> lst = new List<WizardEigenschap>();
            List<WizardEigenschap> wizardEigenschaplijst = new List<WizardEigenschap>();
            foreach (DhItem item in ((DhDbObject)Instantie).Items)
            {
                DhItemEigenschap eigenschap = item as DhItemEigenschap;
                if (eigenschap != null)
                {
                    DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFMOGELIJKEEIGENSCHAPPEN1", DhDbLogSeverity.Monitor, eigenschap.Naam);
                    wizardEigenschaplijst = GeefEigenschapIntern(Instantie, eigenschap.Naam, eigenschap);
                    if (wizardEigenschaplijst != null)
                    {
                        lst.AddRange(wizardEigenschaplijst);
                    }
                }
            }
            return lst;
        }
        /// <summary>
        /// Zet de waarden van de meegegeven eigenschappregels
        /// </summary>
        public void ZetEigenschappen(List<WizardEigenschap> Lijst)
        {
            // Each row is written by name through ZetWizardEigenschap, in list order. A name that
            // does not resolve is skipped, because the bool result is not checked. A null or empty
            // list only logs a count of 0.
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            int aantal = 0;
            if (Lijst != null)
            {
                aantal = Lijst.Count;
            }
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_ZETEIGENSCHAPPEN1", DhDbLogSeverity.Monitor, "(#" + aantal.ToString() + ")");
            if ((Lijst != null) && (Lijst.Count > 0))
            {
                for (int index = 0; index < Lijst.Count; index++)
                {
                    DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_ZETEIGENSCHAPPEN2", DhDbLogSeverity.Monitor, Lijst[index].Naam + "=" + (Lijst[index].Waarde == null ? "NULL" : Lijst[index].Waarde.ToString()));
                    ZetWizardEigenschap(Lijst[index].Naam, Lijst[index].Waarde);
                }
            }
        }
        /// <summary>
        /// Geef de mogelijk aanwezige kenmerken van de instantie.
        /// </summary>
        /// <returns></returns>
        public List<String> GeefKenmerkenLijst()
        {
            DhDbLog.LogTrace("DBBWIZARD_WIZARDDATAVIEW_GeefKenmerkenLijst", DhDbLogSeverity.Monitor, "-");
            List<String> KenmerkenLijst = new List<String>();
            return KenmerkenLijst;
        }
        /// <summary>
        /// Writes a value into a property item looked up with Instantie.GeefItem on the working
        /// instance, not through a '#'-path. Int and double items cast the value to String and
        /// parse it with the current culture; if parsing fails the old value is kept and the method
        /// still returns true. String items store ToString(). A missing item throws; a null value
        /// or another value type returns false without marking a change.
        /// </summary>
        public bool ZetEigenschapswaarde(String Eigenschapsnaam, Object Eigenschapswaarde)
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            DhItemEigenschap ItemEigenschap = Instantie.GeefItem(Eigenschapsnaam) as DhItemEigenschap;
            if (ItemEigenschap == null)
            {
                throw new CYMELIAException("Voor wizard benodige eigenschap '" + Eigenschapsnaam + "' ontbreekt.");
            }
            if ((ItemEigenschap != null) && (Eigenschapswaarde != null))
            {
                Object o = ItemEigenschap.Waarde;
                if (ItemEigenschap.WaardeType == eItemWaardeType.DhInt)
                {
                    int value;
                    if (Int32.TryParse((String)Eigenschapswaarde, out value))
                    {
                        o = ItemEigenschap.Waarde;
                        ItemEigenschap.Waarde = value;
                    }
                }
                else if (ItemEigenschap.WaardeType == eItemWaardeType.DhString)
                {
                    ItemEigenschap.Waarde = Eigenschapswaarde.ToString();
                }
                else if (ItemEigenschap.WaardeType == eItemWaardeType.DhDouble)
                {
                    double value;
                    if (Double.TryParse((String)Eigenschapswaarde, out value))
                    {
                        ItemEigenschap.Waarde = value;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            // Reached only for a supported value type. It clears the cached 3D image path and sets
            // InstantieGewijzigd.
            InstantieIsVeranderd();
            return true;
        }
        /// <summary>
        /// Zoek eerst naar de eigenschap
        /// </summary>
        public bool ZetWizardEigenschap(String Eigenschapsnaam, Object Eigenschapswaarde)
        {
            // Unlike ZetEigenschapswaarde, the name is a '#'-path resolved through linked
            // instances, and ZetEigenschapIntern accepts typed values as well as strings. An empty
            // name or an item that cannot be found returns false instead of throwing.
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            if ((Eigenschapsnaam != null) && (Eigenschapsnaam.Length > 0))
            {
                DhItemEigenschap itemEigenschap = GeefItem(Instantie, Eigenschapsnaam, true) as DhItemEigenschap;
                if (null != itemEigenschap)
                {
                    return ZetEigenschapIntern(itemEigenschap, Eigenschapswaarde);
                }
            }
            return false;
        }

        /// <summary>
        /// Geef een CAD-plaatje van de huidige instantie in de opgegeven grootte in PNG-formaat.
        /// Wanneer het plaatje al bestaat, dan wordt deze teruggegeven. Anders wordt deze op het
        /// opgegeven pad geplaatst.
        /// </summary>
        public String GeefCADPlaatje(int Width, int Height, String Pad, bool Opruimen = false)
        {
            // A non-empty cached path is returned without checking that the file still exists or
            // that Width, Height and Pad match the earlier call.
            if (CADPlaatje != null && CADPlaatje.Length > 0)
            {
                return CADPlaatje;
            }
            Image bmp = BerekenCADPlaatje(Width, Height, Opruimen);
            String plaatje = "";
            // Cleared before saving, so a failed render or save returns an empty string rather
            // than an older path.
            CADPlaatje = "";
            if (bmp != null)
            {
                // The file name is the instance ObjectId plus '.png', so each instance has exactly
                // one such file per folder; an existing file with that name is deleted and
                // rewritten.
                String Plaatsnaam = Instantie.ObjectId.ToString() + ".png";
                try
                {
                    plaatje = Path.Combine(Pad, Plaatsnaam);
                    if (File.Exists(plaatje))
                    {
                        File.Delete(plaatje);
                    }
                    bmp.Save(plaatje, ImageFormat.Png);
                    bmp.Dispose();
                    CADPlaatje = plaatje;
                    // Recorded so that Dispose deletes the file.
                    mTijdelijkeCadBestanden.Add(plaatje);
                }
                catch (Exception e)
                {
                    // Trace.Fail notifies the registered trace listeners. The message is also
                    // logged with its line breaks removed, and the method then returns an empty
                    // string.
                    System.Diagnostics.Trace.Fail("De wizard kon geen CAD plaatje bepalen", e.Message);
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFCADPLAATJE", DhDbLogSeverity.Error, e.Message.Replace("\r\n", ""));
                    CADPlaatje = "";
                }
            }
            return CADPlaatje;
        }
        /// <summary>
        /// Geef een CAD-plaatje van de huidige instantie in de opgegeven grootte in PNG-formaat in
        /// een tijdelijke map in het %TEMP%-pad.
        /// </summary>
        public String GeefCADPlaatje(int Width, int Height)
        {
            if (CADPlaatje != null && CADPlaatje.Length > 0)
            {
                return CADPlaatje;
            }
            // Renders into the cCadMapnaam folder under the user temp path, creating the folder
            // when it is missing, and always passes Opruimen as false.
            String locatie = Path.GetTempPath();
            locatie = Path.Combine(locatie, cCadMapnaam);
            if (!Directory.Exists(locatie))
            {
                Directory.CreateDirectory(locatie);
            }
            return GeefCADPlaatje(Width, Height, locatie, false);
        }
        /// <summary>
        /// Geef het pad naar een productafbeelding van de huidige instantie in dezelfde locatie als de andere cad-plaatjes
        /// </summary>
        public String GeefProductAfbeelding(DhInstantie instantie)
        {
            // Copies the first image DataExtractor finds for the instance into the temp image
            // folder, under a name built from the ObjectId and the source file's extension, and
            // returns the copy's path. Returns an empty string for a null instance, for no images,
            // or when the first image has no path or does not exist on disk; any later images are
            // not used.
            if (instantie == null)
            {
                return "";
            }

            String plaatje = "";
            var afbeeldingen = DataExtractor.BepaalAfbeeldingen(instantie);
            if ((afbeeldingen.Count > 0) && !string.IsNullOrEmpty(afbeeldingen[0].Pad) && (DhBestandsSysteem.BestandBestaat(afbeeldingen[0].Pad)))
            {
                String locatie = Path.GetTempPath();
                locatie = Path.Combine(locatie, cCadMapnaam);
                if (!Directory.Exists(locatie))
                {
                    Directory.CreateDirectory(locatie);
                }
                try
                {
                    plaatje = Path.Combine(locatie, string.Format("Productafbeelding_{0}.{1}", instantie.ObjectId.ToString(), new FileInfo(afbeeldingen[0].Pad).Extension));
                    // Any earlier copy is deleted first; the copy call itself is also told to
                    // overwrite.
                    DhBestandsSysteem.VerwijderBestand(plaatje);
                    DhBestandsSysteem.KopieerBestand(afbeeldingen[0].Pad, plaatje, true);
                    mTijdelijkeCadBestanden.Add(plaatje);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.Fail("De wizard kon geen product plaatje aanmaken", e.Message);
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFPRODUCTAFBEELDING", DhDbLogSeverity.Error, e.Message.Replace("\r\n", ""));
                }
            }
            return plaatje;
        }

        /// <summary>
        /// Copies the company logo only when DataExtractor finds a company for the instance, that
        /// company has UitgebreidTonen set, its model object is a DhBouwObject with items, and a
        /// logo path is known. In every other case the method returns an empty string.
        /// </summary>
        public String GeefBedrijfsLogo(DhInstantie instantie)
        {
            if (instantie == null)
            {
                return "";
            }

            String plaatje = "";
            var bedrijf = DataExtractor.BepaalBedrijf(instantie);
            if (bedrijf != null)
            {
                if (bedrijf.UitgebreidTonen)
                {
                    DhBouwObject bedrijfsObject = DataExtractor.Model[bedrijf.BOID] as DhBouwObject;
                    if ((bedrijfsObject != null) && (bedrijfsObject.Items != null))
                    {
                        string padBedrijfslogo = DataExtractor.BepaalBedrijfslogoPad(bedrijfsObject);
                        if (!string.IsNullOrEmpty(padBedrijfslogo))
                        {
                            String locatie = Path.GetTempPath();
                            locatie = Path.Combine(locatie, cCadMapnaam);
                            if (!Directory.Exists(locatie))
                            {
                                Directory.CreateDirectory(locatie);
                            }
                           
                            try
                            {
                                // The copy is named after the instance ObjectId and the logo's
                                // extension, so each instance has one logo copy in the folder.
                                plaatje = Path.Combine(locatie, string.Format("Bedrijfslogo_{0}.{1}", instantie.ObjectId.ToString(), Path.GetExtension(padBedrijfslogo)));
                                DhBestandsSysteem.VerwijderBestand(plaatje);
                                DhBestandsSysteem.KopieerBestand(padBedrijfslogo, plaatje, true);
                                mTijdelijkeCadBestanden.Add(plaatje);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.Fail("De wizard kon geen bedrijfslogo plaatje aanmaken", e.Message);
                                DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFBEDRIJFSLOGO", DhDbLogSeverity.Error, e.Message.Replace("\r\n", ""));
                            }
                        }
                    }
                }
            }

            return plaatje;
        }

        
        /// <summary>
        /// Bepaal of de instantie een snede met de opgegeven snedenaam bevat.
        /// </summary>
        public bool HeeftSnede(String Snedenaam)
        {
            // Returns false when the instance has no geometry, when the geometry has no sections,
            // or when no section name matches.
            bool snedeAanwezig = false;
            try
            {
                DhGeGeometrie geometrie = DataExtractor.BepaalGeometrie(Instantie);
                if (geometrie != null)
                {
                    geometrie = geometrie.Copy() as DhGeGeometrie;
                    if (geometrie.Snedes.Count > 0)
                    {
                        // Section names are compared case-insensitively and the loop stops at the
                        // first match. Only CYMELIAException is caught; other exceptions
                        // propagate.
                        for (int i = 0; !snedeAanwezig && (i < geometrie.Snedes.Count); i++)
                        {
                            if (geometrie.Snedes[i].GeefInfo("SnedeNaam").ToLower() == Snedenaam.ToLower())
                            {
                                snedeAanwezig = true;
                            }
                        }
                    }
                }
            }
            catch (CYMELIAException ex)
            {
                System.Diagnostics.Trace.Fail(string.Format("De wizard kon niet bepalen of de gevraagde snede bestaat"), ex.Message);
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_HEEFTSNEDE", DhDbLogSeverity.Error, ex.Message.Replace("\r\n", ""));
            }
            return snedeAanwezig;
        }

        /// <summary>
        /// Bepaal de stringvoorstelling van een 2D-plaatje van de snede in de huidige instantie in het standaard-pad binnen 
        /// de huidige projectsessie. Roept Geef2DCADPlaatje methode aan met pad.
        /// </summary>
        public String Geef2DCADPlaatje(String Snedenaam, int Width, int Height, int schaal = 0, bool presentatie = true)
        {
            // Uses the session's temp folder and appends cCadMapnaam only when the path does not
            // already contain it, compared case-insensitively. Opruimen is always passed as false.
            String standaardPad = DhProgrammaSessies.HuidigeProgrammaSessie.TijdelijkeMapNaam;
            if ((standaardPad.IndexOf(cCadMapnaam, 0, StringComparison.OrdinalIgnoreCase) < 0))
            {
                standaardPad = Path.Combine(standaardPad, cCadMapnaam);
            }
            if (!Directory.Exists(standaardPad))
            {
                Directory.CreateDirectory(standaardPad);
            }

            return Geef2DCADPlaatje(Snedenaam, Width, Height, standaardPad, false, schaal, presentatie);
        }

        /// <summary>
        /// Bepaal de stringvoorstelling van een 2D-plaatje van de snede in de huidige instantie in het meegegeven pad.
        /// </summary>
        public String Geef2DCADPlaatje(String Snedenaam, int Width, int Height, String Pad, bool Opruimen = false, int schaal = 0, bool presentatie = true)
        {
            // The scale picks the cache slot. Below 15 the result goes into CADPlaatje2D and at 15
            // or more into CADPlaatje2DLarge. Example: the default schaal 0 uses CADPlaatje2D, and
            // schaal 50 uses CADPlaatje2DLarge.
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();

            
            CADPlaatje2D = "";
            CADPlaatje2DLarge = "";
            if (schaal < 15)
            {
                if (CADPlaatje2D != null && CADPlaatje2D.Length > 0)
                {
                    return CADPlaatje2D;
                }
            }
            else
            {
                if (CADPlaatje2DLarge != null && CADPlaatje2DLarge.Length > 0)
                {
                    return CADPlaatje2DLarge;
                }
            }
            Image bmp = Bereken2DCADPlaatje(Snedenaam, Width, Height, Opruimen, schaal, presentatie);
            String plaatje = "";
            if (schaal < 15)
            {
                CADPlaatje2D = "";
            }
            else
            {
                CADPlaatje2DLarge = "";
            }
            if (bmp != null)
            {
                String ObjectID = Instantie.ObjectId.ToString();
                // The name holds ObjectId, size and scale. Example: Width 400, Height 300 and
                // schaal 0 give '<ObjectId>_400x300-0.png'. Different sizes or scales therefore
                // get separate files, while two sections rendered at the same size and scale share
                // one name.
                String Plaatsnaam = ObjectID + "_" + Width.ToString() + "x" + Height.ToString() + "-" + schaal.ToString() + ".png";
                try
                {
                    plaatje = Path.Combine(Pad, Plaatsnaam);
                    if (File.Exists(plaatje))
                    {
                        File.Delete(plaatje);
                    }
                    bmp.Save(plaatje, ImageFormat.Png);
                    bmp.Dispose();
                    // Recorded so that Dispose deletes the file; regenerating the same name adds
                    // the path again.
                    mTijdelijkeCadBestanden.Add(plaatje);
                    if (schaal < 15)
                    {
                        CADPlaatje2D = plaatje;
                    }
                    else
                    {
                        CADPlaatje2DLarge = plaatje;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.Fail("De wizard kon geen 2D CAD plaatje bepalen", e.Message);
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEF2DCADPLAATJE", DhDbLogSeverity.Error, e.Message.Replace("\r\n", ""));
                    if (schaal < 15)
                    {
                        CADPlaatje2D = "";
                    }
                    else
                    {
                        CADPlaatje2DLarge = "";
                    }
                }
            }
            stopWatch.Stop();

            if (schaal < 15)
            {
                return CADPlaatje2D;
            }
            else
            {
                return CADPlaatje2DLarge;
            }
        }

        /// <summary>
        /// Renders the first section whose 'SnedeNaam' equals Snedenaam, ignoring case, through
        /// DataExtractor.Bepaal2DModelMetHulplijn. Returns null for no instance, an empty name, no
        /// geometry, no matching section, or a CYMELIAException while rendering; other exceptions
        /// propagate. presentatie false switches the style from Presentatie to Technisch.
        /// </summary>
        public Image Bereken2DCADPlaatje(String Snedenaam, int Breedte, int Hoogte, bool Opruimen = false, int schaal = 0, bool presentatie = true)
        {
            if ((Instantie == null) || (String.IsNullOrEmpty(Snedenaam)))
            {
                return null;
            }
            Image bmp = null;
            try
            {
                DhGeGeometrie geometrie = DataExtractor.BepaalGeometrie(Instantie);
                if (geometrie != null)
                {
                    Bitmap b = null;
                    geometrie = geometrie.Copy() as DhGeGeometrie;
                    if (geometrie.Snedes.Count > 0)
                    {
                        int snedeIndex = -1;
                        for (int i = 0; i < geometrie.Snedes.Count; i++)
                        {
                            if (geometrie.Snedes[i].GeefInfo("SnedeNaam").ToLower() == Snedenaam.ToLower())
                            {
                                snedeIndex = i;
                                break;
                            }
                        }
                        if (snedeIndex >= 0)
                        {
                            GebruikerSmaakType smaak = GebruikerSmaakType.Presentatie;
                            if (presentatie == false)
                            {
                                smaak = GebruikerSmaakType.Technisch;
                            }
                            b = DataExtractor.Bepaal2DModelMetHulplijn(geometrie.Snedes[snedeIndex], geometrie, Instantie, Breedte, Hoogte, schaal, smaak, KleurAchterMedium, ElementFilters.Alle);
                        }
                    }
                    if (b != null)
                    {
                        bmp = b;
                    }
                }
            }
            catch (CYMELIAException ex)
            {
                bmp = null;
                System.Diagnostics.Trace.Fail(string.Format("De wizard kon geen 2D CAD plaatje bepalen"), ex.Message);
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_BEREKEN2DCADPLAATJE, exception: ", DhDbLogSeverity.Error, ex.Message.Replace("\r\n", ""));
            }
            return bmp;
        }
        /// <summary>
        /// Prefers the 3D model, falls back to Model2D5 when the 3D model is null or empty, and
        /// only when neither has elements draws the first section in 2D. The 3D render always uses
        /// scale 0 and the Presentatie style, so schaal and presentatie only affect the section
        /// fallback.
        /// </summary>
        public Image BerekenCADPlaatje(int Width, int Height, bool Opruimen = false, int schaal = 0, bool presentatie=true)
        {
            Image bmp = null;
            if (Instantie == null)
            {
                return null;
            }
            try
            {
                DhGeGeometrie geometrie = DataExtractor.BepaalGeometrie(Instantie);
                if (geometrie != null)
                {
                    Bitmap b = null;
                    geometrie = geometrie.Copy() as DhGeGeometrie;
                    DhGe3DModel model = geometrie.Model3D;
                    if (model == null || model.Count == 0)
                    {
                        model = geometrie.Model2D5;
                    }
                    if (model != null && model.Count > 0)
                    {
                        b = DataExtractor.Bepaal3DModel(model, geometrie, Instantie, Width, Height, 0, GebruikerSmaakType.Presentatie, KleurAchterMedium, ElementFilters.Alle, null, null, false, false, Opruimen);
                        geometrie.Snedes.Clear();
                    }
                    else if (geometrie.Snedes.Count > 0)
                    {
                        String snedeNaam = geometrie.Snedes[0].GeefInfo("SnedeNaam");
                        // The first section is skipped when its lower-cased name equals
                        // cOverzichtsbladNaam; a section without a name is still drawn. Only the
                        // first section is ever tried.
                        if (String.IsNullOrEmpty(snedeNaam) || snedeNaam.ToLower() != cOverzichtsbladNaam)
                        {
                            GebruikerSmaakType smaak = GebruikerSmaakType.Presentatie;
                            if (presentatie == false)
                            {
                                smaak = GebruikerSmaakType.Technisch;
                            }
                            b = DataExtractor.Bepaal2DModel(geometrie.Snedes[0], geometrie, Instantie, Width, Height, schaal, smaak, KleurAchterMedium, ElementFilters.Alle, false, true);
                            geometrie.Snedes.RemoveRange(1, geometrie.Snedes.Count - 1);
                        }
                    }
                    if (b != null)
                    {
                        bmp = b;
                    }
                }
            }
            catch (CYMELIAException ex)
            {
                bmp = null;
                System.Diagnostics.Trace.Fail(string.Format("De wizard kon geen CAD plaatje bepalen"), ex.Message);
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_BEREKENCADPLAATJE, exception: ", DhDbLogSeverity.Error, ex.Message.Replace("\r\n", ""));
            }
            return bmp;
        }

        /// <summary>
        /// Same search, with the project warehouse (Zoektocht.ProjectMagazijn) as the model the new
        /// instance is created in.
        /// </summary>
        public InstantieResultaat WizardMaakInstantie(String Bot, List<String> DOTNamen, List<String> DONamen, bool zoekAlleDOs = false, bool nietZoekbareToestaan = false)
        {
            return WizardMaakInstantie(Bot, DOTNamen, DONamen, Zoektocht.ProjectMagazijn, zoekAlleDOs, nietZoekbareToestaan);
        }
        /// <summary>
        /// Same as the name-based shortcut: the GUID variant runs with the project warehouse as the
        /// target model.
        /// </summary>
        public InstantieResultaat WizardMaakInstantieGUID(String Bot, String DO1Naam, List<Guid> DOTNamen, List<Guid> DONamen, Guid Kenmerk, bool zoekAlleDOs = false, bool nietZoekbareToestaan = false)
        {
            return WizardMaakInstantieGUID(Bot, DO1Naam, DOTNamen, DONamen, Kenmerk, Zoektocht.ProjectMagazijn, zoekAlleDOs, nietZoekbareToestaan);
        }

        /// <summary>
        /// Finds an EBO through a company DO and one property value. It opens a fresh Zoektocht,
        /// selects the company DO, selects the property whose SysNaam and BOT trivial name match
        /// with a one-value range, and takes the first active EBO. meerdereGevonden reports whether
        /// more than one candidate came back, but the first one is still used. Returns null when
        /// the property or any EBO is missing.
        /// </summary>
        [Obsolete("Wordt niet langer door de ExterneWizardService-webservice aangeroepen. Op termijn zal deze methode verwijderd worden.")]
        public InstantieResultaat WizardMaakInstantieVoorBedrijfsEigenschap(String Bot,
            Guid bedrijfGuid,
            String zoekeigenschapnaam,
            String zoekeigenschapswaarde,
            DhInstantiesModel instantiesModel,
            out bool meerdereGevonden,
            bool nietZoekbareToestaan = false)
        {
            meerdereGevonden = false;
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG1", DhDbLogSeverity.Monitor, bedrijfGuid + "," + zoekeigenschapnaam + "," + zoekeigenschapswaarde);
            // Popularity cap passed to GeefActieveEBOs: 90 normally, 93 when nietZoekbareToestaan
            // is set. The property query further down always uses 90.
            Int32 maxPopulariteit = 90;
            if (nietZoekbareToestaan)
            {
                maxPopulariteit = 93;
            }

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG2", DhDbLogSeverity.Monitor, "WizardMaakInstantieVoorBedrijfsEigenschap " + Bot);
            List<DOInfo> alledos = new List<DOInfo>();
            List<EigInfo> alleeigs = new List<EigInfo>();
            List<BedrInfo> bedrijflijst = new List<BedrInfo>();
            DOInfo pdo = null;

            // The result object is reset before any search, so after a failed call
            // InstantieResultaat holds empty lists while the method returns null.
            this.InstantieResultaat = new InstantieResultaat();
            this.InstantieResultaat.EBOs = new List<LijstElement>();
            this.InstantieResultaat.Kenmerken = new List<LijstElement>();
            this.InstantieResultaat.EBOGeselecteerd = 0;
            this.InstantieResultaat.KenmerkGeselecteerd = 0;


            // An open session from an earlier call is closed before the new one replaces it.
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
            }
            Zoektocht = new Zoektocht();

	        List<BOTInfo> botLijst = GeefBOTs();
            // BOTLijst is replaced only when the filtered GeefBOTs list differs from the session's
            // list in count or in members.
            if (botLijst.Count != Zoektocht.BOTLijst.Count || !botLijst.TrueForAll(PredBOT => Zoektocht.BOTLijst.Contains(PredBOT)))
            {
                Zoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
            }
           
            pdo = DOInfo.DOBijDOID[bedrijfGuid] as DOInfo;

            var dosel = new DOSel(pdo, pdo.SysNaam, false);
            var bots = botLijst.ConvertAll(ConvBOT => ConvBOT.ID);

	        Zoektocht.SelecteerDO(dosel);
            DhItemClassificatie discAlle = new DhItemClassificatie();
            // Switches on each discipline of ResultaatController.cAlleDisciplines, so
            // GeefActieveEigs sees properties of every discipline.
            foreach (eItemClassificatieType ResultaatManagerAlleDisciplinesItem in ResultaatController.cAlleDisciplines)
            {
                if (!discAlle[ResultaatManagerAlleDisciplinesItem])
                {
                    discAlle[ResultaatManagerAlleDisciplinesItem] = true;
                }
            }

            var actieveEigenschappen = Zoektocht.GeefActieveEigs(bots, 90, discAlle);

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG3", DhDbLogSeverity.Monitor, "aantal eigenschappen gevonden: " + actieveEigenschappen.Count);

            EigInfo gevondenEigenschap = null;
            // There is no break, so when several properties match both name and BOT, the last one
            // in the list wins.
            foreach (EigInfo test in actieveEigenschappen)
            {
                if (test.SysNaam == zoekeigenschapnaam && test.BOT.TrivNaam == Bot)
                {
                    gevondenEigenschap = test;
                }
            }

            if (gevondenEigenschap == null)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG4", DhDbLogSeverity.Monitor, "eigenschap: " + zoekeigenschapnaam + "niet gevonden");
                return null;
            }

            // A list range holding only the search value is the selection criterion for the
            // property.
            var bereik = new DhBereikLijst();
			bereik.Waarden.Add(zoekeigenschapswaarde);

            var eigenschap = new EigSel(new List<EigInfo>() { gevondenEigenschap }, zoekeigenschapnaam,
            bereik, new List<Tuple<Guid, Int32>>(), new List<Tuple<Guid, Int32>>(), false);
            var eigInfos = new List<EigInfo>() { gevondenEigenschap };

            var soortDOSDos = Zoektocht.GeefSoortDOsVoorEigInfos(eigInfos);
            // Keeps only the DO-kind tuples whose second value is at most 1.
            soortDOSDos.RemoveAll(a=> a.Item2 >1);
            eigenschap.SoortDOSelectedItems = soortDOSDos;

            Zoektocht.SelecteerEig(eigenschap);

            InstantieResultaat.doSel = dosel;
            var ebos = Zoektocht.GeefActieveEBOs(bots, maxPopulariteit);

            // Only the first EBO of the first group is offered and marked as selected; its kenmerk
            // DO's SysNaam becomes the only kenmerk entry.
            if (ebos.Count >= 1 && ebos[0].EBOs.Count >= 1)
            {
                var element = new LijstElement();
				element.Index = 0;
                element.Waarde = ebos[0].EBOs[0].ToString();
                this.InstantieResultaat.EBOs.Add(element);

                this.InstantieResultaat.EBOGeselecteerd = 0;
                var element2 = new LijstElement();
                element2.Index = 0;
                element2.Waarde = ebos[0].EBOs[0].KenmerkDO.SysNaam;
                this.InstantieResultaat.Kenmerken.Add(element2);
                this.InstantieResultaat.EBOInfo = ebos[0].EBOs[0];

                meerdereGevonden = ebos.Count > 1 || ebos[0].EBOs.Count > 1;
                if (meerdereGevonden)
                {
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG5", DhDbLogSeverity.Error, "Meerdere EBOs gevonden");
                }
                else
                {
                    DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG6", DhDbLogSeverity.Monitor, "Precies 1 ebo gevonden");
                }

                // Index 0, which is the first EBO of the first group, is the one created.
                return WizardMaakInstantieIntern(instantiesModel, ebos, ebos[0].EBOs.ToList(), 0);
            }    
            else
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINVOORBEDREIG7", DhDbLogSeverity.Monitor, "ebo niet gevonden");
                // On no match the session is closed and set to null, so later calls start without
                // an open session.
                if (Zoektocht != null)
                {
                    Zoektocht.SluitSessie();
                    Zoektocht = null;
                }
                return null;
            }

        }
        
        /// <summary>
        /// Zet een bestaande (ongewijzigde) instantie in het werkmodel als de in behandeling zijnde instantie
        /// </summary>
        public void WizardZetInstantie(DhInstantie instantie)
        {
            // Null is ignored. The instance is marked changed and its id recorded as created by
            // this wizard. The source instance, the flags and the cached image path are left
            // unchanged.
            if (instantie == null)
            {
                return;
            }
            instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            VoegToeAanWerkModel(instantie);
            mWerkInstantie = instantie;
        }

        #region Bereiken

        /// <summary>
        /// is waarde een double?          
        /// </summary>
        private DhBereikRegel MaakBereik(double waarde, EigInfo eigenschap)
        {
            // Builds the closed interval [waarde, waarde], an exact-match range. NaN puts an empty
            // string at both ends instead. Example: 2.5 gives Minimum 2.5 and Maximum 2.5, both
            // inclusive.
            var bereik = new DhBereikInterval();

            var interval = bereik as DhBereikInterval;

            object o = null;

            if (!Double.IsNaN(waarde)) { o = (double)waarde; }
            else { o = ""; }

            interval.Minimum = o;
            interval.InclusiefMinimum = true;
            interval.Maximum = o;
            interval.InclusiefMaximum = true;

            return bereik;
        }

        /// <summary>
        /// is waarde een integer?          
        /// </summary>
        private DhBereikRegel MaakBereik(int waarde, EigInfo eigenschap)
        {
            // Same exact-match interval for an int. Example: 3 gives [3, 3], with both ends
            // inclusive.
            var bereik = new DhBereikInterval();

            var interval = bereik as DhBereikInterval;

            object o = null;

            o = (int) waarde;

            interval.Minimum = o;
            interval.InclusiefMinimum = true;
            interval.Maximum = o;
            interval.InclusiefMaximum = true;

            return bereik;
        }

        /// <summary>
        /// is waarde een string?         
        /// </summary>

        private DhBereikRegel MaakBereik(string waarde,EigInfo eigenschap)
        {
            // A list range with one entry matches exactly that string.
            var bereik = new DhBereikLijst();

            var lijst = bereik as DhBereikLijst;
            lijst.Waarden.Add(waarde);

            return bereik;
        }

        /// <summary>
        /// A list range with one entry, holding the bool value.
        /// </summary>
        private DhBereikRegel MaakBereik(bool waarde, EigInfo eigenschap)
        {
            var bereik = new DhBereikLijst();

            var lijst = bereik as DhBereikLijst;
            lijst.Waarden.Add(waarde);

            return bereik;
        }
        /// <summary>
        /// is waarde een datum?         
        /// </summary>

        private DhBereikRegel MaakBereik(DateTime van, DateTime? tot, EigInfo eigenschap)
        {
            // With tot given, builds an inclusive interval from van to tot; without it, a
            // one-entry list holding van. GeefZoekOpEigenschappen always passes null for tot, so
            // dates are matched as single values there.
            if (tot != null)
            {
                var bereik = new DhBereikInterval();

                var interval = bereik as DhBereikInterval;

                interval.Minimum = van;
                interval.Maximum = tot;

                interval.InclusiefMinimum = true;
                interval.InclusiefMaximum = true;

                return bereik;
            }
            else
            {
                var bereik = new DhBereikLijst();

                var lijst = bereik as DhBereikLijst;
                lijst.Waarden.Add(van);

                return bereik;
            }

        }
        /// <summary>
        /// is waarde een kleur?          
        /// </summary>
        private DhBereikRegel MaakBereik(DhKleur waarde, EigInfo eigenschap)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Maak een classificatie met alle mogelijke parameters aangeschakeld, voor gebruik in oa ZoekGeavanceerd
        /// </summary>
        /// <returns></returns>
        private DhItemClassificatie MaakAlleClassificaties()
        {
            // Each discipline of ResultaatController.cAlleDisciplines is switched on once; the
            // result is used as the active classification during GeefZoekOpEigenschappen.
            var allecls = new DhItemClassificatie();
            foreach (eItemClassificatieType ResultaatManagerAlleDisciplinesItem in ResultaatController.cAlleDisciplines)
            {
                if (!allecls[ResultaatManagerAlleDisciplinesItem])
                {
                    allecls[ResultaatManagerAlleDisciplinesItem] = true;
                }
            }
			return allecls;
        }

        /// <summary>
        /// Runs an advanced search on its own ZoekController and returns one list. It first holds a
        /// row per active property with the values found for it, then either one descriptive row
        /// for the single remaining EBO or one row per remaining EBO. Each alleZoekDOs entry may
        /// hold several '|'-separated GUIDs. eigenschappenLijst supplies property GUIDs in Id and
        /// values in Waarde, which become exact-match criteria.
        /// </summary>
        public List<WizardEigenschap> GeefZoekOpEigenschappen(List<String> alleZoekDOs, List<WizardEigenschap> eigenschappenLijst, DhDbKlasseEnum eigItemKlasseEnum, bool nietZoekbareToestaan = false, bool testAfstandTotBron = false)
        {
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GeefZoekOpEigenschappen", DhDbLogSeverity.Monitor, alleZoekDOs + "," + eigenschappenLijst);

            // Popularity cap for GeefActieveEBOs: 90 normally, 93 when nietZoekbareToestaan is
            // set.
            Int32 maxPopulariteit = 90;
            var resultaat = new List<WizardEigenschap>();

            if (nietZoekbareToestaan)
            {
                maxPopulariteit = 93;
            }

            // Any open instance-creation session is closed; the search itself runs on zc.
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
            }

            ZoekController zc = new ZoekController(true, true);

            var bots = GeefBOTs().ConvertAll(ConvBOT => ConvBOT.ID);

            var DOGuids = new List<Guid>();
			foreach (var zoekdo in alleZoekDOs)
            {
                var zoekdos = zoekdo.Split('|');
                foreach (var DOStr in zoekdos)
                {
                    try
                    {
                        Guid test;
                        // Only valid GUID strings are used; other parts are skipped, and the
                        // try/catch swallows any exception from the conversion.
                        if (Guid.TryParse(DOStr, out test))
                        {
                            DOGuids.Add(new Guid(DOStr));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
           
            // Each GUID is looked up in DOInfo.DOBijDOID and selected on zc as a one-element DO
            // selection, one after another.
            foreach (Guid DOGuid in DOGuids)
            {
                var dolijst = new List<DOSel>();

                DOInfo pdo = DOInfo.DOBijDOID[DOGuid] as DOInfo;
                dolijst.Add(new DOSel(pdo, pdo.SysNaam, false));
                zc.SelecteerDOs(dolijst, true);
            }

            //Wanneer testAfstanttotBron true is, mogen de non-kenmerk DO's niet direct uit de BOT hebben dat zij op de bron kunnen worden geplaatst.
            //Wanneer een DO niet direct in de bron kan worden geplaatst moet in ieder geval een enkele DO waarop de bron kan worden geplaatst
            //worden gedefinieerd. Dit onderstaande blok filtert ebo's van de BOT's waarvan de afstandTotBron anders is dan defualt (0)
            if (testAfstandTotBron)
            {
                // A BOT id is removed as soon as one of its active EBOs has AfstandTotBron other
                // than 0. Removing an id that is already gone does nothing, so several such EBOs
                // of one BOT are harmless.
                foreach (var ebo in zc.GeefActieveEBOs(bots, maxPopulariteit))
                {
                    if (ebo.AfstandTotBron != 0)
                    {
                        bots.Remove(ebo.BOT.ID);
                    }
                }
            }

            // bots2 receives the ids of the active DOs whose DOT class enum equals
            // eigItemKlasseEnum. These ids feed both the DO-kind tuples and GeefEigInfoSub below.
            var actieveDOs = zc.GeefActieveDOs(bots);
            var bots2 = new List<Guid>();
            foreach (DOInfo doInfo in actieveDOs)
            {
                if (doInfo.DOT.KlasseEnum == eigItemKlasseEnum)
                {
                    bots2.Add(doInfo.ID);
                }
            }

            DhItemClassificatie discAlle = MaakAlleClassificaties();
            //create bereiken
            var zoekGeavanceerde = new List<Tuple<Guid,object>>();
            foreach (WizardEigenschap zoekGeavanceerdeItem in eigenschappenLijst)
            {
                try
                {
                    Guid test;
                    // Rows whose Id is not a GUID are dropped. Waarde is kept as the raw object
                    // and is later cast to the property's value type, so its runtime type must
                    // match that type.
                    if (Guid.TryParse(zoekGeavanceerdeItem.Id, out test))
                    {
                        zoekGeavanceerde.Add(new Tuple<Guid, object>(new Guid(zoekGeavanceerdeItem.Id), zoekGeavanceerdeItem.Waarde));
                    }
                }
                catch (Exception)
                {
                }
            }
            //zoekGeavanceerde staat nu klaar
            var windowCloseForVeel = false;
            // The global active classification is switched to all disciplines for the property and
            // EBO queries, and the saved value is restored after the EBO rows are built.
            var origActieveClassificatie = ResultaatController.ActieveClassificatie;
            ResultaatController.ActieveClassificatie = discAlle;
                    
            var eigenschappenMetPassendeBots = zc.GeefActieveEigs(bots);
                        
            var soortDosGuidInt32tuple = new List<Tuple<Guid, Int32>>();
            
            //En deze op zoekDOs zelf pin zoeken
            foreach (Guid bot2Id in bots2)
            {
                // Every DO in bots2 is paired with 1; the list and a copy of it are passed as the
                // two DO-kind arguments of each EigSel.
                soortDosGuidInt32tuple.Add(new Tuple<Guid, Int32>(bot2Id, 1));
            }

            var soortDosGuidInt32tuple2 = soortDosGuidInt32tuple.Select(x => x).ToList();
            var actieveDOStelling = zc.GeefActieveDOs(bots);
	        bool laatstDO;
            // For each criterion, every active property with the same GUID gets a range from the
            // MaakBereik overload for its value type and is selected on zc. Example: a DhInt
            // property with Waarde 3, boxed as int, gives the interval [3, 3]. A value of a
            // different runtime type throws InvalidCastException at the cast, and other value
            // types keep an empty DhBereikInterval.
            foreach (Tuple<Guid, object> zoekGeavanceerdeItem in zoekGeavanceerde)
            {
                foreach (EigInfo eig2 in eigenschappenMetPassendeBots)
                {
                    if (eig2.ID == zoekGeavanceerdeItem.Item1)
                    {
                        var testeigs = new List<EigInfo>();
                        testeigs.Add(eig2);
                        DhBereikRegel bereik = new DhBereikInterval();

                        if (eig2.Waardetype == eItemWaardeType.DhDouble)
                        {
                            bereik = MaakBereik((double)zoekGeavanceerdeItem.Item2, eig2);
                        }   
                        else if (eig2.Waardetype == eItemWaardeType.DhInt)
                        {
                            bereik = MaakBereik((int)zoekGeavanceerdeItem.Item2, eig2);
                            
                        }
                        else if (eig2.Waardetype == eItemWaardeType.DhString)
                        {
                            bereik = MaakBereik((string)zoekGeavanceerdeItem.Item2, eig2);
                        }
                        else if (eig2.Waardetype == eItemWaardeType.DhDatum)
                        {
                            bereik = MaakBereik((DateTime)zoekGeavanceerdeItem.Item2, null, eig2);
                        }
                        else if (eig2.Waardetype == eItemWaardeType.DhKleur)
                        {
                            bereik = MaakBereik((DhKleur)zoekGeavanceerdeItem.Item2, eig2);
                        }
                        
                        var eigsel = new EigSel(testeigs, eig2.SysNaam, bereik, soortDosGuidInt32tuple, soortDosGuidInt32tuple2, true);

                        zc.SelecteerEig(eigsel);
                                    
                    }
                }
            }

            // One row per active property: Id, name, type and unit, with Waarde holding the values
            // found for the bots2 DOs joined by '|'. Example: values 10, 20 and 30 give
            // '10|20|30'. An empty result makes First() throw, and that exception, like any other,
            // is stored as the row's value with type DhString.
            foreach (EigInfo eigenschap in eigenschappenMetPassendeBots)
            {
                WizardEigenschap info = new WizardEigenschap();
                info.Id = eigenschap.ID.ToString();
                info.Naam = eigenschap.SysNaam;
                info.Type = eigenschap.Waardetype;
                info.Eenheid = eigenschap.Eenheid;
                String waarden = "";

                try
                {
                    var eigInfoSub = zc.GeefEigInfoSub(eigenschap.DOT.KlasseEnum, eigenschap.ID, bots2, windowCloseForVeel);
                    int aantal = eigInfoSub.Count;
                    var entr = eigInfoSub.First() as DhDbDatabaseEigenschapInfo;
                    if ((entr != null) && entr.WaardenLijst != null && entr.WaardenLijst.Count != 0)
                    {
                        for (int j = 0; j < entr.WaardenLijst.Count; j++)
                        {
                            waarden += entr.WaardenLijst[j].Waarde.ToString();
                            waarden += "|";
                        }
                        waarden = waarden.TrimEnd('|');
                        info.Waarde = waarden;
                    }

                }
                catch (Exception ex)
                {
                    info.Waarde = ex.Message;
                    info.Type = eItemWaardeType.DhString;
                }

                resultaat.Add(info);

            }
            actieveDOs = zc.GeefActieveDOs(bots);
            laatstDO = (actieveDOs.Count == 1);

            var ebos = zc.GeefActieveEBOs(bots, maxPopulariteit);

            var list = new List<EBOVerzInfo.EBOInfo>();
            // EBOs are sorted by zc before filtering, so the per-EBO rows come out in that order.
            zc.Sorteer(ebos);
            foreach (var verz in ebos)
            {
                foreach (var ebo in verz.EBOs)
                {
                    // Keeps EBOs with AfstandTotBron of at most 0 and a popularity other than 88,
                    // 89 and 90.
                    if (ebo.AfstandTotBron <= 0 && ebo.Populariteit != 88 && ebo.Populariteit != 90 && ebo.Populariteit != 89)
                    {
                        list.Add(ebo);
                    }
                }
            }

            // A single remaining EBO is described as 'BOT:<name>|' followed by one entry per DO:
            // 'DO:' for ordinary DOs and 'KM:' for kenmerk DOs, in the form '<DOT name>?<DO
            // name>|'. Example: 'BOT:B|DO:T1?D1|KM:T2?D2|'. Several EBOs are listed with their
            // ToString() text instead.
            if (list.Count == 1)
            {
                var ebo = list.First();

                var info = new WizardEigenschap();
                info.Id = ebo.EBOID.ToString();
                info.Naam = ebo.EBOID.ToString();
                info.Type = eItemWaardeType.DhString;
                string waarden = "";
                waarden += "BOT:" + ebo.BOT.TrivNaam + "|";
                foreach (var ebodo in ebo.GeefDOs())
                {
                    if (!ebodo.DOT.IsKenmerk)
                    {
                        waarden += "DO:";
                    }
                    else
                    {
                        waarden += "KM:";
                    }
                    waarden += ebodo.DOT.TrivNaam;
                    waarden += "?";
                    waarden += ebodo.SysNaam;
                    waarden += "|";
                }
                info.Waarde = waarden;
                resultaat.Add(info);
            }
            else
            {
                foreach (var ebo in list)
                {
                    var info = new WizardEigenschap();
                    info.Id = ebo.EBOID.ToString();
                    info.Naam = ebo.EBOID.ToString();
                    info.Type = eItemWaardeType.DhString;
                    info.Waarde = ebo.ToString();

                    resultaat.Add(info);
                }
            }

            // Restores the classification saved above and closes zc.
            ResultaatController.ActieveClassificatie = origActieveClassificatie;
            zc.SluitSessie();

            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
                Zoektocht = null;
            }

            return resultaat;
        }

        /// <summary>
        /// Adds an instance to the project warehouse from a WUID string, marks it changed, records
        /// its id and makes it the working instance. Returns true unless an exception is thrown.
        /// </summary>
        public bool WizardMaakInstantieViaWuid(String WuidString)
        {
            InstantieResultaat resultaat = new InstantieResultaat();
            DhInstantie instantie;
            Zoektocht.ProjectMagazijn.VoegWuidStringToe(WuidString, out instantie);
            instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            VoegToeAanWerkModel(instantie);
            mWerkInstantie = instantie;
            return true;
        }

       
        
        /// <summary>
        /// Opbouwfunctiewistwaar. belangrijk!
        /// </summary>
        public InstantieResultaat WizardMaakInstantie(String Bot, List<String> DOTNamen, List<String> DONamen, DhInstantiesModel instantiesModel, bool zoekAlleDOs = false, bool nietZoekbareToestaan = false)
        {
            // Creates a new instance from names. It finds a starting DO, opens a fresh Zoektocht
            // with that DO selected, and walks the active EBOs of that DO's BOT for a group whose
            // non-kenmerk DOs all match the given DOT and DO pairs and whose kenmerk DO matches
            // the 'kenmerk' pair. DOTNamen and DONamen are parallel lists: DOTNamen must not be
            // empty and DONamen must be at least as long. Returns null when nothing matches.
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST1", DhDbLogSeverity.Monitor, "-");
            Int32 maxPopulariteit = 90;
            if (nietZoekbareToestaan)
            {
                maxPopulariteit = 93;
            }

            String s = Bot + " ";
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                s = s + DOTNamen[i] + "=" + DONamen[i];
                if (i < DOTNamen.Count - 1)
                {
                    s += ", ";
                }
            }

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST2", DhDbLogSeverity.Monitor, Bot + " " + s);
            List<DOInfo> alledos = new List<DOInfo>();
            List<EigInfo> alleeigs = new List<EigInfo>();
            List<BedrInfo> bedrijflijst = new List<BedrInfo>();
            DOInfo pdo = null;
            this.InstantieResultaat = new InstantieResultaat();
            this.InstantieResultaat.EBOs = new List<LijstElement>();
            this.InstantieResultaat.Kenmerken = new List<LijstElement>();
            this.InstantieResultaat.EBOGeselecteerd = 0;
            this.InstantieResultaat.KenmerkGeselecteerd = 0;

            // DO1Waarde, the DO name of the first pair, is the value given to the DO selection,
            // whichever DO is actually found.
            String DO1Naam = DOTNamen[0];
            String DO1Waarde = DONamen[0];
            String KenmerkNaam = String.Empty;
            // The DO name paired with a DOT named 'kenmerk', in any case, picks the kenmerk.
            // Without such a pair KenmerkNaam stays empty.
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                if (DOTNamen[i].ToLowerInvariant() == "kenmerk")
                {
                    KenmerkNaam = DONamen[i];
                    break;
                }
            }

            // Finds the starting DO. Pairs with DOT 'kenmerk', an empty DO name or a single space
            // are skipped. The first DO in DOInfo.DOBijDOID whose name, DOT name and BOT name all
            // equal the pair, ignoring case, is taken. Without zoekAlleDOs the loop stops after
            // the first pair it checks, found or not; with it, further pairs are tried until one
            // is found.
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                String sw = DONamen[i];
                String sv = DOTNamen[i];
                if (sv.ToLowerInvariant() == "kenmerk") { continue; }
                if (sw.Length == 0) { continue; }
                if (sw.Length == 1)
                {
                    if (sw == " ") { continue; } //We gaan niet op 1 spatie zoeken 
                }
                foreach (DOInfo doInfo in DOInfo.DOBijDOID.Values)
                {
                    if (doInfo.SysNaam.ToLowerInvariant() == sw.ToLowerInvariant() &&
                       doInfo.DOT.TrivNaam.ToLowerInvariant() == sv.ToLowerInvariant() &&
                       doInfo.DOT.BOT.TrivNaam.ToLowerInvariant() == Bot.ToLowerInvariant())
                    {
                        pdo = doInfo;
                        break;
                    }
                }
                if ((zoekAlleDOs) && (pdo == null))
                {
                    continue;
                }
                break;
            }
            // Without a starting DO no session is opened and null is returned, with
            // InstantieResultaat already reset.
            if (pdo == null)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST3", DhDbLogSeverity.Monitor, "DO1Naam niet gevonden");
                return null;
            }
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
            }
            Zoektocht = new Zoektocht();
	        List<BOTInfo> botLijst = GeefBOTs();
            if (botLijst.Count != Zoektocht.BOTLijst.Count || !botLijst.TrueForAll(PredBOT => Zoektocht.BOTLijst.Contains(PredBOT)))
            {
                Zoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
            }
            var dosel = new DOSel(pdo, DO1Waarde, false);
	        Zoektocht.SelecteerDO(dosel);

            this.InstantieResultaat.doSel = dosel;
            List<Guid> botList = new List<Guid>();
            botList.Add(pdo.DOT.BOT.ID);
            // Only EBOs of the starting DO's BOT are requested.
            List<EBOVerzInfo> EBOs = Zoektocht.GeefActieveEBOs(botList, maxPopulariteit);

            foreach (EBOVerzInfo ebo in EBOs)
            {
                // EBOMatch requires every non-kenmerk DO of the group to have a pair with its DOT
                // name and the same DO name; extra pairs are allowed.
                if (EBOMatch(ebo.NonKenmerkDOs, DOTNamen, DONamen))
                {
                    LijstElement EBOelement = new LijstElement();
                    EBOelement.Index = 0;
                    EBOelement.Waarde = ebo.ToString();
                    this.InstantieResultaat.EBOs.Add(EBOelement);

                    this.InstantieResultaat.EBOGeselecteerd = 0;

                    //Alle Kenmerken tonen 
                    List<EBOVerzInfo.EBOInfo> alleKenmerken = new List<EBOVerzInfo.EBOInfo>(ebo.EBOs);
                    int kenmerkIndex = 0;
                    int gevondenIndex = -1;
                    foreach (var kenmerkEbo in alleKenmerken)
                    {
                        LijstElement kenmerkElement = new LijstElement();
                        kenmerkElement.Index = kenmerkIndex;
                        kenmerkElement.Waarde = kenmerkEbo.KenmerkDO.SysNaam;
                        this.InstantieResultaat.Kenmerken.Add(kenmerkElement);
                        if (kenmerkEbo.KenmerkDO.SysNaam.ToLowerInvariant() == KenmerkNaam.ToLowerInvariant())
                        {
                            gevondenIndex = kenmerkIndex;
                            this.InstantieResultaat.EBOInfo = kenmerkEbo;
                            break;
                        }
                        kenmerkIndex++;
                    }
                    if (gevondenIndex != -1)
                    {
                        // The first group whose kenmerk matches wins; its EBOInfo was stored in
                        // InstantieResultaat just before the break.
                        return WizardMaakInstantieIntern(instantiesModel, EBOs, alleKenmerken, gevondenIndex);
                    }
                    else
                    {
                        //kenmerk niet gevonden
                        DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST4", DhDbLogSeverity.Monitor, "kenmerk niet gevonden");
                    }
                }
            }
            // No group matched, so the session is closed and set to null, and null is returned.
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
                Zoektocht = null;
            }
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST5", DhDbLogSeverity.Monitor, " ebo van Bot: " + Bot + " niet gevonden");
            return null;
        }


        /// <summary>
        /// Opbouwfunctiewistwaar. belangrijk!
        /// </summary>
        public InstantieResultaat WizardMaakInstantieGUID(String Bot, String DO1Naam, List<Guid> DOTNamen, List<Guid> DONamen, Guid Kenmerk, DhInstantiesModel instantiesModel, bool zoekAlleDOs = false, bool nietZoekbareToestaan = false)
        {
            // Same flow as WizardMaakInstantie, but DOTs, DOs and the kenmerk are given as GUIDs
            // and compared by id, while the BOT is still compared by trivial name. DO1Naam is only
            // the value given to the DO selection. Pairs whose DO id is Guid.Empty are skipped.
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST1", DhDbLogSeverity.Monitor, "-");
            Int32 maxPopulariteit = 90;
            if (nietZoekbareToestaan)
            {
                maxPopulariteit = 93;
            }
            

            String s = Bot + " ";
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                s = s + DOTNamen[i].ToString() + "=" + DONamen[i].ToString();
                if (i < DOTNamen.Count - 1)
                {
                    s += ", ";
                }
            }

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST2", DhDbLogSeverity.Monitor, Bot + " " + s);
            List<DOInfo> alledos = new List<DOInfo>();
            List<EigInfo> alleeigs = new List<EigInfo>();
            List<BedrInfo> bedrijflijst = new List<BedrInfo>();
            DOInfo pdo = null;
            this.InstantieResultaat = new InstantieResultaat();
            this.InstantieResultaat.EBOs = new List<LijstElement>();
            this.InstantieResultaat.Kenmerken = new List<LijstElement>();
            this.InstantieResultaat.EBOGeselecteerd = 0;
            this.InstantieResultaat.KenmerkGeselecteerd = 0;

            for (int i = 0; i < DOTNamen.Count; i++)
            {
                Guid sw = DONamen[i];
                Guid sv = DOTNamen[i];
                if (sw == Guid.Empty) { continue; }
                foreach (DOInfo doInfo in DOInfo.DOBijDOID.Values)
                {
                    if (doInfo.ID == sw &&
                       doInfo.DOT.ID == sv &&
                       doInfo.DOT.BOT.TrivNaam.ToLowerInvariant() == Bot.ToLowerInvariant())
                    {
                        pdo = doInfo;
                        break;
                    }
                }
                if ((zoekAlleDOs) && (pdo == null))
                {
                    continue;
                }
                break;
            }
            if (pdo == null)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST3", DhDbLogSeverity.Monitor, "DO1Naam niet gevonden");
                return null;
            }
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
            }
            Zoektocht = new Zoektocht();
            List<BOTInfo> botLijst = GeefBOTs();
            if (botLijst.Count != Zoektocht.BOTLijst.Count || !botLijst.TrueForAll(PredBOT => Zoektocht.BOTLijst.Contains(PredBOT)))
            {
                Zoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
            }
            var dosel = new DOSel(pdo, DO1Naam, false);
            Zoektocht.SelecteerDO(dosel);
            this.InstantieResultaat.doSel = dosel;
            List<Guid> botList = new List<Guid>();
            botList.Add(pdo.DOT.BOT.ID);
            List<EBOVerzInfo> EBOs = Zoektocht.GeefActieveEBOs(botList, maxPopulariteit);

            foreach (EBOVerzInfo ebo in EBOs)
            {
                if (EBOMatch(ebo.NonKenmerkDOs, DOTNamen, DONamen))
                {
                    LijstElement EBOelement = new LijstElement();
                    EBOelement.Index = 0;
                    EBOelement.Waarde = ebo.ToString();
                    this.InstantieResultaat.EBOs.Add(EBOelement);

                    this.InstantieResultaat.EBOGeselecteerd = 0;

                    //Alle Kenmerken tonen 
                    List<EBOVerzInfo.EBOInfo> alleKenmerken = new List<EBOVerzInfo.EBOInfo>(ebo.EBOs);
                    int kenmerkIndex = 0;
                    int gevondenIndex = -1;
                    foreach (var kenmerkEbo in alleKenmerken)
                    {
                        LijstElement kenmerkElement = new LijstElement();
                        kenmerkElement.Index = kenmerkIndex;
                        kenmerkElement.Waarde = kenmerkEbo.KenmerkDO.SysNaam;
                        this.InstantieResultaat.Kenmerken.Add(kenmerkElement);
                        // Here the kenmerk is matched on KenmerkDO.ID.
                        if (kenmerkEbo.KenmerkDO.ID == Kenmerk)
                        {
                            gevondenIndex = kenmerkIndex;
                            this.InstantieResultaat.EBOInfo = kenmerkEbo;
                            break;
                        }
                        kenmerkIndex++;
                    }
                    if (gevondenIndex != -1)
                    {
                        return WizardMaakInstantieIntern(instantiesModel, EBOs, alleKenmerken, gevondenIndex);
                    }
                    else
                    {
                        //kenmerk niet gevonden
                        DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST4", DhDbLogSeverity.Monitor, "kenmerk niet gevonden");
                    }
                }
            }
            if (Zoektocht != null)
            {
                Zoektocht.SluitSessie();
                Zoektocht = null;
            }
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WIZMAAKINST5", DhDbLogSeverity.Monitor, " ebo van Bot: " + Bot + " niet gevonden");
            return null;
        }


        /// <summary>
        /// Common end of the creating searches. It creates the instance for
        /// EBOKenmerk[gevondenIndex] in instantiesModel (or the project warehouse when that is
        /// null) and makes it the working instance. It flags the instance as new, stores the chosen
        /// index and both EBO lists, and builds ZoekuitkomstInfo from the session's undo list, so
        /// Zoektocht must be non-null here.
        /// </summary>
        private InstantieResultaat WizardMaakInstantieIntern(DhInstantiesModel instantiesModel, List<EBOVerzInfo> EBOsNietKenmerk, List<EBOVerzInfo.EBOInfo> EBOKenmerk, int gevondenIndex)
        {
            CADPlaatje = "";
            InstantieIsNieuw = true;
            mWerkInstantie = MaakInstantie(EBOKenmerk[gevondenIndex], instantiesModel);
            this.InstantieResultaat.KenmerkGeselecteerd = gevondenIndex;
            this.InstantieResultaat.EBOsNietKenmerk = EBOsNietKenmerk;
            this.InstantieResultaat.EBOKenmerk = EBOKenmerk;
            ZoekuitkomstInfo = new ZoekuitkomstInfo(Instantie, new Zoekgeschiedenis(Zoektocht.UndoLijst));
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_WizardMaakInstantieIntern", DhDbLogSeverity.Monitor, "ok");
            return this.InstantieResultaat;
        }

        /// <summary>
        /// Reports the current filling of opbouw items: one row per opbouw item whose relation
        /// holds exactly one instance, with that instance's DOs as a single WizardEBO. '*' covers
        /// the filled opbouw items of the working instance, 'A#B#*' those of the instance linked by
        /// A#B, and any other path one item.
        /// </summary>
        public List<WizardOpbouwEigenschap> GeefOpbouw(List<String> Lijst)
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            List<WizardOpbouwEigenschap> lst = new List<WizardOpbouwEigenschap>();
            foreach (String Opbouw in Lijst)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFOPBOUW1", DhDbLogSeverity.Monitor, "GeefOpbouw " + Opbouw);
                if (Opbouw.CompareTo("*") == 0)
                {
                    List<DhItemOpbouw> opbouwItems = GeefOpbouwItems();
                    if (opbouwItems != null && opbouwItems.Count > 0)
                    {
                        foreach (DhItemOpbouw opbouwItem in opbouwItems)
                        {
                            GeefOpbouwItemResultaat(lst, opbouwItem, "");
                        }
                    }
                    continue;
                }
                else
                {
                    List<String> elementenIn = Opbouw.Split(EIGENSCHAP_SEPARATOR[0]).ToList<string>();
                    // For a wildcard, rows use the request minus its final '*' as prefix. Example:
                    // 'A#*' gives row names 'A#<item>'.
                    if (elementenIn[elementenIn.Count - 1] == "*")
                    {
                        // Wildcard
                        elementenIn.RemoveAt(elementenIn.Count - 1); // Het * eraf moeten we even smokkelen. Elders in CYMELIA wordt dat echter impliciet wel afgehandeld. Hier dus niet!
                        DhItemOpbouw opbouwItem = GeefItem(Instantie, elementenIn, false) as DhItemOpbouw;
                        if ((opbouwItem != null) && (opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count == 1))
                        {
                            // Er verwijst één item hier naar.
                            Guid id = (opbouwItem.Waarde as DhRelatie)[0];
                            DhInstantie iopb = Instantie.Model[id] as DhInstantie;
                            if (iopb != null)
                            {
                                List<DhItemOpbouw> opbouwItems = GeefOpbouwItems(iopb);
                                if (opbouwItems != null && opbouwItems.Count > 0)
                                {
                                    foreach (DhItemOpbouw subItem in opbouwItems)
                                    {
                                        GeefOpbouwItemResultaat(lst, subItem, Opbouw.Substring(0, Opbouw.Length - 1));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a path without a wildcard, the item is found through GeefOpbouwItem
                        // and the row keeps the path's prefix. Example: 'A#B' gives 'A#B' again,
                        // and 'B' gives 'B'.
                        DhItemOpbouw opbouwItem = GeefOpbouwItem(Instantie, elementenIn) as DhItemOpbouw;
                        if (opbouwItem == null)
                        {
                            DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFOPBOUW2", DhDbLogSeverity.Error, " GeefMogelijkeOpbouw " + Opbouw + ": item niet gevonden");
                            continue;
                        }

                        elementenIn.RemoveAt(elementenIn.Count - 1);
                        String prefix = string.Join(EIGENSCHAP_SEPARATOR, elementenIn);
                        if (!String.IsNullOrEmpty(prefix))
                        {
                            prefix += EIGENSCHAP_SEPARATOR;
                        }
                        GeefOpbouwItemResultaat(lst, opbouwItem, prefix);
                    }
                }
            }

            return lst;
        }

        /// <summary>
        /// Lists, for every opbouw item of the working instance, all EBOs a ZoekController offers
        /// for it. Each becomes a WizardEBO with a 'BOT' entry, the non-kenmerk DOs and the kenmerk
        /// DO. The controller starts from the grandparent of the item's warehouse source and
        /// searches every BOT of BOTInfo.BOTDOTDOBoom rather than the filtered GeefBOTs list.
        /// </summary>
        public List<WizardOpbouwEigenschap> GeefOpbouwMogelijkheden()
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GEEFOPBOUWMOGELIJKHEDEN", DhDbLogSeverity.Monitor, "GeefOpbouw ");
            List<WizardOpbouwEigenschap> lst = new List<WizardOpbouwEigenschap>();

            foreach (DhItemOpbouw opbouwItem in Instantie.GeefOpbouwItems())
            {
                ZoekController zc = new ZoekController(DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItem).Ouder.Ouder.ObjectId, opbouwItem.ObjectId, new List<DOSel>(), true);

                WizardOpbouwEigenschap lstelem = new WizardOpbouwEigenschap();
                lstelem.Naam = opbouwItem.Naam;
                lstelem.Type = eItemWaardeType.DhOpbouw;
                lstelem.EBOs = new List<WizardEBO>();
                lstelem.VolgNummer = opbouwItem.VolgNummer;

                var bots = BOTInfo.BOTDOTDOBoom.ConvertAll(ConvBOT => ConvBOT.ID);
                foreach (var ebos in zc.GeefActieveEBOs(bots))
                {
                    foreach (var ebo in ebos.EBOs)
                    {
                        var vlgInfo = new WizardEBO();

                        vlgInfo.DOs = new List<WizardDOInfo>();
                        var winfoBOT = new WizardDOInfo();
                        winfoBOT.DOType = "BOT";
                        winfoBOT.DONaam = ebos.BOT.TrivNaam;
                        vlgInfo.DOs.Add(winfoBOT);
                        foreach (var DO in ebos.NonKenmerkDOs)
                        {
                            var winfo = new WizardDOInfo();
                            winfo.DONaam = DO.SysNaam;
                            winfo.DONaamGUID = DO.ID;
                            var modelDO = Zoektocht.Model[DO.ID] as DhDeelObject;
                            winfo.DOType = modelDO.KlasseAfbeeldNaam;
                            winfo.DOTypeGUID = modelDO.KlasseId;
                            vlgInfo.DOs.Add(winfo);
                        }

                        var WizardKenmerk = new WizardDOInfo();
                        WizardKenmerk.DONaam = ebo.KenmerkDO.SysNaam;
                        WizardKenmerk.DONaamGUID = ebo.KenmerkDO.ID;
                        var kenmerkDO = Zoektocht.Model[ebo.KenmerkDO.ID] as DhDeelObject;
                        WizardKenmerk.DOType = kenmerkDO.KlasseAfbeeldNaam;
                        WizardKenmerk.DOTypeGUID = kenmerkDO.KlasseId;
                        vlgInfo.DOs.Add(WizardKenmerk);
                        // The name joins all DONaam values including the BOT entry. Example: BOT
                        // B, DO D1 and kenmerk K give 'B|D1|K'.
                        vlgInfo.Naam = string.Join("|", vlgInfo.DOs.Select(p => p.DONaam).ToArray());

                        lstelem.EBOs.Add(vlgInfo);

                    }
                }
                lst.Add(lstelem);
            }
            return lst;
        }

        /// <summary>
        /// Adds a row only when the item's relation holds exactly one instance; otherwise nothing
        /// is added. Id is the linked instance's Naam, not its ObjectId, and the EBO is built from
        /// that instance's DOs.
        /// </summary>
        private void GeefOpbouwItemResultaat(List<WizardOpbouwEigenschap> lst, DhItemOpbouw opbouwItem, string prefix)
        {
            if ((opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie)).Count == 1)
            {
                Guid id = ((opbouwItem.Waarde as DhRelatie))[0];
                DhInstantie instantie = Instantie.Model[id] as DhInstantie;

                WizardOpbouwEigenschap lstelem = new WizardOpbouwEigenschap();
                lstelem.Naam = prefix + opbouwItem.Naam;
                lstelem.Type = eItemWaardeType.DhOpbouw;
                lstelem.EBOs = new List<WizardEBO>();
                lstelem.VolgNummer = opbouwItem.VolgNummer;
                lstelem.Id = instantie.Naam;
                WizardEBO ebo = InstantieNaarEbo(instantie);
                lstelem.EBOs.Add(ebo);
                lst.Add(lstelem);
            }
        }

        /// <summary>
        /// Returns the first DO whose SysNaam equals naam exactly (case-sensitive) and, when BOT is
        /// given, whose BOT has that trivial name; null when none matches.
        /// </summary>
        private DOInfo ZoekDOInfo(String naam, String BOT = null)
        {
            foreach (DOInfo doInfo in DOInfo.DOBijDOID.Values)
            {
                if (doInfo.SysNaam == naam)
                {
                    if (BOT == null || doInfo.DOT.BOT.TrivNaam == BOT)
                    {
                        return doInfo;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the EBOs reachable from a start DO name. Only the Bot of the first filter is read,
        /// to narrow the DO lookup. Uses its own local Zoektocht with popularity cap 90 and closes
        /// it at the end. Returns null when the start DO is not found.
        /// </summary>
        public List<WizardEBO> ZoekEBOsMetFilter(String startDeelObject, List<Filter> filters, bool geefVolledigeNaam = false)
        {
            List<WizardEBO> resultaat = new List<WizardEBO>();
            String bot = null;
            if (filters.Count > 0)
            {
                bot = filters[0].Bot;
            }

            //Welke DO
            DOInfo pdo = ZoekDOInfo(startDeelObject, bot);
            if (pdo == null)
            {
                return null;
            }

            //alle bots waarvan gebruik gemaakt moet worden kiezen
	        var botLijst = GeefBOTs();
            var zoektocht = new Zoektocht();
            // BOTLijst is replaced only when the filtered list differs from the new session's list
            // in count or members.
            if (botLijst.Count != zoektocht.BOTLijst.Count || !botLijst.TrueForAll(PredBOT => zoektocht.BOTLijst.Contains(PredBOT)))
            {
                zoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
            }
            
            var dosel = new DOSel(pdo, pdo.SysNaam, false);
            zoektocht.SelecteerDO(dosel);

            List<Guid> bots = new List<Guid>();
            bots.Add(pdo.DOT.BOT.ID);
            var wizardKenmerkElementenLijst = zoektocht.GeefActieveEBOs(bots, 90);
            // alleDONonKenmerkLijst keeps growing across groups, so the id list built for a later
            // group also carries the non-kenmerk DOs of earlier groups.
            DhBasisGuidLijst alleDONonKenmerkLijst = new DhBasisGuidLijst();
            foreach (EBOVerzInfo ebos in wizardKenmerkElementenLijst)
            {
                List<WizardDOInfo> nonKenmerkElementen = new List<WizardDOInfo>();

                foreach (DOInfo DO in ebos.NonKenmerkDOs)
                {
                    WizardDOInfo winfo = new WizardDOInfo();
                    winfo.DOType = DO.DOT.TrivNaam;
                    winfo.DONaam = DO.SysNaam;
                    nonKenmerkElementen.Add(winfo);

                    alleDONonKenmerkLijst.Add(DO.ID);
                }

                foreach (EBOVerzInfo.EBOInfo ebo in ebos.EBOs)
                {
                    DhBasisGuidLijst KenmerkLijst = new DhBasisGuidLijst(alleDONonKenmerkLijst);
                    KenmerkLijst.Add(ebo.KenmerkDO.ID);

                    WizardEBO wizardEBO = new WizardEBO();
                    wizardEBO.DOs = new List<WizardDOInfo>(nonKenmerkElementen);

                    wizardEBO.Naam = wizardEBO.EBONaam = ebo.ToString();
                    WizardDOInfo kenmerkInfo = new WizardDOInfo();
                    kenmerkInfo.DOType = ebo.KenmerkDO.DOT.TrivNaam;
                    kenmerkInfo.DONaam = ebo.KenmerkDO.SysNaam;
                    wizardEBO.DOs.Add(kenmerkInfo);
                    // With geefVolledigeNaam each EBO is added to the project warehouse as an
                    // instance so that its full name can be read; the instance stays there
                    // afterwards.
                    if (geefVolledigeNaam)
                    {
                        Guid volledigInstantieGuid = Zoektocht.ProjectMagazijn.VoegInstantieToe(ebo.BOID, KenmerkLijst, null);
                        wizardEBO.Naam = Zoektocht.ProjectMagazijn.GeefInstantieNaam(volledigInstantieGuid);
                    }
                    resultaat.Add(wizardEBO);
                }
            }
            zoektocht.SluitSessie();
            return resultaat;
        }

        public WizardOpbouwEigenschap GeefMogelijkeOpbouwMetFilter(String opbouw, List<Filter> filters, bool geefVolledigeNaam = false)
        {
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            DhItemOpbouw opbouwItem = GeefItem(Instantie, opbouw, false) as DhItemOpbouw;
            if (opbouwItem == null)
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFMOGELIJKEOPBOUWMETFILTER", DhDbLogSeverity.Error, " GeefMogelijkeOpbouw " + opbouw + ": item niet gevonden");
                return null;
            }

            List<EigSel> eigSels = new List<EigSel>();
            foreach (Filter filter in filters)
            {
                EigInfo gevondenEigenschap = null;
                // No break, so when several properties share a name and BOT, the last one found is
                // used.
                foreach (EigInfo test in EigInfo.EigBijEigID.Values)
                {
                    if (test.SysNaam == filter.Eigenschap && test.BOT.TrivNaam == filter.Bot)
                    {
                        gevondenEigenschap = test;
                    }
                }
                if (gevondenEigenschap != null)
                {
                    DhBereikInterval bereik = new DhBereikInterval();
                    if (filter.Van.Length > 0)
                    {
                        bereik.Minimum = Convert.ToDouble(filter.Van);
                    }
                    bereik.InclusiefMinimum = filter.VanInclusief;
                    if (filter.Tot.Length > 0)
                    {
                        bereik.Maximum = Convert.ToDouble(filter.Tot);
                    }
                    bereik.InclusiefMaximum = filter.TotInclusief;

                    List<Tuple<Guid, Int32>> soortDOsVoorEigSel = this.Zoektocht.GeefSoortDOsVoorEigInfos(new List<EigInfo> { gevondenEigenschap });

                    EigSel eigSel = new EigSel(gevondenEigenschap, filter.Eigenschap, bereik,
                        soortDOsVoorEigSel,
                        new List<Tuple<Guid, int>>()
                    );
                    eigSels.Add(eigSel);
                }
            }

            WizardOpbouwEigenschap opbouwEigenschap = null;
            List<DhItemOpbouw> OpbouwItems = GeefOpbouwItems();
            // The EBO list is built only when the working instance has at least one filled opbouw
            // item; otherwise null is returned even for a valid path.
            if (OpbouwItems != null && OpbouwItems.Count > 0)
            {
                // Uses a fresh OpbouwZoektocht with every EigSel selected and popularity cap 92.
                List<EBOVerzInfo> EBOsNietKenmerk = GeefOpbouwEBOsNietKenmerkMetEigenschapConditie(opbouwItem, eigSels);

                opbouwEigenschap = new WizardOpbouwEigenschap();
                opbouwEigenschap.Naam = opbouwItem.Naam;
                opbouwEigenschap.Type = eItemWaardeType.DhOpbouw;
                opbouwEigenschap.EBOs = new List<WizardEBO>();
                DhBasisGuidLijst alleDONonKenmerkLijst = new DhBasisGuidLijst();
                foreach (EBOVerzInfo ebos in EBOsNietKenmerk)
                {
                    List<WizardDOInfo> nonKenmerkElementen = new List<WizardDOInfo>();

                    foreach (DOInfo DO in ebos.NonKenmerkDOs)
                    {
                        WizardDOInfo winfo = new WizardDOInfo();
                        winfo.DOType = DO.DOT.TrivNaam;
                        winfo.DONaam = DO.SysNaam;
                        nonKenmerkElementen.Add(winfo);

                        alleDONonKenmerkLijst.Add(DO.ID);
                    }

                    foreach (EBOVerzInfo.EBOInfo ebo in ebos.EBOs)
                    {
                        // KenmerkLijst is used only with geefVolledigeNaam, where the EBO is added
                        // to the project warehouse to read its full name.
                        DhBasisGuidLijst KenmerkLijst = new DhBasisGuidLijst(alleDONonKenmerkLijst);
                        WizardEBO wizardEBO = new WizardEBO();
                        wizardEBO.DOs = new List<WizardDOInfo>(nonKenmerkElementen);

                        wizardEBO.EBONaam = wizardEBO.Naam = ebo.ToString();
                        WizardDOInfo kenmerkInfo = new WizardDOInfo();
                        kenmerkInfo.DOType = ebo.KenmerkDO.DOT.TrivNaam;
                        kenmerkInfo.DONaam = ebo.KenmerkDO.SysNaam;
                        wizardEBO.DOs.Add(kenmerkInfo);
                        KenmerkLijst.Add(ebo.KenmerkDO.ID);
                        if (geefVolledigeNaam)
                        {
                            Guid volledigInstantieGuid = Zoektocht.ProjectMagazijn.VoegInstantieToe(ebo.BOID, KenmerkLijst, null);
                            wizardEBO.Naam = Zoektocht.ProjectMagazijn.GeefInstantieNaam(volledigInstantieGuid);
                        }

                        opbouwEigenschap.EBOs.Add(wizardEBO);
                    }

                }
            }

            return opbouwEigenschap;
        }

        /// <summary>
        /// Geef de gevraagde opbouwjes
        /// </summary>
        public List<WizardOpbouwEigenschap> GeefMogelijkeOpbouw(List<String> Lijst)
        {
            // Offers, per requested opbouw path, the EBOs that can fill it. The path forms are
            // those of GeefOpbouw: '*' for every filled opbouw item of the working instance, a
            // path ending in '*' for those of the linked instance, and otherwise one item.
            if (Instantie == null)
            {
                throw new CYMELIAArgumentNullException("Geen instantie aangeleverd.");
            }
            List<WizardOpbouwEigenschap> lst = new List<WizardOpbouwEigenschap>();
            foreach (String Opbouw in Lijst)
            {
                if (Opbouw.CompareTo("*") == 0)
                {
                    List<DhItemOpbouw> opbouwItems = GeefOpbouwItems();
                    if (opbouwItems != null && opbouwItems.Count > 0)
                    {
                        foreach (DhItemOpbouw opbouwItem in opbouwItems)
                        {
                            GeefOpbouwMogelijkeEBOs(lst, opbouwItem, "");
                        }
                    }
                    continue;
                }
                else
                {
                    List<String> elementenIn = Opbouw.Split(EIGENSCHAP_SEPARATOR[0]).ToList<string>();
                    if (elementenIn[elementenIn.Count - 1] == "*")
                    {
                        // Wildcard voor een (kennelijk) BO-verwijzing. Deze mogen selectief beschikbaar
                        // gemaakt worden voor specifieke subscenario's. Die subscenario's worden met behulp
                        // van de subfunctionaliteit met een opbouw(-verwijzende) eigenschap eerst in
                        // de huidige instantie gezet en dan pas naar de BO recursief doorgelust.
                        elementenIn.RemoveAt(elementenIn.Count - 1); // Het * eraf moeten we even smokkelen. Elders in CYMELIA wordt dat echter impliciet wel afgehandeld. Hier dus niet!
                        DhItemOpbouw opbouwItem = GeefItem(Instantie, elementenIn, false) as DhItemOpbouw;
                        if ((opbouwItem != null) && (opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count == 1))
                        {
                            // Er verwijst één item hier naar.
                            Guid id = (opbouwItem.Waarde as DhRelatie)[0];
                            DhInstantie iopb = Instantie.Model[id] as DhInstantie;
                            if (iopb != null)
                            {
                                List<DhItemOpbouw> opbouwItems = GeefOpbouwItems(iopb);
                                if (opbouwItems != null && opbouwItems.Count > 0)
                                {
                                    foreach (DhItemOpbouw subItem in opbouwItems)
                                    {
                                        // Rows are named with the request minus its final '*'.
                                        // Example: 'A#*' gives 'A#<item>'.
                                        GeefOpbouwMogelijkeEBOs(lst, subItem, Opbouw.Substring(0, Opbouw.Length - 1));
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A single path gets no prefix: the row is named after the item alone, so
                        // 'A#B' gives 'B'.
                        DhItemOpbouw opbouwItem = GeefItem(Instantie, elementenIn, false) as DhItemOpbouw;
                        if (opbouwItem == null)
                        {
                            DhDbLog.LogError("DBBWIZARD_VIEWDATA_GEEFMOGELIJKEOPBOUW", DhDbLogSeverity.Error, " GeefMogelijkeOpbouw " + Opbouw + ": item niet gevonden");
                            continue;
                        }
                        GeefOpbouwMogelijkeEBOs(lst, opbouwItem, "");
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Adds one row for the item even when no EBOs are found, with its ObjectId as Id and
        /// MeerMag copied. Each EBO becomes a WizardEBO holding the group's non-kenmerk DOs
        /// followed by its own kenmerk DO, named by EBOInfo.ToString().
        /// </summary>
        private void GeefOpbouwMogelijkeEBOs(List<WizardOpbouwEigenschap> lst, DhItemOpbouw opbouwItem, string prefix)
        {
            List<EBOVerzInfo> EBOsNietKenmerk = GeefOpbouwEBOsNietKenmerk(opbouwItem);

            WizardOpbouwEigenschap lstelem = new WizardOpbouwEigenschap();
            lstelem.Id = opbouwItem.ObjectId.ToString();
            lstelem.Naam = prefix + opbouwItem.Naam;
            lstelem.Type = eItemWaardeType.DhOpbouw;
            lstelem.EBOs = new List<WizardEBO>();
            lstelem.VolgNummer = opbouwItem.VolgNummer;
            lstelem.MeerMag = opbouwItem.MeerMag;
            lst.Add(lstelem);
            //Treffer toevoegen
            foreach (EBOVerzInfo ebos in EBOsNietKenmerk)
            {
                List<WizardDOInfo> nonKenmerkElementen = new List<WizardDOInfo>();

                foreach (DOInfo DO in ebos.NonKenmerkDOs)
                {
                    WizardDOInfo winfo = new WizardDOInfo();
                    winfo.DOType = DO.DOT.TrivNaam;
                    winfo.DONaam = DO.SysNaam;
                    nonKenmerkElementen.Add(winfo);
                }

                foreach (EBOVerzInfo.EBOInfo ebo in ebos.EBOs)
                {
                    WizardEBO wizardEBO = new WizardEBO();
                    // A new list per EBO, so adding the kenmerk entry does not change the shared
                    // nonKenmerkElementen list.
                    wizardEBO.DOs = new List<WizardDOInfo>(nonKenmerkElementen);

                    wizardEBO.Naam = ebo.ToString();
                    WizardDOInfo kenmerkInfo = new WizardDOInfo();
                    kenmerkInfo.DOType = ebo.KenmerkDO.DOT.TrivNaam;
                    kenmerkInfo.DONaam = ebo.KenmerkDO.SysNaam;
                    wizardEBO.DOs.Add(kenmerkInfo);

                    lstelem.EBOs.Add(wizardEBO);
                }
            }
        }
        
        /// <summary>
        /// Builds the new relation for an opbouw item. The old instance's id is replaced by the new
        /// id at its position, other ids that still resolve in the relation's model are kept once
        /// each, and ids that no longer resolve are dropped. If the old id was absent, the new id
        /// is appended. Example: [A, X] with old A and new N gives [N, X]; with no old instance it
        /// gives [A, X, N].
        /// </summary>
        private DhRelatie VervangOpbouwRelatie(DhInstantie nieuweInstantie, DhInstantie oudeInstantie, DhRelatie OudeVerwijzing)
        {
            DhRelatie nieuweVerwijzing = new DhRelatie();
            bool bGevonden = false;
            if (OudeVerwijzing != null)
            {
                for (int i = 0; i < OudeVerwijzing.Count; i++)
                {
                    if ((oudeInstantie != null) && (OudeVerwijzing[i] == oudeInstantie.ObjectId))
                    {
                        nieuweVerwijzing.Add(nieuweInstantie.ObjectId);
                        bGevonden = true;
                    }
                    else if (OudeVerwijzing.Model[OudeVerwijzing[i]] != null)
                    {
                        if (nieuweVerwijzing.IndexOf(OudeVerwijzing[i]) < 0)
                        {
                            nieuweVerwijzing.Add(OudeVerwijzing[i]);
                        }
                    }
                }
            }
            if (!bGevonden)
            {
                if (nieuweVerwijzing.IndexOf(nieuweInstantie.ObjectId) < 0)
                {
                    nieuweVerwijzing.Add(nieuweInstantie.ObjectId);
                }
            }
            return nieuweVerwijzing;
        }

        /// <summary>
        /// Fills opbouw items of the working instance from the caller's choices. For each named
        /// item, the requested WizardEBOs are matched against the offered EBO groups. A group
        /// matches when every non-kenmerk DO type appears in the WizardEBO with the same DO name,
        /// and then the kenmerk DO must match as well. The matching EBO is created as an instance
        /// and linked into the item in place of the old one. Properties are propagated from the old
        /// instance, which is then deleted.
        /// </summary>
        public void ZetOpbouw(List<WizardOpbouwEigenschap> Lijst)
        {
            foreach (WizardOpbouwEigenschap Opbouw in Lijst)
            {
                DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_ZETOPBOUW1", DhDbLogSeverity.Monitor, "ZetOpbouw " + Opbouw.Naam);
                DhItemOpbouw opbouwItem = GeefOpbouwItem(Instantie, Opbouw.Naam) as DhItemOpbouw;
                if (opbouwItem == null)
                {
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_ZETOPBOUW4", DhDbLogSeverity.Error, " ZetOpbouw " + Opbouw.Naam + ": item niet gevonden");
                    continue;
                }

                // An item with no EBOs, or with several EBOs when the item does not allow several
                // (MeerMag), is skipped with a logged error.
                if ((Opbouw.EBOs == null) || (Opbouw.EBOs.Count == 0) || ((Opbouw.EBOs.Count > 1) && (!opbouwItem.MeerMag)))
                {
                    DhDbLog.LogError("DBBWIZARD_VIEWDATA_ZETOPBOUW2", DhDbLogSeverity.Error, "ZetOpbouw " + Opbouw.Naam + ": niet precies 1 ebo meegegeven");
                    continue;
                }
                // bGevonden is shared by all EBOs of one item. Only the first created instance
                // replaces the first old relation; later ones are added beside it, because
                // oudeInstantie stays null for them.
                bool bGevonden = false; 
                foreach (WizardEBO ebo in Opbouw.EBOs)
                {
                    if (ebo == null)
                    {
                        DhDbLog.LogError("DBBWIZARD_VIEWDATA_ZETOPBOUW3", DhDbLogSeverity.Error, "ZetOpbouw " + Opbouw.Naam + ": geen geldige ebo meegegeven");
                        continue;
                    }
                    try
                    {
                        // Candidates are fetched only when the working instance has at least one
                        // filled opbouw item.
                        List<DhItemOpbouw> opbouwItems = GeefOpbouwItems();
                        if (opbouwItems != null && opbouwItems.Count > 0)
                        {
                            List<EBOVerzInfo> EBOsNietKenmerk = GeefOpbouwEBOsNietKenmerk(opbouwItem);
                            foreach (EBOVerzInfo ebos in EBOsNietKenmerk)
                            {
                                bool NonKenmerkGevonden = true;
                                foreach (DOInfo DO in ebos.NonKenmerkDOs)
                                {
                                    WizardDOInfo nonKenmerk = ebo.DOs.FirstOrDefault(p => p.DOType == DO.DOT.TrivNaam);
                                    if (nonKenmerk == null)
                                    {
                                        NonKenmerkGevonden = false;
                                        break;
                                    }

                                    if (nonKenmerk.DONaam != DO.SysNaam)
                                    {
                                        NonKenmerkGevonden = false;
                                        break;
                                    }
                                }
                                if (NonKenmerkGevonden)
                                {
                                    NonKenmerkGevonden = false;
                                    foreach (EBOVerzInfo.EBOInfo ebo2 in ebos.EBOs)
                                    {
                                        WizardDOInfo kenmerk = ebo.DOs.FirstOrDefault(p => p.DOType == ebo2.KenmerkDO.DOT.TrivNaam);
                                        if ((kenmerk != null) && (kenmerk.DONaam == ebo2.KenmerkDO.SysNaam))
                                        {
                                            NonKenmerkGevonden = true;

                                            // Creation happens only when the item is empty or
                                            // holds a non-empty relation; an item with an empty
                                            // relation is left unchanged.
                                            if ((opbouwItem.Waarde == null) || (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count > 0))
                                            {
                                                DhRelatie OudeVerwijzing = opbouwItem.Waarde as DhRelatie;

                                                var oudeObject = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItem);
                                                DhInstantie nieuweInstantie = null;

                                                // With a warehouse source, the instance is created
                                                // in the project warehouse with the approver of the
                                                // group's first EBO, read from the OpbouwZoektocht
                                                // set up just before. Otherwise MaakInstantie(ebo2)
                                                // is used, with no filter id.
                                                if (oudeObject != null)
                                                {
                                                    Guid fiatteerder =default(Guid);
                                                    
                                                    fiatteerder = this.OpbouwZoektocht.GeefFiatteerderVanEbo(ebos.EBOs.First().EBOID);

                                                    nieuweInstantie = MaakInstantie(ebo2, (DhInstantiesModel)CYMELIA.Zoektocht.ProjectMagazijn, fiatteerder);
                                                }
                                                else
                                                {
                                                    nieuweInstantie = MaakInstantie(ebo2);
                                                }


                                                DhInstantie oudeInstantie = null;
                                                if (OudeVerwijzing != null)
                                                {
                                                    if (!bGevonden)
                                                    {
                                                        // The old instance is the first id of the old
                                                        // relation, looked up in the project warehouse.
                                                        Guid oudeID = OudeVerwijzing[0];
                                                        object o = Zoektocht.ProjectMagazijn.GeefInstantie(oudeID);
                                                        if (o != null && o is DhInstantie)
                                                        {
                                                            oudeInstantie = o as DhInstantie;
                                                        }
                                                        bGevonden = true;
                                                    }
                                                }
                                                else
                                                {
                                                    bGevonden = true;
                                                }
                                                if (nieuweInstantie != null)
                                                {
                                                    DhRelatie nieuweVerwijzing = VervangOpbouwRelatie(nieuweInstantie, oudeInstantie, OudeVerwijzing);
                                                    // The item is marked as set and changed, and the new
                                                    // instance receives properties from the old one.
                                                    opbouwItem.Waarde = nieuweVerwijzing;
                                                    opbouwItem.Vastgelegd = true;
                                                    opbouwItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                                    InstantieManager.PropageerInstantieEigenschappen(nieuweInstantie, oudeInstantie);
                                                }
                                                else
                                                {
                                                    DhRelatie dhRelatie = opbouwItem.Waarde as DhRelatie;
                                                    if (dhRelatie != null)
                                                    {
                                                        dhRelatie.Remove(oudeInstantie.ObjectId);
                                                        if (dhRelatie.Count == 0)
                                                        {
                                                            opbouwItem.Waarde = null;
                                                            opbouwItem.Vastgelegd = false;
                                                            opbouwItem.WijzigStatus = eWijzigStatus.DhGewijzigd; 
                                                        }
                                                    }
                                                    
                                                }

                                                if (oudeInstantie != null)
                                                {
                                                    // The replaced instance is deleted only after its
                                                    // properties were propagated to the new one.
                                                    InstantieManager.WisInstantie(oudeInstantie.ObjectId);
                                                }
                                            }
                                        }
                                        if (NonKenmerkGevonden)
                                        {
                                            break;
                                        }
                                    }
                                    if (NonKenmerkGevonden)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged and the next WizardEBO of the item is tried.
                        DhDbLog.LogError("DBBWIZARD_VIEWDATA_ZETOPBOUW5", DhDbLogSeverity.Error, "ZetOpbouw " + Opbouw.Naam + " exceptie: " + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Creates, but does not link, an instance for the single WizardEBO of an opbouw row, using
        /// the same DO matching as ZetOpbouw. Returns null when the row has not exactly one EBO,
        /// the path is not an opbouw item, nothing matches, or an exception occurs, which is
        /// logged. The instance is recorded in mNieuweInstantieGUIDs.
        /// </summary>
        public DhInstantie MaakOpbouwInstantie(WizardOpbouwEigenschap opbouw)
        {
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_MAAKOPBOUW1", DhDbLogSeverity.Monitor, "Maakt een Opbouw instantie voor: " + opbouw.Naam);
            if ((opbouw.EBOs == null) || (opbouw.EBOs.Count != 1))
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_MAAKOPBOUW2", DhDbLogSeverity.Error, "MaakOpbouwInstantie " + opbouw.Naam + ": niet precies 1 ebo meegegeven");
                return null;
            }
            WizardEBO ebo = opbouw.EBOs[0];
            if (ebo == null)
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_MAAKOPBOUW3", DhDbLogSeverity.Error, "MaakOpbouwInstantie " + opbouw.Naam + ": geen geldige ebo meegegeven");
                return null;
            }
            DhItemOpbouw opbouwItem = GeefItem(Instantie, opbouw.Naam, false) as DhItemOpbouw;
            if (opbouwItem == null)
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_MAAKOPBOUW4", DhDbLogSeverity.Error, " MaakOpbouwInstantie " + opbouw.Naam + ": item niet gevonden");
                return null;
            }
            DhInstantie result = null;
            try
            {
                List<DhItemOpbouw> opbouwItems = GeefOpbouwItems();
                if (opbouwItems != null && opbouwItems.Count > 0)
                {
                    List<EBOVerzInfo> EBOsNietKenmerk = GeefOpbouwEBOsNietKenmerk(opbouwItem);
                    foreach (EBOVerzInfo ebos in EBOsNietKenmerk)
                    {
                        bool NonKenmerkGevonden = true;
                        foreach (DOInfo DO in ebos.NonKenmerkDOs)
                        {
                            WizardDOInfo nonKenmerk = ebo.DOs.FirstOrDefault(p => p.DOType == DO.DOT.TrivNaam);
                            if (nonKenmerk == null)
                            {
                                NonKenmerkGevonden = false;
                                break;
                            }

                            if (nonKenmerk.DONaam != DO.SysNaam)
                            {
                                NonKenmerkGevonden = false;
                                break;
                            }
                        }
                        if (NonKenmerkGevonden)
                        {
                            NonKenmerkGevonden = false;
                            foreach (EBOVerzInfo.EBOInfo ebo2 in ebos.EBOs)
                            {
                                WizardDOInfo kenmerk = ebo.DOs.FirstOrDefault(p => p.DOType == ebo2.KenmerkDO.DOT.TrivNaam);
                                if ((kenmerk != null) && (kenmerk.DONaam == ebo2.KenmerkDO.SysNaam))
                                {
                                    result = MaakInstantie(ebo2);
                                    NonKenmerkGevonden = true;
                                }
                                if (NonKenmerkGevonden)
                                {
                                    break;
                                }
                            }
                            if (NonKenmerkGevonden)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_MAAKOPBOUWINSTANTIE" + opbouw.Naam + " exceptie: ", DhDbLogSeverity.Error, ex.Message.Replace("\r\n", ""));
            }
            return result;
        }
        /// <summary>
        /// Maak (als het kan) een instantie
        /// </summary>
        private DhInstantie MaakInstantie(EBOVerzInfo.EBOInfo ebo)
        {
            // Creates in the project warehouse, with Guid.Empty as filter id.
            return MaakInstantie(ebo, Zoektocht.ProjectMagazijn);
        }
        /// <summary>
        /// Maak (als het kan) een instantie 
        /// </summary>
        private DhInstantie MaakInstantie(EBOVerzInfo.EBOInfo ebo, DhInstantiesModel instantiesModel, Guid knijpFilterPlusId)
        {
            // A null model falls back to the project warehouse. The new instance is marked changed
            // and its id recorded.
            if (instantiesModel == null)
            {
                instantiesModel = Zoektocht.ProjectMagazijn;
            }
            DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, ebo, instantiesModel, knijpFilterPlusId);
            instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            VoegToeAanWerkModel(instantie);
            return instantie;
        }
        /// <summary>
        /// Same as the three-argument overload, with Guid.Empty as filter id.
        /// </summary>
        private DhInstantie MaakInstantie(EBOVerzInfo.EBOInfo ebo, DhInstantiesModel instantiesModel)
        {
            if (instantiesModel == null)
            {
                instantiesModel = Zoektocht.ProjectMagazijn;
            }
            DhInstantie instantie = InstantieManager.MaakInstantie(Zoektocht.Model, ebo, instantiesModel, Guid.Empty);
            instantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            VoegToeAanWerkModel(instantie);
            return instantie;
        }

        /// <summary>
        /// Deletes an instance through InstantieManager and forgets its id. Failures are logged and
        /// not rethrown; when the delete throws, the id stays in the list.
        /// </summary>
        private void VerwijderUitModel(Guid InstantieID)
        {
            try
            {
                InstantieManager.WisInstantie(InstantieID);
                mNieuweInstantieGUIDs.Remove(InstantieID);
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("DBBWIZARD_VIEWDATA_VERWIJDERUITMODEL" + InstantieID.ToString() + ", exceptie: ", DhDbLogSeverity.Error, ex.Message.Replace("\r\n", ""));
            }
        }

        /// <summary>
        /// Only records the id in mNieuweInstantieGUIDs; no model is touched here.
        /// </summary>
        private void VoegToeAanWerkModel(DhInstantie nieuweInstantie)
        {
            mNieuweInstantieGUIDs.Add(nieuweInstantie.ObjectId);
        }
        /// <summary>
        /// Same setup as GeefOpbouwEBOsNietKenmerk: a fresh OpbouwZoektocht anchored at the DO
        /// behind the item's warehouse source. It first selects the given property conditions, then
        /// queries with cap 92, without the distance and popularity filters. Returns an empty list
        /// when the item has no warehouse source.
        /// </summary>
        private List<EBOVerzInfo> GeefOpbouwEBOsNietKenmerkMetEigenschapConditie(DhItemOpbouw opbouwItem, List<EigSel> eigSels)
        {
            List<EBOVerzInfo> lijst = new List<EBOVerzInfo>();
            DhItem magazijnBron = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItem);
            if (magazijnBron == null)
            {
                return lijst;
            }

            DOInfo wizardBasisDO = DOInfo.DOBijDOID[magazijnBron.DbObject.ObjectId] as DOInfo;
            if (OpbouwZoektocht != null)
            {
                OpbouwZoektocht.SluitSessie();
            }
            OpbouwZoektocht = new Zoektocht(wizardBasisDO.ID, opbouwItem.ObjectId, false);
            foreach (EigSel eig in eigSels)
            {

                OpbouwZoektocht.SelecteerEig(eig);
            }
            
            var botLijst = GeefBOTs();
            // Here BOTLijst is replaced without comparing it to the session's list first.
            OpbouwZoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
			var bots = botLijst.ConvertAll(ConvBOT => ConvBOT.ID);
	        lijst = OpbouwZoektocht.GeefActieveEBOs(bots, 92);
            return lijst;
        }
        /// <summary>
        /// Returns the EBO groups that can fill an opbouw item. The session starts at the DO behind
        /// the item's warehouse source and queries with cap 93. The result keeps groups with
        /// AfstandTotBron of at most 1 and a MinPopulariteit other than 88, 89 and 90. It replaces
        /// OpbouwZoektocht, which ZetOpbouw reads right after this call.
        /// </summary>
        private List<EBOVerzInfo> GeefOpbouwEBOsNietKenmerk(DhItemOpbouw opbouwItem)
        {
            List<EBOVerzInfo> lijst = new List<EBOVerzInfo>();
            DhItem magazijnBron = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, opbouwItem);
            if (magazijnBron == null)
            {
                return lijst;
            }

            DOInfo wizardBasisDO = DOInfo.DOBijDOID[magazijnBron.DbObject.ObjectId] as DOInfo;
            if (OpbouwZoektocht != null)
            {
                OpbouwZoektocht.SluitSessie();
            }
            OpbouwZoektocht = new Zoektocht(wizardBasisDO.ID, opbouwItem.ObjectId, false);
            
			List<BOTInfo> botLijst = GeefBOTs();
            OpbouwZoektocht.BOTLijst = new ReadOnlyCollection<BOTInfo>(botLijst);
            var bots = botLijst.ConvertAll(ConvBOT => ConvBOT.ID);

            lijst = OpbouwZoektocht.GeefActieveEBOs(bots, 93);

            lijst = lijst.Where(e => e.AfstandTotBron <= 1).ToList<EBOVerzInfo>();
            lijst = lijst.Where(e => e.MinPopulariteit != 88 && e.MinPopulariteit != 89 && e.MinPopulariteit != 90).ToList<EBOVerzInfo>();
            return lijst;
        }
        /// <summary>
        /// Returns the cached list once it exists. Otherwise it maps each BOT whose KlasseEnum name
        /// is in mBOTEnumWaarden to that name's position and keeps exactly those BOTs, in
        /// BOTInfo.BOTDOTDOBoom order. Example: a BOT with KlasseEnum GEB gets index 15 and stays;
        /// an unlisted one has no entry, so NaarVolgordeIndex gives -1 and it is removed.
        /// </summary>
        private static List<BOTInfo> GeefBOTs()
        {
            if (mBOTs != null)
            {
                return mBOTs;
            }
            System.Collections.Hashtable volgordeIndexBijBOT = new System.Collections.Hashtable();
            foreach (BOTInfo botTest in BOTInfo.BOTDOTDOBoom)
            {
                int volgordeIndex = mBOTEnumWaarden.IndexOf(botTest.KlasseEnum.ToString());
                if (volgordeIndex != -1)
                {
                    volgordeIndexBijBOT.Add(botTest, volgordeIndex);
                }
            }
            List<BOTInfo> result = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            result.RemoveAll(PredBOT => NaarVolgordeIndex(volgordeIndexBijBOT, PredBOT) < 0);
            return result;
        }
        private List<DhItemOpbouw> GeefOpbouwItems()
        {
            return GeefOpbouwItems(Instantie);
        }
        /// <summary>
        /// Returns the opbouw items of the instance that hold at least one relation and whose
        /// warehouse source maps to a known DOInfo. Empty items are left out, and broken references
        /// are reported through Trace.Fail and skipped. Callers test Count &gt; 0 to learn whether
        /// any item is filled.
        /// </summary>
        private List<DhItemOpbouw> GeefOpbouwItems(DhInstantie instantie)
        {
            var lijst = new List<DhItemOpbouw>();
            var inputlijst = new List<DhItemOpbouw>();
            foreach (DhItem item in instantie.GeefOpbouwItems())
            {
                if (item is DhItemOpbouw)
                {
                    inputlijst.Add(item as DhItemOpbouw);
                }
            }
            foreach (DhItemOpbouw item in inputlijst)
            {
                if ((item.Relatie != null) && (item.Relatie.Count > 0))
                {
                    DhItem magazijnBron = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, item);
                    if (magazijnBron == null)
                    {
                        System.Diagnostics.Trace.Fail("Verwijzing aangetroffen in opbouw-item \"" + item.Naam + "\" naar onbekend deelobject of non-deelobject.");
                        continue;
                    }
                    DOInfo wizardBasisDO = DOInfo.DOBijDOID[magazijnBron.DbObject.ObjectId] as DOInfo;
                    if (!(wizardBasisDO is DOInfo))
                    {
                        System.Diagnostics.Trace.Fail("Verwijzing aangetroffen in opbouw-item \"" + item.Naam + "\" naar onbekend deelobject of non-deelobject.");
                        continue;
                    }
                    lijst.Add(item);
                }
            }
            return lijst;
        }
        /// <summary>
        /// Writes the working instance into the source instance, then assigns the source back
        /// through the Instantie setter. That makes the Zoektocht.Model entry for the source's id
        /// the working instance and sets InstantieGewijzigd. Nothing happens without a working
        /// instance or a source instance.
        /// </summary>
        public void CommitInstantie()
        {
            if (Instantie == null)
            {
                return;
            }
            if (mBronInstantie != null)
            {
                CommitInstantie(Instantie, ref mBronInstantie);
                Instantie = mBronInstantie;
            }
        }
        /// <summary>
        /// Describes the working instance as a WizardEBO of its DOs; returns null when there is no
        /// working instance.
        /// </summary>
        public WizardEBO GeefInstantieEBO()
        {
            if (Instantie == null)
            {
                return null;
            }

            return InstantieNaarEbo(Instantie);
        }
        /// <summary>
        /// Converts Eigenschapswaarde to the item's value type and stores it. Eigenschapswaarde
        /// must be non-null, because it is formatted for the log and its type read first. Ints
        /// accept integer types, floating types and strings. Doubles accept numeric types and
        /// strings with ',' or '.' as decimal point, parsed invariantly. An unparsable string
        /// stores null. A handled type marks item and instance changed and returns true;
        /// DhOnbepaald and unlisted types return false.
        /// </summary>
        private bool ZetEigenschapIntern(DhItemEigenschap ItemEigenschap, Object Eigenschapswaarde)
        {
            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_ZetEigenschapIntern", DhDbLogSeverity.Monitor, string.Format("(naam:{0}, waarde:{1})", ItemEigenschap.Naam, Eigenschapswaarde.ToString()));
            if (ItemEigenschap != null)
            {
                Object o = ItemEigenschap.Waarde;
                Type t = Eigenschapswaarde.GetType();
                bool bResultaat = false;

                switch (ItemEigenschap.WaardeType)
                {
                    case eItemWaardeType.DhInt:
                        {
                            if ((t == typeof(int)) || (t == typeof(Int32)) || (t == typeof(Int64)) || (t == typeof(Int16)))
                            {
                                int x = Convert.ToInt32(Eigenschapswaarde);
                                ItemEigenschap.Waarde = x;
                            }
                            else if ((t == typeof(decimal)) || (t == typeof(double)) || (t == typeof(float)))
                            {
                                // Convert.ToInt32 rounds half to even: 2.5 becomes 2 and 3.5
                                // becomes 4.
                                int x = Convert.ToInt32(Eigenschapswaarde);
                                ItemEigenschap.Waarde = x;
                            }
                            else
                            {
                                // Any other runtime type is cast to String, so it must be a
                                // string; '12' stores 12, while 'abc' stores null.
                                int x;
                                if (Int32.TryParse((String)Eigenschapswaarde, out x))
                                {
                                    ItemEigenschap.Waarde = x;
                                }
                                else
                                {
                                    ItemEigenschap.Waarde = null;
                                }
                            }
                            bResultaat = true;
                        }
                        break;

                    case eItemWaardeType.DhDouble:
                        {
                            if ((t == typeof(decimal)) || (t == typeof(double)) || (t == typeof(float)))
                            {
                                double x = Convert.ToDouble(Eigenschapswaarde);
                                ItemEigenschap.Waarde = x;
                            }
                            else if ((t == typeof(int)) || (t == typeof(Int32)) || (t == typeof(Int64)) || (t == typeof(Int16)))
                            {
                                double x = Convert.ToDouble(Eigenschapswaarde);
                                ItemEigenschap.Waarde = x;
                            }
                            else
                            {
                                double x;
                                // Commas become dots before the invariant parse. Example: '1,5'
                                // gives 1.5, while '1.234,5' becomes '1.234.5', fails and stores
                                // null.
                                if (Double.TryParse(((String)Eigenschapswaarde).Replace(",", "."), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x))
                                {
                                    ItemEigenschap.Waarde = x;
                                }
                                else
                                {
                                    ItemEigenschap.Waarde = null;
                                }
                            }
                            bResultaat = true;
                        }
                        break;

                    case eItemWaardeType.DhString:
                        {
                            // A null value or the text 'null' clears the stored value.
                            if ((Eigenschapswaarde != null) && (!Eigenschapswaarde.ToString().Equals("null")))
                            {
                                ItemEigenschap.Waarde = Convert.ToString(Eigenschapswaarde);
                            }
                            else
                            {
                                ItemEigenschap.Waarde = null;
                            }
                            bResultaat = true;
                        }
                        break;

                    case eItemWaardeType.DhBool:
                        {
                            // A bool is stored as is. A string goes through Boolean.TryParse,
                            // which accepts 'true' and 'false' in any case; anything else stores
                            // null.
                            if (t.IsPrimitive && (t == typeof(bool)))
                            {
                                Boolean bwaarde = Convert.ToBoolean(Eigenschapswaarde);
                                ItemEigenschap.Waarde = bwaarde;
                            }
                            else
                            {
                                Boolean btest;
                                if (Boolean.TryParse((String)Eigenschapswaarde, out btest))
                                {
                                    ItemEigenschap.Waarde = btest;
                                }
                                else
                                {
                                    ItemEigenschap.Waarde = null;
                                }
                            }
                            bResultaat = true;
                        }
                        break;

                    case eItemWaardeType.DhKleur:
                        {
                            //De eigenschapswaarde is een naam waarvan we de index op moeten zoeken    
                            if (!String.IsNullOrEmpty(Eigenschapswaarde.ToString()))
                            {
                                // The first colour found by DhKleurenManager.Find is stored; no
                                // match or an empty name stores null.
                                var kleurLijst = DhKleurenManager.Find(Eigenschapswaarde.ToString(), "", "");

                                if (kleurLijst.Count() > 0)
                                {
                                    ItemEigenschap.Waarde = (kleurLijst[0]);
                                }
                                else
                                {
                                    ItemEigenschap.Waarde = null;
                                }
                            }
                            else
                            {
                                ItemEigenschap.Waarde = null;
                            }
                            bResultaat = true;
                        }
                        break;

                    case eItemWaardeType.DhOnbepaald:
                        {
                            // Only a console message; the item is left unchanged and the method
                            // returns false.
                            System.Console.WriteLine("Niet ondersteund waardetype " + ItemEigenschap.WaardeType.ToString());
                        }
                        break;
                }
                if (bResultaat)
                {
                    ItemEigenschap.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    InstantieIsVeranderd();
                }
                return bResultaat;
            }
            return false;
        }
        /// <summary>
        /// Geef de volgordeindex voor BOT in volgordeIndexBijBOT. Wanneer de opgegeven BOT niet als sleutel voorkomt in
        /// volgordeIndexBijBOT of wanneer de waarde bij BOT geen getal is, kan er geen volgordeindex worden bepaald en
        /// wordt een -1 teruggeven. Wanneer een BOT of de lijst met volgordes niet wordt meegegeven, wordt een
        /// uitzondering geworpen.
        /// </summary>
        private static int NaarVolgordeIndex(System.Collections.Hashtable volgordeIndexBijBOT, BOTInfo BOT)
        {
            if (volgordeIndexBijBOT == null)
            {
                throw new CYMELIAException("Klasse niet geinitieerd.");
            }
            if (BOT == null)
            {
                throw new CYMELIAArgumentNullException("Geen BOT aangeleverd.");
            }
            object o = volgordeIndexBijBOT[BOT];
            if (o is int)
            {
                return (int)o;
            }
            return -1;
        }
        /// <summary>
        /// De beherder moet aangeven wat het Model is waarin doelInstantie moet worden geplaatst.
        /// </summary>
        private void CommitInstantie(DhInstantie bronInstantie, ref DhInstantie doelInstantie)
        {
            // For a new instance, or when no target exists, the target becomes the Zoektocht.Model
            // entry with the working instance's id and nothing is copied. Otherwise items are
            // matched by ObjectId. An opbouw item holding exactly one relation has that relation
            // copied, and the instance linked by the target's earlier single relation is removed.
            // Other items are copied only when marked DhGewijzigd.
            if (bronInstantie != null)
            {
                if (InstantieIsNieuw)
                {
                    doelInstantie = null;
                }
                if (doelInstantie == null)
                {
                    doelInstantie = Zoektocht.Model[bronInstantie.ObjectId] as DhInstantie;
                }
                else
                {
                    foreach (DhItem item in bronInstantie.Items)
                    {
                        if ((item is DhItemOpbouw) && (item.Waarde != null) && (item.Waarde is DhRelatie) && ((item.Waarde as DhRelatie).Count == 1))
                        {
                            // GeefItem by id also searches linked instances, so the target item
                            // may sit in a nested instance.
                            DhItem doelItem = GeefItem(doelInstantie, item.ObjectId);
                            if (doelItem is DhItemOpbouw)
                            {
                                DhRelatie relatie = (doelItem.Waarde as DhRelatie);
                                doelItem.Waarde = DhWaarde.Copy(doelItem.WaardeType, (item.Waarde as DhRelatie));
                                doelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                if ((relatie != null) && (relatie.Count == 1))
                                {
                                    Guid instantieID = relatie[0];
                                    object o = Zoektocht.Model[instantieID];
                                    if ((o != null) && (o is DhInstantie))
                                    {
                                        VerwijderUitModel(instantieID);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (item.WijzigStatus == eWijzigStatus.DhGewijzigd)
                            {
                                DhItem doelItem = GeefItem(doelInstantie, item.ObjectId);
                                doelItem.Waarde = DhWaarde.Copy(doelItem.WaardeType, item.Waarde);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Records the given instance as source and collects its id plus, depth first, the ids of
        /// every instance reachable through opbouw items that hold exactly one relation. The
        /// working instance becomes the entry in bronModel with the first collected id, which is
        /// the source's own id. Null input leaves everything unchanged.
        /// </summary>
        private void MaakKopieVanInstantie(DhInstantie teKopieerenInstantie, DhModel bronModel)
        {
            if (teKopieerenInstantie == null)
            {
                return;
            }
            mBronInstantie = teKopieerenInstantie;
            DhModel huidigModel = teKopieerenInstantie.Model;
            List<Guid> verzamelInstanties = new List<Guid>();
            VerzamelInstantieIDs(huidigModel, teKopieerenInstantie.ObjectId, verzamelInstanties);
            // Walks the collected ids from last to first, which is from the deepest linked
            // instance up to the source.
            for (int i = (verzamelInstanties.Count - 1); (i >= 0); i--)
            {
                Guid instantieID = verzamelInstanties[i];
                DhInstantie kopieInstantie = (huidigModel[instantieID] as DhInstantie);
                (kopieInstantie.Copy() as DhInstantie).ObjectId = kopieInstantie.ObjectId;
            }
            mWerkInstantie = bronModel[verzamelInstanties[0]] as DhInstantie;
        }
        /// <summary>
        /// Collect all instances, recursively.
        /// </summary>
        private void VerzamelInstantieIDs(DhModel Model, Guid InstantieID, List<Guid> VerzameldeInstantieIDs)
        {
            // Depth first with the parent before its children. An id that is not an instance in
            // the model is skipped together with its subtree. Example: A links B and B links C,
            // which gives [A, B, C].
            DhInstantie instantie = (Model[InstantieID] as DhInstantie);
            if (instantie != null)
            {
                VerzameldeInstantieIDs.Add(InstantieID);
                DhItemLijst opbouwElementenLijst = instantie.GeefOpbouwItems();
                foreach (DhItem item in opbouwElementenLijst)
                {
                    if ((item is DhItemOpbouw) && (item.Waarde != null) && (item.Waarde is DhRelatie) && ((item.Waarde as DhRelatie).Count == 1))
                    {
                        Guid instantieIDInOpbouw = (item.Waarde as DhRelatie)[0];
                        VerzamelInstantieIDs(Model, instantieIDInOpbouw, VerzameldeInstantieIDs);
                    }
                }
            }
        }
        /// <summary>
        /// Zoek de eigenschap in instantie. Meervoudige eigenschap die door de opgegeven
        /// trefwoorden wordt geclassificeerd.
        /// </summary>
        private DhItem GeefItem(DhInstantie instantie, List<String> elementenIn, bool isEigenschap)
        {
            // Works on a copy, so RemoveAt never shortens the caller's list. Every element but the
            // last must name an opbouw item that holds exactly one relation, and the walk
            // continues in the linked instance. The last element is matched by name, ignoring
            // case, against items of the requested kind. Example: ['A', 'B', 'h'] finds A in the
            // instance, B in A's instance and h in B's. Any failed step returns null.
            var elementen = elementenIn.ToList<string>();
            if (elementen.Count > 1)
            {
                // We moeten recursief afdalen. Kijk eerst eens of we die eigenschap kunnen vinden.
                DhItem item = GeefOpbouwItem(instantie, elementen[0]);
                if ((item is DhItemOpbouw) && (item.Waarde != null) && (item.Waarde is DhRelatie) && ((item.Waarde as DhRelatie).Count == 1))
                {
                    // Zoek volgende eigenschap in opbouwwaarde.
                    Guid id = (item.Waarde as DhRelatie)[0];
                    DhInstantie opbouwInstantie = instantie.Model[id] as DhInstantie;
                    elementen.RemoveAt(0);
                    return GeefItem(opbouwInstantie, elementen, isEigenschap);
                }
                return null;
            }
            foreach (DhItem item in instantie.Items)
            {
                if (String.Compare(item.Naam, elementen[0], true) == 0)
                {
                    if (isEigenschap)
                    {
                        if (item is DhItemEigenschap)
                        {
                            return item as DhItemEigenschap;
                        }
                    }
                    else
                    {
                        if (item is DhItemOpbouw)
                        {
                            return item as DhItemOpbouw;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same walk as GeefItem but always ends at an opbouw item. Intermediate steps use the
        /// Items indexer by name, while the final step compares names ignoring case.
        /// </summary>
        private DhItem GeefOpbouwItem(DhInstantie instantie, List<String> elementenIn)
        {
            var opbouwelementen = elementenIn.ToList<string>();
            if (opbouwelementen.Count > 1)
            {
                // We moeten recursief afdalen. Kijk eerst eens of we die eigenschap kunnen vinden.
                DhItem item = instantie.Items[opbouwelementen[0]];
                if ((item is DhItemOpbouw) && (item.Waarde != null) && (item.Waarde is DhRelatie) && ((item.Waarde as DhRelatie).Count == 1))
                {
                    // Zoek volgende eigenschap in bouwwaarde.
                    Guid id = (item.Waarde as DhRelatie)[0];
                    DhInstantie bouwinstantie = instantie.Model[id] as DhInstantie;
                    opbouwelementen.RemoveAt(0);
                    return GeefOpbouwItem(bouwinstantie, opbouwelementen);
                }
                return null;
            }
            foreach (DhItem item in instantie.Items)
            {
                if ((item is DhItemOpbouw) && (String.Compare(item.Naam, opbouwelementen[0], true) == 0))
                {
                    return (item as DhItemOpbouw);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits the '#'-path and delegates; a null instance or an empty path gives null.
        /// </summary>
        private DhItem GeefItem(DhInstantie instantie, String Eigenschapsnaam, bool isEigenschap)
        {
            if (instantie == null)
            {
                return null;
            }
            if ((Eigenschapsnaam != null) && (Eigenschapsnaam.Length > 0))
            {
                List<String> elementenIn = Eigenschapsnaam.Split(EIGENSCHAP_SEPARATOR[0]).ToList<string>();
                return GeefItem(instantie, elementenIn, isEigenschap);
            }
            return null;
        }

        /// <summary>
        /// Splits the '#'-path and walks it to an opbouw item; a null instance or an empty path
        /// gives null.
        /// </summary>
        private DhItem GeefOpbouwItem(DhInstantie instantie, String Eigenschapsnaam)
        {
            if (instantie == null)
            {
                return null;
            }
            if ((Eigenschapsnaam != null) && (Eigenschapsnaam.Length > 0))
            {
                List<String> elementenIn = Eigenschapsnaam.Split(EIGENSCHAP_SEPARATOR[0]).ToList<string>();
                return GeefOpbouwItem(instantie, elementenIn);
            }
            return null;
        }

        /// <summary>
        /// Looks the id up in the instance's own items first. If it is not there, the search
        /// descends only into the first opbouw item that holds exactly one relation to an existing
        /// instance, and returns that branch's result. Guid.Empty gives null.
        /// </summary>
        private DhItem GeefItem(DhInstantie instantie, Guid itemObjectID)
        {
            if (instantie == null)
            {
                return null;
            }
            if (itemObjectID != Guid.Empty)
            {
                DhItem item = instantie.Items[itemObjectID];
                if (item != null)
                {
                    return item;
                }

                DhItemLijst opbouwElementenLijst = instantie.GeefOpbouwItems();
                for (int i = 0; i < opbouwElementenLijst.Count; i++)
                {
                    DhItem opbouwItem = (opbouwElementenLijst[i]);
                    if ((opbouwItem.Waarde != null) && (opbouwItem.Waarde is DhRelatie) && ((opbouwItem.Waarde as DhRelatie).Count == 1))
                    {
                        Guid opbouwInstantieID = (opbouwItem.Waarde as DhRelatie)[0];
                        DhInstantie opbouwInstantie = instantie.Model[opbouwInstantieID] as DhInstantie;
                        if (opbouwInstantie != null)
                        {
                            return GeefItem(opbouwInstantie, itemObjectID);
                        }
                    }
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Only the 3D image cache is cleared; CADPlaatje2D and CADPlaatje2DLarge keep their paths.
        /// </summary>
        private void InstantieIsVeranderd()
        {
            CADPlaatje = "";
            InstantieGewijzigd = true;
        }
        /// <summary>
        /// True when every DO in the collection finds a pair whose DOT name equals its DOT's
        /// trivial name and whose DO name equals its SysNaam, both ignoring case. An empty
        /// collection matches. Only the first pair for each DOT name is considered.
        /// </summary>
        private bool EBOMatch(ReadOnlyCollection<DOInfo> readOnlyCollection, List<String> DOTNamen, List<String> DONamen)
        {
            foreach (DOInfo info in readOnlyCollection)
            {
                String naam = zoekDO(info, DOTNamen, DONamen);
                if (naam == null)
                {
                    return false;
                }
                if (naam.ToLowerInvariant() != info.SysNaam.ToLowerInvariant())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same test by id: the first pair with the DOT's id must carry the DO's id.
        /// </summary>
        private bool EBOMatch(System.Collections.ObjectModel.ReadOnlyCollection<DOInfo> readOnlyCollection, List<Guid> DOTNamen, List<Guid> DONamen)
        {
            foreach (DOInfo info in readOnlyCollection)
            {
                Guid? id = zoekDO(info, DOTNamen, DONamen);
                if (id == null)
                {
                    return false;
                }
                if (id != info.ID)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the DO name of the first pair whose DOT name matches, ignoring case, or null
        /// when none does. DONamen must be at least as long as DOTNamen.
        /// </summary>
        private String zoekDO(DOInfo info, List<String> DOTNamen, List<String> DONamen)
        {
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                if (info.DOT.TrivNaam.ToLowerInvariant() == DOTNamen[i].ToLowerInvariant())
                {
                    return DONamen[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the DO id paired with the first matching DOT id, or null when none does. The
        /// round trip through ToString gives back the same GUID.
        /// </summary>
        private Guid? zoekDO(DOInfo info, List<Guid> DOTNamen, List<Guid> DONamen)
        {
            for (int i = 0; i < DOTNamen.Count; i++)
            {
                if (info.DOT.ID == DOTNamen[i])
                {
                    return new Guid(DONamen[i].ToString());
                }
            }
            return null;
        }

        
        /// <summary>
        /// Converteer instantie naar EBO
        /// </summary>
        private WizardEBO InstantieNaarEbo(DhInstantie instantie)
        {
            // Lists the instance's DOs as name and type pairs and names the result by joining the
            // DO names with '|'. Example: DOs D1 and D2 give 'D1|D2'. Each entry of
            // GeefDeelObjecten must be a DhDeelObject.
            if (instantie == null)
            {
                return null;
            }
            DhDbObjectenLijst bol = instantie.GeefDeelObjecten();
            WizardEBO info = new WizardEBO();
            info.DOs = new List<WizardDOInfo>();
            for (int i = 0; i < bol.Count; i++)
            {
                DhDeelObject dbobj = (bol[i] as DhDeelObject);
                WizardDOInfo winfo = new WizardDOInfo();
                winfo.DONaam = dbobj.Naam;
                winfo.DOType = dbobj.KlasseAfbeeldNaam;
                info.DOs.Add(winfo);
            }

            info.Naam = string.Join("|", info.DOs.Select(p => p.DONaam).ToArray());
            return info;
        }
        /// <summary>
        /// Builds one WizardEigenschap for a property item. Document references become
        /// 'description,file name', with lists joined by '|'; colour references become the colour
        /// name with Kleur in '#RRGGBB'; geometry follows conversie; anything else goes through
        /// ToString. It also copies default and ForfaitaireWaarde values, the BronItem id, status,
        /// ranges and editability. Always returns a one-element list.
        /// </summary>
        private List<WizardEigenschap> GeefEigenschapIntern(DhInstantie instantie, String eigenschap, DhItemEigenschap Item, GeometrieConversie conversie = GeometrieConversie.GeenConversie, String outputPad = null)
        {
            WizardEigenschap lstelem = new WizardEigenschap();
            lstelem.Naam = eigenschap;
            lstelem.Waarde = null;

            if (Item.Waarde != null)
            {
                lstelem.Waarde = Item.Waarde.ToString();

                if (Item.Waarde is DhExterneReferentie)
                {
                    lstelem.Waarde = (Item.Waarde as DhExterneReferentie).Document.Omschrijving + "," + (Item.Waarde as DhExterneReferentie).Document.BestandsNaam;
                }
                else if (Item.Waarde is DhKleurverwijzing)
                {
                    lstelem.Waarde = (Item.Waarde as DhKleurverwijzing).Kleur.Naam;
                    if ((Item.Waarde as DhKleurverwijzing).Kleur.RGBA != null)
                    {
                        var dhCol = (Item.Waarde as DhKleurverwijzing).Kleur.RGBA.Value;
                        // Example: R 255, G 128 and B 0 give '#FF8000'.
                        lstelem.Kleur = string.Format("#{0:X2}{1:X2}{2:X2}", dhCol.R, dhCol.G, dhCol.B);
                    }
                    
                }
                else if (Item.Waarde is DhExterneReferentieLijst)
                {
                    String ref_lst = "";
                    DhExterneReferentieLijst ref_item_list = Item.Waarde as DhExterneReferentieLijst;
                    for (int j = 0; j < ref_item_list.Count; j++)
                    {
                        if (j > 0)
                        {
                            ref_lst += "|";
                        }
                        ref_lst += ref_item_list[j].Document.Omschrijving + "," + ref_item_list[j].Document.BestandsNaam;
                    }
                    lstelem.Waarde = ref_lst;
                }
                else if (Item.Waarde is DhGeGeometrie)
                {
                    switch (conversie)
                    {
                        case GeometrieConversie.MaakIfcDocument:
                            // A failed IFC export keeps the ToString() value set above.
                            String ifcPad = GeefEigenschapAlsIfcDocument(Item, outputPad);
                            if (ifcPad != null)
                            {
                                lstelem.Waarde = ifcPad;
                            }
                            break;
                        case GeometrieConversie.MaakRevitPlaatsBericht:
                            lstelem.Waarde = GeefEigenschapAlsRevitPlaatsbericht(Item, outputPad);
                            break;
                        case GeometrieConversie.MaakRevitContainer:
                            // Verwijzing naar bestaand Revit-document.
                            lstelem.Waarde = GeefEigenschapAlsRevitContainer(instantie);
                            break;
                        case GeometrieConversie.OpslaanRuw:
                            lstelem.Waarde = GeefEigenschapAlsBestand(instantie, Item, outputPad, false, GebruikerSmaakType.Onbepaald);
                            break;
                        case GeometrieConversie.OpslaanExportTechnisch:
                            lstelem.Waarde = GeefEigenschapAlsBestand(instantie, Item, outputPad, true, GebruikerSmaakType.Technisch);
                            break;
                        case GeometrieConversie.OpslaanExportPresentatie:
                            lstelem.Waarde = GeefEigenschapAlsBestand(instantie, Item, outputPad, true, GebruikerSmaakType.Presentatie);
                            break;
                        case GeometrieConversie.OpslaanExportOnbepaald:
                            lstelem.Waarde = GeefEigenschapAlsBestand(instantie, Item, outputPad, true, GebruikerSmaakType.Onbepaald);
                            break;
                        case GeometrieConversie.GeenConversie:
                            lstelem.Waarde = Item.Waarde.ToString();
                            break;
                        case GeometrieConversie.ArceerPatroon:
                            lstelem.Waarde = GeefArceerPatroon(instantie, Item, outputPad);
                            break;
                    }
                    // The unit comes from the item's 'Eenheid' info, for geometry as for plain
                    // values.
                    lstelem.Eenheid = Item.GeefInfo("Eenheid");
                }
                else
                {
                    lstelem.Waarde = Item.Waarde.ToString();
                    lstelem.Eenheid = Item.GeefInfo("Eenheid");
                }
            }

            //default waarde
            if (Item.DefaultWaarde != null)
            {
                if ((Item.DefaultWaarde as DhKleurverwijzing) != null)
                {
                    lstelem.DefaultWaarde = (Item.DefaultWaarde as DhKleurverwijzing).Kleur.Naam;
                }
                else
                {
                    lstelem.DefaultWaarde = Item.DefaultWaarde;
                }
            }

            if (Item.ForfaitaireWaarde != null)
            {
                lstelem.ForfaitaireWaarde = Item.ForfaitaireWaarde;
            }

            // Id is the ObjectId of the item's BronItem, not of the item itself.
            lstelem.Id = Item.BronItem.ObjectId.ToString();
            lstelem.WaardeStatus = Item.WaardeStatus;
            bool bWijzigbaar;

            // Editable when the item is empty, or holds its own value without its own method, and
            // its status is neither DhHerbereken nor DhOnberekenbaar. Example: an item with a
            // value and HeeftEigenMethode set gives false.
            if (((Item.Waarde == null) || ((Item.HeeftEigenWaarde) && (!Item.HeeftEigenMethode))) && (Item.WaardeStatus != eItemWaardeStatus.DhHerbereken) && (Item.WaardeStatus != eItemWaardeStatus.DhOnberekenbaar))
            {
                //leeg, ongewijzigd
                bWijzigbaar = true;
            }
            else
            {
                bWijzigbaar = false;
                if (Item.WaardeStatus == eItemWaardeStatus.DhOnberekenbaar)
                {
                    //waarde foutief, ongewijzigd
                    lstelem.WaardeStatus = eItemWaardeStatus.DhOnberekenbaar;
                }
            }

            lstelem.Wijzigbaar = bWijzigbaar;

            // Ranges are attached only when at least one of the four is set.
            if ((Item.AbsoluutBereik != null) || (Item.BouwkundigBereik != null) || (Item.CourantBereik != null) || (Item.DynamischBereik != null))
            {
                lstelem.Bereiken = new WizardEigenschapBereiken(Item.Naam, Item.AbsoluutBereik, Item.BouwkundigBereik, Item.CourantBereik, Item.DynamischBereik);
            }

            DhDbLog.LogTrace("DBBWIZARD_VIEWDATA_GeefEigenschapIntern", DhDbLogSeverity.Monitor, string.Format("(naam:{0}, waarde:{1})", eigenschap, lstelem.Waarde));
            List<WizardEigenschap> retlist = new List<WizardEigenschap>();
            retlist.Add(lstelem);
            return retlist;
        }

        /// <summary>
        /// Returns the first non-null 'ArceerPatroon' info of a solid element in the 3D model, or
        /// an empty string. Before that, each fixed-shape placement goes through KopieTekstwaardes.
        /// Model3D is then rebuilt by PlaatsAfhankelijkeElementenPartieel, with a predicate that is
        /// false for fixed-shape placements. The rebuilt model is assigned to the geometry object
        /// held by the item.
        /// </summary>
        private string GeefArceerPatroon(DhInstantie instantie, DhItemEigenschap Item, string outputPad)
        {
            String arceerPatroon = "";
            DhGeometrie.DhGeGeometrie geometrie = (Item.Waarde as DhGeometrie.DhGeGeometrie);
            for (int i = 0; i < geometrie.Model3D.Count; i++)
            {
                DhGeometrie.DhGeElement element = geometrie.Model3D[i];
                if (element is DhGeometrie.DhGe3DVormvastePlaatsing)
                {
                    var VormvastePlaatsing = element as DhGeometrie.DhGe3DVormvastePlaatsing;
                    KopieTekstwaardes(VormvastePlaatsing, null);
                }
            }

            DhGeometrie.DhGe3DModel model3D = new DhGe3DModel();
            model3D.Parent = geometrie;
            geometrie.Model3D.PlaatsAfhankelijkeElementenPartieel(model3D, (element, plaatsing) =>
            {
                return !(element is DhGeometrie.DhGe3DVormvastePlaatsing);
            });

            geometrie.Model3D = model3D;

            var elementen = geometrie.Model3D.ToList();
            for (int i = 0; i < elementen.Count; i++)
            {
                DhGeometrie.DhGeElement element = elementen[i];
                if (element is DhGeometrie.DhGeMassiefElement)
                {
                    String test = (element as DhGeometrie.DhGeMassiefElement).GeefInfo("ArceerPatroon");
                    if (test != null)
                    {
                        arceerPatroon = test;
                        break;
                    }
                }
            }
           
            return arceerPatroon;
            
        }

        /// <summary>
        /// Writes the geometry to '&lt;new GUID&gt;.dhg' in outputPad and returns that path, so
        /// every call writes a new file. With maakExportGeometrie the geometry is first converted
        /// by DataExtractor.MaakExportGeometrie in the given style. These files are not recorded
        /// for Dispose.
        /// </summary>
        private static String GeefEigenschapAlsBestand(DhInstantie instantie, DhItemEigenschap Item, String outputPad, bool maakExportGeometrie, GebruikerSmaakType smaak)
        {
            String plaatje = System.Guid.NewGuid().ToString() + ".dhg";
            String Uitvoerpad1 = Path.Combine(outputPad, plaatje);
            DhGeGeometrie waarde = Item.Waarde as DhGeGeometrie;
            if (maakExportGeometrie)
            {
                waarde = DataExtractor.MaakExportGeometrie(waarde, instantie, smaak);
            }
            waarde.Write(Uitvoerpad1);

            return Uitvoerpad1;
        }
        /// <summary>
        /// Exports a copy of the geometry. Hole definitions are removed, the 3D model goes through
        /// GeefAfbeeldModel, and the result is turned into presentation export geometry. An IFC
        /// document is then built from the working instance with annotation size 0 and saved as
        /// '&lt;new GUID&gt;.ifc' in outputPad. Returns null when saving reports failure.
        /// </summary>
        private String GeefEigenschapAlsIfcDocument(DhItemEigenschap Item, String outputPad)
        {
            DhGeGeometrie instantieGeometrie = (Item.Waarde as DhGeGeometrie).Copy() as DhGeGeometrie;
            instantieGeometrie = DhGe3DModelBewerkingen.VerwijderDhGatDefinitie(instantieGeometrie);
            instantieGeometrie.Model3D = DhGe3DModelBewerkingen.GeefAfbeeldModel(instantieGeometrie.Model3D, true, false, true) as DhGe3DModel;

            DhGeGeometrie wizarddataGeometrie = DataExtractor.MaakExportGeometrie(instantieGeometrie, Instantie, GebruikerSmaakType.Presentatie);

            int annotatieCentimeters = 0;
            DhIfcDocument ifcdoc = DhIfcDocument.MaakDocumentVanInstantie(Instantie, wizarddataGeometrie.Model3D, annotatieCentimeters);

            string plaatje = System.Guid.NewGuid().ToString() + ".ifc";
            string outputBestand = Path.Combine(outputPad, plaatje);
            bool exportOK = ifcdoc.Opslaan(outputBestand, "SellaVel Bibliotheek");
            if (exportOK)
            {
                return outputBestand;
            }
            return null;
        }


		/// <summary>
		/// Uses the first external reference of the 'Revit_CAD' item when its full path exists on
		/// disk. Otherwise, or when that item is missing, it falls back to
		/// BerichtenGenerator.HeeftDezeInstantieRevitGeometrie. The parameter named Instantie hides
		/// the property of the same name, so everything here works on the passed instance.
		/// </summary>
		private Object GeefEigenschapAlsRevitContainer(DhInstantie Instantie)
		{
            String revitPad = "";
            DhItem revitItem = Instantie.Items["Revit_CAD"];
            if (revitItem != null)
            {
                DhExterneReferentieLijst referenties = revitItem.Waarde as DhExterneReferentieLijst;
                if (referenties != null)
                {
                    DhExterneReferentie referentie = referenties[0];
                    if (referentie != null)
                    {
                        revitPad = DhBestandsSysteem.GeefVolledigPad(referentie.Document.BestandsNaam);
                        if (!DhBestandsSysteem.BestandBestaat(revitPad))
                        {
                            revitPad = "";
                        }
                    }
                }
            }
            if (String.IsNullOrEmpty(revitPad))
            {
                revitPad = BerichtenGenerator.HeeftDezeInstantieRevitGeometrie(Instantie);
            }
            return revitPad;
        }

        /// <summary>
        /// Builds a placement message for the geometry with read-only family parameters and the
        /// working instance's DhAppTekenen properties, then adds temporary bitmaps and general 3D
        /// details. It writes the message to '&lt;new GUID&gt;.hdhRevit' in outputPad and returns
        /// that path. The file starts with the message's class name as a BinaryWriter string,
        /// followed by the message itself.
        /// </summary>
        private String GeefEigenschapAlsRevitPlaatsbericht(DhItemEigenschap Item, String outputPad)
        {
            String plaatje = System.Guid.NewGuid().ToString() + ".hdhRevit";
            String Uitvoerpad1 = Path.Combine(outputPad, plaatje);
            DhGeGeometrie waarde = Item.Waarde as DhGeGeometrie;
            BerichtenGenerator.DhRevitExportInstellingen instellingen = new BerichtenGenerator.DhRevitExportInstellingen();

            OpbouwboomController gmgc = new OpbouwboomController();
            gmgc.Set(Instantie);
            instellingen.FamilyParametersReadOnly = true;
            List<DhItemEigenschap> eigenschappen = gmgc.GeefEigItems(eItemClassificatieType.DhAppTekenen, false);

            DhBerichtPlaatsingNaarCAD berichtPlaatsing = BerichtenGenerator.Plaats3DCADRevit(waarde, instellingen, Instantie, eigenschappen, DhBerichtPlaatsingNaarCAD.eBouwStatus.DhNormaal, DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Geselecteerd);

            BerichtenGenerator.KopieerTijdelijkeBitmapsInBericht(berichtPlaatsing);
            BerichtenGenerator.VerwerkNaar3DAlgemeneDetailsInPlaatsBericht(berichtPlaatsing, ZoekuitkomstInfo, Instantie, 10, false, false, false);

            // FileMode.Create overwrites a file of the same name; writer.Close also closes the
            // stream before the using block disposes it.
            using (FileStream filestream = new FileStream(Uitvoerpad1, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(filestream);

                String classNaam = berichtPlaatsing.GetType().Name;
                writer.Write(classNaam);
                berichtPlaatsing.Write(writer);
                writer.Close();
            }

            return Uitvoerpad1;

        }


        /// <summary>
        /// Only forgets the recorded ids; the instances themselves are not deleted here.
        /// </summary>
        private void VerwijderAlleInstanties()
        {
            if (mNieuweInstantieGUIDs != null)
            {
                mNieuweInstantieGUIDs.Clear();
            }
        }
        /// <summary>
        /// Forgets the created instance ids, drops the working instance and deletes every recorded
        /// image that still exists. An exception from File.Delete, for example on a locked file,
        /// stops the loop and leaves the remaining files in place.
        /// </summary>
        public void Dispose()
        {
            VerwijderAlleInstanties();
            if (mWerkInstantie != null)
            {
                mWerkInstantie = null;
            }
            if (mTijdelijkeCadBestanden != null)
            {
                foreach (String tijdelijkCadBestand in mTijdelijkeCadBestanden)
                {
                    if (File.Exists(tijdelijkCadBestand))
                    {
                        File.Delete(tijdelijkCadBestand);
                    }
                }
            }
        }
        #endregion
    }
}

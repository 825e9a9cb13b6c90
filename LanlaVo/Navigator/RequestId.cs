namespace LanlaVo.Navigator
{
  // Een lijstje van de ondersteunde requests
  public enum RequestId
  {
    /// <summary>
    /// Negative value, so it sits apart from every real request and from the default None.
    /// </summary>
    CleanUp = -1,

    /// <summary>
    /// Default of an uninitialised RequestId field, so 0 must stay free of any action.
    /// </summary>
    None = 0, // Nog geen actie is gevraagd

    // Requests met een cijfer, altijd uniek
    SetSectionBouwlaag3D = 1,
    /// <summary>
    /// Values are explicit: renumbering changes any integer cast from or compared with them.
    /// </summary>
    SetSectionAanzicht3D = 2,
    SetSectionDoorsnede3D = 3,

    // Bouwlagen topbalk
    ReadBouwlagen = 4,

    // Views topbalk
    ActiefWerkvlak = 5,
    ToonWorkPlane = 6,
    VerbergWorkPlane = 7,
    ToonPlattegrondPerspectief = 8,

    //Algemeen openen van views
    ToonPlattegrond = 9,
    ToonAanzicht = 10,
    ToonDoorsnede = 11,
    ToonDetail = 12,
    Toon3DView = 13,
    /// <summary>
    /// Variants of a base request reuse its number plus 1000, 2000 or 3000, e.g. 13 becomes 1013.
    /// </summary>
    Toon3DMetKijkdoosOpSelectie = 1013,
    ToonView = 14,
    PrintActieveView = 1014,
    CreateBouwlaag = 15,
    CreateBouwlaagOnder = 16,
    VerwijderBouwlaag = 17,
    VerwijderView = 18,
    WijzigBouwlaagNaam = 19,

    // Projectinfo subtopbalk
    DialogProjectInformation = 20,
    DialogBrowserOrganisationSheets = 1020,
    DialogPhases = 21,

    // Tabellen subtopbalk
    ToonTabel = 22,
    ToonDraftingView = 1022,
    NieuweTabel = 23,
    VerwijderTabel = 1023,
    DupliceerTabel = 2023,
    NieuweMaterialTakeof = 24,
    VerwijderMaterialTakeof = 1024,
    NieuweSheetlist = 25,
    VerwijderSheetlist = 1025,
    NieuweNoteBlocklist = 1125,
    /// <summary>
    /// This value is NieuweNoteBlocklist plus 1000, so a switch or name lookup on the number can tell
    /// them apart.
    /// </summary>
    VerwijderNoteBlocklist = 2125,
    NieuweViewlist = 1225,
    /// <summary>
    /// Also NieuweViewlist plus 1000. Enum.ToString returns its own name.
    /// </summary>
    VerwijderViewlist = 2225,

    // Legendas subtopbalk
    NieuweLegenda = 26,
    VerwijderLegenda = 1026,
    NieuweKeyNoteLegenda = 1126,

    // Drafting views in de browser
    NieuweDraftingView = 27,
    VerwijderDraftingView = 1027,

    // Afdrukken subtopbalk
    NieuwAfdrukblad = 28,
    ToonAfdrukblad = 1028,
    UpdateAfdrukbladen = 2028,
    PrintActiefAfdrukblad = 1029,
    PrintSamengevoegdAfdrukblad = 2029,
    WijzigAfdrukbladNaam = 30,
    VerwijderAfdrukblad = 31,
    DupliceerAfdrukblad = 32,
    DupliceerAfdrukbladMetAnnotatie = 33,
    DupliceerAfdrukbladAlsAfhankelijk = 34,
    DupliceerAfdrukbladAfhandeling = 35,
    DupliceerViewOpAfdrukbladAfhandeling = 1035,
    VerwijderViewVanAfdruk = 36,
    VervangViewVanAfdruk = 1036,
    PlaatsViewOpAfdruk = 37,
    KopieerEnPlaatsViewOpAfdruk = 1037,
    PlaatsViewOpAfdrukEnActiveerAfdruk = 38,
    KopieerEnPlaatsViewOpAfdrukEnActiveerAfdruk = 1038,
    ViewNaarVoorgrond = 39,

    // Families subtopbalk
    PlaatsFamily = 40,
    WijzigFamily = 1040,
    WijzigLabelKopjes = 2040,
    WijzigMaatlijnKopjes = 3040,
    VerwijderFamily = 41,
    WijzigFamilyNaam = 42,
    WijzigViewNaam = 43,

    // Groepen subtopbalk
    PlaatsGroup = 140,
    /// <summary>
    /// Group requests follow the same offset scheme on 140, clear of the family values 40 to 3040.
    /// </summary>
    WijzigGroup = 2140,

    //Nieuw views
    NieuwStandaard3D = 50,
    NieuwCameraStandpunt = 51,
    NieuwePlattegrond = 52,
    NieuwAreaPlan = 53,
    NieuwPlafondPlan = 54,
    NieuwConstructiefPlan = 55,
    PlaatsNieuwSectionView = 56,
    PlaatsNieuwElevationView = 57,
    PlaatsNieuwDetailView = 58,
    //Dupliceren van views
    DupliceerView = 61,
    DupliceerViewMetAnnotatie = 62,
    DupliceerViewAsDependet = 63,
    //Reeksen
    ToonAfdrukbladReeks = 64,
    //Dupliceren van reeksen
    DupliceerViewReeks = 65,
    DupliceerViewMetAnnotatieReeks = 66,
    DupliceerViewAlsAfhankelijkReeks = 67,

    //Projectsettings
    VastleggenProjectInstellingen = 70,
    NLRSConversie = 71,
    UpgradeProjectFamilies = 72,

    // Overige commando's
    ProjectInfoVerversen = 80,
    Ververslijsten = 81,
    ZoekOpInBCB = 82,
  }
}

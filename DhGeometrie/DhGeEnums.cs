using System;

namespace DhGeometrie
{
  /// <summary>
  /// Maatlijn bestemming - waar noemt men een dimensie waar?
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum DhGeMaatDragerBestemming
  {
    Onbepaald,
    Boven,
    Rechts,
    Onder,
    Links,
    Inwendig,
    // the dimension lines of a layout (126)
    Midden,
    Lijn,
    LijnBuiten,
    BuitenBuiten,
    BuitenBuitenVerder
  }

  /// <summary>
  /// Maatlijn soort - waar gaat het te noemen maatlijn over?
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum DhGeMaatDragerSoort
  {
    Onbepaald,
    HoofdmaatTrace,
    SnedemaatTrace,
    BinnenmaatTrace,
    // the dimension lines of a layout (126)
    Lineair,
    Hulplijn,
    Horizontale
  }

  /// <summary>
  /// Lettertypebronnen
  /// </summary>
  [System.Runtime.InteropServices.Guid("B1B7B9EE-5FAC-4E3F-B632-C18316E8D23F")]
  public enum FontBronnen
  {
    /// <summary>
    /// De letter maakt gebruik van het op de machine gangbare true type lettertypesysteem
    /// </summary>
    TrueType,
    /// <summary>
    /// De letter maakt gebruik van het ACAD standaardlettertype
    /// </summary>
    SOLRADEXStandaard,
    /// <summary>
    /// Variant van de ACAD standaardletter
    /// </summary>
    SOLRADEXStandaardA,
    /// <summary>
    /// Variant van de ACAD standaardletter
    /// </summary>
    SOLRADEXStandaardB
  }

  /// <summary>
  /// 3D Model type
  /// </summary>
  [System.Runtime.InteropServices.Guid("FBC69371-5028-4762-B0EC-FCB0EA942EA9")]
  public enum DhGe3DModelType
  {
    /// <summary>
    /// Onbekend, wellicht tijdelijk tijdens creatie
    /// </summary>
    ModelTypeOnbekend,
    /// <summary>
    /// 3D-model
    /// </summary>
    ModelType3D,
    /// <summary>
    /// 2D-model met hoogtebereik
    /// </summary>
    ModelType2D5
  }

  /// <summary>
  /// Dimensie type
  /// </summary>
  [System.Runtime.InteropServices.Guid("FBD1F061-F4F3-4EBF-AE7F-C72FBC7FF784")]
  public enum DimensieType
  {
    /// <summary>
    /// Dimensie 2D
    /// </summary>
    Dimensie2D,
    /// <summary>
    /// Dimensie 3D
    /// </summary>
    Dimensie3D,
    /// <summary>
    /// Onbepaald and Laatste come after the real values. Laatste marks the end of the list, so new
    /// values belong before these two.
    /// </summary>
    Onbepaald,
    Laatste
  }


  [System.Runtime.InteropServices.Guid("E3E6B35F-90EB-4CBE-BC3C-674208B0C726")]
  public
    enum GebruikerSmaakType
  {
    /// <summary>
    /// Onbepaald and Laatste close the list; new kinds go above them.
    /// </summary>
    Technisch,
    Presentatie,
    Onbepaald,
    Laatste
  }
  [System.Runtime.InteropServices.Guid("7DF58346-9578-4FBB-9C75-DF059305CB3B")]
  public
    enum KijkwijzeType
  {
    // Getekend op een snedevlak
    Snede,
    // Getekend op een aanzichtvlak
    Aanzicht,
    /// <summary>
    /// Onbepaald and Laatste close the list; new views go above them.
    /// </summary>
    Onbepaald,
    Laatste
  }
  [System.Runtime.InteropServices.Guid("6EA3FD35-0BAB-4F5A-9DB9-763FF29471D4")]
  public
  enum OptilStatusType
  {
    /// <summary>
    /// Explicit 0 makes NietOptillen the default value of an uninitialised field.
    /// </summary>
    NietOptillen = 0,
    Optillen,
    OptillenEnKantelen
  }
  [System.Runtime.InteropServices.Guid("182ED7DC-6F04-448F-8F8E-53134114FC0E")]
  public
    enum WeergaveStatusType
  {
    Verplicht,
    Optioneel,
    Informatief,
    Tekenhulp,
    Markering
  }
  [System.Runtime.InteropServices.Guid("3D38282A-45C0-4E30-9BDE-BE0B093317A5")]
  public
    enum AfschuinStatusType
  {
    /// <summary>
    /// Values are fixed explicitly and may be stored, so they must not be renumbered.
    /// </summary>
    NietAfschuinen = 0,
    BovenkantAfschuinen = 1,
    OnderkantAfschuinen = 2
  }
  [System.Runtime.InteropServices.Guid("12E4663C-0128-4C48-920B-E831BAE8ABFB")]
  public
  enum RandAfschuiningInfoType
  {
    // Er is niets bijzonders info te geven
    Loodrecht,
    // Dit element is schuin, maar blijft in een vlak dat evenwijdig aan de Z-as staat
    Verticaal,
    // Dit element is schuin, maar blijft in een horizontaal vlak
    Horizontaal,
    // Dit element is willekeurig afgeschuind
    Oplossen
  }
  [System.Runtime.InteropServices.Guid("ED7653D9-1260-4E76-9CD8-FBF957EA3BB1")]
  public
    enum HellingInfoType
  {
    // De waarde is de hoek in graden met de horizontaal.
    WaardeIsHoek,
    // De waarde is het hoogteverschil tussen een 'laag' en een 'hoog' punt.
    WaardeIsHoogte,
    // Er is geen vaste hoogte
    HoogteIsVariabel
  }
  [System.Runtime.InteropServices.Guid("9441DD7E-3F96-4981-8345-797E831CCFE4")]
  public
  enum DhGeObleroKlapStatus
  {
    /// <summary>
    /// Ongeklapt is 0 and so the default value.
    /// </summary>
    Ongeklapt = 0,
    PositieveKlapX,
    PositieveKlapY,
    /// <summary>
    /// NegatieveKlapZ sits between the positive and negative X values, so the numbers do not follow
    /// an axis pattern. Existing values must keep their place.
    /// </summary>
    NegatieveKlapZ,
    NegatieveKlapX,
    NegatieveKlapY
  }
  [System.Runtime.InteropServices.Guid("F1B0EE7E-E738-48C9-9C73-418625DFB75F")]
  public
    enum MaatlijnSymboolType
  {
    /// <summary>
    /// Values 0 to 5 are filled symbols and the arrows start at 101. The numbers are set explicitly
    /// and must stay fixed.
    /// </summary>
    Kaal = 0,
    Ruit = 1,
    Vierkant = 2,
    Cirkel = 3,
    Hart = 4,
    Schuin = 5,
    PijlOpen = 101,
    PijlGesloten = 102
  }
  [System.Runtime.InteropServices.Guid("F0A9A641-F562-43A3-8699-920EBB16557E")]
  public
    enum DhGeHorizontaleUitlijning
  {
    Links = 0,
    Midden = 1,
    Rechts = 2
  }
  [System.Runtime.InteropServices.Guid("E3C09059-B0D3-4390-B25B-9D18E6FF1FFA")]
  public
    enum DhGeVerticaleUitlijning
  {
    /// <summary>
    /// Explicit values 0 to 3. The member names also appear in other enums, so they need the type
    /// name.
    /// </summary>
    Op = 0,
    In = 1,
    Boven = 2,
    Onder = 3
  }
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum ConnectorType
  {
    Electrical,
    Duct, //Luchtkanaal
    Pipe,
    CableTray,
    Conduit
  }
  [System.Runtime.InteropServices.ComVisible(false)]
  public enum DhGeBooleanOperationType
  {
    /// <summary>
    /// union is 0 and difference 1; intersection is set to 3, so 2 is not used.
    /// </summary>
    union,
    difference,
    intersection = 3,
    Union = union,
    Difference = difference,
    Subtract = difference,
    Aftrekken = difference,
    Intersection = intersection
  }
  [System.Runtime.InteropServices.Guid("5441CB9B-4B39-4828-AEBC-33E91683E6AE")]
  public
    enum SnedeType
  {
    /// <summary>
    /// OnbekendeSnede is 0; the other values follow in declaration order, so inserting a member
    /// shifts everything after it.
    /// </summary>
    OnbekendeSnede = 0,
    VoorAanzicht,
    AchterAanzicht,
    BovenAanzicht,
    OnderAanzicht,
    LinkerAanzicht,
    RechterAanzicht,
    SnedeNaarVoor,
    SnedeNaarAchter,
    SnedeNaarBoven,
    SnedeNaarOnder,
    SnedeNaarLinks,
    SnedeNaarRechts,
    DrieD,
    Symbool,
    Verzamelblad,
    // the product drawings of a stair (129's CAD codes #L to #Z, #8)
    ProductPrincipe,
    Eindverwerking,
    BasisPlaatsing,
    Dakrand,
    Gevelprincipe,
    Gevelrand,
    Afknikvolume,
    Vrijverloop,
    Gevelrandseg,
    Beweegbaar,
    MinipaneelKnoop,
    // the detail section 064 falls back on when a build-up has no front view
    Detail,
    // the frame sections and views 118's conversion looks up
    Hoofdsnede, SNEDE_open, SNEDE_geopend, kozijn, Plattegrond, Dwarsdoorsnede,
    // the sections of a junction part (125): its profile, its frame and its pipes; a chimney's transparent section (128)
    Profiel,
    Raamwerk,
    SNEDE_BUIZEN,
    SnedeTransparantence,
    // the sections and views of a dormer (024)
    ModelHoek, NulPunt, Wand, Dak, VleugelHellingen, VleugelHellingenRechts, VleugelVoorRechtsdraaiend, Doorsnede, KapPlint, KapPlintRechts, OmtrekLijn
  }
  /// <summary>
  /// Bouwstatus.
  /// </summary>
  [System.Runtime.InteropServices.Guid("083F6B0D-BEF5-4838-B6BF-6ED3B84F1E86")]
  public enum BouwStatusType { Nieuwbouw, Bouwplaatsvoorziening, Sloop, Bestaand, Gebruiker, TijdelijkAfwezig, Informatie, Onbepaald, Laatste }
  /// <summary>
  /// Invalshoek van de bouwstatus.
  /// </summary>
  [System.Runtime.InteropServices.Guid("92DBB3D5-03F1-4341-B160-987E07DF0CC9")]
  public
    enum BouwStatusInvalshoekType
  {
    /// <summary>
    /// Sloop is pinned to 1, and later members follow it as 2, 3 and onward. Reordering changes
    /// stored values.
    /// </summary>
    VoorDeBouw = 0,
    Sloop = 1,
    SloopBouwen,
    Bouwen,
    NaDeBouw,
    Onbepaald,
    Laatste
  }

}

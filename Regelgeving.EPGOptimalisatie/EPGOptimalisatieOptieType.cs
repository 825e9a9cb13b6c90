/*
 * Lists the categories the optimisation chooses options from, running from envelope insulation and
 * glazing through heating, tap water, ventilation and cooling to PV panels; the trailing comments
 * mark ordinal positions.
 */
namespace Regelgeving.EPGOptimalisatie
{
  public enum EPGOptimalisatieOptieType
  {
    DakIsolatie,
    VloerIsolatie,
    GevelIsolatie,
    KozijnGlas,
    KozijnDeur,
    KozijnPaneel,
    KozijnProfiel,
    Zonwering,
    Afstandhoudertje,
    VerwarmingOpwekker, // 9
    VerwarmingDistributie,
    VerwarmingAfgifte,
    TapwaterOpwekker,
    TapwaterDistributie,
    TapwaterAfgifte,
    DoucheWarmteTerugwinning, // 15
    Zonneboiler,
    VentilatieVoorziening,
    VentilatieDistributie,
    KoelingOpwekker,
    KoelingDistributie, // 20
    KoelingAfgifte,
    RekenZone,
    Gebouw,
    OpenVerbrandingstoestel,
    PVPanelen // 25
  }
}

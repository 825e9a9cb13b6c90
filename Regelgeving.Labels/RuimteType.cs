namespace Regelgeving.Labels;

/// <summary>
/// Soort ruimte waarvoor een label per ruimte wordt bepaald.
/// </summary>
public enum RuimteType
{
  Hal, Woonkamer, Keuken, Slaapkamer, Badkamer, Toilet, Zolder, Verblijfsruimte, Overig
}

namespace FenleRex
{
  /// <summary>
  /// Weergave oppervlaktemapping
  /// </summary>
  public enum WeergaveWijze
  {
    /// <summary>
    /// Standaard is 0, so it is the default value of an unset mapping.
    /// </summary>
    Standaard = 0,
    Hulp = 1,
    Negeren = 2,
  }
} // End of namespace FenleRex

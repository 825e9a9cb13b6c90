namespace FenleRexToolControls
{
  /// <summary>
  /// Soorten muismodi
  /// </summary>
  public enum MuisModi
  {
    /// <summary>
    /// Selecteren is 0, so it is the default mode of an unset value.
    /// </summary>
    Selecteren = 0,
    Zoomen = 1,
    Verschuiven = 2,
    Draaien = 3,
    Wandelen = 4,
  } // End of enum MuisModi
} // End of namespace FenleRexToolControls

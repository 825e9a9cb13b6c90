namespace FenleRex
{
  /// <summary>
  /// Raised after the selection has changed.
  /// </summary>
  public delegate void SelectieVeranderdDelegate(object sender, SelectieVeranderdEventArgs args);

} // End of namespace FenleRex

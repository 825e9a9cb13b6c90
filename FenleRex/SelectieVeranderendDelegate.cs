namespace FenleRex
{
  /// <summary>
  /// Raised while the selection is changing, before SelectieVeranderd.
  /// </summary>
  public delegate void SelectieVeranderendDelegate(object sender, SelectieVeranderendEventArgs args);

} // End of namespace FenleRex

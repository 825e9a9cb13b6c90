/*
 * Declares the handler signature for events that pass a TableSizeEventArgs payload.
 */
namespace TelroRixUI {
  public delegate void TableSizeSelectedEventHandler(
        object sender, TableSizeEventArgs e);
}

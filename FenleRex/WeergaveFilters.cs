/*
 * Bit flags that choose which kinds of weergave are drawn. The presets combine the single bits,
 * and Alle and NormalePrestatie both equal 31, so they are one value.
 */
using System;


namespace FenleRex
{
  /// <summary>
  /// Waarden voor de soort weergave
  /// </summary>
  [Flags]
  public enum WeergaveFilters
  {
    Geen = 0,
    Lijnen = 1,
    Omlijningen = 2,
    Vlakvullingen = 4,
    Textuurvullingen = 8,
    Arceervullingen = 0x10,
    Alle = Lijnen | Omlijningen | Vlakvullingen | Textuurvullingen | Arceervullingen,
    NormalePrestatie = Lijnen | Omlijningen | Vlakvullingen | Textuurvullingen | Arceervullingen,// 31
    /// <summary>
    /// Drops only the Textuurvullingen bit from Alle.
    /// </summary>
    BeterePrestatie = Lijnen | Omlijningen | Vlakvullingen | Arceervullingen, // 23
    HogePrestatie = Lijnen | Omlijningen | Vlakvullingen, // 7
    Wireframe = Lijnen | Omlijningen, // 3
  } // End of enum WeergaveFilters
}

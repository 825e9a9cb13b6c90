/*
 * Bit flags that pick menu groups, so several groups combine with bitwise OR.
 */
using System;


namespace FenleRex
{
  /// <summary>
  /// Waarden
  /// </summary>
  [Flags]
  public enum MenuGroepen
  {
    Geen = 0,
    MuisModi = 1,
    Navigatie = 2,
    Ordening = 4,
    Acties = 8,
    OptiesSchakelaars = 16,
    OptiesInstellingen = 32,
    OptiesLicht = 64,
    OptiesKnoppenbalk = 128,
    /// <summary>
    /// Gebruiker has the value 63, the first six groups, and leaves out OptiesLicht and
    /// OptiesKnoppenbalk.
    /// </summary>
    Gebruiker = MuisModi | Navigatie | Ordening | Acties | OptiesSchakelaars | OptiesInstellingen,
    Alle = MuisModi | Navigatie | Ordening | Acties | OptiesSchakelaars | OptiesInstellingen | OptiesLicht | OptiesKnoppenbalk,
  }
}

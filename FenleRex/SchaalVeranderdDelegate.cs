using System;


namespace FenleRex
{
  /// <summary>
  /// Methodesignatuur van het event dat optreedt bij wijziging van de instelling van de schaal
  /// </summary>
  /// <param name="sender">Het object dat dit event veroorzaakt heeft</param>
  /// <param name="args"><see cref="SchaalVeranderdEventArgs"/>De event argumenten</param>
  public delegate void SchaalVeranderdDelegate(Object sender, SchaalVeranderdEventArgs args);
}

using System;

namespace IDhDocument
{
  //------------------------------------------------------------------------------------------
  /// <summary>
  /// Algemene Interface van het document library object
  /// </summary>
  //------------------------------------------------------------------------------------------
  [System.Runtime.InteropServices.Guid("1e92e360-295c-4b63-91bc-e97286f864b3")]
  public interface IDhDocument
  {
    //---------------------------------------------------------------------------------------------
    // Basis methoden
    //---------------------------------------------------------------------------------------------

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Start de DLL
    /// </summary>
    //---------------------------------------------------------------------------------------------
    void DhDllOpstarten();

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Sluit de DLL af
    /// </summary>
    //---------------------------------------------------------------------------------------------
    void DhDllAfsluiten();


    /// <summary>
    /// Kopieert een bestand, waarin de bestandsnamen absolute paden zijn.
    /// </summary>
    /// <param name="VolledigeBronNaam">Bron naam van het bestand (absoluut pad).</param>
    /// <param name="VolledigeDoelNaam">Doel naam van het bestand (absoluut pad).</param>
    /// <param name="Overschrijven">Indien true: zal het doel-bestand worden overschreven als die bestaat; indien false: niet</param>
    void KopieerBestand( string VolledigeBronNaam, string VolledigeDoelNaam, bool Overschrijven );

    /// <summary>
    /// Geeft het volledige pad na digitale-buro/huis/project-mappen te hebben doorzocht.
    /// </summary>
    /// <param name="RelatiefPad">Het relatieve pad.</param>
    /// <returns>Het volledige pad.</returns>
    string GeefVolledigPad( string RelatiefPad );
  }
}

/*
 * Exposes the document library through a single COM-visible class (fixed Guid, no generated class
 * interface) that implements IDhDocument by pure delegation. Startup and shutdown forward to
 * LorsaLin.DhDll and then to the unqualified DhDll, while the file operations hand their arguments
 * straight to DhBestandsSysteem. The class keeps no state of its own, so DhDllOpstarten is the
 * only call order the code implies: it comes before the other members.
 */
using System;
using LorsaLin;
using Microsoft.Win32;

namespace DhDocument
{
  //------------------------------------------------------------------------------------------
  /// <summary>
  /// Algemeen toegangsobject van de document library
  /// </summary>
  //------------------------------------------------------------------------------------------
  [System.Runtime.InteropServices.Guid("3019f492-dce0-485f-b061-8b9b25531d73")]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhDocument : IDhDocument.IDhDocument
  {
    //---------------------------------------------------------------------------------------------
    // Constructoren
    //---------------------------------------------------------------------------------------------

    //---------------------------------------------------------------------------------------------
    ///<summary>
    ///Constructor
    ///</summary>
    //---------------------------------------------------------------------------------------------
    public DhDocument()
    {
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public void DhDllOpstarten()
    {
      // LorsaLin's DhDll is started before the unqualified DhDll, which the name lookup of this
      // namespace resolves.
      LorsaLin.DhDll.Opstarten();
      DhDll.Opstarten();
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public void DhDllAfsluiten()
    {
      // Shutdown keeps the startup order rather than reversing it: LorsaLin.DhDll is closed first.
      LorsaLin.DhDll.Afsluiten();
      DhDll.Afsluiten();
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public void KopieerBestand( string VolledigeBronNaam, string VolledigeDoelNaam, bool Overschrijven )
    {
      // Passes through unchanged; no checks on the names or the overwrite flag are made here.
      DhBestandsSysteem.KopieerBestand( VolledigeBronNaam, VolledigeDoelNaam, Overschrijven );
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public string GeefVolledigPad( string RelatiefPad )
    {
      // How a relative path is resolved rests entirely with DhBestandsSysteem;
      // DhRfaDocument.Opslaan and Lezen use the same call to find their file.
      return DhBestandsSysteem.GeefVolledigPad( RelatiefPad );
    }
  }
}

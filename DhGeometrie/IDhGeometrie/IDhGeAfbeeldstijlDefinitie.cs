using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor afbeeldstijlen tbv het genereren van STB 3DO's
  /// </summary>
  [Guid("D055BECC-12E3-4592-9E02-5EFFF2879D9B")]
  public interface IDhGeAfbeeldstijlDefinitie 
	{
    	/// <summary>
      /// Retourneert de eerste tekenstijlen met criteria uit meegegeven tekenstijldefinitie.
      /// Nil wordt geretourneerd als aan geen enkel criterium wordt voldaan.
      /// </summary>
      DhGeTekenStijlDefinitie ZoekTekenStijlDef(DhGeAfbeeldInfo AfbeeldInfo, DhGeInvalshoek Invalshoek);

    /// <summary>
    /// De parameters, ook te zetten op moedergeometrie, alleen voor extern
    /// </summary>
    DhGeParameters Parameters { get; }

    /// <summary>
    /// Blijft te gebruiken alleen verwijder als leeg
    /// </summary>
    void Parametriseer(bool VerwijderAlsLeeg);

    /// <summary>
    /// Inplaatsstempel wordt gebruikt in Afbeelden.         
    /// </summary>
    DhGeAfbeeldStempel3D Stempel3D { get; set;}
  }
}

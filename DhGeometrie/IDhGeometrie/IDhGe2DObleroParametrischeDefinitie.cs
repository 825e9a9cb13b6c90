using DhGeometrie;
using System;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 2D Oblero parametrische definitie
  /// </summary>
  [Guid("49E4C327-3FDE-462F-9B4E-D449FBBEC040")]
  public interface IDhGe2DObleroParametrischeDefinitie : IDhGe2DModelDefinitie
  {
    /// <summary>
    /// Unieke code
    /// </summary>
    string Code { get; set;}

    /// <summary>
    /// Bepalend voor schalen langs de x-as
    /// </summary>
    DhGePunten ControlePunten { get;}

    /// <summary>
    /// Heeft invoegpunten waar hoeken kunnen worden opgelost
    /// (bv aansluiten U-professie aan H- of U-proffielen)
    /// </summary>
    bool HeeftHoekoplossingen { get; set;}

    /// <summary>
    /// Inkortbaar aan eindpunten
    /// </summary>
    bool Inkortbaar { get; set;}

    /// <summary>
    /// Bij vervormingen van elementen wel of niet uiteindelijke uiteinden onderdrukken
    /// </summary>
    bool UiteindenOnderdrukken { get; set;}

    /// <summary>
    /// Voeg een controlepunt toe
    /// </summary>
    void VoegControlePuntToe(DhGePunt Punt);

    /// <summary>
    /// Voeg een referentiepunt toe
    /// </summary>
    void VoegReferentiePuntToe(DhGePunt Punt);

    /// <summary>
    /// aanklikbaar punt in definitie geplaatst
    /// </summary>
    void VoegAanklikPuntToe(DhGePunt Punt);
    
    /// <summary>
    /// Adds an insertion point to the definition. The inherited InvoegPunten list is read-only, so
    /// this method is the way to add one. When HeeftHoekoplossingen is set, these are the points
    /// where corner joints can be resolved.
    /// </summary>
    void VoegInvoegPuntToe(DhGePunt Punt);
  }
}

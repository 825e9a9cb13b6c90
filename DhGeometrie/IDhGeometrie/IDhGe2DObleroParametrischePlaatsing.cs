using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Parametrische plaatsing van symbool element
  /// </summary>
  [Guid("71D923D2-F40E-4277-B8F4-F28A56FC7826")]
  public interface IDhGe2DObleroParametrischePlaatsing : IDhGeModelPlaatsing
  {
    /// <summary>
    /// Unieke code
    /// </summary>
    string Code { get; set;}

    /// <summary>
    /// globale Transformatie van de plaatsing
    /// </summary>
    DhGeTransformatie GlobaleTransformatie { get; set;}

    /// <summary>
    /// Globale Controlepunten (i.g.v. plaatsing)
    /// </summary>
    DhGePunten GlobaleControlePunten { get; set;}

    /// <summary>
    /// Transformatie van lokale model naar globaal coordinatenstelsel
    /// </summary>
    DhGeTransformatie Transformatie { get; set;}

    /// <summary>
    /// Controlepunten voor plaatsing
    /// </summary>
    DhGePunten ControlePunten { get; set;}

    /// <summary>
    /// Punt voor plaatsing
    /// </summary>
    DhGePunt Punt { get; }

    /// <summary>
    /// Klapstatus bij parametrische definities die uiteinden bevatten
    /// </summary>
    DhGeObleroKlapStatus KlapStatus { get; set;}


    /// <summary>
    /// Transformeer de modelplaatsing, maar niet de inhoud
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);
  }
}

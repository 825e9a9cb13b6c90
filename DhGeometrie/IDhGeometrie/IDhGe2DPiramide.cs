using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 2D piramide(2 vlakken) element interface
  /// </summary>
  [Guid("779A787B-B588-4467-A856-29761EFB8EE5")]
  public interface IDhGe2DPiramide : IDhGe2DElement
  {
    /// <summary>
    /// Dit is het lokale snedevlak, in globaal opgelegd door de plaatsing.
    /// </summary>
    DhGeBasisVlakPlat LokaalStelsel { get; }

    /// <summary>
    /// Globale punt13
    /// </summary>
    DhGePunt GlobaalPunt1Onder { get;}
    
    /// <summary>
    /// Globale punt14
    /// </summary>
    DhGePunt GlobaalPunt2Onder { get;}

    /// <summary>
    /// Globale punt21
    /// </summary>
    DhGePunt GlobaalPunt1Boven { get;}
    
    /// <summary>
    /// Globale punt22
    /// </summary>
    DhGePunt GlobaalPunt2Boven { get;}

    /// <summary>
    /// Globale rotatiepunt
    /// </summary>
    DhGePunt GlobaalRotatiePunt { get;}

    /// <summary>
    /// Gespiegeld om de assenstelsel x-as
    /// </summary>
    bool Gespiegeld { get; set;}
  }
}

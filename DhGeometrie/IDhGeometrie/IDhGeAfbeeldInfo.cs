using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Interface voor meer specifieke informatie met betrekking tot afbeelden bv KijkwijzeType MateriaalType BouwStatus
  /// </summary>
  [Guid("9B06CC24-4324-43A7-859E-F1056CA68B90")]
  public interface IDhGeAfbeeldInfo : IDhGeObject
  {
    /// <summary>
    /// Bouwstatus
    /// </summary>
    BouwStatusType BouwStatus {get;set;}


    /// <summary>
    /// Kijkwijze
    /// </summary>
    KijkwijzeType Kijkwijze {get;set;}
  }
}

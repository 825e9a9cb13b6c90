using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Hoogteinfo
  /// </summary>
  [Guid("D1438A1E-7320-492D-8B59-B03A862D195B")]
  public interface IDhGeHoogteInfo
  {
    /// <summary>
    /// De referentiehoogte: Het middelpunt van het element.
    /// </summary>
    double ReferentieHoogte {get;set;}

    /// <summary>
    /// De elementhoogte 
    /// </summary>
    double ElementHoogte {get;set;}

    /// <summary>
    /// De elementhoogte kan variabel zijn, let op ReferentieHoogte! 
    /// </summary>
    bool ElementHoogteVariabel {get;set;}
  }
}

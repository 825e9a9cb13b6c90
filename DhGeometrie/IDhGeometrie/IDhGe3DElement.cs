using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Element met minimaal 2 dimensies
  /// </summary>
  [Guid("01E17AD6-7225-42F7-AB8A-5CB53D74E410")]
  public interface IDhGe3DElement : IDhGeElement
  {
    /// <summary>
    /// Buitenkant van element
    /// </summary>
	  DhGePolyvlak Buitenkant {get;set;}

    /// <summary>
    /// Eventuele gaten in element (mogen ook extern zijn)
    /// </summary>
    DhGePolyvlakken Gaten {get;set;}


    /// <summary>
    /// BoundingBox van element. Bevat globale info !
    /// </summary>
    new DhGeBoundingBox BoundingBox { get; }
    
    /// <summary>
    /// Transformeer het element met de meegegeven transformatie
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

    /// <summary>
    /// Maak een array van genummerderen oppervlakken van het element
    /// </summary>
    /// <param name="Max">Maximaal Aantal vlakken (bij lijnen -> -1)</param>
    /// <param name="Precisie">Precisie van het splitsen in vlakken</param>
    DhGeOppervlakken SplitsInVlakken(int Max, double Precisie);
  }
}

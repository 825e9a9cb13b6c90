using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Lijnsegment met eind en beginpunt interface
  /// </summary>
  [Guid("28C4CB01-67CC-434D-B1D7-B5C636E2F8DA")]
  public interface IDhGeLijnSegment : IDhGeSegment
	{
    /// <summary>
    /// Beginpunt
    /// </summary>
		DhGePunt BeginPunt{get;set;}
    
    /// <summary>
    /// Eindpunt
    /// </summary>
		DhGePunt EindPunt{get;set;}

    /// <summary>
    /// Geef de startrichting van het segment
    /// </summary>
    DhGeRichting GeefStartRichting();

    /// <summary>
    /// Geef de eindrichting van het segment
    /// </summary>
    DhGeRichting GeefEindRichting();
	}
}

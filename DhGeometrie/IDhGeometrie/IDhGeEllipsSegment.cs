using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Ellips segment interface
  /// </summary>
  [Guid("60743475-DD93-4283-AB3F-5AE9C4127452")]
	public interface IDhGeEllipsSegment : IDhGeSegment
	{	
		/// <summary>
    /// Geef een polygoon met punten.
    /// </summary>
    /// <param name="MaxAantal">Het maximale aantal punten</param>
    /// <param name="Precisie">De precisie van de kromming in mm. </param>
    DhGePunten SplitsInLijnen(int MaxAantal, double Precisie);
	}
}

using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Boogsegment met eind en beginpunt interface
  /// </summary>
  [Guid("49FF739D-BDFB-4C7E-AEAB-3232D16FFAA2")]
	public interface IDhGeBoogSegment : IDhGeSegment
	{
    /// <summary>
    /// Beginpunt van het kromme segment
    /// </summary>
		DhGePunt BeginPunt{get;set;}
    
    /// <summary>
    /// Eindpunt van het kromme segment
    /// </summary>
		DhGePunt EindPunt{get;set;}

		/// <summary>
    /// Tussenpunt op de segment (dit is het punt door middel waarvan de kromming wordt bepaald). 
    /// Het kan direct op de cirkelomtrek liggen, of op bijvoorbeeld een vierkant.
    /// </summary>
		DhGePunt TussenPunt {get;}
    
    /// <summary>
    /// Middelpunt van de boog
    /// </summary>
		DhGePunt MiddelPunt {get;}

		/// <summary>
    /// Straal van de boog
    /// </summary>
		double Radius {get;}
    
    /// <summary>
    /// Beginhoek van de boog (in radialen) lopend vanaf Beginpunt
    /// </summary>
		double BeginHoek {get;}

		/// <summary>
    /// Eindhoek van de boog (in radialen) lopend v.a. Eindpunt
    /// </summary>
		double EindHoek {get;}

		/// <summary>
    /// Normaal op het vlak van de boog
    /// </summary>
		DhGeRichting Normaal {get;}

    
    /// <summary>
    /// Berekent de bounding box van de boog. 
    /// </summary>
    DhGeBoundingBox BerekenBoundingBox();

    /// <summary>
    /// Geef een polygoon met punten.
    /// </summary>
    /// <param name="MaxAantal">Het maximale aantal punten</param>
    /// <param name="Precisie">De precisie van de kromming in mm. </param>
    DhGePunten SplitsInLijnen(int MaxAantal, double Precisie);
	}
}

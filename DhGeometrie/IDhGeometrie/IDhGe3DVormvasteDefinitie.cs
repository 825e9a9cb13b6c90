using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Definitie van de verschillende vormvaste modellen
  /// </summary>
  [Guid("86309854-AD04-4431-A3E4-58E2535016AD")]
  public interface IDhGe3DVormvasteDefinitie : IDhGe3DModelDefinitie 
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}
		
		/// <summary>
    /// Heeft hoekoplossingen
    /// </summary>
		bool HeeftHoekoplossingen {get;set;}

		/// <summary>
    /// Inkortbaar aan eind
    /// </summary>
		bool Inkortbaar {get;set;}

    /// <summary>
    /// Bij vervormingen van elementen wel of niet uiteindelijke uiteinden onderdrukken
    /// </summary>
		bool UiteindenOnderdrukken {get;set;}
	}
}

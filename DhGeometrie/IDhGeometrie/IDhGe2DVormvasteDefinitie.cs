using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Definitie van de verschillende vormvaste modellen
  /// </summary>
  [Guid("CFC495CA-52E7-470D-A801-DB7460540ADB")]
  public interface IDhGe2DVormvasteDefinitie : IDhGe2DModelDefinitie 
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

    /// <summary>
    /// Extra punt als referentie die niet schaalt
    /// </summary>
    DhGePunten ReferentiePunten { get; }
    
    /// <summary>
    /// Referentiepunt toevoegen
    /// </summary>
    void VoegReferentiePuntToe(DhGePunt Punt);

    /// <summary>
    /// Invoegpunten
    /// </summary>
    DhGePunten InvoegPunten { get; }

    /// <summary>
    /// Aanklikbare punten in definitie
    /// </summary>
    DhGePunten AanklikPunten { get; }

    /// <summary>
    /// Aanklikpunt toevoegen
    /// </summary>
    void VoegAanklikPuntToe(DhGePunt Punt);
		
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

		/// <summary>
    /// Voeg een invoegpunt toe
    /// </summary>
    void VoegInvoegPuntToe(DhGePunt Punt);
	}
}

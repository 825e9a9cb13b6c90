using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Invalshoek volgens de BIM/RIM-specificaties
  /// </summary>
  [Guid("29B738A8-5FD4-4422-8ABD-EAE50C7265FC")]
  public interface IDhGeInvalshoek 
  {
      /// <summary>
      /// Dimensietype waartoe dit object behoort
      /// </summary>
		  DimensieType Dimensie {get;set;}

      /// <summary>
      /// De gekozen comfort van de gebruiker
      /// </summary>
		  GebruikerSmaakType GebruikerSmaak {get;set;}

    /// <summary>
    /// Bouwfase (periode)
    /// </summary>
		BouwStatusInvalshoekType BouwStatusInvalshoek {get;set;}    

    /// <summary>
    /// Bekijkhoek maatvoering (plan, aanzicht, doorsnede)
    /// </summary>
		KijkwijzeType Kijkwijze {get;set;}
  }
}

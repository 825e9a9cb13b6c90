using DorviNo;

using DhDbData.MemoryDb;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
  {
  ///<summary>
  /// De HealthCheck "CheckPlusFilters" markeert de eigenschappen tbv PlusFilters en telt de daarbij gevonden fouten.
  ///</summary>
  internal class DhDbChPlusFilters {

    internal DhDbOpdrachtHealthCheck HC;
    
    ///<summary>
    /// constructor
    ///</summary>
    ///<param name="HC"></param>
    internal DhDbChPlusFilters(DhDbOpdrachtHealthCheck HC) {
      this.HC = HC;//constructor
      }//constructor

    ///<summary>
    /// De methode markeert de eigenschappen tbv PlusFilters via <see cref="DhDbEigsBijPlusFilters"/>
    /// en neemt het aantal fouten daarvan over.
    ///</summary>
    internal void CheckPlusFilters(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB) {
      // The two false arguments are passed as they stand; their meaning is set inside
      // DhDbEigsBijPlusFilters.
      DhDbEigsBijPlusFilters EbpF = new DhDbEigsBijPlusFilters(HC.MemDbpManager, false, false);
      EbpF.MarkeerEigenschappenTbvPlusFilters();//run
      // This overwrites AantError instead of adding to it, so any count passed in by the caller is
      // lost.
      AantError = EbpF.GeefAantalError();
      }//CheckPlusFilters

    }//internal class

  }//namespace

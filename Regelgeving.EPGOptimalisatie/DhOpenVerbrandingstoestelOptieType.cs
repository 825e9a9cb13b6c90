/*
 * Option type that registers open combustion appliances under
 * EPGOptimalisatieOptieType.OpenVerbrandingstoestel, with the name "Open verbrandingstoestel" set
 * in its constructor.
 */
using DhGebouwModel;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using RegelgevingData;

namespace Regelgeving.EPGOptimalisatie
{    
    ///
    /// Optiegroep open verbrandingstoestel
    /// 
    public class DhOpenVerbrandingstoestelOptieType : SelvaToOptieType 
    {
        public DhOpenVerbrandingstoestelOptieType()
            : base(EPGOptimalisatieOptieType.OpenVerbrandingstoestel)
        {
            this.Naam = "Open verbrandingstoestel";
        }
    }

}

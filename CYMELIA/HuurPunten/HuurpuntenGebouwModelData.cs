/*
 * Public fields for building data: uitvoering, two HuurPuntenVertrekOverigeRuimte lists, heating
 * type and energy label, with no behaviour.
 */
using System.Collections.Generic;
using System.Web;

namespace CYMELIA.HuurPunten
{
    public class HuurpuntenGebouwModelData
    {
        public string Uitvoering;
        public List<HuurPuntenVertrekOverigeRuimte> Vertrekken;
        public List<HuurPuntenVertrekOverigeRuimte> OverigeRuimtes;

        public string SoortVerwarming;
        public string EnergieLabel;
    }
}

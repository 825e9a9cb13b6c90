using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class NabewerkingsReceptGeometrieVerzoek : GeometrieVerzoek
    {
        public string SubMap { get; }
        public NabewerkingsReceptGeometrieVerzoek(string relatie, string subMap)
        {
            Relatie = relatie;
            SubMap = subMap;
        }

        public override string Key(SessieManager sessieManager)
        {
            // Recipe name and sub folder together form the key; the name is used as given, without
            // case folding.
            return SubMap + @"\" + Relatie;
        }
    }
}

using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class BronGeometrieVerzoek : GeometrieVerzoek
    {
        public string SubMap { get; }
        public string Context { get; }
        public BronGeometrieVerzoek(string relatie, string subMap, string context)
        {
            Relatie = relatie;
            SubMap = subMap;
            Context = context;
        }

        public override string Key(SessieManager sessieManager)
        {
            // The key is the sub folder plus the relation in lower case with spaces as
            // underscores, so "Dak Rand" and "dak_rand" give the same key. The context is not part
            // of the key.
            return SubMap + @"\" + Relatie.ToLowerInvariant().Replace(" ", "_");
        }
    }
}

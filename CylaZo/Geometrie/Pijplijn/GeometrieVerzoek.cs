using CylaZo.Sessie;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public abstract class GeometrieVerzoek
    {
        /// <summary>
        /// Set once by each derived constructor; every request kind names a relation.
        /// </summary>
        public string Relatie { get; protected set; }
        /// <summary>
        /// The returned text serves as the cache key, so two requests with equal keys must yield
        /// the same geometry.
        /// </summary>
        public abstract string Key(SessieManager sessieManager);
    }
}

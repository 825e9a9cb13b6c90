using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using CylaZo.BlokDefinitie;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class InvalshoekGeometrieVerzoek : GeometrieVerzoek
    {
        public string SubMap { get; }
        public string Invalshoek { get; }
        public string Context { get; }
        public bool Behoud2Den3D { get; }
        public InvalshoekGeometrieVerzoek(string invalshoek, string relatie, string subMap, string context, bool behoud2Den3D)
        {
            Invalshoek = invalshoek;
            Relatie = relatie;
            SubMap = subMap;
            Context = context;
            Behoud2Den3D = behoud2Den3D;
        }

        public override string Key(SessieManager sessieManager)
        {
            // Keeping 2D and 3D changes the result, so it is marked in the key to keep both
            // variants apart in the cache.
            var behoud2Den3D=Behoud2Den3D ? " (2D + 3D)" : "";
            return Invalshoek + behoud2Den3D + @": " + MaakBronGeometrieVerzoek().Key(sessieManager);
        }

        public BronGeometrieVerzoek MaakBronGeometrieVerzoek()
        {
            return new BronGeometrieVerzoek(Relatie, SubMap, Context);
        }
    }
}

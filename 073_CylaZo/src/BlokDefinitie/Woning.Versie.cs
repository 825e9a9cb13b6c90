using CylaZo.Serializatie;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// A house definition is stored as versioned YAML (DhYamlDeserializer.Deserialize&lt;Woning&gt;).
    /// </summary>
    public partial class Woning : VersionedData
    {
    }
}

using System.Runtime.Serialization;

namespace AlbeNia
{
    /// <summary>
    /// Een voorblad (of kladblad): een hoofdstuk zonder titel dat vóór de inhoudsopgave komt en niet in de
    /// inhoudsopgave staat.
    /// </summary>
    [DataContract]
    public class VoorbladElement : HoofdstukElement
    {
        public VoorbladElement()
        {
        }
    }
}

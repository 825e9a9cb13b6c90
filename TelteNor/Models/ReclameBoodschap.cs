namespace TelteNor.Models
{
    /// <summary>
    /// One advertisement shown: the picture bytes and the name of the company; empty when its series had none.
    /// </summary>
    public class ReclameBoodschap
    {
        public byte[] Afbeelding { get; private set; }
        public string Naam { get; private set; } = "";

        public ReclameBoodschap() { }

        public ReclameBoodschap(byte[] afbeelding, string naam)
        {
            Afbeelding = afbeelding;
            Naam = naam;
        }
    }
}

namespace TelteNor.Models
{
    /// <summary>
    /// Maakt de kleurkeuze van een sessie, voor een id of een eigenschap.
    /// </summary>
    public class Kleuren
    {
        private ZoekSessie mSessie;

        public Kleuren(ZoekSessie sessie)
        {
            mSessie = sessie;
        }

        public KleurDialoog KleurenLijst(string id, EigenschapWaarde eigenschap)
        {
            return new KleurDialoog();
        }
    }
}

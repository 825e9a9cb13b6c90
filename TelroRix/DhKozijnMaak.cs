namespace TelroRix
{
    public partial class DhKozijn
    {
        /// <summary>
        /// Maakt in de huidige kozijnsessie een kozijn van een segment in de serie naar het sjabloon met de keuzes en
        /// maakt het het kozijn van de sessie; naam (leeg: die van het sjabloon) wordt zijn naam. Geeft false als het
        /// sjabloon niet in de serie te maken is.
        /// </summary>
        public static bool Maak(DhKozijnSjabloon sjabloon, DhKozijnSjabloonKeuze keuzes, DhKozijnSerie serie, string naam, bool alsOntwerpKozijn)
        {
            DhKozijn kozijn = new DhKozijn(1, null);
            kozijn.mNaam = string.IsNullOrEmpty(naam) ? sjabloon.Naam : naam;
            kozijn.ActiefSegment.Serie = serie;
            if (!sjabloon.schrijfKozijn(kozijn.ActiefSegment, keuzes))
            {
                return false;
            }
            DhKozijnSessieFactory.Huidig().Kozijn = kozijn;
            return true;
        }
    }
}

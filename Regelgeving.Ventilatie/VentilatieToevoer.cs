/*
 * Holds a named supply grille entry, with its grille name, length and capacity, for use through
 * IVentilatieToevoer.
 */
namespace Regelgeving.Ventilatie
{
    using CYMELIA.RegelgevingDienst;
    using LorsaLin;

    /// <summary>
    /// Een klasse die ingevulde informatie over een ventilatietoevoerrooster bevat.
    /// </summary>
    public class VentilatieToevoer : IVentilatieToevoer
    {
        /// <summary>
        /// Starts with empty names and zero length and capacity, so the strings are not null until
        /// they are set.
        /// </summary>
        public VentilatieToevoer()
        {
            Naam = string.Empty;
            RoosterNaam = string.Empty;
            Lengte = 0;
            Capaciteit = 0;
        }

        public string Naam { get; set; }
        public string RoosterNaam { get; set; }
        public double Lengte { get; set; }
        public double Capaciteit { get; set; }
    }
}

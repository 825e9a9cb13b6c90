/*
 * Holds a named ventilation exhaust with three flow amounts, outward and to and from overflow, for
 * use through IVentilatieAfvoer.
 */
namespace Regelgeving.Ventilatie
{
    using CYMELIA.RegelgevingDienst;
    using LorsaLin;

    /// <summary>
    /// Een klasse die informatie over een ventilatieafvoer bevat.
    /// </summary>
    public class VentilatieAfvoer : IVentilatieAfvoer
    {
        /// <summary>
        /// Starts with an empty name and zero flows, so Naam is not null until it is set.
        /// </summary>
        public VentilatieAfvoer()
        {
            Naam = string.Empty;
            NaarBuiten = 0;
            NaarOverstroom = 0;
            VanOverstroom = 0;
        }

        public string Naam { get; set; }
        public double NaarBuiten { get; set; }
        public double NaarOverstroom { get; set; }
        public double VanOverstroom { get; set; }
    }
}

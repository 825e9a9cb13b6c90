/*
 * Pairs a numeric quantity with its unit as a string; nothing here checks or converts the unit.
 */
namespace CylaZo.BlokDefinitie
{
    public class HoeveelheidMetEenheid
    {
        public double Hoeveelheid { get; set; }

        public string Eenheid { get; set; }

        public HoeveelheidMetEenheid(double hoeveelheid, string eenheid)
        {
            Hoeveelheid = hoeveelheid;
            Eenheid = eenheid;
        }
    }
}
